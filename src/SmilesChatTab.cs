/*
 * Builds the smile picker in two alternating grids. Nothing is selected: a click hands the product
 * straight to the callback, which ChatView uses to send it at once.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class SmilesChatTab : MonoBehaviour
{
    public ChatDestinations Destinations;
    public GameObject SmilePrefab;

    public Transform Grid1;
    public Transform Grid2;

    private Action<ServerProduct> _callback;
    public TabSwitcher TabSwitcher;

    public bool IsOpen
    {
        get { return TabSwitcher.IsOpen; }
    }

    public void Init(List<ServerProduct> smiles, Action<ServerProduct> callback)
    {
        _callback = callback;
        TabSwitcher.Init();
        // Index is tested before it increments, so odd items go to Grid1 and even ones to Grid2.
        int index = 1;
        foreach (var product in smiles)
        {
            GameObject go = GameObject.Instantiate(SmilePrefab);
            go.SetActive(true);
            if (0 < index++ % 2)
            {
                go.transform.parent = Grid1;
            } else
            {
                go.transform.parent = Grid2;
            }
            go.transform.localScale = Vector3.one;
            PhraseView phraseView = go.GetComponent<PhraseView>();
            phraseView.Init(product, OnClick);
        }
    }

    public void OnClick(PhraseView phraseView)
    {
        Singleton<Managers>.Instance.Audio.PlaySound("click");
        if (null != _callback)
        {
            _callback(phraseView.Product);
        }
    }

    /// <summary>
    /// Hides Destinations, since ChatView sends smiles to receiver 0 whatever the toggles show.
    /// </summary>
    private void TabOpened()
    {
        Destinations.ChangeState(true, true);
    }
    
    private void TabClosed()
    {
    }
}

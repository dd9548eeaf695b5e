/*
 * Builds the phrase picker: one PhraseView per product in a single grid, with Frame marking the
 * chosen item that ChatView sends through GetCurrentProduct. A click plays a sound and moves the
 * frame. Opening the tab shows Destinations at normal size.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class PhrasesChatTab : MonoBehaviour
{
    public ChatDestinations Destinations;
    public GameObject PhrasePrefab;

    public Transform Grid;
    public RectTransform Frame;

    private PhraseView _currentPhraseView;
    private PhraseView _firstPhraseView;
    public TabSwitcher TabSwitcher;

    public bool IsOpen
    {
        get { return TabSwitcher.IsOpen; }
    }
    
    public ServerProduct GetCurrentProduct()
    {
        // Null until Init has framed a first item, so a non-empty product list must be loaded
        // first.
        return _currentPhraseView.Product;
    }

    public void Init(List<ServerProduct> phrases)
    {
        bool firstFlag = true;
        TabSwitcher.Init();

        foreach (var product in phrases)
        {
            GameObject go = GameObject.Instantiate(PhrasePrefab);
            go.SetActive(true);
            go.transform.parent = Grid;
            go.transform.localScale = Vector3.one;
            PhraseView phraseView = go.GetComponent<PhraseView>();
            phraseView.Init(product, OnClick);
            if (firstFlag)
            {
                _firstPhraseView = phraseView;
            }
            firstFlag = false;
        }

        // The first item is framed now and again after 0.1 s, so a choice exists even if the
        // player never clicks.
        if (null != _firstPhraseView)
        {
            SetFrame(_firstPhraseView);
            Invoke("SetFirstPhraseView", 0.1f);
        }
    }

    private void SetFirstPhraseView()
    {
        if (null != _firstPhraseView)
        {
            SetFrame(_firstPhraseView);
        }
    }

    public void OnClick(PhraseView phraseView)
    {
        Singleton<Managers>.Instance.Audio.PlaySound("click");
        SetFrame(phraseView);
    }

    /// <summary>
    /// Only x and y follow the item, shifted one unit left; z stays Frame's own, and
    /// SetAsLastSibling keeps it drawn over the items.
    /// </summary>
    private void SetFrame(PhraseView phraseView)
    {
        Vector3 phrasePosition = phraseView.transform.position;

        Vector3 position = Frame.position;
        position.x =  phrasePosition.x;
        position.y =  phrasePosition.y;
        Frame.position = position + new Vector3(-1, -0, 0);

        Frame.SetAsLastSibling();
        _currentPhraseView = phraseView;
    }
    
    private void TabOpened()
    {
        Debug.Log("Tab Phrases opened");
        Destinations.ChangeState(true, false);
    }

    private void TabClosed()
    {
    }
}

/*
 * Builds the gift picker: one PhraseView per product, placed alternately in Grid1 and Grid2, with
 * Frame marking the chosen item. A click moves Frame there and makes that item the choice ChatView
 * reads through GetCurrentProduct. Opening the tab shows Destinations in its compact state.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class GiftChatTab : MonoBehaviour
{
    public ChatDestinations Destinations;
    public GameObject PhrasePrefab;

    public Transform Grid1;
    public Transform Grid2;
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
        // Needs Init to have run with at least one product; before that, no item is current.
        return _currentPhraseView.Product;
    }

    public void Init(List<ServerProduct> phrases)
    {
        TabSwitcher.Init();
        bool firstFlag = true;
        int index = 1;
        foreach (var product in phrases)
        {
            GameObject go = GameObject.Instantiate(PhrasePrefab);
            go.SetActive(true);
            // The test uses index before it increments, so items 1, 3 and 5 go to Grid1 and items
            // 2, 4 and 6 go to Grid2.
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
            if (firstFlag)
            {
                _firstPhraseView = phraseView;
            }
            firstFlag = false;
        }

        // Frames the first item at once and again 0.1 s later, so the frame takes the item's
        // position as it stands then.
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
    /// Copies only x and y, keeping Frame's own z, and shifts it one unit left. Moving it last
    /// among its siblings draws it above them.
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
        Debug.Log("Gift TabOpened");
        Destinations.ChangeState(false, false);
    }

    private void TabClosed()
    {
    }
}

/*
 * Runs the chat panel. Init fills the receiver list once, then loads the product list into the
 * four tabs, retrying every 5 seconds until Managers has one. Every action except Hide and
 * HideImmediately does nothing until that load is done. Phrases and both gift-style tabs send
 * their framed product to the receiver chosen in Destinations, while smiles send on click to
 * receiver 0; after either send the panel closes. ShowMessages and ShowJokes open the panel on a
 * given tab with a receiver preset.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class ChatView : MonoBehaviour
{
    public Animator Animator;
    public PhrasesChatTab PhrasesTab;
    public SmilesChatTab SmilesTab;
    public GiftChatTab PodarkiTab;
    public GiftChatTab IzdevkiTab;
    public ChatDestinations Destinations;

    public TabGroup TabGroup;
    public TabSwitcher TabPhrases;
    public TabSwitcher TabJokes;

    public GameObject Content;

    public GameObject GameLock;

    private ProductListDTO _productList;
    /// <summary>
    /// _tryInitiate blocks a second Init, and _initiated marks the tabs as filled.
    /// </summary>
    private bool _initiated;
    private bool _tryInitiate;

    public void Init(int currentPlayerPosition, List<UserItem> userList)
    {
        if (_tryInitiate)
        {
            return;
        }
        _tryInitiate = true;

        Destinations.Init(currentPlayerPosition, userList);
        TryGetProducts();
    }

    private void TryGetProducts()
    {
        // Cancelling first means repeated calls leave at most one retry pending.
        CancelInvoke("TryGetProducts");
        _productList = Singleton<Managers>.Instance.ProductList.ProductList;
        if (null == _productList)
        {
            Debug.LogError("Set chat error list is empty");
            Invoke("TryGetProducts", 5f);
            return;
        }

        PhrasesTab.Init(_productList.Phrases);
        SmilesTab.Init(_productList.Smiles, SendChatMessage);
        PodarkiTab.Init(_productList.Podarki);
        IzdevkiTab.Init(_productList.Izdevki);
        _initiated = true;
        Debug.Log("Set chat producnts");
    }

    /// <summary>
    /// Searches Phrases, Smiles, Podarki and Izdevki in that order and returns the first match's
    /// name_rus. Returns empty when nothing matches or loading hasn't finished.
    /// </summary>
    public string GetNameText(string codename)
    {
        if (false == _initiated)
        {
            return string.Empty;
        }

        foreach (ServerProduct product in _productList.Phrases)
        {
            if (product.codename.Equals(codename))
            {
                return product.name_rus;
            }
        }

        foreach (ServerProduct product in _productList.Smiles)
        {
            if (product.codename.Equals(codename))
            {
                return product.name_rus;
            }
        }

        foreach (ServerProduct product in _productList.Podarki)
        {
            if (product.codename.Equals(codename))
            {
                return product.name_rus;
            }
        }

        foreach (ServerProduct product in _productList.Izdevki)
        {
            if (product.codename.Equals(codename))
            {
                return product.name_rus;
            }
        }

        return string.Empty;
    }

    public void SendChatMessageClick()
    {
        if (false == _initiated)
        {
            return;
        }

        // Each tab whose IsOpen is true sends its product; the smiles tab is not checked because
        // it sends on click.
        if (PhrasesTab.IsOpen)
        {
            JokerGame.Instance.SendChatMessage(PhrasesTab.GetCurrentProduct(), Destinations.GetReceiverPosition());
        }

        if (PodarkiTab.IsOpen)
        {
            JokerGame.Instance.SendChatMessage(PodarkiTab.GetCurrentProduct(), Destinations.GetReceiverPosition());
        }

        if (IzdevkiTab.IsOpen)
        {
            JokerGame.Instance.SendChatMessage(IzdevkiTab.GetCurrentProduct(), Destinations.GetReceiverPosition());
        }

        Hide();
    }

    public void SendChatMessage(ServerProduct product)
    {
        if (false == _initiated)
        {
            return;
        }

        // Receiver 0 is the value of the first destination slot and the fallback from
        // GetReceiverPosition.
        JokerGame.Instance.SendChatMessage(product, 0);
        Hide();
    }

    public void Show()
    {
        if (false == _initiated)
        {
            return;
        }

        Animator.SetBool("open", true);
        GameLock.SetActive(true);
    }

    /// <summary>
    /// Has no _initiated check, so the panel and GameLock can always be closed.
    /// </summary>
    public void Hide()
    {
        Animator.SetBool("open", false);
        GameLock.SetActive(false);
    }

    public void HideImmediately()
    {
        Animator.SetBool("open", false);
        GameLock.SetActive(false);
    }

    public void ShowMessages(int receiver)
    {
        if (false == _initiated)
        {
            return;
        }

        Show();
        TabGroup.SwitchToTab(TabPhrases);
        Destinations.SetReceiver(receiver);
    }

    public void ShowJokes(int receiver)
    {
        if (false == _initiated)
        {
            return;
        }

        Show();
        TabGroup.SwitchToTab(TabJokes);
        // Stops any earlier wait, so only the latest receiver is applied.
        StopAllCoroutines();
        StartCoroutine("ChangeDestinationState", receiver);
    }

    /// <summary>
    /// Each check waits at most one frame, not until the object is active. It then waits for end of
    /// frame before putting Destinations in its visible compact state and selecting the receiver.
    /// </summary>
    private IEnumerator ChangeDestinationState(int receiver)
    {
        if (false == gameObject.activeSelf)
        {
            yield return null;
        }

        if (false == TabJokes.gameObject.activeSelf)
        {
            yield return null;
        }

        if (false == Destinations.gameObject.activeSelf)
        {
            yield return null;
        }

        if (false == Content.gameObject.activeSelf)
        {
            yield return null;
        }

        yield return new WaitForEndOfFrame();
        Destinations.ChangeState(false, false);
        Destinations.SetReceiver(receiver);
    }
}

/*
 * A tab that shows or hides its Content objects while putting ButtonShow in the opposite state,
 * coordinated by a TabGroup. Init registers the tab with the group once and applies the serialized
 * _isOpen state without sending messages. Later IsOpen changes act only when the state actually
 * flips; they then send TabOpened or TabClosed to this object's components. Init runs from Awake
 * or earlier through TabsInitiator, and _initiated stops a second call from registering twice.
 */
using System.Collections.Generic;
using UnityEngine;


public class TabSwitcher : MonoBehaviour
{
    public TabGroup TabGroup;
    public GameObject ButtonShow;
    public List<GameObject> Content;

    [SerializeField]
    protected bool _isOpen = false;
    private bool _initiated;

    public void OnClickShow()
    {
        TabGroup.SwitchToTab(this);
    }

    private void Awake()
    {
        Init();
    }

    public void Init()
    {
        if (_initiated)
        {
            return;
        }

        // With no group nothing registers and _initiated stays false, so a later Init can still
        // succeed once TabGroup is set.
        if (TabGroup == null)
        {
            return;
        }
        TabGroup.RegisterTab(this);
        SetInitState(IsOpen);
        _initiated = true;
    }

    public bool IsOpen
    {
        get { return _isOpen; }
        // Show and Hide read _isOpen before it is updated, which is how they tell a real change
        // from a repeat.
        set
        {
            if (value)
            {
                Show();
            }
            else
            {
                Hide();
            }
            _isOpen = value;
        }
    }

    private void SetInitState(bool isOpen)
    {
        if(isOpen)
        {
            Show(true);
        }
        else
        {
            Hide(true);
        }
    }

    /// <summary>
    /// init forces the shown state for SetInitState without a message; otherwise this acts only
    /// when the tab was closed.
    /// </summary>
    protected virtual void Show(bool init = false)
    {

        if(init)
        {
            foreach (var go in Content)
            {
                go.SetActive(true);
            }

            if(ButtonShow != null)
            {
                ButtonShow.SetActive(false);
            }
        }
        else if (!_isOpen)
        {
            foreach (var go in Content)
            {
                go.SetActive(true);
            }
            gameObject.SendMessage("TabOpened", SendMessageOptions.DontRequireReceiver);

            if (ButtonShow != null)
            {
                ButtonShow.SetActive(false);
            }
        }
    }

    /// <summary>
    /// Mirrors Show: init forces the hidden state, otherwise this acts only when the tab was open.
    /// </summary>
    protected virtual void Hide(bool init = false)
    {
        if (init)
        {
            foreach (var go in Content)
            {
                go.SetActive(false);
            }

            if (ButtonShow != null)
            {
                ButtonShow.SetActive(true);
            }
        }
        else if (_isOpen)
        {
            foreach (var go in Content)
            {
                go.SetActive(false);
            }
            gameObject.SendMessage("TabClosed", SendMessageOptions.DontRequireReceiver);

            if (ButtonShow != null)
            {
                ButtonShow.SetActive(true);
            }
        }


    }
}

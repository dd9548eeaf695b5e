/*
 * Opens and closes a per-player avatar menu through the Animator bool "open", showing LockUI while
 * it is open. Init stores the player's seat position and uid, which the menu actions pass on to
 * open that player's chat messages, jokes or profile popup. Each action closes the menu
 * afterwards. Start caches the Animator and closes the menu; Switch, Show and Hide rely on that
 * cached Animator.
 */
using UnityEngine;

public class TouchAvatarPanel : MonoBehaviour
{
    public GameObject LockUI;

    protected Animator _animator;
    protected int _position;
    protected string _uid;
    protected bool _isOpen;

    private void Start()
    {
        _animator = GetComponent<Animator>();
        Hide();
    }

    public void Init(int position, string uid)
    {
        _position = position;
        _uid = uid;
    }

    public void Switch()
    {
        _isOpen = !_isOpen;
        _animator.SetBool("open", _isOpen);
        LockUI.SetActive(_isOpen);
    }

    public void Show()
    {
        _isOpen = true;
        _animator.SetBool("open", _isOpen);
        LockUI.SetActive(true);
    }

    public void Hide()
    {
        _isOpen = false;
        _animator.SetBool("open", _isOpen);
        LockUI.SetActive(false);
    }

    public void OpenChatMesages()
    {
        JokerGame.Instance.ChatView.ShowMessages(_position);
        Hide();
    }

    public void OpenChatJokes()
    {
        JokerGame.Instance.ChatView.ShowJokes(_position);
        Hide();
    }

    public void OpenProfile()
    {
        PopupProfileArgs args = new PopupProfileArgs();
        args.uid = _uid;
        PopupController.instance.ShowPopup(PopupType.OtherUserProfile, args);
        Hide();
    }
}

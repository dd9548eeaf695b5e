/*
 * Shows a blocking overlay while the player is offline. SetOnline(false) activates GamePlayBlock,
 * instantly hides the menu, score and chat views, and opens the overlay's animation.
 * SetOnline(true) deactivates the block and closes the overlay. Start marks the player online, and
 * the recover button asks JokerGame to restore control.
 */
using UnityEngine;

public class UserMissedBlock : MonoBehaviour
{
    public Animator Animator;

    public AnimationClip ShowClip;
    public AnimationClip HideClip;

    public GameObject GamePlayBlock;

    public Animator MenuAnimator;
    public ScoreView ScoreView;
    public ChatView ChatView;

    void Start()
    {
        SetOnline(true);
    }

    public void SetOnline(bool value)
    {
        GamePlayBlock.SetActive(!value);

         if(!value)
        {
            Show();
        }
        else
        {
            Hide();
        }
    }

    public void OnClickRecover()
    {
        JokerGame.Instance.RecoverControl();
    }

    private void Show()
    {
        MenuAnimator.SetTrigger("hide immediately");
        ScoreView.HideImmediately();
        ChatView.HideImmediately();

        Animator.SetBool("hide immediately", false);
        Animator.SetBool("is open", true);
        
    }

    private void Hide()
    {
        Animator.SetBool("is open", false);
    }

    public void HideImmediately()
    {
        Animator.SetBool("hide immediately", true);
    }
}

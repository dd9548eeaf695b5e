/*
 * Shows a button for resuming a game when an id is given and hides it for null. Pressing it asks
 * the server to recover that game. On success the id becomes the current game in preferences, the
 * game and user channels are subscribed, and the loading screen launches. On failure the button
 * hides.
 */
using UnityEngine;

public class RecoverGameButton : MonoBehaviour
{
    public LoadingScreenLogic LoadingScreenWithoutLoading;

    private string _recoverGameid;

    public void SetCurrentGame(string gameid)
    {
        if (gameid == null)
        {
            gameObject.SetActive(false);
            return;
        }

        _recoverGameid = gameid;
        gameObject.SetActive(true);

    }

    public void RecoverGame()
    {
        // The callback reads the _recoverGameid field when it runs, not when the request is sent.
        Singleton<Managers>.Instance.HttpWrapper.RecoverGame(_recoverGameid, (bool success, int timeout) =>
        {
            if (success)
            {
                UnityEngine.Debug.Log("PrepareGame result: " + timeout);
                Singleton<Managers>.Instance.Preferences.GameId = _recoverGameid;

                MenuWebInterface.SubscribeGameChannel(_recoverGameid);
                MenuWebInterface.SubscribeUserChannel(_recoverGameid);

                LoadingScreenWithoutLoading.LounchLoading();
            }
            else
            {
                gameObject.SetActive(false);
            }
        });

    }

}

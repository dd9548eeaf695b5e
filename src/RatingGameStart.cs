/*
 * Starts a rated game from the menu by asking the server to prepare one through HttpWrapper. On
 * success it stores the returned game id in Preferences, moves the menu on and activates a button.
 * On failure it only reacts to the "no coins" error, by showing a popup.
 */
using DG.Tweening;
using UnityEngine;

public class RatingGameStart : MonoBehaviour {
    public MenuAnimator MenuAnimator;
    public GameObject СrutchPrepareGameButton;
    public GameObject СrutchPrepareShortGameButton;

    public void PrepareNewGame ()
    {
        int rules = 2;
        bool isShortGame = false;

        // Rules value 2 and the short-game flag go to the server. The callback runs when the
        // request finishes, and on success saves dto.GameId for later steps before the menu
        // changes.
        Managers.Instance.HttpWrapper.PrepareGame ( rules , isShortGame , ( success , dto ) =>
        {
            if ( success ) {
                Debug.Log ( "PrepareGame result: " + dto.ToString ( string.Empty ) );
                Managers.Instance.Preferences.GameId = dto.GameId;

                MenuAnimator.SelectGameToPrepareGame ();
                СrutchPrepareGameButton.SetActive ( true );
            }
            else {
                // A failure with no dto or no error text ends silently, so only known error
                // strings reach the switch.
                if ( dto == null ) {
                    return;
                }

                if ( dto.Error == null ) {
                    return;
                }

                switch ( dto.Error ) {
                    case "no coins":
                        PopupController.instance.ShowPopup ( PopupType.NoCoins );
                    break;
                }
            }
        } );
    }

    /// <summary>
    /// Mirrors PrepareNewGame with the short-game flag set and activates the short-game button
    /// instead.
    /// </summary>
    public void PrepareNewGameShort ()
    {
        int rules = 2;
        bool isShortGame = true;

        Managers.Instance.HttpWrapper.PrepareGame ( rules , isShortGame , ( success , dto ) =>
        {
            if ( success ) {
                Debug.Log ( "PrepareGame rules: " + rules + ", result: " + dto.ToString ( string.Empty ) );
                Managers.Instance.Preferences.GameId = dto.GameId;

                MenuAnimator.SelectGameToPrepareGame ();
                СrutchPrepareShortGameButton.SetActive ( true );
            }
            else {
                if ( dto == null ) {
                    return;
                }

                if ( dto.Error == null ) {
                    return;
                }

                switch ( dto.Error ) {
                    case "no coins":
                        PopupController.instance.ShowPopup ( PopupType.NoCoins );
                    break;
                }
            }
        } );
    }
}

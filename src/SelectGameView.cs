/*
 * Fills a game-selection screen with online player counts and recoverable unfinished games, each
 * fetched asynchronously through the shared HTTP wrapper when the view opens. Each callback
 * updates its widgets only on success, so a failed request leaves the earlier values shown.
 */
using TMPro;
using UnityEngine;

public class SelectGameView : MonoBehaviour
{
    public TextMeshProUGUI RatingGamesOnline;
    public TextMeshProUGUI RoomsOnline;
    public RecoverGameButton RatingGameRecover;
    public RecoverGameButton RoomGameRecover;

    public void OnOpened()
    {
        Debug.Log("SelectGameView OnOpened");
        UpdateOnline();

        UpdateCurrentGames();
    }

    private void UpdateOnline()
    {
        Singleton<Managers>.Instance.HttpWrapper.GetGameList((success, gameList) =>
        {
            if (success)
            {
                // The figure is games plus rooms times players per game; e.g. 3 games, 2 rooms and
                // 4 players show 20.
                RatingGamesOnline.text = ((gameList.PublicGames + gameList.PublicRooms) * GameConstants.PlayersCount).ToString();
                RoomsOnline.text = ((gameList.PrivateGames + gameList.PrivateRooms) * GameConstants.PlayersCount).ToString();
            }
        });
    }

    public void UpdateCurrentGames()
    {
        Singleton<Managers>.Instance.HttpWrapper.GetCurrentGames((success, currentGames) =>
        {
            if (success)
            {
                bool hasCurrentRatingGame = false;
                bool hasCurrentRoomGame   = false;

                // Privacy 1 feeds the rating button and 2 the room button; with several matches
                // the last wins, and other values are ignored.
                foreach (GameInfo game in currentGames.GameInfos)
                {
                    Debug.Log("foreach game.Privacy: " + game.Privacy);
                    if (game.Privacy == 1)
                    {
                        RatingGameRecover.SetCurrentGame(game.GameId);
                        hasCurrentRatingGame = true;
                    }
                    if (game.Privacy == 2)
                    {
                        RoomGameRecover.SetCurrentGame(game.GameId);
                        hasCurrentRoomGame = true;
                    }
                }

                // Clearing a button with no match removes a game left by an earlier call.
                if (!hasCurrentRatingGame)
                {
                    RatingGameRecover.SetCurrentGame(null);
                }
                if (!hasCurrentRoomGame)
                {
                    RoomGameRecover.SetCurrentGame(null);
                }
            }
        });
    }
}

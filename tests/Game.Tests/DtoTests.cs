/*
 * Feeds fixed server JSON into the client's DTO constructors and checks the parsed fields for an
 * update_game message, a results message, a medal and a user profile. The fixtures keep keys as
 * the server sends them, with score rows keyed by position number. The last test writes a session
 * and a profile into preferences, starts a second GameRun on the same data path and reads them
 * back.
 */
using SimpleJSON;
using UnityEngine;
using Xunit;

public class DtoTests
{
    /// <summary>
    /// The identifier is itself a JSON string. Card statuses decide where each card lands: here 1
    /// and 2 go to Hands, 6 to Table, 0 to Deck, 10 to LastTrick and 13 to the trump card, as the
    /// assertions below expect.
    /// </summary>
    private const string UpdateGame = @"{""identifier"":""{\""channel\"":\""UserChannel\"",\""game\"":\""g1\""}"",""message"":{""type"":""update_game"",
        ""gameid"":""g1"",""gamestate"":3,""position"":1,""short"":false,""gametype"":2,""gameleader"":2,""gamephase"":1,""split"":false,
        ""userlist"":[{""id"":""u1"",""uid"":""u1"",""screen_name"":""Alice"",""country"":""RUS"",""league"":""newbie"",""division"":5,""position"":1,""rating"":1500,""state"":1,""photo"":""0"",""thumb"":""0"",""thumb_small"":""0""},
                    {""id"":""u2"",""uid"":""u2"",""screen_name"":""Bob"",""country"":""RUS"",""league"":""newbie"",""division"":5,""position"":2,""rating"":1500,""state"":0,""photo"":""0"",""thumb"":""0"",""thumb_small"":""0""}],
        ""confirm"":{""u1"":true,""u2"":false,""u9"":true},
        ""orders"":{""3"":0},""won"":[2,4,2],""wait_for"":4,""orders_available"":[0,1],
        ""trump"":""H"",""trumprank"":""A"",""tricks_available"":[{""id"":""c12"",""status"":1,""rank"":""K"",""suit"":""S""}],
        ""table"":[{""1"":100,""2"":-200,""3"":50,""4"":0,""5"":1,""6"":2,""7"":0,""8"":1,""9"":1,""10"":0,""11"":0,""12"":0,""17"":2,""18"":2},{""1"":7}],
        ""cards"":[{""id"":""c12"",""status"":1,""rank"":""K"",""suit"":""S"",""colour"":0,""option"":0,""option_suit"":""0""},
                 {""id"":""c20"",""status"":2,""rank"":""7"",""suit"":""C""},{""id"":""c21"",""status"":6,""rank"":""9"",""suit"":""D""},
                 {""id"":""c22"",""status"":10,""rank"":""5"",""suit"":""J"",""colour"":1,""option"":4,""option_suit"":""D""},
                 {""id"":""c30"",""status"":0,""rank"":""6"",""suit"":""H""},{""id"":""c33"",""status"":13,""rank"":""Q"",""suit"":""H""}]}}";

    private const string Results = @"{""message"":{""type"":""results"",""gamestate"":5,""orders"":{""1"":1,""2"":0,""3"":0,""4"":1},
        ""cards_on_table"":[{""id"":""c20"",""status"":10,""rank"":""7"",""suit"":""C""},{""id"":""c21"",""status"":11,""rank"":""9"",""suit"":""D""},
                          {""id"":""c22"",""status"":12,""rank"":""5"",""suit"":""J"",""colour"":1},{""id"":""c12"",""status"":9,""rank"":""K"",""suit"":""S""}],
        ""won"":[4],""table"":[{""1"":-100,""2"":50,""3"":50,""4"":100,""5"":1,""6"":0,""7"":0,""8"":1,""9"":0,""10"":0,""11"":0,""12"":1,""17"":0,""18"":0}]}}";

    private const string Profile = @"{""data"":{""id"":""u1"",""screen_name"":""Alice"",""email"":""a@x.io"",
        ""photo"":{""url"":""/img/u1.png"",""thumb102"":{""url"":""/img/u1_102.png""},""thumb113"":{""url"":""/img/u1_113.png""},
                 ""thumb144"":{""url"":""/img/u1_144.png""},""thumb210"":{""url"":""/img/u1_210.png""}},
        ""payed_group"":""premium"",""country"":""UKR"",""coins"":100,""league"":""newbie"",""division"":5,
        ""promo_game_win"":1,""promo_game_loose"":2,""games_cnt"":3}}";

    [Fact]
    public void UpdateGameReadsPlayersHandsTrumpOrdersAndScoreRows()
    {
        var dto = new UpdateGameDTO(JSON.Parse(UpdateGame));

        Assert.Equal("g1", dto.GameId);
        Assert.Equal(GameState.Order, dto.GameState);
        // Gamestate 3 reads as Order and gametype 2 as Yard.
        Assert.Equal((1, GameRules.Yard, 2, 1, 4), (dto.Position, dto.Rules, dto.GameLeader, dto.GamePhase, dto.WaitFor));
        Assert.Equal(new[] { "Alice", "Bob" }, dto.UserList.ConvertAll(u => u.ScreenName));
        Assert.Equal((JLeague.newbie, 2, false), (dto.UserList[1].League, dto.UserList[1].Position, dto.UserList[1].Online));
        // Confirm has three entries, but u9 has no user in userlist, and only two are expected.
        Assert.Equal(2, dto.Confirm.Count);
        Assert.False(dto.Confirm["u2"]);

        // The orders object holds a single entry, whose value is 0.
        Assert.Equal(0, Assert.Single(dto.Orders).Value);
        Assert.Equal(new[] { 0, 1 }, dto.OrdersAvailable);
        // Takens counts each position in won: [2, 4, 2] gives 2 for position 2 and 1 for position
        // 4.
        Assert.Equal((2, 1), (dto.Takens[2], dto.Takens[4]));

        Assert.Equal(new[] { "c12", "c20" }, dto.Hands.ConvertAll(c => c.Id));
        Assert.Equal(CardRank.rank_K, dto.Hands[0].Rank);
        Assert.Equal("c21", Assert.Single(dto.Table).Id);
        Assert.Equal("c30", Assert.Single(dto.Deck).Id);
        // The joker in the last trick reads option 4 as TakeMax and keeps its asked suit D.
        var joker = Assert.Single(dto.LastTrick);
        Assert.Equal((CardRank.rank_15, JokerOption.TakeMax, CardSuit.D), (joker.Rank, joker.Option, joker.OptionSuit));
        Assert.Equal("c12", Assert.Single(dto.TricksAvailable).Id);

        Assert.Equal(CardSuit.H, dto.TrumpSuit);
        // The trump card is the status-13 card, the queen of hearts, which matches trump H.
        Assert.Equal(("c33", CardRank.rank_Q), (dto.Trump.Id, dto.Trump.Rank));

        // Only the first table row becomes a score row; the one-key row is not expected to.
        var row = Assert.Single(dto.ScoreList);
        // For position p the row reads score from key p, order from p+4, taken from p+8 and joker
        // count from p+16; position 2 gives -200, 2, 0 and 2 (key 18), and ordering 2 but taking 0
        // is not a success.
        Assert.Equal((-200, 2, 0, false), (row.ScorePoints[2].Score, row.ScorePoints[2].Ordered, row.ScorePoints[2].Taken, row.ScorePoints[2].TakenSuccess));
        // Position 1 ordered 1 (key 5) and took 1 (key 9), so it succeeded.
        Assert.True(row.ScorePoints[1].TakenSuccess);
        Assert.Equal(2, row.ScorePoints[2].JokerCount);
    }

    [Fact]
    public void WaitingGameReadsOnlyPlayersAndNoTrumpLeavesTrumpUnset()
    {
        var node = JSON.Parse(UpdateGame);
        // Gamestate 0 makes the DTO read only players: hands and score rows stay empty even though
        // the message still carries cards and a table.
        node["message"]["gamestate"] = "0";
        var waiting = new UpdateGameDTO(node);
        Assert.Equal(2, waiting.UserList.Count);
        Assert.Empty(waiting.Hands);
        Assert.Empty(waiting.ScoreList);

        node["message"]["gamestate"] = "3";
        node["message"]["trump"] = "0";
        node["message"]["cards"] = new JSONArray();
        var noTrump = new UpdateGameDTO(node);
        Assert.Null(noTrump.Trump);
        Assert.Equal(CardSuit.I, noTrump.TrumpSuit);
    }

    [Fact]
    public void ResultsReadOrdersFinalTrickWinnersAndRoundRow()
    {
        var dto = new ResultsDTO(JSON.Parse(Results));

        Assert.Equal(GameState.Results, dto.GameState);
        // Results orders arrive as an object keyed by position.
        Assert.Equal(new[] { 1, 0, 0, 1 }, new[] { dto.Orders[1], dto.Orders[2], dto.Orders[3], dto.Orders[4] });
        Assert.Equal(new[] { "c20", "c21", "c22", "c12" }, dto.CardsOnTable.ConvertAll(c => c.Id));
        Assert.Equal(CardRank.rank_15, dto.CardsOnTable[2].Rank);
        Assert.Equal(new[] { 4 }, dto.WonList);
        Assert.Equal(1, dto.Takens[4]);
        var row = Assert.Single(dto.ScoreList);
        // Position 4 has score 100, ordered 1 (key 8) and taken 1 (key 12), a success; position 1
        // ordered 1 but took 0.
        Assert.Equal((100, 1, 1, true), (row.ScorePoints[4].Score, row.ScorePoints[4].Ordered, row.ScorePoints[4].Taken, row.ScorePoints[4].TakenSuccess));
        Assert.False(row.ScorePoints[1].TakenSuccess);
    }

    [Fact]
    public void MedalReadsVisibilityFromItsOwnKey()
    {
        var medal = new UsersMedal(JSON.Parse(@"{""codename"":""first_win"",""name"":""First win"",""medal_size"":2,""visible"":1}"));
        Assert.Equal(("first_win", 2, 1), (medal.Codename, medal.MedalSize, medal.Visible));
    }

    [Fact]
    public void SessionAndProfileSurviveARestart()
    {
        string dataPath;
        using (var run = new GameRun())
        {
            dataPath = run.DataPath;
            var preferences = GameRun.Managers.Preferences;
            // Writes a session, a profile parsed from the Profile fixture, and the email.
            preferences.Session = new JSession("T", "a@x.io", "C", "1999999999", "Bearer");
            preferences.UserProfile = new UserProfileDTO(Profile).UserProfile;
            preferences.Email = "a@x.io";
        }

        // Reopening with null options and the same data path loads what the first run saved.
        using (new GameRun(null, dataPath))
        {
            var preferences = GameRun.Managers.Preferences;
            var session = preferences.Session;
            Assert.Equal(("T", "a@x.io", "C", "1999999999", "Bearer"), (session.AccessToken, session.Uid, session.Client, session.Expiry, session.TokenType));
            var profile = preferences.UserProfile;
            Assert.Equal(("u1", "Alice", "UKR", "premium", 100), (profile.Uid, profile.ScreenName, profile.Country, profile.PayedGroup, profile.Coins));
            // Photo210 takes the thumb210 url.
            Assert.Equal(("/img/u1_210.png", 3, 2), (profile.Photo210, profile.GamesCount, profile.PromoGameLoose));
            Assert.Equal("a@x.io", preferences.Email);
        }
    }
}

// Stand-in for the game server's live table: the running round, phase order, leader draw, missed seats and the timers of one game.
namespace StandInServer;

public partial class Game
{
    public GameRound Round;
    public int[] PhaseList;
    public int PhaseIndex;
    public bool[] Missed = new bool[5];
    public GameCard LeaderDrawFirst;
    public List<GameCard> LeaderDraw = new List<GameCard>();
    public Random Random = new Random();
    public DateTime? ChannelsUpAt;
    public DateTime WaitSince;
    public DateTime LastEventAt;
    public DateTime ResumeAt;

    public bool IsBotSeat(int seat)
    {
        User user = Store.Instance.Users.FirstOrDefault(u => u.Id == Seats[seat]);
        return user == null || user.IsBot;
    }

    public bool PlayedFor(int seat)
    {
        return IsBotSeat(seat) || Missed[seat];
    }
}

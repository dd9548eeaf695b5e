// Stand-in for the game server's rating ladder: leagues of five divisions, point bands, promotion and deflation series.
namespace StandInServer;

public static class Ladder
{
    public static readonly string[] Leagues = { "newbie", "bronze", "silver", "gold", "Китобой", "master" };
    public const double BasePoints = 1500;
    public const double BandWidth = 100;

    public static int LeagueIndex(string league)
    {
        int index = Array.IndexOf(Leagues, league);
        return index < 0 ? 0 : index;
    }

    public static int Step(User user)
    {
        return LeagueIndex(user.League) * 5 + (5 - user.Division);
    }

    public static double Min(User user)
    {
        return BasePoints + BandWidth * Step(user);
    }

    public static double Max(User user)
    {
        return Min(user) + BandWidth;
    }

    public static bool IsTop(User user)
    {
        return LeagueIndex(user.League) == Leagues.Length - 1 && user.Division == 1;
    }

    public static bool IsBottom(User user)
    {
        return LeagueIndex(user.League) == 0 && user.Division == 5;
    }

    public static List<User> Division(string league, int division)
    {
        Store store = Store.Instance;
        lock (store.Lock)
        {
            return store.Users.Where(u => u.League == league && u.Division == division).OrderByDescending(u => u.Points).ThenBy(u => u.Id).ToList();
        }
    }

    public static int DivisionPosition(User user)
    {
        return Division(user.League, user.Division).IndexOf(user) + 1;
    }

    public static int LeaguePosition(User user)
    {
        Store store = Store.Instance;
        lock (store.Lock)
        {
            return store.Users.Where(u => u.League == user.League).OrderBy(u => u.Division).ThenByDescending(u => u.Points).ThenBy(u => u.Id).ToList().IndexOf(user) + 1;
        }
    }

    public static int Position(User user)
    {
        Store store = Store.Instance;
        lock (store.Lock)
        {
            return store.Users.OrderByDescending(u => Step(u)).ThenByDescending(u => u.Points).ThenBy(u => u.Id).ToList().IndexOf(user) + 1;
        }
    }

    public static void Apply(User user, double change, bool win)
    {
        if (user.PromoGame)
        {
            PlayPromo(user, win);
            return;
        }
        user.Points = Math.Round(user.Points + change, 2);
        if (user.DeflationGame)
        {
            PlayDeflation(user, win);
            return;
        }
        if (user.Points >= Max(user))
        {
            if (IsTop(user))
            {
                return;
            }
            user.Points = Max(user);
            user.PromoGame = true;
            user.PromoTotal = user.Division == 1 ? 5 : 3;
            user.PromoWin = 0;
            user.PromoLoose = 0;
            user.PromoHistory.Clear();
        }
        else if (user.Points < Min(user))
        {
            if (IsBottom(user))
            {
                user.Points = Math.Max(user.Points, 0);
                return;
            }
            user.DeflationGame = true;
            user.DeflationTotal = 3;
            user.DeflationLoose = 0;
        }
    }

    public static void Promote(User user)
    {
        if (user.Division > 1)
        {
            user.Division--;
        }
        else if (!IsTop(user))
        {
            user.League = Leagues[LeagueIndex(user.League) + 1];
            user.Division = 5;
        }
        user.Points = Min(user);
        EndPromo(user);
    }

    public static void Demote(User user)
    {
        if (user.Division < 5)
        {
            user.Division++;
        }
        else if (!IsBottom(user))
        {
            user.League = Leagues[LeagueIndex(user.League) - 1];
            user.Division = 1;
        }
        user.Points = Max(user) - BandWidth / 10;
        EndDeflation(user);
    }

    private static void PlayPromo(User user, bool win)
    {
        user.PromoHistory.Add(win ? 1 : 0);
        if (win)
        {
            user.PromoWin++;
        }
        else
        {
            user.PromoLoose++;
        }
        int need = user.PromoTotal / 2 + 1;
        if (user.PromoWin >= need)
        {
            Promote(user);
        }
        else if (user.PromoLoose > user.PromoTotal - need)
        {
            user.Points = Max(user) - BandWidth / 10;
            EndPromo(user);
        }
    }

    private static void PlayDeflation(User user, bool win)
    {
        if (!win)
        {
            user.DeflationLoose++;
        }
        if (user.Points >= Min(user))
        {
            EndDeflation(user);
        }
        else if (user.DeflationLoose >= 2)
        {
            Demote(user);
        }
    }

    private static void EndPromo(User user)
    {
        user.PromoGame = false;
        user.PromoTotal = 0;
        user.PromoWin = 0;
        user.PromoLoose = 0;
        user.PromoHistory.Clear();
    }

    private static void EndDeflation(User user)
    {
        user.DeflationGame = false;
        user.DeflationTotal = 0;
        user.DeflationLoose = 0;
    }
}

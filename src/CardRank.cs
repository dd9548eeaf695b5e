/// <summary>
/// Card rank, parsed from "rank_" + the server's rank; values rise with strength. rank_15 is the
/// joker, rank_4 and rank_16 are the made-up cards GameHelper builds for a joker's Take and TakeMax.
/// </summary>
public enum CardRank
{
    rank_4 = 4,
    rank_6 = 6,
    rank_7 = 7,
    rank_8 = 8,
    rank_9 = 9,
    rank_10 = 10,
    rank_J = 11,
    rank_Q = 12,
    rank_K = 13,
    rank_A = 14,
    rank_15 = 15,
    rank_16 = 16
}

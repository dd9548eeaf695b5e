/// <summary>
/// Declares the operations a game backend must provide: start and stop, requests for game state,
/// the player's moves (trump, order, hit), channel unsubscription and chat sending.
/// </summary>
public abstract class GameInterface
{
    public abstract void Init(string gameId);
    public abstract void Terminate();
    public abstract void GetDistribution();
    public abstract void SendDistributionDone();
    public abstract void SendTrump(CardSuit trump);
    public abstract void SendOrder(int order);
    public abstract void UpdateWaitFor();
    public abstract void SendHit(CardValue cardValue);
    public abstract void UpdateGame();
    
    public abstract void UnsubscribeGameChannel();
    public abstract void UnsubscribeUserChannel();
    public abstract void SendChatMessage(int sender, int receiver, string product, string category);
}

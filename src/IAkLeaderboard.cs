/// <summary>
/// Contract with a single method that shows a native leaderboard view.
/// </summary>
public interface IAkLeaderboard
{
    void showNativeLeaderBoard();    
}

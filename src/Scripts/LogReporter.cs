namespace MoVLog
{
    // The base of the battle managers whose steps go to the log (CharMoveManager); they log through Debug.
    public abstract class LogReporter
    {
    }
}

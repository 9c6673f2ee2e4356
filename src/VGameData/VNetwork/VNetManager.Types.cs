namespace VGameData
{
    internal partial class VNetManager
    {
        // The login steps (defVLoginProcess) the account sign-in checks.
        public static class stLoginProcess
        {
            public const int Auth = defVLoginProcess.Wait_AccountAuth;
        }
    }
}

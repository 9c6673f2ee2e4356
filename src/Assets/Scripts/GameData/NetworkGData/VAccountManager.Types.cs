/*
 * Defines the numeric account types and their display names. Nested classes then give
 * VAccountManager the same numbers under several naming styles. A one-argument SetAccountType
 * forwards to a two-argument overload, passing an empty string.
 */
namespace VGameData
{
    // The account types as numbers (what GetAccountType returns and the server gets).
    public class defAccountType
    {
        public const int None = 0;
        public const int Device = 1;
        public const int Google = 2;
        public const int Facebook = 3;
        public const int GameCenter = 4;

        /// <summary>
        /// Device reads as "Guest". None and any value outside 1 to 4 fall through to "None".
        /// </summary>
        public static string GetStrName(int _accountType) {
            switch (_accountType) {
                case Device: return "Guest";
                case Google: return "Google";
                case Facebook: return "Facebook";
                case GameCenter: return "GameCenter";
            }
            return "None";
        }
    }

    partial class VAccountManager
    {
        /// <summary>
        /// Derives from the outer class, so that inside VAccountManager the name defAccountType
        /// resolves here and still exposes the inherited constants.
        /// </summary>
        public class defAccountType : VGameData.defAccountType
        {
        }

        /// <summary>
        /// NONE is 0 and GUEST is Device, which is 1. eAccountType.Guest below holds the same
        /// value.
        /// </summary>
        public static class AccountType
        {
            public const int NONE = defAccountType.None;
            public const int GUEST = defAccountType.Device;
        }

        public static class eAccountType
        {
            public const int Guest = defAccountType.Device;
            public const int Google = defAccountType.Google;
            public const int Facebook = defAccountType.Facebook;
            public const int GameCenter = defAccountType.GameCenter;
        }

        public static class enumAccountType
        {
            public const int enumGOOGLEPLAY = defAccountType.Google;
            public const int enumFACEBOOK = defAccountType.Facebook;
            public const int enumAPPLEGAMECENTER = defAccountType.GameCenter;
        }

        /// <summary>
        /// 계정 타입만 설정 (게스트는 기기 ID가 계정 ID)
        /// </summary>
        public void SetAccountType(int _type) {
            SetAccountType(_type, string.Empty);
        }
    }
}

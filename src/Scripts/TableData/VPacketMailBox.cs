/*
 * Defines integer codes for mail types, and GetStrType turns a code into its label.
 */
namespace VGameData {
    public static class defMailType {
        public const int None = 0;
        public const int BillingItem = 1;
        public const int Cheat = 2;
        public const int TutorialReward = 3;
        public const int DailyAttend = 4;
        public const int SpecialAttend = 5;
        public const int BillingPackageItem = 6;

        //상점구매 정보
        public const int ShopGameItem = 7;

        public const int PvpWeeklyLeagueReward = 8; //리그 보상
        public const int PvpWeeklyRankReward = 9;   //메달 랭킹 보상.
        public const int LoginReward = 10;          //로그인 이벤트.
        public const int EventReward = 11;
        public const int FieldReward = 12;          //필드 이벤트.

        /// <summary>
        /// Maps a code to its label. None gives "None_Mail" rather than "None", and any code
        /// without a case gives string.Empty.
        /// </summary>
        public static string GetStrType(int _nType)
        {
            switch (_nType)
            {
                case None: return "None_Mail";
                case BillingItem: return "BillingItem";
                case Cheat: return "Cheat";
                case TutorialReward: return "TutorialReward";
                case DailyAttend: return "DailyAttend";
                case SpecialAttend: return "SpecialAttend";
                case ShopGameItem: return "ShopGameItem";
                case PvpWeeklyLeagueReward: return "PvpWeeklyLeagueReward";
                case PvpWeeklyRankReward: return "PvpWeeklyRankReward";
                case LoginReward: return "LoginReward"; 
                case EventReward: return "EventReward";
                case FieldReward: return "FieldReward";
            }
            return string.Empty;
        }
    }
}

using System;

namespace VGameData {
    public static class defGameModeResult {
        public const int None = 0;
        public const int Clear = 1;		    //모든 미션을 성공으로 클리어 한 경우
        public const int Fail = 2;		    //몬스터에게 졌을 경우
        public const int Retreat = 3;	    //뒤로가기 버튼을 눌러 탈출했을 경우
        public const int Escape = 4;		//클라이언트 강제탈출.
        public const int PvpWin = 5;		//pvp 승리.
        public const int PvpLose = 6;		//pvp 패배.
        public const int Exception = 100;	//예외상황 ex)NullReference Exception

        public static string GetStrType(int _nType)
        {
            switch (_nType)
            {
                case None: return "None";
                case Clear: return "Clear";
                case Fail: return "Fail";
                case Retreat: return "Retreat";
                case Escape: return "Escape";
                case PvpWin: return "PvpWin";
                case PvpLose: return "PvpLose";
                case Exception: return "Exception";
            }
            return string.Empty;
        }
    }
}

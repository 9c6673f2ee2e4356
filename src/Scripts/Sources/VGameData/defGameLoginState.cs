using UnityEngine;

namespace VGameData
{
    public class defGameLoginState
    {
        //< 실패.
        public const int Failed = -1;
        //< None
        public const int None = 0;
        //< GS 로그인 시도할 준비 사전 완료됨.
        public const int Wait = 1;
        //< 접속시도  NetworkConnectManager()
        public const int TryLogin = 2;
        //< 접속성공  NetworkReady()
        public const int Success = 3;
        //< 접속실패후 재시도
        public const int RetryLogin = 4;

    }
}

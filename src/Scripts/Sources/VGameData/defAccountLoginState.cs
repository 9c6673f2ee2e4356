/*
 * Account login state codes: -1 failure, 0 none, 1 Version, 2 LoginAuth.
 */
using UnityEngine;

using VGameData;

namespace VGameData
{
    public class defAccountLoginState
    {
        public const int Failed = -1;
        public const int None = 0;
        public const int Version = 1;
        public const int LoginAuth = 2;
    }
}

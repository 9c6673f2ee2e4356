/*
 * Forwards game actions to the shared VNetManager instance and returns its bool result. Every
 * argument is passed on unchanged. The two TCP overloads differ only in whether a typed receive
 * callback is taken.
 */
using System;
using HFramework.Net;

namespace VGameData
{
    // Sends a game action through VNetManager (TCP to the game server, HTTP to the account server).
    public static class SendAction
    {
        public static bool SendTcp(int _actionId, ActionParam _actionParam, bool _hasLoading, Action<eNetReceiveType, GameAction> _callback = null, Action<NetPackage> _successCallback = null, Action<NetPackage> _failCallback = null, object _userData = null)
        {
            return VNetManager.Instance.SendTcp(_actionId, _actionParam, _hasLoading, _callback, _successCallback, _failCallback, _userData);
        }

        /// <summary>
        /// For callers that pass only success and fail handlers; the receive callback is sent as
        /// null.
        /// </summary>
        public static bool SendTcp(int _actionId, ActionParam _actionParam, bool _hasLoading, Action<NetPackage> _successCallback, Action<NetPackage> _failCallback = null, object _userData = null)
        {
            return VNetManager.Instance.SendTcp(_actionId, _actionParam, _hasLoading, null, _successCallback, _failCallback, _userData);
        }

        /// <summary>
        /// Unlike SendTcp, _hasLoading defaults to true here, so an HTTP call shows loading unless
        /// the caller passes false.
        /// </summary>
        public static bool SendHttp(int _actionId, ActionParam _actionParam, bool _hasLoading = true, Action<eNetReceiveType, GameAction> _callback = null, Action<NetPackage> _successCallback = null, Action<NetPackage> _failCallback = null, object _userData = null)
        {
            return VNetManager.Instance.SendHttp(_actionId, _actionParam, _hasLoading, _callback, _successCallback, _failCallback, _userData);
        }
    }
}

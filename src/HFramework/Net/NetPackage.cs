using System;

namespace HFramework.Net
{
	/// <summary>How an answer came in: over the game server's socket or from the account server over HTTP.</summary>
	public enum eNetReceiveType
	{
		Socket,
		Http,
	}

	/// <summary>What the answer body is: the binary layout of NetReader, or a JSON object (NetReader.httpReadValue).</summary>
	public enum ResponseContentType
	{
		Stream,
		Json,
	}

	public delegate void HttpSuccessCallback(string resultText);
	public delegate void HttpFailCallback(int errorCode, string errorMsg);

	/// <summary>One request and its outcome, handed to the success and fail callbacks.</summary>
	public class NetPackage
	{
		public const int ErrorConnect = -1;      // the server can't be reached
		public const int ErrorDisconnect = -2;   // the connection dropped before the answer
		public const int ErrorDecode = -3;       // the answer did not match the action's DecodePackage

		private static long s_lastGuid;

		internal NetPackage(GameAction action, ActionParam actionParam, bool hasLoading,
			Action<eNetReceiveType, GameAction> callback, Action<NetPackage> successCallback, Action<NetPackage> failCallback, object userData)
		{
			Guid = System.Threading.Interlocked.Increment(ref s_lastGuid);
			Action = action;
			Param = actionParam ?? new ActionParam();
			HasLoading = hasLoading;
			Callback = callback;
			SuccessCallback = successCallback;
			FailCallback = failCallback;
			UserData = userData;
		}

		public long Guid { get; private set; }
		public int ActionId { get { return Action.ActionId; } }
		public int ErrorCode { get; internal set; }
		public string ErrorInfo { get; internal set; }
		public string ErrorMsg { get { return ErrorInfo; } }
		public object UserData { get; private set; }
		public bool HasLoading { get; private set; }

		internal GameAction Action { get; private set; }
		internal ActionParam Param { get; private set; }
		internal int MsgId { get; set; }
		internal Action<eNetReceiveType, GameAction> Callback { get; private set; }
		internal Action<NetPackage> SuccessCallback { get; private set; }
		internal Action<NetPackage> FailCallback { get; private set; }

		public ActionParam GetRequestData()
		{
			return Param;
		}

		public ActionResult GetResponseData()
		{
			return Action.GetResponseData();
		}

		/// <summary>Decodes an answer and runs the callbacks: the fail callback on an error code or a body that does not decode.</summary>
		internal void Complete(eNetReceiveType type, NetReader reader)
		{
			ErrorCode = reader.ErrorCode;
			ErrorInfo = reader.ErrorInfo;
			if (ErrorCode == 0 && !Action.Decode(reader, Param))
			{
				ErrorCode = ErrorDecode;
				ErrorInfo = "DecodeFailed";
			}
			if (ErrorCode != 0)
			{
				Fail(ErrorCode, ErrorInfo);
				return;
			}
			Action<eNetReceiveType, GameAction> callback = Callback ?? Action.Callback;
			if (callback != null) callback(type, Action);
			if (SuccessCallback != null) SuccessCallback(this);
		}

		internal void Fail(int errorCode, string errorInfo)
		{
			ErrorCode = errorCode;
			ErrorInfo = errorInfo;
			if (FailCallback != null) FailCallback(this);
		}
	}

	/// <summary>A request to the game server over the socket.</summary>
	public class SocketPackage : NetPackage
	{
		internal SocketPackage(GameAction action, ActionParam actionParam, bool hasLoading,
			Action<eNetReceiveType, GameAction> callback, Action<NetPackage> successCallback, Action<NetPackage> failCallback, object userData)
			: base(action, actionParam, hasLoading, callback, successCallback, failCallback, userData)
		{
		}
	}
}

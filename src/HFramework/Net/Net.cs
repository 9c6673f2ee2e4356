using System;
using System.Buffers.Binary;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.IO;
using System.Net.Http;
using System.Net.Sockets;
using System.Text;
using System.Threading;
using UnityEngine;

namespace HFramework.Net
{
	/// <summary>
	/// The network client: requests to the game server over one TCP socket (frames of NetWriter / NetReader) and to the
	/// account server over HTTP. Answers are read on background threads and handed to the callbacks in Update, on the
	/// game's frame loop. The address is NetWriter.Url at the time of sending.
	/// </summary>
	public class Net : MonoBehaviour
	{
		private const int ConnectTimeoutMs = 5000;
		private const int HeartbeatPeriodMs = 30000;

		private static Net s_instance;
		private static readonly HttpClient s_http = new HttpClient { Timeout = TimeSpan.FromSeconds(10) };

		/// <summary>Requests sent with loading since the game last reset it.</summary>
		public int nRequestCount;

		private readonly List<SocketPackage> sendList = new List<SocketPackage>();          // kept until answered, sent again by ReSendAllPackage
		private readonly Dictionary<int, NetPackage> waiting = new Dictionary<int, NetPackage>(); // sent, not answered, by MsgId
		private readonly ConcurrentQueue<Action> received = new ConcurrentQueue<Action>();
		private readonly object socketLock = new object();
		private TcpClient client;
		private NetworkStream stream;
		private string socketUrl;
		private Timer heartbeat;
		private byte[] heartbeatFrame;

		public static Net Instance
		{
			get
			{
				if (s_instance == null)
				{
					GameObject obj = new GameObject("Net");
					DontDestroyOnLoad(obj);
					s_instance = obj.AddComponent<Net>();
				}
				return s_instance;
			}
		}

		public SocketPackage CreateSendPackage(int actionId, ActionParam actionParam, bool hasLoading, Action<eNetReceiveType, GameAction> callback = null,
			Action<NetPackage> successCallback = null, Action<NetPackage> failCallback = null, object userData = null)
		{
			GameAction action = GameAction.Create(actionId);
			if (action == null)
			{
				Debug.LogErrorFormat("CreateSendPackage: no action class Action{0}", actionId);
				return null;
			}
			return new SocketPackage(action, actionParam, hasLoading, callback, successCallback, failCallback, userData);
		}

		/// <summary>Keeps the package until its answer comes, to send it again after a new login (ReSendAllPackage).</summary>
		public void AddSendPackage(SocketPackage package)
		{
			if (package != null && !sendList.Contains(package)) sendList.Add(package);
		}

		/// <summary>Gives up the kept packages: no answer or callback comes for them any more.</summary>
		public void ClearSendPackage()
		{
			foreach (SocketPackage package in sendList) waiting.Remove(package.MsgId);
			sendList.Clear();
		}

		public int GetSendPackageCount()
		{
			return sendList.Count;
		}

		/// <summary>Sends the package to the game server at NetWriter.Url, connecting first when needed.
		/// False when the server can't be reached; then its fail callback runs unless the package is kept for resending.</summary>
		public bool SendPackage(SocketPackage package)
		{
			if (package == null) return false;
			if (package.HasLoading) ++nRequestCount;
			package.MsgId = NetWriter.NextMsgId();
			byte[] frame = NetWriter.ToFrame(package.Action.Encode(package.Param, package.MsgId));
			string error = Connect();
			if (error == null)
			{
				waiting[package.MsgId] = package;
				if (Write(frame)) return true;
				waiting.Remove(package.MsgId);
			}
			if (!sendList.Contains(package))
			{
				received.Enqueue(() => package.Fail(error != null ? NetPackage.ErrorConnect : NetPackage.ErrorDisconnect, error ?? "SendFailed"));
			}
			return false;
		}

		public bool ReSendAllPackage(long excludeGuid = 0)
		{
			bool result = true;
			foreach (SocketPackage package in sendList.ToArray())
			{
				if (package.Guid == excludeGuid) continue;
				waiting.Remove(package.MsgId);
				result &= SendPackage(package);
			}
			return result;
		}

		/// <summary>Sends a request to the account server at NetWriter.Url over HTTP; the answer comes in Update.</summary>
		public bool SendHttp(int actionId, ActionParam actionParam, bool hasLoading, Action<eNetReceiveType, GameAction> callback = null,
			Action<NetPackage> successCallback = null, Action<NetPackage> failCallback = null, object userData = null)
		{
			GameAction action = GameAction.Create(actionId);
			if (action == null || string.IsNullOrEmpty(NetWriter.Url))
			{
				Debug.LogErrorFormat("SendHttp failed. actionId={0}, url={1}", actionId, NetWriter.Url);
				return false;
			}
			if (hasLoading) ++nRequestCount;
			NetPackage package = new NetPackage(action, actionParam, hasLoading, callback, successCallback, failCallback, userData);
			string text = action.Encode(package.Param, NetWriter.NextMsgId());
			ResponseContentType contentType = NetWriter.ContentType;
			HttpRequestMessage request = NetWriter.IsGet
				? new HttpRequestMessage(HttpMethod.Get, NetWriter.Url + "?" + text)
				: new HttpRequestMessage(HttpMethod.Post, NetWriter.Url) { Content = new StringContent(text, Encoding.UTF8, "application/x-www-form-urlencoded") };
			s_http.SendAsync(request).ContinueWith(task =>
			{
				try
				{
					HttpResponseMessage response = task.Result;
					if (!response.IsSuccessStatusCode)
					{
						received.Enqueue(() => package.Fail((int)response.StatusCode, response.ReasonPhrase));
						return;
					}
					byte[] body = response.Content.ReadAsByteArrayAsync().Result;
					NetReader reader = contentType == ResponseContentType.Json ? new NetReader(Encoding.UTF8.GetString(body)) : new NetReader(body);
					received.Enqueue(() => package.Complete(eNetReceiveType.Http, reader));
				}
				catch (Exception e)
				{
					received.Enqueue(() => package.Fail(NetPackage.ErrorConnect, e.GetBaseException().Message));
				}
			});
			return true;
		}

		public bool IsValidSocket()
		{
			lock (socketLock)
			{
				return client != null && client.Connected;
			}
		}

		/// <summary>Closes the socket (requests waiting for an answer fail) and connects again to NetWriter.Url.</summary>
		public void ReconnectSocket()
		{
			CloseSocket();
			if (Connect() != null) Debug.LogWarningFormat("ReconnectSocket failed. url={0}", NetWriter.Url);
		}

		/// <summary>Builds the heartbeat frame (ActionId 1, no answer) with the current user and session, sent every 30 s.</summary>
		public void ReBuildHearbeat()
		{
			lock (socketLock)
			{
				heartbeatFrame = NetWriter.ToFrame(new NetWriter(NetWriter.HeartbeatActionId, NetWriter.NextMsgId()).ToText());
				if (heartbeat == null) heartbeat = new Timer(_ => SendHeartbeat(), null, HeartbeatPeriodMs, HeartbeatPeriodMs);
				else heartbeat.Change(HeartbeatPeriodMs, HeartbeatPeriodMs);
			}
		}

		private void Update()
		{
			Action job;
			while (received.TryDequeue(out job)) job();
		}

		private void OnDestroy()
		{
			lock (socketLock)
			{
				if (heartbeat != null) heartbeat.Dispose();
				heartbeat = null;
			}
			CloseSocket();
		}

		private void SendHeartbeat()
		{
			byte[] frame;
			lock (socketLock) frame = heartbeatFrame;
			if (frame != null && IsValidSocket()) Write(frame);
		}

		/// <summary>Connects to NetWriter.Url ("host:port") unless already connected there; the error text, or null.</summary>
		private string Connect()
		{
			string url = NetWriter.Url;
			if (IsValidSocket() && url == socketUrl) return null;
			CloseSocket();
			int colon = url.LastIndexOf(':');
			int port;
			string host = colon > 0 ? url.Substring(0, colon) : string.Empty;
			if (host.Contains("://")) host = host.Substring(host.IndexOf("://") + 3);
			if (host.Length == 0 || !int.TryParse(url.Substring(colon + 1), out port)) return "BadUrl " + url;
			TcpClient tcp = new TcpClient();
			try
			{
				if (!tcp.ConnectAsync(host, port).Wait(ConnectTimeoutMs))
				{
					tcp.Dispose();
					return "ConnectTimeout";
				}
			}
			catch (AggregateException e)
			{
				tcp.Dispose();
				return e.GetBaseException().Message;
			}
			lock (socketLock)
			{
				client = tcp;
				stream = tcp.GetStream();
				socketUrl = url;
			}
			Thread thread = new Thread(() => ReceiveLoop(tcp)) { IsBackground = true, Name = "Net.Receive" };
			thread.Start();
			return null;
		}

		private bool Write(byte[] frame)
		{
			lock (socketLock)
			{
				if (stream == null) return false;
				try
				{
					stream.Write(frame, 0, frame.Length);
					return true;
				}
				catch (IOException)
				{
					return false;
				}
				catch (ObjectDisposedException)
				{
					return false;
				}
			}
		}

		/// <summary>Reads answer frames until the connection ends, then reports the drop.</summary>
		private void ReceiveLoop(TcpClient tcp)
		{
			NetworkStream input = tcp.GetStream();
			byte[] head = new byte[4];
			try
			{
				while (true)
				{
					input.ReadExactly(head, 0, 4);
					int length = BinaryPrimitives.ReadInt32LittleEndian(head);
					byte[] payload = new byte[length];
					input.ReadExactly(payload, 0, length);
					NetReader reader;
					try { reader = new NetReader(payload); }
					catch (EndOfStreamException) { break; }
					received.Enqueue(() => OnAnswer(reader));
				}
			}
			catch (IOException) { }
			catch (ObjectDisposedException) { }
			catch (InvalidOperationException) { }
			received.Enqueue(() => OnSocketClosed(tcp));
		}

		private void OnAnswer(NetReader reader)
		{
			NetPackage package;
			if (!waiting.TryGetValue(reader.MsgId, out package))
			{
				OnPush(reader);
				return;
			}
			waiting.Remove(reader.MsgId);
			sendList.Remove(package as SocketPackage);
			package.Complete(eNetReceiveType.Socket, reader);
		}

		/// <summary>A frame that answers no request (a push, MsgId 0): decoded by the action class of its id and handed to
		/// the callback that class binds.</summary>
		private static void OnPush(NetReader reader)
		{
			GameAction action = GameAction.Create(reader.ActionId);
			if (action == null || reader.ErrorCode != 0 || !action.Decode(reader, new ActionParam()))
			{
				Debug.LogWarningFormat("Push dropped. actionId={0}, errorCode={1}", reader.ActionId, reader.ErrorCode);
				return;
			}
			if (action.Callback != null) action.Callback(eNetReceiveType.Socket, action);
		}

		/// <summary>The connection dropped: requests waiting for an answer fail (in the next Update), except those kept for resending.</summary>
		private void OnSocketClosed(TcpClient tcp)
		{
			lock (socketLock)
			{
				if (client == tcp)
				{
					client.Dispose();
					client = null;
					stream = null;
				}
			}
			FailWaiting();
		}

		private void CloseSocket()
		{
			lock (socketLock)
			{
				if (client == null) return;
				client.Dispose();
				client = null;
				stream = null;
			}
			FailWaiting();
		}

		private void FailWaiting()
		{
			if (IsValidSocket()) return;
			foreach (NetPackage package in new List<NetPackage>(waiting.Values))
			{
				if (package is SocketPackage && sendList.Contains((SocketPackage)package)) continue;
				waiting.Remove(package.MsgId);
				received.Enqueue(() => package.Fail(NetPackage.ErrorDisconnect, "Disconnected"));
			}
		}
	}
}

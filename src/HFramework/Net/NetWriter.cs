using System;
using System.Globalization;
using System.Security.Cryptography;
using System.Text;

namespace HFramework.Net
{
	/// <summary>
	/// Writes a request. Framing agreed with NetReader and with the stand-in server (stubs/Server/GameServer.cs):
	///  - request text: "k=v&amp;k=v..." in UTF-8, keys and values escaped (Uri.EscapeDataString); first MsgId, Sid, Uid,
	///    ActionId, then the action's parameters in the order written, last "sign" (MD5 hex of the text before it plus the
	///    MD5 key) when a key is set.
	///  - over the socket a frame is an int32 little-endian byte count, then that many bytes; over HTTP the text is the
	///    POST body (application/x-www-form-urlencoded), or the query string when the url was set with isGet.
	///  - answer: see NetReader.
	/// The server address, the user id and the session id are shared by all requests (static).
	/// </summary>
	public class NetWriter
	{
		public const int HeartbeatActionId = 1;

		private static string s_md5Key = string.Empty;
		private static int s_lastMsgId;

		private readonly StringBuilder text = new StringBuilder();

		public static int UserID { get; private set; }
		public static string SessionID { get; private set; } = string.Empty;
		public static string Url { get; private set; } = string.Empty;
		public static ResponseContentType ContentType { get; private set; }
		public static bool IsGet { get; private set; }

		internal NetWriter(int actionId, int msgId)
		{
			Append("MsgId", msgId.ToString(CultureInfo.InvariantCulture));
			Append("Sid", SessionID);
			Append("Uid", UserID.ToString(CultureInfo.InvariantCulture));
			Append("ActionId", actionId.ToString(CultureInfo.InvariantCulture));
		}

		public static void setUserID(int userID)
		{
			UserID = userID;
		}

		public static void setSessionID(string sessionID)
		{
			SessionID = sessionID ?? string.Empty;
		}

		/// <summary>The server the next requests go to: "host:port" for the game server's socket, "http://..." for HTTP.</summary>
		public static void SetUrl(string url, ResponseContentType contentType = ResponseContentType.Stream, bool isGet = false)
		{
			Url = url ?? string.Empty;
			ContentType = contentType;
			IsGet = isGet;
		}

		public static void SetMd5Key(string key)
		{
			s_md5Key = key ?? string.Empty;
		}

		internal static int NextMsgId()
		{
			return System.Threading.Interlocked.Increment(ref s_lastMsgId);
		}

		public void writeString(string key, string value)
		{
			Append(key, value ?? string.Empty);
		}

		public void writeInt32(string key, int value)
		{
			Append(key, value.ToString(CultureInfo.InvariantCulture));
		}

		public void writeInt64(string key, long value)
		{
			Append(key, value.ToString(CultureInfo.InvariantCulture));
		}

		public void writeByte(string key, byte value)
		{
			Append(key, value.ToString(CultureInfo.InvariantCulture));
		}

		internal string ToText()
		{
			if (s_md5Key.Length == 0)
			{
				return text.ToString();
			}
			byte[] hash = MD5.HashData(Encoding.UTF8.GetBytes(text.ToString() + s_md5Key));
			return text.ToString() + "&sign=" + Convert.ToHexString(hash).ToLowerInvariant();
		}

		/// <summary>A socket frame of the text: int32 little-endian byte count, then the UTF-8 bytes.</summary>
		internal static byte[] ToFrame(string requestText)
		{
			byte[] body = Encoding.UTF8.GetBytes(requestText);
			byte[] frame = new byte[4 + body.Length];
			System.Buffers.Binary.BinaryPrimitives.WriteInt32LittleEndian(frame, body.Length);
			Buffer.BlockCopy(body, 0, frame, 4, body.Length);
			return frame;
		}

		private void Append(string key, string value)
		{
			if (text.Length > 0) text.Append('&');
			text.Append(Uri.EscapeDataString(key)).Append('=').Append(Uri.EscapeDataString(value));
		}
	}
}

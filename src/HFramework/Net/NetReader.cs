using System;
using System.Buffers.Binary;
using System.Collections.Generic;
using System.IO;
using System.Text;
using System.Text.Json;

namespace HFramework.Net
{
	/// <summary>
	/// Reads an answer. Binary layout (the socket frame's bytes after its int32 byte count, or an HTTP body of ResponseContentType.Stream):
	///   int32 ErrorCode (0 = ok), int32 MsgId (of the request), string ErrorInfo, int32 ActionId, then the action's fields
	///   in the order its DecodePackage reads them. int32/int64/float32 are little-endian, a byte is one byte, a string is an
	///   int32 byte count then UTF-8 bytes; a record (recordBegin..recordEnd) is an int32 byte count then its fields.
	/// An HTTP answer of ResponseContentType.Json is a JSON object read by httpReadValue; its ErrorCode is 0.
	/// </summary>
	public class NetReader
	{
		private static readonly JsonSerializerOptions s_jsonOptions = new JsonSerializerOptions { PropertyNameCaseInsensitive = true, IncludeFields = true };

		private readonly byte[] data;
		private readonly string json;
		private readonly Stack<int> recordEnds = new Stack<int>();
		private int pos;

		public int ErrorCode { get; private set; }
		public string ErrorInfo { get; private set; }
		public int MsgId { get; private set; }
		public int ActionId { get; private set; }

		internal NetReader(byte[] payload)
		{
			data = payload;
			ErrorCode = getInt();
			MsgId = getInt();
			ErrorInfo = readString();
			ActionId = getInt();
		}

		internal NetReader(string jsonText)
		{
			json = jsonText;
			ErrorInfo = string.Empty;
		}

		public int getInt()
		{
			return BinaryPrimitives.ReadInt32LittleEndian(Take(4));
		}

		public long getLong()
		{
			return BinaryPrimitives.ReadInt64LittleEndian(Take(8));
		}

		public float getFloat()
		{
			return BinaryPrimitives.ReadSingleLittleEndian(Take(4));
		}

		public byte getByte()
		{
			return Take(1)[0];
		}

		public string readString()
		{
			int length = getInt();
			if (length < 0) throw new EndOfStreamException("negative string length");
			return Encoding.UTF8.GetString(Take(length));
		}

		public void recordBegin()
		{
			int length = getInt();
			if (length < 0 || pos + length > Limit()) throw new EndOfStreamException("record past the end");
			recordEnds.Push(pos + length);
		}

		/// <summary>Skips what the record holds beyond the fields read.</summary>
		public void recordEnd()
		{
			pos = recordEnds.Pop();
		}

		public T httpReadValue<T>()
		{
			return JsonSerializer.Deserialize<T>(json, s_jsonOptions);
		}

		private int Limit()
		{
			return recordEnds.Count > 0 ? recordEnds.Peek() : data.Length;
		}

		private ReadOnlySpan<byte> Take(int count)
		{
			if (data == null || pos + count > Limit()) throw new EndOfStreamException("read past the end of the answer");
			ReadOnlySpan<byte> span = new ReadOnlySpan<byte>(data, pos, count);
			pos += count;
			return span;
		}
	}
}

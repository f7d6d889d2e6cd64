/*
 * Encodes a labelled value into one buffer: byte 1 is 16, bytes 2–5 hold the text's UTF-16 byte
 * count, byte 6 the label length, then the ASCII label and the UTF-16 text. WriteChunked splits
 * buffers that are too big into pieces.
 */
using System;
using System.Text;

internal class ContinuedStringRecord : PacketBase
{
	internal static int InstanceCounter;

	private int totalLength;

	internal ContinuedStringRecord(LabeledValue value)
	{
		Tag(1048);
		string text = value.Label();
		string s = value.Text();
		// For label "ab" and text "xyz", the length is 7 + 2 + 6 = 15.
		totalLength = 7 + text.Length + s.Length * 2;
		data = new byte[totalLength];
		data[1] = 16;
		Array.Copy(BitConverter.GetBytes(s.Length * 2), 0, data, 2, 4);
		data[6] = (byte)text.Length;
		Array.Copy(Encoding.ASCII.GetBytes(text), 0, data, 7, text.Length);
		Array.Copy(Encoding.Unicode.GetBytes(s), 0, data, text.Length + 7, s.Length * 2);
	}

	/// <summary>
	/// Under 8224 bytes the buffer goes out as one record. Otherwise the first 8224 bytes go under
	/// this record's tag, and the rest follow in tag-1084 pieces of at most 8224 bytes. For 20000
	/// bytes that gives 8224, 8224 and 3552. A total of exactly 8224 takes the chunked path and
	/// ends with an empty piece.
	/// </summary>
	internal void WriteChunked(BinaryStreamWriter writer)
	{
		if (totalLength < 8224)
		{
			Size((short)totalLength);
			WriteTo(writer);
			return;
		}
		byte[] array = new byte[4];
		Array.Copy(BitConverter.GetBytes(Tag()), 0, array, 0, 2);
		Array.Copy(BitConverter.GetBytes(8224), 0, array, 2, 2);
		writer.Write(array);
		writer.Write(data, 0, 8224);
		int offset = 8224;
		int remaining = data.Length - offset;
		while (remaining > 8224)
		{
			Array.Copy(BitConverter.GetBytes(1084), 0, array, 0, 2);
			Array.Copy(BitConverter.GetBytes(8224), 0, array, 2, 2);
			writer.Write(array);
			writer.Write(data, offset, 8224);
			offset += 8224;
			remaining = data.Length - offset;
		}
		Array.Copy(BitConverter.GetBytes(1084), 0, array, 0, 2);
		Array.Copy(BitConverter.GetBytes(remaining), 0, array, 2, 2);
		writer.Write(array);
		writer.Write(data, offset, remaining);
	}
}

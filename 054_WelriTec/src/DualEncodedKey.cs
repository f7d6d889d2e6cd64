/*
 * Holds a string as both ASCII and UTF-16 bytes. It writes them as a length-prefixed ANSI part, a
 * fixed 4-byte marker and a length-prefixed Unicode part. Reading scans the data for the marker to
 * find where the ANSI part ends.
 */
using System;
using System.Text;

internal class DualEncodedKey : BinaryRecord
{
	#region Fields

	private const int Reserved = 0;
	private const int Marker = -858997829;
	private const int MarkerSize = 4;
	private byte[] ansiBytes;
	private byte[] unicodeBytes;
	private string text;

	#endregion

	#region Constructors

	internal DualEncodedKey(BaseStream2 stream)
	{
		byte[] data = new byte[stream.Length];
		stream.Read(data, 0, data.Length);
		Deserialize(data, 0);
	}

	internal DualEncodedKey(string value)
	{
		text = value;
		// ASCIIEncoding replaces any non-ASCII character with '?', so the ANSI part has one byte
		// per character and the Unicode part has two.
		ASCIIEncoding ascii = new ASCIIEncoding();
		UnicodeEncoding unicode = new UnicodeEncoding();
		ansiBytes = ascii.GetBytes(text);
		unicodeBytes = unicode.GetBytes(text);
	}

	#endregion

	#region Properties

	internal override int Length
	{
		get
		{
			if (ansiBytes == null)
				return 0;
			if (unicodeBytes == null)
				return 0;
			// Two 2-byte length slots and the 4-byte marker add 12 bytes. For "ab" the total is 2
			// + 4 + 12 = 18.
			return ansiBytes.Length + unicodeBytes.Length + 4 + 8;
		}
	}

	#endregion

	#region Methods

	internal override void Deserialize(byte[] data, int offset)
	{
		int position = 0;
		int count = 0;
		int length = data.Length;

		// The scan stops at the first position where the marker value is read, or once the count
		// reaches the data length.
		while (count < length)
		{
			if (position > 0)
				position -= 3;

			int value = BinaryRecord.ᜃ(data, ref position);
			if (value == Marker)
				break;

			count++;
		}

		byte[] ansiPart = new byte[position - 4];
		int readPosition = 0;
		ansiBytes = BinaryRecord.ᜀ(data, position - 4, ref readPosition);
		readPosition += 4;
		int unicodeLength = data.Length - ansiPart.Length - 4;
		unicodeBytes = BinaryRecord.ᜀ(data, unicodeLength, ref readPosition);
	}

	internal void WriteTo(CompoundFileStream stream)
	{
		byte[] buffer = new byte[Length];
		int position = 0;
		// Only the low byte of the 2-byte length slot is set, and the second byte stays zero.
		buffer[position] = (byte)ansiBytes.Length;
		position += 2;
		BinaryRecord.ᜀ(buffer, ref position, ansiBytes);
		position += 2;
		BinaryRecord.ᜀ(buffer, ref position, BitConverter.GetBytes(Marker));
		buffer[position] = (byte)ansiBytes.Length;
		position += 2;
		BinaryRecord.ᜀ(buffer, ref position, unicodeBytes);
		stream.Write(buffer, 0, buffer.Length);
	}

	#endregion
}

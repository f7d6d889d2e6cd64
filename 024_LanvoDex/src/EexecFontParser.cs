/*
 * Builds a byte stream from font data fed one byte at a time through ProcessByte. Initialize must
 * run first: it creates a fresh eexec cipher and clears the remaining-byte count and the output
 * buffer. When ics().IsLoaded() is true, hex digit pairs are combined into bytes. Otherwise,
 * six-byte segment headers are parsed to learn each segment's length. Every accepted byte is
 * passed through cipher.Encrypt and appended to the buffer. Finish then copies the buffer into
 * DecryptedData.
 */
using System;
using System.Collections;

internal class EexecFontParser : FontParserBase
{
	private Type1Cipher cipher;

	private SegmentBuffer buffer;

	private byte[] decryptedData;

	/// <summary>
	/// Holds the high and low digit of a hex pair until both have arrived; hexCount is the next
	/// slot.
	/// </summary>
	private byte[] hexDigits = new byte[2];

	/// <summary>
	/// Bytes left in the current binary segment; set to int.MaxValue when the data has no segment
	/// header.
	/// </summary>
	private int remaining;

	/// <summary>
	/// Collects header bytes until six have been seen.
	/// </summary>
	private ArrayList segmentHeader;

	private int hexCount;

	public byte[] DecryptedData
	{
		get
		{
			return decryptedData;
		}
	}

	public EexecFontParser(GlyphBuffer glyphBuffer, FontParserBase parent)
		: base(glyphBuffer, parent)
	{
		ibt = new byte[3][]
		{
			System.Text.Encoding.ASCII.GetBytes("User"),
			System.Text.Encoding.ASCII.GetBytes("/U"),
			System.Text.Encoding.ASCII.GetBytes("/NP")
		};
		ibs = new byte[1][] { System.Text.Encoding.ASCII.GetBytes("def") };
		segmentHeader = new ArrayList(6);
	}

	public override void Initialize()
	{
		cipher = new Type1Cipher(Type1Cipher.Mode.Eexec);
		remaining = 0;
		buffer = null;
		base.icm();
	}

	protected override void Finish()
	{
		decryptedData = new byte[buffer.apkv()];
		System.Array.Copy(buffer.apku(), 0, decryptedData, 0, buffer.apkv());
		buffer = null;
		base.ico();
	}

	protected override void ProcessByte(int A_0)
	{
		bool flag = false;
		byte b = ibv[A_0];
		if (buffer == null)
		{
			if (ics().IsLoaded())
			{
				buffer = new SegmentBuffer(ibv.Length - A_0 / 2);
			}
			else
			{
				buffer = new SegmentBuffer(ibv.Length - A_0);
			}
		}
		if (ics().IsLoaded())
		{
			byte digit;
			if (ParseHexDigit(ibv[A_0], out digit))
			{
				hexDigits[hexCount++] = digit;
				if (hexCount >= 2)
				{
					// For the digits 'a' then '3', the values 10 and 3 give 16*10+3 = 163.
					b = (byte)(16 * hexDigits[0] + hexDigits[1]);
					flag = true;
					hexCount = 0;
				}
			}
		}
		else if (remaining > 0)
		{
			flag = true;
		}
		else
		{
			bool isHeaderByte;
			if (segmentHeader.Count == 0)
			{
				isHeaderByte = ibv[A_0] == 128;
			}
			else
			{
				// The second header byte must be 1 or 2; bytes three to six are accepted whatever
				// their value.
				isHeaderByte = segmentHeader.Count != 1 || ibv[A_0] == 1 || ibv[A_0] == 2;
			}
			if (!isHeaderByte)
			{
				remaining = int.MaxValue;
				flag = true;
			}
			segmentHeader.Add(ibv[A_0]);
			if (segmentHeader.Count == 6)
			{
				// Bytes 2 to 5 form a little-endian length, so 0x10,0x00,0x00,0x00 gives 16.
				remaining = (byte)segmentHeader[5] << 24;
				remaining += (byte)segmentHeader[4] << 16;
				remaining += (byte)segmentHeader[3] << 8;
				remaining += (byte)segmentHeader[2];
				segmentHeader.Clear();
			}
		}
		if (flag)
		{
			buffer.apku(cipher.Encrypt(b));
			if (!ics().IsLoaded())
			{
				// Only binary mode counts down, because hex input carries no segment length.
				remaining--;
			}
		}
		base.ich(A_0);
	}

	private bool ParseHexDigit(byte A_0, out byte A_1)
	{
		A_1 = A_0;
		// Maps '0'-'9', 'a'-'f' and 'A'-'F' to 0-15, for example 'F' (70) - 55 = 15; any other
		// byte, such as whitespace, returns false and is skipped.
		if (A_1 >= 48 && A_1 <= 57)
		{
			A_1 = (byte)(A_1 - 48);
			return true;
		}
		if (A_1 >= 97 && A_1 <= 102)
		{
			A_1 = (byte)(A_1 - 87);
			return true;
		}
		if (A_1 >= 65 && A_1 <= 70)
		{
			A_1 = (byte)(A_1 - 55);
			return true;
		}
		return false;
	}
}

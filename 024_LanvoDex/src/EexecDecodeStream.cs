/*
 * Decrypts a font program's eexec-encrypted section into a byte array as the base class feeds it
 * one byte at a time. Input is either hex text, where each pair of hex digits forms one byte, or
 * binary, where data comes in segments each led by a six-byte header. In both modes each data byte
 * goes through a single `CharstringCodec` in Eexec mode, and the results are collected in a
 * growing buffer. `Reset` must run before the first byte so the codec exists, and `Finish` copies
 * the buffer into `DecodedBytes`.
 */
using LanvoDex.Actions;
using System;
using System.Collections;
using System.Text;
class EexecDecodeStream : FontBase2
{
	/// <summary>
	/// Filled only by `Finish`; null until then.
	/// </summary>
	private byte[] decodedBytes;

	private CharstringCodec codec;

	private ByteBuffer buffer;

	/// <summary>
	/// Data bytes still expected in the current binary segment; zero means the next byte starts a
	/// header.
	/// </summary>
	private int segmentRemaining;

	/// <summary>
	/// Header bytes collected so far, at most six.
	/// </summary>
	private ArrayList segmentHeader;

	/// <summary>
	/// Hex digits held in `hexDigits` while waiting for the pair to complete, 0 or 1 between calls.
	/// </summary>
	private int hexDigitCount;

	private byte[] hexDigits;

	public EexecDecodeStream(FontStreamSource source, FontBase2 parent)
		: base(source, parent)
	{
		int key = 13;
		// Marker strings that the base class uses to find where the encrypted region starts and
		// ends.
		beginMarkers = new byte[3][]
		{
			Encoding.ASCII.GetBytes(PdfNamedAction.DecodeString("\u1bf0", key)),
			Encoding.ASCII.GetBytes(PdfNamedAction.DecodeString("\u2421", key)),
			Encoding.ASCII.GetBytes(PdfNamedAction.DecodeString("\u1bf0", key))
		};
		endMarkers = new byte[1][]
		{
			Encoding.ASCII.GetBytes(PdfNamedAction.DecodeString("\u1beb", key))
		};
		hexDigits = new byte[2];
		segmentHeader = new ArrayList(6);
	}

	[System.Runtime.CompilerServices.SpecialName]
	public byte[] DecodedBytes()
	{
		return decodedBytes;
	}

	public override void Reset()
	{
		// A new codec restarts the decryption state, so each pass decodes from a fresh key.
		codec = new CharstringCodec(CharstringCodec.Mode.Eexec);
		segmentRemaining = 0;
		buffer = null;
		base.Reset();
	}

	protected override void Finish()
	{
		// Needs at least one processed byte, because the buffer is only created in `ProcessByte`.
		decodedBytes = new byte[buffer.GetLength()];
		Array.Copy(buffer.GetData(), 0, decodedBytes, 0, buffer.GetLength());
		buffer = null;
		base.Finish();
	}

	protected override void ProcessByte(int position)
	{
		byte digit;
		// The buffer is created lazily on the first byte, sized from the data length and the
		// starting position.
		if (buffer == null)
		{
			if (GetOptions().IsHexEncoded())
			{
				buffer = new ByteBuffer(data.Length - position / 2);
			}
			else
			{
				buffer = new ByteBuffer(data.Length - position);
			}
		}
		bool decrypt = false;
		byte value = data[position];
		if (GetOptions().IsHexEncoded())
		{
			// Characters that are not hex digits, such as whitespace, are skipped without ending a
			// pair.
			if (TryParseHexDigit(data[position], out digit))
			{
				hexDigits[hexDigitCount++] = digit;
				if (hexDigitCount >= 2)
				{
					// For example, '4' then 'f' give 4*16+15 = 79.
					value = (byte)(16 * hexDigits[0] + hexDigits[1]);
					decrypt = true;
					hexDigitCount = 0;
				}
			}
		}
		else if (segmentRemaining > 0)
		{
			decrypt = true;
		}
		else
		{
			// A binary header must start with 128 and then 1 or 2. Any other first bytes mean
			// there are no segment headers, so the rest of the data is decrypted as one unbounded
			// segment.
			if ((segmentHeader.Count == 0 && data[position] != 128)
				|| (segmentHeader.Count == 1 && data[position] != 2 && data[position] != 1))
			{
				segmentRemaining = int.MaxValue;
				decrypt = true;
			}
			segmentHeader.Add(data[position]);
			if (segmentHeader.Count == 6)
			{
				// The length is little-endian in bytes 2 to 5. For example, 0x80 0x02 0x10 0x00
				// 0x00 0x00 gives 16 data bytes.
				segmentRemaining = (byte)segmentHeader[5] << 24;
				segmentRemaining += (byte)segmentHeader[4] << 16;
				segmentRemaining += (byte)segmentHeader[3] << 8;
				segmentRemaining += (byte)segmentHeader[2];
				segmentHeader.Clear();
			}
		}
		if (decrypt)
		{
			buffer.Append(codec.Decrypt(value));
			if (!GetOptions().IsHexEncoded())
			{
				// Hex input has no segments, so only the binary count goes down.
				segmentRemaining--;
			}
		}
		base.ProcessByte(position);
	}

	/// <summary>
	/// Maps '0'-'9' to 0-9, 'A'-'F' to 10-15 and 'a'-'f' to 10-15, so 'c' (99) becomes 99-87 = 12.
	/// Returns false for any other byte.
	/// </summary>
	private bool TryParseHexDigit(byte input, out byte digit)
	{
		digit = input;
		if (digit >= 48 && digit <= 57)
		{
			digit = (byte)(digit - 48);
			return true;
		}
		if (digit >= 65 && digit <= 70)
		{
			digit = (byte)(digit - 55);
			return true;
		}
		if (digit >= 97 && digit <= 102)
		{
			digit = (byte)(digit - 87);
			return true;
		}
		return false;
	}
}

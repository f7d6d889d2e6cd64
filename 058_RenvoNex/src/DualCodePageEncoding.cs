/*
 * Combines two framework encodings into one. The overridden char-to-byte members (byte counts,
 * GetBytes, the encoder, the max byte count and the preamble) delegate to the ISO encoding. The
 * overridden byte-to-char members (char counts, GetChars, GetString, the decoder and the max char
 * count) delegate to the paired Windows encoding. The constructor chooses the pair from the code
 * page. The overridden name and capability properties all read the ISO side, so the object
 * identifies itself as the ISO code page while decoding with the Windows table.
 */
using System;
using System.Text;

internal class DualCodePageEncoding : Encoding
{
	private Encoding windowsEncoding;

	private Encoding isoEncoding;

	/// <summary>
	/// Only 28591 and 28599 are accepted: 28591 pairs with 1252 and 28599 with 1254. Any other
	/// value throws an ArgumentException with no message, after base(codePage) has already run.
	/// </summary>
	public DualCodePageEncoding(int codePage) : base(codePage)
	{
		if (codePage != 28591)
		{
			if (codePage != 28599)
			{
				throw new ArgumentException();
			}
			this.isoEncoding = Encoding.GetEncoding(28599);
			this.windowsEncoding = Encoding.GetEncoding(1254);
		}
		else
		{
			this.isoEncoding = Encoding.GetEncoding(28591);
			this.windowsEncoding = Encoding.GetEncoding(1252);
		}
	}

	/// <summary>
	/// MemberwiseClone makes a shallow copy, so the clone shares the same two inner Encoding
	/// instances with the original.
	/// </summary>
	public override object Clone()
	{
		return this.MemberwiseClone();
	}

	public override int GetByteCount(string s)
	{
		return this.isoEncoding.GetByteCount(s);
	}

	public override unsafe int GetByteCount(char* chars, int count)
	{
		return this.isoEncoding.GetByteCount(chars, count);
	}

	public override int GetByteCount(char[] chars, int index, int count)
	{
		return this.isoEncoding.GetByteCount(chars, index, count);
	}

	public override unsafe int GetBytes(char* chars, int charCount, byte* bytes, int byteCount)
	{
		return this.isoEncoding.GetBytes(chars, charCount, bytes, byteCount);
	}

	public override int GetBytes(char[] chars, int charIndex, int charCount, byte[] bytes, int byteIndex)
	{
		return this.isoEncoding.GetBytes(chars, charIndex, charCount, bytes, byteIndex);
	}

	public override int GetBytes(string s, int charIndex, int charCount, byte[] bytes, int byteIndex)
	{
		return this.isoEncoding.GetBytes(s, charIndex, charCount, bytes, byteIndex);
	}

	public override unsafe int GetCharCount(byte* bytes, int count)
	{
		return this.windowsEncoding.GetCharCount(bytes, count);
	}

	public override int GetCharCount(byte[] bytes, int index, int count)
	{
		return this.windowsEncoding.GetCharCount(bytes, index, count);
	}

	public override unsafe int GetChars(byte* bytes, int byteCount, char* chars, int charCount)
	{
		return this.windowsEncoding.GetChars(bytes, byteCount, chars, charCount);
	}

	public override int GetChars(byte[] bytes, int byteIndex, int byteCount, char[] chars, int charIndex)
	{
		return this.windowsEncoding.GetChars(bytes, byteIndex, byteCount, chars, charIndex);
	}

	/// <summary>
	/// Streaming decode uses the Windows encoding's decoder, matching GetChars and GetString, so
	/// readers built on this encoding see the same characters as one-shot decoding.
	/// </summary>
	public override Decoder GetDecoder()
	{
		return this.windowsEncoding.GetDecoder();
	}

	/// <summary>
	/// Streaming encode uses the ISO encoder, matching the GetBytes overloads.
	/// </summary>
	public override Encoder GetEncoder()
	{
		return this.isoEncoding.GetEncoder();
	}

	public override int GetMaxByteCount(int charCount)
	{
		return this.isoEncoding.GetMaxByteCount(charCount);
	}

	public override int GetMaxCharCount(int byteCount)
	{
		return this.windowsEncoding.GetMaxCharCount(byteCount);
	}

	public override byte[] GetPreamble()
	{
		return this.isoEncoding.GetPreamble();
	}

	public override string GetString(byte[] bytes, int index, int count)
	{
		return this.windowsEncoding.GetString(bytes, index, count);
	}

	public override string BodyName
	{
		get
		{
			return this.isoEncoding.BodyName;
		}
	}

	public override int CodePage
	{
		get
		{
			// This equals the value passed to the constructor in both accepted cases, because
			// isoEncoding is created from that same code page.
			return this.isoEncoding.CodePage;
		}
	}

	public override string EncodingName
	{
		get
		{
			return this.isoEncoding.EncodingName;
		}
	}

	public override string HeaderName
	{
		get
		{
			return this.isoEncoding.HeaderName;
		}
	}

	public override bool IsBrowserDisplay
	{
		get
		{
			return this.isoEncoding.IsBrowserDisplay;
		}
	}

	public override bool IsBrowserSave
	{
		get
		{
			return this.isoEncoding.IsBrowserSave;
		}
	}

	public override bool IsMailNewsDisplay
	{
		get
		{
			return this.isoEncoding.IsMailNewsDisplay;
		}
	}

	public override bool IsMailNewsSave
	{
		get
		{
			return this.isoEncoding.IsMailNewsSave;
		}
	}

	public override bool IsSingleByte
	{
		get
		{
			return this.isoEncoding.IsSingleByte;
		}
	}

	public override string WebName
	{
		get
		{
			return this.isoEncoding.WebName;
		}
	}

	public override int WindowsCodePage
	{
		get
		{
			// Read from the ISO encoding like the other identity properties, not from
			// windowsEncoding.
			return this.isoEncoding.WindowsCodePage;
		}
	}
}

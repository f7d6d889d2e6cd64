/// <summary>
/// Holds a profile as a raw byte array plus an integer colour space id, found by reading four bytes
/// at offset 16 as ASCII and looking that key up in a static table. The stream overload reads a
/// 128-byte header, takes the total length from it, reads the rest and passes the bytes to the
/// byte-array overload, which passes them to the checked two-argument overload. The path overload
/// opens a file stream and uses the stream overload. These overloads throw ArgumentException on
/// short data or when any of four fixed bytes at offsets 36 to 39 differs.
/// </summary>
internal class IccProfile
{
	protected byte[] data;

	protected int colorSpaceId;

	private static System.Collections.Generic.Dictionary<string, int> colorSpaces;

	/// <summary>
	/// Instances are created only through the Parse overloads, which fill data and colorSpaceId.
	/// </summary>
	protected IccProfile()
	{
	}

	public static IccProfile Parse(byte[] bytes, int expectedColorSpace)
	{
		// Requires at least the 128-byte header and the four fixed byte values at offsets 36 to 39
		// before any lookup is done.
		if (bytes.Length < 128 || bytes[36] != 97 || bytes[37] != 99 || bytes[38] != 115 || bytes[39] != 112)
		{
			throw new System.ArgumentException(LanvoDex.Actions.PdfNamedAction.b("", 16));
		}
		IccProfile profile = new IccProfile();
		profile.data = bytes;
		// A key missing from the table maps to id 0, so an unrecognised profile still parses when
		// 0 is the expected id.
		if (!colorSpaces.TryGetValue(System.Text.Encoding.ASCII.GetString(bytes, 16, 4), out profile.colorSpaceId))
		{
			profile.colorSpaceId = 0;
		}
		if (profile.colorSpaceId != expectedColorSpace)
		{
			throw new System.ArgumentException(LanvoDex.Actions.PdfNamedAction.b("", 16) + profile.colorSpaceId + LanvoDex.Actions.PdfNamedAction.b("", 16) + expectedColorSpace + LanvoDex.Actions.PdfNamedAction.b("", 16));
		}
		return profile;
	}

	public static IccProfile Parse(byte[] bytes)
	{
		// The id found here is passed as the expected id, so the id check in the two-argument
		// overload cannot fail; only its length and fixed-byte checks can reject the data.
		int colorSpace = 0;
		if (!colorSpaces.TryGetValue(System.Text.Encoding.ASCII.GetString(bytes, 16, 4), out colorSpace))
		{
			colorSpace = 0;
		}
		return Parse(bytes, colorSpace);
	}

	public static IccProfile Parse(System.IO.Stream stream)
	{
		byte[] header = new byte[128];
		int remaining = header.Length;
		int offset = 0;
		// Stream.Read may return fewer bytes than requested, so this loops until the header is
		// full; a return of 0 or less means the stream ended early.
		while (remaining > 0)
		{
			int read = stream.Read(header, offset, remaining);
			if (read <= 0)
			{
				throw new System.ArgumentException(LanvoDex.Actions.PdfNamedAction.b("", 1));
			}
			remaining -= read;
			offset += read;
		}
		if (header[36] != 97 || header[37] != 99 || header[38] != 115 || header[39] != 112)
		{
			throw new System.ArgumentException(LanvoDex.Actions.PdfNamedAction.b("", 1));
		}
		// Big-endian 32-bit total length from bytes 0 to 3; for example 00 00 02 30 gives 560. A
		// value below 128, including a negative one when the top bit of byte 0 is set, fails the
		// next check.
		remaining = (header[0] & 255) << 24 | (header[1] & 255) << 16 | (header[2] & 255) << 8 | header[3] & 255;
		if (remaining < header.Length)
		{
			throw new System.ArgumentException(LanvoDex.Actions.PdfNamedAction.b("", 1));
		}
		System.IO.MemoryStream buffer = new System.IO.MemoryStream();
		buffer.Write(header, 0, header.Length);
		// The header counts toward the total, so a total of 560 leaves 432 bytes, which are read
		// in chunks of up to 4096.
		remaining -= header.Length;
		byte[] chunk = new byte[4096];
		while (remaining > 0)
		{
			int read = stream.Read(chunk, 0, System.Math.Min(chunk.Length, remaining));
			if (read <= 0)
			{
				throw new System.ArgumentException(LanvoDex.Actions.PdfNamedAction.b("", 1));
			}
			buffer.Write(chunk, 0, read);
			remaining -= read;
		}
		// The full buffer goes through the byte-array overload, which repeats the fixed-byte check
		// on the complete data.
		byte[] bytes = buffer.ToArray();
		return Parse(bytes);
	}

	public static IccProfile Parse(string path)
	{
		// FileShare.Read lets other readers open the file while it is being parsed.
		System.IO.FileStream stream = new System.IO.FileStream(path, System.IO.FileMode.Open, System.IO.FileAccess.Read, System.IO.FileShare.Read);
		IccProfile profile = Parse((System.IO.Stream)stream);
		stream.Close();
		return profile;
	}

	public byte[] Data
	{
		get
		{
			return data;
		}
	}

	public int ColorSpaceId
	{
		get
		{
			return colorSpaceId;
		}
	}

	static IccProfile()
	{
		// Assigned ids range from 1 to 15; assigning to a key that already exists overwrites its
		// earlier id.
		colorSpaces = new System.Collections.Generic.Dictionary<string, int>();
		colorSpaces[LanvoDex.Actions.PdfNamedAction.b("", 1)] = 3;
		colorSpaces[LanvoDex.Actions.PdfNamedAction.b("", 1)] = 3;
		colorSpaces[LanvoDex.Actions.PdfNamedAction.b("", 1)] = 3;
		colorSpaces[LanvoDex.Actions.PdfNamedAction.b("", 1)] = 3;
		colorSpaces[LanvoDex.Actions.PdfNamedAction.b("", 1)] = 3;
		colorSpaces[LanvoDex.Actions.PdfNamedAction.b("", 1)] = 3;
		colorSpaces[LanvoDex.Actions.PdfNamedAction.b("", 1)] = 1;
		colorSpaces[LanvoDex.Actions.PdfNamedAction.b("", 1)] = 3;
		colorSpaces[LanvoDex.Actions.PdfNamedAction.b("", 1)] = 3;
		colorSpaces[LanvoDex.Actions.PdfNamedAction.b("", 1)] = 4;
		colorSpaces[LanvoDex.Actions.PdfNamedAction.b("", 1)] = 3;
		colorSpaces[LanvoDex.Actions.PdfNamedAction.b("", 1)] = 2;
		colorSpaces[LanvoDex.Actions.PdfNamedAction.b("", 1)] = 3;
		colorSpaces[LanvoDex.Actions.PdfNamedAction.b("", 1)] = 4;
		colorSpaces[LanvoDex.Actions.PdfNamedAction.b("", 1)] = 5;
		colorSpaces[LanvoDex.Actions.PdfNamedAction.b("", 1)] = 6;
		colorSpaces[LanvoDex.Actions.PdfNamedAction.b("", 1)] = 7;
		colorSpaces[LanvoDex.Actions.PdfNamedAction.b("", 1)] = 8;
		colorSpaces[LanvoDex.Actions.PdfNamedAction.b("", 1)] = 9;
		colorSpaces[LanvoDex.Actions.PdfNamedAction.b("", 1)] = 10;
		colorSpaces[LanvoDex.Actions.PdfNamedAction.b("", 1)] = 11;
		colorSpaces[LanvoDex.Actions.PdfNamedAction.b("", 1)] = 12;
		colorSpaces[LanvoDex.Actions.PdfNamedAction.b("", 1)] = 13;
		colorSpaces[LanvoDex.Actions.PdfNamedAction.b("", 1)] = 14;
		colorSpaces[LanvoDex.Actions.PdfNamedAction.b("", 1)] = 15;
	}
}

/*
 * Holds two uint values that are read from and written to a stream in the same order: primary
 * value first, then flag bits. ReadFrom and WriteTo must keep that order matched. Each FlagBit
 * property tests a single bit; for example, with flagBits set to 5, FlagBit1 and FlagBit4 are
 * true.
 */
using System.IO;

internal class FlagsRecord : sprᴘ
{
	public void ReadFrom(Stream stream)
	{
		this.primaryValue = sprᴘ.ᜃ(stream);
		this.flagBits = sprᴘ.ᜃ(stream);
	}

	public void WriteTo(Stream stream)
	{
		sprᴘ.ᜀ(stream, this.primaryValue);
		sprᴘ.ᜀ(stream, this.flagBits);
	}

	public uint PrimaryValue
	{
		get
		{
			return this.primaryValue;
		}
		set
		{
			this.primaryValue = value;
		}
	}

	public uint FlagBits
	{
		get
		{
			return this.flagBits;
		}
		set
		{
			this.flagBits = value;
		}
	}

	/// <summary>
	/// Bits above 2048 have no property of their own, but they are kept in FlagBits and written
	/// back unchanged by WriteTo.
	/// </summary>
	public bool FlagBit1
	{
		get
		{
			return (this.flagBits & 1u) == 1u;
		}
	}

	public bool FlagBit2
	{
		get
		{
			return (this.flagBits & 2u) == 2u;
		}
	}

	public bool FlagBit4
	{
		get
		{
			return (this.flagBits & 4u) == 4u;
		}
	}

	public bool FlagBit8
	{
		get
		{
			return (this.flagBits & 8u) == 8u;
		}
	}

	public bool FlagBit16
	{
		get
		{
			return (this.flagBits & 16u) == 16u;
		}
	}

	public bool FlagBit32
	{
		get
		{
			return (this.flagBits & 32u) == 32u;
		}
	}

	public bool FlagBit64
	{
		get
		{
			return (this.flagBits & 64u) == 64u;
		}
	}

	public bool FlagBit128
	{
		get
		{
			return (this.flagBits & 128u) == 128u;
		}
	}

	public bool FlagBit256
	{
		get
		{
			return (this.flagBits & 256u) == 256u;
		}
	}

	public bool FlagBit512
	{
		get
		{
			return (this.flagBits & 512u) == 512u;
		}
	}

	public bool FlagBit1024
	{
		get
		{
			return (this.flagBits & 1024u) == 1024u;
		}
	}

	public bool FlagBit2048
	{
		get
		{
			return (this.flagBits & 2048u) == 2048u;
		}
	}

	private uint primaryValue;

	private uint flagBits;
}

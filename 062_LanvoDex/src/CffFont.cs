/*
 * Reads a CFF font from a big-endian stream, optionally renames it or blanks out unused glyphs,
 * and writes it back. Parse reads the header and the name, top-dictionary, string and
 * global-subroutine tables in sequence, then seeks to the charstrings, charset and optional
 * encoding at offsets taken from the top dictionary. It hands the pieces to a CffSimpleFont or a
 * FontTableBuilder. SetText and ReadItems replace the Keys and Values tables before output.
 * ToBytes and WriteTo call the subclass's Write.
 */
using System;
using System.Collections;
using System.IO;
using LanvoDex.Actions;

internal abstract class CffFont
{
	/// <summary>
	/// A one-byte charstring holding the Type 2 endchar operator (14), used to replace glyphs that
	/// are dropped.
	/// </summary>
	private static readonly byte[] EndCharGlyph;

	protected readonly CffEncodingSection OptionalSection;

	protected readonly ByteStringTable Attributes;

	protected readonly CffHeader Header;

	protected readonly ByteStringTable Options;

	protected readonly PropertyTable Context;

	protected ByteStringTable Values;

	protected ByteStringTable Keys;

	public abstract void Write(FontStreamWriter output);

	protected CffFont(CffHeader header, ByteStringTable names, PropertyTable topDictionary, ByteStringTable strings, ByteStringTable globalSubroutines, ByteStringTable charStrings, CffEncodingSection encoding)
	{
		Header = header;
		Keys = names;
		Context = topDictionary;
		Options = strings;
		Attributes = globalSubroutines;
		Values = charStrings;
		OptionalSection = encoding;
	}

	/// <summary>
	/// The directories are read back to back in CFF order, so their order of reads cannot change.
	/// The file must have exactly one name and one top dictionary. The top dictionary must give a
	/// nonzero Depth(), the offset of the charstrings.
	/// </summary>
	public static CffFont Parse(BigEndianReader2 input)
	{
		TableReader reader = new TableReader(input);
		CffHeader header = CffHeader.ReadFrom(reader);
		ByteStringTable names = reader.ReadDirectory();
		if (names.Count() != 1)
		{
			throw new InvalidOperationException(PdfNamedAction.DecryptString("", 16));
		}
		ByteStringTable topDictionaries = reader.ReadDirectory();
		if (topDictionaries.Count() != 1)
		{
			throw new InvalidOperationException(PdfNamedAction.DecryptString("", 16));
		}
		PropertyTable topDictionary = CffDictionaryCodec.ReadDictionary(topDictionaries.GetEntry(0));
		ByteStringTable strings = reader.ReadDirectory();
		ByteStringTable globalSubroutines = reader.ReadDirectory();
		if (topDictionary.Depth() == 0)
		{
			throw new InvalidOperationException(PdfNamedAction.DecryptString("", 16));
		}
		reader.Seek(topDictionary.Depth());
		ByteStringTable charStrings = reader.ReadDirectory();
		CffCharset charset = CffCharset.Create(reader, topDictionary.Width());
		CffEncodingSection encoding = null;
		// An encoding is read only when Height() is nonzero. Its reader is given the glyph count.
		if (topDictionary.Height() != 0)
		{
			reader.Seek(topDictionary.Height());
			encoding = CffEncodingSection.ReadFrom(reader, charStrings.Count());
		}
		// HasMode() chooses the FontTableBuilder subclass. Only the CffSimpleFont path is given
		// the charset.
		if (topDictionary.HasMode())
		{
			return new FontTableBuilder(reader, header, names, topDictionary, strings, globalSubroutines, charStrings, encoding);
		}
		return new CffSimpleFont(reader, header, names, topDictionary, strings, globalSubroutines, charStrings, encoding, charset);
	}

	/// <summary>
	/// Replaces the name table with a single entry built from the given string.
	/// </summary>
	public void SetText(string name)
	{
		byte[] ownerPassword = ToNameBytes(name);
		ArrayList arrayList = new ArrayList();
		arrayList.Add(ownerPassword);
		Keys = new ByteStringTable(arrayList);
	}

	/// <summary>
	/// Keeps at most 128 code points. The check runs after each byte is added, so the 128th byte is
	/// written and then the loop stops. Any code point that is not a name character becomes an
	/// underscore (95). For example, "A(b" gives "A_b".
	/// </summary>
	private static byte[] ToNameBytes(string name)
	{
		ByteBuffer2 buffer = new ByteBuffer2();
		int count = 0;
		foreach (int value in new CodePointEnumerator(name))
		{
			if (IsNameCharacter(value))
			{
				buffer.Add((byte)value);
			}
			else
			{
				buffer.Add(95);
			}
			if (count++ >= 127)
			{
				break;
			}
		}
		return buffer.ToArray();
	}

	/// <summary>
	/// Rejects the ASCII delimiters ( ) &lt; &gt; % [ ] { } /, as well as anything outside the
	/// printable range 33 to 126, including space.
	/// </summary>
	private static bool IsNameCharacter(int value)
	{
		if (value == 40)
		{
			return false;
		}
		if (value == 41)
		{
			return false;
		}
		if (value == 60)
		{
			return false;
		}
		if (value == 62)
		{
			return false;
		}
		if (value == 37)
		{
			return false;
		}
		if (value == 91)
		{
			return false;
		}
		if (value == 93)
		{
			return false;
		}
		if (value == 123)
		{
			return false;
		}
		if (value == 125)
		{
			return false;
		}
		if (value == 47)
		{
			return false;
		}
		if (value < 33 || value > 126)
		{
			return false;
		}
		return true;
	}

	/// <summary>
	/// Keeps every entry at its index and swaps the glyphs outside the subset for EndCharGlyph. The
	/// glyph count and glyph indices therefore do not change.
	/// </summary>
	public virtual void ReadItems(GlyphSubset subset)
	{
		ArrayList arrayList = new ArrayList();
		for (int index = 0; index < Values.Count(); index++)
		{
			arrayList.Add(subset.Contains(index) ? Values.GetEntry(index) : EndCharGlyph);
		}
		Values = new ByteStringTable(arrayList);
	}

	public byte[] ToBytes()
	{
		using (MemoryStream memoryStream = new MemoryStream())
		{
			WriteTo(memoryStream);
			return memoryStream.ToArray();
		}
	}

	public void WriteTo(Stream stream)
	{
		FontStreamWriter obs = new FontStreamWriter(stream);
		this.Write(obs);
	}

	/// <summary>
	/// Writes the top dictionary as a one-entry table from its current values, so offsets must be
	/// set before this call.
	/// </summary>
	protected void WriteHeader(DataWriter writer)
	{
		ArrayList arrayList = new ArrayList();
		arrayList.Add(Context.ToBytes());
		ByteStringTable topDictionaries = new ByteStringTable(arrayList);
		topDictionaries.Write(writer);
	}

	static CffFont()
	{
		EndCharGlyph = new byte[1]
		{
			14
		};
	}
}

/*
 * Handles a CFF font with one private dictionary and optional local subroutines. It parses these
 * from the offsets in the top dictionary and re-serialises the whole font. Write resets the
 * offsets, recomputes them from the encoded sizes of the tables, and then writes the tables. The
 * writing order must match the layout that UpdateOffsets assumes.
 */
using System;
using LanvoDex.Actions;

internal class CffSimpleFont : CffFont
{
	private readonly CffCharset charset;

	private readonly ByteStringTable localSubroutines;

	private readonly PropertyTable privateDictionary;

	public CffSimpleFont(TableReader reader, CffHeader header, ByteStringTable names, PropertyTable topDictionary, ByteStringTable strings, ByteStringTable globalSubroutines, ByteStringTable charStrings, CffEncodingSection encoding, CffCharset charset)
		: base(header, names, topDictionary, strings, globalSubroutines, charStrings, encoding)
	{
		this.charset = charset;
		// SecondStride() is the absolute offset of the private dictionary, and Stride() is its
		// length in bytes.
		if (topDictionary.SecondStride() == 0)
		{
			throw new InvalidOperationException(PdfNamedAction.DecryptString("", 13));
		}
		reader.Seek(topDictionary.SecondStride());
		byte[] privateBytes = reader.ReadBytes(topDictionary.Stride());
		privateDictionary = CffDictionaryCodec.ReadDictionary(privateBytes);
		// The private dictionary's Count() is read as an offset relative to the start of the
		// private dictionary. A value of zero means there are no local subroutines.
		if (privateDictionary.Count() != 0)
		{
			reader.Seek(topDictionary.SecondStride() + privateDictionary.Count());
			localSubroutines = reader.ReadDirectory();
		}
	}

	public override void Write(FontStreamWriter output)
	{
		ResetOffsets();
		UpdateOffsets();
		WriteTables(output);
	}

	/// <summary>
	/// Sets the charset entry to zero and clears the entries for sections that are absent, so the
	/// size of the top dictionary is measured without them.
	/// </summary>
	private void ResetOffsets()
	{
		Context.Width(0);
		if (OptionalSection == null)
		{
			Context.ClearHeight();
		}
		if (localSubroutines == null)
		{
			privateDictionary.ClearStride();
		}
	}

	/// <summary>
	/// num6 is where the charset begins: the header plus the name, top-dictionary, string and
	/// global-subroutine tables. The encoding follows the charset, then come the charstrings, then
	/// the private dictionary. For example, if the charstrings start at 1000 and encode to 500
	/// bytes, the private dictionary is placed at 1500.
	/// </summary>
	private void UpdateOffsets()
	{
		int num4 = Context.ByteSize();
		int num5 = ByteStringTable.EstimateSize(1, num4);
		int num6 = Header.Length() + Keys.EncodedSize() + num5 + Options.EncodedSize() + Attributes.EncodedSize();
		Context.Width(charset.ReadAt(num6));
		int num7 = num6 + charset.Length();
		int num8 = 0;
		if (OptionalSection != null)
		{
			Context.Height(num7);
			num8 = OptionalSection.Length();
		}
		Context.Depth(num7 + num8);
		Context.SecondStride(Context.Depth() + Values.EncodedSize());
		Context.Stride(privateDictionary.ByteSize());
		// The local-subroutine offset is set to the private dictionary's own size, so the
		// subroutines sit directly after it.
		if (localSubroutines != null)
		{
			privateDictionary.Count(Context.Stride());
		}
	}

	/// <summary>
	/// This order must match the positions computed in UpdateOffsets. The private dictionary is
	/// written straight to output rather than through writer.
	/// </summary>
	private void WriteTables(FontStreamWriter output)
	{
		DataWriter writer = new DataWriter(output);
		Header.WriteTo(writer);
		Keys.Write(writer);
		WriteHeader(writer);
		Options.Write(writer);
		Attributes.Write(writer);
		charset.WriteTo(writer);
		if (OptionalSection != null)
		{
			OptionalSection.WriteTo(writer);
		}
		Values.Write(writer);
		privateDictionary.WriteTo(output);
		if (localSubroutines != null)
		{
			localSubroutines.Write(writer);
		}
	}
}

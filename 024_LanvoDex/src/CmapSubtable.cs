/*
 * Reads and writes a TrueType cmap table. Read checks the table header, gathers every encoding
 * record with its subtable format, and builds one concrete subtable from the first record that
 * matches a fixed preference list. The resulting object holds an AttributeList of
 * character-to-glyph entries, which BuildFontFace turns into a FontFace with metrics from a
 * GlyphTable. Write lays the table out again as a header, a record directory and the subtable
 * bodies in sequence.
 */
using System;

internal abstract class CmapSubtable : ContentSerializer
{
	public const int OffsetSize = 4;

	public const int RecordSize = 12;

	internal const int PlatformUnicode = 0;

	internal const int PlatformMacintosh = 1;

	internal const int PlatformIso = 2;

	internal const int PlatformMicrosoft = 3;

	internal const int EncodingSymbol = 0;

	internal const int EncodingUnicode = 1;

	internal const int EncodingUcs4 = 10;

	internal const int UnicodeDefault = 0;

	internal const int Unicode11 = 1;

	internal const int UnicodeIso10646 = 2;

	internal const int Unicode20 = 3;

	internal const int PlatformSpecificLimit = 25;

	internal const int EnglishLanguageId = 1033;

	internal const int LanguageNone = 0;

	protected readonly int tableOffset;

	protected AttributeList table;

	[System.Runtime.CompilerServices.SpecialName]
	public abstract bool IsSymbol();

	protected CmapSubtable(AttributeList attributes, int offset)
	{
		table = attributes;
		tableOffset = offset;
	}

	/// <summary>
	/// The first header value is the table version, and any value other than 0 is rejected. The
	/// second value is the number of encoding records that follow.
	/// </summary>
	public static CmapSubtable Read(BinaryInput input)
	{
		int num = input.abrr();
		if (num != 0)
		{
			throw new InvalidOperationException();
		}

		int num2 = input.abrr();

		spr10519[] buffer = ReadRecords(input, num2);

		return CreateSubtable(input, buffer);
	}

	/// <summary>
	/// Returns one entry per encoding record, holding platform id, encoding id, subtable format and
	/// the absolute stream position of the subtable.
	/// </summary>
	private static spr10519[] ReadRecords(BinaryInput input, int count)
	{
		// Steps back over the 4 header bytes just read, because record offsets are measured from
		// the start of the cmap table.
		long position = input.abrm().Position - 4;

		spr10519[] array = new spr10519[count];

		for (int i = 0; i < count; i++)
		{
			int atgu = input.abrr();

			int atgv = input.abrr();

			int atgw = input.abrn();

			long position2 = input.abrm().Position;

			long num = position + atgw;

			// Jumps to the subtable only to read its leading format number, then restores the
			// position so the next record is read in sequence.
			input.abrm().Position = num;

			int item = input.abrr();

			input.abrm().Position = position2;

			array[i] = new spr10519(atgu, atgv, item, num);
		}

		return array;
	}

	private static CmapSubtable CreateSubtable(BinaryInput input, spr10519[] records)
	{
		// Preference order is Microsoft UCS-4 format 12, then Microsoft Unicode format 4, then
		// Microsoft symbol format 4, then any Unicode-platform format 4. If none of these is
		// present, an exception is thrown, even when other records exist.
		spr10519 symbolUnicodeTable = FindRecord(records, 3, 10, 12);

		if (symbolUnicodeTable != null)
		{
			spr637 cmapMapping = spr637.jlz(input, symbolUnicodeTable);
			return new spr4200(cmapMapping.jlw(), cmapMapping.jlz());
		}

		symbolUnicodeTable = FindRecord(records, 3, 1, 4);

		if (symbolUnicodeTable != null)
		{
			SelectorRuleImpl cmapMapping32 = SelectorRuleImpl.ajja(input, symbolUnicodeTable);
			return new NthSelector(cmapMapping32.jlw(), cmapMapping32.ajja(), symbolUnicodeTable.aths(), symbolUnicodeTable.atht());
		}

		symbolUnicodeTable = FindRecord(records, 3, 0, 4);

		if (symbolUnicodeTable != null)
		{
			SelectorRuleImpl cmapMapping32 = SelectorRuleImpl.ajja(input, symbolUnicodeTable);
			return new NthSelector(cmapMapping32.jlw(), cmapMapping32.ajja(), symbolUnicodeTable.aths(), symbolUnicodeTable.atht());
		}

		// This overload ignores the encoding id, so any Unicode-platform record in format 4
		// matches.
		symbolUnicodeTable = FindRecord(records, 0, 4);

		if (symbolUnicodeTable != null)
		{
			SelectorRuleImpl cmapMapping32 = SelectorRuleImpl.ajja(input, symbolUnicodeTable);
			return new NthSelector(cmapMapping32.jlw(), cmapMapping32.ajja(), symbolUnicodeTable.aths(), symbolUnicodeTable.atht());
		}

		throw new InvalidOperationException("No Cmap Table Found");
	}

	/// <summary>
	/// Returns the first record in file order that matches all three ids, or null.
	/// </summary>
	private static spr10519 FindRecord(spr10519[] records, int platformId, int encodingId, int format)
	{
		spr10519 symbolUnicodecmapMappingReader = null;

		foreach (spr10519 @this in records)
		{
			if (@this.aths() != platformId)
			{
				continue;
			}

			if (@this.atht() != encodingId)
			{
				continue;
			}

			if (@this.athu() != format)
			{
				continue;
			}

			symbolUnicodecmapMappingReader = @this;

			break;
		}

		return symbolUnicodecmapMappingReader;
	}

	private static spr10519 FindRecord(spr10519[] records, int platformId, int format)
	{
		spr10519 symbolUnicodecmapMappingReader = null;

		foreach (spr10519 @this in records)
		{
			if (@this.aths() != platformId)
			{
				continue;
			}

			if (@this.athu() != format)
			{
				continue;
			}

			symbolUnicodecmapMappingReader = @this;

			break;
		}

		return symbolUnicodecmapMappingReader;
	}

	/// <summary>
	/// With no usedChars, every entry in the table is converted to a glyph. Otherwise only the
	/// given characters are used, and each one takes the glyph index from the dictionary rather
	/// than from the table. Each glyph entry is added with wvp, and entries whose Top() is 0 are
	/// also passed to wvq.
	/// </summary>
	public FontFace BuildFontFace(GlyphTable glyphs, bool symbolic, System.Collections.Generic.Dictionary<char, int> usedChars)
	{
		FontFace perfectPdfTrueTypeFontGlyphsCount2 = new FontFace(symbolic);

		if (usedChars == null || usedChars.Count == 0)
		{
			for (int i = 0; i < table.altq(); i++)
			{
				int num = table.alto(i);
				// Table entry i supplies the character code through alto and the glyph index
				// through altx, and that index selects the metrics in GlyphTable.
				int num2 = (int)table.altx(i);

				ShortPoint @this = glyphs.GetSegment(num2);

				Margin2 codeTopdfTruetyepFontProgramItemShort = new Margin2(num, num2, @this.anjg, @this.Y);

				perfectPdfTrueTypeFontGlyphsCount2.wvp(codeTopdfTruetyepFontProgramItemShort);

				if (codeTopdfTruetyepFontProgramItemShort.Top() == 0)
				{
					perfectPdfTrueTypeFontGlyphsCount2.wvq(codeTopdfTruetyepFontProgramItemShort);
				}
			}

			return perfectPdfTrueTypeFontGlyphsCount2;
		}

		foreach (char current in usedChars.Keys)
		{
			int glyfIndex = usedChars[current];
			ShortPoint @this = glyphs.GetSegment(glyfIndex);
			Margin2 codeTopdfTruetyepFontProgramItemShort = new Margin2(current, glyfIndex, @this.anjg, @this.Y);
			perfectPdfTrueTypeFontGlyphsCount2.wvp(codeTopdfTruetyepFontProgramItemShort);

			if (codeTopdfTruetyepFontProgramItemShort.Top() == 0)
			{
				perfectPdfTrueTypeFontGlyphsCount2.wvq(codeTopdfTruetyepFontProgramItemShort);
			}
		}

		return perfectPdfTrueTypeFontGlyphsCount2;
	}

	public void SetTable(AttributeList attributes)
	{
		table = attributes;
	}

	internal override void Write(ByteWriter writer)
	{
		// Every record is serialized before anything is written, because the offsets in the
		// directory depend on the byte lengths of all earlier subtables.
		SerializedNode[] vcja = GetRecords();

		System.Collections.ArrayList arrayList = new System.Collections.ArrayList();

		for (int i = 0; i < vcja.Length; i++)
		{
			arrayList.Add(vcja[i].ToBytes());
		}

		writer.abrj(0);
		writer.abrj(vcja.Length);

		// The first subtable starts after the 4-byte header and 8 bytes per record. With two
		// records of 100 and 50 bytes, the offsets written are 20 and 120.
		int num = 4 + 8 * vcja.Length;

		for (int j = 0; j < vcja.Length; j++)
		{
			writer.abrj(vcja[j].Index());

			writer.abrj(vcja[j].Depth());

			writer.abrh((uint)num);

			num += ((byte[])arrayList[j]).Length;
		}

		// The bodies are written in the same order as the directory entries, which keeps the
		// offsets computed above valid.
		for (int j = 0; j < vcja.Length; j++)
		{
			writer.abrh((byte[])arrayList[j]);
		}
	}

	protected abstract SerializedNode[] GetRecords();
}

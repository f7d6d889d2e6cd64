// Written from its callers: the .doc font table SttbfFfn as WordBinaryDocument (ReadStringTable, BuildStringTable, WriteStringTable)
// and CompoundDocumentFile.LoadStyles use it: an STTB of FFN records (StringRecord) ([MS-DOC] 2.2.4 STTB, 2.9.266 SttbfFfn, 2.9.88 FFN);
// the embedded font programs of a font as FontInfo, FontInformation and the .doc font table (FontTableSerializer) keep them.
using System;
using System.Collections.Generic;
using System.IO;
using WelriTec.Documents;

/// <summary>
/// The font table of a .doc file: cData (2 bytes), cbExtra (2 bytes, 0), then cData FFNs, each cbFfnM1 + 1 bytes long.
/// </summary>
[CLSCompliant(false)]
internal class FontRecordTable : BinaryIoHelper
{
	private StringRecord[] records = new StringRecord[0];

	internal StringRecord[] Records()
	{
		return records;
	}

	internal void SetRecordCount(int count)
	{
		records = new StringRecord[count];
	}

	internal void Load(Stream stream, int length)
	{
		LoadFromStream(stream, length);
	}

	internal override int ComputeSize()
	{
		int size = 4;
		foreach (StringRecord record in records)
		{
			size += record.ComputeSize();
		}
		return size;
	}

	internal override void WriteRange(byte[] buffer, int offset, int count)
	{
		int end = offset + count;
		records = new StringRecord[count < 4 ? 0 : BitConverter.ToUInt16(buffer, offset)];
		offset += 4;
		int i = 0;
		for (; i < records.Length && offset < end; i++)
		{
			records[i] = new StringRecord();
			records[i].WriteRange(buffer, offset, buffer[offset] + 1);
			offset += buffer[offset] + 1;
		}
		Array.Resize(ref records, i);
	}

	internal override int CopyToBuffer(byte[] buffer, int index)
	{
		int start = index;
		BitConverter.GetBytes((ushort)records.Length).CopyTo(buffer, index);
		BitConverter.GetBytes((ushort)0).CopyTo(buffer, index + 2);
		index += 4;
		foreach (StringRecord record in records)
		{
			index = record.CopyToBuffer(buffer, index);
		}
		return index - start;
	}
}

/// <summary>
/// The embedded font programs of one font: per format, one slot for each of the four styles (regular, bold, italic, bold italic).
/// </summary>
internal class EmbeddedFontCollection
{
	private readonly Dictionary<EmbeddedFontFormat, EmbeddedFontLoader[]> fonts = new Dictionary<EmbeddedFontFormat, EmbeddedFontLoader[]>();

	internal EmbeddedFontLoader[] EmbedFontList
	{
		get
		{
			List<EmbeddedFontLoader> list = new List<EmbeddedFontLoader>();
			foreach (EmbeddedFontLoader[] styles in fonts.Values)
			{
				foreach (EmbeddedFontLoader font in styles)
				{
					if (font != null)
					{
						list.Add(font);
					}
				}
			}
			return list.ToArray();
		}
	}

	// Puts the font in the slot of its format and style (a font already there is replaced).
	internal void AddFont(EmbeddedFontLoader font)
	{
		if (!fonts.ContainsKey(font.GetSource()))
		{
			fonts[font.GetSource()] = new EmbeddedFontLoader[4];
		}
		fonts[font.GetSource()][(int)font.GetOptions()] = font;
	}

	// The fonts of a format by style (empty slots are null); null when the format has none.
	internal EmbeddedFontLoader[] GetEmbedFontStream(EmbeddedFontFormat format)
	{
		return fonts.ContainsKey(format) ? fonts[format] : null;
	}

	internal EmbeddedFontLoader GetEmbedFontStream(EmbeddedFontFormat format, EmbeddedFontStyle style)
	{
		return fonts.ContainsKey(format) ? fonts[format][(int)style] : null;
	}

	// Takes the other collection's fonts into the slots this one has not filled.
	internal void ApplyBase(EmbeddedFontCollection other)
	{
		foreach (EmbeddedFontLoader font in other.EmbedFontList)
		{
			if (GetEmbedFontStream(font.GetSource(), font.GetOptions()) == null)
			{
				AddFont(font);
			}
		}
	}

	internal EmbeddedFontCollection Clone()
	{
		EmbeddedFontCollection copy = new EmbeddedFontCollection();
		copy.ApplyBase(this);
		return copy;
	}
}

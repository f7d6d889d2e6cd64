using System;
using System.IO;
using System.Runtime.CompilerServices;
using System.Collections;

internal class GlyphCache
{
	private readonly TextMeasurer font;

	private readonly ByteTableReader charMap = new ByteTableReader();

	private readonly ByteTableReader glyphMap = new ByteTableReader();

	public ByteTableReader PrimaryMap => charMap;

	public TextMeasurer Font => font;

	public GlyphCache(TextMeasurer A_0, bool A_1)
	{
		font = A_0;
		if (A_0.IsVisible() || A_1)
		{
			MapAllCharacters();
		}
		else
		{
			GetGlyphIndex('\uffff');
		}
	}

	public int GetGlyphIndex(char A_0)
	{
		int result;
		if (charMap.abeo(A_0) != null)
		{
			result = (int)charMap.abeo(A_0);
		}
		else
		{
			Region2 region = font.GlyphMap().aufi(A_0);
			// A zero LastRow gives -1 and is not cached, so the same character is looked up again
			// next time.
			if (region.LastRow() == 0)
			{
				return -1;
			}
			object obj;
			if ((obj = glyphMap.abeo(region.FirstColumn())) != null)
			{
				result = (int)obj;
			}
			else
			{
				// The first two distinct FirstColumn values get 0 and 1, and a later character
				// sharing the first value also gets 0.
				result = glyphMap.Count();
				glyphMap.Add(region.FirstColumn(), result);
			}
			charMap.Add(A_0, result);
		}
		return result;
	}

	public void Save(Stream A_0, bool A_1)
	{
		SaveInternal(A_0, A_1, result: false);
	}

	public void SaveInternal(Stream A_0, bool A_1, bool result)
	{
		XlsWorkbookLoader loader = new XlsWorkbookLoader(false);
		try
		{
			loader.WriteWorkbook(font, charMap, glyphMap, A_0, A_1, result);
		}
		catch (Exception)
		{
			// If the first write throws, it is tried once more with the last flag set, and an
			// exception from that retry propagates.
			loader.WriteWorkbook(font, charMap, glyphMap, A_0, A_1, true);
		}
	}

	public Hashtable ExportMap()
	{
		XlsWorkbookLoader loader = new XlsWorkbookLoader(false);
		return loader.ReadSheetTable(font, glyphMap, font.LineSize());
	}

	private void MapAllCharacters()
	{
		// The cursor holds axug/2 ranges, each running from axul[i] to axuk[i] inclusive.
		int num = font.Cursor().axug / 2;
		for (int i = 0; i < num; i++)
		{
			int num2 = font.Cursor().axul[i];
			int num3 = font.Cursor().axuk[i];
			for (int j = num2; j <= num3; j++)
			{
				char c = (char)j;
				Region2 region = font.GlyphMap().aufi(c);
				charMap.Add(c, region.FirstColumn());
			}
		}
	}
}

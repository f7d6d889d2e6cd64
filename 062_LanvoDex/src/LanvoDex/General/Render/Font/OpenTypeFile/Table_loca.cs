// The 'loca' table: where each glyph's data starts in 'glyf' (short offsets are stored halved).
namespace LanvoDex.General.Render.Font.OpenTypeFile
{
	internal class Table_loca : OTTable
	{
		internal Table_loca(OTFont font, uint tag, byte[] data) : base(font, tag, data)
		{
		}

		internal bool GetGlyphRange(uint glyphIndex, short indexToLocFormat, out int offset, out int length)
		{
			offset = 0;
			length = 0;
			int entrySize = indexToLocFormat == 0 ? 2 : 4;
			if ((glyphIndex + 1) * entrySize + entrySize > Length)
				return false;
			int i = (int)glyphIndex;
			uint start, end;
			if (indexToLocFormat == 0)
			{
				start = (uint)GetUShort(i * 2) * 2;
				end = (uint)GetUShort(i * 2 + 2) * 2;
			}
			else
			{
				start = GetUInt(i * 4);
				end = GetUInt(i * 4 + 4);
			}
			if (end < start)
				return false;
			offset = (int)start;
			length = (int)(end - start);
			return true;
		}
	}
}

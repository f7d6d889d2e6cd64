// The 'hmtx' table: advance width and left side bearing per glyph. Glyphs past the last full entry share its
// advance and have only a bearing (GetOrLastHMetric).
namespace LanvoDex.General.Render.Font.OpenTypeFile
{
	internal class Table_hmtx : OTTable
	{
		internal struct longHorMetric
		{
			internal ushort advanceWidth;
			internal short lsb;
		}

		internal Table_hmtx(OTFont font, uint tag, byte[] data) : base(font, tag, data)
		{
		}

		internal ushort numOfHMetrics
		{
			get
			{
				Table_hhea hhea = Font.GetTable(OpenTypeFileTags.hhea) as Table_hhea;
				int count = hhea != null ? hhea.numberOfHMetrics : Length / 4;
				return (ushort)System.Math.Min(count, Length / 4);
			}
		}

		internal longHorMetric GetHMetric(uint glyphIndex, OTFont font)
		{
			longHorMetric metric = new longHorMetric();
			int offset = (int)glyphIndex * 4;
			metric.advanceWidth = GetUShort(offset);
			metric.lsb = GetShort(offset + 2);
			return metric;
		}

		internal longHorMetric GetOrLastHMetric(uint glyphIndex, OTFont font)
		{
			int count = numOfHMetrics;
			if (glyphIndex < count || count == 0)
				return GetHMetric(glyphIndex, font);
			longHorMetric metric = GetHMetric((uint)(count - 1), font);
			metric.lsb = GetShort(count * 4 + ((int)glyphIndex - count) * 2);
			return metric;
		}
	}
}

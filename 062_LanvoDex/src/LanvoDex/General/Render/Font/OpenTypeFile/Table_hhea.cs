// The 'hhea' table: the line metrics the render TrueTypeFont scales and the number of full entries in 'hmtx'.
namespace LanvoDex.General.Render.Font.OpenTypeFile
{
	internal class Table_hhea : OTTable
	{
		internal short Ascender;
		internal short Descender;
		internal short LineGap;
		internal ushort numberOfHMetrics;

		internal Table_hhea(OTFont font, uint tag, byte[] data) : base(font, tag, data)
		{
			Ascender = GetShort(4);
			Descender = GetShort(6);
			LineGap = GetShort(8);
			numberOfHMetrics = GetUShort(34);
		}
	}
}

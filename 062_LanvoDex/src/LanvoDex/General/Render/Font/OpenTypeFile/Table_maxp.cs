// The 'maxp' table: the glyph count.
namespace LanvoDex.General.Render.Font.OpenTypeFile
{
	internal class Table_maxp : OTTable
	{
		internal ushort numGlyphs;

		internal Table_maxp(OTFont font, uint tag, byte[] data) : base(font, tag, data)
		{
			numGlyphs = GetUShort(4);
		}
	}
}

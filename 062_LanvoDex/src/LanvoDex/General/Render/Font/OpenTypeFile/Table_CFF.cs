// The 'CFF ' table of an OpenType font with PostScript outlines; the render TrueTypeFont asks only whether
// it is there (isCFF).
namespace LanvoDex.General.Render.Font.OpenTypeFile
{
	internal class Table_CFF : OTTable
	{
		internal Table_CFF(OTFont font, uint tag, byte[] data) : base(font, tag, data)
		{
		}
	}
}

// The 'head' table: units per em and the 'loca' offset format (0 short, 1 long), the fields the render
// TrueTypeFont and Table_glyf read.
namespace LanvoDex.General.Render.Font.OpenTypeFile
{
	internal class Table_head : OTTable
	{
		internal ushort unitsPerEm;
		internal short indexToLocFormat;

		internal Table_head(OTFont font, uint tag, byte[] data) : base(font, tag, data)
		{
			unitsPerEm = GetUShort(18);
			if (unitsPerEm == 0)
				unitsPerEm = 1000;
			indexToLocFormat = GetShort(50);
		}
	}
}

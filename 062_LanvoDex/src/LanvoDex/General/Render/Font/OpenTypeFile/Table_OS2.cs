// The 'OS/2' table; the render TrueTypeFont only keeps it.
namespace LanvoDex.General.Render.Font.OpenTypeFile
{
	internal class Table_OS2 : OTTable
	{
		internal Table_OS2(OTFont font, uint tag, byte[] data) : base(font, tag, data)
		{
		}
	}
}

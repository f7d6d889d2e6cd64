// Written from its callers (015 GdiToZalviTraer.DrawImageWithRasterOp, the metafile players' bit-block records): the GDI ternary raster operation codes, values from the code's own table 062 GdiTernaryRasterOperation (MS-WMF 2.1.1.31).
namespace LanvoDex.Native
{
	internal enum RASTER_CODE
	{
		SRCCOPY = 0x00CC0020,
		SRCPAINT = 0x00EE0086,
		SRCAND = 0x008800C6,
		PATCOPY = 0x00F00021
	}
}

// Written from its users (the LOGBRUSH lbStyle of 015 InternalTypes Dimension, FenteRa.8 BrushStyleRecord, 062 NativeStructures LogBrush): the GDI brush styles, values from the code's own table 062 GdiBrushStyle (MS-WMF 2.1.1.4).
namespace LanvoDex.Native
{
	internal enum BS_BRUSH_STYLE
	{
		BS_SOLID = 0,
		BS_NULL = 1,
		BS_HATCHED = 2
	}
}

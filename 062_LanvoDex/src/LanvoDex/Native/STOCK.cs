// The GDI stock object ids (the Windows GetStockObject indices, the ids 015 GdiObjectTable keys its stock table by), under
// both the Windows names (DeviceContext, Surface) and the names 015 StockCache reads them by.
namespace LanvoDex.Native
{
	internal enum STOCK
	{
		WHITE_BRUSH = 0,
		LTGRAY_BRUSH = 1,
		GRAY_BRUSH = 2,
		DKGRAY_BRUSH = 3,
		BLACK_BRUSH = 4,
		NULL_BRUSH = 5,
		WHITE_PEN = 6,
		BLACK_PEN = 7,
		NULL_PEN = 8,
		OEM_FIXED_FONT = 10,
		ANSI_FIXED_FONT = 11,
		ANSI_VAR_FONT = 12,
		SYSTEM_FONT = 13,
		DEVICE_DEFAULT_FONT = 14,
		DEFAULT_PALETTE = 15,
		SYSTEM_FIXED_FONT = 16,
		DEFAULT_GUI_FONT = 17,
		DC_BRUSH = 18,
		DC_PEN = 19,

		WhiteBrush = WHITE_BRUSH,
		LightGrayBrush = LTGRAY_BRUSH,
		GrayBrush = GRAY_BRUSH,
		DarkGrayBrush = DKGRAY_BRUSH,
		BlackBrush = BLACK_BRUSH,
		NullBrush = NULL_BRUSH,
		WhitePen = WHITE_PEN,
		Blackpen = BLACK_PEN,
		NullPen = NULL_PEN,
		OemFixedFont = OEM_FIXED_FONT,
		AnsiFixedFont = ANSI_FIXED_FONT,
		AnsiVarFont = ANSI_VAR_FONT,
		SystemFont = SYSTEM_FONT,
		DeviceDefaultFont = DEVICE_DEFAULT_FONT,
		DefaultPalette = DEFAULT_PALETTE,
		SystemFixedFont = SYSTEM_FIXED_FONT,
		DefaultGuiFont = DEFAULT_GUI_FONT,
		DCBrush = DC_BRUSH,
		DCPen = DC_PEN
	}
}

namespace LanvoDex.Native
{
	// gdi32 text-alignment flags (SetTextAlign/GetTextAlign, EMR_EXTTEXTOUT records).
	[System.Flags]
	internal enum TA_TEXT_ALIGN
	{
		TA_NOUPDATECP = 0,
		TA_UPDATECP = 1,
		TA_LEFT = 0,
		TA_RIGHT = 2,
		TA_CENTER = 6,
		TA_TOP = 0,
		TA_BOTTOM = 8,
		TA_BASELINE = 24,
		TA_RTLREADING = 256
	}
}

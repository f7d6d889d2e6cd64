/*
 * Option values for drawing text and scaling images, matching the Win32 DrawText flags and GDI+
 * interpolation modes.
 */
namespace Spire.TransKing.Assist
{
	public enum DrawTextFlags
	{
		/// <summary>
		/// Top and Left are zero, so they are the default and no bit test can detect them.
		/// </summary>
		Top = 0,
		Left = 0,
		Center = 1,
		Right = 2,
		VerticalCenter = 4,
		Bottom = 8,
		WordBreak = 16,
		SingleLine = 32,
		ExpandTabs = 64,
		TabStop = 128,
		NoClip = 256,
		ExternalLeading = 512,
		CalcRect = 1024,
		NoPrefix = 2048,
		Internal = 4096,
		EditControl = 8192,
		PathEllipsis = 16384,
		EndEllipsis = 32768,
		ModifyString = 65536,
		RtlReading = 131072,
		WordEllipsis = 262144
	}

	public enum ImageStretchMode
	{
		Default,
		High = 2,
		/// <summary>
		/// Implicit members count on from the previous value: Bilinear is 3, HighQualityBilinear 6.
		/// </summary>
		Bilinear,
		NearestNeighbor = 5,
		HighQualityBilinear,
		HighQualityBicubic
	}
}

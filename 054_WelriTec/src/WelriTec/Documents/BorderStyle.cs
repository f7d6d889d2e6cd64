namespace WelriTec.Documents
{
	/// <summary>
	/// Line style of a border. The first values follow the border type codes of the binary Word format;
	/// Cleared marks a border that was removed on purpose (it overrides an inherited border).
	/// </summary>
	public enum BorderStyle
	{
		None = 0,
		Single = 1,
		Thick = 2,
		Double = 3,
		Hairline = 5,
		Dot = 6,
		DashLargeGap = 7,
		DotDash = 8,
		DotDotDash = 9,
		Triple = 10,
		ThinThickSmallGap = 11,
		ThickThinSmallGap = 12,
		ThinThickThinSmallGap = 13,
		ThinThickMediumGap = 14,
		ThickThinMediumGap = 15,
		ThinThickThinMediumGap = 16,
		ThinThickLargeGap = 17,
		ThickThinLargeGap = 18,
		ThinThickThinLargeGap = 19,
		Wave = 20,
		DoubleWave = 21,
		DashSmallGap = 22,
		DashDotStroker = 23,
		Emboss3D = 24,
		Engrave3D = 25,
		Outset = 26,
		Inset = 27,
		ThinThinSmallGap = 28,
		ThickThickThinMediumGap = 29,
		TwistedLines1 = 30,
		Cleared = 255,
		// An art page border the 007 demo sets (PageSetup.Borders.BorderType); no code table in the files and no caller gives
		// its stored code, and nothing compares stored codes with it: a fresh value outside the byte codes.
		ResidentialADecorativeArt3dOrange = 256
	}
}

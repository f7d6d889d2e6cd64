/// <summary>
/// Named integer and float constants for indents, gaps, margins, unit scales and byte sizes, all
/// const, so their values are compiled into each caller.
/// </summary>
internal class UnitConversionConstants
{
	public const int DefaultIndent = 10;

	public const int DefaultGap = 15;

	public const int DefaultMargin = 20;

	public const int MinFontSize = 8;

	public const float DefaultSpacingPoints = 20f;

	public const float LineSpacingFactor = 2f;

	/// <summary>
	/// For example, 2 points are 2 × 12700 = 25400 EMU.
	/// </summary>
	public const int EmuPerPoint = 12700;

	public const int ReferenceUnitScale = 16891;

	internal const int PercentScale = 100;

	internal const int ThousandScale = 1000;

	internal const int PercentFullScale = 60000;

	/// <summary>
	/// 65536 is 2 to the 16th, the value 1.0 in a 16.16 fixed-point number.
	/// </summary>
	internal const int FixedPointOne = 65536;

	internal const int OneHundredThousand = 100000;

	internal const int QuadSize = 4;

	internal const int PairSize = 2;

	internal const int ByteBits = 8;

	internal const int WordBits = 16;

	internal const int BlockSize8 = 8;

	internal const int BytesPerLong = 8;
}

/// <summary>
/// Plain mutable holder of font metrics: a float ascender and short fields for weight, width, sub-
/// and superscript placement, strikeout, family class and panose, with no behavior.
/// </summary>
internal class FontMetricsTable
{
	public float Ascender;

	public short WeightClass;

	public short WidthClass;

	public short FsType;

	public short SubscriptXSize;

	public short SubscriptYSize;

	public short SubscriptXOffset;

	public short SubscriptYOffset;

	public short SuperscriptXSize;

	public short SuperscriptYSize;

	public short SuperscriptXOffset;

	public short SuperscriptYOffset;

	public short StrikeoutSize;

	public short StrikeoutPosition;

	public short FamilyClass;

	public short Panose;

	public short Reserved;
}

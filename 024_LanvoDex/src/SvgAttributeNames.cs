/// <summary>
/// Holds SVG attribute names as string constants. Spellings follow SVG exactly, including the
/// mixed-case clipPathUnits and preserveAspectRatio, hyphenated names such as units-per-em and
/// writing-mode, and the prefixed xlink:href. PathData holds the single-letter d attribute. Being
/// const, the values are inlined at every use.
/// </summary>
internal static class SvgAttributeNames
{
	#region Variables declaration...
	public const string Ascent = "ascent";
	public const string AscentHeight = "ascent-height";
	public const string Alphabetic = "alphabetic";
	public const string BBox = "bbox";
	public const string ClipPath = "clip-path";
	public const string ClipPathUnits = "clipPathUnits";
	public const string PathData = "d";
	public const string FontFamily = "font-family";
	public const string FontSize = "font-size";
	public const string Result = "result";
	public const string Rotate = "rotate";
	public const string PreserveAspectRatio = "preserveAspectRatio";
	public const string XlinkHref = "xlink:href";
	public const string In = "in";
	public const string Id = "id";
	public const string In2 = "in2";
	public const string X = "x";
	public const string Y = "y";
	public const string Width = "width";
	public const string Height = "height";
	public const string Mode = "mode";
	public const string StemV = "stemv";
	public const string Unicode = "unicode";
	public const string UnitsPerEm = "units-per-em";
	public const string StemH = "stemh";
	public const string Style = "style";
	public const string WritingMode = "writing-mode";
	#endregion
}

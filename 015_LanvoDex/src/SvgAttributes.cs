/// <summary>
/// Holds SVG attribute names as string constants. They cover font metrics such as ascent,
/// units-per-em and stem widths, filter inputs and results, geometry, clipping, links and style.
/// The values keep their exact case and punctuation, as in clipPathUnits, preserveAspectRatio and
/// the xlink:href prefix, because XML attribute names are matched case-sensitively.
/// </summary>
internal static class SvgAttributes
{
	public const string Ascent = "ascent";

	public const string AscentHeight = "ascent-height";

	public const string Alphabetic = "alphabetic";

	public const string Bbox = "bbox";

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
}

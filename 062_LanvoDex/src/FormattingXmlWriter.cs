/*
 * Writes numbers, colors, coordinate pairs, rectangles and matrices as single XML attribute values
 * on top of XmlStreamWriter. Each method turns its components into text with the InvariantConvert
 * helpers, combines several components through string.Format, and hands the result to
 * WriteAttribute under the given attribute name.
 */
using System.Drawing;
using System.IO;
using System.Text;


internal class FormattingXmlWriter : XmlStreamWriter
{
	public FormattingXmlWriter(Stream A_0, Encoding A_1, bool A_2)
		: base(A_0, A_1, A_2)
	{
	}

	public FormattingXmlWriter(Stream A_0, bool A_1)
		: base(A_0, A_1)
	{
	}

	public void WriteNumber(string A_0, double A_1)
	{
		// Doubles use a different InvariantConvert formatter than floats, so the overload chosen
		// changes the text written.
		WriteAttribute(A_0, InvariantConvert.FormatDoubleWithSixPattern(A_1));
	}

	public void WriteNumber(string A_0, float A_1)
	{
		WriteAttribute(A_0, InvariantConvert.FormatFloatWithRoundTrip(A_1));
	}

	public void WriteName(string A_0, ArgbColor A_1)
	{
		int num = 18;
		// The color is written as its packed ARGB integer, formatted invariantly and placed into
		// the format string that DecryptString returns for num.
		WriteAttribute(A_0, string.Format(LanvoDex.Actions.PdfNamedAction.DecryptString("죙㰉綋涍㼏撑Ｓ㨕縗挙缛弝㌟柡㠣措㴧㌩縫缭", num), InvariantConvert.FormatIntWithDefaultPattern(A_1.ToArgb())));
	}

	public void WritePair(string A_0, float A_1, float A_2)
	{
		int num = 15;
		string a = string.Format(LanvoDex.Actions.PdfNamedAction.DecryptString("삣齥谧東崫毭伯報縳司縵席尷唹崻崽匯", num), InvariantConvert.FormatFloatWithRoundTrip(A_1), InvariantConvert.FormatFloatWithRoundTrip(A_2));
		WriteAttribute(A_0, a);
	}

	public void WriteRectangle(string A_0, RectangleF A_1)
	{
		int num = 19;
		// X, Y, Width and Height fill string.Format indexes 0 to 3 in that order.
		string a = string.Format(LanvoDex.Actions.PdfNamedAction.DecryptString("택ਟ⅋樍⹏殑﹓㔕緗揙締俛滝㴟誡渣楥㜧见諫", num), new object[4]
		{
			InvariantConvert.FormatFloatWithRoundTrip(A_1.X),
			InvariantConvert.FormatFloatWithRoundTrip(A_1.Y),
			InvariantConvert.FormatFloatWithRoundTrip(A_1.Width),
			InvariantConvert.FormatFloatWithRoundTrip(A_1.Height)
		});
		WriteAttribute(A_0, a);
	}

	public void WriteMatrix(string A_0, TransformMatrix A_1)
	{
		int num = 13;
		// M11, M12, M21 and M22, then OffsetX and OffsetY, fill string.Format indexes 0 to 5 in
		// that order.
		string a = string.Format(LanvoDex.Actions.PdfNamedAction.DecryptString("習鹶됣鉑뤙趏飘䶏萕衈溾焀萿労樵뺳鶅飇䫉萋䮙", num), new object[6]
		{
			InvariantConvert.FormatFloatWithRoundTrip(A_1.GetM11()),
			InvariantConvert.FormatFloatWithRoundTrip(A_1.GetM12()),
			InvariantConvert.FormatFloatWithRoundTrip(A_1.GetM21()),
			InvariantConvert.FormatFloatWithRoundTrip(A_1.GetM22()),
			InvariantConvert.FormatFloatWithRoundTrip(A_1.GetOffsetX()),
			InvariantConvert.FormatFloatWithRoundTrip(A_1.GetOffsetY())
		});
		WriteAttribute(A_0, a);
	}
}

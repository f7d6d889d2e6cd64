/*
 * Writes named values through the base class's albs method, with false as its third argument in
 * every call. Doubles are formatted with FormatDoubleSpec19. Floats, and each component of colors,
 * pairs, rectangles and matrices, are formatted with FormatFloatSpec9Alt. Compound values pass
 * their components to string.Format in a fixed positional order.
 */
using System.IO;

using System.Text;

using LanvoDex.Actions;

internal class ContentStreamWriter4 : ContentBase2
{
	public ContentStreamWriter4(Stream stream, Encoding encoding, bool flag) : base(stream, encoding, flag)
	{
	}
	public ContentStreamWriter4(Stream stream, bool flag) : base(stream, flag)
	{
	}
	public void WriteNumber(string name, double value)
	{
		this.albs(name, NumberFormat2.FormatDoubleSpec19(value), false);
	}
	/// <summary>
	/// A float argument binds to this overload exactly, so it gets the single-precision formatter
	/// instead of being widened to double.
	/// </summary>
	public void WriteNumber(string name, float value)
	{
		this.albs(name, NumberFormat2.FormatFloatSpec9Alt(value), false);
	}
	public void WriteValue(string name, ColorValue color)
	{
		// Only the single number from color.aaps() is written.
		this.albs(name, string.Format(PdfNamedAction.b("", 6), NumberFormat2.FormatFloatSpec9Alt(color.aaps())), false);
	}
	public void WritePair(string name, float first, float second)
	{
		this.albs(name, string.Format(PdfNamedAction.b("", 10), NumberFormat2.FormatFloatSpec9Alt(first), NumberFormat2.FormatFloatSpec9Alt(second)), false);
	}
	public void WriteRectangle(string name, System.Drawing.RectangleF rect)
	{
		// The components go in X, Y, Width, Height order, so placeholders 0 to 3 take them in that
		// order.
		this.albs(name, string.Format(PdfNamedAction.b("", 0), new object[]
		{
			NumberFormat2.FormatFloatSpec9Alt(rect.X),
			NumberFormat2.FormatFloatSpec9Alt(rect.Y),
			NumberFormat2.FormatFloatSpec9Alt(rect.Width),
			NumberFormat2.FormatFloatSpec9Alt(rect.Height)
		}), false);
	}
	public void WriteMatrix(string name, TransformMatrix matrix)
	{
		// The six components go in the order akph to akpm and fill placeholders 0 to 5 by
		// position.
		this.albs(name, string.Format(PdfNamedAction.b("", 8), new object[]
		{
			NumberFormat2.FormatFloatSpec9Alt(matrix.akph()),
			NumberFormat2.FormatFloatSpec9Alt(matrix.akpi()),
			NumberFormat2.FormatFloatSpec9Alt(matrix.akpj()),
			NumberFormat2.FormatFloatSpec9Alt(matrix.akpk()),
			NumberFormat2.FormatFloatSpec9Alt(matrix.akpl()),
			NumberFormat2.FormatFloatSpec9Alt(matrix.akpm())
		}), false);
	}
}

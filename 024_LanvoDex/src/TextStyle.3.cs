/*
 * Holds text, a line width and an RGB color, starting as empty text, zero width and color (0, 0,
 * 0). It renders them as one string with strings from PdfNamedAction.b placed between the values.
 */
using System.Text;
using LanvoDex.Actions;
using LanvoDex.Graphics;

internal class TextStyle {
	private float lineWidth;

	private PdfRGBColor color = new PdfRGBColor((byte)0, (byte)0, (byte)0);

	private string text = string.Empty;

	public string Text
	{
		get
		{
			return this.text;
		}
		set
		{
			if (this.text != value)
			{
				this.text = value;
			}
		}
	}

	public float LineWidth
	{
		get
		{
			return this.lineWidth;
		}
		set
		{
			if (this.lineWidth != value)
			{
				this.lineWidth = value;
			}
		}
	}

	public PdfRGBColor Color
	{
		get
		{
			return this.color;
		}
		set
		{
			if (this.color != value)
			{
				this.color = value;
			}
		}
	}

	/// <summary>
	/// The string from PdfNamedAction.b("", 10) is appended before the text, after it, and three
	/// times in a row before the color. The color is formatted for the RGB color space through
	/// awvx.
	/// </summary>
	public override string ToString()
	{
		StringBuilder stringBuilder = new StringBuilder();
		stringBuilder.Append(PdfNamedAction.b("", 10));
		stringBuilder.Append(this.Text);
		stringBuilder.Append(PdfNamedAction.b("", 10));
		stringBuilder.Append(this.lineWidth.ToString());
		stringBuilder.Append(PdfNamedAction.b("", 10));
		stringBuilder.Append(PdfNamedAction.b("", 10));
		stringBuilder.Append(PdfNamedAction.b("", 10));
		stringBuilder.Append(this.color.awvx(PdfColorSpace.RGB, false));
		return stringBuilder.ToString();
	}
}

/*
 * Holds a named line style made of a name, a line width and an RGB color, each read and written
 * through a pair of methods. ToString joins the name, the width and the color's RGB rendering into
 * one string. The setters store a value only when it differs from the current one.
 */
using LanvoDex;
using LanvoDex.Graphics;

internal class ColorStyle
{
    public override string ToString()
	{
		System.Text.StringBuilder stringBuilder = new System.Text.StringBuilder();
		stringBuilder.Append("");
		stringBuilder.Append(this.Name());
		stringBuilder.Append("");
		stringBuilder.Append(this.lineWidth.ToString());
		stringBuilder.Append("");
		stringBuilder.Append("");
		stringBuilder.Append("");
		// The color comes last, after the width, rendered in the RGB color space.
		stringBuilder.Append(this.color.awvd(PdfColorSpace.RGB, false));
		return stringBuilder.ToString();
	}

    private float lineWidth;

    /// <summary>
    /// Starts as black (0, 0, 0), so ToString has a color to render even if Color was never set.
    /// </summary>
    private PdfRGBColor color = new PdfRGBColor(0, 0, 0);

    /// <summary>
    /// Starts empty, so Name() returns a non-null string until a caller sets one.
    /// </summary>
    private string name = string.Empty;

    [System.Runtime.CompilerServices.SpecialName]
    public string Name()
	{
		return this.name;
	}

    [System.Runtime.CompilerServices.SpecialName]
    public void Name(string A_0)
	{
		if (this.name != A_0)
		{
			this.name = A_0;
		}
	}

    [System.Runtime.CompilerServices.SpecialName]
    public float LineWidth()
	{
		return this.lineWidth;
	}

    [System.Runtime.CompilerServices.SpecialName]
    public void LineWidth(float A_0)
	{
		if (this.lineWidth != A_0)
		{
			this.lineWidth = A_0;
		}
	}

    [System.Runtime.CompilerServices.SpecialName]
    public PdfRGBColor Color()
	{
		return this.color;
	}

    [System.Runtime.CompilerServices.SpecialName]
    public void Color(PdfRGBColor A_0)
	{
		if (this.color != A_0)
		{
			this.color = A_0;
		}
	}
}

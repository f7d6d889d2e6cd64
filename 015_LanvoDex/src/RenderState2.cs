/*
 * Holds one drawing state: fill and stroke colors with their color spaces, the current path and a
 * text font. Clone derives a new state from it.
 */
using System.Windows.Media;
using LanvoDex.General.Render.ColorSpace;
using LanvoDex.General.Render.Graphics;
internal class RenderState2
{
	private Color fillColor;

	private Color strokeColor;

	/// <summary>
	/// Set to default(Color), with every channel zero, and copied into both colors by the
	/// constructor.
	/// </summary>
	public static Color DefaultColor;

	private PDFColorSpace fillSpace;

	private PDFColorSpace strokeSpace;

	private WPFGraphicsPath path;

	private System.Drawing.Font textFont;

	internal RenderState2()
	{
		path = new WPFGraphicsPath();
		fillColor = DefaultColor;
		strokeColor = DefaultColor;
	}

	internal System.Drawing.Font TextFont
	{
		get
		{
			return textFont;
		}
		set
		{
			textFont = value;
		}
	}

	internal Color FillColor
	{
		get
		{
			return fillColor;
		}
		set
		{
			fillColor = value;
		}
	}

	internal Color StrokeColor
	{
		get
		{
			return strokeColor;
		}
		set
		{
			strokeColor = value;
		}
	}

	internal PDFColorSpace FillSpace
	{
		get
		{
			return fillSpace;
		}
		set
		{
			fillSpace = value;
		}
	}

	internal PDFColorSpace StrokeSpace
	{
		get
		{
			return strokeSpace;
		}
		set
		{
			strokeSpace = value;
		}
	}

	internal WPFGraphicsPath Path
	{
		get
		{
			return path;
		}
		set
		{
			path = value;
		}
	}

	public RenderState2 Clone()
	{
		// MemberwiseClone is shallow, so the clone shares the color spaces and the font with the
		// original, while its path is replaced by a new empty one rather than copied.
		RenderState2 obj = (RenderState2)MemberwiseClone();
		obj.Path = new WPFGraphicsPath();
		return obj;
	}

	static RenderState2()
	{
		DefaultColor = default(Color);
	}
}

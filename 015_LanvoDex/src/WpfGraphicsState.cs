/// <summary>
/// Holds the fill and stroke colors, their color spaces, the font and the current path for WPF
/// drawing; Duplicate makes a copy that can be changed while the original is kept for later use.
/// </summary>
internal class WpfGraphicsState
{
	private global::System.Windows.Media.Color fillColor;

	private global::System.Windows.Media.Color strokeColor;

	/// <summary>
	/// New states start with this as both fill and stroke color; the static constructor sets it to
	/// default(Color).
	/// </summary>
	public static global::System.Windows.Media.Color DefaultColor;

	private LanvoDex.General.Render.ColorSpace.PDFColorSpace fillColorSpace;

	private LanvoDex.General.Render.ColorSpace.PDFColorSpace strokeColorSpace;

	private LanvoDex.General.Render.Graphics.WPFGraphicsPath graphicsPath;

	private global::System.Drawing.Font font;

	internal global::System.Drawing.Font Font
	{
		get
		{
			return font;
		}
		set
		{
			font = value;
		}
	}

	internal global::System.Windows.Media.Color FillColor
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

	internal global::System.Windows.Media.Color StrokeColor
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

	internal LanvoDex.General.Render.ColorSpace.PDFColorSpace FillColorSpace
	{
		get
		{
			return fillColorSpace;
		}
		set
		{
			fillColorSpace = value;
		}
	}

	internal LanvoDex.General.Render.ColorSpace.PDFColorSpace StrokeColorSpace
	{
		get
		{
			return strokeColorSpace;
		}
		set
		{
			strokeColorSpace = value;
		}
	}

	internal LanvoDex.General.Render.Graphics.WPFGraphicsPath GraphicsPath
	{
		get
		{
			return graphicsPath;
		}
		set
		{
			graphicsPath = value;
		}
	}

	internal WpfGraphicsState()
	{
		graphicsPath = new LanvoDex.General.Render.Graphics.WPFGraphicsPath();
		fillColor = DefaultColor;
		strokeColor = DefaultColor;
	}

	public WpfGraphicsState Duplicate()
	{
		// MemberwiseClone copies the colors by value but shares the font and color spaces by
		// reference, so only the path gets its own Clone() call.
		WpfGraphicsState copy = (WpfGraphicsState)MemberwiseClone();
		copy.GraphicsPath = GraphicsPath.Clone();
		return copy;
	}

	static WpfGraphicsState()
	{
		DefaultColor = default(global::System.Windows.Media.Color);
	}
}

/*
 * Holds stroke and fill colors, their color spaces, a font and a GraphicsPath as mutable drawing
 * state. Copy makes a memberwise clone that shares the font and color-space references but gets a
 * new empty GraphicsPath. Adding figures to the copy's path therefore never touches the original's
 * path.
 */
using System.Drawing;
using System.Drawing.Drawing2D;
using LanvoDex.General.Render.ColorSpace;

internal partial class ColorState
{
	#region Constructors
	/// <summary>
	/// Font and both color spaces stay null until they are set.
	/// </summary>
	internal ColorState()
	{
		this.path = new GraphicsPath();
		this.strokeColor = Color.Empty;
		this.fillColor = Color.Empty;
	}
	#endregion
	#region Property
	/// <summary>
	/// 当前字体
	/// </summary>
	internal Font Font
	{
		get
		{
			return this.font;
		}
		set
		{
			this.font = value;
		}
	}

	internal Color StrokeColor
	{
		get
		{
			return this.strokeColor;
		}
		set
		{
			this.strokeColor = value;
		}
	}

	internal Color FillColor
	{
		get
		{
			return this.fillColor;
		}
		set
		{
			this.fillColor = value;
		}
	}

	internal PDFColorSpace StrokeColorSpace
	{
		get
		{
			return this.strokeColorSpace;
		}
		set
		{
			this.strokeColorSpace = value;
		}
	}

	internal PDFColorSpace FillColorSpace
	{
		get
		{
			return this.fillColorSpace;
		}
		set
		{
			this.fillColorSpace = value;
		}
	}

	internal GraphicsPath Path
	{
		get
		{
			return this.path;
		}
		set
		{
			this.path = value;
		}
	}
	#endregion

	#region Method
	public ColorState Copy()
	{
		ColorState state = (ColorState)base.MemberwiseClone();
		state.Path = new GraphicsPath();
		return state;
	}
	#endregion

	static ColorState()
	{
		// default(Color) is the same value as Color.Empty, which the constructor gives both
		// colors.
		ColorState.DefaultColor = default(Color);
	}

	#region Field
	private Color strokeColor;
	private Color fillColor;
	public static Color DefaultColor;
	private PDFColorSpace strokeColorSpace;
	private PDFColorSpace fillColorSpace;
	private GraphicsPath path;
	private Font font;
	#endregion
}

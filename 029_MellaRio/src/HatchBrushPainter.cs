using System;
using System.Drawing;
using System.Drawing.Drawing2D;

internal partial class HatchBrushPainter : GradientBuilder
{
	/// <summary>
	/// Supplies the current fill type. SetHatch writes it and FillType reads it, so every brush
	/// choice below follows the host's state.
	/// </summary>
	private BrushHost host;

	private HatchBrush hatchBrush;

	private ImageFillStyle textureStyle;

	private GradientBrushBuilder2 gradientBuilder;

	private bool disposed;

	public HatchBrushPainter(BrushHost host)
	{
		this.host = host;
		// The gradient builder and texture style are created up front, so Paths and Textures are
		// never null, while the hatch brush stays null until SetHatch runs.
		this.gradientBuilder = new GradientBrushBuilder2();
		this.textureStyle = new ImageFillStyle();
	}

	~HatchBrushPainter()
	{
		this.Dispose(false);
	}

	internal HatchBrush Hatch
	{
		get
		{
			return this.hatchBrush;
		}
	}

	internal GradientBrushBuilder2 Paths
	{
		get
		{
			return this.gradientBuilder;
		}
	}

	internal ImageFillStyle Textures
	{
		get
		{
			return this.textureStyle;
		}
	}

	public BrushBuilderBase GradientBrushSource
	{
		get
		{
			return this.gradientBuilder;
		}
	}

	public IChartImage TextureBrushSource
	{
		get
		{
			return this.textureStyle;
		}
	}

	internal TextAlign FillType
	{
		get
		{
			return this.host.GetFillType();
		}
	}

	public void SetHatch(Color foreColor, Color backColor, HatchStyle style)
	{
		// The fill type is switched to Pattern first, so later CreateBrush and IsSameAs calls take
		// the hatch branch.
		this.host.SetFillType(TextAlign.Pattern);
		if (this.hatchBrush != null)
		{
			// This object owns the stored hatch brush, so the old one is disposed before the
			// reference is replaced.
			this.hatchBrush.Dispose();
		}
		this.hatchBrush = new HatchBrush(style, foreColor, backColor);
	}

	internal Brush CreateBrush(Rectangle bounds)
	{
		// The rectangle is wrapped in a temporary path that is disposed once the call returns.
		// Brightness 1 leaves colors unscaled.
		using (GraphicsPath graphicsPath = new GraphicsPath())
		{
			graphicsPath.AddRectangle(bounds);
			return this.CreateBrush(graphicsPath, false, 1f);
		}
	}

	internal Brush CreateBrush(RectangleF bounds)
	{
		using (GraphicsPath graphicsPath = new GraphicsPath())
		{
			graphicsPath.AddRectangle(bounds);
			return this.CreateBrush(graphicsPath, false, 1f);
		}
	}

	public Brush CreateBrush(GraphicsPath path, bool flag, float brightness)
	{
		// The branch is chosen by the host's fill type. Whatever comes back should go to
		// ReleaseBrush, which disposes it.
		switch (this.FillType)
		{
		case TextAlign.Gradient:
			return this.Paths.CreateBrush(path, null, flag, brightness);
		case TextAlign.Texture:
			return this.textureStyle.CreateBrush(path, brightness);
		case TextAlign.Pattern:
		{
			Color foregroundColor = this.hatchBrush.ForegroundColor;
			Color backgroundColor = this.hatchBrush.BackgroundColor;
			// Each RGB channel is multiplied by brightness and truncated, while alpha is kept. For
			// example, R 200 at 0.5 gives 100, and at 1 stays 200.
			Color foreColor = Color.FromArgb(foregroundColor.A, (int)(foregroundColor.R * brightness), (int)(foregroundColor.G * brightness), (int)(foregroundColor.B * brightness));
			Color backColor = Color.FromArgb(backgroundColor.A, (int)(backgroundColor.R * brightness), (int)(backgroundColor.G * brightness), (int)(backgroundColor.B * brightness));
			// A new brush with the same style is returned, so the stored hatch brush is never
			// handed out or altered.
			return new HatchBrush(this.hatchBrush.HatchStyle, foreColor, backColor);
		}
		default:
			// Unrecognised fill types fall back to a plain white brush.
			return new SolidBrush(Color.White);
		}
	}

	public void ReleaseBrush(Brush brush)
	{
		// Every branch disposes the brush, so a brush must not be used after it is released.
		switch (this.FillType)
		{
		case TextAlign.Gradient:
		case TextAlign.Pattern:
			brush.Dispose();
			break;
		case TextAlign.Texture:
			brush.Dispose();
			break;
		default:
			brush.Dispose();
			break;
		}
	}

	public bool IsSameAs(HatchBrushPainter other)
	{
		// Painters match only when their fill types agree and their settings for that type are
		// equal. Fill types other than the three handled always compare false.
		if (other == null)
		{
			return false;
		}
		if (this.FillType != other.FillType)
		{
			return false;
		}
		if (this.FillType == TextAlign.Gradient)
		{
			return this.Paths.IsEqual(other.Paths);
		}
		if (this.FillType == TextAlign.Pattern)
		{
			if (this.Hatch.HatchStyle != other.Hatch.HatchStyle)
			{
				return false;
			}
			Color backgroundColor = this.Hatch.BackgroundColor;
			Color otherBackgroundColor = other.Hatch.BackgroundColor;
			// Channels are compared one by one, so two colors with equal ARGB values match even if
			// one is a named color and the other is not.
			if (backgroundColor.A != otherBackgroundColor.A || backgroundColor.R != otherBackgroundColor.R || backgroundColor.G != otherBackgroundColor.G || backgroundColor.B != otherBackgroundColor.B)
			{
				return false;
			}
			Color foregroundColor = this.Hatch.ForegroundColor;
			Color otherForegroundColor = other.Hatch.ForegroundColor;
			if (foregroundColor.A != otherForegroundColor.A || foregroundColor.R != otherForegroundColor.R || foregroundColor.G != otherForegroundColor.G)
			{
				return false;
			}
			return foregroundColor.B == otherForegroundColor.B;
		}
		if (this.FillType == TextAlign.Texture)
		{
			return this.Textures.IsEqual(other.Textures);
		}
		return false;
	}

	public void Dispose()
	{
		this.Dispose(true);
		GC.SuppressFinalize(this);
	}

	protected virtual void Dispose(bool disposing)
	{
		// The flag makes repeated Dispose calls, or a finalizer run after Dispose, do nothing.
		if (this.disposed)
		{
			return;
		}
		// The texture and the hatch brush are freed; the finalizer path skips managed cleanup.
		if (disposing && this.textureStyle != null)
		{
			this.textureStyle.Dispose();
		}
		if (disposing && this.hatchBrush != null)
		{
			this.hatchBrush.Dispose();
		}
		this.disposed = true;
	}
}

/*
 * Holds the fill settings for a ChartData host: a base color, an accent color, a mode, an invert
 * flag, and a HatchFill built from this swatch, which both GetBrushFactory and BrushSource return.
 * In mode avvj both color getters report Color.Empty. SameAs compares swatches in one of two ways.
 * If either swatch is in one of the modes IsSolid accepts, it draws each swatch and compares the
 * two images. Otherwise it compares the mode and both colors.
 */
using System;
using System.Drawing;

internal class ColorSwatch : FillContext
{
	private ChartData host;

	private Color accentColor;

	private HatchFill hatchFill;

	private Color baseColor;

	private FillMode3 mode;

	private bool invert;

	internal bool useDefault;

	private bool disposed;

	internal ColorSwatch(ChartData host)
	{
		this.host = host;
		baseColor = Color.White;
		accentColor = Color.White;
		invert = false;
		// SetInvert clears this flag.
		useDefault = true;
		mode = FillMode3.avvi;
		// The HatchFill receives this swatch only after every field above is set.
		hatchFill = new HatchFill(this);
	}

	internal ChartData Host()
	{
		return host;
	}

	public bool GetInvert()
	{
		return invert;
	}

	public void SetInvert(bool value)
	{
		invert = value;
		useDefault = false;
	}

	public Color GetAccentColor()
	{
		// In mode avvj the stored accent color is kept but hidden. SetAccentColor still stores a
		// value, and it reappears when the mode changes.
		if (mode == FillMode3.avvj)
		{
			return Color.Empty;
		}
		return accentColor;
	}

	public void SetAccentColor(Color value)
	{
		accentColor = value;
	}

	internal HatchFill GetBrushFactory()
	{
		return hatchFill;
	}

	public IHatchBrush BrushSource()
	{
		return hatchFill;
	}

	public Color GetBaseColor()
	{
		if (mode == FillMode3.avvj)
		{
			return Color.Empty;
		}
		return baseColor;
	}

	public void SetBaseColor(Color value)
	{
		baseColor = value;
	}

	internal void ApplyColor(Color color)
	{
		// The color is applied only in mode avvi, the mode a new swatch starts in. In any other
		// mode the call does nothing.
		if (mode == FillMode3.avvi)
		{
			SetBaseColor(color);
		}
	}

	internal bool IsSolid()
	{
		if (mode == FillMode3.avvg || mode == FillMode3.avvk || mode == FillMode3.avvl)
		{
			return true;
		}
		return false;
	}

	internal bool IsOpaque()
	{
		// IsSolid modes give false and mode avvj gives true. Otherwise the raw base color's alpha
		// decides: 255 gives false and 200 gives true.
		if (IsSolid())
		{
			return false;
		}
		if (mode == FillMode3.avvj)
		{
			return true;
		}
		if (baseColor.A > 250)
		{
			return false;
		}
		return true;
	}

	public FillMode3 GetMode()
	{
		return mode;
	}

	public void SetMode(FillMode3 value)
	{
		mode = value;
	}

	public bool SameAs(ColorSwatch other)
	{
		if (IsSolid() || other.IsSolid())
		{
			// If only one swatch is solid they differ; if both are, their rendered 100x100 fills
			// are compared.
			if (IsSolid() != other.IsSolid())
			{
				return false;
			}
			Bitmap bitmap = new Bitmap(100, 100);
			Graphics graphics = Graphics.FromImage(bitmap);
			RectangleF rectangle = new RectangleF(0f, 0f, 100f, 100f);
			Brush brush = GetBrushFactory().__n5feceb66ffc86f38d952786c(rectangle);
			try
			{
				graphics.FillRectangle(brush, rectangle);
			}
			finally
			{
				if (brush != null)
				{
					brush.Dispose();
				}
			}
			Bitmap bitmap2 = new Bitmap(100, 100);
			Graphics graphics2 = Graphics.FromImage(bitmap2);
			Brush brush2 = other.GetBrushFactory().__n5feceb66ffc86f38d952786c(rectangle);
			try
			{
				graphics2.FillRectangle(brush2, rectangle);
			}
			finally
			{
				if (brush2 != null)
				{
					brush2.Dispose();
				}
			}
			ImageComparer comparer = new ImageComparer();
			bool matches = comparer.BitmapsMatch(bitmap, bitmap2);
			graphics.Dispose();
			graphics2.Dispose();
			bitmap.Dispose();
			bitmap2.Dispose();
			return matches;
		}
		// Non-solid swatches compare through the getters, so in mode avvj both colors compare as
		// Color.Empty.
		if (GetMode() != other.GetMode())
		{
			return false;
		}
		if (!GetAccentColor().Equals(other.GetAccentColor()))
		{
			return false;
		}
		return GetBaseColor().Equals(other.GetBaseColor());
	}

	~ColorSwatch()
	{
		Dispose9(false);
	}

	public void Dispose()
	{
		Dispose9(true);
		GC.SuppressFinalize(this);
	}

	protected virtual void Dispose9(bool disposing)
	{
		if (!disposed)
		{
			// On the finalizer path (disposing false) the HatchFill is left alone. Later calls do
			// nothing once disposed is set.
			if (disposing && hatchFill != null)
			{
				hatchFill.Dispose();
			}
			disposed = true;
		}
	}
}

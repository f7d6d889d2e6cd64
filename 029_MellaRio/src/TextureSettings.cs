/*
 * Keeps the settings for a picture fill, clamps each numeric setting to a fixed range as it is
 * stored, compares two setting sets with SameAs, and turns an image into a TextureBrush sized to
 * given bounds. Which settings count in SameAs and in CreateBrush depends first on tiled and then
 * on fit: tiled fills use the shift, softness, sharpness, mode and alignment values, while
 * non-tiled fills use the fit together with the angle, skew and shear values or the scale.
 */
using System.Drawing;
using System.Drawing.Drawing2D;

internal class TextureSettings
{
	public TextureSettings()
	{
		// The defaults put a new instance on the non-tiled Stretch path of CreateBrush, with scale
		// 1.
		this.slot = 0;
		this.tiled = false;
		this.mode = ShapeKind4.ObjectBoundingBox;
		this.alignment = BorderResult.None;
		this.fit = FitMode.Stretch;
		this.scale = 1.0;
	}

	public Image GetTexture()
	{
		return this.texture;
	}

	public void SetTexture(Image value)
	{
		this.texture = value;
	}

	public int GetSlot()
	{
		return this.slot;
	}

	public void SetSlot(int value)
	{
		this.slot = value;
	}

	public bool GetTiled()
	{
		return this.tiled;
	}

	public void SetTiled(bool value)
	{
		this.tiled = value;
	}

	public double GetShiftX()
	{
		return this.shiftX;
	}

	public void SetShiftX(double value)
	{
		// Values outside ±2112 are pinned to the nearer limit, e.g. 3000 is stored as 2112.
		this.shiftX = this.Clamp(value, -2112.0, 2112.0);
	}

	public double GetShiftY()
	{
		return this.shiftY;
	}

	public void SetShiftY(double value)
	{
		this.shiftY = this.Clamp(value, -2112.0, 2112.0);
	}

	public double GetSoftness()
	{
		return this.softness;
	}

	public void SetSoftness(double value)
	{
		this.softness = this.Clamp(value, 0.0, 100.0);
	}

	public double GetSharpness()
	{
		return this.sharpness;
	}

	public void SetSharpness(double value)
	{
		this.sharpness = this.Clamp(value, 0.0, 100.0);
	}

	public ShapeKind4 GetMode()
	{
		return this.mode;
	}

	public void SetMode(ShapeKind4 value)
	{
		this.mode = value;
	}

	public BorderResult GetAlignment()
	{
		return this.alignment;
	}

	public void SetAlignment(BorderResult value)
	{
		this.alignment = value;
	}

	public FitMode GetFit()
	{
		return this.fit;
	}

	public void SetFit(FitMode value)
	{
		this.fit = value;
	}

	public double GetAngle()
	{
		return this.angle;
	}

	public void SetAngle(double value)
	{
		this.angle = this.Clamp(value, -100.0, 100.0);
	}

	public double GetSkewX()
	{
		return this.skewX;
	}

	public void SetSkewX(double value)
	{
		this.skewX = this.Clamp(value, -100.0, 100.0);
	}

	public double GetSkewY()
	{
		return this.skewY;
	}

	public void SetSkewY(double value)
	{
		this.skewY = this.Clamp(value, -100.0, 100.0);
	}

	public double GetShear()
	{
		return this.shear;
	}

	public void SetShear(double value)
	{
		this.shear = this.Clamp(value, -100.0, 100.0);
	}

	/// <summary>
	/// Returns the nearer limit for out-of-range input; NaN fails both comparisons and is returned
	/// unchanged.
	/// </summary>
	private double Clamp(double value, double min, double max)
	{
		if (value < min)
		{
			return min;
		}
		if (value > max)
		{
			return max;
		}
		return value;
	}

	public double GetScale()
	{
		return this.scale;
	}

	/// <summary>
	/// Negative values become 0 and anything above one billion is capped there.
	/// </summary>
	public void SetScale(double value)
	{
		if (value < 0.0)
		{
			this.scale = 0.0;
		}
		else if (value > 1000000000.0)
		{
			this.scale = 1000000000.0;
		}
		else
		{
			this.scale = value;
		}
	}

	public bool SameAs(TextureSettings other)
	{
		if (other == null)
		{
			return false;
		}
		// Textures are compared by pixel size only, and only when both sides have one; a null
		// texture on either side skips this test.
		if (this.texture != null && other.texture != null && this.texture.Size != other.texture.Size)
		{
			return false;
		}
		if (this.slot != other.GetSlot())
		{
			return false;
		}
		if (this.tiled != other.GetTiled())
		{
			return false;
		}
		// For tiled settings only these six values decide equality; fit, angle, skew, shear and
		// scale are ignored.
		if (this.tiled)
		{
			if (this.shiftX != other.GetShiftX())
			{
				return false;
			}
			if (this.softness != other.GetSoftness())
			{
				return false;
			}
			if (this.shiftY != other.GetShiftY())
			{
				return false;
			}
			if (this.sharpness != other.GetSharpness())
			{
				return false;
			}
			if (this.GetMode() != other.GetMode())
			{
				return false;
			}
			return this.GetAlignment() == other.GetAlignment();
		}
		if (this.GetFit() != other.GetFit())
		{
			return false;
		}
		if (this.GetFit() == FitMode.Stretch)
		{
			if (this.GetAngle() != other.GetAngle())
			{
				return false;
			}
			if (this.skewX != other.skewX)
			{
				return false;
			}
			if (this.GetSkewY() != other.GetSkewY())
			{
				return false;
			}
			return this.GetShear() == other.GetShear();
		}
		// Fits other than Stretch and Scale, such as FitWidth, count as equal once the fit itself
		// matches.
		if (this.GetFit() != FitMode.Scale)
		{
			return true;
		}
		return this.GetScale() == other.GetScale();
	}

	/// <summary>
	/// Builds a brush for the picture within bounds; a tiled picture gets a plain repeating brush
	/// and a non-tiled one goes through the fit modes.
	/// </summary>
	internal Brush CreateBrush(Image image, RectangleF bounds)
	{
		// A tiled fill ignores bounds and fit and repeats the image at its own size.
		if (this.tiled)
		{
			TextureBrush result = new TextureBrush(image, WrapMode.Tile);
			return result;
		}
		if (this.fit == FitMode.Stretch)
		{
			// The whole image is squeezed into the truncated bounds size, e.g. a 50 by 20 image
			// drawn into 200 by 100 bounds is stretched four times wide and five times tall.
			Bitmap bitmap = new Bitmap((int)bounds.Width, (int)bounds.Height);
			Graphics graphics = Graphics.FromImage(bitmap);
			RectangleF destRect = new RectangleF(0f, 0f, (float)bitmap.Width, (float)bitmap.Height);
			RectangleF srcRect = new RectangleF(0f, 0f, (float)image.Width, (float)image.Height);
			graphics.DrawImage(image, destRect, srcRect, GraphicsUnit.Pixel);
			graphics.Dispose();
			TextureBrush result = new TextureBrush(bitmap);
			bitmap.Dispose();
			return result;
		}
		if (this.fit == FitMode.FitWidth)
		{
			// The height keeps the image's aspect ratio at the bounds width, e.g. a 100 by 50
			// image in 200-wide bounds gives a 200 by 100 bitmap.
			Bitmap bitmap = new Bitmap((int)bounds.Width, (int)(image.Height * bounds.Width / image.Width));
			Graphics graphics = Graphics.FromImage(bitmap);
			RectangleF destRect = new RectangleF(0f, 0f, (float)bitmap.Width, (float)bitmap.Height);
			RectangleF srcRect = new RectangleF(0f, 0f, (float)image.Width, (float)image.Height);
			graphics.DrawImage(image, destRect, srcRect, GraphicsUnit.Pixel);
			graphics.Dispose();
			// The shift places a whole tile flush with the bottom of bounds: with bounds height
			// 250 and a 100-high tile the remainder is 50, so tiles start at Y-50 and the last row
			// ends at Y+250.
			int num2 = (int)bounds.Height % bitmap.Height;
			TextureBrush textureBrush = new TextureBrush(bitmap);
			Matrix matrix = new Matrix();
			matrix.Translate(bounds.X, bounds.Y - (bitmap.Height - num2));
			textureBrush.Transform = matrix;
			matrix.Dispose();
			bitmap.Dispose();
			return textureBrush;
		}
		// Every fit other than Stretch and FitWidth lands here; the height is further divided by
		// scale while the width still matches bounds, e.g. a 100 by 50 image, 200-wide bounds and
		// scale 2 give a 200 by 50 bitmap.
		Bitmap bitmap2 = new Bitmap((int)bounds.Width, (int)(image.Height * bounds.Width / image.Width / this.scale));
		Graphics graphics2 = Graphics.FromImage(bitmap2);
		RectangleF destRect2 = new RectangleF(0f, 0f, (float)bitmap2.Width, (float)bitmap2.Height);
		RectangleF srcRect2 = new RectangleF(0f, 0f, (float)image.Width, (float)image.Height);
		graphics2.DrawImage(image, destRect2, srcRect2, GraphicsUnit.Pixel);
		graphics2.Dispose();
		// The same bottom alignment as in FitWidth, worked out from the scaled tile height.
		int num3 = (int)bounds.Height % bitmap2.Height;
		TextureBrush textureBrush2 = new TextureBrush(bitmap2);
		Matrix matrix2 = new Matrix();
		matrix2.Translate(bounds.X, bounds.Y - (bitmap2.Height - num3));
		textureBrush2.Transform = matrix2;
		matrix2.Dispose();
		bitmap2.Dispose();
		return textureBrush2;
	}

	private Image texture;

	private int slot;

	private bool tiled;

	private double shiftX;

	private double shiftY;

	private double softness;

	private double sharpness;

	private ShapeKind4 mode;

	private BorderResult alignment;

	private FitMode fit;

	private double angle;

	private double skewX;

	private double skewY;

	private double shear;

	private double scale;
}

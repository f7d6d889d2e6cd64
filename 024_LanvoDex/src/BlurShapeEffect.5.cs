/*
 * Blurs shapes by rendering them to a PNG through the blur parameters and replacing them with a
 * single image centred on their original bounds. An effect mode of 0, or bounds of zero width or
 * height, returns the input unchanged. The accessors read and write the same parameter object,
 * whose grow flag is cleared at construction.
 */
using System;
using System.Linq;
internal class BlurShapeEffect : ShapeEffectBase
{
	private EffectParameters effectParameters;

	internal BlurShapeEffect(ShapeModel shape)
		: this(shape, LanvoDex.General.Paper.Drawing.Rendering.Ps.PsUnits.Emu)
	{
	}

	internal BlurShapeEffect(ShapeModel shape, LanvoDex.General.Paper.Drawing.Rendering.Ps.PsUnits units)
		: base(shape, units)
	{
		effectParameters = new EffectParameters(shape.GetEffectContext());
		effectParameters.SetGrow(false);
	}

	public override BandSet ApplyEffect(BandSet shapes)
	{
		if ((int)Renderer.GetSettings().GetEffectMode() == 0)
		{
			return shapes;
		}
		return CreateBlurredImage(shapes);
	}

	private BandSet CreateBlurredImage(BandSet shapes)
	{
		System.Drawing.RectangleF rectangleF = GetBoundsProvider().GetBounds(shapes);
		if (AngleConverter.IsZero(rectangleF.Width))
		{
			return shapes;
		}
		if (AngleConverter.IsZero(rectangleF.Height))
		{
			return shapes;
		}
		byte[] array;
		ShapeStream shapeStream = new ShapeStream(RenderShapes(shapes));
		// The shape stream is disposed even if rendering or encoding throws.
		try
		{
			PngEncoder pngEncoder = new PngEncoder(shapeStream);
			effectParameters.Render(pngEncoder, LanvoDex.General.Paper.Base.FileFormat.Png, null);
			array = pngEncoder.ToArray();
		}
		finally
		{
			if (shapeStream != null)
			{
				((IDisposable)shapeStream).Dispose();
			}
		}
		ImageData2 imageData = BitmapFactory.FromBytes(array);
		// The image's pixel size is divided by the resolution scale to compare it with the shape
		// bounds.
		System.Drawing.SizeF sizeF = new System.Drawing.SizeF((float)imageData.GetWidth() / GetResolutionScale(), (float)imageData.GetHeight() / GetResolutionScale());
		// The blurred image can be larger than the bounds, so it is offset by half the difference.
		// For example, bounds at x 100 with width 50 and an image width of 70 place the image at x
		// 90.
		float x = rectangleF.X - (sizeF.Width - rectangleF.Width) / 2f;
		float y = rectangleF.Y - (sizeF.Height - rectangleF.Height) / 2f;
		BandSet result = new BandSet();
		result.Add(new ImageData(new System.Drawing.PointF(x, y), sizeF, array));
		return result;
	}

	public override bool CanApplyEffect()
	{
		return true;
	}

	public override LanvoDex.General.Paper.Drawing.Rendering.Dml.ShapeEffects.DmlShapeEffectType EffectType()
	{
		return LanvoDex.General.Paper.Drawing.Rendering.Dml.ShapeEffects.DmlShapeEffectType.Blur;
	}

	internal bool GetEnabled()
	{
		return effectParameters.IsEnabled();
	}

	internal void SetEnabled(bool value)
	{
		effectParameters.SetEnabled(value);
	}

	internal double GetBlurRadius()
	{
		return effectParameters.GetRadius();
	}

	internal void SetBlurRadius(double value)
	{
		effectParameters.SetRadius(value);
	}

	internal Color2 GetColor()
	{
		return effectParameters.GetColor();
	}

	internal void SetColor(Color2 value)
	{
		effectParameters.SetColor(value);
	}
}

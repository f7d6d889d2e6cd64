/*
 * Base for shape effects that rasterize a shape. It holds the context and unit setting, and gives
 * subclasses a helper that draws a sprᲬ to a PNG byte array sized to the shape's bounds.
 * ApplyEffect and IsApplicable default to null and false, so a subclass must override them to take
 * part.
 */
using LanvoDex.General.Paper.Drawing.Rendering.Dml.ShapeEffects;
using LanvoDex.General.Paper.Drawing.Rendering.Ps;
using System;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.IO;
using System.Runtime.CompilerServices;

internal abstract class RasterShapeEffect : sprὨ
{
	protected readonly apk context;

	protected readonly PsUnits units;

	private sprᴋ boundsCalculator;

	[SpecialName]
	public abstract DmlShapeEffectType GetEffectType();

	internal RasterShapeEffect(apk A_0, PsUnits A_1)
	{
		this.context = A_0;
		this.units = A_1;
	}

	public virtual sprᲬ ApplyEffect(sprᲬ shape)
	{
		return null;
	}

	[SpecialName]
	public virtual bool IsApplicable()
	{
		return false;
	}

	/// <summary>
	/// Forwards to IsApplicable so that an override is seen through the interface.
	/// </summary>
	bool sprὨ.ᜀ()
	{
		return this.IsApplicable();
	}

	protected byte[] RenderToPng(sprᲬ shape)
	{
		// Uses 96 dpi and ajf.BestQuality.
		return this.RenderToPng(shape, 96f, ajf.BestQuality);
	}

	protected byte[] RenderToPng(sprᲬ shape, float dpi, ajf quality)
	{
		// Wraps shape in a new sprᲬ with its own bap transform. Scaling by GetUnitScale comes
		// first, and bounds are then measured in the scaled space. The translate by -X and -Y,
		// appended afterwards, moves the top-left corner to the bitmap origin.
		sprᲬ scaledShape = new sprᲬ();
		scaledShape.ᜁ(shape);
		scaledShape.ᜀ(new bap());
		scaledShape.ᜀ().ᜁ(GetUnitScale(), GetUnitScale(), MatrixOrder.Append);
		RectangleF bounds = GetBoundsCalculator().ᜁ(scaledShape);
		// Pixel width and height are derived from the bounds and the dpi via sprὂ.ᜆ.
		int width = sprὂ.ᜆ((double)bounds.Width, (double)dpi);
		int height = sprὂ.ᜆ((double)bounds.Height, (double)dpi);
		scaledShape.ᜀ().ᜀ(-bounds.X, -bounds.Y, MatrixOrder.Append);
		bao bitmap = new bao(width, height, dpi, dpi);
		try
		{
			ana graphics = new ana(bitmap);
			try
			{
				graphics.ᜀ(quality, 0f, 0f, bitmap.ᜃ(), bitmap.ᜍ());
				new sprᣥ().ᜀ(scaledShape, graphics.ᜆ());
			}
			finally
			{
				((IDisposable)graphics)?.Dispose();
			}
			// The graphics object is disposed before encoding, and the bitmap is disposed last,
			// after the bytes are read from the stream.
			MemoryStream memoryStream = new MemoryStream();
			try
			{
				bitmap.ᜀ(memoryStream, LanvoDex.General.Paper.Base.FileFormat.Png);
				return akp.ᜀ(memoryStream);
			}
			finally
			{
				((IDisposable)memoryStream)?.Dispose();
			}
		}
		finally
		{
			((IDisposable)bitmap)?.Dispose();
		}
	}

	[SpecialName]
	protected float GetUnitScale()
	{
		// The scale is the reciprocal of the units value, for example 0.05 for a value of 20. A
		// value of 0 gives float infinity rather than an exception.
		return 1f / (float)units;
	}

	[SpecialName]
	protected sprᴋ GetBoundsCalculator()
	{
		// Created on first use and reused for every later render by this instance.
		if (boundsCalculator == null)
		{
			boundsCalculator = new sprᴋ();
		}
		return boundsCalculator;
	}
}

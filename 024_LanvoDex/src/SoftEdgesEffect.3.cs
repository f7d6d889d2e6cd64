/*
 * Turns a shape into a single soft-edged image. The shape is drawn at 200, and a mask is drawn
 * from the shape adjusted by the radius and then blurred. Each pixel's ᜁ component is then lowered
 * to the mask's wherever the mask's is smaller. The result is PNG-encoded and placed at the
 * rectangle that ᜑ().ᜁ(shape) returns. The radius, held in qgt, sets both the shape adjustment and
 * the blur size.
 */
using System;
using System.Drawing;
using LanvoDex.General.Paper.Drawing.Rendering.Dml.ShapeEffects;
using LanvoDex.General.Paper.Drawing.Rendering.Ps;

internal partial class SoftEdgesEffect : sprᷠ
{
	internal SoftEdgesEffect(sprᴄ definition)
		: this(definition, PsUnits.Emu)
	{
	}

	internal SoftEdgesEffect(sprᴄ definition, PsUnits units)
		: base(definition, units)
	{
	}

	public override bkn ᜀ(bkn shape)
	{
		// The shape and the mask come from the same drawing helper but at different resolutions,
		// so ApplyMask first redraws the mask at the image's size.
		byte[] shapeData = ᜀ(shape, 200f, Bounds.ទ);
		byte[] maskData = RenderSoftMask(shape);
		byte[] imageData = ApplyMask(shapeData, maskData);
		RectangleF rectangleF = ᜑ().ᜁ(shape);
		bgm image = new bgm(rectangleF.Location, rectangleF.Size, imageData);
		bkn result = new bkn();
		result.ᜁ(image);
		return result;
	}

	private byte[] RenderSoftMask(bkn shape)
	{
		// A nonzero ifh setting draws the mask at the full 96; otherwise it is drawn at 48, which
		// also halves the blur radius.
		if (ifh.ᜃ().ᜀ() != 0)
		{
			return RenderSoftMask(shape, 96f);
		}
		return RenderSoftMask(shape, 48f);
	}

	private byte[] RenderSoftMask(bkn shape, float resolution)
	{
		bkn scaledShape = ack.ᜀ(shape, (float)GetRadius());
		// Worked example: radius 10 at 48 gives a scale of 0.5, so 5 is passed to bri.ᜈ.
		double scale = resolution / 96f;
		int blurRadius = (int)bri.ᜈ((int)(GetRadius() * scale));
		// If the scaled blur would be 2 or less, the mask is redrawn at 96 with the unscaled
		// radius, unless the resolution already is 96.
		if (blurRadius <= 2 && !MathHelper.ᜀ(resolution, 96.0))
		{
			resolution = 96f;
			blurRadius = (int)bri.ᜈ((int)GetRadius());
		}
		byte[] maskData = ᜀ(scaledShape, resolution, Bounds.oql);
		using (bps mask = new bps(maskData))
		{
			ru background = new ru(Bounds.oql, 0);
			mask.ᜀ(background);
			// The blurred bytes are read through ᜄ() before the using block disposes the mask.
			aih blur = new aih(mask);
			blur.ᜀ(blurRadius, false, true);
			return blur.ᜄ();
		}
	}

	private static byte[] ApplyMask(byte[] imageData, byte[] maskData)
	{
		using (bps image = new bps(imageData))
		{
			// alpha has the image's size, so the mask drawn into it lines up pixel for pixel with
			// the image in the loop below.
			using (bps alpha = new bps(image.ᜃ(), image.ᜍ()))
			{
				using (bps mask = new bps(maskData))
				{
					Rectangle destRect = new Rectangle(0, 0, mask.ᜃ(), mask.ᜍ());
					Rectangle srcRect = new Rectangle(0, 0, alpha.ᜃ(), alpha.ᜍ());
					mask.ᜀ(destRect, alpha, srcRect);
				}
				for (int x = 0; x < image.ᜃ(); x++)
				{
					for (int y = 0; y < image.ᜍ(); y++)
					{
						Bounds pixel = new Bounds(image.ᜀ(x, y));
						Bounds alphaPixel = new Bounds(alpha.ᜀ(x, y));
						// The mask can only lower a pixel's ᜁ component and never raise it. For
						// example, an image value of 200 and a mask value of 80 give 80.
						Bounds merged = new Bounds(Math.Min(alphaPixel.ᜁ(), pixel.ᜁ()), pixel);
						image.ᜀ(x, y, merged);
					}
				}
			}
			using (System.IO.MemoryStream memoryStream = new System.IO.MemoryStream())
			{
				image.ᜀ(memoryStream, LanvoDex.General.Paper.Base.FileFormat.Png);
				return sprḫ.ᜀ(memoryStream);
			}
		}
	}

	public override bool ᜂ()
	{
		return true;
	}

	public override DmlShapeEffectType ᜌ()
	{
		return DmlShapeEffectType.SoftEdges;
	}

	/// <summary>
	/// Both mask steps read the radius when ᜀ runs, so a SetRadius call takes effect on the next
	/// render.
	/// </summary>
	internal double GetRadius()
	{
		return qgt;
	}

	internal void SetRadius(double radius)
	{
		qgt = radius;
	}
}

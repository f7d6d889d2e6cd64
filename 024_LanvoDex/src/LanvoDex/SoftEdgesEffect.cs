/*
 * Soft-edges shape effect. ᜀ renders the shape at 200 with ArgbColor.ទ and renders a blurred mask
 * of the shape grown by Radius. ApplyMask combines the two pixel by pixel, and the PNG bytes are
 * wrapped in an sprὌ placed at the rectangle from base.ᜑ().ᜁ(A_0).
 */
using System;
using LanvoDex.General.Paper.Drawing.Rendering.Ps;
using LanvoDex.General.Paper.Drawing;
using LanvoDex.General.Paper.Base;
using LanvoDex.General.Paper;
using LanvoDex.General.Paper.Drawing.Rendering.Dml.ShapeEffects;
using LanvoDex.General.Paper.Drawing.Rendering.Dml;
using System.Drawing;
using System.IO;
namespace LanvoDex
{
	internal class SoftEdgesEffect : sprᷟ
	{
		private double radius;

		/// <summary>
		/// The unit defaults to PsUnits.Emu.
		/// </summary>
		internal SoftEdgesEffect(sprᴃ A_0) : this(A_0, LanvoDex.General.Paper.Drawing.Rendering.Ps.PsUnits.Emu)
		{
		}

		internal SoftEdgesEffect(sprᴃ A_0, LanvoDex.General.Paper.Drawing.Rendering.Ps.PsUnits A_1) : base(A_0, A_1)
		{
		}

		public override bkp ᜀ(bkp A_0)
		{
			byte[] data = this.ᜀ(A_0, 200f, ArgbColor.ទ);
			byte[] mask = this.RenderMask(A_0);
			byte[] data2 = SoftEdgesEffect.ApplyMask(data, mask);
			System.Drawing.RectangleF rectangleF = base.ᜑ().ᜁ(A_0);
			sprὌ value = new sprὌ(rectangleF.Location, rectangleF.Size, data2);
			bkp result = new bkp();
			result.ᜁ(value);
			return result;
		}

		private byte[] RenderMask(bkp A_0)
		{
			// The mask resolution is 96 when idn.ᜃ().ᜀ() is nonzero and 48 otherwise. ApplyMask
			// later stretches the mask to the image size either way.
			if (idn.ᜃ().ᜀ() != 0)
			{
				return this.RenderBlurredShape(A_0, 96f);
			}
			return this.RenderBlurredShape(A_0, 48f);
		}

		private byte[] RenderBlurredShape(bkp A_0, float A_1)
		{
			bkp expanded = sprᤀ.ᜀ(A_0, (float)this.Radius);
			// The blur size is Radius scaled by A_1/96; for example, Radius 10 at 48 gives (int)5
			// before brl.ᜈ.
			double scale = A_1 / 96f;
			int blurSize = (int)brl.ᜈ((int)(this.Radius * scale));
			// If brl.ᜈ yields at most 2 and AngleHelper.ᜀ does not report A_1 equal to 96, the
			// render switches to 96 with the unscaled Radius.
			if (blurSize <= 2 && !AngleHelper.ᜀ((double)A_1, 96.0))
			{
				A_1 = 96f;
				blurSize = (int)brl.ᜈ((int)this.Radius);
			}
			byte[] b = this.ᜀ(expanded, A_1, ArgbColor.oos);
			using (bpz image = new bpz(b))
			{
				ru fill = new ru(ArgbColor.oos, 0);
				image.ᜀ(fill);
				aio blur = new aio(image);
				blur.ᜀ(blurSize, false, true);
				return blur.ᜄ();
			}
		}

		private static byte[] ApplyMask(byte[] A_0, byte[] A_1)
		{
			using (bpz image = new bpz(A_0))
			{
				using (bpz mask = new bpz(image.ᜃ(), image.ᜍ()))
				{
					using (bpz maskSource = new bpz(A_1))
					{
						System.Drawing.Rectangle sourceRect = new System.Drawing.Rectangle(0, 0, maskSource.ᜃ(), maskSource.ᜍ());
						System.Drawing.Rectangle destRect = new System.Drawing.Rectangle(0, 0, mask.ᜃ(), mask.ᜍ());
						// Draws the full mask source onto the full image-sized mask, so both
						// bitmaps share dimensions and the loop can index them with the same i and
						// j.
						maskSource.ᜀ(sourceRect, mask, destRect);
					}
					int i = 0;
					while (i < image.ᜃ())
					{
						int j = 0;
						while (j < image.ᜍ())
						{
							ArgbColor pixel = new ArgbColor(image.ᜀ(i, j));
							ArgbColor maskPixel = new ArgbColor(mask.ᜀ(i, j));
							// Each pixel's ᜁ() becomes the smaller of its own value and the
							// mask's, and the rest comes from the original pixel.
							ArgbColor result = new ArgbColor(Math.Min(maskPixel.ᜁ(), pixel.ᜁ()), pixel);
							image.ᜀ(i, j, result);
							j++;
						}
						i++;
					}
				}
				using (MemoryStream memoryStream = new MemoryStream())
				{
					// The combined image is saved as PNG into memory and returned as bytes through
					// sprḪ.ᜀ.
					image.ᜀ(memoryStream, FileFormat.Png);
					return sprḪ.ᜀ(memoryStream);
				}
			}
		}

		public override bool ᜂ
		{
			get
			{
				return true;
			}
		}

		public override DmlShapeEffectType ᜌ
		{
			get
			{
				return DmlShapeEffectType.SoftEdges;
			}
		}

		internal double Radius
		{
			get
			{
				return this.radius;
			}
			set
			{
				this.radius = value;
			}
		}
	}
}

/*
 * Rasterizes a shape group through an effect renderer and replaces it with one positioned image.
 * It reports itself as a blur effect that needs rasterization. The enabled flag, blur radius and
 * offset pass straight through to the renderer. Both constructors create that renderer from the
 * definition's source with smoothing off.
 */
using System;
using System.Drawing;
using LanvoDex.General.Paper.Base;
using FileFormat = LanvoDex.General.Paper.Base.FileFormat;
using LanvoDex.General.Paper.Drawing.Rendering.Ps;

internal partial class ShadowBuilder : ShapeEffect
	{
		/// <summary>
		/// Defaults the units to EMU.
		/// </summary>
		internal ShadowBuilder(EffectDefinition A_0) : this(A_0, PsUnits.Emu)
		{
		}

		internal ShadowBuilder(EffectDefinition A_0, PsUnits A_1) : base(A_0, A_1)
		{
			renderer = new EffectRenderer(A_0.GetSource());
			renderer.SetSmoothing(false);
		}

		public override ShapeGroup2 ApplyEffect(ShapeGroup2 A_0)
		{
            // An effect mode of zero returns the input group unchanged and skips rasterization.
            if ((int)RenderSettings.GetCurrent().GetEffectMode() == 0)
            {
                return A_0;
            }
			return RenderBlur(A_0);
		}

		private ShapeGroup2 RenderBlur(ShapeGroup2 A_0)
		{
			RectangleF rectangleF = this.GetBoundsCalculator().GetBounds(A_0);
			// A group with zero width or zero height is returned unchanged, since there is nothing
			// to rasterize.
			if (!MathUtil.IsZero(rectangleF.Width) && !MathUtil.IsZero(rectangleF.Height))
			{
				// The bitmap is disposed in the finally block once the PNG bytes have been copied
				// out.
				Bitmap2 bitmap = new Bitmap2(CreateImageSource(A_0));
				byte[] array;
				try
				{
					ImageOutputStream stream = new ImageOutputStream(bitmap);
					this.renderer.Render(stream, FileFormat.Png, null);
					array = stream.ToArray();
				}
				finally
				{
					if (bitmap != null)
					{
						((IDisposable)bitmap).Dispose();
					}
				}
				PageMetrics image = ImageDecoder.Decode(array);
				// The decoded image size in inches, divided by the scale, gives the drawing size.
				SizeF sizeF = new SizeF((float)image.WidthInches() / GetScale(), (float)image.HeightInches() / GetScale());
				// The image is centred on the original bounds: with X 10, width 40 and an image
				// width of 60, X becomes 0, so the extra size spreads equally on both sides.
				float num = rectangleF.X - (sizeF.Width - rectangleF.Width) / 2f;
				float num2 = rectangleF.Y - (sizeF.Height - rectangleF.Height) / 2f;
				ShapeGroup2 block = new ShapeGroup2();
				block.Add(new ImageElement(new PointF(num, num2), sizeF, array));
				return block;
			}
			return A_0;
		}

		public override bool RequiresRasterization()
		{
			return true;
		}

		public override DmlShapeEffectType EffectType()
		{
			return DmlShapeEffectType.Blur;
		}

		internal bool IsEnabled()
		{
			return this.renderer.IsEnabled();
		}

		internal void SetEnabled(bool A_0)
		{
			this.renderer.SetEnabled(A_0);
		}

		internal double GetBlurRadius()
		{
			return this.renderer.GetBlurRadius();
		}

		internal void SetBlurRadius(double A_0)
		{
			this.renderer.SetBlurRadius(A_0);
		}

		internal ColorValue2 GetOffset()
		{
			return this.renderer.GetOffset();
		}

		internal void SetOffset(ColorValue2 A_0)
		{
			this.renderer.SetOffset(A_0);
		}
	}

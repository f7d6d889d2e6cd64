/*
 * Blur shape effect that renders a layout element to PNG and runs the stored blur settings over
 * that bitmap with an ImageEditor. The original element is then replaced by one positioned image.
 * Apply2 skips all of this when the model's effect mode is 0, and ApplyBlur returns the element
 * unchanged when its bounds have zero width or height. The enabled, scale and offset accessors
 * read and write the same blurValues object whose Apply does the blurring.
 */
using LanvoDex.General.Paper.Base;
using LanvoDex.General.Paper.Drawing.Rendering.Dml.ShapeEffects;
using LanvoDex.General.Paper.Drawing.Rendering.Ps;
using System;
using System.Drawing;

internal partial class BlurEffect : ShapeImageRenderer, IShapeEffect
{
    internal BlurEffect(ActionContext context)
        : this(context, PsUnits.Emu)
    {
    }

    internal BlurEffect(ActionContext context, PsUnits units)
        : base(context, units)
    {
        this.blurValues = new ActionWithValues(context.GetSettings());
        // The values start as unmodified, so setting them up in the constructor does not count as
        // a change.
        this.blurValues.SetModified(false);
    }

    public override LayoutElement2 Apply2(LayoutElement2 element)
    {
        if ((int)this.model.GetEffectOptions().GetMode() == 0)
        {
            return element;
        }
        return this.ApplyBlur(element);
    }

    private LayoutElement2 ApplyBlur(LayoutElement2 element)
    {
        RectangleF bounds = GetGraphics().GetBounds(element);
        if (!MathUtil2.IsZero(bounds.Width) && !MathUtil2.IsZero(bounds.Height))
        {
            BitmapImage bitmap = new BitmapImage(RenderPng(element));
            byte[] imageBytes;
            try
            {
                ImageEditor editor = new ImageEditor(bitmap);
                this.blurValues.Apply(editor, FileFormat.Png, (ChartAxis2)null);
                imageBytes = editor.ToPngBytes();
            }
            finally
            {
                // The bitmap is disposed even if editing throws. The PNG bytes have already been
                // taken from the editor by this point.
                if (bitmap != null)
                {
                    ((IDisposable)bitmap).Dispose();
                }
            }
            ImageFrame image = ImageFormatHelper.LoadImageBytesDetected(imageBytes);
            // Pixel dimensions are divided by Scale3 to convert them back to layout units.
            SizeF size = new SizeF((float)image.PhysicalWidth() / Scale3(), (float)image.PhysicalHeight() / Scale3());
            // Centres the blurred image over the original bounds, since blurring can make the
            // image larger. For example, bounds 100 wide at x = 10 with an image 120 wide give x =
            // 0.
            float x = bounds.X - (size.Width - bounds.Width) / 2f;
            float y = bounds.Y - (size.Height - bounds.Height) / 2f;
            LayoutElement2 result = new LayoutElement2();
            result.Add3(new PaperImage(new PointF(x, y), size, imageBytes));
            return result;
        }
        return element;
    }

    /// <summary>
    /// Always reports that this effect needs rasterizing.
    /// </summary>
    public override bool ShouldRasterize()
    {
        return true;
    }

    public override DmlShapeEffectType GetEffectType2()
    {
        return DmlShapeEffectType.Blur;
    }

    internal bool GetEnabled()
    {
        return this.blurValues.GetEnabled();
    }

    internal void SetEnabled(bool value)
    {
        this.blurValues.SetEnabled(value);
    }

    internal double GetScale()
    {
        return this.blurValues.GetScale();
    }

    internal void SetScale(double value)
    {
        this.blurValues.SetScale(value);
    }

    internal ArgbColor GetOffset()
    {
        return this.blurValues.GetOffset();
    }

    internal void SetOffset(ArgbColor value)
    {
        this.blurValues.SetOffset(value);
    }
}

/*
 * Stores bounds, two scale factors and an optional pair of scale caps for a ColorBase. The cap
 * pair is kept as floats, so GetScale returns converted copies rather than the values passed in.
 * CreateImage limits its factors by that pair, transforms the bounds, and returns a bitmap sized
 * from the stored bounds.
 */
using System;

using System.Drawing;
using System.Drawing.Imaging;
using System.Drawing.Drawing2D;

internal class ScaledImageBrush : ColorBase
{
    private double scaleX;
    private double scaleY;
    private ColorBase source;
    private Rectangle bounds;
    private float[] scale;

    /// <summary>
    /// The four setters run in this order, and source stays null until SetSource is called.
    /// </summary>
    public ScaledImageBrush(object owner, Rectangle bounds, IImageFilter filter, double scaleY, double scaleX, double[] scale)
    {
        this.SetScaleY(scaleY);
        this.SetScaleX(scaleX);
        this.SetBounds(bounds);
        this.SetScale(scale);
    }

    /// <summary>
    /// Every call returns a new object, so two calls never give the same instance.
    /// </summary>
    public object GetOwner()
    {
        return new object();
    }

    public void ApplyObject(object value)
    {
    }

    public Rectangle GetBounds()
    {
        return this.bounds;
    }

    /// <summary>
    /// Rectangle is a struct, so the caller receives a copy, exactly as from GetBounds.
    /// </summary>
    public Rectangle GetBoundsCopy()
    {
        return this.GetBounds();
    }

    public void SetBounds(Rectangle value)
    {
        this.bounds = value;
    }

    public ColorBase GetSource()
    {
        return this.source;
    }

    public void SetSource(ColorBase value)
    {
        this.source = value;
    }

    public double GetScaleX()
    {
        return this.scaleX;
    }

    public void SetScaleX(double value)
    {
        this.scaleX = value;
    }

    public Image CreateImage()
    {
        RectangleF rectangle = this.GetBounds();
        RectangleF c_Box = rectangle;
        double magnification_factor_x = 1.0;
        double magnification_factor_y = 1.0;
        double dx = 1.0;
        double dy = 1.0;
        double num;
        double num2;
        // Bounds with zero width or height produce null instead of a bitmap.
        if (c_Box.Width == 0 || c_Box.Height == 0)
        {
            return null;
        }
        // Both factors come from fixed inputs of 1, so each starts at the square root of 2, about
        // 1.414.
        num = Math.Sqrt(magnification_factor_x * magnification_factor_x + dy * dy);
        num2 = Math.Sqrt(magnification_factor_y * magnification_factor_y + dx * dx);
        if (num == 0.0 || num2 == 0.0)
        {
            return null;
        }
        // A positive cap limits its factor to the cap's reciprocal: a scale[0] of 2 lowers num
        // from 1.414 to 0.5, while a scale[0] of 0.5 leaves num unchanged because 2 exceeds 1.414.
        // A zero or negative cap imposes no limit.
        if (this.scale != null)
        {
            if (this.scale[0] > 0 && num > 1f / this.scale[0])
            {
                num = 1f / this.scale[0];
            }
            if (this.scale[1] > 0 && num2 > 1f / this.scale[1])
            {
                num2 = 1f / this.scale[1];
            }
        }
        Matrix matrix2 = new Matrix();
        matrix2.Scale((float)num, (float)num2);
        PointF[] array = new PointF[2]
        {
            new PointF(c_Box.X, c_Box.Y),
            new PointF(c_Box.X + c_Box.Width, c_Box.Y + c_Box.Height)
        };
        matrix2.TransformPoints(array);
        c_Box.X = array[0].X;
        c_Box.Y = array[0].Y;
        c_Box.Width = c_Box.X + (float)array[1].X;
        c_Box.Height = c_Box.Y + (float)array[1].Y;
        rectangle.X = (float)(rectangle.X - 2.0 / num);
        rectangle.Y = (float)(rectangle.Y - 2.0 / num2);
        rectangle.Width = (float)(rectangle.Width + 4.0 / num);
        rectangle.Height = (float)(rectangle.Height + 4.0 / num2);
        // The bitmap's size is the stored bounds' width and height, and new Bitmap throws
        // ArgumentException for a negative size, which the zero check above lets through.
        return new Bitmap(this.bounds.Width, this.bounds.Height);
    }

    public double GetScaleY()
    {
        return this.scaleY;
    }

    public void SetScaleY(double value)
    {
        this.scaleY = value;
    }

    /// <summary>
    /// Each call returns a fresh array widened from float, so a stored 0.1 comes back as about
    /// 0.10000000149.
    /// </summary>
    public double[] GetScale()
    {
        double[] result;
        if (this.scale == null)
            result = null;
        else
            result = new double[] { (double)this.scale[0], (double)this.scale[1] };
        return result;
    }

    /// <summary>
    /// Null clears the caps. Otherwise the existing float array is reused and only the first two
    /// entries of value are read, so an array shorter than two throws IndexOutOfRangeException.
    /// </summary>
    public void SetScale(double[] value)
    {
        if (value == null)
            this.scale = null;
        else
        {
            if (this.scale == null)
            {
                this.scale = new float[2];
            }
            this.scale[0] = (float)value[0];
            this.scale[1] = (float)value[1];
        }
    }
}

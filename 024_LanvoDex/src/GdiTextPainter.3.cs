/*
 * Conversion and device-state helpers for the GDI painter. Point arrays are copied element by
 * element between integer, native and float forms, some mapped to device space through
 * ToDevicePoint. An angle is measured between two points. An arc's end is found by running ArcTo
 * and then restoring the saved current position. Integers are read from a byte buffer through a
 * caller-held offset, and the device context can be switched into advanced graphics mode.
 */
using System;
using LanvoDex.Native;
using System.Drawing;
using System.Drawing.Drawing2D;

internal partial class GdiTextPainter
{
    #region private util methods
    private PointF[] ConvertIntPoints(IntPoint[] points)
    {
        if (points == null)
        {
            throw new ArgumentNullException("Pionts");
        }
        PointF[] value = new PointF[points.Length];
        for (int i = 0; i < points.Length; ++i)
            value[i] = this.ToDevicePoint(IntPoint.ToPointF(points[i]));
        return value;
    }
    private PointF[] ConvertFixedPoints(NativePoint[] points)
    {
        if (points == null)
        {
            throw new ArgumentNullException("Points");
        }

        PointF[] result = new PointF[points.Length];
        for (int i = 0; i < points.Length; ++i)
        {
            // Points go to device space only while the current pen is wider than 1 and the array
            // holds more than 1360 entries; otherwise the raw coordinates are returned.
            if (this.Surface().GetPen().Width > 1f && points.Length > 1360)
            {
                result[i] = this.ToDevicePoint(NativePoint.ToPointF(points[i]));
            }
            else
            {
                result[i] = NativePoint.ToPointF(points[i]);
            }
        }
        return result;
    }

    private NativePoint[] ConvertToFixedPoints(IntPoint[] points)
    {
        if (points == null)
        {
            throw new ArgumentNullException("Points");
        }
        NativePoint[] value = new NativePoint[points.Length];
        for (int i = 0; i < points.Length; ++i)
        {
            IntPoint point = points[i];
            value[i] = new NativePoint((int)point.X, (int)point.Y);
        }
        return value;
    }
    private Matrix CreateMatrix(MatrixData lgfont)
    {
        Matrix xform = new Matrix(lgfont.M11, lgfont.M12, lgfont.M21, lgfont.M22, lgfont.Dx, lgfont.Dy);
        return xform;
    }
    /// <summary>
    /// Treats (r, startangel) as the origin and (endx, endy) as the target, returning degrees
    /// within [0, 360): Acos gives 0 to 180, and targets with a smaller y are negated and wrapped.
    /// Example: origin (0,0) and target (0,-1) give cos 0, then 90, then -90, then 270.
    /// </summary>
    private float ComputeAngle(float r, float startangel, float endx, float endy)
    {
        double lengthDs = 0;
        float real_anglex = 0;
        float real_angle = 0;
        lengthDs = Math.Sqrt((Math.Pow((endx - r), 2) + Math.Pow((endy - startangel), 2)));
        // Coincident points have no direction, so 0 is returned instead of dividing by zero.
        if (lengthDs == 0)
            return 0;

        double cos = (endx - r) / lengthDs;
        real_anglex = (float)(Math.Acos(cos));
        real_angle = (float)(real_anglex / Math.PI * 180);
        if (endy < startangel)
            real_angle = -real_angle;
        if (real_angle < 0)
            real_angle = 360 + real_angle;
        return real_angle;
    }
    private PointF ComputeArcEnd(Rectangle rect, Point point)
    {
        PointF startPoint = this.Surface().GetCurrentPosition();
        GdiNative.ArcTo(this.Surface().GetHdc(), rect.Left, rect.Top, rect.Right, rect.Bottom, point.X, point.Y, point.X, point.Y);
        // The position read after ArcTo is taken as the arc's end, and the saved start is put back
        // so the surface position is unchanged for the caller.
        PointF startEndPoint = this.Surface().GetCurrentPosition();
        this.Surface().SetCurrentPosition(startPoint);
        return startEndPoint;
    }
    private int ReadIntAt(byte[] data, ref int offset, bool isInt32)
    {
        if (data == null)
        {
            throw new ArgumentNullException("data");
        }
        int value;
        if (isInt32)
        {
            value = BitConverter.ToInt32(data, offset);
        }
        else
        {
            value = BitConverter.ToInt16(data, offset);
        }
        // The offset advances by the width just read, so consecutive calls walk the buffer field
        // by field; 16-bit values are sign-extended into the int.
        offset = offset + (isInt32 ? GraphicsRenderBase.Int32Length : GraphicsRenderBase.Int16Length);
        return value;
    }
    private void EnableAdvancedGraphicsMode()
    {
        int iMode = GdiNative.GetGraphicsMode(this.Surface().GetHdc());
        // A result of zero or less is treated as a failed query, and the mode is left alone.
        if (iMode <= 0)
        {
            return;
        }
        GM_GraphicsMode mode = (GM_GraphicsMode)iMode;
        if (mode == GM_GraphicsMode.GM_ADVANCED)
        {
            return;
        }
        GdiNative.SetGraphicsMode(this.Surface().GetHdc(), (int)GM_GraphicsMode.GM_ADVANCED);
    }
    #endregion
}

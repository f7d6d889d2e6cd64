using System.Drawing;
using System.Drawing.Imaging;

/// <summary>
/// The state fields of the GDI metafile record player that its parts assign and read: the metafile
/// type, the device context the records play into, the font the last font record selected and the
/// world-transform angle (024 GdiGraphicsRenderer, the other rendering of this class, holds the same
/// four as ohy, ohx, oia and ohz).
/// </summary>
internal partial class EmfRecordPlayer
{
    private MetafileType metafileType;
    private DeviceContext deviceContext;
    private Font selectedFont;
    private float worldAngle;

    // .5 (text records): the selected font read under the name Font.
    private Font Font
    {
        get { return selectedFont; }
    }

    // Logical-to-device conversions of rectangles and lengths and the angle of a point about a
    // centre, which the record handlers (.3 arcs/pies/rectangles/pens, .4 bitmaps and text widths)
    // call; translated from 024 MetafilePlayer.14 (ToDeviceRect, ToDeviceWidth, ToDeviceHeight,
    // GetAngle) onto this class's point conversion TransformPointToDevice (.4).
    private RectangleF TransformRectToDevice(RectangleF rect)
    {
        RectangleF result = RectangleF.Empty;
        result.Location = TransformPointToDevice(rect.Location);
        result.Width = ScaleWidth(rect.Width);
        result.Height = ScaleHeight(rect.Height);
        return result;
    }

    private float ScaleWidth(float value)
    {
        PointF point = TransformPointToDevice(new PointF(value, value));
        PointF origin = TransformPointToDevice(PointF.Empty);
        return point.X - origin.X;
    }

    private float ScaleHeight(float value)
    {
        PointF point = TransformPointToDevice(new PointF(value, value));
        PointF origin = TransformPointToDevice(PointF.Empty);
        return point.Y - origin.Y;
    }

    private float ComputeAngle(float centerX, float centerY, float x, float y)
    {
        double distance = System.Math.Sqrt(System.Math.Pow((double)(x - centerX), 2.0) + System.Math.Pow((double)(y - centerY), 2.0));
        float angle = 0f;
        if (distance != 0.0)
        {
            double cosine = (double)(x - centerX) / distance;
            float radians = (float)System.Math.Acos(cosine);
            angle = (float)((double)radians / 3.141592653589793 * 180.0);
            if (y < centerY)
            {
                angle = -angle;
            }
            if (angle < 0f)
            {
                angle = 360f + angle;
            }
        }
        return angle;
    }
}

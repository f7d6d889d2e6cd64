internal partial class MetafileRecordRenderer : MetafileRecordBase {
    /// <summary>
    /// A bitmap is built only when A_0, A_1 and the width and height of A_4 are all positive;
    /// otherwise bitmap_ stays null and is still passed to the draw call below.
    /// </summary>
    private void DrawBitmap(int A_0, uint A_1, nint A_2, nint A_3, System.Drawing.RectangleF A_4, System.Drawing.RectangleF A_5, LanvoDex.Native.RASTER_CODE A_6, int A_7) {
        System.Drawing.Bitmap bitmap_;
        bitmap_ = null;
        if (A_0 > 0 && A_1 > 0u && A_4.Width > 0f && A_4.Height > 0f) {
            bitmap_ = __n6b86b273ff34fce19d6b804e(A_0, A_1, A_2, A_3, A_7);
        }
        if (A_4.Height > 0f) {
            System.Drawing.PointF location_;
            location_ = A_4.Location;
            // A destination at Y = 0 registers no vertical span with the font cache.
            if (location_.Y != 0f) {
                VerticalSpan c = new VerticalSpan(location_.Y, A_4.Height);
                GetFontCache().mpj(c);
            }
        }
        System.Drawing.SolidBrush solidBrush = GetDeviceContext().ulw() as System.Drawing.SolidBrush;
        // A solid brush with zero alpha selects the draw overload without brush and raster code;
        // any other brush, whether non-solid, null or opaque, goes with A_6 cast to uint.
        if (solidBrush != null && solidBrush.Color.A == 0) {
            kup().pov(bitmap_, A_4, A_5, System.Drawing.GraphicsUnit.Pixel);
        } else {
            kup().pov(bitmap_, GetDeviceContext().ulw(), A_4, A_5, (uint)A_6);
        }
        // The bitmap is disposed once drawing is done; it is null here when the size check failed.
        if (bitmap_ != null) {
            bitmap_.Dispose();
        }
    }
    private float GetRotationAngle(TransformContext A_0) {
        double double_;
        double_ = A_0.aece.aech;
        double num;
        // Treats aech as a sine and converts its arcsine from radians to degrees: 0.5 gives 0.5236
        // rad, times 180/π gives 30°. Values outside [-1, 1] give NaN.
        num = System.Math.Asin(double_);
        float result;
        result = (float)(num * 180.0 / System.Math.PI);
        return result;
    }
}

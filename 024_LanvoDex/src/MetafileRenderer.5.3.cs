using System;
using System.Drawing;
using System.Drawing.Text;
using System.Runtime.InteropServices;
using LanvoDex.Native;

internal partial class MetafileRenderer : MetafileRecordBase
{
    /// <summary>
    /// Returns a <see cref="System.Drawing.StringFormat"/> for use in drawing text.
    /// Also adjusts the <paramref name="point"/> based on the TextAlign set for the DC.
    /// </summary>
    /// <param name="text">The text being drawn.</param>
    /// <param name="metric">The TextMetric for the current font.</param>
    /// <param name="point">A point containing the desired drawing location. May be modified for
    /// correct text placement with the desired alignment.</param>
    /// <returns>The .NET string format used to draw text.</returns>
    private StringFormat GetAlignedStringFormat(string text, FontInfo metric, ref PointF point)
    {
        float moreWidth = 0;

        if (!(text == null))
        {
            SizeValue moreSize;

            GdiNative.GetTextExtentPoint32(CanvasState().GetHdc(), text, text.Length, out moreSize);

            moreWidth = PixelToHiMetric(moreSize.Width);
        }

        else
        {
            throw new ArgumentNullException(LanvoDex.Actions.PdfNamedAction.DecryptString("", 2));
        }

        TA_TEXT_ALIGN moreAlign = CanvasState().GetTextAlign();

        // Compute TA_X_ALIGN as either TA_LEFT, TA_RIGHT, or TA_CENTER.
        TA_TEXT_ALIGN moreXAlign = moreAlign & TA_TEXT_ALIGN.TA_CENTER;

        // Compute TA_Y_ALIGN as either TA_TOP, TA_BOTTOM, or TA_BASELINE.
        TA_TEXT_ALIGN moreYAlign = moreAlign & TA_TEXT_ALIGN.TA_BASELINE;

        StringFormat moreFormat = (StringFormat.GenericTypographic.Clone() as StringFormat);

        if ((moreAlign & TA_TEXT_ALIGN.TA_UPDATECP) > 0)
        {
            point = TransformPoint(CanvasState().GetCurrentPosition());
        }

        // Compute GDI+ horizontal alignment flag
        switch (moreXAlign)
        {
            case TA_TEXT_ALIGN.TA_CENTER:
                moreFormat.Alignment = StringAlignment.Center;
                point.X -= moreWidth / 2;
                break;
            case TA_TEXT_ALIGN.TA_LEFT:
                moreFormat.Alignment = StringAlignment.Near;
                break;
            case TA_TEXT_ALIGN.TA_RIGHT:
                moreFormat.Alignment = StringAlignment.Far;
                point.X -= moreWidth;
                break;
        }

        // Compute GDI+ vertical alignment flag
        switch (moreYAlign)
        {
            case TA_TEXT_ALIGN.TA_BASELINE:
                {
                    // GDI+ has no baseline alignment, but we can center and compensate using font metrics.
                    moreFormat.LineAlignment = StringAlignment.Center;

                    Font moreFont = this.CurrentFont;

                    // Make point point to the baseline instead of the bounding box.
                    float moreAscentHeight = (moreFont.SizeInPoints / moreFont.FontFamily.GetEmHeight(moreFont.Style))
                        * moreFont.FontFamily.GetCellAscent(moreFont.Style);

                    point.Y -= moreAscentHeight + 0.5f; // Fudge factor.
                    break;
                }

            case TA_TEXT_ALIGN.TA_TOP:
                moreFormat.LineAlignment = StringAlignment.Near;
                break;

            case TA_TEXT_ALIGN.TA_BOTTOM:
                moreFormat.LineAlignment = StringAlignment.Far;

                // Make it point to bottom of the bounding box.
                float moreHeight = (metric.Metrics.Height - metric.Metrics.InternalLeading);

                point.Y -= moreHeight;
                break;
        }

        // Right-to-left reading order only changes the direction of the text.
        if ((moreAlign & TA_TEXT_ALIGN.TA_RTLREADING) > 0)
            moreFormat.FormatFlags |= StringFormatFlags.DirectionRightToLeft;

        return moreFormat;
    }

    /// <summary>
    /// Draws the characters in <paramref name="text"/> using <paramref name="format"/>, or adds them to
    /// the current path while a path is being built.
    /// </summary>
    /// <param name="text">The text being drawn.</param>
    /// <param name="format">The .NET string format used to draw text.</param>
    /// <param name="bounds">The bounding area for the text.</param>
    /// <param name="metric">The text metric for the current font.</param>
    /// <param name="dx">An array of explicit character spacings.</param>
    private void DrawAlignedText(string text, StringFormat format, RectangleF bounds, FontInfo metric, float[] dx)
    {
        Font moreFont = this.CurrentFont;
        Brush moreBrush = null;

        RectangleF moreBounds = bounds;

        if (text == null) throw new ArgumentNullException(LanvoDex.Actions.PdfNamedAction.DecryptString("", 14));

        if (format == null) throw new ArgumentNullException(LanvoDex.Actions.PdfNamedAction.DecryptString("", 14));

        if (moreFont == null)
        {
            moreFont = CanvasState().GetFont();
        }

        if (CanvasState().IsBuildingPath() && moreFont != null)
        {
            CanvasState().GetPath().AddString(text, moreFont.FontFamily, (int)moreFont.Style,
                moreFont.SizeInPoints, moreBounds.Location, format);
            return;
        }

        if (moreFont == null)
        {
            return;
        }

        moreBrush = new SolidBrush(CanvasState().GetTextColor());

        try
        {
            if (dx != null)
            {
                if (format.Alignment != StringAlignment.Near
                    && (format.FormatFlags & StringFormatFlags.DirectionRightToLeft) != 0)
                {
                    float moreTotalWidth = 0f;
                    for (int i = 0; i < dx.Length; i++)
                    {
                        moreTotalWidth += dx[i];
                    }

                    if (format.Alignment == StringAlignment.Center)
                    {
                        moreBounds.X += (moreBounds.Width - moreTotalWidth) / 2f;
                        format.Alignment = StringAlignment.Near;
                    }
                    else
                    {
                        bool moreAlignedToEnd = (format.FormatFlags & StringFormatFlags.DirectionRightToLeft) != 0
                            ? format.Alignment == StringAlignment.Near
                            : format.Alignment == StringAlignment.Far;

                        if (moreAlignedToEnd)
                        {
                            moreBounds.X += moreBounds.Width - moreTotalWidth;
                        }
                    }

                    format.Alignment = (format.FormatFlags & StringFormatFlags.DirectionRightToLeft) != 0
                        ? StringAlignment.Far
                        : StringAlignment.Near;
                }
            }

            if (TextCharSpacing != 0f)
            {
                GetRenderer().DrawString(text, moreFont, moreBrush, bounds, format, TextCharSpacing);
            }
            else if (CanvasState().GetCharSpacing() != 0f)
            {
                GetRenderer().DrawString(text, moreFont, moreBrush, bounds, format, CanvasState().GetCharSpacing());
            }
            else
            {
                GetRenderer().DrawString(text, moreFont, moreBrush, bounds, format);
            }
        }
        finally
        {
            if (moreBrush != null) moreBrush.Dispose();
        }

        if (CanvasState().GetCharSpacing() != 0f)
        {
            GetRenderer().RestoreState(CanvasState().GetSavedState());
        }
    }

    /// <summary>
    /// Returns the GDI mapping mode for the DC.
    /// </summary>
    /// <returns>The GDI mapping mode.</returns>
    private MAPPING_MODE GetMappingMode()
    {
        return (MAPPING_MODE)GdiNative.GetMapMode(CanvasState().GetHdc());
    }

    /// <summary>
    /// Creates a byte array from unmanaged code.
    /// </summary>
    /// <param name="buffer">A pointer to unmanaged memory.</param>
    /// <param name="length">The length of the array to create.</param>
    /// <returns>The resulting managed buffer.</returns>
    private byte[] ReadUnmanagedBytes(IntPtr buffer, int length)
    {
        byte[] data = new byte[length];
        if (buffer != IntPtr.Zero)
        {
            // Copy the unmanaged output arrays into managed arrays
            Marshal.Copy(buffer, data, 0, length);
        }
        return data;
    }

    /// <summary>
    /// Draws an image of size <paramref name="width"/> x <paramref name="height"/>.
    /// </summary>
    /// <param name="width">The image width, in pixels.</param>
    /// <param name="height">The image height, in pixels.</param>
    /// <param name="info">The image metadata.</param>
    /// <param name="bits">The image data.</param>
    /// <param name="target">The target rectangle, in logical coordinates.</param>
    /// <param name="source">The source rectangle, in logical coordinates.</param>
    /// <param name="ropCode">The raster operation code to use when rendering the operation.</param>
    /// <param name="backgroundColor">The background color.</param>
    private void DrawBitmapBlock(int width, uint height, IntPtr info, IntPtr bits, RectangleF target,
        RectangleF source, RASTER_CODE ropCode, int backgroundColor)
    {
        Bitmap image = null;
        if (width > 0 && height > 0 && target.Width > 0 && target.Height > 0)
        {
            image = CreateBitmap(width, height, info, bits, backgroundColor);
        }

        if (target.Height > 0 && target.Location.Y != 0f)
        {
            PointF moreLocation = target.Location;
            FloatRect moreRange = new FloatRect(moreLocation.Y, target.Height);
            FontTable().Add(moreRange);
        }

        SolidBrush moreSolidBrush = CanvasState().GetBrush() as SolidBrush;
        if (moreSolidBrush != null && moreSolidBrush.Color.A == 0)
        {
            GetRenderer().DrawImage(image, target, source, GraphicsUnit.Pixel);
        }
        else
        {
            GetRenderer().DrawImage(image, CanvasState().GetBrush(), target, source, (uint)ropCode);
        }

        if (image != null)
        {
            image.Dispose();
        }
    }

    /// <summary>
    /// Returns the rotation angle, in degrees.
    /// </summary>
    /// <param name="rotation">The rotation to measure.</param>
    /// <returns>The angle in degrees.</returns>
    private float GetAngleDegrees(RotationInfo rotation)
    {
        double moreSine = rotation.Matrix.Sine;
        return (float)(Math.Asin(moreSine) * 180d / Math.PI);
    }
}

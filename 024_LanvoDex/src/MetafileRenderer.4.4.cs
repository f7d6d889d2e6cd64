internal partial class MetafileRenderer : MetafileRendererBase {
    /// <summary>
    /// Measures the string with GDI, reads the device context's text-align flags, and returns a
    /// typographic StringFormat whose alignment matches those flags. It also shifts the ref
    /// location so that drawing starts from the correct corner.
    /// </summary>
    private System.Drawing.StringFormat BuildTextFormat(string text, TextBlock textBlock, ref System.Drawing.PointF location) {
        if (text == null) {
            throw new System.ArgumentNullException(LanvoDex.Actions.PdfNamedAction.b("", 3));
        }

        SizeRecord size = default(SizeRecord);

        // The extent comes back in device units for the whole string and is converted to page
        // units so that it matches location.
        GdiNative.GetTextExtentPoint32(GetDeviceContext().GetHandle(), text, text.Length, out size);

        float width = ToPageUnits((float)size.Width);

        LanvoDex.Native.TA_TEXT_ALIGN align = GetDeviceContext().GetTextAlign();

        // The format is started from the no-padding typographic format and then modified, so the
        // changes are made on a clone.
        System.Drawing.StringFormat format = System.Drawing.StringFormat.GenericTypographic.Clone() as System.Drawing.StringFormat;

        // With TA_UPDATECP set, the device context's current position replaces the location the
        // caller passed in.
        if ((align & LanvoDex.Native.TA_TEXT_ALIGN.TA_UPDATECP) != 0) {
            location = ToPagePoint(GetDeviceContext().GetCurrentPosition());
        }

        // Masking with TA_CENTER leaves only the horizontal bits, so one of the three cases below
        // matches. For example, a 100-unit-wide string centred at X=300 moves to X=250.
        LanvoDex.Native.TA_TEXT_ALIGN horizontal = align & LanvoDex.Native.TA_TEXT_ALIGN.TA_CENTER;

        if (horizontal == LanvoDex.Native.TA_TEXT_ALIGN.TA_CENTER) {
            format.Alignment = System.Drawing.StringAlignment.Center;

            location.X -= width / 2f;
        } else if (horizontal == LanvoDex.Native.TA_TEXT_ALIGN.TA_RIGHT) {
            format.Alignment = System.Drawing.StringAlignment.Far;

            location.X -= width;
        } else if (horizontal == LanvoDex.Native.TA_TEXT_ALIGN.TA_LEFT) {
            format.Alignment = System.Drawing.StringAlignment.Near;
        }

        // Masking with TA_BASELINE isolates the vertical bits in the same way as the horizontal
        // mask above.
        LanvoDex.Native.TA_TEXT_ALIGN vertical = align & LanvoDex.Native.TA_TEXT_ALIGN.TA_BASELINE;

        if (vertical == LanvoDex.Native.TA_TEXT_ALIGN.TA_BASELINE) {
            System.Drawing.Font font = CurrentFont;

            // Ascent is the font size scaled by cellAscent/emHeight. For example, with a 12pt
            // font, an em height of 2048 and a cell ascent of 1854, the ascent is about 10.86, so
            // Y moves up by about 11.36.
            float ascent = font.SizeInPoints / font.FontFamily.GetEmHeight(font.Style) * font.FontFamily.GetCellAscent(font.Style);

            location.Y -= ascent + 0.5f;

            format.LineAlignment = System.Drawing.StringAlignment.Center;
        } else if (vertical == LanvoDex.Native.TA_TEXT_ALIGN.TA_BOTTOM) {
            // For bottom alignment, Y moves up by the text block's height instead of the font's
            // ascent.
            float height = textBlock.Bounds.Bottom - textBlock.Bounds.Top;

            location.Y -= height;

            format.LineAlignment = System.Drawing.StringAlignment.Far;
        } else if (vertical == LanvoDex.Native.TA_TEXT_ALIGN.TA_TOP) {
            format.LineAlignment = System.Drawing.StringAlignment.Near;
        }

        if ((align & LanvoDex.Native.TA_TEXT_ALIGN.TA_RTLREADING) != 0) {
            format.FormatFlags |= System.Drawing.StringFormatFlags.DirectionRightToLeft;
        }

        return format;
    }

    /// <summary>
    /// Draws one line of text using CurrentFont, or the device context's font when CurrentFont is
    /// null. When a path is open, the text is added to the path and nothing is painted.
    /// </summary>
    private void DrawTextLine(string text, System.Drawing.StringFormat format, System.Drawing.RectangleF rect, TextBlock textBlock, float[] widths) {
        if (text == null) {
            throw new System.ArgumentNullException(LanvoDex.Actions.PdfNamedAction.b("", 2));
        }

        if (format == null) {
            throw new System.ArgumentNullException(LanvoDex.Actions.PdfNamedAction.b("", 2));
        }

        System.Drawing.Font font;

        if (CurrentFont == null) {
            font = GetDeviceContext().GetFont();
        } else {
            font = CurrentFont;
        }

        if (GetDeviceContext().IsPathOpen() && font != null) {
            GetDeviceContext().GetPath().AddString(text, font.FontFamily, (int)font.Style, font.SizeInPoints, rect.Location, format);

            return;
        }

        // With no font from either source, the method returns without drawing anything.
        if (font == null) {
            return;
        }

        using (System.Drawing.Brush brush = new System.Drawing.SolidBrush(GetDeviceContext().GetTextColor())) {
            System.Drawing.RectangleF layoutRect = rect;

            bool rightToLeft = (format.FormatFlags & System.Drawing.StringFormatFlags.DirectionRightToLeft) != 0;

            // The per-glyph widths are used only when they are supplied, the text reads right to
            // left and the alignment is not Near.
            if (widths != null && format.Alignment != System.Drawing.StringAlignment.Near && rightToLeft) {
                // The glyph widths are summed into the width of the run. For example, widths
                // {5,6,7} give 18, and in a 40-wide rectangle centring shifts X by 11.
                float totalWidth = 0f;

                foreach (float glyphWidth in widths) {
                    totalWidth += glyphWidth;
                }

                if (format.Alignment == System.Drawing.StringAlignment.Center) {
                    layoutRect.X += (layoutRect.Width - totalWidth) / 2f;

                    format.Alignment = System.Drawing.StringAlignment.Near;
                } else {
                    bool alignToEnd = rightToLeft
                        ? format.Alignment == System.Drawing.StringAlignment.Near
                        : format.Alignment == System.Drawing.StringAlignment.Far;

                    if (alignToEnd) {
                        layoutRect.X += layoutRect.Width - totalWidth;
                    }
                }

                format.Alignment = rightToLeft ? System.Drawing.StringAlignment.Far : System.Drawing.StringAlignment.Near;
            }

            // TextRotation takes precedence over the device context's escapement, and text is
            // drawn unrotated only when both are zero.
            if (TextRotation != 0f) {
                GetCanvas().Render(text, font, brush, layoutRect, format, TextRotation);
            } else if (GetDeviceContext().GetEscapement() != 0f) {
                GetCanvas().Render(text, font, brush, layoutRect, format, GetDeviceContext().GetEscapement());
            } else {
                GetCanvas().Render(text, font, brush, layoutRect, format);
            }
        }

        // After text has been drawn with an escapement, the device context's world transform is
        // handed back to the canvas.
        if (GetDeviceContext().GetEscapement() != 0f) {
            GetCanvas().Render(GetDeviceContext().GetWorldTransform());
        }
    }

    private LanvoDex.Native.MAPPING_MODE GetMappingMode() {
        // The raw GDI value is cast to the enum unchanged, so a mode the enum does not define
        // still passes through as a number.
        int mode = GdiNative.GetMapMode(GetDeviceContext().GetHandle());

        return (LanvoDex.Native.MAPPING_MODE)mode;
    }

    /// <summary>
    /// Copies length bytes from unmanaged memory. A zero pointer yields a zero-filled array of that
    /// length, and a negative length makes the array allocation throw OverflowException.
    /// </summary>
    private byte[] ReadBuffer(System.IntPtr source, int length) {
        byte[] buffer = new byte[length];

        if (source != System.IntPtr.Zero) {
            System.Runtime.InteropServices.Marshal.Copy(source, buffer, 0, length);
        }

        return buffer;
    }

    private void DrawBitmap(int headerSize, uint bitsSize, System.IntPtr header, System.IntPtr bits, System.Drawing.RectangleF destination, System.Drawing.RectangleF source, LanvoDex.Native.RASTER_CODE rasterOperation, int colorUsage) {
        System.Drawing.Bitmap bitmap = null;

        // A bitmap is created only when both sizes are positive and the destination has area;
        // otherwise null is passed to the canvas.
        if (headerSize > 0 && bitsSize > 0u && destination.Width > 0f && destination.Height > 0f) {
            bitmap = CreateBitmap(headerSize, bitsSize, header, bits, colorUsage);
        }

        if (destination.Height > 0f) {
            System.Drawing.PointF location = destination.Location;

            // A destination with positive height and a non-zero top adds its vertical span, from Y
            // for Height units, to the mask source.
            if (location.Y != 0f) {
                FloatRange range = new FloatRange(destination.Location.Y, destination.Height);

                GetMaskSource().Add(range);
            }
        }

        // A fully transparent solid brush draws the bitmap plainly. Any other brush is passed with
        // the raster operation code so that the canvas can combine the two.
        if (GetDeviceContext().GetBrush() is System.Drawing.SolidBrush
            && (GetDeviceContext().GetBrush() as System.Drawing.SolidBrush).Color.A == 0) {
            GetCanvas().Render(bitmap, destination, source, System.Drawing.GraphicsUnit.Pixel);
        } else {
            GetCanvas().Render(bitmap, GetDeviceContext().GetBrush(), destination, source, (uint)rasterOperation);
        }

        // The bitmap is created per call and disposed here once the canvas has drawn it.
        if (bitmap != null) {
            bitmap.Dispose();
        }
    }

    /// <summary>
    /// Treats M12 as the sine of the rotation angle. Asin returns a value between -90 and 90
    /// degrees, for example 30 for M12=0.5, and NaN when M12 lies outside the range -1 to 1.
    /// </summary>
    private float ComputeRotationDegrees(TextMatrix matrix) {
        float sine = matrix.Matrix.M12;

        double angle = System.Math.Asin(sine);

        return (float)(angle * 180d / System.Math.PI);
    }
}

internal partial class DeviceCoordinateMapper : MetafileRenderer2
{
    /// <summary>
    /// Builds a StringFormat from the surface's text-alignment flags and moves the caller's origin,
    /// passed by ref, to match them; the text is measured with GetTextExtentPoint32 on the surface
    /// handle and its width converted to device units before any shift is applied.
    /// </summary>
    private System.Drawing.StringFormat BuildTextFormat(
        string text,
        NativeLogFont logFont,
        ref System.Drawing.PointF origin
    )
    {
        if (text == null)
        {
            throw new System.ArgumentNullException(
                LanvoDex.Actions.PdfNamedAction.b("", 14)
            );
        }

        IntSize extent = default(IntSize);
        GdiNative.GetTextExtentPoint32(
            this.GetSurface().aegh(),
            text,
            text.Length,
            out extent
        );
        // The extent comes back in logical units, so the width is converted here because every
        // later shift is made in device coordinates.
        float textWidth = this.LogicalToDeviceWidth((float)extent.Width);
        LanvoDex.Native.TA_TEXT_ALIGN textAlign = this.GetSurface().aegt();
        // Cloning gives this method its own format object to set and return, so the caller
        // receives a separate instance.
        System.Drawing.StringFormat stringFormat =
            System.Drawing.StringFormat.GenericTypographic.Clone() as System.Drawing.StringFormat;

        // When bit 1 of the alignment is set, the passed-in origin is replaced by the surface's
        // aegq point converted to device coordinates, and the shifts below then apply to that
        // point.
        if (((int)textAlign & 1) > 0)
        {
            origin = this.LogicalToDevicePoint(this.GetSurface().aegq());
        }

        // The horizontal part is the alignment masked with TA_CENTER and is compared against
        // TA_CENTER, TA_RIGHT and zero in that order; any other masked value leaves Alignment as
        // cloned and the origin unchanged.
        LanvoDex.Native.TA_TEXT_ALIGN horizontalAlign =
            textAlign & LanvoDex.Native.TA_TEXT_ALIGN.TA_CENTER;
        if (horizontalAlign == LanvoDex.Native.TA_TEXT_ALIGN.TA_CENTER)
        {
            stringFormat.Alignment =
                System.Drawing.StringAlignment.Center;
            // For text 80 units wide with origin.X at 100, centering moves X to 60; the
            // right-aligned branch below would move it to 20.
            origin.X -= textWidth / 2f;
        }
        else if (horizontalAlign == LanvoDex.Native.TA_TEXT_ALIGN.TA_RIGHT)
        {
            stringFormat.Alignment =
                System.Drawing.StringAlignment.Far;
            origin.X -= textWidth;
        }
        else if ((int)horizontalAlign == 0)
        {
            stringFormat.Alignment =
                System.Drawing.StringAlignment.Near;
        }

        // The vertical part is the alignment masked with TA_BASELINE and is tested against
        // TA_BASELINE, TA_BOTTOM and zero; other values keep the cloned LineAlignment and origin.
        LanvoDex.Native.TA_TEXT_ALIGN verticalAlign =
            textAlign & LanvoDex.Native.TA_TEXT_ALIGN.TA_BASELINE;
        if (verticalAlign == LanvoDex.Native.TA_TEXT_ALIGN.TA_BASELINE)
        {
            System.Drawing.Font defaultFont = this.tempSurface;
            // Ascent in points is size divided by em height times cell ascent; a 12-point font
            // with em height 2048 and cell ascent 1854 gives about 10.86.
            float ascent =
                defaultFont.SizeInPoints /
                defaultFont.FontFamily.GetEmHeight(defaultFont.Style) *
                defaultFont.FontFamily.GetCellAscent(defaultFont.Style);

            // Only a value of exactly -90 moves the shift onto X; every other value, zero
            // included, shifts Y upward by the ascent plus half a unit.
            if (this.GetSurface().aegz() != -90f)
            {
                origin.Y -= ascent + 0.5f;
            }
            else
            {
                origin.X -= ascent + 0.5f;
            }

            stringFormat.LineAlignment =
                System.Drawing.StringAlignment.Center;
        }
        else if (verticalAlign == LanvoDex.Native.TA_TEXT_ALIGN.TA_BOTTOM)
        {
            // The bottom shift is the difference of two fields of the logical font's nested
            // structure, taken as they stand and subtracted from Y.
            float bottomOffset = logFont.arst.arjf - logFont.arst.arjh;
            origin.Y -= bottomOffset;
            stringFormat.LineAlignment =
                System.Drawing.StringAlignment.Far;
        }
        else if ((int)verticalAlign == 0)
        {
            stringFormat.LineAlignment =
                System.Drawing.StringAlignment.Near;
        }

        // Bit 256 of the alignment adds right-to-left direction to whatever horizontal alignment
        // was chosen above.
        if (((int)textAlign & 256) > 0)
        {
            stringFormat.FormatFlags |=
                System.Drawing.StringFormatFlags.DirectionRightToLeft;
        }

        return stringFormat;
    }

    /// <summary>
    /// Picks a font, then either appends the text to the surface's aegn path when aegr() is true,
    /// or fills it with a solid brush in the aegu colour through Context().xol, choosing the angle
    /// overload from worldTransform and aegz.
    /// </summary>
    private void DrawTextRuns(
        string text,
        System.Drawing.StringFormat format,
        System.Drawing.RectangleF rect,
        NativeLogFont logFont,
        float[] charWidths
    )
    {
        if (text == null)
        {
            throw new System.ArgumentNullException(
                LanvoDex.Actions.PdfNamedAction.b("", 0)
            );
        }

        if (format == null)
        {
            throw new System.ArgumentNullException(
                LanvoDex.Actions.PdfNamedAction.b("", 0)
            );
        }

        System.Drawing.Font drawFont;
        // Without tempSurface the surface's aegk font is used; a bold tempSurface whose name
        // matches the b() string is replaced by a new bold font of the same size; otherwise
        // tempSurface is used directly.
        if (this.tempSurface == null)
        {
            drawFont = this.GetSurface().aegk();
        }
        else if (this.tempSurface.Bold &&
            this.tempSurface.Name == LanvoDex.Actions.PdfNamedAction.b("", 0))
        {
            drawFont = new System.Drawing.Font(
                LanvoDex.Actions.PdfNamedAction.b("", 0),
                this.tempSurface.Size,
                System.Drawing.FontStyle.Bold
            );
        }
        else
        {
            drawFont = this.tempSurface;
        }

        // The path branch returns early, so it creates no brush and skips the aegi call at the end
        // of the method.
        if (this.GetSurface().aegr() && drawFont != null)
        {
            this.GetSurface()
                .aegn()
                .AddString(
                    text,
                    drawFont.FontFamily,
                    (int)drawFont.Style,
                    drawFont.SizeInPoints,
                    rect.Location,
                    format
                );
            return;
        }

        if (drawFont == null)
        {
            return;
        }

        // The brush is disposed in the finally block even when a draw call throws.
        System.Drawing.Brush foreBrush = new System.Drawing.SolidBrush(
            this.GetSurface().aegu()
        );
        try
        {
            System.Drawing.RectangleF bounds = rect;
            // Character widths are used only when supplied, the alignment is not Near, and
            // right-to-left is set; their sum is the run's width. For widths 5, 6 and 7 (sum 18)
            // in a 100-wide rectangle, centering moves X right by 41.
            if (charWidths != null &&
                format.Alignment != System.Drawing.StringAlignment.Near &&
                (format.FormatFlags &
                    System.Drawing.StringFormatFlags.DirectionRightToLeft) != 0)
            {
                float width = 0f;
                for (int index = 0; index < charWidths.Length; index++)
                {
                    width += charWidths[index];
                }

                if (format.Alignment == System.Drawing.StringAlignment.Center)
                {
                    bounds.X += (bounds.Width - width) / 2f;
                    format.Alignment = System.Drawing.StringAlignment.Near;
                }
                else
                {
                    // In the remaining case the bounds move by the whole leftover width only when
                    // the run is end-aligned for its reading direction.
                    bool alignedToEnd = (format.FormatFlags &
                        System.Drawing.StringFormatFlags.DirectionRightToLeft) != 0
                        ? format.Alignment == System.Drawing.StringAlignment.Near
                        : format.Alignment == System.Drawing.StringAlignment.Far;

                    if (alignedToEnd)
                    {
                        bounds.X += bounds.Width - width;
                    }
                }

                // This writes to the caller's StringFormat, so the object passed in leaves with
                // Far or Near alignment in place of what it had.
                format.Alignment = (format.FormatFlags &
                    System.Drawing.StringFormatFlags.DirectionRightToLeft) != 0
                    ? System.Drawing.StringAlignment.Far
                    : System.Drawing.StringAlignment.Near;
            }

            // A nonzero worldTransform takes precedence and is passed as the angle; otherwise aegz
            // is passed only when it is nonzero.
            if (this.worldTransform == 0f)
            {
                if (this.GetSurface().aegz() == 0f)
                {
                    this.Context()
                        .xol(text, drawFont, foreBrush, bounds, format);
                }
                else
                {
                    this.Context()
                        .xol(
                            text,
                            drawFont,
                            foreBrush,
                            bounds,
                            format,
                            this.GetSurface().aegz()
                        );
                }
            }
            else
            {
                this.Context()
                    .xol(
                        text,
                        drawFont,
                        foreBrush,
                        bounds,
                        format,
                        this.worldTransform
                    );
            }
        }
        finally
        {
            if (foreBrush != null)
            {
                ((System.IDisposable)foreBrush).Dispose();
            }
        }

        // This follow-up call depends only on aegz, so it also runs after a draw that used
        // worldTransform.
        if (this.GetSurface().aegz() != 0f)
        {
            this.Context().xol(this.GetSurface().aegi());
        }
    }

    /// <summary>
    /// The raw GDI integer is cast without checking, so a value matching no defined member still
    /// comes back as that number.
    /// </summary>
    private LanvoDex.Native.MAPPING_MODE GetMappingMode()
    {
        int mapMode = GdiNative.GetMapMode(
            this.GetSurface().aegh()
        );

        return (LanvoDex.Native.MAPPING_MODE)mapMode;
    }

    /// <summary>
    /// A zero source pointer gives a zero-filled array of the requested length instead of a copy; a
    /// negative length throws when the array is created.
    /// </summary>
    private byte[] CopyMemoryToBytes(nint source, int length)
    {
        byte[] array = new byte[length];
        if (source != System.IntPtr.Zero)
        {
            System.Runtime.InteropServices.Marshal.Copy(
                source,
                array,
                0,
                length
            );
        }

        return array;
    }

    private void DrawRasterImage(
        int width,
        uint height,
        nint bitmapInfo,
        nint bits,
        System.Drawing.RectangleF destination,
        System.Drawing.RectangleF source,
        LanvoDex.Native.RASTER_CODE rasterCode,
        int colorUsage
    )
    {
        System.Drawing.Bitmap bitmap = null;
        // A bitmap is built only for positive source dimensions and a positive destination size;
        // otherwise it stays null and that null is what the draw calls below receive.
        if (width > 0 &&
            height > 0u &&
            destination.Width > 0f &&
            destination.Height > 0f)
        {
            bitmap = this.CreateBitmapFromDib(width, height, bitmapInfo, bits, colorUsage);
        }

        // A vertical span is recorded only for a positive height and a nonzero top, so a
        // destination starting at Y 0 records nothing.
        if (destination.Height > 0f && destination.Location.Y != 0f)
        {
            System.Drawing.PointF location = destination.Location;
            VerticalSpan span = new VerticalSpan(location.Y, destination.Height);
            this.GetBrushState().tly(span);
        }

        System.Drawing.SolidBrush solidBrush =
            (object)this.GetSurface().aegl() as System.Drawing.SolidBrush;
        // A solid brush with alpha 0 takes the plain image overload without the raster code; any
        // other brush, including non-solid ones, is passed along with the raster code cast to
        // uint.
        if (solidBrush != null && solidBrush.Color.A == 0)
        {
            this.Context()
                .xol(
                    (System.Drawing.Image)bitmap,
                    destination,
                    source,
                    System.Drawing.GraphicsUnit.Pixel
                );
        }
        else
        {
            this.Context()
                .xol(
                    (System.Drawing.Image)bitmap,
                    this.GetSurface().aegl(),
                    destination,
                    source,
                    (uint)rasterCode
                );
        }

        if (bitmap != null)
        {
            bitmap.Dispose();
        }
    }

    /// <summary>
    /// Reads one field of the transform, takes its arcsine and converts radians to degrees; 0.5
    /// gives 30, and values outside -1 to 1 give NaN from Math.Asin.
    /// </summary>
    private float ArcSineDegrees(TransformData transform)
    {
        float minor = transform.arhp.arhs;
        double argument = minor;

        double asin = System.Math.Asin(argument);

        float degrees = (float)(asin * 180d / 3.141592653589793);

        return degrees;
    }
}

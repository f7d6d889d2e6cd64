internal partial class MetafileRenderer : EmfRenderBase
{
    /// <summary>
    /// Works out a StringFormat and a shifted drawing point for the text, based on the surface's
    /// current text-alignment flags. The location is passed by reference and is moved so the text's
    /// anchor matches the alignment; for example, a 40-unit-wide string with centered alignment has
    /// X moved left by 20.
    /// </summary>
    private System.Drawing.StringFormat BuildTextFormat(string text, DeviceContextInfo context, ref System.Drawing.PointF location)
    {
        if (text == null)
            throw new System.ArgumentNullException(LanvoDex.Actions.PdfNamedAction.b("", 12));

        SizeL size = default(SizeL);
        // Measures the text on the surface handle, then converts the measured width to logical
        // units; the result is used only for the horizontal shifts below.
        GdiNative.GetTextExtentPoint32(Surface().aauo(), text, text.Length, out size);
        float textWidth = ToLogicalWidth((float)size.amgg);
        LanvoDex.Native.TA_TEXT_ALIGN align = Surface().aava();
        // Clones GenericTypographic so that the alignment changes below apply only to the new copy
        // and not to the shared static instance.
        System.Drawing.StringFormat format = System.Drawing.StringFormat.GenericTypographic.Clone() as System.Drawing.StringFormat;

        // When the update-current-position flag is set, the caller's location is replaced by the
        // surface's current position converted to device coordinates, before any alignment shift.
        if (((int)align & (int)LanvoDex.Native.TA_TEXT_ALIGN.TA_UPDATECP) > 0)
            location = ToDevicePoint(Surface().aaux());

        // The TA_CENTER mask is compared against both TA_CENTER and TA_RIGHT, so it is meant to
        // keep every horizontal alignment bit. If none of the three values matches, the format
        // keeps its cloned alignment and X is left unchanged.
        LanvoDex.Native.TA_TEXT_ALIGN horizontal = align & LanvoDex.Native.TA_TEXT_ALIGN.TA_CENTER;
        if (horizontal == LanvoDex.Native.TA_TEXT_ALIGN.TA_CENTER)
        {
            format.Alignment = System.Drawing.StringAlignment.Center;
            location.X -= textWidth / 2.0F;
        }
        else if (horizontal == LanvoDex.Native.TA_TEXT_ALIGN.TA_RIGHT)
        {
            format.Alignment = System.Drawing.StringAlignment.Far;
            location.X -= textWidth;
        }
        else if (horizontal == LanvoDex.Native.TA_TEXT_ALIGN.TA_LEFT)
        {
            format.Alignment = System.Drawing.StringAlignment.Near;
        }

        // Vertical bits are taken the same way, with the TA_BASELINE mask. Baseline, bottom and
        // top each get their own Y shift and LineAlignment.
        LanvoDex.Native.TA_TEXT_ALIGN vertical = align & LanvoDex.Native.TA_TEXT_ALIGN.TA_BASELINE;
        if (vertical == LanvoDex.Native.TA_TEXT_ALIGN.TA_BASELINE)
        {
            System.Drawing.Font font = backBuffer;
            // Scales the family's cell ascent from design units to points. For example, a 12 pt
            // font with em height 2048 and ascent 1854 gives about 10.86, so Y moves up by about
            // 11.36 with the extra 0.5.
            float ascent = font.SizeInPoints / font.FontFamily.GetEmHeight(font.Style) * font.FontFamily.GetCellAscent(font.Style);
            location.Y -= ascent + 0.5F;
            format.LineAlignment = System.Drawing.StringAlignment.Center;
        }
        else if (vertical == LanvoDex.Native.TA_TEXT_ALIGN.TA_BOTTOM)
        {
            // The bottom offset is the difference between these two metrics of the context.
            float descent = context.ampn.amfz - context.ampn.amgb;
            location.Y -= descent;
            format.LineAlignment = System.Drawing.StringAlignment.Far;
        }
        else if (vertical == LanvoDex.Native.TA_TEXT_ALIGN.TA_TOP)
        {
            format.LineAlignment = System.Drawing.StringAlignment.Near;
        }

        // RTL reading only adds the right-to-left direction flag; it does not change the alignment
        // chosen above.
        if (((int)align & (int)LanvoDex.Native.TA_TEXT_ALIGN.TA_RTLREADING) > 0)
            format.FormatFlags |= System.Drawing.StringFormatFlags.DirectionRightToLeft;

        return format;
    }

    /// <summary>
    /// Draws the text into the layout rectangle with the current surface colour, or adds it to a
    /// path when the surface reports path mode. The format passed in may be modified here.
    /// </summary>
    private void DrawText(string text, System.Drawing.StringFormat format, System.Drawing.RectangleF bounds, DeviceContextInfo context, float[] widths)
    {
        if (text == null)
            throw new System.ArgumentNullException(LanvoDex.Actions.PdfNamedAction.b("", 2));
        if (format == null)
            throw new System.ArgumentNullException(LanvoDex.Actions.PdfNamedAction.b("", 2));

        // The backBuffer font wins over the surface font.
        System.Drawing.Font font;
        if (backBuffer == null)
            font = Surface().aaur();
        else
            font = backBuffer;

        // In path mode the glyph outlines go into the surface path at the layout's top-left
        // corner, using the size in points as em size. Nothing is painted, and the rotation
        // follow-up at the end is skipped.
        if (Surface().aauy() && font != null)
        {
            Surface().aauu().AddString(text, font.FontFamily, (int)font.Style, font.SizeInPoints, bounds.Location, format);
            return;
        }

        if (font == null)
            return;

        using (System.Drawing.Brush brush = new System.Drawing.SolidBrush(Surface().aavb()))
        {
            System.Drawing.RectangleF layout = bounds;
            // Manual placement from the per-character widths is used only for right-to-left text
            // that is not Near-aligned. For example, widths {10, 12, 8} sum to 30, so a 50-wide
            // centered layout moves right by 10.
            if (widths != null
                && format.Alignment != System.Drawing.StringAlignment.Near
                && (format.FormatFlags & System.Drawing.StringFormatFlags.DirectionRightToLeft) != 0)
            {
                float totalWidth = 0f;
                for (int index = 0; index < widths.Length; index++)
                    totalWidth += widths[index];

                if (format.Alignment == System.Drawing.StringAlignment.Center)
                {
                    layout.X += (layout.Width - totalWidth) / 2f;
                    format.Alignment = System.Drawing.StringAlignment.Near;
                }
                else
                {
                    bool alignedToEnd = (format.FormatFlags & System.Drawing.StringFormatFlags.DirectionRightToLeft) != 0
                        ? format.Alignment == System.Drawing.StringAlignment.Near
                        : format.Alignment == System.Drawing.StringAlignment.Far;
                    if (alignedToEnd)
                        layout.X += layout.Width - totalWidth;
                }

                // After the layout has been moved, alignment is pinned to the reading-start edge
                // so the drawing call does not apply the offset a second time. The caller's format
                // object stays changed after this method returns.
                format.Alignment = (format.FormatFlags & System.Drawing.StringFormatFlags.DirectionRightToLeft) != 0
                    ? System.Drawing.StringAlignment.Far
                    : System.Drawing.StringAlignment.Near;
            }

            // The savedTransform value takes priority over the surface value as the extra
            // argument; when both are zero, the overload without it is used.
            if (savedTransform != 0f)
                oha().uwf(text, font, brush, layout, format, savedTransform);
            else if (Surface().aavg() != 0f)
                oha().uwf(text, font, brush, layout, format, Surface().aavg());
            else
                oha().uwf(text, font, brush, layout, format);
        }

        // Runs whenever the surface value is nonzero, even if savedTransform was the one used for
        // drawing.
        if (Surface().aavg() != 0f)
            oha().uwf(Surface().aaup());
    }

    private LanvoDex.Native.MAPPING_MODE GetMappingMode()
    {
        int mode = GdiNative.GetMapMode(Surface().aauo());
        return (LanvoDex.Native.MAPPING_MODE)mode;
    }

    /// <summary>
    /// Returns a zero-filled buffer when the pointer is zero. A negative length throws when the
    /// array is allocated.
    /// </summary>
    private byte[] ReadBytes(System.IntPtr source, int length)
    {
        byte[] buffer = new byte[length];
        if (source != System.IntPtr.Zero)
            System.Runtime.InteropServices.Marshal.Copy(source, buffer, 0, length);
        return buffer;
    }

    /// <summary>
    /// Creates a bitmap only when all sizes are positive; otherwise null is passed to the draw
    /// call. The bitmap is disposed once drawing is done.
    /// </summary>
    private void DrawRaster(int width, uint height, System.IntPtr bits, System.IntPtr bitmapInfo, System.Drawing.RectangleF destination, System.Drawing.RectangleF source, LanvoDex.Native.RASTER_CODE rasterOperation, int colorUsage)
    {
        System.Drawing.Bitmap bitmap = null;
        if (width > 0 && height > 0u && destination.Width > 0f && destination.Height > 0f)
            bitmap = CreateBitmapFromHandle(width, height, bits, bitmapInfo, colorUsage);

        // The span is registered only for a positive height with a nonzero top edge, so a
        // destination at Y = 0 is skipped.
        if (destination.Height > 0f && destination.Location.Y != 0f)
        {
            System.Drawing.PointF origin = destination.Location;
            Span span = new Span(origin.Y, destination.Height);
            BrushTable().rjf(span);
        }

        System.Drawing.SolidBrush solidBrush = (object)Surface().aaus() as System.Drawing.SolidBrush;
        // A fully transparent solid brush draws the image plainly and ignores the raster
        // operation. Any other brush, including non-solid ones, goes through the overload that
        // takes the brush and the operation code.
        if (solidBrush != null && solidBrush.Color.A == 0)
            oha().uwf((System.Drawing.Image)bitmap, destination, source, System.Drawing.GraphicsUnit.Pixel);
        else
            oha().uwf((System.Drawing.Image)bitmap, Surface().aaus(), destination, source, (uint)rasterOperation);

        if (bitmap != null)
            bitmap.Dispose();
    }

    /// <summary>
    /// Converts the sine held in the slope into degrees. For example, 0.5 gives 30, results lie
    /// between -90 and 90, and a value outside -1..1 gives NaN.
    /// </summary>
    private float GetAngleDegrees(SlopeInfo slope)
    {
        float sine = slope.amej.amem;
        double radians = System.Math.Asin(sine);
        return (float)(radians * 180d / System.Math.PI);
    }
}

/// <summary>
/// Forwards every style property to the next filter in the chain. Each setter writes the inner
/// value first and then raises OnChanged with a key, so listeners see the new value.
/// </summary>
internal sealed class LayerWrapper : ChainedFilter, ITextStyle
{
    public LayerWrapper(LanvoDex.General.Render.ViewLayer.LayerType layerType) : base(new DefaultLayer(layerType))
    {
    }

    public LayerWrapper(ITextStyle inner) : base(inner)
    {
    }

    [System.Runtime.CompilerServices.SpecialName]
    public double GetLineWidth()
    {
        return Inner().GetLineWidth();
    }

    [System.Runtime.CompilerServices.SpecialName]
    public void SetLineWidth(double value)
    {
        Inner().SetLineWidth(value);
        OnChanged(LanvoDex.Actions.PdfNamedAction.b("", 1));
    }

    [System.Runtime.CompilerServices.SpecialName]
    public double Leading()
    {
        return Inner().Leading();
    }

    [System.Runtime.CompilerServices.SpecialName]
    public void SetMiterLimit(double value)
    {
        Inner().SetMiterLimit(value);
        OnChanged(LanvoDex.Actions.PdfNamedAction.b("", 1));
    }

    [System.Runtime.CompilerServices.SpecialName]
    public double Kerning()
    {
        return Inner().Kerning();
    }

    [System.Runtime.CompilerServices.SpecialName]
    public void SetFlatness(double value)
    {
        Inner().SetFlatness(value);
        OnChanged(LanvoDex.Actions.PdfNamedAction.b("", 9));
    }

    [System.Runtime.CompilerServices.SpecialName]
    public IFontDefinition ClipRegion()
    {
        return Inner().ClipRegion();
    }

    [System.Runtime.CompilerServices.SpecialName]
    public void SetClipRegion(IFontDefinition value)
    {
        Inner().SetClipRegion(value);
        OnChanged(LanvoDex.Actions.PdfNamedAction.b("", 9));
    }

    [System.Runtime.CompilerServices.SpecialName]
    public double FontSize()
    {
        return Inner().FontSize();
    }

    [System.Runtime.CompilerServices.SpecialName]
    public void SetOpacity(double value)
    {
        Inner().SetOpacity(value);
        OnChanged(LanvoDex.Actions.PdfNamedAction.b("", 17));
    }

    [System.Runtime.CompilerServices.SpecialName]
    public LanvoDex.General.Render.ViewLayer.Entities.TextRenderingMode RenderMode()
    {
        return Inner().RenderMode();
    }

    [System.Runtime.CompilerServices.SpecialName]
    public void SetTextRenderingMode(LanvoDex.General.Render.ViewLayer.Entities.TextRenderingMode value)
    {
        Inner().SetTextRenderingMode(value);
        OnChanged(LanvoDex.Actions.PdfNamedAction.b("", 9));
    }

    [System.Runtime.CompilerServices.SpecialName]
    public double Rise()
    {
        return Inner().Rise();
    }

    [System.Runtime.CompilerServices.SpecialName]
    public void SetCharacterSpacing(double value)
    {
        Inner().SetCharacterSpacing(value);
        OnChanged(LanvoDex.Actions.PdfNamedAction.b("", 6));
    }

    [System.Runtime.CompilerServices.SpecialName]
    public double HorizontalScale()
    {
        return Inner().HorizontalScale();
    }

    [System.Runtime.CompilerServices.SpecialName]
    public void SetWordSpacing(double value)
    {
        Inner().SetWordSpacing(value);
        OnChanged(LanvoDex.Actions.PdfNamedAction.b("", 14));
    }

    [System.Runtime.CompilerServices.SpecialName]
    public IGraphicsState TextMatrix()
    {
        return Inner().TextMatrix();
    }

    [System.Runtime.CompilerServices.SpecialName]
    public IGraphicsState LineMatrix()
    {
        return Inner().LineMatrix();
    }

    [System.Runtime.CompilerServices.SpecialName]
    public object Tag()
    {
        return Inner().Tag();
    }

    [System.Runtime.CompilerServices.SpecialName]
    public void SetTag(object value)
    {
        Inner().SetTag(value);
        OnChanged(LanvoDex.Actions.PdfNamedAction.b("", 2));
    }

    /// <summary>
    /// Casts the next link to ITextStyle; a link of another type throws InvalidCastException on
    /// first use.
    /// </summary>
    [System.Runtime.CompilerServices.SpecialName]
    private ITextStyle Inner()
    {
        return (ITextStyle)Next();
    }

    /// <summary>
    /// Wraps a clone of the inner style, not the inner itself, so later setter calls on the copy go
    /// to a separate inner object.
    /// </summary>
    public override object Clone2()
    {
        ITextStyle copy = (ITextStyle)Inner().Clone();
        return new LayerWrapper(copy);
    }
}

internal class EqualsOperation : ActionOperandBase, IStackConsumer
{
    public override void Execute(System.Collections.Generic.Stack<object> stack)
    {
        // The first Pop is the top operand, and its Equals is called with the one below. Boxed
        // values of different types, such as int 1 and double 1.0, compare false; fewer than two
        // items throws InvalidOperationException.
        stack.Push(stack.Pop().Equals(stack.Pop()));
    }
}

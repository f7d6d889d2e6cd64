/*
 * Converts EMF text and bitmap records into drawing calls on a PDF graphics target, using the
 * device context behind GetGraphics for alignment, colour, mapping mode and spacing.
 * CreateStringFormat reads the context's text-alignment flags, moves the reference point to match,
 * and returns a StringFormat that DrawTextLine then uses to draw the text. DrawTextLine either
 * adds the text to an open path or paints it with a brush in the context's text colour. DrawBitmap
 * builds an image from native header and pixel pointers and draws it with or without the current
 * brush. StackEqualsOperation compares the top two values on an evaluation stack.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Runtime.InteropServices;
using LanvoDex.Native;

internal partial class EmfRecordRenderer : MetafileRenderBase
{
    #region Private Methods

    /// <summary>
    /// The format is a clone, so changing its alignment leaves the shared GenericTypographic
    /// instance unchanged. The location is shifted in place so that its X and Y match the alignment
    /// given by the flags.
    /// </summary>
    private StringFormat CreateStringFormat(string text, StringFormatState state, ref PointF location)
    {
        if (text == null)
            throw new ArgumentNullException("text");

        StringFormat format = StringFormat.GenericTypographic.Clone() as StringFormat;
        GlyphExtent textSize = default(GlyphExtent);
        GdiNative.GetTextExtentPoint32(GetGraphics().GetHdc(), text, text.Length, out textSize);
        // The measured width is converted with TransformSizeToVer before it is used for the
        // horizontal shifts below.
        float textWidth = TransformSizeToVer(textSize.Width);
        TA_TEXT_ALIGN flag = GetGraphics().GetTextAlign();

        if ((flag & TA_TEXT_ALIGN.TA_UPDATECP) > 0)
        {
            location = TransformPoint(GetGraphics().GetCurrentPosition());
        }

        // Masking with TA_BASELINE keeps only the vertical alignment bits, so va is baseline,
        // bottom or top.
        TA_TEXT_ALIGN va = flag & TA_TEXT_ALIGN.TA_BASELINE;

        if (va == TA_TEXT_ALIGN.TA_BASELINE)
        {
            Font font = textFont;
            // Ascent in points is the font size times cell ascent over em height. For example, 12
            // pt with an em height of 2048 and an ascent of 1854 gives about 10.86, so Y moves up
            // by about 11.36.
            float ascent = font.SizeInPoints / font.FontFamily.GetEmHeight(font.Style) * font.FontFamily.GetCellAscent(font.Style);
            location.Y -= ascent + 0.5f;
            format.LineAlignment = StringAlignment.Center;
        }
        else if (va == TA_TEXT_ALIGN.TA_BOTTOM)
        {
            float descent = state.Metrics.Height - state.Metrics.Ascent;
            location.Y -= descent;
            format.LineAlignment = StringAlignment.Far;
        }
        else if (va == TA_TEXT_ALIGN.TA_TOP)
        {
            format.LineAlignment = StringAlignment.Near;
        }

        TA_TEXT_ALIGN ha = flag & TA_TEXT_ALIGN.TA_CENTER;

        if (ha == TA_TEXT_ALIGN.TA_CENTER)
        {
            format.Alignment = StringAlignment.Center;
            // Centred text moves left by half its width. For example, a width of 100 shifts X by
            // 50.
            location.X -= textWidth / 2;
        }
        else if (ha == TA_TEXT_ALIGN.TA_RIGHT)
        {
            format.Alignment = StringAlignment.Far;
            location.X -= textWidth;
        }
        else if (ha == TA_TEXT_ALIGN.TA_LEFT)
        {
            format.Alignment = StringAlignment.Near;
        }

        if ((flag & TA_TEXT_ALIGN.TA_RTLREADING) > 0)
        {
            format.FormatFlags |= StringFormatFlags.DirectionRightToLeft;
        }

        return format;
    }


    private void DrawTextLine(string text, StringFormat format, RectangleF bounds, StringFormatState state, float[] dx)
    {
        if (text == null)
            throw new ArgumentNullException("text");
        if (format == null)
            throw new ArgumentNullException("format");

        Font font = textFont;
        if (font == null)
            font = GetGraphics().GetFont();

        // While a path is open, the text becomes path outlines instead of painted glyphs.
        if (GetGraphics().IsPathActive() && font != null)
        {
            GetGraphics().GetPath().AddString(text, font.FontFamily, (int)font.Style,
                    font.SizeInPoints, bounds.Location, format);
            return;
        }

        if (font == null)
            return;

        Brush textBrush = null;
        try
        {
            textBrush = new SolidBrush(GetGraphics().GetTextColor());

            RectangleF layoutBounds = bounds;
            // For right-to-left text with explicit advances that is not near-aligned, the advances
            // are summed. Centred text is then offset by half the unused width, and the alignment
            // becomes Far. For example, a width of 200 with advances totalling 120 moves X by 40.
            if (dx != null && format.Alignment != StringAlignment.Near
                && (format.FormatFlags & StringFormatFlags.DirectionRightToLeft) != 0)
            {
                float formatWidth = 0f;
                float width;
                for (int i = 0; i < dx.Length; i++)
                {
                    width = dx[i];
                    formatWidth += width;
                }

                if (format.Alignment == StringAlignment.Center)
                {
                    layoutBounds.X += (layoutBounds.Width - formatWidth) / 2;
                }

                format.Alignment = StringAlignment.Far;
            }

            // A nonzero transformHandle takes precedence over character extra spacing when
            // choosing the DrawString overload.
            if (transformHandle != 0f)
            {
                GetPdfGraphics().DrawString(text, font, textBrush, layoutBounds, format, transformHandle);
            }
            else if (GetGraphics().GetCharacterExtra() == 0f)
            {
                GetPdfGraphics().DrawString(text, font, textBrush, layoutBounds, format);
            }
            else
            {
                GetPdfGraphics().DrawString(text, font, textBrush, layoutBounds, format, GetGraphics().GetCharacterExtra());
            }
        }
        finally
        {
            if (textBrush != null)
                textBrush.Dispose();
        }

        // After text is drawn with extra spacing, the PDF character spacing is set from the
        // context's spacing.
        if (GetGraphics().GetCharacterExtra() != 0f)
        {
            GetPdfGraphics().SetCharacterSpacing(GetGraphics().GetCharacterSpacing());
        }
    }
    /// <summary>
    /// Returns mapping mode for Device Context
    /// </summary>
    /// <returns>The current mapping mode of DC</returns>
    private MAPPING_MODE GetMappingMode()
    {
        int iMapMode = GdiNative.GetMapMode(GetGraphics().GetHdc());
        return (MAPPING_MODE)iMapMode;
    }

    /// <summary>
    /// A zero pointer yields a zero-filled array of the requested length.
    /// </summary>
    private byte[] ReadBytes(IntPtr pBytes, int length)
    {
        byte[] bytes = new byte[length];
        if (pBytes != IntPtr.Zero)
        {
            Marshal.Copy(pBytes, bytes, 0, length);
        }

        return bytes;
    }


    private void DrawBitmap(int infoSize, uint bitsSize, IntPtr infoPtr, IntPtr bitsPtr, RectangleF destRect, RectangleF srcRect, RASTER_CODE rasterCode, int usage)
    {
        Bitmap image = null;
        // The image is created only when both native sizes are positive and the destination has
        // area.
        if (infoSize > 0 && bitsSize > 0 && destRect.Width > 0f && destRect.Height > 0f)
        {
            image = CreateBitmap(infoSize, bitsSize, infoPtr, bitsPtr, usage);
        }

        if (destRect.Height > 0f && destRect.Location.Y != 0f)
        {
            PointF location = destRect.Location;
            VerticalSpan span = new VerticalSpan(location.Y, destRect.Height);
            GetBrushObject().AddSpan(span);
        }

        // A fully transparent solid brush draws the image without the raster operation. Any other
        // brush is combined using rasterCode.
        if (GetGraphics().GetBrush() is SolidBrush && ((SolidBrush)GetGraphics().GetBrush()).Color.A == 0)
        {
            GetPdfGraphics().DrawImage(image, destRect, srcRect, GraphicsUnit.Pixel);
        }
        else
        {
            GetPdfGraphics().DrawImage(image, GetGraphics().GetBrush(), destRect, srcRect, (uint)rasterCode);
        }

        if (image != null)
            image.Dispose();
    }
    private float GetRotationAngle(GlyphTransform transform)
    {
        // The angle is the arcsine of M12 in degrees, so it ranges from -90 to 90. For example, an
        // M12 of 0.5 gives 30.
        float ratio = transform.Matrix.M12;
        double sine = ratio;
        double angle = Math.Asin(sine);
        return (float)(angle * 180 / Math.PI);
    }

    #endregion
}

internal class StackEqualsOperation : StackOperation, IStackOperation
{
    /// <summary>
    /// The top value calls Equals on the one below it, and a Boolean result is pushed.
    /// Stack&lt;T&gt;.Pop throws when fewer than two values are present.
    /// </summary>
    public override void Execute(Stack<object> stack)
    {
        stack.Push(stack.Pop().Equals(stack.Pop()));
    }
}

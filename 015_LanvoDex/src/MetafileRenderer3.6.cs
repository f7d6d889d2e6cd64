/*
 * Turns GDI-style metafile records into drawing calls on the owner. Text is either added to an
 * open path or drawn with a brush in the current text color and rotation. Raster images are
 * rebuilt from DIB memory and drawn with or without a raster operation. Font, colors, brush, path
 * and escapement come from the Gdi() state, and native memory is read through pointers the caller
 * passes in.
 */
using System;
using System.Drawing;
using System.Runtime.InteropServices;
using LanvoDex.Native;

internal partial class MetafileRenderer3 : MetafileRenderContext
{
    // Methods

    private void DrawFormattedString(string text,
        StringFormat format, RectangleF layoutRect, LogFont2 logFont, float[] charWidths)
    {
        if (text == null)
        {
            throw new ArgumentNullException(
                LanvoDex.Actions.PdfNamedAction.b("", 12));
        }

        if (format == null)
        {
            throw new ArgumentNullException(
                LanvoDex.Actions.PdfNamedAction.b("", 12));
        }

        // A font set on this renderer takes precedence, and the font selected in the GDI state is
        // only the fallback.
        Font font = currentFont;

        if (currentFont == null)
        {
            font = Gdi().SelectedFont();
        }

        if (Gdi().IsPathOpen() && font != null)
        {
            // While a path is open, the glyph outlines join that path instead of being painted,
            // and no brush is created.
            Gdi().CurrentPath().AddString(text, font.FontFamily, (int)font.Style,
                font.SizeInPoints, layoutRect.Location, format);

            return;
        }

        if (font == null)
        {
            return;
        }

        Brush brush = new SolidBrush(Gdi().TextColor());

        try
        {
            RectangleF bounds = layoutRect;

            bool isRightToLeft = (format.FormatFlags &
                StringFormatFlags.DirectionRightToLeft) != 0;

            // Only right-to-left text with known character widths and a non-Near alignment is
            // repositioned by hand, and the passed format is changed in place. For example, with a
            // layout width of 100, character widths summing to 60 and centred alignment, X
            // increases by 20.
            if (charWidths != null && format.Alignment != StringAlignment.Near
                && isRightToLeft)
            {
                float totalWidth = 0f;

                for (int index = 0; index < charWidths.Length; index++)
                {
                    totalWidth += charWidths[index];
                }

                if (format.Alignment == StringAlignment.Center)
                {
                    bounds.X += (bounds.Width - totalWidth) / 2f;

                    format.Alignment = StringAlignment.Near;
                }
                else
                {
                    bool alignToEnd = isRightToLeft
                        ? format.Alignment == StringAlignment.Near
                        : format.Alignment == StringAlignment.Far;

                    if (alignToEnd)
                    {
                        bounds.X += bounds.Width - totalWidth;
                    }
                }

                // Within this branch isRightToLeft is true, so the alignment always ends as Far.
                format.Alignment = isRightToLeft
                    ? StringAlignment.Far
                    : StringAlignment.Near;
            }

            // An explicit text rotation takes precedence over the GDI escapement, and with neither
            // set the plain overload draws unrotated text.
            if (textRotation != 0f)
            {
                Owner().Draw(text, font, brush, bounds, format, textRotation);
            }
            else if (Gdi().Escapement() != 0f)
            {
                Owner().Draw(text, font, brush, bounds, format, Gdi().Escapement());
            }
            else
            {
                Owner().Draw(text, font, brush, bounds, format);
            }
        }
        finally
        {
            if (brush != null)
            {
                brush.Dispose();
            }
        }

        // Runs after the brush is disposed and only when there is an escapement, handing the saved
        // transform back to the owner.
        if (Gdi().Escapement() != 0f)
        {
            Owner().Draw(Gdi().SavedTransform());
        }
    }

    private MAPPING_MODE GetMappingMode()
    {
        return (MAPPING_MODE)NativeGdi.GetMapMode(Gdi().Hdc());
    }

    private byte[] CopyToByteArray(IntPtr source, int length)
    {
        byte[] array = new byte[length];

        // A zero pointer yields a zero-filled array of the requested length, and a negative length
        // throws OverflowException.
        if (source != IntPtr.Zero)
        {
            Marshal.Copy(source, array, 0, length);
        }

        return array;
    }

    private void DrawRasterImage(int infoSize, uint bitsSize,
        IntPtr infoPointer, IntPtr bitsPointer, RectangleF destRect, RectangleF srcRect,
        RASTER_CODE rasterCode, int colorUsage)
    {
        Bitmap bitmap = null;

        // No bitmap is built for empty DIB data or a zero-area destination, and null is then
        // passed to Draw.
        if (infoSize > 0 && bitsSize > 0u && destRect.Width > 0f
            && destRect.Height > 0f)
        {
            bitmap = CreateBitmapFromDib(infoSize,
                bitsSize, infoPointer, bitsPointer, colorUsage);
        }

        if (srcRect.Height > 0f && destRect.Location.Y != 0f)
        {
            PointF point = destRect.Location;

            Dimensions2 band = new Dimensions2(point.Y, destRect.Height);

            Brush().Update(band);
        }

        // A fully transparent solid brush selects the overload without brush and raster code, and
        // any other brush goes to the raster-operation overload.
        if (Gdi().SelectedBrush() is SolidBrush
            && ((SolidBrush)Gdi().SelectedBrush()).Color.A == 0)
        {
            Owner().Draw(bitmap, destRect, srcRect, GraphicsUnit.Pixel);
        }
        else
        {
            Owner().Draw(bitmap, Gdi().SelectedBrush(), destRect, srcRect, (uint)rasterCode);
        }

        if (bitmap != null)
        {
            bitmap.Dispose();
        }
    }

    private float GetAngleDegrees(MwtRecord record)
    {
        float sine = record.Header.Sine;

        // Math.Asin limits the result to -90..90 degrees: a sine of 0.5 gives 30, and a sine
        // outside -1..1 yields NaN.
        float degrees = (float)(Math.Asin(sine) * 180.0 / Math.PI);

        return degrees;
    }
}

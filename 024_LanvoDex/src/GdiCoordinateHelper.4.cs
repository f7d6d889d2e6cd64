/*
 * Renders text and DIB image blocks onto a canvas, using the font, colours, brush, escapement and
 * transform held by a device context. DrawAlignedString picks a font, then either adds the text to
 * the context's open path or paints it with a solid brush in the context's text colour, rotated by
 * worldTransform or by the escapement. DrawImageBlock builds a bitmap from unmanaged DIB header
 * and bit pointers, registers a vertical range with Brush(), and draws either a plain image or a
 * raster-operation blit, depending on the current brush. Small helpers read the GDI mapping mode,
 * copy unmanaged bytes and turn a shear factor into an angle.
 */
using System;
using System.Drawing;
using System.Runtime.InteropServices;
using LanvoDex.Native;

internal partial class GdiCoordinateHelper :MetafileSizes
{

        private void DrawAlignedString(string text, StringFormat format, RectangleF layoutRect, NativeFontHandle fontHandle, float[] advances)
        {
            Font font;
            if (text == null)
            {
                throw new ArgumentNullException(nameof(format));
            }
            if (format == null)
            {
                throw new ArgumentNullException(nameof(format));
            }
            // The owned font is preferred, and the device context's current font is the fallback.
            // If both are null, nothing is drawn on either the path branch or the paint branch.
            font = ownedResource;
            if (font == null)
            {
                font = DeviceContext().CurrentFont();
            }
            // While a path is open, the text becomes path geometry instead of pixels, so no brush
            // is created on this branch.
            if (DeviceContext().IsPathOpen())
            {
                if (font == null)
                {
                    return;
                }
                // The font style is cast to int for AddString's style argument, and the size in
                // points is passed as the em size.
                DeviceContext().Path().AddString(text, font.FontFamily, (int)font.Style, font.SizeInPoints, layoutRect.Location, format);
                return;
            }
            if (font == null)
            {
                return;
            }
            // The brush takes the context's text colour and is disposed in the finally block, even
            // if a Draw call throws.
            SolidBrush br = new SolidBrush(DeviceContext().TextColor());
            try
            {
                if (advances == null)
                {
                    // A nonzero worldTransform overrides the escapement. When both are zero, the
                    // text is drawn unrotated.
                    if (worldTransform != 0f)
                    {
                        Canvas().Draw(text, font, br, layoutRect, format, worldTransform);
                    }
                    else if (DeviceContext().Escapement() == 0f)
                    {
                        Canvas().Draw(text, font, br, layoutRect, format);
                    }
                    else
                    {
                        Canvas().Draw(text, font, br, layoutRect, format, DeviceContext().Escapement());
                    }
                }
                else
                {
                    RectangleF rect = layoutRect;
                    // This branch is entered only for Center or Far alignment together with the
                    // right-to-left flag. The StringFormat passed in is modified in place, so its
                    // Alignment stays changed after the method returns.
                    if (format.Alignment != StringAlignment.Near && (format.FormatFlags & StringFormatFlags.DirectionRightToLeft) != 0)
                    {
                        // The advances sum to the total width of the run, which is needed to place
                        // it inside the layout box.
                        float width = 0f;
                        int j = 0;
                        while (j < advances.Length)
                        {
                            float num = advances[j];
                            width += num;
                            j++;
                        }
                        if (format.Alignment == StringAlignment.Center)
                        {
                            // For example, a box 100 wide and advances summing to 60 move X right
                            // by (100 - 60) / 2 = 20.
                            rect.X += (rect.Width - width) / 2;
                            format.Alignment = StringAlignment.Near;
                        }
                        else
                        {
                            bool shiftToEnd;
                            if ((format.FormatFlags & StringFormatFlags.DirectionRightToLeft) != 0)
                            {
                                shiftToEnd = format.Alignment == StringAlignment.Near;
                            }
                            else
                            {
                                shiftToEnd = format.Alignment == StringAlignment.Far;
                            }
                            if (shiftToEnd)
                            {
                                rect.X += rect.Width - width;
                            }
                        }
                        if ((format.FormatFlags & StringFormatFlags.DirectionRightToLeft) != 0)
                        {
                            format.Alignment = StringAlignment.Far;
                        }
                        else
                        {
                            format.Alignment = StringAlignment.Near;
                        }
                    }
                    if (worldTransform != 0f)
                    {
                        Canvas().Draw(text, font, br, layoutRect, format, worldTransform);
                    }
                    else if (DeviceContext().Escapement() == 0f)
                    {
                        Canvas().Draw(text, font, br, layoutRect, format);
                    }
                    else
                    {
                        Canvas().Draw(text, font, br, layoutRect, format, DeviceContext().Escapement());
                    }
                }
            }
            finally
            {
                if (br != null)
                {
                    br.Dispose();
                }
            }
            // Only after drawing with a nonzero escapement is the device context's transform
            // passed to the canvas again.
            if (DeviceContext().Escapement() == 0f)
            {
                return;
            }
            Canvas().Draw(DeviceContext().Transform());
        }

        /// <summary>
        /// This queries GDI for the mapping mode of the context's handle and casts the raw integer
        /// to MAPPING_MODE. GetMapMode returns zero if the call fails.
        /// </summary>
        private MAPPING_MODE MappingMode()
        {
            int mapMode = GdiNative.GetMapMode(DeviceContext().Handle());
            return (MAPPING_MODE)mapMode;
        }

        /// <summary>
        /// When the pointer is zero, a zero-filled buffer of the requested length is returned
        /// instead of copying. A negative length throws when the array is allocated.
        /// </summary>
        private byte[] ReadBytesFromPointer(nint pointer, int length)
        {
            byte[] buffer = new byte[length];
            if (pointer != IntPtr.Zero)
            {
                Marshal.Copy(pointer, buffer, 0, length);
            }
            return buffer;
        }

        private void DrawImageBlock(int infoSize, uint bitsSize, nint infoPointer, nint bitsPointer, RectangleF destRect, RectangleF srcRect, RASTER_CODE rasterOperation, int usage)
        {
            Bitmap bitmap = null;
            // A bitmap is decoded only when the header and bit sizes are positive and the
            // destination is non-empty. Otherwise bitmap stays null and is still passed to Draw
            // below.
            if (infoSize > 0 && bitsSize > 0 && destRect.Width > 0f && destRect.Height > 0f)
            {
                bitmap = CreateBitmapFromDib(infoSize, bitsSize, infoPointer, bitsPointer, usage);
            }
            if (destRect.Height > 0f)
            {
                PointF location = destRect.Location;
                // A vertical range is registered with Brush() only for a destination of positive
                // height that does not start at Y = 0.
                if (location.Y != 0f)
                {
                    VerticalRange clip = new VerticalRange(destRect.Location.Y, destRect.Height);
                    Brush().AddRange(clip);
                }
            }
            // A solid brush with alpha 0 contributes nothing, so the image is drawn plainly in
            // pixel units. Any other brush goes to the raster-operation draw, with the operation
            // code cast to uint.
            if (DeviceContext().CurrentBrush() is SolidBrush && (DeviceContext().CurrentBrush() as SolidBrush).Color.A == 0)
            {
                Canvas().Draw(bitmap, destRect, srcRect, GraphicsUnit.Pixel);
            }
            else
            {
                Canvas().Draw(bitmap, DeviceContext().CurrentBrush(), destRect, srcRect, (uint)rasterOperation);
            }
            if (bitmap != null)
            {
                bitmap.Dispose();
            }
        }

        private float ComputeSkewAngle(TransformState state)
        {
            float o = state.Current.ShearY;
            // ShearY is read as the sine of the skew. Math.Asin gives radians in [-π/2, π/2],
            // which are converted to degrees, so 0.5 gives 30. Values outside [-1, 1] produce NaN.
            return (float)(Math.Asin(o) * 180.0 / Math.PI);
        }
    }

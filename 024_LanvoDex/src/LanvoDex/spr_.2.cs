/*
 * Turns text-alignment flags into a StringFormat and draws strings and bitmaps for the partial
 * class spr᫋. The first text method measures the string with GetTextExtentPoint32, builds a
 * StringFormat from the flags returned by ᜈ().ᜌ(), and moves the caller's origin point through its
 * ref parameter. The second text method picks a font and then either adds the string to the path
 * from ᜈ().ᜎ() or paints it through ᜏ() with a solid brush. The image helpers read the GDI mapping
 * mode, copy unmanaged memory into a byte array, draw a bitmap with an optional clip and raster
 * code, and convert a sine value to degrees.
 */
using System;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Runtime.InteropServices;
using System.Drawing.Imaging;
using LanvoDex.Native;
using System.Drawing.Text;

namespace LanvoDex
{
        partial class spr᫋ : tx
        {
                #region text operations

                private StringFormat ᜀ(string A_0, sprᡡ A_1, ref PointF A_2)
                {
                        if (A_0 == null)
                                throw new ArgumentNullException(Localize.rs[METAERROR_NOFONT]);

                        NativeGDI.SIZE textSIZE = new NativeGDI.SIZE();
                        // The extent is measured in the device context from ᜈ().ᜏ(), and its cx is
                        // passed through ᜄ before it is used for the horizontal offsets below.
                        spr᷈.GetTextExtentPoint32(ᜈ().ᜏ(), A_0, A_0.Length, out textSIZE);
                        float workWidth = ᜄ((float)textSIZE.cx);
                        TA_TEXT_ALIGN align = ᜈ().ᜌ();

                        // The typographic format is cloned so the changes below go into a separate
                        // object, which is returned to the caller.
                        StringFormat format = StringFormat.GenericTypographic.Clone() as StringFormat;
                        if ((align & TA_TEXT_ALIGN.TA_RTLREADING) > 0)
                                format.FormatFlags |= StringFormatFlags.DirectionRightToLeft;
                        // With TA_UPDATECP set, the caller's point is replaced by the position
                        // derived from ᜈ().ᜃ(). Because A_2 is passed by ref, the caller sees the
                        // new point.
                        if ((align & TA_TEXT_ALIGN.TA_UPDATECP) > 0)
                                A_2 = ᜁ(ᜈ().ᜃ());

                        // In GDI, TA_LEFT is 0, TA_RIGHT is 2 and TA_CENTER is 6, so masking with
                        // TA_CENTER isolates the horizontal bits. For example, if workWidth is 80,
                        // centred text moves X left by 40 and right-aligned text moves it left by
                        // 80.
                        TA_TEXT_ALIGN horizontal = align & TA_TEXT_ALIGN.TA_CENTER;
                        if (horizontal == TA_TEXT_ALIGN.TA_CENTER)
                        {
                                format.Alignment = StringAlignment.Center;
                                A_2.X -= (workWidth / 2);
                        }
                        else if (horizontal == TA_TEXT_ALIGN.TA_RIGHT)
                        {
                                format.Alignment = StringAlignment.Far;
                                A_2.X -= workWidth;
                        }
                        else if (horizontal == TA_TEXT_ALIGN.TA_LEFT)
                        {
                                format.Alignment = StringAlignment.Near;
                        }

                        // TA_TOP is 0, TA_BOTTOM is 8 and TA_BASELINE is 24, so masking with
                        // TA_BASELINE isolates the vertical bits.
                        TA_TEXT_ALIGN vertical = align & TA_TEXT_ALIGN.TA_BASELINE;
                        if (vertical == TA_TEXT_ALIGN.TA_BASELINE)
                        {
                                // The ascent is the point size scaled by the cell ascent over the
                                // em height. For example, 12 points with an em height of 2048 and
                                // a cell ascent of 1854 gives about 10.86, so the origin moves
                                // about 11.36 once the extra 0.5 is added.
                                float ascent = (float)jtz.SizeInPoints / (float)jtz.FontFamily.GetEmHeight(jtz.Style) * (float)jtz.FontFamily.GetCellAscent(jtz.Style);
                                // When ᜈ().ᜋ() returns -90, the baseline offset is applied to X
                                // instead of Y.
                                if (ᜈ().ᜋ() == -90)
                                {
                                        A_2.X -= ascent + 0.5f;
                                }
                                else
                                {
                                        A_2.Y -= ascent + 0.5f;
                                }
                                format.LineAlignment = StringAlignment.Center;
                        }
                        else if (vertical == TA_TEXT_ALIGN.TA_BOTTOM)
                        {
                                format.LineAlignment = StringAlignment.Far;
                                // The bottom offset is the difference between the vdp and vdr
                                // values of A_1.ᜏ.
                                float workHeight = A_1.ᜏ.vdp - A_1.ᜏ.vdr;
                                A_2.Y -= workHeight;
                        }
                        else if (vertical == TA_TEXT_ALIGN.TA_TOP)
                        {
                                format.LineAlignment = StringAlignment.Near;
                        }

                        return format;
                }

                private void ᜀ(string A_0, StringFormat A_1, RectangleF A_2, sprᡡ A_3, float[] A_4)
                {
                        if (A_0 == null)
                                throw new ArgumentNullException(Localize.rs[METAERROR_NOFONT]);
                        if (A_1 == null)
                                throw new ArgumentNullException(Localize.rs[METAERROR_NOFONT]);

                        Font font;
                        // The font is chosen in this order: ᜈ().ᜐ() when jtz is null, a new bold
                        // Font when jtz is bold and its name matches the localized string, and
                        // otherwise jtz itself.
                        if (jtz == null)
                                font = ᜈ().ᜐ();
                        else if (jtz.Bold && jtz.Name == Localize.rs[METAERROR_NOFONT])
                                font = new Font(Localize.rs[METAERROR_NOFONT], jtz.Size, FontStyle.Bold);
                        else
                                font = jtz;

                        if (font == null)
                                return;

                        // When ᜈ().ᜑ() is true, the string goes into the path from ᜈ().ᜎ() at the
                        // rectangle's top-left corner instead of being painted, and no brush is
                        // created.
                        if (ᜈ().ᜑ())
                        {
                                ᜈ().ᜎ().AddString(A_0, font.FontFamily, (int)font.Style, font.SizeInPoints, A_2.Location, A_1);
                                return;
                        }

                        using (Brush brush = new SolidBrush(ᜈ().ᜍ()))
                        {
                                // The per-character widths in A_4 only matter when they are
                                // supplied, the format is right-to-left and the alignment is not
                                // Near. In that case the rectangle is repositioned by hand.
                                if (A_4 != null)
                                {
                                        RectangleF rec = A_2;
                                        if (A_1.Alignment != StringAlignment.Near && (A_1.FormatFlags & StringFormatFlags.DirectionRightToLeft) != 0)
                                        {
                                                float width = 0;
                                                float[] letterWidthArray = A_4;
                                                float letterWidth;
                                                // The character widths are summed to get the full
                                                // run width. For example, widths of 10, 20 and 30
                                                // give 60.
                                                for (int i = 0; i < letterWidthArray.Length; i++)
                                                {
                                                        letterWidth = letterWidthArray[i];
                                                        width += letterWidth;
                                                }

                                                if (A_1.Alignment == StringAlignment.Center)
                                                {
                                                        // Centred text moves right by half the unused width.
                                                        // A 100-wide rectangle holding a 60-wide run gives X
                                                        // += 20, and the alignment is then reset to Near.
                                                        rec.X += (rec.Width - width) / 2;
                                                        A_1.Alignment = StringAlignment.Near;
                                                }
                                                else
                                                {
                                                        bool shift;
                                                        if ((A_1.FormatFlags & StringFormatFlags.DirectionRightToLeft) != 0)
                                                                shift = A_1.Alignment == StringAlignment.Near;
                                                        else
                                                                shift = A_1.Alignment == StringAlignment.Far;
                                                        if (shift)
                                                                rec.X += rec.Width - width;
                                                }

                                                // The alignment is written back into the caller's
                                                // StringFormat object, so the change stays on A_1
                                                // after this call.
                                                if ((A_1.FormatFlags & StringFormatFlags.DirectionRightToLeft) != 0)
                                                        A_1.Alignment = StringAlignment.Far;
                                                else
                                                        A_1.Alignment = StringAlignment.Near;
                                        }
                                }

                                // When jty is non-zero, it is passed to the drawing call.
                                // Otherwise the call takes the value from ᜈ().ᜋ() only when that
                                // value is non-zero.
                                if (jty != 0)
                                {
                                        ᜏ().ᜀ(A_0, font, brush, A_2, A_1, jty);
                                }
                                else if (ᜈ().ᜋ() == 0)
                                {
                                        ᜏ().ᜀ(A_0, font, brush, A_2, A_1);
                                }
                                else
                                {
                                        ᜏ().ᜀ(A_0, font, brush, A_2, A_1, ᜈ().ᜋ());
                                }
                        }

                        // After drawing with a non-zero ᜈ().ᜋ(), ᜏ() is given the value from
                        // ᜈ().ᜆ().
                        if (ᜈ().ᜋ() != 0)
                        {
                                ᜏ().ᜀ(ᜈ().ᜆ());
                        }
                }

                #endregion

                #region draw image methods

                /// <summary>
                /// get the mapping mode of the current device context
                /// </summary>
                /// <returns>mapping mode</returns>
                private Native.MAPPING_MODE ᜃ()
                {
                        // The raw integer from GetMapMode on the ᜈ().ᜏ() handle is cast straight
                        // to the enum, with no check on its range.
                        int nMapMode = spr᷈.GetMapMode(ᜈ().ᜏ());
                        return (Native.MAPPING_MODE)nMapMode;
                }

                /// <summary>
                /// create byte from memory pointer
                /// </summary>
                /// <param name="A_0">memory pointer</param>
                /// <param name="A_1">length</param>
                /// <returns>byte array returned</returns>
                private byte[] ᜀ(IntPtr A_0, int A_1)
                {
                        // With a zero pointer the result is a zero-filled array of length A_1. A
                        // negative length throws an OverflowException when the array is created.
                        byte[] numArray = new byte[A_1];
                        if (A_0 != IntPtr.Zero)
                        {
                                Marshal.Copy(A_0, numArray, 0, A_1);
                        }
                        return numArray;
                }

                private void ᜀ(int A_0, uint A_1, IntPtr A_2, IntPtr A_3, RectangleF A_4, RectangleF A_5, NativeGDI.RASTER_CODE A_6, int A_7)
                {
                        PointF location;
                        Color pixelColor;
                        Bitmap refBitmap = null;
                        // A bitmap is built only when A_0 and A_1 are positive and the destination
                        // has a positive size. Otherwise refBitmap stays null and is still passed
                        // to the drawing calls below.
                        if (A_0 > 0 && A_1 > 0 && A_4.Width > 0 && A_4.Height > 0)
                        {
                                refBitmap = ᜁ(A_0, A_1, A_2, A_3, A_7);
                        }

                        if (A_4.Height > 0)
                        {
                                location = A_4.Location;
                                // A clip from the destination's Y and height is set only when the
                                // height is positive and Y is not zero.
                                if (location.Y != 0)
                                {
                                        avz clip = new avz(location.Y, A_4.Height);
                                        ᜆ().ᜂ(clip);
                                }
                        }

                        bool drawn = false;
                        // When the current brush is a SolidBrush with alpha 0, the bitmap is drawn
                        // in pixel units without the brush or raster code. Every other brush goes
                        // through the overload that takes the brush and the raster code as a uint.
                        if (ᜈ().ᜅ() is SolidBrush)
                        {
                                pixelColor = (ᜈ().ᜅ() as SolidBrush).Color;
                                if (pixelColor.A == 0)
                                {
                                        ᜏ().ᜀ(refBitmap, A_4, A_5, GraphicsUnit.Pixel);
                                        drawn = true;
                                }
                        }
                        if (!drawn)
                        {
                                ᜏ().ᜀ(refBitmap, ᜈ().ᜅ(), A_4, A_5, (uint)A_6);
                        }

                        // The bitmap created above is disposed here, after both drawing paths have
                        // finished with it.
                        if (refBitmap != null)
                        {
                                refBitmap.Dispose();
                        }
                }

                /// <summary>
                /// get angle in degrees from a sine value
                /// </summary>
                /// <param name="A_0">value holding the sine component</param>
                /// <returns>angle in degrees</returns>
                private float ᜀ(cfd A_0)
                {
                        double tmpVal = A_0.ᜀ.ᜁ;
                        // Math.Asin returns radians, which are converted to degrees, so the result
                        // lies between -90 and 90. For example, 0.5 gives 30, and a value outside
                        // -1 to 1 gives NaN.
                        float pdfRadian = (float)(Math.Asin(tmpVal) * 180 / Math.PI);
                        return pdfRadian;
                }

                #endregion
        }
}

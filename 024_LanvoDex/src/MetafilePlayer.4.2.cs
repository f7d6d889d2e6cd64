/*
 * Converts GDI text and bitmap records into GDI+ drawing calls on the device context.
 * BuildStringFormat reads the context's text-alignment flags and measures the string with
 * GetTextExtentPoint32. It then moves the reference point so that GDI+ alignment lands where GDI
 * would anchor the text. DrawTextLine uses that format to either append the string with AddString
 * or draw it with a solid brush, applying a rotation when one is set. DrawBitmap and ComputeAngle
 * handle image records and skew angles.
 */
using System;
using System.Drawing;
using System.Runtime.InteropServices;
using LanvoDex.Actions;
using LanvoDex.Native;

internal partial class MetafilePlayer : MetafileRecordBase {
    /// <summary>
    /// A_2 is the text reference point and is changed in place, so the caller receives the adjusted
    /// position along with the returned format.
    /// </summary>
    private StringFormat BuildStringFormat(string A_0, TextContext A_1, ref PointF A_2) {
        if (A_0 == null) {
            throw new ArgumentNullException(PdfNamedAction.b("", 18));
        }
        IntPair size;
        GdiNative.GetTextExtentPoint32(GetDeviceContext().acmm(), A_0, A_0.Length, out size);
        float num = ouq((float)size.aoya);
        TA_TEXT_ALIGN TA_FLAGS = GetDeviceContext().acmy();
        StringFormat stringFormat = StringFormat.GenericTypographic.Clone() as StringFormat;
        // The current-position replacement must come before the alignment shifts below; doing it
        // later would discard those shifts.
        if ((TA_FLAGS & TA_TEXT_ALIGN.TA_UPDATECP) != 0) {
            A_2 = __n4fc82b26aecb47d2868c4efb(GetDeviceContext().acmv());
        }
        // Masking with TA_CENTER keeps both horizontal bits, so the mask yields exactly one of
        // center, right or left. For example, a string measured at 40 units and centered moves X
        // left by 20.
        TA_TEXT_ALIGN TA_HORZ = TA_FLAGS & TA_TEXT_ALIGN.TA_CENTER;
        if (TA_HORZ == TA_TEXT_ALIGN.TA_CENTER) {
            stringFormat.Alignment = StringAlignment.Center;
            A_2.X -= num / 2f;
        } else if (TA_HORZ == TA_TEXT_ALIGN.TA_RIGHT) {
            stringFormat.Alignment = StringAlignment.Far;
            A_2.X -= num;
        } else if (TA_HORZ == TA_TEXT_ALIGN.TA_LEFT) {
            stringFormat.Alignment = StringAlignment.Near;
        }
        // Masking with TA_BASELINE keeps both vertical bits, because TA_BASELINE contains the
        // TA_BOTTOM bit. An equal result therefore means baseline, not bottom.
        TA_TEXT_ALIGN vertical = TA_FLAGS & TA_TEXT_ALIGN.TA_BASELINE;
        if (vertical == TA_TEXT_ALIGN.TA_BASELINE) {
            Font textOut = tempContext;
            // Ascent in points is SizeInPoints × cellAscent / emHeight. With 12 pt, an em height
            // of 2048 and an ascent of 1854, this gives about 10.86, so Y moves up by about 11.36.
            float num10 = textOut.SizeInPoints / textOut.FontFamily.GetEmHeight(textOut.Style) * textOut.FontFamily.GetCellAscent(textOut.Style);
            A_2.Y -= num10 + 0.5f;
            stringFormat.LineAlignment = StringAlignment.Center;
        } else if (vertical == TA_TEXT_ALIGN.TA_BOTTOM) {
            float num5 = A_1.aphh.aoxt - A_1.aphh.aoxv;
            A_2.Y -= num5;
            stringFormat.LineAlignment = StringAlignment.Far;
        } else if (vertical == TA_TEXT_ALIGN.TA_TOP) {
            stringFormat.LineAlignment = StringAlignment.Near;
        }
        if ((TA_FLAGS & TA_TEXT_ALIGN.TA_RTLREADING) != 0) {
            stringFormat.FormatFlags |= StringFormatFlags.DirectionRightToLeft;
        }
        return stringFormat;
    }

    /// <summary>
    /// The font comes from tempContext, or from the device context when that is null. With no font
    /// at all, nothing is drawn or added.
    /// </summary>
    private void DrawTextLine(string A_0, StringFormat A_1, RectangleF A_2, TextContext A_3, float[] A_4) {
        if (A_0 == null) {
            throw new ArgumentNullException(PdfNamedAction.b("", 17));
        }
        if (A_1 == null) {
            throw new ArgumentNullException(PdfNamedAction.b("", 17));
        }
        Font font = tempContext;
        if (font == null) {
            font = GetDeviceContext().acmp();
        }
        // When acmw reports true, the string is appended through AddString at the rectangle's
        // location instead of being drawn, and no brush is created.
        if (GetDeviceContext().acmw() && font != null) {
            GetDeviceContext().acms().AddString(A_0, font.FontFamily, (int)font.Style, font.SizeInPoints, A_2.Location, A_1);
            return;
        }
        if (font == null) {
            return;
        }
        using (Brush value = new SolidBrush(GetDeviceContext().acmz())) {
            RectangleF empty = A_2;
            // A_4 holds per-character advances. For a right-to-left, non-near alignment, the
            // rectangle is shifted by hand from their total. For example, a width of 100 with
            // advances summing to 60, centered, moves X right by 20.
            if (A_4 != null) {
                if (A_1.Alignment != StringAlignment.Near && (A_1.FormatFlags & StringFormatFlags.DirectionRightToLeft) != 0) {
                    float num2 = 0f;
                    for (int i = 0; i < A_4.Length; i++) {
                        num2 += A_4[i];
                    }
                    if (A_1.Alignment == StringAlignment.Center) {
                        empty.X += (empty.Width - num2) / 2f;
                        A_1.Alignment = StringAlignment.Near;
                    } else {
                        bool flag = (A_1.FormatFlags & StringFormatFlags.DirectionRightToLeft) != 0
                            ? A_1.Alignment == StringAlignment.Near
                            : A_1.Alignment == StringAlignment.Far;
                        if (flag) {
                            empty.X += empty.Width - num2;
                        }
                    }
                    // The alignment is reset on the caller's StringFormat itself, so the offset
                    // already applied to the rectangle is not applied a second time by GDI+.
                    A_1.Alignment = (A_1.FormatFlags & StringFormatFlags.DirectionRightToLeft) != 0 ? StringAlignment.Far : StringAlignment.Near;
                }
            }
            // The worldTransform field takes precedence over the device context's acne angle. The
            // angle-free overload is used only when both are zero.
            if (worldTransform != 0f) {
                otz().wan(A_0, font, value, empty, A_1, worldTransform);
            } else if (GetDeviceContext().acne() == 0f) {
                otz().wan(A_0, font, value, empty, A_1);
            } else {
                otz().wan(A_0, font, value, empty, A_1, GetDeviceContext().acne());
            }
        }
        // After any drawing that used acne, wan is called again with acmn.
        if (GetDeviceContext().acne() != 0f) {
            otz().wan(GetDeviceContext().acmn());
        }
    }

    private MAPPING_MODE GetMappingMode() {
        return (MAPPING_MODE)GdiNative.GetMapMode(GetDeviceContext().acmm());
    }

    /// <summary>
    /// A zero pointer returns a zero-filled array of A_1 bytes. A negative A_1 throws during the
    /// allocation.
    /// </summary>
    private byte[] CopyBuffer(nint A_0, int A_1) {
        byte[] array = new byte[A_1];
        if (A_0 != IntPtr.Zero) {
            Marshal.Copy(A_0, array, 0, A_1);
        }
        return array;
    }

    /// <summary>
    /// A bitmap is built only when both source dimensions and the destination rectangle are
    /// positive. Otherwise null is passed to the draw calls.
    /// </summary>
    private void DrawBitmap(int A_0, uint A_1, nint A_2, nint A_3, RectangleF A_4, RectangleF A_5, RASTER_CODE A_6, int A_7) {
        Bitmap bitmap = null;
        if (A_0 > 0 && A_1 > 0u && A_4.Width > 0f && A_4.Height > 0f) {
            bitmap = __n4fc82b26aecb47d2868c4efb(A_0, A_1, A_2, A_3, A_7);
        }
        if (A_4.Height > 0f) {
            PointF location = A_4.Location;
            if (location.Y != 0f) {
                PointF start = A_4.Location;
                FloatRange range = new FloatRange(start.Y, A_4.Height);
                GetFontContext().seo(range);
            }
        }
        // A fully transparent solid brush uses the plain image overload. Any other brush is passed
        // along with the raster code.
        if (GetDeviceContext().acmq() is SolidBrush && (GetDeviceContext().acmq() as SolidBrush).Color.A == 0) {
            otz().wan((Image)bitmap, A_4, A_5, GraphicsUnit.Pixel);
        } else {
            otz().wan((Image)bitmap, GetDeviceContext().acmq(), A_4, A_5, (uint)A_6);
        }
        if (bitmap != null) {
            bitmap.Dispose();
        }
    }

    /// <summary>
    /// Takes the arcsine of aowg in degrees, so 0.5 gives 30. Inputs outside −1..1 give NaN.
    /// </summary>
    private float ComputeAngle(SkewSource A_0) {
        float aowg = A_0.aowd.aowg;
        double d = Math.Asin(aowg) * 180d / Math.PI;
        return (float)d;
    }
}

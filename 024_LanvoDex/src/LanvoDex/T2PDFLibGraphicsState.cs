/*
 * Turns device-context text and bitmap requests into System.Drawing output on the graphics state.
 * String2StringFormat measures a string through the device context and turns its text-alignment
 * flags into a StringFormat, moving the origin point to match. DrawString picks a font, then
 * either adds the text to an open path or paints it in the DC text colour, possibly rotated. The
 * helpers read the DC mapping mode, copy unmanaged bytes, draw a device-independent bitmap through
 * a clip band and raster operation, and derive a rotation angle from a matrix.
 */
using System;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Runtime.InteropServices;

using LanvoDex.Collections;
using LanvoDex.IO;
using LanvoDex.Native;
using LanvoDex.Utilities;
using LanvoDex.General;
using LanvoDex.Texts;
using LanvoDex.Graphics;
using LanvoDex.Graphics.Fonts;
using LanvoDex.Graphics.Images;

namespace LanvoDex
{
    internal partial class T2PDFLibGraphicsState : GraphicsState
    {
        /// <summary>
        /// Width comes from GetTextExtentPoint32 in DC units and is converted by W2Float. ptPos is
        /// moved so that GDI's reference point (centre, right, baseline, bottom) becomes the
        /// drawing origin. For example, a width of 100 with centre alignment moves X by -50.
        /// </summary>
        private StringFormat String2StringFormat(string str, T2PDFLibFontState tos, ref PointF ptPos)
        {
            if (str == null)
                throw new ArgumentNullException("str");

            SIZE size = new SIZE();
            Windows.GetTextExtentPoint32(GetDCState().GetDC(), str, str.Length, out size);
            float strWidth = W2Float((float)size.cx);
            TA_TEXT_ALIGN ta = GetDCState().GetTextAlign();

            // A clone is edited so the shared GenericTypographic instance is never changed.
            StringFormat fmt = (StringFormat.GenericTypographic.Clone() as StringFormat);

            if ((ta & TA_TEXT_ALIGN.TA_UPDATECP) > 0)
            {
                // With TA_UPDATECP the point passed in is replaced by the DC current position
                // before any alignment shift is applied.
                ptPos = W2Point(GetDCState().GetCurrentPosition());
            }

            // The masked value selects centre or right alignment; any other value falls to left
            // alignment.
            switch (ta & TA_TEXT_ALIGN.TA_CENTER)
            {
                case TA_TEXT_ALIGN.TA_CENTER:
                    fmt.Alignment = StringAlignment.Center;
                    ptPos.X -= strWidth / 2.0f;
                    break;
                case TA_TEXT_ALIGN.TA_RIGHT:
                    fmt.Alignment = StringAlignment.Far;
                    ptPos.X -= strWidth;
                    break;
                default:
                    fmt.Alignment = StringAlignment.Near;
                    break;
            }

            TA_TEXT_ALIGN v_ta = ta & TA_TEXT_ALIGN.TA_BASELINE;
            switch (v_ta)
            {
                case TA_TEXT_ALIGN.TA_BASELINE:
                    Font font = jso;
                    // Ascent in points is the size divided by the em height, times the cell
                    // ascent. For example, 12pt with em 2048 and ascent 1854 gives about 10.86, so
                    // the origin moves up 11.36. Only a text angle of exactly -90 moves X instead
                    // of Y.
                    float ascent = font.SizeInPoints / font.FontFamily.GetEmHeight(font.Style) * font.FontFamily.GetCellAscent(font.Style);
                    if (GetDCState().GetTextAngle() != -90.0f)
                    {
                        ptPos.Y -= ascent + 0.5f;
                    }
                    else
                    {
                        ptPos.X -= ascent + 0.5f;
                    }
                    fmt.LineAlignment = StringAlignment.Center;
                    break;
                case TA_TEXT_ALIGN.TA_BOTTOM:
                    // Bottom alignment uses the height of the font state's bounds, not the
                    // measured string.
                    float fHeight = tos.m_bounds.bottom - tos.m_bounds.top;
                    ptPos.Y = ptPos.Y - fHeight;
                    fmt.LineAlignment = StringAlignment.Far;
                    break;
                default:
                    fmt.LineAlignment = StringAlignment.Near;
                    break;
            }

            // The right-to-left reading flag is carried over as a StringFormat direction flag.
            if ((ta & TA_TEXT_ALIGN.TA_RTLREADING) > 0)
            {
                fmt.FormatFlags |= StringFormatFlags.DirectionRightToLeft;
            }
            
            return fmt;
        }

        private void DrawString(string str, StringFormat fmt, RectangleF rect, T2PDFLibFontState tos, float[] lpDX)
        {
            if (str == null)
                throw new ArgumentNullException("str");

            if (fmt == null)
                throw new ArgumentNullException("fmt");

            // The font comes from jso when it is set. A bold jso whose name is "FontName" is
            // rebuilt as a new bold Font. Otherwise the DC font is used.
            Font font;
            if (jso == null)
            {
                font = GetDCState().GetFont();
            }
            else if (jso.Bold && jso.Name == "FontName")
            {
                font = new Font(jso.Name, jso.Size, FontStyle.Bold);
            }
            else
            {
                font = jso;
            }

            // With a path open, the text is added as outlines at rect's top-left and nothing is
            // painted.
            if (GetDCState().IsPathOpen() && font != null)
            {
                GetDCState().GetPath().AddString(str, font.FontFamily, (int)font.Style, font.SizeInPoints, rect.Location, fmt);
                return;
            }

            // Without any font the call ends silently.
            if (font == null)
                return;

            Brush pBrush = new SolidBrush(GetDCState().GetTextColor());
            try
            {
                if (lpDX != null)
                {
                    RectangleF r = rect;
                    bool rightToLeft = (fmt.FormatFlags & StringFormatFlags.DirectionRightToLeft) != 0;
                    if (fmt.Alignment != StringAlignment.Near && rightToLeft)
                    {
                        float strWidth = 0.0f;
                        foreach (float chrWidth in lpDX)
                        {
                            strWidth += chrWidth;
                        }

                        if (fmt.Alignment == StringAlignment.Center)
                        {
                            r.X += (r.Width - strWidth) / 2.0f;
                            fmt.Alignment = StringAlignment.Near;
                        }
                        else
                        {
                            bool alignedToEnd = ((fmt.FormatFlags & StringFormatFlags.DirectionRightToLeft) != 0)
                                ? fmt.Alignment == StringAlignment.Near
                                : fmt.Alignment == StringAlignment.Far;
                            if (alignedToEnd)
                            {
                                r.X += r.Width - strWidth;
                            }
                        }

                        fmt.Alignment = ((fmt.FormatFlags & StringFormatFlags.DirectionRightToLeft) != 0)
                            ? StringAlignment.Far
                            : StringAlignment.Near;
                    }
                }

                // A non-zero jsn is passed as the last argument in preference to the DC text
                // angle; when both are zero the plain overload is used.
                if (jsn != 0.0f)
                {
                    GetGraphics().DrawString(str, font, pBrush, rect, fmt, jsn);
                }
                else if (GetDCState().GetTextAngle() == 0.0f)
                {
                    GetGraphics().DrawString(str, font, pBrush, rect, fmt);
                }
                else
                {
                    GetGraphics().DrawString(str, font, pBrush, rect, fmt, GetDCState().GetTextAngle());
                }
            }
            finally
            {
                pBrush.Dispose();
            }

            // After rotated output, the graphics transform is reset to the DC world transform.
            if (GetDCState().GetTextAngle() != 0.0f)
            {
                GetGraphics().SetTransform(GetDCState().GetWorldTransform());
            }
        }

        private MAPPING_MODE GetMapMode()
        {
            // The raw mode from the DC is cast straight to MAPPING_MODE without a range check.
            int mode = Windows.GetMapMode(GetDCState().GetDC());
            return (MAPPING_MODE)mode;
        }

        /// <summary>
        /// A zero pointer yields a zero-filled array of ByteLength bytes; a negative ByteLength
        /// makes the array allocation throw.
        /// </summary>
        private byte[] IntPtr2Bytes(IntPtr ptr, int ByteLength)
        {
            byte[] bytes = new byte[ByteLength];
            if (ptr != IntPtr.Zero)
            {
                Marshal.Copy(ptr, bytes, 0, ByteLength);
            }
            return bytes;
        }


        private void DrawImage(int imgWidth, uint bitsLength, IntPtr pBytes, IntPtr pColorTable, RectangleF rectDest, RectangleF rectSrc, RASTER_CODE dwRasterOperation, int nBitsPerPixel)
        {
            Bitmap bmp = null;
            try
            {
                // A bitmap is built only when the width, the bit count and both destination sides
                // are positive.
                if ((imgWidth > 0) && (bitsLength > 0) && (rectDest.Width > 0) && (rectDest.Height > 0))
                {
                    bmp = CreateDIBitmapEx(imgWidth, bitsLength, pBytes, pColorTable, nBitsPerPixel);
                }

                // A clip band spanning the destination's height is applied only when the
                // destination has height and does not start at Y = 0.
                if ((rectDest.Height > 0) && (rectDest.Location.Y != 0))
                {
                    PointF location = rectDest.Location;
                    ClipBand clip = new ClipBand(location.Y, rectDest.Height);
                    GetClipState().Apply(clip);
                }

                // A fully transparent solid brush selects the plain image draw; any other brush
                // goes through the raster-operation overload.
                if ((GetDCState().GetCurrentBrush() is SolidBrush)
                    && (GetDCState().GetCurrentBrush() as SolidBrush).Color.A == 0)
                {
                    GetGraphics().DrawImage((Image)bmp, rectDest, rectSrc, GraphicsUnit.Pixel);
                }
                else
                {
                    GetGraphics().DrawImage((Image)bmp, GetDCState().GetCurrentBrush(), rectDest, rectSrc, (uint)dwRasterOperation);
                }
            }
            finally
            {
                // The temporary bitmap is released even when drawing throws.
                if (bmp != null) bmp.Dispose();
            }
        }

        /// <summary>
        /// The angle in degrees is the arcsine of m_aB, so it lies between -90 and 90; for example,
        /// 0.5 gives 30.
        /// </summary>
        private float GetHorRotationVal(T2Matrix mtx)
        {
            return (float)(Math.Asin(mtx.m_data.m_aB) * 180.0 / Math.PI);
        }
    } //end of class T2PDFLibGraphicsState
}

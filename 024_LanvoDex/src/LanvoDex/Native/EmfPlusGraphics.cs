using System;

using System.Drawing;
using System.Drawing.Drawing2D;
using System.Drawing.Imaging;
using System.Drawing.Text;
using System.IO;
using System.Text;
#if (!MINIFULLEMBEDDED && !MINIEMBEDDED)
using System.Windows.Forms;
#endif
using LanvoDex;
using LanvoDex.Graphics;
using LanvoDex.Native;
using System.Web;
using System.Drawing.Text;
using System.Runtime.InteropServices;
using LanvoDex.Actions;

namespace LanvoDex.Native
{
    /// <summary>
    /// Contains the methods required to draw the specified emf records.
    /// </summary>
    internal partial class EmfPlusGraphics : MetafileRendererBase
    {
        #region Methods
        private void PlayStrokePath(System.IntPtr record)
        {
            System.Type type = typeof(EmrStrokePath);
            EmrStrokePath strokePath = (EmrStrokePath)ReadStructure(record, type);
            if (State().Path() != null && !State().InPathBracket() && State().Pen() != null && strokePath.Bounds.Right >= 0)
            {
                State().Path().FillMode = State().PolyFillMode();
                Canvas().DrawPath(State().Pen(), State().Path());
            }
            NativeGdi.StrokePath(State().Hdc());
            State().SetPath((System.Drawing.Drawing2D.GraphicsPath)null);
        }
        private void PlayStretchDIBits(System.IntPtr record)
        {
            System.Type type = typeof(EmrStretchDIBits);
            EmrStretchDIBits stretch = (EmrStretchDIBits)ReadStructure(record, type);
            int offset = stretch.OffBmi;
            offset -= 2 * HeaderFieldSize;
            System.IntPtr bitmapInfo = new System.IntPtr(record.ToInt64() + offset);
            type = typeof(BitmapInfoHeader);
            ReadStructure(bitmapInfo, type);
            int bitsOffset = stretch.OffBits;
            uint bitsSize = stretch.CbBits;
            System.Drawing.Rectangle source = new System.Drawing.Rectangle(stretch.XSrc, stretch.YSrc, stretch.CxSrc, stretch.CySrc);
            System.Drawing.Rectangle destination = new System.Drawing.Rectangle(stretch.XDest, stretch.YDest, stretch.CxDest, stretch.CyDest);
            destination = System.Drawing.Rectangle.Truncate(TransformRect((System.Drawing.RectangleF)destination));
            source = System.Drawing.Rectangle.Truncate(TransformRect((System.Drawing.RectangleF)source));
            DrawBitmap(bitsOffset, bitsSize, record, bitmapInfo, (System.Drawing.RectangleF)destination, (System.Drawing.RectangleF)source, (LanvoDex.Native.RASTER_CODE)stretch.RasterOperation, stretch.Usage);
        }
        private void PlayBitBlt(System.IntPtr record)
        {
            System.Type type = typeof(EmrBitBlt);
            EmrBitBlt bitBlt = (EmrBitBlt)ReadStructure(record, type);
            int offset = bitBlt.OffBmiSrc;
            offset -= 2 * HeaderFieldSize;
            System.IntPtr bitmapInfo = new System.IntPtr(record.ToInt64() + offset);
            type = typeof(BitmapInfoHeader);
            ReadStructure(bitmapInfo, type);
            int bitsOffset = bitBlt.OffBitsSrc;
            uint bitsSize = bitBlt.CbBitsSrc;
            System.Drawing.Rectangle source = new System.Drawing.Rectangle(bitBlt.XSrc, bitBlt.YSrc, bitBlt.CxDest, bitBlt.CyDest);
            System.Drawing.Rectangle destination = new System.Drawing.Rectangle(bitBlt.XDest, bitBlt.YDest, bitBlt.CxDest, bitBlt.CyDest);
            destination = System.Drawing.Rectangle.Truncate(TransformRect((System.Drawing.RectangleF)destination));
            source = System.Drawing.Rectangle.Truncate(TransformRect((System.Drawing.RectangleF)source));
            DrawBitmap(bitsOffset, bitsSize, record, bitmapInfo, (System.Drawing.RectangleF)destination, (System.Drawing.RectangleF)source, bitBlt.RasterOperation, bitBlt.UsageSrc);
        }
        private void PlayStretchBlt(System.IntPtr record)
        {
            System.Type type = typeof(EmrStretchBlt);
            EmrStretchBlt stretchBlt = (EmrStretchBlt)ReadStructure(record, type);
            int offset = stretchBlt.OffBmiSrc;
            offset -= 2 * HeaderFieldSize;
            System.IntPtr bitmapInfo = new System.IntPtr(record.ToInt64() + offset);
            type = typeof(BitmapInfoHeader);
            ReadStructure(bitmapInfo, type);
            int bitsOffset = stretchBlt.OffBitsSrc;
            uint bitsSize = stretchBlt.CbBitsSrc;
            System.Drawing.Rectangle source = new System.Drawing.Rectangle(stretchBlt.XSrc, stretchBlt.YSrc, stretchBlt.CxSrc, stretchBlt.CySrc);
            System.Drawing.Rectangle destination = new System.Drawing.Rectangle(stretchBlt.XDest, stretchBlt.YDest, stretchBlt.CxDest, stretchBlt.CyDest);
            destination = System.Drawing.Rectangle.Truncate(TransformRect((System.Drawing.RectangleF)destination));
            source = System.Drawing.Rectangle.Truncate(TransformRect((System.Drawing.RectangleF)source));
            DrawBitmap(bitsOffset, bitsSize, record, bitmapInfo, (System.Drawing.RectangleF)destination, (System.Drawing.RectangleF)source, stretchBlt.RasterOperation, stretchBlt.UsageSrc);
        }
        private void PlayMaskBlt(System.IntPtr record)
        {
            System.Type type = typeof(EmrMaskBlt);
            EmrMaskBlt maskBlt = (EmrMaskBlt)ReadStructure(record, type);
            int offset = maskBlt.OffBmiSrc;
            offset -= 2 * HeaderFieldSize;
            System.IntPtr bitmapInfo = new System.IntPtr(record.ToInt64() + offset);
            int bitsOffset = maskBlt.OffBitsSrc;
            uint bitsSize = maskBlt.CbBitsSrc;
            System.Drawing.Bitmap sourceBitmap = null;
            if (bitsOffset > 0 && bitsSize > 0u)
            {
                sourceBitmap = CreateBitmap(bitsOffset, bitsSize, record, bitmapInfo, maskBlt.UsageSrc);
            }
            offset = maskBlt.OffBmiMask;
            offset -= 2 * HeaderFieldSize;
            bitmapInfo = new System.IntPtr(record.ToInt64() + offset);
            type = typeof(BitmapInfoHeader);
            ReadStructure(bitmapInfo, type);
            bitsOffset = maskBlt.OffBitsMask;
            bitsSize = maskBlt.CbBitsMask;
            System.Drawing.Bitmap maskBitmap = null;
            if (bitsOffset > 0 && bitsSize > 0u)
            {
                maskBitmap = CreateBitmap(bitsOffset, bitsSize, record, bitmapInfo, 1);
            }
            System.Drawing.Rectangle destination = new System.Drawing.Rectangle(maskBlt.XDest, maskBlt.YDest, maskBlt.CxDest, maskBlt.CyDest);
            System.Drawing.Rectangle source = new System.Drawing.Rectangle(maskBlt.XSrc, maskBlt.YSrc, maskBlt.CxDest, maskBlt.CyDest);
            destination = System.Drawing.Rectangle.Truncate(TransformRect((System.Drawing.RectangleF)destination));
            source = System.Drawing.Rectangle.Truncate(TransformRect((System.Drawing.RectangleF)source));
            if (destination.Height > 0)
            {
                System.Drawing.Point location = destination.Location;
                ImageBand band = new ImageBand((float)location.Y, (float)destination.Height);
                ImageBands().Add(band);
            }
            if (sourceBitmap != null)
            {
                Canvas().DrawImage((System.Drawing.Image)sourceBitmap, State().ImageSettings(), (System.Drawing.RectangleF)destination, (System.Drawing.RectangleF)source, (uint)maskBlt.RasterOperation);
                sourceBitmap.Dispose();
            }
            if (maskBitmap != null)
            {
                maskBitmap.Dispose();
            }
        }
        private void PlayExtCreateFontIndirect(System.IntPtr record)
        {
            System.Drawing.FontStyle style = System.Drawing.FontStyle.Regular;
            System.Drawing.Font font = null;
            System.Type type = typeof(EmrExtCreateFontIndirect);
            EmrExtCreateFontIndirect createFont = (EmrExtCreateFontIndirect)ReadStructure(record, type);
            string faceName = CleanFaceName(createFont.LogFont.FaceName);
            float size = createFont.LogFont.Height;
            size = ToFontSize(size);
            if (size <= 0f)
            {
                return;
            }
            if (createFont.LogFont.Italic)
            {
                style |= System.Drawing.FontStyle.Italic;
            }
            if (createFont.LogFont.Underline)
            {
                style |= System.Drawing.FontStyle.Underline;
            }
            if (createFont.LogFont.StrikeOut)
            {
                style |= System.Drawing.FontStyle.Strikeout;
            }
            if ((int)createFont.LogFont.Weight > 600)
            {
                style |= System.Drawing.FontStyle.Bold;
            }
            try
            {
                font = new System.Drawing.Font(faceName, size, style);
            }
            catch (System.ArgumentException ex)
            {
                if (ex.Message == "Exception has been thrown by the target of an invocation.")
                {
                    font = new System.Drawing.Font(faceName, size, System.Drawing.FontStyle.Italic);
                }
            }
            jtz = font;
            FontObject fontObject = new FontObject(font, createFont.LogFont);
            int index = createFont.ObjectIndex;
            State().Objects().Set((object)fontObject, index);
        }
        private void PlayExtTextOut(System.IntPtr record, bool unicode)
        {
            System.Type type = typeof(EmrExtTextOut);
            EmrExtTextOut textOut = (EmrExtTextOut)ReadStructure(record, type);
            System.Drawing.RectangleF bounds = RectConverter.ToRectangleF(textOut.Bounds);
            System.Drawing.PointF reference = PointL.ToPointF(textOut.Text.Reference);
            if (reference.Y < 0f && reference.X >= 0f)
            {
                State().SetTextOrientation(-State().TextOrientation());
            }
            System.Drawing.PointF location = TransformPoint(reference);
            float offsetX = location.X - reference.X;
            float offsetY = location.Y - reference.Y;
            int charCount = textOut.Text.CharCount;
            int offset = textOut.Text.OffString - 2 * HeaderFieldSize;
            System.IntPtr stringPtr = new System.IntPtr(record.ToInt64() + offset);
            int byteCount = unicode ? charCount * 2 : charCount;
            byte[] bytes = new byte[byteCount];
            Marshal.Copy(stringPtr, bytes, 0, byteCount);
            int[] dx = null;
            float[] widths = null;
            if (textOut.Text.OffDx > 0)
            {
                offset = textOut.Text.OffDx - 2 * HeaderFieldSize;
                System.IntPtr dxPtr = new System.IntPtr(record.ToInt64() + offset);
                dx = new int[charCount];
                Marshal.Copy(dxPtr, dx, 0, charCount);
                int count = dx.Length;
                widths = new float[count];
                for (int i = 0; i < count; i++)
                {
                    widths[i] = ToPageUnits((float)dx[i]);
                }
            }
            string text = string.Empty;
            if (unicode)
            {
                text = Encoding.Unicode.GetString(bytes);
            }
            else
            {
                text = Encoding.UTF8.GetString(bytes);
            }
            if (text == null || text.Length == 0)
            {
                return;
            }
            System.Drawing.Font font;
            if (jtz != null)
            {
                font = jtz;
            }
            else
            {
                font = State().Font();
            }
            TextLayoutInfo layout = CreateTextLayout(font);
            System.Drawing.PointF origin = location;
            System.Drawing.StringFormat format = CreateStringFormat(text, layout, ref origin);
            bounds.Location = origin;
            LanvoDex.Native.ETO options = (LanvoDex.Native.ETO)textOut.Text.Options;
            if ((options & (LanvoDex.Native.ETO.OPAQUE | LanvoDex.Native.ETO.CLIPPED)) != 0)
            {
                RectConverter.ToRectangleF(textOut.Text.Rectangle);
                format.FormatFlags &= ~System.Drawing.StringFormatFlags.NoClip;
                if ((options & LanvoDex.Native.ETO.OPAQUE) != 0)
                {
                    using (System.Drawing.Brush brush = new System.Drawing.SolidBrush(State().BackColor()))
                    {
                        Canvas().FillRectangles(brush, new System.Drawing.RectangleF[] { bounds });
                    }
                }
            }
            else
            {
                format.FormatFlags |= System.Drawing.StringFormatFlags.NoClip;
                format.FormatFlags |= System.Drawing.StringFormatFlags.NoWrap;
                format.Trimming = System.Drawing.StringTrimming.None;
            }
            if ((options & LanvoDex.Native.ETO.GLYPH_INDEX) != 0 && font != null)
            {
                text = GlyphIndicesToText(text, font);
            }
            if ((options & LanvoDex.Native.ETO.RTLREADING) != 0)
            {
                format.FormatFlags |= System.Drawing.StringFormatFlags.DirectionRightToLeft;
            }
            string trimmed = text.Trim();
            if (Canvas().GetClip() != null)
            {
                bounds = new System.Drawing.RectangleF(bounds.X - offsetX, bounds.Y - offsetY, bounds.Width, bounds.Height);
            }
            if (!string.IsNullOrEmpty(trimmed))
            {
                DrawText(text, format, bounds, layout, widths);
                if (bounds.Height > 0f)
                {
                    System.Drawing.PointF position = bounds.Location;
                    TextBand band = new TextBand(position.Y, bounds.Height);
                    TextBands().Add(band);
                }
                if (((int)State().TextAlign() & 1) > 0)
                {
                    offset = textOut.Text.OffDx - 2 * HeaderFieldSize;
                    System.IntPtr dxBuffer = new System.IntPtr(record.ToInt64() + offset);
                    PointL point = textOut.Text.Reference;
                    bool result = NativeGdi.ExtTextOut(State().Hdc(), point.X, point.Y, textOut.Text.Options, ref textOut.Text.Rectangle, text, charCount, dxBuffer);
                    CheckResult(result);
                }
            }
            format.Dispose();
        }
        private void PlayCreateDibPatternBrush(System.IntPtr record)
        {
            System.Type type = typeof(EmrCreateDibPatternBrush);
            EmrCreateDibPatternBrush brushRecord = (EmrCreateDibPatternBrush)ReadStructure(record, type);
            int offset = brushRecord.OffBmi;
            offset -= 2 * HeaderFieldSize;
            System.IntPtr bitmapInfo = new System.IntPtr(record.ToInt64() + offset);
            type = typeof(BitmapInfoHeader);
            ReadStructure(bitmapInfo, type);
            int bitsOffset = brushRecord.OffBits;
            uint bitsSize = brushRecord.CbBits;
            System.Drawing.Bitmap bitmap = CreateBitmap(bitsOffset, bitsSize, record, bitmapInfo, brushRecord.Usage);
            if (bitmap != null)
            {
                System.Drawing.TextureBrush brush = new System.Drawing.TextureBrush((System.Drawing.Image)bitmap);
                int index = brushRecord.ObjectIndex;
                State().Objects().Set((object)brush, index);
            }
        }
        private void PlaySetStretchBltMode(System.IntPtr record)
        {
            System.Type type = typeof(EmrSetMode);
            EmrSetMode mode = (EmrSetMode)ReadStructure(record, type);
            NativeGdi.SetStretchBltMode(State().Hdc(), mode.Value);
        }
        private void PlaySetLayout(System.IntPtr record)
        {
            System.Type type = typeof(EmrSetMode);
            EmrSetMode layout = (EmrSetMode)ReadStructure(record, type);
            NativeGdi.SetLayout(State().Hdc(), layout.Value);
        }
        private void PlaySetPixel(System.IntPtr record)
        {
            System.Type type = typeof(EmrSetPixel);
            EmrSetPixel pixel = (EmrSetPixel)ReadStructure(record, type);
            System.Drawing.Color color = System.Drawing.ColorTranslator.FromWin32(pixel.Color);
            System.Drawing.PointF point = TransformPoint(PointL.ToPointF(pixel.Point));
            System.Drawing.PointF[] points = new System.Drawing.PointF[] { point, point };
            using (System.Drawing.Pen pen = new System.Drawing.Pen(color))
            {
                Canvas().DrawLines(pen, points);
            }
        }
        private void PlaySetMetaRgn(System.IntPtr record)
        {
            NativeGdi.SetMetaRgn(State().Hdc());
        }
        private string GlyphIndicesToText(string glyphs, System.Drawing.Font font)
        {
            TrueTypeFontInternals fontInternals = new TrueTypeFontInternals(font, font.Size, LanvoDex.Graphics.CompositeFontType.Type0);
            ((FontInternals)fontInternals).Initialize();
            TrueTypeReader reader = fontInternals.GetFontReader();
            string text = string.Empty;
            foreach (char glyphIndex in glyphs)
            {
                TrueTypeGlyph glyph = reader.GetGlyph((int)glyphIndex);
                text += (char)glyph.CharCode;
            }
            return text;
        }
        private string CleanFaceName(string faceName)
        {
            int index = faceName.IndexOf('(');
            if (index > 0)
            {
                faceName = faceName.Substring(0, index);
                faceName = faceName.Trim();
            }
            return faceName;
        }
        private void InspectRecordData(byte[] data, System.Drawing.Imaging.EmfPlusRecordType recordType)
        {
            for (int i = 0; i < data.Length; i++)
            {
            }
        }
        private System.ValueType ReadStructure(System.IntPtr pointer, System.Type type)
        {
            if (type == (System.Type)null)
            {
                throw new System.ArgumentNullException(LanvoDex.Actions.PdfNamedAction.b("", 13));
            }
            return (System.ValueType)Marshal.PtrToStructure(pointer, type);
        }
        #endregion
    }
}

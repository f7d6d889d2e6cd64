/*
 * Plays back individual EMF records: each handler copies a record struct out of unmanaged memory
 * at recordPtr with Marshal.PtrToStructure, then finds any embedded bitmap header, pixel bits,
 * string or spacing array through offsets stored in that struct. Logical coordinates are mapped to
 * device coordinates with the native LPtoDP on the device context's handle before drawing. Bitmap
 * records end in DrawBitmap or Context.DrawImage. Font and pattern-brush records create GDI+
 * objects and store them in the device context's object table under the record's ObjectIndex.
 * SelectFont also sets the shared selectedFont field, which DrawTextRecord uses in preference to
 * the device context's current font.
 */
using System;
using System.Collections;
using System.Drawing;
using System.Drawing.Imaging;
using System.Globalization;
using System.Reflection;
using System.Runtime.InteropServices;
using System.Text;

internal partial class EmfRecordPlayer : GraphicsRendererBase
    {
        /// <summary>
        /// Handles a SetDIBitsToDevice record, whose source and destination rectangles each carry
        /// their own width and height.
        /// </summary>
        private void DrawRasterBitmap(IntPtr recordPtr)
        {
            //SetDIBitsToDevice
            BitmapRecord record = (BitmapRecord)MarshalStructure(recordPtr, typeof(BitmapRecord));
            // The record's offsets count from a point two ints before recordPtr, so subtracting 2
            // * IntSize rebases them onto recordPtr; with IntSize 4, a HeaderOffset of 76 lands 68
            // bytes past recordPtr.
            int num = record.HeaderOffset;
            num -= 2 * IntSize;
            IntPtr ptr = new IntPtr(recordPtr.ToInt64() + num);
            BitmapHeader header = (BitmapHeader)MarshalStructure(ptr, typeof(BitmapHeader));
            int bitsOffset = record.BitsOffset;
            uint bitsSize = record.BitsSize;
            Rectangle sourceRect = new Rectangle(record.SourceX, record.SourceY, record.SourceWidth, record.SourceHeight);
            Rectangle destRect = new Rectangle(record.DestX, record.DestY, record.DestWidth, record.DestHeight);
            // Both rectangles, the source included, go through the same logical-to-device
            // transform and are truncated to whole pixels before DrawBitmap receives them.
            destRect = Rectangle.Truncate(TransformRectToDevice(destRect));
            sourceRect = Rectangle.Truncate(TransformRectToDevice(sourceRect));
            // DrawBitmap gets the record pointer, the bits offset and size, and the header
            // pointer, so it finds the pixel data itself relative to the record.
            DrawBitmap(bitsOffset, bitsSize, recordPtr, ptr, destRect, sourceRect, (LanvoDex.Native.RASTER_CODE)record.RasterOperation, record.ColorUsage);
        }

        /// <summary>
        /// Handles a StretchDIBits record; one Width and Height pair is shared by source and
        /// destination, so both rectangles have the same size before the transform.
        /// </summary>
        private void DrawPatternBitmap(IntPtr recordPtr)
        {
            //StretchDIBits
            PatternRecord record = (PatternRecord)MarshalStructure(recordPtr, typeof(PatternRecord));
            int num = record.HeaderOffset;
            num -= 2 * IntSize;
            IntPtr ptr = new IntPtr(recordPtr.ToInt64() + num);
            BitmapHeader header = (BitmapHeader)MarshalStructure(ptr, typeof(BitmapHeader));
            int num2 = record.BitsOffset;
            uint num3 = record.BitsSize;
            Rectangle sourceRect = new Rectangle(record.SourceX, record.SourceY, record.Width, record.Height);
            Rectangle destRect = new Rectangle(record.DestX, record.DestY, record.Width, record.Height);
            destRect = Rectangle.Truncate(TransformRectToDevice(destRect));
            sourceRect = Rectangle.Truncate(TransformRectToDevice(sourceRect));
            DrawBitmap(num2, num3, recordPtr, ptr, destRect, sourceRect, record.RasterOperation, record.ColorUsage);
        }

        /// <summary>
        /// Handles a StretchBlt record; stretching comes from the source and destination rectangles
        /// having different sizes.
        /// </summary>
        private void DrawStretchedBitmap(IntPtr recordPtr)
        {
            //StretchBlt
            StretchRecord record = (StretchRecord)MarshalStructure(recordPtr, typeof(StretchRecord));
            int num = record.HeaderOffset;
            num -= 2 * IntSize;
            IntPtr ptr = new IntPtr(recordPtr.ToInt64() + num);
            BitmapHeader header = (BitmapHeader)MarshalStructure(ptr, typeof(BitmapHeader));
            int bitsOffset = record.BitsOffset;
            uint bitsSize = record.BitsSize;
            Rectangle sourceRect = new Rectangle(record.SourceX, record.SourceY, record.SourceWidth, record.SourceHeight);
            Rectangle destRect = new Rectangle(record.DestX, record.DestY, record.DestWidth, record.DestHeight);
            destRect = Rectangle.Truncate(TransformRectToDevice(destRect));
            sourceRect = Rectangle.Truncate(TransformRectToDevice(sourceRect));
            DrawBitmap(bitsOffset, bitsSize, recordPtr, ptr, destRect, sourceRect, record.RasterOperation, record.ColorUsage);
        }

        /// <summary>
        /// Builds an optional source bitmap and an optional mask bitmap from the record, records a
        /// vertical span for the destination, then draws only when a source bitmap exists.
        /// </summary>
        private void DrawImageRecord(IntPtr recordPtr)
        {
            Bitmap bitmap = null;
            Bitmap bitmap2 = null;
            RasterState record = (RasterState)MarshalStructure(recordPtr, typeof(RasterState));
            int num = record.SourceHeaderOffset;
            num -= 2 * IntSize;
            IntPtr ptr = new IntPtr(recordPtr.ToInt64() + num);
            int num2 = record.SourceBitsOffset;
            uint num3 = record.SourceBitsSize;
            // A bitmap is created only when both the bits offset and the size are positive; a
            // record without source bits leaves bitmap null, and the method later returns without
            // drawing.
            if (num2 > 0 && num3 > 0)
            {
                bitmap = CreateBitmap(num2, num3, recordPtr, ptr, record.SourceUsage);
            }
            num = record.MaskHeaderOffset;
            num -= 2 * IntSize;
            ptr = new IntPtr(recordPtr.ToInt64() + num);
            BitmapHeader maskHeader = (BitmapHeader)MarshalStructure(ptr, typeof(BitmapHeader));
            num2 = record.MaskBitsOffset;
            num3 = record.MaskBitsSize;
            if (num2 > 0 && num3 > 0)
            {
                // The mask bitmap is always built with a colour-usage value of 1 rather than a
                // value taken from the record.
                bitmap2 = CreateBitmap(num2, num3, recordPtr, ptr, 1);
            }
            Rectangle rec = new Rectangle(record.Mode, record.Left, record.Top, record.Right);
            Rectangle rectangle2 = new Rectangle(record.SourceX, record.SourceY, record.Top, record.Right);
            Rectangle rectangle3 = new Rectangle(record.MaskX, record.MaskY, record.Top, record.Right);
            rec = Rectangle.Truncate(TransformRectToDevice(rec));
            rectangle2 = Rectangle.Truncate(TransformRectToDevice(rectangle2));
            rectangle3 = Rectangle.Truncate(TransformRectToDevice(rectangle3));
            // Only a destination with positive height adds a span to BrushState, starting at its
            // device Y; this happens before the null check below, so the span is recorded even
            // when nothing gets drawn.
            if (rec.Height > 0)
            {
                Point location = rec.Location;
                VerticalSpan span = new VerticalSpan((float)location.Y, (float)rec.Height);
                BrushState.AddSpan(span);
            }
            // Without a source bitmap, any mask that was built is disposed here so it does not
            // leak on the early return.
            if (bitmap == null)
            {
                bitmap2?.Dispose();
                return;
            }
            // Draws the source bitmap from rectangle2 into rec with the context's current image
            // state; record.Code is passed on as an unsigned value, and both bitmaps are disposed
            // once drawing finishes.
            Context.DrawImage(bitmap, DeviceContext().ImageState(), rec, rectangle2, (uint)record.Code);
            bitmap.Dispose();
            if (bitmap2 != null)
            {
                bitmap2.Dispose();
            }
        }

        /// <summary>
        /// Turns a LOGFONT record into a GDI+ Font, makes it the selectedFont used by later text
        /// records, and stores it with its LOGFONT in the object table at ObjectIndex.
        /// </summary>
        private void SelectFont(IntPtr recordPtr)
        {
            FontRecord record = (FontRecord)MarshalStructure(recordPtr, typeof(FontRecord));
            // Any parenthesised suffix is cut from the face name, so "Arial (Bold)" becomes
            // "Arial".
            String str = StripArgumentList(record.LogFont.FaceName);
            float num = record.LogFont.Height;
            num = ConvertFontHeight(num);
            // A converted height of zero or less ends the method with nothing stored, so the
            // previous selectedFont and the slot's previous contents stay in place.
            if (num <= 0f)
            {
                return;
            }
            FontStyle regular = FontStyle.Regular;
            if (record.LogFont.Italic)
            {
                regular |= FontStyle.Italic;
            }
            if (record.LogFont.Underline)
            {
                regular |= FontStyle.Underline;
            }
            if (record.LogFont.StrikeOut)
            {
                regular |= FontStyle.Strikeout;
            }
            // Only weights above 600 count as bold: 700 gives bold, while 600 stays regular.
            if ((int)record.LogFont.Weight > 600)
            {
                regular |= FontStyle.Bold;
            }
            Font font = null;
            try
            {
                font = new Font(str, num, regular);
            }
            catch (ArgumentException ex)
            {
                if (ex.Message == "(Parameter 'family') Font 'Times New Roman' does not support style 'Regular'.")
                {
                    font = new Font(str, num, FontStyle.Italic);
                }
            }
            selectedFont = font;
            FontSelection selection = new FontSelection(font, record.LogFont);
            int num3 = record.ObjectIndex;
            DeviceContext().Objects().Store(selection, num3);
        }

        /// <summary>
        /// Draws an ExtTextOut-style record: decodes the string and the optional per-character
        /// advances, positions them in device space, applies the clipping and opaque options, and
        /// draws through DrawTextLine.
        /// </summary>
        private void DrawTextRecord(IntPtr recordPtr, bool isUnicode)
        {
            TextPositionInfo record = (TextPositionInfo)MarshalStructure(recordPtr, typeof(TextPositionInfo));
            RectangleF rectangleF = BoundsHelper.ToRectangleF(record.Bounds);
            PointF pointF = PointConverter.ToPointF(record.Text.Reference);
            // A reference point with negative Y and non-negative X flips the sign of the baseline
            // shift; the new value is set on the device context, not held in a local variable.
            if (pointF.Y < 0f && pointF.X >= 0f)
            {
                DeviceContext().SetBaselineShift(-DeviceContext().BaselineShift());
            }
            PointF empty = TransformPointToDevice(pointF);
            int num = record.Text.CharCount;
            int offset = record.Text.StringOffset - 2 * IntSize;
            IntPtr strBuffer = new IntPtr(recordPtr.ToInt64() + offset);
            // Unicode text takes two bytes per character and ANSI text one, so a count of 5 copies
            // 10 or 5 bytes.
            int byteCount = isUnicode ? num * 2 : num;
            byte[] bytes = new byte[byteCount];
            Marshal.Copy(strBuffer, bytes, 0, byteCount);
            float[] widths = null;
            // A DxOffset of zero means the record has no advance array, and widths stays null;
            // otherwise one int per character is read and scaled through ScaleWidth.
            if (record.Text.DxOffset > 0)
            {
                int num2 = record.Text.DxOffset - 2 * IntSize;
                IntPtr pdx = new IntPtr(recordPtr.ToInt64() + num2);
                int[] dxBuffer = new int[num];
                Marshal.Copy(pdx, dxBuffer, 0, num);
                widths = new float[dxBuffer.Length];
                for (int i = 0; i < dxBuffer.Length; i++)
                {
                    widths[i] = ScaleWidth((float)dxBuffer[i]);
                }
            }
            string str = string.Empty;
            if (isUnicode)
            {
                str = Encoding.Unicode.GetString(bytes);
            }
            else
            {
                // Non-Unicode bytes are decoded as UTF-8.
                str = Encoding.UTF8.GetString(bytes);
            }
            // An empty string returns before any StringFormat is created, so nothing needs
            // disposing.
            if (str == null || str.Length == 0)
            {
                return;
            }
            Font font;
            if (selectedFont == null)
            {
                font = DeviceContext().CurrentFont();
            }
            else
            {
                font = selectedFont;
            }
            FontMetricsInfo metrics = GetFontMetrics(font);
            PointF point = empty;
            // BuildStringFormat may move the point through the ref argument, and the moved point
            // becomes the location of the layout rectangle.
            StringFormat stringFormat = BuildStringFormat(str, metrics, ref point);
            rectangleF.Location = point;
            LanvoDex.Native.ETO options = (LanvoDex.Native.ETO)record.Text.Options;
            // OPAQUE or CLIPPED turns clipping on by clearing NoClip, and OPAQUE also fills the
            // bounds with the background colour before the text is drawn. Without either flag,
            // text is laid out on one line with no clipping, wrapping or trimming.
            if ((options & (LanvoDex.Native.ETO.OPAQUE | LanvoDex.Native.ETO.CLIPPED)) != 0)
            {
                BoundsHelper.ToRectangleF(record.Text.ClipRect);
                stringFormat.FormatFlags &= ~StringFormatFlags.NoClip;
                if ((options & LanvoDex.Native.ETO.OPAQUE) != 0)
                {
                    Brush brush = new SolidBrush(DeviceContext().BackgroundColor);
                    try
                    {
                        Context.FillRectangles(brush, new RectangleF[] { rectangleF });
                    }
                    finally
                    {
                        if (brush != null)
                        {
                            brush.Dispose();
                        }
                    }
                }
            }
            else
            {
                stringFormat.FormatFlags |= StringFormatFlags.NoClip;
                stringFormat.FormatFlags |= StringFormatFlags.NoWrap;
                stringFormat.Trimming = StringTrimming.None;
            }
            // With GLYPH_INDEX set, the string is rewritten through EncodeTextForFont before
            // drawing.
            if ((options & LanvoDex.Native.ETO.GLYPH_INDEX) != 0 && font != null)
            {
                str = EncodeTextForFont(str, font);
            }
            if ((options & LanvoDex.Native.ETO.RTLREADING) != 0)
            {
                stringFormat.FormatFlags |= StringFormatFlags.DirectionRightToLeft;
            }
            // Whitespace-only strings draw nothing, but a non-blank string is drawn untrimmed, so
            // leading and trailing spaces keep their width.
            string str2 = str.Trim();
            if (!string.IsNullOrEmpty(str2))
            {
                DrawTextLine(str, stringFormat, rectangleF, metrics, widths);
                if (rectangleF.Height > 0f)
                {
                    PointF location = rectangleF.Location;
                    PageSpan span = new PageSpan(location.Y, rectangleF.Height);
                    PenState.AddSpan(span);
                }
                // Bit 1 of the text alignment is GDI's TA_UPDATECP. When it is set, the same text
                // is also sent to the native ExtTextOut on the device context, with the original
                // reference point, options, clip rectangle, character count and advance array, so
                // GDI moves its current position.
                if (((int)DeviceContext().TextAlign & 1) > 0)
                {
                    int num3 = record.Text.DxOffset - 2 * IntSize;
                    IntPtr ptr2 = new IntPtr(recordPtr.ToInt64() + num3);
                    PointConverter reference = record.Text.Reference;
                    bool flag = GdiNative.ExtTextOut(DeviceContext().Handle(), reference.X, reference.Y, record.Text.Options, ref record.Text.ClipRect, str, num, ptr2);
                    CheckLastError(flag);
                }
            }
            stringFormat.Dispose();
        }

        /// <summary>
        /// Builds a bitmap from the record's DIB, wraps it in a TextureBrush and stores the brush
        /// at ObjectIndex; if no bitmap can be built, nothing is stored.
        /// </summary>
        private void DrawTexturedBrush(IntPtr recordPtr)
        {
            TileInfo record = (TileInfo)MarshalStructure(recordPtr, typeof(TileInfo));
            int num = record.HeaderOffset;
            num -= 2 * IntSize;
            IntPtr intPtr = new IntPtr(recordPtr.ToInt64() + num);
            BitmapHeader header = (BitmapHeader)MarshalStructure(intPtr, typeof(BitmapHeader));
            int bitsOffset = record.BitsOffset;
            uint bitsSize = record.BitsSize;
            Rectangle rectangle = new Rectangle(0, 0, header.Width, Math.Abs(header.Height));
            Bitmap bitmap = CreateBitmap(bitsOffset, bitsSize, recordPtr, intPtr, record.Usage);
            if (bitmap == null)
            {
                return;
            }
            TextureBrush brush = new TextureBrush(bitmap);
            int num2 = record.ObjectIndex;
            DeviceContext().Objects().Store(brush, num2);
        }

        /// <summary>
        /// The record's mode value goes straight to the native device context, which affects later
        /// native stretch operations on that handle.
        /// </summary>
        private void ApplyStretchMode(IntPtr recordPtr)
        {
            ModeRecord record = (ModeRecord)MarshalStructure(recordPtr, typeof(ModeRecord));
            GdiNative.SetStretchBltMode(DeviceContext().Handle(), record.Mode);
        }

        private void ApplyLayout(IntPtr recordPtr)
        {
            ModeRecord record = (ModeRecord)MarshalStructure(recordPtr, typeof(ModeRecord));
            GdiNative.SetLayout(DeviceContext().Handle(), record.Mode);
        }

        /// <summary>
        /// Both endpoints are the same device point, so the pen, in the record's Win32 colour,
        /// marks a single spot.
        /// </summary>
        private void DrawLineSegment(IntPtr recordPtr)
        {
            ItemCount record = (ItemCount)MarshalStructure(recordPtr, typeof(ItemCount));
            Color color = ColorTranslator.FromWin32(record.ColorRef);
            PointF point = TransformPointToDevice(PointConverter.ToPointF(record.Position));
            PointF[] points = new PointF[] { point, point };
            Pen pen = new Pen(color);
            try
            {
                Context.DrawLines(pen, points);
            }
            finally
            {
                if (pen != null)
                {
                    pen.Dispose();
                }
            }
        }

        /// <summary>
        /// Passes the device context handle to the native SetMetaRgn; the record contents are not
        /// read.
        /// </summary>
        private void SetMetaRegion(IntPtr recordPtr)
        {
            GdiNative.SetMetaRgn(this.DeviceContext().Handle());
        }

        /// <summary>
        /// Builds a string in which each character is replaced by the glyph index that the font's
        /// glyph reader gives for its code; for example, a character code mapped to glyph 36 comes
        /// out as char 36.
        /// </summary>
        private string EncodeTextForFont(string text, Font font)
        {
            CompositeFont compositeFont = new CompositeFont(font, font.Size, LanvoDex.Graphics.CompositeFontType.Type0);
            ((IFontInitializer)compositeFont).Initialize();
            FontNameTableReader reader = compositeFont.GetGlyphReader();
            string result = string.Empty;
            string str = text;
            int index = 0;
            while (index < str.Length)
            {
                char ch = str[index];
                GlyphEntry glyph = reader.GetGlyph((int)ch);
                result = result + (char)glyph.Index;
                ++index;
            }
            return result;
        }

        /// <summary>
        /// Cuts the name at its first '(' and trims it, but only when '(' is not the first
        /// character: "Arial (x)" gives "Arial", while "(x)" is returned unchanged.
        /// </summary>
        private string StripArgumentList(string name)
        {
            int num = name.IndexOf('(');
            if (num > 0)
            {
                name = name.Substring(0, num);
                name = name.Trim();
            }
            return name;
        }

        private void SkipEmfPlusRecords(byte[] data, EmfPlusRecordType recordType)
        {
        }

        /// <summary>
        /// Copies the unmanaged memory at ptr into a new boxed struct of the given type; a null
        /// type throws ArgumentNullException before any memory is read.
        /// </summary>
        private ValueType MarshalStructure(IntPtr ptr, Type structureType)
        {
            if (structureType == null)
            {
                throw new ArgumentNullException("structureType");
            }
            return (ValueType)Marshal.PtrToStructure(ptr, structureType);
        }

        /// <summary>
        /// Fills the struct's public fields in GetFields order from consecutive memory, advancing
        /// by Marshal.SizeOf of each field. An array field reads as many elements as the last uint
        /// field held: a uint of 3 followed by a Point[] reads three Points. With no uint before
        /// it, the array is empty.
        /// </summary>
        private ValueType MarshalStructureFields(IntPtr ptr, ValueType target)
        {
            // The struct is boxed once so that FieldInfo.SetValue changes that single box; setting
            // fields on the unboxed parameter would only change temporary copies.
            object obj = target;
            System.Type type = target.GetType();
            IntPtr intPtr = new IntPtr(ptr.ToInt64());
            FieldInfo[] fields = type.GetFields();
            uint num = 0U;
            for (int i = 0; i < fields.Length; i++)
            {
                FieldInfo fieldInfo = fields[i];
                Type fieldType = fieldInfo.FieldType;
                if (fieldType.IsArray)
                {
                    Type elementType = fieldType.GetElementType();
                    int num2 = Marshal.SizeOf(elementType);
                    ArrayList arrayList = new ArrayList();
                    int num3 = 0;
                    while ((long)num3 < (long)(ulong)num)
                    {
                        object value = null;
                        value = Marshal.PtrToStructure(intPtr, elementType);
                        arrayList.Add(value);
                        intPtr = new IntPtr(intPtr.ToInt64() + num2);
                        num3++;
                    }
                    Array value2 = arrayList.ToArray(elementType);
                    fieldInfo.SetValue(obj, value2, BindingFlags.Instance, null, CultureInfo.InvariantCulture);
                    continue;
                }
                object fieldValue = Marshal.PtrToStructure(intPtr, fieldType);
                fieldInfo.SetValue(obj, fieldValue, BindingFlags.Public, null, CultureInfo.InvariantCulture);
                if (fieldType == typeof(uint))
                {
                    num = (uint)fieldValue;
                }
                int num4 = Marshal.SizeOf(fieldType);
                intPtr = new IntPtr(intPtr.ToInt64() + num4);
            }
            target = (ValueType)obj;
            return target;
        }

        /// <summary>
        /// Truncates the logical point to integers (10.7 becomes 10), converts it with LPtoDP on
        /// the device context, and returns the whole-number device point as a PointF.
        /// </summary>
        private PointF TransformPointToDevice(PointF logicalPoint)
        {
            Point point = Point.Truncate(logicalPoint);
            PointConverter[] array = new PointConverter[]
            {
                PointConverter.FromPoint(point)
            };
            GdiNative.LPtoDP(this.DeviceContext().Handle(), array, 1);
            point = PointConverter.ToPoint(array[0]);
            return point;
        }
    }

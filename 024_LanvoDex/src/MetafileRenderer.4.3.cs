/*
 * Turns individual metafile records into drawing on Canvas() or into entries in CanvasState().
 * Each handler copies a fixed-layout structure from the record pointer through ReadStructure. It
 * then finds variable-length data, such as bitmap info, bits and character strings, by subtracting
 * 2 * HeaderFieldSize from offsets stored in the record. Coordinates pass through ConvertRect,
 * ConvertPoint and the unit converters before use. Fonts and texture brushes are stored in the
 * object table under the record's index. SetFontRecord also sets fontCreated, which DrawTextRecord
 * prefers over the state's current font, so a font record affects later text records.
 */
using System.Drawing.Drawing2D;
using System.Drawing.Imaging;
using LanvoDex.Native;
using System;
using System.Drawing;
using LanvoDex.Graphics;
using System.Runtime.InteropServices;

    internal partial class MetafileRenderer : MetafileRecordBase
	{
        /// <summary>
        /// Fills the pending path, if one exists, and then asks GDI to stroke the path on the
        /// native handle. It always clears the path afterwards, so a later record cannot paint the
        /// same outline twice.
        /// </summary>
        private void StrokeCurrentPath(IntPtr ptrRecord_)
        {
            PathRecord fill = (PathRecord)ReadStructure(ptrRecord_, typeof(PathRecord));
            if (CanvasState().Path() != null)
            {
                // The fill happens only when filling is not suppressed, a fill brush is set and
                // the record's bounds start at a non-negative left edge. The state's fill mode is
                // copied onto the path first, so alternate or winding rules match the metafile.
                if (!CanvasState().IsFillSuppressed() && CanvasState().FillBrush() != null && fill.Bounds.Left >= 0)
                {
                    CanvasState().Path().FillMode = CanvasState().FillMode();
                    Canvas().FillPath(CanvasState().FillBrush(), CanvasState().Path());
                }
            }
            GdiNative.StrokePath(CanvasState().GraphicsHandle());
            CanvasState().SetPath(null);
        }
		/// <summary>
		/// Like RenderBitmapRecord and RenderStretchRecord, this handler only gathers a pointer and
		/// two converted rectangles and hands the bitmap work to DrawBitmapBlock.
		/// </summary>
		private void RenderRasterRecord (IntPtr ptrRecord_)
		{
			RasterRecord polyPoly = (RasterRecord) ReadStructure (ptrRecord_, typeof (RasterRecord));
			int variableOffset = polyPoly.BmiOffset;
			// Offsets in the record are measured from a point 2 * HeaderFieldSize before
			// ptrRecord_, so that amount is removed. For example, if HeaderFieldSize is 4, a
			// BmiOffset of 80 lands 72 bytes past ptrRecord_.
			variableOffset -= 2 * HeaderFieldSize;
			IntPtr ptrPointArray = new IntPtr (ptrRecord_.ToInt64 () +  variableOffset);
			Rectangle rcBounds;
			Rectangle rcImage;


			rcBounds = new Rectangle (polyPoly.BoundsX, polyPoly.BoundsY, polyPoly.BoundsWidth, polyPoly.BoundsHeight);
			rcImage = new Rectangle(polyPoly.ImageX, polyPoly.ImageY, polyPoly.ImageWidth, polyPoly.ImageHeight);

            // Rectangle.Truncate drops the fractional part after conversion. For example, 10.9
            // becomes 10, not 11.
            rcImage = Rectangle.Truncate(ConvertRect(rcImage));
            rcBounds = Rectangle.Truncate(ConvertRect(rcBounds));
            DrawBitmapBlock(polyPoly.BmiSize,
                                         polyPoly.BitsSize, ptrRecord_, ptrPointArray,
                                         rcImage, rcBounds,
                                         (RASTER_CODE) polyPoly.RasterOperation, polyPoly.ColorUsage);
		}
		private void RenderBitmapRecord(IntPtr ptrRecord_)
		{
			BitmapRecord polyGon = (BitmapRecord) ReadStructure(ptrRecord_, typeof(BitmapRecord));

			int variableOffset = polyGon.BmiOffset;
			variableOffset -= 2 * HeaderFieldSize;
			IntPtr ptrPointArray = new IntPtr(ptrRecord_.ToInt64() +  variableOffset);
			Rectangle rcuImage;
			Rectangle rcuBounds;

			// This record carries a single Width and Height, so the destination and source
			// rectangles share one size and differ only in origin.
			rcuBounds = new Rectangle(polyGon.BoundsX, polyGon.BoundsY,polyGon.Width, polyGon.Height);
			rcuImage = new Rectangle(polyGon.ImageX, polyGon.ImageY, polyGon.Width, polyGon.Height);
            rcuImage = Rectangle.Truncate(ConvertRect(rcuImage));
            rcuBounds = Rectangle.Truncate(ConvertRect(rcuBounds));
            
            DrawBitmapBlock(
                polyGon.BmiSize, polyGon.BitsSize, ptrRecord_, ptrPointArray, 
                                        rcuImage, rcuBounds,
                                        polyGon.RasterOperation,polyGon.ColorUsage);
					
		}

        private void RenderStretchRecord(IntPtr ptrRecord_)
        {
            StretchRecord polyGon = (StretchRecord) ReadStructure(ptrRecord_, typeof (StretchRecord));

            int variableOffset = polyGon.BmiOffset;
            variableOffset -= 2*HeaderFieldSize;
            IntPtr ptrPointArray = new IntPtr(ptrRecord_.ToInt64() + variableOffset);
            Rectangle rcuImage;
            Rectangle rcuBounds;

            rcuBounds = new Rectangle(polyGon.BoundsX, polyGon.BoundsY, polyGon.BoundsWidth, polyGon.BoundsHeight);
            rcuImage = new Rectangle(polyGon.ImageX, polyGon.ImageY, polyGon.ImageWidth, polyGon.ImageHeight);
            rcuImage = Rectangle.Truncate(ConvertRect(rcuImage));
            rcuBounds = Rectangle.Truncate(ConvertRect(rcuBounds));
            DrawBitmapBlock(polyGon.BmiSize, polyGon.BitsSize, ptrRecord_, ptrPointArray,
                rcuImage, rcuBounds,
                polyGon.RasterOperation, polyGon.ColorUsage);
        
        }
		/// <summary>
		/// Decodes an image bitmap and an optional mask bitmap from the record. It draws the image
		/// between the converted destination and source rectangles using the record's raster
		/// operation, then disposes both bitmaps.
		/// </summary>
		private void DrawStretchBitsRecord(IntPtr ptrRecord_)
		{
            StretchBitsRecord image = (StretchBitsRecord)ReadStructure(ptrRecord_, typeof(StretchBitsRecord));
			int variableOffset = image.BmiOffset;
			variableOffset -= 2 * HeaderFieldSize;
			IntPtr imageData = new IntPtr(ptrRecord_.ToInt64() + variableOffset);
			
			int cBitsSize;
			uint offBitsInfo;

			cBitsSize = image.BmiSize;
			offBitsInfo = image.BitsSize;
			Rectangle rcuImage;
			Rectangle rcuSource;
			Bitmap bitmap = null;
            Bitmap mask = null;

            // A zero size for either the bitmap info or the bits means the record has no image, so
            // bitmap stays null and nothing is drawn.
            if (cBitsSize > 0 && offBitsInfo > 0)
            {
                bitmap = GetBitmapFromInfo(cBitsSize, offBitsInfo, ptrRecord_, imageData, image.ColorUsage);
            }

            // The mask has its own offsets, which are adjusted by the same header amount. It is
            // decoded with a fixed color usage of 1 instead of the record's value.
            variableOffset = image.MaskBmiOffset;
            variableOffset -= (2 * HeaderFieldSize);
            imageData = new IntPtr(ptrRecord_.ToInt64() + variableOffset);
            cBitsSize = image.MaskBmiSize;
            offBitsInfo = image.MaskBitsSize;
            if (cBitsSize > 0 && offBitsInfo > 0)
            {
                mask = GetBitmapFromInfo(cBitsSize, offBitsInfo, ptrRecord_, imageData, 1);
            }

            rcuImage = new Rectangle(image.DestX, image.DestY, image.Width, image.Height);
            rcuSource = new Rectangle(image.SrcX, image.SrcY, image.Width, image.Height);
          
            rcuImage = Rectangle.Truncate(ConvertRect(rcuImage));
            rcuSource = Rectangle.Truncate(ConvertRect(rcuSource));
            // Records the vertical extent of the drawn image, as top Y and height, in the font
            // table. Zero-height images are not recorded.
            if (rcuImage.Height > 0)
            {
                Point imageLocation = rcuImage.Location;
                FloatRect span = new FloatRect((float)imageLocation.Y, (float)rcuImage.Height);
                FontTable().AddRect(span);
            }
            if (bitmap != null)
            {
                Canvas().DrawImage(bitmap, CanvasState().ImageAttributes(), (RectangleF)rcuImage, (RectangleF)rcuSource,
                    (uint)image.RasterOperation);
                bitmap.Dispose();
            }
            if (mask != null)
            {
                mask.Dispose();
            }
		}
		/// <summary>
		/// Builds a GDI+ Font from the record's logical font and registers it in the object table
		/// at font.Index. It also makes that font the one DrawTextRecord uses.
		/// </summary>
		private void SetFontRecord(IntPtr ptrRecord_)
		{
			FontRecord font = (FontRecord) ReadStructure(ptrRecord_, typeof(FontRecord));

			string fontName = DeleteObject(font.LogFont.FaceName);
			float fontHeight = font.LogFont.Height;
			fontHeight = (float) ConvertUnitHeight (fontHeight);
			// If the converted height is zero or negative, the handler returns early, so no object
			// is stored at this index and fontCreated keeps its previous font.
			if (fontHeight <= 0)
			{
				return;
			}
			FontStyle fontStyle = FontStyle.Regular;
			if (font.LogFont.Italic)
			{
				fontStyle |= FontStyle.Italic;
			}
			// Only weights above 600 count as bold. For example, 700 gives bold, while 600 stays
			// regular.
			if ((int)font.LogFont.Weight > 600)
			{
                fontStyle |= FontStyle.Bold;
			}

			if (font.LogFont.StrikeOut)
			{
				fontStyle |= FontStyle.Strikeout;
			}
			if (font.LogFont.Underline)
			{
				fontStyle |= FontStyle.Underline;
			}
			Font created = null;
			try
			{
				created = new Font (fontName, fontHeight, fontStyle);
			}
			catch(ArgumentException ex)
			{
				// Only when the exception text matches the localized validation_font1 message is
				// the font retried with italic as its only style. Any other ArgumentException
				// leaves created null, and that null is still stored below.
				if (ex.Message == Locale.GetText ("validation_font1"))
				{
					created = new Font (fontName, fontHeight, FontStyle.Italic);
				}
			}
			fontCreated = created;
			CanvasState().ObjectTable().Add(new FontHolder(created,font.LogFont), (int)font.Index);
		}
		/// <summary>
		/// Decodes the record's bitmap into a TextureBrush and stores it at the record's index. If
		/// decoding returns null, nothing is added.
		/// </summary>
		private void FillTextureRecord(IntPtr ptrRecord_)
		{
			TextureRecord solidBrush=(TextureRecord) ReadStructure(ptrRecord_,typeof (TextureRecord));
			int colorOffset = solidBrush.BmiOffset;
			colorOffset -= 2 * HeaderFieldSize;
			IntPtr bitmap = new IntPtr(ptrRecord_.ToInt64() +  colorOffset);
			int bitmapInfoSize = solidBrush.BmiSize;
			uint bitmapDataSize = solidBrush.BitsSize;
			Bitmap img=GetBitmapFromInfo(bitmapInfoSize,bitmapDataSize,ptrRecord_,bitmap,solidBrush.ColorUsage);
			if(img!=null)
			{
				TextureBrush brush = new TextureBrush(img);
				int key = solidBrush.Index;
                CanvasState().ObjectTable().Add(brush, key);
			}
		}

        /// <summary>
        /// The mode value is passed unchanged to the native stretch mode of the graphics handle.
        /// </summary>
        private void SetStretchMode(IntPtr ptrRecord_)
        {
            ModeRecord stretchBltMode = (ModeRecord) ReadStructure(ptrRecord_, typeof (ModeRecord));
            GdiNative.SetStretchBltMode(CanvasState().GraphicsHandle(), stretchBltMode.Mode);
        }
        private void ProcessSetLayout(IntPtr ptrRecord_)
        {
            ModeRecord layOut = (ModeRecord) ReadStructure(ptrRecord_, typeof (ModeRecord));
            GdiNative.SetLayout(CanvasState().GraphicsHandle(), layOut.Mode);
        }
        /// <summary>
        /// Marks one converted point by drawing a two-point line whose ends coincide, using a pen
        /// in the record's color.
        /// </summary>
        private void DrawPenLine(IntPtr ptrRecord_)
        {
            PenRecord setPixelv = (PenRecord) ReadStructure(ptrRecord_, typeof (PenRecord));

            // FromWin32 reads the value as a COLORREF with red in the low byte. For example,
            // 0x000000FF becomes pure red.
            Color color = ColorTranslator.FromWin32((int) setPixelv.Color);
            PointF pthPiont = ConvertPoint(PointConverter.ToPointF(setPixelv.Point));
            PointF[] pts = new PointF[2] {pthPiont, pthPiont};

            using (System.Drawing.Pen aPen = new Pen(color))
            {
                Canvas().DrawLines(aPen, pts);
            }
        }

        /// <summary>
        /// Reads nothing from the record and only makes the native meta region call on the current
        /// handle.
        /// </summary>
        private void SetMetaRegion(IntPtr ptrRecord_)
        {
            GdiNative.SetMetaRgn(CanvasState().GraphicsHandle());
        }
        /// <summary>
        /// Maps each character through the font's cmap table and returns a string whose chars are
        /// glyph ids. For example, if 'A' maps to glyph 36, the output holds (char)36.
        /// </summary>
        private string ToGlyphString(string str_, Font fo_)
        {
            CompositeFont charToIntPath = new CompositeFont(fo_, fo_.Size, CompositeFontType.Type0);
            ((IFontSetup)charToIntPath).Initialize();
            FontCmapTable tableHhea = charToIntPath.GetCmapTable();
            string ret = string.Empty;
            for(int i=0;i<str_.Length;i++)
            {
                char ch = (char) str_[i];
                CmapEntry hM = tableHhea.GetEntry((int) ch);
                ret = ret+(char) hM.GlyphId;
            }
            return ret;
        }

        /// <summary>
        /// Cuts the string at the first '(' and trims it. For example, "Arial (Bold)" becomes
        /// "Arial". A '(' at index 0 is ignored, so "(x)" comes back unchanged.
        /// </summary>
        private string StripParenthetical(string str_)
        {
            int index;
            index = str_.IndexOf('(');
            if (index > 0)
            {
                str_ = str_.Substring(0, index);
                str_ = str_.Trim();
            }
            return str_;
        }

        private void ScanPlusRecords(byte[] data_, EmfPlusRecordType recordType_)
        {
            for (int i = 0; i < data_.Length; i++)
            {
            }
        }

        /// <summary>
        /// Copies unmanaged memory into a boxed struct of the given type. It throws
        /// ArgumentNullException only for a null type.
        /// </summary>
        private ValueType ReadStructure(IntPtr ptrRecord_, Type recordType_)
        {
            if (recordType_ == null)
            {
                throw new ArgumentNullException(nameof(recordType_));
            }
            return (ValueType)Marshal.PtrToStructure(ptrRecord_, recordType_);
        }

        /// <summary>
        /// Decodes a text-out record and draws the string with GDI+. When the state's text mode has
        /// bit 0 set, it also replays the record through native ExtTextOut.
        /// </summary>
        private void DrawTextRecord(IntPtr ptrRecord_, bool isUnicode_)
        {
            TextRecord extTextOut = (TextRecord) ReadStructure(ptrRecord_, typeof (TextRecord));
            RectangleF bounds = RectConverter.ToRectangleF(extTextOut.Bounds);
            PointF location = PointConverter.ToPointF(extTextOut.Text.Reference);
            // A negative Y with a non-negative X flips the sign of the current text rise.
            if (location.Y < 0 && location.X >= 0)
            {
                CanvasState().SetTextRise(-CanvasState().TextRise());
            }
            PointF offset = ConvertPoint(location);
            int number = extTextOut.Text.CharCount;
            int offsetString = extTextOut.Text.StringOffset;
            offsetString -= 2 * HeaderFieldSize;
            IntPtr stringData= new IntPtr(ptrRecord_.ToInt64() +  offsetString);

            int count;
            // Unicode records store two bytes per character. For example, 5 characters read 10
            // bytes, while ANSI reads 5.
            count = isUnicode_ ? 2 * number : number;
            byte[] ary = new byte[count];
            Marshal.Copy(stringData,ary,0,count);

            float[] charWidts = null;
            // The per-character advance array exists only when DxOffset is positive. It holds one
            // int per character, and each value is converted with ConvertUnitWidth.
            if (extTextOut.Text.DxOffset > 0)
            {
                int widthOffset = extTextOut.Text.DxOffset - 2 * HeaderFieldSize;
                IntPtr widthData = new IntPtr(ptrRecord_.ToInt64() + widthOffset);
                int[] aryOffsetTextOut = new int[number];
                Marshal.Copy(widthData, aryOffsetTextOut, 0, number);
                int length = aryOffsetTextOut.Length;
                charWidts = new float[length];
                for(int i=0;i<length;i++)
                {
                    charWidts[i] = ConvertUnitWidth((float)aryOffsetTextOut[i]);
                }
            }

            string encodingText;
            if (isUnicode_)
            {
                encodingText = System.Text.Encoding.Unicode.GetString(ary);
            }
            else
            {
                // Non-Unicode bytes are decoded as UTF-8.
                encodingText = System.Text.Encoding.UTF8.GetString(ary);
            }
            if (String.IsNullOrEmpty(encodingText))
            {
                return;
            }

            // A font from SetFontRecord takes precedence over the state's current font.
            Font font = fontCreated != null ? fontCreated : CanvasState().CurrentFont();
            FontInfo fontInfo = CastFontInfo(font);

            PointF textLocation = offset;
            StringFormat templateFormat;
            // GetAlignedStringFormat may move textLocation to honour alignment, and the bounds are
            // repositioned to that adjusted point.
            templateFormat = GetAlignedStringFormat(encodingText, fontInfo, ref textLocation);
            bounds.Location = textLocation;

            ETO typeOption = (ETO)extTextOut.Text.Options;

            // With neither OPAQUE nor CLIPPED set, text is drawn unclipped, unwrapped and
            // untrimmed. Otherwise clipping is enabled.
            if ((typeOption &
                    (ETO.OPAQUE | ETO.CLIPPED))
                    == 0)
            {
                templateFormat.FormatFlags |= StringFormatFlags.NoClip | StringFormatFlags.NoWrap;
                templateFormat.Trimming = StringTrimming.None;
            }
            else
            {
                templateFormat.FormatFlags &= ~StringFormatFlags.NoClip;
                // OPAQUE fills the text bounds before drawing, using a brush in the state's text
                // color. The brush is disposed in finally.
                if ((typeOption & ETO.OPAQUE) != 0)
                {
                    Brush brush = new SolidBrush(CanvasState().TextColor());
                    try
                    {
                        Canvas().FillRectangles(brush, new RectangleF[] { bounds });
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

            // With GLYPH_INDEX, the decoded string is re-encoded as glyph ids, and that string is
            // also what the native call receives.
            if ((typeOption & ETO.GLYPH_INDEX) != 0 && font != null)
            {
                encodingText = ToGlyphString(encodingText, font);
            }

            if ((typeOption &
                 ETO.RTLREADING)
                != 0)
            {
                templateFormat.FormatFlags |= StringFormatFlags.DirectionRightToLeft;
            }

            // Whitespace-only strings are neither drawn, recorded as a line span nor replayed
            // natively.
            if (!String.IsNullOrEmpty(encodingText.Trim()))
            {
                DrawAlignedText(encodingText, templateFormat, bounds, fontInfo, charWidts);
                if (bounds.Height > 0)
                {
                    PointF aa = bounds.Location;
                    LineSpan p = new LineSpan(aa.Y, bounds.Height);
                    HandleTable().AddLineSpan(p);
                }
                // The native call uses the unconverted reference point, the original rectangle and
                // a pointer built from DxOffset.
                if (((int)CanvasState().TextMode() & 1) > 0)
                {
                    int offsetValue = extTextOut.Text.DxOffset;
                    offsetValue -= 2 * HeaderFieldSize;
                    IntPtr ptrOffset = new IntPtr(ptrRecord_.ToInt64() +  offsetValue);
                    var e = extTextOut.Text.Reference;
                    bool drawn = GdiNative.ExtTextOut(CanvasState().GraphicsHandle(), e.X, e.Y,
                        extTextOut.Text.Options,
                        ref extTextOut.Text.Rectangle, encodingText,
                        number, ptrOffset);
                    MetafileRecordBase.CheckResult(drawn);
                }
            }
            // Disposed only on this path. The early return above occurs before the format is
            // created.
            templateFormat.Dispose();
        }
	}

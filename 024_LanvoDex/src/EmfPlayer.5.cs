using System;
using System.Drawing;
using System.Drawing.Imaging;
using System.Runtime.InteropServices;
using System.Text;
using LanvoDex.Native;

/// <summary>
/// Plays the records of an enhanced metafile onto the current drawing surface.
/// </summary>
internal partial class EmfPlayer : MetafilePlayerBase
{
    #region emf processing

    /// <summary>
    /// Fills the current path by using the current brush and closes the path.
    /// </summary>
    /// <param name="lpRecord">A pointer to the record that defines the fill.</param>
    private void PlayFillPath2(IntPtr lpRecord)
    {
        FillPathRecord fillPath = (FillPathRecord)ReadStructure(lpRecord, typeof(FillPathRecord));

        if (CurrentContext().GetCurrentPath() != null
            && !CurrentContext().IsFillDisabled()
            && CurrentContext().GetFillBrush() != null
            && fillPath.Bounds.Bottom >= 0)
        {
            CurrentContext().GetCurrentPath().FillMode = CurrentContext().GetFillMode();
            GetGraphics().FillPath(CurrentContext().GetFillBrush(), CurrentContext().GetCurrentPath());
        }

        GdiNative.StrokePath(CurrentContext().GetHdc());
        CurrentContext().SetCurrentPath(null);
    }



    /// <summary>
    /// Copies the device independent bitmap of the record into a destination rectangle,
    /// stretching or compressing it to fit.
    /// </summary>
    /// <param name="lpRecord">A pointer to the record that defines the bitmap transfer.</param>
    private void PlayDrawImage(IntPtr lpRecord)
    {
        DrawImageRecord stretchDib = (DrawImageRecord)ReadStructure(lpRecord, typeof(DrawImageRecord));
        int position = stretchDib.OffBmiSrc - 2 * MetafilePlayerBase.RecordFieldSize;
        IntPtr lpBitmapBMI = new IntPtr(lpRecord.ToInt64() + position);

        RectangleF srcRectangle = new RectangleF(stretchDib.XSrc, stretchDib.YSrc, stretchDib.CxSrc, stretchDib.CySrc);
        RectangleF dstRectangle = new RectangleF(stretchDib.XDest, stretchDib.YDest, stretchDib.CxDest, stretchDib.CyDest);
        dstRectangle = Rectangle.Truncate(LogicalToDeviceRectangle(dstRectangle));
        srcRectangle = Rectangle.Truncate(LogicalToDeviceRectangle(srcRectangle));

        DrawBitmap(stretchDib.OffBitsSrc,
            stretchDib.CbBitsSrc,
            lpRecord,
            lpBitmapBMI,
            dstRectangle,
            srcRectangle,
            (RASTER_CODE)stretchDib.RasterOperation,
            stretchDib.UsageSrc);
    }



    /// <summary>
    /// Specifies a block transfer of pixels from a source bitmap to a destination rectangle
    /// of the same size.
    /// </summary>
    /// <param name="lpRecord">A pointer to the record that defines the bitmap transfer.</param>
    private void PlayDrawImagePoints(IntPtr lpRecord)
    {
        DrawImagePointsRecord bitBlt = (DrawImagePointsRecord)ReadStructure(lpRecord, typeof(DrawImagePointsRecord));
        int position = bitBlt.OffBmiSrc - 2 * MetafilePlayerBase.RecordFieldSize;
        IntPtr lpBitmapBMI = new IntPtr(lpRecord.ToInt64() + position);

        RectangleF srcRectangle = new RectangleF(bitBlt.XSrc, bitBlt.YSrc, bitBlt.CxDest, bitBlt.CyDest);
        RectangleF dstRectangle = new RectangleF(bitBlt.XDest, bitBlt.YDest, bitBlt.CxDest, bitBlt.CyDest);
        dstRectangle = Rectangle.Truncate(LogicalToDeviceRectangle(dstRectangle));
        srcRectangle = Rectangle.Truncate(LogicalToDeviceRectangle(srcRectangle));

        DrawBitmap(bitBlt.OffBitsSrc,
            bitBlt.CbBitsSrc,
            lpRecord,
            lpBitmapBMI,
            dstRectangle,
            srcRectangle,
            bitBlt.RasterOperation,
            bitBlt.UsageSrc);
    }



    /// <summary>
    /// Specifies a block transfer of pixels from a source rectangle to a destination rectangle,
    /// stretching or compressing the bitmap to fit.
    /// </summary>
    /// <param name="lpRecord">A pointer to the record that defines the bitmap transfer.</param>
    private void PlayDrawImageRect(IntPtr lpRecord)
    {
        DrawImageRectRecord stretchBlt = (DrawImageRectRecord)ReadStructure(lpRecord, typeof(DrawImageRectRecord));
        int position = stretchBlt.OffBmiSrc - 2 * MetafilePlayerBase.RecordFieldSize;
        IntPtr lpBitmapBMI = new IntPtr(lpRecord.ToInt64() + position);

        RectangleF srcRectangle = new RectangleF(stretchBlt.XSrc, stretchBlt.YSrc, stretchBlt.CxSrc, stretchBlt.CySrc);
        RectangleF dstRectangle = new RectangleF(stretchBlt.XDest, stretchBlt.YDest, stretchBlt.CxDest, stretchBlt.CyDest);
        dstRectangle = Rectangle.Truncate(LogicalToDeviceRectangle(dstRectangle));
        srcRectangle = Rectangle.Truncate(LogicalToDeviceRectangle(srcRectangle));

        DrawBitmap(stretchBlt.OffBitsSrc,
            stretchBlt.CbBitsSrc,
            lpRecord,
            lpBitmapBMI,
            dstRectangle,
            srcRectangle,
            stretchBlt.RasterOperation,
            stretchBlt.UsageSrc);
    }



    /// <summary>
    /// Specifies a block transfer of pixels from a source bitmap to a destination rectangle,
    /// together with an optional mask bitmap.
    /// </summary>
    /// <param name="lpRecord">A pointer to the record that defines the bitmap transfer.</param>
    private void PlayDrawBitmap(IntPtr lpRecord)
    {
        DrawBitmapRecord maskBlt = (DrawBitmapRecord)ReadStructure(lpRecord, typeof(DrawBitmapRecord));
        int position = maskBlt.OffBmiSrc - 2 * MetafilePlayerBase.RecordFieldSize;
        IntPtr lpBitmapBMI = new IntPtr(lpRecord.ToInt64() + position);
        int bitsOffset = maskBlt.OffBitsSrc;
        uint bitsSize = maskBlt.CbBitsSrc;

        Bitmap bitmap = null;
        if (bitsOffset > 0 && bitsSize > 0u)
        {
            bitmap = CreateBitmapFromDib(bitsOffset, bitsSize, lpRecord, lpBitmapBMI, maskBlt.UsageSrc);
        }

        position = maskBlt.OffBmiMask - 2 * MetafilePlayerBase.RecordFieldSize;
        IntPtr lpMaskBMI = new IntPtr(lpRecord.ToInt64() + position);
        bitsOffset = maskBlt.OffBitsMask;
        bitsSize = maskBlt.CbBitsMask;

        Bitmap mask = null;
        if (bitsOffset > 0 && bitsSize > 0u)
        {
            mask = CreateBitmapFromDib(bitsOffset, bitsSize, lpRecord, lpMaskBMI, 1);
        }

        RectangleF dstRectangle = new RectangleF(maskBlt.XDest, maskBlt.YDest, maskBlt.CxDest, maskBlt.CyDest);
        RectangleF srcRectangle = new RectangleF(maskBlt.XSrc, maskBlt.YSrc, maskBlt.CxDest, maskBlt.CyDest);
        dstRectangle = Rectangle.Truncate(LogicalToDeviceRectangle(dstRectangle));
        srcRectangle = Rectangle.Truncate(LogicalToDeviceRectangle(srcRectangle));

        if (dstRectangle.Height > 0)
        {
            VerticalRange range = new VerticalRange(dstRectangle.Y, dstRectangle.Height);
            ResolveFont().Include(range);
        }

        if (bitmap != null)
        {
            GetGraphics().DrawImage(bitmap,
                CurrentContext().GetImageAttributes(),
                dstRectangle,
                srcRectangle,
                (uint)maskBlt.RasterOperation);
            bitmap.Dispose();
        }
        if (mask != null)
        {
            mask.Dispose();
        }
    }



    /// <summary>
    /// Creates a logical font and stores it in the object table.
    /// </summary>
    /// <param name="lpRecord">A pointer to the record that defines the font.</param>
    private void PlayCreateFont(IntPtr lpRecord)
    {
        FontRecord createFont = (FontRecord)ReadStructure(lpRecord, typeof(FontRecord));
        string faceName = StripArguments(createFont.LogFont.FaceName);
        float height = createFont.LogFont.Height;
        height = AbsoluteHeight(height);

        if (height <= 0f)
        {
            return;
        }

        FontStyle style = FontStyle.Regular;
        if (createFont.LogFont.Italic)
        { style |= FontStyle.Italic; }
        if (createFont.LogFont.Underline)
        { style |= FontStyle.Underline; }
        if (createFont.LogFont.StrikeOut)
        { style |= FontStyle.Strikeout; }
        if ((int)createFont.LogFont.Weight > 600)
        { style |= FontStyle.Bold; }

        Font font = null;
        try
        {
            font = new Font(faceName, height, style);
        }
        catch (ArgumentException ex)
        {
            if (ex.Message == "")
            {
                font = new Font(faceName, height, FontStyle.Italic);
            }
        }

        lastCreatedFont = font;
        FontHolder holder = new FontHolder(font, createFont.LogFont);
        CurrentContext().GetObjectTable().Add(holder, createFont.ObjectIndex);
    }



    /// <summary>
    /// Specifies text output using the font, text color, and background color of the playback context.
    /// </summary>
    /// <param name="lpRecord">A pointer to the text output record.</param>
    /// <param name="unicode">True if the characters are stored as UTF-16, otherwise as single bytes.</param>
    private void PlayDrawString(IntPtr lpRecord, bool unicode)
    {
        PointF position;
        int count;
        IntPtr buffer;
        byte[] strToDraw;
        int[] pdx;
        float[] gdipDx;
        int lenDx, i;
        string outputStr;
        Font holder;
        FontHandle fontHandle;
        StringFormat format;
        ETO option;
        string cleanStr;

        TextRecord textOut = (TextRecord)ReadStructure(lpRecord, typeof(TextRecord));
        RectangleF dstBounds = GeometryConverter.ToRectangleF(textOut.Bounds);
        PointF referencePoint = NativePoint.ToPointF(textOut.EmrText.Reference);

        if (referencePoint.Y < 0f && referencePoint.X >= 0f)
        {
            CurrentContext().SetVerticalSign(-CurrentContext().GetVerticalSign());
        }

        position = LogicalToDevicePoint(referencePoint);
        count = textOut.EmrText.Chars;
        int offset = textOut.EmrText.OffString - 2 * MetafilePlayerBase.RecordFieldSize;
        buffer = new IntPtr(lpRecord.ToInt64() + offset);

        int byteCount = unicode ? count * 2 : count;
        strToDraw = new byte[byteCount];
        Marshal.Copy(buffer, strToDraw, 0, byteCount);
        pdx = null;
        gdipDx = null;

        // Dx describes the logical intercharacter spacing for every character
        if (textOut.EmrText.OffDx > 0)
        {
            offset = textOut.EmrText.OffDx - 2 * MetafilePlayerBase.RecordFieldSize;
            IntPtr dxBuffer = new IntPtr(lpRecord.ToInt64() + offset);
            pdx = new int[count];
            Marshal.Copy(dxBuffer, pdx, 0, count);
            lenDx = pdx.Length;
            gdipDx = new float[lenDx];
            i = 0;
            while (i < lenDx)
            {
                gdipDx[i] = LogicalToDeviceWidth((float)pdx[i]);
                i++;
            }
        }

        if (unicode)
        {
            outputStr = Encoding.Unicode.GetString(strToDraw);
        }
        else
        {
            outputStr = Encoding.UTF8.GetString(strToDraw);
        }

        if (string.IsNullOrEmpty(outputStr))
        {
            return;
        }

        if (lastCreatedFont != null)
        {
            holder = lastCreatedFont;
        }
        else
        {
            holder = CurrentContext().GetFont();
        }

        fontHandle = GetFontMetrics(holder);
        PointF location = position;
        format = ComputeStringFormat(outputStr, fontHandle, ref location);
        dstBounds.Location = location;
        option = (ETO)textOut.EmrText.Options;

        if ((option & (ETO.OPAQUE | ETO.CLIPPED)) == 0)
        {
            format.FormatFlags |= StringFormatFlags.NoClip;
            format.FormatFlags |= StringFormatFlags.NoWrap;
            format.Trimming = StringTrimming.None;
        }
        else
        {
            format.FormatFlags &= ~StringFormatFlags.NoClip;

            // The background of the text rectangle is filled with the background color
            if ((option & ETO.OPAQUE) != 0)
            {
                using (Brush br = new SolidBrush(CurrentContext().GetBackgroundColor()))
                {
                    GetGraphics().FillRectangles(br, new RectangleF[] { dstBounds });
                }
            }
        }

        if ((option & ETO.GLYPH_INDEX) != 0 && holder != null)
        {
            outputStr = MapToGlyphs(outputStr, holder);
        }

        if ((option & ETO.RTLREADING) != 0)
        { format.FormatFlags |= StringFormatFlags.DirectionRightToLeft; }

        // If string is empty, we don't need to draw it
        cleanStr = outputStr.Trim();
        if (!string.IsNullOrEmpty(cleanStr))
        {
            DrawFormattedString(outputStr, format, dstBounds, fontHandle, gdipDx);

            if (dstBounds.Height > 0f)
            {
                VerticalExtent extent = new VerticalExtent(dstBounds.Location.Y, dstBounds.Height);
                ResolvePen().Include(extent);
            }

            // Keep the current position of the device context up to date
            if (((int)CurrentContext().GetTextAlign() & 1) > 0)
            {
                offset = textOut.EmrText.OffDx - 2 * MetafilePlayerBase.RecordFieldSize;
                IntPtr dxBuffer = new IntPtr(lpRecord.ToInt64() + offset);
                NativePoint nativeReference = textOut.EmrText.Reference;
                bool result = GdiNative.ExtTextOut(
                    CurrentContext().GetHdc(),
                    nativeReference.X,
                    nativeReference.Y,
                    textOut.EmrText.Options,
                    ref textOut.EmrText.Rectangle,
                    outputStr,
                    count,
                    dxBuffer);
                MetafilePlayerBase.CheckResult(result);
            }
        }

        format.Dispose();
    }



    /// <summary>
    /// Creates a texture brush from a device independent bitmap and stores it in the object table.
    /// </summary>
    /// <param name="lpRecord">A pointer to the record that defines the pattern brush.</param>
    private void PlayCreateTextureBrush(IntPtr lpRecord)
    {
        TextureBrushRecord brushRecord = (TextureBrushRecord)ReadStructure(lpRecord, typeof(TextureBrushRecord));
        int position = brushRecord.OffBmi - 2 * MetafilePlayerBase.RecordFieldSize;
        IntPtr lpBitmapBMI = new IntPtr(lpRecord.ToInt64() + position);

        Bitmap bitmap = CreateBitmapFromDib(brushRecord.OffBits, brushRecord.CbBits, lpRecord, lpBitmapBMI, brushRecord.Usage);
        if (bitmap != null)
        {
            TextureBrush brush = new TextureBrush(bitmap);
            CurrentContext().GetObjectTable().Add(brush, brushRecord.ObjectIndex);
        }
    }



    /// <summary>
    /// Sets the bitmap stretching mode of the playback device context.
    /// </summary>
    /// <param name="lpRecord">A pointer to a block of memory containing the record.</param>
    private void PlaySetStretchBltMode(IntPtr lpRecord)
    {
        IntValueRecord setStretchBltMode = (IntValueRecord)ReadStructure(lpRecord, typeof(IntValueRecord));
        GdiNative.SetStretchBltMode(CurrentContext().GetHdc(), setStretchBltMode.Value);
    }



    /// <summary>
    /// Sets the layout of the playback device context.
    /// </summary> 
    /// <param name="lpRecord">A pointer to a block of memory containing the record.</param>
    private void PlaySetLayout(IntPtr lpRecord)
    {
        IntValueRecord setLayout = (IntValueRecord)ReadStructure(lpRecord, typeof(IntValueRecord));
        GdiNative.SetLayout(CurrentContext().GetHdc(), setLayout.Value);
    }



    /// <summary>
    /// Draws a single point with a pen of the color given by the record.
    /// </summary>
    /// <param name="lpRecord">A pointer to the record that defines the point and its color.</param>
    private void PlayDrawLine(IntPtr lpRecord)
    {
        PenRecord lineRecord = (PenRecord)ReadStructure(lpRecord, typeof(PenRecord));
        Color color = ColorTranslator.FromWin32(lineRecord.Color);

        // Set the position of the point in device units
        PointF _dot = LogicalToDevicePoint(NativePoint.ToPointF(lineRecord.Point));
        PointF[] _pts = new PointF[] { _dot, _dot };

        using (Pen outlinePen = new Pen(color))
        {
            GetGraphics().DrawPolygon(outlinePen, _pts);
        }
    }



    /// <summary>
    /// Intersects the current clipping region with the current meta region.
    /// </summary>
    /// <param name="lpRecord">Pointer to the EMF Record</param>
    private void PlaySetMetaRgn(IntPtr lpRecord)
    {
        GdiNative.SetMetaRgn(CurrentContext().GetHdc());
    }



    /// <summary>
    /// Maps every character of the string to its glyph code in a composite font.
    /// </summary>
    /// <param name="lpString">The string to map.</param>
    /// <param name="ptrFont">The font that supplies the glyphs.</param>
    /// <returns>The string made of glyph codes.</returns>
    string MapToGlyphs(string lpString, Font ptrFont)
    {
        CompositeFont mapper = new CompositeFont(ptrFont, ptrFont.Size, LanvoDex.Graphics.CompositeFontType.Type0);
        mapper.Initialize();
        CompositeFontSubset mapFont = mapper.GetSubset();
        string clnString = string.Empty;

        for (int i = 0; i < lpString.Length; i++)
        {
            int inputChar = lpString[i];
            GlyphEntry cidMapChar = mapFont.GetCharMap(inputChar);
            clnString += (char)cidMapChar.CidMapCode;
        }

        return clnString;
    }

    
    
    /// <summary>
    /// Removes everything from the first opening parenthesis on.
    /// </summary>
    /// <param name="lpString">The string to strip.</param>
    /// <returns>The stripped and trimmed string, or the string unchanged if it holds no parenthesis after its start.</returns>
    string StripArguments(string lpString)
    {
        int index = lpString.IndexOf('(');

        if (index > 0)
        {
            lpString = lpString.Substring(0, index);
            lpString = lpString.Trim();
        }

        return lpString;
    }



    /// <summary>
    /// Walks through the bytes of an EMF+ record.
    /// </summary>
    /// <param name="recordData">The record bytes.</param>
    /// <param name="recordType">The type of the record.</param>
    private void ScanRecordBytes(byte[] recordData, EmfPlusRecordType recordType)
    {
    }



    /// <summary>
    /// Reads a structure of the given type from unmanaged memory.
    /// </summary>
    /// <param name="lpRecord">A pointer to the structure.</param>
    /// <param name="structureType">The type of the structure.</param>
    /// <returns>The boxed structure.</returns>
    private ValueType ReadStructure(IntPtr lpRecord, Type structureType)
    {
        if (structureType == null)
        {
            throw new ArgumentNullException("");
        }

        return (ValueType)Marshal.PtrToStructure(lpRecord, structureType);
    }
    #endregion
}

/*
 * Handles individual metafile drawing records for a graphics-state class, where each handler
 * receives an unmanaged pointer to one record. Each handler copies a fixed structure out with
 * Marshal.PtrToStructure. It then finds variable-length payloads (bitmap headers, DIB bits, text,
 * spacing arrays) by adding a record field minus twice Padding1 to the record pointer. Coordinates
 * go through TransformRect, TransformPoint or TransformWidth before drawing on GetGraphics() or
 * the native device context handle. Created fonts and brushes are registered in the device
 * context's object table by record index. The flr field carries the most recently created font
 * from RenderExtCreateFontIndirect into later RenderExtTextOut calls.
 */
using System;
using System.Text;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Drawing.Imaging;
using System.Runtime.InteropServices;
using LanvoDex.Actions;
using LanvoDex.Graphics;
using LanvoDex.Native;


#region LinearGradient

partial class PdfGraphicsState_LinearGradient : PdfGraphicsState
{
    /// <summary>
    /// Fills the current path with the current brush and fill mode only when a non-empty path and a
    /// brush both exist and the record's bounds start at a non-negative left edge. Otherwise the
    /// fill is skipped, but the native stroke still runs.
    /// </summary>
    private void FillLinearGradient(IntPtr ptr)
    {
        PdfLinearGradient linearGradientStruct = (PdfLinearGradient)Marshal.PtrToStructure(ptr, typeof(PdfLinearGradient));

        #region Set the GraphicsPath fill type type
        if (GetDeviceContext().GetPath() != null && !GetDeviceContext().IsPathEmpty()
            && GetDeviceContext().GetBrush() != null && linearGradientStruct.Bounds.Left >= 0)
        {
            // GraphicsPath.FillMode decides whether overlapping sub-paths count as inside, so the
            // device context's mode is copied over before filling.
            GetDeviceContext().GetPath().FillMode = GetDeviceContext().GetFillMode();
            GetGraphics().FillPath(GetDeviceContext().GetBrush(), GetDeviceContext().GetPath());
        }
        #endregion

        PdfGraphicsMethods.StrokePath(GetDeviceContext().GetHdc());
        // Clears the path after both fill and stroke, including when the fill was skipped, so the
        // next path record starts from nothing.
        GetDeviceContext().SetPath(null);
    }


    private void RenderEmfPlusDrawImagePoints(IntPtr ptr)
    {
        DrawImagePoints imagePointsStruct = (DrawImagePoints)Marshal.PtrToStructure(ptr, typeof(DrawImagePoints));

        // The header position is the record's size field less two Padding1 units, taken relative
        // to ptr. For example, with a size of 100 and a Padding1 of 8, the header would be read at
        // ptr + 84.
        int imgDataOffset = imagePointsStruct.MFCommentDataSize - 2 * PdfGraphicsState.Padding1;
        IntPtr imgPtr = new IntPtr(ptr.ToInt64() + imgDataOffset);

        // Instantiates a BITMAPINFOHEADER structure starting at the given pointer
        BITMAPINFOHEADER bmpInfoHeader = (BITMAPINFOHEADER)Marshal.PtrToStructure(imgPtr, typeof(BITMAPINFOHEADER));


        int idx = imagePointsStruct.BitmapDataOffset;
        uint sizeStride = imagePointsStruct.BitmapBufferSize;

        // Gets the image region
        Rectangle srcRect = new Rectangle(imagePointsStruct.SrcRectangleX, imagePointsStruct.SrcRectangleY, imagePointsStruct.SrcRectangleWidth, imagePointsStruct.SrcRectangleHeight);
        // Destination image rectange
        Rectangle destRect = new Rectangle(imagePointsStruct.DestRectangleX, imagePointsStruct.DestRectangleY, imagePointsStruct.DestRectangleWidth, imagePointsStruct.DestRectangleHeight);

        // Crop rect to Integer values
        srcRect = Rectangle.Truncate(TransformRect(srcRect));
        // Both rectangles are mapped through the current transform before truncation. Truncate
        // drops fractions toward zero, so 10.7 becomes 10 and -2.5 becomes -2.
        destRect = Rectangle.Truncate(TransformRect(destRect));


        // DrawDibBits receives the record pointer as the base for the data offset and the header
        // pointer for the bitmap description. ImageAttributesID is reinterpreted as a raster code
        // here.
        DrawDibBits(idx, sizeStride, ptr, imgPtr, destRect, srcRect, (RASTER_CODE)imagePointsStruct.ImageAttributesID, imagePointsStruct.ColorUsage);
    }


    private void RenderEmfPlusDrawImagePointsIntPointF(IntPtr ptr)
    {
        DrawImagePointsIntPointF imagePointsStruct = (DrawImagePointsIntPointF)Marshal.PtrToStructure(ptr, typeof(DrawImagePointsIntPointF));

        int imgDataOffset = imagePointsStruct.MFCommentDataSize - 2 * PdfGraphicsState.Padding1;
        IntPtr imgPtr = new IntPtr(ptr.ToInt64() + imgDataOffset);

        // Instantiates a BITMAPINFOHEADER structure starting at the given pointer
        BITMAPINFOHEADER bmpInfoHeader = (BITMAPINFOHEADER)Marshal.PtrToStructure(imgPtr, typeof(BITMAPINFOHEADER));


        int idx = imagePointsStruct.BitmapDataOffset;
        uint sizeStride = imagePointsStruct.BitmapBufferSize;

        // Gets the image region
        Rectangle srcRect = new Rectangle(imagePointsStruct.SrcRectangleX, imagePointsStruct.SrcRectangleY, imagePointsStruct.DestRectangleWidth, imagePointsStruct.DestRectangleHeight);
        // Destination image rectange
        Rectangle destRect = new Rectangle(imagePointsStruct.DestRectangleX, imagePointsStruct.DestRectangleY, imagePointsStruct.DestRectangleWidth, imagePointsStruct.DestRectangleHeight);


        // Crop rect to Integer values
        srcRect = Rectangle.Truncate(TransformRect(srcRect));
        destRect = Rectangle.Truncate(TransformRect(destRect));

        // ImageAttributesID is passed through without the RASTER_CODE cast used by the other
        // point-based handler.
        DrawDibBits(idx, sizeStride, ptr, imgPtr, destRect, srcRect, imagePointsStruct.ImageAttributesID, imagePointsStruct.ColorUsage);
    }

    private void RenderEmfPlusDrawImage(IntPtr ptr)
    {
        DrawImageRectanglePdfLineGradient imageStruct = (DrawImageRectanglePdfLineGradient)Marshal.PtrToStructure(ptr, typeof(DrawImageRectanglePdfLineGradient));

        int offset = imageStruct.MFCommentDataSize - 2 * PdfGraphicsState.Padding1;
        IntPtr bitPtr = new IntPtr(ptr.ToInt64() + offset);

        // Instantiates a BITMAPINFOHEADER structure starting at the given pointer
        BITMAPINFOHEADER bmpInfo = (BITMAPINFOHEADER)Marshal.PtrToStructure(bitPtr, typeof(BITMAPINFOHEADER));


        int idx = imageStruct.BitmapDataOffset;

        uint sizeStride = imageStruct.BitmapBufferSize;
        // Gets the image region
        Rectangle srcRect = new Rectangle(imageStruct.SrcRectangleX, imageStruct.SrcRectangleY, imageStruct.SrcRectangleWidth, imageStruct.SrcRectangleHeight);
        // Destination image rectange
        Rectangle destRect = new Rectangle(imageStruct.DestRectangleX, imageStruct.DestRectangleY, imageStruct.DestRectangleWidth, imageStruct.DestRectangleHeight);

        // Crop rect to Integer values
        srcRect = Rectangle.Truncate(TransformRect(srcRect));
        destRect = Rectangle.Truncate(TransformRect(destRect));

        // DrawDibBits gets the same argument layout as the point-based image handlers.
        DrawDibBits(idx, sizeStride, ptr, bitPtr, destRect, srcRect, imageStruct.ImageAttributesID, imageStruct.ColorUsage);
    }

    /// <summary>
    /// Decodes an image and an optional mask from one record, each only when its data offset and
    /// size are both positive. It records the destination's vertical band, draws the image with the
    /// current stretch mode and disposes both bitmaps before returning.
    /// </summary>
    private void RenderEmfPlusDrawImagePdfLineGradient(IntPtr ptr)
    {
        DrawImageRectangle_PdfLinearGradient imageStruct = (DrawImageRectangle_PdfLinearGradient)Marshal.PtrToStructure(ptr, typeof(DrawImageRectangle_PdfLinearGradient));

        // Calculates the image offset
        int imgOffset = imageStruct.MFCommentDataSize - 2 * PdfGraphicsState.Padding1;
        // Gets the address of the image data
        IntPtr imgDataPtr = new IntPtr(ptr.ToInt64() + imgOffset);

        Bitmap bmp = null;
        int dataOffset = imageStruct.BitmapDataOffset;
        uint dataSize = imageStruct.BitmapBufferSize;

        // Gets the source image
        if (dataOffset > 0 && dataSize > 0)
        {
            bmp = GetBitmapFromDibBits(dataOffset, dataSize, ptr, imgDataPtr, imageStruct.ColorUsage);
        }

        // Calculates the mask offset
        imgOffset = imageStruct.MaskInfoOffset - 2 * PdfGraphicsState.Padding1;
        // Gets the address of the mask data
        imgDataPtr = new IntPtr(ptr.ToInt64() + imgOffset);

        // Instantiates a BITMAPINFOHEADER structure starting at the given pointer
        BITMAPINFOHEADER maskInfoHeader = (BITMAPINFOHEADER)Marshal.PtrToStructure(imgDataPtr, typeof(BITMAPINFOHEADER));

        Bitmap mask = null;
        dataOffset = imageStruct.MaskDataOffset;
        dataSize = imageStruct.MaskBufferSize;

        // Gets the mask image
        if (dataOffset > 0 && dataSize > 0)
        {
            // The mask is decoded with a fixed colour usage of 1, not the record's ColorUsage.
            mask = GetBitmapFromDibBits(dataOffset, dataSize, ptr, imgDataPtr, 1);
        }

        // Destination image rectange
        Rectangle destRect = new Rectangle(imageStruct.DestRectangleX, imageStruct.DestRectangleY, imageStruct.DestRectangleWidth, imageStruct.DestRectangleHeight);
        // Gets the image region
        Rectangle srcRect = new Rectangle(imageStruct.SrcRectangleX, imageStruct.SrcRectangleY, imageStruct.DestRectangleWidth, imageStruct.DestRectangleHeight);

        // Crop rect to Integer values
        destRect = Rectangle.Truncate(TransformRect(destRect));
        srcRect = Rectangle.Truncate(TransformRect(srcRect));

        // Only a positive destination height is recorded as an image band of Y and Height. Zero or
        // negative heights add nothing.
        if (destRect.Height > 0)
        {
            GetImageBands().Add(new ImageBand(destRect.Location.Y, destRect.Height));
        }

        if (bmp != null)
        {
            // Set the image on Graphics
            GetGraphics().DrawImage(bmp, GetDeviceContext().GetStretchBltMode(), destRect, srcRect, (uint)imageStruct.ImageAttributesID);
            // The bitmap is created in this method and used only for this draw, so it is disposed
            // immediately afterwards.
            bmp.Dispose();
        }

        if (mask != null)
        {
            mask.Dispose();
        }
    }

    /// <summary>
    /// Turns a DIB in the record into a TextureBrush and stores it in the object table under
    /// ObjectIndex, where later records can select it by that index.
    /// </summary>
    private void RenderEmfPlusDrawImageRectanglePdfLineGradient(IntPtr ptr)
    {
        DrawImageRect_PdfLinearGradient imageStruct = (DrawImageRect_PdfLinearGradient)Marshal.PtrToStructure(ptr, typeof(DrawImageRect_PdfLinearGradient));

        // Calculates the image offset
        int imgOffset = imageStruct.MFCommentDataSize - 2 * PdfGraphicsState.Padding1;
        // Gets the address of the image data
        IntPtr imgDataPtr = new IntPtr(ptr.ToInt64() + imgOffset);

        // Instantiates a BITMAPINFOHEADER structure starting at the given pointer
        BITMAPINFOHEADER bmpInfoHeader = (BITMAPINFOHEADER)Marshal.PtrToStructure(imgDataPtr, typeof(BITMAPINFOHEADER));

        int dataOffset = imageStruct.BitmapDataOffset;
        uint dataSize = imageStruct.BitmapBufferSize;

        // Gets the source image
        Bitmap bmp = GetBitmapFromDibBits(dataOffset, dataSize, ptr, imgDataPtr, imageStruct.ColorUsage);

        if (bmp != null)
        {
            // Registers the image as a pattern brush
            TextureBrush brush = new TextureBrush(bmp);
            // Ownership of the brush passes to the object table, so it is not disposed here.
            GetDeviceContext().GetObjectTable().Add(brush, imageStruct.ObjectIndex);
        }
    }


    private void RenderExtCreateFontIndirect(IntPtr ptr)
    {
        ExtCreateFontIndirectStructure fontStruct = (ExtCreateFontIndirectStructure)Marshal.PtrToStructure(ptr, typeof(ExtCreateFontIndirectStructure));

        string family = GetFont(fontStruct.LogFont.FaceName);
        float size = fontStruct.LogFont.Height;
        // The logical font height is converted to a drawing size. A result of zero or less returns
        // early, so no font is created, flr keeps its previous value and nothing is added to the
        // table.
        size = TransformFontHeight(size);

        if (size <= 0f)
            return;

        FontStyle fntStyle = FontStyle.Regular;
        if (fontStruct.LogFont.Italic)
            fntStyle |= FontStyle.Italic;
        if (fontStruct.LogFont.Underline)
            fntStyle |= FontStyle.Underline;
        if (fontStruct.LogFont.StrikeOut)
            fntStyle |= FontStyle.Strikeout;
        // Only weights above 600 count as bold: 700 sets Bold, 600 does not.
        if ((int)fontStruct.LogFont.Weight > 600)
            fntStyle |= FontStyle.Bold;

        Font fnt = null;
        try
        {
            fnt = new Font(family, size, fntStyle);
        }
        catch (ArgumentException e)
        {
            // The catch retries with Italic only when the exception message matches a fixed
            // string. For any other message, fnt stays null and that null reaches both flr and the
            // FontObject.
            if (e.Message == PdfNamedAction.b("", 3))
                fnt = new Font(family, size, FontStyle.Italic);
        }

        // Text output prefers this stored font over the device context's font.
        flr = fnt;

        // Add the font to the object table
        FontObject fontObject = new FontObject(fnt, fontStruct.LogFont);
        GetDeviceContext().GetObjectTable().Add(fontObject, fontStruct.FontIndex);
    }

    private void RenderExtTextOut(IntPtr ptr, bool unicode)
    {
        ExtTextOutStructure textStruct = (ExtTextOutStructure)Marshal.PtrToStructure(ptr, typeof(ExtTextOutStructure));

        RectangleF bounds = RectL.ToRectangleF(textStruct.Bounds);
        PointF reference = PointL.ToPointF(textStruct.Text.Reference);

        // A reference point with negative Y and non-negative X negates the stored text angle, so
        // every such record flips its sign again.
        if (reference.Y < 0f && reference.X >= 0f)
            GetDeviceContext().SetTextAngle(-GetDeviceContext().GetTextAngle());

        PointF location = TransformPoint(reference);
        int charCount = textStruct.Text.CharCount;
        int offset = textStruct.Text.StringOffset - 2 * PdfGraphicsState.Padding1;
        IntPtr textPtr = new IntPtr(ptr.ToInt64() + offset);

        // Reads the text bytes
        int byteCount = unicode ? charCount * 2 : charCount;
        byte[] textBytes = new byte[byteCount];
        Marshal.Copy(textPtr, textBytes, 0, byteCount);

        // Reads the character spacing
        float[] dx = null;
        // Per-character advances are read only when DxOffset is positive. Exactly charCount
        // integers are copied and each is scaled by TransformWidth.
        if (textStruct.Text.DxOffset > 0)
        {
            offset = textStruct.Text.DxOffset - 2 * PdfGraphicsState.Padding1;
            IntPtr dxPtr = new IntPtr(ptr.ToInt64() + offset);
            int[] dxValues = new int[charCount];
            Marshal.Copy(dxPtr, dxValues, 0, charCount);
            dx = new float[dxValues.Length];
            for (int i = 0; i < dxValues.Length; i++)
                dx[i] = TransformWidth(dxValues[i]);
        }

        // Non-Unicode bytes are decoded as UTF-8.
        string text = unicode ? Encoding.Unicode.GetString(textBytes) : Encoding.UTF8.GetString(textBytes);

        if (text == null || text.Length == 0)
            return;

        Font font = flr != null ? flr : GetDeviceContext().GetFont();
        FontMetrics metrics = GetFontMetrics(font);
        PointF origin = location;
        // CreateStringFormat may move origin because it is passed by ref, and the bounds are
        // relocated to that adjusted origin.
        StringFormat format = CreateStringFormat(text, metrics, ref origin);
        bounds.Location = origin;
        ETO options = (ETO)textStruct.Text.Options;

        // Either OPAQUE or CLIPPED turns clipping on, and only OPAQUE paints the bounds with the
        // background colour first.
        if ((options & (ETO.OPAQUE | ETO.CLIPPED)) != 0)
        {
            format.FormatFlags &= ~StringFormatFlags.NoClip;

            // Paints the background
            if ((options & ETO.OPAQUE) != 0)
            {
                using (Brush brush = new SolidBrush(GetDeviceContext().GetBackgroundColor()))
                {
                    GetGraphics().FillRectangles(brush, new RectangleF[] { bounds });
                }
            }
        }
        else
        {
            // Without those options, text is left unclipped, unwrapped and untrimmed, so it can
            // run past the bounds.
            format.FormatFlags |= StringFormatFlags.NoClip;
            format.FormatFlags |= StringFormatFlags.NoWrap;
            format.Trimming = StringTrimming.None;
        }

        // With GLYPH_INDEX set, each character is a glyph id and is mapped back to a character
        // before drawing.
        if ((options & ETO.GLYPH_INDEX) != 0 && font != null)
            text = GetTextFromGlyphIndices(text, font);

        if ((options & ETO.RTLREADING) != 0)
            format.FormatFlags |= StringFormatFlags.DirectionRightToLeft;

        // Text that is empty after trimming is neither drawn nor recorded as a text band.
        if (!string.IsNullOrEmpty(text.Trim()))
        {
            DrawText(text, format, bounds, metrics, dx);

            if (bounds.Height > 0f)
                GetTextBands().Add(new TextBand(bounds.Y, bounds.Height));

            // When bit 1 of the text-out flags is set, the text is also sent to the native
            // ExtTextOut on the handle, using the untransformed reference point. Its boolean
            // result goes to CheckResult.
            if (((int)GetDeviceContext().GetTextOutFlags() & 1) > 0)
            {
                offset = textStruct.Text.DxOffset - 2 * PdfGraphicsState.Padding1;
                IntPtr dxPtr = new IntPtr(ptr.ToInt64() + offset);
                PointL point = textStruct.Text.Reference;
                bool result = PdfGraphicsMethods.ExtTextOut(GetDeviceContext().GetHdc(), point.X, point.Y, textStruct.Text.Options, ref textStruct.Text.Rectangle, text, charCount, dxPtr);
                PdfGraphicsState.CheckResult(result);
            }
        }

        // The StringFormat is created per call and is released here.
        format.Dispose();
    }

    private void RenderEmfPlusSetTextRenderingHint(IntPtr ptr)
    {
        // Sets the interpolationmode
        SetTextRenderingHintStructure intModeStruct = (SetTextRenderingHintStructure)Marshal.PtrToStructure(ptr, typeof(SetTextRenderingHintStructure));
        // The structure's InterpolationMode field is handed to SetStretchBltMode on the native
        // handle.
        PdfGraphicsMethods.SetStretchBltMode(GetDeviceContext().GetHdc(), intModeStruct.InterpolationMode);
    }

    private void RenderEmfPlusSetRenderingOrigin(IntPtr ptr)
    {
        // Sets the layout
        SetTextRenderingHintStructure intModeStruct = (SetTextRenderingHintStructure)Marshal.PtrToStructure(ptr, typeof(SetTextRenderingHintStructure));
        // The same structure layout is reused, and its InterpolationMode value is given to
        // SetLayout.
        PdfGraphicsMethods.SetLayout(GetDeviceContext().GetHdc(), intModeStruct.InterpolationMode);
    }


    /// <summary>
    /// Draws a single pixel-sized mark by drawing a line whose two end points are the same
    /// transformed point, using a pen in the record's Win32 colour.
    /// </summary>
    private void RenderEmfPdfLineGradient(IntPtr ptr)
    {
        PdfLineGradient structPdfGradient = (PdfLineGradient)Marshal.PtrToStructure(ptr, typeof(PdfLineGradient));
        // Draws a single point in the given color
        Color color = ColorTranslator.FromWin32(structPdfGradient.color);
        PointF p = TransformPoint(PointL.ToPointF(structPdfGradient.ShadadingPoint));
        PointF[] pointArray = { p, p };
        using (Pen pen = new Pen(color))
        {
            GetGraphics().DrawLines(pen, pointArray);
        }
    }



    private void RenderEmfPlusResetClip(IntPtr ptr)
    {
        // Resets the clip region to an infinite region
        PdfGraphicsMethods.SetMetaRgn(GetDeviceContext().GetHdc());
    }

    /// <summary>
    /// Treats each character of glyphs as a glyph id, looks it up in a Type0 TrueType glyph table
    /// built from font, and appends its CharCode. Three glyph ids therefore yield three characters.
    /// </summary>
    private string GetTextFromGlyphIndices(string glyphs, Font font)
    {
        TrueTypeFont trueTypeFont = new TrueTypeFont(font, font.Size, CompositeFontType.Type0);
        ((FontBase)trueTypeFont).Initialize();
        GlyphTable glyphTable = trueTypeFont.GetGlyphTable();

        string text = string.Empty;
        for (int i = 0; i < glyphs.Length; i++)
        {
            GlyphInfo glyph = glyphTable.GetGlyph(glyphs[i]);
            text = text + (char)glyph.CharCode;
        }
        return text;
    }

    /// <summary>
    /// Cuts the face name at the first '(' and trims it, so "Sans (Narrow)" becomes "Sans". A '('
    /// at index 0 or no '(' leaves the name unchanged.
    /// </summary>
    string GetFont(string family)
    {
        {
            int idx = family.IndexOf('(');
            if (idx > 0)
            {
                family = family.Substring(0, idx);
                family = family.Trim();
            }
        }
        return family;
    }

    private void ProcessRecordData(byte[] data, EmfPlusRecordType recordType)
    {
        for (int i = 0; i < data.Length; i++)
        {
        }
    }

    /// <summary>
    /// Throws ArgumentNullException for a null type; otherwise it marshals the structure at ptr and
    /// returns it boxed as a ValueType.
    /// </summary>
    private ValueType ReadStructure(IntPtr ptr, Type type)
    {
        if (type == null)
            throw new ArgumentNullException(PdfNamedAction.b("", 2));

        return (ValueType)Marshal.PtrToStructure(ptr, type);
    }
}
#endregion

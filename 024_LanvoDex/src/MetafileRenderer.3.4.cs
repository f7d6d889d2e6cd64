/*
 * Renders individual metafile records onto the canvas: filled paths, bitmap blits, text, fonts,
 * texture brushes and a few device-context mode settings. Each handler copies its record struct
 * from unmanaged memory with ReadRecordStruct, then finds embedded data such as bitmap headers,
 * pixel bits, strings and spacing arrays from offsets stored in the record. Coordinates pass
 * through TransformRect, TransformPoint or TransformWidth before drawing. Created fonts and
 * brushes go into the device context's object table at the index the record gives, and some
 * handlers also repeat the call on the native HDC.
 */
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Drawing.Imaging;
using System.Runtime.InteropServices;
using System.Security.Cryptography;
using System.Text;
using System;
using LanvoDex.Actions;
using LanvoDex.Graphics;
using LanvoDex.Native;
using Spire.License;

internal partial class MetafileRenderer : MetafileRendererBase
{
    private void DrawFilledPath(IntPtr recordPointer)
    {
        // Only a path that exists, is closed, has a brush and has a bounds bottom of zero or more
        // is filled; the fill mode is copied from the context's poly-fill mode so winding and
        // alternate filling match GDI.
        PathRecord pathRecord = (PathRecord) ReadRecordStruct(recordPointer, typeof(PathRecord));
        if ((GetDeviceContext().GetPath() != null) && !GetDeviceContext().IsPathOpen() && (GetDeviceContext().GetBrush() != null) && (pathRecord.Bounds.Bottom >= 0))
        {
            GetDeviceContext().GetPath().FillMode = GetDeviceContext().GetPolyFillMode();
            GetCanvas().Draw(GetDeviceContext().GetBrush(), GetDeviceContext().GetPath());
        }
        // The native stroke and the path reset run whether or not the fill happened, so the next
        // path record always starts empty.
        GdiNative.StrokePath(GetDeviceContext().GetHdc());
        GetDeviceContext().Update((GraphicsPath) null);
    }

    private void DrawImageRect(IntPtr recordPointer)
    {
        ImageRectRecord record = (ImageRectRecord) ReadRecordStruct(recordPointer, typeof(ImageRectRecord));
        // Stored offsets are reduced by twice HeaderFieldSize, so recordPointer is expected to sit
        // that many bytes past the point the offsets count from; the same adjustment is used for
        // every embedded block in this class.
        int cb = record.OffBmiSrc - (HeaderFieldSize << 1);
        IntPtr src = new IntPtr(recordPointer.ToInt64() + cb);
        ImageInfo imageInfo = (ImageInfo) ReadRecordStruct(src, typeof(ImageInfo));
        int nSize = record.OffBitsSrc;
        uint cbSize = record.CbBitsSrc;
        Rectangle exSrc = new Rectangle(record.XSrc, record.YSrc, record.CxSrc, record.CySrc);
        Rectangle exDst = new Rectangle(record.XDest, record.YDest, record.CxDest, record.CyDest);
        // Both rectangles go through the world transform and are truncated to whole pixels before
        // the blit.
        exDst = Rectangle.Truncate(TransformRect(exDst));
        exSrc = Rectangle.Truncate(TransformRect(exSrc));
        // The record's raster operation is cast to RASTER_CODE before DrawBitmap receives it.
        DrawBitmap(nSize, cbSize, recordPointer, src, exDst, exSrc, (RASTER_CODE) record.RasterOperation, record.UsageSrc);
    }

    private void DrawBitmapRect(IntPtr recordPointer)
    {
        BitmapRecord record = (BitmapRecord) ReadRecordStruct(recordPointer, typeof(BitmapRecord));
        int cb = record.OffBmiSrc - (HeaderFieldSize << 1);
        IntPtr src = new IntPtr(recordPointer.ToInt64() + cb);
        ImageInfo imageInfo = (ImageInfo) ReadRecordStruct(src, typeof(ImageInfo));
        int nSize = record.OffBitsSrc;
        uint cbSize = record.CbBitsSrc;
        // The source rectangle reuses the destination width and height, so source and destination
        // have the same size before transformation.
        Rectangle exSrc = new Rectangle(record.XSrc, record.YSrc, record.CxDest, record.CyDest);
        Rectangle exDst = new Rectangle(record.XDest, record.YDest, record.CxDest, record.CyDest);
        exDst = Rectangle.Truncate(TransformRect(exDst));
        exSrc = Rectangle.Truncate(TransformRect(exSrc));
        DrawBitmap(nSize, cbSize, recordPointer, src, exDst, exSrc, record.RasterOperation, record.UsageSrc);
    }

    private void DrawImagePoints(IntPtr recordPointer)
    {
        ImagePointsRecord record = (ImagePointsRecord) ReadRecordStruct(recordPointer, typeof(ImagePointsRecord));
        int cb = record.OffBmiSrc - (HeaderFieldSize << 1);
        IntPtr src = new IntPtr(recordPointer.ToInt64() + cb);
        ImageInfo imageInfo = (ImageInfo) ReadRecordStruct(src, typeof(ImageInfo));
        int nSize = record.OffBitsSrc;
        uint cbSize = record.CbBitsSrc;
        Rectangle exSrc = new Rectangle(record.XSrc, record.YSrc, record.CxSrc, record.CySrc);
        Rectangle exDst = new Rectangle(record.XDest, record.YDest, record.CxDest, record.CyDest);
        exDst = Rectangle.Truncate(TransformRect(exDst));
        exSrc = Rectangle.Truncate(TransformRect(exSrc));
        DrawBitmap(nSize, cbSize, recordPointer, src, exDst, exSrc, record.RasterOperation, record.UsageSrc);
    }

    private void DrawImageRegion(IntPtr recordPointer)
    {
        Bitmap mask = null;
        ImageRegionRecord record = (ImageRegionRecord) ReadRecordStruct(recordPointer, typeof(ImageRegionRecord));
        int cb = record.OffBmiSrc - (HeaderFieldSize << 1);
        IntPtr src = new IntPtr(recordPointer.ToInt64() + cb);
        int nSize = record.OffBitsSrc;
        uint cbSize = record.CbBitsSrc;
        Bitmap bitmap = null;
        // A zero offset or zero byte count means no source bitmap, and bitmap stays null so
        // nothing is drawn.
        if ((nSize > 0) && (cbSize > 0))
        {
            bitmap = CreateBitmap(nSize, cbSize, recordPointer, src, record.UsageSrc);
        }

        cb = record.OffBmiMask - (HeaderFieldSize << 1);
        src = new IntPtr(recordPointer.ToInt64() + cb);
        ImageInfo maskInfo = (ImageInfo) ReadRecordStruct(src, typeof(ImageInfo));
        nSize = record.OffBitsMask;
        cbSize = record.CbBitsMask;
        if ((nSize > 0) && (cbSize > 0))
        {
            // The mask is built with a usage value of 1 instead of the record's usage.
            mask = CreateBitmap(nSize, cbSize, recordPointer, src, 1);
        }

        // Despite its name, exSrc holds the destination rectangle; rectangle2 is the source and
        // exDst the mask origin, each sized by the destination extent.
        Rectangle exSrc = new Rectangle(record.XDest, record.YDest, record.CxDest, record.CyDest);
        Rectangle rectangle2 = new Rectangle(record.XSrc, record.YSrc, record.CxDest, record.CyDest);
        Rectangle exDst = new Rectangle(record.XMask, record.YMask, record.CxDest, record.CyDest);
        exSrc = Rectangle.Truncate(TransformRect(exSrc));
        rectangle2 = Rectangle.Truncate(TransformRect(rectangle2));
        exDst = Rectangle.Truncate(TransformRect(exDst));
        // The destination's vertical span (top and height) is recorded in the mask source only for
        // a positive height.
        if (exSrc.Height > 0)
        {
            Point location = exSrc.Location;
            FloatRange gp = new FloatRange(location.Y, exSrc.Height);
            GetMaskSource().Add(gp);
        }
        if (bitmap != null)
        {
            // Both bitmaps are disposed right after use so their memory is not held between
            // records.
            GetCanvas().Draw(bitmap, GetDeviceContext().GetRenderOptions(), exSrc, rectangle2, (uint) record.RasterOperation);
            bitmap.Dispose();
        }
        if (mask != null)
        {
            mask.Dispose();
        }
    }

    private void SelectFontRecord(IntPtr recordPointer)
    {
        Font font = null;
        FontRecord record = (FontRecord) ReadRecordStruct(recordPointer, typeof(FontRecord));
        string familyName = GetFaceName(record.LogFont.FaceName);
        float emSize = record.LogFont.Height;
        // The logical height is scaled into an em size; zero or negative results return early,
        // leaving selectedFont and the object table unchanged.
        emSize = ScaleFontSize(emSize);
        FontStyle bold = FontStyle.Regular;
        if (emSize <= 0f)
        {
            return;
        }
        if (record.LogFont.Italic)
        {
            bold |= FontStyle.Italic;
        }
        if (record.LogFont.Underline)
        {
            bold |= FontStyle.Underline;
        }
        if (record.LogFont.StrikeOut)
        {
            bold |= FontStyle.Strikeout;
        }
        // Weights above 600 count as bold, so 600 itself stays regular while 700 becomes bold.
        if (record.LogFont.Weight > 600)
        {
            bold |= FontStyle.Bold;
        }

        try
        {
            font = new Font(familyName, emSize, bold);
        }
        catch (ArgumentException exception)
        {
            // The italic-only retry happens only when the exception message matches one specific
            // text; any other ArgumentException leaves font null, and that null is still stored
            // below.
            if (exception.Message == PdfNamedAction.b("\x3995", 0))
            {
                font = new Font(familyName, emSize, FontStyle.Italic);
            }
        }

        // The font is kept as selectedFont, which DrawTextRecord prefers over the context font,
        // and also stored with its LOGFONT at the record's index.
        this.selectedFont = font;
        FontContext value = new FontContext(font, record.LogFont);
        int index = record.FontIndex;
        GetDeviceContext().GetObjectTable().SetObject(value, index);
    }

    private void DrawTextRecord(IntPtr recordPointer, bool isUnicode)
    {
        TextRecord record = (TextRecord) ReadRecordStruct(recordPointer, typeof(TextRecord));
        RectangleF rect = MetafileBoundsReader.ToRectangleF(record.Bounds);
        PointF reference = PointRecord.ToPointF(record.Text.Reference);
        // A negative Y with a non-negative X in the reference point negates the context's current
        // text angle.
        if ((reference.Y < 0f) && (reference.X >= 0f))
        {
            GetDeviceContext().Update(-GetDeviceContext().GetTextAngle());
        }
        PointF origin = TransformPoint(reference);
        int charCount = record.Text.CharCount;
        int stringOffset = record.Text.StringOffset - (HeaderFieldSize << 1);
        IntPtr ptr = new IntPtr(recordPointer.ToInt64() + stringOffset);
        // Unicode text takes two bytes per character, so 5 characters copy 10 bytes; other text
        // copies one byte per character and is decoded as UTF-8.
        int byteCount = isUnicode ? (charCount * 2) : charCount;
        byte[] destination = new byte[byteCount];
        Marshal.Copy(ptr, destination, 0, byteCount);
        float[] widths = null;
        // The spacing array holds one int per character; each entry is scaled into a device width
        // for DrawTextLine.
        if (record.Text.DxOffset > 0)
        {
            int dxOffset = record.Text.DxOffset - (HeaderFieldSize << 1);
            IntPtr dxPointer = new IntPtr(recordPointer.ToInt64() + dxOffset);
            int[] spacing = new int[charCount];
            Marshal.Copy(dxPointer, spacing, 0, charCount);
            widths = new float[spacing.Length];
            for (int i = 0; i < spacing.Length; i++)
            {
                widths[i] = TransformWidth(spacing[i]);
            }
        }

        string s;
        if (isUnicode)
        {
            s = Encoding.Unicode.GetString(destination);
        }
        else
        {
            s = Encoding.UTF8.GetString(destination);
        }
        // Empty text returns before any format is built or drawing happens.
        if (string.IsNullOrEmpty(s))
        {
            return;
        }

        Font font = (this.selectedFont != null) ? this.selectedFont : GetDeviceContext().GetFont();
        TextBlock textBlock = CreateTextBlock(font);
        PointF location = origin;
        // BuildTextFormat may move location, and the bounding rectangle is shifted to that point
        // so both the opaque fill and the text use it.
        StringFormat format = BuildTextFormat(s, textBlock, ref location);
        rect.Location = location;
        ETO eto = (ETO) record.Text.Options;
        // With neither OPAQUE nor CLIPPED set, the text may run past its box: no clipping,
        // wrapping or trimming.
        if ((eto & (ETO.OPAQUE | ETO.CLIPPED)) == 0)
        {
            format.FormatFlags |= StringFormatFlags.NoClip;
            format.FormatFlags |= StringFormatFlags.NoWrap;
            format.Trimming = StringTrimming.None;
        }
        else
        {
            MetafileBoundsReader.ToRectangleF(record.Text.Rectangle);
            // The mask -16385 is the complement of 16384, the NoClip flag, so only that bit is
            // cleared and the text is clipped to its box.
            format.FormatFlags &= (StringFormatFlags) (-16385);
            if ((eto & ETO.OPAQUE) != 0)
            {
                // OPAQUE fills the shifted bounds with the background color before the text is
                // drawn over it.
                using (Brush brush = new SolidBrush(GetDeviceContext().GetBackgroundColor()))
                {
                    GetCanvas().Draw(brush, new RectangleF[] { rect });
                }
            }
        }
        if (((eto & ETO.GLYPH_INDEX) != 0) && (font != null))
        {
            // With GLYPH_INDEX set the string is rebuilt as glyph ids from the selected font;
            // without a font the characters stay as they are.
            s = MapTextToGlyphs(s, font);
        }
        if ((eto & ETO.RTLREADING) != 0)
        {
            format.FormatFlags |= StringFormatFlags.DirectionRightToLeft;
        }
        // Text that is only whitespace is not drawn and adds no stretch extent.
        if (!string.IsNullOrEmpty(s.Trim()))
        {
            DrawTextLine(s, format, rect, textBlock, widths);
            if (rect.Height > 0f)
            {
                // The drawn line's vertical span is added to the stretch source only for a
                // positive height.
                PointF top = rect.Location;
                HorizontalExtent extent = new HorizontalExtent(top.Y, rect.Height);
                GetStretchSource().Add(extent);
            }
            // When bit 0 of the text alignment is set, the text is also passed to native
            // ExtTextOut using the untransformed reference point, and a failed call goes through
            // CheckResult.
            if ((((int) GetDeviceContext().GetTextAlign()) & 1) > 0)
            {
                int dxOffset = record.Text.DxOffset - (HeaderFieldSize << 1);
                IntPtr ptr2 = new IntPtr(recordPointer.ToInt64() + dxOffset);
                PointRecord point = record.Text.Reference;
                bool res = GdiNative.ExtTextOut(GetDeviceContext().GetHdc(), point.X, point.Y, record.Text.Options, ref record.Text.Rectangle, s, charCount, ptr2);
                MetafileRendererBase.CheckResult(res);
            }
        }
        format.Dispose();
    }

    private void FillWithTextureBrush(IntPtr recordPointer)
    {
        Bitmap textureBitmap = null;
        TextureRecord record = (TextureRecord) ReadRecordStruct(recordPointer, typeof(TextureRecord));
        int cb = record.OffBmi - (HeaderFieldSize << 1);
        IntPtr src = new IntPtr(recordPointer.ToInt64() + cb);
        ImageInfo imageInfo = (ImageInfo) ReadRecordStruct(src, typeof(ImageInfo));
        int nSize = record.OffBits;
        uint cbSize = record.CbBits;
        // The brush is stored at BrushIndex only if a bitmap could be built; otherwise that slot
        // keeps whatever object it held.
        textureBitmap = CreateBitmap(nSize, cbSize, recordPointer, src, record.Usage);
        if (textureBitmap != null)
        {
            TextureBrush value = new TextureBrush(textureBitmap);
            int index = record.BrushIndex;
            GetDeviceContext().GetObjectTable().SetObject(value, index);
        }
    }

    private void SetStretchMode(IntPtr recordPointer)
    {
        IntModeRecord record = (IntModeRecord) ReadRecordStruct(recordPointer, typeof(IntModeRecord));
        GdiNative.SetStretchBltMode(GetDeviceContext().GetHdc(), record.Mode);
    }

    private void SetLayoutMode(IntPtr recordPointer)
    {
        IntModeRecord record = (IntModeRecord) ReadRecordStruct(recordPointer, typeof(IntModeRecord));
        GdiNative.SetLayout(GetDeviceContext().GetHdc(), record.Mode);
    }

    private void DrawPenLine(IntPtr recordPointer)
    {
        PenRecord record = (PenRecord) ReadRecordStruct(recordPointer, typeof(PenRecord));
        // ColorTranslator.FromWin32 reads the value as a COLORREF, with red in the low byte.
        Color c = ColorTranslator.FromWin32(record.Color);
        PointF ptf = TransformPoint(PointRecord.ToPointF(record.Point));
        // Both ends are the same transformed point, so the pen draws a zero-length line there.
        PointF[] linePoints = new PointF[] { ptf, ptf };
        using (Pen pen = new Pen(c))
        {
            GetCanvas().Draw(pen, linePoints);
        }
    }

    private void ClipToMetaRegion(IntPtr recordPointer)
    {
        // SetMetaRgn intersects the current clip region with the meta region on the native HDC;
        // the record contents are not read.
        GdiNative.SetMetaRgn(GetDeviceContext().GetHdc());
    }

    private string MapTextToGlyphs(string text, Font font)
    {
        // A Type0 font builder is created and initialized on every call, so each glyph-index text
        // record pays that setup cost.
        FontBuilder builder = new FontBuilder(font, font.Size, CompositeFontType.Type0);
        ((FontBuilderBase) builder).Initialize();
        GlyphMap glyphMap = builder.GetGlyphMap();
        string s = string.Empty;
        string s2 = text;
        for (int i = 0; i < s2.Length; i++)
        {
            char c = s2[i];
            GlyphEntry glyph = glyphMap.GetGlyph(c);
            // Each character maps to one glyph id, cast to char, so the result has the same length
            // as the input.
            s = s + ((char) glyph.GlyphId);
        }
        return s;
    }

    private string StripArgumentList(string text)
    {
        // Text is cut at the first '(' and trimmed, so "Arial (Bold)" becomes "Arial"; with no '('
        // or one at index 0 the text is returned untrimmed.
        int num = text.IndexOf('(');
        if (num > 0)
        {
            text = text.Substring(0, num);
            text = text.Trim();
        }
        return text;
    }

    private void WalkRecordBytes(byte[] data, EmfPlusRecordType recordType)
    {
    }

    private ValueType ReadRecordStruct(IntPtr pointer, Type structureType)
    {
        int num = 13;
        if (structureType == null)
        {
            throw new ArgumentNullException(PdfNamedAction.b("", num));
        }
        // Marshal.PtrToStructure copies the unmanaged bytes into a new boxed struct, so later
        // changes to the returned value do not write back to the record.
        return (ValueType) Marshal.PtrToStructure(pointer, structureType);
    }
}

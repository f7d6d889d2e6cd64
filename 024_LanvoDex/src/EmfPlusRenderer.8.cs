/*
 * Plays back an EMF+ metafile one record at a time and turns each record into calls on the drawing
 * target returned by ohn(). PlayRecord copies the record's unmanaged bytes into a managed buffer
 * and lets PlayEmbeddedRecord decide whether plain EMF records are forwarded. It then dispatches
 * on the record type to a Play method. Object records are decoded by the Read helpers into pens,
 * brushes, paths, regions, images, fonts and string formats, and stored in a lazily created
 * ObjectCache keyed by the low byte of the flags; drawing records later fetch them by the same id.
 * Save and container records also park state in that cache under a stack index for the matching
 * Restore or EndContainer, and most readers advance a shared by-reference offset, so reads must
 * follow the record layout field by field.
 */
using System;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Drawing.Imaging;
using System.Drawing.Text;
using System.IO;
using System.Runtime.InteropServices;
using System.Text;

internal partial class EmfPlusRenderer : GdiGraphicsRenderer
{
    /// <summary>
    /// Returns the metafile type given to the first constructor. PlayEmbeddedRecord compares it
    /// with MetafileType.EmfPlusDual to decide whether a GetDC record starts forwarding of plain
    /// EMF records. The canvas constructor does not assign this field.
    /// </summary>
    [System.Runtime.CompilerServices.SpecialName]
    public override MetafileType __n6b51d431df5d7f141cbececc()
    {
        return sourceMetafileType;
    }

    /// <summary>
    /// Builds the cache on first use, so a metafile that defines no objects allocates none.
    /// Dispose2 nulls the field, so a call after disposal creates a fresh, empty cache rather than
    /// reusing the disposed one.
    /// </summary>
    [System.Runtime.CompilerServices.SpecialName]
    private ObjectCache GetObjectCache()
    {
        if (objectCache == null)
        {
            objectCache = new ObjectCache();
        }
        return objectCache;
    }

    /// <summary>
    /// Builds both unit convertors from the same target size so that horizontal and vertical
    /// conversions agree. Setting brushSupported to true arms the one-time brush test in
    /// PlayFillRects.
    /// </summary>
    public EmfPlusRenderer(MetafileType metafileType, SizeF size) : base(size)
    {
        brushSupported = true;
        sourceMetafileType = metafileType;
        widthConvertor = new LanvoDex.Graphics.PdfUnitConvertor(size.Width);
        heightConvertor = new LanvoDex.Graphics.PdfUnitConvertor(size.Height);
    }

    /// <summary>
    /// Draws onto an existing canvas instead. The size feeds only the unit convertors, and the
    /// source metafile type is left unassigned.
    /// </summary>
    public EmfPlusRenderer(GraphicsCanvas canvas, SizeF size) : base(canvas)
    {
        brushSupported = true;
        widthConvertor = new LanvoDex.Graphics.PdfUnitConvertor(size.Width);
        heightConvertor = new LanvoDex.Graphics.PdfUnitConvertor(size.Height);
    }

    /// <summary>
    /// Releases the base resources first, then every cached object and the custom end-cap path
    /// built by ReadPen. Both fields are nulled, so a repeated call does not dispose them twice.
    /// </summary>
    public override void Dispose2()
    {
        base.Dispose2();
        if (objectCache != null)
        {
            objectCache.Dispose();
            objectCache = null;
        }
        if (currentPath != null)
        {
            currentPath.Dispose();
            currentPath = null;
        }
    }

    /// <summary>
    /// GDI+ calls this delegate once per record during enumeration, so every record of the metafile
    /// reaches PlayRecord.
    /// </summary>
    protected override Graphics.EnumerateMetafileProc GetRecordCallback()
    {
        return new Graphics.EnumerateMetafileProc(PlayRecord);
    }

    /// <summary>
    /// Receives every record during enumeration. The catch below swallows any exception, so the
    /// method returns true on every path and enumeration never stops early; a record that fails to
    /// decode is simply dropped. Parameters: record type, record flags, payload length and a
    /// pointer to the payload.
    /// </summary>
    private bool PlayRecord(EmfPlusRecordType recordType, int flags, int dataSize, IntPtr data, PlayRecordCallback callbackData)
    {
        // The buffer always has dataSize bytes. When the pointer is IntPtr.Zero it stays
        // zero-filled, so the Play methods read zeros rather than receiving a null array.
        byte[] buffer = new byte[dataSize];
        if (data != IntPtr.Zero)
        {
            Marshal.Copy(data, buffer, 0, dataSize);
        }
        // Runs before the dispatch and works on the raw pointer rather than the buffer. This lets
        // a GetDC record switch on skipRecords before any later record is handled.
        PlayEmbeddedRecord(recordType, flags, dataSize, data, callbackData);
        try
        {
            // The two EMF-level records are tested before the EMF+ switch. Both an EMF EOF and an
            // EMF+ EndOfFile end in CompleteDocument, so a dual metafile can reach it twice.
            if (recordType == EmfPlusRecordType.EmfHeader)
            {
                PlayEmfHeader(buffer);
            }
            else if (recordType == EmfPlusRecordType.EmfEof)
            {
                CompleteDocument();
            }
            else
            {
                switch (recordType)
                {
                    case EmfPlusRecordType.Header:
                        PlayHeader(buffer, flags);
                        break;
                    case EmfPlusRecordType.EndOfFile:
                        CompleteDocument();
                        break;
                    case EmfPlusRecordType.Object:
                        PlayObject(buffer, flags);
                        break;
                    case EmfPlusRecordType.Clear:
                        PlayClear(buffer);
                        break;
                    case EmfPlusRecordType.FillRects:
                        PlayFillRects(buffer, flags);
                        break;
                    case EmfPlusRecordType.DrawRects:
                        PlayDrawRects(buffer, flags);
                        break;
                    case EmfPlusRecordType.FillPolygon:
                        PlayFillPolygon(buffer, flags);
                        break;
                    case EmfPlusRecordType.DrawLines:
                        PlayDrawLines(buffer, flags);
                        break;
                    case EmfPlusRecordType.FillEllipse:
                        PlayFillEllipse(buffer, flags);
                        break;
                    case EmfPlusRecordType.DrawEllipse:
                        PlayDrawEllipse(buffer, flags);
                        break;
                    case EmfPlusRecordType.FillPie:
                        PlayFillPie(buffer, flags);
                        break;
                    case EmfPlusRecordType.DrawPie:
                        PlayDrawPie(buffer, flags);
                        break;
                    case EmfPlusRecordType.DrawArc:
                        PlayDrawArc(buffer, flags);
                        break;
                    case EmfPlusRecordType.FillRegion:
                        PlayFillRegion(buffer, flags);
                        break;
                    case EmfPlusRecordType.FillPath:
                        PlayFillPath(buffer, flags);
                        break;
                    case EmfPlusRecordType.DrawPath:
                        PlayDrawPath(buffer, flags);
                        break;
                    case EmfPlusRecordType.FillClosedCurve:
                        PlayFillClosedCurve(buffer, flags);
                        break;
                    case EmfPlusRecordType.DrawClosedCurve:
                        PlayDrawClosedCurve(buffer, flags);
                        break;
                    case EmfPlusRecordType.DrawCurve:
                        PlayDrawCurve(buffer, flags);
                        break;
                    case EmfPlusRecordType.DrawBeziers:
                        PlayDrawBeziers(buffer, flags);
                        break;
                    case EmfPlusRecordType.DrawImage:
                        PlayDrawImage(buffer, flags);
                        break;
                    case EmfPlusRecordType.DrawImagePoints:
                        PlayDrawImagePoints(buffer, flags);
                        break;
                    case EmfPlusRecordType.DrawString:
                        PlayDrawString(buffer, flags);
                        break;
                    case EmfPlusRecordType.SetRenderingOrigin:
                        PlaySetRenderingOrigin(buffer);
                        break;
                    case EmfPlusRecordType.SetAntiAliasMode:
                        PlaySetAntiAliasMode(buffer, flags);
                        break;
                    case EmfPlusRecordType.SetTextRenderingHint:
                        PlaySetTextRenderingHint(flags);
                        break;
                    case EmfPlusRecordType.SetTextContrast:
                        PlaySetTextContrast(flags);
                        break;
                    case EmfPlusRecordType.SetInterpolationMode:
                        PlaySetInterpolationMode(buffer, flags);
                        break;
                    case EmfPlusRecordType.SetPixelOffsetMode:
                        PlaySetPixelOffsetMode(buffer, flags);
                        break;
                    case EmfPlusRecordType.SetCompositingMode:
                        PlaySetCompositingMode(buffer, flags);
                        break;
                    case EmfPlusRecordType.SetCompositingQuality:
                        PlaySetCompositingQuality(buffer, flags);
                        break;
                    case EmfPlusRecordType.Save:
                        PlaySave(buffer);
                        break;
                    case EmfPlusRecordType.Restore:
                        PlayRestore(buffer);
                        break;
                    case EmfPlusRecordType.BeginContainer:
                        PlayBeginContainer(buffer, flags);
                        break;
                    case EmfPlusRecordType.BeginContainerNoParams:
                        PlayBeginContainerNoParams(buffer);
                        break;
                    case EmfPlusRecordType.EndContainer:
                        PlayEndContainer(buffer);
                        break;
                    case EmfPlusRecordType.SetWorldTransform:
                        PlaySetWorldTransform(buffer);
                        break;
                    case EmfPlusRecordType.ResetWorldTransform:
                        PlayResetWorldTransform(buffer);
                        break;
                    case EmfPlusRecordType.MultiplyWorldTransform:
                        PlayMultiplyWorldTransform(buffer, flags);
                        break;
                    case EmfPlusRecordType.TranslateWorldTransform:
                        PlayTranslateWorldTransform(buffer, flags);
                        break;
                    case EmfPlusRecordType.ScaleWorldTransform:
                        PlayScaleWorldTransform(buffer, flags);
                        break;
                    case EmfPlusRecordType.RotateWorldTransform:
                        PlayRotateWorldTransform(buffer, flags);
                        break;
                    case EmfPlusRecordType.SetPageTransform:
                        // The page transform is played only while ohn().uyo() reports false, and
                        // ohn().uyc(true) is called before the record is applied.
                        if (!ohn().uyo())
                        {
                            ohn().uyc(true);
                            PlaySetPageTransform(buffer, flags);
                        }
                        break;
                    case EmfPlusRecordType.ResetClip:
                        PlayResetClip(buffer);
                        break;
                    case EmfPlusRecordType.SetClipRect:
                        PlaySetClipRect(buffer, flags);
                        break;
                    case EmfPlusRecordType.SetClipPath:
                        PlaySetClipPath(buffer, flags);
                        break;
                    case EmfPlusRecordType.SetClipRegion:
                        PlaySetClipRegion(buffer, flags);
                        break;
                    case EmfPlusRecordType.OffsetClip:
                        PlayOffsetClip(buffer);
                        break;
                    case EmfPlusRecordType.DrawDriverString:
                        PlayDrawDriverString(buffer, flags);
                        break;
                    // Record types without a case go to the five-argument override. If it returns
                    // false, the exception thrown here is caught by the empty catch, so the record
                    // is just skipped.
                    default:
                        if (!__n6b51d431df5d7f141cbececc(recordType, flags, dataSize, data, callbackData))
                        {
                            throw new Exception("");
                        }
                        break;
                }
            }
        }
        catch
        {
        }
        return true;
    }

    /// <summary>
    /// Ignores the record payload. It pushes the unit from ohu() to the target only when that unit
    /// is not GraphicsUnit.Display, and the scale from ohs() only when it is not exactly 1.
    /// </summary>
    private void PlayHeader(byte[] data, int flags)
    {
        if (ohu() != GraphicsUnit.Display)
        {
            ohn().uyc(ohu());
        }
        if (ohs() != 1f)
        {
            ohn().uxy(ohs());
        }
    }

    /// <summary>
    /// Reads two integer rectangles from the EMF header and steps over ten more 32-bit fields; only
    /// the first rectangle, the bounds, is used. Example with bounds (0,0,200,100), a 100×50 canvas
    /// and no origin offset: scaleX = 100/200 = 0.5, scaleY = 50/100 = 0.5, and the transform is
    /// applied with zero translation.
    /// </summary>
    private void PlayEmfHeader(byte[] data)
    {
        if (data == null)
        {
            throw new ArgumentNullException("");
        }
        int intSize = GraphicsStateBase.ohc;
        int offset = 0;
        Rectangle bounds = ReadRectangle(data, ref offset);
        ReadRectangle(data, ref offset);
        for (int i = 0; i < 10; i++)
        {
            BitConverter.ToInt32(data, offset);
            offset += intSize;
        }
        // When the bounds do not start at (0,0), the rectangle is widened and heightened by one
        // and moved to the origin. The original corner stays in origin for the later scale and
        // translation steps.
        PointF origin = bounds.Location;
        if (origin != PointF.Empty)
        {
            bounds.Width += 1;
            bounds.Height += 1;
            bounds.Location = Point.Empty;
        }
        SizeF canvasSize;
        // When ohn().uyp() is true the canvas is taken to be the bounds size, which makes both
        // scales 1 unless an origin adjustment changes them. Otherwise the size comes from
        // ohn().uyg().
        if (ohn().uyp())
        {
            canvasSize = bounds.Size;
        }
        else
        {
            canvasSize = ohn().uyg().Size;
        }
        // Each scale is 1 when the sizes already match and the canvas-to-bounds ratio otherwise.
        // The vertical test adds origin.Y before comparing, but the ratio itself does not.
        float scaleX = canvasSize.Width == bounds.Width ? 1f : canvasSize.Width / bounds.Width;
        float scaleY = canvasSize.Height + origin.Y == bounds.Height ? 1f : canvasSize.Height / bounds.Height;
        PointF translation = PointF.Empty;
        // For a non-zero origin, a negative coordinate shrinks the usable canvas by that amount
        // before the ratio is taken. The translation moves the content to 2 − origin in each axis.
        // Example: origin (−10,−5) with bounds 100×50 widened to 101×51 and a 101×51 canvas gives
        // scaleX = 91/101 ≈ 0.90 and a translation of (12,7).
        if (origin != PointF.Empty)
        {
            if (origin.X < 0f)
            {
                scaleX = canvasSize.Width + origin.X == bounds.Width ? 1f : (canvasSize.Width + origin.X) / bounds.Width;
            }
            if (origin.Y < 0f)
            {
                scaleY = canvasSize.Height + origin.Y == bounds.Height ? 1f : (canvasSize.Height + origin.Y) / bounds.Height;
            }
            translation = new PointF(-origin.X + 2f, -origin.Y + 2f);
        }
        // The transform is sent only when neither origin coordinate is negative; with a negative
        // origin the computed scales and translation are not applied. Example: origin (5,5) gives
        // a translation of (−3,−3).
        if (origin.X >= 0f && origin.Y >= 0f)
        {
            ohn().uxy(translation, new SizeF(scaleX, scaleY));
        }
        // Reached on every path that does not throw, so the target always sees the end of header
        // handling after the scale step.
        CompleteHeader();
    }

    private void CompleteHeader()
    {
        ohn().uzc();
    }

    private void CompleteDocument()
    {
        ohn().uzd();
    }

    /// <summary>
    /// Skipped entirely when ohn().uyp() is true. PlayEndContainer tests the same condition, so a
    /// begin/end pair is either both played or both ignored. The payload holds the destination
    /// rectangle, the source rectangle (both with ohe-size values) and a stack index; the unit
    /// comes from the flags. The container returned by the target is stored under that index for
    /// EndContainer.
    /// </summary>
    private void PlayBeginContainer(byte[] data, int flags)
    {
        if (ohn().uyp())
        {
            return;
        }
        if (data == null)
        {
            throw new ArgumentNullException("");
        }
        int offset = 0;
        int floatSize = GraphicsStateBase.ohe;
        RectangleF destRect = ReadRectangleF(data, ref offset, floatSize);
        RectangleF srcRect = ReadRectangleF(data, ref offset, floatSize);
        GraphicsUnit unit = (GraphicsUnit)flags;
        GraphicsContainer container = ohn().uxy(destRect, srcRect, unit);
        // PeekInt32 does not move the offset, which is harmless here because nothing is read after
        // the stack index.
        int stackIndex = PeekInt32(data, ref offset);
        GetObjectCache().__nd4735e3a265e16eee03f5971(stackIndex, (object)container);
    }

    /// <summary>
    /// Opens a container without rectangles and files it under the stack index in the first four
    /// bytes. Unlike PlayBeginContainer, there is no ohn().uyp() test here, while PlayEndContainer
    /// does test it.
    /// </summary>
    private void PlayBeginContainerNoParams(byte[] data)
    {
        if (data == null)
        {
            throw new ArgumentNullException("");
        }
        GraphicsContainer container = ohn().uyx();
        int offset = 0;
        int stackIndex = PeekInt32(data, ref offset);
        GetObjectCache().__nd4735e3a265e16eee03f5971(stackIndex, (object)container);
    }

    /// <summary>
    /// The clear colour is the first four payload bytes, decoded by ReadColor in blue, green, red,
    /// alpha order.
    /// </summary>
    private void PlayClear(byte[] data)
    {
        if (data == null)
        {
            throw new ArgumentNullException("");
        }
        int offset = 0;
        Color color = ReadColor(data, ref offset);
        ohn().uxy(color);
    }

    /// <summary>
    /// The pen id is the low byte of the flags; if that entry is missing or is not a Pen, the
    /// record is ignored. Start and sweep angles are ohe-size values. The rectangle's value size
    /// comes from GetPointSize, so records with the 0x4000 flag bit read a shorter rectangle.
    /// </summary>
    private void PlayDrawArc(byte[] data, int flags)
    {
        if (data == null)
        {
            throw new ArgumentNullException("");
        }
        Pen pen = GetObjectCache().tca(GetObjectId(flags)) as Pen;
        if (pen == null)
        {
            return;
        }
        int size = GraphicsStateBase.ohe;
        int offset = 0;
        float startAngle = __n4a44dc15364204a80fe80e90(data, offset, size);
        offset += size;
        float sweepAngle = __n4a44dc15364204a80fe80e90(data, offset, size);
        offset += size;
        size = GetPointSize(flags);
        RectangleF rect = ReadRectangleF(data, ref offset, size);
        ohn().uyc(pen, rect, startAngle, sweepAngle);
    }

    /// <summary>
    /// Payload: an ohc-size point count followed by that many points whose value size depends on
    /// the 0x4000 flag bit. The points go to ohn().uye together with the cached pen.
    /// </summary>
    private void PlayDrawBeziers(byte[] data, int flags)
    {
        if (data == null)
        {
            throw new ArgumentNullException("");
        }
        Pen pen = GetObjectCache().tca(GetObjectId(flags)) as Pen;
        if (pen == null)
        {
            return;
        }
        int offset = 0;
        int size = GraphicsStateBase.ohc;
        int count = BitConverter.ToInt32(data, offset);
        offset += size;
        size = GetPointSize(flags);
        PointF[] points = ReadPoints(data, ref offset, count, size);
        ohn().uye(pen, points);
    }

    /// <summary>
    /// Payload: tension, point count, then points. The tension is read with the ohc width, and the
    /// fill mode passed on is always Winding; the flags supply only the pen id and the point size.
    /// </summary>
    private void PlayDrawClosedCurve(byte[] data, int flags)
    {
        Pen pen = GetObjectCache().tca(GetObjectId(flags)) as Pen;
        int offset = 0;
        float tension = __n4a44dc15364204a80fe80e90(data, offset, GraphicsStateBase.ohc);
        offset += GraphicsStateBase.ohc;
        int count = BitConverter.ToInt32(data, offset);
        offset += GraphicsStateBase.ohc;
        PointF[] points = ReadPoints(data, ref offset, count, GetPointSize(flags));
        LanvoDex.Graphics.PdfFillMode fillMode = LanvoDex.Graphics.PdfFillMode.Winding;
        ohn().uxy(pen, points, tension, fillMode);
    }

    /// <summary>
    /// Payload: tension, segment offset, one ohc-size field that is stepped over unread, point
    /// count, then points. The segment offset is truncated to int before use, and a segment count
    /// of 1 is always passed.
    /// </summary>
    private void PlayDrawCurve(byte[] data, int flags)
    {
        if (data == null)
        {
            throw new ArgumentNullException("");
        }
        Pen pen = GetObjectCache().tca(GetObjectId(flags)) as Pen;
        int offset = 0;
        float tension = __n4a44dc15364204a80fe80e90(data, offset, GraphicsStateBase.ohc);
        offset += GraphicsStateBase.ohc;
        float segmentOffset = __n4a44dc15364204a80fe80e90(data, offset, GraphicsStateBase.ohc);
        offset += GraphicsStateBase.ohc;
        offset += GraphicsStateBase.ohc;
        int count = BitConverter.ToInt32(data, offset);
        offset += GraphicsStateBase.ohc;
        PointF[] points = ReadPoints(data, ref offset, count, GetPointSize(flags));
        PointF[] capPoints = null;
        // currentPath holds the cap shape of the most recent pen read with a custom end cap.
        // ReadPen resets it to null for every pen, so capPoints is null unless the latest pen had
        // one.
        if (currentPath != null)
        {
            capPoints = currentPath.PathPoints;
        }
        ohn().uxy(pen, points, capPoints, (int)segmentOffset, 1, tension);
    }

    /// <summary>
    /// Payload is a single rectangle whose value size follows the 0x4000 flag bit. A missing or
    /// non-Pen cache entry drops the record.
    /// </summary>
    private void PlayDrawEllipse(byte[] data, int flags)
    {
        if (data == null)
        {
            throw new ArgumentNullException("");
        }
        Pen pen = GetObjectCache().tca(GetObjectId(flags)) as Pen;
        if (pen == null)
        {
            return;
        }
        int offset = 0;
        int size = GetPointSize(flags);
        RectangleF rect = ReadRectangleF(data, ref offset, size);
        ohn().uxy(pen, rect);
    }

    /// <summary>
    /// Payload: image-attributes id, unit, source rectangle with ohe-size values, then a
    /// destination rectangle sized by GetPointSize. Bitmaps not already in PNG raw format are
    /// re-encoded through ToPngStream and drawn from the decoded copy, which is disposed together
    /// with the stream after drawing. When ToPngStream returns null, the cached image itself is
    /// drawn.
    /// </summary>
    private void PlayDrawImage(byte[] data, int flags)
    {
        if (data == null)
        {
            throw new ArgumentNullException("");
        }
        Image image = GetObjectCache().tca(GetObjectId(flags)) as Image;
        if (image == null)
        {
            return;
        }
        int offset = 0;
        int size = GraphicsStateBase.ohc;
        int attributesId = BitConverter.ToInt32(data, offset);
        if (attributesId >= 0)
        {
            GetObjectCache().tca(attributesId);
        }
        offset += size;
        int unitValue = BitConverter.ToInt32(data, offset);
        GraphicsUnit unit = (GraphicsUnit)unitValue;
        offset += size;
        size = GraphicsStateBase.ohe;
        RectangleF srcRect = ReadRectangleF(data, ref offset, size);
        size = GetPointSize(flags);
        RectangleF destRect = ReadRectangleF(data, ref offset, size);
        MemoryStream stream = ToPngStream(image);
        if (stream == null)
        {
            ohn().uxy(image, destRect, srcRect, unit);
            return;
        }
        Image pngImage = Image.FromStream((Stream)stream);
        ohn().uxy(pngImage, destRect, srcRect, unit);
        pngImage.Dispose();
        stream.Dispose();
    }

    /// <summary>
    /// Same opening fields as PlayDrawImage, but the image attributes are resolved and passed on.
    /// They are null when the id is negative or the entry is not ImageAttributes. After the source
    /// rectangle comes a point count and the destination points.
    /// </summary>
    private void PlayDrawImagePoints(byte[] data, int flags)
    {
        if (data == null)
        {
            throw new ArgumentNullException("");
        }
        Image image = GetObjectCache().tca(GetObjectId(flags)) as Image;
        if (image == null)
        {
            return;
        }
        int offset = 0;
        int size = GraphicsStateBase.ohc;
        int attributesId = BitConverter.ToInt32(data, offset);
        offset += size;
        ImageAttributes attributes = attributesId >= 0 ? GetObjectCache().tca(attributesId) as ImageAttributes : null;
        int unitValue = BitConverter.ToInt32(data, offset);
        offset += size;
        GraphicsUnit unit = (GraphicsUnit)unitValue;
        size = GraphicsStateBase.ohe;
        RectangleF srcRect = ReadRectangleF(data, ref offset, size);
        int count = BitConverter.ToInt32(data, offset);
        offset += size;
        size = GetPointSize(flags);
        PointF[] points = ReadPoints(data, ref offset, count, size);
        MemoryStream stream = ToPngStream(image);
        if (stream == null)
        {
            ohn().uxy(image, points, srcRect, unit, attributes);
            return;
        }
        Image pngImage = Image.FromStream((Stream)stream);
        ohn().uxy(pngImage, points, srcRect, unit, attributes);
        pngImage.Dispose();
        stream.Dispose();
    }

    /// <summary>
    /// Payload: an ohc-size count and then the points. The cached pen is required; without it the
    /// record draws nothing.
    /// </summary>
    private void PlayDrawLines(byte[] data, int flags)
    {
        if (data == null)
        {
            throw new ArgumentNullException("");
        }
        Pen pen = GetObjectCache().tca(GetObjectId(flags)) as Pen;
        if (pen == null)
        {
            return;
        }
        int offset = 0;
        int size = GraphicsStateBase.ohc;
        int count = BitConverter.ToInt32(data, offset);
        offset += size;
        size = GetPointSize(flags);
        PointF[] points = ReadPoints(data, ref offset, count, size);
        ohn().uxy(pen, points);
    }

    /// <summary>
    /// The pen id sits in the first 32 bits of the payload, while the path id is the low byte of
    /// the flags. Both must resolve to the right types or the record is skipped.
    /// </summary>
    private void PlayDrawPath(byte[] data, int flags)
    {
        if (data == null)
        {
            throw new ArgumentNullException("");
        }
        int penId = BitConverter.ToInt32(data, 0);
        Pen pen = GetObjectCache().tca(penId) as Pen;
        GraphicsPath path = GetObjectCache().tca(GetObjectId(flags)) as GraphicsPath;
        if (pen == null || path == null)
        {
            return;
        }
        ohn().uxy(pen, path);
    }

    /// <summary>
    /// Same layout as PlayDrawArc (two ohe-size angles, then a rectangle sized by GetPointSize),
    /// but sent through ohn().uxy instead of ohn().uyc.
    /// </summary>
    private void PlayDrawPie(byte[] data, int flags)
    {
        if (data == null)
        {
            throw new ArgumentNullException("");
        }
        Pen pen = GetObjectCache().tca(GetObjectId(flags)) as Pen;
        if (pen == null)
        {
            return;
        }
        int offset = 0;
        int size = GraphicsStateBase.ohe;
        float startAngle = __n4a44dc15364204a80fe80e90(data, offset, size);
        offset += size;
        float sweepAngle = __n4a44dc15364204a80fe80e90(data, offset, size);
        offset += size;
        size = GetPointSize(flags);
        RectangleF rect = ReadRectangleF(data, ref offset, size);
        ohn().uxy(pen, rect, startAngle, sweepAngle);
    }

    /// <summary>
    /// Payload: a count followed by that many rectangles. A count of 0 sends an empty array to the
    /// target.
    /// </summary>
    private void PlayDrawRects(byte[] data, int flags)
    {
        if (data == null)
        {
            throw new ArgumentNullException("");
        }
        Pen pen = GetObjectCache().tca(GetObjectId(flags)) as Pen;
        if (pen == null)
        {
            return;
        }
        int offset = 0;
        int size = GraphicsStateBase.ohc;
        int count = BitConverter.ToInt32(data, offset);
        offset += size;
        size = GetPointSize(flags);
        RectangleF[] rects = new RectangleF[count];
        for (int i = 0; i < count; i++)
        {
            rects[i] = ReadRectangleF(data, ref offset, size);
        }
        ohn().uxy(pen, rects);
    }

    /// <summary>
    /// Payload: brush (an inline colour or a cache id), string-format id, character count, layout
    /// rectangle with ohe-size values, then UTF-16 text of count × 2 bytes. ohn().uye(false) is
    /// called before any substitution, so it is set back to true only when a private font
    /// collection supplies the font in this call.
    /// </summary>
    private void PlayDrawString(byte[] data, int flags)
    {
        if (data == null)
        {
            throw new ArgumentNullException("");
        }
        int offset = 0;
        int floatSize = GraphicsStateBase.ohe;
        bool isComplexScript = false;
        // The font id is the low byte of the flags, looked up with tby.
        Font font = GetObjectCache().tby(GetObjectId(flags));
        bool ownsBrush;
        Brush brush = ReadBrush(data, ref offset, flags, out ownsBrush);
        ohn().uye(false);
        int formatId = BitConverter.ToInt32(data, offset);
        offset += GraphicsStateBase.ohc;
        StringFormat format = formatId >= 0 ? GetObjectCache().tca(formatId) as StringFormat : null;
        int length = BitConverter.ToInt32(data, offset);
        offset += GraphicsStateBase.ohc;
        RectangleF layout = ReadRectangleF(data, ref offset, floatSize);
        char[] chars = Encoding.Unicode.GetChars(data, offset, length * 2);
        string text = new string(chars);

        // First substitution stage. It runs only when FontNameChecker accepts the text and the
        // font, wrapped in PdfTrueTypeFont, reports false from GetLineInFont. Right-to-left
        // formats get a replacement font built from the empty family name and a baseline shift.
        // Fonts named dummyfont are looked up in the target's private fonts.
        if (FontNameChecker.__ne7f6c011776e8db7cd330b54(text))
        {
            LanvoDex.Graphics.PdfFontBase pdfFont = new LanvoDex.Graphics.PdfTrueTypeFont(font);
            if (!pdfFont.GetLineInFont(text))
            {
                if (format != null && (format.FormatFlags & StringFormatFlags.DirectionRightToLeft) != 0)
                {
                    Font original = font.Clone() as Font;
                    font = new Font("", font.Size, font.Style);
                    AdjustBaseline(original, font, ref layout);
                    original.Dispose();
                }
                else if (font.Name.ToLower().Equals("dummyfont"))
                {
                    // Lookup keys: the lowercase original name plus the suffix ohn().uyc returns
                    // for the style, then the plain lowercase name. The first family of the
                    // matching collection is used, keeping size and style, and when neither key
                    // exists the fallback replacement font is used.
                    string fontName = font.OriginalFontName.ToLowerInvariant();
                    string styledName = fontName + ohn().uyc(font.Style);
                    if (ohn().uys().Count > 0 && ohn().uys().ContainsKey(styledName))
                    {
                        FontCacheEntry entry = ohn().uys()[styledName];
                        PrivateFontCollection collection = entry.afvw();
                        font = new Font(collection.Families[0], font.Size, font.Style);
                        ohn().uye(true);
                    }
                    else if (ohn().uys().Count > 0 && ohn().uys().ContainsKey(fontName))
                    {
                        FontCacheEntry entry = ohn().uys()[fontName];
                        PrivateFontCollection collection = entry.afvw();
                        font = new Font(collection.Families[0], font.Size, font.Style);
                        ohn().uye(true);
                    }
                    else
                    {
                        Font original = font.Clone() as Font;
                        font = new Font("", font.Size, font.Style);
                        AdjustBaseline(original, font, ref layout);
                        original.Dispose();
                    }
                }
            }
            // isComplexScript is set only inside this branch, so text that FontNameChecker rejects
            // is never rendered as a path.
            isComplexScript = ContainsDevanagari(text);
        }

        // Second stage. It applies to any font whose name is still dummyfont when compared
        // case-insensitively, including fonts for text the checker rejected. It uses the same
        // two-key lookup as above.
        if (font.Name.ToLower().Equals("dummyfont"))
        {
            string fontName = font.OriginalFontName.ToLowerInvariant();
            string styledName = fontName + ohn().uyc(font.Style);
            if (ohn().uys().Count > 0 && ohn().uys().ContainsKey(styledName))
            {
                FontCacheEntry entry = ohn().uys()[styledName];
                PrivateFontCollection collection = entry.afvw();
                font = new Font(collection.Families[0], font.Size, font.Style);
                ohn().uye(true);
            }
            else if (ohn().uys().Count > 0 && ohn().uys().ContainsKey(fontName))
            {
                FontCacheEntry entry = ohn().uys()[fontName];
                PrivateFontCollection collection = entry.afvw();
                font = new Font(collection.Families[0], font.Size, font.Style);
                ohn().uye(true);
            }
            else
            {
                // Fallback when no private font matches: build the replacement font, shift the
                // baseline, and for bold text shrink the replacement until its width is close to
                // the original's.
                Font original = font.Clone() as Font;
                try
                {
                    font = new Font("", font.Size, font.Style);
                    AdjustBaseline(original, font, ref layout);
                    SizeF originalSize = MeasureText(text, original, (StringFormat)null);
                    SizeF replacementSize = MeasureText(text, font, (StringFormat)null);
                    // Example: original width 40.00 and replacement width 41.00 give a difference
                    // of 1.00, above 0.75. The size then drops by 0.01 per step, remeasuring each
                    // time, until the difference falls below 0.75. Non-bold text keeps the
                    // replacement size unchanged.
                    if ((font.Style & FontStyle.Bold) == FontStyle.Bold && replacementSize.Width - originalSize.Width > 0.75)
                    {
                        float fontSize = font.Size;
                        while (replacementSize.Width - originalSize.Width >= 0.75)
                        {
                            fontSize -= 0.01f;
                            font = new Font(font.Name, fontSize, font.Style);
                            replacementSize = MeasureText(text, font, (StringFormat)null);
                        }
                    }
                }
                finally
                {
                    // The clone of the original font is disposed in the finally block, even when
                    // measuring throws.
                    if (original != null)
                    {
                        ((IDisposable)original).Dispose();
                    }
                }
            }
        }

        // Exactly one drawing route is taken. Devanagari text is turned into a path and filled
        // with the brush. Otherwise, a format with a layout free of NaN uses the formatted call,
        // and a NaN-free layout without a format uses the plain call. A layout containing NaN
        // draws nothing.
        if (isComplexScript)
        {
            GraphicsPath path = new GraphicsPath();
            path.AddString(text, font.FontFamily, (int)font.Style, font.Size, layout, format);
            ohn().uxy(brush, path);
            path.Dispose();
        }
        else if (format != null && font != null && IsValidRectangle(layout))
        {
            ohn().uxy(text, font, brush, layout, format);
        }
        else if (font != null && IsValidRectangle(layout))
        {
            // Only for a zero-size layout with a dummyfont font. extraHeight is measured.Height −
            // font.Height, and neither measured nor extraHeight changes inside the loop, so the
            // condition always compares the entering font's Height with the PDF height. Example:
            // with Height 15 and a PDF height of 13.2, the font grows by 0.5 pt per step until
            // PdfTrueTypeFont measures at least 15.
            if (layout.Width == 0f && layout.Height == 0f && font.Name.ToLower().Equals("dummyfont"))
            {
                using (Bitmap bitmap = new Bitmap(1, 1))
                {
                    using (Graphics graphics = Graphics.FromImage((Image)bitmap))
                    {
                        SizeF measured = graphics.MeasureString(text, font);
                        SizeF pdfSize = new LanvoDex.Graphics.PdfTrueTypeFont(font).MeasureString(text);
                        float extraHeight = measured.Height - font.Height;
                        while (measured.Height - extraHeight > pdfSize.Height)
                        {
                            float fontSize = font.Size + 0.5f;
                            font = new Font(font.Name, fontSize, font.Style);
                            pdfSize = new LanvoDex.Graphics.PdfTrueTypeFont(font).MeasureString(text);
                        }
                    }
                }
            }
            ohn().uxy(text, font, brush, layout);
        }

        // Only a brush built here from an inline colour is disposed; cached brushes stay owned by
        // the object cache.
        if (ownsBrush)
        {
            brush.Dispose();
        }
    }

    /// <summary>
    /// Returns SizeF.Empty for null or empty text. Otherwise it measures the whole string as one
    /// character range on a 1×1 bitmap at 96 DPI with PageUnit set to Point, so the result is in
    /// points. A format built here is disposed afterwards; a caller's format is kept, but its
    /// measurable ranges are replaced.
    /// </summary>
    internal SizeF MeasureText(string text, Font font, StringFormat format)
    {
        if (text == null || text.Length == 0)
        {
            return SizeF.Empty;
        }
        bool ownsFormat = false;
        CharacterRange[] ranges = new CharacterRange[] { new CharacterRange(0, text.Length) };
        RectangleF bounds = default(RectangleF);
        if (format == null)
        {
            ownsFormat = true;
            format = CreateTypographicFormat();
        }
        format.SetMeasurableCharacterRanges(ranges);
        using (Bitmap bitmap = new Bitmap(1, 1))
        {
            bitmap.SetResolution(96f, 96f);
            using (Graphics graphics = Graphics.FromImage((Image)bitmap))
            {
                graphics.PageUnit = GraphicsUnit.Point;
                Region[] regions = graphics.MeasureCharacterRanges(text, font, new RectangleF(0, 0, int.MaxValue, int.MaxValue), format);
                bounds = regions[0].GetBounds(graphics);
                // Adds the leading offset once more on each side. Example: X = 1.5 and width 20
                // give a width of 23.
                bounds.Width += 2f * bounds.X;
                if (regions != null)
                {
                    regions[0].Dispose();
                }
            }
        }
        if (ownsFormat)
        {
            format.Dispose();
        }
        return bounds.Size;
    }

    /// <summary>
    /// GenericTypographic copy that also measures trailing spaces, does not clip and trims at word
    /// boundaries. The caller owns and disposes it.
    /// </summary>
    private StringFormat CreateTypographicFormat()
    {
        StringFormat format = new StringFormat(StringFormat.GenericTypographic);
        format.FormatFlags |= StringFormatFlags.MeasureTrailingSpaces;
        format.FormatFlags |= StringFormatFlags.NoClip;
        format.Trimming = StringTrimming.Word;
        return format;
    }

    /// <summary>
    /// Moves the layout top by the difference between the two fonts' Height × (uzj / uzs) products.
    /// This keeps the replacement text on the original's line. Example: 12 × 0.80 = 9.6 for the
    /// original and 12 × 0.75 = 9.0 for the replacement move Y down by 0.6.
    /// </summary>
    private void AdjustBaseline(Font original, Font replacement, ref RectangleF layout)
    {
        LanvoDex.Graphics.PdfFontBase originalFont = new LanvoDex.Graphics.PdfTrueTypeFont(original);
        LanvoDex.Graphics.PdfFontBase replacementFont = new LanvoDex.Graphics.PdfTrueTypeFont(replacement);
        layout.Y += originalFont.Height * (originalFont.Metrics.uzj / originalFont.Metrics.uzs) - replacementFont.Height * (replacementFont.Metrics.uzj / replacementFont.Metrics.uzs);
    }

    /// <summary>
    /// Payload: brush, two ohc-size fields stepped over, glyph count, glyph codes as UTF-16 (2
    /// bytes each), then one ohe-size position per glyph. Example: 3 glyphs give 6 code bytes
    /// followed by 3 positions. Each glyph is drawn on its own with a zero-size layout whose top is
    /// its position's Y minus the font's SizeInPoints.
    /// </summary>
    private void PlayDrawDriverString(byte[] data, int flags)
    {
        Font font = GetObjectCache().tby(GetObjectId(flags));
        int offset = 0;
        int pointSize = GraphicsStateBase.ohe;
        bool ownsBrush;
        Brush brush = ReadBrush(data, ref offset, flags, out ownsBrush);
        offset += GraphicsStateBase.ohc;
        offset += GraphicsStateBase.ohc;
        int glyphCount = BitConverter.ToInt32(data, offset);
        offset += GraphicsStateBase.ohc;
        char[] glyphs = Encoding.Unicode.GetChars(data, offset, glyphCount * 2);
        offset += glyphCount * 2;
        for (int i = 0; i < glyphs.Length; i++)
        {
            char glyph = glyphs[i];
            PointF position = ReadPoint(data, ref offset, pointSize);
            RectangleF layout = new RectangleF(position.X, position.Y - font.SizeInPoints, 0f, 0f);
            ohn().uxy(glyph.ToString(), font, brush, layout);
        }
        if (ownsBrush)
        {
            brush.Dispose();
        }
    }

    /// <summary>
    /// Closes the container stored by PlayBeginContainer under the stack index in the first four
    /// bytes. It is skipped under the same ohn().uyp() condition as the begin record, and a
    /// non-container entry reaches the target as null.
    /// </summary>
    private void PlayEndContainer(byte[] data)
    {
        if (ohn().uyp())
        {
            return;
        }
        if (data == null)
        {
            throw new ArgumentNullException("");
        }
        int stackIndex = BitConverter.ToInt32(data, 0);
        GraphicsContainer container = GetObjectCache().tcb(stackIndex) as GraphicsContainer;
        ohn().uxy(container);
    }

    /// <summary>
    /// The fill mode comes from flag bit 0x2000. The payload is the brush, an ohe-size tension, an
    /// ohc-size count and the points, whose value size follows bit 0x4000.
    /// </summary>
    private void PlayFillClosedCurve(byte[] data, int flags)
    {
        FillMode fillMode = GetFillMode(flags);
        int offset = 0;
        Brush brush = ReadBrush(data, ref offset, flags);
        float tension = __n4a44dc15364204a80fe80e90(data, offset, GraphicsStateBase.ohe);
        offset += GraphicsStateBase.ohe;
        int count = BitConverter.ToInt32(data, offset);
        offset += GraphicsStateBase.ohc;
        int pointSize = GetPointSize(flags);
        PointF[] points = ReadPoints(data, ref offset, count, pointSize);
        ohn().uxy(brush, points, fillMode, tension);
    }

    /// <summary>
    /// Payload: brush, then a rectangle whose value size follows the 0x4000 flag bit.
    /// </summary>
    private void PlayFillEllipse(byte[] data, int flags)
    {
        if (data == null)
        {
            throw new ArgumentNullException("");
        }
        int offset = 0;
        Brush brush = ReadBrush(data, ref offset, flags);
        int pointSize = GetPointSize(flags);
        RectangleF rect = ReadRectangleF(data, ref offset, pointSize);
        ohn().uxy(brush, rect);
    }

    /// <summary>
    /// The brush is read before the path is checked, so a missing path still consumes the brush
    /// field; that has no effect because nothing else is read.
    /// </summary>
    private void PlayFillPath(byte[] data, int flags)
    {
        if (data == null)
        {
            throw new ArgumentNullException("");
        }
        GraphicsPath path = GetObjectCache().tca(GetObjectId(flags)) as GraphicsPath;
        int offset = 0;
        Brush brush = ReadBrush(data, ref offset, flags);
        if (path == null)
        {
            return;
        }
        ohn().uxy(brush, path);
    }

    /// <summary>
    /// Same angle-then-rectangle layout as the pen pie, after a leading brush. The rectangle goes
    /// to the target as separate coordinates.
    /// </summary>
    private void PlayFillPie(byte[] data, int flags)
    {
        if (data == null)
        {
            throw new ArgumentNullException("");
        }
        int offset = 0;
        Brush brush = ReadBrush(data, ref offset, flags);
        int size = GraphicsStateBase.ohe;
        float startAngle = __n4a44dc15364204a80fe80e90(data, offset, size);
        offset += size;
        float sweepAngle = __n4a44dc15364204a80fe80e90(data, offset, size);
        offset += size;
        size = GetPointSize(flags);
        RectangleF rect = ReadRectangleF(data, ref offset, size);
        ohn().uxy(brush, rect.X, rect.Y, rect.Width, rect.Height, startAngle, sweepAngle);
    }

    /// <summary>
    /// Payload: brush, an ohc-size count, then the polygon points.
    /// </summary>
    private void PlayFillPolygon(byte[] data, int flags)
    {
        if (data == null)
        {
            throw new ArgumentNullException("");
        }
        int offset = 0;
        Brush brush = ReadBrush(data, ref offset, flags);
        int size = GraphicsStateBase.ohc;
        int count = BitConverter.ToInt32(data, offset);
        offset += size;
        size = GetPointSize(flags);
        PointF[] points = ReadPoints(data, ref offset, count, size);
        ohn().uxy(brush, points);
    }

    /// <summary>
    /// Payload: brush, a count, then the rectangles, read before the brush test. While
    /// brushSupported is still true, a non-solid brush or a solid colour with any channel at 255
    /// clears the flag and skips this record. Once the flag is false, every later FillRects record
    /// is drawn.
    /// </summary>
    private void PlayFillRects(byte[] data, int flags)
    {
        if (data == null)
        {
            throw new ArgumentNullException("");
        }
        int offset = 0;
        Brush brush = ReadBrush(data, ref offset, flags);
        int size = GraphicsStateBase.ohc;
        int count = BitConverter.ToInt32(data, offset);
        offset += size;
        size = GetPointSize(flags);
        RectangleF[] rects = new RectangleF[count];
        for (int i = 0; i < count; i++)
        {
            rects[i] = ReadRectangleF(data, ref offset, size);
        }
        if (brushSupported)
        {
            SolidBrush solidBrush = brush as SolidBrush;
            if (solidBrush == null || solidBrush.Color.R == 255 || solidBrush.Color.G == 255 || solidBrush.Color.B == 255)
            {
                brushSupported = false;
                return;
            }
        }
        ohn().uxy(brush, rects);
    }

    /// <summary>
    /// The region comes from the cache by the flags' low byte and the brush from the payload; a
    /// missing region drops the record.
    /// </summary>
    private void PlayFillRegion(byte[] data, int flags)
    {
        if (data == null)
        {
            throw new ArgumentNullException("");
        }
        int offset = 0;
        Brush brush = ReadBrush(data, ref offset, flags);
        Region region = GetObjectCache().tca(GetObjectId(flags)) as Region;
        if (region == null)
        {
            return;
        }
        ohn().uxy(brush, region);
    }

    /// <summary>
    /// Six ohe-size matrix elements, combined with the current transform in the order chosen by
    /// flag bit 0x2000.
    /// </summary>
    private void PlayMultiplyWorldTransform(byte[] data, int flags)
    {
        if (data == null)
        {
            throw new ArgumentNullException("");
        }
        int offset = 0;
        int size = GraphicsStateBase.ohe;
        Matrix matrix = ReadMatrix(data, ref offset, size);
        MatrixOrder order = GetMatrixOrder(flags);
        ohn().uxy(matrix, order);
    }

    /// <summary>
    /// The object type is bits 8–15 of the flags and the object id is bits 0–7. Example: flags
    /// 0x0305 give type 0x0300 and id 5. Only types with a case below create a value; any other
    /// type stores nothing and leaves an earlier object under that id unchanged.
    /// </summary>
    private void PlayObject(byte[] data, int flags)
    {
        if (data == null)
        {
            throw new ArgumentNullException("");
        }
        LanvoDex.Graphics.Images.Metafiles.ObjectType objectType = (LanvoDex.Graphics.Images.Metafiles.ObjectType)(flags & 0xFF00);
        int objectId = GetObjectId(flags);
        int offset = 0;
        object value = null;
        switch (objectType)
        {
            case LanvoDex.Graphics.Images.Metafiles.ObjectType.Brush:
                value = ReadBrushObject(data, ref offset);
                break;
            case LanvoDex.Graphics.Images.Metafiles.ObjectType.Pen:
                value = ReadPen(data, ref offset);
                break;
            case LanvoDex.Graphics.Images.Metafiles.ObjectType.Path:
                value = ReadPath(data, ref offset);
                break;
            case LanvoDex.Graphics.Images.Metafiles.ObjectType.Region:
                value = ReadRegion(data, ref offset);
                break;
            case LanvoDex.Graphics.Images.Metafiles.ObjectType.Image:
                value = ReadImage(data, ref offset);
                break;
            case LanvoDex.Graphics.Images.Metafiles.ObjectType.Font:
                value = ReadFont(data, ref offset);
                break;
            case LanvoDex.Graphics.Images.Metafiles.ObjectType.StringFormat:
                value = ReadStringFormat(data, ref offset);
                break;
        }
        if (value != null)
        {
            GetObjectCache().tbz(objectId, value);
        }
    }

    /// <summary>
    /// Two ohe-size offsets, in the order dx then dy, passed to the target's clip offset call.
    /// </summary>
    private void PlayOffsetClip(byte[] data)
    {
        if (data == null)
        {
            throw new ArgumentNullException("");
        }
        int offset = 0;
        int size = GraphicsStateBase.ohe;
        float dx = __n4a44dc15364204a80fe80e90(data, offset, size);
        offset += size;
        float dy = __n4a44dc15364204a80fe80e90(data, offset, size);
        offset += size;
        ohn().uxy(dx, dy);
    }

    /// <summary>
    /// The payload is only checked for null; the clip is reset regardless of its content.
    /// </summary>
    private void PlayResetClip(byte[] data)
    {
        if (data == null)
        {
            throw new ArgumentNullException("");
        }
        ohn().uyy();
    }

    /// <summary>
    /// The payload is only checked for null; the world transform is reset regardless of its
    /// content.
    /// </summary>
    private void PlayResetWorldTransform(byte[] data)
    {
        if (data == null)
        {
            throw new ArgumentNullException("");
        }
        ohn().uyz();
    }

    /// <summary>
    /// Looks up the state stored by PlaySave under the same stack index through tcb. An entry that
    /// is not a GraphicsState is passed on as null.
    /// </summary>
    private void PlayRestore(byte[] data)
    {
        if (data == null)
        {
            throw new ArgumentNullException("");
        }
        int stackIndex = BitConverter.ToInt32(data, 0);
        GraphicsState state = GetObjectCache().tcb(stackIndex) as GraphicsState;
        ohn().uxy(state);
    }

    /// <summary>
    /// A single ohe-size angle, applied in the order given by flag bit 0x2000.
    /// </summary>
    private void PlayRotateWorldTransform(byte[] data, int flags)
    {
        if (data == null)
        {
            throw new ArgumentNullException("");
        }
        int offset = 0;
        int size = GraphicsStateBase.ohe;
        float angle = __n4a44dc15364204a80fe80e90(data, offset, size);
        MatrixOrder order = GetMatrixOrder(flags);
        ohn().uxy(angle, order);
    }

    /// <summary>
    /// Stores whatever ohn().uza() returns under the stack index in the first four bytes, so
    /// PlayRestore can retrieve it.
    /// </summary>
    private void PlaySave(byte[] data)
    {
        if (data == null)
        {
            throw new ArgumentNullException("");
        }
        int stackIndex = BitConverter.ToInt32(data, 0);
        GetObjectCache().__nd4735e3a265e16eee03f5971(stackIndex, (object)ohn().uza());
    }

    /// <summary>
    /// Two ohe-size factors, x then y, applied in the order given by flag bit 0x2000.
    /// </summary>
    private void PlayScaleWorldTransform(byte[] data, int flags)
    {
        if (data == null)
        {
            throw new ArgumentNullException("");
        }
        int offset = 0;
        int size = GraphicsStateBase.ohe;
        float scaleX = __n4a44dc15364204a80fe80e90(data, offset, size);
        offset += size;
        float scaleY = __n4a44dc15364204a80fe80e90(data, offset, size);
        offset += size;
        MatrixOrder order = GetMatrixOrder(flags);
        ohn().uyc(scaleX, scaleY, order);
    }

    /// <summary>
    /// The payload is checked for null, but the anti-alias mode is not applied.
    /// </summary>
    private void PlaySetAntiAliasMode(byte[] data, int flags)
    {
        if (data == null)
        {
            throw new ArgumentNullException("");
        }
    }

    /// <summary>
    /// The combine mode comes from bits 8–15 of the flags and the path id from bits 0–7. The cached
    /// path is disposed after the clip is applied, whether or not that call throws.
    /// </summary>
    private void PlaySetClipPath(byte[] data, int flags)
    {
        if (data == null)
        {
            throw new ArgumentNullException("");
        }
        CombineMode mode = GetCombineMode(flags);
        GraphicsPath path = GetObjectCache().tca(GetObjectId(flags)) as GraphicsPath;
        try
        {
            if (path != null)
            {
                ohn().uxy(path, mode);
            }
        }
        finally
        {
            if (path != null)
            {
                ((IDisposable)path).Dispose();
            }
        }
    }

    /// <summary>
    /// The rectangle always uses ohe-size values, whatever the 0x4000 flag bit says. The combine
    /// mode comes from bits 8–15.
    /// </summary>
    private void PlaySetClipRect(byte[] data, int flags)
    {
        if (data == null)
        {
            throw new ArgumentNullException("");
        }
        int offset = 0;
        int size = GraphicsStateBase.ohe;
        RectangleF rect = ReadRectangleF(data, ref offset, size);
        CombineMode mode = GetCombineMode(flags);
        ohn().uxy(rect, mode);
    }

    /// <summary>
    /// A region that is missing, or empty as tested against GetObjectCache().tby(), leaves the clip
    /// untouched.
    /// </summary>
    private void PlaySetClipRegion(byte[] data, int flags)
    {
        if (data == null)
        {
            throw new ArgumentNullException("");
        }
        CombineMode mode = GetCombineMode(flags);
        Region region = GetObjectCache().tca(GetObjectId(flags)) as Region;
        if (region == null || region.IsEmpty(GetObjectCache().tby()))
        {
            return;
        }
        ohn().uxy(region, mode);
    }

    /// <summary>
    /// The compositing, interpolation, pixel-offset and text-contrast records reach these handlers
    /// but change no state.
    /// </summary>
    private void PlaySetCompositingMode(byte[] data, int flags)
    {
    }

    private void PlaySetCompositingQuality(byte[] data, int flags)
    {
    }

    private void PlaySetInterpolationMode(byte[] data, int flags)
    {
    }

    /// <summary>
    /// The unit comes from the flags and the scale from the first four payload bytes. World units
    /// leave the page transform unchanged. Point is kept as is, every other unit becomes Pixel, and
    /// the target's current value from ohn().uyk() is multiplied by the scale. Example: uyk() = 1.5
    /// with a scale of 2 sets 3.
    /// </summary>
    private void PlaySetPageTransform(byte[] data, int flags)
    {
        if (data == null)
        {
            throw new ArgumentNullException("");
        }
        GraphicsUnit unit = (GraphicsUnit)flags;
        float scale = BitConverter.ToSingle(data, 0);
        if (unit == GraphicsUnit.World)
        {
            return;
        }
        ohn().uyc(unit == GraphicsUnit.Point ? unit : GraphicsUnit.Pixel);
        ohn().uxy(ohn().uyk() * scale);
    }

    private void PlaySetPixelOffsetMode(byte[] data, int flags)
    {
    }

    /// <summary>
    /// Two 32-bit integers, x then y.
    /// </summary>
    private void PlaySetRenderingOrigin(byte[] data)
    {
        if (data == null)
        {
            throw new ArgumentNullException("");
        }
        int offset = 0;
        int size = GraphicsStateBase.ohc;
        int x = BitConverter.ToInt32(data, offset);
        offset += size;
        int y = BitConverter.ToInt32(data, offset);
        Point origin = new Point(x, y);
        ohn().uxy(origin);
    }

    private void PlaySetTextContrast(int flags)
    {
    }

    /// <summary>
    /// The flags value is cast directly to TextRenderingHint and set on the object returned by
    /// ohn().uyh().
    /// </summary>
    private void PlaySetTextRenderingHint(int flags)
    {
        TextRenderingHint hint = (TextRenderingHint)flags;
        ohn().uyh().TextRenderingHint = hint;
    }

    /// <summary>
    /// Six ohe-size elements replace the world transform.
    /// </summary>
    private void PlaySetWorldTransform(byte[] data)
    {
        int offset = 0;
        int size = GraphicsStateBase.ohe;
        Matrix matrix = ReadMatrix(data, ref offset, size);
        ohn().uyc(matrix);
    }

    /// <summary>
    /// Two ohe-size offsets, dx then dy, applied in the order given by flag bit 0x2000.
    /// </summary>
    private void PlayTranslateWorldTransform(byte[] data, int flags)
    {
        if (data == null)
        {
            throw new ArgumentNullException("");
        }
        int offset = 0;
        int size = GraphicsStateBase.ohe;
        float dx = __n4a44dc15364204a80fe80e90(data, offset, size);
        offset += size;
        float dy = __n4a44dc15364204a80fe80e90(data, offset, size);
        offset += size;
        MatrixOrder order = GetMatrixOrder(flags);
        ohn().uxy(dx, dy, order);
    }

    /// <summary>
    /// Layout: version, one skipped field, pen flags, one more skipped field, width, then optional
    /// fields in the fixed order tested below, and finally the pen's brush object. Each optional
    /// field is present only when its flag bit is set, so the tests must stay in this order for the
    /// offset to line up.
    /// </summary>
    private Pen ReadPen(byte[] data, ref int offset)
    {
        if (data == null)
        {
            throw new ArgumentNullException("");
        }
        // Clearing the cap path here means currentPath always belongs to the most recently read
        // pen.
        currentPath = null;
        int version = BitConverter.ToInt32(data, offset);
        offset += GraphicsStateBase.ohc;
        offset += GraphicsStateBase.ohc;
        int floatSize = GraphicsStateBase.ohe;
        int flagsValue = BitConverter.ToInt32(data, offset);
        offset += GraphicsStateBase.ohc;
        LanvoDex.Graphics.Images.Metafiles.PenFlags penFlags = (LanvoDex.Graphics.Images.Metafiles.PenFlags)flagsValue;
        offset += GraphicsStateBase.ohc;
        float width = __n4a44dc15364204a80fe80e90(data, offset, floatSize);
        offset += floatSize;
        Pen pen = new Pen(Color.Empty, width);
        if ((penFlags & LanvoDex.Graphics.Images.Metafiles.PenFlags.Transform) != 0)
        {
            pen.Transform = ReadMatrix(data, ref offset, GraphicsStateBase.ohe);
        }
        if ((penFlags & LanvoDex.Graphics.Images.Metafiles.PenFlags.StartCap) != 0)
        {
            int startCap = BitConverter.ToInt32(data, offset);
            offset += GraphicsStateBase.ohc;
            pen.StartCap = (LineCap)startCap;
        }
        if ((penFlags & LanvoDex.Graphics.Images.Metafiles.PenFlags.EndCap) != 0)
        {
            int endCap = BitConverter.ToInt32(data, offset);
            offset += GraphicsStateBase.ohc;
            pen.EndCap = (LineCap)endCap;
        }
        if ((penFlags & LanvoDex.Graphics.Images.Metafiles.PenFlags.LineJoin) != 0)
        {
            int lineJoin = BitConverter.ToInt32(data, offset);
            offset += GraphicsStateBase.ohc;
            pen.LineJoin = (LineJoin)lineJoin;
        }
        if ((penFlags & LanvoDex.Graphics.Images.Metafiles.PenFlags.MiterLimit) != 0)
        {
            float miterLimit = BitConverter.ToSingle(data, offset);
            offset += GraphicsStateBase.ohe;
            pen.MiterLimit = miterLimit;
        }
        if ((penFlags & LanvoDex.Graphics.Images.Metafiles.PenFlags.DashStyle) != 0)
        {
            int dashStyle = BitConverter.ToInt32(data, offset);
            offset += GraphicsStateBase.ohc;
            pen.DashStyle = (DashStyle)dashStyle;
        }
        if ((penFlags & LanvoDex.Graphics.Images.Metafiles.PenFlags.DashCap) != 0)
        {
            DashCap dashCap = (DashCap)BitConverter.ToInt32(data, offset);
            offset += GraphicsStateBase.ohc;
            pen.DashCap = dashCap;
        }
        if ((penFlags & LanvoDex.Graphics.Images.Metafiles.PenFlags.DashOffset) != 0)
        {
            float dashOffset = BitConverter.ToSingle(data, offset);
            offset += GraphicsStateBase.ohe;
            pen.DashOffset = dashOffset;
        }
        if ((penFlags & LanvoDex.Graphics.Images.Metafiles.PenFlags.DashPattern) != 0)
        {
            pen.DashPattern = ReadFloatArray(data, ref offset, GraphicsStateBase.ohe);
        }
        if ((penFlags & LanvoDex.Graphics.Images.Metafiles.PenFlags.Alignment) != 0)
        {
            PenAlignment alignment = (PenAlignment)BitConverter.ToInt32(data, offset);
            offset += GraphicsStateBase.ohc;
            pen.Alignment = alignment;
        }
        if ((penFlags & LanvoDex.Graphics.Images.Metafiles.PenFlags.CompoundArray) != 0)
        {
            pen.CompoundArray = ReadFloatArray(data, ref offset, GraphicsStateBase.ohe);
        }
        // The custom start cap is not decoded; its size prefix is used only to step over it.
        if ((penFlags & LanvoDex.Graphics.Images.Metafiles.PenFlags.CustomStartCap) != 0)
        {
            int capSize = BitConverter.ToInt32(data, offset);
            offset += GraphicsStateBase.ohc;
            offset += capSize;
        }
        // Steps over four ohc-size fields and reads the cap type. It then advances four bytes at a
        // time until it finds a value equal to the pen's version number, and the cap path is read
        // from there.
        if ((penFlags & LanvoDex.Graphics.Images.Metafiles.PenFlags.CustomEndCap) != 0)
        {
            offset += GraphicsStateBase.ohc * 4;
            LineCap endCap = (LineCap)BitConverter.ToInt32(data, offset);
            int marker;
            do
            {
                offset += GraphicsStateBase.ohc;
                marker = BitConverter.ToInt32(data, offset);
            }
            while (marker != version);
            GraphicsPath capPath = ReadCustomLinePath(data, ref offset, (int)penFlags);
            // The cap path's points and types are copied into currentPath, which PlayDrawCurve
            // later passes to the target. Width and end cap are set again after the custom cap has
            // been read.
            currentPath = new GraphicsPath(capPath.PathPoints, capPath.PathTypes);
            pen.Width = width;
            pen.EndCap = endCap;
        }
        pen.Brush = ReadBrushObject(data, ref offset);
        return pen;
    }

    /// <summary>
    /// Layout: one skipped field, point count, another skipped field, the points (value size
    /// follows bit 0x4000 of the pen flags), then one type byte per point.
    /// </summary>
    private GraphicsPath ReadCustomLinePath(byte[] data, ref int offset, int flags)
    {
        offset += GraphicsStateBase.ohc;
        int count = BitConverter.ToInt32(data, offset);
        offset += GraphicsStateBase.ohc;
        offset += GraphicsStateBase.ohc;
        PointF[] points = ReadPoints(data, ref offset, count, GetPointSize(flags));
        byte[] types = new byte[count];
        Array.Copy((Array)data, offset, (Array)types, 0, count);
        GraphicsPath path = new GraphicsPath(points, types);
        offset += count;
        return path;
    }

    /// <summary>
    /// Skips the version field, then reads the image kind; kind 0 returns null. A raw bitmap is
    /// width, height, stride, pixel format and one skipped field, followed by the pixel rows. Any
    /// other bitmap payload, and metafile data, are decoded from the remaining bytes through
    /// Image.FromStream.
    /// </summary>
    private Image ReadImage(byte[] data, ref int offset)
    {
        if (data == null)
        {
            throw new ArgumentNullException("");
        }
        offset += GraphicsStateBase.ohc;
        int intSize = GraphicsStateBase.ohc;
        Image image = null;
        int formatValue = BitConverter.ToInt32(data, offset);
        offset += intSize;
        LanvoDex.Graphics.Images.Metafiles.ObjectImageFormat imageFormat = (LanvoDex.Graphics.Images.Metafiles.ObjectImageFormat)formatValue;
        if ((int)imageFormat == 0)
        {
            return image;
        }
        bool isRawBitmap = false;
        int length = 0;
        if (imageFormat == LanvoDex.Graphics.Images.Metafiles.ObjectImageFormat.Bitmap)
        {
            int width = BitConverter.ToInt32(data, offset);
            offset += intSize;
            int height = BitConverter.ToInt32(data, offset);
            offset += intSize;
            int stride = BitConverter.ToInt32(data, offset);
            offset += intSize;
            int pixelFormatValue = BitConverter.ToInt32(data, offset);
            PixelFormat pixelFormat = (PixelFormat)pixelFormatValue;
            offset += intSize;
            // The data counts as raw pixels only when width, height and stride are all non-zero;
            // otherwise the rest of the payload is treated as an encoded image file.
            isRawBitmap = width != 0 && height != 0 && stride != 0;
            offset += GraphicsStateBase.ohc;
            if (isRawBitmap)
            {
                // The size is computed in long so a large stride × height cannot wrap. Example:
                // stride 400 and height 100 need 40,000 bytes, which must not exceed the bytes
                // left after the offset. A negative stride or height is rejected before copying.
                long requiredLength = (long)stride * height;
                if (stride < 0 || height < 0 || requiredLength > (long)data.Length - offset)
                {
                    throw new ArgumentException("");
                }
                length = (int)requiredLength;
                byte[] pixels = new byte[length];
                Array.Copy((Array)data, offset, (Array)pixels, 0, length);
                Bitmap bitmap = new Bitmap(width, height, pixelFormat);
                BitmapData bitmapData = bitmap.LockBits(new Rectangle(0, 0, width, height), ImageLockMode.ReadWrite, pixelFormat);
                // A second bound against the locked bitmap's own stride keeps Marshal.Copy inside
                // the buffer GDI+ allocated. The bitmap is unlocked and disposed before the
                // exception.
                if (length > (long)Math.Abs(bitmapData.Stride) * height)
                {
                    bitmap.UnlockBits(bitmapData);
                    bitmap.Dispose();
                    throw new ArgumentException("");
                }
                IntPtr scan0 = bitmapData.Scan0;
                Marshal.Copy(pixels, 0, scan0, length);
                bitmap.UnlockBits(bitmapData);
                image = bitmap;
            }
            else
            {
                length = data.Length - offset;
            }
        }
        else if (imageFormat == LanvoDex.Graphics.Images.Metafiles.ObjectImageFormat.Metafile)
        {
            // A metafile payload has one skipped field and then an explicit byte length before the
            // data.
            offset += GraphicsStateBase.ohc;
            length = BitConverter.ToInt32(data, offset);
            offset += GraphicsStateBase.ohc;
        }
        if (isRawBitmap)
        {
            return image;
        }
        // The stream covers only the image bytes. Kinds other than bitmap and metafile keep a
        // length of 0.
        MemoryStream stream = new MemoryStream(data, offset, length);
        image = Image.FromStream((Stream)stream);
        return image;
    }

    /// <summary>
    /// Skips the version field, then reads point count and path flags; the flags supply both the
    /// fill mode (bit 0x2000) and the point size (bit 0x4000). A count of 0 or less yields an empty
    /// path with that fill mode.
    /// </summary>
    private GraphicsPath ReadPath(byte[] data, ref int offset)
    {
        if (data == null)
        {
            throw new ArgumentNullException("");
        }
        offset += GraphicsStateBase.ohc;
        GraphicsPath path = null;
        int count = BitConverter.ToInt32(data, offset);
        offset += GraphicsStateBase.ohc;
        int pathFlags = BitConverter.ToInt32(data, offset);
        offset += GraphicsStateBase.ohc;
        FillMode fillMode = GetFillMode(pathFlags);
        if (count > 0)
        {
            int pointSize = GetPointSize(pathFlags);
            PointF[] points = ReadPoints(data, ref offset, count, pointSize);
            byte[] types = new byte[count];
            Array.Copy((Array)data, offset, (Array)types, 0, count);
            path = new GraphicsPath(points, types);
            offset += count;
            // The type bytes are padded to a multiple of four. Example: 5 points take 5 type
            // bytes, remainder 1, so 3 padding bytes are skipped.
            int remainder = count % 4;
            if (remainder > 0)
            {
                offset += 4 - remainder;
            }
        }
        else
        {
            path = new GraphicsPath();
        }
        path.FillMode = fillMode;
        return path;
    }

    /// <summary>
    /// Skips the version field and halves the node count to get the number of combine modes.
    /// Example: a stored count of 5 gives 2 modes.
    /// </summary>
    private Region ReadRegion(byte[] data, ref int offset)
    {
        if (data == null)
        {
            throw new ArgumentNullException("");
        }
        Region region = null;
        offset += GraphicsStateBase.ohc;
        int intSize = GraphicsStateBase.ohc;
        int count = BitConverter.ToInt32(data, offset);
        offset += intSize;
        count /= 2;
        CombineMode[] modes = new CombineMode[count];
        for (int i = 0; i < count; i++)
        {
            int modeValue = BitConverter.ToInt32(data, offset);
            offset += intSize;
            // Modes are stored in reverse, so the last mode in the data combines with the first
            // node after the base region.
            modes[modes.Length - 1 - i] = (CombineMode)modeValue;
        }
        // The first node is the base region. Each later node is combined with it in turn, stopping
        // early when the payload runs out. A null node reaches CombineRegion, which throws, and
        // PlayRecord then drops the record.
        region = ReadRegionNode(data, ref offset, intSize);
        if (offset >= data.Length)
        {
            return region;
        }
        for (int i = 0; i < modes.Length; i++)
        {
            if (offset >= data.Length)
            {
                break;
            }
            CombineMode mode = modes[i];
            Region node = ReadRegionNode(data, ref offset, intSize);
            region = CombineRegion(region, node, mode);
        }
        return region;
    }

    /// <summary>
    /// Layout: version (skipped), em size, unit, style, one skipped field, name length in
    /// characters, then the UTF-16 name.
    /// </summary>
    private Font ReadFont(byte[] data, ref int offset)
    {
        if (data == null)
        {
            throw new ArgumentNullException("");
        }
        offset += GraphicsStateBase.ohc;
        int floatSize = GraphicsStateBase.ohe;
        float emSize = __n4a44dc15364204a80fe80e90(data, offset, floatSize);
        offset += floatSize;
        // The em size is divided by the target's value from ohn().uyk(), the same value
        // PlaySetPageTransform multiplies.
        emSize /= ohn().uyk();
        int unitValue = BitConverter.ToInt32(data, offset);
        offset += GraphicsStateBase.ohc;
        GraphicsUnit unit = (GraphicsUnit)unitValue;
        int styleValue = BitConverter.ToInt32(data, offset);
        offset += GraphicsStateBase.ohc;
        FontStyle style = (FontStyle)styleValue;
        offset += GraphicsStateBase.ohc;
        int nameLength = BitConverter.ToInt32(data, offset);
        offset += GraphicsStateBase.ohc;
        // The length counts characters, so it is doubled for bytes. Example: 5 characters span 10
        // bytes.
        int byteCount = nameLength << 1;
        char[] nameChars = Encoding.Unicode.GetChars(data, offset, byteCount);
        offset += byteCount;
        string familyName = new string(nameChars);
        return new Font(familyName, emSize, style, unit);
    }

    /// <summary>
    /// Fixed layout read in order: version (skipped), format flags, one skipped field, alignment,
    /// line alignment, digit substitution, language, first tab offset, hotkey prefix, 12 skipped
    /// bytes, trimming, tab-stop count and range count. The variable tab stops and character ranges
    /// follow.
    /// </summary>
    private StringFormat ReadStringFormat(byte[] data, ref int offset)
    {
        if (data == null)
        {
            throw new ArgumentNullException("");
        }
        offset += GraphicsStateBase.ohc;
        int intSize = GraphicsStateBase.ohc;
        int value = BitConverter.ToInt32(data, offset);
        offset += intSize;
        StringFormat format = new StringFormat((StringFormatFlags)value);
        offset += intSize;
        value = BitConverter.ToInt32(data, offset);
        offset += intSize;
        format.Alignment = (StringAlignment)value;
        value = BitConverter.ToInt32(data, offset);
        offset += intSize;
        format.LineAlignment = (StringAlignment)value;
        value = BitConverter.ToInt32(data, offset);
        offset += intSize;
        StringDigitSubstitute substitute = (StringDigitSubstitute)value;
        // Only the low 16 bits of the language field are kept.
        int language = BitConverter.ToInt32(data, offset) & 65535;
        offset += intSize;
        format.SetDigitSubstitution(language, substitute);
        float firstTabOffset = BitConverter.ToSingle(data, offset);
        offset += GraphicsStateBase.ohe;
        value = BitConverter.ToInt32(data, offset);
        offset += intSize;
        format.HotkeyPrefix = (HotkeyPrefix)value;
        offset += 12;
        value = BitConverter.ToInt32(data, offset);
        offset += intSize;
        format.Trimming = (StringTrimming)value;
        int tabStopCount = BitConverter.ToInt32(data, offset);
        offset += intSize;
        int rangeCount = BitConverter.ToInt32(data, offset);
        offset += intSize;
        if (tabStopCount > 0)
        {
            float[] tabStops = new float[tabStopCount];
            for (int i = 0; i < tabStopCount; i++)
            {
                tabStops[i] = BitConverter.ToSingle(data, offset);
                offset += GraphicsStateBase.ohe;
            }
            format.SetTabStops(firstTabOffset, tabStops);
        }
        if (rangeCount > 0)
        {
            CharacterRange[] ranges = new CharacterRange[rangeCount];
            for (int i = 0; i < rangeCount; i++)
            {
                int first = BitConverter.ToInt32(data, offset);
                offset += GraphicsStateBase.ohc;
                int last = BitConverter.ToInt32(data, offset);
                offset += GraphicsStateBase.ohc;
                // Ranges are stored as first and last positions and converted to a start and a
                // length. Example: first 2 and last 7 give CharacterRange(2, 5).
                ranges[i] = new CharacterRange(first, last - first);
            }
            format.SetMeasurableCharacterRanges(ranges);
        }
        return format;
    }

    /// <summary>
    /// Skips the version field and reads the brush kind. Kinds without a case return null, and the
    /// caller stores nothing.
    /// </summary>
    private Brush ReadBrushObject(byte[] data, ref int offset)
    {
        offset += GraphicsStateBase.ohc;
        LanvoDex.Graphics.Images.Metafiles.BrushType brushType = (LanvoDex.Graphics.Images.Metafiles.BrushType)BitConverter.ToInt32(data, offset);
        offset += GraphicsStateBase.ohc;
        Brush brush = null;
        switch (brushType)
        {
            case LanvoDex.Graphics.Images.Metafiles.BrushType.SolidBrush:
                Color color = ReadColor(data, ref offset);
                brush = new SolidBrush(color);
                break;
            case LanvoDex.Graphics.Images.Metafiles.BrushType.HatchBrush:
                brush = ReadHatchBrush(data, ref offset);
                break;
            case LanvoDex.Graphics.Images.Metafiles.BrushType.TextureBrush:
                brush = ReadTextureBrush(data, ref offset);
                break;
            case LanvoDex.Graphics.Images.Metafiles.BrushType.PathGradientBrush:
                brush = ReadPathGradientBrush(data, ref offset);
                break;
            case LanvoDex.Graphics.Images.Metafiles.BrushType.LienarGradientBrush:
                brush = ReadLinearGradientBrush(data, ref offset);
                break;
        }
        return brush;
    }

    /// <summary>
    /// Hatch style, then foreground and background colours, each four bytes in blue, green, red,
    /// alpha order.
    /// </summary>
    private Brush ReadHatchBrush(byte[] data, ref int offset)
    {
        if (data == null)
        {
            throw new ArgumentNullException("");
        }
        int intSize = GraphicsStateBase.ohc;
        int styleValue = BitConverter.ToInt32(data, offset);
        offset += intSize;
        HatchStyle style = (HatchStyle)styleValue;
        Color foreColor = ReadColor(data, ref offset);
        Color backColor = ReadColor(data, ref offset);
        HatchBrush brush = new HatchBrush(style, foreColor, backColor);
        return brush;
    }

    /// <summary>
    /// Layout: gradient flags, wrap mode, rectangle, four colours, then optional transform (bit 2),
    /// blend (bit 8) and colour blend (bit 4); bit 128 switches gamma correction on.
    /// </summary>
    private Brush ReadLinearGradientBrush(byte[] data, ref int offset)
    {
        if (data == null)
        {
            throw new ArgumentNullException("");
        }
        int colorCount = 4;
        LanvoDex.Graphics.Images.Metafiles.GradientBrushFlags gradientFlags = ReadGradientFlags(data, ref offset);
        WrapMode wrapMode = ReadWrapMode(data, ref offset);
        int size = GraphicsStateBase.ohe;
        RectangleF rect = ReadRectangleF(data, ref offset, size);
        Color[] colors = new Color[colorCount];
        for (int i = 0; i < colorCount; i++)
        {
            colors[i] = ReadColor(data, ref offset);
        }
        // All four colours are read to keep the offset right, but only the first two start and end
        // colours build the brush, with a fixed angle of 0.
        LinearGradientBrush brush = new LinearGradientBrush(rect, colors[0], colors[1], 0f);
        brush.Blend = new Blend();
        brush.WrapMode = wrapMode;
        if (((int)gradientFlags & 2) > 0)
        {
            brush.Transform = ReadMatrix(data, ref offset, size);
        }
        if (((int)gradientFlags & 8) > 0)
        {
            float[] positions;
            float[] factors;
            offset = ReadBlend(data, offset, GraphicsStateBase.ohe, out positions, out factors);
            Blend blend = new Blend();
            blend.Factors = factors;
            blend.Positions = positions;
            brush.Blend = blend;
        }
        // The colour blend is read only while bytes remain in the payload.
        if (((int)gradientFlags & 4) > 0 && offset < data.Length)
        {
            brush.InterpolationColors = ReadColorBlend(data, ref offset, GraphicsStateBase.ohe);
        }
        brush.GammaCorrection = ((int)gradientFlags & 128) > 0;
        return brush;
    }

    /// <summary>
    /// Layout: flags, wrap mode, centre colour, centre point, surround colour count and colours,
    /// one skipped field, then the boundary path. The optional transform, blend, colour blend and
    /// focus scales follow in that order when their flags are set.
    /// </summary>
    private Brush ReadPathGradientBrush(byte[] data, ref int offset)
    {
        if (data == null)
        {
            throw new ArgumentNullException("");
        }
        LanvoDex.Graphics.Images.Metafiles.GradientBrushFlags gradientFlags = ReadGradientFlags(data, ref offset);
        WrapMode wrapMode = ReadWrapMode(data, ref offset);
        Color centerColor = ReadColor(data, ref offset);
        PointF centerPoint = ReadPoint(data, ref offset, GraphicsStateBase.ohe);
        int surroundCount = BitConverter.ToInt32(data, offset);
        offset += GraphicsStateBase.ohc;
        Color[] surroundColors = new Color[surroundCount];
        for (int i = 0; i < surroundCount; i++)
        {
            surroundColors[i] = ReadColor(data, ref offset);
        }
        // The skipped field comes before the boundary path, and ReadPath then skips that path's
        // own leading field.
        offset += GraphicsStateBase.ohc;
        GraphicsPath boundary = ReadPath(data, ref offset);
        PathGradientBrush brush = new PathGradientBrush(boundary.PathPoints, wrapMode);
        brush.CenterColor = centerColor;
        brush.CenterPoint = centerPoint;
        brush.SurroundColors = surroundColors;
        brush.Blend = new Blend();
        if ((gradientFlags & LanvoDex.Graphics.Images.Metafiles.GradientBrushFlags.Matrix) != 0)
        {
            brush.Transform = ReadMatrix(data, ref offset, GraphicsStateBase.ohe);
        }
        if ((gradientFlags & LanvoDex.Graphics.Images.Metafiles.GradientBrushFlags.Blend) != 0)
        {
            float[] positions;
            float[] factors;
            offset = ReadBlend(data, offset, GraphicsStateBase.ohe, out positions, out factors);
            Blend blend = new Blend();
            blend.Factors = factors;
            blend.Positions = positions;
            brush.Blend = blend;
        }
        if ((gradientFlags & LanvoDex.Graphics.Images.Metafiles.GradientBrushFlags.ColorBlend) != 0)
        {
            brush.InterpolationColors = ReadColorBlend(data, ref offset, GraphicsStateBase.ohe);
        }
        if ((gradientFlags & LanvoDex.Graphics.Images.Metafiles.GradientBrushFlags.FocusScales) != 0)
        {
            offset += GraphicsStateBase.ohc;
            brush.FocusScales = ReadPoint(data, ref offset, GraphicsStateBase.ohe);
        }
        return brush;
    }

    /// <summary>
    /// Layout: brush flags (bit 2 means a transform follows), wrap mode, the optional transform,
    /// then the image.
    /// </summary>
    private Brush ReadTextureBrush(byte[] data, ref int offset)
    {
        int brushFlags = BitConverter.ToInt32(data, offset);
        offset += GraphicsStateBase.ohc;
        bool hasTransform = (brushFlags & 2) != 0;
        WrapMode wrapMode = ReadWrapMode(data, ref offset);
        Matrix transform = null;
        if (hasTransform)
        {
            transform = ReadMatrix(data, ref offset, GraphicsStateBase.ohe);
        }
        Image image = ReadImage(data, ref offset);
        TextureBrush brush = new TextureBrush(image, wrapMode);
        if (hasTransform)
        {
            brush.Transform = transform;
        }
        return brush;
    }

    /// <summary>
    /// Flag bit 0x4000 selects ohd-size coordinates; without it coordinates are ohe-size.
    /// </summary>
    private int GetPointSize(int flags)
    {
        if ((flags & 16384) != 0)
        {
            return GraphicsStateBase.ohd;
        }
        return GraphicsStateBase.ohe;
    }

    private WrapMode ReadWrapMode(byte[] data, ref int offset)
    {
        int value = BitConverter.ToInt32(data, offset);
        offset += GraphicsStateBase.ohc;
        return (WrapMode)value;
    }

    private LanvoDex.Graphics.Images.Metafiles.GradientBrushFlags ReadGradientFlags(byte[] data, ref int offset)
    {
        int value = BitConverter.ToInt32(data, offset);
        offset += GraphicsStateBase.ohc;
        return (LanvoDex.Graphics.Images.Metafiles.GradientBrushFlags)value;
    }

    /// <summary>
    /// Returns the new offset instead of updating a reference. All positions are stored first, then
    /// all factors.
    /// </summary>
    private int ReadBlend(byte[] data, int offset, int size, out float[] positions, out float[] factors)
    {
        int position = offset;
        int count = BitConverter.ToInt32(data, position);
        position += GraphicsStateBase.ohc;
        positions = new float[count];
        factors = new float[count];
        for (int i = 0; i < count; i++)
        {
            positions[i] = __n4a44dc15364204a80fe80e90(data, position, GraphicsStateBase.ohe);
            position += GraphicsStateBase.ohe;
        }
        for (int i = 0; i < count; i++)
        {
            factors[i] = __n4a44dc15364204a80fe80e90(data, position, GraphicsStateBase.ohe);
            position += GraphicsStateBase.ohe;
        }
        // Sorts positions ascending and reorders factors with them. Example: positions [1, 0] with
        // factors [0.2, 0.8] become [0, 1] and [0.8, 0.2].
        Array.Sort<float, float>(positions, factors);
        return position;
    }

    /// <summary>
    /// A count, that many positions of the given size, then that many colours. Positions are sorted
    /// ascending with their colours kept paired.
    /// </summary>
    private ColorBlend ReadColorBlend(byte[] data, ref int offset, int size)
    {
        int count = BitConverter.ToInt32(data, offset);
        offset += GraphicsStateBase.ohc;
        float[] positions = new float[count];
        for (int i = 0; i < count; i++)
        {
            float position = __n4a44dc15364204a80fe80e90(data, offset, size);
            offset += size;
            positions[i] = position;
        }
        Color[] colors = new Color[count];
        for (int i = 0; i < count; i++)
        {
            colors[i] = ReadColor(data, ref offset);
        }
        ColorBlend blend = new ColorBlend(count);
        Array.Sort<float, Color>(positions, colors);
        blend.Positions = positions;
        blend.Colors = colors;
        return blend;
    }

    /// <summary>
    /// A count of 0 returns an empty array. A negative count makes the array allocation throw, and
    /// PlayRecord's catch drops the record.
    /// </summary>
    private PointF[] ReadPoints(byte[] data, ref int offset, int count, int size)
    {
        PointF[] points = new PointF[count];
        for (int i = 0; i < count; i++)
        {
            points[i] = ReadPoint(data, ref offset, size);
        }
        return points;
    }

    /// <summary>
    /// Reads x then y, each of the given size, advancing the offset by twice that size.
    /// </summary>
    private PointF ReadPoint(byte[] data, ref int offset, int size)
    {
        float x = __n4a44dc15364204a80fe80e90(data, offset, size);
        offset += size;
        float y = __n4a44dc15364204a80fe80e90(data, offset, size);
        offset += size;
        return new PointF(x, y);
    }

    /// <summary>
    /// Reads x, y, width and height in that order, each of the given size.
    /// </summary>
    private RectangleF ReadRectangleF(byte[] data, ref int offset, int size)
    {
        if (data == null)
        {
            throw new ArgumentNullException("");
        }
        float x = __n4a44dc15364204a80fe80e90(data, offset, size);
        offset += size;
        float y = __n4a44dc15364204a80fe80e90(data, offset, size);
        offset += size;
        float width = __n4a44dc15364204a80fe80e90(data, offset, size);
        offset += size;
        float height = __n4a44dc15364204a80fe80e90(data, offset, size);
        offset += size;
        return new RectangleF(x, y, width, height);
    }

    /// <summary>
    /// Leaves the offset where it is despite taking it by reference, so callers that need to move
    /// past the value must add the size themselves.
    /// </summary>
    private int PeekInt32(byte[] data, ref int offset)
    {
        return BitConverter.ToInt32(data, offset);
    }

    /// <summary>
    /// Byte order in the data is blue, green, red, alpha. Example: bytes 10 20 30 FF (hex) become
    /// ARGB(255, 0x30, 0x20, 0x10).
    /// </summary>
    private Color ReadColor(byte[] data, ref int offset)
    {
        if (data == null)
        {
            throw new ArgumentNullException("");
        }
        byte blue = data[offset];
        offset += 1;
        byte green = data[offset];
        offset += 1;
        byte red = data[offset];
        offset += 1;
        byte alpha = data[offset];
        offset += 1;
        return Color.FromArgb((int)alpha, (int)red, (int)green, (int)blue);
    }

    /// <summary>
    /// Six values in the order System.Drawing.Drawing2D.Matrix takes them: m11, m12, m21, m22, dx,
    /// dy.
    /// </summary>
    private Matrix ReadMatrix(byte[] data, ref int offset, int size)
    {
        if (data == null)
        {
            throw new ArgumentNullException("");
        }
        float[] elements = new float[6];
        for (int i = 0; i < elements.Length; i++)
        {
            float element = __n4a44dc15364204a80fe80e90(data, offset, size);
            offset += size;
            elements[i] = element;
        }
        return new Matrix(elements[0], elements[1], elements[2], elements[3], elements[4], elements[5]);
    }

    /// <summary>
    /// The combine mode is bits 8–15 of the flags. Example: flags 0x0103 give mode 1,
    /// CombineMode.Intersect, with object id 3.
    /// </summary>
    private CombineMode GetCombineMode(int flags)
    {
        int value = flags >> 8 & 255;
        return (CombineMode)value;
    }

    /// <summary>
    /// Flag bit 0x2000 appends the matrix; otherwise it is prepended.
    /// </summary>
    private MatrixOrder GetMatrixOrder(int flags)
    {
        if ((flags & 8192) != 0)
        {
            return MatrixOrder.Append;
        }
        return MatrixOrder.Prepend;
    }

    /// <summary>
    /// A 32-bit count followed by that many values of the given size.
    /// </summary>
    private float[] ReadFloatArray(byte[] data, ref int offset, int size)
    {
        if (data == null)
        {
            throw new ArgumentNullException("");
        }
        int count = BitConverter.ToInt32(data, offset);
        offset += GraphicsStateBase.ohc;
        float[] values = new float[count];
        for (int i = 0; i < count; i++)
        {
            float value = __n4a44dc15364204a80fe80e90(data, offset, size);
            offset += size;
            values[i] = value;
        }
        return values;
    }

    /// <summary>
    /// Skips one leading field and reads a full path; ReadPath skips its own leading field as well.
    /// </summary>
    private GraphicsPath ReadPathNode(byte[] data, ref int offset, int size)
    {
        if (data == null)
        {
            throw new ArgumentNullException("");
        }
        offset += GraphicsStateBase.ohc;
        GraphicsPath path = ReadPath(data, ref offset);
        return path;
    }

    /// <summary>
    /// Builds one region node from its kind: a rectangle, a path, an empty region or an infinite
    /// region. Any other kind returns null.
    /// </summary>
    private Region ReadRegionNode(byte[] data, ref int offset, int size)
    {
        if (data == null)
        {
            throw new ArgumentNullException("");
        }
        Region region = null;
        int stateValue = BitConverter.ToInt32(data, offset);
        offset += GraphicsStateBase.ohc;
        LanvoDex.Graphics.Images.Metafiles.ObjectRegionInitState state = (LanvoDex.Graphics.Images.Metafiles.ObjectRegionInitState)stateValue;
        switch (state)
        {
            case LanvoDex.Graphics.Images.Metafiles.ObjectRegionInitState.Rectangle:
                RectangleF rect = ReadRectangleF(data, ref offset, size);
                region = new Region(rect);
                break;
            case LanvoDex.Graphics.Images.Metafiles.ObjectRegionInitState.GraphpicsPath:
                GraphicsPath path = ReadPathNode(data, ref offset, size);
                if (path != null)
                {
                    region = new Region(path);
                }
                break;
            case LanvoDex.Graphics.Images.Metafiles.ObjectRegionInitState.Empty:
                region = new Region(RectangleF.Empty);
                region.MakeEmpty();
                break;
            case LanvoDex.Graphics.Images.Metafiles.ObjectRegionInitState.Infinity:
                region = new Region();
                region.MakeInfinite();
                break;
        }
        return region;
    }

    /// <summary>
    /// Replace returns a clone of the other region. Every other listed mode changes target in place
    /// and returns it, and a mode not listed returns target unchanged.
    /// </summary>
    private Region CombineRegion(Region target, Region other, CombineMode mode)
    {
        if (target == null)
        {
            throw new ArgumentNullException("");
        }
        if (other == null)
        {
            throw new ArgumentNullException("");
        }
        switch (mode)
        {
            case CombineMode.Replace:
                target = other.Clone();
                break;
            case CombineMode.Intersect:
                target.Intersect(other);
                break;
            case CombineMode.Union:
                target.Union(other);
                break;
            case CombineMode.Xor:
                target.Xor(other);
                break;
            case CombineMode.Exclude:
                target.Exclude(other);
                break;
            case CombineMode.Complement:
                target.Complement(other);
                break;
        }
        return target;
    }

    /// <summary>
    /// The object id is the low 8 bits. Example: flags 0x8203 give id 3, and because bit 0x8000 is
    /// set, IsColorBrush also returns true for them.
    /// </summary>
    private int GetObjectId(int flags)
    {
        return flags & 255;
    }

    /// <summary>
    /// Flag bit 0x8000 means the brush field holds an inline colour rather than a cache id.
    /// </summary>
    private bool IsColorBrush(int flags)
    {
        return (flags & 32768) > 0;
    }

    /// <summary>
    /// Flag bit 0x2000 selects winding fill; otherwise the fill is alternate.
    /// </summary>
    private FillMode GetFillMode(int flags)
    {
        if ((flags & 8192) != 0)
        {
            return FillMode.Winding;
        }
        return FillMode.Alternate;
    }

    /// <summary>
    /// Reads the four-byte brush field either as an inline colour, creating a new SolidBrush, or as
    /// a cache id resolved through tbz. Callers of this overload do not dispose the result.
    /// </summary>
    private Brush ReadBrush(byte[] data, ref int offset, int flags)
    {
        Brush brush;
        if (IsColorBrush(flags))
        {
            Color color = ReadColor(data, ref offset);
            brush = new SolidBrush(color);
        }
        else
        {
            int brushId = BitConverter.ToInt32(data, offset);
            offset += GraphicsStateBase.ohc;
            brush = GetObjectCache().tbz(brushId);
        }
        return brush;
    }

    /// <summary>
    /// Same as the overload above, but also reports ownership. Only an inline-colour brush is
    /// marked owned, so callers dispose that one and leave cached brushes alone.
    /// </summary>
    private Brush ReadBrush(byte[] data, ref int offset, int flags, out bool isOwned)
    {
        Brush brush;
        if (IsColorBrush(flags))
        {
            Color color = ReadColor(data, ref offset);
            brush = new SolidBrush(color);
            isOwned = true;
        }
        else
        {
            int brushId = BitConverter.ToInt32(data, offset);
            offset += GraphicsStateBase.ohc;
            brush = GetObjectCache().tbz(brushId);
            isOwned = false;
        }
        return brush;
    }

    /// <summary>
    /// Four 32-bit integers: x, y, width, height.
    /// </summary>
    private Rectangle ReadRectangle(byte[] data, ref int offset)
    {
        int size = GraphicsStateBase.ohc;
        int x = BitConverter.ToInt32(data, offset);
        offset += size;
        int y = BitConverter.ToInt32(data, offset);
        offset += size;
        int width = BitConverter.ToInt32(data, offset);
        offset += size;
        int height = BitConverter.ToInt32(data, offset);
        offset += size;
        return new Rectangle(x, y, width, height);
    }

    /// <summary>
    /// A GetDC record in a metafile that is not EmfPlusDual sets skipRecords. While it is set,
    /// records with type values 1–122 are also forwarded to the five-argument override, and the
    /// first record outside that range clears the flag. When the flag is clear, nothing is done
    /// here.
    /// </summary>
    private void PlayEmbeddedRecord(EmfPlusRecordType recordType, int flags, int dataSize, IntPtr data, PlayRecordCallback callbackData)
    {
        if (recordType == EmfPlusRecordType.GetDC && __n6b51d431df5d7f141cbececc() != MetafileType.EmfPlusDual)
        {
            skipRecords = true;
            return;
        }
        if (!skipRecords)
        {
            return;
        }
        bool isEmfRecord = (int)recordType >= 1 && (int)recordType <= 122;
        if (isEmfRecord)
        {
            __n6b51d431df5d7f141cbececc(recordType, flags, dataSize, data, callbackData);
        }
        else
        {
            skipRecords = false;
        }
    }

    /// <summary>
    /// Rejects a rectangle only when one of its four components is NaN; infinite values pass.
    /// </summary>
    private bool IsValidRectangle(RectangleF rect)
    {
        if (float.IsNaN(rect.X) || float.IsNaN(rect.Y) || float.IsNaN(rect.Width))
        {
            return false;
        }
        return !float.IsNaN(rect.Height);
    }

    /// <summary>
    /// Encodes the image at quality 100 with the first installed encoder whose MIME type equals the
    /// compared string. If no encoder matches, the stream is returned empty. Any exception leaves
    /// stream set to null.
    /// </summary>
    private void SaveImage(Image image, out MemoryStream stream)
    {
        try
        {
            System.Drawing.Imaging.Encoder quality = System.Drawing.Imaging.Encoder.Quality;
            int qualityValue = 100;
            EncoderParameter parameter = new EncoderParameter(quality, (long)qualityValue);
            EncoderParameters parameters = new EncoderParameters(1);
            parameters.Param[0] = parameter;
            ImageCodecInfo[] encoders = ImageCodecInfo.GetImageEncoders();
            ImageCodecInfo encoder = null;
            stream = new MemoryStream();
            for (int i = 0; i < encoders.Length; i++)
            {
                if (encoders[i].MimeType == "")
                {
                    encoder = encoders[i];
                    break;
                }
            }
            if (encoder != null)
            {
                image.Save((Stream)stream, encoder, parameters);
            }
        }
        catch (Exception)
        {
            stream = null;
        }
    }

    /// <summary>
    /// Returns null for a null image, a non-Bitmap image, one whose raw format is already PNG, or
    /// when no installed encoder's MIME type equals the compared string. Otherwise it returns the
    /// image saved at quality 100, or null if saving throws. The caller disposes the stream, while
    /// the encoder parameter is disposed here in every case that reaches the save.
    /// </summary>
    private MemoryStream ToPngStream(Image image)
    {
        if (image == null || !(image is Bitmap) || image.RawFormat.Equals((object)ImageFormat.Png))
        {
            return null;
        }
        MemoryStream stream = new MemoryStream();
        EncoderParameter parameter = new EncoderParameter(System.Drawing.Imaging.Encoder.Quality, (byte)100);
        EncoderParameters parameters = new EncoderParameters(1);
        parameters.Param[0] = parameter;
        ImageCodecInfo[] encoders = ImageCodecInfo.GetImageEncoders();
        ImageCodecInfo encoder = null;
        for (int i = 0; i < encoders.Length; i++)
        {
            if (encoders[i].MimeType == "")
            {
                encoder = encoders[i];
                break;
            }
        }
        if (encoder == null)
        {
            stream.Dispose();
            return null;
        }
        try
        {
            try
            {
                image.Save((Stream)stream, encoder, parameters);
            }
            catch
            {
                stream.Dispose();
                stream = null;
            }
        }
        finally
        {
            parameter.Dispose();
        }
        return stream;
    }

    /// <summary>
    /// True when any character lies in 2304–2431 (U+0900–U+097F, the Unicode Devanagari block).
    /// PlayDrawString uses this to draw such text as a filled path.
    /// </summary>
    private bool ContainsDevanagari(string text)
    {
        for (int i = 0; i < text.Length; i++)
        {
            char c = text[i];
            if (c >= 2304 && c <= 2431)
            {
                return true;
            }
        }
        return false;
    }
}

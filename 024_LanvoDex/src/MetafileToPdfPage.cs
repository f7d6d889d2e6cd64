/*
 * Turns the EMF+ records of an enumerated GDI+ metafile into drawing calls on jnx().
 * EnumerateRecord copies each record's unmanaged payload into a managed array, may replay plain
 * EMF records through ForwardGdiRecord, and then dispatches on the record type. Object records
 * decode pens, brushes, paths, regions, images, fonts and string formats and store them in the
 * object table under the id held in the low byte of the flags. Later drawing records look those
 * objects up by the same id, so an Object record must arrive before the records that use it. Save
 * and container records likewise store state under a stack index that Restore and EndContainer
 * look up. Every decoder shares a ref int cursor that each read moves forward, and EnsureAvailable
 * checks counts before arrays are allocated.
 */
using System;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Drawing.Imaging;
using System.Drawing.Text;
using System.IO;
using System.Runtime.InteropServices;
using System.Text;
using LanvoDex.Actions;
using LanvoDex.Graphics;
using LanvoDex.Graphics.Images.Metafiles;

internal partial class MetafileToPdfPage : ImageSliceDrawer
{
    /// <summary>
    /// Returns the value stored by the size-based constructor. The context-based constructor never
    /// assigns metafileType.
    /// </summary>
    public override MetafileType GetMetafileType()
    {
        return metafileType;
    }

    /// <summary>
    /// One table is shared by every handler. ProcessObject fills it by object id, Save and the
    /// container records fill it by stack index, and the drawing, clip and restore handlers read
    /// from it.
    /// </summary>
    private ObjectTable Objects
    {
        get { return objectTable; }
    }

    /// <summary>
    /// Each page dimension gets its own PdfUnitConvertor. drawingEnabled starts true; FillRects
    /// later clears it the first time it drops a record.
    /// </summary>
    public MetafileToPdfPage(MetafileType type, SizeF size) : base(size)
    {
        objectTable = new ObjectTable();
        drawingEnabled = true;
        metafileType = type;
        widthConvertor = new PdfUnitConvertor(size.Width);
        heightConvertor = new PdfUnitConvertor(size.Height);
    }

    /// <summary>
    /// Same setup as the size-based constructor, except that the base is built from an existing
    /// context and metafileType is left at its default.
    /// </summary>
    public MetafileToPdfPage(PdfGraphicsContext context, SizeF size) : base(context)
    {
        objectTable = new ObjectTable();
        drawingEnabled = true;
        widthConvertor = new PdfUnitConvertor(size.Width);
        heightConvertor = new PdfUnitConvertor(size.Height);
    }

    /// <summary>
    /// Hands the base class the callback that GDI+ calls once for each metafile record, so
    /// EnumerateRecord sees every record in file order.
    /// </summary>
    protected override Graphics.EnumerateMetafileProc __n5feceb66ffc86f38d952786c()
    {
        return new Graphics.EnumerateMetafileProc(EnumerateRecord);
    }

    /// <summary>
    /// Always returns true, so enumeration continues after any record. Handler exceptions,
    /// including the one raised when PlayRecord fails, are swallowed by the empty catch, so a
    /// malformed record is skipped rather than aborting the page. The buffer copy and
    /// ForwardGdiRecord run outside the try, so their exceptions do propagate.
    /// </summary>
    private bool EnumerateRecord(EmfPlusRecordType recordType, int flags, int dataSize, IntPtr data, PlayRecordCallback callbackData)
    {
        // The array is allocated at dataSize even when data is IntPtr.Zero, in which case it stays
        // all zero bytes. Handlers called from here therefore never see a null buffer, and their
        // null checks only matter for other callers.
        byte[] buffer = new byte[dataSize];
        if (data != IntPtr.Zero)
        {
            Marshal.Copy(data, buffer, 0, dataSize);
        }
        // Runs before the dispatch for every record, so plain EMF records inside a GetDC section
        // are replayed in order before any EMF+ handling of the same record.
        ForwardGdiRecord(recordType, flags, dataSize, data, callbackData);
        try
        {
            // The EMF header and EMF end-of-file are tested before the EMF+ switch. Both
            // end-of-file kinds end up in OnEndOfFile.
            if (recordType == EmfPlusRecordType.EmfHeader)
            {
                ProcessEmfHeader(buffer);
            }
            else if (recordType == EmfPlusRecordType.EmfEof)
            {
                OnEndOfFile();
            }
            else
            {
                switch (recordType)
                {
                    case EmfPlusRecordType.Header:
                        ProcessHeader(buffer, flags);
                        break;
                    case EmfPlusRecordType.EndOfFile:
                        OnEndOfFile();
                        break;
                    case EmfPlusRecordType.Object:
                        ProcessObject(buffer, flags);
                        break;
                    case EmfPlusRecordType.Clear:
                        Clear(buffer);
                        break;
                    case EmfPlusRecordType.FillRects:
                        FillRects(buffer, flags);
                        break;
                    case EmfPlusRecordType.DrawRects:
                        DrawRects(buffer, flags);
                        break;
                    case EmfPlusRecordType.FillPolygon:
                        FillPolygon(buffer, flags);
                        break;
                    case EmfPlusRecordType.DrawLines:
                        DrawLines(buffer, flags);
                        break;
                    case EmfPlusRecordType.FillEllipse:
                        FillEllipse(buffer, flags);
                        break;
                    case EmfPlusRecordType.DrawEllipse:
                        DrawEllipse(buffer, flags);
                        break;
                    case EmfPlusRecordType.FillPie:
                        FillPie(buffer, flags);
                        break;
                    case EmfPlusRecordType.DrawPie:
                        DrawPie(buffer, flags);
                        break;
                    case EmfPlusRecordType.DrawArc:
                        DrawArc(buffer, flags);
                        break;
                    case EmfPlusRecordType.FillRegion:
                        FillRegion(buffer, flags);
                        break;
                    case EmfPlusRecordType.FillPath:
                        FillPath(buffer, flags);
                        break;
                    case EmfPlusRecordType.DrawPath:
                        DrawPath(buffer, flags);
                        break;
                    case EmfPlusRecordType.FillClosedCurve:
                        FillClosedCurve(buffer, flags);
                        break;
                    case EmfPlusRecordType.DrawClosedCurve:
                        DrawClosedCurve(buffer, flags);
                        break;
                    case EmfPlusRecordType.DrawCurve:
                        DrawCurve(buffer, flags);
                        break;
                    case EmfPlusRecordType.DrawBeziers:
                        DrawBeziers(buffer, flags);
                        break;
                    case EmfPlusRecordType.DrawImage:
                        DrawImage(buffer, flags);
                        break;
                    case EmfPlusRecordType.DrawImagePoints:
                        DrawImagePoints(buffer, flags);
                        break;
                    case EmfPlusRecordType.DrawString:
                        DrawString(buffer, flags);
                        break;
                    case EmfPlusRecordType.SetRenderingOrigin:
                        SetRenderingOrigin(buffer);
                        break;
                    case EmfPlusRecordType.SetAntiAliasMode:
                        SetAntiAliasMode(buffer, flags);
                        break;
                    case EmfPlusRecordType.SetTextRenderingHint:
                        SetTextRenderingHint(flags);
                        break;
                    case EmfPlusRecordType.SetTextContrast:
                        SetTextContrast(flags);
                        break;
                    case EmfPlusRecordType.SetInterpolationMode:
                        SetInterpolationMode(buffer, flags);
                        break;
                    case EmfPlusRecordType.SetPixelOffsetMode:
                        SetPixelOffsetMode(buffer, flags);
                        break;
                    case EmfPlusRecordType.SetCompositingMode:
                        SetCompositingMode(buffer, flags);
                        break;
                    case EmfPlusRecordType.SetCompositingQuality:
                        SetCompositingQuality(buffer, flags);
                        break;
                    case EmfPlusRecordType.Save:
                        Save(buffer);
                        break;
                    case EmfPlusRecordType.Restore:
                        Restore(buffer);
                        break;
                    case EmfPlusRecordType.BeginContainer:
                        BeginContainer(buffer, flags);
                        break;
                    case EmfPlusRecordType.BeginContainerNoParams:
                        BeginContainerNoParams(buffer);
                        break;
                    case EmfPlusRecordType.EndContainer:
                        EndContainer(buffer);
                        break;
                    case EmfPlusRecordType.SetWorldTransform:
                        SetWorldTransform(buffer);
                        break;
                    case EmfPlusRecordType.ResetWorldTransform:
                        ResetWorldTransform(buffer);
                        break;
                    case EmfPlusRecordType.MultiplyWorldTransform:
                        MultiplyWorldTransform(buffer, flags);
                        break;
                    case EmfPlusRecordType.TranslateWorldTransform:
                        TranslateWorldTransform(buffer, flags);
                        break;
                    case EmfPlusRecordType.ScaleWorldTransform:
                        ScaleWorldTransform(buffer, flags);
                        break;
                    case EmfPlusRecordType.RotateWorldTransform:
                        RotateWorldTransform(buffer, flags);
                        break;
                    case EmfPlusRecordType.SetPageTransform:
                        // When jnx().oeq() reports true the record is ignored. Otherwise
                        // jnx().oee(true) is called before the transform is applied.
                        if (!jnx().oeq())
                        {
                            jnx().oee(true);
                            SetPageTransform(buffer, flags);
                        }
                        break;
                    case EmfPlusRecordType.ResetClip:
                        ResetClip(buffer);
                        break;
                    case EmfPlusRecordType.SetClipRect:
                        SetClipRect(buffer, flags);
                        break;
                    case EmfPlusRecordType.SetClipPath:
                        SetClipPath(buffer, flags);
                        break;
                    case EmfPlusRecordType.SetClipRegion:
                        SetClipRegion(buffer, flags);
                        break;
                    case EmfPlusRecordType.OffsetClip:
                        OffsetClip(buffer);
                        break;
                    case EmfPlusRecordType.DrawDriverString:
                        DrawDriverString(buffer, flags);
                        break;
                    case EmfPlusRecordType.Comment:
                    case EmfPlusRecordType.GetDC:
                    case EmfPlusRecordType.MultiFormatStart:
                    case EmfPlusRecordType.MultiFormatSection:
                    case EmfPlusRecordType.MultiFormatEnd:
                    // Comment, GetDC, the multi-format records and any unhandled type are played
                    // back unchanged through PlayRecord. A false result raises an exception that
                    // the catch below swallows, so the record is simply dropped.
                    default:
                        if (!PlayRecord(recordType, flags, dataSize, data, callbackData))
                        {
                            throw new Exception(PdfNamedAction.b(string.Empty, 10));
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
    /// The payload and flags are not read. The unit from jof() is applied unless it is Display, and
    /// the scale from jod() is applied unless it is exactly 1.
    /// </summary>
    private void ProcessHeader(byte[] data, int flags)
    {
        if (jof() != GraphicsUnit.Display)
        {
            jnx().oee(jof());
        }
        if (jod() != 1f)
        {
            jnx().oea(jod());
        }
    }

    /// <summary>
    /// Reads the integer bounds at the start of the EMF header and fits them to the page. For
    /// example, bounds (10,20,199,99) are widened to 200×100 and moved to the origin. With a 100×50
    /// page, scaleX is 100/200 = 0.5, scaleY is 50/100 = 0.5 and the translation is (−8,−18). The
    /// transform is applied only when neither origin coordinate is negative.
    /// </summary>
    private void ProcessEmfHeader(byte[] data)
    {
        if (data == null)
        {
            throw new ArgumentNullException(PdfNamedAction.b(string.Empty, 11));
        }
        int offset = 0;
        Rectangle bounds = ReadRectangle(data, ref offset);
        PointF origin = bounds.Location;
        // A non-zero origin adds one unit to each dimension and moves the rectangle to (0,0). The
        // original origin is kept in origin for the translation below.
        if (origin != PointF.Empty)
        {
            bounds.Width += 1;
            bounds.Height += 1;
            bounds.Location = Point.Empty;
        }
        // jnx().oer() decides whether the page takes the metafile's own bounds size or the size
        // reported by jnx().oei().
        SizeF pageSize = jnx().oer() ? (SizeF)bounds.Size : jnx().oei().Size;
        float scaleX = pageSize.Width == bounds.Width ? 1f : pageSize.Width / bounds.Width;
        float scaleY = pageSize.Height + origin.Y == bounds.Height ? 1f : pageSize.Height / bounds.Height;
        PointF translation = PointF.Empty;
        if (origin != PointF.Empty)
        {
            if (origin.X < 0f)
            {
                scaleX = pageSize.Width + origin.X == bounds.Width ? 1f : (pageSize.Width + origin.X) / bounds.Width;
            }
            if (origin.Y < 0f)
            {
                scaleY = pageSize.Width + origin.Y == bounds.Height ? 1f : (pageSize.Height + origin.Y) / bounds.Height;
            }
            // The translation moves the origin to (2,2) rather than to (0,0).
            translation = new PointF(-origin.X + 2f, -origin.Y + 2f);
        }
        if (origin.X >= 0f && origin.Y >= 0f)
        {
            jnx().oea(translation, new SizeF(scaleX, scaleY));
        }
        // Runs whether or not a transform was applied, so jnx().ofc() is called once for each EMF
        // header.
        OnHeaderProcessed();
    }

    private void OnHeaderProcessed()
    {
        jnx().ofc();
    }

    private void OnEndOfFile()
    {
        jnx().ofd();
    }

    /// <summary>
    /// Skipped entirely when jnx().oer() is true. EndContainer is skipped under the same test, so
    /// begin and end stay paired. The payload holds the destination rectangle, then the source
    /// rectangle, both at float size, then the stack index. The whole flags value is cast to the
    /// unit.
    /// </summary>
    private void BeginContainer(byte[] data, int flags)
    {
        if (jnx().oer())
        {
            return;
        }
        if (data == null)
        {
            throw new ArgumentNullException(PdfNamedAction.b(string.Empty, 1));
        }
        int offset = 0;
        int size = ByteSizes.jno;
        RectangleF destination = ReadRectangleF(data, ref offset, size);
        RectangleF source = ReadRectangleF(data, ref offset, size);
        GraphicsUnit unit = (GraphicsUnit)flags;
        GraphicsContainer container = jnx().oea(destination, source, unit);
        // PeekInt32 does not move the cursor. Nothing is read after the index, so that is harmless
        // here.
        int stackIndex = PeekInt32(data, ref offset);
        Objects.mrg(stackIndex, (object)container);
    }

    /// <summary>
    /// Unlike BeginContainer, this is not gated by jnx().oer(). The stack index is the first field
    /// of the payload.
    /// </summary>
    private void BeginContainerNoParams(byte[] data)
    {
        if (data == null)
        {
            throw new ArgumentNullException(PdfNamedAction.b(string.Empty, 18));
        }
        GraphicsContainer container = jnx().oex();
        int offset = 0;
        int stackIndex = PeekInt32(data, ref offset);
        Objects.mrg(stackIndex, (object)container);
    }

    /// <summary>
    /// The clear colour is the first four payload bytes, decoded in blue, green, red, alpha order
    /// by ReadColor.
    /// </summary>
    private void Clear(byte[] data)
    {
        if (data == null)
        {
            throw new ArgumentNullException(PdfNamedAction.b(string.Empty, 6));
        }
        int offset = 0;
        Color color = ReadColor(data, ref offset);
        jnx().oea(color);
    }

    /// <summary>
    /// The pen id is the low byte of the flags. A missing entry, or one that is not a Pen, drops
    /// the record silently. The two angles are always read at float size, while the rectangle uses
    /// the size that GetCoordinateSize picks from the flags.
    /// </summary>
    private void DrawArc(byte[] data, int flags)
    {
        if (data == null)
        {
            throw new ArgumentNullException(PdfNamedAction.b(string.Empty, 13));
        }
        Pen pen = Objects.mri(GetObjectId(flags)) as Pen;
        if (pen == null)
        {
            return;
        }
        int size = ByteSizes.jno;
        int offset = 0;
        float startAngle = jny(data, offset, size);
        offset += size;
        float sweepAngle = jny(data, offset, size);
        offset += size;
        size = GetCoordinateSize(flags);
        RectangleF rect = ReadRectangleF(data, ref offset, size);
        jnx().oee(pen, rect, startAngle, sweepAngle);
    }

    /// <summary>
    /// The payload is a point count followed by that many points. ReadPoints checks the count
    /// against the remaining bytes before it allocates.
    /// </summary>
    private void DrawBeziers(byte[] data, int flags)
    {
        if (data == null)
        {
            throw new ArgumentNullException(PdfNamedAction.b(string.Empty, 12));
        }
        Pen pen = Objects.mri(GetObjectId(flags)) as Pen;
        if (pen == null)
        {
            return;
        }
        int offset = 0;
        int size = ByteSizes.jnm;
        int count = BitConverter.ToInt32(data, offset);
        offset += size;
        size = GetCoordinateSize(flags);
        PointF[] points = ReadPoints(data, ref offset, count, size);
        jnx().oeg(pen, points);
    }

    /// <summary>
    /// The payload is tension, point count, then the points. The fill mode is fixed to Winding,
    /// whatever the flags say. This handler has no null or pen check, so whatever the table returns
    /// is passed on.
    /// </summary>
    private void DrawClosedCurve(byte[] data, int flags)
    {
        Pen pen = Objects.mri(GetObjectId(flags)) as Pen;
        int offset = 0;
        float tension = jny(data, offset, ByteSizes.jnm);
        offset += ByteSizes.jnm;
        int count = BitConverter.ToInt32(data, offset);
        offset += ByteSizes.jnm;
        PointF[] points = ReadPoints(data, ref offset, count, GetCoordinateSize(flags));
        PdfFillMode fillMode = PdfFillMode.Winding;
        jnx().oea(pen, points, tension, fillMode);
    }

    /// <summary>
    /// After the tension and the curve offset, one further field is skipped before the point count.
    /// The curve offset is truncated to an int. currentPath is the custom end-cap path left by the
    /// most recent ReadPen, which is not necessarily the pen used by this record.
    /// </summary>
    private void DrawCurve(byte[] data, int flags)
    {
        if (data == null)
        {
            throw new ArgumentNullException(PdfNamedAction.b(string.Empty, 15));
        }
        Pen pen = Objects.mri(GetObjectId(flags)) as Pen;
        int offset = 0;
        float tension = jny(data, offset, ByteSizes.jnm);
        offset += ByteSizes.jnm;
        float curveOffset = jny(data, offset, ByteSizes.jnm);
        offset += ByteSizes.jnm;
        offset += ByteSizes.jnm;
        int count = BitConverter.ToInt32(data, offset);
        offset += ByteSizes.jnm;
        PointF[] points = ReadPoints(data, ref offset, count, GetCoordinateSize(flags));
        PointF[] pathPoints = null;
        if (currentPath != null)
        {
            pathPoints = currentPath.PathPoints;
        }
        jnx().oea(pen, points, pathPoints, (int)curveOffset, 1, tension);
    }

    /// <summary>
    /// Drops the record when the pen id does not resolve to a Pen. Otherwise the bounding rectangle
    /// is read at the flag-selected coordinate size.
    /// </summary>
    private void DrawEllipse(byte[] data, int flags)
    {
        if (data == null)
        {
            throw new ArgumentNullException(PdfNamedAction.b(string.Empty, 19));
        }
        Pen pen = Objects.mri(GetObjectId(flags)) as Pen;
        if (pen == null)
        {
            return;
        }
        int offset = 0;
        int size = GetCoordinateSize(flags);
        RectangleF rect = ReadRectangleF(data, ref offset, size);
        jnx().oea(pen, rect);
    }

    /// <summary>
    /// The first int, the image attributes id, is skipped and not used. The unit follows, then the
    /// source rectangle at float size, then the destination at the flag-selected size. A Bitmap is
    /// re-encoded through SaveImageToStream and reloaded before drawing, and the original image is
    /// drawn when that step returns null.
    /// </summary>
    private void DrawImage(byte[] data, int flags)
    {
        if (data == null)
        {
            throw new ArgumentNullException(PdfNamedAction.b(string.Empty, 18));
        }
        Image image = Objects.mri(GetObjectId(flags)) as Image;
        if (image == null)
        {
            return;
        }
        int offset = 0;
        int size = ByteSizes.jnm;
        offset += size;
        GraphicsUnit unit = (GraphicsUnit)BitConverter.ToInt32(data, offset);
        offset += size;
        size = ByteSizes.jno;
        RectangleF source = ReadRectangleF(data, ref offset, size);
        size = GetCoordinateSize(flags);
        RectangleF destination = ReadRectangleF(data, ref offset, size);
        MemoryStream stream = null;
        if (image is Bitmap)
        {
            SaveImageToStream(image, out stream);
        }
        if (stream == null)
        {
            jnx().oea(image, destination, source, unit);
            return;
        }
        // The reloaded image comes from the re-encoded bytes. The stream is disposed only after
        // the draw call has used it.
        image = Image.FromStream(stream);
        jnx().oea(image, destination, source, unit);
        stream.Dispose();
    }

    /// <summary>
    /// A negative attributes id yields null attributes, and so does an id that does not map to
    /// ImageAttributes. The point count comes after the source rectangle and is skipped over with
    /// the float size held in size at that point. The destination points then use the flag-selected
    /// coordinate size.
    /// </summary>
    private void DrawImagePoints(byte[] data, int flags)
    {
        if (data == null)
        {
            throw new ArgumentNullException(PdfNamedAction.b(string.Empty, 14));
        }
        Image image = Objects.mri(GetObjectId(flags)) as Image;
        if (image == null)
        {
            return;
        }
        int offset = 0;
        int size = ByteSizes.jnm;
        int attributesId = BitConverter.ToInt32(data, offset);
        offset += size;
        ImageAttributes attributes = attributesId >= 0 ? Objects.mri(attributesId) as ImageAttributes : null;
        GraphicsUnit unit = (GraphicsUnit)BitConverter.ToInt32(data, offset);
        offset += size;
        size = ByteSizes.jno;
        RectangleF source = ReadRectangleF(data, ref offset, size);
        int count = BitConverter.ToInt32(data, offset);
        offset += size;
        size = GetCoordinateSize(flags);
        PointF[] points = ReadPoints(data, ref offset, count, size);
        MemoryStream stream = null;
        if (image is Bitmap)
        {
            SaveImageToStream(image, out stream);
        }
        if (stream == null)
        {
            jnx().oea(image, points, source, unit, attributes);
            return;
        }
        image = Image.FromStream(stream);
        jnx().oea(image, points, source, unit, attributes);
        stream.Dispose();
    }

    /// <summary>
    /// The payload is a point count followed by the points, drawn as a connected polyline with the
    /// pen from the flags id.
    /// </summary>
    private void DrawLines(byte[] data, int flags)
    {
        if (data == null)
        {
            throw new ArgumentNullException(PdfNamedAction.b(string.Empty, 14));
        }
        Pen pen = Objects.mri(GetObjectId(flags)) as Pen;
        if (pen == null)
        {
            return;
        }
        int offset = 0;
        int size = ByteSizes.jnm;
        int count = BitConverter.ToInt32(data, offset);
        offset += size;
        size = GetCoordinateSize(flags);
        PointF[] points = ReadPoints(data, ref offset, count, size);
        jnx().oea(pen, points);
    }

    /// <summary>
    /// Two ids are involved. The pen id is the first payload int and the path id is the low byte of
    /// the flags. Both must resolve to objects of the right type, or nothing is drawn.
    /// </summary>
    private void DrawPath(byte[] data, int flags)
    {
        if (data == null)
        {
            throw new ArgumentNullException(PdfNamedAction.b(string.Empty, 3));
        }
        int penId = BitConverter.ToInt32(data, 0);
        Pen pen = Objects.mri(penId) as Pen;
        GraphicsPath path = Objects.mri(GetObjectId(flags)) as GraphicsPath;
        if (pen == null || path == null)
        {
            return;
        }
        jnx().oea(pen, path);
    }

    /// <summary>
    /// Same layout as DrawArc: two float angles, then a rectangle at the flag-selected size. The
    /// pen comes from the flags id.
    /// </summary>
    private void DrawPie(byte[] data, int flags)
    {
        if (data == null)
        {
            throw new ArgumentNullException(PdfNamedAction.b(string.Empty, 18));
        }
        Pen pen = Objects.mri(GetObjectId(flags)) as Pen;
        if (pen == null)
        {
            return;
        }
        int offset = 0;
        int size = ByteSizes.jno;
        float startAngle = jny(data, offset, size);
        offset += size;
        float sweepAngle = jny(data, offset, size);
        offset += size;
        size = GetCoordinateSize(flags);
        RectangleF rect = ReadRectangleF(data, ref offset, size);
        jnx().oea(pen, rect, startAngle, sweepAngle);
    }

    /// <summary>
    /// EnsureAvailable checks count × four coordinates against the remaining bytes before the array
    /// is allocated. A corrupt count then raises ArgumentOutOfRangeException instead of a huge
    /// allocation.
    /// </summary>
    private void DrawRects(byte[] data, int flags)
    {
        if (data == null)
        {
            throw new ArgumentNullException(PdfNamedAction.b(string.Empty, 7));
        }
        Pen pen = Objects.mri(GetObjectId(flags)) as Pen;
        if (pen == null)
        {
            return;
        }
        int offset = 0;
        int size = ByteSizes.jnm;
        int count = BitConverter.ToInt32(data, offset);
        offset += size;
        size = GetCoordinateSize(flags);
        EnsureAvailable(data, offset, count, size * 4);
        RectangleF[] rects = new RectangleF[count];
        for (int i = 0; i < count; i++)
        {
            rects[i] = ReadRectangleF(data, ref offset, size);
        }
        jnx().oea(pen, rects);
    }

    /// <summary>
    /// The payload is the brush (inline colour or id), the string format id, the character count,
    /// the layout rectangle at float size, then UTF-16 text of length × 2 bytes. The font id comes
    /// from the flags. Depending on the text, the handler may swap the font and draw in one of
    /// three ways: as a filled glyph path, with the format, or as plain text.
    /// </summary>
    private void DrawString(byte[] data, int flags)
    {
        if (data == null)
        {
            throw new ArgumentNullException(PdfNamedAction.b(string.Empty, 16));
        }
        int offset = 0;
        int floatSize = ByteSizes.jno;
        bool hasDevanagari = false;
        Font font = Objects.mrf(GetObjectId(flags));
        Brush brush = ReadBrush(data, ref offset, flags);
        int formatId = BitConverter.ToInt32(data, offset);
        offset += ByteSizes.jnm;
        // A negative format id, or one that does not map to a StringFormat, leaves format null.
        // That sends the text down the unformatted branch below.
        StringFormat format = formatId >= 0 ? Objects.mri(formatId) as StringFormat : null;
        int length = BitConverter.ToInt32(data, offset);
        offset += ByteSizes.jnm;
        RectangleF layout = ReadRectangleF(data, ref offset, floatSize);
        string text = new string(Encoding.Unicode.GetChars(data, offset, length * 2));
        // When TextUtilities accepts the text and the PDF font cannot render it, a right-to-left
        // format or a font of the named family leads to a font of that family at the same size and
        // style. The layout is then shifted by AdjustBaseline so the text keeps its vertical
        // position.
        if (TextUtilities.__n4b227777d4dd1fc61c6f884f(text))
        {
            PdfFontBase pdfFont = new PdfTrueTypeFont(font);
            if (!pdfFont.GetLineInFont(text))
            {
                if ((format != null && (format.FormatFlags & StringFormatFlags.DirectionRightToLeft) != 0)
                    || font.Name.ToLower().Equals(PdfNamedAction.b(string.Empty, 16)))
                {
                    Font original = font.Clone() as Font;
                    font = new Font(PdfNamedAction.b(string.Empty, 16), font.Size, font.Style);
                    AdjustBaseline(original, font, ref layout);
                }
            }
            // Only text that passed the TextUtilities check is tested for Devanagari, so
            // hasDevanagari stays false for all other strings.
            hasDevanagari = ContainsDevanagari(text);
        }
        // A font of this family is rebuilt and baseline-adjusted even when the branch above has
        // already done so.
        if (font.Name.ToLower().Equals(PdfNamedAction.b(string.Empty, 16)))
        {
            Font original = font.Clone() as Font;
            font = new Font(PdfNamedAction.b(string.Empty, 16), font.Size, font.Style);
            AdjustBaseline(original, font, ref layout);
        }
        // Devanagari text is turned into glyph outlines with GraphicsPath.AddString and filled
        // with the brush, so it is drawn as a path rather than as PDF text.
        if (hasDevanagari)
        {
            GraphicsPath path = new GraphicsPath();
            path.AddString(text, font.FontFamily, (int)font.Style, font.Size, layout, format);
            jnx().oea(brush, path);
            path.Dispose();
            return;
        }
        if (format != null && font != null && IsValidRectangle(layout))
        {
            jnx().oea(text, font, brush, layout, format);
            return;
        }
        // Without a format, a null font or a NaN in the layout drops the record.
        if (font == null || !IsValidRectangle(layout))
        {
            return;
        }
        // For a zero-size layout with the named font, the size grows in 0.5 steps until the
        // PDF-measured height no longer exceeds the GDI height minus the line gap. For example, a
        // GDI height of 20 and a font.Height of 18 give a gap of 2, so the PDF height must reach
        // 18.
        if (layout.Width == 0f && layout.Height == 0f && font.Name.ToLower().Equals(PdfNamedAction.b(string.Empty, 16)))
        {
            using (Bitmap bitmap = new Bitmap(1, 1))
            {
                Graphics graphics = Graphics.FromImage(bitmap);
                SizeF gdiSize = graphics.MeasureString(text, font);
                SizeF pdfSize = new PdfTrueTypeFont(font).MeasureString(text);
                float lineGap = gdiSize.Height - font.Height;
                while (gdiSize.Height - lineGap > pdfSize.Height)
                {
                    font = new Font(font.Name, font.Size + 0.5f, font.Style);
                    pdfSize = new PdfTrueTypeFont(font).MeasureString(text);
                }
            }
        }
        jnx().oea(text, font, brush, layout);
    }

    /// <summary>
    /// Moves layout.Y by the difference between Height × ofj/ofp for the original font and the same
    /// product for the replacement. For example, 12 × 0.8 − 10 × 0.9 = 0.6 moves the text down by
    /// 0.6.
    /// </summary>
    private void AdjustBaseline(Font original, Font replacement, ref RectangleF layout)
    {
        PdfFontBase originalFont = new PdfTrueTypeFont(original);
        PdfFontBase replacementFont = new PdfTrueTypeFont(replacement);
        layout.Y += originalFont.Height * (originalFont.Metrics.ofj / originalFont.Metrics.ofp)
            - replacementFont.Height * (replacementFont.Metrics.ofj / replacementFont.Metrics.ofp);
    }

    /// <summary>
    /// Two ints after the brush are skipped before the glyph count. All glyph characters come
    /// first, then one float-size position for each glyph. Each glyph is drawn on its own at its
    /// position, raised by font.SizeInPoints, with a zero-size layout rectangle.
    /// </summary>
    private void DrawDriverString(byte[] data, int flags)
    {
        Font font = Objects.mrf(GetObjectId(flags));
        int offset = 0;
        int size = ByteSizes.jno;
        Brush brush = ReadBrush(data, ref offset, flags);
        offset += ByteSizes.jnm;
        offset += ByteSizes.jnm;
        int count = BitConverter.ToInt32(data, offset);
        offset += ByteSizes.jnm;
        char[] glyphs = Encoding.Unicode.GetChars(data, offset, count * 2);
        offset += count * 2;
        foreach (char glyph in glyphs)
        {
            PointF position = ReadPoint(data, ref offset, size);
            RectangleF rect = new RectangleF(position.X, position.Y - font.SizeInPoints, 0f, 0f);
            jnx().oea(glyph.ToString(), font, brush, rect);
        }
    }

    /// <summary>
    /// Skipped when jnx().oer() is true, matching BeginContainer. The stack index at the start of
    /// the payload selects the container to pass back to jnx().
    /// </summary>
    private void EndContainer(byte[] data)
    {
        if (jnx().oer())
        {
            return;
        }
        if (data == null)
        {
            throw new ArgumentNullException(PdfNamedAction.b(string.Empty, 5));
        }
        int stackIndex = BitConverter.ToInt32(data, 0);
        GraphicsContainer container = Objects.mrj(stackIndex) as GraphicsContainer;
        jnx().oea(container);
    }

    /// <summary>
    /// Fill mode comes from flag bit 0x2000. The payload then holds the brush, a float tension, the
    /// point count and the points at the flag-selected size.
    /// </summary>
    private void FillClosedCurve(byte[] data, int flags)
    {
        FillMode fillMode = GetFillMode(flags);
        int offset = 0;
        Brush brush = ReadBrush(data, ref offset, flags);
        float tension = jny(data, offset, ByteSizes.jno);
        offset += ByteSizes.jno;
        int count = BitConverter.ToInt32(data, offset);
        offset += ByteSizes.jnm;
        int size = GetCoordinateSize(flags);
        PointF[] points = ReadPoints(data, ref offset, count, size);
        jnx().oea(brush, points, fillMode, tension);
    }

    /// <summary>
    /// The brush is read first, then the bounding rectangle at the coordinate size given by the
    /// flags.
    /// </summary>
    private void FillEllipse(byte[] data, int flags)
    {
        if (data == null)
        {
            throw new ArgumentNullException(PdfNamedAction.b(string.Empty, 10));
        }
        int offset = 0;
        Brush brush = ReadBrush(data, ref offset, flags);
        int size = GetCoordinateSize(flags);
        RectangleF rect = ReadRectangleF(data, ref offset, size);
        jnx().oea(brush, rect);
    }

    /// <summary>
    /// The brush is decoded before the path is checked, so a missing path still consumes the brush
    /// field before the record is dropped.
    /// </summary>
    private void FillPath(byte[] data, int flags)
    {
        if (data == null)
        {
            throw new ArgumentNullException(PdfNamedAction.b(string.Empty, 1));
        }
        GraphicsPath path = Objects.mri(GetObjectId(flags)) as GraphicsPath;
        int offset = 0;
        Brush brush = ReadBrush(data, ref offset, flags);
        if (path == null)
        {
            return;
        }
        jnx().oea(brush, path);
    }

    /// <summary>
    /// Angles are read at float size and the rectangle at the flag-selected size. The rectangle is
    /// passed on as four separate values.
    /// </summary>
    private void FillPie(byte[] data, int flags)
    {
        if (data == null)
        {
            throw new ArgumentNullException(PdfNamedAction.b(string.Empty, 9));
        }
        int offset = 0;
        Brush brush = ReadBrush(data, ref offset, flags);
        int size = ByteSizes.jno;
        float startAngle = jny(data, offset, size);
        offset += size;
        float sweepAngle = jny(data, offset, size);
        offset += size;
        size = GetCoordinateSize(flags);
        RectangleF rect = ReadRectangleF(data, ref offset, size);
        jnx().oea(brush, rect.X, rect.Y, rect.Width, rect.Height, startAngle, sweepAngle);
    }

    /// <summary>
    /// The payload is the brush, a point count, then the polygon points.
    /// </summary>
    private void FillPolygon(byte[] data, int flags)
    {
        if (data == null)
        {
            throw new ArgumentNullException(PdfNamedAction.b(string.Empty, 6));
        }
        int offset = 0;
        Brush brush = ReadBrush(data, ref offset, flags);
        int size = ByteSizes.jnm;
        int count = BitConverter.ToInt32(data, offset);
        offset += size;
        size = GetCoordinateSize(flags);
        PointF[] points = ReadPoints(data, ref offset, count, size);
        jnx().oea(brush, points);
    }

    /// <summary>
    /// Reads the brush and all rectangles, guarded like DrawRects. While drawingEnabled is true, a
    /// record whose brush is not a SolidBrush, or has any channel equal to 255, is dropped and
    /// clears the flag. Every later FillRects is then drawn.
    /// </summary>
    private void FillRects(byte[] data, int flags)
    {
        if (data == null)
        {
            throw new ArgumentNullException(PdfNamedAction.b(string.Empty, 14));
        }
        int offset = 0;
        Brush brush = ReadBrush(data, ref offset, flags);
        int size = ByteSizes.jnm;
        int count = BitConverter.ToInt32(data, offset);
        offset += size;
        size = GetCoordinateSize(flags);
        EnsureAvailable(data, offset, count, size * 4);
        RectangleF[] rects = new RectangleF[count];
        for (int i = 0; i < count; i++)
        {
            rects[i] = ReadRectangleF(data, ref offset, size);
        }
        if (drawingEnabled)
        {
            SolidBrush solidBrush = brush as SolidBrush;
            if (solidBrush == null
                || solidBrush.Color.A == 255
                || solidBrush.Color.R == 255
                || solidBrush.Color.G == 255
                || solidBrush.Color.B == 255)
            {
                drawingEnabled = false;
                return;
            }
        }
        jnx().oea(brush, rects);
    }

    /// <summary>
    /// The region id comes from the flags and the brush from the payload. A missing or non-Region
    /// entry drops the record.
    /// </summary>
    private void FillRegion(byte[] data, int flags)
    {
        if (data == null)
        {
            throw new ArgumentNullException(PdfNamedAction.b(string.Empty, 11));
        }
        int offset = 0;
        Brush brush = ReadBrush(data, ref offset, flags);
        Region region = Objects.mri(GetObjectId(flags)) as Region;
        if (region == null)
        {
            return;
        }
        jnx().oea(brush, region);
    }

    /// <summary>
    /// Six float matrix elements are combined with the current world transform. Bit 0x2000 of the
    /// flags chooses Append over Prepend.
    /// </summary>
    private void MultiplyWorldTransform(byte[] data, int flags)
    {
        if (data == null)
        {
            throw new ArgumentNullException(PdfNamedAction.b(string.Empty, 5));
        }
        int offset = 0;
        int size = ByteSizes.jno;
        Matrix matrix = ReadMatrix(data, ref offset, size);
        MatrixOrder order = GetMatrixOrder(flags);
        jnx().oea(matrix, order);
    }

    /// <summary>
    /// Bits 8–15 select the object kind and bits 0–7 the id. For example, flags 0x0203 give type
    /// 0x0200 and id 3. Kinds not listed produce null and nothing is stored, so only decoded
    /// objects reach the table.
    /// </summary>
    private void ProcessObject(byte[] data, int flags)
    {
        if (data == null)
        {
            throw new ArgumentNullException(PdfNamedAction.b(string.Empty, 1));
        }
        ObjectType type = (ObjectType)(flags & 0xFF00);
        int objectId = GetObjectId(flags);
        int offset = 0;
        object value = null;
        switch (type)
        {
            case ObjectType.Brush:
                value = ReadBrushObject(data, ref offset);
                break;
            case ObjectType.Pen:
                value = ReadPen(data, ref offset);
                break;
            case ObjectType.Path:
                value = ReadPath(data, ref offset);
                break;
            case ObjectType.Region:
                value = ReadRegion(data, ref offset);
                break;
            case ObjectType.Image:
                value = ReadImage(data, ref offset);
                break;
            case ObjectType.Font:
                value = ReadFont(data, ref offset);
                break;
            case ObjectType.StringFormat:
                value = ReadStringFormat(data, ref offset);
                break;
        }
        if (value != null)
        {
            Objects.mrh(objectId, value);
        }
    }

    /// <summary>
    /// The two float offsets shift the current clip.
    /// </summary>
    private void OffsetClip(byte[] data)
    {
        if (data == null)
        {
            throw new ArgumentNullException(PdfNamedAction.b(string.Empty, 14));
        }
        int offset = 0;
        int size = ByteSizes.jno;
        float dx = jny(data, offset, size);
        offset += size;
        float dy = jny(data, offset, size);
        jnx().oea(dx, dy);
    }

    private void ResetClip(byte[] data)
    {
        if (data == null)
        {
            throw new ArgumentNullException(PdfNamedAction.b(string.Empty, 1));
        }
        jnx().oey();
    }

    private void ResetWorldTransform(byte[] data)
    {
        if (data == null)
        {
            throw new ArgumentNullException(PdfNamedAction.b(string.Empty, 5));
        }
        jnx().oez();
    }

    /// <summary>
    /// The stack index at the start of the payload selects the saved entry. An entry that is not a
    /// GraphicsState reaches jnx() as null.
    /// </summary>
    private void Restore(byte[] data)
    {
        if (data == null)
        {
            throw new ArgumentNullException(PdfNamedAction.b(string.Empty, 11));
        }
        int stackIndex = BitConverter.ToInt32(data, 0);
        GraphicsState state = Objects.mrj(stackIndex) as GraphicsState;
        jnx().oea(state);
    }

    /// <summary>
    /// The angle is a single float. Bit 0x2000 of the flags selects append order.
    /// </summary>
    private void RotateWorldTransform(byte[] data, int flags)
    {
        if (data == null)
        {
            throw new ArgumentNullException(PdfNamedAction.b(string.Empty, 13));
        }
        float angle = jny(data, 0, ByteSizes.jno);
        MatrixOrder order = GetMatrixOrder(flags);
        jnx().oea(angle, order);
    }

    /// <summary>
    /// Stores the state returned by jnx().ofa() under the payload's stack index, for a later
    /// Restore with the same index.
    /// </summary>
    private void Save(byte[] data)
    {
        if (data == null)
        {
            throw new ArgumentNullException(PdfNamedAction.b(string.Empty, 2));
        }
        int stackIndex = BitConverter.ToInt32(data, 0);
        Objects.mrg(stackIndex, (object)jnx().ofa());
    }

    /// <summary>
    /// Two float factors are applied with the matrix order taken from flag bit 0x2000.
    /// </summary>
    private void ScaleWorldTransform(byte[] data, int flags)
    {
        if (data == null)
        {
            throw new ArgumentNullException(PdfNamedAction.b(string.Empty, 2));
        }
        int offset = 0;
        int size = ByteSizes.jno;
        float scaleX = jny(data, offset, size);
        offset += size;
        float scaleY = jny(data, offset, size);
        MatrixOrder order = GetMatrixOrder(flags);
        jnx().oee(scaleX, scaleY, order);
    }

    private void SetAntiAliasMode(byte[] data, int flags)
    {
        if (data == null)
        {
            throw new ArgumentNullException(PdfNamedAction.b(string.Empty, 7));
        }
    }

    /// <summary>
    /// The combine mode is in bits 8–15 and the path id in bits 0–7 of the flags. For example,
    /// 0x0104 gives mode 1 with path 4.
    /// </summary>
    private void SetClipPath(byte[] data, int flags)
    {
        if (data == null)
        {
            throw new ArgumentNullException(PdfNamedAction.b(string.Empty, 11));
        }
        CombineMode mode = GetCombineMode(flags);
        GraphicsPath path = Objects.mri(GetObjectId(flags)) as GraphicsPath;
        if (path == null)
        {
            return;
        }
        jnx().oea(path, mode);
    }

    /// <summary>
    /// The rectangle is always read at float size, and the combine mode comes from bits 8–15 of the
    /// flags.
    /// </summary>
    private void SetClipRect(byte[] data, int flags)
    {
        if (data == null)
        {
            throw new ArgumentNullException(PdfNamedAction.b(string.Empty, 11));
        }
        int offset = 0;
        int size = ByteSizes.jno;
        RectangleF rect = ReadRectangleF(data, ref offset, size);
        CombineMode mode = GetCombineMode(flags);
        jnx().oea(rect, mode);
    }

    /// <summary>
    /// Uses the same flag split as SetClipPath. A region id that does not resolve drops the record.
    /// </summary>
    private void SetClipRegion(byte[] data, int flags)
    {
        if (data == null)
        {
            throw new ArgumentNullException(PdfNamedAction.b(string.Empty, 3));
        }
        CombineMode mode = GetCombineMode(flags);
        Region region = Objects.mri(GetObjectId(flags)) as Region;
        if (region == null)
        {
            return;
        }
        jnx().oea(region, mode);
    }

    private void SetCompositingMode(byte[] data, int flags)
    {
    }

    private void SetCompositingQuality(byte[] data, int flags)
    {
    }

    private void SetInterpolationMode(byte[] data, int flags)
    {
    }

    /// <summary>
    /// The unit is the whole flags value and the scale is the first float. A World unit ignores the
    /// record. Point is kept, and every other unit becomes Pixel. The scale multiplies the current
    /// value from jnx().oem(); for example, 1.5 × 2 sets 3.
    /// </summary>
    private void SetPageTransform(byte[] data, int flags)
    {
        if (data == null)
        {
            throw new ArgumentNullException(PdfNamedAction.b(string.Empty, 0));
        }
        GraphicsUnit unit = (GraphicsUnit)flags;
        float scale = BitConverter.ToSingle(data, 0);
        if (unit == GraphicsUnit.World)
        {
            return;
        }
        jnx().oee(unit == GraphicsUnit.Point ? unit : GraphicsUnit.Pixel);
        jnx().oea(jnx().oem() * scale);
    }

    private void SetPixelOffsetMode(byte[] data, int flags)
    {
    }

    /// <summary>
    /// Two Int32 coordinates form the rendering origin.
    /// </summary>
    private void SetRenderingOrigin(byte[] data)
    {
        if (data == null)
        {
            throw new ArgumentNullException(PdfNamedAction.b(string.Empty, 13));
        }
        int offset = 0;
        int size = ByteSizes.jnm;
        int x = BitConverter.ToInt32(data, offset);
        offset += size;
        int y = BitConverter.ToInt32(data, offset);
        jnx().oea(new Point(x, y));
    }

    private void SetTextContrast(int flags)
    {
    }

    /// <summary>
    /// The flags value is cast straight to TextRenderingHint and set on the object returned by
    /// jnx().oej().
    /// </summary>
    private void SetTextRenderingHint(int flags)
    {
        TextRenderingHint hint = (TextRenderingHint)flags;
        jnx().oej().TextRenderingHint = hint;
    }

    /// <summary>
    /// Replaces the world transform with six floats read from the start of the payload. There is no
    /// null check.
    /// </summary>
    private void SetWorldTransform(byte[] data)
    {
        int offset = 0;
        int size = ByteSizes.jno;
        Matrix matrix = ReadMatrix(data, ref offset, size);
        jnx().oee(matrix);
    }

    /// <summary>
    /// Two float offsets are applied in the order chosen by flag bit 0x2000.
    /// </summary>
    private void TranslateWorldTransform(byte[] data, int flags)
    {
        if (data == null)
        {
            throw new ArgumentNullException(PdfNamedAction.b(string.Empty, 4));
        }
        int offset = 0;
        int size = ByteSizes.jno;
        float dx = jny(data, offset, size);
        offset += size;
        float dy = jny(data, offset, size);
        MatrixOrder order = GetMatrixOrder(flags);
        jnx().oea(dx, dy, order);
    }

    /// <summary>
    /// Clears currentPath first, so it only ever holds the end-cap path of the pen decoded last.
    /// After the version, a skipped int, the pen flags, another skipped int and the width, each
    /// optional field is present only when its flag bit is set. The fields must be read in exactly
    /// this order. The pen's brush is read last from the remaining bytes.
    /// </summary>
    private Pen ReadPen(byte[] data, ref int offset)
    {
        if (data == null)
        {
            throw new ArgumentNullException(PdfNamedAction.b(string.Empty, 0));
        }
        currentPath = null;
        int version = BitConverter.ToInt32(data, offset);
        offset += ByteSizes.jnm;
        offset += ByteSizes.jnm;
        int floatSize = ByteSizes.jno;
        PenFlags penFlags = (PenFlags)BitConverter.ToInt32(data, offset);
        offset += ByteSizes.jnm;
        offset += ByteSizes.jnm;
        float width = jny(data, offset, floatSize);
        offset += floatSize;
        Pen pen = new Pen(Color.Empty, width);
        if ((penFlags & PenFlags.Transform) != 0)
        {
            pen.Transform = ReadMatrix(data, ref offset, ByteSizes.jno);
        }
        if ((penFlags & PenFlags.StartCap) != 0)
        {
            int startCap = BitConverter.ToInt32(data, offset);
            offset += ByteSizes.jnm;
            pen.StartCap = (LineCap)startCap;
        }
        if ((penFlags & PenFlags.EndCap) != 0)
        {
            int endCap = BitConverter.ToInt32(data, offset);
            offset += ByteSizes.jnm;
            pen.EndCap = (LineCap)endCap;
        }
        if ((penFlags & PenFlags.LineJoin) != 0)
        {
            int lineJoin = BitConverter.ToInt32(data, offset);
            offset += ByteSizes.jnm;
            pen.LineJoin = (LineJoin)lineJoin;
        }
        if ((penFlags & PenFlags.MiterLimit) != 0)
        {
            float miterLimit = BitConverter.ToSingle(data, offset);
            offset += ByteSizes.jno;
            pen.MiterLimit = miterLimit;
        }
        if ((penFlags & PenFlags.DashStyle) != 0)
        {
            int dashStyle = BitConverter.ToInt32(data, offset);
            offset += ByteSizes.jnm;
            pen.DashStyle = (DashStyle)dashStyle;
        }
        if ((penFlags & PenFlags.DashCap) != 0)
        {
            DashCap dashCap = (DashCap)BitConverter.ToInt32(data, offset);
            offset += ByteSizes.jnm;
            pen.DashCap = dashCap;
        }
        if ((penFlags & PenFlags.DashOffset) != 0)
        {
            float dashOffset = BitConverter.ToSingle(data, offset);
            offset += ByteSizes.jno;
            pen.DashOffset = dashOffset;
        }
        if ((penFlags & PenFlags.DashPattern) != 0)
        {
            pen.DashPattern = ReadFloats(data, ref offset, ByteSizes.jno);
        }
        if ((penFlags & PenFlags.Alignment) != 0)
        {
            PenAlignment alignment = (PenAlignment)BitConverter.ToInt32(data, offset);
            offset += ByteSizes.jnm;
            pen.Alignment = alignment;
        }
        if ((penFlags & PenFlags.CompoundArray) != 0)
        {
            pen.CompoundArray = ReadFloats(data, ref offset, ByteSizes.jno);
        }
        // Custom start-cap data is skipped over using its length prefix, so the start cap is not
        // reproduced.
        if ((penFlags & PenFlags.CustomStartCap) != 0)
        {
            int capSize = BitConverter.ToInt32(data, offset);
            offset += ByteSizes.jnm;
            offset += capSize;
        }
        // For a custom end cap, four ints are skipped and the cap value is read. The cursor then
        // walks int by int until it meets a value equal to the pen's version. If none appears,
        // BitConverter throws at the end of the buffer. The path read there has its coordinate
        // size chosen by the pen flags.
        if ((penFlags & PenFlags.CustomEndCap) != 0)
        {
            offset += ByteSizes.jnm;
            offset += ByteSizes.jnm;
            offset += ByteSizes.jnm;
            offset += ByteSizes.jnm;
            LineCap endCap = (LineCap)BitConverter.ToInt32(data, offset);
            int marker;
            do
            {
                offset += ByteSizes.jnm;
                marker = BitConverter.ToInt32(data, offset);
            }
            while (marker != version);
            GraphicsPath capPath = ReadPathData(data, ref offset, (int)penFlags);
            currentPath = new GraphicsPath(capPath.PathPoints, capPath.PathTypes);
            pen.Width = width;
            pen.EndCap = endCap;
        }
        pen.Brush = ReadBrushObject(data, ref offset);
        return pen;
    }

    /// <summary>
    /// Reads one skipped int, the point count and another skipped int, then the points followed by
    /// one type byte per point. Unlike ReadPath, no padding after the type bytes is skipped.
    /// </summary>
    private GraphicsPath ReadPathData(byte[] data, ref int offset, int flags)
    {
        offset += ByteSizes.jnm;
        int count = BitConverter.ToInt32(data, offset);
        offset += ByteSizes.jnm;
        offset += ByteSizes.jnm;
        PointF[] points = ReadPoints(data, ref offset, count, GetCoordinateSize(flags));
        byte[] types = new byte[count];
        Array.Copy(data, offset, types, 0, count);
        GraphicsPath path = new GraphicsPath(points, types);
        offset += count;
        return path;
    }

    /// <summary>
    /// Skips the version and reads the image kind, returning null for Unknown. A raw bitmap needs
    /// width, height and stride all non-zero. Its stride must cover width × bits per pixel rounded
    /// up to bytes; for example, 10 pixels at 24 bpp need (240 + 7) / 8 = 30 bytes. Other bitmaps
    /// and metafiles are decoded with Image.FromStream.
    /// </summary>
    private Image ReadImage(byte[] data, ref int offset)
    {
        if (data == null)
        {
            throw new ArgumentNullException(PdfNamedAction.b(string.Empty, 16));
        }
        offset += ByteSizes.jnm;
        int size = ByteSizes.jnm;
        Image image = null;
        ObjectImageFormat type = (ObjectImageFormat)BitConverter.ToInt32(data, offset);
        offset += size;
        if (type == ObjectImageFormat.Unknown)
        {
            return image;
        }
        bool isRawBitmap = false;
        int dataLength = 0;
        if (type == ObjectImageFormat.Bitmap)
        {
            int width = BitConverter.ToInt32(data, offset);
            offset += size;
            int height = BitConverter.ToInt32(data, offset);
            offset += size;
            int stride = BitConverter.ToInt32(data, offset);
            offset += size;
            PixelFormat pixelFormat = (PixelFormat)BitConverter.ToInt32(data, offset);
            offset += size;
            isRawBitmap = width != 0 && height != 0 && stride != 0;
            offset += ByteSizes.jnm;
            if (isRawBitmap)
            {
                int bitsPerPixel = Image.GetPixelFormatSize(pixelFormat);
                if (width < 0 || height < 0 || stride < ((long)width * bitsPerPixel + 7) / 8)
                {
                    throw new ArgumentOutOfRangeException();
                }
                // EnsureAvailable multiplies in long arithmetic, so a height × stride product that
                // would overflow int is rejected here. By the next line the product is known to
                // fit within the buffer.
                EnsureAvailable(data, offset, height, stride);
                dataLength = stride * height;
                byte[] pixels = new byte[dataLength];
                Array.Copy(data, offset, pixels, 0, dataLength);
                // The pixels are copied into unmanaged memory because this Bitmap constructor
                // draws from the memory at scan0. That memory must stay valid while the image is
                // in use.
                IntPtr scan0 = Marshal.AllocHGlobal(dataLength);
                Marshal.Copy(pixels, 0, scan0, dataLength);
                image = new Bitmap(width, height, stride, pixelFormat, scan0);
            }
            else
            {
                // A bitmap without raw dimensions is treated as an encoded image that fills the
                // rest of the buffer.
                dataLength = data.Length - offset;
            }
        }
        else if (type == ObjectImageFormat.Metafile)
        {
            offset += ByteSizes.jnm;
            dataLength = BitConverter.ToInt32(data, offset);
            offset += ByteSizes.jnm;
        }
        if (!isRawBitmap)
        {
            // The stream over the buffer slice is not disposed, because Image.FromStream needs its
            // stream for the lifetime of the image.
            MemoryStream stream = new MemoryStream(data, offset, dataLength);
            image = Image.FromStream(stream);
        }
        return image;
    }

    /// <summary>
    /// Skips the version, then reads the point count and the path flags. Bit 0x2000 picks the fill
    /// mode and bit 0x4000 the coordinate size. A count of zero or less gives an empty path.
    /// </summary>
    private GraphicsPath ReadPath(byte[] data, ref int offset)
    {
        if (data == null)
        {
            throw new ArgumentNullException(PdfNamedAction.b(string.Empty, 2));
        }
        offset += ByteSizes.jnm;
        GraphicsPath path;
        int count = BitConverter.ToInt32(data, offset);
        offset += ByteSizes.jnm;
        int pathFlags = BitConverter.ToInt32(data, offset);
        offset += ByteSizes.jnm;
        FillMode fillMode = GetFillMode(pathFlags);
        if (count <= 0)
        {
            path = new GraphicsPath();
        }
        else
        {
            int size = GetCoordinateSize(pathFlags);
            PointF[] points = ReadPoints(data, ref offset, count, size);
            byte[] types = new byte[count];
            Array.Copy(data, offset, types, 0, count);
            path = new GraphicsPath(points, types);
            offset += count;
            // Type bytes are padded to a four-byte boundary. For example, 5 points leave a
            // remainder of 1, so 3 more bytes are skipped.
            int remainder = count % 4;
            if (remainder > 0)
            {
                offset += 4 - remainder;
            }
        }
        path.FillMode = fillMode;
        return path;
    }

    /// <summary>
    /// The node count is halved to give the number of combine operations. The modes are stored in
    /// reverse, so with two modes the first one read lands in modes[1]. The first region node
    /// follows, then one node per mode, each combined in turn. Decoding stops early once the cursor
    /// reaches the end of the buffer.
    /// </summary>
    private Region ReadRegion(byte[] data, ref int offset)
    {
        if (data == null)
        {
            throw new ArgumentNullException(PdfNamedAction.b(string.Empty, 15));
        }
        offset += ByteSizes.jnm;
        int size = ByteSizes.jnm;
        int count = BitConverter.ToInt32(data, offset);
        offset += size;
        count /= 2;
        CombineMode[] modes = new CombineMode[count];
        for (int i = 0; i < count; i++)
        {
            int mode = BitConverter.ToInt32(data, offset);
            offset += size;
            modes[modes.Length - 1 - i] = (CombineMode)mode;
        }
        Region region = ReadRegionNode(data, ref offset, size);
        if (offset >= data.Length || modes.Length <= 0)
        {
            return region;
        }
        for (int i = 0; i < modes.Length; i++)
        {
            if (offset >= data.Length)
            {
                return region;
            }
            Region node = ReadRegionNode(data, ref offset, size);
            region = CombineRegions(region, node, modes[i]);
        }
        return region;
    }

    /// <summary>
    /// The em size is divided by the current value of jnx().oem() before the font is built. After
    /// the unit and style, one int is skipped. The family name is read as length UTF-16 characters,
    /// that is length &lt;&lt; 1 bytes.
    /// </summary>
    private Font ReadFont(byte[] data, ref int offset)
    {
        if (data == null)
        {
            throw new ArgumentNullException(PdfNamedAction.b(string.Empty, 0));
        }
        offset += ByteSizes.jnm;
        int size = ByteSizes.jno;
        float emSize = jny(data, offset, size);
        offset += size;
        emSize /= jnx().oem();
        GraphicsUnit unit = (GraphicsUnit)BitConverter.ToInt32(data, offset);
        offset += ByteSizes.jnm;
        FontStyle style = (FontStyle)BitConverter.ToInt32(data, offset);
        offset += ByteSizes.jnm;
        offset += ByteSizes.jnm;
        int length = BitConverter.ToInt32(data, offset);
        offset += ByteSizes.jnm;
        int byteCount = length << 1;
        char[] chars = Encoding.Unicode.GetChars(data, offset, byteCount);
        offset += byteCount;
        string familyName = new string(chars);
        return new Font(familyName, emSize, style, unit);
    }

    /// <summary>
    /// Fields are read in a fixed order: version skipped, flags, language skipped, alignment, line
    /// alignment, digit substitution with a 16-bit language, first tab offset, hotkey prefix, 12
    /// skipped bytes, trimming, tab stop count and range count. The tab stops and character ranges
    /// then follow in that order.
    /// </summary>
    private StringFormat ReadStringFormat(byte[] data, ref int offset)
    {
        if (data == null)
        {
            throw new ArgumentNullException(PdfNamedAction.b(string.Empty, 17));
        }
        offset += ByteSizes.jnm;
        int size = ByteSizes.jnm;
        int value = BitConverter.ToInt32(data, offset);
        offset += size;
        StringFormat format = new StringFormat((StringFormatFlags)value);
        offset += size;
        value = BitConverter.ToInt32(data, offset);
        offset += size;
        format.Alignment = (StringAlignment)value;
        value = BitConverter.ToInt32(data, offset);
        offset += size;
        format.LineAlignment = (StringAlignment)value;
        value = BitConverter.ToInt32(data, offset);
        offset += size;
        StringDigitSubstitute substitute = (StringDigitSubstitute)value;
        int language = BitConverter.ToInt32(data, offset) & 0xFFFF;
        offset += size;
        format.SetDigitSubstitution(language, substitute);
        float firstTabOffset = BitConverter.ToSingle(data, offset);
        offset += ByteSizes.jno;
        value = BitConverter.ToInt32(data, offset);
        offset += size;
        format.HotkeyPrefix = (HotkeyPrefix)value;
        offset += 12;
        value = BitConverter.ToInt32(data, offset);
        offset += size;
        format.Trimming = (StringTrimming)value;
        int tabStopCount = BitConverter.ToInt32(data, offset);
        offset += size;
        int rangeCount = BitConverter.ToInt32(data, offset);
        offset += size;
        if (tabStopCount > 0)
        {
            EnsureAvailable(data, offset, tabStopCount, ByteSizes.jno);
            float[] tabStops = new float[tabStopCount];
            for (int i = 0; i < tabStopCount; i++)
            {
                tabStops[i] = BitConverter.ToSingle(data, offset);
                offset += ByteSizes.jno;
            }
            format.SetTabStops(firstTabOffset, tabStops);
        }
        if (rangeCount > 0)
        {
            EnsureAvailable(data, offset, rangeCount, ByteSizes.jnm * 2);
            CharacterRange[] ranges = new CharacterRange[rangeCount];
            for (int i = 0; i < rangeCount; i++)
            {
                int first = BitConverter.ToInt32(data, offset);
                offset += ByteSizes.jnm;
                int last = BitConverter.ToInt32(data, offset);
                offset += ByteSizes.jnm;
                // Each range is stored as a first and last value and converted to start plus
                // length. For example, 3 and 7 become CharacterRange(3, 4).
                ranges[i] = new CharacterRange(first, last - first);
            }
            format.SetMeasurableCharacterRanges(ranges);
        }
        return format;
    }

    /// <summary>
    /// After the skipped version, the brush type selects the decoder. A type not listed returns
    /// null, which leaves a pen or drawing call without a brush.
    /// </summary>
    private Brush ReadBrushObject(byte[] data, ref int offset)
    {
        offset += ByteSizes.jnm;
        BrushType type = (BrushType)BitConverter.ToInt32(data, offset);
        offset += ByteSizes.jnm;
        Brush brush = null;
        switch (type)
        {
            case BrushType.SolidBrush:
                Color color = ReadColor(data, ref offset);
                brush = new SolidBrush(color);
                break;
            case BrushType.HatchBrush:
                brush = ReadHatchBrush(data, ref offset);
                break;
            case BrushType.TextureBrush:
                brush = ReadTextureBrush(data, ref offset);
                break;
            case BrushType.PathGradientBrush:
                brush = ReadPathGradientBrush(data, ref offset);
                break;
            case BrushType.LienarGradientBrush:
                brush = ReadLinearGradientBrush(data, ref offset);
                break;
        }
        return brush;
    }

    /// <summary>
    /// The payload is the hatch style, then the foreground and background colours, each in
    /// blue-green-red-alpha byte order.
    /// </summary>
    private Brush ReadHatchBrush(byte[] data, ref int offset)
    {
        if (data == null)
        {
            throw new ArgumentNullException(PdfNamedAction.b(string.Empty, 12));
        }
        int size = ByteSizes.jnm;
        int style = BitConverter.ToInt32(data, offset);
        offset += size;
        HatchStyle hatchStyle = (HatchStyle)style;
        Color foreColor = ReadColor(data, ref offset);
        Color backColor = ReadColor(data, ref offset);
        return new HatchBrush(hatchStyle, foreColor, backColor);
    }

    /// <summary>
    /// Four colours are read, but only the first two build the brush; the other two only move the
    /// cursor past their bytes. The matrix, blend and colour blend follow only when their flag bits
    /// are set, and the colour blend also needs bytes left in the buffer. Bit 128 of the flags sets
    /// gamma correction.
    /// </summary>
    private Brush ReadLinearGradientBrush(byte[] data, ref int offset)
    {
        if (data == null)
        {
            throw new ArgumentNullException(PdfNamedAction.b(string.Empty, 11));
        }
        int colorCount = 4;
        GradientBrushFlags brushFlags = ReadGradientFlags(data, ref offset);
        WrapMode wrapMode = ReadWrapMode(data, ref offset);
        int size = ByteSizes.jno;
        RectangleF rect = ReadRectangleF(data, ref offset, size);
        Color[] colors = new Color[colorCount];
        for (int i = 0; i < colorCount; i++)
        {
            colors[i] = ReadColor(data, ref offset);
        }
        LinearGradientBrush brush = new LinearGradientBrush(rect, colors[0], colors[1], 0f);
        brush.Blend = new Blend();
        brush.WrapMode = wrapMode;
        if ((brushFlags & GradientBrushFlags.Matrix) != 0)
        {
            brush.Transform = ReadMatrix(data, ref offset, size);
        }
        if ((brushFlags & GradientBrushFlags.Blend) != 0)
        {
            float[] positions;
            float[] factors;
            offset = ReadBlend(data, offset, ByteSizes.jno, out positions, out factors);
            Blend blend = new Blend();
            blend.Factors = factors;
            blend.Positions = positions;
            brush.Blend = blend;
        }
        if ((brushFlags & GradientBrushFlags.ColorBlend) != 0 && offset < data.Length)
        {
            brush.InterpolationColors = ReadColorBlend(data, ref offset, ByteSizes.jno);
        }
        brush.GammaCorrection = ((int)brushFlags & 128) > 0;
        return brush;
    }

    /// <summary>
    /// After the flags, wrap mode, centre colour and centre point, the surround colours are
    /// count-checked at four bytes each. One int is then skipped and the boundary is read as a
    /// path, whose points define the brush. The matrix, blend, colour blend and focus scales follow
    /// only when flagged, with one int skipped before the focus scales.
    /// </summary>
    private Brush ReadPathGradientBrush(byte[] data, ref int offset)
    {
        if (data == null)
        {
            throw new ArgumentNullException(PdfNamedAction.b(string.Empty, 2));
        }
        GradientBrushFlags brushFlags = ReadGradientFlags(data, ref offset);
        WrapMode wrapMode = ReadWrapMode(data, ref offset);
        Color centerColor = ReadColor(data, ref offset);
        PointF centerPoint = ReadPoint(data, ref offset, ByteSizes.jno);
        int colorCount = BitConverter.ToInt32(data, offset);
        offset += ByteSizes.jnm;
        EnsureAvailable(data, offset, colorCount, 4);
        Color[] surroundColors = new Color[colorCount];
        for (int i = 0; i < colorCount; i++)
        {
            surroundColors[i] = ReadColor(data, ref offset);
        }
        offset += ByteSizes.jnm;
        GraphicsPath boundary = ReadPath(data, ref offset);
        PathGradientBrush brush = new PathGradientBrush(boundary.PathPoints, wrapMode);
        brush.CenterColor = centerColor;
        brush.CenterPoint = centerPoint;
        brush.SurroundColors = surroundColors;
        brush.Blend = new Blend();
        if ((brushFlags & GradientBrushFlags.Matrix) != 0)
        {
            brush.Transform = ReadMatrix(data, ref offset, ByteSizes.jno);
        }
        if ((brushFlags & GradientBrushFlags.Blend) != 0)
        {
            float[] positions;
            float[] factors;
            offset = ReadBlend(data, offset, ByteSizes.jno, out positions, out factors);
            Blend blend = new Blend();
            blend.Factors = factors;
            blend.Positions = positions;
            brush.Blend = blend;
        }
        if ((brushFlags & GradientBrushFlags.ColorBlend) != 0)
        {
            brush.InterpolationColors = ReadColorBlend(data, ref offset, ByteSizes.jno);
        }
        if ((brushFlags & GradientBrushFlags.FocusScales) != 0)
        {
            offset += ByteSizes.jnm;
            brush.FocusScales = ReadPoint(data, ref offset, ByteSizes.jno);
        }
        return brush;
    }

    /// <summary>
    /// Bit 2 of the first int marks a transform matrix, which comes after the wrap mode and before
    /// the image. If ReadImage returns null, the TextureBrush constructor throws, and
    /// EnumerateRecord swallows the exception.
    /// </summary>
    private Brush ReadTextureBrush(byte[] data, ref int offset)
    {
        int brushFlags = BitConverter.ToInt32(data, offset);
        offset += ByteSizes.jnm;
        bool hasTransform = (brushFlags & 2) != 0;
        WrapMode wrapMode = ReadWrapMode(data, ref offset);
        Matrix transform = null;
        if (hasTransform)
        {
            transform = ReadMatrix(data, ref offset, ByteSizes.jno);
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
    /// Flag bit 0x4000 switches coordinates from ByteSizes.jno to ByteSizes.jnn. This affects
    /// points and rectangles, not angles or tensions.
    /// </summary>
    private int GetCoordinateSize(int flags)
    {
        if ((flags & 16384) != 0)
        {
            return ByteSizes.jnn;
        }
        return ByteSizes.jno;
    }

    private WrapMode ReadWrapMode(byte[] data, ref int offset)
    {
        int value = BitConverter.ToInt32(data, offset);
        offset += ByteSizes.jnm;
        return (WrapMode)value;
    }

    private GradientBrushFlags ReadGradientFlags(byte[] data, ref int offset)
    {
        int value = BitConverter.ToInt32(data, offset);
        offset += ByteSizes.jnm;
        return (GradientBrushFlags)value;
    }

    /// <summary>
    /// Returns the new cursor instead of taking a ref. All positions come first, then all factors.
    /// The pairs are then sorted by position, so positions [1, 0] with factors [0.2, 0.8] become
    /// [0, 1] with [0.8, 0.2].
    /// </summary>
    private int ReadBlend(byte[] data, int offset, int size, out float[] positions, out float[] factors)
    {
        int position = offset;
        int count = BitConverter.ToInt32(data, position);
        position += ByteSizes.jnm;
        EnsureAvailable(data, position, count, ByteSizes.jno * 2);
        positions = new float[count];
        factors = new float[count];
        for (int i = 0; i < count; i++)
        {
            positions[i] = jny(data, position, ByteSizes.jno);
            position += ByteSizes.jno;
        }
        for (int i = 0; i < count; i++)
        {
            factors[i] = jny(data, position, ByteSizes.jno);
            position += ByteSizes.jno;
        }
        Array.Sort<float, float>(positions, factors);
        return position;
    }

    /// <summary>
    /// Each entry is checked at size + 4 bytes: a position plus a four-byte colour. All positions
    /// are read before all colours, then sorted together by position.
    /// </summary>
    private ColorBlend ReadColorBlend(byte[] data, ref int offset, int size)
    {
        int count = BitConverter.ToInt32(data, offset);
        offset += ByteSizes.jnm;
        EnsureAvailable(data, offset, count, size + 4);
        float[] positions = new float[count];
        for (int i = 0; i < count; i++)
        {
            float position = jny(data, offset, size);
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

    private PointF[] ReadPoints(byte[] data, ref int offset, int count, int size)
    {
        EnsureAvailable(data, offset, count, size * 2);
        PointF[] points = new PointF[count];
        for (int i = 0; i < count; i++)
        {
            points[i] = ReadPoint(data, ref offset, size);
        }
        return points;
    }

    /// <summary>
    /// Multiplies in long arithmetic, so a count such as 0x40000000 with 8-byte elements is
    /// rejected rather than wrapping around. Negative counts and offsets outside the buffer are
    /// rejected too. An offset equal to data.Length passes only when count × elementSize is 0.
    /// </summary>
    private static void EnsureAvailable(byte[] data, int offset, long count, int elementSize)
    {
        if (count < 0 || offset < 0 || offset > data.Length || count * elementSize > data.Length - offset)
        {
            throw new ArgumentOutOfRangeException();
        }
    }

    private PointF ReadPoint(byte[] data, ref int offset, int size)
    {
        float x = jny(data, offset, size);
        offset += size;
        float y = jny(data, offset, size);
        offset += size;
        return new PointF(x, y);
    }

    private RectangleF ReadRectangleF(byte[] data, ref int offset, int size)
    {
        if (data == null)
        {
            throw new ArgumentNullException(PdfNamedAction.b(string.Empty, 15));
        }
        float x = jny(data, offset, size);
        offset += size;
        float y = jny(data, offset, size);
        offset += size;
        float width = jny(data, offset, size);
        offset += size;
        float height = jny(data, offset, size);
        offset += size;
        return new RectangleF(x, y, width, height);
    }

    /// <summary>
    /// Despite the ref parameter, the cursor is left where it was.
    /// </summary>
    private int PeekInt32(byte[] data, ref int offset)
    {
        return BitConverter.ToInt32(data, offset);
    }

    /// <summary>
    /// Bytes are stored blue, green, red, alpha. For example, 0x10 0x20 0x30 0xFF gives an opaque
    /// colour with R = 0x30, G = 0x20 and B = 0x10.
    /// </summary>
    private Color ReadColor(byte[] data, ref int offset)
    {
        if (data == null)
        {
            throw new ArgumentNullException(PdfNamedAction.b(string.Empty, 5));
        }
        byte blue = data[offset];
        offset += 1;
        byte green = data[offset];
        offset += 1;
        byte red = data[offset];
        offset += 1;
        byte alpha = data[offset];
        offset += 1;
        return Color.FromArgb(alpha, red, green, blue);
    }

    /// <summary>
    /// The six elements go to the Matrix constructor in stored order: m11, m12, m21, m22, dx, dy.
    /// </summary>
    private Matrix ReadMatrix(byte[] data, ref int offset, int size)
    {
        if (data == null)
        {
            throw new ArgumentNullException(PdfNamedAction.b(string.Empty, 7));
        }
        float[] elements = new float[6];
        for (int i = 0; i < elements.Length; i++)
        {
            float element = jny(data, offset, size);
            offset += size;
            elements[i] = element;
        }
        return new Matrix(elements[0], elements[1], elements[2], elements[3], elements[4], elements[5]);
    }

    /// <summary>
    /// The combine mode sits in bits 8–15 of the flags, the same bits ProcessObject uses for the
    /// object type.
    /// </summary>
    private CombineMode GetCombineMode(int flags)
    {
        int value = flags >> 8 & 255;
        return (CombineMode)value;
    }

    private MatrixOrder GetMatrixOrder(int flags)
    {
        if ((flags & 8192) != 0)
        {
            return MatrixOrder.Append;
        }
        return MatrixOrder.Prepend;
    }

    /// <summary>
    /// Reads a count prefix, then that many floats at the given size, after checking they fit.
    /// </summary>
    private float[] ReadFloats(byte[] data, ref int offset, int size)
    {
        if (data == null)
        {
            throw new ArgumentNullException(PdfNamedAction.b(string.Empty, 1));
        }
        int count = BitConverter.ToInt32(data, offset);
        offset += ByteSizes.jnm;
        EnsureAvailable(data, offset, count, size);
        float[] values = new float[count];
        for (int i = 0; i < count; i++)
        {
            float value = jny(data, offset, size);
            offset += size;
            values[i] = value;
        }
        return values;
    }

    /// <summary>
    /// Skips one int before the path, then delegates to ReadPath.
    /// </summary>
    private GraphicsPath ReadRegionPath(byte[] data, ref int offset, int size)
    {
        if (data == null)
        {
            throw new ArgumentNullException(PdfNamedAction.b(string.Empty, 0));
        }
        offset += ByteSizes.jnm;
        return ReadPath(data, ref offset);
    }

    /// <summary>
    /// A node is a type int followed by its data. An unlisted type returns null, which makes
    /// CombineRegions throw ArgumentNullException when that node is combined.
    /// </summary>
    private Region ReadRegionNode(byte[] data, ref int offset, int size)
    {
        if (data == null)
        {
            throw new ArgumentNullException(PdfNamedAction.b(string.Empty, 6));
        }
        Region region = null;
        int value = BitConverter.ToInt32(data, offset);
        offset += ByteSizes.jnm;
        ObjectRegionInitState state = (ObjectRegionInitState)value;
        switch (state)
        {
            case ObjectRegionInitState.Rectangle:
                RectangleF rect = ReadRectangleF(data, ref offset, size);
                region = new Region(rect);
                break;
            case ObjectRegionInitState.GraphpicsPath:
                GraphicsPath path = ReadRegionPath(data, ref offset, size);
                if (path != null)
                {
                    region = new Region(path);
                }
                break;
            case ObjectRegionInitState.Empty:
                region = new Region(RectangleF.Empty);
                region.MakeEmpty();
                break;
            case ObjectRegionInitState.Infinity:
                region = new Region();
                region.MakeInfinite();
                break;
        }
        return region;
    }

    /// <summary>
    /// Replace returns a clone of the source instead of changing target. The other listed modes
    /// change target in place. Any other mode value returns target unchanged.
    /// </summary>
    private Region CombineRegions(Region target, Region source, CombineMode mode)
    {
        if (target == null)
        {
            throw new ArgumentNullException(PdfNamedAction.b(string.Empty, 13));
        }
        if (source == null)
        {
            throw new ArgumentNullException(PdfNamedAction.b(string.Empty, 13));
        }
        switch (mode)
        {
            case CombineMode.Replace:
                target = source.Clone();
                break;
            case CombineMode.Intersect:
                target.Intersect(source);
                break;
            case CombineMode.Union:
                target.Union(source);
                break;
            case CombineMode.Xor:
                target.Xor(source);
                break;
            case CombineMode.Exclude:
                target.Exclude(source);
                break;
            case CombineMode.Complement:
                target.Complement(source);
                break;
        }
        return target;
    }

    /// <summary>
    /// The object id is the low byte of the flags. For example, 0x8205 gives id 5.
    /// </summary>
    private int GetObjectId(int flags)
    {
        return flags & 255;
    }

    /// <summary>
    /// Bit 0x8000 means the brush field holds an inline colour instead of a table id.
    /// </summary>
    private bool HasInlineColor(int flags)
    {
        return (flags & 32768) > 0;
    }

    /// <summary>
    /// Flag bit 0x2000 selects Winding and its absence Alternate. The same bit means append order
    /// in GetMatrixOrder.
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
    /// Both branches consume four bytes here: a colour through ReadColor, or an Int32 id that is
    /// looked up in the object table.
    /// </summary>
    private Brush ReadBrush(byte[] data, ref int offset, int flags)
    {
        Brush brush;
        if (HasInlineColor(flags))
        {
            Color color = ReadColor(data, ref offset);
            brush = new SolidBrush(color);
        }
        else
        {
            int brushId = BitConverter.ToInt32(data, offset);
            offset += ByteSizes.jnm;
            brush = Objects.mrh(brushId);
        }
        return brush;
    }

    /// <summary>
    /// Reads four Int32 values in x, y, width, height order. Only the EMF header uses this integer
    /// form.
    /// </summary>
    private Rectangle ReadRectangle(byte[] data, ref int offset)
    {
        int size = ByteSizes.jnm;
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
    /// A GetDC record in a metafile that jnx().job() does not report as EmfPlusDual starts a
    /// section. Each following record in the EMF range is replayed through PlayRecord, and the
    /// first record outside that range ends the section. The GetDC record itself is also played by
    /// the dispatch switch.
    /// </summary>
    private void ForwardGdiRecord(EmfPlusRecordType recordType, int flags, int dataSize, IntPtr data, PlayRecordCallback callbackData)
    {
        if (recordType == EmfPlusRecordType.GetDC && job() != MetafileType.EmfPlusDual)
        {
            inMetafileRecord = true;
            return;
        }
        if (!inMetafileRecord)
        {
            return;
        }
        if (recordType >= EmfPlusRecordType.EmfMin && recordType <= EmfPlusRecordType.EmfMax)
        {
            PlayRecord(recordType, flags, dataSize, data, callbackData);
            return;
        }
        inMetafileRecord = false;
    }

    /// <summary>
    /// Only NaN components fail. Infinite, negative or zero sizes pass.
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
    /// Encodes at quality 100 with the first encoder whose MIME type matches the given string. If
    /// none matches, the stream is returned empty but not null. Any exception sets it to null, and
    /// the caller then draws the original image.
    /// </summary>
    private void SaveImageToStream(Image image, out MemoryStream stream)
    {
        try
        {
            EncoderParameter quality = new EncoderParameter(System.Drawing.Imaging.Encoder.Quality, 100L);
            EncoderParameters parameters = new EncoderParameters(1);
            parameters.Param[0] = quality;
            ImageCodecInfo[] encoders = ImageCodecInfo.GetImageEncoders();
            ImageCodecInfo encoder = null;
            stream = new MemoryStream();
            foreach (ImageCodecInfo candidate in encoders)
            {
                if (candidate.MimeType == PdfNamedAction.b(string.Empty, 9))
                {
                    encoder = candidate;
                    break;
                }
            }
            if (encoder != null)
            {
                image.Save(stream, encoder, parameters);
            }
        }
        catch (Exception)
        {
            stream = null;
        }
    }

    /// <summary>
    /// Returns true for any character in the Unicode Devanagari block, U+0900 to U+097F.
    /// </summary>
    private bool ContainsDevanagari(string text)
    {
        foreach (char c in text)
        {
            if (c >= 2304 && c <= 2431)
            {
                return true;
            }
        }
        return false;
    }
}

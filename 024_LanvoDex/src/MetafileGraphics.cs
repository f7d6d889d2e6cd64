/*
 * Plays back an EMF or EMF+ metafile record by record and turns each drawing, state, transform and
 * clip record into calls on the PDF graphics context returned by ojz(). EnumerateProc gives GDI+
 * enumeration a delegate to EnumerateRecord, which copies each record's bytes into a managed
 * array, offers the record to PlayEmfRecord and then dispatches it by type. Object records build
 * pens, brushes, paths, regions, images, fonts and string formats from those bytes and store them
 * in a lazily created MetafileObjectTable under the id in the low byte of the flags, where later
 * drawing records look them up. Save and BeginContainer store state objects under a stack index
 * that Restore and EndContainer read back. Parsing walks a running offset through the ReadX
 * helpers, so every field must be read or skipped in the order it is laid out.
 */
using System;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Drawing.Imaging;
using System.Drawing.Text;
using System.IO;
using System.Runtime.InteropServices;
using System.Text;

internal partial class MetafileGraphics : EmfPlayer
{
    /// <summary>
    /// Returns the type given to the first constructor; the context-based constructor never assigns
    /// fileType, so there it reports the zero value of MetafileType.
    /// </summary>
    public override MetafileType MetafileKind()
    {
        return fileType;
    }

    /// <summary>
    /// Creates the table on first use, so it stays null until a record needs it, and teardown can
    /// set it back to null so a later call builds a fresh one.
    /// </summary>
    private MetafileObjectTable GetRegistry()
    {
        if (registry == null)
        {
            registry = new MetafileObjectTable();
        }
        return registry;
    }

    /// <summary>
    /// Builds a player for a metafile of known type and page size; both unit convertors come from
    /// the page width and height, and isActive starts true so FillRects may still drop an
    /// unsuitable fill.
    /// </summary>
    public MetafileGraphics(MetafileType type, SizeF size) : base(size)
    {
        this.isActive = true;
        this.fileType = type;
        this.widthConvertor = new LanvoDex.Graphics.PdfUnitConvertor(size.Width);
        this.heightConvertor = new LanvoDex.Graphics.PdfUnitConvertor(size.Height);
    }

    /// <summary>
    /// Builds a player over an existing PDF graphics context; fileType is not assigned here, so
    /// PlayEmfRecord never sees EmfPlusDual from MetafileKind for players made this way.
    /// </summary>
    public MetafileGraphics(PdfGraphicsContext context, SizeF size) : base(context)
    {
        this.isActive = true;
        this.widthConvertor = new LanvoDex.Graphics.PdfUnitConvertor(size.Width);
        this.heightConvertor = new LanvoDex.Graphics.PdfUnitConvertor(size.Height);
    }

    /// <summary>
    /// Runs the base teardown first, then disposes the object table and the cap path left by
    /// ReadPen and nulls both fields.
    /// </summary>
    public override void __n5feceb66ffc86f38d952786c()
    {
        base.__n5feceb66ffc86f38d952786c();
        if (registry != null)
        {
            registry.Dispose();
            registry = null;
        }
        if (currentPath != null)
        {
            currentPath.Dispose();
            currentPath = null;
        }
    }

    /// <summary>
    /// Hands GDI+ enumeration a delegate bound to EnumerateRecord, so every record of the metafile
    /// passes through that method.
    /// </summary>
    protected override Graphics.EnumerateMetafileProc EnumerateProc()
    {
        return new Graphics.EnumerateMetafileProc(EnumerateRecord);
    }

    /// <summary>
    /// Handles one enumerated record and always returns true, so enumeration carries on even after
    /// a record fails to parse.
    /// </summary>
    private bool EnumerateRecord(EmfPlusRecordType recordType, int flags, int dataSize, IntPtr data, PlayRecordCallback callback)
    {
        // The bytes are copied so the parsers can index them with BitConverter; when the pointer
        // is zero the array is still dataSize long but left all zeros.
        byte[] recordData = new byte[dataSize];
        if (data != IntPtr.Zero)
        {
            Marshal.Copy(data, recordData, 0, dataSize);
        }
        // Every record is offered to PlayEmfRecord before any parsing, whether or not the switch
        // below also handles it.
        PlayEmfRecord(recordType, flags, dataSize, data, callback);
        try
        {
            // The EMF header and EOF records are tested ahead of the EMF+ switch; EmfHeader sets
            // up the page and starts playback, and both EmfEof and the EMF+ EndOfFile record end
            // it.
            if (recordType == EmfPlusRecordType.EmfHeader)
            {
                ProcessEmfHeader(recordData);
            }
            else if (recordType == EmfPlusRecordType.EmfEof)
            {
                EndPlayback();
            }
            else
            {
                // Each handler gets the copied bytes and, where needed, the flags, whose low byte
                // is an object id and whose higher bits carry per-record options read by
                // GetCoordinateSize, GetCombineMode, GetMatrixOrder, GetFillMode and IsColorBrush.
                switch (recordType)
                {
                    case EmfPlusRecordType.Header:
                        ProcessHeader(recordData, flags);
                        break;
                    case EmfPlusRecordType.EndOfFile:
                        EndPlayback();
                        break;
                    case EmfPlusRecordType.Object:
                        ReadObject(recordData, flags);
                        break;
                    case EmfPlusRecordType.Clear:
                        Clear(recordData);
                        break;
                    case EmfPlusRecordType.FillRects:
                        FillRects(recordData, flags);
                        break;
                    case EmfPlusRecordType.DrawRects:
                        DrawRects(recordData, flags);
                        break;
                    case EmfPlusRecordType.FillPolygon:
                        FillPolygon(recordData, flags);
                        break;
                    case EmfPlusRecordType.DrawLines:
                        DrawLines(recordData, flags);
                        break;
                    case EmfPlusRecordType.FillEllipse:
                        FillEllipse(recordData, flags);
                        break;
                    case EmfPlusRecordType.DrawEllipse:
                        DrawEllipse(recordData, flags);
                        break;
                    case EmfPlusRecordType.FillPie:
                        FillPie(recordData, flags);
                        break;
                    case EmfPlusRecordType.DrawPie:
                        DrawPie(recordData, flags);
                        break;
                    case EmfPlusRecordType.DrawArc:
                        DrawArc(recordData, flags);
                        break;
                    case EmfPlusRecordType.FillRegion:
                        FillRegion(recordData, flags);
                        break;
                    case EmfPlusRecordType.FillPath:
                        FillPath(recordData, flags);
                        break;
                    case EmfPlusRecordType.DrawPath:
                        DrawPath(recordData, flags);
                        break;
                    case EmfPlusRecordType.FillClosedCurve:
                        FillClosedCurve(recordData, flags);
                        break;
                    case EmfPlusRecordType.DrawClosedCurve:
                        DrawClosedCurve(recordData, flags);
                        break;
                    case EmfPlusRecordType.DrawCurve:
                        DrawCurve(recordData, flags);
                        break;
                    case EmfPlusRecordType.DrawBeziers:
                        DrawBeziers(recordData, flags);
                        break;
                    case EmfPlusRecordType.DrawImage:
                        DrawImage(recordData, flags);
                        break;
                    case EmfPlusRecordType.DrawImagePoints:
                        DrawImagePoints(recordData, flags);
                        break;
                    case EmfPlusRecordType.DrawString:
                        DrawString(recordData, flags);
                        break;
                    case EmfPlusRecordType.SetRenderingOrigin:
                        SetRenderingOrigin(recordData);
                        break;
                    case EmfPlusRecordType.SetAntiAliasMode:
                        SetAntiAliasMode(recordData, flags);
                        break;
                    case EmfPlusRecordType.SetTextRenderingHint:
                        SetTextRenderingHint(flags);
                        break;
                    case EmfPlusRecordType.SetTextContrast:
                        SetTextContrast(flags);
                        break;
                    case EmfPlusRecordType.SetInterpolationMode:
                        SetInterpolationMode(recordData, flags);
                        break;
                    case EmfPlusRecordType.SetPixelOffsetMode:
                        SetPixelOffsetMode(recordData, flags);
                        break;
                    case EmfPlusRecordType.SetCompositingMode:
                        SetCompositingMode(recordData, flags);
                        break;
                    case EmfPlusRecordType.SetCompositingQuality:
                        SetCompositingQuality(recordData, flags);
                        break;
                    case EmfPlusRecordType.Save:
                        SaveGraphicsState(recordData);
                        break;
                    case EmfPlusRecordType.Restore:
                        RestoreGraphicsState(recordData);
                        break;
                    case EmfPlusRecordType.BeginContainer:
                        BeginContainer(recordData, flags);
                        break;
                    case EmfPlusRecordType.BeginContainerNoParams:
                        BeginContainerNoParams(recordData);
                        break;
                    case EmfPlusRecordType.EndContainer:
                        EndContainer(recordData);
                        break;
                    case EmfPlusRecordType.SetWorldTransform:
                        SetWorldTransform(recordData);
                        break;
                    case EmfPlusRecordType.ResetWorldTransform:
                        ResetWorldTransform(recordData);
                        break;
                    case EmfPlusRecordType.MultiplyWorldTransform:
                        MultiplyWorldTransform(recordData, flags);
                        break;
                    case EmfPlusRecordType.TranslateWorldTransform:
                        TranslateWorldTransform(recordData, flags);
                        break;
                    case EmfPlusRecordType.ScaleWorldTransform:
                        ScaleWorldTransform(recordData, flags);
                        break;
                    case EmfPlusRecordType.RotateWorldTransform:
                        RotateWorldTransform(recordData, flags);
                        break;
                    case EmfPlusRecordType.SetPageTransform:
                        // A page transform record is acted on only while vba() returns false;
                        // van(true) is called just before SetPageTransform runs.
                        if (!ojz().vba())
                        {
                            ojz().van(true);
                            SetPageTransform(recordData, flags);
                        }
                        break;
                    case EmfPlusRecordType.ResetClip:
                        ResetClip(recordData);
                        break;
                    case EmfPlusRecordType.SetClipRect:
                        SetClipRect(recordData, flags);
                        break;
                    case EmfPlusRecordType.SetClipPath:
                        SetClipPath(recordData, flags);
                        break;
                    case EmfPlusRecordType.SetClipRegion:
                        SetClipRegion(recordData, flags);
                        break;
                    case EmfPlusRecordType.OffsetClip:
                        OffsetClip(recordData);
                        break;
                    case EmfPlusRecordType.DrawDriverString:
                        DrawDriverString(recordData, flags);
                        break;
                    default:
                        // Record types without their own case here go to PlayRecord.
                        PlayRecord(recordType, flags, dataSize, data, callback);
                        break;
                }
            }
        }
        catch
        {
        }
        // Any exception from a handler, such as a read past the end of a short record or an
        // ArgumentOutOfRangeException from CheckCount, is caught above and discarded, and the
        // record counts as played.
        return true;
    }

    /// <summary>
    /// Ignores both the bytes and the flags; the unit from okg() is passed to ojz().van unless it
    /// is Display, and the value from oke() goes to ojz().vai unless it equals 1.
    /// </summary>
    private void ProcessHeader(byte[] data, int flags)
    {
        if (okg() != GraphicsUnit.Display)
        {
            ojz().van(okg());
        }
        if (oke() != 1f)
        {
            ojz().vai(oke());
        }
    }

    private void ProcessEmfHeader(byte[] data)
    {
        if (data == null)
        {
            throw new ArgumentNullException(Strings.l);
        }
        // The header opens with two rectangles of four Int32 fields each, followed by ten Int32
        // fields that are read only to step the offset past them.
        int intSize = EmfRecordBase.ojo;
        int offset = 0;
        // Only the first rectangle is kept; ReadRectangle takes its fields as x, y, width and
        // height.
        Rectangle bounds = ReadRectangle(data, ref offset);
        ReadRectangle(data, ref offset);
        BitConverter.ToInt32(data, offset);
        offset = offset + intSize;
        BitConverter.ToInt32(data, offset);
        offset = offset + intSize;
        BitConverter.ToInt32(data, offset);
        offset = offset + intSize;
        BitConverter.ToInt32(data, offset);
        offset = offset + intSize;
        BitConverter.ToInt32(data, offset);
        offset = offset + intSize;
        BitConverter.ToInt32(data, offset);
        offset = offset + intSize;
        BitConverter.ToInt32(data, offset);
        offset = offset + intSize;
        BitConverter.ToInt32(data, offset);
        offset = offset + intSize;
        BitConverter.ToInt32(data, offset);
        offset = offset + intSize;
        BitConverter.ToInt32(data, offset);
        offset = offset + intSize;
        // The location is captured before bounds is reset, because both the scaleY test and the
        // translation below need the original origin.
        PointF origin = bounds.Location;
        // A non-zero origin grows the size by one in each direction and moves bounds to zero:
        // bounds (10, 20, 100, 50) become (0, 0, 101, 51) while origin stays (10, 20).
        if (origin != PointF.Empty)
        {
            bounds.Width = bounds.Width + 1;
            bounds.Height = bounds.Height + 1;
            bounds.Location = Point.Empty;
        }
        SizeF pageSize;
        // When vbb() is true the page takes the adjusted bounds size, which makes the width scale
        // 1; otherwise the size of vas() is used.
        if (ojz().vbb())
        {
            pageSize = bounds.Size;
        }
        else
        {
            pageSize = ojz().vas().Size;
        }
        float scaleX;
        // A matching width gives scale 1; otherwise the ratio is taken, so a page width of 202
        // over a bounds width of 101 gives 2.
        if (pageSize.Width == bounds.Width)
        {
            scaleX = 1f;
        }
        else
        {
            scaleX = pageSize.Width / bounds.Width;
        }
        float scaleY;
        // The height test adds origin.Y to the page height: with page height 51, origin.Y 20 and
        // bounds height 51, 71 differs from 51, so the ratio 51 / 51 = 1 is computed instead.
        if (pageSize.Height + origin.Y == bounds.Height)
        {
            scaleY = 1f;
        }
        else
        {
            scaleY = pageSize.Height / bounds.Height;
        }
        PointF translation = PointF.Empty;
        if (origin != PointF.Empty)
        {
            // The translation moves the origin back toward zero with a margin of two units, so
            // origin (10, 20) gives (-8, -18).
            translation = new PointF(-origin.X + 2f, -origin.Y + 2f);
        }
        // The transform is sent only when both origin coordinates are non-negative; a negative
        // origin leaves the context unchanged, but playback still begins.
        if (origin.X >= 0f && origin.Y >= 0f)
        {
            ojz().vai(translation, new SizeF(scaleX, scaleY));
        }
        BeginPlayback();
    }

    /// <summary>
    /// Starts playback on the context through vbo(); called at the end of ProcessEmfHeader.
    /// </summary>
    private void BeginPlayback()
    {
        ojz().vbo();
    }

    /// <summary>
    /// Ends playback on the context through vbp(); reached from both the EmfEof and the EMF+
    /// EndOfFile case.
    /// </summary>
    private void EndPlayback()
    {
        ojz().vbp();
    }

    /// <summary>
    /// Skipped entirely when vbb() is true, before the null check. Reads destination and source
    /// rectangles at the ojq step, casts the whole flags value to GraphicsUnit, opens a container
    /// on the context and stores it in the table under the stack index, where EndContainer fetches
    /// it.
    /// </summary>
    private void BeginContainer(byte[] data, int flags)
    {
        if (ojz().vbb())
        {
            return;
        }
        if (data == null)
        {
            throw new ArgumentNullException(Strings.l);
        }
        int offset = 0;
        int floatSize = EmfRecordBase.ojq;
        RectangleF destination = ReadRectangleF(data, ref offset, floatSize);
        RectangleF source = ReadRectangleF(data, ref offset, floatSize);
        GraphicsUnit unit = (GraphicsUnit)flags;
        GraphicsContainer container = ojz().vai(destination, source, unit);
        // PeekInt32 does not advance offset, which is harmless because nothing is read after the
        // stack index.
        int stackIndex = PeekInt32(data, ref offset);
        GetRegistry().__n6b86b273ff34fce19d6b804e(stackIndex, (object)container);
    }

    /// <summary>
    /// Opens a container with no rectangles; the stack index is the first Int32 of the record and
    /// keys the container in the table for EndContainer.
    /// </summary>
    private void BeginContainerNoParams(byte[] data)
    {
        if (data == null)
        {
            throw new ArgumentNullException(Strings.l);
        }
        GraphicsContainer container = ojz().vbj();
        int offset = 0;
        int stackIndex = PeekInt32(data, ref offset);
        GetRegistry().__n6b86b273ff34fce19d6b804e(stackIndex, (object)container);
    }

    /// <summary>
    /// The record is one colour in B, G, R, A byte order, passed to the context through vai.
    /// </summary>
    private void Clear(byte[] data)
    {
        if (data == null)
        {
            throw new ArgumentNullException(Strings.l);
        }
        int offset = 0;
        Color color = ReadColor(data, ref offset);
        ojz().vai(color);
    }

    /// <summary>
    /// Uses the pen stored under the flags' object id and returns quietly when that id holds no
    /// Pen. The two angles always use the ojq step, while the bounding rectangle uses
    /// GetCoordinateSize, which follows bit 0x4000 of the flags.
    /// </summary>
    private void DrawArc(byte[] data, int flags)
    {
        if (data == null)
        {
            throw new ArgumentNullException(Strings.l);
        }
        Pen pen = GetRegistry().tek(GetObjectId(flags)) as Pen;
        if (pen == null)
        {
            return;
        }
        int size = EmfRecordBase.ojq;
        int offset = 0;
        float startAngle = __n5feceb66ffc86f38d952786c(data, offset, size);
        offset = offset + size;
        float sweepAngle = __n5feceb66ffc86f38d952786c(data, offset, size);
        offset = offset + size;
        size = GetCoordinateSize(flags);
        RectangleF rect = ReadRectangleF(data, ref offset, size);
        ojz().van(pen, rect, startAngle, sweepAngle);
    }

    /// <summary>
    /// The point count is the first Int32 of the record, and ReadPoints checks that count points of
    /// two coordinates fit in the remaining bytes before reading any.
    /// </summary>
    private void DrawBeziers(byte[] data, int flags)
    {
        if (data == null)
        {
            throw new ArgumentNullException(Strings.l);
        }
        Pen pen = GetRegistry().tek(GetObjectId(flags)) as Pen;
        if (pen == null)
        {
            return;
        }
        int offset = 0;
        int size = EmfRecordBase.ojo;
        int count = BitConverter.ToInt32(data, offset);
        offset = offset + size;
        size = GetCoordinateSize(flags);
        PointF[] points = ReadPoints(data, ref offset, count, size);
        ojz().vap(pen, points);
    }

    /// <summary>
    /// Reads tension, point count and points; the fill mode handed to the context is fixed to
    /// Winding rather than taken from the flags.
    /// </summary>
    private void DrawClosedCurve(byte[] data, int flags)
    {
        Pen pen = GetRegistry().tek(GetObjectId(flags)) as Pen;
        int offset = 0;
        float tension = __n5feceb66ffc86f38d952786c(data, offset, EmfRecordBase.ojo);
        offset = offset + EmfRecordBase.ojo;
        int count = BitConverter.ToInt32(data, offset);
        offset = offset + EmfRecordBase.ojo;
        PointF[] points = ReadPoints(data, ref offset, count, GetCoordinateSize(flags));
        LanvoDex.Graphics.PdfFillMode fillMode = LanvoDex.Graphics.PdfFillMode.Winding;
        ojz().vai(pen, points, tension, fillMode);
    }

    /// <summary>
    /// Reads tension, a segment offset and a third value that is only stepped over, then the
    /// points. The cap path points left by the last ReadPen call travel with the curve, or null if
    /// none, and the segment offset is truncated to int, so 2.7 becomes 2.
    /// </summary>
    private void DrawCurve(byte[] data, int flags)
    {
        if (data == null)
        {
            throw new ArgumentNullException(Strings.l);
        }
        Pen pen = GetRegistry().tek(GetObjectId(flags)) as Pen;
        int offset = 0;
        float tension = __n5feceb66ffc86f38d952786c(data, offset, EmfRecordBase.ojo);
        offset = offset + EmfRecordBase.ojo;
        float segmentOffset = __n5feceb66ffc86f38d952786c(data, offset, EmfRecordBase.ojo);
        offset = offset + EmfRecordBase.ojo;
        __n5feceb66ffc86f38d952786c(data, offset, EmfRecordBase.ojo);
        offset = offset + EmfRecordBase.ojo;
        int count = BitConverter.ToInt32(data, offset);
        offset = offset + EmfRecordBase.ojo;
        PointF[] points = ReadPoints(data, ref offset, count, GetCoordinateSize(flags));
        PointF[] pathPoints = null;
        if (currentPath != null)
        {
            pathPoints = currentPath.PathPoints;
        }
        ojz().vai(pen, points, pathPoints, (int)segmentOffset, 1, tension);
    }

    /// <summary>
    /// The bounding rectangle uses the coordinate size chosen by the flags; an id that holds no Pen
    /// makes the record a no-op.
    /// </summary>
    private void DrawEllipse(byte[] data, int flags)
    {
        if (data == null)
        {
            throw new ArgumentNullException(Strings.l);
        }
        Pen pen = GetRegistry().tek(GetObjectId(flags)) as Pen;
        if (pen == null)
        {
            return;
        }
        int offset = 0;
        int size = GetCoordinateSize(flags);
        RectangleF rect = ReadRectangleF(data, ref offset, size);
        ojz().vai(pen, rect);
    }

    /// <summary>
    /// Draws the image stored under the flags' id. Layout: image attributes id, source unit, source
    /// rectangle at the ojq step, then destination rectangle at the coordinate size from the flags.
    /// </summary>
    private void DrawImage(byte[] data, int flags)
    {
        if (data == null)
        {
            throw new ArgumentNullException(Strings.l);
        }
        Image image = GetRegistry().tek(GetObjectId(flags)) as Image;
        if (image == null)
        {
            return;
        }
        int offset = 0;
        int size = EmfRecordBase.ojo;
        int attributesId = BitConverter.ToInt32(data, offset);
        if (attributesId >= 0)
        {
            GetRegistry().tek(attributesId);
        }
        offset = offset + size;
        GraphicsUnit unit = (GraphicsUnit)BitConverter.ToInt32(data, offset);
        offset = offset + size;
        size = EmfRecordBase.ojq;
        RectangleF source = ReadRectangleF(data, ref offset, size);
        size = GetCoordinateSize(flags);
        RectangleF destination = ReadRectangleF(data, ref offset, size);
        // Bitmaps that are not already PNG are re-encoded to PNG and the decoded copy is drawn;
        // the copy and its stream are disposed right after the context call, so the context must
        // be finished with the image by then.
        MemoryStream stream = ToPngStream(image);
        if (stream == null)
        {
            ojz().vai(image, destination, source, unit);
        }
        else
        {
            Image converted = Image.FromStream(stream);
            ojz().vai(converted, destination, source, unit);
            converted.Dispose();
            stream.Dispose();
            converted = null;
            stream = null;
        }
    }

    /// <summary>
    /// Same flow as DrawImage, but the destination is a list of points, and a negative attributes
    /// id, or an id holding something other than ImageAttributes, passes null attributes.
    /// </summary>
    private void DrawImagePoints(byte[] data, int flags)
    {
        if (data == null)
        {
            throw new ArgumentNullException(Strings.l);
        }
        Image image = GetRegistry().tek(GetObjectId(flags)) as Image;
        if (image == null)
        {
            return;
        }
        int offset = 0;
        int size = EmfRecordBase.ojo;
        int attributesId = BitConverter.ToInt32(data, offset);
        offset = offset + size;
        ImageAttributes attributes;
        if (attributesId >= 0)
        {
            attributes = GetRegistry().tek(attributesId) as ImageAttributes;
        }
        else
        {
            attributes = null;
        }
        GraphicsUnit unit = (GraphicsUnit)BitConverter.ToInt32(data, offset);
        offset = offset + size;
        size = EmfRecordBase.ojq;
        RectangleF source = ReadRectangleF(data, ref offset, size);
        int count = BitConverter.ToInt32(data, offset);
        offset = offset + size;
        size = GetCoordinateSize(flags);
        PointF[] points = ReadPoints(data, ref offset, count, size);
        MemoryStream stream = ToPngStream(image);
        if (stream == null)
        {
            ojz().vai(image, points, source, unit, attributes);
        }
        else
        {
            Image converted = Image.FromStream(stream);
            ojz().vai(converted, points, source, unit, attributes);
            converted.Dispose();
            stream.Dispose();
            converted = null;
            stream = null;
        }
    }

    /// <summary>
    /// Reads a point count and the points and draws them as connected lines with the stored pen; an
    /// id with no Pen draws nothing.
    /// </summary>
    private void DrawLines(byte[] data, int flags)
    {
        if (data == null)
        {
            throw new ArgumentNullException(Strings.l);
        }
        Pen pen = GetRegistry().tek(GetObjectId(flags)) as Pen;
        if (pen == null)
        {
            return;
        }
        int offset = 0;
        int size = EmfRecordBase.ojo;
        int count = BitConverter.ToInt32(data, offset);
        offset = offset + size;
        size = GetCoordinateSize(flags);
        PointF[] points = ReadPoints(data, ref offset, count, size);
        ojz().vai(pen, points);
    }

    /// <summary>
    /// The pen id is the first Int32 of the data while the path id is the flags' low byte; both
    /// must resolve to the right types or the record is dropped.
    /// </summary>
    private void DrawPath(byte[] data, int flags)
    {
        if (data == null)
        {
            throw new ArgumentNullException(Strings.l);
        }
        int penId = BitConverter.ToInt32(data, 0);
        Pen pen = GetRegistry().tek(penId) as Pen;
        GraphicsPath path = GetRegistry().tek(GetObjectId(flags)) as GraphicsPath;
        if (pen != null && path != null)
        {
            ojz().vai(pen, path);
        }
    }

    /// <summary>
    /// Layout matches DrawArc: two angles at the ojq step, then the rectangle at the coordinate
    /// size from the flags.
    /// </summary>
    private void DrawPie(byte[] data, int flags)
    {
        if (data == null)
        {
            throw new ArgumentNullException(Strings.l);
        }
        Pen pen = GetRegistry().tek(GetObjectId(flags)) as Pen;
        if (pen == null)
        {
            return;
        }
        int offset = 0;
        int size = EmfRecordBase.ojq;
        float startAngle = __n5feceb66ffc86f38d952786c(data, offset, size);
        offset = offset + size;
        float sweepAngle = __n5feceb66ffc86f38d952786c(data, offset, size);
        offset = offset + size;
        size = GetCoordinateSize(flags);
        RectangleF rect = ReadRectangleF(data, ref offset, size);
        ojz().vai(pen, rect, startAngle, sweepAngle);
    }

    /// <summary>
    /// Validates the whole array before reading: count rectangles of four coordinates each must
    /// fit, so 3 rectangles at coordinate size s need 12 times s bytes after the count.
    /// </summary>
    private void DrawRects(byte[] data, int flags)
    {
        if (data == null)
        {
            throw new ArgumentNullException(Strings.l);
        }
        Pen pen = GetRegistry().tek(GetObjectId(flags)) as Pen;
        if (pen == null)
        {
            return;
        }
        int offset = 0;
        int size = EmfRecordBase.ojo;
        int count = BitConverter.ToInt32(data, offset);
        offset = offset + size;
        size = GetCoordinateSize(flags);
        CheckCount(data, offset, count, 4 * size);
        RectangleF[] rects = new RectangleF[count];
        for (int i = 0; i < count; i++)
        {
            RectangleF rect = ReadRectangleF(data, ref offset, size);
            rects[i] = rect;
        }
        ojz().vai(pen, rects);
    }

    private void DrawString(byte[] data, int flags)
    {
        if (data == null)
        {
            throw new ArgumentNullException(Strings.l);
        }
        int offset = 0;
        int floatSize = EmfRecordBase.ojq;
        bool drawAsPath = false;
        bool isColorBrush;
        // The font comes from the table by the flags' id through tei; the brush is an inline
        // colour or a table id, and isColorBrush tells whether a new brush was made here and must
        // be disposed at the end.
        Font font = GetRegistry().tei(GetObjectId(flags));
        Brush brush = ReadBrushOrColor(data, ref offset, flags, out isColorBrush);
        // vap(false) runs for every string; vap(true) is called only when a cached embedded font
        // replaces the requested one below.
        ojz().vap(false);
        // A negative format id means no StringFormat; a non-negative id that holds some other type
        // also leaves format null.
        int formatId = BitConverter.ToInt32(data, offset);
        offset = offset + EmfRecordBase.ojo;
        StringFormat format;
        if (formatId >= 0)
        {
            format = GetRegistry().tek(formatId) as StringFormat;
        }
        else
        {
            format = null;
        }
        // length counts UTF-16 code units, so the text spans length times 2 bytes after the layout
        // rectangle; 5 units take 10 bytes.
        int length = BitConverter.ToInt32(data, offset);
        offset = offset + EmfRecordBase.ojo;
        // The layout rectangle always uses the ojq step, whatever the flags' coordinate bit says.
        RectangleF layout = ReadRectangleF(data, ref offset, floatSize);
        char[] chars = Encoding.Unicode.GetChars(data, offset, length * 2);
        string text = new string(chars);
        // Font substitution happens only when ComplexScriptDetector.__n4b227777d4dd1fc61c6f884f
        // returns true for the text and the PDF TrueType font reports false from GetLineInFont.
        if (ComplexScriptDetector.__n4b227777d4dd1fc61c6f884f(text))
        {
            LanvoDex.Graphics.PdfFontBase pdfFont = new LanvoDex.Graphics.PdfTrueTypeFont(font);
            if (!pdfFont.GetLineInFont(text))
            {
                // Right-to-left formats switch to Sylfaen at the same size and style, and
                // AdjustBaseline moves layout.Y by the difference between the two fonts' metric
                // offsets.
                if (format != null && (format.FormatFlags & StringFormatFlags.DirectionRightToLeft) != 0)
                {
                    Font original = font.Clone() as Font;
                    font = new Font("Sylfaen", font.Size, font.Style);
                    AdjustBaseline(original, font, ref layout);
                    original.Dispose();
                    original = null;
                }
                else if (font.Name.ToLower().Equals("ms sans serif"))
                {
                    // For MS Sans Serif the embedded font cache from vbe() is tried first under
                    // the lower-case original name plus the style suffix from van(font.Style),
                    // then under the bare name; a hit uses the first family of the cached private
                    // collection, and a miss falls back to micross with a baseline shift.
                    string originalName = font.OriginalFontName.ToLowerInvariant();
                    string styledName = string.Concat(originalName, ojz().van(font.Style));
                    if (ojz().vbe().Count > 0 && ojz().vbe().ContainsKey(styledName))
                    {
                        CachedFontEntry embeddedFont = ojz().vbe()[styledName];
                        PrivateFontCollection families = embeddedFont.afyf();
                        font = new Font(families.Families[0], font.Size, font.Style);
                        ojz().vap(true);
                    }
                    else if (ojz().vbe().Count > 0 && ojz().vbe().ContainsKey(originalName))
                    {
                        CachedFontEntry embeddedFont = ojz().vbe()[originalName];
                        PrivateFontCollection families = embeddedFont.afyf();
                        font = new Font(families.Families[0], font.Size, font.Style);
                        ojz().vap(true);
                    }
                    else
                    {
                        Font original = font.Clone() as Font;
                        font = new Font("micross", font.Size, font.Style);
                        AdjustBaseline(original, font, ref layout);
                        original.Dispose();
                        original = null;
                    }
                }
            }
            // Devanagari text is later filled as a path instead of drawn as text; this is decided
            // only inside the complex-script branch, so other text never takes the path route.
            drawAsPath = ContainsDevanagari(text);
        }
        // Euphemia is handled whether or not the complex-script test passed, with the same two
        // cache lookups and a fallback to euphemiaucas.
        if (font.Name.ToLower().Equals("euphemia"))
        {
            string originalName = font.OriginalFontName.ToLowerInvariant();
            string styledName = string.Concat(originalName, ojz().van(font.Style));
            if (ojz().vbe().Count > 0 && ojz().vbe().ContainsKey(styledName))
            {
                CachedFontEntry embeddedFont = ojz().vbe()[styledName];
                PrivateFontCollection families = embeddedFont.afyf();
                font = new Font(families.Families[0], font.Size, font.Style);
                ojz().vap(true);
            }
            else if (ojz().vbe().Count > 0 && ojz().vbe().ContainsKey(originalName))
            {
                CachedFontEntry embeddedFont = ojz().vbe()[originalName];
                PrivateFontCollection families = embeddedFont.afyf();
                font = new Font(families.Families[0], font.Size, font.Style);
                ojz().vap(true);
            }
            else
            {
                Font original = font.Clone() as Font;
                try
                {
                    font = new Font("euphemiaucas", font.Size, font.Style);
                    AdjustBaseline(original, font, ref layout);
                    // Both widths come from MeasureString in points; for bold text the fallback
                    // size drops by 0.01 at a time until it is less than 0.75 points wider than
                    // the original, so widths 100 and 101.2 start the loop.
                    SizeF originalSize = MeasureString(text, original, null);
                    SizeF newSize = MeasureString(text, font, null);
                    if ((font.Style & FontStyle.Bold) == FontStyle.Bold && newSize.Width - originalSize.Width > 0.75)
                    {
                        float fontSize = font.Size;
                        while (newSize.Width - originalSize.Width >= 0.75)
                        {
                            fontSize -= 0.01f;
                            font = new Font(font.Name, fontSize, font.Style);
                            newSize = MeasureString(text, font, null);
                        }
                    }
                }
                finally
                {
                    // The clone of the original font is disposed even if measuring throws.
                    if (original != null)
                    {
                        ((IDisposable)original).Dispose();
                    }
                }
            }
        }
        // Drawing takes one of three routes: a filled path, text with the StringFormat, or text
        // without one; the last two also need a font and a layout rectangle with no NaN field, or
        // nothing is drawn.
        if (drawAsPath)
        {
            GraphicsPath path = new GraphicsPath();
            path.AddString(text, font.FontFamily, (int)font.Style, font.Size, layout, format);
            ojz().vai(brush, path);
            path.Dispose();
        }
        else if (format != null && font != null && IsValidRect(layout))
        {
            ojz().vai(text, font, brush, layout, format);
        }
        else if (font != null && IsValidRect(layout))
        {
            // For a zero-size layout in Sylfaen the size grows in 0.5 steps until the PDF-measured
            // height reaches the font's original GDI Height, since gdiSize.Height minus
            // heightOffset equals that Height and is never re-measured; with Height 16 and PDF
            // height 14 the loop stops once the PDF height is at least 16.
            if (layout.Width == 0f && layout.Height == 0f && font.Name.ToLower().Equals("sylfaen"))
            {
                using (Bitmap bitmap = new Bitmap(1, 1))
                {
                    using (Graphics graphics = Graphics.FromImage(bitmap))
                    {
                        SizeF gdiSize = graphics.MeasureString(text, font);
                        SizeF pdfSize = new LanvoDex.Graphics.PdfTrueTypeFont(font).MeasureString(text);
                        float heightOffset = gdiSize.Height - font.Height;
                        while (gdiSize.Height - heightOffset > pdfSize.Height)
                        {
                            float newFontSize = font.Size + 0.5f;
                            font = new Font(font.Name, newFontSize, font.Style);
                            pdfSize = new LanvoDex.Graphics.PdfTrueTypeFont(font).MeasureString(text);
                        }
                    }
                }
            }
            ojz().vai(text, font, brush, layout);
        }
        // Only a brush built here from an inline colour is disposed; table brushes stay alive for
        // later records.
        if (isColorBrush)
        {
            brush.Dispose();
            brush = null;
        }
    }

    /// <summary>
    /// Measures the text's whole character range on a 1x1 bitmap at 96 dpi with the page unit set
    /// to points, so the size is in points. Null or empty text returns SizeF.Empty without touching
    /// format.
    /// </summary>
    internal SizeF MeasureString(string text, Font font, StringFormat format)
    {
        if (text == null || text.Length == 0)
        {
            return SizeF.Empty;
        }
        bool ownsFormat = false;
        CharacterRange[] ranges = { new CharacterRange(0, text.Length) };
        RectangleF bounds = default(RectangleF);
        if (format == null)
        {
            ownsFormat = true;
            format = CreateMeasureFormat();
        }
        // A format passed in by the caller has its measurable ranges replaced by this single
        // range.
        format.SetMeasurableCharacterRanges(ranges);
        Bitmap bitmap = new Bitmap(1, 1);
        try
        {
            bitmap.SetResolution(96, 96);
            Graphics graphics = Graphics.FromImage(bitmap);
            try
            {
                graphics.PageUnit = GraphicsUnit.Point;
                Region[] regions = graphics.MeasureCharacterRanges(text, font, new Rectangle(0, 0, Int32.MaxValue, Int32.MaxValue), format);
                bounds = regions[0].GetBounds(graphics);
                // The left inset is added twice to the width: bounds at X 1.5 with width 40 give
                // 43.
                bounds.Width = bounds.Width + (2 * bounds.X);
                if (regions != null)
                {
                    regions[0].Dispose();
                    regions = null;
                }
            }
            finally
            {
                if (graphics != null)
                    ((IDisposable)graphics).Dispose();
            }
        }
        finally
        {
            if (bitmap != null)
                ((IDisposable)bitmap).Dispose();
        }
        // Only a format created here is disposed; a caller's format stays alive.
        if (ownsFormat)
        {
            format.Dispose();
            format = null;
        }
        return bounds.Size;
    }

    /// <summary>
    /// Copies the generic typographic defaults, then counts trailing spaces, turns clipping off and
    /// trims at word boundaries; MeasureString owns and disposes the result.
    /// </summary>
    private StringFormat CreateMeasureFormat()
    {
        StringFormat format = new StringFormat(StringFormat.GenericTypographic);
        format.FormatFlags |= StringFormatFlags.MeasureTrailingSpaces;
        format.FormatFlags |= StringFormatFlags.NoClip;
        format.Trimming = StringTrimming.Word;
        return format;
    }

    /// <summary>
    /// Moves layout.Y by the original PDF font's Height times vbv over vce, minus the same product
    /// for the new font: heights 12 and 12 with ratios 0.8 and 0.75 give 9.6 minus 9, a shift of
    /// 0.6.
    /// </summary>
    private void AdjustBaseline(Font originalFont, Font newFont, ref RectangleF layout)
    {
        LanvoDex.Graphics.PdfFontBase originalPdfFont = new LanvoDex.Graphics.PdfTrueTypeFont(originalFont);
        LanvoDex.Graphics.PdfFontBase newPdfFont = new LanvoDex.Graphics.PdfTrueTypeFont(newFont);
        layout.Y = layout.Y + (originalPdfFont.Height * (originalPdfFont.Metrics.vbv / originalPdfFont.Metrics.vce)) - (newPdfFont.Height * (newPdfFont.Metrics.vbv / newPdfFont.Metrics.vce));
    }

    /// <summary>
    /// Draws each character alone at its own stored position. After the brush come two Int32 fields
    /// that are only stepped over, then the glyph count, the UTF-16 characters and one point per
    /// character at the ojq step.
    /// </summary>
    private void DrawDriverString(byte[] data, int flags)
    {
        Font font = GetRegistry().tei(GetObjectId(flags));
        int offset = 0;
        int size = EmfRecordBase.ojq;
        bool isColorBrush;
        Brush brush = ReadBrushOrColor(data, ref offset, flags, out isColorBrush);
        BitConverter.ToInt32(data, offset);
        offset = offset + EmfRecordBase.ojo;
        BitConverter.ToInt32(data, offset);
        offset = offset + EmfRecordBase.ojo;
        int length = BitConverter.ToInt32(data, offset);
        offset = offset + EmfRecordBase.ojo;
        char[] chars = Encoding.Unicode.GetChars(data, offset, length * 2);
        offset = offset + length * 2;
        PointF position = new PointF();
        foreach (char glyph in chars)
        {
            position = ReadPoint(data, ref offset, size);
            // Each zero-size rectangle sits the font's point size above its stored point, so a
            // glyph at (50, 100) in a 12-point font goes to (50, 88).
            RectangleF rect = new RectangleF(position.X, position.Y - font.SizeInPoints, 0, 0);
            ojz().vai(glyph.ToString(), font, brush, rect);
        }
        if (isColorBrush)
        {
            brush.Dispose();
            brush = null;
        }
    }

    /// <summary>
    /// Like BeginContainer, skipped when vbb() is true. The stack index is the first Int32; the
    /// object tel returns for it is cast to GraphicsContainer, which is null when the index holds
    /// anything else, and handed to the context.
    /// </summary>
    private void EndContainer(byte[] data)
    {
        if (ojz().vbb())
        {
            return;
        }
        if (data != null)
        {
            int stackIndex = BitConverter.ToInt32(data, 0);
            GraphicsContainer container = GetRegistry().tel(stackIndex) as GraphicsContainer;
            ojz().vai(container);
        }
        else
        {
            throw new ArgumentNullException(Strings.l);
        }
    }

    /// <summary>
    /// Fill mode comes from bit 0x2000 of the flags and the brush from an inline colour or a table
    /// id, followed by tension, point count and points.
    /// </summary>
    private void FillClosedCurve(byte[] data, int flags)
    {
        FillMode fillMode = GetFillMode(flags);
        int offset = 0;
        Brush brush = ReadBrushOrColor(data, ref offset, flags);
        float tension = __n5feceb66ffc86f38d952786c(data, offset, EmfRecordBase.ojq);
        offset = offset + EmfRecordBase.ojq;
        int count = BitConverter.ToInt32(data, offset);
        offset = offset + EmfRecordBase.ojo;
        int size = GetCoordinateSize(flags);
        PointF[] points = ReadPoints(data, ref offset, count, size);
        ojz().vai(brush, points, fillMode, tension);
    }

    /// <summary>
    /// Reads the brush and then the bounding rectangle at the coordinate size the flags select.
    /// </summary>
    private void FillEllipse(byte[] data, int flags)
    {
        if (data != null)
        {
            int offset = 0;
            Brush brush = ReadBrushOrColor(data, ref offset, flags);
            int size = GetCoordinateSize(flags);
            RectangleF rect = ReadRectangleF(data, ref offset, size);
            ojz().vai(brush, rect);
        }
        else
        {
            throw new ArgumentNullException(Strings.l);
        }
    }

    /// <summary>
    /// The brush is read even when the path id holds no GraphicsPath, in which case nothing is
    /// filled.
    /// </summary>
    private void FillPath(byte[] data, int flags)
    {
        if (data == null)
        {
            throw new ArgumentNullException(Strings.l);
        }
        GraphicsPath path = GetRegistry().tek(GetObjectId(flags)) as GraphicsPath;
        int offset = 0;
        Brush brush = ReadBrushOrColor(data, ref offset, flags);
        if (path != null)
        {
            ojz().vai(brush, path);
        }
    }

    /// <summary>
    /// Layout matches DrawPie after the leading brush field; the rectangle reaches the context as
    /// four separate values.
    /// </summary>
    private void FillPie(byte[] data, int flags)
    {
        if (data != null)
        {
            int offset = 0;
            Brush brush = ReadBrushOrColor(data, ref offset, flags);
            int size = EmfRecordBase.ojq;
            float startAngle = __n5feceb66ffc86f38d952786c(data, offset, size);
            offset = offset + size;
            float sweepAngle = __n5feceb66ffc86f38d952786c(data, offset, size);
            offset = offset + size;
            size = GetCoordinateSize(flags);
            RectangleF rect = ReadRectangleF(data, ref offset, size);
            ojz().vai(brush, rect.X, rect.Y, rect.Width, rect.Height, startAngle, sweepAngle);
        }
        else
        {
            throw new ArgumentNullException(Strings.l);
        }
    }

    /// <summary>
    /// Brush first, then an Int32 point count and the points at the coordinate size the flags
    /// select.
    /// </summary>
    private void FillPolygon(byte[] data, int flags)
    {
        if (data != null)
        {
            int offset = 0;
            Brush brush = ReadBrushOrColor(data, ref offset, flags);
            int size = EmfRecordBase.ojo;
            int count = BitConverter.ToInt32(data, offset);
            offset = offset + size;
            size = GetCoordinateSize(flags);
            PointF[] points = ReadPoints(data, ref offset, count, size);
            ojz().vai(brush, points);
        }
        else
        {
            throw new ArgumentNullException(Strings.l);
        }
    }

    private void FillRects(byte[] data, int flags)
    {
        if (data == null)
        {
            throw new ArgumentNullException(Strings.l);
        }
        int offset = 0;
        Brush brush = ReadBrushOrColor(data, ref offset, flags);
        int size = EmfRecordBase.ojo;
        int count = BitConverter.ToInt32(data, offset);
        offset = offset + size;
        size = GetCoordinateSize(flags);
        CheckCount(data, offset, count, 4 * size);
        RectangleF[] rects = new RectangleF[count];
        for (int i = 0; i < count; i++)
        {
            RectangleF rect = ReadRectangleF(data, ref offset, size);
            rects[i] = rect;
        }
        // While isActive is true, a fill with a non-solid brush or a colour with any channel at
        // 255 is skipped and turns isActive off, after which every FillRects draws; white (255,
        // 255, 255) is dropped, while (0, 0, 128) is drawn and keeps isActive on.
        if (isActive)
        {
            SolidBrush solidBrush = brush as SolidBrush;
            if (solidBrush == null)
            {
                isActive = false;
                return;
            }
            Color color = solidBrush.Color;
            if (color.R == 255 || color.G == 255 || color.B == 255)
            {
                isActive = false;
                return;
            }
        }
        ojz().vai(brush, rects);
    }

    /// <summary>
    /// The brush is read before the region lookup, and an id that holds no Region fills nothing.
    /// </summary>
    private void FillRegion(byte[] data, int flags)
    {
        if (data == null)
        {
            throw new ArgumentNullException(Strings.l);
        }
        int offset = 0;
        Brush brush = ReadBrushOrColor(data, ref offset, flags);
        Region region = GetRegistry().tek(GetObjectId(flags)) as Region;
        if (region != null)
        {
            ojz().vai(brush, region);
        }
    }

    /// <summary>
    /// Six matrix elements at the ojq step are combined with the world transform in the order taken
    /// from bit 0x2000 of the flags.
    /// </summary>
    private void MultiplyWorldTransform(byte[] data, int flags)
    {
        if (data != null)
        {
            int offset = 0;
            int size = EmfRecordBase.ojq;
            Matrix matrix = ReadMatrix(data, ref offset, size);
            MatrixOrder order = GetMatrixOrder(flags);
            ojz().vai(matrix, order);
        }
        else
        {
            throw new ArgumentNullException(Strings.l);
        }
    }

    private void ReadObject(byte[] data, int flags)
    {
        if (data == null)
        {
            throw new ArgumentNullException(Strings.l);
        }
        // The type is the flags masked with 0xff00 and not shifted, so ObjectType members must
        // carry their values in that byte; flags 0x0203 compare 0x0200 against the cases and store
        // under id 3.
        LanvoDex.Graphics.Images.Metafiles.ObjectType objectType = (LanvoDex.Graphics.Images.Metafiles.ObjectType)(flags & 0xff00);
        int objectId = GetObjectId(flags);
        int offset = 0;
        object value = null;
        switch (objectType)
        {
            case LanvoDex.Graphics.Images.Metafiles.ObjectType.Brush:
                value = ReadBrush(data, ref offset);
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
        // Unlisted types, or readers that return null, store nothing; otherwise the object is
        // handed to the table through tej under the id.
        if (value != null)
        {
            GetRegistry().tej(objectId, value);
        }
    }

    /// <summary>
    /// Two values at the ojq step, dx then dy, shift the clip on the context.
    /// </summary>
    private void OffsetClip(byte[] data)
    {
        if (data != null)
        {
            int offset = 0;
            int size = EmfRecordBase.ojq;
            float dx = __n5feceb66ffc86f38d952786c(data, offset, size);
            offset = offset + size;
            float dy = __n5feceb66ffc86f38d952786c(data, offset, size);
            offset = offset + size;
            ojz().vai(dx, dy);
        }
        else
        {
            throw new ArgumentNullException(Strings.l);
        }
    }

    /// <summary>
    /// Only checks the record for null and then calls vbk() on the context; no field of the record
    /// is read.
    /// </summary>
    private void ResetClip(byte[] data)
    {
        if (data != null)
        {
            ojz().vbk();
        }
        else
        {
            throw new ArgumentNullException(Strings.l);
        }
    }

    /// <summary>
    /// Only checks the record for null and then calls vbl() on the context; no field of the record
    /// is read.
    /// </summary>
    private void ResetWorldTransform(byte[] data)
    {
        if (data != null)
        {
            ojz().vbl();
        }
        else
        {
            throw new ArgumentNullException(Strings.l);
        }
    }

    /// <summary>
    /// Reads the stack index stored by SaveGraphicsState and passes the matching GraphicsState to
    /// the context; an index holding some other object gives null.
    /// </summary>
    private void RestoreGraphicsState(byte[] data)
    {
        if (data != null)
        {
            int stackIndex = BitConverter.ToInt32(data, 0);
            GraphicsState state = GetRegistry().tel(stackIndex) as GraphicsState;
            ojz().vai(state);
        }
        else
        {
            throw new ArgumentNullException(Strings.l);
        }
    }

    /// <summary>
    /// The angle is the only field read; the order comes from bit 0x2000 of the flags.
    /// </summary>
    private void RotateWorldTransform(byte[] data, int flags)
    {
        if (data != null)
        {
            int offset = 0;
            int size = EmfRecordBase.ojq;
            float angle = __n5feceb66ffc86f38d952786c(data, offset, size);
            MatrixOrder order = GetMatrixOrder(flags);
            ojz().vai(angle, order);
        }
        else
        {
            throw new ArgumentNullException(Strings.l);
        }
    }

    /// <summary>
    /// Stores the state returned by vbm() under the stack index at the start of the record, where
    /// RestoreGraphicsState looks it up.
    /// </summary>
    private void SaveGraphicsState(byte[] data)
    {
        if (data != null)
        {
            int stackIndex = BitConverter.ToInt32(data, 0);
            GetRegistry().__n6b86b273ff34fce19d6b804e(stackIndex, (object)ojz().vbm());
        }
        else
        {
            throw new ArgumentNullException(Strings.l);
        }
    }

    /// <summary>
    /// Two scale factors at the ojq step, x then y, with the order from bit 0x2000 of the flags.
    /// </summary>
    private void ScaleWorldTransform(byte[] data, int flags)
    {
        if (data != null)
        {
            int offset = 0;
            int size = EmfRecordBase.ojq;
            float scaleX = __n5feceb66ffc86f38d952786c(data, offset, size);
            offset = offset + size;
            float scaleY = __n5feceb66ffc86f38d952786c(data, offset, size);
            offset = offset + size;
            MatrixOrder order = GetMatrixOrder(flags);
            ojz().van(scaleX, scaleY, order);
        }
        else
        {
            throw new ArgumentNullException(Strings.l);
        }
    }

    /// <summary>
    /// Only checks the record for null; the setting carried in the flags is not applied, and the
    /// compositing, interpolation, pixel offset and text contrast records below are likewise
    /// consumed with no effect.
    /// </summary>
    private void SetAntiAliasMode(byte[] data, int flags)
    {
        if (data == null)
        {
            throw new ArgumentNullException(Strings.l);
        }
    }

    /// <summary>
    /// The combine mode sits in bits 8 to 15 of the flags and the path id in bits 0 to 7; the path
    /// taken from the table is disposed once the clip has been applied.
    /// </summary>
    private void SetClipPath(byte[] data, int flags)
    {
        if (data == null)
        {
            throw new ArgumentNullException(Strings.l);
        }
        CombineMode mode = GetCombineMode(flags);
        GraphicsPath path = GetRegistry().tek(GetObjectId(flags)) as GraphicsPath;
        try
        {
            if (path != null)
            {
                ojz().vai(path, mode);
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
    /// The rectangle always uses the ojq step, and the combine mode comes from bits 8 to 15 of the
    /// flags.
    /// </summary>
    private void SetClipRect(byte[] data, int flags)
    {
        if (data != null)
        {
            int offset = 0;
            int size = EmfRecordBase.ojq;
            RectangleF rect = ReadRectangleF(data, ref offset, size);
            CombineMode mode = GetCombineMode(flags);
            ojz().vai(rect, mode);
        }
        else
        {
            throw new ArgumentNullException(Strings.l);
        }
    }

    /// <summary>
    /// A missing region, or one that IsEmpty reports empty against the object returned by tei(),
    /// leaves the clip unchanged.
    /// </summary>
    private void SetClipRegion(byte[] data, int flags)
    {
        if (data == null)
        {
            throw new ArgumentNullException(Strings.l);
        }
        CombineMode mode = GetCombineMode(flags);
        Region region = GetRegistry().tek(GetObjectId(flags)) as Region;
        if (region == null)
        {
            return;
        }
        if (region.IsEmpty(GetRegistry().tei()))
        {
            return;
        }
        ojz().vai(region, mode);
    }

    private void SetCompositingMode(byte[] data, int flags)
    {
        return;
    }

    private void SetCompositingQuality(byte[] data, int flags)
    {
        return;
    }

    private void SetInterpolationMode(byte[] data, int flags)
    {
    }

    /// <summary>
    /// The unit is the whole flags value: World returns before any change, Point is kept, and every
    /// other unit is set as Pixel. The scale multiplies the context's current vaw() value, so a
    /// scale of 2 with vaw() at 1.5 passes 3 to vai.
    /// </summary>
    private void SetPageTransform(byte[] data, int flags)
    {
        if (data == null)
        {
            throw new ArgumentNullException(Strings.l);
        }
        GraphicsUnit unit = (GraphicsUnit)flags;
        float scale = BitConverter.ToSingle(data, 0);
        if (unit == GraphicsUnit.World)
        {
            return;
        }
        PdfGraphicsContext context = ojz();
        if (unit == GraphicsUnit.Point)
        {
            context.van(GraphicsUnit.Point);
        }
        else
        {
            context.van(GraphicsUnit.Pixel);
        }
        ojz().vai(ojz().vaw() * scale);
    }

    private void SetPixelOffsetMode(byte[] data, int flags)
    {
    }

    /// <summary>
    /// Two Int32 fields, x then y, form the origin passed to the context.
    /// </summary>
    private void SetRenderingOrigin(byte[] data)
    {
        if (data != null)
        {
            int offset = 0;
            int size = EmfRecordBase.ojo;
            int x = BitConverter.ToInt32(data, offset);
            offset = offset + size;
            int y = BitConverter.ToInt32(data, offset);
            Point origin = new Point(x, y);
            ojz().vai(origin);
        }
        else
        {
            throw new ArgumentNullException(Strings.l);
        }
    }

    private void SetTextContrast(int flags)
    {
    }

    /// <summary>
    /// The whole flags value is cast to TextRenderingHint and set on the object returned by vat().
    /// </summary>
    private void SetTextRenderingHint(int flags)
    {
        TextRenderingHint hint = (TextRenderingHint)flags;
        ojz().vat().TextRenderingHint = hint;
    }

    /// <summary>
    /// Six elements at the ojq step go to the context through van; there is no null check here, so
    /// a null array fails on ReadMatrix's own check.
    /// </summary>
    private void SetWorldTransform(byte[] data)
    {
        int offset = 0;
        int size = EmfRecordBase.ojq;
        Matrix matrix = ReadMatrix(data, ref offset, size);
        ojz().van(matrix);
    }

    /// <summary>
    /// Two offsets at the ojq step, dx then dy, with the order from bit 0x2000 of the flags.
    /// </summary>
    private void TranslateWorldTransform(byte[] data, int flags)
    {
        if (data != null)
        {
            int offset = 0;
            int size = EmfRecordBase.ojq;
            float dx = __n5feceb66ffc86f38d952786c(data, offset, size);
            offset = offset + size;
            float dy = __n5feceb66ffc86f38d952786c(data, offset, size);
            offset = offset + size;
            MatrixOrder order = GetMatrixOrder(flags);
            ojz().vai(dx, dy, order);
        }
        else
        {
            throw new ArgumentNullException(Strings.l);
        }
    }

    /// <summary>
    /// Parses a pen object: version, a stepped-over Int32, the pen flags, another stepped-over
    /// Int32, the width, one optional field per set flag in fixed order, and finally the brush.
    /// Each call first clears currentPath, so only a pen read with a custom end cap leaves a cap
    /// path for DrawCurve.
    /// </summary>
    private Pen ReadPen(byte[] data, ref int offset)
    {
        if (data == null)
        {
            throw new ArgumentNullException(Strings.l);
        }
        currentPath = null;
        Pen pen = null;
        // The version is kept because the custom end cap scan below searches forward for the next
        // Int32 equal to it.
        int version = BitConverter.ToInt32(data, offset);
        offset = offset + EmfRecordBase.ojo;
        offset = offset + EmfRecordBase.ojo;
        int floatSize = EmfRecordBase.ojq;
        int flagValue = BitConverter.ToInt32(data, offset);
        offset = offset + EmfRecordBase.ojo;
        LanvoDex.Graphics.Images.Metafiles.PenFlags penFlags = (LanvoDex.Graphics.Images.Metafiles.PenFlags)flagValue;
        offset = offset + EmfRecordBase.ojo;
        float width = __n5feceb66ffc86f38d952786c(data, offset, floatSize);
        offset = offset + floatSize;
        // The pen starts with an empty colour; its real fill is the brush read at the end.
        pen = new Pen(Color.Empty, width);
        if ((penFlags & LanvoDex.Graphics.Images.Metafiles.PenFlags.Transform) != 0)
        {
            pen.Transform = ReadMatrix(data, ref offset, EmfRecordBase.ojq);
        }
        if ((penFlags & LanvoDex.Graphics.Images.Metafiles.PenFlags.StartCap) != 0)
        {
            pen.StartCap = (LineCap)BitConverter.ToInt32(data, offset);
            offset = offset + EmfRecordBase.ojo;
        }
        if ((penFlags & LanvoDex.Graphics.Images.Metafiles.PenFlags.EndCap) != 0)
        {
            pen.EndCap = (LineCap)BitConverter.ToInt32(data, offset);
            offset = offset + EmfRecordBase.ojo;
        }
        if ((penFlags & LanvoDex.Graphics.Images.Metafiles.PenFlags.LineJoin) != 0)
        {
            pen.LineJoin = (LineJoin)BitConverter.ToInt32(data, offset);
            offset = offset + EmfRecordBase.ojo;
        }
        if ((penFlags & LanvoDex.Graphics.Images.Metafiles.PenFlags.MiterLimit) != 0)
        {
            pen.MiterLimit = BitConverter.ToSingle(data, offset);
            offset = offset + EmfRecordBase.ojq;
        }
        if ((penFlags & LanvoDex.Graphics.Images.Metafiles.PenFlags.DashStyle) != 0)
        {
            pen.DashStyle = (DashStyle)BitConverter.ToInt32(data, offset);
            offset = offset + EmfRecordBase.ojo;
        }
        if ((penFlags & LanvoDex.Graphics.Images.Metafiles.PenFlags.DashCap) != 0)
        {
            pen.DashCap = (DashCap)BitConverter.ToInt32(data, offset);
            offset = offset + EmfRecordBase.ojo;
        }
        if ((penFlags & LanvoDex.Graphics.Images.Metafiles.PenFlags.DashOffset) != 0)
        {
            pen.DashOffset = BitConverter.ToSingle(data, offset);
            offset = offset + EmfRecordBase.ojq;
        }
        if ((penFlags & LanvoDex.Graphics.Images.Metafiles.PenFlags.DashPattern) != 0)
        {
            pen.DashPattern = ReadFloatArray(data, ref offset, EmfRecordBase.ojq);
        }
        if ((penFlags & LanvoDex.Graphics.Images.Metafiles.PenFlags.Alignment) != 0)
        {
            pen.Alignment = (PenAlignment)BitConverter.ToInt32(data, offset);
            offset = offset + EmfRecordBase.ojo;
        }
        if ((penFlags & LanvoDex.Graphics.Images.Metafiles.PenFlags.CompoundArray) != 0)
        {
            pen.CompoundArray = ReadFloatArray(data, ref offset, EmfRecordBase.ojq);
        }
        // A custom start cap is stepped over by its byte length and not applied.
        if ((penFlags & LanvoDex.Graphics.Images.Metafiles.PenFlags.CustomStartCap) != 0)
        {
            int capSize = BitConverter.ToInt32(data, offset);
            offset = offset + EmfRecordBase.ojo;
            offset = offset + capSize;
        }
        // For a custom end cap, four Int32 fields are stepped over, the cap style is read at the
        // next position, and the offset then moves one Int32 at a time until it lands on a value
        // equal to the version, where ReadPathData starts parsing.
        if ((penFlags & LanvoDex.Graphics.Images.Metafiles.PenFlags.CustomEndCap) != 0)
        {
            BitConverter.ToInt32(data, offset);
            offset = offset + EmfRecordBase.ojo;
            offset = offset + EmfRecordBase.ojo;
            offset = offset + EmfRecordBase.ojo;
            offset = offset + EmfRecordBase.ojo;
            LineCap endCap = (LineCap)BitConverter.ToInt32(data, offset);
            int marker = 0;
            do
            {
                offset = offset + EmfRecordBase.ojo;
                marker = BitConverter.ToInt32(data, offset);
            }
            while (marker != version);
            // The pen flags double as coordinate flags here, so bit 0x4000 of the pen flags picks
            // the point size of the cap path.
            GraphicsPath capPath = ReadPathData(data, ref offset, (int)penFlags);
            // Only the points and types are copied into currentPath; capPath itself is not kept.
            currentPath = new GraphicsPath(capPath.PathPoints, capPath.PathTypes);
            pen.Width = width;
            pen.EndCap = endCap;
        }
        // The brush always follows the optional fields, so any flag whose field is not read or
        // stepped over would shift the brush's position.
        Brush brush = ReadBrush(data, ref offset);
        pen.Brush = brush;
        return pen;
    }

    /// <summary>
    /// Steps over an Int32, reads the point count, steps over another Int32, then reads the points
    /// and one type byte per point; unlike ReadPath it adds no padding after the types.
    /// </summary>
    private GraphicsPath ReadPathData(byte[] data, ref int offset, int flags)
    {
        GraphicsPath path = null;
        PointF[] points = null;
        int count = 0;
        offset = offset + EmfRecordBase.ojo;
        count = BitConverter.ToInt32(data, offset);
        offset = offset + EmfRecordBase.ojo;
        BitConverter.ToInt32(data, offset);
        offset = offset + EmfRecordBase.ojo;
        points = ReadPoints(data, ref offset, count, GetCoordinateSize(flags));
        byte[] types = new byte[count];
        Array.Copy(data, offset, types, 0, count);
        path = new GraphicsPath(points, types);
        offset = offset + count;
        return path;
    }

    /// <summary>
    /// Steps over the version and reads the image format; Unknown returns null. Raw bitmaps are
    /// rebuilt row by row, while other bitmaps and metafiles are decoded by Image.FromStream from
    /// the record bytes.
    /// </summary>
    private Image ReadImage(byte[] data, ref int offset)
    {
        if (data == null)
        {
            throw new ArgumentNullException(Strings.l);
        }
        offset = offset + EmfRecordBase.ojo;
        int intSize = EmfRecordBase.ojo;
        Image image = null;
        int formatValue = BitConverter.ToInt32(data, offset);
        offset = offset + intSize;
        LanvoDex.Graphics.Images.Metafiles.ObjectImageFormat format = (LanvoDex.Graphics.Images.Metafiles.ObjectImageFormat)formatValue;
        if (format == LanvoDex.Graphics.Images.Metafiles.ObjectImageFormat.Unknown)
        {
            return image;
        }
        bool isRawBitmap = false;
        int length = 0;
        if (format == LanvoDex.Graphics.Images.Metafiles.ObjectImageFormat.Bitmap)
        {
            int width = BitConverter.ToInt32(data, offset);
            offset = offset + intSize;
            int height = BitConverter.ToInt32(data, offset);
            offset = offset + intSize;
            int stride = BitConverter.ToInt32(data, offset);
            offset = offset + intSize;
            int pixelFormatValue = BitConverter.ToInt32(data, offset);
            PixelFormat pixelFormat = (PixelFormat)pixelFormatValue;
            offset = offset + intSize;
            // A bitmap is treated as raw only when width, height and stride are all non-zero;
            // otherwise every byte after the header goes to Image.FromStream.
            isRawBitmap = width != 0 && height != 0 && stride != 0;
            offset = offset + EmfRecordBase.ojo;
            if (isRawBitmap)
            {
                long total = (long)stride * height;
                // The check runs in long so stride times height cannot overflow; negative sizes or
                // pixel data longer than the bytes left raise ArgumentOutOfRangeException, which
                // EnumerateRecord absorbs.
                if (stride < 0 || height < 0 || width < 0 || total > data.Length - (long)offset)
                {
                    throw new ArgumentOutOfRangeException("stride");
                }
                length = (int)total;
                byte[] pixels = new byte[length];
                Array.Copy(data, offset, pixels, 0, length);
                Bitmap bitmap = new Bitmap(width, height, pixelFormat);
                BitmapData bitmapData = bitmap.LockBits(new Rectangle(0, 0, width, height), ImageLockMode.ReadWrite, pixelFormat);
                IntPtr scan0 = bitmapData.Scan0;
                // Each row copies the smaller of the record stride and the absolute locked stride;
                // with stride 12 and height 3, rows start at source bytes 0, 12 and 24 and at
                // multiples of the locked stride in the bitmap.
                int rowBytes = Math.Min(stride, Math.Abs(bitmapData.Stride));
                for (int row = 0; row < height; row++)
                {
                    IntPtr target = new IntPtr(scan0.ToInt64() + (long)row * bitmapData.Stride);
                    Marshal.Copy(pixels, row * stride, target, rowBytes);
                }
                bitmap.UnlockBits(bitmapData);
                image = bitmap;
                pixels = null;
            }
            else
            {
                length = data.Length - offset;
            }
        }
        else if (format == LanvoDex.Graphics.Images.Metafiles.ObjectImageFormat.Metafile)
        {
            // For a metafile one Int32 is stepped over and the next gives the data length; any
            // other format leaves length at 0.
            offset = offset + EmfRecordBase.ojo;
            length = BitConverter.ToInt32(data, offset);
            offset = offset + EmfRecordBase.ojo;
        }
        if (!isRawBitmap)
        {
            // The stream wraps the record array from the current offset without copying it, and
            // offset is left at the start of the image data rather than after it.
            MemoryStream stream = new MemoryStream(data, offset, length);
            image = Image.FromStream(stream);
        }
        return image;
    }

    /// <summary>
    /// Steps over the version, then reads point count and path flags; bit 0x2000 of the path flags
    /// selects Winding fill and bit 0x4000 the coordinate size. A count of zero gives an empty path
    /// with the fill mode still set.
    /// </summary>
    private GraphicsPath ReadPath(byte[] data, ref int offset)
    {
        if (data == null)
        {
            throw new ArgumentNullException(Strings.l);
        }
        offset = offset + EmfRecordBase.ojo;
        GraphicsPath path = null;
        int size = EmfRecordBase.ojq;
        int count = BitConverter.ToInt32(data, offset);
        offset = offset + EmfRecordBase.ojo;
        int pathFlags = BitConverter.ToInt32(data, offset);
        offset = offset + EmfRecordBase.ojo;
        FillMode fillMode = GetFillMode(pathFlags);
        if (count > 0)
        {
            size = GetCoordinateSize(pathFlags);
            PointF[] points = ReadPoints(data, ref offset, count, size);
            byte[] types = new byte[count];
            Array.Copy(data, offset, types, 0, count);
            path = new GraphicsPath(points, types);
            offset = offset + count;
            // Type bytes are padded to a four-byte boundary: count 5 leaves remainder 1, so three
            // more bytes are stepped over and offset lands on the next field.
            int remainder = count % 4;
            if (remainder > 0)
            {
                offset = offset + (4 - remainder);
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
    /// Reads a node count, halves it, reads that many combine modes into the array in reverse
    /// order, then reads the first node and combines each following node using the modes in array
    /// order.
    /// </summary>
    private Region ReadRegion(byte[] data, ref int offset)
    {
        if (data == null)
        {
            throw new ArgumentNullException(Strings.l);
        }
        Region region = null;
        offset = offset + EmfRecordBase.ojo;
        int intSize = EmfRecordBase.ojo;
        int nodeCount = BitConverter.ToInt32(data, offset);
        offset = offset + intSize;
        // With a stored count of 4 there are two modes; read as A then B they are kept as [B, A],
        // so the second node joins with B and the third with A.
        nodeCount = nodeCount / 2;
        CheckCount(data, offset, nodeCount, intSize);
        CombineMode[] modes = new CombineMode[nodeCount];
        for (int i = 0; i < nodeCount; i++)
        {
            CombineMode mode = (CombineMode)BitConverter.ToInt32(data, offset);
            offset = offset + intSize;
            modes[modes.Length - 1 - i] = mode;
        }
        region = ReadRegionNode(data, ref offset, intSize);
        // Reading stops as soon as the bytes run out, so a record with fewer nodes than modes
        // returns the region built so far.
        if (offset >= data.Length || modes.Length <= 0)
        {
            return region;
        }
        for (int i = 0; i < modes.Length; i++)
        {
            if (offset >= data.Length)
            {
                break;
            }
            Region next = ReadRegionNode(data, ref offset, intSize);
            region = CombineRegions(region, next, modes[i]);
        }
        return region;
    }

    /// <summary>
    /// Steps over the version, reads the em size and divides it by ojz().vaw(), the value
    /// SetPageTransform scales, then unit, style, a stepped-over Int32 and the family name as
    /// nameLength UTF-16 characters, so 7 characters take 14 bytes.
    /// </summary>
    private Font ReadFont(byte[] data, ref int offset)
    {
        if (data != null)
        {
            offset = offset + EmfRecordBase.ojo;
            int floatSize = EmfRecordBase.ojq;
            float emSize = __n5feceb66ffc86f38d952786c(data, offset, floatSize);
            offset = offset + floatSize;
            emSize = emSize / ojz().vaw();
            int unitValue = BitConverter.ToInt32(data, offset);
            offset = offset + EmfRecordBase.ojo;
            GraphicsUnit unit = (GraphicsUnit)unitValue;
            int styleValue = BitConverter.ToInt32(data, offset);
            offset = offset + EmfRecordBase.ojo;
            FontStyle style = (FontStyle)styleValue;
            offset = offset + EmfRecordBase.ojo;
            int nameLength = BitConverter.ToInt32(data, offset);
            offset = offset + EmfRecordBase.ojo;
            int byteCount = nameLength * 2;
            char[] nameChars = Encoding.Unicode.GetChars(data, offset, byteCount);
            offset = offset + byteCount;
            String familyName = new String(nameChars);
            return new Font(familyName, emSize, style, unit);
        }
        else
        {
            throw new ArgumentNullException(Strings.l);
        }
    }

    /// <summary>
    /// Field order: version (stepped over), format flags, a stepped-over Int32, alignment, line
    /// alignment, digit substitution, language, first tab offset, hotkey prefix, twelve
    /// stepped-over bytes, trimming, tab stop count, range count, then the tab stops and the
    /// ranges.
    /// </summary>
    private StringFormat ReadStringFormat(byte[] data, ref int offset)
    {
        if (data == null)
        {
            throw new ArgumentNullException(Strings.l);
        }
        offset = offset + EmfRecordBase.ojo;
        int intSize = EmfRecordBase.ojo;
        int value = BitConverter.ToInt32(data, offset);
        offset = offset + intSize;
        StringFormatFlags formatFlags = (StringFormatFlags)value;
        StringFormat format = new StringFormat(formatFlags);
        offset = offset + intSize;
        value = BitConverter.ToInt32(data, offset);
        offset = offset + intSize;
        format.Alignment = (StringAlignment)value;
        value = BitConverter.ToInt32(data, offset);
        offset = offset + intSize;
        format.LineAlignment = (StringAlignment)value;
        value = BitConverter.ToInt32(data, offset);
        offset = offset + intSize;
        StringDigitSubstitute substitute = (StringDigitSubstitute)value;
        // Only the low 16 bits of the language field are kept, so 0x00020007 gives 0x0007.
        int language = BitConverter.ToInt32(data, offset) & 0xffff;
        offset = offset + intSize;
        format.SetDigitSubstitution(language, substitute);
        float firstTabOffset = BitConverter.ToSingle(data, offset);
        offset = offset + EmfRecordBase.ojq;
        value = BitConverter.ToInt32(data, offset);
        offset = offset + intSize;
        format.HotkeyPrefix = (HotkeyPrefix)value;
        offset = offset + 12;
        value = BitConverter.ToInt32(data, offset);
        offset = offset + intSize;
        format.Trimming = (StringTrimming)value;
        int tabStopCount = BitConverter.ToInt32(data, offset);
        offset = offset + intSize;
        int rangeCount = BitConverter.ToInt32(data, offset);
        offset = offset + intSize;
        if (tabStopCount > 0)
        {
            CheckCount(data, offset, tabStopCount, EmfRecordBase.ojq);
            float[] tabStops = new float[tabStopCount];
            for (int i = 0; i < tabStopCount; i++)
            {
                tabStops[i] = BitConverter.ToSingle(data, offset);
                offset = offset + EmfRecordBase.ojq;
            }
            format.SetTabStops(firstTabOffset, tabStops);
        }
        if (rangeCount > 0)
        {
            CheckCount(data, offset, rangeCount, 2 * EmfRecordBase.ojo);
            CharacterRange[] ranges = new CharacterRange[rangeCount];
            for (int i = 0; i < rangeCount; i++)
            {
                int first = BitConverter.ToInt32(data, offset);
                offset = offset + EmfRecordBase.ojo;
                int last = BitConverter.ToInt32(data, offset);
                offset = offset + EmfRecordBase.ojo;
                // Ranges are stored as first and last positions and become start and length, so
                // first 2 and last 7 give CharacterRange(2, 5).
                ranges[i] = new CharacterRange(first, last - first);
            }
            format.SetMeasurableCharacterRanges(ranges);
        }
        return format;
    }

    /// <summary>
    /// Steps over the version, reads the brush type and dispatches; any other type returns null, so
    /// ReadObject stores nothing for it.
    /// </summary>
    private Brush ReadBrush(byte[] data, ref int offset)
    {
        offset = offset + EmfRecordBase.ojo;
        LanvoDex.Graphics.Images.Metafiles.BrushType brushType = (LanvoDex.Graphics.Images.Metafiles.BrushType)BitConverter.ToInt32(data, offset);
        offset = offset + EmfRecordBase.ojo;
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
            default:
                break;
        }
        return brush;
    }

    /// <summary>
    /// Hatch style, then foreground and background colours of four bytes each.
    /// </summary>
    private Brush ReadHatchBrush(byte[] data, ref int offset)
    {
        Brush brush = null;
        if (data != null)
        {
            int intSize = EmfRecordBase.ojo;
            int styleValue = BitConverter.ToInt32(data, offset);
            offset = offset + intSize;
            HatchStyle style = (HatchStyle)styleValue;
            Color foreColor = ReadColor(data, ref offset);
            Color backColor = ReadColor(data, ref offset);
            brush = new HatchBrush(style, foreColor, backColor);
        }
        else
        {
            throw new ArgumentNullException(Strings.l);
        }
        return brush;
    }

    /// <summary>
    /// Reads flags, wrap mode, the gradient rectangle and four colours; only the first two colours
    /// build the brush, at angle 0, and the other two are read to move past them.
    /// </summary>
    private Brush ReadLinearGradientBrush(byte[] data, ref int offset)
    {
        if (data == null)
        {
            throw new ArgumentNullException(Strings.l);
        }
        int colorCount = 4;
        int size = EmfRecordBase.ojo;
        LanvoDex.Graphics.Images.Metafiles.GradientBrushFlags gradientFlags = ReadGradientFlags(data, ref offset);
        WrapMode wrapMode = ReadWrapMode(data, ref offset);
        size = EmfRecordBase.ojq;
        RectangleF rect = ReadRectangleF(data, ref offset, size);
        Color[] colors = new Color[colorCount];
        for (int i = 0; i < colorCount; i++)
        {
            Color color = ReadColor(data, ref offset);
            colors[i] = color;
        }
        LinearGradientBrush brush = new LinearGradientBrush(rect, colors[0], colors[1], 0f);
        // The brush starts with a default Blend, replaced only when bit 8 of the flags is set.
        Blend defaultBlend = new Blend();
        brush.Blend = defaultBlend;
        brush.WrapMode = wrapMode;
        // Flag bits are tested in this order: 2 adds a transform, 8 a blend, 4 interpolation
        // colours when bytes remain, and 128 turns on gamma correction.
        if (((int)gradientFlags & 2) > 0)
        {
            Matrix matrix = ReadMatrix(data, ref offset, size);
            brush.Transform = matrix;
        }
        if (((int)gradientFlags & 8) > 0)
        {
            float[] positions = null;
            float[] factors = null;
            offset = ReadBlend(data, offset, EmfRecordBase.ojq, out positions, out factors);
            Blend blend = new Blend();
            blend.Factors = factors;
            blend.Positions = positions;
            brush.Blend = blend;
        }
        if (((int)gradientFlags & 4) > 0 && offset < data.Length)
        {
            ColorBlend colorBlend = ReadColorBlend(data, ref offset, EmfRecordBase.ojq);
            brush.InterpolationColors = colorBlend;
        }
        brush.GammaCorrection = ((int)gradientFlags & 128) > 0;
        return brush;
    }

    /// <summary>
    /// Reads flags, wrap mode, centre colour, centre point and surround colours, then a
    /// stepped-over Int32 and a boundary path whose points shape the brush; optional matrix, blend,
    /// colour blend and focus scales follow in that order.
    /// </summary>
    private Brush ReadPathGradientBrush(byte[] data, ref int offset)
    {
        if (data == null)
        {
            throw new ArgumentNullException(Strings.l);
        }
        LanvoDex.Graphics.Images.Metafiles.GradientBrushFlags gradientFlags = ReadGradientFlags(data, ref offset);
        WrapMode wrapMode = ReadWrapMode(data, ref offset);
        Color centerColor = ReadColor(data, ref offset);
        PointF centerPoint = ReadPoint(data, ref offset, EmfRecordBase.ojq);
        int colorCount = BitConverter.ToInt32(data, offset);
        offset = offset + EmfRecordBase.ojo;
        // Each surround colour takes four bytes, the same step ReadColor advances by.
        CheckCount(data, offset, colorCount, 4);
        Color[] surroundColors = new Color[colorCount];
        for (int i = 0; i < colorCount; i++)
        {
            Color color = ReadColor(data, ref offset);
            surroundColors[i] = color;
        }
        BitConverter.ToInt32(data, offset);
        offset = offset + EmfRecordBase.ojo;
        GraphicsPath boundary = ReadPath(data, ref offset);
        PathGradientBrush brush = new PathGradientBrush(boundary.PathPoints, wrapMode);
        brush.CenterColor = centerColor;
        brush.CenterPoint = centerPoint;
        brush.SurroundColors = surroundColors;
        Blend defaultBlend = new Blend();
        brush.Blend = defaultBlend;
        if ((gradientFlags & LanvoDex.Graphics.Images.Metafiles.GradientBrushFlags.Matrix) != 0)
        {
            Matrix matrix = ReadMatrix(data, ref offset, EmfRecordBase.ojq);
            brush.Transform = matrix;
        }
        if ((gradientFlags & LanvoDex.Graphics.Images.Metafiles.GradientBrushFlags.Blend) != 0)
        {
            float[] positions = null;
            float[] factors = null;
            offset = ReadBlend(data, offset, EmfRecordBase.ojq, out positions, out factors);
            Blend blend = new Blend();
            blend.Factors = factors;
            blend.Positions = positions;
            brush.Blend = blend;
        }
        if ((gradientFlags & LanvoDex.Graphics.Images.Metafiles.GradientBrushFlags.ColorBlend) != 0)
        {
            ColorBlend colorBlend = ReadColorBlend(data, ref offset, EmfRecordBase.ojq);
            brush.InterpolationColors = colorBlend;
        }
        if ((gradientFlags & LanvoDex.Graphics.Images.Metafiles.GradientBrushFlags.FocusScales) != 0)
        {
            // One Int32 is stepped over before the two focus scale values.
            offset = offset + EmfRecordBase.ojo;
            PointF focusScales = ReadPoint(data, ref offset, EmfRecordBase.ojq);
            brush.FocusScales = focusScales;
        }
        return brush;
    }

    /// <summary>
    /// Bit 2 of the brush flags means a transform matrix comes before the image; the image is
    /// parsed by ReadImage and tiled with the wrap mode read first.
    /// </summary>
    private Brush ReadTextureBrush(byte[] data, ref int offset)
    {
        TextureBrush brush = null;
        int brushFlags = BitConverter.ToInt32(data, offset);
        offset = offset + EmfRecordBase.ojo;
        bool hasTransform = !((brushFlags & 2) == 0);
        WrapMode wrapMode = ReadWrapMode(data, ref offset);
        Matrix transform = null;
        if (hasTransform)
        {
            transform = ReadMatrix(data, ref offset, EmfRecordBase.ojq);
        }
        Image image = ReadImage(data, ref offset);
        brush = new TextureBrush(image, wrapMode);
        if (hasTransform)
        {
            brush.Transform = transform;
        }
        return brush;
    }

    /// <summary>
    /// Bit 0x4000 of the flags selects the ojp step for coordinates, otherwise ojq; flags 0x4005
    /// pick ojp with object id 5.
    /// </summary>
    private int GetCoordinateSize(int flags)
    {
        int size = 0;
        if ((flags & 0x4000) != 0)
        {
            size = EmfRecordBase.ojp;
        }
        else
        {
            size = EmfRecordBase.ojq;
        }
        return size;
    }

    /// <summary>
    /// Reads one Int32 as a WrapMode and moves past it.
    /// </summary>
    private WrapMode ReadWrapMode(byte[] data, ref int offset)
    {
        int value = BitConverter.ToInt32(data, offset);
        offset = offset + EmfRecordBase.ojo;
        WrapMode wrapMode = (WrapMode)value;
        return wrapMode;
    }

    /// <summary>
    /// Reads one Int32 as gradient flags and moves past it.
    /// </summary>
    private LanvoDex.Graphics.Images.Metafiles.GradientBrushFlags ReadGradientFlags(byte[] data, ref int offset)
    {
        int value = BitConverter.ToInt32(data, offset);
        offset = offset + EmfRecordBase.ojo;
        LanvoDex.Graphics.Images.Metafiles.GradientBrushFlags gradientFlags = (LanvoDex.Graphics.Images.Metafiles.GradientBrushFlags)value;
        return gradientFlags;
    }

    /// <summary>
    /// Returns the advanced offset instead of using ref. Reads every position, then every factor,
    /// and sorts both by position, so positions [1, 0] with factors [0.2, 0.8] become [0, 1] and
    /// [0.8, 0.2].
    /// </summary>
    private int ReadBlend(byte[] data, int start, int size, out float[] positions, out float[] factors)
    {
        int offset = start;
        int count = BitConverter.ToInt32(data, offset);
        offset = offset + EmfRecordBase.ojo;
        CheckCount(data, offset, count, 2 * EmfRecordBase.ojq);
        positions = new float[count];
        factors = new float[count];
        for (int i = 0; i < count; i++)
        {
            positions[i] = __n5feceb66ffc86f38d952786c(data, offset, EmfRecordBase.ojq);
            offset = offset + EmfRecordBase.ojq;
        }
        for (int i = 0; i < count; i++)
        {
            factors[i] = __n5feceb66ffc86f38d952786c(data, offset, EmfRecordBase.ojq);
            offset = offset + EmfRecordBase.ojq;
        }
        Array.Sort(positions, factors);
        return offset;
    }

    /// <summary>
    /// Each entry is one position of size bytes plus a four-byte colour, checked up front by
    /// CheckCount; positions and colours are then sorted together by position.
    /// </summary>
    private ColorBlend ReadColorBlend(byte[] data, ref int offset, int size)
    {
        int count = BitConverter.ToInt32(data, offset);
        offset = offset + EmfRecordBase.ojo;
        CheckCount(data, offset, count, size + 4);
        float[] positions = new float[count];
        for (int i = 0; i < count; i++)
        {
            float position = __n5feceb66ffc86f38d952786c(data, offset, size);
            offset = offset + size;
            positions[i] = position;
        }
        Color[] colors = new Color[count];
        for (int i = 0; i < count; i++)
        {
            Color color = ReadColor(data, ref offset);
            colors[i] = color;
        }
        ColorBlend colorBlend = new ColorBlend(count);
        Array.Sort(positions, colors);
        colorBlend.Positions = positions;
        colorBlend.Colors = colors;
        return colorBlend;
    }

    /// <summary>
    /// Rejects a negative count or one whose bytes exceed what remains after offset; the product is
    /// computed in long, so count 0x40000000 with element size 8 is refused instead of wrapping to
    /// a small int.
    /// </summary>
    private static void CheckCount(byte[] data, int offset, int count, int elementSize)
    {
        if (count < 0 || (long)count * elementSize > data.Length - (long)offset)
        {
            throw new ArgumentOutOfRangeException("count");
        }
    }

    /// <summary>
    /// Checks count points of two coordinates before allocating, then reads them in order.
    /// </summary>
    private PointF[] ReadPoints(byte[] data, ref int offset, int count, int size)
    {
        CheckCount(data, offset, count, 2 * size);
        PointF[] points = new PointF[count];
        for (int i = 0; i < count; i++)
        {
            PointF point = ReadPoint(data, ref offset, size);
            points[i] = point;
        }
        return points;
    }

    /// <summary>
    /// Reads x then y at the given step and advances offset past both.
    /// </summary>
    private PointF ReadPoint(byte[] data, ref int offset, int size)
    {
        float x = __n5feceb66ffc86f38d952786c(data, offset, size);
        offset = offset + size;
        float y = __n5feceb66ffc86f38d952786c(data, offset, size);
        offset = offset + size;
        PointF point = new PointF(x, y);
        return point;
    }

    /// <summary>
    /// Fields come as x, y, width, height, each at the given step.
    /// </summary>
    private RectangleF ReadRectangleF(byte[] data, ref int offset, int size)
    {
        float x;
        float y;
        float width;
        float height;
        if (data != null)
        {
            x = __n5feceb66ffc86f38d952786c(data, offset, size);
            offset = offset + size;
            y = __n5feceb66ffc86f38d952786c(data, offset, size);
            offset = offset + size;
            width = __n5feceb66ffc86f38d952786c(data, offset, size);
            offset = offset + size;
            height = __n5feceb66ffc86f38d952786c(data, offset, size);
            offset = offset + size;
            return new RectangleF(x, y, width, height);
        }
        else
        {
            throw new ArgumentNullException(Strings.l);
        }
    }

    /// <summary>
    /// Reads the Int32 at offset but leaves offset where it was, though it takes it by ref.
    /// </summary>
    private int PeekInt32(byte[] data, ref int offset)
    {
        int value = BitConverter.ToInt32(data, offset);
        return value;
    }

    /// <summary>
    /// Bytes are stored blue, green, red, alpha: 0x10, 0x20, 0x30, 0xFF give alpha 255, red 0x30,
    /// green 0x20, blue 0x10.
    /// </summary>
    private Color ReadColor(byte[] data, ref int offset)
    {
        if (data == null)
        {
            throw new ArgumentNullException(Strings.l);
        }
        byte blue = data[offset];
        offset = offset + 1;
        byte green = data[offset];
        offset = offset + 1;
        byte red = data[offset];
        offset = offset + 1;
        byte alpha = data[offset];
        offset = offset + 1;
        Color color = Color.FromArgb(alpha, red, green, blue);
        return color;
    }

    /// <summary>
    /// Six elements in order m11, m12, m21, m22, dx, dy at the given step.
    /// </summary>
    private Matrix ReadMatrix(byte[] data, ref int offset, int size)
    {
        if (data != null)
        {
            float[] elements = new float[6];
            for (int i = 0; i < elements.Length; i++)
            {
                float element = __n5feceb66ffc86f38d952786c(data, offset, size);
                offset = offset + size;
                elements[i] = element;
            }
            Matrix matrix = new Matrix(elements[0], elements[1], elements[2], elements[3], elements[4], elements[5]);
            return matrix;
        }
        else
        {
            throw new ArgumentNullException(Strings.l);
        }
    }

    /// <summary>
    /// Bits 8 to 15 of the flags hold the combine mode: flags 0x0103 give CombineMode.Intersect
    /// with object id 3.
    /// </summary>
    private CombineMode GetCombineMode(int flags)
    {
        int value = (flags >> 8) & 0xff;
        CombineMode mode = (CombineMode)value;
        return mode;
    }

    /// <summary>
    /// Bit 0x2000 of the flags selects Append; clear, it selects Prepend.
    /// </summary>
    private MatrixOrder GetMatrixOrder(int flags)
    {
        if ((flags & 0x2000) != 0)
        {
            return MatrixOrder.Append;
        }
        else
        {
            return MatrixOrder.Prepend;
        }
    }

    /// <summary>
    /// An Int32 count, checked against the remaining bytes, then that many values at the given
    /// step.
    /// </summary>
    private float[] ReadFloatArray(byte[] data, ref int offset, int size)
    {
        if (data != null)
        {
            int count = BitConverter.ToInt32(data, offset);
            offset = offset + EmfRecordBase.ojo;
            CheckCount(data, offset, count, size);
            float[] values = new float[count];
            int index = 0;
            while (index < count)
            {
                float value = __n5feceb66ffc86f38d952786c(data, offset, size);
                offset = offset + size;
                values[index] = value;
                index++;
            }
            return values;
        }
        else
        {
            throw new ArgumentNullException(Strings.l);
        }
    }

    /// <summary>
    /// Steps over one Int32 and parses a path, which steps over its own leading Int32 too.
    /// </summary>
    private GraphicsPath ReadRegionPath(byte[] data, ref int offset, int size)
    {
        if (data != null)
        {
            BitConverter.ToInt32(data, offset);
            offset = offset + EmfRecordBase.ojo;
            GraphicsPath path = ReadPath(data, ref offset);
            return path;
        }
        else
        {
            throw new ArgumentNullException(Strings.l);
        }
    }

    /// <summary>
    /// A node starts with its kind; rectangle, path, empty and infinite nodes are built, and any
    /// other kind returns null, which CombineRegions rejects with ArgumentNullException.
    /// </summary>
    private Region ReadRegionNode(byte[] data, ref int offset, int size)
    {
        if (data == null)
        {
            throw new ArgumentNullException(Strings.l);
        }
        Region region = null;
        int stateValue = BitConverter.ToInt32(data, offset);
        offset = offset + EmfRecordBase.ojo;
        LanvoDex.Graphics.Images.Metafiles.ObjectRegionInitState state = (LanvoDex.Graphics.Images.Metafiles.ObjectRegionInitState)stateValue;
        switch (state)
        {
            case LanvoDex.Graphics.Images.Metafiles.ObjectRegionInitState.Rectangle:
                RectangleF rect = ReadRectangleF(data, ref offset, size);
                region = new Region(rect);
                break;
            case LanvoDex.Graphics.Images.Metafiles.ObjectRegionInitState.GraphpicsPath:
                GraphicsPath path = ReadRegionPath(data, ref offset, size);
                if (path != null)
                {
                    region = new Region(path);
                }
                break;
            case LanvoDex.Graphics.Images.Metafiles.ObjectRegionInitState.Empty:
                // An empty node is built from an empty rectangle and then made empty explicitly.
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
    /// Replace returns a clone of other; the other modes change target in place and return it, and
    /// a null on either side throws.
    /// </summary>
    private Region CombineRegions(Region target, Region other, CombineMode mode)
    {
        if (target != null)
        {
            if (other != null)
            {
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
                    default:
                        break;
                }
            }
            else
            {
                throw new ArgumentNullException(Strings.l);
            }
        }
        else
        {
            throw new ArgumentNullException(Strings.l);
        }
        return target;
    }

    /// <summary>
    /// The low byte of the flags, 0 to 255, so flags 0x8107 give id 7.
    /// </summary>
    private int GetObjectId(int flags)
    {
        int objectId = flags & 0xff;
        return objectId;
    }

    /// <summary>
    /// Bit 0x8000 of the flags means the brush is an inline colour rather than a table id.
    /// </summary>
    private Boolean IsColorBrush(int flags)
    {
        Boolean isColor = ((flags & 0x8000) > 0);
        return isColor;
    }

    /// <summary>
    /// Bit 0x2000 of the flags selects Winding; clear, it selects Alternate.
    /// </summary>
    private FillMode GetFillMode(int flags)
    {
        FillMode fillMode;
        if ((flags & 0x2000) != 0)
        {
            fillMode = FillMode.Winding;
        }
        else
        {
            fillMode = FillMode.Alternate;
        }
        return fillMode;
    }

    /// <summary>
    /// With bit 0x8000 set the record carries a four-byte colour and a new SolidBrush is returned
    /// that nothing else holds; otherwise an Int32 brush id is read and the brush comes from the
    /// table through tej.
    /// </summary>
    private Brush ReadBrushOrColor(byte[] data, ref int offset, int flags)
    {
        int brushId;
        if (IsColorBrush(flags))
        {
            Color color = ReadColor(data, ref offset);
            return new SolidBrush(color);
        }
        else
        {
            brushId = BitConverter.ToInt32(data, offset);
            offset = offset + EmfRecordBase.ojo;
            return GetRegistry().tej(brushId);
        }
    }

    /// <summary>
    /// Same as the overload above, but reports through isColor whether the brush was created here
    /// so the caller can dispose it.
    /// </summary>
    private Brush ReadBrushOrColor(byte[] data, ref int offset, int flags, out bool isColor)
    {
        if (IsColorBrush(flags))
        {
            Color color = ReadColor(data, ref offset);
            isColor = true;
            return new SolidBrush(color);
        }
        else
        {
            int brushId = BitConverter.ToInt32(data, offset);
            offset = offset + EmfRecordBase.ojo;
            isColor = false;
            return GetRegistry().tej(brushId);
        }
    }

    /// <summary>
    /// Four Int32 fields as x, y, width, height.
    /// </summary>
    private Rectangle ReadRectangle(byte[] data, ref int offset)
    {
        int intSize = EmfRecordBase.ojo;
        int x = BitConverter.ToInt32(data, offset);
        offset = offset + intSize;
        int y = BitConverter.ToInt32(data, offset);
        offset = offset + intSize;
        int width = BitConverter.ToInt32(data, offset);
        offset = offset + intSize;
        int height = BitConverter.ToInt32(data, offset);
        offset = offset + intSize;
        return new Rectangle(x, y, width, height);
    }

    /// <summary>
    /// A GetDC record turns isEmfPlus on unless MetafileKind is EmfPlusDual. While it is on, record
    /// types 1 to 122, the plain EMF range of EmfPlusRecordType, go to PlayRecord; the first record
    /// outside that range turns it off, so only the EMF records that directly follow a GetDC are
    /// replayed.
    /// </summary>
    private void PlayEmfRecord(EmfPlusRecordType recordType, int flags, int dataSize, IntPtr data, PlayRecordCallback callback)
    {
        if (recordType == EmfPlusRecordType.GetDC && MetafileKind() != MetafileType.EmfPlusDual)
        {
            isEmfPlus = true;
            return;
        }
        if (!isEmfPlus)
        {
            return;
        }
        if (((int)recordType >= 1) && ((int)recordType <= 122))
        {
            PlayRecord(recordType, flags, dataSize, data, callback);
        }
        else
        {
            isEmfPlus = false;
        }
    }

    /// <summary>
    /// Rejects a rectangle only when one of its fields is NaN; infinite or negative values pass.
    /// </summary>
    private Boolean IsValidRect(RectangleF rect)
    {
        if (float.IsNaN(rect.X))
        {
            return false;
        }
        if (float.IsNaN(rect.Y))
        {
            return false;
        }
        if (float.IsNaN(rect.Width))
        {
            return false;
        }
        return !float.IsNaN(rect.Height);
    }

    /// <summary>
    /// Returns null for a null image, a non-Bitmap image such as a metafile, an image already in
    /// PNG, when no PNG encoder is installed, or when saving fails; callers then draw the original
    /// image.
    /// </summary>
    private MemoryStream ToPngStream(Image image)
    {
        if (image == null)
        {
            return null;
        }
        if (!(image is Bitmap) || image.RawFormat.Equals(ImageFormat.Png))
        {
            return null;
        }
        MemoryStream stream = new MemoryStream();
        // A quality setting of 100 is passed with the PNG encoder.
        EncoderParameter quality = new EncoderParameter(System.Drawing.Imaging.Encoder.Quality, (byte)100);
        EncoderParameters parameters = new EncoderParameters(1);
        parameters.Param[0] = quality;
        ImageCodecInfo[] encoders = ImageCodecInfo.GetImageEncoders();
        ImageCodecInfo pngCodec = null;
        // The encoder is located by its MIME type among the installed GDI+ encoders.
        for (int i = 0; i < encoders.Length; i++)
        {
            if (encoders[i].MimeType == "image/png")
            {
                pngCodec = encoders[i];
                break;
            }
        }
        if (pngCodec == null)
        {
            stream.Dispose();
            stream = null;
            return null;
        }
        try
        {
            try
            {
                image.Save(stream, pngCodec, parameters);
            }
            catch
            {
                stream.Dispose();
                stream = null;
            }
        }
        finally
        {
            quality.Dispose();
            quality = null;
            pngCodec = null;
        }
        return stream;
    }

    /// <summary>
    /// True as soon as one character falls in U+0900 to U+097F, the Devanagari block; an empty
    /// string returns false.
    /// </summary>
    private bool ContainsDevanagari(string text)
    {
        for (int i = 0; i < text.Length; i++)
        {
            char c = text[i];
            if (c >= '\u0900' && c <= '\u097F')
            {
                return true;
            }
        }
        return false;
    }
}

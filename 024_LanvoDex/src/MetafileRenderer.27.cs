/*
 * Turns the records of an enumerated EMF+ metafile into drawing calls on the painter returned by
 * dox(). EnumerateRecord copies each record's bytes and first lets PlayGdiRecord pass plain EMF
 * records through while a GetDC section is open. It then dispatches EMF+ records by type. Object
 * records build pens, brushes, paths, regions, images, fonts and string formats from the raw bytes
 * and file them in the ObjectStore under the low byte of the flags. Drawing, clipping and
 * transform records later fetch those objects by id or read inline colours, so a defining Object
 * record has to come before any record that uses it. Shared fields carry state between records:
 * tfv holds the latest custom end-cap path, tfw gates FillRects and tfu tracks the GetDC section.
 * Any exception inside a record handler is swallowed, so one bad record does not stop the rest.
 */
using System;
using System.Drawing;
using System.IO;
using System.Drawing.Imaging;
using System.Drawing.Drawing2D;
using System.Drawing.Text;
using System.Runtime.InteropServices;
using System.Text;
using ObjectType = LanvoDex.Graphics.Images.Metafiles.ObjectType;
using PenFlags = LanvoDex.Graphics.Images.Metafiles.PenFlags;
using BrushType = LanvoDex.Graphics.Images.Metafiles.BrushType;
using GradientBrushFlags = LanvoDex.Graphics.Images.Metafiles.GradientBrushFlags;
using ObjectImageFormat = LanvoDex.Graphics.Images.Metafiles.ObjectImageFormat;
using ObjectRegionInitState = LanvoDex.Graphics.Images.Metafiles.ObjectRegionInitState;

internal partial class MetafileRenderer : GdiPageRenderer
{
    /// <summary>
    /// Returns the metafile type given to the first constructor; PlayGdiRecord compares it with
    /// EmfPlusDual when a GetDC record arrives.
    /// </summary>
    public override MetafileType __n6b51d431df5d7f141cbececc()
    {
        return tft;
    }

    /// <summary>
    /// Creates the object store lazily on first access; ReleaseResources disposes it and sets it to
    /// null, so the next access after a release starts with an empty store.
    /// </summary>
    private ObjectStore Objects
    {
        get
        {
            if (tfq == null)
            {
                tfq = new ObjectStore();
            }

            return tfq;
        }
    }

    /// <summary>
    /// Keeps the metafile type and builds one unit convertor from the page width and one from the
    /// page height; tfw starts true so that FillRects applies its colour test to the first
    /// rectangles.
    /// </summary>
    public MetafileRenderer(MetafileType type, SizeF size)
        : base(size)
    {
        tfw = true;
        tft = type;
        tfr = new LanvoDex.Graphics.PdfUnitConvertor(size.Width);
        tfs = new LanvoDex.Graphics.PdfUnitConvertor(size.Height);
    }

    /// <summary>
    /// Builds on an existing graphics context instead of a page size; tft is not assigned here, so
    /// it keeps its default value.
    /// </summary>
    public MetafileRenderer(GraphicsContext context, SizeF size)
        : base(context)
    {
        tfw = true;
        tfr = new LanvoDex.Graphics.PdfUnitConvertor(size.Width);
        tfs = new LanvoDex.Graphics.PdfUnitConvertor(size.Height);
    }

    /// <summary>
    /// Releases the base resources first, then the object store and the saved cap path; both fields
    /// are set to null afterwards, so calling this a second time finds nothing left to dispose.
    /// </summary>
    public override void ReleaseResources()
    {
        base.ReleaseResources();

        if (tfq != null)
        {
            tfq.Dispose();
            tfq = null;
        }

        if (tfv != null)
        {
            tfv.Dispose();
            tfv = null;
        }
    }

    /// <summary>
    /// Hands the metafile enumeration a delegate bound to EnumerateRecord, so each record of the
    /// played metafile comes back through this class.
    /// </summary>
    protected override Graphics.EnumerateMetafileProc GetEnumerateMetafileProc()
    {
        return new Graphics.EnumerateMetafileProc(EnumerateRecord);
    }

    /// <summary>
    /// Called once per metafile record, and always returns true so that enumeration goes on even
    /// when a record cannot be handled.
    /// </summary>
    private bool EnumerateRecord(EmfPlusRecordType recordType, int flags, int dataSize, IntPtr data, PlayRecordCallback callback)
    {
        // Copies the unmanaged record data into a managed buffer of dataSize bytes; when data is
        // IntPtr.Zero the buffer stays all zeros, and every handler reads from this copy only.
        byte[] buffer = new byte[dataSize];

        if (data != IntPtr.Zero)
        {
            Marshal.Copy(data, buffer, 0, dataSize);
        }

        // Runs before dispatch, so that while a GetDC section is open the EMF records are
        // forwarded even if the switch below has no case for them.
        PlayGdiRecord(recordType, flags, dataSize, data, callback);

        // The empty catch below absorbs any exception from a handler, such as a read past the end
        // of a short buffer or an ArgumentNullException, and that single record is dropped.
        try
        {
            if (recordType == EmfPlusRecordType.EmfHeader)
            {
                ProcessEmfHeader(buffer);
            }
            else if (recordType == EmfPlusRecordType.EmfEof)
            {
                FinishDrawing();
            }
            else
            {
                switch (recordType)
                {
                    case EmfPlusRecordType.Header:
                        {
                            ProcessHeader(buffer, flags);
                            break;
                        }

                    case EmfPlusRecordType.EndOfFile:
                        {
                            FinishDrawing();
                            break;
                        }

                    case EmfPlusRecordType.Object:
                        {
                            ProcessObject(buffer, flags);
                            break;
                        }

                    case EmfPlusRecordType.Clear:
                        {
                            Clear(buffer);
                            break;
                        }

                    case EmfPlusRecordType.FillRects:
                        {
                            FillRects(buffer, flags);
                            break;
                        }

                    case EmfPlusRecordType.DrawRects:
                        {
                            DrawRects(buffer, flags);
                            break;
                        }

                    case EmfPlusRecordType.FillPolygon:
                        {
                            FillPolygon(buffer, flags);
                            break;
                        }

                    case EmfPlusRecordType.DrawLines:
                        {
                            DrawLines(buffer, flags);
                            break;
                        }

                    case EmfPlusRecordType.FillEllipse:
                        {
                            FillEllipse(buffer, flags);
                            break;
                        }

                    case EmfPlusRecordType.DrawEllipse:
                        {
                            DrawEllipse(buffer, flags);
                            break;
                        }

                    case EmfPlusRecordType.FillPie:
                        {
                            FillPie(buffer, flags);
                            break;
                        }

                    case EmfPlusRecordType.DrawPie:
                        {
                            DrawPie(buffer, flags);
                            break;
                        }

                    case EmfPlusRecordType.DrawArc:
                        {
                            DrawArc(buffer, flags);
                            break;
                        }

                    case EmfPlusRecordType.FillRegion:
                        {
                            FillRegion(buffer, flags);
                            break;
                        }

                    case EmfPlusRecordType.FillPath:
                        {
                            FillPath(buffer, flags);
                            break;
                        }

                    case EmfPlusRecordType.DrawPath:
                        {
                            DrawPath(buffer, flags);
                            break;
                        }

                    case EmfPlusRecordType.FillClosedCurve:
                        {
                            FillClosedCurve(buffer, flags);
                            break;
                        }

                    case EmfPlusRecordType.DrawClosedCurve:
                        {
                            DrawClosedCurve(buffer, flags);
                            break;
                        }

                    case EmfPlusRecordType.DrawCurve:
                        {
                            DrawCurve(buffer, flags);
                            break;
                        }

                    case EmfPlusRecordType.DrawBeziers:
                        {
                            DrawBeziers(buffer, flags);
                            break;
                        }

                    case EmfPlusRecordType.DrawImage:
                        {
                            DrawImage(buffer, flags);
                            break;
                        }

                    case EmfPlusRecordType.DrawImagePoints:
                        {
                            DrawImagePoints(buffer, flags);
                            break;
                        }

                    case EmfPlusRecordType.DrawString:
                        {
                            DrawString(buffer, flags);
                            break;
                        }

                    case EmfPlusRecordType.SetRenderingOrigin:
                        {
                            SetRenderingOrigin(buffer);
                            break;
                        }

                    case EmfPlusRecordType.SetAntiAliasMode:
                        {
                            SetAntiAliasMode(buffer, flags);
                            break;
                        }

                    case EmfPlusRecordType.SetTextRenderingHint:
                        {
                            SetTextRenderingHint(flags);
                            break;
                        }

                    case EmfPlusRecordType.SetTextContrast:
                        {
                            SetTextContrast(flags);
                            break;
                        }

                    case EmfPlusRecordType.SetInterpolationMode:
                        {
                            SetInterpolationMode(buffer, flags);
                            break;
                        }

                    case EmfPlusRecordType.SetPixelOffsetMode:
                        {
                            SetPixelOffsetMode(buffer, flags);
                            break;
                        }

                    case EmfPlusRecordType.SetCompositingMode:
                        {
                            SetCompositingMode(buffer, flags);
                            break;
                        }

                    case EmfPlusRecordType.SetCompositingQuality:
                        {
                            SetCompositingQuality(buffer, flags);
                            break;
                        }

                    case EmfPlusRecordType.Save:
                        {
                            Save(buffer);
                            break;
                        }

                    case EmfPlusRecordType.Restore:
                        {
                            Restore(buffer);
                            break;
                        }

                    case EmfPlusRecordType.BeginContainer:
                        {
                            BeginContainer(buffer, flags);
                            break;
                        }

                    case EmfPlusRecordType.BeginContainerNoParams:
                        {
                            BeginContainerNoParams(buffer);
                            break;
                        }

                    case EmfPlusRecordType.EndContainer:
                        {
                            EndContainer(buffer);
                            break;
                        }

                    case EmfPlusRecordType.SetWorldTransform:
                        {
                            SetWorldTransform(buffer);
                            break;
                        }

                    case EmfPlusRecordType.ResetWorldTransform:
                        {
                            ResetWorldTransform(buffer);
                            break;
                        }

                    case EmfPlusRecordType.MultiplyWorldTransform:
                        {
                            MultiplyWorldTransform(buffer, flags);
                            break;
                        }

                    case EmfPlusRecordType.TranslateWorldTransform:
                        {
                            TranslateWorldTransform(buffer, flags);
                            break;
                        }

                    case EmfPlusRecordType.ScaleWorldTransform:
                        {
                            ScaleWorldTransform(buffer, flags);
                            break;
                        }

                    case EmfPlusRecordType.RotateWorldTransform:
                        {
                            RotateWorldTransform(buffer, flags);
                            break;
                        }

                    // The page transform is applied only while dox().yvf() returns false, and
                    // dox().yut(true) is called just before SetPageTransform runs.
                    case EmfPlusRecordType.SetPageTransform:
                        {
                            if (!dox().yvf())
                            {
                                dox().yut(true);
                                SetPageTransform(buffer, flags);
                            }

                            break;
                        }

                    case EmfPlusRecordType.ResetClip:
                        {
                            ResetClip(buffer);
                            break;
                        }

                    case EmfPlusRecordType.SetClipRect:
                        {
                            SetClipRect(buffer, flags);
                            break;
                        }

                    case EmfPlusRecordType.SetClipPath:
                        {
                            SetClipPath(buffer, flags);
                            break;
                        }

                    case EmfPlusRecordType.SetClipRegion:
                        {
                            SetClipRegion(buffer, flags);
                            break;
                        }

                    case EmfPlusRecordType.OffsetClip:
                        {
                            OffsetClip(buffer);
                            break;
                        }

                    case EmfPlusRecordType.DrawDriverString:
                        {
                            DrawDriverString(buffer, flags);
                            break;
                        }

                    // Comments, GetDC, multi-format records and any type not listed go to the
                    // overload taking the raw record; a false result throws, and the catch below
                    // swallows that throw.
                    case EmfPlusRecordType.Comment:
                    case EmfPlusRecordType.GetDC:
                    case EmfPlusRecordType.MultiFormatStart:
                    case EmfPlusRecordType.MultiFormatSection:
                    case EmfPlusRecordType.MultiFormatEnd:
                    default:
                        {
                            if (!__n6b51d431df5d7f141cbececc(recordType, flags, dataSize, data, callback))
                            {
                                throw new Exception();
                            }

                            break;
                        }
                }
            }
        }
        catch
        {
        }

        // Returns true for every record, including ones whose handler threw.
        return true;
    }

    /// <summary>
    /// Ignores the record bytes and the flags; it only passes dpe() to dox().yut when that value is
    /// not GraphicsUnit.Display, and dpc() to dox().yup when that value is not 1.
    /// </summary>
    private void ProcessHeader(byte[] data, int flags)
    {
        if (dpe() != GraphicsUnit.Display)
        {
            dox().yut(dpe());
        }

        if (dpc() != 1f)
        {
            dox().yup(dpc());
        }
    }

    /// <summary>
    /// Reads the EMF bounds from the start of the header, works out a scale and translation that
    /// fit the bounds to the page, and then starts drawing.
    /// </summary>
    private void ProcessEmfHeader(byte[] data)
    {
        if (data == null)
        {
            throw new ArgumentNullException(nameof(data));
        }

        int offset = 0;

        // ReadRectangle places the third and fourth integers, as read, into Width and Height.
        Rectangle bounds = ReadRectangle(data, ref offset);

        PointF origin = bounds.Location;

        // A bounds rectangle not at the origin gets one unit added to each side and is moved to
        // (0,0); the original corner is kept in origin for the translation below.
        if (origin != PointF.Empty)
        {
            bounds.Width += 1;
            bounds.Height += 1;
            bounds.Location = Point.Empty;
        }

        SizeF pageSize;

        // Takes the bounds size as the page size when dox().yvg() is true, and otherwise the size
        // of dox().yux().
        if (dox().yvg())
        {
            pageSize = bounds.Size;
        }
        else
        {
            pageSize = dox().yux().Size;
        }

        float scaleX;
        float scaleY;

        // Example: a 600-wide page with 600-wide bounds gives scaleX 1, while 300-wide bounds give
        // 2.
        if (pageSize.Width == bounds.Width)
        {
            scaleX = 1f;
        }
        else
        {
            scaleX = pageSize.Width / bounds.Width;
        }

        // The height test also adds origin.Y. For bounds read as (5,5,600,800), the sides become
        // 601 by 801; if the page is 801 high, 801+5 is not 801, so scaleY is 801/801, which is 1.
        if (pageSize.Height + origin.Y == bounds.Height)
        {
            scaleY = 1f;
        }
        else
        {
            scaleY = pageSize.Height / bounds.Height;
        }

        PointF translation = PointF.Empty;

        // Negative origin coordinates reduce the usable page extent before scaling: with origin.X
        // -10, a page width of 601 and bounds width 601, scaleX becomes 591/601.
        if (origin != PointF.Empty)
        {
            if (origin.X < 0f)
            {
                if (pageSize.Width + origin.X == bounds.Width)
                {
                    scaleX = 1f;
                }
                else
                {
                    scaleX = (pageSize.Width + origin.X) / bounds.Width;
                }
            }

            if (origin.Y < 0f)
            {
                if (pageSize.Height + origin.Y == bounds.Height)
                {
                    scaleY = 1f;
                }
                else
                {
                    scaleY = (pageSize.Height + origin.Y) / bounds.Height;
                }
            }

            // Moves the content back by the origin plus two units; an origin of (5,5) gives a
            // translation of (-3,-3).
            translation = new PointF(-origin.X + 2f, -origin.Y + 2f);
        }

        // The scale and translation are handed to dox().yup only when neither origin coordinate is
        // negative, so the values computed in the negative branches above are not applied here.
        if (origin.X >= 0f && origin.Y >= 0f)
        {
            dox().yup(translation, new SizeF(scaleX, scaleY));
        }

        // Drawing starts only after the header's transform is set, so every record that follows is
        // drawn under it.
        StartDrawing();
    }

    private void StartDrawing()
    {
        dox().yvt();
    }

    private void FinishDrawing()
    {
        dox().yvu();
    }

    /// <summary>
    /// Skipped when dox().yvg() is true. EndContainer checks the same condition, so a container is
    /// neither opened nor closed in that case.
    /// </summary>
    private void BeginContainer(byte[] data, int flags)
    {
        if (dox().yvg())
        {
            return;
        }

        if (data == null)
        {
            throw new ArgumentNullException(nameof(data));
        }

        int offset = 0;
        int size = PainterBase.doo;

        RectangleF destination = ReadRectangleF(data, ref offset, size);
        RectangleF source = ReadRectangleF(data, ref offset, size);

        // The flags of this record hold the GraphicsUnit for the source rectangle directly, so
        // they are cast without any masking.
        GraphicsUnit unit = (GraphicsUnit)flags;

        GraphicsContainer container = dox().yup(destination, source, unit);

        // Reads the id at the current offset, after both rectangles, without moving the offset;
        // the container is filed under this id so that EndContainer can find it.
        int id = PeekInt32(data, ref offset);

        Objects.__nd4735e3a265e16eee03f5971(id, container);
    }

    /// <summary>
    /// Opens a container with no rectangles and files it under the id held in the first four bytes;
    /// unlike BeginContainer it does not check dox().yvg().
    /// </summary>
    private void BeginContainerNoParams(byte[] data)
    {
        if (data == null)
        {
            throw new ArgumentNullException(nameof(data));
        }

        GraphicsContainer container = dox().yvo();

        int offset = 0;

        int id = PeekInt32(data, ref offset);

        Objects.__nd4735e3a265e16eee03f5971(id, container);
    }

    /// <summary>
    /// The record body is a single colour in blue, green, red, alpha byte order, which is passed to
    /// dox().yup.
    /// </summary>
    private void Clear(byte[] data)
    {
        if (data == null)
        {
            throw new ArgumentNullException(nameof(data));
        }

        int offset = 0;

        Color color = ReadColor(data, ref offset);

        dox().yup(color);
    }

    /// <summary>
    /// The pen id is the low byte of the flags; when that id holds no Pen, the arc is skipped.
    /// </summary>
    private void DrawArc(byte[] data, int flags)
    {
        if (data == null)
        {
            throw new ArgumentNullException(nameof(data));
        }

        Pen pen = Objects.aali(ObjectIdFromFlags(flags)) as Pen;

        if (pen == null)
        {
            return;
        }

        int size = PainterBase.doo;
        int offset = 0;

        // The two angles are always read at PainterBase.doo size; only the rectangle after them
        // takes its width from the compressed-coordinate flag.
        float startAngle = __n4a44dc15364204a80fe80e90(data, offset, size);
        offset += size;

        float sweepAngle = __n4a44dc15364204a80fe80e90(data, offset, size);
        offset += size;

        // Bit 0x4000 of the flags selects the smaller coordinate size; see CoordinateSize.
        size = CoordinateSize(flags);

        RectangleF rectangle = ReadRectangleF(data, ref offset, size);

        dox().yut(pen, rectangle, startAngle, sweepAngle);
    }

    /// <summary>
    /// Reads a point count and then that many points, and hands them with the pen to dox().yuv; the
    /// record is skipped when the pen id resolves to no Pen.
    /// </summary>
    private void DrawBeziers(byte[] data, int flags)
    {
        if (data == null)
        {
            throw new ArgumentNullException(nameof(data));
        }

        Pen pen = Objects.aali(ObjectIdFromFlags(flags)) as Pen;

        if (pen == null)
        {
            return;
        }

        int offset = 0;
        int size = PainterBase.dom;

        // The count is read as an int but the offset moves by PainterBase.dom, so the points start
        // right after the count field.
        int count = BitConverter.ToInt32(data, offset);
        offset += size;

        size = CoordinateSize(flags);

        PointF[] points = ReadPoints(data, ref offset, count, size);

        dox().yuv(pen, points);
    }

    /// <summary>
    /// Unlike DrawCurve, this method does not check data for null, and a missing pen reaches
    /// dox().yup as null.
    /// </summary>
    private void DrawClosedCurve(byte[] data, int flags)
    {
        Pen pen = Objects.aali(ObjectIdFromFlags(flags)) as Pen;

        int offset = 0;

        float tension = __n4a44dc15364204a80fe80e90(data, offset, PainterBase.dom);
        offset += PainterBase.dom;

        int count = BitConverter.ToInt32(data, offset);
        offset += PainterBase.dom;

        PointF[] points = ReadPoints(data, ref offset, count, CoordinateSize(flags));

        // The fill mode is fixed at Winding and is not taken from the flags.
        LanvoDex.Graphics.PdfFillMode fillMode = LanvoDex.Graphics.PdfFillMode.Winding;

        dox().yup(pen, points, tension, fillMode);
    }

    /// <summary>
    /// Reads tension, the curve offset, one skipped field and a point count, then the points; the
    /// offset is read as a float and truncated to int when passed on.
    /// </summary>
    private void DrawCurve(byte[] data, int flags)
    {
        if (data == null)
        {
            throw new ArgumentNullException(nameof(data));
        }

        Pen pen = Objects.aali(ObjectIdFromFlags(flags)) as Pen;

        int offset = 0;

        float tension = __n4a44dc15364204a80fe80e90(data, offset, PainterBase.dom);
        offset += PainterBase.dom;

        float curveOffset = __n4a44dc15364204a80fe80e90(data, offset, PainterBase.dom);
        offset += PainterBase.dom;

        // Skips one field between the curve offset and the point count.
        offset += PainterBase.dom;

        int count = BitConverter.ToInt32(data, offset);
        offset += PainterBase.dom;

        PointF[] points = ReadPoints(data, ref offset, count, CoordinateSize(flags));

        PointF[] capPoints = null;

        // Uses the custom end-cap outline kept by the most recent ReadPen. ReadPen clears tfv on
        // every pen it reads, so the cap belongs to the last pen read, which is not always the pen
        // used here.
        if (tfv != null)
        {
            capPoints = tfv.PathPoints;
        }

        // The fifth argument is fixed at 1 and is not read from the record.
        dox().yup(pen, points, capPoints, (int)curveOffset, 1, tension);
    }

    private void DrawEllipse(byte[] data, int flags)
    {
        if (data == null)
        {
            throw new ArgumentNullException(nameof(data));
        }

        Pen pen = Objects.aali(ObjectIdFromFlags(flags)) as Pen;

        if (pen == null)
        {
            return;
        }

        int offset = 0;
        int size = CoordinateSize(flags);

        RectangleF rectangle = ReadRectangleF(data, ref offset, size);

        dox().yup(pen, rectangle);
    }

    /// <summary>
    /// Layout: image-attributes id, source unit, source rectangle at float size, then the
    /// destination rectangle at the size chosen by the flags.
    /// </summary>
    private void DrawImage(byte[] data, int flags)
    {
        if (data == null)
        {
            throw new ArgumentNullException(nameof(data));
        }

        Image image = Objects.aali(ObjectIdFromFlags(flags)) as Image;

        if (image == null)
        {
            return;
        }

        int offset = 0;
        int size = PainterBase.dom;
        int attributesId = BitConverter.ToInt32(data, offset);

        if (attributesId >= 0)
        {
            Objects.aali(attributesId);
        }

        offset += size;

        // The source unit is stored as a 32-bit integer and cast straight to GraphicsUnit.
        GraphicsUnit unit = (GraphicsUnit)BitConverter.ToInt32(data, offset);
        offset += size;

        size = PainterBase.doo;

        // The source rectangle is always read at PainterBase.doo size, whatever the compressed
        // flag says.
        RectangleF sourceRectangle = ReadRectangleF(data, ref offset, size);

        size = CoordinateSize(flags);

        RectangleF destinationRectangle = ReadRectangleF(data, ref offset, size);

        // A null stream, returned for non-bitmaps, PNG bitmaps or failed encoding, means the
        // stored image is drawn unchanged.
        MemoryStream stream = EncodeImage(image);

        if (stream == null)
        {
            dox().yup(image, destinationRectangle, sourceRectangle, unit);
            return;
        }

        // Otherwise the re-encoded copy is decoded and drawn, then both the copy and its stream
        // are disposed; the stored image itself stays in the store.
        Image encoded = Image.FromStream(stream);
        dox().yup(encoded, destinationRectangle, sourceRectangle, unit);
        encoded.Dispose();
        stream.Dispose();
    }

    /// <summary>
    /// Same layout as DrawImage up to the source rectangle, followed by a point count and the
    /// destination points that set where the image corners go.
    /// </summary>
    private void DrawImagePoints(byte[] data, int flags)
    {
        if (data == null)
        {
            throw new ArgumentNullException(nameof(data));
        }

        Image image = Objects.aali(ObjectIdFromFlags(flags)) as Image;

        if (image == null)
        {
            return;
        }

        int offset = 0;
        int size = PainterBase.dom;
        int attributesId = BitConverter.ToInt32(data, offset);
        offset += size;

        ImageAttributes attributes;

        // A negative attributes id means no attributes; a non-negative id that holds something
        // other than ImageAttributes also ends up as null through the as cast.
        if (attributesId >= 0)
        {
            attributes = Objects.aali(attributesId) as ImageAttributes;
        }
        else
        {
            attributes = null;
        }

        GraphicsUnit unit = (GraphicsUnit)BitConverter.ToInt32(data, offset);
        offset += size;

        size = PainterBase.doo;

        RectangleF sourceRectangle = ReadRectangleF(data, ref offset, size);

        // The count is read as an int, and the offset then moves by size, which at this point
        // equals PainterBase.doo rather than PainterBase.dom.
        int count = BitConverter.ToInt32(data, offset);
        offset += size;

        size = CoordinateSize(flags);

        PointF[] points = ReadPoints(data, ref offset, count, size);

        MemoryStream stream = EncodeImage(image);

        if (stream == null)
        {
            dox().yup(image, points, sourceRectangle, unit, attributes);
            return;
        }

        Image encoded = Image.FromStream(stream);
        dox().yup(encoded, points, sourceRectangle, unit, attributes);
        encoded.Dispose();
        stream.Dispose();
    }

    /// <summary>
    /// Reads a point count and the points, and draws a connected line through them with the pen
    /// taken from the flag id.
    /// </summary>
    private void DrawLines(byte[] data, int flags)
    {
        if (data == null)
        {
            throw new ArgumentNullException(nameof(data));
        }

        Pen pen = Objects.aali(ObjectIdFromFlags(flags)) as Pen;

        if (pen == null)
        {
            return;
        }

        int offset = 0;
        int size = PainterBase.dom;
        int count = BitConverter.ToInt32(data, offset);
        offset += size;

        size = CoordinateSize(flags);

        PointF[] points = ReadPoints(data, ref offset, count, size);

        dox().yup(pen, points);
    }

    /// <summary>
    /// The path id comes from the flags and the pen id from the first four bytes of data; the path
    /// is drawn only when both lookups give objects of the right type.
    /// </summary>
    private void DrawPath(byte[] data, int flags)
    {
        if (data == null)
        {
            throw new ArgumentNullException(nameof(data));
        }

        int penId = BitConverter.ToInt32(data, 0);

        Pen pen = Objects.aali(penId) as Pen;
        GraphicsPath path = Objects.aali(ObjectIdFromFlags(flags)) as GraphicsPath;

        if (pen == null)
        {
            return;
        }

        if (path == null)
        {
            return;
        }

        dox().yup(pen, path);
    }

    /// <summary>
    /// Same layout as DrawArc: two angles at float size, then the bounding rectangle at the
    /// flag-selected size.
    /// </summary>
    private void DrawPie(byte[] data, int flags)
    {
        if (data == null)
        {
            throw new ArgumentNullException(nameof(data));
        }

        Pen pen = Objects.aali(ObjectIdFromFlags(flags)) as Pen;

        if (pen == null)
        {
            return;
        }

        int offset = 0;
        int size = PainterBase.doo;

        float startAngle = __n4a44dc15364204a80fe80e90(data, offset, size);
        offset += size;

        float sweepAngle = __n4a44dc15364204a80fe80e90(data, offset, size);
        offset += size;

        size = CoordinateSize(flags);

        RectangleF rectangle = ReadRectangleF(data, ref offset, size);

        dox().yup(pen, rectangle, startAngle, sweepAngle);
    }

    /// <summary>
    /// Reads a count followed by count rectangles; a count of zero gives an empty array that is
    /// still passed to dox().yup.
    /// </summary>
    private void DrawRects(byte[] data, int flags)
    {
        if (data == null)
        {
            throw new ArgumentNullException(nameof(data));
        }

        Pen pen = Objects.aali(ObjectIdFromFlags(flags)) as Pen;

        if (pen == null)
        {
            return;
        }

        int offset = 0;
        int size = PainterBase.dom;
        int count = BitConverter.ToInt32(data, offset);
        offset += size;

        size = CoordinateSize(flags);

        // A negative count makes this allocation throw; the exception is swallowed in
        // EnumerateRecord.
        RectangleF[] rectangles = new RectangleF[count];

        for (int index = 0; index < count; index++)
        {
            RectangleF rectangle = ReadRectangleF(data, ref offset, size);
            rectangles[index] = rectangle;
        }

        dox().yup(pen, rectangles);
    }

    /// <summary>
    /// Draws a text run: it reads the brush, string format id, character count, layout rectangle
    /// and UTF-16 text, may swap or resize the font for Symbol and missing glyphs, then chooses one
    /// of three drawing paths.
    /// </summary>
    private void DrawString(byte[] data, int flags)
    {
        if (data == null)
        {
            throw new ArgumentNullException(nameof(data));
        }

        int offset = 0;
        int size = PainterBase.doo;
        bool indicText = false;

        // The font id is the low byte of the flags; aalg looks it up as a Font.
        Font font = Objects.aalg(ObjectIdFromFlags(flags));

        bool isSolidColor;
        // isSolidColor is true only when the brush was built here from an inline colour, which
        // tells the end of the method to dispose it.
        Brush brush = ReadBrush(data, ref offset, flags, out isSolidColor);

        // Calls dox().yuv(false) before any font substitution; each branch below that switches to
        // a cached font calls dox().yuv(true).
        dox().yuv(false);

        int formatId = BitConverter.ToInt32(data, offset);
        offset += PainterBase.dom;

        StringFormat format;

        if (formatId >= 0)
        {
            format = Objects.aali(formatId) as StringFormat;
        }
        else
        {
            format = null;
        }

        int length = BitConverter.ToInt32(data, offset);
        offset += PainterBase.dom;

        RectangleF layout = ReadRectangleF(data, ref offset, size);

        // Each character takes two bytes, so a length of 12 decodes 24 bytes starting right after
        // the layout rectangle.
        char[] chars = Encoding.Unicode.GetChars(data, offset, length * 2);

        string text = new string(chars);

        // indicText is only worked out inside this branch; when
        // PdfString.__ne7f6c011776e8db7cd330b54 returns false, the text is never drawn as a path.
        if (PdfString.__ne7f6c011776e8db7cd330b54(text))
        {
            LanvoDex.Graphics.PdfFontBase pdfFont = new LanvoDex.Graphics.PdfTrueTypeFont(font);

            // The fallback below runs only when the PDF font built from this GDI font reports
            // false from GetLineInFont for the text.
            if (!pdfFont.GetLineInFont(text))
            {
                // Right-to-left text is moved to the Symbol family at the same size and style, and
                // the layout Y is shifted so the baseline stays where the old font put it.
                if (format != null && (format.FormatFlags & StringFormatFlags.DirectionRightToLeft) != 0)
                {
                    Font original = font.Clone() as Font;
                    font = new Font("Symbol", font.Size, font.Style);
                    AdjustBaseline(original, font, ref layout);
                    original.Dispose();
                }
                else if (font.Name.ToLower().Equals("symbol"))
                {
                    // Cache keys are the lower-cased original font name followed by
                    // dox().yut(style); the exact key with style is tried before the bare name.
                    string name = font.OriginalFontName.ToLowerInvariant();
                    string key = string.Concat(name, dox().yut(font.Style));

                    if (dox().yvj().Count > 0 && dox().yvj().ContainsKey(key))
                    {
                        CachedFont cached = dox().yvj()[key];
                        // Builds the replacement from the first family of the cached private
                        // collection, keeping the original size and style.
                        PrivateFontCollection families = cached.trm();
                        font = new Font(families.Families[0], font.Size, font.Style);
                        dox().yuv(true);
                    }
                    else if (dox().yvj().Count > 0 && dox().yvj().ContainsKey(name))
                    {
                        CachedFont cached = dox().yvj()[name];
                        PrivateFontCollection families = cached.trm();
                        font = new Font(families.Families[0], font.Size, font.Style);
                        dox().yuv(true);
                    }
                    else
                    {
                        Font original = font.Clone() as Font;
                        font = new Font("Symbol", font.Size, font.Style);
                        AdjustBaseline(original, font, ref layout);
                        original.Dispose();
                    }
                }
            }

            // Checked after any font swap, but on the text, which does not change.
            indicText = ContainsIndicCharacters(text);
        }

        // Runs for every record whose font is now named Symbol, including one that the fallback
        // above has just switched to Symbol.
        if (font.Name.ToLower().Equals("symbol"))
        {
            string name = font.OriginalFontName.ToLowerInvariant();
            string key = string.Concat(name, dox().yut(font.Style));

            if (dox().yvj().Count > 0 && dox().yvj().ContainsKey(key))
            {
                CachedFont cached = dox().yvj()[key];
                PrivateFontCollection families = cached.trm();
                font = new Font(families.Families[0], font.Size, font.Style);
                dox().yuv(true);
            }
            else if (dox().yvj().Count > 0 && dox().yvj().ContainsKey(name))
            {
                CachedFont cached = dox().yvj()[name];
                PrivateFontCollection families = cached.trm();
                font = new Font(families.Families[0], font.Size, font.Style);
                dox().yuv(true);
            }
            else
            {
                Font original = font.Clone() as Font;

                try
                {
                    font = new Font("Symbol", font.Size, font.Style);
                    AdjustBaseline(original, font, ref layout);

                    // Both sizes are measured with the same default format, so their difference
                    // reflects only the change of font.
                    SizeF originalSize = MeasureTextSize(text, original, null);
                    SizeF symbolSize = MeasureTextSize(text, font, null);

                    // Only bold text is resized, and only when Symbol measures more than 0.75
                    // points wider than the original font.
                    if ((font.Style & FontStyle.Bold) == FontStyle.Bold && symbolSize.Width - originalSize.Width > 0.75)
                    {
                        float fontSize = font.Size;

                        // Shrinks the size by 0.01 per pass until the extra width is below 0.75.
                        // Example: widths 100 and 101.2 give a difference of 1.2, so the size
                        // drops by steps of 0.01 until the Symbol width is below 100.75.
                        while (symbolSize.Width - originalSize.Width >= 0.75)
                        {
                            fontSize -= 0.01f;
                            font = new Font(font.Name, fontSize, font.Style);
                            symbolSize = MeasureTextSize(text, font, null);
                        }
                    }
                }
                finally
                {
                    if (original != null)
                    {
                        original.Dispose();
                    }
                }
            }
        }

        // Text holding characters in U+0900 to U+097F is turned into an outline path and filled
        // with the brush, not drawn as text.
        if (indicText)
        {
            GraphicsPath path = new GraphicsPath();
            path.AddString(text, font.FontFamily, (int)font.Style, font.Size, layout, format);
            dox().yup(brush, path);
            path.Dispose();
        }
        else if (format != null && font != null && IsValidRectangle(layout))
        {
            // A format is used only when the format id resolved to a StringFormat and the layout
            // has no NaN component.
            dox().yup(text, font, brush, layout, format);
        }
        else if (font != null && IsValidRectangle(layout))
        {
            // A zero-size layout with a Symbol font enlarges the font until the PDF measurement of
            // the text is at least as tall as the GDI one.
            if (layout.Width == 0f && layout.Height == 0f && font.Name.ToLower().Equals("symbol"))
            {
                using (Bitmap bitmap = new Bitmap(1, 1))
                {
                    using (Graphics graphics = Graphics.FromImage(bitmap))
                    {
                        SizeF gdiSize = graphics.MeasureString(text, font);
                        SizeF pdfSize = new LanvoDex.Graphics.PdfTrueTypeFont(font).MeasureString(text);
                        float difference = gdiSize.Height - font.Height;

                        // gdiSize and difference are measured once; each pass adds 0.5 to the size
                        // and measures only the PDF size again, so the loop stops once the PDF
                        // height reaches the GDI height minus the font's extra line spacing.
                        while (gdiSize.Height - difference > pdfSize.Height)
                        {
                            float fontSize = font.Size + 0.5f;
                            font = new Font(font.Name, fontSize, font.Style);
                            pdfSize = new LanvoDex.Graphics.PdfTrueTypeFont(font).MeasureString(text);
                        }
                    }
                }
            }

            dox().yup(text, font, brush, layout);
        }

        // Only brushes built from an inline colour are disposed; brushes taken from the object
        // store are left for the store to own.
        if (isSolidColor)
        {
            brush.Dispose();
            brush = null;
        }
    }

    /// <summary>
    /// Measures the text in points on a 96-dpi one-pixel bitmap with MeasureCharacterRanges over
    /// the whole string; null or empty text gives SizeF.Empty without any measuring.
    /// </summary>
    internal SizeF MeasureTextSize(string text, Font font, StringFormat format)
    {
        if (text == null || text.Length == 0)
        {
            return SizeF.Empty;
        }

        bool ownsFormat = false;
        // A single range covering every character, so regions[0] bounds the whole string.
        CharacterRange[] ranges = new CharacterRange[] { new CharacterRange(0, text.Length) };
        RectangleF bounds = default(RectangleF);

        if (format == null)
        {
            ownsFormat = true;
            // A format created here is disposed at the end; a caller's format is not disposed, but
            // its measurable ranges are replaced by the range above.
            format = CreateMeasureFormat();
        }

        format.SetMeasurableCharacterRanges(ranges);

        using (Bitmap bitmap = new Bitmap(1, 1))
        {
            bitmap.SetResolution(96f, 96f);

            using (Graphics graphics = Graphics.FromImage(bitmap))
            {
                graphics.PageUnit = GraphicsUnit.Point;
                // The layout rectangle is as large as an int allows, so the text is not wrapped or
                // clipped by it.
                Region[] regions = graphics.MeasureCharacterRanges(text, font, new Rectangle(0, 0, int.MaxValue, int.MaxValue), format);

                bounds = regions[0].GetBounds(graphics);
                // Adds the left inset again on the right. Bounds starting at X 1.5 with width 40
                // give a width of 43.
                bounds.Width += 2f * bounds.X;

                regions[0].Dispose();
            }
        }

        if (ownsFormat)
        {
            format.Dispose();
        }

        return bounds.Size;
    }

    /// <summary>
    /// Starts from GenericTypographic and adds trailing-space measuring and no clipping, so
    /// trailing blanks count toward the width.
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
    /// Moves the layout down or up by the difference between the two fonts' Height times
    /// Metrics.iue / Metrics.iun, so that text drawn in target lines up vertically with where
    /// source would have put it.
    /// </summary>
    private void AdjustBaseline(Font source, Font target, ref RectangleF layout)
    {
        LanvoDex.Graphics.PdfFontBase sourceFont = new LanvoDex.Graphics.PdfTrueTypeFont(source);
        LanvoDex.Graphics.PdfFontBase targetFont = new LanvoDex.Graphics.PdfTrueTypeFont(target);

        layout.Y += sourceFont.Height * (sourceFont.Metrics.iue / sourceFont.Metrics.iun) - targetFont.Height * (targetFont.Metrics.iue / targetFont.Metrics.iun);
    }

    /// <summary>
    /// Draws each glyph as its own one-character string at its own point; like the other string
    /// record it reads an inline colour or a stored brush first.
    /// </summary>
    private void DrawDriverString(byte[] data, int flags)
    {
        Font font = Objects.aalg(ObjectIdFromFlags(flags));

        int offset = 0;
        int size = PainterBase.doo;

        bool isSolidColor;
        Brush brush = ReadBrush(data, ref offset, flags, out isSolidColor);

        // Skips two fields between the brush and the glyph count.
        offset += PainterBase.dom;
        offset += PainterBase.dom;

        int count = BitConverter.ToInt32(data, offset);
        offset += PainterBase.dom;

        // The glyph count sets how many UTF-16 code units are decoded; their positions follow
        // directly after them.
        char[] glyphs = Encoding.Unicode.GetChars(data, offset, count * 2);

        offset += count * 2;

        PointF position = new PointF();

        for (int index = 0; index < glyphs.Length; index++)
        {
            char glyph = glyphs[index];
            position = ReadPoint(data, ref offset, size);
            // Each rectangle has zero size and is raised by the font's size in points, so the
            // point given in the record ends up at the baseline of the glyph.
            RectangleF rectangle = new RectangleF(position.X, position.Y - font.SizeInPoints, 0f, 0f);
            dox().yup(glyph.ToString(), font, brush, rectangle);
        }

        if (isSolidColor)
        {
            brush.Dispose();
            brush = null;
        }
    }

    /// <summary>
    /// Closes the container filed under the id in the first four bytes; when that id holds no
    /// GraphicsContainer, null is passed on.
    /// </summary>
    private void EndContainer(byte[] data)
    {
        if (dox().yvg())
        {
            return;
        }

        if (data == null)
        {
            throw new ArgumentNullException(nameof(data));
        }

        int id = BitConverter.ToInt32(data, 0);

        GraphicsContainer container = Objects.aalj(id) as GraphicsContainer;

        dox().yup(container);
    }

    /// <summary>
    /// Reads the fill mode from bit 0x2000 of the flags, then the brush, tension, point count and
    /// points, in that order.
    /// </summary>
    private void FillClosedCurve(byte[] data, int flags)
    {
        FillMode fillMode = FillModeFromFlags(flags);

        int offset = 0;

        Brush brush = ReadBrush(data, ref offset, flags);

        // The tension is read at PainterBase.doo size, while the point count after it moves the
        // offset by PainterBase.dom.
        float tension = __n4a44dc15364204a80fe80e90(data, offset, PainterBase.doo);
        offset += PainterBase.doo;

        int count = BitConverter.ToInt32(data, offset);
        offset += PainterBase.dom;

        int size = CoordinateSize(flags);

        PointF[] points = ReadPoints(data, ref offset, count, size);

        dox().yup(brush, points, fillMode, tension);
    }

    /// <summary>
    /// The brush comes first, as an inline colour or a stored brush id; the ellipse bounds follow
    /// at the flag-selected size.
    /// </summary>
    private void FillEllipse(byte[] data, int flags)
    {
        if (data == null)
        {
            throw new ArgumentNullException(nameof(data));
        }

        int offset = 0;

        Brush brush = ReadBrush(data, ref offset, flags);
        int size = CoordinateSize(flags);

        RectangleF rectangle = ReadRectangleF(data, ref offset, size);

        dox().yup(brush, rectangle);
    }

    /// <summary>
    /// The brush is read before the path check; an inline-colour brush made here is not disposed
    /// when the path id holds no GraphicsPath.
    /// </summary>
    private void FillPath(byte[] data, int flags)
    {
        if (data == null)
        {
            throw new ArgumentNullException(nameof(data));
        }

        GraphicsPath path = Objects.aali(ObjectIdFromFlags(flags)) as GraphicsPath;

        int offset = 0;
        Brush brush = ReadBrush(data, ref offset, flags);

        if (path == null)
        {
            return;
        }

        dox().yup(brush, path);
    }

    /// <summary>
    /// Same layout as DrawPie but with a brush first; the rectangle is passed on as four separate
    /// values.
    /// </summary>
    private void FillPie(byte[] data, int flags)
    {
        if (data == null)
        {
            throw new ArgumentNullException(nameof(data));
        }

        int offset = 0;

        Brush brush = ReadBrush(data, ref offset, flags);

        int size = PainterBase.doo;

        float startAngle = __n4a44dc15364204a80fe80e90(data, offset, size);
        offset += size;

        float sweepAngle = __n4a44dc15364204a80fe80e90(data, offset, size);
        offset += size;

        size = CoordinateSize(flags);

        RectangleF rectangle = ReadRectangleF(data, ref offset, size);

        dox().yup(brush, rectangle.X, rectangle.Y, rectangle.Width, rectangle.Height, startAngle, sweepAngle);
    }

    /// <summary>
    /// Reads a brush, a point count and the points, and hands the brush and points to dox().yup.
    /// </summary>
    private void FillPolygon(byte[] data, int flags)
    {
        if (data == null)
        {
            throw new ArgumentNullException(nameof(data));
        }

        int offset = 0;
        Brush brush = ReadBrush(data, ref offset, flags);

        int size = PainterBase.dom;
        int count = BitConverter.ToInt32(data, offset);

        offset += size;

        size = CoordinateSize(flags);

        PointF[] points = ReadPoints(data, ref offset, count, size);

        dox().yup(brush, points);
    }

    /// <summary>
    /// Reads the brush and all rectangles first; whether they are drawn depends on the tfw gate
    /// below.
    /// </summary>
    private void FillRects(byte[] data, int flags)
    {
        if (data == null)
        {
            throw new ArgumentNullException(nameof(data));
        }

        int offset = 0;
        Brush brush = ReadBrush(data, ref offset, flags);

        int size = PainterBase.dom;
        int count = BitConverter.ToInt32(data, offset);

        offset += size;

        size = CoordinateSize(flags);

        RectangleF[] rectangles = new RectangleF[count];

        for (int index = 0; index < count; index++)
        {
            RectangleF rectangle = ReadRectangleF(data, ref offset, size);
            rectangles[index] = rectangle;
        }

        // While tfw is true, each FillRects is checked: a non-solid brush, or a solid colour with
        // any channel at 255, clears tfw and that record is not drawn. Example: white
        // (255,255,255) is skipped and turns the check off, while black (0,0,0) is drawn and
        // leaves the check on for the next record.
        if (tfw)
        {
            SolidBrush solidBrush = brush as SolidBrush;

            if (solidBrush == null)
            {
                tfw = false;
                return;
            }

            Color color = solidBrush.Color;

            if (color.R == 255 || color.G == 255 || color.B == 255)
            {
                tfw = false;
                return;
            }
        }

        dox().yup(brush, rectangles);
    }

    /// <summary>
    /// The region id comes from the flags and the brush from the data; nothing is drawn when the id
    /// holds no Region.
    /// </summary>
    private void FillRegion(byte[] data, int flags)
    {
        if (data == null)
        {
            throw new ArgumentNullException(nameof(data));
        }

        int offset = 0;
        Brush brush = ReadBrush(data, ref offset, flags);
        Region region = Objects.aali(ObjectIdFromFlags(flags)) as Region;

        if (region == null)
        {
            return;
        }

        dox().yup(brush, region);
    }

    /// <summary>
    /// Reads six matrix elements at float size and combines them with the current transform in the
    /// order set by bit 0x2000.
    /// </summary>
    private void MultiplyWorldTransform(byte[] data, int flags)
    {
        if (data == null)
        {
            throw new ArgumentNullException(nameof(data));
        }

        int offset = 0;

        int size = PainterBase.doo;

        Matrix matrix = ReadMatrix(data, ref offset, size);
        MatrixOrder order = MatrixOrderFromFlags(flags);

        dox().yup(matrix, order);
    }

    /// <summary>
    /// Builds one object from an Object record and files it under the record's id, so later drawing
    /// records can refer to it.
    /// </summary>
    private void ProcessObject(byte[] data, int flags)
    {
        if (data == null)
        {
            throw new ArgumentNullException(nameof(data));
        }

        // The type keeps bits 8 to 15 without shifting and the id is the low byte; flags 0x0305
        // give a type value of 0x0300 and id 5.
        ObjectType type = (ObjectType)(flags & 65280);
        int id = ObjectIdFromFlags(flags);
        int offset = 0;
        object value = null;

        switch (type)
        {
            case ObjectType.Brush:
                {
                    value = ReadBrushObject(data, ref offset);
                    break;
                }

            case ObjectType.Pen:
                {
                    value = ReadPen(data, ref offset);
                    break;
                }

            case ObjectType.Path:
                {
                    value = ReadPath(data, ref offset);
                    break;
                }

            case ObjectType.Region:
                {
                    value = ReadRegion(data, ref offset);
                    break;
                }

            case ObjectType.Image:
                {
                    value = ReadImage(data, ref offset);
                    break;
                }

            case ObjectType.Font:
                {
                    value = ReadFont(data, ref offset);
                    break;
                }

            case ObjectType.StringFormat:
                {
                    value = ReadStringFormat(data, ref offset);
                    break;
                }

            default:
                {
                    break;
                }
        }

        // Unknown types and readers that return null store nothing, so whatever the id held before
        // stays.
        if (value == null)
        {
            return;
        }

        Objects.aalh(id, value);
    }

    /// <summary>
    /// Reads two float offsets, dx then dy, and shifts the clip by them.
    /// </summary>
    private void OffsetClip(byte[] data)
    {
        if (data == null)
        {
            throw new ArgumentNullException(nameof(data));
        }

        int offset = 0;
        int size = PainterBase.doo;

        float dx = __n4a44dc15364204a80fe80e90(data, offset, size);
        offset += size;

        float dy = __n4a44dc15364204a80fe80e90(data, offset, size);
        offset += size;

        dox().yup(dx, dy);
    }

    private void ResetClip(byte[] data)
    {
        if (data == null)
        {
            throw new ArgumentNullException(nameof(data));
        }

        dox().yvp();
    }

    private void ResetWorldTransform(byte[] data)
    {
        if (data == null)
        {
            throw new ArgumentNullException(nameof(data));
        }

        dox().yvq();
    }

    /// <summary>
    /// Restores the state filed under the id in the first four bytes by an earlier Save record; an
    /// id holding no GraphicsState passes null.
    /// </summary>
    private void Restore(byte[] data)
    {
        if (data == null)
        {
            throw new ArgumentNullException(nameof(data));
        }

        int id = BitConverter.ToInt32(data, 0);

        GraphicsState state = Objects.aalj(id) as GraphicsState;

        dox().yup(state);
    }

    private void RotateWorldTransform(byte[] data, int flags)
    {
        if (data == null)
        {
            throw new ArgumentNullException(nameof(data));
        }

        int offset = 0;
        int size = PainterBase.doo;

        float angle = __n4a44dc15364204a80fe80e90(data, offset, size);

        MatrixOrder order = MatrixOrderFromFlags(flags);

        dox().yup(angle, order);
    }

    /// <summary>
    /// Files the state returned by dox().yvr() under the record's id, for Restore to fetch later.
    /// </summary>
    private void Save(byte[] data)
    {
        if (data == null)
        {
            throw new ArgumentNullException(nameof(data));
        }

        int id = BitConverter.ToInt32(data, 0);
        Objects.__nd4735e3a265e16eee03f5971(id, dox().yvr());
    }

    /// <summary>
    /// Reads the X and then the Y scale factor and applies them in the order set by bit 0x2000.
    /// </summary>
    private void ScaleWorldTransform(byte[] data, int flags)
    {
        if (data == null)
        {
            throw new ArgumentNullException(nameof(data));
        }

        int offset = 0;
        int size = PainterBase.doo;

        float scaleX = __n4a44dc15364204a80fe80e90(data, offset, size);
        offset += size;

        float scaleY = __n4a44dc15364204a80fe80e90(data, offset, size);
        offset += size;

        MatrixOrder order = MatrixOrderFromFlags(flags);

        dox().yut(scaleX, scaleY, order);
    }

    private void SetAntiAliasMode(byte[] data, int flags)
    {
        if (data == null)
        {
            throw new ArgumentNullException(nameof(data));
        }
    }

    /// <summary>
    /// Combines the clip with a stored path; the combine mode sits in bits 8 to 15 of the flags and
    /// the path id in the low byte.
    /// </summary>
    private void SetClipPath(byte[] data, int flags)
    {
        if (data == null)
        {
            throw new ArgumentNullException(nameof(data));
        }

        CombineMode mode = CombineModeFromFlags(flags);
        GraphicsPath path = Objects.aali(ObjectIdFromFlags(flags)) as GraphicsPath;

        try
        {
            if (path != null)
            {
                dox().yup(path, mode);
            }
        }
        finally
        {
            if (path != null)
            {
                path.Dispose();
            }
        }
    }

    private void SetClipRect(byte[] data, int flags)
    {
        if (data == null)
        {
            throw new ArgumentNullException(nameof(data));
        }

        int offset = 0;
        int size = PainterBase.doo;

        RectangleF rectangle = ReadRectangleF(data, ref offset, size);

        CombineMode mode = CombineModeFromFlags(flags);

        dox().yup(rectangle, mode);
    }

    /// <summary>
    /// Nothing happens when the id holds no Region, or when the region is empty as tested against
    /// the Graphics returned by Objects.aalg().
    /// </summary>
    private void SetClipRegion(byte[] data, int flags)
    {
        if (data == null)
        {
            throw new ArgumentNullException(nameof(data));
        }

        CombineMode mode = CombineModeFromFlags(flags);

        Region region = Objects.aali(ObjectIdFromFlags(flags)) as Region;

        if (region == null)
        {
            return;
        }

        if (region.IsEmpty(Objects.aalg()))
        {
            return;
        }

        dox().yup(region, mode);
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
    /// The flags hold the page unit and the first four bytes hold the page scale as a float.
    /// </summary>
    private void SetPageTransform(byte[] data, int flags)
    {
        if (data == null)
        {
            throw new ArgumentNullException(nameof(data));
        }

        GraphicsUnit unit = (GraphicsUnit)flags;
        float scale = BitConverter.ToSingle(data, 0);

        // A World unit leaves the page transform unchanged.
        if (unit == GraphicsUnit.World)
        {
            return;
        }

        // Point is kept as it is; every other unit is handed on as Display.
        dox().yut(unit == GraphicsUnit.Point ? unit : GraphicsUnit.Display);

        // The record's scale multiplies dox().yvb(); a stored value of 2 with a scale of 0.5 gives
        // 1.
        dox().yup(dox().yvb() * scale);
    }

    private void SetPixelOffsetMode(byte[] data, int flags)
    {
    }

    /// <summary>
    /// The origin is two 32-bit integers, X then Y, used as whole units.
    /// </summary>
    private void SetRenderingOrigin(byte[] data)
    {
        if (data == null)
        {
            throw new ArgumentNullException(nameof(data));
        }

        int offset = 0;
        int size = PainterBase.dom;
        int x = BitConverter.ToInt32(data, offset);
        offset += size;

        int y = BitConverter.ToInt32(data, offset);

        Point origin = new Point(x, y);

        dox().yup(origin);
    }

    private void SetTextContrast(int flags)
    {
    }

    /// <summary>
    /// The flags value is cast straight to TextRenderingHint and set on the object returned by
    /// dox().yuy().
    /// </summary>
    private void SetTextRenderingHint(int flags)
    {
        TextRenderingHint hint = (TextRenderingHint)flags;
        dox().yuy().TextRenderingHint = hint;
    }

    /// <summary>
    /// Replaces the world transform with six float elements; unlike the other transform records, it
    /// does not check data for null.
    /// </summary>
    private void SetWorldTransform(byte[] data)
    {
        int offset = 0;
        int size = PainterBase.doo;

        Matrix matrix = ReadMatrix(data, ref offset, size);

        dox().yut(matrix);
    }

    /// <summary>
    /// Reads dx then dy and translates in the order set by bit 0x2000.
    /// </summary>
    private void TranslateWorldTransform(byte[] data, int flags)
    {
        if (data == null)
        {
            throw new ArgumentNullException(nameof(data));
        }

        int offset = 0;
        int size = PainterBase.doo;

        float dx = __n4a44dc15364204a80fe80e90(data, offset, size);
        offset += size;

        float dy = __n4a44dc15364204a80fe80e90(data, offset, size);
        offset += size;

        MatrixOrder order = MatrixOrderFromFlags(flags);

        dox().yup(dx, dy, order);
    }

    /// <summary>
    /// Reads a pen: a header, the width, then optional fields present only when their PenFlags bit
    /// is set, and finally the brush; the optional fields must be read in exactly this order,
    /// because each one moves the offset for the next.
    /// </summary>
    private Pen ReadPen(byte[] data, ref int offset)
    {
        if (data == null)
        {
            throw new ArgumentNullException(nameof(data));
        }

        // Clears the saved end-cap path first, so a pen without a custom end cap leaves no cap
        // outline for DrawCurve.
        tfv = null;
        Pen pen = null;

        // The first field is kept because the custom end-cap scan below uses its value as the
        // marker to look for.
        int version = BitConverter.ToInt32(data, offset);
        offset += PainterBase.dom;
        // Skips the field after the version and the one after the flags.
        offset += PainterBase.dom;

        int floatSize = PainterBase.doo;
        int flagsValue = BitConverter.ToInt32(data, offset);
        offset += PainterBase.dom;

        PenFlags penFlags = (PenFlags)flagsValue;
        offset += PainterBase.dom;

        float width = __n4a44dc15364204a80fe80e90(data, offset, floatSize);
        offset += floatSize;

        // The pen starts with Color.Empty; its real colour comes from the brush assigned at the
        // end.
        pen = new Pen(Color.Empty, width);

        if ((penFlags & PenFlags.Transform) != 0)
        {
            Matrix matrix = ReadMatrix(data, ref offset, PainterBase.doo);
            pen.Transform = matrix;
        }

        if ((penFlags & PenFlags.StartCap) != 0)
        {
            int value = BitConverter.ToInt32(data, offset);
            offset += PainterBase.dom;

            pen.StartCap = (LineCap)value;
        }

        if ((penFlags & PenFlags.EndCap) != 0)
        {
            int value = BitConverter.ToInt32(data, offset);
            offset += PainterBase.dom;

            pen.EndCap = (LineCap)value;
        }

        if ((penFlags & PenFlags.LineJoin) != 0)
        {
            int value = BitConverter.ToInt32(data, offset);
            offset += PainterBase.dom;

            pen.LineJoin = (LineJoin)value;
        }

        if ((penFlags & PenFlags.MiterLimit) != 0)
        {
            float miterLimit = BitConverter.ToSingle(data, offset);
            offset += PainterBase.doo;

            pen.MiterLimit = miterLimit;
        }

        if ((penFlags & PenFlags.DashStyle) != 0)
        {
            int value = BitConverter.ToInt32(data, offset);
            offset += PainterBase.dom;

            pen.DashStyle = (DashStyle)value;
        }

        if ((penFlags & PenFlags.DashCap) != 0)
        {
            DashCap dashCap = (DashCap)BitConverter.ToInt32(data, offset);
            offset += PainterBase.dom;

            pen.DashCap = dashCap;
        }

        if ((penFlags & PenFlags.DashOffset) != 0)
        {
            float dashOffset = BitConverter.ToSingle(data, offset);
            offset += PainterBase.doo;

            pen.DashOffset = dashOffset;
        }

        if ((penFlags & PenFlags.DashPattern) != 0)
        {
            // Dash patterns and compound arrays are stored as a count followed by that many
            // floats.
            float[] pattern = ReadFloats(data, ref offset, PainterBase.doo);
            pen.DashPattern = pattern;
        }

        if ((penFlags & PenFlags.Alignment) != 0)
        {
            PenAlignment alignment = (PenAlignment)BitConverter.ToInt32(data, offset);
            offset += PainterBase.dom;

            pen.Alignment = alignment;
        }

        if ((penFlags & PenFlags.CompoundArray) != 0)
        {
            float[] compound = ReadFloats(data, ref offset, PainterBase.doo);
            pen.CompoundArray = compound;
        }

        // A custom start cap is stepped over by its size prefix, and no start cap is built from
        // it.
        if ((penFlags & PenFlags.CustomStartCap) != 0)
        {
            int capSize = BitConverter.ToInt32(data, offset);
            offset += PainterBase.dom;

            offset += capSize;
        }

        // Skips four fields and then reads the line cap at the current position, without advancing
        // past it.
        if ((penFlags & PenFlags.CustomEndCap) != 0)
        {
            offset += PainterBase.dom;
            offset += PainterBase.dom;
            offset += PainterBase.dom;
            offset += PainterBase.dom;

            LineCap endCap = (LineCap)BitConverter.ToInt32(data, offset);

            int marker;

            // Moves forward one field at a time until an integer equal to the pen's version field
            // is found; that is where the cap path data is taken to begin.
            do
            {
                offset += PainterBase.dom;
                marker = BitConverter.ToInt32(data, offset);
            }
            while (marker != version);

            // The pen flags are passed as path flags, so bit 0x4000 of the pen flags decides the
            // coordinate size of the cap points.
            GraphicsPath capPath = ReadCustomCapPath(data, ref offset, (int)penFlags);
            tfv = new GraphicsPath(capPath.PathPoints, capPath.PathTypes);
            pen.Width = width;
            pen.EndCap = endCap;
        }

        // The brush always comes last in a pen record, after every optional field.
        Brush brush = ReadBrushObject(data, ref offset);
        pen.Brush = brush;

        return pen;
    }

    /// <summary>
    /// Skips one field, reads the point count, skips another field, then reads count points and
    /// count one-byte point types.
    /// </summary>
    private GraphicsPath ReadCustomCapPath(byte[] data, ref int offset, int penFlags)
    {
        offset += PainterBase.dom;

        int count = BitConverter.ToInt32(data, offset);
        offset += PainterBase.dom;

        offset += PainterBase.dom;

        PointF[] points = ReadPoints(data, ref offset, count, CoordinateSize(penFlags));

        byte[] types = new byte[count];

        Array.Copy(data, offset, types, 0, count);

        GraphicsPath path = new GraphicsPath(points, types);
        offset += count;
        return path;
    }

    /// <summary>
    /// Reads an image object: a header field, a format, then either raw bitmap pixels, compressed
    /// bitmap bytes or metafile bytes.
    /// </summary>
    private Image ReadImage(byte[] data, ref int offset)
    {
        if (data == null)
        {
            throw new ArgumentNullException(nameof(data));
        }

        offset += PainterBase.dom;

        int size = PainterBase.dom;
        Image image = null;

        int formatValue = BitConverter.ToInt32(data, offset);
        offset += size;

        ObjectImageFormat format = (ObjectImageFormat)formatValue;

        // An Unknown format returns null, so ProcessObject files nothing for it.
        if (format == ObjectImageFormat.Unknown)
        {
            return image;
        }

        bool rawPixels = false;
        int byteCount = 0;

        if (format == ObjectImageFormat.Bitmap)
        {
            int width = BitConverter.ToInt32(data, offset);
            offset += size;

            int height = BitConverter.ToInt32(data, offset);
            offset += size;

            int stride = BitConverter.ToInt32(data, offset);
            offset += size;

            PixelFormat pixelFormat = (PixelFormat)BitConverter.ToInt32(data, offset);
            offset += size;

            // Raw pixels are expected only when width, height and stride are all non-zero;
            // otherwise the rest of the record is treated as compressed image bytes.
            rawPixels = width != 0 && height != 0 && stride != 0;
            offset += PainterBase.dom;

            if (rawPixels)
            {
                // The checked multiply throws OverflowException on overflow; EnumerateRecord then
                // drops the record. Example: stride 12 and height 2 copy 24 bytes.
                byteCount = checked(stride * height);

                byte[] buffer = new byte[byteCount];

                Array.Copy(data, offset, buffer, 0, byteCount);

                Bitmap bitmap = new Bitmap(width, height, pixelFormat);

                BitmapData bitmapData = bitmap.LockBits(new Rectangle(0, 0, width, height), ImageLockMode.ReadWrite, pixelFormat);

                IntPtr scan0 = bitmapData.Scan0;

                try
                {
                    // Copies row by row, because the locked bitmap stride can differ from the
                    // stride in the record; each row copies the smaller of the two, so rows of 12
                    // bytes into a 16-byte locked stride copy 12 bytes per row.
                    int rowLength = Math.Min(stride, bitmapData.Stride);

                    for (int row = 0; row < height; row++)
                    {
                        Marshal.Copy(buffer, row * stride, IntPtr.Add(scan0, row * bitmapData.Stride), rowLength);
                    }
                }
                finally
                {
                    bitmap.UnlockBits(bitmapData);
                }

                image = bitmap;
            }
            else
            {
                // Compressed bitmap data takes every byte from the current offset to the end of
                // the record.
                byteCount = data.Length - offset;
            }
        }
        else if (format == ObjectImageFormat.Metafile)
        {
            // Metafile data has one field skipped, then a byte count, then another skipped field
            // before the bytes.
            offset += PainterBase.dom;
            byteCount = BitConverter.ToInt32(data, offset);
            offset += PainterBase.dom;
        }

        if (rawPixels)
        {
            return image;
        }

        // The stream wraps the record buffer at the offset, so the image decodes directly from
        // that slice without copying it.
        MemoryStream stream = new MemoryStream(data, offset, byteCount);
        image = Image.FromStream(stream);
        return image;
    }

    /// <summary>
    /// Reads a path object: a skipped header field, the point count, the path flags, then the
    /// points and one type byte for each point.
    /// </summary>
    private GraphicsPath ReadPath(byte[] data, ref int offset)
    {
        if (data == null)
        {
            throw new ArgumentNullException(nameof(data));
        }

        offset += PainterBase.dom;

        GraphicsPath path = null;
        int size = PainterBase.doo;

        int count = BitConverter.ToInt32(data, offset);
        offset += PainterBase.dom;

        int pathFlags = BitConverter.ToInt32(data, offset);
        offset += PainterBase.dom;

        FillMode fillMode = FillModeFromFlags(pathFlags);

        // A count of zero or less gives an empty path that still gets the fill mode from the
        // flags.
        if (count > 0)
        {
            size = CoordinateSize(pathFlags);

            PointF[] points = ReadPoints(data, ref offset, count, size);

            byte[] types = new byte[count];

            Array.Copy(data, offset, types, 0, count);

            path = new GraphicsPath(points, types);

            offset += count;

            // The type bytes are padded to a multiple of four; five types need three bytes of
            // padding, and eight need none.
            int padding = count % 4;

            if (padding > 0)
            {
                offset += 4 - padding;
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
    /// Reads a region as a list of combine modes followed by region nodes, and folds the nodes
    /// together from left to right.
    /// </summary>
    private Region ReadRegion(byte[] data, ref int offset)
    {
        if (data == null)
        {
            throw new ArgumentNullException(nameof(data));
        }

        Region region = null;

        offset += PainterBase.dom;

        int size = PainterBase.dom;
        int count = BitConverter.ToInt32(data, offset);
        offset += size;

        // The stored count covers the modes and the nodes together, so it is halved; a count of 4
        // gives two modes.
        count /= 2;

        CombineMode[] modes = new CombineMode[count];

        for (int index = 0; index < count; index++)
        {
            int value = BitConverter.ToInt32(data, offset);
            offset += size;

            // The modes are stored backwards: the first value read goes into the last slot, so
            // modes[0] holds the mode read last.
            modes[modes.Length - 1 - index] = (CombineMode)value;
        }

        // The first node is read before any combining and is the starting region.
        region = ReadRegionNode(data, ref offset, size);

        if (offset >= data.Length)
        {
            return region;
        }

        // Each remaining node is combined with its matching mode; running out of data stops early
        // and returns what has been combined so far.
        for (int index = 0; index < modes.Length; index++)
        {
            if (offset >= data.Length)
            {
                return region;
            }

            CombineMode mode = modes[index];
            Region node = ReadRegionNode(data, ref offset, size);

            region = CombineRegions(region, node, mode);
        }

        return region;
    }

    /// <summary>
    /// Reads a font: header, em size, unit, style, one skipped field, the name length, then the
    /// UTF-16 family name.
    /// </summary>
    private Font ReadFont(byte[] data, ref int offset)
    {
        if (data == null)
        {
            throw new ArgumentNullException(nameof(data));
        }

        offset += PainterBase.dom;
        int size = PainterBase.doo;

        float emSize = __n4a44dc15364204a80fe80e90(data, offset, size);
        offset += size;

        // The em size is divided by dox().yvb() before the Font is built.
        emSize /= dox().yvb();

        int unitValue = BitConverter.ToInt32(data, offset);
        offset += PainterBase.dom;

        GraphicsUnit unit = (GraphicsUnit)unitValue;

        int styleValue = BitConverter.ToInt32(data, offset);
        offset += PainterBase.dom;

        FontStyle style = (FontStyle)styleValue;

        offset += PainterBase.dom;

        int length = BitConverter.ToInt32(data, offset);
        offset += PainterBase.dom;

        // The length counts UTF-16 characters; shifting left by one gives the byte count, so a
        // name of length 5 uses 10 bytes.
        int byteCount = length << 1;

        char[] chars = Encoding.Unicode.GetChars(data, offset, byteCount);

        offset += byteCount;

        string familyName = new string(chars);

        return new Font(familyName, emSize, style, unit);
    }

    /// <summary>
    /// Reads a string format's fields in record order: flags, alignments, digit substitution,
    /// language, tab offset, hotkey prefix, trimming, then the tab stops and the measurable ranges.
    /// </summary>
    private StringFormat ReadStringFormat(byte[] data, ref int offset)
    {
        if (data == null)
        {
            throw new ArgumentNullException(nameof(data));
        }

        offset += PainterBase.dom;

        int size = PainterBase.dom;

        int value = BitConverter.ToInt32(data, offset);
        offset += size;

        StringFormatFlags formatFlags = (StringFormatFlags)value;
        StringFormat format = new StringFormat(formatFlags);
        // Skips the field that follows the format flags.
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

        // Only the low 16 bits of the language field are passed to SetDigitSubstitution.
        int language = BitConverter.ToInt32(data, offset) & 65535;
        offset += size;

        format.SetDigitSubstitution(language, substitute);

        float firstTabOffset = BitConverter.ToSingle(data, offset);
        offset += PainterBase.doo;

        value = BitConverter.ToInt32(data, offset);
        offset += size;
        format.HotkeyPrefix = (HotkeyPrefix)value;

        // Skips twelve bytes between the hotkey prefix and the trimming field.
        offset += 12;

        value = BitConverter.ToInt32(data, offset);
        offset += size;
        format.Trimming = (StringTrimming)value;

        int tabCount = BitConverter.ToInt32(data, offset);
        offset += size;

        int rangeCount = BitConverter.ToInt32(data, offset);
        offset += size;

        // The first tab offset is used only when at least one tab stop follows.
        if (tabCount > 0)
        {
            float[] tabStops = new float[tabCount];

            for (int index = 0; index < tabCount; index++)
            {
                tabStops[index] = BitConverter.ToSingle(data, offset);
                offset += PainterBase.doo;
            }

            format.SetTabStops(firstTabOffset, tabStops);
        }

        if (rangeCount > 0)
        {
            CharacterRange[] ranges = new CharacterRange[rangeCount];

            for (int index = 0; index < rangeCount; index++)
            {
                int first = BitConverter.ToInt32(data, offset);
                offset += PainterBase.dom;

                int last = BitConverter.ToInt32(data, offset);
                offset += PainterBase.dom;

                // Ranges are stored as first and last positions; a range from 2 to 7 gives a
                // CharacterRange of length 5.
                ranges[index] = new CharacterRange(first, last - first);
            }

            format.SetMeasurableCharacterRanges(ranges);
        }

        return format;
    }

    /// <summary>
    /// Skips a header field, reads the brush type and hands the rest to the matching reader; an
    /// unknown type returns null.
    /// </summary>
    private Brush ReadBrushObject(byte[] data, ref int offset)
    {
        offset += PainterBase.dom;
        BrushType type = (BrushType)BitConverter.ToInt32(data, offset);
        offset += PainterBase.dom;

        Brush brush = null;

        switch (type)
        {
            case BrushType.SolidBrush:
                {
                    Color color = ReadColor(data, ref offset);
                    brush = new SolidBrush(color);
                    break;
                }

            case BrushType.HatchBrush:
                {
                    brush = ReadHatchBrush(data, ref offset);
                    break;
                }

            case BrushType.TextureBrush:
                {
                    brush = ReadTextureBrush(data, ref offset);
                    break;
                }

            case BrushType.PathGradientBrush:
                {
                    brush = ReadPathGradientBrush(data, ref offset);
                    break;
                }

            case BrushType.LienarGradientBrush:
                {
                    brush = ReadLinearGradientBrush(data, ref offset);
                    break;
                }

            default:
                {
                    break;
                }
        }

        return brush;
    }

    /// <summary>
    /// Reads a hatch style as an integer, then the foreground and background colours in blue,
    /// green, red, alpha order.
    /// </summary>
    private Brush ReadHatchBrush(byte[] data, ref int offset)
    {
        if (data == null)
        {
            throw new ArgumentNullException(nameof(data));
        }

        int size = PainterBase.dom;
        int value = BitConverter.ToInt32(data, offset);

        offset += size;

        HatchStyle style = (HatchStyle)value;
        Color foreColor = ReadColor(data, ref offset);
        Color backColor = ReadColor(data, ref offset);

        HatchBrush brush = new HatchBrush(style, foreColor, backColor);

        return brush;
    }

    /// <summary>
    /// Reads a linear gradient: flags, wrap mode, rectangle, four colours, then the optional
    /// matrix, blend and colour blend, chosen by bits 2, 8 and 4 of the flags.
    /// </summary>
    private Brush ReadLinearGradientBrush(byte[] data, ref int offset)
    {
        if (data == null)
        {
            throw new ArgumentNullException(nameof(data));
        }

        int colorCount = 4;
        int size = PainterBase.dom;

        GradientBrushFlags brushFlags = ReadGradientFlags(data, ref offset);
        WrapMode wrapMode = ReadWrapMode(data, ref offset);

        size = PainterBase.doo;

        RectangleF rectangle = ReadRectangleF(data, ref offset, size);

        Color[] colors = new Color[colorCount];

        for (int index = 0; index < colorCount; index++)
        {
            Color color = ReadColor(data, ref offset);
            colors[index] = color;
        }

        // The brush is built from the first two colours with an angle of zero.
        LinearGradientBrush brush = new LinearGradientBrush(rectangle, colors[0], colors[1], 0f);
        // Starts from an empty Blend; a blend read from the record below replaces it.
        Blend defaultBlend = new Blend();
        brush.Blend = defaultBlend;
        brush.WrapMode = wrapMode;

        // Bit 2 means a transform matrix follows.
        if (((int)brushFlags & 2) > 0)
        {
            Matrix matrix = ReadMatrix(data, ref offset, size);
            brush.Transform = matrix;
        }

        // Bit 8 means a blend follows; ReadBlend returns the offset just past it.
        if (((int)brushFlags & 8) > 0)
        {
            float[] positions;
            float[] factors;
            offset = ReadBlend(data, offset, PainterBase.doo, out positions, out factors);
            Blend blend = new Blend();
            blend.Factors = factors;
            blend.Positions = positions;
            brush.Blend = blend;
        }

        // Bit 4 means a colour blend follows; it is read only when bytes remain after the earlier
        // fields.
        if (((int)brushFlags & 4) > 0 && offset < data.Length)
        {
            ColorBlend colorBlend = ReadColorBlend(data, ref offset, PainterBase.doo);
            brush.InterpolationColors = colorBlend;
        }

        // Bit 128 turns on gamma correction; any other value leaves it off.
        brush.GammaCorrection = ((int)brushFlags & 128) > 0;

        return brush;
    }

    /// <summary>
    /// Reads a path gradient: flags, wrap mode, centre colour, centre point, surround colours, a
    /// skipped field, the boundary path, then the optional matrix, blend, colour blend and focus
    /// scales.
    /// </summary>
    private Brush ReadPathGradientBrush(byte[] data, ref int offset)
    {
        if (data == null)
        {
            throw new ArgumentNullException(nameof(data));
        }

        GradientBrushFlags brushFlags = ReadGradientFlags(data, ref offset);
        WrapMode wrapMode = ReadWrapMode(data, ref offset);
        Color centerColor = ReadColor(data, ref offset);
        PointF centerPoint = ReadPoint(data, ref offset, PainterBase.doo);
        int surroundCount = BitConverter.ToInt32(data, offset);

        offset += PainterBase.dom;

        Color[] surroundColors = new Color[surroundCount];

        for (int index = 0; index < surroundCount; index++)
        {
            Color color = ReadColor(data, ref offset);

            surroundColors[index] = color;
        }

        // Skips a field before the boundary path; ReadPath then skips its own header field as
        // well.
        offset += PainterBase.dom;

        GraphicsPath path = ReadPath(data, ref offset);

        // The brush uses only the path's points, so the path's point types and fill mode are not
        // passed on.
        PathGradientBrush brush = new PathGradientBrush(path.PathPoints, wrapMode);

        brush.CenterColor = centerColor;
        brush.CenterPoint = centerPoint;
        brush.SurroundColors = surroundColors;

        Blend defaultBlend = new Blend();
        brush.Blend = defaultBlend;

        // The optional parts are read in the order matrix, blend, colour blend and focus scales,
        // which must match the order they appear in the record.
        if ((brushFlags & GradientBrushFlags.Matrix) != 0)
        {
            Matrix matrix = ReadMatrix(data, ref offset, PainterBase.doo);
            brush.Transform = matrix;
        }

        if ((brushFlags & GradientBrushFlags.Blend) != 0)
        {
            float[] positions;
            float[] factors;
            offset = ReadBlend(data, offset, PainterBase.doo, out positions, out factors);
            Blend blend = new Blend();
            blend.Factors = factors;
            blend.Positions = positions;
            brush.Blend = blend;
        }

        if ((brushFlags & GradientBrushFlags.ColorBlend) != 0)
        {
            ColorBlend colorBlend = ReadColorBlend(data, ref offset, PainterBase.doo);
            brush.InterpolationColors = colorBlend;
        }

        // Skips a field before the focus-scale point.
        if ((brushFlags & GradientBrushFlags.FocusScales) != 0)
        {
            offset += PainterBase.dom;
            PointF focusScales = ReadPoint(data, ref offset, PainterBase.doo);
            brush.FocusScales = focusScales;
        }

        return brush;
    }

    /// <summary>
    /// Reads the brush flags, wrap mode, an optional matrix when bit 2 is set, then the texture
    /// image through ReadImage.
    /// </summary>
    private Brush ReadTextureBrush(byte[] data, ref int offset)
    {
        int brushFlags = BitConverter.ToInt32(data, offset);
        offset += PainterBase.dom;

        bool hasTransform = (brushFlags & 2) != 0;
        WrapMode wrapMode = ReadWrapMode(data, ref offset);

        Matrix matrix = null;

        if (hasTransform)
        {
            matrix = ReadMatrix(data, ref offset, PainterBase.doo);
        }

        Image image = ReadImage(data, ref offset);

        // A null image from ReadImage makes the TextureBrush constructor throw; EnumerateRecord
        // then drops the record.
        TextureBrush brush = new TextureBrush(image, wrapMode);

        if (hasTransform)
        {
            brush.Transform = matrix;
        }

        return brush;
    }

    /// <summary>
    /// Bit 0x4000 selects PainterBase.don as the coordinate size, and PainterBase.doo otherwise;
    /// flags 0x4003 take the first value and flags 0x0003 the second.
    /// </summary>
    private int CoordinateSize(int flags)
    {
        if ((flags & 16384) != 0)
        {
            return PainterBase.don;
        }

        return PainterBase.doo;
    }

    private WrapMode ReadWrapMode(byte[] data, ref int offset)
    {
        int value = BitConverter.ToInt32(data, offset);
        offset += PainterBase.dom;

        WrapMode wrapMode = (WrapMode)value;
        return wrapMode;
    }

    private GradientBrushFlags ReadGradientFlags(byte[] data, ref int offset)
    {
        int value = BitConverter.ToInt32(data, offset);
        offset += PainterBase.dom;

        GradientBrushFlags brushFlags = (GradientBrushFlags)value;
        return brushFlags;
    }

    /// <summary>
    /// Reads a count, count positions and count factors, sorts both arrays by position and returns
    /// the offset just past the data.
    /// </summary>
    private int ReadBlend(byte[] data, int offset, int size, out float[] positions, out float[] factors)
    {
        int position = offset;
        int count = BitConverter.ToInt32(data, position);

        position += PainterBase.dom;

        positions = new float[count];
        factors = new float[count];

        for (int index = 0; index < count; index++)
        {
            positions[index] = __n4a44dc15364204a80fe80e90(data, position, PainterBase.doo);
            position += PainterBase.doo;
        }

        for (int index = 0; index < count; index++)
        {
            factors[index] = __n4a44dc15364204a80fe80e90(data, position, PainterBase.doo);
            position += PainterBase.doo;
        }

        // Sorting by position keeps each factor with its position: positions 1, 0, 0.5 with
        // factors a, b, c become 0, 0.5, 1 with b, c, a.
        Array.Sort(positions, factors);

        return position;
    }

    /// <summary>
    /// Reads count positions at the given size, then count colours, and sorts the colours along
    /// with their positions.
    /// </summary>
    private ColorBlend ReadColorBlend(byte[] data, ref int offset, int size)
    {
        int count = BitConverter.ToInt32(data, offset);
        offset += PainterBase.dom;

        float[] positions = new float[count];

        for (int index = 0; index < count; index++)
        {
            float position = __n4a44dc15364204a80fe80e90(data, offset, size);
            offset += size;

            positions[index] = position;
        }

        Color[] colors = new Color[count];

        for (int index = 0; index < count; index++)
        {
            Color color = ReadColor(data, ref offset);

            colors[index] = color;
        }

        ColorBlend colorBlend = new ColorBlend(count);

        Array.Sort(positions, colors);

        colorBlend.Positions = positions;
        colorBlend.Colors = colors;

        return colorBlend;
    }

    /// <summary>
    /// Reads count points one after another; a count of zero gives an empty array and leaves the
    /// offset unchanged.
    /// </summary>
    private PointF[] ReadPoints(byte[] data, ref int offset, int count, int size)
    {
        PointF[] points = new PointF[count];

        for (int index = 0; index < count; index++)
        {
            points[index] = ReadPoint(data, ref offset, size);
        }

        return points;
    }

    private PointF ReadPoint(byte[] data, ref int offset, int size)
    {
        float x = __n4a44dc15364204a80fe80e90(data, offset, size);
        offset += size;

        float y = __n4a44dc15364204a80fe80e90(data, offset, size);
        offset += size;

        PointF point = new PointF(x, y);
        return point;
    }

    /// <summary>
    /// Reads X, Y, width and height, in that order, each at the given size.
    /// </summary>
    private RectangleF ReadRectangleF(byte[] data, ref int offset, int size)
    {
        if (data == null)
        {
            throw new ArgumentNullException(nameof(data));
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
    /// Reads an int without moving the offset, even though the offset is passed by reference.
    /// </summary>
    private int PeekInt32(byte[] data, ref int offset)
    {
        int value = BitConverter.ToInt32(data, offset);

        return value;
    }

    /// <summary>
    /// Colours are stored as blue, green, red, alpha; bytes 0x10, 0x20, 0x30, 0xFF give alpha 255,
    /// red 0x30, green 0x20 and blue 0x10.
    /// </summary>
    private Color ReadColor(byte[] data, ref int offset)
    {
        if (data == null)
        {
            throw new ArgumentNullException(nameof(data));
        }

        byte blue = data[offset];
        offset++;

        byte green = data[offset];
        offset++;

        byte red = data[offset];
        offset++;

        byte alpha = data[offset];
        offset++;

        Color color = Color.FromArgb(alpha, red, green, blue);

        return color;
    }

    /// <summary>
    /// Reads six elements in the order m11, m12, m21, m22, dx, dy at the given size.
    /// </summary>
    private Matrix ReadMatrix(byte[] data, ref int offset, int size)
    {
        if (data == null)
        {
            throw new ArgumentNullException(nameof(data));
        }

        float[] elements = new float[6];

        for (int index = 0; index < elements.Length; index++)
        {
            float element = __n4a44dc15364204a80fe80e90(data, offset, size);
            offset += size;

            elements[index] = element;
        }

        Matrix matrix = new Matrix(elements[0], elements[1], elements[2], elements[3], elements[4], elements[5]);
        return matrix;
    }

    /// <summary>
    /// The combine mode sits in bits 8 to 15; flags 0x0103 give mode 1, which is Intersect, with
    /// object id 3.
    /// </summary>
    private CombineMode CombineModeFromFlags(int flags)
    {
        return (CombineMode)((flags >> 8) & 255);
    }

    /// <summary>
    /// Bit 0x2000 set means Append and clear means Prepend.
    /// </summary>
    private MatrixOrder MatrixOrderFromFlags(int flags)
    {
        if ((flags & 8192) != 0)
        {
            return MatrixOrder.Append;
        }

        return MatrixOrder.Prepend;
    }

    private float[] ReadFloats(byte[] data, ref int offset, int size)
    {
        if (data == null)
        {
            throw new ArgumentNullException(nameof(data));
        }

        int count = BitConverter.ToInt32(data, offset);
        offset += PainterBase.dom;

        float[] values = new float[count];

        for (int index = 0; index < count; index++)
        {
            float value = __n4a44dc15364204a80fe80e90(data, offset, size);
            offset += size;

            values[index] = value;
        }

        return values;
    }

    /// <summary>
    /// Skips one field and then reads a full path object, so a path node inside a region steps past
    /// one more header field than a path read directly.
    /// </summary>
    private GraphicsPath ReadPathObject(byte[] data, ref int offset, int size)
    {
        if (data == null)
        {
            throw new ArgumentNullException(nameof(data));
        }

        offset += PainterBase.dom;

        GraphicsPath path = ReadPath(data, ref offset);

        return path;
    }

    /// <summary>
    /// Reads a node type and builds a rectangle, path, empty or infinite region from it; any other
    /// type returns null, and CombineRegions then throws on it.
    /// </summary>
    private Region ReadRegionNode(byte[] data, ref int offset, int size)
    {
        if (data == null)
        {
            throw new ArgumentNullException(nameof(data));
        }

        Region region = null;

        int value = BitConverter.ToInt32(data, offset);
        offset += PainterBase.dom;

        ObjectRegionInitState state = (ObjectRegionInitState)value;

        switch (state)
        {
            case ObjectRegionInitState.Rectangle:
                {
                    RectangleF rectangle = ReadRectangleF(data, ref offset, size);
                    region = new Region(rectangle);
                    break;
                }

            case ObjectRegionInitState.GraphpicsPath:
                {
                    GraphicsPath path = ReadPathObject(data, ref offset, size);

                    if (path == null)
                    {
                        break;
                    }

                    region = new Region(path);
                    break;
                }

            case ObjectRegionInitState.Empty:
                {
                    // Builds a region from an empty rectangle and then calls MakeEmpty, so the
                    // result is explicitly empty.
                    region = new Region(RectangleF.Empty);
                    region.MakeEmpty();
                    break;
                }

            case ObjectRegionInitState.Infinity:
                {
                    region = new Region();
                    region.MakeInfinite();
                    break;
                }
        }

        return region;
    }

    /// <summary>
    /// Combines second into first in place and returns first; Replace returns a clone of second
    /// instead.
    /// </summary>
    private Region CombineRegions(Region first, Region second, CombineMode mode)
    {
        if (first == null)
        {
            throw new ArgumentNullException(nameof(first));
        }

        if (second == null)
        {
            throw new ArgumentNullException(nameof(first));
        }

        switch (mode)
        {
            case CombineMode.Replace:

                first = second.Clone();
                break;

            case CombineMode.Intersect:

                first.Intersect(second);
                break;

            case CombineMode.Union:

                first.Union(second);
                break;

            case CombineMode.Xor:

                first.Xor(second);
                break;

            case CombineMode.Exclude:

                first.Exclude(second);
                break;

            case CombineMode.Complement:

                first.Complement(second);
                break;
        }

        return first;
    }

    /// <summary>
    /// The low byte of the flags is the object id, so ids run from 0 to 255.
    /// </summary>
    private int ObjectIdFromFlags(int flags)
    {
        return flags & 255;
    }

    /// <summary>
    /// Bit 0x8000 means the record carries an inline colour in place of a brush id.
    /// </summary>
    private bool IsColorFlag(int flags)
    {
        return (flags & 32768) > 0;
    }

    /// <summary>
    /// The same bit 0x2000 that sets the matrix order in transform records sets the fill mode here:
    /// set means Winding and clear means Alternate.
    /// </summary>
    private FillMode FillModeFromFlags(int flags)
    {
        return (flags & 8192) != 0 ? FillMode.Winding : FillMode.Alternate;
    }

    /// <summary>
    /// An inline colour gives a new SolidBrush; otherwise the next int is a brush id looked up
    /// through Objects.aalh.
    /// </summary>
    private Brush ReadBrush(byte[] data, ref int offset, int flags)
    {
        Brush brush;

        if (IsColorFlag(flags))
        {
            Color color = ReadColor(data, ref offset);
            brush = new SolidBrush(color);
        }
        else
        {
            int id = BitConverter.ToInt32(data, offset);
            offset += PainterBase.dom;
            brush = Objects.aalh(id);
        }

        return brush;
    }

    /// <summary>
    /// Same as the overload above, but also reports whether the brush was created here, so the
    /// caller knows whether to dispose it.
    /// </summary>
    private Brush ReadBrush(byte[] data, ref int offset, int flags, out bool isSolidColor)
    {
        Brush brush;

        if (IsColorFlag(flags))
        {
            Color color = ReadColor(data, ref offset);
            brush = new SolidBrush(color);
            isSolidColor = true;
        }
        else
        {
            int id = BitConverter.ToInt32(data, offset);
            offset += PainterBase.dom;
            brush = Objects.aalh(id);
            isSolidColor = false;
        }

        return brush;
    }

    /// <summary>
    /// Reads four 32-bit integers; the third and fourth are passed to the Rectangle constructor as
    /// width and height.
    /// </summary>
    private Rectangle ReadRectangle(byte[] data, ref int offset)
    {
        int size = PainterBase.dom;

        int left = BitConverter.ToInt32(data, offset);
        offset += size;

        int top = BitConverter.ToInt32(data, offset);
        offset += size;

        int right = BitConverter.ToInt32(data, offset);
        offset += size;

        int bottom = BitConverter.ToInt32(data, offset);
        offset += size;

        Rectangle rectangle = new Rectangle(left, top, right, bottom);
        return rectangle;
    }

    /// <summary>
    /// Tracks a GetDC section: on a metafile whose type is not EmfPlusDual, a GetDC opens the
    /// section, every following EMF-range record is forwarded, and the first record outside that
    /// range closes it.
    /// </summary>
    private void PlayGdiRecord(EmfPlusRecordType recordType, int flags, int dataSize, IntPtr data, PlayRecordCallback callback)
    {
        if (recordType == EmfPlusRecordType.GetDC && __n6b51d431df5d7f141cbececc() != MetafileType.EmfPlusDual)
        {
            tfu = true;
            return;
        }

        // With no open section, nothing is forwarded and EMF+ dispatch alone handles the record.
        if (!tfu)
        {
            return;
        }

        bool isEmfRecord = recordType >= EmfPlusRecordType.EmfMin && recordType <= EmfPlusRecordType.EmfMax;

        if (isEmfRecord)
        {
            __n6b51d431df5d7f141cbececc(recordType, flags, dataSize, data, callback);
        }
        else
        {
            // The record that closes the section is not forwarded here; it is still dispatched by
            // EnumerateRecord.
            tfu = false;
        }
    }

    /// <summary>
    /// Rejects a rectangle only when one of its four values is NaN; negative or infinite sizes
    /// pass.
    /// </summary>
    private bool IsValidRectangle(RectangleF rectangle)
    {
        if (float.IsNaN(rectangle.X))
        {
            return false;
        }

        if (float.IsNaN(rectangle.Y))
        {
            return false;
        }

        if (float.IsNaN(rectangle.Width))
        {
            return false;
        }

        return !float.IsNaN(rectangle.Height);
    }

    /// <summary>
    /// Re-encodes a bitmap with the encoder whose MIME type equals PainterBase.gxn at quality 100;
    /// it returns null for null input, images that are not Bitmaps, PNG sources, a missing encoder
    /// or a failed save.
    /// </summary>
    private MemoryStream EncodeImage(Image image)
    {
        if (image == null)
        {
            return null;
        }

        if (!(image is Bitmap))
        {
            return null;
        }

        // PNG bitmaps are never re-encoded, so they are drawn as stored.
        if (image.RawFormat.Equals(ImageFormat.Png))
        {
            return null;
        }

        MemoryStream stream = new MemoryStream();
        EncoderParameter quality = new EncoderParameter(System.Drawing.Imaging.Encoder.Quality, (byte)100);
        EncoderParameters parameters = new EncoderParameters(1);
        parameters.Param[0] = quality;
        ImageCodecInfo[] encoders = ImageCodecInfo.GetImageEncoders();
        ImageCodecInfo codec = null;

        for (int index = 0; index < encoders.Length; index++)
        {
            if (encoders[index].MimeType == PainterBase.gxn)
            {
                codec = encoders[index];
                break;
            }
        }

        // Without a matching encoder the stream is disposed and null is returned, so the caller
        // draws the original image.
        if (codec == null)
        {
            stream.Dispose();
            stream = null;
            return stream;
        }

        try
        {
            try
            {
                // A failed save disposes the stream and returns null, so the caller falls back to
                // the stored image.
                image.Save(stream, codec, parameters);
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
            codec = null;
        }

        return stream;
    }

    /// <summary>
    /// Returns true as soon as any character falls between U+0900 and U+097F; empty text returns
    /// false.
    /// </summary>
    private bool ContainsIndicCharacters(string text)
    {
        foreach (char character in text)
        {
            if (character >= 2304 && character <= 2431)
            {
                return true;
            }
        }

        return false;
    }
}

/*
 * Replays an EMF+ metafile record by record onto the canvas returned by GetCanvas, turning each
 * record's bytes into GDI+ objects and canvas calls. Enumeration hands each record to PlayRecord,
 * which copies the bytes, lets ProcessEmfRecord replay runs of plain EMF records, then dispatches
 * by record type to a handler that parses fields with the Read helpers. Object records build pens,
 * brushes, paths, regions, images, fonts and string formats and store them in a
 * GraphicsObjectTable by id, so an object record has to come before any record that uses its id.
 * Save and BeginContainer store canvas state under a stack id that Restore and EndContainer remove
 * again.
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

internal class MetafileReplayer : MetafilePlayer
{
    /// <summary>
    /// Cache of decoded graphics objects and saved states keyed by record id; the ObjectTable
    /// property creates it on first use and DisposeResources disposes it.
    /// </summary>
    private GraphicsObjectTable objectTable;

    private PdfUnitConvertor widthConvertor;

    private PdfUnitConvertor heightConvertor;

    /// <summary>
    /// Metafile kind given to the first constructor; ProcessEmfRecord compares it with EmfPlusDual
    /// to decide whether a GetDC record starts a run of plain EMF records.
    /// </summary>
    private MetafileType metafileType;

    /// <summary>
    /// True while records that follow a GetDC record are being passed to PlayStandardRecord; the
    /// first record outside the EMF type range clears it.
    /// </summary>
    private bool playEmfRecords;

    /// <summary>
    /// Outline of the custom end cap from the most recently decoded pen, or null; ReadPen resets it
    /// for every pen and DrawCurve passes its points to the canvas.
    /// </summary>
    private GraphicsPath customEndCapPath;

    /// <summary>
    /// While true, FillRects inspects its brush: a non-solid brush, or a solid one with any channel
    /// equal to 255, makes that one record be skipped and turns this flag off for the rest of
    /// playback.
    /// </summary>
    private bool checkBackgroundFill;

    public override MetafileType GetMetafileType()
    {
        return this.metafileType;
    }

    /// <summary>
    /// Creates the table on first use, so after DisposeResources has nulled it a later access
    /// starts again with an empty table.
    /// </summary>
    private GraphicsObjectTable ObjectTable
    {
        get
        {
            if (this.objectTable == null)
            {
                this.objectTable = new GraphicsObjectTable();
            }
            return this.objectTable;
        }
    }

    /// <summary>
    /// The frame size goes to the base class and to the two unit convertors; checkBackgroundFill
    /// starts true so FillRects checks its first records.
    /// </summary>
    public MetafileReplayer(MetafileType metatype, SizeF frameSize)
        : base(frameSize)
    {
        this.checkBackgroundFill = true;
        this.metafileType = metatype;
        this.widthConvertor = new PdfUnitConvertor(frameSize.Width);
        this.heightConvertor = new PdfUnitConvertor(frameSize.Height);
    }

    /// <summary>
    /// Starts the base class from an existing MetafileCanvas; the frame size is used only for the
    /// two unit convertors.
    /// </summary>
    public MetafileReplayer(MetafileCanvas status, SizeF frameSize)
        : base(status)
    {
        this.checkBackgroundFill = true;
        this.widthConvertor = new PdfUnitConvertor(frameSize.Width);
        this.heightConvertor = new PdfUnitConvertor(frameSize.Height);
    }

    /// <summary>
    /// Disposes base resources first, then the object table and any cap path, nulling each field so
    /// a second call finds nothing left to dispose.
    /// </summary>
    public override void DisposeResources()
    {
        base.DisposeResources();
        if (this.objectTable != null)
        {
            this.objectTable.Dispose();
            this.objectTable = null;
        }
        if (this.customEndCapPath != null)
        {
            this.customEndCapPath.Dispose();
            this.customEndCapPath = null;
        }
    }

    /// <summary>
    /// Binds PlayRecord as the enumeration callback, so every record of an enumerated metafile
    /// passes through it.
    /// </summary>
    protected override System.Drawing.Graphics.EnumerateMetafileProc CreateEnumerateProc()
    {
        return new System.Drawing.Graphics.EnumerateMetafileProc(this.PlayRecord);
    }

    /// <summary>
    /// Callback for each record. The unmanaged record bytes are copied into a managed array first
    /// because every handler reads fields from a byte array by offset; a null data pointer leaves
    /// the array zero-filled at dataSize length. ProcessEmfRecord runs before the dispatch so a run
    /// of plain EMF records after GetDC can be replayed. Any exception thrown while handling the
    /// record is caught, and true is always returned so enumeration moves on to the next record.
    /// </summary>
    private bool PlayRecord(EmfPlusRecordType recordType, int flags, int dataSize, IntPtr recordData, PlayRecordCallback callbackData)
    {
        byte[] array = new byte[dataSize];
        if (recordData != IntPtr.Zero)
        {
            Marshal.Copy(recordData, array, 0, dataSize);
        }
        this.ProcessEmfRecord(recordType, flags, dataSize, recordData, callbackData);
        try
        {
            // The EMF header and EMF end-of-file records come from the plain EMF layer and are
            // tested before the EMF+ switch.
            if (recordType == EmfPlusRecordType.EmfHeader)
            {
                this.ReadEmfHeader(array);
            }
            else if (recordType == EmfPlusRecordType.EmfEof)
            {
                this.ProcessEndOfFile();
            }
            else
            {
                switch (recordType)
                {
                    case EmfPlusRecordType.Header:
                        this.ProcessHeader(array, flags);
                        break;
                    case EmfPlusRecordType.EndOfFile:
                        this.ProcessEndOfFile();
                        break;
                    case EmfPlusRecordType.Object:
                        this.ProcessObject(array, flags);
                        break;
                    case EmfPlusRecordType.Clear:
                        this.Clear(array);
                        break;
                    case EmfPlusRecordType.FillRects:
                        this.FillRects(array, flags);
                        break;
                    case EmfPlusRecordType.DrawRects:
                        this.DrawRects(array, flags);
                        break;
                    case EmfPlusRecordType.FillPolygon:
                        this.FillPolygon(array, flags);
                        break;
                    case EmfPlusRecordType.DrawLines:
                        this.DrawLines(array, flags);
                        break;
                    case EmfPlusRecordType.FillEllipse:
                        this.FillEllipse(array, flags);
                        break;
                    case EmfPlusRecordType.DrawEllipse:
                        this.DrawEllipse(array, flags);
                        break;
                    case EmfPlusRecordType.FillPie:
                        this.FillPie(array, flags);
                        break;
                    case EmfPlusRecordType.DrawPie:
                        this.DrawPie(array, flags);
                        break;
                    case EmfPlusRecordType.DrawArc:
                        this.DrawArc(array, flags);
                        break;
                    case EmfPlusRecordType.FillRegion:
                        this.FillRegion(array, flags);
                        break;
                    case EmfPlusRecordType.FillPath:
                        this.FillPath(array, flags);
                        break;
                    case EmfPlusRecordType.DrawPath:
                        this.DrawPath(array, flags);
                        break;
                    case EmfPlusRecordType.FillClosedCurve:
                        this.FillClosedCurve(array, flags);
                        break;
                    case EmfPlusRecordType.DrawClosedCurve:
                        this.DrawClosedCurve(array, flags);
                        break;
                    case EmfPlusRecordType.DrawCurve:
                        this.DrawCurve(array, flags);
                        break;
                    case EmfPlusRecordType.DrawBeziers:
                        this.DrawBeziers(array, flags);
                        break;
                    case EmfPlusRecordType.DrawImage:
                        this.DrawImage(array, flags);
                        break;
                    case EmfPlusRecordType.DrawImagePoints:
                        this.DrawImagePoints(array, flags);
                        break;
                    case EmfPlusRecordType.DrawString:
                        this.DrawString(array, flags);
                        break;
                    case EmfPlusRecordType.SetRenderingOrigin:
                        this.SetRenderingOrigin(array);
                        break;
                    case EmfPlusRecordType.SetAntiAliasMode:
                        this.SetAntiAliasMode(array, flags);
                        break;
                    case EmfPlusRecordType.SetTextRenderingHint:
                        this.SetTextRenderingHint(flags);
                        break;
                    case EmfPlusRecordType.SetTextContrast:
                        this.SetTextContrast(flags);
                        break;
                    case EmfPlusRecordType.SetInterpolationMode:
                        this.SetInterpolationMode(array, flags);
                        break;
                    case EmfPlusRecordType.SetPixelOffsetMode:
                        this.SetPixelOffsetMode(array, flags);
                        break;
                    case EmfPlusRecordType.SetCompositingMode:
                        this.SetCompositingMode(array, flags);
                        break;
                    case EmfPlusRecordType.SetCompositingQuality:
                        this.SetCompositingQuality(array, flags);
                        break;
                    case EmfPlusRecordType.Save:
                        this.Save(array);
                        break;
                    case EmfPlusRecordType.Restore:
                        this.Restore(array);
                        break;
                    case EmfPlusRecordType.BeginContainer:
                        this.BeginContainer(array, flags);
                        break;
                    case EmfPlusRecordType.BeginContainerNoParams:
                        this.BeginContainerNoParams(array);
                        break;
                    case EmfPlusRecordType.EndContainer:
                        this.EndContainer(array);
                        break;
                    case EmfPlusRecordType.SetWorldTransform:
                        this.SetWorldTransform(array);
                        break;
                    case EmfPlusRecordType.ResetWorldTransform:
                        this.ResetWorldTransform(array);
                        break;
                    case EmfPlusRecordType.MultiplyWorldTransform:
                        this.MultiplyWorldTransform(array, flags);
                        break;
                    case EmfPlusRecordType.TranslateWorldTransform:
                        this.TranslateWorldTransform(array, flags);
                        break;
                    case EmfPlusRecordType.ScaleWorldTransform:
                        this.ScaleWorldTransform(array, flags);
                        break;
                    case EmfPlusRecordType.RotateWorldTransform:
                        this.RotateWorldTransform(array, flags);
                        break;
                    // Only the first SetPageTransform record is applied: the canvas flag set here
                    // turns every later one into a no-op.
                    case EmfPlusRecordType.SetPageTransform:
                        if (!this.GetCanvas().IsPageTransformApplied())
                        {
                            this.GetCanvas().SetPageTransformApplied(true);
                            this.SetPageTransform(array, flags);
                        }
                        break;
                    case EmfPlusRecordType.ResetClip:
                        this.ResetClip(array);
                        break;
                    case EmfPlusRecordType.SetClipRect:
                        this.SetClipRect(array, flags);
                        break;
                    case EmfPlusRecordType.SetClipPath:
                        this.SetClipPath(array, flags);
                        break;
                    case EmfPlusRecordType.SetClipRegion:
                        this.SetClipRegion(array, flags);
                        break;
                    case EmfPlusRecordType.OffsetClip:
                        this.OffsetClip(array);
                        break;
                    case EmfPlusRecordType.DrawDriverString:
                        this.DrawDriverString(array, flags);
                        break;
                    // Record types not listed above, EMF records included, go to the base player;
                    // a false return becomes an exception that the catch below absorbs, so that
                    // record is dropped.
                    default:
                        if (!this.PlayStandardRecord(recordType, flags, dataSize, recordData, callbackData))
                        {
                            throw new Exception("Status Error");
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
    /// Pushes the page unit and scale reported by GetPageUnit and GetPageScale onto the canvas, but
    /// only where they differ from Display and 1, so a canvas with default values keeps its own
    /// settings. The record bytes and flags are not read.
    /// </summary>
    private void ProcessHeader(byte[] data, int flags)
    {
        if (this.GetPageUnit() != GraphicsUnit.Display)
        {
            this.GetCanvas().SetPageUnit(this.GetPageUnit());
        }
        if (this.GetPageScale() != 1f)
        {
            this.GetCanvas().SetPageScale(this.GetPageScale());
        }
    }

    /// <summary>
    /// Derives the frame transform from the EMF header. It reads the bounds rectangle, skips a
    /// second rectangle and ten 32-bit fields, then scales the bounds to the target size. Example:
    /// bounds (0,0,100,50) on a non-nested canvas whose bounds are 200 by 100 give scaleX 200/100 =
    /// 2, scaleY 100/50 = 2 and a zero offset, so SetFrameTransform receives (0,0) and (2,2).
    /// </summary>
    private void ReadEmfHeader(byte[] data)
    {
        if (data == null)
        {
            throw new ArgumentNullException(PdfNamedAction.b("", 17));
        }
        int size = MetafilePlayerBase.Int32Size;
        int offset = 0;
        Rectangle bounds = this.ReadIntRectangle(data, ref offset);
        this.ReadIntRectangle(data, ref offset);
        // The ten values are read only to move the offset forward; none of them is kept.
        for (int i = 0; i < 10; i++)
        {
            BitConverter.ToInt32(data, offset);
            offset += size;
        }
        PointF origin = bounds.Location;
        // A non-zero origin grows the bounds by one unit in width and height and moves them to
        // (0,0); the original corner stays in origin for the offset below.
        if (origin != PointF.Empty)
        {
            bounds.Width += 1;
            bounds.Height += 1;
            bounds.Location = Point.Empty;
        }
        // A nested canvas uses the header's own bounds as the target size; otherwise the canvas
        // bounds are the target.
        SizeF frameSize = this.GetCanvas().IsNested() ? (SizeF)bounds.Size : this.GetCanvas().GetBounds().Size;
        // A scale of exactly 1 is used when the sizes already match, so no division happens in
        // that case.
        float scaleX = frameSize.Width == bounds.Width ? 1f : frameSize.Width / bounds.Width;
        float scaleY = frameSize.Height + origin.Y == bounds.Height ? 1f : frameSize.Height / bounds.Height;
        PointF frameOffset = PointF.Empty;
        // For a negative origin coordinate the scale is recomputed against the target size shifted
        // by that coordinate, and the offset moves the drawing by minus the origin plus 2 units on
        // each axis. Example: origin (5,3) gives frameOffset (-3,-1).
        if (origin != PointF.Empty)
        {
            if (origin.X < 0f)
            {
                scaleX = frameSize.Width + origin.X == bounds.Width ? 1f : (frameSize.Width + origin.X) / bounds.Width;
            }
            if (origin.Y < 0f)
            {
                scaleY = frameSize.Width + origin.Y == bounds.Height ? 1f : (frameSize.Height + origin.Y) / bounds.Height;
            }
            frameOffset = new PointF(-origin.X + 2f, -origin.Y + 2f);
        }
        // The frame transform is set only when neither origin coordinate is negative, so scales
        // and offsets computed for a negative origin never reach the canvas.
        if (origin.X >= 0f && origin.Y >= 0f)
        {
            this.GetCanvas().SetFrameTransform(frameOffset, new SizeF(scaleX, scaleY));
        }
        // Every header that gets this far ends with the canvas being told the header is complete.
        this.FinishEmfHeader();
    }

    private void FinishEmfHeader()
    {
        this.GetCanvas().EndHeader();
    }

    /// <summary>
    /// PlayRecord routes both the EMF and the EMF+ end-of-file record here.
    /// </summary>
    private void ProcessEndOfFile()
    {
        this.GetCanvas().EndPlayback();
    }

    /// <summary>
    /// Nested canvases ignore containers entirely, as EndContainer does too. The body holds the
    /// destination and source rectangles, both at float size, then the stack id; the unit is the
    /// whole flags value. The container the canvas returns is stored under that id so EndContainer
    /// can find it.
    /// </summary>
    private void BeginContainer(byte[] data, int flags)
    {
        if (this.GetCanvas().IsNested())
        {
            return;
        }
        if (data == null)
        {
            throw new ArgumentNullException(PdfNamedAction.b("", 10));
        }
        int offset = 0;
        int size = MetafilePlayerBase.SingleSize;
        RectangleF destination = this.ReadRectangle(data, ref offset, size);
        RectangleF source = this.ReadRectangle(data, ref offset, size);
        GraphicsUnit unit = (GraphicsUnit)flags;
        GraphicsContainer container = this.GetCanvas().BeginContainer(destination, source, unit);
        // ReadInt32 reads at offset without moving it; the id is the last field this record uses.
        int stackId = this.ReadInt32(data, ref offset);
        this.ObjectTable.AddObject(stackId, container);
    }

    /// <summary>
    /// Opens a container with no rectangles; the stack id is the first 32-bit field and the
    /// container is stored under it in the table.
    /// </summary>
    private void BeginContainerNoParams(byte[] data)
    {
        if (data == null)
        {
            throw new ArgumentNullException(PdfNamedAction.b("", 1));
        }
        GraphicsContainer container = this.GetCanvas().BeginContainer();
        int offset = 0;
        int stackId = this.ReadInt32(data, ref offset);
        this.ObjectTable.AddObject(stackId, container);
    }

    /// <summary>
    /// The body is a single color in the blue, green, red, alpha byte order that ReadColor expects.
    /// </summary>
    private void Clear(byte[] data)
    {
        if (data == null)
        {
            throw new ArgumentNullException(PdfNamedAction.b("", 15));
        }
        int offset = 0;
        Color color = this.ReadColor(data, ref offset);
        this.GetCanvas().Clear(color);
    }

    /// <summary>
    /// The pen comes from the table by the low byte of flags; a missing or non-pen object drops the
    /// record. Start and sweep angles are always read at float size, while the rectangle uses the
    /// size chosen by GetCoordinateSize, so bit 0x4000 of flags affects only the rectangle.
    /// </summary>
    private void DrawArc(byte[] data, int flags)
    {
        if (data == null)
        {
            throw new ArgumentNullException(PdfNamedAction.b("", 14));
        }
        Pen pen = this.ObjectTable.GetObject(this.GetObjectId(flags)) as Pen;
        if (pen == null)
        {
            return;
        }
        int size = MetafilePlayerBase.SingleSize;
        int offset = 0;
        float startAngle = this.ReadNumber(data, offset, size);
        offset += size;
        float sweepAngle = this.ReadNumber(data, offset, size);
        offset += size;
        size = this.GetCoordinateSize(flags);
        RectangleF rect = this.ReadRectangle(data, ref offset, size);
        this.GetCanvas().DrawArc(pen, rect, startAngle, sweepAngle);
    }

    /// <summary>
    /// Layout: a 32-bit point count followed by that many points at the coordinate size from flags.
    /// A count of zero passes an empty array to the canvas.
    /// </summary>
    private void DrawBeziers(byte[] data, int flags)
    {
        if (data == null)
        {
            throw new ArgumentNullException(PdfNamedAction.b("", 8));
        }
        Pen pen = this.ObjectTable.GetObject(this.GetObjectId(flags)) as Pen;
        if (pen == null)
        {
            return;
        }
        int offset = 0;
        int size = MetafilePlayerBase.Int32Size;
        int count = BitConverter.ToInt32(data, offset);
        offset += size;
        size = this.GetCoordinateSize(flags);
        PointF[] points = this.ReadPoints(data, ref offset, count, size);
        this.GetCanvas().DrawBeziers(pen, points);
    }

    /// <summary>
    /// Reads tension and point count, then the points; the fill mode is fixed to Winding rather
    /// than taken from flags. Unlike the other pen records, the pen is passed on even when the
    /// table lookup returns null.
    /// </summary>
    private void DrawClosedCurve(byte[] data, int flags)
    {
        Pen pen = this.ObjectTable.GetObject(this.GetObjectId(flags)) as Pen;
        int offset = 0;
        float tension = this.ReadNumber(data, offset, MetafilePlayerBase.Int32Size);
        offset += MetafilePlayerBase.Int32Size;
        int count = BitConverter.ToInt32(data, offset);
        offset += MetafilePlayerBase.Int32Size;
        PointF[] points = this.ReadPoints(data, ref offset, count, this.GetCoordinateSize(flags));
        PdfFillMode fillMode = PdfFillMode.Winding;
        this.GetCanvas().DrawClosedCurve(pen, points, tension, fillMode);
    }

    /// <summary>
    /// Reads tension, the segment offset, a third number that is passed over, and the point count,
    /// then the points. The cap outline left by the last ReadPen goes to the canvas with the
    /// points, the segment offset is truncated to an int, and the segment count is always 1.
    /// </summary>
    private void DrawCurve(byte[] data, int flags)
    {
        if (data == null)
        {
            throw new ArgumentNullException(PdfNamedAction.b("", 10));
        }
        Pen pen = this.ObjectTable.GetObject(this.GetObjectId(flags)) as Pen;
        int offset = 0;
        float tension = this.ReadNumber(data, offset, MetafilePlayerBase.Int32Size);
        offset += MetafilePlayerBase.Int32Size;
        float segmentOffset = this.ReadNumber(data, offset, MetafilePlayerBase.Int32Size);
        offset += MetafilePlayerBase.Int32Size;
        this.ReadNumber(data, offset, MetafilePlayerBase.Int32Size);
        offset += MetafilePlayerBase.Int32Size;
        int count = BitConverter.ToInt32(data, offset);
        offset += MetafilePlayerBase.Int32Size;
        PointF[] points = this.ReadPoints(data, ref offset, count, this.GetCoordinateSize(flags));
        PointF[] capPoints = null;
        if (this.customEndCapPath != null)
        {
            capPoints = this.customEndCapPath.PathPoints;
        }
        this.GetCanvas().DrawCurve(pen, points, capPoints, (int)segmentOffset, 1, tension);
    }

    /// <summary>
    /// The body is only the bounding rectangle, at the coordinate size selected by flags.
    /// </summary>
    private void DrawEllipse(byte[] data, int flags)
    {
        if (data == null)
        {
            throw new ArgumentNullException(PdfNamedAction.b("", 19));
        }
        Pen pen = this.ObjectTable.GetObject(this.GetObjectId(flags)) as Pen;
        if (pen == null)
        {
            return;
        }
        int offset = 0;
        int size = this.GetCoordinateSize(flags);
        RectangleF rect = this.ReadRectangle(data, ref offset, size);
        this.GetCanvas().DrawEllipse(pen, rect);
    }

    /// <summary>
    /// Layout: image-attributes id, source unit, a float source rectangle, then the destination
    /// rectangle at the coordinate size from flags. When EncodeBitmap returns a re-encoded stream,
    /// the image decoded from it is drawn in place of the table image and both are disposed right
    /// after; otherwise the table image is drawn as stored.
    /// </summary>
    private void DrawImage(byte[] data, int flags)
    {
        if (data == null)
        {
            throw new ArgumentNullException(PdfNamedAction.b("", 17));
        }
        Image image = this.ObjectTable.GetObject(this.GetObjectId(flags)) as Image;
        if (image == null)
        {
            return;
        }
        int offset = 0;
        int size = MetafilePlayerBase.Int32Size;
        int attributesId = BitConverter.ToInt32(data, offset);
        // A negative attributes id means the record names no attributes object.
        if (attributesId >= 0)
        {
            this.ObjectTable.GetObject(attributesId);
        }
        offset += size;
        GraphicsUnit unit = (GraphicsUnit)BitConverter.ToInt32(data, offset);
        offset += size;
        size = MetafilePlayerBase.SingleSize;
        RectangleF source = this.ReadRectangle(data, ref offset, size);
        size = this.GetCoordinateSize(flags);
        RectangleF destination = this.ReadRectangle(data, ref offset, size);
        MemoryStream stream = this.EncodeBitmap(image);
        if (stream != null)
        {
            Image converted = Image.FromStream(stream);
            this.GetCanvas().DrawImage(converted, destination, source, unit);
            converted.Dispose();
            stream.Dispose();
            return;
        }
        this.GetCanvas().DrawImage(image, destination, source, unit);
    }

    /// <summary>
    /// Like DrawImage, but the destination is a count-prefixed point array and the attributes
    /// object is passed to the canvas; a negative id or an object that is not ImageAttributes gives
    /// null.
    /// </summary>
    private void DrawImagePoints(byte[] data, int flags)
    {
        if (data == null)
        {
            throw new ArgumentNullException(PdfNamedAction.b("", 7));
        }
        Image image = this.ObjectTable.GetObject(this.GetObjectId(flags)) as Image;
        if (image == null)
        {
            return;
        }
        int offset = 0;
        int size = MetafilePlayerBase.Int32Size;
        int attributesId = BitConverter.ToInt32(data, offset);
        offset += size;
        ImageAttributes attributes = attributesId >= 0 ? this.ObjectTable.GetObject(attributesId) as ImageAttributes : null;
        GraphicsUnit unit = (GraphicsUnit)BitConverter.ToInt32(data, offset);
        offset += size;
        size = MetafilePlayerBase.SingleSize;
        RectangleF source = this.ReadRectangle(data, ref offset, size);
        int count = BitConverter.ToInt32(data, offset);
        offset += size;
        size = this.GetCoordinateSize(flags);
        PointF[] points = this.ReadPoints(data, ref offset, count, size);
        MemoryStream stream = this.EncodeBitmap(image);
        if (stream != null)
        {
            Image converted = Image.FromStream(stream);
            this.GetCanvas().DrawImage(converted, points, source, unit, attributes);
            converted.Dispose();
            stream.Dispose();
            return;
        }
        this.GetCanvas().DrawImage(image, points, source, unit, attributes);
    }

    /// <summary>
    /// Count-prefixed point list drawn as one connected polyline with the table pen.
    /// </summary>
    private void DrawLines(byte[] data, int flags)
    {
        if (data == null)
        {
            throw new ArgumentNullException(PdfNamedAction.b("", 17));
        }
        Pen pen = this.ObjectTable.GetObject(this.GetObjectId(flags)) as Pen;
        if (pen == null)
        {
            return;
        }
        int offset = 0;
        int size = MetafilePlayerBase.Int32Size;
        int count = BitConverter.ToInt32(data, offset);
        offset += size;
        size = this.GetCoordinateSize(flags);
        PointF[] points = this.ReadPoints(data, ref offset, count, size);
        this.GetCanvas().DrawLines(pen, points);
    }

    /// <summary>
    /// The pen id is the first 32-bit field of the body while the path id is the low byte of flags;
    /// if either lookup fails the record is dropped.
    /// </summary>
    private void DrawPath(byte[] data, int flags)
    {
        if (data == null)
        {
            throw new ArgumentNullException(PdfNamedAction.b("", 1));
        }
        int penId = BitConverter.ToInt32(data, 0);
        Pen pen = this.ObjectTable.GetObject(penId) as Pen;
        GraphicsPath path = this.ObjectTable.GetObject(this.GetObjectId(flags)) as GraphicsPath;
        if (pen == null || path == null)
        {
            return;
        }
        this.GetCanvas().DrawPath(pen, path);
    }

    /// <summary>
    /// Same layout as DrawArc: float start and sweep angles, then the rectangle at the coordinate
    /// size from flags.
    /// </summary>
    private void DrawPie(byte[] data, int flags)
    {
        if (data == null)
        {
            throw new ArgumentNullException(PdfNamedAction.b("", 8));
        }
        Pen pen = this.ObjectTable.GetObject(this.GetObjectId(flags)) as Pen;
        if (pen == null)
        {
            return;
        }
        int offset = 0;
        int size = MetafilePlayerBase.SingleSize;
        float startAngle = this.ReadNumber(data, offset, size);
        offset += size;
        float sweepAngle = this.ReadNumber(data, offset, size);
        offset += size;
        size = this.GetCoordinateSize(flags);
        RectangleF rect = this.ReadRectangle(data, ref offset, size);
        this.GetCanvas().DrawPie(pen, rect, startAngle, sweepAngle);
    }

    /// <summary>
    /// A 32-bit count, then that many rectangles at the coordinate size from flags, all drawn with
    /// one pen in a single canvas call.
    /// </summary>
    private void DrawRects(byte[] data, int flags)
    {
        if (data == null)
        {
            throw new ArgumentNullException(PdfNamedAction.b("", 1));
        }
        Pen pen = this.ObjectTable.GetObject(this.GetObjectId(flags)) as Pen;
        if (pen == null)
        {
            return;
        }
        int offset = 0;
        int size = MetafilePlayerBase.Int32Size;
        int count = BitConverter.ToInt32(data, offset);
        offset += size;
        size = this.GetCoordinateSize(flags);
        RectangleF[] rects = new RectangleF[count];
        for (int i = 0; i < count; i++)
        {
            rects[i] = this.ReadRectangle(data, ref offset, size);
        }
        this.GetCanvas().DrawRectangles(pen, rects);
    }

    /// <summary>
    /// Decodes and draws a text record. The font comes from the table by the low byte of flags and
    /// the brush from ReadBrushOrColor; then come the string format id, the character count and the
    /// float layout rectangle, followed by the UTF-16 characters. Fonts that cannot show the text,
    /// or whose name equals the string from PdfNamedAction.b with index 0, are swapped for a cached
    /// private font or a font of that name, with the layout moved so the baselines line up.
    /// </summary>
    private void DrawString(byte[] data, int flags)
    {
        if (data == null)
        {
            throw new ArgumentNullException(PdfNamedAction.b("", 0));
        }
        int offset = 0;
        int size = MetafilePlayerBase.SingleSize;
        bool isComplexScript = false;
        Font font = this.ObjectTable.GetFont(this.GetObjectId(flags));
        bool ownsBrush;
        Brush brush = this.ReadBrushOrColor(data, ref offset, flags, out ownsBrush);
        // The substitution flag is cleared at the start of every string, so it only reflects a
        // swap made while drawing this record.
        this.GetCanvas().SetFontSubstituted(false);
        int formatId = BitConverter.ToInt32(data, offset);
        offset += MetafilePlayerBase.Int32Size;
        StringFormat format = formatId >= 0 ? this.ObjectTable.GetObject(formatId) as StringFormat : null;
        int length = BitConverter.ToInt32(data, offset);
        offset += MetafilePlayerBase.Int32Size;
        RectangleF layout = this.ReadRectangle(data, ref offset, size);
        // length counts UTF-16 code units, so the text spans length times 2 bytes; a length of 5
        // reads 10 bytes.
        char[] chars = Encoding.Unicode.GetChars(data, offset, length * 2);
        string text = new string(chars);

        // This block runs only when PdfStringObject.IsUnicode accepts the text and the
        // PdfTrueTypeFont built from the font returns false from GetLineInFont for it.
        if (PdfStringObject.IsUnicode(text))
        {
            PdfFontBase pdfFont = new PdfTrueTypeFont(font);
            if (!pdfFont.GetLineInFont(text))
            {
                // Right-to-left formats always get the replacement font, without consulting the
                // cached fonts.
                if (format != null && (format.FormatFlags & StringFormatFlags.DirectionRightToLeft) != 0)
                {
                    Font original = font.Clone() as Font;
                    font = new Font(PdfNamedAction.b("", 0), font.Size, font.Style);
                    this.AdjustBaseline(original, font, ref layout);
                    original.Dispose();
                }
                else if (font.Name.ToLower().Equals(PdfNamedAction.b("", 0)))
                {
                    string fontName = font.OriginalFontName.ToLowerInvariant();
                    string styledName = string.Concat(fontName, this.GetCanvas().GetStyleSuffix(font.Style));
                    // The key with the style suffix is tried before the bare lower-case original
                    // name; only when both miss is the font replaced and the baseline adjusted.
                    if (!this.TrySubstituteCachedFont(styledName, ref font) && !this.TrySubstituteCachedFont(fontName, ref font))
                    {
                        Font original = font.Clone() as Font;
                        font = new Font(PdfNamedAction.b("", 0), font.Size, font.Style);
                        this.AdjustBaseline(original, font, ref layout);
                        original.Dispose();
                    }
                }
            }
            // Text holding any Devanagari character is later drawn as a filled path instead of as
            // a string.
            isComplexScript = this.ContainsDevanagari(text);
        }

        // This second check runs for every string, so a font with that name reaching this point is
        // again offered a cached font or replaced, even when the Unicode block above did not run.
        if (font.Name.ToLower().Equals(PdfNamedAction.b("", 0)))
        {
            string fontName = font.OriginalFontName.ToLowerInvariant();
            string styledName = string.Concat(fontName, this.GetCanvas().GetStyleSuffix(font.Style));
            if (!this.TrySubstituteCachedFont(styledName, ref font) && !this.TrySubstituteCachedFont(fontName, ref font))
            {
                using (Font original = font.Clone() as Font)
                {
                    font = new Font(PdfNamedAction.b("", 0), font.Size, font.Style);
                    this.AdjustBaseline(original, font, ref layout);
                    SizeF originalSize = this.MeasureStringSize(text, original, null);
                    SizeF replacementSize = this.MeasureStringSize(text, font, null);
                    // For bold text the replacement can come out wider; while its measured width
                    // is at least 0.75 points more than the original's, the size drops by 0.01 and
                    // the width is measured again. Example: widths 50.9 and 50.0 differ by 0.9, so
                    // the size shrinks step by step until the gap is below 0.75.
                    if ((font.Style & FontStyle.Bold) == FontStyle.Bold && replacementSize.Width - originalSize.Width > 0.75)
                    {
                        float fontSize = font.Size;
                        while (replacementSize.Width - originalSize.Width >= 0.75)
                        {
                            fontSize -= 0.01f;
                            font = new Font(font.Name, fontSize, font.Style);
                            replacementSize = this.MeasureStringSize(text, font, null);
                        }
                    }
                }
            }
        }

        // Drawing takes one of three routes: a filled glyph path for Devanagari text, DrawString
        // with the format when one was found, or DrawString without a format; the last two need a
        // font and a layout with no NaN component.
        if (isComplexScript)
        {
            GraphicsPath path = new GraphicsPath();
            path.AddString(text, font.FontFamily, (int)font.Style, font.Size, layout, format);
            this.GetCanvas().FillPath(brush, path);
            path.Dispose();
        }
        else if (format != null && font != null && this.IsValidRectangle(layout))
        {
            this.GetCanvas().DrawString(text, font, brush, layout, format);
        }
        else if (font != null && this.IsValidRectangle(layout))
        {
            // For a zero-size layout with a font of that name, the font grows in 0.5 steps until
            // the PDF font's measured height reaches the starting GDI+ font height; measured minus
            // extra equals that starting font.Height, so the target stays fixed while only pdfSize
            // is measured again. Example: a font height of 14 and a PDF height of 13 keep growing
            // the font until the PDF height is 14 or more.
            if (layout.Width == 0f && layout.Height == 0f && font.Name.ToLower().Equals(PdfNamedAction.b("", 0)))
            {
                using (Bitmap bitmap = new Bitmap(1, 1))
                {
                    using (System.Drawing.Graphics graphics = System.Drawing.Graphics.FromImage(bitmap))
                    {
                        SizeF measured = graphics.MeasureString(text, font);
                        SizeF pdfSize = new PdfTrueTypeFont(font).MeasureString(text);
                        float extra = measured.Height - font.Height;
                        while (measured.Height - extra > pdfSize.Height)
                        {
                            float fontSize = font.Size + 0.5f;
                            font = new Font(font.Name, fontSize, font.Style);
                            pdfSize = new PdfTrueTypeFont(font).MeasureString(text);
                        }
                    }
                }
            }
            this.GetCanvas().DrawString(text, font, brush, layout);
        }

        // Only a brush created here from an inline color is disposed; brushes from the table stay
        // with the table.
        if (ownsBrush)
        {
            brush.Dispose();
            brush = null;
        }
    }

    /// <summary>
    /// Looks up key in the canvas's cached-font dictionary; on a hit the font is rebuilt from the
    /// first family of that entry's private collection with the same size and style, and the canvas
    /// is marked as having substituted a font. A miss leaves font untouched and returns false.
    /// </summary>
    private bool TrySubstituteCachedFont(string key, ref Font font)
    {
        var cachedFonts = this.GetCanvas().GetCachedFonts();
        if (cachedFonts.Count <= 0 || !cachedFonts.ContainsKey(key))
        {
            return false;
        }
        CachedFontEntry entry = cachedFonts[key];
        PrivateFontCollection collection = entry.GetFontCollection();
        font = new Font(collection.Families[0], font.Size, font.Style);
        this.GetCanvas().SetFontSubstituted(true);
        return true;
    }

    /// <summary>
    /// Measures text in points on a 1x1 bitmap at 96 DPI with a practically unbounded layout, using
    /// one character range that covers the whole string. A null or empty string returns SizeF.Empty
    /// without measuring. A format passed in has its measurable ranges replaced; a format created
    /// here is disposed before returning.
    /// </summary>
    internal SizeF MeasureStringSize(string text, Font font, StringFormat format)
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
            format = this.CreateMeasureFormat();
        }
        format.SetMeasurableCharacterRanges(ranges);
        using (Bitmap bitmap = new Bitmap(1, 1))
        {
            bitmap.SetResolution(96f, 96f);
            using (System.Drawing.Graphics graphics = System.Drawing.Graphics.FromImage(bitmap))
            {
                graphics.PageUnit = GraphicsUnit.Point;
                Region[] regions = graphics.MeasureCharacterRanges(text, font, new Rectangle(0, 0, int.MaxValue, int.MaxValue), format);
                bounds = regions[0].GetBounds(graphics);
                // The left inset is added twice to the width, so the size includes equal space on
                // both sides. Example: bounds X 1.5 and width 40 give a width of 43.
                bounds.Width += 2f * bounds.X;
                if (regions != null)
                {
                    regions[0].Dispose();
                    regions = null;
                }
            }
        }
        if (ownsFormat)
        {
            format.Dispose();
            format = null;
        }
        return bounds.Size;
    }

    /// <summary>
    /// A typographic format with trailing spaces measured and clipping off, so the measured width
    /// covers every character of the string.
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
    /// Moves the layout down by the difference between the two fonts' ascents, each taken as the
    /// font height times ascent over line height, so the replacement's baseline sits where the
    /// original's was. Example: original 12 times 0.8 is 9.6 and replacement 12 times 0.75 is 9, so
    /// Y grows by 0.6.
    /// </summary>
    private void AdjustBaseline(Font original, Font replacement, ref RectangleF layout)
    {
        PdfFontBase originalFont = new PdfTrueTypeFont(original);
        PdfFontBase replacementFont = new PdfTrueTypeFont(replacement);
        layout.Y += originalFont.Height * (originalFont.Metrics.Ascent / originalFont.Metrics.LineHeight)
            - replacementFont.Height * (replacementFont.Metrics.Ascent / replacementFont.Metrics.LineHeight);
    }

    /// <summary>
    /// After the brush, two 32-bit fields are passed over, then come the glyph count and that many
    /// UTF-16 characters, then one float position per character. Each character is drawn on its own
    /// with a zero-size layout raised by the font size in points. Example: position (10,20) with a
    /// 12-point font draws at (10,8).
    /// </summary>
    private void DrawDriverString(byte[] data, int flags)
    {
        Font font = this.ObjectTable.GetFont(this.GetObjectId(flags));
        int offset = 0;
        int size = MetafilePlayerBase.SingleSize;
        bool ownsBrush;
        Brush brush = this.ReadBrushOrColor(data, ref offset, flags, out ownsBrush);
        offset += MetafilePlayerBase.Int32Size;
        offset += MetafilePlayerBase.Int32Size;
        int length = BitConverter.ToInt32(data, offset);
        offset += MetafilePlayerBase.Int32Size;
        char[] glyphs = Encoding.Unicode.GetChars(data, offset, length * 2);
        offset += length * 2;
        foreach (char glyph in glyphs)
        {
            PointF position = this.ReadPoint(data, ref offset, size);
            RectangleF layout = new RectangleF(position.X, position.Y - font.SizeInPoints, 0f, 0f);
            this.GetCanvas().DrawString(glyph.ToString(), font, brush, layout);
        }
        if (ownsBrush)
        {
            brush.Dispose();
            brush = null;
        }
    }

    /// <summary>
    /// Mirrors BeginContainer: skipped on nested canvases, otherwise the container stored under the
    /// stack id in the first field is removed from the table and closed on the canvas.
    /// </summary>
    private void EndContainer(byte[] data)
    {
        if (this.GetCanvas().IsNested())
        {
            return;
        }
        if (data == null)
        {
            throw new ArgumentNullException(PdfNamedAction.b("", 4));
        }
        int stackId = BitConverter.ToInt32(data, 0);
        GraphicsContainer container = this.ObjectTable.RemoveObject(stackId) as GraphicsContainer;
        this.GetCanvas().EndContainer(container);
    }

    /// <summary>
    /// The fill mode comes from bit 0x2000 of flags; the brush or inline color comes first, then
    /// the float tension, the point count and the points.
    /// </summary>
    private void FillClosedCurve(byte[] data, int flags)
    {
        FillMode fillMode = this.GetFillMode(flags);
        int offset = 0;
        Brush brush = this.ReadBrushOrColor(data, ref offset, flags);
        float tension = this.ReadNumber(data, offset, MetafilePlayerBase.SingleSize);
        offset += MetafilePlayerBase.SingleSize;
        int count = BitConverter.ToInt32(data, offset);
        offset += MetafilePlayerBase.Int32Size;
        int size = this.GetCoordinateSize(flags);
        PointF[] points = this.ReadPoints(data, ref offset, count, size);
        this.GetCanvas().FillClosedCurve(brush, points, fillMode, tension);
    }

    /// <summary>
    /// Brush or inline color first, then the bounding rectangle at the coordinate size from flags.
    /// </summary>
    private void FillEllipse(byte[] data, int flags)
    {
        if (data == null)
        {
            throw new ArgumentNullException(PdfNamedAction.b("", 2));
        }
        int offset = 0;
        Brush brush = this.ReadBrushOrColor(data, ref offset, flags);
        int size = this.GetCoordinateSize(flags);
        RectangleF rect = this.ReadRectangle(data, ref offset, size);
        this.GetCanvas().FillEllipse(brush, rect);
    }

    /// <summary>
    /// The brush field is read before the path check, so a record with a missing path still has its
    /// brush resolved before it is dropped.
    /// </summary>
    private void FillPath(byte[] data, int flags)
    {
        if (data == null)
        {
            throw new ArgumentNullException(PdfNamedAction.b("", 6));
        }
        GraphicsPath path = this.ObjectTable.GetObject(this.GetObjectId(flags)) as GraphicsPath;
        int offset = 0;
        Brush brush = this.ReadBrushOrColor(data, ref offset, flags);
        if (path == null)
        {
            return;
        }
        this.GetCanvas().FillPath(brush, path);
    }

    /// <summary>
    /// Brush, float start and sweep angles, then the rectangle, which reaches the canvas as four
    /// separate values.
    /// </summary>
    private void FillPie(byte[] data, int flags)
    {
        if (data == null)
        {
            throw new ArgumentNullException(PdfNamedAction.b("", 9));
        }
        int offset = 0;
        Brush brush = this.ReadBrushOrColor(data, ref offset, flags);
        int size = MetafilePlayerBase.SingleSize;
        float startAngle = this.ReadNumber(data, offset, size);
        offset += size;
        float sweepAngle = this.ReadNumber(data, offset, size);
        offset += size;
        size = this.GetCoordinateSize(flags);
        RectangleF rect = this.ReadRectangle(data, ref offset, size);
        this.GetCanvas().FillPie(brush, rect.X, rect.Y, rect.Width, rect.Height, startAngle, sweepAngle);
    }

    /// <summary>
    /// Brush or inline color, a 32-bit point count, then the points at the coordinate size from
    /// flags.
    /// </summary>
    private void FillPolygon(byte[] data, int flags)
    {
        if (data == null)
        {
            throw new ArgumentNullException(PdfNamedAction.b("", 6));
        }
        int offset = 0;
        Brush brush = this.ReadBrushOrColor(data, ref offset, flags);
        int size = MetafilePlayerBase.Int32Size;
        int count = BitConverter.ToInt32(data, offset);
        offset += size;
        size = this.GetCoordinateSize(flags);
        PointF[] points = this.ReadPoints(data, ref offset, count, size);
        this.GetCanvas().FillPolygon(brush, points);
    }

    /// <summary>
    /// Brush or inline color, then a count-prefixed list of rectangles at the coordinate size from
    /// flags.
    /// </summary>
    private void FillRects(byte[] data, int flags)
    {
        if (data == null)
        {
            throw new ArgumentNullException(PdfNamedAction.b("", 13));
        }
        int offset = 0;
        Brush brush = this.ReadBrushOrColor(data, ref offset, flags);
        int size = MetafilePlayerBase.Int32Size;
        int count = BitConverter.ToInt32(data, offset);
        offset += size;
        size = this.GetCoordinateSize(flags);
        RectangleF[] rects = new RectangleF[count];
        for (int i = 0; i < count; i++)
        {
            rects[i] = this.ReadRectangle(data, ref offset, size);
        }
        // While checkBackgroundFill is set, a non-solid brush or a solid brush with any channel at
        // 255 drops this record and clears the flag, so at most one record is dropped this way. A
        // solid brush with no channel at 255 is drawn and leaves the flag set. Example: white
        // (255,255,255) is skipped, (200,200,200) is drawn.
        if (this.checkBackgroundFill)
        {
            SolidBrush solidBrush = brush as SolidBrush;
            if (solidBrush == null || solidBrush.Color.R == 255 || solidBrush.Color.G == 255 || solidBrush.Color.B == 255)
            {
                this.checkBackgroundFill = false;
                return;
            }
        }
        this.GetCanvas().FillRectangles(brush, rects);
    }

    /// <summary>
    /// Brush or inline color first, then the region by the low byte of flags; a missing region
    /// drops the record.
    /// </summary>
    private void FillRegion(byte[] data, int flags)
    {
        if (data == null)
        {
            throw new ArgumentNullException(PdfNamedAction.b("", 18));
        }
        int offset = 0;
        Brush brush = this.ReadBrushOrColor(data, ref offset, flags);
        Region region = this.ObjectTable.GetObject(this.GetObjectId(flags)) as Region;
        if (region == null)
        {
            return;
        }
        this.GetCanvas().FillRegion(brush, region);
    }

    /// <summary>
    /// Six float matrix elements, multiplied into the canvas transform in the order given by bit
    /// 0x2000 of flags.
    /// </summary>
    private void MultiplyWorldTransform(byte[] data, int flags)
    {
        if (data == null)
        {
            throw new ArgumentNullException(PdfNamedAction.b("", 11));
        }
        int offset = 0;
        Matrix matrix = this.ReadMatrix(data, ref offset, MetafilePlayerBase.SingleSize);
        MatrixOrder order = this.GetMatrixOrder(flags);
        this.GetCanvas().MultiplyTransform(matrix, order);
    }

    /// <summary>
    /// Decodes one object definition and stores it in the table under the low byte of flags. The
    /// type is flags masked with 0xFF00 but not shifted, so a case matches only if the ObjectType
    /// values carry the type in that byte. An unmatched type or a reader returning null leaves the
    /// table unchanged.
    /// </summary>
    private void ProcessObject(byte[] data, int flags)
    {
        if (data == null)
        {
            throw new ArgumentNullException(PdfNamedAction.b("", 15));
        }
        ObjectType type = (ObjectType)(flags & 0xFF00);
        int id = this.GetObjectId(flags);
        int offset = 0;
        object graphicsObject = null;
        switch (type)
        {
            case ObjectType.Brush:
                graphicsObject = this.ReadBrush(data, ref offset);
                break;
            case ObjectType.Pen:
                graphicsObject = this.ReadPen(data, ref offset);
                break;
            case ObjectType.Path:
                graphicsObject = this.ReadPath(data, ref offset);
                break;
            case ObjectType.Region:
                graphicsObject = this.ReadRegion(data, ref offset);
                break;
            case ObjectType.Image:
                graphicsObject = this.ReadImage(data, ref offset);
                break;
            case ObjectType.Font:
                graphicsObject = this.ReadFont(data, ref offset);
                break;
            case ObjectType.StringFormat:
                graphicsObject = this.ReadStringFormat(data, ref offset);
                break;
        }
        if (graphicsObject != null)
        {
            this.ObjectTable.SetObject(id, graphicsObject);
        }
    }

    /// <summary>
    /// Two float offsets, x then y, that move the current clip.
    /// </summary>
    private void OffsetClip(byte[] data)
    {
        if (data == null)
        {
            throw new ArgumentNullException(PdfNamedAction.b("", 3));
        }
        int offset = 0;
        int size = MetafilePlayerBase.SingleSize;
        float dx = this.ReadNumber(data, offset, size);
        offset += size;
        float dy = this.ReadNumber(data, offset, size);
        this.GetCanvas().TranslateClip(dx, dy);
    }

    private void ResetClip(byte[] data)
    {
        if (data == null)
        {
            throw new ArgumentNullException(PdfNamedAction.b("", 15));
        }
        this.GetCanvas().ResetClip();
    }

    private void ResetWorldTransform(byte[] data)
    {
        if (data == null)
        {
            throw new ArgumentNullException(PdfNamedAction.b("", 8));
        }
        this.GetCanvas().ResetTransform();
    }

    /// <summary>
    /// Removes the state saved under the stack id in the first field and restores the canvas to it.
    /// </summary>
    private void Restore(byte[] data)
    {
        if (data == null)
        {
            throw new ArgumentNullException(PdfNamedAction.b("", 8));
        }
        int stackId = BitConverter.ToInt32(data, 0);
        GraphicsState state = this.ObjectTable.RemoveObject(stackId) as GraphicsState;
        this.GetCanvas().Restore(state);
    }

    /// <summary>
    /// The angle is the first float of the body; bit 0x2000 of flags selects append or prepend.
    /// </summary>
    private void RotateWorldTransform(byte[] data, int flags)
    {
        if (data == null)
        {
            throw new ArgumentNullException(PdfNamedAction.b("", 10));
        }
        float angle = this.ReadNumber(data, 0, MetafilePlayerBase.SingleSize);
        MatrixOrder order = this.GetMatrixOrder(flags);
        this.GetCanvas().RotateTransform(angle, order);
    }

    /// <summary>
    /// Saves the canvas state and keeps it in the table under the stack id from the record so
    /// Restore can find it.
    /// </summary>
    private void Save(byte[] data)
    {
        if (data == null)
        {
            throw new ArgumentNullException(PdfNamedAction.b("", 3));
        }
        int stackId = BitConverter.ToInt32(data, 0);
        this.ObjectTable.AddObject(stackId, this.GetCanvas().Save());
    }

    /// <summary>
    /// Two float factors, x then y, applied in the matrix order from flags.
    /// </summary>
    private void ScaleWorldTransform(byte[] data, int flags)
    {
        if (data == null)
        {
            throw new ArgumentNullException(PdfNamedAction.b("", 5));
        }
        int offset = 0;
        int size = MetafilePlayerBase.SingleSize;
        float sx = this.ReadNumber(data, offset, size);
        offset += size;
        float sy = this.ReadNumber(data, offset, size);
        MatrixOrder order = this.GetMatrixOrder(flags);
        this.GetCanvas().ScaleTransform(sx, sy, order);
    }

    private void SetAntiAliasMode(byte[] data, int flags)
    {
        if (data == null)
        {
            throw new ArgumentNullException(PdfNamedAction.b("", 1));
        }
    }

    /// <summary>
    /// Combine mode from bits 8 to 15 of flags and path id from the low byte; a missing path leaves
    /// the clip unchanged.
    /// </summary>
    private void SetClipPath(byte[] data, int flags)
    {
        if (data == null)
        {
            throw new ArgumentNullException(PdfNamedAction.b("", 6));
        }
        CombineMode mode = this.GetCombineMode(flags);
        using (GraphicsPath path = this.ObjectTable.GetObject(this.GetObjectId(flags)) as GraphicsPath)
        {
            if (path != null)
            {
                this.GetCanvas().SetClip(path, mode);
            }
        }
    }

    /// <summary>
    /// The rectangle is always read at float size, whatever bit 0x4000 of flags says.
    /// </summary>
    private void SetClipRect(byte[] data, int flags)
    {
        if (data == null)
        {
            throw new ArgumentNullException(PdfNamedAction.b("", 16));
        }
        int offset = 0;
        RectangleF rect = this.ReadRectangle(data, ref offset, MetafilePlayerBase.SingleSize);
        CombineMode mode = this.GetCombineMode(flags);
        this.GetCanvas().SetClip(rect, mode);
    }

    /// <summary>
    /// A missing region, or one that is empty when tested against the table's graphics, leaves the
    /// clip unchanged.
    /// </summary>
    private void SetClipRegion(byte[] data, int flags)
    {
        if (data == null)
        {
            throw new ArgumentNullException(PdfNamedAction.b("", 11));
        }
        CombineMode mode = this.GetCombineMode(flags);
        Region region = this.ObjectTable.GetObject(this.GetObjectId(flags)) as Region;
        if (region == null || region.IsEmpty(this.ObjectTable.GetGraphics()))
        {
            return;
        }
        this.GetCanvas().SetClip(region, mode);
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
    /// Records with the World unit are ignored. Point is kept, every other unit becomes Pixel, and
    /// the page scale is the record's float scale times the canvas unit scale. Example: a unit
    /// scale of 0.75 and a record scale of 2 give a page scale of 1.5.
    /// </summary>
    private void SetPageTransform(byte[] data, int flags)
    {
        if (data == null)
        {
            throw new ArgumentNullException(PdfNamedAction.b("", 7));
        }
        GraphicsUnit unit = (GraphicsUnit)flags;
        float scale = BitConverter.ToSingle(data, 0);
        if (unit == GraphicsUnit.World)
        {
            return;
        }
        this.GetCanvas().SetPageUnit(unit == GraphicsUnit.Point ? unit : GraphicsUnit.Pixel);
        this.GetCanvas().SetPageScale(this.GetCanvas().GetUnitScale() * scale);
    }

    private void SetPixelOffsetMode(byte[] data, int flags)
    {
    }

    /// <summary>
    /// Two 32-bit integers, x then y.
    /// </summary>
    private void SetRenderingOrigin(byte[] data)
    {
        if (data == null)
        {
            throw new ArgumentNullException(PdfNamedAction.b("", 18));
        }
        int offset = 0;
        int size = MetafilePlayerBase.Int32Size;
        int x = BitConverter.ToInt32(data, offset);
        offset += size;
        int y = BitConverter.ToInt32(data, offset);
        this.GetCanvas().SetRenderingOrigin(new Point(x, y));
    }

    private void SetTextContrast(int flags)
    {
    }

    /// <summary>
    /// The flags value is cast directly to a TextRenderingHint and set on the canvas's graphics.
    /// </summary>
    private void SetTextRenderingHint(int flags)
    {
        TextRenderingHint hint = (TextRenderingHint)flags;
        this.GetCanvas().GetGraphics().TextRenderingHint = hint;
    }

    /// <summary>
    /// Replaces the canvas transform with the six float elements of the body.
    /// </summary>
    private void SetWorldTransform(byte[] data)
    {
        int offset = 0;
        Matrix matrix = this.ReadMatrix(data, ref offset, MetafilePlayerBase.SingleSize);
        this.GetCanvas().SetTransform(matrix);
    }

    /// <summary>
    /// Float dx and dy, applied in the order selected by bit 0x2000 of flags.
    /// </summary>
    private void TranslateWorldTransform(byte[] data, int flags)
    {
        if (data == null)
        {
            throw new ArgumentNullException(PdfNamedAction.b("", 7));
        }
        int offset = 0;
        int size = MetafilePlayerBase.SingleSize;
        float dx = this.ReadNumber(data, offset, size);
        offset += size;
        float dy = this.ReadNumber(data, offset, size);
        MatrixOrder order = this.GetMatrixOrder(flags);
        this.GetCanvas().TranslateTransform(dx, dy, order);
    }

    /// <summary>
    /// Builds a pen from an object record: the version, one passed-over field, the pen flags,
    /// another passed-over field, then the width. Each optional field follows in a fixed order only
    /// when its PenFlags bit is set, so the checks below must stay in this order or every later
    /// field is read from the wrong place. The pen's brush is read last from the remaining bytes.
    /// </summary>
    private Pen ReadPen(byte[] data, ref int offset)
    {
        if (data == null)
        {
            throw new ArgumentNullException(PdfNamedAction.b("", 16));
        }
        // Cleared for every pen, so the cap outline always belongs to the last pen decoded.
        this.customEndCapPath = null;
        int version = BitConverter.ToInt32(data, offset);
        offset += MetafilePlayerBase.Int32Size;
        offset += MetafilePlayerBase.Int32Size;
        int size = MetafilePlayerBase.SingleSize;
        PenFlags penFlags = (PenFlags)BitConverter.ToInt32(data, offset);
        offset += MetafilePlayerBase.Int32Size;
        offset += MetafilePlayerBase.Int32Size;
        float width = this.ReadNumber(data, offset, size);
        offset += size;
        Pen pen = new Pen(Color.Empty, width);
        if ((penFlags & PenFlags.Transform) != 0)
        {
            pen.Transform = this.ReadMatrix(data, ref offset, MetafilePlayerBase.SingleSize);
        }
        if ((penFlags & PenFlags.StartCap) != 0)
        {
            pen.StartCap = (LineCap)BitConverter.ToInt32(data, offset);
            offset += MetafilePlayerBase.Int32Size;
        }
        if ((penFlags & PenFlags.EndCap) != 0)
        {
            pen.EndCap = (LineCap)BitConverter.ToInt32(data, offset);
            offset += MetafilePlayerBase.Int32Size;
        }
        if ((penFlags & PenFlags.LineJoin) != 0)
        {
            pen.LineJoin = (LineJoin)BitConverter.ToInt32(data, offset);
            offset += MetafilePlayerBase.Int32Size;
        }
        if ((penFlags & PenFlags.MiterLimit) != 0)
        {
            pen.MiterLimit = BitConverter.ToSingle(data, offset);
            offset += MetafilePlayerBase.SingleSize;
        }
        if ((penFlags & PenFlags.DashStyle) != 0)
        {
            pen.DashStyle = (DashStyle)BitConverter.ToInt32(data, offset);
            offset += MetafilePlayerBase.Int32Size;
        }
        if ((penFlags & PenFlags.DashCap) != 0)
        {
            pen.DashCap = (DashCap)BitConverter.ToInt32(data, offset);
            offset += MetafilePlayerBase.Int32Size;
        }
        if ((penFlags & PenFlags.DashOffset) != 0)
        {
            pen.DashOffset = BitConverter.ToSingle(data, offset);
            offset += MetafilePlayerBase.SingleSize;
        }
        if ((penFlags & PenFlags.DashPattern) != 0)
        {
            pen.DashPattern = this.ReadFloatArray(data, ref offset, MetafilePlayerBase.SingleSize);
        }
        if ((penFlags & PenFlags.Alignment) != 0)
        {
            pen.Alignment = (PenAlignment)BitConverter.ToInt32(data, offset);
            offset += MetafilePlayerBase.Int32Size;
        }
        if ((penFlags & PenFlags.CompoundArray) != 0)
        {
            pen.CompoundArray = this.ReadFloatArray(data, ref offset, MetafilePlayerBase.SingleSize);
        }
        // Custom start caps are not decoded; their size-prefixed data is stepped over.
        if ((penFlags & PenFlags.CustomStartCap) != 0)
        {
            int capSize = BitConverter.ToInt32(data, offset);
            offset += MetafilePlayerBase.Int32Size;
            offset += capSize;
        }
        // For a custom end cap, four 32-bit fields are passed over, the next holds the line cap,
        // and offset then steps forward one field at a time until a value equal to the pen's
        // version turns up. ReadCustomLineCapPath starts at that matching field and steps over it.
        // Width and end cap are set again after the path is read.
        if ((penFlags & PenFlags.CustomEndCap) != 0)
        {
            offset += 4 * MetafilePlayerBase.Int32Size;
            LineCap endCap = (LineCap)BitConverter.ToInt32(data, offset);
            int marker;
            do
            {
                offset += MetafilePlayerBase.Int32Size;
                marker = BitConverter.ToInt32(data, offset);
            }
            while (marker != version);
            GraphicsPath capPath = this.ReadCustomLineCapPath(data, ref offset, (int)penFlags);
            // The cap outline is copied into a new path from the points and types of the decoded
            // one.
            this.customEndCapPath = new GraphicsPath(capPath.PathPoints, capPath.PathTypes);
            pen.Width = width;
            pen.EndCap = endCap;
        }
        pen.Brush = this.ReadBrush(data, ref offset);
        return pen;
    }

    /// <summary>
    /// Steps over one field, reads the point count, steps over another, then reads the points and
    /// one type byte per point. The coordinate size comes from the pen flags passed in, so bit
    /// 0x4000 of the pen flags decides between Int16Size and SingleSize.
    /// </summary>
    private GraphicsPath ReadCustomLineCapPath(byte[] data, ref int offset, int flags)
    {
        offset += MetafilePlayerBase.Int32Size;
        int count = BitConverter.ToInt32(data, offset);
        offset += MetafilePlayerBase.Int32Size;
        offset += MetafilePlayerBase.Int32Size;
        PointF[] points = this.ReadPoints(data, ref offset, count, this.GetCoordinateSize(flags));
        byte[] types = new byte[count];
        Array.Copy(data, offset, types, 0, count);
        GraphicsPath path = new GraphicsPath(points, types);
        offset += count;
        return path;
    }

    /// <summary>
    /// Steps over the version and reads the image format; a zero format returns null so
    /// ProcessObject stores nothing. An uncompressed bitmap is copied into a new Bitmap, while a
    /// compressed bitmap or a metafile is decoded with Image.FromStream over the record bytes.
    /// </summary>
    private Image ReadImage(byte[] data, ref int offset)
    {
        if (data == null)
        {
            throw new ArgumentNullException(PdfNamedAction.b("", 7));
        }
        offset += MetafilePlayerBase.Int32Size;
        int size = MetafilePlayerBase.Int32Size;
        Image image = null;
        ObjectImageFormat format = (ObjectImageFormat)BitConverter.ToInt32(data, offset);
        offset += size;
        if (format == 0)
        {
            return image;
        }
        bool isRawBitmap = false;
        int length = 0;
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
            // Non-zero width, height and stride mark raw pixels; otherwise the rest of the record
            // is an encoded image.
            isRawBitmap = width != 0 && height != 0 && stride != 0;
            offset += MetafilePlayerBase.Int32Size;
            if (isRawBitmap)
            {
                // checked makes an overflowing stride times height throw, and PlayRecord's catch
                // absorbs it. Example: stride 12 and height 3 copy 36 bytes.
                length = checked(stride * height);
                byte[] pixels = new byte[length];
                Array.Copy(data, offset, pixels, 0, length);
                Bitmap bitmap = new Bitmap(width, height, pixelFormat);
                BitmapData bitmapData = bitmap.LockBits(new Rectangle(0, 0, width, height), ImageLockMode.ReadWrite, pixelFormat);
                try
                {
                    // Rows are copied one at a time because the locked bitmap's stride can differ
                    // from the record's; each row copies the shorter of the two strides.
                    int rowLength = Math.Min(stride, bitmapData.Stride);
                    for (int row = 0; row < height; row++)
                    {
                        Marshal.Copy(pixels, row * stride, IntPtr.Add(bitmapData.Scan0, row * bitmapData.Stride), rowLength);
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
                length = data.Length - offset;
            }
        }
        else if (format == ObjectImageFormat.Metafile)
        {
            // For a metafile one field is passed over and the next gives the byte length of the
            // embedded data.
            offset += MetafilePlayerBase.Int32Size;
            length = BitConverter.ToInt32(data, offset);
            offset += MetafilePlayerBase.Int32Size;
        }
        if (!isRawBitmap)
        {
            MemoryStream stream = new MemoryStream(data, offset, length);
            image = Image.FromStream(stream);
        }
        return image;
    }

    /// <summary>
    /// Steps over the version, reads the point count and the path flags; those flags, not the
    /// record's, choose the fill mode and the coordinate size. The points are followed by one type
    /// byte per point, padded to a multiple of four. Example: a count of 5 reads 5 type bytes and
    /// steps over 3 padding bytes. A count of zero gives an empty path.
    /// </summary>
    private GraphicsPath ReadPath(byte[] data, ref int offset)
    {
        if (data == null)
        {
            throw new ArgumentNullException(PdfNamedAction.b("", 19));
        }
        offset += MetafilePlayerBase.Int32Size;
        GraphicsPath path;
        int count = BitConverter.ToInt32(data, offset);
        offset += MetafilePlayerBase.Int32Size;
        int pathFlags = BitConverter.ToInt32(data, offset);
        offset += MetafilePlayerBase.Int32Size;
        FillMode fillMode = this.GetFillMode(pathFlags);
        if (count > 0)
        {
            int size = this.GetCoordinateSize(pathFlags);
            PointF[] points = this.ReadPoints(data, ref offset, count, size);
            byte[] types = new byte[count];
            Array.Copy(data, offset, types, 0, count);
            path = new GraphicsPath(points, types);
            offset += count;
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
    /// Steps over the version, then reads a count that is halved to get the number of combine
    /// modes, stored back to front. The first node is the starting region; each further node, while
    /// bytes remain, is merged into it with the next mode. Example: a count of 6 gives three modes,
    /// and the first one read lands in modes[2].
    /// </summary>
    private Region ReadRegion(byte[] data, ref int offset)
    {
        if (data == null)
        {
            throw new ArgumentNullException(PdfNamedAction.b("", 11));
        }
        Region region = null;
        offset += MetafilePlayerBase.Int32Size;
        int size = MetafilePlayerBase.Int32Size;
        int count = BitConverter.ToInt32(data, offset);
        offset += size;
        count /= 2;
        CombineMode[] modes = new CombineMode[count];
        for (int i = 0; i < count; i++)
        {
            CombineMode mode = (CombineMode)BitConverter.ToInt32(data, offset);
            offset += size;
            modes[modes.Length - 1 - i] = mode;
        }
        region = this.ReadRegionNode(data, ref offset, size);
        // A region with no combine modes, or whose data ends after the first node, is returned as
        // read.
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
            Region child = this.ReadRegionNode(data, ref offset, size);
            region = this.CombineRegions(region, child, modes[i]);
        }
        return region;
    }

    /// <summary>
    /// Steps over the version, reads the em size and divides it by the canvas unit scale, then the
    /// unit, the style, one passed-over field and the name length in UTF-16 units. Example: a
    /// length of 5 reads 10 bytes of family name.
    /// </summary>
    private Font ReadFont(byte[] data, ref int offset)
    {
        if (data == null)
        {
            throw new ArgumentNullException(PdfNamedAction.b("", 8));
        }
        offset += MetafilePlayerBase.Int32Size;
        int size = MetafilePlayerBase.SingleSize;
        float emSize = this.ReadNumber(data, offset, size);
        offset += size;
        emSize /= this.GetCanvas().GetUnitScale();
        GraphicsUnit unit = (GraphicsUnit)BitConverter.ToInt32(data, offset);
        offset += MetafilePlayerBase.Int32Size;
        FontStyle style = (FontStyle)BitConverter.ToInt32(data, offset);
        offset += MetafilePlayerBase.Int32Size;
        offset += MetafilePlayerBase.Int32Size;
        int length = BitConverter.ToInt32(data, offset);
        offset += MetafilePlayerBase.Int32Size;
        int byteCount = length << 1;
        char[] chars = Encoding.Unicode.GetChars(data, offset, byteCount);
        offset += byteCount;
        string familyName = new string(chars);
        return new Font(familyName, emSize, style, unit);
    }

    /// <summary>
    /// Reads fields in fixed order: version passed over, format flags, one passed-over field,
    /// alignment, line alignment, digit substitution and its language, first tab offset, hotkey
    /// prefix, 12 passed-over bytes, trimming, then the tab-stop and range counts. Tab stops and
    /// character ranges follow in that order.
    /// </summary>
    private StringFormat ReadStringFormat(byte[] data, ref int offset)
    {
        if (data == null)
        {
            throw new ArgumentNullException(PdfNamedAction.b("", 15));
        }
        offset += MetafilePlayerBase.Int32Size;
        int size = MetafilePlayerBase.Int32Size;
        StringFormatFlags formatFlags = (StringFormatFlags)BitConverter.ToInt32(data, offset);
        offset += size;
        StringFormat format = new StringFormat(formatFlags);
        offset += size;
        format.Alignment = (StringAlignment)BitConverter.ToInt32(data, offset);
        offset += size;
        format.LineAlignment = (StringAlignment)BitConverter.ToInt32(data, offset);
        offset += size;
        StringDigitSubstitute digitSubstitution = (StringDigitSubstitute)BitConverter.ToInt32(data, offset);
        offset += size;
        // Only the low 16 bits of the language field are kept.
        int digitLanguage = BitConverter.ToInt32(data, offset) & 0xFFFF;
        offset += size;
        format.SetDigitSubstitution(digitLanguage, digitSubstitution);
        float firstTabOffset = BitConverter.ToSingle(data, offset);
        offset += MetafilePlayerBase.SingleSize;
        format.HotkeyPrefix = (HotkeyPrefix)BitConverter.ToInt32(data, offset);
        offset += size;
        offset += 12;
        format.Trimming = (StringTrimming)BitConverter.ToInt32(data, offset);
        offset += size;
        int tabStopCount = BitConverter.ToInt32(data, offset);
        offset += size;
        int rangeCount = BitConverter.ToInt32(data, offset);
        offset += size;
        if (tabStopCount > 0)
        {
            float[] tabStops = new float[tabStopCount];
            for (int i = 0; i < tabStopCount; i++)
            {
                tabStops[i] = BitConverter.ToSingle(data, offset);
                offset += MetafilePlayerBase.SingleSize;
            }
            // The first tab offset read earlier is applied only when at least one tab stop exists.
            format.SetTabStops(firstTabOffset, tabStops);
        }
        if (rangeCount > 0)
        {
            CharacterRange[] ranges = new CharacterRange[rangeCount];
            for (int i = 0; i < rangeCount; i++)
            {
                int first = BitConverter.ToInt32(data, offset);
                offset += MetafilePlayerBase.Int32Size;
                int last = BitConverter.ToInt32(data, offset);
                offset += MetafilePlayerBase.Int32Size;
                // Ranges are stored as first and last positions, and the length passed on is last
                // minus first. Example: 2 and 7 give a range starting at 2 with length 5.
                ranges[i] = new CharacterRange(first, last - first);
            }
            format.SetMeasurableCharacterRanges(ranges);
        }
        return format;
    }

    /// <summary>
    /// Steps over the version and reads the brush type; each type has its own reader that continues
    /// from the updated offset. An unmatched type returns null, which ProcessObject does not store.
    /// </summary>
    private Brush ReadBrush(byte[] data, ref int offset)
    {
        offset += MetafilePlayerBase.Int32Size;
        BrushType type = (BrushType)BitConverter.ToInt32(data, offset);
        offset += MetafilePlayerBase.Int32Size;
        Brush brush = null;
        switch (type)
        {
            case BrushType.SolidBrush:
                Color color = this.ReadColor(data, ref offset);
                brush = new SolidBrush(color);
                break;
            case BrushType.HatchBrush:
                brush = this.ReadHatchBrush(data, ref offset);
                break;
            case BrushType.TextureBrush:
                brush = this.ReadTextureBrush(data, ref offset);
                break;
            case BrushType.PathGradientBrush:
                brush = this.ReadPathGradientBrush(data, ref offset);
                break;
            case BrushType.LienarGradientBrush:
                brush = this.ReadLinearGradientBrush(data, ref offset);
                break;
        }
        return brush;
    }

    /// <summary>
    /// Hatch style followed by the foreground and background colors.
    /// </summary>
    private Brush ReadHatchBrush(byte[] data, ref int offset)
    {
        if (data == null)
        {
            throw new ArgumentNullException(PdfNamedAction.b("", 7));
        }
        HatchStyle style = (HatchStyle)BitConverter.ToInt32(data, offset);
        offset += MetafilePlayerBase.Int32Size;
        Color foreColor = this.ReadColor(data, ref offset);
        Color backColor = this.ReadColor(data, ref offset);
        return new HatchBrush(style, foreColor, backColor);
    }

    /// <summary>
    /// Reads flags, wrap mode, the float rectangle and four colors, of which only the first two
    /// build the brush. Optional parts follow in a fixed order tested with literal flag bits: 2 for
    /// a transform, 8 for a blend, 4 for interpolation colors (only while bytes remain), and bit
    /// 128 turns on gamma correction.
    /// </summary>
    private Brush ReadLinearGradientBrush(byte[] data, ref int offset)
    {
        if (data == null)
        {
            throw new ArgumentNullException(PdfNamedAction.b("", 15));
        }
        int colorCount = 4;
        GradientBrushFlags brushFlags = this.ReadGradientFlags(data, ref offset);
        WrapMode wrapMode = this.ReadWrapMode(data, ref offset);
        int size = MetafilePlayerBase.SingleSize;
        RectangleF rect = this.ReadRectangle(data, ref offset, size);
        Color[] colors = new Color[colorCount];
        for (int i = 0; i < colorCount; i++)
        {
            colors[i] = this.ReadColor(data, ref offset);
        }
        LinearGradientBrush brush = new LinearGradientBrush(rect, colors[0], colors[1], 0f);
        brush.Blend = new Blend();
        brush.WrapMode = wrapMode;
        if (((int)brushFlags & 2) > 0)
        {
            brush.Transform = this.ReadMatrix(data, ref offset, size);
        }
        if (((int)brushFlags & 8) > 0)
        {
            float[] positions;
            float[] factors;
            offset = this.ReadBlend(data, offset, MetafilePlayerBase.SingleSize, out positions, out factors);
            Blend blend = new Blend();
            blend.Factors = factors;
            blend.Positions = positions;
            brush.Blend = blend;
        }
        if (((int)brushFlags & 4) > 0 && offset < data.Length)
        {
            brush.InterpolationColors = this.ReadColorBlend(data, ref offset, MetafilePlayerBase.SingleSize);
        }
        brush.GammaCorrection = ((int)brushFlags & 128) > 0;
        return brush;
    }

    /// <summary>
    /// Reads flags, wrap mode, center color, float center point and a count-prefixed list of
    /// surround colors, then steps over one field before the boundary path whose points build the
    /// brush. The optional transform, blend, interpolation colors and focus scales follow in that
    /// order, each gated by its GradientBrushFlags bit; focus scales step over one field before
    /// their point.
    /// </summary>
    private Brush ReadPathGradientBrush(byte[] data, ref int offset)
    {
        if (data == null)
        {
            throw new ArgumentNullException(PdfNamedAction.b("", 9));
        }
        GradientBrushFlags brushFlags = this.ReadGradientFlags(data, ref offset);
        WrapMode wrapMode = this.ReadWrapMode(data, ref offset);
        Color centerColor = this.ReadColor(data, ref offset);
        PointF centerPoint = this.ReadPoint(data, ref offset, MetafilePlayerBase.SingleSize);
        int count = BitConverter.ToInt32(data, offset);
        offset += MetafilePlayerBase.Int32Size;
        Color[] surroundColors = new Color[count];
        for (int i = 0; i < count; i++)
        {
            surroundColors[i] = this.ReadColor(data, ref offset);
        }
        offset += MetafilePlayerBase.Int32Size;
        // ReadPath steps over its own leading field too, so two fields lie between the last
        // surround color and the path's point count.
        GraphicsPath path = this.ReadPath(data, ref offset);
        PathGradientBrush brush = new PathGradientBrush(path.PathPoints, wrapMode);
        brush.CenterColor = centerColor;
        brush.CenterPoint = centerPoint;
        brush.SurroundColors = surroundColors;
        brush.Blend = new Blend();
        if ((brushFlags & GradientBrushFlags.Matrix) != 0)
        {
            brush.Transform = this.ReadMatrix(data, ref offset, MetafilePlayerBase.SingleSize);
        }
        if ((brushFlags & GradientBrushFlags.Blend) != 0)
        {
            float[] positions;
            float[] factors;
            offset = this.ReadBlend(data, offset, MetafilePlayerBase.SingleSize, out positions, out factors);
            Blend blend = new Blend();
            blend.Factors = factors;
            blend.Positions = positions;
            brush.Blend = blend;
        }
        if ((brushFlags & GradientBrushFlags.ColorBlend) != 0)
        {
            brush.InterpolationColors = this.ReadColorBlend(data, ref offset, MetafilePlayerBase.SingleSize);
        }
        if ((brushFlags & GradientBrushFlags.FocusScales) != 0)
        {
            offset += MetafilePlayerBase.Int32Size;
            brush.FocusScales = this.ReadPoint(data, ref offset, MetafilePlayerBase.SingleSize);
        }
        return brush;
    }

    /// <summary>
    /// Bit 2 of the texture flags says a float matrix follows the wrap mode; the image comes last
    /// and is decoded by ReadImage.
    /// </summary>
    private Brush ReadTextureBrush(byte[] data, ref int offset)
    {
        int textureFlags = BitConverter.ToInt32(data, offset);
        offset += MetafilePlayerBase.Int32Size;
        bool hasTransform = (textureFlags & 2) != 0;
        WrapMode wrapMode = this.ReadWrapMode(data, ref offset);
        Matrix transform = null;
        if (hasTransform)
        {
            transform = this.ReadMatrix(data, ref offset, MetafilePlayerBase.SingleSize);
        }
        Image image = this.ReadImage(data, ref offset);
        TextureBrush brush = new TextureBrush(image, wrapMode);
        if (hasTransform)
        {
            brush.Transform = transform;
        }
        return brush;
    }

    /// <summary>
    /// Bit 0x4000 of flags selects Int16Size coordinates; otherwise coordinates are read at
    /// SingleSize.
    /// </summary>
    private int GetCoordinateSize(int flags)
    {
        if ((flags & 0x4000) != 0)
        {
            return MetafilePlayerBase.Int16Size;
        }
        return MetafilePlayerBase.SingleSize;
    }

    private WrapMode ReadWrapMode(byte[] data, ref int offset)
    {
        int value = BitConverter.ToInt32(data, offset);
        offset += MetafilePlayerBase.Int32Size;
        return (WrapMode)value;
    }

    private GradientBrushFlags ReadGradientFlags(byte[] data, ref int offset)
    {
        int value = BitConverter.ToInt32(data, offset);
        offset += MetafilePlayerBase.Int32Size;
        return (GradientBrushFlags)value;
    }

    /// <summary>
    /// Reads a count, that many positions and that many factors, then sorts both arrays by position
    /// so each pair stays together. It returns the offset after the data instead of updating a ref.
    /// Example: positions 1, 0 with factors 0.2, 0.8 become positions 0, 1 with factors 0.8, 0.2.
    /// </summary>
    private int ReadBlend(byte[] data, int offset, int size, out float[] positions, out float[] factors)
    {
        int position = offset;
        int count = BitConverter.ToInt32(data, position);
        position += MetafilePlayerBase.Int32Size;
        positions = new float[count];
        factors = new float[count];
        for (int i = 0; i < count; i++)
        {
            positions[i] = this.ReadNumber(data, position, MetafilePlayerBase.SingleSize);
            position += MetafilePlayerBase.SingleSize;
        }
        for (int i = 0; i < count; i++)
        {
            factors[i] = this.ReadNumber(data, position, MetafilePlayerBase.SingleSize);
            position += MetafilePlayerBase.SingleSize;
        }
        Array.Sort<float, float>(positions, factors);
        return position;
    }

    /// <summary>
    /// A count, that many positions at the given size, then that many colors; the colors are sorted
    /// along with their positions.
    /// </summary>
    private ColorBlend ReadColorBlend(byte[] data, ref int offset, int size)
    {
        int count = BitConverter.ToInt32(data, offset);
        offset += MetafilePlayerBase.Int32Size;
        float[] positions = new float[count];
        for (int i = 0; i < count; i++)
        {
            positions[i] = this.ReadNumber(data, offset, size);
            offset += size;
        }
        Color[] colors = new Color[count];
        for (int i = 0; i < count; i++)
        {
            colors[i] = this.ReadColor(data, ref offset);
        }
        ColorBlend blend = new ColorBlend(count);
        Array.Sort<float, Color>(positions, colors);
        blend.Positions = positions;
        blend.Colors = colors;
        return blend;
    }

    /// <summary>
    /// Reads count consecutive points; a count of zero returns an empty array.
    /// </summary>
    private PointF[] ReadPoints(byte[] data, ref int offset, int count, int size)
    {
        PointF[] points = new PointF[count];
        for (int i = 0; i < count; i++)
        {
            points[i] = this.ReadPoint(data, ref offset, size);
        }
        return points;
    }

    /// <summary>
    /// x then y, each size bytes wide.
    /// </summary>
    private PointF ReadPoint(byte[] data, ref int offset, int size)
    {
        float x = this.ReadNumber(data, offset, size);
        offset += size;
        float y = this.ReadNumber(data, offset, size);
        offset += size;
        return new PointF(x, y);
    }

    /// <summary>
    /// x, y, width and height in that order, each size bytes wide.
    /// </summary>
    private RectangleF ReadRectangle(byte[] data, ref int offset, int size)
    {
        if (data == null)
        {
            throw new ArgumentNullException(PdfNamedAction.b("", 14));
        }
        float x = this.ReadNumber(data, offset, size);
        offset += size;
        float y = this.ReadNumber(data, offset, size);
        offset += size;
        float width = this.ReadNumber(data, offset, size);
        offset += size;
        float height = this.ReadNumber(data, offset, size);
        offset += size;
        return new RectangleF(x, y, width, height);
    }

    /// <summary>
    /// Reads at offset without moving it, so a caller needing the next field has to advance offset
    /// itself.
    /// </summary>
    private int ReadInt32(byte[] data, ref int offset)
    {
        return BitConverter.ToInt32(data, offset);
    }

    /// <summary>
    /// Colors are stored as four bytes in blue, green, red, alpha order. Example: bytes 10, 20, 30,
    /// 255 give alpha 255, red 30, green 20, blue 10.
    /// </summary>
    private Color ReadColor(byte[] data, ref int offset)
    {
        if (data == null)
        {
            throw new ArgumentNullException(PdfNamedAction.b("", 13));
        }
        byte blue = data[offset];
        offset++;
        byte green = data[offset];
        offset++;
        byte red = data[offset];
        offset++;
        byte alpha = data[offset];
        offset++;
        return Color.FromArgb(alpha, red, green, blue);
    }

    /// <summary>
    /// Six elements in the order the Matrix constructor takes them: m11, m12, m21, m22, dx, dy.
    /// </summary>
    private Matrix ReadMatrix(byte[] data, ref int offset, int size)
    {
        if (data == null)
        {
            throw new ArgumentNullException(PdfNamedAction.b("", 3));
        }
        float[] elements = new float[6];
        for (int i = 0; i < elements.Length; i++)
        {
            elements[i] = this.ReadNumber(data, offset, size);
            offset += size;
        }
        return new Matrix(elements[0], elements[1], elements[2], elements[3], elements[4], elements[5]);
    }

    /// <summary>
    /// Bits 8 to 15 of flags. Example: flags 0x0103 give combine mode 1 with object id 3.
    /// </summary>
    private CombineMode GetCombineMode(int flags)
    {
        return (CombineMode)(flags >> 8 & 255);
    }

    /// <summary>
    /// Bit 0x2000 set means append; clear means prepend.
    /// </summary>
    private MatrixOrder GetMatrixOrder(int flags)
    {
        if ((flags & 0x2000) != 0)
        {
            return MatrixOrder.Append;
        }
        return MatrixOrder.Prepend;
    }

    /// <summary>
    /// Count-prefixed list of numbers, each size bytes wide.
    /// </summary>
    private float[] ReadFloatArray(byte[] data, ref int offset, int size)
    {
        if (data == null)
        {
            throw new ArgumentNullException(PdfNamedAction.b("", 3));
        }
        int count = BitConverter.ToInt32(data, offset);
        offset += MetafilePlayerBase.Int32Size;
        float[] values = new float[count];
        for (int i = 0; i < count; i++)
        {
            values[i] = this.ReadNumber(data, offset, size);
            offset += size;
        }
        return values;
    }

    /// <summary>
    /// Steps over the field in front of a region's path data, then reads the path with ReadPath.
    /// </summary>
    private GraphicsPath ReadRegionPath(byte[] data, ref int offset, int size)
    {
        if (data == null)
        {
            throw new ArgumentNullException(PdfNamedAction.b("", 19));
        }
        offset += MetafilePlayerBase.Int32Size;
        return this.ReadPath(data, ref offset);
    }

    /// <summary>
    /// Each node starts with an init state: a rectangle, a path, an empty region or an infinite
    /// region. An unmatched state returns null, which makes CombineRegions throw when that node is
    /// combined.
    /// </summary>
    private Region ReadRegionNode(byte[] data, ref int offset, int size)
    {
        if (data == null)
        {
            throw new ArgumentNullException(PdfNamedAction.b("", 10));
        }
        Region region = null;
        ObjectRegionInitState state = (ObjectRegionInitState)BitConverter.ToInt32(data, offset);
        offset += MetafilePlayerBase.Int32Size;
        switch (state)
        {
            case ObjectRegionInitState.Rectangle:
                RectangleF rect = this.ReadRectangle(data, ref offset, size);
                region = new Region(rect);
                break;
            case ObjectRegionInitState.GraphpicsPath:
                GraphicsPath path = this.ReadRegionPath(data, ref offset, size);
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
    /// Replace returns a clone of source and leaves target as it was; the other modes change target
    /// in place and return it. An unmatched mode returns target unchanged, and a null argument
    /// throws.
    /// </summary>
    private Region CombineRegions(Region target, Region source, CombineMode mode)
    {
        if (target == null)
        {
            throw new ArgumentNullException(PdfNamedAction.b("", 8));
        }
        if (source == null)
        {
            throw new ArgumentNullException(PdfNamedAction.b("", 8));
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
    /// Low byte of flags. Example: flags 0x8105 give id 5.
    /// </summary>
    private int GetObjectId(int flags)
    {
        return flags & 255;
    }

    /// <summary>
    /// Bit 0x8000 set means the record carries an inline color instead of a brush id.
    /// </summary>
    private bool IsColorSpecified(int flags)
    {
        return (flags & 0x8000) > 0;
    }

    /// <summary>
    /// Bit 0x2000 set means winding; clear means alternate.
    /// </summary>
    private FillMode GetFillMode(int flags)
    {
        if ((flags & 0x2000) != 0)
        {
            return FillMode.Winding;
        }
        return FillMode.Alternate;
    }

    /// <summary>
    /// An inline color becomes a new SolidBrush; otherwise the next 32-bit field is a brush id
    /// looked up in the table.
    /// </summary>
    private Brush ReadBrushOrColor(byte[] data, ref int offset, int flags)
    {
        if (this.IsColorSpecified(flags))
        {
            Color color = this.ReadColor(data, ref offset);
            return new SolidBrush(color);
        }
        int brushId = BitConverter.ToInt32(data, offset);
        offset += MetafilePlayerBase.Int32Size;
        return this.ObjectTable.GetBrush(brushId);
    }

    /// <summary>
    /// Same as the overload above but also reports whether the brush was created here, so the
    /// caller knows to dispose it; a table brush is reported as not owned.
    /// </summary>
    private Brush ReadBrushOrColor(byte[] data, ref int offset, int flags, out bool ownsBrush)
    {
        if (this.IsColorSpecified(flags))
        {
            Color color = this.ReadColor(data, ref offset);
            ownsBrush = true;
            return new SolidBrush(color);
        }
        int brushId = BitConverter.ToInt32(data, offset);
        offset += MetafilePlayerBase.Int32Size;
        ownsBrush = false;
        return this.ObjectTable.GetBrush(brushId);
    }

    /// <summary>
    /// Four 32-bit values: x, y, width, height.
    /// </summary>
    private Rectangle ReadIntRectangle(byte[] data, ref int offset)
    {
        int size = MetafilePlayerBase.Int32Size;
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
    /// A GetDC record in any metafile other than EmfPlusDual turns EMF replay on. While it is on,
    /// each record in the EMF type range is sent to PlayStandardRecord, and the first record
    /// outside that range turns it off again; PlayRecord then handles that record as usual.
    /// </summary>
    private void ProcessEmfRecord(EmfPlusRecordType recordType, int flags, int dataSize, IntPtr recordData, PlayRecordCallback callbackData)
    {
        if (recordType == EmfPlusRecordType.GetDC && this.GetMetafileType() != MetafileType.EmfPlusDual)
        {
            this.playEmfRecords = true;
            return;
        }
        if (!this.playEmfRecords)
        {
            return;
        }
        bool isEmfRecord = recordType >= EmfPlusRecordType.EmfMin && recordType <= EmfPlusRecordType.EmfMax;
        if (isEmfRecord)
        {
            this.PlayStandardRecord(recordType, flags, dataSize, recordData, callbackData);
            return;
        }
        this.playEmfRecords = false;
    }

    /// <summary>
    /// False when any of the four components is NaN; infinite values still pass.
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
    /// Re-encodes a non-PNG bitmap at quality 100 with the encoder whose MIME type equals the
    /// string from PdfNamedAction.b with index 14. It returns null for a null image, a non-bitmap,
    /// a PNG, when no encoder matches, or when saving throws, and the caller then draws the image
    /// as stored. The returned stream belongs to the caller.
    /// </summary>
    private MemoryStream EncodeBitmap(Image image)
    {
        if (image == null || !(image is Bitmap))
        {
            return null;
        }
        if (image.RawFormat.Equals(ImageFormat.Png))
        {
            return null;
        }
        MemoryStream stream = new MemoryStream();
        EncoderParameter quality = new EncoderParameter(System.Drawing.Imaging.Encoder.Quality, (byte)100);
        EncoderParameters parameters = new EncoderParameters(1);
        parameters.Param[0] = quality;
        ImageCodecInfo[] encoders = ImageCodecInfo.GetImageEncoders();
        ImageCodecInfo encoder = null;
        for (int i = 0; i < encoders.Length; i++)
        {
            if (encoders[i].MimeType == PdfNamedAction.b("", 14))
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
                image.Save(stream, encoder, parameters);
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
        }
        return stream;
    }

    /// <summary>
    /// Tests each character against U+0900 to U+097F, the Unicode Devanagari block, returning at
    /// the first hit; an empty string returns false.
    /// </summary>
    private bool ContainsDevanagari(string text)
    {
        foreach (char ch in text)
        {
            if (ch >= 0x0900 && ch <= 0x097F)
            {
                return true;
            }
        }
        return false;
    }
}

/*
 * Replays an EMF or EMF+ metafile one record at a time. CreateRecordProc supplies a
 * Graphics.EnumerateMetafileProc that routes each record to PlayRecord, which copies the record's
 * bytes into a managed buffer and dispatches on the record type. Object records (brushes, pens,
 * paths, regions, images, fonts, string formats) are parsed by the Read helpers and stored by id
 * in a lazily created object table. Drawing, clipping, transform and state records then look those
 * objects up by the low byte of their flags and pass them, with coordinates parsed from the
 * buffer, to the object returned by pgn(). Every parser walks the buffer with one int offset
 * passed by ref, so the order of reads must match the record layout exactly; a pen's custom
 * end-cap path is also kept in yyl for later DrawCurve records.
 */
using System;
using System.Text;
using System.Drawing.Imaging;
using System.Drawing.Drawing2D;
using System.Drawing.Text;
using System.Runtime.InteropServices;
using System.Drawing;
using System.IO;
using LanvoDex.Graphics;
using Metafiles = LanvoDex.Graphics.Images.Metafiles;

/// <summary>
/// Record player whose per-playback state is the object table (yyg), the metafile type (yyj), the
/// GDI passthrough flag (yyk), the most recent pen's custom end-cap path (yyl) and the FillRects
/// filter flag (yym).
/// </summary>
internal class MetafilePlayer : MetafileRecordPlayer
{
    /// <summary>
    /// Returns yyj. HandleGdiRecord compares it with EmfPlusDual to decide whether a GetDC record
    /// turns on GDI passthrough.
    /// </summary>
    public override MetafileType __n6b51d431df5d7f141cbececc()
    {
        return this.yyj;
    }

    /// <summary>
    /// Object table indexed by the ids that object records carry. It is created on first use, so
    /// yyg can still be null when Dispose2 runs; Dispose2 checks for that.
    /// </summary>
    private ObjectTable2 Objects
    {
        get
        {
            if (this.yyg == null)
            {
                this.yyg = new ObjectTable2();
            }
            return this.yyg;
        }
    }

    /// <summary>
    /// Both constructors set yym, which arms the brush filter in FillRects. Only this constructor
    /// stores the metafile type.
    /// </summary>
    public MetafilePlayer(MetafileType metafileType, SizeF size) : base(size)
    {
        this.yym = true;
        this.yyj = metafileType;
        // yyh wraps the width of the size and yyi wraps its height, each in a PdfUnitConvertor.
        this.yyh = new PdfUnitConvertor(size.Width);
        this.yyi = new PdfUnitConvertor(size.Height);
    }

    /// <summary>
    /// Passes a context rather than a size to the base constructor and does not assign yyj here.
    /// </summary>
    public MetafilePlayer(PdfGraphicsContext context, SizeF size) : base(context)
    {
        this.yym = true;
        this.yyh = new PdfUnitConvertor(size.Width);
        this.yyi = new PdfUnitConvertor(size.Height);
    }

    /// <summary>
    /// Base resources are released first, then the object table and the custom-cap path. Both
    /// fields are set to null, so a repeated call skips them.
    /// </summary>
    public override void Dispose2()
    {
        base.Dispose2();
        if (this.yyg != null)
        {
            this.yyg.Dispose();
            this.yyg = null;
        }
        if (this.yyl != null)
        {
            this.yyl.Dispose();
            this.yyl = null;
        }
    }

    /// <summary>
    /// Every record the enumeration delivers goes to PlayRecord through this delegate.
    /// </summary>
    protected override System.Drawing.Graphics.EnumerateMetafileProc CreateRecordProc()
    {
        return new System.Drawing.Graphics.EnumerateMetafileProc(this.PlayRecord);
    }

    /// <summary>
    /// Handles one enumerated record and always returns true, so the enumeration goes on even when
    /// a handler fails.
    /// </summary>
    private bool PlayRecord(EmfPlusRecordType recordType, int flags, int dataSize, IntPtr data, PlayRecordCallback callbackData)
    {
        // The record is copied into a managed array of dataSize bytes. When data is IntPtr.Zero
        // the array keeps its zero bytes, so the handlers parse zeros instead of receiving null.
        byte[] buffer = new byte[dataSize];
        if (data != IntPtr.Zero)
        {
            Marshal.Copy(data, buffer, 0, dataSize);
        }
        // GDI passthrough runs first, on the raw pointer, for every record type, including types
        // the switch below also handles.
        this.HandleGdiRecord(recordType, flags, dataSize, data, callbackData);
        // Any exception from a parser or a drawing call, such as a short buffer, a bad cast or an
        // overflow, is caught and ignored. Only the failing record is lost.
        try
        {
            switch (recordType)
            {
                // EmfHeader sets up the page mapping and then starts playback. Both end-of-file
                // record types stop playback.
                case EmfPlusRecordType.EmfHeader:
                    this.ProcessEmfHeader(buffer);
                    break;
                case EmfPlusRecordType.EmfEof:
                case EmfPlusRecordType.EndOfFile:
                    this.EndPlayback();
                    break;
                case EmfPlusRecordType.Header:
                    this.ProcessHeader(buffer, flags);
                    break;
                // Object records only fill the object table. Nothing is drawn until a later record
                // refers to the object by id.
                case EmfPlusRecordType.Object:
                    this.ProcessObject(buffer, flags);
                    break;
                case EmfPlusRecordType.Clear:
                    this.Clear(buffer);
                    break;
                case EmfPlusRecordType.FillRects:
                    this.FillRects(buffer, flags);
                    break;
                case EmfPlusRecordType.DrawRects:
                    this.DrawRects(buffer, flags);
                    break;
                case EmfPlusRecordType.FillPolygon:
                    this.FillPolygon(buffer, flags);
                    break;
                case EmfPlusRecordType.DrawLines:
                    this.DrawLines(buffer, flags);
                    break;
                case EmfPlusRecordType.FillEllipse:
                    this.FillEllipse(buffer, flags);
                    break;
                case EmfPlusRecordType.DrawEllipse:
                    this.DrawEllipse(buffer, flags);
                    break;
                case EmfPlusRecordType.FillPie:
                    this.FillPie(buffer, flags);
                    break;
                case EmfPlusRecordType.DrawPie:
                    this.DrawPie(buffer, flags);
                    break;
                case EmfPlusRecordType.DrawArc:
                    this.DrawArc(buffer, flags);
                    break;
                case EmfPlusRecordType.FillRegion:
                    this.FillRegion(buffer, flags);
                    break;
                case EmfPlusRecordType.FillPath:
                    this.FillPath(buffer, flags);
                    break;
                case EmfPlusRecordType.DrawPath:
                    this.DrawPath(buffer, flags);
                    break;
                case EmfPlusRecordType.FillClosedCurve:
                    this.FillClosedCurve(buffer, flags);
                    break;
                case EmfPlusRecordType.DrawClosedCurve:
                    this.DrawClosedCurve(buffer, flags);
                    break;
                case EmfPlusRecordType.DrawCurve:
                    this.DrawCurve(buffer, flags);
                    break;
                case EmfPlusRecordType.DrawBeziers:
                    this.DrawBeziers(buffer, flags);
                    break;
                case EmfPlusRecordType.DrawImage:
                    this.DrawImage(buffer, flags);
                    break;
                case EmfPlusRecordType.DrawImagePoints:
                    this.DrawImagePoints(buffer, flags);
                    break;
                case EmfPlusRecordType.DrawString:
                    this.DrawString(buffer, flags);
                    break;
                case EmfPlusRecordType.SetRenderingOrigin:
                    this.SetRenderingOrigin(buffer);
                    break;
                case EmfPlusRecordType.SetAntiAliasMode:
                    this.SetAntiAliasMode(buffer, flags);
                    break;
                case EmfPlusRecordType.SetTextRenderingHint:
                    this.SetTextRenderingHint(flags);
                    break;
                case EmfPlusRecordType.SetTextContrast:
                    this.SetTextContrast(flags);
                    break;
                case EmfPlusRecordType.SetInterpolationMode:
                    this.SetInterpolationMode(buffer, flags);
                    break;
                case EmfPlusRecordType.SetPixelOffsetMode:
                    this.SetPixelOffsetMode(buffer, flags);
                    break;
                case EmfPlusRecordType.SetCompositingMode:
                    this.SetCompositingMode(buffer, flags);
                    break;
                case EmfPlusRecordType.SetCompositingQuality:
                    this.SetCompositingQuality(buffer, flags);
                    break;
                case EmfPlusRecordType.Save:
                    this.Save(buffer);
                    break;
                case EmfPlusRecordType.Restore:
                    this.Restore(buffer);
                    break;
                case EmfPlusRecordType.BeginContainer:
                    this.BeginContainer(buffer, flags);
                    break;
                case EmfPlusRecordType.BeginContainerNoParams:
                    this.BeginContainerNoParams(buffer);
                    break;
                case EmfPlusRecordType.EndContainer:
                    this.EndContainer(buffer);
                    break;
                case EmfPlusRecordType.SetWorldTransform:
                    this.SetWorldTransform(buffer);
                    break;
                case EmfPlusRecordType.ResetWorldTransform:
                    this.ResetWorldTransform(buffer);
                    break;
                case EmfPlusRecordType.MultiplyWorldTransform:
                    this.MultiplyWorldTransform(buffer, flags);
                    break;
                case EmfPlusRecordType.TranslateWorldTransform:
                    this.TranslateWorldTransform(buffer, flags);
                    break;
                case EmfPlusRecordType.ScaleWorldTransform:
                    this.ScaleWorldTransform(buffer, flags);
                    break;
                case EmfPlusRecordType.RotateWorldTransform:
                    this.RotateWorldTransform(buffer, flags);
                    break;
                // The page transform is applied only while pgn().wwj() returns false.
                // pgn().wvx(true) is called before the record is parsed.
                case EmfPlusRecordType.SetPageTransform:
                    if (!this.pgn().wwj())
                    {
                        this.pgn().wvx(true);
                        this.SetPageTransform(buffer, flags);
                    }
                    break;
                case EmfPlusRecordType.ResetClip:
                    this.ResetClip(buffer);
                    break;
                case EmfPlusRecordType.SetClipRect:
                    this.SetClipRect(buffer, flags);
                    break;
                case EmfPlusRecordType.SetClipPath:
                    this.SetClipPath(buffer, flags);
                    break;
                case EmfPlusRecordType.SetClipRegion:
                    this.SetClipRegion(buffer, flags);
                    break;
                case EmfPlusRecordType.OffsetClip:
                    this.OffsetClip(buffer);
                    break;
                case EmfPlusRecordType.DrawDriverString:
                    this.DrawDriverString(buffer, flags);
                    break;
                // Record types not listed here, including the plain GDI ones, go to the overload
                // of __n6b51d431df5d7f141cbececc that takes the raw record.
                default:
                    this.__n6b51d431df5d7f141cbececc(recordType, flags, dataSize, data, callbackData);
                    break;
            }
        }
        catch
        {
        }
        return true;
    }

    /// <summary>
    /// Reads nothing from the record. The unit from pgu() is forwarded unless it is Display, and
    /// the scale from pgs() is forwarded unless it is exactly 1.
    /// </summary>
    private void ProcessHeader(byte[] data, int flags)
    {
        if (this.pgu() != GraphicsUnit.Display)
        {
            this.pgn().wvx(this.pgu());
        }
        if (this.pgs() != 1f)
        {
            this.pgn().wvt(this.pgs());
        }
    }

    /// <summary>
    /// Reads the header's first integer rectangle as the bounds, then skips a second rectangle and
    /// ten integers. From the bounds and the target page size it derives a translation and a scale
    /// per axis, and ends by calling BeginPlayback.
    /// </summary>
    private void ProcessEmfHeader(byte[] data)
    {
        if (data == null)
        {
            throw new ArgumentNullException("parameters");
        }
        // Every field here is an int, so each step advances by pgc.
        int intSize = MetafileRendererBase.pgc;
        int offset = 0;
        Rectangle bounds = this.ReadRectangle(data, ref offset);
        this.ReadRectangle(data, ref offset);
        // The ten values are read only to move the offset past them; none is kept.
        for (int i = 0; i < 10; i++)
        {
            BitConverter.ToInt32(data, offset);
            offset += intSize;
        }
        PointF origin = bounds.Location;
        // A non-zero origin adds one to the width and the height and moves the bounds to (0,0);
        // the original origin is kept for the offset below. Example: bounds (10,20,100,50) become
        // (0,0,101,51) with origin (10,20).
        if (origin != PointF.Empty)
        {
            bounds.Width += 1;
            bounds.Height += 1;
            bounds.Location = Point.Empty;
        }
        SizeF pageSize;
        // With pgn().wwk() set, the page takes the bounds' own size, so a scale comes out as 1
        // unless the origin adjustments below change it. Otherwise the page size comes from
        // pgn().wwb().
        if (this.pgn().wwk())
        {
            pageSize = bounds.Size;
        }
        else
        {
            pageSize = this.pgn().wwb().Size;
        }
        // An axis scale is the page extent divided by the bounds extent, or exactly 1 when the two
        // are equal. Example: a 202 by 102 page with 101 by 51 bounds gives 2 on both axes. scaleY
        // also adds origin.Y into its equality test.
        float scaleX = (pageSize.Width == bounds.Width) ? 1f : pageSize.Width / bounds.Width;
        float scaleY = (pageSize.Height + origin.Y == bounds.Height) ? 1f : pageSize.Height / bounds.Height;
        PointF location = PointF.Empty;
        // A negative origin coordinate recomputes that axis's scale from the page extent reduced
        // by that coordinate.
        if (origin != PointF.Empty)
        {
            if (origin.X < 0f)
            {
                scaleX = (pageSize.Width + origin.X == bounds.Width) ? 1f : (pageSize.Width + origin.X) / bounds.Width;
            }
            if (origin.Y < 0f)
            {
                scaleY = (pageSize.Width + origin.Y == bounds.Height) ? 1f : (pageSize.Height + origin.Y) / bounds.Height;
            }
            // The location is the negated origin plus 2 on each axis. Example: origin (10,20)
            // gives location (-8,-18); a zero origin leaves the location empty.
            location = new PointF(-origin.X + 2f, -origin.Y + 2f);
        }
        // The translation and scales reach pgn() only when neither origin coordinate is negative.
        // A negative origin computes the scales but makes no call.
        if (origin.X >= 0f && origin.Y >= 0f)
        {
            this.pgn().wvt(location, new SizeF(scaleX, scaleY));
        }
        this.BeginPlayback();
    }

    /// <summary>
    /// Called only at the end of ProcessEmfHeader; EndPlayback is its counterpart for the EmfEof
    /// and EndOfFile records.
    /// </summary>
    private void BeginPlayback()
    {
        this.pgn().wwx();
    }

    private void EndPlayback()
    {
        this.pgn().wwy();
    }

    /// <summary>
    /// Opens a container and stores it under the id that follows two rectangles, so that
    /// EndContainer can find it. Nothing happens while pgn().wwk() is set; EndContainer tests the
    /// same flag, which keeps the two in step.
    /// </summary>
    private void BeginContainer(byte[] data, int flags)
    {
        if (this.pgn().wwk())
        {
            return;
        }
        if (data == null)
        {
            throw new ArgumentNullException("parameters");
        }
        int offset = 0;
        int floatSize = MetafileRendererBase.pge;
        // Both rectangles are always read as pge-sized values; the coordinate-size bit in flags
        // plays no part here.
        RectangleF destRect = this.ReadRectangleF(data, ref offset, floatSize);
        RectangleF srcRect = this.ReadRectangleF(data, ref offset, floatSize);
        // The whole flags value is cast to the GraphicsUnit of the source rectangle.
        GraphicsUnit unit = (GraphicsUnit)flags;
        GraphicsContainer graphicsContainer = this.pgn().wvt(destRect, srcRect, unit);
        // PeekInt32 leaves the offset unchanged; nothing in this record is read after the id.
        int stackIndex = this.PeekInt32(data, ref offset);
        this.Objects.__nd4735e3a265e16eee03f5971(stackIndex, (object)graphicsContainer);
    }

    /// <summary>
    /// Opens a container with no parameters and stores it under the record's first int, the slot
    /// that EndContainer later reads. Unlike BeginContainer, this method does not test pgn().wwk().
    /// </summary>
    private void BeginContainerNoParams(byte[] data)
    {
        if (data == null)
        {
            throw new ArgumentNullException("parameters");
        }
        GraphicsContainer graphicsContainer = this.pgn().wws();
        int offset = 0;
        int stackIndex = this.PeekInt32(data, ref offset);
        this.Objects.__nd4735e3a265e16eee03f5971(stackIndex, (object)graphicsContainer);
    }

    /// <summary>
    /// Reads the single BGRA colour at the start of the record and passes it to pgn().wvt.
    /// </summary>
    private void Clear(byte[] data)
    {
        if (data == null)
        {
            throw new ArgumentNullException("parameter");
        }
        int offset = 0;
        Color color = this.ReadColor(data, ref offset);
        this.pgn().wvt(color);
    }

    /// <summary>
    /// The pen id is the low byte of flags. A missing object, or one that is not a Pen, means
    /// nothing is drawn. The angles are always pge-sized, while the rectangle uses the coordinate
    /// size that flags select.
    /// </summary>
    private void DrawArc(byte[] data, int flags)
    {
        if (data == null)
        {
            throw new ArgumentNullException("parameter");
        }
        Pen pen = this.Objects.uyj(this.GetObjectId(flags)) as Pen;
        if (pen == null)
        {
            return;
        }
        int floatSize = MetafileRendererBase.pge;
        int offset = 0;
        float startAngle = this.__n4a44dc15364204a80fe80e90(data, offset, floatSize);
        offset += floatSize;
        float sweepAngle = this.__n4a44dc15364204a80fe80e90(data, offset, floatSize);
        offset += floatSize;
        int coordinateSize = this.GetCoordinateSize(flags);
        RectangleF rect = this.ReadRectangleF(data, ref offset, coordinateSize);
        this.pgn().wvx(pen, rect, startAngle, sweepAngle);
    }

    /// <summary>
    /// Reads a point count and then that many points, and passes them with the pen to pgn().wvz. A
    /// missing pen skips the record.
    /// </summary>
    private void DrawBeziers(byte[] data, int flags)
    {
        if (data == null)
        {
            throw new ArgumentNullException("parameter");
        }
        Pen pen = this.Objects.uyj(this.GetObjectId(flags)) as Pen;
        if (pen == null)
        {
            return;
        }
        int offset = 0;
        int count = BitConverter.ToInt32(data, offset);
        offset += MetafileRendererBase.pgc;
        PointF[] points = this.ReadPoints(data, ref offset, count, this.GetCoordinateSize(flags));
        this.pgn().wvz(pen, points);
    }

    /// <summary>
    /// Layout: tension, point count, points. The fill mode passed on is always Winding. Unlike most
    /// drawing handlers, a missing pen is passed on as null rather than skipping the record.
    /// </summary>
    private void DrawClosedCurve(byte[] data, int flags)
    {
        Pen pen = this.Objects.uyj(this.GetObjectId(flags)) as Pen;
        int offset = 0;
        float tension = this.__n4a44dc15364204a80fe80e90(data, offset, MetafileRendererBase.pgc);
        offset += MetafileRendererBase.pgc;
        int count = BitConverter.ToInt32(data, offset);
        offset += MetafileRendererBase.pgc;
        PointF[] points = this.ReadPoints(data, ref offset, count, this.GetCoordinateSize(flags));
        PdfFillMode fillmode = PdfFillMode.Winding;
        this.pgn().wvt(pen, points, tension, fillmode);
    }

    /// <summary>
    /// Layout: tension, segment offset, one skipped int, point count, points. The segment offset is
    /// read as a float and truncated to an int before being passed with the literal 1 and the
    /// tension.
    /// </summary>
    private void DrawCurve(byte[] data, int flags)
    {
        if (data == null)
        {
            throw new ArgumentNullException("parameter");
        }
        Pen pen = this.Objects.uyj(this.GetObjectId(flags)) as Pen;
        int offset = 0;
        float tension = this.__n4a44dc15364204a80fe80e90(data, offset, MetafileRendererBase.pgc);
        offset += MetafileRendererBase.pgc;
        float segmentOffset = this.__n4a44dc15364204a80fe80e90(data, offset, MetafileRendererBase.pgc);
        offset += MetafileRendererBase.pgc;
        offset += MetafileRendererBase.pgc;
        int count = BitConverter.ToInt32(data, offset);
        offset += MetafileRendererBase.pgc;
        PointF[] points = this.ReadPoints(data, ref offset, count, this.GetCoordinateSize(flags));
        PointF[] pathPoints = null;
        // yyl is set only by ReadPen for a pen with a custom end cap, and every later pen object
        // clears it. It therefore holds the cap of the most recently parsed pen, which need not be
        // the pen used here.
        if (this.yyl != null)
        {
            pathPoints = this.yyl.PathPoints;
        }
        this.pgn().wvt(pen, points, pathPoints, (int)segmentOffset, 1, tension);
    }

    /// <summary>
    /// Reads one rectangle in the coordinate size that flags select and passes it with the pen to
    /// pgn().wvt. Without a pen nothing is drawn.
    /// </summary>
    private void DrawEllipse(byte[] data, int flags)
    {
        if (data == null)
        {
            throw new ArgumentNullException("parameter");
        }
        Pen pen = this.Objects.uyj(this.GetObjectId(flags)) as Pen;
        if (pen == null)
        {
            return;
        }
        int offset = 0;
        RectangleF rect = this.ReadRectangleF(data, ref offset, this.GetCoordinateSize(flags));
        this.pgn().wvt(pen, rect);
    }

    /// <summary>
    /// Layout: image-attributes id, source unit, source rectangle as pge-sized values, destination
    /// rectangle in the coordinate size that flags select. The image comes from the flags id, and
    /// without one nothing is drawn.
    /// </summary>
    private void DrawImage(byte[] data, int flags)
    {
        if (data == null)
        {
            throw new ArgumentNullException("parameter");
        }
        Image image = this.Objects.uyj(this.GetObjectId(flags)) as Image;
        if (image == null)
        {
            return;
        }
        int offset = 0;
        int intSize = MetafileRendererBase.pgc;
        int attributesId = BitConverter.ToInt32(data, offset);
        if (attributesId >= 0)
        {
            this.Objects.uyj(attributesId);
        }
        offset += intSize;
        GraphicsUnit unit = (GraphicsUnit)BitConverter.ToInt32(data, offset);
        offset += intSize;
        RectangleF srcRect = this.ReadRectangleF(data, ref offset, MetafileRendererBase.pge);
        RectangleF destRect = this.ReadRectangleF(data, ref offset, this.GetCoordinateSize(flags));
        // A bitmap that is not already PNG is encoded to PNG; the decoded copy is drawn and then
        // disposed together with its stream. Any other image, or a bitmap whose encoding failed,
        // is drawn as stored.
        MemoryStream mstream = this.ToPngStream(image);
        if (mstream != null)
        {
            Image converted = Image.FromStream(mstream);
            this.pgn().wvt(converted, destRect, srcRect, unit);
            converted.Dispose();
            mstream.Dispose();
            return;
        }
        this.pgn().wvt(image, destRect, srcRect, unit);
    }

    /// <summary>
    /// Works like DrawImage, except that the destination is a counted list of points. The
    /// attributes object is passed on when its id is non-negative and it is an ImageAttributes.
    /// </summary>
    private void DrawImagePoints(byte[] data, int flags)
    {
        if (data == null)
        {
            throw new ArgumentNullException("parameter");
        }
        Image image = this.Objects.uyj(this.GetObjectId(flags)) as Image;
        if (image == null)
        {
            return;
        }
        int offset = 0;
        int size = MetafileRendererBase.pgc;
        int attributesId = BitConverter.ToInt32(data, offset);
        offset += size;
        ImageAttributes imageAttributes;
        if (attributesId >= 0)
        {
            // A non-negative id that resolves to some other type becomes null through the as cast.
            imageAttributes = (this.Objects.uyj(attributesId) as ImageAttributes);
        }
        else
        {
            imageAttributes = null;
        }
        GraphicsUnit unit = (GraphicsUnit)BitConverter.ToInt32(data, offset);
        offset += size;
        // From here size holds pge. It is used for the source rectangle and also to step past the
        // point count.
        size = MetafileRendererBase.pge;
        RectangleF rect = this.ReadRectangleF(data, ref offset, size);
        int count = BitConverter.ToInt32(data, offset);
        offset += size;
        PointF[] destPoints = this.ReadPoints(data, ref offset, count, this.GetCoordinateSize(flags));
        MemoryStream mstream = this.ToPngStream(image);
        if (mstream != null)
        {
            Image converted = Image.FromStream(mstream);
            this.pgn().wvt(converted, destPoints, rect, unit, imageAttributes);
            converted.Dispose();
            mstream.Dispose();
            return;
        }
        this.pgn().wvt(image, destPoints, rect, unit, imageAttributes);
    }

    /// <summary>
    /// Point count, then points. A missing pen skips the record.
    /// </summary>
    private void DrawLines(byte[] data, int flags)
    {
        if (data == null)
        {
            throw new ArgumentNullException("parameter");
        }
        Pen pen = this.Objects.uyj(this.GetObjectId(flags)) as Pen;
        if (pen == null)
        {
            return;
        }
        int offset = 0;
        int count = BitConverter.ToInt32(data, offset);
        offset += MetafileRendererBase.pgc;
        PointF[] points = this.ReadPoints(data, ref offset, count, this.GetCoordinateSize(flags));
        this.pgn().wvt(pen, points);
    }

    /// <summary>
    /// The pen id is the first int of the data and the path id is in flags. Both must resolve to
    /// the right types or nothing is drawn.
    /// </summary>
    private void DrawPath(byte[] data, int flags)
    {
        if (data == null)
        {
            throw new ArgumentNullException("parameter");
        }
        int penId = BitConverter.ToInt32(data, 0);
        Pen pen = this.Objects.uyj(penId) as Pen;
        GraphicsPath graphicsPath = this.Objects.uyj(this.GetObjectId(flags)) as GraphicsPath;
        if (pen != null && graphicsPath != null)
        {
            this.pgn().wvt(pen, graphicsPath);
        }
    }

    /// <summary>
    /// Same layout as DrawArc, passed to the pgn().wvt overload that takes a pen, a rectangle and
    /// two angles.
    /// </summary>
    private void DrawPie(byte[] data, int flags)
    {
        if (data == null)
        {
            throw new ArgumentNullException("parameter");
        }
        Pen pen = this.Objects.uyj(this.GetObjectId(flags)) as Pen;
        if (pen == null)
        {
            return;
        }
        int offset = 0;
        int floatSize = MetafileRendererBase.pge;
        float startAngle = this.__n4a44dc15364204a80fe80e90(data, offset, floatSize);
        offset += floatSize;
        float sweepAngle = this.__n4a44dc15364204a80fe80e90(data, offset, floatSize);
        offset += floatSize;
        RectangleF rect = this.ReadRectangleF(data, ref offset, this.GetCoordinateSize(flags));
        this.pgn().wvt(pen, rect, startAngle, sweepAngle);
    }

    /// <summary>
    /// Reads count rectangles in the coordinate size that flags select. A negative count makes the
    /// array allocation throw, and PlayRecord absorbs the exception.
    /// </summary>
    private void DrawRects(byte[] data, int flags)
    {
        if (data == null)
        {
            throw new ArgumentNullException("parameter");
        }
        Pen pen = this.Objects.uyj(this.GetObjectId(flags)) as Pen;
        if (pen == null)
        {
            return;
        }
        int offset = 0;
        int count = BitConverter.ToInt32(data, offset);
        offset += MetafileRendererBase.pgc;
        int coordinateSize = this.GetCoordinateSize(flags);
        RectangleF[] rects = new RectangleF[count];
        for (int i = 0; i < count; i++)
        {
            rects[i] = this.ReadRectangleF(data, ref offset, coordinateSize);
        }
        this.pgn().wvt(pen, rects);
    }

    /// <summary>
    /// Draws a string record. The font comes from the flags id and the brush is either inline or
    /// given by id; then come a string-format id, a character count, a layout rectangle and the
    /// UTF-16 text. The font may be replaced by a cached private font or by a generic symbol font,
    /// with the rectangle shifted to keep the baseline. The text is then filled as a path, drawn
    /// with its format, or drawn plainly.
    /// </summary>
    private void DrawString(byte[] data, int flags)
    {
        if (data == null)
        {
            throw new ArgumentNullException("parameter");
        }
        int offset = 0;
        int floatSize = MetafileRendererBase.pge;
        bool isDevanagari = false;
        // Objects.uyh returns the Font stored under the id held in flags.
        Font font = this.Objects.uyh(this.GetObjectId(flags));
        bool ownsBrush;
        Brush brush = this.ReadBrush(data, ref offset, flags, out ownsBrush);
        // pgn().wvz is reset to false for each string. It is set to true only where a cached
        // private font replaces the font below.
        this.pgn().wvz(false);
        int formatId = BitConverter.ToInt32(data, offset);
        offset += MetafileRendererBase.pgc;
        StringFormat stringFormat;
        // A negative format id means no StringFormat, which later sends the text to the plain-text
        // branch.
        if (formatId >= 0)
        {
            stringFormat = this.Objects.uyj(formatId) as StringFormat;
        }
        else
        {
            stringFormat = null;
        }
        int length = BitConverter.ToInt32(data, offset);
        offset += MetafileRendererBase.pgc;
        RectangleF rect = this.ReadRectangleF(data, ref offset, floatSize);
        // length counts UTF-16 characters, so twice that many bytes are decoded. Example: a length
        // of 3 reads 6 bytes.
        char[] chars = Encoding.Unicode.GetChars(data, offset, length * 2);
        string text = new string(chars);
        // Font substitution in this block runs only when PdfString.__ne7f6c011776e8db7cd330b54
        // returns true for the text and the PdfTrueTypeFont built from the font reports
        // GetLineInFont as false.
        if (PdfString.__ne7f6c011776e8db7cd330b54(text))
        {
            PdfFontBase pdfFont = new PdfTrueTypeFont(font);
            if (!pdfFont.GetLineInFont(text))
            {
                // With a right-to-left format the font always falls back to a symbol font of the
                // same size and style. AdjustBaseline then moves the rectangle by the metric
                // difference between the two fonts.
                if (stringFormat != null && (stringFormat.FormatFlags & StringFormatFlags.DirectionRightToLeft) != 0)
                {
                    Font original = font.Clone() as Font;
                    font = new Font("symbol", font.Size, font.Style);
                    this.AdjustBaseline(original, font, ref rect);
                    original.Dispose();
                }
                else if (font.Name.ToLower().Equals("symbol"))
                {
                    string fontName = font.OriginalFontName.ToLowerInvariant();
                    string styledName = fontName + this.pgn().wvx(font.Style);
                    if (this.pgn().wwn().Count > 0 && this.pgn().wwn().ContainsKey(styledName))
                    {
                        FontCacheEntry entry = this.pgn().wwn()[styledName];
                        PrivateFontCollection privateFontCollection = entry.ajfj();
                        font = new Font(privateFontCollection.Families[0], font.Size, font.Style);
                        this.pgn().wvz(true);
                    }
                    else if (this.pgn().wwn().Count > 0 && this.pgn().wwn().ContainsKey(fontName))
                    {
                        FontCacheEntry entry = this.pgn().wwn()[fontName];
                        PrivateFontCollection privateFontCollection = entry.ajfj();
                        font = new Font(privateFontCollection.Families[0], font.Size, font.Style);
                        this.pgn().wvz(true);
                    }
                    else
                    {
                        Font original = font.Clone() as Font;
                        font = new Font("symbol", font.Size, font.Style);
                        this.AdjustBaseline(original, font, ref rect);
                        original.Dispose();
                    }
                }
            }
            // Devanagari detection happens only inside this block, so text that fails the
            // PdfString test is never drawn as a path.
            isDevanagari = this.ContainsDevanagari(text);
        }
        // The same cache lookup runs again for every string whose current font is named symbol,
        // including a font substituted just above.
        if (font.Name.ToLower().Equals("symbol"))
        {
            string fontName = font.OriginalFontName.ToLowerInvariant();
            string styledName = fontName + this.pgn().wvx(font.Style);
            if (this.pgn().wwn().Count > 0 && this.pgn().wwn().ContainsKey(styledName))
            {
                FontCacheEntry entry = this.pgn().wwn()[styledName];
                PrivateFontCollection privateFontCollection = entry.ajfj();
                font = new Font(privateFontCollection.Families[0], font.Size, font.Style);
                this.pgn().wvz(true);
            }
            else if (this.pgn().wwn().Count > 0 && this.pgn().wwn().ContainsKey(fontName))
            {
                FontCacheEntry entry = this.pgn().wwn()[fontName];
                PrivateFontCollection privateFontCollection = entry.ajfj();
                font = new Font(privateFontCollection.Families[0], font.Size, font.Style);
                this.pgn().wvz(true);
            }
            else
            {
                // The using block disposes only the clone that is kept for measuring; the new
                // symbol font lives on after it.
                using (Font original = font.Clone() as Font)
                {
                    font = new Font("symbol", font.Size, font.Style);
                    this.AdjustBaseline(original, font, ref rect);
                    SizeF originalSize = this.MeasureText(text, original, null);
                    SizeF newSize = this.MeasureText(text, font, null);
                    // A bold fallback font that measures more than 0.75 points wider than the
                    // original is shrunk by 0.01 points per step until the gap is under 0.75.
                    // Example: widths of 40.0 and 41.2 start the loop, which measures again after
                    // each 0.01 reduction.
                    if ((font.Style & FontStyle.Bold) == FontStyle.Bold && newSize.Width - originalSize.Width > 0.75)
                    {
                        float size = font.Size;
                        while (newSize.Width - originalSize.Width >= 0.75)
                        {
                            size -= 0.01f;
                            font = new Font(font.Name, size, font.Style);
                            newSize = this.MeasureText(text, font, null);
                        }
                    }
                }
            }
        }
        // Devanagari text is turned into an outline path with the font's family, style and size,
        // and the path is filled with the brush instead of being drawn as text.
        if (isDevanagari)
        {
            GraphicsPath graphicsPath = new GraphicsPath();
            graphicsPath.AddString(text, font.FontFamily, (int)font.Style, font.Size, rect, stringFormat);
            this.pgn().wvt(brush, graphicsPath);
            graphicsPath.Dispose();
        }
        else if (stringFormat != null && font != null && this.IsValidRectangle(rect))
        {
            this.pgn().wvt(text, font, brush, rect, stringFormat);
        }
        else if (font != null && this.IsValidRectangle(rect))
        {
            // With a zero-size rectangle and a symbol font, the font grows by 0.5 points while the
            // GDI+ height less its leading exceeds the PdfTrueTypeFont height. Example: a GDI+
            // height of 20 with font.Height 18 gives a leading of 2, so the font grows while 18 is
            // above the PDF height. The GDI+ side is measured only once.
            if (rect.Width == 0f && rect.Height == 0f && font.Name.ToLower().Equals("symbol"))
            {
                Bitmap bitmap = new Bitmap(1, 1);
                try
                {
                    using (System.Drawing.Graphics graphics = System.Drawing.Graphics.FromImage(bitmap))
                    {
                        SizeF gdiSize = graphics.MeasureString(text, font);
                        SizeF sizeF = new PdfTrueTypeFont(font).MeasureString(text);
                        float leading = gdiSize.Height - font.Height;
                        while (gdiSize.Height - leading > sizeF.Height)
                        {
                            float newSize = font.Size + 0.5f;
                            font = new Font(font.Name, newSize, font.Style);
                            sizeF = new PdfTrueTypeFont(font).MeasureString(text);
                        }
                    }
                }
                finally
                {
                    bitmap.Dispose();
                }
            }
            this.pgn().wvt(text, font, brush, rect);
        }
        // Only an inline-colour brush created by ReadBrush is disposed. Brushes from the object
        // table stay with the table.
        if (ownsBrush)
        {
            brush.Dispose();
            brush = null;
        }
    }

    /// <summary>
    /// Measures text in points at 96 DPI with MeasureCharacterRanges, using one range over the
    /// whole string inside a layout rectangle of int.MaxValue by int.MaxValue. Null or empty text
    /// gives SizeF.Empty. A format passed in has its measurable ranges overwritten; a null format
    /// is replaced by one from CreateMeasureFormat, which is disposed afterwards.
    /// </summary>
    internal SizeF MeasureText(string text, Font font, StringFormat format)
    {
        if (text == null || text.Length == 0)
        {
            return SizeF.Empty;
        }
        bool ownsFormat = false;
        CharacterRange[] ranges = new CharacterRange[]
        {
            new CharacterRange(0, text.Length)
        };
        RectangleF bounds = default(RectangleF);
        if (format == null)
        {
            ownsFormat = true;
            format = this.CreateMeasureFormat();
        }
        format.SetMeasurableCharacterRanges(ranges);
        Bitmap bitmap = new Bitmap(1, 1);
        try
        {
            bitmap.SetResolution(96f, 96f);
            using (System.Drawing.Graphics graphics = System.Drawing.Graphics.FromImage(bitmap))
            {
                graphics.PageUnit = GraphicsUnit.Point;
                Region[] array = graphics.MeasureCharacterRanges(text, font, new RectangleF(0f, 0f, int.MaxValue, int.MaxValue), format);
                bounds = array[0].GetBounds(graphics);
                // The width gains twice the left offset, so that space counts on both sides.
                // Example: X of 1.5 with a width of 30 gives 33.
                bounds.Width += 2f * bounds.X;
                array[0].Dispose();
                array = null;
            }
        }
        finally
        {
            bitmap.Dispose();
        }
        if (ownsFormat)
        {
            format.Dispose();
            format = null;
        }
        return bounds.Size;
    }

    /// <summary>
    /// Starts from GenericTypographic, measures trailing spaces and turns clipping off, so trailing
    /// blanks widen the measured result.
    /// </summary>
    private StringFormat CreateMeasureFormat()
    {
        StringFormat stringFormat = new StringFormat(StringFormat.GenericTypographic);
        stringFormat.FormatFlags |= StringFormatFlags.MeasureTrailingSpaces;
        stringFormat.FormatFlags |= StringFormatFlags.NoClip;
        stringFormat.Trimming = StringTrimming.Word;
        return stringFormat;
    }

    /// <summary>
    /// Adds to rect.Y the original font's Height times Metrics.wxr over Metrics.wya, minus the same
    /// product for the new font. Example: 12 × 0.8 − 10 × 0.9 moves the rectangle by 0.6.
    /// </summary>
    private void AdjustBaseline(Font originalFont, Font newFont, ref RectangleF rect)
    {
        PdfFontBase pdfFontBase = new PdfTrueTypeFont(originalFont);
        PdfFontBase pdfFontBase2 = new PdfTrueTypeFont(newFont);
        rect.Y += pdfFontBase.Height * (pdfFontBase.Metrics.wxr / pdfFontBase.Metrics.wya) - pdfFontBase2.Height * (pdfFontBase2.Metrics.wxr / pdfFontBase2.Metrics.wya);
        pdfFontBase = null;
        pdfFontBase2 = null;
    }

    /// <summary>
    /// After the brush come two skipped ints, the glyph count, the UTF-16 text and one position per
    /// character. Each character is drawn alone.
    /// </summary>
    private void DrawDriverString(byte[] data, int flags)
    {
        Font font = this.Objects.uyh(this.GetObjectId(flags));
        int offset = 0;
        int floatSize = MetafileRendererBase.pge;
        bool ownsBrush;
        Brush brush = this.ReadBrush(data, ref offset, flags, out ownsBrush);
        offset += MetafileRendererBase.pgc;
        offset += MetafileRendererBase.pgc;
        int length = BitConverter.ToInt32(data, offset);
        offset += MetafileRendererBase.pgc;
        char[] array = Encoding.Unicode.GetChars(data, offset, length * 2);
        offset += length * 2;
        foreach (char c in array)
        {
            PointF position = this.ReadPoint(data, ref offset, floatSize);
            // Each character gets a zero-size rectangle whose top is the point's Y minus the font
            // size in points. Example: position (50,100) with a 12-point font gives (50,88).
            RectangleF layoutRectangle = new RectangleF(position.X, position.Y - font.SizeInPoints, 0f, 0f);
            this.pgn().wvt(c.ToString(), font, brush, layoutRectangle);
        }
        if (ownsBrush)
        {
            brush.Dispose();
            brush = null;
        }
    }

    /// <summary>
    /// Looks up the container that BeginContainer or BeginContainerNoParams stored under the
    /// record's first int and passes it to pgn().wvt. A missing or mistyped entry is passed on as
    /// null. Nothing happens while pgn().wwk() is set.
    /// </summary>
    private void EndContainer(byte[] data)
    {
        if (this.pgn().wwk())
        {
            return;
        }
        if (data == null)
        {
            throw new ArgumentNullException("parameters");
        }
        int id = BitConverter.ToInt32(data, 0);
        GraphicsContainer graphicsContainer = this.Objects.uyk(id) as GraphicsContainer;
        this.pgn().wvt(graphicsContainer);
    }

    /// <summary>
    /// Layout: brush, tension, point count, points. The fill mode comes from the flags bit that
    /// GetFillMode tests.
    /// </summary>
    private void FillClosedCurve(byte[] data, int flags)
    {
        FillMode fillMode = this.GetFillMode(flags);
        int offset = 0;
        Brush brush = this.ReadBrush(data, ref offset, flags);
        float tension = this.__n4a44dc15364204a80fe80e90(data, offset, MetafileRendererBase.pge);
        offset += MetafileRendererBase.pge;
        int count = BitConverter.ToInt32(data, offset);
        offset += MetafileRendererBase.pgc;
        PointF[] points = this.ReadPoints(data, ref offset, count, this.GetCoordinateSize(flags));
        this.pgn().wvt(brush, points, fillMode, tension);
    }

    /// <summary>
    /// Brush first, then one rectangle in the coordinate size that flags select.
    /// </summary>
    private void FillEllipse(byte[] data, int flags)
    {
        if (data == null)
        {
            throw new ArgumentNullException("parameter");
        }
        int offset = 0;
        Brush brush = this.ReadBrush(data, ref offset, flags);
        RectangleF rect = this.ReadRectangleF(data, ref offset, this.GetCoordinateSize(flags));
        this.pgn().wvt(brush, rect);
    }

    /// <summary>
    /// The brush is read before the path is checked, so an inline-colour brush is created even when
    /// the path id does not resolve.
    /// </summary>
    private void FillPath(byte[] data, int flags)
    {
        if (data == null)
        {
            throw new ArgumentNullException("parameter");
        }
        GraphicsPath graphicsPath = this.Objects.uyj(this.GetObjectId(flags)) as GraphicsPath;
        int offset = 0;
        Brush brush = this.ReadBrush(data, ref offset, flags);
        if (graphicsPath != null)
        {
            this.pgn().wvt(brush, graphicsPath);
        }
    }

    /// <summary>
    /// Layout: brush, start and sweep angles as pge-sized values, then the rectangle, which is
    /// passed as separate components.
    /// </summary>
    private void FillPie(byte[] data, int flags)
    {
        if (data == null)
        {
            throw new ArgumentNullException("parameter");
        }
        int offset = 0;
        Brush brush = this.ReadBrush(data, ref offset, flags);
        int floatSize = MetafileRendererBase.pge;
        float startAngle = this.__n4a44dc15364204a80fe80e90(data, offset, floatSize);
        offset += floatSize;
        float sweepAngle = this.__n4a44dc15364204a80fe80e90(data, offset, floatSize);
        offset += floatSize;
        RectangleF rect = this.ReadRectangleF(data, ref offset, this.GetCoordinateSize(flags));
        this.pgn().wvt(brush, rect.X, rect.Y, rect.Width, rect.Height, startAngle, sweepAngle);
    }

    /// <summary>
    /// Brush, point count, then points in the coordinate size that flags select.
    /// </summary>
    private void FillPolygon(byte[] data, int flags)
    {
        if (data == null)
        {
            throw new ArgumentNullException("parameter");
        }
        int offset = 0;
        Brush brush = this.ReadBrush(data, ref offset, flags);
        int count = BitConverter.ToInt32(data, offset);
        offset += MetafileRendererBase.pgc;
        PointF[] points = this.ReadPoints(data, ref offset, count, this.GetCoordinateSize(flags));
        this.pgn().wvt(brush, points);
    }

    private void FillRects(byte[] data, int flags)
    {
        if (data == null)
        {
            throw new ArgumentNullException("parameter");
        }
        int offset = 0;
        Brush brush = this.ReadBrush(data, ref offset, flags);
        int count = BitConverter.ToInt32(data, offset);
        offset += MetafileRendererBase.pgc;
        int coordinateSize = this.GetCoordinateSize(flags);
        RectangleF[] array = new RectangleF[count];
        for (int i = 0; i < count; i++)
        {
            array[i] = this.ReadRectangleF(data, ref offset, coordinateSize);
        }
        // While yym is true, a FillRects whose brush is not a SolidBrush, or is solid with R, G or
        // B equal to 255, is dropped and clears yym. A solid brush with all three channels below
        // 255 is drawn and leaves yym set. Example: if the first such fill is opaque white it is
        // skipped, and every FillRects after it is drawn.
        if (this.yym)
        {
            System.Drawing.SolidBrush solidBrush = brush as System.Drawing.SolidBrush;
            if (solidBrush == null || solidBrush.Color.R == 255 || solidBrush.Color.G == 255 || solidBrush.Color.B == 255)
            {
                this.yym = false;
                return;
            }
        }
        this.pgn().wvt(brush, array);
    }

    /// <summary>
    /// The brush is read first and the region comes from the flags id; only a resolved region is
    /// filled.
    /// </summary>
    private void FillRegion(byte[] data, int flags)
    {
        if (data == null)
        {
            throw new ArgumentNullException("parameter");
        }
        int offset = 0;
        Brush brush = this.ReadBrush(data, ref offset, flags);
        Region region = this.Objects.uyj(this.GetObjectId(flags)) as Region;
        if (region != null)
        {
            this.pgn().wvt(brush, region);
        }
    }

    /// <summary>
    /// Six pge-sized matrix elements, combined with the current transform in the order that
    /// GetMatrixOrder takes from flags.
    /// </summary>
    private void MultiplyWorldTransform(byte[] data, int flags)
    {
        if (data == null)
        {
            throw new ArgumentNullException("parameter");
        }
        int offset = 0;
        Matrix transform = this.ReadMatrix(data, ref offset, MetafileRendererBase.pge);
        MatrixOrder matrixOrder = this.GetMatrixOrder(flags);
        this.pgn().wvt(transform, matrixOrder);
    }

    /// <summary>
    /// Parses one object record and stores the result in the table under the id in the low byte of
    /// flags.
    /// </summary>
    private void ProcessObject(byte[] data, int flags)
    {
        if (data == null)
        {
            throw new ArgumentNullException("parameter");
        }
        // The object type is flags masked with 0xFF00 and compared without shifting.
        Metafiles.ObjectType objectType = (Metafiles.ObjectType)(flags & 0xFF00);
        int objectId = this.GetObjectId(flags);
        int offset = 0;
        object obj = null;
        switch (objectType)
        {
            case Metafiles.ObjectType.Brush:
                obj = this.ReadBrushObject(data, ref offset);
                break;
            case Metafiles.ObjectType.Pen:
                obj = this.ReadPen(data, ref offset);
                break;
            case Metafiles.ObjectType.Path:
                obj = this.ReadPath(data, ref offset);
                break;
            case Metafiles.ObjectType.Region:
                obj = this.ReadRegion(data, ref offset);
                break;
            case Metafiles.ObjectType.Image:
                obj = this.ReadImage(data, ref offset);
                break;
            case Metafiles.ObjectType.Font:
                obj = this.ReadFont(data, ref offset);
                break;
            case Metafiles.ObjectType.StringFormat:
                obj = this.ReadStringFormat(data, ref offset);
                break;
        }
        // Unknown types and readers that return null leave the table untouched.
        if (obj != null)
        {
            this.Objects.uyi(objectId, obj);
        }
    }

    /// <summary>
    /// Reads dx and dy as pge-sized values and passes them to pgn().wvt.
    /// </summary>
    private void OffsetClip(byte[] data)
    {
        if (data == null)
        {
            throw new ArgumentNullException("parameter");
        }
        int offset = 0;
        int floatSize = MetafileRendererBase.pge;
        float dx = this.__n4a44dc15364204a80fe80e90(data, offset, floatSize);
        offset += floatSize;
        float dy = this.__n4a44dc15364204a80fe80e90(data, offset, floatSize);
        offset += floatSize;
        this.pgn().wvt(dx, dy);
    }

    /// <summary>
    /// The buffer is checked for null but never read.
    /// </summary>
    private void ResetClip(byte[] data)
    {
        if (data == null)
        {
            throw new ArgumentNullException("parameter");
        }
        this.pgn().wwt();
    }

    private void ResetWorldTransform(byte[] data)
    {
        if (data == null)
        {
            throw new ArgumentNullException("parameter");
        }
        this.pgn().wwu();
    }

    /// <summary>
    /// Looks up the state that Save stored under the record's first int. A missing entry is passed
    /// on as null.
    /// </summary>
    private void Restore(byte[] data)
    {
        if (data == null)
        {
            throw new ArgumentNullException("parameter");
        }
        int id = BitConverter.ToInt32(data, 0);
        GraphicsState graphicsState = this.Objects.uyk(id) as GraphicsState;
        this.pgn().wvt(graphicsState);
    }

    /// <summary>
    /// Only the angle is read; the matrix order comes from flags.
    /// </summary>
    private void RotateWorldTransform(byte[] data, int flags)
    {
        if (data == null)
        {
            throw new ArgumentNullException("parameter");
        }
        int offset = 0;
        float angle = this.__n4a44dc15364204a80fe80e90(data, offset, MetafileRendererBase.pge);
        MatrixOrder matrixOrder = this.GetMatrixOrder(flags);
        this.pgn().wvt(angle, matrixOrder);
    }

    /// <summary>
    /// Stores the result of pgn().wwv() under the record's first int, where a later Restore with
    /// the same id looks it up.
    /// </summary>
    private void Save(byte[] data)
    {
        if (data == null)
        {
            throw new ArgumentNullException("parameter");
        }
        int id = BitConverter.ToInt32(data, 0);
        this.Objects.__nd4735e3a265e16eee03f5971(id, (object)this.pgn().wwv());
    }

    /// <summary>
    /// sx and then sy, combined in the order that GetMatrixOrder takes from flags.
    /// </summary>
    private void ScaleWorldTransform(byte[] data, int flags)
    {
        if (data == null)
        {
            throw new ArgumentNullException("parameter");
        }
        int offset = 0;
        int floatSize = MetafileRendererBase.pge;
        float sx = this.__n4a44dc15364204a80fe80e90(data, offset, floatSize);
        offset += floatSize;
        float sy = this.__n4a44dc15364204a80fe80e90(data, offset, floatSize);
        offset += floatSize;
        MatrixOrder matrixOrder = this.GetMatrixOrder(flags);
        this.pgn().wvx(sx, sy, matrixOrder);
    }

    /// <summary>
    /// Checks the buffer for null and applies nothing.
    /// </summary>
    private void SetAntiAliasMode(byte[] data, int flags)
    {
        if (data == null)
        {
            throw new ArgumentNullException("parameter");
        }
    }

    /// <summary>
    /// The combine mode comes from bits 8 to 15 of flags and the path from the low byte. The path
    /// is disposed in the finally block whether or not pgn().wvt throws.
    /// </summary>
    private void SetClipPath(byte[] data, int flags)
    {
        if (data == null)
        {
            throw new ArgumentNullException("parameters");
        }
        CombineMode combineMode = this.GetCombineMode(flags);
        GraphicsPath graphicsPath = this.Objects.uyj(this.GetObjectId(flags)) as GraphicsPath;
        try
        {
            if (graphicsPath != null)
            {
                this.pgn().wvt(graphicsPath, combineMode);
            }
        }
        finally
        {
            if (graphicsPath != null)
            {
                graphicsPath.Dispose();
            }
        }
    }

    /// <summary>
    /// The clip rectangle is always read as pge-sized values, whatever the coordinate bit in flags
    /// says.
    /// </summary>
    private void SetClipRect(byte[] data, int flags)
    {
        if (data == null)
        {
            throw new ArgumentNullException("parameters");
        }
        int offset = 0;
        RectangleF rect = this.ReadRectangleF(data, ref offset, MetafileRendererBase.pge);
        CombineMode combineMode = this.GetCombineMode(flags);
        this.pgn().wvt(rect, combineMode);
    }

    /// <summary>
    /// A missing region, or one that is empty when tested against Objects.uyh(), leaves the clip
    /// unchanged.
    /// </summary>
    private void SetClipRegion(byte[] data, int flags)
    {
        if (data == null)
        {
            throw new ArgumentNullException("parameters");
        }
        CombineMode combineMode = this.GetCombineMode(flags);
        Region region = this.Objects.uyj(this.GetObjectId(flags)) as Region;
        if (region != null && !region.IsEmpty(this.Objects.uyh()))
        {
            this.pgn().wvt(region, combineMode);
        }
    }

    /// <summary>
    /// Compositing mode, compositing quality, interpolation, pixel offset and text contrast records
    /// are accepted with no effect.
    /// </summary>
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
    /// flags holds the unit and the first float holds the scale. A World unit is ignored. Point is
    /// kept and every other unit becomes Pixel. Example: Millimeter with a scale of 0.5 sets Pixel
    /// and passes pgn().wwf() × 0.5.
    /// </summary>
    private void SetPageTransform(byte[] data, int flags)
    {
        if (data == null)
        {
            throw new ArgumentNullException("parameters");
        }
        GraphicsUnit graphicsUnit = (GraphicsUnit)flags;
        float scale = BitConverter.ToSingle(data, 0);
        if (graphicsUnit == GraphicsUnit.World)
        {
            return;
        }
        this.pgn().wvx(graphicsUnit == GraphicsUnit.Point ? GraphicsUnit.Point : GraphicsUnit.Pixel);
        this.pgn().wvt(this.pgn().wwf() * scale);
    }

    private void SetPixelOffsetMode(byte[] data, int flags)
    {
    }

    /// <summary>
    /// Two ints give the rendering origin.
    /// </summary>
    private void SetRenderingOrigin(byte[] data)
    {
        if (data == null)
        {
            throw new ArgumentNullException("parameter");
        }
        int offset = 0;
        int intSize = MetafileRendererBase.pgc;
        int x = BitConverter.ToInt32(data, offset);
        offset += intSize;
        int y = BitConverter.ToInt32(data, offset);
        Point pt = new Point(x, y);
        this.pgn().wvt(pt);
    }

    private void SetTextContrast(int flags)
    {
    }

    /// <summary>
    /// The flags value is cast straight to a TextRenderingHint and set on pgn().wwc().
    /// </summary>
    private void SetTextRenderingHint(int flags)
    {
        TextRenderingHint textRenderingHint = (TextRenderingHint)flags;
        this.pgn().wwc().TextRenderingHint = textRenderingHint;
    }

    /// <summary>
    /// Replaces the world transform with six pge-sized values; there is no null check here, but
    /// ReadMatrix has one.
    /// </summary>
    private void SetWorldTransform(byte[] data)
    {
        int offset = 0;
        Matrix transform = this.ReadMatrix(data, ref offset, MetafileRendererBase.pge);
        this.pgn().wvx(transform);
    }

    /// <summary>
    /// The x and then y offsets as pge-sized values, applied in the order that GetMatrixOrder takes
    /// from flags.
    /// </summary>
    private void TranslateWorldTransform(byte[] data, int flags)
    {
        if (data == null)
        {
            throw new ArgumentNullException("parameters");
        }
        int offset = 0;
        int floatSize = MetafileRendererBase.pge;
        float offsetX = this.__n4a44dc15364204a80fe80e90(data, offset, floatSize);
        offset += floatSize;
        float offsetY = this.__n4a44dc15364204a80fe80e90(data, offset, floatSize);
        offset += floatSize;
        MatrixOrder matrixOrder = this.GetMatrixOrder(flags);
        this.pgn().wvt(offsetX, offsetY, matrixOrder);
    }

    /// <summary>
    /// Parses a pen object: version int, one skipped int, pen flags, one more skipped int and the
    /// width. Then comes one optional field for each set flag, in a fixed order, and finally the
    /// pen's brush. yyl is cleared first and set again only when a custom end cap is present.
    /// </summary>
    private Pen ReadPen(byte[] data, ref int offset)
    {
        if (data == null)
        {
            throw new ArgumentNullException("parameters");
        }
        this.yyl = null;
        Pen pen = null;
        int intSize = MetafileRendererBase.pgc;
        int version = BitConverter.ToInt32(data, offset);
        offset += intSize;
        offset += intSize;
        int floatSize = MetafileRendererBase.pge;
        Metafiles.PenFlags penFlags = (Metafiles.PenFlags)BitConverter.ToInt32(data, offset);
        offset += intSize;
        offset += intSize;
        float width = this.__n4a44dc15364204a80fe80e90(data, offset, floatSize);
        offset += floatSize;
        // The pen starts with an empty colour; its real paint is the brush assigned at the end.
        pen = new Pen(Color.Empty, width);
        if ((penFlags & Metafiles.PenFlags.Transform) != 0)
        {
            Matrix transform = this.ReadMatrix(data, ref offset, MetafileRendererBase.pge);
            pen.Transform = transform;
        }
        if ((penFlags & Metafiles.PenFlags.StartCap) != 0)
        {
            LineCap startCap = (LineCap)BitConverter.ToInt32(data, offset);
            offset += intSize;
            pen.StartCap = startCap;
        }
        if ((penFlags & Metafiles.PenFlags.EndCap) != 0)
        {
            LineCap endCap = (LineCap)BitConverter.ToInt32(data, offset);
            offset += intSize;
            pen.EndCap = endCap;
        }
        if ((penFlags & Metafiles.PenFlags.LineJoin) != 0)
        {
            LineJoin lineJoin = (LineJoin)BitConverter.ToInt32(data, offset);
            offset += intSize;
            pen.LineJoin = lineJoin;
        }
        if ((penFlags & Metafiles.PenFlags.MiterLimit) != 0)
        {
            // The miter limit and the dash offset are read as raw 4-byte floats through
            // BitConverter, while the width goes through __n4a44dc15364204a80fe80e90.
            float miterLimit = BitConverter.ToSingle(data, offset);
            offset += MetafileRendererBase.pge;
            pen.MiterLimit = miterLimit;
        }
        if ((penFlags & Metafiles.PenFlags.DashStyle) != 0)
        {
            DashStyle dashStyle = (DashStyle)BitConverter.ToInt32(data, offset);
            offset += intSize;
            pen.DashStyle = dashStyle;
        }
        if ((penFlags & Metafiles.PenFlags.DashCap) != 0)
        {
            DashCap dashCap = (DashCap)BitConverter.ToInt32(data, offset);
            offset += intSize;
            pen.DashCap = dashCap;
        }
        if ((penFlags & Metafiles.PenFlags.DashOffset) != 0)
        {
            float dashOffset = BitConverter.ToSingle(data, offset);
            offset += MetafileRendererBase.pge;
            pen.DashOffset = dashOffset;
        }
        if ((penFlags & Metafiles.PenFlags.DashPattern) != 0)
        {
            // Dash pattern and compound array are each a count followed by that many pge-sized
            // floats.
            float[] dashPattern = this.ReadFloatArray(data, ref offset, MetafileRendererBase.pge);
            pen.DashPattern = dashPattern;
        }
        if ((penFlags & Metafiles.PenFlags.Alignment) != 0)
        {
            PenAlignment penAlignment = (PenAlignment)BitConverter.ToInt32(data, offset);
            offset += intSize;
            pen.Alignment = penAlignment;
        }
        if ((penFlags & Metafiles.PenFlags.CompoundArray) != 0)
        {
            float[] compoundArray = this.ReadFloatArray(data, ref offset, MetafileRendererBase.pge);
            pen.CompoundArray = compoundArray;
        }
        if ((penFlags & Metafiles.PenFlags.CustomStartCap) != 0)
        {
            // A custom start cap is passed over by its byte length, so none of it is applied.
            int capSize = BitConverter.ToInt32(data, offset);
            offset += intSize;
            offset += capSize;
        }
        if ((penFlags & Metafiles.PenFlags.CustomEndCap) != 0)
        {
            // For a custom end cap, four ints are skipped and the next int is taken as the cap.
            // The offset then moves forward one int at a time until it reaches an int equal to the
            // pen's version value, and the cap path is read from there. If no such int exists, the
            // walk runs off the data and throws.
            offset += intSize;
            offset += intSize;
            offset += intSize;
            offset += intSize;
            LineCap customEndCap = (LineCap)BitConverter.ToInt32(data, offset);
            int marker = 0;
            do
            {
                offset += intSize;
                marker = BitConverter.ToInt32(data, offset);
            }
            while (marker != version);
            GraphicsPath capPath = this.ReadCustomCapPath(data, ref offset, (int)penFlags);
            // A copy of the cap path's points and types is kept in yyl for DrawCurve. The width is
            // set again and EndCap is replaced by the value read above.
            this.yyl = new GraphicsPath(capPath.PathPoints, capPath.PathTypes);
            pen.Width = width;
            pen.EndCap = customEndCap;
        }
        // The brush object is read inline at the current offset, so every optional field before it
        // must have been consumed exactly.
        Brush brush = this.ReadBrushObject(data, ref offset);
        pen.Brush = brush;
        return pen;
    }

    /// <summary>
    /// Skips one int, reads a count, skips another int, then reads count points sized by
    /// GetCoordinateSize applied to the pen flags, followed by count type bytes. The offset ends
    /// just past the type bytes, with no padding.
    /// </summary>
    private GraphicsPath ReadCustomCapPath(byte[] data, ref int offset, int flags)
    {
        offset += MetafileRendererBase.pgc;
        int count = BitConverter.ToInt32(data, offset);
        offset += MetafileRendererBase.pgc;
        offset += MetafileRendererBase.pgc;
        PointF[] points = this.ReadPoints(data, ref offset, count, this.GetCoordinateSize(flags));
        byte[] types = new byte[count];
        Array.Copy(data, offset, types, 0, count);
        GraphicsPath graphicsPath = new GraphicsPath(points, types);
        offset += count;
        return graphicsPath;
    }

    /// <summary>
    /// Skips a version int and reads the image format; Unknown returns null, so nothing is stored.
    /// Bitmap data then has width, height, stride and pixel format, followed by one skipped int.
    /// Metafile data skips one int and carries its own byte length.
    /// </summary>
    private Image ReadImage(byte[] data, ref int offset)
    {
        if (data == null)
        {
            throw new ArgumentNullException("parameters");
        }
        offset += MetafileRendererBase.pgc;
        int intSize = MetafileRendererBase.pgc;
        Image result = null;
        int type = BitConverter.ToInt32(data, offset);
        offset += intSize;
        Metafiles.ObjectImageFormat objectImageFormat = (Metafiles.ObjectImageFormat)type;
        if (objectImageFormat == Metafiles.ObjectImageFormat.Unknown)
        {
            return result;
        }
        bool isRawBitmap = false;
        int dataSize = 0;
        if (objectImageFormat == Metafiles.ObjectImageFormat.Bitmap)
        {
            int width = BitConverter.ToInt32(data, offset);
            offset += intSize;
            int height = BitConverter.ToInt32(data, offset);
            offset += intSize;
            int stride = BitConverter.ToInt32(data, offset);
            offset += intSize;
            PixelFormat pixelFormat = (PixelFormat)BitConverter.ToInt32(data, offset);
            offset += intSize;
            // Pixels are copied directly only when width, height and stride are all non-zero.
            // Otherwise the rest of the record is treated as an encoded image.
            isRawBitmap = width != 0 && height != 0 && stride != 0;
            offset += MetafileRendererBase.pgc;
            if (isRawBitmap)
            {
                // checked turns an overflowing stride × height into an OverflowException. Example:
                // a stride of 12 and a height of 2 copy 24 bytes.
                int lenRaw = checked(stride * height);
                byte[] rawData = new byte[lenRaw];
                Array.Copy(data, offset, rawData, 0, lenRaw);
                Bitmap bitmap = new Bitmap(width, height, pixelFormat);
                // The bitmap is created and locked in the record's own pixel format, so the copied
                // bytes need no conversion.
                BitmapData bitmapData = bitmap.LockBits(new Rectangle(0, 0, width, height), ImageLockMode.ReadWrite, pixelFormat);
                try
                {
                    IntPtr scan0 = bitmapData.Scan0;
                    // Each row copies the smaller of the two strides in absolute value. Row n
                    // starts at n times the record stride in the source and at n times the locked
                    // stride in the bitmap.
                    int rowLength = Math.Min(Math.Abs(stride), Math.Abs(bitmapData.Stride));
                    for (int row = 0; row < height; row++)
                    {
                        IntPtr rowStart = new IntPtr(scan0.ToInt64() + (long)row * bitmapData.Stride);
                        Marshal.Copy(rawData, row * stride, rowStart, rowLength);
                    }
                }
                finally
                {
                    bitmap.UnlockBits(bitmapData);
                }
                result = bitmap;
                rawData = null;
            }
            else
            {
                // An encoded bitmap takes every byte left in the record.
                dataSize = data.Length - offset;
            }
        }
        else if (objectImageFormat == Metafiles.ObjectImageFormat.Metafile)
        {
            offset += MetafileRendererBase.pgc;
            dataSize = BitConverter.ToInt32(data, offset);
            offset += MetafileRendererBase.pgc;
        }
        // Encoded bitmaps and metafiles are decoded from a MemoryStream over the record bytes. The
        // stream is left open, since Image.FromStream needs its stream for the image's lifetime.
        if (!isRawBitmap)
        {
            MemoryStream memoryStream = new MemoryStream(data, offset, dataSize);
            result = Image.FromStream(memoryStream);
        }
        return result;
    }

    /// <summary>
    /// Skips a version int, then reads the point count and the path flags; those flags give both
    /// the fill mode and the coordinate size. Then come one type byte per point and padding up to a
    /// 4-byte boundary. A count of zero or less gives an empty path with that fill mode.
    /// </summary>
    private GraphicsPath ReadPath(byte[] data, ref int offset)
    {
        if (data == null)
        {
            throw new ArgumentNullException("parameters");
        }
        offset += MetafileRendererBase.pgc;
        GraphicsPath result = null;
        int count = BitConverter.ToInt32(data, offset);
        offset += MetafileRendererBase.pgc;
        int pathFlags = BitConverter.ToInt32(data, offset);
        offset += MetafileRendererBase.pgc;
        FillMode fillmode = this.GetFillMode(pathFlags);
        if (count <= 0)
        {
            result = new GraphicsPath();
        }
        else
        {
            PointF[] points = this.ReadPoints(data, ref offset, count, this.GetCoordinateSize(pathFlags));
            byte[] types = new byte[count];
            Array.Copy(data, offset, types, 0, count);
            result = new GraphicsPath(points, types);
            offset += count;
            // Example: 5 type bytes leave a remainder of 1, so 3 padding bytes follow, 8 bytes in
            // all.
            int remainder = count % 4;
            if (remainder > 0)
            {
                offset += 4 - remainder;
            }
        }
        result.FillMode = fillmode;
        return result;
    }

    /// <summary>
    /// After a skipped int, a node count is read and halved to give the number of combine modes.
    /// The modes are stored in reverse order. The first node becomes the result, and each later
    /// node is combined into it with the next mode from the reversed array. Example: a count of 4
    /// gives modes m0 and m1 kept as [m1, m0]; the second node uses m1 and the third uses m0.
    /// </summary>
    private Region ReadRegion(byte[] data, ref int offset)
    {
        if (data == null)
        {
            throw new ArgumentNullException("parameters");
        }
        Region result = null;
        offset += MetafileRendererBase.pgc;
        int intSize = MetafileRendererBase.pgc;
        int count = BitConverter.ToInt32(data, offset);
        offset += intSize;
        count /= 2;
        CombineMode[] modes = new CombineMode[count];
        for (int i = 0; i < count; i++)
        {
            int mode = BitConverter.ToInt32(data, offset);
            offset += intSize;
            modes[modes.Length - 1 - i] = (CombineMode)mode;
        }
        result = this.ReadRegionNode(data, ref offset, intSize);
        // Reading stops once the offset reaches the end of the data, so fewer nodes than modes are
        // accepted.
        if (offset >= data.Length)
        {
            return result;
        }
        for (int j = 0; j < modes.Length; j++)
        {
            if (offset >= data.Length)
            {
                break;
            }
            Region node = this.ReadRegionNode(data, ref offset, intSize);
            // A node of unrecognised type is null, and CombineRegions then throws
            // ArgumentNullException, which drops the whole region object.
            result = this.CombineRegions(result, node, modes[j]);
        }
        return result;
    }

    /// <summary>
    /// Layout: skipped int, em size, unit, style flags, one skipped int, name length in characters,
    /// UTF-16 family name.
    /// </summary>
    private Font ReadFont(byte[] data, ref int offset)
    {
        if (data == null)
        {
            throw new ArgumentNullException("parameters");
        }
        offset += MetafileRendererBase.pgc;
        int floatSize = MetafileRendererBase.pge;
        float emSize = this.__n4a44dc15364204a80fe80e90(data, offset, floatSize);
        offset += floatSize;
        // The em size is divided by pgn().wwf(), the factor that SetPageTransform also uses.
        // Example: an em size of 24 with wwf() of 2 gives a 12-unit font.
        emSize /= this.pgn().wwf();
        int type = BitConverter.ToInt32(data, offset);
        offset += MetafileRendererBase.pgc;
        GraphicsUnit unit = (GraphicsUnit)type;
        int styleFlags = BitConverter.ToInt32(data, offset);
        offset += MetafileRendererBase.pgc;
        FontStyle style = (FontStyle)styleFlags;
        offset += MetafileRendererBase.pgc;
        int length = BitConverter.ToInt32(data, offset);
        offset += MetafileRendererBase.pgc;
        int byteCount = length * 2;
        char[] array = Encoding.Unicode.GetChars(data, offset, byteCount);
        offset += byteCount;
        string familyName = new string(array);
        return new Font(familyName, emSize, style, unit);
    }

    /// <summary>
    /// Reads a string-format object field by field: format flags with one int skipped after them,
    /// alignment, line alignment, digit substitution with a language, first tab offset, hotkey
    /// prefix, 12 skipped bytes, trimming, then the tab-stop and range counts and their arrays.
    /// </summary>
    private StringFormat ReadStringFormat(byte[] data, ref int offset)
    {
        if (data == null)
        {
            throw new ArgumentNullException("parameters");
        }
        offset += MetafileRendererBase.pgc;
        int intSize = MetafileRendererBase.pgc;
        int value = BitConverter.ToInt32(data, offset);
        offset += intSize;
        StringFormat stringFormat = new StringFormat((StringFormatFlags)value);
        offset += intSize;
        value = BitConverter.ToInt32(data, offset);
        offset += intSize;
        stringFormat.Alignment = (StringAlignment)value;
        value = BitConverter.ToInt32(data, offset);
        offset += intSize;
        stringFormat.LineAlignment = (StringAlignment)value;
        value = BitConverter.ToInt32(data, offset);
        offset += intSize;
        StringDigitSubstitute digitSubstitute = (StringDigitSubstitute)value;
        // Only the low 16 bits are kept as the language. Example: 0x00010409 becomes 0x0409.
        int language = BitConverter.ToInt32(data, offset) & 65535;
        offset += intSize;
        stringFormat.SetDigitSubstitution(language, digitSubstitute);
        float firstTabOffset = BitConverter.ToSingle(data, offset);
        offset += MetafileRendererBase.pge;
        value = BitConverter.ToInt32(data, offset);
        offset += intSize;
        stringFormat.HotkeyPrefix = (HotkeyPrefix)value;
        offset += 12;
        value = BitConverter.ToInt32(data, offset);
        offset += intSize;
        stringFormat.Trimming = (StringTrimming)value;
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
                offset += MetafileRendererBase.pge;
            }
            // Tab stops are applied only when there is at least one, measured from the first tab
            // offset read earlier.
            stringFormat.SetTabStops(firstTabOffset, tabStops);
        }
        if (rangeCount > 0)
        {
            CharacterRange[] ranges = new CharacterRange[rangeCount];
            // Each range is stored as a first and a last position; the CharacterRange length is
            // last minus first. Example: 2 and 7 give CharacterRange(2, 5).
            for (int j = 0; j < rangeCount; j++)
            {
                int first = BitConverter.ToInt32(data, offset);
                offset += MetafileRendererBase.pgc;
                int last = BitConverter.ToInt32(data, offset);
                offset += MetafileRendererBase.pgc;
                ranges[j] = new CharacterRange(first, last - first);
            }
            stringFormat.SetMeasurableCharacterRanges(ranges);
        }
        return stringFormat;
    }

    /// <summary>
    /// Skips a version int and reads the brush type. A type other than the five handled returns
    /// null, which ProcessObject does not store and which leaves a pen's Brush set to null.
    /// </summary>
    private Brush ReadBrushObject(byte[] data, ref int offset)
    {
        offset += MetafileRendererBase.pgc;
        Metafiles.BrushType brushType = (Metafiles.BrushType)BitConverter.ToInt32(data, offset);
        offset += MetafileRendererBase.pgc;
        Brush brush = null;
        switch (brushType)
        {
            case Metafiles.BrushType.SolidBrush:
                {
                    Color color = this.ReadColor(data, ref offset);
                    brush = new System.Drawing.SolidBrush(color);
                    break;
                }
            case Metafiles.BrushType.HatchBrush:
                brush = this.ReadHatchBrush(data, ref offset);
                break;
            case Metafiles.BrushType.TextureBrush:
                brush = this.ReadTextureBrush(data, ref offset);
                break;
            case Metafiles.BrushType.PathGradientBrush:
                brush = this.ReadPathGradientBrush(data, ref offset);
                break;
            case Metafiles.BrushType.LienarGradientBrush:
                brush = this.ReadLinearGradientBrush(data, ref offset);
                break;
        }
        return brush;
    }

    /// <summary>
    /// Style int, then the foreground and background colours.
    /// </summary>
    private Brush ReadHatchBrush(byte[] data, ref int offset)
    {
        if (data == null)
        {
            throw new ArgumentNullException("parameters");
        }
        int intSize = MetafileRendererBase.pgc;
        int style = BitConverter.ToInt32(data, offset);
        offset += intSize;
        HatchStyle hatchStyle = (HatchStyle)style;
        Color foreColor = this.ReadColor(data, ref offset);
        Color backColor = this.ReadColor(data, ref offset);
        HatchBrush result = new HatchBrush(hatchStyle, foreColor, backColor);
        return result;
    }

    /// <summary>
    /// Layout: gradient flags, wrap mode, rectangle, four colours, then an optional matrix, blend
    /// and colour blend as the flags say. Only the first two colours set the gradient, at an angle
    /// of 0. The colour blend is read only while data remains.
    /// </summary>
    private Brush ReadLinearGradientBrush(byte[] data, ref int offset)
    {
        if (data == null)
        {
            throw new ArgumentNullException("parameters");
        }
        int colorCount = 4;
        Metafiles.GradientBrushFlags gradientBrushFlags = this.ReadGradientFlags(data, ref offset);
        WrapMode wrapMode = this.ReadWrapMode(data, ref offset);
        int floatSize = MetafileRendererBase.pge;
        RectangleF rect = this.ReadRectangleF(data, ref offset, floatSize);
        Color[] colors = new Color[colorCount];
        for (int i = 0; i < colorCount; i++)
        {
            colors[i] = this.ReadColor(data, ref offset);
        }
        LinearGradientBrush linearGradientBrush = new LinearGradientBrush(rect, colors[0], colors[1], 0f);
        // The Blend is reset before the optional parts, so a brush without blend data keeps this
        // default.
        linearGradientBrush.Blend = new Blend();
        linearGradientBrush.WrapMode = wrapMode;
        if ((gradientBrushFlags & Metafiles.GradientBrushFlags.Matrix) != 0)
        {
            Matrix transform = this.ReadMatrix(data, ref offset, floatSize);
            linearGradientBrush.Transform = transform;
        }
        if ((gradientBrushFlags & Metafiles.GradientBrushFlags.Blend) != 0)
        {
            float[] positions;
            float[] factors;
            offset = this.ReadBlend(data, offset, MetafileRendererBase.pge, out positions, out factors);
            Blend blend = new Blend();
            blend.Factors = factors;
            blend.Positions = positions;
            linearGradientBrush.Blend = blend;
        }
        if ((gradientBrushFlags & Metafiles.GradientBrushFlags.ColorBlend) != 0 && offset < data.Length)
        {
            ColorBlend interpolationColors = this.ReadColorBlend(data, ref offset, MetafileRendererBase.pge);
            linearGradientBrush.InterpolationColors = interpolationColors;
        }
        // Gamma correction follows bit 128 of the gradient flags.
        linearGradientBrush.GammaCorrection = (((int)gradientBrushFlags & 128) > 0);
        return linearGradientBrush;
    }

    /// <summary>
    /// Layout: flags, wrap mode, centre colour, centre point, surround colour count and colours,
    /// one skipped int, boundary path, then an optional matrix, blend, colour blend and focus
    /// scales, in that order.
    /// </summary>
    private Brush ReadPathGradientBrush(byte[] data, ref int offset)
    {
        if (data == null)
        {
            throw new ArgumentNullException("parameter");
        }
        Metafiles.GradientBrushFlags gradientBrushFlags = this.ReadGradientFlags(data, ref offset);
        WrapMode wrapMode = this.ReadWrapMode(data, ref offset);
        Color centerColor = this.ReadColor(data, ref offset);
        PointF centerPoint = this.ReadPoint(data, ref offset, MetafileRendererBase.pge);
        int count = BitConverter.ToInt32(data, offset);
        offset += MetafileRendererBase.pgc;
        Color[] surroundColors = new Color[count];
        for (int i = 0; i < count; i++)
        {
            surroundColors[i] = this.ReadColor(data, ref offset);
        }
        offset += MetafileRendererBase.pgc;
        GraphicsPath path = this.ReadPath(data, ref offset);
        // Only the boundary path's points shape the brush; its types and fill mode are not passed
        // on.
        PathGradientBrush pathGradientBrush = new PathGradientBrush(path.PathPoints, wrapMode);
        pathGradientBrush.CenterColor = centerColor;
        pathGradientBrush.CenterPoint = centerPoint;
        pathGradientBrush.SurroundColors = surroundColors;
        pathGradientBrush.Blend = new Blend();
        if ((gradientBrushFlags & Metafiles.GradientBrushFlags.Matrix) == Metafiles.GradientBrushFlags.Matrix)
        {
            Matrix transform = this.ReadMatrix(data, ref offset, MetafileRendererBase.pge);
            pathGradientBrush.Transform = transform;
        }
        if ((gradientBrushFlags & Metafiles.GradientBrushFlags.Blend) == Metafiles.GradientBrushFlags.Blend)
        {
            float[] positions;
            float[] factors;
            offset = this.ReadBlend(data, offset, MetafileRendererBase.pge, out positions, out factors);
            Blend blend = new Blend();
            blend.Factors = factors;
            blend.Positions = positions;
            pathGradientBrush.Blend = blend;
        }
        if ((gradientBrushFlags & Metafiles.GradientBrushFlags.ColorBlend) == Metafiles.GradientBrushFlags.ColorBlend)
        {
            ColorBlend interpolationColors = this.ReadColorBlend(data, ref offset, MetafileRendererBase.pge);
            pathGradientBrush.InterpolationColors = interpolationColors;
        }
        if ((gradientBrushFlags & Metafiles.GradientBrushFlags.FocusScales) == Metafiles.GradientBrushFlags.FocusScales)
        {
            // An int before the focus scales is skipped.
            offset += MetafileRendererBase.pgc;
            PointF focusScales = this.ReadPoint(data, ref offset, MetafileRendererBase.pge);
            pathGradientBrush.FocusScales = focusScales;
        }
        return pathGradientBrush;
    }

    /// <summary>
    /// Bit 2 of the brush flags says a matrix comes before the image. The matrix is read before the
    /// image and applied once the brush exists.
    /// </summary>
    private Brush ReadTextureBrush(byte[] data, ref int offset)
    {
        int brushFlags = BitConverter.ToInt32(data, offset);
        offset += MetafileRendererBase.pgc;
        bool hasTransform = (brushFlags & 2) != 0;
        WrapMode wrapMode = this.ReadWrapMode(data, ref offset);
        Matrix transform = null;
        if (hasTransform)
        {
            transform = this.ReadMatrix(data, ref offset, MetafileRendererBase.pge);
        }
        Image img = this.ReadImage(data, ref offset);
        TextureBrush textureBrush = new TextureBrush(img, wrapMode);
        if (hasTransform)
        {
            textureBrush.Transform = transform;
        }
        return textureBrush;
    }

    /// <summary>
    /// Bit 0x4000 of flags selects coordinates of size pgd, otherwise pge. Every point and
    /// rectangle reader that takes a coordinate size gets it from here.
    /// </summary>
    private int GetCoordinateSize(int flags)
    {
        if ((flags & 16384) != 0)
        {
            return MetafileRendererBase.pgd;
        }
        return MetafileRendererBase.pge;
    }

    private WrapMode ReadWrapMode(byte[] data, ref int offset)
    {
        int value = BitConverter.ToInt32(data, offset);
        offset += MetafileRendererBase.pgc;
        return (WrapMode)value;
    }

    private Metafiles.GradientBrushFlags ReadGradientFlags(byte[] data, ref int offset)
    {
        int value = BitConverter.ToInt32(data, offset);
        offset += MetafileRendererBase.pgc;
        return (Metafiles.GradientBrushFlags)value;
    }

    /// <summary>
    /// Unlike the other readers, this one takes the offset by value and returns the new one. It
    /// reads count positions, then count factors, and sorts both arrays together by position.
    /// Example: positions [1, 0] with factors [0.2, 0.8] become [0, 1] and [0.8, 0.2].
    /// </summary>
    private int ReadBlend(byte[] data, int offset, int floatSize, out float[] positions, out float[] factors)
    {
        int position = offset;
        int count = BitConverter.ToInt32(data, position);
        position += MetafileRendererBase.pgc;
        positions = new float[count];
        factors = new float[count];
        for (int i = 0; i < count; i++)
        {
            positions[i] = this.__n4a44dc15364204a80fe80e90(data, position, MetafileRendererBase.pge);
            position += MetafileRendererBase.pge;
        }
        for (int j = 0; j < count; j++)
        {
            factors[j] = this.__n4a44dc15364204a80fe80e90(data, position, MetafileRendererBase.pge);
            position += MetafileRendererBase.pge;
        }
        Array.Sort<float, float>(positions, factors);
        return position;
    }

    /// <summary>
    /// Reads count positions, then count colours, and sorts them together by position before
    /// setting them on the ColorBlend.
    /// </summary>
    private ColorBlend ReadColorBlend(byte[] data, ref int offset, int floatSize)
    {
        int count = BitConverter.ToInt32(data, offset);
        offset += MetafileRendererBase.pgc;
        float[] positions = new float[count];
        for (int i = 0; i < count; i++)
        {
            float position = this.__n4a44dc15364204a80fe80e90(data, offset, floatSize);
            offset += floatSize;
            positions[i] = position;
        }
        Color[] colors = new Color[count];
        for (int j = 0; j < count; j++)
        {
            colors[j] = this.ReadColor(data, ref offset);
        }
        ColorBlend colorBlend = new ColorBlend(count);
        Array.Sort<float, Color>(positions, colors);
        colorBlend.Positions = positions;
        colorBlend.Colors = colors;
        return colorBlend;
    }

    /// <summary>
    /// Points are read in order, x before y. A negative count makes the array allocation throw.
    /// </summary>
    private PointF[] ReadPoints(byte[] data, ref int offset, int count, int coordinateSize)
    {
        PointF[] array = new PointF[count];
        for (int i = 0; i < count; i++)
        {
            array[i] = this.ReadPoint(data, ref offset, coordinateSize);
        }
        return array;
    }

    private PointF ReadPoint(byte[] data, ref int offset, int coordinateSize)
    {
        float x = this.__n4a44dc15364204a80fe80e90(data, offset, coordinateSize);
        offset += coordinateSize;
        float y = this.__n4a44dc15364204a80fe80e90(data, offset, coordinateSize);
        offset += coordinateSize;
        return new PointF(x, y);
    }

    /// <summary>
    /// Reads x, y, width and height, each coordinateSize bytes wide.
    /// </summary>
    private RectangleF ReadRectangleF(byte[] data, ref int offset, int coordinateSize)
    {
        if (data == null)
        {
            throw new ArgumentNullException("parameters");
        }
        float x = this.__n4a44dc15364204a80fe80e90(data, offset, coordinateSize);
        offset += coordinateSize;
        float y = this.__n4a44dc15364204a80fe80e90(data, offset, coordinateSize);
        offset += coordinateSize;
        float width = this.__n4a44dc15364204a80fe80e90(data, offset, coordinateSize);
        offset += coordinateSize;
        float height = this.__n4a44dc15364204a80fe80e90(data, offset, coordinateSize);
        offset += coordinateSize;
        return new RectangleF(x, y, width, height);
    }

    /// <summary>
    /// Reads the int at offset and leaves offset where it was, so callers that need to move past it
    /// must advance it themselves.
    /// </summary>
    private int PeekInt32(byte[] data, ref int offset)
    {
        int result = BitConverter.ToInt32(data, offset);
        return result;
    }

    /// <summary>
    /// Colours are stored as blue, green, red and alpha bytes. Example: bytes 10 20 30 FF (hex)
    /// give alpha 255, red 0x30, green 0x20 and blue 0x10.
    /// </summary>
    private Color ReadColor(byte[] data, ref int offset)
    {
        if (data == null)
        {
            throw new ArgumentNullException("parameters");
        }
        byte blue = data[offset];
        offset++;
        byte green = data[offset];
        offset++;
        byte red = data[offset];
        offset++;
        byte alpha = data[offset];
        offset++;
        Color result = Color.FromArgb(alpha, red, green, blue);
        return result;
    }

    /// <summary>
    /// The six values become m11, m12, m21, m22, dx and dy of the Matrix, in the order read.
    /// </summary>
    private Matrix ReadMatrix(byte[] data, ref int offset, int floatSize)
    {
        if (data == null)
        {
            throw new ArgumentNullException("parameters");
        }
        float[] array = new float[6];
        for (int i = 0; i < array.Length; i++)
        {
            float value = this.__n4a44dc15364204a80fe80e90(data, offset, floatSize);
            offset += floatSize;
            array[i] = value;
        }
        return new Matrix(array[0], array[1], array[2], array[3], array[4], array[5]);
    }

    /// <summary>
    /// Bits 8 to 15 of flags hold the mode. Example: flags 0x0103 give 1, which is
    /// CombineMode.Intersect.
    /// </summary>
    private CombineMode GetCombineMode(int flags)
    {
        int val = flags >> 8 & 0xFF;
        return (CombineMode)val;
    }

    /// <summary>
    /// Bit 0x2000 selects Append, otherwise Prepend. GetFillMode tests the same bit for its own
    /// purpose.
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
    /// A count, then that many floats of the given size.
    /// </summary>
    private float[] ReadFloatArray(byte[] data, ref int offset, int floatSize)
    {
        if (data == null)
        {
            throw new ArgumentNullException("parameters");
        }
        int count = BitConverter.ToInt32(data, offset);
        offset += MetafileRendererBase.pgc;
        float[] array = new float[count];
        for (int i = 0; i < count; i++)
        {
            float value = this.__n4a44dc15364204a80fe80e90(data, offset, floatSize);
            offset += floatSize;
            array[i] = value;
        }
        return array;
    }

    /// <summary>
    /// Skips one int before calling ReadPath, which skips its own leading int as well.
    /// </summary>
    private GraphicsPath ReadRegionPath(byte[] data, ref int offset, int size)
    {
        if (data == null)
        {
            throw new ArgumentNullException("parameters");
        }
        offset += MetafileRendererBase.pgc;
        return this.ReadPath(data, ref offset);
    }

    /// <summary>
    /// The first int chooses how the node is built: a rectangle in the given size, a path, an empty
    /// region or an infinite region. Any other value returns null.
    /// </summary>
    private Region ReadRegionNode(byte[] data, ref int offset, int size)
    {
        if (data == null)
        {
            throw new ArgumentNullException("parameters");
        }
        Region region = null;
        Metafiles.ObjectRegionInitState initState = (Metafiles.ObjectRegionInitState)BitConverter.ToInt32(data, offset);
        offset += MetafileRendererBase.pgc;
        switch (initState)
        {
            case Metafiles.ObjectRegionInitState.Rectangle:
                {
                    RectangleF rect = this.ReadRectangleF(data, ref offset, size);
                    region = new Region(rect);
                    break;
                }
            case Metafiles.ObjectRegionInitState.GraphpicsPath:
                {
                    GraphicsPath path = this.ReadRegionPath(data, ref offset, size);
                    if (path != null)
                    {
                        region = new Region(path);
                    }
                    break;
                }
            case Metafiles.ObjectRegionInitState.Empty:
                region = new Region(RectangleF.Empty);
                region.MakeEmpty();
                break;
            case Metafiles.ObjectRegionInitState.Infinity:
                region = new Region();
                region.MakeInfinite();
                break;
        }
        return region;
    }

    /// <summary>
    /// Replace returns a clone of the new region. The other listed modes change prevRegion in place
    /// and return it, and a mode outside the list returns prevRegion unchanged.
    /// </summary>
    private Region CombineRegions(Region prevRegion, Region newRegion, CombineMode combineMode)
    {
        if (prevRegion == null)
        {
            throw new ArgumentNullException("prevRegion");
        }
        if (newRegion == null)
        {
            throw new ArgumentNullException("newRegion");
        }
        switch (combineMode)
        {
            case CombineMode.Replace:
                prevRegion = newRegion.Clone();
                break;
            case CombineMode.Intersect:
                prevRegion.Intersect(newRegion);
                break;
            case CombineMode.Union:
                prevRegion.Union(newRegion);
                break;
            case CombineMode.Xor:
                prevRegion.Xor(newRegion);
                break;
            case CombineMode.Exclude:
                prevRegion.Exclude(newRegion);
                break;
            case CombineMode.Complement:
                prevRegion.Complement(newRegion);
                break;
        }
        return prevRegion;
    }

    /// <summary>
    /// The object id is the low byte of flags. Example: 0x8203 gives 3.
    /// </summary>
    private int GetObjectId(int flags)
    {
        int result = flags & 255;
        return result;
    }

    /// <summary>
    /// Bit 0x8000 of flags means the brush is an inline colour rather than an object id.
    /// </summary>
    private bool IsInlineColor(int flags)
    {
        return (flags & 32768) > 0;
    }

    /// <summary>
    /// Bit 0x2000 selects Winding, otherwise Alternate.
    /// </summary>
    private FillMode GetFillMode(int flags)
    {
        FillMode result;
        if ((flags & 8192) != 0)
        {
            result = FillMode.Winding;
        }
        else
        {
            result = FillMode.Alternate;
        }
        return result;
    }

    /// <summary>
    /// Returns a new SolidBrush for an inline colour, otherwise the brush stored under the int id
    /// that follows. Either way the offset ends past the brush field: four colour bytes or a
    /// pgc-sized id.
    /// </summary>
    private Brush ReadBrush(byte[] data, ref int offset, int flags)
    {
        if (this.IsInlineColor(flags))
        {
            Color color = this.ReadColor(data, ref offset);
            return new System.Drawing.SolidBrush(color);
        }
        int id = BitConverter.ToInt32(data, offset);
        offset += MetafileRendererBase.pgc;
        return this.Objects.uyi(id);
    }

    /// <summary>
    /// Reads exactly as the three-argument overload does. ownsBrush is true only for the brush this
    /// method creates, which tells the caller to dispose it.
    /// </summary>
    private Brush ReadBrush(byte[] data, ref int offset, int flags, out bool ownsBrush)
    {
        Brush result;
        if (this.IsInlineColor(flags))
        {
            Color color = this.ReadColor(data, ref offset);
            result = new System.Drawing.SolidBrush(color);
            ownsBrush = true;
        }
        else
        {
            int id = BitConverter.ToInt32(data, offset);
            offset += MetafileRendererBase.pgc;
            result = this.Objects.uyi(id);
            ownsBrush = false;
        }
        return result;
    }

    /// <summary>
    /// Four ints: x, y, width and height.
    /// </summary>
    private Rectangle ReadRectangle(byte[] data, ref int offset)
    {
        int intSize = MetafileRendererBase.pgc;
        int x = BitConverter.ToInt32(data, offset);
        offset += intSize;
        int y = BitConverter.ToInt32(data, offset);
        offset += intSize;
        int width = BitConverter.ToInt32(data, offset);
        offset += intSize;
        int height = BitConverter.ToInt32(data, offset);
        offset += intSize;
        return new Rectangle(x, y, width, height);
    }

    /// <summary>
    /// A GetDC record in a metafile whose type is not EmfPlusDual sets yyk. After that, every
    /// record in the EmfMin to EmfMax range goes to the raw-record overload, and the first record
    /// outside that range clears yyk. A dual metafile never enters this mode.
    /// </summary>
    private void HandleGdiRecord(EmfPlusRecordType recordType, int flags, int dataSize, IntPtr data, PlayRecordCallback callbackData)
    {
        if (recordType == EmfPlusRecordType.GetDC && this.__n6b51d431df5d7f141cbececc() != MetafileType.EmfPlusDual)
        {
            this.yyk = true;
            return;
        }
        if (!this.yyk)
        {
            return;
        }
        if (recordType >= EmfPlusRecordType.EmfMin && recordType <= EmfPlusRecordType.EmfMax)
        {
            this.__n6b51d431df5d7f141cbececc(recordType, flags, dataSize, data, callbackData);
        }
        else
        {
            this.yyk = false;
        }
    }

    /// <summary>
    /// Only NaN components fail the test; infinite or negative values pass.
    /// </summary>
    private bool IsValidRectangle(RectangleF rect)
    {
        return !float.IsNaN(rect.X) && !float.IsNaN(rect.Y) && !float.IsNaN(rect.Width) && !float.IsNaN(rect.Height);
    }

    /// <summary>
    /// Returns null for an image that is not a Bitmap, for a bitmap already in PNG format, when no
    /// PNG encoder is installed and when saving fails. Otherwise it returns a stream holding the
    /// image encoded as PNG, with a quality parameter of 100.
    /// </summary>
    private MemoryStream ToPngStream(Image image)
    {
        if (!(image is Bitmap))
        {
            return null;
        }
        if (image.RawFormat.Equals(ImageFormat.Png))
        {
            return null;
        }
        MemoryStream memoryStream = new MemoryStream();
        EncoderParameter encoderParameter = new EncoderParameter(System.Drawing.Imaging.Encoder.Quality, (byte)100);
        EncoderParameters encoderParameters = new EncoderParameters(1);
        encoderParameters.Param[0] = encoderParameter;
        ImageCodecInfo pngCodec = null;
        ImageCodecInfo[] imageEncoders = ImageCodecInfo.GetImageEncoders();
        for (int i = 0; i < imageEncoders.Length; i++)
        {
            // The PNG codec is found by its MIME type among the installed encoders.
            if (imageEncoders[i].MimeType == "image/png")
            {
                pngCodec = imageEncoders[i];
                break;
            }
        }
        if (pngCodec == null)
        {
            memoryStream.Dispose();
            return null;
        }
        try
        {
            try
            {
                image.Save(memoryStream, pngCodec, encoderParameters);
            }
            catch
            {
                memoryStream.Dispose();
                memoryStream = null;
            }
        }
        finally
        {
            // Only the EncoderParameter is disposed here; the stream goes to the caller, who owns
            // it.
            encoderParameter.Dispose();
        }
        return memoryStream;
    }

    /// <summary>
    /// Returns true as soon as any character falls in U+0900 to U+097F, the Devanagari block. Empty
    /// text gives false.
    /// </summary>
    private bool ContainsDevanagari(string txt)
    {
        bool result = false;
        string text = txt;
        for (int i = 0; i < text.Length; i++)
        {
            char c = text[i];
            if (c >= '\u0900' && c <= '\u097F')
            {
                result = true;
                break;
            }
        }
        return result;
    }
}

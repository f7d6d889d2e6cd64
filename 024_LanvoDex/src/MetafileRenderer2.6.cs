/*
 * Replays an EMF+ metafile onto the drawing surface returned by oxa(), one record at a time, as
 * GDI+ enumerates the file. GDI+ calls EnumerateRecord for each record; it copies the record bytes
 * into a managed buffer, updates the GetDC passthrough state, and dispatches on the record type to
 * one handler per record kind. Object records are decoded into System.Drawing pens, brushes,
 * paths, regions, images, fonts and string formats and kept in a lazily created ObjectStore keyed
 * by the object id in the low flag byte. Drawing records later fetch those objects by id, and
 * graphics containers and saved states are parked in the same store between their begin and end
 * records. Every handler reads its payload with a running byte index, so fields must be consumed
 * in exactly the order the record lays them out.
 */
using System;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Drawing.Imaging;
using System.Drawing.Text;
using System.IO;
using System.Runtime.InteropServices;

using LanvoDex.Graphics;
using LanvoDex.Graphics.Images.Metafiles;

/// <summary>
/// Per-instance state: yig is the object store, yil is the outline of the custom end cap read with
/// the most recent pen, yim gates which FillRects records are drawn, and yik marks that EMF records
/// following a GetDC record are being forwarded. ReleaseResources disposes the store and the cap
/// path.
/// </summary>
internal class MetafileRenderer2 : MetafileRenderer
{
    /// <summary>
    /// Returns the metafile type given to the first constructor. The context-based constructor
    /// never assigns yij, so it stays default(MetafileType), which is Invalid, and TrackRecordState
    /// then treats the file as not EmfPlusDual.
    /// </summary>
    [System.Runtime.CompilerServices.SpecialName]
    public override System.Drawing.Imaging.MetafileType __n6b51d431df5d7f141cbececc()
    {
        return yij;
    }

    /// <summary>
    /// Creates the store on first access, so handlers can use it without checking for null; after
    /// ReleaseResources clears yig, the next access starts a fresh, empty store.
    /// </summary>
    private ObjectStore Objects
    {
        get
        {
            if (yig == null)
            {
                yig = new ObjectStore();
            }
            return yig;
        }
    }

    /// <summary>
    /// Starts yim as true so that FillRects filters from the first record on, and builds the width
    /// and height convertors from the target size.
    /// </summary>
    public MetafileRenderer2(System.Drawing.Imaging.MetafileType metafileType, System.Drawing.SizeF size)
        : base(size)
    {
        yim = true;
        yij = metafileType;
        yih = new LanvoDex.Graphics.PdfUnitConvertor(size.Width);
        yii = new LanvoDex.Graphics.PdfUnitConvertor(size.Height);
    }

    /// <summary>
    /// Shares the caller's GraphicsContext through the base constructor and leaves the metafile
    /// type unset, so __n6b51d431df5d7f141cbececc reports the default value for renderers made this
    /// way.
    /// </summary>
    public MetafileRenderer2(GraphicsContext context, System.Drawing.SizeF size)
        : base(context)
    {
        yim = true;
        yih = new LanvoDex.Graphics.PdfUnitConvertor(size.Width);
        yii = new LanvoDex.Graphics.PdfUnitConvertor(size.Height);
    }

    /// <summary>
    /// The base resources are released first, then the object store and the cap outline. Both
    /// fields are set to null, so a second call skips them and a later Objects access builds a new
    /// store.
    /// </summary>
    public override void ReleaseResources()
    {
        base.ReleaseResources();
        if (yig != null)
        {
            yig.Dispose();
            yig = null;
        }
        if (yil != null)
        {
            yil.Dispose();
            yil = null;
        }
    }

    /// <summary>
    /// The delegate handed to GDI+ enumeration; each record of the metafile reaches EnumerateRecord
    /// through it.
    /// </summary>
    protected override System.Drawing.Graphics.EnumerateMetafileProc CreateEnumerateProc()
    {
        return new System.Drawing.Graphics.EnumerateMetafileProc(EnumerateRecord);
    }

    /// <summary>
    /// Handles one record. dataSize is the payload length in bytes and flags carries the record's
    /// 16-bit flag word, whose bits the handlers decode (object id, inline colour, coordinate size,
    /// matrix order, combine mode).
    /// </summary>
    private bool EnumerateRecord(System.Drawing.Imaging.EmfPlusRecordType recordType, int flags, int dataSize, System.IntPtr data, System.Drawing.Imaging.PlayRecordCallback callback)
    {
        // Every handler works on this managed copy, so none of them touches the unmanaged pointer,
        // which is valid only during the callback.
        byte[] buffer = new byte[dataSize];
        // A record with no payload leaves the buffer zero-filled at length dataSize. With dataSize
        // 0 the handlers get an empty array, and BitConverter then throws, which the catch below
        // absorbs.
        if (data != IntPtr.Zero)
        {
            Marshal.Copy(data, buffer, 0, dataSize);
        }
        // Passthrough tracking runs before dispatch so that a GetDC record switches forwarding on
        // before any following EMF record is seen.
        TrackRecordState(recordType, flags, dataSize, data, callback);
        try
        {
            // The classic EMF header and EOF records have no case in the EMF+ switch, so they are
            // tested separately ahead of it.
            if (recordType == EmfPlusRecordType.EmfHeader)
            {
                ProcessEmfHeader(buffer);
            }
            else if (recordType == EmfPlusRecordType.EmfEof)
            {
                FinishPlayback();
            }
            else
            {
                switch (recordType)
                {
                    case EmfPlusRecordType.Header:
                        ProcessHeader(buffer, flags);
                        break;
                    case EmfPlusRecordType.EndOfFile:
                        FinishPlayback();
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
                    // These quality and compositing settings are accepted and dropped; nothing is
                    // changed on the target for them.
                    case EmfPlusRecordType.SetInterpolationMode:
                    case EmfPlusRecordType.SetPixelOffsetMode:
                    case EmfPlusRecordType.SetCompositingMode:
                    case EmfPlusRecordType.SetCompositingQuality:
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
                    // Only the first SetPageTransform record is applied. wgx(true) sets the flag
                    // that whj() reports, so every later page-transform record is skipped.
                    case EmfPlusRecordType.SetPageTransform:
                        if (!oxa().whj())
                        {
                            oxa().wgx(true);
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
                    // Any record type without a handler is passed to the five-argument
                    // __n6b51d431df5d7f141cbececc overload together with the raw pointer and
                    // callback.
                    default:
                        __n6b51d431df5d7f141cbececc(recordType, flags, dataSize, data, callback);
                        break;
                }
            }
        }
        catch
        {
        }
        // Returning true keeps GDI+ enumerating. Because the empty catch above swallows every
        // exception, one malformed record skips only that record's output and does not stop
        // playback.
        return true;
    }

    /// <summary>
    /// Copies the renderer's unit and scale to the context, but only where they differ from the
    /// neutral values (GraphicsUnit.Display and 1), so a neutral header leaves the context as it
    /// is. The record bytes and flags are not read.
    /// </summary>
    private void ProcessHeader(byte[] data, int flags)
    {
        if (oxh() != GraphicsUnit.Display)
        {
            oxa().wgx(oxh());
        }
        if (oxf() != 1f)
        {
            oxa().wgt(oxf());
        }
    }

    /// <summary>
    /// Derives a scale and translation from the EMF header bounds and applies them before anything
    /// is drawn. For example, bounds (5,5,100,100) become 101×101 at the origin. With whb() giving
    /// a 202×202 frame, scaleX is 202/101 = 2, and scaleY is also 2 because 202+5 is not 101. The
    /// translation is (-5+2, -5+2) = (-3,-3), and wgt receives (-3,-3) with scale (2,2).
    /// </summary>
    private void ProcessEmfHeader(byte[] data)
    {
        if (data == null)
        {
            throw new ArgumentNullException("parameter is null");
        }
        int size = MetafileRendererBase.owp;
        int index = 0;
        // The first integer rectangle holds the bounds used below; the second is read only to move
        // the index past it.
        Rectangle bounds = ReadRectangle(data, ref index);
        ReadRectangle(data, ref index);
        BitConverter.ToInt32(data, index);
        index += size;
        BitConverter.ToInt32(data, index);
        index += size;
        BitConverter.ToInt32(data, index);
        index += size;
        BitConverter.ToInt32(data, index);
        index += size;
        BitConverter.ToInt32(data, index);
        index += size;
        BitConverter.ToInt32(data, index);
        index += size;
        BitConverter.ToInt32(data, index);
        index += size;
        BitConverter.ToInt32(data, index);
        index += size;
        BitConverter.ToInt32(data, index);
        index += size;
        BitConverter.ToInt32(data, index);
        index += size;
        // The original origin is kept here, before the bounds are shifted to (0,0) below, because
        // the scale and translation steps still need it.
        PointF location = bounds.Location;
        if (location != PointF.Empty)
        {
            // A non-zero origin grows the bounds by one unit in each direction, so 100×100 becomes
            // 101×101 before any ratio is taken.
            bounds.Width++;
            bounds.Height++;
            bounds.Location = Point.Empty;
        }
        SizeF frameSize;
        // When whk() is true the frame equals the bounds and both ratios come out as 1; otherwise
        // the frame is the size of the context's whb() rectangle.
        if (oxa().whk())
        {
            frameSize = bounds.Size;
        }
        else
        {
            frameSize = oxa().whb().Size;
        }
        float scaleX;
        // Equal widths give an exact 1 instead of a float division result, so a frame that matches
        // the bounds is not rescaled.
        if (frameSize.Width == bounds.Width)
        {
            scaleX = 1f;
        }
        else
        {
            scaleX = frameSize.Width / bounds.Width;
        }
        float scaleY;
        // The vertical check adds the original Y origin to the frame height before comparing it
        // with the bounds height.
        if (frameSize.Height + location.Y == bounds.Height)
        {
            scaleY = 1f;
        }
        else
        {
            scaleY = frameSize.Height / bounds.Height;
        }
        PointF translation = PointF.Empty;
        // With a negative origin, the negative offset is subtracted from the frame size before
        // dividing. For example, X = -10, frame width 101 and bounds width 101 give scaleX =
        // 91/101.
        if (location != PointF.Empty)
        {
            if (location.X < 0)
            {
                if (frameSize.Width + location.X == bounds.Width)
                {
                    scaleX = 1f;
                }
                else
                {
                    scaleX = (frameSize.Width + location.X) / bounds.Width;
                }
            }
            if (location.Y < 0)
            {
                if (frameSize.Width + location.Y == bounds.Height)
                {
                    scaleY = 1f;
                }
                else
                {
                    scaleY = (frameSize.Height + location.Y) / bounds.Height;
                }
            }
            // Moves the content back by the origin plus a two-unit margin, so an origin of (-10,0)
            // gives a translation of (12,2).
            translation = new PointF(-location.X + 2f, -location.Y + 2f);
        }
        // The scale and translation reach the context only when neither origin coordinate is
        // negative, so values computed in the negative-origin branch are not applied here.
        if (location.X >= 0 && location.Y >= 0)
        {
            oxa().wgt(translation, new SizeF(scaleX, scaleY));
        }
        // Runs whether or not the scale call was made, so header completion is always signalled.
        FinishHeader();
    }

    private void FinishHeader()
    {
        oxa().whx();
    }

    private void FinishPlayback()
    {
        oxa().why();
    }

    /// <summary>
    /// Skipped entirely when whk() is true, which matches EndContainer's early return, so begin and
    /// end stay paired under the same condition.
    /// </summary>
    private void BeginContainer(byte[] data, int flags)
    {
        if (oxa().whk())
        {
            return;
        }
        if (data == null)
        {
            throw new ArgumentNullException("parameter is null");
        }
        int index = 0;
        int size = MetafileRendererBase.owr;
        RectangleF destRect = ReadRectangleF(data, ref index, size);
        RectangleF srcRect = ReadRectangleF(data, ref index, size);
        // The whole flag word is taken as the container's GraphicsUnit.
        GraphicsUnit unit = (GraphicsUnit)flags;
        GraphicsContainer container = oxa().wgt(destRect, srcRect, unit);
        // PeekInt32 does not move the index. After the two rectangles the index already points at
        // the container id, so peeking is enough.
        int key = PeekInt32(data, ref index);
        // The container is kept under its id until the matching EndContainer record takes it back
        // out with uho.
        Objects.__nd4735e3a265e16eee03f5971(key, container);
    }

    /// <summary>
    /// Has no whk() check, unlike BeginContainer. The container id is the first integer of the
    /// payload.
    /// </summary>
    private void BeginContainerNoParams(byte[] data)
    {
        if (data == null)
        {
            throw new ArgumentNullException("parameter is null");
        }
        GraphicsContainer container = oxa().whs();
        int index = 0;
        int key = PeekInt32(data, ref index);
        Objects.__nd4735e3a265e16eee03f5971(key, container);
    }

    /// <summary>
    /// The clear colour is stored as four bytes in blue, green, red, alpha order; ReadColor
    /// reorders them.
    /// </summary>
    private void Clear(byte[] data)
    {
        if (data == null)
        {
            throw new ArgumentNullException("parameter is null");
        }
        int index = 0;
        Color color = ReadColor(data, ref index);
        oxa().wgt(color);
    }

    /// <summary>
    /// Returns without drawing when the id in the low flag byte does not resolve to a Pen,
    /// including when that id was never defined.
    /// </summary>
    private void DrawArc(byte[] data, int flags)
    {
        if (data == null)
        {
            throw new ArgumentNullException("parameter is null");
        }
        Pen pen = Objects.uhn(ObjectId(flags)) as Pen;
        if (pen == null)
        {
            return;
        }
        // The two angles are always read with owr-sized fields; only the bounding rectangle
        // follows the coordinate-size bit.
        int size = MetafileRendererBase.owr;
        int index = 0;
        float startAngle = __n4a44dc15364204a80fe80e90(data, index, size);
        index += size;
        float sweepAngle = __n4a44dc15364204a80fe80e90(data, index, size);
        index += size;
        // Switches to the size chosen by flag bit 0x4000 for the rectangle that follows.
        size = GetCoordinateSize(flags);
        RectangleF rect = ReadRectangleF(data, ref index, size);
        oxa().wgx(pen, rect, startAngle, sweepAngle);
    }

    /// <summary>
    /// The point count is a 32-bit integer; the points that follow use the size chosen by flag bit
    /// 0x4000.
    /// </summary>
    private void DrawBeziers(byte[] data, int flags)
    {
        if (data == null)
        {
            throw new ArgumentNullException("parameter is null");
        }
        Pen pen = Objects.uhn(ObjectId(flags)) as Pen;
        if (pen == null)
        {
            return;
        }
        int index = 0;
        int size = MetafileRendererBase.owp;
        int count = BitConverter.ToInt32(data, index);
        index += size;
        size = GetCoordinateSize(flags);
        PointF[] points = ReadPoints(data, ref index, count, size);
        oxa().wgz(pen, points);
    }

    /// <summary>
    /// Draws a closed cardinal curve with the pen from the flag id. The fill mode passed along is
    /// fixed at Winding and is not taken from the flags.
    /// </summary>
    private void DrawClosedCurve(byte[] data, int flags)
    {
        Pen pen = Objects.uhn(ObjectId(flags)) as Pen;
        int index = 0;
        // The tension is read with an owp-sized field here, while FillClosedCurve reads its
        // tension with owr.
        float tension = __n4a44dc15364204a80fe80e90(data, index, MetafileRendererBase.owp);
        index += MetafileRendererBase.owp;
        int count = BitConverter.ToInt32(data, index);
        index += MetafileRendererBase.owp;
        PointF[] points = ReadPoints(data, ref index, count, GetCoordinateSize(flags));
        PdfFillMode fillMode = PdfFillMode.Winding;
        oxa().wgt(pen, points, tension, fillMode);
    }

    /// <summary>
    /// Reads tension and offset, then moves past a third value, then reads the point count and the
    /// points.
    /// </summary>
    private void DrawCurve(byte[] data, int flags)
    {
        if (data == null)
        {
            throw new ArgumentNullException("parameter is null");
        }
        Pen pen = Objects.uhn(ObjectId(flags)) as Pen;
        int index = 0;
        float tension = __n4a44dc15364204a80fe80e90(data, index, MetafileRendererBase.owp);
        index += MetafileRendererBase.owp;
        float offset = __n4a44dc15364204a80fe80e90(data, index, MetafileRendererBase.owp);
        index += MetafileRendererBase.owp;
        __n4a44dc15364204a80fe80e90(data, index, MetafileRendererBase.owp);
        index += MetafileRendererBase.owp;
        int count = BitConverter.ToInt32(data, index);
        index += MetafileRendererBase.owp;
        PointF[] points = ReadPoints(data, ref index, count, GetCoordinateSize(flags));
        // When the last pen decoded had a custom end cap, its outline points go along with the
        // curve so the context can draw the cap; otherwise null is passed.
        PointF[] capPoints = null;
        if (yil != null)
        {
            capPoints = yil.PathPoints;
        }
        // The offset read as a float is truncated to an int, so 2.9 becomes 2.
        oxa().wgt(pen, points, capPoints, (int)offset, 1, tension);
    }

    /// <summary>
    /// Nothing is drawn when the flag id does not resolve to a Pen.
    /// </summary>
    private void DrawEllipse(byte[] data, int flags)
    {
        if (data == null)
        {
            throw new ArgumentNullException("parameter is null");
        }
        Pen pen = Objects.uhn(ObjectId(flags)) as Pen;
        if (pen == null)
        {
            return;
        }
        int index = 0;
        RectangleF rect = ReadRectangleF(data, ref index, GetCoordinateSize(flags));
        oxa().wgt(pen, rect);
    }

    /// <summary>
    /// Draws an image object into a destination rectangle. The source rectangle is always
    /// owr-sized; the destination follows flag bit 0x4000.
    /// </summary>
    private void DrawImage(byte[] data, int flags)
    {
        if (data == null)
        {
            throw new ArgumentNullException("parameter is null");
        }
        Image image = Objects.uhn(ObjectId(flags)) as Image;
        if (image == null)
        {
            return;
        }
        int index = 0;
        int size = MetafileRendererBase.owp;
        // A non-negative attributes id is looked up in the store, but the result is not used for
        // this record.
        int attributesKey = BitConverter.ToInt32(data, index);
        if (attributesKey >= 0)
        {
            Objects.uhn(attributesKey);
        }
        index += size;
        // The unit that applies to the source rectangle follows the attributes id.
        GraphicsUnit unit = (GraphicsUnit)BitConverter.ToInt32(data, index);
        index += size;
        size = MetafileRendererBase.owr;
        RectangleF srcRect = ReadRectangleF(data, ref index, size);
        size = GetCoordinateSize(flags);
        RectangleF destRect = ReadRectangleF(data, ref index, size);
        // Non-PNG bitmaps are re-encoded first; a null stream means no re-encoding was done, and
        // the original image is drawn.
        MemoryStream stream = EncodeImage(image);
        if (stream == null)
        {
            oxa().wgt(image, destRect, srcRect, unit);
            return;
        }
        // GDI+ requires the source stream of an image to stay open while the image is in use, so
        // the decoded image is disposed before its stream.
        Image encoded = Image.FromStream(stream);
        oxa().wgt(encoded, destRect, srcRect, unit);
        encoded.Dispose();
        stream.Dispose();
    }

    /// <summary>
    /// Like DrawImage, but the destination is a list of points and the image attributes object,
    /// when one is found, is passed to the context.
    /// </summary>
    private void DrawImagePoints(byte[] data, int flags)
    {
        if (data == null)
        {
            throw new ArgumentNullException("parameter is null");
        }
        Image image = Objects.uhn(ObjectId(flags)) as Image;
        if (image == null)
        {
            return;
        }
        int index = 0;
        int size = MetafileRendererBase.owp;
        int attributesKey = BitConverter.ToInt32(data, index);
        index += size;
        // A negative attributes id means no attributes. An id whose stored object is not an
        // ImageAttributes also gives null.
        ImageAttributes attributes = null;
        if (attributesKey >= 0)
        {
            attributes = Objects.uhn(attributesKey) as ImageAttributes;
        }
        GraphicsUnit unit = (GraphicsUnit)BitConverter.ToInt32(data, index);
        index += size;
        size = MetafileRendererBase.owr;
        RectangleF srcRect = ReadRectangleF(data, ref index, size);
        int count = BitConverter.ToInt32(data, index);
        index += size;
        size = GetCoordinateSize(flags);
        PointF[] points = ReadPoints(data, ref index, count, size);
        // The same re-encoding as in DrawImage, with the same order of disposal afterwards.
        MemoryStream stream = EncodeImage(image);
        if (stream == null)
        {
            oxa().wgt(image, points, srcRect, unit, attributes);
            return;
        }
        Image encoded = Image.FromStream(stream);
        oxa().wgt(encoded, points, srcRect, unit, attributes);
        encoded.Dispose();
        stream.Dispose();
    }

    /// <summary>
    /// Draws a polyline: a 32-bit count, then that many points in the size chosen by flag bit
    /// 0x4000.
    /// </summary>
    private void DrawLines(byte[] data, int flags)
    {
        if (data == null)
        {
            throw new ArgumentNullException("parameter is null");
        }
        Pen pen = Objects.uhn(ObjectId(flags)) as Pen;
        if (pen == null)
        {
            return;
        }
        int index = 0;
        int size = MetafileRendererBase.owp;
        int count = BitConverter.ToInt32(data, index);
        index += size;
        size = GetCoordinateSize(flags);
        PointF[] points = ReadPoints(data, ref index, count, size);
        oxa().wgt(pen, points);
    }

    /// <summary>
    /// The pen id comes from the first integer of the payload and the path id from the low flag
    /// byte. If either lookup fails, nothing is drawn.
    /// </summary>
    private void DrawPath(byte[] data, int flags)
    {
        if (data == null)
        {
            throw new ArgumentNullException("parameter is null");
        }
        Pen pen = Objects.uhn(BitConverter.ToInt32(data, 0)) as Pen;
        GraphicsPath path = Objects.uhn(ObjectId(flags)) as GraphicsPath;
        if (pen == null || path == null)
        {
            return;
        }
        oxa().wgt(pen, path);
    }

    /// <summary>
    /// Same layout as DrawArc, but hands the rectangle and angles to wgt instead of wgx.
    /// </summary>
    private void DrawPie(byte[] data, int flags)
    {
        if (data == null)
        {
            throw new ArgumentNullException("parameter is null");
        }
        Pen pen = Objects.uhn(ObjectId(flags)) as Pen;
        if (pen == null)
        {
            return;
        }
        int index = 0;
        int size = MetafileRendererBase.owr;
        float startAngle = __n4a44dc15364204a80fe80e90(data, index, size);
        index += size;
        float sweepAngle = __n4a44dc15364204a80fe80e90(data, index, size);
        index += size;
        size = GetCoordinateSize(flags);
        RectangleF rect = ReadRectangleF(data, ref index, size);
        oxa().wgt(pen, rect, startAngle, sweepAngle);
    }

    /// <summary>
    /// Draws rectangle outlines with the pen from the flag id.
    /// </summary>
    private void DrawRects(byte[] data, int flags)
    {
        if (data == null)
        {
            throw new ArgumentNullException("parameter is null");
        }
        Pen pen = Objects.uhn(ObjectId(flags)) as Pen;
        if (pen == null)
        {
            return;
        }
        int index = 0;
        int size = MetafileRendererBase.owp;
        int count = BitConverter.ToInt32(data, index);
        index += size;
        size = GetCoordinateSize(flags);
        // Checks that count rectangles of four fields each fit in the bytes left before
        // allocating. For example, 3 rectangles of 4-byte fields need 48 bytes after the count.
        CheckCount(data, index, count, 4 * size);
        RectangleF[] rects = new RectangleF[count];
        for (int i = 0; i < count; i++)
        {
            rects[i] = ReadRectangleF(data, ref index, size);
        }
        oxa().wgt(pen, rects);
    }

    /// <summary>
    /// Decodes a text record and chooses a font and a drawing path. Text the PDF font cannot cover
    /// may move to a fixed fallback family with a baseline shift; Devanagari text is drawn as
    /// filled glyph outlines; other text goes to the context's text call.
    /// </summary>
    private void DrawString(byte[] data, int flags)
    {
        if (data == null)
        {
            throw new ArgumentNullException("parameter is null");
        }
        int index = 0;
        int floatSize = MetafileRendererBase.owr;
        bool complexScript = false;
        bool ownsBrush;
        // The font comes from the object id in the low flag byte; the brush is either an inline
        // colour or a stored brush, as flag bit 0x8000 decides.
        Font font = Objects.uhl(ObjectId(flags));
        Brush brush = ReadBrush(data, ref index, flags, out ownsBrush);
        // Clears the flag that TryUseEmbeddedFont sets, so each string starts without an
        // embedded-font mark carried over from the previous record.
        oxa().wgz(false);
        int formatKey = BitConverter.ToInt32(data, index);
        index += MetafileRendererBase.owp;
        StringFormat format = null;
        if (formatKey >= 0)
        {
            format = Objects.uhn(formatKey) as StringFormat;
        }
        // The text length counts UTF-16 characters, not bytes.
        int length = BitConverter.ToInt32(data, index);
        index += MetafileRendererBase.owp;
        // The layout rectangle is always read with owr-sized fields, whatever the coordinate-size
        // bit says.
        RectangleF rect = ReadRectangleF(data, ref index, floatSize);
        // length*2 bytes of UTF-16LE become the text; a length of 5 reads 10 bytes.
        char[] chars = System.Text.Encoding.Unicode.GetChars(data, index, length * 2);
        string text = new string(chars);

        // The coverage checks below run only when the PdfStreamBytes test accepts the text.
        if (PdfStreamBytes.__ne7f6c011776e8db7cd330b54(text))
        {
            PdfFontBase pdfFont = new LanvoDex.Graphics.PdfTrueTypeFont(font);
            // When the PDF TrueType font built from the GDI font cannot render the text, a
            // replacement font is considered.
            if (!pdfFont.GetLineInFont(text))
            {
                // Right-to-left text moves to the fallback family at the same size and style. The
                // rectangle is shifted by the difference in baseline offset so the glyphs stay on
                // the same line.
                if (format != null && (format.FormatFlags & StringFormatFlags.DirectionRightToLeft) != 0)
                {
                    Font originalFont = font.Clone() as Font;
                    font = new Font("Microsoft YaHei", font.Size, font.Style);
                    // AdjustBaseline needs both fonts, so the original is cloned before the
                    // reassignment and disposed afterwards.
                    AdjustBaseline(originalFont, font, ref rect);
                    originalFont.Dispose();
                }
                else if (font.Name.ToLower().Equals("microsoft yahei") && !TryUseEmbeddedFont(ref font))
                {
                    Font originalFont = font.Clone() as Font;
                    font = new Font("Microsoft YaHei", font.Size, font.Style);
                    AdjustBaseline(originalFont, font, ref rect);
                    originalFont.Dispose();
                }
            }
            // Set only inside this branch, so Devanagari outline drawing applies only to text that
            // passed the PdfStreamBytes test.
            complexScript = ContainsDevanagari(text);
        }

        // A font already named as the fallback family is first matched against embedded fonts. If
        // none matches, it is recreated from the system family and its baseline is realigned.
        if (font.Name.ToLower().Equals("microsoft yahei") && !TryUseEmbeddedFont(ref font))
        {
            Font originalFont = font.Clone() as Font;
            try
            {
                font = new Font("Microsoft YaHei", font.Size, font.Style);
                AdjustBaseline(originalFont, font, ref rect);
                SizeF originalSize = MeasureText(text, originalFont, null);
                SizeF newSize = MeasureText(text, font, null);
                // Only bold text is narrowed. If the recreated font measures more than 0.75 points
                // wider than the original, its size drops in 0.01 steps until the excess is under
                // 0.75. For example, widths of 100 and 101.2 shrink the font until the new width
                // is below 100.75.
                if ((font.Style & FontStyle.Bold) == FontStyle.Bold && newSize.Width - originalSize.Width > 0.75)
                {
                    float fontSize = font.Size;
                    // The loop condition is a strict less-than against the original width plus
                    // 0.75, so it stops at the first size that fits.
                    while (newSize.Width - originalSize.Width >= 0.75)
                    {
                        fontSize -= 0.01f;
                        font = new Font(font.Name, fontSize, font.Style);
                        newSize = MeasureText(text, font, null);
                    }
                }
            }
            finally
            {
                if (originalFont != null)
                {
                    originalFont.Dispose();
                }
            }
        }

        // Devanagari text becomes a glyph outline path filled with the brush, so the context
        // receives shapes instead of characters.
        if (complexScript)
        {
            GraphicsPath path = new GraphicsPath();
            path.AddString(text, font.FontFamily, (int)font.Style, font.Size, rect, format);
            oxa().wgt(brush, path);
            path.Dispose();
        }
        else if (format != null && font != null && IsValidRect(rect))
        {
            // Text with a StringFormat and a layout rectangle that has no NaN field goes to the
            // context with the format.
            oxa().wgt(text, font, brush, rect, format);
        }
        else if (font != null && IsValidRect(rect))
        {
            // A zero-size rectangle with the fallback family grows the font in 0.5 steps until its
            // PDF measurement reaches the GDI font height. padding is GDI's measured height minus
            // font.Height, and gdiSize is not re-measured in the loop, so the target is the
            // original font.Height. For example, GDI height 19 and font.Height 16 give a target of
            // 16.
            if (rect.Width == 0f && rect.Height == 0f && font.Name.ToLower().Equals("microsoft yahei"))
            {
                using (Bitmap bitmap = new Bitmap(1, 1))
                using (Graphics graphics = Graphics.FromImage(bitmap))
                {
                    SizeF gdiSize = graphics.MeasureString(text, font);
                    SizeF pdfSize = new PdfTrueTypeFont(font).MeasureString(text);
                    float padding = gdiSize.Height - font.Height;
                    while (gdiSize.Height - padding > pdfSize.Height)
                    {
                        float grownSize = font.Size + 0.5f;
                        font = new Font(font.Name, grownSize, font.Style);
                        pdfSize = new PdfTrueTypeFont(font).MeasureString(text);
                    }
                }
            }
            // This call is reached only when the font is not null and the rectangle has no NaN
            // field; otherwise the string is not drawn.
            oxa().wgt(text, font, brush, rect);
        }
        // Only the temporary SolidBrush made from an inline colour is disposed here; stored
        // brushes stay in the store for later records.
        if (ownsBrush)
        {
            brush.Dispose();
            brush = null;
        }
    }

    /// <summary>
    /// Looks up the context's whn() font table, first by the lowercase original name plus the
    /// suffix wgx returns for the style, then by the bare name, so a style-specific entry is
    /// preferred. On a match it replaces the font with the first family of that entry's private
    /// collection, sets the embedded flag with wgz(true), and returns true.
    /// </summary>
    private bool TryUseEmbeddedFont(ref Font font)
    {
        string originalName = font.OriginalFontName.ToLowerInvariant();
        // The style suffix makes, for example, a bold face and a regular face of one family into
        // separate keys.
        string styledName = string.Concat(originalName, oxa().wgx(font.Style));
        if (oxa().whn().Count > 0 && oxa().whn().ContainsKey(styledName))
        {
            FontEntry entry = oxa().whn()[styledName];
            PrivateFontCollection fonts = entry.aijl();
            // The replacement keeps the size and style of the original; only the family changes.
            font = new Font(fonts.Families[0], font.Size, font.Style);
            oxa().wgz(true);
            return true;
        }
        // Falls back to the style-less key when no style-specific entry exists.
        if (oxa().whn().Count > 0 && oxa().whn().ContainsKey(originalName))
        {
            FontEntry entry = oxa().whn()[originalName];
            PrivateFontCollection fonts = entry.aijl();
            font = new Font(fonts.Families[0], font.Size, font.Style);
            oxa().wgz(true);
            return true;
        }
        return false;
    }

    /// <summary>
    /// Measures the tight bounds of the whole string in points. Null or empty text returns
    /// SizeF.Empty without creating any GDI objects.
    /// </summary>
    internal System.Drawing.SizeF MeasureText(string text, System.Drawing.Font font, System.Drawing.StringFormat format)
    {
        if (text == null || text.Length == 0)
        {
            return SizeF.Empty;
        }
        bool ownsFormat = false;
        // One character range over the whole string, so regions[0] is the bounds of all the text.
        CharacterRange[] ranges = new CharacterRange[] { new CharacterRange(0, text.Length) };
        RectangleF bounds = default(RectangleF);
        // Without a caller's format, a typographic one is built here and disposed at the end; a
        // format passed in is changed by SetMeasurableCharacterRanges but not disposed.
        if (format == null)
        {
            ownsFormat = true;
            format = CreateMeasureFormat();
        }
        format.SetMeasurableCharacterRanges(ranges);
        using (System.Drawing.Bitmap bitmap = new System.Drawing.Bitmap(1, 1))
        {
            // A 1×1 bitmap at 96 DPI gives a fixed resolution, so measurements do not depend on
            // the screen.
            bitmap.SetResolution(96f, 96f);
            using (System.Drawing.Graphics graphics = System.Drawing.Graphics.FromImage(bitmap))
            {
                // Measuring in points makes the results comparable with font sizes.
                graphics.PageUnit = System.Drawing.GraphicsUnit.Point;
                // The layout rectangle is int.MaxValue on each side so that no wrapping or
                // clipping affects the measurement.
                Region[] regions = graphics.MeasureCharacterRanges(text, font, new RectangleF(0, 0, int.MaxValue, int.MaxValue), format);
                bounds = regions[0].GetBounds(graphics);
                // Adds the leading offset a second time as right-hand space; a left offset of 1.5
                // and a width of 50 give 53.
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
    /// Builds a typographic format that also counts trailing spaces and turns off clipping, so
    /// measured widths include every character.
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
    /// Moves the rectangle by the difference between the two fonts' height times the wir/wja metric
    /// ratio. For example, height 12 at ratio 0.8 gives 9.6 and height 14 at ratio 0.75 gives 10.5,
    /// so Y decreases by 0.9.
    /// </summary>
    private void AdjustBaseline(Font originalFont, Font newFont, ref System.Drawing.RectangleF rect)
    {
        PdfFontBase originalPdfFont = new PdfTrueTypeFont(originalFont);
        PdfFontBase newPdfFont = new PdfTrueTypeFont(newFont);
        rect.Y += originalPdfFont.Height * (originalPdfFont.Metrics.wir / originalPdfFont.Metrics.wja)
            - newPdfFont.Height * (newPdfFont.Metrics.wir / newPdfFont.Metrics.wja);
    }

    /// <summary>
    /// Draws each character on its own at the position the record gives it, using the font from the
    /// flag id.
    /// </summary>
    private void DrawDriverString(byte[] data, int flags)
    {
        Font font = Objects.uhl(ObjectId(flags));
        int index = 0;
        int size = MetafileRendererBase.owr;
        bool ownsBrush;
        Brush brush = ReadBrush(data, ref index, flags, out ownsBrush);
        // Two 32-bit fields between the brush and the length are skipped without being read.
        index += MetafileRendererBase.owp;
        index += MetafileRendererBase.owp;
        int length = BitConverter.ToInt32(data, index);
        index += MetafileRendererBase.owp;
        // The character count is in UTF-16 units; the index then moves past the text to the
        // position array.
        char[] chars = System.Text.Encoding.Unicode.GetChars(data, index, length * 2);
        index += length * 2;
        PointF position = PointF.Empty;
        // Positions are read in step with the characters, one owr-sized point per character, so
        // the count of characters decides how many points are consumed.
        foreach (char ch in chars)
        {
            position = ReadPoint(data, ref index, size);
            // The zero-size layout box starts one em (in points) above the recorded point, so the
            // given Y sits at the bottom of the text line.
            RectangleF layoutRectangle = new RectangleF(position.X, position.Y - font.SizeInPoints, 0f, 0f);
            oxa().wgt(ch.ToString(), font, brush, layoutRectangle);
        }
        // As in DrawString, only an inline-colour brush is owned and disposed.
        if (ownsBrush)
        {
            brush.Dispose();
            brush = null;
        }
    }

    /// <summary>
    /// Skipped when whk() is true, matching BeginContainer. The first integer of the payload is the
    /// container id stored by BeginContainer or BeginContainerNoParams.
    /// </summary>
    private void EndContainer(byte[] data)
    {
        if (oxa().whk())
        {
            return;
        }
        if (data == null)
        {
            throw new ArgumentNullException("parameter is null");
        }
        int key = BitConverter.ToInt32(data, 0);
        // If the id holds no GraphicsContainer, null is passed to the context.
        GraphicsContainer container = Objects.uho(key) as GraphicsContainer;
        oxa().wgt(container);
    }

    /// <summary>
    /// Fills a closed cardinal curve. Flag bit 0x2000 selects Winding, otherwise Alternate; the
    /// brush is inline or stored as bit 0x8000 decides.
    /// </summary>
    private void FillClosedCurve(byte[] data, int flags)
    {
        FillMode fillMode = FillModeFromFlags(flags);
        int index = 0;
        Brush brush = ReadBrush(data, ref index, flags);
        float tension = __n4a44dc15364204a80fe80e90(data, index, MetafileRendererBase.owr);
        index += MetafileRendererBase.owr;
        int count = BitConverter.ToInt32(data, index);
        index += MetafileRendererBase.owp;
        int size = GetCoordinateSize(flags);
        PointF[] points = ReadPoints(data, ref index, count, size);
        oxa().wgt(brush, points, fillMode, tension);
    }

    /// <summary>
    /// Fills an ellipse whose bounding rectangle follows the brush field.
    /// </summary>
    private void FillEllipse(byte[] data, int flags)
    {
        if (data == null)
        {
            throw new ArgumentNullException("parameter is null");
        }
        int index = 0;
        Brush brush = ReadBrush(data, ref index, flags);
        int size = GetCoordinateSize(flags);
        RectangleF rect = ReadRectangleF(data, ref index, size);
        oxa().wgt(brush, rect);
    }

    /// <summary>
    /// The brush field is consumed even when the path lookup fails, and nothing is drawn for a
    /// missing path.
    /// </summary>
    private void FillPath(byte[] data, int flags)
    {
        if (data == null)
        {
            throw new ArgumentNullException("parameter is null");
        }
        GraphicsPath path = Objects.uhn(ObjectId(flags)) as GraphicsPath;
        int index = 0;
        Brush brush = ReadBrush(data, ref index, flags);
        if (path == null)
        {
            return;
        }
        oxa().wgt(brush, path);
    }

    /// <summary>
    /// Same field order as DrawPie (angles, then rectangle) after the brush; the rectangle goes to
    /// the context as separate components.
    /// </summary>
    private void FillPie(byte[] data, int flags)
    {
        if (data == null)
        {
            throw new ArgumentNullException("parameter is null");
        }
        int index = 0;
        Brush brush = ReadBrush(data, ref index, flags);
        int size = MetafileRendererBase.owr;
        float startAngle = __n4a44dc15364204a80fe80e90(data, index, size);
        index += size;
        float sweepAngle = __n4a44dc15364204a80fe80e90(data, index, size);
        index += size;
        size = GetCoordinateSize(flags);
        RectangleF rect = ReadRectangleF(data, ref index, size);
        oxa().wgt(brush, rect.X, rect.Y, rect.Width, rect.Height, startAngle, sweepAngle);
    }

    /// <summary>
    /// Fills a polygon: brush, a 32-bit point count, then the points.
    /// </summary>
    private void FillPolygon(byte[] data, int flags)
    {
        if (data == null)
        {
            throw new ArgumentNullException("parameter is null");
        }
        int index = 0;
        Brush brush = ReadBrush(data, ref index, flags);
        int size = MetafileRendererBase.owp;
        int count = BitConverter.ToInt32(data, index);
        index += size;
        size = GetCoordinateSize(flags);
        PointF[] points = ReadPoints(data, ref index, count, size);
        oxa().wgt(brush, points);
    }

    /// <summary>
    /// Fills rectangles, subject to the yim gate below.
    /// </summary>
    private void FillRects(byte[] data, int flags)
    {
        if (data == null)
        {
            throw new ArgumentNullException("parameter is null");
        }
        int index = 0;
        Brush brush = ReadBrush(data, ref index, flags);
        int size = MetafileRendererBase.owp;
        int count = BitConverter.ToInt32(data, index);
        index += size;
        size = GetCoordinateSize(flags);
        CheckCount(data, index, count, 4 * size);
        RectangleF[] rects = new RectangleF[count];
        for (int i = 0; i < count; i++)
        {
            rects[i] = ReadRectangleF(data, ref index, size);
        }
        // While yim is true, each FillRects is tested. A brush that is not solid, or a solid
        // colour with any channel at 255, skips this record and turns the gate off for good; a
        // colour with no channel at 255, such as (0,0,0), is drawn and leaves the gate on. For
        // example, a white fill (255,255,255) is dropped and every later FillRects is drawn.
        if (yim)
        {
            SolidBrush solidBrush = brush as SolidBrush;
            if (solidBrush == null
                || solidBrush.Color.R == 255
                || solidBrush.Color.G == 255
                || solidBrush.Color.B == 255)
            {
                yim = false;
                return;
            }
        }
        oxa().wgt(brush, rects);
    }

    /// <summary>
    /// The brush comes from the payload and the region from the flag id; nothing is drawn if the
    /// region is missing.
    /// </summary>
    private void FillRegion(byte[] data, int flags)
    {
        if (data == null)
        {
            throw new ArgumentNullException("parameter is null");
        }
        int index = 0;
        Brush brush = ReadBrush(data, ref index, flags);
        Region region = Objects.uhn(ObjectId(flags)) as Region;
        if (region == null)
        {
            return;
        }
        oxa().wgt(brush, region);
    }

    /// <summary>
    /// Multiplies the world transform by the six-element matrix in the payload, in the order given
    /// by flag bit 0x2000.
    /// </summary>
    private void MultiplyWorldTransform(byte[] data, int flags)
    {
        if (data == null)
        {
            throw new ArgumentNullException("parameter is null");
        }
        int index = 0;
        int size = MetafileRendererBase.owr;
        Matrix matrix = ReadMatrix(data, ref index, size);
        MatrixOrder order = MatrixOrderFromFlags(flags);
        oxa().wgt(matrix, order);
    }

    /// <summary>
    /// Decodes an object definition and stores it under its id. Records of a type not listed, and
    /// readers that return null, add nothing, so any object already stored under that id is left in
    /// place.
    /// </summary>
    private void ProcessObject(byte[] data, int flags)
    {
        if (data == null)
        {
            throw new ArgumentNullException("parameter is null");
        }
        // The object type occupies the high byte of the flags; for example, flags 0x0203 give type
        // value 0x0200 and id 3.
        ObjectType objectType = (ObjectType)(flags & 0xff00);
        int key = ObjectId(flags);
        int index = 0;
        object value = null;
        switch (objectType)
        {
            case ObjectType.Brush:
                value = ReadBrushObject(data, ref index);
                break;
            case ObjectType.Pen:
                value = ReadPen(data, ref index);
                break;
            case ObjectType.Path:
                value = ReadPath(data, ref index);
                break;
            case ObjectType.Region:
                value = ReadRegion(data, ref index);
                break;
            case ObjectType.Image:
                value = ReadImage(data, ref index);
                break;
            case ObjectType.Font:
                value = ReadFont(data, ref index);
                break;
            case ObjectType.StringFormat:
                value = ReadStringFormat(data, ref index);
                break;
        }
        if (value != null)
        {
            Objects.uhm(key, value);
        }
    }

    /// <summary>
    /// Moves the clip by the two owr-sized offsets that start the payload.
    /// </summary>
    private void OffsetClip(byte[] data)
    {
        if (data == null)
        {
            throw new ArgumentNullException("parameter is null");
        }
        int index = 0;
        int size = MetafileRendererBase.owr;
        float dx = __n4a44dc15364204a80fe80e90(data, index, size);
        index += size;
        float dy = __n4a44dc15364204a80fe80e90(data, index, size);
        index += size;
        oxa().wgt(dx, dy);
    }

    /// <summary>
    /// The payload only has to be non-null; no bytes of it are read.
    /// </summary>
    private void ResetClip(byte[] data)
    {
        if (data == null)
        {
            throw new ArgumentNullException("parameter is null");
        }
        oxa().wht();
    }

    private void ResetWorldTransform(byte[] data)
    {
        if (data == null)
        {
            throw new ArgumentNullException("parameter is null");
        }
        oxa().whu();
    }

    /// <summary>
    /// Takes back the GraphicsState stored by Save under the same id; if the id holds anything
    /// else, null reaches the context.
    /// </summary>
    private void Restore(byte[] data)
    {
        if (data == null)
        {
            throw new ArgumentNullException("parameter is null");
        }
        int key = BitConverter.ToInt32(data, 0);
        GraphicsState state = Objects.uho(key) as GraphicsState;
        oxa().wgt(state);
    }

    /// <summary>
    /// The angle is the only payload field; the multiply order comes from flag bit 0x2000.
    /// </summary>
    private void RotateWorldTransform(byte[] data, int flags)
    {
        if (data == null)
        {
            throw new ArgumentNullException("parameter is null");
        }
        int index = 0;
        int size = MetafileRendererBase.owr;
        float angle = __n4a44dc15364204a80fe80e90(data, index, size);
        MatrixOrder order = MatrixOrderFromFlags(flags);
        oxa().wgt(angle, order);
    }

    /// <summary>
    /// Stores the state returned by whv() under the id in the payload, for the matching Restore
    /// record.
    /// </summary>
    private void Save(byte[] data)
    {
        if (data == null)
        {
            throw new ArgumentNullException("parameter is null");
        }
        int key = BitConverter.ToInt32(data, 0);
        Objects.__nd4735e3a265e16eee03f5971(key, oxa().whv());
    }

    /// <summary>
    /// The x and y scale factors are consecutive owr-sized fields.
    /// </summary>
    private void ScaleWorldTransform(byte[] data, int flags)
    {
        if (data == null)
        {
            throw new ArgumentNullException("parameter is null");
        }
        int index = 0;
        int size = MetafileRendererBase.owr;
        float sx = __n4a44dc15364204a80fe80e90(data, index, size);
        index += size;
        float sy = __n4a44dc15364204a80fe80e90(data, index, size);
        index += size;
        MatrixOrder order = MatrixOrderFromFlags(flags);
        oxa().wgx(sx, sy, order);
    }

    /// <summary>
    /// The anti-alias mode is accepted but not applied; only the null check runs.
    /// </summary>
    private void SetAntiAliasMode(byte[] data, int flags)
    {
        if (data == null)
        {
            throw new ArgumentNullException("parameter is null");
        }
    }

    /// <summary>
    /// The combine mode is in flag bits 8 to 15 and the path id in bits 0 to 7. The path taken from
    /// the store is disposed when the using block ends.
    /// </summary>
    private void SetClipPath(byte[] data, int flags)
    {
        if (data == null)
        {
            throw new ArgumentNullException("parameter is null");
        }
        CombineMode mode = CombineModeFromFlags(flags);
        using (GraphicsPath path = Objects.uhn(ObjectId(flags)) as GraphicsPath)
        {
            if (path != null)
            {
                oxa().wgt(path, mode);
            }
        }
    }

    /// <summary>
    /// The rectangle is always owr-sized; the combine mode comes from flag bits 8 to 15.
    /// </summary>
    private void SetClipRect(byte[] data, int flags)
    {
        if (data == null)
        {
            throw new ArgumentNullException("parameter is null");
        }
        int index = 0;
        int size = MetafileRendererBase.owr;
        RectangleF rect = ReadRectangleF(data, ref index, size);
        CombineMode mode = CombineModeFromFlags(flags);
        oxa().wgt(rect, mode);
    }

    /// <summary>
    /// Missing regions, and regions that are empty when measured against the store's uhl() value,
    /// leave the clip unchanged.
    /// </summary>
    private void SetClipRegion(byte[] data, int flags)
    {
        if (data == null)
        {
            throw new ArgumentNullException("parameter is null");
        }
        CombineMode mode = CombineModeFromFlags(flags);
        Region region = Objects.uhn(ObjectId(flags)) as Region;
        if (region == null)
        {
            return;
        }
        if (region.IsEmpty(Objects.uhl()))
        {
            return;
        }
        oxa().wgt(region, mode);
    }

    /// <summary>
    /// The page unit is in the flags and the scale is the first float of the payload. World units
    /// are ignored, Point is kept, and every other unit is recorded as Pixel.
    /// </summary>
    private void SetPageTransform(byte[] data, int flags)
    {
        if (data == null)
        {
            throw new ArgumentNullException("parameter is null");
        }
        GraphicsUnit pageUnit = (GraphicsUnit)flags;
        float scale = BitConverter.ToSingle(data, 0);
        if (pageUnit == GraphicsUnit.World)
        {
            return;
        }
        GraphicsContext context = oxa();
        context.wgx(pageUnit == GraphicsUnit.Point ? pageUnit : GraphicsUnit.Pixel);
        // The scale multiplies the current one instead of replacing it: a current scale of 1.5 and
        // a record scale of 2 give 3.
        oxa().wgt(oxa().whf() * scale);
    }

    /// <summary>
    /// The origin is two 32-bit integers, x then y.
    /// </summary>
    private void SetRenderingOrigin(byte[] data)
    {
        if (data == null)
        {
            throw new ArgumentNullException("parameter is null");
        }
        int index = 0;
        int size = MetafileRendererBase.owp;
        int x = BitConverter.ToInt32(data, index);
        index += size;
        int y = BitConverter.ToInt32(data, index);
        Point point = new Point(x, y);
        oxa().wgt(point);
    }

    /// <summary>
    /// The whole flag word is taken as the TextRenderingHint and set on the object returned by
    /// whc().
    /// </summary>
    private void SetTextRenderingHint(int flags)
    {
        TextRenderingHint hint = (TextRenderingHint)flags;
        oxa().whc().TextRenderingHint = hint;
    }

    /// <summary>
    /// Replaces the world transform with the six-element matrix at the start of the payload.
    /// </summary>
    private void SetWorldTransform(byte[] data)
    {
        int index = 0;
        int size = MetafileRendererBase.owr;
        Matrix matrix = ReadMatrix(data, ref index, size);
        oxa().wgx(matrix);
    }

    /// <summary>
    /// Translates by dx, dy in the order given by flag bit 0x2000.
    /// </summary>
    private void TranslateWorldTransform(byte[] data, int flags)
    {
        if (data == null)
        {
            throw new ArgumentNullException("parameter is null");
        }
        int index = 0;
        int size = MetafileRendererBase.owr;
        float dx = __n4a44dc15364204a80fe80e90(data, index, size);
        index += size;
        float dy = __n4a44dc15364204a80fe80e90(data, index, size);
        index += size;
        MatrixOrder order = MatrixOrderFromFlags(flags);
        oxa().wgt(dx, dy, order);
    }

    /// <summary>
    /// Decodes a pen. After the fixed fields, optional fields appear in a fixed order, each present
    /// only when its PenFlags bit is set, so the tests must stay in this order for the index to
    /// line up.
    /// </summary>
    private Pen ReadPen(byte[] data, ref int index)
    {
        if (data == null)
        {
            throw new ArgumentNullException("parameter is null");
        }
        // Cleared first, so the cap outline always belongs to the pen decoded last, or is null if
        // that pen has no custom end cap.
        yil = null;
        // The leading version value is kept; the custom end cap scan below uses it as a marker.
        int version = BitConverter.ToInt32(data, index);
        index += MetafileRendererBase.owp;
        index += MetafileRendererBase.owp;
        int floatSize = MetafileRendererBase.owr;
        PenFlags penFlags = (PenFlags)BitConverter.ToInt32(data, index);
        index += MetafileRendererBase.owp;
        index += MetafileRendererBase.owp;
        float width = __n4a44dc15364204a80fe80e90(data, index, floatSize);
        index += floatSize;
        // The colour comes from the brush decoded at the end of the record, so the pen starts with
        // Color.Empty.
        Pen pen = new Pen(Color.Empty, width);
        if ((penFlags & PenFlags.Transform) != 0)
        {
            pen.Transform = ReadMatrix(data, ref index, MetafileRendererBase.owr);
        }
        if ((penFlags & PenFlags.StartCap) != 0)
        {
            LineCap startCap = (LineCap)BitConverter.ToInt32(data, index);
            index += MetafileRendererBase.owp;
            pen.StartCap = startCap;
        }
        if ((penFlags & PenFlags.EndCap) != 0)
        {
            LineCap endCap = (LineCap)BitConverter.ToInt32(data, index);
            index += MetafileRendererBase.owp;
            pen.EndCap = endCap;
        }
        if ((penFlags & PenFlags.LineJoin) != 0)
        {
            LineJoin lineJoin = (LineJoin)BitConverter.ToInt32(data, index);
            index += MetafileRendererBase.owp;
            pen.LineJoin = lineJoin;
        }
        if ((penFlags & PenFlags.MiterLimit) != 0)
        {
            float miterLimit = BitConverter.ToSingle(data, index);
            index += MetafileRendererBase.owr;
            pen.MiterLimit = miterLimit;
        }
        if ((penFlags & PenFlags.DashStyle) != 0)
        {
            DashStyle dashStyle = (DashStyle)BitConverter.ToInt32(data, index);
            index += MetafileRendererBase.owp;
            pen.DashStyle = dashStyle;
        }
        if ((penFlags & PenFlags.DashCap) != 0)
        {
            DashCap dashCap = (DashCap)BitConverter.ToInt32(data, index);
            index += MetafileRendererBase.owp;
            pen.DashCap = dashCap;
        }
        if ((penFlags & PenFlags.DashOffset) != 0)
        {
            float dashOffset = BitConverter.ToSingle(data, index);
            index += MetafileRendererBase.owr;
            pen.DashOffset = dashOffset;
        }
        if ((penFlags & PenFlags.DashPattern) != 0)
        {
            pen.DashPattern = ReadFloatArray(data, ref index, MetafileRendererBase.owr);
        }
        if ((penFlags & PenFlags.Alignment) != 0)
        {
            PenAlignment alignment = (PenAlignment)BitConverter.ToInt32(data, index);
            index += MetafileRendererBase.owp;
            pen.Alignment = alignment;
        }
        if ((penFlags & PenFlags.CompoundArray) != 0)
        {
            pen.CompoundArray = ReadFloatArray(data, ref index, MetafileRendererBase.owr);
        }
        // A custom start cap is skipped as a block: its byte length, then that many bytes.
        if ((penFlags & PenFlags.CustomStartCap) != 0)
        {
            int capSize = BitConverter.ToInt32(data, index);
            index += MetafileRendererBase.owp;
            index += capSize;
        }
        // For a custom end cap, four integers are skipped and the next one is read as the LineCap
        // to use.
        if ((penFlags & PenFlags.CustomEndCap) != 0)
        {
            BitConverter.ToInt32(data, index);
            index += MetafileRendererBase.owp;
            index += MetafileRendererBase.owp;
            index += MetafileRendererBase.owp;
            index += MetafileRendererBase.owp;
            LineCap endCap = (LineCap)BitConverter.ToInt32(data, index);
            int marker;
            // Then the index moves forward four bytes at a time until it reaches an integer equal
            // to the pen's version value, which is where the cap data resumes. If no such value
            // follows, the read runs off the buffer and throws.
            do
            {
                index += MetafileRendererBase.owp;
                marker = BitConverter.ToInt32(data, index);
            }
            while (marker != version);
            // The pen's own flag word is passed, so its 0x4000 bit decides the size of the cap
            // points.
            GraphicsPath capPath = ReadCustomCapPath(data, ref index, (int)penFlags);
            yil = new GraphicsPath(capPath.PathPoints, capPath.PathTypes);
            pen.Width = width;
            pen.EndCap = endCap;
        }
        // The pen's brush data comes last; an unknown brush type leaves the pen's brush as
        // returned by ReadBrushObject.
        pen.Brush = ReadBrushObject(data, ref index);
        return pen;
    }

    /// <summary>
    /// Reads a cap outline: one skipped integer, the point count, another skipped integer, the
    /// points, then one type byte per point.
    /// </summary>
    private GraphicsPath ReadCustomCapPath(byte[] data, ref int index, int flags)
    {
        index += MetafileRendererBase.owp;
        int count = BitConverter.ToInt32(data, index);
        index += MetafileRendererBase.owp;
        BitConverter.ToInt32(data, index);
        index += MetafileRendererBase.owp;
        PointF[] points = ReadPoints(data, ref index, count, GetCoordinateSize(flags));
        byte[] types = new byte[count];
        Array.Copy(data, index, types, 0, count);
        GraphicsPath path = new GraphicsPath(points, types);
        index += count;
        return path;
    }

    /// <summary>
    /// Decodes an image object. Format 0 returns null, so ProcessObject stores nothing for it.
    /// </summary>
    private Image ReadImage(byte[] data, ref int index)
    {
        if (data == null)
        {
            throw new ArgumentNullException("parameter is null");
        }
        index += MetafileRendererBase.owp;
        int size = MetafileRendererBase.owp;
        Image image = null;
        ObjectImageFormat format = (ObjectImageFormat)BitConverter.ToInt32(data, index);
        index += size;
        // The format value is compared as a raw integer, so a zero format returns before any size
        // fields are read.
        if ((int)format == 0)
        {
            return image;
        }
        bool rawPixels = false;
        int length = 0;
        if (format == ObjectImageFormat.Bitmap)
        {
            int width = BitConverter.ToInt32(data, index);
            index += size;
            int height = BitConverter.ToInt32(data, index);
            index += size;
            int stride = BitConverter.ToInt32(data, index);
            index += size;
            PixelFormat pixelFormat = (PixelFormat)BitConverter.ToInt32(data, index);
            index += size;
            // Pixel data is taken raw only when width, height and stride are all non-zero;
            // otherwise the rest of the buffer is decoded as an encoded image.
            rawPixels = width != 0 && height != 0 && stride != 0;
            index += MetafileRendererBase.owp;
            if (rawPixels)
            {
                // Requires height rows of stride bytes to be present: height 10 with stride 400
                // needs 4000 bytes after the index.
                CheckCount(data, index, height, stride);
                length = stride * height;
                byte[] pixels = new byte[length];
                Array.Copy(data, index, pixels, 0, length);
                Bitmap bitmap = new Bitmap(width, height, pixelFormat);
                BitmapData bitmapData = bitmap.LockBits(new Rectangle(0, 0, width, height), ImageLockMode.ReadWrite, pixelFormat);
                // Each row copies the smaller of the source stride and GDI's stride, so a padded
                // source row never writes past a destination row.
                int rowSize = Math.Min(stride, Math.Abs(bitmapData.Stride));
                for (int row = 0; row < height; row++)
                {
                    // Row addresses start from Scan0 and step by GDI's signed stride, so bottom-up
                    // bitmaps with a negative stride are filled correctly.
                    IntPtr target = new IntPtr(bitmapData.Scan0.ToInt64() + (long)row * bitmapData.Stride);
                    Marshal.Copy(pixels, row * stride, target, rowSize);
                }
                bitmap.UnlockBits(bitmapData);
                image = bitmap;
            }
            else
            {
                // A bitmap without raw pixels takes every remaining byte as its encoded data.
                length = data.Length - index;
            }
        }
        else if (format == ObjectImageFormat.Metafile)
        {
            // For a metafile image, one integer is skipped and the next gives the byte length of
            // the embedded data.
            index += MetafileRendererBase.owp;
            length = BitConverter.ToInt32(data, index);
            index += MetafileRendererBase.owp;
        }
        // A format other than bitmap or metafile leaves length at 0; the empty stream then makes
        // Image.FromStream throw, and EnumerateRecord's catch absorbs it.
        if (!rawPixels)
        {
            // The stream wraps the record buffer and is left open, because the decoded image needs
            // its stream for as long as the image lives.
            MemoryStream stream = new MemoryStream(data, index, length);
            image = Image.FromStream(stream);
        }
        return image;
    }

    /// <summary>
    /// Decodes a path: version, point count, path flags, the points, one type byte per point, then
    /// padding to a 4-byte boundary.
    /// </summary>
    private GraphicsPath ReadPath(byte[] data, ref int index)
    {
        if (data == null)
        {
            throw new ArgumentNullException("parameter is null");
        }
        index += MetafileRendererBase.owp;
        GraphicsPath path = null;
        int count = BitConverter.ToInt32(data, index);
        index += MetafileRendererBase.owp;
        int pathFlags = BitConverter.ToInt32(data, index);
        index += MetafileRendererBase.owp;
        FillMode fillMode = FillModeFromFlags(pathFlags);
        // A count of zero or less gives an empty path with no point data read.
        if (count <= 0)
        {
            path = new GraphicsPath();
        }
        else
        {
            int size = GetCoordinateSize(pathFlags);
            PointF[] points = ReadPoints(data, ref index, count, size);
            byte[] types = new byte[count];
            Array.Copy(data, index, types, 0, count);
            path = new GraphicsPath(points, types);
            index += count;
            // The type bytes are padded to a multiple of four: 5 types use 5 bytes plus 3 padding,
            // so 8 bytes in total.
            int padding = count % 4;
            if (padding > 0)
            {
                index += 4 - padding;
            }
        }
        path.FillMode = fillMode;
        return path;
    }

    /// <summary>
    /// Decodes a region: a node count, combine modes, the first node as the base, then each further
    /// node combined into the result.
    /// </summary>
    private Region ReadRegion(byte[] data, ref int index)
    {
        if (data == null)
        {
            throw new ArgumentNullException("parameter is null");
        }
        Region region = null;
        index += MetafileRendererBase.owp;
        int size = MetafileRendererBase.owp;
        int count = BitConverter.ToInt32(data, index);
        index += size;
        // Half of the stored count is used as the number of combine modes; a stored count of 4
        // gives 2 modes.
        count /= 2;
        // Each mode is a 4-byte integer, so the modes must fit in the bytes that remain.
        CheckCount(data, index, count, size);
        CombineMode[] modes = new CombineMode[count];
        for (int i = 0; i < count; i++)
        {
            CombineMode mode = (CombineMode)BitConverter.ToInt32(data, index);
            index += size;
            // Modes are stored back to front: modes read as m0, m1 end up as [m1, m0], and
            // modes[0] is applied to the second node read.
            modes[modes.Length - 1 - i] = mode;
        }
        region = ReadRegionNode(data, ref index, size);
        // A region with no modes, or with no bytes after the first node, is returned as the first
        // node alone.
        if (index >= data.Length || modes.Length <= 0)
        {
            return region;
        }
        for (int i = 0; i < modes.Length; i++)
        {
            if (index >= data.Length)
            {
                break;
            }
            // Stops early if the buffer runs out, so a short record combines only the nodes
            // actually present.
            Region node = ReadRegionNode(data, ref index, size);
            region = CombineRegions(region, node, modes[i]);
        }
        return region;
    }

    /// <summary>
    /// Decodes a font: version, em size, unit, style, a skipped field, the family-name length in
    /// characters, and the UTF-16 name.
    /// </summary>
    private Font ReadFont(byte[] data, ref int index)
    {
        if (data == null)
        {
            throw new ArgumentNullException("parameter is null");
        }
        index += MetafileRendererBase.owp;
        int floatSize = MetafileRendererBase.owr;
        float emSize = __n4a44dc15364204a80fe80e90(data, index, floatSize);
        index += floatSize;
        // The em size is divided by the current scale from whf(): 24 at scale 2 becomes 12, which
        // keeps the later scaling from enlarging the text twice.
        emSize /= oxa().whf();
        GraphicsUnit unit = (GraphicsUnit)BitConverter.ToInt32(data, index);
        index += MetafileRendererBase.owp;
        FontStyle style = (FontStyle)BitConverter.ToInt32(data, index);
        index += MetafileRendererBase.owp;
        index += MetafileRendererBase.owp;
        int length = BitConverter.ToInt32(data, index);
        index += MetafileRendererBase.owp;
        // The length is in characters; shifting left by one converts it to bytes, so 6 characters
        // read 12 bytes.
        int byteCount = length << 1;
        char[] chars = System.Text.Encoding.Unicode.GetChars(data, index, byteCount);
        index += byteCount;
        string familyName = new string(chars);
        return new Font(familyName, emSize, style, unit);
    }

    /// <summary>
    /// Decodes a string format. Fields are read in record order: flags, a skipped language field,
    /// alignments, digit substitution, first tab offset and hotkey prefix, 12 skipped bytes,
    /// trimming, and then the counts of tab stops and measurable ranges followed by their data.
    /// </summary>
    private StringFormat ReadStringFormat(byte[] data, ref int index)
    {
        if (data == null)
        {
            throw new ArgumentNullException("parameter is null");
        }
        index += MetafileRendererBase.owp;
        int size = MetafileRendererBase.owp;
        int value = BitConverter.ToInt32(data, index);
        index += size;
        StringFormat format = new StringFormat((StringFormatFlags)value);
        index += size;
        value = BitConverter.ToInt32(data, index);
        index += size;
        format.Alignment = (StringAlignment)value;
        value = BitConverter.ToInt32(data, index);
        index += size;
        format.LineAlignment = (StringAlignment)value;
        value = BitConverter.ToInt32(data, index);
        index += size;
        StringDigitSubstitute substitute = (StringDigitSubstitute)value;
        // Only the low 16 bits of the digit-substitution language are kept.
        int language = BitConverter.ToInt32(data, index) & 0xffff;
        index += size;
        format.SetDigitSubstitution(language, substitute);
        float firstTabOffset = BitConverter.ToSingle(data, index);
        index += MetafileRendererBase.owr;
        value = BitConverter.ToInt32(data, index);
        index += size;
        format.HotkeyPrefix = (HotkeyPrefix)value;
        index += 12;
        value = BitConverter.ToInt32(data, index);
        index += size;
        format.Trimming = (StringTrimming)value;
        int tabStopCount = BitConverter.ToInt32(data, index);
        index += size;
        int rangeCount = BitConverter.ToInt32(data, index);
        index += size;
        // The tab stops use the first tab offset read earlier; a count of zero leaves the format's
        // default tabs.
        if (tabStopCount > 0)
        {
            CheckCount(data, index, tabStopCount, MetafileRendererBase.owr);
            float[] tabStops = new float[tabStopCount];
            for (int i = 0; i < tabStopCount; i++)
            {
                tabStops[i] = BitConverter.ToSingle(data, index);
                index += MetafileRendererBase.owr;
            }
            format.SetTabStops(firstTabOffset, tabStops);
        }
        if (rangeCount > 0)
        {
            CheckCount(data, index, rangeCount, 2 * MetafileRendererBase.owp);
            CharacterRange[] ranges = new CharacterRange[rangeCount];
            for (int i = 0; i < rangeCount; i++)
            {
                int first = BitConverter.ToInt32(data, index);
                index += MetafileRendererBase.owp;
                int last = BitConverter.ToInt32(data, index);
                index += MetafileRendererBase.owp;
                // Ranges are stored as first and last positions and converted to start and length:
                // first 2 and last 7 give CharacterRange(2, 5).
                ranges[i] = new CharacterRange(first, last - first);
            }
            format.SetMeasurableCharacterRanges(ranges);
        }
        return format;
    }

    /// <summary>
    /// Skips the version, reads the brush type and calls the matching reader. An unlisted type
    /// returns null without reading any further.
    /// </summary>
    private Brush ReadBrushObject(byte[] data, ref int index)
    {
        index += MetafileRendererBase.owp;
        BrushType type = (BrushType)BitConverter.ToInt32(data, index);
        index += MetafileRendererBase.owp;
        Brush brush = null;
        switch (type)
        {
            case BrushType.SolidBrush:
                brush = new SolidBrush(ReadColor(data, ref index));
                break;
            case BrushType.HatchBrush:
                brush = ReadHatchBrush(data, ref index);
                break;
            case BrushType.TextureBrush:
                brush = ReadTextureBrush(data, ref index);
                break;
            case BrushType.PathGradientBrush:
                brush = ReadPathGradientBrush(data, ref index);
                break;
            case BrushType.LienarGradientBrush:
                brush = ReadLinearGradientBrush(data, ref index);
                break;
        }
        return brush;
    }

    /// <summary>
    /// Reads the hatch style, then the foreground and background colours in blue, green, red, alpha
    /// byte order.
    /// </summary>
    private Brush ReadHatchBrush(byte[] data, ref int index)
    {
        if (data == null)
        {
            throw new ArgumentNullException("parameter is null");
        }
        int size = MetafileRendererBase.owp;
        HatchStyle style = (HatchStyle)BitConverter.ToInt32(data, index);
        index += size;
        Color foreColor = ReadColor(data, ref index);
        Color backColor = ReadColor(data, ref index);
        return new HatchBrush(style, foreColor, backColor);
    }

    /// <summary>
    /// Decodes a linear gradient. Four colours are always read to keep the index aligned, but only
    /// the first two set the gradient's endpoints, and the angle is 0.
    /// </summary>
    private Brush ReadLinearGradientBrush(byte[] data, ref int index)
    {
        if (data == null)
        {
            throw new ArgumentNullException("parameter is null");
        }
        int colorCount = 4;
        GradientBrushFlags flags = ReadGradientFlags(data, ref index);
        WrapMode wrapMode = ReadWrapMode(data, ref index);
        int size = MetafileRendererBase.owr;
        RectangleF rect = ReadRectangleF(data, ref index, size);
        Color[] colors = new Color[colorCount];
        for (int i = 0; i < colorCount; i++)
        {
            colors[i] = ReadColor(data, ref index);
        }
        // The rectangle gives the gradient's start and end; any rotation comes from the optional
        // transform instead of an angle.
        LinearGradientBrush brush = new LinearGradientBrush(rect, colors[0], colors[1], 0f);
        brush.Blend = new Blend();
        brush.WrapMode = wrapMode;
        // Brush flag bits: 2 is a transform, 8 blend factors, 4 interpolation colours and 128
        // gamma correction. Each optional block is read only when its bit is set, in this order.
        if (((int)flags & 2) > 0)
        {
            brush.Transform = ReadMatrix(data, ref index, size);
        }
        if (((int)flags & 8) > 0)
        {
            float[] positions;
            float[] factors;
            index = ReadBlend(data, index, MetafileRendererBase.owr, out positions, out factors);
            Blend blend = new Blend();
            blend.Factors = factors;
            blend.Positions = positions;
            brush.Blend = blend;
        }
        // Interpolation colours are also skipped when the index has already reached the end of the
        // buffer.
        if (((int)flags & 4) > 0 && index < data.Length)
        {
            brush.InterpolationColors = ReadColorBlend(data, ref index, MetafileRendererBase.owr);
        }
        brush.GammaCorrection = ((int)flags & 128) > 0;
        return brush;
    }

    /// <summary>
    /// Decodes a path gradient: flags, wrap mode, centre colour and point, the surround colours,
    /// then the boundary path and the optional blocks selected by GradientBrushFlags.
    /// </summary>
    private Brush ReadPathGradientBrush(byte[] data, ref int index)
    {
        if (data == null)
        {
            throw new ArgumentNullException("parameter is null");
        }
        GradientBrushFlags flags = ReadGradientFlags(data, ref index);
        WrapMode wrapMode = ReadWrapMode(data, ref index);
        Color centerColor = ReadColor(data, ref index);
        PointF centerPoint = ReadPoint(data, ref index, MetafileRendererBase.owr);
        int colorCount = BitConverter.ToInt32(data, index);
        index += MetafileRendererBase.owp;
        // Each surround colour takes 4 bytes, so 3 colours need 12 bytes after the count.
        CheckCount(data, index, colorCount, 4);
        Color[] surroundColors = new Color[colorCount];
        for (int i = 0; i < colorCount; i++)
        {
            surroundColors[i] = ReadColor(data, ref index);
        }
        // The integer before the boundary path is moved past without being used.
        BitConverter.ToInt32(data, index);
        index += MetafileRendererBase.owp;
        GraphicsPath path = ReadPath(data, ref index);
        // The brush is built from the boundary path's points; the path's point types are not
        // passed.
        PathGradientBrush brush = new PathGradientBrush(path.PathPoints, wrapMode);
        brush.CenterColor = centerColor;
        brush.CenterPoint = centerPoint;
        brush.SurroundColors = surroundColors;
        brush.Blend = new Blend();
        if ((flags & GradientBrushFlags.Matrix) != 0)
        {
            brush.Transform = ReadMatrix(data, ref index, MetafileRendererBase.owr);
        }
        if ((flags & GradientBrushFlags.Blend) != 0)
        {
            float[] positions;
            float[] factors;
            index = ReadBlend(data, index, MetafileRendererBase.owr, out positions, out factors);
            Blend blend = new Blend();
            blend.Factors = factors;
            blend.Positions = positions;
            brush.Blend = blend;
        }
        if ((flags & GradientBrushFlags.ColorBlend) != 0)
        {
            brush.InterpolationColors = ReadColorBlend(data, ref index, MetafileRendererBase.owr);
        }
        // Focus scales follow one skipped integer and are read as an x, y pair.
        if ((flags & GradientBrushFlags.FocusScales) != 0)
        {
            index += MetafileRendererBase.owp;
            brush.FocusScales = ReadPoint(data, ref index, MetafileRendererBase.owr);
        }
        return brush;
    }

    /// <summary>
    /// Decodes a texture brush: flags, wrap mode, an optional transform when flag bit 2 is set,
    /// then an image object.
    /// </summary>
    private Brush ReadTextureBrush(byte[] data, ref int index)
    {
        int brushFlags = BitConverter.ToInt32(data, index);
        index += MetafileRendererBase.owp;
        bool hasTransform = (brushFlags & 2) != 0;
        WrapMode wrapMode = ReadWrapMode(data, ref index);
        Matrix transform = null;
        if (hasTransform)
        {
            transform = ReadMatrix(data, ref index, MetafileRendererBase.owr);
        }
        Image image = ReadImage(data, ref index);
        TextureBrush brush = new TextureBrush(image, wrapMode);
        if (hasTransform)
        {
            brush.Transform = transform;
        }
        return brush;
    }

    /// <summary>
    /// Flag bit 0x4000 selects owq-sized coordinate fields; without it they are owr-sized. For
    /// example, flags 0x4001 use owq and 0x0001 use owr.
    /// </summary>
    private int GetCoordinateSize(int flags)
    {
        if ((flags & 0x4000) != 0)
        {
            return MetafileRendererBase.owq;
        }
        return MetafileRendererBase.owr;
    }

    private WrapMode ReadWrapMode(byte[] data, ref int index)
    {
        int value = BitConverter.ToInt32(data, index);
        index += MetafileRendererBase.owp;
        return (WrapMode)value;
    }

    private GradientBrushFlags ReadGradientFlags(byte[] data, ref int index)
    {
        int value = BitConverter.ToInt32(data, index);
        index += MetafileRendererBase.owp;
        return (GradientBrushFlags)value;
    }

    /// <summary>
    /// Reads a blend as count positions followed by count factors. The index is taken by value and
    /// the new position is returned, which callers store back.
    /// </summary>
    private int ReadBlend(byte[] data, int index, int floatSize, out float[] positions, out float[] factors)
    {
        int position = index;
        int count = BitConverter.ToInt32(data, position);
        position += MetafileRendererBase.owp;
        CheckCount(data, position, count, 2 * floatSize);
        positions = new float[count];
        factors = new float[count];
        for (int i = 0; i < count; i++)
        {
            positions[i] = __n4a44dc15364204a80fe80e90(data, position, floatSize);
            position += floatSize;
        }
        for (int i = 0; i < count; i++)
        {
            factors[i] = __n4a44dc15364204a80fe80e90(data, position, floatSize);
            position += floatSize;
        }
        // Sorts the positions and carries their factors along: positions [1,0,0.5] with factors
        // [a,b,c] become [0,0.5,1] with [b,c,a], so positions ascend as Blend expects.
        Array.Sort<float, float>(positions, factors);
        return position;
    }

    /// <summary>
    /// Reads count positions followed by count colours, then sorts the positions and carries their
    /// colours along in the same way as ReadBlend.
    /// </summary>
    private ColorBlend ReadColorBlend(byte[] data, ref int index, int floatSize)
    {
        int count = BitConverter.ToInt32(data, index);
        index += MetafileRendererBase.owp;
        // Each entry needs one position plus one 4-byte colour, which is why the check uses
        // floatSize + 4 bytes per entry.
        CheckCount(data, index, count, floatSize + 4);
        float[] positions = new float[count];
        for (int i = 0; i < count; i++)
        {
            positions[i] = __n4a44dc15364204a80fe80e90(data, index, floatSize);
            index += floatSize;
        }
        Color[] colors = new Color[count];
        for (int i = 0; i < count; i++)
        {
            colors[i] = ReadColor(data, ref index);
        }
        ColorBlend blend = new ColorBlend(count);
        Array.Sort<float, Color>(positions, colors);
        blend.Positions = positions;
        blend.Colors = colors;
        return blend;
    }

    /// <summary>
    /// Checks first that count x,y pairs fit, so a corrupt count throws before a large array is
    /// allocated.
    /// </summary>
    private PointF[] ReadPoints(byte[] data, ref int index, int count, int size)
    {
        CheckCount(data, index, count, 2 * size);
        PointF[] points = new PointF[count];
        for (int i = 0; i < count; i++)
        {
            points[i] = ReadPoint(data, ref index, size);
        }
        return points;
    }

    /// <summary>
    /// Reads x then y, each of the given size, and moves the index past both.
    /// </summary>
    private PointF ReadPoint(byte[] data, ref int index, int size)
    {
        float x = __n4a44dc15364204a80fe80e90(data, index, size);
        index += size;
        float y = __n4a44dc15364204a80fe80e90(data, index, size);
        index += size;
        return new PointF(x, y);
    }

    /// <summary>
    /// Reads x, y, width and height in that order, each of the given size.
    /// </summary>
    private RectangleF ReadRectangleF(byte[] data, ref int index, int size)
    {
        if (data == null)
        {
            throw new ArgumentNullException("parameter is null");
        }
        float x = __n4a44dc15364204a80fe80e90(data, index, size);
        index += size;
        float y = __n4a44dc15364204a80fe80e90(data, index, size);
        index += size;
        float width = __n4a44dc15364204a80fe80e90(data, index, size);
        index += size;
        float height = __n4a44dc15364204a80fe80e90(data, index, size);
        index += size;
        return new RectangleF(x, y, width, height);
    }

    /// <summary>
    /// Reads the integer at the index without moving it, despite the ref parameter.
    /// </summary>
    private int PeekInt32(byte[] data, ref int index)
    {
        return BitConverter.ToInt32(data, index);
    }

    /// <summary>
    /// Record colours are stored as blue, green, red, alpha: bytes 10, 20, 30, 255 give ARGB (255,
    /// 30, 20, 10).
    /// </summary>
    private Color ReadColor(byte[] data, ref int index)
    {
        if (data == null)
        {
            throw new ArgumentNullException("parameter is null");
        }
        byte blue = data[index];
        index++;
        byte green = data[index];
        index++;
        byte red = data[index];
        index++;
        byte alpha = data[index];
        index++;
        return Color.FromArgb(alpha, red, green, blue);
    }

    /// <summary>
    /// Six consecutive floats fill the matrix in the order M11, M12, M21, M22, dx, dy.
    /// </summary>
    private Matrix ReadMatrix(byte[] data, ref int index, int size)
    {
        if (data == null)
        {
            throw new ArgumentNullException("parameter is null");
        }
        float[] elements = new float[6];
        for (int i = 0; i < elements.Length; i++)
        {
            elements[i] = __n4a44dc15364204a80fe80e90(data, index, size);
            index += size;
        }
        return new Matrix(elements[0], elements[1], elements[2], elements[3], elements[4], elements[5]);
    }

    /// <summary>
    /// The combine mode is in flag bits 8 to 15: flags 0x0105 give 1, which is Intersect, for
    /// object 5.
    /// </summary>
    private CombineMode CombineModeFromFlags(int flags)
    {
        return (CombineMode)((flags >> 8) & 0xff);
    }

    /// <summary>
    /// Flag bit 0x2000 set means Append, otherwise Prepend; flags 0x2000 therefore append.
    /// </summary>
    private MatrixOrder MatrixOrderFromFlags(int flags)
    {
        if ((flags & 0x2000) != 0)
        {
            return MatrixOrder.Append;
        }
        return MatrixOrder.Prepend;
    }

    /// <summary>
    /// Reads a 32-bit count followed by that many values of the given size.
    /// </summary>
    private float[] ReadFloatArray(byte[] data, ref int index, int size)
    {
        if (data == null)
        {
            throw new ArgumentNullException("parameter is null");
        }
        int count = BitConverter.ToInt32(data, index);
        index += MetafileRendererBase.owp;
        CheckCount(data, index, count, size);
        float[] values = new float[count];
        for (int i = 0; i < count; i++)
        {
            values[i] = __n4a44dc15364204a80fe80e90(data, index, size);
            index += size;
        }
        return values;
    }

    /// <summary>
    /// Throws when count items of itemSize bytes cannot fit between index and the end of the
    /// buffer, and also for negative inputs.
    /// </summary>
    private void CheckCount(byte[] data, int index, int count, int itemSize)
    {
        // The product is computed as a long so that it cannot wrap: a count of 0x40000000 at 4
        // bytes is 2^32, which exceeds any buffer, instead of wrapping to 0 and passing.
        if (count < 0 || itemSize < 0 || index < 0 || index > data.Length
            || (long)count * itemSize > data.Length - index)
        {
            throw new ArgumentOutOfRangeException("count");
        }
    }

    /// <summary>
    /// Skips the path length that precedes a path inside a region node, then decodes the path.
    /// </summary>
    private GraphicsPath ReadRegionPath(byte[] data, ref int index, int size)
    {
        if (data == null)
        {
            throw new ArgumentNullException("parameter is null");
        }
        BitConverter.ToInt32(data, index);
        index += MetafileRendererBase.owp;
        return ReadPath(data, ref index);
    }

    /// <summary>
    /// Builds one region node from its init state: a rectangle, a path, an empty region or an
    /// infinite region. An unknown state returns null.
    /// </summary>
    private Region ReadRegionNode(byte[] data, ref int index, int size)
    {
        if (data == null)
        {
            throw new ArgumentNullException("parameter is null");
        }
        Region region = null;
        ObjectRegionInitState state = (ObjectRegionInitState)BitConverter.ToInt32(data, index);
        index += MetafileRendererBase.owp;
        switch (state)
        {
            case ObjectRegionInitState.Rectangle:
                RectangleF rect = ReadRectangleF(data, ref index, size);
                region = new Region(rect);
                break;
            case ObjectRegionInitState.GraphpicsPath:
                GraphicsPath path = ReadRegionPath(data, ref index, size);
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
    /// Throws if either region is null. Replace returns a clone of the source; the other modes
    /// change the target in place and return it.
    /// </summary>
    private Region CombineRegions(Region target, Region source, CombineMode mode)
    {
        if (target == null)
        {
            throw new ArgumentNullException("parameter is null");
        }
        if (source == null)
        {
            throw new ArgumentNullException("parameter is null");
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
    /// The object id is the low byte of the flags: 0x8105 gives 5, so ids range from 0 to 255.
    /// </summary>
    private int ObjectId(int flags)
    {
        return flags & 0xff;
    }

    /// <summary>
    /// Bit 0x8000 means the record carries its colour inline instead of an id of a stored brush.
    /// </summary>
    private bool HasInlineColor(int flags)
    {
        return (flags & 0x8000) > 0;
    }

    /// <summary>
    /// Bit 0x2000 selects Winding, otherwise Alternate.
    /// </summary>
    private FillMode FillModeFromFlags(int flags)
    {
        if ((flags & 0x2000) != 0)
        {
            return FillMode.Winding;
        }
        return FillMode.Alternate;
    }

    /// <summary>
    /// An inline colour makes a new SolidBrush; otherwise the next integer is a brush id looked up
    /// in the store. Callers of this overload do not dispose the inline brush.
    /// </summary>
    private Brush ReadBrush(byte[] data, ref int index, int flags)
    {
        Brush brush;
        if (HasInlineColor(flags))
        {
            Color color = ReadColor(data, ref index);
            brush = new SolidBrush(color);
        }
        else
        {
            int key = BitConverter.ToInt32(data, index);
            index += MetafileRendererBase.owp;
            brush = Objects.uhm(key);
        }
        return brush;
    }

    /// <summary>
    /// Same as the overload above, but reports through ownsBrush whether the brush was created
    /// here, so the text handlers dispose only their own temporary brush.
    /// </summary>
    private Brush ReadBrush(byte[] data, ref int index, int flags, out bool ownsBrush)
    {
        Brush brush;
        if (HasInlineColor(flags))
        {
            Color color = ReadColor(data, ref index);
            brush = new SolidBrush(color);
            ownsBrush = true;
        }
        else
        {
            int key = BitConverter.ToInt32(data, index);
            index += MetafileRendererBase.owp;
            brush = Objects.uhm(key);
            ownsBrush = false;
        }
        return brush;
    }

    /// <summary>
    /// Reads four 32-bit integers as x, y, width and height.
    /// </summary>
    private Rectangle ReadRectangle(byte[] data, ref int index)
    {
        int size = MetafileRendererBase.owp;
        int x = BitConverter.ToInt32(data, index);
        index += size;
        int y = BitConverter.ToInt32(data, index);
        index += size;
        int width = BitConverter.ToInt32(data, index);
        index += size;
        int height = BitConverter.ToInt32(data, index);
        index += size;
        return new Rectangle(x, y, width, height);
    }

    /// <summary>
    /// Tracks the GetDC passthrough mode. A GetDC record in a file that is not EmfPlusDual turns
    /// the mode on; while it is on, each EMF record is forwarded, and the first record outside the
    /// EMF range turns it off.
    /// </summary>
    private void TrackRecordState(System.Drawing.Imaging.EmfPlusRecordType recordType, int flags, int dataSize, System.IntPtr data, System.Drawing.Imaging.PlayRecordCallback callback)
    {
        // Returns right after setting the flag, so the GetDC record itself is not forwarded here.
        if (recordType == EmfPlusRecordType.GetDC
            && __n6b51d431df5d7f141cbececc() != System.Drawing.Imaging.MetafileType.EmfPlusDual)
        {
            yik = true;
            return;
        }
        if (!yik)
        {
            return;
        }
        // The EmfMin to EmfMax range covers the classic EMF record types.
        bool isEmfRecord = recordType >= EmfPlusRecordType.EmfMin && recordType <= EmfPlusRecordType.EmfMax;
        if (isEmfRecord)
        {
            __n6b51d431df5d7f141cbececc(recordType, flags, dataSize, data, callback);
        }
        else
        {
            yik = false;
        }
    }

    /// <summary>
    /// Rejects a rectangle only when one of its four fields is NaN; infinite or negative sizes
    /// pass.
    /// </summary>
    private bool IsValidRect(RectangleF rect)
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
    /// Returns a stream holding the bitmap re-encoded at quality 100, or null for a null image, an
    /// image that is not a Bitmap, an image whose raw format is PNG, a missing encoder, or a failed
    /// save.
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
        if (image.RawFormat.Equals(ImageFormat.Png))
        {
            return null;
        }
        MemoryStream stream = new MemoryStream();
        // The quality value is passed as a byte, which selects the one-byte EncoderParameter
        // constructor.
        EncoderParameter encoderParam = new EncoderParameter(System.Drawing.Imaging.Encoder.Quality, (byte)100);
        EncoderParameters encoderParams = new EncoderParameters(1);
        encoderParams.Param[0] = encoderParam;
        ImageCodecInfo codecInfo = null;
        foreach (ImageCodecInfo info in ImageCodecInfo.GetImageEncoders())
        {
            // Picks the encoder whose MIME type equals the string returned by the PdfStreamBytes
            // helper; if several match, the last one wins.
            if (info.MimeType == PdfStreamBytes.__nd2f811216427902584e92616("GorvsTaqU-PDU!GorvsGjDlFHVwlwDvlDsv"))
            {
                codecInfo = info;
            }
        }
        if (codecInfo == null)
        {
            stream.Dispose();
            return null;
        }
        // A failed save disposes the stream and returns null, so callers fall back to the original
        // image; the encoder parameter is released on both paths.
        try
        {
            try
            {
                image.Save(stream, codecInfo, encoderParams);
            }
            catch
            {
                stream.Dispose();
                stream = null;
            }
        }
        finally
        {
            encoderParam.Dispose();
            encoderParam = null;
            codecInfo = null;
        }
        return stream;
    }

    /// <summary>
    /// Returns true as soon as any character lies in U+0900 to U+097F, the Devanagari block. Empty
    /// text returns false.
    /// </summary>
    private bool ContainsDevanagari(string text)
    {
        for (int i = 0; i < text.Length; i++)
        {
            char character = text[i];
            if (character >= 0x900 && character <= 0x97f)
            {
                return true;
            }
        }
        return false;
    }
}

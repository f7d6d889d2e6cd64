/*
 * Plays back the records of an EMF+ metafile by turning each one into calls on the MetafileSource
 * that jnb() returns. EnumerateRecord receives every record from GDI+ enumeration and copies its
 * payload into a managed buffer. It lets HandleEmfRecord pass on plain EMF records that follow a
 * GetDC, then hands the record to a handler chosen by record type, which parses the payload with
 * BitConverter and the Read helpers at the end of the class. Object records store pens, brushes,
 * paths, regions, images, fonts and string formats in the ObjectRegistry from GetObjects, keyed by
 * the low byte of the flags, and drawing records later fetch them by the same key. Save and
 * BeginContainer records also park states there by stack index for Restore and EndContainer, while
 * the header records set origin and scale and start playback, and the end-of-file records stop it.
 */
using System;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Drawing.Imaging;
using System.Drawing.Text;
using System.IO;
using System.Runtime.InteropServices;
using System.Text;

internal partial class MetafilePlayer : ImageDrawer {
    /// <summary>
    /// Returns pkz, which the size-based constructor assigns; the source-based constructor does not
    /// assign it here.
    /// </summary>
    [System.Runtime.CompilerServices.SpecialName]
    public override System.Drawing.Imaging.MetafileType GetMetafileType() {
        return pkz;
    }

    /// <summary>
    /// Returns pkw, the registry created in each constructor; every object and saved-state lookup
    /// in this file goes through this accessor.
    /// </summary>
    [System.Runtime.CompilerServices.SpecialName]
    private ObjectRegistry GetObjects() {
        return pkw;
    }

    /// <summary>
    /// plc starts true so that FillRects screens the first filled rectangles, and pkx and pky get
    /// unit convertors built from the target width and height.
    /// </summary>
    public MetafilePlayer(System.Drawing.Imaging.MetafileType metafileType, System.Drawing.SizeF size) : base(size) {
        pkw = new ObjectRegistry();
        plc = true;
        pkz = metafileType;
        pkx = new LanvoDex.Graphics.PdfUnitConvertor(size.Width);
        pky = new LanvoDex.Graphics.PdfUnitConvertor(size.Height);
    }

    /// <summary>
    /// Sets the same registry, plc flag and convertors as the size-based constructor, but passes
    /// the source to the base class instead of a size and sets no metafile type here.
    /// </summary>
    public MetafilePlayer(MetafileSource source, System.Drawing.SizeF size) : base(source) {
        pkw = new ObjectRegistry();
        plc = true;
        pkx = new LanvoDex.Graphics.PdfUnitConvertor(size.Width);
        pky = new LanvoDex.Graphics.PdfUnitConvertor(size.Height);
    }

    /// <summary>
    /// Gives GDI+ the enumeration callback, so every record of the metafile arrives in
    /// EnumerateRecord in file order.
    /// </summary>
    protected override System.Drawing.Graphics.EnumerateMetafileProc __n5feceb66ffc86f38d952786c() {
        return new System.Drawing.Graphics.EnumerateMetafileProc(EnumerateRecord);
    }

    /// <summary>
    /// Handles one enumerated record: it copies the unmanaged payload, gives HandleEmfRecord a
    /// first look, then dispatches on the record type, with flags carrying the per-record bit
    /// fields that the handlers decode (object id, compression, matrix order, combine mode).
    /// </summary>
    private bool EnumerateRecord(System.Drawing.Imaging.EmfPlusRecordType recordType, int flags, int dataSize, IntPtr data, System.Drawing.Imaging.PlayRecordCallback callbackData) {
        // The buffer is never null, even when dataSize is 0, so the null checks in the handlers do
        // not fire for calls from here; a handler that reads from an empty buffer throws instead,
        // and the catch below absorbs it.
        byte[] buffer = new byte[dataSize];
        if (data != System.IntPtr.Zero) {
            System.Runtime.InteropServices.Marshal.Copy(data, buffer, 0, dataSize);
        }

        // This runs before the switch for every record, so the GetDC tracking in HandleEmfRecord
        // sees each record whether or not a handler below also processes it.
        HandleEmfRecord(recordType, flags, dataSize, data, callbackData);

        // Any exception from a handler, such as a payload shorter than expected, a missing
        // registry entry or a failing GDI+ call, is caught by the empty catch below, so a bad
        // record is dropped and playback goes on with the next one.
        try {
            switch (recordType) {
                case System.Drawing.Imaging.EmfPlusRecordType.EmfHeader:
                    ProcessEmfHeader(buffer);
                    break;
                case System.Drawing.Imaging.EmfPlusRecordType.EmfEof:
                    EndPlayback();
                    break;
                case System.Drawing.Imaging.EmfPlusRecordType.Header:
                    ProcessHeader(buffer, flags);
                    break;
                case System.Drawing.Imaging.EmfPlusRecordType.EndOfFile:
                    EndPlayback();
                    break;
                case System.Drawing.Imaging.EmfPlusRecordType.Object:
                    ReadObject(buffer, flags);
                    break;
                case System.Drawing.Imaging.EmfPlusRecordType.Clear:
                    Clear(buffer);
                    break;
                case System.Drawing.Imaging.EmfPlusRecordType.FillRects:
                    FillRects(buffer, flags);
                    break;
                case System.Drawing.Imaging.EmfPlusRecordType.DrawRects:
                    DrawRects(buffer, flags);
                    break;
                case System.Drawing.Imaging.EmfPlusRecordType.FillPolygon:
                    FillPolygon(buffer, flags);
                    break;
                case System.Drawing.Imaging.EmfPlusRecordType.DrawLines:
                    DrawLines(buffer, flags);
                    break;
                case System.Drawing.Imaging.EmfPlusRecordType.FillEllipse:
                    FillEllipse(buffer, flags);
                    break;
                case System.Drawing.Imaging.EmfPlusRecordType.DrawEllipse:
                    DrawEllipse(buffer, flags);
                    break;
                case System.Drawing.Imaging.EmfPlusRecordType.FillPie:
                    FillPie(buffer, flags);
                    break;
                case System.Drawing.Imaging.EmfPlusRecordType.DrawPie:
                    DrawPie(buffer, flags);
                    break;
                case System.Drawing.Imaging.EmfPlusRecordType.DrawArc:
                    DrawArc(buffer, flags);
                    break;
                case System.Drawing.Imaging.EmfPlusRecordType.FillRegion:
                    FillRegion(buffer, flags);
                    break;
                case System.Drawing.Imaging.EmfPlusRecordType.FillPath:
                    FillPath(buffer, flags);
                    break;
                case System.Drawing.Imaging.EmfPlusRecordType.DrawPath:
                    DrawPath(buffer, flags);
                    break;
                case System.Drawing.Imaging.EmfPlusRecordType.FillClosedCurve:
                    FillClosedCurve(buffer, flags);
                    break;
                case System.Drawing.Imaging.EmfPlusRecordType.DrawClosedCurve:
                    DrawClosedCurve(buffer, flags);
                    break;
                case System.Drawing.Imaging.EmfPlusRecordType.DrawCurve:
                    DrawCurve(buffer, flags);
                    break;
                case System.Drawing.Imaging.EmfPlusRecordType.DrawBeziers:
                    DrawBeziers(buffer, flags);
                    break;
                case System.Drawing.Imaging.EmfPlusRecordType.DrawImage:
                    DrawImage(buffer, flags);
                    break;
                case System.Drawing.Imaging.EmfPlusRecordType.DrawImagePoints:
                    DrawImagePoints(buffer, flags);
                    break;
                case System.Drawing.Imaging.EmfPlusRecordType.DrawString:
                    DrawString(buffer, flags);
                    break;
                case System.Drawing.Imaging.EmfPlusRecordType.SetRenderingOrigin:
                    SetRenderingOrigin(buffer);
                    break;
                case System.Drawing.Imaging.EmfPlusRecordType.SetAntiAliasMode:
                    SetAntiAliasMode(buffer, flags);
                    break;
                case System.Drawing.Imaging.EmfPlusRecordType.SetTextRenderingHint:
                    SetTextRenderingHint(flags);
                    break;
                case System.Drawing.Imaging.EmfPlusRecordType.SetTextContrast:
                    SetTextContrast(flags);
                    break;
                case System.Drawing.Imaging.EmfPlusRecordType.SetInterpolationMode:
                    SetInterpolationMode(buffer, flags);
                    break;
                case System.Drawing.Imaging.EmfPlusRecordType.SetPixelOffsetMode:
                    SetPixelOffsetMode(buffer, flags);
                    break;
                case System.Drawing.Imaging.EmfPlusRecordType.SetCompositingMode:
                    SetCompositingMode(buffer, flags);
                    break;
                case System.Drawing.Imaging.EmfPlusRecordType.SetCompositingQuality:
                    SetCompositingQuality(buffer, flags);
                    break;
                case System.Drawing.Imaging.EmfPlusRecordType.Save:
                    Save(buffer);
                    break;
                case System.Drawing.Imaging.EmfPlusRecordType.Restore:
                    Restore(buffer);
                    break;
                case System.Drawing.Imaging.EmfPlusRecordType.BeginContainer:
                    BeginContainer(buffer, flags);
                    break;
                case System.Drawing.Imaging.EmfPlusRecordType.BeginContainerNoParams:
                    BeginContainerNoParams(buffer);
                    break;
                case System.Drawing.Imaging.EmfPlusRecordType.EndContainer:
                    EndContainer(buffer);
                    break;
                case System.Drawing.Imaging.EmfPlusRecordType.SetWorldTransform:
                    SetWorldTransform(buffer);
                    break;
                case System.Drawing.Imaging.EmfPlusRecordType.ResetWorldTransform:
                    ResetWorldTransform(buffer);
                    break;
                case System.Drawing.Imaging.EmfPlusRecordType.MultiplyWorldTransform:
                    MultiplyWorldTransform(buffer, flags);
                    break;
                case System.Drawing.Imaging.EmfPlusRecordType.TranslateWorldTransform:
                    TranslateWorldTransform(buffer, flags);
                    break;
                case System.Drawing.Imaging.EmfPlusRecordType.ScaleWorldTransform:
                    ScaleWorldTransform(buffer, flags);
                    break;
                case System.Drawing.Imaging.EmfPlusRecordType.RotateWorldTransform:
                    RotateWorldTransform(buffer, flags);
                    break;
                case System.Drawing.Imaging.EmfPlusRecordType.SetPageTransform:
                    // Only the first SetPageTransform record that finds odv() false is applied,
                    // and odj(true) is called before the transform is handled; records that arrive
                    // while odv() reports true are ignored.
                    if (!jnb().odv()) {
                        jnb().odj(true);
                        SetPageTransform(buffer, flags);
                    }

                    break;
                case System.Drawing.Imaging.EmfPlusRecordType.ResetClip:
                    ResetClip(buffer);
                    break;
                case System.Drawing.Imaging.EmfPlusRecordType.SetClipRect:
                    SetClipRect(buffer, flags);
                    break;
                case System.Drawing.Imaging.EmfPlusRecordType.SetClipPath:
                    SetClipPath(buffer, flags);
                    break;
                case System.Drawing.Imaging.EmfPlusRecordType.SetClipRegion:
                    SetClipRegion(buffer, flags);
                    break;
                case System.Drawing.Imaging.EmfPlusRecordType.OffsetClip:
                    OffsetClip(buffer);
                    break;
                case System.Drawing.Imaging.EmfPlusRecordType.DrawDriverString:
                    DrawDriverString(buffer, flags);
                    break;
                default:
                    // Record types with no case here go to HandleRecord, and a false result
                    // throws; the surrounding catch absorbs that exception, so an unsupported
                    // record only ends its own processing.
                    if (!HandleRecord(recordType, flags, dataSize, data, callbackData)) {
                        throw new System.Exception(LanvoDex.Actions.PdfNamedAction.b("", 11));
                    }

                    break;
            }
        } catch {
        }

        // Returning true on every path, including after an exception, tells GDI+ to keep
        // enumerating, so no single record can stop playback.
        return true;
    }

    /// <summary>
    /// Ignores the payload and flags and copies two base-class settings onto the source: the unit
    /// from jnj() unless it is Display, and the scale from jnh() unless it is exactly 1.
    /// </summary>
    private void ProcessHeader(byte[] data, int flags) {
        if (jnj() != GraphicsUnit.Display) {
            jnb().odj(jnj());
        }

        if (jnh() != 1f) {
            jnb().odf(jnh());
        }
    }

    /// <summary>
    /// Reads the header bounds and derives the origin shift and the x and y scale factors that the
    /// source applies before drawing begins.
    /// </summary>
    private void ProcessEmfHeader(byte[] data) {
        if (data == null) {
            throw new System.ArgumentNullException(LanvoDex.Actions.PdfNamedAction.b("", 3));
        }

        // jmq is the stride used after each 32-bit integer read throughout this class.
        int step = ImageRenderBase2.jmq;
        int offset = 0;
        // The first integer rectangle is kept as the bounds; the second one and the ten integers
        // after it are read only to step the offset past them and are never used.
        Rectangle bounds = ReadRectangle(data, ref offset);
        ReadRectangle(data, ref offset);
        BitConverter.ToInt32(data, offset);
        offset += step;
        BitConverter.ToInt32(data, offset);
        offset += step;
        BitConverter.ToInt32(data, offset);
        offset += step;
        BitConverter.ToInt32(data, offset);
        offset += step;
        BitConverter.ToInt32(data, offset);
        offset += step;
        BitConverter.ToInt32(data, offset);
        offset += step;
        BitConverter.ToInt32(data, offset);
        offset += step;
        BitConverter.ToInt32(data, offset);
        offset += step;
        BitConverter.ToInt32(data, offset);
        offset += step;
        BitConverter.ToInt32(data, offset);
        offset += step;
        // location is copied before the reset below, so the later scale and origin checks still
        // see the header's original position.
        PointF location = bounds.Location;
        // A bounds rectangle with a non-zero position grows by one in each direction and is moved
        // to the origin. For example, bounds (10, 20, 100, 50) become (0, 0, 101, 51), while
        // location stays (10, 20).
        if (location != PointF.Empty) {
            bounds.Width += 1;
            bounds.Height += 1;
            bounds.Location = Point.Empty;
        }

        SizeF size;
        // When odw() is true, the adjusted bounds supply the target size; otherwise the size comes
        // from the rectangle that odn() returns.
        if (jnb().odw()) {
            size = bounds.Size;
        } else {
            size = jnb().odn().Size;
        }

        // A factor of 1 is used when the widths match; otherwise the factor is target width over
        // bounds width. For example, a target of 202 against bounds of 101 gives 2.
        float scaleX = size.Width == bounds.Width ? 1f : size.Width / bounds.Width;
        // Unlike the x test, the y test adds location.Y to the target height before comparing.
        // With bounds (10, 20, 100, 50) and a target height of 51, 51 + 20 is not 51, so the
        // factor is 51 / 51 = 1.
        float scaleY = size.Height + location.Y == bounds.Height ? 1f : size.Height / bounds.Height;
        PointF origin = PointF.Empty;
        if (location != PointF.Empty) {
            // The origin moves the content back by its header position, plus 2 on each axis.
            // Location (10, 20) gives an origin of (-8, -18); a header at (0, 0) keeps
            // PointF.Empty.
            origin = new PointF(-location.X + 2f, -location.Y + 2f);
        }

        // Origin and scale are applied only when both header coordinates are non-negative; a
        // header with a negative position skips this call, but playback still starts below.
        if (location.X >= 0f && location.Y >= 0f) {
            jnb().odf(origin, new SizeF(scaleX, scaleY));
        }

        BeginPlayback();
    }

    private void BeginPlayback() {
        jnb().oeh();
    }

    private void EndPlayback() {
        jnb().oei();
    }

    /// <summary>
    /// When odw() is true the record is ignored, and the matching EndContainer also returns early,
    /// so container begins and ends are skipped together.
    /// </summary>
    private void BeginContainer(byte[] data, int flags) {
        if (jnb().odw()) {
            return;
        }

        if (data == null) {
            throw new System.ArgumentNullException(LanvoDex.Actions.PdfNamedAction.b("", 18));
        }

        int offset = 0;
        int size = ImageRenderBase2.jms;
        // Both rectangles are always read at the full jms width; the compressed-point flag has no
        // effect on this record.
        RectangleF destRect = ReadRectangleF(data, ref offset, size);
        RectangleF srcRect = ReadRectangleF(data, ref offset, size);
        // The whole flags value is cast to GraphicsUnit, so any higher flag bits would become part
        // of the unit value.
        GraphicsUnit unit = (GraphicsUnit)flags;
        GraphicsContainer container = jnb().odf(destRect, srcRect, unit);
        // PeekInt32 does not advance the offset, and nothing is read after the stack index, so
        // leaving the offset in place has no effect here.
        int stackIndex = PeekInt32(data, ref offset);
        // The container is stored under its stack index so that EndContainer can fetch it with the
        // same index later.
        GetObjects().mqk(stackIndex, container);
    }

    private void BeginContainerNoParams(byte[] data) {
        if (data == null) {
            throw new System.ArgumentNullException(LanvoDex.Actions.PdfNamedAction.b("", 3));
        }

        // Opens a container with no rectangles through oec(); the first integer of the payload is
        // the stack index that EndContainer will use.
        GraphicsContainer container = jnb().oec();
        int offset = 0;
        int stackIndex = PeekInt32(data, ref offset);
        GetObjects().mqk(stackIndex, container);
    }

    private void Clear(byte[] data) {
        if (data == null) {
            throw new System.ArgumentNullException(LanvoDex.Actions.PdfNamedAction.b("", 12));
        }

        int offset = 0;
        // The clear color is the first four payload bytes, read in the blue, green, red, alpha
        // order that ReadColor uses.
        Color color = ReadColor(data, ref offset);
        jnb().odf(color);
    }

    private void DrawArc(byte[] data, int flags) {
        if (data == null) {
            throw new System.ArgumentNullException(LanvoDex.Actions.PdfNamedAction.b("", 16));
        }

        // The pen comes from the registry under the object id in the low flag byte; if that entry
        // is missing or is not a Pen, the arc is skipped.
        Pen pen = GetObjects().mqm(GetObjectId(flags)) as Pen;
        if (pen == null) {
            return;
        }

        int size = ImageRenderBase2.jms;
        int offset = 0;
        // The start and sweep angles are always read at jms width, and only the bounding rectangle
        // after them follows the compressed-point flag.
        float startAngle = jnc(data, offset, size);
        offset += size;
        float sweepAngle = jnc(data, offset, size);
        offset += size;
        size = GetPointDataSize(flags);
        RectangleF rectangle = ReadRectangleF(data, ref offset, size);
        jnb().odj(pen, rectangle, startAngle, sweepAngle);
    }

    private void DrawBeziers(byte[] data, int flags) {
        if (data == null) {
            throw new System.ArgumentNullException(LanvoDex.Actions.PdfNamedAction.b("", 16));
        }

        Pen pen = GetObjects().mqm(GetObjectId(flags)) as Pen;
        if (pen == null) {
            return;
        }

        int offset = 0;
        int size = ImageRenderBase2.jmq;
        // The point count comes first, and each point then takes two values whose width depends on
        // the compressed bit in the flags.
        int count = BitConverter.ToInt32(data, offset);
        offset += size;
        size = GetPointDataSize(flags);
        PointF[] points = ReadPoints(data, ref offset, count, size);
        jnb().odl(pen, points);
    }

    /// <summary>
    /// Unlike the other pen records, this one has no null check on the payload and no pen check, so
    /// a missing pen reaches odf as null.
    /// </summary>
    private void DrawClosedCurve(byte[] data, int flags) {
        Pen pen = GetObjects().mqm(GetObjectId(flags)) as Pen;
        int offset = 0;
        // Tension is read at jmq width and the offset steps by jmq before the count; the fill mode
        // passed on is always Winding, whatever the flags hold.
        float tension = jnc(data, offset, ImageRenderBase2.jmq);
        offset += ImageRenderBase2.jmq;
        int count = BitConverter.ToInt32(data, offset);
        offset += ImageRenderBase2.jmq;
        PointF[] points = ReadPoints(data, ref offset, count, GetPointDataSize(flags));
        LanvoDex.Graphics.PdfFillMode fillMode = LanvoDex.Graphics.PdfFillMode.Winding;
        jnb().odf(pen, points, tension, fillMode);
    }

    private void DrawCurve(byte[] data, int flags) {
        if (data == null) {
            throw new System.ArgumentNullException(LanvoDex.Actions.PdfNamedAction.b("", 19));
        }

        Pen pen = GetObjects().mqm(GetObjectId(flags)) as Pen;
        int offset = 0;
        // The payload holds tension, a segment offset and a third value that is read and
        // discarded, followed by the point count and the points.
        float tension = jnc(data, offset, ImageRenderBase2.jmq);
        offset += ImageRenderBase2.jmq;
        float curveOffset = jnc(data, offset, ImageRenderBase2.jmq);
        offset += ImageRenderBase2.jmq;
        jnc(data, offset, ImageRenderBase2.jmq);
        offset += ImageRenderBase2.jmq;
        int count = BitConverter.ToInt32(data, offset);
        offset += ImageRenderBase2.jmq;
        PointF[] points = ReadPoints(data, ref offset, count, GetPointDataSize(flags));
        PointF[] capPoints = null;
        // plb holds the path of the custom end cap from the most recently read pen (see ReadPen),
        // and it is passed along as cap geometry even when the pen in this record has none.
        if (plb != null) {
            capPoints = plb.PathPoints;
        }

        // The offset is truncated to an integer, and the segment count is always 1.
        jnb().odf(pen, points, capPoints, (int)curveOffset, 1, tension);
    }

    private void DrawEllipse(byte[] data, int flags) {
        if (data == null) {
            throw new System.ArgumentNullException(LanvoDex.Actions.PdfNamedAction.b("", 2));
        }

        Pen pen = GetObjects().mqm(GetObjectId(flags)) as Pen;
        if (pen == null) {
            return;
        }

        int offset = 0;
        int size = GetPointDataSize(flags);
        RectangleF rect = ReadRectangleF(data, ref offset, size);
        jnb().odf(pen, rect);
    }

    private void DrawImage(byte[] data, int flags) {
        if (data == null) {
            throw new System.ArgumentNullException(LanvoDex.Actions.PdfNamedAction.b("", 8));
        }

        Image image = GetObjects().mqm(GetObjectId(flags)) as Image;
        if (image == null) {
            return;
        }

        int offset = 0;
        int size = ImageRenderBase2.jmq;
        // The image-attributes index is looked up when it is non-negative, but the result is
        // discarded, so attributes do not affect this record.
        int attributesIndex = BitConverter.ToInt32(data, offset);
        if (attributesIndex >= 0) {
            GetObjects().mqm(attributesIndex);
        }

        offset += size;
        GraphicsUnit unit = (GraphicsUnit)BitConverter.ToInt32(data, offset);
        offset += size;
        size = ImageRenderBase2.jms;
        // The source rectangle is always read at jms width, and only the destination rectangle
        // follows the compressed-point flag.
        RectangleF srcRect = ReadRectangleF(data, ref offset, size);
        size = GetPointDataSize(flags);
        RectangleF destRect = ReadRectangleF(data, ref offset, size);
        MemoryStream stream = null;
        // A Bitmap is encoded again by EncodeImage and reloaded from that stream before drawing.
        // The stream is disposed only after odf returns, because an image loaded with
        // Image.FromStream reads from its stream.
        if (image is Bitmap) {
            EncodeImage(image, out stream);
        }

        // If encoding failed, EncodeImage sets the stream to null and the original registry image
        // is drawn instead.
        if (stream != null) {
            image = Image.FromStream(stream);
            jnb().odf(image, destRect, srcRect, unit);
            stream.Dispose();
            return;
        }

        jnb().odf(image, destRect, srcRect, unit);
    }

    private void DrawImagePoints(byte[] data, int flags) {
        if (data == null) {
            throw new System.ArgumentNullException(LanvoDex.Actions.PdfNamedAction.b("", 6));
        }

        Image image = GetObjects().mqm(GetObjectId(flags)) as Image;
        if (image == null) {
            return;
        }

        int offset = 0;
        int size = ImageRenderBase2.jmq;
        // Here the image-attributes index resolves to an ImageAttributes object that is passed to
        // the draw call; a negative index leaves it null.
        int attributesIndex = BitConverter.ToInt32(data, offset);
        offset += size;
        ImageAttributes imageAttributes = null;
        if (attributesIndex >= 0) {
            imageAttributes = GetObjects().mqm(attributesIndex) as ImageAttributes;
        }

        GraphicsUnit unit = (GraphicsUnit)BitConverter.ToInt32(data, offset);
        offset += size;
        size = ImageRenderBase2.jms;
        RectangleF srcRect = ReadRectangleF(data, ref offset, size);
        // After the source rectangle comes a count of destination points followed by the points,
        // which odf receives as the parallelogram for the image.
        int count = BitConverter.ToInt32(data, offset);
        offset += size;
        size = GetPointDataSize(flags);
        PointF[] points = ReadPoints(data, ref offset, count, size);
        MemoryStream stream = null;
        if (image is Bitmap) {
            EncodeImage(image, out stream);
        }

        if (stream != null) {
            image = Image.FromStream(stream);
            jnb().odf(image, points, srcRect, unit, imageAttributes);
            stream.Dispose();
            return;
        }

        jnb().odf(image, points, srcRect, unit, imageAttributes);
    }

    private void DrawLines(byte[] data, int flags) {
        if (data == null) {
            throw new System.ArgumentNullException(LanvoDex.Actions.PdfNamedAction.b("", 6));
        }

        Pen pen = GetObjects().mqm(GetObjectId(flags)) as Pen;
        if (pen == null) {
            return;
        }

        int offset = 0;
        int size = ImageRenderBase2.jmq;
        int count = BitConverter.ToInt32(data, offset);
        offset += size;
        size = GetPointDataSize(flags);
        PointF[] points = ReadPoints(data, ref offset, count, size);
        jnb().odf(pen, points);
    }

    private void DrawPath(byte[] data, int flags) {
        if (data == null) {
            throw new System.ArgumentNullException(LanvoDex.Actions.PdfNamedAction.b("", 6));
        }

        // The pen index is the first payload integer, while the path comes from the flags' object
        // id; the record is skipped if either lookup fails.
        int penIndex = BitConverter.ToInt32(data, 0);
        Pen pen = GetObjects().mqm(penIndex) as Pen;
        GraphicsPath path = GetObjects().mqm(GetObjectId(flags)) as GraphicsPath;
        if (pen == null || path == null) {
            return;
        }

        jnb().odf(pen, path);
    }

    private void DrawPie(byte[] data, int flags) {
        if (data == null) {
            throw new System.ArgumentNullException(LanvoDex.Actions.PdfNamedAction.b("", 12));
        }

        Pen pen = GetObjects().mqm(GetObjectId(flags)) as Pen;
        if (pen == null) {
            return;
        }

        int offset = 0;
        int size = ImageRenderBase2.jms;
        // Both angles are always read at jms width, and only the rectangle follows the
        // compressed-point flag.
        float startAngle = jnc(data, offset, size);
        offset += size;
        float sweepAngle = jnc(data, offset, size);
        offset += size;
        size = GetPointDataSize(flags);
        RectangleF rect = ReadRectangleF(data, ref offset, size);
        jnb().odf(pen, rect, startAngle, sweepAngle);
    }

    private void DrawRects(byte[] data, int flags) {
        if (data == null) {
            throw new System.ArgumentNullException(LanvoDex.Actions.PdfNamedAction.b("", 14));
        }

        Pen pen = GetObjects().mqm(GetObjectId(flags)) as Pen;
        if (pen == null) {
            return;
        }

        int offset = 0;
        int size = ImageRenderBase2.jmq;
        int count = BitConverter.ToInt32(data, offset);
        offset += size;
        size = GetPointDataSize(flags);
        // count comes straight from the payload; a negative value makes the array allocation
        // throw, and the exception is absorbed in EnumerateRecord.
        RectangleF[] rects = new RectangleF[count];
        for (int index = 0; index < count; index++) {
            rects[index] = ReadRectangleF(data, ref offset, size);
        }

        jnb().odf(pen, rects);
    }

    /// <summary>
    /// Decodes a string record, may swap the font and adjust the baseline for some scripts and
    /// fonts, and then draws the text as a filled path, as formatted text or as plain text,
    /// depending on what the record carries.
    /// </summary>
    private void DrawString(byte[] data, int flags) {
        if (data == null) {
            throw new System.ArgumentNullException(LanvoDex.Actions.PdfNamedAction.b("", 14));
        }

        int offset = 0;
        int size = ImageRenderBase2.jms;
        bool complexScript = false;
        // The font is looked up by object id through mqj, and the brush is either an inline color
        // or a registry brush, according to bit 0x8000 of the flags.
        Font font = GetObjects().mqj(GetObjectId(flags));
        Brush brush = ReadBrush(data, ref offset, flags);
        int formatIndex = BitConverter.ToInt32(data, offset);
        offset += ImageRenderBase2.jmq;
        StringFormat format = null;
        if (formatIndex >= 0) {
            format = GetObjects().mqm(formatIndex) as StringFormat;
        }

        // length counts UTF-16 characters, so the text spans length * 2 bytes starting after the
        // layout rectangle.
        int length = BitConverter.ToInt32(data, offset);
        offset += ImageRenderBase2.jmq;
        RectangleF layout = ReadRectangleF(data, ref offset, size);
        char[] chars = Encoding.Unicode.GetChars(data, offset, length * 2);
        string text = new string(chars);
        // When the TextHelper check holds and GetLineInFont returns false, a right-to-left format,
        // or a font whose lower-cased name equals the fixed family name, switches to the font
        // built from PdfNamedAction.b at the same size and style. AdjustBaseline then shifts the
        // layout so the text keeps its vertical position.
        if (TextHelper.__n4b227777d4dd1fc61c6f884f(text)) {
            LanvoDex.Graphics.PdfFontBase pdfFont = new LanvoDex.Graphics.PdfTrueTypeFont(font);
            if (!pdfFont.GetLineInFont(text)) {
                if (format != null && (format.FormatFlags & StringFormatFlags.DirectionRightToLeft) != 0) {
                    Font originalFont = font.Clone() as Font;
                    font = new Font(LanvoDex.Actions.PdfNamedAction.b("", 14), font.Size, font.Style);
                    AdjustBaseline(originalFont, font, ref layout);
                } else if (font.Name.ToLower().Equals(LanvoDex.Actions.PdfNamedAction.b("", 14))) {
                    Font originalFont = font.Clone() as Font;
                    font = new Font(LanvoDex.Actions.PdfNamedAction.b("", 14), font.Size, font.Style);
                    AdjustBaseline(originalFont, font, ref layout);
                }
            }

            // Text containing any Devanagari character is drawn as outlines further down rather
            // than as text.
            complexScript = ContainsDevanagari(text);
        }

        // This check runs for every string, whether or not the TextHelper test above held, so a
        // font with the matching name is swapped and its baseline adjusted here too.
        if (font.Name.ToLower().Equals(LanvoDex.Actions.PdfNamedAction.b("", 14))) {
            Font originalFont = font.Clone() as Font;
            font = new Font(LanvoDex.Actions.PdfNamedAction.b("", 14), font.Size, font.Style);
            AdjustBaseline(originalFont, font, ref layout);
        }

        if (complexScript) {
            // For complex script the string becomes a GraphicsPath that is filled with the
            // record's brush; the path is disposed once the fill call returns.
            GraphicsPath path = new GraphicsPath();
            path.AddString(text, font.FontFamily, (int)font.Style, font.Size, layout, format);
            jnb().odf(brush, path);
            path.Dispose();
            return;
        }

        // With a string format, a font and a layout free of NaN, the text is drawn with that
        // format, and the unformatted path below is not used.
        if (format != null && font != null && IsValidRectangle(layout)) {
            jnb().odf(text, font, brush, layout, format);
            return;
        }

        if (font == null || !IsValidRectangle(layout)) {
            return;
        }

        // For a zero-size layout with the matching font name, the font is enlarged in 0.5 steps
        // until the PDF measurement reaches the GDI+ line height. measuredSize minus delta always
        // equals the starting font.Height, so a starting height of 15 with a PDF height of 12
        // keeps growing the font until the PDF height is at least 15.
        if (layout.Width == 0f && layout.Height == 0f && font.Name.ToLower().Equals(LanvoDex.Actions.PdfNamedAction.b("", 14))) {
            Bitmap image = new Bitmap(1, 1);
            try {
                Graphics graphics = Graphics.FromImage(image);
                SizeF measuredSize = graphics.MeasureString(text, font);
                SizeF pdfSize = new LanvoDex.Graphics.PdfTrueTypeFont(font).MeasureString(text);
                float delta = measuredSize.Height - font.Height;
                while (measuredSize.Height - delta > pdfSize.Height) {
                    float fontSize = font.Size + 0.5f;
                    font = new Font(font.Name, fontSize, font.Style);
                    pdfSize = new LanvoDex.Graphics.PdfTrueTypeFont(font).MeasureString(text);
                }
            } finally {
                if (image != null) {
                    ((IDisposable)image).Dispose();
                }
            }
        }

        jnb().odf(text, font, brush, layout);
    }

    /// <summary>
    /// Moves the layout down or up by the difference between the two fonts' heights, each scaled by
    /// the ratio of Metrics.oeo to Metrics.oeu. For example, 12 × 0.8 − 10 × 0.9 = 0.6, so Y grows
    /// by 0.6.
    /// </summary>
    private void AdjustBaseline(System.Drawing.Font originalFont, System.Drawing.Font newFont, ref System.Drawing.RectangleF layout) {
        LanvoDex.Graphics.PdfFontBase pdfFontBase = new LanvoDex.Graphics.PdfTrueTypeFont(originalFont);
        LanvoDex.Graphics.PdfFontBase pdfFontBase2 = new LanvoDex.Graphics.PdfTrueTypeFont(newFont);
        layout.Y += pdfFontBase.Height * (pdfFontBase.Metrics.oeo / pdfFontBase.Metrics.oeu) - pdfFontBase2.Height * (pdfFontBase2.Metrics.oeo / pdfFontBase2.Metrics.oeu);
    }

    /// <summary>
    /// Draws a driver string one character at a time, each at its own position from the payload,
    /// with the record's brush and the font looked up by object id.
    /// </summary>
    private void DrawDriverString(byte[] data, int flags) {
        Font font = GetObjects().mqj(GetObjectId(flags));
        int startIndex = 0;
        int size = ImageRenderBase2.jms;
        Brush brush = ReadBrush(data, ref startIndex, flags);
        // Two integers after the brush are read only to step past them, and the next integer is
        // the glyph count.
        BitConverter.ToInt32(data, startIndex);
        startIndex += ImageRenderBase2.jmq;
        BitConverter.ToInt32(data, startIndex);
        startIndex += ImageRenderBase2.jmq;
        int count = BitConverter.ToInt32(data, startIndex);
        startIndex += ImageRenderBase2.jmq;
        // The characters take count * 2 bytes, and one position for each character follows them at
        // jms width.
        char[] chars = Encoding.Unicode.GetChars(data, startIndex, count * 2);
        startIndex += count * 2;
        foreach (char c in chars) {
            PointF location = ReadPoint(data, ref startIndex, size);
            // Each position is taken as a baseline, so the zero-size layout is moved up by the
            // font's point size. A glyph at (50, 100) in a 12-point font is laid out at (50, 88).
            RectangleF layoutRectangle = new RectangleF(location.X, location.Y - font.SizeInPoints, 0f, 0f);
            jnb().odf(c.ToString(), font, brush, layoutRectangle);
        }
    }

    private void EndContainer(byte[] data) {
        if (jnb().odw()) {
            return;
        }

        if (data == null) {
            throw new System.ArgumentNullException(LanvoDex.Actions.PdfNamedAction.b("", 17));
        }

        // The first payload integer is the stack index that BeginContainer or
        // BeginContainerNoParams used; a missing entry or one that is not a container reaches odf
        // as null.
        int stackIndex = BitConverter.ToInt32(data, 0);
        jnb().odf(GetObjects().mqn(stackIndex) as GraphicsContainer);
    }

    private void FillClosedCurve(byte[] data, int flags) {
        // The fill mode comes from bit 0x2000 of the flags (set means Winding), and unlike
        // DrawClosedCurve the tension here is read at jms width.
        FillMode fillMode = GetFillMode(flags);
        int startIndex = 0;
        Brush brush = ReadBrush(data, ref startIndex, flags);
        float tension = jnc(data, startIndex, ImageRenderBase2.jms);
        startIndex += ImageRenderBase2.jms;
        int count = BitConverter.ToInt32(data, startIndex);
        startIndex += ImageRenderBase2.jmq;
        int size = GetPointDataSize(flags);
        PointF[] points = ReadPoints(data, ref startIndex, count, size);
        jnb().odf(brush, points, fillMode, tension);
    }

    private void FillEllipse(byte[] data, int flags) {
        if (data == null) {
            throw new System.ArgumentNullException(LanvoDex.Actions.PdfNamedAction.b("", 2));
        }

        int offset = 0;
        Brush brush = ReadBrush(data, ref offset, flags);
        int size = GetPointDataSize(flags);
        RectangleF rect = ReadRectangleF(data, ref offset, size);
        jnb().odf(brush, rect);
    }

    private void FillPath(byte[] data, int flags) {
        if (data == null) {
            throw new System.ArgumentNullException(LanvoDex.Actions.PdfNamedAction.b("", 3));
        }

        // The brush is still read when the path is missing, but nothing is drawn in that case.
        GraphicsPath path = GetObjects().mqm(GetObjectId(flags)) as GraphicsPath;
        int offset = 0;
        Brush brush = ReadBrush(data, ref offset, flags);
        if (path == null) {
            return;
        }

        jnb().odf(brush, path);
    }

    private void FillPie(byte[] data, int flags) {
        if (data == null) {
            throw new System.ArgumentNullException(LanvoDex.Actions.PdfNamedAction.b("", 17));
        }

        int index = 0;
        Brush brush = ReadBrush(data, ref index, flags);
        int size = ImageRenderBase2.jms;
        float startAngle = jnc(data, index, size);
        index += size;
        float sweepAngle = jnc(data, index, size);
        index += size;
        size = GetPointDataSize(flags);
        RectangleF rect = ReadRectangleF(data, ref index, size);
        // The pie rectangle is passed as separate x, y, width and height values, after the two
        // angles.
        jnb().odf(brush, rect.X, rect.Y, rect.Width, rect.Height, startAngle, sweepAngle);
    }

    private void FillPolygon(byte[] data, int flags) {
        if (data == null) {
            throw new System.ArgumentNullException(LanvoDex.Actions.PdfNamedAction.b("", 4));
        }

        int index = 0;
        Brush brush = ReadBrush(data, ref index, flags);
        int size = ImageRenderBase2.jmq;
        // The brush comes first, then the point count, then points whose width depends on the
        // compressed bit.
        int count = BitConverter.ToInt32(data, index);
        index += size;
        size = GetPointDataSize(flags);
        PointF[] points = ReadPoints(data, ref index, count, size);
        jnb().odf(brush, points);
    }

    private void FillRects(byte[] data, int flags) {
        if (data == null) {
            throw new System.ArgumentNullException(LanvoDex.Actions.PdfNamedAction.b("", 10));
        }

        int index = 0;
        Brush brush = ReadBrush(data, ref index, flags);
        int size = ImageRenderBase2.jmq;
        int count = BitConverter.ToInt32(data, index);
        index += size;
        size = GetPointDataSize(flags);
        RectangleF[] rects = new RectangleF[count];
        for (int rectIndex = 0; rectIndex < count; rectIndex++) {
            rects[rectIndex] = ReadRectangleF(data, ref index, size);
        }

        // While plc is true, a FillRects record is drawn only with a solid brush whose four
        // channels are all below 255. The first record that fails this test is not drawn and sets
        // plc to false, and every FillRects record after it is drawn without the test. For
        // example, ARGB (128, 255, 255, 255) fails on red, while ARGB (0, 0, 0, 0) is drawn and
        // keeps the test active.
        if (plc) {
            SolidBrush solidBrush = brush as SolidBrush;
            if (solidBrush == null) {
                plc = false;
                return;
            }

            Color color = solidBrush.Color;
            if (color.A == byte.MaxValue || color.R == byte.MaxValue || color.G == byte.MaxValue || color.B == byte.MaxValue) {
                plc = false;
                return;
            }
        }

        jnb().odf(brush, rects);
    }

    private void FillRegion(byte[] data, int flags) {
        if (data == null) {
            throw new System.ArgumentNullException(LanvoDex.Actions.PdfNamedAction.b("", 16));
        }

        int offset = 0;
        Brush brush = ReadBrush(data, ref offset, flags);
        // The brush is read before the region lookup, so the offset is consistent, but a missing
        // region skips the fill.
        Region region = GetObjects().mqm(GetObjectId(flags)) as Region;
        if (region == null) {
            return;
        }

        jnb().odf(brush, region);
    }

    private void MultiplyWorldTransform(byte[] data, int flags) {
        if (data == null) {
            throw new System.ArgumentNullException(LanvoDex.Actions.PdfNamedAction.b("", 4));
        }

        int startIndex = 0;
        int size = ImageRenderBase2.jms;
        // The six matrix values are always read at jms width, and bit 0x2000 of the flags picks
        // append or prepend order.
        Matrix matrix = ReadMatrix(data, ref startIndex, size);
        MatrixOrder order = GetMatrixOrder(flags);
        jnb().odf(matrix, order);
    }

    /// <summary>
    /// Builds the object described by an Object record and stores it in the registry under the id
    /// in the low flag byte, replacing whatever that id held before, if the registry replaces on
    /// store.
    /// </summary>
    private void ReadObject(byte[] data, int flags) {
        if (data == null) {
            throw new System.ArgumentNullException(LanvoDex.Actions.PdfNamedAction.b("", 15));
        }

        // The object type is the second flag byte, left in place (flags & 0xFF00) and compared
        // directly with the ObjectType values.
        LanvoDex.Graphics.Images.Metafiles.ObjectType objectType = (LanvoDex.Graphics.Images.Metafiles.ObjectType)(flags & 0xFF00);
        int objectIndex = GetObjectId(flags);
        int startIndex = 0;
        object value = null;
        switch (objectType) {
            case LanvoDex.Graphics.Images.Metafiles.ObjectType.Brush:
                value = ReadBrushObject(data, ref startIndex);
                break;
            case LanvoDex.Graphics.Images.Metafiles.ObjectType.Pen:
                value = ReadPen(data, ref startIndex);
                break;
            case LanvoDex.Graphics.Images.Metafiles.ObjectType.Path:
                value = ReadPath(data, ref startIndex);
                break;
            case LanvoDex.Graphics.Images.Metafiles.ObjectType.Region:
                value = ReadRegion(data, ref startIndex);
                break;
            case LanvoDex.Graphics.Images.Metafiles.ObjectType.Image:
                value = ReadImage(data, ref startIndex);
                break;
            case LanvoDex.Graphics.Images.Metafiles.ObjectType.Font:
                value = ReadFont(data, ref startIndex);
                break;
            case LanvoDex.Graphics.Images.Metafiles.ObjectType.StringFormat:
                value = ReadStringFormat(data, ref startIndex);
                break;
        }

        // Unknown object types, and readers that return null, leave the registry unchanged for
        // that id.
        if (value != null) {
            GetObjects().mql(objectIndex, value);
        }
    }

    private void OffsetClip(byte[] data) {
        if (data == null) {
            throw new System.ArgumentNullException(LanvoDex.Actions.PdfNamedAction.b("", 13));
        }

        int startIndex = 0;
        int size = ImageRenderBase2.jms;
        // Both offsets are read at jms width and passed to the source's odf(dx, dy) overload,
        // which the clip-offset record uses.
        float dx = jnc(data, startIndex, size);
        startIndex += size;
        float dy = jnc(data, startIndex, size);
        jnb().odf(dx, dy);
    }

    private void ResetClip(byte[] data) {
        if (data == null) {
            throw new System.ArgumentNullException(LanvoDex.Actions.PdfNamedAction.b("", 3));
        }

        jnb().oed();
    }

    private void ResetWorldTransform(byte[] data) {
        if (data == null) {
            throw new System.ArgumentNullException(LanvoDex.Actions.PdfNamedAction.b("", 2));
        }

        jnb().oee();
    }

    private void Restore(byte[] data) {
        if (data == null) {
            throw new System.ArgumentNullException(LanvoDex.Actions.PdfNamedAction.b("", 8));
        }

        // The stack index selects the GraphicsState stored earlier by Save; a missing entry or one
        // of another type reaches odf as null.
        int stackIndex = BitConverter.ToInt32(data, 0);
        jnb().odf(GetObjects().mqn(stackIndex) as GraphicsState);
    }

    private void RotateWorldTransform(byte[] data, int flags) {
        if (data == null) {
            throw new System.ArgumentNullException(LanvoDex.Actions.PdfNamedAction.b("", 6));
        }

        int startIndex = 0;
        int size = ImageRenderBase2.jms;
        // The angle is the only payload value, and the matrix order comes from bit 0x2000 of the
        // flags.
        float angle = jnc(data, startIndex, size);
        MatrixOrder order = GetMatrixOrder(flags);
        jnb().odf(angle, order);
    }

    private void Save(byte[] data) {
        if (data == null) {
            throw new System.ArgumentNullException(LanvoDex.Actions.PdfNamedAction.b("", 14));
        }

        // oef() provides the state that is stored under the record's stack index for a later
        // Restore.
        int stackIndex = BitConverter.ToInt32(data, 0);
        GetObjects().mqk(stackIndex, jnb().oef());
    }

    private void ScaleWorldTransform(byte[] data, int flags) {
        if (data == null) {
            throw new System.ArgumentNullException(LanvoDex.Actions.PdfNamedAction.b("", 3));
        }

        int startIndex = 0;
        int size = ImageRenderBase2.jms;
        // The x and y scale factors are read at jms width and go to odj with the matrix order from
        // the flags.
        float x = jnc(data, startIndex, size);
        startIndex += size;
        float y = jnc(data, startIndex, size);
        MatrixOrder order = GetMatrixOrder(flags);
        jnb().odj(x, y, order);
    }

    private void SetAntiAliasMode(byte[] data, int flags) {
        if (data == null) {
            throw new System.ArgumentNullException(LanvoDex.Actions.PdfNamedAction.b("", 19));
        }
    }

    private void SetClipPath(byte[] data, int flags) {
        if (data == null) {
            throw new System.ArgumentNullException(LanvoDex.Actions.PdfNamedAction.b("", 7));
        }

        // The combine mode is the second flag byte, and the clip path is the registry object under
        // the low byte; a missing path leaves the clip unchanged.
        CombineMode combineMode = GetCombineMode(flags);
        GraphicsPath path = GetObjects().mqm(GetObjectId(flags)) as GraphicsPath;
        if (path == null) {
            return;
        }

        jnb().odf(path, combineMode);
    }

    private void SetClipRect(byte[] data, int flags) {
        if (data == null) {
            throw new System.ArgumentNullException(LanvoDex.Actions.PdfNamedAction.b("", 3));
        }

        int startIndex = 0;
        int size = ImageRenderBase2.jms;
        // The clip rectangle is always read at jms width.
        RectangleF rectangleF = ReadRectangleF(data, ref startIndex, size);
        CombineMode combineMode = GetCombineMode(flags);
        jnb().odf(rectangleF, combineMode);
    }

    private void SetClipRegion(byte[] data, int flags) {
        if (data == null) {
            throw new System.ArgumentNullException(LanvoDex.Actions.PdfNamedAction.b("", 17));
        }

        CombineMode combineMode = GetCombineMode(flags);
        // The region is looked up by the low flag byte; a missing region leaves the clip
        // unchanged.
        Region region = GetObjects().mqm(GetObjectId(flags)) as Region;
        if (region == null) {
            return;
        }

        jnb().odf(region, combineMode);
    }

    private void SetCompositingMode(byte[] data, int flags) {
    }

    private void SetCompositingQuality(byte[] data, int flags) {
    }

    private void SetInterpolationMode(byte[] data, int flags) {
    }

    /// <summary>
    /// Sets the page unit and scale from the record, with the unit in the flags and the scale as
    /// the first float of the payload.
    /// </summary>
    private void SetPageTransform(byte[] data, int flags) {
        if (data == null) {
            throw new System.ArgumentNullException(LanvoDex.Actions.PdfNamedAction.b("", 16));
        }

        GraphicsUnit graphicsUnit = (GraphicsUnit)flags;
        float scale = BitConverter.ToSingle(data, 0);
        // A World unit leaves the page transform unchanged, even though the scale was already
        // read.
        if (graphicsUnit == GraphicsUnit.World) {
            return;
        }

        MetafileSource source = jnb();
        // Any unit other than Point is stored as Pixel, and the new scale is the source's current
        // odr() value times the record's scale. For example, Millimeter with scale 2 and odr() 1.5
        // becomes Pixel with 3.
        source.odj(graphicsUnit == GraphicsUnit.Point ? graphicsUnit : GraphicsUnit.Pixel);
        jnb().odf(jnb().odr() * scale);
    }

    private void SetPixelOffsetMode(byte[] data, int flags) {
    }

    private void SetRenderingOrigin(byte[] data) {
        if (data == null) {
            throw new System.ArgumentNullException(LanvoDex.Actions.PdfNamedAction.b("", 5));
        }

        int startIndex = 0;
        int size = ImageRenderBase2.jmq;
        // The rendering origin is stored as two 32-bit integers, not as floats.
        int x = BitConverter.ToInt32(data, startIndex);
        startIndex += size;
        int y = BitConverter.ToInt32(data, startIndex);
        Point point = new Point(x, y);
        jnb().odf(point);
    }

    private void SetTextContrast(int contrast) {
    }

    private void SetTextRenderingHint(int hint) {
        // For this record the hint is the whole flags value; it is cast and set on the object that
        // odo() returns.
        TextRenderingHint textRenderingHint = (TextRenderingHint)hint;
        jnb().odo().TextRenderingHint = textRenderingHint;
    }

    /// <summary>
    /// There is no null check here, and the six matrix values replace the world transform through
    /// odj.
    /// </summary>
    private void SetWorldTransform(byte[] data) {
        int startIndex = 0;
        int size = ImageRenderBase2.jms;
        Matrix matrix = ReadMatrix(data, ref startIndex, size);
        jnb().odj(matrix);
    }

    private void TranslateWorldTransform(byte[] data, int flags) {
        if (data == null) {
            throw new System.ArgumentNullException(LanvoDex.Actions.PdfNamedAction.b("", 11));
        }

        int startIndex = 0;
        int size = ImageRenderBase2.jms;
        // Both offsets are read at jms width and passed to odf with the order from bit 0x2000 of
        // the flags.
        float dx = jnc(data, startIndex, size);
        startIndex += size;
        float dy = jnc(data, startIndex, size);
        MatrixOrder order = GetMatrixOrder(flags);
        jnb().odf(dx, dy, order);
    }

    /// <summary>
    /// Parses a pen object field by field in flag order, then the brush that fills it. It also
    /// resets plb and refills it when the pen has a custom end cap, so plb always reflects the last
    /// pen read.
    /// </summary>
    private Pen ReadPen(byte[] data, ref int offset) {
        if (data == null) {
            throw new System.ArgumentNullException(LanvoDex.Actions.PdfNamedAction.b("", 7));
        }

        plb = null;
        // The first integer is kept as version because the custom end cap scan below searches for
        // the same value. The integer after it is skipped, and so is the unit integer that follows
        // the pen flags.
        int version = BitConverter.ToInt32(data, offset);
        offset += ImageRenderBase2.jmq;
        offset += ImageRenderBase2.jmq;
        int size = ImageRenderBase2.jms;
        LanvoDex.Graphics.Images.Metafiles.PenFlags penFlags = (LanvoDex.Graphics.Images.Metafiles.PenFlags)BitConverter.ToInt32(data, offset);
        offset += ImageRenderBase2.jmq;
        offset += ImageRenderBase2.jmq;
        float width = jnc(data, offset, size);
        offset += size;
        // The pen starts with an empty color because its brush, read at the end, supplies the
        // actual paint.
        Pen pen = new Pen(Color.Empty, width);
        // The optional fields appear in the payload in the order of these checks, so reordering
        // them or skipping one would misplace the offset for every field after it.
        if ((penFlags & LanvoDex.Graphics.Images.Metafiles.PenFlags.Transform) != 0) {
            pen.Transform = ReadMatrix(data, ref offset, ImageRenderBase2.jms);
        }

        if ((penFlags & LanvoDex.Graphics.Images.Metafiles.PenFlags.StartCap) != 0) {
            LineCap startCap = (LineCap)BitConverter.ToInt32(data, offset);
            offset += ImageRenderBase2.jmq;
            pen.StartCap = startCap;
        }

        if ((penFlags & LanvoDex.Graphics.Images.Metafiles.PenFlags.EndCap) != 0) {
            LineCap endCap = (LineCap)BitConverter.ToInt32(data, offset);
            offset += ImageRenderBase2.jmq;
            pen.EndCap = endCap;
        }

        if ((penFlags & LanvoDex.Graphics.Images.Metafiles.PenFlags.LineJoin) != 0) {
            LineJoin lineJoin = (LineJoin)BitConverter.ToInt32(data, offset);
            offset += ImageRenderBase2.jmq;
            pen.LineJoin = lineJoin;
        }

        if ((penFlags & LanvoDex.Graphics.Images.Metafiles.PenFlags.MiterLimit) != 0) {
            float miterLimit = BitConverter.ToSingle(data, offset);
            offset += ImageRenderBase2.jms;
            pen.MiterLimit = miterLimit;
        }

        if ((penFlags & LanvoDex.Graphics.Images.Metafiles.PenFlags.DashStyle) != 0) {
            DashStyle dashStyle = (DashStyle)BitConverter.ToInt32(data, offset);
            offset += ImageRenderBase2.jmq;
            pen.DashStyle = dashStyle;
        }

        if ((penFlags & LanvoDex.Graphics.Images.Metafiles.PenFlags.DashCap) != 0) {
            DashCap dashCap = (DashCap)BitConverter.ToInt32(data, offset);
            offset += ImageRenderBase2.jmq;
            pen.DashCap = dashCap;
        }

        if ((penFlags & LanvoDex.Graphics.Images.Metafiles.PenFlags.DashOffset) != 0) {
            float dashOffset = BitConverter.ToSingle(data, offset);
            offset += ImageRenderBase2.jms;
            pen.DashOffset = dashOffset;
        }

        if ((penFlags & LanvoDex.Graphics.Images.Metafiles.PenFlags.DashPattern) != 0) {
            // Dash pattern and compound array are each a count followed by that many jms-width
            // values.
            pen.DashPattern = ReadFloats(data, ref offset, ImageRenderBase2.jms);
        }

        if ((penFlags & LanvoDex.Graphics.Images.Metafiles.PenFlags.Alignment) != 0) {
            PenAlignment alignment = (PenAlignment)BitConverter.ToInt32(data, offset);
            offset += ImageRenderBase2.jmq;
            pen.Alignment = alignment;
        }

        if ((penFlags & LanvoDex.Graphics.Images.Metafiles.PenFlags.CompoundArray) != 0) {
            pen.CompoundArray = ReadFloats(data, ref offset, ImageRenderBase2.jms);
        }

        // A custom start cap is skipped by its declared byte size, so its geometry is not used.
        if ((penFlags & LanvoDex.Graphics.Images.Metafiles.PenFlags.CustomStartCap) != 0) {
            int capSize = BitConverter.ToInt32(data, offset);
            offset += ImageRenderBase2.jmq;
            offset += capSize;
        }

        // For a custom end cap, the size integer and four more integers are stepped over, the base
        // cap is read, and the offset then moves forward one integer at a time until it finds a
        // value equal to version. If no such value exists before the end of the payload,
        // BitConverter throws and the whole record is dropped.
        if ((penFlags & LanvoDex.Graphics.Images.Metafiles.PenFlags.CustomEndCap) != 0) {
            BitConverter.ToInt32(data, offset);
            offset += ImageRenderBase2.jmq;
            offset += ImageRenderBase2.jmq;
            offset += ImageRenderBase2.jmq;
            offset += ImageRenderBase2.jmq;
            LineCap customEndCap = (LineCap)BitConverter.ToInt32(data, offset);
            int marker;
            do {
                offset += ImageRenderBase2.jmq;
                marker = BitConverter.ToInt32(data, offset);
            } while (marker != version);

            // The custom cap path is parsed with penFlags as the point-size flags, and a copy of
            // its points and types goes to plb for DrawCurve.
            GraphicsPath graphicsPath = ReadCustomCapPath(data, ref offset, (int)penFlags);
            plb = new GraphicsPath(graphicsPath.PathPoints, graphicsPath.PathTypes);
            pen.Width = width;
            pen.EndCap = customEndCap;
        }

        pen.Brush = ReadBrushObject(data, ref offset);
        return pen;
    }

    /// <summary>
    /// Reads a cap path that starts at the integer matched in ReadPen. It skips that integer, reads
    /// the point count, skips one integer, reads the points, and then reads one type byte per
    /// point.
    /// </summary>
    private GraphicsPath ReadCustomCapPath(byte[] data, ref int offset, int flags) {
        offset += ImageRenderBase2.jmq;
        int count = BitConverter.ToInt32(data, offset);
        offset += ImageRenderBase2.jmq;
        BitConverter.ToInt32(data, offset);
        offset += ImageRenderBase2.jmq;
        PointF[] points = ReadPoints(data, ref offset, count, GetPointDataSize(flags));
        byte[] types = new byte[count];
        Array.Copy(data, offset, types, 0, count);
        GraphicsPath result = new GraphicsPath(points, types);
        offset += count;
        return result;
    }

    /// <summary>
    /// Returns null for the Unknown format. Uncompressed pixel data is wrapped in a Bitmap;
    /// compressed bitmaps and metafiles are decoded with Image.FromStream.
    /// </summary>
    private Image ReadImage(byte[] data, ref int offset) {
        if (data == null) {
            throw new System.ArgumentNullException(LanvoDex.Actions.PdfNamedAction.b("", 14));
        }

        offset += ImageRenderBase2.jmq;
        int step = ImageRenderBase2.jmq;
        Image result = null;
        LanvoDex.Graphics.Images.Metafiles.ObjectImageFormat format = (LanvoDex.Graphics.Images.Metafiles.ObjectImageFormat)BitConverter.ToInt32(data, offset);
        offset += step;
        if (format == LanvoDex.Graphics.Images.Metafiles.ObjectImageFormat.Unknown) {
            return result;
        }

        bool isRaw = false;
        int length = 0;
        if (format == LanvoDex.Graphics.Images.Metafiles.ObjectImageFormat.Bitmap) {
            int width = BitConverter.ToInt32(data, offset);
            offset += step;
            int height = BitConverter.ToInt32(data, offset);
            offset += step;
            int stride = BitConverter.ToInt32(data, offset);
            offset += step;
            PixelFormat pixelFormat = (PixelFormat)BitConverter.ToInt32(data, offset);
            offset += step;
            // A bitmap counts as raw pixel data only when width, height and stride are all
            // non-zero; otherwise the rest of the payload is treated as an encoded image file.
            isRaw = width != 0 && height != 0 && stride != 0;
            offset += ImageRenderBase2.jmq;
            if (isRaw) {
                // rowBytes rounds the bits of one row up to whole bytes: a width of 10 at 24 bits
                // per pixel gives (240 + 7) / 8 = 30, so the stride must be at least 30, and
                // stride times height must fit in the bytes that remain.
                long rowBytes = ((long)width * Image.GetPixelFormatSize(pixelFormat) + 7) / 8;
                long total = (long)stride * height;
                if (width < 0 || height < 0 || stride < rowBytes || total > data.Length - offset) {
                    throw new System.ArgumentOutOfRangeException("data");
                }

                length = (int)total;
                byte[] pixels = new byte[length];
                Array.Copy(data, offset, pixels, 0, length);
                // The pixels are copied to unmanaged memory because this Bitmap constructor draws
                // its pixels from the given pointer rather than copying them.
                IntPtr scan = Marshal.AllocHGlobal(length);
                Marshal.Copy(pixels, 0, scan, length);
                result = new Bitmap(width, height, stride, pixelFormat, scan);
            } else {
                length = data.Length - offset;
            }
        } else if (format == LanvoDex.Graphics.Images.Metafiles.ObjectImageFormat.Metafile) {
            // For a metafile, one integer is skipped and the next one gives the byte length of the
            // embedded metafile data.
            offset += ImageRenderBase2.jmq;
            length = BitConverter.ToInt32(data, offset);
            offset += ImageRenderBase2.jmq;
        }

        if (isRaw) {
            return result;
        }

        // The stream reads the payload bytes directly, from the offset for the given length, and
        // is left open for the returned image.
        MemoryStream stream = new MemoryStream(data, offset, length);
        result = Image.FromStream(stream);
        return result;
    }

    /// <summary>
    /// Reads a path object: version, point count and path flags, then the points at the width the
    /// flags choose, then one type byte per point. It advances past padding up to the next 4-byte
    /// boundary.
    /// </summary>
    private GraphicsPath ReadPath(byte[] data, ref int offset) {
        if (data == null) {
            throw new System.ArgumentNullException(LanvoDex.Actions.PdfNamedAction.b("", 0));
        }

        offset += ImageRenderBase2.jmq;
        GraphicsPath graphicsPath = null;
        int count = BitConverter.ToInt32(data, offset);
        offset += ImageRenderBase2.jmq;
        int pathFlags = BitConverter.ToInt32(data, offset);
        offset += ImageRenderBase2.jmq;
        // The fill mode is taken from bit 0x2000 of the path's own flags, not from the record
        // flags.
        FillMode fillMode = GetFillMode(pathFlags);
        if (count > 0) {
            PointF[] points = ReadPoints(data, ref offset, count, GetPointDataSize(pathFlags));
            byte[] types = new byte[count];
            Array.Copy(data, offset, types, 0, count);
            graphicsPath = new GraphicsPath(points, types);
            offset += count;
            // Type bytes are padded to a multiple of four: with 5 points, 5 % 4 = 1, so 3 more
            // bytes are skipped, making 8 in all.
            int padding = count % 4;
            if (padding > 0) {
                offset += 4 - padding;
            }
        } else {
            // A count of 0 or below yields an empty path, and the offset stops right after the
            // flags.
            graphicsPath = new GraphicsPath();
        }

        graphicsPath.FillMode = fillMode;
        return graphicsPath;
    }

    /// <summary>
    /// Reads a region as a first node followed by nodes that are folded in with combine modes;
    /// reading stops early when the payload runs out.
    /// </summary>
    private Region ReadRegion(byte[] data, ref int offset) {
        if (data == null) {
            throw new System.ArgumentNullException(LanvoDex.Actions.PdfNamedAction.b("", 17));
        }

        Region region = null;
        offset += ImageRenderBase2.jmq;
        int step = ImageRenderBase2.jmq;
        int count = BitConverter.ToInt32(data, offset);
        offset += step;
        // Half the stored count is used as the number of combine modes, rounded down, so a count
        // of 4 gives 2 and a count of 3 gives 1.
        count /= 2;
        CombineMode[] combineModes = new CombineMode[count];
        for (int index = 0; index < count; index++) {
            CombineMode combineMode = (CombineMode)BitConverter.ToInt32(data, offset);
            offset += step;
            // Modes are stored in reverse order: read as m0, m1, they are applied as m1 then m0.
            combineModes[combineModes.Length - 1 - index] = combineMode;
        }

        region = ReadRegionNode(data, ref offset, step);
        if (offset >= data.Length || combineModes.Length <= 0) {
            return region;
        }

        for (int index = 0; index < combineModes.Length; index++) {
            if (offset >= data.Length) {
                break;
            }

            Region node = ReadRegionNode(data, ref offset, step);
            // Each further node is merged into the running region with its mode; a node that
            // cannot be read as a region makes CombineRegions throw.
            region = CombineRegions(region, node, combineModes[index]);
        }

        return region;
    }

    private Font ReadFont(byte[] data, ref int offset) {
        if (data == null) {
            throw new System.ArgumentNullException(LanvoDex.Actions.PdfNamedAction.b("", 12));
        }

        offset += ImageRenderBase2.jmq;
        int size = ImageRenderBase2.jms;
        float emSize = jnc(data, offset, size);
        offset += size;
        // The em size is divided by the source's odr() value: 24 with odr() 2 gives a 12-unit
        // font.
        emSize /= jnb().odr();
        GraphicsUnit unit = (GraphicsUnit)BitConverter.ToInt32(data, offset);
        offset += ImageRenderBase2.jmq;
        FontStyle style = (FontStyle)BitConverter.ToInt32(data, offset);
        offset += ImageRenderBase2.jmq;
        // One integer after the style is skipped, then the family name follows as a character
        // count and UTF-16 text (count shifted left by one gives the byte count).
        offset += ImageRenderBase2.jmq;
        int length = BitConverter.ToInt32(data, offset);
        offset += ImageRenderBase2.jmq;
        int byteCount = length << 1;
        char[] chars = Encoding.Unicode.GetChars(data, offset, byteCount);
        offset += byteCount;
        string familyName = new string(chars);
        return new Font(familyName, emSize, style, unit);
    }

    private StringFormat ReadStringFormat(byte[] data, ref int offset) {
        if (data == null) {
            throw new System.ArgumentNullException(LanvoDex.Actions.PdfNamedAction.b("", 16));
        }

        // After the version, the format flags are read and the integer after them is skipped
        // before alignment.
        offset += ImageRenderBase2.jmq;
        int step = ImageRenderBase2.jmq;
        int value = BitConverter.ToInt32(data, offset);
        offset += step;
        StringFormat format = new StringFormat((StringFormatFlags)value);
        offset += step;
        value = BitConverter.ToInt32(data, offset);
        offset += step;
        format.Alignment = (StringAlignment)value;
        value = BitConverter.ToInt32(data, offset);
        offset += step;
        format.LineAlignment = (StringAlignment)value;
        value = BitConverter.ToInt32(data, offset);
        offset += step;
        StringDigitSubstitute substitute = (StringDigitSubstitute)value;
        // Only the low 16 bits of the language integer are passed as the digit-substitution
        // language.
        int language = BitConverter.ToInt32(data, offset) & 0xFFFF;
        offset += step;
        format.SetDigitSubstitution(language, substitute);
        float firstTabOffset = BitConverter.ToSingle(data, offset);
        offset += ImageRenderBase2.jms;
        value = BitConverter.ToInt32(data, offset);
        offset += step;
        format.HotkeyPrefix = (HotkeyPrefix)value;
        // Twelve bytes are skipped as a fixed block between the hotkey prefix and trimming; this
        // step does not use the jmq stride.
        offset += 12;
        value = BitConverter.ToInt32(data, offset);
        offset += step;
        format.Trimming = (StringTrimming)value;
        int tabCount = BitConverter.ToInt32(data, offset);
        offset += step;
        int rangeCount = BitConverter.ToInt32(data, offset);
        offset += step;
        // Tab stops use the first tab offset read earlier, and they are set only when at least one
        // stop is stored.
        if (tabCount > 0) {
            float[] tabStops = new float[tabCount];
            for (int index = 0; index < tabCount; index++) {
                tabStops[index] = BitConverter.ToSingle(data, offset);
                offset += ImageRenderBase2.jms;
            }

            format.SetTabStops(firstTabOffset, tabStops);
        }

        if (rangeCount > 0) {
            CharacterRange[] ranges = new CharacterRange[rangeCount];
            for (int index = 0; index < rangeCount; index++) {
                int first = BitConverter.ToInt32(data, offset);
                offset += ImageRenderBase2.jmq;
                int last = BitConverter.ToInt32(data, offset);
                offset += ImageRenderBase2.jmq;
                // Ranges are stored as first and last positions and converted to a start and a
                // length: first 3 and last 7 give CharacterRange(3, 4).
                ranges[index] = new CharacterRange(first, last - first);
            }

            format.SetMeasurableCharacterRanges(ranges);
        }

        return format;
    }

    /// <summary>
    /// Skips the version, reads the brush type and hands the rest to the reader for that type; an
    /// unrecognized type returns null.
    /// </summary>
    private Brush ReadBrushObject(byte[] data, ref int offset) {
        offset += ImageRenderBase2.jmq;
        LanvoDex.Graphics.Images.Metafiles.BrushType brushType = (LanvoDex.Graphics.Images.Metafiles.BrushType)BitConverter.ToInt32(data, offset);
        offset += ImageRenderBase2.jmq;
        Brush brush = null;
        switch (brushType) {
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

    private Brush ReadHatchBrush(byte[] data, ref int offset) {
        if (data == null) {
            throw new System.ArgumentNullException(LanvoDex.Actions.PdfNamedAction.b("", 18));
        }

        int step = ImageRenderBase2.jmq;
        // The hatch style comes first, followed by the foreground color and the background color.
        HatchStyle hatchStyle = (HatchStyle)BitConverter.ToInt32(data, offset);
        offset += step;
        Color foreColor = ReadColor(data, ref offset);
        Color backColor = ReadColor(data, ref offset);
        return new HatchBrush(hatchStyle, foreColor, backColor);
    }

    private Brush ReadLinearGradientBrush(byte[] data, ref int offset) {
        if (data == null) {
            throw new System.ArgumentNullException(LanvoDex.Actions.PdfNamedAction.b("", 1));
        }

        // Four colors are stored after the rectangle, but only the first two become the gradient's
        // end colors, at an angle of 0.
        int colorCount = 4;
        LanvoDex.Graphics.Images.Metafiles.GradientBrushFlags brushFlags = ReadGradientFlags(data, ref offset);
        WrapMode wrapMode = ReadWrapMode(data, ref offset);
        int size = ImageRenderBase2.jms;
        RectangleF rect = ReadRectangleF(data, ref offset, size);
        Color[] colors = new Color[colorCount];
        for (int index = 0; index < colorCount; index++) {
            colors[index] = ReadColor(data, ref offset);
        }

        LinearGradientBrush brush = new LinearGradientBrush(rect, colors[0], colors[1], 0f);
        // A fresh Blend is set first so the brush has a default blend even when the record carries
        // none.
        brush.Blend = new Blend();
        brush.WrapMode = wrapMode;
        if ((brushFlags & LanvoDex.Graphics.Images.Metafiles.GradientBrushFlags.Matrix) != 0) {
            brush.Transform = ReadMatrix(data, ref offset, size);
        }

        if ((brushFlags & LanvoDex.Graphics.Images.Metafiles.GradientBrushFlags.Blend) != 0) {
            float[] positions;
            float[] factors;
            offset = ReadBlendFactors(data, offset, ImageRenderBase2.jms, out positions, out factors);
            Blend blend = new Blend();
            blend.Factors = factors;
            blend.Positions = positions;
            brush.Blend = blend;
        }

        // The color blend is read only if bytes remain after the optional blend factors.
        if ((brushFlags & LanvoDex.Graphics.Images.Metafiles.GradientBrushFlags.ColorBlend) != 0 && offset < data.Length) {
            brush.InterpolationColors = ReadColorBlend(data, ref offset, ImageRenderBase2.jms);
        }

        // Gamma correction follows its own flag bit and is set whether or not other optional parts
        // were present.
        brush.GammaCorrection = (brushFlags & LanvoDex.Graphics.Images.Metafiles.GradientBrushFlags.GammaCorrected) != 0;
        return brush;
    }

    private Brush ReadPathGradientBrush(byte[] data, ref int offset) {
        if (data == null) {
            throw new System.ArgumentNullException(LanvoDex.Actions.PdfNamedAction.b("", 19));
        }

        LanvoDex.Graphics.Images.Metafiles.GradientBrushFlags brushFlags = ReadGradientFlags(data, ref offset);
        WrapMode wrapMode = ReadWrapMode(data, ref offset);
        Color centerColor = ReadColor(data, ref offset);
        PointF centerPoint = ReadPoint(data, ref offset, ImageRenderBase2.jms);
        int count = BitConverter.ToInt32(data, offset);
        offset += ImageRenderBase2.jmq;
        Color[] surroundColors = new Color[count];
        for (int index = 0; index < count; index++) {
            surroundColors[index] = ReadColor(data, ref offset);
        }

        // One integer before the boundary path is skipped, and ReadPath then skips the path's own
        // version integer as well.
        BitConverter.ToInt32(data, offset);
        offset += ImageRenderBase2.jmq;
        GraphicsPath path = ReadPath(data, ref offset);
        // Only the points of the boundary path are used to build the brush; its point types and
        // fill mode are dropped.
        PathGradientBrush brush = new PathGradientBrush(path.PathPoints, wrapMode);
        brush.CenterColor = centerColor;
        brush.CenterPoint = centerPoint;
        brush.SurroundColors = surroundColors;
        brush.Blend = new Blend();
        if ((brushFlags & LanvoDex.Graphics.Images.Metafiles.GradientBrushFlags.Matrix) != 0) {
            brush.Transform = ReadMatrix(data, ref offset, ImageRenderBase2.jms);
        }

        if ((brushFlags & LanvoDex.Graphics.Images.Metafiles.GradientBrushFlags.Blend) != 0) {
            float[] positions;
            float[] factors;
            offset = ReadBlendFactors(data, offset, ImageRenderBase2.jms, out positions, out factors);
            Blend blend = new Blend();
            blend.Factors = factors;
            blend.Positions = positions;
            brush.Blend = blend;
        }

        if ((brushFlags & LanvoDex.Graphics.Images.Metafiles.GradientBrushFlags.ColorBlend) != 0) {
            brush.InterpolationColors = ReadColorBlend(data, ref offset, ImageRenderBase2.jms);
        }

        if ((brushFlags & LanvoDex.Graphics.Images.Metafiles.GradientBrushFlags.FocusScales) != 0) {
            // One integer before the two focus scale values is skipped, and the scales are read as
            // a point at jms width.
            offset += ImageRenderBase2.jmq;
            brush.FocusScales = ReadPoint(data, ref offset, ImageRenderBase2.jms);
        }

        return brush;
    }

    /// <summary>
    /// The version and brush type were already consumed by ReadBrushObject, so this reader starts
    /// at the texture flags; bit 2 of those flags marks a transform matrix ahead of the image.
    /// </summary>
    private Brush ReadTextureBrush(byte[] data, ref int offset) {
        int brushFlags = BitConverter.ToInt32(data, offset);
        offset += ImageRenderBase2.jmq;
        bool hasTransform = (brushFlags & 2) != 0;
        WrapMode wrapMode = ReadWrapMode(data, ref offset);
        Matrix matrix = null;
        if (hasTransform) {
            matrix = ReadMatrix(data, ref offset, ImageRenderBase2.jms);
        }

        Image image = ReadImage(data, ref offset);
        TextureBrush brush = new TextureBrush(image, wrapMode);
        if (hasTransform) {
            brush.Transform = matrix;
        }

        return brush;
    }

    /// <summary>
    /// Bit 0x4000 of the flags selects the compact coordinate width jmr; otherwise coordinates use
    /// the full jms width. In EMF+ this bit marks compressed coordinates.
    /// </summary>
    private int GetPointDataSize(int flags) {
        if ((flags & 0x4000) != 0) {
            return ImageRenderBase2.jmr;
        }

        return ImageRenderBase2.jms;
    }

    private WrapMode ReadWrapMode(byte[] data, ref int offset) {
        int value = BitConverter.ToInt32(data, offset);
        offset += ImageRenderBase2.jmq;
        return (WrapMode)value;
    }

    private LanvoDex.Graphics.Images.Metafiles.GradientBrushFlags ReadGradientFlags(byte[] data, ref int offset) {
        int value = BitConverter.ToInt32(data, offset);
        offset += ImageRenderBase2.jmq;
        return (LanvoDex.Graphics.Images.Metafiles.GradientBrushFlags)value;
    }

    /// <summary>
    /// Reads a count, then that many positions and that many factors, and sorts both arrays by
    /// position while keeping each pair together. Positions [1, 0] with factors [a, b] become [0,
    /// 1] and [b, a]. The offset is returned rather than passed by reference.
    /// </summary>
    private int ReadBlendFactors(byte[] data, int offset, int size, out float[] positions, out float[] factors) {
        int position = offset;
        int count = BitConverter.ToInt32(data, position);
        position += ImageRenderBase2.jmq;
        positions = new float[count];
        factors = new float[count];
        for (int index = 0; index < count; index++) {
            positions[index] = jnc(data, position, ImageRenderBase2.jms);
            position += ImageRenderBase2.jms;
        }

        for (int index = 0; index < count; index++) {
            factors[index] = jnc(data, position, ImageRenderBase2.jms);
            position += ImageRenderBase2.jms;
        }

        Array.Sort<float, float>(positions, factors);
        return position;
    }

    /// <summary>
    /// Reads a count, then positions at the given width and one color each, and sorts the colors by
    /// position before building the ColorBlend.
    /// </summary>
    private ColorBlend ReadColorBlend(byte[] data, ref int offset, int size) {
        int count = BitConverter.ToInt32(data, offset);
        offset += ImageRenderBase2.jmq;
        float[] positions = new float[count];
        for (int index = 0; index < count; index++) {
            positions[index] = jnc(data, offset, size);
            offset += size;
        }

        Color[] colors = new Color[count];
        for (int index = 0; index < count; index++) {
            colors[index] = ReadColor(data, ref offset);
        }

        ColorBlend colorBlend = new ColorBlend(count);
        Array.Sort<float, Color>(positions, colors);
        colorBlend.Positions = positions;
        colorBlend.Colors = colors;
        return colorBlend;
    }

    /// <summary>
    /// Reads count points in a row, each as x then y at the given width.
    /// </summary>
    private PointF[] ReadPoints(byte[] data, ref int offset, int count, int size) {
        PointF[] points = new PointF[count];
        for (int index = 0; index < count; index++) {
            points[index] = ReadPoint(data, ref offset, size);
        }

        return points;
    }

    private PointF ReadPoint(byte[] data, ref int offset, int size) {
        float x = jnc(data, offset, size);
        offset += size;
        float y = jnc(data, offset, size);
        offset += size;
        return new PointF(x, y);
    }

    private RectangleF ReadRectangleF(byte[] data, ref int offset, int size) {
        if (data == null) {
            throw new System.ArgumentNullException(LanvoDex.Actions.PdfNamedAction.b("", 9));
        }

        float x = jnc(data, offset, size);
        offset += size;
        float y = jnc(data, offset, size);
        offset += size;
        float width = jnc(data, offset, size);
        offset += size;
        float height = jnc(data, offset, size);
        offset += size;
        return new RectangleF(x, y, width, height);
    }

    /// <summary>
    /// Reads an integer at the offset without advancing it, despite the ref parameter.
    /// </summary>
    private int PeekInt32(byte[] data, ref int offset) {
        return BitConverter.ToInt32(data, offset);
    }

    /// <summary>
    /// Colors are stored as blue, green, red, alpha bytes: bytes 0x10, 0x20, 0x30, 0xFF give ARGB
    /// (0xFF, 0x30, 0x20, 0x10).
    /// </summary>
    private Color ReadColor(byte[] data, ref int offset) {
        if (data == null) {
            throw new System.ArgumentNullException(LanvoDex.Actions.PdfNamedAction.b("", 6));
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
    /// Reads six values in the order m11, m12, m21, m22, dx, dy, as the Matrix constructor expects
    /// them.
    /// </summary>
    private Matrix ReadMatrix(byte[] data, ref int offset, int size) {
        if (data == null) {
            throw new System.ArgumentNullException(LanvoDex.Actions.PdfNamedAction.b("", 15));
        }

        float[] elements = new float[6];
        for (int index = 0; index < elements.Length; index++) {
            elements[index] = jnc(data, offset, size);
            offset += size;
        }

        return new Matrix(elements[0], elements[1], elements[2], elements[3], elements[4], elements[5]);
    }

    /// <summary>
    /// The combine mode is the second byte of the flags: flags 0x0100 give mode 1.
    /// </summary>
    private CombineMode GetCombineMode(int flags) {
        return (CombineMode)(flags >> 8 & 0xFF);
    }

    /// <summary>
    /// Bit 0x2000 set means Append; clear means Prepend.
    /// </summary>
    private MatrixOrder GetMatrixOrder(int flags) {
        if ((flags & 0x2000) != 0) {
            return MatrixOrder.Append;
        }

        return MatrixOrder.Prepend;
    }

    private float[] ReadFloats(byte[] data, ref int offset, int size) {
        if (data == null) {
            throw new System.ArgumentNullException(LanvoDex.Actions.PdfNamedAction.b("", 4));
        }

        int count = BitConverter.ToInt32(data, offset);
        offset += ImageRenderBase2.jmq;
        float[] values = new float[count];
        for (int index = 0; index < count; index++) {
            values[index] = jnc(data, offset, size);
            offset += size;
        }

        return values;
    }

    /// <summary>
    /// Skips one leading integer and then reads a path object in the ReadPath format.
    /// </summary>
    private GraphicsPath ReadRegionPath(byte[] data, ref int offset, int size) {
        if (data == null) {
            throw new System.ArgumentNullException(LanvoDex.Actions.PdfNamedAction.b("", 7));
        }

        BitConverter.ToInt32(data, offset);
        offset += ImageRenderBase2.jmq;
        return ReadPath(data, ref offset);
    }

    /// <summary>
    /// Builds one region node from its stored state: a rectangle, a path, an empty region or an
    /// infinite region. Any other state returns null.
    /// </summary>
    private Region ReadRegionNode(byte[] data, ref int offset, int size) {
        if (data == null) {
            throw new System.ArgumentNullException(LanvoDex.Actions.PdfNamedAction.b("", 9));
        }

        Region region = null;
        LanvoDex.Graphics.Images.Metafiles.ObjectRegionInitState state = (LanvoDex.Graphics.Images.Metafiles.ObjectRegionInitState)BitConverter.ToInt32(data, offset);
        offset += ImageRenderBase2.jmq;
        switch (state) {
            case LanvoDex.Graphics.Images.Metafiles.ObjectRegionInitState.Rectangle:
                RectangleF rectangleF = ReadRectangleF(data, ref offset, size);
                region = new Region(rectangleF);
                break;
            case LanvoDex.Graphics.Images.Metafiles.ObjectRegionInitState.GraphpicsPath:
                GraphicsPath graphicsPath = ReadRegionPath(data, ref offset, size);
                if (graphicsPath != null) {
                    region = new Region(graphicsPath);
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
    /// Replace returns a clone of the other region; every other mode changes the first region in
    /// place and returns it. A mode outside the handled cases returns the first region unchanged.
    /// </summary>
    private Region CombineRegions(Region region, Region other, CombineMode combineMode) {
        if (region == null) {
            throw new System.ArgumentNullException(LanvoDex.Actions.PdfNamedAction.b("", 18));
        }

        if (other == null) {
            throw new System.ArgumentNullException(LanvoDex.Actions.PdfNamedAction.b("", 18));
        }

        switch (combineMode) {
            case CombineMode.Replace:
                region = other.Clone();
                break;
            case CombineMode.Intersect:
                region.Intersect(other);
                break;
            case CombineMode.Union:
                region.Union(other);
                break;
            case CombineMode.Xor:
                region.Xor(other);
                break;
            case CombineMode.Exclude:
                region.Exclude(other);
                break;
            case CombineMode.Complement:
                region.Complement(other);
                break;
        }

        return region;
    }

    /// <summary>
    /// The object id is the low byte of the flags, so ids range from 0 to 255.
    /// </summary>
    private int GetObjectId(int flags) {
        return flags & 0xFF;
    }

    /// <summary>
    /// Bit 0x8000 means the record stores a color directly instead of a registry brush index.
    /// </summary>
    private bool HasInlineColor(int flags) {
        return (flags & 0x8000) > 0;
    }

    /// <summary>
    /// Bit 0x2000 set means Winding; clear means Alternate.
    /// </summary>
    private FillMode GetFillMode(int flags) {
        if ((flags & 0x2000) != 0) {
            return FillMode.Winding;
        }

        return FillMode.Alternate;
    }

    /// <summary>
    /// Returns a new solid brush built from an inline color, or otherwise the brush stored under
    /// the integer index in the registry. Either way, four bytes of the payload are consumed.
    /// </summary>
    private Brush ReadBrush(byte[] data, ref int offset, int flags) {
        if (HasInlineColor(flags)) {
            Color color = ReadColor(data, ref offset);
            return new SolidBrush(color);
        }

        int brushIndex = BitConverter.ToInt32(data, offset);
        offset += ImageRenderBase2.jmq;
        return GetObjects().mql(brushIndex);
    }

    private Rectangle ReadRectangle(byte[] data, ref int offset) {
        int step = ImageRenderBase2.jmq;
        int x = BitConverter.ToInt32(data, offset);
        offset += step;
        int y = BitConverter.ToInt32(data, offset);
        offset += step;
        int width = BitConverter.ToInt32(data, offset);
        offset += step;
        int height = BitConverter.ToInt32(data, offset);
        offset += step;
        return new Rectangle(x, y, width, height);
    }

    /// <summary>
    /// After a GetDC record in a metafile whose jnf() type is not EmfPlusDual, plain EMF records go
    /// to HandleRecord. The first record outside the EMF range ends that mode until the next GetDC.
    /// </summary>
    private void HandleEmfRecord(EmfPlusRecordType recordType, int flags, int dataSize, IntPtr data, PlayRecordCallback callbackData) {
        if (recordType == EmfPlusRecordType.GetDC && jnf() != MetafileType.EmfPlusDual) {
            pla = true;
            return;
        }

        if (!pla) {
            return;
        }

        bool isEmfRecord = recordType >= EmfPlusRecordType.EmfMin && recordType <= EmfPlusRecordType.EmfMax;
        if (isEmfRecord) {
            HandleRecord(recordType, flags, dataSize, data, callbackData);
        } else {
            pla = false;
        }
    }

    /// <summary>
    /// Only NaN is rejected; infinite or negative sizes count as valid.
    /// </summary>
    private bool IsValidRectangle(RectangleF rectangle) {
        if (float.IsNaN(rectangle.X) || float.IsNaN(rectangle.Y) || float.IsNaN(rectangle.Width) || float.IsNaN(rectangle.Height)) {
            return false;
        }

        return true;
    }

    /// <summary>
    /// Saves the image with quality 100 to a new memory stream using the encoder whose MIME type
    /// matches the name from PdfNamedAction.b. The stream is created before the search, so it is
    /// null only when an exception occurs; if no encoder matches, it stays empty.
    /// </summary>
    private void EncodeImage(Image image, out MemoryStream stream) {
        try {
            System.Drawing.Imaging.Encoder quality = System.Drawing.Imaging.Encoder.Quality;
            long qualityValue = 100L;
            EncoderParameter encoderParameter = new EncoderParameter(quality, qualityValue);
            EncoderParameters encoderParams = new EncoderParameters(1);
            encoderParams.Param[0] = encoderParameter;
            ImageCodecInfo[] imageEncoders = ImageCodecInfo.GetImageEncoders();
            ImageCodecInfo imageCodecInfo = null;
            stream = new MemoryStream();
            foreach (ImageCodecInfo candidate in imageEncoders) {
                if (candidate.MimeType == LanvoDex.Actions.PdfNamedAction.b("", 7)) {
                    imageCodecInfo = candidate;
                    break;
                }
            }

            if (imageCodecInfo != null) {
                image.Save(stream, imageCodecInfo, encoderParams);
            }
        } catch (Exception) {
            stream = null;
        }
    }

    /// <summary>
    /// Reports whether any character falls in the Unicode Devanagari block, U+0900 to U+097F; an
    /// empty string returns false.
    /// </summary>
    private bool ContainsDevanagari(string text) {
        foreach (char c in text) {
            if (c >= '\u0900' && c <= '\u097f') {
                return true;
            }
        }

        return false;
    }
}

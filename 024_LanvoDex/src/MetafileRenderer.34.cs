/*
 * Plays an EMF+ metafile into a render context reached through jmy(), handling one record per
 * callback from GDI+ metafile enumeration. EnumerateRecord copies each record's payload into a
 * managed byte array, lets PlayGdiRecord replay plain EMF records that follow a GetDC record, and
 * then dispatches by record type to a handler that decodes the bytes at an advancing offset and
 * calls the context. Object records build pens, brushes, paths, regions, images, fonts and string
 * formats and keep them in a MetafileObjectStore under an id taken from the record flags; later
 * drawing, fill and clip records fetch them back by id, and containers and saved states are kept
 * in the same store. The EmfHeader record sets the page offset and scale and calls StartRendering,
 * and an EmfEof or EndOfFile record calls FinishRendering. Exceptions raised while handling a
 * record are discarded, and enumeration always continues.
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
using Metafiles = LanvoDex.Graphics.Images.Metafiles;

/// <summary>
/// Each handler reads its payload with a local offset that starts at zero and advances field by
/// field, so fields must be read in exactly the order they appear; reading one field too few or too
/// many shifts every later value.
/// </summary>
internal class MetafileRenderer : EmfRecordRenderer
{
    /// <summary>
    /// Holds objects defined by Object records, plus containers and saved graphics states, keyed by
    /// the ids found in record flags or record data.
    /// </summary>
    private MetafileObjectStore objectStore;
    private PdfUnitConvertor unitConvertorX;
    private PdfUnitConvertor unitConvertorY;
    /// <summary>
    /// Returned by GetMetafileType; only the first constructor assigns it.
    /// </summary>
    private MetafileType metafileType;
    /// <summary>
    /// Set by PlayGdiRecord when a GetDC record arrives in a metafile whose type is not
    /// EmfPlusDual, and cleared at the first record outside the plain EMF range; while it is set,
    /// plain EMF records are forwarded to PlayRecord.
    /// </summary>
    private bool gdiPlaybackActive;
    /// <summary>
    /// Outline of the custom end cap of the most recently read pen; ReadPen resets it to null for
    /// every pen, and DrawCurve passes its points whichever pen the curve is drawn with.
    /// </summary>
    private GraphicsPath customEndCapPath;
    /// <summary>
    /// Starts true and is cleared only inside FillRects, which treats fills differently until then.
    /// </summary>
    private bool isFirstFill;

    #region Constructor
    /// <summary>
    /// Builds a renderer whose base is sized from size, with separate unit convertors for the width
    /// and the height.
    /// </summary>
    public MetafileRenderer(MetafileType type, SizeF size)
        : base(size)
    {
        objectStore = new MetafileObjectStore();
        isFirstFill = true;
        metafileType = type;
        unitConvertorX = new PdfUnitConvertor(size.Width);
        unitConvertorY = new PdfUnitConvertor(size.Height);
    }

    /// <summary>
    /// Builds a renderer on an existing RenderContext; metafileType is not assigned here, so
    /// GetMetafileType returns the enum's default value.
    /// </summary>
    public MetafileRenderer(RenderContext context, SizeF size)
        : base(context)
    {
        objectStore = new MetafileObjectStore();
        isFirstFill = true;
        unitConvertorX = new PdfUnitConvertor(size.Width);
        unitConvertorY = new PdfUnitConvertor(size.Height);
    }
    #endregion

    public override MetafileType GetMetafileType()
    {
        return metafileType;
    }

    private MetafileObjectStore GetObjectStore()
    {
        return objectStore;
    }

    /// <summary>
    /// Gives GDI+ metafile enumeration a delegate bound to EnumerateRecord, so every record of the
    /// playback arrives there.
    /// </summary>
    protected override Graphics.EnumerateMetafileProc CreateEnumerateProc()
    {
        return new Graphics.EnumerateMetafileProc(EnumerateRecord);
    }

    /// <summary>
    /// Called once per record; it decodes the record from a managed copy of its payload and always
    /// returns true so that enumeration continues.
    /// </summary>
    private bool EnumerateRecord(EmfPlusRecordType recordType, int flags, int dataSize, IntPtr data, PlayRecordCallback callbackData)
    {
        // The buffer is always dataSize bytes long; when data is IntPtr.Zero it stays zero-filled
        // and handlers read from it rather than receiving null, and a zero dataSize gives an empty
        // array whose reads throw and are discarded below.
        byte[] buffer = new byte[dataSize];
        if (data != IntPtr.Zero)
        {
            Marshal.Copy(data, buffer, 0, dataSize);
        }
        // PlayGdiRecord sees every record before the switch, so it can turn GDI playback on or off
        // based on this record's type.
        PlayGdiRecord(recordType, flags, dataSize, data, callbackData);
        // Any exception from a handler, including the ArgumentNullException and ArgumentException
        // thrown by the readers, ends at the empty catch, so that record is dropped and
        // enumeration goes on with the next one.
        try
        {
            switch (recordType)
            {
                // The EMF header fixes the page offset and scale and then starts rendering, so it
                // has to be handled before the drawing records that follow it.
                case EmfPlusRecordType.EmfHeader:
                    ProcessEmfHeader(buffer);
                    break;
                // Both kinds of end-of-file record end rendering through FinishRendering.
                case EmfPlusRecordType.EmfEof:
                case EmfPlusRecordType.EndOfFile:
                    FinishRendering();
                    break;
                case EmfPlusRecordType.Header:
                    ProcessHeader(buffer, flags);
                    break;
                // Object records only define objects that later records use by id; nothing is
                // drawn here.
                case EmfPlusRecordType.Object:
                    ReadObject(buffer, flags);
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
                    // Only the first SetPageTransform is applied: jmy().odv() is checked and
                    // odj(true) is called before SetPageTransform runs, so later page-transform
                    // records do nothing, even when the first one returned early for
                    // GraphicsUnit.World.
                    if (!jmy().odv())
                    {
                        jmy().odj(true);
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
                // Comment, GetDC, multi-format records and any type without its own case are
                // handed to PlayRecord; a false result raises an exception that the catch below
                // discards.
                case EmfPlusRecordType.Comment:
                case EmfPlusRecordType.GetDC:
                case EmfPlusRecordType.MultiFormatStart:
                case EmfPlusRecordType.MultiFormatSection:
                case EmfPlusRecordType.MultiFormatEnd:
                default:
                    if (!PlayRecord(recordType, flags, dataSize, data, callbackData))
                    {
                        throw new Exception(PdfNamedAction.b("", 18));
                    }
                    break;
            }
        }
        catch
        {
        }
        // True tells the enumeration to continue, whatever happened to this record.
        return true;
    }

    /// <summary>
    /// The header payload and flags are not decoded; instead the values of jng() and jne() are
    /// pushed into the context only when they differ from GraphicsUnit.Display and 1, so in the
    /// default case the context keeps its own settings.
    /// </summary>
    private void ProcessHeader(byte[] data, int flags)
    {
        if (jng() != GraphicsUnit.Display)
        {
            jmy().odj(jng());
        }
        if (jne() != 1f)
        {
            jmy().odf(jne());
        }
    }

    /// <summary>
    /// Derives a page offset and a scale for each axis from the header's bounds rectangle, passes
    /// them to the context and then calls StartRendering.
    /// </summary>
    private void ProcessEmfHeader(byte[] data)
    {
        if (data == null)
        {
            throw new ArgumentNullException(PdfNamedAction.b("", 8));
        }
        // The bounds are four Int32 values at the start of the payload, read by ReadRectangle.
        int offset = 0;
        Rectangle bounds = ReadRectangle(data, ref offset);
        PointF origin = bounds.Location;
        // A non-zero origin is normalised: the size grows by one on each axis and the rectangle
        // moves to (0, 0), while origin keeps the old location for the offset computed below.
        if (origin != PointF.Empty)
        {
            bounds.Width += 1;
            bounds.Height += 1;
            bounds.Location = Point.Empty;
        }
        // When jmy().odw() is true the page takes the metafile's own bounds size, which makes both
        // scales 1 when the origin is zero; otherwise it takes the size of jmy().odn().
        SizeF pageSize = jmy().odw() ? (SizeF)bounds.Size : jmy().odn().Size;
        // Example: a page 600 wide and bounds 300 wide give scaleX 2; equal widths give exactly 1
        // without a division.
        float scaleX = pageSize.Width == bounds.Width ? 1f : pageSize.Width / bounds.Width;
        // The vertical test adds origin.Y before comparing; with origin.Y zero, a page 800 high
        // and bounds 400 high give scaleY 2.
        float scaleY = pageSize.Height + origin.Y == bounds.Height ? 1f : pageSize.Height / bounds.Height;
        PointF offsetPoint = PointF.Empty;
        if (origin != PointF.Empty)
        {
            if (origin.X < 0f)
            {
                scaleX = pageSize.Width + origin.X == bounds.Width ? 1f : (pageSize.Width + origin.X) / bounds.Width;
            }
            if (origin.Y < 0f)
            {
                scaleY = pageSize.Height + origin.Y == bounds.Height ? 1f : (pageSize.Height + origin.Y) / bounds.Height;
            }
            // The offset places the old origin two units inside the page: an origin of (10, 5)
            // gives an offset of (-8, -3).
            offsetPoint = new PointF(-origin.X + 2f, -origin.Y + 2f);
        }
        // The offset and scale reach the context only when neither origin coordinate is negative.
        if (origin.X >= 0f && origin.Y >= 0f)
        {
            jmy().odf(offsetPoint, new SizeF(scaleX, scaleY));
        }
        // StartRendering runs last, after the offset and scale have been passed on.
        StartRendering();
    }

    private void StartRendering()
    {
        jmy().oeh();
    }

    private void FinishRendering()
    {
        jmy().oei();
    }

    /// <summary>
    /// When jmy().odw() is true both BeginContainer and EndContainer return early, so begin and end
    /// calls on the context stay paired.
    /// </summary>
    private void BeginContainer(byte[] data, int flags)
    {
        if (jmy().odw())
        {
            return;
        }
        if (data == null)
        {
            throw new ArgumentNullException(PdfNamedAction.b("", 4));
        }
        int offset = 0;
        // Both rectangles are read with jmp-sized values whatever the compression bit in flags
        // says.
        int size = MetafileRenderBase.jmp;
        RectangleF destination = ReadRectangleF(data, ref offset, size);
        RectangleF source = ReadRectangleF(data, ref offset, size);
        // The flags word itself is cast to the GraphicsUnit that odf receives with the two
        // rectangles.
        GraphicsUnit unit = (GraphicsUnit)flags;
        GraphicsContainer container = jmy().odf(destination, source, unit);
        // The container id follows the two rectangles; PeekInt32 reads it without moving offset,
        // and mqe stores the container under that id for EndContainer to fetch.
        GetObjectStore().mqe(PeekInt32(data, ref offset), container);
    }

    /// <summary>
    /// The payload is only the container id, read at offset 0; the container returned by
    /// jmy().oec() is stored under it.
    /// </summary>
    private void BeginContainerNoParams(byte[] data)
    {
        if (data == null)
        {
            throw new ArgumentNullException(PdfNamedAction.b("", 13));
        }
        GraphicsContainer container = jmy().oec();
        int offset = 0;
        int id = PeekInt32(data, ref offset);
        GetObjectStore().mqe(id, container);
    }

    /// <summary>
    /// The payload is one color in blue, green, red, alpha byte order, passed to odf after
    /// ReadColor decodes it.
    /// </summary>
    private void Clear(byte[] data)
    {
        if (data == null)
        {
            throw new ArgumentNullException(PdfNamedAction.b("", 8));
        }
        int offset = 0;
        Color color = ReadColor(data, ref offset);
        jmy().odf(color);
    }

    private void DrawArc(byte[] data, int flags)
    {
        if (data == null)
        {
            throw new ArgumentNullException(PdfNamedAction.b("", 4));
        }
        // The pen comes from the store by the id in the low byte of flags; a missing id or an
        // object that is not a Pen makes the record draw nothing.
        using (Pen pen = GetObjectStore().mqg(GetObjectId(flags)) as Pen)
        {
            if (pen != null)
            {
                int size = MetafileRenderBase.jmp;
                int offset = 0;
                // Start and sweep angles are always jmp-sized; only the bounding rectangle that
                // follows depends on the compression bit through GetCoordinateSize.
                float startAngle = jmz(data, offset, size);
                offset += size;
                float sweepAngle = jmz(data, offset, size);
                offset += size;
                size = GetCoordinateSize(flags);
                RectangleF rect = ReadRectangleF(data, ref offset, size);
                jmy().odj(pen, rect, startAngle, sweepAngle);
            }
        }
    }

    private void DrawBeziers(byte[] data, int flags)
    {
        if (data == null)
        {
            throw new ArgumentNullException(PdfNamedAction.b("", 16));
        }
        using (Pen pen = GetObjectStore().mqg(GetObjectId(flags)) as Pen)
        {
            if (pen != null)
            {
                int offset = 0;
                int size = MetafileRenderBase.jmn;
                // The payload starts with an Int32 point count; the points follow, with their
                // value size chosen from flags.
                int count = BitConverter.ToInt32(data, offset);
                offset += size;
                size = GetCoordinateSize(flags);
                PointF[] points = ReadPoints(data, ref offset, count, size);
                jmy().odl(pen, points);
            }
        }
    }

    private void DrawClosedCurve(byte[] data, int flags)
    {
        using (Pen pen = GetObjectStore().mqg(GetObjectId(flags)) as Pen)
        {
            int offset = 0;
            // Layout: tension, an Int32 point count, then the points.
            float tension = jmz(data, offset, MetafileRenderBase.jmn);
            offset += MetafileRenderBase.jmn;
            int count = BitConverter.ToInt32(data, offset);
            offset += MetafileRenderBase.jmn;
            PointF[] points = ReadPoints(data, ref offset, count, GetCoordinateSize(flags));
            // PdfFillMode.Winding is always passed here, whatever the flags contain.
            jmy().odf(pen, points, tension, PdfFillMode.Winding);
        }
    }

    private void DrawCurve(byte[] data, int flags)
    {
        if (data == null)
        {
            throw new ArgumentNullException(PdfNamedAction.b("", 2));
        }
        using (Pen pen = GetObjectStore().mqg(GetObjectId(flags)) as Pen)
        {
            int offset = 0;
            // Layout: tension, an offset into the point list, one skipped Int32, then the point
            // count and the points.
            float tension = jmz(data, offset, MetafileRenderBase.jmn);
            offset += MetafileRenderBase.jmn;
            float curveOffset = jmz(data, offset, MetafileRenderBase.jmn);
            offset += MetafileRenderBase.jmn;
            offset += MetafileRenderBase.jmn;
            int count = BitConverter.ToInt32(data, offset);
            offset += MetafileRenderBase.jmn;
            PointF[] points = ReadPoints(data, ref offset, count, GetCoordinateSize(flags));
            PointF[] capPoints = null;
            // The cap points come from customEndCapPath, that is from the last pen ReadPen decoded
            // with a custom end cap, not necessarily from this pen.
            if (customEndCapPath != null)
            {
                capPoints = customEndCapPath.PathPoints;
            }
            // The offset float is truncated to an int before being passed, followed by a fixed 1
            // and the tension.
            jmy().odf(pen, points, capPoints, (int)curveOffset, 1, tension);
        }
    }

    private void DrawEllipse(byte[] data, int flags)
    {
        if (data == null)
        {
            throw new ArgumentNullException(PdfNamedAction.b("", 16));
        }
        using (Pen pen = GetObjectStore().mqg(GetObjectId(flags)) as Pen)
        {
            if (pen != null)
            {
                int offset = 0;
                // The bounding rectangle is the whole payload; its value size depends on the
                // compression bit.
                int size = GetCoordinateSize(flags);
                RectangleF rect = ReadRectangleF(data, ref offset, size);
                jmy().odf(pen, rect);
            }
        }
    }

    private void DrawImage(byte[] data, int flags)
    {
        if (data == null)
        {
            throw new ArgumentNullException(PdfNamedAction.b("", 14));
        }
        // The image id is the low byte of flags; without a stored Image the record is skipped.
        Image image = GetObjectStore().mqg(GetObjectId(flags)) as Image;
        if (image == null)
        {
            return;
        }
        int offset = 0;
        // The first Int32 of the payload is skipped, then the source unit is read.
        int size = MetafileRenderBase.jmn;
        offset += size;
        GraphicsUnit unit = (GraphicsUnit)BitConverter.ToInt32(data, offset);
        offset += size;
        // The source rectangle is always jmp-sized, while the destination rectangle follows the
        // compression bit.
        size = MetafileRenderBase.jmp;
        RectangleF source = ReadRectangleF(data, ref offset, size);
        size = GetCoordinateSize(flags);
        RectangleF destination = ReadRectangleF(data, ref offset, size);
        MemoryStream stream = null;
        // Bitmaps are re-encoded by EncodeImage and reloaded from the resulting stream before
        // drawing; other images, and bitmaps whose encoding threw, are drawn as they are.
        if (image is Bitmap)
        {
            EncodeImage(image, out stream);
        }
        if (stream != null)
        {
            image = Image.FromStream(stream);
            jmy().odf(image, destination, source, unit);
            stream.Dispose();
        }
        else
        {
            jmy().odf(image, destination, source, unit);
        }
        // The image is disposed after drawing in both branches.
        image.Dispose();
    }

    private void DrawImagePoints(byte[] data, int flags)
    {
        if (data == null)
        {
            throw new ArgumentNullException(PdfNamedAction.b("", 12));
        }
        Image image = GetObjectStore().mqg(GetObjectId(flags)) as Image;
        if (image == null)
        {
            return;
        }
        int offset = 0;
        int size = MetafileRenderBase.jmn;
        int attributesId = BitConverter.ToInt32(data, offset);
        offset += size;
        // A negative attributes id means no ImageAttributes; otherwise the stored object is used
        // only if it is an ImageAttributes.
        ImageAttributes attributes = attributesId >= 0 ? GetObjectStore().mqg(attributesId) as ImageAttributes : null;
        GraphicsUnit unit = (GraphicsUnit)BitConverter.ToInt32(data, offset);
        offset += size;
        size = MetafileRenderBase.jmp;
        RectangleF source = ReadRectangleF(data, ref offset, size);
        // The source rectangle is followed by the count of destination points, whose value size
        // follows the compression bit.
        int count = BitConverter.ToInt32(data, offset);
        offset += size;
        size = GetCoordinateSize(flags);
        PointF[] points = ReadPoints(data, ref offset, count, size);
        MemoryStream stream = null;
        // As in DrawImage, a bitmap is re-encoded and drawn from the reloaded copy when encoding
        // succeeds.
        if (image is Bitmap)
        {
            EncodeImage(image, out stream);
        }
        if (stream != null)
        {
            image = Image.FromStream(stream);
            jmy().odf(image, points, source, unit, attributes);
            stream.Dispose();
        }
        else
        {
            jmy().odf(image, points, source, unit, attributes);
        }
        image.Dispose();
    }

    private void DrawLines(byte[] data, int flags)
    {
        if (data == null)
        {
            throw new ArgumentNullException(PdfNamedAction.b("", 19));
        }
        using (Pen pen = GetObjectStore().mqg(GetObjectId(flags)) as Pen)
        {
            if (pen != null)
            {
                int offset = 0;
                int size = MetafileRenderBase.jmn;
                // Layout: an Int32 point count, then the points sized from flags.
                int count = BitConverter.ToInt32(data, offset);
                offset += size;
                size = GetCoordinateSize(flags);
                PointF[] points = ReadPoints(data, ref offset, count, size);
                jmy().odf(pen, points);
            }
        }
    }

    private void DrawPath(byte[] data, int flags)
    {
        if (data == null)
        {
            throw new ArgumentNullException(PdfNamedAction.b("", 10));
        }
        // Here the pen id is the first Int32 of the payload and the low byte of flags names the
        // path, the reverse of the other pen-based records.
        int penId = BitConverter.ToInt32(data, 0);
        using (Pen pen = GetObjectStore().mqg(penId) as Pen)
        {
            using (GraphicsPath path = GetObjectStore().mqg(GetObjectId(flags)) as GraphicsPath)
            {
                // Nothing is drawn unless both objects exist with the expected types.
                if (pen != null && path != null)
                {
                    jmy().odf(pen, path);
                }
            }
        }
    }

    private void DrawPie(byte[] data, int flags)
    {
        if (data == null)
        {
            throw new ArgumentNullException(PdfNamedAction.b("", 0));
        }
        using (Pen pen = GetObjectStore().mqg(GetObjectId(flags)) as Pen)
        {
            if (pen != null)
            {
                // Layout matches DrawArc: two jmp-sized angles, then the rectangle; only the
                // context call differs.
                int offset = 0;
                int size = MetafileRenderBase.jmp;
                float startAngle = jmz(data, offset, size);
                offset += size;
                float sweepAngle = jmz(data, offset, size);
                offset += size;
                size = GetCoordinateSize(flags);
                RectangleF rect = ReadRectangleF(data, ref offset, size);
                jmy().odf(pen, rect, startAngle, sweepAngle);
            }
        }
    }

    private void DrawRects(byte[] data, int flags)
    {
        if (data == null)
        {
            throw new ArgumentNullException(PdfNamedAction.b("", 17));
        }
        using (Pen pen = GetObjectStore().mqg(GetObjectId(flags)) as Pen)
        {
            if (pen != null)
            {
                int offset = 0;
                int size = MetafileRenderBase.jmn;
                int count = BitConverter.ToInt32(data, offset);
                offset += size;
                size = GetCoordinateSize(flags);
                // A count of zero gives an empty array and still calls odf; a negative count
                // throws when the array is allocated.
                RectangleF[] rects = new RectangleF[count];
                for (int i = 0; i < count; i++)
                {
                    rects[i] = ReadRectangleF(data, ref offset, size);
                }
                jmy().odf(pen, rects);
            }
        }
    }

    /// <summary>
    /// Decodes brush, format id, character count, layout rectangle and UTF-16 text, may replace the
    /// font and shift the layout, then draws the text either as a filled path or through the
    /// context.
    /// </summary>
    private void DrawString(byte[] data, int flags)
    {
        if (data == null)
        {
            throw new ArgumentNullException(PdfNamedAction.b("", 4));
        }
        int offset = 0;
        int floatSize = MetafileRenderBase.jmp;
        bool drawAsPath = false;
        // mqd supplies the Font by the low byte of flags; the font, or any replacement created
        // below, is disposed at the end of this method.
        Font font = GetObjectStore().mqd(GetObjectId(flags));
        // ReadFillBrush consumes either an inline color or a brush id, so offset points at the
        // format id afterwards.
        using (Brush brush = ReadFillBrush(data, ref offset, flags))
        {
            int formatId = BitConverter.ToInt32(data, offset);
            offset += MetafileRenderBase.jmn;
            // A negative format id means no StringFormat; a stored object that is not one also
            // gives null.
            StringFormat format = formatId >= 0 ? GetObjectStore().mqg(formatId) as StringFormat : null;
            int length = BitConverter.ToInt32(data, offset);
            offset += MetafileRenderBase.jmn;
            RectangleF layout = ReadRectangleF(data, ref offset, floatSize);
            // length counts UTF-16 characters, so twice as many bytes are decoded: a length of 5
            // reads 10 bytes.
            char[] chars = Encoding.Unicode.GetChars(data, offset, length * 2);
            string text = new string(chars);
            // The font checks and the Devanagari test are done only when
            // PdfFontEncoding.__ne7f6c011776e8db7cd330b54 returns true for the text.
            if (PdfFontEncoding.__ne7f6c011776e8db7cd330b54(text))
            {
                PdfFontBase pdfFont = new PdfTrueTypeFont(font);
                // When GetLineInFont returns false, a right-to-left format or a matching font name
                // leads to a replacement font of the same size and style, and AdjustBaseline moves
                // the layout by the difference between the two fonts.
                if (!pdfFont.GetLineInFont(text))
                {
                    if (format != null && (format.FormatFlags & StringFormatFlags.DirectionRightToLeft) != 0)
                    {
                        Font original = font.Clone() as Font;
                        font = new Font(PdfNamedAction.b("", 4), font.Size, font.Style);
                        AdjustBaseline(original, font, ref layout);
                    }
                    else if (font.Name.ToLower().Equals(PdfNamedAction.b("", 4)))
                    {
                        Font original = font.Clone() as Font;
                        font = new Font(PdfNamedAction.b("", 4), font.Size, font.Style);
                        AdjustBaseline(original, font, ref layout);
                    }
                }
                // Text containing any character from U+0900 to U+097F is drawn as a path instead
                // of as text.
                drawAsPath = ContainsDevanagari(text);
            }
            // This name check runs whether or not the earlier branch ran, so a font may be
            // replaced a second time and the layout moved again.
            if (font.Name.ToLower().Equals(PdfNamedAction.b("", 4)))
            {
                Font original = font.Clone() as Font;
                font = new Font(PdfNamedAction.b("", 4), font.Size, font.Style);
                AdjustBaseline(original, font, ref layout);
            }
            // The path is built by GraphicsPath.AddString from the font's family, style cast to
            // int, size, layout and format, filled with the brush, then disposed.
            if (drawAsPath)
            {
                GraphicsPath path = new GraphicsPath();
                path.AddString(text, font.FontFamily, (int)font.Style, font.Size, layout, format);
                jmy().odf(brush, path);
                path.Dispose();
            }
            else if (format != null && font != null && IsValidRectangle(layout))
            {
                jmy().odf(text, font, brush, layout, format);
            }
            else if (font != null && IsValidRectangle(layout))
            {
                // For a zero-sized layout with a matching font name, the font grows in 0.5 steps
                // until the PDF font's measured height reaches the GDI+ font height; spacing is
                // measured.Height minus font.Height, so the bound is the original font.Height,
                // e.g. with a font.Height of 20 the size grows until the PDF measurement is at
                // least 20.
                if (layout.Width == 0f && layout.Height == 0f && font.Name.ToLower().Equals(PdfNamedAction.b("", 4)))
                {
                    using (Bitmap bitmap = new Bitmap(1, 1))
                    {
                        Graphics graphics = Graphics.FromImage(bitmap);
                        SizeF measured = graphics.MeasureString(text, font);
                        SizeF pdfSize = new PdfTrueTypeFont(font).MeasureString(text);
                        float spacing = measured.Height - font.Height;
                        while (measured.Height - spacing > pdfSize.Height)
                        {
                            font = new Font(font.Name, font.Size + 0.5f, font.Style);
                            pdfSize = new PdfTrueTypeFont(font).MeasureString(text);
                        }
                    }
                }
                jmy().odf(text, font, brush, layout);
            }
        }
        // The font from the store, or its replacement, is disposed here.
        if (font != null)
        {
            font.Dispose();
            font = null;
        }
    }

    /// <summary>
    /// Moves layout.Y by each font's Height times its oeo/oeu ratio, original minus replacement: 12
    /// × 0.8 = 9.6 for the original and 12 × 0.75 = 9 for the replacement move the layout down by
    /// 0.6.
    /// </summary>
    private void AdjustBaseline(Font original, Font replacement, ref RectangleF layout)
    {
        PdfFontBase originalFont = new PdfTrueTypeFont(original);
        PdfFontBase replacementFont = new PdfTrueTypeFont(replacement);
        layout.Y += originalFont.Height * (originalFont.Metrics.oeo / originalFont.Metrics.oeu) - replacementFont.Height * (replacementFont.Metrics.oeo / replacementFont.Metrics.oeu);
    }

    /// <summary>
    /// Draws each character of the record as its own string at the position stored for it.
    /// </summary>
    private void DrawDriverString(byte[] data, int flags)
    {
        using (Font font = GetObjectStore().mqd(GetObjectId(flags)))
        {
            int offset = 0;
            int size = MetafileRenderBase.jmp;
            using (Brush brush = ReadFillBrush(data, ref offset, flags))
            {
                // Two Int32 fields after the brush are skipped.
                offset += MetafileRenderBase.jmn;
                offset += MetafileRenderBase.jmn;
                // count is the number of UTF-16 characters; the text takes count × 2 bytes and is
                // followed by one jmp-sized point per character.
                int count = BitConverter.ToInt32(data, offset);
                offset += MetafileRenderBase.jmn;
                char[] chars = Encoding.Unicode.GetChars(data, offset, count * 2);
                offset += count * 2;
                foreach (char ch in chars)
                {
                    PointF position = ReadPointF(data, ref offset, size);
                    // Each position is moved up by the font's size in points and given a zero-size
                    // rectangle.
                    RectangleF rect = new RectangleF(position.X, position.Y - font.SizeInPoints, 0f, 0f);
                    jmy().odf(ch.ToString(), font, brush, rect);
                }
            }
        }
    }

    private void EndContainer(byte[] data)
    {
        if (jmy().odw())
        {
            return;
        }
        if (data == null)
        {
            throw new ArgumentNullException(PdfNamedAction.b("", 3));
        }
        // The id is read at offset 0 and the container is fetched with mqh; a missing id or an
        // object of another type reaches odf as null.
        int id = BitConverter.ToInt32(data, 0);
        GraphicsContainer container = GetObjectStore().mqh(id) as GraphicsContainer;
        jmy().odf(container);
    }

    private void FillClosedCurve(byte[] data, int flags)
    {
        // The fill mode comes from bit 0x2000 of flags: set gives Winding, clear gives Alternate.
        FillMode fillMode = GetFillMode(flags);
        int offset = 0;
        Brush brush = ReadFillBrush(data, ref offset, flags);
        // Layout after the brush: jmp-sized tension, an Int32 count, then the points sized from
        // flags.
        float tension = jmz(data, offset, MetafileRenderBase.jmp);
        offset += MetafileRenderBase.jmp;
        int count = BitConverter.ToInt32(data, offset);
        offset += MetafileRenderBase.jmn;
        int size = GetCoordinateSize(flags);
        PointF[] points = ReadPoints(data, ref offset, count, size);
        jmy().odf(brush, points, fillMode, tension);
    }

    private void FillEllipse(byte[] data, int flags)
    {
        if (data == null)
        {
            throw new ArgumentNullException(PdfNamedAction.b("", 16));
        }
        int offset = 0;
        // The brush field comes first, then the rectangle.
        Brush brush = ReadFillBrush(data, ref offset, flags);
        int size = GetCoordinateSize(flags);
        RectangleF rect = ReadRectangleF(data, ref offset, size);
        jmy().odf(brush, rect);
    }

    private void FillPath(byte[] data, int flags)
    {
        if (data == null)
        {
            throw new ArgumentNullException(PdfNamedAction.b("", 16));
        }
        // The path is looked up before the brush is decoded, and the brush is read even when no
        // path is found.
        GraphicsPath path = GetObjectStore().mqg(GetObjectId(flags)) as GraphicsPath;
        int offset = 0;
        Brush brush = ReadFillBrush(data, ref offset, flags);
        if (path != null)
        {
            jmy().odf(brush, path);
        }
    }

    private void FillPie(byte[] data, int flags)
    {
        if (data == null)
        {
            throw new ArgumentNullException(PdfNamedAction.b("", 1));
        }
        int offset = 0;
        Brush brush = ReadFillBrush(data, ref offset, flags);
        int size = MetafileRenderBase.jmp;
        float startAngle = jmz(data, offset, size);
        offset += size;
        float sweepAngle = jmz(data, offset, size);
        offset += size;
        size = GetCoordinateSize(flags);
        RectangleF rect = ReadRectangleF(data, ref offset, size);
        // The rectangle is passed as four separate values after the brush and before the two
        // angles.
        jmy().odf(brush, rect.X, rect.Y, rect.Width, rect.Height, startAngle, sweepAngle);
    }

    private void FillPolygon(byte[] data, int flags)
    {
        if (data == null)
        {
            throw new ArgumentNullException(PdfNamedAction.b("", 15));
        }
        int offset = 0;
        Brush brush = ReadFillBrush(data, ref offset, flags);
        int size = MetafileRenderBase.jmn;
        // Layout after the brush: an Int32 point count, then the points sized from flags.
        int count = BitConverter.ToInt32(data, offset);
        offset += size;
        size = GetCoordinateSize(flags);
        PointF[] points = ReadPoints(data, ref offset, count, size);
        jmy().odf(brush, points);
    }

    private void FillRects(byte[] data, int flags)
    {
        if (data == null)
        {
            throw new ArgumentNullException(PdfNamedAction.b("", 2));
        }
        int offset = 0;
        Brush brush = ReadFillBrush(data, ref offset, flags);
        int size = MetafileRenderBase.jmn;
        int count = BitConverter.ToInt32(data, offset);
        offset += size;
        size = GetCoordinateSize(flags);
        // As in DrawRects, the rectangles follow an Int32 count after the brush.
        RectangleF[] rects = new RectangleF[count];
        for (int i = 0; i < count; i++)
        {
            rects[i] = ReadRectangleF(data, ref offset, size);
        }
        // While isFirstFill is set, a fill whose brush is not a SolidBrush or has any channel
        // equal to 255 is not drawn and clears the flag; a SolidBrush with every channel below 255
        // is drawn and leaves the flag set.
        if (isFirstFill)
        {
            SolidBrush solidBrush = brush as SolidBrush;
            if (solidBrush == null || solidBrush.Color.A == 255 || solidBrush.Color.R == 255 || solidBrush.Color.G == 255 || solidBrush.Color.B == 255)
            {
                isFirstFill = false;
                return;
            }
        }
        jmy().odf(brush, rects);
    }

    private void FillRegion(byte[] data, int flags)
    {
        if (data == null)
        {
            throw new ArgumentNullException(PdfNamedAction.b("", 12));
        }
        int offset = 0;
        // The brush field is the payload; the region comes from the store by the low byte of
        // flags.
        Brush brush = ReadFillBrush(data, ref offset, flags);
        Region region = GetObjectStore().mqg(GetObjectId(flags)) as Region;
        if (region != null)
        {
            jmy().odf(brush, region);
        }
    }

    private void MultiplyWorldTransform(byte[] data, int flags)
    {
        if (data == null)
        {
            throw new ArgumentNullException(PdfNamedAction.b("", 12));
        }
        int offset = 0;
        int size = MetafileRenderBase.jmp;
        // Six jmp-sized values make the matrix, and bit 0x2000 of flags picks Append over Prepend.
        Matrix matrix = ReadMatrix(data, ref offset, size);
        MatrixOrder order = GetMatrixOrder(flags);
        jmy().odf(matrix, order);
    }

    private void ReadObject(byte[] data, int flags)
    {
        if (data == null)
        {
            throw new ArgumentNullException(PdfNamedAction.b("", 2));
        }
        // The type is flags masked with 0xFF00, compared with ObjectType values without shifting;
        // the low byte is the id, so flags 0x0305 give masked type 0x0300 and id 5.
        Metafiles.ObjectType objectType = (Metafiles.ObjectType)(flags & 0xFF00);
        int objectId = GetObjectId(flags);
        int offset = 0;
        object value = null;
        switch (objectType)
        {
            case Metafiles.ObjectType.Brush:
                value = ReadBrush(data, ref offset);
                break;
            case Metafiles.ObjectType.Pen:
                value = ReadPen(data, ref offset);
                break;
            case Metafiles.ObjectType.Path:
                value = ReadPath(data, ref offset);
                break;
            case Metafiles.ObjectType.Region:
                value = ReadRegion(data, ref offset);
                break;
            case Metafiles.ObjectType.Image:
                value = ReadImage(data, ref offset);
                break;
            case Metafiles.ObjectType.Font:
                value = ReadFont(data, ref offset);
                break;
            case Metafiles.ObjectType.StringFormat:
                value = ReadStringFormat(data, ref offset);
                break;
        }
        // An unknown type, or a reader that returns null, leaves the store untouched for that id.
        if (value != null)
        {
            GetObjectStore().mqf(objectId, value);
        }
    }

    private void OffsetClip(byte[] data)
    {
        if (data == null)
        {
            throw new ArgumentNullException(PdfNamedAction.b("", 14));
        }
        int offset = 0;
        int size = MetafileRenderBase.jmp;
        // Two jmp-sized offsets are passed to odf to move the clip.
        float dx = jmz(data, offset, size);
        offset += size;
        float dy = jmz(data, offset, size);
        offset += size;
        jmy().odf(dx, dy);
    }

    private void ResetClip(byte[] data)
    {
        if (data == null)
        {
            throw new ArgumentNullException(PdfNamedAction.b("", 14));
        }
        jmy().oed();
    }

    private void ResetWorldTransform(byte[] data)
    {
        if (data == null)
        {
            throw new ArgumentNullException(PdfNamedAction.b("", 0));
        }
        jmy().oee();
    }

    private void Restore(byte[] data)
    {
        if (data == null)
        {
            throw new ArgumentNullException(PdfNamedAction.b("", 8));
        }
        // The state is fetched by the id Save stored it under; a missing id reaches odf as null.
        int id = BitConverter.ToInt32(data, 0);
        GraphicsState state = GetObjectStore().mqh(id) as GraphicsState;
        jmy().odf(state);
    }

    private void RotateWorldTransform(byte[] data, int flags)
    {
        if (data == null)
        {
            throw new ArgumentNullException(PdfNamedAction.b("", 11));
        }
        int offset = 0;
        int size = MetafileRenderBase.jmp;
        // The payload is only the angle; the order comes from bit 0x2000 of flags.
        float angle = jmz(data, offset, size);
        MatrixOrder order = GetMatrixOrder(flags);
        jmy().odf(angle, order);
    }

    private void Save(byte[] data)
    {
        if (data == null)
        {
            throw new ArgumentNullException(PdfNamedAction.b("", 0));
        }
        int id = BitConverter.ToInt32(data, 0);
        // The object returned by jmy().oef() is stored under the record's id so that a later
        // Restore with the same id can find it.
        GetObjectStore().mqe(id, jmy().oef());
    }

    private void ScaleWorldTransform(byte[] data, int flags)
    {
        if (data == null)
        {
            throw new ArgumentNullException(PdfNamedAction.b("", 3));
        }
        int offset = 0;
        int size = MetafileRenderBase.jmp;
        // Two jmp-sized scale factors, with Append or Prepend taken from bit 0x2000.
        float scaleX = jmz(data, offset, size);
        offset += size;
        float scaleY = jmz(data, offset, size);
        offset += size;
        MatrixOrder order = GetMatrixOrder(flags);
        jmy().odj(scaleX, scaleY, order);
    }

    private void SetAntiAliasMode(byte[] data, int flags)
    {
        if (data == null)
        {
            throw new ArgumentNullException(PdfNamedAction.b("", 12));
        }
    }

    private void SetClipPath(byte[] data, int flags)
    {
        if (data == null)
        {
            throw new ArgumentNullException(PdfNamedAction.b("", 1));
        }
        // The combine mode is the second byte of flags and the path id is the low byte; the path
        // is disposed through using once applied.
        CombineMode mode = GetCombineMode(flags);
        using (GraphicsPath path = GetObjectStore().mqg(GetObjectId(flags)) as GraphicsPath)
        {
            if (path != null)
            {
                jmy().odf(path, mode);
            }
        }
    }

    private void SetClipRect(byte[] data, int flags)
    {
        if (data == null)
        {
            throw new ArgumentNullException(PdfNamedAction.b("", 6));
        }
        int offset = 0;
        int size = MetafileRenderBase.jmp;
        // The clip rectangle is always jmp-sized; the combine mode comes from the second byte of
        // flags.
        RectangleF rect = ReadRectangleF(data, ref offset, size);
        CombineMode mode = GetCombineMode(flags);
        jmy().odf(rect, mode);
    }

    private void SetClipRegion(byte[] data, int flags)
    {
        if (data == null)
        {
            throw new ArgumentNullException(PdfNamedAction.b("", 0));
        }
        CombineMode mode = GetCombineMode(flags);
        // Only a stored Region is applied; any other object or a missing id leaves the clip as it
        // is.
        Region region = GetObjectStore().mqg(GetObjectId(flags)) as Region;
        if (region != null)
        {
            jmy().odf(region, mode);
        }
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

    private void SetPageTransform(byte[] data, int flags)
    {
        if (data == null)
        {
            throw new ArgumentNullException(PdfNamedAction.b("", 6));
        }
        // The unit comes from flags and the page scale from the first float of the payload.
        GraphicsUnit unit = (GraphicsUnit)flags;
        float scale = BitConverter.ToSingle(data, 0);
        // GraphicsUnit.World leaves the page transform unchanged.
        if (unit == GraphicsUnit.World)
        {
            return;
        }
        RenderContext context = jmy();
        // Any unit other than Point is recorded as Pixel, and the scale is multiplied with
        // jmy().odr() before being passed to odf.
        context.odj(unit == GraphicsUnit.Point ? unit : GraphicsUnit.Pixel);
        jmy().odf(jmy().odr() * scale);
    }

    private void SetPixelOffsetMode(byte[] data, int flags)
    {
    }

    private void SetRenderingOrigin(byte[] data)
    {
        if (data == null)
        {
            throw new ArgumentNullException(PdfNamedAction.b("", 6));
        }
        int offset = 0;
        int size = MetafileRenderBase.jmn;
        // Two Int32 coordinates, not floats, form the rendering origin.
        int x = BitConverter.ToInt32(data, offset);
        offset += size;
        int y = BitConverter.ToInt32(data, offset);
        jmy().odf(new Point(x, y));
    }

    private void SetTextContrast(int flags)
    {
    }

    private void SetTextRenderingHint(int flags)
    {
        // The hint travels in flags, not in the payload, and is set directly on the object
        // returned by jmy().odo().
        TextRenderingHint hint = (TextRenderingHint)flags;
        jmy().odo().TextRenderingHint = hint;
    }

    private void SetWorldTransform(byte[] data)
    {
        int offset = 0;
        int size = MetafileRenderBase.jmp;
        // The six-value matrix is passed to odj; ReadMatrix throws when data is null.
        Matrix matrix = ReadMatrix(data, ref offset, size);
        jmy().odj(matrix);
    }

    private void TranslateWorldTransform(byte[] data, int flags)
    {
        if (data == null)
        {
            throw new ArgumentNullException(PdfNamedAction.b("", 14));
        }
        int offset = 0;
        int size = MetafileRenderBase.jmp;
        // Two jmp-sized offsets, with Append or Prepend taken from bit 0x2000.
        float dx = jmz(data, offset, size);
        offset += size;
        float dy = jmz(data, offset, size);
        offset += size;
        MatrixOrder order = GetMatrixOrder(flags);
        jmy().odf(dx, dy, order);
    }

    /// <summary>
    /// Reads a pen object: leading header fields, the width, optional fields in flag-bit order and
    /// finally the pen's brush.
    /// </summary>
    private Pen ReadPen(byte[] data, ref int offset)
    {
        if (data == null)
        {
            throw new ArgumentNullException(PdfNamedAction.b("", 9));
        }
        // Reset for every pen, so a pen without a custom end cap clears the cap left by an earlier
        // pen.
        customEndCapPath = null;
        Pen pen = null;
        // version is kept because the custom end cap scan below stops at the next Int32 equal to
        // it.
        int version = BitConverter.ToInt32(data, offset);
        offset += MetafileRenderBase.jmn;
        // One Int32 after the version is skipped, and another one after the pen flags.
        offset += MetafileRenderBase.jmn;
        int floatSize = MetafileRenderBase.jmp;
        int flagValue = BitConverter.ToInt32(data, offset);
        offset += MetafileRenderBase.jmn;
        Metafiles.PenFlags penFlags = (Metafiles.PenFlags)flagValue;
        offset += MetafileRenderBase.jmn;
        float width = jmz(data, offset, floatSize);
        offset += floatSize;
        // The pen starts with an empty color; its real fill comes from the brush read at the end.
        pen = new Pen(Color.Empty, width);
        // Each optional field is present only when its flag bit is set, and they are read in this
        // fixed order because every read moves offset.
        if ((penFlags & Metafiles.PenFlags.Transform) != 0)
        {
            pen.Transform = ReadMatrix(data, ref offset, MetafileRenderBase.jmp);
        }
        if ((penFlags & Metafiles.PenFlags.StartCap) != 0)
        {
            int startCap = BitConverter.ToInt32(data, offset);
            offset += MetafileRenderBase.jmn;
            pen.StartCap = (LineCap)startCap;
        }
        if ((penFlags & Metafiles.PenFlags.EndCap) != 0)
        {
            int endCap = BitConverter.ToInt32(data, offset);
            offset += MetafileRenderBase.jmn;
            pen.EndCap = (LineCap)endCap;
        }
        if ((penFlags & Metafiles.PenFlags.LineJoin) != 0)
        {
            int lineJoin = BitConverter.ToInt32(data, offset);
            offset += MetafileRenderBase.jmn;
            pen.LineJoin = (LineJoin)lineJoin;
        }
        if ((penFlags & Metafiles.PenFlags.MiterLimit) != 0)
        {
            float miterLimit = BitConverter.ToSingle(data, offset);
            offset += MetafileRenderBase.jmp;
            pen.MiterLimit = miterLimit;
        }
        if ((penFlags & Metafiles.PenFlags.DashStyle) != 0)
        {
            int dashStyle = BitConverter.ToInt32(data, offset);
            offset += MetafileRenderBase.jmn;
            pen.DashStyle = (DashStyle)dashStyle;
        }
        if ((penFlags & Metafiles.PenFlags.DashCap) != 0)
        {
            DashCap dashCap = (DashCap)BitConverter.ToInt32(data, offset);
            offset += MetafileRenderBase.jmn;
            pen.DashCap = dashCap;
        }
        if ((penFlags & Metafiles.PenFlags.DashOffset) != 0)
        {
            float dashOffset = BitConverter.ToSingle(data, offset);
            offset += MetafileRenderBase.jmp;
            pen.DashOffset = dashOffset;
        }
        if ((penFlags & Metafiles.PenFlags.DashPattern) != 0)
        {
            // Dash pattern and compound array are each an Int32 count followed by that many
            // jmp-sized floats.
            pen.DashPattern = ReadFloatArray(data, ref offset, MetafileRenderBase.jmp);
        }
        if ((penFlags & Metafiles.PenFlags.Alignment) != 0)
        {
            PenAlignment alignment = (PenAlignment)BitConverter.ToInt32(data, offset);
            offset += MetafileRenderBase.jmn;
            pen.Alignment = alignment;
        }
        if ((penFlags & Metafiles.PenFlags.CompoundArray) != 0)
        {
            pen.CompoundArray = ReadFloatArray(data, ref offset, MetafileRenderBase.jmp);
        }
        // A custom start cap is skipped by its byte size and never applied to the pen.
        if ((penFlags & Metafiles.PenFlags.CustomStartCap) != 0)
        {
            int capSize = BitConverter.ToInt32(data, offset);
            offset += MetafileRenderBase.jmn;
            offset += capSize;
        }
        // For a custom end cap, four Int32 fields are skipped, the line cap is read, and offset
        // then steps one Int32 at a time until it lands on a value equal to version, where the cap
        // path is read.
        if ((penFlags & Metafiles.PenFlags.CustomEndCap) != 0)
        {
            offset += MetafileRenderBase.jmn * 4;
            LineCap endCap = (LineCap)BitConverter.ToInt32(data, offset);
            int marker = 0;
            do
            {
                offset += MetafileRenderBase.jmn;
                marker = BitConverter.ToInt32(data, offset);
            }
            while (marker != version);
            // The cap path is read with the pen flags standing in for coordinate flags and copied
            // into customEndCapPath from its points and types.
            GraphicsPath capPath = ReadCustomCapPath(data, ref offset, (int)penFlags);
            customEndCapPath = new GraphicsPath(capPath.PathPoints, capPath.PathTypes);
            // Width and end cap are set again after the cap data has been read.
            pen.Width = width;
            pen.EndCap = endCap;
        }
        // The brush follows every pen field and becomes the pen's Brush.
        pen.Brush = ReadBrush(data, ref offset);
        return pen;
    }

    /// <summary>
    /// Skips one Int32, reads the point count, skips another Int32, then reads the points and one
    /// type byte per point; unlike ReadPath it adds no padding after the type bytes.
    /// </summary>
    private GraphicsPath ReadCustomCapPath(byte[] data, ref int offset, int flags)
    {
        offset += MetafileRenderBase.jmn;
        int count = BitConverter.ToInt32(data, offset);
        offset += MetafileRenderBase.jmn;
        offset += MetafileRenderBase.jmn;
        PointF[] points = ReadPoints(data, ref offset, count, GetCoordinateSize(flags));
        byte[] types = new byte[count];
        Array.Copy(data, offset, types, 0, count);
        GraphicsPath path = new GraphicsPath(points, types);
        offset += count;
        return path;
    }

    /// <summary>
    /// Builds an Image from an image object: raw bitmap pixels are copied row by row, while encoded
    /// bitmaps and metafiles are decoded from a MemoryStream over the payload.
    /// </summary>
    private Image ReadImage(byte[] data, ref int offset)
    {
        if (data == null)
        {
            throw new ArgumentNullException(PdfNamedAction.b("", 5));
        }
        // The first Int32 is skipped, then the image format is read.
        offset += MetafileRenderBase.jmn;
        int intSize = MetafileRenderBase.jmn;
        Image image = null;
        Metafiles.ObjectImageFormat format = (Metafiles.ObjectImageFormat)BitConverter.ToInt32(data, offset);
        offset += intSize;
        // An unknown format yields null, so ReadObject stores nothing for it.
        if (format == Metafiles.ObjectImageFormat.Unknown)
        {
            return image;
        }
        bool isRawBitmap = false;
        int length = 0;
        if (format == Metafiles.ObjectImageFormat.Bitmap)
        {
            int width = BitConverter.ToInt32(data, offset);
            offset += intSize;
            int height = BitConverter.ToInt32(data, offset);
            offset += intSize;
            int stride = BitConverter.ToInt32(data, offset);
            offset += intSize;
            PixelFormat pixelFormat = (PixelFormat)BitConverter.ToInt32(data, offset);
            offset += intSize;
            // Pixels are raw only when width, height and stride are all non-zero; otherwise the
            // rest of the payload is an encoded image file.
            isRawBitmap = width != 0 && height != 0 && stride != 0;
            // One more Int32 is skipped before the pixel data.
            offset += MetafileRenderBase.jmn;
            if (isRawBitmap)
            {
                int bitsPerPixel = Image.GetPixelFormatSize(pixelFormat);
                // rowBytes rounds the bits of one row up to whole bytes: width 3 at 24 bits per
                // pixel gives (72 + 7) / 8 = 9, so the stride must be at least 9, e.g. 12, and
                // with height 2 the data needs 24 bytes after offset.
                long rowBytes = ((long)width * bitsPerPixel + 7) / 8;
                long total = (long)stride * height;
                // Negative sizes, pixel formats without a size, strides narrower than a row and
                // data too short for stride × height raise ArgumentException before any bitmap is
                // created; the products are computed in long so large values cannot wrap.
                if (width < 0 || height < 0 || stride < 0 || bitsPerPixel <= 0 || stride < rowBytes || offset > data.Length || total > data.Length - offset)
                {
                    throw new ArgumentException();
                }
                length = (int)total;
                Bitmap bitmap = new Bitmap(width, height, pixelFormat);
                BitmapData bits = bitmap.LockBits(new Rectangle(0, 0, width, height), ImageLockMode.WriteOnly, pixelFormat);
                try
                {
                    for (int row = 0; row < height; row++)
                    {
                        // Rows are copied with the record's stride as the source step and the
                        // bitmap's own stride as the destination step, rowBytes per row, so
                        // padding in either layout is not copied.
                        IntPtr target = new IntPtr(bits.Scan0.ToInt64() + (long)row * bits.Stride);
                        Marshal.Copy(data, offset + row * stride, target, (int)rowBytes);
                    }
                }
                finally
                {
                    // UnlockBits runs in finally, so the bitmap is unlocked even if a row copy
                    // throws.
                    bitmap.UnlockBits(bits);
                }
                image = bitmap;
            }
            else
            {
                // For an encoded bitmap the whole remaining payload is the image file.
                length = data.Length - offset;
            }
        }
        else if (format == Metafiles.ObjectImageFormat.Metafile)
        {
            // For a metafile, one Int32 is skipped and the next gives the data length.
            offset += MetafileRenderBase.jmn;
            length = BitConverter.ToInt32(data, offset);
            offset += MetafileRenderBase.jmn;
        }
        if (!isRawBitmap)
        {
            // The stream is not disposed because an Image created by Image.FromStream needs its
            // stream to stay open for the image's lifetime.
            MemoryStream stream = new MemoryStream(data, offset, length);
            image = Image.FromStream(stream);
        }
        return image;
    }

    /// <summary>
    /// Skips one Int32, reads the point count and the path's own flags, then the points and one
    /// type byte per point.
    /// </summary>
    private GraphicsPath ReadPath(byte[] data, ref int offset)
    {
        if (data == null)
        {
            throw new ArgumentNullException(PdfNamedAction.b("", 13));
        }
        offset += MetafileRenderBase.jmn;
        GraphicsPath path = null;
        int count = BitConverter.ToInt32(data, offset);
        offset += MetafileRenderBase.jmn;
        int pathFlags = BitConverter.ToInt32(data, offset);
        offset += MetafileRenderBase.jmn;
        // The fill mode comes from bit 0x2000 of the path flags, not the record flags.
        FillMode fillMode = GetFillMode(pathFlags);
        // A zero or negative count yields an empty path and reads nothing more.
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
            // Type bytes are padded to a four-byte boundary: 5 points take 5 type bytes plus 3
            // padding, so offset ends 8 bytes past the points.
            int padding = count % 4;
            if (padding > 0)
            {
                offset += 4 - padding;
            }
        }
        path.FillMode = fillMode;
        return path;
    }

    /// <summary>
    /// Reads a count, halves it to get the number of combine modes, reads the modes, then the first
    /// node and one more node per mode, combining them in sequence.
    /// </summary>
    private Region ReadRegion(byte[] data, ref int offset)
    {
        if (data == null)
        {
            throw new ArgumentNullException(PdfNamedAction.b("", 4));
        }
        Region region = null;
        offset += MetafileRenderBase.jmn;
        int intSize = MetafileRenderBase.jmn;
        int count = BitConverter.ToInt32(data, offset);
        offset += intSize;
        // A count of 4 gives 2 modes; an odd count drops the remainder, so 5 also gives 2.
        count /= 2;
        CombineMode[] modes = new CombineMode[count];
        for (int i = 0; i < count; i++)
        {
            int mode = BitConverter.ToInt32(data, offset);
            offset += intSize;
            // Modes are stored back to front: the first one read lands in the last slot and is
            // applied last.
            modes[modes.Length - 1 - i] = (CombineMode)mode;
        }
        region = ReadRegionNode(data, ref offset, intSize);
        // The loop also stops once offset reaches the end of data, leaving any remaining modes
        // unused.
        for (int i = 0; i < modes.Length && offset < data.Length; i++)
        {
            CombineMode mode = modes[i];
            Region node = ReadRegionNode(data, ref offset, intSize);
            region = CombineRegions(region, node, mode);
        }
        return region;
    }

    private Font ReadFont(byte[] data, ref int offset)
    {
        if (data == null)
        {
            throw new ArgumentNullException(PdfNamedAction.b("", 19));
        }
        // After one skipped Int32 the em size is read and divided by jmy().odr() before the Font
        // is built.
        offset += MetafileRenderBase.jmn;
        int floatSize = MetafileRenderBase.jmp;
        float emSize = jmz(data, offset, floatSize);
        offset += floatSize;
        emSize /= jmy().odr();
        GraphicsUnit unit = (GraphicsUnit)BitConverter.ToInt32(data, offset);
        offset += MetafileRenderBase.jmn;
        FontStyle style = (FontStyle)BitConverter.ToInt32(data, offset);
        offset += MetafileRenderBase.jmn;
        // One Int32 between the style and the name length is skipped.
        offset += MetafileRenderBase.jmn;
        int length = BitConverter.ToInt32(data, offset);
        offset += MetafileRenderBase.jmn;
        // The length is in characters; shifting left by one doubles it to bytes, so 5 characters
        // read 10 bytes.
        int byteCount = length << 1;
        char[] chars = Encoding.Unicode.GetChars(data, offset, byteCount);
        offset += byteCount;
        string familyName = new string(chars);
        // The Font is created with the unit stored in the record.
        return new Font(familyName, emSize, style, unit);
    }

    private StringFormat ReadStringFormat(byte[] data, ref int offset)
    {
        if (data == null)
        {
            throw new ArgumentNullException(PdfNamedAction.b("", 15));
        }
        offset += MetafileRenderBase.jmn;
        int intSize = MetafileRenderBase.jmn;
        int value = BitConverter.ToInt32(data, offset);
        offset += intSize;
        // The first value after the skipped Int32 becomes the StringFormatFlags of the new format.
        StringFormat format = new StringFormat((StringFormatFlags)value);
        // The Int32 after the flags is skipped.
        offset += intSize;
        value = BitConverter.ToInt32(data, offset);
        offset += intSize;
        format.Alignment = (StringAlignment)value;
        value = BitConverter.ToInt32(data, offset);
        offset += intSize;
        format.LineAlignment = (StringAlignment)value;
        value = BitConverter.ToInt32(data, offset);
        offset += intSize;
        StringDigitSubstitute digitSubstitute = (StringDigitSubstitute)value;
        // Only the low 16 bits of the language field are passed to SetDigitSubstitution.
        int language = BitConverter.ToInt32(data, offset) & 0xFFFF;
        offset += intSize;
        format.SetDigitSubstitution(language, digitSubstitute);
        float firstTabOffset = BitConverter.ToSingle(data, offset);
        offset += MetafileRenderBase.jmp;
        value = BitConverter.ToInt32(data, offset);
        offset += intSize;
        format.HotkeyPrefix = (HotkeyPrefix)value;
        // Twelve bytes are skipped before the trimming value.
        offset += 12;
        value = BitConverter.ToInt32(data, offset);
        offset += intSize;
        format.Trimming = (StringTrimming)value;
        int tabStopCount = BitConverter.ToInt32(data, offset);
        offset += intSize;
        int rangeCount = BitConverter.ToInt32(data, offset);
        offset += intSize;
        // Tab stops and character ranges follow both counts, tab stops first.
        if (tabStopCount > 0)
        {
            float[] tabStops = new float[tabStopCount];
            for (int i = 0; i < tabStopCount; i++)
            {
                tabStops[i] = BitConverter.ToSingle(data, offset);
                offset += MetafileRenderBase.jmp;
            }
            format.SetTabStops(firstTabOffset, tabStops);
        }
        if (rangeCount > 0)
        {
            CharacterRange[] ranges = new CharacterRange[rangeCount];
            for (int i = 0; i < rangeCount; i++)
            {
                int first = BitConverter.ToInt32(data, offset);
                offset += MetafileRenderBase.jmn;
                int last = BitConverter.ToInt32(data, offset);
                offset += MetafileRenderBase.jmn;
                // Each range is stored as first and last positions and turned into a length: first
                // 2 and last 7 give CharacterRange(2, 5).
                ranges[i] = new CharacterRange(first, last - first);
            }
            format.SetMeasurableCharacterRanges(ranges);
        }
        return format;
    }

    /// <summary>
    /// Skips one Int32, reads the brush type and dispatches to its reader; a type without a case
    /// returns null.
    /// </summary>
    private Brush ReadBrush(byte[] data, ref int offset)
    {
        offset += MetafileRenderBase.jmn;
        Metafiles.BrushType brushType = (Metafiles.BrushType)BitConverter.ToInt32(data, offset);
        offset += MetafileRenderBase.jmn;
        Brush brush = null;
        switch (brushType)
        {
            case Metafiles.BrushType.SolidBrush:
                brush = new SolidBrush(ReadColor(data, ref offset));
                break;
            case Metafiles.BrushType.HatchBrush:
                brush = ReadHatchBrush(data, ref offset);
                break;
            case Metafiles.BrushType.TextureBrush:
                brush = ReadTextureBrush(data, ref offset);
                break;
            case Metafiles.BrushType.PathGradientBrush:
                brush = ReadPathGradientBrush(data, ref offset);
                break;
            case Metafiles.BrushType.LienarGradientBrush:
                brush = ReadLinearGradientBrush(data, ref offset);
                break;
        }
        return brush;
    }

    private Brush ReadHatchBrush(byte[] data, ref int offset)
    {
        if (data == null)
        {
            throw new ArgumentNullException(PdfNamedAction.b("", 17));
        }
        int intSize = MetafileRenderBase.jmn;
        // Layout: an Int32 hatch style, then the foreground and background colors.
        int style = BitConverter.ToInt32(data, offset);
        offset += intSize;
        Color foreColor = ReadColor(data, ref offset);
        Color backColor = ReadColor(data, ref offset);
        return new HatchBrush((HatchStyle)style, foreColor, backColor);
    }

    private Brush ReadLinearGradientBrush(byte[] data, ref int offset)
    {
        if (data == null)
        {
            throw new ArgumentNullException(PdfNamedAction.b("", 6));
        }
        // Four colors are always read so offset moves past all of them, but only the first two
        // become the start and end colors of a gradient at angle 0.
        int colorCount = 4;
        Metafiles.GradientBrushFlags brushFlags = ReadGradientFlags(data, ref offset);
        WrapMode wrapMode = ReadWrapMode(data, ref offset);
        int size = MetafileRenderBase.jmp;
        RectangleF rect = ReadRectangleF(data, ref offset, size);
        Color[] colors = new Color[colorCount];
        for (int i = 0; i < colorCount; i++)
        {
            colors[i] = ReadColor(data, ref offset);
        }
        LinearGradientBrush brush = new LinearGradientBrush(rect, colors[0], colors[1], 0f);
        // A default Blend is set first and replaced only when bit 8 of the brush flags is set.
        brush.Blend = new Blend();
        brush.WrapMode = wrapMode;
        // The optional parts follow in this order: a matrix under bit 2, blend factors under bit
        // 8, interpolation colors under bit 4.
        if (((int)brushFlags & 2) > 0)
        {
            brush.Transform = ReadMatrix(data, ref offset, size);
        }
        if (((int)brushFlags & 8) > 0)
        {
            float[] positions;
            float[] factors;
            offset = ReadBlend(data, offset, MetafileRenderBase.jmp, out positions, out factors);
            Blend blend = new Blend();
            blend.Factors = factors;
            blend.Positions = positions;
            brush.Blend = blend;
        }
        // Interpolation colors are read only if data remains past offset.
        if (((int)brushFlags & 4) > 0 && offset < data.Length)
        {
            brush.InterpolationColors = ReadColorBlend(data, ref offset, MetafileRenderBase.jmp);
        }
        // Bit 128 of the brush flags turns gamma correction on; otherwise it is off.
        brush.GammaCorrection = ((int)brushFlags & 128) > 0;
        return brush;
    }

    private Brush ReadPathGradientBrush(byte[] data, ref int offset)
    {
        if (data == null)
        {
            throw new ArgumentNullException(PdfNamedAction.b("", 11));
        }
        // Layout: brush flags, wrap mode, center color, jmp-sized center point, then an Int32
        // count of surround colors.
        Metafiles.GradientBrushFlags brushFlags = ReadGradientFlags(data, ref offset);
        WrapMode wrapMode = ReadWrapMode(data, ref offset);
        Color centerColor = ReadColor(data, ref offset);
        PointF centerPoint = ReadPointF(data, ref offset, MetafileRenderBase.jmp);
        int count = BitConverter.ToInt32(data, offset);
        offset += MetafileRenderBase.jmn;
        Color[] surroundColors = new Color[count];
        for (int i = 0; i < count; i++)
        {
            surroundColors[i] = ReadColor(data, ref offset);
        }
        // One Int32 before the boundary path is skipped, and ReadPath then skips its own leading
        // Int32.
        offset += MetafileRenderBase.jmn;
        GraphicsPath path = ReadPath(data, ref offset);
        // Only the path's points define the gradient boundary; its point types and fill mode are
        // not used.
        PathGradientBrush brush = new PathGradientBrush(path.PathPoints, wrapMode);
        brush.CenterColor = centerColor;
        brush.CenterPoint = centerPoint;
        brush.SurroundColors = surroundColors;
        brush.Blend = new Blend();
        // Matrix, blend factors, interpolation colors and focus scales follow in this order, each
        // only when its flag is set.
        if ((brushFlags & Metafiles.GradientBrushFlags.Matrix) != 0)
        {
            brush.Transform = ReadMatrix(data, ref offset, MetafileRenderBase.jmp);
        }
        if ((brushFlags & Metafiles.GradientBrushFlags.Blend) != 0)
        {
            float[] positions;
            float[] factors;
            offset = ReadBlend(data, offset, MetafileRenderBase.jmp, out positions, out factors);
            Blend blend = new Blend();
            blend.Factors = factors;
            blend.Positions = positions;
            brush.Blend = blend;
        }
        if ((brushFlags & Metafiles.GradientBrushFlags.ColorBlend) != 0)
        {
            brush.InterpolationColors = ReadColorBlend(data, ref offset, MetafileRenderBase.jmp);
        }
        // With focus scales, one Int32 is skipped before the jmp-sized scale pair.
        if ((brushFlags & Metafiles.GradientBrushFlags.FocusScales) != 0)
        {
            offset += MetafileRenderBase.jmn;
            brush.FocusScales = ReadPointF(data, ref offset, MetafileRenderBase.jmp);
        }
        return brush;
    }

    private Brush ReadTextureBrush(byte[] data, ref int offset)
    {
        // The brush flags are read inline here; bit 2 means a transform matrix comes before the
        // image.
        int brushFlags = BitConverter.ToInt32(data, offset);
        offset += MetafileRenderBase.jmn;
        bool hasTransform = (brushFlags & 2) != 0;
        WrapMode wrapMode = ReadWrapMode(data, ref offset);
        Matrix transform = null;
        if (hasTransform)
        {
            transform = ReadMatrix(data, ref offset, MetafileRenderBase.jmp);
        }
        // The image is decoded by ReadImage from the rest of the brush data.
        Image image = ReadImage(data, ref offset);
        TextureBrush brush = new TextureBrush(image, wrapMode);
        if (hasTransform)
        {
            brush.Transform = transform;
        }
        return brush;
    }

    /// <summary>
    /// Bit 0x4000 of flags selects jmo-sized coordinate values instead of jmp-sized ones; readers
    /// pass the result on as their size argument.
    /// </summary>
    private int GetCoordinateSize(int flags)
    {
        if ((flags & 0x4000) != 0)
        {
            return MetafileRenderBase.jmo;
        }
        return MetafileRenderBase.jmp;
    }

    private WrapMode ReadWrapMode(byte[] data, ref int offset)
    {
        int value = BitConverter.ToInt32(data, offset);
        offset += MetafileRenderBase.jmn;
        return (WrapMode)value;
    }

    private Metafiles.GradientBrushFlags ReadGradientFlags(byte[] data, ref int offset)
    {
        int value = BitConverter.ToInt32(data, offset);
        offset += MetafileRenderBase.jmn;
        return (Metafiles.GradientBrushFlags)value;
    }

    /// <summary>
    /// Takes offset by value and returns the new position, which callers assign back; positions and
    /// factors are sorted together by position, so positions [1, 0] with factors [0.2, 0.8] become
    /// [0, 1] and [0.8, 0.2].
    /// </summary>
    private int ReadBlend(byte[] data, int offset, int size, out float[] positions, out float[] factors)
    {
        int position = offset;
        int count = BitConverter.ToInt32(data, position);
        position += MetafileRenderBase.jmn;
        positions = new float[count];
        factors = new float[count];
        for (int i = 0; i < count; i++)
        {
            positions[i] = jmz(data, position, MetafileRenderBase.jmp);
            position += MetafileRenderBase.jmp;
        }
        for (int i = 0; i < count; i++)
        {
            factors[i] = jmz(data, position, MetafileRenderBase.jmp);
            position += MetafileRenderBase.jmp;
        }
        Array.Sort<float, float>(positions, factors);
        return position;
    }

    /// <summary>
    /// Reads count positions of the given size, then count colors, and sorts the colors together
    /// with their positions.
    /// </summary>
    private ColorBlend ReadColorBlend(byte[] data, ref int offset, int size)
    {
        int count = BitConverter.ToInt32(data, offset);
        offset += MetafileRenderBase.jmn;
        float[] positions = new float[count];
        for (int i = 0; i < count; i++)
        {
            positions[i] = jmz(data, offset, size);
            offset += size;
        }
        Color[] colors = new Color[count];
        for (int i = 0; i < count; i++)
        {
            colors[i] = ReadColor(data, ref offset);
        }
        // ColorBlend(count) allocates arrays of that length, which are then replaced by the sorted
        // ones.
        ColorBlend blend = new ColorBlend(count);
        Array.Sort<float, Color>(positions, colors);
        blend.Positions = positions;
        blend.Colors = colors;
        return blend;
    }

    /// <summary>
    /// Reads count points one after another; count 0 gives an empty array and a negative count
    /// throws on allocation.
    /// </summary>
    private PointF[] ReadPoints(byte[] data, ref int offset, int count, int size)
    {
        PointF[] points = new PointF[count];
        for (int i = 0; i < count; i++)
        {
            points[i] = ReadPointF(data, ref offset, size);
        }
        return points;
    }

    private PointF ReadPointF(byte[] data, ref int offset, int size)
    {
        // X then Y, each of the given size, advancing offset past both.
        float x = jmz(data, offset, size);
        offset += size;
        float y = jmz(data, offset, size);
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
            throw new ArgumentNullException(PdfNamedAction.b("", 17));
        }
        float x = jmz(data, offset, size);
        offset += size;
        float y = jmz(data, offset, size);
        offset += size;
        float width = jmz(data, offset, size);
        offset += size;
        float height = jmz(data, offset, size);
        offset += size;
        return new RectangleF(x, y, width, height);
    }

    /// <summary>
    /// Despite the ref parameter, offset is left unchanged.
    /// </summary>
    private int PeekInt32(byte[] data, ref int offset)
    {
        return BitConverter.ToInt32(data, offset);
    }

    private Color ReadColor(byte[] data, ref int offset)
    {
        if (data == null)
        {
            throw new ArgumentNullException(PdfNamedAction.b("", 3));
        }
        // Bytes are stored blue, green, red, alpha: 0x10, 0x20, 0x30, 0xFF become alpha 255, red
        // 0x30, green 0x20, blue 0x10.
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

    private Matrix ReadMatrix(byte[] data, ref int offset, int size)
    {
        if (data == null)
        {
            throw new ArgumentNullException(PdfNamedAction.b("", 12));
        }
        // Six values in Matrix constructor order: m11, m12, m21, m22, dx, dy.
        float[] elements = new float[6];
        for (int i = 0; i < elements.Length; i++)
        {
            elements[i] = jmz(data, offset, size);
            offset += size;
        }
        return new Matrix(elements[0], elements[1], elements[2], elements[3], elements[4], elements[5]);
    }

    private CombineMode GetCombineMode(int flags)
    {
        // The second byte of flags: 0x0102 gives (0x0102 >> 8) & 255 = 1, which is
        // CombineMode.Intersect.
        return (CombineMode)(flags >> 8 & 255);
    }

    private MatrixOrder GetMatrixOrder(int flags)
    {
        // Bit 0x2000 set means Append; clear means Prepend.
        if ((flags & 0x2000) != 0)
        {
            return MatrixOrder.Append;
        }
        return MatrixOrder.Prepend;
    }

    private float[] ReadFloatArray(byte[] data, ref int offset, int size)
    {
        if (data == null)
        {
            throw new ArgumentNullException(PdfNamedAction.b("", 19));
        }
        // An Int32 count followed by that many values of the given size.
        int count = BitConverter.ToInt32(data, offset);
        offset += MetafileRenderBase.jmn;
        float[] values = new float[count];
        for (int i = 0; i < count; i++)
        {
            values[i] = jmz(data, offset, size);
            offset += size;
        }
        return values;
    }

    private GraphicsPath ReadRegionPath(byte[] data, ref int offset, int size)
    {
        if (data == null)
        {
            throw new ArgumentNullException(PdfNamedAction.b("", 10));
        }
        // One Int32 is skipped before the path data.
        offset += MetafileRenderBase.jmn;
        return ReadPath(data, ref offset);
    }

    /// <summary>
    /// Reads a node type and builds a region from it; an unknown type returns null, which
    /// CombineRegions rejects with ArgumentNullException.
    /// </summary>
    private Region ReadRegionNode(byte[] data, ref int offset, int size)
    {
        if (data == null)
        {
            throw new ArgumentNullException(PdfNamedAction.b("", 4));
        }
        Region region = null;
        Metafiles.ObjectRegionInitState state = (Metafiles.ObjectRegionInitState)BitConverter.ToInt32(data, offset);
        offset += MetafileRenderBase.jmn;
        switch (state)
        {
            case Metafiles.ObjectRegionInitState.Rectangle:
                RectangleF rect = ReadRectangleF(data, ref offset, size);
                region = new Region(rect);
                break;
            case Metafiles.ObjectRegionInitState.GraphpicsPath:
                GraphicsPath path = ReadRegionPath(data, ref offset, size);
                if (path != null)
                {
                    region = new Region(path);
                }
                break;
            case Metafiles.ObjectRegionInitState.Empty:
                // An empty node is built from an empty rectangle and then made empty explicitly.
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
    /// Replace returns a clone of source; the other listed modes change target in place and return
    /// it, and an unlisted mode returns target unchanged.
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

    private int GetObjectId(int flags)
    {
        // The low byte of flags: 0x8003 gives 3.
        return flags & 255;
    }

    private bool IsSolidColor(int flags)
    {
        // Bit 0x8000 of flags; when set, the record's brush field holds a color instead of an
        // object id.
        return (flags & 0x8000) > 0;
    }

    private FillMode GetFillMode(int flags)
    {
        // Bit 0x2000 set means Winding; clear means Alternate.
        if ((flags & 0x2000) != 0)
        {
            return FillMode.Winding;
        }
        return FillMode.Alternate;
    }

    /// <summary>
    /// A solid-color record yields a new SolidBrush from four inline bytes; otherwise an Int32
    /// brush id is read and the brush comes from mqf; either way offset ends just past the brush
    /// field.
    /// </summary>
    private Brush ReadFillBrush(byte[] data, ref int offset, int flags)
    {
        if (IsSolidColor(flags))
        {
            Color color = ReadColor(data, ref offset);
            return new SolidBrush(color);
        }
        int brushId = BitConverter.ToInt32(data, offset);
        offset += MetafileRenderBase.jmn;
        return GetObjectStore().mqf(brushId);
    }

    private Rectangle ReadRectangle(byte[] data, ref int offset)
    {
        // Four Int32 values in the order left, top, width, height.
        int size = MetafileRenderBase.jmn;
        int left = BitConverter.ToInt32(data, offset);
        offset += size;
        int top = BitConverter.ToInt32(data, offset);
        offset += size;
        int width = BitConverter.ToInt32(data, offset);
        offset += size;
        int height = BitConverter.ToInt32(data, offset);
        offset += size;
        return new Rectangle(left, top, width, height);
    }

    /// <summary>
    /// Only a GetDC record in a metafile whose jnc() type is not EmfPlusDual starts GDI playback;
    /// after that, each record whose type value lies from 1 to 122, the plain EMF range of
    /// EmfPlusRecordType, goes to PlayRecord, and the first record outside that range stops
    /// playback.
    /// </summary>
    private void PlayGdiRecord(EmfPlusRecordType recordType, int flags, int dataSize, IntPtr data, PlayRecordCallback callbackData)
    {
        if (recordType == EmfPlusRecordType.GetDC && jnc() != MetafileType.EmfPlusDual)
        {
            gdiPlaybackActive = true;
            return;
        }
        if (!gdiPlaybackActive)
        {
            return;
        }
        bool isGdiRecord = (int)recordType >= 1 && (int)recordType <= 122;
        if (isGdiRecord)
        {
            PlayRecord(recordType, flags, dataSize, data, callbackData);
        }
        else
        {
            gdiPlaybackActive = false;
        }
    }

    /// <summary>
    /// False if any field is NaN; infinities and zero or negative sizes pass.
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
    /// Saves the image at quality 100 with the first encoder whose MIME type matches; any exception
    /// sets stream to null, and callers then draw the original image.
    /// </summary>
    private void EncodeImage(Image image, out MemoryStream stream)
    {
        try
        {
            EncoderParameter quality = new EncoderParameter(System.Drawing.Imaging.Encoder.Quality, 100L);
            EncoderParameters parameters = new EncoderParameters(1);
            parameters.Param[0] = quality;
            ImageCodecInfo[] encoders = ImageCodecInfo.GetImageEncoders();
            ImageCodecInfo codec = null;
            stream = new MemoryStream();
            foreach (ImageCodecInfo encoder in encoders)
            {
                if (encoder.MimeType == PdfNamedAction.b("", 15))
                {
                    codec = encoder;
                    break;
                }
            }
            if (codec != null)
            {
                image.Save(stream, codec, parameters);
            }
        }
        catch (Exception)
        {
            stream = null;
        }
    }

    /// <summary>
    /// Returns true at the first character from U+0900 to U+097F; an empty string gives false.
    /// </summary>
    private bool ContainsDevanagari(string text)
    {
        foreach (char ch in text)
        {
            if (ch >= 2304 && ch <= 2431)
            {
                return true;
            }
        }
        return false;
    }
}

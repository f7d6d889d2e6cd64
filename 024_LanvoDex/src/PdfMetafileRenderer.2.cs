/*
 * Plays back EMF+ records and turns each one into calls on a drawing context, parsing every
 * record's bytes by hand. GDI+ enumeration calls PlayRecord once per record; it copies the
 * unmanaged payload into a byte array and picks a handler by record type, and each handler reads
 * its fields at a running offset and calls Context(). Object records build pens, brushes, paths,
 * regions, images, fonts and string formats and store them in a lazily created ResourceCache2
 * under the id in the low byte of the flags, and later drawing and clipping records fetch them by
 * that id. Save and container records keep their state in separate auxiliary slots keyed by a
 * stack index, which Restore and EndContainer read back. Drawing on the context begins in the EMF
 * header handler and ends on either end-of-file record.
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

/// <summary>
/// Playback state lives in fields: zqt holds the object cache, zqy the cap path of the last pen
/// read with a custom end cap, zqx whether plain EMF records are being forwarded after a GetDC
/// record, zqz whether the next FillRects still gets its brush check, zqw the type MetafileKind
/// reports, and zqu and zqv unit convertors built from the frame width and height.
/// </summary>
internal class PdfMetafileRenderer : EmfRecordPlayer2
{
    /// <summary>
    /// The cache is created on first use, so any handler can call this at any time; the
    /// parameterless __n6b51d431df5d7f141cbececc override disposes it and sets the field to null,
    /// after which the next call starts a new, empty cache.
    /// </summary>
    private ResourceCache2 GetResources()
    {
        if (zqt == null)
        {
            zqt = new ResourceCache2();
        }
        return zqt;
    }

    #region Constructor

    /// <summary>
    /// Stores the metafile type that MetafileKind reports and builds one unit convertor from the
    /// frame width and one from the frame height; zqz starts true so the brush check in FillRects
    /// applies to the first FillRects record.
    /// </summary>
    public PdfMetafileRenderer(MetafileType type, SizeF frameSizeInPoints)
        : base(frameSizeInPoints)
    {
        zqz = true;
        zqw = type;
        zqu = new PdfUnitConvertor(frameSizeInPoints.Width);
        zqv = new PdfUnitConvertor(frameSizeInPoints.Height);
    }

    /// <summary>
    /// Same set-up as the other constructor except that the base receives the FontResolver3 instead
    /// of the frame size, and no metafile type is stored here.
    /// </summary>
    public PdfMetafileRenderer(FontResolver3 pdfGraphics, SizeF frameSizeInPoints)
        : base(pdfGraphics)
    {
        zqz = true;
        zqu = new PdfUnitConvertor(frameSizeInPoints.Width);
        zqv = new PdfUnitConvertor(frameSizeInPoints.Height);
    }
    #endregion

    #region Methods
    public override MetafileType MetafileKind()
    {
        // Returns the type stored by the first constructor.
        return zqw;
    }

    public override void __n6b51d431df5d7f141cbececc()
    {
        // The base clean-up runs first; then the object cache and the pen cap path are disposed
        // and set to null, so a second call does nothing for them and GetResources can rebuild the
        // cache.
        base.__n6b51d431df5d7f141cbececc();
        if (zqt != null)
        {
            zqt.Dispose();
            zqt = null;
        }
        if (zqy != null)
        {
            zqy.Dispose();
            zqy = null;
        }
    }

    protected override System.Drawing.Graphics.EnumerateMetafileProc GetEnumerateProc()
    {
        // Hands GDI+ enumeration a delegate to PlayRecord, so every record of the metafile passes
        // through that method.
        return new System.Drawing.Graphics.EnumerateMetafileProc(PlayRecord);
    }

    private bool PlayRecord(EmfPlusRecordType recordType, int flags, int dataSize, IntPtr data,
                     PlayRecordCallback callbackData)
    {
        // A dataSize of zero gives an empty array; a null pointer with a nonzero size leaves the
        // array filled with zero bytes, which the handlers then parse as zero values.
        byte[] dataArray = new byte[dataSize];

        if (data != IntPtr.Zero)
        {
            Marshal.Copy(data, dataArray, 0, dataSize);
        }
        // Runs before the switch, so the forwarding state for EMF records that follow a GetDC
        // record is updated for this record before its handler runs.
        PlayEmfRecord(recordType, flags, dataSize, data, callbackData);

        // Any exception from a handler, such as a read past the end of a short payload, an
        // unexpected enum value or a failed image decode, is caught below and only that record is
        // lost; true is still returned so enumeration continues.
        try
        {
            switch (recordType)
            {
                case EmfPlusRecordType.EmfHeader:
                    ReadEmfHeader(dataArray);
                    break;
                // Both the EMF end record and the EMF+ end record end drawing on the context.
                case EmfPlusRecordType.EmfEof:
                case EmfPlusRecordType.EndOfFile:
                    EndDrawing();
                    break;
                case EmfPlusRecordType.Header:
                    ReadHeader(dataArray, flags);
                    break;
                case EmfPlusRecordType.Object:
                    ReadObject(dataArray, flags);
                    break;
                case EmfPlusRecordType.Clear:
                    Clear(dataArray);
                    break;
                case EmfPlusRecordType.FillRects:
                    FillRects(dataArray, flags);
                    break;
                case EmfPlusRecordType.DrawRects:
                    DrawRects(dataArray, flags);
                    break;
                case EmfPlusRecordType.FillPolygon:
                    FillPolygon(dataArray, flags);
                    break;
                case EmfPlusRecordType.DrawLines:
                    DrawLines(dataArray, flags);
                    break;
                case EmfPlusRecordType.FillEllipse:
                    FillEllipse(dataArray, flags);
                    break;
                case EmfPlusRecordType.DrawEllipse:
                    DrawEllipse(dataArray, flags);
                    break;
                case EmfPlusRecordType.FillPie:
                    FillPie(dataArray, flags);
                    break;
                case EmfPlusRecordType.DrawPie:
                    DrawPie(dataArray, flags);
                    break;
                case EmfPlusRecordType.DrawArc:
                    DrawArc(dataArray, flags);
                    break;
                case EmfPlusRecordType.FillRegion:
                    FillRegion(dataArray, flags);
                    break;
                case EmfPlusRecordType.FillPath:
                    FillPath(dataArray, flags);
                    break;
                case EmfPlusRecordType.DrawPath:
                    DrawPath(dataArray, flags);
                    break;
                case EmfPlusRecordType.FillClosedCurve:
                    FillClosedCurve(dataArray, flags);
                    break;
                case EmfPlusRecordType.DrawClosedCurve:
                    DrawClosedCurve(dataArray, flags);
                    break;
                case EmfPlusRecordType.DrawCurve:
                    DrawCurve(dataArray, flags);
                    break;
                case EmfPlusRecordType.DrawBeziers:
                    DrawBeziers(dataArray, flags);
                    break;
                case EmfPlusRecordType.DrawImage:
                    DrawImage(dataArray, flags);
                    break;
                case EmfPlusRecordType.DrawImagePoints:
                    DrawImagePoints(dataArray, flags);
                    break;
                case EmfPlusRecordType.DrawString:
                    DrawString(dataArray, flags);
                    break;
                case EmfPlusRecordType.SetRenderingOrigin:
                    SetRenderingOrigin(dataArray);
                    break;
                case EmfPlusRecordType.SetAntiAliasMode:
                    SetAntiAliasMode(dataArray, flags);
                    break;
                case EmfPlusRecordType.SetTextRenderingHint:
                    SetTextRenderingHint(flags);
                    break;
                case EmfPlusRecordType.SetTextContrast:
                    SetTextContrast(flags);
                    break;
                case EmfPlusRecordType.SetInterpolationMode:
                    SetInterpolationMode(dataArray, flags);
                    break;
                case EmfPlusRecordType.SetPixelOffsetMode:
                    SetPixelOffsetMode(dataArray, flags);
                    break;
                case EmfPlusRecordType.SetCompositingMode:
                    SetCompositingMode(dataArray, flags);
                    break;
                case EmfPlusRecordType.SetCompositingQuality:
                    SetCompositingQuality(dataArray, flags);
                    break;
                case EmfPlusRecordType.Save:
                    Save(dataArray);
                    break;
                case EmfPlusRecordType.Restore:
                    Restore(dataArray);
                    break;
                case EmfPlusRecordType.BeginContainer:
                    BeginContainer(dataArray, flags);
                    break;
                case EmfPlusRecordType.BeginContainerNoParams:
                    BeginContainerNoParams(dataArray);
                    break;
                case EmfPlusRecordType.EndContainer:
                    EndContainer(dataArray);
                    break;
                case EmfPlusRecordType.SetWorldTransform:
                    SetWorldTransform(dataArray);
                    break;
                case EmfPlusRecordType.ResetWorldTransform:
                    ResetWorldTransform(dataArray);
                    break;
                case EmfPlusRecordType.MultiplyWorldTransform:
                    MultiplyWorldTransform(dataArray, flags);
                    break;
                case EmfPlusRecordType.TranslateWorldTransform:
                    TranslateWorldTransform(dataArray, flags);
                    break;
                case EmfPlusRecordType.ScaleWorldTransform:
                    ScaleWorldTransform(dataArray, flags);
                    break;
                case EmfPlusRecordType.RotateWorldTransform:
                    RotateWorldTransform(dataArray, flags);
                    break;
                case EmfPlusRecordType.SetPageTransform:
                    // Only the first SetPageTransform record is applied: it marks the context as
                    // layered, and every later one is skipped while that flag stays set.
                    if (!Context().GetIsLayered())
                    {
                        Context().SetIsLayered(true);
                        SetPageTransform(dataArray, flags);
                    }
                    break;
                case EmfPlusRecordType.ResetClip:
                    ResetClip(dataArray);
                    break;
                case EmfPlusRecordType.SetClipRect:
                    SetClipRect(dataArray, flags);
                    break;
                case EmfPlusRecordType.SetClipPath:
                    SetClipPath(dataArray, flags);
                    break;
                case EmfPlusRecordType.SetClipRegion:
                    SetClipRegion(dataArray, flags);
                    break;
                case EmfPlusRecordType.OffsetClip:
                    OffsetClip(dataArray);
                    break;
                case EmfPlusRecordType.DrawDriverString:
                    DrawDriverString(dataArray, flags);
                    break;
                case EmfPlusRecordType.Comment:
                case EmfPlusRecordType.GetDC:
                case EmfPlusRecordType.MultiFormatStart:
                case EmfPlusRecordType.MultiFormatSection:
                case EmfPlusRecordType.MultiFormatEnd:
                default:
                    // Comment, GetDC, multi-format and all unlisted record types go to the base
                    // __n6b51d431df5d7f141cbececc overload; when it returns false the exception
                    // thrown here is absorbed by the empty catch, so the record is simply dropped.
                    if (!__n6b51d431df5d7f141cbececc(recordType, flags, dataSize, data, callbackData))
                    {
                        throw new Exception(PdfNamedAction.b("", 4));
                    }
                    break;
            }
        }
        catch
        {
        }

        return true;
    }

    //EmfPlusHeader
    private void ReadHeader(byte[] data, int flags)
    {
        // The payload is not read; the page unit and scale come from the base PageUnit() and
        // Scale(), and a Display unit or a scale of exactly 1 leaves the context's own value in
        // place.
        if (PageUnit() != GraphicsUnit.Display)
        {
            Context().SetPageUnit(PageUnit());
        }
        if (Scale() != 1f)
        {
            Context().SetPageScale(Scale());
        }
    }

    //EmfHeader
    private void ReadEmfHeader(byte[] data)
    {
        // Takes the first four Int32 values of the header as a bounds rectangle and derives the
        // scale and offset of the drawing template from it and the canvas size, then starts
        // drawing. Example: bounds at (0,0) sized 200 by 100 on a 400 by 100 canvas give scaleX 2,
        // scaleY 1 and an empty offset.
        if (data == null)
        {
            throw new ArgumentNullException(PdfNamedAction.b("", 16));
        }
        int index = 0;
        Rectangle bounds = ReadRectangle(data, ref index);
        // origin keeps the location read from the header before it is reset below, so the
        // negative-origin checks and the offset further down use the recorded values.
        PointF origin = bounds.Location;
        // A nonzero origin grows width and height by one and moves the bounds to (0,0); for
        // example bounds at (5,5) sized 99 by 49 become (0,0) sized 100 by 50.
        if (origin != PointF.Empty)
        {
            bounds.Width += 1;
            bounds.Height += 1;
            bounds.Location = Point.Empty;
        }

        SizeF canvasSize;
        // When the context skips its cache, the bounds are used as the canvas size, so the scales
        // come out as 1 unless a negative origin changes them below.
        if (Context().GetSkipCache())
        {
            canvasSize = bounds.Size;
        }
        else
        {
            canvasSize = Context().Canvas().Size;
        }

        // Each scale is 1 when the sizes match exactly and otherwise the ratio of canvas size to
        // bounds size.
        float scaleX = canvasSize.Width == bounds.Width ? 1f : canvasSize.Width / bounds.Width;
        float scaleY = canvasSize.Height + origin.Y == bounds.Height ? 1f : canvasSize.Height / bounds.Height;
        PointF offset = PointF.Empty;

        // With a nonzero origin the offset moves the recorded origin to (2,2); an origin of (5,5)
        // gives an offset of (-3,-3).
        if (origin != PointF.Empty)
        {
            if (origin.X < 0f)
            {
                scaleX = canvasSize.Width + origin.X == bounds.Width ? 1f : (canvasSize.Width + origin.X) / bounds.Width;
            }
            if (origin.Y < 0f)
            {
                scaleY = canvasSize.Width + origin.Y == bounds.Height ? 1f : (canvasSize.Height + origin.Y) / bounds.Height;
            }
            offset = new PointF(-origin.X + 2f, -origin.Y + 2f);
        }

        // InitTemplate runs only when neither origin coordinate is negative; with a negative
        // origin the adjusted scales are computed but drawing starts without a template call.
        if (origin.X >= 0f && origin.Y >= 0f)
        {
            Context().InitTemplate(offset, new SizeF(scaleX, scaleY));
        }
        BeginDrawing();
    }

    private void BeginDrawing()
    {
        Context().BeginDrawing();
    }

    private void EndDrawing()
    {
        Context().EndDrawing();
    }

    //EmfPlusBeginContainer
    private void BeginContainer(byte[] data, int flags)
    {
        // Container records are ignored while the context skips its cache; EndContainer makes the
        // same check, so both ends of such a pair are dropped together.
        if (Context().GetSkipCache())
        {
            return;
        }
        if (data == null)
        {
            throw new ArgumentNullException(PdfNamedAction.b("", 0));
        }
        int index = 0;
        // The destination and source rectangles are always read as floats, whatever the
        // compressed-coordinate bit says.
        int size = MetafileRenderer2.FloatSize;
        RectangleF rectDest = ReadRectangleF(data, ref index, size);
        RectangleF rectSrc = ReadRectangleF(data, ref index, size);

        // The unit comes from the record flags, not from the payload.
        GraphicsUnit gdiUnit = (GraphicsUnit)flags;

        GraphicsContainer gdiContainer = Context().BeginRegionContainer(rectDest, rectSrc, gdiUnit);

        // PeekInt32 reads the stack index that follows the two rectangles without moving index;
        // the container is stored under that index in the auxiliary slots, where EndContainer
        // looks it up.
        int stackIndex = PeekInt32(data, ref index);
        GetResources().SetAuxSlot(stackIndex, gdiContainer);
    }

    //EmfPlusBeginContainerNoParams
    private void BeginContainerNoParams(byte[] data)
    {
        if (data == null)
        {
            throw new ArgumentNullException(PdfNamedAction.b("", 5));
        }
        // The container is opened first; the payload holds only the stack index at its start,
        // under which the container is stored for EndContainer.
        GraphicsContainer container = Context().BeginContainer2();
        int index = 0;
        int stackIndex = PeekInt32(data, ref index);
        GetResources().SetAuxSlot(stackIndex, container);
    }

    //EmfPlusClear
    private void Clear(byte[] data)
    {
        if (data == null)
        {
            throw new ArgumentNullException(PdfNamedAction.b("", 8));
        }
        int index = 0;
        // The clear colour is the first four bytes of the payload, decoded in ReadColor's byte
        // order.
        Color color = ReadColor(data, ref index);
        Context().ClearWithColor(color);
    }
    #endregion

    #region Drawing
    //EmfPlusDrawArc
    private void DrawArc(byte[] data, int flags)
    {
        if (data == null)
        {
            throw new ArgumentNullException(PdfNamedAction.b("", 18));
        }
        // Pens are looked up by the object id in the low byte of flags; an empty slot or one
        // holding another type draws nothing.
        Pen pen = GetResources().GetSlot(GetObjectId(flags)) as Pen;
        if (pen == null)
        {
            return;
        }

        int size = MetafileRenderer2.FloatSize;
        int index = 0;
        // The two angles are always floats; only the rectangle after them follows the
        // compressed-coordinate bit, so with that bit set each rectangle field takes the short
        // size.
        float startAngle = ReadValue(data, index, size);
        index += size;

        float sweepAngle = ReadValue(data, index, size);
        index += size;

        size = GetCoordinateSize(flags);
        RectangleF rect = ReadRectangleF(data, ref index, size);
        Context().DrawArc2(pen, rect, startAngle, sweepAngle);
    }

    //EmfPlusDrawBeziers
    private void DrawBeziers(byte[] data, int flags)
    {
        if (data == null)
        {
            throw new ArgumentNullException(PdfNamedAction.b("", 0));
        }
        Pen pen = GetResources().GetSlot(GetObjectId(flags)) as Pen;
        if (pen == null)
        {
            return;
        }

        int index = 0;
        int size = MetafileRenderer2.IntSize;
        // The point count is the Int32 at the start of the payload; the points follow it, each as
        // two coordinates of the size chosen by the flags.
        int pointCount = BitConverter.ToInt32(data, index);
        index += size;

        size = GetCoordinateSize(flags);

        PointF[] points = ReadPoints(data, ref index, pointCount, size);
        Context().DrawBezierSegments(pen, points);
    }

    //EmfPlusDrawClosedCurve
    private void DrawClosedCurve(byte[] data, int flags)
    {
        Pen pen = GetResources().GetSlot(GetObjectId(flags)) as Pen;

        // Fields in order: tension, point count, then the points; the fill mode handed on is
        // always Winding, whatever the flags hold.
        int index = 0;
        float tension = ReadValue(data, index, MetafileRenderer2.IntSize);
        index += MetafileRenderer2.IntSize;
        int pointCount = BitConverter.ToInt32(data, index);
        index += MetafileRenderer2.IntSize;

        PointF[] points = ReadPoints(data, ref index, pointCount, GetCoordinateSize(flags));
        PdfFillMode fillMode = PdfFillMode.Winding;
        Context().DrawPolygon2(pen, points, tension, fillMode);
    }

    //EmfPlusDrawCurve
    private void DrawCurve(byte[] data, int flags)
    {
        if (data == null)
        {
            throw new ArgumentNullException(PdfNamedAction.b("", 0));
        }
        Pen pen = GetResources().GetSlot(GetObjectId(flags)) as Pen;
        // Fields in order: tension, segment offset, one Int32 that is skipped, the point count,
        // then the points.
        int index = 0;
        float tension = ReadValue(data, index, MetafileRenderer2.IntSize);
        index += MetafileRenderer2.IntSize;
        float segmentOffset = ReadValue(data, index, MetafileRenderer2.IntSize);
        index += MetafileRenderer2.IntSize;
        index += MetafileRenderer2.IntSize;

        int pointsCount = BitConverter.ToInt32(data, index);
        index += MetafileRenderer2.IntSize;

        PointF[] points = ReadPoints(data, ref index, pointsCount, GetCoordinateSize(flags));
        // pathPoints come from the cap path kept by the last ReadPen call that met a custom end
        // cap; when no such pen was read zqy is null and null is passed on.
        PointF[] pathPoints = null;
        if (zqy != null)
        {
            pathPoints = zqy.PathPoints;
        }
        // The segment offset read as a float is truncated to int, and the segment count passed is
        // fixed at 1.
        Context().DrawPathSegments(pen, points, pathPoints, (int)segmentOffset, 1, tension);
    }

    //EmfPlusDrawEllipse
    private void DrawEllipse(byte[] data, int flags)
    {
        if (data == null)
        {
            throw new ArgumentNullException(PdfNamedAction.b("", 12));
        }
        Pen pen = GetResources().GetSlot(GetObjectId(flags)) as Pen;
        if (pen == null)
        {
            return;
        }
        int index = 0;
        int size = GetCoordinateSize(flags);
        // The bounding rectangle is the whole payload, in the coordinate size from the flags.
        RectangleF rect = ReadRectangleF(data, ref index, size);
        Context().DrawEllipse2(pen, rect);
    }

    //EmfPlusDrawImage
    private void DrawImage(byte[] data, int flags)
    {
        if (data == null)
        {
            throw new ArgumentNullException(PdfNamedAction.b("", 17));
        }
        // The image id is in flags; the payload holds the image attributes id, the source unit,
        // the source rectangle as floats, and the destination rectangle in the flagged coordinate
        // size.
        Image image = GetResources().GetSlot(GetObjectId(flags)) as Image;
        if (image == null)
        {
            return;
        }

        int index = 0;
        int size = MetafileRenderer2.IntSize;
        int imageAttributesID = BitConverter.ToInt32(data, index);
        if (imageAttributesID >= 0)
        {
            GetResources().GetSlot(imageAttributesID);
        }
        index += size;

        int unit = BitConverter.ToInt32(data, index);
        GraphicsUnit graphicsUnit = (GraphicsUnit)unit;
        index += size;

        size = MetafileRenderer2.FloatSize;
        RectangleF srcRect = ReadRectangleF(data, ref index, size);
        size = GetCoordinateSize(flags);
        RectangleF destRect = ReadRectangleF(data, ref index, size);

        // ToJpegStream re-encodes bitmaps that are not PNG into a new stream; when it returns null
        // the cached image is drawn directly, otherwise a fresh Image decoded from that stream is
        // drawn and then disposed with the stream.
        MemoryStream ms = ToJpegStream(image);

        if (ms == null)
        {
            Context().DrawImageRect(image, destRect, srcRect, graphicsUnit);
        }
        else
        {
            // The decoded copy is disposed straight after drawing; the cached image in the slot is
            // left as it is.
            Image rectImage = Image.FromStream(ms);
            Context().DrawImageRect(rectImage, destRect, srcRect, graphicsUnit);
            rectImage.Dispose();
            ms.Dispose();
            rectImage = null;
            ms = null;
        }
    }

    //EmfPlusDrawImagePoints
    private void DrawImagePoints(byte[] data, int flags)
    {
        if (data == null)
        {
            throw new ArgumentNullException(PdfNamedAction.b("", 9));
        }
        // Same layout as DrawImage up to the source rectangle, after which a point count and the
        // destination points replace the destination rectangle.
        Image image = GetResources().GetSlot(GetObjectId(flags)) as Image;
        if (image == null)
        {
            return;
        }

        int index = 0;
        int size = MetafileRenderer2.IntSize;
        int imageAttributesID = BitConverter.ToInt32(data, index);
        index += size;

        ImageAttributes imageAttributes = null;
        if (imageAttributesID >= 0)
        {
            // An attributes id below zero means none, and a slot holding another type also gives
            // null.
            imageAttributes = GetResources().GetSlot(imageAttributesID) as ImageAttributes;
        }

        int unit = BitConverter.ToInt32(data, index);
        index += size;

        GraphicsUnit srcgraphicsUnit = (GraphicsUnit)unit;

        size = MetafileRenderer2.FloatSize;
        RectangleF sourceRect = ReadRectangleF(data, ref index, size);

        // The point count sits right after the source rectangle; the destination points that
        // follow use the coordinate size from the flags.
        int pointsCount = BitConverter.ToInt32(data, index);
        index += size;

        size = GetCoordinateSize(flags);
        PointF[] points = ReadPoints(data, ref index, pointsCount, size);

        MemoryStream ms = ToJpegStream(image);

        if (ms == null)
        {
            Context().DrawImageTransformed(image, points, sourceRect, srcgraphicsUnit, imageAttributes);
        }
        else
        {
            Image rectImage = Image.FromStream(ms);
            Context().DrawImageTransformed(rectImage, points, sourceRect, srcgraphicsUnit, imageAttributes);
            rectImage.Dispose();
            ms.Dispose();
            rectImage = null;
            ms = null;
        }
    }

    //EmfPlusDrawLines
    private void DrawLines(byte[] data, int flags)
    {
        if (data == null)
        {
            throw new ArgumentNullException(PdfNamedAction.b("", 16));
        }
        Pen pen = GetResources().GetSlot(GetObjectId(flags)) as Pen;
        if (pen == null)
        {
            return;
        }

        int index = 0;
        int size = MetafileRenderer2.IntSize;
        // The point count is the Int32 at the start of the payload, followed by the points in the
        // flagged coordinate size.
        int pointCount = BitConverter.ToInt32(data, index);
        index += size;

        size = GetCoordinateSize(flags);
        PointF[] points = ReadPoints(data, ref index, pointCount, size);
        Context().DrawPolylineWithCaps(pen, points);
    }

    //EmfPlusDrawPath
    private void DrawPath(byte[] data, int flags)
    {
        if (data == null)
        {
            throw new ArgumentNullException(PdfNamedAction.b("", 9));
        }

        // Here the pen id is the Int32 at the start of the payload, while the path id is in the
        // flags; both slots must hold the right types or nothing is drawn.
        int objectID = BitConverter.ToInt32(data, 0);
        Pen pen = GetResources().GetSlot(objectID) as Pen;

        GraphicsPath path = GetResources().GetSlot(GetObjectId(flags)) as GraphicsPath;

        if (pen == null || path == null)
        {
            return;
        }
        Context().DrawPathWithPen(pen, path);
    }

    //EmfPlusDrawPie
    private void DrawPie(byte[] data, int flags)
    {
        if (data == null)
        {
            throw new ArgumentNullException(PdfNamedAction.b("", 7));
        }
        Pen pen = GetResources().GetSlot(GetObjectId(flags)) as Pen;
        if (pen == null)
        {
            return;
        }

        // Same layout as DrawArc: two float angles, then the rectangle in the flagged coordinate
        // size.
        int index = 0;
        int size = MetafileRenderer2.FloatSize;
        float startAngle = ReadValue(data, index, size);
        index += size;
        float sweepAngle = ReadValue(data, index, size);
        index += size;

        size = GetCoordinateSize(flags);
        RectangleF rect = ReadRectangleF(data, ref index, size);
        Context().DrawPieWithPen(pen, rect, startAngle, sweepAngle);
    }

    //EmfPlusDrawRects
    private void DrawRects(byte[] data, int flags)
    {
        if (data == null)
        {
            throw new ArgumentNullException(PdfNamedAction.b("", 3));
        }
        Pen pen = GetResources().GetSlot(GetObjectId(flags)) as Pen;
        if (pen == null)
        {
            return;
        }
        int index = 0;
        int size = MetafileRenderer2.IntSize;
        // The rectangle count is followed by that many rectangles; a count of zero passes an empty
        // array, and a negative count throws when the array is created, which PlayRecord catches.
        int length = BitConverter.ToInt32(data, index);
        index += size;
        size = GetCoordinateSize(flags);

        RectangleF[] rectangles = new RectangleF[length];
        for (int rectIndex = 0; rectIndex < length; rectIndex++)
        {
            rectangles[rectIndex] = ReadRectangleF(data, ref index, size);
        }
        Context().DrawRectanglesWithPen(pen, rectangles);
    }

    //EmfPlusDrawString
    private void DrawString(byte[] data, int flags)
    {
        if (data == null)
        {
            throw new ArgumentNullException(PdfNamedAction.b("", 13));
        }

        // The font id is in flags; the payload holds the brush field, the string format id, the
        // character count, the layout rectangle as floats, and then the UTF-16 text. The font may
        // be swapped for a fallback or for a font from the context's resource map before drawing.
        int index = 0;
        int floatSize = MetafileRenderer2.FloatSize;
        bool isDevanagari = false;
        bool useDefaultBrushColor;
        Font font = GetResources().GetFont(GetObjectId(flags));

        Brush brush = ReadBrush(data, ref index, flags, out useDefaultBrushColor);
        // Suspension is cleared for every string and set again only when a font from the resource
        // map is used below.
        Context().SetIsSuspended(false);

        int format = BitConverter.ToInt32(data, index);
        index += MetafileRenderer2.IntSize;

        StringFormat stringFormat = null;
        // A format id below zero means no StringFormat; a slot holding another type also leaves it
        // null.
        if (format >= 0)
        {
            stringFormat = GetResources().GetSlot(format) as StringFormat;
        }

        int charCount = BitConverter.ToInt32(data, index);
        index += MetafileRenderer2.IntSize;

        RectangleF layoutRect = ReadRectangleF(data, ref index, floatSize);

        // The text is charCount UTF-16 code units, so twice as many bytes; a count of 5 reads 10
        // bytes.
        char[] text = Encoding.Unicode.GetChars(data, index, charCount * 2);
        string textString = new string(text);

        // This block runs only when PdfString.mqp accepts the text; if the PDF font built from the
        // recorded font then reports through GetLineInFont that it cannot handle the text, a
        // substitute font is chosen.
        if (PdfString.mqp(textString))
        {
            PdfFontBase pdfFont = new PdfTrueTypeFont(font);
            if (!pdfFont.GetLineInFont(textString))
            {
                // For right-to-left formats the font becomes the fixed fallback family at the same
                // size and style, and AdjustBaseline shifts the layout box to match the new font.
                if (stringFormat != null && (stringFormat.FormatFlags & StringFormatFlags.DirectionRightToLeft) != 0)
                {
                    Font originalFont = font.Clone() as Font;
                    font = new Font(PdfNamedAction.b("", 13), font.Size, font.Style);
                    AdjustBaseline(originalFont, font, ref layoutRect);
                    originalFont.Dispose();
                    originalFont = null;
                }
                else if (font.Name.ToLower().Equals(PdfNamedAction.b("", 13)))
                {
                    // When the recorded font already carries the fixed fallback name, the resource
                    // map is searched first with the lower-case original family name plus style
                    // name, then with the family name alone; a hit builds the font from the first
                    // family of the cached PrivateFontCollection and suspends the context.
                    string familyKey = font.OriginalFontName.ToLowerInvariant();
                    string styledKey = string.Concat(familyKey, Context().ToFontStyleName(font.Style));
                    if (Context().GetResourceMap().Count > 0 && Context().GetResourceMap().ContainsKey(styledKey))
                    {
                        CachedFont cachedFont = Context().GetResourceMap()[styledKey];
                        PrivateFontCollection fontCollection = cachedFont.ajxs();
                        font = new Font(fontCollection.Families[0], font.Size, font.Style);
                        Context().SetIsSuspended(true);
                    }
                    else if (Context().GetResourceMap().Count > 0 && Context().GetResourceMap().ContainsKey(familyKey))
                    {
                        CachedFont cachedFont = Context().GetResourceMap()[familyKey];
                        PrivateFontCollection fontCollection = cachedFont.ajxs();
                        font = new Font(fontCollection.Families[0], font.Size, font.Style);
                        Context().SetIsSuspended(true);
                    }
                    else
                    {
                        // No cached font was found, so the fixed fallback family is used and the
                        // baseline is shifted.
                        Font originalFont = font.Clone() as Font;
                        font = new Font(PdfNamedAction.b("", 13), font.Size, font.Style);
                        AdjustBaseline(originalFont, font, ref layoutRect);
                        originalFont.Dispose();
                        originalFont = null;
                    }
                }
            }
            // Devanagari detection happens only inside this block, so text that PdfString.mqp
            // rejects is never filled as a path.
            isDevanagari = ContainsDevanagari(textString);
        }

        // This lookup runs for every string whose current font has the fixed fallback name,
        // including one just substituted above, so a fallback font can still be replaced by a
        // cached font from the resource map.
        if (font.Name.ToLower().Equals(PdfNamedAction.b("", 13)))
        {
            string familyKey = font.OriginalFontName.ToLowerInvariant();
            string styledKey = string.Concat(familyKey, Context().ToFontStyleName(font.Style));
            if (Context().GetResourceMap().Count > 0 && Context().GetResourceMap().ContainsKey(styledKey))
            {
                CachedFont cachedFont = Context().GetResourceMap()[styledKey];
                PrivateFontCollection fontCollection = cachedFont.ajxs();
                font = new Font(fontCollection.Families[0], font.Size, font.Style);
                Context().SetIsSuspended(true);
            }
            else if (Context().GetResourceMap().Count > 0 && Context().GetResourceMap().ContainsKey(familyKey))
            {
                CachedFont cachedFont = Context().GetResourceMap()[familyKey];
                PrivateFontCollection fontCollection = cachedFont.ajxs();
                font = new Font(fontCollection.Families[0], font.Size, font.Style);
                Context().SetIsSuspended(true);
            }
            else
            {
                // Without a cached font the fallback is applied again and, for bold text, the size
                // drops in steps of 0.01 until the new font measures less than 0.75 wider than the
                // original; widths of 41 against 40 keep shrinking it until the gap falls under
                // 0.75.
                Font originalFont = font.Clone() as Font;
                try
                {
                    font = new Font(PdfNamedAction.b("", 13), font.Size, font.Style);
                    AdjustBaseline(originalFont, font, ref layoutRect);
                    SizeF originalSize = MeasureString2(textString, originalFont, null);
                    SizeF newSize = MeasureString2(textString, font, null);
                    if ((font.Style & FontStyle.Bold) == FontStyle.Bold && newSize.Width - originalSize.Width > 0.75)
                    {
                        float fontSize = font.Size;
                        while (newSize.Width - originalSize.Width >= 0.75)
                        {
                            fontSize -= 0.01f;
                            font = new Font(font.Name, fontSize, font.Style);
                            newSize = MeasureString2(textString, font, null);
                        }
                    }
                }
                finally
                {
                    // The clone of the original font is disposed whether or not measuring throws.
                    if (originalFont != null)
                    {
                        originalFont.Dispose();
                    }
                }
            }
        }

        // Text containing Devanagari characters is added to a GraphicsPath as outlines and filled
        // with the brush instead of being drawn as text.
        if (isDevanagari)
        {
            GraphicsPath path = new GraphicsPath();
            path.AddString(textString, font.FontFamily, (int)font.Style, font.Size, layoutRect, stringFormat);
            Context().FillPath(brush, path);
            path.Dispose();
        }
        else if (stringFormat != null && font != null && IsValidRectangle(layoutRect))
        {
            // With a format and a layout rectangle free of NaN values the text goes through
            // DrawTextWithFormat; a NaN rectangle draws nothing in either text branch.
            Context().DrawTextWithFormat(textString, font, brush, layoutRect, stringFormat);
        }
        else if (font != null && IsValidRectangle(layoutRect))
        {
            // A zero-size layout box with the fallback font gets a size correction. Because
            // leading equals gdiSize.Height minus font.Height, the loop condition reduces to the
            // original font.Height staying above the PDF font's measured height, so the size grows
            // by 0.5 until the PDF height reaches it; for font.Height 14 and a PDF height of 12 it
            // grows until the PDF height is at least 14.
            if (layoutRect.Width == 0f && layoutRect.Height == 0f
                && font.Name.ToLower().Equals(PdfNamedAction.b("", 13)))
            {
                using (Bitmap img = new Bitmap(1, 1))
                {
                    using (System.Drawing.Graphics g = System.Drawing.Graphics.FromImage(img))
                    {
                        SizeF gdiSize = g.MeasureString(textString, font);
                        SizeF pdfSize = new PdfTrueTypeFont(font).MeasureString(textString);
                        float leading = gdiSize.Height - font.Height;
                        while (gdiSize.Height - leading > pdfSize.Height)
                        {
                            float fontSize = font.Size + 0.5f;
                            font = new Font(font.Name, fontSize, font.Style);
                            pdfSize = new PdfTrueTypeFont(font).MeasureString(textString);
                        }
                    }
                }
            }
            Context().DrawText(textString, font, brush, layoutRect);
        }

        // Only brushes created here from an inline colour are disposed; brushes taken from the
        // cache stay owned by it.
        if (useDefaultBrushColor)
        {
            brush.Dispose();
            brush = null;
        }
    }

    internal SizeF MeasureString2(string text, Font font, StringFormat stringFormat)
    {
        // Null or empty text measures as SizeF.Empty without creating any GDI+ objects.
        if (text == null || text.Length == 0)
        {
            return SizeF.Empty;
        }

        bool restoreSF = false;
        CharacterRange[] ranges = new CharacterRange[1] { new CharacterRange(0, text.Length) };
        RectangleF bounds = default(RectangleF);
        // With no format given, a typographic one is created here and disposed at the end; a
        // format passed in by the caller keeps the measurable range set below.
        if (stringFormat == null)
        {
            restoreSF = true;
            stringFormat = CreateMeasureFormat();
        }
        // One range covers the whole string, so the single region returned bounds every character.
        stringFormat.SetMeasurableCharacterRanges(ranges);

        using (Bitmap img = new Bitmap(1, 1))
        {
            // Measuring on a 1 by 1 bitmap at 96 dpi with PageUnit Point gives the size in points,
            // independent of any screen.
            img.SetResolution(96f, 96f);
            using (System.Drawing.Graphics g = System.Drawing.Graphics.FromImage(img))
            {
                g.PageUnit = GraphicsUnit.Point;
                Region[] regions = g.MeasureCharacterRanges(text, font, new Rectangle(0, 0, int.MaxValue, int.MaxValue), stringFormat);
                bounds = regions[0].GetBounds(g);
                // The width gains twice the left offset of the bounds, adding the left gap once
                // more on the right; X of 1.5 and width 40 give a width of 43.
                bounds.Width += 2f * bounds.X;
                if (regions != null)
                {
                    regions[0].Dispose();
                    regions = null;
                }
            }
        }
        if (restoreSF)
        {
            stringFormat.Dispose();
            stringFormat = null;
        }
        return bounds.Size;
    }

    private StringFormat CreateMeasureFormat()
    {
        // Starts from GenericTypographic and adds MeasureTrailingSpaces and NoClip so trailing
        // spaces are counted and nothing is clipped while measuring; trimming is set to Word.
        StringFormat format = new StringFormat(StringFormat.GenericTypographic);
        format.FormatFlags |= StringFormatFlags.MeasureTrailingSpaces;
        format.FormatFlags |= StringFormatFlags.NoClip;
        format.Trimming = StringTrimming.Word;
        return format;
    }

    private void AdjustBaseline(Font originalFont, Font newFont, ref RectangleF layoutRect)
    {
        // Moves the layout box by the original font's Height times its Metrics xqf over xqo ratio,
        // minus the same product for the new font; products of 10 times 0.8 and 12 times 0.75 give
        // 8 minus 9, so Y moves by -1.
        PdfFontBase originalPdfFont = new PdfTrueTypeFont(originalFont);
        PdfFontBase newPdfFont = new PdfTrueTypeFont(newFont);
        layoutRect.Y += originalPdfFont.Height * (originalPdfFont.Metrics.xqf / originalPdfFont.Metrics.xqo)
            - newPdfFont.Height * (newPdfFont.Metrics.xqf / newPdfFont.Metrics.xqo);
    }

    //EmfPlusDrawDriverString
    private void DrawDriverString(byte[] data, int flags)
    {
        // Layout after the font id in flags: the brush field, two Int32 fields that are skipped,
        // the glyph count, that many UTF-16 characters, and then one float point per character.
        Font font = GetResources().GetFont(GetObjectId(flags));

        int index = 0;
        int floatSize = MetafileRenderer2.FloatSize;
        bool useDefaultBrushColor;
        Brush brush = ReadBrush(data, ref index, flags, out useDefaultBrushColor);

        index += MetafileRenderer2.IntSize;
        index += MetafileRenderer2.IntSize;

        int glyphCount = BitConverter.ToInt32(data, index);
        index += MetafileRenderer2.IntSize;

        char[] glyphs = Encoding.Unicode.GetChars(data, index, glyphCount * 2);
        index += glyphCount * 2;

        // Each character is drawn on its own at its recorded point, with Y raised by the font size
        // in points and a zero-size rectangle; a point of (10,50) with a 12 pt font draws at
        // (10,38).
        foreach (char glyph in glyphs)
        {
            PointF position = ReadPointF(data, ref index, floatSize);
            RectangleF rect = new RectangleF(position.X, position.Y - font.SizeInPoints, 0f, 0f);
            Context().DrawText(glyph.ToString(), font, brush, rect);
        }

        // Only an inline-colour brush made by ReadBrush is disposed here; cached brushes are left
        // to the cache.
        if (useDefaultBrushColor)
        {
            brush.Dispose();
            brush = null;
        }
    }

    //EmfPlusEndContainer
    private void EndContainer(byte[] data)
    {
        if (Context().GetSkipCache())
        {
            return;
        }
        if (data == null)
        {
            throw new ArgumentNullException(PdfNamedAction.b("", 13));
        }
        // The stack index at the start of the payload selects the container stored by
        // BeginContainer or BeginContainerNoParams; a slot holding anything else passes null to
        // EndContainer2.
        int stackIndex = BitConverter.ToInt32(data, 0);
        GraphicsContainer container = GetResources().GetAuxSlot(stackIndex) as GraphicsContainer;
        Context().EndContainer2(container);
    }

    //EmfPlusFillClosedCurve
    private void FillClosedCurve(byte[] data, int flags)
    {
        // Bit 0x2000 of flags gives the fill mode; after the brush field come the tension, the
        // point count and the points in the flagged coordinate size.
        FillMode fillMode = GetFillMode(flags);
        int index = 0;
        Brush brush = ReadBrush(data, ref index, flags);
        float tension = ReadValue(data, index, MetafileRenderer2.FloatSize);
        index += MetafileRenderer2.FloatSize;

        int ptsCount = BitConverter.ToInt32(data, index);
        index += MetafileRenderer2.IntSize;

        int format = GetCoordinateSize(flags);
        PointF[] points = ReadPoints(data, ref index, ptsCount, format);
        Context().DrawFilledPolygon(brush, points, fillMode, tension);
    }

    //EmfPlusFillEllipse
    private void FillEllipse(byte[] data, int flags)
    {
        if (data == null)
        {
            throw new ArgumentNullException(PdfNamedAction.b("", 14));
        }
        int index = 0;
        // ReadBrush moves index past the brush field, whether it is an inline colour or a brush
        // id, so the rectangle is read from just after it.
        Brush brush = ReadBrush(data, ref index, flags);
        int size = GetCoordinateSize(flags);
        RectangleF rect = ReadRectangleF(data, ref index, size);
        Context().DrawFilledEllipse(brush, rect);
    }

    //EmfPlusFillPath
    private void FillPath(byte[] data, int flags)
    {
        if (data == null)
        {
            throw new ArgumentNullException(PdfNamedAction.b("", 2));
        }

        // The path id is in the flags, so the payload holds only the brush field; the brush is
        // read even when no path is found.
        GraphicsPath path = GetResources().GetSlot(GetObjectId(flags)) as GraphicsPath;
        int index = 0;
        Brush brush = ReadBrush(data, ref index, flags);
        if (path == null)
        {
            return;
        }
        Context().FillPath(brush, path);
    }

    //EmfPlusFillPie
    private void FillPie(byte[] data, int flags)
    {
        if (data == null)
        {
            throw new ArgumentNullException(PdfNamedAction.b("", 4));
        }
        int index = 0;
        Brush brush = ReadBrush(data, ref index, flags);
        int size = MetafileRenderer2.FloatSize;
        float startAngle = ReadValue(data, index, size);
        index += size;
        float sweepAngle = ReadValue(data, index, size);
        index += size;
        size = GetCoordinateSize(flags);
        RectangleF rect = ReadRectangleF(data, ref index, size);
        // The rectangle is passed as its four parts together with the two angles exactly as read.
        Context().FillPie(brush, rect.X, rect.Y, rect.Width, rect.Height, startAngle, sweepAngle);
    }

    //EmfPlusFillPolygon
    private void FillPolygon(byte[] data, int flags)
    {
        if (data == null)
        {
            throw new ArgumentNullException(PdfNamedAction.b("", 3));
        }
        int index = 0;
        Brush brush = ReadBrush(data, ref index, flags);
        int size = MetafileRenderer2.IntSize;
        // After the brush field come the point count and the points in the flagged coordinate
        // size.
        int pointsCount = BitConverter.ToInt32(data, index);
        index += size;
        size = GetCoordinateSize(flags);
        PointF[] points = ReadPoints(data, ref index, pointsCount, size);
        Context().FillPolygon(brush, points);
    }

    //EmfPlusFillRects
    private void FillRects(byte[] data, int flags)
    {
        if (data == null)
        {
            throw new ArgumentNullException(PdfNamedAction.b("", 16));
        }
        int index = 0;
        Brush brush = ReadBrush(data, ref index, flags);
        int size = MetafileRenderer2.IntSize;
        int length = BitConverter.ToInt32(data, index);
        index += size;
        size = GetCoordinateSize(flags);
        RectangleF[] rectangles = new RectangleF[length];
        for (int rectIndex = 0; rectIndex < length; rectIndex++)
        {
            rectangles[rectIndex] = ReadRectangleF(data, ref index, size);
        }

        // While zqz is set, each FillRects brush is checked: if it is not a SolidBrush or any of
        // its red, green or blue channels is 255, zqz is cleared and that record is not drawn;
        // otherwise the record is drawn and the check stays armed for the next FillRects.
        if (zqz)
        {
            SolidBrush solidBrush = brush as SolidBrush;
            if (solidBrush == null || solidBrush.Color.R == 255 || solidBrush.Color.G == 255 || solidBrush.Color.B == 255)
            {
                zqz = false;
                return;
            }
        }
        Context().FillRectangles(brush, rectangles);
    }

    //EmfPlusFillRegion
    private void FillRegion(byte[] data, int flags)
    {
        if (data == null)
        {
            throw new ArgumentNullException(PdfNamedAction.b("", 17));
        }
        int index = 0;
        Brush brush = ReadBrush(data, ref index, flags);
        // The region id comes from the flags; a slot holding another type draws nothing, though
        // the brush field has already been read.
        Region region = GetResources().GetSlot(GetObjectId(flags)) as Region;
        if (region == null)
        {
            return;
        }
        Context().FillRegion(brush, region);
    }
    #endregion

    #region State
    //EmfPlusMultiplyWorldTransform
    private void MultiplyWorldTransform(byte[] data, int flags)
    {
        if (data == null)
        {
            throw new ArgumentNullException(PdfNamedAction.b("", 9));
        }
        int index = 0;
        // Six floats form the matrix, and bit 0x2000 of flags picks Append over Prepend.
        Matrix matrix = ReadMatrix(data, ref index, MetafileRenderer2.FloatSize);
        MatrixOrder matrixOrder = GetMatrixOrder(flags);
        Context().MultiplyTransform2(matrix, matrixOrder);
    }

    //EmfPlusObject
    private void ReadObject(byte[] data, int flags)
    {
        if (data == null)
        {
            throw new ArgumentNullException(PdfNamedAction.b("", 10));
        }
        // Bits 8 to 15 of flags, kept in place, select the object type and the low byte is the
        // slot id; flags of 0x0203 give type bits 0x0200 and id 3.
        ObjectType objectType = (ObjectType)(flags & 0xFF00);
        int objectId = GetObjectId(flags);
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

        // Object types not listed here, and readers that return null, leave whatever object the
        // slot already held.
        if (value != null)
        {
            GetResources().SetSlot(objectId, value);
        }
    }

    //EmfPlusOffsetClip
    private void OffsetClip(byte[] data)
    {
        if (data == null)
        {
            throw new ArgumentNullException(PdfNamedAction.b("", 16));
        }
        int index = 0;
        int size = MetafileRenderer2.FloatSize;
        // Two floats give the horizontal and vertical shift of the current clip.
        float offsetX = ReadValue(data, index, size);
        index += size;
        float offsetY = ReadValue(data, index, size);
        Context().TranslateClip2(offsetX, offsetY);
    }

    //EmfPlusResetClip
    private void ResetClip(byte[] data)
    {
        if (data == null)
        {
            throw new ArgumentNullException(PdfNamedAction.b("", 3));
        }
        Context().ResetClip2();
    }

    //EmfPlusResetWorldTransform
    private void ResetWorldTransform(byte[] data)
    {
        if (data == null)
        {
            throw new ArgumentNullException(PdfNamedAction.b("", 11));
        }
        Context().ResetTransform2();
    }

    //EmfPlusRestore
    private void Restore(byte[] data)
    {
        if (data == null)
        {
            throw new ArgumentNullException(PdfNamedAction.b("", 13));
        }

        // Reads back the state Save stored under this index; an index holding a container or
        // nothing passes null to RestoreState.
        int index = BitConverter.ToInt32(data, 0);
        GraphicsState state = GetResources().GetAuxSlot(index) as GraphicsState;
        Context().RestoreState(state);
    }

    //EmfPlusRotateWorldTransform
    private void RotateWorldTransform(byte[] data, int flags)
    {
        if (data == null)
        {
            throw new ArgumentNullException(PdfNamedAction.b("", 18));
        }
        // The angle is the float at the start of the payload; bit 0x2000 of flags chooses Append
        // or Prepend.
        float angle = ReadValue(data, 0, MetafileRenderer2.FloatSize);
        MatrixOrder matrixOrder = GetMatrixOrder(flags);
        Context().RotateTransform2(angle, matrixOrder);
    }

    //EmfPlusSave
    private void Save(byte[] data)
    {
        if (data == null)
        {
            throw new ArgumentNullException(PdfNamedAction.b("", 3));
        }
        // Save and the container records share the auxiliary slots, so an index reused by either
        // replaces the earlier entry.
        int index = BitConverter.ToInt32(data, 0);
        GetResources().SetAuxSlot(index, Context().SaveState());
    }

    //EmfPlusScaleWorldTransform
    private void ScaleWorldTransform(byte[] data, int flags)
    {
        if (data == null)
        {
            throw new ArgumentNullException(PdfNamedAction.b("", 15));
        }
        int index = 0;
        int size = MetafileRenderer2.FloatSize;
        // Two floats give the horizontal and vertical scale; bit 0x2000 of flags chooses the
        // matrix order.
        float scaleX = ReadValue(data, index, size);
        index += size;
        float scaleY = ReadValue(data, index, size);
        MatrixOrder matrixOrder = GetMatrixOrder(flags);
        Context().ScaleTransform2(scaleX, scaleY, matrixOrder);
    }

    //EmfPlusSetAntiAliasMode
    private void SetAntiAliasMode(byte[] data, int flags)
    {
        if (data == null)
        {
            throw new ArgumentNullException(PdfNamedAction.b("", 13));
        }
    }

    //EmfPlusSetClipPath
    private void SetClipPath(byte[] data, int flags)
    {
        if (data == null)
        {
            throw new ArgumentNullException(PdfNamedAction.b("", 3));
        }
        // The combine mode is bits 8 to 15 of flags and the path id is the low byte; a slot
        // without a GraphicsPath leaves the clip unchanged.
        CombineMode combineMode = GetCombineMode(flags);
        GraphicsPath path = GetResources().GetSlot(GetObjectId(flags)) as GraphicsPath;
        try
        {
            if (path != null)
            {
                Context().SetClipPath(path, combineMode);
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

    //EmfPlusSetClipRect
    private void SetClipRect(byte[] data, int flags)
    {
        if (data == null)
        {
            throw new ArgumentNullException(PdfNamedAction.b("", 3));
        }

        int index = 0;
        // The clip rectangle is always read as floats, and the combine mode comes from bits 8 to
        // 15 of flags.
        RectangleF clipRecF = ReadRectangleF(data, ref index, MetafileRenderer2.FloatSize);
        CombineMode combineMode = GetCombineMode(flags);
        Context().SetClipRect(clipRecF, combineMode);
    }

    //EmfPlusSetClipRegion
    private void SetClipRegion(byte[] data, int flags)
    {
        if (data == null)
        {
            throw new ArgumentNullException(PdfNamedAction.b("", 5));
        }
        CombineMode combineMode = GetCombineMode(flags);
        // A region that is missing, or empty when tested against the cache's Canvas() graphics,
        // leaves the clip unchanged.
        Region gdiRegion = GetResources().GetSlot(GetObjectId(flags)) as Region;

        if (gdiRegion == null || gdiRegion.IsEmpty(GetResources().Canvas()))
        {
            return;
        }
        Context().SetClipRegion(gdiRegion, combineMode);
    }

    //EmfPlusSetCompositingMode
    private void SetCompositingMode(byte[] data, int flags)
    {
    }

    //EmfPlusSetCompositingQuality
    private void SetCompositingQuality(byte[] data, int flags)
    {
    }

    //EmfPlusSetInterpolationMode
    private void SetInterpolationMode(byte[] data, int flags)
    {
    }

    //EmfPlusSetPageTransform
    private void SetPageTransform(byte[] data, int flags)
    {
        if (data == null)
        {
            throw new ArgumentNullException(PdfNamedAction.b("", 0));
        }
        // The unit comes from flags and the scale is the float at the start of the payload; World
        // changes nothing, Point is kept, every other unit becomes Pixel, and the scale multiplies
        // the current page scale, so a current scale of 2 and a record of 0.5 give 1.
        GraphicsUnit unit = (GraphicsUnit)flags;
        float pageScale = BitConverter.ToSingle(data, 0);
        if (unit != GraphicsUnit.World)
        {
            Context().SetPageUnit(unit == GraphicsUnit.Point ? unit : GraphicsUnit.Pixel);
            Context().SetPageScale(Context().GetPageScale() * pageScale);
        }
    }

    //EmfPlusSetPixelOffsetMode
    private void SetPixelOffsetMode(byte[] data, int flags)
    {
    }

    //EmfPlusSetRenderingOrigin
    private void SetRenderingOrigin(byte[] data)
    {
        if (data == null)
        {
            throw new ArgumentNullException(PdfNamedAction.b("", 10));
        }
        int index = 0;
        int size = MetafileRenderer2.IntSize;
        // Two Int32 values give the x and y of the rendering origin.
        int x = BitConverter.ToInt32(data, index);
        index += size;
        int y = BitConverter.ToInt32(data, index);
        Context().SetRenderingOrigin(new Point(x, y));
    }

    //EmfPlusSetTextContrast
    private void SetTextContrast(int flags)
    {
    }

    //EmfPlusSetTextRenderingHint
    private void SetTextRenderingHint(int flags)
    {
        // The flags value is cast straight to TextRenderingHint and set on the context's
        // underlying Graphics.
        TextRenderingHint hint = (TextRenderingHint)flags;
        Context().GetGraphics().TextRenderingHint = hint;
    }

    //EmfPlusSetWorldTransform
    private void SetWorldTransform(byte[] data)
    {
        // Replaces the context transform with the six-float matrix at the start of the payload.
        int index = 0;
        Matrix matrix = ReadMatrix(data, ref index, MetafileRenderer2.FloatSize);
        Context().SetTransform(matrix);
    }

    //EmfPlusTranslateWorldTransform
    private void TranslateWorldTransform(byte[] data, int flags)
    {
        if (data == null)
        {
            throw new ArgumentNullException(PdfNamedAction.b("", 6));
        }
        int index = 0;
        int size = MetafileRenderer2.FloatSize;
        // Two floats give the horizontal and vertical offset; bit 0x2000 of flags chooses the
        // matrix order.
        float offsetX = ReadValue(data, index, size);
        index += size;
        float offsetY = ReadValue(data, index, size);
        MatrixOrder matrixOrder = GetMatrixOrder(flags);
        Context().TranslateTransform2(offsetX, offsetY, matrixOrder);
    }
    #endregion

    #region Objects
    //EmfPlusPen
    private Pen ReadPen(byte[] data, ref int index)
    {
        if (data == null)
        {
            throw new ArgumentNullException(PdfNamedAction.b("", 15));
        }

        // zqy is cleared for every pen, so it holds a cap path only while the most recently read
        // pen had a custom end cap.
        zqy = null;
        // The first Int32 is kept as version because the custom end cap scan below searches the
        // data for that same value; the Int32 after it is skipped.
        int version = BitConverter.ToInt32(data, index);
        index += MetafileRenderer2.IntSize;
        index += MetafileRenderer2.IntSize;
        int floatSize = MetafileRenderer2.FloatSize;

        // After the pen flags one more Int32 is skipped before the width; each optional field
        // below is present only when its flag bit is set, and the fields are read in this fixed
        // order.
        PenFlags penflags = (PenFlags)BitConverter.ToInt32(data, index);
        index += MetafileRenderer2.IntSize;
        index += MetafileRenderer2.IntSize;

        float width = ReadValue(data, index, floatSize);
        index += floatSize;

        // The pen starts with Color.Empty; its real colour comes from the brush object read last.
        Pen pen = new Pen(Color.Empty, width);
        if ((penflags & PenFlags.Transform) != 0)
        {
            Matrix transform = ReadMatrix(data, ref index, MetafileRenderer2.FloatSize);
            pen.Transform = transform;
        }
        if ((penflags & PenFlags.StartCap) != 0)
        {
            int startCap = BitConverter.ToInt32(data, index);
            index += MetafileRenderer2.IntSize;
            LineCap lineCap = (LineCap)startCap;
            pen.StartCap = lineCap;
        }
        if ((penflags & PenFlags.EndCap) != 0)
        {
            int endCap = BitConverter.ToInt32(data, index);
            index += MetafileRenderer2.IntSize;
            LineCap lineCap = (LineCap)endCap;
            pen.EndCap = lineCap;
        }
        if ((penflags & PenFlags.LineJoin) != 0)
        {
            int lineJoinType = BitConverter.ToInt32(data, index);
            index += MetafileRenderer2.IntSize;
            LineJoin lineJoin = (LineJoin)lineJoinType;
            pen.LineJoin = lineJoin;
        }
        if ((penflags & PenFlags.MiterLimit) != 0)
        {
            float miterLimit = BitConverter.ToSingle(data, index);
            index += MetafileRenderer2.FloatSize;
            pen.MiterLimit = miterLimit;
        }
        if ((penflags & PenFlags.DashStyle) != 0)
        {
            int dashStyle = BitConverter.ToInt32(data, index);
            index += MetafileRenderer2.IntSize;

            DashStyle dash = (DashStyle)dashStyle;
            pen.DashStyle = dash;
        }
        if ((penflags & PenFlags.DashCap) != 0)
        {
            DashCap dash = (DashCap)BitConverter.ToInt32(data, index);
            index += MetafileRenderer2.IntSize;
            pen.DashCap = dash;
        }
        if ((penflags & PenFlags.DashOffset) != 0)
        {
            float dashOffset = BitConverter.ToSingle(data, index);
            index += MetafileRenderer2.FloatSize;
            pen.DashOffset = dashOffset;
        }
        if ((penflags & PenFlags.DashPattern) != 0)
        {
            float[] dashArray = ReadFloatArray(data, ref index, MetafileRenderer2.FloatSize);
            pen.DashPattern = dashArray;
        }
        if ((penflags & PenFlags.Alignment) != 0)
        {
            PenAlignment alignment = (PenAlignment)BitConverter.ToInt32(data, index);
            index += MetafileRenderer2.IntSize;
            pen.Alignment = alignment;
        }
        if ((penflags & PenFlags.CompoundArray) != 0)
        {
            float[] compoundArray = ReadFloatArray(data, ref index, MetafileRenderer2.FloatSize);
            pen.CompoundArray = compoundArray;
        }
        if ((penflags & PenFlags.CustomStartCap) != 0)
        {
            // A custom start cap is skipped using its own size field; only a custom end cap is
            // turned into a path.
            int penDataSize2 = BitConverter.ToInt32(data, index);
            index += MetafileRenderer2.IntSize;
            index += penDataSize2;
        }
        if ((penflags & PenFlags.CustomEndCap) != 0)
        {
            // For a custom end cap four Int32 fields are skipped and the cap type is read, then
            // index moves forward one Int32 at a time until the value there equals version;
            // ReadCapPath starts at that value and skips it.
            index += 4 * MetafileRenderer2.IntSize;
            LineCap endCap = (LineCap)BitConverter.ToInt32(data, index);
            int marker;
            do
            {
                index += MetafileRenderer2.IntSize;
                marker = BitConverter.ToInt32(data, index);
            }
            while (marker != version);

            GraphicsPath capPath = ReadCapPath(data, ref index, (int)penflags);
            // The cap path is copied into zqy, where DrawCurve later takes its points.
            zqy = new GraphicsPath(capPath.PathPoints, capPath.PathTypes);
            pen.Width = width;
            pen.EndCap = endCap;
        }

        // Pen data ends with an embedded brush object, read by the same reader as brush object
        // records.
        Brush brush = ReadBrushObject(data, ref index);
        pen.Brush = brush;
        return pen;
    }

    //EmfPlusCustomLineCap
    private GraphicsPath ReadCapPath(byte[] dataArray, ref int index, int format)
    {
        // Skips one Int32, reads the point count, skips another Int32, then reads the points and
        // one path type byte per point; the coordinate size comes from bit 0x4000 of format.
        GraphicsPath gp = null;

        index += MetafileRenderer2.IntSize;
        int pointCount = BitConverter.ToInt32(dataArray, index);
        index += MetafileRenderer2.IntSize;

        index += MetafileRenderer2.IntSize;
        PointF[] poinfs = ReadPoints(dataArray, ref index, pointCount, GetCoordinateSize(format));

        byte[] pathTypeBytes = new byte[pointCount];
        Array.Copy(dataArray, index, pathTypeBytes, 0, pointCount);
        gp = new GraphicsPath(poinfs, pathTypeBytes);

        index += pointCount;
        return gp;
    }

    //EmfPlusImage
    private Image ReadImage(byte[] data, ref int index)
    {
        if (data == null)
        {
            throw new ArgumentNullException(PdfNamedAction.b("", 14));
        }

        // The version field is skipped, then the image type decides the layout; Unknown returns
        // null, which ReadObject does not store.
        index += MetafileRenderer2.IntSize;
        int size = MetafileRenderer2.IntSize;
        Image gdiImage = null;
        int type = BitConverter.ToInt32(data, index);
        index += size;
        ObjectImageFormat objectImgFormat = (ObjectImageFormat)type;

        if (objectImgFormat == ObjectImageFormat.Unknown)
        {
            return gdiImage;
        }

        bool isRawBitmap = false;
        int imageDataSize = 0;
        if (objectImgFormat == ObjectImageFormat.Bitmap)
        {
            int width = BitConverter.ToInt32(data, index);
            index += size;
            int height = BitConverter.ToInt32(data, index);
            index += size;
            int stride = BitConverter.ToInt32(data, index);
            index += size;

            int rawFormatByte = BitConverter.ToInt32(data, index);
            PixelFormat rawFormat = (PixelFormat)rawFormatByte;
            index += size;

            // A bitmap with zero width, height or stride is taken as encoded image data filling
            // the rest of the payload and decoded by Image.FromStream below.
            isRawBitmap = width != 0 && height != 0 && stride != 0;
            // One more Int32 is skipped before the pixel data.
            index += MetafileRenderer2.IntSize;

            if (isRawBitmap)
            {
                // checked makes a stride times height product that overflows int throw
                // OverflowException, which PlayRecord absorbs; a stride of 800 and height of 600
                // give 480000 bytes.
                imageDataSize = checked(stride * height);
                byte[] imageData = new byte[imageDataSize];

                Array.Copy(data, index, imageData, 0, imageDataSize);
                Bitmap bmp = new Bitmap(width, height, rawFormat);
                BitmapData bmpData = bmp.LockBits(new Rectangle(0, 0, width, height),
                        ImageLockMode.ReadWrite, rawFormat);
                IntPtr ptr = bmpData.Scan0;
                long bitmapBufferSize = (long)bmpData.Stride * height;
                // copyLength is the smaller of the recorded data size and the locked buffer size,
                // so the copy never runs past the buffer at Scan0.
                int copyLength = (int)Math.Min((long)imageDataSize, bitmapBufferSize);
                try
                {
                    Marshal.Copy(imageData, 0, ptr, copyLength);
                }
                finally
                {
                    // UnlockBits runs even if the copy throws, so the bitmap is not left locked.
                    bmp.UnlockBits(bmpData);
                }
                gdiImage = bmp;
                imageData = null;
            }
            else
            {
                imageDataSize = data.Length - index;
            }
        }
        else if (objectImgFormat == ObjectImageFormat.Metafile)
        {
            // For metafile data one Int32 is skipped and the next gives the byte count of the data
            // that follows.
            index += MetafileRenderer2.IntSize;
            imageDataSize = BitConverter.ToInt32(data, index);
            index += MetafileRenderer2.IntSize;
        }

        if (!isRawBitmap)
        {
            // The stream wraps the payload array without copying it and is not disposed, because
            // an Image from Image.FromStream needs its stream for as long as the image lives.
            MemoryStream memStream = new MemoryStream(data, index, imageDataSize);
            gdiImage = Image.FromStream(memStream);
        }
        return gdiImage;
    }

    //EmfPlusPath
    private GraphicsPath ReadPath(byte[] data, ref int index)
    {
        if (data == null)
        {
            throw new ArgumentNullException(PdfNamedAction.b("", 4));
        }
        // Skips the version, then reads the point count and the path flags; those flags give both
        // the fill mode through bit 0x2000 and the coordinate size through bit 0x4000.
        index += MetafileRenderer2.IntSize;
        GraphicsPath gp = null;

        int ponitCount = BitConverter.ToInt32(data, index);
        index += MetafileRenderer2.IntSize;

        int flagValue = BitConverter.ToInt32(data, index);
        index += MetafileRenderer2.IntSize;
        FillMode style = GetFillMode(flagValue);

        if (ponitCount > 0)
        {
            int format = GetCoordinateSize(flagValue);
            PointF[] points = ReadPoints(data, ref index, ponitCount, format);

            // Point types follow the points as one byte per point.
            byte[] pathTypes = new byte[ponitCount];
            Array.Copy(data, index, pathTypes, 0, ponitCount);
            gp = new GraphicsPath(points, pathTypes);
            index += ponitCount;

            //Pad to 4 bytes boundary
            int pad = ponitCount % 4;
            // Five type bytes leave pad 1, so index moves 3 more bytes to the next multiple of
            // four; eight bytes need no padding.
            if (pad > 0)
            {
                index = index + (4 - pad);
            }
        }
        else
        {
            // A path with no points becomes an empty GraphicsPath that still receives the fill
            // mode.
            gp = new GraphicsPath();
        }
        gp.FillMode = style;
        return gp;
    }

    //EmfPlusRegion
    private Region ReadRegion(byte[] data, ref int index)
    {
        if (data == null)
        {
            throw new ArgumentNullException(PdfNamedAction.b("", 3));
        }
        Region gdiRegion = null;

        // Skips the version; the node count read next is halved to give the number of combine
        // steps, so a count of 4 gives two modes.
        index += MetafileRenderer2.IntSize;
        int size = MetafileRenderer2.IntSize;

        int regionNodeCount = BitConverter.ToInt32(data, index);
        index += size;
        regionNodeCount = regionNodeCount / 2;
        CombineMode[] combineModes = new CombineMode[regionNodeCount];

        for (int regionNodeIndex = 0; regionNodeIndex < regionNodeCount; regionNodeIndex++)
        {
            int type = BitConverter.ToInt32(data, index);
            index += size;
            // The combine modes are stored back to front, so the first one read is applied last.
            combineModes[(combineModes.Length - 1) - regionNodeIndex] = (CombineMode)type;
        }

        // The first node is the starting region and each later node is combined into it with the
        // next mode, stopping early when the payload runs out.
        gdiRegion = ReadRegionNode(data, ref index, size);
        for (int modeIndex = 0; modeIndex < combineModes.Length && index < data.Length; modeIndex++)
        {
            Region regionNode = ReadRegionNode(data, ref index, size);
            gdiRegion = CombineRegions(gdiRegion, regionNode, combineModes[modeIndex]);
        }
        return gdiRegion;
    }

    //EmfPlusFont
    private Font ReadFont(byte[] data, ref int index)
    {
        if (data == null)
        {
            throw new ArgumentNullException(PdfNamedAction.b("", 5));
        }

        // Skips the version; the em size is divided by the context's page scale at the time the
        // font object is read, so a size of 12 at page scale 2 becomes 6.
        index += MetafileRenderer2.IntSize;
        int dwSize = MetafileRenderer2.FloatSize;
        float emSize = ReadValue(data, index, dwSize);
        index += dwSize;
        emSize /= Context().GetPageScale();

        int unit = BitConverter.ToInt32(data, index);
        index += MetafileRenderer2.IntSize;
        GraphicsUnit graphicsUnit = (GraphicsUnit)unit;

        int style = BitConverter.ToInt32(data, index);
        index += MetafileRenderer2.IntSize;

        FontStyle fontStyle = (FontStyle)style;
        // An Int32 after the style is skipped, then the name length in characters; length << 1
        // gives the UTF-16 byte count, so 5 characters read 10 bytes.
        index += MetafileRenderer2.IntSize;
        int length = BitConverter.ToInt32(data, index);
        index += MetafileRenderer2.IntSize;
        int lengthCount = length << 1;
        char[] familyNameChars = Encoding.Unicode.GetChars(data, index, lengthCount);
        index += lengthCount;
        string familyName = new string(familyNameChars);
        return new Font(familyName, emSize, fontStyle, graphicsUnit);
    }

    //EmfPlusStringFormat
    private StringFormat ReadStringFormat(byte[] data, ref int index)
    {
        if (data == null)
        {
            throw new ArgumentNullException(PdfNamedAction.b("", 3));
        }

        // Skips the version; fields follow in a fixed order: format flags, one skipped Int32,
        // alignment, line alignment, digit substitution, language, first tab offset, hotkey
        // prefix, 12 skipped bytes, trimming, tab stop count, range count, then the tab stops and
        // the ranges.
        index += MetafileRenderer2.IntSize;
        int int32Size = MetafileRenderer2.IntSize;

        int staringFormatFlag = BitConverter.ToInt32(data, index);
        index += int32Size;

        StringFormatFlags stringFormatFlags = (StringFormatFlags)staringFormatFlag;

        StringFormat sf = new StringFormat(stringFormatFlags);
        index += int32Size;

        int stringFmtAlignment = BitConverter.ToInt32(data, index);
        index += int32Size;

        StringAlignment staringAlignment = (StringAlignment)stringFmtAlignment;
        sf.Alignment = staringAlignment;

        stringFmtAlignment = BitConverter.ToInt32(data, index);
        index += int32Size;

        StringAlignment staringLineAlignment = (StringAlignment)stringFmtAlignment;
        sf.LineAlignment = staringLineAlignment;

        int stringDigSubLangSubstDigSubstn = BitConverter.ToInt32(data, index);
        index += int32Size;

        StringDigitSubstitute langSubstDigSubstn = (StringDigitSubstitute)stringDigSubLangSubstDigSubstn;
        // Only the low 16 bits of the language field are passed to SetDigitSubstitution.
        int stringDigatorSubLanguageLang = BitConverter.ToInt32(data, index) & 0xffff;
        index += int32Size;

        sf.SetDigitSubstitution(stringDigatorSubLanguageLang, langSubstDigSubstn);

        float firstTabOffset = BitConverter.ToSingle(data, index);
        index += MetafileRenderer2.FloatSize;

        stringDigSubLangSubstDigSubstn = BitConverter.ToInt32(data, index);
        index += int32Size;

        HotkeyPrefix hotkeyPrefix = (HotkeyPrefix)stringDigSubLangSubstDigSubstn;
        sf.HotkeyPrefix = hotkeyPrefix;

        index += 12;

        stringDigSubLangSubstDigSubstn = BitConverter.ToInt32(data, index);
        index += int32Size;

        StringTrimming trimming = (StringTrimming)stringDigSubLangSubstDigSubstn;
        sf.Trimming = trimming;

        int numTabStops = BitConverter.ToInt32(data, index);
        index += int32Size;

        int numRanges = BitConverter.ToInt32(data, index);
        index += int32Size;

        // Tab stops are applied only when the count is positive, using the first tab offset read
        // earlier in the record.
        if (numTabStops > 0)
        {
            float[] tabStops = new float[numTabStops];
            for (int tabStopsIndex = 0; tabStopsIndex < numTabStops; tabStopsIndex++)
            {
                tabStops[tabStopsIndex] = BitConverter.ToSingle(data, index);
                index += MetafileRenderer2.FloatSize;
            }
            sf.SetTabStops(firstTabOffset, tabStops);
        }

        if (numRanges > 0)
        {
            CharacterRange[] ranges = new CharacterRange[numRanges];
            for (int i = 0; i < numRanges; i++)
            {
                int first = BitConverter.ToInt32(data, index);
                index += MetafileRenderer2.IntSize;

                int second = BitConverter.ToInt32(data, index);
                index += MetafileRenderer2.IntSize;

                // Each range is stored as a first and a second value, and the length is their
                // difference; 3 and 8 give a range starting at 3 of length 5.
                ranges[i] = new CharacterRange(first, second - first);
            }
            sf.SetMeasurableCharacterRanges(ranges);
        }
        return sf;
    }

    //EmfPlusBrush
    private Brush ReadBrushObject(byte[] data, ref int index)
    {
        // Skips the version and reads the brush type; any type not listed returns null, so
        // ReadObject leaves the slot unchanged.
        index += MetafileRenderer2.IntSize;
        BrushType type = (BrushType)BitConverter.ToInt32(data, index);
        index += MetafileRenderer2.IntSize;
        Brush brush = null;
        switch (type)
        {
            case BrushType.LienarGradientBrush:
                brush = ReadLinearGradientBrush(data, ref index);
                break;
            case BrushType.PathGradientBrush:
                brush = ReadPathGradientBrush(data, ref index);
                break;
            case BrushType.SolidBrush:
                {
                    Color color = ReadColor(data, ref index);
                    brush = new SolidBrush(color);
                    break;
                }
            case BrushType.HatchBrush:
                brush = ReadHatchBrush(data, ref index);
                break;
            case BrushType.TextureBrush:
                brush = ReadTextureBrush(data, ref index);
                break;
        }
        return brush;
    }

    //EmfPlusHatchBrushData
    private Brush ReadHatchBrush(byte[] data, ref int index)
    {
        if (data == null)
        {
            throw new ArgumentNullException(PdfNamedAction.b("", 15));
        }
        int i32Size = MetafileRenderer2.IntSize;
        // The hatch style is followed by the foreground and background colours in ReadColor's byte
        // order.
        int hatchStyleValue = BitConverter.ToInt32(data, index);
        index += i32Size;

        HatchStyle hatchStyle = (HatchStyle)hatchStyleValue;
        Color foreColor = ReadColor(data, ref index);
        Color backColor = ReadColor(data, ref index);
        HatchBrush hatchBrush = new HatchBrush(hatchStyle, foreColor, backColor);

        return hatchBrush;
    }

    //EmfPlusLinearGradientBrushData
    private Brush ReadLinearGradientBrush(byte[] data, ref int index)
    {
        if (data == null)
        {
            throw new ArgumentNullException(PdfNamedAction.b("", 4));
        }
        // Four colours are read so that index ends past all of them, but only the first two build
        // the brush, at angle 0 across the recorded rectangle.
        int colorCount = 4;
        GradientBrushFlags brushFlags = ReadGradientFlags(data, ref index);
        WrapMode wrapMode = ReadWrapMode(data, ref index);

        int dwSize = MetafileRenderer2.FloatSize;
        RectangleF rect = ReadRectangleF(data, ref index, dwSize);

        Color[] colors = new Color[colorCount];
        for (int colorIndex = 0; colorIndex < colorCount; colorIndex++)
        {
            colors[colorIndex] = ReadColor(data, ref index);
        }
        LinearGradientBrush linGrBrush = new LinearGradientBrush(rect, colors[0], colors[1], 0f);
        // An empty Blend is set first and replaced only when the flags say blend factors are
        // present.
        Blend blend = new Blend();
        linGrBrush.Blend = blend;
        linGrBrush.WrapMode = wrapMode;

        if ((brushFlags & GradientBrushFlags.Matrix) != 0)
        {
            Matrix transform = ReadMatrix(data, ref index, dwSize);
            linGrBrush.Transform = transform;
        }

        if ((brushFlags & GradientBrushFlags.Blend) != 0)
        {
            float[] positions, factors;
            // ReadBlend takes index by value and returns the offset after the blend data.
            index = ReadBlend(data, index, MetafileRenderer2.FloatSize, out positions, out factors);
            blend = new Blend();
            blend.Factors = factors;
            blend.Positions = positions;
            linGrBrush.Blend = blend;
        }

        // Colour blend data is read only when bytes remain after the earlier fields.
        if ((brushFlags & GradientBrushFlags.ColorBlend) != 0 && index < data.Length)
        {
            ColorBlend colBlend = ReadColorBlend(data, ref index, MetafileRenderer2.FloatSize);
            linGrBrush.InterpolationColors = colBlend;
        }

        // Bit 0x80 of the brush flags turns gamma correction on.
        linGrBrush.GammaCorrection = ((int)brushFlags & 0x80) > 0;
        return linGrBrush;
    }

    //EmfPlusTextureBrushData
    private Brush ReadTextureBrush(byte[] data, ref int index)
    {
        // Bit 0x02 of the info flags means a transform matrix follows the wrap mode; the image
        // object comes after it.
        int infoFlags = BitConverter.ToInt32(data, index);
        index += MetafileRenderer2.IntSize;

        bool customData = ((infoFlags & 0x02) != 0);
        WrapMode wrapMode = ReadWrapMode(data, ref index);

        Matrix transform = null;
        if (customData)
        {
            transform = ReadMatrix(data, ref index, MetafileRenderer2.FloatSize);
        }

        Image gdiImage = ReadImage(data, ref index);

        TextureBrush textureBrush = new TextureBrush(gdiImage, wrapMode);

        if (customData)
        {
            textureBrush.Transform = transform;
        }
        return textureBrush;
    }

    //EmfPlusPathGradientBrushData
    private Brush ReadPathGradientBrush(byte[] data, ref int index)
    {
        if (data == null)
        {
            throw new ArgumentNullException(PdfNamedAction.b("", 6));
        }

        // Field order: flags, wrap mode, centre colour, centre point, the surrounding colour count
        // and colours, one skipped Int32, the boundary path, then the optional matrix, blend,
        // colour blend and focus scales.
        GradientBrushFlags brushFlags = ReadGradientFlags(data, ref index);
        WrapMode wrapMode = ReadWrapMode(data, ref index);

        //Center color of path gradient
        Color centerColor = ReadColor(data, ref index);
        //Center point of the path gradient 
        PointF centerPoint = ReadPointF(data, ref index, MetafileRenderer2.FloatSize);

        int surroundingColorCount = BitConverter.ToInt32(data, index);
        index += MetafileRenderer2.IntSize;

        Color[] surroundingColors = new Color[surroundingColorCount];
        for (int colorIndex = 0; colorIndex < surroundingColorCount; colorIndex++)
        {
            surroundingColors[colorIndex] = ReadColor(data, ref index);
        }

        index += MetafileRenderer2.IntSize;
        GraphicsPath gp = ReadPath(data, ref index);
        // The brush is built from the path's points alone; the point types and fill mode read with
        // the path are not passed on.
        PathGradientBrush pathBrush = new PathGradientBrush(gp.PathPoints, wrapMode);
        pathBrush.CenterColor = centerColor;
        pathBrush.CenterPoint = centerPoint;

        pathBrush.SurroundColors = surroundingColors;

        Blend blend = new Blend();
        pathBrush.Blend = blend;

        if ((brushFlags & GradientBrushFlags.Matrix) != 0)
        {
            Matrix transform = ReadMatrix(data, ref index, MetafileRenderer2.FloatSize);
            pathBrush.Transform = transform;
        }

        if ((brushFlags & GradientBrushFlags.Blend) != 0)
        {
            float[] positions, factors;
            index = ReadBlend(data, index, MetafileRenderer2.FloatSize, out positions, out factors);
            blend = new Blend();
            blend.Factors = factors;
            blend.Positions = positions;
            pathBrush.Blend = blend;
        }

        if ((brushFlags & GradientBrushFlags.ColorBlend) != 0)
        {
            ColorBlend colBlend = ReadColorBlend(data, ref index, MetafileRenderer2.FloatSize);
            pathBrush.InterpolationColors = colBlend;
        }
        if ((brushFlags & GradientBrushFlags.FocusScales) != 0)
        {
            // For focus scales one Int32 is skipped, then the two scales are read as a point.
            index += MetafileRenderer2.IntSize;
            PointF point = ReadPointF(data, ref index, MetafileRenderer2.FloatSize);
            pathBrush.FocusScales = point;
        }
        return pathBrush;
    }

    private int GetCoordinateSize(int flags)
    {
        // Bit 0x4000 of flags selects short coordinates, otherwise floats; callers advance their
        // offsets by whichever size comes back.
        if ((flags & 0x4000) != 0)
        {
            return MetafileRenderer2.ShortSize;
        }
        return MetafileRenderer2.FloatSize;
    }

    private WrapMode ReadWrapMode(byte[] data, ref int index)
    {
        int value = BitConverter.ToInt32(data, index);
        index += MetafileRenderer2.IntSize;
        return (WrapMode)value;
    }

    private GradientBrushFlags ReadGradientFlags(byte[] data, ref int index)
    {
        int value = BitConverter.ToInt32(data, index);
        index += MetafileRenderer2.IntSize;
        return (GradientBrushFlags)value;
    }

    //EmfPlusBlendFactors
    private int ReadBlend(byte[] data, int index, int measurement, out float[] positions, out float[] factors)
    {
        // Reads a count, then that many positions and that many factors; Array.Sort orders the
        // positions and moves each factor with its position, so positions 1 and 0 with factors 0.2
        // and 0.8 become 0 and 1 with 0.8 and 0.2.
        int currIndex = index;
        int length = BitConverter.ToInt32(data, currIndex);
        currIndex += MetafileRenderer2.IntSize;

        positions = new float[length];
        factors = new float[length];
        for (int positionIndex = 0; positionIndex < length; positionIndex++)
        {
            positions[positionIndex] = ReadValue(data, currIndex, measurement);
            currIndex += measurement;
        }

        for (int factorIndex = 0; factorIndex < length; factorIndex++)
        {
            factors[factorIndex] = ReadValue(data, currIndex, measurement);
            currIndex += measurement;
        }
        Array.Sort(positions, factors);
        return currIndex;
    }

    //EmfPlusBlendColors
    private ColorBlend ReadColorBlend(byte[] data, ref int index, int measurement)
    {
        // Reads a count, then that many positions and that many colours, and sorts both by
        // position in the same way as ReadBlend.
        int length = BitConverter.ToInt32(data, index);
        index += MetafileRenderer2.IntSize;

        float[] positions = new float[length];
        for (int positionIndex = 0; positionIndex < length; positionIndex++)
        {
            float position = ReadValue(data, index, measurement);
            index += measurement;
            positions[positionIndex] = position;
        }

        Color[] colors = new Color[length];
        for (int colorIndex = 0; colorIndex < length; colorIndex++)
        {
            colors[colorIndex] = ReadColor(data, ref index);
        }

        ColorBlend colBlend = new ColorBlend(length);
        Array.Sort(positions, colors);
        colBlend.Positions = positions;
        colBlend.Colors = colors;
        return colBlend;
    }

    private PointF[] ReadPoints(byte[] dataArray, ref int index, int pointCount, int format)
    {
        // A zero count reads nothing and gives an empty array; a negative count throws when the
        // array is created.
        PointF[] points = new PointF[pointCount];
        for (int pointIndex = 0; pointIndex < pointCount; pointIndex++)
        {
            points[pointIndex] = ReadPointF(dataArray, ref index, format);
        }
        return points;
    }

    private PointF ReadPointF(byte[] dataArray, ref int index, int format)
    {
        // x then y, each of the given size, are decoded by ReadValue, and index moves past both.
        float x = ReadValue(dataArray, index, format);
        index += format;
        float y = ReadValue(dataArray, index, format);
        index += format;
        PointF point = new PointF(x, y);
        return point;
    }

    private RectangleF ReadRectangleF(byte[] data, ref int index, int format)
    {
        if (data == null)
        {
            throw new ArgumentNullException(PdfNamedAction.b("", 17));
        }

        // x, y, width and height are read in that order, each of the given size.
        float x = ReadValue(data, index, format);
        index += format;
        float y = ReadValue(data, index, format);
        index += format;
        float width = ReadValue(data, index, format);
        index += format;
        float height = ReadValue(data, index, format);
        index += format;
        return new RectangleF(x, y, width, height);
    }

    private int PeekInt32(byte[] data, ref int index)
    {
        // Despite the ref parameter index is not moved, so callers that read further advance it
        // themselves.
        int i = BitConverter.ToInt32(data, index);
        return i;
    }

    private Color ReadColor(byte[] data, ref int index)
    {
        if (data == null)
        {
            throw new ArgumentNullException(PdfNamedAction.b("", 5));
        }
        // Bytes are stored blue, green, red, alpha; 0x10, 0x20, 0x30, 0xFF give an opaque colour
        // with red 0x30, green 0x20 and blue 0x10.
        byte c1 = data[index];
        index += 1;
        byte c2 = data[index];
        index += 1;
        byte c3 = data[index];
        index += 1;
        byte c4 = data[index];
        index += 1;
        Color c = Color.FromArgb(c4, c3, c2, c1);
        return c;
    }

    private Matrix ReadMatrix(byte[] data, ref int index, int format)
    {
        if (data == null)
        {
            throw new ArgumentNullException(PdfNamedAction.b("", 13));
        }
        // Six values are read in the order the Matrix constructor takes them: m11, m12, m21, m22,
        // dx, dy.
        float[] m = new float[6];
        for (int matrixIndex = 0; matrixIndex < m.Length; matrixIndex++)
        {
            float matrixElement = ReadValue(data, index, format);
            index += format;
            m[matrixIndex] = matrixElement;
        }
        Matrix matrix = new Matrix(m[0], m[1], m[2], m[3], m[4], m[5]);
        return matrix;
    }

    private CombineMode GetCombineMode(int flags)
    {
        // Bits 8 to 15 of flags, shifted down; flags of 0x0100 give 1, which CombineMode names
        // Intersect.
        int combineMode = (flags >> 8) & 0xFF;
        return (CombineMode)combineMode;
    }

    private MatrixOrder GetMatrixOrder(int flags)
    {
        // Bit 0x2000 of flags selects Append, otherwise Prepend.
        if ((flags & 0x2000) != 0)
        {
            return MatrixOrder.Append;
        }
        return MatrixOrder.Prepend;
    }

    private float[] ReadFloatArray(byte[] data, ref int index, int format)
    {
        if (data == null)
        {
            throw new ArgumentNullException(PdfNamedAction.b("", 1));
        }
        // Reads a count, then that many values of the given size.
        int count = BitConverter.ToInt32(data, index);
        index += MetafileRenderer2.IntSize;
        float[] floats = new float[count];
        for (int i = 0; i < count; i++)
        {
            float value = ReadValue(data, index, format);
            index += format;
            floats[i] = value;
        }
        return floats;
    }

    private GraphicsPath ReadRegionPath(byte[] dataArray, ref int index, int format)
    {
        if (dataArray == null)
        {
            throw new ArgumentNullException(PdfNamedAction.b("", 1));
        }
        // Skips the Int32 ahead of the path and reads it with ReadPath, which takes its coordinate
        // size from the path's own flags.
        index += MetafileRenderer2.IntSize;
        GraphicsPath gp = ReadPath(dataArray, ref index);
        return gp;
    }

    //EmfPlusRegionNode
    private Region ReadRegionNode(byte[] data, ref int index, int format)
    {
        if (data == null)
        {
            throw new ArgumentNullException(PdfNamedAction.b("", 4));
        }
        Region region = null;
        // The init state picks the node kind: a rectangle, a path, an empty region or an infinite
        // one; any other value returns null, which makes CombineRegions throw.
        int regionInitState = BitConverter.ToInt32(data, index);
        index += MetafileRenderer2.IntSize;

        switch ((ObjectRegionInitState)regionInitState)
        {
            case ObjectRegionInitState.Rectangle:
                {
                    RectangleF rect = ReadRectangleF(data, ref index, format);
                    region = new Region(rect);
                    break;
                }
            case ObjectRegionInitState.GraphpicsPath:
                {
                    GraphicsPath path = ReadRegionPath(data, ref index, format);
                    if (path != null)
                    {
                        region = new Region(path);
                    }
                    break;
                }
            case ObjectRegionInitState.Empty:
                {
                    // Region(RectangleF.Empty) followed by MakeEmpty gives a region with no area.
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
    #endregion

    #region Utility
    private Region CombineRegions(Region top, Region bottom, CombineMode combineMode)
    {
        // Both regions must be present; the exception thrown otherwise reaches PlayRecord, and the
        // region object is not stored.
        if (top == null)
        {
            throw new ArgumentNullException(PdfNamedAction.b("", 12));
        }
        if (bottom == null)
        {
            throw new ArgumentNullException(PdfNamedAction.b("", 12));
        }
        switch (combineMode)
        {
            case CombineMode.Replace:
                // Replace returns a clone of bottom; every other mode changes top in place and
                // returns it.
                top = bottom.Clone();
                break;
            case CombineMode.Intersect:
                top.Intersect(bottom);
                break;
            case CombineMode.Union:
                top.Union(bottom);
                break;
            case CombineMode.Xor:
                top.Xor(bottom);
                break;
            case CombineMode.Exclude:
                top.Exclude(bottom);
                break;
            case CombineMode.Complement:
                top.Complement(bottom);
                break;
        }
        return top;
    }

    private int GetObjectId(int flags)
    {
        // The low byte of flags, so ids run from 0 to 255.
        return (flags & 0xff);
    }

    private bool IsColorInline(int dwFlags)
    {
        // Bit 0x8000 of flags means the brush field holds a colour instead of a brush id.
        bool extended = (dwFlags & 0x8000) > 0;
        return extended;
    }

    private FillMode GetFillMode(int flags)
    {
        FillMode gdiFillMode = FillMode.Alternate;
        // Bit 0x2000 selects Winding, otherwise Alternate; GetMatrixOrder reads the same bit as
        // Append.
        if ((flags & 0x2000) != 0)
        {
            gdiFillMode = FillMode.Winding;
        }
        return gdiFillMode;
    }

    private Brush ReadBrush(byte[] data, ref int index, int flags)
    {
        Brush brush;

        // An inline colour gives a new SolidBrush that the caller owns; an id gives the cached
        // brush, which stays owned by the cache.
        if (IsColorInline(flags))
        {
            Color color = ReadColor(data, ref index);
            brush = new SolidBrush(color);
        }
        else
        {
            int brushID = BitConverter.ToInt32(data, index);
            index += MetafileRenderer2.IntSize;

            brush = GetResources().GetBrush(brushID);
        }

        return brush;
    }

    private Brush ReadBrush(byte[] data, ref int index, int flags, out bool useDefaultBrushColor)
    {
        // Same as the other overload, but useDefaultBrushColor reports which case applied so the
        // caller knows whether it must dispose the brush.
        if (IsColorInline(flags))
        {
            useDefaultBrushColor = true;
            Color color = ReadColor(data, ref index);
            return new SolidBrush(color);
        }
        else
        {
            int brushID = BitConverter.ToInt32(data, index);
            index += MetafileRenderer2.IntSize;
            useDefaultBrushColor = false;
            return GetResources().GetBrush(brushID);
        }
    }

    private Rectangle ReadRectangle(byte[] data, ref int index)
    {
        // Four Int32 values for x, y, width and height.
        int measurement = MetafileRenderer2.IntSize;
        int x = BitConverter.ToInt32(data, index);
        index += measurement;
        int y = BitConverter.ToInt32(data, index);
        index += measurement;
        int width = BitConverter.ToInt32(data, index);
        index += measurement;
        int height = BitConverter.ToInt32(data, index);
        index += measurement;

        return new Rectangle(x, y, width, height);
    }
    #endregion

    #region Try Play Records
    private void PlayEmfRecord(EmfPlusRecordType recordType, int flags, int dataSize, IntPtr data, PlayRecordCallback callbackData)
    {
        // A GetDC record when Format() is not EmfPlusDual turns forwarding on; after that each EMF
        // record between EmfMin and EmfMax goes to the base __n6b51d431df5d7f141cbececc overload,
        // and the first record outside that range turns forwarding off again.
        if (recordType == EmfPlusRecordType.GetDC && Format() != MetafileType.EmfPlusDual)
        {
            zqx = true;
            return;
        }
        if (!zqx)
        {
            return;
        }

        bool isEmfRecord = recordType >= EmfPlusRecordType.EmfMin && recordType <= EmfPlusRecordType.EmfMax;
        if (isEmfRecord)
        {
            __n6b51d431df5d7f141cbececc(recordType, flags, dataSize, data, callbackData);
            return;
        }
        zqx = false;
    }

    private bool IsValidRectangle(RectangleF rect)
    {
        // Only NaN is rejected; infinite, zero or negative sizes pass.
        bool retval = !float.IsNaN(rect.X) && !float.IsNaN(rect.Y) && !float.IsNaN(rect.Width)
                      && !float.IsNaN(rect.Height);

        return retval;
    }
    #endregion

    private MemoryStream ToJpegStream(Image i)
    {
        // Images that are not bitmaps, and bitmaps whose RawFormat is PNG, return null so callers
        // draw the original image.
        if (i == null || !(i is Bitmap))
        {
            return null;
        }
        if (i.RawFormat.Equals(ImageFormat.Png))
        {
            return null;
        }

        MemoryStream ms = new MemoryStream();
        // A quality of 100 is the single encoder parameter.
        EncoderParameter qualityEncoderParamer = new EncoderParameter(System.Drawing.Imaging.Encoder.Quality, (byte)100);
        EncoderParameters encoderParamers = new EncoderParameters(1);
        encoderParamers.Param[0] = qualityEncoderParamer;

        ImageCodecInfo jpegEncoder = null;
        ImageCodecInfo[] encoders = ImageCodecInfo.GetImageEncoders();
        // The first installed encoder whose MimeType equals the fixed string is used; when none
        // matches, the stream is disposed and null is returned.
        foreach (ImageCodecInfo e in encoders)
        {
            if (e.MimeType == PdfNamedAction.b("", 17))
            {
                jpegEncoder = e;
                break;
            }
        }

        if (jpegEncoder == null)
        {
            ms.Dispose();
            ms = null;
            return ms;
        }

        // An encoding failure also returns null; the quality parameter is disposed on every path.
        try
        {
            try
            {
                i.Save(ms, jpegEncoder, encoderParamers);
            }
            catch
            {
                ms.Dispose();
                ms = null;
            }
        }
        finally
        {
            qualityEncoderParamer.Dispose();
            qualityEncoderParamer = null;
            jpegEncoder = null;
        }
        return ms;
    }

    private bool ContainsDevanagari(string s)
    {
        bool isWideCharFont = false;
        foreach (char c in s)
        {
            // 2304 to 2431 is U+0900 to U+097F, the Unicode Devanagari block; a single such
            // character is enough for true.
            if (c >= 2304 && c <= 2431)
            {
                isWideCharFont = true;
                break;
            }
        }
        return isWideCharFont;
    }
}

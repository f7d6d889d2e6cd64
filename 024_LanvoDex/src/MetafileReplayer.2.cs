/*
 * Replays the records of a metafile through a GDI+ enumeration callback and turns each one into
 * calls on the object returned by okh(). ReplayRecord copies each record's payload into a byte
 * array and dispatches on the record type to a handler, which parses the bytes with shared helpers
 * that advance an offset by reference. Object records build pens, brushes, paths, regions, images,
 * fonts and string formats and keep them in a lazily created ObjectStore under the index held in
 * the low byte of the record flags. Later drawing, clipping, Save/Restore and container records
 * look those objects up by the same index. After a GetDC record in a metafile that is not
 * EmfPlusDual, records numbered 1 to 122 are also forwarded to __n6b51d431df5d7f141cbececc until a
 * record outside that range arrives.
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
/// State kept in the fields below spans the whole enumeration: objects stored by one record are
/// read by later ones, and the fill, GDI-playback and cap-path fields carry decisions from one
/// record to the next.
/// </summary>
internal class MetafileReplayer : GdiDrawingHelper
{
    /// <summary>
    /// Both constructors start this at true. While it stays true, FillRects drops any record whose
    /// brush fails its colour test and clears this flag on that first drop. From then on every
    /// FillRects record is drawn.
    /// </summary>
    bool fillsEnabled;
    /// <summary>
    /// Set only by the type-and-size constructor. The renderer constructor leaves it at
    /// default(MetafileType), which is MetafileType.Invalid and so is not EmfPlusDual when
    /// PlayGdiRecord checks Type.
    /// </summary>
    MetafileType metafileType;
    /// <summary>
    /// Backing field for _objects. ReleaseResources sets it back to null, so the next access
    /// through _objects creates an empty store.
    /// </summary>
    ObjectStore objectStore;
    /// <summary>
    /// Holds a copy of the custom end-cap outline from the most recently read pen object. ReadPen
    /// sets it to null for every pen and fills it only when the pen has a custom end cap. DrawCurve
    /// hands its points to okh() whatever pen the curve uses, so the value reflects read order
    /// rather than the pen index.
    /// </summary>
    GraphicsPath pathCache;
    /// <summary>
    /// True between a GetDC record in a metafile that is not EmfPlusDual and the first later record
    /// whose type lies outside 1 to 122.
    /// </summary>
    bool playingGdiRecords;
    /// <summary>
    /// Built from the width passed to either constructor. It is internal so code outside this class
    /// can read it.
    /// </summary>
    internal PdfUnitConvertor widthConverter;
    internal PdfUnitConvertor heightConverter;

    public override MetafileType Type
    {
        get { return metafileType; }
    }

    /// <summary>
    /// Creates the ObjectStore on first use, so records that never store or look up objects
    /// allocate nothing. Every handler reaches the store through this property, never through the
    /// raw field.
    /// </summary>
    private ObjectStore _objects
    {
        get
        {
            if (objectStore == null)
                objectStore = new ObjectStore();
            return objectStore;
        }
    }

    /// <summary>
    /// The metafile type given here decides whether GetDC switches on GDI record forwarding,
    /// because Type returns it.
    /// </summary>
    public MetafileReplayer(MetafileType type, SizeF size) : base(size)
    {
        fillsEnabled = true;
        metafileType = type;
        widthConverter = new PdfUnitConvertor(size.Width);
        heightConverter = new PdfUnitConvertor(size.Height);
    }

    /// <summary>
    /// Hands the renderer to the base constructor instead of a size. metafileType is not set, so
    /// Type reports MetafileType.Invalid for this instance.
    /// </summary>
    public MetafileReplayer(GraphicsContext renderer, SizeF size) : base(renderer)
    {
        fillsEnabled = true;
        widthConverter = new PdfUnitConvertor(size.Width);
        heightConverter = new PdfUnitConvertor(size.Height);
    }

    /// <summary>
    /// Runs the base release first, then disposes the object store and the cached cap path. Each
    /// field is nulled after disposal, so a second call finds nothing to dispose for these two
    /// fields.
    /// </summary>
    public override void ReleaseResources()
    {
        base.ReleaseResources();
        if (objectStore != null)
        {
            objectStore.Dispose();
            objectStore = null;
        }
        if (pathCache != null)
        {
            pathCache.Dispose();
            pathCache = null;
        }
    }

    /// <summary>
    /// Binds ReplayRecord as the callback the base class uses to enumerate records.
    /// </summary>
    protected override Graphics.EnumerateMetafileProc CreateEnumerateProc()
    {
        return new Graphics.EnumerateMetafileProc(ReplayRecord);
    }

    /// <summary>
    /// Runs once per record. PlayGdiRecord sees the raw pointer before the type switch, so GDI
    /// forwarding starts or stops before the record is dispatched. An exception thrown by any
    /// handler, including the one thrown for an unhandled default record, is caught and turned into
    /// true. The method returns true on every path, so enumeration keeps going after a record fails
    /// to parse.
    /// </summary>
    private bool ReplayRecord(EmfPlusRecordType recordType, int flags, int dataSize, IntPtr data, PlayRecordCallback callbackData)
    {
        // The handlers index into this managed copy rather than the native pointer. When data is
        // IntPtr.Zero, no bytes are copied and handlers see dataSize zero bytes. For example, a
        // record with dataSize 8 and a null pointer parses as eight zeros.
        byte[] dataArray = new byte[dataSize];
        if (data != IntPtr.Zero)
            Marshal.Copy(data, dataArray, 0, dataSize);

        // Must run before the switch. On the GetDC record it only sets playingGdiRecords, and on
        // each following record it decides, from the type range, whether to keep forwarding or
        // stop.
        PlayGdiRecord(recordType, flags, dataSize, data, callbackData);

        try
        {
            switch (recordType)
            {
                case EmfPlusRecordType.EmfHeader:
                    ReadEmfHeader(dataArray);
                    break;
                // EmfEof and EndOfFile both call FinishPlayback. A metafile that contains both
                // records therefore calls okh().vgv() twice.
                case EmfPlusRecordType.EmfEof:
                    FinishPlayback();
                    break;
                case EmfPlusRecordType.Header:
                    ApplyPageSettings(dataArray, flags);
                    break;
                case EmfPlusRecordType.EndOfFile:
                    FinishPlayback();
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
                // The page transform is applied only while okh().vgh() reports false, and
                // okh().vft(true) is called before SetPageTransform runs. Records arriving when
                // vgh() is true are skipped.
                case EmfPlusRecordType.SetPageTransform:
                    if (!okh().vgh())
                    {
                        okh().vft(true);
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
                // Types with no case here are handed to __n6b51d431df5d7f141cbececc. A false
                // result throws, and the catch below turns that into returning true.
                default:
                    if (!__n6b51d431df5d7f141cbececc(recordType, flags, dataSize, data, callbackData))
                        throw new Exception();
                    break;
            }
        }
        catch
        {
            return true;
        }

        return true;
    }

    /// <summary>
    /// The GetDC record itself only arms forwarding and is not forwarded. In an EmfPlusDual
    /// metafile this method never sets the flag, so it returns at the flag check on every record.
    /// Example: in an Emf metafile, GetDC sets the flag; records of type 37 and then 39 are
    /// forwarded; the first record with a type above 122 clears the flag and is not forwarded.
    /// </summary>
    private void PlayGdiRecord(EmfPlusRecordType recordType, int flags, int dataSize, IntPtr data, PlayRecordCallback callbackData)
    {
        if (recordType == EmfPlusRecordType.GetDC && Type != MetafileType.EmfPlusDual)
        {
            playingGdiRecords = true;
            return;
        }

        if (!playingGdiRecords)
            return;

        // The record type is tested as a plain integer range: types 1 through 122 inclusive are
        // forwarded, and anything else ends forwarding.
        bool isGdiRecord = (int)recordType >= 1 && (int)recordType <= 122;
        if (isGdiRecord)
            __n6b51d431df5d7f141cbececc(recordType, flags, dataSize, data, callbackData);
        else
            playingGdiRecords = false;
    }

    /// <summary>
    /// Neither data nor flags is read; the settings come from oko() and okm(). A unit is passed on
    /// unless oko() is GraphicsUnit.Display, and a scale is passed on unless okm() is exactly 1f.
    /// </summary>
    private void ApplyPageSettings(byte[] data, int flags)
    {
        if (oko() != GraphicsUnit.Display)
            okh().vft(oko());

        if (okm() != 1f)
            okh().vfp(okm());
    }

    /// <summary>
    /// The payload starts with two integer rectangles. The first gives the bounds used for scaling,
    /// and the second is read and discarded. Ten int32 values follow and are read without being
    /// kept. The scale maps the bounds onto a page size: the bounds size when okh().vgh() is true,
    /// otherwise the size of okh().vfx(). FinishHeader runs at the end in every case that does not
    /// throw.
    /// </summary>
    private void ReadEmfHeader(byte[] data)
    {
        if (data == null)
            throw new ArgumentNullException();

        int intSize = ByteSizes.ojw;
        int offset = 0;
        Rectangle bounds = ReadRectangle(data, ref offset);
        ReadRectangle(data, ref offset);
        for (int i = 0; i < 10; i++)
        {
            BitConverter.ToInt32(data, offset);
            offset += intSize;
        }

        PointF origin = bounds.Location;
        // A bounds origin other than zero makes the rectangle one unit wider and taller and moves
        // it to (0,0). The original origin is kept in origin for the translation. Example: bounds
        // (10,20,99,49) become (0,0,100,50) with origin (10,20).
        if (origin != PointF.Empty)
        {
            bounds.Width += 1;
            bounds.Height += 1;
            bounds.Location = Point.Empty;
        }

        SizeF pageSize;
        if (okh().vgh())
            pageSize = bounds.Size;
        else
            pageSize = okh().vfx().Size;

        // Each scale is 1f when the page and bounds sizes match, otherwise page over bounds.
        // Continuing the example with a page of 200 by 100: scaleX is 200/100 = 2. For scaleY, the
        // test 100+20 == 50 fails, so scaleY is 100/50 = 2.
        float scaleX = pageSize.Width == bounds.Width ? 1f : pageSize.Width / bounds.Width;
        float scaleY = pageSize.Height + origin.Y == bounds.Height ? 1f : pageSize.Height / bounds.Height;
        PointF translation = PointF.Empty;

        if (origin != PointF.Empty)
        {
            if (origin.X < 0f)
                scaleX = pageSize.Width + origin.X == bounds.Width ? 1f : (pageSize.Width + origin.X) / bounds.Width;
            if (origin.Y < 0f)
                scaleY = pageSize.Height + origin.Y == bounds.Height ? 1f : (pageSize.Height + origin.Y) / bounds.Height;
            // The translation moves the origin back to zero and then adds 2 on each axis. Example:
            // origin (10,20) gives (-8,-18).
            translation = new PointF(-origin.X + 2f, -origin.Y + 2f);
        }

        // Translation and scale reach okh() only when neither origin coordinate is negative. For
        // the example, that call is vfp((-8,-18), (2,2)).
        if (origin.X >= 0f && origin.Y >= 0f)
            okh().vfp(translation, new SizeF(scaleX, scaleY));

        FinishHeader();
    }

    private void FinishHeader()
    {
        okh().vgu();
    }

    private void FinishPlayback()
    {
        okh().vgv();
    }

    /// <summary>
    /// Skipped entirely when okh().vgh() is true. The payload holds a destination rectangle and
    /// then a source rectangle, each made of four ojy-wide values. The whole flags value is cast to
    /// GraphicsUnit. The container returned by okh() is stored in the object store for
    /// EndContainer.
    /// </summary>
    private void BeginContainer(byte[] data, int flags)
    {
        if (okh().vgh())
            return;
        if (data == null)
            throw new ArgumentNullException();

        int offset = 0;
        int floatSize = ByteSizes.ojy;
        RectangleF destRect = ReadRectangleF(data, ref offset, floatSize);
        RectangleF srcRect = ReadRectangleF(data, ref offset, floatSize);
        GraphicsUnit unit = (GraphicsUnit)flags;
        GraphicsContainer container = okh().vfp(destRect, srcRect, unit);
        PeekInt32(data, ref offset);
        _objects.__nd4735e3a265e16eee03f5971(offset, (object)container);
    }

    /// <summary>
    /// Unlike BeginContainer, this handler is not gated by okh().vgh(). The first int32 of the
    /// payload is the key the container is stored under, and EndContainer uses the same key to look
    /// it up with tjo.
    /// </summary>
    private void BeginContainerNoParams(byte[] data)
    {
        if (data == null)
            throw new ArgumentNullException();

        GraphicsContainer container = okh().vgp();
        int offset = 0;
        int index = PeekInt32(data, ref offset);
        _objects.__nd4735e3a265e16eee03f5971(index, (object)container);
    }

    /// <summary>
    /// The colour is the first four payload bytes in blue, green, red, alpha order, as ReadColor
    /// decodes them.
    /// </summary>
    private void Clear(byte[] data)
    {
        if (data == null)
            throw new ArgumentNullException();

        int offset = 0;
        Color color = ReadColor(data, ref offset);
        okh().vfp(color);
    }

    /// <summary>
    /// The pen comes from the object store at the index in the low flag byte. A missing object or
    /// one that is not a Pen skips the record silently. The payload is start angle, then sweep
    /// angle (each ojy-wide), then the bounding rectangle, whose value width follows flag bit
    /// 0x4000. This handler calls okh().vft, while DrawPie, with the same layout, calls okh().vfp.
    /// </summary>
    private void DrawArc(byte[] data, int flags)
    {
        if (data == null)
            throw new ArgumentNullException();

        Pen pen = _objects.tjn(GetObjectIndex(flags)) as Pen;
        if (pen == null)
            return;

        int size = ByteSizes.ojy;
        int offset = 0;
        float startAngle = __n4a44dc15364204a80fe80e90(data, offset, size);
        offset += size;
        float sweepAngle = __n4a44dc15364204a80fe80e90(data, offset, size);
        offset += size;
        size = GetCoordinateSize(flags);
        RectangleF rect = ReadRectangleF(data, ref offset, size);
        okh().vft(pen, rect, startAngle, sweepAngle);
    }

    /// <summary>
    /// The payload is an int32 point count followed by that many points. ReadPoints throws through
    /// CheckCount when the count would run past the payload.
    /// </summary>
    private void DrawBeziers(byte[] data, int flags)
    {
        if (data == null)
            throw new ArgumentNullException();

        Pen pen = _objects.tjn(GetObjectIndex(flags)) as Pen;
        if (pen == null)
            return;

        int offset = 0;
        int size = ByteSizes.ojw;
        int count = BitConverter.ToInt32(data, offset);
        offset += size;
        size = GetCoordinateSize(flags);
        PointF[] points = ReadPoints(data, ref offset, count, size);
        okh().vfv(pen, points);
    }

    /// <summary>
    /// There is no null or pen check here: a missing pen is passed on as null, and a null payload
    /// throws inside the first read. The tension is read at ByteSizes.ojw width and the offset
    /// moves by the same amount. PdfFillMode.Winding is passed whatever the flags hold.
    /// </summary>
    private void DrawClosedCurve(byte[] data, int flags)
    {
        Pen pen = _objects.tjn(GetObjectIndex(flags)) as Pen;
        int offset = 0;
        float tension = __n4a44dc15364204a80fe80e90(data, offset, ByteSizes.ojw);
        offset += ByteSizes.ojw;
        int count = BitConverter.ToInt32(data, offset);
        offset += ByteSizes.ojw;
        PointF[] points = ReadPoints(data, ref offset, count, GetCoordinateSize(flags));
        okh().vfp(pen, points, tension, PdfFillMode.Winding);
    }

    /// <summary>
    /// The payload is tension, then segment offset, then one skipped 4-byte field, then the point
    /// count and the points. The segment offset is truncated to int before it is passed, so 1.9
    /// becomes 1. The end-cap points come from pathCache, which the last pen object read may have
    /// set.
    /// </summary>
    private void DrawCurve(byte[] data, int flags)
    {
        if (data == null)
            throw new ArgumentNullException();

        Pen pen = _objects.tjn(GetObjectIndex(flags)) as Pen;
        int offset = 0;
        float tension = __n4a44dc15364204a80fe80e90(data, offset, ByteSizes.ojw);
        offset += ByteSizes.ojw;
        float segmentOffset = __n4a44dc15364204a80fe80e90(data, offset, ByteSizes.ojw);
        offset += ByteSizes.ojw;
        offset += ByteSizes.ojw;
        int count = BitConverter.ToInt32(data, offset);
        offset += ByteSizes.ojw;
        PointF[] points = ReadPoints(data, ref offset, count, GetCoordinateSize(flags));

        PointF[] capPoints = null;
        if (pathCache != null)
            capPoints = pathCache.PathPoints;

        okh().vfp(pen, points, capPoints, (int)segmentOffset, 1, tension);
    }

    /// <summary>
    /// A missing or non-Pen object skips the record. The rectangle's value width comes from flag
    /// bit 0x4000.
    /// </summary>
    private void DrawEllipse(byte[] data, int flags)
    {
        if (data == null)
            throw new ArgumentNullException();

        Pen pen = _objects.tjn(GetObjectIndex(flags)) as Pen;
        if (pen == null)
            return;

        int offset = 0;
        int size = GetCoordinateSize(flags);
        RectangleF rect = ReadRectangleF(data, ref offset, size);
        okh().vfp(pen, rect);
    }

    /// <summary>
    /// The image comes from the store at the low flag byte. The payload is a skipped int32, a
    /// GraphicsUnit, a source rectangle that is always ojy-wide, and a destination rectangle whose
    /// width follows the flags. EncodeImage may re-encode the bitmap. When it returns null the
    /// stored image is drawn unchanged; otherwise the re-encoded copy is drawn and then released.
    /// </summary>
    private void DrawImage(byte[] data, int flags)
    {
        if (data == null)
            throw new ArgumentNullException();

        Image image = _objects.tjn(GetObjectIndex(flags)) as Image;
        if (image == null)
            return;

        int offset = 0;
        int size = ByteSizes.ojw;
        BitConverter.ToInt32(data, offset);
        offset += size;
        GraphicsUnit unit = (GraphicsUnit)BitConverter.ToInt32(data, offset);
        offset += size;
        size = ByteSizes.ojy;
        RectangleF srcRect = ReadRectangleF(data, ref offset, size);
        size = GetCoordinateSize(flags);
        RectangleF destRect = ReadRectangleF(data, ref offset, size);

        MemoryStream stream = EncodeImage(image);
        if (stream == null)
        {
            okh().vfp(image, destRect, srcRect, unit);
            return;
        }

        // The copy is disposed before its stream, because an Image created by Image.FromStream
        // needs that stream open while it is in use. The stored original is left untouched for
        // later records.
        Image encodedImage = Image.FromStream(stream);
        okh().vfp(encodedImage, destRect, srcRect, unit);
        encodedImage.Dispose();
        stream.Dispose();
    }

    /// <summary>
    /// A negative attributes index means no ImageAttributes; otherwise the object at that index is
    /// used if it is an ImageAttributes. After the unit and the ojy-wide source rectangle come a
    /// point count and the destination points, whose width follows flag bit 0x4000.
    /// </summary>
    private void DrawImagePoints(byte[] data, int flags)
    {
        if (data == null)
            throw new ArgumentNullException();

        Image image = _objects.tjn(GetObjectIndex(flags)) as Image;
        if (image == null)
            return;

        int offset = 0;
        int size = ByteSizes.ojw;
        int attributesIndex = BitConverter.ToInt32(data, offset);
        offset += size;

        ImageAttributes attributes = attributesIndex >= 0 ? _objects.tjn(attributesIndex) as ImageAttributes : null;
        GraphicsUnit unit = (GraphicsUnit)BitConverter.ToInt32(data, offset);
        offset += size;
        size = ByteSizes.ojy;
        RectangleF srcRect = ReadRectangleF(data, ref offset, size);
        int count = BitConverter.ToInt32(data, offset);
        offset += size;
        size = GetCoordinateSize(flags);
        PointF[] points = ReadPoints(data, ref offset, count, size);

        MemoryStream stream = EncodeImage(image);
        if (stream == null)
        {
            okh().vfp(image, points, srcRect, unit, attributes);
            return;
        }

        // As in DrawImage, the re-encoded copy is drawn and disposed before the stream it was
        // loaded from.
        Image encodedImage = Image.FromStream(stream);
        okh().vfp(encodedImage, points, srcRect, unit, attributes);
        encodedImage.Dispose();
        stream.Dispose();
    }

    /// <summary>
    /// The payload is an int32 count followed by the points. A missing or non-Pen object skips the
    /// record before anything is parsed.
    /// </summary>
    private void DrawLines(byte[] data, int flags)
    {
        if (data == null)
            throw new ArgumentNullException();

        Pen pen = _objects.tjn(GetObjectIndex(flags)) as Pen;
        if (pen == null)
            return;

        int offset = 0;
        int size = ByteSizes.ojw;
        int count = BitConverter.ToInt32(data, offset);
        offset += size;
        size = GetCoordinateSize(flags);
        PointF[] points = ReadPoints(data, ref offset, count, size);
        okh().vfp(pen, points);
    }

    /// <summary>
    /// Two objects are needed: the pen index is the first int32 of the payload, and the path index
    /// is the low flag byte. If either lookup does not give the expected type, nothing is drawn.
    /// </summary>
    private void DrawPath(byte[] data, int flags)
    {
        if (data == null)
            throw new ArgumentNullException();

        int penIndex = BitConverter.ToInt32(data, 0);
        Pen pen = _objects.tjn(penIndex) as Pen;
        GraphicsPath path = _objects.tjn(GetObjectIndex(flags)) as GraphicsPath;
        if (pen == null || path == null)
            return;

        okh().vfp(pen, path);
    }

    /// <summary>
    /// The layout matches DrawArc: start angle, then sweep angle, then the bounding rectangle.
    /// </summary>
    private void DrawPie(byte[] data, int flags)
    {
        if (data == null)
            throw new ArgumentNullException();

        Pen pen = _objects.tjn(GetObjectIndex(flags)) as Pen;
        if (pen == null)
            return;

        int offset = 0;
        int size = ByteSizes.ojy;
        float startAngle = __n4a44dc15364204a80fe80e90(data, offset, size);
        offset += size;
        float sweepAngle = __n4a44dc15364204a80fe80e90(data, offset, size);
        offset += size;
        size = GetCoordinateSize(flags);
        RectangleF rect = ReadRectangleF(data, ref offset, size);
        okh().vfp(pen, rect, startAngle, sweepAngle);
    }

    /// <summary>
    /// CheckCount sizes the array and rejects counts the payload cannot hold, allowing four
    /// coordinates per rectangle. Example: with 4-byte coordinates, count 3 needs 48 bytes after
    /// the 4-byte count field, or it throws.
    /// </summary>
    private void DrawRects(byte[] data, int flags)
    {
        if (data == null)
            throw new ArgumentNullException();

        Pen pen = _objects.tjn(GetObjectIndex(flags)) as Pen;
        if (pen == null)
            return;

        int offset = 0;
        int size = ByteSizes.ojw;
        int count = BitConverter.ToInt32(data, offset);
        offset += size;
        size = GetCoordinateSize(flags);
        RectangleF[] rects = new RectangleF[CheckCount(data, offset, count, 4 * size)];
        for (int i = 0; i < count; i++)
        {
            RectangleF rect = ReadRectangleF(data, ref offset, size);
            rects[i] = rect;
        }

        okh().vfp(pen, rects);
    }

    /// <summary>
    /// The payload is a brush (an inline colour or a store index, chosen by flag bit 0x8000), a
    /// string-format index, a character count, an ojy-wide layout rectangle, and then count UTF-16
    /// characters. The font comes from _objects.tjl at the low flag byte. Before drawing, the font
    /// may be swapped for a cached private font or for Arial, and the text may be drawn as a filled
    /// path. okh().vfv(false) is reset on every record, and vfv(true) is called only when a cached
    /// font is chosen.
    /// </summary>
    private void DrawString(byte[] data, int flags)
    {
        if (data == null)
            throw new ArgumentNullException();

        int offset = 0;
        int floatSize = ByteSizes.ojy;
        bool hasDevanagari = false;
        bool ownsBrush;
        Font font = _objects.tjl(GetObjectIndex(flags));
        Brush brush = ReadBrush(data, ref offset, flags, out ownsBrush);
        okh().vfv(false);

        int formatIndex = BitConverter.ToInt32(data, offset);
        offset += ByteSizes.ojw;
        StringFormat format = formatIndex >= 0 ? _objects.tjn(formatIndex) as StringFormat : null;

        // The count is in characters, so length*2 bytes are decoded. Example: length 5 reads 10
        // bytes starting right after the layout rectangle.
        int length = BitConverter.ToInt32(data, offset);
        offset += ByteSizes.ojw;
        RectangleF layoutRect = ReadRectangleF(data, ref offset, floatSize);
        char[] chars = System.Text.Encoding.Unicode.GetChars(data, offset, length * 2);
        string text = new string(chars);

        // The font-coverage checks run only when TextScriptChecker.__ne7f6c011776e8db7cd330b54
        // accepts the text. Within that branch, a font whose PdfTrueTypeFont fails GetLineInFont
        // is replaced: by Arial with a baseline shift when the format is right-to-left, otherwise
        // by the cached-font lookup that follows the name test. hasDevanagari is set only inside
        // this branch.
        if (TextScriptChecker.__ne7f6c011776e8db7cd330b54(text))
        {
            PdfFontBase pdfFont = new PdfTrueTypeFont(font);
            if (!pdfFont.GetLineInFont(text))
            {
                if (format != null && (format.FormatFlags & StringFormatFlags.DirectionRightToLeft) != 0)
                {
                    Font originalFont = font.Clone() as Font;
                    font = new Font("Arial", font.Size, font.Style);
                    AdjustBaseline(originalFont, font, ref layoutRect);
                    originalFont.Dispose();
                    originalFont = null;
                }
                else if (font.Name.ToLower().Equals(""))
                {
                    // The lookup key is the lowercased original font name plus the string
                    // okh().vft returns for the style. The key with the style is tried before the
                    // bare name. A hit builds the font from the first family of the cached font's
                    // private collection.
                    string fontName = font.OriginalFontName.ToLowerInvariant();
                    string styledName = string.Concat(fontName, okh().vft(font.Style));
                    if (okh().vgk().Count > 0 && okh().vgk().ContainsKey(styledName))
                    {
                        CachedFont cachedFont = okh().vgk()[styledName];
                        PrivateFontCollection collection = cachedFont.agck();
                        font = new Font(collection.Families[0], font.Size, font.Style);
                        okh().vfv(true);
                    }
                    else if (okh().vgk().Count > 0 && okh().vgk().ContainsKey(fontName))
                    {
                        CachedFont cachedFont = okh().vgk()[fontName];
                        PrivateFontCollection collection = cachedFont.agck();
                        font = new Font(collection.Families[0], font.Size, font.Style);
                        okh().vfv(true);
                    }
                    else
                    {
                        Font originalFont = font.Clone() as Font;
                        font = new Font("Arial", font.Size, font.Style);
                        AdjustBaseline(originalFont, font, ref layoutRect);
                        originalFont.Dispose();
                        originalFont = null;
                    }
                }
            }

            hasDevanagari = ContainsDevanagari(text);
        }

        // This name test applies to every string, including fonts already replaced above. It uses
        // the same two-key cache lookup, but the Arial fallback here also narrows bold text. The
        // original font clone is disposed in the finally block even if measuring throws.
        if (font.Name.ToLower().Equals(""))
        {
            string fontName = font.OriginalFontName.ToLowerInvariant();
            string styledName = string.Concat(fontName, okh().vft(font.Style));
            if (okh().vgk().Count > 0 && okh().vgk().ContainsKey(styledName))
            {
                CachedFont cachedFont = okh().vgk()[styledName];
                PrivateFontCollection collection = cachedFont.agck();
                font = new Font(collection.Families[0], font.Size, font.Style);
                okh().vfv(true);
            }
            else if (okh().vgk().Count > 0 && okh().vgk().ContainsKey(fontName))
            {
                CachedFont cachedFont = okh().vgk()[fontName];
                PrivateFontCollection collection = cachedFont.agck();
                font = new Font(collection.Families[0], font.Size, font.Style);
                okh().vfv(true);
            }
            else
            {
                Font originalFont = font.Clone() as Font;
                try
                {
                    font = new Font("Arial", font.Size, font.Style);
                    AdjustBaseline(originalFont, font, ref layoutRect);
                    SizeF originalSize = MeasureText(text, originalFont, null);
                    SizeF measureSize = MeasureText(text, font, null);

                    // Bold Arial text that measures more than 0.75 points wider than the original
                    // font is shrunk in 0.01-point steps until the difference falls below 0.75.
                    // Example: widths of 100 and 101.2 differ by 1.2, so the size drops repeatedly
                    // until the Arial width is below 100.75.
                    if ((font.Style & FontStyle.Bold) == FontStyle.Bold && measureSize.Width - originalSize.Width > 0.75)
                    {
                        float fontSize = font.Size;
                        while (measureSize.Width - originalSize.Width >= 0.75)
                        {
                            fontSize -= 0.01f;
                            font = new Font(font.Name, fontSize, font.Style);
                            measureSize = MeasureText(text, font, null);
                        }
                    }
                }
                finally
                {
                    if (originalFont != null)
                        originalFont.Dispose();
                }
            }
        }

        // Text flagged with codes 2304 to 2431 is turned into a GraphicsPath, using font.Size as
        // the em size, and filled with the brush instead of being drawn as a string. Otherwise a
        // layout rectangle free of NaN is needed. It is drawn with the stored format when one
        // exists and without it otherwise. A rectangle with a NaN value draws nothing.
        if (hasDevanagari)
        {
            GraphicsPath path = new GraphicsPath();
            path.AddString(text, font.FontFamily, (int)font.Style, font.Size, layoutRect, format);
            okh().vfp(brush, path);
            path.Dispose();
        }
        else if (format != null && font != null && IsValidRect(layoutRect))
        {
            okh().vfp(text, font, brush, layoutRect, format);
        }
        else if (font != null && IsValidRect(layoutRect))
        {
            // For a zero-size rectangle that passes the name test, extraHeight is computed once,
            // so drawSize.Height minus extraHeight always equals the starting font.Height. The
            // font then grows by 0.5 until the PdfTrueTypeFont height reaches that value. Example:
            // a starting Height of 16 keeps growing the font while the measured height is below
            // 16.
            if (layoutRect.Width == 0f && layoutRect.Height == 0f && font.Name.ToLower().Equals(""))
            {
                using (Bitmap bitmap = new Bitmap(1, 1))
                {
                    using (Graphics measureGraphics = Graphics.FromImage(bitmap))
                    {
                        SizeF drawSize = measureGraphics.MeasureString(text, font);
                        SizeF measureSize = new PdfTrueTypeFont(font).MeasureString(text);
                        float extraHeight = drawSize.Height - font.Height;

                        while (drawSize.Height - extraHeight > measureSize.Height)
                        {
                            float fontSize = font.Size + 0.5f;
                            font = new Font(font.Name, fontSize, font.Style);
                            measureSize = new PdfTrueTypeFont(font).MeasureString(text);
                        }
                    }
                }
            }

            okh().vfp(text, font, brush, layoutRect);
        }

        // Only a brush made from an inline colour belongs to this call and is disposed here.
        // Stored brushes stay in the object store for later records.
        if (ownsBrush)
        {
            brush.Dispose();
            brush = null;
        }
    }

    /// <summary>
    /// Returns SizeF.Empty for null or empty text. Otherwise it measures one character range
    /// spanning the whole string on a 96 DPI scratch bitmap, with the page unit set to points, so
    /// the result is in points. The width gains twice the left offset of the bounds, which adds the
    /// leading gap on both sides. A caller's format has its measurable ranges replaced; a format
    /// made here is disposed before returning.
    /// </summary>
    internal SizeF MeasureText(string text, Font font, StringFormat format)
    {
        if (text == null)
            return SizeF.Empty;
        if (text.Length == 0)
            return SizeF.Empty;

        bool changedFormat = false;
        CharacterRange[] characterRanges =
        {
            new CharacterRange(0, text.Length)
        };
        RectangleF boundingBox = default(RectangleF);

        if (format == null)
        {
            changedFormat = true;
            format = CreateMeasureFormat();
        }

        format.SetMeasurableCharacterRanges(characterRanges);
        using (Bitmap bitmap = new Bitmap(1, 1))
        {
            bitmap.SetResolution(96f, 96f);
            using (Graphics g = Graphics.FromImage(bitmap))
            {
                g.PageUnit = GraphicsUnit.Point;
                Region[] regions = g.MeasureCharacterRanges(text, font, new Rectangle(0, 0, int.MaxValue, int.MaxValue), format);
                boundingBox = regions[0].GetBounds(g);
                boundingBox.Width += 2f * boundingBox.X;
                if (regions != null)
                {
                    regions[0].Dispose();
                    regions = null;
                }
            }
        }

        if (changedFormat)
        {
            format.Dispose();
            format = null;
        }

        return boundingBox.Size;
    }

    /// <summary>
    /// Starts from a copy of GenericTypographic so that no default padding is added. Trailing
    /// spaces are counted, clipping is turned off, and trimming works by word.
    /// </summary>
    private StringFormat CreateMeasureFormat()
    {
        StringFormat tmpFormat = new StringFormat(StringFormat.GenericTypographic);
        tmpFormat.FormatFlags |= StringFormatFlags.MeasureTrailingSpaces;
        tmpFormat.FormatFlags |= StringFormatFlags.NoClip;
        tmpFormat.Trimming = StringTrimming.Word;
        return tmpFormat;
    }

    /// <summary>
    /// Moves layoutRect.Y by the difference between the two fonts' Height*(vho/vhx) values, so the
    /// replacement text keeps the original vertical placement. Example: 10*(0.8/1) = 8 for the
    /// current font and 10*(0.9/1) = 9 for the replacement lower Y by 1.
    /// </summary>
    private void AdjustBaseline(Font currFont, Font tmpFont, ref RectangleF layoutRect)
    {
        PdfFontBase currTmpFont = new PdfTrueTypeFont(currFont);
        PdfFontBase tmpCurrFont = new PdfTrueTypeFont(tmpFont);

        layoutRect.Y += currTmpFont.Height * (currTmpFont.Metrics.vho / currTmpFont.Metrics.vhx) - tmpCurrFont.Height * (tmpCurrFont.Metrics.vho / tmpCurrFont.Metrics.vhx);
        currTmpFont = null;
        tmpCurrFont = null;
    }

    /// <summary>
    /// The payload is a brush, two int32 values that are skipped, the glyph count, the glyph codes
    /// as UTF-16 (count*2 bytes), and then one ojy-wide position per glyph. Each glyph is drawn on
    /// its own with a zero-size rectangle raised by font.SizeInPoints. Example: position (50,100)
    /// with a 12-point font draws at (50,88).
    /// </summary>
    private void DrawDriverString(byte[] data, int flags)
    {
        Font font = _objects.tjl(GetObjectIndex(flags));
        int offset = 0;
        int floatSize = ByteSizes.ojy;
        bool ownsBrush;
        Brush brush = ReadBrush(data, ref offset, flags, out ownsBrush);

        BitConverter.ToInt32(data, offset);
        offset += ByteSizes.ojw;
        BitConverter.ToInt32(data, offset);
        offset += ByteSizes.ojw;
        int glyphCount = BitConverter.ToInt32(data, offset);
        offset += ByteSizes.ojw;
        char[] glyphs = System.Text.Encoding.Unicode.GetChars(data, offset, glyphCount * 2);
        offset += glyphCount * 2;

        foreach (char glyph in glyphs)
        {
            PointF position = ReadPoint(data, ref offset, floatSize);
            RectangleF layoutRect = new RectangleF(position.X, position.Y - font.SizeInPoints, 0f, 0f);
            okh().vfp(glyph.ToString(), font, brush, layoutRect);
        }

        if (ownsBrush)
        {
            brush.Dispose();
            brush = null;
        }
    }

    /// <summary>
    /// Skipped when okh().vgh() is true, matching BeginContainer. The container is fetched with tjo
    /// rather than tjn, by the int32 that starts the payload. If the object is not a
    /// GraphicsContainer, null is passed on.
    /// </summary>
    private void EndContainer(byte[] data)
    {
        if (okh().vgh())
            return;
        if (data == null)
            throw new ArgumentNullException();

        int index = BitConverter.ToInt32(data, 0);
        GraphicsContainer container = _objects.tjo(index) as GraphicsContainer;
        okh().vfp(container);
    }

    /// <summary>
    /// The fill mode comes from flag bit 0x2000: set means Winding, clear means Alternate. The
    /// tension is ojy-wide here and is followed by the point count and the points.
    /// </summary>
    private void FillClosedCurve(byte[] data, int flags)
    {
        FillMode fillMode = GetFillMode(flags);
        int offset = 0;
        Brush brush = ReadBrush(data, ref offset, flags);
        float tension = __n4a44dc15364204a80fe80e90(data, offset, ByteSizes.ojy);
        offset += ByteSizes.ojy;
        int count = BitConverter.ToInt32(data, offset);
        offset += ByteSizes.ojw;
        int size = GetCoordinateSize(flags);
        PointF[] points = ReadPoints(data, ref offset, count, size);
        okh().vfp(brush, points, fillMode, tension);
    }

    /// <summary>
    /// The brush comes first in the payload, then the rectangle, whose value width follows flag bit
    /// 0x4000.
    /// </summary>
    private void FillEllipse(byte[] data, int flags)
    {
        if (data == null)
            throw new ArgumentNullException();

        int offset = 0;
        Brush brush = ReadBrush(data, ref offset, flags);
        int size = GetCoordinateSize(flags);
        RectangleF rect = ReadRectangleF(data, ref offset, size);
        okh().vfp(brush, rect);
    }

    /// <summary>
    /// The brush is parsed before the path check, so a missing path stops the record only after the
    /// brush has been read or created.
    /// </summary>
    private void FillPath(byte[] data, int flags)
    {
        if (data == null)
            throw new ArgumentNullException();

        GraphicsPath path = _objects.tjn(GetObjectIndex(flags)) as GraphicsPath;
        int offset = 0;
        Brush brush = ReadBrush(data, ref offset, flags);
        if (path == null)
            return;

        okh().vfp(brush, path);
    }

    /// <summary>
    /// The layout matches FillPie's pen counterpart, with a brush in front: brush, start angle,
    /// sweep angle, rectangle. The rectangle is passed to okh() as four separate values.
    /// </summary>
    private void FillPie(byte[] data, int flags)
    {
        if (data == null)
            throw new ArgumentNullException();

        int offset = 0;
        Brush brush = ReadBrush(data, ref offset, flags);
        int size = ByteSizes.ojy;
        float startAngle = __n4a44dc15364204a80fe80e90(data, offset, size);
        offset += size;
        float sweepAngle = __n4a44dc15364204a80fe80e90(data, offset, size);
        offset += size;
        size = GetCoordinateSize(flags);
        RectangleF rect = ReadRectangleF(data, ref offset, size);
        okh().vfp(brush, rect.X, rect.Y, rect.Width, rect.Height, startAngle, sweepAngle);
    }

    /// <summary>
    /// Unlike FillClosedCurve, this handler does not read a fill mode from the flags.
    /// </summary>
    private void FillPolygon(byte[] data, int flags)
    {
        if (data == null)
            throw new ArgumentNullException();

        int offset = 0;
        Brush brush = ReadBrush(data, ref offset, flags);
        int size = ByteSizes.ojw;
        int count = BitConverter.ToInt32(data, offset);
        offset += size;
        size = GetCoordinateSize(flags);
        PointF[] points = ReadPoints(data, ref offset, count, size);
        okh().vfp(brush, points);
    }

    /// <summary>
    /// The rectangles are parsed as in DrawRects, with the brush first. While fillsEnabled is true,
    /// a record whose brush is not a SolidBrush, or whose red, green or blue channel is 255, is
    /// dropped and clears the flag; alpha is not tested. Example: a first pure-red fill is skipped,
    /// and every later FillRects record is drawn.
    /// </summary>
    private void FillRects(byte[] data, int flags)
    {
        if (data == null)
            throw new ArgumentNullException();

        int offset = 0;
        Brush brush = ReadBrush(data, ref offset, flags);
        int size = ByteSizes.ojw;
        int count = BitConverter.ToInt32(data, offset);
        offset += size;
        size = GetCoordinateSize(flags);
        RectangleF[] rects = new RectangleF[CheckCount(data, offset, count, 4 * size)];
        for (int i = 0; i < count; i++)
        {
            RectangleF rect = ReadRectangleF(data, ref offset, size);
            rects[i] = rect;
        }

        if (fillsEnabled)
        {
            SolidBrush solidBrush = brush as SolidBrush;
            if (solidBrush == null || solidBrush.Color.R == 255 || solidBrush.Color.G == 255 || solidBrush.Color.B == 255)
            {
                fillsEnabled = false;
                return;
            }
        }

        okh().vfp(brush, rects);
    }

    /// <summary>
    /// The brush is read from the payload, while the region comes from the store at the low flag
    /// byte. A missing or non-Region object skips the draw.
    /// </summary>
    private void FillRegion(byte[] data, int flags)
    {
        if (data == null)
            throw new ArgumentNullException();

        int offset = 0;
        Brush brush = ReadBrush(data, ref offset, flags);
        Region region = _objects.tjn(GetObjectIndex(flags)) as Region;
        if (region == null)
            return;

        okh().vfp(brush, region);
    }

    /// <summary>
    /// Six ojy-wide matrix elements follow; flag bit 0x2000 set means Append, clear means Prepend.
    /// </summary>
    private void MultiplyWorldTransform(byte[] data, int flags)
    {
        if (data == null)
            throw new ArgumentNullException();

        int offset = 0;
        int size = ByteSizes.ojy;
        Matrix matrix = ReadMatrix(data, ref offset, size);
        MatrixOrder order = GetMatrixOrder(flags);
        okh().vfp(matrix, order);
    }

    /// <summary>
    /// The object type is kept in place as flags &amp; 0xFF00, so the ObjectType values are
    /// compared in that shifted form. The store slot is the low byte, 0 to 255. Unknown types store
    /// nothing. A parser that throws leaves the slot unchanged, because the exception escapes
    /// before tjm runs.
    /// </summary>
    private void ReadObject(byte[] data, int flags)
    {
        if (data == null)
            throw new ArgumentNullException();

        ObjectType objectType = (ObjectType)(flags & 0xFF00);
        int index = GetObjectIndex(flags);
        int offset = 0;
        object graphicsObject = null;

        switch (objectType)
        {
            case ObjectType.Brush:
                graphicsObject = ReadBrushObject(data, ref offset);
                break;
            case ObjectType.Pen:
                graphicsObject = ReadPen(data, ref offset);
                break;
            case ObjectType.Path:
                graphicsObject = ReadPath(data, ref offset);
                break;
            case ObjectType.Region:
                graphicsObject = ReadRegion(data, ref offset);
                break;
            case ObjectType.Image:
                graphicsObject = ReadImage(data, ref offset);
                break;
            case ObjectType.Font:
                graphicsObject = ReadFont(data, ref offset);
                break;
            case ObjectType.StringFormat:
                graphicsObject = ReadStringFormat(data, ref offset);
                break;
            default:
                break;
        }

        if (graphicsObject != null)
            _objects.tjm(index, graphicsObject);
    }

    /// <summary>
    /// Two ojy-wide offsets, dx then dy, shift the current clip.
    /// </summary>
    private void OffsetClip(byte[] data)
    {
        if (data == null)
            throw new ArgumentNullException();

        int offset = 0;
        int size = ByteSizes.ojy;
        float dx = __n4a44dc15364204a80fe80e90(data, offset, size);
        offset += size;
        float dy = __n4a44dc15364204a80fe80e90(data, offset, size);
        offset += size;
        okh().vfp(dx, dy);
    }

    private void ResetClip(byte[] data)
    {
        if (data == null)
            throw new ArgumentNullException();

        okh().vgq();
    }

    private void ResetWorldTransform(byte[] data)
    {
        if (data == null)
            throw new ArgumentNullException();

        okh().vgr();
    }

    /// <summary>
    /// Fetches the state stored by Save under the same int32 key. An object that is not a
    /// GraphicsState is passed on as null.
    /// </summary>
    private void Restore(byte[] data)
    {
        if (data == null)
            throw new ArgumentNullException();

        int index = BitConverter.ToInt32(data, 0);
        GraphicsState state = _objects.tjo(index) as GraphicsState;
        okh().vfp(state);
    }

    /// <summary>
    /// Only the angle is read from the payload; the order comes from flag bit 0x2000.
    /// </summary>
    private void RotateWorldTransform(byte[] data, int flags)
    {
        if (data == null)
            throw new ArgumentNullException();

        int offset = 0;
        int size = ByteSizes.ojy;
        float angle = __n4a44dc15364204a80fe80e90(data, offset, size);
        MatrixOrder order = GetMatrixOrder(flags);
        okh().vfp(angle, order);
    }

    /// <summary>
    /// Stores whatever okh().vgs() returns under the int32 key at the start of the payload, so a
    /// later Restore with the same key can hand it back.
    /// </summary>
    private void Save(byte[] data)
    {
        if (data == null)
            throw new ArgumentNullException();

        int index = BitConverter.ToInt32(data, 0);
        _objects.__nd4735e3a265e16eee03f5971(index, (object)okh().vgs());
    }

    /// <summary>
    /// Reads the x then y scale factors, both ojy-wide, and sends them to okh().vft with the order
    /// from flag bit 0x2000.
    /// </summary>
    private void ScaleWorldTransform(byte[] data, int flags)
    {
        if (data == null)
            throw new ArgumentNullException();

        int offset = 0;
        int size = ByteSizes.ojy;
        float scaleX = __n4a44dc15364204a80fe80e90(data, offset, size);
        offset += size;
        float scaleY = __n4a44dc15364204a80fe80e90(data, offset, size);
        offset += size;
        MatrixOrder order = GetMatrixOrder(flags);
        okh().vft(scaleX, scaleY, order);
    }

    private void SetAntiAliasMode(byte[] data, int flags)
    {
        if (data == null)
            throw new ArgumentNullException();
    }

    /// <summary>
    /// The combine mode is bits 8 to 15 of the flags, and the path comes from the store at the low
    /// byte.
    /// </summary>
    private void SetClipPath(byte[] data, int flags)
    {
        if (data == null)
            throw new ArgumentNullException();

        CombineMode mode = GetCombineMode(flags);
        using (GraphicsPath path = _objects.tjn(GetObjectIndex(flags)) as GraphicsPath)
        {
            if (path != null)
                okh().vfp(path, mode);
        }
    }

    /// <summary>
    /// The rectangle is always ojy-wide here, whatever flag bit 0x4000 holds.
    /// </summary>
    private void SetClipRect(byte[] data, int flags)
    {
        if (data == null)
            throw new ArgumentNullException();

        int offset = 0;
        int size = ByteSizes.ojy;
        RectangleF rect = ReadRectangleF(data, ref offset, size);
        CombineMode mode = GetCombineMode(flags);
        okh().vfp(rect, mode);
    }

    /// <summary>
    /// A missing or non-Region object is ignored. So is a region that is empty when tested against
    /// the Graphics returned by _objects.tjl().
    /// </summary>
    private void SetClipRegion(byte[] data, int flags)
    {
        if (data == null)
            throw new ArgumentNullException();

        CombineMode mode = GetCombineMode(flags);
        Region region = _objects.tjn(GetObjectIndex(flags)) as Region;
        if (region == null)
            return;
        if (region.IsEmpty(_objects.tjl()))
            return;

        okh().vfp(region, mode);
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
    /// The whole flags value is the unit, and the scale is the first float of the payload.
    /// GraphicsUnit.World leaves everything unchanged. Point is kept as Point, and every other unit
    /// becomes Pixel. The scale is multiplied by okh().vgb() before it is applied. Example:
    /// Millimeter with scale 2 sets Pixel and 2*vgb().
    /// </summary>
    private void SetPageTransform(byte[] data, int flags)
    {
        if (data == null)
            throw new ArgumentNullException();

        GraphicsUnit unit = (GraphicsUnit)flags;
        float scale = BitConverter.ToSingle(data, 0);
        if (unit == GraphicsUnit.World)
            return;

        okh().vft(unit == GraphicsUnit.Point ? GraphicsUnit.Point : GraphicsUnit.Pixel);
        okh().vfp(okh().vgb() * scale);
    }

    private void SetPixelOffsetMode(byte[] data, int flags)
    {
    }

    /// <summary>
    /// Two int32 coordinates, x then y, form the origin point.
    /// </summary>
    private void SetRenderingOrigin(byte[] data)
    {
        if (data == null)
            throw new ArgumentNullException();

        int offset = 0;
        int size = ByteSizes.ojw;
        int x = BitConverter.ToInt32(data, offset);
        offset += size;
        int y = BitConverter.ToInt32(data, offset);
        okh().vfp(new Point(x, y));
    }

    private void SetTextContrast(int flags)
    {
    }

    /// <summary>
    /// The whole flags value is cast to TextRenderingHint and set on the Graphics returned by
    /// okh().vfy().
    /// </summary>
    private void SetTextRenderingHint(int flags)
    {
        TextRenderingHint hint = (TextRenderingHint)flags;
        okh().vfy().TextRenderingHint = hint;
    }

    /// <summary>
    /// There is no null check here; a null payload throws inside ReadMatrix, and ReplayRecord
    /// catches that.
    /// </summary>
    private void SetWorldTransform(byte[] data)
    {
        int offset = 0;
        int size = ByteSizes.ojy;
        Matrix matrix = ReadMatrix(data, ref offset, size);
        okh().vft(matrix);
    }

    private void TranslateWorldTransform(byte[] data, int flags)
    {
        if (data == null)
            throw new ArgumentNullException();

        int offset = 0;
        int size = ByteSizes.ojy;
        float dx = __n4a44dc15364204a80fe80e90(data, offset, size);
        offset += size;
        float dy = __n4a44dc15364204a80fe80e90(data, offset, size);
        offset += size;
        MatrixOrder order = GetMatrixOrder(flags);
        okh().vfp(dx, dy, order);
    }

    /// <summary>
    /// The layout is a version int32, a skipped int32, the pen flags, another skipped int32, and
    /// the width. Optional fields follow in a fixed order, each present only when its flag bit is
    /// set, so reading them out of order would misalign every later field. The pen's brush comes
    /// last. The pen is created with Color.Empty and gets its real paint only when the brush is
    /// assigned at the end.
    /// </summary>
    private Pen ReadPen(byte[] data, ref int offset)
    {
        if (data == null)
            throw new ArgumentNullException();

        // Cleared for every pen, so pathCache is non-null only when the most recent pen object
        // carried a custom end cap.
        pathCache = null;
        int version = BitConverter.ToInt32(data, offset);
        offset += ByteSizes.ojw;
        offset += ByteSizes.ojw;
        int floatSize = ByteSizes.ojy;
        PenFlags penFlags = (PenFlags)BitConverter.ToInt32(data, offset);
        offset += ByteSizes.ojw;
        offset += ByteSizes.ojw;
        float width = __n4a44dc15364204a80fe80e90(data, offset, floatSize);
        offset += floatSize;
        Pen pen = new Pen(Color.Empty, width);

        if ((penFlags & PenFlags.Transform) != 0)
        {
            Matrix transform = ReadMatrix(data, ref offset, ByteSizes.ojy);
            pen.Transform = transform;
        }
        if ((penFlags & PenFlags.StartCap) != 0)
        {
            int value = BitConverter.ToInt32(data, offset);
            offset += ByteSizes.ojw;
            pen.StartCap = (LineCap)value;
        }
        if ((penFlags & PenFlags.EndCap) != 0)
        {
            int value = BitConverter.ToInt32(data, offset);
            offset += ByteSizes.ojw;
            pen.EndCap = (LineCap)value;
        }
        if ((penFlags & PenFlags.LineJoin) != 0)
        {
            int value = BitConverter.ToInt32(data, offset);
            offset += ByteSizes.ojw;
            pen.LineJoin = (LineJoin)value;
        }
        if ((penFlags & PenFlags.MiterLimit) != 0)
        {
            float miterLimit = BitConverter.ToSingle(data, offset);
            offset += ByteSizes.ojy;
            pen.MiterLimit = miterLimit;
        }
        if ((penFlags & PenFlags.DashStyle) != 0)
        {
            int value = BitConverter.ToInt32(data, offset);
            offset += ByteSizes.ojw;
            pen.DashStyle = (DashStyle)value;
        }
        if ((penFlags & PenFlags.DashCap) != 0)
        {
            DashCap dashCap = (DashCap)BitConverter.ToInt32(data, offset);
            offset += ByteSizes.ojw;
            pen.DashCap = dashCap;
        }
        if ((penFlags & PenFlags.DashOffset) != 0)
        {
            float dashOffset = BitConverter.ToSingle(data, offset);
            offset += ByteSizes.ojy;
            pen.DashOffset = dashOffset;
        }
        if ((penFlags & PenFlags.DashPattern) != 0)
        {
            float[] dashPattern = ReadFloatArray(data, ref offset, ByteSizes.ojy);
            pen.DashPattern = dashPattern;
        }
        if ((penFlags & PenFlags.Alignment) != 0)
        {
            PenAlignment alignment = (PenAlignment)BitConverter.ToInt32(data, offset);
            offset += ByteSizes.ojw;
            pen.Alignment = alignment;
        }
        if ((penFlags & PenFlags.CompoundArray) != 0)
        {
            float[] compoundArray = ReadFloatArray(data, ref offset, ByteSizes.ojy);
            pen.CompoundArray = compoundArray;
        }
        // A custom start cap is not built: its length-prefixed block is skipped by the size stored
        // in front of it.
        if ((penFlags & PenFlags.CustomStartCap) != 0)
        {
            int capSize = BitConverter.ToInt32(data, offset);
            offset += ByteSizes.ojw;
            offset += capSize;
        }
        // Four int32 fields are skipped before the end-cap style is read. The offset then moves
        // forward one int32 at a time until it meets the pen's version value, and the cap path
        // starts there. If that value never appears, BitConverter throws at the end of the
        // payload.
        if ((penFlags & PenFlags.CustomEndCap) != 0)
        {
            offset += ByteSizes.ojw;
            offset += ByteSizes.ojw;
            offset += ByteSizes.ojw;
            offset += ByteSizes.ojw;
            LineCap endCap = (LineCap)BitConverter.ToInt32(data, offset);
            int value;
            do
            {
                offset += ByteSizes.ojw;
                value = BitConverter.ToInt32(data, offset);
            }
            while (value != version);

            // The pen flags are passed on, so flag bit 0x4000 of the pen, not of the record, picks
            // the point width. Only the points and types are copied into pathCache; the pen keeps
            // its width and the end-cap style read above.
            GraphicsPath capPath = ReadCustomCapPath(data, ref offset, (int)penFlags);
            pathCache = new GraphicsPath(capPath.PathPoints, capPath.PathTypes);
            pen.Width = width;
            pen.EndCap = endCap;
        }

        Brush brush = ReadBrushObject(data, ref offset);
        pen.Brush = brush;
        return pen;
    }

    /// <summary>
    /// The layout is a skipped int32, a point count, another skipped int32, the points, and then
    /// one type byte per point. Unlike ReadPath, no padding is skipped after the type bytes.
    /// </summary>
    private GraphicsPath ReadCustomCapPath(byte[] data, ref int offset, int flags)
    {
        offset += ByteSizes.ojw;
        int count = BitConverter.ToInt32(data, offset);
        offset += ByteSizes.ojw;
        offset += ByteSizes.ojw;
        PointF[] points = ReadPoints(data, ref offset, count, GetCoordinateSize(flags));
        byte[] types = new byte[count];
        Array.Copy(data, offset, types, 0, count);
        GraphicsPath path = new GraphicsPath(points, types);
        offset += count;
        return path;
    }

    /// <summary>
    /// After a skipped version int32, a format value of 0 returns null. A bitmap whose width,
    /// height and stride are all nonzero is read as raw pixels; any other bitmap uses the rest of
    /// the payload as encoded image bytes. A metafile skips one int32 and reads an explicit byte
    /// length. A format matching neither leaves length at 0, so FromStream receives an empty stream
    /// and throws.
    /// </summary>
    private Image ReadImage(byte[] data, ref int offset)
    {
        if (data == null)
            throw new ArgumentNullException();

        offset += ByteSizes.ojw;
        int intSize = ByteSizes.ojw;
        Image image = null;
        ObjectImageFormat format = (ObjectImageFormat)BitConverter.ToInt32(data, offset);
        offset += intSize;

        if ((int)format == 0)
            return image;

        bool isRawBitmap = false;
        int length = 0;

        if (format == ObjectImageFormat.Bitmap)
        {
            int width = BitConverter.ToInt32(data, offset);
            offset += intSize;
            int height = BitConverter.ToInt32(data, offset);
            offset += intSize;
            int stride = BitConverter.ToInt32(data, offset);
            offset += intSize;
            PixelFormat pixelFormat = (PixelFormat)BitConverter.ToInt32(data, offset);
            offset += intSize;

            isRawBitmap = width != 0 && height != 0 && stride != 0;
            offset += ByteSizes.ojw;

            if (isRawBitmap)
            {
                // The raw pixels are checked before copying: no negative sizes, stride*height
                // within the remaining bytes, and one row's bits within stride*8. Example: width
                // 10 at 32 bits needs 320 bits, which fits a stride of 40. With height 5, that
                // needs 200 bytes.
                if (width < 0 || height < 0 || stride < 0 || offset > data.Length
                    || (long)stride * height > data.Length - offset
                    || (long)width * Image.GetPixelFormatSize(pixelFormat) > (long)stride * 8)
                    throw new ArgumentOutOfRangeException("stride");

                length = stride * height;
                byte[] pixels = new byte[length];
                Array.Copy(data, offset, pixels, 0, length);
                Bitmap bitmap = new Bitmap(width, height, pixelFormat);
                BitmapData bitmapData = bitmap.LockBits(new Rectangle(0, 0, width, height), ImageLockMode.ReadWrite, pixelFormat);
                try
                {
                    // The locked bitmap must hold at least length bytes, or Marshal.Copy would
                    // write past its buffer. UnlockBits runs even when this check throws.
                    if ((long)length > (long)Math.Abs(bitmapData.Stride) * height)
                        throw new ArgumentOutOfRangeException("stride");
                    Marshal.Copy(pixels, 0, bitmapData.Scan0, length);
                }
                finally
                {
                    bitmap.UnlockBits(bitmapData);
                }
                image = bitmap;
                pixels = null;
            }
            else
            {
                length = data.Length - offset;
            }
        }
        else if (format == ObjectImageFormat.Metafile)
        {
            offset += ByteSizes.ojw;
            length = BitConverter.ToInt32(data, offset);
            offset += ByteSizes.ojw;
        }

        if (isRawBitmap)
            return image;

        // The stream is left open and not disposed, because the Image returned by FromStream keeps
        // reading from it.
        MemoryStream stream = new MemoryStream(data, offset, length);
        image = Image.FromStream(stream);
        return image;
    }

    /// <summary>
    /// After a skipped version int32 come the point count and the path flags. Flag bit 0x2000 picks
    /// Winding and bit 0x4000 picks the point width. The points are followed by one type byte each.
    /// The type block is padded up to a multiple of 4 bytes. Example: 5 points take 5 type bytes
    /// plus 3 padding bytes. A count of 0 gives an empty path, with only the fill mode set.
    /// </summary>
    private GraphicsPath ReadPath(byte[] data, ref int offset)
    {
        if (data == null)
            throw new ArgumentNullException();

        offset += ByteSizes.ojw;
        GraphicsPath path;
        int count = BitConverter.ToInt32(data, offset);
        offset += ByteSizes.ojw;
        int pathFlags = BitConverter.ToInt32(data, offset);
        offset += ByteSizes.ojw;
        FillMode fillMode = GetFillMode(pathFlags);

        if (count > 0)
        {
            int size = GetCoordinateSize(pathFlags);
            PointF[] points = ReadPoints(data, ref offset, count, size);
            byte[] types = new byte[count];
            Array.Copy(data, offset, types, 0, count);
            path = new GraphicsPath(points, types);
            offset += count;

            int padding = count % 4;
            if (padding > 0)
                offset += 4 - padding;
        }
        else
        {
            path = new GraphicsPath();
        }

        path.FillMode = fillMode;
        return path;
    }

    /// <summary>
    /// The node count is halved to get the number of combine modes, and the modes are stored in
    /// reverse read order. The first node starts the region. Each following node is combined using
    /// modes[0], modes[1] and so on, stopping early when the payload runs out. Example: a count of
    /// 4 reads two modes, A then B, and stores them as [B, A].
    /// </summary>
    private Region ReadRegion(byte[] data, ref int offset)
    {
        if (data == null)
            throw new ArgumentNullException();

        Region region = null;
        offset += ByteSizes.ojw;
        int intSize = ByteSizes.ojw;
        int count = BitConverter.ToInt32(data, offset);
        offset += intSize;
        count /= 2;

        CombineMode[] modes = new CombineMode[CheckCount(data, offset, count, intSize)];
        for (int i = 0; i < count; i++)
        {
            int value = BitConverter.ToInt32(data, offset);
            offset += intSize;
            modes[modes.Length - 1 - i] = (CombineMode)value;
        }

        region = ReadRegionNode(data, ref offset, intSize);
        if (offset >= data.Length || modes.Length <= 0)
            return region;

        for (int i = 0; i < modes.Length; i++)
        {
            if (offset >= data.Length)
                break;

            Region node = ReadRegionNode(data, ref offset, intSize);
            region = CombineRegions(region, node, modes[i]);
        }

        return region;
    }

    /// <summary>
    /// The em size is divided by okh().vgb() before the font is built. Example: 24 with vgb() equal
    /// to 2 gives 12. The unit and style follow, then a skipped int32 and the name length in
    /// characters. The family name takes length*2 bytes of UTF-16.
    /// </summary>
    private Font ReadFont(byte[] data, ref int offset)
    {
        if (data == null)
            throw new ArgumentNullException();

        offset += ByteSizes.ojw;
        int floatSize = ByteSizes.ojy;
        float emSize = __n4a44dc15364204a80fe80e90(data, offset, floatSize);
        offset += floatSize;
        emSize /= okh().vgb();
        GraphicsUnit unit = (GraphicsUnit)BitConverter.ToInt32(data, offset);
        offset += ByteSizes.ojw;
        FontStyle style = (FontStyle)BitConverter.ToInt32(data, offset);
        offset += ByteSizes.ojw;
        offset += ByteSizes.ojw;
        int length = BitConverter.ToInt32(data, offset);
        offset += ByteSizes.ojw;
        int byteCount = length << 1;
        char[] chars = System.Text.Encoding.Unicode.GetChars(data, offset, byteCount);
        offset += byteCount;
        string familyName = new string(chars);
        return new Font(familyName, emSize, style, unit);
    }

    /// <summary>
    /// The fields are read in a fixed order: flags, one skipped int32, alignment, line alignment,
    /// digit substitution with the language masked to its low 16 bits, first tab offset, hotkey
    /// prefix, 12 skipped bytes, trimming, and the tab-stop and range counts. The first tab offset
    /// is applied only when tab stops follow.
    /// </summary>
    private StringFormat ReadStringFormat(byte[] data, ref int offset)
    {
        if (data == null)
            throw new ArgumentNullException();

        offset += ByteSizes.ojw;
        int intSize = ByteSizes.ojw;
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
        int language = BitConverter.ToInt32(data, offset) & 0xFFFF;
        offset += intSize;
        format.SetDigitSubstitution(language, substitute);
        float firstTabOffset = BitConverter.ToSingle(data, offset);
        offset += ByteSizes.ojy;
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
            float[] tabStops = new float[CheckCount(data, offset, tabStopCount, ByteSizes.ojy)];
            for (int i = 0; i < tabStopCount; i++)
            {
                tabStops[i] = BitConverter.ToSingle(data, offset);
                offset += ByteSizes.ojy;
            }
            format.SetTabStops(firstTabOffset, tabStops);
        }

        if (rangeCount > 0)
        {
            // Each range is stored as first and last, and turned into a start plus a length.
            // Example: first 3 and last 8 give CharacterRange(3, 5).
            CharacterRange[] ranges = new CharacterRange[CheckCount(data, offset, rangeCount, 2 * ByteSizes.ojw)];
            for (int i = 0; i < rangeCount; i++)
            {
                int first = BitConverter.ToInt32(data, offset);
                offset += ByteSizes.ojw;
                int last = BitConverter.ToInt32(data, offset);
                offset += ByteSizes.ojw;
                ranges[i] = new CharacterRange(first, last - first);
            }
            format.SetMeasurableCharacterRanges(ranges);
        }

        return format;
    }

    /// <summary>
    /// After a skipped version int32, the brush type picks a parser. An unknown type returns null
    /// with the offset already past those two fields. Pens and texture brushes rely on this offset
    /// staying aligned with what follows.
    /// </summary>
    private Brush ReadBrushObject(byte[] data, ref int offset)
    {
        offset += ByteSizes.ojw;
        BrushType brushType = (BrushType)BitConverter.ToInt32(data, offset);
        offset += ByteSizes.ojw;
        Brush brush = null;

        switch (brushType)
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
            default:
                break;
        }

        return brush;
    }

    /// <summary>
    /// The hatch style is followed by the foreground colour and then the background colour, each
    /// four bytes in BGRA order.
    /// </summary>
    private Brush ReadHatchBrush(byte[] data, ref int offset)
    {
        if (data == null)
            throw new ArgumentNullException();

        int intSize = ByteSizes.ojw;
        int value = BitConverter.ToInt32(data, offset);
        offset += intSize;
        HatchStyle style = (HatchStyle)value;
        Color foreColor = ReadColor(data, ref offset);
        Color backColor = ReadColor(data, ref offset);
        return new HatchBrush(style, foreColor, backColor);
    }

    /// <summary>
    /// After the flags, wrap mode and rectangle come four colours. All four are read so the offset
    /// stays aligned, but the brush is built from the first two at angle 0. The flag bits have
    /// fixed meanings: 2 adds a matrix, 8 adds blend factors, 4 adds a colour blend only if bytes
    /// remain, and 128 turns on gamma correction.
    /// </summary>
    private Brush ReadLinearGradientBrush(byte[] data, ref int offset)
    {
        if (data == null)
            throw new ArgumentNullException();

        int colorCount = 4;
        int size = ByteSizes.ojw;
        GradientBrushFlags brushFlags = ReadGradientFlags(data, ref offset);
        WrapMode wrapMode = ReadWrapMode(data, ref offset);
        size = ByteSizes.ojy;
        RectangleF rect = ReadRectangleF(data, ref offset, size);
        Color[] colors = new Color[colorCount];
        for (int i = 0; i < colorCount; i++)
        {
            Color color = ReadColor(data, ref offset);
            colors[i] = color;
        }

        LinearGradientBrush brush = new LinearGradientBrush(rect, colors[0], colors[1], 0f);
        brush.Blend = new Blend();
        brush.WrapMode = wrapMode;

        if (((int)brushFlags & 2) > 0)
        {
            Matrix transform = ReadMatrix(data, ref offset, size);
            brush.Transform = transform;
        }

        if (((int)brushFlags & 8) > 0)
        {
            float[] positions;
            float[] factors;
            offset = ReadBlendFactors(data, offset, ByteSizes.ojy, out positions, out factors);
            Blend blend = new Blend();
            blend.Factors = factors;
            blend.Positions = positions;
            brush.Blend = blend;
        }

        if (((int)brushFlags & 4) > 0 && offset < data.Length)
        {
            ColorBlend colorBlend = ReadColorBlend(data, ref offset, ByteSizes.ojy);
            brush.InterpolationColors = colorBlend;
        }

        brush.GammaCorrection = ((int)brushFlags & 128) > 0;
        return brush;
    }

    /// <summary>
    /// The layout is flags, wrap mode, centre colour, centre point, a counted list of surround
    /// colours, a skipped int32, and the boundary path. The optional parts are then read in this
    /// order, each only when its GradientBrushFlags bit is set: matrix, blend, colour blend, and
    /// focus scales (after one skipped int32).
    /// </summary>
    private Brush ReadPathGradientBrush(byte[] data, ref int offset)
    {
        if (data == null)
            throw new ArgumentNullException();

        GradientBrushFlags brushFlags = ReadGradientFlags(data, ref offset);
        WrapMode wrapMode = ReadWrapMode(data, ref offset);
        Color centerColor = ReadColor(data, ref offset);
        PointF centerPoint = ReadPoint(data, ref offset, ByteSizes.ojy);
        int colorCount = BitConverter.ToInt32(data, offset);
        offset += ByteSizes.ojw;
        Color[] surroundColors = new Color[CheckCount(data, offset, colorCount, 4)];
        for (int i = 0; i < colorCount; i++)
        {
            Color color = ReadColor(data, ref offset);
            surroundColors[i] = color;
        }

        offset += ByteSizes.ojw;
        GraphicsPath path = ReadPath(data, ref offset);
        PathGradientBrush brush = new PathGradientBrush(path.PathPoints, wrapMode);
        brush.CenterColor = centerColor;
        brush.CenterPoint = centerPoint;
        brush.SurroundColors = surroundColors;
        brush.Blend = new Blend();

        if ((brushFlags & GradientBrushFlags.Matrix) != 0)
        {
            Matrix transform = ReadMatrix(data, ref offset, ByteSizes.ojy);
            brush.Transform = transform;
        }

        if ((brushFlags & GradientBrushFlags.Blend) != 0)
        {
            float[] positions;
            float[] factors;
            offset = ReadBlendFactors(data, offset, ByteSizes.ojy, out positions, out factors);
            Blend blend = new Blend();
            blend.Factors = factors;
            blend.Positions = positions;
            brush.Blend = blend;
        }

        if ((brushFlags & GradientBrushFlags.ColorBlend) != 0)
        {
            ColorBlend colorBlend = ReadColorBlend(data, ref offset, ByteSizes.ojy);
            brush.InterpolationColors = colorBlend;
        }

        if ((brushFlags & GradientBrushFlags.FocusScales) != 0)
        {
            offset += ByteSizes.ojw;
            PointF focusScales = ReadPoint(data, ref offset, ByteSizes.ojy);
            brush.FocusScales = focusScales;
        }

        return brush;
    }

    /// <summary>
    /// Flag bit 2 means a matrix is present. It sits before the image in the payload, so it is read
    /// first and applied only after the brush is built.
    /// </summary>
    private Brush ReadTextureBrush(byte[] data, ref int offset)
    {
        int brushFlags = BitConverter.ToInt32(data, offset);
        offset += ByteSizes.ojw;
        bool hasTransform = (brushFlags & 2) != 0;
        WrapMode wrapMode = ReadWrapMode(data, ref offset);
        Matrix transform = null;
        if (hasTransform)
            transform = ReadMatrix(data, ref offset, ByteSizes.ojy);

        Image image = ReadImage(data, ref offset);
        TextureBrush brush = new TextureBrush(image, wrapMode);
        if (hasTransform)
            brush.Transform = transform;

        return brush;
    }

    /// <summary>
    /// Flag bit 0x4000 set means coordinates are ByteSizes.ojx wide; otherwise they are ojy wide.
    /// Every handler with flag-dependent geometry goes through this method.
    /// </summary>
    private int GetCoordinateSize(int flags)
    {
        if ((flags & 0x4000) != 0)
            return ByteSizes.ojx;
        return ByteSizes.ojy;
    }

    private WrapMode ReadWrapMode(byte[] data, ref int offset)
    {
        int value = BitConverter.ToInt32(data, offset);
        offset += ByteSizes.ojw;
        return (WrapMode)value;
    }

    private GradientBrushFlags ReadGradientFlags(byte[] data, ref int offset)
    {
        int value = BitConverter.ToInt32(data, offset);
        offset += ByteSizes.ojw;
        return (GradientBrushFlags)value;
    }

    /// <summary>
    /// Unlike the other readers, this one returns the new offset instead of taking it by reference.
    /// The count is followed by all the positions and then all the factors. Array.Sort reorders
    /// both arrays by position. Example: positions [1,0] with factors [0.2,0.8] become [0,1] and
    /// [0.8,0.2].
    /// </summary>
    private int ReadBlendFactors(byte[] data, int offset, int size, out float[] positions, out float[] factors)
    {
        int position = offset;
        int count = BitConverter.ToInt32(data, position);
        position += ByteSizes.ojw;
        CheckCount(data, position, count, 2 * size);
        positions = new float[count];
        factors = new float[count];

        for (int i = 0; i < count; i++)
        {
            positions[i] = __n4a44dc15364204a80fe80e90(data, position, size);
            position += size;
        }
        for (int i = 0; i < count; i++)
        {
            factors[i] = __n4a44dc15364204a80fe80e90(data, position, size);
            position += size;
        }

        Array.Sort<float, float>(positions, factors);
        return position;
    }

    /// <summary>
    /// CheckCount allows size+4 bytes per entry, because every position is matched by a 4-byte
    /// colour. After reading, colours are sorted together with their positions, so the blend is in
    /// ascending position order.
    /// </summary>
    private ColorBlend ReadColorBlend(byte[] data, ref int offset, int size)
    {
        int count = BitConverter.ToInt32(data, offset);
        offset += ByteSizes.ojw;
        float[] positions = new float[CheckCount(data, offset, count, size + 4)];
        for (int i = 0; i < count; i++)
        {
            float position = __n4a44dc15364204a80fe80e90(data, offset, size);
            offset += size;
            positions[i] = position;
        }

        Color[] colors = new Color[count];
        for (int i = 0; i < count; i++)
        {
            Color color = ReadColor(data, ref offset);
            colors[i] = color;
        }

        ColorBlend colorBlend = new ColorBlend(count);
        Array.Sort<float, Color>(positions, colors);
        colorBlend.Positions = positions;
        colorBlend.Colors = colors;
        return colorBlend;
    }

    /// <summary>
    /// Divides the remaining bytes by the item size instead of multiplying the count, so a huge
    /// count cannot overflow. Example: 100 bytes with offset 20 and itemSize 8 allow at most 10
    /// items. It returns the count so callers can size an array in the same expression.
    /// </summary>
    private int CheckCount(byte[] data, int offset, int count, int itemSize)
    {
        if (count < 0 || offset < 0 || offset > data.Length || count > (data.Length - offset) / itemSize)
            throw new ArgumentOutOfRangeException("count");
        return count;
    }

    /// <summary>
    /// The size is the width of one coordinate, so CheckCount allows 2*size bytes per point.
    /// </summary>
    private PointF[] ReadPoints(byte[] data, ref int offset, int count, int size)
    {
        PointF[] points = new PointF[CheckCount(data, offset, count, 2 * size)];
        for (int i = 0; i < count; i++)
            points[i] = ReadPoint(data, ref offset, size);
        return points;
    }

    private PointF ReadPoint(byte[] data, ref int offset, int size)
    {
        float x = __n4a44dc15364204a80fe80e90(data, offset, size);
        offset += size;
        float y = __n4a44dc15364204a80fe80e90(data, offset, size);
        offset += size;
        return new PointF(x, y);
    }

    /// <summary>
    /// The values are read in the order x, y, width, height, each size bytes wide.
    /// </summary>
    private RectangleF ReadRectangleF(byte[] data, ref int offset, int size)
    {
        if (data == null)
            throw new ArgumentNullException();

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
    /// Reads the int32 at offset but leaves the offset unchanged, despite taking it by reference.
    /// </summary>
    private int PeekInt32(byte[] data, ref int offset)
    {
        return BitConverter.ToInt32(data, offset);
    }

    /// <summary>
    /// Bytes are stored as blue, green, red, alpha. Example: 10 20 30 FF in hex gives alpha FF, red
    /// 30, green 20, blue 10.
    /// </summary>
    private Color ReadColor(byte[] data, ref int offset)
    {
        if (data == null)
            throw new ArgumentNullException();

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
    /// The six values go to the Matrix constructor in the order m11, m12, m21, m22, dx, dy.
    /// </summary>
    private Matrix ReadMatrix(byte[] data, ref int offset, int size)
    {
        if (data == null)
            throw new ArgumentNullException();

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
    /// Bits 8 to 15 of the flags, shifted down. Example: flags 0x0100 give 1.
    /// </summary>
    private CombineMode GetCombineMode(int flags)
    {
        return (CombineMode)((flags >> 8) & 0xFF);
    }

    /// <summary>
    /// Bit 0x2000 is shared with GetFillMode; the record type decides which meaning applies.
    /// </summary>
    private MatrixOrder GetMatrixOrder(int flags)
    {
        if ((flags & 0x2000) != 0)
            return MatrixOrder.Append;
        return MatrixOrder.Prepend;
    }

    /// <summary>
    /// An int32 count comes first. CheckCount rejects counts that would run past the payload before
    /// the array is allocated.
    /// </summary>
    private float[] ReadFloatArray(byte[] data, ref int offset, int size)
    {
        if (data == null)
            throw new ArgumentNullException();

        int count = BitConverter.ToInt32(data, offset);
        offset += ByteSizes.ojw;
        float[] values = new float[CheckCount(data, offset, count, size)];
        for (int i = 0; i < count; i++)
        {
            float value = __n4a44dc15364204a80fe80e90(data, offset, size);
            offset += size;
            values[i] = value;
        }

        return values;
    }

    /// <summary>
    /// Skips one int32 here before ReadPath, which skips its own version int32, so two 4-byte
    /// fields come before the point count.
    /// </summary>
    private GraphicsPath ReadRegionPath(byte[] data, ref int offset, int size)
    {
        if (data == null)
            throw new ArgumentNullException();

        offset += ByteSizes.ojw;
        return ReadPath(data, ref offset);
    }

    /// <summary>
    /// A leading int32 picks the node type: a rectangle, a path, an empty region or an infinite
    /// region. Any other value returns null without reading further. CombineRegions then throws on
    /// that null, and ReplayRecord catches the exception.
    /// </summary>
    private Region ReadRegionNode(byte[] data, ref int offset, int size)
    {
        if (data == null)
            throw new ArgumentNullException();

        Region region = null;
        ObjectRegionInitState nodeType = (ObjectRegionInitState)BitConverter.ToInt32(data, offset);
        offset += ByteSizes.ojw;

        switch (nodeType)
        {
            case ObjectRegionInitState.Rectangle:
                RectangleF rect = ReadRectangleF(data, ref offset, size);
                region = new Region(rect);
                break;
            case ObjectRegionInitState.GraphpicsPath:
                GraphicsPath path = ReadRegionPath(data, ref offset, size);
                if (path != null)
                    region = new Region(path);
                break;
            case ObjectRegionInitState.Empty:
                region = new Region(RectangleF.Empty);
                region.MakeEmpty();
                break;
            case ObjectRegionInitState.Infinity:
                region = new Region();
                region.MakeInfinite();
                break;
            default:
                break;
        }

        return region;
    }

    /// <summary>
    /// Replace returns a clone of source and leaves target unchanged. Every other known mode
    /// changes target in place. An unknown mode returns target as it was.
    /// </summary>
    private Region CombineRegions(Region target, Region source, CombineMode mode)
    {
        if (target == null)
            throw new ArgumentNullException();
        if (source == null)
            throw new ArgumentNullException();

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
            default:
                break;
        }

        return target;
    }

    /// <summary>
    /// The low byte of the flags, so object indices run from 0 to 255.
    /// </summary>
    private int GetObjectIndex(int flags)
    {
        return flags & 0xFF;
    }

    /// <summary>
    /// Bit 0x8000 set means the brush field holds a colour; clear means it holds an object index.
    /// </summary>
    private bool HasInlineColor(int flags)
    {
        return (flags & 0x8000) > 0;
    }

    private FillMode GetFillMode(int flags)
    {
        if ((flags & 0x2000) != 0)
            return FillMode.Winding;
        return FillMode.Alternate;
    }

    /// <summary>
    /// Parses the same way as the overload below, but does not report whether the brush was newly
    /// created.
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
            int index = BitConverter.ToInt32(data, offset);
            offset += ByteSizes.ojw;
            brush = _objects.tjm(index);
        }

        return brush;
    }

    /// <summary>
    /// ownsBrush is true only when the brush was built from an inline colour. Brushes from the
    /// store report false, so callers must not dispose them.
    /// </summary>
    private Brush ReadBrush(byte[] data, ref int offset, int flags, out bool ownsBrush)
    {
        Brush brush;
        if (HasInlineColor(flags))
        {
            Color color = ReadColor(data, ref offset);
            brush = new SolidBrush(color);
            ownsBrush = true;
        }
        else
        {
            int index = BitConverter.ToInt32(data, offset);
            offset += ByteSizes.ojw;
            brush = _objects.tjm(index);
            ownsBrush = false;
        }

        return brush;
    }

    /// <summary>
    /// Four int32 values in the order x, y, width, height. Used for the integer bounds in the EMF
    /// header.
    /// </summary>
    private Rectangle ReadRectangle(byte[] data, ref int offset)
    {
        int intSize = ByteSizes.ojw;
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
    /// Rejects only NaN values; infinite values and negative sizes pass this test.
    /// </summary>
    private bool IsValidRect(RectangleF rect)
    {
        if (float.IsNaN(rect.X))
            return false;
        if (float.IsNaN(rect.Y))
            return false;
        if (float.IsNaN(rect.Width))
            return false;
        return !float.IsNaN(rect.Height);
    }

    /// <summary>
    /// Returns null for a null image, an image that is not a Bitmap, or one whose raw format is
    /// PNG. It also returns null when no encoder matches the MIME type compared in the loop, or
    /// when saving fails. Otherwise it returns a stream holding the bitmap re-encoded at quality
    /// 100.
    /// </summary>
    private MemoryStream EncodeImage(Image image)
    {
        if (image == null)
            return null;
        if (!(image is Bitmap))
            return null;
        if (image.RawFormat.Equals(ImageFormat.Png))
            return null;

        MemoryStream stream = new MemoryStream();
        EncoderParameter quality = new EncoderParameter(System.Drawing.Imaging.Encoder.Quality, (byte)100);
        EncoderParameters parameters = new EncoderParameters(1);
        parameters.Param[0] = quality;

        ImageCodecInfo encoder = null;
        foreach (ImageCodecInfo codec in ImageCodecInfo.GetImageEncoders())
        {
            if (codec.MimeType == "")
            {
                encoder = codec;
                break;
            }
        }

        if (encoder == null)
        {
            stream.Dispose();
            stream = null;
            return stream;
        }

        // A failed Save disposes the stream and returns null, so callers fall back to the stored
        // image. The quality parameter is disposed whether or not saving succeeded.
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
            quality = null;
            encoder = null;
        }

        return stream;
    }

    /// <summary>
    /// Returns true on the first character whose code is between 2304 and 2431 inclusive. An empty
    /// string returns false.
    /// </summary>
    private bool ContainsDevanagari(string text)
    {
        foreach (char c in text)
        {
            if (c >= 2304 && c <= 2431)
                return true;
        }

        return false;
    }
}

/*
 * Plays EMF+ metafile records onto a PDF graphics target reached through pil(). PlayRecord is the
 * per-record callback: it copies the record's unmanaged bytes into an array, lets Play forward
 * plain EMF records that follow a GetDC marker, and then dispatches on the record type to a
 * handler that decodes the payload with the Read* helpers. Object records build pens, brushes,
 * paths, regions, images, fonts and string formats and store them in a lazily created object
 * table; drawing and clip records then fetch them by the id in the low byte of their flags. Save
 * and container records store their state objects in the same table under an index carried in the
 * payload. Handler exceptions are swallowed so playback goes on, and the parameterless override
 * disposes the table and the custom end cap path kept from the last pen.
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

internal partial class PdfMetafileRenderer : EmfPlusRenderer
{
    /// <summary>
    /// The table is created on first use, so a metafile whose records never touch objects allocates
    /// none; the disposal override sets xym back to null, and the next access then builds a fresh
    /// table.
    /// </summary>
    private ObjectTable Objects
    {
        get
        {
            if (xym == null)
                xym = new ObjectTable();

            return xym;
        }
    }

    /// <summary>
    /// Used when the metafile type is known up front; xyp keeps it for GetMetafileType. xys starts
    /// true so the colour check in FillRects is active from the first call, and xyn and xyo are
    /// PdfUnitConvertor instances built from the image width and height.
    /// </summary>
    public PdfMetafileRenderer(MetafileType type, SizeF imageSize)
        : base(imageSize)
    {
        xys = true;
        xyp = type;
        xyn = new PdfUnitConvertor(imageSize.Width);
        xyo = new PdfUnitConvertor(imageSize.Height);
    }

    /// <summary>
    /// Wraps an existing adapter. xyp is not assigned here, so GetMetafileType returns the enum's
    /// default value for renderers made this way.
    /// </summary>
    public PdfMetafileRenderer(PdfGraphicsAdapter graphics, SizeF imageSize)
        : base(graphics)
    {
        xys = true;
        xyn = new PdfUnitConvertor(imageSize.Width);
        xyo = new PdfUnitConvertor(imageSize.Height);
    }

    public override MetafileType GetMetafileType()
    {
        return xyp;
    }

    /// <summary>
    /// Runs the base cleanup first, then disposes the object table and the custom end cap path
    /// saved by ReadPen; nulling each field makes a second call skip them.
    /// </summary>
    public override void __n6b51d431df5d7f141cbececc()
    {
        base.__n6b51d431df5d7f141cbececc();

        if (xym != null)
        {
            xym.Dispose();
            xym = null;
        }

        if (xyr != null)
        {
            xyr.Dispose();
            xyr = null;
        }
    }

    /// <summary>
    /// Hands PlayRecord to the base class as the callback invoked once for each metafile record.
    /// </summary>
    protected override Graphics.EnumerateMetafileProc CreateEnumerateProc()
    {
        return new Graphics.EnumerateMetafileProc(PlayRecord);
    }

    /// <summary>
    /// The payload is copied into a managed array of dataSize bytes before any handler runs; when
    /// data is IntPtr.Zero the array stays zero-filled. Play sees every record first, then the
    /// switch dispatches by type. Any exception from a handler, including the one thrown for
    /// unknown records, is caught and discarded, and true is always returned, so enumeration never
    /// stops on a bad record.
    /// </summary>
    private bool PlayRecord(EmfPlusRecordType recordType, int flags, int dataSize, IntPtr data, PlayRecordCallback callbackData)
    {
        byte[] dataArray = new byte[dataSize];
        if (data != IntPtr.Zero)
            Marshal.Copy(data, dataArray, 0, dataSize);

        Play(recordType, flags, dataSize, data, callbackData);

        try
        {
            switch (recordType)
            {
                case EmfPlusRecordType.EmfHeader:
                    ProcessEmfHeader(dataArray);
                    break;
                case EmfPlusRecordType.EmfEof:
                case EmfPlusRecordType.EndOfFile:
                    EndOfFile();
                    break;
                case EmfPlusRecordType.Header:
                    ProcessHeader(dataArray, flags);
                    break;
                case EmfPlusRecordType.Object:
                    ProcessObject(dataArray, flags);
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
                    SaveGraphics(dataArray);
                    break;
                case EmfPlusRecordType.Restore:
                    RestoreGraphics(dataArray);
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
                // Only the first SetPageTransform record is applied: pil().wdx(true) is called
                // before handling it, so once pil().wei() reports true every later one is skipped.
                case EmfPlusRecordType.SetPageTransform:
                    if (!pil().wei())
                    {
                        pil().wdx(true);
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
                // Comment, GetDC, multi-format and unlisted types go to the five-argument
                // __n6b51d431df5d7f141cbececc overload; when it returns false the exception thrown
                // here is swallowed by the catch below.
                default:
                    if (!__n6b51d431df5d7f141cbececc(recordType, flags, dataSize, data, callbackData))
                        throw new Exception("Unknown record type: " + recordType);
                    break;
            }
        }
        catch
        {
        }
        return true;
    }

    /// <summary>
    /// Passes pit() to pil().wdr unless it is GraphicsUnit.Display, and pir() unless it is exactly
    /// 1; neither the record bytes nor the flags are read.
    /// </summary>
    private void ProcessHeader(byte[] datas, int flags)
    {
        if (pit() != GraphicsUnit.Display)
            pil().wdr(pit());

        if (pir() != 1f)
            pil().wdr(pir());
    }

    /// <summary>
    /// Reads two integer rectangles, keeping the first as bounds and skipping the second, steps
    /// over ten more phz-wide fields, then derives a page transform that maps the bounds onto the
    /// canvas before initializing pil().
    /// </summary>
    private void ProcessEmfHeader(byte[] datas)
    {
        if (datas == null)
            throw new ArgumentNullException("datas");

        int len = RenderContextBase.phz;
        int index = 0;
        Rectangle bounds = ReadRectangle(datas, ref index);
        ReadRectangle(datas, ref index);
        for (int i = 0; i < 10; i++)
        {
            BitConverter.ToInt32(datas, index);
            index += len;
        }

        // A nonzero bounds origin grows the size by one on each axis and moves bounds to (0,0);
        // offset keeps the original origin for the scale and origin arithmetic below.
        PointF offset = bounds.Location;
        if (offset != PointF.Empty)
        {
            bounds.Width += 1;
            bounds.Height += 1;
            bounds.Location = Point.Empty;
        }

        // The canvas is the bounds size when pil().wej() is true, otherwise the size of
        // pil().wdz().
        SizeF canvasSize;
        if (pil().wej())
            canvasSize = bounds.Size;
        else
            canvasSize = pil().wdz().Size;

        // Example: bounds (10,20,100,50) on a 202x102 canvas become 101x51, scaleX = 202/101 = 2,
        // scaleY = 102/51 = 2 because 102 + 20 is not 51, origin = (-8,-18), and since both
        // offsets are non-negative that transform is set.
        float scaleX = canvasSize.Width == bounds.Width ? 1f : canvasSize.Width / bounds.Width;
        float scaleY = canvasSize.Height + offset.Y == bounds.Height ? 1f : canvasSize.Height / bounds.Height;
        PointF origin = PointF.Empty;

        // A negative offset makes that axis scale use the canvas size reduced by the offset;
        // offset.X = -5 with canvas and bounds widths of 101 gives (101 - 5) / 101. The origin is
        // the negated offset plus 2 on each axis.
        if (offset != PointF.Empty)
        {
            if (offset.X < 0f)
            {
                scaleX = canvasSize.Width + offset.X == bounds.Width
                    ? 1f
                    : (canvasSize.Width + offset.X) / bounds.Width;
            }
            if (offset.Y < 0f)
            {
                scaleY = canvasSize.Height + offset.Y == bounds.Height
                    ? 1f
                    : (canvasSize.Height + offset.Y) / bounds.Height;
            }
            origin = new PointF(-offset.X + 2f, -offset.Y + 2f);
        }

        // SetPageTransform is called only when neither offset coordinate is negative; otherwise
        // the scale and origin computed above are not used.
        if (offset.X >= 0f && offset.Y >= 0f)
            pil().SetPageTransform(origin, new SizeF(scaleX, scaleY));

        InitializeGraphics();
    }

    private void InitializeGraphics()
    {
        pil().Initialize();
    }

    /// <summary>
    /// Both the EMF and the EMF+ end-of-file records release the graphics through pil().
    /// </summary>
    private void EndOfFile()
    {
        pil().ReleaseGraphics();
    }

    /// <summary>
    /// Skipped entirely while pil().wej() is true, the same condition EndContainer checks. Reads
    /// the destination then the source rectangle as pic-wide floats, takes the unit from the whole
    /// flags value, and stores the returned container in the object table under the index that
    /// follows the rectangles, where EndContainer looks it up.
    /// </summary>
    private void BeginContainer(byte[] datas, int flags)
    {
        if (pil().wej())
            return;

        if (datas == null)
            throw new ArgumentNullException("datas");

        int index = 0;
        int len = RenderContextBase.pic;
        RectangleF destRect = ReadRectangleF(datas, ref index, len);
        RectangleF srcRect = ReadRectangleF(datas, ref index, len);
        GraphicsUnit unit = (GraphicsUnit)flags;
        GraphicsContainer graphicsContainer = pil().wdv(destRect, srcRect, unit);
        // ReadInt32 reads at index without advancing it; nothing further is read from this record.
        int stateIndex = ReadInt32(datas, ref index);
        Objects.uho(stateIndex, graphicsContainer);
    }

    /// <summary>
    /// Unlike BeginContainer this runs whatever pil().wej() returns; the container index is the
    /// payload's first field.
    /// </summary>
    private void BeginContainerNoParams(byte[] datas)
    {
        if (datas == null)
            throw new ArgumentNullException("datas");

        GraphicsContainer graphicsContainer = pil().wer();
        int index = 0;
        int objIdx = ReadInt32(datas, ref index);
        Objects.uho(objIdx, graphicsContainer);
    }

    /// <summary>
    /// The payload is a single colour in ReadColor's byte order, passed to pil().wdv.
    /// </summary>
    private void Clear(byte[] datas)
    {
        if (datas == null)
            throw new ArgumentNullException("datas");

        int index = 0;
        Color color = ReadColor(datas, ref index);
        pil().wdv(color);
    }

    /// <summary>
    /// Start and sweep angles are pic-wide floats ahead of the rectangle, whose field width depends
    /// on flag bit 0x4000. Nothing is drawn when the flags' object id does not name a Pen.
    /// </summary>
    private void DrawArc(byte[] datas, int flags)
    {
        if (datas == null)
            throw new ArgumentNullException("datas");

        Pen pen = Objects.__nd4735e3a265e16eee03f5971(GetObjectId(flags)) as Pen;
        if (pen == null)
            return;

        int len = RenderContextBase.pic;
        int index = 0;
        float startAngle = pim(datas, index, len);
        index += len;
        float sweepAngle = pim(datas, index, len);
        index += len;
        len = GetCoordinateSize(flags);
        RectangleF rect = ReadRectangleF(datas, ref index, len);
        pil().wdr(pen, rect, startAngle, sweepAngle);
    }

    /// <summary>
    /// Layout is a point count followed by that many points; the point field width comes from
    /// GetCoordinateSize.
    /// </summary>
    private void DrawBeziers(byte[] datas, int flags)
    {
        if (datas == null)
            throw new ArgumentNullException("datas");

        Pen pen = Objects.__nd4735e3a265e16eee03f5971(GetObjectId(flags)) as Pen;
        if (pen == null)
            return;

        int index = 0;
        int len = RenderContextBase.phz;
        int count = BitConverter.ToInt32(datas, index);
        index += len;
        len = GetCoordinateSize(flags);
        PointF[] points = ReadPoints(datas, ref index, count, len);
        pil().wdx(pen, points);
    }

    /// <summary>
    /// Tension and count are read at phz width, then the points; the curve is always passed winding
    /// fill mode whatever the flags hold.
    /// </summary>
    private void DrawClosedCurve(byte[] datas, int flags)
    {
        Pen pen = Objects.__nd4735e3a265e16eee03f5971(GetObjectId(flags)) as Pen;
        int index = 0;
        float tension = pim(datas, index, RenderContextBase.phz);
        index += RenderContextBase.phz;
        int count = BitConverter.ToInt32(datas, index);
        index += RenderContextBase.phz;
        PointF[] points = ReadPoints(datas, ref index, count, GetCoordinateSize(flags));
        PdfFillMode fillMode = PdfFillMode.Winding;
        pil().wdv(pen, points, tension, fillMode);
    }

    /// <summary>
    /// Reads tension, an offset and a third float that is discarded, then the count and points.
    /// When the last pen parsed had a custom end cap, the points of the path saved in xyr go along
    /// as cap points; the offset is truncated to int.
    /// </summary>
    private void DrawCurve(byte[] datas, int flags)
    {
        if (datas == null)
            throw new ArgumentNullException("datas");

        Pen pen = Objects.__nd4735e3a265e16eee03f5971(GetObjectId(flags)) as Pen;
        int index = 0;
        float tension = pim(datas, index, RenderContextBase.phz);
        index += RenderContextBase.phz;
        float offset = pim(datas, index, RenderContextBase.phz);
        index += RenderContextBase.phz;
        pim(datas, index, RenderContextBase.phz);
        index += RenderContextBase.phz;
        int count = BitConverter.ToInt32(datas, index);
        index += RenderContextBase.phz;
        PointF[] points = ReadPoints(datas, ref index, count, GetCoordinateSize(flags));
        PointF[] capPoints = null;
        if (xyr != null)
            capPoints = xyr.PathPoints;

        pil().wdv(pen, points, capPoints, (int)offset, 1, tension);
    }

    private void DrawEllipse(byte[] datas, int flags)
    {
        if (datas == null)
            throw new ArgumentNullException("datas");

        Pen pen = Objects.__nd4735e3a265e16eee03f5971(GetObjectId(flags)) as Pen;
        if (pen == null)
            return;

        int index = 0;
        int len = GetCoordinateSize(flags);
        RectangleF rect = ReadRectangleF(datas, ref index, len);
        pil().wdv(pen, rect);
    }

    /// <summary>
    /// Payload order is image attributes id, source unit, source rectangle at pic width,
    /// destination rectangle at coordinate width. When ConvertImageToStream returns null the
    /// original image is drawn; otherwise a copy decoded from the stream is drawn and then disposed
    /// together with the stream.
    /// </summary>
    private void DrawImage(byte[] datas, int flags)
    {
        if (datas == null)
            throw new ArgumentNullException("datas");

        Image image = Objects.__nd4735e3a265e16eee03f5971(GetObjectId(flags)) as Image;
        if (image == null)
            return;

        int index = 0;
        int len = RenderContextBase.phz;
        int attributesId = BitConverter.ToInt32(datas, index);
        if (attributesId >= 0)
            Objects.__nd4735e3a265e16eee03f5971(attributesId);

        index += len;
        GraphicsUnit unit = (GraphicsUnit)BitConverter.ToInt32(datas, index);
        index += len;
        len = RenderContextBase.pic;
        RectangleF srcRect = ReadRectangleF(datas, ref index, len);
        len = GetCoordinateSize(flags);
        RectangleF destRect = ReadRectangleF(datas, ref index, len);
        MemoryStream stream = ConvertImageToStream(image);

        if (stream == null)
        {
            pil().wdv(image, destRect, srcRect, unit);
            return;
        }

        Image converted = Image.FromStream(stream);
        pil().wdv(converted, destRect, srcRect, unit);
        converted.Dispose();
        stream.Dispose();
    }

    /// <summary>
    /// Same header as DrawImage, followed by a count and destination points instead of a rectangle.
    /// A negative attributes id gives null attributes, and an id naming any other kind of object
    /// also yields null through the as cast.
    /// </summary>
    private void DrawImagePoints(byte[] datas, int flags)
    {
        if (datas == null)
            throw new ArgumentNullException("datas");

        Image image = Objects.__nd4735e3a265e16eee03f5971(GetObjectId(flags)) as Image;
        if (image == null)
            return;

        int index = 0;
        int len = RenderContextBase.phz;
        int attributesId = BitConverter.ToInt32(datas, index);
        index += len;
        ImageAttributes attributes = attributesId >= 0
            ? Objects.__nd4735e3a265e16eee03f5971(attributesId) as ImageAttributes
            : null;
        GraphicsUnit unit = (GraphicsUnit)BitConverter.ToInt32(datas, index);
        index += len;
        len = RenderContextBase.pic;
        RectangleF srcRect = ReadRectangleF(datas, ref index, len);
        int count = BitConverter.ToInt32(datas, index);
        index += len;
        len = GetCoordinateSize(flags);
        PointF[] destPoints = ReadPoints(datas, ref index, count, len);
        MemoryStream stream = ConvertImageToStream(image);

        if (stream == null)
        {
            pil().DrawTransformedImage(image, destPoints, srcRect, unit, attributes);
            return;
        }

        Image converted = Image.FromStream(stream);
        pil().DrawTransformedImage(converted, destPoints, srcRect, unit, attributes);
        converted.Dispose();
        stream.Dispose();
    }

    /// <summary>
    /// A point count and the points, drawn as one connected polyline.
    /// </summary>
    private void DrawLines(byte[] datas, int flags)
    {
        if (datas == null)
            throw new ArgumentNullException("datas");

        Pen pen = Objects.__nd4735e3a265e16eee03f5971(GetObjectId(flags)) as Pen;
        if (pen == null)
            return;

        int index = 0;
        int len = RenderContextBase.phz;
        int count = BitConverter.ToInt32(datas, index);
        index += len;
        len = GetCoordinateSize(flags);
        PointF[] points = ReadPoints(datas, ref index, count, len);
        pil().DrawPolyline(pen, points);
    }

    /// <summary>
    /// The pen id is the payload's first field while the path id is the low byte of the flags; if
    /// either slot holds the wrong kind of object nothing is drawn.
    /// </summary>
    private void DrawPath(byte[] datas, int flags)
    {
        if (datas == null)
            throw new ArgumentNullException("datas");

        int penId = BitConverter.ToInt32(datas, 0);
        Pen pen = Objects.__nd4735e3a265e16eee03f5971(penId) as Pen;
        GraphicsPath path = Objects.__nd4735e3a265e16eee03f5971(GetObjectId(flags)) as GraphicsPath;
        if (pen == null || path == null)
            return;

        pil().DrawPathShape(pen, path);
    }

    /// <summary>
    /// Same layout as DrawArc: two pic-wide angles, then the bounding rectangle.
    /// </summary>
    private void DrawPie(byte[] datas, int flags)
    {
        if (datas == null)
            throw new ArgumentNullException("datas");

        Pen pen = Objects.__nd4735e3a265e16eee03f5971(GetObjectId(flags)) as Pen;
        if (pen == null)
            return;

        int index = 0;
        int len = RenderContextBase.pic;
        float startAngle = pim(datas, index, len);
        index += len;
        float sweepAngle = pim(datas, index, len);
        index += len;
        len = GetCoordinateSize(flags);
        RectangleF rect = ReadRectangleF(datas, ref index, len);
        pil().DrawPieSlice(pen, rect, startAngle, sweepAngle);
    }

    /// <summary>
    /// A count followed by that many rectangles; a count of zero passes an empty array.
    /// </summary>
    private void DrawRects(byte[] datas, int flags)
    {
        if (datas == null)
            throw new ArgumentNullException("datas");

        Pen pen = Objects.__nd4735e3a265e16eee03f5971(GetObjectId(flags)) as Pen;
        if (pen == null)
            return;

        int index = 0;
        int len = RenderContextBase.phz;
        int count = BitConverter.ToInt32(datas, index);
        index += len;
        len = GetCoordinateSize(flags);
        RectangleF[] rects = new RectangleF[count];
        for (int i = 0; i < count; i++)
            rects[i] = ReadRectangleF(datas, ref index, len);

        pil().DrawRectangles(pen, rects);
    }

    /// <summary>
    /// Reads the font from the flags' object id, then brush or colour, a string format id, a
    /// character count and a pic-wide layout rectangle, and finally the UTF-16 text. Depending on
    /// the text and the font it may swap in a cached private font or the font named by
    /// PdfNamedAction.b("", 15), shifting the layout so the baseline stays in place, and then draws
    /// through one of three paths.
    /// </summary>
    private void DrawString(byte[] datas, int flags)
    {
        if (datas == null)
            throw new ArgumentNullException("datas");

        int index = 0;
        int len = RenderContextBase.pic;
        bool hasDevanagari = false;
        bool isSolidBrush;
        Font font = Objects.uhn(GetObjectId(flags));
        // isSolidBrush is true only when the brush was created here from an inline colour; brushes
        // from the object table stay owned by the table, which is why only the first kind is
        // disposed at the end.
        Brush brush = ReadBrushOrColor(datas, ref index, flags, out isSolidBrush);
        // Reset to false for each string; the cached-font branches below set it to true.
        pil().wdv(false);
        int formatId = BitConverter.ToInt32(datas, index);
        index += RenderContextBase.phz;
        // A negative id means no format; an id naming a non-StringFormat object also gives null.
        StringFormat format = formatId >= 0
            ? Objects.__nd4735e3a265e16eee03f5971(formatId) as StringFormat
            : null;
        int length = BitConverter.ToInt32(datas, index);
        index += RenderContextBase.phz;
        RectangleF layoutRect = ReadRectangleF(datas, ref index, len);
        // length counts UTF-16 code units, so 2 × length bytes are decoded: a length of 5 reads 10
        // bytes.
        char[] chars = Encoding.Unicode.GetChars(datas, index, length * 2);
        string text = new string(chars);

        // The font may be replaced here only when PdfString.mhv(text) is true and the
        // PdfTrueTypeFont built from it returns false from GetLineInFont; Devanagari detection
        // also happens only inside this branch.
        if (PdfString.mhv(text))
        {
            PdfFontBase pdfFont = new PdfTrueTypeFont(font);
            if (!pdfFont.GetLineInFont(text))
            {
                // A right-to-left format always switches to the named fallback font and shifts the
                // layout rectangle by AdjustLayoutRectangle's difference.
                if (format != null && (format.FormatFlags & StringFormatFlags.DirectionRightToLeft) != 0)
                {
                    Font originalFont = font.Clone() as Font;
                    font = new Font(PdfNamedAction.b("", 15), font.Size, font.Style);
                    AdjustLayoutRectangle(originalFont, font, ref layoutRect);
                    originalFont.Dispose();
                }
                else if (font.Name.ToLower().Equals(PdfNamedAction.b("", 15)))
                {
                    string fontName = font.OriginalFontName.ToLowerInvariant();
                    string styledName = string.Concat(fontName, pil().FontStyleToName(font.Style));

                    // The pil().wem() cache is tried first under the lower-case original name plus
                    // the suffix from FontStyleToName, then under the bare name; a hit builds the
                    // font from the first family of that entry's private collection and calls
                    // pil().wdv(true). Without a hit the named fallback font is used.
                    if (pil().wem().Count > 0 && pil().wem().ContainsKey(styledName))
                    {
                        CachedFontEntry entry = pil().wem()[styledName];
                        PrivateFontCollection collection = entry.agzu();
                        font = new Font(collection.Families[0], font.Size, font.Style);
                        pil().wdv(true);
                    }
                    else if (pil().wem().Count > 0 && pil().wem().ContainsKey(fontName))
                    {
                        CachedFontEntry entry = pil().wem()[fontName];
                        PrivateFontCollection collection = entry.agzu();
                        font = new Font(collection.Families[0], font.Size, font.Style);
                        pil().wdv(true);
                    }
                    else
                    {
                        Font originalFont = font.Clone() as Font;
                        font = new Font(PdfNamedAction.b("", 15), font.Size, font.Style);
                        AdjustLayoutRectangle(originalFont, font, ref layoutRect);
                        originalFont.Dispose();
                    }
                }
            }

            hasDevanagari = ContainsDevanagari(text);
        }

        // Runs whether or not the branch above did: any font whose lower-case name equals the
        // fallback name goes through the same cache lookup, including a font substituted just
        // above, whose OriginalFontName is looked up again.
        if (font.Name.ToLower().Equals(PdfNamedAction.b("", 15)))
        {
            string fontName = font.OriginalFontName.ToLowerInvariant();
            string styledName = string.Concat(fontName, pil().FontStyleToName(font.Style));

            if (pil().wem().Count > 0 && pil().wem().ContainsKey(styledName))
            {
                CachedFontEntry entry = pil().wem()[styledName];
                PrivateFontCollection collection = entry.agzu();
                font = new Font(collection.Families[0], font.Size, font.Style);
                pil().wdv(true);
            }
            else if (pil().wem().Count > 0 && pil().wem().ContainsKey(fontName))
            {
                CachedFontEntry entry = pil().wem()[fontName];
                PrivateFontCollection collection = entry.agzu();
                font = new Font(collection.Families[0], font.Size, font.Style);
                pil().wdv(true);
            }
            else
            {
                // The clone is disposed when the using ends. For bold text the replacement font
                // shrinks in 0.01-point steps while it measures at least 0.75 points wider than
                // the original; widths 100.0 and 101.2 start the loop, which ends once the gap
                // drops below 0.75.
                using (Font originalFont = font.Clone() as Font)
                {
                    font = new Font(PdfNamedAction.b("", 15), font.Size, font.Style);
                    AdjustLayoutRectangle(originalFont, font, ref layoutRect);
                    SizeF originalSize = MeasureString(text, originalFont, (StringFormat)null);
                    SizeF replacedSize = MeasureString(text, font, (StringFormat)null);

                    if ((font.Style & FontStyle.Bold) == FontStyle.Bold
                        && replacedSize.Width - originalSize.Width > 0.75)
                    {
                        float fontSize = font.Size;
                        while (replacedSize.Width - originalSize.Width >= 0.75)
                        {
                            fontSize -= 0.01f;
                            font = new Font(font.Name, fontSize, font.Style);
                            replacedSize = MeasureString(text, font, (StringFormat)null);
                        }
                    }
                }
            }
        }

        // Devanagari text is turned into glyph outlines with GraphicsPath.AddString and filled as
        // a path instead of being drawn as text; the path is disposed afterwards.
        if (hasDevanagari)
        {
            GraphicsPath path = new GraphicsPath();
            path.AddString(text, font.FontFamily, (int)font.Style, font.Size, layoutRect, format);
            pil().FillPath(brush, path);
            path.Dispose();
        }
        else if (format != null && font != null && IsValidRectangle(layoutRect))
        {
            pil().DrawTextWithFormat(text, font, brush, layoutRect, format);
        }
        else if (font != null && IsValidRectangle(layoutRect))
        {
            // For a zero-size rectangle with the fallback font, the font grows in 0.5-point steps
            // until the PDF-measured height is no more than the GDI+ height minus spacing, the
            // amount the GDI+ line exceeds font.Height. Only pdfSize is re-measured in the loop,
            // so the target stays the one from the starting font.
            if (layoutRect.Width == 0f && layoutRect.Height == 0f
                && font.Name.ToLower().Equals(PdfNamedAction.b("", 15)))
            {
                using (Bitmap bitmap = new Bitmap(1, 1))
                using (Graphics graphics = Graphics.FromImage(bitmap))
                {
                    SizeF gdiSize = graphics.MeasureString(text, font);
                    SizeF pdfSize = new PdfTrueTypeFont(font).MeasureString(text);
                    float spacing = gdiSize.Height - font.Height;
                    while (gdiSize.Height - spacing > pdfSize.Height)
                    {
                        float fontSize = font.Size + 0.5f;
                        font = new Font(font.Name, fontSize, font.Style);
                        pdfSize = new PdfTrueTypeFont(font).MeasureString(text);
                    }
                }
            }

            pil().DrawText(text, font, brush, layoutRect);
        }

        // Only a brush created from an inline colour is disposed here.
        if (isSolidBrush)
        {
            brush.Dispose();
            brush = null;
        }
    }

    /// <summary>
    /// Measures text in points: a 1x1 bitmap at 96 dpi with PageUnit Point hosts
    /// MeasureCharacterRanges over one range covering the whole string inside an effectively
    /// unbounded rectangle. Null or empty text returns SizeF.Empty. Without a format a typographic
    /// one is made and disposed here; a caller's format has its measurable ranges replaced.
    /// </summary>
    internal SizeF MeasureString(string text, Font curFont, StringFormat format)
    {
        if (text == null || text.Length == 0)
            return SizeF.Empty;

        bool ownsFormat = false;
        CharacterRange[] ranges = new CharacterRange[] { new CharacterRange(0, text.Length) };
        RectangleF result = default(RectangleF);

        if (format == null)
        {
            ownsFormat = true;
            format = ReadTypoUnitStringFormat();
        }

        format.SetMeasurableCharacterRanges(ranges);

        using (Bitmap bitmap = new Bitmap(1, 1))
        {
            bitmap.SetResolution(96f, 96f);
            using (Graphics g = Graphics.FromImage(bitmap))
            {
                g.PageUnit = GraphicsUnit.Point;
                Region[] regions = g.MeasureCharacterRanges(text, curFont, new RectangleF(0, 0, int.MaxValue, int.MaxValue), format);
                result = regions[0].GetBounds(g);
                // The left inset X is added again on the right so the width covers both sides: X =
                // 1.5 and width 40 give 43.
                result.Width += 2f * result.X;
                regions[0].Dispose();
                regions = null;
            }
        }

        if (ownsFormat)
            format.Dispose();

        return result.Size;
    }

    /// <summary>
    /// Copies GenericTypographic, then measures trailing spaces, turns off clipping and trims at
    /// word boundaries; the caller disposes the result.
    /// </summary>
    private StringFormat ReadTypoUnitStringFormat()
    {
        var stringFormat = new StringFormat(StringFormat.GenericTypographic);
        stringFormat.FormatFlags |= StringFormatFlags.MeasureTrailingSpaces;
        stringFormat.FormatFlags |= StringFormatFlags.NoClip;
        stringFormat.Trimming = StringTrimming.Word;
        return stringFormat;
    }

    /// <summary>
    /// Moves the layout rectangle's Y by the difference between each font's height times
    /// Metrics.wfo / Metrics.wfy, computed on PdfTrueTypeFont wrappers: 12 × 0.8 = 9.6 for the
    /// original and 12 × 0.75 = 9 for the replacement add 0.6 to Y.
    /// </summary>
    private void AdjustLayoutRectangle(Font origianlFont, Font objectFont, ref RectangleF objFontLayout)
    {
        PdfFontBase originalFont = new PdfTrueTypeFont(origianlFont);
        PdfFontBase layoutFont = new PdfTrueTypeFont(objectFont);

        objFontLayout.Y += originalFont.Height * (originalFont.Metrics.wfo / originalFont.Metrics.wfy)
            - layoutFont.Height * (layoutFont.Metrics.wfo / layoutFont.Metrics.wfy);
        originalFont = null;
        layoutFont = null;
    }

    /// <summary>
    /// After the brush, two fields are skipped, then come the character count, the UTF-16 text and
    /// one pic-wide position per character. Each character is drawn alone in a zero-size rectangle
    /// raised by the font's point size, so a glyph at (100, 200) in 12-point type gets a rectangle
    /// at (100, 188).
    /// </summary>
    private void DrawDriverString(byte[] datas, int flags)
    {
        Font font = Objects.uhn(GetObjectId(flags));
        int index = 0;
        int len = RenderContextBase.pic;
        bool isSolidBrush;
        Brush brush = ReadBrushOrColor(datas, ref index, flags, out isSolidBrush);
        BitConverter.ToInt32(datas, index);
        index += RenderContextBase.phz;
        BitConverter.ToInt32(datas, index);
        index += RenderContextBase.phz;
        int length = BitConverter.ToInt32(datas, index);
        index += RenderContextBase.phz;
        char[] chars = Encoding.Unicode.GetChars(datas, index, length * 2);
        index += length * 2;

        for (int i = 0; i < chars.Length; i++)
        {
            char renderChar = chars[i];
            PointF position = ReadPoint(datas, ref index, len);
            RectangleF rectangle = new RectangleF(position.X, position.Y - font.SizeInPoints, 0f, 0f);
            pil().DrawText(renderChar.ToString(), font, brush, rectangle);
        }

        if (isSolidBrush)
        {
            brush.Dispose();
            brush = null;
        }
    }

    /// <summary>
    /// Returns early under the same pil().wej() condition as BeginContainer; the object stored
    /// under the payload's first field is fetched with Objects.uhp and handed to
    /// EndGraphicsContainer, as null when it is not a GraphicsContainer.
    /// </summary>
    private void EndContainer(byte[] dataArray)
    {
        if (pil().wej())
            return;

        if (dataArray == null)
            throw new ArgumentNullException("datas");

        int graphicsIdx = BitConverter.ToInt32(dataArray, 0);
        GraphicsContainer container = Objects.uhp(graphicsIdx) as GraphicsContainer;
        pil().EndGraphicsContainer(container);
    }

    /// <summary>
    /// Bit 0x2000 picks winding over alternate fill. The payload is brush or colour, a pic-wide
    /// tension, a point count and the points, drawn as a filled polygon with that tension.
    /// </summary>
    private void FillClosedCurve(byte[] datas, int flags)
    {
        FillMode fillMode = GetFillMode(flags);
        int index = 0;
        Brush brush = ReadBrushOrColor(datas, ref index, flags);
        float tension = pim(datas, index, RenderContextBase.pic);
        index += RenderContextBase.pic;
        int count = BitConverter.ToInt32(datas, index);
        index += RenderContextBase.phz;
        int len = GetCoordinateSize(flags);
        PointF[] points = ReadPoints(datas, ref index, count, len);
        pil().DrawFilledPolygon(brush, points, fillMode, tension);
    }

    /// <summary>
    /// Brush or colour followed by the bounding rectangle at coordinate width.
    /// </summary>
    private void FillEllipse(byte[] datas, int flags)
    {
        if (datas == null)
            throw new ArgumentNullException("datas");

        int index = 0;
        Brush brush = ReadBrushOrColor(datas, ref index, flags);
        int len = GetCoordinateSize(flags);
        RectangleF rect = ReadRectangleF(datas, ref index, len);
        pil().FillEllipse(brush, rect);
    }

    /// <summary>
    /// The brush is decoded before the path check, and nothing is filled when the flags' id holds
    /// no GraphicsPath.
    /// </summary>
    private void FillPath(byte[] datas, int flags)
    {
        if (datas == null)
            throw new ArgumentNullException("datas");

        GraphicsPath path = Objects.__nd4735e3a265e16eee03f5971(GetObjectId(flags)) as GraphicsPath;
        int index = 0;
        Brush brush = ReadBrushOrColor(datas, ref index, flags);
        if (path == null)
            return;

        pil().FillPath(brush, path);
    }

    /// <summary>
    /// Brush or colour, then pic-wide start and sweep angles and the rectangle, passed to FillPie
    /// as separate components.
    /// </summary>
    private void FillPie(byte[] datas, int flags)
    {
        if (datas == null)
            throw new ArgumentNullException("datas");

        int index = 0;
        Brush brush = ReadBrushOrColor(datas, ref index, flags);
        int len = RenderContextBase.pic;
        float startAngle = pim(datas, index, len);
        index += len;
        float sweepAngle = pim(datas, index, len);
        index += len;
        len = GetCoordinateSize(flags);
        RectangleF rect = ReadRectangleF(datas, ref index, len);
        pil().FillPie(brush, rect.X, rect.Y, rect.Width, rect.Height, startAngle, sweepAngle);
    }

    /// <summary>
    /// Brush or colour, a point count and the points.
    /// </summary>
    private void FillPolygon(byte[] datas, int flags)
    {
        if (datas == null)
            throw new ArgumentNullException("datas");

        int index = 0;
        Brush brush = ReadBrushOrColor(datas, ref index, flags);
        int len = RenderContextBase.phz;
        int count = BitConverter.ToInt32(datas, index);
        index += len;
        len = GetCoordinateSize(flags);
        PointF[] points = ReadPoints(datas, ref index, count, len);
        pil().FillPolygon(brush, points);
    }

    private void FillRects(byte[] datas, int flags)
    {
        if (datas == null)
            throw new ArgumentNullException("datas");

        int index = 0;
        Brush brush = ReadBrushOrColor(datas, ref index, flags);
        int len = RenderContextBase.phz;
        int count = BitConverter.ToInt32(datas, index);
        index += len;
        len = GetCoordinateSize(flags);
        RectangleF[] rects = new RectangleF[count];
        for (int i = 0; i < count; i++)
            rects[i] = ReadRectangleF(datas, ref index, len);

        // While xys is true, each call checks its brush: a non-solid brush, or a solid colour with
        // red, green or blue at 255, clears xys and that call draws nothing. A first fill in solid
        // black draws and keeps the check active; a following white fill is skipped and ends the
        // checking.
        if (xys)
        {
            SolidBrush solidBrush = brush as SolidBrush;
            if (solidBrush == null
                || solidBrush.Color.R == 255
                || solidBrush.Color.G == 255
                || solidBrush.Color.B == 255)
            {
                xys = false;
                return;
            }
        }

        pil().FillRectangles(brush, rects);
    }

    /// <summary>
    /// The brush comes from the payload and the region from the table slot named in the flags; a
    /// missing region skips the fill.
    /// </summary>
    private void FillRegion(byte[] datas, int flags)
    {
        if (datas == null)
            throw new ArgumentNullException("datas");

        int index = 0;
        Brush brush = ReadBrushOrColor(datas, ref index, flags);
        Region region = Objects.__nd4735e3a265e16eee03f5971(GetObjectId(flags)) as Region;
        if (region == null)
            return;

        pil().FillRegion(brush, region);
    }

    /// <summary>
    /// The payload is a six-float matrix; bit 0x2000 of the flags appends it, otherwise it is
    /// prepended.
    /// </summary>
    private void MultiplyWorldTransform(byte[] datas, int flags)
    {
        if (datas == null)
            throw new ArgumentNullException("datas");

        int index = 0;
        int len = RenderContextBase.pic;
        Matrix matrix = ReadTransform(datas, ref index, len);
        MatrixOrder order = GetMatrixOrder(flags);
        pil().MultiplyTransform2(matrix, order);
    }

    /// <summary>
    /// The second byte of the flags selects the object kind and the low byte the slot: flags 0x0203
    /// give type value 0x0200 and id 3. Each reader starts at offset 0; unrecognised types and
    /// readers returning null leave the slot unchanged.
    /// </summary>
    private void ProcessObject(byte[] datas, int flags)
    {
        if (datas == null)
            throw new ArgumentNullException("datas");

        ObjectType type = (ObjectType)(flags & 0xFF00);
        int objectId = GetObjectId(flags);
        int index = 0;
        object value = null;

        switch (type)
        {
            case ObjectType.Brush:
                value = ReadBrush(datas, ref index);
                break;
            case ObjectType.Pen:
                value = ReadPen(datas, ref index);
                break;
            case ObjectType.Path:
                value = ReadPath(datas, ref index);
                break;
            case ObjectType.Region:
                value = ReadRegion(datas, ref index);
                break;
            case ObjectType.Image:
                value = ReadImage(datas, ref index);
                break;
            case ObjectType.Font:
                value = ReadFont(datas, ref index);
                break;
            case ObjectType.StringFormat:
                value = ReadStringFormat(datas, ref index);
                break;
        }

        if (value != null)
            Objects.__nd4735e3a265e16eee03f5971(objectId, value);
    }

    /// <summary>
    /// Two pic-wide floats, dx then dy, translate the clip.
    /// </summary>
    private void OffsetClip(byte[] datas)
    {
        if (datas == null)
            throw new ArgumentNullException("datas");

        int index = 0;
        int len = RenderContextBase.pic;
        float dx = pim(datas, index, len);
        index += len;
        float dy = pim(datas, index, len);
        pil().TranslateClip2(dx, dy);
    }

    private void ResetClip(byte[] dataArray)
    {
        if (dataArray == null)
            throw new ArgumentNullException("datas");

        pil().ResetClip2();
    }

    private void ResetWorldTransform(byte[] dataArray)
    {
        if (dataArray == null)
            throw new ArgumentNullException("datas");

        pil().ResetTransform2();
    }

    /// <summary>
    /// The state stored by SaveGraphics under the payload's first field is fetched with
    /// Objects.uhp; a slot holding something else passes null.
    /// </summary>
    private void RestoreGraphics(byte[] dataArray)
    {
        if (dataArray == null)
            throw new ArgumentNullException("datas");

        int stateIdx = BitConverter.ToInt32(dataArray, 0);
        GraphicsState state = Objects.uhp(stateIdx) as GraphicsState;
        pil().RestoreGraphicsState(state);
    }

    /// <summary>
    /// The angle is the only field; GetMatrixOrder decides on which side of the current transform
    /// the rotation goes.
    /// </summary>
    private void RotateWorldTransform(byte[] datas, int flags)
    {
        if (datas == null)
            throw new ArgumentNullException("datas");

        int len = RenderContextBase.pic;
        float angle = pim(datas, 0, len);
        MatrixOrder order = GetMatrixOrder(flags);
        pil().RotateTransform2(angle, order);
    }

    /// <summary>
    /// Saves the current state and stores it under the index given by the record, the key
    /// RestoreGraphics later reads.
    /// </summary>
    private void SaveGraphics(byte[] dataArray)
    {
        if (dataArray == null)
            throw new ArgumentNullException("datas");

        int objIdx = BitConverter.ToInt32(dataArray, 0);
        Objects.uho(objIdx, pil().SaveGraphicsState());
    }

    private void ScaleWorldTransform(byte[] datas, int flags)
    {
        if (datas == null)
            throw new ArgumentNullException("datas");

        int index = 0;
        int len = RenderContextBase.pic;
        float scaleX = pim(datas, index, len);
        index += len;
        float scaleY = pim(datas, index, len);
        MatrixOrder order = GetMatrixOrder(flags);
        pil().ScaleTransform2(scaleX, scaleY, order);
    }

    /// <summary>
    /// Only validates the payload; no anti-alias setting is applied.
    /// </summary>
    private void SetAntiAliasMode(byte[] dataArray, int flags)
    {
        if (dataArray == null)
            throw new ArgumentNullException("datas");
    }

    /// <summary>
    /// The combine mode comes from bits 8–15 of the flags; a slot without a GraphicsPath sets no
    /// clip.
    /// </summary>
    private void SetClipPath(byte[] dataArray, int flags)
    {
        if (dataArray == null)
            throw new ArgumentNullException("datas");

        CombineMode combineMode = GetCombineMode(flags);
        GraphicsPath path = Objects.__nd4735e3a265e16eee03f5971(GetObjectId(flags)) as GraphicsPath;
        using (path)
        {
            if (path != null)
                pil().SetClip4(path, combineMode);
        }
    }

    /// <summary>
    /// A pic-wide rectangle combined with the current clip using the mode in bits 8–15 of the
    /// flags.
    /// </summary>
    private void SetClipRect(byte[] dataArray, int flags)
    {
        if (dataArray == null)
            throw new ArgumentNullException("datas");

        int index = 0;
        int len = RenderContextBase.pic;
        RectangleF rect = ReadRectangleF(dataArray, ref index, len);
        CombineMode combineMode = GetCombineMode(flags);
        pil().SetClip3(rect, combineMode);
    }

    /// <summary>
    /// A missing region, or one empty when tested against the Graphics that Objects.uhm() returns,
    /// makes the method return without clipping.
    /// </summary>
    private void SetClipRegion(byte[] dataArray, int flags)
    {
        if (dataArray == null)
            throw new ArgumentNullException("datas");

        CombineMode combineMode = GetCombineMode(flags);
        Region region = Objects.__nd4735e3a265e16eee03f5971(GetObjectId(flags)) as Region;
        if (region == null)
            return;

        if (region.IsEmpty(Objects.uhm()))
            return;

        pil().SetClip2(region, combineMode);
    }

    /// <summary>
    /// Accepted and ignored, as are compositing quality, interpolation mode, pixel offset mode and
    /// text contrast below.
    /// </summary>
    private void SetCompositingMode(byte[] datas, int flags)
    {
    }

    private void SetCompositingQuality(byte[] datas, int flags)
    {
    }

    private void SetInterpolationMode(byte[] datas, int flags)
    {
    }

    /// <summary>
    /// The unit comes from the flags and the scale from the first float. World units return at
    /// once; Point is kept and any other unit is passed as Pixel, then pil().wdr receives
    /// pil().wee() times the scale, so 1.5 and 2 give 3.
    /// </summary>
    private void SetPageTransform(byte[] datas, int flags)
    {
        if (datas == null)
            throw new ArgumentNullException("datas");

        GraphicsUnit unit = (GraphicsUnit)flags;
        float scale = BitConverter.ToSingle(datas, 0);
        if (unit == GraphicsUnit.World)
            return;

        PdfGraphicsAdapter adapter = pil();
        adapter.wdr(unit == GraphicsUnit.Point ? unit : GraphicsUnit.Pixel);
        pil().wdr(pil().wee() * scale);
    }

    private void SetPixelOffsetMode(byte[] datas, int flags)
    {
    }

    /// <summary>
    /// Two phz-wide integers, x then y.
    /// </summary>
    private void SetRenderingOrigin(byte[] datas)
    {
        if (datas == null)
            throw new ArgumentNullException("datas");

        int index = 0;
        int len = RenderContextBase.phz;
        int x = BitConverter.ToInt32(datas, index);
        index += len;
        int y = BitConverter.ToInt32(datas, index);
        Point origin = new Point(x, y);
        pil().SetRenderingOrigin(origin);
    }

    private void SetTextContrast(int flags)
    {
    }

    /// <summary>
    /// The whole flags value is cast to TextRenderingHint and set on the object pil().wea()
    /// returns.
    /// </summary>
    private void SetTextRenderingHint(int flags)
    {
        TextRenderingHint hint = (TextRenderingHint)flags;
        pil().wea().TextRenderingHint = hint;
    }

    /// <summary>
    /// No null check here; ReadTransform throws ArgumentNullException for null data.
    /// </summary>
    private void SetWorldTransform(byte[] datas)
    {
        int index = 0;
        int len = RenderContextBase.pic;
        Matrix matrix = ReadTransform(datas, ref index, len);
        pil().wdx(matrix);
    }

    private void TranslateWorldTransform(byte[] datas, int flags)
    {
        if (datas == null)
            throw new ArgumentNullException("datas");

        int index = 0;
        int len = RenderContextBase.pic;
        float dx = pim(datas, index, len);
        index += len;
        float dy = pim(datas, index, len);
        MatrixOrder order = GetMatrixOrder(flags);
        pil().TranslateTransform2(dx, dy, order);
    }

    /// <summary>
    /// Pen layout is version, a skipped field, pen flags, another skipped field, width, then
    /// optional fields in the order of the flag tests below, and the brush last. Each present field
    /// advances index, so the test order must match the record layout. xyr is cleared first so a
    /// cap path from an earlier pen is never reused.
    /// </summary>
    private Pen ReadPen(byte[] datas, ref int index)
    {
        if (datas == null)
            throw new ArgumentNullException("datas");

        xyr = null;
        // Kept because the custom end cap scan below uses it as its stop marker.
        int version = BitConverter.ToInt32(datas, index);
        index += RenderContextBase.phz;
        index += RenderContextBase.phz;
        int len = RenderContextBase.pic;
        PenFlags penFlags = (PenFlags)BitConverter.ToInt32(datas, index);
        index += RenderContextBase.phz;
        index += RenderContextBase.phz;
        float width = pim(datas, index, len);
        index += len;
        // The colour is a placeholder; the paint comes from the brush assigned at the end.
        Pen pen = new Pen(Color.Empty, width);

        if ((penFlags & PenFlags.Transform) != 0)
            pen.Transform = ReadTransform(datas, ref index, RenderContextBase.pic);

        if ((penFlags & PenFlags.StartCap) != 0)
        {
            pen.StartCap = (LineCap)BitConverter.ToInt32(datas, index);
            index += RenderContextBase.phz;
        }

        if ((penFlags & PenFlags.EndCap) != 0)
        {
            pen.EndCap = (LineCap)BitConverter.ToInt32(datas, index);
            index += RenderContextBase.phz;
        }

        if ((penFlags & PenFlags.LineJoin) != 0)
        {
            pen.LineJoin = (LineJoin)BitConverter.ToInt32(datas, index);
            index += RenderContextBase.phz;
        }

        if ((penFlags & PenFlags.MiterLimit) != 0)
        {
            pen.MiterLimit = BitConverter.ToSingle(datas, index);
            index += RenderContextBase.pic;
        }

        if ((penFlags & PenFlags.DashStyle) != 0)
        {
            pen.DashStyle = (DashStyle)BitConverter.ToInt32(datas, index);
            index += RenderContextBase.phz;
        }

        if ((penFlags & PenFlags.DashCap) != 0)
        {
            pen.DashCap = (DashCap)BitConverter.ToInt32(datas, index);
            index += RenderContextBase.phz;
        }

        if ((penFlags & PenFlags.DashOffset) != 0)
        {
            pen.DashOffset = BitConverter.ToSingle(datas, index);
            index += RenderContextBase.pic;
        }

        if ((penFlags & PenFlags.DashPattern) != 0)
            pen.DashPattern = ReadFloats(datas, ref index, RenderContextBase.pic);

        if ((penFlags & PenFlags.Alignment) != 0)
        {
            pen.Alignment = (PenAlignment)BitConverter.ToInt32(datas, index);
            index += RenderContextBase.phz;
        }

        if ((penFlags & PenFlags.CompoundArray) != 0)
            pen.CompoundArray = ReadFloats(datas, ref index, RenderContextBase.pic);

        // A custom start cap is skipped whole using its size field.
        if ((penFlags & PenFlags.CustomStartCap) != 0)
        {
            int capSize = BitConverter.ToInt32(datas, index);
            index += RenderContextBase.phz;
            index += capSize;
        }

        // For a custom end cap four fields are skipped, the base cap is read, and index then steps
        // one phz field at a time until an int equal to version appears; if none does,
        // BitConverter throws past the end and PlayRecord drops the record. The cap path read next
        // is copied into xyr for DrawCurve, and width and EndCap are set again.
        if ((penFlags & PenFlags.CustomEndCap) != 0)
        {
            BitConverter.ToInt32(datas, index);
            index += RenderContextBase.phz;
            index += RenderContextBase.phz;
            index += RenderContextBase.phz;
            index += RenderContextBase.phz;
            LineCap baseCap = (LineCap)BitConverter.ToInt32(datas, index);
            int marker;
            do
            {
                index += RenderContextBase.phz;
                marker = BitConverter.ToInt32(datas, index);
            }
            while (marker != version);

            GraphicsPath path = ReadCustomCapPath(datas, ref index, (int)penFlags);
            xyr = new GraphicsPath(path.PathPoints, path.PathTypes);
            pen.Width = width;
            pen.EndCap = baseCap;
        }

        Brush brush = ReadBrush(datas, ref index);
        pen.Brush = brush;
        return pen;
    }

    /// <summary>
    /// Skips one field, reads the point count, skips another, then reads the points, whose width
    /// comes from bit 0x4000 of the pen flags, and one type byte per point, leaving index after the
    /// type bytes; a count of 3 consumes three points and three bytes.
    /// </summary>
    private GraphicsPath ReadCustomCapPath(byte[] A_0, ref int A_1, int A_2)
    {
        GraphicsPath graphicsPath = null;
        PointF[] pointFs = null;
        int cnt = 0;

        A_1 = A_1 + RenderContextBase.phz;
        cnt = BitConverter.ToInt32(A_0, A_1);
        A_1 = A_1 + RenderContextBase.phz;
        BitConverter.ToInt32(A_0, A_1);
        A_1 = A_1 + RenderContextBase.phz;
        pointFs = ReadPoints(A_0, ref A_1, cnt, GetCoordinateSize(A_2));

        byte[] buffer1 = new byte[cnt];
        Array.Copy(A_0, A_1, buffer1, 0, cnt);

        graphicsPath = new GraphicsPath(pointFs, buffer1);
        A_1 = A_1 + cnt;
        return graphicsPath;
    }

    /// <summary>
    /// Skips the version and reads the image type; type 0 returns null. Raw bitmaps are rebuilt
    /// from their pixel rows, while encoded bitmaps and metafiles are decoded from a stream over
    /// their bytes.
    /// </summary>
    private Image ReadImage(byte[] datas, ref int index)
    {
        if (datas == null)
            throw new ArgumentNullException("datas");

        index = index + RenderContextBase.phz;
        int len = RenderContextBase.phz;
        Image re = null;
        ObjectImageFormat imageType = (ObjectImageFormat)BitConverter.ToInt32(datas, index);
        index = index + len;

        if ((int)imageType == 0)
            return re;

        bool isRawBitmap = false;
        int dataLen = 0;

        if (imageType == ObjectImageFormat.Bitmap)
        {
            int width = BitConverter.ToInt32(datas, index);
            index = index + len;
            int height = BitConverter.ToInt32(datas, index);
            index = index + len;
            int stride = BitConverter.ToInt32(datas, index);
            index = index + len;
            PixelFormat pixelFormat = (PixelFormat)BitConverter.ToInt32(datas, index);
            index = index + len;

            // The bitmap is raw only when width, height and stride are all nonzero; otherwise the
            // bytes after the skipped field are decoded as an encoded image filling the rest of
            // the array.
            isRawBitmap = width != 0 && height != 0 && stride != 0;
            index = index + RenderContextBase.phz;

            if (isRawBitmap)
            {
                // Rejects negative sizes, rows that would run past the array, and rows whose pixel
                // bits exceed the stride: width 10 at 32 bits per pixel needs 320 bits, so the
                // stride must be at least 40 bytes.
                if (width < 0 || height < 0 || stride < 0
                    || (long)stride * height > (long)datas.Length - index
                    || (long)width * Image.GetPixelFormatSize(pixelFormat) > (long)stride * 8)
                    throw new ArgumentOutOfRangeException("datas");

                dataLen = stride * height;
                byte[] buffer1 = new byte[dataLen];
                Array.Copy(datas, index, buffer1, 0, dataLen);
                Bitmap bitmap = new Bitmap(width, height, pixelFormat);
                BitmapData bitmapdata = bitmap.LockBits(new Rectangle(0, 0, width, height), ImageLockMode.ReadWrite, pixelFormat);
                IntPtr ptr = bitmapdata.Scan0;
                // Rows are copied one at a time because the locked bitmap's stride can differ from
                // the record's and can be negative; each copy moves min(stride, |Stride|) bytes
                // into the row starting at row × bitmapdata.Stride.
                int rowLen = Math.Min(stride, Math.Abs(bitmapdata.Stride));
                for (int row = 0; row < height; row++)
                    Marshal.Copy(buffer1, row * stride, IntPtr.Add(ptr, row * bitmapdata.Stride), rowLen);

                bitmap.UnlockBits(bitmapdata);
                re = bitmap;
                buffer1 = null;
            }
            else
            {
                dataLen = datas.Length - index;
            }
        }
        else if (imageType == ObjectImageFormat.Metafile)
        {
            // For a metafile one field is skipped and the next gives the byte length of the data
            // that follows.
            index = index + RenderContextBase.phz;
            dataLen = BitConverter.ToInt32(datas, index);
            index = index + RenderContextBase.phz;
        }

        if (!isRawBitmap)
        {
            // The stream is left open because GDI+ needs the source stream for as long as the
            // image lives. Any other nonzero type leaves dataLen at 0, so Image.FromStream gets an
            // empty stream and throws.
            MemoryStream stream = new MemoryStream(datas, index, dataLen);
            re = Image.FromStream(stream);
        }
        return re;
    }

    /// <summary>
    /// Skips the version, then reads the point count and path flags, whose bit 0x2000 selects
    /// winding fill and bit 0x4000 the coordinate width, followed by the points and one type byte
    /// each. A count of zero or less gives an empty path that still gets the fill mode.
    /// </summary>
    private GraphicsPath ReadPath(byte[] datas, ref int index)
    {
        if (datas == null)
            throw new ArgumentNullException("datas");

        index = index + RenderContextBase.phz;
        GraphicsPath path = null;
        int count = BitConverter.ToInt32(datas, index);
        index = index + RenderContextBase.phz;
        int pathFlags = BitConverter.ToInt32(datas, index);
        index = index + RenderContextBase.phz;
        FillMode fillMode = GetFillMode(pathFlags);

        if (count <= 0)
        {
            path = new GraphicsPath();
        }
        else
        {
            int len = GetCoordinateSize(pathFlags);
            PointF[] pointFs = ReadPoints(datas, ref index, count, len);
            byte[] types = new byte[count];
            Array.Copy(datas, index, types, 0, count);
            path = new GraphicsPath(pointFs, types);
            index = index + count;

            // Type bytes are padded to a four-byte boundary: a count of 5 skips 3 more bytes, a
            // count of 8 skips none.
            int padding = count % 4;
            if (padding > 0)
                index = index + (4 - padding);
        }

        path.FillMode = fillMode;
        return path;
    }

    /// <summary>
    /// The count field is halved to get the number of combine modes, which are stored back to
    /// front; the first node is the base region and each later node is combined in using modes[0],
    /// modes[1] and so on. A count of 4 gives two modes, the first read landing in slot 1.
    /// </summary>
    private Region ReadRegion(byte[] datas, ref int index)
    {
        if (datas == null)
            throw new ArgumentNullException("datas");

        Region region = null;
        index = index + RenderContextBase.phz;
        int len = RenderContextBase.phz;
        int count = BitConverter.ToInt32(datas, index);
        index = index + len;
        count /= 2;
        CombineMode[] combineModes = new CombineMode[count];
        for (int i = 0; i < count; i++)
        {
            CombineMode mode = (CombineMode)BitConverter.ToInt32(datas, index);
            index = index + len;
            combineModes[combineModes.Length - 1 - i] = mode;
        }

        region = ReadRegionNode(datas, ref index, len);
        // With no modes, or no bytes left, the first node alone is the region.
        if (index >= datas.Length || combineModes.Length <= 0)
            return region;

        for (int i = 0; i < combineModes.Length; i++)
        {
            if (index >= datas.Length)
                break;

            Region childRegion = ReadRegionNode(datas, ref index, len);
            region = CombineRegion(region, childRegion, combineModes[i]);
        }
        return region;
    }

    /// <summary>
    /// Skips the version, reads the em size and divides it by pil().wee(), then unit, style, a
    /// skipped field and a name length in characters; nameLength &lt;&lt; 1 is its byte count, so 5
    /// characters take 10 bytes.
    /// </summary>
    private Font ReadWindowsFont(byte[] datas, ref int index)
    {
        if (datas == null)
            throw new ArgumentNullException("datas");

        index = index + RenderContextBase.phz;
        int len = RenderContextBase.pic;
        float emSize = pim(datas, index, len);
        index = index + len;
        emSize = emSize / pil().wee();
        GraphicsUnit unit = (GraphicsUnit)BitConverter.ToInt32(datas, index);
        index = index + RenderContextBase.phz;
        FontStyle style = (FontStyle)BitConverter.ToInt32(datas, index);
        index = index + RenderContextBase.phz;
        index = index + RenderContextBase.phz;
        int nameLength = BitConverter.ToInt32(datas, index);
        index = index + RenderContextBase.phz;
        int h = nameLength << 1;
        char[] chars = Encoding.Unicode.GetChars(datas, index, h);
        index = index + h;
        string fontName = new string(chars);

        return new Font(fontName, emSize, style, unit);
    }

    private Font ReadFont(byte[] datas, ref int index)
    {
        return ReadWindowsFont(datas, ref index);
    }

    /// <summary>
    /// After the version the fields are flags, a skipped field, alignment, line alignment, digit
    /// substitution and its language (low 16 bits kept), first tab offset, hotkey prefix, 12
    /// skipped bytes, trimming, tab stop count and range count, followed by the tab stops and the
    /// ranges.
    /// </summary>
    private StringFormat ReadStringFormat(byte[] datas, ref int index)
    {
        if (datas == null)
            throw new ArgumentNullException("datas");

        index = index + RenderContextBase.phz;
        int len = RenderContextBase.phz;
        StringFormatFlags flags = (StringFormatFlags)BitConverter.ToInt32(datas, index);
        index = index + len;
        StringFormat format = new StringFormat(flags);
        index = index + len;
        format.Alignment = (StringAlignment)BitConverter.ToInt32(datas, index);
        index = index + len;
        format.LineAlignment = (StringAlignment)BitConverter.ToInt32(datas, index);
        index = index + len;
        StringDigitSubstitute substitute = (StringDigitSubstitute)BitConverter.ToInt32(datas, index);
        index = index + len;
        int language = BitConverter.ToInt32(datas, index) & 65535;
        index = index + len;
        format.SetDigitSubstitution(language, substitute);
        float firstTabOffset = BitConverter.ToSingle(datas, index);
        index = index + RenderContextBase.pic;
        format.HotkeyPrefix = (HotkeyPrefix)BitConverter.ToInt32(datas, index);
        index = index + len;
        index = index + 12;
        format.Trimming = (StringTrimming)BitConverter.ToInt32(datas, index);
        index = index + len;
        int tabStopCount = BitConverter.ToInt32(datas, index);
        index = index + len;
        int rangeCount = BitConverter.ToInt32(datas, index);
        index = index + len;

        if (tabStopCount > 0)
        {
            float[] tabStops = new float[tabStopCount];
            for (int i = 0; i < tabStopCount; i++)
            {
                tabStops[i] = BitConverter.ToSingle(datas, index);
                index = index + RenderContextBase.pic;
            }
            format.SetTabStops(firstTabOffset, tabStops);
        }

        if (rangeCount > 0)
        {
            CharacterRange[] ranges = new CharacterRange[rangeCount];
            for (int i = 0; i < rangeCount; i++)
            {
                int first = BitConverter.ToInt32(datas, index);
                index = index + RenderContextBase.phz;
                int last = BitConverter.ToInt32(datas, index);
                index = index + RenderContextBase.phz;
                // Each pair becomes start first and length last − first: 2 and 7 give
                // CharacterRange(2, 5).
                ranges[i] = new CharacterRange(first, last - first);
            }
            format.SetMeasurableCharacterRanges(ranges);
        }

        return format;
    }

    /// <summary>
    /// Skips the version, reads the brush type and hands off to the matching reader; an
    /// unrecognised type returns null, which ProcessObject does not store.
    /// </summary>
    private Brush ReadBrush(byte[] datas, ref int index)
    {
        index = index + RenderContextBase.phz;
        BrushType type = (BrushType)BitConverter.ToInt32(datas, index);
        index = index + RenderContextBase.phz;
        Brush brush = null;

        switch (type)
        {
            case BrushType.SolidBrush:
                Color color = ReadColor(datas, ref index);
                brush = new SolidBrush(color);
                break;
            case BrushType.HatchBrush:
                brush = ReadHatchBrush(datas, ref index);
                break;
            case BrushType.TextureBrush:
                brush = ReadTextureBrush(datas, ref index);
                break;
            case BrushType.PathGradientBrush:
                brush = ReadPathGradientBrush(datas, ref index);
                break;
            case BrushType.LienarGradientBrush:
                brush = ReadLinearGradientBrush(datas, ref index);
                break;
        }

        return brush;
    }

    /// <summary>
    /// Hatch style followed by the foreground and background colours.
    /// </summary>
    private Brush ReadHatchBrush(byte[] datas, ref int index)
    {
        if (datas == null)
            throw new ArgumentNullException("datas");

        int len = RenderContextBase.phz;
        HatchStyle style = (HatchStyle)BitConverter.ToInt32(datas, index);
        index = index + len;
        Color foreColor = ReadColor(datas, ref index);
        Color backColor = ReadColor(datas, ref index);
        return new HatchBrush(style, foreColor, backColor);
    }

    /// <summary>
    /// After flags and wrap mode come a pic-wide rectangle and four colours, of which the first two
    /// build the brush at angle 0. Flag bits then select optional parts in this order: 2 a
    /// transform, 8 blend factors, 4 interpolation colours (only while bytes remain); bit 128 turns
    /// on gamma correction.
    /// </summary>
    private Brush ReadLinearGradientBrush(byte[] datas, ref int index)
    {
        if (datas == null)
            throw new ArgumentNullException("datas");

        int colorCount = 4;
        GradientBrushFlags brushType = ReadBrushType(datas, ref index);
        WrapMode mode = ReadWrapMode(datas, ref index);
        int len = RenderContextBase.pic;
        RectangleF rect = ReadRectangleF(datas, ref index, len);
        Color[] colorArray = new Color[colorCount];
        for (int i = 0; i < colorCount; i++)
            colorArray[i] = ReadColor(datas, ref index);

        LinearGradientBrush brush = new LinearGradientBrush(rect, colorArray[0], colorArray[1], 0f);
        brush.Blend = new Blend();
        brush.WrapMode = mode;

        if (((int)brushType & 2) > 0)
            brush.Transform = ReadTransform(datas, ref index, len);

        if (((int)brushType & 8) > 0)
        {
            float[] positions;
            float[] factors;
            index = ReadBlend(datas, index, RenderContextBase.pic, out positions, out factors);
            Blend blend = new Blend();
            blend.Factors = factors;
            blend.Positions = positions;
            brush.Blend = blend;
        }

        if (((int)brushType & 4) > 0 && index < datas.Length)
            brush.InterpolationColors = ReadColorBlend(datas, ref index, RenderContextBase.pic);

        brush.GammaCorrection = ((int)brushType & 128) > 0;
        return brush;
    }

    /// <summary>
    /// Reads flags, wrap mode, centre colour, centre point, the surround colour count and colours,
    /// skips a field and reads the boundary path, whose points form the brush outline. Transform,
    /// blend, colour blend and focus scales follow in that order when their GradientBrushFlags bits
    /// are set; focus scales come after one skipped field.
    /// </summary>
    private Brush ReadPathGradientBrush(byte[] A_0, ref int A_1)
    {
        if (A_0 == null)
            throw new ArgumentNullException("datas");

        GradientBrushFlags brushType = ReadBrushType(A_0, ref A_1);
        WrapMode wrapMode = ReadWrapMode(A_0, ref A_1);
        Color centerColor = ReadColor(A_0, ref A_1);
        PointF centerPoint = ReadPoint(A_0, ref A_1, RenderContextBase.pic);
        int sourceSize = BitConverter.ToInt32(A_0, A_1);
        A_1 = A_1 + RenderContextBase.phz;

        Color[] surroundColors = new Color[sourceSize];
        for (int i = 0; i < sourceSize; i++)
            surroundColors[i] = ReadColor(A_0, ref A_1);

        BitConverter.ToInt32(A_0, A_1);
        A_1 = A_1 + RenderContextBase.phz;
        GraphicsPath path = ReadPath(A_0, ref A_1);

        PathGradientBrush brush = new PathGradientBrush(path.PathPoints, wrapMode);
        brush.CenterColor = centerColor;
        brush.CenterPoint = centerPoint;
        brush.SurroundColors = surroundColors;
        brush.Blend = new Blend();

        if ((brushType & GradientBrushFlags.Matrix) != 0)
            brush.Transform = ReadTransform(A_0, ref A_1, RenderContextBase.pic);

        if ((brushType & GradientBrushFlags.Blend) != 0)
        {
            float[] positions;
            float[] factors;
            A_1 = ReadBlend(A_0, A_1, RenderContextBase.pic, out positions, out factors);
            Blend blend = new Blend();
            blend.Factors = factors;
            blend.Positions = positions;
            brush.Blend = blend;
        }

        if ((brushType & GradientBrushFlags.ColorBlend) != 0)
            brush.InterpolationColors = ReadColorBlend(A_0, ref A_1, RenderContextBase.pic);

        if ((brushType & GradientBrushFlags.FocusScales) != 0)
        {
            A_1 = A_1 + RenderContextBase.phz;
            brush.FocusScales = ReadPoint(A_0, ref A_1, RenderContextBase.pic);
        }

        return brush;
    }

    /// <summary>
    /// Flag bit 2 marks a transform, which precedes the image in the data, so it is read first and
    /// applied once the brush exists.
    /// </summary>
    private Brush ReadTextureBrush(byte[] A_0, ref int A_1)
    {
        int brushFlags = BitConverter.ToInt32(A_0, A_1);
        A_1 = A_1 + RenderContextBase.phz;
        bool hasTransform = (brushFlags & 2) != 0;
        WrapMode wrapMode = ReadWrapMode(A_0, ref A_1);
        Matrix matrix = null;

        if (hasTransform)
            matrix = ReadTransform(A_0, ref A_1, RenderContextBase.pic);

        Image image = ReadImage(A_0, ref A_1);
        TextureBrush brush = new TextureBrush(image, wrapMode);

        if (hasTransform)
            brush.Transform = matrix;

        return brush;
    }

    /// <summary>
    /// Bit 0x4000 selects pia-wide coordinates, otherwise pic: flags 0x4203 use pia and 0x0203 use
    /// pic.
    /// </summary>
    private int GetCoordinateSize(int flags)
    {
        if ((flags & 16384) != 0)
            return RenderContextBase.pia;

        return RenderContextBase.pic;
    }

    private WrapMode ReadWrapMode(byte[] A_0, ref int A_1)
    {
        int num2 = BitConverter.ToInt32(A_0, A_1);
        A_1 = A_1 + RenderContextBase.phz;
        return (WrapMode)num2;
    }

    private GradientBrushFlags ReadBrushType(byte[] datas, ref int sz)
    {
        int num = BitConverter.ToInt32(datas, sz);
        sz = sz + RenderContextBase.phz;
        return (GradientBrushFlags)num;
    }

    /// <summary>
    /// Returns the new offset instead of using a ref parameter. Reads a count, then that many
    /// positions and that many factors at pic width, and sorts positions with their factors as
    /// pairs: positions [1, 0] with factors [0.2, 0.8] become [0, 1] and [0.8, 0.2].
    /// </summary>
    private int ReadBlend(byte[] datas, int index, int len, out float[] positions, out float[] factors)
    {
        int offset = index;
        int count = BitConverter.ToInt32(datas, offset);
        offset += RenderContextBase.phz;
        positions = new float[count];
        factors = new float[count];

        for (int i = 0; i < count; i++)
        {
            positions[i] = pim(datas, offset, RenderContextBase.pic);
            offset += RenderContextBase.pic;
        }

        for (int i = 0; i < count; i++)
        {
            factors[i] = pim(datas, offset, RenderContextBase.pic);
            offset += RenderContextBase.pic;
        }

        Array.Sort<float, float>(positions, factors);
        return offset;
    }

    /// <summary>
    /// A count, that many positions at len width, then that many colours; the sort keeps each
    /// colour paired with its position.
    /// </summary>
    private ColorBlend ReadColorBlend(byte[] datas, ref int index, int len)
    {
        int count = BitConverter.ToInt32(datas, index);
        index = index + RenderContextBase.phz;
        float[] positions = new float[count];
        for (int i = 0; i < count; i++)
        {
            positions[i] = pim(datas, index, len);
            index = index + len;
        }

        Color[] colors = new Color[count];
        for (int i = 0; i < count; i++)
            colors[i] = ReadColor(datas, ref index);

        ColorBlend blend = new ColorBlend(count);
        Array.Sort<float, Color>(positions, colors);
        blend.Positions = positions;
        blend.Colors = colors;
        return blend;
    }

    /// <summary>
    /// Reads count points back to back; a count of 0 returns an empty array and a negative count
    /// throws OverflowException when the array is allocated.
    /// </summary>
    private PointF[] ReadPoints(byte[] datas, ref int index, int count, int dst)
    {
        PointF[] pointFs = new PointF[count];
        int num = 0;
        while (num < count)
        {
            pointFs[num] = ReadPoint(datas, ref index, dst);
            num++;
        }

        return pointFs;
    }

    private PointF ReadPoint(byte[] datas, ref int index, int len)
    {
        float x = pim(datas, index, len);
        index = index + len;
        float y = pim(datas, index, len);
        index = index + len;
        PointF pointf = new PointF(x, y);
        return pointf;
    }

    /// <summary>
    /// Fields are x, y, width and height, each len bytes wide.
    /// </summary>
    private RectangleF ReadRectangleF(byte[] datas, ref int index, int len)
    {
        float x;
        float y;
        float width;
        float height;

        if (datas == null)
            throw new ArgumentNullException("datas");

        x = pim(datas, index, len);
        index = index + len;
        y = pim(datas, index, len);
        index = index + len;
        width = pim(datas, index, len);
        index = index + len;
        height = pim(datas, index, len);
        index = index + len;
        return new RectangleF(x, y, width, height);
    }

    /// <summary>
    /// Reads at index without advancing it, so callers that need the following field must move
    /// index themselves.
    /// </summary>
    private int ReadInt32(byte[] datas, ref int index)
    {
        int num = BitConverter.ToInt32(datas, index);
        return num;
    }

    /// <summary>
    /// Colour bytes are stored blue, green, red, alpha: 0x10, 0x20, 0x30, 0xFF give A 255, R 0x30,
    /// G 0x20, B 0x10. Index advances by four.
    /// </summary>
    private Color ReadColor(byte[] datas, ref int index)
    {
        byte num;
        byte num2;
        byte num3;
        byte num4;
        Color color;
        if (datas == null)
        {
            throw new ArgumentNullException("datas");
        }

        num = datas[index];
        index = index + 1;
        num2 = datas[index];
        index = index + 1;
        num3 = datas[index];
        index = index + 1;
        num4 = datas[index];
        index = index + 1;
        color = Color.FromArgb(num4, num3, num2, num);
        return color;
    }

    /// <summary>
    /// Six floats in Matrix constructor order m11, m12, m21, m22, dx, dy.
    /// </summary>
    private Matrix ReadTransform(byte[] datas, ref int index, int len)
    {
        if (datas == null)
            throw new ArgumentNullException("datas");

        float[] elements = new float[6];
        for (int i = 0; i < elements.Length; i++)
        {
            elements[i] = pim(datas, index, len);
            index = index + len;
        }

        return new Matrix(elements[0], elements[1], elements[2], elements[3], elements[4], elements[5]);
    }

    /// <summary>
    /// Bits 8–15 hold the mode: flags 0x0103 give 1, which System.Drawing's CombineMode defines as
    /// Intersect.
    /// </summary>
    private CombineMode GetCombineMode(int flags)
    {
        int combineMode = (flags >> 8) & 255;
        return (CombineMode)combineMode;
    }

    /// <summary>
    /// Bit 0x2000 of the flags appends, otherwise prepends.
    /// </summary>
    private MatrixOrder GetMatrixOrder(int flags)
    {
        if ((flags & 0x2000) != 0)
            return MatrixOrder.Append;

        return MatrixOrder.Prepend;
    }

    /// <summary>
    /// A phz-wide count followed by that many floats of width len.
    /// </summary>
    private float[] ReadFloats(byte[] datas, ref int index, int len)
    {
        if (datas == null)
            throw new ArgumentNullException("datas");

        int count = BitConverter.ToInt32(datas, index);
        index = index + RenderContextBase.phz;
        float[] values = new float[count];
        for (int i = 0; i < count; i++)
        {
            values[i] = pim(datas, index, len);
            index = index + len;
        }
        return values;
    }

    /// <summary>
    /// A size field is skipped before the embedded path.
    /// </summary>
    private GraphicsPath ReadRegionPath(byte[] datas, ref int index, int len)
    {
        if (datas == null)
            throw new ArgumentNullException("datas");

        BitConverter.ToInt32(datas, index);
        index = index + RenderContextBase.phz;
        return ReadPath(datas, ref index);
    }

    /// <summary>
    /// The leading int picks the node kind; an unrecognised kind returns null, which CombineRegion
    /// rejects with ArgumentNullException.
    /// </summary>
    private Region ReadRegionNode(byte[] datas, ref int index, int len)
    {
        if (datas == null)
            throw new ArgumentNullException("datas");

        Region region = null;
        ObjectRegionInitState state = (ObjectRegionInitState)BitConverter.ToInt32(datas, index);
        index = index + RenderContextBase.phz;

        switch (state)
        {
            case ObjectRegionInitState.Rectangle:
                RectangleF rect = ReadRectangleF(datas, ref index, len);
                region = new Region(rect);
                break;
            case ObjectRegionInitState.GraphpicsPath:
                GraphicsPath path = ReadRegionPath(datas, ref index, len);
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
        }

        return region;
    }

    /// <summary>
    /// Replace returns a clone of other and leaves region untouched; the remaining modes change
    /// region in place and return it, and an unlisted mode returns it unchanged.
    /// </summary>
    private Region CombineRegion(Region region, Region other, CombineMode combineMode)
    {
        if (region == null)
            throw new ArgumentNullException(PdfNamedAction.b("", 7));

        if (other == null)
            throw new ArgumentNullException(PdfNamedAction.b("", 7));

        switch (combineMode)
        {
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
    /// The low 8 bits are the object table slot: flags 0x4203 give 3.
    /// </summary>
    private int GetObjectId(int flags)
    {
        return flags & 255;
    }

    /// <summary>
    /// Bit 0x8000 means the payload holds an inline colour rather than a brush id.
    /// </summary>
    private bool IsColorFlag(int flags)
    {
        return (flags & 32768) > 0;
    }

    /// <summary>
    /// Bit 0x2000 selects winding, otherwise alternate.
    /// </summary>
    private FillMode GetFillMode(int flags)
    {
        if ((flags & 0x2000) != 0)
            return FillMode.Winding;

        return FillMode.Alternate;
    }

    /// <summary>
    /// With bit 0x8000 set a new SolidBrush is made from the inline colour; otherwise the field is
    /// a table id resolved through Objects.uhm. Either way index moves past the field.
    /// </summary>
    private Brush ReadBrushOrColor(byte[] A_0, ref int A_1, int A_2)
    {
        if (IsColorFlag(A_2))
        {
            Color color = ReadColor(A_0, ref A_1);
            return new SolidBrush(color);
        }

        int num = BitConverter.ToInt32(A_0, A_1);
        A_1 = A_1 + RenderContextBase.phz;
        return Objects.uhm(num);
    }

    /// <summary>
    /// Same as the three-argument form, and reports through A_3 whether the brush was created here
    /// (true) or belongs to the table (false), so DrawString and DrawDriverString dispose only
    /// their own.
    /// </summary>
    private Brush ReadBrushOrColor(byte[] A_0, ref int A_1, int A_2, out bool A_3)
    {
        Brush funcEndCallback;

        if (IsColorFlag(A_2))
        {
            Color color = ReadColor(A_0, ref A_1);
            funcEndCallback = new SolidBrush(color);
            A_3 = true;

            return funcEndCallback;
        }

        int num = BitConverter.ToInt32(A_0, A_1);
        A_1 = A_1 + RenderContextBase.phz;
        funcEndCallback = Objects.uhm(num);
        A_3 = false;

        return funcEndCallback;
    }

    /// <summary>
    /// Four phz-wide integers in the order x, y, width, height.
    /// </summary>
    private Rectangle ReadRectangle(byte[] A_0, ref int A_1)
    {
        int num = RenderContextBase.phz;

        int x = BitConverter.ToInt32(A_0, A_1); A_1 = A_1 + num;
        int y = BitConverter.ToInt32(A_0, A_1); A_1 = A_1 + num;
        int width = BitConverter.ToInt32(A_0, A_1); A_1 = A_1 + num;
        int height = BitConverter.ToInt32(A_0, A_1); A_1 = A_1 + num;

        Rectangle rectangle = new Rectangle(x, y, width, height);

        return rectangle;
    }

    /// <summary>
    /// A GetDC record in a metafile whose pip() type is not EmfPlusDual turns on xyq and goes no
    /// further here. While xyq is set, records with type values 1–122, the plain EMF range of
    /// EmfPlusRecordType, go to the five-argument __n6b51d431df5d7f141cbececc overload, and the
    /// first record outside that range clears xyq. PlayRecord still dispatches every record
    /// afterwards.
    /// </summary>
    private void Play(EmfPlusRecordType recordType, int flags, int dataSize, IntPtr data, PlayRecordCallback callbackData)
    {
        if (recordType == EmfPlusRecordType.GetDC && pip() != MetafileType.EmfPlusDual)
        {
            xyq = true;
            return;
        }

        if (!xyq)
            return;

        bool isGdiRecord = (int)recordType >= 1 && (int)recordType <= 122;
        if (isGdiRecord)
            __n6b51d431df5d7f141cbececc(recordType, flags, dataSize, data, callbackData);
        else
            xyq = false;
    }

    /// <summary>
    /// Rejects only NaN components; infinite, negative and zero values pass.
    /// </summary>
    private bool IsValidRectangle(RectangleF rect)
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
    /// Returns null for null, non-Bitmap and PNG images, when no encoder matches the MIME type from
    /// PdfNamedAction.b("", 9), or when saving fails; otherwise returns a new MemoryStream holding
    /// the image saved at quality 100, which the caller disposes.
    /// </summary>
    private MemoryStream ConvertImageToStream(Image image)
    {
        if (image == null)
            return null;

        if (!(image is Bitmap))
            return null;

        if (image.RawFormat.Equals(ImageFormat.Png))
            return null;

        MemoryStream stream = new MemoryStream();
        EncoderParameter encoderParameter = new EncoderParameter(System.Drawing.Imaging.Encoder.Quality, (byte)100);
        EncoderParameters encoderParameters = new EncoderParameters(1);
        encoderParameters.Param[0] = encoderParameter;
        ImageCodecInfo[] imageEncoders = ImageCodecInfo.GetImageEncoders();
        ImageCodecInfo imageCodecInfo = null;

        for (int i = 0; i < imageEncoders.Length; i++)
        {
            if (imageEncoders[i].MimeType == PdfNamedAction.b("", 9))
            {
                imageCodecInfo = imageEncoders[i];
                break;
            }
        }

        if (imageCodecInfo == null)
        {
            stream.Dispose();
            stream = null;
            return stream;
        }

        try
        {
            try
            {
                // A failed save disposes the stream and returns null, and the caller then draws
                // the original image.
                image.Save(stream, imageCodecInfo, encoderParameters);
            }
            catch
            {
                stream.Dispose();
                stream = null;
            }
        }
        finally
        {
            encoderParameter.Dispose();
            encoderParameter = null;
            imageCodecInfo = null;
        }

        return stream;
    }

    /// <summary>
    /// True when any UTF-16 code unit lies in U+0900–U+097F, the Unicode Devanagari block.
    /// </summary>
    private bool ContainsDevanagari(string str)
    {
        string text = str;
        for (int i = 0; i < text.Length; i++)
        {
            char unichar = text[i];
            if (unichar >= 2304 && unichar <= 2431)
                return true;
        }

        return false;
    }
}

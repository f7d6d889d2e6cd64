/*
 * Replays the records of a GDI+ metafile and turns each one into a call on the object returned by
 * qal(), starting a canvas at the header and ending it at end of file. GDI+ calls PlayRecord once
 * per record. It copies the record bytes into a managed array and routes them by record type.
 * Object records decode pens, brushes, paths, regions, images, fonts and string formats and store
 * them in a lazily created table, keyed by the low byte of the flags. Later drawing records find
 * those objects again through the same key, so an object must be defined before a record refers to
 * it. The table, the custom end-cap path from the last pen read, a dual-mode flag and a first-fill
 * flag persist between callbacks for one playback.
 */
using LanvoDex.Graphics;
using LanvoDex.Graphics.Images.Metafiles;
using System;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Drawing.Imaging;
using System.Drawing.Text;
using System.IO;
using System.Runtime.InteropServices;
using System.Text;

/// <summary>
/// Supplies its enumeration callback through CreateEnumProc. Every field used here keeps state
/// across records for a single playback. The parameterless __n6b51d431df5d7f141cbececc override
/// releases the object table and the cap path.
/// </summary>
internal class PdfMetafileRenderer : MetafileRecordPlayer
{
    #region Constructors

    /// <summary>
    /// Keeps the metafile type for RecordType. Creates one PdfUnitConvertor from the frame width
    /// and one from the frame height. zrx starts true, and FillRects reads it and clears it on its
    /// first qualifying fill.
    /// </summary>
    public PdfMetafileRenderer(MetafileType type, SizeF frameSize)
        : base(frameSize)
    {
        this.zrx = true;
        this.zru = type;
        this.zrs = new PdfUnitConvertor(frameSize.Width);
        this.zrt = new PdfUnitConvertor(frameSize.Height);
    }

    /// <summary>
    /// Hands the adapter straight to the base class. zru is never assigned on this path, so
    /// RecordType returns the enum's default value for renderers built this way.
    /// </summary>
    public PdfMetafileRenderer(PdfGraphicsAdapter graphics, SizeF frameSize)
        : base(graphics)
    {
        this.zrx = true;
        this.zrs = new PdfUnitConvertor(frameSize.Width);
        this.zrt = new PdfUnitConvertor(frameSize.Height);
    }

    #endregion

    #region PropertyMethods

    [System.Runtime.CompilerServices.SpecialName]
    public override MetafileType RecordType()
    {
        return zru;
    }

    [System.Runtime.CompilerServices.SpecialName]
    private ObjectTable4 GetObjectTable()
    {
        if (zrr == null)
        {
            zrr = new ObjectTable4();
        }
        return zrr;
    }
    #endregion

    #region Methods

    /// <summary>
    /// Runs the base cleanup first, then disposes the object table and the cap path kept from the
    /// last pen. Both fields are set to null, so a later record sees a fresh state rather than
    /// disposed objects.
    /// </summary>
    public override void __n6b51d431df5d7f141cbececc()
    {
        base.__n6b51d431df5d7f141cbececc();
        if (zrr != null)
        {
            zrr.Dispose();
            zrr = null;
        }
        if (zrw != null)
        {
            zrw.Dispose();
            zrw = null;
        }
    }

    /// <summary>
    /// Wraps PlayRecord in the delegate type that Graphics.EnumerateMetafile expects, so each
    /// record of the metafile arrives at PlayRecord in file order.
    /// </summary>
    protected override Graphics.EnumerateMetafileProc CreateEnumProc()
    {
        return new Graphics.EnumerateMetafileProc(PlayRecord);
    }

    #region PlayRecordMethod

    /// <summary>
    /// Record handlers all take the copied byte array, and most also take the raw flags. The object
    /// id, coordinate width, combine mode or color bit come from those flags, depending on the
    /// record.
    /// </summary>
    private bool PlayRecord(EmfPlusRecordType recordType, int flags, int dataSize, IntPtr data, PlayRecordCallback callbackData)
    {
        // The array always has dataSize bytes. When the pointer is zero it stays zero-filled, so a
        // handler reads zeros for fixed fields or runs past the end. Either way the catch below
        // absorbs the failure.
        byte[] dataArray = new byte[dataSize];
        if (data != IntPtr.Zero)
        {
            Marshal.Copy(data, dataArray, 0, dataSize);
        }
        // Runs before the switch for every record, so the dual-mode flag is updated even for
        // records the switch handles itself.
        CheckDualMode(recordType, flags, dataSize, data, callbackData);
        // Any exception from a handler or from the checks in CheckCount is swallowed here. A
        // malformed record is dropped and enumeration moves on to the next record.
        try
        {
            switch (recordType)
            {
                case EmfPlusRecordType.EmfHeader:
                    HandleEmfHeader(dataArray);
                    break;

                case EmfPlusRecordType.EmfEof:
                    // The EMF end-of-file record and the EMF+ EndOfFile record both close the
                    // canvas through EndPage.
                    EndPage();
                    break;

                case EmfPlusRecordType.Header:
                    HandleHeader(dataArray, flags);
                    break;

                case EmfPlusRecordType.EndOfFile:
                    EndPage();
                    break;

                case EmfPlusRecordType.Object:
                    HandleObject(dataArray, flags);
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
                    // A page transform is applied only while qal().xpx() returns false.
                    // qal().xpm(true) is called just before the transform is applied.
                    if (!qal().xpx())
                    {
                        qal().xpm(true);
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
                    // Record types without a handler go to the base overload with the raw
                    // arguments. When it returns false, the exception thrown here is caught below,
                    // so the record is simply skipped.
                    if (!__n6b51d431df5d7f141cbececc(recordType, flags, dataSize, data, callbackData))
                        throw new Exception("Invalid record type");
                    break;
            }
        }
        catch
        {
        }
        // Returning true tells GDI+ to continue the enumeration, so playback never stops early,
        // even after a failed record.
        return true;
    }
    #endregion

    #region HandleRecordMethods

    /// <summary>
    /// The header bytes are not parsed. Only qat() and qar() are consulted: a unit other than
    /// Display and a scale other than 1 are passed on through the two xpg overloads.
    /// </summary>
    private void HandleHeader(byte[] header, int flags)
    {
        if (qat() != GraphicsUnit.Display)
            qal().xpg(qat());
        if (qar() != 1f)
            qal().xpg(qar());
    }

    /// <summary>
    /// Reads the bounds rectangle and skips a second rectangle and ten ints. It then works out a
    /// scale from the target size to the bounds, records that transform, and opens the canvas.
    /// </summary>
    private void HandleEmfHeader(byte[] data)
    {
        if (data == null) throw new ArgumentNullException("argument_null");
        int intSize = DataSizes.qaa;
        int offset = 0;
        Rectangle bounds = ReadRectangle(data, ref offset);
        // The second rectangle and the ten integers are read only to advance the offset. Their
        // values are discarded.
        ReadRectangle(data, ref offset);
        for (int i = 0; i < 10; i++)
        {
            BitConverter.ToInt32(data, offset);
            offset += intSize;
        }
        PointF location = bounds.Location;
        // A bounds rectangle that does not start at the origin is widened and heightened by one
        // and moved to (0,0). Its old location stays in location for the code below. For example,
        // bounds (10,20,300,400) become (0,0,301,401) with location (10,20).
        if (location != PointF.Empty)
        {
            bounds.Width += 1;
            bounds.Height += 1;
            bounds.Location = Point.Empty;
        }
        // When qal().xpy() is true the target size is the bounds itself, which makes both scales
        // 1. Otherwise it is the size of qal().xpo().
        SizeF size = qal().xpy() ? (SizeF)bounds.Size : qal().xpo().Size;
        // Exact equality yields 1 and avoids a division. For example, a target width of 100
        // against a bounds width of 200 gives scaleX 0.5.
        float scaleX = size.Width == bounds.Width ? 1f : size.Width / bounds.Width;
        float scaleY = size.Height + location.Y == bounds.Height ? 1f : size.Height / bounds.Height;
        PointF origin = PointF.Empty;
        if (location != PointF.Empty)
        {
            // With a negative X the offset is added to the target width first. For example, width
            // 100, location X -20 and bounds width 160 give (100-20)/160 = 0.5.
            if (location.X < 0f)
                scaleX = size.Width + location.X == bounds.Width ? 1f : (size.Width + location.X) / bounds.Width;
            if (location.Y < 0f)
                scaleY = size.Width + location.Y == bounds.Height ? 1f : (size.Height + location.Y) / bounds.Height;
            // The origin moves the picture back by its offset plus two units. A location of
            // (10,20) gives an origin of (-8,-18).
            origin = new PointF(-location.X + 2f, -location.Y + 2f);
        }
        // The transform is recorded only when neither coordinate is negative, so the scales worked
        // out for negative offsets are computed but not applied here.
        if (location.X >= 0f && location.Y >= 0f)
        {
            qal().RecordTransform(origin, new SizeF(scaleX, scaleY));
        }
        // The canvas opens only after the transform has been recorded, so the drawing records that
        // follow see it.
        BeginPage();
    }

    private void BeginPage()
    {
        qal().BeginCanvas();
    }

    private void EndPage()
    {
        qal().EndCanvas();
    }

    /// <summary>
    /// Ignored while qal().xpy() is true. Otherwise it reads the destination and source rectangles
    /// as floats and takes the unit from the whole flags value. The container returned by qal().xpk
    /// is stored under the stack index so that EndContainer can find it.
    /// </summary>
    private void BeginContainer(byte[] data, int flags)
    {
        if (qal().xpy())
            return;
        if (data == null) throw new ArgumentNullException("argument_null");
        int offset = 0;
        int floatSize = DataSizes.qac;
        RectangleF destRect = ReadRectangleF(data, ref offset, floatSize);
        RectangleF srcRect = ReadRectangleF(data, ref offset, floatSize);
        GraphicsUnit unit = (GraphicsUnit)flags;
        GraphicsContainer container = qal().xpk(destRect, srcRect, unit);
        // The stack index follows the two rectangles. PeekInt32 does not move the offset, which is
        // fine because nothing is read after it.
        int stackIndex = PeekInt32(data, ref offset);
        GetObjectTable().vrt(stackIndex, (object)container);
    }

    /// <summary>
    /// The record holds only the stack index at offset zero. The container from qal().xqg() is
    /// stored under that index for the matching EndContainer.
    /// </summary>
    private void BeginContainerNoParams(byte[] data)
    {
        if (data == null) throw new ArgumentNullException("argument_null");
        GraphicsContainer container = qal().xqg();
        int offset = 0;
        int stackIndex = PeekInt32(data, ref offset);
        GetObjectTable().vrt(stackIndex, (object)container);
    }

    /// <summary>
    /// The record is one four-byte color in blue, green, red, alpha byte order. It is handed to
    /// qal().xpk as the clear color.
    /// </summary>
    private void Clear(byte[] data)
    {
        if (data == null) throw new ArgumentNullException("argument_null");
        int offset = 0;
        Color color = ReadColor(data, ref offset);
        qal().xpk(color);
    }

    /// <summary>
    /// The pen id is the low byte of the flags, and a missing or non-pen entry skips the record.
    /// The two angles are always float-sized, while the bounding rectangle uses the width picked by
    /// the compressed-coordinate bit.
    /// </summary>
    private void DrawArc(byte[] data, int flags)
    {
        if (data == null) throw new ArgumentNullException("argument_null");
        Pen pen = GetObjectTable().__nd4735e3a265e16eee03f5971(GetObjectId(flags)) as Pen;
        if (pen == null)
            return;
        int size = DataSizes.qac;
        int offset = 0;
        float startAngle = qam(data, offset, size); offset += size;
        float sweepAngle = qam(data, offset, size); offset += size;
        size = GetCoordinateSize(flags);
        RectangleF rect = ReadRectangleF(data, ref offset, size);
        qal().xpg(pen, rect, startAngle, sweepAngle);
    }

    /// <summary>
    /// Layout is a point count followed by that many points whose width comes from the flags.
    /// ReadPoints checks the count against the remaining bytes before allocating.
    /// </summary>
    private void DrawBeziers(byte[] data, int flags)
    {
        if (data == null) throw new ArgumentNullException("argument_null");
        Pen pen = GetObjectTable().__nd4735e3a265e16eee03f5971(GetObjectId(flags)) as Pen;
        if (pen == null)
            return;
        int offset = 0;
        int count = BitConverter.ToInt32(data, offset); offset += DataSizes.qaa;
        int dataSize = GetCoordinateSize(flags);
        PointF[] points = ReadPoints(data, ref offset, count, dataSize);
        qal().xpm(pen, points);
    }

    /// <summary>
    /// The pen comes from the flags id. The tension is followed by the point count and then the
    /// points. The winding fill mode is fixed here and does not depend on any flag bit.
    /// </summary>
    private void DrawClosedCurve(byte[] data, int flags)
    {
        Pen pen = GetObjectTable().__nd4735e3a265e16eee03f5971(GetObjectId(flags)) as Pen;
        int offset = 0;
        float tension = qam(data, offset, DataSizes.qaa); offset += DataSizes.qaa;
        int count = BitConverter.ToInt32(data, offset); offset += DataSizes.qaa;
        PointF[] points = ReadPoints(data, ref offset, count, GetCoordinateSize(flags));
        PdfFillMode fillMode = PdfFillMode.Winding;
        qal().xpk(pen, points, tension, fillMode);
    }

    /// <summary>
    /// Reads the tension, a curve offset and one more value that is discarded, then the point count
    /// and the points. The offset is truncated to an int when passed on.
    /// </summary>
    private void DrawCurve(byte[] data, int flags)
    {
        if (data == null) throw new ArgumentNullException("argument_null");
        Pen pen = GetObjectTable().__nd4735e3a265e16eee03f5971(GetObjectId(flags)) as Pen;
        int offset = 0;
        float tension = qam(data, offset, DataSizes.qaa); offset += DataSizes.qaa;
        float curveOffset = qam(data, offset, DataSizes.qaa); offset += DataSizes.qaa;
        qam(data, offset, DataSizes.qaa); offset += DataSizes.qaa;
        int count = BitConverter.ToInt32(data, offset); offset += DataSizes.qaa;
        PointF[] points = ReadPoints(data, ref offset, count, GetCoordinateSize(flags));
        PointF[] capPoints = null;
        // zrw is the cap path saved by the most recent ReadPen that had a custom end cap. A curve
        // therefore uses the cap of the last pen decoded, which may not be the pen looked up
        // above.
        if (zrw != null)
        {
            capPoints = zrw.PathPoints;
        }
        qal().xpk(pen, points, capPoints, (int)curveOffset, 1, tension);
    }

    private void DrawEllipse(byte[] data, int flags)
    {
        if (data == null) throw new ArgumentNullException("argument_null");
        Pen pen = GetObjectTable().__nd4735e3a265e16eee03f5971(GetObjectId(flags)) as Pen;
        if (pen == null)
            return;
        int offset = 0;
        RectangleF rect = ReadRectangleF(data, ref offset, GetCoordinateSize(flags));
        qal().xpk(pen, rect);
    }

    /// <summary>
    /// The image id comes from the flags. The data holds an unused leading int, the source unit, a
    /// float source rectangle and a destination rectangle whose width follows the
    /// compressed-coordinate bit.
    /// </summary>
    private void DrawImage(byte[] data, int flags)
    {
        if (data == null) throw new ArgumentNullException("argument_null");
        Image image = GetObjectTable().__nd4735e3a265e16eee03f5971(GetObjectId(flags)) as Image;
        if (image == null)
            return;
        int offset = 0;
        int size = DataSizes.qaa;
        // The first integer is skipped, so no image attributes are applied on this path.
        offset += size;
        GraphicsUnit unit = (GraphicsUnit)BitConverter.ToInt32(data, offset);
        offset += size;
        size = DataSizes.qac;
        RectangleF srcRect = ReadRectangleF(data, ref offset, size);
        size = GetCoordinateSize(flags);
        RectangleF destRect = ReadRectangleF(data, ref offset, size);
        // Bitmaps that can be re-encoded are drawn from a JPEG copy, which is disposed together
        // with its stream once drawing returns. Any other image is drawn as stored.
        MemoryStream stream = ReencodeAsJpeg(image);
        if (stream == null)
        {
            qal().xpk(image, destRect, srcRect, unit);
            return;
        }
        Image jpegImage = Image.FromStream(stream);
        qal().xpk(jpegImage, destRect, srcRect, unit);
        jpegImage.Dispose();
        stream.Dispose();
    }

    /// <summary>
    /// Like DrawImage but with a destination given as points. The leading integer here is an
    /// image-attributes id that is looked up in the object table.
    /// </summary>
    private void DrawImagePoints(byte[] data, int flags)
    {
        if (data == null) throw new ArgumentNullException("argument_null");
        Image image = GetObjectTable().__nd4735e3a265e16eee03f5971(GetObjectId(flags)) as Image;
        if (image == null)
            return;
        int offset = 0;
        int size = DataSizes.qaa;
        int attributesId = BitConverter.ToInt32(data, offset);
        offset += size;
        // A negative id means no attributes, and an id whose entry is not an ImageAttributes also
        // yields null.
        ImageAttributes attributes = attributesId >= 0
            ? GetObjectTable().__nd4735e3a265e16eee03f5971(attributesId) as ImageAttributes
            : null;
        GraphicsUnit unit = (GraphicsUnit)BitConverter.ToInt32(data, offset);
        offset += size;
        size = DataSizes.qac;
        RectangleF srcRect = ReadRectangleF(data, ref offset, size);
        int count = BitConverter.ToInt32(data, offset);
        offset += size;
        size = GetCoordinateSize(flags);
        PointF[] points = ReadPoints(data, ref offset, count, size);
        MemoryStream stream = ReencodeAsJpeg(image);
        if (stream == null)
        {
            qal().DrawImageInParallelogram(image, points, srcRect, unit, attributes);
            return;
        }
        Image jpegImage = Image.FromStream(stream);
        qal().DrawImageInParallelogram(jpegImage, points, srcRect, unit, attributes);
        jpegImage.Dispose();
        stream.Dispose();
    }

    /// <summary>
    /// Layout is a point count followed by the points. An unknown pen id skips the record before
    /// any bytes are read.
    /// </summary>
    private void DrawLines(byte[] data, int flags)
    {
        if (data == null) throw new ArgumentNullException("argument_null");
        Pen pen = GetObjectTable().__nd4735e3a265e16eee03f5971(GetObjectId(flags)) as Pen;
        if (pen == null)
            return;
        int offset = 0;
        int count = BitConverter.ToInt32(data, offset); offset += DataSizes.qaa;
        int dataSize = GetCoordinateSize(flags);
        PointF[] points = ReadPoints(data, ref offset, count, dataSize);
        qal().DrawLines(pen, points);
    }

    /// <summary>
    /// Both ids must resolve, or nothing is drawn. The pen id is the first integer of the data and
    /// the path id is the low byte of the flags.
    /// </summary>
    private void DrawPath(byte[] data, int flags)
    {
        if (data == null) throw new ArgumentNullException("argument_null");
        int penId = BitConverter.ToInt32(data, 0);
        Pen pen = GetObjectTable().__nd4735e3a265e16eee03f5971(penId) as Pen;
        GraphicsPath graphicsPath = GetObjectTable().__nd4735e3a265e16eee03f5971(GetObjectId(flags)) as GraphicsPath;
        if (pen == null || graphicsPath == null)
            return;
        qal().DrawPath2(pen, graphicsPath);
    }

    /// <summary>
    /// The same layout as DrawArc: two float angles, then a rectangle sized by the coordinate bit,
    /// drawn through DrawPie2.
    /// </summary>
    private void DrawPie(byte[] data, int flags)
    {
        if (data == null) throw new ArgumentNullException("argument_null");
        Pen pen = GetObjectTable().__nd4735e3a265e16eee03f5971(GetObjectId(flags)) as Pen;
        if (pen == null)
            return;
        int offset = 0;
        int size = DataSizes.qac;
        float startAngle = qam(data, offset, size); offset += size;
        float sweepAngle = qam(data, offset, size); offset += size;
        RectangleF rect = ReadRectangleF(data, ref offset, GetCoordinateSize(flags));
        qal().DrawPie2(pen, rect, startAngle, sweepAngle);
    }

    /// <summary>
    /// Reads a rectangle count and then that many rectangles, and draws them in one call.
    /// </summary>
    private void DrawRects(byte[] data, int flags)
    {
        if (data == null) throw new ArgumentNullException("argument_null");
        Pen pen = GetObjectTable().__nd4735e3a265e16eee03f5971(GetObjectId(flags)) as Pen;
        if (pen == null)
            return;
        int offset = 0;
        int count = BitConverter.ToInt32(data, offset); offset += DataSizes.qaa;
        int dataSize = GetCoordinateSize(flags);
        // Each rectangle is four values. With a count of 3 and four-byte values, at least 48 bytes
        // must remain after the count, otherwise CheckCount throws.
        CheckCount(data, offset, count, 4 * dataSize);
        RectangleF[] rects = new RectangleF[count];
        for (int i = 0; i < count; i++)
        {
            RectangleF rect = ReadRectangleF(data, ref offset, dataSize);
            rects[i] = rect;
        }
        qal().DrawRectangles(pen, rects);
    }

    /// <summary>
    /// Decodes font, brush, format, text and layout rectangle, then picks a font that can render
    /// the text. The text is drawn as a filled path, as formatted text, or as plain text. Any solid
    /// brush created from an inline color is disposed at the end.
    /// </summary>
    private void DrawString(byte[] data, int flags)
    {
        if (data == null) throw new ArgumentNullException("argument_null");
        int offset = 0;
        int floatSize = DataSizes.qac;
        bool isIndicText = false;
        // The font id is the low byte of the flags. It is read through vrs rather than the general
        // lookup used for other objects.
        Font font = GetObjectTable().vrs(GetObjectId(flags));
        bool isColorBrush;
        // isColorBrush is true only when this call created a new SolidBrush from an inline color.
        // Such a brush is disposed at the end, while brushes from the object table are left alone.
        Brush brush = ReadBrushOrColor(data, ref offset, flags, out isColorBrush);
        // Resets the flag first, so qal().xpk(true) is in effect only when a cached private font
        // is chosen further down.
        qal().xpk(false);
        int formatID = BitConverter.ToInt32(data, offset); offset += DataSizes.qaa;
        // A negative format id means no format, and the later branches then fall back to plain
        // DrawText.
        StringFormat format = formatID >= 0
            ? GetObjectTable().__nd4735e3a265e16eee03f5971(formatID) as StringFormat
            : null;
        int length = BitConverter.ToInt32(data, offset); offset += DataSizes.qaa;
        RectangleF rect = ReadRectangleF(data, ref offset, floatSize);
        // The length counts UTF-16 characters, so twice that many bytes are decoded. For example,
        // a length of 5 reads 10 bytes.
        char[] chars = Encoding.Unicode.GetChars(data, offset, length * 2);
        string text = new string(chars);

        // Fonts are replaced only for text that PdfString.NeedsUnicode flags and that
        // GetLineInFont rejects for the current font.
        if (PdfString.NeedsUnicode(text))
        {
            PdfFontBase pdfFont = new PdfTrueTypeFont(font);
            if (!pdfFont.GetLineInFont(text))
            {
                // Right-to-left text switches to Arial at the same size and style, and the
                // rectangle is shifted so the baseline matches the original font.
                if (format != null && (format.FormatFlags & StringFormatFlags.DirectionRightToLeft) != 0)
                {
                    Font sourceFont = font.Clone() as Font;
                    font = new Font("Arial", font.Size, font.Style);
                    AdjustBaseline(sourceFont, font, ref rect);
                    sourceFont.Dispose();
                    sourceFont = null;
                }
                else if (font.Name.ToLower().Equals("arial"))
                {
                    string name = font.OriginalFontName.ToLowerInvariant();
                    string formNameStyle = name + qal().GetFontStyleAction(font.Style);
                    // The cache is tried first under the lowered original name plus the style
                    // suffix, then under the bare name. Either hit builds the font from the first
                    // family of the cached private collection and calls qal().xpk(true).
                    if (qal().xqb().Count > 0 && qal().xqb().ContainsKey(formNameStyle))
                    {
                        CachedFont cachedFont = qal().xqb()[formNameStyle];
                        PrivateFontCollection fc = cachedFont.ajza();
                        font = new Font(fc.Families[0], font.Size, font.Style);
                        qal().xpk(true);
                    }
                    else if (qal().xqb().Count > 0 && qal().xqb().ContainsKey(name))
                    {
                        CachedFont cachedFont = qal().xqb()[name];
                        PrivateFontCollection fc = cachedFont.ajza();
                        font = new Font(fc.Families[0], font.Size, font.Style);
                        qal().xpk(true);
                    }
                    else
                    {
                        Font sourceFont = font.Clone() as Font;
                        font = new Font("Arial", font.Size, font.Style);
                        AdjustBaseline(sourceFont, font, ref rect);
                        sourceFont.Dispose();
                        sourceFont = null;
                    }
                }
            }
            // The Indic test runs only inside this branch, so text that did not need Unicode
            // handling is never drawn as a path.
            isIndicText = IsIndicText(text);
        }

        // This pass runs for every string whose font name is Arial, including a font just switched
        // to Arial above. The same cache lookups are repeated, and the fallback also shrinks bold
        // text.
        if (font.Name.ToLower().Equals("arial"))
        {
            string name = font.OriginalFontName.ToLowerInvariant();
            string formNameStyle = name + qal().GetFontStyleAction(font.Style);
            if (qal().xqb().Count > 0 && qal().xqb().ContainsKey(formNameStyle))
            {
                CachedFont cachedFont = qal().xqb()[formNameStyle];
                PrivateFontCollection fc = cachedFont.ajza();
                font = new Font(fc.Families[0], font.Size, font.Style);
                qal().xpk(true);
            }
            else if (qal().xqb().Count > 0 && qal().xqb().ContainsKey(name))
            {
                CachedFont cachedFont = qal().xqb()[name];
                PrivateFontCollection fc = cachedFont.ajza();
                font = new Font(fc.Families[0], font.Size, font.Style);
                qal().xpk(true);
            }
            else
            {
                Font sourceFont = font.Clone() as Font;
                try
                {
                    font = new Font("Arial", font.Size, font.Style);
                    AdjustBaseline(sourceFont, font, ref rect);
                    SizeF sourceSize = MeasureString2(text, sourceFont, null);
                    SizeF drawSize = MeasureString2(text, font, null);
                    // Bold Arial that measures more than 0.75 wider than the source font is
                    // reduced by 0.01 at a time until the gap drops below 0.75. For example, 101.0
                    // against 100.0 needs about enough steps to lose 0.25 of width.
                    if ((font.Style & FontStyle.Bold) == FontStyle.Bold && drawSize.Width - sourceSize.Width > 0.75)
                    {
                        float fontSize = font.Size;
                        while (drawSize.Width - sourceSize.Width >= 0.75)
                        {
                            fontSize -= 0.01f;
                            font = new Font(font.Name, fontSize, font.Style);
                            drawSize = MeasureString2(text, font, null);
                        }
                    }
                }
                finally
                {
                    if (sourceFont != null)
                        ((IDisposable)sourceFont).Dispose();
                }
            }
        }

        // Text with characters in the Devanagari block is turned into a path and filled with the
        // brush, so it is drawn as outlines rather than as text.
        if (isIndicText)
        {
            GraphicsPath path = new GraphicsPath();
            path.AddString(text, font.FontFamily, (int)font.Style, font.Size, rect, format);
            qal().FillPath(brush, path);
            path.Dispose();
        }
        else if (format != null && font != null && IsValidRect(rect))
        {
            qal().DrawFormattedText(text, font, brush, rect, format);
        }
        else if (font != null && IsValidRect(rect))
        {
            // For a zero-sized rectangle with an Arial font, the size grows by 0.5 until the
            // PdfTrueTypeFont height reaches the GDI+ measured height minus its leading. The 1x1
            // bitmap only provides a Graphics to measure with.
            if (rect.Width == 0f && rect.Height == 0f && font.Name.ToLower().Equals("arial"))
            {
                Bitmap image = new Bitmap(1, 1);
                try
                {
                    using (Graphics tmpGraphic = Graphics.FromImage(image))
                    {
                        SizeF size = tmpGraphic.MeasureString(text, font);
                        SizeF pdfSize = new PdfTrueTypeFont(font).MeasureString(text);
                        float leading = size.Height - font.Height;
                        while (size.Height - leading > pdfSize.Height)
                        {
                            float size1 = font.Size + 0.5f;
                            font = new Font(font.Name, size1, font.Style);
                            pdfSize = new PdfTrueTypeFont(font).MeasureString(text);
                        }
                    }
                }
                finally
                {
                    if (image != null)
                        ((IDisposable)image).Dispose();
                }
            }
            qal().DrawText(text, font, brush, rect);
        }

        // Only brushes made here from inline colors are disposed. Brushes from the table stay
        // owned by the table.
        if (isColorBrush)
        {
            brush.Dispose();
            brush = null;
        }
    }

    /// <summary>
    /// Measures the whole string as one character range on a 96-DPI 1x1 bitmap, with the page unit
    /// set to points. Null or empty text returns SizeF.Empty without creating anything.
    /// </summary>
    internal SizeF MeasureString2(string text, Font font, StringFormat stringFormat)
    {
        if (text == null || text.Length == 0)
            return SizeF.Empty;

        bool disposeFormat = false;
        CharacterRange[] measurableRanges = new CharacterRange[] { new CharacterRange(0, text.Length) };
        RectangleF layoutRect = default(RectangleF);
        if (stringFormat == null)
        {
            disposeFormat = true;
            // A format is created only when the caller passes none, and only that one is disposed
            // at the end. A caller's format does keep the measurable range set here.
            stringFormat = CreateMeasureFormat();
        }
        stringFormat.SetMeasurableCharacterRanges(measurableRanges);
        Bitmap image = new Bitmap(1, 1);
        try
        {
            image.SetResolution(96f, 96f);
            using (Graphics tmpGraphic = Graphics.FromImage(image))
            {
                tmpGraphic.PageUnit = GraphicsUnit.Point;
                // The huge layout rectangle keeps wrapping from changing the measured size.
                Region[] regions = tmpGraphic.MeasureCharacterRanges(text, font, new Rectangle(0, 0, int.MaxValue, int.MaxValue), stringFormat);
                layoutRect = regions[0].GetBounds(tmpGraphic);
                // Adding twice the left offset counts the same gap on the right. For example, a
                // region at X=1.5 with width 40 reports a width of 43.
                layoutRect.Width += 2 * layoutRect.X;

                if (regions != null)
                {
                    regions[0].Dispose();
                    regions = null;
                }
            }
        }
        finally
        {
            if (image != null)
                ((IDisposable)image).Dispose();
        }

        if (disposeFormat)
        {
            stringFormat.Dispose();
            stringFormat = null;
        }
        return layoutRect.Size;
    }

    /// <summary>
    /// Starts from a copy of GenericTypographic, measures trailing spaces, turns off clipping and
    /// trims at word boundaries. Each call returns a new format the caller must dispose.
    /// </summary>
    private StringFormat CreateMeasureFormat()
    {
        StringFormat format;
        format = new StringFormat(StringFormat.GenericTypographic);
        format.FormatFlags |= StringFormatFlags.MeasureTrailingSpaces;
        format.FormatFlags |= StringFormatFlags.NoClip;
        format.Trimming = StringTrimming.Word;
        return format;
    }

    /// <summary>
    /// Moves the rectangle down by the source font's height times its xrd/xrm ratio, minus the same
    /// product for the drawing font. For example, 10 and 9 give a shift of +1, which lines up the
    /// baselines of the two fonts.
    /// </summary>
    private void AdjustBaseline(Font stringFont, Font drawFont, ref RectangleF rect)
    {
        PdfFontBase stringFontS = new PdfTrueTypeFont(stringFont);
        PdfFontBase drawFontS = new PdfTrueTypeFont(drawFont);
        rect.Y += stringFontS.Height * (stringFontS.Metrics.xrd / stringFontS.Metrics.xrm)
            - drawFontS.Height * (drawFontS.Metrics.xrd / drawFontS.Metrics.xrm);
        stringFontS = null;
        drawFontS = null;
    }

    /// <summary>
    /// Draws each character on its own at its own position. The record holds a brush or color, two
    /// skipped integers, a character count, the UTF-16 characters and one float point per
    /// character.
    /// </summary>
    private void DrawDriverString(byte[] data, int flags)
    {
        Font font = GetObjectTable().vrs(GetObjectId(flags));
        int offset = 0;
        int floatSize = DataSizes.qac;
        bool isColorBrush;
        Brush brush = ReadBrushOrColor(data, ref offset, flags, out isColorBrush);
        // The two integers that follow the brush are read and discarded.
        BitConverter.ToInt32(data, offset); offset += DataSizes.qaa;
        BitConverter.ToInt32(data, offset); offset += DataSizes.qaa;
        int count = BitConverter.ToInt32(data, offset); offset += DataSizes.qaa;
        char[] chars = Encoding.Unicode.GetChars(data, offset, count * 2);
        offset += count * 2;
        PointF point = new PointF();
        foreach (char ch in chars)
        {
            point = ReadPoint(data, ref offset, floatSize);
            // The point is treated as a baseline, so the top of the empty rectangle is raised by
            // the font size. For example, point (50,100) with a 12 pt font gives a rectangle at
            // (50,88).
            RectangleF rect = new RectangleF(point.X, point.Y - font.SizeInPoints, 0f, 0f);
            qal().DrawText(ch.ToString(), font, brush, rect);
        }
        if (isColorBrush)
        {
            brush.Dispose();
            brush = null;
        }
    }

    /// <summary>
    /// Mirrors BeginContainer: it is skipped under the same qal().xpy() condition. The container
    /// stored under the stack index is fetched with vru and closed.
    /// </summary>
    private void EndContainer(byte[] data)
    {
        if (qal().xpy())
            return;
        if (data == null) throw new ArgumentNullException("argument_null");
        int stackIndex = BitConverter.ToInt32(data, 0);
        GraphicsContainer container = GetObjectTable().vru(stackIndex) as GraphicsContainer;
        qal().EndGraphicsContainer(container);
    }

    /// <summary>
    /// The fill mode comes from flag bit 0x2000. The brush or color is followed by a float tension,
    /// a point count and the points.
    /// </summary>
    private void FillClosedCurve(byte[] data, int flags)
    {
        FillMode fillMode = GetFillMode(flags);
        int offset = 0;
        Brush brush = ReadBrushOrColor(data, ref offset, flags);
        float tension = qam(data, offset, DataSizes.qac);
        offset += DataSizes.qac;
        int count = BitConverter.ToInt32(data, offset);
        offset += DataSizes.qaa;
        int dataSize = GetCoordinateSize(flags);
        PointF[] points = ReadPoints(data, ref offset, count, dataSize);
        qal().FillPolygon(brush, points, fillMode, tension);
    }

    /// <summary>
    /// Layout is a brush id or inline color, followed by a rectangle in the coordinate width given
    /// by the flags.
    /// </summary>
    private void FillEllipse(byte[] data, int flags)
    {
        if (data == null) throw new ArgumentNullException("argument_null");
        int offset = 0;
        Brush brush = ReadBrushOrColor(data, ref offset, flags);
        int dataSize = GetCoordinateSize(flags);
        RectangleF rect = ReadRectangleF(data, ref offset, dataSize);
        qal().FillEllipse(brush, rect);
    }

    /// <summary>
    /// The brush is read before the path is checked, so a missing path returns without drawing
    /// anything.
    /// </summary>
    private void FillPath(byte[] data, int flags)
    {
        if (data == null) throw new ArgumentNullException("argument_null");
        GraphicsPath path = GetObjectTable().__nd4735e3a265e16eee03f5971(GetObjectId(flags)) as GraphicsPath;
        int offset = 0;
        Brush brush = ReadBrushOrColor(data, ref offset, flags);
        if (path == null)
            return;
        qal().FillPath(brush, path);
    }

    /// <summary>
    /// The brush is followed by two float angles and a rectangle. The rectangle is split into
    /// components for the FillPie call.
    /// </summary>
    private void FillPie(byte[] data, int flags)
    {
        if (data == null) throw new ArgumentNullException("argument_null");
        int offset = 0;
        Brush brush = ReadBrushOrColor(data, ref offset, flags);
        int size = DataSizes.qac;
        float startAngle = qam(data, offset, size); offset += size;
        float sweepAngle = qam(data, offset, size); offset += size;
        size = GetCoordinateSize(flags);
        RectangleF rect = ReadRectangleF(data, ref offset, size);
        qal().FillPie(brush, rect.X, rect.Y, rect.Width, rect.Height, startAngle, sweepAngle);
    }

    /// <summary>
    /// Layout is a brush id or color, a point count and the points. The fill mode bit is not read
    /// here.
    /// </summary>
    private void FillPolygon(byte[] data, int flags)
    {
        if (data == null) throw new ArgumentNullException("argument_null");
        int offset = 0;
        Brush brush = ReadBrushOrColor(data, ref offset, flags);
        int count = BitConverter.ToInt32(data, offset);
        offset += DataSizes.qaa;
        int dataSize = GetCoordinateSize(flags);
        PointF[] points = ReadPoints(data, ref offset, count, dataSize);
        qal().FillPolygon(brush, points);
    }

    /// <summary>
    /// Reads the brush and all rectangles, then draws them in one call, subject to the zrx check
    /// below.
    /// </summary>
    private void FillRects(byte[] data, int flags)
    {
        if (data == null) throw new ArgumentNullException("argument_null");
        int offset = 0;
        Brush brush = ReadBrushOrColor(data, ref offset, flags);
        int count = BitConverter.ToInt32(data, offset);
        offset += DataSizes.qaa;
        int dataSize = GetCoordinateSize(flags);
        CheckCount(data, offset, count, 4 * dataSize);
        RectangleF[] rects = new RectangleF[count];
        for (int i = 0; i < count; i++)
        {
            RectangleF rect = ReadRectangleF(data, ref offset, dataSize);
            rects[i] = rect;
        }
        // While zrx is true, a non-solid brush, or a solid brush with any channel at 255, clears
        // zrx and skips this fill. The first fill passing the check leaves zrx set, so the same
        // test applies again to the next fill.
        if (zrx)
        {
            SolidBrush solidBrush = brush as SolidBrush;
            if (solidBrush == null || solidBrush.Color.R == 255 || solidBrush.Color.G == 255 || solidBrush.Color.B == 255)
            {
                zrx = false;
                return;
            }
        }
        qal().FillRectangles(brush, rects);
    }

    /// <summary>
    /// The brush is read from the data and the region id from the flags. A missing region skips the
    /// fill.
    /// </summary>
    private void FillRegion(byte[] data, int flags)
    {
        if (data == null) throw new ArgumentNullException("argument_null");
        int offset = 0;
        Brush brush = ReadBrushOrColor(data, ref offset, flags);
        Region region = GetObjectTable().__nd4735e3a265e16eee03f5971(GetObjectId(flags)) as Region;
        if (region == null)
            return;
        qal().FillRegion(brush, region);
    }

    /// <summary>
    /// Reads six float matrix elements and combines them with the current transform. Flag bit
    /// 0x2000 chooses append or prepend order.
    /// </summary>
    private void MultiplyWorldTransform(byte[] data, int flags)
    {
        if (data == null) throw new ArgumentNullException("argument_null");
        int offset = 0;
        Matrix matrix = ReadMatrix(data, ref offset, DataSizes.qac);
        MatrixOrder order = GetMatrixOrder(flags);
        qal().MultiplyTransform2(matrix, order);
    }

    /// <summary>
    /// Decodes one object definition and stores it in the table under the low byte of the flags. A
    /// later definition with the same id is stored under that same id.
    /// </summary>
    private void HandleObject(byte[] data, int flags)
    {
        if (data == null) throw new ArgumentNullException("argument_null");
        // The type is the masked high byte kept in place, without shifting, so the ObjectType
        // values are compared in that position.
        ObjectType objectType = (ObjectType)(flags & 0xFF00);
        int id = GetObjectId(flags);
        int offset = 0;
        object metafileObject = null;
        switch (objectType)
        {
            case ObjectType.Brush:
                metafileObject = ReadBrush(data, ref offset);
                break;

            case ObjectType.Pen:
                metafileObject = ReadPen(data, ref offset);
                break;

            case ObjectType.Path:
                metafileObject = ReadPath(data, ref offset);
                break;

            case ObjectType.Region:
                metafileObject = ReadRegion(data, ref offset);
                break;

            case ObjectType.Image:
                metafileObject = ReadImage(data, ref offset);
                break;

            case ObjectType.Font:
                metafileObject = ReadFont(data, ref offset);
                break;

            case ObjectType.StringFormat:
                metafileObject = ReadStringFormat(data, ref offset);
                break;
        }
        // Unknown object types, and decoders that return null, leave the table unchanged for that
        // id.
        if (metafileObject != null)
        {
            GetObjectTable().__nd4735e3a265e16eee03f5971(id, metafileObject);
        }
    }

    /// <summary>
    /// Layout is two float offsets applied to the current clip.
    /// </summary>
    private void OffsetClip(byte[] data)
    {
        if (data == null) throw new ArgumentNullException("argument_null");
        int offset = 0;
        int size = DataSizes.qac;
        float dx = qam(data, offset, size); offset += size;
        float dy = qam(data, offset, size); offset += size;
        qal().TranslateClip2(dx, dy);
    }

    private void ResetClip(byte[] data)
    {
        if (data == null) throw new ArgumentNullException("argument_null");
        qal().ResetClip2();
    }

    private void ResetWorldTransform(byte[] data)
    {
        if (data == null) throw new ArgumentNullException("argument_null");
        qal().ResetTransform2();
    }

    /// <summary>
    /// Fetches the state that Save stored under this stack index and restores it through
    /// qal().RestoreState. If the entry is not a GraphicsState, null is passed.
    /// </summary>
    private void Restore(byte[] data)
    {
        if (data == null) throw new ArgumentNullException("argument_null");
        int stackIndex = BitConverter.ToInt32(data, 0);
        GraphicsState state = GetObjectTable().vru(stackIndex) as GraphicsState;
        qal().RestoreState(state);
    }

    /// <summary>
    /// The angle is the only float in the record. Flag bit 0x2000 selects append order.
    /// </summary>
    private void RotateWorldTransform(byte[] data, int flags)
    {
        if (data == null) throw new ArgumentNullException("argument_null");
        float angle = qam(data, 0, DataSizes.qac);
        MatrixOrder order = GetMatrixOrder(flags);
        qal().RotateTransform2(angle, order);
    }

    /// <summary>
    /// Saves the current state through qal().SaveState and stores it under the stack index from the
    /// data, for the matching Restore.
    /// </summary>
    private void Save(byte[] data)
    {
        if (data == null) throw new ArgumentNullException("argument_null");
        int stackIndex = BitConverter.ToInt32(data, 0);
        GetObjectTable().vrt(stackIndex, (object)qal().SaveState());
    }

    /// <summary>
    /// Layout is two float scale factors. The order comes from flag bit 0x2000.
    /// </summary>
    private void ScaleWorldTransform(byte[] data, int flags)
    {
        if (data == null) throw new ArgumentNullException("argument_null");
        int offset = 0;
        int size = DataSizes.qac;
        float sx = qam(data, offset, size); offset += size;
        float sy = qam(data, offset, size); offset += size;
        MatrixOrder order = GetMatrixOrder(flags);
        qal().ScaleTransform2(sx, sy, order);
    }

    /// <summary>
    /// Only validates the data, and the anti-alias setting is otherwise dropped.
    /// </summary>
    private void SetAntiAliasMode(byte[] data, int flags)
    {
        if (data == null) throw new ArgumentNullException("argument_null");
    }

    /// <summary>
    /// The combine mode is bits 8 to 15 of the flags and the path id is the low byte. The using
    /// block disposes the path object taken from the table once the clip is set, while the table
    /// entry itself stays in place.
    /// </summary>
    private void SetClipPath(byte[] data, int flags)
    {
        if (data == null) throw new ArgumentNullException("argument_null");
        CombineMode mode = GetCombineMode(flags);
        GraphicsPath path = GetObjectTable().__nd4735e3a265e16eee03f5971(GetObjectId(flags)) as GraphicsPath;
        using (GraphicsPath graphicsPath = path)
        {
            if (graphicsPath != null)
                qal().SetClipPath(graphicsPath, mode);
        }
    }

    /// <summary>
    /// The rectangle is always read with the float size, whatever the compressed-coordinate bit
    /// says.
    /// </summary>
    private void SetClipRect(byte[] data, int flags)
    {
        if (data == null) throw new ArgumentNullException("argument_null");
        int offset = 0;
        RectangleF rect = ReadRectangleF(data, ref offset, DataSizes.qac);
        CombineMode mode = GetCombineMode(flags);
        qal().SetClipRect(rect, mode);
    }

    /// <summary>
    /// Null regions and regions that report empty for GetObjectTable().vrr() are not applied as
    /// clips.
    /// </summary>
    private void SetClipRegion(byte[] data, int flags)
    {
        if (data == null) throw new ArgumentNullException("argument_null");
        CombineMode mode = GetCombineMode(flags);
        Region region = GetObjectTable().__nd4735e3a265e16eee03f5971(GetObjectId(flags)) as Region;
        if (region == null)
            return;
        if (region.IsEmpty(GetObjectTable().vrr()))
            return;
        qal().SetClipRegion(region, mode);
    }

    private void SetCompositingMode(byte[] data, int flags)
    {
        // ignored
    }

    private void SetCompositingQuality(byte[] data, int flags)
    {
        // ignored
    }

    private void SetInterpolationMode(byte[] data, int flags)
    {
        // ignored
    }

    /// <summary>
    /// The unit is the whole flags value and the scale is the first float. World units are ignored,
    /// and Point is kept while every other unit becomes Pixel. The scale then multiplies
    /// qal().xpt(), so 2 with an xpt of 1.5 gives 3.
    /// </summary>
    private void SetPageTransform(byte[] data, int flags)
    {
        if (data == null) throw new ArgumentNullException("argument_null");
        GraphicsUnit unit = (GraphicsUnit)flags;
        float scale = BitConverter.ToSingle(data, 0);
        if (unit == GraphicsUnit.World)
            return;
        qal().xpg(unit == GraphicsUnit.Point ? unit : GraphicsUnit.Pixel);
        qal().xpg(qal().xpt() * scale);
    }

    private void SetPixelOffsetMode(byte[] data, int flags)
    {
        // ignored
    }

    /// <summary>
    /// Layout is two integers, x then y, for the rendering origin.
    /// </summary>
    private void SetRenderingOrigin(byte[] data)
    {
        if (data == null) throw new ArgumentNullException("argument_null");
        int offset = 0;
        int x = BitConverter.ToInt32(data, offset); offset += DataSizes.qaa;
        int y = BitConverter.ToInt32(data, offset);
        Point point = new Point(x, y);
        qal().SetRenderingOrigin(point);
    }

    private void SetTextContrast(int flags)
    {
        // ignored
    }

    /// <summary>
    /// The flags value is cast directly to TextRenderingHint and set on the object from
    /// qal().xpp().
    /// </summary>
    private void SetTextRenderingHint(int flags)
    {
        qal().xpp().TextRenderingHint = (TextRenderingHint)flags;
    }

    /// <summary>
    /// Replaces the transform with the six float elements read from the data.
    /// </summary>
    private void SetWorldTransform(byte[] data)
    {
        int offset = 0;
        Matrix matrix = ReadMatrix(data, ref offset, DataSizes.qac);
        qal().xpm(matrix);
    }

    /// <summary>
    /// Layout is two float offsets. Flag bit 0x2000 chooses append order.
    /// </summary>
    private void TranslateWorldTransform(byte[] data, int flags)
    {
        if (data == null) throw new ArgumentNullException("argument_null");
        int offset = 0;
        int size = DataSizes.qac;
        float dx = qam(data, offset, size); offset += size;
        float dy = qam(data, offset, size); offset += size;
        MatrixOrder order = GetMatrixOrder(flags);
        qal().TranslateTransform2(dx, dy, order);
    }
    #endregion

    #region HandlerMetafileObject

    /// <summary>
    /// Decodes a pen in a fixed field order: version, a skipped int, the optional-field flags, a
    /// skipped int and the width. Then come the optional fields in the order of their flags, and
    /// finally the brush. Each optional field moves the offset only when its flag is set.
    /// </summary>
    private Pen ReadPen(byte[] data, ref int offset)
    {
        if (data == null) throw new ArgumentNullException("argument_null");
        // Clears the cap path first, so zrw always belongs to the pen decoded last, or stays null
        // if that pen had no custom end cap.
        zrw = null;
        int version = BitConverter.ToInt32(data, offset);
        offset += DataSizes.qaa;
        offset += DataSizes.qaa;
        int floatSize = DataSizes.qac;
        PenFlags penFlags = (PenFlags)BitConverter.ToInt32(data, offset);
        offset += DataSizes.qaa;
        offset += DataSizes.qaa;
        float width = qam(data, offset, floatSize);
        offset += floatSize;
        Pen pen = new Pen(Color.Empty, width);

        // These checks must keep this order, because the optional fields lie back to back. Testing
        // them in another order would read each later field from the wrong place.
        if ((penFlags & PenFlags.Transform) != 0)
        {
            pen.Transform = ReadMatrix(data, ref offset, DataSizes.qac);
        }
        if ((penFlags & PenFlags.StartCap) != 0)
        {
            pen.StartCap = (LineCap)BitConverter.ToInt32(data, offset);
            offset += DataSizes.qaa;
        }
        if ((penFlags & PenFlags.EndCap) != 0)
        {
            pen.EndCap = (LineCap)BitConverter.ToInt32(data, offset);
            offset += DataSizes.qaa;
        }
        if ((penFlags & PenFlags.LineJoin) != 0)
        {
            pen.LineJoin = (LineJoin)BitConverter.ToInt32(data, offset);
            offset += DataSizes.qaa;
        }
        if ((penFlags & PenFlags.MiterLimit) != 0)
        {
            pen.MiterLimit = BitConverter.ToSingle(data, offset);
            offset += DataSizes.qac;
        }
        if ((penFlags & PenFlags.DashStyle) != 0)
        {
            pen.DashStyle = (DashStyle)BitConverter.ToInt32(data, offset);
            offset += DataSizes.qaa;
        }
        if ((penFlags & PenFlags.DashCap) != 0)
        {
            pen.DashCap = (DashCap)BitConverter.ToInt32(data, offset);
            offset += DataSizes.qaa;
        }
        if ((penFlags & PenFlags.DashOffset) != 0)
        {
            pen.DashOffset = BitConverter.ToSingle(data, offset);
            offset += DataSizes.qac;
        }
        if ((penFlags & PenFlags.DashPattern) != 0)
        {
            pen.DashPattern = ReadFloatArray(data, ref offset, DataSizes.qac);
        }
        if ((penFlags & PenFlags.Alignment) != 0)
        {
            pen.Alignment = (PenAlignment)BitConverter.ToInt32(data, offset);
            offset += DataSizes.qaa;
        }
        if ((penFlags & PenFlags.CompoundArray) != 0)
        {
            pen.CompoundArray = ReadFloatArray(data, ref offset, DataSizes.qac);
        }
        // A custom start cap is skipped as a whole by its size prefix and is not applied to the
        // pen.
        if ((penFlags & PenFlags.CustomStartCap) != 0)
        {
            int capDataSize = BitConverter.ToInt32(data, offset);
            offset += DataSizes.qaa;
            offset += capDataSize;
        }
        // Skips four integers and reads the line cap. It then scans forward one integer at a time
        // to the next value equal to the pen's version, and reads the cap path from there. The
        // path is copied into zrw and the end cap set.
        if ((penFlags & PenFlags.CustomEndCap) != 0)
        {
            offset += 4 * DataSizes.qaa;
            LineCap customLineCap = (LineCap)BitConverter.ToInt32(data, offset);
            int value = 0;
            // The scan has no end bound other than the array. When no matching value exists, the
            // read throws and PlayRecord drops the record.
            do
            {
                offset += DataSizes.qaa;
                value = BitConverter.ToInt32(data, offset);
            }
            while (value != version);
            GraphicsPath capPath = ReadCapPath(data, ref offset, (int)penFlags);
            zrw = new GraphicsPath(capPath.PathPoints, capPath.PathTypes);
            pen.Width = width;
            pen.EndCap = customLineCap;
        }
        // The brush always comes last, so every optional field must have been consumed first.
        Brush brush = ReadBrush(data, ref offset);
        pen.Brush = brush;
        return pen;
    }

    /// <summary>
    /// Skips an int, reads the point count, skips another int, then reads the points and one type
    /// byte per point. The point width comes from bit 0x4000 of the pen flags.
    /// </summary>
    private GraphicsPath ReadCapPath(byte[] data, ref int offset, int flags)
    {
        offset += DataSizes.qaa;
        int count = BitConverter.ToInt32(data, offset);
        offset += DataSizes.qaa;
        offset += DataSizes.qaa;
        PointF[] points = ReadPoints(data, ref offset, count, GetCoordinateSize(flags));
        byte[] types = new byte[count];
        Array.Copy(data, offset, types, 0, count);
        GraphicsPath graphicsPath = new GraphicsPath(points, types);
        offset += count;
        return graphicsPath;
    }

    /// <summary>
    /// Returns null for an Unknown format. A bitmap with a nonzero width, height and stride is
    /// copied pixel by pixel. Every other bitmap or metafile is decoded from the bytes as an
    /// encoded stream.
    /// </summary>
    private Image ReadImage(byte[] data, ref int offset)
    {
        if (data == null) throw new ArgumentNullException("argument_null");
        offset += DataSizes.qaa;
        int intSize = DataSizes.qaa;
        Image image = null;
        ObjectImageFormat imageFormat = (ObjectImageFormat)BitConverter.ToInt32(data, offset);
        offset += intSize;
        if (imageFormat == ObjectImageFormat.Unknown)
            return image;

        bool isRawBitmap = false;
        int imageSize = 0;
        if (imageFormat == ObjectImageFormat.Bitmap)
        {
            int width = BitConverter.ToInt32(data, offset);
            offset += intSize;
            int height = BitConverter.ToInt32(data, offset);
            offset += intSize;
            int stride = BitConverter.ToInt32(data, offset);
            offset += intSize;
            PixelFormat pixelFormat = (PixelFormat)BitConverter.ToInt32(data, offset);
            offset += intSize;
            // Zero width, height or stride means the bitmap is stored in encoded form and is
            // decoded from the stream below.
            isRawBitmap = width != 0 && height != 0 && stride != 0;
            offset += DataSizes.qaa;
            if (isRawBitmap)
            {
                // Ensures height times stride bytes remain. For example, height 4 and stride 40
                // need 160 bytes.
                CheckCount(data, offset, height, stride);
                imageSize = stride * height;
                byte[] pixels = new byte[imageSize];
                Array.Copy(data, offset, pixels, 0, imageSize);
                Bitmap bitmap = new Bitmap(width, height, pixelFormat);
                BitmapData bitmapData = bitmap.LockBits(new Rectangle(0, 0, width, height), ImageLockMode.ReadWrite, pixelFormat);
                // Copies at most what the locked bitmap can hold, using the absolute stride so a
                // bottom-up bitmap's negative stride still gives a positive size.
                int copyLength = (int)Math.Min((long)imageSize, (long)Math.Abs(bitmapData.Stride) * bitmapData.Height);
                Marshal.Copy(pixels, 0, bitmapData.Scan0, copyLength);
                bitmap.UnlockBits(bitmapData);
                image = bitmap;
            }
            else
            {
                // An encoded bitmap takes all remaining bytes of the record.
                imageSize = data.Length - offset;
            }
        }
        else if (imageFormat == ObjectImageFormat.Metafile)
        {
            // A metafile image has an integer to skip, then its byte size.
            offset += DataSizes.qaa;
            imageSize = BitConverter.ToInt32(data, offset);
            offset += DataSizes.qaa;
        }

        if (isRawBitmap)
            return image;

        // The stream is kept open, because GDI+ needs the source stream of an image for as long as
        // the image is used.
        MemoryStream ms = new MemoryStream(data, offset, imageSize);
        image = Image.FromStream(ms);
        return image;
    }

    /// <summary>
    /// After a skipped integer, reads the point count and the path flags, which give the fill mode
    /// and coordinate width, then the points and their type bytes. A count of zero or less gives an
    /// empty path with the same fill mode.
    /// </summary>
    private GraphicsPath ReadPath(byte[] data, ref int offset)
    {
        if (data == null) throw new ArgumentNullException("argument_null");
        offset += DataSizes.qaa;
        GraphicsPath graphicsPath = null;
        int count = BitConverter.ToInt32(data, offset);
        offset += DataSizes.qaa;
        int pathFlags = BitConverter.ToInt32(data, offset);
        offset += DataSizes.qaa;
        FillMode fill = GetFillMode(pathFlags);
        if (count > 0)
        {
            int dataSize = GetCoordinateSize(pathFlags);
            PointF[] points = ReadPoints(data, ref offset, count, dataSize);
            byte[] types = new byte[count];
            Array.Copy(data, offset, types, 0, count);
            graphicsPath = new GraphicsPath(points, types);
            offset += count;
            // The type bytes are padded to a multiple of four. For example, 5 types move the
            // offset by 5 and then by 3 more.
            int modResult = count % 4;
            if (modResult > 0)
                offset += (4 - modResult);
        }
        else
        {
            graphicsPath = new GraphicsPath();
        }
        graphicsPath.FillMode = fill;
        return graphicsPath;
    }

    /// <summary>
    /// The node count is halved into a count of combine modes, and the modes are read before any
    /// node. Each further node is then combined into the result with the next mode, stopping early
    /// when the data runs out.
    /// </summary>
    private Region ReadRegion(byte[] data, ref int offset)
    {
        if (data == null) throw new ArgumentNullException("argument_null");
        Region region = null;
        offset += DataSizes.qaa;
        int intSize = DataSizes.qaa;
        int count = BitConverter.ToInt32(data, offset);
        offset += intSize;
        count /= 2;
        CombineMode[] modes = new CombineMode[count];
        for (int i = 0; i < count; i++)
        {
            CombineMode mode = (CombineMode)BitConverter.ToInt32(data, offset);
            offset += intSize;
            // The modes are stored in reverse. With 2 modes, the first one read lands in modes[1]
            // and is applied last.
            modes[modes.Length - 1 - i] = mode;
        }
        region = ReadRegionNode(data, ref offset, intSize);
        // A region with no modes, or one whose data ends after the first node, is returned as that
        // node alone.
        if (offset >= data.Length || modes.Length <= 0)
            return region;
        for (int i = 0; i < modes.Length; i++)
        {
            if (offset >= data.Length)
                break;
            Region rightRegion = ReadRegionNode(data, ref offset, intSize);
            region = CombineRegion(region, rightRegion, modes[i]);
        }
        return region;
    }

    /// <summary>
    /// After a skipped integer, reads the em size, unit, style, one more skipped integer, the name
    /// length and the UTF-16 family name.
    /// </summary>
    private Font ReadFont(byte[] data, ref int offset)
    {
        if (data == null) throw new ArgumentNullException("argument_null");
        offset += DataSizes.qaa;
        int floatSize = DataSizes.qac;
        float emSize = qam(data, offset, floatSize);
        offset += floatSize;
        // The stored em size is divided by qal().xpt() before the font is created.
        emSize /= qal().xpt();
        GraphicsUnit unit = (GraphicsUnit)BitConverter.ToInt32(data, offset);
        offset += DataSizes.qaa;
        FontStyle style = (FontStyle)BitConverter.ToInt32(data, offset);
        offset += DataSizes.qaa;
        offset += DataSizes.qaa;
        int length = BitConverter.ToInt32(data, offset);
        offset += DataSizes.qaa;
        // The length counts characters, so shifting left by one gives the byte count. For example,
        // 5 characters take 10 bytes.
        int byteCount = length << 1;
        char[] chars = Encoding.Unicode.GetChars(data, offset, byteCount);
        offset += byteCount;
        string familyName = new string(chars);
        return new Font(familyName, emSize, style, unit);
    }

    /// <summary>
    /// Reads fixed fields in order and applies them, then reads the tab stops and character ranges
    /// whose counts come before the tab offset data.
    /// </summary>
    private StringFormat ReadStringFormat(byte[] data, ref int offset)
    {
        if (data == null) throw new ArgumentNullException("argument_null");
        offset += DataSizes.qaa;
        int intSize = DataSizes.qaa;
        StringFormatFlags formatFlags = (StringFormatFlags)BitConverter.ToInt32(data, offset);
        offset += intSize;
        StringFormat format = new StringFormat(formatFlags);
        // The integer after the format flags is skipped without being read.
        offset += intSize;
        format.Alignment = (StringAlignment)BitConverter.ToInt32(data, offset);
        offset += intSize;
        format.LineAlignment = (StringAlignment)BitConverter.ToInt32(data, offset);
        offset += intSize;
        StringDigitSubstitute substitute = (StringDigitSubstitute)BitConverter.ToInt32(data, offset);
        offset += intSize;
        // Only the low 16 bits of the stored value are passed as the language for digit
        // substitution.
        int language = BitConverter.ToInt32(data, offset) & 0xFFFF;
        offset += intSize;
        format.SetDigitSubstitution(language, substitute);
        float firstTabOffset = BitConverter.ToSingle(data, offset);
        offset += DataSizes.qac;
        format.HotkeyPrefix = (HotkeyPrefix)BitConverter.ToInt32(data, offset);
        offset += intSize;
        // Twelve bytes after the hotkey prefix are skipped before the trimming value.
        offset += 12;
        format.Trimming = (StringTrimming)BitConverter.ToInt32(data, offset);
        offset += intSize;
        int tabStopCount = BitConverter.ToInt32(data, offset);
        offset += intSize;
        int rangeCount = BitConverter.ToInt32(data, offset);
        offset += intSize;
        // The tab stop values come before the ranges, and the first tab offset read earlier is
        // applied only when there is at least one stop.
        if (tabStopCount > 0)
        {
            float[] tabStops = new float[tabStopCount];
            for (int i = 0; i < tabStopCount; i++)
            {
                tabStops[i] = BitConverter.ToSingle(data, offset);
                offset += DataSizes.qac;
            }
            format.SetTabStops(firstTabOffset, tabStops);
        }
        if (rangeCount > 0)
        {
            CharacterRange[] ranges = new CharacterRange[rangeCount];
            for (int i = 0; i < rangeCount; i++)
            {
                int first = BitConverter.ToInt32(data, offset);
                offset += DataSizes.qaa;
                int last = BitConverter.ToInt32(data, offset);
                offset += DataSizes.qaa;
                // Ranges are stored as first and last, so the length is the difference. For
                // example, first 2 and last 7 give a range of 5 characters.
                ranges[i] = new CharacterRange(first, last - first);
            }
            format.SetMeasurableCharacterRanges(ranges);
        }
        return format;
    }

    /// <summary>
    /// Skips an integer, reads the brush type and dispatches on it. Any other type returns null,
    /// and pens or fills then get a null brush.
    /// </summary>
    private Brush ReadBrush(byte[] data, ref int offset)
    {
        offset += DataSizes.qaa;
        BrushType brushType = (BrushType)BitConverter.ToInt32(data, offset);
        offset += DataSizes.qaa;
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
        }
        return brush;
    }

    /// <summary>
    /// Layout is the hatch style followed by the foreground and background colors, each four bytes.
    /// </summary>
    private Brush ReadHatchBrush(byte[] data, ref int offset)
    {
        if (data == null) throw new ArgumentNullException("argument_null");
        HatchStyle style = (HatchStyle)BitConverter.ToInt32(data, offset);
        offset += DataSizes.qaa;
        Color foreColor = ReadColor(data, ref offset);
        Color backColor = ReadColor(data, ref offset);
        return new HatchBrush(style, foreColor, backColor);
    }

    /// <summary>
    /// Reads the flags, wrap mode, float rectangle and four colors, then applies the optional
    /// transform, blend factors and color blend in that order.
    /// </summary>
    private Brush ReadLinearGradientBrush(byte[] data, ref int offset)
    {
        if (data == null) throw new ArgumentNullException("argument_null");
        int colorCount = 4;
        GradientBrushFlags brushFlags = ReadGradientFlags(data, ref offset);
        WrapMode wrapMode = ReadWrapMode(data, ref offset);
        int floatSize = DataSizes.qac;
        RectangleF rect = ReadRectangleF(data, ref offset, floatSize);
        Color[] colors = new Color[colorCount];
        for (int i = 0; i < colorCount; i++)
        {
            colors[i] = ReadColor(data, ref offset);
        }
        // Only the first two of the four colors set the gradient, and the angle is always zero.
        LinearGradientBrush brush = new LinearGradientBrush(rect, colors[0], colors[1], 0f);
        brush.Blend = new Blend();
        brush.WrapMode = wrapMode;
        // Bit 2 marks a transform, bit 8 blend factors, bit 4 a color blend and bit 128 gamma
        // correction. Their data must be read in this order.
        if (((int)brushFlags & 2) > 0)
        {
            brush.Transform = ReadMatrix(data, ref offset, floatSize);
        }
        if (((int)brushFlags & 8) > 0)
        {
            float[] positions;
            float[] factors;
            offset = ReadBlend(data, offset, DataSizes.qac, out positions, out factors);
            Blend blend = new Blend();
            blend.Factors = factors;
            blend.Positions = positions;
            brush.Blend = blend;
        }
        // The color blend is read only while bytes remain after the earlier parts.
        if (((int)brushFlags & 4) > 0 && offset < data.Length)
        {
            brush.InterpolationColors = ReadColorBlend(data, ref offset, DataSizes.qac);
        }
        brush.GammaCorrection = ((int)brushFlags & 128) > 0;
        return brush;
    }

    /// <summary>
    /// Reads the flags, wrap mode, center color, center point and surround colors, skips an
    /// integer, and builds the brush from a boundary path. The optional transform, blend, color
    /// blend and focus scales follow in that order.
    /// </summary>
    private Brush ReadPathGradientBrush(byte[] data, ref int offset)
    {
        if (data == null) throw new ArgumentNullException("argument_null");
        GradientBrushFlags brushFlags = ReadGradientFlags(data, ref offset);
        WrapMode wrapMode = ReadWrapMode(data, ref offset);
        Color centerColor = ReadColor(data, ref offset);
        PointF centerPoint = ReadPoint(data, ref offset, DataSizes.qac);
        int count = BitConverter.ToInt32(data, offset);
        offset += DataSizes.qaa;
        Color[] surroundColors = new Color[count];
        for (int i = 0; i < count; i++)
        {
            surroundColors[i] = ReadColor(data, ref offset);
        }
        // This integer is skipped here, and ReadPath skips another one before the path's own
        // count.
        offset += DataSizes.qaa;
        GraphicsPath boundary = ReadPath(data, ref offset);
        PathGradientBrush brush = new PathGradientBrush(boundary.PathPoints, wrapMode);
        brush.CenterColor = centerColor;
        brush.CenterPoint = centerPoint;
        brush.SurroundColors = surroundColors;
        brush.Blend = new Blend();
        if ((brushFlags & GradientBrushFlags.Matrix) != 0)
        {
            brush.Transform = ReadMatrix(data, ref offset, DataSizes.qac);
        }
        if ((brushFlags & GradientBrushFlags.Blend) != 0)
        {
            float[] positions;
            float[] factors;
            offset = ReadBlend(data, offset, DataSizes.qac, out positions, out factors);
            Blend blend = new Blend();
            blend.Factors = factors;
            blend.Positions = positions;
            brush.Blend = blend;
        }
        if ((brushFlags & GradientBrushFlags.ColorBlend) != 0)
        {
            brush.InterpolationColors = ReadColorBlend(data, ref offset, DataSizes.qac);
        }
        if ((brushFlags & GradientBrushFlags.FocusScales) != 0)
        {
            offset += DataSizes.qaa;
            brush.FocusScales = ReadPoint(data, ref offset, DataSizes.qac);
        }
        return brush;
    }

    /// <summary>
    /// Flag bit 2 marks a transform that sits between the wrap mode and the image. The image comes
    /// from ReadImage, which skips an integer of its own first.
    /// </summary>
    private Brush ReadTextureBrush(byte[] data, ref int offset)
    {
        int brushFlags = BitConverter.ToInt32(data, offset);
        offset += DataSizes.qaa;
        bool hasTransform = (brushFlags & 2) != 0;
        WrapMode wrapMode = ReadWrapMode(data, ref offset);
        Matrix transform = null;
        if (hasTransform)
        {
            transform = ReadMatrix(data, ref offset, DataSizes.qac);
        }
        Image image = ReadImage(data, ref offset);
        TextureBrush brush = new TextureBrush(image, wrapMode);
        if (hasTransform)
        {
            brush.Transform = transform;
        }
        return brush;
    }

    /// <summary>
    /// Flag bit 0x4000 selects DataSizes.qab as the coordinate width for points and rectangles, and
    /// DataSizes.qac otherwise.
    /// </summary>
    private int GetCoordinateSize(int flags)
    {
        return (flags & 0x4000) != 0 ? DataSizes.qab : DataSizes.qac;
    }

    private WrapMode ReadWrapMode(byte[] data, ref int offset)
    {
        int value = BitConverter.ToInt32(data, offset);
        offset += DataSizes.qaa;
        return (WrapMode)value;
    }

    private GradientBrushFlags ReadGradientFlags(byte[] data, ref int offset)
    {
        int value = BitConverter.ToInt32(data, offset);
        offset += DataSizes.qaa;
        return (GradientBrushFlags)value;
    }

    /// <summary>
    /// Returns the new offset instead of taking it by reference. All positions come first and then
    /// all factors, and both must fit in the remaining bytes.
    /// </summary>
    private int ReadBlend(byte[] data, int offset, int size, out float[] positions, out float[] factors)
    {
        int position = offset;
        int count = BitConverter.ToInt32(data, position);
        position += DataSizes.qaa;
        CheckCount(data, position, count, 2 * DataSizes.qac);
        positions = new float[count];
        factors = new float[count];
        for (int i = 0; i < count; i++)
        {
            positions[i] = qam(data, position, DataSizes.qac);
            position += DataSizes.qac;
        }
        for (int i = 0; i < count; i++)
        {
            factors[i] = qam(data, position, DataSizes.qac);
            position += DataSizes.qac;
        }
        // Sorts the factors along with their positions. For example, positions [1,0] with factors
        // [0.2,0.8] become [0,1] and [0.8,0.2].
        Array.Sort<float, float>(positions, factors);
        return position;
    }

    /// <summary>
    /// Reads the positions and then the four-byte colors. Each entry therefore needs size plus four
    /// bytes, which CheckCount enforces before allocating.
    /// </summary>
    private ColorBlend ReadColorBlend(byte[] data, ref int offset, int size)
    {
        int count = BitConverter.ToInt32(data, offset);
        offset += DataSizes.qaa;
        CheckCount(data, offset, count, size + 4);
        float[] positions = new float[count];
        for (int i = 0; i < count; i++)
        {
            float position = qam(data, offset, size);
            offset += size;
            positions[i] = position;
        }
        Color[] colors = new Color[count];
        for (int i = 0; i < count; i++)
        {
            colors[i] = ReadColor(data, ref offset);
        }
        ColorBlend colorBlend = new ColorBlend(count);
        Array.Sort<float, Color>(positions, colors);
        colorBlend.Positions = positions;
        colorBlend.Colors = colors;
        return colorBlend;
    }

    /// <summary>
    /// Checks count times two coordinates against the remaining bytes before allocating the array,
    /// so a huge or negative count throws instead of allocating.
    /// </summary>
    private PointF[] ReadPoints(byte[] data, ref int offset, int count, int size)
    {
        CheckCount(data, offset, count, 2 * size);
        PointF[] points = new PointF[count];
        for (int i = 0; i < count; i++)
        {
            points[i] = ReadPoint(data, ref offset, size);
        }
        return points;
    }

    /// <summary>
    /// Reads x then y, each with the given width, and advances past both.
    /// </summary>
    private PointF ReadPoint(byte[] data, ref int offset, int size)
    {
        float x = qam(data, offset, size);
        offset += size;
        float y = qam(data, offset, size);
        offset += size;
        return new PointF(x, y);
    }

    /// <summary>
    /// Reads x, y, width and height in that order, each with the given width.
    /// </summary>
    private RectangleF ReadRectangleF(byte[] data, ref int offset, int size)
    {
        if (data == null) throw new ArgumentNullException("argument_null");
        float x = qam(data, offset, size); offset += size;
        float y = qam(data, offset, size); offset += size;
        float width = qam(data, offset, size); offset += size;
        float height = qam(data, offset, size); offset += size;
        return new RectangleF(x, y, width, height);
    }

    /// <summary>
    /// Reads an integer at the offset but, despite the ref parameter, leaves the offset unchanged.
    /// </summary>
    private int PeekInt32(byte[] data, ref int offset)
    {
        return BitConverter.ToInt32(data, offset);
    }

    /// <summary>
    /// The bytes are stored as blue, green, red, alpha. For example, 10 20 30 FF (hex) gives alpha
    /// 255, red 0x30, green 0x20 and blue 0x10.
    /// </summary>
    private Color ReadColor(byte[] data, ref int offset)
    {
        if (data == null) throw new ArgumentNullException("argument_null");
        byte blue = data[offset]; offset += 1;
        byte green = data[offset]; offset += 1;
        byte red = data[offset]; offset += 1;
        byte alpha = data[offset]; offset += 1;
        return Color.FromArgb(alpha, red, green, blue);
    }

    /// <summary>
    /// The six values are taken in Matrix constructor order: m11, m12, m21, m22, then the x and y
    /// offsets.
    /// </summary>
    private Matrix ReadMatrix(byte[] data, ref int offset, int size)
    {
        if (data == null) throw new ArgumentNullException("argument_null");
        float[] elements = new float[6];
        for (int i = 0; i < elements.Length; i++)
        {
            elements[i] = qam(data, offset, size);
            offset += size;
        }
        return new Matrix(elements[0], elements[1], elements[2], elements[3], elements[4], elements[5]);
    }

    /// <summary>
    /// Bits 8 to 15 hold the mode. For example, flags 0x0105 give 1, which is
    /// CombineMode.Intersect.
    /// </summary>
    private CombineMode GetCombineMode(int flags)
    {
        return (CombineMode)((flags >> 8) & 0xFF);
    }

    /// <summary>
    /// Bit 0x2000 gives Append and anything else gives Prepend. The same bit means winding fill in
    /// GetFillMode for other record types.
    /// </summary>
    private MatrixOrder GetMatrixOrder(int flags)
    {
        if ((flags & 0x2000) != 0)
            return MatrixOrder.Append;
        return MatrixOrder.Prepend;
    }

    /// <summary>
    /// Reads an integer count, checks that count items of the given width remain, then reads them
    /// in order.
    /// </summary>
    private float[] ReadFloatArray(byte[] data, ref int offset, int size)
    {
        if (data == null) throw new ArgumentNullException("argument_null");
        int count = BitConverter.ToInt32(data, offset);
        offset += DataSizes.qaa;
        CheckCount(data, offset, count, size);
        float[] values = new float[count];
        for (int i = 0; i < count; i++)
        {
            values[i] = qam(data, offset, size);
            offset += size;
        }
        return values;
    }

    /// <summary>
    /// Skips one integer before ReadPath, which skips another, so two header integers come before
    /// the point count.
    /// </summary>
    private GraphicsPath ReadPathObject(byte[] data, ref int offset, int size)
    {
        if (data == null) throw new ArgumentNullException("argument_null");
        offset += DataSizes.qaa;
        return ReadPath(data, ref offset);
    }

    /// <summary>
    /// The leading integer picks a rectangle, path, empty or infinite region. Any other value, or a
    /// null path, returns null, and CombineRegion then rejects that null.
    /// </summary>
    private Region ReadRegionNode(byte[] data, ref int offset, int size)
    {
        if (data == null) throw new ArgumentNullException("argument_null");
        Region region = null;
        ObjectRegionInitState regionState = (ObjectRegionInitState)BitConverter.ToInt32(data, offset);
        offset += DataSizes.qaa;
        switch (regionState)
        {
            case ObjectRegionInitState.Rectangle:
                RectangleF rect = ReadRectangleF(data, ref offset, size);
                region = new Region(rect);
                break;

            case ObjectRegionInitState.GraphpicsPath:
                GraphicsPath graphicsPath = ReadPathObject(data, ref offset, size);
                if (graphicsPath != null)
                    region = new Region(graphicsPath);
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
    /// Replace returns a clone of the right region. Every other mode changes the left region in
    /// place and returns it.
    /// </summary>
    private Region CombineRegion(Region leftRegion, Region rightRegion, CombineMode combineMode)
    {
        if (leftRegion == null) throw new ArgumentNullException("argument_null");
        if (rightRegion == null) throw new ArgumentNullException("argument_null");
        switch (combineMode)
        {
            case CombineMode.Replace:
                leftRegion = rightRegion.Clone();
                break;

            case CombineMode.Intersect:
                leftRegion.Intersect(rightRegion);
                break;

            case CombineMode.Union:
                leftRegion.Union(rightRegion);
                break;

            case CombineMode.Xor:
                leftRegion.Xor(rightRegion);
                break;

            case CombineMode.Exclude:
                leftRegion.Exclude(rightRegion);
                break;

            case CombineMode.Complement:
                leftRegion.Complement(rightRegion);
                break;
        }
        return leftRegion;
    }

    /// <summary>
    /// The low byte holds the object id. For example, flags 0x8203 give id 3.
    /// </summary>
    private int GetObjectId(int flags)
    {
        return flags & 0xFF;
    }

    /// <summary>
    /// Bit 0x8000 marks an inline color in place of a brush id.
    /// </summary>
    private bool IsColorData(int flags)
    {
        return (flags & 0x8000) > 0;
    }

    #region GetObjectData

    /// <summary>
    /// Bit 0x2000 selects winding, and alternate fill is used otherwise.
    /// </summary>
    private FillMode GetFillMode(int flags)
    {
        if ((flags & 0x2000) != 0)
            return FillMode.Winding;
        return FillMode.Alternate;
    }

    /// <summary>
    /// With the color bit set, four color bytes become a new SolidBrush. Otherwise an integer brush
    /// id is looked up in the object table with vrr, and the caller cannot tell which kind it got.
    /// </summary>
    private Brush ReadBrushOrColor(byte[] data, ref int offset, int flags)
    {
        Brush brush;
        if (IsColorData(flags))
        {
            Color color = ReadColor(data, ref offset);
            brush = new SolidBrush(color);
        }
        else
        {
            int objID = BitConverter.ToInt32(data, offset); offset += DataSizes.qaa;
            brush = GetObjectTable().vrr(objID);
        }
        return brush;
    }

    /// <summary>
    /// The same decoding as the overload above, but isColorBrush tells the caller that it owns the
    /// new brush and must dispose it.
    /// </summary>
    private Brush ReadBrushOrColor(byte[] data, ref int offset, int flags, out bool isColorBrush)
    {
        Brush brush;
        if (IsColorData(flags))
        {
            Color color = ReadColor(data, ref offset);
            brush = new SolidBrush(color);
            isColorBrush = true;
        }
        else
        {
            int objID = BitConverter.ToInt32(data, offset); offset += DataSizes.qaa;
            brush = GetObjectTable().vrr(objID);
            isColorBrush = false;
        }
        return brush;
    }

    /// <summary>
    /// Reads four integers for x, y, width and height, with no check on the remaining length.
    /// </summary>
    private Rectangle ReadRectangle(byte[] data, ref int offset)
    {
        int bc = DataSizes.qaa;
        int x = BitConverter.ToInt32(data, offset); offset += bc;
        int y = BitConverter.ToInt32(data, offset); offset += bc;
        int width = BitConverter.ToInt32(data, offset); offset += bc;
        int height = BitConverter.ToInt32(data, offset); offset += bc;
        Rectangle rect = new Rectangle(x, y, width, height);
        return rect;
    }

    // Records following a GetDC record in a dual-mode metafile are EMF records.
    private void CheckDualMode(EmfPlusRecordType recordType, int flags, int dataSize, IntPtr data, PlayRecordCallback callbackData)
    {
        // A GetDC record turns on forwarding unless qap() reports EmfPlusDual. From then on, EMF
        // records go to the base player until the first record outside the EMF range turns
        // forwarding off again.
        if (recordType == EmfPlusRecordType.GetDC && qap() != MetafileType.EmfPlusDual)
        {
            zrv = true;
            return;
        }
        if (!zrv)
            return;
        // The range test uses the EmfMin and EmfMax bounds of the record type enum, which takes in
        // every plain EMF record type.
        bool isEmfRecord = recordType >= EmfPlusRecordType.EmfMin && recordType <= EmfPlusRecordType.EmfMax;
        if (isEmfRecord)
        {
            __n6b51d431df5d7f141cbececc(recordType, flags, dataSize, data, callbackData);
            return;
        }
        zrv = false;
    }

    /// <summary>
    /// Rejects only NaN values. Infinite, zero or negative sizes pass.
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
    /// Returns a JPEG copy at quality 100 for Bitmap images not stored as PNG. Null, non-bitmap
    /// images, PNGs, a missing JPEG encoder and a failed save all give null, and the caller then
    /// draws the original image.
    /// </summary>
    private MemoryStream ReencodeAsJpeg(Image image)
    {
        if (image == null || !(image is Bitmap) || image.RawFormat.Equals(ImageFormat.Png))
        {
            return null;
        }
        MemoryStream ms = new MemoryStream();
        EncoderParameter quality = new EncoderParameter(System.Drawing.Imaging.Encoder.Quality, (byte)100);
        EncoderParameters encParams = new EncoderParameters(1);
        encParams.Param[0] = quality;
        ImageCodecInfo[] encoders = ImageCodecInfo.GetImageEncoders();
        ImageCodecInfo tmpImgCodecInfo = null;
        foreach (ImageCodecInfo encoder in encoders)
        {
            if (encoder.MimeType == "image/jpeg")
            {
                tmpImgCodecInfo = encoder;
                break;
            }
        }
        if (tmpImgCodecInfo == null)
        {
            ms.Dispose();
            ms = null;
            return ms;
        }
        try
        {
            try
            {
                image.Save(ms, tmpImgCodecInfo, encParams);
            }
            catch
            {
                ms.Dispose();
                ms = null;
            }
        }
        finally
        {
            quality.Dispose();
            quality = null;
            tmpImgCodecInfo = null;
        }
        return ms;
    }

    /// <summary>
    /// Throws when the count, item size or offset is negative, or when count times item size
    /// exceeds the bytes left. The product is computed as a long, so 0x40000000 items of 16 bytes
    /// is rejected instead of wrapping around.
    /// </summary>
    private static void CheckCount(byte[] data, int offset, int count, int itemSize)
    {
        if (count < 0 || itemSize < 0 || offset < 0 || (long)count * itemSize > (long)data.Length - offset)
            throw new ArgumentOutOfRangeException("count");
    }

    /// <summary>
    /// Checks each character against U+0900 to U+097F, the Devanagari block, and stops at the first
    /// match.
    /// </summary>
    private bool IsIndicText(string text)
    {
        foreach (char c in text)
        {
            if (c >= (char)0x0900 && c <= (char)0x097F)
            {
                return true;
            }
        }
        return false;
    }
    #endregion

    #endregion
    #endregion
}

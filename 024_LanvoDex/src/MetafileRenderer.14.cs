/*
 * Plays EMF+ records from a metafile enumeration onto a drawing target reached through kna(),
 * turning each record into calls on that target. GetEnumerateMetafileProc hands PlayRecord to the
 * enumeration. PlayRecord copies each record's bytes, first lets PlayGdiRecord forward embedded
 * GDI records, then dispatches by record type to a handler that parses the byte layout with the
 * Read* helpers. Object records build pens, brushes, paths, images, fonts, regions and string
 * formats and hand them to the lazily created object table under an id taken from the low byte of
 * the flags, and drawing records later look them up by that id, so an Object record must come
 * before the records that use it. Save and BeginContainer keep their saved states in the same
 * table, header records start rendering and end-of-file records end it, and any exception raised
 * by a handler is swallowed so enumeration keeps going.
 */
using System;
using System.Drawing;
using System.Drawing.Imaging;
using System.Drawing.Text;
using System.Runtime.InteropServices;
using System.Drawing.Drawing2D;
using System.IO;
using System.Text;
using LanvoDex.Graphics;
using LanvoDex.Graphics.Images.Metafiles;

internal partial class MetafileRenderer : EmfRecordRenderer
{
    /// <summary>
    /// Returns the metafile type passed to the first constructor; the surface-based constructor
    /// never sets the field, so it keeps its default value there.
    /// </summary>
    public override MetafileType __n6b51d431df5d7f141cbececc()
    {
        return metafileType;
    }

    /// <summary>
    /// Creates the object table on first use, so records that store or look up objects never meet a
    /// null table; Dispose2 releases it and sets it back to null, so a later access would create a
    /// new empty one.
    /// </summary>
    private ObjectTable Objects
    {
        get
        {
            if (objectTable == null)
            {
                objectTable = new ObjectTable();
            }
            return objectTable;
        }
    }

    /// <summary>
    /// A_1 goes to the base and also sizes the two unit convertors, one per axis. isOpaque starts
    /// true and is cleared by the first FillRects whose brush fails the test there.
    /// </summary>
    public MetafileRenderer(MetafileType A_0, SizeF A_1) : base(A_1)
    {
        isOpaque = true;
        metafileType = A_0;
        widthConvertor = new PdfUnitConvertor(A_1.Width);
        heightConvertor = new PdfUnitConvertor(A_1.Height);
    }

    /// <summary>
    /// Draws onto an existing GraphicsSurface; the metafile type field is not set here, so the
    /// parameterless __n6b51d431df5d7f141cbececc returns its default.
    /// </summary>
    public MetafileRenderer(GraphicsSurface A_0, SizeF A_1) : base(A_0)
    {
        isOpaque = true;
        widthConvertor = new PdfUnitConvertor(A_1.Width);
        heightConvertor = new PdfUnitConvertor(A_1.Height);
    }

    /// <summary>
    /// Releases the base resources first, then the object table with what it holds, then the custom
    /// end cap path kept from the last pen record; nulling each field means a second call skips
    /// these two.
    /// </summary>
    public override void Dispose2()
    {
        base.Dispose2();
        if (objectTable != null)
        {
            objectTable.Dispose();
            objectTable = null;
        }
        if (penPath != null)
        {
            penPath.Dispose();
            penPath = null;
        }
    }

    /// <summary>
    /// The enumeration calls PlayRecord once per record, in file order.
    /// </summary>
    protected override Graphics.EnumerateMetafileProc GetEnumerateMetafileProc()
    {
        return new Graphics.EnumerateMetafileProc(PlayRecord);
    }

    private bool PlayRecord(EmfPlusRecordType recordType, int flags, int dataSize, IntPtr data,
                            PlayRecordCallback callback)
    {
        // The record bytes are copied into a managed array so the handlers can index them; when
        // data is IntPtr.Zero the array keeps its length but holds only zeros.
        byte[] buffer = new byte[dataSize];
        if (data != IntPtr.Zero)
        {
            Marshal.Copy(data, buffer, 0, dataSize);
        }
        // Embedded GDI records are offered to PlayGdiRecord before the switch, whatever the record
        // type.
        PlayGdiRecord(recordType, flags, dataSize, data, callback);
        // Every handler runs inside this try; a record that makes a read run past the buffer, or a
        // count that CheckCount rejects, throws here and is absorbed, so one bad record does not
        // stop the enumeration.
        try
        {
            switch (recordType)
            {
                // The EMF header sets scale and offset and starts rendering; both end-of-file
                // record types end it.
                case EmfPlusRecordType.EmfHeader:
                    ReadEmfHeader(buffer);
                    break;
                case EmfPlusRecordType.EmfEof:
                    EndRendering();
                    break;
                case EmfPlusRecordType.Header:
                    ReadHeader(buffer, flags);
                    break;
                case EmfPlusRecordType.EndOfFile:
                    EndRendering();
                    break;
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
                // The handler runs only while kna().adyx() is false, and kna().adyl(true) is
                // called just before it.
                case EmfPlusRecordType.SetPageTransform:
                    if (!kna().adyx())
                    {
                        kna().adyl(true);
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
                // Record types without a handler, including the listed ones, go to the
                // five-argument __n6b51d431df5d7f141cbececc; a false result raises an exception
                // that the catch below turns into a normal return.
                case EmfPlusRecordType.Comment:
                case EmfPlusRecordType.GetDC:
                case EmfPlusRecordType.MultiFormatStart:
                case EmfPlusRecordType.MultiFormatSection:
                case EmfPlusRecordType.MultiFormatEnd:
                default:
                    if (!__n6b51d431df5d7f141cbececc(recordType, flags, dataSize, data, callback))
                    {
                        throw (new Exception("Current file is not a WMF metafile!"));
                    }
                    break;
            }
        }
        catch
        {
            // Returning true in every case keeps the enumeration going even after a handler has
            // failed.
            return true;
        }
        return true;
    }

    /// <summary>
    /// Ignores the record bytes and flags; it forwards knh() to kna().adyl only when it differs
    /// from GraphicsUnit.Display and knf() to kna().adyh only when it differs from 1.0, so default
    /// values leave the target untouched.
    /// </summary>
    private void ReadHeader(byte[] A_0, int A_1)
    {
        if (knh() != GraphicsUnit.Display)
        {
            kna().adyl(knh());
        }
        if (knf() != 1.0f)
        {
            kna().adyh(knf());
        }
    }

    /// <summary>
    /// Reads the bounds rectangle from the EMF header, normalises it and works out the offset and
    /// scale that map it onto the target before rendering starts.
    /// </summary>
    private void ReadEmfHeader(byte[] buf)
    {
        if (buf == null)
        {
            throw new ArgumentNullException("data");
        }
        int stride = DataSizes.kmp;
        int i = 0;
        // Only this first rectangle affects the result; the second rectangle and the ten int
        // fields after it are read past without being kept.
        Rectangle rect = ReadRectangle(buf, ref i);

        ReadRectangle(buf, ref i);
        BitConverter.ToInt32(buf, i);
        i += stride;
        BitConverter.ToInt32(buf, i);
        i += stride;
        BitConverter.ToInt32(buf, i);
        i += stride;
        BitConverter.ToInt32(buf, i);
        i += stride;
        BitConverter.ToInt32(buf, i);
        i += stride;
        BitConverter.ToInt32(buf, i);
        i += stride;
        BitConverter.ToInt32(buf, i);
        i += stride;
        BitConverter.ToInt32(buf, i);
        i += stride;
        BitConverter.ToInt32(buf, i);
        i += stride;
        BitConverter.ToInt32(buf, i);
        i += stride;
        // When the origin is not (0, 0), width and height each grow by one and the rectangle moves
        // to the origin, while res keeps the old origin for the offset below.
        PointF res = rect.Location;
        if (res != PointF.Empty)
        {
            rect.Width += 1;
            rect.Height += 1;
            rect.Location = Point.Empty;
        }
        // The target size is the rectangle's own size when kna().adyy() is true, otherwise the
        // size of kna().adyp().
        SizeF size;
        if (kna().adyy())
        {
            size = rect.Size;
        }
        else
        {
            size = kna().adyp().Size;
        }
        // Each scale is target size over rectangle size. Example: bounds at (10, 20) sized 100 by
        // 50 become 101 by 51 at the origin; with a target of 202 by 102, xScale = 202 / 101 = 2
        // and, since 102 + 20 is not 51, yScale = 102 / 51 = 2.
        float xScale, yScale;
        if (size.Width == rect.Width)
        {
            xScale = 1.0f;
        }
        else
        {
            xScale = size.Width / rect.Width;
        }
        if (size.Height + res.Y == rect.Height)
        {
            yScale = 1.0f;
        }
        else
        {
            yScale = size.Height / rect.Height;
        }
        // For a shifted origin the offset moves the drawing back by the old origin plus two units
        // on each axis; in the example above it is (-8, -18).
        PointF offset = PointF.Empty;
        if (res != PointF.Empty)
        {
            if (res.X < 0)
            {
                if (size.Width + res.X == rect.Width)
                {
                    xScale = 1.0f;
                }
                else
                {
                    xScale = (size.Width + res.X) / rect.Width;
                }
            }
            if (res.Y < 0)
            {
                if (size.Width + res.Y == rect.Height)
                {
                    yScale = 1.0f;
                }
                else
                {
                    yScale = (size.Height + res.Y) / rect.Height;
                }
            }
            offset = new PointF(-res.X + 2.0f, -res.Y + 2.0f);
        }
        // The offset and scale reach kna().adyh only when neither origin coordinate is negative;
        // in the example adyh receives (-8, -18) and (2, 2).
        if (res.X >= 0 && res.Y >= 0)
        {
            kna().adyh(offset, new SizeF(xScale, yScale));
        }

        // Rendering starts only after the scale has been handed over, so everything drawn later
        // uses it.
        StartRendering();
    }

    private void StartRendering()
    {
        kna().adzl();
    }

    private void EndRendering()
    {
        kna().adzm();
    }

    /// <summary>
    /// Does nothing when kna().adyy() is true. Otherwise reads the destination and source
    /// rectangles at DataSizes.kmr-byte coordinates, takes the unit from the whole flags value,
    /// opens a container on the target and files it in the object table under the index that
    /// follows the rectangles, where EndContainer later fetches it.
    /// </summary>
    private void BeginContainer(byte[] A_0, int A_1)
    {
        if (kna().adyy())
        {
            return;
        }
        if (A_0 == null)
        {
            throw new ArgumentNullException("data");
        }
        int i = 0;
        RectangleF dstRect = ReadRectangleF(A_0, ref i, DataSizes.kmr);
        RectangleF srcRect = ReadRectangleF(A_0, ref i, DataSizes.kmr);
        GraphicsUnit unit = (GraphicsUnit)A_1;
        GraphicsContainer container = kna().adyh(dstRect, srcRect, unit);
        // PeekInt32 reads without advancing i; nothing after this reads further into the record.
        int stackIndex = PeekInt32(A_0, ref i);

        Objects.__nd4735e3a265e16eee03f5971(stackIndex, container);
    }

    /// <summary>
    /// Opens a container on the target with no rectangles and files it in the object table under
    /// the index held in the first int of the record.
    /// </summary>
    private void BeginContainerNoParams(byte[] A_0)
    {
        if (A_0 == null)
        {
            throw new ArgumentNullException("data");
        }

        GraphicsContainer container = kna().adzg();
        int i = 0;
        int stateIndex = PeekInt32(A_0, ref i);

        Objects.__nd4735e3a265e16eee03f5971(stateIndex, container);
    }

    /// <summary>
    /// The record holds one color stored blue, green, red, alpha; the target is cleared with it.
    /// </summary>
    private void Clear(byte[] A_0)
    {
        if (A_0 == null)
        {
            throw new ArgumentNullException("data");
        }
        int i = 0;
        Color color = ReadColor(A_0, ref i);
        kna().adyh(color);
    }

    /// <summary>
    /// Draws with the pen whose id is the low byte of the flags and returns quietly if that id
    /// holds no pen. Layout: start angle and sweep angle, each DataSizes.kmr bytes, then a
    /// rectangle whose coordinate width depends on flag 0x4000 through GetCoordinateSize.
    /// </summary>
    private void DrawArc(byte[] A_0, int A_1)
    {
        if (A_0 == null)
        {
            throw new ArgumentNullException("data");
        }
        Pen pen = Objects.tzz(ObjectId(A_1)) as Pen;
        if (pen == null)
        {
            return;
        }
        float startAngle;
        float sweepAngle;
        int headerLen = DataSizes.kmr;
        int i = 0;

        startAngle = __n4a44dc15364204a80fe80e90(A_0, i, headerLen);
        i += headerLen;
        sweepAngle = __n4a44dc15364204a80fe80e90(A_0, i, headerLen);
        i += headerLen;
        headerLen = GetCoordinateSize(A_1);
        RectangleF rect = ReadRectangleF(A_0, ref i, headerLen);

        kna().adyl(pen, rect, startAngle, sweepAngle);
    }

    /// <summary>
    /// After the pen lookup, the first int is the point count and the points follow at the
    /// flag-selected coordinate size; ReadPoints checks the count against the remaining bytes
    /// before allocating.
    /// </summary>
    private void DrawBeziers(byte[] A_0, int A_1)
    {
        if (A_0 == null)
        {
            throw new ArgumentNullException("data");
        }
        Pen pen = Objects.tzz(ObjectId(A_1)) as Pen;
        if (pen == null)
        {
            return;
        }
        int headerLen = DataSizes.kmp;
        int num = 0;
        int num2 = BitConverter.ToInt32(A_0, num);
        num += headerLen;

        headerLen = GetCoordinateSize(A_1);
        PointF[] points = ReadPoints(A_0, ref num, num2, headerLen);

        kna().adyn(pen, points);
    }

    /// <summary>
    /// Layout is tension and point count, both stepped by DataSizes.kmp, then the points. The fill
    /// mode passed on is Winding whatever the flags say.
    /// </summary>
    private void DrawClosedCurve(byte[] A_0, int A_1)
    {
        Pen pen = Objects.tzz(ObjectId(A_1)) as Pen;
        int currentIndex = 0;
        float tension = __n4a44dc15364204a80fe80e90(A_0, currentIndex, DataSizes.kmp);
        currentIndex += DataSizes.kmp;
        int count = BitConverter.ToInt32(A_0, currentIndex);
        currentIndex += DataSizes.kmp;
        PointF[] points = ReadPoints(A_0, ref currentIndex, count, GetCoordinateSize(A_1));
        PdfFillMode fillMode = PdfFillMode.Winding;

        kna().adyh(pen, points, tension, fillMode);
    }

    /// <summary>
    /// Reads tension and an offset value, skips a third float, then the point count and points. The
    /// offset value is truncated to an int and passed with the fixed value 1; when the last pen
    /// record carried a custom end cap, that cap's outline points go along too, otherwise null.
    /// </summary>
    private void DrawCurve(byte[] A_0, int A_1)
    {
        if (A_0 == null)
        {
            throw new ArgumentNullException("data");
        }

        Pen pen = Objects.tzz(ObjectId(A_1)) as Pen;
        int currentIndex = 0;
        float tension = __n4a44dc15364204a80fe80e90(A_0, currentIndex, DataSizes.kmp);
        currentIndex += DataSizes.kmp;
        float offsetNum = __n4a44dc15364204a80fe80e90(A_0, currentIndex, DataSizes.kmp);
        currentIndex += DataSizes.kmp;
        __n4a44dc15364204a80fe80e90(A_0, currentIndex, DataSizes.kmp);
        currentIndex += DataSizes.kmp;
        int count = BitConverter.ToInt32(A_0, currentIndex);
        currentIndex += DataSizes.kmp;

        PointF[] coord = ReadPoints(A_0, ref currentIndex, count, GetCoordinateSize(A_1));
        PointF[] offset = null;
        if (penPath != null)
        {
            offset = penPath.PathPoints;
        }

        kna().adyh(pen, coord, offset, (int)offsetNum, 1, tension);
    }

    /// <summary>
    /// The record holds only the bounding rectangle; the pen comes from the id in the flags.
    /// </summary>
    private void DrawEllipse(byte[] A_0, int A_1)
    {
        if (A_0 == null)
        {
            throw new ArgumentNullException("data");
        }
        Pen pen = Objects.tzz(ObjectId(A_1)) as Pen;
        if (pen == null)
        {
            return;
        }
        int headerLen = GetCoordinateSize(A_1);
        int i = 0;
        RectangleF rect = ReadRectangleF(A_0, ref i, headerLen);
        kna().adyh(pen, rect);
    }

    /// <summary>
    /// The image comes from the object id in the flags; the record then holds an attributes id, the
    /// source unit, the source rectangle at DataSizes.kmr-byte coordinates and the destination
    /// rectangle at the flag-selected width.
    /// </summary>
    private void DrawImage(byte[] A_0, int A_1)
    {
        if (A_0 == null)
        {
            throw new ArgumentNullException("data");
        }
        Image image = Objects.tzz(ObjectId(A_1)) as Image;
        if (image == null)
        {
            return;
        }
        int i = 0;
        int stride = DataSizes.kmp;
        int attributesIndex = BitConverter.ToInt32(A_0, i);
        if (attributesIndex >= 0)
        {
            Objects.tzz(attributesIndex);
        }
        i += stride;
        int num2 = BitConverter.ToInt32(A_0, i);
        GraphicsUnit srcUnit = (GraphicsUnit)num2;
        i += stride;
        int headerLen = DataSizes.kmr;
        RectangleF srcRect = ReadRectangleF(A_0, ref i, headerLen);
        headerLen = GetCoordinateSize(A_1);
        RectangleF destRect = ReadRectangleF(A_0, ref i, headerLen);

        // Bitmaps that are not PNG are re-encoded as JPEG by EncodeImage; when that yields a
        // stream, the decoded copy is drawn and both copy and stream are disposed right after the
        // call, while the table's image is left alone. Otherwise the stored image is drawn as it
        // is.
        MemoryStream imageStream = EncodeImage(image);

        if (imageStream != null)
        {
            Image encoded = Image.FromStream(imageStream);
            kna().adyh(encoded, destRect, srcRect, srcUnit);
            encoded.Dispose();
            imageStream.Dispose();
            encoded = null;
            imageStream = null;
        }
        else
        {
            kna().adyh(image, destRect, srcRect, srcUnit);
        }
    }

    /// <summary>
    /// Like DrawImage but the destination is a list of points: attributes id (negative for none),
    /// source unit, source rectangle, then a point count and the points. A non-negative id holding
    /// something other than ImageAttributes yields null through the as cast.
    /// </summary>
    private void DrawImagePoints(byte[] A_0, int A_1)
    {
        if (A_0 == null)
        {
            throw new ArgumentNullException("data");
        }

        Image image = Objects.tzz(ObjectId(A_1)) as Image;
        if (image == null)
        {
            return;
        }
        int i = 0;
        int stride = DataSizes.kmp;
        int num2 = BitConverter.ToInt32(A_0, i);
        i += stride;
        ImageAttributes imageAttr;
        if (num2 >= 0)
        {
            imageAttr = Objects.tzz(num2) as ImageAttributes;
        }
        else
        {
            imageAttr = null;
        }
        num2 = BitConverter.ToInt32(A_0, i);
        i += stride;
        GraphicsUnit unit = (GraphicsUnit)num2;
        int headerLen = DataSizes.kmr;
        RectangleF srcRect = ReadRectangleF(A_0, ref i, headerLen);
        int num3 = BitConverter.ToInt32(A_0, i);
        i += stride;
        headerLen = GetCoordinateSize(A_1);
        PointF[] points = ReadPoints(A_0, ref i, num3, headerLen);

        MemoryStream imageStream = EncodeImage(image);

        if (imageStream != null)
        {
            Image encoded = Image.FromStream(imageStream);
            kna().adyh(encoded, points, srcRect, unit, imageAttr);
            encoded.Dispose();
            imageStream.Dispose();
            encoded = null;
            imageStream = null;
        }
        else
        {
            kna().adyh(image, points, srcRect, unit, imageAttr);
        }
    }

    /// <summary>
    /// The first int is the point count; the points follow at the flag-selected coordinate width
    /// and go to kna().adyh with the pen from the flags id.
    /// </summary>
    private void DrawLines(byte[] A_0, int A_1)
    {
        if (A_0 == null)
        {
            throw new ArgumentNullException("data");
        }

        Pen pen = Objects.tzz(ObjectId(A_1)) as Pen;
        if (pen == null)
        {
            return;
        }

        int i = 0;
        int num2 = BitConverter.ToInt32(A_0, i);
        i += DataSizes.kmp;
        int headerLen = GetCoordinateSize(A_1);
        PointF[] points = ReadPoints(A_0, ref i, num2, headerLen);

        kna().adyh(pen, points);
    }

    /// <summary>
    /// Here the flags id names the path and the first int of the record names the pen; if either
    /// lookup does not give the expected type nothing is drawn.
    /// </summary>
    private void DrawPath(byte[] A_0, int A_1)
    {
        if (A_0 == null)
        {
            throw new ArgumentNullException("data");
        }
        int penID = BitConverter.ToInt32(A_0, 0);
        Pen pen = Objects.tzz(penID) as Pen;
        GraphicsPath path = Objects.tzz(ObjectId(A_1)) as GraphicsPath;
        if (path == null || pen == null)
        {
            return;
        }
        kna().adyh(pen, path);
    }

    /// <summary>
    /// Same layout as DrawArc, start angle and sweep angle followed by the bounding rectangle, but
    /// the values go to kna().adyh instead of adyl.
    /// </summary>
    private void DrawPie(byte[] A_0, int A_1)
    {
        if (A_0 == null)
        {
            throw new ArgumentNullException("data");
        }
        Pen pen = Objects.tzz(ObjectId(A_1)) as Pen;
        if (pen == null)
        {
            return;
        }
        int headerLen = DataSizes.kmr;
        int i = 0;
        float startAngle = __n4a44dc15364204a80fe80e90(A_0, i, headerLen);
        i += headerLen;
        float sweepAngle = __n4a44dc15364204a80fe80e90(A_0, i, headerLen);
        i += headerLen;
        headerLen = GetCoordinateSize(A_1);
        RectangleF rect = ReadRectangleF(A_0, ref i, headerLen);

        kna().adyh(pen, rect, startAngle, sweepAngle);
    }

    /// <summary>
    /// The count is checked against four coordinates per rectangle before the array is made, so a
    /// huge or negative count throws ArgumentOutOfRangeException instead of allocating. Example: 2
    /// rectangles at s bytes per coordinate need 8s bytes after the count.
    /// </summary>
    private void DrawRects(byte[] A_0, int A_1)
    {
        if (A_0 == null)
        {
            throw new ArgumentNullException("data");
        }
        Pen pen = Objects.tzz(ObjectId(A_1)) as Pen;
        if (pen == null)
        {
            return;
        }
        int i = 0;
        int num2 = BitConverter.ToInt32(A_0, i);
        i += DataSizes.kmp;
        int headerLen = GetCoordinateSize(A_1);
        CheckCount(A_0, i, num2, headerLen * 4);
        RectangleF[] rects = new RectangleF[num2];
        for (int j = 0; j < num2; j++)
        {
            RectangleF rectf = ReadRectangleF(A_0, ref i, headerLen);
            rects[j] = rectf;
        }
        kna().adyh(pen, rects);
    }

    /// <summary>
    /// Reads the font from the flags id, a brush, a string format id, the character count, the
    /// layout rectangle and the UTF-16 text, then picks a font the PDF side can render and draws
    /// the text either as a filled path or as a string.
    /// </summary>
    private void DrawString(byte[] A_0, int A_1)
    {
        int headerLen;
        bool useTextPath;
        bool isSolid;
        Font localFont;
        Brush brush;
        int num3;
        StringFormat format;
        RectangleF rect;
        string str;

        if (A_0 == null)
        {
            throw new ArgumentNullException("data");
        }

        int i = 0;
        headerLen = DataSizes.kmr;
        useTextPath = false;
        localFont = Objects.tzx(ObjectId(A_1));
        // isSolid reports whether the brush was built here from an inline color rather than taken
        // from the table; it decides the disposal at the end.
        brush = ReadBrush(A_0, ref i, A_1, out isSolid);
        // kna().adyn is reset to false here and set to true below whenever a font from a private
        // collection replaces the record's font.
        kna().adyn(false);
        int index = BitConverter.ToInt32(A_0, i);
        i += DataSizes.kmp;
        // A negative id means no string format; an id holding another object type also gives null
        // through the as cast.
        format = index >= 0 ? Objects.tzz(index) as StringFormat : null;
        num3 = BitConverter.ToInt32(A_0, i);
        i += DataSizes.kmp;
        rect = ReadRectangleF(A_0, ref i, headerLen);
        // The count is in characters of two bytes each, so 12 characters take 24 bytes.
        char[] chars = Encoding.Unicode.GetChars(A_0, i, num3 * 2);
        str = new string(chars);

        // Text with multi-byte characters is checked against the font; only when GetLineInFont
        // reports that it cannot render the line is the font replaced.
        if (PdfString.HasMultiByteChars(str))
        {
            PdfFontBase font = new PdfTrueTypeFont(localFont);
            if (!font.GetLineInFont(str))
            {
                // With right-to-left formatting the fallback is Consolas at the same size and
                // style, and AdjustBaseline shifts the rectangle by the metric difference between
                // the two fonts.
                if (format != null && (format.FormatFlags & StringFormatFlags.DirectionRightToLeft) != 0)
                {
                    Font srcfont = localFont.Clone() as Font;
                    localFont = new Font("Consolas", localFont.Size, localFont.Style);
                    AdjustBaseline(srcfont, localFont, ref rect);
                    srcfont.Dispose();
                    srcfont = null;
                }
                else if (localFont.Name.ToLower().Equals("consolas"))
                {
                    // A font registered in kna().adzb() is looked up first by the lower-cased
                    // original name plus the suffix from kna().adyl(style), then by the bare name;
                    // the first family of the entry's private collection replaces the font. With
                    // neither entry, a new Consolas font is made and the rectangle is shifted.
                    string fontName = localFont.OriginalFontName.ToLowerInvariant();
                    string styledName = string.Concat(fontName, kna().adyl(localFont.Style));
                    if (kna().adzb().Count > 0 && kna().adzb().ContainsKey(styledName))
                    {
                        FontEntry2 localFonts = kna().adzb()[styledName];
                        PrivateFontCollection collection = localFonts.knq();
                        localFont = new Font(collection.Families[0], localFont.Size, localFont.Style);
                        kna().adyn(true);
                    }
                    else if (kna().adzb().Count > 0 && kna().adzb().ContainsKey(fontName))
                    {
                        FontEntry2 localFonts = kna().adzb()[fontName];
                        PrivateFontCollection collection = localFonts.knq();
                        localFont = new Font(collection.Families[0], localFont.Size, localFont.Style);
                        kna().adyn(true);
                    }
                    else
                    {
                        Font srcfont = localFont.Clone() as Font;
                        localFont = new Font("Consolas", localFont.Size, localFont.Style);
                        AdjustBaseline(srcfont, localFont, ref rect);
                        srcfont.Dispose();
                        srcfont = null;
                    }
                }
            }
            // Text with any character in the Unicode Devanagari block, U+0900 to U+097F, is drawn
            // as a filled path instead of as text; this is decided only for multi-byte text.
            useTextPath = ContainsDevanagari(str);
        }

        // This check runs for every string, not only multi-byte ones, and applies the same
        // private-font lookup to any font named Consolas, including one chosen just above.
        if (localFont.Name.ToLower().Equals("consolas"))
        {
            string fontName = localFont.OriginalFontName.ToLowerInvariant();
            string styledName = string.Concat(fontName, kna().adyl(localFont.Style));
            if (kna().adzb().Count > 0 && kna().adzb().ContainsKey(styledName))
            {
                FontEntry2 localFonts = kna().adzb()[styledName];
                PrivateFontCollection collection = localFonts.knq();
                localFont = new Font(collection.Families[0], localFont.Size, localFont.Style);
                kna().adyn(true);
            }
            else if (kna().adzb().Count > 0 && kna().adzb().ContainsKey(fontName))
            {
                FontEntry2 localFonts = kna().adzb()[fontName];
                PrivateFontCollection collection = localFonts.knq();
                localFont = new Font(collection.Families[0], localFont.Size, localFont.Style);
                kna().adyn(true);
            }
            else
            {
                Font srcfont = localFont.Clone() as Font;
                localFont = new Font("Consolas", localFont.Size, localFont.Style);
                AdjustBaseline(srcfont, localFont, ref rect);
                srcfont.Dispose();
                srcfont = null;
            }
        }

        // The path is built with the format, which may be null, filled with the brush and then
        // disposed, since only this method holds it.
        if (useTextPath)
        {
            GraphicsPath path = new GraphicsPath();
            path.AddString(str, localFont.FontFamily, (int)localFont.Style, localFont.Size, rect, format);

            kna().adyh(brush, path);
            path.Dispose();
        }
        else if (format != null && localFont != null && IsValidRectangle(rect))
        {
            // With a string format and a rectangle free of NaN values, the text goes through the
            // overload that takes the format.
            kna().adyh(str, localFont, brush, rect, format);
        }
        else if (localFont != null && IsValidRectangle(rect))
        {
            // A zero-sized rectangle with a Consolas font grows the font in 0.5 steps until
            // PdfTrueTypeFont measures it at least as tall as the record font's Height; height is
            // GDI height minus that Height, so the loop test reduces to this comparison. Example:
            // Height 15 and a PDF height of 13.8 try size + 0.5, + 1.0 and so on until the PDF
            // height reaches 15.
            if (rect.Width == 0 && rect.Height == 0 && localFont.Name.ToLower().Equals("consolas"))
            {
                // A 1-by-1 bitmap only supplies a Graphics for MeasureString; both are disposed in
                // the finally blocks even if measuring throws.
                Bitmap bitmap = new Bitmap(1, 1);
                try
                {
                    Graphics graphics = Graphics.FromImage(bitmap);
                    try
                    {
                        SizeF size7 = graphics.MeasureString(str, localFont);
                        SizeF size8 = new PdfTrueTypeFont(localFont).MeasureString(str);
                        float height = size7.Height - localFont.Height;
                        while (size7.Height - height > size8.Height)
                        {
                            float num4 = localFont.Size + 0.5f;
                            localFont = new Font(localFont.Name, num4, localFont.Style);
                            size8 = new PdfTrueTypeFont(localFont).MeasureString(str);
                        }
                    }
                    finally
                    {
                        if (graphics != null)
                        {
                            graphics.Dispose();
                        }
                    }
                }
                finally
                {
                    bitmap.Dispose();
                }
            }

            // Without a format the text goes out through the four-argument overload; a rectangle
            // with any NaN value draws nothing at all.
            kna().adyh(str, localFont, brush, rect);
        }

        // Only a brush built from an inline color is disposed; one taken from the object table
        // stays there for later records.
        if (isSolid)
        {
            brush.Dispose();
            brush = null;
        }
    }

    /// <summary>
    /// Moves the rectangle's Y by the source font's Height times its Metrics.aebr / Metrics.aeca
    /// ratio, minus the same product for the destination font. Example: 20 × 0.8 = 16 against 18 ×
    /// 0.75 = 13.5 moves the rectangle down by 2.5.
    /// </summary>
    private void AdjustBaseline(Font sourceFont, Font destFont, ref RectangleF al)
    {
        PdfFontBase base2 = new PdfTrueTypeFont(sourceFont);
        PdfFontBase base3 = new PdfTrueTypeFont(destFont);
        al.Y += (base2.Height * (base2.Metrics.aebr / base2.Metrics.aeca)) - (base3.Height * (base3.Metrics.aebr / base3.Metrics.aeca));
        base2 = null;
        base3 = null;
    }

    /// <summary>
    /// Skips two ints after the brush, reads the glyph count and that many UTF-16 characters, then
    /// one position per character at DataSizes.kmr-byte coordinates. Each character is drawn alone
    /// in a zero-size rectangle whose top is the position's Y minus the font's size in points.
    /// </summary>
    private void DrawDriverString(byte[] A_0, int A_1)
    {
        bool isSolid;
        Brush brush;
        int num3;
        Font localFont = Objects.tzx(ObjectId(A_1));
        int i = 0;
        int num2 = DataSizes.kmr;
        brush = ReadBrush(A_0, ref i, A_1, out isSolid);

        BitConverter.ToInt32(A_0, i);
        i += DataSizes.kmp;
        BitConverter.ToInt32(A_0, i);
        i += DataSizes.kmp;
        num3 = BitConverter.ToInt32(A_0, i);
        i += DataSizes.kmp;

        // i moves past the text, two bytes per character, so the positions are read from right
        // after it.
        char[] chArray = Encoding.Unicode.GetChars(A_0, i, num3 * 2);
        i += num3 * 2;

        PointF point = new PointF();
        foreach (char ch in chArray)
        {
            point = ReadPoint(A_0, ref i, num2);

            RectangleF rectangle = new RectangleF(point.X, point.Y - localFont.SizeInPoints, 0, 0);
            kna().adyh(ch.ToString(), localFont, brush, rectangle);
        }
        // Only a brush made here from an inline color is disposed.
        if (isSolid)
        {
            brush.Dispose();
            brush = null;
        }
    }

    /// <summary>
    /// Does nothing when kna().adyy() is true, as BeginContainer does. Otherwise the first int is
    /// the index under which BeginContainer stored the container; the object Objects.uaa returns
    /// for it is passed to kna().adyh.
    /// </summary>
    private void EndContainer(byte[] A_0)
    {
        if (kna().adyy())
        {
            return;
        }
        if (A_0 == null)
        {
            throw new ArgumentNullException("data");
        }
        int num = BitConverter.ToInt32(A_0, 0);
        GraphicsContainer container = Objects.uaa(num) as GraphicsContainer;

        kna().adyh(container);
    }

    /// <summary>
    /// Flag 0x2000 chooses Winding over Alternate fill. Layout: brush (inline color or table id),
    /// tension at DataSizes.kmr bytes, point count, points.
    /// </summary>
    private void FillClosedCurve(byte[] A_0, int A_1)
    {
        FillMode fillmode = FillModeFromFlags(A_1);
        int i = 0;
        Brush brush = ReadBrush(A_0, ref i, A_1);
        float tension = __n4a44dc15364204a80fe80e90(A_0, i, DataSizes.kmr);
        i += DataSizes.kmr;
        int num = BitConverter.ToInt32(A_0, i);
        i += DataSizes.kmp;
        int headerLen = GetCoordinateSize(A_1);
        PointF[] pointArray = ReadPoints(A_0, ref i, num, headerLen);

        kna().adyh(brush, pointArray, fillmode, tension);
    }

    /// <summary>
    /// A brush, an inline color when flag 0x8000 is set or a table id otherwise, then the bounding
    /// rectangle.
    /// </summary>
    private void FillEllipse(byte[] A_0, int A_1)
    {
        if (A_0 == null)
        {
            throw new ArgumentNullException("data");
        }
        int i = 0;
        Brush brush = ReadBrush(A_0, ref i, A_1);
        int headerLen = GetCoordinateSize(A_1);
        RectangleF rect = ReadRectangleF(A_0, ref i, headerLen);

        kna().adyh(brush, rect);
    }

    /// <summary>
    /// The brush is read before the path check; a missing path returns without drawing.
    /// </summary>
    private void FillPath(byte[] A_0, int A_1)
    {
        if (A_0 == null)
        {
            throw new ArgumentNullException("data");
        }
        GraphicsPath path = Objects.tzz(ObjectId(A_1)) as GraphicsPath;
        int i = 0;
        Brush brush = ReadBrush(A_0, ref i, A_1);
        if (path == null)
        {
            return;
        }
        kna().adyh(brush, path);
    }

    /// <summary>
    /// Brush, start angle, sweep angle, then the rectangle, whose four parts are passed as separate
    /// values.
    /// </summary>
    private void FillPie(byte[] A_0, int A_1)
    {
        if (A_0 == null)
        {
            throw new ArgumentNullException("data");
        }
        int i = 0;
        Brush brush = ReadBrush(A_0, ref i, A_1);
        int headerLen = DataSizes.kmr;
        float startAngle = __n4a44dc15364204a80fe80e90(A_0, i, headerLen);
        i += headerLen;
        float sweepAngle = __n4a44dc15364204a80fe80e90(A_0, i, headerLen);
        i += headerLen;
        headerLen = GetCoordinateSize(A_1);
        RectangleF rf3 = ReadRectangleF(A_0, ref i, headerLen);

        kna().adyh(brush, rf3.X, rf3.Y, rf3.Width, rf3.Height, startAngle, sweepAngle);
    }

    /// <summary>
    /// Brush, point count, then points at the flag-selected coordinate width.
    /// </summary>
    private void FillPolygon(byte[] A_0, int A_1)
    {
        if (A_0 == null)
        {
            throw new ArgumentNullException("data");
        }
        int i = 0;
        Brush brush = ReadBrush(A_0, ref i, A_1);
        int num2 = BitConverter.ToInt32(A_0, i);
        i += DataSizes.kmp;
        int headerLen = GetCoordinateSize(A_1);

        PointF[] points = ReadPoints(A_0, ref i, num2, headerLen);
        kna().adyh(brush, points);
    }

    private void FillRects(byte[] A_0, int A_1)
    {
        if (A_0 == null)
        {
            throw new ArgumentNullException("data");
        }
        int i = 0;
        Brush brush = ReadBrush(A_0, ref i, A_1);
        int num2 = DataSizes.kmp;
        int num = BitConverter.ToInt32(A_0, i);
        i += num2;
        num2 = GetCoordinateSize(A_1);
        // Same rectangle check as DrawRects: four coordinates per rectangle must fit in the bytes
        // left.
        CheckCount(A_0, i, num, num2 * 4);
        RectangleF[] rectArray = new RectangleF[num];
        for (int j = 0; j < num; j++)
        {
            RectangleF rectf = ReadRectangleF(A_0, ref i, num2);
            rectArray[j] = rectf;
        }
        // While isOpaque is still true, a brush that is not a SolidBrush, or whose alpha, red,
        // green or blue channel equals 255, clears isOpaque and this record is not drawn;
        // FillRects records after that draw normally. Example: a SolidBrush of (128, 10, 20, 30)
        // is drawn and isOpaque stays true.
        if (isOpaque)
        {
            SolidBrush solidBrush = brush as SolidBrush;
            if (solidBrush == null
                || solidBrush.Color.A == 255
                || solidBrush.Color.R == 255
                || solidBrush.Color.G == 255
                || solidBrush.Color.B == 255)
            {
                isOpaque = false;
                return;
            }
        }
        kna().adyh(brush, rectArray);
    }

    /// <summary>
    /// Brush first, then the region named by the flags id; nothing is drawn if that id holds no
    /// Region.
    /// </summary>
    private void FillRegion(byte[] A_0, int A_1)
    {
        if (A_0 == null)
        {
            throw new ArgumentNullException("data");
        }
        int i = 0;
        Brush brush = ReadBrush(A_0, ref i, A_1);
        Region region = Objects.tzz(ObjectId(A_1)) as Region;
        if (region == null)
        {
            return;
        }

        kna().adyh(brush, region);
    }

    /// <summary>
    /// Six floats form the matrix; flag 0x2000 selects Append, otherwise Prepend.
    /// </summary>
    private void MultiplyWorldTransform(byte[] A_0, int A_1)
    {
        if (A_0 == null)
        {
            throw new ArgumentNullException("data");
        }

        int i = 0;
        int headerLen = DataSizes.kmr;
        Matrix res = ReadMatrix(A_0, ref i, headerLen);
        MatrixOrder order = MatrixOrderFromFlags(A_1);

        kna().adyh(res, order);
    }

    /// <summary>
    /// Bits 8 to 15 of the flags give the object type and the low byte the id, so flags 0x0305 mean
    /// type 0x0300 and id 5. Unknown types, and readers that return null, leave the table
    /// untouched.
    /// </summary>
    private void ReadObject(byte[] A_0, int A_1)
    {
        if (A_0 == null)
        {
            throw new ArgumentNullException("data");
        }

        ObjectType type2 = (ObjectType)(A_1 & 65280);
        int objectId = ObjectId(A_1);
        int offset = 0;
        object obj = null;

        switch (type2)
        {
            case ObjectType.Path:
                obj = ReadPath(A_0, ref offset);
                break;
            case ObjectType.Brush:
                obj = ReadBrushObject(A_0, ref offset);
                break;
            case ObjectType.Image:
                obj = ReadImage(A_0, ref offset);
                break;
            case ObjectType.Pen:
                obj = ReadPen(A_0, ref offset);
                break;
            case ObjectType.Font:
                obj = ReadFont(A_0, ref offset);
                break;
            case ObjectType.Region:
                obj = ReadRegion(A_0, ref offset);
                break;
            case ObjectType.StringFormat:
                obj = ReadStringFormat(A_0, ref offset);
                break;
            default:
                break;
        }

        if (obj != null)
        {
            Objects.tzy(objectId, obj);
        }
    }

    /// <summary>
    /// Two floats, dx then dy, are passed to kna().adyh.
    /// </summary>
    private void OffsetClip(byte[] A_0)
    {
        if (A_0 == null)
        {
            throw new ArgumentNullException("data");
        }

        int i = 0;
        int headerLen = DataSizes.kmr;
        float dx = __n4a44dc15364204a80fe80e90(A_0, i, headerLen);
        i += headerLen;
        float dy = __n4a44dc15364204a80fe80e90(A_0, i, headerLen);
        i += headerLen;
        kna().adyh(dx, dy);
    }

    private void ResetClip(byte[] A_0)
    {
        if (A_0 == null)
        {
            throw new ArgumentNullException("data");
        }
        kna().adzh();
    }

    private void ResetWorldTransform(byte[] A_0)
    {
        if (A_0 == null)
        {
            throw new ArgumentNullException("data");
        }
        kna().adzi();
    }

    /// <summary>
    /// The first int is the index Save used; the object Objects.uaa returns for it goes to
    /// kna().adyh as a GraphicsState, or null if it is not one.
    /// </summary>
    private void Restore(byte[] A_0)
    {
        if (A_0 == null)
        {
            throw new ArgumentNullException("data");
        }
        int stateIndex = BitConverter.ToInt32(A_0, 0);
        GraphicsState gstate = Objects.uaa(stateIndex) as GraphicsState;
        kna().adyh(gstate);
    }

    /// <summary>
    /// One float angle; flag 0x2000 picks Append, otherwise Prepend.
    /// </summary>
    private void RotateWorldTransform(byte[] A_0, int A_1)
    {
        if (A_0 == null)
        {
            throw new ArgumentNullException("data");
        }

        int i = 0;
        int headerLen = DataSizes.kmr;
        float angle = __n4a44dc15364204a80fe80e90(A_0, i, headerLen);
        MatrixOrder order = MatrixOrderFromFlags(A_1);

        kna().adyh(angle, order);
    }

    /// <summary>
    /// Captures the target's state through kna().adzj() and files it under the index in the first
    /// int, which a later Restore record names.
    /// </summary>
    private void Save(byte[] A_0)
    {
        if (A_0 == null)
        {
            throw new ArgumentNullException("data");
        }
        int stateIndex = BitConverter.ToInt32(A_0, 0);
        GraphicsState gstate = kna().adzj();
        Objects.__nd4735e3a265e16eee03f5971(stateIndex, gstate);
    }

    /// <summary>
    /// Two floats, sx then sy, with the matrix order taken from flag 0x2000.
    /// </summary>
    private void ScaleWorldTransform(byte[] A_0, int A_1)
    {
        int headerLen;
        float sx;
        float sy;
        MatrixOrder order;
        if (A_0 == null)
        {
            throw new ArgumentNullException("data");
        }
        int i = 0;
        headerLen = DataSizes.kmr;
        sx = __n4a44dc15364204a80fe80e90(A_0, i, headerLen);
        i += headerLen;
        sy = __n4a44dc15364204a80fe80e90(A_0, i, headerLen);
        i += headerLen;
        order = MatrixOrderFromFlags(A_1);
        kna().adyl(sx, sy, order);
    }

    private void SetAntiAliasMode(byte[] A_0, int A_1)
    {
        if (A_0 == null)
        {
            throw new ArgumentNullException("data");
        }
    }

    /// <summary>
    /// The combine mode is bits 8 to 15 of the flags and the path the low byte id; an id that holds
    /// no path changes nothing.
    /// </summary>
    private void SetClipPath(byte[] A_0, int A_1)
    {
        if (A_0 == null)
        {
            throw new ArgumentNullException("data");
        }

        CombineMode mode = CombineModeFromFlags(A_1);
        using (GraphicsPath path = Objects.tzz(ObjectId(A_1)) as GraphicsPath)
        {
            if (path != null)
            {
                kna().adyh(path, mode);
            }
        }
    }

    /// <summary>
    /// The rectangle is read at DataSizes.kmr-byte coordinates whatever flag 0x4000 says; the
    /// combine mode comes from the flags' second byte.
    /// </summary>
    private void SetClipRect(byte[] A_0, int A_1)
    {
        if (A_0 == null)
        {
            throw new ArgumentNullException("data");
        }
        int headerLen;
        RectangleF rect;

        headerLen = DataSizes.kmr;
        int i = 0;
        rect = ReadRectangleF(A_0, ref i, headerLen);
        CombineMode mode = CombineModeFromFlags(A_1);

        kna().adyh(rect, mode);
    }

    /// <summary>
    /// A missing region, or one that IsEmpty reports empty for the Graphics from Objects.tzx(),
    /// leaves the clip unchanged.
    /// </summary>
    private void SetClipRegion(byte[] A_0, int A_1)
    {
        if (A_0 == null)
        {
            throw new ArgumentNullException("data");
        }
        CombineMode mode = CombineModeFromFlags(A_1);
        Region region = Objects.tzz(ObjectId(A_1)) as Region;
        if (region == null)
        {
            return;
        }
        if (region.IsEmpty(Objects.tzx()))
        {
            return;
        }
        kna().adyh(region, mode);
    }

    private void SetCompositingMode(byte[] A_0, int A_1)
    {
    }

    private void SetCompositingQuality(byte[] A_0, int A_1)
    {
    }

    private void SetInterpolationMode(byte[] A_0, int A_1)
    {
    }

    /// <summary>
    /// The flags carry the unit and the first float the scale. World unit is ignored; Point is
    /// kept, any other unit becomes Pixel, and the scale multiplies kna().adyt(). Example: adyt()
    /// of 2 and a scale of 1.5 pass 3 to kna().adyh.
    /// </summary>
    private void SetPageTransform(byte[] A_0, int A_1)
    {
        if (A_0 == null)
        {
            throw new ArgumentNullException("data");
        }
        GraphicsUnit unit = (GraphicsUnit)A_1;
        float scale = BitConverter.ToSingle(A_0, 0);
        if (unit == GraphicsUnit.World)
        {
            return;
        }
        kna().adyl(unit == GraphicsUnit.Point ? GraphicsUnit.Point : GraphicsUnit.Pixel);
        kna().adyh(kna().adyt() * scale);
    }

    private void SetPixelOffsetMode(byte[] A_0, int A_1)
    {
    }

    /// <summary>
    /// Two ints, x then y, form the rendering origin.
    /// </summary>
    private void SetRenderingOrigin(byte[] A_0)
    {
        if (A_0 == null)
        {
            throw new ArgumentNullException("data");
        }
        int i = 0;
        int headerLen = DataSizes.kmp;
        int x = BitConverter.ToInt32(A_0, i);
        i += headerLen;
        int y = BitConverter.ToInt32(A_0, i);
        Point point = new Point(x, y);

        kna().adyh(point);
    }

    private void SetTextContrast(int A_0)
    {
    }

    /// <summary>
    /// The flags value itself is cast to the hint and applied to kna().adyq().
    /// </summary>
    private void SetTextRenderingHint(int A_0)
    {
        TextRenderingHint textRenderingHint = (TextRenderingHint)A_0;
        kna().adyq().TextRenderingHint = textRenderingHint;
    }

    /// <summary>
    /// Replaces the world transform with the six-float matrix from the record.
    /// </summary>
    private void SetWorldTransform(byte[] A_0)
    {
        int i = 0;
        int headerLen = DataSizes.kmr;
        Matrix res = ReadMatrix(A_0, ref i, headerLen);

        kna().adyl(res);
    }

    /// <summary>
    /// dx and dy floats, with the matrix order from flag 0x2000.
    /// </summary>
    private void TranslateWorldTransform(byte[] A_0, int A_1)
    {
        if (A_0 == null)
        {
            throw new ArgumentNullException("data");
        }

        int i = 0;
        int headerLen = DataSizes.kmr;
        float dx = __n4a44dc15364204a80fe80e90(A_0, i, headerLen);
        i += headerLen;
        float dy = __n4a44dc15364204a80fe80e90(A_0, i, headerLen);
        i += headerLen;
        MatrixOrder order = MatrixOrderFromFlags(A_1);

        kna().adyh(dx, dy, order);
    }

    /// <summary>
    /// Builds a Pen: a version int, one skipped int, the optional-field flags, another skipped int
    /// and the width, then each optional field in the order of the checks below, and finally the
    /// pen's brush. Fields appear only when their flag bit is set, so the checks must keep this
    /// order or every later offset shifts.
    /// </summary>
    private Pen ReadPen(byte[] A_0, ref int A_1)
    {
        if (A_0 == null)
        {
            throw new ArgumentNullException("data");
        }

        // penPath is cleared first so DrawCurve only ever sees the end cap of the most recent pen.
        penPath = null;
        int version = BitConverter.ToInt32(A_0, A_1);
        A_1 = A_1 + DataSizes.kmp;
        A_1 = A_1 + DataSizes.kmp;
        int floatSize = DataSizes.kmr;
        PenFlags cPenSetMask = (PenFlags)BitConverter.ToInt32(A_0, A_1);
        A_1 = A_1 + DataSizes.kmp;
        A_1 = A_1 + DataSizes.kmp;
        float width = __n4a44dc15364204a80fe80e90(A_0, A_1, floatSize);
        A_1 = A_1 + floatSize;
        // The color starts empty; the brush assigned at the end supplies how the pen paints.
        Pen pen = new Pen(Color.Empty, width);

        if ((cPenSetMask & PenFlags.Transform) != 0)
        {
            Matrix transform = ReadMatrix(A_0, ref A_1, DataSizes.kmr);
            pen.Transform = transform;
        }
        if ((cPenSetMask & PenFlags.StartCap) != 0)
        {
            LineCap startCap = (LineCap)BitConverter.ToInt32(A_0, A_1);
            A_1 = A_1 + DataSizes.kmp;
            pen.StartCap = startCap;
        }
        if ((cPenSetMask & PenFlags.EndCap) != 0)
        {
            LineCap endCap = (LineCap)BitConverter.ToInt32(A_0, A_1);
            A_1 = A_1 + DataSizes.kmp;
            pen.EndCap = endCap;
        }
        if ((cPenSetMask & PenFlags.LineJoin) != 0)
        {
            LineJoin lineJoin = (LineJoin)BitConverter.ToInt32(A_0, A_1);
            A_1 = A_1 + DataSizes.kmp;
            pen.LineJoin = lineJoin;
        }
        if ((cPenSetMask & PenFlags.MiterLimit) != 0)
        {
            float miterLimit = BitConverter.ToSingle(A_0, A_1);
            A_1 = A_1 + DataSizes.kmr;
            pen.MiterLimit = miterLimit;
        }
        if ((cPenSetMask & PenFlags.DashStyle) != 0)
        {
            DashStyle dashStyle = (DashStyle)BitConverter.ToInt32(A_0, A_1);
            A_1 = A_1 + DataSizes.kmp;
            pen.DashStyle = dashStyle;
        }
        if ((cPenSetMask & PenFlags.DashCap) != 0)
        {
            DashCap dashCap = (DashCap)BitConverter.ToInt32(A_0, A_1);
            A_1 = A_1 + DataSizes.kmp;
            pen.DashCap = dashCap;
        }
        if ((cPenSetMask & PenFlags.DashOffset) != 0)
        {
            float dashOffset = BitConverter.ToSingle(A_0, A_1);
            A_1 = A_1 + DataSizes.kmr;
            pen.DashOffset = dashOffset;
        }
        if ((cPenSetMask & PenFlags.DashPattern) != 0)
        {
            float[] pattern = ReadFloats(A_0, ref A_1, DataSizes.kmr);
            pen.DashPattern = pattern;
        }
        if ((cPenSetMask & PenFlags.Alignment) != 0)
        {
            PenAlignment alignment = (PenAlignment)BitConverter.ToInt32(A_0, A_1);
            A_1 = A_1 + DataSizes.kmp;
            pen.Alignment = alignment;
        }
        if ((cPenSetMask & PenFlags.CompoundArray) != 0)
        {
            float[] ret = ReadFloats(A_0, ref A_1, DataSizes.kmr);
            pen.CompoundArray = ret;
        }
        // A custom start cap is skipped whole: its byte length comes first, then that many bytes.
        if ((cPenSetMask & PenFlags.CustomStartCap) != 0)
        {
            int arrayLength = BitConverter.ToInt32(A_0, A_1);
            A_1 = A_1 + DataSizes.kmp;
            A_1 = A_1 + arrayLength;
        }
        // For a custom end cap, four ints are skipped before the cap value; the scan then moves
        // one int at a time until it meets an int equal to the pen's version, and the outline read
        // from there is kept in penPath. If no such int appears, BitConverter throws once the scan
        // runs off the buffer and PlayRecord absorbs it.
        if ((cPenSetMask & PenFlags.CustomEndCap) != 0)
        {
            BitConverter.ToInt32(A_0, A_1);
            A_1 = A_1 + DataSizes.kmp;
            A_1 = A_1 + DataSizes.kmp;
            A_1 = A_1 + DataSizes.kmp;
            A_1 = A_1 + DataSizes.kmp;
            LineCap custEndCap = (LineCap)BitConverter.ToInt32(A_0, A_1);
            int marker;
            do
            {
                A_1 = A_1 + DataSizes.kmp;
                marker = BitConverter.ToInt32(A_0, A_1);
            }
            while (marker != version);
            GraphicsPath path = ReadCustomLineCapPath(A_0, ref A_1, (int)cPenSetMask);
            // Copying the points and types means penPath does not depend on the path object
            // ReadCustomLineCapPath returned.
            penPath = new GraphicsPath(path.PathPoints, path.PathTypes);
            pen.Width = width;
            pen.EndCap = custEndCap;
        }

        Brush brush2 = ReadBrushObject(A_0, ref A_1);
        pen.Brush = brush2;
        return pen;
    }

    /// <summary>
    /// Skips one int, reads the point count, skips another int, then reads the points at the width
    /// chosen by bit 0x4000 of the pen flags and one type byte per point; A_1 ends just after the
    /// type bytes.
    /// </summary>
    private GraphicsPath ReadCustomLineCapPath(byte[] A_0, ref int A_1, int A_2)
    {
        GraphicsPath path = null;
        A_1 = A_1 + DataSizes.kmp;
        int num2 = BitConverter.ToInt32(A_0, A_1);
        A_1 = A_1 + DataSizes.kmp;
        BitConverter.ToInt32(A_0, A_1);
        A_1 = A_1 + DataSizes.kmp;
        PointF[] points = ReadPoints(A_0, ref A_1, num2, GetCoordinateSize(A_2));
        byte[] types = new byte[num2];
        Array.Copy(A_0, A_1, types, 0, num2);
        path = new GraphicsPath(points, types);
        A_1 += num2;
        return path;
    }

    /// <summary>
    /// Skips the version int and reads the image format; Unknown yields null. A bitmap with
    /// non-zero width, height and stride holds raw pixels copied into a new Bitmap; any other
    /// bitmap, and a metafile, is decoded with Image.FromStream over a window of the record buffer.
    /// </summary>
    private Image ReadImage(byte[] A_0, ref int A_1)
    {
        if (A_0 == null)
        {
            throw new ArgumentNullException("data");
        }

        A_1 += DataSizes.kmp;
        int stride = DataSizes.kmp;
        Image img = null;

        int num4 = BitConverter.ToInt32(A_0, A_1);
        A_1 += stride;
        ObjectImageFormat fmt = (ObjectImageFormat)num4;

        if (fmt == ObjectImageFormat.Unknown)
        {
            return img;
        }

        bool isRawBitmap = false;
        int dataSize = 0;
        if (fmt == ObjectImageFormat.Bitmap)
        {
            int width = BitConverter.ToInt32(A_0, A_1);
            A_1 += stride;

            int height = BitConverter.ToInt32(A_0, A_1);
            A_1 += stride;

            int rowStride = BitConverter.ToInt32(A_0, A_1);
            A_1 += stride;

            int num2 = BitConverter.ToInt32(A_0, A_1);
            PixelFormat format = (PixelFormat)num2;
            A_1 += stride;

            // All three sizes must be non-zero for raw pixels; otherwise the rest of the record is
            // taken as an encoded image.
            isRawBitmap = width != 0 && height != 0 && rowStride != 0;
            A_1 += DataSizes.kmp;

            if (isRawBitmap)
            {
                // CheckCount confirms that height rows of rowStride bytes fit in the buffer before
                // the copy. Example: stride 400 and height 10 need 4000 bytes.
                CheckCount(A_0, A_1, height, rowStride);
                dataSize = rowStride * height;
                byte[] array = new byte[dataSize];
                Array.Copy(A_0, A_1, array, 0, dataSize);
                Bitmap bitmap = new Bitmap(width, height, format);
                BitmapData bitmapdata = bitmap.LockBits(new Rectangle(0, 0, width, height), ImageLockMode.ReadWrite, format);
                IntPtr scan0 = bitmapdata.Scan0;
                // The copy length is the smaller of the record's byte count and the locked
                // bitmap's |Stride| × height; with 400 on both sides and height 10, 4000 bytes are
                // copied.
                int copyLength = (int)Math.Min((long)dataSize, (long)Math.Abs(bitmapdata.Stride) * height);
                Marshal.Copy(array, 0, scan0, copyLength);
                bitmap.UnlockBits(bitmapdata);
                img = bitmap;
                array = null;
            }
            else
            {
                dataSize = A_0.Length - A_1;
            }
        }
        else if (fmt == ObjectImageFormat.Metafile)
        {
            // For a metafile, one int is skipped and the next gives the byte length of the
            // embedded data.
            A_1 += DataSizes.kmp;
            dataSize = BitConverter.ToInt32(A_0, A_1);
            A_1 += DataSizes.kmp;
        }

        if (isRawBitmap)
        {
            return img;
        }

        // The stream wraps the record buffer from A_1 over dataSize bytes; A_1 is not moved past
        // the image data.
        MemoryStream stream = new MemoryStream(A_0, A_1, dataSize);
        img = Image.FromStream(stream);
        return img;
    }

    /// <summary>
    /// Skips the version, reads the point count and the path flags; flag 0x2000 sets Winding fill
    /// and 0x4000 the coordinate width. A count of zero or less gives an empty path. Type bytes
    /// follow the points, padded to a multiple of four: 6 types are followed by 2 padding bytes, 8
    /// by none.
    /// </summary>
    private GraphicsPath ReadPath(byte[] A_0, ref int A_1)
    {
        if (A_0 == null)
        {
            throw new ArgumentNullException("data");
        }
        A_1 += DataSizes.kmp;
        GraphicsPath path = null;
        int num2 = BitConverter.ToInt32(A_0, A_1);
        A_1 += DataSizes.kmp;
        int num = BitConverter.ToInt32(A_0, A_1);
        A_1 += DataSizes.kmp;
        FillMode fillMode = FillModeFromFlags(num);

        if (num2 <= 0)
        {
            path = new GraphicsPath();
        }
        else
        {
            int dataSize = GetCoordinateSize(num);
            PointF[] pathPoint = ReadPoints(A_0, ref A_1, num2, dataSize);

            byte[] types = new byte[num2];
            Array.Copy(A_0, A_1, types, 0, num2);

            path = new GraphicsPath(pathPoint, types);
            A_1 += num2;
            int padding = num2 % 4;
            if (padding > 0)
            {
                A_1 = A_1 + (4 - padding);
            }
        }
        path.FillMode = fillMode;
        return path;
    }

    /// <summary>
    /// Skips the version, reads the node count and halves it to get the number of combine modes,
    /// then reads that many modes and stores them back to front. The first node becomes the
    /// starting region and each later node is merged in with the next mode, stopping early once the
    /// buffer runs out. Example: a count of 5 gives 2 modes; read as m1 then m2, m2 is applied
    /// first.
    /// </summary>
    private Region ReadRegion(byte[] A_0, ref int A_1)
    {
        if (A_0 == null)
        {
            throw new ArgumentNullException("data");
        }
        Region region1 = null;
        A_1 += DataSizes.kmp;
        int num = DataSizes.kmp;
        int num4 = BitConverter.ToInt32(A_0, A_1);
        A_1 += num;
        num4 /= 2;
        CheckCount(A_0, A_1, num4, num);
        CombineMode[] combineModeArray = new CombineMode[num4];
        for (int j = 0; j < num4; j++)
        {
            int combineI = BitConverter.ToInt32(A_0, A_1);
            A_1 += num;
            CombineMode combineM = (CombineMode)combineI;
            combineModeArray[(combineModeArray.Length - 1) - j] = combineM;
        }
        region1 = ReadRegionNode(A_0, ref A_1, num);
        if (A_1 >= A_0.Length)
        {
            return region1;
        }
        for (int i = 0; i < combineModeArray.Length; i++)
        {
            if (A_1 >= A_0.Length)
            {
                break;
            }
            CombineMode mode = combineModeArray[i];
            Region region2 = ReadRegionNode(A_0, ref A_1, num);
            region1 = CombineRegions(region1, region2, mode);
        }
        return region1;
    }

    /// <summary>
    /// Skips the version, reads the size and divides it by kna().adyt(), then the unit, the style,
    /// one skipped int and the name length in characters. The name takes the length shifted left by
    /// one, so 5 characters read 10 bytes.
    /// </summary>
    private Font ReadFont(byte[] A_0, ref int A_1)
    {
        GraphicsUnit pageT;
        FontStyle fl;
        int lenghtFont;
        char[] chFont;
        string str;
        float size;
        int num2;

        if (A_0 == null)
        {
            throw new ArgumentNullException("data");
        }

        A_1 += DataSizes.kmp;
        size = __n4a44dc15364204a80fe80e90(A_0, A_1, DataSizes.kmr);
        A_1 += DataSizes.kmr;
        size /= kna().adyt();
        num2 = BitConverter.ToInt32(A_0, A_1);
        A_1 += DataSizes.kmp;
        pageT = (GraphicsUnit)num2;

        int fontStyle = BitConverter.ToInt32(A_0, A_1);
        A_1 += DataSizes.kmp;

        fl = (FontStyle)fontStyle;
        A_1 += DataSizes.kmp;

        lenghtFont = BitConverter.ToInt32(A_0, A_1);
        A_1 += DataSizes.kmp;
        int num = lenghtFont << 1;

        chFont = Encoding.Unicode.GetChars(A_0, A_1, num);
        A_1 += num;

        str = new string(chFont);

        return new Font(str, size, fl, pageT);
    }

    /// <summary>
    /// Reads in order: version (skipped), format flags, one skipped int, alignment, line alignment,
    /// digit substitution, language (low 16 bits), first tab offset, hotkey prefix, twelve skipped
    /// bytes, trimming, the tab stop count and the range count, then the tab stops and the ranges.
    /// Each count is checked against the bytes left before its array is made.
    /// </summary>
    private StringFormat ReadStringFormat(byte[] A_0, ref int A_1)
    {
        StringFormat stringFmt;
        float firstTabOffset;
        int stride;
        int longValue;

        StringFormatFlags flags;
        StringAlignment trAlign;
        StringAlignment lSAlign;
        StringDigitSubstitute digitSub;
        int language;
        HotkeyPrefix hkPrefx;
        StringTrimming trim;
        int count;
        int num5;

        if (A_0 == null)
        {
            throw new ArgumentNullException("data");
        }

        A_1 += DataSizes.kmp;
        stride = DataSizes.kmp;

        longValue = BitConverter.ToInt32(A_0, A_1);
        A_1 += stride;

        flags = (StringFormatFlags)longValue;
        stringFmt = new StringFormat(flags);
        A_1 += stride;

        longValue = BitConverter.ToInt32(A_0, A_1);
        A_1 += stride;

        trAlign = (StringAlignment)longValue;
        stringFmt.Alignment = trAlign;

        longValue = BitConverter.ToInt32(A_0, A_1);
        A_1 += stride;

        lSAlign = (StringAlignment)longValue;
        stringFmt.LineAlignment = lSAlign;

        longValue = BitConverter.ToInt32(A_0, A_1);
        A_1 += stride;

        digitSub = (StringDigitSubstitute)longValue;
        language = ((BitConverter.ToInt32(A_0, A_1) & 0xFFFF));
        A_1 += stride;
        stringFmt.SetDigitSubstitution(language, digitSub);

        firstTabOffset = BitConverter.ToSingle(A_0, A_1);
        A_1 += DataSizes.kmr;

        longValue = BitConverter.ToInt32(A_0, A_1);
        A_1 += stride;

        hkPrefx = (HotkeyPrefix)longValue;
        stringFmt.HotkeyPrefix = hkPrefx;
        A_1 += 12;

        longValue = BitConverter.ToInt32(A_0, A_1);
        A_1 += stride;

        trim = (StringTrimming)longValue;
        stringFmt.Trimming = trim;
        count = BitConverter.ToInt32(A_0, A_1);
        A_1 += stride;

        num5 = BitConverter.ToInt32(A_0, A_1);
        A_1 += stride;

        if (count > 0)
        {
            CheckCount(A_0, A_1, count, DataSizes.kmr);
            float[] numArray = new float[count];
            int index = 0;
            while (index < count)
            {
                float num9 = BitConverter.ToSingle(A_0, A_1);
                A_1 += DataSizes.kmr;
                numArray[index] = num9;
                index++;
            }
            stringFmt.SetTabStops(firstTabOffset, numArray);
        }

        if (num5 > 0)
        {
            CheckCount(A_0, A_1, num5, DataSizes.kmp * 2);
            CharacterRange[] ranges = new CharacterRange[num5];
            for (int j = 0; j < num5; j++)
            {
                int first = BitConverter.ToInt32(A_0, A_1);
                A_1 += DataSizes.kmp;
                int last = BitConverter.ToInt32(A_0, A_1);
                A_1 += DataSizes.kmp;
                // Ranges are stored as first and last positions and turned into start plus length:
                // first 3, last 7 give a length of 4.
                ranges[j] = new CharacterRange(first, last - first);
            }
            stringFmt.SetMeasurableCharacterRanges(ranges);
        }

        return stringFmt;
    }

    /// <summary>
    /// Skips the version int, reads the brush type and dispatches; unknown types return null, and
    /// the ref offset ends after whatever the chosen reader consumed.
    /// </summary>
    private Brush ReadBrushObject(byte[] A_0, ref int A_1)
    {
        A_1 += DataSizes.kmp;
        Brush brush = null;
        BrushType type = (BrushType)BitConverter.ToInt32(A_0, A_1);
        A_1 += DataSizes.kmp;
        switch (type)
        {
            case BrushType.SolidBrush:
                {
                    Color c = ReadColor(A_0, ref A_1);
                    brush = new SolidBrush(c);
                }
                break;

            case BrushType.HatchBrush:
                brush = ReadHatchBrush(A_0, ref A_1);
                break;

            case BrushType.TextureBrush:
                brush = ReadTextureBrush(A_0, ref A_1);
                break;

            case BrushType.PathGradientBrush:
                brush = ReadPathGradientBrush(A_0, ref A_1);
                break;

            case BrushType.LienarGradientBrush:
                brush = ReadLinearGradientBrush(A_0, ref A_1);
                break;

            default:
                break;
        }
        return brush;
    }

    /// <summary>
    /// Hatch style int, then foreground and background colors in blue, green, red, alpha order.
    /// </summary>
    private Brush ReadHatchBrush(byte[] A_0, ref int A_1)
    {
        if (A_0 == null)
        {
            throw new ArgumentNullException("data");
        }

        int unsignFValue = DataSizes.kmp;
        int num = BitConverter.ToInt32(A_0, A_1);
        A_1 += unsignFValue;
        HatchStyle hstyle = (HatchStyle)num;
        Color foreColor = ReadColor(A_0, ref A_1);
        Color backColor = ReadColor(A_0, ref A_1);

        HatchBrush brush = new HatchBrush(hstyle, foreColor, backColor);
        return brush;
    }

    /// <summary>
    /// Reads flags, wrap mode, rectangle and four colors; all four must be read to reach the
    /// optional parts, but only the first two become start and end colors, at angle 0. A default
    /// Blend is set first, then the optional matrix, blend factors and color blend follow in data
    /// order; the color blend is read only while bytes remain.
    /// </summary>
    private Brush ReadLinearGradientBrush(byte[] A_0, ref int A_1)
    {
        RectangleF rectf;
        GradientBrushFlags flags;
        WrapMode wrapMode;
        Color[] colorArray;
        int offset;
        LinearGradientBrush brush2;

        if (A_0 == null)
        {
            throw new ArgumentNullException("data");
        }

        int colorCount = 4;
        flags = ReadGradientFlags(A_0, ref A_1);
        wrapMode = ReadWrapMode(A_0, ref A_1);
        int headerLen = DataSizes.kmr;
        rectf = ReadRectangleF(A_0, ref A_1, headerLen);

        colorArray = new Color[colorCount];
        offset = 0;
        while (offset < colorCount)
        {
            Color color2 = ReadColor(A_0, ref A_1);
            colorArray[offset] = color2;
            offset++;
        }
        brush2 = new LinearGradientBrush(rectf, colorArray[0], colorArray[1], 0f);
        Blend blend = new Blend();
        brush2.Blend = blend;
        brush2.WrapMode = wrapMode;
        if ((flags & GradientBrushFlags.Matrix) != 0)
        {
            Matrix matrix = ReadMatrix(A_0, ref A_1, headerLen);
            brush2.Transform = matrix;
        }
        if ((flags & GradientBrushFlags.Blend) != 0)
        {
            float[] positions;
            float[] factors;
            A_1 = ReadBlendFactors(A_0, A_1, DataSizes.kmr, out positions, out factors);
            Blend blend3 = new Blend();
            blend3.Factors = factors;
            blend3.Positions = positions;
            brush2.Blend = blend3;
        }
        if ((flags & GradientBrushFlags.ColorBlend) != 0 && A_1 < A_0.Length)
        {
            ColorBlend blend2 = ReadColorBlend(A_0, ref A_1, DataSizes.kmr);
            brush2.InterpolationColors = blend2;
        }
        // Gamma correction follows its flag bit whether or not the optional parts were present.
        brush2.GammaCorrection = (flags & GradientBrushFlags.GammaCorrected) != 0;
        return brush2;
    }

    /// <summary>
    /// Reads flags, wrap mode, center color, center point, the surround colors (checked at four
    /// bytes each), one skipped int and a boundary path whose points shape the brush. The optional
    /// matrix, blend, color blend and focus scales follow in that order, and the focus scales skip
    /// one int before their point.
    /// </summary>
    private Brush ReadPathGradientBrush(byte[] A_0, ref int A_1)
    {
        GradientBrushFlags flags;
        WrapMode wrapMode;
        Color centerColor;
        PointF pointf;
        int num;
        Color[] colorArray;
        int offset;
        PathGradientBrush brush2;

        if (A_0 == null)
        {
            throw new ArgumentNullException("data");
        }
        flags = ReadGradientFlags(A_0, ref A_1);
        wrapMode = ReadWrapMode(A_0, ref A_1);
        centerColor = ReadColor(A_0, ref A_1);
        pointf = ReadPoint(A_0, ref A_1, DataSizes.kmr);
        num = BitConverter.ToInt32(A_0, A_1);
        A_1 += DataSizes.kmp;
        CheckCount(A_0, A_1, num, 4);
        colorArray = new Color[num];
        offset = 0;
        while (offset < num)
        {
            Color color3 = ReadColor(A_0, ref A_1);
            colorArray[offset] = color3;
            offset++;
        }
        BitConverter.ToInt32(A_0, A_1);
        A_1 += DataSizes.kmp;
        GraphicsPath path = ReadPath(A_0, ref A_1);
        brush2 = new PathGradientBrush(path.PathPoints, wrapMode);
        brush2.CenterColor = centerColor;
        brush2.CenterPoint = pointf;
        brush2.SurroundColors = colorArray;
        Blend blend = new Blend();
        brush2.Blend = blend;
        if ((flags & GradientBrushFlags.Matrix) != 0)
        {
            Matrix res = ReadMatrix(A_0, ref A_1, DataSizes.kmr);
            brush2.Transform = res;
        }
        if ((flags & GradientBrushFlags.Blend) != 0)
        {
            float[] numArray;
            float[] numArray2;
            A_1 = ReadBlendFactors(A_0, A_1, DataSizes.kmr, out numArray, out numArray2);
            Blend blend2 = new Blend();
            blend2.Factors = numArray2;
            blend2.Positions = numArray;
            brush2.Blend = blend2;
        }
        if ((flags & GradientBrushFlags.ColorBlend) != 0)
        {
            ColorBlend blend3 = ReadColorBlend(A_0, ref A_1, DataSizes.kmr);
            brush2.InterpolationColors = blend3;
        }
        if ((flags & GradientBrushFlags.FocusScales) != 0)
        {
            A_1 += DataSizes.kmp;
            PointF tf3 = ReadPoint(A_0, ref A_1, DataSizes.kmr);
            brush2.FocusScales = tf3;
        }
        return brush2;
    }

    /// <summary>
    /// Bit 2 of the brush flags marks a transform stored before the image; it is read first to keep
    /// the offset in step and applied once the brush exists.
    /// </summary>
    private Brush ReadTextureBrush(byte[] A_0, ref int A_1)
    {
        Image image;
        int num;
        TextureBrush brush;
        WrapMode wrapMode;
        Matrix transform = null;

        num = BitConverter.ToInt32(A_0, A_1);
        A_1 += DataSizes.kmp;
        bool flag = !((num & 2) == 0);
        wrapMode = ReadWrapMode(A_0, ref A_1);
        if (flag)
        {
            transform = ReadMatrix(A_0, ref A_1, DataSizes.kmr);
        }
        image = ReadImage(A_0, ref A_1);
        brush = new TextureBrush(image, wrapMode);
        if (flag)
        {
            brush.Transform = transform;
        }
        return brush;
    }

    /// <summary>
    /// Flag 0x4000 selects DataSizes.kmr bytes per coordinate, otherwise DataSizes.kmq; every point
    /// and rectangle read with this width advances by it per value.
    /// </summary>
    private int GetCoordinateSize(int A_0)
    {
        int len;
        if ((A_0 & 0x4000) != 0)
        {
            len = DataSizes.kmr;
        }
        else
        {
            len = DataSizes.kmq;
        }
        return len;
    }

    private WrapMode ReadWrapMode(byte[] A_0, ref int A_1)
    {
        int num = BitConverter.ToInt32(A_0, A_1);
        A_1 += DataSizes.kmp;
        WrapMode mode = (WrapMode)num;
        return mode;
    }

    private GradientBrushFlags ReadGradientFlags(byte[] A_0, ref int A_1)
    {
        int num = BitConverter.ToInt32(A_0, A_1);
        A_1 += DataSizes.kmp;
        GradientBrushFlags flags = (GradientBrushFlags)num;
        return flags;
    }

    /// <summary>
    /// Takes the offset by value and returns the new one. Reads a count, that many positions, then
    /// that many factors, after checking two DataSizes.kmr values per entry fit; Array.Sort
    /// reorders the factors along with the positions. Example: positions (1, 0) with factors (0.2,
    /// 0.9) become (0, 1) and (0.9, 0.2).
    /// </summary>
    private int ReadBlendFactors(byte[] A_0, int A_1, int A_2, out float[] A_3, out float[] A_4)
    {
        int num;
        int num3;
        int num5 = A_1;
        int num2 = BitConverter.ToInt32(A_0, num5);
        num5 += DataSizes.kmp;
        CheckCount(A_0, num5, num2, DataSizes.kmr * 2);
        A_3 = new float[num2];
        A_4 = new float[num2];
        num = 0;
        while (num < num2)
        {
            A_3[num] = __n4a44dc15364204a80fe80e90(A_0, num5, DataSizes.kmr);
            num5 += DataSizes.kmr;
            num++;
        }
        num3 = 0;
        while (num3 < num2)
        {
            A_4[num3] = __n4a44dc15364204a80fe80e90(A_0, num5, DataSizes.kmr);
            num5 += DataSizes.kmr;
            num3++;
        }
        Array.Sort<float, float>(A_3, A_4);
        return num5;
    }

    /// <summary>
    /// Each entry is a position of A_2 bytes plus a four-byte color, checked as A_2 + 4; all
    /// positions come first, then all colors, and both are sorted together by position.
    /// </summary>
    private ColorBlend ReadColorBlend(byte[] A_0, ref int A_1, int A_2)
    {
        int num2 = BitConverter.ToInt32(A_0, A_1);
        A_1 += DataSizes.kmp;
        CheckCount(A_0, A_1, num2, A_2 + 4);
        float[] positions = new float[num2];
        for (int j = 0; j < num2; j++)
        {
            float num = __n4a44dc15364204a80fe80e90(A_0, A_1, A_2);
            A_1 += A_2;
            positions[j] = num;
        }
        Color[] colors = new Color[num2];
        for (int i = 0; i < num2; i++)
        {
            Color color2 = ReadColor(A_0, ref A_1);
            colors[i] = color2;
        }
        ColorBlend blend = new ColorBlend(num2);
        Array.Sort<float, Color>(positions, colors);
        blend.Positions = positions;
        blend.Colors = colors;
        return blend;
    }

    /// <summary>
    /// Rejects negative counts, offsets outside the buffer and non-positive item sizes, and
    /// compares count with the bytes left divided by the item size, so count × itemSize is never
    /// computed and cannot overflow. Example: 100 bytes, offset 20 and item size 8 allow at most 10
    /// items.
    /// </summary>
    private static void CheckCount(byte[] data, int offset, int count, int itemSize)
    {
        if (count < 0 || itemSize <= 0 || offset < 0 || offset > data.Length
            || count > (data.Length - offset) / itemSize)
        {
            throw new ArgumentOutOfRangeException("count");
        }
    }

    /// <summary>
    /// Each point is two coordinates of A_3 bytes, checked against the buffer before the array is
    /// made.
    /// </summary>
    private PointF[] ReadPoints(byte[] A_0, ref int A_1, int A_2, int A_3)
    {
        CheckCount(A_0, A_1, A_2, A_3 * 2);
        PointF[] tfArray = new PointF[A_2];
        for (int i = 0; i < A_2; i++)
        {
            tfArray[i] = ReadPoint(A_0, ref A_1, A_3);
        }
        return tfArray;
    }

    private PointF ReadPoint(byte[] A_0, ref int A_1, int A_2)
    {
        float x = __n4a44dc15364204a80fe80e90(A_0, A_1, A_2);
        A_1 += A_2;
        float y = __n4a44dc15364204a80fe80e90(A_0, A_1, A_2);
        A_1 += A_2;
        PointF tf = new PointF(x, y);
        return tf;
    }

    private RectangleF ReadRectangleF(byte[] A_0, ref int A_1, int A_2)
    {
        float x;
        float y;
        float width;
        float height;
        if (A_0 == null)
        {
            throw new ArgumentNullException("data");
        }
        x = __n4a44dc15364204a80fe80e90(A_0, A_1, A_2);
        A_1 += A_2;
        y = __n4a44dc15364204a80fe80e90(A_0, A_1, A_2);
        A_1 += A_2;
        width = __n4a44dc15364204a80fe80e90(A_0, A_1, A_2);
        A_1 += A_2;
        height = __n4a44dc15364204a80fe80e90(A_0, A_1, A_2);
        A_1 += A_2;
        return new RectangleF(x, y, width, height);
    }

    /// <summary>
    /// Reads an int at A_1 without moving it, although the offset is passed by ref.
    /// </summary>
    private int PeekInt32(byte[] A_0, ref int A_1)
    {
        int num = BitConverter.ToInt32(A_0, A_1);
        return num;
    }

    /// <summary>
    /// Four bytes in blue, green, red, alpha order: bytes 10, 20, 30, 255 give an opaque color with
    /// red 30, green 20 and blue 10.
    /// </summary>
    private Color ReadColor(byte[] A_0, ref int A_1)
    {
        if (A_0 == null)
        {
            throw new ArgumentNullException("data");
        }
        byte blue = A_0[A_1];
        A_1++;
        byte green = A_0[A_1];
        A_1++;
        byte red = A_0[A_1];
        A_1++;
        byte alpha = A_0[A_1];
        A_1++;
        Color color = Color.FromArgb(alpha, red, green, blue);
        return color;
    }

    /// <summary>
    /// Six floats in the order of the Matrix constructor: m11, m12, m21, m22, dx, dy.
    /// </summary>
    private Matrix ReadMatrix(byte[] A_0, ref int A_1, int A_2)
    {
        if (A_0 == null)
        {
            throw new ArgumentNullException("data");
        }
        float[] num = new float[6];
        for (int i = 0; i < num.Length; i++)
        {
            float num2 = __n4a44dc15364204a80fe80e90(A_0, A_1, A_2);
            A_1 += A_2;
            num[i] = num2;
        }
        Matrix matrix = new Matrix(num[0], num[1], num[2], num[3], num[4], num[5]);
        return matrix;
    }

    /// <summary>
    /// The second byte of the flags, so 0x0300 gives combine mode value 3.
    /// </summary>
    private CombineMode CombineModeFromFlags(int A_0)
    {
        int num = (A_0 >> 8) & 0xff;
        CombineMode mode = (CombineMode)num;
        return mode;
    }

    /// <summary>
    /// Flag 0x2000 selects Append; the same bit selects Winding in FillModeFromFlags.
    /// </summary>
    private MatrixOrder MatrixOrderFromFlags(int A_0)
    {
        if ((A_0 & 0x2000) != 0)
        {
            return MatrixOrder.Append;
        }
        return MatrixOrder.Prepend;
    }

    private float[] ReadFloats(byte[] A_0, ref int A_1, int A_2)
    {
        if (A_0 == null)
        {
            throw new ArgumentNullException("data");
        }
        int num = BitConverter.ToInt32(A_0, A_1);
        A_1 += DataSizes.kmp;
        CheckCount(A_0, A_1, num, A_2);
        float[] numArray2 = new float[num];
        int num2 = 0;
        while (num2 < num)
        {
            float num3 = __n4a44dc15364204a80fe80e90(A_0, A_1, A_2);
            A_1 += A_2;
            numArray2[num2] = num3;
            num2++;
        }
        return numArray2;
    }

    /// <summary>
    /// Skips the path's length int and reads the path from the current offset.
    /// </summary>
    private GraphicsPath ReadRegionPath(byte[] A_0, ref int A_1, int A_2)
    {
        if (A_0 == null)
        {
            throw new ArgumentNullException("data");
        }
        BitConverter.ToInt32(A_0, A_1);
        A_1 += DataSizes.kmp;
        return ReadPath(A_0, ref A_1);
    }

    /// <summary>
    /// The first int picks the node kind; an unknown kind returns null, which makes CombineRegions
    /// throw if it comes up as a later node.
    /// </summary>
    private Region ReadRegionNode(byte[] A_0, ref int A_1, int A_2)
    {
        if (A_0 == null)
        {
            throw new ArgumentNullException("data");
        }
        Region region = null;
        ObjectRegionInitState num = (ObjectRegionInitState)BitConverter.ToInt32(A_0, A_1);
        A_1 += DataSizes.kmp;
        switch (num)
        {
            case ObjectRegionInitState.Empty:
                region = new Region(RectangleF.Empty);
                region.MakeEmpty();
                break;

            case ObjectRegionInitState.Infinity:
                region = new Region();
                region.MakeInfinite();
                break;

            case ObjectRegionInitState.Rectangle:
                {
                    RectangleF rectf = ReadRectangleF(A_0, ref A_1, A_2);
                    region = new Region(rectf);
                    break;
                }
            case ObjectRegionInitState.GraphpicsPath:
                {
                    GraphicsPath path = ReadRegionPath(A_0, ref A_1, A_2);
                    if (path != null)
                    {
                        region = new Region(path);
                    }
                    break;
                }
            default:
                break;
        }
        return region;
    }

    /// <summary>
    /// Replace returns a clone of the second region; the other modes change the first region in
    /// place and return it, and unknown modes return it unchanged.
    /// </summary>
    private Region CombineRegions(Region A_0, Region A_1, CombineMode A_2)
    {
        if (A_0 == null)
        {
            throw new ArgumentNullException("Path");
        }
        if (A_1 == null)
        {
            throw new ArgumentNullException("Path");
        }
        switch (A_2)
        {
            case CombineMode.Replace:
                A_0 = A_1.Clone();
                return A_0;
            case CombineMode.Intersect:
                A_0.Intersect(A_1);
                return A_0;
            case CombineMode.Union:
                A_0.Union(A_1);
                return A_0;
            case CombineMode.Xor:
                A_0.Xor(A_1);
                return A_0;
            case CombineMode.Exclude:
                A_0.Exclude(A_1);
                return A_0;
            case CombineMode.Complement:
                A_0.Complement(A_1);
                return A_0;
            default:
                return A_0;
        }
    }

    /// <summary>
    /// The low byte of the flags: 0x0305 gives id 5, so ids range from 0 to 255.
    /// </summary>
    private int ObjectId(int A_0)
    {
        int num = A_0 & 0xff;
        return num;
    }

    /// <summary>
    /// Flag 0x8000 marks a brush stored as an inline color rather than a table id.
    /// </summary>
    private bool IsSolidColor(int A_0)
    {
        bool flag = (A_0 & 0x8000) > 0;
        return flag;
    }

    private FillMode FillModeFromFlags(int A_0)
    {
        if ((A_0 & 0x2000) != 0)
        {
            return FillMode.Winding;
        }
        return FillMode.Alternate;
    }

    /// <summary>
    /// With flag 0x8000 a new SolidBrush is made from four inline color bytes; otherwise an int id
    /// is read and the brush comes from Objects.tzy.
    /// </summary>
    private Brush ReadBrush(byte[] A_0, ref int A_1, int A_2)
    {
        if (IsSolidColor(A_2))
        {
            Color c = ReadColor(A_0, ref A_1);
            return new SolidBrush(c);
        }
        int num = BitConverter.ToInt32(A_0, A_1);
        A_1 += DataSizes.kmp;
        Brush brush = Objects.tzy(num);
        return brush;
    }

    /// <summary>
    /// Same as the three-argument overload but reports through A_3 whether the brush was created
    /// here, so the caller disposes only those.
    /// </summary>
    private Brush ReadBrush(byte[] A_0, ref int A_1, int A_2, out bool A_3)
    {
        if (IsSolidColor(A_2))
        {
            Color c = ReadColor(A_0, ref A_1);
            Brush nbrush = new SolidBrush(c);
            A_3 = true;
            return nbrush;
        }
        else
        {
            int num = BitConverter.ToInt32(A_0, A_1);
            A_1 += DataSizes.kmp;
            Brush obrush = Objects.tzy(num);
            A_3 = false;
            return obrush;
        }
    }

    /// <summary>
    /// Four ints in order: x, y, width, height.
    /// </summary>
    private Rectangle ReadRectangle(byte[] A_0, ref int A_1)
    {
        int stride = DataSizes.kmp;
        int X = BitConverter.ToInt32(A_0, A_1);
        A_1 += stride;
        int Y = BitConverter.ToInt32(A_0, A_1);
        A_1 += stride;
        int Width = BitConverter.ToInt32(A_0, A_1);
        A_1 += stride;
        int Height = BitConverter.ToInt32(A_0, A_1);
        A_1 += stride;
        Rectangle rect = new Rectangle(X, Y, Width, Height);
        return rect;
    }

    /// <summary>
    /// A GetDC record in a metafile whose type is not EmfPlusDual sets aaov and returns. While aaov
    /// is set, records in the EmfMin to EmfMax range go to the five-argument
    /// __n6b51d431df5d7f141cbececc, and the first record outside that range clears the flag; with
    /// aaov clear nothing happens.
    /// </summary>
    private void PlayGdiRecord(EmfPlusRecordType A_0, int A_1, int A_2, IntPtr A_3, PlayRecordCallback A_4)
    {
        if (A_0 == EmfPlusRecordType.GetDC && __n6b51d431df5d7f141cbececc() != MetafileType.EmfPlusDual)
        {
            aaov = true;
            return;
        }
        if (!aaov)
        {
            return;
        }
        bool isGdiRecord = A_0 >= EmfPlusRecordType.EmfMin && A_0 <= EmfPlusRecordType.EmfMax;
        if (isGdiRecord)
        {
            __n6b51d431df5d7f141cbececc(A_0, A_1, A_2, A_3, A_4);
        }
        else
        {
            aaov = false;
        }
    }

    /// <summary>
    /// Rejects only NaN values; zero, negative and infinite ones pass.
    /// </summary>
    private bool IsValidRectangle(RectangleF A_0)
    {
        return !float.IsNaN(A_0.X) && !float.IsNaN(A_0.Y) && !float.IsNaN(A_0.Width) && !float.IsNaN(A_0.Height);
    }

    /// <summary>
    /// Returns null for anything that is not a Bitmap and for PNG images, and also when no JPEG
    /// encoder is installed or saving fails, disposing the stream in those cases. Otherwise the
    /// image is written into a new stream as JPEG at quality 100.
    /// </summary>
    private MemoryStream EncodeImage(Image A_0)
    {
        if (A_0 == null || !(A_0 is Bitmap))
        {
            return null;
        }
        if (A_0.RawFormat.Equals(ImageFormat.Png))
        {
            return null;
        }

        MemoryStream stream = new MemoryStream();
        EncoderParameter encoderParam = new EncoderParameter(System.Drawing.Imaging.Encoder.Quality, (byte)100);
        EncoderParameters encoderParams = new EncoderParameters(1);
        encoderParams.Param[0] = encoderParam;

        ImageCodecInfo codec = null;
        foreach (ImageCodecInfo info in ImageCodecInfo.GetImageEncoders())
        {
            if (info.MimeType == "image/jpeg")
            {
                codec = info;
                break;
            }
        }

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
                A_0.Save(stream, codec, encoderParams);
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
            codec = null;
        }
        return stream;
    }

    /// <summary>
    /// Stops at the first character in the Devanagari range; an empty string returns false.
    /// </summary>
    private bool ContainsDevanagari(String t)
    {
        for (int i = 0; i < t.Length; i++)
        {
            char ch = t[i];
            if (ch >= 0x0900 && ch <= 0x097F)
            {
                return true;
            }
        }
        return false;
    }
}

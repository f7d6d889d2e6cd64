/*
 * Plays back EMF and EMF+ metafile records by decoding each record's raw bytes into System.Drawing
 * objects and forwarding drawing and state calls to the MetafileSource returned by ooo().
 * CreateEnumerateProc hands EmfProc to the base class as the enumeration callback. For each
 * record, EmfProc copies the native payload into a managed array, lets PlayGdiRecord pass plain
 * EMF records through after a GetDC record, and then dispatches on the record type. Object records
 * are decoded by the Read* helpers and handed to the ObjectTable; later drawing records find pens,
 * brushes, paths, regions, images, fonts and formats again by the id in the low byte of their
 * flags. The renderer keeps shared state in objectTable, currentPath (written by ReadPen, read by
 * DrawCurve), isValid (used by FillRectangles) and xha (used by PlayGdiRecord), and
 * ReleaseResources frees the table and path once playback is done.
 */
using System;
using System.Runtime.InteropServices;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Drawing.Imaging;
using System.Drawing.Text;
using System.IO;
using System.Text;
using LanvoDex.Graphics;
using LanvoDex.Graphics.Images.Metafiles;


internal partial class MetafileRenderer : MetafileCanvas
{
    #region Properties
    public override System.Drawing.Imaging.MetafileType Type
    {
        get
        {
            return metafileType;
        }
    }

    /// <summary>
    /// Created lazily on first use, so records that need the table never see null; after
    /// ReleaseResources sets the field to null, the next access builds a fresh, empty table.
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
    #endregion

    #region Construct
    /// <summary>
    /// Both conversion helpers are built from the page size, one for the width and one for the
    /// height, so the size passed in fixes the scale for the whole playback.
    /// </summary>
    public MetafileRenderer(MetafileType mtType, SizeF size) : base(size)
    {
        // isValid starts true so that FillRectangles runs its brush check until the first
        // FillRects record fails it.
        isValid = true;
        metafileType = mtType;
        widthConvertor = new PdfUnitConvertor(size.Width);
        heightConvertor = new PdfUnitConvertor(size.Height);
    }

    /// <summary>
    /// Unlike the first constructor, this one takes its metafile from the source and does not set
    /// metafileType itself.
    /// </summary>
    public MetafileRenderer(MetafileSource source, SizeF size)
        : base(source)
    {
        isValid = true;
        widthConvertor = new PdfUnitConvertor(size.Width);
        heightConvertor = new PdfUnitConvertor(size.Height);
    }

    #endregion

    #region Method
    /// <summary>
    /// The base resources are released first, then the object table and the custom cap path. Each
    /// field is set to null after Dispose, so a second call finds both null and only repeats the
    /// base call.
    /// </summary>
    public override void ReleaseResources()
    {
        base.ReleaseResources();
        if (objectTable != null)
        {
            objectTable.Dispose();
            objectTable = null;
        }
        if (currentPath != null)
        {
            currentPath.Dispose();
            currentPath = null;
        }
    }

    /// <summary>
    /// The delegate wraps EmfProc, so every record the base class enumerates goes through the
    /// dispatch below.
    /// </summary>
    protected override Graphics.EnumerateMetafileProc CreateEnumerateProc()
    {
        return new Graphics.EnumerateMetafileProc(EmfProc);
    }

    /// <summary>
    /// Enumeration callback for one record. flags carries per-record bits (object id in the low
    /// byte, object type or combine mode in the next byte, and the 0x2000, 0x4000 and 0x8000 bits
    /// read by the small helpers near the end). The return value is true on every path, including
    /// after an exception, so playback always continues with the next record.
    /// </summary>
    private bool EmfProc(EmfPlusRecordType recordType, int flags, int dataSize, IntPtr pStr, PlayRecordCallback callbackData)
    {
        // The payload is copied into a managed array before any handler runs, because all the
        // Read* helpers index into byte[] with BitConverter. When pStr is zero the array stays all
        // zeros at the stated size.
        byte[] data = new byte[dataSize];
        if (pStr != IntPtr.Zero)
        {
            Marshal.Copy(pStr, data, 0, dataSize);
        }
        // Runs before the switch so that, while passthrough is active, EMF records are replayed
        // even if their type also has a case below.
        PlayGdiRecord(recordType, flags, dataSize, pStr, callbackData);
        try
        {
            switch (recordType)
            {
                case EmfPlusRecordType.EmfHeader:
                    ProcessEmfHeader(data);
                    break;
                case EmfPlusRecordType.EmfEof:
                    EndDrawing();
                    break;
                case EmfPlusRecordType.Header:
                    ProcessHeader(data, flags);
                    break;
                case EmfPlusRecordType.EndOfFile:
                    EndDrawing();
                    break;
                case EmfPlusRecordType.Object:
                    ReadObject(data, flags);
                    break;
                case EmfPlusRecordType.Clear:
                    Clear(data);
                    break;
                case EmfPlusRecordType.FillRects:
                    FillRectangles(data, flags);
                    break;
                case EmfPlusRecordType.DrawRects:
                    DrawRectangles(data, flags);
                    break;
                case EmfPlusRecordType.FillPolygon:
                    FillPolygon(data, flags);
                    break;
                case EmfPlusRecordType.DrawLines:
                    DrawLines(data, flags);
                    break;
                case EmfPlusRecordType.FillEllipse:
                    FillEllipse(data, flags);
                    break;
                case EmfPlusRecordType.DrawEllipse:
                    DrawEllipse(data, flags);
                    break;
                case EmfPlusRecordType.FillPie:
                    FillPie(data, flags);
                    break;
                case EmfPlusRecordType.DrawPie:
                    DrawPie(data, flags);
                    break;
                case EmfPlusRecordType.DrawArc:
                    DrawArc(data, flags);
                    break;
                case EmfPlusRecordType.FillRegion:
                    FillRegion(data, flags);
                    break;
                case EmfPlusRecordType.FillPath:
                    FillPath(data, flags);
                    break;
                case EmfPlusRecordType.DrawPath:
                    DrawPath(data, flags);
                    break;
                case EmfPlusRecordType.FillClosedCurve:
                    FillClosedCurve(data, flags);
                    break;
                case EmfPlusRecordType.DrawClosedCurve:
                    DrawClosedCurve(data, flags);
                    break;
                case EmfPlusRecordType.DrawCurve:
                    DrawCurve(data, flags);
                    break;
                case EmfPlusRecordType.DrawBeziers:
                    DrawBeziers(data, flags);
                    break;
                case EmfPlusRecordType.DrawImage:
                    DrawImage(data, flags);
                    break;
                case EmfPlusRecordType.DrawImagePoints:
                    DrawImagePoints(data, flags);
                    break;
                case EmfPlusRecordType.DrawString:
                    DrawString(data, flags);
                    break;
                case EmfPlusRecordType.SetRenderingOrigin:
                    SetRenderingOrigin(data);
                    break;
                case EmfPlusRecordType.SetAntiAliasMode:
                    SetAntiAliasMode(data, flags);
                    break;
                case EmfPlusRecordType.SetTextRenderingHint:
                    SetTextRenderingHint(flags);
                    break;
                case EmfPlusRecordType.SetTextContrast:
                    SetTextContrast(flags);
                    break;
                case EmfPlusRecordType.SetInterpolationMode:
                    SetInterpolationMode(data, flags);
                    break;
                case EmfPlusRecordType.SetPixelOffsetMode:
                    SetPixelOffsetMode(data, flags);
                    break;
                case EmfPlusRecordType.SetCompositingMode:
                    SetCompositingMode(data, flags);
                    break;
                case EmfPlusRecordType.SetCompositingQuality:
                    SetCompositingQuality(data, flags);
                    break;
                case EmfPlusRecordType.Save:
                    Save(data);
                    break;
                case EmfPlusRecordType.Restore:
                    Restore(data);
                    break;
                case EmfPlusRecordType.BeginContainer:
                    BeginContainer(data, flags);
                    break;
                case EmfPlusRecordType.BeginContainerNoParams:
                    BeginContainerNoParams(data);
                    break;
                case EmfPlusRecordType.EndContainer:
                    EndContainer(data);
                    break;
                case EmfPlusRecordType.SetWorldTransform:
                    SetWorldTransform(data);
                    break;
                case EmfPlusRecordType.ResetWorldTransform:
                    ResetWorldTransform(data);
                    break;
                case EmfPlusRecordType.MultiplyWorldTransform:
                    MultiplyWorldTransform(data, flags);
                    break;
                case EmfPlusRecordType.TranslateWorldTransform:
                    TranslateWorldTransform(data, flags);
                    break;
                case EmfPlusRecordType.ScaleWorldTransform:
                    ScaleWorldTransform(data, flags);
                    break;
                case EmfPlusRecordType.RotateWorldTransform:
                    RotateWorldTransform(data, flags);
                    break;
                // The record is applied only while ooo().vlv() returns false, and ooo().vlj(true)
                // is called just before SetPageTransform runs.
                case EmfPlusRecordType.SetPageTransform:
                    if (!ooo().vlv())
                    {
                        ooo().vlj(true);
                        SetPageTransform(data, flags);
                    }
                    break;
                case EmfPlusRecordType.ResetClip:
                    ResetClip(data);
                    break;
                case EmfPlusRecordType.SetClipRect:
                    SetClipRect(data, flags);
                    break;
                case EmfPlusRecordType.SetClipPath:
                    SetClipPath(data, flags);
                    break;
                case EmfPlusRecordType.SetClipRegion:
                    SetClipRegion(data, flags);
                    break;
                case EmfPlusRecordType.OffsetClip:
                    OffsetClip(data);
                    break;
                case EmfPlusRecordType.DrawDriverString:
                    DrawDriverString(data, flags);
                    break;
                // These record types and every type without a case go to the fallback player. A
                // false result throws, and the catch below turns that into a normal true return.
                case EmfPlusRecordType.Comment:
                case EmfPlusRecordType.GetDC:
                case EmfPlusRecordType.MultiFormatStart:
                case EmfPlusRecordType.MultiFormatSection:
                case EmfPlusRecordType.MultiFormatEnd:
                default:
                    if (!__n6b51d431df5d7f141cbececc(recordType, flags, dataSize, pStr, callbackData))
                    {
                        throw new Exception();
                    }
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
    /// The header payload is not read; the unit and scale come from oov() and oot() and are pushed
    /// to the source only when they differ from GraphicsUnit.Display and 1.
    /// </summary>
    private void ProcessHeader(byte[] data, int flags)
    {
        if (oov() != GraphicsUnit.Display)
        {
            ooo().vlj(oov());
        }
        if (oot() != 1f)
        {
            ooo().vlf(oot());
        }
    }

    /// <summary>
    /// Reads the integer bounds rectangle of the EMF header, works out a scale from those bounds to
    /// the page size and an offset that moves the bounds' origin near zero, and then starts
    /// drawing. Example: bounds (5,5,100,50) become (0,0,101,51) with location (5,5). If the page
    /// size is 202 by 102, scaleX is 202/101 = 2 and scaleY is 102/51 = 2, and the offset is (-5+2,
    /// -5+2) = (-3,-3). Because both coordinates are non-negative, ooo().vlf receives that offset
    /// and scale.
    /// </summary>
    private void ProcessEmfHeader(byte[] data)
    {
        if (data == null)
        {
            throw new ArgumentNullException();
        }
        int index = 0;
        Rectangle bounds = ReadIntRectangle(data, ref index);
        // The location is copied before the rectangle is moved to the origin, because the scale
        // and offset below still need the original position.
        PointF location = bounds.Location;
        if (location != PointF.Empty)
        {
            // A bounds rectangle that is not at the origin is widened and heightened by one unit
            // before it is moved to (0,0).
            bounds.Width += 1;
            bounds.Height += 1;
            bounds.Location = Point.Empty;
        }

        // When ooo().vlw() is true the page size is the bounds size itself, which makes both
        // scales 1 unless a negative location changes them below.
        SizeF pageSize = ooo().vlw() ? (SizeF)bounds.Size : ooo().vln().Size;
        float scaleX = (pageSize.Width == bounds.Width) ? 1f : pageSize.Width / bounds.Width;
        float scaleY = (pageSize.Height + location.Y == bounds.Height) ? 1f : pageSize.Height / bounds.Height;
        PointF offset = PointF.Empty;
        // Negative coordinates replace the scale with one based on the page size shortened by the
        // negative amount. The offset always adds 2 to the negated location.
        if (location != PointF.Empty)
        {
            if (location.X < 0f)
            {
                scaleX = (pageSize.Width + location.X == bounds.Width) ? 1f : (pageSize.Width + location.X) / bounds.Width;
            }
            if (location.Y < 0f)
            {
                scaleY = (pageSize.Width + location.Y == bounds.Height) ? 1f : (pageSize.Height + location.Y) / bounds.Height;
            }
            offset = new PointF(-location.X + 2f, -location.Y + 2f);
        }
        // The computed offset and scale reach the source only when neither coordinate is negative;
        // otherwise they are computed and then dropped.
        if (location.X >= 0f && location.Y >= 0f)
        {
            ooo().vlf(offset, new SizeF(scaleX, scaleY));
        }
        // BeginDrawing runs only after the header values have been applied, so drawing starts with
        // the page mapping already in place.
        BeginDrawing();
    }

    private void BeginDrawing()
    {
        ooo().vmj();
    }

    private void EndDrawing()
    {
        ooo().vmk();
    }

    /// <summary>
    /// Record layout: destination rectangle, source rectangle, then the stack index, with the unit
    /// taken from flags. The created container is handed to the object table under that stack index
    /// so EndContainer can find it. When ooo().vlw() is true the record is ignored, and
    /// EndContainer checks the same condition.
    /// </summary>
    private void BeginContainer(byte[] data, int flags)
    {
        if (ooo().vlw())
        {
            return;
        }
        if (data == null)
        {
            throw new ArgumentNullException();
        }
        int index = 0;
        int size = DataSizes.oof;
        RectangleF destRect = ReadRectangle(data, ref index, size);
        RectangleF srcRect = ReadRectangle(data, ref index, size);
        GraphicsUnit unit = (GraphicsUnit)flags;
        GraphicsContainer container = ooo().vlf(destRect, srcRect, unit);
        // ReadInt32 reads at the current index without moving it, which is enough here because the
        // stack index is the last field.
        int stackIndex = ReadInt32(data, ref index);
        Objects.__nd4735e3a265e16eee03f5971(stackIndex, (object)container);
    }

    /// <summary>
    /// Unlike BeginContainer, this record has no vlw() guard and no rectangles: the payload is only
    /// the stack index.
    /// </summary>
    private void BeginContainerNoParams(byte[] data)
    {
        if (data == null)
        {
            throw new ArgumentNullException();
        }
        GraphicsContainer container = ooo().vme();
        int index = 0;
        int stackIndex = ReadInt32(data, ref index);
        Objects.__nd4735e3a265e16eee03f5971(stackIndex, (object)container);
    }

    /// <summary>
    /// The payload is a single ARGB color laid out as described in ReadColor.
    /// </summary>
    private void Clear(byte[] data)
    {
        if (data == null)
        {
            throw new ArgumentNullException();
        }
        int index = 0;
        Color color = ReadColor(data, ref index);
        ooo().vlf(color);
    }

    /// <summary>
    /// The pen comes from the table by the object id in flags, and a missing or non-pen object
    /// drops the record. The two angles are always read at DataSizes.oof width, while the rectangle
    /// width follows the 0x4000 bit via GetValueSize.
    /// </summary>
    private void DrawArc(byte[] data, int flags)
    {
        if (data == null)
        {
            throw new ArgumentNullException();
        }
        Pen pen = Objects.toy(ReadObjectId(flags)) as Pen;
        if (pen == null)
        {
            return;
        }
        int size = DataSizes.oof;
        int index = 0;
        float startAngle = __n4a44dc15364204a80fe80e90(data, index, size);
        index += size;
        float sweepAngle = __n4a44dc15364204a80fe80e90(data, index, size);
        index += size;
        size = GetValueSize(flags);
        RectangleF rect = ReadRectangle(data, ref index, size);
        ooo().vlj(pen, rect, startAngle, sweepAngle);
    }

    /// <summary>
    /// Layout: a point count, then that many points whose width follows GetValueSize, passed
    /// unchanged as the Bezier point list.
    /// </summary>
    private void DrawBeziers(byte[] data, int flags)
    {
        if (data == null)
        {
            throw new ArgumentNullException();
        }
        Pen pen = Objects.toy(ReadObjectId(flags)) as Pen;
        if (pen == null)
        {
            return;
        }
        int index = 0;
        int size = DataSizes.ood;
        int count = BitConverter.ToInt32(data, index);
        index += size;
        size = GetValueSize(flags);
        PointF[] pts = ReadPoints(data, ref index, count, size);
        ooo().vll(pen, pts);
    }

    /// <summary>
    /// The tension and the point count are read at DataSizes.ood width. The fill mode passed on is
    /// always winding, and the flags are used only for the pen id and the point width.
    /// </summary>
    private void DrawClosedCurve(byte[] data, int flags)
    {
        Pen pen = Objects.toy(ReadObjectId(flags)) as Pen;
        int index = 0;
        float tension = __n4a44dc15364204a80fe80e90(data, index, DataSizes.ood);
        index += DataSizes.ood;
        int count = BitConverter.ToInt32(data, index);
        index += DataSizes.ood;
        PointF[] pts = ReadPoints(data, ref index, count, GetValueSize(flags));
        PdfFillMode fillMode = PdfFillMode.Winding;
        ooo().vlf(pen, pts, tension, fillMode);
    }

    /// <summary>
    /// After the tension and offset, one more int-sized field is skipped before the point count.
    /// The offset is truncated to int for the call.
    /// </summary>
    private void DrawCurve(byte[] data, int flags)
    {
        if (data == null)
        {
            throw new ArgumentNullException();
        }
        Pen pen = Objects.toy(ReadObjectId(flags)) as Pen;
        int index = 0;
        float tension = __n4a44dc15364204a80fe80e90(data, index, DataSizes.ood);
        index += DataSizes.ood;
        float offset = __n4a44dc15364204a80fe80e90(data, index, DataSizes.ood);
        index += DataSizes.ood;
        index += DataSizes.ood;
        int count = BitConverter.ToInt32(data, index);
        index += DataSizes.ood;
        PointF[] pts = ReadPoints(data, ref index, count, GetValueSize(flags));
        PointF[] pathPoints = null;
        // Points of the custom end-cap path built by the last ReadPen that had one are passed
        // along; null is passed when no such pen was read.
        if (currentPath != null)
        {
            pathPoints = currentPath.PathPoints;
        }
        ooo().vlf(pen, pts, pathPoints, (int)offset, 1, tension);
    }

    private void DrawEllipse(byte[] data, int flags)
    {
        if (data == null)
        {
            throw new ArgumentNullException();
        }
        Pen pen = Objects.toy(ReadObjectId(flags)) as Pen;
        if (pen == null)
        {
            return;
        }
        int index = 0;
        int size = GetValueSize(flags);
        RectangleF rect = ReadRectangle(data, ref index, size);
        ooo().vlf(pen, rect);
    }

    /// <summary>
    /// The first int (attribute id) is skipped, then the source unit, the source rectangle at
    /// DataSizes.oof width and the destination rectangle at the flag-selected width are read.
    /// </summary>
    private void DrawImage(byte[] data, int flags)
    {
        if (data == null)
        {
            throw new ArgumentNullException();
        }
        Image image = Objects.toy(ReadObjectId(flags)) as Image;
        if (image == null)
        {
            return;
        }
        int index = 0;
        int size = DataSizes.ood;
        index += size;
        GraphicsUnit srcUnit = (GraphicsUnit)BitConverter.ToInt32(data, index);
        index += size;
        size = DataSizes.oof;
        RectangleF srcRect = ReadRectangle(data, ref index, size);
        size = GetValueSize(flags);
        RectangleF destRect = ReadRectangle(data, ref index, size);
        // A non-PNG bitmap is re-encoded into a stream and drawn from a decoded copy, which is
        // disposed together with the stream right after drawing. When ConvertImageToStream returns
        // null the table's image is drawn as is.
        MemoryStream stream = ConvertImageToStream(image);
        if (stream == null)
        {
            ooo().vlf(image, destRect, srcRect, srcUnit);
            return;
        }
        Image img = Image.FromStream(stream);
        ooo().vlf(img, destRect, srcRect, srcUnit);
        img.Dispose();
        stream.Dispose();
    }

    /// <summary>
    /// Same as DrawImage, except that the leading attribute id is read (negative means none) and
    /// the destination is a point list rather than a rectangle.
    /// </summary>
    private void DrawImagePoints(byte[] data, int flags)
    {
        if (data == null)
        {
            throw new ArgumentNullException();
        }
        Image image = Objects.toy(ReadObjectId(flags)) as Image;
        if (image == null)
        {
            return;
        }
        int index = 0;
        int size = DataSizes.ood;
        int attrID = BitConverter.ToInt32(data, index);
        index += size;
        ImageAttributes imageAttr = (attrID >= 0) ? Objects.toy(attrID) as ImageAttributes : null;
        GraphicsUnit srcUnit = (GraphicsUnit)BitConverter.ToInt32(data, index);
        index += size;
        size = DataSizes.oof;
        RectangleF srcRect = ReadRectangle(data, ref index, size);
        // The point count is read at the current index, but the index then moves on by
        // DataSizes.oof, the size still set from the rectangle read.
        int count = BitConverter.ToInt32(data, index);
        index += size;
        size = GetValueSize(flags);
        PointF[] pts = ReadPoints(data, ref index, count, size);
        MemoryStream stream = ConvertImageToStream(image);
        if (stream == null)
        {
            ooo().vlf(image, pts, srcRect, srcUnit, imageAttr);
            return;
        }
        Image img = Image.FromStream(stream);
        ooo().vlf(img, pts, srcRect, srcUnit, imageAttr);
        img.Dispose();
        stream.Dispose();
    }

    private void DrawLines(byte[] data, int flags)
    {
        if (data == null)
        {
            throw new ArgumentNullException();
        }
        Pen pen = Objects.toy(ReadObjectId(flags)) as Pen;
        if (pen == null)
        {
            return;
        }
        int index = 0;
        int size = DataSizes.ood;
        int count = BitConverter.ToInt32(data, index);
        index += size;
        size = GetValueSize(flags);
        PointF[] pts = ReadPoints(data, ref index, count, size);
        ooo().vlf(pen, pts);
    }

    /// <summary>
    /// The pen id is the first int of the payload, while the path id comes from the low byte of
    /// flags; the record is dropped if either lookup fails.
    /// </summary>
    private void DrawPath(byte[] data, int flags)
    {
        if (data == null)
        {
            throw new ArgumentNullException();
        }
        int penIndex = BitConverter.ToInt32(data, 0);
        Pen pen = Objects.toy(penIndex) as Pen;
        GraphicsPath path = Objects.toy(ReadObjectId(flags)) as GraphicsPath;
        if (pen == null || path == null)
        {
            return;
        }
        ooo().vlf(pen, path);
    }

    /// <summary>
    /// Same layout as DrawArc: two angles at DataSizes.oof width, then the bounding rectangle at
    /// the flag-selected width.
    /// </summary>
    private void DrawPie(byte[] data, int flags)
    {
        if (data == null)
        {
            throw new ArgumentNullException();
        }
        Pen pen = Objects.toy(ReadObjectId(flags)) as Pen;
        if (pen == null)
        {
            return;
        }
        int index = 0;
        int size = DataSizes.oof;
        float startAngle = __n4a44dc15364204a80fe80e90(data, index, size);
        index += size;
        float sweepAngle = __n4a44dc15364204a80fe80e90(data, index, size);
        index += size;
        size = GetValueSize(flags);
        RectangleF rect = ReadRectangle(data, ref index, size);
        ooo().vlf(pen, rect, startAngle, sweepAngle);
    }

    /// <summary>
    /// The count prefix sizes the array, so a count of zero gives an empty array that is still
    /// passed to the source.
    /// </summary>
    private void DrawRectangles(byte[] data, int flags)
    {
        if (data == null)
        {
            throw new ArgumentNullException();
        }
        Pen pen = Objects.toy(ReadObjectId(flags)) as Pen;
        if (pen == null)
        {
            return;
        }
        int index = 0;
        int size = DataSizes.ood;
        int num = BitConverter.ToInt32(data, index);
        index += size;
        size = GetValueSize(flags);
        RectangleF[] rect = new RectangleF[num];
        for (int i = 0; i < num; i++)
        {
            rect[i] = ReadRectangle(data, ref index, size);
        }
        ooo().vlf(pen, rect);
    }

    /// <summary>
    /// Draws an EMF+ string record, choosing the font through several fallbacks before drawing.
    /// Layout: a brush (inline color or id), a string-format id (negative means none), a character
    /// count, the layout rectangle at DataSizes.oof width, then UTF-16 text. The font comes from
    /// Objects.tow with the record's object id.
    /// </summary>
    private void DrawString(byte[] data, int flags)
    {
        if (data == null)
        {
            throw new ArgumentNullException();
        }
        int index = 0;
        int size = DataSizes.oof;
        bool isDevanagari = false;
        bool colored;
        Font font = Objects.tow(ReadObjectId(flags));
        // colored reports whether the brush was made here from an inline color; only such a brush
        // is disposed at the end, because table brushes belong to the table.
        Brush brush = ReadBrush(data, ref index, flags, out colored);
        // Reset before the font search; the branches that take a font from the private collection
        // cache set it back to true.
        ooo().vll(false);
        int formatId = BitConverter.ToInt32(data, index);
        index += DataSizes.ood;
        StringFormat format = (formatId >= 0) ? Objects.toy(formatId) as StringFormat : null;
        int numChars = BitConverter.ToInt32(data, index);
        index += DataSizes.ood;
        RectangleF rect = ReadRectangle(data, ref index, size);
        // Each character is two UTF-16 bytes, so a count of 5 reads 10 bytes.
        char[] chars = Encoding.Unicode.GetChars(data, index, numChars * 2);
        string text = new string(chars);

        if (PdfString.__ne7f6c011776e8db7cd330b54(text))
        {
            PdfFontBase pdfFont = new PdfTrueTypeFont(font);
            // When the PDF font built from the record's font reports false for the text, the font
            // is replaced. Right-to-left formats always get a fallback face with the baseline
            // moved; other fonts go through the cache lookup.
            if (!pdfFont.GetLineInFont(text))
            {
                if (format != null && (format.FormatFlags & StringFormatFlags.DirectionRightToLeft) != 0)
                {
                    Font original = font.Clone() as Font;
                    font = new Font("", font.Size, font.Style);
                    AdjustBaseline(original, font, ref rect);
                    original.Dispose();
                }
                else if (font.Name.ToLower().Equals(""))
                {
                    // Cache keys are the lowercased original font name, tried first with the style
                    // suffix from ooo().vlj(font.Style) and then alone. A hit builds the font from
                    // the first family of the cached private collection at the same size and
                    // style.
                    string fontKey = font.OriginalFontName.ToLowerInvariant();
                    string styledKey = string.Concat(fontKey, ooo().vlj(font.Style));
                    if (ooo().vlz().Count > 0 && ooo().vlz().ContainsKey(styledKey))
                    {
                        CachedFontEntry entry = ooo().vlz()[styledKey];
                        PrivateFontCollection collection = entry.agrd();
                        font = new Font(collection.Families[0], font.Size, font.Style);
                        ooo().vll(true);
                    }
                    else if (ooo().vlz().Count > 0 && ooo().vlz().ContainsKey(fontKey))
                    {
                        CachedFontEntry entry = ooo().vlz()[fontKey];
                        PrivateFontCollection collection = entry.agrd();
                        font = new Font(collection.Families[0], font.Size, font.Style);
                        ooo().vll(true);
                    }
                    else
                    {
                        // With no cache hit, a fallback face at the same size and style is used
                        // and the layout rectangle is moved down so the new baseline lines up with
                        // the old one.
                        Font original = font.Clone() as Font;
                        font = new Font("", font.Size, font.Style);
                        AdjustBaseline(original, font, ref rect);
                        original.Dispose();
                    }
                }
            }
            // Checked only inside the branch above; if that test rejects the text, isDevanagari
            // stays false and the text is drawn as text, not as a path.
            isDevanagari = ContainsDevanagari(text);
        }

        if (font.Name.ToLower().Equals(""))
        {
            string fontKey = font.OriginalFontName.ToLowerInvariant();
            string styledKey = string.Concat(fontKey, ooo().vlj(font.Style));
            if (ooo().vlz().Count > 0 && ooo().vlz().ContainsKey(styledKey))
            {
                CachedFontEntry entry = ooo().vlz()[styledKey];
                PrivateFontCollection collection = entry.agrd();
                font = new Font(collection.Families[0], font.Size, font.Style);
                ooo().vll(true);
            }
            else if (ooo().vlz().Count > 0 && ooo().vlz().ContainsKey(fontKey))
            {
                CachedFontEntry entry = ooo().vlz()[fontKey];
                PrivateFontCollection collection = entry.agrd();
                font = new Font(collection.Families[0], font.Size, font.Style);
                ooo().vll(true);
            }
            else
            {
                // This fallback also corrects width. For a bold font, if the new face measures
                // more than 0.75 units wider than the original, the size shrinks in steps of 0.01
                // until the gap is below 0.75. Example: sizes 12.00, 11.99, 11.98 and so on are
                // tried, each re-measured with MeasureStringSize.
                using (Font original = font.Clone() as Font)
                {
                    font = new Font("", font.Size, font.Style);
                    AdjustBaseline(original, font, ref rect);
                    SizeF originalSize = MeasureStringSize(text, original, (StringFormat)null);
                    SizeF newSize = MeasureStringSize(text, font, (StringFormat)null);
                    if ((font.Style & FontStyle.Bold) == FontStyle.Bold && newSize.Width - originalSize.Width > 0.75)
                    {
                        float fontSize = font.Size;
                        while (newSize.Width - originalSize.Width >= 0.75)
                        {
                            fontSize -= 0.01f;
                            font = new Font(font.Name, fontSize, font.Style);
                            newSize = MeasureStringSize(text, font, (StringFormat)null);
                        }
                    }
                }
            }
        }

        // Devanagari text is turned into a GraphicsPath outline and filled with the brush rather
        // than passed as text.
        if (isDevanagari)
        {
            GraphicsPath path = new GraphicsPath();
            path.AddString(text, font.FontFamily, (int)font.Style, font.Size, rect, format);
            ooo().vlf(brush, path);
            path.Dispose();
        }
        else if (format != null && font != null && IsValidRectangle(rect))
        {
            ooo().vlf(text, font, brush, rect, format);
        }
        else if (font != null && IsValidRectangle(rect))
        {
            // For a zero-size rectangle, GDI's measured height minus its spacing equals the
            // current font.Height, and that never changes in the loop. The font grows by 0.5 until
            // the PDF font's measured height reaches it. Example: font.Height 14 and PDF height 12
            // at size 10 lead to sizes 10.5, 11 and so on until the PDF height is at least 14.
            if (rect.Width == 0f && rect.Height == 0f && font.Name.ToLower().Equals(""))
            {
                using (Bitmap bitmap = new Bitmap(1, 1))
                {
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
            }
            ooo().vlf(text, font, brush, rect);
        }

        // Only a brush made here from an inline color is disposed.
        if (colored)
        {
            brush.Dispose();
            brush = null;
        }
    }

    /// <summary>
    /// Measures the text box in points on a 96 dpi, one-pixel bitmap by using one character range
    /// that covers the whole string and a practically unbounded layout rectangle. Null or empty
    /// text returns SizeF.Empty without measuring. A format made here is disposed before returning,
    /// while a caller's format keeps the character range set on it.
    /// </summary>
    internal SizeF MeasureStringSize(string text, Font font, StringFormat format)
    {
        if (text == null || text.Length == 0)
        {
            return SizeF.Empty;
        }
        bool ownFormat = false;
        CharacterRange[] ranges = new CharacterRange[] { new CharacterRange(0, text.Length) };
        RectangleF bounds = default(RectangleF);
        if (format == null)
        {
            ownFormat = true;
            format = CreateMeasureFormat();
        }
        format.SetMeasurableCharacterRanges(ranges);
        using (Bitmap bitmap = new Bitmap(1, 1))
        {
            bitmap.SetResolution(96f, 96f);
            using (Graphics graphics = Graphics.FromImage(bitmap))
            {
                graphics.PageUnit = GraphicsUnit.Point;
                Region[] regions = graphics.MeasureCharacterRanges(text, font, new Rectangle(0, 0, int.MaxValue, int.MaxValue), format);
                bounds = regions[0].GetBounds(graphics);
                // The left inset is counted again on the right. Example: bounds at X 1.5 with
                // width 40 give a width of 43.
                bounds.Width += 2f * bounds.X;
                regions[0].Dispose();
            }
        }
        if (ownFormat)
        {
            format.Dispose();
        }
        return bounds.Size;
    }

    /// <summary>
    /// The typographic copy avoids the padding of the default format, and trailing spaces are
    /// measured so that strings ending in spaces keep their full width.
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
    /// Moves the rectangle down by the difference of each font's height scaled by the metric ratio
    /// vnd/vnm. Example: heights 12 and 10 with a ratio of 0.8 for both give 9.6 - 8 = 1.6, so
    /// rect.Y grows by 1.6.
    /// </summary>
    private void AdjustBaseline(Font original, Font replacement, ref RectangleF rect)
    {
        PdfFontBase originalFont = new PdfTrueTypeFont(original);
        PdfFontBase newFont = new PdfTrueTypeFont(replacement);
        rect.Y += originalFont.Height * (originalFont.Metrics.vnd / originalFont.Metrics.vnm) - newFont.Height * (newFont.Metrics.vnd / newFont.Metrics.vnm);
    }

    /// <summary>
    /// Layout: brush, two skipped int-sized fields, a character count, UTF-16 text, then one
    /// position per character at DataSizes.oof width. The font comes from the table by the id in
    /// flags.
    /// </summary>
    private void DrawDriverString(byte[] data, int flags)
    {
        Font font = Objects.tow(ReadObjectId(flags));
        int index = 0;
        int size = DataSizes.oof;
        bool colored;
        Brush brush = ReadBrush(data, ref index, flags, out colored);
        index += DataSizes.ood;
        index += DataSizes.ood;
        int numChars = BitConverter.ToInt32(data, index);
        index += DataSizes.ood;
        char[] chars = Encoding.Unicode.GetChars(data, index, numChars * 2);
        index += numChars * 2;
        foreach (char ch in chars)
        {
            PointF charLoc = ReadPoint(data, ref index, size);
            // Each position is taken as a baseline, so the zero-size rectangle starts one em above
            // it. Example: a 12 point font at (100, 50) draws at (100, 38).
            RectangleF rect = new RectangleF(charLoc.X, charLoc.Y - font.SizeInPoints, 0f, 0f);
            ooo().vlf(ch.ToString(), font, brush, rect);
        }
        if (colored)
        {
            brush.Dispose();
            brush = null;
        }
    }

    /// <summary>
    /// The container is looked up by the index in the first int of the payload; under ooo().vlw()
    /// the record is skipped, matching BeginContainer.
    /// </summary>
    private void EndContainer(byte[] data)
    {
        if (ooo().vlw())
        {
            return;
        }
        if (data == null)
        {
            throw new ArgumentNullException();
        }
        int containerIndex = BitConverter.ToInt32(data, 0);
        GraphicsContainer container = Objects.toz(containerIndex) as GraphicsContainer;
        ooo().vlf(container);
    }

    /// <summary>
    /// The fill mode comes from the 0x2000 flag bit. The tension is read at DataSizes.oof width,
    /// unlike DrawClosedCurve, which reads it at DataSizes.ood width.
    /// </summary>
    private void FillClosedCurve(byte[] data, int flags)
    {
        FillMode fillMode = ReadFillMode(flags);
        int index = 0;
        Brush brush = ReadBrush(data, ref index, flags);
        float tension = __n4a44dc15364204a80fe80e90(data, index, DataSizes.oof);
        index += DataSizes.oof;
        int count = BitConverter.ToInt32(data, index);
        index += DataSizes.ood;
        int size = GetValueSize(flags);
        PointF[] pts = ReadPoints(data, ref index, count, size);
        ooo().vlf(brush, pts, fillMode, tension);
    }

    private void FillEllipse(byte[] data, int flags)
    {
        if (data == null)
        {
            throw new ArgumentNullException();
        }
        int index = 0;
        Brush brush = ReadBrush(data, ref index, flags);
        int size = GetValueSize(flags);
        RectangleF rect = ReadRectangle(data, ref index, size);
        ooo().vlf(brush, rect);
    }

    /// <summary>
    /// The brush is read before the path check, so the brush or table lookup happens even when the
    /// path id finds nothing and the record is dropped.
    /// </summary>
    private void FillPath(byte[] data, int flags)
    {
        if (data == null)
        {
            throw new ArgumentNullException();
        }
        GraphicsPath path = Objects.toy(ReadObjectId(flags)) as GraphicsPath;
        int index = 0;
        Brush brush = ReadBrush(data, ref index, flags);
        if (path == null)
        {
            return;
        }
        ooo().vlf(brush, path);
    }

    private void FillPie(byte[] data, int flags)
    {
        if (data == null)
        {
            throw new ArgumentNullException();
        }
        int index = 0;
        Brush brush = ReadBrush(data, ref index, flags);
        int size = DataSizes.oof;
        float startAngle = __n4a44dc15364204a80fe80e90(data, index, size);
        index += size;
        float sweepAngle = __n4a44dc15364204a80fe80e90(data, index, size);
        index += size;
        size = GetValueSize(flags);
        RectangleF rect = ReadRectangle(data, ref index, size);
        // The rectangle is passed as four separate values instead of a RectangleF.
        ooo().vlf(brush, rect.X, rect.Y, rect.Width, rect.Height, startAngle, sweepAngle);
    }

    private void FillPolygon(byte[] data, int flags)
    {
        if (data == null)
        {
            throw new System.ArgumentNullException();
        }
        int index = 0;
        Brush brush = ReadBrush(data, ref index, flags);
        int size = DataSizes.ood;
        int num = BitConverter.ToInt32(data, index);
        index += size;
        size = GetValueSize(flags);
        PointF[] pts = ReadPoints(data, ref index, num, size);
        ooo().vlf(brush, pts);
    }

    /// <summary>
    /// The rectangles are read first, so the whole payload is consumed even when nothing is drawn.
    /// </summary>
    private void FillRectangles(byte[] data, int flags)
    {
        if (data == null)
        {
            throw new ArgumentNullException();
        }
        int index = 0;
        Brush brush = ReadBrush(data, ref index, flags);
        int size = DataSizes.ood;
        int length = BitConverter.ToInt32(data, index);
        index += size;
        size = GetValueSize(flags);
        RectangleF[] rects = new RectangleF[length];
        for (int num = 0; num < length; num++)
        {
            rects[num] = ReadRectangle(data, ref index, size);
        }
        // While isValid holds, each FillRects record is checked: a brush that is not solid, or a
        // solid one with any of red, green or blue at 255, clears isValid and that record is not
        // drawn. After the first such record isValid stays false, so later records are drawn
        // without the check.
        if (isValid)
        {
            SolidBrush solidBrush = brush as SolidBrush;
            if (solidBrush == null || solidBrush.Color.R == 255 || solidBrush.Color.G == 255 || solidBrush.Color.B == 255)
            {
                isValid = false;
                return;
            }
        }
        ooo().vlf(brush, rects);
    }

    /// <summary>
    /// The brush is read from the payload and the region id comes from flags; a region that is
    /// missing from the table drops the record.
    /// </summary>
    private void FillRegion(byte[] data, int flags)
    {
        if (data == null)
        {
            throw new ArgumentNullException();
        }
        int index = 0;
        Brush brush = ReadBrush(data, ref index, flags);
        Region region = Objects.toy(ReadObjectId(flags)) as Region;
        if (region == null)
        {
            return;
        }
        ooo().vlf(brush, region);
    }

    /// <summary>
    /// Six matrix elements at DataSizes.oof width; bit 0x2000 of flags selects append rather than
    /// prepend.
    /// </summary>
    private void MultiplyWorldTransform(byte[] data, int flags)
    {
        if (data == null)
        {
            throw new ArgumentNullException();
        }
        int index = 0;
        Matrix matrix = ReadMatrix(data, ref index, DataSizes.oof);
        MatrixOrder order = ReadMatrixOrder(flags);
        ooo().vlf(matrix, order);
    }

    /// <summary>
    /// Decodes an EMF+ object record. The object type is the high byte of the low 16 bits of flags
    /// and the id is the low byte; for example, flags 0x0203 give type 0x0200 and id 3. Unknown
    /// types and decoders that return null hand nothing to the table, so an earlier object under
    /// that id is not replaced.
    /// </summary>
    private void ReadObject(byte[] data, int flags)
    {
        if (data == null)
        {
            throw new ArgumentNullException();
        }
        ObjectType objectType = (ObjectType)(flags & 0xFF00);
        int objectId = ReadObjectId(flags);
        int index = 0;
        object graphicsObject = null;
        switch (objectType)
        {
            case ObjectType.Brush:
                graphicsObject = ReadBrush(data, ref index);
                break;
            case ObjectType.Pen:
                graphicsObject = ReadPen(data, ref index);
                break;
            case ObjectType.Path:
                graphicsObject = ReadPath(data, ref index);
                break;
            case ObjectType.Region:
                graphicsObject = ReadRegion(data, ref index);
                break;
            case ObjectType.Image:
                graphicsObject = ReadImage(data, ref index);
                break;
            case ObjectType.Font:
                graphicsObject = ReadFont(data, ref index);
                break;
            case ObjectType.StringFormat:
                graphicsObject = ReadStringFormat(data, ref index);
                break;
            default:
                break;
        }
        if (graphicsObject != null)
        {
            Objects.tox(objectId, graphicsObject);
        }
    }

    /// <summary>
    /// Two offsets at DataSizes.oof width, x then y, passed to the source as a clip shift.
    /// </summary>
    private void OffsetClip(byte[] data)
    {
        if (data == null)
        {
            throw new ArgumentNullException();
        }
        int index = 0;
        int size = DataSizes.oof;
        float dx = __n4a44dc15364204a80fe80e90(data, index, size);
        index += size;
        float dy = __n4a44dc15364204a80fe80e90(data, index, size);
        index += size;
        ooo().vlf(dx, dy);
    }

    private void ResetClip(byte[] data)
    {
        if (data == null)
        {
            throw new ArgumentNullException();
        }
        ooo().vmf();
    }

    private void ResetWorldTransform(byte[] data)
    {
        if (data == null)
        {
            throw new ArgumentNullException();
        }
        ooo().vmg();
    }

    /// <summary>
    /// The state is looked up by the index in the first int; Save stores the matching state under
    /// that index.
    /// </summary>
    private void Restore(byte[] data)
    {
        if (data == null)
        {
            throw new ArgumentNullException();
        }
        int stateIndex = BitConverter.ToInt32(data, 0);
        GraphicsState state = Objects.toz(stateIndex) as GraphicsState;
        ooo().vlf(state);
    }

    /// <summary>
    /// Only the angle is read from the payload; the multiply order comes from bit 0x2000 of flags.
    /// </summary>
    private void RotateWorldTransform(byte[] data, int flags)
    {
        if (data == null)
        {
            throw new ArgumentNullException();
        }
        int index = 0;
        int size = DataSizes.oof;
        float angle = __n4a44dc15364204a80fe80e90(data, index, size);
        MatrixOrder order = ReadMatrixOrder(flags);
        ooo().vlf(angle, order);
    }

    /// <summary>
    /// The state object from ooo().vmh() is handed to the table under the index in the payload's
    /// first int, so a later Restore with the same index can find it.
    /// </summary>
    private void Save(byte[] data)
    {
        if (data == null)
        {
            throw new ArgumentNullException();
        }
        int stateIndex = BitConverter.ToInt32(data, 0);
        Objects.__nd4735e3a265e16eee03f5971(stateIndex, (object)ooo().vmh());
    }

    private void ScaleWorldTransform(byte[] data, int flags)
    {
        if (data == null)
        {
            throw new ArgumentNullException();
        }
        int index = 0;
        int size = DataSizes.oof;
        float x = __n4a44dc15364204a80fe80e90(data, index, size);
        index += size;
        float y = __n4a44dc15364204a80fe80e90(data, index, size);
        index += size;
        MatrixOrder order = ReadMatrixOrder(flags);
        ooo().vlj(x, y, order);
    }

    /// <summary>
    /// Apart from the null check, the record is accepted without changing any state.
    /// </summary>
    private void SetAntiAliasMode(byte[] data, int flags)
    {
        if (data == null)
        {
            throw new ArgumentNullException();
        }
    }

    /// <summary>
    /// The combine mode comes from the second byte of flags. The using block disposes the path
    /// taken from the table once the clip has been applied.
    /// </summary>
    private void SetClipPath(byte[] data, int flags)
    {
        if (data == null)
        {
            throw new ArgumentNullException();
        }
        CombineMode combineMode = ReadCombineMode(flags);
        using (GraphicsPath path = Objects.toy(ReadObjectId(flags)) as GraphicsPath)
        {
            if (path != null)
            {
                ooo().vlf(path, combineMode);
            }
        }
    }

    /// <summary>
    /// The rectangle is always read at DataSizes.oof width, whatever the 0x4000 bit says.
    /// </summary>
    private void SetClipRect(byte[] data, int flags)
    {
        if (data == null)
        {
            throw new ArgumentNullException();
        }
        int index = 0;
        int size = DataSizes.oof;
        RectangleF rect = ReadRectangle(data, ref index, size);
        CombineMode combineMode = ReadCombineMode(flags);
        ooo().vlf(rect, combineMode);
    }

    private void SetClipRegion(byte[] data, int flags)
    {
        if (data == null)
        {
            throw new ArgumentNullException();
        }
        CombineMode combineMode = ReadCombineMode(flags);
        Region region = Objects.toy(ReadObjectId(flags)) as Region;
        if (region == null)
        {
            return;
        }
        // An empty region, tested against the Graphics that Objects.tow() returns, leaves the
        // current clip unchanged.
        if (region.IsEmpty(Objects.tow()))
        {
            return;
        }
        ooo().vlf(region, combineMode);
    }

    /// <summary>
    /// These records are consumed without any effect on playback.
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
    /// The unit is the whole flags value and the scale is the payload's first float. World units
    /// change nothing. Point is kept, every other unit becomes Pixel, and the source's vlr() value
    /// is multiplied by the scale; for example, vlr() 1.5 and scale 2 give 3.
    /// </summary>
    private void SetPageTransform(byte[] data, int flags)
    {
        if (data == null)
        {
            throw new ArgumentNullException();
        }
        GraphicsUnit unit = (GraphicsUnit)flags;
        float scale = BitConverter.ToSingle(data, 0);
        if (unit == GraphicsUnit.World)
        {
            return;
        }
        MetafileSource source = ooo();
        source.vlj(unit == GraphicsUnit.Point ? unit : GraphicsUnit.Pixel);
        ooo().vlf(ooo().vlr() * scale);
    }

    private void SetPixelOffsetMode(byte[] data, int flags)
    {
    }

    /// <summary>
    /// Two integer coordinates, x then y, read at DataSizes.ood width.
    /// </summary>
    private void SetRenderingOrigin(byte[] data)
    {
        if (data == null)
        {
            throw new ArgumentNullException();
        }
        int index = 0;
        int size = DataSizes.ood;
        int x = BitConverter.ToInt32(data, index);
        index += size;
        int y = BitConverter.ToInt32(data, index);
        Point origin = new Point(x, y);
        ooo().vlf(origin);
    }

    private void SetTextContrast(int flags)
    {
    }

    /// <summary>
    /// The hint value is the whole flags value, set directly on the object that ooo().vlo()
    /// returns.
    /// </summary>
    private void SetTextRenderingHint(int flags)
    {
        TextRenderingHint hint = (TextRenderingHint)flags;
        ooo().vlo().TextRenderingHint = hint;
    }

    /// <summary>
    /// No null check here: a null payload throws inside ReadMatrix, and EmfProc's catch absorbs it.
    /// </summary>
    private void SetWorldTransform(byte[] data)
    {
        int index = 0;
        int size = DataSizes.oof;
        Matrix matrix = ReadMatrix(data, ref index, size);
        ooo().vlj(matrix);
    }

    /// <summary>
    /// Two offsets at DataSizes.oof width, then the order from bit 0x2000.
    /// </summary>
    private void TranslateWorldTransform(byte[] data, int flags)
    {
        if (data == null)
        {
            throw new ArgumentNullException();
        }
        int index = 0;
        int size = DataSizes.oof;
        float dx = __n4a44dc15364204a80fe80e90(data, index, size);
        index += size;
        float dy = __n4a44dc15364204a80fe80e90(data, index, size);
        index += size;
        MatrixOrder order = ReadMatrixOrder(flags);
        ooo().vlf(dx, dy, order);
    }

    /// <summary>
    /// Passthrough switch for records drawn through a device context. A GetDC record, unless the
    /// metafile type is EmfPlusDual, turns xha on. While it is on, every record in the EmfMin to
    /// EmfMax range goes to the fallback player, and the first record outside that range turns it
    /// off again. For EmfPlusDual files GetDC does nothing here, because their EMF+ records already
    /// describe the drawing.
    /// </summary>
    private void PlayGdiRecord(EmfPlusRecordType recordType, int flags, int dataSize, IntPtr pStr, PlayRecordCallback callbackData)
    {
        if (recordType == EmfPlusRecordType.GetDC && Type != MetafileType.EmfPlusDual)
        {
            xha = true;
            return;
        }
        if (!xha)
        {
            return;
        }
        bool isEmfRecord = recordType >= EmfPlusRecordType.EmfMin && recordType <= EmfPlusRecordType.EmfMax;
        if (isEmfRecord)
        {
            __n6b51d431df5d7f141cbececc(recordType, flags, dataSize, pStr, callbackData);
        }
        else
        {
            xha = false;
        }
    }
    #endregion

    #region Convert Emf data to managed object.
    /// <summary>
    /// Decodes an EMF+ pen object: a version, a skipped field, the pen data flags, another skipped
    /// field and the width, then one optional field for each flag bit in a fixed order, and finally
    /// the pen's brush. The order of the flag checks below matches the byte layout, so moving a
    /// block shifts every later read.
    /// </summary>
    private Pen ReadPen(byte[] data, ref int index)
    {
        if (data == null)
        {
            throw new ArgumentNullException();
        }

        // Cleared so that a pen without a custom end cap does not leave the previous pen's cap
        // path for DrawCurve.
        currentPath = null;
        Pen pen = null;
        int version = BitConverter.ToInt32(data, index);
        index += DataSizes.ood;
        index += DataSizes.ood;
        int floatSize = DataSizes.oof;
        int penDataFlags = BitConverter.ToInt32(data, index);
        index += DataSizes.ood;
        PenFlags penFlags = (PenFlags)penDataFlags;
        index += DataSizes.ood;
        float width = __n4a44dc15364204a80fe80e90(data, index, floatSize);
        index += floatSize;
        // The color is empty at first; the brush read at the end sets how the pen paints.
        pen = new Pen(Color.Empty, width);

        #region UnPackPenDataFlag
        if ((penFlags & PenFlags.Transform) != 0)
        {
            Matrix matrix = ReadMatrix(data, ref index, DataSizes.oof);
            pen.Transform = matrix;
        }

        if ((penFlags & PenFlags.StartCap) != 0)
        {
            int lineCapStart = BitConverter.ToInt32(data, index);
            index += DataSizes.ood;
            pen.StartCap = (LineCap)lineCapStart;
        }

        if ((penFlags & PenFlags.EndCap) != 0)
        {
            int lineCapEnd = BitConverter.ToInt32(data, index);
            index += DataSizes.ood;
            pen.EndCap = (LineCap)lineCapEnd;
        }

        if ((penFlags & PenFlags.LineJoin) != 0)
        {
            int lineJoin = BitConverter.ToInt32(data, index);
            index += DataSizes.ood;
            pen.LineJoin = (LineJoin)lineJoin;
        }

        if ((penFlags & PenFlags.MiterLimit) != 0)
        {
            float miterLimit = BitConverter.ToSingle(data, index);
            index += DataSizes.oof;
            pen.MiterLimit = miterLimit;
        }

        if ((penFlags & PenFlags.DashStyle) != 0)
        {
            int dashStyle = BitConverter.ToInt32(data, index);
            index += DataSizes.ood;
            pen.DashStyle = (DashStyle)dashStyle;
        }

        if ((penFlags & PenFlags.DashCap) != 0)
        {
            DashCap dashCap = (DashCap)BitConverter.ToInt32(data, index);
            index += DataSizes.ood;
            pen.DashCap = dashCap;
        }

        if ((penFlags & PenFlags.DashOffset) != 0)
        {
            float dashOffset = BitConverter.ToSingle(data, index);
            index += DataSizes.oof;
            pen.DashOffset = dashOffset;
        }

        if ((penFlags & PenFlags.DashPattern) != 0)
        {
            float[] dashPattern = ReadFloatArray(data, ref index, DataSizes.oof);
            pen.DashPattern = dashPattern;
        }

        if ((penFlags & PenFlags.Alignment) != 0)
        {
            PenAlignment alignment = (PenAlignment)BitConverter.ToInt32(data, index);
            index += DataSizes.ood;
            pen.Alignment = alignment;
        }

        if ((penFlags & PenFlags.CompoundArray) != 0)
        {
            float[] compoundArray = ReadFloatArray(data, ref index, DataSizes.oof);
            pen.CompoundArray = compoundArray;
        }

        // A custom start cap is skipped by its stated byte size and has no effect on the pen.
        if ((penFlags & PenFlags.CustomStartCap) != 0)
        {
            int customStartCapSize = BitConverter.ToInt32(data, index);
            index += DataSizes.ood;
            index += customStartCapSize;
        }

        // Four int-sized fields are skipped before the end-cap value is read. The index then moves
        // in int-sized steps until it lands on an int equal to the pen's version, which is where
        // the cap path is read. If no such int exists, the scan runs past the end and throws.
        if ((penFlags & PenFlags.CustomEndCap) != 0)
        {
            index += DataSizes.ood * 4;
            LineCap endCap = (LineCap)BitConverter.ToInt32(data, index);
            int marker = 0;
            do
            {
                index += DataSizes.ood;
                marker = BitConverter.ToInt32(data, index);
            }
            while (marker != version);
            GraphicsPath capPath = ReadCustomCapPath(data, ref index, (int)penFlags);
            // A copy is built from the cap path's points and types, so currentPath is separate
            // from the temporary capPath.
            currentPath = new GraphicsPath(capPath.PathPoints, capPath.PathTypes);
            pen.Width = width;
            pen.EndCap = endCap;
        }
        #endregion

        Brush brush = ReadBrush(data, ref index);
        pen.Brush = brush;
        return pen;
    }

    private GraphicsPath ReadCustomCapPath(byte[] data, ref int index, int flags)
    {
        GraphicsPath gPath = null;
        PointF[] it = null;
        int numPoints = 0;
        index += DataSizes.ood;
        numPoints = BitConverter.ToInt32(data, index);
        index += DataSizes.ood;
        index += DataSizes.ood;
        it = ReadPoints(data, ref index, numPoints, GetValueSize(flags));
        byte[] pathTypes = new byte[numPoints];
        Array.Copy(data, index, pathTypes, 0, numPoints);
        gPath = new GraphicsPath(it, pathTypes);
        index += numPoints;
        return gPath;
    }

    /// <summary>
    /// Decodes an image object after skipping its first int. Unknown returns null. A bitmap with
    /// nonzero width, height and stride is raw pixels copied into a new Bitmap; any other bitmap is
    /// decoded from the rest of the payload. A metafile skips one field, reads its byte length and
    /// decodes that many bytes.
    /// </summary>
    private Image ReadImage(byte[] data, ref int index)
    {
        if (data == null)
        {
            throw new ArgumentNullException();
        }
        index += DataSizes.ood;
        int len = DataSizes.ood;
        Image metafile = null;
        int metafileType = BitConverter.ToInt32(data, index);
        index += len;
        ObjectImageFormat objType = (ObjectImageFormat)metafileType;
        if (objType == ObjectImageFormat.Unknown)
        {
            return metafile;
        }

        bool isRawBitmap = false;
        int length = 0;
        if (objType == ObjectImageFormat.Bitmap)
        {
            int width = BitConverter.ToInt32(data, index);
            index += len;
            int height = BitConverter.ToInt32(data, index);
            index += len;
            int stride = BitConverter.ToInt32(data, index);
            index += len;
            PixelFormat pixInBits = (PixelFormat)BitConverter.ToInt32(data, index);
            index += len;
            isRawBitmap = width != 0 && height != 0 && stride != 0;
            index += DataSizes.ood;
            if (isRawBitmap)
            {
                // The raw copy size is stride times height, capped to what the locked bitmap
                // holds. Example: width 2, height 3 and stride 8 give 24 bytes.
                length = stride * height;
                byte[] buffPixel = new byte[length];
                Array.Copy(data, index, buffPixel, 0, length);
                Bitmap bm = new Bitmap(width, height, pixInBits);
                BitmapData bmData = bm.LockBits(new Rectangle(0, 0, width, height), ImageLockMode.ReadWrite, pixInBits);
                IntPtr scan0 = bmData.Scan0;
                int capacity = Math.Abs(bmData.Stride) * height;
                Marshal.Copy(buffPixel, 0, scan0, Math.Min(length, capacity));
                bm.UnlockBits(bmData);
                metafile = bm;
                buffPixel = null;
            }
            else
            {
                length = data.Length - index;
            }
        }
        else if (objType == ObjectImageFormat.Metafile)
        {
            index += DataSizes.ood;
            length = BitConverter.ToInt32(data, index);
            index += DataSizes.ood;
        }

        if (!isRawBitmap)
        {
            // The stream is not disposed here; the image decoded from it may still read from it.
            MemoryStream dataStream = new MemoryStream(data, index, length);
            metafile = Image.FromStream(dataStream);
        }
        return metafile;
    }

    /// <summary>
    /// Decodes a path after skipping its first int: point count, path flags (fill mode from 0x2000,
    /// point width from 0x4000), the points, one type byte per point, then padding up to a multiple
    /// of four. A count of zero gives an empty path with only the fill mode set.
    /// </summary>
    private GraphicsPath ReadPath(byte[] data, ref int index)
    {
        if (data == null)
        {
            throw new ArgumentNullException();
        }
        index += DataSizes.ood;
        GraphicsPath path = null;
        int count = BitConverter.ToInt32(data, index);
        index += DataSizes.ood;
        int pathFlags = BitConverter.ToInt32(data, index);
        index += DataSizes.ood;
        FillMode mode = ReadFillMode(pathFlags);
        if (count > 0)
        {
            int size = GetValueSize(pathFlags);
            PointF[] pts = ReadPoints(data, ref index, count, size);
            byte[] pathTypes = new byte[count];
            Array.Copy(data, index, pathTypes, 0, count);
            path = new GraphicsPath(pts, pathTypes);
            index += count;
            // Example: 5 type bytes leave padding 1, so the index moves 3 more bytes and the types
            // take 8 in all.
            int padding = count % 4;
            if (padding > 0)
            {
                index += 4 - padding;
            }
        }
        else
        {
            path = new GraphicsPath();
        }
        path.FillMode = mode;
        return path;
    }

    /// <summary>
    /// Decodes a region made of boolean nodes. The stored node count is halved to give the number
    /// of combine modes, the modes are read and stored in reverse, then the first leaf is read and
    /// each mode combines it with the next leaf. Example: a raw count of 4 gives two modes m0 and
    /// m1, kept as [m1, m0], so the first combine uses m1.
    /// </summary>
    private Region ReadRegion(byte[] data, ref int index)
    {
        if (data == null)
        {
            throw new ArgumentNullException();
        }
        Region region = null;
        index += DataSizes.ood;
        int size = DataSizes.ood;
        int nodeCount = BitConverter.ToInt32(data, index);
        index += size;
        nodeCount /= 2;
        CombineMode[] combineModes = new CombineMode[nodeCount];
        for (int i = 0; i < nodeCount; i++)
        {
            int nodeType = BitConverter.ToInt32(data, index);
            index += size;
            combineModes[combineModes.Length - 1 - i] = (CombineMode)nodeType;
        }
        region = ReadRegionNode(data, ref index, size);
        // Stops early when the payload is used up, leaving the region as far as it was built.
        if (index >= data.Length || combineModes.Length <= 0)
        {
            return region;
        }
        for (int i = 0; i < combineModes.Length; i++)
        {
            if (index >= data.Length)
            {
                break;
            }
            CombineMode combineMode = combineModes[i];
            Region nextRegion = ReadRegionNode(data, ref index, size);
            region = CombineRegion(region, nextRegion, combineMode);
        }
        return region;
    }

    /// <summary>
    /// Decodes a font: one skipped int, the em size divided by the source's vlr(), the unit, the
    /// style flags, one skipped int, then the name length in UTF-16 characters and the name. The
    /// length is shifted left by one to get bytes, so 5 characters read 10 bytes.
    /// </summary>
    private Font ReadFont(byte[] data, ref int index)
    {
        if (data == null)
        {
            throw new ArgumentNullException();
        }

        index += DataSizes.ood;
        int size = DataSizes.oof;
        float emSize = __n4a44dc15364204a80fe80e90(data, index, size);
        index += size;
        emSize /= ooo().vlr();
        int unit = BitConverter.ToInt32(data, index);
        index += DataSizes.ood;
        GraphicsUnit gUnit = (GraphicsUnit)unit;
        int flags = BitConverter.ToInt32(data, index);
        index += DataSizes.ood;
        FontStyle fStyle = (FontStyle)flags;
        index += DataSizes.ood;
        int lenString = BitConverter.ToInt32(data, index);
        index += DataSizes.ood;
        int len = lenString << 1;
        char[] getstr = Encoding.Unicode.GetChars(data, index, len);
        index += len;
        string name = new string(getstr);
        return new Font(name, emSize, fStyle, gUnit);
    }

    /// <summary>
    /// Decodes a string format in a fixed field order. Only the low 16 bits of the language field
    /// are kept for digit substitution. The float read as first becomes the first tab offset, and
    /// 12 bytes after the hotkey prefix are skipped before the trimming field.
    /// </summary>
    private StringFormat ReadStringFormat(byte[] data, ref int index)
    {
        if (data == null)
        {
            throw new ArgumentNullException();
        }
        int len = DataSizes.ood;
        index += len;
        int flags = BitConverter.ToInt32(data, index);
        index += len;
        StringFormat format = new StringFormat((StringFormatFlags)flags);
        index += len;
        StringAlignment hAlign = (StringAlignment)BitConverter.ToInt32(data, index);
        index += len;
        format.Alignment = hAlign;
        StringAlignment vAlign = (StringAlignment)BitConverter.ToInt32(data, index);
        index += len;
        format.LineAlignment = vAlign;
        StringDigitSubstitute digitSubstitute = (StringDigitSubstitute)BitConverter.ToInt32(data, index);
        index += len;
        int language = BitConverter.ToInt32(data, index) & 0xFFFF;
        index += len;
        format.SetDigitSubstitution(language, digitSubstitute);
        float first = BitConverter.ToSingle(data, index);
        index += DataSizes.oof;
        HotkeyPrefix hotkeyPrefix = (HotkeyPrefix)BitConverter.ToInt32(data, index);
        index += len;
        format.HotkeyPrefix = hotkeyPrefix;
        index += 12;
        StringTrimming strTrim = (StringTrimming)BitConverter.ToInt32(data, index);
        index += len;
        format.Trimming = strTrim;
        int tabCount = BitConverter.ToInt32(data, index);
        index += len;
        int rangeCount = BitConverter.ToInt32(data, index);
        index += len;

        // Tab stops follow the two counts directly and come before any character ranges.
        if (tabCount > 0)
        {
            float[] tabStops = new float[tabCount];
            for (int x = 0; x < tabCount; x++)
            {
                tabStops[x] = BitConverter.ToSingle(data, index);
                index += DataSizes.oof;
            }
            format.SetTabStops(first, tabStops);
        }

        if (rangeCount > 0)
        {
            CharacterRange[] range = new CharacterRange[rangeCount];
            for (int x = 0; x < rangeCount; x++)
            {
                int rangeStart = BitConverter.ToInt32(data, index);
                index += DataSizes.ood;
                int rangeEnd = BitConverter.ToInt32(data, index);
                index += DataSizes.ood;
                // Each range is stored as a start and an end, changed here to start and length;
                // for example, 2 and 7 become start 2, length 5.
                range[x] = new CharacterRange(rangeStart, rangeEnd - rangeStart);
            }
            format.SetMeasurableCharacterRanges(range);
        }

        return format;
    }

    /// <summary>
    /// Decodes a brush object after skipping its first int; the brush type chooses the decoder, and
    /// unknown types return null, so ReadObject hands nothing to the table.
    /// </summary>
    private Brush ReadBrush(byte[] data, ref int index)
    {
        index += DataSizes.ood;
        BrushType brushType = (BrushType)BitConverter.ToInt32(data, index);
        index += DataSizes.ood;
        Brush brush = null;
        switch (brushType)
        {
            case BrushType.SolidBrush:
                Color color = ReadColor(data, ref index);
                brush = new SolidBrush(color);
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
            default:
                break;
        }
        return brush;
    }

    /// <summary>
    /// A hatch brush: the style, then the foreground color, then the background color.
    /// </summary>
    private Brush ReadHatchBrush(byte[] data, ref int index)
    {
        if (data == null)
        {
            throw new ArgumentNullException();
        }
        int len = DataSizes.ood;
        int hatch = BitConverter.ToInt32(data, index);
        index += len;
        HatchStyle hatchStyle = (HatchStyle)hatch;
        Color foreColor = ReadColor(data, ref index);
        Color backColor = ReadColor(data, ref index);
        HatchBrush brush = new HatchBrush(hatchStyle, foreColor, backColor);
        return brush;
    }

    /// <summary>
    /// Decodes a linear gradient: flags, wrap mode, the rectangle, four colors (only the first two
    /// become the start and end colors), then optional parts chosen by flag bits. Bit 2 reads a
    /// transform, bit 8 a blend, bit 4 a color blend (only while bytes remain), and bit 128 turns
    /// on gamma correction.
    /// </summary>
    private Brush ReadLinearGradientBrush(byte[] data, ref int index)
    {
        if (data == null)
        {
            throw new ArgumentNullException();
        }
        int num = 4;
        int len = DataSizes.ood;
        GradientBrushFlags gbr = ReadBrushFlags(data, ref index);
        WrapMode gWrapMode = ReadWrapMode(data, ref index);
        len = DataSizes.oof;
        RectangleF rect = ReadRectangle(data, ref index, len);
        Color[] bColor = new Color[num];
        for (int x = 0; x < num; x++)
        {
            bColor[x] = ReadColor(data, ref index);
        }
        LinearGradientBrush brush = new LinearGradientBrush(rect, bColor[0], bColor[1], 0f);
        Blend lineBlend = new Blend();
        // An empty Blend is set first so the brush has a plain blend even when no blend data
        // follows.
        brush.Blend = lineBlend;
        brush.WrapMode = gWrapMode;

        if (((int)gbr & 2) > 0)
        {
            Matrix matrix = ReadMatrix(data, ref index, len);
            brush.Transform = matrix;
        }
        if (((int)gbr & 8) > 0)
        {
            float[] positions;
            float[] factors;
            index = ReadBlend(data, index, DataSizes.oof, out positions, out factors);
            Blend blend = new Blend();
            blend.Factors = factors;
            blend.Positions = positions;
            brush.Blend = blend;
        }
        if (((int)gbr & 4) > 0 && index < data.Length)
        {
            ColorBlend cblend = ReadColorBlend(data, ref index, DataSizes.oof);
            brush.InterpolationColors = cblend;
        }
        brush.GammaCorrection = ((int)gbr & 128) > 0;
        return brush;
    }

    /// <summary>
    /// Decodes a path gradient: flags, wrap mode, center color, center point, the surround colors
    /// with their count, one skipped int, and the boundary path read by ReadPath. The optional
    /// matrix, blend, color blend and focus scales follow in that order. The focus scales skip one
    /// int before the point.
    /// </summary>
    private Brush ReadPathGradientBrush(byte[] data, ref int index)
    {
        if (data == null)
        {
            throw new ArgumentNullException();
        }
        GradientBrushFlags gbr = ReadBrushFlags(data, ref index);
        WrapMode gWrapMode = ReadWrapMode(data, ref index);
        Color centerColor = ReadColor(data, ref index);
        PointF center = ReadPoint(data, ref index, DataSizes.oof);
        int num = BitConverter.ToInt32(data, index);
        index += DataSizes.ood;

        Color[] bColor = new Color[num];
        for (int i = 0; i < num; i++)
        {
            bColor[i] = ReadColor(data, ref index);
        }
        index += DataSizes.ood;
        GraphicsPath gPath = ReadPath(data, ref index);
        PathGradientBrush brush = new PathGradientBrush(gPath.PathPoints, gWrapMode);
        brush.CenterColor = centerColor;
        brush.CenterPoint = center;
        brush.SurroundColors = bColor;
        brush.Blend = new Blend();
        if ((gbr & GradientBrushFlags.Matrix) != 0)
        {
            Matrix matrix = ReadMatrix(data, ref index, DataSizes.oof);
            brush.Transform = matrix;
        }
        if ((gbr & GradientBrushFlags.Blend) != 0)
        {
            float[] positions;
            float[] factors;
            index = ReadBlend(data, index, DataSizes.oof, out positions, out factors);
            Blend blend = new Blend();
            blend.Factors = factors;
            blend.Positions = positions;
            brush.Blend = blend;
        }
        if ((gbr & GradientBrushFlags.ColorBlend) != 0)
        {
            ColorBlend cblend = ReadColorBlend(data, ref index, DataSizes.oof);
            brush.InterpolationColors = cblend;
        }
        if ((gbr & GradientBrushFlags.FocusScales) != 0)
        {
            index += DataSizes.ood;
            PointF point = ReadPoint(data, ref index, DataSizes.oof);
            brush.FocusScales = point;
        }

        return brush;
    }

    /// <summary>
    /// Bit 0x2 of the texture flags means a transform comes before the image, so the matrix has to
    /// be read before ReadImage moves on to the image bytes.
    /// </summary>
    private Brush ReadTextureBrush(byte[] data, ref int index)
    {
        int brushflag = BitConverter.ToInt32(data, index);
        index += DataSizes.ood;
        bool bFlag = ((brushflag & 0x2) != 0);
        WrapMode mode = ReadWrapMode(data, ref index);
        Matrix matrix = null;
        if (bFlag)
        {
            matrix = ReadMatrix(data, ref index, DataSizes.oof);
        }
        Image img = ReadImage(data, ref index);
        TextureBrush tBrush = new TextureBrush(img, mode);
        if (bFlag)
        {
            tBrush.Transform = matrix;
        }
        return tBrush;
    }

    /// <summary>
    /// Bit 0x4000 of the record flags selects DataSizes.ooe for coordinate values; otherwise
    /// DataSizes.oof is used. Example: flags 0x4001 use ooe and flags 0x0001 use oof.
    /// </summary>
    private int GetValueSize(int flags)
    {
        if ((flags & 0x4000) == 0)
        {
            return DataSizes.oof;
        }
        return DataSizes.ooe;
    }

    private WrapMode ReadWrapMode(byte[] data, ref int index)
    {
        int wrapMode = BitConverter.ToInt32(data, index);
        index += DataSizes.ood;
        return (WrapMode)wrapMode;
    }

    private GradientBrushFlags ReadBrushFlags(byte[] data, ref int index)
    {
        int brushFlags = BitConverter.ToInt32(data, index);
        index += DataSizes.ood;
        return (GradientBrushFlags)brushFlags;
    }

    /// <summary>
    /// Reads a count, that many positions, then that many factors, and returns the index after the
    /// last factor instead of using a ref parameter. Array.Sort keeps each factor with its
    /// position: positions [1, 0] with factors [0.2, 0.8] become [0, 1] and [0.8, 0.2].
    /// </summary>
    private int ReadBlend(byte[] data, int index, int size, out float[] positions, out float[] factors)
    {
        int offset = index;
        int count = BitConverter.ToInt32(data, offset);
        offset += DataSizes.ood;
        positions = new float[count];
        factors = new float[count];
        for (int p = 0; p < count; p++)
        {
            positions[p] = __n4a44dc15364204a80fe80e90(data, offset, DataSizes.oof);
            offset += DataSizes.oof;
        }
        for (int p = 0; p < count; p++)
        {
            factors[p] = __n4a44dc15364204a80fe80e90(data, offset, DataSizes.oof);
            offset += DataSizes.oof;
        }
        Array.Sort(positions, factors);
        return offset;
    }

    /// <summary>
    /// Same pattern as ReadBlend with colors instead of factors: the positions are read at the
    /// given width, then one color each, sorted together by position.
    /// </summary>
    private ColorBlend ReadColorBlend(byte[] data, ref int index, int reserved)
    {
        int length = BitConverter.ToInt32(data, index);
        index += DataSizes.ood;
        float[] pos = new float[length];
        for (int i = 0; i < length; i++)
        {
            float tmp = __n4a44dc15364204a80fe80e90(data, index, reserved);
            index += reserved;
            pos[i] = tmp;
        }
        Color[] clrs = new Color[length];
        for (int i = 0; i < length; i++)
        {
            clrs[i] = ReadColor(data, ref index);
        }
        ColorBlend cBlend = new ColorBlend(length);
        Array.Sort(pos, clrs);
        cBlend.Positions = pos;
        cBlend.Colors = clrs;
        return cBlend;
    }

    /// <summary>
    /// A count of zero returns an empty array without reading.
    /// </summary>
    private PointF[] ReadPoints(byte[] data, ref int index, int count, int reserved)
    {
        PointF[] it = new PointF[count];
        for (int x = 0; x < count; x++)
        {
            it[x] = ReadPoint(data, ref index, reserved);
        }
        return it;
    }

    /// <summary>
    /// x is read before y, each at the given width, and the index ends just after y.
    /// </summary>
    private PointF ReadPoint(byte[] data, ref int index, int reserved)
    {
        float x, y;
        x = __n4a44dc15364204a80fe80e90(data, index, reserved);
        index += reserved;
        y = __n4a44dc15364204a80fe80e90(data, index, reserved);
        index += reserved;
        PointF pt = new PointF(x, y);
        return pt;
    }

    private RectangleF ReadRectangle(byte[] data, ref int index, int reserved)
    {
        float x, y, w, h;
        if (data == null)
        {
            throw new ArgumentNullException();
        }

        x = __n4a44dc15364204a80fe80e90(data, index, reserved);
        index += reserved;
        y = __n4a44dc15364204a80fe80e90(data, index, reserved);
        index += reserved;
        w = __n4a44dc15364204a80fe80e90(data, index, reserved);
        index += reserved;
        h = __n4a44dc15364204a80fe80e90(data, index, reserved);
        index += reserved;
        return new RectangleF(x, y, w, h);
    }

    /// <summary>
    /// The index is not moved; callers read this as a last field or advance the index themselves.
    /// </summary>
    private int ReadInt32(byte[] data, ref int index)
    {
        int result = BitConverter.ToInt32(data, index);
        return result;
    }

    /// <summary>
    /// Colors are stored as blue, green, red and alpha bytes. Example: bytes 0x10, 0x20, 0x30, 0xFF
    /// give alpha 255, red 0x30, green 0x20 and blue 0x10.
    /// </summary>
    private Color ReadColor(byte[] data, ref int index)
    {
        byte A, R, G, B;
        Color color;

        if (data == null)
        {
            throw new ArgumentNullException();
        }
        B = data[index++];
        G = data[index++];
        R = data[index++];
        A = data[index++];
        color = Color.FromArgb(A, R, G, B);
        return color;
    }

    /// <summary>
    /// Six elements in the order taken by the Matrix constructor: m11, m12, m21, m22, dx, dy.
    /// </summary>
    private Matrix ReadMatrix(byte[] data, ref int index, int reserved)
    {
        if (data == null)
        {
            throw new ArgumentNullException();
        }
        float[] matrix = new float[6];
        for (int num = 0; num < matrix.Length; num++)
        {
            float tmp = __n4a44dc15364204a80fe80e90(data, index, reserved);
            index += reserved;
            matrix[num] = tmp;
        }
        return new Matrix(matrix[0], matrix[1], matrix[2], matrix[3], matrix[4], matrix[5]);
    }

    /// <summary>
    /// The combine mode is the second byte of flags; for example, 0x0103 gives mode 1 for object 3.
    /// </summary>
    private CombineMode ReadCombineMode(int flags)
    {
        int combineMode = (flags >> 8) & 0xFF;
        return (CombineMode)combineMode;
    }

    private MatrixOrder ReadMatrixOrder(int flags)
    {
        if ((flags & 0x2000) != 0)
        {
            return MatrixOrder.Append;
        }
        return MatrixOrder.Prepend;
    }

    /// <summary>
    /// A count-prefixed list; a count of zero gives an empty array.
    /// </summary>
    private float[] ReadFloatArray(byte[] data, ref int index, int reserved)
    {
        if (data == null)
        {
            throw new ArgumentNullException();
        }

        int count = BitConverter.ToInt32(data, index);
        index += DataSizes.ood;
        float[] floats = new float[count];
        for (int num = 0; num < count; num++)
        {
            float tmp = __n4a44dc15364204a80fe80e90(data, index, reserved);
            index += reserved;
            floats[num] = tmp;
        }
        return floats;
    }

    /// <summary>
    /// One int is skipped, and then ReadPath skips one more of its own before the point count.
    /// </summary>
    private GraphicsPath ReadObjectPath(byte[] data, ref int index, int reserved)
    {
        if (data == null)
        {
            throw new ArgumentNullException();
        }
        index += DataSizes.ood;
        GraphicsPath path = ReadPath(data, ref index);
        return path;
    }

    /// <summary>
    /// Reads the node type and then its data: rectangle and path nodes carry data, empty and
    /// infinite nodes do not. An unknown node type returns null, which makes CombineRegion throw,
    /// and EmfProc's catch drops the record.
    /// </summary>
    private Region ReadRegionNode(byte[] data, ref int index, int reserved)
    {
        if (data == null)
        {
            throw new System.ArgumentNullException();
        }
        Region region = null;
        int regionInitState = BitConverter.ToInt32(data, index);
        index += DataSizes.ood;
        ObjectRegionInitState regionState = (ObjectRegionInitState)regionInitState;
        switch (regionState)
        {
            case ObjectRegionInitState.Rectangle:
                RectangleF rect = ReadRectangle(data, ref index, reserved);
                region = new Region(rect);
                break;

            case ObjectRegionInitState.GraphpicsPath:
                GraphicsPath path = ReadObjectPath(data, ref index, reserved);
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

            default:
                break;
        }
        return region;
    }

    /// <summary>
    /// Replace returns a clone of the second region and leaves the first alone; the other modes
    /// change the first region in place and return it. An unlisted mode returns the first region
    /// unchanged.
    /// </summary>
    private Region CombineRegion(Region region, Region region2, CombineMode combineMode)
    {
        if (region == null)
        {
            throw new ArgumentNullException();
        }
        if (region2 == null)
        {
            throw new ArgumentNullException();
        }
        switch (combineMode)
        {
            case CombineMode.Replace:
                region = region2.Clone();
                break;
            case CombineMode.Intersect:
                region.Intersect(region2);
                break;
            case CombineMode.Union:
                region.Union(region2);
                break;
            case CombineMode.Xor:
                region.Xor(region2);
                break;
            case CombineMode.Exclude:
                region.Exclude(region2);
                break;
            case CombineMode.Complement:
                region.Complement(region2);
                break;
            default:
                break;
        }

        return region;
    }

    /// <summary>
    /// The object id is the low byte, so ids range from 0 to 255.
    /// </summary>
    private int ReadObjectId(int flags)
    {
        return flags & 0xFF;
    }

    /// <summary>
    /// Bit 0x8000 means the record holds an inline color instead of a brush id.
    /// </summary>
    private bool IsColorFlag(int flags)
    {
        return (flags & 0x8000) > 0;
    }

    /// <summary>
    /// Bit 0x2000 selects winding; otherwise the fill mode is alternate.
    /// </summary>
    private FillMode ReadFillMode(int flags)
    {
        if ((flags & 0x2000) != 0)
        {
            return FillMode.Winding;
        }
        return FillMode.Alternate;
    }

    /// <summary>
    /// With the color bit set, a four-byte color is read and a new brush is made; otherwise a brush
    /// id is read and the brush is looked up in the table. The caller cannot tell the two apart;
    /// the overload below reports which case applied.
    /// </summary>
    private Brush ReadBrush(byte[] data, ref int index, int flags)
    {
        if (IsColorFlag(flags))
        {
            Color color = ReadColor(data, ref index);
            return new SolidBrush(color);
        }
        int brushId = BitConverter.ToInt32(data, index);
        index += DataSizes.ood;
        return Objects.tox(brushId);
    }

    private Brush ReadBrush(byte[] data, ref int index, int flags, out bool colored)
    {
        if (IsColorFlag(flags))
        {
            Color color = ReadColor(data, ref index);
            colored = true;
            return new SolidBrush(color);
        }
        int brushId = BitConverter.ToInt32(data, index);
        index += DataSizes.ood;
        colored = false;
        return Objects.tox(brushId);
    }

    /// <summary>
    /// Four integers in x, y, width, height order, used only by the EMF header.
    /// </summary>
    private Rectangle ReadIntRectangle(byte[] data, ref int index)
    {
        int len = DataSizes.ood;
        int x = BitConverter.ToInt32(data, index);
        index += len;
        int y = BitConverter.ToInt32(data, index);
        index += len;
        int width = BitConverter.ToInt32(data, index);
        index += len;
        int height = BitConverter.ToInt32(data, index);
        index += len;
        return new Rectangle(x, y, width, height);
    }

    /// <summary>
    /// Only NaN components are rejected; zero, negative and infinite sizes pass.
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
    /// Re-encodes a non-PNG bitmap through a codec chosen by MIME type with quality 100. It returns
    /// null when the image is not a bitmap, is already PNG, no codec matches or saving fails. The
    /// caller owns and disposes any stream returned.
    /// </summary>
    private MemoryStream ConvertImageToStream(Image image)
    {
        if (image == null || !(image is Bitmap) || image.RawFormat.Equals(ImageFormat.Png))
        {
            return null;
        }
        MemoryStream stream = new MemoryStream();
        EncoderParameter quality = new EncoderParameter(System.Drawing.Imaging.Encoder.Quality, (byte)100);
        EncoderParameters parameters = new EncoderParameters(1);
        parameters.Param[0] = quality;
        ImageCodecInfo[] encoders = ImageCodecInfo.GetImageEncoders();
        ImageCodecInfo encoder = null;
        foreach (ImageCodecInfo codec in encoders)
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
    /// The range U+0900 to U+097F is the Devanagari Unicode block; one character from it is enough
    /// for DrawString to draw the whole string as a path.
    /// </summary>
    private bool ContainsDevanagari(string text)
    {
        foreach (char ch in text)
        {
            if (ch >= 0x900 && ch <= 0x97F)
            {
                return true;
            }
        }
        return false;
    }
    #endregion
}

/*
 * Replays EMF+ metafile records onto a PDF canvas. GDI+ calls EnumerateRecord once per record
 * through the delegate from CreateEnumerationProc. EnumerateRecord copies the record bytes, lets
 * PlayDualModeRecord pass plain EMF records to base playback while a GetDC span is active, and
 * dispatches EMF+ records to handlers. The handlers parse the payload and forward shapes, text,
 * images, clipping and transforms to the PdfCanvas2 returned by oud(). Object records build pens,
 * brushes, paths, regions, images, fonts and string formats and store them in a lazily created
 * table keyed by the flags' low byte, so a drawing record can only use objects defined by earlier
 * Object records. Save and BeginContainer store state under a stack index that Restore and
 * EndContainer later read back.
 */
using System;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Drawing.Imaging;
using System.Drawing.Text;
using System.IO;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;
using System.Text;
using BrushType = LanvoDex.Graphics.Images.Metafiles.BrushType;
using GradientBrushFlags = LanvoDex.Graphics.Images.Metafiles.GradientBrushFlags;
using ObjectImageFormat = LanvoDex.Graphics.Images.Metafiles.ObjectImageFormat;
using ObjectRegionInitState = LanvoDex.Graphics.Images.Metafiles.ObjectRegionInitState;
using ObjectType = LanvoDex.Graphics.Images.Metafiles.ObjectType;
using PenFlags = LanvoDex.Graphics.Images.Metafiles.PenFlags;
using PdfFillMode = LanvoDex.Graphics.PdfFillMode;
using PdfFontBase = LanvoDex.Graphics.PdfFontBase;
using PdfTrueTypeFont = LanvoDex.Graphics.PdfTrueTypeFont;
using PdfUnitConvertor = LanvoDex.Graphics.PdfUnitConvertor;

/// <summary>
/// Holds the parse state for one playback: the object table, the metafile type, the dual-mode flag,
/// the last custom end-cap path and the first-fill flag. These fields carry over from one record to
/// the next, so record order matters.
/// </summary>
internal class PdfMetafileRenderer : GdiCoordinateHelper
{
    /// <summary>
    /// Compared with the lowercased record font name in DrawString, but only for text that
    /// FontTextHelper flags and that PdfTrueTypeFont cannot lay out, to redirect it to a cached
    /// private font family.
    /// </summary>
    private const string ComplexScriptFontName = "";
    /// <summary>
    /// Compared with the lowercased font name on every DrawString record; a match remaps the font
    /// to a cached private family or to a width-matched FallbackFontName font.
    /// </summary>
    private const string CachedFontName = "";
    /// <summary>
    /// Compared with the lowercased font name when a DrawString has no format and a zero-size
    /// layout; a match runs the point-size growth loop before drawing.
    /// </summary>
    private const string ScaledFontName = "";
    /// <summary>
    /// Family name used to build a replacement Font whenever no cached family matches; the layout Y
    /// is then shifted by AdjustBaseline so the new font sits on the same baseline.
    /// </summary>
    private const string FallbackFontName = "";

    /// <summary>
    /// Created on first use by ObjectTable and disposed in Dispose2. It holds the metafile objects
    /// keyed by id and also the saved states and containers keyed by stack index.
    /// </summary>
    private MetafileObjectTable objectTable;
    private PdfUnitConvertor horizontalConvertor;
    private PdfUnitConvertor verticalConvertor;
    /// <summary>
    /// Set only by the type-and-size constructor; PlayDualModeRecord compares it with EmfPlusDual
    /// to decide whether a GetDC record starts an EMF span.
    /// </summary>
    private MetafileType metafileType;
    /// <summary>
    /// True from a GetDC record in a non-dual metafile until the next record outside the EMF record
    /// range; while set, EMF records go to base playback.
    /// </summary>
    private bool playEmfRecords;
    /// <summary>
    /// Cap outline of the most recently parsed pen with a custom end cap. ReadPen resets it for
    /// every pen, and DrawCurve passes its points to the canvas.
    /// </summary>
    private GraphicsPath customCapPath;
    /// <summary>
    /// Starts true; FillRects clears it the first time it drops a fill (see FillRects for the
    /// test).
    /// </summary>
    private bool isFirstFill;

    /// <summary>
    /// Reports the metafile type given to the constructor; PlayDualModeRecord uses it to decide
    /// whether a GetDC record starts an EMF span.
    /// </summary>
    [SpecialName]
    public override MetafileType __n6b51d431df5d7f141cbececc()
    {
        return metafileType;
    }

    /// <summary>
    /// Creates the table on first access, so a metafile that defines no objects allocates none.
    /// After Dispose2 nulls the field, the next access would create a fresh, empty table.
    /// </summary>
    private MetafileObjectTable ObjectTable
    {
        get
        {
            if (objectTable == null)
            {
                objectTable = new MetafileObjectTable();
            }
            return objectTable;
        }
    }

    /// <summary>
    /// Stores the metafile type for dual-mode detection; the base is built from the size alone.
    /// </summary>
    public PdfMetafileRenderer(MetafileType type, SizeF size)
        : base(size)
    {
        isFirstFill = true;
        metafileType = type;
        horizontalConvertor = new PdfUnitConvertor(size.Width);
        verticalConvertor = new PdfUnitConvertor(size.Height);
    }

    /// <summary>
    /// Draws onto an existing canvas. metafileType keeps its default value here, so the GetDC check
    /// in PlayDualModeRecord compares that default with EmfPlusDual.
    /// </summary>
    public PdfMetafileRenderer(PdfCanvas2 canvas, SizeF size)
        : base(canvas)
    {
        isFirstFill = true;
        horizontalConvertor = new PdfUnitConvertor(size.Width);
        verticalConvertor = new PdfUnitConvertor(size.Height);
    }

    /// <summary>
    /// Disposes the base first, then the object table and the custom cap path, nulling each so a
    /// second call skips them.
    /// </summary>
    public override void Dispose2()
    {
        base.Dispose2();
        if (objectTable != null)
        {
            objectTable.Dispose();
            objectTable = null;
        }
        if (customCapPath != null)
        {
            customCapPath.Dispose();
            customCapPath = null;
        }
    }

    /// <summary>
    /// Hands GDI+ the callback that receives every record during metafile enumeration.
    /// </summary>
    protected override Graphics.EnumerateMetafileProc CreateEnumerationProc()
    {
        return new Graphics.EnumerateMetafileProc(EnumerateRecord);
    }

    /// <summary>
    /// Called once per record. The payload is copied into a fresh managed array of dataSize bytes;
    /// when dataPointer is zero the array stays zero-filled, so handlers always get an array,
    /// possibly empty.
    /// </summary>
    private bool EnumerateRecord(EmfPlusRecordType recordType, int flags, int dataSize, IntPtr dataPointer, PlayRecordCallback callback)
    {
        byte[] data = new byte[dataSize];
        if (dataPointer != IntPtr.Zero)
        {
            Marshal.Copy(dataPointer, data, 0, dataSize);
        }
        // Runs on every record before dispatch; see PlayDualModeRecord for when it forwards a
        // record.
        PlayDualModeRecord(recordType, flags, dataSize, dataPointer, callback);
        // Any exception from a handler is swallowed: the null checks, the CheckCount range checks,
        // array overruns and the unknown-record exception. The record is dropped and true is still
        // returned, so enumeration moves on to the next record.
        try
        {
            // The plain EMF header and EOF are tested before the EMF+ switch. EMF EOF and EMF+
            // EndOfFile both end in FinishMetafile, while the two header kinds have separate
            // handlers.
            if (recordType == EmfPlusRecordType.EmfHeader)
            {
                ProcessEmfHeader(data);
            }
            else if (recordType == EmfPlusRecordType.EmfEof)
            {
                FinishMetafile();
            }
            else
            {
                switch (recordType)
                {
                    case EmfPlusRecordType.Header:
                        ProcessHeader(data, flags);
                        break;
                    case EmfPlusRecordType.EndOfFile:
                        FinishMetafile();
                        break;
                    case EmfPlusRecordType.Object:
                        ReadObject(data, flags);
                        break;
                    case EmfPlusRecordType.Clear:
                        Clear(data);
                        break;
                    case EmfPlusRecordType.FillRects:
                        FillRects(data, flags);
                        break;
                    case EmfPlusRecordType.DrawRects:
                        DrawRects(data, flags);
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
                        SaveState(data);
                        break;
                    case EmfPlusRecordType.Restore:
                        RestoreState(data);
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
                    case EmfPlusRecordType.SetPageTransform:
                        // The page transform is applied only while oud().wbk() is false, and
                        // way(true) is called on the canvas before SetPageTransform runs.
                        if (!oud().wbk())
                        {
                            oud().way(true);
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
                    // These record kinds, and any kind not listed, go to the base class's record
                    // overload. A false return raises an exception that the catch below swallows,
                    // so the record is simply skipped.
                    case EmfPlusRecordType.Comment:
                    case EmfPlusRecordType.GetDC:
                    case EmfPlusRecordType.MultiFormatStart:
                    case EmfPlusRecordType.MultiFormatSection:
                    case EmfPlusRecordType.MultiFormatEnd:
                    default:
                        if (!__n6b51d431df5d7f141cbececc(recordType, flags, dataSize, dataPointer, callback))
                        {
                            throw new Exception("GDIPlus API Likely added a new record type which this version of the Graphics object cannot parse. Update LanvoDex.Graphics.GDI.");
                        }
                        break;
                }
            }
        }
        catch
        {
        }
        return true;
    }

    private void ProcessHeader(byte[] data, int flags)
    {
        // Only a header unit other than Display and a scale other than 1 are passed to the canvas;
        // ouk() and oui() come from the base class.
        if (ouk() != GraphicsUnit.Display)
        {
            oud().way(ouk());
        }
        if (oui() != 1f)
        {
            oud().wau(oui());
        }
    }

    /// <summary>
    /// Reads the bounds rectangle, skips the frame rectangle and ten Int32 fields, then derives a
    /// translation and a per-axis scale that map the bounds onto the target size. Example: bounds
    /// (10,20,200,100), wbl() false and a canvas size of 402 by 202. The size grows to 201 by 101,
    /// scaleX is 402/201 = 2, scaleY is 202/101 = 2, and the translation is (-8,-18).
    /// </summary>
    private void ProcessEmfHeader(byte[] data)
    {
        if (data == null)
        {
            throw new ArgumentNullException("record data can't be null.");
        }
        int intSize = MetafileSizes.ots;
        int offset = 0;
        Rectangle bounds = ReadRectangle(data, ref offset);
        ReadRectangle(data, ref offset);
        // Advances past ten Int32 header fields; their values are discarded.
        for (int i = 0; i < 10; i++)
        {
            BitConverter.ToInt32(data, offset);
            offset += intSize;
        }
        PointF origin = bounds.Location;
        // A bounds rectangle with a nonzero origin is widened by one unit on each axis and moved
        // to (0,0). origin keeps the first corner for the steps below.
        if (origin != PointF.Empty)
        {
            bounds.Width += 1;
            bounds.Height += 1;
            bounds.Location = Point.Empty;
        }
        // When wbl() is true the target is the bounds size itself, so the width scale stays 1.
        SizeF targetSize = oud().wbl() ? (SizeF)bounds.Size : oud().wbc().Size;
        float scaleX = 1f;
        float scaleY = 1f;
        if (targetSize.Width != bounds.Width)
        {
            scaleX = targetSize.Width / bounds.Width;
        }
        // Unlike the width test, this comparison adds origin.Y to the target height; for a zero
        // origin it matches the width rule.
        if (targetSize.Height + origin.Y != bounds.Height)
        {
            scaleY = targetSize.Height / bounds.Height;
        }
        PointF translation = PointF.Empty;
        // A negative origin coordinate recomputes that axis's scale so the span of target plus
        // origin fills the bounds. The translation -origin + 2 moves the bounds corner to (2,2).
        if (origin != PointF.Empty)
        {
            if (origin.X < 0f)
            {
                scaleX = 1f;
                if (targetSize.Width + origin.X != bounds.Width)
                {
                    scaleX = (targetSize.Width + origin.X) / bounds.Width;
                }
            }
            if (origin.Y < 0f)
            {
                scaleY = 1f;
                if (targetSize.Height + origin.Y != bounds.Height)
                {
                    scaleY = (targetSize.Height + origin.Y) / bounds.Height;
                }
            }
            translation = new PointF(-origin.X + 2f, -origin.Y + 2f);
        }
        // The transform is applied only when neither origin coordinate is negative; with a
        // negative one, the computed scale and translation are dropped. Example: origin (-10,-5)
        // yields translation (12,7), but no call is made.
        if (origin.X >= 0f && origin.Y >= 0f)
        {
            oud().wau(translation, new SizeF(scaleX, scaleY));
        }
        FinishHeader();
    }

    private void FinishHeader()
    {
        oud().wby();
    }

    private void FinishMetafile()
    {
        oud().wbz();
    }

    /// <summary>
    /// Skipped entirely when wbl() is true, matching EndContainer, so begins and ends stay paired.
    /// Reads destination and source rectangles as full floats and takes the source unit from the
    /// whole flags value. The new container is filed under the record's stack index.
    /// </summary>
    private void BeginContainer(byte[] data, int flags)
    {
        if (oud().wbl())
        {
            return;
        }
        if (data == null)
        {
            throw new ArgumentNullException("record data can't be null.");
        }
        int offset = 0;
        int floatSize = MetafileSizes.otu;
        RectangleF destRect = ReadRectangleF(data, ref offset, floatSize);
        RectangleF srcRect = ReadRectangleF(data, ref offset, floatSize);
        GraphicsUnit srcUnit = (GraphicsUnit)flags;
        GraphicsContainer container = oud().wau(destRect, srcRect, srcUnit);
        // PeekInt32 does not advance offset; the stack index is the last field read, so nothing
        // follows it.
        int stackIndex = PeekInt32(data, ref offset);
        ObjectTable.__nd4735e3a265e16eee03f5971(stackIndex, (object)container);
    }

    /// <summary>
    /// Not gated by wbl(), unlike BeginContainer; here the stack index is the first and only
    /// payload field.
    /// </summary>
    private void BeginContainerNoParams(byte[] data)
    {
        if (data == null)
        {
            throw new ArgumentNullException("record data can't be null.");
        }
        GraphicsContainer container = oud().wbt();
        int offset = 0;
        int stackIndex = PeekInt32(data, ref offset);
        ObjectTable.__nd4735e3a265e16eee03f5971(stackIndex, (object)container);
    }

    private void Clear(byte[] data)
    {
        if (data == null)
        {
            throw new ArgumentNullException("record data can't be null.");
        }
        int offset = 0;
        // The payload is a single BGRA color that is handed to the canvas.
        Color color = ReadColor(data, ref offset);
        oud().wau(color);
    }

    /// <summary>
    /// The pen comes from the table by the flags' object id; if that id holds no Pen, the record
    /// draws nothing. Start and sweep angles are fixed otu-sized values, while the bounds use the
    /// coordinate size chosen by the flags.
    /// </summary>
    private void DrawArc(byte[] data, int flags)
    {
        if (data == null)
        {
            throw new ArgumentNullException("Record data can't be null.");
        }
        Pen pen = ObjectTable.ubu(GetObjectId(flags)) as Pen;
        if (pen != null)
        {
            int size = MetafileSizes.otu;
            int offset = 0;
            float startAngle = __n4a44dc15364204a80fe80e90(data, offset, size);
            offset += size;
            float sweepAngle = __n4a44dc15364204a80fe80e90(data, offset, size);
            offset += size;
            size = GetCoordinateSize(flags);
            RectangleF bounds = ReadRectangleF(data, ref offset, size);
            oud().way(pen, bounds, startAngle, sweepAngle);
        }
    }

    /// <summary>
    /// An Int32 point count precedes the points; ReadPoints checks that count against the remaining
    /// bytes before allocating.
    /// </summary>
    private void DrawBeziers(byte[] data, int flags)
    {
        if (data == null)
        {
            throw new ArgumentNullException("Record data can't be null.");
        }
        Pen pen = ObjectTable.ubu(GetObjectId(flags)) as Pen;
        if (pen != null)
        {
            int offset = 0;
            int size = MetafileSizes.ots;
            int count = BitConverter.ToInt32(data, offset);
            offset += size;
            size = GetCoordinateSize(flags);
            PointF[] points = ReadPoints(data, ref offset, count, size);
            oud().wba(pen, points);
        }
    }

    /// <summary>
    /// Tension is read with the Int32 width ots rather than otu, and the fill mode is always
    /// Winding. Unlike the other pen records, a missing Pen still reaches the canvas, as null.
    /// </summary>
    private void DrawClosedCurve(byte[] data, int flags)
    {
        Pen pen = ObjectTable.ubu(GetObjectId(flags)) as Pen;
        int offset = 0;
        float tension = __n4a44dc15364204a80fe80e90(data, offset, MetafileSizes.ots);
        offset += MetafileSizes.ots;
        int count = BitConverter.ToInt32(data, offset);
        offset += MetafileSizes.ots;
        PointF[] points = ReadPoints(data, ref offset, count, GetCoordinateSize(flags));
        PdfFillMode fillMode = PdfFillMode.Winding;
        oud().wau(pen, points, tension, fillMode);
    }

    /// <summary>
    /// Layout: tension, segment offset, an Int32 that is skipped, the point count, then the points.
    /// The segment offset is truncated to int, and the segment count passed is always 1.
    /// </summary>
    private void DrawCurve(byte[] data, int flags)
    {
        if (data == null)
        {
            throw new ArgumentNullException("record data can't be null.");
        }
        Pen pen = ObjectTable.ubu(GetObjectId(flags)) as Pen;
        int offset = 0;
        float tension = __n4a44dc15364204a80fe80e90(data, offset, MetafileSizes.ots);
        offset += MetafileSizes.ots;
        float segmentOffset = __n4a44dc15364204a80fe80e90(data, offset, MetafileSizes.ots);
        offset += MetafileSizes.ots;
        offset += MetafileSizes.ots;
        int count = BitConverter.ToInt32(data, offset);
        offset += MetafileSizes.ots;
        PointF[] points = ReadPoints(data, ref offset, count, GetCoordinateSize(flags));
        // customCapPath belongs to whichever pen was parsed last, not necessarily this record's
        // pen; it is null when that pen had no custom end cap.
        PointF[] capPoints = null;
        if (customCapPath != null)
        {
            capPoints = customCapPath.PathPoints;
        }
        oud().wau(pen, points, capPoints, (int)segmentOffset, 1, tension);
    }

    private void DrawEllipse(byte[] data, int flags)
    {
        if (data == null)
        {
            throw new ArgumentNullException("record data can't be null");
        }
        Pen pen = ObjectTable.ubu(GetObjectId(flags)) as Pen;
        if (pen != null)
        {
            int offset = 0;
            int size = GetCoordinateSize(flags);
            RectangleF ellipseBounds = ReadRectangleF(data, ref offset, size);
            oud().wau(pen, ellipseBounds);
        }
    }

    /// <summary>
    /// Field order: image-attributes id, source unit, source rectangle in full floats, then
    /// destination rectangle in the flags' coordinate size. A missing image ends the record early.
    /// </summary>
    private void DrawImage(byte[] data, int flags)
    {
        if (data == null)
        {
            throw new ArgumentNullException("record data can't be null.");
        }
        Image image = ObjectTable.ubu(GetObjectId(flags)) as Image;
        if (image == null)
        {
            return;
        }
        int offset = 0;
        int size = MetafileSizes.ots;
        int attributesId = BitConverter.ToInt32(data, offset);
        if (attributesId >= 0)
        {
            ObjectTable.ubu(attributesId);
        }
        offset += size;
        GraphicsUnit srcUnit = (GraphicsUnit)BitConverter.ToInt32(data, offset);
        offset += size;
        size = MetafileSizes.otu;
        RectangleF srcRect = ReadRectangleF(data, ref offset, size);
        size = GetCoordinateSize(flags);
        RectangleF destRect = ReadRectangleF(data, ref offset, size);
        // A Bitmap that is not PNG is re-encoded as JPEG at quality 100; the decoded copy is
        // drawn, then disposed with its stream. PNGs, metafiles and failed encodes draw the table
        // image directly.
        MemoryStream stream = ToJpegStream(image);
        if (stream != null)
        {
            Image jpegImage = Image.FromStream(stream);
            oud().wau(jpegImage, destRect, srcRect, srcUnit);
            jpegImage.Dispose();
            stream.Dispose();
            return;
        }
        oud().wau(image, destRect, srcRect, srcUnit);
    }

    /// <summary>
    /// Same as DrawImage except that the destination is a point list and the looked-up
    /// ImageAttributes, or null for a negative id, is passed to the canvas.
    /// </summary>
    private void DrawImagePoints(byte[] data, int flags)
    {
        if (data == null)
        {
            throw new ArgumentNullException("record data can't be null.");
        }
        Image image = ObjectTable.ubu(GetObjectId(flags)) as Image;
        if (image == null)
        {
            return;
        }
        int offset = 0;
        int size = MetafileSizes.ots;
        int attributesId = BitConverter.ToInt32(data, offset);
        offset += size;
        ImageAttributes attributes = null;
        if (attributesId >= 0)
        {
            attributes = ObjectTable.ubu(attributesId) as ImageAttributes;
        }
        GraphicsUnit srcUnit = (GraphicsUnit)BitConverter.ToInt32(data, offset);
        offset += size;
        size = MetafileSizes.otu;
        RectangleF srcRect = ReadRectangleF(data, ref offset, size);
        // The point count follows the source rectangle; offset advances by otu here because size
        // was last set to otu.
        int count = BitConverter.ToInt32(data, offset);
        offset += size;
        size = GetCoordinateSize(flags);
        PointF[] points = ReadPoints(data, ref offset, count, size);
        MemoryStream stream = ToJpegStream(image);
        if (stream != null)
        {
            Image jpegImage = Image.FromStream(stream);
            oud().wau(jpegImage, points, srcRect, srcUnit, attributes);
            jpegImage.Dispose();
            stream.Dispose();
            return;
        }
        oud().wau(image, points, srcRect, srcUnit, attributes);
    }

    private void DrawLines(byte[] data, int flags)
    {
        if (data == null)
        {
            throw new ArgumentNullException("Record data can't be null.");
        }
        Pen pen = ObjectTable.ubu(GetObjectId(flags)) as Pen;
        if (pen != null)
        {
            int offset = 0;
            int size = MetafileSizes.ots;
            int count = BitConverter.ToInt32(data, offset);
            offset += size;
            size = GetCoordinateSize(flags);
            PointF[] points = ReadPoints(data, ref offset, count, size);
            oud().wau(pen, points);
        }
    }

    private void DrawPath(byte[] data, int flags)
    {
        if (data == null)
        {
            throw new ArgumentNullException("record data can't be null.");
        }
        // The pen id is the first payload Int32, while the path id comes from the flags; both must
        // resolve to the right type for anything to draw.
        int penId = BitConverter.ToInt32(data, 0);
        Pen pen = ObjectTable.ubu(penId) as Pen;
        GraphicsPath path = ObjectTable.ubu(GetObjectId(flags)) as GraphicsPath;
        if (pen != null && path != null)
        {
            oud().wau(pen, path);
        }
    }

    /// <summary>
    /// Same layout as DrawArc: float angles at otu size, then bounds in the flags' coordinate size;
    /// a pen-less id draws nothing.
    /// </summary>
    private void DrawPie(byte[] data, int flags)
    {
        if (data == null)
        {
            throw new ArgumentNullException("Record data can't be null.");
        }
        Pen pen = ObjectTable.ubu(GetObjectId(flags)) as Pen;
        if (pen != null)
        {
            int offset = 0;
            int size = MetafileSizes.otu;
            float startAngle = __n4a44dc15364204a80fe80e90(data, offset, size);
            offset += size;
            float sweepAngle = __n4a44dc15364204a80fe80e90(data, offset, size);
            offset += size;
            size = GetCoordinateSize(flags);
            RectangleF bounds = ReadRectangleF(data, ref offset, size);
            oud().wau(pen, bounds, startAngle, sweepAngle);
        }
    }

    private void DrawRects(byte[] data, int flags)
    {
        if (data == null)
        {
            throw new ArgumentNullException("record data can't be null.");
        }
        Pen pen = ObjectTable.ubu(GetObjectId(flags)) as Pen;
        if (pen != null)
        {
            int offset = 0;
            int size = MetafileSizes.ots;
            int count = BitConverter.ToInt32(data, offset);
            offset += size;
            size = GetCoordinateSize(flags);
            // CheckCount sizes each rectangle as four coordinates, so a count too large for the
            // payload throws before the array is allocated. Example: size 4 with 30 bytes left
            // makes count 2 need 32 bytes, and it throws.
            CheckCount(data, offset, count, 4 * size);
            RectangleF[] rectangles = new RectangleF[count];
            for (int i = 0; i < count; i++)
            {
                rectangles[i] = ReadRectangleF(data, ref offset, size);
            }
            oud().wau(pen, rectangles);
        }
    }

    /// <summary>
    /// Reads the brush, string-format id, character count, layout rectangle and UTF-16 text, then
    /// may swap the font before drawing. Text flagged by FontTextHelper that the PDF font cannot
    /// lay out goes to a cached private family or to FallbackFontName with a baseline shift. A font
    /// named CachedFontName is always remapped the same way, with a bold width-matching loop on
    /// fallback. Devanagari text is drawn as a filled glyph path; other text goes to the canvas
    /// with or without its format.
    /// </summary>
    private void DrawString(byte[] data, int flags)
    {
        if (data == null)
        {
            throw new ArgumentNullException("Record data can't be null.");
        }
        int offset = 0;
        int floatSize = MetafileSizes.otu;
        bool useGlyphPath = false;
        bool ownsBrush;
        // The font id is in the flags; the brush comes from the payload, either as an inline color
        // or as an id, depending on the solid-color bit.
        Font font = ObjectTable.ubs(GetObjectId(flags));
        Brush brush = ReadBrush(data, ref offset, flags, out ownsBrush);
        // Clears the canvas flag that the cached-family branches below set to true, so each string
        // starts with it false.
        oud().wba(false);
        int formatId = BitConverter.ToInt32(data, offset);
        offset += MetafileSizes.ots;
        StringFormat format = null;
        if (formatId >= 0)
        {
            format = ObjectTable.ubu(formatId) as StringFormat;
        }
        int length = BitConverter.ToInt32(data, offset);
        offset += MetafileSizes.ots;
        RectangleF layout = ReadRectangleF(data, ref offset, floatSize);
        // The count is in characters, two UTF-16 bytes each: a count of 5 reads 10 bytes.
        char[] chars = Encoding.Unicode.GetChars(data, offset, length * 2);
        string text = new string(chars);

        if (FontTextHelper.__ne7f6c011776e8db7cd330b54(text))
        {
            PdfFontBase pdfFont = new PdfTrueTypeFont(font);
            if (!pdfFont.GetLineInFont(text))
            {
                // Right-to-left text always falls back to FallbackFontName, without trying the
                // cached families.
                if (format != null && (format.FormatFlags & StringFormatFlags.DirectionRightToLeft) != 0)
                {
                    Font original = font.Clone() as Font;
                    font = new Font(FallbackFontName, font.Size, font.Style);
                    AdjustBaseline(original, font, ref layout);
                    original.Dispose();
                }
                else if (font.Name.ToLower().Equals(ComplexScriptFontName))
                {
                    // The lookup first tries the lowercased OriginalFontName plus the style suffix
                    // from oud().way(style), then the bare name. The first hit supplies
                    // Families[0] of its private collection.
                    string fontName = font.OriginalFontName.ToLowerInvariant();
                    string styledName = string.Concat(fontName, oud().way(font.Style));
                    if (oud().wbo().Count > 0 && oud().wbo().ContainsKey(styledName))
                    {
                        CachedFontFamily cachedFamily = oud().wbo()[styledName];
                        PrivateFontCollection collection = cachedFamily.ahxf();
                        font = new Font(collection.Families[0], font.Size, font.Style);
                        oud().wba(true);
                    }
                    else if (oud().wbo().Count > 0 && oud().wbo().ContainsKey(fontName))
                    {
                        CachedFontFamily cachedFamily = oud().wbo()[fontName];
                        PrivateFontCollection collection = cachedFamily.ahxf();
                        font = new Font(collection.Families[0], font.Size, font.Style);
                        oud().wba(true);
                    }
                    else
                    {
                        Font original = font.Clone() as Font;
                        font = new Font(FallbackFontName, font.Size, font.Style);
                        AdjustBaseline(original, font, ref layout);
                        original.Dispose();
                    }
                }
            }
            // Set only inside this branch, so Devanagari text not flagged by FontTextHelper is
            // drawn as ordinary text.
            useGlyphPath = ContainsDevanagari(text);
        }

        if (font.Name.ToLower().Equals(CachedFontName))
        {
            string fontName = font.OriginalFontName.ToLowerInvariant();
            string styledName = string.Concat(fontName, oud().way(font.Style));
            if (oud().wbo().Count > 0 && oud().wbo().ContainsKey(styledName))
            {
                CachedFontFamily cachedFamily = oud().wbo()[styledName];
                PrivateFontCollection collection = cachedFamily.ahxf();
                font = new Font(collection.Families[0], font.Size, font.Style);
                oud().wba(true);
            }
            else if (oud().wbo().Count > 0 && oud().wbo().ContainsKey(fontName))
            {
                CachedFontFamily cachedFamily = oud().wbo()[fontName];
                PrivateFontCollection collection = cachedFamily.ahxf();
                font = new Font(collection.Families[0], font.Size, font.Style);
                oud().wba(true);
            }
            else
            {
                // The clone keeps the first font's metrics for AdjustBaseline and MeasureText
                // after font is reassigned; the finally disposes it even if measuring throws.
                Font original = font.Clone() as Font;
                try
                {
                    font = new Font(FallbackFontName, font.Size, font.Style);
                    AdjustBaseline(original, font, ref layout);
                    SizeF originalSize = MeasureText(text, original, null);
                    SizeF replacementSize = MeasureText(text, font, null);
                    // For a bold replacement more than 0.75 points wider, the size drops by 0.01
                    // per pass until the gap is below 0.75. Example: the first font measures 100
                    // pt and the replacement 101.2 pt; the size keeps shrinking until the
                    // replacement measures under 100.75 pt.
                    if ((font.Style & FontStyle.Bold) == FontStyle.Bold && replacementSize.Width - originalSize.Width > 0.75)
                    {
                        float fontSize = font.Size;
                        while (replacementSize.Width - originalSize.Width >= 0.75)
                        {
                            fontSize -= 0.01f;
                            font = new Font(font.Name, fontSize, font.Style);
                            replacementSize = MeasureText(text, font, null);
                        }
                    }
                }
                finally
                {
                    if (original != null)
                    {
                        original.Dispose();
                    }
                }
            }
        }

        // Devanagari text becomes a path filled with the brush, so the output holds outlines
        // rather than font text; the path is disposed after the call.
        if (useGlyphPath)
        {
            GraphicsPath path = new GraphicsPath();
            path.AddString(text, font.FontFamily, (int)font.Style, font.Size, layout, format);
            oud().wau(brush, path);
            path.Dispose();
        }
        else if (format != null && font != null && IsValidRect(layout))
        {
            oud().wau(text, font, brush, layout, format);
        }
        else if (font != null && IsValidRect(layout))
        {
            // Only for a zero-size layout with the ScaledFontName font. padding is the GDI string
            // height minus font.Height, so the loop compares the PDF height with the starting
            // font.Height. Example: a starting font.Height of 15 and a PDF height of 13.8 grow the
            // size in 0.5 steps until the PDF height reaches 15.
            if (layout.Width == 0f && layout.Height == 0f && font.Name.ToLower().Equals(ScaledFontName))
            {
                using (Bitmap bitmap = new Bitmap(1, 1))
                {
                    using (Graphics graphics = Graphics.FromImage(bitmap))
                    {
                        SizeF gdiSize = graphics.MeasureString(text, font);
                        SizeF pdfSize = new PdfTrueTypeFont(font).MeasureString(text);
                        float padding = gdiSize.Height - font.Height;
                        while (gdiSize.Height - padding > pdfSize.Height)
                        {
                            float fontSize = font.Size + 0.5f;
                            font = new Font(font.Name, fontSize, font.Style);
                            pdfSize = new PdfTrueTypeFont(font).MeasureString(text);
                        }
                    }
                }
            }
            oud().wau(text, font, brush, layout);
        }

        // Only the solid-color brush created by ReadBrush is disposed; brushes from the table stay
        // with the table.
        if (ownsBrush)
        {
            brush.Dispose();
            brush = null;
        }
    }

    /// <summary>
    /// Measures the whole string as one character range on a 96-dpi bitmap, in point units, inside
    /// an unbounded layout box. The width gets twice the left offset added: X 1.5 and width 40 give
    /// 43. Null or empty text returns SizeF.Empty, and a supplied format has its measurable ranges
    /// replaced.
    /// </summary>
    internal SizeF MeasureText(string text, Font font, StringFormat format)
    {
        if (text == null || text.Length == 0)
        {
            return SizeF.Empty;
        }
        bool ownsFormat = false;
        CharacterRange[] ranges = new CharacterRange[] { new CharacterRange(0, text.Length) };
        RectangleF bounds = default(RectangleF);
        if (format == null)
        {
            ownsFormat = true;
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

    private StringFormat CreateMeasureFormat()
    {
        // The typographic base drops GDI's default padding; trailing spaces are measured and
        // nothing is clipped, so widths compare like for like.
        StringFormat format = new StringFormat(StringFormat.GenericTypographic);
        format.FormatFlags |= StringFormatFlags.MeasureTrailingSpaces;
        format.FormatFlags |= StringFormatFlags.NoClip;
        format.Trimming = StringTrimming.Word;
        return format;
    }

    /// <summary>
    /// Moves layout.Y by the difference between the two fonts' Height times wcs/wdb. A replacement
    /// with the larger product shifts the text up, and a smaller one shifts it down.
    /// </summary>
    private void AdjustBaseline(Font original, Font replacement, ref RectangleF layout)
    {
        PdfFontBase originalFont = new PdfTrueTypeFont(original);
        PdfFontBase replacementFont = new PdfTrueTypeFont(replacement);
        layout.Y += originalFont.Height * (originalFont.Metrics.wcs / originalFont.Metrics.wdb) - replacementFont.Height * (replacementFont.Metrics.wcs / replacementFont.Metrics.wdb);
    }

    /// <summary>
    /// Skips two Int32 fields after the brush, reads glyphCount UTF-16 code units, then reads one
    /// otu-sized point per glyph. Each glyph is drawn alone in a zero-size rectangle raised by the
    /// font's point size: point (50,100) with a 12 pt font gives a rectangle at (50,88).
    /// </summary>
    private void DrawDriverString(byte[] data, int flags)
    {
        Font font = ObjectTable.ubs(GetObjectId(flags));
        int offset = 0;
        int size = MetafileSizes.otu;
        bool ownsBrush;
        Brush brush = ReadBrush(data, ref offset, flags, out ownsBrush);
        offset += MetafileSizes.ots;
        offset += MetafileSizes.ots;
        int glyphCount = BitConverter.ToInt32(data, offset);
        offset += MetafileSizes.ots;
        char[] glyphs = Encoding.Unicode.GetChars(data, offset, glyphCount * 2);
        offset += glyphCount * 2;
        foreach (char glyph in glyphs)
        {
            PointF location = ReadPoint(data, ref offset, size);
            RectangleF bounds = new RectangleF(location.X, location.Y - font.SizeInPoints, 0f, 0f);
            oud().wau(glyph.ToString(), font, brush, bounds);
        }
        if (ownsBrush)
        {
            brush.Dispose();
            brush = null;
        }
    }

    /// <summary>
    /// Skipped when wbl() is true, like BeginContainer. ubv looks up the container stored under the
    /// payload's first Int32, and a wrong type reaches the canvas as null.
    /// </summary>
    private void EndContainer(byte[] data)
    {
        if (oud().wbl())
        {
            return;
        }
        if (data == null)
        {
            throw new ArgumentNullException("record data can't be null.");
        }
        int stackIndex = BitConverter.ToInt32(data, 0);
        GraphicsContainer container = ObjectTable.ubv(stackIndex) as GraphicsContainer;
        oud().wau(container);
    }

    /// <summary>
    /// The fill mode comes from the flags' 0x2000 bit. The brush is an inline color or a table id,
    /// followed by float tension, Int32 count and points.
    /// </summary>
    private void FillClosedCurve(byte[] data, int flags)
    {
        FillMode fillMode = GetFillMode(flags);
        int offset = 0;
        Brush brush = ReadBrush(data, ref offset, flags);
        float tension = __n4a44dc15364204a80fe80e90(data, offset, MetafileSizes.otu);
        offset += MetafileSizes.otu;
        int count = BitConverter.ToInt32(data, offset);
        offset += MetafileSizes.ots;
        int size = GetCoordinateSize(flags);
        PointF[] points = ReadPoints(data, ref offset, count, size);
        oud().wau(brush, points, fillMode, tension);
    }

    private void FillEllipse(byte[] data, int flags)
    {
        if (data == null)
        {
            throw new ArgumentNullException("record data can't be null.");
        }
        int offset = 0;
        Brush brush = ReadBrush(data, ref offset, flags);
        int size = GetCoordinateSize(flags);
        RectangleF bounds = ReadRectangleF(data, ref offset, size);
        oud().wau(brush, bounds);
    }

    private void FillPath(byte[] data, int flags)
    {
        if (data == null)
        {
            throw new ArgumentNullException("record data can't be null.");
        }
        // The brush is read even when the path id holds no path; in that case nothing is drawn.
        GraphicsPath path = ObjectTable.ubu(GetObjectId(flags)) as GraphicsPath;
        int offset = 0;
        Brush brush = ReadBrush(data, ref offset, flags);
        if (path != null)
        {
            oud().wau(brush, path);
        }
    }

    private void FillPie(byte[] data, int flags)
    {
        if (data == null)
        {
            throw new ArgumentNullException("record data can't be null.");
        }
        int offset = 0;
        Brush brush = ReadBrush(data, ref offset, flags);
        int size = MetafileSizes.otu;
        float startAngle = __n4a44dc15364204a80fe80e90(data, offset, size);
        offset += size;
        float sweepAngle = __n4a44dc15364204a80fe80e90(data, offset, size);
        offset += size;
        size = GetCoordinateSize(flags);
        RectangleF bounds = ReadRectangleF(data, ref offset, size);
        // The bounds are passed as four separate values after the float start and sweep angles.
        oud().wau(brush, bounds.X, bounds.Y, bounds.Width, bounds.Height, startAngle, sweepAngle);
    }

    private void FillPolygon(byte[] data, int flags)
    {
        if (data == null)
        {
            throw new ArgumentNullException("record data can't be null.");
        }
        int offset = 0;
        // Brush first, then an Int32 point count and the points in the flags' coordinate size.
        Brush brush = ReadBrush(data, ref offset, flags);
        int size = MetafileSizes.ots;
        int count = BitConverter.ToInt32(data, offset);
        offset += size;
        size = GetCoordinateSize(flags);
        PointF[] points = ReadPoints(data, ref offset, count, size);
        oud().wau(brush, points);
    }

    private void FillRects(byte[] data, int flags)
    {
        if (data == null)
        {
            throw new ArgumentNullException("record data can't be null.");
        }
        int offset = 0;
        Brush brush = ReadBrush(data, ref offset, flags);
        int size = MetafileSizes.ots;
        int count = BitConverter.ToInt32(data, offset);
        offset += size;
        size = GetCoordinateSize(flags);
        CheckCount(data, offset, count, 4 * size);
        RectangleF[] rectangles = new RectangleF[count];
        for (int i = 0; i < count; i++)
        {
            rectangles[i] = ReadRectangleF(data, ref offset, size);
        }
        // Only while isFirstFill is set: a non-solid brush, or a solid one with any color channel
        // at 255, skips drawing these rectangles and clears the flag. A solid fill with no 255
        // channel is drawn and leaves the flag set, so the next FillRects is tested too. Example:
        // a white first fill is dropped. Alpha is not checked.
        if (isFirstFill)
        {
            SolidBrush solidBrush = brush as SolidBrush;
            if (solidBrush == null || solidBrush.Color.R == 255 || solidBrush.Color.G == 255 || solidBrush.Color.B == 255)
            {
                isFirstFill = false;
                return;
            }
        }
        oud().wau(brush, rectangles);
    }

    private void FillRegion(byte[] data, int flags)
    {
        if (data == null)
        {
            throw new ArgumentNullException("record data can't be null.");
        }
        int offset = 0;
        Brush brush = ReadBrush(data, ref offset, flags);
        // The region id comes from the flags and the brush from the payload; an id that holds no
        // Region draws nothing.
        Region region = ObjectTable.ubu(GetObjectId(flags)) as Region;
        if (region != null)
        {
            oud().wau(brush, region);
        }
    }

    private void MultiplyWorldTransform(byte[] data, int flags)
    {
        if (data == null)
        {
            throw new ArgumentNullException("record data can't be null.");
        }
        int offset = 0;
        int size = MetafileSizes.otu;
        // Six otu-sized matrix values, combined with the current transform in the order chosen by
        // flags bit 0x2000.
        Matrix matrix = ReadMatrix(data, ref offset, size);
        MatrixOrder order = GetMatrixOrder(flags);
        oud().wau(matrix, order);
    }

    private void ReadObject(byte[] data, int flags)
    {
        if (data == null)
        {
            throw new ArgumentNullException("record data can't be null.");
        }
        // Object records carry the type in bits 8 to 15 and the id in the low byte: flags 0x0305
        // give id 5 and type value 0x0300. A type not listed here, or a reader returning null,
        // stores nothing for this record.
        ObjectType type = (ObjectType)(flags & 0xFF00);
        int objectId = GetObjectId(flags);
        int offset = 0;
        object value = null;
        switch (type)
        {
            case ObjectType.Brush:
                value = ReadBrushObject(data, ref offset);
                break;
            case ObjectType.Pen:
                value = ReadPen(data, ref offset);
                break;
            case ObjectType.Path:
                value = ReadPath(data, ref offset);
                break;
            case ObjectType.Region:
                value = ReadRegion(data, ref offset);
                break;
            case ObjectType.Image:
                value = ReadImage(data, ref offset);
                break;
            case ObjectType.Font:
                value = ReadFont(data, ref offset);
                break;
            case ObjectType.StringFormat:
                value = ReadStringFormat(data, ref offset);
                break;
        }
        if (value != null)
        {
            ObjectTable.ubt(objectId, value);
        }
    }

    private void OffsetClip(byte[] data)
    {
        if (data == null)
        {
            throw new ArgumentNullException("record data can't be null.");
        }
        int offset = 0;
        int size = MetafileSizes.otu;
        // Two floats, dx then dy, passed to the canvas to shift the current clip.
        float dx = __n4a44dc15364204a80fe80e90(data, offset, size);
        offset += size;
        float dy = __n4a44dc15364204a80fe80e90(data, offset, size);
        offset += size;
        oud().wau(dx, dy);
    }

    private void ResetClip(byte[] data)
    {
        if (data == null)
        {
            throw new ArgumentNullException("Record data can't be null.");
        }
        oud().wbu();
    }

    private void ResetWorldTransform(byte[] data)
    {
        if (data == null)
        {
            throw new ArgumentNullException("record data can't be null.");
        }
        oud().wbv();
    }

    private void RestoreState(byte[] data)
    {
        if (data == null)
        {
            throw new ArgumentNullException("Record data can't be null.");
        }
        // Retrieves what SaveState stored under the same stack index; anything that is not a
        // GraphicsState reaches the canvas as null.
        int stackIndex = BitConverter.ToInt32(data, 0);
        GraphicsState state = ObjectTable.ubv(stackIndex) as GraphicsState;
        oud().wau(state);
    }

    private void RotateWorldTransform(byte[] data, int flags)
    {
        if (data == null)
        {
            throw new ArgumentNullException("Record data can't be null.");
        }
        int offset = 0;
        int size = MetafileSizes.otu;
        // The angle is the only payload field; the order bit chooses Append or Prepend.
        float angle = __n4a44dc15364204a80fe80e90(data, offset, size);
        MatrixOrder order = GetMatrixOrder(flags);
        oud().wau(angle, order);
    }

    private void SaveState(byte[] data)
    {
        if (data == null)
        {
            throw new ArgumentNullException("Record data can't be null.");
        }
        int stackIndex = BitConverter.ToInt32(data, 0);
        // Saves the canvas state returned by wbw() under the payload's stack index for
        // RestoreState.
        ObjectTable.__nd4735e3a265e16eee03f5971(stackIndex, (object)oud().wbw());
    }

    private void ScaleWorldTransform(byte[] data, int flags)
    {
        if (data == null)
        {
            throw new ArgumentNullException("record data can't be null.");
        }
        int offset = 0;
        int size = MetafileSizes.otu;
        float sx = __n4a44dc15364204a80fe80e90(data, offset, size);
        offset += size;
        float sy = __n4a44dc15364204a80fe80e90(data, offset, size);
        offset += size;
        MatrixOrder order = GetMatrixOrder(flags);
        // Scale factors sx then sy, combined in the order chosen by flags bit 0x2000.
        oud().way(sx, sy, order);
    }

    /// <summary>
    /// This handler and the compositing, interpolation, pixel-offset and text-contrast handlers
    /// accept their records and do nothing, so those records never reach the base record overload.
    /// </summary>
    private void SetAntiAliasMode(byte[] data, int flags)
    {
        if (data == null)
        {
            throw new ArgumentNullException("Record data can't be null.");
        }
    }

    private void SetClipPath(byte[] data, int flags)
    {
        if (data == null)
        {
            throw new ArgumentNullException("Record data can't be null.");
        }
        // The combine mode comes from bits 8 to 15 and the path id from the low byte. The path is
        // disposed after the clip call, whether or not that call throws.
        CombineMode combineMode = GetCombineMode(flags);
        GraphicsPath path = ObjectTable.ubu(GetObjectId(flags)) as GraphicsPath;
        try
        {
            if (path != null)
            {
                oud().wau(path, combineMode);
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

    private void SetClipRect(byte[] data, int flags)
    {
        if (data == null)
        {
            throw new ArgumentNullException("record data can't be null.");
        }
        int offset = 0;
        int size = MetafileSizes.otu;
        // The clip rectangle is always read as full floats, not in the compressed size.
        RectangleF clipRect = ReadRectangleF(data, ref offset, size);
        CombineMode combineMode = GetCombineMode(flags);
        oud().wau(clipRect, combineMode);
    }

    private void SetClipRegion(byte[] data, int flags)
    {
        if (data == null)
        {
            throw new ArgumentNullException("Record data can't be null.");
        }
        CombineMode combineMode = GetCombineMode(flags);
        Region region = ObjectTable.ubu(GetObjectId(flags)) as Region;
        // An empty region, tested against the Graphics from ObjectTable.ubs(), leaves the clip
        // unchanged.
        if (region != null && !region.IsEmpty(ObjectTable.ubs()))
        {
            oud().wau(region, combineMode);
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
            throw new ArgumentNullException("record data can't be null.");
        }
        // A World unit ends here. Point is kept and every other unit becomes Pixel, then the page
        // scale multiplies wbg(). Example: Millimeter with scale 2 sets Pixel and twice the
        // current wbg() value.
        GraphicsUnit pageUnit = (GraphicsUnit)flags;
        float pageScale = BitConverter.ToSingle(data, 0);
        if (pageUnit == GraphicsUnit.World)
        {
            return;
        }
        PdfCanvas2 canvas = oud();
        canvas.way(pageUnit == GraphicsUnit.Point ? pageUnit : GraphicsUnit.Pixel);
        oud().wau(oud().wbg() * pageScale);
    }

    private void SetPixelOffsetMode(byte[] data, int flags)
    {
    }

    private void SetRenderingOrigin(byte[] data)
    {
        if (data == null)
        {
            throw new ArgumentNullException("record data can't be null.");
        }
        int offset = 0;
        int size = MetafileSizes.ots;
        // Two Int32 values, x then y, form the origin point.
        int x = BitConverter.ToInt32(data, offset);
        offset += size;
        int y = BitConverter.ToInt32(data, offset);
        Point location = new Point(x, y);
        oud().wau(location);
    }

    private void SetTextContrast(int flags)
    {
    }

    private void SetTextRenderingHint(int flags)
    {
        // The whole flags value is cast directly to the hint and set on the object returned by
        // wbd().
        TextRenderingHint textRenderingHint = (TextRenderingHint)flags;
        oud().wbd().TextRenderingHint = textRenderingHint;
    }

    private void SetWorldTransform(byte[] data)
    {
        // ReadMatrix throws on null data, so there is no separate check here.
        int offset = 0;
        int size = MetafileSizes.otu;
        Matrix matrix = ReadMatrix(data, ref offset, size);
        oud().way(matrix);
    }

    private void TranslateWorldTransform(byte[] data, int flags)
    {
        if (data == null)
        {
            throw new ArgumentNullException("Can't set transform to a null record.");
        }
        int offset = 0;
        int size = MetafileSizes.otu;
        float dx = __n4a44dc15364204a80fe80e90(data, offset, size);
        offset += size;
        float dy = __n4a44dc15364204a80fe80e90(data, offset, size);
        offset += size;
        MatrixOrder order = GetMatrixOrder(flags);
        oud().wau(dx, dy, order);
    }

    /// <summary>
    /// Layout: version, one skipped Int32, pen flags, another skipped Int32, width, then only the
    /// optional fields whose flag bit is set, in the fixed order below, and finally the brush
    /// object. Each branch must advance offset by exactly its field size, or every later field is
    /// misread.
    /// </summary>
    private Pen ReadPen(byte[] data, ref int offset)
    {
        if (data == null)
        {
            throw new ArgumentNullException("record data can't be null.");
        }
        // Cleared for each pen so DrawCurve never uses a cap left over from an earlier pen.
        customCapPath = null;
        int version = BitConverter.ToInt32(data, offset);
        offset += MetafileSizes.ots;
        offset += MetafileSizes.ots;
        int floatSize = MetafileSizes.otu;
        PenFlags penFlags = (PenFlags)BitConverter.ToInt32(data, offset);
        offset += MetafileSizes.ots;
        offset += MetafileSizes.ots;
        float width = __n4a44dc15364204a80fe80e90(data, offset, floatSize);
        offset += floatSize;
        // Color.Empty is only a placeholder; the brush read at the end sets the pen's fill.
        Pen pen = new Pen(Color.Empty, width);
        if ((penFlags & PenFlags.Transform) != 0)
        {
            pen.Transform = ReadMatrix(data, ref offset, MetafileSizes.otu);
        }
        if ((penFlags & PenFlags.StartCap) != 0)
        {
            int startCap = BitConverter.ToInt32(data, offset);
            offset += MetafileSizes.ots;
            pen.StartCap = (LineCap)startCap;
        }
        if ((penFlags & PenFlags.EndCap) != 0)
        {
            int endCap = BitConverter.ToInt32(data, offset);
            offset += MetafileSizes.ots;
            pen.EndCap = (LineCap)endCap;
        }
        if ((penFlags & PenFlags.LineJoin) != 0)
        {
            int lineJoin = BitConverter.ToInt32(data, offset);
            offset += MetafileSizes.ots;
            pen.LineJoin = (LineJoin)lineJoin;
        }
        if ((penFlags & PenFlags.MiterLimit) != 0)
        {
            float miterLimit = BitConverter.ToSingle(data, offset);
            offset += MetafileSizes.otu;
            pen.MiterLimit = miterLimit;
        }
        if ((penFlags & PenFlags.DashStyle) != 0)
        {
            int dashStyle = BitConverter.ToInt32(data, offset);
            offset += MetafileSizes.ots;
            pen.DashStyle = (DashStyle)dashStyle;
        }
        if ((penFlags & PenFlags.DashCap) != 0)
        {
            DashCap dashCap = (DashCap)BitConverter.ToInt32(data, offset);
            offset += MetafileSizes.ots;
            pen.DashCap = dashCap;
        }
        if ((penFlags & PenFlags.DashOffset) != 0)
        {
            float dashOffset = BitConverter.ToSingle(data, offset);
            offset += MetafileSizes.otu;
            pen.DashOffset = dashOffset;
        }
        if ((penFlags & PenFlags.DashPattern) != 0)
        {
            // The dash pattern and compound array are count-prefixed float arrays that CheckCount
            // validates before allocating.
            pen.DashPattern = ReadFloatArray(data, ref offset, MetafileSizes.otu);
        }
        if ((penFlags & PenFlags.Alignment) != 0)
        {
            PenAlignment alignment = (PenAlignment)BitConverter.ToInt32(data, offset);
            offset += MetafileSizes.ots;
            pen.Alignment = alignment;
        }
        if ((penFlags & PenFlags.CompoundArray) != 0)
        {
            pen.CompoundArray = ReadFloatArray(data, ref offset, MetafileSizes.otu);
        }
        if ((penFlags & PenFlags.CustomStartCap) != 0)
        {
            // The custom start cap is skipped by its byte size; only end caps are kept.
            int customStartCapSize = BitConverter.ToInt32(data, offset);
            offset += MetafileSizes.ots;
            offset += customStartCapSize;
        }
        if ((penFlags & PenFlags.CustomEndCap) != 0)
        {
            // After four Int32 fields are skipped, the LineCap is read. offset then steps one
            // Int32 at a time until a value equal to the pen's version appears, and that position
            // starts the cap path. If no value matches, ToInt32 runs past the array and throws.
            offset += 4 * MetafileSizes.ots;
            LineCap endCap = (LineCap)BitConverter.ToInt32(data, offset);
            int marker;
            do
            {
                offset += MetafileSizes.ots;
                marker = BitConverter.ToInt32(data, offset);
            }
            while (marker != version);
            // The pen flags are passed as path flags, so their 0x4000 bit picks the point size;
            // the points and types are copied into customCapPath.
            GraphicsPath capPath = ReadCustomCapPath(data, ref offset, (int)penFlags);
            customCapPath = new GraphicsPath(capPath.PathPoints, capPath.PathTypes);
            pen.Width = width;
            pen.EndCap = endCap;
        }
        pen.Brush = ReadBrushObject(data, ref offset);
        return pen;
    }

    /// <summary>
    /// Skips one Int32, reads the point count, skips another Int32, then reads the points and one
    /// type byte per point.
    /// </summary>
    private GraphicsPath ReadCustomCapPath(byte[] data, ref int offset, int flags)
    {
        offset += MetafileSizes.ots;
        int count = BitConverter.ToInt32(data, offset);
        offset += MetafileSizes.ots;
        offset += MetafileSizes.ots;
        PointF[] points = ReadPoints(data, ref offset, count, GetCoordinateSize(flags));
        byte[] types = new byte[count];
        Array.Copy(data, offset, types, 0, count);
        GraphicsPath path = new GraphicsPath(points, types);
        offset += count;
        return path;
    }

    /// <summary>
    /// Skips the version, then reads the image format. Unknown yields null. Bitmap yields either
    /// raw pixels or an encoded stream, and Metafile yields a length-prefixed stream.
    /// </summary>
    private Image ReadImage(byte[] data, ref int offset)
    {
        if (data == null)
        {
            throw new ArgumentNullException("record data can't be null.");
        }
        offset += MetafileSizes.ots;
        int intSize = MetafileSizes.ots;
        Image image = null;
        ObjectImageFormat format = (ObjectImageFormat)BitConverter.ToInt32(data, offset);
        offset += intSize;
        if (format == ObjectImageFormat.Unknown)
        {
            return image;
        }
        bool decoded = false;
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
            // Any zero width, height or stride means the bitmap holds encoded data, which
            // Image.FromStream decodes from the rest of the record.
            decoded = width != 0 && height != 0 && stride != 0;
            offset += MetafileSizes.ots;
            if (decoded)
            {
                if (width < 0 || height < 0 || stride < 0)
                {
                    throw new ArgumentOutOfRangeException("stride");
                }
                // CheckCount guards stride times height against the payload with long arithmetic
                // before Array.Copy.
                CheckCount(data, offset, height, stride);
                length = stride * height;
                byte[] pixels = new byte[length];
                Array.Copy(data, offset, pixels, 0, length);
                Bitmap bitmap = new Bitmap(width, height, pixelFormat);
                BitmapData bitmapData = bitmap.LockBits(new Rectangle(0, 0, width, height), ImageLockMode.ReadWrite, pixelFormat);
                try
                {
                    // Rows are copied one at a time because the record stride and the locked
                    // bitmap's stride can differ; the shorter bounds each copy. Example: record
                    // stride 44 and bitmap stride 40 copy 40 bytes per row.
                    int rowLength = Math.Min(stride, Math.Abs(bitmapData.Stride));
                    for (int row = 0; row < height; row++)
                    {
                        Marshal.Copy(pixels, row * stride, IntPtr.Add(bitmapData.Scan0, row * bitmapData.Stride), rowLength);
                    }
                }
                finally
                {
                    bitmap.UnlockBits(bitmapData);
                }
                image = bitmap;
            }
            else
            {
                length = data.Length - offset;
            }
        }
        else if (format == ObjectImageFormat.Metafile)
        {
            offset += MetafileSizes.ots;
            length = BitConverter.ToInt32(data, offset);
            offset += MetafileSizes.ots;
        }
        // GDI+ requires a stream to stay open for the lifetime of an image created from it, so the
        // stream is not disposed here.
        if (!decoded)
        {
            MemoryStream stream = new MemoryStream(data, offset, length);
            image = Image.FromStream(stream);
        }
        return image;
    }

    /// <summary>
    /// Skips the version, reads the point count and path flags, and takes the fill mode from flags
    /// bit 0x2000 and the point size from bit 0x4000. A zero count yields an empty path.
    /// </summary>
    private GraphicsPath ReadPath(byte[] data, ref int offset)
    {
        if (data == null)
        {
            throw new ArgumentNullException("record data can't be null.");
        }
        offset += MetafileSizes.ots;
        GraphicsPath path = null;
        int count = BitConverter.ToInt32(data, offset);
        offset += MetafileSizes.ots;
        int pathFlags = BitConverter.ToInt32(data, offset);
        offset += MetafileSizes.ots;
        FillMode fillMode = GetFillMode(pathFlags);
        if (count > 0)
        {
            int size = GetCoordinateSize(pathFlags);
            PointF[] points = ReadPoints(data, ref offset, count, size);
            byte[] types = new byte[count];
            Array.Copy(data, offset, types, 0, count);
            path = new GraphicsPath(points, types);
            offset += count;
            // Type bytes are padded to a four-byte boundary: 5 types take 5 bytes plus 3 of
            // padding, while 8 take none.
            int padding = count % 4;
            if (padding > 0)
            {
                offset += 4 - padding;
            }
        }
        else
        {
            path = new GraphicsPath();
        }
        path.FillMode = fillMode;
        return path;
    }

    /// <summary>
    /// Skips the version, reads the combine modes, then reads the first node and folds each later
    /// node into it.
    /// </summary>
    private Region ReadRegion(byte[] data, ref int offset)
    {
        if (data == null)
        {
            throw new ArgumentNullException("record data can't be null.");
        }
        Region region = null;
        offset += MetafileSizes.ots;
        int intSize = MetafileSizes.ots;
        int count = BitConverter.ToInt32(data, offset);
        offset += intSize;
        // The stored count is halved to give the number of Int32 combine modes that follow.
        count /= 2;
        CheckCount(data, offset, count, intSize);
        CombineMode[] combineModes = new CombineMode[count];
        for (int i = 0; i < count; i++)
        {
            CombineMode combineMode = (CombineMode)BitConverter.ToInt32(data, offset);
            offset += intSize;
            // Modes are stored in reverse, so the last one read pairs with the second node.
            combineModes[combineModes.Length - 1 - i] = combineMode;
        }
        region = ReadRegionNode(data, ref offset, intSize);
        // With no modes, or no bytes after the first node, the region is that node alone.
        if (offset >= data.Length || combineModes.Length <= 0)
        {
            return region;
        }
        // Each following node combines into the accumulated region with combineModes[i]; the loop
        // stops early if the payload ends.
        for (int i = 0; i < combineModes.Length; i++)
        {
            if (offset >= data.Length)
            {
                break;
            }
            Region node = ReadRegionNode(data, ref offset, intSize);
            region = CombineRegions(region, node, combineModes[i]);
        }
        return region;
    }

    /// <summary>
    /// Skips the version, then reads the em size and divides it by the canvas's wbg(). Next come
    /// the unit and style, a skipped Int32, and a UTF-16 family name of length characters.
    /// </summary>
    private Font ReadFont(byte[] data, ref int offset)
    {
        if (data == null)
        {
            throw new ArgumentNullException("record data can't be null.");
        }
        offset += MetafileSizes.ots;
        int floatSize = MetafileSizes.otu;
        float emSize = __n4a44dc15364204a80fe80e90(data, offset, floatSize);
        offset += floatSize;
        emSize /= oud().wbg();
        GraphicsUnit unit = (GraphicsUnit)BitConverter.ToInt32(data, offset);
        offset += MetafileSizes.ots;
        FontStyle style = (FontStyle)BitConverter.ToInt32(data, offset);
        offset += MetafileSizes.ots;
        offset += MetafileSizes.ots;
        int length = BitConverter.ToInt32(data, offset);
        offset += MetafileSizes.ots;
        int byteCount = length << 1;
        char[] chars = Encoding.Unicode.GetChars(data, offset, byteCount);
        offset += byteCount;
        string familyName = new string(chars);
        return new Font(familyName, emSize, style, unit);
    }

    /// <summary>
    /// Reads, in order: version (skipped), format flags, a skipped Int32, alignment, line
    /// alignment, digit substitution, language, first tab offset and hotkey prefix. Then come 12
    /// skipped bytes, trimming, the tab-stop and range counts, and the two arrays.
    /// </summary>
    private StringFormat ReadStringFormat(byte[] data, ref int offset)
    {
        if (data == null)
        {
            throw new ArgumentNullException("record data can't be null.");
        }
        offset += MetafileSizes.ots;
        int intSize = MetafileSizes.ots;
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
        // Only the low 16 bits of the language field are passed to SetDigitSubstitution.
        int language = BitConverter.ToInt32(data, offset) & 0xFFFF;
        offset += intSize;
        format.SetDigitSubstitution(language, substitute);
        float firstTabOffset = BitConverter.ToSingle(data, offset);
        offset += MetafileSizes.otu;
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
            CheckCount(data, offset, tabStopCount, MetafileSizes.otu);
            float[] tabStops = new float[tabStopCount];
            for (int i = 0; i < tabStopCount; i++)
            {
                tabStops[i] = BitConverter.ToSingle(data, offset);
                offset += MetafileSizes.otu;
            }
            // Tab stops are set only when some are present, using the first tab offset read
            // earlier.
            format.SetTabStops(firstTabOffset, tabStops);
        }
        if (rangeCount > 0)
        {
            CheckCount(data, offset, rangeCount, 2 * MetafileSizes.ots);
            CharacterRange[] ranges = new CharacterRange[rangeCount];
            for (int i = 0; i < rangeCount; i++)
            {
                int first = BitConverter.ToInt32(data, offset);
                offset += MetafileSizes.ots;
                int last = BitConverter.ToInt32(data, offset);
                offset += MetafileSizes.ots;
                // The second value is treated as an end index: first 2 and last 7 give
                // CharacterRange(2, 5).
                ranges[i] = new CharacterRange(first, last - first);
            }
            format.SetMeasurableCharacterRanges(ranges);
        }
        return format;
    }

    /// <summary>
    /// Skips the version and reads the brush type. An unlisted type returns null, which ReadObject
    /// does not store, and which leaves a pen without a brush.
    /// </summary>
    private Brush ReadBrushObject(byte[] data, ref int offset)
    {
        offset += MetafileSizes.ots;
        BrushType brushType = (BrushType)BitConverter.ToInt32(data, offset);
        offset += MetafileSizes.ots;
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

    private Brush ReadHatchBrush(byte[] data, ref int offset)
    {
        if (data == null)
        {
            throw new ArgumentNullException("record data can't be null.");
        }
        int intSize = MetafileSizes.ots;
        HatchStyle hatchStyle = (HatchStyle)BitConverter.ToInt32(data, offset);
        offset += intSize;
        Color foreColor = ReadColor(data, ref offset);
        Color backColor = ReadColor(data, ref offset);
        return new HatchBrush(hatchStyle, foreColor, backColor);
    }

    private Brush ReadLinearGradientBrush(byte[] data, ref int offset)
    {
        if (data == null)
        {
            throw new ArgumentNullException("record data can't be null.");
        }
        // Four colors are always read to keep the offset right.
        int colorCount = 4;
        GradientBrushFlags brushFlags = ReadGradientFlags(data, ref offset);
        WrapMode wrapMode = ReadWrapMode(data, ref offset);
        int size = MetafileSizes.otu;
        RectangleF rect = ReadRectangleF(data, ref offset, size);
        Color[] colors = new Color[colorCount];
        for (int i = 0; i < colorCount; i++)
        {
            colors[i] = ReadColor(data, ref offset);
        }
        // Only the first two colors are used, with angle 0; the blend defaults to a new Blend.
        LinearGradientBrush brush = new LinearGradientBrush(rect, colors[0], colors[1], 0f);
        brush.Blend = new Blend();
        brush.WrapMode = wrapMode;
        // Flag bits read here: 2 for the transform, 8 for the blend, 4 for interpolation colors
        // (only if bytes remain), and 128 for gamma correction. The order matters because each
        // read advances the shared offset.
        if (((int)brushFlags & 2) > 0)
        {
            brush.Transform = ReadMatrix(data, ref offset, size);
        }
        if (((int)brushFlags & 8) > 0)
        {
            float[] positions;
            float[] factors;
            offset = ReadBlend(data, offset, MetafileSizes.otu, out positions, out factors);
            Blend blend = new Blend();
            blend.Factors = factors;
            blend.Positions = positions;
            brush.Blend = blend;
        }
        if (((int)brushFlags & 4) > 0 && offset < data.Length)
        {
            brush.InterpolationColors = ReadColorBlend(data, ref offset, MetafileSizes.otu);
        }
        brush.GammaCorrection = ((int)brushFlags & 128) > 0;
        return brush;
    }

    private Brush ReadPathGradientBrush(byte[] data, ref int offset)
    {
        if (data == null)
        {
            throw new ArgumentNullException("record data can't be null.");
        }
        // Reads flags, wrap mode, center color and center point, then the surround colors and the
        // boundary path. Optional fields follow in the fixed order set by GradientBrushFlags.
        GradientBrushFlags brushFlags = ReadGradientFlags(data, ref offset);
        WrapMode wrapMode = ReadWrapMode(data, ref offset);
        Color centerColor = ReadColor(data, ref offset);
        PointF centerPoint = ReadPoint(data, ref offset, MetafileSizes.otu);
        int surroundCount = BitConverter.ToInt32(data, offset);
        offset += MetafileSizes.ots;
        // Each surround color takes 4 bytes, the amount ReadColor consumes.
        CheckCount(data, offset, surroundCount, 4);
        Color[] surroundColors = new Color[surroundCount];
        for (int i = 0; i < surroundCount; i++)
        {
            surroundColors[i] = ReadColor(data, ref offset);
        }
        offset += MetafileSizes.ots;
        // One Int32 before the boundary path is skipped; the path's points become the brush
        // outline.
        GraphicsPath boundary = ReadPath(data, ref offset);
        PathGradientBrush brush = new PathGradientBrush(boundary.PathPoints, wrapMode);
        brush.CenterColor = centerColor;
        brush.CenterPoint = centerPoint;
        brush.SurroundColors = surroundColors;
        brush.Blend = new Blend();
        if ((brushFlags & GradientBrushFlags.Matrix) != 0)
        {
            brush.Transform = ReadMatrix(data, ref offset, MetafileSizes.otu);
        }
        if ((brushFlags & GradientBrushFlags.Blend) != 0)
        {
            float[] positions;
            float[] factors;
            offset = ReadBlend(data, offset, MetafileSizes.otu, out positions, out factors);
            Blend blend = new Blend();
            blend.Factors = factors;
            blend.Positions = positions;
            brush.Blend = blend;
        }
        if ((brushFlags & GradientBrushFlags.ColorBlend) != 0)
        {
            brush.InterpolationColors = ReadColorBlend(data, ref offset, MetafileSizes.otu);
        }
        if ((brushFlags & GradientBrushFlags.FocusScales) != 0)
        {
            // One Int32 before the focus scales is skipped; the scales are read as a float point.
            offset += MetafileSizes.ots;
            brush.FocusScales = ReadPoint(data, ref offset, MetafileSizes.otu);
        }
        return brush;
    }

    private Brush ReadTextureBrush(byte[] data, ref int offset)
    {
        // Bit 2 of the brush flags marks a transform stored before the image; the image follows
        // and is parsed by ReadImage.
        int brushFlags = BitConverter.ToInt32(data, offset);
        offset += MetafileSizes.ots;
        bool hasTransform = (brushFlags & 2) != 0;
        WrapMode wrapMode = ReadWrapMode(data, ref offset);
        Matrix transform = null;
        if (hasTransform)
        {
            transform = ReadMatrix(data, ref offset, MetafileSizes.otu);
        }
        Image image = ReadImage(data, ref offset);
        TextureBrush brush = new TextureBrush(image, wrapMode);
        if (hasTransform)
        {
            brush.Transform = transform;
        }
        return brush;
    }

    private int GetCoordinateSize(int flags)
    {
        // Flags bit 0x4000 selects ott-sized coordinates; otherwise otu is used.
        if ((flags & 0x4000) != 0)
        {
            return MetafileSizes.ott;
        }
        return MetafileSizes.otu;
    }

    private WrapMode ReadWrapMode(byte[] data, ref int offset)
    {
        int value = BitConverter.ToInt32(data, offset);
        offset += MetafileSizes.ots;
        return (WrapMode)value;
    }

    private GradientBrushFlags ReadGradientFlags(byte[] data, ref int offset)
    {
        int value = BitConverter.ToInt32(data, offset);
        offset += MetafileSizes.ots;
        return (GradientBrushFlags)value;
    }

    /// <summary>
    /// Returns the new position instead of taking offset by ref. Positions come as one block and
    /// factors as the next, and Array.Sort keeps each factor with its position: positions (1,0)
    /// with factors (0.2,0.8) become (0,1) and (0.8,0.2).
    /// </summary>
    private int ReadBlend(byte[] data, int offset, int size, out float[] positions, out float[] factors)
    {
        int position = offset;
        int count = BitConverter.ToInt32(data, position);
        position += MetafileSizes.ots;
        CheckCount(data, position, count, 2 * MetafileSizes.otu);
        positions = new float[count];
        factors = new float[count];
        for (int i = 0; i < count; i++)
        {
            positions[i] = __n4a44dc15364204a80fe80e90(data, position, MetafileSizes.otu);
            position += MetafileSizes.otu;
        }
        for (int i = 0; i < count; i++)
        {
            factors[i] = __n4a44dc15364204a80fe80e90(data, position, MetafileSizes.otu);
            position += MetafileSizes.otu;
        }
        Array.Sort<float, float>(positions, factors);
        return position;
    }

    /// <summary>
    /// Each entry is size bytes of position plus a 4-byte color, hence size + 4 in CheckCount. The
    /// colors are sorted together with the positions.
    /// </summary>
    private ColorBlend ReadColorBlend(byte[] data, ref int offset, int size)
    {
        int count = BitConverter.ToInt32(data, offset);
        offset += MetafileSizes.ots;
        CheckCount(data, offset, count, size + 4);
        float[] positions = new float[count];
        for (int i = 0; i < count; i++)
        {
            positions[i] = __n4a44dc15364204a80fe80e90(data, offset, size);
            offset += size;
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
    /// Rejects a negative count or offset, an offset past the end, and any total beyond the
    /// remaining bytes. The product is taken as long so that a huge count cannot wrap: count
    /// 0x40000000 with element size 8 gives 8589934592, not 0.
    /// </summary>
    private static void CheckCount(byte[] data, int offset, int count, int elementSize)
    {
        if (count < 0 || offset < 0 || offset > data.Length || (long)count * elementSize > data.Length - offset)
        {
            throw new ArgumentOutOfRangeException("count");
        }
    }

    private PointF[] ReadPoints(byte[] data, ref int offset, int count, int size)
    {
        // Checks count times two coordinates before allocating, so a bad count throws
        // ArgumentOutOfRangeException rather than allocating a huge array.
        CheckCount(data, offset, count, 2 * size);
        PointF[] points = new PointF[count];
        for (int i = 0; i < count; i++)
        {
            points[i] = ReadPoint(data, ref offset, size);
        }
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

    private RectangleF ReadRectangleF(byte[] data, ref int offset, int size)
    {
        if (data == null)
        {
            throw new ArgumentNullException("record data can't be null.");
        }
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
    /// Reads an Int32 without advancing offset, despite the ref parameter.
    /// </summary>
    private int PeekInt32(byte[] data, ref int offset)
    {
        return BitConverter.ToInt32(data, offset);
    }

    /// <summary>
    /// Bytes are stored as blue, green, red, alpha: 0x10 0x20 0x30 0xFF give A 255, R 0x30, G 0x20,
    /// B 0x10.
    /// </summary>
    private Color ReadColor(byte[] data, ref int offset)
    {
        if (data == null)
        {
            throw new ArgumentNullException("record data can't be null.");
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
    /// Six values in Matrix constructor order: m11, m12, m21, m22, dx, dy.
    /// </summary>
    private Matrix ReadMatrix(byte[] data, ref int offset, int size)
    {
        if (data == null)
        {
            throw new ArgumentNullException("record data can't be null.");
        }
        float[] elements = new float[6];
        for (int i = 0; i < elements.Length; i++)
        {
            elements[i] = __n4a44dc15364204a80fe80e90(data, offset, size);
            offset += size;
        }
        return new Matrix(elements[0], elements[1], elements[2], elements[3], elements[4], elements[5]);
    }

    private CombineMode GetCombineMode(int flags)
    {
        // Bits 8 to 15 of the flags: 0x0103 gives mode 1, Intersect, while the low byte 3 is the
        // object id.
        return (CombineMode)((flags >> 8) & 0xFF);
    }

    private MatrixOrder GetMatrixOrder(int flags)
    {
        // Flags bit 0x2000 set appends the new matrix; clear prepends it.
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
            throw new ArgumentNullException("record data can't be null.");
        }
        int count = BitConverter.ToInt32(data, offset);
        offset += MetafileSizes.ots;
        CheckCount(data, offset, count, size);
        float[] values = new float[count];
        for (int i = 0; i < count; i++)
        {
            values[i] = __n4a44dc15364204a80fe80e90(data, offset, size);
            offset += size;
        }
        return values;
    }

    private GraphicsPath ReadRegionPath(byte[] data, ref int offset, int size)
    {
        if (data == null)
        {
            throw new ArgumentNullException("record data can't be null.");
        }
        // Skips one Int32 before the path.
        offset += MetafileSizes.ots;
        return ReadPath(data, ref offset);
    }

    /// <summary>
    /// An init state not listed returns null, which makes CombineRegions throw
    /// ArgumentNullException.
    /// </summary>
    private Region ReadRegionNode(byte[] data, ref int offset, int size)
    {
        if (data == null)
        {
            throw new ArgumentNullException("The record data can't be null.");
        }
        Region region = null;
        ObjectRegionInitState initState = (ObjectRegionInitState)BitConverter.ToInt32(data, offset);
        offset += MetafileSizes.ots;
        switch (initState)
        {
            case ObjectRegionInitState.Rectangle:
                RectangleF rect = ReadRectangleF(data, ref offset, size);
                region = new Region(rect);
                break;
            case ObjectRegionInitState.GraphpicsPath:
                GraphicsPath path = ReadRegionPath(data, ref offset, size);
                if (path != null)
                {
                    region = new Region(path);
                }
                break;
            case ObjectRegionInitState.Empty:
                // Empty is built from an empty rectangle and then MakeEmpty; Infinity uses the
                // default constructor and then MakeInfinite.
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
    /// Replace returns a clone of source and leaves target as it was. Every other listed mode
    /// changes target in place and returns it, and an unlisted mode returns target unchanged.
    /// </summary>
    private Region CombineRegions(Region target, Region source, CombineMode combineMode)
    {
        if (target == null)
        {
            throw new ArgumentNullException("circle");
        }
        if (source == null)
        {
            throw new ArgumentNullException("circle");
        }
        switch (combineMode)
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
        // Low byte of the flags: 0x8203 gives 3.
        return flags & 0xFF;
    }

    private bool IsSolidColor(int flags)
    {
        // Bit 0x8000 marks a brush given inline as a color rather than as an object id.
        return (flags & 0x8000) > 0;
    }

    private FillMode GetFillMode(int flags)
    {
        // Shares bit 0x2000 with GetMatrixOrder: set means Winding, clear means Alternate.
        if ((flags & 0x2000) != 0)
        {
            return FillMode.Winding;
        }
        return FillMode.Alternate;
    }

    /// <summary>
    /// An inline color gives a new SolidBrush that this overload does not report to the caller. An
    /// object id reads one Int32 and looks it up with ubt(brushId).
    /// </summary>
    private Brush ReadBrush(byte[] data, ref int offset, int flags)
    {
        Brush brush = null;
        if (IsSolidColor(flags))
        {
            Color color = ReadColor(data, ref offset);
            brush = new SolidBrush(color);
        }
        else
        {
            int brushId = BitConverter.ToInt32(data, offset);
            offset += MetafileSizes.ots;
            brush = ObjectTable.ubt(brushId);
        }
        return brush;
    }

    /// <summary>
    /// Same as the overload above, but ownsBrush tells the caller to dispose the brush this method
    /// created.
    /// </summary>
    private Brush ReadBrush(byte[] data, ref int offset, int flags, out bool ownsBrush)
    {
        Brush brush = null;
        if (IsSolidColor(flags))
        {
            Color color = ReadColor(data, ref offset);
            brush = new SolidBrush(color);
            ownsBrush = true;
        }
        else
        {
            int brushId = BitConverter.ToInt32(data, offset);
            offset += MetafileSizes.ots;
            brush = ObjectTable.ubt(brushId);
            ownsBrush = false;
        }
        return brush;
    }

    /// <summary>
    /// An integer rectangle of four Int32 values, used for the EMF header bounds.
    /// </summary>
    private Rectangle ReadRectangle(byte[] data, ref int offset)
    {
        int intSize = MetafileSizes.ots;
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
    /// A GetDC record in a metafile that is not EmfPlusDual starts the span and returns. While the
    /// span is active, each record in the EMF range goes to the base record overload, and the first
    /// record outside that range ends the span.
    /// </summary>
    private void PlayDualModeRecord(EmfPlusRecordType recordType, int flags, int dataSize, IntPtr dataPointer, PlayRecordCallback callback)
    {
        if (recordType == EmfPlusRecordType.GetDC && __n6b51d431df5d7f141cbececc() != MetafileType.EmfPlusDual)
        {
            playEmfRecords = true;
            return;
        }
        if (!playEmfRecords)
        {
            return;
        }
        bool isEmfRecord = recordType >= EmfPlusRecordType.EmfMin && recordType <= EmfPlusRecordType.EmfMax;
        if (isEmfRecord)
        {
            __n6b51d431df5d7f141cbececc(recordType, flags, dataSize, dataPointer, callback);
        }
        else
        {
            playEmfRecords = false;
        }
    }

    /// <summary>
    /// Only NaN is rejected; zero, negative and infinite values pass, which lets the zero-size
    /// layout check in DrawString be reached.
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
    /// Returns null for anything that is not a Bitmap, for PNG data, when no JPEG encoder is
    /// installed, or when saving fails. Otherwise it returns a stream holding a quality-100 JPEG
    /// that the caller must dispose.
    /// </summary>
    private MemoryStream ToJpegStream(Image image)
    {
        if (image == null || !(image is Bitmap) || image.RawFormat.Equals(ImageFormat.Png))
        {
            return null;
        }
        MemoryStream stream = new MemoryStream();
        EncoderParameter quality = new EncoderParameter(System.Drawing.Imaging.Encoder.Quality, (byte)100);
        EncoderParameters parameters = new EncoderParameters(1);
        parameters.Param[0] = quality;
        ImageCodecInfo jpegCodec = null;
        foreach (ImageCodecInfo codec in ImageCodecInfo.GetImageEncoders())
        {
            if (codec.MimeType == "image/jpeg")
            {
                jpegCodec = codec;
                break;
            }
        }
        if (jpegCodec == null)
        {
            stream.Dispose();
            return null;
        }
        try
        {
            try
            {
                image.Save(stream, jpegCodec, parameters);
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
        }
        return stream;
    }

    /// <summary>
    /// Code points U+0900 to U+097F form the Devanagari block; one match is enough.
    /// </summary>
    private bool ContainsDevanagari(string text)
    {
        foreach (char c in text)
        {
            if (c >= '\u0900' && c <= '\u097F')
            {
                return true;
            }
        }
        return false;
    }
}

/*
 * Plays EMF+ metafile records onto a drawing context by decoding each record's raw bytes and
 * replaying it as a drawing, transform, clip or state call. GetRecordProc hands the private
 * enumeration callback to the base class. That callback copies each record into a managed array,
 * lets ProcessGdiRecord replay plain GDI records that follow a GetDC record, and then dispatches
 * on the record type. Object records build pens, brushes, paths, regions, images, fonts and string
 * formats from the bytes and store them in the resource cache under a one-byte slot index, which
 * later drawing records use to fetch them back. Saved graphics states and containers are kept in
 * the same cache under ids carried by the records, and the SaveState done for the EMF header is
 * undone by the RestoreState done at end of file.
 */
using System;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Drawing.Imaging;
using System.Drawing.Text;
using System.IO;
using System.Runtime.InteropServices;
using System.Text;
using PdfFillMode = LanvoDex.Graphics.PdfFillMode;
using PdfFontBase = LanvoDex.Graphics.PdfFontBase;
using PdfTrueTypeFont = LanvoDex.Graphics.PdfTrueTypeFont;
using PdfNamedAction = LanvoDex.Actions.PdfNamedAction;
using BrushType = LanvoDex.Graphics.Images.Metafiles.BrushType;
using GradientBrushFlags = LanvoDex.Graphics.Images.Metafiles.GradientBrushFlags;
using ObjectImageFormat = LanvoDex.Graphics.Images.Metafiles.ObjectImageFormat;
using ObjectRegionInitState = LanvoDex.Graphics.Images.Metafiles.ObjectRegionInitState;
using ObjectType = LanvoDex.Graphics.Images.Metafiles.ObjectType;
using PenFlags = LanvoDex.Graphics.Images.Metafiles.PenFlags;

internal class MetafilePlayer : EmfRecordPlayer
{
    #region Field and Property
    /// <summary>
    /// Shared store for every decoded object, looked up by slot with GetSlot/SetSlot, and for saved
    /// states and containers, looked up by id with GetValue/SetValue. Reset disposes it and sets it
    /// to null.
    /// </summary>
    private GdiResourceCache resourceCache = new GdiResourceCache();
    /// <summary>
    /// Set only by the constructor that takes a MetafileType. ProcessGdiRecord compares it with
    /// EmfPlusDual to decide whether a GetDC record opens a GDI section.
    /// </summary>
    private MetafileType metafileType;
    /// <summary>
    /// True from a GetDC record until the first record whose numeric type falls outside 1 to 122.
    /// While it is true, ProcessGdiRecord replays records through the base player.
    /// </summary>
    private bool inGdiSection;
    /// <summary>
    /// Copy of the custom end-cap outline from the most recently parsed pen. ReadPenValue clears it
    /// at the start of every pen and SetDrawCurve reads it, so it tracks the last pen object read,
    /// not the pen a curve draws with.
    /// </summary>
    private GraphicsPath customEndCapPath;
    /// <summary>
    /// Starts true and is cleared by SetFillRects the first time a fill rectangle record meets its
    /// skip condition; see that method.
    /// </summary>
    private bool isFirst = true;

    private GdiResourceCache ResourceCache
    {
        get
        {
            return resourceCache;
        }
    }

    /// <summary>
    /// Returns the stored type. An instance built with the ErrorLogger constructor never assigns
    /// it, so it keeps the enum's default value.
    /// </summary>
    public override MetafileType MetafileType
    {
        get
        {
            return metafileType;
        }
    }
    #endregion Field and Property

    #region Constructor
    /// <summary>
    /// Initializes a new instance of the <see cref="MetafilePlayer"/> class.
    /// </summary>
    /// <param name="type">The type of the metafile.</param>
    /// <param name="size">The size of the metafile.</param>
    public MetafilePlayer(MetafileType type, SizeF size)
        : base(size)
    {
        this.metafileType = type;
    }

    /// <summary>
    /// Initializes a new instance of the <see cref="MetafilePlayer"/> class.
    /// </summary>
    /// <param name="context">The drawing context.</param>
    /// <param name="size">The size of the metafile.</param>
    public MetafilePlayer(ErrorLogger context, SizeF size)
        : base(context)
    {
    }
    #endregion Constructor

    #region Override
    /// <summary>
    /// Gets the <see cref="System.Drawing.Graphics.EnumerateMetafileProc"/>.
    /// </summary>
    protected override System.Drawing.Graphics.EnumerateMetafileProc GetRecordProc()
    {
        // Wraps the private handler so that the base enumeration routes every record, EMF and EMF+
        // alike, through EnumerateMetafileProcMethod.
        return new System.Drawing.Graphics.EnumerateMetafileProc(EnumerateMetafileProcMethod);
    }

    public override void Reset()
    {
        // The base state is reset before the cache is released. Because the field is then null, a
        // second Reset skips the dispose step.
        base.Reset();
        if (resourceCache != null)
        {
            resourceCache.Dispose();
            resourceCache = null;
        }
    }
    #endregion Override

    #region Method

    /// <summary>
    /// This methods processes the records that the enumeration calls back with.
    /// </summary>
    /// <param name="recordType">The type of the record.</param>
    /// <param name="flags">Specifies flags that provide more information about this record.</param>
    /// <param name="recordSize">Indicates the size of this record in bytes.</param>
    /// <param name="data">A pointer to the data of this record.</param>
    /// <param name="callback">Used if this method calls EnumerateMetafile recursively.</param>
    /// <returns>Returns true to continue the enumeration.</returns>
    private bool EnumerateMetafileProcMethod(EmfPlusRecordType recordType,
        int flags, int recordSize, IntPtr data, PlayRecordCallback callback)
    {
        // The buffer always has recordSize bytes. When the data pointer is zero it stays all zeros
        // instead of becoming null, so the handlers' null checks do not fire and they read zeros.
        byte[] dataArray = new byte[recordSize];
        if (data != IntPtr.Zero)
        {
            Marshal.Copy(data, dataArray, 0, recordSize);
        }
        // GDI replay runs for every record before the dispatch, so the GetDC section state is
        // updated even when the handler below fails.
        ProcessGdiRecord(recordType, flags, recordSize, data, callback);
        // Any exception from a handler, including the one the default branch raises, is caught and
        // discarded. A malformed record therefore loses only its own drawing and the enumeration
        // goes on.
        try
        {
            // The EMF header and EMF end-of-file records are checked before the EMF+ switch. Both
            // end-of-file kinds reach SetEndOfFile, which balances the SaveState issued by
            // SetEmfHeader.
            if (recordType == EmfPlusRecordType.EmfHeader)
            {
                SetEmfHeader(dataArray);
            }
            else if (recordType == EmfPlusRecordType.EmfEof)
            {
                SetEndOfFile();
            }
            else
            {
                switch (recordType)
                {
                    case EmfPlusRecordType.Header:
                        SetHeader(dataArray, flags);
                        break;
                    case EmfPlusRecordType.EndOfFile:
                        SetEndOfFile();
                        break;
                    case EmfPlusRecordType.Object:
                        SetObject(dataArray, flags);
                        break;
                    case EmfPlusRecordType.Clear:
                        SetClear(dataArray);
                        break;
                    case EmfPlusRecordType.FillRects:
                        SetFillRects(dataArray, flags);
                        break;
                    case EmfPlusRecordType.DrawRects:
                        SetDrawRects(dataArray, flags);
                        break;
                    case EmfPlusRecordType.FillPolygon:
                        SetFillPolygon(dataArray, flags);
                        break;
                    case EmfPlusRecordType.DrawLines:
                        SetDrawLines(dataArray, flags);
                        break;
                    case EmfPlusRecordType.FillEllipse:
                        SetFillEllipse(dataArray, flags);
                        break;
                    case EmfPlusRecordType.DrawEllipse:
                        SetDrawEllipse(dataArray, flags);
                        break;
                    case EmfPlusRecordType.FillPie:
                        SetFillPie(dataArray, flags);
                        break;
                    case EmfPlusRecordType.DrawPie:
                        SetDrawPie(dataArray, flags);
                        break;
                    case EmfPlusRecordType.DrawArc:
                        SetDrawArc(dataArray, flags);
                        break;
                    case EmfPlusRecordType.FillRegion:
                        SetFillRegion(dataArray, flags);
                        break;
                    case EmfPlusRecordType.FillPath:
                        SetFillPath(dataArray, flags);
                        break;
                    case EmfPlusRecordType.DrawPath:
                        SetDrawPath(dataArray, flags);
                        break;
                    case EmfPlusRecordType.FillClosedCurve:
                        SetFillClosedCurve(dataArray, flags);
                        break;
                    case EmfPlusRecordType.DrawClosedCurve:
                        SetDrawClosedCurve(dataArray, flags);
                        break;
                    case EmfPlusRecordType.DrawCurve:
                        SetDrawCurve(dataArray, flags);
                        break;
                    case EmfPlusRecordType.DrawBeziers:
                        SetDrawBeziers(dataArray, flags);
                        break;
                    case EmfPlusRecordType.DrawImage:
                        DrawImage(dataArray, flags);
                        break;
                    case EmfPlusRecordType.DrawImagePoints:
                        SetDrawImagePoints(dataArray, flags);
                        break;
                    case EmfPlusRecordType.DrawString:
                        SetDrawString(dataArray, flags);
                        break;
                    case EmfPlusRecordType.SetRenderingOrigin:
                        SetRenderingOrigin(dataArray);
                        break;
                    case EmfPlusRecordType.SetAntiAliasMode:
                        SetSmoothingMode(dataArray, flags);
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
                        SetSave(dataArray);
                        break;
                    case EmfPlusRecordType.Restore:
                        SetRestore(dataArray);
                        break;
                    case EmfPlusRecordType.BeginContainer:
                        SetBeginContainer(dataArray, flags);
                        break;
                    case EmfPlusRecordType.BeginContainerNoParams:
                        SetBeginContainerNoParams(dataArray);
                        break;
                    case EmfPlusRecordType.EndContainer:
                        SetEndContainer(dataArray);
                        break;
                    case EmfPlusRecordType.SetWorldTransform:
                        SetWorldTransform(dataArray);
                        break;
                    case EmfPlusRecordType.ResetWorldTransform:
                        SetResetWorldTransform(dataArray);
                        break;
                    case EmfPlusRecordType.MultiplyWorldTransform:
                        SetMultiplyWorldTransform(dataArray, flags);
                        break;
                    case EmfPlusRecordType.TranslateWorldTransform:
                        SetTranslateWorldTransform(dataArray, flags);
                        break;
                    case EmfPlusRecordType.ScaleWorldTransform:
                        SetScaleWorldTransform(dataArray, flags);
                        break;
                    case EmfPlusRecordType.RotateWorldTransform:
                        SetRotateWorldTransform(dataArray, flags);
                        break;
                    case EmfPlusRecordType.SetPageTransform:
                        // Only the first page-transform record per context takes effect. The
                        // context flag is raised before applying, so every later SetPageTransform
                        // record is ignored while the flag stays set.
                        if (!Context.IsPageTransformSet())
                        {
                            Context.SetPageTransformSet(true);
                            SetPageTransform(dataArray, flags);
                        }
                        break;
                    case EmfPlusRecordType.ResetClip:
                        SetResetClip(dataArray);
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
                        SetOffsetClip(dataArray);
                        break;
                    case EmfPlusRecordType.DrawDriverString:
                        SetDrawDriverStringValue(dataArray, flags);
                        break;
                    default:
                        // Record types without their own case go to the base player. If it reports
                        // that it could not play the record, the exception raised here is
                        // swallowed by the catch below.
                        if (!PlayEmfRecord(recordType, flags, recordSize, data, callback))
                        {
                            throw new Exception("Unknown recordType: a dispaly list item is missing");
                        }
                        break;
                }
            }
        }
        catch
        {
        }
        // Always returns true, which keeps the enumeration running to the end of the metafile
        // whatever happened to this record.
        return true;
    }

    /// <summary>
    /// Process a type of record:EmfPlusRecordType.Header
    /// </summary>
    /// <param name="data">The data of this record.</param>
    /// <param name="flags">Specifies flags that provide more information about this record.</param>
    private void SetHeader(byte[] data, int flags)
    {
        // The record bytes and flags are not read. Page unit and scale come from the base Unit and
        // Scale members, and only non-default values (a unit other than Display, a scale other
        // than 1) are pushed to the context.
        if (Unit != GraphicsUnit.Display)
        {
            Context.SetPageUnit(Unit);
        }
        if (Scale != 1f)
        {
            Context.SetPageScale(Scale);
        }
    }

    /// <summary>
    /// Process a type of record:EmfPlusRecordType.EmfHeader
    /// </summary>
    /// <param name="data">The data of this record.</param>
    private void SetEmfHeader(byte[] data)
    {
        if (data == null)
        {
            throw new ArgumentNullException(PdfNamedAction.b("", 18));
        }
        int offset = 0;
        // The record data starts with four 32-bit integers that give the bounds as x, y, width,
        // height.
        Rectangle bounds = GetRectValue(data, ref offset);
        PointF origin = bounds.Location;
        // A non-zero origin grows the bounds by one unit in each direction and moves them to zero.
        // Example: bounds (10, 20, 99, 49) become (0, 0, 100, 50), while origin keeps (10, 20).
        if (origin != PointF.Empty)
        {
            bounds.Width += 1;
            bounds.Height += 1;
            bounds.Location = Point.Empty;
        }
        // When the context is nested, the page size is the bounds size, so both ratios come out as
        // 1 unless a negative origin recomputes them below. Otherwise the context's own bounds
        // decide the scale.
        SizeF pageSize = Context.IsNested() ? (SizeF)bounds.Size : Context.GetBounds().Size;
        // Example: page 200 by 100, bounds 100 by 50, origin (10, 20). scaleX is 200/100 = 2. For
        // scaleY, 100 + 20 differs from 50, so it is 100/50 = 2.
        float scaleX = pageSize.Width == bounds.Width ? 1f : pageSize.Width / bounds.Width;
        float scaleY = pageSize.Height + origin.Y == bounds.Height ? 1f : pageSize.Height / bounds.Height;
        PointF translation = PointF.Empty;
        if (origin != PointF.Empty)
        {
            if (origin.X < 0f)
            {
                // A negative origin shrinks the usable page by that amount. Example: origin.X -10,
                // page width 200, bounds width 100 gives (200 - 10)/100 = 1.9.
                scaleX = pageSize.Width + origin.X == bounds.Width ? 1f : (pageSize.Width + origin.X) / bounds.Width;
            }
            if (origin.Y < 0f)
            {
                scaleY = pageSize.Height + origin.Y == bounds.Height ? 1f : (pageSize.Height + origin.Y) / bounds.Height;
            }
            // The translation moves the origin to zero and then shifts by 2 units. Origin (10, 20)
            // gives (-8, -18).
            translation = new PointF(-origin.X + 2f, -origin.Y + 2f);
        }
        // The frame transform is applied only when neither origin coordinate is negative. With a
        // negative origin, the recomputed scales and the translation are left unused.
        if (origin.X >= 0f && origin.Y >= 0f)
        {
            Context.SetFrameTransform(translation, new SizeF(scaleX, scaleY));
        }
        // Saves the state after the frame transform so that SetEndOfFile can restore it when the
        // metafile ends.
        SaveGraphicsState();
    }

    /// <summary>
    /// Saves the graphics state at the beginning of the metafile.
    /// </summary>
    private void SaveGraphicsState()
    {
        Context.SaveState();
    }

    /// <summary>
    /// Process the end of the metafile.
    /// </summary>
    private void SetEndOfFile()
    {
        Context.RestoreState();
    }

    /// <summary>
    /// Process a type of record:EmfPlusRecordType.BeginContainer
    /// </summary>
    /// <param name="data">The data of this record.</param>
    /// <param name="flags">Specifies flags that provide more information about this record.</param>
    private void SetBeginContainer(byte[] data, int flags)
    {
        // Nested contexts ignore begin-container records, and SetEndContainer ignores
        // end-container records in the same case, so the two stay paired.
        if (Context.IsNested())
        {
            return;
        }
        if (data == null)
        {
            throw new ArgumentNullException(PdfNamedAction.b("", 18));
        }
        int offset = 0;
        int size = GraphicsRendererBase.FloatSize;
        // Layout: destination rectangle and source rectangle, both as floats, then a 32-bit
        // container id.
        RectangleF destRect = ReadRectFromArray(data, ref offset, size);
        RectangleF srcRect = ReadRectFromArray(data, ref offset, size);
        // The whole flags value is taken as the GraphicsUnit for the container.
        GraphicsUnit unit = (GraphicsUnit)flags;
        GraphicsContainer container = Context.BeginContainer(destRect, srcRect, unit);
        int index = ReadInt32FromArray(data, ref offset);
        // The container is stored under the record's id with SetValue. SetEndContainer later reads
        // it back with GetValue and the same id.
        ResourceCache.SetValue(index, container);
    }

    /// <summary>
    /// Process a type of record:EmfPlusRecordType.BeginContainerNoParams
    /// </summary>
    /// <param name="data">The data of this record.</param>
    private void SetBeginContainerNoParams(byte[] data)
    {
        if (data == null)
        {
            throw new ArgumentNullException("Set Begin Container: data source is null");
        }
        // This variant has no rectangles, so the container id is the first integer of the data.
        // Unlike SetBeginContainer, it runs even in a nested context.
        GraphicsContainer container = Context.BeginContainer();
        int offset = 0;
        int index = ReadInt32FromArray(data, ref offset);
        ResourceCache.SetValue(index, container);
    }

    /// <summary>
    /// Process a type of record:EmfPlusRecordType.Clear
    /// </summary>
    /// <param name="data">The data of this record.</param>
    private void SetClear(byte[] data)
    {
        if (data == null)
        {
            throw new ArgumentNullException(PdfNamedAction.b("", 6));
        }
        int offset = 0;
        // The data holds one color in the four-byte order that ReadColor decodes.
        Color color = ReadColor(data, ref offset);
        Context.Clear(color);
    }

    /// <summary>
    /// Process a type of record:EmfPlusRecordType.DrawArc
    /// </summary>
    /// <param name="data">The data of this record.</param>
    /// <param name="flags">Specifies flags that provide more information about this record.</param>
    private void SetDrawArc(byte[] data, int flags)
    {
        if (data == null)
        {
            throw new ArgumentNullException(PdfNamedAction.b("", 14));
        }
        // The pen comes from the cache slot in the low byte of flags. If that slot holds no Pen,
        // the record is dropped without drawing.
        Pen pen = ResourceCache.GetSlot(GetObjectIndex(flags)) as Pen;
        if (pen == null)
        {
            return;
        }
        int size = GraphicsRendererBase.FloatSize;
        int offset = 0;
        // Start and sweep angles are always floats. Only the bounding rectangle switches between
        // float and 16-bit coordinates, through flag bit 0x4000 checked in GetUnit.
        float start = ReadNumber(data, offset, size);
        offset += size;
        float sweep = ReadNumber(data, offset, size);
        offset += size;
        size = GetUnit(flags);
        RectangleF rect = ReadRectFromArray(data, ref offset, size);
        Context.DrawArc(pen, rect, start, sweep);
    }

    /// <summary>
    /// Process a type of record:EmfPlusRecordType.DrawBeziers
    /// </summary>
    /// <param name="data">The data of this record.</param>
    /// <param name="flags">Specifies flags that provide more information about this record.</param>
    private void SetDrawBeziers(byte[] data, int flags)
    {
        if (data == null)
        {
            throw new ArgumentNullException(PdfNamedAction.b("", 2));
        }
        Pen pen = ResourceCache.GetSlot(GetObjectIndex(flags)) as Pen;
        if (pen == null)
        {
            return;
        }
        int offset = 0;
        int size = GraphicsRendererBase.IntSize;
        // Layout: a 32-bit point count followed by that many points. ReadPointsFromArray checks
        // that the count fits the remaining bytes.
        int count = BitConverter.ToInt32(data, offset);
        offset += size;
        size = GetUnit(flags);
        PointF[] points = ReadPointsFromArray(data, ref offset, count, size);
        Context.DrawBeziers(pen, points);
    }

    /// <summary>
    /// Process a type of record:EmfPlusRecordType.DrawClosedCurve
    /// </summary>
    /// <param name="data">The data of this record.</param>
    /// <param name="flags">Specifies flags that provide more information about this record.</param>
    private void SetDrawClosedCurve(byte[] data, int flags)
    {
        // Has no null checks. A slot without a Pen passes null on to the context, and null data
        // throws inside the readers, which the dispatcher catches.
        Pen pen = ResourceCache.GetSlot(GetObjectIndex(flags)) as Pen;
        int offset = 0;
        // Tension is read at the integer width. The fill mode is fixed to Winding and is not taken
        // from flags.
        float tension = ReadNumber(data, offset, GraphicsRendererBase.IntSize);
        offset += GraphicsRendererBase.IntSize;
        int count = BitConverter.ToInt32(data, offset);
        offset += GraphicsRendererBase.IntSize;
        PointF[] points = ReadPointsFromArray(data, ref offset, count, GetUnit(flags));
        PdfFillMode fillMode = PdfFillMode.Winding;
        Context.DrawClosedCurve(pen, points, tension, fillMode);
    }

    /// <summary>
    /// Process a type of record:EmfPlusRecordType.DrawCurve
    /// </summary>
    /// <param name="data">The data of this record.</param>
    /// <param name="flags">Specifies flags that provide more information about this record.</param>
    private void SetDrawCurve(byte[] data, int flags)
    {
        if (data == null)
        {
            throw new ArgumentNullException(PdfNamedAction.b("", 16));
        }
        Pen pen = ResourceCache.GetSlot(GetObjectIndex(flags)) as Pen;
        int offset = 0;
        float tension = ReadNumber(data, offset, GraphicsRendererBase.IntSize);
        offset += GraphicsRendererBase.IntSize;
        // The curve offset is read as a number and truncated to an int when passed to DrawCurve.
        float curveOffset = ReadNumber(data, offset, GraphicsRendererBase.IntSize);
        offset += GraphicsRendererBase.IntSize;
        // number of segments
        offset += GraphicsRendererBase.IntSize;
        // Point count, read after the skipped segment count.
        int count = BitConverter.ToInt32(data, offset);
        offset += GraphicsRendererBase.IntSize;
        PointF[] points = ReadPointsFromArray(data, ref offset, count, GetUnit(flags));
        PointF[] capPoints = null;
        // Points of the custom end cap from the last pen parsed with one, if any, are passed along
        // for drawing the curve end.
        if (customEndCapPath != null)
        {
            capPoints = customEndCapPath.PathPoints;
        }
        // The segment count passed is fixed at 1 and is not taken from the record's skipped
        // segment field.
        Context.DrawCurve(pen, points, capPoints, (int)curveOffset, 1, tension);
    }

    /// <summary>
    /// Process a type of record:EmfPlusRecordType.DrawEllipse
    /// </summary>
    /// <param name="data">The data of this record.</param>
    /// <param name="flags">Specifies flags that provide more information about this record.</param>
    private void SetDrawEllipse(byte[] data, int flags)
    {
        if (data == null)
        {
            throw new ArgumentNullException(PdfNamedAction.b("", 17));
        }
        Pen pen = ResourceCache.GetSlot(GetObjectIndex(flags)) as Pen;
        if (pen == null)
        {
            return;
        }
        int offset = 0;
        int size = GetUnit(flags);
        RectangleF rect = ReadRectFromArray(data, ref offset, size);
        Context.DrawEllipse(pen, rect);
    }

    /// <summary>
    /// Process a type of record:EmfPlusRecordType.DrawImage
    /// </summary>
    /// <param name="data">The data of this record.</param>
    /// <param name="flags">Specifies flags that provide more information about this record.</param>
    private void DrawImage(byte[] data, int flags)
    {
        if (data == null)
        {
            throw new ArgumentNullException(PdfNamedAction.b("", 5));
        }
        // The image comes from the cache slot in the low byte of flags. Any other object type
        // drops the record.
        Image image = ResourceCache.GetSlot(GetObjectIndex(flags)) as Image;
        if (image == null)
        {
            return;
        }
        int offset = 0;
        // Layout: image-attributes index (skipped here), 32-bit source unit, float source
        // rectangle, then the destination rectangle in the width that flag bit 0x4000 picks.
        int size = GraphicsRendererBase.IntSize;
        // image attributes index
        offset += size;
        int unitValue = BitConverter.ToInt32(data, offset);
        GraphicsUnit unit = (GraphicsUnit)unitValue;
        offset += size;
        size = GraphicsRendererBase.FloatSize;
        RectangleF sourceRect = ReadRectFromArray(data, ref offset, size);
        size = GetUnit(flags);
        RectangleF destRect = ReadRectFromArray(data, ref offset, size);
        MemoryStream stream = null;
        // Only Bitmap instances are re-encoded through GetImage. Other images, and bitmaps whose
        // encoding failed (null stream), are drawn from the cached object directly.
        if (image is Bitmap)
        {
            GetImage(image, out stream);
        }
        if (stream == null)
        {
            Context.DrawImage(image, destRect, sourceRect, unit);
            return;
        }
        // The image decoded from the stream is drawn, and the stream is disposed only after
        // drawing, because GDI+ needs a stream-backed image's stream while the image is in use.
        image = Image.FromStream(stream);
        Context.DrawImage(image, destRect, sourceRect, unit);
        stream.Dispose();
    }

    /// <summary>
    /// Process a type of record:EmfPlusRecordType.DrawImagePoints
    /// </summary>
    /// <param name="data">The data of this record.</param>
    /// <param name="flags">Specifies flags that provide more information about this record.</param>
    private void SetDrawImagePoints(byte[] data, int flags)
    {
        if (data == null)
        {
            throw new ArgumentNullException(PdfNamedAction.b("", 12));
        }
        Image image = ResourceCache.GetSlot(GetObjectIndex(flags)) as Image;
        if (image == null)
        {
            return;
        }
        int offset = 0;
        int size = GraphicsRendererBase.IntSize;
        // The first integer is an image-attributes slot. A negative value means no attributes, and
        // a slot that holds something else also yields null.
        int index = BitConverter.ToInt32(data, offset);
        offset += size;
        ImageAttributes attributes = null;
        if (index >= 0)
        {
            attributes = ResourceCache.GetSlot(index) as ImageAttributes;
        }
        int unitValue = BitConverter.ToInt32(data, offset);
        offset += size;
        GraphicsUnit unit = (GraphicsUnit)unitValue;
        size = GraphicsRendererBase.FloatSize;
        RectangleF sourceRect = ReadRectFromArray(data, ref offset, size);
        // After the float source rectangle comes the count of destination points, which are read
        // in the width given by the flags.
        int count = BitConverter.ToInt32(data, offset);
        offset += size;
        size = GetUnit(flags);
        PointF[] points = ReadPointsFromArray(data, ref offset, count, size);
        MemoryStream stream = null;
        if (image is Bitmap)
        {
            GetImage(image, out stream);
        }
        if (stream == null)
        {
            Context.DrawImage(image, points, sourceRect, unit, attributes);
            return;
        }
        // Same re-encode path as DrawImage; the destination is a point array instead of a
        // rectangle.
        image = Image.FromStream(stream);
        Context.DrawImage(image, points, sourceRect, unit, attributes);
        stream.Dispose();
    }

    /// <summary>
    /// Process a type of record:EmfPlusRecordType.DrawLines
    /// </summary>
    /// <param name="data">The data of this record.</param>
    /// <param name="flags">Specifies flags that provide more information about this record.</param>
    private void SetDrawLines(byte[] data, int flags)
    {
        if (data == null)
        {
            throw new ArgumentNullException(PdfNamedAction.b("", 11));
        }
        Pen pen = ResourceCache.GetSlot(GetObjectIndex(flags)) as Pen;
        if (pen == null)
        {
            return;
        }
        int offset = 0;
        int size = GraphicsRendererBase.IntSize;
        int count = BitConverter.ToInt32(data, offset);
        offset += size;
        size = GetUnit(flags);
        PointF[] points = ReadPointsFromArray(data, ref offset, count, size);
        Context.DrawLines(pen, points);
    }

    /// <summary>
    /// Process a type of record:EmfPlusRecordType.DrawPath
    /// </summary>
    /// <param name="data">The data of this record.</param>
    /// <param name="flags">Specifies flags that provide more information about this record.</param>
    private void SetDrawPath(byte[] data, int flags)
    {
        if (data == null)
        {
            throw new ArgumentNullException(PdfNamedAction.b("", 3));
        }
        // The pen slot is the first integer of the data, while the path slot comes from the low
        // byte of flags. Both must resolve to the right types, or nothing is drawn.
        int penIndex = BitConverter.ToInt32(data, 0);
        Pen pen = ResourceCache.GetSlot(penIndex) as Pen;
        GraphicsPath path = ResourceCache.GetSlot(GetObjectIndex(flags)) as GraphicsPath;
        if (path == null || pen == null)
        {
            return;
        }
        Context.DrawPath(pen, path);
    }

    /// <summary>
    /// Process a type of record:EmfPlusRecordType.DrawPie
    /// </summary>
    /// <param name="data">The data of this record.</param>
    /// <param name="flags">Specifies flags that provide more information about this record.</param>
    private void SetDrawPie(byte[] data, int flags)
    {
        if (data == null)
        {
            throw new ArgumentNullException(PdfNamedAction.b("", 7));
        }
        Pen pen = ResourceCache.GetSlot(GetObjectIndex(flags)) as Pen;
        if (pen == null)
        {
            return;
        }
        int offset = 0;
        int size = GraphicsRendererBase.FloatSize;
        // Same layout as SetDrawArc: two float angles, then a rectangle whose width follows flag
        // bit 0x4000.
        float start = ReadNumber(data, offset, size);
        offset += size;
        float sweep = ReadNumber(data, offset, size);
        offset += size;
        size = GetUnit(flags);
        RectangleF rect = ReadRectFromArray(data, ref offset, size);
        Context.DrawPie(pen, rect, start, sweep);
    }

    /// <summary>
    /// Process a type of record:EmfPlusRecordType.DrawRects
    /// </summary>
    /// <param name="data">The data of this record.</param>
    /// <param name="flags">Specifies flags that provide more information about this record.</param>
    private void SetDrawRects(byte[] data, int flags)
    {
        if (data == null)
        {
            throw new ArgumentNullException(PdfNamedAction.b("", 11));
        }
        Pen pen = ResourceCache.GetSlot(GetObjectIndex(flags)) as Pen;
        if (pen == null)
        {
            return;
        }
        int offset = 0;
        int size = GraphicsRendererBase.IntSize;
        int count = BitConverter.ToInt32(data, offset);
        offset += size;
        size = GetUnit(flags);
        // Each rectangle has four coordinates, so the count is checked against four items per
        // rectangle. Example: a count of 3 needs 12 coordinate widths after the count field.
        CheckCount(data, offset, count, size * 4);
        RectangleF[] rects = new RectangleF[count];
        for (int index = 0; index < count; index++)
        {
            RectangleF rect = ReadRectFromArray(data, ref offset, size);
            rects[index] = rect;
        }
        Context.DrawRectangles(pen, rects);
    }

    /// <summary>
    /// Process a type of record:EmfPlusRecordType.DrawString
    /// </summary>
    /// <param name="data">The data of this record.</param>
    /// <param name="flags">Specifies flags that provide more information about this record.</param>
    private void SetDrawString(byte[] data, int flags)
    {
        if (data == null)
        {
            throw new ArgumentNullException(PdfNamedAction.b("", 6));
        }
        int offset = 0;
        int size = GraphicsRendererBase.FloatSize;
        bool isSimhei = false;
        // Layout: the font comes from the flags slot, the brush is either inline or a slot index
        // (see GetBrushValue), then a string-format slot, the character count, a float layout
        // rectangle and the UTF-16 text.
        Font font = ResourceCache.GetFont(GetObjectIndex(flags));
        Brush brush = GetBrushValue(data, ref offset, flags);
        int formatIndex = BitConverter.ToInt32(data, offset);
        offset += GraphicsRendererBase.IntSize;
        StringFormat stringFormat = null;
        // A negative format index means no StringFormat. A slot that holds something else also
        // leaves it null.
        if (formatIndex >= 0)
        {
            stringFormat = ResourceCache.GetSlot(formatIndex) as StringFormat;
        }
        int length = BitConverter.ToInt32(data, offset);
        offset += GraphicsRendererBase.IntSize;
        RectangleF rect = ReadRectFromArray(data, ref offset, size);
        // The count is in UTF-16 code units, so it is doubled to get bytes. Example: 5 characters
        // read 10 bytes.
        char[] array = Encoding.Unicode.GetChars(data, offset, length * 2);
        string text = new string(array);
        // Only text with non-ASCII characters is tested against the font's glyph coverage through
        // PdfTrueTypeFont.
        if (PdfString.HasNonAsciiChars(text))
        {
            PdfFontBase p = new PdfTrueTypeFont(font);
            // When GetLineInFont returns false and the format is right-to-left, or the family name
            // matches the one compared below, the font is swapped for the substitute family at the
            // same size and style. SetDestRectValue then moves the rectangle to keep the baseline.
            if (!p.GetLineInFont(text))
            {
                if (stringFormat != null && (stringFormat.FormatFlags & StringFormatFlags.DirectionRightToLeft) != 0)
                {
                    Font oldFont = font.Clone() as Font;
                    font = new Font("microsoft yahei", font.Size, font.Style);
                    SetDestRectValue(oldFont, font, ref rect);
                }
                else if (font.Name.ToLower().Equals("simhei"))
                {
                    Font oldFont = font.Clone() as Font;
                    font = new Font("microsoft yahei", font.Size, font.Style);
                    SetDestRectValue(oldFont, font, ref rect);
                }
            }
            // Marks text that contains a character in the range checked by IsSimhei; that text is
            // drawn as a filled outline further down.
            isSimhei = IsSimhei(text);
        }
        // The named family is swapped whatever the characters are. After an earlier swap the name
        // no longer matches, so the swap and the rectangle shift happen at most once.
        if (font.Name.ToLower().Equals("simhei"))
        {
            Font oldFont = font.Clone() as Font;
            font = new Font("microsoft yahei", font.Size, font.Style);
            SetDestRectValue(oldFont, font, ref rect);
        }
        // Text flagged by IsSimhei is turned into a glyph outline within the layout rectangle and
        // filled with the brush instead of being drawn as text. The path is disposed right after
        // filling.
        if (isSimhei)
        {
            GraphicsPath path = new GraphicsPath();
            path.AddString(text, font.FontFamily, (int)font.Style, font.Size, rect, stringFormat);
            Context.FillPath(brush, path);
            path.Dispose();
            return;
        }
        // A format, a font and a rectangle with no NaN coordinates together select the
        // format-aware draw call.
        if (stringFormat != null && font != null && IsValidRect(rect))
        {
            Context.DrawString(text, font, brush, rect, stringFormat);
            return;
        }
        // Without a font, or with a NaN coordinate in the rectangle, the record draws nothing.
        if (font == null || !IsValidRect(rect))
        {
            return;
        }
        if (rect.Width == 0f && rect.Height == 0f && font.Name.ToLower().Equals("simhei"))
        {
            Bitmap bitmap = new Bitmap(1, 1);
            try
            {
                System.Drawing.Graphics graphics = System.Drawing.Graphics.FromImage(bitmap);
                SizeF size1 = graphics.MeasureString(text, font);
                SizeF size2 = new PdfTrueTypeFont(font).MeasureString(text);
                float height = size1.Height - font.Height;
                while (size1.Height - height > size2.Height)
                {
                    font = new Font(font.Name, font.Size + 0.5F, font.Style);
                    size2 = new PdfTrueTypeFont(font).MeasureString(text);
                }
            }
            finally
            {
                if (bitmap != null)
                {
                    bitmap.Dispose();
                }
            }
        }
        // Without a StringFormat the text is drawn with the layout rectangle alone.
        Context.DrawString(text, font, brush, rect);
    }

    /// <summary>
    /// Process a type of record:EmfPlusRecordType.DrawDriverString
    /// </summary>
    /// <param name="data">The data of this record.</param>
    /// <param name="flags">Specifies flags that provide more information about this record.</param>
    private void SetDrawDriverStringValue(byte[] data, int flags)
    {
        Font font = ResourceCache.GetFont(GetObjectIndex(flags));
        int offset = 0;
        int size = GraphicsRendererBase.FloatSize;
        // Layout: brush, a skipped options integer, a skipped matrix-present integer, the glyph
        // count, the UTF-16 glyphs, then one float point per glyph.
        Brush brush = GetBrushValue(data, ref offset, flags);
        // driver string options
        offset += GraphicsRendererBase.IntSize;
        // matrix present
        offset += GraphicsRendererBase.IntSize;
        int length = BitConverter.ToInt32(data, offset);
        offset += GraphicsRendererBase.IntSize;
        char[] array = Encoding.Unicode.GetChars(data, offset, length * 2);
        // Moves past the glyph text so that the per-glyph positions are read next.
        offset += length * 2;
        // Each glyph is drawn on its own at its recorded point, with a zero-size rectangle raised
        // by the font's em size in points. Example: point (10, 50) with a 12-point font draws at
        // (10, 38).
        foreach (char c in array)
        {
            PointF position = ReadPointFromArray(data, ref offset, size);
            RectangleF destRect = new RectangleF(position.X, position.Y - font.SizeInPoints, 0f, 0f);
            Context.DrawString(c.ToString(), font, brush, destRect);
        }
    }

    /// <summary>
    /// Process a type of record:EmfPlusRecordType.EndContainer.
    /// </summary>
    /// <param name="data">The data of this record.</param>
    private void SetEndContainer(byte[] data)
    {
        // Matches the nested-context skip in SetBeginContainer, so a container that was never
        // begun is never ended.
        if (Context.IsNested())
        {
            return;
        }
        if (data == null)
        {
            throw new ArgumentNullException("Set End Container: data source is null");
        }
        int index = BitConverter.ToInt32(data, 0);
        // Looks up the container stored under this id by SetBeginContainer or
        // SetBeginContainerNoParams. An id with no container yields null, which is passed on as
        // is.
        GraphicsContainer container = ResourceCache.GetValue(index) as GraphicsContainer;
        Context.EndContainer(container);
    }

    /// <summary>
    /// Process a type of record:EmfPlusRecordType.FillClosedCurve
    /// </summary>
    /// <param name="data">The data of this record.</param>
    /// <param name="flags">Specifies flags that provide more information about this record.</param>
    private void SetFillClosedCurve(byte[] data, int flags)
    {
        // Fill mode comes from flag bit 0x2000 (set means Winding). The brush is read first, then
        // a float tension, the point count and the points.
        FillMode fillMode = GetFillMode(flags);
        int offset = 0;
        Brush brush = GetBrushValue(data, ref offset, flags);
        float tension = ReadNumber(data, offset, GraphicsRendererBase.FloatSize);
        offset += GraphicsRendererBase.FloatSize;
        int count = BitConverter.ToInt32(data, offset);
        offset += GraphicsRendererBase.IntSize;
        int size = GetUnit(flags);
        PointF[] points = ReadPointsFromArray(data, ref offset, count, size);
        Context.FillClosedCurve(brush, points, fillMode, tension);
    }

    /// <summary>
    /// Process a type of record:EmfPlusRecordType.FillEllipse
    /// </summary>
    /// <param name="data">The data of this record.</param>
    /// <param name="flags">Specifies flags that provide more information about this record.</param>
    private void SetFillEllipse(byte[] data, int flags)
    {
        if (data == null)
        {
            throw new ArgumentNullException(PdfNamedAction.b("", 4));
        }
        int offset = 0;
        // Brush first, then the ellipse's bounding rectangle in the width that flag bit 0x4000
        // picks.
        Brush brush = GetBrushValue(data, ref offset, flags);
        int size = GetUnit(flags);
        RectangleF rect = ReadRectFromArray(data, ref offset, size);
        Context.FillEllipse(brush, rect);
    }

    /// <summary>
    /// Process a type of record:EmfPlusRecordType.FillPath
    /// </summary>
    /// <param name="data">The data of this record.</param>
    /// <param name="flags">Specifies flags that provide more information about this record.</param>
    private void SetFillPath(byte[] data, int flags)
    {
        if (data == null)
        {
            throw new ArgumentNullException(PdfNamedAction.b("", 15));
        }
        // The brush is read before the path check. If the flags slot holds no GraphicsPath, the
        // record draws nothing.
        GraphicsPath path = ResourceCache.GetSlot(GetObjectIndex(flags)) as GraphicsPath;
        int offset = 0;
        Brush brush = GetBrushValue(data, ref offset, flags);
        if (path == null)
        {
            return;
        }
        Context.FillPath(brush, path);
    }

    /// <summary>
    /// Process a type of record:EmfPlusRecordType.FillPie
    /// </summary>
    /// <param name="data">The data of this record.</param>
    /// <param name="flags">Specifies flags that provide more information about this record.</param>
    private void SetFillPie(byte[] data, int flags)
    {
        if (data == null)
        {
            throw new ArgumentNullException(PdfNamedAction.b("", 18));
        }
        int offset = 0;
        Brush brush = GetBrushValue(data, ref offset, flags);
        int size = GraphicsRendererBase.FloatSize;
        float start = ReadNumber(data, offset, size);
        offset += size;
        float sweep = ReadNumber(data, offset, size);
        offset += size;
        size = GetUnit(flags);
        RectangleF rect = ReadRectFromArray(data, ref offset, size);
        // Angles are floats. The rectangle is passed to FillPie as four separate components.
        Context.FillPie(brush, rect.X, rect.Y, rect.Width, rect.Height, start, sweep);
    }

    /// <summary>
    /// Process a type of record:EmfPlusRecordType.FillPolygon
    /// </summary>
    /// <param name="data">The data of this record.</param>
    /// <param name="flags">Specifies flags that provide more information about this record.</param>
    private void SetFillPolygon(byte[] data, int flags)
    {
        if (data == null)
        {
            throw new ArgumentNullException(PdfNamedAction.b("", 5));
        }
        int offset = 0;
        // Brush, then a 32-bit point count, then the polygon's vertices.
        Brush brush = GetBrushValue(data, ref offset, flags);
        int size = GraphicsRendererBase.IntSize;
        int count = BitConverter.ToInt32(data, offset);
        offset += size;
        size = GetUnit(flags);
        PointF[] points = ReadPointsFromArray(data, ref offset, count, size);
        Context.FillPolygon(brush, points);
    }

    /// <summary>
    /// Process a type of record:EmfPlusRecordType.FillRects
    /// </summary>
    /// <param name="data">The data of this record.</param>
    /// <param name="flags">Specifies flags that provide more information about this record.</param>
    private void SetFillRects(byte[] data, int flags)
    {
        if (data == null)
        {
            throw new ArgumentNullException(PdfNamedAction.b("", 11));
        }
        int offset = 0;
        Brush brush = GetBrushValue(data, ref offset, flags);
        int size = GraphicsRendererBase.IntSize;
        int count = BitConverter.ToInt32(data, offset);
        offset += size;
        size = GetUnit(flags);
        CheckCount(data, offset, count, size * 4);
        RectangleF[] rects = new RectangleF[count];
        for (int index = 0; index < count; index++)
        {
            RectangleF rect = ReadRectFromArray(data, ref offset, size);
            rects[index] = rect;
        }
        // While isFirst is true, a brush that is not a SolidBrush, or whose color has any channel
        // at 255, makes this fill be skipped and clears isFirst. Example: opaque white (A 255) is
        // skipped, while a color of A 128, R 10, G 20, B 30 is drawn and leaves isFirst set for
        // the next fill.
        if (isFirst)
        {
            SolidBrush solidBrush = brush as SolidBrush;
            if (solidBrush == null
                || solidBrush.Color.A == 255
                || solidBrush.Color.R == 255
                || solidBrush.Color.G == 255
                || solidBrush.Color.B == 255)
            {
                isFirst = false;
                return;
            }
        }
        Context.FillRectangles(brush, rects);
    }

    /// <summary>
    /// Process a type of record:EmfPlusRecordType.FillRegion
    /// </summary>
    /// <param name="data">The data of this record.</param>
    /// <param name="flags">Specifies flags that provide more information about this record.</param>
    private void SetFillRegion(byte[] data, int flags)
    {
        if (data == null)
        {
            throw new ArgumentNullException(PdfNamedAction.b("", 0));
        }
        int offset = 0;
        // The brush comes first in the data, and the region comes from the flags slot. A slot
        // without a Region drops the record.
        Brush brush = GetBrushValue(data, ref offset, flags);
        Region region = ResourceCache.GetSlot(GetObjectIndex(flags)) as Region;
        if (region == null)
        {
            return;
        }
        Context.FillRegion(brush, region);
    }

    /// <summary>
    /// Process a type of record:EmfPlusRecordType.MultiplyWorldTransform
    /// </summary>
    /// <param name="data">The data of this record.</param>
    /// <param name="flags">Specifies flags that provide more information about this record.</param>
    private void SetMultiplyWorldTransform(byte[] data, int flags)
    {
        if (data == null)
        {
            throw new ArgumentNullException("Set Mult iply World Transform: data source is null");
        }
        int offset = 0;
        int size = GraphicsRendererBase.FloatSize;
        // Six floats form the matrix. Flag bit 0x2000 picks append order, otherwise the matrix is
        // prepended.
        Matrix matrix = GetMatrixValue(data, ref offset, size);
        MatrixOrder order = GetMatrixOrder(flags);
        Context.MultiplyTransform(matrix, order);
    }

    /// <summary>
    /// Process a type of record:EmfPlusRecordType.Object
    /// </summary>
    /// <param name="data">The data of this record.</param>
    /// <param name="flags">Specifies flags that provide more information about this record.</param>
    private void SetObject(byte[] data, int flags)
    {
        if (data == null)
        {
            throw new ArgumentNullException(PdfNamedAction.b("", 17));
        }
        // Bits 8 to 15 of flags give the object type and the low byte gives the slot. Example:
        // flags 0x0305 give type value 0x0300 and slot 5.
        int value = flags & 65280;
        ObjectType type = (ObjectType)value;
        int index = GetObjectIndex(flags);
        int offset = 0;
        object obj = null;
        switch (type)
        {
            case ObjectType.Brush:
                obj = ReadBrushValue(data, ref offset);
                break;
            case ObjectType.Pen:
                obj = ReadPenValue(data, ref offset);
                break;
            case ObjectType.Path:
                obj = GetGraphicsPathValue(data, ref offset);
                break;
            case ObjectType.Region:
                obj = GetRegion(data, ref offset);
                break;
            case ObjectType.Image:
                obj = GetImageValue(data, ref offset);
                break;
            case ObjectType.Font:
                obj = GetFont(data, ref offset);
                break;
            case ObjectType.StringFormat:
                obj = GetStringFormat(data, ref offset);
                break;
        }
        // Unrecognised types, and readers that return null, leave the existing slot contents
        // unchanged.
        if (obj != null)
        {
            ResourceCache.SetSlot(index, obj);
        }
    }

    /// <summary>
    /// Process a type of record:EmfPlusRecordType.OffsetClip
    /// </summary>
    /// <param name="data">The data of this record.</param>
    private void SetOffsetClip(byte[] data)
    {
        if (data == null)
        {
            throw new ArgumentNullException(PdfNamedAction.b("", 1));
        }
        int offset = 0;
        int size = GraphicsRendererBase.FloatSize;
        // Two floats give the clip translation in x and y.
        float dx = ReadNumber(data, offset, size);
        offset += size;
        float dy = ReadNumber(data, offset, size);
        Context.TranslateClip(dx, dy);
    }

    /// <summary>
    /// Process a type of record:EmfPlusRecordType.ResetClip
    /// </summary>
    /// <param name="data">The data of this record.</param>
    private void SetResetClip(byte[] data)
    {
        if (data == null)
        {
            throw new ArgumentNullException(PdfNamedAction.b("", 5));
        }
        // Apart from the null check the data is unused; the whole clip is reset.
        Context.ResetClip();
    }

    /// <summary>
    /// Process a type of record:EmfPlusRecordType.ResetWorldTransform
    /// </summary>
    /// <param name="data">The data of this record.</param>
    private void SetResetWorldTransform(byte[] data)
    {
        if (data == null)
        {
            throw new ArgumentNullException(PdfNamedAction.b("", 12));
        }
        Context.ResetTransform();
    }

    /// <summary>
    /// Process a type of record:EmfPlusRecordType.Restore
    /// </summary>
    /// <param name="data">The data of this record.</param>
    private void SetRestore(byte[] data)
    {
        if (data == null)
        {
            throw new ArgumentNullException(PdfNamedAction.b("", 14));
        }
        // The first integer is the id under which SetSave stored the state. An unknown id passes
        // null to Restore.
        int index = BitConverter.ToInt32(data, 0);
        GraphicsState state = ResourceCache.GetValue(index) as GraphicsState;
        Context.Restore(state);
    }

    /// <summary>
    /// Process a type of record:EmfPlusRecordType.RotateWorldTransform
    /// </summary>
    /// <param name="data">The data of this record.</param>
    /// <param name="flags">Specifies flags that provide more information about this record.</param>
    private void SetRotateWorldTransform(byte[] data, int flags)
    {
        if (data == null)
        {
            throw new ArgumentNullException(PdfNamedAction.b("", 5));
        }
        int offset = 0;
        int size = GraphicsRendererBase.FloatSize;
        // One float angle; flag bit 0x2000 selects append order.
        float angle = ReadNumber(data, offset, size);
        MatrixOrder order = GetMatrixOrder(flags);
        Context.RotateTransform(angle, order);
    }

    /// <summary>
    /// Process a type of record:EmfPlusRecordType.Save
    /// </summary>
    /// <param name="data">The data of this record.</param>
    private void SetSave(byte[] data)
    {
        if (data == null)
        {
            throw new ArgumentNullException(PdfNamedAction.b("", 13));
        }
        int index = BitConverter.ToInt32(data, 0);
        // The state returned by Save is kept under the record's id until a Restore record asks for
        // it.
        ResourceCache.SetValue(index, Context.Save());
    }

    /// <summary>
    /// Process a type of record:EmfPlusRecordType.ScaleWorldTransform
    /// </summary>
    /// <param name="data">The data of this record.</param>
    /// <param name="flags">Specifies flags that provide more information about this record.</param>
    private void SetScaleWorldTransform(byte[] data, int flags)
    {
        if (data == null)
        {
            throw new ArgumentNullException(PdfNamedAction.b("", 10));
        }
        int offset = 0;
        int size = GraphicsRendererBase.FloatSize;
        // Two floats give the x and y scale factors; flag bit 0x2000 selects append order.
        float scaleX = ReadNumber(data, offset, size);
        offset += size;
        float scaleY = ReadNumber(data, offset, size);
        MatrixOrder order = GetMatrixOrder(flags);
        Context.ScaleTransform(scaleX, scaleY, order);
    }

    /// <summary>
    /// Process a type of record:EmfPlusRecordType.SetAntiAliasMode
    /// </summary>
    /// <param name="data">The data of this record.</param>
    /// <param name="flags">Specifies flags that provide more information about this record.</param>
    private void SetSmoothingMode(byte[] data, int flags)
    {
        // Checks the data and changes nothing on the context. The smoothing mode in flags is not
        // applied.
        if (data == null)
        {
            throw new ArgumentNullException(PdfNamedAction.b("", 9));
        }
    }

    /// <summary>
    /// Process a type of record:EmfPlusRecordType.SetClipPath.
    /// </summary>
    /// <param name="data">The data of this record.</param>
    /// <param name="flags">Specifies flags that provide more information about this record.</param>
    private void SetClipPath(byte[] data, int flags)
    {
        if (data == null)
        {
            throw new ArgumentNullException(PdfNamedAction.b("", 3));
        }
        // The combine mode sits in bits 8 to 15 of flags and the path slot in the low byte.
        CombineMode mode = GetCombineMode(flags);
        GraphicsPath path = ResourceCache.GetSlot(GetObjectIndex(flags)) as GraphicsPath;
        if (path == null)
        {
            return;
        }
        Context.SetClip(path, mode);
    }

    /// <summary>
    /// Process a type of record:EmfPlusRecordType.SetClipRect
    /// </summary>
    /// <param name="data">The data of this record.</param>
    /// <param name="flags">Specifies flags that provide more information about this record.</param>
    private void SetClipRect(byte[] data, int flags)
    {
        if (data == null)
        {
            throw new ArgumentNullException(PdfNamedAction.b("", 15));
        }
        int offset = 0;
        int size = GraphicsRendererBase.FloatSize;
        // The clip rectangle is always read as floats, whatever flag bit 0x4000 says.
        RectangleF rect = ReadRectFromArray(data, ref offset, size);
        CombineMode mode = GetCombineMode(flags);
        Context.SetClip(rect, mode);
    }

    /// <summary>
    /// Process a type of record:EmfPlusRecordType.SetClipRegion.
    /// </summary>
    /// <param name="data">The data of this record.</param>
    /// <param name="flags">Specifies flags that provide more information about this record.</param>
    private void SetClipRegion(byte[] data, int flags)
    {
        if (data == null)
        {
            throw new ArgumentNullException(PdfNamedAction.b("", 11));
        }
        CombineMode mode = GetCombineMode(flags);
        Region region = ResourceCache.GetSlot(GetObjectIndex(flags)) as Region;
        if (region == null)
        {
            return;
        }
        // A region that is empty on the cache's canvas leaves the clip as it is, rather than
        // clipping everything away.
        if (region.IsEmpty(ResourceCache.Canvas))
        {
            return;
        }
        Context.SetClip(region, mode);
    }

    /// <summary>
    /// Process a type of record:EmfPlusRecordType.SetCompositingMode
    /// </summary>
    /// <param name="data">The data of this record.</param>
    /// <param name="flags">Specifies flags that provide more information about this record.</param>
    private void SetCompositingMode(byte[] data, int flags)
    {
    }

    /// <summary>
    /// Process a type of record:EmfPlusRecordType.SetCompositingQuality
    /// </summary>
    /// <param name="data">The data of this record.</param>
    /// <param name="flags">Specifies flags that provide more information about this record.</param>
    private void SetCompositingQuality(byte[] data, int flags)
    {
    }

    /// <summary>
    /// Process a type of record:EmfPlusRecordType.SetInterpolationMode
    /// </summary>
    /// <param name="data">The data of this record.</param>
    /// <param name="flags">Specifies flags that provide more information about this record.</param>
    private void SetInterpolationMode(byte[] data, int flags)
    {
    }

    /// <summary>
    /// Process a type of record:EmfPlusRecordType.SetPageTransform
    /// </summary>
    /// <param name="data">The data of this record.</param>
    /// <param name="flags">Specifies flags that provide more information about this record.</param>
    private void SetPageTransform(byte[] data, int flags)
    {
        if (data == null)
        {
            throw new ArgumentNullException("Set Page Transform: data source is null");
        }
        // The whole flags value is the page unit, and the first four bytes of data are the float
        // scale.
        GraphicsUnit unit = (GraphicsUnit)flags;
        float scale = BitConverter.ToSingle(data, 0);
        // A World unit leaves the page settings untouched.
        if (unit == GraphicsUnit.World)
        {
            return;
        }
        // Point stays as is and every other unit becomes Pixel. The scale is multiplied by the
        // context's DPI scale. Example: scale 0.5 with a DPI scale of 2 gives a page scale of 1.
        Context.SetPageUnit(unit == GraphicsUnit.Point ? unit : GraphicsUnit.Pixel);
        Context.SetPageScale(Context.GetDpiScale() * scale);
    }

    /// <summary>
    /// Process a type of record:EmfPlusRecordType.SetPixelOffsetMode
    /// </summary>
    /// <param name="data">The data of this record.</param>
    /// <param name="flags">Specifies flags that provide more information about this record.</param>
    private void SetPixelOffsetMode(byte[] data, int flags)
    {
    }

    /// <summary>
    /// Process a type of record:EmfPlusRecordType.SetRenderingOrigin
    /// </summary>
    /// <param name="data">The data of this record.</param>
    private void SetRenderingOrigin(byte[] data)
    {
        if (data == null)
        {
            throw new ArgumentNullException(PdfNamedAction.b("", 2));
        }
        int offset = 0;
        int size = GraphicsRendererBase.IntSize;
        // Two 32-bit integers give the rendering origin.
        int x = BitConverter.ToInt32(data, offset);
        offset += size;
        int y = BitConverter.ToInt32(data, offset);
        Point position = new Point(x, y);
        Context.SetRenderingOrigin(position);
    }

    /// <summary>
    /// Process a type of record:EmfPlusRecordType.SetTextContrast
    /// </summary>
    /// <param name="flags">Specifies flags that provide more information about this record.</param>
    private void SetTextContrast(int flags)
    {
    }

    /// <summary>
    /// Process a type of record:EmfPlusRecordType.SetTextRenderingHint
    /// </summary>
    /// <param name="flags">Specifies flags that provide more information about this record.</param>
    private void SetTextRenderingHint(int flags)
    {
        // The whole flags value is cast to the hint, and it is set on the underlying Graphics
        // object, not through the context's own setters.
        TextRenderingHint hint = (TextRenderingHint)flags;
        Context.GetGraphics().TextRenderingHint = hint;
    }

    /// <summary>
    /// Process a type of record:EmfPlusRecordType.SetWorldTransform
    /// </summary>
    /// <param name="data">The data of this record.</param>
    private void SetWorldTransform(byte[] data)
    {
        // Six floats replace the world transform outright. There is no null check, so null data
        // fails in the reader and is caught by the dispatcher.
        int offset = 0;
        int size = GraphicsRendererBase.FloatSize;
        Matrix matrix = GetMatrixValue(data, ref offset, size);
        Context.SetTransform(matrix);
    }

    /// <summary>
    /// Process a type of record:EmfPlusRecordType.TranslateWorldTransform
    /// </summary>
    /// <param name="data">The data of this record.</param>
    /// <param name="flags">Specifies flags that provide more information about this record.</param>
    private void SetTranslateWorldTransform(byte[] data, int flags)
    {
        if (data == null)
        {
            throw new ArgumentNullException(PdfNamedAction.b("", 3));
        }
        int offset = 0;
        int size = GraphicsRendererBase.FloatSize;
        // Two floats give the translation offsets; flag bit 0x2000 selects append order.
        float x = ReadNumber(data, offset, size);
        offset += size;
        float y = ReadNumber(data, offset, size);
        MatrixOrder order = GetMatrixOrder(flags);
        Context.TranslateTransform(x, y, order);
    }

    #endregion Method

    #region Help Method

    /// <summary>
    /// Builds a Pen from an EMF+ pen object. Fixed header fields come first, then optional fields
    /// in a fixed order gated by the pen flags, and finally the brush that gives the pen its color.
    /// </summary>
    private Pen ReadPenValue(byte[] data, ref int offset)
    {
        if (data == null)
        {
            throw new ArgumentNullException(PdfNamedAction.b("", 6));
        }
        // Cleared first so that a pen without a custom end cap does not inherit the previous pen's
        // cap outline.
        customEndCapPath = null;
        Pen pen = null;
        // The version value is kept because the custom end-cap parsing uses it as a marker to find
        // where the cap's path starts.
        int version = BitConverter.ToInt32(data, offset);
        offset += GraphicsRendererBase.IntSize;
        // The integer after the version is skipped unread.
        offset += GraphicsRendererBase.IntSize;
        int size = GraphicsRendererBase.FloatSize;
        int value = BitConverter.ToInt32(data, offset);
        offset += GraphicsRendererBase.IntSize;
        PenFlags penFlags = (PenFlags)value;
        // The integer between the pen flags and the width is skipped unread.
        offset += GraphicsRendererBase.IntSize;
        float width = ReadNumber(data, offset, size);
        offset += size;
        // The color starts empty; the brush read at the end supplies the actual paint.
        pen = new Pen(Color.Empty, width);

        // Each optional block advances the offset only when its flag bit is set. The blocks must
        // stay in this order, because skipping or reordering one shifts every field after it.
        if ((penFlags & PenFlags.Transform) != 0)
        {
            Matrix matrix = GetMatrixValue(data, ref offset, GraphicsRendererBase.FloatSize);
            pen.Transform = matrix;
        }

        if ((penFlags & PenFlags.StartCap) != 0)
        {
            value = BitConverter.ToInt32(data, offset);
            offset += GraphicsRendererBase.IntSize;
            LineCap startCap = (LineCap)value;
            pen.StartCap = startCap;
        }

        if ((penFlags & PenFlags.EndCap) != 0)
        {
            value = BitConverter.ToInt32(data, offset);
            offset += GraphicsRendererBase.IntSize;
            LineCap endCap = (LineCap)value;
            pen.EndCap = endCap;
        }

        if ((penFlags & PenFlags.LineJoin) != 0)
        {
            int join = BitConverter.ToInt32(data, offset);
            offset += GraphicsRendererBase.IntSize;
            LineJoin lineJoin = (LineJoin)join;
            pen.LineJoin = lineJoin;
        }

        if ((penFlags & PenFlags.MiterLimit) != 0)
        {
            float miterLimit = BitConverter.ToSingle(data, offset);
            offset += GraphicsRendererBase.FloatSize;
            pen.MiterLimit = miterLimit;
        }

        if ((penFlags & PenFlags.DashStyle) != 0)
        {
            int index = BitConverter.ToInt32(data, offset);
            offset += GraphicsRendererBase.IntSize;
            DashStyle dashStyle = (DashStyle)index;
            pen.DashStyle = dashStyle;
        }

        if ((penFlags & PenFlags.DashCap) != 0)
        {
            DashCap dashCap = (DashCap)BitConverter.ToInt32(data, offset);
            offset += GraphicsRendererBase.IntSize;
            pen.DashCap = dashCap;
        }

        if ((penFlags & PenFlags.DashOffset) != 0)
        {
            float dashOffset = BitConverter.ToSingle(data, offset);
            offset += GraphicsRendererBase.FloatSize;
            pen.DashOffset = dashOffset;
        }

        if ((penFlags & PenFlags.DashPattern) != 0)
        {
            // A 32-bit count followed by that many floats; see GetFloatArray.
            float[] dashPattern = GetFloatArray(data, ref offset, GraphicsRendererBase.FloatSize);
            pen.DashPattern = dashPattern;
        }

        if ((penFlags & PenFlags.Alignment) != 0)
        {
            int al = BitConverter.ToInt32(data, offset);
            offset += GraphicsRendererBase.IntSize;
            PenAlignment align = (PenAlignment)al;
            pen.Alignment = align;
        }

        if ((penFlags & PenFlags.CompoundArray) != 0)
        {
            float[] compoundArray = GetFloatArray(data, ref offset, GraphicsRendererBase.FloatSize);
            pen.CompoundArray = compoundArray;
        }

        if ((penFlags & PenFlags.CustomStartCap) != 0)
        {
            // The custom start cap is skipped by its size prefix and is not applied to the pen.
            int capSize = BitConverter.ToInt32(data, offset);
            offset += GraphicsRendererBase.IntSize;
            offset += capSize;
        }

        if ((penFlags & PenFlags.CustomEndCap) != 0)
        {
            // Skips four integers, reads the end-cap style at that position, then advances one
            // integer at a time until the value equals the pen's version. The path is parsed from
            // that marker onward.
            offset += GraphicsRendererBase.IntSize * 4;
            LineCap endCap = (LineCap)BitConverter.ToInt32(data, offset);
            int marker;
            do
            {
                offset += GraphicsRendererBase.IntSize;
                marker = BitConverter.ToInt32(data, offset);
            }
            while (marker != version);
            // The pen flags are passed as the flags argument, so bit 0x4000 of the pen flags
            // decides the width of the cap path's points.
            GraphicsPath capPath = ReadGraphicsPath(data, ref offset, (int)penFlags);
            // A fresh path built from the parsed points and types is kept for SetDrawCurve.
            customEndCapPath = new GraphicsPath(capPath.PathPoints, capPath.PathTypes);
            pen.Width = width;
            pen.EndCap = endCap;
        }

        // The brush is always the last field of a pen object, so every optional block above must
        // be consumed first.
        Brush brush = ReadBrushValue(data, ref offset);
        pen.Brush = brush;
        return pen;
    }

    /// <summary>
    /// Reads a path as a skipped integer, the point count, a skipped path-flags integer, the points
    /// and one type byte per point. Unlike GetGraphicsPathValue, it adds no padding after the type
    /// bytes.
    /// </summary>
    private GraphicsPath ReadGraphicsPath(byte[] data, ref int offset, int flags)
    {
        offset += GraphicsRendererBase.IntSize;
        int pointCount = BitConverter.ToInt32(data, offset);
        offset += GraphicsRendererBase.IntSize;
        // path flags
        offset += GraphicsRendererBase.IntSize;
        PointF[] points = ReadPointsFromArray(data, ref offset, pointCount, GetUnit(flags));
        byte[] types = new byte[pointCount];
        Array.Copy(data, offset, types, 0, pointCount);
        GraphicsPath path = new GraphicsPath(points, types);
        offset += pointCount;
        return path;
    }

    /// <summary>
    /// Decodes an image object: after the version, a format value of 0 gives null, a bitmap is
    /// either raw pixels or encoded bytes, and a metafile is encoded bytes preceded by its size.
    /// </summary>
    private Image GetImageValue(byte[] data, ref int offset)
    {
        if (data == null)
        {
            throw new ArgumentNullException(PdfNamedAction.b("", 13));
        }
        offset += GraphicsRendererBase.IntSize;
        int size = GraphicsRendererBase.IntSize;
        Image image = null;
        int formatValue = BitConverter.ToInt32(data, offset);
        offset += size;
        ObjectImageFormat format = (ObjectImageFormat)formatValue;
        if ((int)format == 0)
        {
            return image;
        }
        bool isRawBitmap = false;
        int length = 0;
        if (format == ObjectImageFormat.Bitmap)
        {
            int width = BitConverter.ToInt32(data, offset);
            offset += size;
            int height = BitConverter.ToInt32(data, offset);
            offset += size;
            int stride = BitConverter.ToInt32(data, offset);
            offset += size;
            int pixelFormatValue = BitConverter.ToInt32(data, offset);
            PixelFormat pixelFormat = (PixelFormat)pixelFormatValue;
            offset += size;
            // Non-zero width, height and stride mean raw pixel data. Otherwise the remaining bytes
            // hold an encoded image.
            isRawBitmap = width != 0 && height != 0 && stride != 0;
            offset += GraphicsRendererBase.IntSize;
            if (isRawBitmap)
            {
                // Minimum row size in bytes, rounded up. Example: width 10 at 24 bits per pixel
                // needs (240 + 7) / 8 = 30 bytes, so a stride of 28 is rejected.
                long minStride = ((long)width * Image.GetPixelFormatSize(pixelFormat) + 7) / 8;
                if (width < 0 || height < 0 || stride < 0 || stride < minStride)
                {
                    throw new ArgumentOutOfRangeException("stride");
                }
                // Ensures that height rows of stride bytes fit in the remaining data before
                // anything is copied.
                CheckCount(data, offset, height, stride);
                length = stride * height;
                byte[] pixels = new byte[length];
                Array.Copy(data, offset, pixels, 0, length);
                // The pixels are copied into unmanaged memory that the Bitmap is created on, and
                // the managed copy is cleared afterwards.
                IntPtr scan0 = Marshal.AllocHGlobal(length);
                Marshal.Copy(pixels, 0, scan0, length);
                image = new Bitmap(width, height, stride, pixelFormat, scan0);
                Array.Clear(pixels, 0, length);
            }
            else
            {
                // An encoded bitmap runs to the end of the record data.
                length = data.Length - offset;
            }
        }
        else if (format == ObjectImageFormat.Metafile)
        {
            // The integer after the format is skipped, and the next integer gives the metafile's
            // byte length.
            offset += GraphicsRendererBase.IntSize;
            length = BitConverter.ToInt32(data, offset);
            offset += GraphicsRendererBase.IntSize;
        }
        if (!isRawBitmap)
        {
            // Encoded bitmaps and metafiles are decoded from the slice of the record that starts
            // at the current offset.
            MemoryStream stream = new MemoryStream(data, offset, length);
            image = Image.FromStream(stream);
        }
        return image;
    }

    private GraphicsPath GetGraphicsPathValue(byte[] data, ref int offset)
    {
        if (data == null)
        {
            throw new ArgumentNullException(PdfNamedAction.b("", 1));
        }
        // A path object is laid out as version (skipped), point count, path flags, points, type
        // bytes and padding.
        offset += GraphicsRendererBase.IntSize;
        GraphicsPath path = null;
        int pointCount = BitConverter.ToInt32(data, offset);
        offset += GraphicsRendererBase.IntSize;
        int pathFlags = BitConverter.ToInt32(data, offset);
        offset += GraphicsRendererBase.IntSize;
        // The path flags give both the fill mode (bit 0x2000) and the coordinate width (bit
        // 0x4000).
        FillMode fillMode = GetFillMode(pathFlags);
        if (pointCount > 0)
        {
            int size = GetUnit(pathFlags);
            PointF[] points = ReadPointsFromArray(data, ref offset, pointCount, size);
            byte[] types = new byte[pointCount];
            Array.Copy(data, offset, types, 0, pointCount);
            path = new GraphicsPath(points, types);
            offset += pointCount;
            // The type bytes are padded to a 4-byte boundary. Example: 5 points leave a remainder
            // of 1, so 3 bytes are skipped and the types take 8 bytes.
            int remainder = pointCount % 4;
            if (remainder > 0)
            {
                offset += 4 - remainder;
            }
        }
        else
        {
            // A zero point count gives an empty path that still carries the fill mode.
            path = new GraphicsPath();
        }
        path.FillMode = fillMode;
        return path;
    }

    private Region GetRegion(byte[] data, ref int offset)
    {
        if (data == null)
        {
            throw new ArgumentNullException(PdfNamedAction.b("", 15));
        }
        Region region = null;
        // After the version comes a node count. Half of it, rounded down, is the number of combine
        // modes read before the nodes.
        offset += GraphicsRendererBase.IntSize;
        int size = GraphicsRendererBase.IntSize;
        int count = BitConverter.ToInt32(data, offset);
        offset += size;
        // Example: a count of 5 gives 2 modes, so 2 mode integers are read and 2 nodes are
        // combined onto the first node.
        count /= 2;
        CheckCount(data, offset, count, size);
        CombineMode[] modes = new CombineMode[count];
        for (int index = 0; index < count; index++)
        {
            int value = BitConverter.ToInt32(data, offset);
            offset += size;
            // Modes are stored in reverse, so the first mode in the data is applied last.
            modes[modes.Length - 1 - index] = (CombineMode)value;
        }
        // The first node seeds the region, and each further node is merged with the next mode. The
        // loop stops early once the data runs out.
        region = ReadRegionNode(data, ref offset, size);
        for (int index = 0; index < modes.Length; index++)
        {
            if (offset >= data.Length)
            {
                break;
            }
            CombineMode mode = modes[index];
            Region other = ReadRegionNode(data, ref offset, size);
            region = CombineRegion(region, other, mode);
        }
        return region;
    }

    private Region ReadRegionNode(byte[] data, ref int offset, int size)
    {
        if (data == null)
        {
            throw new ArgumentNullException(PdfNamedAction.b("", 1));
        }
        Region region = null;
        // Each node starts with a 32-bit type that decides how the rest of the node is read.
        int value = BitConverter.ToInt32(data, offset);
        offset += GraphicsRendererBase.IntSize;
        ObjectRegionInitState state = (ObjectRegionInitState)value;
        switch (state)
        {
            case ObjectRegionInitState.Rectangle:
                RectangleF rect = ReadRectFromArray(data, ref offset, size);
                region = new Region(rect);
                break;
            case ObjectRegionInitState.GraphpicsPath:
                // A path node has a size integer before the path, which GetRegionPath skips.
                GraphicsPath path = GetRegionPath(data, ref offset, size);
                if (path != null)
                {
                    region = new Region(path);
                }
                break;
            case ObjectRegionInitState.Empty:
                // An empty node gives an explicitly emptied region, and an infinite node gives an
                // infinite one. An unrecognised type gives null, which CombineRegion rejects.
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

    private GraphicsPath GetRegionPath(byte[] data, ref int offset, int size)
    {
        if (data == null)
        {
            throw new ArgumentNullException(PdfNamedAction.b("", 15));
        }
        offset += GraphicsRendererBase.IntSize;
        return GetGraphicsPathValue(data, ref offset);
    }

    /// <summary>
    /// Replace returns a clone of the other region. Every other mode changes the first region in
    /// place and returns it, and an unlisted mode returns it unchanged. A null on either side
    /// throws.
    /// </summary>
    private Region CombineRegion(Region region, Region other, CombineMode mode)
    {
        if (region == null)
        {
            throw new ArgumentNullException(PdfNamedAction.b("", 2));
        }
        if (other == null)
        {
            throw new ArgumentNullException(PdfNamedAction.b("", 2));
        }
        switch (mode)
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

    private Font GetFont(byte[] data, ref int offset)
    {
        if (data == null)
        {
            throw new ArgumentNullException(PdfNamedAction.b("", 7));
        }
        // A font object is laid out as version (skipped), float em size, unit, style, a skipped
        // integer, the name length and the UTF-16 family name.
        offset += GraphicsRendererBase.IntSize;
        int size = GraphicsRendererBase.FloatSize;
        float emSize = ReadNumber(data, offset, size);
        offset += size;
        // The em size is divided by the same DPI scale that SetPageTransform multiplies into the
        // page scale. Example: 24 with a DPI scale of 2 gives 12.
        emSize /= Context.GetDpiScale();
        int unitValue = BitConverter.ToInt32(data, offset);
        offset += GraphicsRendererBase.IntSize;
        GraphicsUnit unit = (GraphicsUnit)unitValue;
        int styleValue = BitConverter.ToInt32(data, offset);
        offset += GraphicsRendererBase.IntSize;
        FontStyle style = (FontStyle)styleValue;
        offset += GraphicsRendererBase.IntSize;
        int length = BitConverter.ToInt32(data, offset);
        offset += GraphicsRendererBase.IntSize;
        // The name length is in characters and is shifted left to get bytes. Example: 5 characters
        // read 10 bytes.
        int byteCount = length << 1;
        char[] array = Encoding.Unicode.GetChars(data, offset, byteCount);
        offset += byteCount;
        string familyName = new string(array);
        return new Font(familyName, emSize, style, unit);
    }

    /// <summary>
    /// Reads a string-format object field by field in fixed order. The tab stops and character
    /// ranges at the end depend on counts read before them.
    /// </summary>
    private StringFormat GetStringFormat(byte[] data, ref int offset)
    {
        if (data == null)
        {
            throw new ArgumentNullException(PdfNamedAction.b("", 0));
        }
        offset += GraphicsRendererBase.IntSize;
        int size = GraphicsRendererBase.IntSize;
        int value = BitConverter.ToInt32(data, offset);
        offset += size;
        StringFormatFlags formatFlags = (StringFormatFlags)value;
        StringFormat stringFormat = new StringFormat(formatFlags);
        offset += size;
        value = BitConverter.ToInt32(data, offset);
        offset += size;
        stringFormat.Alignment = (StringAlignment)value;
        value = BitConverter.ToInt32(data, offset);
        offset += size;
        stringFormat.LineAlignment = (StringAlignment)value;
        value = BitConverter.ToInt32(data, offset);
        offset += size;
        StringDigitSubstitute substitute = (StringDigitSubstitute)value;
        // Only the low 16 bits of the integer are used as the language for digit substitution.
        int language = BitConverter.ToInt32(data, offset) & 65535;
        offset += size;
        stringFormat.SetDigitSubstitution(language, substitute);
        float firstTabOffset = BitConverter.ToSingle(data, offset);
        offset += GraphicsRendererBase.FloatSize;
        value = BitConverter.ToInt32(data, offset);
        offset += size;
        stringFormat.HotkeyPrefix = (HotkeyPrefix)value;
        // Skips three 32-bit fields between the hotkey prefix and the trimming value.
        offset += 12;
        value = BitConverter.ToInt32(data, offset);
        offset += size;
        stringFormat.Trimming = (StringTrimming)value;
        int tabStopCount = BitConverter.ToInt32(data, offset);
        offset += size;
        int rangeCount = BitConverter.ToInt32(data, offset);
        offset += size;
        if (tabStopCount > 0)
        {
            CheckCount(data, offset, tabStopCount, GraphicsRendererBase.FloatSize);
            float[] tabStops = new float[tabStopCount];
            for (int index = 0; index < tabStopCount; index++)
            {
                tabStops[index] = BitConverter.ToSingle(data, offset);
                offset += GraphicsRendererBase.FloatSize;
            }
            // The first-tab offset read earlier applies only when there are tab stops.
            stringFormat.SetTabStops(firstTabOffset, tabStops);
        }
        if (rangeCount > 0)
        {
            CheckCount(data, offset, rangeCount, GraphicsRendererBase.IntSize * 2);
            CharacterRange[] ranges = new CharacterRange[rangeCount];
            for (int index = 0; index < rangeCount; index++)
            {
                int first = BitConverter.ToInt32(data, offset);
                offset += GraphicsRendererBase.IntSize;
                int last = BitConverter.ToInt32(data, offset);
                offset += GraphicsRendererBase.IntSize;
                // Ranges are stored as first and last positions. Example: first 2 and last 7 give
                // CharacterRange(2, 5).
                ranges[index] = new CharacterRange(first, last - first);
            }
            stringFormat.SetMeasurableCharacterRanges(ranges);
        }
        return stringFormat;
    }

    /// <summary>
    /// After a skipped version integer, the brush type decides the reader. An unlisted type yields
    /// null.
    /// </summary>
    private Brush ReadBrushValue(byte[] data, ref int offset)
    {
        offset += GraphicsRendererBase.IntSize;
        BrushType brushType = (BrushType)BitConverter.ToInt32(data, offset);
        offset += GraphicsRendererBase.IntSize;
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
            throw new ArgumentNullException(PdfNamedAction.b("", 2));
        }
        // A hatch brush is laid out as style, foreground color and background color.
        int value = BitConverter.ToInt32(data, offset);
        offset += GraphicsRendererBase.IntSize;
        HatchStyle style = (HatchStyle)value;
        Color foreColor = ReadColor(data, ref offset);
        Color backColor = ReadColor(data, ref offset);
        return new HatchBrush(style, foreColor, backColor);
    }

    private Brush ReadLinearGradientBrush(byte[] data, ref int offset)
    {
        if (data == null)
        {
            throw new ArgumentNullException(PdfNamedAction.b("", 14));
        }
        // Four colors are read to keep the offset right, but only the first two build the brush,
        // at angle 0.
        int colorCount = 4;
        GradientBrushFlags brushFlags = GetGradientFlags(data, ref offset);
        WrapMode wrapMode = GetWrapMode(data, ref offset);
        int size = GraphicsRendererBase.FloatSize;
        RectangleF rect = ReadRectFromArray(data, ref offset, size);
        Color[] colors = new Color[colorCount];
        for (int index = 0; index < colorCount; index++)
        {
            colors[index] = ReadColor(data, ref offset);
        }
        LinearGradientBrush brush = new LinearGradientBrush(rect, colors[0], colors[1], 0f);
        brush.Blend = new Blend();
        brush.WrapMode = wrapMode;
        // Bit 2 adds a transform, bit 8 blend factors and bit 4 a color blend, read in that order.
        // Bit 128 turns on gamma correction.
        if (((int)brushFlags & 2) > 0)
        {
            Matrix matrix = GetMatrixValue(data, ref offset, size);
            brush.Transform = matrix;
        }
        if (((int)brushFlags & 8) > 0)
        {
            float[] positions;
            float[] factors;
            offset = GetBlendFactors(data, offset, GraphicsRendererBase.FloatSize, out positions, out factors);
            Blend blend = new Blend();
            blend.Factors = factors;
            blend.Positions = positions;
            brush.Blend = blend;
        }
        // The color blend is read only while bytes remain after the preceding fields.
        if (((int)brushFlags & 4) > 0 && offset < data.Length)
        {
            ColorBlend colorBlend = GetColorBlend(data, ref offset, GraphicsRendererBase.FloatSize);
            brush.InterpolationColors = colorBlend;
        }
        brush.GammaCorrection = ((int)brushFlags & 128) > 0;
        return brush;
    }

    private Brush ReadPathGradientBrush(byte[] data, ref int offset)
    {
        if (data == null)
        {
            throw new ArgumentNullException(PdfNamedAction.b("", 14));
        }
        GradientBrushFlags brushFlags = GetGradientFlags(data, ref offset);
        WrapMode wrapMode = GetWrapMode(data, ref offset);
        Color centerColor = ReadColor(data, ref offset);
        PointF centerPoint = ReadPointFromArray(data, ref offset, GraphicsRendererBase.FloatSize);
        int count = BitConverter.ToInt32(data, offset);
        offset += GraphicsRendererBase.IntSize;
        // Surround colors take four bytes each.
        CheckCount(data, offset, count, 4);
        Color[] surroundColors = new Color[count];
        for (int index = 0; index < count; index++)
        {
            surroundColors[index] = ReadColor(data, ref offset);
        }
        // boundary path size
        offset += GraphicsRendererBase.IntSize;
        // The boundary is always read as a path object, and its points shape the brush.
        GraphicsPath path = GetGraphicsPathValue(data, ref offset);
        PathGradientBrush brush = new PathGradientBrush(path.PathPoints, wrapMode);
        brush.CenterColor = centerColor;
        brush.CenterPoint = centerPoint;
        brush.SurroundColors = surroundColors;
        brush.Blend = new Blend();
        if ((brushFlags & GradientBrushFlags.Matrix) != 0)
        {
            Matrix matrix = GetMatrixValue(data, ref offset, GraphicsRendererBase.FloatSize);
            brush.Transform = matrix;
        }
        if ((brushFlags & GradientBrushFlags.Blend) != 0)
        {
            float[] positions;
            float[] factors;
            offset = GetBlendFactors(data, offset, GraphicsRendererBase.FloatSize, out positions, out factors);
            Blend blend = new Blend();
            blend.Factors = factors;
            blend.Positions = positions;
            brush.Blend = blend;
        }
        if ((brushFlags & GradientBrushFlags.ColorBlend) != 0)
        {
            ColorBlend colorBlend = GetColorBlend(data, ref offset, GraphicsRendererBase.FloatSize);
            brush.InterpolationColors = colorBlend;
        }
        if ((brushFlags & GradientBrushFlags.FocusScales) != 0)
        {
            // The focus-scales block starts with a skipped count integer, followed by a float
            // point.
            offset += GraphicsRendererBase.IntSize;
            PointF focusScales = ReadPointFromArray(data, ref offset, GraphicsRendererBase.FloatSize);
            brush.FocusScales = focusScales;
        }
        return brush;
    }

    private Brush ReadTextureBrush(byte[] data, ref int offset)
    {
        // The first integer holds the brush flags, and bit 2 means a transform follows the wrap
        // mode.
        int value = BitConverter.ToInt32(data, offset);
        offset += GraphicsRendererBase.IntSize;
        bool hasTransform = (value & 2) != 0;
        WrapMode wrapMode = GetWrapMode(data, ref offset);
        Matrix matrix = null;
        if (hasTransform)
        {
            matrix = GetMatrixValue(data, ref offset, GraphicsRendererBase.FloatSize);
        }
        // The texture image follows the optional matrix and is read with the full image-object
        // layout.
        Image image = GetImageValue(data, ref offset);
        TextureBrush brush = new TextureBrush(image, wrapMode);
        if (hasTransform)
        {
            brush.Transform = matrix;
        }
        return brush;
    }

    private int GetUnit(int flags)
    {
        // Bit 0x4000 of flags selects 16-bit coordinates; otherwise coordinates are floats.
        if ((flags & 16384) != 0)
        {
            return GraphicsRendererBase.ShortSize;
        }
        return GraphicsRendererBase.FloatSize;
    }

    private WrapMode GetWrapMode(byte[] data, ref int offset)
    {
        int value = BitConverter.ToInt32(data, offset);
        offset += GraphicsRendererBase.IntSize;
        return (WrapMode)value;
    }

    private GradientBrushFlags GetGradientFlags(byte[] data, ref int offset)
    {
        int value = BitConverter.ToInt32(data, offset);
        offset += GraphicsRendererBase.IntSize;
        return (GradientBrushFlags)value;
    }

    /// <summary>
    /// Returns the new offset instead of using a ref parameter. Callers must assign the result back
    /// to their offset.
    /// </summary>
    private int GetBlendFactors(byte[] data, int offset, int size, out float[] positions, out float[] factors)
    {
        int position = offset;
        int count = BitConverter.ToInt32(data, position);
        position += GraphicsRendererBase.IntSize;
        // A count is followed by count positions and then count factors, so each entry takes two
        // numbers.
        CheckCount(data, position, count, size * 2);
        positions = new float[count];
        factors = new float[count];
        for (int index = 0; index < count; index++)
        {
            positions[index] = ReadNumber(data, position, size);
            position += size;
        }
        for (int index = 0; index < count; index++)
        {
            factors[index] = ReadNumber(data, position, size);
            position += size;
        }
        // Sorts by position while keeping each factor with its position. Example: positions [1, 0,
        // 0.5] with factors [a, b, c] become [0, 0.5, 1] with [b, c, a].
        Array.Sort<float, float>(positions, factors);
        return position;
    }

    private ColorBlend GetColorBlend(byte[] data, ref int offset, int size)
    {
        int count = BitConverter.ToInt32(data, offset);
        offset += GraphicsRendererBase.IntSize;
        // Each entry is a position plus a four-byte color, which is why the item size is size + 4.
        CheckCount(data, offset, count, size + 4);
        float[] positions = new float[count];
        for (int index = 0; index < count; index++)
        {
            float position = ReadNumber(data, offset, size);
            offset += size;
            positions[index] = position;
        }
        Color[] colors = new Color[count];
        for (int index = 0; index < count; index++)
        {
            colors[index] = ReadColor(data, ref offset);
        }
        ColorBlend colorBlend = new ColorBlend(count);
        // Colors are reordered together with their positions, so the blend runs from the lowest
        // position.
        Array.Sort<float, Color>(positions, colors);
        colorBlend.Positions = positions;
        colorBlend.Colors = colors;
        return colorBlend;
    }

    private PointF[] ReadPointsFromArray(byte[] data, ref int offset, int count, int size)
    {
        // Each point is two numbers, and the count is checked before the array is allocated.
        CheckCount(data, offset, count, size * 2);
        PointF[] points = new PointF[count];
        for (int index = 0; index < count; index++)
        {
            points[index] = ReadPointFromArray(data, ref offset, size);
        }
        return points;
    }

    private PointF ReadPointFromArray(byte[] data, ref int offset, int size)
    {
        // Reads x then y in the given width and advances past both.
        float x = ReadNumber(data, offset, size);
        offset += size;
        float y = ReadNumber(data, offset, size);
        offset += size;
        return new PointF(x, y);
    }

    private RectangleF ReadRectFromArray(byte[] data, ref int offset, int size)
    {
        if (data == null)
        {
            throw new ArgumentNullException(PdfNamedAction.b("", 16));
        }
        // The four values are read in x, y, width, height order.
        float x = ReadNumber(data, offset, size);
        offset += size;

        float y = ReadNumber(data, offset, size);
        offset += size;

        float width = ReadNumber(data, offset, size);
        offset += size;

        float height = ReadNumber(data, offset, size);
        offset += size;

        return new RectangleF(x, y, width, height);
    }

    private int ReadInt32FromArray(byte[] data, ref int offset)
    {
        // Reads at the current offset but does not advance it, although the offset is passed by
        // reference.
        return BitConverter.ToInt32(data, offset);
    }

    private Color ReadColor(byte[] data, ref int offset)
    {
        if (data == null)
        {
            throw new ArgumentNullException(PdfNamedAction.b("", 2));
        }
        // Bytes are stored as blue, green, red, alpha. Example: 10, 20, 30, 255 give A 255, R 30,
        // G 20, B 10.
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

    private Matrix GetMatrixValue(byte[] data, ref int offset, int size)
    {
        if (data == null)
        {
            throw new ArgumentNullException(PdfNamedAction.b("", 15));
        }
        // Six numbers map in order to the Matrix constructor's m11, m12, m21, m22, dx and dy.
        float[] elements = new float[6];
        for (int index = 0; index < elements.Length; index++)
        {
            float value = ReadNumber(data, offset, size);
            offset += size;
            elements[index] = value;
        }
        return new Matrix(elements[0],
            elements[1],
            elements[2],
            elements[3],
            elements[4],
            elements[5]);
    }

    private CombineMode GetCombineMode(int flags)
    {
        // Bits 8 to 15 give the mode. Example: flags 0x0103 give mode 1, which is Intersect, with
        // slot 3 in the low byte.
        int value = (flags >> 8) & 255;
        return (CombineMode)value;
    }

    private MatrixOrder GetMatrixOrder(int flags)
    {
        // Bit 0x2000 means append; a clear bit means prepend.
        if ((flags & 8192) != 0)
        {
            return MatrixOrder.Append;
        }
        return MatrixOrder.Prepend;
    }

    private float[] GetFloatArray(byte[] data, ref int offset, int size)
    {
        if (data == null)
        {
            throw new ArgumentNullException(PdfNamedAction.b("", 18));
        }
        // A 32-bit count followed by that many numbers, checked against the remaining data first.
        int count = BitConverter.ToInt32(data, offset);
        offset += GraphicsRendererBase.IntSize;
        CheckCount(data, offset, count, size);
        float[] values = new float[count];
        for (int index = 0; index < count; index++)
        {
            float value = ReadNumber(data, offset, size);
            offset += size;
            values[index] = value;
        }
        return values;
    }

    private int GetObjectIndex(int flags)
    {
        // The slot index is the low byte of flags, so it is always between 0 and 255.
        return flags & 255;
    }

    private static void CheckCount(byte[] data, int offset, int count, int itemSize)
    {
        // The product is computed as a long so that a large count cannot overflow and slip past
        // the length check. A negative count or an offset outside the data also throws.
        if (count < 0 || offset < 0 || offset > data.Length || (long)count * itemSize > data.Length - offset)
        {
            throw new ArgumentOutOfRangeException("count");
        }
    }

    private bool IsColorFlag(int flags)
    {
        // Bit 0x8000 means the brush is an inline color rather than a cache slot.
        return (flags & 32768) > 0;
    }

    private FillMode GetFillMode(int flags)
    {
        // Bit 0x2000 selects Winding; a clear bit selects Alternate.
        if ((flags & 8192) != 0)
        {
            return FillMode.Winding;
        }
        return FillMode.Alternate;
    }

    private Brush GetBrushValue(byte[] data, ref int offset, int flags)
    {
        Brush brush = null;
        // An inline color takes four bytes and builds a new SolidBrush. Otherwise a four-byte slot
        // index is looked up with GetBrush. Either way the offset ends after the brush field.
        if (IsColorFlag(flags))
        {
            Color color = ReadColor(data, ref offset);
            brush = new SolidBrush(color);
        }
        else
        {
            int index = BitConverter.ToInt32(data, offset);
            offset += GraphicsRendererBase.IntSize;
            brush = ResourceCache.GetBrush(index);
        }
        return brush;
    }

    private Rectangle GetRectValue(byte[] data, ref int offset)
    {
        // Reads four 32-bit integers as x, y, width and height.
        int size = GraphicsRendererBase.IntSize;
        int x = BitConverter.ToInt32(data, offset);
        offset += size;
        int y = BitConverter.ToInt32(data, offset);
        offset += size;
        int width = BitConverter.ToInt32(data, offset);
        offset += size;
        int height = BitConverter.ToInt32(data, offset);
        offset += size;
        return new Rectangle(x, y, width, height);
    }

    /// <summary>
    /// Plays the GDI records that follow a GetDC record.
    /// </summary>
    private void ProcessGdiRecord(EmfPlusRecordType recordType, int flags, int recordSize, IntPtr data, PlayRecordCallback callback)
    {
        // A GetDC record opens a GDI section unless the metafile is EmfPlusDual. The GetDC record
        // itself is not played.
        if (recordType == EmfPlusRecordType.GetDC && MetafileType != MetafileType.EmfPlusDual)
        {
            inGdiSection = true;
            return;
        }
        if (!inGdiSection)
        {
            return;
        }
        // Numeric types 1 to 122 count as GDI records and are played through the base player. The
        // first record outside that range ends the section without being played here.
        bool isGdiRecord = (int)recordType >= 1 && (int)recordType <= 122;
        if (!isGdiRecord)
        {
            inGdiSection = false;
            return;
        }
        PlayEmfRecord(recordType, flags, recordSize, data, callback);
    }

    private bool IsValidRect(RectangleF rect)
    {
        // Only NaN coordinates are rejected. Infinite, zero or negative sizes pass.
        if (float.IsNaN(rect.X) || float.IsNaN(rect.Y) || float.IsNaN(rect.Width))
        {
            return false;
        }
        return !float.IsNaN(rect.Height);
    }

    /// <summary>
    /// Encodes the image into a stream.
    /// </summary>
    /// <param name="image">The image to encode.</param>
    /// <param name="stream">The stream that holds the encoded image.</param>
    private void GetImage(Image image, out MemoryStream stream)
    {
        // Re-encodes the image at quality 100 into a new MemoryStream. Any exception sets the
        // stream to null, so callers fall back to the original image.
        try
        {
            EncoderParameter parameter = new EncoderParameter(System.Drawing.Imaging.Encoder.Quality, 100L);
            EncoderParameters encoderParameters = new EncoderParameters(1);
            encoderParameters.Param[0] = parameter;
            ImageCodecInfo[] encoders = ImageCodecInfo.GetImageEncoders();
            ImageCodecInfo ici = null;
            stream = new MemoryStream();
            foreach (ImageCodecInfo enc in encoders)
            {
                // The encoder is the first one whose MIME type equals the string returned by
                // PdfNamedAction.b.
                if (enc.MimeType == PdfNamedAction.b("", 13))
                {
                    ici = enc;
                    break;
                }
            }
            if (ici != null)
            {
                image.Save(stream, ici, encoderParameters);
            }
        }
        catch (Exception)
        {
            stream = null;
        }
    }

    private bool IsSimhei(string text)
    {
        foreach (char c in text)
        {
            // Returns true as soon as one character lies between 2304 and 2431 (hex 0900 to 097F);
            // for text with none, including empty text, it returns false.
            if (c >= 2304 && c <= 2431)
            {
                return true;
            }
        }
        return false;
    }

    private void SetDestRectValue(Font oldFont, Font newFont, ref RectangleF destRect)
    {
        PdfFontBase p = new PdfTrueTypeFont(oldFont);
        PdfFontBase p1 = new PdfTrueTypeFont(newFont);
        // Moves the rectangle by the difference in ascent heights so that the baseline stays in
        // place. Example: old height 12 with ascent ratio 0.8 gives 9.6, new height 14 with ratio
        // 0.75 gives 10.5, so Y moves by -0.9.
        destRect.Y += p.Height * (p.Metrics.Ascent / p.Metrics.Size) - p1.Height * (p1.Metrics.Ascent / p1.Metrics.Size);
    }

    #endregion Help Method
}

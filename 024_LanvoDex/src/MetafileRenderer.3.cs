/*
 * Replays the records of a metafile enumeration onto the drawing canvas held in Context.
 * EnumerateMetafileProc receives each record and copies its bytes. PlayGdiRecord then passes plain
 * GDI records through to the base player after a GetDC record, and the record is dispatched by
 * type to one EMR...Operation method. Object records build brushes, pens, fonts, regions, images,
 * paths and string formats and store them in an object table keyed by the low byte of the flags;
 * later drawing records fetch them by that id. Save, Restore and container records park states in
 * the table's auxiliary slots by stack index. Most readers advance a byte index passed by
 * reference, so each record's fields must be read in exactly the order they are laid out.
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
/// Plays the EMF+ records of a metafile onto the PDF drawing canvas.
/// </summary>
internal class MetafileRenderer : DeviceCoordinateMapper
{
    #region Private Data Members

    // objects (brushes, pens, fonts, paths, ...) defined by the metafile records
    private GraphicsCache objectTable;
    /// <summary>
    /// Built from the drawing area's width in both constructors.
    /// </summary>
    private PdfUnitConvertor widthConverter;
    /// <summary>
    /// Built from the drawing area's height in both constructors.
    /// </summary>
    private PdfUnitConvertor heightConverter;
    /// <summary>
    /// Set only by the constructor that takes a MetafileType; GetMetafileType returns it.
    /// </summary>
    private MetafileType metafileType;
    // set after a GetDC record, while the following GDI records are played through
    private bool isPlayingRecord;
    // path of the custom end cap of the last loaded pen
    private GraphicsPath currentPath;
    /// <summary>
    /// Starts true; EMRFillRectsOperation clears it the first time it meets a fill whose brush is
    /// not solid or has a colour channel at 255, and that one fill is not drawn.
    /// </summary>
    private bool isActive;

    #endregion

    #region Constructors

    /// <summary>
    /// Constructor
    /// </summary>
    /// <param name="metaType">MetafileType</param>
    /// <param name="s">Size of the drawing area.</param>
    public MetafileRenderer(MetafileType metaType, SizeF s)
        : base(s)
    {
        // Arms the one-time skip of a light background fill in EMRFillRectsOperation.
        this.isActive = true;
        this.metafileType = metaType;
        this.widthConverter = new PdfUnitConvertor(s.Width);
        this.heightConverter = new PdfUnitConvertor(s.Height);
    }

    /// <summary>
    /// Constructor
    /// </summary>
    /// <param name="context">Canvas to draw on.</param>
    /// <param name="s">Size of the drawing area.</param>
    public MetafileRenderer(CanvasOptions context, SizeF s)
        : base(context)
    {
        // This constructor does not set metafileType, so GetMetafileType returns the enum's
        // default value for renderers built from a canvas.
        this.isActive = true;
        this.widthConverter = new PdfUnitConvertor(s.Width);
        this.heightConverter = new PdfUnitConvertor(s.Height);
    }

    #endregion

    #region Public Properties

    /// <summary>
    /// Reports the type given to the first constructor, or the enum default when the canvas
    /// constructor was used.
    /// </summary>
    public override MetafileType GetMetafileType()
    {
        return metafileType;
    }

    /// <summary>
    /// Table of the objects defined by the metafile records.
    /// </summary>
    private GraphicsCache Objects
    {
        get
        {
            // The table is created on first use, so records that only read slots before any Object
            // record still get an empty table rather than a null reference.
            if (objectTable == null)
                objectTable = new GraphicsCache();
            return objectTable;
        }
    }

    #endregion

    #region Public Methods

    /// <summary>
    /// Releases the object table with everything it caches, and the custom end cap path kept from
    /// the last pen. Both fields are nulled, so a second call skips them.
    /// </summary>
    public override void Dispose()
    {
        base.Dispose();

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

    #endregion

    #region EnumerateMetafileProc Callback method

    protected override Graphics.EnumerateMetafileProc GetEnumerateProc()
    {
        // Hands the base class the callback that the metafile enumeration calls once per record.
        return new Graphics.EnumerateMetafileProc(EnumerateMetafileProc);
    }

    /// <summary>
    /// Handles one record and always returns true, so the enumeration goes on after a record that
    /// fails. The payload is copied into a managed array first, because every handler reads fields
    /// out of a byte array by offset. Any exception thrown by a handler, including the explicit one
    /// for unhandled record types, is swallowed by the empty catch, so a bad record is skipped.
    /// </summary>
    private bool EnumerateMetafileProc(EmfPlusRecordType recordType, int flags, int dataSize, IntPtr recordData, PlayRecordCallback callbackData)
    {
        // When recordData is IntPtr.Zero, the array stays as dataSize zero bytes, so payloadless
        // records still reach their handler with a non-null buffer.
        byte[] data = new byte[dataSize];

        if (recordData != IntPtr.Zero)
        {
            Marshal.Copy(recordData, data, 0, dataSize);
        }

        // Runs for every record before the type dispatch, including the header and end-of-file
        // records, so the GDI pass-through state is updated first.
        PlayGdiRecord(recordType, flags, dataSize, recordData, callbackData);

        try
        {
            // The EMF header and EOF records are checked before the EMF+ switch. Both end-of-file
            // kinds call the same EndDrawing path.
            if (recordType == EmfPlusRecordType.EmfHeader)
            {
                EMREmfHeaderOperation(data);
            }
            else if (recordType == EmfPlusRecordType.EmfEof)
            {
                EMREndOfFileOperation();
            }
            else
            {
                switch (recordType)
                {
                    case EmfPlusRecordType.Header:
                        EMRHeaderOperation(data, flags);
                        break;
                    case EmfPlusRecordType.EndOfFile:
                        EMREndOfFileOperation();
                        break;
                    case EmfPlusRecordType.Object:
                        EMRObjectOperation(data, flags);
                        break;
                    case EmfPlusRecordType.Clear:
                        EMRClearOperation(data);
                        break;
                    case EmfPlusRecordType.FillRects:
                        EMRFillRectsOperation(data, flags);
                        break;
                    case EmfPlusRecordType.DrawRects:
                        EMRDrawRectsOperation(data, flags);
                        break;
                    case EmfPlusRecordType.FillPolygon:
                        EMRFillPolygonOperation(data, flags);
                        break;
                    case EmfPlusRecordType.DrawLines:
                        EMRDrawLinesOperation(data, flags);
                        break;
                    case EmfPlusRecordType.FillEllipse:
                        EMRFillEllipseOperation(data, flags);
                        break;
                    case EmfPlusRecordType.DrawEllipse:
                        EMRDrawEllipseOperation(data, flags);
                        break;
                    case EmfPlusRecordType.FillPie:
                        EMRFillPieOperation(data, flags);
                        break;
                    case EmfPlusRecordType.DrawPie:
                        EMRDrawPieOperation(data, flags);
                        break;
                    case EmfPlusRecordType.DrawArc:
                        EMRDrawArcOperation(data, flags);
                        break;
                    case EmfPlusRecordType.FillRegion:
                        EMRFillRegionOperation(data, flags);
                        break;
                    case EmfPlusRecordType.FillPath:
                        EMRFillPathOperation(data, flags);
                        break;
                    case EmfPlusRecordType.DrawPath:
                        EMRDrawPathOperation(data, flags);
                        break;
                    case EmfPlusRecordType.FillClosedCurve:
                        EMRFillClosedCurveOperation(data, flags);
                        break;
                    case EmfPlusRecordType.DrawClosedCurve:
                        EMRDrawClosedCurveOperation(data, flags);
                        break;
                    case EmfPlusRecordType.DrawCurve:
                        EMRDrawCurveOperation(data, flags);
                        break;
                    case EmfPlusRecordType.DrawBeziers:
                        EMRDrawBeziersOperation(data, flags);
                        break;
                    case EmfPlusRecordType.DrawImage:
                        EMRDrawImageOperation(data, flags);
                        break;
                    case EmfPlusRecordType.DrawImagePoints:
                        EMRDrawImagePointsOperation(data, flags);
                        break;
                    case EmfPlusRecordType.DrawString:
                        EMRDrawStringOperation(data, flags);
                        break;
                    case EmfPlusRecordType.SetRenderingOrigin:
                        EMRSetRenderingOriginOperation(data);
                        break;
                    case EmfPlusRecordType.SetAntiAliasMode:
                        EMRSetAntiAliasModeOperation(data, flags);
                        break;
                    case EmfPlusRecordType.SetTextRenderingHint:
                        EMRSetTextRenderingHintOperation(flags);
                        break;
                    case EmfPlusRecordType.SetTextContrast:
                        EMRSetTextContrastOperation(flags);
                        break;
                    case EmfPlusRecordType.SetInterpolationMode:
                        EMRSetInterpolationModeOperation(data, flags);
                        break;
                    case EmfPlusRecordType.SetPixelOffsetMode:
                        EMRSetPixelOffsetModeOperation(data, flags);
                        break;
                    case EmfPlusRecordType.SetCompositingMode:
                        EMRSetCompositingModeOperation(data, flags);
                        break;
                    case EmfPlusRecordType.SetCompositingQuality:
                        EMRSetCompositingQualityOperation(data, flags);
                        break;
                    case EmfPlusRecordType.Save:
                        EMRSaveOperation(data);
                        break;
                    case EmfPlusRecordType.Restore:
                        EMRRestoreOperation(data);
                        break;
                    case EmfPlusRecordType.BeginContainer:
                        EMRBeginContainerOperation(data, flags);
                        break;
                    case EmfPlusRecordType.BeginContainerNoParams:
                        EMRBeginContainerNoParamsOperation(data);
                        break;
                    case EmfPlusRecordType.EndContainer:
                        EMREndContainerOperation(data);
                        break;
                    case EmfPlusRecordType.SetWorldTransform:
                        EMRSetWorldTransformOperation(data);
                        break;
                    case EmfPlusRecordType.ResetWorldTransform:
                        EMRResetWorldTransformOperation(data);
                        break;
                    case EmfPlusRecordType.MultiplyWorldTransform:
                        EMRMultiplyWorldTransformOperation(data, flags);
                        break;
                    case EmfPlusRecordType.TranslateWorldTransform:
                        EMRTranslateWorldTransformOperation(data, flags);
                        break;
                    case EmfPlusRecordType.ScaleWorldTransform:
                        EMRScaleWorldTransformOperation(data, flags);
                        break;
                    case EmfPlusRecordType.RotateWorldTransform:
                        EMRRotateWorldTransformOperation(data, flags);
                        break;
                    case EmfPlusRecordType.SetPageTransform:
                        // The page transform is applied only once per canvas. HasPageTransform is
                        // set before the operation runs, so even a page transform record that
                        // throws marks the canvas and later ones are ignored.
                        if (!Context.HasPageTransform())
                        {
                            Context.SetHasPageTransform(true);
                            EMRSetPageTransformOperation(data, flags);
                        }
                        break;
                    case EmfPlusRecordType.ResetClip:
                        EMRResetClipOperation(data);
                        break;
                    case EmfPlusRecordType.SetClipRect:
                        EMRSetClipRectOperation(data, flags);
                        break;
                    case EmfPlusRecordType.SetClipPath:
                        EMRSetClipPathOperation(data, flags);
                        break;
                    case EmfPlusRecordType.SetClipRegion:
                        EMRSetClipRegionOperation(data, flags);
                        break;
                    case EmfPlusRecordType.OffsetClip:
                        EMROffSetClipOperation(data);
                        break;
                    case EmfPlusRecordType.DrawDriverString:
                        EMRDrawDriverStringOperation(data, flags);
                        break;
                    default:
                        // Record types without a case go to the base player; if it reports false,
                        // the thrown exception is caught below and the record is skipped.
                        if (!PlayRecord(recordType, flags, dataSize, recordData, callbackData))
                        {
                            throw new Exception(System.Convert.ToString(recordType)+"Not Handled");
                        }
                        break;
                }
            }
        }
        catch
        {
            // a record that cannot be rendered is skipped
        }
        // Returning true keeps the enumeration running after this record.
        return true;
    }

    // Plays the GDI records that follow a GetDC record through the base implementation.
    private void PlayGdiRecord(EmfPlusRecordType recordType, int flags, int dataSize, IntPtr recordData, PlayRecordCallback callbackData)
    {
        // A GetDC record starts a run of plain GDI records unless Format is EmfPlusDual. In that
        // case the GDI records are not played here.
        if (recordType == EmfPlusRecordType.GetDC)
        {
            if (Format != MetafileType.EmfPlusDual)
            {
                isPlayingRecord = true;
                return;
            }
        }

        // Outside such a run, nothing is done here and the record only goes through the normal
        // dispatch.
        if (!isPlayingRecord)
        {
            return;
        }

        // Record type values 1 to 122 count as plain GDI records. The first record outside that
        // range ends the run, and that record itself is then handled by the normal dispatch.
        bool isGdiRecord = (int)recordType >= 1 && (int)recordType <= 122;
        if (isGdiRecord)
        {
            PlayRecord(recordType, flags, dataSize, recordData, callbackData);
        }
        else
        {
            isPlayingRecord = false;
        }
    }

    #endregion

    #region Header and state records

    /// <summary>
    /// Pushes the base class's PageUnit and Scale onto the canvas, skipping the defaults Display
    /// and 1 so an untouched canvas keeps its own settings.
    /// </summary>
    private void EMRHeaderOperation(byte[] record, int flags)
    {
        if (PageUnit != GraphicsUnit.Display)
        {
            Context.SetPageUnit(PageUnit);
        }
        if (Scale != 1f)
        {
            Context.SetPageScale(Scale);
        }
    }

    /// <summary>
    /// Reads the header's integer bounds and sets the canvas viewport so the picture fills the
    /// target size. Example with a non-embedded canvas of size 202x102 and bounds (3,4,100,50): the
    /// bounds grow to 101x51 and move to the origin, scaleX = 202/101 = 2, scaleY = 102/51 = 2
    /// because 102+4 is not 51, and the offset is (-3+2, -4+2) = (-1,-2). BeginDrawing runs last,
    /// after the viewport is set.
    /// </summary>
    private void EMREmfHeaderOperation(byte[] record)
    {
        if (record == null)
        {
            throw new ArgumentNullException("record");
        }

        int index = 0;
        Rectangle bounds = LoadRectangle(record, ref index);
        // The original location is kept here because the bounds are moved to the origin next, and
        // the scale and offset steps below still need the old X and Y.
        PointF location = bounds.Location;

        // A header with a non-zero origin has its size widened by one unit each way before the
        // origin is dropped.
        if (location != PointF.Empty)
        {
            bounds.Width += 1;
            bounds.Height += 1;
            bounds.Location = Point.Empty;
        }

        // An embedded canvas takes the picture's own size, so both scales come out as 1. A
        // standalone canvas stretches the picture to its own bounds.
        SizeF size = Context.IsEmbedded() ? (SizeF)bounds.Size : Context.GetBounds().Size;

        float scaleX = size.Width == bounds.Width ? 1f : size.Width / bounds.Width;
        // The height test adds location.Y even when Y is positive, so with a positive Y the scale
        // is the plain ratio unless the sum happens to equal the bounds height.
        float scaleY = size.Height + location.Y == bounds.Height ? 1f : size.Height / bounds.Height;
        PointF offset = PointF.Empty;

        if (location != PointF.Empty)
        {
            // A negative origin shrinks the usable size by that amount. Example: width 200, X =
            // -10 and bounds width 101 give scaleX = 190/101.
            if (location.X < 0f)
            {
                scaleX = size.Width + location.X == bounds.Width ? 1f : (size.Width + location.X) / bounds.Width;
            }
            if (location.Y < 0f)
            {
                scaleY = size.Height + location.Y == bounds.Height ? 1f : (size.Height + location.Y) / bounds.Height;
            }
            offset = new PointF(-location.X + 2f, -location.Y + 2f);
        }

        // The viewport is only set when both original coordinates are non-negative. With a
        // negative X or Y, the scales and offset worked out above are not applied.
        if (location.X >= 0f && location.Y >= 0f)
        {
            Context.SetViewport(offset, new SizeF(scaleX, scaleY));
        }

        BeginDrawing();
    }

    private void BeginDrawing()
    {
        Context.BeginDrawing();
    }

    private void EMREndOfFileOperation()
    {
        Context.EndDrawing();
    }

    /// <summary>
    /// Skipped on an embedded canvas. The record holds a destination rectangle and a source
    /// rectangle as floats, then the stack index. The whole flags value is cast to the page unit.
    /// </summary>
    private void EMRBeginContainerOperation(byte[] record, int flags)
    {
        if (Context.IsEmbedded())
        {
            return;
        }
        if (record == null)
        {
            throw new ArgumentNullException("record");
        }

        int index = 0;
        int singleSize = MetafileRenderer2.SingleSize;
        RectangleF destRect = LoadRectangleF(record, ref index, singleSize);
        RectangleF srcRect = LoadRectangleF(record, ref index, singleSize);
        GraphicsUnit unit = (GraphicsUnit)flags;
        GraphicsContainer gc = Context.BeginContainer(destRect, srcRect, unit);
        // LoadInt32 leaves the index where it is, which is harmless because this is the last field
        // read.
        int stackIndex = LoadInt32(record, ref index);
        // The container is parked under its stack index, and EMREndContainerOperation fetches it
        // back by the same index.
        Objects.SetAuxSlot(stackIndex, gc);
    }

    /// <summary>
    /// Unlike the parameterised form, this runs on embedded canvases too. The stack index is the
    /// record's first integer.
    /// </summary>
    private void EMRBeginContainerNoParamsOperation(byte[] record)
    {
        if (record == null)
        {
            throw new ArgumentNullException("record");
        }

        GraphicsContainer gc = Context.BeginContainer();
        int index = 0;
        int stackIndex = LoadInt32(record, ref index);
        Objects.SetAuxSlot(stackIndex, gc);
    }

    /// <summary>
    /// Skipped on an embedded canvas, matching EMRBeginContainerOperation. A slot that holds no
    /// container reaches EndContainer as null.
    /// </summary>
    private void EMREndContainerOperation(byte[] record)
    {
        if (Context.IsEmbedded())
        {
            return;
        }
        if (record == null)
        {
            throw new ArgumentNullException("record");
        }

        int stackIndex = BitConverter.ToInt32(record, 0);
        GraphicsContainer gc = Objects.GetAuxSlot(stackIndex) as GraphicsContainer;
        Context.EndContainer(gc);
    }

    /// <summary>
    /// Stores the canvas state under the stack index from the record, so a later Restore with the
    /// same index can bring it back.
    /// </summary>
    private void EMRSaveOperation(byte[] record)
    {
        if (record == null)
        {
            throw new ArgumentNullException("record");
        }

        int stackIndex = BitConverter.ToInt32(record, 0);

        Objects.SetAuxSlot(stackIndex, Context.Save());
    }

    /// <summary>
    /// Looks up the state saved under this index; a slot holding something else is passed on as
    /// null.
    /// </summary>
    private void EMRRestoreOperation(byte[] record)
    {
        if (record == null)
        {
            throw new ArgumentNullException("record");
        }

        int stackIndex = BitConverter.ToInt32(record, 0);
        GraphicsState state = Objects.GetAuxSlot(stackIndex) as GraphicsState;
        Context.Restore(state);
    }

    /// <summary>
    /// The record's first float is the page scale, and the flags carry the unit. World units leave
    /// the page untouched.
    /// </summary>
    private void EMRSetPageTransformOperation(byte[] record, int flags)
    {
        if (record == null)
        {
            throw new ArgumentNullException("record");
        }

        GraphicsUnit unit = (GraphicsUnit)flags;
        float scale = BitConverter.ToSingle(record, 0);

        if (unit == GraphicsUnit.World)
        {
            return;
        }

        // point units are kept, all other units are drawn as pixels
        Context.SetPageUnit(unit == GraphicsUnit.Point ? unit : GraphicsUnit.Pixel);
        // The new scale multiplies the current one rather than replacing it: a current scale of 2
        // and a record value of 0.5 leave the page scale at 1.
        Context.SetPageScale(Context.GetPageScale() * scale);
    }

    /// <summary>
    /// The origin is stored as two 32-bit integers, X then Y.
    /// </summary>
    private void EMRSetRenderingOriginOperation(byte[] record)
    {
        if (record == null)
        {
            throw new ArgumentNullException("record");
        }

        int index = 0;
        int x = BitConverter.ToInt32(record, index);
        index += MetafileRenderer2.IntSize;
        int y = BitConverter.ToInt32(record, index);
        Point origin = new Point(x, y);

        Context.SetRenderingOrigin(origin);
    }

    private void EMRSetAntiAliasModeOperation(byte[] record, int flags)
    {
        if (record == null)
        {
            throw new ArgumentNullException("record");
        }
    }

    /// <summary>
    /// The flags value is used as the hint directly and set on the canvas's underlying Graphics
    /// object.
    /// </summary>
    private void EMRSetTextRenderingHintOperation(int flags)
    {
        TextRenderingHint hint = (TextRenderingHint)flags;

        Context.GetGraphics().TextRenderingHint = hint;
    }

    private void EMRSetTextContrastOperation(int flags)
    {
    }

    private void EMRSetInterpolationModeOperation(byte[] record, int flags)
    {
    }

    private void EMRSetPixelOffsetModeOperation(byte[] record, int flags)
    {
    }

    private void EMRSetCompositingModeOperation(byte[] record, int flags)
    {
    }

    private void EMRSetCompositingQualityOperation(byte[] record, int flags)
    {
    }

    #endregion

    #region Clip records

    /// <summary>
    /// Moves the current clip by two float offsets, dx then dy.
    /// </summary>
    private void EMROffSetClipOperation(byte[] record)
    {
        if (record == null)
        {
            throw new ArgumentNullException("record");
        }

        int index = 0;
        int singleSize = MetafileRenderer2.SingleSize;
        float dx = ReadValue(record, index, singleSize);
        index += singleSize;
        float dy = ReadValue(record, index, singleSize);

        Context.TranslateClip(dx, dy);
    }

    private void EMRResetClipOperation(byte[] record)
    {
        if (record == null)
        {
            throw new ArgumentNullException("record");
        }

        Context.ResetClip();
    }

    /// <summary>
    /// The clip rectangle is always read as floats. Bits 8 to 15 of the flags choose how it
    /// combines with the current clip.
    /// </summary>
    private void EMRSetClipRectOperation(byte[] record, int flags)
    {
        if (record == null)
        {
            throw new ArgumentNullException("record");
        }

        int index = 0;
        RectangleF rect = LoadRectangleF(record, ref index, MetafileRenderer2.SingleSize);
        CombineMode combineMode = GetCombineMode(flags);

        Context.SetClip(rect, combineMode);
    }

    private void EMRSetClipPathOperation(byte[] record, int flags)
    {
        if (record == null)
        {
            throw new ArgumentNullException("record");
        }

        CombineMode combineMode = GetCombineMode(flags);
        // The path comes from the object table by the id in the flags' low byte.
        GraphicsPath path = Objects.GetSlot(GetObjectId(flags)) as GraphicsPath;

        // The path taken from the table is disposed when the using block ends; when it is null,
        // the block does nothing.
        using (path)
        {
            if (path != null)
            {
                Context.SetClip(path, combineMode);
            }
        }
    }

    private void EMRSetClipRegionOperation(byte[] record, int flags)
    {
        if (record == null)
        {
            throw new ArgumentNullException("record");
        }

        CombineMode combineMode = GetCombineMode(flags);
        Region region = Objects.GetSlot(GetObjectId(flags)) as Region;

        // A missing region, or one that is empty when tested on the table's Graphics object,
        // leaves the clip as it was.
        if (region == null || region.IsEmpty(Objects.Graphics))
        {
            return;
        }

        Context.SetClip(region, combineMode);
    }

    #endregion

    #region World transform records

    /// <summary>
    /// Replaces the world transform with the six floats of the record.
    /// </summary>
    private void EMRSetWorldTransformOperation(byte[] record)
    {
        int index = 0;
        Matrix m = LoadMatrix(record, ref index, MetafileRenderer2.SingleSize);

        Context.SetTransform(m);
    }

    private void EMRResetWorldTransformOperation(byte[] record)
    {
        if (record == null)
        {
            throw new ArgumentNullException("record");
        }

        Context.ResetTransform();
    }

    /// <summary>
    /// Bit 0x2000 of the flags decides whether the record's matrix is appended or prepended to the
    /// current transform.
    /// </summary>
    private void EMRMultiplyWorldTransformOperation(byte[] record, int flags)
    {
        if (record == null)
        {
            throw new ArgumentNullException("record");
        }

        int index = 0;
        Matrix m = LoadMatrix(record, ref index, MetafileRenderer2.SingleSize);
        MatrixOrder order = GetMatrixOrder(flags);

        Context.MultiplyTransform(m, order);
    }

    /// <summary>
    /// Offsets are floats, dx then dy, and are applied in the order given by the flags.
    /// </summary>
    private void EMRTranslateWorldTransformOperation(byte[] record, int flags)
    {
        if (record == null)
        {
            throw new ArgumentNullException("record");
        }

        int index = 0;
        int singleSize = MetafileRenderer2.SingleSize;
        float dx = ReadValue(record, index, singleSize);
        index += singleSize;
        float dy = ReadValue(record, index, singleSize);
        MatrixOrder order = GetMatrixOrder(flags);

        Context.TranslateTransform(dx, dy, order);
    }

    /// <summary>
    /// Scale factors are floats, sx then sy, and are applied in the order given by the flags.
    /// </summary>
    private void EMRScaleWorldTransformOperation(byte[] record, int flags)
    {
        if (record == null)
        {
            throw new ArgumentNullException("record");
        }

        int index = 0;
        int singleSize = MetafileRenderer2.SingleSize;
        float sx = ReadValue(record, index, singleSize);
        index += singleSize;
        float sy = ReadValue(record, index, singleSize);
        MatrixOrder order = GetMatrixOrder(flags);

        Context.ScaleTransform(sx, sy, order);
    }

    /// <summary>
    /// The angle is the first float of the record.
    /// </summary>
    private void EMRRotateWorldTransformOperation(byte[] record, int flags)
    {
        if (record == null)
        {
            throw new ArgumentNullException("record");
        }

        float angle = ReadValue(record, 0, MetafileRenderer2.SingleSize);
        MatrixOrder order = GetMatrixOrder(flags);

        Context.RotateTransform(angle, order);
    }

    #endregion

    #region Drawing records

    /// <summary>
    /// Fills the whole canvas with the colour stored in the record's first four bytes.
    /// </summary>
    private void EMRClearOperation(byte[] record)
    {
        if (record == null)
        {
            throw new ArgumentNullException("record");
        }

        int index = 0;
        Color color = LoadColor(record, ref index);

        Context.Clear(color);
    }

    /// <summary>
    /// Records whose pen id does not resolve to a Pen draw nothing. The two angles are always
    /// floats, while the rectangle uses the size chosen by the compressed-coordinate bit.
    /// </summary>
    private void EMRDrawArcOperation(byte[] record, int flags)
    {
        if (record == null)
        {
            throw new ArgumentNullException("record");
        }

        Pen pen = Objects.GetSlot(GetObjectId(flags)) as Pen;
        if (pen == null)
        {
            return;
        }

        int singleSize = MetafileRenderer2.SingleSize;
        int index = 0;
        float startAngle = ReadValue(record, index, singleSize);
        index += singleSize;
        float sweepAngle = ReadValue(record, index, singleSize);
        index += singleSize;
        RectangleF rect = LoadRectangleF(record, ref index, GetCoordinateSize(flags));

        Context.DrawArc(pen, rect, startAngle, sweepAngle);
    }

    /// <summary>
    /// The point count comes first, then the points. The count is checked against the remaining
    /// bytes in LoadPoints, which throws if they would run past the end.
    /// </summary>
    private void EMRDrawBeziersOperation(byte[] record, int flags)
    {
        if (record == null)
        {
            throw new ArgumentNullException("record");
        }

        Pen pen = Objects.GetSlot(GetObjectId(flags)) as Pen;
        if (pen == null)
        {
            return;
        }

        int index = 0;
        int pointCount = BitConverter.ToInt32(record, index);
        index += MetafileRenderer2.IntSize;
        PointF[] points = LoadPoints(record, ref index, pointCount, GetCoordinateSize(flags));

        Context.DrawBeziers(pen, points);
    }

    /// <summary>
    /// Reads the tension, the point count and the points in that order. Unlike the other pen
    /// records, a missing pen is not filtered out here, and the fill mode is fixed at Winding
    /// instead of taken from the flags.
    /// </summary>
    private void EMRDrawClosedCurveOperation(byte[] record, int flags)
    {
        Pen pen = Objects.GetSlot(GetObjectId(flags)) as Pen;

        int index = 0;
        float tension = ReadValue(record, index, MetafileRenderer2.IntSize);
        index += MetafileRenderer2.IntSize;
        int pointCount = BitConverter.ToInt32(record, index);
        index += MetafileRenderer2.IntSize;
        PointF[] points = LoadPoints(record, ref index, pointCount, GetCoordinateSize(flags));
        PdfFillMode fillMode = PdfFillMode.Winding;

        Context.DrawClosedCurve(pen, points, tension, fillMode);
    }

    /// <summary>
    /// Record layout: tension, offset, segment count (skipped), point count, points. When the last
    /// pen created had a custom end cap, its path points are passed along so the curve's end can be
    /// capped.
    /// </summary>
    private void EMRDrawCurveOperation(byte[] record, int flags)
    {
        if (record == null)
        {
            throw new ArgumentNullException("record");
        }

        Pen pen = Objects.GetSlot(GetObjectId(flags)) as Pen;

        int index = 0;
        float tension = ReadValue(record, index, MetafileRenderer2.IntSize);
        index += MetafileRenderer2.IntSize;
        float offset = ReadValue(record, index, MetafileRenderer2.IntSize);
        index += MetafileRenderer2.IntSize;
        // number of segments
        index += MetafileRenderer2.IntSize;
        int pointCount = BitConverter.ToInt32(record, index);
        index += MetafileRenderer2.IntSize;
        PointF[] points = LoadPoints(record, ref index, pointCount, GetCoordinateSize(flags));

        PointF[] capPoints = null;
        if (currentPath != null)
        {
            capPoints = currentPath.PathPoints;
        }

        // The offset is truncated to an integer before it is passed on.
        Context.DrawCurve(pen, points, capPoints, (int)offset, 1, tension);
    }

    private void EMRDrawEllipseOperation(byte[] record, int flags)
    {
        if (record == null)
        {
            throw new ArgumentNullException("record");
        }

        Pen pen = Objects.GetSlot(GetObjectId(flags)) as Pen;
        if (pen == null)
        {
            return;
        }

        int index = 0;
        RectangleF rect = LoadRectangleF(record, ref index, GetCoordinateSize(flags));

        Context.DrawEllipse(pen, rect);
    }

    /// <summary>
    /// Record layout: image attributes id (skipped), source unit, source rectangle as floats, then
    /// destination rectangle in the coordinate size from the flags.
    /// </summary>
    private void EMRDrawImageOperation(byte[] record, int flags)
    {
        if (record == null)
        {
            throw new ArgumentNullException("record");
        }

        Image image = Objects.GetSlot(GetObjectId(flags)) as Image;
        if (image == null)
        {
            return;
        }

        int index = 0;
        int size = MetafileRenderer2.IntSize;
        // image attributes id
        index += size;
        GraphicsUnit unit = (GraphicsUnit)BitConverter.ToInt32(record, index);
        index += size;

        size = MetafileRenderer2.SingleSize;
        RectangleF srcRect = LoadRectangleF(record, ref index, size);
        size = GetCoordinateSize(flags);
        RectangleF destRect = LoadRectangleF(record, ref index, size);

        // ConvertImage returns null for non-bitmaps, PNG bitmaps and failed re-encodes. In those
        // cases the cached image is drawn as is; otherwise the re-encoded copy is decoded, drawn
        // and released straight away.
        MemoryStream stream = ConvertImage(image);
        if (stream == null)
        {
            Context.DrawImage(image, destRect, srcRect, unit);
        }
        else
        {
            Image converted = Image.FromStream(stream);
            Context.DrawImage(converted, destRect, srcRect, unit);
            converted.Dispose();
            stream.Dispose();
            converted = null;
            stream = null;
        }
    }

    /// <summary>
    /// Same as EMRDrawImageOperation, except that the image attributes id is resolved (a negative
    /// id means none) and the destination is a point array rather than a rectangle.
    /// </summary>
    private void EMRDrawImagePointsOperation(byte[] record, int flags)
    {
        if (record == null)
        {
            throw new ArgumentNullException("record");
        }

        Image image = Objects.GetSlot(GetObjectId(flags)) as Image;
        if (image == null)
        {
            return;
        }

        int index = 0;
        int size = MetafileRenderer2.IntSize;
        int imageAttrID = BitConverter.ToInt32(record, index);
        index += size;

        ImageAttributes imageAttr = imageAttrID >= 0 ? Objects.GetSlot(imageAttrID) as ImageAttributes : null;

        GraphicsUnit unit = (GraphicsUnit)BitConverter.ToInt32(record, index);
        index += size;
        size = MetafileRenderer2.SingleSize;
        RectangleF srcRect = LoadRectangleF(record, ref index, size);
        // The point count follows the float rectangle; the index is advanced by the float size
        // because size was switched just above.
        int pointCount = BitConverter.ToInt32(record, index);
        index += size;
        PointF[] points = LoadPoints(record, ref index, pointCount, GetCoordinateSize(flags));

        MemoryStream stream = ConvertImage(image);
        if (stream == null)
        {
            Context.DrawImage(image, points, srcRect, unit, imageAttr);
        }
        else
        {
            Image converted = Image.FromStream(stream);
            Context.DrawImage(converted, points, srcRect, unit, imageAttr);
            converted.Dispose();
            stream.Dispose();
            converted = null;
            stream = null;
        }
    }

    /// <summary>
    /// The point count comes first, then the points in the coordinate size chosen by the flags.
    /// </summary>
    private void EMRDrawLinesOperation(byte[] record, int flags)
    {
        if (record == null)
        {
            throw new ArgumentNullException("record");
        }

        Pen pen = Objects.GetSlot(GetObjectId(flags)) as Pen;
        if (pen == null)
        {
            return;
        }

        int index = 0;
        int numPoints = BitConverter.ToInt32(record, index);
        index += MetafileRenderer2.IntSize;
        PointF[] pt = LoadPoints(record, ref index, numPoints, GetCoordinateSize(flags));

        Context.DrawLines(pen, pt);
    }

    /// <summary>
    /// The pen id is the record's first integer, while the path id is in the flags. If either
    /// lookup fails, nothing is drawn.
    /// </summary>
    private void EMRDrawPathOperation(byte[] record, int flags)
    {
        if (record == null)
        {
            throw new ArgumentNullException("record");
        }

        int penId = BitConverter.ToInt32(record, 0);
        Pen pen = Objects.GetSlot(penId) as Pen;
        GraphicsPath path = Objects.GetSlot(GetObjectId(flags)) as GraphicsPath;

        if (pen == null || path == null)
        {
            return;
        }

        Context.DrawPath(pen, path);
    }

    /// <summary>
    /// Same layout as EMRDrawArcOperation: two float angles, then the bounding rectangle.
    /// </summary>
    private void EMRDrawPieOperation(byte[] record, int flags)
    {
        if (record == null)
        {
            throw new ArgumentNullException("record");
        }

        Pen pen = Objects.GetSlot(GetObjectId(flags)) as Pen;
        if (pen == null)
        {
            return;
        }

        int index = 0;
        int size = MetafileRenderer2.SingleSize;
        float startAngle = ReadValue(record, index, size);
        index += size;
        float sweepAngle = ReadValue(record, index, size);
        index += size;
        size = GetCoordinateSize(flags);
        RectangleF rect = LoadRectangleF(record, ref index, size);

        Context.DrawPie(pen, rect, startAngle, sweepAngle);
    }

    /// <summary>
    /// Reads the rectangle count and then that many rectangles. A negative count makes the array
    /// allocation throw, and the record is skipped.
    /// </summary>
    private void EMRDrawRectsOperation(byte[] record, int flags)
    {
        if (record == null)
        {
            throw new ArgumentNullException("record");
        }

        Pen pen = Objects.GetSlot(GetObjectId(flags)) as Pen;
        if (pen == null)
        {
            return;
        }

        int index = 0;
        int rectCount = BitConverter.ToInt32(record, index);
        index += MetafileRenderer2.IntSize;
        int size = GetCoordinateSize(flags);
        RectangleF[] rect = new RectangleF[rectCount];

        for (int j = 0; j < rectCount; j++)
        {
            rect[j] = LoadRectangleF(record, ref index, size);
        }

        Context.DrawRectangles(pen, rect);
    }

    /// <summary>
    /// Record layout: brush (colour or id), string format id, character count, float layout
    /// rectangle, then UTF-16 text of twice the count in bytes. The font may be swapped for an
    /// embedded copy or for a fixed substitute font, the text may be drawn as a filled path, and a
    /// brush built from an inline colour is disposed at the end.
    /// </summary>
    private void EMRDrawStringOperation(byte[] record, int flags)
    {
        if (record == null)
        {
            throw new ArgumentNullException("record");
        }

        int index = 0;
        int singleSize = MetafileRenderer2.SingleSize;
        bool useTextPath = false;
        bool brushCreated;

        Font font = Objects.GetFont(GetObjectId(flags));
        Brush brush = GetBrush(record, ref index, flags, out brushCreated);
        // Reset here so an earlier string's embedded-font choice does not carry over.
        // TryGetEmbeddedFont turns it back on when it swaps in an embedded font.
        Context.SetUseEmbeddedFont(false);

        int str_FormatID = BitConverter.ToInt32(record, index);
        index += MetafileRenderer2.IntSize;
        // A negative format id means no string format.
        StringFormat sf = str_FormatID >= 0 ? Objects.GetSlot(str_FormatID) as StringFormat : null;

        int len = BitConverter.ToInt32(record, index);
        index += MetafileRenderer2.IntSize;
        RectangleF layoutRectangle = LoadRectangleF(record, ref index, singleSize);
        char[] c = System.Text.Encoding.Unicode.GetChars(record, index, len * 2);
        string s = new string(c);

        // This block only runs for text that PdfString reports as Unicode. It swaps fonts whose
        // glyphs do not cover the text and decides whether the text becomes a path.
        if (PdfString.IsUnicode(s))
        {
            PdfFontBase pdfFont = new PdfTrueTypeFont(font);
            // When the font lacks glyphs for the text, right-to-left text gets the substitute
            // font. The checked font name first tries an embedded copy and only falls back to the
            // substitute if none exists.
            if (!pdfFont.GetLineInFont(s))
            {
                if (sf != null && (sf.FormatFlags & StringFormatFlags.DirectionRightToLeft) != 0)
                {
                    Font fontClone = font.Clone() as Font;
                    font = new Font("Microsoft Sans Serif", font.Size, font.Style);
                    // AdvanceLineOrigin moves the layout rectangle down by the difference in
                    // ascent, so the substitute's baseline sits where the original's would.
                    AdvanceLineOrigin(fontClone, font, ref layoutRectangle);
                    fontClone.Dispose();
                    fontClone = null;
                }
                else if (font.Name.ToLower().Equals("courier new"))
                {
                    if (!TryGetEmbeddedFont(ref font))
                    {
                        Font fontClone = font.Clone() as Font;
                        font = new Font("Microsoft Sans Serif", font.Size, font.Style);
                        AdvanceLineOrigin(fontClone, font, ref layoutRectangle);
                        fontClone.Dispose();
                        fontClone = null;
                    }
                }
            }
            useTextPath = IsComplexFont(s);
        }

        // This check runs for every string. Text already handled above may reach it again, but the
        // font name then no longer matches when a substitute was taken.
        if (font.Name.ToLower().Equals("courier new"))
        {
            if (!TryGetEmbeddedFont(ref font))
            {
                Font originalFont = font.Clone() as Font;
                try
                {
                    font = new Font("Microsoft Sans Serif", font.Size, font.Style);
                    AdvanceLineOrigin(originalFont, font, ref layoutRectangle);
                    // Both widths are measured in points by MeasureString2 so the substitute can
                    // be compared to the original.
                    SizeF originalSize = MeasureString2(s, originalFont, null);
                    SizeF currentSize = MeasureString2(s, font, null);

                    // a bold substitute must not run wider than the original text
                    if ((font.Style & FontStyle.Bold) == FontStyle.Bold && currentSize.Width - originalSize.Width > 0.75)
                    {
                        float size = font.Size;
                        while (currentSize.Width - originalSize.Width >= 0.75)
                        {
                            size -= 0.01f;
                            font = new Font(font.Name, size, font.Style);
                            currentSize = MeasureString2(s, font, null);
                        }
                    }
                }
                finally
                {
                    // The clone of the original font is always released here, even if measuring
                    // throws.
                    if (originalFont != null)
                    {
                        originalFont.Dispose();
                    }
                }
            }
        }

        // Devanagari text is turned into glyph outlines and filled with the brush instead of being
        // written as text.
        if (useTextPath)
        {
            GraphicsPath path = new GraphicsPath();
            path.AddString(s, font.FontFamily, (int)font.Style, font.Size, layoutRectangle, sf);
            Context.FillPath(brush, path);
            path.Dispose();
        }
        else if (sf != null && font != null && IsValidRectangle(layoutRectangle))
        {
            Context.DrawString(s, font, brush, layoutRectangle, sf);
        }
        else if (font != null && IsValidRectangle(layoutRectangle))
        {
            // For the checked font name with a zero-size layout box, the font is enlarged until
            // its PDF height reaches its GDI height.
            if (layoutRectangle.Width == 0f && layoutRectangle.Height == 0f && font.Name.ToLower().Equals("courier new"))
            {
                using (Bitmap tempBitmap = new Bitmap(1, 1))
                {
                    using (Graphics tempGraphics = Graphics.FromImage(tempBitmap))
                    {
                        SizeF textLayoutSize = tempGraphics.MeasureString(s, font);
                        SizeF cloneLayoutSize = new PdfTrueTypeFont(font).MeasureString(s);
                        // textLayoutSize is never re-measured, so textLayoutSize.Height -
                        // heightDiff always equals the starting font's Height. The loop raises the
                        // size by 0.5 until the PDF-measured height reaches that value.
                        float heightDiff = textLayoutSize.Height - font.Height;

                        while (textLayoutSize.Height - heightDiff > cloneLayoutSize.Height)
                        {
                            float size = font.Size + .5f;
                            font = new Font(font.Name, size, font.Style);
                            cloneLayoutSize = new PdfTrueTypeFont(font).MeasureString(s);
                        }
                    }
                }
            }

            Context.DrawString(s, font, brush, layoutRectangle);
        }

        // Only brushes built from an inline colour are disposed; brushes from the object table
        // stay cached for later records.
        if (brushCreated)
        {
            brush.Dispose();
            brush = null;
        }
    }

    // Replaces the font by the embedded font with the same original name, if the canvas holds one.
    private bool TryGetEmbeddedFont(ref Font font)
    {
        // The style-specific key (name plus the canvas's style suffix) is tried before the plain
        // name, so a bold or italic embedded variant wins over the regular one.
        string fontName = font.OriginalFontName.ToLowerInvariant();
        string styledName = string.Concat(fontName, Context.GetStyleSuffix(font.Style));
        CachedFont cachedFont = null;

        if (Context.GetFontCache().Count > 0 && Context.GetFontCache().ContainsKey(styledName))
        {
            cachedFont = Context.GetFontCache()[styledName];
        }
        else if (Context.GetFontCache().Count > 0 && Context.GetFontCache().ContainsKey(fontName))
        {
            cachedFont = Context.GetFontCache()[fontName];
        }

        if (cachedFont == null)
        {
            return false;
        }

        PrivateFontCollection collection = cachedFont.GetFontCollection();
        // The first family of the cached private collection replaces the font, keeping the
        // requested size and style.
        font = new Font(collection.Families[0], font.Size, font.Style);
        Context.SetUseEmbeddedFont(true);
        return true;
    }

    /// <summary>
    /// Returns the size of the text's laid-out bounds in points at 96 dpi, or an empty size for
    /// null or empty text. The given format has its measurable ranges replaced by one range over
    /// the whole text; a default typographic format is created when none is given and disposed
    /// afterwards.
    /// </summary>
    internal SizeF MeasureString2(string text, Font font, StringFormat stringFormat)
    {
        bool disposeSf;
        CharacterRange[] charRanges;
        RectangleF layoutRect;

        if (text == null || text.Length == 0)
        {
            return SizeF.Empty;
        }

        disposeSf = false;
        charRanges = new CharacterRange[] { new CharacterRange(0, text.Length) };
        layoutRect = default(RectangleF);

        if (stringFormat == null)
        {
            disposeSf = true;
            stringFormat = GetDefaultStringFormat();
        }
        stringFormat.SetMeasurableCharacterRanges(charRanges);

        using (Bitmap bitmap = new Bitmap(1, 1))
        {
            bitmap.SetResolution(96f, 96f);
            using (Graphics g = Graphics.FromImage(bitmap))
            {
                g.PageUnit = GraphicsUnit.Point;
                // The layout box is effectively unbounded, so the text is measured without
                // wrapping or clipping.
                Region[] r = g.MeasureCharacterRanges(text, font, new RectangleF(0, 0,
                    int.MaxValue, int.MaxValue), stringFormat);
                layoutRect = r[0].GetBounds(g);
                // The left offset is added twice so the margin counts on both sides. Example:
                // bounds at X = 1.5 and 40 wide give a width of 43.
                layoutRect.Width += 2 * layoutRect.X;
                r[0].Dispose();
            }
        }

        if (disposeSf)
        {
            stringFormat.Dispose();
            stringFormat = null;
        }

        return layoutRect.Size;
    }

    /// <summary>
    /// Gets a default string format for text measurement.
    /// </summary>
    /// <returns></returns>
    private StringFormat GetDefaultStringFormat()
    {
        // A typographic base without extra padding, with trailing spaces measured and no clipping,
        // so measured widths cover the full string.
        StringFormat result = new StringFormat(StringFormat.GenericTypographic);
        result.FormatFlags |= StringFormatFlags.MeasureTrailingSpaces;
        result.FormatFlags |= StringFormatFlags.NoClip;
        result.Trimming = StringTrimming.Word;
        return result;
    }

    /// <summary>
    /// Each font's ascent is its height times its ascent-to-line-spacing ratio. The box moves down
    /// by the difference: ascents of 10 and 9 move Y down by 1, so both baselines line up.
    /// </summary>
    private void AdvanceLineOrigin(Font fontBase, Font fontCurrent, ref RectangleF layoutRectangle)
    {
        float ascentBase = new PdfTrueTypeFont(fontBase).Height * (new PdfTrueTypeFont(fontBase).Metrics.AscentScaled / new PdfTrueTypeFont(fontBase).Metrics.LineSpacingScaled);
        float ascentCurrent = new PdfTrueTypeFont(fontCurrent).Height * (new PdfTrueTypeFont(fontCurrent).Metrics.AscentScaled / new PdfTrueTypeFont(fontCurrent).Metrics.LineSpacingScaled);
        layoutRectangle.Y += ascentBase - ascentCurrent;
    }

    /// <summary>
    /// Record layout: brush (colour or id), option flags and matrix flag (both skipped), glyph
    /// count, UTF-16 glyph characters, then one float point per glyph. Each character is drawn on
    /// its own at its point.
    /// </summary>
    private void EMRDrawDriverStringOperation(byte[] record, int flags)
    {
        Font font = Objects.GetFont(GetObjectId(flags));
        int index = 0;
        int singleSize = MetafileRenderer2.SingleSize;
        bool brushCreated;
        Brush brush = GetBrush(record, ref index, flags, out brushCreated);

        // option flags and matrix presence
        index += MetafileRenderer2.IntSize;
        index += MetafileRenderer2.IntSize;

        int glyphCount = BitConverter.ToInt32(record, index);
        index += MetafileRenderer2.IntSize;
        char[] glyphs = System.Text.Encoding.Unicode.GetChars(record, index, glyphCount * 2);
        index += glyphCount * 2;

        foreach (char glyph in glyphs)
        {
            PointF position = LoadPointF(record, ref index, singleSize);
            // The stored points are baselines, so each zero-size box starts one font size in
            // points above the point.
            RectangleF rect = new RectangleF(position.X, position.Y - font.SizeInPoints, 0f, 0f);
            Context.DrawString(glyph.ToString(), font, brush, rect);
        }

        if (brushCreated)
        {
            brush.Dispose();
            brush = null;
        }
    }

    /// <summary>
    /// The fill mode comes from flag bit 0x2000. Record layout: brush, float tension, point count,
    /// points.
    /// </summary>
    private void EMRFillClosedCurveOperation(byte[] record, int flags)
    {
        FillMode fillMode = GetFillMode(flags);
        int index = 0;
        Brush brush = GetBrush(record, ref index, flags);
        float tension = ReadValue(record, index, MetafileRenderer2.SingleSize);
        index += MetafileRenderer2.SingleSize;
        int len = BitConverter.ToInt32(record, index);
        index += MetafileRenderer2.IntSize;
        PointF[] ptf = LoadPoints(record, ref index, len, GetCoordinateSize(flags));

        Context.FillClosedCurve(brush, ptf, fillMode, tension);
    }

    /// <summary>
    /// The brush is read first, then the rectangle in the coordinate size given by the flags.
    /// </summary>
    private void EMRFillEllipseOperation(byte[] record, int flags)
    {
        if (record == null)
        {
            throw new ArgumentNullException("record");
        }

        int index = 0;
        Brush brush = GetBrush(record, ref index, flags);
        RectangleF rect = LoadRectangleF(record, ref index, GetCoordinateSize(flags));

        Context.FillEllipse(brush, rect);
    }

    private void EMRFillPathOperation(byte[] record, int flags)
    {
        if (record == null)
        {
            throw new ArgumentNullException("record");
        }

        // The brush is read before the path check, so a missing path still consumes the brush
        // field.
        GraphicsPath path = Objects.GetSlot(GetObjectId(flags)) as GraphicsPath;
        int index = 0;
        Brush brush = GetBrush(record, ref index, flags);

        if (path == null)
        {
            return;
        }

        Context.FillPath(brush, path);
    }

    /// <summary>
    /// Two float angles follow the brush, then the bounding rectangle, which is passed on as
    /// separate components.
    /// </summary>
    private void EMRFillPieOperation(byte[] record, int flags)
    {
        if (record == null)
        {
            throw new ArgumentNullException("record");
        }

        int index = 0;
        Brush brush = GetBrush(record, ref index, flags);
        int size = MetafileRenderer2.SingleSize;
        float startAngle = ReadValue(record, index, size);
        index += size;
        float sweepAngle = ReadValue(record, index, size);
        index += size;
        size = GetCoordinateSize(flags);
        RectangleF rect = LoadRectangleF(record, ref index, size);

        Context.FillPie(brush, rect.X, rect.Y, rect.Width, rect.Height, startAngle,
            sweepAngle);
    }

    /// <summary>
    /// The brush comes first, then the point count and the points.
    /// </summary>
    private void EMRFillPolygonOperation(byte[] record, int flags)
    {
        if (record == null)
        {
            throw new ArgumentNullException("record");
        }

        int index = 0;
        Brush brush = GetBrush(record, ref index, flags);
        int numPoints = BitConverter.ToInt32(record, index);
        index += MetafileRenderer2.IntSize;
        PointF[] pt = LoadPoints(record, ref index, numPoints, GetCoordinateSize(flags));

        Context.FillPolygon(brush, pt);
    }

    /// <summary>
    /// All rectangles are read before the skip test, so the skipped record is still fully parsed.
    /// </summary>
    private void EMRFillRectsOperation(byte[] record, int flags)
    {
        if (record == null)
        {
            throw new ArgumentNullException("record");
        }

        int index = 0;
        Brush brush = GetBrush(record, ref index, flags);
        int rectCount = BitConverter.ToInt32(record, index);
        index += MetafileRenderer2.IntSize;
        int size = GetCoordinateSize(flags);
        RectangleF[] rect = new RectangleF[rectCount];

        for (int j = 0; j < rectCount; j++)
        {
            rect[j] = LoadRectangleF(record, ref index, size);
        }

        // the first light background fill is not drawn
        if (isActive)
        {
            // While isActive is set, a fill with a non-solid brush or with any channel at 255 is
            // dropped and ends the skip. A solid fill with no channel at 255 is drawn and the skip
            // stays armed. Example: the first fill in opaque red ARGB(255,200,0,0) has no RGB
            // channel at 255, so it is drawn and the skip stays armed.
            SolidBrush solidBrush = brush as SolidBrush;
            if (solidBrush == null || solidBrush.Color.R == 255 || solidBrush.Color.G == 255 || solidBrush.Color.B == 255)
            {
                isActive = false;
                return;
            }
        }

        Context.FillRectangles(brush, rect);
    }

    /// <summary>
    /// The brush is read before the region is looked up; a missing region draws nothing.
    /// </summary>
    private void EMRFillRegionOperation(byte[] record, int flags)
    {
        if (record == null)
        {
            throw new ArgumentNullException("record");
        }

        int index = 0;
        Brush brush = GetBrush(record, ref index, flags);
        Region region = Objects.GetSlot(GetObjectId(flags)) as Region;

        if (region == null)
        {
            return;
        }

        Context.FillRegion(brush, region);
    }

    /// <summary>
    /// Builds one table object from an Object record and stores it under the id in the flags' low
    /// byte. Example: flags 0x0203 give the type value 0x0200 and id 3. Unknown types, or builders
    /// that return null, leave the slot unchanged.
    /// </summary>
    private void EMRObjectOperation(byte[] record, int flags)
    {
        if (record == null)
        {
            throw new ArgumentNullException("record");
        }

        // The type is masked but not shifted, so the ObjectType values are compared in the
        // high-byte position.
        ObjectType objType = (ObjectType)(flags & 0xFF00);
        int objectIndex = GetObjectId(flags);
        int index = 0;
        object filler = null;

        switch (objType)
        {
            case ObjectType.Brush:
                filler = CreateBrushFromRecord(record, ref index);
                break;
            case ObjectType.Pen:
                filler = CreatePenFromRecord(record, ref index);
                break;
            case ObjectType.Font:
                filler = CreateFontFromRecord(record, ref index);
                break;
            case ObjectType.Region:
                filler = CreateRegionFromRecord(record, ref index);
                break;
            case ObjectType.Image:
                filler = CreateImageFromRecord(record, ref index);
                break;
            case ObjectType.Path:
                filler = CreateGraphicsPathFromRecord(record, ref index);
                break;
            case ObjectType.StringFormat:
                filler = CreateStringFormatFromRecord(record, ref index);
                break;
        }

        if (filler != null)
        {
            Objects.SetSlot(objectIndex, filler);
        }
    }

    #endregion

    #region Creation of GDI Driven data type

    /// <summary>
    /// Reads the pen fields in this fixed order: version, type (skipped), flags, unit (skipped),
    /// width, then one optional field per set flag in the order of the checks below, and finally
    /// the pen's brush. A later field can only be found if every earlier field was consumed, so the
    /// checks must not be reordered. currentPath is cleared first, so a pen without a custom end
    /// cap also drops the previous cap path.
    /// </summary>
    internal Pen CreatePenFromRecord(byte[] record, ref int index)
    {
        if (record == null)
        {
            throw new ArgumentNullException("record");
        }

        currentPath = null;
        Pen pen = null;

        int version = BitConverter.ToInt32(record, index);
        index += MetafileRenderer2.IntSize;
        // pen type
        index += MetafileRenderer2.IntSize;
        int singleSize = MetafileRenderer2.SingleSize;
        PenFlags penFlags = (PenFlags)BitConverter.ToInt32(record, index);
        index += MetafileRenderer2.IntSize;
        // pen unit
        index += MetafileRenderer2.IntSize;
        float penWidth = ReadValue(record, index, singleSize);
        index += singleSize;

        // The pen starts with an empty colour; the brush read at the end supplies its fill.
        pen = new Pen(Color.Empty, penWidth);

        if ((penFlags & PenFlags.Transform) != 0)
        {
            Matrix m = LoadMatrix(record, ref index, MetafileRenderer2.SingleSize);
            pen.Transform = m;
        }

        if ((penFlags & PenFlags.StartCap) != 0)
        {
            LineCap penStartCap = (LineCap)BitConverter.ToInt32(record, index);
            index += MetafileRenderer2.IntSize;
            pen.StartCap = penStartCap;
        }

        if ((penFlags & PenFlags.EndCap) != 0)
        {
            LineCap penEndCap = (LineCap)BitConverter.ToInt32(record, index);
            index += MetafileRenderer2.IntSize;
            pen.EndCap = penEndCap;
        }

        if ((penFlags & PenFlags.LineJoin) != 0)
        {
            LineJoin penLineJoin = (LineJoin)BitConverter.ToInt32(record, index);
            index += MetafileRenderer2.IntSize;
            pen.LineJoin = penLineJoin;
        }

        if ((penFlags & PenFlags.MiterLimit) != 0)
        {
            float miterLimit = BitConverter.ToSingle(record, index);
            index += MetafileRenderer2.SingleSize;
            pen.MiterLimit = miterLimit;
        }

        if ((penFlags & PenFlags.DashStyle) != 0)
        {
            DashStyle dashStyle = (DashStyle)BitConverter.ToInt32(record, index);
            index += MetafileRenderer2.IntSize;
            pen.DashStyle = dashStyle;
        }

        if ((penFlags & PenFlags.DashCap) != 0)
        {
            DashCap dashCap = (DashCap)BitConverter.ToInt32(record, index);
            index += MetafileRenderer2.IntSize;
            pen.DashCap = dashCap;
        }

        if ((penFlags & PenFlags.DashOffset) != 0)
        {
            float dashOffset = BitConverter.ToSingle(record, index);
            index += MetafileRenderer2.SingleSize;
            pen.DashOffset = dashOffset;
        }

        if ((penFlags & PenFlags.DashPattern) != 0)
        {
            float[] dashPattern = LoadSingleArray(record, ref index, MetafileRenderer2.SingleSize);
            pen.DashPattern = dashPattern;
        }

        if ((penFlags & PenFlags.Alignment) != 0)
        {
            PenAlignment penAlignment = (PenAlignment)BitConverter.ToInt32(record, index);
            index += MetafileRenderer2.IntSize;
            pen.Alignment = penAlignment;
        }

        if ((penFlags & PenFlags.CompoundArray) != 0)
        {
            float[] compundArray = LoadSingleArray(record, ref index, MetafileRenderer2.SingleSize);
            pen.CompoundArray = compundArray;
        }

        // The custom start cap is not built; its data is skipped using its stored length.
        if ((penFlags & PenFlags.CustomStartCap) != 0)
        {
            int customStartCapLen = BitConverter.ToInt32(record, index);
            index += MetafileRenderer2.IntSize;
            index += customStartCapLen;
        }

        if ((penFlags & PenFlags.CustomEndCap) != 0)
        {
            // Four integers are skipped to reach the end cap value, and then the code scans
            // forward one integer at a time until it meets one equal to the pen's version. The cap
            // path data starts there.
            index += MetafileRenderer2.IntSize * 4;
            LineCap endCap = (LineCap)BitConverter.ToInt32(record, index);

            // move forward to the start of the cap path data
            int value;
            do
            {
                index += MetafileRenderer2.IntSize;
                value = BitConverter.ToInt32(record, index);
            }
            while (value != version);

            // The pen flags are passed as flags, so their 0x4000 bit chooses the coordinate size
            // of the cap path. The copied path is kept in currentPath for EMRDrawCurveOperation.
            GraphicsPath capPath = LoadCustomCapPath(record, ref index, (int)penFlags);
            currentPath = new GraphicsPath(capPath.PathPoints, capPath.PathTypes);
            pen.Width = penWidth;
            pen.EndCap = endCap;
        }

        // The brush always follows the optional pen fields, so it is read only after they have all
        // been consumed.
        Brush brush = CreateBrushFromRecord(record, ref index);
        pen.Brush = brush;

        return pen;
    }

    /// <summary>
    /// Skips one integer, reads the point count, skips the path flags, then reads the points
    /// followed by one type byte per point. No padding is skipped after the type bytes.
    /// </summary>
    private GraphicsPath LoadCustomCapPath(byte[] record, ref int recordIndex, int flags)
    {
        GraphicsPath path = null;

        recordIndex += MetafileRenderer2.IntSize;
        int pathPointCount = BitConverter.ToInt32(record, recordIndex);
        recordIndex += MetafileRenderer2.IntSize;
        // path flags
        recordIndex += MetafileRenderer2.IntSize;

        PointF[] pathPoints = LoadPoints(record, ref recordIndex, pathPointCount, GetCoordinateSize(flags));
        byte[] pathTypes = new byte[pathPointCount];
        Array.Copy(record, recordIndex, pathTypes, 0, pathPointCount);

        path = new GraphicsPath(pathPoints, pathTypes);
        recordIndex += pathPointCount;
        return path;
    }

    /// <summary>
    /// Reads an image object: version, format, then either raw pixels or encoded bytes decoded by
    /// Image.FromStream. An unknown format still decodes, from the index after the format field
    /// with length 0. A format value of 0 returns null, so the caller leaves the slot unchanged.
    /// </summary>
    internal Image CreateImageFromRecord(byte[] record, ref int index)
    {
        if (record == null)
        {
            throw new ArgumentNullException("record");
        }

        // version
        index += MetafileRenderer2.IntSize;
        int intSize = MetafileRenderer2.IntSize;
        Image image = null;

        ObjectImageFormat imageFormat = (ObjectImageFormat)BitConverter.ToInt32(record, index);
        index += intSize;

        if ((int)imageFormat == 0)
        {
            return image;
        }

        bool isRawBitmap = false;
        int length = 0;

        if (imageFormat == ObjectImageFormat.Bitmap)
        {
            int width = BitConverter.ToInt32(record, index);
            index += intSize;
            int height = BitConverter.ToInt32(record, index);
            index += intSize;
            int stride = BitConverter.ToInt32(record, index);
            index += intSize;
            PixelFormat pixelFormat = (PixelFormat)BitConverter.ToInt32(record, index);
            index += intSize;

            // A bitmap is raw pixels only when width, height and stride are all non-zero;
            // otherwise the rest of the record holds encoded bytes.
            isRawBitmap = width != 0 && height != 0 && stride != 0;
            // bitmap data type
            index += MetafileRenderer2.IntSize;

            if (isRawBitmap)
            {
                // Rejects negative sizes, and pixel data that would run past the record; the
                // product is taken as long so a large stride times height cannot wrap around.
                if (width < 0 || height < 0 || stride < 0 || (long)stride * height > record.Length - index)
                {
                    throw new ArgumentOutOfRangeException("record");
                }
                length = stride * height;
                byte[] imagedata = new byte[length];
                Array.Copy(record, index, imagedata, 0, length);

                Bitmap bitmapImage = new Bitmap(width, height, pixelFormat);
                BitmapData bitmapData = bitmapImage.LockBits(new Rectangle(0, 0, width, height), ImageLockMode.ReadWrite, pixelFormat);
                IntPtr pData = bitmapData.Scan0;
                // Each row copies the smaller of the record's stride and the locked bitmap's
                // stride, so a padded row in either layout is not overrun. Row starts use the
                // locked stride, so a negative stride moves backwards through memory.
                int rowLength = Math.Min(stride, Math.Abs(bitmapData.Stride));
                for (int row = 0; row < height; row++)
                {
                    IntPtr rowStart = new IntPtr(pData.ToInt64() + (long)row * bitmapData.Stride);
                    Marshal.Copy(imagedata, row * stride, rowStart, rowLength);
                }
                bitmapImage.UnlockBits(bitmapData);
                image = bitmapImage;
                imagedata = null;
            }
            else
            {
                length = record.Length - index;
            }
        }
        else if (imageFormat == ObjectImageFormat.Metafile)
        {
            // metafile type
            index += MetafileRenderer2.IntSize;
            // For a metafile, the stored byte length gives how many bytes to decode.
            length = BitConverter.ToInt32(record, index);
            index += MetafileRenderer2.IntSize;
        }

        if (!isRawBitmap)
        {
            // The stream is left open because an image made by Image.FromStream needs its stream
            // for as long as the image lives.
            MemoryStream ms = new MemoryStream(record, index, length);
            image = Image.FromStream(ms);
        }

        return image;
    }

    /// <summary>
    /// Reads version, point count and path flags, then the points in the coordinate size given by
    /// the path flags and one type byte per point. The fill mode comes from bit 0x2000 of the path
    /// flags. A count of zero or less gives an empty path and reads nothing more.
    /// </summary>
    internal GraphicsPath CreateGraphicsPathFromRecord(byte[] record, ref int recordIndex)
    {
        if (record == null)
        {
            throw new ArgumentNullException("record");
        }

        // version
        recordIndex += MetafileRenderer2.IntSize;
        GraphicsPath path = null;

        int pathPointCount = BitConverter.ToInt32(record, recordIndex);
        recordIndex += MetafileRenderer2.IntSize;
        int pathFlags = BitConverter.ToInt32(record, recordIndex);
        recordIndex += MetafileRenderer2.IntSize;
        FillMode fillMode = GetFillMode(pathFlags);

        if (pathPointCount > 0)
        {
            PointF[] pathPoints = LoadPoints(record, ref recordIndex, pathPointCount, GetCoordinateSize(pathFlags));
            byte[] pathTypes = new byte[pathPointCount];
            Array.Copy(record, recordIndex, pathTypes, 0, pathPointCount);

            path = new GraphicsPath(pathPoints, pathTypes);
            recordIndex += pathPointCount;

            // the point types are padded to a 4 byte boundary
            int recordAlign = pathPointCount % 4;
            if (recordAlign > 0)
            {
                recordIndex += 4 - recordAlign;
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
    /// Reads the node count, halves it to get the number of combine modes, and reads those modes
    /// into an array back to front. The first node becomes the base region, and each later node is
    /// combined into it using the modes from the array's front onward. Example: modes read as A
    /// then B are stored as [B, A], so node 2 joins with B and node 3 with A. Reading stops early
    /// when the record runs out.
    /// </summary>
    internal Region CreateRegionFromRecord(byte[] record, ref int recordIndex)
    {
        if (record == null)
        {
            throw new ArgumentNullException("record");
        }

        Region region = null;
        // version
        recordIndex += MetafileRenderer2.IntSize;
        int intSize = MetafileRenderer2.IntSize;
        int count = BitConverter.ToInt32(record, recordIndex);
        recordIndex += intSize;
        count /= 2;

        CombineMode[] combineModes = new CombineMode[count];
        for (int i = 0; i < count; i++)
        {
            CombineMode combineMode = (CombineMode)BitConverter.ToInt32(record, recordIndex);
            recordIndex += intSize;
            combineModes[combineModes.Length - 1 - i] = combineMode;
        }

        region = LoadRegionNode(record, ref recordIndex, intSize);

        // With no modes, or nothing left after the first node, the first node is returned as is.
        if (recordIndex >= record.Length || combineModes.Length <= 0)
        {
            return region;
        }

        for (int i = 0; i < combineModes.Length; i++)
        {
            if (recordIndex >= record.Length)
            {
                break;
            }

            CombineMode setMode = combineModes[i];
            Region nextRegion = LoadRegionNode(record, ref recordIndex, intSize);
            region = CombineRegions(region, nextRegion, setMode);
        }

        return region;
    }

    /// <summary>
    /// Reads one node's type and builds a rectangle, path, empty or infinite region. An unknown
    /// type, or a path that fails to load, returns null; CombineRegions then throws and the whole
    /// record is skipped.
    /// </summary>
    private Region LoadRegionNode(byte[] record, ref int recordIndex, int unitSize)
    {
        if (record == null)
        {
            throw new ArgumentNullException("record");
        }

        Region region = null;
        ObjectRegionInitState state = (ObjectRegionInitState)BitConverter.ToInt32(record, recordIndex);
        recordIndex += MetafileRenderer2.IntSize;

        switch (state)
        {
            case ObjectRegionInitState.Rectangle:
                RectangleF rect = LoadRectangleF(record, ref recordIndex, unitSize);
                region = new Region(rect);
                break;

            case ObjectRegionInitState.GraphpicsPath:
                GraphicsPath path = LoadRegionPath(record, ref recordIndex, unitSize);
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
        }

        return region;
    }

    /// <summary>
    /// Skips the stored byte size of the path and parses the path that follows.
    /// </summary>
    private GraphicsPath LoadRegionPath(byte[] record, ref int recordIndex, int unitSize)
    {
        if (record == null)
        {
            throw new ArgumentNullException("record");
        }

        // size of the path data
        recordIndex += MetafileRenderer2.IntSize;
        return CreateGraphicsPathFromRecord(record, ref recordIndex);
    }

    /// <summary>
    /// Replace returns a clone of the new region and leaves the target as it was; the other modes
    /// change the target in place and return it. An unrecognised mode returns the target unchanged.
    /// </summary>
    private Region CombineRegions(Region targetRegion, Region setRegion, CombineMode setMode)
    {
        if (targetRegion == null)
        {
            throw new ArgumentNullException("targetRegion");
        }
        if (setRegion == null)
        {
            throw new ArgumentNullException("setRegion");
        }

        switch (setMode)
        {
            case CombineMode.Replace:
                targetRegion = setRegion.Clone();
                break;
            case CombineMode.Intersect:
                targetRegion.Intersect(setRegion);
                break;
            case CombineMode.Union:
                targetRegion.Union(setRegion);
                break;
            case CombineMode.Xor:
                targetRegion.Xor(setRegion);
                break;
            case CombineMode.Exclude:
                targetRegion.Exclude(setRegion);
                break;
            case CombineMode.Complement:
                targetRegion.Complement(setRegion);
                break;
            default:
                break;
        }
        return targetRegion;
    }

    /// <summary>
    /// Record layout: version, float em size, unit, style, reserved value, name length in
    /// characters, then the UTF-16 name.
    /// </summary>
    internal Font CreateFontFromRecord(byte[] record, ref int idx)
    {
        if (record == null)
        {
            throw new ArgumentNullException("record");
        }

        // version
        idx += MetafileRenderer2.IntSize;
        int singleSize = MetafileRenderer2.SingleSize;
        float size = ReadValue(record, idx, singleSize);
        idx += singleSize;

        // The size is divided by the current page scale. Example: 24 units at page scale 2 become
        // 12, which the canvas scale brings back to 24 when drawn.
        size /= Context.GetPageScale();

        GraphicsUnit units = (GraphicsUnit)BitConverter.ToInt32(record, idx);
        idx += MetafileRenderer2.IntSize;

        FontStyle style = (FontStyle)BitConverter.ToInt32(record, idx);
        idx += MetafileRenderer2.IntSize;

        // reserved value
        idx += MetafileRenderer2.IntSize;

        int len = BitConverter.ToInt32(record, idx);
        idx += MetafileRenderer2.IntSize;
        // The length counts UTF-16 characters, so it is doubled to give the byte count: 10
        // characters use 20 bytes.
        int byteLen = len << 1;
        char[] temp = System.Text.Encoding.Unicode.GetChars(record, idx, byteLen);
        idx += byteLen;
        string name = new string(temp);

        return new Font(name, size, style, units);
    }

    // create the string format from the record
    internal StringFormat CreateStringFormatFromRecord(byte[] record, ref int index)
    {
        if (record == null)
        {
            throw new ArgumentNullException("record");
        }

        // version
        index += MetafileRenderer2.IntSize;
        int inc = MetafileRenderer2.IntSize;

        int formatFlags = BitConverter.ToInt32(record, index);
        index += inc;
        StringFormat sf = new StringFormat((StringFormatFlags)formatFlags);

        // language
        index += inc;

        int alignment = BitConverter.ToInt32(record, index);
        index += inc;
        sf.Alignment = (StringAlignment)alignment;

        int lineAlignment = BitConverter.ToInt32(record, index);
        index += inc;
        sf.LineAlignment = (StringAlignment)lineAlignment;

        StringDigitSubstitute digitSubstitution = (StringDigitSubstitute)BitConverter.ToInt32(record, index);
        index += inc;
        // Only the low 16 bits of this field are kept as the digit language.
        int digitLanguageID = BitConverter.ToInt32(record, index) & 0xffff;
        index += inc;
        sf.SetDigitSubstitution(digitLanguageID, digitSubstitution);

        float firstTabOffset = BitConverter.ToSingle(record, index);
        index += MetafileRenderer2.SingleSize;

        HotkeyPrefix hotKey = (HotkeyPrefix)BitConverter.ToInt32(record, index);
        index += inc;
        sf.HotkeyPrefix = hotKey;

        // These 12 bytes are stepped over without being read.
        index += 12;

        sf.Trimming = (StringTrimming)BitConverter.ToInt32(record, index);
        index += inc;

        int tabStopCount = BitConverter.ToInt32(record, index);
        index += inc;

        int rangeCount = BitConverter.ToInt32(record, index);
        index += inc;

        if (tabStopCount > 0)
        {
            float[] tabStops = new float[tabStopCount];
            for (int i = 0; i < tabStopCount; i++)
            {
                tabStops[i] = BitConverter.ToSingle(record, index);
                index += MetafileRenderer2.SingleSize;
            }
            sf.SetTabStops(firstTabOffset, tabStops);
        }

        if (rangeCount > 0)
        {
            CharacterRange[] ranges = new CharacterRange[rangeCount];
            for (int i = 0; i < rangeCount; i++)
            {
                int first = BitConverter.ToInt32(record, index);
                index += MetafileRenderer2.IntSize;
                int last = BitConverter.ToInt32(record, index);
                index += MetafileRenderer2.IntSize;
                // Ranges are stored as first and last positions and turned into start and length:
                // 2 and 7 give a range of length 5 starting at 2.
                ranges[i] = new CharacterRange(first, last - first);
            }
            sf.SetMeasurableCharacterRanges(ranges);
        }

        return sf;
    }

    // Create the appropriate brush based on the brush type stored in the record
    private Brush CreateBrushFromRecord(byte[] record, ref int index)
    {
        // version
        index += MetafileRenderer2.IntSize;
        BrushType brushType = (BrushType)BitConverter.ToInt32(record, index);
        index += MetafileRenderer2.IntSize;

        Brush brush = null;
        switch (brushType)
        {
            case BrushType.SolidBrush:
                {
                    Color color = LoadColor(record, ref index);
                    brush = new SolidBrush(color);
                    break;
                }
            case BrushType.HatchBrush:
                {
                    brush = LoadHatchBrush(record, ref index);
                    break;
                }

            case BrushType.TextureBrush:
                {
                    brush = LoadTextureBrush(record, ref index);
                    break;
                }

            case BrushType.PathGradientBrush:
                {
                    brush = LoadPathGradientBrush(record, ref index);
                    break;
                }

            case BrushType.LienarGradientBrush:
                {
                    brush = LoadLinearGradientBrush(record, ref index);
                    break;
                }
        }

        return brush;
    }

    /// <summary>
    /// Reads a hatch style and then the foreground and background colours.
    /// </summary>
    private Brush LoadHatchBrush(byte[] record, ref int i)
    {
        if (record == null)
        {
            throw new ArgumentNullException("record");
        }

        HatchStyle style = (HatchStyle)BitConverter.ToInt32(record, i);
        i += MetafileRenderer2.IntSize;
        Color foreColor = LoadColor(record, ref i);
        Color backColor = LoadColor(record, ref i);

        HatchBrush result = new HatchBrush(style, foreColor, backColor);
        return result;
    }

    /// <summary>
    /// Record layout: gradient flags, wrap mode, float rectangle, four colours, then optional data
    /// chosen by flag bits. Only the first two colours are used, as the start and end of a
    /// horizontal gradient. The optional blocks are read in a fixed order: matrix (0x02), blend
    /// factors (0x08), then interpolation colours (0x04, only if bytes remain). Bit 0x80 turns on
    /// gamma correction.
    /// </summary>
    private Brush LoadLinearGradientBrush(byte[] record, ref int p)
    {
        if (record == null)
        {
            throw new ArgumentNullException("record");
        }

        int colorCount = 4;
        int size = MetafileRenderer2.IntSize;
        GradientBrushFlags gradientFlags = LoadGradientBrushFlags(record, ref p);
        WrapMode wrapMode = LoadWrapMode(record, ref p);
        size = MetafileRenderer2.SingleSize;
        RectangleF rect = LoadRectangleF(record, ref p, size);

        Color[] colors = new Color[colorCount];
        for (int j = 0; j < colorCount; j++)
        {
            colors[j] = LoadColor(record, ref p);
        }

        LinearGradientBrush brush = new LinearGradientBrush(rect, colors[0],
            colors[1], 0f);
        Blend blend = new Blend();
        // An empty Blend is assigned first and replaced only when the record carries blend
        // factors.
        brush.Blend = blend;

        brush.WrapMode = wrapMode;

        if (((int)gradientFlags & 0x02) > 0)
        {
            // size was switched to the float size above, so the matrix is read as six floats.
            Matrix matrix = LoadMatrix(record, ref p, size);
            brush.Transform = matrix;
        }

        if (((int)gradientFlags & 0x08) > 0)
        {
            float[] positions;
            float[] factors;
            p = LoadBlend(record, p, MetafileRenderer2.SingleSize, out positions, out factors);
            Blend factorBlend = new Blend();
            factorBlend.Factors = factors;
            factorBlend.Positions = positions;
            brush.Blend = factorBlend;
        }

        if (((int)gradientFlags & 0x04) > 0 && p < record.Length)
        {
            ColorBlend colorBlend = LoadInterColor(record, ref p, MetafileRenderer2.SingleSize);
            brush.InterpolationColors = colorBlend;
        }

        brush.GammaCorrection = ((int)gradientFlags & 0x80) > 0;
        return brush;
    }

    /// <summary>
    /// Record layout: flags, wrap mode, centre colour, centre point, surround colour count and
    /// colours, boundary path size (skipped), boundary path, then the optional matrix, blend
    /// factors, interpolation colours and focus scales in that order. Only the boundary path's
    /// points are used; its point types are not.
    /// </summary>
    private Brush LoadPathGradientBrush(byte[] record, ref int i)
    {
        if (record == null)
        {
            throw new ArgumentNullException("record");
        }

        GradientBrushFlags gradientFlags = LoadGradientBrushFlags(record, ref i);
        WrapMode wrapMode = LoadWrapMode(record, ref i);
        Color centerColor = LoadColor(record, ref i);
        PointF center = LoadPointF(record, ref i, MetafileRenderer2.SingleSize);
        int surroundColorsCount = BitConverter.ToInt32(record, i);
        i += MetafileRenderer2.IntSize;

        Color[] surroundColors = new Color[surroundColorsCount];
        for (int j = 0; j < surroundColorsCount; j++)
        {
            surroundColors[j] = LoadColor(record, ref i);
        }

        // size of the boundary path
        i += MetafileRenderer2.IntSize;

        GraphicsPath path = CreateGraphicsPathFromRecord(record, ref i);
        PathGradientBrush brush = new PathGradientBrush(path.PathPoints, wrapMode);
        brush.CenterColor = centerColor;
        brush.CenterPoint = center;
        brush.SurroundColors = surroundColors;
        Blend blend = new Blend();
        brush.Blend = blend;

        if ((gradientFlags & GradientBrushFlags.Matrix) != 0)
        {
            Matrix matrix = LoadMatrix(record, ref i, MetafileRenderer2.SingleSize);
            brush.Transform = matrix;
        }

        if ((gradientFlags & GradientBrushFlags.Blend) != 0)
        {
            float[] positions;
            float[] factors;
            i = LoadBlend(record, i, MetafileRenderer2.SingleSize, out positions, out factors);
            Blend factorBlend = new Blend();
            factorBlend.Factors = factors;
            factorBlend.Positions = positions;
            brush.Blend = factorBlend;
        }

        if ((gradientFlags & GradientBrushFlags.ColorBlend) != 0)
        {
            ColorBlend colorBlend = LoadInterColor(record, ref i, MetafileRenderer2.SingleSize);
            brush.InterpolationColors = colorBlend;
        }

        if ((gradientFlags & GradientBrushFlags.FocusScales) != 0)
        {
            // One integer before the focus point is skipped.
            i += MetafileRenderer2.IntSize;
            PointF focus = LoadPointF(record, ref i, MetafileRenderer2.SingleSize);
            brush.FocusScales = focus;
        }

        return brush;
    }

    /// <summary>
    /// Record layout: a flags integer whose 0x2 bit marks a matrix, wrap mode, the optional matrix,
    /// then a full image object as read by CreateImageFromRecord.
    /// </summary>
    private Brush LoadTextureBrush(byte[] record, ref int index)
    {
        int matrixFlags = BitConverter.ToInt32(record, index);
        index += MetafileRenderer2.IntSize;
        bool hasMatrix = ((matrixFlags & 0x2) != 0);
        WrapMode wrapMode = LoadWrapMode(record, ref index);
        Matrix m = null;
        if (hasMatrix)
        {
            m = LoadMatrix(record, ref index, MetafileRenderer2.SingleSize);
        }
        Image image = CreateImageFromRecord(record, ref index);
        TextureBrush brush = new TextureBrush(image, wrapMode);
        // The transform is set after construction because the matrix is read before the image it
        // applies to.
        if (hasMatrix) brush.Transform = m;
        return brush;
    }

    #endregion

    #region Record reading helpers

    // Compressed coordinates are stored as 16 bit values, the others as 32 bit floats.
    private int GetCoordinateSize(int flags)
    {
        // Example: flags 0x4001 have the 0x4000 bit set, so coordinates use the short size; flags
        // 0x0001 use the float size.
        return (flags & 0x4000) != 0 ? MetafileRenderer2.ShortSize : MetafileRenderer2.SingleSize;
    }

    private WrapMode LoadWrapMode(byte[] buff, ref int offset)
    {
        WrapMode result = (WrapMode)BitConverter.ToInt32(buff, offset);
        offset += MetafileRenderer2.IntSize;
        return result;
    }

    private GradientBrushFlags LoadGradientBrushFlags(byte[] buff, ref int offset)
    {
        GradientBrushFlags result = (GradientBrushFlags)BitConverter.ToInt32(buff, offset);
        offset += MetafileRenderer2.IntSize;
        return result;
    }

    /// <summary>
    /// Reads a count, then that many positions followed by that many factors. Both arrays are
    /// sorted together by position, and the offset after the block is returned instead of being
    /// passed by reference. Example: positions [1, 0] with factors [0.2, 0.8] become [0, 1] and
    /// [0.8, 0.2].
    /// </summary>
    private int LoadBlend(byte[] record, int recordIndex, int valueSize, out float[] positions, out float[] factors)
    {
        int offset = recordIndex;
        int count = BitConverter.ToInt32(record, offset);
        offset += MetafileRenderer2.IntSize;
        positions = new float[count];
        factors = new float[count];

        for (int i = 0; i < count; i++)
        {
            positions[i] = ReadValue(record, offset, valueSize);
            offset += valueSize;
        }

        for (int i = 0; i < count; i++)
        {
            factors[i] = ReadValue(record, offset, valueSize);
            offset += valueSize;
        }

        Array.Sort<float, float>(positions, factors);
        return offset;
    }

    /// <summary>
    /// Reads a count, then the positions, then one colour per position. The pairs are sorted by
    /// position before they form the blend, so colours stay matched with their positions.
    /// </summary>
    private ColorBlend LoadInterColor(byte[] record, ref int recordIndex, int valueSize)
    {
        int count = BitConverter.ToInt32(record, recordIndex);
        recordIndex += MetafileRenderer2.IntSize;

        // color positions come first, followed by the colors
        float[] positions = new float[count];
        for (int i = 0; i < count; i++)
        {
            positions[i] = ReadValue(record, recordIndex, valueSize);
            recordIndex += valueSize;
        }

        Color[] colors = new Color[count];
        for (int i = 0; i < count; i++)
        {
            colors[i] = LoadColor(record, ref recordIndex);
        }

        ColorBlend result = new ColorBlend(count);
        Array.Sort<float, Color>(positions, colors);
        result.Positions = positions;
        result.Colors = colors;
        return result;
    }

    private PointF[] LoadPoints(byte[] record, ref int recordIndex, int pointCount, int valueSize)
    {
        // Rejects a negative count, and points that would run past the record; the product is
        // taken as long so a huge count cannot wrap around. For a value size of 4, ten points need
        // 80 bytes.
        if (pointCount < 0 || (long)pointCount * 2 * valueSize > record.Length - recordIndex)
        {
            throw new ArgumentOutOfRangeException("pointCount");
        }
        PointF[] result = new PointF[pointCount];
        for (int i = 0; i < pointCount; i++)
        {
            result[i] = LoadPointF(record, ref recordIndex, valueSize);
        }
        return result;
    }

    private PointF LoadPointF(byte[] record, ref int recordIndex, int valueSize)
    {
        float x = ReadValue(record, recordIndex, valueSize);
        recordIndex += valueSize;
        float y = ReadValue(record, recordIndex, valueSize);
        recordIndex += valueSize;
        PointF result = new PointF(x, y);
        return result;
    }

    /// <summary>
    /// Reads X, Y, width and height in that order, each of valueSize bytes.
    /// </summary>
    private RectangleF LoadRectangleF(byte[] record, ref int recordIndex, int valueSize)
    {
        if (record == null)
        {
            throw new ArgumentNullException("record");
        }

        float x = ReadValue(record, recordIndex, valueSize);
        recordIndex += valueSize;
        float y = ReadValue(record, recordIndex, valueSize);
        recordIndex += valueSize;
        float width = ReadValue(record, recordIndex, valueSize);
        recordIndex += valueSize;
        float height = ReadValue(record, recordIndex, valueSize);
        recordIndex += valueSize;
        return new RectangleF(x, y, width, height);
    }

    /// <summary>
    /// Reads four 32-bit integers: X, Y, width and height.
    /// </summary>
    private Rectangle LoadRectangle(byte[] record, ref int recordIndex)
    {
        int intSize = MetafileRenderer2.IntSize;
        int x = BitConverter.ToInt32(record, recordIndex);
        recordIndex += intSize;
        int y = BitConverter.ToInt32(record, recordIndex);
        recordIndex += intSize;
        int width = BitConverter.ToInt32(record, recordIndex);
        recordIndex += intSize;
        int height = BitConverter.ToInt32(record, recordIndex);
        recordIndex += intSize;
        return new Rectangle(x, y, width, height);
    }

    // Reads a 32 bit value without moving the index.
    private int LoadInt32(byte[] record, ref int recordIndex)
    {
        int result = BitConverter.ToInt32(record, recordIndex);
        return result;
    }

    //convert the metafile binary data to the color
    private Color LoadColor(byte[] buff, ref int offset)
    {
        if (buff == null)
        {
            throw new ArgumentNullException("buff");
        }
        // Bytes are stored in the order blue, green, red, alpha. Example: 10 20 30 FF (hex) gives
        // alpha 255, red 0x30, green 0x20, blue 0x10.
        byte blue = buff[offset];
        offset++;
        byte green = buff[offset];
        offset++;
        byte red = buff[offset];
        offset++;
        byte alpha = buff[offset];
        offset++;
        Color result = Color.FromArgb(alpha, red, green, blue);
        return result;
    }

    private Matrix LoadMatrix(byte[] record, ref int recordIndex, int unitSize)
    {
        if (record == null)
        {
            throw new ArgumentNullException("record");
        }

        // The six values are taken in Matrix constructor order: m11, m12, m21, m22, dx, dy.
        float[] arrElem = new float[6];
        for (int i = 0; i < arrElem.Length; i++)
        {
            arrElem[i] = ReadValue(record, recordIndex, unitSize);
            recordIndex += unitSize;
        }
        Matrix result = new Matrix(arrElem[0], arrElem[1], arrElem[2], arrElem[3], arrElem[4], arrElem[5]);
        return result;
    }

    private float[] LoadSingleArray(byte[] record, ref int recordIndex, int unitSize)
    {
        if (record == null)
        {
            throw new ArgumentNullException("record");
        }

        // A 32-bit count comes first, then that many values of unitSize bytes each.
        int count = BitConverter.ToInt32(record, recordIndex);
        recordIndex += MetafileRenderer2.IntSize;
        float[] result = new float[count];
        for (int i = 0; i < count; i++)
        {
            result[i] = ReadValue(record, recordIndex, unitSize);
            recordIndex += unitSize;
        }
        return result;
    }

    private CombineMode GetCombineMode(int flags)
    {
        // The mode sits in bits 8 to 15. Example: flags 0x0105 give 1, CombineMode.Intersect,
        // while the low byte 0x05 stays the object id.
        return (CombineMode)((flags >> 8) & 0xFF);
    }

    /// <summary>
    /// Based on the flags value determine what World Transform order to use
    /// </summary>
    /// <param name="flags">The flags value to determine the 
    /// transformation matrix order</param>
    /// <returns>The Transformation Matrix order to use.</returns>
    private MatrixOrder GetMatrixOrder(int flags)
    {
        if ((flags & 0x2000) != 0)
            return MatrixOrder.Append;

        return MatrixOrder.Prepend;
    }

    private int GetObjectId(int flags)
    {
        // The low byte is the object id: flags 0x1A07 refer to object 7.
        return flags & 0xFF;
    }

    // The brush is given as a color in the record instead of an object id.
    private bool IsColorBrush(int flags)
    {
        return (flags & 0x8000) > 0;
    }

    private FillMode GetFillMode(int flags)
    {
        // Example: flags 0x2000 give Winding; flags without that bit give Alternate.
        return ((flags & 0x2000) != 0) ? FillMode.Winding : FillMode.Alternate;
    }

    /// <summary>
    /// Reads either an inline colour (four bytes) or a 32-bit brush id, advancing the index past
    /// whichever field is present. The caller is not told whether a new brush was made.
    /// </summary>
    private Brush GetBrush(byte[] record, ref int recordIndex, int flags)
    {
        Brush brush = null;

        if (IsColorBrush(flags))
        {
            Color color = LoadColor(record, ref recordIndex);
            brush = new SolidBrush(color);
        }
        else
        {
            int brushIndex = BitConverter.ToInt32(record, recordIndex);
            recordIndex += MetafileRenderer2.IntSize;
            brush = Objects.GetBrush(brushIndex);
        }

        return brush;
    }

    /// <summary>
    /// Same as the overload above, but reports through brushCreated whether a new SolidBrush was
    /// built, so the caller disposes only that and never a cached brush.
    /// </summary>
    private Brush GetBrush(byte[] record, ref int recordIndex, int flags, out bool brushCreated)
    {
        Brush brush = null;

        if (IsColorBrush(flags))
        {
            Color color = LoadColor(record, ref recordIndex);
            brush = new SolidBrush(color);
            brushCreated = true;
        }
        else
        {
            int brushIndex = BitConverter.ToInt32(record, recordIndex);
            recordIndex += MetafileRenderer2.IntSize;
            brush = Objects.GetBrush(brushIndex);
            brushCreated = false;
        }

        return brush;
    }

    /// <summary>
    /// Only NaN coordinates are rejected; zero, negative and infinite sizes pass.
    /// </summary>
    private bool IsValidRectangle(RectangleF rect)
    {
        return !float.IsNaN(rect.X) && !float.IsNaN(rect.Y)
            && !float.IsNaN(rect.Width) && !float.IsNaN(rect.Height);
    }

    // Re-encodes a bitmap (other than PNG) before it is drawn.
    private MemoryStream ConvertImage(Image image)
    {
        // Non-bitmaps and PNG bitmaps return null, and the caller then draws the original image.
        if (image == null || !(image is Bitmap))
        {
            return null;
        }
        if (image.RawFormat.Equals(ImageFormat.Png))
        {
            return null;
        }

        MemoryStream stream = new MemoryStream();
        // The quality parameter is set to 100 for the re-encode.
        EncoderParameter parameter = new EncoderParameter(Encoder.Quality, (byte)100);
        EncoderParameters parameters = new EncoderParameters(1);
        parameters.Param[0] = parameter;
        ImageCodecInfo codec = null;

        // The first installed encoder whose MimeType matches the compared value is used; if none
        // matches, the stream is released and null is returned.
        foreach (ImageCodecInfo info in ImageCodecInfo.GetImageEncoders())
        {
            if (info.MimeType == "")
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
            // A failed save releases the stream and returns null, so the caller falls back to
            // drawing the original image.
            try
            {
                image.Save(stream, codec, parameters);
            }
            catch
            {
                stream.Dispose();
                stream = null;
            }
        }
        finally
        {
            parameter.Dispose();
            parameter = null;
            codec = null;
        }

        return stream;
    }

    // Text in Devanagari script is drawn as a path.
    private bool IsComplexFont(string text)
    {
        foreach (char c in text)
        {
            // Characters in the range 0x0900 to 0x097F make the whole string count as complex.
            if (c >= 0x0900 && c <= 0x097F)
            {
                return true;
            }
        }
        return false;
    }

    #endregion
}

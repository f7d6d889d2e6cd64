/*
 * Plays the records of a GDI+ metafile onto a PDF canvas. GDI+ enumeration calls
 * EnumerateMetafileProc once per record. It copies the record bytes into a managed array, lets
 * PlayEmfRecord pass plain EMF records on to GDI+ playback, and then dispatches on the record type
 * to an On handler. Each handler decodes the bytes with the Read helpers and calls the matching
 * canvas method. Object records build pens, brushes, paths, regions, images, fonts and string
 * formats and store them in the lazily created ObjectRegistry under the id held in the low byte of
 * the flags, where later draw, fill and clip records look them up. Save and BeginContainer push
 * canvas state under a stack index that Restore and EndContainer pop, and the EMF header record
 * starts canvas drawing.
 */
#region Using directives

using System;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Drawing.Imaging;
using System.Drawing.Text;
using System.IO;
using System.Runtime.InteropServices;

using LanvoDex.Graphics;
using LanvoDex.Graphics.Images.Metafiles;

using EmfPlusRecordType = System.Drawing.Imaging.EmfPlusRecordType;
using MetafileType = System.Drawing.Imaging.MetafileType;

#endregion

/// <summary>
///     Plays the records of an EMF+ metafile onto a PDF canvas.
/// </summary>
internal partial class PdfMetafileGraphics : DeviceContextPainter
{
    /// <summary>
    /// The fallback name is used whenever a font has to be replaced. The key is its lower-case
    /// form, which is compared against font.Name.ToLower() to tell whether a font already is the
    /// fallback and should be looked up in the canvas font resources.
    /// </summary>
    private const string FallbackFontName = "Times New Roman";
    private const string FallbackFontKey = "times new roman";
    /// <summary>
    /// ConvertImage looks for an encoder with this MIME type and re-encodes with it every bitmap
    /// that is not already stored in that format.
    /// </summary>
    private const string EncoderMimeType = "image/png";

    #region Properties

    /// <summary>
    ///     Type of the played metafile.
    /// </summary>
    public override MetafileType MetafileType
    {
        // Only the size-based constructor assigns metafileType. The canvas-based constructor
        // leaves it at the enum's default value, which PlayEmfRecord then compares against
        // EmfPlusDual.
        get { return metafileType; }
    }

    /// <summary>
    ///     Table of the metafile objects, created on first use.
    /// </summary>
    private ObjectRegistry Registry
    {
        get
        {
            // Dispose2 sets the field back to null, so a later access after disposal creates a
            // new, empty table rather than reusing disposed objects.
            if (objectRegistry == null)
                objectRegistry = new ObjectRegistry();
            return objectRegistry;
        }
    }

    #endregion

    #region Constructors

    /// <summary>
    /// Builds a painter for a metafile of the given type and size. checkBackgroundFill starts as
    /// true so that the first FillRects record goes through the background test in OnFillRects, and
    /// the two convertors are built from the width and the height respectively.
    /// </summary>
    public PdfMetafileGraphics(MetafileType type, SizeF size)
        : base(size)
    {
        checkBackgroundFill = true;
        metafileType = type;
        widthConvertor = new PdfUnitConvertor(size.Width);
        heightConvertor = new PdfUnitConvertor(size.Height);
    }

    /// <summary>
    /// Builds a painter that draws onto an existing canvas. The size only feeds the two unit
    /// convertors, and the metafile type is not set here.
    /// </summary>
    public PdfMetafileGraphics(PdfCanvas2 canvas, SizeF size)
        : base(canvas)
    {
        checkBackgroundFill = true;
        widthConvertor = new PdfUnitConvertor(size.Width);
        heightConvertor = new PdfUnitConvertor(size.Height);
    }

    #endregion

    #region Methods

    /// <summary>
    /// The base class is disposed first, then the object table, which disposes the objects it
    /// holds, then the custom end cap path. Both fields are nulled so that a second call finds
    /// nothing left to dispose.
    /// </summary>
    public override void Dispose2()
    {
        base.Dispose2();

        if (objectRegistry != null)
        {
            objectRegistry.Dispose();
            objectRegistry = null;
        }

        if (customEndCap != null)
        {
            customEndCap.Dispose();
            customEndCap = null;
        }
    }

    /// <summary>
    ///     Creates the callback function as used by Graphics.EnumerateMetafile.
    /// </summary>
    protected override Graphics.EnumerateMetafileProc CreateEnumerateProc()
    {
        return new Graphics.EnumerateMetafileProc(EnumerateMetafileProc);
    }

    /// <summary>
    ///     Is called when some GDI+ EMF plus record gets played.
    /// </summary>
    /// <param name="recordType">Record type</param>
    /// <param name="flags">Flags</param>
    /// <param name="dataSize">Record data size</param>
    /// <param name="data">Data of the record</param>
    /// <param name="playRecordCallback">Callback function</param>
    /// <returns>Always true, so that the enumeration goes on.</returns>
    private bool EnumerateMetafileProc(EmfPlusRecordType recordType, int flags, int dataSize, IntPtr data, PlayRecordCallback playRecordCallback)
    {
        // The array always has dataSize bytes. When GDI+ passes a zero pointer nothing is copied
        // and the handlers read zeros. With a size of zero they get an empty array, and their
        // first BitConverter read throws inside the try block below.
        byte[] dataArray = new byte[dataSize];
        if (data != IntPtr.Zero)
        {
            // copy data to byte array
            Marshal.Copy(data, dataArray, 0, dataSize);
        }

        // Runs before the switch for every record, so the GetDC and EMF-range forwarding state is
        // updated even for records the switch handles itself.
        PlayEmfRecord(recordType, flags, dataSize, data, playRecordCallback);

        // Any exception from a handler is caught by the empty catch below and discarded, so a
        // short or malformed record is skipped and the enumeration goes on with the next record.
        // This includes the ArgumentNullException checks, index errors from BitConverter and
        // CheckCount's ArgumentOutOfRangeException.
        try
        {
            switch (recordType)
            {
                // The EMF header sets the bounds transform and begins canvas drawing, so it must
                // arrive before any drawing record.
                case EmfPlusRecordType.EmfHeader:
                    OnEmfHeader(dataArray);
                    break;

                // Both the EMF end-of-file record and the EMF+ EndOfFile record lead to
                // EndDrawing, so a metafile containing both ends the canvas drawing once for each.
                case EmfPlusRecordType.EmfEof:
                    EndDrawing();
                    break;

                // draw commands
                case EmfPlusRecordType.DrawArc:
                    OnDrawArc(dataArray, flags);
                    break;

                case EmfPlusRecordType.DrawBeziers:
                    OnDrawBeziers(dataArray, flags);
                    break;

                case EmfPlusRecordType.DrawCurve:
                    OnDrawCurve(dataArray, flags);
                    break;

                case EmfPlusRecordType.DrawClosedCurve:
                    OnDrawClosedCurve(dataArray, flags);
                    break;

                case EmfPlusRecordType.DrawEllipse:
                    OnDrawEllipse(dataArray, flags);
                    break;

                case EmfPlusRecordType.DrawImage:
                    OnDrawImage(dataArray, flags);
                    break;

                case EmfPlusRecordType.DrawImagePoints:
                    OnDrawImagePoints(dataArray, flags);
                    break;

                case EmfPlusRecordType.DrawLines:
                    OnDrawLines(dataArray, flags);
                    break;

                case EmfPlusRecordType.DrawPath:
                    OnDrawPath(dataArray, flags);
                    break;

                case EmfPlusRecordType.DrawPie:
                    OnDrawPie(dataArray, flags);
                    break;

                case EmfPlusRecordType.DrawRects:
                    OnDrawRects(dataArray, flags);
                    break;

                case EmfPlusRecordType.DrawString:
                    OnDrawString(dataArray, flags);
                    break;

                case EmfPlusRecordType.DrawDriverString:
                    OnDrawDriverString(dataArray, flags);
                    break;

                // fill commands
                case EmfPlusRecordType.Clear:
                    OnClear(dataArray);
                    break;

                case EmfPlusRecordType.FillClosedCurve:
                    OnFillClosedCurve(dataArray, flags);
                    break;
                case EmfPlusRecordType.FillEllipse:
                    OnFillEllipse(dataArray, flags);
                    break;
                case EmfPlusRecordType.FillPath:
                    OnFillPath(dataArray, flags);
                    break;
                case EmfPlusRecordType.FillPie:
                    OnFillPie(dataArray, flags);
                    break;
                case EmfPlusRecordType.FillPolygon:
                    OnFillPolygon(dataArray, flags);
                    break;
                case EmfPlusRecordType.FillRects:
                    OnFillRects(dataArray, flags);
                    break;
                case EmfPlusRecordType.FillRegion:
                    OnFillRegion(dataArray, flags);
                    break;

                // container commands
                case EmfPlusRecordType.BeginContainer:
                    OnBeginContainer(dataArray, flags);
                    break;
                // The record without parameters uses the one-argument overload, which, unlike the
                // overload with destination and source rectangles, has no check for an embedded
                // canvas.
                case EmfPlusRecordType.BeginContainerNoParams:
                    OnBeginContainer(dataArray);
                    break;
                case EmfPlusRecordType.EndContainer:
                    OnEndContainer(dataArray);
                    break;

                // state commands
                case EmfPlusRecordType.ResetClip:
                    OnResetClip(dataArray);
                    break;
                case EmfPlusRecordType.ResetWorldTransform:
                    OnResetWorldTransform(dataArray);
                    break;
                case EmfPlusRecordType.Restore:
                    OnRestore(dataArray);
                    break;
                case EmfPlusRecordType.Save:
                    OnSave(dataArray);
                    break;
                case EmfPlusRecordType.SetAntiAliasMode:
                    OnSetAntiAliasMode(dataArray, flags);
                    break;
                case EmfPlusRecordType.SetClipPath:
                    OnSetClipPath(dataArray, flags);
                    break;
                case EmfPlusRecordType.SetClipRect:
                    OnSetClipRect(dataArray, flags);
                    break;
                case EmfPlusRecordType.SetClipRegion:
                    OnSetClipRegion(dataArray, flags);
                    break;
                case EmfPlusRecordType.SetCompositingMode:
                    OnSetCompositingMode(dataArray, flags);
                    break;
                case EmfPlusRecordType.SetCompositingQuality:
                    OnSetCompositingQuality(dataArray, flags);
                    break;
                case EmfPlusRecordType.SetInterpolationMode:
                    OnSetInterpolationMode(dataArray, flags);
                    break;
                case EmfPlusRecordType.SetPageTransform:
                    // The page transform is applied at most once per canvas. The canvas flag is
                    // set before the handler runs, so every later SetPageTransform record reaching
                    // the same canvas is ignored.
                    if (!GetCanvas().IsPageTransformSet())
                    {
                        GetCanvas().SetPageTransformSet(true);
                        OnSetPageTransform(dataArray, flags);
                    }
                    break;
                case EmfPlusRecordType.SetPixelOffsetMode:
                    OnSetPixelOffsetMode(dataArray, flags);
                    break;
                case EmfPlusRecordType.SetRenderingOrigin:
                    OnSetRenderingOrigin(dataArray);
                    break;
                case EmfPlusRecordType.SetTextContrast:
                    // Text contrast and the text rendering hint are carried in the flags alone, so
                    // these handlers get no data array.
                    OnSetTextContrast(flags);
                    break;
                case EmfPlusRecordType.SetTextRenderingHint:
                    OnSetTextRenderingHint(flags);
                    break;
                case EmfPlusRecordType.SetWorldTransform:
                    OnSetWorldTransform(dataArray);
                    break;

                // transform commands
                case EmfPlusRecordType.MultiplyWorldTransform:
                    OnMultiplyWorldTransform(dataArray, flags);
                    break;
                case EmfPlusRecordType.OffsetClip:
                    OnOffsetClip(dataArray);
                    break;
                case EmfPlusRecordType.RotateWorldTransform:
                    OnRotateWorldTransform(dataArray, flags);
                    break;
                case EmfPlusRecordType.ScaleWorldTransform:
                    OnScaleWorldTransform(dataArray, flags);
                    break;
                case EmfPlusRecordType.TranslateWorldTransform:
                    OnTranslateWorldTransform(dataArray, flags);
                    break;

                // misc commands
                case EmfPlusRecordType.Header:
                    OnHeader(dataArray, flags);
                    break;

                case EmfPlusRecordType.EndOfFile:
                    EndDrawing();
                    break;

                case EmfPlusRecordType.Object:
                    OnObject(dataArray, flags);
                    break;

                case EmfPlusRecordType.Comment:
                case EmfPlusRecordType.GetDC:
                case EmfPlusRecordType.MultiFormatStart:
                case EmfPlusRecordType.MultiFormatSection:
                case EmfPlusRecordType.MultiFormatEnd:
                // Comments, GetDC, multi-format records and every type without a handler go to
                // GDI+ playback. When that reports false the thrown exception is swallowed by the
                // catch below, so the result is only that the record is skipped.
                default:
                    if (!PlayRecord(recordType, flags, dataSize, data, playRecordCallback))
                        throw new Exception("Unknown recordtype");
                    break;
            }
        }
        catch
        {
        }
        // The callback returns true even when a handler failed, so GDI+ never stops the
        // enumeration early.
        return true;
    }

    /// <summary>
    ///     Plays the plain EMF records that follow a GetDC record.
    /// </summary>
    private void PlayEmfRecord(EmfPlusRecordType recordType, int flags, int dataSize, IntPtr data, PlayRecordCallback playRecordCallback)
    {
        // A GetDC record switches on the forwarding of the plain EMF records that follow it,
        // except in an EmfPlusDual metafile, which stores an EMF rendering alongside the EMF+
        // records. The GetDC record itself is not forwarded.
        if (recordType == EmfPlusRecordType.GetDC
            && MetafileType != System.Drawing.Imaging.MetafileType.EmfPlusDual)
        {
            playEmfRecords = true;
            return;
        }

        if (!playEmfRecords)
            return;

        // Forwarding lasts while the records stay inside the EMF range, and the first record
        // outside it switches it off. For example GetDC, then two EMF drawing records, then an
        // EMF+ FillRects forwards the two EMF records, and FillRects turns forwarding off and is
        // handled by the switch as usual.
        bool isEmfRecord = recordType >= EmfPlusRecordType.EmfMin && recordType <= EmfPlusRecordType.EmfMax;
        if (isEmfRecord)
        {
            PlayRecord(recordType, flags, dataSize, data, playRecordCallback);
        }
        else
        {
            playEmfRecords = false;
        }
    }

    /// <summary>
    ///     Sets page unit and page scale.
    /// </summary>
    private void OnHeader(byte[] dataArray, int flags)
    {
        // The record bytes and flags are not read. Unit and scale come from the base class, and
        // the default values Display and 1 leave the canvas settings untouched.
        if (GetGraphicsUnit() != GraphicsUnit.Display)
            GetCanvas().SetPageUnit(GetGraphicsUnit());

        if (GetScale() != 1f)
            GetCanvas().SetPageScale(GetScale());
    }

    /// <summary>
    ///     Sets the bounds transformation from the EMF header.
    /// </summary>
    private void OnEmfHeader(byte[] dataArray)
    {
        if (dataArray == null)
            throw new ArgumentNullException("data");

        int inputOffset = 0;
        // The header data begins with the bounds as four 32-bit integers (x, y, width, height),
        // which ReadRectangle reads from offset 0.
        Rectangle bounds = ReadRectangle(dataArray, ref inputOffset);

        // location keeps the original position, because the rectangle's own location is reset
        // below and the later scale and offset steps still need it.
        PointF location = bounds.Location;
        if (location != PointF.Empty)
        {
            // For a rectangle that does not start at the origin, the stored size is taken as
            // inclusive: a width of 200 becomes 201.
            bounds.Width += 1;
            bounds.Height += 1;
            bounds.Location = Point.Empty;
        }

        // An embedded canvas uses the metafile bounds as its target size, which makes both scales
        // 1. Otherwise the metafile is fitted into the canvas bounds.
        SizeF size = GetCanvas().IsEmbedded() ? (SizeF)bounds.Size : GetCanvas().GetBounds().Size;

        // Example with bounds (0, 0, 200, 100) on a 400 by 300 canvas: scaleX is 400 / 200 = 2,
        // scaleY is 300 / 100 = 3, the offset stays empty, and the bounds transform scales by (2,
        // 3).
        float scaleX = size.Width == bounds.Width ? 1f : size.Width / bounds.Width;
        float scaleY = size.Height + location.Y == bounds.Height ? 1f : size.Height / bounds.Height;
        PointF offset = PointF.Empty;

        if (location != PointF.Empty)
        {
            // For a negative X the visible width is reduced by the overhang before dividing.
            // Example: a width of 400 and X = -10 with an adjusted bounds width of 201 give 390 /
            // 201.
            if (location.X < 0f)
            {
                scaleX = size.Width + location.X == bounds.Width
                    ? 1f
                    : (size.Width + location.X) / bounds.Width;
            }

            if (location.Y < 0f)
            {
                scaleY = size.Width + location.Y == bounds.Height
                    ? 1f
                    : (size.Height + location.Y) / bounds.Height;
            }

            // The offset moves the shifted origin back to zero plus a two-unit margin. Example:
            // location (10, 5) gives an offset of (-8, -3).
            offset = new PointF(-location.X + 2f, -location.Y + 2f);
        }

        // The bounds transform is passed to the canvas only when both coordinates of the location
        // are zero or positive. For a negative location the canvas keeps its previous bounds
        // transform.
        if (location.X >= 0f && location.Y >= 0f)
            GetCanvas().SetBoundsTransform(offset, new SizeF(scaleX, scaleY));

        // Drawing begins only after the bounds transform has been set, so that every later record
        // is drawn through it.
        StartDrawing();
    }

    private void StartDrawing()
    {
        GetCanvas().BeginDrawing();
    }

    /// <summary>
    ///     Ends the metafile.
    /// </summary>
    private void EndDrawing()
    {
        GetCanvas().EndDrawing();
    }

    /// <summary>
    ///     Opens a graphics container with a transformation.
    /// </summary>
    /// <param name="dataArray">Byte stream that contains the record information.</param>
    /// <param name="flags">Bit field.</param>
    private void OnBeginContainer(byte[] dataArray, int flags)
    {
        // Containers with rectangles are skipped on an embedded canvas, and OnEndContainer returns
        // early there too.
        if (GetCanvas().IsEmbedded())
            return;

        if (dataArray == null)
            throw new ArgumentNullException("data");

        int inputOffset = 0;
        int floatSize = DataSizes.FloatSize;
        // Layout: destination rectangle and source rectangle as four floats each, then the stack
        // index. The GraphicsUnit is the whole flags value.
        RectangleF destRect = ReadRectangleF(dataArray, ref inputOffset, floatSize);
        RectangleF srcRect = ReadRectangleF(dataArray, ref inputOffset, floatSize);
        GraphicsUnit unit = (GraphicsUnit)flags;

        GraphicsContainer container = GetCanvas().BeginContainer(destRect, srcRect, unit);

        // ReadInt32 does not advance the offset, so the index is read at offset 32, directly
        // behind the two rectangles.
        int stackIndex = ReadInt32(dataArray, ref inputOffset);
        // The container is stored under the record's stack index so that the EndContainer record
        // carrying the same index can pop it.
        Registry.Push(stackIndex, container);
    }

    /// <summary>
    ///     Opens a graphics container.
    /// </summary>
    /// <param name="dataArray">Byte stream that contains the record information.</param>
    private void OnBeginContainer(byte[] dataArray)
    {
        if (dataArray == null)
            throw new ArgumentNullException("data");

        GraphicsContainer container = GetCanvas().BeginContainer();

        int inputOffset = 0;
        // This record carries only the stack index, at offset 0.
        int stackIndex = ReadInt32(dataArray, ref inputOffset);
        Registry.Push(stackIndex, container);
    }

    /// <summary>
    ///     Clears the drawing surface with a color.
    /// </summary>
    /// <param name="dataArray">Byte stream that contains the record information.</param>
    private void OnClear(byte[] dataArray)
    {
        if (dataArray == null)
            throw new ArgumentNullException("data");

        int inputOffset = 0;
        // The clear color is the first four bytes, in the blue, green, red, alpha order read by
        // ReadColor.
        Color color = ReadColor(dataArray, ref inputOffset);

        GetCanvas().Clear(color);
    }

    /// <summary>
    ///     Draws an arc from the ellipse specified by a bounding rectangle and two radial lines.
    /// </summary>
    /// <param name="dataArray">Byte stream that contains the record information.</param>
    /// <param name="flags">Bit field.</param>
    private void OnDrawArc(byte[] dataArray, int flags)
    {
        if (dataArray == null)
            throw new ArgumentNullException("data");

        // The pen id is the low byte of the flags. A missing id or an object that is not a Pen
        // makes the record draw nothing.
        Pen pen = Registry.Get(GetObjectId(flags)) as Pen;
        if (pen == null)
            return;

        int size = DataSizes.FloatSize;
        int inputOffset = 0;

        // Layout: start angle and sweep angle as floats, then the bounding rectangle, whose
        // coordinates are 16-bit when bit 0x4000 of the flags is set. Example: a compressed
        // rectangle takes 8 bytes starting at offset 8.
        float startAngle = ReadFloat(dataArray, inputOffset, size);
        inputOffset += size;

        float sweepAngle = ReadFloat(dataArray, inputOffset, size);
        inputOffset += size;

        size = GetPointDataSize(flags);
        RectangleF rect = ReadRectangleF(dataArray, ref inputOffset, size);

        GetCanvas().DrawArc(pen, rect, startAngle, sweepAngle);
    }

    /// <summary>
    ///     Draws a series of Bézier splines.
    /// </summary>
    /// <param name="dataArray">Byte stream that contains the record information.</param>
    /// <param name="flags">Bit field.</param>
    private void OnDrawBeziers(byte[] dataArray, int flags)
    {
        if (dataArray == null)
            throw new ArgumentNullException("data");

        Pen pen = Registry.Get(GetObjectId(flags)) as Pen;
        if (pen == null)
            return;

        int inputOffset = 0;
        int size = DataSizes.Int32Size;

        // The point count comes first, and ReadPoints checks through CheckCount that this many
        // points fit into the remaining bytes before it allocates the array.
        int pointsCount = BitConverter.ToInt32(dataArray, inputOffset);
        inputOffset += size;

        size = GetPointDataSize(flags);
        PointF[] points = ReadPoints(dataArray, ref inputOffset, pointsCount, size);

        GetCanvas().DrawBeziers(pen, points);
    }

    /// <summary>
    ///     Draws a closed curve defined by an array of points.
    /// </summary>
    /// <param name="dataArray">Byte stream that contains the record information.</param>
    /// <param name="flags">Bit field.</param>
    private void OnDrawClosedCurve(byte[] dataArray, int flags)
    {
        // Unlike the other pen-based handlers this one has no null test, so the pen is passed to
        // the canvas as the lookup returned it, and the winding fill mode is always used.
        Pen pen = Registry.Get(GetObjectId(flags)) as Pen;

        int inputOffset = 0;

        // Layout: tension, point count, then the points in the size chosen by the flags.
        float tension = ReadFloat(dataArray, inputOffset, DataSizes.Int32Size);
        inputOffset += DataSizes.Int32Size;

        int pointsCount = BitConverter.ToInt32(dataArray, inputOffset);
        inputOffset += DataSizes.Int32Size;

        PointF[] points = ReadPoints(dataArray, ref inputOffset, pointsCount, GetPointDataSize(flags));

        GetCanvas().DrawClosedCurve(pen, points, tension, PdfFillMode.Winding);
    }

    /// <summary>
    ///     Draws a curve defined by an array of points.
    /// </summary>
    /// <param name="dataArray">Byte stream that contains the record information.</param>
    /// <param name="flags">Bit field.</param>
    private void OnDrawCurve(byte[] dataArray, int flags)
    {
        if (dataArray == null)
            throw new ArgumentNullException("data");

        Pen pen = Registry.Get(GetObjectId(flags)) as Pen;

        int inputOffset = 0;

        // Layout: tension, offset into the point list, a skipped 32-bit field, point count, then
        // the points.
        float tension = ReadFloat(dataArray, inputOffset, DataSizes.Int32Size);
        inputOffset += DataSizes.Int32Size;

        float curveOffset = ReadFloat(dataArray, inputOffset, DataSizes.Int32Size);
        inputOffset += DataSizes.Int32Size;

        inputOffset += DataSizes.Int32Size;

        int pointsCount = BitConverter.ToInt32(dataArray, inputOffset);
        inputOffset += DataSizes.Int32Size;

        PointF[] points = ReadPoints(dataArray, ref inputOffset, pointsCount, GetPointDataSize(flags));

        // customEndCap holds the cap path of the most recently read pen object, whatever pen this
        // record uses. ReadPen resets it to null for a pen without a custom end cap.
        PointF[] endCapPoints = null;
        if (customEndCap != null)
            endCapPoints = customEndCap.PathPoints;

        // The curve offset is read as a float and truncated to an int before it is passed on.
        GetCanvas().DrawCurve(pen, points, endCapPoints, (int)curveOffset, 1, tension);
    }

    /// <summary>
    ///     Draws an ellipse.
    /// </summary>
    /// <param name="dataArray">Byte stream that contains the record information.</param>
    /// <param name="flags">Bit field.</param>
    private void OnDrawEllipse(byte[] dataArray, int flags)
    {
        if (dataArray == null)
            throw new ArgumentNullException("data");

        Pen pen = Registry.Get(GetObjectId(flags)) as Pen;
        if (pen == null)
            return;

        int inputOffset = 0;
        int size = GetPointDataSize(flags);
        // The record holds only the bounding rectangle, in the coordinate size chosen by the
        // flags.
        RectangleF rect = ReadRectangleF(dataArray, ref inputOffset, size);

        GetCanvas().DrawEllipse(pen, rect);
    }

    /// <summary>
    ///     Draws an image into a rectangle.
    /// </summary>
    /// <param name="dataArray">Byte stream that contains the record information.</param>
    /// <param name="flags">Bit field.</param>
    private void OnDrawImage(byte[] dataArray, int flags)
    {
        if (dataArray == null)
            throw new ArgumentNullException("data");

        Image image = Registry.Get(GetObjectId(flags)) as Image;
        if (image == null)
            return;

        int inputOffset = 0;
        int size = DataSizes.Int32Size;

        // The first 32-bit field, ahead of the source unit, is skipped, so image attributes are
        // not applied here.
        inputOffset += size;
        GraphicsUnit srcUnit = (GraphicsUnit)BitConverter.ToInt32(dataArray, inputOffset);
        inputOffset += size;

        size = DataSizes.FloatSize;
        // The source rectangle is always four floats. Only the destination rectangle follows the
        // compressed-point flag.
        RectangleF srcRect = ReadRectangleF(dataArray, ref inputOffset, size);

        size = GetPointDataSize(flags);
        RectangleF destRect = ReadRectangleF(dataArray, ref inputOffset, size);

        // Bitmaps that are not already PNG are drawn from a PNG re-encoding. A null result means
        // no conversion was done, and the original image is drawn instead.
        MemoryStream stream = ConvertImage(image);
        if (stream == null)
        {
            GetCanvas().DrawImage(image, destRect, srcRect, srcUnit);
            return;
        }

        Image converted = Image.FromStream(stream);
        GetCanvas().DrawImage(converted, destRect, srcRect, srcUnit);
        // The converted image is disposed before its stream, because an image loaded with
        // Image.FromStream needs its stream open for as long as the image is in use.
        converted.Dispose();
        stream.Dispose();
    }

    /// <summary>
    ///     Draws an image into a parallelogram.
    /// </summary>
    /// <param name="dataArray">Byte stream that contains the record information.</param>
    /// <param name="flags">Bit field.</param>
    private void OnDrawImagePoints(byte[] dataArray, int flags)
    {
        if (dataArray == null)
            throw new ArgumentNullException("data");

        Image image = Registry.Get(GetObjectId(flags)) as Image;
        if (image == null)
            return;

        int inputOffset = 0;
        int size = DataSizes.Int32Size;

        // A negative attributes id means the record has no image attributes and null is passed on.
        // A non-negative id is looked up in the object table.
        int imageAttributesId = BitConverter.ToInt32(dataArray, inputOffset);
        inputOffset += size;

        ImageAttributes attributes = imageAttributesId >= 0
            ? Registry.Get(imageAttributesId) as ImageAttributes
            : null;

        GraphicsUnit srcUnit = (GraphicsUnit)BitConverter.ToInt32(dataArray, inputOffset);
        inputOffset += size;

        size = DataSizes.FloatSize;
        RectangleF srcRect = ReadRectangleF(dataArray, ref inputOffset, size);

        // After the source unit and the float source rectangle come the point count and the
        // points. The count is checked against the remaining bytes by ReadPoints.
        int count = BitConverter.ToInt32(dataArray, inputOffset);
        inputOffset += size;

        size = GetPointDataSize(flags);
        PointF[] points = ReadPoints(dataArray, ref inputOffset, count, size);

        MemoryStream stream = ConvertImage(image);
        if (stream == null)
        {
            GetCanvas().DrawImage(image, points, srcRect, srcUnit, attributes);
            return;
        }

        // The converted image and its stream are released in this order, as in OnDrawImage.
        Image converted = Image.FromStream(stream);
        GetCanvas().DrawImage(converted, points, srcRect, srcUnit, attributes);
        converted.Dispose();
        stream.Dispose();
    }

    /// <summary>
    ///     Draws a sequence of connected lines.
    /// </summary>
    /// <param name="dataArray">Byte stream that contains the record information.</param>
    /// <param name="flags">Bit field.</param>
    private void OnDrawLines(byte[] dataArray, int flags)
    {
        if (dataArray == null)
            throw new ArgumentNullException("data");

        Pen pen = Registry.Get(GetObjectId(flags)) as Pen;
        if (pen == null)
            return;

        int inputOffset = 0;
        int size = DataSizes.Int32Size;

        // The point count is followed directly by the points, with 16-bit coordinates for
        // compressed records.
        int pointsCount = BitConverter.ToInt32(dataArray, inputOffset);
        inputOffset += size;

        size = GetPointDataSize(flags);
        PointF[] points = ReadPoints(dataArray, ref inputOffset, pointsCount, size);

        GetCanvas().DrawLines(pen, points);
    }

    /// <summary>
    ///     Draws the lines and curves defined by a GraphicsPath object.
    /// </summary>
    /// <param name="dataArray">Byte stream that contains the record information.</param>
    /// <param name="flags">Bit field.</param>
    private void OnDrawPath(byte[] dataArray, int flags)
    {
        if (dataArray == null)
            throw new ArgumentNullException("data");

        // Here the pen id is the first 32-bit value of the data, while the low byte of the flags
        // names the path. The record is dropped when either lookup fails.
        int penId = BitConverter.ToInt32(dataArray, 0);
        Pen pen = Registry.Get(penId) as Pen;
        GraphicsPath path = Registry.Get(GetObjectId(flags)) as GraphicsPath;

        if (pen == null || path == null)
            return;

        GetCanvas().DrawPath(pen, path);
    }

    /// <summary>
    ///     Draws a pie shape defined by an ellipse and two radial lines.
    /// </summary>
    /// <param name="dataArray">Byte stream that contains the record information.</param>
    /// <param name="flags">Bit field.</param>
    private void OnDrawPie(byte[] dataArray, int flags)
    {
        if (dataArray == null)
            throw new ArgumentNullException("data");

        Pen pen = Registry.Get(GetObjectId(flags)) as Pen;
        if (pen == null)
            return;

        int inputOffset = 0;
        int size = DataSizes.FloatSize;

        // Same layout as DrawArc: two float angles followed by the bounding rectangle.
        float startAngle = ReadFloat(dataArray, inputOffset, size);
        inputOffset += size;

        float sweepAngle = ReadFloat(dataArray, inputOffset, size);
        inputOffset += size;

        size = GetPointDataSize(flags);
        RectangleF rect = ReadRectangleF(dataArray, ref inputOffset, size);

        GetCanvas().DrawPie(pen, rect, startAngle, sweepAngle);
    }

    /// <summary>
    ///     Draws a series of rectangles.
    /// </summary>
    /// <param name="dataArray">Byte stream that contains the record information.</param>
    /// <param name="flags">Bit field.</param>
    private void OnDrawRects(byte[] dataArray, int flags)
    {
        if (dataArray == null)
            throw new ArgumentNullException("data");

        Pen pen = Registry.Get(GetObjectId(flags)) as Pen;
        if (pen == null)
            return;

        int inputOffset = 0;
        int size = DataSizes.Int32Size;

        // Layout: rectangle count, then four coordinates per rectangle.
        int rectsCount = BitConverter.ToInt32(dataArray, inputOffset);
        inputOffset += size;

        size = GetPointDataSize(flags);
        // The count is validated before the array is allocated, so a corrupt count throws instead
        // of allocating. Example: three compressed rectangles need 3 × 4 × 2 = 24 bytes after the
        // count.
        CheckCount(dataArray, inputOffset, rectsCount, 4 * size);
        RectangleF[] rects = new RectangleF[rectsCount];
        for (int i = 0; i < rectsCount; i++)
            rects[i] = ReadRectangleF(dataArray, ref inputOffset, size);

        GetCanvas().DrawRectangles(pen, rects);
    }

    /// <summary>
    ///     Draws a text string in a layout rectangle, substituting the font where needed.
    /// </summary>
    /// <param name="dataArray">Byte stream that contains the record information.</param>
    /// <param name="flags">Bit field.</param>
    private void OnDrawString(byte[] dataArray, int flags)
    {
        if (dataArray == null)
            throw new ArgumentNullException("data");

        // Layout: brush (an inline color or a brush id, depending on bit 0x8000 of the flags),
        // string format id, character count, layout rectangle as four floats, then the UTF-16
        // text. The font id is the low byte of the flags.
        int inputOffset = 0;
        int floatSize = DataSizes.FloatSize;
        bool drawAsPath = false;
        bool isNewBrush;

        Font font = Registry.GetFont(GetObjectId(flags));
        Brush brush = GetBrush(dataArray, ref inputOffset, flags, out isNewBrush);
        // The printing-font marker is reset for every string record and set again only when a font
        // is taken from the canvas font resources below.
        GetCanvas().SetForPrintingFont(false);

        int formatId = BitConverter.ToInt32(dataArray, inputOffset);
        inputOffset += DataSizes.Int32Size;

        StringFormat format = formatId >= 0 ? Registry.Get(formatId) as StringFormat : null;

        int charsCount = BitConverter.ToInt32(dataArray, inputOffset);
        inputOffset += DataSizes.Int32Size;

        RectangleF layoutRect = ReadRectangleF(dataArray, ref inputOffset, floatSize);

        // The text is charsCount UTF-16 units, so twice that many bytes are decoded starting right
        // after the layout rectangle.
        char[] chars = System.Text.Encoding.Unicode.GetChars(dataArray, inputOffset, charsCount * 2);
        string text = new string(chars);

        // Substitution happens here only for text that PdfString.IsUnicode accepts and that the
        // PDF TrueType version of the font cannot show, as reported by GetLineInFont.
        if (PdfString.IsUnicode(text))
        {
            PdfFontBase pdfFont = new PdfTrueTypeFont(font);
            if (!pdfFont.GetLineInFont(text))
            {
                // Right-to-left text always switches to the fallback font. AdjustBaseline then
                // moves the layout rectangle so that the new font keeps the old baseline.
                if (format != null && (format.FormatFlags & StringFormatFlags.DirectionRightToLeft) != 0)
                {
                    Font originalFont = font.Clone() as Font;
                    font = new Font(FallbackFontName, font.Size, font.Style);
                    AdjustBaseline(originalFont, font, ref layoutRect);
                    originalFont.Dispose();
                }
                else if (font.Name.ToLower().Equals(FallbackFontKey))
                {
                    // The canvas font resources are searched first with the style suffix appended
                    // to the lower-cased original font name, then with the plain name. A match
                    // replaces the font with the first family of that entry's private collection
                    // and marks it as a printing font.
                    string fontKey = font.OriginalFontName.ToLowerInvariant();
                    string styledFontKey = string.Concat(fontKey, GetCanvas().GetFontStyleSuffix(font.Style));

                    if (GetCanvas().GetFontResources().Count > 0
                        && GetCanvas().GetFontResources().ContainsKey(styledFontKey))
                    {
                        FontCacheEntry entry = GetCanvas().GetFontResources()[styledFontKey];
                        PrivateFontCollection collection = entry.GetPrivateCollection();
                        font = new Font(collection.Families[0], font.Size, font.Style);
                        GetCanvas().SetForPrintingFont(true);
                    }
                    else if (GetCanvas().GetFontResources().Count > 0
                        && GetCanvas().GetFontResources().ContainsKey(fontKey))
                    {
                        FontCacheEntry entry = GetCanvas().GetFontResources()[fontKey];
                        PrivateFontCollection collection = entry.GetPrivateCollection();
                        font = new Font(collection.Families[0], font.Size, font.Style);
                        GetCanvas().SetForPrintingFont(true);
                    }
                    else
                    {
                        Font originalFont = font.Clone() as Font;
                        font = new Font(FallbackFontName, font.Size, font.Style);
                        AdjustBaseline(originalFont, font, ref layoutRect);
                        originalFont.Dispose();
                    }
                }
            }

            // drawAsPath is decided only inside this branch, so only text that passed the Unicode
            // test can be drawn as outlines.
            drawAsPath = ContainsDevanagari(text);
        }

        // This second lookup runs for any text, Unicode or not, whose current font is the fallback
        // font, including a fallback font chosen just above.
        if (font.Name.ToLower().Equals(FallbackFontKey))
        {
            string fontKey = font.OriginalFontName.ToLowerInvariant();
            string styledFontKey = string.Concat(fontKey, GetCanvas().GetFontStyleSuffix(font.Style));

            if (GetCanvas().GetFontResources().Count > 0
                && GetCanvas().GetFontResources().ContainsKey(styledFontKey))
            {
                FontCacheEntry entry = GetCanvas().GetFontResources()[styledFontKey];
                PrivateFontCollection collection = entry.GetPrivateCollection();
                font = new Font(collection.Families[0], font.Size, font.Style);
                GetCanvas().SetForPrintingFont(true);
            }
            else if (GetCanvas().GetFontResources().Count > 0
                && GetCanvas().GetFontResources().ContainsKey(fontKey))
            {
                FontCacheEntry entry = GetCanvas().GetFontResources()[fontKey];
                PrivateFontCollection collection = entry.GetPrivateCollection();
                font = new Font(collection.Families[0], font.Size, font.Style);
                GetCanvas().SetForPrintingFont(true);
            }
            else
            {
                Font originalFont = font.Clone() as Font;
                try
                {
                    font = new Font(FallbackFontName, font.Size, font.Style);
                    AdjustBaseline(originalFont, font, ref layoutRect);

                    // Both widths come from MeasureString2, in points, with the typographic
                    // measuring format.
                    SizeF originalSize = MeasureString2(text, originalFont, null);
                    SizeF fallbackSize = MeasureString2(text, font, null);

                    // shrink a bold fallback font until it is not wider than the original
                    if ((font.Style & FontStyle.Bold) == FontStyle.Bold
                        && fallbackSize.Width - originalSize.Width > 0.75)
                    {
                        float size = font.Size;
                        while (fallbackSize.Width - originalSize.Width >= 0.75)
                        {
                            size -= 0.01f;
                            font = new Font(font.Name, size, font.Style);
                            fallbackSize = MeasureString2(text, font, null);
                        }
                    }
                }
                finally
                {
                    // The clone is disposed in the finally block, so it is released even when
                    // measuring throws.
                    if (originalFont != null)
                        originalFont.Dispose();
                }
            }
        }

        // Devanagari text is drawn as filled glyph outlines built by GraphicsPath.AddString with
        // the record's format, not as PDF text.
        if (drawAsPath)
        {
            GraphicsPath path = new GraphicsPath();
            path.AddString(text, font.FontFamily, (int)font.Style, font.Size, layoutRect, format);
            GetCanvas().FillPath(brush, path);
            path.Dispose();
        }
        else if (format != null && font != null && IsValidRectangle(layoutRect))
        {
            GetCanvas().DrawString(text, font, brush, layoutRect, format);
        }
        else if (font != null && IsValidRectangle(layoutRect))
        {
            // For a point-anchored string (zero-sized rectangle) in the fallback font, the font
            // grows in steps of 0.5 until its PDF-measured height reaches the GDI+ line height.
            // gdiSize.Height - adjust equals the starting font.Height, so with a font height of 15
            // and a PDF height of 13.8 the size grows until the PDF height is at least 15.
            if (layoutRect.Width == 0f && layoutRect.Height == 0f
                && font.Name.ToLower().Equals(FallbackFontKey))
            {
                using (Bitmap bitmap = new Bitmap(1, 1))
                {
                    using (Graphics graphics = Graphics.FromImage(bitmap))
                    {
                        SizeF gdiSize = graphics.MeasureString(text, font);
                        SizeF pdfSize = new PdfTrueTypeFont(font).MeasureString(text);
                        float adjust = gdiSize.Height - font.Height;

                        while (gdiSize.Height - adjust > pdfSize.Height)
                        {
                            float newSize = font.Size + 0.5f;
                            font = new Font(font.Name, newSize, font.Style);
                            pdfSize = new PdfTrueTypeFont(font).MeasureString(text);
                        }
                    }
                }
            }

            GetCanvas().DrawString(text, font, brush, layoutRect);
        }

        // Only a brush created here from an inline color is disposed. A brush from the object
        // table is left to the table, which disposes it in Dispose2.
        if (isNewBrush)
        {
            brush.Dispose();
            brush = null;
        }
    }

    /// <summary>
    ///     Measures the bounds of a string in points.
    /// </summary>
    internal SizeF MeasureString2(string text, Font font, StringFormat format)
    {
        // Null and empty text both measure as SizeF.Empty, without creating a format or a bitmap.
        if (text == null)
            return SizeF.Empty;

        if (text.Length == 0)
            return SizeF.Empty;

        bool createdFormat = false;
        CharacterRange[] ranges = new CharacterRange[] { new CharacterRange(0, text.Length) };
        RectangleF bounds = default(RectangleF);

        if (format == null)
        {
            createdFormat = true;
            format = CreateMeasureFormat();
        }

        // One measurable range covers the whole string. It replaces any ranges already set on a
        // format passed in by the caller.
        format.SetMeasurableCharacterRanges(ranges);

        using (Bitmap bitmap = new Bitmap(1, 1))
        {
            // Measuring on a 96-DPI bitmap with the Point page unit gives the bounds in points.
            // The int.MaxValue layout rectangle keeps the text from wrapping or clipping.
            bitmap.SetResolution(96f, 96f);
            using (Graphics graphics = Graphics.FromImage(bitmap))
            {
                graphics.PageUnit = GraphicsUnit.Point;
                Region[] regions = graphics.MeasureCharacterRanges(text, font,
                    new Rectangle(0, 0, int.MaxValue, int.MaxValue), format);
                bounds = regions[0].GetBounds(graphics);
                // The left offset of the bounds is added on both sides. Example: bounds X 0.5 and
                // width 40 give a width of 41.
                bounds.Width += 2f * bounds.X;
                regions[0].Dispose();
            }
        }

        // Only a format created by this method is disposed, and one passed in by the caller is
        // left to the caller.
        if (createdFormat)
        {
            format.Dispose();
        }

        return bounds.Size;
    }

    private StringFormat CreateMeasureFormat()
    {
        // The typographic format is copied rather than changed, so the shared
        // StringFormat.GenericTypographic instance keeps its flags. Trailing spaces are measured,
        // and clipping is off.
        StringFormat format = new StringFormat(StringFormat.GenericTypographic);
        format.FormatFlags |= StringFormatFlags.MeasureTrailingSpaces;
        format.FormatFlags |= StringFormatFlags.NoClip;
        format.Trimming = StringTrimming.Word;
        return format;
    }

    /// <summary>
    ///     Moves the layout rectangle so that the replacement font keeps the baseline of the original font.
    /// </summary>
    private void AdjustBaseline(Font originalFont, Font replacementFont, ref RectangleF layoutRect)
    {
        PdfFontBase original = new PdfTrueTypeFont(originalFont);
        PdfFontBase replacement = new PdfTrueTypeFont(replacementFont);

        // Y moves by the difference of the ascents, each taken as the font height times the ascent
        // share of the metrics. Example: 12 × 0.8 = 9.6 for the original and 12 × 0.75 = 9 for the
        // replacement move the rectangle down by 0.6.
        layoutRect.Y += original.Height * (original.Metrics.Ascent / original.Metrics.Height)
            - replacement.Height * (replacement.Metrics.Ascent / replacement.Metrics.Height);
    }

    /// <summary>
    ///     Draws the glyphs of a driver string, one per position.
    /// </summary>
    /// <param name="dataArray">Byte stream that contains the record information.</param>
    /// <param name="flags">Bit field.</param>
    private void OnDrawDriverString(byte[] dataArray, int flags)
    {
        // The font id is the low byte of the flags. No null test follows, so a missing font leads
        // to an exception that the enumeration callback swallows.
        Font font = Registry.GetFont(GetObjectId(flags));
        int inputOffset = 0;
        int pointSize = DataSizes.FloatSize;
        bool isNewBrush;

        Brush brush = GetBrush(dataArray, ref inputOffset, flags, out isNewBrush);

        // The two 32-bit fields between the brush and the glyph count are skipped.
        inputOffset += DataSizes.Int32Size;
        inputOffset += DataSizes.Int32Size;

        int charsCount = BitConverter.ToInt32(dataArray, inputOffset);
        inputOffset += DataSizes.Int32Size;

        // The glyph values are decoded as UTF-16 characters, and the float positions follow
        // directly after them, one point per character.
        char[] chars = System.Text.Encoding.Unicode.GetChars(dataArray, inputOffset, charsCount * 2);
        inputOffset += charsCount * 2;

        foreach (char c in chars)
        {
            PointF point = ReadPoint(dataArray, ref inputOffset, pointSize);
            // Each character is drawn on its own with a zero-sized rectangle whose top is one em
            // above the record's point.
            RectangleF rect = new RectangleF(point.X, point.Y - font.SizeInPoints, 0f, 0f);
            GetCanvas().DrawString(c.ToString(), font, brush, rect);
        }

        if (isNewBrush)
        {
            brush.Dispose();
            brush = null;
        }
    }

    /// <summary>
    ///     Closes a graphics container.
    /// </summary>
    /// <param name="dataArray">Byte stream that contains the record information.</param>
    private void OnEndContainer(byte[] dataArray)
    {
        if (GetCanvas().IsEmbedded())
            return;

        if (dataArray == null)
            throw new ArgumentNullException("data");

        // The stack index is at offset 0. The object popped from the table is cast to
        // GraphicsContainer and becomes null when something else was stored under that index.
        int stackIndex = BitConverter.ToInt32(dataArray, 0);
        GraphicsContainer container = Registry.Pop(stackIndex) as GraphicsContainer;

        GetCanvas().EndContainer(container);
    }

    /// <summary>
    ///     Fills the interior of a closed curve defined by an array of points.
    /// </summary>
    /// <param name="dataArray">Byte stream that contains the record information.</param>
    /// <param name="flags">Bit field.</param>
    private void OnFillClosedCurve(byte[] dataArray, int flags)
    {
        // Fill mode comes from bit 0x2000 of the flags: winding when set, alternate otherwise.
        FillMode fillMode = GetFillMode(flags);
        int inputOffset = 0;

        // Layout: brush, tension, point count, then the points.
        Brush brush = GetBrush(dataArray, ref inputOffset, flags);

        float tension = ReadFloat(dataArray, inputOffset, DataSizes.FloatSize);
        inputOffset += DataSizes.FloatSize;

        int pointsCount = BitConverter.ToInt32(dataArray, inputOffset);
        inputOffset += DataSizes.Int32Size;

        int size = GetPointDataSize(flags);
        PointF[] points = ReadPoints(dataArray, ref inputOffset, pointsCount, size);

        GetCanvas().FillClosedCurve(brush, points, fillMode, tension);
    }

    /// <summary>
    ///     Fills the interior of an ellipse.
    /// </summary>
    /// <param name="dataArray">Byte stream that contains the record information.</param>
    /// <param name="flags">Bit field.</param>
    private void OnFillEllipse(byte[] dataArray, int flags)
    {
        if (dataArray == null)
            throw new ArgumentNullException("data");

        int inputOffset = 0;
        // The brush precedes the rectangle, so GetBrush must advance the offset past either the
        // four color bytes or the four-byte brush id.
        Brush brush = GetBrush(dataArray, ref inputOffset, flags);

        int size = GetPointDataSize(flags);
        RectangleF rect = ReadRectangleF(dataArray, ref inputOffset, size);

        GetCanvas().FillEllipse(brush, rect);
    }

    /// <summary>
    ///     Fills the interior of a GraphicsPath object.
    /// </summary>
    /// <param name="dataArray">Byte stream that contains the record information.</param>
    /// <param name="flags">Bit field.</param>
    private void OnFillPath(byte[] dataArray, int flags)
    {
        if (dataArray == null)
            throw new ArgumentNullException("data");

        // The brush is still read when the path lookup fails, and the record is then dropped.
        GraphicsPath path = Registry.Get(GetObjectId(flags)) as GraphicsPath;

        int inputOffset = 0;
        Brush brush = GetBrush(dataArray, ref inputOffset, flags);

        if (path == null)
            return;

        GetCanvas().FillPath(brush, path);
    }

    /// <summary>
    ///     Fills the interior of a pie section defined by an ellipse and two radial lines.
    /// </summary>
    /// <param name="dataArray">Byte stream that contains the record information.</param>
    /// <param name="flags">Bit field.</param>
    private void OnFillPie(byte[] dataArray, int flags)
    {
        if (dataArray == null)
            throw new ArgumentNullException("data");

        int inputOffset = 0;
        Brush brush = GetBrush(dataArray, ref inputOffset, flags);

        int size = DataSizes.FloatSize;

        float startAngle = ReadFloat(dataArray, inputOffset, size);
        inputOffset += size;

        float sweepAngle = ReadFloat(dataArray, inputOffset, size);
        inputOffset += size;

        size = GetPointDataSize(flags);
        RectangleF rect = ReadRectangleF(dataArray, ref inputOffset, size);

        // Same layout as FillEllipse with the two float angles between the brush and the
        // rectangle. The rectangle is passed to the canvas as separate components.
        GetCanvas().FillPie(brush, rect.X, rect.Y, rect.Width, rect.Height, startAngle, sweepAngle);
    }

    /// <summary>
    ///     Fills the interior of a polygon.
    /// </summary>
    /// <param name="dataArray">Byte stream that contains the record information.</param>
    /// <param name="flags">Bit field.</param>
    private void OnFillPolygon(byte[] dataArray, int flags)
    {
        if (dataArray == null)
            throw new ArgumentNullException("data");

        int inputOffset = 0;
        Brush brush = GetBrush(dataArray, ref inputOffset, flags);

        int size = DataSizes.Int32Size;
        // Layout: brush, point count, then the points.
        int pointsCount = BitConverter.ToInt32(dataArray, inputOffset);
        inputOffset += size;

        size = GetPointDataSize(flags);
        PointF[] points = ReadPoints(dataArray, ref inputOffset, pointsCount, size);

        GetCanvas().FillPolygon(brush, points);
    }

    /// <summary>
    ///     Fills the interior of a series of rectangles. A first fill that is not a dark
    ///     solid color is skipped.
    /// </summary>
    /// <param name="dataArray">Byte stream that contains the record information.</param>
    /// <param name="flags">Bit field.</param>
    private void OnFillRects(byte[] dataArray, int flags)
    {
        if (dataArray == null)
            throw new ArgumentNullException("data");

        int inputOffset = 0;
        Brush brush = GetBrush(dataArray, ref inputOffset, flags);

        int size = DataSizes.Int32Size;
        int rectsCount = BitConverter.ToInt32(dataArray, inputOffset);
        inputOffset += size;

        size = GetPointDataSize(flags);
        // The rectangles are read and checked before the background test, so a malformed record
        // still throws here.
        CheckCount(dataArray, inputOffset, rectsCount, 4 * size);
        RectangleF[] rects = new RectangleF[rectsCount];
        for (int i = 0; i < rectsCount; i++)
            rects[i] = ReadRectangleF(dataArray, ref inputOffset, size);

        // While the flag is true, a FillRects record whose brush is not solid, or has any color
        // channel equal to 255, is skipped, and the flag then turns false. A solid brush without
        // such a channel is drawn and leaves the flag set. Example: a first fill in (0, 0, 128) is
        // drawn, and a later white fill is then skipped.
        if (checkBackgroundFill)
        {
            SolidBrush solidBrush = brush as SolidBrush;
            if (solidBrush == null
                || solidBrush.Color.R == 255
                || solidBrush.Color.G == 255
                || solidBrush.Color.B == 255)
            {
                checkBackgroundFill = false;
                return;
            }
        }

        GetCanvas().FillRectangles(brush, rects);
    }

    /// <summary>
    ///     Fills the interior of a Region.
    /// </summary>
    /// <param name="dataArray">Byte stream that contains the record information.</param>
    /// <param name="flags">Bit field.</param>
    private void OnFillRegion(byte[] dataArray, int flags)
    {
        if (dataArray == null)
            throw new ArgumentNullException("data");

        int inputOffset = 0;
        // The brush comes from the data and the region from the low byte of the flags. A region
        // that is missing or of another type skips the fill.
        Brush brush = GetBrush(dataArray, ref inputOffset, flags);
        Region region = Registry.Get(GetObjectId(flags)) as Region;

        if (region == null)
            return;

        GetCanvas().FillRegion(brush, region);
    }

    /// <summary>
    ///     Multiplies the world transformation with the given matrix.
    /// </summary>
    /// <param name="dataArray">Byte stream that contains the record information.</param>
    /// <param name="flags">Bit field.</param>
    private void OnMultiplyWorldTransform(byte[] dataArray, int flags)
    {
        if (dataArray == null)
            throw new ArgumentNullException("data");

        int inputOffset = 0;
        // Six floats form the matrix. Bit 0x2000 of the flags selects append order, and otherwise
        // the matrix is prepended.
        Matrix matrix = ReadMatrix(dataArray, ref inputOffset, DataSizes.FloatSize);
        MatrixOrder order = GetMatrixOrder(flags);

        GetCanvas().MultiplyTransform(matrix, order);
    }

    /// <summary>
    ///     Stores an object in the metafiles object table.
    /// </summary>
    /// <param name="dataArray">Byte stream that contains the record information.</param>
    /// <param name="flags">Bit field.</param>
    private void OnObject(byte[] dataArray, int flags)
    {
        if (dataArray == null)
            throw new ArgumentNullException("data");

        // The object type is taken from bits 8 to 15 of the flags without shifting, so the
        // ObjectType values have to sit in those bit positions. The table index is the low byte,
        // which gives ids from 0 to 255.
        ObjectType objectType = (ObjectType)(flags & 0xFF00);
        int index = GetObjectId(flags);
        int offset = 0;
        object obj = null;

        // Seven object types are read. For any other type obj stays null and nothing is stored, so
        // later lookups of that id find whatever the table held before.
        switch (objectType)
        {
            case ObjectType.Brush:
                obj = ReadBrushObject(dataArray, ref offset);
                break;
            case ObjectType.Pen:
                obj = ReadPen(dataArray, ref offset);
                break;
            case ObjectType.Path:
                obj = ReadPath(dataArray, ref offset);
                break;
            case ObjectType.Region:
                obj = ReadRegion(dataArray, ref offset);
                break;
            case ObjectType.Image:
                obj = ReadImage(dataArray, ref offset);
                break;
            case ObjectType.Font:
                obj = ReadFont(dataArray, ref offset);
                break;
            case ObjectType.StringFormat:
                obj = ReadStringFormat(dataArray, ref offset);
                break;
        }

        if (obj != null)
            Registry.Add(index, obj);
    }

    /// <summary>
    ///     Offsets the clipping region by specified amounts in the X and Y directions.
    /// </summary>
    /// <param name="dataArray">Byte stream that contains the record information.</param>
    private void OnOffsetClip(byte[] dataArray)
    {
        if (dataArray == null)
            throw new ArgumentNullException("data");

        int inputOffset = 0;
        int size = DataSizes.FloatSize;

        // The clip moves by two floats, dx and then dy.
        float dx = ReadFloat(dataArray, inputOffset, size);
        inputOffset += size;

        float dy = ReadFloat(dataArray, inputOffset, size);
        inputOffset += size;

        GetCanvas().TranslateClip(dx, dy);
    }

    /// <summary>
    ///     Resets the clipping region.
    /// </summary>
    /// <param name="dataArray">Byte stream that contains the record information.</param>
    private void OnResetClip(byte[] dataArray)
    {
        if (dataArray == null)
            throw new ArgumentNullException("data");

        GetCanvas().ResetClip();
    }

    /// <summary>
    ///     Sets the world transformation to the identity matrix.
    /// </summary>
    /// <param name="dataArray">Byte stream that contains the record information.</param>
    private void OnResetWorldTransform(byte[] dataArray)
    {
        if (dataArray == null)
            throw new ArgumentNullException("data");

        GetCanvas().ResetTransform();
    }

    /// <summary>
    ///     Restores a saved graphics state.
    /// </summary>
    /// <param name="dataArray">Byte stream that contains the record information.</param>
    private void OnRestore(byte[] dataArray)
    {
        if (dataArray == null)
            throw new ArgumentNullException("data");

        // The stack index at offset 0 selects the state that the matching Save record pushed.
        int stackIndex = BitConverter.ToInt32(dataArray, 0);
        GraphicsState state = Registry.Pop(stackIndex) as GraphicsState;

        GetCanvas().Restore(state);
    }

    /// <summary>
    ///     Rotates the world transformation.
    /// </summary>
    /// <param name="dataArray">Byte stream that contains the record information.</param>
    /// <param name="flags">Bit field.</param>
    private void OnRotateWorldTransform(byte[] dataArray, int flags)
    {
        if (dataArray == null)
            throw new ArgumentNullException("data");

        // The record holds a single float angle. Bit 0x2000 of the flags chooses append or prepend
        // order.
        float angle = ReadFloat(dataArray, 0, DataSizes.FloatSize);
        MatrixOrder order = GetMatrixOrder(flags);

        GetCanvas().RotateTransform(angle, order);
    }

    /// <summary>
    ///     Saves the current graphics state.
    /// </summary>
    /// <param name="dataArray">Byte stream that contains the record information.</param>
    private void OnSave(byte[] dataArray)
    {
        if (dataArray == null)
            throw new ArgumentNullException("data");

        int stackIndex = BitConverter.ToInt32(dataArray, 0);
        // The canvas state is stored under the record's stack index, for OnRestore to pop.
        Registry.Push(stackIndex, GetCanvas().Save());
    }

    /// <summary>
    ///     Applies the specified scaling operation to the transformation matrix.
    /// </summary>
    /// <param name="dataArray">Byte stream that contains the record information.</param>
    /// <param name="flags">Bit field.</param>
    private void OnScaleWorldTransform(byte[] dataArray, int flags)
    {
        if (dataArray == null)
            throw new ArgumentNullException("data");

        int inputOffset = 0;
        int size = DataSizes.FloatSize;

        // Two floats, x scale and then y scale. The order comes from bit 0x2000 of the flags.
        float scaleX = ReadFloat(dataArray, inputOffset, size);
        inputOffset += size;

        float scaleY = ReadFloat(dataArray, inputOffset, size);
        inputOffset += size;

        MatrixOrder order = GetMatrixOrder(flags);
        GetCanvas().ScaleTransform(scaleX, scaleY, order);
    }

    /// <summary>
    ///     Ignores the record, because anti-aliasing doesn't apply to PDF.
    /// </summary>
    /// <param name="dataArray">Byte stream that contains the record information.</param>
    /// <param name="flags">Bit field.</param>
    private void OnSetAntiAliasMode(byte[] dataArray, int flags)
    {
        // The record only gets its null test, and nothing reaches the canvas.
        if (dataArray == null)
            throw new ArgumentNullException("data");
    }

    /// <summary>
    ///     Sets the clipping region to a path.
    /// </summary>
    /// <param name="dataArray">Byte stream that contains the record information.</param>
    /// <param name="flags">Bit field.</param>
    private void OnSetClipPath(byte[] dataArray, int flags)
    {
        if (dataArray == null)
            throw new ArgumentNullException("data");

        // The combine mode is bits 8 to 15 of the flags and the path id is the low byte.
        CombineMode mode = GetCombineMode(flags);

        // The using block disposes the path taken from the object table after the clip has been
        // set.
        using (GraphicsPath path = Registry.Get(GetObjectId(flags)) as GraphicsPath)
        {
            if (path != null)
                GetCanvas().SetClip(path, mode);
        }
    }

    /// <summary>
    ///     Sets the clipping region to the specified rectangle.
    /// </summary>
    /// <param name="dataArray">Byte stream that contains the record information.</param>
    /// <param name="flags">Bit field.</param>
    private void OnSetClipRect(byte[] dataArray, int flags)
    {
        if (dataArray == null)
            throw new ArgumentNullException("data");

        int inputOffset = 0;
        // The clip rectangle is always four floats, whatever the compressed-point flag says.
        RectangleF rect = ReadRectangleF(dataArray, ref inputOffset, DataSizes.FloatSize);
        CombineMode mode = GetCombineMode(flags);

        GetCanvas().SetClip(rect, mode);
    }

    /// <summary>
    ///     Sets the clipping region to a region object.
    /// </summary>
    /// <param name="dataArray">Byte stream that contains the record information.</param>
    /// <param name="flags">Bit field.</param>
    private void OnSetClipRegion(byte[] dataArray, int flags)
    {
        if (dataArray == null)
            throw new ArgumentNullException("data");

        CombineMode mode = GetCombineMode(flags);
        Region region = Registry.Get(GetObjectId(flags)) as Region;

        if (region == null)
            return;

        // An empty region, tested against the table's Graphics, leaves the clip unchanged instead
        // of being applied.
        if (region.IsEmpty(Registry.GetGraphics()))
            return;

        GetCanvas().SetClip(region, mode);
    }

    /// <summary>
    ///     Ignores the record, because compositing applies only to GDI+.
    /// </summary>
    private void OnSetCompositingMode(byte[] dataArray, int flags)
    {
    }

    /// <summary>
    ///     Ignores the record, because compositing applies only to GDI+.
    /// </summary>
    private void OnSetCompositingQuality(byte[] dataArray, int flags)
    {
    }

    /// <summary>
    ///     Ignores the record, because interpolation applies only to GDI+.
    /// </summary>
    private void OnSetInterpolationMode(byte[] dataArray, int flags)
    {
    }

    /// <summary>
    ///     Sets the page unit and multiplies the page scale.
    /// </summary>
    /// <param name="dataArray">Byte stream that contains the record information.</param>
    /// <param name="flags">Bit field.</param>
    private void OnSetPageTransform(byte[] dataArray, int flags)
    {
        if (dataArray == null)
            throw new ArgumentNullException("data");

        // The unit is the whole flags value and the scale is the first float of the data.
        GraphicsUnit unit = (GraphicsUnit)flags;
        float scale = BitConverter.ToSingle(dataArray, 0);

        // World units leave the page unit and scale as they are.
        if (unit == GraphicsUnit.World)
            return;

        // Point stays Point and every other unit becomes Pixel. The record's scale is multiplied
        // onto the current page scale, so a scale of 2 and a record scale of 0.5 give 1.
        GetCanvas().SetPageUnit(unit == GraphicsUnit.Point ? GraphicsUnit.Point : GraphicsUnit.Pixel);
        GetCanvas().SetPageScale(GetCanvas().GetPageScale() * scale);
    }

    /// <summary>
    ///     Ignores the record, because pixel offsets don't apply to PDF.
    /// </summary>
    private void OnSetPixelOffsetMode(byte[] dataArray, int flags)
    {
    }

    /// <summary>
    ///     Sets the rendering origin.
    /// </summary>
    /// <param name="dataArray">Byte stream that contains the record information.</param>
    private void OnSetRenderingOrigin(byte[] dataArray)
    {
        if (dataArray == null)
            throw new ArgumentNullException("data");

        int inputOffset = 0;
        int size = DataSizes.Int32Size;

        // The origin is stored as two 32-bit integers, x and then y.
        int x = BitConverter.ToInt32(dataArray, inputOffset);
        inputOffset += size;

        int y = BitConverter.ToInt32(dataArray, inputOffset);

        GetCanvas().SetRenderingOrigin(new Point(x, y));
    }

    /// <summary>
    ///     Ignores the record, because text contrast doesn't apply to PDF.
    /// </summary>
    private void OnSetTextContrast(int flags)
    {
    }

    /// <summary>
    ///     Sets the text rendering hint.
    /// </summary>
    private void OnSetTextRenderingHint(int flags)
    {
        // The flags value is cast straight to TextRenderingHint and set on the canvas's GDI+
        // Graphics.
        TextRenderingHint hint = (TextRenderingHint)flags;
        GetCanvas().GetGraphics().TextRenderingHint = hint;
    }

    /// <summary>
    ///     Sets the world transformation.
    /// </summary>
    /// <param name="dataArray">Byte stream that contains the record information.</param>
    private void OnSetWorldTransform(byte[] dataArray)
    {
        int inputOffset = 0;
        // Six floats replace the world transformation completely. Unlike MultiplyWorldTransform,
        // no order is taken from the flags.
        Matrix matrix = ReadMatrix(dataArray, ref inputOffset, DataSizes.FloatSize);

        GetCanvas().SetTransform(matrix);
    }

    /// <summary>
    ///     Applies the specified translation to the transformation matrix.
    /// </summary>
    /// <param name="dataArray">Byte stream that contains the record information.</param>
    /// <param name="flags">Bit field.</param>
    private void OnTranslateWorldTransform(byte[] dataArray, int flags)
    {
        if (dataArray == null)
            throw new ArgumentNullException("data");

        int inputOffset = 0;
        int size = DataSizes.FloatSize;

        // Two floats, dx and then dy. Bit 0x2000 of the flags chooses append or prepend order.
        float dx = ReadFloat(dataArray, inputOffset, size);
        inputOffset += size;

        float dy = ReadFloat(dataArray, inputOffset, size);
        inputOffset += size;

        MatrixOrder order = GetMatrixOrder(flags);
        GetCanvas().TranslateTransform(dx, dy, order);
    }

    #endregion

    #region Object readers

    /// <summary>
    ///     Reads a pen object.
    /// </summary>
    private Pen ReadPen(byte[] dataArray, ref int offset)
    {
        if (dataArray == null)
            throw new ArgumentNullException("data");

        // The custom end cap is reset for every pen object, so customEndCap only ever describes
        // the most recently read pen.
        customEndCap = null;

        // The version is kept because the custom end cap search below scans for the next value
        // equal to it.
        int version = BitConverter.ToInt32(dataArray, offset);
        offset += DataSizes.Int32Size;
        // The skipped field sits between the version and the pen flags. The field after the pen
        // flags is skipped as well.
        offset += DataSizes.Int32Size;

        int floatSize = DataSizes.FloatSize;

        PenFlags penFlags = (PenFlags)BitConverter.ToInt32(dataArray, offset);
        offset += DataSizes.Int32Size;
        offset += DataSizes.Int32Size;

        float width = ReadFloat(dataArray, offset, floatSize);
        offset += floatSize;

        // The pen starts with an empty color. Its real brush is read last and assigned at the end
        // of this method.
        Pen pen = new Pen(Color.Empty, width);

        // The optional fields follow in a fixed order, and each is present only when its bit is
        // set in the pen flags. Reordering these blocks would shift every later offset.
        if ((penFlags & PenFlags.Transform) != 0)
        {
            pen.Transform = ReadMatrix(dataArray, ref offset, DataSizes.FloatSize);
        }

        if ((penFlags & PenFlags.StartCap) != 0)
        {
            pen.StartCap = (LineCap)BitConverter.ToInt32(dataArray, offset);
            offset += DataSizes.Int32Size;
        }

        if ((penFlags & PenFlags.EndCap) != 0)
        {
            pen.EndCap = (LineCap)BitConverter.ToInt32(dataArray, offset);
            offset += DataSizes.Int32Size;
        }

        if ((penFlags & PenFlags.LineJoin) != 0)
        {
            pen.LineJoin = (LineJoin)BitConverter.ToInt32(dataArray, offset);
            offset += DataSizes.Int32Size;
        }

        if ((penFlags & PenFlags.MiterLimit) != 0)
        {
            pen.MiterLimit = BitConverter.ToSingle(dataArray, offset);
            offset += DataSizes.FloatSize;
        }

        if ((penFlags & PenFlags.DashStyle) != 0)
        {
            pen.DashStyle = (DashStyle)BitConverter.ToInt32(dataArray, offset);
            offset += DataSizes.Int32Size;
        }

        if ((penFlags & PenFlags.DashCap) != 0)
        {
            pen.DashCap = (DashCap)BitConverter.ToInt32(dataArray, offset);
            offset += DataSizes.Int32Size;
        }

        if ((penFlags & PenFlags.DashOffset) != 0)
        {
            pen.DashOffset = BitConverter.ToSingle(dataArray, offset);
            offset += DataSizes.FloatSize;
        }

        if ((penFlags & PenFlags.DashPattern) != 0)
        {
            pen.DashPattern = ReadFloatArray(dataArray, ref offset, DataSizes.FloatSize);
        }

        if ((penFlags & PenFlags.Alignment) != 0)
        {
            pen.Alignment = (PenAlignment)BitConverter.ToInt32(dataArray, offset);
            offset += DataSizes.Int32Size;
        }

        if ((penFlags & PenFlags.CompoundArray) != 0)
        {
            pen.CompoundArray = ReadFloatArray(dataArray, ref offset, DataSizes.FloatSize);
        }

        if ((penFlags & PenFlags.CustomStartCap) != 0)
        {
            // The custom start cap is skipped by its size prefix, so it has no effect on the pen.
            int capSize = BitConverter.ToInt32(dataArray, offset);
            offset += DataSizes.Int32Size;
            offset += capSize;
        }

        if ((penFlags & PenFlags.CustomEndCap) != 0)
        {
            // Four 32-bit fields are skipped and the line cap is read at the next position without
            // advancing past it.
            offset += 4 * DataSizes.Int32Size;
            LineCap endCap = (LineCap)BitConverter.ToInt32(dataArray, offset);

            // moves on to the version mark that starts the cap path
            int mark = 0;
            // The loop steps forward four bytes at a time until it finds a value equal to the pen
            // version. When no such value follows, BitConverter throws at the end of the data and
            // the record is dropped by the enumeration callback.
            do
            {
                offset += DataSizes.Int32Size;
                mark = BitConverter.ToInt32(dataArray, offset);
            }
            while (mark != version);

            // The pen flags are passed as the point flags, so their 0x4000 bit decides whether the
            // cap points are 16-bit.
            GraphicsPath capPath = ReadCustomCapPath(dataArray, ref offset, (int)penFlags);
            customEndCap = new GraphicsPath(capPath.PathPoints, capPath.PathTypes);
            // Width and end cap are set again after the cap path has been read.
            pen.Width = width;
            pen.EndCap = endCap;
        }

        // The brush object comes last, behind all optional pen data.
        pen.Brush = ReadBrushObject(dataArray, ref offset);
        return pen;
    }

    /// <summary>
    ///     Reads the path of a custom line cap.
    /// </summary>
    private GraphicsPath ReadCustomCapPath(byte[] dataArray, ref int offset, int flags)
    {
        // Layout: a skipped field, the point count, another skipped field, the points, then one
        // type byte per point. The offset ends right behind the type bytes, with no padding.
        offset += DataSizes.Int32Size;

        int count = BitConverter.ToInt32(dataArray, offset);
        offset += DataSizes.Int32Size;
        offset += DataSizes.Int32Size;

        PointF[] points = ReadPoints(dataArray, ref offset, count, GetPointDataSize(flags));

        byte[] types = new byte[count];
        Array.Copy(dataArray, offset, types, 0, count);

        GraphicsPath path = new GraphicsPath(points, types);
        offset += count;
        return path;
    }

    /// <summary>
    ///     Reads an image object.
    /// </summary>
    private Image ReadImage(byte[] dataArray, ref int offset)
    {
        if (dataArray == null)
            throw new ArgumentNullException("data");

        // The version field is skipped, then the image format decides the layout. The Unknown
        // format yields null and nothing is stored.
        offset += DataSizes.Int32Size;
        int intSize = DataSizes.Int32Size;
        Image image = null;

        ObjectImageFormat format = (ObjectImageFormat)BitConverter.ToInt32(dataArray, offset);
        offset += intSize;

        if (format == ObjectImageFormat.Unknown)
            return image;

        bool isRawBitmap = false;
        int length = 0;

        if (format == ObjectImageFormat.Bitmap)
        {
            int width = BitConverter.ToInt32(dataArray, offset);
            offset += intSize;
            int height = BitConverter.ToInt32(dataArray, offset);
            offset += intSize;
            int stride = BitConverter.ToInt32(dataArray, offset);
            offset += intSize;
            PixelFormat pixelFormat = (PixelFormat)BitConverter.ToInt32(dataArray, offset);
            offset += intSize;

            // A bitmap is read as raw pixels only when width, height and stride are all non-zero.
            // Otherwise the rest of the data is treated as an encoded image stream.
            isRawBitmap = width != 0 && height != 0 && stride != 0;
            offset += DataSizes.Int32Size;

            if (isRawBitmap)
            {
                // The size check uses long arithmetic, so a large stride times height cannot wrap
                // around before it is compared with the bytes left. Example: a width of 10 at 32
                // bits per pixel with stride 40 and height 5 needs 200 bytes.
                if (stride < 0 || height < 0 || (long)stride * height > dataArray.Length - offset)
                    throw new ArgumentOutOfRangeException("length");

                length = stride * height;
                byte[] pixels = new byte[length];
                Array.Copy(dataArray, offset, pixels, 0, length);

                Bitmap bitmap = new Bitmap(width, height, pixelFormat);
                BitmapData bitmapData = bitmap.LockBits(new Rectangle(0, 0, width, height),
                    ImageLockMode.ReadWrite, pixelFormat);
                // At most the smaller of the record's pixel bytes and the locked buffer size is
                // copied, so a record stride larger than the bitmap's stride cannot write past the
                // buffer.
                Marshal.Copy(pixels, 0, bitmapData.Scan0, (int)Math.Min((long)length, (long)Math.Abs(bitmapData.Stride) * height));
                bitmap.UnlockBits(bitmapData);

                image = bitmap;
            }
            else
            {
                // A compressed bitmap takes all remaining bytes as its stream.
                length = dataArray.Length - offset;
            }
        }
        else if (format == ObjectImageFormat.Metafile)
        {
            // For a metafile one 32-bit field is skipped, then the data size is read and the
            // metafile bytes follow.
            offset += DataSizes.Int32Size;
            length = BitConverter.ToInt32(dataArray, offset);
            offset += DataSizes.Int32Size;
        }

        if (!isRawBitmap)
        {
            // The stream is not disposed here because Image.FromStream needs it to stay open for
            // the image's lifetime.
            MemoryStream stream = new MemoryStream(dataArray, offset, length);
            image = Image.FromStream(stream);
        }

        return image;
    }

    /// <summary>
    ///     Reads a path object.
    /// </summary>
    private GraphicsPath ReadPath(byte[] dataArray, ref int offset)
    {
        if (dataArray == null)
            throw new ArgumentNullException("data");

        // Layout: version (skipped), point count, path flags, points, then one type byte per
        // point.
        offset += DataSizes.Int32Size;
        GraphicsPath path = null;

        int count = BitConverter.ToInt32(dataArray, offset);
        offset += DataSizes.Int32Size;

        int pathFlags = BitConverter.ToInt32(dataArray, offset);
        offset += DataSizes.Int32Size;

        // The fill mode comes from bit 0x2000 of the path flags, and is set on the path even when
        // the path is empty.
        FillMode fillMode = GetFillMode(pathFlags);

        // A count of zero or less gives an empty path without reading any points.
        if (count <= 0)
        {
            path = new GraphicsPath();
        }
        else
        {
            int size = GetPointDataSize(pathFlags);
            PointF[] points = ReadPoints(dataArray, ref offset, count, size);

            byte[] types = new byte[count];
            Array.Copy(dataArray, offset, types, 0, count);

            path = new GraphicsPath(points, types);
            offset += count;

            // path types are padded to a 4 byte boundary
            int remainder = count % 4;
            if (remainder > 0)
                offset += 4 - remainder;
        }

        path.FillMode = fillMode;
        return path;
    }

    /// <summary>
    ///     Reads a region object.
    /// </summary>
    private Region ReadRegion(byte[] dataArray, ref int offset)
    {
        if (dataArray == null)
            throw new ArgumentNullException("data");

        Region region = null;
        // After the skipped version, the 32-bit count is halved to give the number of combine
        // modes read next.
        offset += DataSizes.Int32Size;
        int size = DataSizes.Int32Size;

        int count = BitConverter.ToInt32(dataArray, offset);
        offset += size;
        count /= 2;

        CheckCount(dataArray, offset, count, size);
        CombineMode[] modes = new CombineMode[count];
        for (int i = 0; i < count; i++)
        {
            CombineMode mode = (CombineMode)BitConverter.ToInt32(dataArray, offset);
            offset += size;
            // The modes are stored in reverse order. Example: the count 5 gives two modes, m1 then
            // m2, and the array holds [m2, m1], so the first node is combined with the second by
            // m2 and the result with the third by m1.
            modes[modes.Length - 1 - i] = mode;
        }

        region = ReadRegionNode(dataArray, ref offset, size);

        // With no modes, or when the data ends after the first node, the first node is the whole
        // region.
        if (offset >= dataArray.Length || modes.Length <= 0)
            return region;

        for (int i = 0; i < modes.Length; i++)
        {
            // Reading stops early when the data ends, so fewer nodes than modes simply leave the
            // rest out.
            if (offset >= dataArray.Length)
                break;

            CombineMode mode = modes[i];
            Region node = ReadRegionNode(dataArray, ref offset, size);
            region = CombineRegions(region, node, mode);
        }

        return region;
    }

    /// <summary>
    ///     Reads a single node of a region.
    /// </summary>
    private Region ReadRegionNode(byte[] dataArray, ref int offset, int size)
    {
        if (dataArray == null)
            throw new ArgumentNullException("data");

        Region region = null;

        // Each node starts with a 32-bit tag. An unknown tag returns null, which CombineRegions
        // then rejects with an exception.
        ObjectRegionInitState state = (ObjectRegionInitState)BitConverter.ToInt32(dataArray, offset);
        offset += DataSizes.Int32Size;

        switch (state)
        {
            case ObjectRegionInitState.Rectangle:
                RectangleF rect = ReadRectangleF(dataArray, ref offset, size);
                region = new Region(rect);
                break;

            case ObjectRegionInitState.GraphpicsPath:
                GraphicsPath path = ReadRegionPath(dataArray, ref offset, size);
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

    private GraphicsPath ReadRegionPath(byte[] dataArray, ref int offset, int size)
    {
        if (dataArray == null)
            throw new ArgumentNullException("data");

        // The length field of the path node is skipped, and the embedded path is then read as a
        // full path object, including its own version field.
        offset += DataSizes.Int32Size;
        return ReadPath(dataArray, ref offset);
    }

    private Region CombineRegions(Region region, Region other, CombineMode mode)
    {
        if (region == null)
            throw new ArgumentNullException("data");

        if (other == null)
            throw new ArgumentNullException("data");

        switch (mode)
        {
            // Replace returns a clone of the other region, while the remaining modes change the
            // first region in place and return it. An unlisted mode returns the region unchanged.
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
    ///     Reads a font object.
    /// </summary>
    private Font ReadFont(byte[] dataArray, ref int offset)
    {
        if (dataArray == null)
            throw new ArgumentNullException("data");

        offset += DataSizes.Int32Size;

        int size = DataSizes.FloatSize;
        // The em size is divided by the current page scale, so 12 at a page scale of 2 becomes 6.
        // This order keeps the font from being scaled twice.
        float emSize = ReadFloat(dataArray, offset, size);
        offset += size;
        emSize /= GetCanvas().GetPageScale();

        GraphicsUnit unit = (GraphicsUnit)BitConverter.ToInt32(dataArray, offset);
        offset += DataSizes.Int32Size;

        FontStyle style = (FontStyle)BitConverter.ToInt32(dataArray, offset);
        offset += DataSizes.Int32Size;
        // The field after the style is skipped, and the name length that follows counts UTF-16
        // characters.
        offset += DataSizes.Int32Size;

        int nameLength = BitConverter.ToInt32(dataArray, offset);
        offset += DataSizes.Int32Size;

        // The shift doubles the character count to give the byte count of the UTF-16 name.
        int byteCount = nameLength << 1;
        char[] chars = System.Text.Encoding.Unicode.GetChars(dataArray, offset, byteCount);
        offset += byteCount;

        string name = new string(chars);
        return new Font(name, emSize, style, unit);
    }

    /// <summary>
    ///     Reads a string format object.
    /// </summary>
    private StringFormat ReadStringFormat(byte[] dataArray, ref int offset)
    {
        if (dataArray == null)
            throw new ArgumentNullException("data");

        // Layout after the skipped version: flags, a skipped language field, alignment, line
        // alignment, digit substitution, digit language, first tab offset, hotkey prefix, 12
        // skipped bytes, trimming, then the counts of tab stops and ranges, followed by the tab
        // stops and the ranges.
        offset += DataSizes.Int32Size;
        int size = DataSizes.Int32Size;

        StringFormatFlags formatFlags = (StringFormatFlags)BitConverter.ToInt32(dataArray, offset);
        offset += size;
        StringFormat format = new StringFormat(formatFlags);
        offset += size;

        format.Alignment = (StringAlignment)BitConverter.ToInt32(dataArray, offset);
        offset += size;

        format.LineAlignment = (StringAlignment)BitConverter.ToInt32(dataArray, offset);
        offset += size;

        StringDigitSubstitute substitute = (StringDigitSubstitute)BitConverter.ToInt32(dataArray, offset);
        offset += size;

        // Only the low 16 bits of the digit language are kept.
        int language = BitConverter.ToInt32(dataArray, offset) & 0xFFFF;
        offset += size;
        format.SetDigitSubstitution(language, substitute);

        float firstTabOffset = BitConverter.ToSingle(dataArray, offset);
        offset += DataSizes.FloatSize;

        format.HotkeyPrefix = (HotkeyPrefix)BitConverter.ToInt32(dataArray, offset);
        offset += size;
        offset += 12;

        format.Trimming = (StringTrimming)BitConverter.ToInt32(dataArray, offset);
        offset += size;

        int tabStopsCount = BitConverter.ToInt32(dataArray, offset);
        offset += size;

        int rangesCount = BitConverter.ToInt32(dataArray, offset);
        offset += size;

        if (tabStopsCount > 0)
        {
            CheckCount(dataArray, offset, tabStopsCount, DataSizes.FloatSize);
            float[] tabStops = new float[tabStopsCount];
            for (int i = 0; i < tabStopsCount; i++)
            {
                tabStops[i] = BitConverter.ToSingle(dataArray, offset);
                offset += DataSizes.FloatSize;
            }
            format.SetTabStops(firstTabOffset, tabStops);
        }

        if (rangesCount > 0)
        {
            CheckCount(dataArray, offset, rangesCount, 2 * DataSizes.Int32Size);
            CharacterRange[] ranges = new CharacterRange[rangesCount];
            for (int i = 0; i < rangesCount; i++)
            {
                int first = BitConverter.ToInt32(dataArray, offset);
                offset += DataSizes.Int32Size;
                int last = BitConverter.ToInt32(dataArray, offset);
                offset += DataSizes.Int32Size;
                // The second value of each pair is taken as the end of the range, so first 2 and
                // last 7 give a range of length 5.
                ranges[i] = new CharacterRange(first, last - first);
            }
            format.SetMeasurableCharacterRanges(ranges);
        }

        return format;
    }

    /// <summary>
    ///     Reads a brush object.
    /// </summary>
    private Brush ReadBrushObject(byte[] dataArray, ref int offset)
    {
        // The version is skipped and the brush type read. An unknown type yields null.
        offset += DataSizes.Int32Size;
        BrushType brushType = (BrushType)BitConverter.ToInt32(dataArray, offset);
        offset += DataSizes.Int32Size;

        Brush brush = null;

        switch (brushType)
        {
            case BrushType.SolidBrush:
                Color color = ReadColor(dataArray, ref offset);
                brush = new SolidBrush(color);
                break;
            case BrushType.HatchBrush:
                brush = ReadHatchBrush(dataArray, ref offset);
                break;
            case BrushType.TextureBrush:
                brush = ReadTextureBrush(dataArray, ref offset);
                break;
            case BrushType.PathGradientBrush:
                brush = ReadPathGradientBrush(dataArray, ref offset);
                break;
            case BrushType.LienarGradientBrush:
                brush = ReadLinearGradientBrush(dataArray, ref offset);
                break;
        }

        return brush;
    }

    private Brush ReadHatchBrush(byte[] dataArray, ref int offset)
    {
        if (dataArray == null)
            throw new ArgumentNullException("data");

        // Hatch style first, then foreground and background colors of four bytes each.
        HatchStyle style = (HatchStyle)BitConverter.ToInt32(dataArray, offset);
        offset += DataSizes.Int32Size;

        Color foreColor = ReadColor(dataArray, ref offset);
        Color backColor = ReadColor(dataArray, ref offset);

        return new HatchBrush(style, foreColor, backColor);
    }

    private Brush ReadLinearGradientBrush(byte[] dataArray, ref int offset)
    {
        if (dataArray == null)
            throw new ArgumentNullException("data");

        // Four colors are read to keep the offset right, but only the first two start and end the
        // gradient, which always has an angle of 0.
        int colorsCount = 4;
        GradientBrushFlags brushFlags = ReadGradientFlags(dataArray, ref offset);
        WrapMode wrapMode = ReadWrapMode(dataArray, ref offset);
        int size = DataSizes.FloatSize;
        RectangleF rect = ReadRectangleF(dataArray, ref offset, size);

        Color[] colors = new Color[colorsCount];
        for (int i = 0; i < colorsCount; i++)
            colors[i] = ReadColor(dataArray, ref offset);

        LinearGradientBrush brush = new LinearGradientBrush(rect, colors[0], colors[1], 0f);
        // A default Blend is set up front, so the brush has a blend even when the record has none.
        brush.Blend = new Blend();
        brush.WrapMode = wrapMode;

        if ((brushFlags & GradientBrushFlags.Matrix) != 0)
        {
            brush.Transform = ReadMatrix(dataArray, ref offset, size);
        }

        if ((brushFlags & GradientBrushFlags.Blend) != 0)
        {
            float[] positions;
            float[] factors;
            offset = ReadBlend(dataArray, offset, DataSizes.FloatSize, out positions, out factors);

            Blend blend = new Blend();
            blend.Factors = factors;
            blend.Positions = positions;
            brush.Blend = blend;
        }

        // The color blend is read only when bytes are left after the optional matrix and blend.
        if ((brushFlags & GradientBrushFlags.ColorBlend) != 0 && offset < dataArray.Length)
        {
            brush.InterpolationColors = ReadColorBlend(dataArray, ref offset, DataSizes.FloatSize);
        }

        brush.GammaCorrection = (brushFlags & GradientBrushFlags.GammaCorrection) != 0;
        return brush;
    }

    private Brush ReadPathGradientBrush(byte[] dataArray, ref int offset)
    {
        if (dataArray == null)
            throw new ArgumentNullException("data");

        // Layout: flags, wrap mode, center color, center point, surround color count and colors, a
        // skipped field, the boundary path, then the optional data selected by the flags.
        GradientBrushFlags brushFlags = ReadGradientFlags(dataArray, ref offset);
        WrapMode wrapMode = ReadWrapMode(dataArray, ref offset);
        Color centerColor = ReadColor(dataArray, ref offset);
        PointF centerPoint = ReadPoint(dataArray, ref offset, DataSizes.FloatSize);

        int colorsCount = BitConverter.ToInt32(dataArray, offset);
        offset += DataSizes.Int32Size;

        // Each surround color takes four bytes, which CheckCount tests before the array is
        // allocated.
        CheckCount(dataArray, offset, colorsCount, 4);
        Color[] surroundColors = new Color[colorsCount];
        for (int i = 0; i < colorsCount; i++)
            surroundColors[i] = ReadColor(dataArray, ref offset);

        offset += DataSizes.Int32Size;
        GraphicsPath path = ReadPath(dataArray, ref offset);

        // Only the points of the boundary path are used to build the brush, and its point types
        // are not.
        PathGradientBrush brush = new PathGradientBrush(path.PathPoints, wrapMode);
        brush.CenterColor = centerColor;
        brush.CenterPoint = centerPoint;
        brush.SurroundColors = surroundColors;
        brush.Blend = new Blend();

        if ((brushFlags & GradientBrushFlags.Matrix) != 0)
        {
            brush.Transform = ReadMatrix(dataArray, ref offset, DataSizes.FloatSize);
        }

        if ((brushFlags & GradientBrushFlags.Blend) != 0)
        {
            float[] positions;
            float[] factors;
            offset = ReadBlend(dataArray, offset, DataSizes.FloatSize, out positions, out factors);

            Blend blend = new Blend();
            blend.Factors = factors;
            blend.Positions = positions;
            brush.Blend = blend;
        }

        if ((brushFlags & GradientBrushFlags.ColorBlend) != 0)
        {
            brush.InterpolationColors = ReadColorBlend(dataArray, ref offset, DataSizes.FloatSize);
        }

        if ((brushFlags & GradientBrushFlags.FocusScales) != 0)
        {
            // A four-byte field is skipped before the two float focus scales.
            offset += DataSizes.Int32Size;
            brush.FocusScales = ReadPoint(dataArray, ref offset, DataSizes.FloatSize);
        }

        return brush;
    }

    private Brush ReadTextureBrush(byte[] dataArray, ref int offset)
    {
        int brushFlags = BitConverter.ToInt32(dataArray, offset);
        offset += DataSizes.Int32Size;

        // Bit 2 of the brush flags says that a six-float matrix follows the wrap mode. The image
        // object comes last.
        bool hasTransform = (brushFlags & 2) != 0;
        WrapMode wrapMode = ReadWrapMode(dataArray, ref offset);
        Matrix transform = null;

        if (hasTransform)
            transform = ReadMatrix(dataArray, ref offset, DataSizes.FloatSize);

        Image image = ReadImage(dataArray, ref offset);
        TextureBrush brush = new TextureBrush(image, wrapMode);

        if (hasTransform)
            brush.Transform = transform;

        return brush;
    }

    private WrapMode ReadWrapMode(byte[] dataArray, ref int offset)
    {
        int value = BitConverter.ToInt32(dataArray, offset);
        offset += DataSizes.Int32Size;
        // The 32-bit value is cast straight to WrapMode, with no range check.
        return (WrapMode)value;
    }

    private GradientBrushFlags ReadGradientFlags(byte[] dataArray, ref int offset)
    {
        int value = BitConverter.ToInt32(dataArray, offset);
        offset += DataSizes.Int32Size;
        return (GradientBrushFlags)value;
    }

    /// <summary>
    ///     Reads blend positions and factors, sorted by position.
    /// </summary>
    /// <returns>The offset behind the blend data.</returns>
    private int ReadBlend(byte[] dataArray, int offset, int size, out float[] positions, out float[] factors)
    {
        int inputOffset = offset;
        // The count is followed by all positions, then all factors. The offset is passed by value
        // and the new one is returned, so callers must assign the result.
        int count = BitConverter.ToInt32(dataArray, inputOffset);
        inputOffset += DataSizes.Int32Size;

        CheckCount(dataArray, inputOffset, count, 2 * DataSizes.FloatSize);
        positions = new float[count];
        factors = new float[count];

        for (int i = 0; i < count; i++)
        {
            positions[i] = ReadFloat(dataArray, inputOffset, DataSizes.FloatSize);
            inputOffset += DataSizes.FloatSize;
        }

        for (int i = 0; i < count; i++)
        {
            factors[i] = ReadFloat(dataArray, inputOffset, DataSizes.FloatSize);
            inputOffset += DataSizes.FloatSize;
        }

        // Positions and factors are sorted together by position, so each factor stays with its
        // position.
        Array.Sort<float, float>(positions, factors);
        return inputOffset;
    }

    private ColorBlend ReadColorBlend(byte[] dataArray, ref int offset, int size)
    {
        int count = BitConverter.ToInt32(dataArray, offset);
        offset += DataSizes.Int32Size;

        // Each entry takes one float position plus four color bytes, which CheckCount tests as a
        // single item size.
        CheckCount(dataArray, offset, count, size + 4);
        float[] positions = new float[count];
        for (int i = 0; i < count; i++)
        {
            positions[i] = ReadFloat(dataArray, offset, size);
            offset += size;
        }

        Color[] colors = new Color[count];
        for (int i = 0; i < count; i++)
            colors[i] = ReadColor(dataArray, ref offset);

        ColorBlend blend = new ColorBlend(count);
        // The colors are sorted together with their positions before they are assigned.
        Array.Sort<float, Color>(positions, colors);
        blend.Positions = positions;
        blend.Colors = colors;
        return blend;
    }

    #endregion

    #region Helpers

    /// <summary>
    ///     Gets the size of a point coordinate; compressed points use 16 bit values.
    /// </summary>
    private int GetPointDataSize(int flags)
    {
        // Bit 0x4000 of the flags selects 16-bit coordinates instead of floats.
        return (flags & 0x4000) != 0 ? DataSizes.Int16Size : DataSizes.FloatSize;
    }

    private PointF[] ReadPoints(byte[] dataArray, ref int offset, int count, int size)
    {
        // A count that is negative or larger than the remaining bytes allow throws before the
        // array is allocated.
        CheckCount(dataArray, offset, count, 2 * size);
        PointF[] points = new PointF[count];
        for (int i = 0; i < count; i++)
            points[i] = ReadPoint(dataArray, ref offset, size);
        return points;
    }

    private PointF ReadPoint(byte[] dataArray, ref int offset, int size)
    {
        float x = ReadFloat(dataArray, offset, size);
        offset += size;
        float y = ReadFloat(dataArray, offset, size);
        offset += size;
        return new PointF(x, y);
    }

    private RectangleF ReadRectangleF(byte[] dataArray, ref int offset, int size)
    {
        if (dataArray == null)
            throw new ArgumentNullException("data");

        // The four values are read in the order x, y, width, height, each in the given size.
        float x = ReadFloat(dataArray, offset, size);
        offset += size;
        float y = ReadFloat(dataArray, offset, size);
        offset += size;
        float width = ReadFloat(dataArray, offset, size);
        offset += size;
        float height = ReadFloat(dataArray, offset, size);
        offset += size;

        return new RectangleF(x, y, width, height);
    }

    private Rectangle ReadRectangle(byte[] dataArray, ref int offset)
    {
        int size = DataSizes.Int32Size;

        // Always four 32-bit integers, independent of the compressed-point flag.
        int x = BitConverter.ToInt32(dataArray, offset);
        offset += size;
        int y = BitConverter.ToInt32(dataArray, offset);
        offset += size;
        int width = BitConverter.ToInt32(dataArray, offset);
        offset += size;
        int height = BitConverter.ToInt32(dataArray, offset);
        offset += size;

        return new Rectangle(x, y, width, height);
    }

    /// <summary>
    ///     Reads an integer without moving the offset.
    /// </summary>
    private int ReadInt32(byte[] dataArray, ref int offset)
    {
        return BitConverter.ToInt32(dataArray, offset);
    }

    /// <summary>
    ///     Reads a color stored as blue, green, red and alpha bytes.
    /// </summary>
    private Color ReadColor(byte[] dataArray, ref int offset)
    {
        if (dataArray == null)
            throw new ArgumentNullException("data");

        // Advances the offset by exactly four bytes.
        byte blue = dataArray[offset];
        offset += 1;
        byte green = dataArray[offset];
        offset += 1;
        byte red = dataArray[offset];
        offset += 1;
        byte alpha = dataArray[offset];
        offset += 1;

        return Color.FromArgb(alpha, red, green, blue);
    }

    private Matrix ReadMatrix(byte[] dataArray, ref int offset, int size)
    {
        if (dataArray == null)
            throw new ArgumentNullException("data");

        float[] elements = new float[6];
        for (int i = 0; i < elements.Length; i++)
        {
            elements[i] = ReadFloat(dataArray, offset, size);
            offset += size;
        }

        // The six values map in order to m11, m12, m21, m22, dx and dy.
        return new Matrix(elements[0], elements[1], elements[2], elements[3], elements[4], elements[5]);
    }

    private float[] ReadFloatArray(byte[] dataArray, ref int offset, int size)
    {
        if (dataArray == null)
            throw new ArgumentNullException("data");

        // A 32-bit count is followed by that many values, checked by CheckCount first.
        int count = BitConverter.ToInt32(dataArray, offset);
        offset += DataSizes.Int32Size;

        CheckCount(dataArray, offset, count, size);
        float[] values = new float[count];
        for (int i = 0; i < count; i++)
        {
            values[i] = ReadFloat(dataArray, offset, size);
            offset += size;
        }

        return values;
    }

    /// <summary>
    ///     Ensures that a count of items fits into the data that remains behind the offset.
    /// </summary>
    private void CheckCount(byte[] dataArray, int offset, int count, int itemSize)
    {
        // Dividing the bytes available by the item size avoids an overflow in count times item
        // size. Example: 100 bytes, offset 90, three items of 4 bytes: 10 / 4 = 2 < 3, so it
        // throws. An offset past the end counts as zero bytes available.
        int available = Math.Max(0, dataArray.Length - offset);
        if (count < 0 || count > available / itemSize)
            throw new ArgumentOutOfRangeException("count");
    }

    private CombineMode GetCombineMode(int flags)
    {
        // The combine mode is bits 8 to 15 of the flags, shifted down.
        return (CombineMode)((flags >> 8) & 0xFF);
    }

    private MatrixOrder GetMatrixOrder(int flags)
    {
        // The same 0x2000 bit that GetFillMode reads as winding means append order here.
        if ((flags & 0x2000) != 0)
            return MatrixOrder.Append;

        return MatrixOrder.Prepend;
    }

    private FillMode GetFillMode(int flags)
    {
        if ((flags & 0x2000) != 0)
            return FillMode.Winding;

        return FillMode.Alternate;
    }

    private int GetObjectId(int flags)
    {
        // Only the low byte is kept, so object ids range from 0 to 255.
        return flags & 0xFF;
    }

    /// <summary>
    ///     Whether the record holds a color instead of a brush id.
    /// </summary>
    private bool IsColorBrush(int flags)
    {
        // The 0x8000 mask gives a positive int whenever the bit is set, so the comparison with
        // zero is enough.
        return (flags & 0x8000) > 0;
    }

    /// <summary>
    ///     Reads a record's brush: a solid color or a brush from the object table.
    /// </summary>
    private Brush GetBrush(byte[] dataArray, ref int offset, int flags)
    {
        Brush brush;
        // An inline color always creates a new SolidBrush. A brush id is resolved through the
        // object table, and the offset moves four bytes in both cases.
        if (IsColorBrush(flags))
        {
            Color color = ReadColor(dataArray, ref offset);
            brush = new SolidBrush(color);
        }
        else
        {
            int brushId = BitConverter.ToInt32(dataArray, offset);
            offset += DataSizes.Int32Size;
            brush = Registry.GetBrush(brushId);
        }
        return brush;
    }

    /// <summary>
    ///     Reads a record's brush and tells whether it was newly created.
    /// </summary>
    private Brush GetBrush(byte[] dataArray, ref int offset, int flags, out bool isNewBrush)
    {
        Brush brush;
        if (IsColorBrush(flags))
        {
            Color color = ReadColor(dataArray, ref offset);
            brush = new SolidBrush(color);
            // The out flag tells the caller to dispose the brush afterwards. A brush from the
            // table stays owned by the table.
            isNewBrush = true;
        }
        else
        {
            int brushId = BitConverter.ToInt32(dataArray, offset);
            offset += DataSizes.Int32Size;
            brush = Registry.GetBrush(brushId);
            isNewBrush = false;
        }
        return brush;
    }

    private bool IsValidRectangle(RectangleF rect)
    {
        // Only NaN is rejected. Infinite or negative values and a zero size pass the test.
        if (float.IsNaN(rect.X))
            return false;
        if (float.IsNaN(rect.Y))
            return false;
        if (float.IsNaN(rect.Width))
            return false;
        return !float.IsNaN(rect.Height);
    }

    /// <summary>
    ///     Re-encodes a bitmap that is not a PNG image; returns null when no conversion is done.
    /// </summary>
    private MemoryStream ConvertImage(Image image)
    {
        if (image == null)
            return null;

        // Metafiles and other non-bitmap images are passed through unconverted, as are bitmaps
        // already stored as PNG.
        if (!(image is Bitmap))
            return null;

        if (image.RawFormat.Equals(ImageFormat.Png))
            return null;

        MemoryStream stream = new MemoryStream();
        EncoderParameter parameter = new EncoderParameter(System.Drawing.Imaging.Encoder.Quality, (byte)100);
        EncoderParameters parameters = new EncoderParameters(1);
        parameters.Param[0] = parameter;

        ImageCodecInfo[] codecs = ImageCodecInfo.GetImageEncoders();
        ImageCodecInfo codec = null;
        for (int i = 0; i < codecs.Length; i++)
        {
            if (codecs[i].MimeType == EncoderMimeType)
            {
                codec = codecs[i];
                break;
            }
        }

        // With no encoder for the MIME type no stream is returned, and the caller draws the
        // original image.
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
                image.Save(stream, codec, parameters);
            }
            catch
            {
                // A failed save also returns null, so the caller falls back to the unconverted
                // image.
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

    /// <summary>
    ///     Whether the text contains Devanagari characters.
    /// </summary>
    private bool ContainsDevanagari(string text)
    {
        foreach (char c in text)
        {
            // The range U+0900 to U+097F is the Devanagari Unicode block. The first match ends the
            // scan.
            if (c >= 0x0900 && c <= 0x097F)
                return true;
        }
        return false;
    }

    #endregion
}

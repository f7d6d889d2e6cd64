/*
 * Replays the records of an EMF or EMF+ metafile onto a PDF graphics canvas. OnPlayRecord is the
 * enumeration callback: it copies each record's data into a managed buffer, updates the
 * raw-playback suppression state, and dispatches by record type to a handler. Each handler reads
 * its fields from the buffer in order and calls the matching canvas method. Object records parse
 * pens, brushes, paths, regions, images, fonts and string formats into the registry, under an id
 * taken from the low byte of the flags, and later drawing records look them up there. Save and
 * BeginContainer store canvas states in the same registry under a stack index, which Restore and
 * EndContainer take back out.
 */
using System;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Drawing.Imaging;
using System.Drawing.Text;
using System.IO;
using System.Runtime.InteropServices;
using System.Text;
using LanvoDex.Graphics;
using LanvoDex.Graphics.Images.Metafiles;

internal partial class MetafileRenderer : MetafilePlayer
{
    /// <summary>
    /// Reports the type passed to the size-based constructor; the canvas-based constructor does not
    /// assign it. UpdatePlaybackSuppression compares this value against EmfPlusDual to decide
    /// whether a GetDC record turns on suppression.
    /// </summary>
    public override MetafileType MetafileType
    {
        get { return metafileType; }
    }

    /// <summary>
    /// Creates the registry on first access, so handlers never see null. After ReleaseResources
    /// clears the field, the next access starts an empty registry, and objects defined by earlier
    /// records are no longer found.
    /// </summary>
    private ObjectRegistry Registry
    {
        get
        {
            if (objectRegistry == null)
            {
                objectRegistry = new ObjectRegistry();
            }
            return objectRegistry;
        }
    }

    /// <summary>
    /// Sets isActive so that the first FillRects records go through the brush test in FillRects.
    /// The two convertors are built from the width and height of the target size.
    /// </summary>
    public MetafileRenderer(MetafileType metafileType, SizeF size)
        : base(size)
    {
        isActive = true;
        this.metafileType = metafileType;
        widthConvertor = new PdfUnitConvertor(size.Width);
        heightConvertor = new PdfUnitConvertor(size.Height);
    }

    /// <summary>
    /// Same setup as the size-based constructor but bound to an existing canvas; metafileType is
    /// not assigned here.
    /// </summary>
    public MetafileRenderer(PdfGraphicsCanvas canvas, SizeF size)
        : base(canvas)
    {
        isActive = true;
        widthConvertor = new PdfUnitConvertor(size.Width);
        heightConvertor = new PdfUnitConvertor(size.Height);
    }

    /// <summary>
    /// Disposes the base resources first, then the registry with every object and state it holds,
    /// then the cap path kept from the last pen that had a custom end cap. The fields are nulled,
    /// so a repeated call has nothing more to dispose and Registry starts over on next use.
    /// </summary>
    public override void ReleaseResources()
    {
        base.ReleaseResources();
        if (objectRegistry != null)
        {
            objectRegistry.Dispose();
            objectRegistry = null;
        }
        if (currentPath != null)
        {
            currentPath.Dispose();
            currentPath = null;
        }
    }

    /// <summary>
    /// Hands OnPlayRecord to the base player as the delegate that GDI+ calls once per record while
    /// enumerating the metafile.
    /// </summary>
    protected override System.Drawing.Graphics.EnumerateMetafileProc CreateMetafileCallback()
    {
        return OnPlayRecord;
    }

    /// <summary>
    /// Processes one enumerated record. The return value tells enumeration whether to go on; every
    /// path here returns true, so a record that fails to parse or draw is dropped and playback
    /// continues with the next one.
    /// </summary>
    bool OnPlayRecord(EmfPlusRecordType recordType, int flags, int dataSize, IntPtr recordData, PlayRecordCallback callbackData)
    {
        // The buffer has dataSize bytes even when recordData is IntPtr.Zero; it then stays all
        // zeros, and handlers read zeros instead of failing on a null pointer.
        byte[] dataBuffer = new byte[dataSize];

        if (recordData != IntPtr.Zero)
        {
            Marshal.Copy(recordData, dataBuffer, 0, dataSize);
        }

        // Runs before dispatch so the suppression flag reflects this record; while suppressed,
        // records in the EMF type range are also replayed raw there, apart from the switch below.
        UpdatePlaybackSuppression(recordType, flags, dataSize, recordData, callbackData);

        try
        {
            // The EMF header and EOF are tested before the switch: the header sets up the viewport
            // and starts canvas playback, and each end-of-file record, of either kind, ends it.
            if (recordType == EmfPlusRecordType.EmfHeader)
            {
                ReadEmfHeader(dataBuffer);
            }
            else if (recordType == EmfPlusRecordType.EmfEof)
            {
                EndOfFile();
            }
            else
            {
                switch (recordType)
                {
                    // The EMF+ header only copies the player's page unit and scale to the canvas;
                    // its bytes are not read.
                    case EmfPlusRecordType.Header:
                        ReadHeader(dataBuffer, flags);
                        break;
                    case EmfPlusRecordType.EndOfFile:
                        EndOfFile();
                        break;
                    case EmfPlusRecordType.Object:
                        ReadObject(dataBuffer, flags);
                        break;
                    case EmfPlusRecordType.Clear:
                        Clear(dataBuffer);
                        break;
                    case EmfPlusRecordType.FillRects:
                        FillRects(dataBuffer, flags);
                        break;
                    case EmfPlusRecordType.DrawRects:
                        DrawRects(dataBuffer, flags);
                        break;
                    case EmfPlusRecordType.FillPolygon:
                        FillPolygon(dataBuffer, flags);
                        break;
                    case EmfPlusRecordType.DrawLines:
                        DrawLines(dataBuffer, flags);
                        break;
                    case EmfPlusRecordType.FillEllipse:
                        FillEllipse(dataBuffer, flags);
                        break;
                    case EmfPlusRecordType.DrawEllipse:
                        DrawEllipse(dataBuffer, flags);
                        break;
                    case EmfPlusRecordType.FillPie:
                        FillPie(dataBuffer, flags);
                        break;
                    case EmfPlusRecordType.DrawPie:
                        DrawPie(dataBuffer, flags);
                        break;
                    case EmfPlusRecordType.DrawArc:
                        DrawArc(dataBuffer, flags);
                        break;
                    case EmfPlusRecordType.FillRegion:
                        FillRegion(dataBuffer, flags);
                        break;
                    case EmfPlusRecordType.FillPath:
                        FillPath(dataBuffer, flags);
                        break;
                    case EmfPlusRecordType.DrawPath:
                        DrawPath(dataBuffer, flags);
                        break;
                    case EmfPlusRecordType.FillClosedCurve:
                        FillClosedCurve(dataBuffer, flags);
                        break;
                    case EmfPlusRecordType.DrawClosedCurve:
                        DrawClosedCurve(dataBuffer, flags);
                        break;
                    case EmfPlusRecordType.DrawCurve:
                        DrawCurve(dataBuffer, flags);
                        break;
                    case EmfPlusRecordType.DrawBeziers:
                        DrawBeziers(dataBuffer, flags);
                        break;
                    case EmfPlusRecordType.DrawImage:
                        DrawImage(dataBuffer, flags);
                        break;
                    case EmfPlusRecordType.DrawImagePoints:
                        DrawImagePoints(dataBuffer, flags);
                        break;
                    case EmfPlusRecordType.DrawString:
                        DrawText(dataBuffer, flags);
                        break;
                    case EmfPlusRecordType.SetRenderingOrigin:
                        SetRenderingOrigin(dataBuffer);
                        break;
                    // Anti-aliasing, text contrast, interpolation, pixel offset and compositing
                    // settings are accepted and ignored; routing them to DoNothing keeps them out
                    // of the default branch, which would otherwise hand them to PlayRawRecord.
                    case EmfPlusRecordType.SetAntiAliasMode:
                        DoNothing(dataBuffer);
                        break;
                    case EmfPlusRecordType.SetTextRenderingHint:
                        SetTextRenderingHint(flags);
                        break;
                    case EmfPlusRecordType.SetTextContrast:
                        DoNothing(flags);
                        break;
                    case EmfPlusRecordType.SetInterpolationMode:
                        DoNothing(dataBuffer, flags);
                        break;
                    case EmfPlusRecordType.SetPixelOffsetMode:
                        DoNothing(dataBuffer, flags);
                        break;
                    case EmfPlusRecordType.SetCompositingMode:
                        DoNothing(dataBuffer, flags);
                        break;
                    case EmfPlusRecordType.SetCompositingQuality:
                        DoNothing(dataBuffer, flags);
                        break;
                    case EmfPlusRecordType.Save:
                        Save(dataBuffer);
                        break;
                    case EmfPlusRecordType.Restore:
                        Restore(dataBuffer);
                        break;
                    case EmfPlusRecordType.BeginContainer:
                        BeginContainer(dataBuffer, flags);
                        break;
                    case EmfPlusRecordType.BeginContainerNoParams:
                        BeginContainerNoParams(dataBuffer);
                        break;
                    case EmfPlusRecordType.EndContainer:
                        EndContainer(dataBuffer);
                        break;
                    case EmfPlusRecordType.SetWorldTransform:
                        SetWorldTransform(dataBuffer);
                        break;
                    case EmfPlusRecordType.ResetWorldTransform:
                        ResetWorldTransform(dataBuffer);
                        break;
                    case EmfPlusRecordType.MultiplyWorldTransform:
                        MultiplyWorldTransform(dataBuffer, flags);
                        break;
                    case EmfPlusRecordType.TranslateWorldTransform:
                        TranslateWorldTransform(dataBuffer, flags);
                        break;
                    case EmfPlusRecordType.ScaleWorldTransform:
                        ScaleWorldTransform(dataBuffer, flags);
                        break;
                    case EmfPlusRecordType.RotateWorldTransform:
                        RotateWorldTransform(dataBuffer, flags);
                        break;
                    // Only the first SetPageTransform that reaches a canvas is applied: the canvas
                    // flag is set before the transform, and every later record of this type on the
                    // same canvas is skipped.
                    case EmfPlusRecordType.SetPageTransform:
                        if (!GetCanvas().IsPageTransformSet())
                        {
                            GetCanvas().SetPageTransformSet(true);
                            SetPageTransform(dataBuffer, flags);
                        }
                        break;
                    case EmfPlusRecordType.ResetClip:
                        ResetClip(dataBuffer);
                        break;
                    case EmfPlusRecordType.SetClipRect:
                        SetClipRect(dataBuffer, flags);
                        break;
                    case EmfPlusRecordType.SetClipPath:
                        SetClipPath(dataBuffer, flags);
                        break;
                    case EmfPlusRecordType.SetClipRegion:
                        SetClipRegion(dataBuffer, flags);
                        break;
                    case EmfPlusRecordType.OffsetClip:
                        OffsetClip(dataBuffer);
                        break;
                    case EmfPlusRecordType.DrawDriverString:
                        DrawString(dataBuffer, flags);
                        break;
                    // Comment, GetDC, the multi-format records and any type without a handler go
                    // to PlayRawRecord. If it reports false, the exception thrown here is caught
                    // below, so the record is skipped rather than stopping playback.
                    case EmfPlusRecordType.Comment:
                    case EmfPlusRecordType.GetDC:
                    case EmfPlusRecordType.MultiFormatStart:
                    case EmfPlusRecordType.MultiFormatSection:
                    case EmfPlusRecordType.MultiFormatEnd:
                    default:
                        if (!PlayRawRecord(recordType, flags, dataSize, recordData, callbackData))
                        {
                            throw new Exception("Unknown data record at playRecord: " + recordType);
                        }
                        break;
                }
            }
            return true;
        }
        catch
        {
            // Swallows any exception from a handler, such as an offset past the buffer, an invalid
            // GDI+ argument or a missing object, and still returns true, so one broken record does
            // not end enumeration of the rest.
            return true;
        }
    }

    /// <summary>
    /// The three DoNothing overloads discard the record; which overload each ignored case calls
    /// depends only on the arguments passed at its case label.
    /// </summary>
    private void DoNothing(byte[] buffer, int flags)
    {
        return;
    }
    private void DoNothing(int flags)
    {
        return;
    }
    private void DoNothing(byte[] buffer)
    {
    }

    /// <summary>
    /// Maintains isPlaybackSuppressed across records. A GetDC record in a metafile whose type is
    /// not EmfPlusDual turns it on. While it is on, each record whose type value lies between 1 and
    /// 122 inclusive is replayed with PlayRawRecord; the first record outside that range turns it
    /// off, and that record is not replayed here. Example: GetDC, then records of type 14 and 76,
    /// then one above 122: the two middle records are replayed raw and the last clears the flag.
    /// </summary>
    private void UpdatePlaybackSuppression(EmfPlusRecordType recordType, int flags, int dataSize, IntPtr recordData, PlayRecordCallback callbackData)
    {
        if (recordType == EmfPlusRecordType.GetDC && MetafileType != MetafileType.EmfPlusDual)
        {
            isPlaybackSuppressed = true;
            return;
        }
        if (!isPlaybackSuppressed)
        {
            return;
        }
        bool isEmfRecord = (int)recordType >= 1 && (int)recordType <= 122;
        if (isEmfRecord)
        {
            PlayRawRecord(recordType, flags, dataSize, recordData, callbackData);
        }
        else
        {
            isPlaybackSuppressed = false;
        }
    }

    /// <summary>
    /// Copies the player's page unit and scale onto the canvas, but skips the default values (the
    /// Display unit, scale 1), so in that case the canvas keeps whatever it already has.
    /// </summary>
    private void ReadHeader(byte[] buffer, int flags)
    {
        if (GetPageUnit() != GraphicsUnit.Display)
        {
            GetCanvas().SetPageUnit(GetPageUnit());
        }
        if (GetPageScale() != 1f)
        {
            GetCanvas().SetPageScale(GetPageScale());
        }
    }

    /// <summary>
    /// Reads the EMF header bounds, normalizes them, works out the scale from header size to target
    /// size, sets the canvas viewport and starts canvas playback. Example: with canvas bounds 200
    /// by 100 and header bounds (10, 20, 99, 49), the bounds become (0, 0, 100, 50), the scale is
    /// (2, 2), the offset is (-8, -18), and SetViewport receives those.
    /// </summary>
    private void ReadEmfHeader(byte[] buffer)
    {
        if (buffer == null)
        {
            throw new ArgumentNullException("buffer");
        }
        int intSize = RecordRendererBase.IntSize;
        int index = 0;
        Rectangle bounds = ReadRectangle(buffer, ref index);
        ReadRectangle(buffer, ref index);
        for (int i = 0; i < 10; i++)
        {
            BitConverter.ToInt32(buffer, index);
            index += intSize;
        }
        // origin keeps the top-left corner of the bounds. When it is non-zero, the size grows by
        // one in each direction and the rectangle moves to (0, 0); the scales below then compare
        // sizes, while origin still drives the offset.
        PointF origin = bounds.Location;
        if (origin != PointF.Empty)
        {
            bounds.Width += 1;
            bounds.Height += 1;
            bounds.Location = Point.Empty;
        }

        SizeF size;
        // In nested playback the header's own size is the target, which makes both scales below
        // come out as 1; otherwise the canvas bounds are the target.
        if (GetCanvas().IsNestedPlayback())
        {
            size = bounds.Size;
        }
        else
        {
            size = GetCanvas().GetBounds().Size;
        }

        // Each scale is 1 when the sizes already match, otherwise target over source. The vertical
        // test adds origin.Y to the target height before comparing, so with a non-zero vertical
        // origin the division runs even for equal heights, and it still yields 1.
        float scaleX = size.Width == bounds.Width ? 1f : size.Width / bounds.Width;
        float scaleY = size.Height + origin.Y == bounds.Height ? 1f : size.Height / bounds.Height;
        PointF offset = PointF.Empty;
        // The offset moves the content left and up by its origin, less 2 units in each direction;
        // it stays (0, 0) when the bounds already start at the origin.
        if (origin != PointF.Empty)
        {
            offset = new PointF(-origin.X + 2f, -origin.Y + 2f);
        }
        // The viewport is set only when both origin coordinates are non-negative; with a negative
        // origin the canvas keeps its current viewport, but playback still begins.
        if (origin.X >= 0f && origin.Y >= 0f)
        {
            GetCanvas().SetViewport(offset, new SizeF(scaleX, scaleY));
        }
        BeginPlayback();
    }

    private void BeginPlayback()
    {
        GetCanvas().BeginPlayback();
    }

    private void EndOfFile()
    {
        GetCanvas().EndPlayback();
    }

    /// <summary>
    /// Opens a canvas container that maps srcRect onto destRect in the unit held by the whole flags
    /// value. It is stored in the registry under the stack index that the matching EndContainer
    /// record carries. Layout: destination rectangle and source rectangle, four floats each, then
    /// the stack index. During nested playback the record is skipped, as EndContainer is.
    /// </summary>
    private void BeginContainer(byte[] buffer, int flags)
    {
        if (GetCanvas().IsNestedPlayback())
        {
            return;
        }
        if (buffer == null)
        {
            throw new ArgumentNullException("buffer");
        }
        int index = 0;
        int floatSize = RecordRendererBase.FloatSize;
        RectangleF destRect = ReadRectangleF(buffer, ref index, floatSize);
        RectangleF srcRect = ReadRectangleF(buffer, ref index, floatSize);
        GraphicsUnit unit = (GraphicsUnit)flags;
        GraphicsContainer container = GetCanvas().BeginContainer(destRect, srcRect, unit);
        // ReadInt32 does not advance index; that causes no problem here only because the stack
        // index is the last field read.
        int stackIndex = ReadInt32(buffer, ref index);
        Registry.AddState(stackIndex, container);
    }

    /// <summary>
    /// Opens a container with no rectangle mapping and files it under the stack index, which is the
    /// record's only field, for EndContainer to take back.
    /// </summary>
    private void BeginContainerNoParams(byte[] buffer)
    {
        if (buffer == null)
        {
            throw new ArgumentNullException("buffer");
        }
        GraphicsContainer container = GetCanvas().BeginContainer();
        int index = 0;
        int stackIndex = ReadInt32(buffer, ref index);
        Registry.AddState(stackIndex, container);
    }

    /// <summary>
    /// Takes the entry stored under the stack index at offset 0 and ends it as a container. The as
    /// cast turns an entry of another kind, such as a GraphicsState saved by Save under the same
    /// index, into null before it reaches the canvas.
    /// </summary>
    private void EndContainer(byte[] buffer)
    {
        if (GetCanvas().IsNestedPlayback())
        {
            return;
        }
        if (buffer == null)
        {
            throw new ArgumentNullException("buffer");
        }
        int stackIndex = BitConverter.ToInt32(buffer, 0);
        GraphicsContainer container = Registry.TakeState(stackIndex) as GraphicsContainer;
        GetCanvas().EndContainer(container);
    }

    /// <summary>
    /// Clears the canvas to the color in the first four bytes, decoded by ReadColor.
    /// </summary>
    private void Clear(byte[] buffer)
    {
        if (buffer == null)
        {
            throw new ArgumentNullException("buffer");
        }
        int index = 0;
        Color color = ReadColor(buffer, ref index);
        GetCanvas().Clear(color);
    }

    /// <summary>
    /// Layout: start angle and sweep angle as floats, then the bounding rectangle, whose coordinate
    /// width follows flag bit 0x4000 through GetPointSize. The pen comes from the registry id in
    /// the low byte of the flags; if none is registered there, nothing is drawn.
    /// </summary>
    private void DrawArc(byte[] buffer, int flags)
    {
        if (buffer == null)
        {
            throw new ArgumentNullException("buffer");
        }
        Pen pen = Registry.GetObject(GetObjectId(flags)) as Pen;
        if (pen == null)
        {
            return;
        }
        int dataSize = RecordRendererBase.FloatSize;
        int index = 0;
        float startAngle = ReadSingle(buffer, index, dataSize);
        index += dataSize;
        float sweepAngle = ReadSingle(buffer, index, dataSize);
        index += dataSize;
        dataSize = GetPointSize(flags);
        RectangleF rectangle = ReadRectangleF(buffer, ref index, dataSize);
        GetCanvas().DrawArc(pen, rectangle, startAngle, sweepAngle);
    }

    /// <summary>
    /// Layout: point count, then that many points at the width GetPointSize gives. Nothing is drawn
    /// without a pen under the flags id.
    /// </summary>
    private void DrawBeziers(byte[] buffer, int flags)
    {
        if (buffer == null)
        {
            throw new ArgumentNullException("buffer");
        }
        Pen pen = Registry.GetObject(GetObjectId(flags)) as Pen;
        if (pen == null)
        {
            return;
        }
        int startIndex = 0;
        int dataSize = RecordRendererBase.IntSize;
        int count = BitConverter.ToInt32(buffer, startIndex);
        startIndex += dataSize;
        int pointDataSize = GetPointSize(flags);
        PointF[] points = ReadPoints(buffer, ref startIndex, count, pointDataSize);
        GetCanvas().DrawBeziers(pen, points);
    }

    /// <summary>
    /// Layout: tension, point count, points. The tension is read at IntSize width, and the fill
    /// mode passed is always Winding whatever the flags hold. There is no buffer or pen check here,
    /// so a failure ends in the catch of OnPlayRecord.
    /// </summary>
    private void DrawClosedCurve(byte[] buffer, int flags)
    {
        Pen pen = Registry.GetObject(GetObjectId(flags)) as Pen;
        int startIndex = 0;
        float tension = ReadSingle(buffer, startIndex, RecordRendererBase.IntSize);
        startIndex += RecordRendererBase.IntSize;
        int pointCount = BitConverter.ToInt32(buffer, startIndex);
        startIndex += RecordRendererBase.IntSize;
        PointF[] pointsArray = ReadPoints(buffer, ref startIndex, pointCount, GetPointSize(flags));
        PdfFillMode fillMode = PdfFillMode.Winding;
        GetCanvas().DrawClosedCurve(pen, pointsArray, tension, fillMode);
    }

    /// <summary>
    /// Layout: tension, offset, a third float that is skipped, point count, points. The offset is
    /// truncated to an int. Points of currentPath, the cap path saved by the last ReadPen that had
    /// a custom end cap, are passed along with the curve.
    /// </summary>
    private void DrawCurve(byte[] buffer, int flags)
    {
        if (buffer == null)
        {
            throw new ArgumentNullException("buffer");
        }
        int intSize = RecordRendererBase.IntSize;
        Pen pen = Registry.GetObject(GetObjectId(flags)) as Pen;
        int startIndex = 0;
        float tension = ReadSingle(buffer, startIndex, intSize);
        startIndex += intSize;
        float offset = ReadSingle(buffer, startIndex, intSize);
        startIndex += intSize;
        ReadSingle(buffer, startIndex, intSize);
        startIndex += intSize;
        int count = BitConverter.ToInt32(buffer, startIndex);
        startIndex += intSize;
        PointF[] points = ReadPoints(buffer, ref startIndex, count, GetPointSize(flags));
        PointF[] pathPoints = null;
        if (currentPath != null)
        {
            pathPoints = currentPath.PathPoints;
        }
        GetCanvas().DrawCurve(pen, points, pathPoints, (int)offset, 1, tension);
    }

    /// <summary>
    /// Draws the ellipse bounded by the rectangle, whose coordinate width comes from GetPointSize;
    /// it is skipped when no pen is registered under the flags id.
    /// </summary>
    private void DrawEllipse(byte[] buffer, int flags)
    {
        if (buffer == null)
        {
            throw new ArgumentNullException("buffer");
        }
        Pen pen = Registry.GetObject(GetObjectId(flags)) as Pen;
        if (pen == null)
        {
            return;
        }
        int startIndex = 0;
        int buffDataSize = GetPointSize(flags);
        RectangleF rectangle = ReadRectangleF(buffer, ref startIndex, buffDataSize);
        GetCanvas().DrawEllipse(pen, rectangle);
    }

    /// <summary>
    /// Layout: image attributes id, source unit, source rectangle as floats, then the destination
    /// rectangle at the width GetPointSize gives. The image comes from the flags id. When
    /// ConvertImageToStream returns a stream, the re-encoded copy is drawn; otherwise the
    /// registered image is drawn directly.
    /// </summary>
    private void DrawImage(byte[] buffer, int flags)
    {
        if (buffer == null)
        {
            throw new ArgumentNullException("buffer");
        }
        Image image = Registry.GetObject(GetObjectId(flags)) as Image;
        if (image == null)
        {
            return;
        }
        int index = 0;
        int dwDataSize = RecordRendererBase.IntSize;
        int imageAttributesID = BitConverter.ToInt32(buffer, index);
        if (imageAttributesID >= 0)
        {
            Registry.GetObject(imageAttributesID);
        }
        index += dwDataSize;
        GraphicsUnit sourceUnit = (GraphicsUnit)BitConverter.ToInt32(buffer, index);
        index += dwDataSize;
        RectangleF srcRect = ReadRectangleF(buffer, ref index, RecordRendererBase.FloatSize);
        RectangleF destRect = ReadRectangleF(buffer, ref index, GetPointSize(flags));
        MemoryStream stream = ConvertImageToStream(image);
        if (stream == null)
        {
            GetCanvas().DrawImage(image, destRect, srcRect, sourceUnit);
            return;
        }
        // An image loaded with Image.FromStream needs its stream open for its whole life, so the
        // copy is disposed before the stream.
        Image converted = Image.FromStream(stream);
        GetCanvas().DrawImage(converted, destRect, srcRect, sourceUnit);
        converted.Dispose();
        stream.Dispose();
    }

    /// <summary>
    /// Like DrawImage, but after the source rectangle comes a point count and that many destination
    /// points. Image attributes registered under a non-negative id are passed to the canvas; a
    /// negative id means none.
    /// </summary>
    private void DrawImagePoints(byte[] buffer, int flags)
    {
        if (buffer == null)
        {
            throw new ArgumentNullException("buffer");
        }
        Image image = Registry.GetObject(GetObjectId(flags)) as Image;
        if (image == null)
        {
            return;
        }
        int startIndex = 0;
        int sizeBuffer = RecordRendererBase.IntSize;
        int imageAttributesID = BitConverter.ToInt32(buffer, startIndex);
        startIndex += sizeBuffer;
        ImageAttributes imageAtt = null;
        if (imageAttributesID >= 0)
        {
            imageAtt = Registry.GetObject(imageAttributesID) as ImageAttributes;
        }
        GraphicsUnit sourceUnit = (GraphicsUnit)BitConverter.ToInt32(buffer, startIndex);
        startIndex += sizeBuffer;
        RectangleF rect = ReadRectangleF(buffer, ref startIndex, RecordRendererBase.FloatSize);
        int count = BitConverter.ToInt32(buffer, startIndex);
        startIndex += sizeBuffer;
        PointF[] points = ReadPoints(buffer, ref startIndex, count, GetPointSize(flags));
        MemoryStream stream = ConvertImageToStream(image);
        if (stream == null)
        {
            GetCanvas().DrawImage(image, points, rect, sourceUnit, imageAtt);
            return;
        }
        Image converted = Image.FromStream(stream);
        GetCanvas().DrawImage(converted, points, rect, sourceUnit, imageAtt);
        converted.Dispose();
        stream.Dispose();
    }

    /// <summary>
    /// Layout: point count, then points; draws the connected lines with the pen registered under
    /// the flags id, or nothing when none is there.
    /// </summary>
    private void DrawLines(byte[] buffer, int flags)
    {
        if (buffer == null)
        {
            throw new ArgumentNullException("buffer");
        }
        Pen pen = Registry.GetObject(GetObjectId(flags)) as Pen;
        if (pen == null)
        {
            return;
        }
        int startIndex = 0;
        int pointsSize = BitConverter.ToInt32(buffer, startIndex);
        startIndex += RecordRendererBase.IntSize;
        PointF[] points = ReadPoints(buffer, ref startIndex, pointsSize, GetPointSize(flags));
        GetCanvas().DrawLines(pen, points);
    }

    /// <summary>
    /// Unlike the other draw records, the pen id is the first int of the buffer and the flags id
    /// names the path; both must be registered for anything to be drawn.
    /// </summary>
    private void DrawPath(byte[] buffer, int flags)
    {
        if (buffer == null)
        {
            throw new ArgumentNullException("buffer");
        }
        int penIndex = BitConverter.ToInt32(buffer, 0);
        Pen pen = Registry.GetObject(penIndex) as Pen;
        GraphicsPath path = Registry.GetObject(GetObjectId(flags)) as GraphicsPath;
        if (pen != null && path != null)
        {
            GetCanvas().DrawPath(pen, path);
        }
    }

    /// <summary>
    /// Same angle-and-rectangle layout as DrawArc; the pie outline is drawn with the registered
    /// pen.
    /// </summary>
    private void DrawPie(byte[] buffer, int flags)
    {
        if (buffer == null)
        {
            throw new ArgumentNullException("buffer");
        }
        Pen pen = Registry.GetObject(GetObjectId(flags)) as Pen;
        if (pen == null)
        {
            return;
        }
        int startIndex = 0;
        int dataSize = RecordRendererBase.FloatSize;
        float startAngle = ReadSingle(buffer, startIndex, dataSize);
        startIndex += dataSize;
        float sweepAngle = ReadSingle(buffer, startIndex, dataSize);
        startIndex += dataSize;
        dataSize = GetPointSize(flags);
        RectangleF rectangle = ReadRectangleF(buffer, ref startIndex, dataSize);
        GetCanvas().DrawPie(pen, rectangle, startAngle, sweepAngle);
    }

    /// <summary>
    /// Layout: rectangle count, then that many rectangles at the width GetPointSize gives, all
    /// drawn in one canvas call. A negative count makes the array allocation throw, and
    /// OnPlayRecord absorbs it.
    /// </summary>
    private void DrawRects(byte[] buffer, int flags)
    {
        if (buffer == null)
        {
            throw new ArgumentNullException("buffer");
        }
        Pen pen = Registry.GetObject(GetObjectId(flags)) as Pen;
        if (pen == null)
        {
            return;
        }
        int startIndex = 0;
        int count = BitConverter.ToInt32(buffer, startIndex);
        startIndex += RecordRendererBase.IntSize;
        int pointDataSize = GetPointSize(flags);
        RectangleF[] rectangles = new RectangleF[count];
        for (int i = 0; i < count; i++)
        {
            RectangleF rect = ReadRectangleF(buffer, ref startIndex, pointDataSize);
            rectangles[i] = rect;
        }
        GetCanvas().DrawRectangles(pen, rectangles);
    }

    /// <summary>
    /// Draws a string record. Layout: brush (an inline color or a brush id, per flag bit 0x8000),
    /// format id, character count, layout rectangle as floats, then the UTF-16 text. Before
    /// drawing, the font may be replaced, either by an embedded font from the canvas or by a fixed
    /// fallback font, with AdjustBaseline shifting the layout. Text that ContainsDevanagari accepts
    /// is drawn as a filled path; otherwise it goes to the canvas DrawString, with or without the
    /// format.
    /// </summary>
    private void DrawText(byte[] buffer, int flags)
    {
        if (buffer == null)
        {
            throw new ArgumentNullException("buffer");
        }
        int index = 0;
        int floatSize = RecordRendererBase.FloatSize;
        bool isComplexScript = false;
        Font font = Registry.GetFont(GetObjectId(flags));
        bool ownsBrush;
        Brush brush = ReadBrush(buffer, ref index, flags, out ownsBrush);
        // Reset for every record; FindEmbeddedFont sets it back to true when an embedded font
        // replaces the recorded one.
        GetCanvas().SetFontReplaced(false);
        int formatId = BitConverter.ToInt32(buffer, index);
        index += RecordRendererBase.IntSize;
        StringFormat format = null;
        // A negative format id means no format, and an id holding no StringFormat in the registry
        // also leaves format null.
        if (formatId >= 0)
        {
            format = Registry.GetObject(formatId) as StringFormat;
        }
        int length = BitConverter.ToInt32(buffer, index);
        index += RecordRendererBase.IntSize;
        RectangleF layout = ReadRectangleF(buffer, ref index, floatSize);
        // length counts UTF-16 code units, so the text spans length * 2 bytes starting right after
        // the rectangle.
        string text = new string(Encoding.Unicode.GetChars(buffer, index, length * 2));

        // Only text accepted by FontNameValidator reaches the PdfTrueTypeFont test. When
        // GetLineInFont returns false, a right-to-left format switches straight to the fallback
        // font. Otherwise a font whose name matches the fixed name tested first tries embedded
        // fonts, and falls back only when none is found.
        if (FontNameValidator.IsSupported(text))
        {
            PdfFontBase pdfFont = new PdfTrueTypeFont(font);
            if (!pdfFont.GetLineInFont(text))
            {
                if (format != null && (format.FormatFlags & StringFormatFlags.DirectionRightToLeft) != 0)
                {
                    // The clone keeps the recorded font's metrics for AdjustBaseline after the
                    // font variable is replaced; it is disposed once the shift has been applied.
                    Font original = font.Clone() as Font;
                    font = new Font("", font.Size, font.Style);
                    AdjustBaseline(original, font, ref layout);
                    original.Dispose();
                }
                else if (font.Name.ToLower().Equals(""))
                {
                    // Embedded fonts are keyed by the lowercased original font name, tried first
                    // with the canvas style suffix for the font's style and then without it, so a
                    // styled face takes precedence over the plain one.
                    string fontName = font.OriginalFontName.ToLowerInvariant();
                    string styledName = string.Concat(fontName, GetCanvas().GetStyleSuffix(font.Style));
                    Font embedded = FindEmbeddedFont(styledName, font) ?? FindEmbeddedFont(fontName, font);
                    if (embedded != null)
                    {
                        font = embedded;
                    }
                    else
                    {
                        Font original = font.Clone() as Font;
                        font = new Font("", font.Size, font.Style);
                        AdjustBaseline(original, font, ref layout);
                        original.Dispose();
                    }
                }
            }
            // Tested only inside this branch, so text that FontNameValidator does not accept is
            // never drawn as a path.
            isComplexScript = ContainsDevanagari(text);
        }

        // Runs after the branch above for every string whose current font name matches the fixed
        // name, so it also sees any font that branch replaced, and repeats the embedded lookup and
        // fallback.
        if (font.Name.ToLower().Equals(""))
        {
            string fontName = font.OriginalFontName.ToLowerInvariant();
            string styledName = string.Concat(fontName, GetCanvas().GetStyleSuffix(font.Style));
            Font embedded = FindEmbeddedFont(styledName, font) ?? FindEmbeddedFont(fontName, font);
            if (embedded != null)
            {
                font = embedded;
            }
            else
            {
                using (Font original = font.Clone() as Font)
                {
                    font = new Font("", font.Size, font.Style);
                    AdjustBaseline(original, font, ref layout);
                    SizeF originalSize = MeasureString2(text, original, null);
                    SizeF newSize = MeasureString2(text, font, null);
                    // When the fallback font is bold and the text measures more than 0.75 points
                    // wider than with the recorded font, the size drops by 0.01 per step,
                    // measuring again each time, until the gap falls below 0.75. Example: if each
                    // 0.01 of size changes the width by 0.02 points, a gap of 1.2 takes 23 steps
                    // to reach 0.74.
                    if ((font.Style & FontStyle.Bold) == FontStyle.Bold && newSize.Width - originalSize.Width > 0.75)
                    {
                        float fontSize = font.Size;
                        while (newSize.Width - originalSize.Width >= 0.75)
                        {
                            fontSize -= 0.01f;
                            font = new Font(font.Name, fontSize, font.Style);
                            newSize = MeasureString2(text, font, null);
                        }
                    }
                }
            }
        }

        // The path is built from the font family, style and size with the layout rectangle and
        // format, then filled with the brush; the temporary path is disposed after the fill.
        if (isComplexScript)
        {
            GraphicsPath path = new GraphicsPath();
            path.AddString(text, font.FontFamily, (int)font.Style, font.Size, layout, format);
            GetCanvas().FillPath(brush, path);
            path.Dispose();
        }
        else if (format != null && font != null && IsValidRectangle(layout))
        {
            // Text is drawn only when a font is present and no component of the layout rectangle
            // is NaN; with a format, the canvas lays the text out in the rectangle.
            GetCanvas().DrawString(text, font, brush, layout, format);
        }
        else if (font != null && IsValidRectangle(layout))
        {
            // For a zero-size layout with the fixed-name font, the font grows by 0.5 until its
            // PDF-measured height reaches the starting font's height. measured is not recomputed,
            // so measured.Height minus extra always equals that starting font.Height. Example: a
            // starting height of 20 with a PDF height of 18 at size 10 tries 10.5, 11 and so on
            // until the PDF height is at least 20.
            if (layout.Width == 0f && layout.Height == 0f && font.Name.ToLower().Equals(""))
            {
                using (Bitmap bitmap = new Bitmap(1, 1))
                {
                    using (Graphics graphics = Graphics.FromImage(bitmap))
                    {
                        SizeF measured = graphics.MeasureString(text, font);
                        SizeF pdfSize = new PdfTrueTypeFont(font).MeasureString(text);
                        float extra = measured.Height - font.Height;
                        while (measured.Height - extra > pdfSize.Height)
                        {
                            float fontSize = font.Size + 0.5f;
                            font = new Font(font.Name, fontSize, font.Style);
                            pdfSize = new PdfTrueTypeFont(font).MeasureString(text);
                        }
                    }
                }
            }
            GetCanvas().DrawString(text, font, brush, layout);
        }

        // Only an inline-color brush created for this record is disposed; brushes from the
        // registry stay alive for later records.
        if (ownsBrush)
        {
            brush.Dispose();
        }
    }

    /// <summary>
    /// Looks up a font the canvas holds as embedded under key and returns a new Font from the first
    /// family of its private collection, at the recorded size and style, marking the canvas font as
    /// replaced. Returns null when the canvas has no embedded fonts or none under key.
    /// </summary>
    private Font FindEmbeddedFont(string key, Font font)
    {
        var fonts = GetCanvas().GetEmbeddedFonts();
        if (fonts.Count <= 0 || !fonts.ContainsKey(key))
        {
            return null;
        }
        CachedFontEntry entry = fonts[key];
        PrivateFontCollection collection = entry.GetFontCollection();
        Font embedded = new Font(collection.Families[0], font.Size, font.Style);
        GetCanvas().SetFontReplaced(true);
        return embedded;
    }

    /// <summary>
    /// Measures text by asking GDI+ for the bounds of one character range that covers the whole
    /// string, on a 96-DPI 1-by-1 bitmap with page unit Point, inside an effectively unbounded
    /// rectangle. Returns SizeF.Empty for null or empty text. A format supplied by the caller is
    /// kept and gets this measurable range set on it; a format created here is disposed.
    /// </summary>
    internal SizeF MeasureString2(string text, Font font, StringFormat format)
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
                // The left offset X is added to the width twice, so the result counts that offset
                // on both sides of the text. Example: X 1.5 and width 40 give a width of 43.
                bounds.Width += 2f * bounds.X;
                regions[0].Dispose();
            }
        }
        if (ownsFormat)
        {
            format.Dispose();
        }
        return bounds.Size;
    }

    /// <summary>
    /// A copy of GenericTypographic that measures trailing spaces, does not clip and trims at word
    /// boundaries; MeasureString2 owns and disposes it.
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
    /// Moves layout.Y by the recorded font's ascent minus the replacement's ascent, each taken as
    /// font height times ascent over metric height, so the replacement's baseline lands where the
    /// recorded one was. Example: height 12 with ratio 0.8 (9.6) against height 12 with ratio 0.75
    /// (9) moves Y down by 0.6.
    /// </summary>
    private void AdjustBaseline(Font original, Font replacement, ref RectangleF layout)
    {
        PdfFontBase originalFont = new PdfTrueTypeFont(original);
        PdfFontBase replacementFont = new PdfTrueTypeFont(replacement);
        layout.Y += originalFont.Height * (originalFont.Metrics.Ascent / originalFont.Metrics.Height)
            - replacementFont.Height * (replacementFont.Metrics.Ascent / replacementFont.Metrics.Height);
    }

    /// <summary>
    /// Draws a driver string record glyph by glyph. Layout: brush (inline color or id), two skipped
    /// ints, glyph count, the glyphs as UTF-16 units, then one position per glyph. Each glyph is
    /// drawn in a zero-size layout at its position, raised by the font size in points. There is no
    /// buffer check; a missing font fails on SizeInPoints, and OnPlayRecord's catch drops the
    /// record.
    /// </summary>
    private void DrawString(byte[] buffer, int flags)
    {
        Font font = Registry.GetFont(GetObjectId(flags));
        int index = 0;
        int pointSize = RecordRendererBase.FloatSize;
        bool ownsBrush;
        Brush brush = ReadBrush(buffer, ref index, flags, out ownsBrush);
        BitConverter.ToInt32(buffer, index);
        index += RecordRendererBase.IntSize;
        BitConverter.ToInt32(buffer, index);
        index += RecordRendererBase.IntSize;
        int glyphCount = BitConverter.ToInt32(buffer, index);
        index += RecordRendererBase.IntSize;
        char[] glyphs = Encoding.Unicode.GetChars(buffer, index, glyphCount * 2);
        index += glyphCount * 2;
        foreach (char glyph in glyphs)
        {
            PointF position = ReadPoint(buffer, ref index, pointSize);
            RectangleF layout = new RectangleF(position.X, position.Y - font.SizeInPoints, 0f, 0f);
            GetCanvas().DrawString(glyph.ToString(), font, brush, layout);
        }
        if (ownsBrush)
        {
            brush.Dispose();
        }
    }

    /// <summary>
    /// Layout: brush, tension, point count, points. The fill mode comes from flag bit 0x2000
    /// through GetFillMode, whereas DrawClosedCurve always passes Winding.
    /// </summary>
    private void FillClosedCurve(byte[] buffer, int flags)
    {
        FillMode fillMode = GetFillMode(flags);
        int index = 0;
        Brush brush = ReadBrush(buffer, ref index, flags);
        float tension = ReadSingle(buffer, index, RecordRendererBase.FloatSize);
        index += RecordRendererBase.FloatSize;
        int count = BitConverter.ToInt32(buffer, index);
        index += RecordRendererBase.IntSize;
        int pointSize = GetPointSize(flags);
        PointF[] points = ReadPoints(buffer, ref index, count, pointSize);
        GetCanvas().FillClosedCurve(brush, points, fillMode, tension);
    }

    /// <summary>
    /// Layout: brush, then the bounding rectangle at the width GetPointSize gives.
    /// </summary>
    private void FillEllipse(byte[] buffer, int flags)
    {
        if (buffer == null)
        {
            throw new ArgumentNullException("buffer");
        }
        int startIndex = 0;
        Brush brush = ReadBrush(buffer, ref startIndex, flags);
        int pointSize = GetPointSize(flags);
        RectangleF rectangle = ReadRectangleF(buffer, ref startIndex, pointSize);
        GetCanvas().FillEllipse(brush, rectangle);
    }

    /// <summary>
    /// The path comes from the flags id and the brush from the buffer; the brush is read even when
    /// no path is registered, and then nothing is filled.
    /// </summary>
    private void FillPath(byte[] buffer, int flags)
    {
        if (buffer == null)
        {
            throw new ArgumentNullException("buffer");
        }
        GraphicsPath path = Registry.GetObject(GetObjectId(flags)) as GraphicsPath;
        int index = 0;
        Brush brush = ReadBrush(buffer, ref index, flags);
        if (path != null)
        {
            GetCanvas().FillPath(brush, path);
        }
    }

    /// <summary>
    /// After the brush, the same angle-and-rectangle layout as DrawArc; the rectangle reaches the
    /// canvas as four separate values.
    /// </summary>
    private void FillPie(byte[] buffer, int flags)
    {
        if (buffer == null)
        {
            throw new ArgumentNullException("buffer");
        }
        int index = 0;
        Brush brush = ReadBrush(buffer, ref index, flags);
        int dataSize = RecordRendererBase.FloatSize;
        float startAngle = ReadSingle(buffer, index, dataSize);
        index += dataSize;
        float sweepAngle = ReadSingle(buffer, index, dataSize);
        index += dataSize;
        dataSize = GetPointSize(flags);
        RectangleF rect = ReadRectangleF(buffer, ref index, dataSize);
        GetCanvas().FillPie(brush, rect.X, rect.Y, rect.Width, rect.Height, startAngle, sweepAngle);
    }

    /// <summary>
    /// Layout: brush, point count, then points at the width GetPointSize gives.
    /// </summary>
    private void FillPolygon(byte[] buffer, int flags)
    {
        if (buffer == null)
        {
            throw new ArgumentNullException("buffer");
        }
        int index = 0;
        Brush brush = ReadBrush(buffer, ref index, flags);
        int count = BitConverter.ToInt32(buffer, index);
        index += RecordRendererBase.IntSize;
        int pointSize = GetPointSize(flags);
        PointF[] points = ReadPoints(buffer, ref index, count, pointSize);
        GetCanvas().FillPolygon(brush, points);
    }

    /// <summary>
    /// Layout: brush, rectangle count, rectangles. While isActive holds, each record is tested: a
    /// brush that is not solid, or a solid one with a red, green or blue channel of exactly 255,
    /// clears isActive and skips this one record. A solid brush with no channel at 255 is drawn and
    /// keeps the test on for the next record. Once the flag is cleared, every later FillRects is
    /// drawn. Example: a first record in white is skipped and all after it are drawn.
    /// </summary>
    private void FillRects(byte[] buffer, int flags)
    {
        if (buffer == null)
        {
            throw new ArgumentNullException("buffer");
        }
        int index = 0;
        Brush brush = ReadBrush(buffer, ref index, flags);
        int count = BitConverter.ToInt32(buffer, index);
        index += RecordRendererBase.IntSize;
        int pointSize = GetPointSize(flags);
        RectangleF[] rectangles = new RectangleF[count];
        for (int i = 0; i < count; i++)
        {
            RectangleF rect = ReadRectangleF(buffer, ref index, pointSize);
            rectangles[i] = rect;
        }
        if (isActive)
        {
            SolidBrush solidBrush = brush as SolidBrush;
            if (solidBrush == null
                || solidBrush.Color.R == 255
                || solidBrush.Color.G == 255
                || solidBrush.Color.B == 255)
            {
                isActive = false;
                return;
            }
        }
        GetCanvas().FillRectangles(brush, rectangles);
    }

    /// <summary>
    /// The brush comes first in the buffer and the region from the flags id; nothing is drawn when
    /// no Region is registered there.
    /// </summary>
    private void FillRegion(byte[] buffer, int flags)
    {
        if (buffer == null)
        {
            throw new ArgumentNullException("buffer");
        }
        int index = 0;
        Brush brush = ReadBrush(buffer, ref index, flags);
        Region region = Registry.GetObject(GetObjectId(flags)) as Region;
        if (region != null)
        {
            GetCanvas().FillRegion(brush, region);
        }
    }

    /// <summary>
    /// Multiplies the canvas transform by the six-float matrix, appended or prepended according to
    /// flag bit 0x2000.
    /// </summary>
    private void MultiplyWorldTransform(byte[] buffer, int flags)
    {
        if (buffer == null)
        {
            throw new ArgumentNullException("buffer");
        }
        int startIndex = 0;
        Matrix matrix = ReadMatrix(buffer, ref startIndex, RecordRendererBase.FloatSize);
        MatrixOrder order = GetMatrixOrder(flags);
        GetCanvas().MultiplyTransform(matrix, order);
    }

    /// <summary>
    /// Parses an object definition and stores it under the flags id, replacing any earlier object
    /// with that id. The object type is the flags value masked with 0xFF00, compared directly
    /// against ObjectType. A type with no case, or a parser that returns null, leaves the registry
    /// as it was. Example: flags 0x0205 give the masked value 0x0200 and id 5.
    /// </summary>
    private void ReadObject(byte[] buffer, int flags)
    {
        if (buffer == null)
        {
            throw new ArgumentNullException("buffer");
        }
        ObjectType objectType = (ObjectType)(flags & 0xFF00);
        int objectId = GetObjectId(flags);
        int index = 0;
        object value = null;
        switch (objectType)
        {
            case ObjectType.Brush:
                value = ReadBrushObject(buffer, ref index);
                break;
            case ObjectType.Pen:
                value = ReadPen(buffer, ref index);
                break;
            case ObjectType.Path:
                value = ReadPath(buffer, ref index);
                break;
            case ObjectType.Region:
                value = ReadRegion(buffer, ref index);
                break;
            case ObjectType.Image:
                value = ReadImage(buffer, ref index);
                break;
            case ObjectType.Font:
                value = ReadFont(buffer, ref index);
                break;
            case ObjectType.StringFormat:
                value = ReadStringFormat(buffer, ref index);
                break;
        }
        if (value != null)
        {
            Registry.SetObject(objectId, value);
        }
    }

    /// <summary>
    /// Shifts the clip by two float offsets, x first, then y.
    /// </summary>
    private void OffsetClip(byte[] buffer)
    {
        if (buffer == null)
        {
            throw new ArgumentNullException("buffer");
        }
        int index = 0;
        int dataSize = RecordRendererBase.FloatSize;
        float x = ReadSingle(buffer, index, dataSize);
        index += dataSize;
        float y = ReadSingle(buffer, index, dataSize);
        index += dataSize;
        GetCanvas().OffsetClip(x, y);
    }

    private void ResetClip(byte[] buffer)
    {
        if (buffer == null)
        {
            throw new ArgumentNullException("buffer");
        }
        GetCanvas().ResetClip();
    }

    private void ResetWorldTransform(byte[] buffer)
    {
        if (buffer == null)
        {
            throw new ArgumentNullException("buffer");
        }
        GetCanvas().ResetTransform();
    }

    /// <summary>
    /// Takes the entry stored by Save under the index at offset 0 and restores it; an entry of
    /// another kind, such as a container, becomes null through the as cast before it reaches the
    /// canvas.
    /// </summary>
    private void Restore(byte[] buffer)
    {
        if (buffer == null)
        {
            throw new ArgumentNullException("buffer");
        }
        int index = BitConverter.ToInt32(buffer, 0);
        GraphicsState state = Registry.TakeState(index) as GraphicsState;
        GetCanvas().Restore(state);
    }

    /// <summary>
    /// Rotates by the float at offset 0, appended or prepended according to flag bit 0x2000.
    /// </summary>
    private void RotateWorldTransform(byte[] buffer, int flags)
    {
        if (buffer == null)
        {
            throw new ArgumentNullException("buffer");
        }
        float angle = ReadSingle(buffer, 0, RecordRendererBase.FloatSize);
        MatrixOrder order = GetMatrixOrder(flags);
        GetCanvas().RotateTransform(angle, order);
    }

    /// <summary>
    /// Saves the canvas state and files it under the stack index at offset 0, for Restore to take
    /// back.
    /// </summary>
    private void Save(byte[] buffer)
    {
        if (buffer == null)
        {
            throw new ArgumentNullException("buffer");
        }
        int position = BitConverter.ToInt32(buffer, 0);
        Registry.AddState(position, GetCanvas().Save());
    }

    /// <summary>
    /// Scales by two floats, x then y, appended or prepended according to flag bit 0x2000.
    /// </summary>
    private void ScaleWorldTransform(byte[] buffer, int flags)
    {
        if (buffer == null)
        {
            throw new ArgumentNullException("buffer");
        }
        int index = 0;
        int dataSize = RecordRendererBase.FloatSize;
        float scaleX = ReadSingle(buffer, index, dataSize);
        index += dataSize;
        float scaleY = ReadSingle(buffer, index, dataSize);
        index += dataSize;
        MatrixOrder order = GetMatrixOrder(flags);
        GetCanvas().ScaleTransform(scaleX, scaleY, order);
    }

    /// <summary>
    /// Sets the clip from the path registered under the flags id, combined by the mode in bits 8 to
    /// 15 of the flags. The finally block disposes the path whether or not SetClip throws. Without
    /// a registered path the clip is left unchanged.
    /// </summary>
    private void SetClipPath(byte[] buffer, int flags)
    {
        if (buffer == null)
        {
            throw new ArgumentNullException("buffer");
        }
        CombineMode combineMode = GetCombineMode(flags);
        GraphicsPath path = Registry.GetObject(GetObjectId(flags)) as GraphicsPath;
        try
        {
            if (path != null)
            {
                GetCanvas().SetClip(path, combineMode);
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

    /// <summary>
    /// The clip rectangle is four floats, combined by the mode in bits 8 to 15 of the flags.
    /// </summary>
    private void SetClipRect(byte[] buffer, int flags)
    {
        if (buffer == null)
        {
            throw new ArgumentNullException("buffer");
        }
        int index = 0;
        RectangleF rect = ReadRectangleF(buffer, ref index, RecordRendererBase.FloatSize);
        CombineMode combineMode = GetCombineMode(flags);
        GetCanvas().SetClip(rect, combineMode);
    }

    /// <summary>
    /// A region that is not registered, or one that is empty when tested against the registry's
    /// Graphics, leaves the clip unchanged.
    /// </summary>
    private void SetClipRegion(byte[] buffer, int flags)
    {
        if (buffer == null)
        {
            throw new ArgumentNullException("buffer");
        }
        CombineMode combineMode = GetCombineMode(flags);
        Region region = Registry.GetObject(GetObjectId(flags)) as Region;
        if (region == null || region.IsEmpty(Registry.GetGraphics()))
        {
            return;
        }
        GetCanvas().SetClip(region, combineMode);
    }

    /// <summary>
    /// The unit comes from the whole flags value and the scale from the float at offset 0. World is
    /// ignored; Point is kept and every other unit becomes Pixel; the scale is multiplied by the
    /// canvas unit scale. Example: Millimeter with scale 2 and a unit scale of 0.75 sets Pixel and
    /// 1.5.
    /// </summary>
    private void SetPageTransform(byte[] buffer, int flags)
    {
        if (buffer == null)
        {
            throw new ArgumentNullException("buffer");
        }
        GraphicsUnit unit = (GraphicsUnit)flags;
        float scale = BitConverter.ToSingle(buffer, 0);
        if (unit == GraphicsUnit.World)
        {
            return;
        }
        GetCanvas().SetPageUnit(unit == GraphicsUnit.Point ? unit : GraphicsUnit.Pixel);
        GetCanvas().SetPageScale(GetCanvas().GetUnitScale() * scale);
    }

    /// <summary>
    /// The rendering origin is two ints, x then y.
    /// </summary>
    private void SetRenderingOrigin(byte[] buffer)
    {
        if (buffer == null)
        {
            throw new ArgumentNullException("buffer");
        }
        int startIndex = 0;
        int x = BitConverter.ToInt32(buffer, startIndex);
        startIndex += RecordRendererBase.IntSize;
        int y = BitConverter.ToInt32(buffer, startIndex);
        GetCanvas().SetRenderingOrigin(new Point(x, y));
    }

    /// <summary>
    /// The whole flags value is cast to the hint and set directly on the canvas Graphics.
    /// </summary>
    private void SetTextRenderingHint(int flags)
    {
        TextRenderingHint hint = (TextRenderingHint)flags;
        GetCanvas().GetGraphics().TextRenderingHint = hint;
    }

    /// <summary>
    /// Replaces the canvas transform with the six-float matrix. There is no null check here; a null
    /// buffer fails in ReadMatrix's own check and is caught by OnPlayRecord.
    /// </summary>
    private void SetWorldTransform(byte[] buffer)
    {
        int startIndex = 0;
        Matrix matrix = ReadMatrix(buffer, ref startIndex, RecordRendererBase.FloatSize);
        GetCanvas().SetTransform(matrix);
    }

    /// <summary>
    /// Translates by two floats, x then y, appended or prepended according to flag bit 0x2000.
    /// </summary>
    private void TranslateWorldTransform(byte[] buffer, int flags)
    {
        if (buffer == null)
        {
            throw new ArgumentNullException("buffer");
        }
        int startIndex = 0;
        int dataSize = RecordRendererBase.FloatSize;
        float x = ReadSingle(buffer, startIndex, dataSize);
        startIndex += dataSize;
        float y = ReadSingle(buffer, startIndex, dataSize);
        startIndex += dataSize;
        MatrixOrder order = GetMatrixOrder(flags);
        GetCanvas().TranslateTransform(x, y, order);
    }

    /// <summary>
    /// Builds a Pen from a pen object. Layout: version, a skipped int, pen flags, another skipped
    /// int, width, then the optional fields in the fixed order of the flag tests below, then the
    /// brush object. That order must match the record, because every field moves index. currentPath
    /// is cleared for each pen and set again only by a custom end cap, so DrawCurve sees the cap
    /// path of the most recently parsed pen.
    /// </summary>
    private Pen ReadPen(byte[] buffer, ref int index)
    {
        if (buffer == null)
        {
            throw new ArgumentNullException("buffer");
        }
        int intSize = RecordRendererBase.IntSize;
        int floatSize = RecordRendererBase.FloatSize;
        currentPath = null;
        Pen pen = null;
        // version is kept because the custom end cap scan below uses it as the marker to stop at.
        int version = BitConverter.ToInt32(buffer, index);
        index += intSize;
        index += intSize;
        PenFlags penFlags = (PenFlags)BitConverter.ToInt32(buffer, index);
        index += intSize;
        index += intSize;
        float width = ReadSingle(buffer, index, floatSize);
        index += floatSize;
        // The pen starts with an empty color; the brush read at the end sets how it is filled.
        pen = new Pen(Color.Empty, width);

        if ((penFlags & PenFlags.Transform) != 0)
        {
            pen.Transform = ReadMatrix(buffer, ref index, floatSize);
        }
        if ((penFlags & PenFlags.StartCap) != 0)
        {
            int startCap = BitConverter.ToInt32(buffer, index);
            index += intSize;
            pen.StartCap = (LineCap)startCap;
        }
        if ((penFlags & PenFlags.EndCap) != 0)
        {
            int endCap = BitConverter.ToInt32(buffer, index);
            index += intSize;
            pen.EndCap = (LineCap)endCap;
        }
        if ((penFlags & PenFlags.LineJoin) != 0)
        {
            int lineJoin = BitConverter.ToInt32(buffer, index);
            index += intSize;
            pen.LineJoin = (LineJoin)lineJoin;
        }
        if ((penFlags & PenFlags.MiterLimit) != 0)
        {
            float miterLimit = BitConverter.ToSingle(buffer, index);
            index += floatSize;
            pen.MiterLimit = miterLimit;
        }
        if ((penFlags & PenFlags.DashStyle) != 0)
        {
            int dashStyle = BitConverter.ToInt32(buffer, index);
            index += intSize;
            pen.DashStyle = (DashStyle)dashStyle;
        }
        if ((penFlags & PenFlags.DashCap) != 0)
        {
            DashCap dashCap = (DashCap)BitConverter.ToInt32(buffer, index);
            index += intSize;
            pen.DashCap = dashCap;
        }
        if ((penFlags & PenFlags.DashOffset) != 0)
        {
            float dashOffset = BitConverter.ToSingle(buffer, index);
            index += floatSize;
            pen.DashOffset = dashOffset;
        }
        if ((penFlags & PenFlags.DashPattern) != 0)
        {
            pen.DashPattern = ReadFloats(buffer, ref index, floatSize);
        }
        if ((penFlags & PenFlags.Alignment) != 0)
        {
            PenAlignment alignment = (PenAlignment)BitConverter.ToInt32(buffer, index);
            index += intSize;
            pen.Alignment = alignment;
        }
        if ((penFlags & PenFlags.CompoundArray) != 0)
        {
            pen.CompoundArray = ReadFloats(buffer, ref index, floatSize);
        }
        // A custom start cap is skipped by its byte size; the pen keeps whatever start cap was set
        // above.
        if ((penFlags & PenFlags.CustomStartCap) != 0)
        {
            int capSize = BitConverter.ToInt32(buffer, index);
            index += intSize;
            index += capSize;
        }
        // Custom end cap: skips four ints, reads the end cap value, then moves one int at a time
        // until it reaches an int equal to version, and reads the cap path from there. The pen
        // flags are passed as the flags for ReadCustomCapPath, so bit 0x4000 of the pen flags sets
        // the point width. The cap path is copied into currentPath, and the width and end cap are
        // applied.
        if ((penFlags & PenFlags.CustomEndCap) != 0)
        {
            index += 4 * intSize;
            LineCap endCap = (LineCap)BitConverter.ToInt32(buffer, index);
            int marker;
            do
            {
                index += intSize;
                marker = BitConverter.ToInt32(buffer, index);
            }
            while (marker != version);
            GraphicsPath capPath = ReadCustomCapPath(buffer, ref index, (int)penFlags);
            currentPath = new GraphicsPath(capPath.PathPoints, capPath.PathTypes);
            pen.Width = width;
            pen.EndCap = endCap;
        }
        // The pen's brush object follows all the optional fields; ReadBrushObject skips its
        // leading int before the brush type.
        pen.Brush = ReadBrushObject(buffer, ref index);
        return pen;
    }

    /// <summary>
    /// Layout: a skipped int, point count, another skipped int, points, then one type byte per
    /// point; index ends just past the type bytes, with no padding.
    /// </summary>
    private GraphicsPath ReadCustomCapPath(byte[] buffer, ref int index, int flags)
    {
        index += RecordRendererBase.IntSize;
        int count = BitConverter.ToInt32(buffer, index);
        index += RecordRendererBase.IntSize;
        index += RecordRendererBase.IntSize;
        PointF[] points = ReadPoints(buffer, ref index, count, GetPointSize(flags));
        byte[] types = new byte[count];
        Array.Copy(buffer, index, types, 0, count);
        GraphicsPath path = new GraphicsPath(points, types);
        index += count;
        return path;
    }

    /// <summary>
    /// Parses an image object. After a skipped version int comes the format. Unknown yields null. A
    /// Bitmap with non-zero width, height and stride is raw pixel data, copied row by row into a
    /// new Bitmap of the recorded pixel format. Any other bitmap, and a metafile with its explicit
    /// size, is decoded from the bytes by Image.FromStream. A format outside these three leaves
    /// dataSize at 0, so Image.FromStream gets an empty stream.
    /// </summary>
    private Image ReadImage(byte[] buffer, ref int index)
    {
        if (buffer == null)
        {
            throw new ArgumentNullException("buffer");
        }
        index += RecordRendererBase.IntSize;
        int intSize = RecordRendererBase.IntSize;
        Image image = null;
        ObjectImageFormat format = (ObjectImageFormat)BitConverter.ToInt32(buffer, index);
        index += intSize;
        if (format == ObjectImageFormat.Unknown)
        {
            return image;
        }

        bool isRawBitmap = false;
        int dataSize = 0;
        if (format == ObjectImageFormat.Bitmap)
        {
            int width = BitConverter.ToInt32(buffer, index);
            index += intSize;
            int height = BitConverter.ToInt32(buffer, index);
            index += intSize;
            int stride = BitConverter.ToInt32(buffer, index);
            index += intSize;
            PixelFormat pixelFormat = (PixelFormat)BitConverter.ToInt32(buffer, index);
            index += intSize;
            isRawBitmap = width != 0 && height != 0 && stride != 0;
            index += RecordRendererBase.IntSize;
            if (isRawBitmap)
            {
                // Rejects negative sizes and a pixel block larger than the rest of the buffer; the
                // product is computed as long so that a large stride times height cannot wrap.
                // Example: stride 400 and height 100 need 40000 bytes after index.
                if (width < 0 || height < 0 || stride < 0 || (long)stride * height > buffer.Length - index)
                {
                    throw new ArgumentException("Invalid bitmap data.", "buffer");
                }
                dataSize = stride * height;
                byte[] pixels = new byte[dataSize];
                Array.Copy(buffer, index, pixels, 0, dataSize);
                Bitmap bitmap = new Bitmap(width, height, pixelFormat);
                BitmapData data = bitmap.LockBits(new Rectangle(0, 0, width, height), ImageLockMode.ReadWrite, pixelFormat);
                try
                {
                    // Each row copies the smaller of the recorded stride and the bitmap's own
                    // stride, so neither the source row nor the locked row is overrun; rows are
                    // addressed by each stride separately.
                    int rowSize = Math.Min(stride, Math.Abs(data.Stride));
                    for (int row = 0; row < height; row++)
                    {
                        IntPtr target = new IntPtr(data.Scan0.ToInt64() + (long)row * data.Stride);
                        Marshal.Copy(pixels, row * stride, target, rowSize);
                    }
                }
                finally
                {
                    bitmap.UnlockBits(data);
                }
                image = bitmap;
            }
            else
            {
                // Encoded bitmap data runs to the end of the buffer.
                dataSize = buffer.Length - index;
            }
        }
        else if (format == ObjectImageFormat.Metafile)
        {
            index += RecordRendererBase.IntSize;
            dataSize = BitConverter.ToInt32(buffer, index);
            index += RecordRendererBase.IntSize;
        }

        if (!isRawBitmap)
        {
            // The stream is not disposed, because an image loaded with Image.FromStream needs its
            // stream for as long as it lives.
            MemoryStream stream = new MemoryStream(buffer, index, dataSize);
            image = Image.FromStream(stream);
        }
        return image;
    }

    /// <summary>
    /// Parses a path object: a skipped version, point count, path flags, then the points and one
    /// type byte per point. Point width and fill mode both come from the path flags, bits 0x4000
    /// and 0x2000. A count of zero or less gives an empty path and reads nothing more.
    /// </summary>
    private GraphicsPath ReadPath(byte[] buffer, ref int index)
    {
        if (buffer == null)
        {
            throw new ArgumentNullException("buffer");
        }
        index += RecordRendererBase.IntSize;
        GraphicsPath path = null;
        int count = BitConverter.ToInt32(buffer, index);
        index += RecordRendererBase.IntSize;
        int pathFlags = BitConverter.ToInt32(buffer, index);
        index += RecordRendererBase.IntSize;
        FillMode fillMode = GetFillMode(pathFlags);
        if (count <= 0)
        {
            path = new GraphicsPath();
        }
        else
        {
            int pointSize = GetPointSize(pathFlags);
            PointF[] points = ReadPoints(buffer, ref index, count, pointSize);
            byte[] types = new byte[count];
            Array.Copy(buffer, index, types, 0, count);
            path = new GraphicsPath(points, types);
            index += count;
            // The type bytes are padded to a 4-byte boundary. Example: 5 points take 5 type bytes,
            // 5 % 4 is 1, so index moves 3 more, 8 bytes in all.
            int padding = count % 4;
            if (padding > 0)
            {
                index += 4 - padding;
            }
        }
        path.FillMode = fillMode;
        return path;
    }

    /// <summary>
    /// Parses a region object: a skipped version, a node count, the combine modes, then the nodes.
    /// Halving the count gives the number of modes, which are stored in reverse order; the first
    /// node starts the region and each later node is combined with the next stored mode. Example: a
    /// count of 5 gives 2 modes m0, m1, stored as [m1, m0]; node 1 combines with m1 and node 2 with
    /// m0. The loop stops early once the buffer is used up.
    /// </summary>
    private Region ReadRegion(byte[] buffer, ref int index)
    {
        if (buffer == null)
        {
            throw new ArgumentNullException("buffer");
        }
        Region region = null;
        index += RecordRendererBase.IntSize;
        int intSize = RecordRendererBase.IntSize;
        int count = BitConverter.ToInt32(buffer, index);
        index += intSize;
        count /= 2;
        CombineMode[] modes = new CombineMode[count];
        for (int i = 0; i < count; i++)
        {
            int mode = BitConverter.ToInt32(buffer, index);
            index += intSize;
            modes[modes.Length - 1 - i] = (CombineMode)mode;
        }
        region = ReadRegionNode(buffer, ref index, intSize);
        for (int i = 0; i < modes.Length; i++)
        {
            if (index >= buffer.Length)
            {
                break;
            }
            Region node = ReadRegionNode(buffer, ref index, intSize);
            region = CombineRegions(region, node, modes[i]);
        }
        return region;
    }

    /// <summary>
    /// Parses a font object: a skipped version, em size, unit, style, a skipped int, character
    /// count, then the UTF-16 family name. The em size is divided by the canvas unit scale, so with
    /// a unit scale of 0.75 a recorded 12 becomes 16 in the recorded unit.
    /// </summary>
    private Font ReadFont(byte[] buffer, ref int index)
    {
        if (buffer == null)
        {
            throw new ArgumentNullException("buffer");
        }
        index += RecordRendererBase.IntSize;
        int floatSize = RecordRendererBase.FloatSize;
        float emSize = ReadSingle(buffer, index, floatSize);
        index += floatSize;
        emSize /= GetCanvas().GetUnitScale();
        GraphicsUnit unit = (GraphicsUnit)BitConverter.ToInt32(buffer, index);
        index += RecordRendererBase.IntSize;
        FontStyle style = (FontStyle)BitConverter.ToInt32(buffer, index);
        index += RecordRendererBase.IntSize;
        index += RecordRendererBase.IntSize;
        int length = BitConverter.ToInt32(buffer, index);
        index += RecordRendererBase.IntSize;
        int byteCount = length << 1;
        char[] chars = Encoding.Unicode.GetChars(buffer, index, byteCount);
        index += byteCount;
        string familyName = new string(chars);
        return new Font(familyName, emSize, style, unit);
    }

    /// <summary>
    /// Parses a string format object field by field; every read moves index, so the order must
    /// match the record. Skipped are the int after the flags and 12 bytes after the hotkey prefix.
    /// Only the low 16 bits of the language int are used. Tab stops and character ranges follow the
    /// fixed fields, counted by the last two ints read.
    /// </summary>
    private StringFormat ReadStringFormat(byte[] buffer, ref int index)
    {
        if (buffer == null)
        {
            throw new ArgumentNullException("buffer");
        }
        index += RecordRendererBase.IntSize;
        int intSize = RecordRendererBase.IntSize;
        int value = BitConverter.ToInt32(buffer, index);
        index += intSize;
        StringFormat format = new StringFormat((StringFormatFlags)value);
        index += intSize;
        value = BitConverter.ToInt32(buffer, index);
        index += intSize;
        format.Alignment = (StringAlignment)value;
        value = BitConverter.ToInt32(buffer, index);
        index += intSize;
        format.LineAlignment = (StringAlignment)value;
        value = BitConverter.ToInt32(buffer, index);
        index += intSize;
        StringDigitSubstitute substitute = (StringDigitSubstitute)value;
        int language = BitConverter.ToInt32(buffer, index) & 0xFFFF;
        index += intSize;
        format.SetDigitSubstitution(language, substitute);
        float firstTabOffset = BitConverter.ToSingle(buffer, index);
        index += RecordRendererBase.FloatSize;
        value = BitConverter.ToInt32(buffer, index);
        index += intSize;
        format.HotkeyPrefix = (HotkeyPrefix)value;
        index += 12;
        value = BitConverter.ToInt32(buffer, index);
        index += intSize;
        format.Trimming = (StringTrimming)value;
        int tabStopCount = BitConverter.ToInt32(buffer, index);
        index += intSize;
        int rangeCount = BitConverter.ToInt32(buffer, index);
        index += intSize;

        if (tabStopCount > 0)
        {
            float[] tabStops = new float[tabStopCount];
            for (int i = 0; i < tabStopCount; i++)
            {
                tabStops[i] = BitConverter.ToSingle(buffer, index);
                index += RecordRendererBase.FloatSize;
            }
            format.SetTabStops(firstTabOffset, tabStops);
        }
        if (rangeCount > 0)
        {
            CharacterRange[] ranges = new CharacterRange[rangeCount];
            for (int i = 0; i < rangeCount; i++)
            {
                int first = BitConverter.ToInt32(buffer, index);
                index += RecordRendererBase.IntSize;
                int last = BitConverter.ToInt32(buffer, index);
                index += RecordRendererBase.IntSize;
                // Ranges are stored as first and last positions and turned into start and length.
                // Example: first 2 and last 7 give CharacterRange(2, 5).
                ranges[i] = new CharacterRange(first, last - first);
            }
            format.SetMeasurableCharacterRanges(ranges);
        }
        return format;
    }

    /// <summary>
    /// Skips a leading int, reads the brush type and dispatches on it; a type with no case returns
    /// null, which ReadObject does not store. Each reader below expects index to sit just past the
    /// type.
    /// </summary>
    private Brush ReadBrushObject(byte[] buffer, ref int index)
    {
        index += RecordRendererBase.IntSize;
        BrushType brushType = (BrushType)BitConverter.ToInt32(buffer, index);
        index += RecordRendererBase.IntSize;
        Brush brush = null;
        switch (brushType)
        {
            case BrushType.SolidBrush:
                Color color = ReadColor(buffer, ref index);
                brush = new SolidBrush(color);
                break;
            case BrushType.HatchBrush:
                brush = ReadHatchBrush(buffer, ref index);
                break;
            case BrushType.TextureBrush:
                brush = ReadTextureBrush(buffer, ref index);
                break;
            case BrushType.PathGradientBrush:
                brush = ReadPathGradientBrush(buffer, ref index);
                break;
            case BrushType.LienarGradientBrush:
                brush = ReadLinearGradientBrush(buffer, ref index);
                break;
        }
        return brush;
    }

    /// <summary>
    /// Layout: hatch style, foreground color, background color.
    /// </summary>
    private Brush ReadHatchBrush(byte[] buffer, ref int index)
    {
        if (buffer == null)
        {
            throw new ArgumentNullException("buffer");
        }
        int style = BitConverter.ToInt32(buffer, index);
        index += RecordRendererBase.IntSize;
        Color foreColor = ReadColor(buffer, ref index);
        Color backColor = ReadColor(buffer, ref index);
        return new HatchBrush((HatchStyle)style, foreColor, backColor);
    }

    /// <summary>
    /// Parses a linear gradient: flags, wrap mode, rectangle, four colors, then an optional matrix,
    /// blend and color blend in that order. Only the first two colors go into the brush, at angle
    /// 0; the other two are read only to move index on. Blend is first reset to a new Blend and
    /// replaced when the blend flag is set. The color blend is read only while bytes remain, and
    /// gamma correction follows its flag.
    /// </summary>
    private Brush ReadLinearGradientBrush(byte[] buffer, ref int index)
    {
        if (buffer == null)
        {
            throw new ArgumentNullException("buffer");
        }
        int colorCount = 4;
        int floatSize = RecordRendererBase.FloatSize;
        GradientBrushFlags brushFlags = ReadGradientFlags(buffer, ref index);
        WrapMode wrapMode = ReadWrapMode(buffer, ref index);
        RectangleF rect = ReadRectangleF(buffer, ref index, floatSize);
        Color[] colors = new Color[colorCount];
        for (int i = 0; i < colorCount; i++)
        {
            colors[i] = ReadColor(buffer, ref index);
        }
        LinearGradientBrush brush = new LinearGradientBrush(rect, colors[0], colors[1], 0f);
        brush.Blend = new Blend();
        brush.WrapMode = wrapMode;
        if ((brushFlags & GradientBrushFlags.Matrix) != 0)
        {
            brush.Transform = ReadMatrix(buffer, ref index, floatSize);
        }
        if ((brushFlags & GradientBrushFlags.Blend) != 0)
        {
            float[] positions;
            float[] factors;
            index = ReadBlend(buffer, index, floatSize, out positions, out factors);
            Blend blend = new Blend();
            blend.Factors = factors;
            blend.Positions = positions;
            brush.Blend = blend;
        }
        if ((brushFlags & GradientBrushFlags.ColorBlend) != 0 && index < buffer.Length)
        {
            brush.InterpolationColors = ReadColorBlend(buffer, ref index, floatSize);
        }
        brush.GammaCorrection = (brushFlags & GradientBrushFlags.GammaCorrected) != 0;
        return brush;
    }

    /// <summary>
    /// Parses a path gradient: flags, wrap mode, center color, center point, the surround color
    /// count and colors, a skipped int, the boundary path, then optional matrix, blend, color blend
    /// and focus scales. The brush is built from the path's points alone, not from its types or
    /// fill mode. One skipped int comes before the focus scales.
    /// </summary>
    private Brush ReadPathGradientBrush(byte[] buffer, ref int index)
    {
        if (buffer == null)
        {
            throw new ArgumentNullException("buffer");
        }
        int floatSize = RecordRendererBase.FloatSize;
        GradientBrushFlags brushFlags = ReadGradientFlags(buffer, ref index);
        WrapMode wrapMode = ReadWrapMode(buffer, ref index);
        Color centerColor = ReadColor(buffer, ref index);
        PointF centerPoint = ReadPoint(buffer, ref index, floatSize);
        int surroundCount = BitConverter.ToInt32(buffer, index);
        index += RecordRendererBase.IntSize;
        Color[] surroundColors = new Color[surroundCount];
        for (int i = 0; i < surroundCount; i++)
        {
            surroundColors[i] = ReadColor(buffer, ref index);
        }
        index += RecordRendererBase.IntSize;
        GraphicsPath path = ReadPath(buffer, ref index);
        PathGradientBrush brush = new PathGradientBrush(path.PathPoints, wrapMode);
        brush.CenterColor = centerColor;
        brush.CenterPoint = centerPoint;
        brush.SurroundColors = surroundColors;
        brush.Blend = new Blend();
        if ((brushFlags & GradientBrushFlags.Matrix) != 0)
        {
            brush.Transform = ReadMatrix(buffer, ref index, floatSize);
        }
        if ((brushFlags & GradientBrushFlags.Blend) != 0)
        {
            float[] positions;
            float[] factors;
            index = ReadBlend(buffer, index, floatSize, out positions, out factors);
            Blend blend = new Blend();
            blend.Factors = factors;
            blend.Positions = positions;
            brush.Blend = blend;
        }
        if ((brushFlags & GradientBrushFlags.ColorBlend) != 0)
        {
            brush.InterpolationColors = ReadColorBlend(buffer, ref index, floatSize);
        }
        if ((brushFlags & GradientBrushFlags.FocusScales) != 0)
        {
            index += RecordRendererBase.IntSize;
            brush.FocusScales = ReadPoint(buffer, ref index, floatSize);
        }
        return brush;
    }

    /// <summary>
    /// Texture brush: flags, where bit value 2 means a transform follows, then wrap mode, the
    /// optional matrix, and an image object parsed by ReadImage. The transform is applied after the
    /// brush is constructed.
    /// </summary>
    private Brush ReadTextureBrush(byte[] buffer, ref int index)
    {
        int brushFlags = BitConverter.ToInt32(buffer, index);
        index += RecordRendererBase.IntSize;
        bool hasTransform = (brushFlags & 2) != 0;
        WrapMode wrapMode = ReadWrapMode(buffer, ref index);
        Matrix transform = null;
        if (hasTransform)
        {
            transform = ReadMatrix(buffer, ref index, RecordRendererBase.FloatSize);
        }
        Image image = ReadImage(buffer, ref index);
        TextureBrush brush = new TextureBrush(image, wrapMode);
        if (hasTransform)
        {
            brush.Transform = transform;
        }
        return brush;
    }

    /// <summary>
    /// Flag bit 0x4000 selects ShortSize coordinates, otherwise FloatSize; the chosen width is
    /// passed on to ReadSingle for each value.
    /// </summary>
    private int GetPointSize(int flags)
    {
        if ((flags & 0x4000) != 0)
        {
            return RecordRendererBase.ShortSize;
        }
        return RecordRendererBase.FloatSize;
    }

    private WrapMode ReadWrapMode(byte[] buffer, ref int index)
    {
        int value = BitConverter.ToInt32(buffer, index);
        index += RecordRendererBase.IntSize;
        return (WrapMode)value;
    }

    private GradientBrushFlags ReadGradientFlags(byte[] buffer, ref int index)
    {
        int value = BitConverter.ToInt32(buffer, index);
        index += RecordRendererBase.IntSize;
        return (GradientBrushFlags)value;
    }

    /// <summary>
    /// Reads a count, that many positions, then that many factors, starting at index and returning
    /// the index after them instead of updating a ref. Positions are sorted with their factors kept
    /// paired. Example: positions [1, 0] with factors [0.2, 0.8] become [0, 1] and [0.8, 0.2].
    /// </summary>
    private int ReadBlend(byte[] buffer, int index, int valueSize, out float[] positions, out float[] factors)
    {
        int position = index;
        int count = BitConverter.ToInt32(buffer, position);
        position += RecordRendererBase.IntSize;
        positions = new float[count];
        factors = new float[count];
        for (int i = 0; i < count; i++)
        {
            positions[i] = ReadSingle(buffer, position, valueSize);
            position += valueSize;
        }
        for (int i = 0; i < count; i++)
        {
            factors[i] = ReadSingle(buffer, position, valueSize);
            position += valueSize;
        }
        Array.Sort(positions, factors);
        return position;
    }

    /// <summary>
    /// Layout: count, positions, then one 4-byte color per position; the colors are sorted along
    /// with their positions.
    /// </summary>
    private ColorBlend ReadColorBlend(byte[] buffer, ref int index, int valueSize)
    {
        int count = BitConverter.ToInt32(buffer, index);
        index += RecordRendererBase.IntSize;
        float[] positions = new float[count];
        for (int i = 0; i < count; i++)
        {
            positions[i] = ReadSingle(buffer, index, valueSize);
            index += valueSize;
        }
        Color[] colors = new Color[count];
        for (int i = 0; i < count; i++)
        {
            colors[i] = ReadColor(buffer, ref index);
        }
        ColorBlend blend = new ColorBlend(count);
        Array.Sort(positions, colors);
        blend.Positions = positions;
        blend.Colors = colors;
        return blend;
    }

    /// <summary>
    /// A negative count makes the allocation throw OverflowException; a count of zero returns an
    /// empty array without moving index.
    /// </summary>
    private PointF[] ReadPoints(byte[] buffer, ref int index, int count, int pointSize)
    {
        PointF[] points = new PointF[count];
        for (int i = 0; i < count; i++)
        {
            points[i] = ReadPoint(buffer, ref index, pointSize);
        }
        return points;
    }

    private PointF ReadPoint(byte[] buffer, ref int index, int valueSize)
    {
        float x = ReadSingle(buffer, index, valueSize);
        index += valueSize;
        float y = ReadSingle(buffer, index, valueSize);
        index += valueSize;
        return new PointF(x, y);
    }

    /// <summary>
    /// Reads x, y, width and height in that order, each valueSize bytes wide.
    /// </summary>
    private RectangleF ReadRectangleF(byte[] buffer, ref int index, int valueSize)
    {
        if (buffer == null)
        {
            throw new ArgumentNullException("buffer");
        }
        float x = ReadSingle(buffer, index, valueSize);
        index += valueSize;
        float y = ReadSingle(buffer, index, valueSize);
        index += valueSize;
        float width = ReadSingle(buffer, index, valueSize);
        index += valueSize;
        float height = ReadSingle(buffer, index, valueSize);
        index += valueSize;
        return new RectangleF(x, y, width, height);
    }

    /// <summary>
    /// Does not advance startIndex even though it is passed by ref; callers use it only for the
    /// last field of a record or advance index themselves.
    /// </summary>
    private int ReadInt32(byte[] dataBuffer, ref int startIndex)
    {
        int value = BitConverter.ToInt32(dataBuffer, startIndex);
        return value;
    }

    /// <summary>
    /// The four bytes are blue, green, red and alpha in buffer order. Example: 0x10, 0x20, 0x30,
    /// 0xFF give alpha 255, red 0x30, green 0x20, blue 0x10.
    /// </summary>
    private Color ReadColor(byte[] buffer, ref int startIndex)
    {
        if (buffer == null)
        {
            throw new ArgumentNullException("buffer");
        }
        Color color;
        byte b1, b2, b3, b4;
        b1 = buffer[startIndex];
        startIndex++;
        b2 = buffer[startIndex];
        startIndex++;
        b3 = buffer[startIndex];
        startIndex++;
        b4 = buffer[startIndex];
        startIndex++;
        color = Color.FromArgb(b4, b3, b2, b1);
        return color;
    }

    /// <summary>
    /// The six values are taken in the order m11, m12, m21, m22, dx, dy, each valueSize bytes wide.
    /// </summary>
    private Matrix ReadMatrix(byte[] buffer, ref int index, int valueSize)
    {
        if (buffer == null)
        {
            throw new ArgumentNullException("buffer");
        }
        float[] elements = new float[6];
        for (int i = 0; i < elements.Length; i++)
        {
            elements[i] = ReadSingle(buffer, index, valueSize);
            index += valueSize;
        }
        return new Matrix(elements[0], elements[1], elements[2], elements[3], elements[4], elements[5]);
    }

    /// <summary>
    /// The combine mode is bits 8 to 15 of the flags, the same byte ReadObject masks for the object
    /// type. Example: flags 0x0105 give mode 1 and object id 5.
    /// </summary>
    private CombineMode GetCombineMode(int flags)
    {
        return (CombineMode)((flags >> 8) & 0xFF);
    }

    /// <summary>
    /// Bit 0x2000 selects Append, otherwise Prepend; GetFillMode reads the same bit for fill
    /// records.
    /// </summary>
    private MatrixOrder GetMatrixOrder(int flags)
    {
        if ((flags & 0x2000) != 0)
        {
            return MatrixOrder.Append;
        }
        return MatrixOrder.Prepend;
    }

    /// <summary>
    /// Layout: count, then that many values at valueSize width.
    /// </summary>
    private float[] ReadFloats(byte[] buffer, ref int index, int valueSize)
    {
        if (buffer == null)
        {
            throw new ArgumentNullException("buffer");
        }
        int count = BitConverter.ToInt32(buffer, index);
        index += RecordRendererBase.IntSize;
        float[] values = new float[count];
        for (int i = 0; i < count; i++)
        {
            values[i] = ReadSingle(buffer, index, valueSize);
            index += valueSize;
        }
        return values;
    }

    /// <summary>
    /// Skips one int before the path; ReadPath then skips its own leading int.
    /// </summary>
    private GraphicsPath ReadPathNode(byte[] buffer, ref int index, int valueSize)
    {
        if (buffer == null)
        {
            throw new ArgumentNullException("buffer");
        }
        index += RecordRendererBase.IntSize;
        return ReadPath(buffer, ref index);
    }

    /// <summary>
    /// Reads the node tag and builds a rectangle, path, empty or infinite region. Any other tag
    /// returns null; when such a node is combined, CombineRegions throws ArgumentNullException and
    /// the region record is dropped by OnPlayRecord's catch.
    /// </summary>
    private Region ReadRegionNode(byte[] buffer, ref int index, int valueSize)
    {
        if (buffer == null)
        {
            throw new ArgumentNullException("buffer");
        }
        Region region = null;
        ObjectRegionInitState state = (ObjectRegionInitState)BitConverter.ToInt32(buffer, index);
        index += RecordRendererBase.IntSize;
        switch (state)
        {
            case ObjectRegionInitState.Rectangle:
                RectangleF rect = ReadRectangleF(buffer, ref index, valueSize);
                region = new Region(rect);
                break;
            case ObjectRegionInitState.GraphpicsPath:
                GraphicsPath path = ReadPathNode(buffer, ref index, valueSize);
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
    /// Replace swaps in a clone of other; the remaining modes change region in place and return it.
    /// A mode with no case leaves region unchanged.
    /// </summary>
    private Region CombineRegions(Region region, Region other, CombineMode mode)
    {
        if (region == null)
        {
            throw new ArgumentNullException("region");
        }
        if (other == null)
        {
            throw new ArgumentNullException("other");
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

    /// <summary>
    /// The low 8 bits, so object ids range from 0 to 255.
    /// </summary>
    private int GetObjectId(int flags)
    {
        return flags & 0xFF;
    }

    /// <summary>
    /// Bit 0x8000 means the brush field is an inline color rather than a registry id.
    /// </summary>
    private bool HasInlineColor(int flags)
    {
        return (flags & 0x8000) > 0;
    }

    /// <summary>
    /// Bit 0x2000 gives Winding, otherwise Alternate.
    /// </summary>
    private FillMode GetFillMode(int flags)
    {
        if ((flags & 0x2000) != 0)
        {
            return FillMode.Winding;
        }
        return FillMode.Alternate;
    }

    /// <summary>
    /// Returns a new SolidBrush for an inline color, or the registered brush otherwise; callers of
    /// this overload dispose neither.
    /// </summary>
    private Brush ReadBrush(byte[] buffer, ref int index, int flags)
    {
        if (HasInlineColor(flags))
        {
            Color color = ReadColor(buffer, ref index);
            return new SolidBrush(color);
        }
        int brushId = BitConverter.ToInt32(buffer, index);
        index += RecordRendererBase.IntSize;
        return Registry.GetBrush(brushId);
    }

    /// <summary>
    /// Same as the overload above, but ownsBrush reports whether the brush was created here and
    /// must be disposed by the caller.
    /// </summary>
    private Brush ReadBrush(byte[] buffer, ref int index, int flags, out bool ownsBrush)
    {
        if (HasInlineColor(flags))
        {
            Color color = ReadColor(buffer, ref index);
            ownsBrush = true;
            return new SolidBrush(color);
        }
        int brushId = BitConverter.ToInt32(buffer, index);
        index += RecordRendererBase.IntSize;
        ownsBrush = false;
        return Registry.GetBrush(brushId);
    }

    /// <summary>
    /// Layout: x, y, width and height as four ints.
    /// </summary>
    private Rectangle ReadRectangle(byte[] buffer, ref int index)
    {
        int intSize = RecordRendererBase.IntSize;
        int x = BitConverter.ToInt32(buffer, index);
        index += intSize;
        int y = BitConverter.ToInt32(buffer, index);
        index += intSize;
        int width = BitConverter.ToInt32(buffer, index);
        index += intSize;
        int height = BitConverter.ToInt32(buffer, index);
        index += intSize;
        return new Rectangle(x, y, width, height);
    }

    /// <summary>
    /// Only NaN is rejected; infinite values and zero or negative sizes pass.
    /// </summary>
    private bool IsValidRectangle(RectangleF rectangle)
    {
        return !float.IsNaN(rectangle.X)
            && !float.IsNaN(rectangle.Y)
            && !float.IsNaN(rectangle.Width)
            && !float.IsNaN(rectangle.Height);
    }

    /// <summary>
    /// Returns a re-encoded copy of a bitmap in a stream that the caller owns, at quality 100,
    /// using the first installed encoder whose MIME type equals the fixed string compared below.
    /// Returns null for a null image, one that is not a Bitmap, a PNG, when no encoder matches, or
    /// when saving fails; callers then draw the image they passed in.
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
            return null;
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
            // The encoder parameter is disposed on every path, while the stream, when it survives,
            // is returned open.
            quality.Dispose();
        }
        return stream;
    }

    /// <summary>
    /// Returns true at the first character whose code lies between 2304 and 2431 inclusive, and
    /// false when there is none.
    /// </summary>
    private bool ContainsDevanagari(string text)
    {
        foreach (char c in text)
        {
            if (c >= 2304 && c <= 2431)
            {
                return true;
            }
        }
        return false;
    }
}

/*
 * Replays a GDI+ metafile record by record onto a drawing device. EnumerateMetafileProc receives
 * each record, copies its bytes into a managed array and hands it to a matching Read handler,
 * which decodes fields at a running byte offset and calls the matching operation on GetDevice().
 * Object records build pens, brushes, paths, regions, images, fonts and string formats and store
 * them in an object table under the slot id held in the low byte of the flags; later drawing
 * records fetch them back by that id. Save and BeginContainer records store device states in the
 * same table under a record-supplied id, which Restore and EndContainer look up. The EMF header
 * record sets the viewport and starts drawing, and an end-of-file record finishes it.
 */
using System;
using System.Text;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Runtime.InteropServices;
using LanvoDex.Graphics;
using System.Drawing.Imaging;
using LanvoDex.Graphics.Images.Metafiles;
using System.Drawing.Text;
using System.IO;

/// <summary>
/// Besides the object table, the instance carries state across callbacks: _capStyleGp holds the cap
/// path of the most recently decoded pen with a custom end cap, m_valid gates FillRects drawing,
/// and _playGdiRecords switches forwarding of payload-less records on and off.
/// </summary>
internal class MetafileRenderer2 : MetafileRenderer
{
    /// <summary>
    /// Returns _rawMetafileType, which only the size-based constructor assigns in this class;
    /// EnumerateWithNoData reads it to decide whether a GetDC record turns on GDI record
    /// forwarding.
    /// </summary>
    public override MetafileType _MetafileType
    {
        get
        {
            return _rawMetafileType;
        }
    }

    /// <summary>
    /// Created lazily on first use, so handlers never see null here. After ReleaseResources nulls
    /// _objManager, the next access builds a fresh, empty table, and objects defined by earlier
    /// records are no longer found.
    /// </summary>
    private ObjectTable _objectList
    {
        get
        {
            if (_objManager == null)
            {
                _objManager = new ObjectTable();
            }

            return _objManager;
        }
    }

    /// <summary>
    /// Both constructors set m_valid to true, which arms the first check in ReadFillRects, and
    /// build one unit convertor from the width and another from the height.
    /// </summary>
    public MetafileRenderer2(MetafileType type, SizeF size)
        : base(size)
    {
        m_valid = true;
        _rawMetafileType = type;
        pixelConvertor = new PdfUnitConvertor(size.Width);
        pointConvertor = new PdfUnitConvertor(size.Height);
    }

    /// <summary>
    /// Unlike the first constructor, this one leaves _rawMetafileType untouched, so _MetafileType
    /// reports whatever that field already holds.
    /// </summary>
    public MetafileRenderer2(GraphicsDevice device, SizeF size)
        : base(device)
    {
        m_valid = true;
        pixelConvertor = new PdfUnitConvertor(size.Width);
        pointConvertor = new PdfUnitConvertor(size.Height);
    }

    /// <summary>
    /// Disposes the object table and the cap path after the base release and nulls both fields, so
    /// a second call does nothing more for them.
    /// </summary>
    public override void ReleaseResources()
    {
        base.ReleaseResources();
        if (_objManager != null)
        {
            _objManager.Dispose();
            _objManager = null;
        }
        if (_capStyleGp != null)
        {
            _capStyleGp.Dispose();
            _capStyleGp = null;
        }
    }

    /// <summary>
    /// The delegate is bound to this instance, so every callback it produces shares the object
    /// table, the cap path and the flags held here.
    /// </summary>
    protected override Graphics.EnumerateMetafileProc GetEnumerateProc()
    {
        return new Graphics.EnumerateMetafileProc(EnumerateMetafileProc);
    }

    /// <summary>
    /// Returns true on every path, including when a handler throws, so the enumeration moves on
    /// past a record that fails to decode instead of stopping.
    /// </summary>
    private bool EnumerateMetafileProc(EmfPlusRecordType recordType,
        int flags, int dataSize, IntPtr data, PlayRecordCallback callbackData)
    {
        // A record without a payload cannot be copied with Marshal.Copy, so it goes to
        // EnumerateWithNoData, which decides whether to play it as a GDI record.
        if (data == IntPtr.Zero)
        {
            EnumerateWithNoData(recordType, flags, dataSize, data, callbackData);
            return true;
        }

        // All handlers below read from this managed copy with BitConverter and byte offsets, each
        // starting at offset 0 of the record payload.
        byte[] dataByte = new byte[dataSize];
        Marshal.Copy(data, dataByte, 0, dataSize);
        try
        {
            switch (recordType)
            {
                case EmfPlusRecordType.EmfHeader:
                    // Reading the EMF header sets the viewport and calls StartDrawing; drawing
                    // records before it reach a device that has not started drawing.
                    ReadHeader(dataByte);
                    break;
                // Both end markers call FinishDrawing, so a metafile that contains both finishes
                // drawing twice.
                case EmfPlusRecordType.EmfEof:
                case EmfPlusRecordType.EndOfFile:
                    EndRender();
                    break;
                case EmfPlusRecordType.Header:
                    ReadEmfPlusHeader(dataByte, flags);
                    break;
                case EmfPlusRecordType.Object:
                    ReadObject(dataByte, flags);
                    break;
                case EmfPlusRecordType.Clear:
                    ReadClear(dataByte);
                    break;
                case EmfPlusRecordType.FillRects:
                    ReadFillRects(dataByte, flags);
                    break;
                case EmfPlusRecordType.DrawRects:
                    ReadDrawRects(dataByte, flags);
                    break;
                case EmfPlusRecordType.FillPolygon:
                    ReadFillPolygon(dataByte, flags);
                    break;
                case EmfPlusRecordType.DrawLines:
                    ReadDrawLines(dataByte, flags);
                    break;
                case EmfPlusRecordType.FillEllipse:
                    ReadFillEllipse(dataByte, flags);
                    break;
                case EmfPlusRecordType.DrawEllipse:
                    ReadDrawEllipse(dataByte, flags);
                    break;
                case EmfPlusRecordType.FillPie:
                    ReadFillPie(dataByte, flags);
                    break;
                case EmfPlusRecordType.DrawPie:
                    ReadDrawPie(dataByte, flags);
                    break;
                case EmfPlusRecordType.DrawArc:
                    ReadDrawArc(dataByte, flags);
                    break;
                case EmfPlusRecordType.FillRegion:
                    ReadFillRegion(dataByte, flags);
                    break;
                case EmfPlusRecordType.FillPath:
                    ReadFillPath(dataByte, flags);
                    break;
                case EmfPlusRecordType.DrawPath:
                    ReadDrawPath(dataByte, flags);
                    break;
                case EmfPlusRecordType.FillClosedCurve:
                    ReadFillClosedCurve(dataByte, flags);
                    break;
                case EmfPlusRecordType.DrawClosedCurve:
                    ReadDrawClosedCurve(dataByte, flags);
                    break;
                case EmfPlusRecordType.DrawCurve:
                    ReadDrawCurve(dataByte, flags);
                    break;
                case EmfPlusRecordType.DrawBeziers:
                    ReadDrawBeziers(dataByte, flags);
                    break;
                case EmfPlusRecordType.DrawImage:
                    ReadDrawImage(dataByte, flags);
                    break;
                case EmfPlusRecordType.DrawImagePoints:
                    ReadDrawImagePoints(dataByte, flags);
                    break;
                case EmfPlusRecordType.DrawString:
                    ReadDrawString(dataByte, flags);
                    break;
                // The state records below only change device settings; nothing is drawn until a
                // later drawing record.
                case EmfPlusRecordType.SetRenderingOrigin:
                    ReadSetRenderingOrigin(dataByte);
                    break;
                case EmfPlusRecordType.SetAntiAliasMode:
                    ReadSetAntiAlias(dataByte, flags);
                    break;
                case EmfPlusRecordType.SetTextRenderingHint:
                    SetTextRenderingHint(flags);
                    break;
                case EmfPlusRecordType.SetTextContrast:
                    SetTextContrast(flags);
                    break;
                case EmfPlusRecordType.SetInterpolationMode:
                    ReadSetInter(dataByte, flags);
                    break;
                case EmfPlusRecordType.SetPixelOffsetMode:
                    ReadSetPixelOffsetMode(dataByte, flags);
                    break;
                case EmfPlusRecordType.SetCompositingMode:
                    ReadSetCompositingMode(dataByte, flags);
                    break;
                case EmfPlusRecordType.SetCompositingQuality:
                    ReadSetCompositingQuality(dataByte, flags);
                    break;
                case EmfPlusRecordType.Save:
                    ReadSave(dataByte);
                    break;
                case EmfPlusRecordType.Restore:
                    ReadRestore(dataByte);
                    break;
                case EmfPlusRecordType.BeginContainer:
                    ReadBeginContainer(dataByte, flags);
                    break;
                case EmfPlusRecordType.BeginContainerNoParams:
                    ReadBeginContainer(dataByte);
                    break;
                case EmfPlusRecordType.EndContainer:
                    ReadEndContainer(dataByte);
                    break;
                case EmfPlusRecordType.SetWorldTransform:
                    ReadSetWorldTransform(dataByte);
                    break;
                case EmfPlusRecordType.ResetWorldTransform:
                    ReadResetWorldTransform(dataByte);
                    break;
                case EmfPlusRecordType.MultiplyWorldTransform:
                    ReadMultiplyWorldTransform(dataByte, flags);
                    break;
                case EmfPlusRecordType.TranslateWorldTransform:
                    ReadTranslateWorldTransform(dataByte, flags);
                    break;
                case EmfPlusRecordType.ScaleWorldTransform:
                    ReadScaleWorldTransform(dataByte, flags);
                    break;
                case EmfPlusRecordType.RotateWorldTransform:
                    ReadRotateWorldTransform(dataByte, flags);
                    break;
                // Only the first page transform for a device is applied. The device's flag is set
                // before the record is read, so later SetPageTransform records, even one whose
                // unit ReadSetPageTransform ignores, do not change page unit or scale.
                case EmfPlusRecordType.SetPageTransform:
                    if (!GetDevice().IsPageTransformSet())
                    {
                        GetDevice().SetPageTransformSet(true);
                        ReadSetPageTransform(dataByte, flags);
                    }
                    break;
                case EmfPlusRecordType.ResetClip:
                    ReadResetClip(dataByte);
                    break;
                case EmfPlusRecordType.SetClipRect:
                    ReadSetClipRect(dataByte, flags);
                    break;
                case EmfPlusRecordType.SetClipPath:
                    ReadSetClipPath(dataByte, flags);
                    break;
                case EmfPlusRecordType.SetClipRegion:
                    ReadSetClipRegion(dataByte, flags);
                    break;
                case EmfPlusRecordType.OffsetClip:
                    ReadOffsetClip(dataByte);
                    break;
                case EmfPlusRecordType.DrawDriverString:
                    ReadDrawDriver(dataByte, flags);
                    break;
                // Record types without a handler here are replayed unchanged through PlayRecord.
                default:
                    PlayRecord(recordType, flags, dataSize, data, callbackData);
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
    /// Ignores the record payload and copies the page unit and scale reported by GetPageUnit and
    /// GetPageScale onto the device, skipping each one when it already has its default value of
    /// Display or 1.
    /// </summary>
    private void ReadEmfPlusHeader(byte[] data, int flags)
    {
        if (GetPageUnit() != GraphicsUnit.Display)
        {
            GetDevice().SetPageUnit(GetPageUnit());
        }
        if (GetPageScale() != 1f)
        {
            GetDevice().SetPageScale(GetPageScale());
        }
    }

    /// <summary>
    /// Reads the bounds as four 32-bit integers and derives a per-axis scale from the target size
    /// to the bounds. For example, bounds at (10, 20) sized 100 by 50 grow to 101 by 51 and move to
    /// the origin; with a device size of 202 by 102 this gives a scale of 2 on each axis and a
    /// viewport offset of (-8, -18). A viewport is set only when neither coordinate of the location
    /// is negative, but drawing starts in every case.
    /// </summary>
    private void ReadHeader(byte[] data)
    {
        if (data == null)
        {
            throw new ArgumentNullException("data");
        }

        int index = 0;
        Rectangle bounds = ReadRectangle(data, ref index);
        PointF location = bounds.Location;
        // The original location is kept in location; only the rectangle is moved to the origin, so
        // the scale and offset below still see the metafile's own origin.
        if (location != PointF.Empty)
        {
            bounds.Width += 1;
            bounds.Height += 1;
            bounds.Location = Point.Empty;
        }

        SizeF size;
        // An embedded device scales the content to its own bounds, giving a scale of 1; otherwise
        // the content is stretched to the device bounds.
        if (GetDevice().IsEmbedded())
        {
            size = bounds.Size;
        }
        else
        {
            size = GetDevice().GetBounds().Size;
        }

        float scaleX = size.Width == bounds.Width ? 1f : size.Width / bounds.Width;
        // Adds location.Y to the height before comparing, but when location is empty this reduces
        // to the same test as the X axis.
        float scaleY = size.Height + location.Y == bounds.Height ? 1f : size.Height / bounds.Height;
        PointF offset = PointF.Empty;
        if (location != PointF.Empty)
        {
            // For a negative origin, the part of the target lying before zero is subtracted before
            // scaling, so the scale fits the visible extent.
            if (location.X < 0f)
            {
                scaleX = size.Width + location.X == bounds.Width ? 1f : (size.Width + location.X) / bounds.Width;
            }
            if (location.Y < 0f)
            {
                scaleY = size.Height + location.Y == bounds.Height ? 1f : (size.Height + location.Y) / bounds.Height;
            }
            // Moves the origin back to zero plus a margin of 2 units on each axis.
            offset = new PointF(-location.X + 2f, -location.Y + 2f);
        }

        if (location.X >= 0f && location.Y >= 0f)
        {
            GetDevice().SetViewport(offset, new SizeF(scaleX, scaleY));
        }
        BeginRender();
    }

    private void BeginRender()
    {
        GetDevice().StartDrawing();
    }

    private void EndRender()
    {
        GetDevice().FinishDrawing();
    }

    /// <summary>
    /// Skipped entirely on an embedded device, as ReadEndContainer is. Reads the destination and
    /// source rectangles as floats, takes the unit from the whole flags value, and stores the
    /// container under the state id that follows, so a later EndContainer can find it.
    /// </summary>
    private void ReadBeginContainer(byte[] data, int flags)
    {
        if (GetDevice().IsEmbedded())
        {
            return;
        }
        if (data == null)
        {
            throw new ArgumentNullException("data");
        }
        int index = 0;
        int valueLength = MetafileRecordBase.FloatLength;
        RectangleF destRect = GetRectangle(data, ref index, valueLength);
        RectangleF srcRect = GetRectangle(data, ref index, valueLength);
        GraphicsUnit unit = (GraphicsUnit)flags;
        GraphicsContainer container = GetDevice().BeginContainer(destRect, srcRect, unit);
        // GetOffset reads the state id without moving index; nothing is read after it.
        int state = GetOffset(data, ref index);
        this._objectList.AddState(state, container);
    }

    /// <summary>
    /// The parameterless form stores the new container under the state id in the first four bytes.
    /// </summary>
    private void ReadBeginContainer(byte[] data)
    {
        if (data == null)
        {
            throw new ArgumentNullException("data");
        }
        GraphicsContainer container = GetDevice().BeginContainer();
        int index = 0;
        int state = GetOffset(data, ref index);
        this._objectList.AddState(state, container);
    }

    /// <summary>
    /// The first four bytes of the payload give the clear color, in the byte order GetColor
    /// expects.
    /// </summary>
    private void ReadClear(byte[] data)
    {
        if (data == null)
        {
            throw new ArgumentNullException("data");
        }
        int index = 0;
        Color color = GetColor(data, ref index);
        GetDevice().Clear(color);
    }

    /// <summary>
    /// Returns without drawing when the slot in the low byte of the flags holds no Pen. The two
    /// angles are always 32-bit floats, while the rectangle's coordinate width comes from bit
    /// 0x4000 of the flags through ReadFloatLength.
    /// </summary>
    private void ReadDrawArc(byte[] data, int flags)
    {
        if (data == null)
        {
            throw new ArgumentNullException("data");
        }
        Pen pen = _objectList.GetObject(GetObjectId(flags)) as Pen;
        if (pen == null)
        {
            return;
        }
        int valueLength = MetafileRecordBase.FloatLength;
        int index = 0;
        float startAngle = ReadValue(data, index, valueLength);
        index += valueLength;
        float sweepAngle = ReadValue(data, index, valueLength);
        index += valueLength;
        valueLength = ReadFloatLength(flags);
        RectangleF rect = GetRectangle(data, ref index, valueLength);
        GetDevice().DrawArc(pen, rect, startAngle, sweepAngle);
    }

    /// <summary>
    /// A 32-bit point count comes first; GetPoints checks that count points fit in the rest of the
    /// payload before allocating, so an oversized count throws rather than allocating.
    /// </summary>
    private void ReadDrawBeziers(byte[] data, int flags)
    {
        if (data == null)
        {
            throw new ArgumentNullException("data");
        }
        Pen pen = _objectList.GetObject(GetObjectId(flags)) as Pen;
        if (pen == null)
        {
            return;
        }
        int index = 0;
        int count = BitConverter.ToInt32(data, index);
        index += MetafileRecordBase.IntLength;
        int valueLength = ReadFloatLength(flags);
        PointF[] points = GetPoints(data, ref index, count, valueLength);
        GetDevice().DrawBeziers(pen, points);
    }

    /// <summary>
    /// Reads the tension, the point count and the points in that order. The fill mode passed on is
    /// always Winding, and the flags supply only the pen slot and the coordinate width.
    /// </summary>
    private void ReadDrawClosedCurve(byte[] data, int flags)
    {
        Pen pen = _objectList.GetObject(GetObjectId(flags)) as Pen;
        int index = 0;
        float tension = ReadValue(data, index, MetafileRecordBase.IntLength);
        index += MetafileRecordBase.IntLength;
        int count = BitConverter.ToInt32(data, index);
        index += MetafileRecordBase.IntLength;
        PointF[] points = GetPoints(data, ref index, count, ReadFloatLength(flags));
        PdfFillMode fillMode = PdfFillMode.Winding;
        GetDevice().DrawClosedCurve(pen, points, tension, fillMode);
    }

    /// <summary>
    /// Reads the tension and the start offset, skips one 4-byte field, then reads the point count
    /// and points. The cap points come from _capStyleGp, which holds the cap of the last Pen object
    /// record that had a custom end cap, not necessarily the pen used here.
    /// </summary>
    private void ReadDrawCurve(byte[] data, int flags)
    {
        if (data == null)
        {
            throw new ArgumentNullException("data");
        }
        Pen pen = _objectList.GetObject(GetObjectId(flags)) as Pen;
        int index = 0;
        int valueLength = MetafileRecordBase.IntLength;
        float tension = ReadValue(data, index, valueLength);
        index += valueLength;
        float offset = ReadValue(data, index, valueLength);
        index += valueLength;
        index += valueLength;
        int count = BitConverter.ToInt32(data, index);
        index += valueLength;
        PointF[] points = GetPoints(data, ref index, count, ReadFloatLength(flags));
        PointF[] capPoints = null;
        if (_capStyleGp != null)
        {
            capPoints = _capStyleGp.PathPoints;
        }
        GetDevice().DrawCurve(pen, points, capPoints, (int)offset, 1, tension);
    }

    /// <summary>
    /// Reads one rectangle whose coordinate width follows the flags and draws it with the pen in
    /// the flagged slot; a missing pen means nothing is drawn.
    /// </summary>
    private void ReadDrawEllipse(byte[] data, int flags)
    {
        if (data == null)
        {
            throw new ArgumentNullException("drawEllipse'rectF is invalid.");
        }

        Pen pen = _objectList.GetObject(GetObjectId(flags)) as Pen;
        if (pen == null)
        {
            return;
        }

        int offset = 0;
        int valueLength = ReadFloatLength(flags);
        RectangleF rectF = GetRectangle(data, ref offset, valueLength);
        GetDevice().DrawEllipse(pen, rectF);
    }

    /// <summary>
    /// Skips the first 4-byte field, then reads the source unit. The source rectangle is always in
    /// floats, while the destination rectangle's width follows the flags. Bitmaps that ConvertImage
    /// re-encodes are drawn from a decoded copy, which is disposed with its stream afterward;
    /// otherwise the table's image is drawn as is.
    /// </summary>
    private void ReadDrawImage(byte[] data, int flags)
    {
        if (data == null)
        {
            throw new ArgumentNullException("data");
        }
        Image image = _objectList.GetObject(GetObjectId(flags)) as Image;
        if (image == null)
        {
            return;
        }
        int index = 0;
        int valueLength = MetafileRecordBase.IntLength;
        index += valueLength;
        GraphicsUnit unit = (GraphicsUnit)BitConverter.ToInt32(data, index);
        index += valueLength;
        RectangleF srcRect = GetRectangle(data, ref index, MetafileRecordBase.FloatLength);
        RectangleF destRect = GetRectangle(data, ref index, ReadFloatLength(flags));
        MemoryStream stream = ConvertImage(image);
        if (stream == null)
        {
            GetDevice().DrawImage(image, destRect, srcRect, unit);
            return;
        }
        Image converted = Image.FromStream(stream);
        GetDevice().DrawImage(converted, destRect, srcRect, unit);
        converted.Dispose();
        stream.Dispose();
    }

    /// <summary>
    /// An attributes id below zero means no ImageAttributes are applied. After the source unit and
    /// float source rectangle come a point count and the destination points, whose width follows
    /// the flags. The image is re-encoded through ConvertImage in the same way as in ReadDrawImage.
    /// </summary>
    private void ReadDrawImagePoints(byte[] data, int flags)
    {
        if (data == null)
        {
            throw new ArgumentNullException("data");
        }
        Image image = _objectList.GetObject(GetObjectId(flags)) as Image;
        if (image == null)
        {
            return;
        }
        int index = 0;
        int valueLength = MetafileRecordBase.IntLength;
        int attributesId = BitConverter.ToInt32(data, index);
        index += valueLength;
        ImageAttributes attributes = attributesId >= 0 ? _objectList.GetObject(attributesId) as ImageAttributes : null;
        GraphicsUnit unit = (GraphicsUnit)BitConverter.ToInt32(data, index);
        index += valueLength;
        valueLength = MetafileRecordBase.FloatLength;
        RectangleF srcRect = GetRectangle(data, ref index, valueLength);
        int count = BitConverter.ToInt32(data, index);
        index += valueLength;
        valueLength = ReadFloatLength(flags);
        PointF[] points = GetPoints(data, ref index, count, valueLength);
        MemoryStream stream = ConvertImage(image);
        if (stream == null)
        {
            GetDevice().DrawImage(image, points, srcRect, unit, attributes);
            return;
        }
        Image converted = Image.FromStream(stream);
        GetDevice().DrawImage(converted, points, srcRect, unit, attributes);
        converted.Dispose();
        stream.Dispose();
    }

    /// <summary>
    /// A 32-bit point count and then the points, in the flagged coordinate width, form the
    /// polyline.
    /// </summary>
    private void ReadDrawLines(byte[] data, int flags)
    {
        if (data == null)
        {
            throw new ArgumentNullException("data");
        }
        Pen pen = _objectList.GetObject(GetObjectId(flags)) as Pen;
        if (pen == null)
        {
            return;
        }
        int index = 0;
        int num1 = BitConverter.ToInt32(data, index);
        index += MetafileRecordBase.IntLength;
        PointF[] points = GetPoints(data, ref index, num1, ReadFloatLength(flags));
        GetDevice().DrawLines(pen, points);
    }

    /// <summary>
    /// The pen id sits in the first four bytes of the payload while the path slot comes from the
    /// flags; if either lookup fails, nothing is drawn.
    /// </summary>
    private void ReadDrawPath(byte[] data, int flags)
    {
        if (data == null)
        {
            throw new ArgumentNullException("data");
        }
        int penId = BitConverter.ToInt32(data, 0);
        Pen pen = _objectList.GetObject(penId) as Pen;
        GraphicsPath path = _objectList.GetObject(GetObjectId(flags)) as GraphicsPath;
        if (pen == null || path == null)
        {
            return;
        }
        GetDevice().DrawPath(pen, path);
    }

    /// <summary>
    /// Same layout as ReadDrawArc: two float angles, then a rectangle whose coordinate width
    /// follows the flags.
    /// </summary>
    private void ReadDrawPie(byte[] data, int flags)
    {
        if (data == null)
        {
            throw new ArgumentNullException("data");
        }
        Pen pen = _objectList.GetObject(GetObjectId(flags)) as Pen;
        if (pen == null)
        {
            return;
        }
        int index = 0;
        int valueLength = MetafileRecordBase.FloatLength;
        float startAngle = ReadValue(data, index, valueLength);
        index += valueLength;
        float sweepAngle = ReadValue(data, index, valueLength);
        index += valueLength;
        valueLength = ReadFloatLength(flags);
        RectangleF rect = GetRectangle(data, ref index, valueLength);
        GetDevice().DrawPie(pen, rect, startAngle, sweepAngle);
    }

    /// <summary>
    /// The count is checked against four coordinates per rectangle at the flagged width before the
    /// array is allocated.
    /// </summary>
    private void ReadDrawRects(byte[] data, int flags)
    {
        if (data == null)
        {
            throw new ArgumentNullException("data");
        }
        Pen pen = _objectList.GetObject(GetObjectId(flags)) as Pen;
        if (pen == null)
        {
            return;
        }
        int index = 0;
        int count = BitConverter.ToInt32(data, index);
        index += MetafileRecordBase.IntLength;
        int valueLength = ReadFloatLength(flags);
        CheckCount(data, index, count, 4 * valueLength);
        RectangleF[] rects = new RectangleF[count];
        for (int i = 0; i < count; i++)
        {
            rects[i] = GetRectangle(data, ref index, valueLength);
        }
        GetDevice().DrawRectangles(pen, rects);
    }

    /// <summary>
    /// Payload order is brush (an inline color or a brush id), format id, character count, float
    /// layout rectangle, then the UTF-16 text. brushCreated records whether the brush was built
    /// here, so only an inline brush is disposed at the end and table brushes survive for later
    /// records.
    /// </summary>
    private void ReadDrawString(byte[] data, int flags)
    {
        if (data == null)
        {
            throw new ArgumentNullException("data");
        }
        int dataIndex = 0;
        int valueLength = MetafileRecordBase.FloatLength;
        bool isDevanagari = false;
        bool brushCreated;
        Font font = _objectList.GetFont(GetObjectId(flags));
        Brush brush = ReadBrush(data, ref dataIndex, flags, out brushCreated);
        // Cleared on each string so that only a private-font substitution made below for this
        // string leaves it set.
        GetDevice().SetPrivateFontUsed(false);
        int formatId = BitConverter.ToInt32(data, dataIndex);
        dataIndex += MetafileRecordBase.IntLength;
        StringFormat format = formatId >= 0 ? _objectList.GetObject(formatId) as StringFormat : null;
        int len = BitConverter.ToInt32(data, dataIndex);
        dataIndex += MetafileRecordBase.IntLength;
        RectangleF rectF = GetRectangle(data, ref dataIndex, valueLength);
        // Each character takes two bytes, so len characters span len * 2 bytes after the
        // rectangle.
        char[] gfChars = Encoding.Unicode.GetChars(data, dataIndex, len * 2);
        string str = new string(gfChars);

        // This first pass runs only when PdfString.IsUnicode accepts the text and GetLineInFont on
        // a PdfTrueTypeFont built from the font returns false. Right-to-left formats then switch
        // to the fixed substitute font; otherwise, for the font name matched below, private fonts
        // are tried before substituting.
        if (PdfString.IsUnicode(str))
        {
            PdfFontBase trueTypeFont = new PdfTrueTypeFont(font);
            if (!trueTypeFont.GetLineInFont(str))
            {
                if (format != null && (format.FormatFlags & StringFormatFlags.DirectionRightToLeft) != 0)
                {
                    Font rtlOriginal = font.Clone() as Font;
                    font = new Font("", font.Size, font.Style);
                    // AdjustBaseline moves the layout rectangle so the substitute's ascent lines
                    // up with the original's before the original is disposed.
                    AdjustBaseline(rtlOriginal, font, ref rectF);
                    rtlOriginal.Dispose();
                }
                else if (font.Name.ToLower().Equals(""))
                {
                    string fontName = font.OriginalFontName.ToLowerInvariant();
                    string styledName = string.Concat(fontName, GetDevice().GetStyleSuffix(font.Style));
                    var privateFonts = GetDevice().GetPrivateFonts();
                    // The lookup tries the lower-cased original name with the device's style
                    // suffix first, then the bare name; either match takes the first family of
                    // that private collection and marks the device as using a private font.
                    if (privateFonts.Count > 0 && privateFonts.ContainsKey(styledName))
                    {
                        PrivateFontCollection collection = privateFonts[styledName].GetFontCollection();
                        font = new Font(collection.Families[0], font.Size, font.Style);
                        GetDevice().SetPrivateFontUsed(true);
                    }
                    else if (privateFonts.Count > 0 && privateFonts.ContainsKey(fontName))
                    {
                        PrivateFontCollection collection = privateFonts[fontName].GetFontCollection();
                        font = new Font(collection.Families[0], font.Size, font.Style);
                        GetDevice().SetPrivateFontUsed(true);
                    }
                    else
                    {
                        Font substituted = font.Clone() as Font;
                        font = new Font("", font.Size, font.Style);
                        AdjustBaseline(substituted, font, ref rectF);
                        substituted.Dispose();
                    }
                }
            }
            // Recorded only for text that passed the IsUnicode check; it later routes drawing
            // through a filled path.
            isDevanagari = ContainsDevanagari(str);
        }

        // This second pass runs whether or not the first one did, checking the current font, which
        // may already be a substitute. Its fallback also narrows bold substitutes.
        if (font.Name.ToLower().Equals(""))
        {
            string fontName = font.OriginalFontName.ToLowerInvariant();
            string styledName = string.Concat(fontName, GetDevice().GetStyleSuffix(font.Style));
            var privateFonts = GetDevice().GetPrivateFonts();
            if (privateFonts.Count > 0 && privateFonts.ContainsKey(styledName))
            {
                PrivateFontCollection collection = privateFonts[styledName].GetFontCollection();
                font = new Font(collection.Families[0], font.Size, font.Style);
                GetDevice().SetPrivateFontUsed(true);
            }
            else if (privateFonts.Count > 0 && privateFonts.ContainsKey(fontName))
            {
                PrivateFontCollection collection = privateFonts[fontName].GetFontCollection();
                font = new Font(collection.Families[0], font.Size, font.Style);
                GetDevice().SetPrivateFontUsed(true);
            }
            else
            {
                Font original = font.Clone() as Font;
                try
                {
                    font = new Font("", font.Size, font.Style);
                    AdjustBaseline(original, font, ref rectF);
                    SizeF originalSize = MeasureString2(str, original, null);
                    SizeF newSize = MeasureString2(str, font, null);
                    // For bold text, the substitute's size drops in 0.01-point steps until its
                    // width exceeds the original's by less than 0.75 points. For example, widths
                    // of 100 and 101.2 differ by 1.2, so the size shrinks until the difference
                    // falls below 0.75.
                    if ((font.Style & FontStyle.Bold) == FontStyle.Bold && newSize.Width - originalSize.Width > 0.75)
                    {
                        float fontSize = font.Size;
                        while (newSize.Width - originalSize.Width >= 0.75)
                        {
                            fontSize -= 0.01f;
                            font = new Font(font.Name, fontSize, font.Style);
                            newSize = MeasureString2(str, font, null);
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

        // Devanagari text is added to a GraphicsPath at the layout rectangle and filled with the
        // brush, rather than drawn as text. Otherwise text is drawn with or without the format,
        // and only when no rectangle coordinate is NaN.
        if (isDevanagari)
        {
            GraphicsPath path = new GraphicsPath();
            path.AddString(str, font.FontFamily, (int)font.Style, font.Size, rectF, format);
            GetDevice().FillPath(brush, path);
            path.Dispose();
        }
        else if (format != null && font != null && IsValidRectangle(rectF))
        {
            GetDevice().DrawString(str, font, brush, rectF, format);
        }
        else if (font != null && IsValidRectangle(rectF))
        {
            // For a zero-size rectangle with the matched font name, the font grows in 0.5-point
            // steps until the PDF-measured height reaches the GDI+ height measured once for the
            // starting font. For example, a starting font.Height of 15 with a PDF height of 13
            // grows until the PDF height is at least 15.
            if (rectF.Width == 0f && rectF.Height == 0f && font.Name.ToLower().Equals(""))
            {
                using (Bitmap bitmap = new Bitmap(1, 1))
                {
                    using (Graphics graphics = Graphics.FromImage(bitmap))
                    {
                        SizeF measured = graphics.MeasureString(str, font);
                        SizeF pdfSize = new PdfTrueTypeFont(font).MeasureString(str);
                        float extra = measured.Height - font.Height;
                        while (measured.Height - extra > pdfSize.Height)
                        {
                            float fontSize = font.Size + 0.5f;
                            font = new Font(font.Name, fontSize, font.Style);
                            pdfSize = new PdfTrueTypeFont(font).MeasureString(str);
                        }
                    }
                }
            }
            GetDevice().DrawString(str, font, brush, rectF);
        }

        if (brushCreated)
        {
            brush.Dispose();
        }
    }

    /// <summary>
    /// Measures text as the bounds of one character range covering the whole string, in points on a
    /// 96 DPI bitmap. Empty or null text gives SizeF.Empty. A format passed in has its measurable
    /// ranges overwritten; a default one is created and disposed here.
    /// </summary>
    internal SizeF MeasureString2(string text, Font font, StringFormat format)
    {
        if (text == null || text.Length == 0)
        {
            return SizeF.Empty;
        }
        bool createdFormat = false;
        CharacterRange[] ranges = new CharacterRange[] { new CharacterRange(0, text.Length) };
        RectangleF bounds = default(RectangleF);
        if (format == null)
        {
            createdFormat = true;
            format = CreateMeasureFormat();
        }
        format.SetMeasurableCharacterRanges(ranges);
        using (Bitmap bitmap = new Bitmap(1, 1))
        {
            bitmap.SetResolution(96f, 96f);
            using (Graphics graphics = Graphics.FromImage(bitmap))
            {
                graphics.PageUnit = GraphicsUnit.Point;
                // The layout rectangle is effectively unbounded, so the measurement is not wrapped
                // or clipped by the layout area.
                Region[] regions = graphics.MeasureCharacterRanges(text, font, new Rectangle(0, 0, int.MaxValue, int.MaxValue), format);
                bounds = regions[0].GetBounds(graphics);
                // Adds the left inset again on the right. For example, bounds at X 1.5 and width
                // 50 report a width of 53.
                bounds.Width += 2f * bounds.X;
                regions[0].Dispose();
            }
        }
        if (createdFormat)
        {
            format.Dispose();
        }
        return bounds.Size;
    }

    /// <summary>
    /// Copies GenericTypographic so the shared instance is not modified, then counts trailing
    /// spaces and turns off clipping so measured widths include all characters.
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
    /// Shifts rect.Y by the difference between each font's ascent height, that is Height * Ascent /
    /// Size. For example, 12 * 0.9 = 10.8 for the original and 12 * 0.8 = 9.6 for the substitute
    /// move the rectangle down by 1.2.
    /// </summary>
    private void AdjustBaseline(Font original, Font substitute, ref RectangleF rect)
    {
        PdfFontBase originalFont = new PdfTrueTypeFont(original);
        PdfFontBase substituteFont = new PdfTrueTypeFont(substitute);
        rect.Y += originalFont.Height * (originalFont.Metrics.Ascent / originalFont.Metrics.Size)
            - substituteFont.Height * (substituteFont.Metrics.Ascent / substituteFont.Metrics.Size);
    }

    /// <summary>
    /// After the brush, two 4-byte fields are skipped, then the glyph count, the UTF-16 characters
    /// and one position per character. Each character is drawn separately in a zero-size rectangle
    /// whose top lies one em size in points above its position, and only an inline brush is
    /// disposed at the end.
    /// </summary>
    private void ReadDrawDriver(byte[] data, int flags)
    {
        bool brushCreated;
        Font font = _objectList.GetFont(GetObjectId(flags));
        int index = 0;
        int valueLength = MetafileRecordBase.FloatLength;
        Brush brush = ReadBrush(data, ref index, flags, out brushCreated);
        index += MetafileRecordBase.IntLength;
        index += MetafileRecordBase.IntLength;
        int length = BitConverter.ToInt32(data, index);
        index += MetafileRecordBase.IntLength;
        char[] glyphs = Encoding.Unicode.GetChars(data, index, length * 2);
        index += length * 2;
        PointF point = new PointF();
        foreach (char glyph in glyphs)
        {
            point = GetPoint(data, ref index, valueLength);
            RectangleF rectF = new RectangleF(point.X, point.Y - font.SizeInPoints, 0f, 0f);
            GetDevice().DrawString(glyph.ToString(), font, brush, rectF);
        }
        if (brushCreated)
        {
            brush.Dispose();
        }
    }

    /// <summary>
    /// Skipped on an embedded device, matching the parameterized ReadBeginContainer. The state id
    /// in the first four bytes selects the container stored at BeginContainer; a missing or
    /// other-typed entry is passed on as null.
    /// </summary>
    private void ReadEndContainer(byte[] data)
    {
        if (GetDevice().IsEmbedded())
        {
            return;
        }
        if (data == null)
        {
            throw new ArgumentNullException("data");
        }
        int state = BitConverter.ToInt32(data, 0);
        GraphicsContainer container = _objectList.GetState(state) as GraphicsContainer;
        GetDevice().EndContainer(container);
    }

    /// <summary>
    /// The fill mode comes from bit 0x2000 of the flags (set means Winding). Then come the brush, a
    /// float tension, the point count and points in the flagged coordinate width.
    /// </summary>
    private void ReadFillClosedCurve(byte[] data, int flags)
    {
        FillMode fillMode = GetFillMode(flags);
        int index = 0;
        Brush brush = ReadBrush(data, ref index, flags);
        float tension = ReadValue(data, index, MetafileRecordBase.FloatLength);
        index += MetafileRecordBase.FloatLength;
        int count = BitConverter.ToInt32(data, index);
        index += MetafileRecordBase.IntLength;
        int valueLength = ReadFloatLength(flags);
        PointF[] points = GetPoints(data, ref index, count, valueLength);
        GetDevice().FillClosedCurve(brush, points, fillMode, tension);
    }

    /// <summary>
    /// Reads the brush, inline or from the table, then one rectangle in the flagged coordinate
    /// width.
    /// </summary>
    private void ReadFillEllipse(byte[] data, int flags)
    {
        if (data == null)
        {
            throw new ArgumentNullException("data");
        }

        int index = 0;
        Brush brush = ReadBrush(data, ref index, flags);
        int valueLength = ReadFloatLength(flags);
        RectangleF rect = GetRectangle(data, ref index, valueLength);
        GetDevice().FillEllipse(brush, rect);
    }

    /// <summary>
    /// The brush field is read even when the path slot is empty, but in that case nothing is
    /// filled.
    /// </summary>
    private void ReadFillPath(byte[] data, int flags)
    {
        if (data == null)
        {
            throw new ArgumentNullException("data");
        }
        GraphicsPath path = _objectList.GetObject(GetObjectId(flags)) as GraphicsPath;
        int index = 0;
        Brush brush = ReadBrush(data, ref index, flags);
        if (path == null)
        {
            return;
        }
        GetDevice().FillPath(brush, path);
    }

    /// <summary>
    /// The brush comes first, then two float angles and the rectangle in the flagged width, passed
    /// to FillPie as separate coordinates.
    /// </summary>
    private void ReadFillPie(byte[] data, int flags)
    {
        if (data == null)
        {
            throw new ArgumentNullException("data");
        }
        int index = 0;
        Brush brush = ReadBrush(data, ref index, flags);
        int valueLength = MetafileRecordBase.FloatLength;
        float startAngle = ReadValue(data, index, valueLength);
        index += valueLength;
        float sweepAngle = ReadValue(data, index, valueLength);
        index += valueLength;
        valueLength = ReadFloatLength(flags);
        RectangleF rect = GetRectangle(data, ref index, valueLength);
        GetDevice().FillPie(brush, rect.X, rect.Y, rect.Width, rect.Height, startAngle, sweepAngle);
    }

    /// <summary>
    /// Brush, point count and points in the flagged width, in that order.
    /// </summary>
    private void ReadFillPolygon(byte[] data, int flags)
    {
        if (data == null)
        {
            throw new ArgumentNullException("data");
        }
        int index = 0;
        Brush brush = ReadBrush(data, ref index, flags);
        int count = BitConverter.ToInt32(data, index);
        index += MetafileRecordBase.IntLength;
        int valueLength = ReadFloatLength(flags);
        PointF[] points = GetPoints(data, ref index, count, valueLength);
        GetDevice().FillPolygon(brush, points);
    }

    /// <summary>
    /// While m_valid is true, a brush that is not solid, or has any color channel equal to 255,
    /// clears m_valid and that record is not drawn. Once cleared, later FillRects records draw
    /// without this check.
    /// </summary>
    private void ReadFillRects(byte[] data, int flags)
    {
        if (data == null)
        {
            throw new ArgumentNullException("data");
        }
        int index = 0;
        Brush brush = ReadBrush(data, ref index, flags);
        int count = BitConverter.ToInt32(data, index);
        index += MetafileRecordBase.IntLength;
        int valueLength = ReadFloatLength(flags);
        CheckCount(data, index, count, 4 * valueLength);
        RectangleF[] rects = new RectangleF[count];
        for (int i = 0; i < count; i++)
        {
            rects[i] = GetRectangle(data, ref index, valueLength);
        }
        if (m_valid)
        {
            SolidBrush solidBrush = brush as SolidBrush;
            if (solidBrush == null
                || solidBrush.Color.R == 255
                || solidBrush.Color.G == 255
                || solidBrush.Color.B == 255)
            {
                m_valid = false;
                return;
            }
        }
        GetDevice().FillRectangles(brush, rects);
    }

    /// <summary>
    /// The brush is read from the payload while the region comes from the flagged slot; if no
    /// region is found, nothing is filled.
    /// </summary>
    private void ReadFillRegion(byte[] data, int flags)
    {
        if (data == null)
        {
            throw new ArgumentNullException("data");
        }
        int index = 0;
        Brush brush = ReadBrush(data, ref index, flags);
        Region region = _objectList.GetObject(GetObjectId(flags)) as Region;
        if (region == null)
        {
            return;
        }
        GetDevice().FillRegion(brush, region);
    }

    /// <summary>
    /// Six float matrix elements follow; bit 0x2000 of the flags selects append order, otherwise
    /// the matrix is prepended.
    /// </summary>
    private void ReadMultiplyWorldTransform(byte[] data, int flags)
    {
        if (data == null)
        {
            throw new ArgumentNullException("data");
        }
        int index = 0;
        Matrix matrix = GetMatrix(data, ref index, MetafileRecordBase.FloatLength);
        MatrixOrder order = GetMatrixOrder(flags);
        GetDevice().MultiplyTransform(matrix, order);
    }

    /// <summary>
    /// Bits 8 to 15 of the flags, kept in place rather than shifted down, select the object kind,
    /// and the low byte gives the slot. An unknown kind or a null result leaves the slot as it was;
    /// otherwise SetObject stores the new object there for later records.
    /// </summary>
    private void ReadObject(byte[] data, int flags)
    {
        if (data == null)
        {
            throw new ArgumentNullException("data");
        }
        ObjectType objectType = (ObjectType)(flags & 0xff00);
        int slot = GetObjectId(flags);
        object obj = null;
        int index = 0;
        switch (objectType)
        {
            case ObjectType.Brush:
                obj = GetBrush(data, ref index);
                break;
            case ObjectType.Pen:
                obj = GetPen(data, ref index);
                break;
            case ObjectType.Path:
                obj = GetPath(data, ref index);
                break;
            case ObjectType.Region:
                obj = GetRegion(data, ref index);
                break;
            case ObjectType.Image:
                obj = GetImage(data, ref index);
                break;
            case ObjectType.Font:
                obj = GetFont(data, ref index);
                break;
            case ObjectType.StringFormat:
                obj = GetStringFormat(data, ref index);
                break;
            default:
                break;
        }
        if (obj != null)
        {
            this._objectList.SetObject(slot, obj);
        }
    }

    /// <summary>
    /// Two float offsets move the current clip.
    /// </summary>
    private void ReadOffsetClip(byte[] data)
    {
        if (data == null)
        {
            throw new ArgumentNullException("data");
        }
        int index = 0;
        int valueLength = MetafileRecordBase.FloatLength;
        float dx = ReadValue(data, index, valueLength);
        index += valueLength;
        float dy = ReadValue(data, index, valueLength);
        index += valueLength;
        GetDevice().TranslateClip(dx, dy);
    }

    private void ReadResetClip(byte[] data)
    {
        if (data == null)
        {
            throw new ArgumentNullException("data");
        }
        GetDevice().ResetClip();
    }

    private void ReadResetWorldTransform(byte[] data)
    {
        if (data == null)
        {
            throw new ArgumentNullException("data");
        }
        GetDevice().ResetTransform();
    }

    /// <summary>
    /// The id in the first four bytes selects the state saved by ReadSave under the same id.
    /// </summary>
    private void ReadRestore(byte[] data)
    {
        if (data == null)
        {
            throw new ArgumentNullException("data");
        }
        int count = BitConverter.ToInt32(data, 0);
        GraphicsState g = this._objectList.GetState(count) as GraphicsState;
        GetDevice().Restore(g);
    }

    /// <summary>
    /// One float angle in degrees, with the order taken from bit 0x2000 as in the other transform
    /// records.
    /// </summary>
    private void ReadRotateWorldTransform(byte[] data, int flags)
    {
        if (data == null)
        {
            throw new ArgumentNullException("data");
        }
        int index = 0;
        int valueLength = MetafileRecordBase.FloatLength;
        float angle = ReadValue(data, index, valueLength);
        MatrixOrder order = GetMatrixOrder(flags);
        GetDevice().RotateTransform(angle, order);
    }

    /// <summary>
    /// Stores the device's saved state under the id from the payload so a Restore with the same id
    /// can return to it.
    /// </summary>
    private void ReadSave(byte[] data)
    {
        if (data == null)
        {
            throw new ArgumentNullException("data");
        }
        int state = BitConverter.ToInt32(data, 0);
        this._objectList.AddState(state, GetDevice().Save());
    }

    /// <summary>
    /// Two float scale factors, with the order from bit 0x2000 of the flags.
    /// </summary>
    private void ReadScaleWorldTransform(byte[] data, int flags)
    {
        if (data == null)
        {
            throw new ArgumentNullException("data");
        }
        int index = 0;
        int valueLength = MetafileRecordBase.FloatLength;
        float scaleX = ReadValue(data, index, valueLength);
        index += valueLength;
        float scaleY = ReadValue(data, index, valueLength);
        index += valueLength;
        MatrixOrder matrixOrder = GetMatrixOrder(flags);
        GetDevice().ScaleTransform(scaleX, scaleY, matrixOrder);
    }

    /// <summary>
    /// Only checks the payload; anti-aliasing on the device is left as it is.
    /// </summary>
    private void ReadSetAntiAlias(byte[] data, int flags)
    {
        if (data == null)
        {
            throw new ArgumentNullException("data");
        }
    }

    /// <summary>
    /// The combine mode comes from bits 8 to 15 of the flags, and the path from the low-byte slot;
    /// nothing is clipped when the slot holds no path.
    /// </summary>
    private void ReadSetClipPath(byte[] data, int flags)
    {
        if (data == null)
        {
            throw new ArgumentNullException("data");
        }

        CombineMode combineMode = GetCombineMode(flags);
        GraphicsPath gp = this._objectList.GetObject(GetObjectId(flags)) as GraphicsPath;
        using (gp)
        {
            if (gp != null)
            {
                GetDevice().SetClip(gp, combineMode);
            }
        }
    }

    /// <summary>
    /// The rectangle is always read as four floats, whatever the flags' coordinate bit says.
    /// </summary>
    private void ReadSetClipRect(byte[] data, int flags)
    {
        if (data == null)
        {
            throw new ArgumentNullException("data");
        }
        int index = 0;
        RectangleF rect = GetRectangle(data, ref index, MetafileRecordBase.FloatLength);
        CombineMode combineMode = GetCombineMode(flags);
        GetDevice().SetClip(rect, combineMode);
    }

    /// <summary>
    /// Empty regions, tested against the object table's Graphics, and missing regions leave the
    /// clip unchanged.
    /// </summary>
    private void ReadSetClipRegion(byte[] data, int flags)
    {
        if (data == null)
        {
            throw new ArgumentNullException("data");
        }
        CombineMode combineMode = GetCombineMode(flags);
        Region region = _objectList.GetObject(GetObjectId(flags)) as Region;
        if (region == null || region.IsEmpty(_objectList.GetGraphics()))
        {
            return;
        }
        GetDevice().SetClip(region, combineMode);
    }

    /// <summary>
    /// Handling these record types here with empty bodies keeps them out of the default branch, so
    /// they are not replayed through PlayRecord and have no effect.
    /// </summary>
    private void ReadSetCompositingMode(byte[] data, int flags)
    {
    }

    private void ReadSetCompositingQuality(byte[] data, int flags)
    {
    }

    private void ReadSetInter(byte[] data, int flags)
    {
    }

    /// <summary>
    /// The unit is the whole flags value and the scale is the first float. World units are ignored,
    /// Point is kept, and any other unit becomes Pixel. The scale is multiplied by the device's
    /// scale factor, so 0.5 with a factor of 2 gives a page scale of 1.
    /// </summary>
    private void ReadSetPageTransform(byte[] data, int flags)
    {
        if (data == null)
        {
            throw new ArgumentNullException("data");
        }

        GraphicsUnit unit = (GraphicsUnit)flags;
        float scale = BitConverter.ToSingle(data, 0);
        if (unit == GraphicsUnit.World)
        {
            return;
        }
        GetDevice().SetPageUnit(unit == GraphicsUnit.Point ? unit : GraphicsUnit.Pixel);
        GetDevice().SetPageScale(GetDevice().GetScaleFactor() * scale);
    }

    private void ReadSetPixelOffsetMode(byte[] data, int flags)
    {
    }

    /// <summary>
    /// Two 32-bit integers give the rendering origin in device coordinates.
    /// </summary>
    private void ReadSetRenderingOrigin(byte[] data)
    {
        if (data == null)
        {
            throw new ArgumentNullException("data");
        }
        int index = 0;
        int x = BitConverter.ToInt32(data, index);
        index += MetafileRecordBase.IntLength;
        int y = BitConverter.ToInt32(data, index);
        GetDevice().SetRenderingOrigin(new Point(x, y));
    }

    private void SetTextContrast(int flags)
    {
    }

    /// <summary>
    /// The flags value is used directly as the TextRenderingHint and set on the device's Graphics.
    /// </summary>
    private void SetTextRenderingHint(int flags)
    {
        TextRenderingHint hin = (TextRenderingHint)flags;
        GetDevice().GetGraphics().TextRenderingHint = hin;
    }

    /// <summary>
    /// Replaces the whole world transform with the six float elements of the payload.
    /// </summary>
    private void ReadSetWorldTransform(byte[] data)
    {
        int index = 0;
        Matrix matrix = GetMatrix(data, ref index, MetafileRecordBase.FloatLength);
        GetDevice().SetTransform(matrix);
    }

    /// <summary>
    /// Two float offsets, with the order from bit 0x2000 of the flags.
    /// </summary>
    private void ReadTranslateWorldTransform(byte[] data, int flags)
    {
        if (data == null)
        {
            throw new ArgumentNullException("data");
        }
        int index = 0;
        int valueLength = MetafileRecordBase.FloatLength;
        float translateDx = ReadValue(data, index, valueLength);
        index += valueLength;
        float translateDy = ReadValue(data, index, valueLength);
        index += valueLength;
        MatrixOrder matrixOrder = GetMatrixOrder(flags);
        GetDevice().TranslateTransform(translateDx, translateDy, matrixOrder);
    }

    /// <summary>
    /// Reads the version, skips a field, reads the pen flags, skips the unit, then reads the width.
    /// Each optional field follows only when its flag bit is set, in this fixed order, so the
    /// checks must stay in order or every later field is misread. The pen's brush comes last.
    /// _capStyleGp is cleared first, so it only holds a cap path from this pen.
    /// </summary>
    private Pen GetPen(byte[] data, ref int offset)
    {
        if (data == null)
        {
            throw new ArgumentNullException("data");
        }
        int intLength = MetafileRecordBase.IntLength;
        int floatLength = MetafileRecordBase.FloatLength;
        _capStyleGp = null;
        Pen pen = null;
        int version = BitConverter.ToInt32(data, offset);
        offset += intLength;
        offset += intLength;
        int valueLength = floatLength;
        PenFlags type = (PenFlags)BitConverter.ToInt32(data, offset);
        offset += intLength;
        offset += intLength;
        float width = ReadValue(data, offset, valueLength);
        offset += valueLength;
        pen = new Pen(Color.Empty, width);
        if ((type & PenFlags.Transform) != 0)
        {
            Matrix transForm = GetMatrix(data, ref offset, floatLength);
            pen.Transform = transForm;
        }
        if ((type & PenFlags.StartCap) != 0)
        {
            int start = BitConverter.ToInt32(data, offset);
            offset += intLength;
            pen.StartCap = (LineCap)start;
        }
        if ((type & PenFlags.EndCap) != 0)
        {
            int end = BitConverter.ToInt32(data, offset);
            offset += intLength;
            pen.EndCap = (LineCap)end;
        }

        if ((type & PenFlags.LineJoin) != 0)
        {
            int join = BitConverter.ToInt32(data, offset);
            offset += intLength;
            pen.LineJoin = (LineJoin)join;
        }

        if ((type & PenFlags.MiterLimit) != 0)
        {
            float miter = BitConverter.ToSingle(data, offset);
            offset += floatLength;
            pen.MiterLimit = miter;
        }

        if ((type & PenFlags.DashStyle) != 0)
        {
            int lineStyle = BitConverter.ToInt32(data, offset);
            offset += intLength;
            pen.DashStyle = (DashStyle)lineStyle;
        }

        if ((type & PenFlags.DashCap) != 0)
        {
            DashCap cap = (DashCap)BitConverter.ToInt32(data, offset);
            offset += intLength;
            pen.DashCap = cap;
        }

        if ((type & PenFlags.DashOffset) != 0)
        {
            float dash = BitConverter.ToSingle(data, offset);
            offset += floatLength;
            pen.DashOffset = dash;
        }

        if ((type & PenFlags.DashPattern) != 0)
        {
            float[] dashPattern = GetArray(data, ref offset, floatLength);
            pen.DashPattern = dashPattern;
        }

        if ((type & PenFlags.Alignment) != 0)
        {
            PenAlignment align = (PenAlignment)BitConverter.ToInt32(data, offset);
            offset += intLength;
            pen.Alignment = align;
        }

        if ((type & PenFlags.CompoundArray) != 0)
        {
            float[] compoundArray = GetArray(data, ref offset, floatLength);
            pen.CompoundArray = compoundArray;
        }

        // A custom start cap is skipped using its leading byte length; only the end cap is
        // decoded.
        if ((type & PenFlags.CustomStartCap) != 0)
        {
            int start = BitConverter.ToInt32(data, offset);
            offset += intLength;
            offset += start;
        }

        // Skips four 4-byte fields, reads the end cap, then steps forward four bytes at a time
        // until an integer equal to this pen's version appears. The cap path is parsed from that
        // point and a copy kept in _capStyleGp for ReadDrawCurve.
        if ((type & PenFlags.CustomEndCap) != 0)
        {
            offset += intLength;
            offset += intLength;
            offset += intLength;
            offset += intLength;
            LineCap endCap = (LineCap)BitConverter.ToInt32(data, offset);
            int value;
            do
            {
                offset += intLength;
                value = BitConverter.ToInt32(data, offset);
            }
            while (value != version);
            GraphicsPath gp = GetCapPath(data, ref offset, (int)type);
            this._capStyleGp = new GraphicsPath(gp.PathPoints, gp.PathTypes);
            pen.Width = width;
            pen.EndCap = endCap;
        }

        Brush brush = GetBrush(data, ref offset);
        pen.Brush = brush;
        return pen;
    }

    /// <summary>
    /// Skips one field, reads the point count, skips another, then reads the points (width from bit
    /// 0x4000 of the pen flags) and one type byte per point. Unlike GetPath, no padding is skipped
    /// after the type bytes.
    /// </summary>
    private GraphicsPath GetCapPath(byte[] data, ref int offset, int flags)
    {
        GraphicsPath gp = null;
        offset += MetafileRecordBase.IntLength;
        int pointNum = BitConverter.ToInt32(data, offset);
        offset += MetafileRecordBase.IntLength;
        offset += MetafileRecordBase.IntLength;
        PointF[] pts = GetPoints(data, ref offset, pointNum, ReadFloatLength(flags));
        byte[] conTrolPoint = new byte[pointNum];
        Array.Copy(data, offset, conTrolPoint, 0, pointNum);
        gp = new GraphicsPath(pts, conTrolPoint);
        offset += pointNum;
        return gp;
    }

    /// <summary>
    /// A kind of 0 gives null. For a bitmap with nonzero width, height and stride, the pixels are
    /// checked and copied row by row into a new Bitmap; any other bitmap, and a metafile, are
    /// decoded from their bytes with Image.FromStream. Any other kind leaves size at 0, and
    /// Image.FromStream rejects the empty stream.
    /// </summary>
    private Image GetImage(byte[] data, ref int offset)
    {
        if (data == null)
        {
            throw new ArgumentNullException("data");
        }
        offset += MetafileRecordBase.IntLength;
        int valueLength = MetafileRecordBase.IntLength;
        Image image = null;
        int imageFilterType = BitConverter.ToInt32(data, offset);
        offset += valueLength;
        ObjectImageFormat objectImageType = (ObjectImageFormat)imageFilterType;
        if (imageFilterType == 0)
        {
            return image;
        }

        bool isRawBitmap = false;
        int size = 0;
        if (objectImageType == ObjectImageFormat.Bitmap)
        {
            int width = BitConverter.ToInt32(data, offset);
            offset += valueLength;
            int height = BitConverter.ToInt32(data, offset);
            offset += valueLength;
            int stride = BitConverter.ToInt32(data, offset);
            offset += valueLength;
            PixelFormat pixelFormat = (PixelFormat)BitConverter.ToInt32(data, offset);
            offset += valueLength;
            isRawBitmap = width != 0 && height != 0 && stride != 0;
            offset += MetafileRecordBase.IntLength;
            if (isRawBitmap)
            {
                // Checks that no value is negative, that stride * height bytes remain in the
                // payload, and that a row of pixels fits in stride bytes, all in long arithmetic
                // to avoid overflow. For example, width 10 at 32 bits per pixel needs 320 bits,
                // which fits a stride of 40 bytes.
                if (width < 0 || height < 0 || stride < 0
                    || (long)stride * height > data.Length - offset
                    || (long)width * Image.GetPixelFormatSize(pixelFormat) > (long)stride * 8)
                {
                    throw new ArgumentOutOfRangeException("data");
                }
                size = stride * height;
                byte[] imageBuf = new byte[size];
                Array.Copy(data, offset, imageBuf, 0, size);
                Bitmap bitmap = new Bitmap(width, height, pixelFormat);
                BitmapData bitmapData = bitmap.LockBits(new Rectangle(0, 0, width, height),
                    ImageLockMode.ReadWrite, pixelFormat);
                IntPtr ptr = bitmapData.Scan0;
                // The locked bitmap's stride can differ from the record's, and can be negative for
                // bottom-up bitmaps, so each row is copied separately with the shorter of the two
                // lengths.
                int rowLength = Math.Min(stride, Math.Abs(bitmapData.Stride));
                for (int row = 0; row < height; row++)
                {
                    IntPtr rowPtr = new IntPtr(ptr.ToInt64() + (long)row * bitmapData.Stride);
                    Marshal.Copy(imageBuf, row * stride, rowPtr, rowLength);
                }
                bitmap.UnlockBits(bitmapData);
                image = bitmap;
            }
            else
            {
                size = data.Length - offset;
            }
        }
        else if (objectImageType == ObjectImageFormat.Metafile)
        {
            offset += MetafileRecordBase.IntLength;
            size = BitConverter.ToInt32(data, offset);
            offset += MetafileRecordBase.IntLength;
        }

        if (isRawBitmap)
        {
            return image;
        }
        // The stream stays open because an image from Image.FromStream needs its stream for as
        // long as the image is used.
        MemoryStream stream = new MemoryStream(data, offset, size);
        image = Image.FromStream(stream);
        return image;
    }

    /// <summary>
    /// After the version come the point count and path flags; bit 0x2000 of those flags selects
    /// Winding fill. A count of 0 or less gives an empty path. The type bytes after the points are
    /// padded to a 4-byte boundary, so five points consume five type bytes plus three padding
    /// bytes.
    /// </summary>
    private GraphicsPath GetPath(byte[] data, ref int offset)
    {
        if (data == null)
        {
            throw new ArgumentNullException("data");
        }
        offset += MetafileRecordBase.IntLength;
        GraphicsPath gp = null;
        int size = BitConverter.ToInt32(data, offset);
        offset += MetafileRecordBase.IntLength;
        int pathFlags = BitConverter.ToInt32(data, offset);
        offset += MetafileRecordBase.IntLength;
        FillMode fillType = GetFillMode(pathFlags);

        if (size <= 0)
        {
            gp = new GraphicsPath();
        }
        else
        {
            PointF[] points = GetPoints(data, ref offset, size, ReadFloatLength(pathFlags));
            byte[] tempPath = new byte[size];
            Array.Copy(data, offset, tempPath, 0, size);
            gp = new GraphicsPath(points, tempPath);
            offset += size;
            int tempSize = size % 4;
            if (tempSize > 0)
            {
                offset += 4 - tempSize;
            }
        }
        gp.FillMode = fillType;
        return gp;
    }

    /// <summary>
    /// The count read after the version is halved to give the number of combine modes, which are
    /// stored in reverse order. The first node becomes the result, and each later node is combined
    /// into it using the modes in that stored order. For example, a count of 5 reads modes m0 and
    /// m1 and applies m1 and then m0. Decoding stops early when the payload runs out.
    /// </summary>
    private Region GetRegion(byte[] data, ref int offset)
    {
        if (data == null)
        {
            throw new ArgumentNullException("data");
        }
        Region r = null;
        offset += MetafileRecordBase.IntLength;
        int valueLength = MetafileRecordBase.IntLength;
        int count = BitConverter.ToInt32(data, offset);
        offset += valueLength;
        count /= 2;
        CheckCount(data, offset, count, valueLength);
        CombineMode[] combineModes = new CombineMode[count];
        for (int index = 0; index < count; index++)
        {
            int combineMode = BitConverter.ToInt32(data, offset);
            offset += valueLength;
            combineModes[combineModes.Length - 1 - index] = (CombineMode)combineMode;
        }

        r = GetRegionNode(data, ref offset, valueLength);
        if (offset >= data.Length || combineModes.Length <= 0)
        {
            return r;
        }

        for (int offsetIndex = 0; offsetIndex < combineModes.Length; offsetIndex++)
        {
            if (offset >= data.Length)
            {
                return r;
            }
            Region node = GetRegionNode(data, ref offset, valueLength);
            r = CombineRegion(r, node, combineModes[offsetIndex]);
        }
        return r;
    }

    /// <summary>
    /// The em size is divided by the device scale factor, so 24 with a factor of 2 gives 12. One
    /// 4-byte field is skipped after the style, and the family name takes two bytes per character
    /// of the stored length.
    /// </summary>
    private Font GetFont(byte[] data, ref int offset)
    {
        if (data == null)
        {
            throw new ArgumentNullException("Blob type is invalid.");
        }
        offset += MetafileRecordBase.IntLength;
        int valueLength = MetafileRecordBase.FloatLength;
        float emSize = ReadValue(data, offset, valueLength);
        offset += valueLength;
        emSize = emSize / GetDevice().GetScaleFactor();
        int unit = BitConverter.ToInt32(data, offset);
        offset += MetafileRecordBase.IntLength;
        GraphicsUnit gUnit = (GraphicsUnit)unit;
        int style = BitConverter.ToInt32(data, offset);
        offset += MetafileRecordBase.IntLength;
        FontStyle fontStyle = (FontStyle)style;
        offset += MetafileRecordBase.IntLength;
        int familyNameLength = BitConverter.ToInt32(data, offset);
        offset += MetafileRecordBase.IntLength;
        int charCount = familyNameLength << 1;
        char[] familyNameChar = Encoding.Unicode.GetChars(data, offset, charCount);
        offset += charCount;
        string familyName = new string(familyNameChar);
        return new Font(familyName, emSize, fontStyle, gUnit);
    }

    /// <summary>
    /// Reads fields in a fixed order: version (skipped), format flags, one skipped field,
    /// alignment, line alignment, digit substitution, the low 16 bits of the digit language, first
    /// tab offset, hotkey prefix, trimming, then the tab stop and range counts. The tab stops and
    /// ranges follow in that order.
    /// </summary>
    private StringFormat GetStringFormat(byte[] data, ref int offset)
    {
        if (data == null)
        {
            throw new ArgumentNullException("data");
        }
        offset += MetafileRecordBase.IntLength;
        int valueLength = MetafileRecordBase.IntLength;
        int formatFlag = BitConverter.ToInt32(data, offset);
        offset += valueLength;
        StringFormat format = new StringFormat((StringFormatFlags)formatFlag);
        offset += valueLength;
        int stringAlignment = BitConverter.ToInt32(data, offset);
        offset += valueLength;
        format.Alignment = (StringAlignment)stringAlignment;
        stringAlignment = BitConverter.ToInt32(data, offset);
        offset += valueLength;
        format.LineAlignment = (StringAlignment)stringAlignment;
        int stringSubstitute = BitConverter.ToInt32(data, offset);
        offset += valueLength;
        StringDigitSubstitute stringDigitSubstitute = (StringDigitSubstitute)stringSubstitute;
        int language = (BitConverter.ToInt32(data, offset)) & 0xffff;
        offset += valueLength;
        format.SetDigitSubstitution(language, stringDigitSubstitute);
        float firstTabOffset = BitConverter.ToSingle(data, offset);
        offset += MetafileRecordBase.FloatLength;
        stringSubstitute = BitConverter.ToInt32(data, offset);
        offset += valueLength;
        format.HotkeyPrefix = (HotkeyPrefix)stringSubstitute;
        offset += 12; // omit leadingmargin, trailingmargin, tracking
        stringSubstitute = BitConverter.ToInt32(data, offset);
        offset += valueLength;
        format.Trimming = (StringTrimming)stringSubstitute;
        int tabStopCount = BitConverter.ToInt32(data, offset);
        offset += valueLength;
        int rangeCount = BitConverter.ToInt32(data, offset);
        offset += valueLength;

        if (tabStopCount > 0)
        {
            CheckCount(data, offset, tabStopCount, MetafileRecordBase.FloatLength);
            float[] tabStops = new float[tabStopCount];
            for (int count = 0; count < tabStopCount; count++)
            {
                tabStops[count] = BitConverter.ToSingle(data, offset);
                offset += MetafileRecordBase.FloatLength;
            }
            format.SetTabStops(firstTabOffset, tabStops);
        }

        if (rangeCount > 0)
        {
            CheckCount(data, offset, rangeCount, 2 * MetafileRecordBase.IntLength);
            CharacterRange[] ranges = new CharacterRange[rangeCount];
            for (int count = 0; count < rangeCount; count++)
            {
                int first = BitConverter.ToInt32(data, offset);
                offset += MetafileRecordBase.IntLength;
                int length = BitConverter.ToInt32(data, offset);
                offset += MetafileRecordBase.IntLength;
                // The second integer is treated as an end position, so a pair of 3 and 8 becomes
                // CharacterRange(3, 5).
                ranges[count] = new CharacterRange(first, length - first);
            }
            format.SetMeasurableCharacterRanges(ranges);
        }

        return format;
    }

    /// <summary>
    /// Skips the version, then decodes the brush type and its body; an unknown type returns null,
    /// which drawing calls then receive.
    /// </summary>
    private Brush GetBrush(byte[] data, ref int offset)
    {
        offset += MetafileRecordBase.IntLength;
        BrushType type = (BrushType)BitConverter.ToInt32(data, offset);
        offset += MetafileRecordBase.IntLength;
        Brush brush = null;
        switch (type)
        {
            case BrushType.SolidBrush:
                Color color = GetColor(data, ref offset);
                brush = new SolidBrush(color);
                break;
            case BrushType.HatchBrush:
                brush = GetHatchBrush(data, ref offset);
                break;
            case BrushType.TextureBrush:
                brush = GetTextureBrush(data, ref offset);
                break;
            case BrushType.PathGradientBrush:
                brush = GetPathBrush(data, ref offset);
                break;
            case BrushType.LienarGradientBrush:
                brush = GetLinearBrush(data, ref offset);
                break;
            default:
                break;
        }
        return brush;
    }

    /// <summary>
    /// The hatch style is followed by the foreground and background colors, each four bytes.
    /// </summary>
    private Brush GetHatchBrush(byte[] data, ref int offset)
    {
        if (data == null)
        {
            throw new ArgumentNullException("data");
        }
        int hatchStyle = BitConverter.ToInt32(data, offset);
        offset += MetafileRecordBase.IntLength;
        HatchStyle style = (HatchStyle)hatchStyle;
        Color color = GetColor(data, ref offset);
        Color back = GetColor(data, ref offset);

        HatchBrush brush = new HatchBrush(style, color, back);
        return brush;
    }

    /// <summary>
    /// After flags and wrap mode come a float rectangle and four colors, of which only the first
    /// two become the start and end colors at angle 0. Optional transform, blend and color blend
    /// data follow in flag order; the color blend is read only while bytes remain.
    /// </summary>
    private Brush GetLinearBrush(byte[] data, ref int offset)
    {
        if (data == null)
        {
            throw new ArgumentNullException("data");
        }
        int colorsCount = 4;
        GradientBrushFlags brushFilter = GetFilterBrushType(data, ref offset);
        WrapMode wrapMode = GetWrapMode(data, ref offset);
        int valueLength = MetafileRecordBase.FloatLength;
        RectangleF rect = GetRectangle(data, ref offset, valueLength);
        Color[] colors = new Color[colorsCount];
        for (int count = 0; count < colorsCount; count++)
        {
            colors[count] = GetColor(data, ref offset);
        }
        LinearGradientBrush lgb = new LinearGradientBrush(rect, colors[0], colors[1], 0f);
        Blend blend = new Blend();
        lgb.Blend = blend;
        lgb.WrapMode = wrapMode;

        if ((brushFilter & GradientBrushFlags.Matrix) != 0)
        {
            Matrix mat = GetMatrix(data, ref offset, valueLength);
            lgb.Transform = mat;
        }

        if ((brushFilter & GradientBrushFlags.Blend) != 0)
        {
            float[] positions;
            float[] factors;
            offset = GetBlend(data, offset, MetafileRecordBase.FloatLength, out positions, out factors);
            Blend blend1 = new Blend();
            blend1.Factors = factors;
            blend1.Positions = positions;
            lgb.Blend = blend1;
        }

        if ((brushFilter & GradientBrushFlags.ColorBlend) != 0 && offset < data.Length)
        {
            ColorBlend colorBlend = GetColorBlendArray(data, ref offset, MetafileRecordBase.FloatLength);
            lgb.InterpolationColors = colorBlend;
        }

        lgb.GammaCorrection = (brushFilter & GradientBrushFlags.GammaCorrection) != 0;
        return lgb;
    }

    /// <summary>
    /// Reads flags, wrap mode, center color and point, then the surround colors, each checked at
    /// four bytes. One field is skipped before the boundary path, whose points shape the brush.
    /// Optional transform, blend, color blend and focus scales follow in flag order, with one field
    /// skipped before the focus scales.
    /// </summary>
    private Brush GetPathBrush(byte[] data, ref int offset)
    {
        if (data == null)
        {
            throw new ArgumentNullException("data");
        }
        int floatLength = MetafileRecordBase.FloatLength;
        GradientBrushFlags flag = GetFilterBrushType(data, ref offset);
        WrapMode wrapMode = GetWrapMode(data, ref offset);
        Color centerColor = GetColor(data, ref offset);
        PointF centerPoint = GetPoint(data, ref offset, floatLength);
        int colorsCount = BitConverter.ToInt32(data, offset);
        offset += MetafileRecordBase.IntLength;
        CheckCount(data, offset, colorsCount, 4);
        Color[] colors = new Color[colorsCount];
        for (int count = 0; count < colorsCount; count++)
        {
            colors[count] = GetColor(data, ref offset);
        }
        offset += MetafileRecordBase.IntLength;
        GraphicsPath path = GetPath(data, ref offset);
        PathGradientBrush pgb = new PathGradientBrush(path.PathPoints, wrapMode);
        pgb.CenterColor = centerColor;
        pgb.CenterPoint = centerPoint;
        pgb.SurroundColors = colors;
        Blend blend = new Blend();
        pgb.Blend = blend;

        if ((flag & GradientBrushFlags.Matrix) != 0)
        {
            Matrix matrix = GetMatrix(data, ref offset, floatLength);
            pgb.Transform = matrix;
        }

        if ((flag & GradientBrushFlags.Blend) != 0)
        {
            float[] positions;
            float[] factors;
            offset = GetBlend(data, offset, floatLength, out positions, out factors);
            Blend blend1 = new Blend();
            blend1.Factors = factors;
            blend1.Positions = positions;
            pgb.Blend = blend1;
        }

        if ((flag & GradientBrushFlags.ColorBlend) != 0)
        {
            ColorBlend colorBlend = GetColorBlendArray(data, ref offset, floatLength);
            pgb.InterpolationColors = colorBlend;
        }

        if ((flag & GradientBrushFlags.FocusScales) != 0)
        {
            offset += MetafileRecordBase.IntLength;
            PointF pf = GetPoint(data, ref offset, floatLength);
            pgb.FocusScales = pf;
        }

        return pgb;
    }

    /// <summary>
    /// Bit 0x2 of the brush flags means a float matrix follows the wrap mode; the image that comes
    /// last is decoded with GetImage.
    /// </summary>
    private Brush GetTextureBrush(byte[] data, ref int offset)
    {
        int brushFilter = BitConverter.ToInt32(data, offset);
        offset += MetafileRecordBase.IntLength;
        bool hasTransform = (brushFilter & 0x00000002) != 0;
        WrapMode wrapMode = GetWrapMode(data, ref offset);
        Matrix mat = null;
        if (hasTransform)
        {
            mat = GetMatrix(data, ref offset, MetafileRecordBase.FloatLength);
        }

        Image image = GetImage(data, ref offset);
        TextureBrush tb = new TextureBrush(image, wrapMode);
        if (hasTransform)
        {
            tb.Transform = mat;
        }
        return tb;
    }

    /// <summary>
    /// Bit 0x4000 set means coordinates are stored with ShortLength instead of FloatLength; every
    /// handler passes its flags here before reading points or rectangles.
    /// </summary>
    private int ReadFloatLength(int h)
    {
        if ((h & 0x4000) != 0)
        {
            return MetafileRecordBase.ShortLength;
        }

        return MetafileRecordBase.FloatLength;
    }

    private WrapMode GetWrapMode(byte[] data, ref int offset)
    {
        int brushFilter = BitConverter.ToInt32(data, offset);
        offset += MetafileRecordBase.IntLength;
        WrapMode mode = (WrapMode)brushFilter;
        return mode;
    }

    private GradientBrushFlags GetFilterBrushType(byte[] data, ref int offset)
    {
        int brushFilter = BitConverter.ToInt32(data, offset);
        offset += MetafileRecordBase.IntLength;
        GradientBrushFlags type = (GradientBrushFlags)brushFilter;
        return type;
    }

    /// <summary>
    /// Reads a count, checks room for a position and a factor per entry, then reads all positions
    /// followed by all factors. Both arrays are sorted together by position, so positions [1, 0]
    /// with factors [0.2, 0.8] become [0, 1] and [0.8, 0.2]. The new offset is returned rather than
    /// passed by ref.
    /// </summary>
    private int GetBlend(byte[] data, int offset, int valueLength, out float[] positions, out float[] factors)
    {
        int index = offset;
        int num = BitConverter.ToInt32(data, index);
        index += MetafileRecordBase.IntLength;
        CheckCount(data, index, num, 2 * MetafileRecordBase.FloatLength);
        positions = new float[num];
        factors = new float[num];

        for (int i = 0; i < num; i++)
        {
            positions[i] = ReadValue(data, index, MetafileRecordBase.FloatLength);
            index += MetafileRecordBase.FloatLength;
        }

        for (int i = 0; i < num; i++)
        {
            factors[i] = ReadValue(data, index, MetafileRecordBase.FloatLength);
            index += MetafileRecordBase.FloatLength;
        }

        Array.Sort(positions, factors);
        return index;
    }

    /// <summary>
    /// Each entry needs a position of valueLength bytes and a four-byte color. All positions come
    /// first, then all colors, and both are sorted together by position.
    /// </summary>
    private ColorBlend GetColorBlendArray(byte[] data, ref int offset, int valueLength)
    {
        int count = BitConverter.ToInt32(data, offset);
        offset += MetafileRecordBase.IntLength;
        CheckCount(data, offset, count, valueLength + 4);
        float[] posision = new float[count];
        for (int num = 0; num < count; num++)
        {
            float p = ReadValue(data, offset, valueLength);
            offset += valueLength;
            posision[num] = p;
        }

        Color[] colors = new Color[count];
        for (int index = 0; index < count; index++)
        {
            colors[index] = GetColor(data, ref offset);
        }

        ColorBlend colorBlend = new ColorBlend(count);
        Array.Sort(posision, colors);
        colorBlend.Positions = posision;
        colorBlend.Colors = colors;
        return colorBlend;
    }

    /// <summary>
    /// Dividing the remaining bytes by the item size avoids overflowing count * itemSize. For
    /// example, 100 bytes left at 8 bytes per item allows at most 12 items; a negative count or an
    /// offset outside the array also throws.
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
    /// Checks room for itemCount x and y pairs at offsetSize bytes each, then reads them in order,
    /// moving offset past them.
    /// </summary>
    private PointF[] GetPoints(byte[] data, ref int offset, int itemCount, int offsetSize)
    {
        CheckCount(data, offset, itemCount, 2 * offsetSize);
        PointF[] points = new PointF[itemCount];
        for (int count = 0; count < itemCount; count++)
        {
            points[count] = GetPoint(data, ref offset, offsetSize);
        }
        return points;
    }

    private PointF GetPoint(byte[] data, ref int offset, int valueSize)
    {
        float x = ReadValue(data, offset, valueSize);
        offset += valueSize;
        float y = ReadValue(data, offset, valueSize);
        offset += valueSize;
        PointF pt = new PointF(x, y);
        return pt;
    }

    /// <summary>
    /// Reads x, y, width and height in that order, each valueLength bytes wide, and moves offset
    /// past all four.
    /// </summary>
    private RectangleF GetRectangle(byte[] data, ref int offset, int valueLength)
    {
        if (data == null)
        {
            throw new ArgumentNullException("data");
        }
        float x = ReadValue(data, offset, valueLength);
        offset += valueLength;
        float y = ReadValue(data, offset, valueLength);
        offset += valueLength;
        float width = ReadValue(data, offset, valueLength);
        offset += valueLength;
        float height = ReadValue(data, offset, valueLength);
        offset += valueLength;
        return new RectangleF(x, y, width, height);
    }

    /// <summary>
    /// Reads a 32-bit value at offset without moving it; callers use it for state ids.
    /// </summary>
    private int GetOffset(byte[] data, ref int offset)
    {
        int length = BitConverter.ToInt32(data, offset);
        return length;
    }

    /// <summary>
    /// Bytes are stored as blue, green, red, alpha, so 10 20 30 FF hex gives alpha FF and red 30,
    /// green 20, blue 10 hex.
    /// </summary>
    private Color GetColor(byte[] data, ref int offset)
    {
        if (data == null)
        {
            throw new ArgumentNullException("data");
        }
        byte blue = data[offset];
        offset += 1;
        byte green = data[offset];
        offset += 1;
        byte red = data[offset];
        offset += 1;
        byte alpha = data[offset];
        offset += 1;
        Color c = Color.FromArgb(alpha, red, green, blue);
        return c;
    }

    /// <summary>
    /// The six values map in order onto the Matrix constructor's m11, m12, m21, m22, dx and dy.
    /// </summary>
    private Matrix GetMatrix(byte[] data, ref int offset, int valueLength)
    {
        if (data == null)
        {
            throw new ArgumentNullException("data");
        }
        float[] m = new float[6];
        for (int index = 0; index < m.Length; index++)
        {
            float value = ReadValue(data, offset, valueLength);
            offset += valueLength;
            m[index] = value;
        }
        Matrix r = new Matrix(m[0], m[1], m[2], m[3], m[4], m[5]);
        return r;
    }

    /// <summary>
    /// Bits 8 to 15 of the flags, shifted down, give the CombineMode value.
    /// </summary>
    private CombineMode GetCombineMode(int flag)
    {
        int combineType = (flag >> 8) & 0xff;
        CombineMode mode = (CombineMode)combineType;
        return mode;
    }

    private MatrixOrder GetMatrixOrder(int flag)
    {
        if ((flag & 0x00002000) != 0)
        {
            return MatrixOrder.Append;
        }
        return MatrixOrder.Prepend;
    }

    /// <summary>
    /// A 32-bit count, checked against the remaining bytes, is followed by that many values; pens
    /// use it for dash patterns and compound arrays.
    /// </summary>
    private float[] GetArray(byte[] data, ref int offset, int valueLength)
    {
        if (data == null)
        {
            throw new ArgumentNullException("data");
        }
        int num = BitConverter.ToInt32(data, offset);
        offset += MetafileRecordBase.IntLength;
        CheckCount(data, offset, num, valueLength);
        float[] allDp = new float[num];
        for (int index = 0; index < num; index++)
        {
            float dp = ReadValue(data, offset, valueLength);
            offset += valueLength;
            allDp[index] = dp;
        }
        return allDp;
    }

    /// <summary>
    /// Skips one 4-byte field before the path, which GetPath reads starting with its own version
    /// field.
    /// </summary>
    private GraphicsPath GetRegionPath(byte[] data, ref int offset, int valueLength)
    {
        if (data == null)
        {
            throw new ArgumentNullException("data");
        }
        offset += MetafileRecordBase.IntLength;
        GraphicsPath gp = GetPath(data, ref offset);
        return gp;
    }

    /// <summary>
    /// A leading 32-bit value selects a rectangle, a path, an empty region or an infinite region;
    /// any other value returns null, which CombineRegion rejects by throwing.
    /// </summary>
    private Region GetRegionNode(byte[] data, ref int offset, int valueLength)
    {
        if (data == null)
        {
            throw new ArgumentNullException("data");
        }
        Region region = null;
        ObjectRegionInitState state = (ObjectRegionInitState)BitConverter.ToInt32(data, offset);
        offset += MetafileRecordBase.IntLength;
        switch (state)
        {
            case ObjectRegionInitState.Rectangle:
                RectangleF rect = GetRectangle(data, ref offset, valueLength);
                region = new Region(rect);
                break;
            case ObjectRegionInitState.GraphpicsPath:
                GraphicsPath path = GetRegionPath(data, ref offset, valueLength);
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
    /// Replace returns a clone of the other region; the other modes change region in place and
    /// return it. A mode not listed leaves region unchanged.
    /// </summary>
    private Region CombineRegion(Region region, Region other, CombineMode combineMode)
    {
        if (region == null)
        {
            throw new ArgumentNullException("region");
        }
        if (other == null)
        {
            throw new ArgumentNullException("other");
        }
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
    /// The low byte selects the object table slot, so at most 256 slots are addressable.
    /// </summary>
    private int GetObjectId(int flags)
    {
        return flags & 0xff;
    }

    /// <summary>
    /// Bit 0x8000 set means the record holds a four-byte color instead of a brush id.
    /// </summary>
    private bool IsColorBrush(int flags)
    {
        return (flags & 0x8000) > 0;
    }

    private FillMode GetFillMode(int flags)
    {
        if ((flags & 0x2000) != 0)
        {
            return FillMode.Winding;
        }
        return FillMode.Alternate;
    }

    /// <summary>
    /// A color in the flags builds a new SolidBrush that no caller of this overload disposes;
    /// otherwise the brush is looked up in the object table by the 32-bit id.
    /// </summary>
    private Brush ReadBrush(byte[] data, ref int offset, int flags)
    {
        Brush brush;
        if (IsColorBrush(flags))
        {
            Color color = GetColor(data, ref offset);
            brush = new SolidBrush(color);
        }
        else
        {
            int brushId = BitConverter.ToInt32(data, offset);
            offset += MetafileRecordBase.IntLength;
            brush = _objectList.GetBrush(brushId);
        }
        return brush;
    }

    /// <summary>
    /// created is true only when a new SolidBrush is built from an inline color, so callers dispose
    /// only those and leave table brushes alone.
    /// </summary>
    private Brush ReadBrush(byte[] data, ref int offset, int flags, out bool created)
    {
        Brush brush;
        if (IsColorBrush(flags))
        {
            Color color = GetColor(data, ref offset);
            brush = new SolidBrush(color);
            created = true;
        }
        else
        {
            int brushId = BitConverter.ToInt32(data, offset);
            offset += MetafileRecordBase.IntLength;
            brush = _objectList.GetBrush(brushId);
            created = false;
        }
        return brush;
    }

    /// <summary>
    /// Reads four 32-bit integers as x, y, width and height; ReadHeader uses it for the header
    /// bounds.
    /// </summary>
    private Rectangle ReadRectangle(byte[] data, ref int offset)
    {
        int valueLength = MetafileRecordBase.IntLength;
        int x = BitConverter.ToInt32(data, offset);
        offset += valueLength;
        int y = BitConverter.ToInt32(data, offset);
        offset += valueLength;
        int width = BitConverter.ToInt32(data, offset);
        offset += valueLength;
        int height = BitConverter.ToInt32(data, offset);
        offset += valueLength;
        return new Rectangle(x, y, width, height);
    }

    /// <summary>
    /// A GetDC record turns on forwarding unless the metafile type is EmfPlusDual. While forwarding
    /// is on, payload-less records with type values from 1 to 122 are played through PlayRecord,
    /// and the first one outside that range turns forwarding off.
    /// </summary>
    private void EnumerateWithNoData(EmfPlusRecordType recordType, int flags, int dataSize, IntPtr data, PlayRecordCallback callbackData)
    {
        if (recordType == EmfPlusRecordType.GetDC && _MetafileType != MetafileType.EmfPlusDual)
        {
            _playGdiRecords = true;
            return;
        }
        if (!_playGdiRecords)
        {
            return;
        }
        if ((int)recordType >= 1 && (int)recordType <= 122)
        {
            PlayRecord(recordType, flags, dataSize, data, callbackData);
        }
        else
        {
            _playGdiRecords = false;
        }
    }

    /// <summary>
    /// Rejects only NaN coordinates; negative, zero and infinite values pass.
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
    /// Returns null for non-bitmaps and PNG images, when no encoder matches the MIME type, or when
    /// saving fails, so callers fall back to the table's image. Otherwise the bitmap is re-encoded
    /// at quality 100 into a new stream that the caller must dispose.
    /// </summary>
    private MemoryStream ConvertImage(Image image)
    {
        if (image == null || !(image is Bitmap) || image.RawFormat.Equals(ImageFormat.Png))
        {
            return null;
        }
        MemoryStream stream = new MemoryStream();
        EncoderParameter parameter = new EncoderParameter(System.Drawing.Imaging.Encoder.Quality, (byte)100);
        EncoderParameters parameters = new EncoderParameters(1);
        parameters.Param[0] = parameter;
        ImageCodecInfo[] encoders = ImageCodecInfo.GetImageEncoders();
        ImageCodecInfo codec = null;
        foreach (ImageCodecInfo encoder in encoders)
        {
            if (encoder.MimeType == "")
            {
                codec = encoder;
                break;
            }
        }
        if (codec == null)
        {
            stream.Dispose();
            return null;
        }
        try
        {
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
        }
        return stream;
    }

    /// <summary>
    /// Checks each character against the Unicode Devanagari block, U+0900 to U+097F, and stops at
    /// the first match.
    /// </summary>
    private bool ContainsDevanagari(string text)
    {
        foreach (char c in text)
        {
            if (c >= 0x0900 && c <= 0x097F)
            {
                return true;
            }
        }
        return false;
    }
}

/*
 * Replays a metafile onto a RenderCanvas by handing GDI+ an enumeration callback that copies each
 * record into a managed buffer and decodes it into canvas drawing, clipping, transform and state
 * calls. Object records decode pens, brushes, paths, regions, images, fonts and string formats
 * into a lazily created object table keyed by the low byte of the record flags, and later draw
 * records fetch them from it by the same id. Save and container records park canvas state in that
 * table under a stack index that Restore and EndContainer take back out. The EMF header sets the
 * canvas frame and begins rendering, and either end-of-file record ends it. Plain GDI records that
 * follow a GetDC record are forwarded to the base player until a non-GDI record closes that
 * section.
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

internal partial class PdfMetafileRenderer : EmfRecordPlayer
{
    /// <summary>
    /// Reports the metafile type given to the frame-based constructor; the canvas-based constructor
    /// never assigns the field, so there it keeps its default. PlayEmfRecord reads it to decide
    /// whether a GetDC record opens a GDI section.
    /// </summary>
    public override MetafileType Type
    {
        get { return m_type; }
    }

    /// <summary>
    /// Creates the table on first use, so a renderer that never meets an object, save or container
    /// record never allocates one, and Dispose2 can treat a null field as nothing to release.
    /// </summary>
    private ObjectTable Objects
    {
        get
        {
            if (m_objects == null)
            {
                m_objects = new ObjectTable();
            }
            return m_objects;
        }
    }

    /// <summary>
    /// Both constructors build one unit convertor per axis from the frame's width and height and
    /// start with background skipping on, so the first matching FillRects record can be dropped.
    /// </summary>
    public PdfMetafileRenderer(MetafileType type, SizeF frame) : base(frame)
    {
        // Stays true until ReadFillRects meets a fill whose brush is not solid or has a colour
        // channel at 255; that one fill is skipped and the flag is cleared.
        m_skipBackground = true;
        m_type = type;
        m_convertorx = new PdfUnitConvertor(frame.Width);
        m_convertory = new PdfUnitConvertor(frame.Height);
    }

    /// <summary>
    /// Takes an existing canvas instead of a frame size for the base player; m_type is left at its
    /// default here.
    /// </summary>
    public PdfMetafileRenderer(RenderCanvas canvas, SizeF frame) : base(canvas)
    {
        m_skipBackground = true;
        m_convertorx = new PdfUnitConvertor(frame.Width);
        m_convertory = new PdfUnitConvertor(frame.Height);
    }

    /// <summary>
    /// Releases the base player first, then the object table and the last custom cap path; nulling
    /// the fields makes a second call do nothing and lets Objects build a fresh table if the
    /// renderer is used again.
    /// </summary>
    public override void Dispose2()
    {
        base.Dispose2();

        if (m_objects != null)
        {
            m_objects.Dispose();
            m_objects = null;
        }

        if (m_customCapPath != null)
        {
            m_customCapPath.Dispose();
            m_customCapPath = null;
        }
    }

    /// <summary>
    /// The base player enumerates the metafile through this delegate, so every record arrives at
    /// EnumerateMetafileCallback.
    /// </summary>
    protected override Graphics.EnumerateMetafileProc CreateCallback()
    {
        return new Graphics.EnumerateMetafileProc(EnumerateMetafileCallback);
    }

    /// <summary>
    /// Every record is first offered to the GDI-section tracker, then decoded by type; any
    /// exception from a decoder is swallowed and the method returns true in all cases, so one
    /// malformed record is dropped while enumeration carries on with the next.
    /// </summary>
    private bool EnumerateMetafileCallback(EmfPlusRecordType recordType, int flags, int dataSize, IntPtr record, PlayRecordCallback callbackData)
    {
        // The buffer is sized from dataSize even when the record pointer is zero, in which case
        // the decoders read an all-zero buffer of that length.
        byte[] data = new byte[dataSize];
        if (record != IntPtr.Zero)
        {
            Marshal.Copy(record, data, 0, dataSize);
        }

        // Runs before decoding for each record, so the GetDC tracking sees records in stream order
        // whatever the switch below does with them.
        PlayEmfRecord(recordType, flags, dataSize, record, callbackData);

        try
        {
            // The EMF header and EMF end-of-file records are tested before the EMF+ switch; the
            // header fixes the frame and starts rendering, and both end-of-file kinds finish it.
            if (recordType == EmfPlusRecordType.EmfHeader)
            {
                ReadEmfHeader(data);
            }
            else if (recordType == EmfPlusRecordType.EmfEof)
            {
                FinishRendering();
            }
            else
            {
                switch (recordType)
                {
                    case EmfPlusRecordType.Header:
                        ReadHeader(data, flags);
                        break;
                    case EmfPlusRecordType.EndOfFile:
                        FinishRendering();
                        break;
                    // Comment, GetDC and multi-format records are not decoded here; they pass
                    // unchanged to the base player's PlayRecord.
                    case EmfPlusRecordType.Comment:
                    case EmfPlusRecordType.GetDC:
                    case EmfPlusRecordType.MultiFormatStart:
                    case EmfPlusRecordType.MultiFormatSection:
                    case EmfPlusRecordType.MultiFormatEnd:
                        PlayRecord(recordType, flags, dataSize, record, callbackData);
                        break;
                    case EmfPlusRecordType.Object:
                        ReadObject(data, flags);
                        break;
                    case EmfPlusRecordType.Clear:
                        ReadClear(data);
                        break;
                    case EmfPlusRecordType.FillRects:
                        ReadFillRects(data, flags);
                        break;
                    case EmfPlusRecordType.DrawRects:
                        ReadDrawRects(data, flags);
                        break;
                    case EmfPlusRecordType.FillPolygon:
                        ReadFillPolygon(data, flags);
                        break;
                    case EmfPlusRecordType.DrawLines:
                        ReadDrawLines(data, flags);
                        break;
                    case EmfPlusRecordType.FillEllipse:
                        ReadFillEllipse(data, flags);
                        break;
                    case EmfPlusRecordType.DrawEllipse:
                        ReadDrawEllipse(data, flags);
                        break;
                    case EmfPlusRecordType.FillPie:
                        ReadFillPie(data, flags);
                        break;
                    case EmfPlusRecordType.DrawPie:
                        ReadDrawPie(data, flags);
                        break;
                    case EmfPlusRecordType.DrawArc:
                        ReadDrawArc(data, flags);
                        break;
                    case EmfPlusRecordType.FillRegion:
                        ReadFillRegion(data, flags);
                        break;
                    case EmfPlusRecordType.FillPath:
                        ReadFillPath(data, flags);
                        break;
                    case EmfPlusRecordType.DrawPath:
                        ReadDrawPath(data, flags);
                        break;
                    case EmfPlusRecordType.FillClosedCurve:
                        ReadFillClosedCurve(data, flags);
                        break;
                    case EmfPlusRecordType.DrawClosedCurve:
                        ReadDrawClosedCurve(data, flags);
                        break;
                    case EmfPlusRecordType.DrawCurve:
                        ReadDrawCurve(data, flags);
                        break;
                    case EmfPlusRecordType.DrawBeziers:
                        ReadDrawBeziers(data, flags);
                        break;
                    case EmfPlusRecordType.DrawImage:
                        ReadDrawImage(data, flags);
                        break;
                    case EmfPlusRecordType.DrawImagePoints:
                        ReadDrawImagePoints(data, flags);
                        break;
                    case EmfPlusRecordType.DrawString:
                        ReadDrawString(data, flags);
                        break;
                    case EmfPlusRecordType.SetRenderingOrigin:
                        ReadSetRenderingOrigin(data);
                        break;
                    case EmfPlusRecordType.SetAntiAliasMode:
                        ReadSetAntiAlias(data, flags);
                        break;
                    case EmfPlusRecordType.SetTextRenderingHint:
                        ReadSetTextRenderingHint(flags);
                        break;
                    case EmfPlusRecordType.SetTextContrast:
                        ReadSetTextContrast(flags);
                        break;
                    case EmfPlusRecordType.SetInterpolationMode:
                        ReadSetInterpolationMode(data, flags);
                        break;
                    case EmfPlusRecordType.SetPixelOffsetMode:
                        ReadSetPixelOffsetMode(data, flags);
                        break;
                    case EmfPlusRecordType.SetCompositingMode:
                        ReadSetCompositingMode(data, flags);
                        break;
                    case EmfPlusRecordType.SetCompositingQuality:
                        ReadSetCompositingQuality(data, flags);
                        break;
                    case EmfPlusRecordType.Save:
                        ReadSave(data);
                        break;
                    case EmfPlusRecordType.Restore:
                        ReadRestore(data);
                        break;
                    case EmfPlusRecordType.BeginContainer:
                        ReadBeginContainer(data, flags);
                        break;
                    case EmfPlusRecordType.BeginContainerNoParams:
                        ReadBeginContainerNoParams(data);
                        break;
                    case EmfPlusRecordType.EndContainer:
                        ReadEndContainer(data);
                        break;
                    case EmfPlusRecordType.SetWorldTransform:
                        ReadSetWorldTransform(data);
                        break;
                    case EmfPlusRecordType.ResetWorldTransform:
                        ReadResetWorldTransform(data);
                        break;
                    case EmfPlusRecordType.MultiplyWorldTransform:
                        ReadMultiplyWorldTransform(data, flags);
                        break;
                    case EmfPlusRecordType.TranslateWorldTransform:
                        ReadTranslateWorldTransform(data, flags);
                        break;
                    case EmfPlusRecordType.ScaleWorldTransform:
                        ReadScaleWorldTransform(data, flags);
                        break;
                    case EmfPlusRecordType.RotateWorldTransform:
                        ReadRotateWorldTransform(data, flags);
                        break;
                    case EmfPlusRecordType.SetPageTransform:
                        // Only the first SetPageTransform record per canvas is applied. The canvas
                        // flag is raised before decoding, so even if ReadSetPageTransform throws,
                        // later page transform records are ignored.
                        if (!GetCanvas().IsPageTransformSet())
                        {
                            GetCanvas().SetPageTransformSet(true);
                            ReadSetPageTransform(data, flags);
                        }
                        break;
                    case EmfPlusRecordType.ResetClip:
                        ReadResetClip(data);
                        break;
                    case EmfPlusRecordType.SetClipRect:
                        ReadSetClipRect(data, flags);
                        break;
                    case EmfPlusRecordType.SetClipPath:
                        ReadSetClipPath(data, flags);
                        break;
                    case EmfPlusRecordType.SetClipRegion:
                        ReadSetClipRegion(data, flags);
                        break;
                    case EmfPlusRecordType.OffsetClip:
                        ReadOffsetClip(data);
                        break;
                    case EmfPlusRecordType.DrawDriverString:
                        ReadDrawDriverString(data, flags);
                        break;
                    default:
                        // Record types with no decoder, including plain EMF records, are handed to
                        // the base player.
                        PlayRecord(recordType, flags, dataSize, record, callbackData);
                        break;
                }
            }
        }
        catch
        {
        }
        return true;
    }

    /// <summary>
    /// The record body and flags are not read; the player's current page unit and scale are copied
    /// to the canvas only when they differ from Display and 1, so default values leave the canvas
    /// settings as they were.
    /// </summary>
    private void ReadHeader(byte[] data, int flags)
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
    /// Reads the header's bounds as four Int32 values and fits them to the canvas. Example with
    /// bounds (4, 6, 100, 50) on a canvas sized 202 by 102: the nonzero offset widens the bounds to
    /// 101 by 51 at the origin, scaleX = 202 / 101 = 2, scaleY = 102 / 51 = 2, origin = (-4 + 2, -6
    /// + 2) = (-2, -4), and SetFrame receives that origin and a scale of (2, 2).
    /// </summary>
    private void ReadEmfHeader(byte[] data)
    {
        if (data == null)
        {
            throw new ArgumentNullException("data");
        }

        int index = 0;
        Rectangle bounds = ReadRectangle(data, ref index);
        // The offset is captured before the location is cleared, because the scale and origin
        // below still need it.
        PointF offset = bounds.Location;
        // A header whose bounds do not start at zero is widened by one unit on each axis and moved
        // to the origin, so the offset is carried only by the origin computed below.
        if (offset != PointF.Empty)
        {
            bounds.Width += 1;
            bounds.Height += 1;
            bounds.Location = Point.Empty;
        }

        SizeF size;
        // In layout-only mode the target size equals the bounds, so both scales come out as
        // exactly 1; otherwise the canvas's own bounds set the target size.
        if (GetCanvas().IsLayoutOnly())
        {
            size = bounds.Size;
        }
        else
        {
            size = GetCanvas().GetBounds().Size;
        }

        // The equality tests return exactly 1 instead of a quotient when the sizes already match;
        // the Y test adds the vertical offset to the canvas height before comparing.
        float scaleX = (size.Width == bounds.Width) ? 1f : size.Width / bounds.Width;
        float scaleY = (size.Height + offset.Y == bounds.Height) ? 1f : size.Height / bounds.Height;
        PointF origin = PointF.Empty;

        if (offset != PointF.Empty)
        {
            if (offset.X < 0f)
            {
                scaleX = (size.Width + offset.X == bounds.Width) ? 1f : (size.Width + offset.X) / bounds.Width;
            }
            if (offset.Y < 0f)
            {
                scaleY = (size.Width + offset.Y == bounds.Height) ? 1f : (size.Height + offset.Y) / bounds.Height;
            }
            origin = new PointF(-offset.X + 2f, -offset.Y + 2f);
        }

        // The frame is set only when neither offset is negative; with a negative offset the canvas
        // frame is left unchanged, though rendering still starts.
        if (offset.X >= 0f && offset.Y >= 0f)
        {
            GetCanvas().SetFrame(origin, new SizeF(scaleX, scaleY));
        }

        StartRendering();
    }

    private void StartRendering()
    {
        GetCanvas().BeginRender();
    }

    private void FinishRendering()
    {
        GetCanvas().EndRender();
    }

    /// <summary>
    /// In layout-only mode no container is opened. Otherwise the destination and source rectangles
    /// are read as floats, the whole flags value becomes the unit, and the canvas container is
    /// stored under the stack index that follows the rectangles so ReadEndContainer can find it.
    /// </summary>
    private void ReadBeginContainer(byte[] data, int flags)
    {
        if (GetCanvas().IsLayoutOnly())
        {
            return;
        }
        if (data == null)
        {
            throw new ArgumentNullException("data");
        }

        int index = 0;
        int size = EmfRecordPlayerBase.FloatSize;
        RectangleF destRect = ReadRectangle(data, ref index, size);
        RectangleF srcRect = ReadRectangle(data, ref index, size);
        GraphicsUnit unit = (GraphicsUnit)flags;
        GraphicsContainer container = GetCanvas().BeginContainer(destRect, srcRect, unit);
        // PeekInt32 reads without advancing the index; nothing is read after the stack index.
        int stackIndex = PeekInt32(data, ref index);
        Objects.AddObject(stackIndex, container);
    }

    /// <summary>
    /// The stack index is the record's first Int32. Unlike ReadBeginContainer this handler has no
    /// layout-only early return.
    /// </summary>
    private void ReadBeginContainerNoParams(byte[] data)
    {
        if (data == null)
        {
            throw new ArgumentNullException("data");
        }

        GraphicsContainer container = GetCanvas().BeginContainer();
        int index = 0;
        int stackIndex = PeekInt32(data, ref index);
        Objects.AddObject(stackIndex, container);
    }

    /// <summary>
    /// The clear colour is the first four bytes of the record, in the blue, green, red, alpha order
    /// that ReadColor expects.
    /// </summary>
    private void ReadClear(byte[] data)
    {
        if (data == null)
        {
            throw new ArgumentNullException("data");
        }

        int index = 0;
        Color color = ReadColor(data, ref index);
        GetCanvas().Clear(color);
    }

    /// <summary>
    /// The pen comes from the object id in the low byte of flags; a missing id, or one that holds
    /// something other than a Pen, drops the record. The body is start angle, sweep angle, then a
    /// rectangle whose element width depends on flag bit 0x4000.
    /// </summary>
    private void ReadDrawArc(byte[] data, int flags)
    {
        if (data == null)
        {
            throw new ArgumentNullException("data");
        }

        Pen pen = Objects.GetObject(GetObjectId(flags)) as Pen;
        if (pen == null)
        {
            return;
        }

        int size = EmfRecordPlayerBase.FloatSize;
        int index = 0;
        // Each angle is a float of FloatSize bytes, so the rectangle starts after two of them.
        float startAngle = ReadFloat(data, index, size);
        index += size;
        float sweepAngle = ReadFloat(data, index, size);
        index += size;
        size = GetPointSize(flags);
        RectangleF rect = ReadRectangle(data, ref index, size);
        GetCanvas().DrawArc(pen, rect, startAngle, sweepAngle);
    }

    /// <summary>
    /// The body is a point count followed by that many points; ReadPoints checks the count against
    /// the remaining bytes before anything is allocated.
    /// </summary>
    private void ReadDrawBeziers(byte[] data, int flags)
    {
        if (data == null)
        {
            throw new ArgumentNullException("data");
        }

        Pen pen = Objects.GetObject(GetObjectId(flags)) as Pen;
        if (pen == null)
        {
            return;
        }

        int index = 0;
        int size = EmfRecordPlayerBase.IntSize;
        int count = BitConverter.ToInt32(data, index);
        index += size;
        size = GetPointSize(flags);
        PointF[] points = ReadPoints(data, ref index, count, size);
        GetCanvas().DrawBeziers(pen, points);
    }

    /// <summary>
    /// There is no null-data test or pen test here, so a missing pen is passed to the canvas as
    /// null. The tension and the count each take IntSize bytes, and the fill mode is fixed to
    /// Winding whatever the flags hold.
    /// </summary>
    private void ReadDrawClosedCurve(byte[] data, int flags)
    {
        Pen pen = Objects.GetObject(GetObjectId(flags)) as Pen;
        int index = 0;
        float tension = ReadFloat(data, index, EmfRecordPlayerBase.IntSize);
        index += EmfRecordPlayerBase.IntSize;
        int count = BitConverter.ToInt32(data, index);
        index += EmfRecordPlayerBase.IntSize;
        PointF[] points = ReadPoints(data, ref index, count, GetPointSize(flags));
        PdfFillMode fillMode = PdfFillMode.Winding;
        GetCanvas().DrawClosedCurve(pen, points, tension, fillMode);
    }

    /// <summary>
    /// The body is tension, offset, a segment count that is skipped, then the point count and
    /// points. The points of the last pen's custom end cap path are passed along when one was
    /// decoded, and the float offset is truncated to an int.
    /// </summary>
    private void ReadDrawCurve(byte[] data, int flags)
    {
        if (data == null)
        {
            throw new ArgumentNullException("data");
        }

        Pen pen = Objects.GetObject(GetObjectId(flags)) as Pen;
        int index = 0;
        float tension = ReadFloat(data, index, EmfRecordPlayerBase.IntSize);
        index += EmfRecordPlayerBase.IntSize;
        float offset = ReadFloat(data, index, EmfRecordPlayerBase.IntSize);
        index += EmfRecordPlayerBase.IntSize;
        // number of segments
        index += EmfRecordPlayerBase.IntSize;
        int count = BitConverter.ToInt32(data, index);
        index += EmfRecordPlayerBase.IntSize;
        PointF[] points = ReadPoints(data, ref index, count, GetPointSize(flags));
        PointF[] capPoints = null;
        // m_customCapPath belongs to the most recently decoded pen, whichever pen this record
        // uses.
        if (m_customCapPath != null)
        {
            capPoints = m_customCapPath.PathPoints;
        }
        GetCanvas().DrawCurve(pen, points, capPoints, (int)offset, 1, tension);
    }

    /// <summary>
    /// Same pen lookup as the other stroke records; a missing pen drops the record, and the
    /// rectangle's element width comes from flag bit 0x4000.
    /// </summary>
    private void ReadDrawEllipse(byte[] data, int flags)
    {
        if (data == null)
        {
            throw new ArgumentNullException("data");
        }

        Pen pen = Objects.GetObject(GetObjectId(flags)) as Pen;
        if (pen == null)
        {
            return;
        }

        int index = 0;
        int size = GetPointSize(flags);
        RectangleF rect = ReadRectangle(data, ref index, size);
        GetCanvas().DrawEllipse(pen, rect);
    }

    /// <summary>
    /// The body is an image attributes id, which is skipped, then the source unit, a float source
    /// rectangle and a destination rectangle whose element width follows flag bit 0x4000. Bitmaps
    /// that EncodeImage re-encodes are drawn from the re-encoded copy; otherwise the original image
    /// is drawn.
    /// </summary>
    private void ReadDrawImage(byte[] data, int flags)
    {
        if (data == null)
        {
            throw new ArgumentNullException("data");
        }

        Image image = Objects.GetObject(GetObjectId(flags)) as Image;
        if (image == null)
        {
            return;
        }

        int index = 0;
        int size = EmfRecordPlayerBase.IntSize;
        // image attributes id
        index += size;
        GraphicsUnit srcUnit = (GraphicsUnit)BitConverter.ToInt32(data, index);
        index += size;
        size = EmfRecordPlayerBase.FloatSize;
        RectangleF srcRect = ReadRectangle(data, ref index, size);
        size = GetPointSize(flags);
        RectangleF destRect = ReadRectangle(data, ref index, size);

        MemoryStream stream = EncodeImage(image);
        if (stream == null)
        {
            GetCanvas().DrawImage(image, destRect, srcRect, srcUnit);
            return;
        }

        // The re-encoded image and its stream are disposed right after the canvas call, so that
        // call is their only use.
        Image encoded = Image.FromStream(stream);
        GetCanvas().DrawImage(encoded, destRect, srcRect, srcUnit);
        encoded.Dispose();
        stream.Dispose();
    }

    /// <summary>
    /// A negative attributes id means no ImageAttributes; a non-negative one is looked up in the
    /// object table and may still come back null. After the float source rectangle come a point
    /// count and that many destination points.
    /// </summary>
    private void ReadDrawImagePoints(byte[] data, int flags)
    {
        if (data == null)
        {
            throw new ArgumentNullException("data");
        }

        Image image = Objects.GetObject(GetObjectId(flags)) as Image;
        if (image == null)
        {
            return;
        }

        int index = 0;
        int size = EmfRecordPlayerBase.IntSize;
        int attributesId = BitConverter.ToInt32(data, index);
        index += size;
        ImageAttributes attributes = (attributesId >= 0) ? Objects.GetObject(attributesId) as ImageAttributes : null;
        GraphicsUnit srcUnit = (GraphicsUnit)BitConverter.ToInt32(data, index);
        index += size;
        size = EmfRecordPlayerBase.FloatSize;
        RectangleF srcRect = ReadRectangle(data, ref index, size);
        int count = BitConverter.ToInt32(data, index);
        index += size;
        size = GetPointSize(flags);
        PointF[] points = ReadPoints(data, ref index, count, size);

        MemoryStream stream = EncodeImage(image);
        if (stream == null)
        {
            GetCanvas().DrawImage(image, points, srcRect, srcUnit, attributes);
            return;
        }

        Image encoded = Image.FromStream(stream);
        GetCanvas().DrawImage(encoded, points, srcRect, srcUnit, attributes);
        encoded.Dispose();
        stream.Dispose();
    }

    /// <summary>
    /// The body is a point count and the points for a connected polyline; a missing pen drops the
    /// record.
    /// </summary>
    private void ReadDrawLines(byte[] data, int flags)
    {
        if (data == null)
        {
            throw new ArgumentNullException("data");
        }

        Pen pen = Objects.GetObject(GetObjectId(flags)) as Pen;
        if (pen == null)
        {
            return;
        }

        int index = 0;
        int size = EmfRecordPlayerBase.IntSize;
        int count = BitConverter.ToInt32(data, index);
        index += size;
        size = GetPointSize(flags);
        PointF[] points = ReadPoints(data, ref index, count, size);
        GetCanvas().DrawLines(pen, points);
    }

    /// <summary>
    /// This record names two objects: the pen id is the first Int32 of the body and the path id is
    /// the low byte of flags. Both must resolve to the right types or nothing is drawn.
    /// </summary>
    private void ReadDrawPath(byte[] data, int flags)
    {
        if (data == null)
        {
            throw new ArgumentNullException("data");
        }

        int penId = BitConverter.ToInt32(data, 0);
        Pen pen = Objects.GetObject(penId) as Pen;
        GraphicsPath path = Objects.GetObject(GetObjectId(flags)) as GraphicsPath;
        if (pen == null || path == null)
        {
            return;
        }
        GetCanvas().DrawPath(pen, path);
    }

    /// <summary>
    /// The layout matches ReadDrawArc: two float angles, then a rectangle sized by flag bit 0x4000.
    /// </summary>
    private void ReadDrawPie(byte[] data, int flags)
    {
        if (data == null)
        {
            throw new ArgumentNullException("data");
        }

        Pen pen = Objects.GetObject(GetObjectId(flags)) as Pen;
        if (pen == null)
        {
            return;
        }

        int index = 0;
        int size = EmfRecordPlayerBase.FloatSize;
        float startAngle = ReadFloat(data, index, size);
        index += size;
        float sweepAngle = ReadFloat(data, index, size);
        index += size;
        size = GetPointSize(flags);
        RectangleF rect = ReadRectangle(data, ref index, size);
        GetCanvas().DrawPie(pen, rect, startAngle, sweepAngle);
    }

    /// <summary>
    /// The rectangle count is checked against four coordinates per rectangle before the array is
    /// built; for example, a count of 3 with float coordinates needs 3 × 16 = 48 bytes after the
    /// count, and fewer makes CheckCount throw.
    /// </summary>
    private void ReadDrawRects(byte[] data, int flags)
    {
        if (data == null)
        {
            throw new ArgumentNullException("data");
        }

        Pen pen = Objects.GetObject(GetObjectId(flags)) as Pen;
        if (pen == null)
        {
            return;
        }

        int index = 0;
        int size = EmfRecordPlayerBase.IntSize;
        int count = BitConverter.ToInt32(data, index);
        index += size;
        size = GetPointSize(flags);
        CheckCount(data, index, count, 4 * size);
        RectangleF[] rects = new RectangleF[count];
        for (int i = 0; i < count; i++)
        {
            rects[i] = ReadRectangle(data, ref index, size);
        }
        GetCanvas().DrawRectangles(pen, rects);
    }

    /// <summary>
    /// Decodes text drawing: font from the flags id, brush inline or by id, a string format id
    /// (negative meaning none), a character count, a float layout rectangle, then the UTF-16 text.
    /// When the font cannot render the text, or its name matches the family literal checked below,
    /// a private font or the fallback family replaces it with the baseline realigned. Text with
    /// Devanagari characters is filled as glyph outlines; other text is drawn as a string, with or
    /// without the format.
    /// </summary>
    private void ReadDrawString(byte[] data, int flags)
    {
        if (data == null)
        {
            throw new ArgumentNullException("data");
        }

        int index = 0;
        int size = EmfRecordPlayerBase.FloatSize;
        bool isDevanagari = false;
        bool isSolidBrush;
        Font font = Objects.GetFont(GetObjectId(flags));
        Brush brush = ReadBrush(data, ref index, flags, out isSolidBrush);
        // The substitution flag is cleared for every string; TryUsePrivateFont raises it again
        // when it swaps in a private font.
        GetCanvas().SetFontSubstituted(false);
        int formatId = BitConverter.ToInt32(data, index);
        index += EmfRecordPlayerBase.IntSize;
        StringFormat format = (formatId >= 0) ? Objects.GetObject(formatId) as StringFormat : null;
        int length = BitConverter.ToInt32(data, index);
        index += EmfRecordPlayerBase.IntSize;
        RectangleF layoutRect = ReadRectangle(data, ref index, size);
        // The count is in UTF-16 code units, so twice that many bytes are decoded; a count of 5
        // reads 10 bytes.
        char[] characters = Encoding.Unicode.GetChars(data, index, length * 2);
        string text = new string(characters);

        if (PdfString.IsUnicode(text))
        {
            PdfFontBase pdfFont = new PdfTrueTypeFont(font);
            // Substitution is considered only for text that PdfString.IsUnicode accepts and that
            // this font cannot lay out.
            if (!pdfFont.GetLineInFont(text))
            {
                // Right-to-left text goes straight to the fallback family; the clone keeps the
                // original metrics so AdjustBaseline can realign the layout rectangle.
                if (format != null && (format.FormatFlags & StringFormatFlags.DirectionRightToLeft) != 0)
                {
                    Font original = font.Clone() as Font;
                    font = new Font("fallback-font", font.Size, font.Style);
                    AdjustBaseline(original, font, ref layoutRect);
                    original.Dispose();
                }
                else if (font.Name.ToLower().Equals("font-name"))
                {
                    string fontName = font.OriginalFontName.ToLowerInvariant();
                    string styledName = string.Concat(fontName, GetCanvas().GetStyleSuffix(font.Style));
                    // The styled private font name is tried before the plain one; only when
                    // neither is registered does the fallback family replace the font.
                    if (!TryUsePrivateFont(styledName, ref font) && !TryUsePrivateFont(fontName, ref font))
                    {
                        Font original = font.Clone() as Font;
                        font = new Font("fallback-font", font.Size, font.Style);
                        AdjustBaseline(original, font, ref layoutRect);
                        original.Dispose();
                    }
                }
            }
            // The Devanagari test runs only inside the Unicode branch, so text that IsUnicode
            // rejects is always drawn as a string.
            isDevanagari = ContainsDevanagari(text);
        }

        // The family-name check is repeated for every string, so a font still carrying that name
        // after the branch above goes through the private-font lookup again.
        if (font.Name.ToLower().Equals("font-name"))
        {
            string fontName = font.OriginalFontName.ToLowerInvariant();
            string styledName = string.Concat(fontName, GetCanvas().GetStyleSuffix(font.Style));
            if (!TryUsePrivateFont(styledName, ref font) && !TryUsePrivateFont(fontName, ref font))
            {
                Font original = font.Clone() as Font;
                try
                {
                    font = new Font("fallback-font", font.Size, font.Style);
                    AdjustBaseline(original, font, ref layoutRect);
                    SizeF originalSize = MeasureString2(text, original, null);
                    SizeF newSize = MeasureString2(text, font, null);
                    // A bold fallback that measures wider than the original is shrunk. Example:
                    // original 100 points wide and substitute 101.2 wide differ by 1.2, above
                    // 0.75, so the size drops 0.01 at a time, remeasuring after each step, until
                    // the difference falls below 0.75.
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
                finally
                {
                    if (original != null)
                    {
                        original.Dispose();
                    }
                }
            }
        }

        // Devanagari text is turned into glyph outlines with GraphicsPath.AddString and filled
        // with the brush, instead of being drawn as a string.
        if (isDevanagari)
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
            // For a zero-size layout rectangle in that family, extraHeight makes the loop bound
            // the original font's Height, and the font grows by 0.5 until the PDF-measured height
            // reaches it. Example: a font Height of 15 with a PDF height of 12 grows in 0.5 steps
            // until the PDF measurement is at least 15.
            if (layoutRect.Width == 0f && layoutRect.Height == 0f && font.Name.ToLower().Equals("font-name"))
            {
                using (Bitmap bitmap = new Bitmap(1, 1))
                {
                    using (Graphics graphics = Graphics.FromImage(bitmap))
                    {
                        SizeF gdiSize = graphics.MeasureString(text, font);
                        SizeF pdfSize = new PdfTrueTypeFont(font).MeasureString(text);
                        float extraHeight = gdiSize.Height - font.Height;
                        while (gdiSize.Height - extraHeight > pdfSize.Height)
                        {
                            float fontSize = font.Size + 0.5f;
                            font = new Font(font.Name, fontSize, font.Style);
                            pdfSize = new PdfTrueTypeFont(font).MeasureString(text);
                        }
                    }
                }
            }
            GetCanvas().DrawString(text, font, brush, layoutRect);
        }

        // Only a brush created from an inline colour is disposed; brushes taken from the object
        // table stay there for later records.
        if (isSolidBrush)
        {
            brush.Dispose();
        }
    }

    /// <summary>
    /// Looks the key up in the canvas's private font dictionary; on a hit the font is rebuilt from
    /// the first family of that collection at the same size and style, and the canvas is marked as
    /// using a substituted font.
    /// </summary>
    private bool TryUsePrivateFont(string key, ref Font font)
    {
        if (GetCanvas().GetPrivateFonts().Count <= 0 || !GetCanvas().GetPrivateFonts().ContainsKey(key))
        {
            return false;
        }

        FontCacheEntry entry = GetCanvas().GetPrivateFonts()[key];
        PrivateFontCollection collection = entry.GetFontCollection();
        font = new Font(collection.Families[0], font.Size, font.Style);
        GetCanvas().SetFontSubstituted(true);
        return true;
    }

    /// <summary>
    /// Measures text in points on a 96 dpi, one-pixel bitmap with one character range covering the
    /// whole string. The width adds twice the left offset, so the leading gap counts on both sides:
    /// a region at X = 1.5 with width 40 reports 43. Null or empty text returns SizeF.Empty.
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
        // Without a caller's format a typographic one is made and disposed here; a caller's format
        // has its measurable ranges overwritten by this call.
        if (format == null)
        {
            ownsFormat = true;
            format = CreateTypographicFormat();
        }

        format.SetMeasurableCharacterRanges(ranges);
        Bitmap bitmap = new Bitmap(1, 1);
        try
        {
            bitmap.SetResolution(96f, 96f);
            using (Graphics graphics = Graphics.FromImage(bitmap))
            {
                graphics.PageUnit = GraphicsUnit.Point;
                // The layout box is as large as an Int32 allows, so the measurement is never cut
                // short by wrapping against the box.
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
        finally
        {
            bitmap.Dispose();
        }

        if (ownsFormat)
        {
            format.Dispose();
            format = null;
        }
        return bounds.Size;
    }

    /// <summary>
    /// Starts from a copy of GenericTypographic, counts trailing spaces in measurements, turns off
    /// clipping and trims at word boundaries.
    /// </summary>
    private StringFormat CreateTypographicFormat()
    {
        StringFormat format = new StringFormat(StringFormat.GenericTypographic);
        format.FormatFlags |= StringFormatFlags.MeasureTrailingSpaces;
        format.FormatFlags |= StringFormatFlags.NoClip;
        format.Trimming = StringTrimming.Word;
        return format;
    }

    /// <summary>
    /// Shifts the rectangle down by the difference between the two fonts' ascent distances, each
    /// computed as font height × ascent / metrics height. Example: 12 × 0.8 = 9.6 for the original
    /// and 12 × 0.75 = 9 for the substitute moves Y by 0.6, so the substitute's baseline lands
    /// where the original's was.
    /// </summary>
    private void AdjustBaseline(Font original, Font substitute, ref RectangleF rect)
    {
        PdfFontBase originalFont = new PdfTrueTypeFont(original);
        PdfFontBase substituteFont = new PdfTrueTypeFont(substitute);
        rect.Y += originalFont.Height * (originalFont.Metrics.Ascent / originalFont.Metrics.Height)
            - substituteFont.Height * (substituteFont.Metrics.Ascent / substituteFont.Metrics.Height);
    }

    /// <summary>
    /// There is no null-data test here. After the brush, the options and matrix-present fields are
    /// skipped, a glyph count and that many UTF-16 glyph codes follow, and then one float position
    /// per glyph; each glyph is drawn as its own string.
    /// </summary>
    private void ReadDrawDriverString(byte[] data, int flags)
    {
        Font font = Objects.GetFont(GetObjectId(flags));
        int index = 0;
        int size = EmfRecordPlayerBase.FloatSize;
        bool isSolidBrush;
        Brush brush = ReadBrush(data, ref index, flags, out isSolidBrush);
        // driver string options
        index += EmfRecordPlayerBase.IntSize;
        // matrix present
        index += EmfRecordPlayerBase.IntSize;
        int length = BitConverter.ToInt32(data, index);
        index += EmfRecordPlayerBase.IntSize;
        char[] glyphs = Encoding.Unicode.GetChars(data, index, length * 2);
        index += length * 2;

        foreach (char glyph in glyphs)
        {
            PointF position = ReadPoint(data, ref index, size);
            // The position is treated as a baseline point, so the box top is moved up by the
            // font's size in points before drawing.
            RectangleF rect = new RectangleF(position.X, position.Y - font.SizeInPoints, 0f, 0f);
            GetCanvas().DrawString(glyph.ToString(), font, brush, rect);
        }

        if (isSolidBrush)
        {
            brush.Dispose();
        }
    }

    /// <summary>
    /// Closes a container opened by either begin handler; the stack index is the first Int32, and
    /// TakeObject removes the entry so the index can be reused. In layout-only mode nothing is
    /// closed.
    /// </summary>
    private void ReadEndContainer(byte[] data)
    {
        if (GetCanvas().IsLayoutOnly())
        {
            return;
        }
        if (data == null)
        {
            throw new ArgumentNullException("data");
        }

        int stackIndex = BitConverter.ToInt32(data, 0);
        GraphicsContainer container = Objects.TakeObject(stackIndex) as GraphicsContainer;
        GetCanvas().EndContainer(container);
    }

    /// <summary>
    /// The fill mode comes from flag bit 0x2000; the brush is inline or by id, followed by a float
    /// tension, a point count and the points.
    /// </summary>
    private void ReadFillClosedCurve(byte[] data, int flags)
    {
        FillMode fillMode = ToFillMode(flags);
        int index = 0;
        Brush brush = ReadBrush(data, ref index, flags);
        float tension = ReadFloat(data, index, EmfRecordPlayerBase.FloatSize);
        index += EmfRecordPlayerBase.FloatSize;
        int count = BitConverter.ToInt32(data, index);
        index += EmfRecordPlayerBase.IntSize;
        int size = GetPointSize(flags);
        PointF[] points = ReadPoints(data, ref index, count, size);
        GetCanvas().FillClosedCurve(brush, points, fillMode, tension);
    }

    /// <summary>
    /// The brush is read first because an inline colour or a brush id sits before the rectangle.
    /// </summary>
    private void ReadFillEllipse(byte[] data, int flags)
    {
        if (data == null)
        {
            throw new ArgumentNullException("data");
        }

        int index = 0;
        Brush brush = ReadBrush(data, ref index, flags);
        int size = GetPointSize(flags);
        RectangleF rect = ReadRectangle(data, ref index, size);
        GetCanvas().FillEllipse(brush, rect);
    }

    /// <summary>
    /// The brush is read before the path check; when the path id does not resolve to a GraphicsPath
    /// the record is dropped.
    /// </summary>
    private void ReadFillPath(byte[] data, int flags)
    {
        if (data == null)
        {
            throw new ArgumentNullException("data");
        }

        GraphicsPath path = Objects.GetObject(GetObjectId(flags)) as GraphicsPath;
        int index = 0;
        Brush brush = ReadBrush(data, ref index, flags);
        if (path == null)
        {
            return;
        }
        GetCanvas().FillPath(brush, path);
    }

    /// <summary>
    /// Same body as ReadDrawPie except that a brush comes first; the rectangle is passed to the
    /// canvas as separate coordinates.
    /// </summary>
    private void ReadFillPie(byte[] data, int flags)
    {
        if (data == null)
        {
            throw new ArgumentNullException("data");
        }

        int index = 0;
        Brush brush = ReadBrush(data, ref index, flags);
        int size = EmfRecordPlayerBase.FloatSize;
        float startAngle = ReadFloat(data, index, size);
        index += size;
        float sweepAngle = ReadFloat(data, index, size);
        index += size;
        size = GetPointSize(flags);
        RectangleF rect = ReadRectangle(data, ref index, size);
        GetCanvas().FillPie(brush, rect.X, rect.Y, rect.Width, rect.Height, startAngle, sweepAngle);
    }

    /// <summary>
    /// After the brush come a point count and the points, checked against the remaining bytes by
    /// ReadPoints.
    /// </summary>
    private void ReadFillPolygon(byte[] data, int flags)
    {
        if (data == null)
        {
            throw new ArgumentNullException("data");
        }

        int index = 0;
        Brush brush = ReadBrush(data, ref index, flags);
        int size = EmfRecordPlayerBase.IntSize;
        int count = BitConverter.ToInt32(data, index);
        index += size;
        size = GetPointSize(flags);
        PointF[] points = ReadPoints(data, ref index, count, size);
        GetCanvas().FillPolygon(brush, points);
    }

    /// <summary>
    /// Rectangles are decoded and counted like ReadDrawRects, but after a brush. While background
    /// skipping is on, a fill whose brush is not solid or has any of R, G or B at 255 is dropped
    /// and ends skipping; a solid fill with none at 255 is drawn and leaves skipping on. Example: a
    /// black fill is drawn, a following white fill is dropped, and later white fills are drawn.
    /// </summary>
    private void ReadFillRects(byte[] data, int flags)
    {
        if (data == null)
        {
            throw new ArgumentNullException("data");
        }

        int index = 0;
        Brush brush = ReadBrush(data, ref index, flags);
        int size = EmfRecordPlayerBase.IntSize;
        int count = BitConverter.ToInt32(data, index);
        index += size;
        size = GetPointSize(flags);
        CheckCount(data, index, count, 4 * size);
        RectangleF[] rects = new RectangleF[count];
        for (int i = 0; i < count; i++)
        {
            rects[i] = ReadRectangle(data, ref index, size);
        }

        if (m_skipBackground)
        {
            SolidBrush solidBrush = brush as SolidBrush;
            if (solidBrush == null
                || solidBrush.Color.R == 255
                || solidBrush.Color.G == 255
                || solidBrush.Color.B == 255)
            {
                m_skipBackground = false;
                return;
            }
        }

        GetCanvas().FillRectangles(brush, rects);
    }

    /// <summary>
    /// The brush is read from the body while the region comes from the flags id; a missing region
    /// drops the record.
    /// </summary>
    private void ReadFillRegion(byte[] data, int flags)
    {
        if (data == null)
        {
            throw new ArgumentNullException("data");
        }

        int index = 0;
        Brush brush = ReadBrush(data, ref index, flags);
        Region region = Objects.GetObject(GetObjectId(flags)) as Region;
        if (region == null)
        {
            return;
        }
        GetCanvas().FillRegion(brush, region);
    }

    /// <summary>
    /// Six floats form the matrix, and flag bit 0x2000 chooses whether it is appended or prepended
    /// to the current transform.
    /// </summary>
    private void ReadMultiplyWorldTransform(byte[] data, int flags)
    {
        if (data == null)
        {
            throw new ArgumentNullException("data");
        }

        int index = 0;
        Matrix matrix = ReadMatrix(data, ref index, EmfRecordPlayerBase.FloatSize);
        MatrixOrder order = GetMatrixOrder(flags);
        GetCanvas().MultiplyTransform(matrix, order);
    }

    /// <summary>
    /// The object kind sits in bits 8–15 of flags and the id in bits 0–7; the masked value is
    /// compared directly with ObjectType. An unknown kind, or a decoder that returns null, leaves
    /// whatever the table already holds under that id.
    /// </summary>
    private void ReadObject(byte[] data, int flags)
    {
        if (data == null)
        {
            throw new ArgumentNullException("data");
        }

        ObjectType type = (ObjectType)(flags & 0xFF00);
        int objectId = GetObjectId(flags);
        int index = 0;
        object value = null;

        switch (type)
        {
            case ObjectType.Brush:
                value = ReadBrush(data, ref index);
                break;
            case ObjectType.Pen:
                value = ReadPen(data, ref index);
                break;
            case ObjectType.Path:
                value = ReadPath(data, ref index);
                break;
            case ObjectType.Region:
                value = ReadRegion(data, ref index);
                break;
            case ObjectType.Image:
                value = ReadImage(data, ref index);
                break;
            case ObjectType.Font:
                value = ReadFont(data, ref index);
                break;
            case ObjectType.StringFormat:
                value = ReadStringFormat(data, ref index);
                break;
        }

        if (value != null)
        {
            // SetObject replaces any earlier object with the same id, so later draw records use
            // the newest definition.
            Objects.SetObject(objectId, value);
        }
    }

    private void ReadOffsetClip(byte[] data)
    {
        if (data == null)
        {
            throw new ArgumentNullException("data");
        }

        int index = 0;
        int size = EmfRecordPlayerBase.FloatSize;
        // The clip is translated by two floats, dx then dy.
        float dx = ReadFloat(data, index, size);
        index += size;
        float dy = ReadFloat(data, index, size);
        GetCanvas().TranslateClip(dx, dy);
    }

    private void ReadResetClip(byte[] data)
    {
        if (data == null)
        {
            throw new ArgumentNullException("data");
        }
        GetCanvas().ResetClip();
    }

    private void ReadResetWorldTransform(byte[] data)
    {
        if (data == null)
        {
            throw new ArgumentNullException("data");
        }
        GetCanvas().ResetTransform();
    }

    /// <summary>
    /// The state saved by ReadSave under this stack index is taken out of the table and restored,
    /// freeing the index for a later Save.
    /// </summary>
    private void ReadRestore(byte[] data)
    {
        if (data == null)
        {
            throw new ArgumentNullException("data");
        }

        int stackIndex = BitConverter.ToInt32(data, 0);
        GraphicsState state = Objects.TakeObject(stackIndex) as GraphicsState;
        GetCanvas().Restore(state);
    }

    private void ReadRotateWorldTransform(byte[] data, int flags)
    {
        if (data == null)
        {
            throw new ArgumentNullException("data");
        }

        int index = 0;
        // The angle is a single float; flag bit 0x2000 selects append or prepend order.
        float angle = ReadFloat(data, index, EmfRecordPlayerBase.FloatSize);
        MatrixOrder order = GetMatrixOrder(flags);
        GetCanvas().RotateTransform(angle, order);
    }

    private void ReadSave(byte[] data)
    {
        if (data == null)
        {
            throw new ArgumentNullException("data");
        }

        // The canvas state is stored under the stack index that is the record's only field, for
        // ReadRestore to take out later.
        int stackIndex = BitConverter.ToInt32(data, 0);
        Objects.AddObject(stackIndex, GetCanvas().Save());
    }

    private void ReadScaleWorldTransform(byte[] data, int flags)
    {
        if (data == null)
        {
            throw new ArgumentNullException("data");
        }

        int index = 0;
        int size = EmfRecordPlayerBase.FloatSize;
        // Two floats give the X and Y scale factors, applied in the order chosen by flag bit
        // 0x2000.
        float sx = ReadFloat(data, index, size);
        index += size;
        float sy = ReadFloat(data, index, size);
        MatrixOrder order = GetMatrixOrder(flags);
        GetCanvas().ScaleTransform(sx, sy, order);
    }

    /// <summary>
    /// Only validates the buffer; the anti-alias setting is not applied, and because the switch
    /// routes the record here it does not reach the base player either.
    /// </summary>
    private void ReadSetAntiAlias(byte[] data, int flags)
    {
        if (data == null)
        {
            throw new ArgumentNullException("data");
        }
    }

    /// <summary>
    /// The combine mode comes from bits 8–15 of flags and the path from bits 0–7; a missing path
    /// leaves the clip unchanged.
    /// </summary>
    private void ReadSetClipPath(byte[] data, int flags)
    {
        if (data == null)
        {
            throw new ArgumentNullException("data");
        }

        CombineMode mode = GetCombineMode(flags);
        GraphicsPath path = Objects.GetObject(GetObjectId(flags)) as GraphicsPath;
        try
        {
            if (path != null)
            {
                GetCanvas().SetClip(path, mode);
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

    private void ReadSetClipRect(byte[] data, int flags)
    {
        if (data == null)
        {
            throw new ArgumentNullException("data");
        }

        int index = 0;
        // The clip rectangle is four floats, combined with the current clip using the mode from
        // bits 8–15 of flags.
        RectangleF rect = ReadRectangle(data, ref index, EmfRecordPlayerBase.FloatSize);
        CombineMode mode = GetCombineMode(flags);
        GetCanvas().SetClip(rect, mode);
    }

    private void ReadSetClipRegion(byte[] data, int flags)
    {
        if (data == null)
        {
            throw new ArgumentNullException("data");
        }

        CombineMode mode = GetCombineMode(flags);
        Region region = Objects.GetObject(GetObjectId(flags)) as Region;
        // A missing region, or one that is empty as measured against the object table's Graphics,
        // leaves the clip unchanged.
        if (region == null || region.IsEmpty(Objects.GetGraphics()))
        {
            return;
        }
        GetCanvas().SetClip(region, mode);
    }

    /// <summary>
    /// Compositing mode records are accepted and ignored here, so they never reach the base
    /// player's default branch.
    /// </summary>
    private void ReadSetCompositingMode(byte[] data, int flags)
    {
    }

    /// <summary>
    /// Compositing quality records are likewise consumed without effect.
    /// </summary>
    private void ReadSetCompositingQuality(byte[] data, int flags)
    {
    }

    /// <summary>
    /// Interpolation mode records are consumed without effect.
    /// </summary>
    private void ReadSetInterpolationMode(byte[] data, int flags)
    {
    }

    /// <summary>
    /// The whole flags value is taken as the page unit and the first float as the scale. World
    /// units change nothing; Point is kept and any other unit becomes Pixel. The scale multiplies
    /// the canvas's current page scale, so a scale of 2 and a record scale of 0.5 give 1.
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

        GetCanvas().SetPageUnit(unit == GraphicsUnit.Point ? unit : GraphicsUnit.Pixel);
        GetCanvas().SetPageScale(GetCanvas().GetPageScale() * scale);
    }

    /// <summary>
    /// Pixel offset mode records are consumed without effect.
    /// </summary>
    private void ReadSetPixelOffsetMode(byte[] data, int flags)
    {
    }

    private void ReadSetRenderingOrigin(byte[] data)
    {
        if (data == null)
        {
            throw new ArgumentNullException("data");
        }

        int index = 0;
        // The origin is two Int32 values, X then Y.
        int x = BitConverter.ToInt32(data, index);
        index += EmfRecordPlayerBase.IntSize;
        int y = BitConverter.ToInt32(data, index);
        Point point = new Point(x, y);
        GetCanvas().SetRenderingOrigin(point);
    }

    /// <summary>
    /// Text contrast records are consumed without effect.
    /// </summary>
    private void ReadSetTextContrast(int flags)
    {
    }

    private void ReadSetTextRenderingHint(int flags)
    {
        // The whole flags value is cast to the hint and set directly on the canvas's Graphics.
        TextRenderingHint hint = (TextRenderingHint)flags;
        GetCanvas().GetGraphics().TextRenderingHint = hint;
    }

    private void ReadSetWorldTransform(byte[] data)
    {
        int index = 0;
        // Six floats replace the canvas's world transform; this handler has no null-data test.
        Matrix matrix = ReadMatrix(data, ref index, EmfRecordPlayerBase.FloatSize);
        GetCanvas().SetTransform(matrix);
    }

    private void ReadTranslateWorldTransform(byte[] data, int flags)
    {
        if (data == null)
        {
            throw new ArgumentNullException("data");
        }

        int index = 0;
        int size = EmfRecordPlayerBase.FloatSize;
        // Two floats give the translation, applied in the order chosen by flag bit 0x2000.
        float dx = ReadFloat(data, index, size);
        index += size;
        float dy = ReadFloat(data, index, size);
        MatrixOrder order = GetMatrixOrder(flags);
        GetCanvas().TranslateTransform(dx, dy, order);
    }

    /// <summary>
    /// Decodes a pen: version, a skipped type, the PenFlags bits, a skipped unit and the width,
    /// then each optional field present in the flags, in this fixed order, and finally the brush
    /// that gives the pen its colour. Each optional block advances the index, so reordering any of
    /// them shifts every later read.
    /// </summary>
    private Pen ReadPen(byte[] data, ref int index)
    {
        if (data == null)
        {
            throw new ArgumentNullException("data");
        }

        // Cleared first so the stored cap path always belongs to the most recently decoded pen; a
        // pen without a custom end cap leaves it null.
        m_customCapPath = null;
        // The version is kept because the custom end cap scan below searches for this same value.
        int version = BitConverter.ToInt32(data, index);
        index += EmfRecordPlayerBase.IntSize;
        // pen type
        index += EmfRecordPlayerBase.IntSize;
        int size = EmfRecordPlayerBase.FloatSize;
        PenFlags penFlags = (PenFlags)BitConverter.ToInt32(data, index);
        index += EmfRecordPlayerBase.IntSize;
        // pen unit
        index += EmfRecordPlayerBase.IntSize;
        float width = ReadFloat(data, index, size);
        index += size;
        // The colour is a placeholder; the brush assigned at the end sets the real fill.
        Pen pen = new Pen(Color.Empty, width);

        if ((penFlags & PenFlags.Transform) != 0)
        {
            pen.Transform = ReadMatrix(data, ref index, EmfRecordPlayerBase.FloatSize);
        }
        if ((penFlags & PenFlags.StartCap) != 0)
        {
            pen.StartCap = (LineCap)BitConverter.ToInt32(data, index);
            index += EmfRecordPlayerBase.IntSize;
        }
        if ((penFlags & PenFlags.EndCap) != 0)
        {
            pen.EndCap = (LineCap)BitConverter.ToInt32(data, index);
            index += EmfRecordPlayerBase.IntSize;
        }
        if ((penFlags & PenFlags.LineJoin) != 0)
        {
            pen.LineJoin = (LineJoin)BitConverter.ToInt32(data, index);
            index += EmfRecordPlayerBase.IntSize;
        }
        if ((penFlags & PenFlags.MiterLimit) != 0)
        {
            pen.MiterLimit = BitConverter.ToSingle(data, index);
            index += EmfRecordPlayerBase.FloatSize;
        }
        if ((penFlags & PenFlags.DashStyle) != 0)
        {
            pen.DashStyle = (DashStyle)BitConverter.ToInt32(data, index);
            index += EmfRecordPlayerBase.IntSize;
        }
        if ((penFlags & PenFlags.DashCap) != 0)
        {
            pen.DashCap = (DashCap)BitConverter.ToInt32(data, index);
            index += EmfRecordPlayerBase.IntSize;
        }
        if ((penFlags & PenFlags.DashOffset) != 0)
        {
            pen.DashOffset = BitConverter.ToSingle(data, index);
            index += EmfRecordPlayerBase.FloatSize;
        }
        if ((penFlags & PenFlags.DashPattern) != 0)
        {
            pen.DashPattern = ReadFloatArray(data, ref index, EmfRecordPlayerBase.FloatSize);
        }
        if ((penFlags & PenFlags.Alignment) != 0)
        {
            pen.Alignment = (PenAlignment)BitConverter.ToInt32(data, index);
            index += EmfRecordPlayerBase.IntSize;
        }
        if ((penFlags & PenFlags.CompoundArray) != 0)
        {
            pen.CompoundArray = ReadFloatArray(data, ref index, EmfRecordPlayerBase.FloatSize);
        }
        // The custom start cap is not decoded; its size prefix is used to jump over its data.
        if ((penFlags & PenFlags.CustomStartCap) != 0)
        {
            int capSize = BitConverter.ToInt32(data, index);
            index += EmfRecordPlayerBase.IntSize;
            index += capSize;
        }
        // Four Int32 fields are skipped and the cap value is read. The scan then steps 4 bytes at
        // a time until it meets an Int32 equal to the pen's version, and the cap path is read from
        // that point, using point sizes chosen by the pen flags.
        if ((penFlags & PenFlags.CustomEndCap) != 0)
        {
            index += EmfRecordPlayerBase.IntSize;
            index += EmfRecordPlayerBase.IntSize;
            index += EmfRecordPlayerBase.IntSize;
            index += EmfRecordPlayerBase.IntSize;
            LineCap endCap = (LineCap)BitConverter.ToInt32(data, index);
            int value;
            do
            {
                index += EmfRecordPlayerBase.IntSize;
                value = BitConverter.ToInt32(data, index);
            }
            while (value != version);

            GraphicsPath capPath = ReadCustomCapPath(data, ref index, (int)penFlags);
            // A copy of the cap path's points and types is kept for ReadDrawCurve.
            m_customCapPath = new GraphicsPath(capPath.PathPoints, capPath.PathTypes);
            pen.Width = width;
            pen.EndCap = endCap;
        }

        // The brush follows all optional fields, so it is read only after every flagged block has
        // been consumed.
        pen.Brush = ReadBrush(data, ref index);
        return pen;
    }

    /// <summary>
    /// Skips one Int32 before the point count and the path flags, then reads the points and one
    /// type byte per point; the caller's flags pick the point size.
    /// </summary>
    private GraphicsPath ReadCustomCapPath(byte[] data, ref int index, int flags)
    {
        index += EmfRecordPlayerBase.IntSize;
        int count = BitConverter.ToInt32(data, index);
        index += EmfRecordPlayerBase.IntSize;
        // path flags
        index += EmfRecordPlayerBase.IntSize;
        PointF[] points = ReadPoints(data, ref index, count, GetPointSize(flags));
        byte[] types = new byte[count];
        Array.Copy(data, index, types, 0, count);
        GraphicsPath path = new GraphicsPath(points, types);
        index += count;
        return path;
    }

    /// <summary>
    /// Skips the version, then reads the image format. Unknown gives null, so ReadObject stores
    /// nothing. A bitmap with nonzero width, height and stride is copied from raw pixels; any other
    /// bitmap, or a metafile, is decoded from the bytes that follow with Image.FromStream.
    /// </summary>
    private Image ReadImage(byte[] data, ref int index)
    {
        if (data == null)
        {
            throw new ArgumentNullException("data");
        }

        index += EmfRecordPlayerBase.IntSize;
        int size = EmfRecordPlayerBase.IntSize;
        Image image = null;
        ObjectImageFormat format = (ObjectImageFormat)BitConverter.ToInt32(data, index);
        index += size;
        if (format == ObjectImageFormat.Unknown)
        {
            return image;
        }

        bool isRawBitmap = false;
        int length = 0;
        if (format == ObjectImageFormat.Bitmap)
        {
            int width = BitConverter.ToInt32(data, index);
            index += size;
            int height = BitConverter.ToInt32(data, index);
            index += size;
            int stride = BitConverter.ToInt32(data, index);
            index += size;
            PixelFormat pixelFormat = (PixelFormat)BitConverter.ToInt32(data, index);
            index += size;
            // The raw path needs all three of width, height and stride to be nonzero; otherwise
            // the rest of the record is treated as encoded image data.
            isRawBitmap = width != 0 && height != 0 && stride != 0;
            index += EmfRecordPlayerBase.IntSize;

            if (isRawBitmap)
            {
                // The product is computed as a long so a large stride and height cannot overflow
                // before they are compared with the remaining bytes.
                long total = (long)stride * height;
                if (stride < 0 || height < 0 || index > data.Length || total > data.Length - index)
                {
                    throw new ArgumentOutOfRangeException("data");
                }
                length = (int)total;
                byte[] pixels = new byte[length];
                Array.Copy(data, index, pixels, 0, length);
                Bitmap bitmap = new Bitmap(width, height, pixelFormat);
                BitmapData bitmapData = bitmap.LockBits(new Rectangle(0, 0, width, height), ImageLockMode.ReadWrite, pixelFormat);
                // At most the locked bitmap's capacity is copied. Example: width 10, height 4 and
                // stride 40 give 160 source bytes; with a locked stride of 40 the capacity is also
                // 160 and all of them are copied.
                long capacity = (long)Math.Abs(bitmapData.Stride) * height;
                int copyLength = (int)Math.Min(length, capacity);
                Marshal.Copy(pixels, 0, bitmapData.Scan0, copyLength);
                bitmap.UnlockBits(bitmapData);
                image = bitmap;
            }
            else
            {
                length = data.Length - index;
            }
        }
        else if (format == ObjectImageFormat.Metafile)
        {
            // For metafiles one Int32 is skipped and the next gives the byte length of the
            // embedded data.
            index += EmfRecordPlayerBase.IntSize;
            length = BitConverter.ToInt32(data, index);
            index += EmfRecordPlayerBase.IntSize;
        }

        if (!isRawBitmap)
        {
            // The stream is left open; GDI+ requires the source stream to stay open for the life
            // of an image loaded from it.
            MemoryStream stream = new MemoryStream(data, index, length);
            image = Image.FromStream(stream);
        }
        return image;
    }

    /// <summary>
    /// Skips the version, reads the point count and the path flags, which give both the fill mode
    /// (bit 0x2000) and the point size (bit 0x4000). A count of zero or less yields an empty path.
    /// </summary>
    private GraphicsPath ReadPath(byte[] data, ref int index)
    {
        if (data == null)
        {
            throw new ArgumentNullException("data");
        }

        index += EmfRecordPlayerBase.IntSize;
        GraphicsPath path = null;
        int count = BitConverter.ToInt32(data, index);
        index += EmfRecordPlayerBase.IntSize;
        int pathFlags = BitConverter.ToInt32(data, index);
        index += EmfRecordPlayerBase.IntSize;
        FillMode fillMode = ToFillMode(pathFlags);

        if (count > 0)
        {
            int size = GetPointSize(pathFlags);
            PointF[] points = ReadPoints(data, ref index, count, size);
            byte[] types = new byte[count];
            Array.Copy(data, index, types, 0, count);
            path = new GraphicsPath(points, types);
            index += count;
            // Type bytes are padded to a 4-byte boundary; 5 types take 5 bytes plus 3 of padding,
            // so the next field starts 8 bytes on.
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

        path.FillMode = fillMode;
        return path;
    }

    /// <summary>
    /// Skips the version and halves the stored count to get the number of combine operations. The
    /// modes are read first and stored in reverse, then a first region node is read and each later
    /// node is combined into it with the next mode. Example: a count of 4 reads modes A and B,
    /// stores them as B, A, and combines node 1 with B and node 2 with A.
    /// </summary>
    private Region ReadRegion(byte[] data, ref int index)
    {
        if (data == null)
        {
            throw new ArgumentNullException("data");
        }

        Region region = null;
        index += EmfRecordPlayerBase.IntSize;
        int size = EmfRecordPlayerBase.IntSize;
        int count = BitConverter.ToInt32(data, index);
        index += size;
        count /= 2;
        CheckCount(data, index, count, size);
        CombineMode[] modes = new CombineMode[count];
        for (int i = 0; i < count; i++)
        {
            CombineMode mode = (CombineMode)BitConverter.ToInt32(data, index);
            index += size;
            modes[modes.Length - 1 - i] = mode;
        }

        region = ReadRegionNode(data, ref index, size);
        // When the buffer ends right after the first node, or no modes were read, that node is the
        // whole region.
        if (index >= data.Length || modes.Length <= 0)
        {
            return region;
        }

        for (int i = 0; i < modes.Length; i++)
        {
            // Running out of data stops combining early, returning the region built so far.
            if (index >= data.Length)
            {
                return region;
            }
            Region node = ReadRegionNode(data, ref index, size);
            region = ApplyCombine(region, node, modes[i]);
        }
        return region;
    }

    /// <summary>
    /// Skips the version and reads the em size, dividing it by the canvas page scale so a size of
    /// 24 at scale 2 becomes 12. Unit and style follow, then a reserved field, then the family name
    /// as a UTF-16 length and text.
    /// </summary>
    private Font ReadFont(byte[] data, ref int index)
    {
        if (data == null)
        {
            throw new ArgumentNullException("data");
        }

        index += EmfRecordPlayerBase.IntSize;
        int size = EmfRecordPlayerBase.FloatSize;
        float emSize = ReadFloat(data, index, size);
        index += size;
        emSize /= GetCanvas().GetPageScale();
        GraphicsUnit unit = (GraphicsUnit)BitConverter.ToInt32(data, index);
        index += EmfRecordPlayerBase.IntSize;
        FontStyle style = (FontStyle)BitConverter.ToInt32(data, index);
        index += EmfRecordPlayerBase.IntSize;
        // reserved
        index += EmfRecordPlayerBase.IntSize;
        int length = BitConverter.ToInt32(data, index);
        index += EmfRecordPlayerBase.IntSize;
        // The length counts UTF-16 code units, so the byte count is twice it; a length of 5 reads
        // 10 bytes.
        int byteCount = length << 1;
        char[] characters = Encoding.Unicode.GetChars(data, index, byteCount);
        index += byteCount;
        string familyName = new string(characters);
        return new Font(familyName, emSize, style, unit);
    }

    /// <summary>
    /// Skips the version and reads the fields in a fixed order: flags, a skipped language,
    /// alignment, line alignment, digit substitution, the low 16 bits of the digit language, first
    /// tab offset and hotkey prefix. After 12 skipped bytes come trimming and the tab stop and
    /// range counts, then the tab stops and ranges themselves.
    /// </summary>
    private StringFormat ReadStringFormat(byte[] data, ref int index)
    {
        if (data == null)
        {
            throw new ArgumentNullException("data");
        }

        index += EmfRecordPlayerBase.IntSize;
        int size = EmfRecordPlayerBase.IntSize;
        int flags = BitConverter.ToInt32(data, index);
        index += size;
        StringFormat format = new StringFormat((StringFormatFlags)flags);
        // language
        index += size;
        format.Alignment = (StringAlignment)BitConverter.ToInt32(data, index);
        index += size;
        format.LineAlignment = (StringAlignment)BitConverter.ToInt32(data, index);
        index += size;
        StringDigitSubstitute digitSubstitution = (StringDigitSubstitute)BitConverter.ToInt32(data, index);
        index += size;
        int digitLanguage = BitConverter.ToInt32(data, index) & 0xFFFF;
        index += size;
        format.SetDigitSubstitution(digitLanguage, digitSubstitution);
        float firstTabOffset = BitConverter.ToSingle(data, index);
        index += EmfRecordPlayerBase.FloatSize;
        format.HotkeyPrefix = (HotkeyPrefix)BitConverter.ToInt32(data, index);
        index += size;
        // Three Int32-sized fields are skipped between the hotkey prefix and the trimming value.
        index += 12;
        format.Trimming = (StringTrimming)BitConverter.ToInt32(data, index);
        index += size;
        int tabStopCount = BitConverter.ToInt32(data, index);
        index += size;
        int rangeCount = BitConverter.ToInt32(data, index);
        index += size;

        // Tab stops are set only when at least one exists, and the count is checked against the
        // remaining bytes first.
        if (tabStopCount > 0)
        {
            CheckCount(data, index, tabStopCount, EmfRecordPlayerBase.FloatSize);
            float[] tabStops = new float[tabStopCount];
            for (int i = 0; i < tabStopCount; i++)
            {
                tabStops[i] = BitConverter.ToSingle(data, index);
                index += EmfRecordPlayerBase.FloatSize;
            }
            format.SetTabStops(firstTabOffset, tabStops);
        }

        if (rangeCount > 0)
        {
            CheckCount(data, index, rangeCount, 2 * EmfRecordPlayerBase.IntSize);
            CharacterRange[] ranges = new CharacterRange[rangeCount];
            for (int i = 0; i < rangeCount; i++)
            {
                int first = BitConverter.ToInt32(data, index);
                index += EmfRecordPlayerBase.IntSize;
                int last = BitConverter.ToInt32(data, index);
                index += EmfRecordPlayerBase.IntSize;
                // Ranges are stored as first and last positions and turned into a start and a
                // length, so 2 and 7 become the range starting at 2 with length 5.
                ranges[i] = new CharacterRange(first, last - first);
            }
            format.SetMeasurableCharacterRanges(ranges);
        }
        return format;
    }

    /// <summary>
    /// Skips the version and reads the brush type; types not listed in the switch return null.
    /// </summary>
    private Brush ReadBrush(byte[] data, ref int index)
    {
        index += EmfRecordPlayerBase.IntSize;
        BrushType type = (BrushType)BitConverter.ToInt32(data, index);
        index += EmfRecordPlayerBase.IntSize;
        Brush brush = null;

        switch (type)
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
        }
        return brush;
    }

    private Brush ReadHatchBrush(byte[] data, ref int index)
    {
        if (data == null)
        {
            throw new ArgumentNullException("data");
        }

        // The style comes first, then the foreground and background colours in BGRA order.
        HatchStyle style = (HatchStyle)BitConverter.ToInt32(data, index);
        index += EmfRecordPlayerBase.IntSize;
        Color foreColor = ReadColor(data, ref index);
        Color backColor = ReadColor(data, ref index);
        return new HatchBrush(style, foreColor, backColor);
    }

    /// <summary>
    /// Decodes a linear gradient: flags, wrap mode, a float rectangle and four colours, of which
    /// the first two build the brush at angle 0. The matrix, blend and colour blend follow only
    /// when their flag bits are set and in that order, since each advances the index; the colour
    /// blend is also skipped when no bytes remain.
    /// </summary>
    private Brush ReadLinearGradientBrush(byte[] data, ref int index)
    {
        const int hasMatrix = 2;
        const int hasColorBlend = 4;
        const int hasBlend = 8;
        const int isGammaCorrection = 128;

        if (data == null)
        {
            throw new ArgumentNullException("data");
        }

        int colorsNum = 4;
        GradientBrushFlags flags = ReadGradientFlags(data, ref index);
        WrapMode mode = ReadWrapMode(data, ref index);
        int size = EmfRecordPlayerBase.FloatSize;
        RectangleF rect = ReadRectangle(data, ref index, size);
        Color[] colors = new Color[colorsNum];
        for (int i = 0; i < colorsNum; i++)
        {
            colors[i] = ReadColor(data, ref index);
        }

        LinearGradientBrush brush = new LinearGradientBrush(rect, colors[0], colors[1], 0f);
        // The brush starts with an empty Blend, which the flagged blend below replaces.
        brush.Blend = new Blend();
        brush.WrapMode = mode;

        if (((int)flags & hasMatrix) > 0)
        {
            brush.Transform = ReadMatrix(data, ref index, size);
        }
        if (((int)flags & hasBlend) > 0)
        {
            float[] positions, factors;
            index = ReadBlend(data, index, EmfRecordPlayerBase.FloatSize, out positions, out factors);
            Blend blend = new Blend();
            blend.Factors = factors;
            blend.Positions = positions;
            brush.Blend = blend;
        }
        if (((int)flags & hasColorBlend) > 0 && index < data.Length)
        {
            brush.InterpolationColors = ReadColorBlend(data, ref index, EmfRecordPlayerBase.FloatSize);
        }

        brush.GammaCorrection = ((int)flags & isGammaCorrection) > 0;
        return brush;
    }

    /// <summary>
    /// Decodes a path gradient: flags, wrap mode, centre colour, centre point and the surround
    /// colours, then the boundary path after a skipped size. The matrix, blend, colour blend and
    /// focus scales follow in that order when their flags are set.
    /// </summary>
    private Brush ReadPathGradientBrush(byte[] data, ref int index)
    {
        if (data == null)
        {
            throw new ArgumentNullException("data");
        }

        GradientBrushFlags flags = ReadGradientFlags(data, ref index);
        WrapMode mode = ReadWrapMode(data, ref index);
        Color centerColor = ReadColor(data, ref index);
        PointF centerPoint = ReadPoint(data, ref index, EmfRecordPlayerBase.FloatSize);
        int colorsLength = BitConverter.ToInt32(data, index);
        index += EmfRecordPlayerBase.IntSize;
        // Each surround colour takes four bytes, so IntSize is the element size for the check.
        CheckCount(data, index, colorsLength, EmfRecordPlayerBase.IntSize);
        Color[] surroundColors = new Color[colorsLength];
        for (int i = 0; i < colorsLength; i++)
        {
            surroundColors[i] = ReadColor(data, ref index);
        }

        // boundary path size
        index += EmfRecordPlayerBase.IntSize;
        GraphicsPath path = ReadPath(data, ref index);
        PathGradientBrush brush = new PathGradientBrush(path.PathPoints, mode);
        brush.CenterColor = centerColor;
        brush.CenterPoint = centerPoint;
        brush.SurroundColors = surroundColors;
        brush.Blend = new Blend();

        if ((flags & GradientBrushFlags.Matrix) != 0)
        {
            brush.Transform = ReadMatrix(data, ref index, EmfRecordPlayerBase.FloatSize);
        }
        if ((flags & GradientBrushFlags.Blend) != 0)
        {
            float[] positions, factors;
            index = ReadBlend(data, index, EmfRecordPlayerBase.FloatSize, out positions, out factors);
            Blend blend = new Blend();
            blend.Factors = factors;
            blend.Positions = positions;
            brush.Blend = blend;
        }
        if ((flags & GradientBrushFlags.ColorBlend) != 0)
        {
            brush.InterpolationColors = ReadColorBlend(data, ref index, EmfRecordPlayerBase.FloatSize);
        }
        if ((flags & GradientBrushFlags.FocusScales) != 0)
        {
            // One Int32 before the focus scales is skipped; the scales are then read as an X and Y
            // pair.
            index += EmfRecordPlayerBase.IntSize;
            brush.FocusScales = ReadPoint(data, ref index, EmfRecordPlayerBase.FloatSize);
        }
        return brush;
    }

    /// <summary>
    /// Bit 2 of the brush flags says a transform is present; the matrix, when there, sits between
    /// the wrap mode and the image, which ReadImage decodes with its own leading version field.
    /// </summary>
    private Brush ReadTextureBrush(byte[] data, ref int index)
    {
        int flags = BitConverter.ToInt32(data, index);
        index += EmfRecordPlayerBase.IntSize;
        bool hasTransform = (flags & 2) != 0;
        WrapMode mode = ReadWrapMode(data, ref index);
        Matrix matrix = null;
        if (hasTransform)
        {
            matrix = ReadMatrix(data, ref index, EmfRecordPlayerBase.FloatSize);
        }

        Image image = ReadImage(data, ref index);
        TextureBrush brush = new TextureBrush(image, mode);
        if (hasTransform)
        {
            brush.Transform = matrix;
        }
        return brush;
    }

    /// <summary>
    /// Flag bit 0x4000 selects ShortSize coordinates; without it every coordinate is FloatSize
    /// wide.
    /// </summary>
    private int GetPointSize(int flags)
    {
        if ((flags & 0x4000) != 0)
        {
            return EmfRecordPlayerBase.ShortSize;
        }
        return EmfRecordPlayerBase.FloatSize;
    }

    /// <summary>
    /// One Int32 is read and cast to WrapMode without range checking.
    /// </summary>
    private WrapMode ReadWrapMode(byte[] data, ref int index)
    {
        int type = BitConverter.ToInt32(data, index);
        index += EmfRecordPlayerBase.IntSize;
        return (WrapMode)type;
    }

    private GradientBrushFlags ReadGradientFlags(byte[] data, ref int index)
    {
        int type = BitConverter.ToInt32(data, index);
        index += EmfRecordPlayerBase.IntSize;
        return (GradientBrushFlags)type;
    }

    /// <summary>
    /// Returns the advanced index instead of taking it by ref. Positions come before factors, and
    /// the pair is sorted by position: positions 1, 0, 0.5 with factors a, b, c become 0, 0.5, 1
    /// with b, c, a.
    /// </summary>
    private int ReadBlend(byte[] data, int index, int size, out float[] positions, out float[] factors)
    {
        int count = BitConverter.ToInt32(data, index);
        index += EmfRecordPlayerBase.IntSize;
        CheckCount(data, index, count, 2 * size);
        positions = new float[count];
        factors = new float[count];
        for (int i = 0; i < count; i++)
        {
            positions[i] = ReadFloat(data, index, size);
            index += size;
        }
        for (int i = 0; i < count; i++)
        {
            factors[i] = ReadFloat(data, index, size);
            index += size;
        }
        Array.Sort(positions, factors);
        return index;
    }

    /// <summary>
    /// Each entry costs one position plus a four-byte colour, which is the element size given to
    /// CheckCount; positions and colours are sorted together by position.
    /// </summary>
    private ColorBlend ReadColorBlend(byte[] data, ref int index, int size)
    {
        int count = BitConverter.ToInt32(data, index);
        index += EmfRecordPlayerBase.IntSize;
        CheckCount(data, index, count, size + EmfRecordPlayerBase.IntSize);
        float[] positions = new float[count];
        for (int i = 0; i < count; i++)
        {
            positions[i] = ReadFloat(data, index, size);
            index += size;
        }

        Color[] colors = new Color[count];
        for (int i = 0; i < count; i++)
        {
            colors[i] = ReadColor(data, ref index);
        }

        ColorBlend blend = new ColorBlend(count);
        Array.Sort(positions, colors);
        blend.Positions = positions;
        blend.Colors = colors;
        return blend;
    }

    /// <summary>
    /// The count is validated against two coordinates per point before the array is allocated.
    /// </summary>
    private PointF[] ReadPoints(byte[] data, ref int index, int count, int size)
    {
        CheckCount(data, index, count, 2 * size);
        PointF[] points = new PointF[count];
        for (int i = 0; i < count; i++)
        {
            points[i] = ReadPoint(data, ref index, size);
        }
        return points;
    }

    private PointF ReadPoint(byte[] data, ref int index, int size)
    {
        float x = ReadFloat(data, index, size);
        index += size;
        float y = ReadFloat(data, index, size);
        index += size;
        return new PointF(x, y);
    }

    /// <summary>
    /// Reads x, y, width and height, each size bytes wide, advancing the index past all four.
    /// </summary>
    private RectangleF ReadRectangle(byte[] data, ref int index, int size)
    {
        if (data == null)
        {
            throw new ArgumentNullException("data");
        }
        float x = ReadFloat(data, index, size);
        index += size;
        float y = ReadFloat(data, index, size);
        index += size;
        float width = ReadFloat(data, index, size);
        index += size;
        float height = ReadFloat(data, index, size);
        index += size;
        return new RectangleF(x, y, width, height);
    }

    /// <summary>
    /// Despite the ref parameter the index is not advanced.
    /// </summary>
    private int PeekInt32(byte[] data, ref int index)
    {
        return BitConverter.ToInt32(data, index);
    }

    /// <summary>
    /// The remaining bytes are divided by the element size, so count × elementSize is never formed
    /// and cannot overflow. Example: 100 bytes left with 8-byte elements allows 12; a count of 13
    /// throws. An element size of zero or less skips the size test.
    /// </summary>
    private static void CheckCount(byte[] data, int index, int count, int elementSize)
    {
        if (count < 0 || index < 0 || index > data.Length || (elementSize > 0 && count > (data.Length - index) / elementSize))
        {
            throw new ArgumentOutOfRangeException("count");
        }
    }

    private Color ReadColor(byte[] data, ref int index)
    {
        if (data == null)
        {
            throw new ArgumentNullException("data");
        }

        // Colours are stored blue, green, red, alpha, one byte each, and are rebuilt in ARGB order
        // for Color.FromArgb.
        byte blue = data[index];
        index += 1;
        byte green = data[index];
        index += 1;
        byte red = data[index];
        index += 1;
        byte alpha = data[index];
        index += 1;
        return Color.FromArgb(alpha, red, green, blue);
    }

    private Matrix ReadMatrix(byte[] data, ref int index, int size)
    {
        if (data == null)
        {
            throw new ArgumentNullException("data");
        }

        // Six floats are read in matrix element order: the four linear terms, then the two
        // offsets.
        float[] elements = new float[6];
        for (int i = 0; i < elements.Length; i++)
        {
            elements[i] = ReadFloat(data, index, size);
            index += size;
        }
        return new Matrix(elements[0], elements[1], elements[2], elements[3], elements[4], elements[5]);
    }

    private CombineMode GetCombineMode(int flags)
    {
        // The combine mode is bits 8–15 of flags; flags 0x0103 give mode 1 and object id 3.
        return (CombineMode)((flags >> 8) & 0xFF);
    }

    private MatrixOrder GetMatrixOrder(int flags)
    {
        // Flag bit 0x2000 means append; without it transforms are prepended.
        if ((flags & 0x2000) != 0)
        {
            return MatrixOrder.Append;
        }
        return MatrixOrder.Prepend;
    }

    /// <summary>
    /// Reads an Int32 count and that many values after checking they fit in the remaining bytes.
    /// </summary>
    private float[] ReadFloatArray(byte[] data, ref int index, int size)
    {
        if (data == null)
        {
            throw new ArgumentNullException("data");
        }

        int count = BitConverter.ToInt32(data, index);
        index += EmfRecordPlayerBase.IntSize;
        CheckCount(data, index, count, size);
        float[] values = new float[count];
        for (int i = 0; i < count; i++)
        {
            values[i] = ReadFloat(data, index, size);
            index += size;
        }
        return values;
    }

    /// <summary>
    /// A length field is skipped before the path; the size argument is not used.
    /// </summary>
    private GraphicsPath ReadRegionPath(byte[] data, ref int index, int size)
    {
        if (data == null)
        {
            throw new ArgumentNullException("data");
        }

        // path length
        index += EmfRecordPlayerBase.IntSize;
        return ReadPath(data, ref index);
    }

    /// <summary>
    /// The first Int32 picks the node kind: rectangle, path, empty or infinite. Any other value
    /// returns null, which ApplyCombine rejects with an exception that the record callback
    /// swallows.
    /// </summary>
    private Region ReadRegionNode(byte[] data, ref int index, int size)
    {
        if (data == null)
        {
            throw new ArgumentNullException("data");
        }

        Region region = null;
        ObjectRegionInitState init = (ObjectRegionInitState)BitConverter.ToInt32(data, index);
        index += EmfRecordPlayerBase.IntSize;

        switch (init)
        {
            case ObjectRegionInitState.Rectangle:
                RectangleF rect = ReadRectangle(data, ref index, size);
                region = new Region(rect);
                break;
            case ObjectRegionInitState.GraphpicsPath:
                GraphicsPath path = ReadRegionPath(data, ref index, size);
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
    /// Replace returns a clone of the second region; the other modes change the first region in
    /// place and return it, and an unlisted mode returns it unchanged.
    /// </summary>
    private Region ApplyCombine(Region region, Region region2, CombineMode combineMode)
    {
        if (region == null)
        {
            throw new ArgumentNullException("region");
        }
        if (region2 == null)
        {
            throw new ArgumentNullException("region2");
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
        }
        return region;
    }

    private int GetObjectId(int flags)
    {
        // The object id is the low byte of flags; flags 0x4005 give id 5.
        return flags & 0xFF;
    }

    private bool IsColorInline(int flags)
    {
        // Flag bit 0x8000 means the brush is an inline colour rather than an object id.
        return (flags & 0x8000) > 0;
    }

    private FillMode ToFillMode(int flags)
    {
        // Flag bit 0x2000 selects Winding; otherwise Alternate is used.
        if ((flags & 0x2000) != 0)
        {
            return FillMode.Winding;
        }
        return FillMode.Alternate;
    }

    /// <summary>
    /// An inline colour creates a new SolidBrush that the caller owns; otherwise the Int32 that
    /// follows is a brush id resolved through the object table.
    /// </summary>
    private Brush ReadBrush(byte[] data, ref int index, int flags)
    {
        Brush brush;
        if (IsColorInline(flags))
        {
            Color color = ReadColor(data, ref index);
            brush = new SolidBrush(color);
        }
        else
        {
            int brushId = BitConverter.ToInt32(data, index);
            index += EmfRecordPlayerBase.IntSize;
            brush = Objects.GetBrush(brushId);
        }
        return brush;
    }

    /// <summary>
    /// Same decoding, but the out value tells the caller whether it created the brush and so must
    /// dispose it after drawing.
    /// </summary>
    private Brush ReadBrush(byte[] data, ref int index, int flags, out bool isSolidBrush)
    {
        Brush brush;
        if (IsColorInline(flags))
        {
            Color color = ReadColor(data, ref index);
            brush = new SolidBrush(color);
            isSolidBrush = true;
        }
        else
        {
            int brushId = BitConverter.ToInt32(data, index);
            index += EmfRecordPlayerBase.IntSize;
            brush = Objects.GetBrush(brushId);
            isSolidBrush = false;
        }
        return brush;
    }

    /// <summary>
    /// Integer rectangle reader used for the EMF header bounds, four Int32 values in x, y, width,
    /// height order.
    /// </summary>
    private Rectangle ReadRectangle(byte[] data, ref int index)
    {
        int size = EmfRecordPlayerBase.IntSize;
        int x = BitConverter.ToInt32(data, index);
        index += size;
        int y = BitConverter.ToInt32(data, index);
        index += size;
        int width = BitConverter.ToInt32(data, index);
        index += size;
        int height = BitConverter.ToInt32(data, index);
        index += size;
        return new Rectangle(x, y, width, height);
    }

    /// <summary>
    /// Tracks GDI sections: a GetDC record opens one unless the type is EmfPlusDual, and while a
    /// section is open, record types 1 to 122 are passed to the base player. The first record
    /// outside that range closes the section, and nothing is done for records outside a section.
    /// </summary>
    private void PlayEmfRecord(EmfPlusRecordType recordType, int flags, int dataSize, IntPtr record, PlayRecordCallback callbackData)
    {
        if (recordType == EmfPlusRecordType.GetDC && Type != MetafileType.EmfPlusDual)
        {
            m_inGdiSection = true;
            return;
        }

        if (!m_inGdiSection)
        {
            return;
        }

        bool isEmfRecord = (int)recordType >= 1 && (int)recordType <= 122;
        if (isEmfRecord)
        {
            PlayRecord(recordType, flags, dataSize, record, callbackData);
        }
        else
        {
            m_inGdiSection = false;
        }
    }

    /// <summary>
    /// Only NaN is rejected; infinite, negative and zero values pass.
    /// </summary>
    private bool IsValidRectangle(RectangleF rect)
    {
        return !float.IsNaN(rect.X)
            && !float.IsNaN(rect.Y)
            && !float.IsNaN(rect.Width)
            && !float.IsNaN(rect.Height);
    }

    /// <summary>
    /// Re-encodes only Bitmap images that are not already PNG, at quality 100, with the first
    /// encoder whose MIME type matches the literal below. It returns null when no such encoder
    /// exists or saving fails, and callers then draw the original image.
    /// </summary>
    private MemoryStream EncodeImage(Image image)
    {
        if (image == null || !(image is Bitmap))
        {
            return null;
        }
        if (image.RawFormat.Equals(ImageFormat.Png))
        {
            return null;
        }

        MemoryStream stream = new MemoryStream();
        EncoderParameter quality = new EncoderParameter(System.Drawing.Imaging.Encoder.Quality, (byte)100);
        EncoderParameters parameters = new EncoderParameters(1);
        parameters.Param[0] = quality;
        ImageCodecInfo[] encoders = ImageCodecInfo.GetImageEncoders();
        ImageCodecInfo encoder = null;
        for (int i = 0; i < encoders.Length; i++)
        {
            if (encoders[i].MimeType == "image/unknown")
            {
                encoder = encoders[i];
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
            quality.Dispose();
        }
        return stream;
    }

    private bool ContainsDevanagari(string text)
    {
        foreach (char ch in text)
        {
            // U+0900 to U+097F is the Unicode Devanagari block; a single character in that range
            // makes the whole string be filled as glyph outlines.
            if (ch >= 0x0900 && ch <= 0x097F)
            {
                return true;
            }
        }
        return false;
    }
}

/*
 * Plays back an EMF or EMF+ metafile by enumeration. CreateEnumerateProc hands EnumerateRecord to
 * the enumerator as its callback. For each record, EnumerateRecord copies the data into a managed
 * buffer, lets PlayGdiRecord replay it as plain GDI where needed, and then dispatches by record
 * type to a handler. Each handler walks the byte layout with a running offset and forwards the
 * result to ojw(). Object records are decoded into brushes, pens, paths, regions, images, fonts
 * and string formats and stored in a lazily built GdiObjectTable under the low byte of flags, and
 * later drawing records look them up by that id. Save, BeginContainer and BeginContainerNoParams
 * store states in the same table under a stack index that Restore and EndContainer read back, so
 * the table must outlive the whole playback.
 */
using System;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Drawing.Imaging;
using System.Drawing.Text;
using System.IO;
using System.Runtime.InteropServices;
using System.Text;
using Metafiles = LanvoDex.Graphics.Images.Metafiles;

internal partial class MetafilePlayer : GdiTextRenderer
{
    /// <summary>
    /// Returns wtw. Only the constructor that takes a MetafileType sets wtw; the constructor that
    /// takes a MetafileGraphics leaves it at its default. PlayGdiRecord compares this value against
    /// EmfPlusDual.
    /// </summary>
    public override MetafileType MetafileType
    {
        get { return wtw; }
    }

    /// <summary>
    /// Built on first access, so handlers never see null. After __n5feceb66ffc86f38d952786c
    /// disposes and clears wtt, the next access builds an empty table, and ids stored before that
    /// are gone.
    /// </summary>
    private GdiObjectTable ObjectTable
    {
        get
        {
            if (wtt == null)
            {
                wtt = new GdiObjectTable();
            }
            return wtt;
        }
    }

    /// <summary>
    /// Sets wtz to true so the first-FillRects check in FillRects is armed. Also builds two unit
    /// convertors, one from the page width and one from the page height.
    /// </summary>
    public MetafilePlayer(MetafileType metafileType, SizeF pageSize) : base(pageSize)
    {
        wtz = true;
        wtw = metafileType;
        wtu = new LanvoDex.Graphics.PdfUnitConvertor(pageSize.Width);
        wtv = new LanvoDex.Graphics.PdfUnitConvertor(pageSize.Height);
    }

    /// <summary>
    /// Same setup as the other constructor, but the base is built from an existing MetafileGraphics
    /// instead of a page size.
    /// </summary>
    public MetafilePlayer(MetafileGraphics graphics, SizeF pageSize) : base(graphics)
    {
        wtz = true;
        wtu = new LanvoDex.Graphics.PdfUnitConvertor(pageSize.Width);
        wtv = new LanvoDex.Graphics.PdfUnitConvertor(pageSize.Height);
    }

    /// <summary>
    /// Runs the base cleanup first, then disposes the object table and the custom end-cap path kept
    /// from the last pen. Because each field is nulled after it is disposed, a second call does
    /// nothing more.
    /// </summary>
    public override void __n5feceb66ffc86f38d952786c()
    {
        base.__n5feceb66ffc86f38d952786c();
        if (wtt != null)
        {
            wtt.Dispose();
            wtt = null;
        }
        if (wty != null)
        {
            wty.Dispose();
            wty = null;
        }
    }

    /// <summary>
    /// Wraps EnumerateRecord in a fresh delegate, so every enumerated record goes through the
    /// dispatch below.
    /// </summary>
    protected override Graphics.EnumerateMetafileProc CreateEnumerateProc()
    {
        return new Graphics.EnumerateMetafileProc(EnumerateRecord);
    }

    /// <summary>
    /// Handles one record and always returns true, so enumeration carries on past records that fail
    /// to parse.
    /// </summary>
    private bool EnumerateRecord(EmfPlusRecordType recordType, int flags, int dataSize, IntPtr data, PlayRecordCallback callbackData)
    {
        // The buffer always has dataSize bytes. When data is IntPtr.Zero nothing is copied and the
        // handlers read zeros.
        byte[] buffer = new byte[dataSize];
        if (data != IntPtr.Zero)
        {
            Marshal.Copy(data, buffer, 0, dataSize);
        }
        // Runs for every record before the type switch, so GDI replay after a GetDC record happens
        // even when the switch below also handles the record.
        PlayGdiRecord(recordType, flags, dataSize, data, callbackData);
        // An exception from any handler, including the ArgumentNullException and range errors
        // thrown during parsing, is caught by the empty catch below. Only that record is dropped.
        try
        {
            // The EMF header and EMF end-of-file records are tested before the EMF+ switch. Both
            // end-of-file kinds lead to the same EndOfFile call.
            if (recordType == EmfPlusRecordType.EmfHeader)
            {
                ReadEmfHeader(buffer);
            }
            else if (recordType == EmfPlusRecordType.EmfEof)
            {
                EndOfFile();
            }
            else
            {
                switch (recordType)
                {
                    case EmfPlusRecordType.Header:
                        ProcessHeader(buffer, flags);
                        break;
                    case EmfPlusRecordType.EndOfFile:
                        EndOfFile();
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
                    // The page transform is applied once per playback. vas() is checked and
                    // vae(true) is set before the transform is applied, so every later
                    // SetPageTransform record is ignored.
                    case EmfPlusRecordType.SetPageTransform:
                        if (!ojw().vas())
                        {
                            ojw().vae(true);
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
                    case EmfPlusRecordType.Comment:
                    case EmfPlusRecordType.GetDC:
                    case EmfPlusRecordType.MultiFormatStart:
                    case EmfPlusRecordType.MultiFormatSection:
                    case EmfPlusRecordType.MultiFormatEnd:
                    // Every type without its own case, including the five listed above, is handed
                    // back to PlayRecord. A false result throws, and the catch in this method
                    // discards that exception.
                    default:
                        if (!PlayRecord(recordType, flags, dataSize, data, callbackData))
                        {
                            throw new Exception(LanvoDex.Actions.PdfNamedAction.b("", 7));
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

    /// <summary>
    /// Ignores the record bytes and flags. It reads okd() and okb() from the base and forwards the
    /// unit only when it is not Display, and the scale only when it is not 1.
    /// </summary>
    private void ProcessHeader(byte[] data, int flags)
    {
        if (okd() != GraphicsUnit.Display)
        {
            ojw().vae(okd());
        }
        if (okb() != 1f)
        {
            ojw().vaa(okb());
        }
    }

    /// <summary>
    /// The first rectangle becomes bounds and the second is read and dropped, followed by ten
    /// skipped integers. Scale is the target size over bounds. For example, bounds 0,0,200,100 with
    /// a target of 400 by 300 gives scaleX 2 and scaleY 3.
    /// </summary>
    private void ReadEmfHeader(byte[] data)
    {
        if (data == null)
        {
            throw new ArgumentNullException(LanvoDex.Actions.PdfNamedAction.b("", 4));
        }
        int intSize = GdiRendererBase.ojl;
        int offset = 0;
        Rectangle bounds = ReadRectangle(data, ref offset);
        ReadRectangle(data, ref offset);
        for (int k = 0; k < 10; k++)
        {
            BitConverter.ToInt32(data, offset);
            offset += intSize;
        }
        // A non-zero origin widens bounds by one unit in each direction and moves them to zero.
        // For example, bounds 10,20,99,49 become 0,0,100,50, and origin stays 10,20.
        PointF origin = bounds.Location;
        if (origin != PointF.Empty)
        {
            bounds.Width += 1;
            bounds.Height += 1;
            bounds.Location = Point.Empty;
        }
        // When vat() is true, bounds serve as the target, so the scale is 1. Otherwise the size of
        // vai() is used.
        SizeF size;
        if (ojw().vat())
        {
            size = bounds.Size;
        }
        else
        {
            size = ojw().vai().Size;
        }
        float scaleX = size.Width == bounds.Width ? 1f : size.Width / bounds.Width;
        // The test on the Y side adds origin.Y before comparing. For example, a target of 200 by
        // 100 against bounds 100 by 50 at origin 10,20 gives scaleY 100/50 = 2, and translation
        // becomes -8,-18.
        float scaleY = size.Height + origin.Y == bounds.Height ? 1f : size.Height / bounds.Height;
        PointF translation = PointF.Empty;
        // Negative origin coordinates shrink the usable target by the overhang before dividing.
        // The translation undoes the origin and adds a two-unit margin.
        if (origin != PointF.Empty)
        {
            if (origin.X < 0f)
            {
                scaleX = size.Width + origin.X == bounds.Width ? 1f : (size.Width + origin.X) / bounds.Width;
            }
            if (origin.Y < 0f)
            {
                scaleY = size.Height + origin.Y == bounds.Height ? 1f : (size.Height + origin.Y) / bounds.Height;
            }
            translation = new PointF(-origin.X + 2f, -origin.Y + 2f);
        }
        // The transform is passed to ojw() only when neither origin coordinate is negative.
        // FinishHeader runs in every case.
        if (origin.X >= 0f && origin.Y >= 0f)
        {
            ojw().vaa(translation, new SizeF(scaleX, scaleY));
        }
        FinishHeader();
    }

    private void FinishHeader()
    {
        ojw().vbg();
    }

    /// <summary>
    /// Called for both the EMF and the EMF+ end-of-file records.
    /// </summary>
    private void EndOfFile()
    {
        ojw().vbh();
    }

    /// <summary>
    /// Skipped entirely when vat() is true. EndContainer checks the same condition, so the
    /// container is never begun or ended unpaired.
    /// </summary>
    private void BeginContainer(byte[] data, int flags)
    {
        if (ojw().vat())
        {
            return;
        }
        if (data == null)
        {
            throw new ArgumentNullException(LanvoDex.Actions.PdfNamedAction.b("", 17));
        }
        int offset = 0;
        int floatSize = GdiRendererBase.ojn;
        RectangleF destRect = ReadRectangleF(data, ref offset, floatSize);
        RectangleF srcRect = ReadRectangleF(data, ref offset, floatSize);
        // The whole flags value is cast to a GraphicsUnit, not a masked part of it.
        GraphicsUnit unit = (GraphicsUnit)flags;
        GraphicsContainer container = ojw().vaa(destRect, srcRect, unit);
        // PeekInt32 does not move offset. It reads the stack index at offset 32, right after the
        // two rectangles, because each rectangle advanced offset by four float steps.
        int stackIndex = PeekInt32(data, ref offset);
        // Stored under the stack index so that EndContainer can fetch the same container with tec.
        ObjectTable.__n6b86b273ff34fce19d6b804e(stackIndex, container);
    }

    /// <summary>
    /// No vat() check here. The stack index is the first integer, and the container comes from
    /// vbb().
    /// </summary>
    private void BeginContainerNoParams(byte[] data)
    {
        if (data == null)
        {
            throw new ArgumentNullException(LanvoDex.Actions.PdfNamedAction.b("", 1));
        }
        GraphicsContainer container = ojw().vbb();
        int offset = 0;
        int stackIndex = PeekInt32(data, ref offset);
        ObjectTable.__n6b86b273ff34fce19d6b804e(stackIndex, container);
    }

    /// <summary>
    /// The record holds only a color in B, G, R, A byte order, read by ReadColor.
    /// </summary>
    private void Clear(byte[] data)
    {
        if (data == null)
        {
            throw new ArgumentNullException(LanvoDex.Actions.PdfNamedAction.b("", 3));
        }
        int offset = 0;
        Color color = ReadColor(data, ref offset);
        ojw().vaa(color);
    }

    /// <summary>
    /// The pen comes from the object table under the low byte of flags. A missing id, or an object
    /// that is not a Pen, skips the record silently.
    /// </summary>
    private void DrawArc(byte[] data, int flags)
    {
        if (data == null)
        {
            throw new ArgumentNullException(LanvoDex.Actions.PdfNamedAction.b("", 8));
        }
        Pen pen = ObjectTable.teb(ObjectId(flags)) as Pen;
        if (pen == null)
        {
            return;
        }
        // The two angles always use the float step. Only the rectangle that follows uses the point
        // size chosen by flag bit 0x4000.
        int size = GdiRendererBase.ojn;
        int offset = 0;
        float startAngle = __n5feceb66ffc86f38d952786c(data, offset, size);
        offset += size;
        float sweepAngle = __n5feceb66ffc86f38d952786c(data, offset, size);
        offset += size;
        size = GetPointSize(flags);
        RectangleF rect = ReadRectangleF(data, ref offset, size);
        ojw().vae(pen, rect, startAngle, sweepAngle);
    }

    /// <summary>
    /// The layout is an integer count followed by that many points in the flag-chosen point size.
    /// With count 4, four points are read.
    /// </summary>
    private void DrawBeziers(byte[] data, int flags)
    {
        if (data == null)
        {
            throw new ArgumentNullException(LanvoDex.Actions.PdfNamedAction.b("", 12));
        }
        Pen pen = ObjectTable.teb(ObjectId(flags)) as Pen;
        if (pen == null)
        {
            return;
        }
        int offset = 0;
        int size = GdiRendererBase.ojl;
        int count = BitConverter.ToInt32(data, offset);
        offset += size;
        size = GetPointSize(flags);
        PointF[] points = ReadPoints(data, ref offset, count, size);
        ojw().vag(pen, points);
    }

    /// <summary>
    /// The fill mode is fixed at Winding, whatever the flags say. The pen is looked up as in the
    /// other draw handlers, but no null check is made here.
    /// </summary>
    private void DrawClosedCurve(byte[] data, int flags)
    {
        Pen pen = ObjectTable.teb(ObjectId(flags)) as Pen;
        int offset = 0;
        float tension = __n5feceb66ffc86f38d952786c(data, offset, GdiRendererBase.ojl);
        offset += GdiRendererBase.ojl;
        int count = BitConverter.ToInt32(data, offset);
        offset += GdiRendererBase.ojl;
        PointF[] points = ReadPoints(data, ref offset, count, GetPointSize(flags));
        LanvoDex.Graphics.PdfFillMode fillMode = LanvoDex.Graphics.PdfFillMode.Winding;
        ojw().vaa(pen, points, tension, fillMode);
    }

    /// <summary>
    /// The layout is tension, segment offset, a third value that is read and dropped, the point
    /// count, and then the points.
    /// </summary>
    private void DrawCurve(byte[] data, int flags)
    {
        if (data == null)
        {
            throw new ArgumentNullException(LanvoDex.Actions.PdfNamedAction.b("", 7));
        }
        Pen pen = ObjectTable.teb(ObjectId(flags)) as Pen;
        int offset = 0;
        float tension = __n5feceb66ffc86f38d952786c(data, offset, GdiRendererBase.ojl);
        offset += GdiRendererBase.ojl;
        float segmentOffset = __n5feceb66ffc86f38d952786c(data, offset, GdiRendererBase.ojl);
        offset += GdiRendererBase.ojl;
        __n5feceb66ffc86f38d952786c(data, offset, GdiRendererBase.ojl);
        offset += GdiRendererBase.ojl;
        int count = BitConverter.ToInt32(data, offset);
        offset += GdiRendererBase.ojl;
        PointF[] points = ReadPoints(data, ref offset, count, GetPointSize(flags));
        // wty holds the custom end-cap path left by the last pen decoded in ReadPen, or null if
        // that pen had no custom end cap.
        PointF[] capPoints = null;
        if (wty != null)
        {
            capPoints = wty.PathPoints;
        }
        // segmentOffset is truncated to an int and passed along with a fixed 1 and the tension.
        ojw().vaa(pen, points, capPoints, (int)segmentOffset, 1, tension);
    }

    /// <summary>
    /// Reads one bounding rectangle in the flag-chosen point size and hands it to ojw() with the
    /// pen.
    /// </summary>
    private void DrawEllipse(byte[] data, int flags)
    {
        if (data == null)
        {
            throw new ArgumentNullException(LanvoDex.Actions.PdfNamedAction.b("", 6));
        }
        Pen pen = ObjectTable.teb(ObjectId(flags)) as Pen;
        if (pen == null)
        {
            return;
        }
        int offset = 0;
        int size = GetPointSize(flags);
        RectangleF rect = ReadRectangleF(data, ref offset, size);
        ojw().vaa(pen, rect);
    }

    /// <summary>
    /// The image id comes from flags. The record then holds an attributes id, the source unit, a
    /// source rectangle always in floats, and a destination rectangle in the flag-chosen point
    /// size.
    /// </summary>
    private void DrawImage(byte[] data, int flags)
    {
        if (data == null)
        {
            throw new ArgumentNullException(LanvoDex.Actions.PdfNamedAction.b("", 0));
        }
        Image image = ObjectTable.teb(ObjectId(flags)) as Image;
        if (image == null)
        {
            return;
        }
        int offset = 0;
        int size = GdiRendererBase.ojl;
        int attributesId = BitConverter.ToInt32(data, offset);
        if (attributesId >= 0)
        {
            ObjectTable.teb(attributesId);
        }
        offset += size;
        GraphicsUnit unit = (GraphicsUnit)BitConverter.ToInt32(data, offset);
        offset += size;
        size = GdiRendererBase.ojn;
        RectangleF srcRect = ReadRectangleF(data, ref offset, size);
        size = GetPointSize(flags);
        RectangleF destRect = ReadRectangleF(data, ref offset, size);
        // When EncodeImage returns null (not a bitmap, already PNG, no matching encoder, or a save
        // failure), the original image is drawn unchanged.
        MemoryStream stream = EncodeImage(image);
        if (stream == null)
        {
            ojw().vaa(image, destRect, srcRect, unit);
            return;
        }
        // The re-encoded copy is drawn and then disposed together with its stream. The original
        // image stays in the object table.
        Image encoded = Image.FromStream(stream);
        ojw().vaa(encoded, destRect, srcRect, unit);
        encoded.Dispose();
        stream.Dispose();
    }

    /// <summary>
    /// Same layout as DrawImage up to the source rectangle, then a count and that many destination
    /// points. A negative attributes id means none, and null is passed.
    /// </summary>
    private void DrawImagePoints(byte[] data, int flags)
    {
        if (data == null)
        {
            throw new ArgumentNullException(LanvoDex.Actions.PdfNamedAction.b("", 0));
        }
        Image image = ObjectTable.teb(ObjectId(flags)) as Image;
        if (image == null)
        {
            return;
        }
        int offset = 0;
        int size = GdiRendererBase.ojl;
        int attributesId = BitConverter.ToInt32(data, offset);
        offset += size;
        ImageAttributes attributes = attributesId >= 0 ? ObjectTable.teb(attributesId) as ImageAttributes : null;
        GraphicsUnit unit = (GraphicsUnit)BitConverter.ToInt32(data, offset);
        offset += size;
        size = GdiRendererBase.ojn;
        RectangleF srcRect = ReadRectangleF(data, ref offset, size);
        int count = BitConverter.ToInt32(data, offset);
        offset += size;
        size = GetPointSize(flags);
        PointF[] points = ReadPoints(data, ref offset, count, size);
        MemoryStream stream = EncodeImage(image);
        if (stream == null)
        {
            ojw().vaa(image, points, srcRect, unit, attributes);
            return;
        }
        Image encoded = Image.FromStream(stream);
        ojw().vaa(encoded, points, srcRect, unit, attributes);
        encoded.Dispose();
        stream.Dispose();
    }

    /// <summary>
    /// A count followed by points in the flag-chosen size, drawn as connected lines with the table
    /// pen.
    /// </summary>
    private void DrawLines(byte[] data, int flags)
    {
        if (data == null)
        {
            throw new ArgumentNullException(LanvoDex.Actions.PdfNamedAction.b("", 19));
        }
        Pen pen = ObjectTable.teb(ObjectId(flags)) as Pen;
        if (pen == null)
        {
            return;
        }
        int offset = 0;
        int size = GdiRendererBase.ojl;
        int count = BitConverter.ToInt32(data, offset);
        offset += size;
        size = GetPointSize(flags);
        PointF[] points = ReadPoints(data, ref offset, count, size);
        ojw().vaa(pen, points);
    }

    /// <summary>
    /// Unlike the other draw handlers, the pen id is the first integer of the data, and the path id
    /// is the low byte of flags. Both objects must exist, or nothing is drawn.
    /// </summary>
    private void DrawPath(byte[] data, int flags)
    {
        if (data == null)
        {
            throw new ArgumentNullException(LanvoDex.Actions.PdfNamedAction.b("", 1));
        }
        int penId = BitConverter.ToInt32(data, 0);
        Pen pen = ObjectTable.teb(penId) as Pen;
        GraphicsPath path = ObjectTable.teb(ObjectId(flags)) as GraphicsPath;
        if (pen == null || path == null)
        {
            return;
        }
        ojw().vaa(pen, path);
    }

    /// <summary>
    /// Same layout as DrawArc, a start angle, a sweep angle and then a rectangle, but the result
    /// goes through vaa instead of vae.
    /// </summary>
    private void DrawPie(byte[] data, int flags)
    {
        if (data == null)
        {
            throw new ArgumentNullException(LanvoDex.Actions.PdfNamedAction.b("", 1));
        }
        Pen pen = ObjectTable.teb(ObjectId(flags)) as Pen;
        if (pen == null)
        {
            return;
        }
        int offset = 0;
        int size = GdiRendererBase.ojn;
        float startAngle = __n5feceb66ffc86f38d952786c(data, offset, size);
        offset += size;
        float sweepAngle = __n5feceb66ffc86f38d952786c(data, offset, size);
        offset += size;
        size = GetPointSize(flags);
        RectangleF rect = ReadRectangleF(data, ref offset, size);
        ojw().vaa(pen, rect, startAngle, sweepAngle);
    }

    /// <summary>
    /// A count followed by that many rectangles in the flag-chosen point size. A count of zero
    /// passes an empty array.
    /// </summary>
    private void DrawRects(byte[] data, int flags)
    {
        if (data == null)
        {
            throw new ArgumentNullException(LanvoDex.Actions.PdfNamedAction.b("", 18));
        }
        Pen pen = ObjectTable.teb(ObjectId(flags)) as Pen;
        if (pen == null)
        {
            return;
        }
        int offset = 0;
        int size = GdiRendererBase.ojl;
        int count = BitConverter.ToInt32(data, offset);
        offset += size;
        size = GetPointSize(flags);
        RectangleF[] rects = new RectangleF[count];
        for (int k = 0; k < count; k++)
        {
            rects[k] = ReadRectangleF(data, ref offset, size);
        }
        ojw().vaa(pen, rects);
    }

    /// <summary>
    /// The font comes from tdz under the flags id, and the brush is either inline or from the
    /// table. Before the layout rectangle, the record holds a format id and the text length in
    /// characters. Because the text is UTF-16, length 5 reads 10 bytes.
    /// </summary>
    private void DrawString(byte[] data, int flags)
    {
        if (data == null)
        {
            throw new ArgumentNullException(LanvoDex.Actions.PdfNamedAction.b("", 10));
        }
        int offset = 0;
        int floatSize = GdiRendererBase.ojn;
        bool drawAsPath = false;
        Font font = ObjectTable.tdz(ObjectId(flags));
        bool ownsBrush;
        Brush brush = ReadBrush(data, ref offset, flags, out ownsBrush);
        // Clears the flag first. Only the private-font branches below set it back to true, so it
        // describes just this string.
        ojw().vag(false);
        int formatId = BitConverter.ToInt32(data, offset);
        offset += GdiRendererBase.ojl;
        StringFormat format = formatId >= 0 ? ObjectTable.teb(formatId) as StringFormat : null;
        int length = BitConverter.ToInt32(data, offset);
        offset += GdiRendererBase.ojl;
        RectangleF layout = ReadRectangleF(data, ref offset, floatSize);
        char[] chars = Encoding.Unicode.GetChars(data, offset, length * 2);
        string text = new string(chars);

        // Substitution is considered only when __n4b227777d4dd1fc61c6f884f accepts the text, and
        // only when GetLineInFont reports false for the current font.
        if (PdfStringObject.__n4b227777d4dd1fc61c6f884f(text))
        {
            LanvoDex.Graphics.PdfFontBase pdfFont = new LanvoDex.Graphics.PdfTrueTypeFont(font);
            if (!pdfFont.GetLineInFont(text))
            {
                // With a right-to-left format, the font is replaced by the name returned from
                // PdfNamedAction.b, at the same size and style. The layout is then shifted so that
                // the new font's baseline lines up with the old one.
                if (format != null && (format.FormatFlags & StringFormatFlags.DirectionRightToLeft) != 0)
                {
                    Font original = font.Clone() as Font;
                    font = new Font(LanvoDex.Actions.PdfNamedAction.b("", 10), font.Size, font.Style);
                    AdjustBaseline(original, font, ref layout);
                    original.Dispose();
                }
                else if (font.Name.ToLower().Equals(LanvoDex.Actions.PdfNamedAction.b("", 10)))
                {
                    // First looks in vaw() under the lower-cased original name plus the style
                    // suffix from vae, then under the bare name. A hit builds the font from the
                    // first family of that private collection.
                    string fontName = font.OriginalFontName.ToLowerInvariant();
                    string styledName = string.Concat(fontName, ojw().vae(font.Style));
                    if (ojw().vaw().Count > 0 && ojw().vaw().ContainsKey(styledName))
                    {
                        FontEntry entry = ojw().vaw()[styledName];
                        PrivateFontCollection collection = entry.afxk();
                        font = new Font(collection.Families[0], font.Size, font.Style);
                        ojw().vag(true);
                    }
                    else if (ojw().vaw().Count > 0 && ojw().vaw().ContainsKey(fontName))
                    {
                        FontEntry entry = ojw().vaw()[fontName];
                        PrivateFontCollection collection = entry.afxk();
                        font = new Font(collection.Families[0], font.Size, font.Style);
                        ojw().vag(true);
                    }
                    else
                    {
                        Font original = font.Clone() as Font;
                        font = new Font(LanvoDex.Actions.PdfNamedAction.b("", 10), font.Size, font.Style);
                        AdjustBaseline(original, font, ref layout);
                        original.Dispose();
                    }
                }
            }
            // Devanagari text is later drawn as a filled path instead of through ojw() text
            // output.
            drawAsPath = ContainsDevanagari(text);
        }

        // This lookup runs whether or not the block above ran. It also catches fonts that already
        // carry the substitute name when the text check above failed.
        if (font.Name.ToLower().Equals(LanvoDex.Actions.PdfNamedAction.b("", 10)))
        {
            string fontName = font.OriginalFontName.ToLowerInvariant();
            string styledName = string.Concat(fontName, ojw().vae(font.Style));
            if (ojw().vaw().Count > 0 && ojw().vaw().ContainsKey(styledName))
            {
                FontEntry entry = ojw().vaw()[styledName];
                PrivateFontCollection collection = entry.afxk();
                font = new Font(collection.Families[0], font.Size, font.Style);
                ojw().vag(true);
            }
            else if (ojw().vaw().Count > 0 && ojw().vaw().ContainsKey(fontName))
            {
                FontEntry entry = ojw().vaw()[fontName];
                PrivateFontCollection collection = entry.afxk();
                font = new Font(collection.Families[0], font.Size, font.Style);
                ojw().vag(true);
            }
            else
            {
                Font original = font.Clone() as Font;
                try
                {
                    font = new Font(LanvoDex.Actions.PdfNamedAction.b("", 10), font.Size, font.Style);
                    AdjustBaseline(original, font, ref layout);
                    // Both widths come from MeasureText, in points. A bold substitute that is
                    // wider by more than 0.75 shrinks in 0.01 steps until the gap is below 0.75.
                    // For example, widths of 100 and 101 start the loop, and it stops once the
                    // substitute measures under 100.75.
                    SizeF originalSize = MeasureText(text, original, null);
                    SizeF substituteSize = MeasureText(text, font, null);
                    if ((font.Style & FontStyle.Bold) == FontStyle.Bold && substituteSize.Width - originalSize.Width > 0.75)
                    {
                        float emSize = font.Size;
                        while (substituteSize.Width - originalSize.Width >= 0.75)
                        {
                            emSize -= 0.01f;
                            font = new Font(font.Name, emSize, font.Style);
                            substituteSize = MeasureText(text, font, null);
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

        // AddString uses font.Size as the em size and the style cast to int. The path is disposed
        // right after filling, and the font objects are not touched.
        if (drawAsPath)
        {
            GraphicsPath path = new GraphicsPath();
            path.AddString(text, font.FontFamily, (int)font.Style, font.Size, layout, format);
            ojw().vaa(brush, path);
            path.Dispose();
        }
        else if (format != null && font != null && IsValidRect(layout))
        {
            ojw().vaa(text, font, brush, layout, format);
        }
        else if (font != null && IsValidRect(layout))
        {
            // Only for a zero-sized layout in the substitute font. padding makes gdiSize.Height
            // minus padding equal to the starting font.Height, so the loop grows the font by 0.5
            // until the PDF-measured height reaches that value. For example, a height of 15
            // against a measured 13 grows the font until it measures at least 15.
            if (layout.Width == 0f && layout.Height == 0f && font.Name.ToLower().Equals(LanvoDex.Actions.PdfNamedAction.b("", 10)))
            {
                using (Bitmap bitmap = new Bitmap(1, 1))
                {
                    using (Graphics graphics = Graphics.FromImage(bitmap))
                    {
                        SizeF gdiSize = graphics.MeasureString(text, font);
                        SizeF pdfSize = new LanvoDex.Graphics.PdfTrueTypeFont(font).MeasureString(text);
                        float padding = gdiSize.Height - font.Height;
                        while (gdiSize.Height - padding > pdfSize.Height)
                        {
                            float emSize = font.Size + 0.5f;
                            font = new Font(font.Name, emSize, font.Style);
                            pdfSize = new LanvoDex.Graphics.PdfTrueTypeFont(font).MeasureString(text);
                        }
                    }
                }
            }
            ojw().vaa(text, font, brush, layout);
        }

        // Only a brush built from an inline color belongs to this method. Brushes from the table
        // stay alive for later records.
        if (ownsBrush)
        {
            brush.Dispose();
            brush = null;
        }
    }

    /// <summary>
    /// Returns the box of one character range over the whole string, measured in points on a 1×1
    /// bitmap at 96 dpi. Null or empty text gives SizeF.Empty. A format passed in by the caller
    /// keeps the range set here.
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
                Region[] regions = graphics.MeasureCharacterRanges(text, font, new RectangleF(0, 0, int.MaxValue, int.MaxValue), format);
                bounds = regions[0].GetBounds(graphics);
                // Adds the left inset once more so the space is counted on both sides. For
                // example, X 1.5 and width 40 become width 43.
                bounds.Width += 2f * bounds.X;
                if (regions != null)
                {
                    regions[0].Dispose();
                    regions = null;
                }
            }
        }
        // Only the format this method made for itself is disposed. A caller's format is left open.
        if (ownsFormat)
        {
            format.Dispose();
            format = null;
        }
        return bounds.Size;
    }

    /// <summary>
    /// Starts from a copy of GenericTypographic, so trailing spaces are measured, nothing is
    /// clipped, and trimming is set to whole words.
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
    /// Moves layout.Y by the difference between each font's Height scaled by the ratio of its
    /// metrics vbn to vbw. When the original gives the larger product, the text moves down, and
    /// otherwise it moves up.
    /// </summary>
    private void AdjustBaseline(Font originalFont, Font substituteFont, ref RectangleF layout)
    {
        LanvoDex.Graphics.PdfFontBase original = new LanvoDex.Graphics.PdfTrueTypeFont(originalFont);
        LanvoDex.Graphics.PdfFontBase substitute = new LanvoDex.Graphics.PdfTrueTypeFont(substituteFont);
        layout.Y += original.Height * (original.Metrics.vbn / original.Metrics.vbw) - substitute.Height * (substitute.Metrics.vbn / substitute.Metrics.vbw);
        original = null;
        substitute = null;
    }

    /// <summary>
    /// Skips two integers after the brush, then reads the glyph count and the glyphs as UTF-16 code
    /// units. One float point per glyph follows, whatever the flags say about point size.
    /// </summary>
    private void DrawDriverString(byte[] data, int flags)
    {
        Font font = ObjectTable.tdz(ObjectId(flags));
        int offset = 0;
        int floatSize = GdiRendererBase.ojn;
        bool ownsBrush;
        Brush brush = ReadBrush(data, ref offset, flags, out ownsBrush);
        BitConverter.ToInt32(data, offset);
        offset += GdiRendererBase.ojl;
        BitConverter.ToInt32(data, offset);
        offset += GdiRendererBase.ojl;
        int glyphCount = BitConverter.ToInt32(data, offset);
        offset += GdiRendererBase.ojl;
        char[] glyphs = Encoding.Unicode.GetChars(data, offset, glyphCount * 2);
        offset += glyphCount * 2;
        foreach (char glyph in glyphs)
        {
            // Each glyph is drawn alone with a zero-size layout, raised by the font's size in
            // points so that the stored position acts as its baseline.
            PointF position = ReadPoint(data, ref offset, floatSize);
            RectangleF bounds = new RectangleF(position.X, position.Y - font.SizeInPoints, 0f, 0f);
            ojw().vaa(glyph.ToString(), font, brush, bounds);
        }
        if (ownsBrush)
        {
            brush.Dispose();
            brush = null;
        }
    }

    /// <summary>
    /// The counterpart of BeginContainer. It is skipped under the same vat() condition and fetches
    /// the container with tec under the stack index in the first integer.
    /// </summary>
    private void EndContainer(byte[] data)
    {
        if (ojw().vat())
        {
            return;
        }
        if (data == null)
        {
            throw new ArgumentNullException(LanvoDex.Actions.PdfNamedAction.b("", 14));
        }
        int stackIndex = BitConverter.ToInt32(data, 0);
        GraphicsContainer container = ObjectTable.tec(stackIndex) as GraphicsContainer;
        ojw().vaa(container);
    }

    /// <summary>
    /// The layout is the brush, tension in the float step, a count, and the points. Flag bit 0x2000
    /// picks Winding, and Alternate otherwise.
    /// </summary>
    private void FillClosedCurve(byte[] data, int flags)
    {
        FillMode fillMode = FillModeFromFlags(flags);
        int offset = 0;
        Brush brush = ReadBrush(data, ref offset, flags);
        float tension = __n5feceb66ffc86f38d952786c(data, offset, GdiRendererBase.ojn);
        offset += GdiRendererBase.ojn;
        int count = BitConverter.ToInt32(data, offset);
        offset += GdiRendererBase.ojl;
        int size = GetPointSize(flags);
        PointF[] points = ReadPoints(data, ref offset, count, size);
        ojw().vaa(brush, points, fillMode, tension);
    }

    /// <summary>
    /// Brush first, then one rectangle in the flag-chosen point size.
    /// </summary>
    private void FillEllipse(byte[] data, int flags)
    {
        if (data == null)
        {
            throw new ArgumentNullException(LanvoDex.Actions.PdfNamedAction.b("", 18));
        }
        int offset = 0;
        Brush brush = ReadBrush(data, ref offset, flags);
        int size = GetPointSize(flags);
        RectangleF rect = ReadRectangleF(data, ref offset, size);
        ojw().vaa(brush, rect);
    }

    /// <summary>
    /// The path comes from flags and the brush from the data. The brush is read before the null
    /// test, so a missing path still consumes the brush field.
    /// </summary>
    private void FillPath(byte[] data, int flags)
    {
        if (data == null)
        {
            throw new ArgumentNullException(LanvoDex.Actions.PdfNamedAction.b("", 4));
        }
        GraphicsPath path = ObjectTable.teb(ObjectId(flags)) as GraphicsPath;
        int offset = 0;
        Brush brush = ReadBrush(data, ref offset, flags);
        if (path == null)
        {
            return;
        }
        ojw().vaa(brush, path);
    }

    /// <summary>
    /// Same field order as DrawPie after the brush, but the rectangle is passed to ojw() as
    /// separate components.
    /// </summary>
    private void FillPie(byte[] data, int flags)
    {
        if (data == null)
        {
            throw new ArgumentNullException(LanvoDex.Actions.PdfNamedAction.b("", 14));
        }
        int offset = 0;
        Brush brush = ReadBrush(data, ref offset, flags);
        int size = GdiRendererBase.ojn;
        float startAngle = __n5feceb66ffc86f38d952786c(data, offset, size);
        offset += size;
        float sweepAngle = __n5feceb66ffc86f38d952786c(data, offset, size);
        offset += size;
        size = GetPointSize(flags);
        RectangleF rect = ReadRectangleF(data, ref offset, size);
        ojw().vaa(brush, rect.X, rect.Y, rect.Width, rect.Height, startAngle, sweepAngle);
    }

    /// <summary>
    /// Brush, count, then the points, which are filled as one polygon.
    /// </summary>
    private void FillPolygon(byte[] data, int flags)
    {
        if (data == null)
        {
            throw new ArgumentNullException(LanvoDex.Actions.PdfNamedAction.b("", 6));
        }
        int offset = 0;
        Brush brush = ReadBrush(data, ref offset, flags);
        int size = GdiRendererBase.ojl;
        int count = BitConverter.ToInt32(data, offset);
        offset += size;
        size = GetPointSize(flags);
        PointF[] points = ReadPoints(data, ref offset, count, size);
        ojw().vaa(brush, points);
    }

    private void FillRects(byte[] data, int flags)
    {
        if (data == null)
        {
            throw new ArgumentNullException(LanvoDex.Actions.PdfNamedAction.b("", 0));
        }
        int offset = 0;
        Brush brush = ReadBrush(data, ref offset, flags);
        int size = GdiRendererBase.ojl;
        int count = BitConverter.ToInt32(data, offset);
        offset += size;
        size = GetPointSize(flags);
        RectangleF[] rects = new RectangleF[count];
        for (int k = 0; k < count; k++)
        {
            rects[k] = ReadRectangleF(data, ref offset, size);
        }
        // While wtz is still set, a brush that is not solid, or that has any of R, G or B at 255,
        // clears wtz and skips this fill. For example, a first white fill is dropped, and every
        // FillRects after it draws. A solid brush with no channel at 255 draws and leaves wtz set.
        if (wtz)
        {
            SolidBrush solidBrush = brush as SolidBrush;
            if (solidBrush == null || solidBrush.Color.R == 255 || solidBrush.Color.G == 255 || solidBrush.Color.B == 255)
            {
                wtz = false;
                return;
            }
        }
        ojw().vaa(brush, rects);
    }

    /// <summary>
    /// The brush is read from the data and the region comes from the flags id. A missing region
    /// skips the record.
    /// </summary>
    private void FillRegion(byte[] data, int flags)
    {
        if (data == null)
        {
            throw new ArgumentNullException(LanvoDex.Actions.PdfNamedAction.b("", 8));
        }
        int offset = 0;
        Brush brush = ReadBrush(data, ref offset, flags);
        Region region = ObjectTable.teb(ObjectId(flags)) as Region;
        if (region == null)
        {
            return;
        }
        ojw().vaa(brush, region);
    }

    /// <summary>
    /// Six floats form the matrix. Flag bit 0x2000 selects Append, and Prepend otherwise.
    /// </summary>
    private void MultiplyWorldTransform(byte[] data, int flags)
    {
        if (data == null)
        {
            throw new ArgumentNullException(LanvoDex.Actions.PdfNamedAction.b("", 19));
        }
        int offset = 0;
        int size = GdiRendererBase.ojn;
        Matrix matrix = ReadMatrix(data, ref offset, size);
        MatrixOrder order = MatrixOrderFromFlags(flags);
        ojw().vaa(matrix, order);
    }

    private void ReadObject(byte[] data, int flags)
    {
        if (data == null)
        {
            throw new ArgumentNullException(LanvoDex.Actions.PdfNamedAction.b("", 0));
        }
        // The type is the masked high byte left unshifted, so it is compared against
        // Metafiles.ObjectType values in that form. For example, flags 0x0203 give type 0x0200 and
        // id 3.
        Metafiles.ObjectType objectType = (Metafiles.ObjectType)(flags & 0xFF00);
        int objectId = ObjectId(flags);
        int offset = 0;
        object graphicsObject = null;
        switch (objectType)
        {
            case Metafiles.ObjectType.Brush:
                graphicsObject = ReadBrushObject(data, ref offset);
                break;
            case Metafiles.ObjectType.Pen:
                graphicsObject = ReadPen(data, ref offset);
                break;
            case Metafiles.ObjectType.Path:
                graphicsObject = ReadPath(data, ref offset);
                break;
            case Metafiles.ObjectType.Region:
                graphicsObject = ReadRegion(data, ref offset);
                break;
            case Metafiles.ObjectType.Image:
                graphicsObject = ReadImage(data, ref offset);
                break;
            case Metafiles.ObjectType.Font:
                graphicsObject = ReadFont(data, ref offset);
                break;
            case Metafiles.ObjectType.StringFormat:
                graphicsObject = ReadStringFormat(data, ref offset);
                break;
        }
        // A null result, from an unknown type or a reader that returned nothing, leaves whatever
        // was already stored under that id.
        if (graphicsObject != null)
        {
            ObjectTable.tea(objectId, graphicsObject);
        }
    }

    /// <summary>
    /// Two floats, dx then dy, passed to vaa to shift the current clip.
    /// </summary>
    private void OffsetClip(byte[] data)
    {
        if (data == null)
        {
            throw new ArgumentNullException(LanvoDex.Actions.PdfNamedAction.b("", 17));
        }
        int offset = 0;
        int size = GdiRendererBase.ojn;
        float dx = __n5feceb66ffc86f38d952786c(data, offset, size);
        offset += size;
        float dy = __n5feceb66ffc86f38d952786c(data, offset, size);
        offset += size;
        ojw().vaa(dx, dy);
    }

    private void ResetClip(byte[] data)
    {
        if (data == null)
        {
            throw new ArgumentNullException(LanvoDex.Actions.PdfNamedAction.b("", 11));
        }
        ojw().vbc();
    }

    private void ResetWorldTransform(byte[] data)
    {
        if (data == null)
        {
            throw new ArgumentNullException(LanvoDex.Actions.PdfNamedAction.b("", 8));
        }
        ojw().vbd();
    }

    /// <summary>
    /// Fetches with tec the state that Save stored under the same stack index. A missing entry
    /// passes null on to vaa.
    /// </summary>
    private void Restore(byte[] data)
    {
        if (data == null)
        {
            throw new ArgumentNullException(LanvoDex.Actions.PdfNamedAction.b("", 3));
        }
        int stackIndex = BitConverter.ToInt32(data, 0);
        GraphicsState state = ObjectTable.tec(stackIndex) as GraphicsState;
        ojw().vaa(state);
    }

    /// <summary>
    /// One float angle. Its order comes from bit 0x2000, as in the other transform records.
    /// </summary>
    private void RotateWorldTransform(byte[] data, int flags)
    {
        if (data == null)
        {
            throw new ArgumentNullException(LanvoDex.Actions.PdfNamedAction.b("", 5));
        }
        int offset = 0;
        int size = GdiRendererBase.ojn;
        float angle = __n5feceb66ffc86f38d952786c(data, offset, size);
        MatrixOrder order = MatrixOrderFromFlags(flags);
        ojw().vaa(angle, order);
    }

    /// <summary>
    /// The state returned by vbe() is stored under the record's stack index so that Restore can
    /// find it.
    /// </summary>
    private void Save(byte[] data)
    {
        if (data == null)
        {
            throw new ArgumentNullException(LanvoDex.Actions.PdfNamedAction.b("", 17));
        }
        int stackIndex = BitConverter.ToInt32(data, 0);
        ObjectTable.__n6b86b273ff34fce19d6b804e(stackIndex, ojw().vbe());
    }

    /// <summary>
    /// Two floats, sx then sy. Scaling goes through vae, while translation and rotation go through
    /// vaa.
    /// </summary>
    private void ScaleWorldTransform(byte[] data, int flags)
    {
        if (data == null)
        {
            throw new ArgumentNullException(LanvoDex.Actions.PdfNamedAction.b("", 5));
        }
        int offset = 0;
        int size = GdiRendererBase.ojn;
        float sx = __n5feceb66ffc86f38d952786c(data, offset, size);
        offset += size;
        float sy = __n5feceb66ffc86f38d952786c(data, offset, size);
        offset += size;
        MatrixOrder order = MatrixOrderFromFlags(flags);
        ojw().vae(sx, sy, order);
    }

    private void SetAntiAliasMode(byte[] data, int flags)
    {
        if (data == null)
        {
            throw new ArgumentNullException(LanvoDex.Actions.PdfNamedAction.b("", 8));
        }
    }

    /// <summary>
    /// The combine mode is in bits 8 to 15 and the path id in the low byte of flags.
    /// </summary>
    private void SetClipPath(byte[] data, int flags)
    {
        if (data == null)
        {
            throw new ArgumentNullException(LanvoDex.Actions.PdfNamedAction.b("", 4));
        }
        CombineMode mode = CombineModeFromFlags(flags);
        using (GraphicsPath path = ObjectTable.teb(ObjectId(flags)) as GraphicsPath)
        {
            if (path != null)
            {
                ojw().vaa(path, mode);
            }
        }
    }

    /// <summary>
    /// The rectangle is always read in floats. Flag bit 0x4000 is not consulted.
    /// </summary>
    private void SetClipRect(byte[] data, int flags)
    {
        if (data == null)
        {
            throw new ArgumentNullException(LanvoDex.Actions.PdfNamedAction.b("", 9));
        }
        int offset = 0;
        int size = GdiRendererBase.ojn;
        RectangleF rect = ReadRectangleF(data, ref offset, size);
        CombineMode mode = CombineModeFromFlags(flags);
        ojw().vaa(rect, mode);
    }

    /// <summary>
    /// The region is skipped when it is missing, or when IsEmpty against ObjectTable.tdz() reports
    /// it empty.
    /// </summary>
    private void SetClipRegion(byte[] data, int flags)
    {
        if (data == null)
        {
            throw new ArgumentNullException(LanvoDex.Actions.PdfNamedAction.b("", 9));
        }
        CombineMode mode = CombineModeFromFlags(flags);
        Region region = ObjectTable.teb(ObjectId(flags)) as Region;
        if (region == null || region.IsEmpty(ObjectTable.tdz()))
        {
            return;
        }
        ojw().vaa(region, mode);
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

    /// <summary>
    /// The unit is the whole flags value. World leaves the page untouched, Point is kept, and every
    /// other unit becomes Pixel. The scale multiplies the current van(), so 0.5 on a van() of 2
    /// gives 1.
    /// </summary>
    private void SetPageTransform(byte[] data, int flags)
    {
        if (data == null)
        {
            throw new ArgumentNullException(LanvoDex.Actions.PdfNamedAction.b("", 17));
        }
        GraphicsUnit unit = (GraphicsUnit)flags;
        float scale = BitConverter.ToSingle(data, 0);
        if (unit == GraphicsUnit.World)
        {
            return;
        }
        ojw().vae(unit == GraphicsUnit.Point ? unit : GraphicsUnit.Pixel);
        ojw().vaa(ojw().van() * scale);
    }

    private void SetPixelOffsetMode(byte[] data, int flags)
    {
    }

    /// <summary>
    /// Two integers, x then y, are passed on as a Point.
    /// </summary>
    private void SetRenderingOrigin(byte[] data)
    {
        if (data == null)
        {
            throw new ArgumentNullException(LanvoDex.Actions.PdfNamedAction.b("", 13));
        }
        int offset = 0;
        int size = GdiRendererBase.ojl;
        int x = BitConverter.ToInt32(data, offset);
        offset += size;
        int y = BitConverter.ToInt32(data, offset);
        ojw().vaa(new Point(x, y));
    }

    private void SetTextContrast(int flags)
    {
    }

    /// <summary>
    /// The flags value is cast directly to TextRenderingHint and set on the object returned by
    /// vaj().
    /// </summary>
    private void SetTextRenderingHint(int flags)
    {
        TextRenderingHint hint = (TextRenderingHint)flags;
        ojw().vaj().TextRenderingHint = hint;
    }

    /// <summary>
    /// Six floats replace the world transform through vae. There is no null test here.
    /// </summary>
    private void SetWorldTransform(byte[] data)
    {
        int offset = 0;
        int size = GdiRendererBase.ojn;
        Matrix matrix = ReadMatrix(data, ref offset, size);
        ojw().vae(matrix);
    }

    /// <summary>
    /// Two floats with an order taken from bit 0x2000.
    /// </summary>
    private void TranslateWorldTransform(byte[] data, int flags)
    {
        if (data == null)
        {
            throw new ArgumentNullException(LanvoDex.Actions.PdfNamedAction.b("", 3));
        }
        int offset = 0;
        int size = GdiRendererBase.ojn;
        float dx = __n5feceb66ffc86f38d952786c(data, offset, size);
        offset += size;
        float dy = __n5feceb66ffc86f38d952786c(data, offset, size);
        offset += size;
        MatrixOrder order = MatrixOrderFromFlags(flags);
        ojw().vaa(dx, dy, order);
    }

    /// <summary>
    /// Clears wty first so that a cap path from an earlier pen never reaches a later DrawCurve. The
    /// leading integer is kept as version because the custom end-cap scan searches for it. Two
    /// integers are skipped, one after version and one after the pen flags.
    /// </summary>
    private Pen ReadPen(byte[] data, ref int offset)
    {
        if (data == null)
        {
            throw new ArgumentNullException(LanvoDex.Actions.PdfNamedAction.b("", 0));
        }
        int intSize = GdiRendererBase.ojl;
        int floatSize = GdiRendererBase.ojn;
        wty = null;
        int version = BitConverter.ToInt32(data, offset);
        offset += intSize;
        offset += intSize;
        Metafiles.PenFlags penFlags = (Metafiles.PenFlags)BitConverter.ToInt32(data, offset);
        offset += intSize;
        offset += intSize;
        float width = __n5feceb66ffc86f38d952786c(data, offset, floatSize);
        offset += floatSize;
        // The color is a placeholder. The pen's real brush is read at the end of the record and
        // assigned over it.
        Pen pen = new Pen(Color.Empty, width);
        // Each optional field is present only when its bit is set, and must be read in this order,
        // because every read moves offset past the field.
        if ((penFlags & Metafiles.PenFlags.Transform) != 0)
        {
            pen.Transform = ReadMatrix(data, ref offset, floatSize);
        }
        if ((penFlags & Metafiles.PenFlags.StartCap) != 0)
        {
            int startCap = BitConverter.ToInt32(data, offset);
            offset += intSize;
            pen.StartCap = (LineCap)startCap;
        }
        if ((penFlags & Metafiles.PenFlags.EndCap) != 0)
        {
            int endCap = BitConverter.ToInt32(data, offset);
            offset += intSize;
            pen.EndCap = (LineCap)endCap;
        }
        if ((penFlags & Metafiles.PenFlags.LineJoin) != 0)
        {
            int lineJoin = BitConverter.ToInt32(data, offset);
            offset += intSize;
            pen.LineJoin = (LineJoin)lineJoin;
        }
        if ((penFlags & Metafiles.PenFlags.MiterLimit) != 0)
        {
            pen.MiterLimit = BitConverter.ToSingle(data, offset);
            offset += floatSize;
        }
        if ((penFlags & Metafiles.PenFlags.DashStyle) != 0)
        {
            int dashStyle = BitConverter.ToInt32(data, offset);
            offset += intSize;
            pen.DashStyle = (DashStyle)dashStyle;
        }
        if ((penFlags & Metafiles.PenFlags.DashCap) != 0)
        {
            DashCap dashCap = (DashCap)BitConverter.ToInt32(data, offset);
            offset += intSize;
            pen.DashCap = dashCap;
        }
        if ((penFlags & Metafiles.PenFlags.DashOffset) != 0)
        {
            pen.DashOffset = BitConverter.ToSingle(data, offset);
            offset += floatSize;
        }
        if ((penFlags & Metafiles.PenFlags.DashPattern) != 0)
        {
            pen.DashPattern = ReadFloatArray(data, ref offset, floatSize);
        }
        if ((penFlags & Metafiles.PenFlags.Alignment) != 0)
        {
            PenAlignment alignment = (PenAlignment)BitConverter.ToInt32(data, offset);
            offset += intSize;
            pen.Alignment = alignment;
        }
        if ((penFlags & Metafiles.PenFlags.CompoundArray) != 0)
        {
            pen.CompoundArray = ReadFloatArray(data, ref offset, floatSize);
        }
        // A custom start cap is size-prefixed and skipped whole, so the pen keeps its standard
        // start cap.
        if ((penFlags & Metafiles.PenFlags.CustomStartCap) != 0)
        {
            int capSize = BitConverter.ToInt32(data, offset);
            offset += intSize;
            offset += capSize;
        }
        // Skips four integers, reads the cap type without advancing, then steps one integer at a
        // time until a value equals version. The cap path is read from that point.
        if ((penFlags & Metafiles.PenFlags.CustomEndCap) != 0)
        {
            BitConverter.ToInt32(data, offset);
            offset += intSize;
            offset += intSize;
            offset += intSize;
            offset += intSize;
            LineCap endCap = (LineCap)BitConverter.ToInt32(data, offset);
            int marker;
            do
            {
                offset += intSize;
                marker = BitConverter.ToInt32(data, offset);
            }
            while (marker != version);
            // The pen flags are passed as the path flags, so bit 0x4000 of the pen flags picks the
            // point size. wty keeps a copy of the points and types for DrawCurve.
            GraphicsPath capPath = ReadCapPath(data, ref offset, (int)penFlags);
            wty = new GraphicsPath(capPath.PathPoints, capPath.PathTypes);
            pen.Width = width;
            pen.EndCap = endCap;
        }
        pen.Brush = ReadBrushObject(data, ref offset);
        return pen;
    }

    /// <summary>
    /// Skips the integer at offset, which is the one that matched version, then reads the count,
    /// skips one integer, and reads count points followed by count type bytes.
    /// </summary>
    private GraphicsPath ReadCapPath(byte[] data, ref int offset, int flags)
    {
        offset += GdiRendererBase.ojl;
        int count = BitConverter.ToInt32(data, offset);
        offset += GdiRendererBase.ojl;
        BitConverter.ToInt32(data, offset);
        offset += GdiRendererBase.ojl;
        PointF[] points = ReadPoints(data, ref offset, count, GetPointSize(flags));
        byte[] types = new byte[count];
        Array.Copy(data, offset, types, 0, count);
        GraphicsPath path = new GraphicsPath(points, types);
        offset += count;
        return path;
    }

    /// <summary>
    /// Skips the version integer, then reads the format. The default format value returns null, and
    /// ReadObject then stores nothing.
    /// </summary>
    private Image ReadImage(byte[] data, ref int offset)
    {
        if (data == null)
        {
            throw new ArgumentNullException(LanvoDex.Actions.PdfNamedAction.b("", 3));
        }
        offset += GdiRendererBase.ojl;
        int intSize = GdiRendererBase.ojl;
        Image image = null;
        Metafiles.ObjectImageFormat format = (Metafiles.ObjectImageFormat)BitConverter.ToInt32(data, offset);
        offset += intSize;
        if (format == default(Metafiles.ObjectImageFormat))
        {
            return image;
        }
        bool isRawBitmap = false;
        int length = 0;
        if (format == Metafiles.ObjectImageFormat.Bitmap)
        {
            int width = BitConverter.ToInt32(data, offset);
            offset += intSize;
            int height = BitConverter.ToInt32(data, offset);
            offset += intSize;
            int stride = BitConverter.ToInt32(data, offset);
            offset += intSize;
            PixelFormat pixelFormat = (PixelFormat)BitConverter.ToInt32(data, offset);
            offset += intSize;
            // A bitmap whose width, height and stride are all non-zero carries raw pixels.
            // Otherwise the rest of the buffer is handed to Image.FromStream as an encoded image.
            isRawBitmap = width != 0 && height != 0 && stride != 0;
            offset += GdiRendererBase.ojl;
            if (isRawBitmap)
            {
                // The product is taken in long so that a large stride times height cannot overflow
                // before it is compared with the bytes left. For example, stride 12 and height 10
                // need 120 bytes after offset.
                long total = (long)stride * height;
                if (width < 0 || height < 0 || stride < 0 || offset < 0 || offset > data.Length || total > data.Length - offset)
                {
                    throw new ArgumentOutOfRangeException();
                }
                length = (int)total;
                byte[] pixels = new byte[length];
                Array.Copy(data, offset, pixels, 0, length);
                Bitmap bitmap = new Bitmap(width, height, pixelFormat);
                BitmapData bits = bitmap.LockBits(new Rectangle(0, 0, width, height), ImageLockMode.ReadWrite, pixelFormat);
                try
                {
                    // Each row copies the smaller of the record stride and the absolute locked
                    // stride. The row address uses the signed locked stride, so bottom-up bitmaps
                    // also work.
                    int rowLength = Math.Min(stride, Math.Abs(bits.Stride));
                    for (int row = 0; row < height; row++)
                    {
                        IntPtr target = new IntPtr(bits.Scan0.ToInt64() + (long)row * bits.Stride);
                        Marshal.Copy(pixels, row * stride, target, rowLength);
                    }
                }
                finally
                {
                    bitmap.UnlockBits(bits);
                }
                image = bitmap;
            }
            else
            {
                length = data.Length - offset;
            }
        }
        else if (format == Metafiles.ObjectImageFormat.Metafile)
        {
            // A metafile image skips one integer and then reads its byte length.
            offset += GdiRendererBase.ojl;
            length = BitConverter.ToInt32(data, offset);
            offset += GdiRendererBase.ojl;
        }
        if (isRawBitmap)
        {
            return image;
        }
        // The stream is left open, because Image.FromStream needs its source for the life of the
        // image.
        MemoryStream stream = new MemoryStream(data, offset, length);
        image = Image.FromStream(stream);
        return image;
    }

    /// <summary>
    /// Skips the version integer, then reads the point count and the path flags. Flag bit 0x2000
    /// gives Winding fill and bit 0x4000 gives the point size.
    /// </summary>
    private GraphicsPath ReadPath(byte[] data, ref int offset)
    {
        if (data == null)
        {
            throw new ArgumentNullException(LanvoDex.Actions.PdfNamedAction.b("", 17));
        }
        offset += GdiRendererBase.ojl;
        GraphicsPath path;
        int count = BitConverter.ToInt32(data, offset);
        offset += GdiRendererBase.ojl;
        int pathFlags = BitConverter.ToInt32(data, offset);
        offset += GdiRendererBase.ojl;
        FillMode fillMode = FillModeFromFlags(pathFlags);
        if (count > 0)
        {
            int size = GetPointSize(pathFlags);
            PointF[] points = ReadPoints(data, ref offset, count, size);
            byte[] types = new byte[count];
            Array.Copy(data, offset, types, 0, count);
            path = new GraphicsPath(points, types);
            offset += count;
            // The type bytes are padded to a four-byte boundary. For example, five types advance
            // offset by 5 and then 3 more.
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
    /// Skips the version integer and reads a count that is halved into the number of combine modes.
    /// The modes are stored in reverse: for a count of 5 with modes m1 and m2 read, the array is m2
    /// then m1.
    /// </summary>
    private Region ReadRegion(byte[] data, ref int offset)
    {
        if (data == null)
        {
            throw new ArgumentNullException(LanvoDex.Actions.PdfNamedAction.b("", 0));
        }
        Region region = null;
        offset += GdiRendererBase.ojl;
        int intSize = GdiRendererBase.ojl;
        int count = BitConverter.ToInt32(data, offset);
        offset += intSize;
        count /= 2;
        CombineMode[] modes = new CombineMode[count];
        for (int k = 0; k < count; k++)
        {
            int mode = BitConverter.ToInt32(data, offset);
            offset += intSize;
            modes[modes.Length - 1 - k] = (CombineMode)mode;
        }
        // The first node seeds the region. Each mode in array order then combines it with the next
        // node, and the loop stops early once offset reaches the end of the data.
        region = ReadRegionNode(data, ref offset, intSize);
        if (offset >= data.Length || modes.Length <= 0)
        {
            return region;
        }
        for (int k = 0; k < modes.Length; k++)
        {
            if (offset >= data.Length)
            {
                break;
            }
            CombineMode mode = modes[k];
            Region node = ReadRegionNode(data, ref offset, intSize);
            region = CombineRegions(region, node, mode);
        }
        return region;
    }

    /// <summary>
    /// Skips the version integer. The em size is divided by van(), so 24 with a van() of 2 gives
    /// 12. Unit and style follow, then one skipped integer, then the family name as UTF-16 with its
    /// length in characters.
    /// </summary>
    private Font ReadFont(byte[] data, ref int offset)
    {
        if (data == null)
        {
            throw new ArgumentNullException(LanvoDex.Actions.PdfNamedAction.b("", 18));
        }
        offset += GdiRendererBase.ojl;
        int floatSize = GdiRendererBase.ojn;
        float emSize = __n5feceb66ffc86f38d952786c(data, offset, floatSize);
        offset += floatSize;
        emSize /= ojw().van();
        GraphicsUnit unit = (GraphicsUnit)BitConverter.ToInt32(data, offset);
        offset += GdiRendererBase.ojl;
        FontStyle style = (FontStyle)BitConverter.ToInt32(data, offset);
        offset += GdiRendererBase.ojl;
        offset += GdiRendererBase.ojl;
        int length = BitConverter.ToInt32(data, offset);
        offset += GdiRendererBase.ojl;
        int byteCount = length << 1;
        char[] chars = Encoding.Unicode.GetChars(data, offset, byteCount);
        offset += byteCount;
        string familyName = new string(chars);
        return new Font(familyName, emSize, style, unit);
    }

    /// <summary>
    /// Skips the version integer. The format flags feed the constructor and one integer after them
    /// is skipped, then alignment, line alignment, digit substitution method and its language in
    /// the low 16 bits.
    /// </summary>
    private StringFormat ReadStringFormat(byte[] data, ref int offset)
    {
        if (data == null)
        {
            throw new ArgumentNullException(LanvoDex.Actions.PdfNamedAction.b("", 16));
        }
        offset += GdiRendererBase.ojl;
        int intSize = GdiRendererBase.ojl;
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
        int language = BitConverter.ToInt32(data, offset) & 0xFFFF;
        offset += intSize;
        format.SetDigitSubstitution(language, substitute);
        float firstTabOffset = BitConverter.ToSingle(data, offset);
        offset += GdiRendererBase.ojn;
        value = BitConverter.ToInt32(data, offset);
        offset += intSize;
        format.HotkeyPrefix = (HotkeyPrefix)value;
        // Twelve bytes after the hotkey prefix are skipped before the trimming value.
        offset += 12;
        value = BitConverter.ToInt32(data, offset);
        offset += intSize;
        format.Trimming = (StringTrimming)value;
        int tabStopCount = BitConverter.ToInt32(data, offset);
        offset += intSize;
        int rangeCount = BitConverter.ToInt32(data, offset);
        offset += intSize;
        // The tab stops and ranges follow the two counts in that order. A stored pair of first 2
        // and last 7 becomes CharacterRange(2, 5).
        if (tabStopCount > 0)
        {
            float[] tabStops = new float[tabStopCount];
            for (int k = 0; k < tabStopCount; k++)
            {
                tabStops[k] = BitConverter.ToSingle(data, offset);
                offset += GdiRendererBase.ojn;
            }
            format.SetTabStops(firstTabOffset, tabStops);
        }
        if (rangeCount > 0)
        {
            CharacterRange[] ranges = new CharacterRange[rangeCount];
            for (int k = 0; k < rangeCount; k++)
            {
                int first = BitConverter.ToInt32(data, offset);
                offset += GdiRendererBase.ojl;
                int last = BitConverter.ToInt32(data, offset);
                offset += GdiRendererBase.ojl;
                ranges[k] = new CharacterRange(first, last - first);
            }
            format.SetMeasurableCharacterRanges(ranges);
        }
        return format;
    }

    /// <summary>
    /// Skips the version integer and reads the brush type. An unlisted type returns null, so
    /// ReadObject stores nothing for it and ReadPen assigns null to the pen's brush.
    /// </summary>
    private Brush ReadBrushObject(byte[] data, ref int offset)
    {
        offset += GdiRendererBase.ojl;
        Metafiles.BrushType brushType = (Metafiles.BrushType)BitConverter.ToInt32(data, offset);
        offset += GdiRendererBase.ojl;
        Brush brush = null;
        switch (brushType)
        {
            case Metafiles.BrushType.SolidBrush:
                Color color = ReadColor(data, ref offset);
                brush = new SolidBrush(color);
                break;
            case Metafiles.BrushType.HatchBrush:
                brush = ReadHatchBrush(data, ref offset);
                break;
            case Metafiles.BrushType.TextureBrush:
                brush = ReadTextureBrush(data, ref offset);
                break;
            case Metafiles.BrushType.PathGradientBrush:
                brush = ReadPathGradientBrush(data, ref offset);
                break;
            case Metafiles.BrushType.LienarGradientBrush:
                brush = ReadLinearGradientBrush(data, ref offset);
                break;
        }
        return brush;
    }

    /// <summary>
    /// A hatch style integer followed by a foreground color and a background color.
    /// </summary>
    private Brush ReadHatchBrush(byte[] data, ref int offset)
    {
        if (data == null)
        {
            throw new ArgumentNullException(LanvoDex.Actions.PdfNamedAction.b("", 2));
        }
        int size = GdiRendererBase.ojl;
        int style = BitConverter.ToInt32(data, offset);
        offset += size;
        HatchStyle hatchStyle = (HatchStyle)style;
        Color foreColor = ReadColor(data, ref offset);
        Color backColor = ReadColor(data, ref offset);
        HatchBrush brush = new HatchBrush(hatchStyle, foreColor, backColor);
        return brush;
    }

    /// <summary>
    /// Reads flags, wrap mode, a float rectangle and four colors. Only the first two colors feed
    /// the brush at angle 0.
    /// </summary>
    private Brush ReadLinearGradientBrush(byte[] data, ref int offset)
    {
        if (data == null)
        {
            throw new ArgumentNullException(LanvoDex.Actions.PdfNamedAction.b("", 11));
        }
        int colorCount = 4;
        Metafiles.GradientBrushFlags brushFlags = ReadGradientFlags(data, ref offset);
        WrapMode wrapMode = ReadWrapMode(data, ref offset);
        int size = GdiRendererBase.ojn;
        RectangleF rect = ReadRectangleF(data, ref offset, size);
        Color[] colors = new Color[colorCount];
        for (int k = 0; k < colorCount; k++)
        {
            colors[k] = ReadColor(data, ref offset);
        }
        LinearGradientBrush brush = new LinearGradientBrush(rect, colors[0], colors[1], 0f);
        // The blend is reset first so that only the optional blend read below applies. The
        // optional parts are read in this order: matrix on bit 2, blend factors on bit 8, and
        // interpolation colors on bit 4 when data remains. Bit 128 switches on gamma correction.
        brush.Blend = new Blend();
        brush.WrapMode = wrapMode;
        if (((int)brushFlags & 2) > 0)
        {
            brush.Transform = ReadMatrix(data, ref offset, size);
        }
        if (((int)brushFlags & 8) > 0)
        {
            float[] positions;
            float[] factors;
            offset = ReadBlendFactors(data, offset, GdiRendererBase.ojn, out positions, out factors);
            Blend blend = new Blend();
            blend.Factors = factors;
            blend.Positions = positions;
            brush.Blend = blend;
        }
        if (((int)brushFlags & 4) > 0 && offset < data.Length)
        {
            brush.InterpolationColors = ReadColorBlend(data, ref offset, GdiRendererBase.ojn);
        }
        brush.GammaCorrection = ((int)brushFlags & 128) > 0;
        return brush;
    }

    /// <summary>
    /// Reads flags, wrap mode, center color and center point, then the surround colors with their
    /// count. One integer is skipped before the boundary path, and ReadPath skips its own leading
    /// integer as well.
    /// </summary>
    private Brush ReadPathGradientBrush(byte[] data, ref int offset)
    {
        if (data == null)
        {
            throw new ArgumentNullException(LanvoDex.Actions.PdfNamedAction.b("", 6));
        }
        Metafiles.GradientBrushFlags brushFlags = ReadGradientFlags(data, ref offset);
        WrapMode wrapMode = ReadWrapMode(data, ref offset);
        Color centerColor = ReadColor(data, ref offset);
        PointF centerPoint = ReadPoint(data, ref offset, GdiRendererBase.ojn);
        int count = BitConverter.ToInt32(data, offset);
        offset += GdiRendererBase.ojl;
        Color[] surroundColors = new Color[count];
        for (int k = 0; k < count; k++)
        {
            surroundColors[k] = ReadColor(data, ref offset);
        }
        BitConverter.ToInt32(data, offset);
        offset += GdiRendererBase.ojl;
        GraphicsPath boundary = ReadPath(data, ref offset);
        PathGradientBrush brush = new PathGradientBrush(boundary.PathPoints, wrapMode);
        brush.CenterColor = centerColor;
        brush.CenterPoint = centerPoint;
        brush.SurroundColors = surroundColors;
        brush.Blend = new Blend();
        // Optional parts are read in the fixed order matrix, blend, color blend, focus scales.
        // Focus scales skip a count integer before their point.
        if ((brushFlags & Metafiles.GradientBrushFlags.Matrix) != 0)
        {
            brush.Transform = ReadMatrix(data, ref offset, GdiRendererBase.ojn);
        }
        if ((brushFlags & Metafiles.GradientBrushFlags.Blend) != 0)
        {
            float[] positions;
            float[] factors;
            offset = ReadBlendFactors(data, offset, GdiRendererBase.ojn, out positions, out factors);
            Blend blend = new Blend();
            blend.Factors = factors;
            blend.Positions = positions;
            brush.Blend = blend;
        }
        if ((brushFlags & Metafiles.GradientBrushFlags.ColorBlend) != 0)
        {
            brush.InterpolationColors = ReadColorBlend(data, ref offset, GdiRendererBase.ojn);
        }
        if ((brushFlags & Metafiles.GradientBrushFlags.FocusScales) != 0)
        {
            offset += GdiRendererBase.ojl;
            brush.FocusScales = ReadPoint(data, ref offset, GdiRendererBase.ojn);
        }
        return brush;
    }

    /// <summary>
    /// Unlike the other brush readers, this one starts directly with its flags, because
    /// ReadBrushObject has already consumed the version and the type. Bit 2 means a matrix comes
    /// before the image.
    /// </summary>
    private Brush ReadTextureBrush(byte[] data, ref int offset)
    {
        int brushFlags = BitConverter.ToInt32(data, offset);
        offset += GdiRendererBase.ojl;
        bool hasTransform = (brushFlags & 2) != 0;
        WrapMode wrapMode = ReadWrapMode(data, ref offset);
        Matrix transform = null;
        if (hasTransform)
        {
            transform = ReadMatrix(data, ref offset, GdiRendererBase.ojn);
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
    /// Flag bit 0x4000 chooses between the two point widths: ojn when the bit is clear and ojm when
    /// it is set. Every point and rectangle read after the leading fields of a drawing record uses
    /// this width.
    /// </summary>
    private int GetPointSize(int flags)
    {
        if ((flags & 0x4000) == 0)
        {
            return GdiRendererBase.ojn;
        }
        return GdiRendererBase.ojm;
    }

    private WrapMode ReadWrapMode(byte[] data, ref int offset)
    {
        int value = BitConverter.ToInt32(data, offset);
        offset += GdiRendererBase.ojl;
        return (WrapMode)value;
    }

    private Metafiles.GradientBrushFlags ReadGradientFlags(byte[] data, ref int offset)
    {
        int value = BitConverter.ToInt32(data, offset);
        offset += GdiRendererBase.ojl;
        return (Metafiles.GradientBrushFlags)value;
    }

    /// <summary>
    /// Returns the advanced position instead of using a ref offset. Positions and factors are
    /// sorted together by position, so positions 1,0 with factors a,b become 0,1 with b,a.
    /// </summary>
    private int ReadBlendFactors(byte[] data, int offset, int size, out float[] positions, out float[] factors)
    {
        int position = offset;
        int count = BitConverter.ToInt32(data, position);
        position += GdiRendererBase.ojl;
        positions = new float[count];
        factors = new float[count];
        for (int k = 0; k < count; k++)
        {
            positions[k] = __n5feceb66ffc86f38d952786c(data, position, GdiRendererBase.ojn);
            position += GdiRendererBase.ojn;
        }
        for (int k = 0; k < count; k++)
        {
            factors[k] = __n5feceb66ffc86f38d952786c(data, position, GdiRendererBase.ojn);
            position += GdiRendererBase.ojn;
        }
        Array.Sort<float, float>(positions, factors);
        return position;
    }

    /// <summary>
    /// The count is followed by that many positions and then that many colors. The two arrays are
    /// sorted together by position before they are stored.
    /// </summary>
    private ColorBlend ReadColorBlend(byte[] data, ref int offset, int size)
    {
        int count = BitConverter.ToInt32(data, offset);
        offset += GdiRendererBase.ojl;
        float[] positions = new float[count];
        for (int k = 0; k < count; k++)
        {
            positions[k] = __n5feceb66ffc86f38d952786c(data, offset, size);
            offset += size;
        }
        Color[] colors = new Color[count];
        for (int k = 0; k < count; k++)
        {
            colors[k] = ReadColor(data, ref offset);
        }
        ColorBlend blend = new ColorBlend(count);
        Array.Sort<float, Color>(positions, colors);
        blend.Positions = positions;
        blend.Colors = colors;
        return blend;
    }

    private PointF[] ReadPoints(byte[] data, ref int offset, int count, int size)
    {
        PointF[] points = new PointF[count];
        for (int k = 0; k < count; k++)
        {
            points[k] = ReadPoint(data, ref offset, size);
        }
        return points;
    }

    /// <summary>
    /// x then y, each read with the given step, and offset moves past both.
    /// </summary>
    private PointF ReadPoint(byte[] data, ref int offset, int size)
    {
        float x = __n5feceb66ffc86f38d952786c(data, offset, size);
        offset += size;
        float y = __n5feceb66ffc86f38d952786c(data, offset, size);
        offset += size;
        return new PointF(x, y);
    }

    /// <summary>
    /// x, y, width and height in that order. Offset moves by four steps of the given size.
    /// </summary>
    private RectangleF ReadRectangleF(byte[] data, ref int offset, int size)
    {
        if (data == null)
        {
            throw new ArgumentNullException(LanvoDex.Actions.PdfNamedAction.b("", 4));
        }
        float x = __n5feceb66ffc86f38d952786c(data, offset, size);
        offset += size;
        float y = __n5feceb66ffc86f38d952786c(data, offset, size);
        offset += size;
        float width = __n5feceb66ffc86f38d952786c(data, offset, size);
        offset += size;
        float height = __n5feceb66ffc86f38d952786c(data, offset, size);
        offset += size;
        return new RectangleF(x, y, width, height);
    }

    /// <summary>
    /// Despite the ref parameter, offset is left unchanged. Callers that need the next field must
    /// advance it themselves.
    /// </summary>
    private int PeekInt32(byte[] data, ref int offset)
    {
        return BitConverter.ToInt32(data, offset);
    }

    /// <summary>
    /// The bytes are stored as blue, green, red, alpha. For example, 0x10,0x20,0x30,0xFF gives
    /// alpha 255, red 0x30, green 0x20, blue 0x10.
    /// </summary>
    private Color ReadColor(byte[] data, ref int offset)
    {
        if (data == null)
        {
            throw new ArgumentNullException(LanvoDex.Actions.PdfNamedAction.b("", 2));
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
            throw new ArgumentNullException(LanvoDex.Actions.PdfNamedAction.b("", 1));
        }
        float[] elements = new float[6];
        for (int k = 0; k < elements.Length; k++)
        {
            elements[k] = __n5feceb66ffc86f38d952786c(data, offset, size);
            offset += size;
        }
        return new Matrix(elements[0], elements[1], elements[2], elements[3], elements[4], elements[5]);
    }

    /// <summary>
    /// Takes bits 8 to 15. For example, flags 0x0103 give mode 1, which is Intersect, for object id
    /// 3.
    /// </summary>
    private CombineMode CombineModeFromFlags(int flags)
    {
        int mode = flags >> 8 & 0xFF;
        return (CombineMode)mode;
    }

    private MatrixOrder MatrixOrderFromFlags(int flags)
    {
        if ((flags & 0x2000) != 0)
        {
            return MatrixOrder.Append;
        }
        return MatrixOrder.Prepend;
    }

    /// <summary>
    /// An integer count followed by that many values of the given size. A count of zero gives an
    /// empty array.
    /// </summary>
    private float[] ReadFloatArray(byte[] data, ref int offset, int size)
    {
        if (data == null)
        {
            throw new ArgumentNullException(LanvoDex.Actions.PdfNamedAction.b("", 2));
        }
        int count = BitConverter.ToInt32(data, offset);
        offset += GdiRendererBase.ojl;
        float[] values = new float[count];
        for (int k = 0; k < count; k++)
        {
            values[k] = __n5feceb66ffc86f38d952786c(data, offset, size);
            offset += size;
        }
        return values;
    }

    /// <summary>
    /// Skips one leading integer, then reads a full path record through ReadPath.
    /// </summary>
    private GraphicsPath ReadRegionPath(byte[] data, ref int offset, int size)
    {
        if (data == null)
        {
            throw new ArgumentNullException(LanvoDex.Actions.PdfNamedAction.b("", 7));
        }
        BitConverter.ToInt32(data, offset);
        offset += GdiRendererBase.ojl;
        return ReadPath(data, ref offset);
    }

    /// <summary>
    /// An init state that is not listed returns null. CombineRegions then throws, and the catch in
    /// EnumerateRecord drops the record.
    /// </summary>
    private Region ReadRegionNode(byte[] data, ref int offset, int size)
    {
        if (data == null)
        {
            throw new ArgumentNullException(LanvoDex.Actions.PdfNamedAction.b("", 7));
        }
        Region region = null;
        Metafiles.ObjectRegionInitState state = (Metafiles.ObjectRegionInitState)BitConverter.ToInt32(data, offset);
        offset += GdiRendererBase.ojl;
        switch (state)
        {
            case Metafiles.ObjectRegionInitState.Rectangle:
                RectangleF rect = ReadRectangleF(data, ref offset, size);
                region = new Region(rect);
                break;
            case Metafiles.ObjectRegionInitState.GraphpicsPath:
                GraphicsPath path = ReadRegionPath(data, ref offset, size);
                if (path != null)
                {
                    region = new Region(path);
                }
                break;
            case Metafiles.ObjectRegionInitState.Empty:
                region = new Region(RectangleF.Empty);
                region.MakeEmpty();
                break;
            case Metafiles.ObjectRegionInitState.Infinity:
                region = new Region();
                region.MakeInfinite();
                break;
        }
        return region;
    }

    /// <summary>
    /// Replace returns a clone of the other region. The remaining modes change region in place, and
    /// an unlisted mode returns it unchanged.
    /// </summary>
    private Region CombineRegions(Region region, Region other, CombineMode mode)
    {
        if (region == null)
        {
            throw new ArgumentNullException(LanvoDex.Actions.PdfNamedAction.b("", 12));
        }
        if (other == null)
        {
            throw new ArgumentNullException(LanvoDex.Actions.PdfNamedAction.b("", 12));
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
    /// The low byte, so object ids range from 0 to 255.
    /// </summary>
    private int ObjectId(int flags)
    {
        return flags & 0xFF;
    }

    /// <summary>
    /// Flag bit 0x8000 means the brush is given as an inline color instead of a table id.
    /// </summary>
    private bool IsColorInline(int flags)
    {
        return (flags & 0x8000) > 0;
    }

    private FillMode FillModeFromFlags(int flags)
    {
        if ((flags & 0x2000) != 0)
        {
            return FillMode.Winding;
        }
        return FillMode.Alternate;
    }

    /// <summary>
    /// An inline color makes a new SolidBrush that nobody disposes. A table brush is fetched with
    /// tea under the integer id.
    /// </summary>
    private Brush ReadBrush(byte[] data, ref int offset, int flags)
    {
        Brush brush;
        if (IsColorInline(flags))
        {
            Color color = ReadColor(data, ref offset);
            brush = new SolidBrush(color);
        }
        else
        {
            int brushId = BitConverter.ToInt32(data, offset);
            offset += GdiRendererBase.ojl;
            brush = ObjectTable.tea(brushId);
        }
        return brush;
    }

    /// <summary>
    /// Same as the overload above, but reports through ownsBrush whether the caller made the brush
    /// and so must dispose it.
    /// </summary>
    private Brush ReadBrush(byte[] data, ref int offset, int flags, out bool ownsBrush)
    {
        Brush brush;
        if (IsColorInline(flags))
        {
            Color color = ReadColor(data, ref offset);
            brush = new SolidBrush(color);
            ownsBrush = true;
        }
        else
        {
            int brushId = BitConverter.ToInt32(data, offset);
            offset += GdiRendererBase.ojl;
            brush = ObjectTable.tea(brushId);
            ownsBrush = false;
        }
        return brush;
    }

    /// <summary>
    /// Four 32-bit integers, used for the header rectangles.
    /// </summary>
    private Rectangle ReadRectangle(byte[] data, ref int offset)
    {
        int size = GdiRendererBase.ojl;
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
    /// A GetDC record in a metafile that is not EmfPlusDual turns on replay. While it is on,
    /// records in the EMF range go to PlayRecord, and the first record outside that range turns it
    /// off again.
    /// </summary>
    private void PlayGdiRecord(EmfPlusRecordType recordType, int flags, int dataSize, IntPtr data, PlayRecordCallback callbackData)
    {
        if (recordType == EmfPlusRecordType.GetDC && MetafileType != MetafileType.EmfPlusDual)
        {
            wtx = true;
            return;
        }
        if (!wtx)
        {
            return;
        }
        bool isGdiRecord = recordType >= EmfPlusRecordType.EmfMin && recordType <= EmfPlusRecordType.EmfMax;
        if (isGdiRecord)
        {
            PlayRecord(recordType, flags, dataSize, data, callbackData);
        }
        else
        {
            wtx = false;
        }
    }

    /// <summary>
    /// Rejects only NaN fields. Infinite or negative sizes pass.
    /// </summary>
    private bool IsValidRect(RectangleF rect)
    {
        if (float.IsNaN(rect.X) || float.IsNaN(rect.Y) || float.IsNaN(rect.Width))
        {
            return false;
        }
        return !float.IsNaN(rect.Height);
    }

    /// <summary>
    /// Returns null for a null image, a non-Bitmap, or one already stored as PNG. It also returns
    /// null when no encoder has the MIME type returned by PdfNamedAction.b, or when saving fails.
    /// Otherwise the caller owns the stream, encoded at quality 100.
    /// </summary>
    private MemoryStream EncodeImage(Image image)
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
            if (codec.MimeType == LanvoDex.Actions.PdfNamedAction.b("", 19))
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
            quality.Dispose();
        }
        return stream;
    }

    /// <summary>
    /// True as soon as one character falls in the Unicode Devanagari block, U+0900 to U+097F.
    /// </summary>
    private bool ContainsDevanagari(string text)
    {
        foreach (char character in text)
        {
            if (character >= 0x0900 && character <= 0x097F)
            {
                return true;
            }
        }
        return false;
    }
}

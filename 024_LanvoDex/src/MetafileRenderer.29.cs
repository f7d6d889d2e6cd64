/*
 * Replays the records of an EMF+ metafile onto the RenderContext returned by ojd(). GDI+
 * enumeration calls PlayRecord once per record; PlayRecord copies the record bytes into a managed
 * array and dispatches on the record type to a RecordXxx handler. Handlers decode fields with
 * BitConverter and the Read helpers, each moving a shared offset forward by the MetafileRecordBase
 * sizes, then pass the decoded values to the context. Object records build pens, brushes, paths,
 * regions, images, fonts and string formats and store them in a lazily created ObjectTable under
 * the id in the low byte of the flags, so they must be played before the drawing records that
 * fetch them by that id. Save and BeginContainer records put states and containers in the same
 * table under a stack index for Restore and EndContainer. After a GetDC record, plain EMF records
 * are forwarded separately, and text drawing swaps in fallback or cached private fonts when the
 * PDF font cannot show a string.
 */
using LanvoDex.Graphics;
using LanvoDex.Graphics.Images.Metafiles;
using System;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Drawing.Imaging;
using System.Drawing.Text;
using System.IO;
using System.Runtime.InteropServices;
using System.Text;

/// <summary>
/// Subclass of MetafileRecordPlayer that supplies the enumeration callback and the decoders for
/// each record kind.
/// </summary>
internal class MetafileRenderer : MetafileRecordPlayer
{
    /// <summary>
    /// Created on first use by the Objects property and released in Dispose2. It holds decoded
    /// objects under their object ids, and saved states and containers under their stack indexes.
    /// </summary>
    private ObjectTable objectTable;
    private PdfUnitConvertor widthConvertor;
    private PdfUnitConvertor heightConvertor;
    private MetafileType metafileType;
    /// <summary>
    /// Set when a GetDC record arrives and MetafileType is not EmfPlusDual. While it is set,
    /// PlayEmfRecord forwards records of types 1 to 122 and clears it at the first record outside
    /// that range.
    /// </summary>
    private bool playEmfRecords;
    /// <summary>
    /// Copy of the custom end cap outline from the most recently read pen whose flags include
    /// CustomEndCap. ReadPen resets it to null before parsing each pen, and RecordDrawCurve passes
    /// its points along with the curve.
    /// </summary>
    private GraphicsPath customEndCapPath;
    /// <summary>
    /// While true, every FillRects record is screened. The first one whose brush is not a
    /// SolidBrush, or has R, G or B equal to 255, is dropped and turns the screening off. Solid
    /// fills with no 255 channel are drawn and leave the screening on.
    /// </summary>
    private bool checkBackgroundFill;

    /// <summary>
    /// Stores the metafile type and builds the width and height convertors from the frame size;
    /// checkBackgroundFill starts true.
    /// </summary>
    public MetafileRenderer(MetafileType type, SizeF frameSize) : base(frameSize)
    {
        this.checkBackgroundFill = true;
        this.metafileType = type;
        this.widthConvertor = new PdfUnitConvertor(frameSize.Width);
        this.heightConvertor = new PdfUnitConvertor(frameSize.Height);
    }

    /// <summary>
    /// metafileType is not assigned here. MetafileType therefore returns the enum's default value,
    /// and PlayEmfRecord's GetDC test compares against that value.
    /// </summary>
    public MetafileRenderer(RenderContext context, SizeF frameSize) : base(context)
    {
        this.checkBackgroundFill = true;
        this.widthConvertor = new PdfUnitConvertor(frameSize.Width);
        this.heightConvertor = new PdfUnitConvertor(frameSize.Height);
    }

    public override MetafileType MetafileType
    {
        get
        {
            return this.metafileType;
        }
    }

    /// <summary>
    /// Creates the table on first access, so handlers can fetch or store objects without a null
    /// check; Dispose2 sets the field back to null, and the next access after that creates a fresh
    /// table.
    /// </summary>
    private ObjectTable Objects
    {
        get
        {
            if (this.objectTable == null)
            {
                this.objectTable = new ObjectTable();
            }
            return this.objectTable;
        }
    }

    /// <summary>
    /// Runs the base cleanup first, then disposes the object table and the stored end-cap path and
    /// nulls both fields. A second call therefore finds nothing left to dispose.
    /// </summary>
    public override void Dispose2()
    {
        base.Dispose2();
        if (this.objectTable != null)
        {
            this.objectTable.Dispose();
            this.objectTable = null;
        }
        if (this.customEndCapPath != null)
        {
            this.customEndCapPath.Dispose();
            this.customEndCapPath = null;
        }
    }

    /// <summary>
    /// Every record GDI+ enumerates goes through PlayRecord.
    /// </summary>
    protected override Graphics.EnumerateMetafileProc GetEnumerateProc()
    {
        return new Graphics.EnumerateMetafileProc(this.PlayRecord);
    }

    /// <summary>
    /// Handlers work on a managed copy of the record data. When the buffer pointer is zero, the
    /// array still has dataSize bytes and they are all zero. The whole dispatch sits inside a catch
    /// that swallows every exception, so a malformed or unsupported record is skipped and
    /// enumeration continues.
    /// </summary>
    private bool PlayRecord(EmfPlusRecordType recordType, int flags, int dataSize, IntPtr dataBuffer, PlayRecordCallback callbackData)
    {
        byte[] datas = new byte[dataSize];
        if (dataBuffer != IntPtr.Zero)
        {
            Marshal.Copy(dataBuffer, datas, 0, dataSize);
        }
        // PlayEmfRecord sees each record before the EMF+ switch. The GetDC switch and the
        // forwarding of plain EMF records happen whichever case below matches.
        this.PlayEmfRecord(recordType, flags, dataSize, dataBuffer, callbackData);
        try
        {
            switch (recordType)
            {
                case EmfPlusRecordType.EmfHeader:
                    this.RecordEmfHeader(datas);
                    break;

                // The plain EMF end record and the EMF+ end-of-file record both finish rendering
                // through EndRendering.
                case EmfPlusRecordType.EmfEof:
                case EmfPlusRecordType.EndOfFile:
                    this.EndRendering();
                    break;

                case EmfPlusRecordType.Header:
                    this.RecordHeader(datas, flags);
                    break;

                case EmfPlusRecordType.Object:
                    this.RecordObject(datas, flags);
                    break;

                case EmfPlusRecordType.Clear:
                    this.RecordClear(datas);
                    break;

                case EmfPlusRecordType.FillRects:
                    this.RecordFillRects(datas, flags);
                    break;

                case EmfPlusRecordType.DrawRects:
                    this.RecordDrawRects(datas, flags);
                    break;

                case EmfPlusRecordType.FillPolygon:
                    this.RecordFillPolygon(datas, flags);
                    break;

                case EmfPlusRecordType.DrawLines:
                    this.RecordDrawLines(datas, flags);
                    break;

                case EmfPlusRecordType.FillEllipse:
                    this.RecordFillEllipse(datas, flags);
                    break;

                case EmfPlusRecordType.DrawEllipse:
                    this.RecordDrawEllipse(datas, flags);
                    break;

                case EmfPlusRecordType.FillPie:
                    this.RecordFillPie(datas, flags);
                    break;

                case EmfPlusRecordType.DrawPie:
                    this.RecordDrawPie(datas, flags);
                    break;

                case EmfPlusRecordType.DrawArc:
                    this.RecordDrawArc(datas, flags);
                    break;

                case EmfPlusRecordType.FillRegion:
                    this.RecordFillRegion(datas, flags);
                    break;

                case EmfPlusRecordType.FillPath:
                    this.RecordFillPath(datas, flags);
                    break;

                case EmfPlusRecordType.DrawPath:
                    this.RecordDrawPath(datas, flags);
                    break;

                case EmfPlusRecordType.FillClosedCurve:
                    this.RecordFillClosedCurve(datas, flags);
                    break;

                case EmfPlusRecordType.DrawClosedCurve:
                    this.RecordDrawClosedCurve(datas, flags);
                    break;

                case EmfPlusRecordType.DrawCurve:
                    this.RecordDrawCurve(datas, flags);
                    break;

                case EmfPlusRecordType.DrawBeziers:
                    this.RecordDrawBeziers(datas, flags);
                    break;

                case EmfPlusRecordType.DrawImage:
                    this.RecordDrawImage(datas, flags);
                    break;

                case EmfPlusRecordType.DrawImagePoints:
                    this.RecordDrawImagePoints(datas, flags);
                    break;

                case EmfPlusRecordType.DrawString:
                    this.RecordDrawString(datas, flags);
                    break;

                case EmfPlusRecordType.SetRenderingOrigin:
                    this.RecordSetRenderingOrigin(datas);
                    break;

                case EmfPlusRecordType.SetAntiAliasMode:
                    this.RecordSetAntiAliasMode(datas, flags);
                    break;

                case EmfPlusRecordType.SetTextRenderingHint:
                    this.RecordSetTextRenderingHint(flags);
                    break;

                case EmfPlusRecordType.SetTextContrast:
                    this.RecordSetTextContrast(flags);
                    break;

                case EmfPlusRecordType.SetInterpolationMode:
                    this.RecordSetInterpolationMode(datas, flags);
                    break;

                case EmfPlusRecordType.SetPixelOffsetMode:
                    this.RecordSetPixelOffsetMode(datas, flags);
                    break;

                case EmfPlusRecordType.SetCompositingMode:
                    this.RecordSetCompositingMode(datas, flags);
                    break;

                case EmfPlusRecordType.SetCompositingQuality:
                    this.RecordSetCompositingQuality(datas, flags);
                    break;

                case EmfPlusRecordType.Save:
                    this.RecordSave(datas);
                    break;

                case EmfPlusRecordType.Restore:
                    this.RecordRestore(datas);
                    break;

                case EmfPlusRecordType.BeginContainer:
                    this.RecordBeginContainer(datas, flags);
                    break;

                case EmfPlusRecordType.BeginContainerNoParams:
                    this.RecordBeginContainerNoParams(datas);
                    break;

                case EmfPlusRecordType.EndContainer:
                    this.RecordEndContainer(datas);
                    break;

                case EmfPlusRecordType.SetWorldTransform:
                    this.RecordSetWorldTransform(datas);
                    break;

                case EmfPlusRecordType.ResetWorldTransform:
                    this.RecordResetWorldTransform(datas);
                    break;

                case EmfPlusRecordType.MultiplyWorldTransform:
                    this.RecordMultiplyWorldTransform(datas, flags);
                    break;

                case EmfPlusRecordType.TranslateWorldTransform:
                    this.RecordTranslateWorldTransform(datas, flags);
                    break;

                case EmfPlusRecordType.ScaleWorldTransform:
                    this.RecordScaleWorldTransform(datas, flags);
                    break;

                case EmfPlusRecordType.RotateWorldTransform:
                    this.RecordRotateWorldTransform(datas, flags);
                    break;

                case EmfPlusRecordType.SetPageTransform:
                    // The page transform is applied only while the context's vaf() returns false.
                    // The context's uzt(true) is called before RecordSetPageTransform runs.
                    if (!this.ojd().vaf())
                    {
                        this.ojd().uzt(true);
                        this.RecordSetPageTransform(datas, flags);
                    }
                    break;

                case EmfPlusRecordType.ResetClip:
                    this.RecordResetClip(datas);
                    break;

                case EmfPlusRecordType.SetClipRect:
                    this.RecordSetClipRect(datas, flags);
                    break;

                case EmfPlusRecordType.SetClipPath:
                    this.RecordSetClipPath(datas, flags);
                    break;

                case EmfPlusRecordType.SetClipRegion:
                    this.RecordSetClipRegion(datas, flags);
                    break;

                case EmfPlusRecordType.OffsetClip:
                    this.RecordOffsetClip(datas);
                    break;

                case EmfPlusRecordType.DrawDriverString:
                    this.RecordDrawDriverString(datas, flags);
                    break;

                case EmfPlusRecordType.Comment:
                case EmfPlusRecordType.GetDC:
                case EmfPlusRecordType.MultiFormatStart:
                case EmfPlusRecordType.MultiFormatSection:
                case EmfPlusRecordType.MultiFormatEnd:
                // The listed special records, and any type without its own case, go to
                // __n6b51d431df5d7f141cbececc. A false result throws, and the empty catch absorbs
                // the throw, so both outcomes end the same way.
                default:
                    if (!this.__n6b51d431df5d7f141cbececc(recordType, flags, dataSize, dataBuffer, callbackData))
                    {
                        throw new Exception();
                    }
                    break;
            }
        }
        catch
        {
        }
        // Returning true keeps GDI+ enumerating, even after a handler has failed.
        return true;
    }

    /// <summary>
    /// Neither the record bytes nor the flags are read. The context receives the renderer's ojk()
    /// unit when it is not Display, and oji() when it differs from 1.
    /// </summary>
    private void RecordHeader(byte[] datas, int flags)
    {
        if (this.ojk() != GraphicsUnit.Display)
        {
            this.ojd().uzt(this.ojk());
        }
        if (this.oji() != 1f)
        {
            this.ojd().uzp(this.oji());
        }
    }

    /// <summary>
    /// Reads the bounds rectangle, discards a second rectangle and the next ten integers, then
    /// derives a scale and a translation from the bounds and the frame size. The result goes to the
    /// context before BeginRendering.
    /// </summary>
    private void RecordEmfHeader(byte[] datas)
    {
        if (datas == null)
        {
            throw new ArgumentNullException();
        }
        int size = MetafileRecordBase.ois;
        int offset = 0;
        Rectangle bounds = this.ReadRectangle(datas, ref offset);
        this.ReadRectangle(datas, ref offset);
        for (int index = 0; index < 10; index++)
        {
            BitConverter.ToInt32(datas, offset);
            offset += size;
        }
        // origin keeps the record's original location. When that location is non-zero, the bounds
        // grow by one unit on each axis and move to (0,0), so later steps divide by the widened
        // size.
        PointF origin = bounds.Location;
        if (origin != PointF.Empty)
        {
            bounds.Width += 1;
            bounds.Height += 1;
            bounds.Location = Point.Empty;
        }
        // The frame comes from the bounds themselves when the context's vag() is true, and from
        // the size of the context's uzx() otherwise.
        SizeF frameSize = this.ojd().vag() ? (SizeF)bounds.Size : this.ojd().uzx().Size;
        // Example with origin (10,5), record bounds 100x50 and a frame of 202x102. The bounds
        // widen to 101x51, scaleX = 202/101 = 2, and scaleY = 102/51 = 2, since 102+5 differs from
        // 51. With a zero origin and a frame equal to the bounds, both scales are 1.
        float scaleX = (frameSize.Width == bounds.Width) ? 1f : (frameSize.Width / bounds.Width);
        float scaleY = (frameSize.Height + origin.Y == bounds.Height) ? 1f : (frameSize.Height / bounds.Height);
        PointF translate = PointF.Empty;
        // A negative origin component shrinks the frame before dividing. For example, origin.X
        // -10, frame width 111 and widened width 101 give 111-10 = 101, so scaleX is 1. The
        // translation is the negated origin plus 2, so (10,5) gives (-8,-3).
        if (origin != PointF.Empty)
        {
            if (origin.X < 0f)
            {
                scaleX = (frameSize.Width + origin.X == bounds.Width) ? 1f : ((frameSize.Width + origin.X) / bounds.Width);
            }
            if (origin.Y < 0f)
            {
                scaleY = (frameSize.Height + origin.Y == bounds.Height) ? 1f : ((frameSize.Height + origin.Y) / bounds.Height);
            }
            translate = new PointF(-origin.X + 2f, -origin.Y + 2f);
        }
        // The scale and translation reach the context only when neither origin component is
        // negative.
        if (origin.X >= 0f && origin.Y >= 0f)
        {
            this.ojd().uzp(translate, new SizeF(scaleX, scaleY));
        }
        this.BeginRendering();
    }

    /// <summary>
    /// Wraps the context's vav(); RecordEmfHeader is its only caller.
    /// </summary>
    private void BeginRendering()
    {
        this.ojd().vav();
    }

    /// <summary>
    /// Wraps the context's vaw(); the two end-of-file record types call it.
    /// </summary>
    private void EndRendering()
    {
        this.ojd().vaw();
    }

    /// <summary>
    /// Does nothing while the context's vag() is true. Otherwise it reads the destination and
    /// source rectangles in oiu-sized floats and takes the unit from the whole flags value. It
    /// opens a container through the context's uzp overload and stores it under the stack index
    /// that follows the rectangles, where RecordEndContainer looks it up.
    /// </summary>
    private void RecordBeginContainer(byte[] datas, int flags)
    {
        if (this.ojd().vag())
        {
            return;
        }
        if (datas == null)
        {
            throw new ArgumentNullException();
        }
        int offset = 0;
        int size = MetafileRecordBase.oiu;
        RectangleF destRect = this.ReadRectangleF(datas, ref offset, size);
        RectangleF srcRect = this.ReadRectangleF(datas, ref offset, size);
        GraphicsUnit unit = (GraphicsUnit)flags;
        GraphicsContainer container = this.ojd().uzp(destRect, srcRect, unit);
        int stackIndex = this.ReadInt32(datas, ref offset);
        this.Objects.__nd4735e3a265e16eee03f5971(stackIndex, (object)container);
    }

    /// <summary>
    /// Unlike RecordBeginContainer, this is not gated by vag(). The container from the context's
    /// vap() is stored under the stack index at the start of the data.
    /// </summary>
    private void RecordBeginContainerNoParams(byte[] datas)
    {
        if (datas == null)
        {
            throw new ArgumentNullException();
        }
        GraphicsContainer container = this.ojd().vap();
        int offset = 0;
        int stackIndex = this.ReadInt32(datas, ref offset);
        this.Objects.__nd4735e3a265e16eee03f5971(stackIndex, (object)container);
    }

    /// <summary>
    /// The clear colour is four bytes in the order ReadColor expects.
    /// </summary>
    private void RecordClear(byte[] datas)
    {
        if (datas == null)
        {
            throw new ArgumentNullException();
        }
        int offset = 0;
        Color color = this.ReadColor(datas, ref offset);
        this.ojd().uzp(color);
    }

    /// <summary>
    /// The pen id is the low byte of the flags, and a missing or non-Pen object skips the record.
    /// Start and sweep angles are always oiu-sized. The rectangle's element size follows bit 0x4000
    /// through GetPointSize. The values go to the context's uzt overload.
    /// </summary>
    private void RecordDrawArc(byte[] datas, int flags)
    {
        if (datas == null)
        {
            throw new ArgumentNullException();
        }
        Pen pen = this.Objects.tds(this.GetObjectId(flags)) as Pen;
        if (pen == null)
        {
            return;
        }
        int size = MetafileRecordBase.oiu;
        int offset = 0;
        float startAngle = this.__n4a44dc15364204a80fe80e90(datas, offset, size);
        offset += size;
        float sweepAngle = this.__n4a44dc15364204a80fe80e90(datas, offset, size);
        offset += size;
        size = this.GetPointSize(flags);
        RectangleF rect = this.ReadRectangleF(datas, ref offset, size);
        this.ojd().uzt(pen, rect, startAngle, sweepAngle);
    }

    /// <summary>
    /// Layout: an ois-sized point count, then that many points in the size chosen by the flags. The
    /// whole array goes to the context's uzv overload.
    /// </summary>
    private void RecordDrawBeziers(byte[] datas, int flags)
    {
        if (datas == null)
        {
            throw new ArgumentNullException();
        }
        Pen pen = this.Objects.tds(this.GetObjectId(flags)) as Pen;
        if (pen == null)
        {
            return;
        }
        int offset = 0;
        int size = MetafileRecordBase.ois;
        int count = BitConverter.ToInt32(datas, offset);
        offset += size;
        size = this.GetPointSize(flags);
        PointF[] points = this.ReadPoints(datas, ref offset, count, size);
        this.ojd().uzv(pen, points);
    }

    /// <summary>
    /// Layout: tension, then count, then points. The pen, points and tension are passed with
    /// Winding fill mode whatever the flags say.
    /// </summary>
    private void RecordDrawClosedCurve(byte[] datas, int flags)
    {
        Pen pen = this.Objects.tds(this.GetObjectId(flags)) as Pen;
        int offset = 0;
        float tension = this.__n4a44dc15364204a80fe80e90(datas, offset, MetafileRecordBase.ois);
        offset += MetafileRecordBase.ois;
        int count = BitConverter.ToInt32(datas, offset);
        offset += MetafileRecordBase.ois;
        PointF[] points = this.ReadPoints(datas, ref offset, count, this.GetPointSize(flags));
        PdfFillMode fillMode = PdfFillMode.Winding;
        this.ojd().uzp(pen, points, tension, fillMode);
    }

    /// <summary>
    /// Layout: tension, segment offset, a third float that is read and discarded, point count, then
    /// points. The segment offset float is truncated to int. The end-cap points come from the last
    /// pen read (null when it had no custom end cap) and are passed together with the literal 1.
    /// </summary>
    private void RecordDrawCurve(byte[] datas, int flags)
    {
        if (datas == null)
        {
            throw new ArgumentNullException();
        }
        Pen pen = this.Objects.tds(this.GetObjectId(flags)) as Pen;
        int offset = 0;
        float tension = this.__n4a44dc15364204a80fe80e90(datas, offset, MetafileRecordBase.ois);
        offset += MetafileRecordBase.ois;
        float segmentOffset = this.__n4a44dc15364204a80fe80e90(datas, offset, MetafileRecordBase.ois);
        offset += MetafileRecordBase.ois;
        this.__n4a44dc15364204a80fe80e90(datas, offset, MetafileRecordBase.ois);
        offset += MetafileRecordBase.ois;
        int count = BitConverter.ToInt32(datas, offset);
        offset += MetafileRecordBase.ois;
        PointF[] points = this.ReadPoints(datas, ref offset, count, this.GetPointSize(flags));
        PointF[] capPoints = null;
        if (this.customEndCapPath != null)
        {
            capPoints = this.customEndCapPath.PathPoints;
        }
        this.ojd().uzp(pen, points, capPoints, (int)segmentOffset, 1, tension);
    }

    /// <summary>
    /// Only the flag-sized rectangle follows in the data; the pen comes from the table by the
    /// flags' low byte.
    /// </summary>
    private void RecordDrawEllipse(byte[] datas, int flags)
    {
        if (datas == null)
        {
            throw new ArgumentNullException();
        }
        Pen pen = this.Objects.tds(this.GetObjectId(flags)) as Pen;
        if (pen == null)
        {
            return;
        }
        int offset = 0;
        int size = this.GetPointSize(flags);
        RectangleF rect = this.ReadRectangleF(datas, ref offset, size);
        this.ojd().uzp(pen, rect);
    }

    /// <summary>
    /// The image id is the low byte of the flags. The data holds an image attributes id, a
    /// GraphicsUnit, the source rectangle (always oiu-sized) and the destination rectangle (size
    /// chosen by the flags), in that order.
    /// </summary>
    private void RecordDrawImage(byte[] datas, int flags)
    {
        if (datas == null)
        {
            throw new ArgumentNullException();
        }
        Image image = this.Objects.tds(this.GetObjectId(flags)) as Image;
        if (image == null)
        {
            return;
        }
        int offset = 0;
        int size = MetafileRecordBase.ois;
        int attributesId = BitConverter.ToInt32(datas, offset);
        if (attributesId >= 0)
        {
            this.Objects.tds(attributesId);
        }
        offset += size;
        GraphicsUnit unit = (GraphicsUnit)BitConverter.ToInt32(datas, offset);
        offset += size;
        size = MetafileRecordBase.oiu;
        RectangleF srcRect = this.ReadRectangleF(datas, ref offset, size);
        size = this.GetPointSize(flags);
        RectangleF destRect = this.ReadRectangleF(datas, ref offset, size);
        // Bitmaps that are not PNG are re-encoded through EncodeImage, and the decoded copy is
        // drawn and then disposed with its stream. When EncodeImage returns null, the table's own
        // image is drawn and stays owned by the table.
        MemoryStream stream = this.EncodeImage(image);
        if (stream == null)
        {
            this.ojd().uzp(image, destRect, srcRect, unit);
            return;
        }
        Image encodedImage = Image.FromStream(stream);
        this.ojd().uzp(encodedImage, destRect, srcRect, unit);
        encodedImage.Dispose();
        stream.Dispose();
    }

    /// <summary>
    /// Same start as RecordDrawImage, but a non-negative attributes id resolving to ImageAttributes
    /// is passed to the context. The destination is a count followed by that many points instead of
    /// a rectangle.
    /// </summary>
    private void RecordDrawImagePoints(byte[] datas, int flags)
    {
        if (datas == null)
        {
            throw new ArgumentNullException();
        }
        Image image = this.Objects.tds(this.GetObjectId(flags)) as Image;
        if (image == null)
        {
            return;
        }
        int offset = 0;
        int size = MetafileRecordBase.ois;
        int attributesId = BitConverter.ToInt32(datas, offset);
        offset += size;
        ImageAttributes attributes = (attributesId >= 0) ? (this.Objects.tds(attributesId) as ImageAttributes) : null;
        GraphicsUnit unit = (GraphicsUnit)BitConverter.ToInt32(datas, offset);
        offset += size;
        size = MetafileRecordBase.oiu;
        RectangleF srcRect = this.ReadRectangleF(datas, ref offset, size);
        int count = BitConverter.ToInt32(datas, offset);
        offset += size;
        size = this.GetPointSize(flags);
        PointF[] destPoints = this.ReadPoints(datas, ref offset, count, size);
        MemoryStream stream = this.EncodeImage(image);
        if (stream == null)
        {
            this.ojd().uzp(image, destPoints, srcRect, unit, attributes);
            return;
        }
        Image encodedImage = Image.FromStream(stream);
        this.ojd().uzp(encodedImage, destPoints, srcRect, unit, attributes);
        encodedImage.Dispose();
        stream.Dispose();
    }

    /// <summary>
    /// Layout: an ois-sized count, then that many points, all passed to the context in one call as
    /// a polyline.
    /// </summary>
    private void RecordDrawLines(byte[] datas, int flags)
    {
        if (datas == null)
        {
            throw new ArgumentNullException();
        }
        Pen pen = this.Objects.tds(this.GetObjectId(flags)) as Pen;
        if (pen == null)
        {
            return;
        }
        int offset = 0;
        int size = MetafileRecordBase.ois;
        int count = BitConverter.ToInt32(datas, offset);
        offset += size;
        size = this.GetPointSize(flags);
        PointF[] points = this.ReadPoints(datas, ref offset, count, size);
        this.ojd().uzp(pen, points);
    }

    /// <summary>
    /// Two ids are involved: the pen id is the first integer of the data, and the path id is the
    /// low byte of the flags. If either fails to resolve to the expected type, nothing is drawn.
    /// </summary>
    private void RecordDrawPath(byte[] datas, int flags)
    {
        if (datas == null)
        {
            throw new ArgumentNullException();
        }
        int penId = BitConverter.ToInt32(datas, 0);
        Pen pen = this.Objects.tds(penId) as Pen;
        GraphicsPath path = this.Objects.tds(this.GetObjectId(flags)) as GraphicsPath;
        if (pen == null || path == null)
        {
            return;
        }
        this.ojd().uzp(pen, path);
    }

    /// <summary>
    /// Same layout as RecordDrawArc, but the values go to the context's uzp overload.
    /// </summary>
    private void RecordDrawPie(byte[] datas, int flags)
    {
        if (datas == null)
        {
            throw new ArgumentNullException();
        }
        Pen pen = this.Objects.tds(this.GetObjectId(flags)) as Pen;
        if (pen == null)
        {
            return;
        }
        int offset = 0;
        int size = MetafileRecordBase.oiu;
        float startAngle = this.__n4a44dc15364204a80fe80e90(datas, offset, size);
        offset += size;
        float sweepAngle = this.__n4a44dc15364204a80fe80e90(datas, offset, size);
        offset += size;
        size = this.GetPointSize(flags);
        RectangleF rect = this.ReadRectangleF(datas, ref offset, size);
        this.ojd().uzp(pen, rect, startAngle, sweepAngle);
    }

    /// <summary>
    /// Layout: an ois-sized count, then that many rectangles, each four values of the size chosen
    /// by the flags. All are sent in a single call.
    /// </summary>
    private void RecordDrawRects(byte[] datas, int flags)
    {
        if (datas == null)
        {
            throw new ArgumentNullException();
        }
        Pen pen = this.Objects.tds(this.GetObjectId(flags)) as Pen;
        if (pen == null)
        {
            return;
        }
        int offset = 0;
        int size = MetafileRecordBase.ois;
        int count = BitConverter.ToInt32(datas, offset);
        offset += size;
        size = this.GetPointSize(flags);
        RectangleF[] rects = new RectangleF[count];
        for (int index = 0; index < count; index++)
        {
            rects[index] = this.ReadRectangleF(datas, ref offset, size);
        }
        this.ojd().uzp(pen, rects);
    }

    /// <summary>
    /// The data holds a brush (inline colour or table id), a string format id, the character count,
    /// the layout rectangle and the UTF-16 text; the font id comes from the flags. The font may be
    /// replaced before drawing, and the brush is disposed at the end only when ReadBrush created
    /// it.
    /// </summary>
    private void RecordDrawString(byte[] datas, int flags)
    {
        if (datas == null)
        {
            throw new ArgumentNullException();
        }
        int offset = 0;
        int size = MetafileRecordBase.oiu;
        bool complexScript = false;
        Font font = this.Objects.tdq(this.GetObjectId(flags));
        bool brushCreated;
        Brush brush = this.ReadBrush(datas, ref offset, flags, out brushCreated);
        // The context's uzv is called with false here, and with true whenever a cached private
        // font replaces the font below.
        this.ojd().uzv(false);
        int formatId = BitConverter.ToInt32(datas, offset);
        offset += MetafileRecordBase.ois;
        // A negative id means no StringFormat. An id that resolves to some other type also gives
        // null through the as cast.
        StringFormat format = (formatId >= 0) ? (this.Objects.tds(formatId) as StringFormat) : null;
        int length = BitConverter.ToInt32(datas, offset);
        offset += MetafileRecordBase.ois;
        RectangleF layoutRectangle = this.ReadRectangleF(datas, ref offset, size);
        // length counts UTF-16 code units, so a 5-character string occupies 10 bytes.
        char[] chars = Encoding.Unicode.GetChars(datas, offset, length * 2);
        string text = new string(chars);

        // When PdfString's check accepts the text, a PdfTrueTypeFont built from the font is asked
        // through GetLineInFont whether it can show the text. A substitute font is considered only
        // when that returns false.
        if (PdfString.__ne7f6c011776e8db7cd330b54(text))
        {
            PdfFontBase pdfFont = new PdfTrueTypeFont(font);
            if (!pdfFont.GetLineInFont(text))
            {
                // Right-to-left formats always fall back to DefaultFont at the same size and
                // style. AdjustBaseline shifts the layout rectangle by the difference between the
                // two fonts' metrics.
                if (format != null && (format.FormatFlags & StringFormatFlags.DirectionRightToLeft) != 0)
                {
                    Font original = font.Clone() as Font;
                    font = new Font(PdfTrueTypeFont.DefaultFont, font.Size, font.Style);
                    this.AdjustBaseline(original, font, ref layoutRectangle);
                    original.Dispose();
                }
                else if (font.Name.ToLower().Equals(PdfTrueTypeFont.DefaultFont))
                {
                    // The context's vaj() cache is searched first for the lowercase original name
                    // plus the uzt(style) suffix, then for the bare lowercase name. A hit builds
                    // the font from the first family of that entry's private font collection.
                    string fontName = font.OriginalFontName.ToLowerInvariant();
                    string styledFontName = string.Concat(fontName, this.ojd().uzt(font.Style));
                    if (this.ojd().vaj().Count > 0 && this.ojd().vaj().ContainsKey(styledFontName))
                    {
                        CachedFontEntry entry = this.ojd().vaj()[styledFontName];
                        PrivateFontCollection collection = entry.afxb();
                        font = new Font(collection.Families[0], font.Size, font.Style);
                        this.ojd().uzv(true);
                    }
                    else if (this.ojd().vaj().Count > 0 && this.ojd().vaj().ContainsKey(fontName))
                    {
                        CachedFontEntry entry = this.ojd().vaj()[fontName];
                        PrivateFontCollection collection = entry.afxb();
                        font = new Font(collection.Families[0], font.Size, font.Style);
                        this.ojd().uzv(true);
                    }
                    else
                    {
                        Font original = font.Clone() as Font;
                        font = new Font(PdfTrueTypeFont.DefaultFont, font.Size, font.Style);
                        this.AdjustBaseline(original, font, ref layoutRectangle);
                        original.Dispose();
                    }
                }
            }
            // Devanagari detection happens only inside this branch, so text rejected by
            // PdfString's check is never drawn as a path.
            complexScript = this.ContainsDevanagari(text);
        }

        // This second pass runs whether or not the branch above ran. A font whose lowercased name
        // equals DefaultFont goes through the same cache lookup. Without a hit, it is rebuilt as
        // DefaultFont, and that path also corrects the width of bold text.
        if (font.Name.ToLower().Equals(PdfTrueTypeFont.DefaultFont))
        {
            string fontName = font.OriginalFontName.ToLowerInvariant();
            string styledFontName = string.Concat(fontName, this.ojd().uzt(font.Style));
            if (this.ojd().vaj().Count > 0 && this.ojd().vaj().ContainsKey(styledFontName))
            {
                CachedFontEntry entry = this.ojd().vaj()[styledFontName];
                PrivateFontCollection collection = entry.afxb();
                font = new Font(collection.Families[0], font.Size, font.Style);
                this.ojd().uzv(true);
            }
            else if (this.ojd().vaj().Count > 0 && this.ojd().vaj().ContainsKey(fontName))
            {
                CachedFontEntry entry = this.ojd().vaj()[fontName];
                PrivateFontCollection collection = entry.afxb();
                font = new Font(collection.Families[0], font.Size, font.Style);
                this.ojd().uzv(true);
            }
            else
            {
                Font original = font.Clone() as Font;
                try
                {
                    font = new Font(PdfTrueTypeFont.DefaultFont, font.Size, font.Style);
                    this.AdjustBaseline(original, font, ref layoutRectangle);
                    SizeF originalSize = this.MeasureStringSize(text, original, (StringFormat)null);
                    SizeF fallbackSize = this.MeasureStringSize(text, font, (StringFormat)null);
                    // Bold fallback fonts that measure more than 0.75 points wider than the
                    // original shrink in 0.01 steps, re-measuring each time, until the gap drops
                    // below 0.75. For example, a 0.78 gap at size 12 tries 11.99, 11.98, and so
                    // on.
                    if ((font.Style & FontStyle.Bold) == FontStyle.Bold && fallbackSize.Width - originalSize.Width > 0.75)
                    {
                        float fontSize = font.Size;
                        while (fallbackSize.Width - originalSize.Width >= 0.75)
                        {
                            fontSize -= 0.01f;
                            font = new Font(font.Name, fontSize, font.Style);
                            fallbackSize = this.MeasureStringSize(text, font, (StringFormat)null);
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

        // Devanagari text is converted to an outline with GraphicsPath.AddString and filled with
        // the brush, so it never goes through the context's text call.
        if (complexScript)
        {
            GraphicsPath path = new GraphicsPath();
            path.AddString(text, font.FontFamily, (int)font.Style, font.Size, layoutRectangle, format);
            this.ojd().uzp(brush, path);
            path.Dispose();
        }
        else if (format != null && font != null && this.IsValidRectangle(layoutRectangle))
        {
            this.ojd().uzp(text, font, brush, layoutRectangle, format);
        }
        else if (font != null && this.IsValidRectangle(layoutRectangle))
        {
            // For a zero-size rectangle with the default font, the font grows by 0.5 until the PDF
            // font's measured height reaches the GDI+ height minus its extra line spacing. For
            // example, GDI height 20 and font.Height 18 give spacing 2, so the loop runs while 18
            // exceeds the PDF height.
            if (layoutRectangle.Width == 0f && layoutRectangle.Height == 0f && font.Name.ToLower().Equals(PdfTrueTypeFont.DefaultFont))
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
            this.ojd().uzp(text, font, brush, layoutRectangle);
        }

        // Only inline colours produce a new SolidBrush. Brushes fetched from the table stay owned
        // by the table and are not disposed here.
        if (brushCreated)
        {
            brush.Dispose();
            brush = null;
        }
    }

    /// <summary>
    /// Returns SizeF.Empty for null or empty text. Otherwise it measures in points on a 96 dpi
    /// one-pixel bitmap, with a single character range covering the whole string and an almost
    /// unbounded layout box. A format supplied by the caller keeps the measurable range set here; a
    /// format created here is disposed before returning.
    /// </summary>
    internal SizeF MeasureStringSize(string text, Font font, StringFormat format)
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
            format = this.CreateMeasureFormat();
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
                // The left inset is counted on both sides. Bounds at X 1.5 with width 40 give a
                // measured width of 43.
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

    /// <summary>
    /// Copies GenericTypographic and adds MeasureTrailingSpaces and NoClip, so trailing spaces
    /// count and nothing is clipped during measurement.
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
    /// Moves the rectangle's Y by the difference of each font's Height times its vbc/vbl ratio. For
    /// example, an original of 12 with ratio 0.8 gives 9.6 and a replacement of 12 with ratio 0.75
    /// gives 9, so Y increases by 0.6.
    /// </summary>
    private void AdjustBaseline(Font originalFont, Font replacementFont, ref RectangleF layoutRectangle)
    {
        PdfFontBase original = new PdfTrueTypeFont(originalFont);
        PdfFontBase replacement = new PdfTrueTypeFont(replacementFont);
        layoutRectangle.Y += original.Height * (original.Metrics.vbc / original.Metrics.vbl) - replacement.Height * (replacement.Metrics.vbc / replacement.Metrics.vbl);
    }

    /// <summary>
    /// Layout: brush, two skipped integers, glyph count, UTF-16 characters, then one oiu-sized
    /// point per character. The font id comes from the flags. Each character is drawn on its own in
    /// a zero-size rectangle whose top is the point's Y minus font.SizeInPoints, so the point sits
    /// one em below that top.
    /// </summary>
    private void RecordDrawDriverString(byte[] datas, int flags)
    {
        Font font = this.Objects.tdq(this.GetObjectId(flags));
        int offset = 0;
        int size = MetafileRecordBase.oiu;
        bool brushCreated;
        Brush brush = this.ReadBrush(datas, ref offset, flags, out brushCreated);
        BitConverter.ToInt32(datas, offset);
        offset += MetafileRecordBase.ois;
        BitConverter.ToInt32(datas, offset);
        offset += MetafileRecordBase.ois;
        int length = BitConverter.ToInt32(datas, offset);
        offset += MetafileRecordBase.ois;
        char[] chars = Encoding.Unicode.GetChars(datas, offset, length * 2);
        offset += length * 2;
        foreach (char ch in chars)
        {
            PointF point = this.ReadPointF(datas, ref offset, size);
            RectangleF layoutRectangle = new RectangleF(point.X, point.Y - font.SizeInPoints, 0f, 0f);
            this.ojd().uzp(ch.ToString(), font, brush, layoutRectangle);
        }
        if (brushCreated)
        {
            brush.Dispose();
            brush = null;
        }
    }

    /// <summary>
    /// Does nothing while vag() is true. Otherwise it fetches the container stored by a
    /// BeginContainer record under the same stack index. A missing or differently typed entry
    /// reaches the context as null.
    /// </summary>
    private void RecordEndContainer(byte[] datas)
    {
        if (this.ojd().vag())
        {
            return;
        }
        if (datas == null)
        {
            throw new ArgumentNullException();
        }
        int stackIndex = BitConverter.ToInt32(datas, 0);
        GraphicsContainer container = this.Objects.tdt(stackIndex) as GraphicsContainer;
        this.ojd().uzp(container);
    }

    /// <summary>
    /// The fill mode comes from bit 0x2000 of the flags. The data holds the brush, an oiu-sized
    /// tension, an ois-sized count, then the points.
    /// </summary>
    private void RecordFillClosedCurve(byte[] datas, int flags)
    {
        FillMode fillMode = this.GetFillMode(flags);
        int offset = 0;
        Brush brush = this.ReadBrush(datas, ref offset, flags);
        float tension = this.__n4a44dc15364204a80fe80e90(datas, offset, MetafileRecordBase.oiu);
        offset += MetafileRecordBase.oiu;
        int count = BitConverter.ToInt32(datas, offset);
        offset += MetafileRecordBase.ois;
        int size = this.GetPointSize(flags);
        PointF[] points = this.ReadPoints(datas, ref offset, count, size);
        this.ojd().uzp(brush, points, fillMode, tension);
    }

    /// <summary>
    /// Layout: the brush, then one rectangle whose element size is chosen by the flags.
    /// </summary>
    private void RecordFillEllipse(byte[] datas, int flags)
    {
        if (datas == null)
        {
            throw new ArgumentNullException();
        }
        int offset = 0;
        Brush brush = this.ReadBrush(datas, ref offset, flags);
        int size = this.GetPointSize(flags);
        RectangleF rect = this.ReadRectangleF(datas, ref offset, size);
        this.ojd().uzp(brush, rect);
    }

    /// <summary>
    /// The brush is read before the path check; a missing or non-path object skips the fill.
    /// </summary>
    private void RecordFillPath(byte[] datas, int flags)
    {
        if (datas == null)
        {
            throw new ArgumentNullException();
        }
        GraphicsPath path = this.Objects.tds(this.GetObjectId(flags)) as GraphicsPath;
        int offset = 0;
        Brush brush = this.ReadBrush(datas, ref offset, flags);
        if (path == null)
        {
            return;
        }
        this.ojd().uzp(brush, path);
    }

    /// <summary>
    /// Same angle and rectangle layout as RecordDrawPie, after the brush. The rectangle is passed
    /// as four separate floats.
    /// </summary>
    private void RecordFillPie(byte[] datas, int flags)
    {
        if (datas == null)
        {
            throw new ArgumentNullException();
        }
        int offset = 0;
        Brush brush = this.ReadBrush(datas, ref offset, flags);
        int size = MetafileRecordBase.oiu;
        float startAngle = this.__n4a44dc15364204a80fe80e90(datas, offset, size);
        offset += size;
        float sweepAngle = this.__n4a44dc15364204a80fe80e90(datas, offset, size);
        offset += size;
        size = this.GetPointSize(flags);
        RectangleF rect = this.ReadRectangleF(datas, ref offset, size);
        this.ojd().uzp(brush, rect.X, rect.Y, rect.Width, rect.Height, startAngle, sweepAngle);
    }

    /// <summary>
    /// Layout: the brush, then an ois-sized count, then that many points in the size chosen by the
    /// flags.
    /// </summary>
    private void RecordFillPolygon(byte[] datas, int flags)
    {
        if (datas == null)
        {
            throw new ArgumentNullException();
        }
        int offset = 0;
        Brush brush = this.ReadBrush(datas, ref offset, flags);
        int size = MetafileRecordBase.ois;
        int count = BitConverter.ToInt32(datas, offset);
        offset += size;
        size = this.GetPointSize(flags);
        PointF[] points = this.ReadPoints(datas, ref offset, count, size);
        this.ojd().uzp(brush, points);
    }

    /// <summary>
    /// Every rectangle is read before screening, so a dropped record still has its full data
    /// decoded.
    /// </summary>
    private void RecordFillRects(byte[] datas, int flags)
    {
        if (datas == null)
        {
            throw new ArgumentNullException();
        }
        int offset = 0;
        Brush brush = this.ReadBrush(datas, ref offset, flags);
        int size = MetafileRecordBase.ois;
        int count = BitConverter.ToInt32(datas, offset);
        offset += size;
        size = this.GetPointSize(flags);
        RectangleF[] rects = new RectangleF[count];
        for (int index = 0; index < count; index++)
        {
            rects[index] = this.ReadRectangleF(datas, ref offset, size);
        }
        // Example: a first FillRects with SolidBrush colour (255,255,255) is dropped and screening
        // ends. A first fill of (200,10,10) is drawn, and the next FillRects is screened again.
        if (this.checkBackgroundFill)
        {
            SolidBrush solidBrush = brush as SolidBrush;
            if (solidBrush == null || solidBrush.Color.R == 255 || solidBrush.Color.G == 255 || solidBrush.Color.B == 255)
            {
                this.checkBackgroundFill = false;
                return;
            }
        }
        this.ojd().uzp(brush, rects);
    }

    /// <summary>
    /// The brush is read from the data and the region comes from the flags' low byte; a missing
    /// region skips the fill.
    /// </summary>
    private void RecordFillRegion(byte[] datas, int flags)
    {
        if (datas == null)
        {
            throw new ArgumentNullException();
        }
        int offset = 0;
        Brush brush = this.ReadBrush(datas, ref offset, flags);
        Region region = this.Objects.tds(this.GetObjectId(flags)) as Region;
        if (region == null)
        {
            return;
        }
        this.ojd().uzp(brush, region);
    }

    /// <summary>
    /// Layout: six oiu-sized matrix elements. Bit 0x2000 of the flags chooses Append over Prepend.
    /// </summary>
    private void RecordMultiplyWorldTransform(byte[] datas, int flags)
    {
        if (datas == null)
        {
            throw new ArgumentNullException();
        }
        int offset = 0;
        int size = MetafileRecordBase.oiu;
        Matrix matrix = this.ReadMatrix(datas, ref offset, size);
        MatrixOrder order = this.GetMatrixOrder(flags);
        this.ojd().uzp(matrix, order);
    }

    /// <summary>
    /// The object type is flags &amp; 0xff00, left unshifted, and the id is flags &amp; 0xff. For
    /// example, flags 0x0203 give type value 0x0200 and id 3. An unhandled type or a null result
    /// stores nothing.
    /// </summary>
    private void RecordObject(byte[] datas, int flags)
    {
        if (datas == null)
        {
            throw new ArgumentNullException();
        }
        ObjectType type = (ObjectType)(flags & 0xff00);
        int objectId = this.GetObjectId(flags);
        int offset = 0;
        object obj = null;
        switch (type)
        {
            case ObjectType.Brush:
                obj = this.ReadBrushObject(datas, ref offset);
                break;

            case ObjectType.Pen:
                obj = this.ReadPen(datas, ref offset);
                break;

            case ObjectType.Path:
                obj = this.ReadPath(datas, ref offset);
                break;

            case ObjectType.Region:
                obj = this.ReadRegion(datas, ref offset);
                break;

            case ObjectType.Image:
                obj = this.ReadImage(datas, ref offset);
                break;

            case ObjectType.Font:
                obj = this.ReadFont(datas, ref offset);
                break;

            case ObjectType.StringFormat:
                obj = this.ReadStringFormat(datas, ref offset);
                break;
        }
        if (obj != null)
        {
            this.Objects.tdr(objectId, obj);
        }
    }

    /// <summary>
    /// Layout: two oiu-sized floats, the horizontal and vertical clip offsets.
    /// </summary>
    private void RecordOffsetClip(byte[] datas)
    {
        if (datas == null)
        {
            throw new ArgumentNullException();
        }
        int offset = 0;
        int size = MetafileRecordBase.oiu;
        float dx = this.__n4a44dc15364204a80fe80e90(datas, offset, size);
        offset += size;
        float dy = this.__n4a44dc15364204a80fe80e90(datas, offset, size);
        offset += size;
        this.ojd().uzp(dx, dy);
    }

    /// <summary>
    /// The record carries no fields. Only the null check runs before the context's vaq().
    /// </summary>
    private void RecordResetClip(byte[] datas)
    {
        if (datas == null)
        {
            throw new ArgumentNullException();
        }
        this.ojd().vaq();
    }

    private void RecordResetWorldTransform(byte[] datas)
    {
        if (datas == null)
        {
            throw new ArgumentNullException();
        }
        this.ojd().vas();
    }

    /// <summary>
    /// Fetches the state that RecordSave stored under the same stack index. A missing or
    /// differently typed entry reaches the context as null.
    /// </summary>
    private void RecordRestore(byte[] datas)
    {
        if (datas == null)
        {
            throw new ArgumentNullException();
        }
        int stackIndex = BitConverter.ToInt32(datas, 0);
        GraphicsState state = this.Objects.tdt(stackIndex) as GraphicsState;
        this.ojd().uzp(state);
    }

    /// <summary>
    /// Layout: one oiu-sized angle. Bit 0x2000 of the flags chooses Append over Prepend.
    /// </summary>
    private void RecordRotateWorldTransform(byte[] datas, int flags)
    {
        if (datas == null)
        {
            throw new ArgumentNullException();
        }
        int offset = 0;
        int size = MetafileRecordBase.oiu;
        float angle = this.__n4a44dc15364204a80fe80e90(datas, offset, size);
        MatrixOrder order = this.GetMatrixOrder(flags);
        this.ojd().uzp(angle, order);
    }

    /// <summary>
    /// The state from the context's vat() is stored under the stack index, where RecordRestore
    /// fetches it.
    /// </summary>
    private void RecordSave(byte[] datas)
    {
        if (datas == null)
        {
            throw new ArgumentNullException();
        }
        int stackIndex = BitConverter.ToInt32(datas, 0);
        this.Objects.__nd4735e3a265e16eee03f5971(stackIndex, (object)this.ojd().vat());
    }

    /// <summary>
    /// Layout: two oiu-sized scale factors. The matrix order comes from flag bit 0x2000.
    /// </summary>
    private void RecordScaleWorldTransform(byte[] datas, int flags)
    {
        if (datas == null)
        {
            throw new ArgumentNullException();
        }
        int offset = 0;
        int size = MetafileRecordBase.oiu;
        float sx = this.__n4a44dc15364204a80fe80e90(datas, offset, size);
        offset += size;
        float sy = this.__n4a44dc15364204a80fe80e90(datas, offset, size);
        offset += size;
        MatrixOrder order = this.GetMatrixOrder(flags);
        this.ojd().uzt(sx, sy, order);
    }

    /// <summary>
    /// Only the data is checked; the antialias mode in the flags does not reach the context.
    /// </summary>
    private void RecordSetAntiAliasMode(byte[] datas, int flags)
    {
        if (datas == null)
        {
            throw new ArgumentNullException();
        }
    }

    /// <summary>
    /// The combine mode comes from bits 8 to 15 of the flags and the path id from bits 0 to 7. For
    /// example, flags 0x0105 give mode 1 and path 5.
    /// </summary>
    private void RecordSetClipPath(byte[] datas, int flags)
    {
        if (datas == null)
        {
            throw new ArgumentNullException();
        }
        CombineMode combineMode = this.GetCombineMode(flags);
        using (GraphicsPath path = this.Objects.tds(this.GetObjectId(flags)) as GraphicsPath)
        {
            if (path != null)
            {
                this.ojd().uzp(path, combineMode);
            }
        }
    }

    /// <summary>
    /// Layout: one oiu-sized rectangle. The combine mode comes from bits 8 to 15 of the flags.
    /// </summary>
    private void RecordSetClipRect(byte[] datas, int flags)
    {
        if (datas == null)
        {
            throw new ArgumentNullException();
        }
        int offset = 0;
        int size = MetafileRecordBase.oiu;
        RectangleF rect = this.ReadRectangleF(datas, ref offset, size);
        CombineMode combineMode = this.GetCombineMode(flags);
        this.ojd().uzp(rect, combineMode);
    }

    /// <summary>
    /// A region that is missing, or that IsEmpty reports as empty against the Graphics returned by
    /// Objects.tdq(), leaves the clip unchanged.
    /// </summary>
    private void RecordSetClipRegion(byte[] datas, int flags)
    {
        if (datas == null)
        {
            throw new ArgumentNullException();
        }
        CombineMode combineMode = this.GetCombineMode(flags);
        Region region = this.Objects.tds(this.GetObjectId(flags)) as Region;
        if (region == null)
        {
            return;
        }
        if (region.IsEmpty(this.Objects.tdq()))
        {
            return;
        }
        this.ojd().uzp(region, combineMode);
    }

    /// <summary>
    /// Accepted with no effect, so the record never reaches the default handler; the same holds for
    /// the other empty handlers below.
    /// </summary>
    private void RecordSetCompositingMode(byte[] datas, int flags)
    {
    }

    private void RecordSetCompositingQuality(byte[] datas, int flags)
    {
    }

    private void RecordSetInterpolationMode(byte[] datas, int flags)
    {
    }

    /// <summary>
    /// The unit is the whole flags value and the scale is the first float. World units are ignored,
    /// Point is kept, and every other unit becomes Pixel. The context's vab() is multiplied by the
    /// scale, so vab 1.5 with scale 2 passes 3.
    /// </summary>
    private void RecordSetPageTransform(byte[] datas, int flags)
    {
        if (datas == null)
        {
            throw new ArgumentNullException();
        }
        GraphicsUnit unit = (GraphicsUnit)flags;
        float scale = BitConverter.ToSingle(datas, 0);
        if (unit == GraphicsUnit.World)
        {
            return;
        }
        RenderContext context = this.ojd();
        context.uzt((unit == GraphicsUnit.Point) ? unit : GraphicsUnit.Pixel);
        this.ojd().uzp(this.ojd().vab() * scale);
    }

    private void RecordSetPixelOffsetMode(byte[] datas, int flags)
    {
    }

    /// <summary>
    /// Layout: two ois-sized integers, x then y.
    /// </summary>
    private void RecordSetRenderingOrigin(byte[] datas)
    {
        if (datas == null)
        {
            throw new ArgumentNullException();
        }
        int offset = 0;
        int size = MetafileRecordBase.ois;
        int x = BitConverter.ToInt32(datas, offset);
        offset += size;
        int y = BitConverter.ToInt32(datas, offset);
        Point origin = new Point(x, y);
        this.ojd().uzp(origin);
    }

    private void RecordSetTextContrast(int flags)
    {
    }

    /// <summary>
    /// The whole flags value is taken as the TextRenderingHint and set on the object returned by
    /// the context's uzy().
    /// </summary>
    private void RecordSetTextRenderingHint(int flags)
    {
        TextRenderingHint hint = (TextRenderingHint)flags;
        this.ojd().uzy().TextRenderingHint = hint;
    }

    /// <summary>
    /// Layout: six oiu-sized elements that replace the world transform through the context's uzt
    /// overload.
    /// </summary>
    private void RecordSetWorldTransform(byte[] datas)
    {
        int offset = 0;
        int size = MetafileRecordBase.oiu;
        Matrix matrix = this.ReadMatrix(datas, ref offset, size);
        this.ojd().uzt(matrix);
    }

    /// <summary>
    /// Layout: oiu-sized dx then dy. The matrix order comes from flag bit 0x2000.
    /// </summary>
    private void RecordTranslateWorldTransform(byte[] datas, int flags)
    {
        if (datas == null)
        {
            throw new ArgumentNullException();
        }
        int offset = 0;
        int size = MetafileRecordBase.oiu;
        float dx = this.__n4a44dc15364204a80fe80e90(datas, offset, size);
        offset += size;
        float dy = this.__n4a44dc15364204a80fe80e90(datas, offset, size);
        offset += size;
        MatrixOrder order = this.GetMatrixOrder(flags);
        this.ojd().uzp(dx, dy, order);
    }

    private Pen ReadPen(byte[] datas, ref int offset)
    {
        if (datas == null)
        {
            throw new ArgumentNullException();
        }
        // Reset first, so a pen without a custom end cap does not inherit the previous pen's cap
        // path.
        this.customEndCapPath = null;
        // The first integer is kept as the marker that the custom end cap scan below searches for.
        int version = BitConverter.ToInt32(datas, offset);
        offset += MetafileRecordBase.ois;
        offset += MetafileRecordBase.ois;
        int floatSize = MetafileRecordBase.oiu;
        PenFlags penFlags = (PenFlags)BitConverter.ToInt32(datas, offset);
        offset += MetafileRecordBase.ois;
        offset += MetafileRecordBase.ois;
        float width = this.__n4a44dc15364204a80fe80e90(datas, offset, floatSize);
        offset += floatSize;
        // The colour starts Empty because the stroke colour comes from the brush assigned at the
        // end.
        Pen pen = new Pen(Color.Empty, width);
        // Optional fields appear only when their bit is set, and in exactly this order. Reading
        // one out of turn would shift every later field, including the trailing brush.
        if ((penFlags & PenFlags.Transform) != 0)
        {
            pen.Transform = this.ReadMatrix(datas, ref offset, MetafileRecordBase.oiu);
        }
        if ((penFlags & PenFlags.StartCap) != 0)
        {
            pen.StartCap = (LineCap)BitConverter.ToInt32(datas, offset);
            offset += MetafileRecordBase.ois;
        }
        if ((penFlags & PenFlags.EndCap) != 0)
        {
            pen.EndCap = (LineCap)BitConverter.ToInt32(datas, offset);
            offset += MetafileRecordBase.ois;
        }
        if ((penFlags & PenFlags.LineJoin) != 0)
        {
            pen.LineJoin = (LineJoin)BitConverter.ToInt32(datas, offset);
            offset += MetafileRecordBase.ois;
        }
        if ((penFlags & PenFlags.MiterLimit) != 0)
        {
            pen.MiterLimit = BitConverter.ToSingle(datas, offset);
            offset += MetafileRecordBase.oiu;
        }
        if ((penFlags & PenFlags.DashStyle) != 0)
        {
            pen.DashStyle = (DashStyle)BitConverter.ToInt32(datas, offset);
            offset += MetafileRecordBase.ois;
        }
        if ((penFlags & PenFlags.DashCap) != 0)
        {
            pen.DashCap = (DashCap)BitConverter.ToInt32(datas, offset);
            offset += MetafileRecordBase.ois;
        }
        if ((penFlags & PenFlags.DashOffset) != 0)
        {
            pen.DashOffset = BitConverter.ToSingle(datas, offset);
            offset += MetafileRecordBase.oiu;
        }
        if ((penFlags & PenFlags.DashPattern) != 0)
        {
            pen.DashPattern = this.ReadFloats(datas, ref offset, MetafileRecordBase.oiu);
        }
        if ((penFlags & PenFlags.Alignment) != 0)
        {
            pen.Alignment = (PenAlignment)BitConverter.ToInt32(datas, offset);
            offset += MetafileRecordBase.ois;
        }
        if ((penFlags & PenFlags.CompoundArray) != 0)
        {
            pen.CompoundArray = this.ReadFloats(datas, ref offset, MetafileRecordBase.oiu);
        }
        if ((penFlags & PenFlags.CustomStartCap) != 0)
        {
            // The custom start cap is skipped as a block whose byte length precedes it.
            int capSize = BitConverter.ToInt32(datas, offset);
            offset += MetafileRecordBase.ois;
            offset += capSize;
        }
        if ((penFlags & PenFlags.CustomEndCap) != 0)
        {
            // Skips four integers, reads the end cap type, then advances one integer at a time
            // until an integer equals version. The cap path data starts at that integer.
            BitConverter.ToInt32(datas, offset);
            offset += MetafileRecordBase.ois;
            offset += MetafileRecordBase.ois;
            offset += MetafileRecordBase.ois;
            offset += MetafileRecordBase.ois;
            LineCap endCap = (LineCap)BitConverter.ToInt32(datas, offset);
            int marker;
            do
            {
                offset += MetafileRecordBase.ois;
                marker = BitConverter.ToInt32(datas, offset);
            }
            while (marker != version);
            // The pen flags are passed as flags, so GetPointSize tests bit 0x4000 of the pen flags
            // when sizing the cap points.
            GraphicsPath capPath = this.ReadCustomCapPath(datas, ref offset, (int)penFlags);
            this.customEndCapPath = new GraphicsPath(capPath.PathPoints, capPath.PathTypes);
            pen.Width = width;
            pen.EndCap = endCap;
        }
        // The brush is always the last field, so every optional field above must be consumed
        // before it.
        pen.Brush = this.ReadBrushObject(datas, ref offset);
        return pen;
    }

    /// <summary>
    /// Layout: a skipped integer, point count, another skipped integer, the points, then one type
    /// byte per point. Unlike ReadPath, it adds no padding after the type bytes.
    /// </summary>
    private GraphicsPath ReadCustomCapPath(byte[] datas, ref int offset, int flags)
    {
        offset += MetafileRecordBase.ois;
        int count = BitConverter.ToInt32(datas, offset);
        offset += MetafileRecordBase.ois;
        BitConverter.ToInt32(datas, offset);
        offset += MetafileRecordBase.ois;
        PointF[] points = this.ReadPoints(datas, ref offset, count, this.GetPointSize(flags));
        byte[] types = new byte[count];
        Array.Copy(datas, offset, types, 0, count);
        GraphicsPath path = new GraphicsPath(points, types);
        offset += count;
        return path;
    }

    private Image ReadImage(byte[] datas, ref int offset)
    {
        if (datas == null)
        {
            throw new ArgumentNullException();
        }
        // The first integer is skipped. An image format of zero returns null, and RecordObject
        // then stores nothing.
        offset += MetafileRecordBase.ois;
        int size = MetafileRecordBase.ois;
        Image image = null;
        ObjectImageFormat format = (ObjectImageFormat)BitConverter.ToInt32(datas, offset);
        offset += size;
        if ((int)format == 0)
        {
            return image;
        }
        bool rawPixels = false;
        int length = 0;
        if (format == ObjectImageFormat.Bitmap)
        {
            int width = BitConverter.ToInt32(datas, offset);
            offset += size;
            int height = BitConverter.ToInt32(datas, offset);
            offset += size;
            int stride = BitConverter.ToInt32(datas, offset);
            offset += size;
            PixelFormat pixelFormat = (PixelFormat)BitConverter.ToInt32(datas, offset);
            offset += size;
            // Raw pixels are used only when width, height and stride are all non-zero; otherwise
            // the rest of the record is decoded as encoded image data.
            rawPixels = width != 0 && height != 0 && stride != 0;
            offset += MetafileRecordBase.ois;
            if (!rawPixels)
            {
                length = datas.Length - offset;
            }
            else
            {
                // The size check uses long arithmetic, so stride 4000 by height 600000, which is
                // 2.4 billion, is compared correctly instead of overflowing int.
                if (stride < 0 || height < 0 || (long)stride * height > datas.Length - offset)
                {
                    throw new ArgumentOutOfRangeException();
                }
                length = stride * height;
                byte[] pixels = new byte[length];
                Array.Copy(datas, offset, pixels, 0, length);
                Bitmap bitmap = new Bitmap(width, height, pixelFormat);
                BitmapData bitmapData = bitmap.LockBits(new Rectangle(0, 0, width, height), ImageLockMode.ReadWrite, pixelFormat);
                IntPtr scan = bitmapData.Scan0;
                // Each row copies only the shorter of the two strides. With source stride 12 and
                // bitmap stride 16, row 2 copies source bytes 24 to 35 to destination offset 32.
                int rowLength = Math.Min(stride, bitmapData.Stride);
                for (int row = 0; row < height; row++)
                {
                    Marshal.Copy(pixels, row * stride, new IntPtr(scan.ToInt64() + (long)row * bitmapData.Stride), rowLength);
                }
                bitmap.UnlockBits(bitmapData);
                image = bitmap;
                pixels = null;
            }
        }
        else if (format == ObjectImageFormat.Metafile)
        {
            // A metafile image has one integer skipped, then its byte length, then the data.
            offset += MetafileRecordBase.ois;
            length = BitConverter.ToInt32(datas, offset);
            offset += MetafileRecordBase.ois;
        }
        if (rawPixels)
        {
            return image;
        }
        // The stream wraps the record array from offset for length bytes, and Image.FromStream
        // decodes from it.
        MemoryStream stream = new MemoryStream(datas, offset, length);
        image = Image.FromStream(stream);
        return image;
    }

    private GraphicsPath ReadPath(byte[] datas, ref int offset)
    {
        if (datas == null)
        {
            throw new ArgumentNullException();
        }
        // Layout: a skipped integer, point count, path flags, points, then type bytes. The path
        // flags decide both the fill mode and the point size.
        offset += MetafileRecordBase.ois;
        GraphicsPath path = null;
        int count = BitConverter.ToInt32(datas, offset);
        offset += MetafileRecordBase.ois;
        int pathFlags = BitConverter.ToInt32(datas, offset);
        offset += MetafileRecordBase.ois;
        FillMode fillMode = this.GetFillMode(pathFlags);
        if (count <= 0)
        {
            path = new GraphicsPath();
        }
        else
        {
            int size = this.GetPointSize(pathFlags);
            PointF[] points = this.ReadPoints(datas, ref offset, count, size);
            byte[] types = new byte[count];
            Array.Copy(datas, offset, types, 0, count);
            path = new GraphicsPath(points, types);
            offset += count;
            // Type bytes are padded to a multiple of 4. For example, 5 types advance 5 bytes plus
            // 3 of padding, 8 in total.
            int padding = count % 4;
            if (padding > 0)
            {
                offset += 4 - padding;
            }
        }
        path.FillMode = fillMode;
        return path;
    }

    private Region ReadRegion(byte[] datas, ref int offset)
    {
        if (datas == null)
        {
            throw new ArgumentNullException();
        }
        Region region = null;
        offset += MetafileRecordBase.ois;
        int size = MetafileRecordBase.ois;
        int count = BitConverter.ToInt32(datas, offset);
        offset += size;
        // The count field is halved to get the number of combine modes. The modes are stored in
        // reverse, then the first node is read and each later node is combined in stored order. A
        // count of 4 reads m0 and m1, and combines node B with m1 and node C with m0.
        count /= 2;
        CombineMode[] modes = new CombineMode[count];
        for (int index = 0; index < count; index++)
        {
            CombineMode mode = (CombineMode)BitConverter.ToInt32(datas, offset);
            offset += size;
            modes[modes.Length - 1 - index] = mode;
        }
        region = this.ReadRegionNode(datas, ref offset, size);
        // Reading stops at the end of the data, so a region with fewer nodes than modes keeps
        // whatever has been combined so far.
        if (offset >= datas.Length || modes.Length <= 0)
        {
            return region;
        }
        for (int index = 0; index < modes.Length; index++)
        {
            if (offset >= datas.Length)
            {
                break;
            }
            CombineMode mode = modes[index];
            Region node = this.ReadRegionNode(datas, ref offset, size);
            region = this.CombineRegion(region, node, mode);
        }
        return region;
    }

    private Font ReadFont(byte[] datas, ref int offset)
    {
        if (datas == null)
        {
            throw new ArgumentNullException();
        }
        offset += MetafileRecordBase.ois;
        int size = MetafileRecordBase.oiu;
        // The em size is divided by the context's vab(), so 24 with vab 2 gives 12.
        float emSize = this.__n4a44dc15364204a80fe80e90(datas, offset, size);
        offset += size;
        emSize /= this.ojd().vab();
        GraphicsUnit unit = (GraphicsUnit)BitConverter.ToInt32(datas, offset);
        offset += MetafileRecordBase.ois;
        FontStyle style = (FontStyle)BitConverter.ToInt32(datas, offset);
        offset += MetafileRecordBase.ois;
        offset += MetafileRecordBase.ois;
        int length = BitConverter.ToInt32(datas, offset);
        offset += MetafileRecordBase.ois;
        // The name length is in UTF-16 units, and shifting it left by one doubles it to bytes: 5
        // characters take 10 bytes.
        int byteCount = length << 1;
        char[] chars = Encoding.Unicode.GetChars(datas, offset, byteCount);
        offset += byteCount;
        string familyName = new string(chars);
        return new Font(familyName, emSize, style, unit);
    }

    private StringFormat ReadStringFormat(byte[] datas, ref int offset)
    {
        if (datas == null)
        {
            throw new ArgumentNullException();
        }
        // Layout: version, flags, a skipped language integer, alignment, line alignment, digit
        // substitution, language, first tab offset, hotkey prefix, 12 skipped bytes, trimming, tab
        // stop count, range count, the tab stops, then the ranges.
        offset += MetafileRecordBase.ois;
        int size = MetafileRecordBase.ois;
        int value = BitConverter.ToInt32(datas, offset);
        offset += size;
        StringFormat format = new StringFormat((StringFormatFlags)value);
        offset += size;
        value = BitConverter.ToInt32(datas, offset);
        offset += size;
        format.Alignment = (StringAlignment)value;
        value = BitConverter.ToInt32(datas, offset);
        offset += size;
        format.LineAlignment = (StringAlignment)value;
        value = BitConverter.ToInt32(datas, offset);
        offset += size;
        StringDigitSubstitute substitute = (StringDigitSubstitute)value;
        // Only the low 16 bits of the digit language integer are used.
        int language = BitConverter.ToInt32(datas, offset) & 0xffff;
        offset += size;
        format.SetDigitSubstitution(language, substitute);
        float firstTabOffset = BitConverter.ToSingle(datas, offset);
        offset += MetafileRecordBase.oiu;
        value = BitConverter.ToInt32(datas, offset);
        offset += size;
        format.HotkeyPrefix = (HotkeyPrefix)value;
        offset += 12;
        value = BitConverter.ToInt32(datas, offset);
        offset += size;
        format.Trimming = (StringTrimming)value;
        int tabStopCount = BitConverter.ToInt32(datas, offset);
        offset += size;
        int rangeCount = BitConverter.ToInt32(datas, offset);
        offset += size;
        if (tabStopCount > 0)
        {
            float[] tabStops = new float[tabStopCount];
            for (int index = 0; index < tabStopCount; index++)
            {
                tabStops[index] = BitConverter.ToSingle(datas, offset);
                offset += MetafileRecordBase.oiu;
            }
            format.SetTabStops(firstTabOffset, tabStops);
        }
        if (rangeCount > 0)
        {
            CharacterRange[] ranges = new CharacterRange[rangeCount];
            for (int index = 0; index < rangeCount; index++)
            {
                int first = BitConverter.ToInt32(datas, offset);
                offset += MetafileRecordBase.ois;
                int last = BitConverter.ToInt32(datas, offset);
                offset += MetafileRecordBase.ois;
                // Each range is stored as first and last, so first 2 and last 7 give a range of
                // length 5 starting at 2.
                ranges[index] = new CharacterRange(first, last - first);
            }
            format.SetMeasurableCharacterRanges(ranges);
        }
        return format;
    }

    private Brush ReadBrushObject(byte[] datas, ref int offset)
    {
        // The first integer is skipped, then the brush type selects the decoder. An unknown type
        // returns null.
        offset += MetafileRecordBase.ois;
        BrushType type = (BrushType)BitConverter.ToInt32(datas, offset);
        offset += MetafileRecordBase.ois;
        Brush brush = null;
        switch (type)
        {
            case BrushType.SolidBrush:
                brush = new SolidBrush(this.ReadColor(datas, ref offset));
                break;

            case BrushType.HatchBrush:
                brush = this.ReadHatchBrush(datas, ref offset);
                break;

            case BrushType.TextureBrush:
                brush = this.ReadTextureBrush(datas, ref offset);
                break;

            case BrushType.PathGradientBrush:
                brush = this.ReadPathGradientBrush(datas, ref offset);
                break;

            case BrushType.LienarGradientBrush:
                brush = this.ReadLinearGradientBrush(datas, ref offset);
                break;
        }
        return brush;
    }

    /// <summary>
    /// Layout: hatch style, foreground colour, background colour.
    /// </summary>
    private Brush ReadHatchBrush(byte[] datas, ref int offset)
    {
        if (datas == null)
        {
            throw new ArgumentNullException();
        }
        int size = MetafileRecordBase.ois;
        HatchStyle style = (HatchStyle)BitConverter.ToInt32(datas, offset);
        offset += size;
        Color foreColor = this.ReadColor(datas, ref offset);
        Color backColor = this.ReadColor(datas, ref offset);
        return new HatchBrush(style, foreColor, backColor);
    }

    private Brush ReadLinearGradientBrush(byte[] datas, ref int offset)
    {
        if (datas == null)
        {
            throw new ArgumentNullException();
        }
        // Four colours are always read to keep the offset aligned. Only the first two become the
        // start and end colours, at angle 0, over the decoded rectangle.
        int colorCount = 4;
        int size = MetafileRecordBase.ois;
        GradientBrushFlags brushFlags = this.ReadGradientFlags(datas, ref offset);
        WrapMode wrapMode = this.ReadWrapMode(datas, ref offset);
        size = MetafileRecordBase.oiu;
        RectangleF rect = this.ReadRectangleF(datas, ref offset, size);
        Color[] colors = new Color[colorCount];
        for (int index = 0; index < colorCount; index++)
        {
            colors[index] = this.ReadColor(datas, ref offset);
        }
        LinearGradientBrush brush = new LinearGradientBrush(rect, colors[0], colors[1], 0f);
        brush.Blend = new Blend();
        brush.WrapMode = wrapMode;
        // Flag bit 2 adds a transform, bit 8 a blend, bit 4 interpolation colours (read only if
        // bytes remain), and bit 128 turns on gamma correction.
        if (((int)brushFlags & 2) > 0)
        {
            brush.Transform = this.ReadMatrix(datas, ref offset, size);
        }
        if (((int)brushFlags & 8) > 0)
        {
            float[] positions;
            float[] factors;
            offset = this.ReadBlend(datas, offset, MetafileRecordBase.oiu, out positions, out factors);
            Blend blend = new Blend();
            blend.Factors = factors;
            blend.Positions = positions;
            brush.Blend = blend;
        }
        if (((int)brushFlags & 4) > 0 && offset < datas.Length)
        {
            brush.InterpolationColors = this.ReadColorBlend(datas, ref offset, MetafileRecordBase.oiu);
        }
        brush.GammaCorrection = ((int)brushFlags & 128) > 0;
        return brush;
    }

    private Brush ReadPathGradientBrush(byte[] datas, ref int offset)
    {
        if (datas == null)
        {
            throw new ArgumentNullException();
        }
        // Layout: flags, wrap mode, centre colour, centre point, surround colour count and
        // colours, a skipped integer, the boundary path, then optional matrix, blend, colour blend
        // and focus scales.
        GradientBrushFlags brushFlags = this.ReadGradientFlags(datas, ref offset);
        WrapMode wrapMode = this.ReadWrapMode(datas, ref offset);
        Color centerColor = this.ReadColor(datas, ref offset);
        PointF centerPoint = this.ReadPointF(datas, ref offset, MetafileRecordBase.oiu);
        int count = BitConverter.ToInt32(datas, offset);
        offset += MetafileRecordBase.ois;
        Color[] surroundColors = new Color[count];
        for (int index = 0; index < count; index++)
        {
            surroundColors[index] = this.ReadColor(datas, ref offset);
        }
        BitConverter.ToInt32(datas, offset);
        offset += MetafileRecordBase.ois;
        GraphicsPath path = this.ReadPath(datas, ref offset);
        // The brush is built from the boundary path's points. The path's fill mode and point types
        // are not passed to the brush.
        PathGradientBrush brush = new PathGradientBrush(path.PathPoints, wrapMode);
        brush.CenterColor = centerColor;
        brush.CenterPoint = centerPoint;
        brush.SurroundColors = surroundColors;
        brush.Blend = new Blend();
        if ((brushFlags & GradientBrushFlags.Matrix) != 0)
        {
            brush.Transform = this.ReadMatrix(datas, ref offset, MetafileRecordBase.oiu);
        }
        if ((brushFlags & GradientBrushFlags.Blend) != 0)
        {
            float[] positions;
            float[] factors;
            offset = this.ReadBlend(datas, offset, MetafileRecordBase.oiu, out positions, out factors);
            Blend blend = new Blend();
            blend.Factors = factors;
            blend.Positions = positions;
            brush.Blend = blend;
        }
        if ((brushFlags & GradientBrushFlags.ColorBlend) != 0)
        {
            brush.InterpolationColors = this.ReadColorBlend(datas, ref offset, MetafileRecordBase.oiu);
        }
        if ((brushFlags & GradientBrushFlags.FocusScales) != 0)
        {
            // Focus scales follow one skipped integer and are two oiu-sized floats.
            offset += MetafileRecordBase.ois;
            brush.FocusScales = this.ReadPointF(datas, ref offset, MetafileRecordBase.oiu);
        }
        return brush;
    }

    private Brush ReadTextureBrush(byte[] datas, ref int offset)
    {
        // Layout: flags, wrap mode, an optional matrix when flag bit 2 is set, then an embedded
        // image record read by ReadImage.
        int brushFlags = BitConverter.ToInt32(datas, offset);
        offset += MetafileRecordBase.ois;
        bool hasTransform = (brushFlags & 2) != 0;
        WrapMode wrapMode = this.ReadWrapMode(datas, ref offset);
        Matrix matrix = null;
        if (hasTransform)
        {
            matrix = this.ReadMatrix(datas, ref offset, MetafileRecordBase.oiu);
        }
        Image image = this.ReadImage(datas, ref offset);
        TextureBrush brush = new TextureBrush(image, wrapMode);
        if (hasTransform)
        {
            brush.Transform = matrix;
        }
        return brush;
    }

    /// <summary>
    /// Flag bit 0x4000 selects the oit element size for coordinates; without it, oiu is used.
    /// </summary>
    private int GetPointSize(int flags)
    {
        if ((flags & 0x4000) != 0)
        {
            return MetafileRecordBase.oit;
        }
        return MetafileRecordBase.oiu;
    }

    private WrapMode ReadWrapMode(byte[] datas, ref int offset)
    {
        int value = BitConverter.ToInt32(datas, offset);
        offset += MetafileRecordBase.ois;
        return (WrapMode)value;
    }

    private GradientBrushFlags ReadGradientFlags(byte[] datas, ref int offset)
    {
        int value = BitConverter.ToInt32(datas, offset);
        offset += MetafileRecordBase.ois;
        return (GradientBrushFlags)value;
    }

    /// <summary>
    /// Unlike the other readers, it takes the offset by value and returns the advanced offset,
    /// which callers must assign back. All positions come first, then all factors.
    /// </summary>
    private int ReadBlend(byte[] datas, int offset, int size, out float[] positions, out float[] factors)
    {
        int position = offset;
        int count = BitConverter.ToInt32(datas, position);
        position += MetafileRecordBase.ois;
        positions = new float[count];
        factors = new float[count];
        for (int index = 0; index < count; index++)
        {
            positions[index] = this.__n4a44dc15364204a80fe80e90(datas, position, MetafileRecordBase.oiu);
            position += MetafileRecordBase.oiu;
        }
        for (int index = 0; index < count; index++)
        {
            factors[index] = this.__n4a44dc15364204a80fe80e90(datas, position, MetafileRecordBase.oiu);
            position += MetafileRecordBase.oiu;
        }
        // Sorts the positions ascending and moves the factors with them: positions [1, 0, 0.5]
        // with factors [a, b, c] become [0, 0.5, 1] and [b, c, a].
        Array.Sort<float, float>(positions, factors);
        return position;
    }

    /// <summary>
    /// Layout: count, that many positions of the given size, then that many colours. The colours
    /// are sorted together with their positions.
    /// </summary>
    private ColorBlend ReadColorBlend(byte[] datas, ref int offset, int size)
    {
        int count = BitConverter.ToInt32(datas, offset);
        offset += MetafileRecordBase.ois;
        float[] positions = new float[count];
        for (int index = 0; index < count; index++)
        {
            positions[index] = this.__n4a44dc15364204a80fe80e90(datas, offset, size);
            offset += size;
        }
        Color[] colors = new Color[count];
        for (int index = 0; index < count; index++)
        {
            colors[index] = this.ReadColor(datas, ref offset);
        }
        ColorBlend blend = new ColorBlend(count);
        Array.Sort<float, Color>(positions, colors);
        blend.Positions = positions;
        blend.Colors = colors;
        return blend;
    }

    /// <summary>
    /// Reads count consecutive points. A count of zero gives an empty array and leaves the offset
    /// unchanged.
    /// </summary>
    private PointF[] ReadPoints(byte[] datas, ref int offset, int count, int size)
    {
        PointF[] points = new PointF[count];
        for (int index = 0; index < count; index++)
        {
            points[index] = this.ReadPointF(datas, ref offset, size);
        }
        return points;
    }

    /// <summary>
    /// Both coordinates are decoded by __n4a44dc15364204a80fe80e90 with the same element size,
    /// which also sets how far the offset moves.
    /// </summary>
    private PointF ReadPointF(byte[] datas, ref int offset, int size)
    {
        float x = this.__n4a44dc15364204a80fe80e90(datas, offset, size);
        offset += size;
        float y = this.__n4a44dc15364204a80fe80e90(datas, offset, size);
        offset += size;
        return new PointF(x, y);
    }

    /// <summary>
    /// Reads x, y, width and height in that order, each of the given element size.
    /// </summary>
    private RectangleF ReadRectangleF(byte[] datas, ref int offset, int size)
    {
        if (datas == null)
        {
            throw new ArgumentNullException();
        }
        float x = this.__n4a44dc15364204a80fe80e90(datas, offset, size);
        offset += size;
        float y = this.__n4a44dc15364204a80fe80e90(datas, offset, size);
        offset += size;
        float width = this.__n4a44dc15364204a80fe80e90(datas, offset, size);
        offset += size;
        float height = this.__n4a44dc15364204a80fe80e90(datas, offset, size);
        offset += size;
        return new RectangleF(x, y, width, height);
    }

    /// <summary>
    /// Integer rectangle with four ois-sized fields, used by the EMF header.
    /// </summary>
    private Rectangle ReadRectangle(byte[] datas, ref int offset)
    {
        int size = MetafileRecordBase.ois;
        int x = BitConverter.ToInt32(datas, offset);
        offset += size;
        int y = BitConverter.ToInt32(datas, offset);
        offset += size;
        int width = BitConverter.ToInt32(datas, offset);
        offset += size;
        int height = BitConverter.ToInt32(datas, offset);
        offset += size;
        return new Rectangle(x, y, width, height);
    }

    /// <summary>
    /// The offset is not advanced, although it is passed by ref; callers move past the integer
    /// themselves or read nothing after it.
    /// </summary>
    private int ReadInt32(byte[] datas, ref int offset)
    {
        return BitConverter.ToInt32(datas, offset);
    }

    private Color ReadColor(byte[] datas, ref int offset)
    {
        if (datas == null)
        {
            throw new ArgumentNullException();
        }
        // Bytes are stored blue, green, red, alpha. For example, 0x10 0x20 0x30 0xFF gives alpha
        // 255, red 48, green 32, blue 16.
        byte blue = datas[offset];
        offset++;
        byte green = datas[offset];
        offset++;
        byte red = datas[offset];
        offset++;
        byte alpha = datas[offset];
        offset++;
        return Color.FromArgb((int)alpha, (int)red, (int)green, (int)blue);
    }

    private Matrix ReadMatrix(byte[] datas, ref int offset, int size)
    {
        if (datas == null)
        {
            throw new ArgumentNullException();
        }
        // Six elements in Matrix constructor order: m11, m12, m21, m22, dx, dy.
        float[] elements = new float[6];
        for (int index = 0; index < elements.Length; index++)
        {
            elements[index] = this.__n4a44dc15364204a80fe80e90(datas, offset, size);
            offset += size;
        }
        return new Matrix(elements[0], elements[1], elements[2], elements[3], elements[4], elements[5]);
    }

    private CombineMode GetCombineMode(int flags)
    {
        // Bits 8 to 15 of the flags; flags 0x0203 give combine mode 2.
        return (CombineMode)((flags >> 8) & 0xff);
    }

    private MatrixOrder GetMatrixOrder(int flags)
    {
        // Bit 0x2000 selects Append; without it, transforms use Prepend.
        if ((flags & 0x2000) != 0)
        {
            return MatrixOrder.Append;
        }
        return MatrixOrder.Prepend;
    }

    private float[] ReadFloats(byte[] datas, ref int offset, int size)
    {
        if (datas == null)
        {
            throw new ArgumentNullException();
        }
        // Layout: a count, then that many floats of the given size. A count of zero gives an empty
        // array.
        int count = BitConverter.ToInt32(datas, offset);
        offset += MetafileRecordBase.ois;
        float[] values = new float[count];
        for (int index = 0; index < count; index++)
        {
            values[index] = this.__n4a44dc15364204a80fe80e90(datas, offset, size);
            offset += size;
        }
        return values;
    }

    private GraphicsPath ReadRegionPath(byte[] datas, ref int offset, int size)
    {
        if (datas == null)
        {
            throw new ArgumentNullException();
        }
        // One integer is skipped before the path record, which ReadPath then parses.
        BitConverter.ToInt32(datas, offset);
        offset += MetafileRecordBase.ois;
        return this.ReadPath(datas, ref offset);
    }

    private Region ReadRegionNode(byte[] datas, ref int offset, int size)
    {
        if (datas == null)
        {
            throw new ArgumentNullException();
        }
        Region region = null;
        // The node type selects a rectangle, a path, an empty region or an infinite region. Any
        // other value returns null, and CombineRegion throws on null; PlayRecord's catch absorbs
        // that throw.
        ObjectRegionInitState state = (ObjectRegionInitState)BitConverter.ToInt32(datas, offset);
        offset += MetafileRecordBase.ois;
        switch (state)
        {
            case ObjectRegionInitState.Rectangle:
            {
                RectangleF rect = this.ReadRectangleF(datas, ref offset, size);
                region = new Region(rect);
                break;
            }
            case ObjectRegionInitState.GraphpicsPath:
            {
                GraphicsPath path = this.ReadRegionPath(datas, ref offset, size);
                if (path != null)
                {
                    region = new Region(path);
                }
                break;
            }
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
    /// Replace returns a clone of the source. Every other mode changes the destination in place and
    /// returns it, and an unlisted mode leaves it unchanged.
    /// </summary>
    private Region CombineRegion(Region destRegion, Region srcRegion, CombineMode combineMode)
    {
        if (destRegion == null)
        {
            throw new ArgumentNullException();
        }
        if (srcRegion == null)
        {
            throw new ArgumentNullException();
        }
        switch (combineMode)
        {
            case CombineMode.Replace:
                destRegion = srcRegion.Clone();
                break;

            case CombineMode.Intersect:
                destRegion.Intersect(srcRegion);
                break;

            case CombineMode.Union:
                destRegion.Union(srcRegion);
                break;

            case CombineMode.Xor:
                destRegion.Xor(srcRegion);
                break;

            case CombineMode.Exclude:
                destRegion.Exclude(srcRegion);
                break;

            case CombineMode.Complement:
                destRegion.Complement(srcRegion);
                break;
        }
        return destRegion;
    }

    private int GetObjectId(int flags)
    {
        // The low byte of the flags, so object ids range from 0 to 255.
        return flags & 0xff;
    }

    private bool IsSolidColor(int flags)
    {
        // Bit 0x8000 means the record holds an inline colour rather than a brush id.
        return (flags & 0x8000) > 0;
    }

    private FillMode GetFillMode(int flags)
    {
        // Bit 0x2000 selects Winding; without it, the fill mode is Alternate.
        if ((flags & 0x2000) != 0)
        {
            return FillMode.Winding;
        }
        return FillMode.Alternate;
    }

    /// <summary>
    /// With the inline colour bit set, four colour bytes build a new SolidBrush; otherwise an
    /// ois-sized id fetches a brush from the table. The caller is not told which case occurred.
    /// </summary>
    private Brush ReadBrush(byte[] datas, ref int offset, int flags)
    {
        Brush brush = null;
        if (this.IsSolidColor(flags))
        {
            Color color = this.ReadColor(datas, ref offset);
            brush = new SolidBrush(color);
        }
        else
        {
            int brushId = BitConverter.ToInt32(datas, offset);
            offset += MetafileRecordBase.ois;
            brush = this.Objects.tdr(brushId);
        }
        return brush;
    }

    /// <summary>
    /// Same decoding as the other overload. brushCreated tells the caller whether it owns the brush
    /// and must dispose it.
    /// </summary>
    private Brush ReadBrush(byte[] datas, ref int offset, int flags, out bool brushCreated)
    {
        Brush brush = null;
        if (this.IsSolidColor(flags))
        {
            Color color = this.ReadColor(datas, ref offset);
            brush = new SolidBrush(color);
            brushCreated = true;
        }
        else
        {
            int brushId = BitConverter.ToInt32(datas, offset);
            offset += MetafileRecordBase.ois;
            brush = this.Objects.tdr(brushId);
            brushCreated = false;
        }
        return brush;
    }

    private void PlayEmfRecord(EmfPlusRecordType recordType, int flags, int dataSize, IntPtr dataBuffer, PlayRecordCallback callbackData)
    {
        // A GetDC record in a metafile that is not EmfPlusDual turns forwarding on. It does not
        // forward the GetDC record itself.
        if (recordType == EmfPlusRecordType.GetDC && this.MetafileType != MetafileType.EmfPlusDual)
        {
            this.playEmfRecords = true;
            return;
        }
        if (!this.playEmfRecords)
        {
            return;
        }
        // Types 1 to 122 go to __n6b51d431df5d7f141cbececc, and its result is ignored. The first
        // type outside that range turns forwarding off.
        if ((int)recordType >= 1 && (int)recordType <= 122)
        {
            this.__n6b51d431df5d7f141cbececc(recordType, flags, dataSize, dataBuffer, callbackData);
        }
        else
        {
            this.playEmfRecords = false;
        }
    }

    /// <summary>
    /// Returns false only when a component is NaN; infinite, negative or zero values pass.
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
    /// Returns null for null images, non-Bitmap images and PNG bitmaps. Otherwise it saves the
    /// bitmap at quality 100 into a new stream, using the first installed encoder whose MimeType
    /// matches the compared string. A missing encoder or a failed save also returns null, and the
    /// caller then draws the original image.
    /// </summary>
    private MemoryStream EncodeImage(Image image)
    {
        if (image == null)
        {
            return null;
        }
        if (!(image is Bitmap))
        {
            return null;
        }
        if (image.RawFormat.Equals(ImageFormat.Png))
        {
            return null;
        }
        MemoryStream stream = new MemoryStream();
        EncoderParameter parameter = new EncoderParameter(System.Drawing.Imaging.Encoder.Quality, (byte)100);
        EncoderParameters parameters = new EncoderParameters(1);
        parameters.Param[0] = parameter;
        ImageCodecInfo[] codecs = ImageCodecInfo.GetImageEncoders();
        ImageCodecInfo encoder = null;
        foreach (ImageCodecInfo codec in codecs)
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
            parameter.Dispose();
            parameter = null;
            encoder = null;
        }
        return stream;
    }

    /// <summary>
    /// Returns true at the first character in the Unicode Devanagari block, U+0900 to U+097F; an
    /// empty string returns false.
    /// </summary>
    private bool ContainsDevanagari(string text)
    {
        foreach (char ch in text)
        {
            if (ch >= 0x0900 && ch <= 0x097f)
            {
                return true;
            }
        }
        return false;
    }
}

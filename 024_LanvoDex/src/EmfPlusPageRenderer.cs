/*
 * Plays EMF+ records from a metafile enumeration onto the device returned by oyi(). Each record's
 * raw bytes become System.Drawing objects and calls. EnumerateRecord is the single entry point: it
 * copies the unmanaged record data into a managed buffer, lets HandleGdiRecord forward embedded
 * GDI records, then switches on the record type to one Play method. Object records fill an
 * ObjectTable, and later drawing records find those objects by the id in the low byte of their
 * flags, so Object records must come before the records that use them. customEndCapPath carries a
 * custom end cap from the last pen read into the next curve draw.
 */
using System;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Drawing.Imaging;
using System.Drawing.Text;
using System.IO;
using System.Runtime.InteropServices;
using LanvoDex.Actions;
using Metafiles = LanvoDex.Graphics.Images.Metafiles;

/// <summary>
/// Members called without a qualifier, such as oyi(), oyp(), oyn() and __n6b51d431df5d7f141cbececc,
/// are not declared here and come from the GdiPageRenderer hierarchy.
/// </summary>
internal class EmfPlusPageRenderer : GdiPageRenderer
{
    /// <summary>
    /// Created on first use through Objects and disposed and cleared in Dispose2. It holds pens,
    /// brushes, paths, regions, images, fonts and string formats under their record ids, plus the
    /// saved states and containers stored by the Save and BeginContainer handlers.
    /// </summary>
    private ObjectTable objects;
    private LanvoDex.Graphics.PdfUnitConvertor horizontalConvertor;
    private LanvoDex.Graphics.PdfUnitConvertor verticalConvertor;
    /// <summary>
    /// Only the page-size constructor assigns this. With the device constructor it keeps its
    /// default value, and that value is what HandleGdiRecord compares against EmfPlusDual.
    /// </summary>
    private MetafileType metafileType;
    /// <summary>
    /// Set by a GetDC record in a metafile whose type is not EmfPlusDual. It is cleared by the
    /// first later record outside the EmfMin..EmfMax range. While it is set, HandleGdiRecord
    /// forwards GDI records.
    /// </summary>
    private bool playingGdiRecords;
    /// <summary>
    /// Copy of the custom end cap outline from the pen most recently read. ReadPen resets it to
    /// null before parsing, so it keeps a value only after a pen with the CustomEndCap flag.
    /// PlayDrawCurve reads it.
    /// </summary>
    private GraphicsPath customEndCapPath;
    /// <summary>
    /// Starts true. PlayFillRects clears it the first time it skips a fill, and after that every
    /// FillRects record is drawn.
    /// </summary>
    private bool firstRectFill;

    /// <summary>
    /// The page width and height each seed their own PdfUnitConvertor, one per axis.
    /// </summary>
    public EmfPlusPageRenderer(MetafileType type, SizeF size) : base(size)
    {
        firstRectFill = true;
        metafileType = type;
        horizontalConvertor = new LanvoDex.Graphics.PdfUnitConvertor(size.Width);
        verticalConvertor = new LanvoDex.Graphics.PdfUnitConvertor(size.Height);
    }

    /// <summary>
    /// Builds on an existing device rather than a size, so metafileType is left unset here.
    /// </summary>
    public EmfPlusPageRenderer(GraphicsDevice device, SizeF size) : base(device)
    {
        firstRectFill = true;
        horizontalConvertor = new LanvoDex.Graphics.PdfUnitConvertor(size.Width);
        verticalConvertor = new LanvoDex.Graphics.PdfUnitConvertor(size.Height);
    }

    public override MetafileType MetafileType
    {
        get { return metafileType; }
    }

    /// <summary>
    /// Creates the table lazily, so records that never touch objects cost nothing. After Dispose2
    /// nulls the field, the next access creates a fresh table.
    /// </summary>
    private ObjectTable Objects
    {
        get
        {
            if (objects == null)
            {
                objects = new ObjectTable();
            }
            return objects;
        }
    }

    /// <summary>
    /// Disposes the base first, then the object table and the cap path. Both fields are nulled, so
    /// a repeated call skips them.
    /// </summary>
    public override void Dispose2()
    {
        base.Dispose2();
        if (objects != null)
        {
            objects.Dispose();
            objects = null;
        }
        if (customEndCapPath != null)
        {
            customEndCapPath.Dispose();
            customEndCapPath = null;
        }
    }

    /// <summary>
    /// Binds the enumeration callback to EnumerateRecord, so every record of the played metafile
    /// passes through that method.
    /// </summary>
    protected override Graphics.EnumerateMetafileProc CreateEnumerateProc()
    {
        return new Graphics.EnumerateMetafileProc(EnumerateRecord);
    }

    /// <summary>
    /// Copies dataSize bytes into a managed buffer so the Play methods can index it with
    /// BitConverter. When data is IntPtr.Zero the buffer keeps its length but stays zero-filled.
    /// The method always returns true, so enumeration is never stopped from here.
    /// </summary>
    private bool EnumerateRecord(EmfPlusRecordType recordType, int flags, int dataSize, IntPtr data, PlayRecordCallback callbackData)
    {
        byte[] buffer = new byte[dataSize];
        if (data != IntPtr.Zero)
        {
            Marshal.Copy(data, buffer, 0, dataSize);
        }
        // Runs before the switch for every record, including unhandled ones. A GetDC record, or
        // the first non-GDI record after one, therefore updates playingGdiRecords even when the
        // switch below also processes that record.
        HandleGdiRecord(recordType, flags, dataSize, data, callbackData);
        // Every exception thrown by a handler is caught and discarded, including
        // ArgumentNullException and the out-of-range reads a short buffer causes. A failing record
        // simply draws nothing, and playback continues with the next record.
        try
        {
            switch (recordType)
            {
                case EmfPlusRecordType.EmfHeader:
                    PlayEmfHeader(buffer);
                    break;
                case EmfPlusRecordType.EmfEof:
                case EmfPlusRecordType.EndOfFile:
                    PlayEndOfFile();
                    break;
                case EmfPlusRecordType.Header:
                    PlayHeader();
                    break;
                case EmfPlusRecordType.Object:
                    PlayObject(buffer, flags);
                    break;
                case EmfPlusRecordType.Clear:
                    PlayClear(buffer);
                    break;
                case EmfPlusRecordType.FillRects:
                    PlayFillRects(buffer, flags);
                    break;
                case EmfPlusRecordType.DrawRects:
                    PlayDrawRects(buffer, flags);
                    break;
                case EmfPlusRecordType.FillPolygon:
                    PlayFillPolygon(buffer, flags);
                    break;
                case EmfPlusRecordType.DrawLines:
                    PlayDrawLines(buffer, flags);
                    break;
                case EmfPlusRecordType.FillEllipse:
                    PlayFillEllipse(buffer, flags);
                    break;
                case EmfPlusRecordType.DrawEllipse:
                    PlayDrawEllipse(buffer, flags);
                    break;
                case EmfPlusRecordType.FillPie:
                    PlayFillPie(buffer, flags);
                    break;
                case EmfPlusRecordType.DrawPie:
                    PlayDrawPie(buffer, flags);
                    break;
                case EmfPlusRecordType.DrawArc:
                    PlayDrawArc(buffer, flags);
                    break;
                case EmfPlusRecordType.FillRegion:
                    PlayFillRegion(buffer, flags);
                    break;
                case EmfPlusRecordType.FillPath:
                    PlayFillPath(buffer, flags);
                    break;
                case EmfPlusRecordType.DrawPath:
                    PlayDrawPath(buffer, flags);
                    break;
                case EmfPlusRecordType.FillClosedCurve:
                    PlayFillClosedCurve(buffer, flags);
                    break;
                case EmfPlusRecordType.DrawClosedCurve:
                    PlayDrawClosedCurve(buffer, flags);
                    break;
                case EmfPlusRecordType.DrawCurve:
                    PlayDrawCurve(buffer, flags);
                    break;
                case EmfPlusRecordType.DrawBeziers:
                    PlayDrawBeziers(buffer, flags);
                    break;
                case EmfPlusRecordType.DrawImage:
                    PlayDrawImage(buffer, flags);
                    break;
                case EmfPlusRecordType.DrawImagePoints:
                    PlayDrawImagePoints(buffer, flags);
                    break;
                case EmfPlusRecordType.DrawString:
                    PlayDrawString(buffer, flags);
                    break;
                case EmfPlusRecordType.SetRenderingOrigin:
                    PlaySetRenderingOrigin(buffer);
                    break;
                case EmfPlusRecordType.SetTextRenderingHint:
                    PlaySetTextRenderingHint(flags);
                    break;
                // These quality and hint records are consumed and have no effect on the output.
                case EmfPlusRecordType.SetAntiAliasMode:
                case EmfPlusRecordType.SetTextContrast:
                case EmfPlusRecordType.SetInterpolationMode:
                case EmfPlusRecordType.SetPixelOffsetMode:
                case EmfPlusRecordType.SetCompositingMode:
                case EmfPlusRecordType.SetCompositingQuality:
                    break;
                case EmfPlusRecordType.Save:
                    PlaySave(buffer);
                    break;
                case EmfPlusRecordType.Restore:
                    PlayRestore(buffer);
                    break;
                case EmfPlusRecordType.BeginContainer:
                    PlayBeginContainer(buffer, flags);
                    break;
                case EmfPlusRecordType.BeginContainerNoParams:
                    PlayBeginContainerNoParams(buffer);
                    break;
                case EmfPlusRecordType.EndContainer:
                    PlayEndContainer(buffer);
                    break;
                case EmfPlusRecordType.SetWorldTransform:
                    PlaySetWorldTransform(buffer);
                    break;
                case EmfPlusRecordType.ResetWorldTransform:
                    PlayResetWorldTransform(buffer);
                    break;
                case EmfPlusRecordType.MultiplyWorldTransform:
                    PlayMultiplyWorldTransform(buffer, flags);
                    break;
                case EmfPlusRecordType.TranslateWorldTransform:
                    PlayTranslateWorldTransform(buffer, flags);
                    break;
                case EmfPlusRecordType.ScaleWorldTransform:
                    PlayScaleWorldTransform(buffer, flags);
                    break;
                case EmfPlusRecordType.RotateWorldTransform:
                    PlayRotateWorldTransform(buffer, flags);
                    break;
                // The page transform is applied only while oyi().wiv() returns false.
                // oyi().wij(true) is called before playing it, so further SetPageTransform records
                // are ignored unless wiv reports false again.
                case EmfPlusRecordType.SetPageTransform:
                    if (!oyi().wiv())
                    {
                        oyi().wij(true);
                        PlaySetPageTransform(buffer, flags);
                    }
                    break;
                case EmfPlusRecordType.ResetClip:
                    PlayResetClip(buffer);
                    break;
                case EmfPlusRecordType.SetClipRect:
                    PlaySetClipRect(buffer, flags);
                    break;
                case EmfPlusRecordType.SetClipPath:
                    PlaySetClipPath(buffer, flags);
                    break;
                case EmfPlusRecordType.SetClipRegion:
                    PlaySetClipRegion(buffer, flags);
                    break;
                case EmfPlusRecordType.OffsetClip:
                    PlayOffsetClip(buffer);
                    break;
                case EmfPlusRecordType.DrawDriverString:
                    PlayDrawDriverString(buffer, flags);
                    break;
                // Record types without a case go to __n6b51d431df5d7f141cbececc. If it returns
                // false, the thrown exception is swallowed by the catch below, so an unknown
                // record never stops playback.
                default:
                    if (!__n6b51d431df5d7f141cbececc(recordType, flags, dataSize, data, callbackData))
                    {
                        throw new Exception(PdfNamedAction.b("", 13));
                    }
                    break;
            }
        }
        catch
        {
        }
        return true;
    }

    /// <summary>
    /// Applies the header-derived unit oyp() only when it differs from Display, and the value oyn()
    /// only when it differs from 1. A header with the defaults changes nothing on the device.
    /// </summary>
    private void PlayHeader()
    {
        if (oyp() != GraphicsUnit.Display)
        {
            oyi().wij(oyp());
        }
        if (oyn() != 1f)
        {
            oyi().wif(oyn());
        }
    }

    /// <summary>
    /// Reads the leading four-int rectangle and fits it to a target size. When oyi().wiw() is true
    /// the target is the rectangle itself; otherwise it is the size of oyi().win(). CompleteHeader
    /// runs in every non-throwing path.
    /// </summary>
    private void PlayEmfHeader(byte[] data)
    {
        if (data == null)
        {
            throw new ArgumentNullException(PdfNamedAction.b("", 3));
        }
        int offset = 0;
        Rectangle bounds = ReadRectangle(data, ref offset);
        PointF origin = bounds.Location;
        // A bounds rectangle not at the origin is widened by one unit per axis and moved to zero,
        // so the scale below is computed against a zero-based frame. Example: (5,5,200,100)
        // becomes (0,0,201,101).
        if (origin != PointF.Empty)
        {
            bounds.Width += 1;
            bounds.Height += 1;
            bounds.Location = Point.Empty;
        }
        SizeF size;
        if (oyi().wiw())
        {
            size = bounds.Size;
        }
        else
        {
            size = oyi().win().Size;
        }
        // Continuing the example with a target of 400x200: scaleX is 400/201, about 1.99. For
        // scaleY the test is 200+5 against 101, so scaleY is 200/101, about 1.98. With an empty
        // origin and bounds of 200x100 the result is exactly (2,2).
        float scaleX = size.Width == bounds.Width ? 1f : size.Width / bounds.Width;
        float scaleY = size.Height + origin.Y == bounds.Height ? 1f : size.Height / bounds.Height;
        PointF translation = PointF.Empty;
        // Negative origin coordinates shrink the target by that amount before dividing. For every
        // non-empty origin, the translation is the negated origin plus 2, so an origin of (5,5)
        // gives (-3,-3).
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
        // The translation and scale reach the device only when neither origin coordinate is
        // negative. A header at (-10,-5) computes a scale but never applies it.
        if (origin.X >= 0f && origin.Y >= 0f)
        {
            oyi().wif(translation, new SizeF(scaleX, scaleY));
        }
        // Runs oyi().wjj() after the header values are set. PlayEndOfFile issues the matching
        // oyi().wjk().
        CompleteHeader();
    }

    private void CompleteHeader()
    {
        oyi().wjj();
    }

    private void PlayEndOfFile()
    {
        oyi().wjk();
    }

    /// <summary>
    /// Skipped entirely when oyi().wiw() is true, matching PlayEndContainer. The data holds two
    /// rectangles read with the oxz size (destination, then source), followed by an int stack
    /// index. The container returned by oyi().wif is passed to Objects under that index for
    /// PlayEndContainer to retrieve.
    /// </summary>
    private void PlayBeginContainer(byte[] data, int flags)
    {
        if (oyi().wiw())
        {
            return;
        }
        if (data == null)
        {
            throw new ArgumentNullException(PdfNamedAction.b("", 18));
        }
        int offset = 0;
        int floatSize = MetafilePlayerBase.oxz;
        RectangleF destination = ReadRectangleF(data, ref offset, floatSize);
        RectangleF source = ReadRectangleF(data, ref offset, floatSize);
        // The whole flags word is cast, not just a masked field, so the unit is taken from every
        // flag bit.
        GraphicsUnit unit = (GraphicsUnit)flags;
        GraphicsContainer container = oyi().wif(destination, source, unit);
        int stackIndex = BitConverter.ToInt32(data, offset);
        Objects.__nd4735e3a265e16eee03f5971(stackIndex, (object)container);
    }

    /// <summary>
    /// Unlike PlayBeginContainer, this one does not check oyi().wiw(). It always creates the
    /// container and passes it to Objects under the stack index stored at offset 0.
    /// </summary>
    private void PlayBeginContainerNoParams(byte[] data)
    {
        if (data == null)
        {
            throw new ArgumentNullException(PdfNamedAction.b("", 9));
        }
        GraphicsContainer container = oyi().wje();
        int stackIndex = BitConverter.ToInt32(data, 0);
        Objects.__nd4735e3a265e16eee03f5971(stackIndex, (object)container);
    }

    /// <summary>
    /// The record carries one colour in the byte order that ReadColor decodes.
    /// </summary>
    private void PlayClear(byte[] data)
    {
        if (data == null)
        {
            throw new ArgumentNullException(PdfNamedAction.b("", 2));
        }
        int offset = 0;
        Color color = ReadColor(data, ref offset);
        oyi().wif(color);
    }

    /// <summary>
    /// The pen id comes from the low byte of flags. If that slot is empty or holds something other
    /// than a Pen, nothing is drawn. Both angles are always read with the oxz size. Only the
    /// rectangle after them follows the coordinate size chosen by bit 0x4000 of flags.
    /// </summary>
    private void PlayDrawArc(byte[] data, int flags)
    {
        if (data == null)
        {
            throw new ArgumentNullException(PdfNamedAction.b("", 9));
        }
        Pen pen = Objects.uiz(GetObjectId(flags)) as Pen;
        if (pen == null)
        {
            return;
        }
        int size = MetafilePlayerBase.oxz;
        int offset = 0;
        float startAngle = __n4a44dc15364204a80fe80e90(data, offset, size);
        offset += size;
        float sweepAngle = __n4a44dc15364204a80fe80e90(data, offset, size);
        offset += size;
        size = GetCoordinateSize(flags);
        RectangleF rect = ReadRectangleF(data, ref offset, size);
        oyi().wij(pen, rect, startAngle, sweepAngle);
    }

    /// <summary>
    /// An int point count comes first, then count points whose size follows bit 0x4000 of flags.
    /// ReadPoints rejects a count larger than the remaining bytes can hold.
    /// </summary>
    private void PlayDrawBeziers(byte[] data, int flags)
    {
        if (data == null)
        {
            throw new ArgumentNullException(PdfNamedAction.b("", 13));
        }
        Pen pen = Objects.uiz(GetObjectId(flags)) as Pen;
        if (pen == null)
        {
            return;
        }
        int offset = 0;
        int count = BitConverter.ToInt32(data, offset);
        offset += MetafilePlayerBase.oxx;
        PointF[] points = ReadPoints(data, ref offset, count, GetCoordinateSize(flags));
        oyi().wil(pen, points);
    }

    /// <summary>
    /// There is no null check on data and no check on the pen, so a missing pen is passed on as
    /// null. The tension is read with the oxx size, and the fill mode is fixed at Winding rather
    /// than taken from flags.
    /// </summary>
    private void PlayDrawClosedCurve(byte[] data, int flags)
    {
        Pen pen = Objects.uiz(GetObjectId(flags)) as Pen;
        int offset = 0;
        float tension = __n4a44dc15364204a80fe80e90(data, offset, MetafilePlayerBase.oxx);
        offset += MetafilePlayerBase.oxx;
        int count = BitConverter.ToInt32(data, offset);
        offset += MetafilePlayerBase.oxx;
        PointF[] points = ReadPoints(data, ref offset, count, GetCoordinateSize(flags));
        LanvoDex.Graphics.PdfFillMode fillMode = LanvoDex.Graphics.PdfFillMode.Winding;
        oyi().wif(pen, points, tension, fillMode);
    }

    /// <summary>
    /// Layout: tension, segment offset, one skipped int, point count, then the points. The segment
    /// offset is truncated to int, and the number of segments is passed as 1.
    /// </summary>
    private void PlayDrawCurve(byte[] data, int flags)
    {
        if (data == null)
        {
            throw new ArgumentNullException(PdfNamedAction.b("", 12));
        }
        Pen pen = Objects.uiz(GetObjectId(flags)) as Pen;
        int offset = 0;
        float tension = __n4a44dc15364204a80fe80e90(data, offset, MetafilePlayerBase.oxx);
        offset += MetafilePlayerBase.oxx;
        float segmentOffset = __n4a44dc15364204a80fe80e90(data, offset, MetafilePlayerBase.oxx);
        offset += MetafilePlayerBase.oxx;
        offset += MetafilePlayerBase.oxx;
        int count = BitConverter.ToInt32(data, offset);
        offset += MetafilePlayerBase.oxx;
        PointF[] points = ReadPoints(data, ref offset, count, GetCoordinateSize(flags));
        PointF[] capPoints = null;
        // The cap points come from whichever pen ReadPen parsed last, which need not be the pen
        // used by this record.
        if (customEndCapPath != null)
        {
            capPoints = customEndCapPath.PathPoints;
        }
        oyi().wif(pen, points, capPoints, (int)segmentOffset, 1, tension);
    }

    private void PlayDrawEllipse(byte[] data, int flags)
    {
        if (data == null)
        {
            throw new ArgumentNullException(PdfNamedAction.b("", 15));
        }
        Pen pen = Objects.uiz(GetObjectId(flags)) as Pen;
        if (pen == null)
        {
            return;
        }
        int offset = 0;
        RectangleF rect = ReadRectangleF(data, ref offset, GetCoordinateSize(flags));
        oyi().wif(pen, rect);
    }

    /// <summary>
    /// The first int (the image attributes id) is skipped. Then come the source unit, a source
    /// rectangle always read with the oxz size, and a destination rectangle sized by flags. When
    /// EncodeImage returns a stream, a re-decoded copy is drawn and disposed along with the stream;
    /// the table's image is left untouched.
    /// </summary>
    private void PlayDrawImage(byte[] data, int flags)
    {
        if (data == null)
        {
            throw new ArgumentNullException(PdfNamedAction.b("", 14));
        }
        Image image = Objects.uiz(GetObjectId(flags)) as Image;
        if (image == null)
        {
            return;
        }
        int offset = 0;
        int size = MetafilePlayerBase.oxx;
        offset += size;
        GraphicsUnit unit = (GraphicsUnit)BitConverter.ToInt32(data, offset);
        offset += size;
        size = MetafilePlayerBase.oxz;
        RectangleF source = ReadRectangleF(data, ref offset, size);
        size = GetCoordinateSize(flags);
        RectangleF destination = ReadRectangleF(data, ref offset, size);
        MemoryStream stream = EncodeImage(image);
        if (stream == null)
        {
            oyi().wif(image, destination, source, unit);
            return;
        }
        Image encoded = Image.FromStream(stream);
        oyi().wif(encoded, destination, source, unit);
        encoded.Dispose();
        stream.Dispose();
    }

    /// <summary>
    /// A negative attributes id means no attributes. Any other id whose slot is not an
    /// ImageAttributes also yields null. After the source rectangle, the int point count is
    /// followed by an advance of size, which at that point holds the oxz value, and then the
    /// destination points.
    /// </summary>
    private void PlayDrawImagePoints(byte[] data, int flags)
    {
        if (data == null)
        {
            throw new ArgumentNullException(PdfNamedAction.b("", 11));
        }
        Image image = Objects.uiz(GetObjectId(flags)) as Image;
        if (image == null)
        {
            return;
        }
        int offset = 0;
        int size = MetafilePlayerBase.oxx;
        int attributesId = BitConverter.ToInt32(data, offset);
        offset += size;
        ImageAttributes attributes = attributesId >= 0 ? Objects.uiz(attributesId) as ImageAttributes : null;
        GraphicsUnit unit = (GraphicsUnit)BitConverter.ToInt32(data, offset);
        offset += size;
        size = MetafilePlayerBase.oxz;
        RectangleF source = ReadRectangleF(data, ref offset, size);
        int count = BitConverter.ToInt32(data, offset);
        offset += size;
        size = GetCoordinateSize(flags);
        PointF[] points = ReadPoints(data, ref offset, count, size);
        MemoryStream stream = EncodeImage(image);
        if (stream == null)
        {
            oyi().wif(image, points, source, unit, attributes);
            return;
        }
        Image encoded = Image.FromStream(stream);
        oyi().wif(encoded, points, source, unit, attributes);
        encoded.Dispose();
        stream.Dispose();
    }

    /// <summary>
    /// An int count is followed by count points sized by flags. The pen is looked up by the low
    /// byte of flags.
    /// </summary>
    private void PlayDrawLines(byte[] data, int flags)
    {
        if (data == null)
        {
            throw new ArgumentNullException(PdfNamedAction.b("", 6));
        }
        Pen pen = Objects.uiz(GetObjectId(flags)) as Pen;
        if (pen == null)
        {
            return;
        }
        int offset = 0;
        int count = BitConverter.ToInt32(data, offset);
        offset += MetafilePlayerBase.oxx;
        PointF[] points = ReadPoints(data, ref offset, count, GetCoordinateSize(flags));
        oyi().wif(pen, points);
    }

    /// <summary>
    /// Two ids are used here: the pen id is the first int of the data, and the path id is the low
    /// byte of flags. If either slot holds the wrong type, the record is ignored.
    /// </summary>
    private void PlayDrawPath(byte[] data, int flags)
    {
        if (data == null)
        {
            throw new ArgumentNullException(PdfNamedAction.b("", 15));
        }
        int penId = BitConverter.ToInt32(data, 0);
        Pen pen = Objects.uiz(penId) as Pen;
        GraphicsPath path = Objects.uiz(GetObjectId(flags)) as GraphicsPath;
        if (pen == null || path == null)
        {
            return;
        }
        oyi().wif(pen, path);
    }

    /// <summary>
    /// Same layout as PlayDrawArc, with two angles read with the oxz size and then a rectangle
    /// sized by flags, but it draws through oyi().wif instead of oyi().wij.
    /// </summary>
    private void PlayDrawPie(byte[] data, int flags)
    {
        if (data == null)
        {
            throw new ArgumentNullException(PdfNamedAction.b("", 13));
        }
        Pen pen = Objects.uiz(GetObjectId(flags)) as Pen;
        if (pen == null)
        {
            return;
        }
        int offset = 0;
        int size = MetafilePlayerBase.oxz;
        float startAngle = __n4a44dc15364204a80fe80e90(data, offset, size);
        offset += size;
        float sweepAngle = __n4a44dc15364204a80fe80e90(data, offset, size);
        offset += size;
        size = GetCoordinateSize(flags);
        RectangleF rect = ReadRectangleF(data, ref offset, size);
        oyi().wif(pen, rect, startAngle, sweepAngle);
    }

    /// <summary>
    /// An int count is followed by that many rectangles sized by flags. A negative count makes the
    /// array allocation throw, and the catch in EnumerateRecord then drops the record.
    /// </summary>
    private void PlayDrawRects(byte[] data, int flags)
    {
        if (data == null)
        {
            throw new ArgumentNullException(PdfNamedAction.b("", 7));
        }
        Pen pen = Objects.uiz(GetObjectId(flags)) as Pen;
        if (pen == null)
        {
            return;
        }
        int offset = 0;
        int size = MetafilePlayerBase.oxx;
        int count = BitConverter.ToInt32(data, offset);
        offset += size;
        size = GetCoordinateSize(flags);
        RectangleF[] rects = new RectangleF[count];
        for (int i = 0; i < count; i++)
        {
            rects[i] = ReadRectangleF(data, ref offset, size);
        }
        oyi().wif(pen, rects);
    }

    /// <summary>
    /// Layout: a brush (an inline colour or an int id), the string format id, the text length in
    /// UTF-16 code units, a layout rectangle always read with the oxz size, then length*2 bytes of
    /// text. The font id is the low byte of flags. The code then may replace the font and shift the
    /// layout before choosing between path, formatted and plain drawing.
    /// </summary>
    private void PlayDrawString(byte[] data, int flags)
    {
        if (data == null)
        {
            throw new ArgumentNullException(PdfNamedAction.b("", 4));
        }
        int offset = 0;
        int floatSize = MetafilePlayerBase.oxz;
        bool useTextPath = false;
        Font font = Objects.uix(GetObjectId(flags));
        bool brushCreated;
        Brush brush = ReadBrush(data, ref offset, flags, out brushCreated);
        // Cleared before the font is resolved. GetInstalledFont calls oyi().wil(true) when it
        // returns a substitute, so the device sees whether this string ended up with an installed
        // font.
        oyi().wil(false);
        int formatId = BitConverter.ToInt32(data, offset);
        offset += MetafilePlayerBase.oxx;
        StringFormat format = formatId >= 0 ? Objects.uiz(formatId) as StringFormat : null;
        int length = BitConverter.ToInt32(data, offset);
        offset += MetafilePlayerBase.oxx;
        RectangleF layout = ReadRectangleF(data, ref offset, floatSize);
        string text = new string(System.Text.Encoding.Unicode.GetChars(data, offset, length * 2));

        // Runs only when ByteArrayItem.__ne7f6c011776e8db7cd330b54 accepts the text. If the
        // original font fails GetLineInFont for this text, a right-to-left format switches to a
        // new Font named by PdfNamedAction.b("", 4) with the same size and style. Without
        // right-to-left, a font whose lower-cased name equals that string is first looked up with
        // GetInstalledFont. Each switch moves layout.Y by AdjustBaseline so the baseline stays in
        // place.
        if (ByteArrayItem.__ne7f6c011776e8db7cd330b54(text))
        {
            LanvoDex.Graphics.PdfFontBase pdfFont = new LanvoDex.Graphics.PdfTrueTypeFont(font);
            if (!pdfFont.GetLineInFont(text))
            {
                if (format != null && (format.FormatFlags & StringFormatFlags.DirectionRightToLeft) != 0)
                {
                    Font original = font.Clone() as Font;
                    font = new Font(PdfNamedAction.b("", 4), font.Size, font.Style);
                    AdjustBaseline(original, font, ref layout);
                    original.Dispose();
                }
                else if (font.Name.ToLower().Equals(PdfNamedAction.b("", 4)))
                {
                    Font installed = GetInstalledFont(font);
                    if (installed != null)
                    {
                        font = installed;
                    }
                    else
                    {
                        Font original = font.Clone() as Font;
                        font = new Font(PdfNamedAction.b("", 4), font.Size, font.Style);
                        AdjustBaseline(original, font, ref layout);
                        original.Dispose();
                    }
                }
            }
            // Set only inside this branch. When the text has any character in U+0900..U+097F, it
            // is drawn further down as a filled GraphicsPath instead of through the text call.
            useTextPath = ContainsDevanagari(text);
        }

        // A second lookup by the same name comparison, run for every string. When no installed
        // font matches, a replacement is made, the baseline is realigned, and both widths are
        // measured with MeasureText.
        if (font.Name.ToLower().Equals(PdfNamedAction.b("", 4)))
        {
            Font installed = GetInstalledFont(font);
            if (installed != null)
            {
                font = installed;
            }
            else
            {
                Font original = font.Clone() as Font;
                try
                {
                    font = new Font(PdfNamedAction.b("", 4), font.Size, font.Style);
                    AdjustBaseline(original, font, ref layout);
                    SizeF originalSize = MeasureText(text, original, null);
                    SizeF newSize = MeasureText(text, font, null);
                    // For bold text whose replacement is more than 0.75 wider, emSize is lowered
                    // in 0.01 steps until the gap drops below 0.75. Example: original 50.0 wide
                    // and replacement 51.2 wide; the font shrinks step by step until it measures
                    // under 50.75.
                    if ((font.Style & FontStyle.Bold) == FontStyle.Bold && newSize.Width - originalSize.Width > 0.75)
                    {
                        float emSize = font.Size;
                        while (newSize.Width - originalSize.Width >= 0.75)
                        {
                            emSize -= 0.01f;
                            font = new Font(font.Name, emSize, font.Style);
                            newSize = MeasureText(text, font, null);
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

        // Three outcomes: Devanagari text becomes a filled path. A string format with a non-NaN
        // layout uses the formatted call. Otherwise a font and a non-NaN layout use the plain
        // call. If none applies, nothing is drawn.
        if (useTextPath)
        {
            GraphicsPath path = new GraphicsPath();
            path.AddString(text, font.FontFamily, (int)font.Style, font.Size, layout, format);
            oyi().wif(brush, path);
            path.Dispose();
        }
        else if (format != null && font != null && IsValidRectangle(layout))
        {
            oyi().wif(text, font, brush, layout, format);
        }
        else if (font != null && IsValidRectangle(layout))
        {
            // Only a zero-size layout with the matched font name gets this resize. measured and
            // lineGap stay fixed from the starting font, and only pdfSize is recomputed as the
            // font grows by 0.5. Example: GDI+ height 20 and font.Height 18 give lineGap 2 and a
            // target of 18. A PDF height of 16.5 grows until it reaches 18.
            if (layout.Width == 0f && layout.Height == 0f && font.Name.ToLower().Equals(PdfNamedAction.b("", 4)))
            {
                using (Bitmap bitmap = new Bitmap(1, 1))
                {
                    using (Graphics graphics = Graphics.FromImage(bitmap))
                    {
                        SizeF measured = graphics.MeasureString(text, font);
                        SizeF pdfSize = new LanvoDex.Graphics.PdfTrueTypeFont(font).MeasureString(text);
                        float lineGap = measured.Height - font.Height;
                        while (measured.Height - lineGap > pdfSize.Height)
                        {
                            float emSize = font.Size + 0.5f;
                            font = new Font(font.Name, emSize, font.Style);
                            pdfSize = new LanvoDex.Graphics.PdfTrueTypeFont(font).MeasureString(text);
                        }
                    }
                }
            }
            oyi().wif(text, font, brush, layout);
        }

        // Only a SolidBrush built from an inline colour is disposed here. Brushes looked up in the
        // object table stay owned by the table.
        if (brushCreated)
        {
            brush.Dispose();
            brush = null;
        }
    }

    /// <summary>
    /// Searches the oyi().wiz() dictionary first with the lower-cased original name plus the suffix
    /// from oyi().wij(style), then with the bare name. No match returns null. On a match, the font
    /// uses the first family of that entry's PrivateFontCollection, and oyi().wil(true) records
    /// that a substitute was used.
    /// </summary>
    private Font GetInstalledFont(Font font)
    {
        string name = font.OriginalFontName.ToLowerInvariant();
        string styledName = string.Concat(name, oyi().wij(font.Style));
        string key = null;
        if (oyi().wiz().Count > 0 && oyi().wiz().ContainsKey(styledName))
        {
            key = styledName;
        }
        else if (oyi().wiz().Count > 0 && oyi().wiz().ContainsKey(name))
        {
            key = name;
        }
        if (key == null)
        {
            return null;
        }
        FontEntry2 entry = oyi().wiz()[key];
        PrivateFontCollection fonts = entry.aill();
        Font result = new Font(fonts.Families[0], font.Size, font.Style);
        oyi().wil(true);
        return result;
    }

    /// <summary>
    /// Measures one character range spanning the whole text on a 1x1 bitmap at 96 dpi in point
    /// units, inside a practically unbounded layout. The left offset is added twice to the width:
    /// bounds of X=1.5 and Width=40 return 43. Empty or null text returns SizeF.Empty. A
    /// caller-supplied format keeps the measurable range set here.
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
                regions[0].Dispose();
            }
        }
        // Only the format created locally by CreateMeasureFormat is disposed. A format passed in
        // by the caller is left to the caller.
        if (ownsFormat)
        {
            format.Dispose();
        }
        return bounds.Size;
    }

    /// <summary>
    /// Starts from GenericTypographic so no padding is added. Trailing spaces are counted and
    /// clipping is turned off, so the measured region covers the full string.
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
    /// Moves layout.Y by the difference between Height*(wkd/wkm) for the original and the
    /// replacement PdfTrueTypeFont. Example: an original of 12 with ratio 0.8 gives 9.6, and a
    /// replacement of 12 with ratio 0.75 gives 9, so Y grows by 0.6.
    /// </summary>
    private void AdjustBaseline(Font original, Font replacement, ref RectangleF layout)
    {
        LanvoDex.Graphics.PdfFontBase originalFont = new LanvoDex.Graphics.PdfTrueTypeFont(original);
        LanvoDex.Graphics.PdfFontBase replacementFont = new LanvoDex.Graphics.PdfTrueTypeFont(replacement);
        layout.Y += originalFont.Height * (originalFont.Metrics.wkd / originalFont.Metrics.wkm)
            - replacementFont.Height * (replacementFont.Metrics.wkd / replacementFont.Metrics.wkm);
    }

    /// <summary>
    /// After the brush, two ints are skipped and then the glyph count is read. The count UTF-16
    /// chars follow, then one point per glyph read with the oxz size. Each glyph is drawn on its
    /// own as a one-character string in a zero-size layout whose top is raised by the font's size
    /// in points. data and font are not null-checked.
    /// </summary>
    private void PlayDrawDriverString(byte[] data, int flags)
    {
        Font font = Objects.uix(GetObjectId(flags));
        int offset = 0;
        int floatSize = MetafilePlayerBase.oxz;
        bool brushCreated;
        Brush brush = ReadBrush(data, ref offset, flags, out brushCreated);
        offset += MetafilePlayerBase.oxx;
        offset += MetafilePlayerBase.oxx;
        int count = BitConverter.ToInt32(data, offset);
        offset += MetafilePlayerBase.oxx;
        char[] glyphs = System.Text.Encoding.Unicode.GetChars(data, offset, count * 2);
        offset += count * 2;
        foreach (char glyph in glyphs)
        {
            PointF position = ReadPoint(data, ref offset, floatSize);
            RectangleF layout = new RectangleF(position.X, position.Y - font.SizeInPoints, 0f, 0f);
            oyi().wif(glyph.ToString(), font, brush, layout);
        }
        if (brushCreated)
        {
            brush.Dispose();
            brush = null;
        }
    }

    /// <summary>
    /// Skipped when oyi().wiw() is true, mirroring PlayBeginContainer. The object from Objects.uja
    /// under the stack index is cast to GraphicsContainer, so any other object is passed on as
    /// null.
    /// </summary>
    private void PlayEndContainer(byte[] data)
    {
        if (oyi().wiw())
        {
            return;
        }
        if (data == null)
        {
            throw new ArgumentNullException(PdfNamedAction.b("", 18));
        }
        int stackIndex = BitConverter.ToInt32(data, 0);
        GraphicsContainer container = Objects.uja(stackIndex) as GraphicsContainer;
        oyi().wif(container);
    }

    /// <summary>
    /// The fill mode comes from bit 0x2000 of flags. The tension is read with the oxz size, then
    /// the int count and points sized by flags.
    /// </summary>
    private void PlayFillClosedCurve(byte[] data, int flags)
    {
        FillMode fillMode = GetFillMode(flags);
        int offset = 0;
        Brush brush = ReadBrush(data, ref offset, flags);
        float tension = __n4a44dc15364204a80fe80e90(data, offset, MetafilePlayerBase.oxz);
        offset += MetafilePlayerBase.oxz;
        int count = BitConverter.ToInt32(data, offset);
        offset += MetafilePlayerBase.oxx;
        int size = GetCoordinateSize(flags);
        PointF[] points = ReadPoints(data, ref offset, count, size);
        oyi().wif(brush, points, fillMode, tension);
    }

    /// <summary>
    /// The brush is read first, as an inline colour or an id, and the rectangle sized by flags
    /// follows it.
    /// </summary>
    private void PlayFillEllipse(byte[] data, int flags)
    {
        if (data == null)
        {
            throw new ArgumentNullException(PdfNamedAction.b("", 9));
        }
        int offset = 0;
        Brush brush = ReadBrush(data, ref offset, flags);
        int size = GetCoordinateSize(flags);
        RectangleF rect = ReadRectangleF(data, ref offset, size);
        oyi().wif(brush, rect);
    }

    /// <summary>
    /// The brush is read before the path check, so an inline colour still yields a SolidBrush when
    /// the path id is missing.
    /// </summary>
    private void PlayFillPath(byte[] data, int flags)
    {
        if (data == null)
        {
            throw new ArgumentNullException(PdfNamedAction.b("", 18));
        }
        GraphicsPath path = Objects.uiz(GetObjectId(flags)) as GraphicsPath;
        int offset = 0;
        Brush brush = ReadBrush(data, ref offset, flags);
        if (path == null)
        {
            return;
        }
        oyi().wif(brush, path);
    }

    /// <summary>
    /// Same layout as the pen-based pie record, with two oxz-sized angles and then the rectangle,
    /// but the brush comes first and the rectangle is passed as four separate values.
    /// </summary>
    private void PlayFillPie(byte[] data, int flags)
    {
        if (data == null)
        {
            throw new ArgumentNullException(PdfNamedAction.b("", 16));
        }
        int offset = 0;
        Brush brush = ReadBrush(data, ref offset, flags);
        int size = MetafilePlayerBase.oxz;
        float startAngle = __n4a44dc15364204a80fe80e90(data, offset, size);
        offset += size;
        float sweepAngle = __n4a44dc15364204a80fe80e90(data, offset, size);
        offset += size;
        size = GetCoordinateSize(flags);
        RectangleF rect = ReadRectangleF(data, ref offset, size);
        oyi().wif(brush, rect.X, rect.Y, rect.Width, rect.Height, startAngle, sweepAngle);
    }

    /// <summary>
    /// After the brush come an int count and count points sized by flags. The fill mode bit in
    /// flags is not read here.
    /// </summary>
    private void PlayFillPolygon(byte[] data, int flags)
    {
        if (data == null)
        {
            throw new ArgumentNullException(PdfNamedAction.b("", 10));
        }
        int offset = 0;
        Brush brush = ReadBrush(data, ref offset, flags);
        int size = MetafilePlayerBase.oxx;
        int count = BitConverter.ToInt32(data, offset);
        offset += size;
        size = GetCoordinateSize(flags);
        PointF[] points = ReadPoints(data, ref offset, count, size);
        oyi().wif(brush, points);
    }

    /// <summary>
    /// While firstRectFill is true, rectangles are drawn only for a SolidBrush with none of R, G or
    /// B equal to 255. Any other first fill, such as pure white, red (255,0,0) or a non-solid
    /// brush, is dropped and clears the flag. A first fill of (200,10,10) is drawn and leaves the
    /// flag set, so the next fill is checked again.
    /// </summary>
    private void PlayFillRects(byte[] data, int flags)
    {
        if (data == null)
        {
            throw new ArgumentNullException(PdfNamedAction.b("", 9));
        }
        int offset = 0;
        Brush brush = ReadBrush(data, ref offset, flags);
        int size = MetafilePlayerBase.oxx;
        int count = BitConverter.ToInt32(data, offset);
        offset += size;
        size = GetCoordinateSize(flags);
        RectangleF[] rects = new RectangleF[count];
        for (int i = 0; i < count; i++)
        {
            rects[i] = ReadRectangleF(data, ref offset, size);
        }
        if (!firstRectFill)
        {
            oyi().wif(brush, rects);
            return;
        }
        SolidBrush solidBrush = brush as SolidBrush;
        if (solidBrush != null && solidBrush.Color.R != 255 && solidBrush.Color.G != 255 && solidBrush.Color.B != 255)
        {
            oyi().wif(brush, rects);
            return;
        }
        firstRectFill = false;
    }

    /// <summary>
    /// The brush is read before the region lookup. A missing or non-Region slot draws nothing.
    /// </summary>
    private void PlayFillRegion(byte[] data, int flags)
    {
        if (data == null)
        {
            throw new ArgumentNullException(PdfNamedAction.b("", 5));
        }
        int offset = 0;
        Brush brush = ReadBrush(data, ref offset, flags);
        Region region = Objects.uiz(GetObjectId(flags)) as Region;
        if (region == null)
        {
            return;
        }
        oyi().wif(brush, region);
    }

    /// <summary>
    /// Reads six matrix values with the oxz size and combines them in the order chosen by bit
    /// 0x2000 of flags.
    /// </summary>
    private void PlayMultiplyWorldTransform(byte[] data, int flags)
    {
        if (data == null)
        {
            throw new ArgumentNullException(PdfNamedAction.b("", 13));
        }
        int offset = 0;
        Matrix matrix = ReadMatrix(data, ref offset, MetafilePlayerBase.oxz);
        MatrixOrder order = GetMatrixOrder(flags);
        oyi().wif(matrix, order);
    }

    /// <summary>
    /// The object type is the high byte of flags, kept in place and not shifted, and the id is the
    /// low byte. Example: flags 0x0203 gives type value 0x0200 and id 3. A type outside the switch,
    /// or a reader returning null, leaves the table entry unchanged.
    /// </summary>
    private void PlayObject(byte[] data, int flags)
    {
        if (data == null)
        {
            throw new ArgumentNullException(PdfNamedAction.b("", 14));
        }
        Metafiles.ObjectType type = (Metafiles.ObjectType)(flags & 0xFF00);
        int objectId = GetObjectId(flags);
        int offset = 0;
        object value = null;
        switch (type)
        {
            case Metafiles.ObjectType.Brush:
                value = ReadBrushObject(data, ref offset);
                break;
            case Metafiles.ObjectType.Pen:
                value = ReadPen(data, ref offset);
                break;
            case Metafiles.ObjectType.Path:
                value = ReadPath(data, ref offset);
                break;
            case Metafiles.ObjectType.Region:
                value = ReadRegion(data, ref offset);
                break;
            case Metafiles.ObjectType.Image:
                value = ReadImage(data, ref offset);
                break;
            case Metafiles.ObjectType.Font:
                value = ReadFont(data, ref offset);
                break;
            case Metafiles.ObjectType.StringFormat:
                value = ReadStringFormat(data, ref offset);
                break;
        }
        if (value != null)
        {
            Objects.uiy(objectId, value);
        }
    }

    /// <summary>
    /// Reads two oxz-sized offsets, dx then dy, and passes them on.
    /// </summary>
    private void PlayOffsetClip(byte[] data)
    {
        if (data == null)
        {
            throw new ArgumentNullException(PdfNamedAction.b("", 12));
        }
        int offset = 0;
        int size = MetafilePlayerBase.oxz;
        float dx = __n4a44dc15364204a80fe80e90(data, offset, size);
        offset += size;
        float dy = __n4a44dc15364204a80fe80e90(data, offset, size);
        oyi().wif(dx, dy);
    }

    /// <summary>
    /// The data is only null-checked. The record carries no values beyond the call it triggers.
    /// </summary>
    private void PlayResetClip(byte[] data)
    {
        if (data == null)
        {
            throw new ArgumentNullException(PdfNamedAction.b("", 16));
        }
        oyi().wjf();
    }

    private void PlayResetWorldTransform(byte[] data)
    {
        if (data == null)
        {
            throw new ArgumentNullException(PdfNamedAction.b("", 4));
        }
        oyi().wjg();
    }

    /// <summary>
    /// Retrieves the object stored by PlaySave under the same stack index. If that slot holds
    /// anything other than a GraphicsState, null is passed on.
    /// </summary>
    private void PlayRestore(byte[] data)
    {
        if (data == null)
        {
            throw new ArgumentNullException(PdfNamedAction.b("", 4));
        }
        int stackIndex = BitConverter.ToInt32(data, 0);
        GraphicsState state = Objects.uja(stackIndex) as GraphicsState;
        oyi().wif(state);
    }

    /// <summary>
    /// Reads one oxz-sized angle from offset 0. The order comes from bit 0x2000 of flags.
    /// </summary>
    private void PlayRotateWorldTransform(byte[] data, int flags)
    {
        if (data == null)
        {
            throw new ArgumentNullException(PdfNamedAction.b("", 1));
        }
        float angle = __n4a44dc15364204a80fe80e90(data, 0, MetafilePlayerBase.oxz);
        MatrixOrder order = GetMatrixOrder(flags);
        oyi().wif(angle, order);
    }

    /// <summary>
    /// Stores the value of oyi().wjh() under the stack index at offset 0, for PlayRestore to pick
    /// up later.
    /// </summary>
    private void PlaySave(byte[] data)
    {
        if (data == null)
        {
            throw new ArgumentNullException(PdfNamedAction.b("", 16));
        }
        int stackIndex = BitConverter.ToInt32(data, 0);
        Objects.__nd4735e3a265e16eee03f5971(stackIndex, (object)oyi().wjh());
    }

    /// <summary>
    /// Reads two oxz-sized factors, x then y. The order comes from bit 0x2000 of flags.
    /// </summary>
    private void PlayScaleWorldTransform(byte[] data, int flags)
    {
        if (data == null)
        {
            throw new ArgumentNullException(PdfNamedAction.b("", 7));
        }
        int offset = 0;
        int size = MetafilePlayerBase.oxz;
        float scaleX = __n4a44dc15364204a80fe80e90(data, offset, size);
        offset += size;
        float scaleY = __n4a44dc15364204a80fe80e90(data, offset, size);
        MatrixOrder order = GetMatrixOrder(flags);
        oyi().wij(scaleX, scaleY, order);
    }

    /// <summary>
    /// The combine mode comes from bits 8 to 15 of flags, and the path id from the low byte.
    /// </summary>
    private void PlaySetClipPath(byte[] data, int flags)
    {
        if (data == null)
        {
            throw new ArgumentNullException(PdfNamedAction.b("", 8));
        }
        CombineMode mode = GetCombineMode(flags);
        GraphicsPath path = Objects.uiz(GetObjectId(flags)) as GraphicsPath;
        using (path)
        {
            if (path != null)
            {
                oyi().wif(path, mode);
            }
        }
    }

    /// <summary>
    /// The rectangle is always read with the oxz size, whatever bit 0x4000 of flags holds.
    /// </summary>
    private void PlaySetClipRect(byte[] data, int flags)
    {
        if (data == null)
        {
            throw new ArgumentNullException(PdfNamedAction.b("", 0));
        }
        int offset = 0;
        RectangleF rect = ReadRectangleF(data, ref offset, MetafilePlayerBase.oxz);
        CombineMode mode = GetCombineMode(flags);
        oyi().wif(rect, mode);
    }

    /// <summary>
    /// Regions that are missing, or empty when tested against Objects.uix(), are skipped, so they
    /// never change the clip.
    /// </summary>
    private void PlaySetClipRegion(byte[] data, int flags)
    {
        if (data == null)
        {
            throw new ArgumentNullException(PdfNamedAction.b("", 13));
        }
        CombineMode mode = GetCombineMode(flags);
        Region region = Objects.uiz(GetObjectId(flags)) as Region;
        if (region == null || region.IsEmpty(Objects.uix()))
        {
            return;
        }
        oyi().wif(region, mode);
    }

    /// <summary>
    /// The unit is the whole flags word and the scale is the first float. World units change
    /// nothing. Point is kept and every other unit becomes Pixel. The value passed on is
    /// oyi().wir() times the scale, so Millimeter with scale 2 becomes Pixel with wir()*2.
    /// </summary>
    private void PlaySetPageTransform(byte[] data, int flags)
    {
        if (data == null)
        {
            throw new ArgumentNullException(PdfNamedAction.b("", 13));
        }
        GraphicsUnit unit = (GraphicsUnit)flags;
        float scale = BitConverter.ToSingle(data, 0);
        if (unit == GraphicsUnit.World)
        {
            return;
        }
        GraphicsDevice device = oyi();
        device.wij(unit == GraphicsUnit.Point ? unit : GraphicsUnit.Pixel);
        oyi().wif(oyi().wir() * scale);
    }

    /// <summary>
    /// Reads two ints, x then y, so the origin has whole-unit precision.
    /// </summary>
    private void PlaySetRenderingOrigin(byte[] data)
    {
        if (data == null)
        {
            throw new ArgumentNullException(PdfNamedAction.b("", 17));
        }
        int offset = 0;
        int x = BitConverter.ToInt32(data, offset);
        offset += MetafilePlayerBase.oxx;
        int y = BitConverter.ToInt32(data, offset);
        oyi().wif(new Point(x, y));
    }

    /// <summary>
    /// The hint is the whole flags word, cast directly.
    /// </summary>
    private void PlaySetTextRenderingHint(int flags)
    {
        TextRenderingHint hint = (TextRenderingHint)flags;
        oyi().wio().TextRenderingHint = hint;
    }

    /// <summary>
    /// There is no null check; a null buffer throws inside ReadMatrix and is swallowed by
    /// EnumerateRecord.
    /// </summary>
    private void PlaySetWorldTransform(byte[] data)
    {
        int offset = 0;
        Matrix matrix = ReadMatrix(data, ref offset, MetafilePlayerBase.oxz);
        oyi().wij(matrix);
    }

    private void PlayTranslateWorldTransform(byte[] data, int flags)
    {
        if (data == null)
        {
            throw new ArgumentNullException(PdfNamedAction.b("", 3));
        }
        int offset = 0;
        int size = MetafilePlayerBase.oxz;
        float dx = __n4a44dc15364204a80fe80e90(data, offset, size);
        offset += size;
        float dy = __n4a44dc15364204a80fe80e90(data, offset, size);
        MatrixOrder order = GetMatrixOrder(flags);
        oyi().wif(dx, dy, order);
    }

    /// <summary>
    /// Layout: version int, one skipped int, pen flags, one skipped int, then the width. Optional
    /// fields follow in a fixed order, each present only when its flag bit is set, so the order of
    /// these blocks must match the data exactly or every later read drifts. The brush object comes
    /// last.
    /// </summary>
    private Pen ReadPen(byte[] data, ref int offset)
    {
        if (data == null)
        {
            throw new ArgumentNullException(PdfNamedAction.b("", 9));
        }
        // Cleared first so the cap path describes only this pen. It stays null unless this pen has
        // CustomEndCap.
        customEndCapPath = null;
        int version = BitConverter.ToInt32(data, offset);
        offset += MetafilePlayerBase.oxx;
        offset += MetafilePlayerBase.oxx;
        int floatSize = MetafilePlayerBase.oxz;
        Metafiles.PenFlags penFlags = (Metafiles.PenFlags)BitConverter.ToInt32(data, offset);
        offset += MetafilePlayerBase.oxx;
        offset += MetafilePlayerBase.oxx;
        float width = __n4a44dc15364204a80fe80e90(data, offset, floatSize);
        offset += floatSize;
        Pen pen = new Pen(Color.Empty, width);

        if ((penFlags & Metafiles.PenFlags.Transform) != 0)
        {
            pen.Transform = ReadMatrix(data, ref offset, MetafilePlayerBase.oxz);
        }
        if ((penFlags & Metafiles.PenFlags.StartCap) != 0)
        {
            pen.StartCap = (LineCap)BitConverter.ToInt32(data, offset);
            offset += MetafilePlayerBase.oxx;
        }
        if ((penFlags & Metafiles.PenFlags.EndCap) != 0)
        {
            pen.EndCap = (LineCap)BitConverter.ToInt32(data, offset);
            offset += MetafilePlayerBase.oxx;
        }
        if ((penFlags & Metafiles.PenFlags.LineJoin) != 0)
        {
            pen.LineJoin = (LineJoin)BitConverter.ToInt32(data, offset);
            offset += MetafilePlayerBase.oxx;
        }
        if ((penFlags & Metafiles.PenFlags.MiterLimit) != 0)
        {
            pen.MiterLimit = BitConverter.ToSingle(data, offset);
            offset += MetafilePlayerBase.oxz;
        }
        if ((penFlags & Metafiles.PenFlags.DashStyle) != 0)
        {
            pen.DashStyle = (DashStyle)BitConverter.ToInt32(data, offset);
            offset += MetafilePlayerBase.oxx;
        }
        if ((penFlags & Metafiles.PenFlags.DashCap) != 0)
        {
            pen.DashCap = (DashCap)BitConverter.ToInt32(data, offset);
            offset += MetafilePlayerBase.oxx;
        }
        if ((penFlags & Metafiles.PenFlags.DashOffset) != 0)
        {
            pen.DashOffset = BitConverter.ToSingle(data, offset);
            offset += MetafilePlayerBase.oxz;
        }
        // Dash pattern and compound array are each an int count followed by that many oxz-sized
        // values.
        if ((penFlags & Metafiles.PenFlags.DashPattern) != 0)
        {
            pen.DashPattern = ReadFloatArray(data, ref offset, MetafilePlayerBase.oxz);
        }
        if ((penFlags & Metafiles.PenFlags.Alignment) != 0)
        {
            pen.Alignment = (PenAlignment)BitConverter.ToInt32(data, offset);
            offset += MetafilePlayerBase.oxx;
        }
        if ((penFlags & Metafiles.PenFlags.CompoundArray) != 0)
        {
            pen.CompoundArray = ReadFloatArray(data, ref offset, MetafilePlayerBase.oxz);
        }
        // The custom start cap is not parsed. Its declared byte size is skipped so the reads after
        // it stay aligned.
        if ((penFlags & Metafiles.PenFlags.CustomStartCap) != 0)
        {
            int capSize = BitConverter.ToInt32(data, offset);
            offset += MetafilePlayerBase.oxx;
            offset += capSize;
        }
        // Four ints are skipped, then the end cap type is read. The reader then steps forward one
        // int at a time until it finds an int equal to the pen's version, and the cap path starts
        // there. The pen flags double as coordinate flags for the cap points.
        if ((penFlags & Metafiles.PenFlags.CustomEndCap) != 0)
        {
            offset += MetafilePlayerBase.oxx * 4;
            LineCap endCap = (LineCap)BitConverter.ToInt32(data, offset);
            int marker;
            do
            {
                offset += MetafilePlayerBase.oxx;
                marker = BitConverter.ToInt32(data, offset);
            }
            while (marker != version);
            GraphicsPath capPath = ReadCapPath(data, ref offset, (int)penFlags);
            customEndCapPath = new GraphicsPath(capPath.PathPoints, capPath.PathTypes);
            pen.Width = width;
            pen.EndCap = endCap;
        }
        // The pen colour comes from the trailing brush object, since the pen was created with
        // Color.Empty.
        pen.Brush = ReadBrushObject(data, ref offset);
        return pen;
    }

    /// <summary>
    /// Skips one int, reads the point count, skips another int, then reads points and count type
    /// bytes. Unlike ReadPath, no padding is skipped after the types.
    /// </summary>
    private GraphicsPath ReadCapPath(byte[] data, ref int offset, int flags)
    {
        offset += MetafilePlayerBase.oxx;
        int count = BitConverter.ToInt32(data, offset);
        offset += MetafilePlayerBase.oxx;
        offset += MetafilePlayerBase.oxx;
        PointF[] points = ReadPoints(data, ref offset, count, GetCoordinateSize(flags));
        byte[] types = new byte[count];
        Array.Copy(data, offset, types, 0, count);
        GraphicsPath path = new GraphicsPath(points, types);
        offset += count;
        return path;
    }

    /// <summary>
    /// Skips the version int and reads the image format. Unknown returns null. A Bitmap reads
    /// width, height, stride and pixel format, then skips an int. Raw pixels are used only when
    /// width, height and stride are all non-zero; otherwise the remaining bytes are decoded as an
    /// encoded image. A Metafile skips an int and reads an explicit data size.
    /// </summary>
    private Image ReadImage(byte[] data, ref int offset)
    {
        if (data == null)
        {
            throw new ArgumentNullException(PdfNamedAction.b("", 5));
        }
        offset += MetafilePlayerBase.oxx;
        int intSize = MetafilePlayerBase.oxx;
        Image image = null;
        Metafiles.ObjectImageFormat format = (Metafiles.ObjectImageFormat)BitConverter.ToInt32(data, offset);
        offset += intSize;
        if (format == Metafiles.ObjectImageFormat.Unknown)
        {
            return image;
        }
        bool rawPixels = false;
        int dataSize = 0;
        int width = 0;
        int height = 0;
        int stride = 0;
        PixelFormat pixelFormat = default(PixelFormat);
        if (format == Metafiles.ObjectImageFormat.Bitmap)
        {
            width = BitConverter.ToInt32(data, offset);
            offset += intSize;
            height = BitConverter.ToInt32(data, offset);
            offset += intSize;
            stride = BitConverter.ToInt32(data, offset);
            offset += intSize;
            pixelFormat = (PixelFormat)BitConverter.ToInt32(data, offset);
            offset += intSize;
            rawPixels = width != 0 && height != 0 && stride != 0;
            offset += MetafilePlayerBase.oxx;
            if (!rawPixels)
            {
                dataSize = data.Length - offset;
            }
        }
        else if (format == Metafiles.ObjectImageFormat.Metafile)
        {
            offset += MetafilePlayerBase.oxx;
            dataSize = BitConverter.ToInt32(data, offset);
            offset += MetafilePlayerBase.oxx;
        }

        if (rawPixels)
        {
            // stride*height is computed as a long so large values cannot wrap, and must fit in the
            // bytes left. A negative stride makes it negative and throws. The copy is capped at
            // the locked bitmap's own stride*height. Example: stride 400 and height 100 need 40000
            // bytes after the offset.
            long byteCount = (long)stride * height;
            if (byteCount < 0 || byteCount > data.Length - offset)
            {
                throw new ArgumentOutOfRangeException();
            }
            byte[] pixels = new byte[byteCount];
            Array.Copy(data, offset, pixels, 0, (int)byteCount);
            Bitmap bitmap = new Bitmap(width, height, pixelFormat);
            BitmapData bitmapData = bitmap.LockBits(new Rectangle(0, 0, width, height), ImageLockMode.ReadWrite, pixelFormat);
            long capacity = (long)bitmapData.Stride * height;
            int copyCount = (int)Math.Max(0L, Math.Min(byteCount, capacity));
            Marshal.Copy(pixels, 0, bitmapData.Scan0, copyCount);
            bitmap.UnlockBits(bitmapData);
            return bitmap;
        }

        // The stream wraps the record buffer and is not disposed, because an Image from
        // Image.FromStream needs its stream for its whole lifetime.
        MemoryStream stream = new MemoryStream(data, offset, dataSize);
        image = Image.FromStream(stream);
        return image;
    }

    /// <summary>
    /// Skips the version, then reads the point count and the path flags. The fill mode comes from
    /// bit 0x2000 of those flags, and the coordinate size from bit 0x4000. A count of zero or less
    /// yields an empty path. Otherwise the points are followed by one type byte per point, padded
    /// to a multiple of four: count 5 skips 3 extra bytes, 8 in all.
    /// </summary>
    private GraphicsPath ReadPath(byte[] data, ref int offset)
    {
        if (data == null)
        {
            throw new ArgumentNullException(PdfNamedAction.b("", 7));
        }
        offset += MetafilePlayerBase.oxx;
        GraphicsPath path;
        int count = BitConverter.ToInt32(data, offset);
        offset += MetafilePlayerBase.oxx;
        int pathFlags = BitConverter.ToInt32(data, offset);
        offset += MetafilePlayerBase.oxx;
        FillMode fillMode = GetFillMode(pathFlags);
        if (count <= 0)
        {
            path = new GraphicsPath();
        }
        else
        {
            int size = GetCoordinateSize(pathFlags);
            PointF[] points = ReadPoints(data, ref offset, count, size);
            byte[] types = new byte[count];
            Array.Copy(data, offset, types, 0, count);
            path = new GraphicsPath(points, types);
            offset += count;
            int padding = count % 4;
            if (padding > 0)
            {
                offset += 4 - padding;
            }
        }
        path.FillMode = fillMode;
        return path;
    }

    /// <summary>
    /// The stored count is halved to get the number of combine modes, and the modes are stored in
    /// reverse. Example: count 4 reads m0 and m1 as [m1, m0]. The first node is read, then node two
    /// is combined with m1 and node three with m0. Reading stops early once the offset reaches the
    /// end of the data.
    /// </summary>
    private Region ReadRegion(byte[] data, ref int offset)
    {
        if (data == null)
        {
            throw new ArgumentNullException(PdfNamedAction.b("", 12));
        }
        Region region = null;
        offset += MetafilePlayerBase.oxx;
        int intSize = MetafilePlayerBase.oxx;
        int nodeCount = BitConverter.ToInt32(data, offset);
        offset += intSize;
        nodeCount /= 2;
        CombineMode[] modes = new CombineMode[nodeCount];
        for (int i = 0; i < nodeCount; i++)
        {
            modes[modes.Length - 1 - i] = (CombineMode)BitConverter.ToInt32(data, offset);
            offset += intSize;
        }
        region = ReadRegionNode(data, ref offset, intSize);
        if (offset >= data.Length || modes.Length <= 0)
        {
            return region;
        }
        for (int i = 0; i < modes.Length; i++)
        {
            if (offset >= data.Length)
            {
                break;
            }
            CombineMode mode = modes[i];
            Region node = ReadRegionNode(data, ref offset, intSize);
            region = CombineRegions(region, node, mode);
        }
        return region;
    }

    /// <summary>
    /// Skips the version, then reads the em size and divides it by oyi().wir(). Unit, style, one
    /// skipped int and the name length in UTF-16 code units follow. The name takes length*2 bytes,
    /// so 5 characters read 10 bytes.
    /// </summary>
    private Font ReadFont(byte[] data, ref int offset)
    {
        if (data == null)
        {
            throw new ArgumentNullException(PdfNamedAction.b("", 8));
        }
        offset += MetafilePlayerBase.oxx;
        int floatSize = MetafilePlayerBase.oxz;
        float emSize = __n4a44dc15364204a80fe80e90(data, offset, floatSize);
        offset += floatSize;
        emSize /= oyi().wir();
        GraphicsUnit unit = (GraphicsUnit)BitConverter.ToInt32(data, offset);
        offset += MetafilePlayerBase.oxx;
        FontStyle style = (FontStyle)BitConverter.ToInt32(data, offset);
        offset += MetafilePlayerBase.oxx;
        offset += MetafilePlayerBase.oxx;
        int length = BitConverter.ToInt32(data, offset);
        offset += MetafilePlayerBase.oxx;
        int byteCount = length << 1;
        char[] chars = System.Text.Encoding.Unicode.GetChars(data, offset, byteCount);
        offset += byteCount;
        string familyName = new string(chars);
        return new Font(familyName, emSize, style, unit);
    }

    /// <summary>
    /// Reads the fields in a fixed order: format flags, one skipped int, alignment, line alignment,
    /// digit substitution and language, first tab offset, hotkey prefix, 12 skipped bytes,
    /// trimming, then the tab stop and range counts. The tab stops and the ranges follow the
    /// counts.
    /// </summary>
    private StringFormat ReadStringFormat(byte[] data, ref int offset)
    {
        if (data == null)
        {
            throw new ArgumentNullException(PdfNamedAction.b("", 10));
        }
        offset += MetafilePlayerBase.oxx;
        int intSize = MetafilePlayerBase.oxx;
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
        // Only the low 16 bits are kept as the language for digit substitution.
        int language = BitConverter.ToInt32(data, offset) & 0xFFFF;
        offset += intSize;
        format.SetDigitSubstitution(language, substitute);
        float firstTabOffset = BitConverter.ToSingle(data, offset);
        offset += MetafilePlayerBase.oxz;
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
            float[] tabStops = new float[tabStopCount];
            for (int i = 0; i < tabStopCount; i++)
            {
                tabStops[i] = BitConverter.ToSingle(data, offset);
                offset += MetafilePlayerBase.oxz;
            }
            format.SetTabStops(firstTabOffset, tabStops);
        }
        if (rangeCount > 0)
        {
            CharacterRange[] ranges = new CharacterRange[rangeCount];
            for (int i = 0; i < rangeCount; i++)
            {
                int first = BitConverter.ToInt32(data, offset);
                offset += MetafilePlayerBase.oxx;
                int end = BitConverter.ToInt32(data, offset);
                offset += MetafilePlayerBase.oxx;
                // Ranges are stored as first and end, so first 2 and end 7 become a range of
                // length 5.
                ranges[i] = new CharacterRange(first, end - first);
            }
            format.SetMeasurableCharacterRanges(ranges);
        }
        return format;
    }

    /// <summary>
    /// Skips the version and reads the brush type. A type without a case returns null, which
    /// PlayObject then does not store.
    /// </summary>
    private Brush ReadBrushObject(byte[] data, ref int offset)
    {
        offset += MetafilePlayerBase.oxx;
        Metafiles.BrushType type = (Metafiles.BrushType)BitConverter.ToInt32(data, offset);
        offset += MetafilePlayerBase.oxx;
        Brush brush = null;
        switch (type)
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
    /// The hatch style is an int, followed by the foreground and background colours, each in
    /// ReadColor's byte order.
    /// </summary>
    private Brush ReadHatchBrush(byte[] data, ref int offset)
    {
        if (data == null)
        {
            throw new ArgumentNullException(PdfNamedAction.b("", 18));
        }
        HatchStyle style = (HatchStyle)BitConverter.ToInt32(data, offset);
        offset += MetafilePlayerBase.oxx;
        Color foreColor = ReadColor(data, ref offset);
        Color backColor = ReadColor(data, ref offset);
        return new HatchBrush(style, foreColor, backColor);
    }

    /// <summary>
    /// After the flags, wrap mode and an oxz-sized rectangle come four colours, of which only the
    /// first two start the gradient, at angle 0. Flag bits select the optional parts in order: 2 is
    /// the transform, 8 the blend, 4 the colour blend (read only if bytes remain), and 128 sets
    /// gamma correction.
    /// </summary>
    private Brush ReadLinearGradientBrush(byte[] data, ref int offset)
    {
        if (data == null)
        {
            throw new ArgumentNullException(PdfNamedAction.b("", 4));
        }
        int colorCount = 4;
        Metafiles.GradientBrushFlags brushFlags = ReadGradientFlags(data, ref offset);
        WrapMode wrapMode = ReadWrapMode(data, ref offset);
        int size = MetafilePlayerBase.oxz;
        RectangleF rect = ReadRectangleF(data, ref offset, size);
        Color[] colors = new Color[colorCount];
        for (int i = 0; i < colorCount; i++)
        {
            colors[i] = ReadColor(data, ref offset);
        }
        // The blend is reset to a fresh default before the optional parts are read, so a brush
        // without blend data keeps no inherited falloff.
        LinearGradientBrush brush = new LinearGradientBrush(rect, colors[0], colors[1], 0f);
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
            offset = ReadBlend(data, offset, MetafilePlayerBase.oxz, out positions, out factors);
            Blend blend = new Blend();
            blend.Factors = factors;
            blend.Positions = positions;
            brush.Blend = blend;
        }
        if (((int)brushFlags & 4) > 0 && offset < data.Length)
        {
            brush.InterpolationColors = ReadColorBlend(data, ref offset, MetafilePlayerBase.oxz);
        }
        brush.GammaCorrection = ((int)brushFlags & 128) > 0;
        return brush;
    }

    /// <summary>
    /// Reads the flags, wrap mode, centre colour, centre point, surround colour count and colours.
    /// One int is skipped, then a nested path whose points outline the gradient. The optional
    /// matrix, blend, colour blend and focus scales follow, each gated by its named flag. One int
    /// is skipped before the focus scales.
    /// </summary>
    private Brush ReadPathGradientBrush(byte[] data, ref int offset)
    {
        if (data == null)
        {
            throw new ArgumentNullException(PdfNamedAction.b("", 16));
        }
        Metafiles.GradientBrushFlags brushFlags = ReadGradientFlags(data, ref offset);
        WrapMode wrapMode = ReadWrapMode(data, ref offset);
        Color centerColor = ReadColor(data, ref offset);
        PointF centerPoint = ReadPoint(data, ref offset, MetafilePlayerBase.oxz);
        int surroundCount = BitConverter.ToInt32(data, offset);
        offset += MetafilePlayerBase.oxx;
        Color[] surroundColors = new Color[surroundCount];
        for (int i = 0; i < surroundCount; i++)
        {
            surroundColors[i] = ReadColor(data, ref offset);
        }
        offset += MetafilePlayerBase.oxx;
        GraphicsPath path = ReadPath(data, ref offset);
        PathGradientBrush brush = new PathGradientBrush(path.PathPoints, wrapMode);
        brush.CenterColor = centerColor;
        brush.CenterPoint = centerPoint;
        brush.SurroundColors = surroundColors;
        brush.Blend = new Blend();
        if ((brushFlags & Metafiles.GradientBrushFlags.Matrix) != 0)
        {
            brush.Transform = ReadMatrix(data, ref offset, MetafilePlayerBase.oxz);
        }
        if ((brushFlags & Metafiles.GradientBrushFlags.Blend) != 0)
        {
            float[] positions;
            float[] factors;
            offset = ReadBlend(data, offset, MetafilePlayerBase.oxz, out positions, out factors);
            Blend blend = new Blend();
            blend.Factors = factors;
            blend.Positions = positions;
            brush.Blend = blend;
        }
        if ((brushFlags & Metafiles.GradientBrushFlags.ColorBlend) != 0)
        {
            brush.InterpolationColors = ReadColorBlend(data, ref offset, MetafilePlayerBase.oxz);
        }
        if ((brushFlags & Metafiles.GradientBrushFlags.FocusScales) != 0)
        {
            offset += MetafilePlayerBase.oxx;
            brush.FocusScales = ReadPoint(data, ref offset, MetafilePlayerBase.oxz);
        }
        return brush;
    }

    /// <summary>
    /// Bit 2 of the brush flags marks a transform. The matrix sits before the image data, so it is
    /// read first and applied after the brush exists.
    /// </summary>
    private Brush ReadTextureBrush(byte[] data, ref int offset)
    {
        int brushFlags = BitConverter.ToInt32(data, offset);
        offset += MetafilePlayerBase.oxx;
        bool hasTransform = (brushFlags & 2) != 0;
        WrapMode wrapMode = ReadWrapMode(data, ref offset);
        Matrix matrix = null;
        if (hasTransform)
        {
            matrix = ReadMatrix(data, ref offset, MetafilePlayerBase.oxz);
        }
        Image image = ReadImage(data, ref offset);
        TextureBrush brush = new TextureBrush(image, wrapMode);
        if (hasTransform)
        {
            brush.Transform = matrix;
        }
        return brush;
    }

    /// <summary>
    /// Bit 0x4000 of the record flags picks the oxy size for coordinates. Without it every
    /// coordinate is read with the oxz size.
    /// </summary>
    private int GetCoordinateSize(int flags)
    {
        if ((flags & 0x4000) != 0)
        {
            return MetafilePlayerBase.oxy;
        }
        return MetafilePlayerBase.oxz;
    }

    private WrapMode ReadWrapMode(byte[] data, ref int offset)
    {
        int value = BitConverter.ToInt32(data, offset);
        offset += MetafilePlayerBase.oxx;
        return (WrapMode)value;
    }

    private Metafiles.GradientBrushFlags ReadGradientFlags(byte[] data, ref int offset)
    {
        int value = BitConverter.ToInt32(data, offset);
        offset += MetafilePlayerBase.oxx;
        return (Metafiles.GradientBrushFlags)value;
    }

    /// <summary>
    /// Returns the new offset instead of taking it by ref. All positions come first, then all
    /// factors. Sorting by position carries each factor with its position: positions [1, 0] with
    /// factors [a, b] become [0, 1] and [b, a].
    /// </summary>
    private int ReadBlend(byte[] data, int offset, int floatSize, out float[] positions, out float[] factors)
    {
        int position = offset;
        int count = BitConverter.ToInt32(data, position);
        position += MetafilePlayerBase.oxx;
        positions = new float[count];
        factors = new float[count];
        for (int i = 0; i < count; i++)
        {
            positions[i] = __n4a44dc15364204a80fe80e90(data, position, floatSize);
            position += floatSize;
        }
        for (int i = 0; i < count; i++)
        {
            factors[i] = __n4a44dc15364204a80fe80e90(data, position, floatSize);
            position += floatSize;
        }
        Array.Sort<float, float>(positions, factors);
        return position;
    }

    /// <summary>
    /// All positions come first, then the colours. Sorting by position keeps each colour paired
    /// with its position, and the ColorBlend arrays created by the constructor are replaced by the
    /// sorted ones.
    /// </summary>
    private ColorBlend ReadColorBlend(byte[] data, ref int offset, int floatSize)
    {
        int count = BitConverter.ToInt32(data, offset);
        offset += MetafilePlayerBase.oxx;
        float[] positions = new float[count];
        for (int i = 0; i < count; i++)
        {
            positions[i] = __n4a44dc15364204a80fe80e90(data, offset, floatSize);
            offset += floatSize;
        }
        Color[] colors = new Color[count];
        for (int i = 0; i < count; i++)
        {
            colors[i] = ReadColor(data, ref offset);
        }
        ColorBlend blend = new ColorBlend(count);
        Array.Sort<float, Color>(positions, colors);
        blend.Positions = positions;
        blend.Colors = colors;
        return blend;
    }

    /// <summary>
    /// Before reading, checks that count points of two size-wide values fit in the bytes left,
    /// using long so a huge count cannot overflow: with size s, a count of 3 needs 6s bytes. A
    /// negative count throws as well.
    /// </summary>
    private PointF[] ReadPoints(byte[] data, ref int offset, int count, int size)
    {
        if (count < 0 || (long)count * size * 2 > data.Length - offset)
        {
            throw new ArgumentOutOfRangeException();
        }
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
            throw new ArgumentNullException(PdfNamedAction.b("", 16));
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
    /// Bytes are stored blue, green, red, alpha. Example: 0x10 0x20 0x30 0xFF gives A=255, R=0x30,
    /// G=0x20, B=0x10.
    /// </summary>
    private Color ReadColor(byte[] data, ref int offset)
    {
        if (data == null)
        {
            throw new ArgumentNullException(PdfNamedAction.b("", 14));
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
    /// Reads six values and passes them to Matrix in the order m11, m12, m21, m22, dx, dy.
    /// </summary>
    private Matrix ReadMatrix(byte[] data, ref int offset, int size)
    {
        if (data == null)
        {
            throw new ArgumentNullException(PdfNamedAction.b("", 19));
        }
        float[] elements = new float[6];
        for (int i = 0; i < elements.Length; i++)
        {
            elements[i] = __n4a44dc15364204a80fe80e90(data, offset, size);
            offset += size;
        }
        return new Matrix(elements[0], elements[1], elements[2], elements[3], elements[4], elements[5]);
    }

    /// <summary>
    /// The combine mode is bits 8 to 15 of flags. Example: flags 0x0102 gives 1, which is
    /// CombineMode.Intersect.
    /// </summary>
    private CombineMode GetCombineMode(int flags)
    {
        return (CombineMode)(flags >> 8 & 0xFF);
    }

    /// <summary>
    /// Bit 0x2000 set means Append, so the new transform is applied after the current one. Clear
    /// means Prepend.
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
    /// An int count is followed by that many values of the given size. A negative count throws when
    /// the array is allocated.
    /// </summary>
    private float[] ReadFloatArray(byte[] data, ref int offset, int size)
    {
        if (data == null)
        {
            throw new ArgumentNullException(PdfNamedAction.b("", 14));
        }
        int count = BitConverter.ToInt32(data, offset);
        offset += MetafilePlayerBase.oxx;
        float[] values = new float[count];
        for (int i = 0; i < count; i++)
        {
            values[i] = __n4a44dc15364204a80fe80e90(data, offset, size);
            offset += size;
        }
        return values;
    }

    /// <summary>
    /// Skips one int and then lets ReadPath parse the path, which skips its own leading int. The
    /// size argument is not used.
    /// </summary>
    private GraphicsPath ReadRegionPath(byte[] data, ref int offset, int size)
    {
        if (data == null)
        {
            throw new ArgumentNullException(PdfNamedAction.b("", 4));
        }
        offset += MetafilePlayerBase.oxx;
        return ReadPath(data, ref offset);
    }

    /// <summary>
    /// Each node starts with an int init state. A state without a case returns null, and
    /// CombineRegions then rejects that null with ArgumentNullException.
    /// </summary>
    private Region ReadRegionNode(byte[] data, ref int offset, int size)
    {
        if (data == null)
        {
            throw new ArgumentNullException(PdfNamedAction.b("", 0));
        }
        Region region = null;
        Metafiles.ObjectRegionInitState state = (Metafiles.ObjectRegionInitState)BitConverter.ToInt32(data, offset);
        offset += MetafilePlayerBase.oxx;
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
    /// Replace returns a clone of the other region, leaving target alone. The other modes change
    /// target in place and return it. A mode with no case returns target unchanged.
    /// </summary>
    private Region CombineRegions(Region target, Region other, CombineMode mode)
    {
        if (target == null)
        {
            throw new ArgumentNullException(PdfNamedAction.b("", 13));
        }
        if (other == null)
        {
            throw new ArgumentNullException(PdfNamedAction.b("", 13));
        }
        switch (mode)
        {
            case CombineMode.Replace:
                target = other.Clone();
                break;
            case CombineMode.Intersect:
                target.Intersect(other);
                break;
            case CombineMode.Union:
                target.Union(other);
                break;
            case CombineMode.Xor:
                target.Xor(other);
                break;
            case CombineMode.Exclude:
                target.Exclude(other);
                break;
            case CombineMode.Complement:
                target.Complement(other);
                break;
        }
        return target;
    }

    /// <summary>
    /// The object id is the low byte of flags, so ids range from 0 to 255. Example: flags 0x8107
    /// gives id 7.
    /// </summary>
    private int GetObjectId(int flags)
    {
        return flags & 0xFF;
    }

    /// <summary>
    /// Bit 0x8000 set means the record carries an inline colour instead of a brush id.
    /// </summary>
    private bool IsColorBrush(int flags)
    {
        return (flags & 0x8000) > 0;
    }

    /// <summary>
    /// Bit 0x2000 set means Winding, otherwise Alternate. The same bit means Append in
    /// GetMatrixOrder, and each record type reads it in its own sense.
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
    /// An inline colour yields a new SolidBrush. Otherwise the next int is a brush id resolved
    /// through Objects.uiy. The caller cannot tell which case applied.
    /// </summary>
    private Brush ReadBrush(byte[] data, ref int offset, int flags)
    {
        Brush brush;
        if (IsColorBrush(flags))
        {
            Color color = ReadColor(data, ref offset);
            brush = new SolidBrush(color);
        }
        else
        {
            int brushId = BitConverter.ToInt32(data, offset);
            offset += MetafilePlayerBase.oxx;
            brush = Objects.uiy(brushId);
        }
        return brush;
    }

    /// <summary>
    /// Same reading as the other overload, but created reports whether a new SolidBrush was made.
    /// The string handlers use it to dispose only brushes they own.
    /// </summary>
    private Brush ReadBrush(byte[] data, ref int offset, int flags, out bool created)
    {
        Brush brush;
        if (IsColorBrush(flags))
        {
            Color color = ReadColor(data, ref offset);
            brush = new SolidBrush(color);
            created = true;
        }
        else
        {
            int brushId = BitConverter.ToInt32(data, offset);
            offset += MetafilePlayerBase.oxx;
            brush = Objects.uiy(brushId);
            created = false;
        }
        return brush;
    }

    /// <summary>
    /// Reads four ints, x, y, width and height, for the EMF header bounds.
    /// </summary>
    private Rectangle ReadRectangle(byte[] data, ref int offset)
    {
        int size = MetafilePlayerBase.oxx;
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
    /// A GetDC record in a metafile that is not EmfPlusDual turns forwarding on. Until a record
    /// outside EmfMin..EmfMax arrives, each GDI record is passed to __n6b51d431df5d7f141cbececc.
    /// The first record outside that range turns forwarding off and is still handled by the switch
    /// in EnumerateRecord.
    /// </summary>
    private void HandleGdiRecord(EmfPlusRecordType recordType, int flags, int dataSize, IntPtr data, PlayRecordCallback callbackData)
    {
        if (recordType == EmfPlusRecordType.GetDC && MetafileType != MetafileType.EmfPlusDual)
        {
            playingGdiRecords = true;
            return;
        }
        if (!playingGdiRecords)
        {
            return;
        }
        bool isGdiRecord = recordType >= EmfPlusRecordType.EmfMin && recordType <= EmfPlusRecordType.EmfMax;
        if (isGdiRecord)
        {
            __n6b51d431df5d7f141cbececc(recordType, flags, dataSize, data, callbackData);
        }
        else
        {
            playingGdiRecords = false;
        }
    }

    /// <summary>
    /// Only NaN coordinates are rejected. Zero, negative or infinite sizes pass, and the zero-size
    /// case is handled in PlayDrawString.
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
    /// Returns null, meaning the original image should be drawn, for null, non-Bitmap or
    /// already-PNG images. It also returns null when no encoder matches the MIME type from
    /// PdfNamedAction.b("", 7), or when Save throws. Otherwise the image is re-encoded at quality
    /// 100 into a stream the caller must dispose.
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
        EncoderParameter parameter = new EncoderParameter(System.Drawing.Imaging.Encoder.Quality, (byte)100);
        EncoderParameters parameters = new EncoderParameters(1);
        parameters.Param[0] = parameter;
        ImageCodecInfo[] encoders = ImageCodecInfo.GetImageEncoders();
        ImageCodecInfo codec = null;
        for (int i = 0; i < encoders.Length; i++)
        {
            if (encoders[i].MimeType == PdfNamedAction.b("", 7))
            {
                codec = encoders[i];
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
    /// Returns true on the first character in U+0900..U+097F, the Devanagari block. PlayDrawString
    /// uses that result to draw the text as a path.
    /// </summary>
    private bool ContainsDevanagari(string text)
    {
        foreach (char ch in text)
        {
            if (ch >= '\u0900' && ch <= '\u097F')
            {
                return true;
            }
        }
        return false;
    }
}

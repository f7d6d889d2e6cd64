/*
 * Replays an EMF+ metafile record by record onto the PdfGraphicsContext returned by kup(). The
 * base class enumerates the metafile through the delegate from CreateEnumerateProc.
 * EnumerateRecord copies each record's bytes, lets PlayGdiRecord forward embedded GDI records,
 * then dispatches on the record type. Object records decode pens, brushes, fonts, images, paths,
 * regions and string formats into the lazily created ObjectTable, keyed by the low byte of the
 * record flags; drawing, clip, state and container records later look them up by that id. The byte
 * readers share a running offset passed by ref, so each one must consume exactly its own fields,
 * in order, for the next reader to land on the right bytes.
 */
using System;
using System.Text;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Drawing.Imaging;
using System.Drawing.Text;
using System.Runtime.InteropServices;
using System.IO;
using LanvoDex.Graphics.Images.Metafiles;
using LanvoDex.Graphics;

/// <summary>
/// The record handlers share these fields. qyq is the object table behind Objects. qyv holds the
/// custom end-cap path from the most recent pen read. qyw drives the check in FillRects. qyu marks
/// that GDI records are being forwarded. qyt is the metafile type. qyr and qys are PdfUnitConvertor
/// instances built from the target width and height.
/// </summary>
internal class MetafilePlayer : MetafileRecordRenderer
{
    /// <summary>
    /// Returns the type given to the first constructor; the second constructor does not assign qyt,
    /// so there the field keeps its default value.
    /// </summary>
    public override MetafileType GetMetafileType()
    {
        return qyt;
    }

    /// <summary>
    /// The table is created on first access, so handlers can look up ids before any object record
    /// has arrived and get a lookup miss rather than a null table. After the release method sets
    /// qyq back to null, the next access builds a fresh, empty table.
    /// </summary>
    private ObjectTable Objects
    {
        get
        {
            if (qyq == null)
            {
                qyq = new ObjectTable();
            }

            return qyq;
        }
    }

    /// <summary>
    /// Used when there is no existing context: the base class receives only the size, and the
    /// metafile type is remembered for GetMetafileType and PlayGdiRecord. qyw starts true so that
    /// the first FillRects record goes through the check in that method.
    /// </summary>
    public MetafilePlayer(MetafileType A_0, SizeF A_1)
        : base(A_1)
    {
        this.qyw = true;

        this.qyt = A_0;
        this.qyr = new PdfUnitConvertor(A_1.Width);

        this.qys = new PdfUnitConvertor(A_1.Height);
    }

    /// <summary>
    /// Used when drawing into an existing PdfGraphicsContext, which goes to the base class; qyw
    /// starts true here as well, and the same size feeds the two unit convertors.
    /// </summary>
    public MetafilePlayer(PdfGraphicsContext A_0, SizeF A_1)
        : base(A_0)
    {
        this.qyw = true;

        this.qyr = new PdfUnitConvertor(A_1.Width);

        this.qys = new PdfUnitConvertor(A_1.Height);
    }

    /// <summary>
    /// Releases the base resources first, then the object table and the cached end-cap path. Each
    /// field is set to null afterwards, so a repeated call skips them and Objects would build a new
    /// table if used again.
    /// </summary>
    public override void __n5feceb66ffc86f38d952786c()
    {
        base.__n5feceb66ffc86f38d952786c();

        if (this.qyq != null)
        {
            this.qyq.Dispose();

            this.qyq = null;
        }

        if (this.qyv != null)
        {
            this.qyv.Dispose();

            this.qyv = null;
        }
    }

    /// <summary>
    /// The base class hands this delegate to metafile enumeration, which is how every record
    /// reaches EnumerateRecord.
    /// </summary>
    protected override Graphics.EnumerateMetafileProc CreateEnumerateProc()
    {
        return new Graphics.EnumerateMetafileProc(this.EnumerateRecord);
    }

    /// <summary>
    /// Handles one record: copy the payload, forward it to PlayGdiRecord, then decode it by type
    /// against the shared object table and the context. EMF header and EOF records are matched
    /// before the EMF+ switch because they bracket the whole replay with a save and restore.
    /// </summary>
    private bool EnumerateRecord(EmfPlusRecordType recordType, int flags, int dataSize, IntPtr data, PlayRecordCallback callbackData)
    {
        // Every decoder indexes a managed byte[], so the unmanaged payload is copied first. When
        // data is IntPtr.Zero, the array keeps dataSize zero bytes and decoders read zeros.
        byte[] block = new byte[dataSize];

        if (data != IntPtr.Zero)
        {
            Marshal.Copy(data, block, 0, dataSize);
        }

        // This runs before the dispatch and returns nothing, so the record still goes through the
        // switch below whatever PlayGdiRecord did with it.
        this.PlayGdiRecord(recordType, flags, dataSize, data, callbackData);

        // A decoder that throws (a short buffer, an unknown id cast, a null argument) is stopped
        // by the empty catch below, so only that record is dropped and enumeration goes on.
        try
        {
            // The EMF header sets the origin and scale and saves the context state; the matching
            // EmfEof, or an EMF+ EndOfFile, restores it. A file with both end records restores
            // twice.
            if (recordType == EmfPlusRecordType.EmfHeader)
            {
                this.ProcessEmfHeader(block);
            }
            else if (recordType == EmfPlusRecordType.EmfEof)
            {
                this.RestoreState();
            }
            else
            {
                switch (recordType)
                {
                    case EmfPlusRecordType.Header:
                        // ApplyHeader reads neither the payload nor the flags; it only pushes the
                        // base class unit and scale into the context.
                        this.ApplyHeader(block, flags);
                        break;

                    case EmfPlusRecordType.EndOfFile:
                        this.RestoreState();
                        break;

                    case EmfPlusRecordType.Object:
                        // Object records only fill the table; nothing is drawn until a later
                        // record refers to the stored id.
                        this.ReadObject(block, flags);
                        break;

                    case EmfPlusRecordType.Clear:
                        this.Clear(block);
                        break;

                    case EmfPlusRecordType.FillRects:
                        this.FillRects(block, flags);
                        break;

                    case EmfPlusRecordType.DrawRects:
                        this.DrawRects(block, flags);
                        break;

                    case EmfPlusRecordType.FillPolygon:
                        this.FillPolygon(block, flags);
                        break;

                    case EmfPlusRecordType.DrawLines:
                        this.DrawLines(block, flags);
                        break;

                    case EmfPlusRecordType.FillEllipse:
                        this.FillEllipse(block, flags);
                        break;

                    case EmfPlusRecordType.DrawEllipse:
                        this.DrawEllipse(block, flags);
                        break;

                    case EmfPlusRecordType.FillPie:
                        this.FillPie(block, flags);
                        break;

                    case EmfPlusRecordType.DrawPie:
                        this.DrawPie(block, flags);
                        break;

                    case EmfPlusRecordType.DrawArc:
                        this.DrawArc(block, flags);
                        break;

                    case EmfPlusRecordType.FillRegion:
                        this.FillRegion(block, flags);
                        break;

                    case EmfPlusRecordType.FillPath:
                        this.FillPath(block, flags);
                        break;

                    case EmfPlusRecordType.DrawPath:
                        this.DrawPath(block, flags);
                        break;

                    case EmfPlusRecordType.FillClosedCurve:
                        this.FillClosedCurve(block, flags);
                        break;

                    case EmfPlusRecordType.DrawClosedCurve:
                        this.DrawClosedCurve(block, flags);
                        break;

                    case EmfPlusRecordType.DrawCurve:
                        this.DrawCurve(block, flags);
                        break;

                    case EmfPlusRecordType.DrawBeziers:
                        this.DrawBeziers(block, flags);
                        break;

                    case EmfPlusRecordType.DrawImage:
                        this.DrawImage(block, flags);
                        break;

                    case EmfPlusRecordType.DrawImagePoints:
                        this.DrawImagePoints(block, flags);
                        break;

                    case EmfPlusRecordType.DrawString:
                        this.DrawString(block, flags);
                        break;

                    case EmfPlusRecordType.SetRenderingOrigin:
                        this.SetRenderingOrigin(block);
                        break;

                    case EmfPlusRecordType.SetTextRenderingHint:
                        this.SetTextRenderingHint(flags);
                        break;

                    // These quality and mode settings are consumed and have no effect on the
                    // output.
                    case EmfPlusRecordType.SetAntiAliasMode:
                    case EmfPlusRecordType.SetTextContrast:
                    case EmfPlusRecordType.SetInterpolationMode:
                    case EmfPlusRecordType.SetPixelOffsetMode:
                    case EmfPlusRecordType.SetCompositingMode:
                    case EmfPlusRecordType.SetCompositingQuality:
                        break;

                    case EmfPlusRecordType.Save:
                        // Save and Restore pair through the object table: Save stores the context
                        // state under the id in the payload, and Restore fetches it by the same
                        // id.
                        this.SaveGraphicsState(block);
                        break;

                    case EmfPlusRecordType.Restore:
                        this.RestoreGraphicsState(block);
                        break;

                    case EmfPlusRecordType.BeginContainer:
                        this.BeginContainer(block, flags);
                        break;

                    case EmfPlusRecordType.BeginContainerNoParams:
                        this.BeginContainerNoParams(block);
                        break;

                    case EmfPlusRecordType.EndContainer:
                        this.EndContainer(block);
                        break;

                    case EmfPlusRecordType.SetWorldTransform:
                        this.SetWorldTransform(block);
                        break;

                    case EmfPlusRecordType.ResetWorldTransform:
                        this.ResetWorldTransform(block);
                        break;

                    case EmfPlusRecordType.MultiplyWorldTransform:
                        this.MultiplyWorldTransform(block, flags);
                        break;

                    case EmfPlusRecordType.TranslateWorldTransform:
                        this.TranslateWorldTransform(block, flags);
                        break;

                    case EmfPlusRecordType.ScaleWorldTransform:
                        this.ScaleWorldTransform(block, flags);
                        break;

                    case EmfPlusRecordType.RotateWorldTransform:
                        this.RotateWorldTransform(block, flags);
                        break;

                    case EmfPlusRecordType.SetPageTransform:
                        // The page transform is applied only while ppn() on the context returns
                        // false, and poz(true) is called on the context before the transform is
                        // decoded.
                        if (!this.kup().ppn())
                        {
                            this.kup().poz(true);

                            this.SetPageTransform(block, flags);
                        }
                        break;

                    case EmfPlusRecordType.ResetClip:
                        this.ResetClip(block);
                        break;

                    case EmfPlusRecordType.SetClipRect:
                        this.SetClipRect(block, flags);
                        break;

                    case EmfPlusRecordType.SetClipPath:
                        this.SetClipPath(block, flags);
                        break;

                    case EmfPlusRecordType.SetClipRegion:
                        this.SetClipRegion(block, flags);
                        break;

                    case EmfPlusRecordType.OffsetClip:
                        this.OffsetClip(block);
                        break;

                    case EmfPlusRecordType.DrawDriverString:
                        this.DrawDriverString(block, flags);
                        break;

                    default:
                        // Records with no handler here, EMF records included, go to the base
                        // PlayRecord with the original unmanaged pointer rather than the copied
                        // bytes.
                        this.PlayRecord(recordType, flags, dataSize, data, callbackData);
                        break;
                }
            }
        }
        catch (Exception)
        {
        }

        // Returning true tells GDI+ to keep enumerating, including after a handler failed inside
        // the try.
        return true;
    }

    /// <summary>
    /// Copies the base class unit into the context unless it is Display, and the base class scale
    /// unless it is exactly 1, so the neutral values leave the context untouched.
    /// </summary>
    private void ApplyHeader(byte[] A_0, int A_1)
    {
        if (this.kuw() != GraphicsUnit.Display)
        {
            this.kup().poz(this.kuw());
        }

        if (this.kuu() != 1f)
        {
            this.kup().pov(this.kuu());
        }
    }

    /// <summary>
    /// The payload begins with two integer rectangles, bounds and frame. The frame is read and
    /// discarded only to advance the offset, and ten integer fields after it are skipped the same
    /// way. Only the bounds feed the origin and scale; the state is then saved so the EMF end
    /// record can restore it.
    /// </summary>
    private void ProcessEmfHeader(byte[] A_0)
    {
        if (A_0 == null)
        {
            throw new ArgumentNullException("");
        }

        int intLen = MetafileRecordBase.kue;

        int i = 0;

        Rectangle bounds = this.ReadRectangle(A_0, ref i);

        this.ReadRectangle(A_0, ref i);

        for (int index = 0; index < 10; index++)
        {
            BitConverter.ToInt32(A_0, i);

            i += intLen;
        }

        // A shifted bounds is normalised: for bounds (10, 20, 100, 50), point keeps (10, 20), the
        // size grows to 101 by 51, and the rectangle moves to (0, 0). Bounds already at the origin
        // are left exactly as read.
        PointF point = bounds.Location;

        if (point != PointF.Empty)
        {
            bounds.Width += 1;

            bounds.Height += 1;

            bounds.Location = Point.Empty;
        }

        // When ppo() is true, the target size is the bounds' own size, which makes the X scale 1.
        // Otherwise the size comes from the rectangle returned by ppd().
        SizeF size = this.kup().ppo() ? (SizeF)bounds.Size : this.kup().ppd().Size;

        // A matching width gives exactly 1 and avoids rounding. Otherwise the scale is target over
        // source; for example a target of 202 over bounds of 101 gives 2.
        float xScale = (size.Width == bounds.Width) ? 1f : (size.Width / bounds.Width);

        // The Y check adds point.Y to the target height before comparing. With bounds (10, 20,
        // 100, 50) and ppo() true, 51 + 20 is not 51, so the division runs and gives 51 / 51 = 1.
        float yScale = (size.Height + point.Y == bounds.Height) ? 1f : (size.Height / bounds.Height);

        PointF origin = PointF.Empty;

        if (point != PointF.Empty)
        {
            // For bounds at (10, 20) the origin becomes (-8, -18): the negated location plus 2 on
            // each axis.
            origin = new PointF(-point.X + 2f, -point.Y + 2f);
        }

        // Origin and scale reach the context only when both location coordinates are non-negative;
        // bounds with a negative X or Y leave the context transform unchanged.
        if (point.X >= 0f && point.Y >= 0f)
        {
            this.kup().pov(origin, new SizeF(xScale, yScale));
        }

        this.SaveState();
    }

    private void SaveState()
    {
        this.kup().pqc();
    }

    private void RestoreState()
    {
        this.kup().pqd();
    }

    /// <summary>
    /// Skipped entirely when ppo() is true. EndContainer has the same guard, so begin and end stay
    /// paired whichever way ppo() answers.
    /// </summary>
    private void BeginContainer(byte[] A_0, int A_1)
    {
        if (this.kup().ppo())
        {
            return;
        }

        if (A_0 == null)
        {
            throw new ArgumentNullException("");
        }

        int i = 0;

        int floatLen = MetafileRecordBase.kug;

        // Both rectangles are always float-encoded here, independent of the compact-point bit in
        // the flags.
        RectangleF destRect = this.ReadRectangleF(A_0, ref i, floatLen);

        RectangleF srcRect = this.ReadRectangleF(A_0, ref i, floatLen);

        // The whole flags value is cast to the unit, so any higher flag bits would also end up in
        // the enum value.
        GraphicsUnit srcUnit = (GraphicsUnit)A_1;

        GraphicsContainer graphicsState = this.kup().pov(destRect, srcRect, srcUnit);

        // The container id follows the two rectangles. PeekInt32 does not advance i, which is
        // harmless because the record ends here.
        int key = this.PeekInt32(A_0, ref i);

        // The returned container is stored under the record's id so that EndContainer can find it
        // with the same id.
        this.Objects.__n6b86b273ff34fce19d6b804e(key, (object)graphicsState);
    }

    /// <summary>
    /// Unlike BeginContainer, this runs even when ppo() is true; its payload is just the container
    /// id at offset 0.
    /// </summary>
    private void BeginContainerNoParams(byte[] A_0)
    {
        if (A_0 == null)
        {
            throw new ArgumentNullException("");
        }

        GraphicsContainer graphicsState = this.kup().ppx();

        int i = 0;

        int key = this.PeekInt32(A_0, ref i);

        this.Objects.__n6b86b273ff34fce19d6b804e(key, (object)graphicsState);
    }

    /// <summary>
    /// The payload is one color in the byte order ReadColor expects, and that color goes straight
    /// to the context.
    /// </summary>
    private void Clear(byte[] A_0)
    {
        if (A_0 == null)
        {
            throw new ArgumentNullException("");
        }

        int i = 0;

        Color color_0 = this.ReadColor(A_0, ref i);

        this.kup().pov(color_0);
    }

    /// <summary>
    /// The pen id is the low byte of the flags, and a missing or non-pen object ends the record
    /// without drawing. The angles are read at the kug width; the rectangle uses the width chosen
    /// by the compact bit of the flags.
    /// </summary>
    private void DrawArc(byte[] A_0, int A_1)
    {
        if (A_0 == null)
        {
            throw new ArgumentNullException("");
        }

        Pen pen = this.Objects.nzp(this.GetObjectId(A_1)) as Pen;

        if (pen == null)
        {
            return;
        }

        int intLen = MetafileRecordBase.kug;

        int i = 0;

        float startAngle = __n5feceb66ffc86f38d952786c(A_0, i, intLen);

        i += intLen;

        float sweepAngle = __n5feceb66ffc86f38d952786c(A_0, i, intLen);

        i += intLen;

        intLen = this.GetPointSize(A_1);

        RectangleF destRect = this.ReadRectangleF(A_0, ref i, intLen);

        this.kup().poz(pen, destRect, startAngle, sweepAngle);
    }

    /// <summary>
    /// The payload is a point count followed by that many points; nothing checks the count against
    /// the payload length, so a short payload throws and the record is dropped.
    /// </summary>
    private void DrawBeziers(byte[] A_0, int A_1)
    {
        if (A_0 == null)
        {
            throw new ArgumentNullException("");
        }

        Pen pen = this.Objects.nzp(this.GetObjectId(A_1)) as Pen;

        if (pen == null)
        {
            return;
        }

        int i = 0;

        int intLen = MetafileRecordBase.kue;

        int count = BitConverter.ToInt32(A_0, i);

        i += intLen;

        intLen = this.GetPointSize(A_1);

        PointF[] pts = this.ReadPoints(A_0, ref i, count, intLen);

        this.kup().ppb(pen, pts);
    }

    /// <summary>
    /// Reads tension, count and points, then always passes PdfFillMode.Winding; the fill-mode bit
    /// of the flags is not consulted. There is no pen null check, so a missing pen reaches the
    /// context as null.
    /// </summary>
    private void DrawClosedCurve(byte[] A_0, int A_1)
    {
        Pen pen = this.Objects.nzp(this.GetObjectId(A_1)) as Pen;

        int i = 0;

        float tension = __n5feceb66ffc86f38d952786c(A_0, i, MetafileRecordBase.kue);

        i += MetafileRecordBase.kue;

        int count = BitConverter.ToInt32(A_0, i);

        i += MetafileRecordBase.kue;

        PointF[] points = this.ReadPoints(A_0, ref i, count, this.GetPointSize(A_1));

        PdfFillMode ffmode = PdfFillMode.Winding;

        this.kup().pov(pen, points, tension, ffmode);
    }

    /// <summary>
    /// The layout is tension, segment offset, one skipped integer, point count, then the points.
    /// The segment offset is truncated by the int cast, so 1.9 becomes 1.
    /// </summary>
    private void DrawCurve(byte[] A_0, int A_1)
    {
        if (A_0 == null)
        {
            throw new ArgumentNullException("");
        }

        Pen pen = this.Objects.nzp(this.GetObjectId(A_1)) as Pen;

        int duration = 0;

        float tension = __n5feceb66ffc86f38d952786c(A_0, duration, MetafileRecordBase.kue);

        duration += MetafileRecordBase.kue;

        float segmentOffset = __n5feceb66ffc86f38d952786c(A_0, duration, MetafileRecordBase.kue);

        duration += MetafileRecordBase.kue;

        duration += MetafileRecordBase.kue;

        int count = BitConverter.ToInt32(A_0, duration);

        duration += MetafileRecordBase.kue;

        PointF[] destPoints = this.ReadPoints(A_0, ref duration, count, this.GetPointSize(A_1));

        // The cap points come from qyv, the custom end-cap path of the most recently decoded pen.
        // They do not necessarily belong to the pen used here: ReadPen clears qyv on every pen,
        // and the path is only set again when a pen has CustomEndCap.
        PointF[] capPoints = null;

        if (this.qyv != null)
        {
            capPoints = this.qyv.PathPoints;
        }

        this.kup().pov(pen, destPoints, capPoints, (int)segmentOffset, 1, tension);
    }

    private void DrawEllipse(byte[] A_0, int A_1)
    {
        if (A_0 == null)
        {
            throw new ArgumentNullException("");
        }

        Pen pen = this.Objects.nzp(this.GetObjectId(A_1)) as Pen;

        if (pen == null)
        {
            return;
        }

        int duration = 0;

        int intLen = this.GetPointSize(A_1);

        RectangleF rect = this.ReadRectangleF(A_0, ref duration, intLen);

        this.kup().pov(pen, rect);
    }

    /// <summary>
    /// The layout is one skipped integer, the source unit, the float source rectangle, then the
    /// destination rectangle in the width chosen by the flags. Bitmaps that can be re-encoded as
    /// JPEG are drawn from the re-encoded copy; everything else is drawn as stored.
    /// </summary>
    private void DrawImage(byte[] A_0, int A_1)
    {
        if (A_0 == null)
        {
            throw new ArgumentNullException("");
        }

        Image image = this.Objects.nzp(this.GetObjectId(A_1)) as Image;

        if (image == null)
        {
            return;
        }

        int duration = 0;

        int intLen = MetafileRecordBase.kue;

        duration += intLen;

        GraphicsUnit srcUnit = (GraphicsUnit)BitConverter.ToInt32(A_0, duration);

        duration += intLen;

        intLen = MetafileRecordBase.kug;

        RectangleF srcRect = this.ReadRectangleF(A_0, ref duration, intLen);

        intLen = this.GetPointSize(A_1);

        RectangleF destRect = this.ReadRectangleF(A_0, ref duration, intLen);

        // ToJpegStream returns null for non-bitmaps, PNG sources, a missing encoder or a failed
        // save, and those cases fall back to drawing the table image itself.
        MemoryStream stream = this.ToJpegStream(image);

        if (stream == null)
        {
            this.kup().pov(image, destRect, srcRect, srcUnit);

            return;
        }

        // The decoded copy and its stream are disposed after drawing; the image in the table is
        // untouched and stays available for later records.
        Image jpeg = Image.FromStream(stream);

        this.kup().pov(jpeg, destRect, srcRect, srcUnit);

        jpeg.Dispose();

        stream.Dispose();
    }

    /// <summary>
    /// The layout is attributes id, source unit, float source rectangle, point count, then the
    /// destination points. The points give the parallelogram the image is mapped into.
    /// </summary>
    private void DrawImagePoints(byte[] A_0, int A_1)
    {
        if (A_0 == null)
        {
            throw new ArgumentNullException("");
        }

        Image image = this.Objects.nzp(this.GetObjectId(A_1)) as Image;

        if (image == null)
        {
            return;
        }

        int duration = 0;

        int intLen = MetafileRecordBase.kue;

        ImageAttributes imageAttributes;

        int attributesId = BitConverter.ToInt32(A_0, duration);

        duration += intLen;

        // A negative attributes id means none; a non-negative id that does not hold
        // ImageAttributes also becomes null through the as cast.
        if (attributesId >= 0)
            imageAttributes = this.Objects.nzp(attributesId) as ImageAttributes;

        else
            imageAttributes = null;

        GraphicsUnit units = (GraphicsUnit)BitConverter.ToInt32(A_0, duration);

        duration += intLen;

        intLen = MetafileRecordBase.kug;

        RectangleF srcRect = this.ReadRectangleF(A_0, ref duration, intLen);

        int count = BitConverter.ToInt32(A_0, duration);

        duration += intLen;

        intLen = this.GetPointSize(A_1);

        PointF[] destPoints = this.ReadPoints(A_0, ref duration, count, intLen);

        MemoryStream stream = this.ToJpegStream(image);

        if (stream == null)
        {
            this.kup().pov(image, destPoints, srcRect, units, imageAttributes);

            return;
        }

        Image jpeg = Image.FromStream(stream);

        this.kup().pov(jpeg, destPoints, srcRect, units, imageAttributes);

        jpeg.Dispose();

        stream.Dispose();
    }

    /// <summary>
    /// Draws a connected polyline from a count-prefixed point list with the pen named by the low
    /// byte of the flags.
    /// </summary>
    private void DrawLines(byte[] A_0, int A_1)
    {
        if (A_0 == null)
        {
            throw new ArgumentNullException("");
        }

        Pen pen = this.Objects.nzp(this.GetObjectId(A_1)) as Pen;

        if (pen == null)
        {
            return;
        }

        int duration = 0;

        int intLen = MetafileRecordBase.kue;

        int count = BitConverter.ToInt32(A_0, duration);

        duration += intLen;

        intLen = this.GetPointSize(A_1);

        PointF[] pts = this.ReadPoints(A_0, ref duration, count, intLen);

        this.kup().pov(pen, pts);
    }

    private void DrawPath(byte[] A_0, int A_1)
    {
        if (A_0 == null)
        {
            throw new ArgumentNullException("");
        }

        // Here the pen id is the first integer of the payload, and the low byte of the flags names
        // the path. Both must be present, or nothing is drawn.
        int penId = BitConverter.ToInt32(A_0, 0);

        Pen pen = this.Objects.nzp(penId) as Pen;

        GraphicsPath path = this.Objects.nzp(this.GetObjectId(A_1)) as GraphicsPath;

        if (pen == null || path == null)
        {
            return;
        }

        this.kup().pov(pen, path);
    }

    /// <summary>
    /// Same layout as DrawArc, the pie's start and sweep angles followed by the bounding rectangle,
    /// but sent to the context's pie-outline overload.
    /// </summary>
    private void DrawPie(byte[] A_0, int A_1)
    {
        if (A_0 == null)
        {
            throw new ArgumentNullException("");
        }

        Pen pen = this.Objects.nzp(this.GetObjectId(A_1)) as Pen;

        if (pen == null)
        {
            return;
        }

        int duration = 0;

        int intLen = MetafileRecordBase.kug;

        float startAngle = __n5feceb66ffc86f38d952786c(A_0, duration, intLen);

        duration += intLen;

        float sweepAngle = __n5feceb66ffc86f38d952786c(A_0, duration, intLen);

        duration += intLen;

        intLen = this.GetPointSize(A_1);

        RectangleF rect = this.ReadRectangleF(A_0, ref duration, intLen);

        this.kup().pov(pen, rect, startAngle, sweepAngle);
    }

    /// <summary>
    /// Reads a count and then that many rectangles, each in the width chosen by the flags. A count
    /// of zero sends an empty array to the context.
    /// </summary>
    private void DrawRects(byte[] A_0, int A_1)
    {
        if (A_0 == null)
        {
            throw new ArgumentNullException("");
        }

        Pen pen = this.Objects.nzp(this.GetObjectId(A_1)) as Pen;

        if (pen == null)
        {
            return;
        }

        int duration = 0;

        int intLen = MetafileRecordBase.kue;

        int count = BitConverter.ToInt32(A_0, duration);

        duration += intLen;

        intLen = this.GetPointSize(A_1);

        RectangleF[] rects = new RectangleF[count];

        for (int i = 0; i < count; i++)
        {
            rects[i] = this.ReadRectangleF(A_0, ref duration, intLen);
        }

        this.kup().pov(pen, rects);
    }

    /// <summary>
    /// Decodes the font by flags id, the brush (inline color or table id), the string format id,
    /// the character count, the float layout rectangle and the UTF-16 text. Font substitution is
    /// decided next, and only then the drawing method.
    /// </summary>
    private void DrawString(byte[] A_0, int A_1)
    {
        if (A_0 == null)
        {
            throw new ArgumentNullException("");
        }

        int duration = 0;

        int floatLen = MetafileRecordBase.kug;

        bool drawAsPath = false;

        Font fnt = this.Objects.nzn(this.GetObjectId(A_1));

        bool flag;

        // flag reports whether the brush was created here from an inline color; only such a brush
        // is disposed at the end, since table brushes belong to the object table.
        Brush brush = this.ReadBrush(A_0, ref duration, A_1, out flag);

        // This resets a mark on the context for every string; LoadCachedFont sets it with
        // ppb(true) when a cached font replaces the original.
        this.kup().ppb(false);

        int formatId = BitConverter.ToInt32(A_0, duration);

        duration += MetafileRecordBase.kue;

        // A negative format id means no StringFormat, which later selects the overload without a
        // format.
        StringFormat format = (formatId >= 0) ? this.Objects.nzp(formatId) as StringFormat : null;

        int num = BitConverter.ToInt32(A_0, duration);

        duration += MetafileRecordBase.kue;

        RectangleF layoutRect = this.ReadRectangleF(A_0, ref duration, floatLen);

        // The count is in UTF-16 code units, two bytes each; a count of 5 reads 10 bytes after the
        // layout rectangle.
        char[] c = Encoding.Unicode.GetChars(A_0, duration, num * 2);

        string text = new string(c);

        // Substitution inside this branch happens only when ScriptDetector's check accepts the
        // text and PdfTrueTypeFont.GetLineInFont reports false for it. Right-to-left formats go
        // straight to the fallback font; otherwise the font is substituted only when its name
        // matches the compared literal.
        if (ScriptDetector.__n4b227777d4dd1fc61c6f884f(text))
        {
            PdfFontBase pdfFont = new PdfTrueTypeFont(fnt);

            if (!pdfFont.GetLineInFont(text))
            {
                if (format != null && (format.FormatFlags & StringFormatFlags.DirectionRightToLeft) != 0)
                {
                    fnt = this.UseFallbackFont(fnt, ref layoutRect);
                }
                else if (fnt.Name.ToLower().Equals(""))
                {
                    fnt = this.SubstituteFont(fnt, ref layoutRect);
                }
            }

            // Text with characters in the Unicode Devanagari block, U+0900 to U+097F, is drawn as
            // a filled outline path instead of as text.
            drawAsPath = this.ContainsDevanagari(text);
        }

        // This name check runs for all text, not only text that entered the branch above.
        if (fnt.Name.ToLower().Equals(""))
        {
            fnt = this.SubstituteFont(fnt, ref layoutRect);
        }

        if (drawAsPath)
        {
            GraphicsPath path = new GraphicsPath();

            // The cast passes FontStyle as the integer style AddString expects. The outline is
            // built in the font's size and the layout rectangle, then filled with the record's
            // brush.
            path.AddString(text, fnt.FontFamily, (int)fnt.Style, fnt.Size, layoutRect, format);

            this.kup().pov(brush, path);

            path.Dispose();
        }
        else if (fnt != null && this.IsValidRectangle(layoutRect))
        {
            if (format != null)
            {
                this.kup().pov(text, fnt, brush, layoutRect, format);
            }
            else
            {
                // Runs only for a zero-sized layout rectangle, no format and a matching font name.
                // difference is measured.Height minus fnt.Height, so the loop bound
                // measured.Height - difference always equals the original font's Height. The size
                // grows by 0.5 points until the PDF font height reaches that bound; with an
                // original Height of 15 and a PDF height of 13.5 at size 11, the loop tries 11.5,
                // then 12, and so on.
                if (layoutRect.Width == 0f && layoutRect.Height == 0f && fnt.Name.ToLower().Equals(""))
                {
                    using (Bitmap bitmap = new Bitmap(1, 1))
                    {
                        using (Graphics graphics = Graphics.FromImage(bitmap))
                        {
                            SizeF measured = graphics.MeasureString(text, fnt);

                            SizeF pdfSize = new PdfTrueTypeFont(fnt).MeasureString(text);

                            float difference = measured.Height - fnt.Height;

                            while (measured.Height - difference > pdfSize.Height)
                            {
                                float emSize = fnt.Size + 0.5f;

                                fnt = new Font(fnt.Name, emSize, fnt.Style);

                                pdfSize = new PdfTrueTypeFont(fnt).MeasureString(text);
                            }
                        }
                    }
                }

                this.kup().pov(text, fnt, brush, layoutRect);
            }
        }

        // Only a brush built from an inline color is disposed; a brush taken from the table is
        // left for later records.
        if (flag)
        {
            brush.Dispose();

            brush = null;
        }
    }

    /// <summary>
    /// Looks in the context's ppr() dictionary first by the lowercased original name plus the
    /// suffix poz returns for the style, then by the bare name. Either hit loads the cached font; a
    /// miss falls back through UseFallbackFont, which may shift the layout rectangle.
    /// </summary>
    private Font SubstituteFont(Font A_0, ref RectangleF A_1)
    {
        string fontName = A_0.OriginalFontName.ToLowerInvariant();

        string styledName = string.Concat(fontName, this.kup().poz(A_0.Style));

        if (this.kup().ppr().Count > 0 && this.kup().ppr().ContainsKey(styledName))
        {
            return this.LoadCachedFont(this.kup().ppr()[styledName], A_0);
        }

        if (this.kup().ppr().Count > 0 && this.kup().ppr().ContainsKey(fontName))
        {
            return this.LoadCachedFont(this.kup().ppr()[fontName], A_0);
        }

        return this.UseFallbackFont(A_0, ref A_1);
    }

    /// <summary>
    /// Builds the font from the first family of the cached collection, keeping the size and style
    /// of the requested font, and marks the context with ppb(true).
    /// </summary>
    private Font LoadCachedFont(CachedFontEntry A_0, Font A_1)
    {
        PrivateFontCollection fonts = A_0.yru();

        Font font = new Font(fonts.Families[0], A_1.Size, A_1.Style);

        this.kup().ppb(true);

        return font;
    }

    /// <summary>
    /// The original is cloned so AdjustBaseline can measure it independently, and the clone is
    /// disposed afterwards. The fallback font keeps the size and style, and the caller's rectangle
    /// is shifted in place.
    /// </summary>
    private Font UseFallbackFont(Font A_0, ref RectangleF A_1)
    {
        Font original = A_0.Clone() as Font;

        Font fallback = new Font("", A_0.Size, A_0.Style);

        this.AdjustBaseline(original, fallback, ref A_1);

        original.Dispose();

        return fallback;
    }

    /// <summary>
    /// Each font contributes Height times the ratio of metrics pqj to pqp, and Y moves by the
    /// original's value minus the fallback's. With 12 × 0.8 = 9.6 and 10 × 0.9 = 9, Y grows by 0.6.
    /// </summary>
    private void AdjustBaseline(Font A_0, Font A_1, ref RectangleF A_2)
    {
        PdfFontBase o1 = new PdfTrueTypeFont(A_0);

        PdfFontBase o2 = new PdfTrueTypeFont(A_1);

        A_2.Y += o1.Height * (o1.Metrics.pqj / o1.Metrics.pqp) - o2.Height * (o2.Metrics.pqj / o2.Metrics.pqp);
    }

    /// <summary>
    /// The layout is the brush (inline color or table id), two skipped integers, the glyph count,
    /// that many UTF-16 characters, then one float position per character. Each character is drawn
    /// on its own at its own position.
    /// </summary>
    private void DrawDriverString(byte[] A_0, int A_1)
    {
        Font f = this.Objects.nzn(this.GetObjectId(A_1));

        int i = 0;

        int floatLen = MetafileRecordBase.kug;

        bool flag;

        Brush brush = this.ReadBrush(A_0, ref i, A_1, out flag);

        i += MetafileRecordBase.kue;

        i += MetafileRecordBase.kue;

        int num = BitConverter.ToInt32(A_0, i);

        i += MetafileRecordBase.kue;

        char[] buffer = Encoding.Unicode.GetChars(A_0, i, num * 2);

        i += num * 2;

        PointF empty = new PointF();

        foreach (char text in buffer)
        {
            empty = this.ReadPoint(A_0, ref i, floatLen);

            // A zero-sized rectangle raised by the font's point size is passed to the context; a
            // position of (100, 50) with a 12-point font gives a rectangle at (100, 38).
            RectangleF layoutRectangle = new RectangleF(empty.X, empty.Y - f.SizeInPoints, 0f, 0f);

            this.kup().pov(text.ToString(), f, brush, layoutRectangle);
        }

        if (flag)
        {
            brush.Dispose();

            brush = null;
        }
    }

    /// <summary>
    /// Mirrors BeginContainer: it is skipped when ppo() is true, and otherwise the container stored
    /// under the payload id is handed to the context. A missing id passes null through the as cast.
    /// </summary>
    private void EndContainer(byte[] A_0)
    {
        if (this.kup().ppo())
        {
            return;
        }

        if (A_0 == null)
        {
            throw new ArgumentNullException("");
        }

        int key = BitConverter.ToInt32(A_0, 0);

        GraphicsContainer container = this.Objects.nzq(key) as GraphicsContainer;

        this.kup().pov(container);
    }

    /// <summary>
    /// The fill-mode bit selects winding or alternate filling. The brush comes first in the
    /// payload, then the tension read at the kug width, the count and the points.
    /// </summary>
    private void FillClosedCurve(byte[] A_0, int A_1)
    {
        FillMode fillMode = this.GetFillMode(A_1);

        int duration1 = 0;

        Brush brush = this.ReadBrush(A_0, ref duration1, A_1);

        float tension = __n5feceb66ffc86f38d952786c(A_0, duration1, MetafileRecordBase.kug);

        duration1 += MetafileRecordBase.kug;

        int count = BitConverter.ToInt32(A_0, duration1);

        duration1 += MetafileRecordBase.kue;

        int intLen = this.GetPointSize(A_1);

        PointF[] destPoints = this.ReadPoints(A_0, ref duration1, count, intLen);

        this.kup().pov(brush, destPoints, fillMode, tension);
    }

    /// <summary>
    /// Fills the ellipse inscribed in one rectangle, after the brush, which is either an inline
    /// color or a table id.
    /// </summary>
    private void FillEllipse(byte[] A_0, int A_1)
    {
        if (A_0 == null)
        {
            throw new ArgumentNullException("");
        }

        int duration = 0;

        Brush brush = this.ReadBrush(A_0, ref duration, A_1);

        int intLen = this.GetPointSize(A_1);

        RectangleF fillRect = this.ReadRectangleF(A_0, ref duration, intLen);

        this.kup().pov(brush, fillRect);
    }

    /// <summary>
    /// The brush is read before the path check, so a missing path still consumes the brush bytes,
    /// but nothing is drawn.
    /// </summary>
    private void FillPath(byte[] A_0, int A_1)
    {
        if (A_0 == null)
        {
            throw new ArgumentNullException("");
        }

        GraphicsPath path = this.Objects.nzp(this.GetObjectId(A_1)) as GraphicsPath;

        int duration = 0;

        Brush brush = this.ReadBrush(A_0, ref duration, A_1);

        if (path == null)
        {
            return;
        }

        this.kup().pov(brush, path);
    }

    /// <summary>
    /// Same layout as DrawPie after the brush; the rectangle is passed as separate coordinates to
    /// the context's fill overload.
    /// </summary>
    private void FillPie(byte[] A_0, int A_1)
    {
        if (A_0 == null)
        {
            throw new ArgumentNullException("");
        }

        int duration = 0;

        Brush brush = this.ReadBrush(A_0, ref duration, A_1);

        int num2 = MetafileRecordBase.kug;

        float startAngle = __n5feceb66ffc86f38d952786c(A_0, duration, num2);

        duration += num2;

        float sweepAngle = __n5feceb66ffc86f38d952786c(A_0, duration, num2);

        duration += num2;

        num2 = this.GetPointSize(A_1);

        RectangleF rect = this.ReadRectangleF(A_0, ref duration, num2);

        this.kup().pov(brush, rect.X, rect.Y, rect.Width, rect.Height, startAngle, sweepAngle);
    }

    /// <summary>
    /// Brush, count, then the points in the width chosen by the flags, filled as one polygon.
    /// </summary>
    private void FillPolygon(byte[] A_0, int A_1)
    {
        if (A_0 == null)
        {
            throw new ArgumentNullException("");
        }

        int duration = 0;

        Brush brush = this.ReadBrush(A_0, ref duration, A_1);

        int intLen = MetafileRecordBase.kue;

        int count = BitConverter.ToInt32(A_0, duration);

        duration += intLen;

        intLen = this.GetPointSize(A_1);

        PointF[] destPoints = this.ReadPoints(A_0, ref duration, count, intLen);

        this.kup().pov(brush, destPoints);
    }

    /// <summary>
    /// Brush, count, then that many rectangles. All of them are decoded before the qyw check below
    /// can drop the record.
    /// </summary>
    private void FillRects(byte[] A_0, int A_1)
    {
        if (A_0 == null)
        {
            throw new ArgumentNullException("");
        }

        int duration = 0;

        Brush brush = this.ReadBrush(A_0, ref duration, A_1);

        int intLen = MetafileRecordBase.kue;

        int count = BitConverter.ToInt32(A_0, duration);

        duration += intLen;

        intLen = this.GetPointSize(A_1);

        RectangleF[] regionRects = new RectangleF[count];

        for (int i = 0; i < count; i++)
        {
            regionRects[i] = this.ReadRectangleF(A_0, ref duration, intLen);
        }

        // While qyw is true, the record is drawn only if the brush is a SolidBrush with no channel
        // equal to 255. Otherwise the record is discarded and qyw goes false, after which every
        // later FillRects record is drawn. While the brush passes the check, qyw stays true and
        // the check repeats on the next record.
        if (this.qyw)
        {
            SolidBrush solidBrush = brush as SolidBrush;

            if (solidBrush == null
                || solidBrush.Color.A == 255
                || solidBrush.Color.R == 255
                || solidBrush.Color.G == 255
                || solidBrush.Color.B == 255)
            {
                this.qyw = false;

                return;
            }
        }

        this.kup().pov(brush, regionRects);
    }

    private void FillRegion(byte[] A_0, int A_1)
    {
        if (A_0 == null)
        {
            throw new ArgumentNullException("");
        }

        int duration = 0;

        Brush brush = this.ReadBrush(A_0, ref duration, A_1);

        Region region = this.Objects.nzp(this.GetObjectId(A_1)) as Region;

        if (region == null)
        {
            return;
        }

        this.kup().pov(brush, region);
    }

    private void MultiplyWorldTransform(byte[] A_0, int A_1)
    {
        if (A_0 == null)
        {
            throw new ArgumentNullException("");
        }

        int i = 0;

        int floatLen = MetafileRecordBase.kug;

        Matrix matrix = this.ReadMatrix(A_0, ref i, floatLen);

        MatrixOrder order = this.GetMatrixOrder(A_1);

        this.kup().pov(matrix, order);
    }

    /// <summary>
    /// Decodes an object definition and stores it under the low-byte id, replacing any object
    /// already stored there.
    /// </summary>
    private void ReadObject(byte[] A_0, int A_1)
    {
        if (A_0 == null)
        {
            throw new ArgumentNullException("");
        }

        // The object type is the second byte masked in place, not shifted, so the ObjectType
        // values must be stored with that byte already in position.
        int data = A_1 & 0xff00;

        ObjectType objectType = (ObjectType)data;

        int key = this.GetObjectId(A_1);

        int i = 0;

        object obj2 = null;

        switch (objectType)
        {
            case ObjectType.Pen:
                obj2 = this.ReadPen(A_0, ref i);

                break;

            case ObjectType.Brush:
                obj2 = this.ReadBrush(A_0, ref i);

                break;

            case ObjectType.StringFormat:
                obj2 = this.ReadStringFormat(A_0, ref i);

                break;

            case ObjectType.Font:
                obj2 = this.ReadFont(A_0, ref i);

                break;

            case ObjectType.Image:
                obj2 = this.ReadImage(A_0, ref i);

                break;

            case ObjectType.Region:
                obj2 = this.ReadRegion(A_0, ref i);

                break;

            case ObjectType.Path:
                obj2 = this.ReadPath(A_0, ref i);

                break;
        }

        // Types with no case here, and decoders that return null, leave the table untouched for
        // that id.
        if (obj2 != null)
        {
            this.Objects.nzo(key, obj2);
        }
    }

    /// <summary>
    /// Two floats at the kug width give the clip offset in X and Y.
    /// </summary>
    private void OffsetClip(byte[] A_0)
    {
        if (A_0 == null)
        {
            throw new ArgumentNullException("");
        }

        int i = 0;

        int si = MetafileRecordBase.kug;

        float dx = __n5feceb66ffc86f38d952786c(A_0, i, si);

        i += si;

        float dy = __n5feceb66ffc86f38d952786c(A_0, i, si);

        this.kup().pov(dx, dy);
    }

    /// <summary>
    /// The payload is only checked for null; the context clears its clip with ppy().
    /// </summary>
    private void ResetClip(byte[] A_0)
    {
        if (A_0 == null)
        {
            throw new ArgumentNullException("");
        }

        this.kup().ppy();
    }

    /// <summary>
    /// The payload is only checked for null; the context resets its world transform with ppz().
    /// </summary>
    private void ResetWorldTransform(byte[] A_0)
    {
        if (A_0 == null)
        {
            throw new ArgumentNullException("");
        }

        this.kup().ppz();
    }

    /// <summary>
    /// Fetches the state saved by SaveGraphicsState under the same id; a missing or wrong-typed
    /// entry reaches the context as null.
    /// </summary>
    private void RestoreGraphicsState(byte[] A_0)
    {
        if (A_0 == null)
        {
            throw new ArgumentNullException("");
        }

        int key = BitConverter.ToInt32(A_0, 0);

        GraphicsState gstate = this.Objects.nzq(key) as GraphicsState;

        this.kup().pov(gstate);
    }

    /// <summary>
    /// One float angle at the kug width; the order bit in the flags decides whether the rotation is
    /// prepended or appended.
    /// </summary>
    private void RotateWorldTransform(byte[] A_0, int A_1)
    {
        if (A_0 == null)
        {
            throw new ArgumentNullException("");
        }

        int si = MetafileRecordBase.kug;

        float angle = __n5feceb66ffc86f38d952786c(A_0, 0, si);

        MatrixOrder order = this.GetMatrixOrder(A_1);

        this.kup().pov(angle, order);
    }

    /// <summary>
    /// The state returned by pqa() is stored under the payload id for a later Restore record.
    /// </summary>
    private void SaveGraphicsState(byte[] A_0)
    {
        if (A_0 == null)
        {
            throw new ArgumentNullException("");
        }

        int key = BitConverter.ToInt32(A_0, 0);

        this.Objects.__n6b86b273ff34fce19d6b804e(key, (object)this.kup().pqa());
    }

    /// <summary>
    /// Two float factors, X then Y, applied with the matrix order taken from the flags.
    /// </summary>
    private void ScaleWorldTransform(byte[] A_0, int A_1)
    {
        if (A_0 == null)
        {
            throw new ArgumentNullException("");
        }

        int i = 0;

        int si = MetafileRecordBase.kug;

        float f1 = __n5feceb66ffc86f38d952786c(A_0, i, si);

        i += si;

        float f2 = __n5feceb66ffc86f38d952786c(A_0, i, si);

        MatrixOrder order = this.GetMatrixOrder(A_1);

        this.kup().poz(f1, f2, order);
    }

    /// <summary>
    /// The combine mode comes from the second byte of the flags and the path from the low byte. The
    /// using block disposes that path object once the context has been given it.
    /// </summary>
    private void SetClipPath(byte[] A_0, int A_1)
    {
        if (A_0 == null)
        {
            throw new ArgumentNullException("");
        }

        CombineMode mode = this.GetCombineMode(A_1);

        using (GraphicsPath path = this.Objects.nzp(this.GetObjectId(A_1)) as GraphicsPath)
        {
            if (path != null)
            {
                this.kup().pov(path, mode);
            }
        }
    }

    /// <summary>
    /// The clip rectangle is always float-encoded; the combine mode comes from the second byte of
    /// the flags.
    /// </summary>
    private void SetClipRect(byte[] A_0, int A_1)
    {
        if (A_0 == null)
        {
            throw new ArgumentNullException("");
        }

        int i = 0;

        int floatLen = MetafileRecordBase.kug;

        RectangleF rect = this.ReadRectangleF(A_0, ref i, floatLen);

        CombineMode mode = this.GetCombineMode(A_1);

        this.kup().pov(rect, mode);
    }

    private void SetClipRegion(byte[] A_0, int A_1)
    {
        if (A_0 == null)
        {
            throw new ArgumentNullException("");
        }

        CombineMode mode = this.GetCombineMode(A_1);

        Region region = this.Objects.nzp(this.GetObjectId(A_1)) as Region;

        if (region == null)
        {
            return;
        }

        // Regions with no area, measured against the Graphics returned by nzn(), are skipped
        // instead of being applied as a clip.
        if (region.IsEmpty(this.Objects.nzn()))
        {
            return;
        }

        this.kup().pov(region, mode);
    }

    /// <summary>
    /// The unit is the whole flags value, and the scale is the first float of the payload. The
    /// World unit leaves the context unchanged.
    /// </summary>
    private void SetPageTransform(byte[] A_0, int A_1)
    {
        if (A_0 == null)
        {
            throw new ArgumentNullException("");
        }

        GraphicsUnit unit = (GraphicsUnit)A_1;

        float scale = BitConverter.ToSingle(A_0, 0);

        if (unit == GraphicsUnit.World)
        {
            return;
        }

        PdfGraphicsContext context = this.kup();

        // Point is kept; every other unit is mapped to Pixel. The page scale becomes ppi() times
        // the record's scale, so with ppi() at 0.75 and a scale of 2 the context receives 1.5.
        context.poz(unit == GraphicsUnit.Point ? unit : GraphicsUnit.Pixel);

        this.kup().pov(this.kup().ppi() * scale);
    }

    /// <summary>
    /// Two integers, X then Y, passed as a Point.
    /// </summary>
    private void SetRenderingOrigin(byte[] A_0)
    {
        if (A_0 == null)
        {
            throw new ArgumentNullException("");
        }

        int i = 0;

        int intLen = MetafileRecordBase.kue;

        int x = BitConverter.ToInt32(A_0, i);

        i += intLen;

        int y = BitConverter.ToInt32(A_0, i);

        this.kup().pov(new Point(x, y));
    }

    /// <summary>
    /// The flags value is cast directly to the hint and set on the object returned by ppe().
    /// </summary>
    private void SetTextRenderingHint(int A_0)
    {
        TextRenderingHint hint = (TextRenderingHint)A_0;

        this.kup().ppe().TextRenderingHint = hint;
    }

    /// <summary>
    /// Six floats form the new matrix, which replaces the world transform through poz.
    /// </summary>
    private void SetWorldTransform(byte[] A_0)
    {
        int i = 0;

        int si = MetafileRecordBase.kug;

        Matrix matrix = this.ReadMatrix(A_0, ref i, si);

        this.kup().poz(matrix);
    }

    private void TranslateWorldTransform(byte[] A_0, int A_1)
    {
        if (A_0 == null)
        {
            throw new ArgumentNullException("");
        }

        int i = 0;

        int si = MetafileRecordBase.kug;

        float f1 = __n5feceb66ffc86f38d952786c(A_0, i, si);

        i += si;

        float f2 = __n5feceb66ffc86f38d952786c(A_0, i, si);

        MatrixOrder order = this.GetMatrixOrder(A_1);

        this.kup().pov(f1, f2, order);
    }

    /// <summary>
    /// Field order is version, one skipped integer, pen flags, one skipped integer, width, then
    /// each optional field whose flag bit is set, in the fixed order tested below, and finally the
    /// brush. Any mismatch in this order shifts every later read, including the brush.
    /// </summary>
    private Pen ReadPen(byte[] A_0, ref int A_1)
    {
        if (A_0 == null)
        {
            throw new ArgumentNullException("");
        }

        // qyv is cleared for every pen, so a cap path never outlives the pen that defined it.
        this.qyv = null;

        Pen pen = null;

        // The version is kept as a marker: the custom end-cap branch scans ahead for this same
        // value.
        int version = BitConverter.ToInt32(A_0, A_1);

        A_1 += MetafileRecordBase.kue;

        A_1 += MetafileRecordBase.kue;

        int intLen = MetafileRecordBase.kug;

        PenFlags flags = (PenFlags)BitConverter.ToInt32(A_0, A_1);

        A_1 += MetafileRecordBase.kue;

        A_1 += MetafileRecordBase.kue;

        float width = __n5feceb66ffc86f38d952786c(A_0, A_1, intLen);

        A_1 += intLen;

        // The pen starts with an empty color; its real paint arrives as the brush read at the end.
        pen = new Pen(Color.Empty, width);

        if ((flags & PenFlags.Transform) != 0)
        {
            Matrix matrix = this.ReadMatrix(A_0, ref A_1, MetafileRecordBase.kug);

            pen.Transform = matrix;
        }

        if ((flags & PenFlags.StartCap) != 0)
        {
            LineCap startCap = (LineCap)BitConverter.ToInt32(A_0, A_1);

            A_1 += MetafileRecordBase.kue;

            pen.StartCap = startCap;
        }

        if ((flags & PenFlags.EndCap) != 0)
        {
            LineCap endCap = (LineCap)BitConverter.ToInt32(A_0, A_1);

            A_1 += MetafileRecordBase.kue;

            pen.EndCap = endCap;
        }

        if ((flags & PenFlags.LineJoin) != 0)
        {
            int num2 = BitConverter.ToInt32(A_0, A_1);

            A_1 += MetafileRecordBase.kue;

            LineJoin lineJoin = (LineJoin)num2;

            pen.LineJoin = lineJoin;
        }

        if ((flags & PenFlags.MiterLimit) != 0)
        {
            float miterLimit = BitConverter.ToSingle(A_0, A_1);

            A_1 += MetafileRecordBase.kug;

            pen.MiterLimit = miterLimit;
        }

        if ((flags & PenFlags.DashStyle) != 0)
        {
            int num3 = BitConverter.ToInt32(A_0, A_1);

            A_1 += MetafileRecordBase.kue;

            DashStyle dashStyle = (DashStyle)num3;

            pen.DashStyle = dashStyle;
        }

        if ((flags & PenFlags.DashCap) != 0)
        {
            DashCap dashCap = (DashCap)BitConverter.ToInt32(A_0, A_1);

            A_1 += MetafileRecordBase.kue;

            pen.DashCap = dashCap;
        }

        if ((flags & PenFlags.DashOffset) != 0)
        {
            float dashOffset = BitConverter.ToSingle(A_0, A_1);

            A_1 += MetafileRecordBase.kug;

            pen.DashOffset = dashOffset;
        }

        if ((flags & PenFlags.DashPattern) != 0)
        {
            float[] values = this.ReadFloatArray(A_0, ref A_1, MetafileRecordBase.kug);

            pen.DashPattern = values;
        }

        if ((flags & PenFlags.Alignment) != 0)
        {
            int num4 = BitConverter.ToInt32(A_0, A_1);

            A_1 += MetafileRecordBase.kue;

            pen.Alignment = (PenAlignment)num4;
        }

        if ((flags & PenFlags.CompoundArray) != 0)
        {
            float[] array = this.ReadFloatArray(A_0, ref A_1, MetafileRecordBase.kug);

            pen.CompoundArray = array;
        }

        // The custom start cap is skipped using its size prefix and is never decoded.
        if ((flags & PenFlags.CustomStartCap) != 0)
        {
            int num6 = BitConverter.ToInt32(A_0, A_1);

            A_1 += MetafileRecordBase.kue;

            A_1 += num6;
        }

        // Four integers are skipped, an integer is read as the end cap, and the offset then moves
        // forward one integer at a time until it reaches a value equal to the pen's version. If no
        // such value follows, the scan runs off the array and throws, which drops the whole object
        // record.
        if ((flags & PenFlags.CustomEndCap) != 0)
        {
            A_1 += MetafileRecordBase.kue;

            A_1 += MetafileRecordBase.kue;

            A_1 += MetafileRecordBase.kue;

            A_1 += MetafileRecordBase.kue;

            LineCap endCap = (LineCap)BitConverter.ToInt32(A_0, A_1);

            int signature;

            do
            {
                A_1 += MetafileRecordBase.kue;

                signature = BitConverter.ToInt32(A_0, A_1);
            }
            while (signature != version);

            GraphicsPath capPath = this.ReadCustomCapPath(A_0, ref A_1, (int)flags);

            // A copy is built from the decoded path's points and types; DrawCurve later reads the
            // points of this copy.
            this.qyv = new GraphicsPath(capPath.PathPoints, capPath.PathTypes);

            pen.Width = width;

            pen.EndCap = endCap;
        }

        // The two-parameter ReadBrush skips one integer and then reads a brush type and its data,
        // the same layout as a stand-alone brush object.
        Brush brush = this.ReadBrush(A_0, ref A_1);

        pen.Brush = brush;

        return pen;
    }

    /// <summary>
    /// Skips one integer, reads the point count, skips two more, then reads the points and one type
    /// byte per point. The point width comes from the value passed in, which ReadPen supplies as
    /// the pen flags.
    /// </summary>
    private GraphicsPath ReadCustomCapPath(byte[] A_0, ref int A_1, int A_2)
    {
        GraphicsPath path = null;

        PointF[] points = null;

        int count = 0;

        A_1 += MetafileRecordBase.kue;

        count = BitConverter.ToInt32(A_0, A_1);

        A_1 += MetafileRecordBase.kue;

        A_1 += MetafileRecordBase.kue;

        points = this.ReadPoints(A_0, ref A_1, count, this.GetPointSize(A_2));

        byte[] types = new byte[count];

        Array.Copy(A_0, A_1, types, 0, count);

        path = new GraphicsPath(points, types);

        A_1 += count;

        return path;
    }

    /// <summary>
    /// After a skipped integer and the format: Unknown returns null; Bitmap is either raw pixels or
    /// compressed data filling the rest of the payload; Metafile carries an explicit length after
    /// one skipped integer. All but raw pixels are decoded by Image.FromStream.
    /// </summary>
    private Image ReadImage(byte[] A_0, ref int A_1)
    {
        if (A_0 == null)
        {
            throw new ArgumentNullException("");
        }

        A_1 += MetafileRecordBase.kue;

        int intLen = MetafileRecordBase.kue;

        Image image = null;

        ObjectImageFormat format = (ObjectImageFormat)BitConverter.ToInt32(A_0, A_1);

        A_1 += intLen;

        if (format == ObjectImageFormat.Unknown)
        {
            return image;
        }

        bool isRawBitmap = false;

        int length = 0;

        if (format == ObjectImageFormat.Bitmap)
        {
            int width = BitConverter.ToInt32(A_0, A_1);

            A_1 += intLen;

            int height = BitConverter.ToInt32(A_0, A_1);

            A_1 += intLen;

            int stride = BitConverter.ToInt32(A_0, A_1);

            A_1 += intLen;

            PixelFormat pixelFormat = (PixelFormat)BitConverter.ToInt32(A_0, A_1);

            A_1 += intLen;

            // A raw bitmap needs a non-zero width, height and stride; if any of them is zero, the
            // bytes that follow are read as a compressed image instead.
            isRawBitmap = width != 0 && height != 0 && stride != 0;

            A_1 += MetafileRecordBase.kue;

            if (isRawBitmap)
            {
                // Negative sizes, and pixel data longer than what remains in the payload, throw
                // here. For example, a stride of 16 and a height of 10 need 160 bytes after the
                // offset.
                if (width < 0 || height < 0 || stride < 0 || (long)stride * height > A_0.Length - A_1)
                {
                    throw new ArgumentOutOfRangeException("");
                }

                length = stride * height;

                byte[] pixels = new byte[length];

                Array.Copy(A_0, A_1, pixels, 0, length);

                Bitmap bitmap = new Bitmap(width, height, pixelFormat);

                BitmapData bitmapData = bitmap.LockBits(new Rectangle(0, 0, width, height), ImageLockMode.ReadWrite, pixelFormat);

                try
                {
                    // Rows are copied one by one because the locked bitmap's stride can differ
                    // from the record's. Only the smaller of the two strides is copied per row;
                    // with a record stride of 16 and a bitmap stride of 12, each row copies 12
                    // bytes from offset row × 16.
                    int targetStride = Math.Abs(bitmapData.Stride);

                    int rowBytes = Math.Min(stride, targetStride);

                    for (int row = 0; row < height; row++)
                    {
                        // The signed Stride is added per row, so a bottom-up bitmap with a
                        // negative stride is still filled in row order.
                        Marshal.Copy(pixels, row * stride, new IntPtr(bitmapData.Scan0.ToInt64() + (long)row * bitmapData.Stride), rowBytes);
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
                // A compressed bitmap takes all remaining bytes of the payload as its data.
                length = A_0.Length - A_1;
            }
        }
        else if (format == ObjectImageFormat.Metafile)
        {
            A_1 += MetafileRecordBase.kue;

            length = BitConverter.ToInt32(A_0, A_1);

            A_1 += MetafileRecordBase.kue;
        }

        if (!isRawBitmap)
        {
            // The stream is not disposed here, because Image.FromStream needs its stream for the
            // image's whole lifetime.
            MemoryStream stream = new MemoryStream(A_0, A_1, length);

            image = Image.FromStream(stream);
        }

        return image;
    }

    /// <summary>
    /// Skips one integer, then reads the point count and path flags. The flags choose the fill mode
    /// and the point width. Points, then one type byte per point follow, and the offset is padded
    /// after the type bytes.
    /// </summary>
    private GraphicsPath ReadPath(byte[] A_0, ref int A_1)
    {
        if (A_0 == null)
        {
            throw new ArgumentNullException("");
        }

        A_1 += MetafileRecordBase.kue;

        GraphicsPath path = null;

        int count = BitConverter.ToInt32(A_0, A_1);

        A_1 += MetafileRecordBase.kue;

        int pathFlags = BitConverter.ToInt32(A_0, A_1);

        A_1 += MetafileRecordBase.kue;

        FillMode fillMode = this.GetFillMode(pathFlags);

        // A zero or negative count yields an empty path that still gets the fill mode from the
        // flags.
        if (count <= 0)
        {
            path = new GraphicsPath();
        }
        else
        {
            PointF[] points = this.ReadPoints(A_0, ref A_1, count, this.GetPointSize(pathFlags));

            byte[] types = new byte[count];

            Array.Copy(A_0, A_1, types, 0, count);

            path = new GraphicsPath(points, types);

            A_1 += count;

            // The type bytes are padded to a multiple of four; with 5 points, 5 type bytes are
            // consumed, the remainder is 1, and 3 more bytes are skipped, which ends on an 8-byte
            // boundary.
            int remainder = count % 4;

            if (remainder > 0)
            {
                A_1 += 4 - remainder;
            }
        }

        path.FillMode = fillMode;

        return path;
    }

    /// <summary>
    /// After a skipped integer comes a node count, halved to get the number of combine modes. The
    /// modes come next, stored in reverse order, then the first node. Each following node is
    /// combined onto the result, so a tree of nodes is read as a flat chain.
    /// </summary>
    private Region ReadRegion(byte[] A_0, ref int A_1)
    {
        if (A_0 == null)
        {
            throw new ArgumentNullException("");
        }

        Region region = null;

        A_1 += MetafileRecordBase.kue;

        int intLen = MetafileRecordBase.kue;

        int count = BitConverter.ToInt32(A_0, A_1);

        A_1 += intLen;

        count /= 2;

        CombineMode[] modes = new CombineMode[count];

        for (int i = 0; i < count; i++)
        {
            // For a count of 4 there are two modes: the first mode read goes to index 1 and the
            // second to index 0. The first child node is therefore combined with the mode read
            // last.
            modes[modes.Length - 1 - i] = (CombineMode)BitConverter.ToInt32(A_0, A_1);

            A_1 += intLen;
        }

        region = this.ReadRegionNode(A_0, ref A_1, intLen);

        // The chain also stops when the payload runs out, so fewer nodes than modes leave the
        // later modes unused.
        if (A_1 >= A_0.Length || modes.Length <= 0)
        {
            return region;
        }

        for (int i = 0; i < modes.Length; i++)
        {
            if (A_1 >= A_0.Length)
            {
                break;
            }

            // A node type with no case returns null, and CombineRegions then throws, so the whole
            // region record is dropped by the catch in EnumerateRecord.
            Region child = this.ReadRegionNode(A_0, ref A_1, intLen);

            region = this.CombineRegions(region, child, modes[i]);
        }

        return region;
    }

    /// <summary>
    /// Skips one integer, then reads the em size (divided by ppi() from the context), the unit, the
    /// style, one skipped integer, the name length in characters, and the UTF-16 name.
    /// </summary>
    private Font ReadFont(byte[] A_0, ref int A_1)
    {
        if (A_0 == null)
        {
            throw new ArgumentNullException("");
        }

        A_1 += MetafileRecordBase.kue;

        int floatLen = MetafileRecordBase.kug;

        float emSize = __n5feceb66ffc86f38d952786c(A_0, A_1, floatLen);

        A_1 += floatLen;

        emSize /= this.kup().ppi();

        GraphicsUnit unit = (GraphicsUnit)BitConverter.ToInt32(A_0, A_1);

        A_1 += MetafileRecordBase.kue;

        FontStyle style = (FontStyle)BitConverter.ToInt32(A_0, A_1);

        A_1 += MetafileRecordBase.kue;

        A_1 += MetafileRecordBase.kue;

        int length = BitConverter.ToInt32(A_0, A_1);

        A_1 += MetafileRecordBase.kue;

        // The length counts characters; shifting left by one doubles it to bytes, so a 5-character
        // name reads 10 bytes.
        int num = length << 1;

        char[] hChars = Encoding.Unicode.GetChars(A_0, A_1, num);

        A_1 += num;

        string font = new string(hChars);

        return new Font(font, emSize, style, unit);
    }

    /// <summary>
    /// The fields are read in this fixed order: skipped integer, flags, skipped integer, alignment,
    /// line alignment, digit substitution method, digit language, first tab offset, hotkey prefix,
    /// 12 skipped bytes, trimming, tab count, range count. The tab stops and character ranges
    /// follow, and each block is applied only when its count is positive.
    /// </summary>
    private StringFormat ReadStringFormat(byte[] A_0, ref int A_1)
    {
        if (A_0 == null)
        {
            throw new ArgumentNullException("");
        }

        StringFormat format = null;

        A_1 += MetafileRecordBase.kue;

        int intLen = MetafileRecordBase.kue;

        StringFormatFlags formatFlags = (StringFormatFlags)BitConverter.ToInt32(A_0, A_1);

        A_1 += intLen;

        format = new StringFormat(formatFlags);

        A_1 += intLen;

        int num2 = BitConverter.ToInt32(A_0, A_1);

        A_1 += intLen;

        format.Alignment = (StringAlignment)num2;

        num2 = BitConverter.ToInt32(A_0, A_1);

        A_1 += intLen;

        format.LineAlignment = (StringAlignment)num2;

        num2 = BitConverter.ToInt32(A_0, A_1);

        A_1 += intLen;

        StringDigitSubstitute substitute = (StringDigitSubstitute)num2;

        // Only the low 16 bits carry the digit language; a stored 0x00010409 yields 0x0409.
        int digitLanguage = BitConverter.ToInt32(A_0, A_1) & 0xffff;

        A_1 += intLen;

        format.SetDigitSubstitution(digitLanguage, substitute);

        float firstTabOffset = BitConverter.ToSingle(A_0, A_1);

        A_1 += MetafileRecordBase.kug;

        num2 = BitConverter.ToInt32(A_0, A_1);

        A_1 += intLen;

        format.HotkeyPrefix = (HotkeyPrefix)num2;

        A_1 += 12;

        num2 = BitConverter.ToInt32(A_0, A_1);

        A_1 += intLen;

        format.Trimming = (StringTrimming)num2;

        int tabCount = BitConverter.ToInt32(A_0, A_1);

        A_1 += intLen;

        int rangeCount = BitConverter.ToInt32(A_0, A_1);

        A_1 += intLen;

        if (tabCount > 0)
        {
            float[] tabStops = new float[tabCount];

            for (int index = 0; index < tabCount; index++)
            {
                tabStops[index] = BitConverter.ToSingle(A_0, A_1);

                A_1 += MetafileRecordBase.kug;
            }

            format.SetTabStops(firstTabOffset, tabStops);
        }

        if (rangeCount > 0)
        {
            CharacterRange[] ranges = new CharacterRange[rangeCount];

            for (int i = 0; i < rangeCount; i++)
            {
                int first = BitConverter.ToInt32(A_0, A_1);

                A_1 += MetafileRecordBase.kue;

                int last = BitConverter.ToInt32(A_0, A_1);

                A_1 += MetafileRecordBase.kue;

                // Ranges are stored as first and last positions; CharacterRange takes a length, so
                // first 2 and last 7 become CharacterRange(2, 5).
                ranges[i] = new CharacterRange(first, last - first);
            }

            format.SetMeasurableCharacterRanges(ranges);
        }

        return format;
    }

    /// <summary>
    /// Reads a stand-alone brush object: one skipped integer, the brush type, then the data for
    /// that type. A type with no case returns null, which ReadObject then does not store.
    /// </summary>
    private Brush ReadBrush(byte[] A_0, ref int A_1)
    {
        Brush brush = null;

        A_1 += MetafileRecordBase.kue;

        BrushType type = (BrushType)BitConverter.ToInt32(A_0, A_1);

        A_1 += MetafileRecordBase.kue;

        switch (type)
        {
            case BrushType.SolidBrush:
                {
                    Color color = this.ReadColor(A_0, ref A_1);

                    brush = new SolidBrush(color);

                    break;
                }

            case BrushType.HatchBrush:
                brush = this.ReadHatchBrush(A_0, ref A_1);

                break;

            case BrushType.TextureBrush:
                brush = this.ReadTextureBrush(A_0, ref A_1);

                break;

            case BrushType.PathGradientBrush:
                brush = this.ReadPathGradientBrush(A_0, ref A_1);

                break;

            case BrushType.LienarGradientBrush:
                brush = this.ReadLinearGradientBrush(A_0, ref A_1);

                break;
        }

        return brush;
    }

    /// <summary>
    /// Hatch style followed by foreground and background colors, each in the byte order ReadColor
    /// expects.
    /// </summary>
    private Brush ReadHatchBrush(byte[] A_0, ref int A_1)
    {
        if (A_0 == null)
        {
            throw new ArgumentNullException("");
        }

        int num = BitConverter.ToInt32(A_0, A_1);

        A_1 += MetafileRecordBase.kue;

        HatchStyle style = (HatchStyle)num;

        Color foreColor = this.ReadColor(A_0, ref A_1);

        Color backColor = this.ReadColor(A_0, ref A_1);

        return new HatchBrush(style, foreColor, backColor);
    }

    /// <summary>
    /// Reads the flags, the wrap mode, a float rectangle and four colors, then optional matrix,
    /// blend and color-blend blocks in that order.
    /// </summary>
    private Brush ReadLinearGradientBrush(byte[] A_0, ref int A_1)
    {
        if (A_0 == null)
        {
            throw new ArgumentNullException("");
        }

        int colorCount = 4;

        GradientBrushFlags flags = this.ReadGradientFlags(A_0, ref A_1);

        WrapMode mode = this.ReadWrapMode(A_0, ref A_1);

        int floatLen = MetafileRecordBase.kug;

        RectangleF rect = this.ReadRectangleF(A_0, ref A_1, floatLen);

        Color[] colors = new Color[colorCount];

        for (int i = 0; i < colorCount; i++)
        {
            colors[i] = this.ReadColor(A_0, ref A_1);
        }

        // The brush is created with only the first two colors and an angle of 0; the other two
        // colors are read to keep the offset in step. The empty Blend set after this is replaced
        // when a blend block follows.
        LinearGradientBrush br = new LinearGradientBrush(rect, colors[0], colors[1], 0f);

        Blend blend = new Blend();

        br.Blend = blend;

        br.WrapMode = mode;

        if ((flags & GradientBrushFlags.Matrix) != 0)
        {
            Matrix matrix = this.ReadMatrix(A_0, ref A_1, floatLen);

            br.Transform = matrix;
        }

        if ((flags & GradientBrushFlags.Blend) != 0)
        {
            float[] positions;

            float[] factors;

            A_1 = this.ReadBlend(A_0, A_1, MetafileRecordBase.kug, out positions, out factors);

            Blend hb = new Blend();

            hb.Factors = factors;

            hb.Positions = positions;

            br.Blend = hb;
        }

        // The color blend is read only if bytes remain, so a flag with no data behind it does not
        // throw.
        if ((flags & GradientBrushFlags.ColorBlend) != 0 && A_1 < A_0.Length)
        {
            ColorBlend b1 = this.ReadColorBlend(A_0, ref A_1, MetafileRecordBase.kug);

            br.InterpolationColors = b1;
        }

        br.GammaCorrection = (flags & GradientBrushFlags.GammaCorrection) != 0;

        return br;
    }

    /// <summary>
    /// Reads the flags, wrap mode, center color, center point, surround colors, one skipped integer
    /// and a boundary path via ReadPath. Optional matrix, blend, color-blend and focus-scale blocks
    /// follow in that order.
    /// </summary>
    private Brush ReadPathGradientBrush(byte[] A_0, ref int A_1)
    {
        if (A_0 == null)
        {
            throw new ArgumentNullException("");
        }

        GraphicsPath path = null;

        GradientBrushFlags flags = this.ReadGradientFlags(A_0, ref A_1);

        WrapMode mode = this.ReadWrapMode(A_0, ref A_1);

        Color centerColor = this.ReadColor(A_0, ref A_1);

        PointF point = this.ReadPoint(A_0, ref A_1, MetafileRecordBase.kug);

        int count = BitConverter.ToInt32(A_0, A_1);

        A_1 += MetafileRecordBase.kue;

        Color[] surroundColors = new Color[count];

        for (int i = 0; i < count; i++)
        {
            surroundColors[i] = this.ReadColor(A_0, ref A_1);
        }

        A_1 += MetafileRecordBase.kue;

        path = this.ReadPath(A_0, ref A_1);

        // The brush is built from the boundary path's points; the path's point types and fill mode
        // are not passed on.
        PathGradientBrush brush = new PathGradientBrush(path.PathPoints, mode);

        brush.CenterColor = centerColor;

        brush.CenterPoint = point;

        brush.SurroundColors = surroundColors;

        Blend blend = new Blend();

        brush.Blend = blend;

        if ((flags & GradientBrushFlags.Matrix) != 0)
        {
            Matrix matrix = this.ReadMatrix(A_0, ref A_1, MetafileRecordBase.kug);

            brush.Transform = matrix;
        }

        if ((flags & GradientBrushFlags.Blend) != 0)
        {
            float[] positions;

            float[] factors;

            A_1 = this.ReadBlend(A_0, A_1, MetafileRecordBase.kug, out positions, out factors);

            Blend b = new Blend();

            b.Factors = factors;

            b.Positions = positions;

            brush.Blend = b;
        }

        if ((flags & GradientBrushFlags.ColorBlend) != 0)
        {
            ColorBlend b1 = this.ReadColorBlend(A_0, ref A_1, MetafileRecordBase.kug);

            brush.InterpolationColors = b1;
        }

        if ((flags & GradientBrushFlags.FocusScales) != 0)
        {
            // One integer is skipped before the two focus scale floats.
            A_1 += MetafileRecordBase.kue;

            PointF focusScales = this.ReadPoint(A_0, ref A_1, MetafileRecordBase.kug);

            brush.FocusScales = focusScales;
        }

        return brush;
    }

    /// <summary>
    /// Bit 2 of the brush flags means a transform matrix precedes the image. The image is decoded
    /// with the same reader as image objects.
    /// </summary>
    private Brush ReadTextureBrush(byte[] A_0, ref int A_1)
    {
        int flags = BitConverter.ToInt32(A_0, A_1);

        A_1 += MetafileRecordBase.kue;

        bool flag = (flags & 2) != 0;

        WrapMode mode = this.ReadWrapMode(A_0, ref A_1);

        Matrix matrix = null;

        if (flag)
        {
            matrix = this.ReadMatrix(A_0, ref A_1, MetafileRecordBase.kug);
        }

        Image image = this.ReadImage(A_0, ref A_1);

        TextureBrush br = new TextureBrush(image, mode);

        if (flag)
        {
            br.Transform = matrix;
        }

        return br;
    }

    /// <summary>
    /// Bit 0x4000 of the flags selects the kug width for coordinates; without it the compact kuf
    /// width is used. Flags 0x4005 choose kug and 0x0005 choose kuf.
    /// </summary>
    private int GetPointSize(int A_0)
    {
        int intLen;

        if ((A_0 & 16384) != 0)
        {
            intLen = MetafileRecordBase.kug;
        }

        else
            intLen = MetafileRecordBase.kuf;

        return intLen;
    }

    private WrapMode ReadWrapMode(byte[] A_0, ref int A_1)
    {
        int num = BitConverter.ToInt32(A_0, A_1);

        A_1 += MetafileRecordBase.kue;

        return (WrapMode)num;
    }

    private GradientBrushFlags ReadGradientFlags(byte[] A_0, ref int A_1)
    {
        int num = BitConverter.ToInt32(A_0, A_1);

        A_1 += MetafileRecordBase.kue;

        return (GradientBrushFlags)num;
    }

    /// <summary>
    /// Returns the new offset instead of taking it by ref. Reads a count, that many positions, then
    /// as many factors, and sorts the two arrays together by position.
    /// </summary>
    private int ReadBlend(byte[] A_0, int A_1, int A_2, out float[] A_3, out float[] A_4)
    {
        int duration = A_1;

        int num = BitConverter.ToInt32(A_0, duration);

        duration += MetafileRecordBase.kue;

        A_3 = new float[num];

        A_4 = new float[num];

        for (int i = 0; i < num; i++)
        {
            A_3[i] = __n5feceb66ffc86f38d952786c(A_0, duration, A_2);

            duration += A_2;
        }

        for (int index = 0; index < num; index++)
        {
            A_4[index] = __n5feceb66ffc86f38d952786c(A_0, duration, A_2);

            duration += A_2;
        }

        // Array.Sort with two arrays keeps each factor with its position: positions [1, 0, 0.5]
        // with factors [a, b, c] become [0, 0.5, 1] and [b, c, a].
        Array.Sort(A_3, A_4);

        return duration;
    }

    /// <summary>
    /// Reads a count, that many positions, then as many colors. The pairs are sorted together by
    /// position, as ReadBlend does, before they go into the ColorBlend.
    /// </summary>
    private ColorBlend ReadColorBlend(byte[] A_0, ref int A_1, int A_2)
    {
        int num = BitConverter.ToInt32(A_0, A_1);

        A_1 += MetafileRecordBase.kue;

        float[] temp3 = new float[num];

        for (int i = 0; i < num; i++)
        {
            float num2 = __n5feceb66ffc86f38d952786c(A_0, A_1, A_2);

            A_1 += A_2;

            temp3[i] = num2;
        }

        Color[] array = new Color[num];

        for (int i = 0; i < num; i++)
        {
            Color color = this.ReadColor(A_0, ref A_1);

            array[i] = color;
        }

        ColorBlend blend = new ColorBlend(num);

        Array.Sort(temp3, array);

        blend.Positions = temp3;

        blend.Colors = array;

        return blend;
    }

    /// <summary>
    /// Reads A_2 points in sequence, each as X then Y at the A_3 width, advancing the shared
    /// offset.
    /// </summary>
    private PointF[] ReadPoints(byte[] A_0, ref int A_1, int A_2, int A_3)
    {
        PointF[] points = new PointF[A_2];

        for (int i = 0; i < A_2; i++)
        {
            points[i] = this.ReadPoint(A_0, ref A_1, A_3);
        }

        return points;
    }

    private PointF ReadPoint(byte[] A_0, ref int A_1, int A_2)
    {
        float x = __n5feceb66ffc86f38d952786c(A_0, A_1, A_2);

        A_1 += A_2;

        float y = __n5feceb66ffc86f38d952786c(A_0, A_1, A_2);

        A_1 += A_2;

        return new PointF(x, y);
    }

    /// <summary>
    /// The fields are X, Y, width and height, each at the A_2 width, so the same reader serves
    /// float and compact encodings.
    /// </summary>
    private RectangleF ReadRectangleF(byte[] A_0, ref int A_1, int A_2)
    {
        if (A_0 == null)
        {
            throw new ArgumentNullException("");
        }

        float x = __n5feceb66ffc86f38d952786c(A_0, A_1, A_2);

        A_1 += A_2;

        float y = __n5feceb66ffc86f38d952786c(A_0, A_1, A_2);

        A_1 += A_2;

        float width = __n5feceb66ffc86f38d952786c(A_0, A_1, A_2);

        A_1 += A_2;

        float height = __n5feceb66ffc86f38d952786c(A_0, A_1, A_2);

        A_1 += A_2;

        return new RectangleF(x, y, width, height);
    }

    /// <summary>
    /// Reads an integer without moving the offset, despite taking it by ref.
    /// </summary>
    private int PeekInt32(byte[] A_0, ref int A_1)
    {
        int value = BitConverter.ToInt32(A_0, A_1);

        return value;
    }

    /// <summary>
    /// Bytes are stored blue, green, red, alpha; the bytes 0x00, 0x80, 0xFF, 0xC0 give alpha 0xC0,
    /// red 0xFF, green 0x80 and blue 0x00.
    /// </summary>
    private Color ReadColor(byte[] A_0, ref int A_1)
    {
        if (A_0 == null)
        {
            throw new ArgumentNullException("");
        }

        byte blue = A_0[A_1];

        A_1 += 1;

        byte green = A_0[A_1];

        A_1 += 1;

        byte red = A_0[A_1];

        A_1 += 1;

        byte alpha = A_0[A_1];

        A_1 += 1;

        return Color.FromArgb(alpha, red, green, blue);
    }

    /// <summary>
    /// Six values in Matrix constructor order: m11, m12, m21, m22, dx, dy.
    /// </summary>
    private Matrix ReadMatrix(byte[] A_0, ref int A_1, int A_2)
    {
        if (A_0 == null)
        {
            throw new ArgumentNullException("");
        }

        float[] values = new float[6];

        for (int i = 0; i < values.Length; i++)
        {
            float temp_ = __n5feceb66ffc86f38d952786c(A_0, A_1, A_2);

            A_1 += A_2;

            values[i] = temp_;
        }

        return new Matrix(values[0], values[1], values[2], values[3], values[4], values[5]);
    }

    /// <summary>
    /// The mode is the second byte of the flags: 0x0305 shifted right by 8 and masked gives 3,
    /// which is CombineMode.Xor.
    /// </summary>
    private CombineMode GetCombineMode(int A_0)
    {
        int mode = (A_0 >> 8) & 0xff;

        return (CombineMode)mode;
    }

    /// <summary>
    /// Bit 0x2000 selects Append, otherwise Prepend; flags 0x2000 append, and flags 0 prepend.
    /// </summary>
    private MatrixOrder GetMatrixOrder(int A_0)
    {
        if ((A_0 & 8192) != 0)
        {
            return MatrixOrder.Append;
        }

        return MatrixOrder.Prepend;
    }

    /// <summary>
    /// A count prefix followed by that many values at the A_2 width; it backs both the dash pattern
    /// and the compound array.
    /// </summary>
    private float[] ReadFloatArray(byte[] A_0, ref int A_1, int A_2)
    {
        if (A_0 == null)
        {
            throw new ArgumentNullException("");
        }

        int num = BitConverter.ToInt32(A_0, A_1);

        A_1 += MetafileRecordBase.kue;

        float[] temp3 = new float[num];

        for (int i = 0; i < num; i++)
        {
            float num2 = __n5feceb66ffc86f38d952786c(A_0, A_1, A_2);

            A_1 += A_2;

            temp3[i] = num2;
        }

        return temp3;
    }

    /// <summary>
    /// Skips one integer before ReadPath, which skips another of its own, so two integers precede
    /// the path's point count.
    /// </summary>
    private GraphicsPath ReadRegionPath(byte[] A_0, ref int A_1, int A_2)
    {
        if (A_0 == null)
        {
            throw new ArgumentNullException("");
        }

        A_1 += MetafileRecordBase.kue;

        return this.ReadPath(A_0, ref A_1);
    }

    /// <summary>
    /// Reads the node type and builds a rectangle, path, empty or infinite region. An unknown type
    /// returns null without consuming any more bytes.
    /// </summary>
    private Region ReadRegionNode(byte[] A_0, ref int A_1, int A_2)
    {
        if (A_0 == null)
        {
            throw new ArgumentNullException("");
        }

        Region region = null;

        GraphicsPath path;

        int value = BitConverter.ToInt32(A_0, A_1);

        A_1 += MetafileRecordBase.kue;

        ObjectRegionInitState state = (ObjectRegionInitState)value;

        switch (state)
        {
            case ObjectRegionInitState.Rectangle:
                {
                    RectangleF rectangle = this.ReadRectangleF(A_0, ref A_1, A_2);

                    region = new Region(rectangle);

                    break;
                }

            case ObjectRegionInitState.GraphpicsPath:
                path = this.ReadRegionPath(A_0, ref A_1, A_2);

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
    /// Replace returns a clone of the child, so the caller's region is not changed in that case;
    /// every other mode modifies A_0 in place and returns it. A mode with no case returns A_0
    /// unchanged.
    /// </summary>
    private Region CombineRegions(Region A_0, Region A_1, CombineMode A_2)
    {
        if (A_0 == null)
        {
            throw new ArgumentNullException("");
        }

        if (A_1 == null)
        {
            throw new ArgumentNullException("");
        }

        switch (A_2)
        {
            case CombineMode.Replace:
                A_0 = A_1.Clone();

                break;

            case CombineMode.Intersect:
                A_0.Intersect(A_1);

                break;

            case CombineMode.Union:
                A_0.Union(A_1);

                break;

            case CombineMode.Xor:
                A_0.Xor(A_1);

                break;

            case CombineMode.Exclude:
                A_0.Exclude(A_1);

                break;

            case CombineMode.Complement:
                A_0.Complement(A_1);

                break;
        }

        return A_0;
    }

    /// <summary>
    /// The object id is the low byte of the flags: 0x8102 gives 2.
    /// </summary>
    private int GetObjectId(int A_0)
    {
        int num = A_0 & 0xff;

        return num;
    }

    /// <summary>
    /// Bit 0x8000 means the brush is stored inline as a color; otherwise the payload holds a table
    /// id.
    /// </summary>
    private bool IsColorBrush(int A_0)
    {
        bool flag = (A_0 & 32768) > 0;

        return flag;
    }

    /// <summary>
    /// The same 0x2000 bit that GetMatrixOrder reads: set means Winding, clear means Alternate.
    /// </summary>
    private FillMode GetFillMode(int A_0)
    {
        if ((A_0 & 8192) != 0)
        {
            return FillMode.Winding;
        }

        return FillMode.Alternate;
    }

    /// <summary>
    /// The color bit in the flags picks an inline color or a table id. Only the id form advances by
    /// a whole integer; the color form consumes four bytes.
    /// </summary>
    private Brush ReadBrush(byte[] A_0, ref int A_1, int A_2)
    {
        Brush brush2;

        if (this.IsColorBrush(A_2))
        {
            Color color = this.ReadColor(A_0, ref A_1);

            brush2 = new SolidBrush(color);
        }
        else
        {
            int key = BitConverter.ToInt32(A_0, A_1);

            A_1 += MetafileRecordBase.kue;

            brush2 = this.Objects.nzo(key);
        }

        return brush2;
    }

    /// <summary>
    /// Same decoding as the overload above, but also reports through A_3 whether the brush was
    /// created here and so must be disposed by the caller.
    /// </summary>
    private Brush ReadBrush(byte[] A_0, ref int A_1, int A_2, out bool A_3)
    {
        Brush brush;

        if (this.IsColorBrush(A_2))
        {
            Color color = this.ReadColor(A_0, ref A_1);

            brush = new SolidBrush(color);

            A_3 = true;
        }
        else
        {
            int key = BitConverter.ToInt32(A_0, A_1);

            A_1 += MetafileRecordBase.kue;

            brush = this.Objects.nzo(key);

            A_3 = false;
        }

        return brush;
    }

    /// <summary>
    /// Four integers, X, Y, width, height, used for the EMF header bounds.
    /// </summary>
    private Rectangle ReadRectangle(byte[] A_0, ref int A_1)
    {
        int intLen = MetafileRecordBase.kue;

        int x = BitConverter.ToInt32(A_0, A_1);

        A_1 += intLen;

        int y = BitConverter.ToInt32(A_0, A_1);

        A_1 += intLen;

        int width = BitConverter.ToInt32(A_0, A_1);

        A_1 += intLen;

        int height = BitConverter.ToInt32(A_0, A_1);

        A_1 += intLen;

        return new Rectangle(x, y, width, height);
    }

    /// <summary>
    /// A GetDC record switches on forwarding unless the metafile is EmfPlusDual. While forwarding
    /// is on, records inside the EMF range are replayed by the base PlayRecord; the first record
    /// outside that range switches forwarding off again.
    /// </summary>
    private void PlayGdiRecord(EmfPlusRecordType A_0, int A_1, int A_2, IntPtr A_3, PlayRecordCallback A_4)
    {
        if (A_0 == EmfPlusRecordType.GetDC && this.GetMetafileType() != MetafileType.EmfPlusDual)
        {
            this.qyu = true;

            return;
        }

        if (!this.qyu)
        {
            return;
        }

        bool flag = A_0 >= EmfPlusRecordType.EmfMin && A_0 <= EmfPlusRecordType.EmfMax;

        if (flag)
        {
            this.PlayRecord(A_0, A_1, A_2, A_3, A_4);

            return;
        }

        this.qyu = false;
    }

    /// <summary>
    /// Rejects a rectangle with any NaN component; infinities and negative sizes pass.
    /// </summary>
    private bool IsValidRectangle(RectangleF A_0)
    {
        if (Single.IsNaN(A_0.X) || Single.IsNaN(A_0.Y))
        {
            return false;
        }

        if (Single.IsNaN(A_0.Width) || Single.IsNaN(A_0.Height))
        {
            return false;
        }

        return true;
    }

    /// <summary>
    /// Returns a JPEG re-encoding at quality 100 of a non-PNG Bitmap, or null when the image is
    /// null, not a Bitmap, PNG, when no JPEG encoder is installed, or when saving fails. The caller
    /// owns any stream returned.
    /// </summary>
    private MemoryStream ToJpegStream(Image A_0)
    {
        MemoryStream memoryStream = null;

        ImageCodecInfo encoderInfo = null;

        EncoderParameter encodeParam;

        EncoderParameters encodePmas;

        if (A_0 == null)
        {
            return null;
        }

        if (!(A_0 is Bitmap))
        {
            return null;
        }

        if (A_0.RawFormat.Equals(ImageFormat.Png))
        {
            return null;
        }

        memoryStream = new MemoryStream();

        encodeParam = new EncoderParameter(System.Drawing.Imaging.Encoder.Quality, (byte)100);

        encodePmas = new EncoderParameters(1);

        encodePmas.Param[0] = encodeParam;

        ImageCodecInfo[] infoArray = ImageCodecInfo.GetImageEncoders();

        for (int i = 0; i < infoArray.Length; i++)
        {
            if (infoArray[i].MimeType == "image/jpeg")
            {
                encoderInfo = infoArray[i];

                break;
            }
        }

        if (encoderInfo == null)
        {
            memoryStream.Dispose();

            return null;
        }

        // A failed save disposes the stream and returns null, so the caller falls back to the
        // source image. The encoder parameter is released whether or not the save succeeded.
        try
        {
            try
            {
                A_0.Save(memoryStream, encoderInfo, encodePmas);
            }
            catch
            {
                memoryStream.Dispose();

                memoryStream = null;
            }
        }
        finally
        {
            encodeParam.Dispose();

            encodeParam = null;

            encoderInfo = null;
        }

        return memoryStream;
    }

    /// <summary>
    /// Checks for any character in the Devanagari block, U+0900 to U+097F; an empty string returns
    /// false.
    /// </summary>
    private bool ContainsDevanagari(string A_0)
    {
        foreach (char c in A_0)
        {
            if (c >= 0x900 && c <= 0x97F)
            {
                return true;
            }
        }

        return false;
    }
}

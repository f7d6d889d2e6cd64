/*
 * Plays back an EMF+ metafile one record at a time, turning each record's bytes into
 * System.Drawing objects and geometry and passing them to the object returned by jnn(). The base
 * class runs the enumeration through the delegate from CreateEnumerateProc. EnumerateRecord copies
 * each record into a managed array, may replay classic GDI records, and then dispatches on the
 * record type. Object records decode pens, brushes, paths, regions, images, fonts and string
 * formats and store them in the ObjectRegistry under the id held in the low byte of the flags, and
 * drawing records fetch them again by that id. Save, Restore and container records store and fetch
 * state through the same registry by a stack index, so a Restore or EndContainer depends on the
 * state its matching earlier record stored.
 */
using System;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Drawing.Imaging;
using System.Drawing.Text;
using System.IO;
using System.Runtime.InteropServices;
using System.Text;
using LanvoDex.Actions;
using LanvoDex.Graphics;
using LanvoDex.Graphics.Images.Metafiles;

/// <summary>
/// Extends BitmapRegionPainter with EMF+ record decoding. Its fields carry state between records:
/// pmz is the object registry, pnc the metafile type, pnd opens and closes the GDI passthrough
/// window, pne holds the custom end cap path from the last decoded pen, and pnf is set at
/// construction and cleared by FillRects.
/// </summary>
internal class MetafileRenderer : BitmapRegionPainter
{
    /// <summary>
    /// Returns pnc, which only the MetafileType constructor assigns; the GraphicsContext
    /// constructor leaves it untouched.
    /// </summary>
    public override MetafileType GetMetafileType()
    {
        return pnc;
    }

    /// <summary>
    /// Gives one access point to the registry that object records fill and that drawing, Save and
    /// container records read back by id or stack index.
    /// </summary>
    private ObjectRegistry GetObjects()
    {
        return pmz;
    }

    /// <summary>
    /// Builds an empty object registry, arms the pnf check that FillRects consults, records the
    /// metafile type, and creates one PdfUnitConvertor for the frame width and one for the frame
    /// height.
    /// </summary>
    public MetafileRenderer(MetafileType type, SizeF frameSize) : base(frameSize)
    {
        pmz = new ObjectRegistry();
        pnf = true;
        pnc = type;
        pna = new PdfUnitConvertor(frameSize.Width);
        pnb = new PdfUnitConvertor(frameSize.Height);
    }

    /// <summary>
    /// Does the same setup as the other constructor but takes its drawing context from the base
    /// class and does not record a metafile type.
    /// </summary>
    public MetafileRenderer(GraphicsContext context, SizeF frameSize) : base(context)
    {
        pmz = new ObjectRegistry();
        pnf = true;
        pna = new PdfUnitConvertor(frameSize.Width);
        pnb = new PdfUnitConvertor(frameSize.Height);
    }

    /// <summary>
    /// Hands the base class a delegate to EnumerateRecord, so every record of the metafile being
    /// enumerated passes through that method.
    /// </summary>
    protected override Graphics.EnumerateMetafileProc CreateEnumerateProc()
    {
        return new Graphics.EnumerateMetafileProc(EnumerateRecord);
    }

    /// <summary>
    /// Called once per record. It copies the payload, lets PlayGdiRecord replay classic GDI
    /// records, then sends EMF+ records to the matching handler along with the raw flags word. Each
    /// handler reads the object id, point size, combine mode or matrix order from those flags.
    /// </summary>
    private bool EnumerateRecord(EmfPlusRecordType recordType, int flags, int dataSize, IntPtr data, PlayRecordCallback callbackData)
    {
        // A dataSize of zero gives an empty array. When data is a null pointer the array keeps its
        // zero bytes, so handlers read zeros instead of dereferencing the pointer.
        byte[] recordData = new byte[dataSize];
        if (data != IntPtr.Zero)
        {
            Marshal.Copy(data, recordData, 0, dataSize);
        }
        // Runs before any handler, so a record inside the GDI passthrough window is replayed here
        // and then still goes through the checks below.
        PlayGdiRecord(recordType, flags, dataSize, data, callbackData);

        try
        {
            // The EMF header and EMF end-of-file records are classic EMF types. They are tested
            // before the switch and return at once, so they never reach the default branch.
            if (recordType == EmfPlusRecordType.EmfHeader)
            {
                ReadEmfHeader(recordData);
                return true;
            }
            if (recordType == EmfPlusRecordType.EmfEof)
            {
                EndOfFile();
                return true;
            }

            switch (recordType)
            {
                case EmfPlusRecordType.Header:
                    ReadHeader(recordData, flags);
                    break;
                case EmfPlusRecordType.EndOfFile:
                    EndOfFile();
                    break;
                case EmfPlusRecordType.Object:
                    ReadObject(recordData, flags);
                    break;
                case EmfPlusRecordType.Clear:
                    Clear(recordData);
                    break;
                case EmfPlusRecordType.FillRects:
                    FillRects(recordData, flags);
                    break;
                case EmfPlusRecordType.DrawRects:
                    DrawRects(recordData, flags);
                    break;
                case EmfPlusRecordType.FillPolygon:
                    FillPolygon(recordData, flags);
                    break;
                case EmfPlusRecordType.DrawLines:
                    DrawLines(recordData, flags);
                    break;
                case EmfPlusRecordType.FillEllipse:
                    FillEllipse(recordData, flags);
                    break;
                case EmfPlusRecordType.DrawEllipse:
                    DrawEllipse(recordData, flags);
                    break;
                case EmfPlusRecordType.FillPie:
                    FillPie(recordData, flags);
                    break;
                case EmfPlusRecordType.DrawPie:
                    DrawPie(recordData, flags);
                    break;
                case EmfPlusRecordType.DrawArc:
                    DrawArc(recordData, flags);
                    break;
                case EmfPlusRecordType.FillRegion:
                    FillRegion(recordData, flags);
                    break;
                case EmfPlusRecordType.FillPath:
                    FillPath(recordData, flags);
                    break;
                case EmfPlusRecordType.DrawPath:
                    DrawPath(recordData, flags);
                    break;
                case EmfPlusRecordType.FillClosedCurve:
                    FillClosedCurve(recordData, flags);
                    break;
                case EmfPlusRecordType.DrawClosedCurve:
                    DrawClosedCurve(recordData, flags);
                    break;
                case EmfPlusRecordType.DrawCurve:
                    DrawCurve(recordData, flags);
                    break;
                case EmfPlusRecordType.DrawBeziers:
                    DrawBeziers(recordData, flags);
                    break;
                case EmfPlusRecordType.DrawImage:
                    DrawImage(recordData, flags);
                    break;
                case EmfPlusRecordType.DrawImagePoints:
                    DrawImagePoints(recordData, flags);
                    break;
                case EmfPlusRecordType.DrawString:
                    DrawString(recordData, flags);
                    break;
                case EmfPlusRecordType.SetRenderingOrigin:
                    SetRenderingOrigin(recordData);
                    break;
                case EmfPlusRecordType.SetAntiAliasMode:
                    SetAntiAliasMode(recordData, flags);
                    break;
                case EmfPlusRecordType.SetTextRenderingHint:
                    SetTextRenderingHint(flags);
                    break;
                // These rendering-state records are accepted and ignored. Listing them keeps them
                // out of the default branch, which would otherwise try to play them.
                case EmfPlusRecordType.SetTextContrast:
                case EmfPlusRecordType.SetInterpolationMode:
                case EmfPlusRecordType.SetPixelOffsetMode:
                case EmfPlusRecordType.SetCompositingMode:
                case EmfPlusRecordType.SetCompositingQuality:
                    break;
                case EmfPlusRecordType.Save:
                    Save(recordData);
                    break;
                case EmfPlusRecordType.Restore:
                    Restore(recordData);
                    break;
                case EmfPlusRecordType.BeginContainer:
                    BeginContainer(recordData, flags);
                    break;
                case EmfPlusRecordType.BeginContainerNoParams:
                    BeginContainerNoParams(recordData);
                    break;
                case EmfPlusRecordType.EndContainer:
                    EndContainer(recordData);
                    break;
                case EmfPlusRecordType.SetWorldTransform:
                    SetWorldTransform(recordData);
                    break;
                case EmfPlusRecordType.ResetWorldTransform:
                    ResetWorldTransform(recordData);
                    break;
                case EmfPlusRecordType.MultiplyWorldTransform:
                    MultiplyWorldTransform(recordData, flags);
                    break;
                case EmfPlusRecordType.TranslateWorldTransform:
                    TranslateWorldTransform(recordData, flags);
                    break;
                case EmfPlusRecordType.ScaleWorldTransform:
                    ScaleWorldTransform(recordData, flags);
                    break;
                case EmfPlusRecordType.RotateWorldTransform:
                    RotateWorldTransform(recordData, flags);
                    break;
                // The page transform is applied only when jnn().oen() is false, and
                // jnn().oeb(true) is called just before SetPageTransform runs.
                case EmfPlusRecordType.SetPageTransform:
                    if (!jnn().oen())
                    {
                        jnn().oeb(true);
                        SetPageTransform(recordData, flags);
                    }
                    break;
                case EmfPlusRecordType.ResetClip:
                    ResetClip(recordData);
                    break;
                case EmfPlusRecordType.SetClipRect:
                    SetClipRect(recordData, flags);
                    break;
                case EmfPlusRecordType.SetClipPath:
                    SetClipPath(recordData, flags);
                    break;
                case EmfPlusRecordType.SetClipRegion:
                    SetClipRegion(recordData, flags);
                    break;
                case EmfPlusRecordType.OffsetClip:
                    OffsetClip(recordData);
                    break;
                case EmfPlusRecordType.DrawDriverString:
                    DrawDriverString(recordData, flags);
                    break;
                // Records with no handler are passed to PlayRecord. The exception thrown when it
                // returns false is caught by the empty catch below, so such a record is dropped
                // and enumeration carries on.
                default:
                    if (!PlayRecord(recordType, flags, dataSize, data, callbackData))
                    {
                        throw new Exception(PdfNamedAction.b("\x3\x5\x7\v\r\x11\x13!aqz\"xzx~p`b$p%|'x\x7\'d\b*\f,Ӷڰ\u1434\u3439ӭҽ\u2c31ְӼѻ\u3c3bӪҺѿܣԱ", 13));
                    }
                    break;
            }
        }
        catch
        {
        }
        // Every path returns true, so enumeration keeps going even after a handler threw.
        return true;
    }

    /// <summary>
    /// Controls replay of classic GDI records placed after a GetDC record. A GetDC record sets pnd
    /// unless jnr() reports EmfPlusDual, and returns without replaying anything. While pnd is set,
    /// each classic record is played. The first record outside the classic range clears pnd again.
    /// </summary>
    private void PlayGdiRecord(EmfPlusRecordType recordType, int flags, int dataSize, IntPtr data, PlayRecordCallback callbackData)
    {
        if (recordType == EmfPlusRecordType.GetDC && jnr() != MetafileType.EmfPlusDual)
        {
            pnd = true;
            return;
        }
        if (!pnd)
        {
            return;
        }
        // In EmfPlusRecordType the classic EMF records have the values 1 to 122, so this test
        // separates them from EMF+ records.
        bool isGdiRecord = (int)recordType >= 1 && (int)recordType <= 122;
        if (isGdiRecord)
        {
            PlayRecord(recordType, flags, dataSize, data, callbackData);
        }
        else
        {
            pnd = false;
        }
    }

    /// <summary>
    /// Applies the unit from jnv() unless it is Display, and the value from jnt() unless it is
    /// exactly 1, through jnn(). The record payload and flags are not read.
    /// </summary>
    private void ReadHeader(byte[] data, int flags)
    {
        if (jnv() != GraphicsUnit.Display)
        {
            jnn().oeb(jnv());
        }
        if (jnt() != 1f)
        {
            jnn().odx(jnt());
        }
    }

    /// <summary>
    /// Reads the EMF header: an integer bounds rectangle, a second rectangle that is skipped, and
    /// ten Int32 fields that are stepped over. It then works out the scale from those bounds to the
    /// drawing area. Example: bounds (10,5,200,100) become 201x101 at (0,0) with origin (-8,-3).
    /// With a drawing area of 402x101, scaleX is 402/201 = 2 and scaleY is 101/101 = 1, and both
    /// are passed to jnn().odx.
    /// </summary>
    private void ReadEmfHeader(byte[] data)
    {
        if (data == null)
        {
            throw new ArgumentNullException(PdfNamedAction.b("\x6\b\n\x10\f\x14\a\x15\x1f\x1b\x1d#\x19\x19!'*=s`^O^", 3));
        }

        // The header fields are Int32 values, so the read position moves by jnc after each one, in
        // the same way ReadRectangle moves it.
        int unitLen = GdiDeviceBase.jnc;
        int index = 0;
        Rectangle rect = ReadRectangle(data, ref index);
        ReadRectangle(data, ref index);
        for (int i = 0; i < 10; i++)
        {
            BitConverter.ToInt32(data, index);
            index += unitLen;
        }

        // The original bounds origin is kept here, before the rectangle is moved to (0,0), because
        // the scale and origin code below still needs it.
        PointF offsetPos = rect.Location;
        if (offsetPos != PointF.Empty)
        {
            // A bounds rectangle that does not start at (0,0) is widened and heightened by one and
            // moved to the origin. Later scale ratios use this adjusted size.
            rect.Width += 1;
            rect.Height += 1;
            rect.Location = Point.Empty;
        }

        // When jnn().oeo() is true the bounds size is used as the drawing area, which makes both
        // ratios 1 when there is no offset. Otherwise the size of jnn().oef() is used.
        SizeF sizeDrawArea = jnn().oeo() ? (SizeF)rect.Size : jnn().oef().Size;

        // Equal sizes give exactly 1 instead of a division result, so an unscaled frame keeps a
        // scale of 1.
        float scaleX = sizeDrawArea.Width == rect.Width ? 1f : sizeDrawArea.Width / rect.Width;
        float scaleY = sizeDrawArea.Height + offsetPos.Y == rect.Height ? 1f : sizeDrawArea.Height / rect.Height;
        PointF origin = PointF.Empty;

        // When the bounds have an offset, any negative offset is added to the drawing size before
        // dividing, and the origin is moved back by the offset plus 2 on each axis.
        if (offsetPos != PointF.Empty)
        {
            if (offsetPos.X < 0f)
            {
                scaleX = sizeDrawArea.Width + offsetPos.X == rect.Width ? 1f : (sizeDrawArea.Width + offsetPos.X) / rect.Width;
            }
            if (offsetPos.Y < 0f)
            {
                scaleY = sizeDrawArea.Width + offsetPos.Y == rect.Height ? 1f : (sizeDrawArea.Height + offsetPos.Y) / rect.Height;
            }
            origin = new PointF(-offsetPos.X + 2f, -offsetPos.Y + 2f);
        }

        // The origin and scale reach jnn().odx only when neither offset is negative. With a
        // negative offset the values computed above are not applied.
        if (offsetPos.X >= 0f && offsetPos.Y >= 0f)
        {
            jnn().odx(origin, new SizeF(scaleX, scaleY));
        }

        // Runs after the scale has been set, so jnn().oez sees the final header transform.
        EndHeader();
    }

    /// <summary>
    /// Passes the end of header processing on to jnn().oez. It is called only from ReadEmfHeader.
    /// </summary>
    private void EndHeader()
    {
        jnn().oez();
    }

    /// <summary>
    /// Called for both the EMF+ EndOfFile record and the classic EMF EOF record, so jnn().ofa can
    /// run twice for one dual metafile.
    /// </summary>
    private void EndOfFile()
    {
        jnn().ofa();
    }

    /// <summary>
    /// Opens a container that has destination and source rectangles and a unit taken from the
    /// flags. The state returned by jnn().odx is stored under the stack index that ends the record,
    /// and EndContainer later fetches it by that index. Both methods return early while jnn().oeo()
    /// is true, so they skip together.
    /// </summary>
    private void BeginContainer(byte[] data, int flags)
    {
        if (jnn().oeo())
        {
            return;
        }
        if (data == null)
        {
            throw new ArgumentNullException(PdfNamedAction.b("\x6\b\n\x10\f\x14\a\x15\x1f\x1b\x1d#\x19\x19!'*=s`^O^", 8));
        }

        int index = 0;
        int unitLen = GdiDeviceBase.jne;
        RectangleF destRect = ReadRectangleF(data, ref index, unitLen);
        RectangleF srcRect = ReadRectangleF(data, ref index, unitLen);
        // For this record the whole flags word is cast to GraphicsUnit, so no id or other bits are
        // expected in it.
        GraphicsUnit unit = (GraphicsUnit)flags;
        GraphicsContainer containerState = jnn().odx(destRect, srcRect, unit);
        // PeekInt32 reads without moving index. That does not matter here, because the stack index
        // is the last field read.
        int stackIndex = PeekInt32(data, ref index);
        GetObjects().mqv(stackIndex, containerState);
    }

    /// <summary>
    /// Opens a container with no rectangles. The payload holds only the stack index under which the
    /// state from jnn().oeu() is stored for EndContainer.
    /// </summary>
    private void BeginContainerNoParams(byte[] data)
    {
        if (data == null)
        {
            throw new ArgumentNullException(PdfNamedAction.b("\x6\b\n\x10\f\x14\a\x15\x1f\x1b\x1d#\x19\x19!'*=s`^O^", 17));
        }

        GraphicsContainer containerState = jnn().oeu();
        int index = 0;
        int stackIndex = PeekInt32(data, ref index);
        GetObjects().mqv(stackIndex, containerState);
    }

    /// <summary>
    /// The payload is one colour in the byte order ReadColor expects, and it is passed as is to
    /// jnn().odx.
    /// </summary>
    private void Clear(byte[] data)
    {
        if (data == null)
        {
            throw new ArgumentNullException(PdfNamedAction.b("\x6\b\n\x10\f\x14\a\x15\x1f\x1b\x1d#\x19\x19!'*=s`^O^", 11));
        }

        int index = 0;
        Color clearColor = ReadColor(data, ref index);
        jnn().odx(clearColor);
    }

    /// <summary>
    /// Draws an arc with the registry pen whose id is in the low byte of the flags. If the object
    /// at that id is not a Pen, nothing is drawn. The pen is disposed in finally even if the draw
    /// call throws.
    /// </summary>
    private void DrawArc(byte[] data, int flags)
    {
        if (data == null)
        {
            throw new ArgumentNullException(PdfNamedAction.b("\x6\b\n\x10\f\x14\a\x15\x1f\x1b\x1d#\x19\x19!'*=s`^O^", 10));
        }

        Pen pen = GetObjects().mqx(GetObjectId(flags)) as Pen;
        try
        {
            if (pen != null)
            {
                int size = GdiDeviceBase.jne;
                int index = 0;
                // The two angles are always read with the float width jne. Only the bounding
                // rectangle follows the point size that GetPointSize picks from the flags.
                float startAngle = jno(data, index, size);
                index += size;
                float sweepAngle = jno(data, index, size);
                index += size;
                size = GetPointSize(flags);
                RectangleF rect = ReadRectangleF(data, ref index, size);
                jnn().oeb(pen, rect, startAngle, sweepAngle);
            }
        }
        finally
        {
            if (pen != null)
            {
                pen.Dispose();
            }
        }
    }

    /// <summary>
    /// Draws a Bezier run: an Int32 count followed by that many points. ReadPoints checks that
    /// count against the bytes that remain before any array is made.
    /// </summary>
    private void DrawBeziers(byte[] data, int flags)
    {
        if (data == null)
        {
            throw new ArgumentNullException(PdfNamedAction.b("\x6\b\n\x10\f\x14\a\x15\x1f\x1b\x1d#\x19\x19!'*=s`^O^", 19));
        }

        Pen pen = GetObjects().mqx(GetObjectId(flags)) as Pen;
        try
        {
            if (pen != null)
            {
                int index = 0;
                int size = GdiDeviceBase.jnc;
                int count = BitConverter.ToInt32(data, index);
                index += size;
                size = GetPointSize(flags);
                PointF[] points = ReadPoints(data, ref index, count, size);
                jnn().oed(pen, points);
            }
        }
        finally
        {
            if (pen != null)
            {
                pen.Dispose();
            }
        }
    }

    /// <summary>
    /// Draws a closed curve with a float tension read at width jnc, then an Int32 point count and
    /// the points. The pen is disposed in finally whether or not it was found.
    /// </summary>
    private void DrawClosedCurve(byte[] data, int flags)
    {
        Pen pen = GetObjects().mqx(GetObjectId(flags)) as Pen;
        try
        {
            int index = 0;
            float tension = jno(data, index, GdiDeviceBase.jnc);
            index += GdiDeviceBase.jnc;
            int count = BitConverter.ToInt32(data, index);
            index += GdiDeviceBase.jnc;
            PointF[] points = ReadPoints(data, ref index, count, GetPointSize(flags));

            // The fill mode is fixed at Winding. The flags are used only for the pen id and the
            // point size.
            var fillMode = PdfFillMode.Winding;

            jnn().odx(pen, points, tension, fillMode);
        }
        finally
        {
            if (pen != null)
            {
                pen.Dispose();
            }
        }
    }

    /// <summary>
    /// Draws an open curve. The payload holds a tension, an offset and a third float that is read
    /// and skipped, then a count and the points. If the last decoded pen had a custom end cap, the
    /// cap path saved in pne goes with the call.
    /// </summary>
    private void DrawCurve(byte[] data, int flags)
    {
        if (data == null)
        {
            throw new ArgumentNullException(PdfNamedAction.b("\x6\b\n\x10\f\x14\a\x15\x1f\x1b\x1d#\x19\x19!'*=s`^O^", 1));
        }

        Pen pen = GetObjects().mqx(GetObjectId(flags)) as Pen;
        try
        {
            int index = 0;
            float tension = jno(data, index, GdiDeviceBase.jnc);
            index += GdiDeviceBase.jnc;
            // The offset is stored as a float but is truncated to int when passed on, so 2.9
            // becomes 2.
            float offset = jno(data, index, GdiDeviceBase.jnc);
            index += GdiDeviceBase.jnc;
            jno(data, index, GdiDeviceBase.jnc);
            index += GdiDeviceBase.jnc;
            int count = BitConverter.ToInt32(data, index);
            index += GdiDeviceBase.jnc;
            PointF[] points = ReadPoints(data, ref index, count, GetPointSize(flags));
            PointF[] pathPoints = null;
            // pne is set only by a pen with a custom end cap and is reset whenever a new pen is
            // decoded, so it always belongs to the most recently decoded pen, not to the pen drawn
            // here.
            if (pne != null)
            {
                pathPoints = pne.PathPoints;
            }
            jnn().odx(pen, points, pathPoints, (int)offset, 1, tension);
        }
        finally
        {
            if (pen != null)
            {
                pen.Dispose();
            }
        }
    }

    /// <summary>
    /// Draws an ellipse inside one rectangle read with the flag-selected point size, using the
    /// registry pen. The pen is disposed afterwards.
    /// </summary>
    private void DrawEllipse(byte[] data, int flags)
    {
        if (data == null)
        {
            throw new ArgumentNullException(PdfNamedAction.b("\x6\b\n\x10\f\x14\a\x15\x1f\x1b\x1d#\x19\x19!'*=s`^O^", 6));
        }

        Pen pen = GetObjects().mqx(GetObjectId(flags)) as Pen;
        try
        {
            if (pen != null)
            {
                int index = 0;
                int unitSize = GetPointSize(flags);
                RectangleF rectangle = ReadRectangleF(data, ref index, unitSize);
                jnn().odx(pen, rectangle);
            }
        }
        finally
        {
            if (pen != null)
            {
                pen.Dispose();
            }
        }
    }

    /// <summary>
    /// Draws part of a registry image into a destination rectangle. If the id does not point to an
    /// Image, the record is ignored. The source rectangle is always read with width jne, while the
    /// destination follows the flag-selected point size.
    /// </summary>
    private void DrawImage(byte[] data, int flags)
    {
        if (data == null)
        {
            throw new ArgumentNullException(PdfNamedAction.b("\x6\b\n\x10\f\x14\a\x15\x1f\x1b\x1d#\x19\x19!'*=s`^O^", 16));
        }

        Image image = GetObjects().mqx(GetObjectId(flags)) as Image;
        if (image == null)
        {
            return;
        }

        int index = 0;
        int unitLen = GdiDeviceBase.jnc;
        // The first Int32 of the payload is stepped over without being read. The source unit comes
        // next.
        index += unitLen;
        GraphicsUnit unit = (GraphicsUnit)BitConverter.ToInt32(data, index);
        index += unitLen;
        unitLen = GdiDeviceBase.jne;
        RectangleF srcRect = ReadRectangleF(data, ref index, unitLen);
        RectangleF destRect = ReadRectangleF(data, ref index, GetPointSize(flags));

        MemoryStream subStream = null;
        // A Bitmap is re-encoded through EncodeAsJpeg and reloaded from that stream, so the
        // drawing target gets the re-encoded image. If encoding fails, the stream is null and the
        // original image is drawn.
        if (image is Bitmap)
        {
            EncodeAsJpeg(image, out subStream);
        }

        if (subStream != null)
        {
            image = Image.FromStream(subStream);
            jnn().odx(image, destRect, srcRect, unit);
            // The stream is disposed right after drawing. The reloaded image is disposed
            // afterwards with the others.
            subStream.Dispose();
        }
        else
        {
            jnn().odx(image, destRect, srcRect, unit);
        }
        // Whichever image was drawn is disposed once the record is done. In the re-encoded case
        // this is the image loaded from the stream.
        image.Dispose();
    }

    /// <summary>
    /// Draws part of a registry image onto a set of destination points, for example the three
    /// corners of a parallelogram. The point count comes after the source rectangle, and the points
    /// use the flag-selected size. Bitmaps go through the same JPEG round trip as in DrawImage.
    /// </summary>
    private void DrawImagePoints(byte[] data, int flags)
    {
        if (data == null)
        {
            throw new ArgumentNullException(PdfNamedAction.b("\x6\b\n\x10\f\x14\a\x15\x1f\x1b\x1d#\x19\x19!'*=s`^O^", 8));
        }

        Image image = GetObjects().mqx(GetObjectId(flags)) as Image;
        if (image == null)
        {
            return;
        }

        int index = 0;
        int unitLen = GdiDeviceBase.jnc;
        int imgAttriPos = BitConverter.ToInt32(data, index);
        index += unitLen;
        // A negative attributes index means the record has no attributes object, and null is
        // passed on. Otherwise a registry entry that is not an ImageAttributes also turns into
        // null through the cast.
        ImageAttributes imageAttr = imgAttriPos >= 0 ? GetObjects().mqx(imgAttriPos) as ImageAttributes : null;

        GraphicsUnit sourceUnit = (GraphicsUnit)BitConverter.ToInt32(data, index);
        index += unitLen;
        unitLen = GdiDeviceBase.jne;
        RectangleF sourceRect = ReadRectangleF(data, ref index, unitLen);
        int pointCount = BitConverter.ToInt32(data, index);
        index += unitLen;
        PointF[] pointsToDraw = ReadPoints(data, ref index, pointCount, GetPointSize(flags));

        MemoryStream subStream = null;
        if (image is Bitmap)
        {
            EncodeAsJpeg(image, out subStream);
        }

        if (subStream != null)
        {
            image = Image.FromStream(subStream);
            jnn().odx(image, pointsToDraw, sourceRect, sourceUnit, imageAttr);
            subStream.Dispose();
        }
        else
        {
            jnn().odx(image, pointsToDraw, sourceRect, sourceUnit, imageAttr);
        }
        image.Dispose();
    }

    /// <summary>
    /// Draws a polyline: an Int32 count followed by the points. If the registry holds no Pen at the
    /// flag id, nothing is drawn, and the pen is disposed afterwards.
    /// </summary>
    private void DrawLines(byte[] data, int flags)
    {
        if (data == null)
        {
            throw new ArgumentNullException(PdfNamedAction.b("\x6\b\n\x10\f\x14\a\x15\x1f\x1b\x1d#\x19\x19!'*=s`^O^", 3));
        }

        Pen pen = GetObjects().mqx(GetObjectId(flags)) as Pen;
        try
        {
            if (pen != null)
            {
                int index = 0;
                int size = GdiDeviceBase.jnc;
                int count = BitConverter.ToInt32(data, index);
                index += size;
                size = GetPointSize(flags);
                PointF[] points = ReadPoints(data, ref index, count, size);
                jnn().odx(pen, points);
            }
        }
        finally
        {
            if (pen != null)
            {
                pen.Dispose();
            }
        }
    }

    /// <summary>
    /// Unlike the other draw records, the path id is taken from the flags and the pen id from the
    /// first Int32 of the payload. Drawing happens only when both are found. The path and pen are
    /// each disposed in their own finally block.
    /// </summary>
    private void DrawPath(byte[] data, int flags)
    {
        if (data == null)
        {
            throw new ArgumentNullException(PdfNamedAction.b("\x6\b\n\x10\f\x14\a\x15\x1f\x1b\x1d#\x19\x19!'*=s`^O^", 12));
        }

        int iPen = BitConverter.ToInt32(data, 0);
        Pen pen = GetObjects().mqx(iPen) as Pen;
        try
        {
            GraphicsPath path = GetObjects().mqx(GetObjectId(flags)) as GraphicsPath;
            try
            {
                if (pen != null && path != null)
                {
                    jnn().odx(pen, path);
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
        finally
        {
            if (pen != null)
            {
                pen.Dispose();
            }
        }
    }

    /// <summary>
    /// Draws a pie outline. The layout is a start angle, a sweep angle, then the bounding
    /// rectangle, just as for DrawArc, but this goes to a different jnn() method.
    /// </summary>
    private void DrawPie(byte[] data, int flags)
    {
        if (data == null)
        {
            throw new ArgumentNullException(PdfNamedAction.b("\x6\b\n\x10\f\x14\a\x15\x1f\x1b\x1d#\x19\x19!'*=s`^O^", 2));
        }

        Pen pen = GetObjects().mqx(GetObjectId(flags)) as Pen;
        try
        {
            if (pen != null)
            {
                int index = 0;
                int count = GdiDeviceBase.jne;
                float startAngle = jno(data, index, count);
                index += count;
                float sweepAngle = jno(data, index, count);
                index += count;
                count = GetPointSize(flags);
                RectangleF rect = ReadRectangleF(data, ref index, count);
                jnn().odx(pen, rect, startAngle, sweepAngle);
            }
        }
        finally
        {
            if (pen != null)
            {
                pen.Dispose();
            }
        }
    }

    /// <summary>
    /// Draws the outlines of several rectangles. Each rectangle takes four values of the
    /// flag-selected size, which is why the count is checked against four times that size.
    /// </summary>
    private void DrawRects(byte[] data, int flags)
    {
        if (data == null)
        {
            throw new ArgumentNullException(PdfNamedAction.b("\x6\b\n\x10\f\x14\a\x15\x1f\x1b\x1d#\x19\x19!'*=s`^O^", 5));
        }

        Pen pen = GetObjects().mqx(GetObjectId(flags)) as Pen;
        try
        {
            if (pen != null)
            {
                int index = 0;
                int count = GdiDeviceBase.jnc;
                int rectCount = BitConverter.ToInt32(data, index);
                index += count;
                count = GetPointSize(flags);

                // CheckCount throws before the array is created, so a count that is negative or
                // too large for the remaining bytes never causes a huge allocation or a read past
                // the end.
                CheckCount(data, index, rectCount, 4 * count);
                RectangleF[] rectangles = new RectangleF[rectCount];
                for (int i = 0; i < rectCount; i++)
                {
                    rectangles[i] = ReadRectangleF(data, ref index, count);
                }
                jnn().odx(pen, rectangles);
            }
        }
        finally
        {
            if (pen != null)
            {
                pen.Dispose();
            }
        }
    }

    /// <summary>
    /// Draws a string with the registry font named by the flag id and a brush or inline colour. The
    /// payload holds an optional StringFormat index, the length in characters, a float layout
    /// rectangle and the UTF-16 text. Depending on the checks below, the font may be swapped, the
    /// text drawn as a path, or the font enlarged before drawing.
    /// </summary>
    private void DrawString(byte[] data, int flags)
    {
        if (data == null)
        {
            throw new ArgumentNullException(PdfNamedAction.b("\x6\b\n\x10\f\x14\a\x15\x1f\x1b\x1d#\x19\x19!'*=s`^O^", 11));
        }

        int index = 0;
        int floatSize = GdiDeviceBase.jne;
        bool drawAsPath = false;
        // The font comes from mqu and the brush from ReadBrushOrColor. Both are disposed when the
        // method ends: the brush in finally, the font after it.
        Font font = GetObjects().mqu(GetObjectId(flags));
        Brush brush = ReadBrushOrColor(data, ref index, flags);
        try
        {
            int formatIndex = BitConverter.ToInt32(data, index);
            index += GdiDeviceBase.jnc;
            // A negative format index means the record has no StringFormat, so the default layout
            // branch below is used.
            StringFormat strFormat = formatIndex >= 0 ? GetObjects().mqx(formatIndex) as StringFormat : null;

            int stringLength = BitConverter.ToInt32(data, index);
            index += GdiDeviceBase.jnc;
            RectangleF rect = ReadRectangleF(data, ref index, floatSize);
            // The length counts UTF-16 characters, so the byte count is twice as large. For
            // example, 5 characters take 10 bytes.
            char[] chars = Encoding.Unicode.GetChars(data, index, stringLength * 2);
            string text = new string(chars);

            // Only text accepted by this TextUtils check goes through the glyph-coverage test and
            // the Devanagari test. All other text keeps drawAsPath false.
            if (TextUtils.__ne7f6c011776e8db7cd330b54(text))
            {
                PdfFontBase fontBase = new PdfTrueTypeFont(font);
                // When the PdfTrueTypeFont version of the font fails GetLineInFont for this text,
                // the font is replaced by another named font. This happens for right-to-left
                // formats, or when the current name matches the name produced by PdfNamedAction.b.
                // The layout rectangle is then moved so the baseline stays in place.
                if (!fontBase.GetLineInFont(text))
                {
                    if (strFormat != null && (strFormat.FormatFlags & StringFormatFlags.DirectionRightToLeft) != 0)
                    {
                        Font oldFont = font.Clone() as Font;
                        font = new Font(PdfNamedAction.b("\x7\x5\x3\r\x1\x7\x1b\x11?\x1a\x12 \x16", 11), font.Size, font.Style);
                        AdjustBaseline(oldFont, font, ref rect);
                    }
                    else if (font.Name.ToLower().Equals(PdfNamedAction.b("s~m``!zxv", 11)))
                    {
                        Font oldFont = font.Clone() as Font;
                        font = new Font(PdfNamedAction.b("\x7\x5\x3\r\x1\x7\x1b\x11?\x1a\x12 \x16", 11), font.Size, font.Style);
                        AdjustBaseline(oldFont, font, ref rect);
                    }
                }
                // Text containing Devanagari characters is drawn as filled outlines through a
                // GraphicsPath instead of as text.
                drawAsPath = ContainsDevanagari(text);
            }

            // This name check runs for every string whatever the earlier tests found, so a font
            // matching that name is replaced here even when the block above did not replace it.
            if (font.Name.ToLower().Equals(PdfNamedAction.b("s~m``!zxv", 11)))
            {
                Font oldFont = font.Clone() as Font;
                font = new Font(PdfNamedAction.b("\x7\x5\x3\r\x1\x7\x1b\x11?\x1a\x12 \x16", 11), font.Size, font.Style);
                AdjustBaseline(oldFont, font, ref rect);
            }

            if (drawAsPath)
            {
                GraphicsPath path = new GraphicsPath();
                // The font's own size and style are passed to GraphicsPath.AddString, and the
                // glyph outlines are laid out in the record's rectangle and format.
                path.AddString(text, font.FontFamily, (int)font.Style, font.Size, rect, strFormat);
                jnn().odx(brush, path);
                path.Dispose();
            }
            else if (strFormat != null && font != null && IsValidRect(rect))
            {
                // A StringFormat is used only together with a rectangle that has no NaN value.
                // Without a format the call falls through to the overload without one.
                jnn().odx(text, font, brush, rect, strFormat);
            }
            else if (font != null && IsValidRect(rect))
            {
                // A zero-size layout rectangle together with the special font name triggers
                // font-size matching before drawing.
                if (rect.Width == 0f && rect.Height == 0f && font.Name.ToLower().Equals(PdfNamedAction.b("s~m``!zxv", 11)))
                {
                    Bitmap bmp = new Bitmap(1, 1);
                    try
                    {
                        Graphics graphics = Graphics.FromImage(bmp);
                        SizeF size = graphics.MeasureString(text, font);
                        SizeF validTextSize = new PdfTrueTypeFont(font).MeasureString(text);
                        // testReduceFt is the gap between the GDI+ measured height and
                        // font.Height. Subtracting it from the fixed size.Height leaves the
                        // starting font.Height as the target that the loop compares against.
                        float testReduceFt = size.Height - font.Height;
                        // The loop grows the font until the PdfTrueTypeFont measured height
                        // reaches that target height. size is measured once and never updated.
                        // Example: with a target of 16 and a measured height of 14.5, the font
                        // grows in steps of 0.5 until the measurement is at least 16.
                        while (size.Height - testReduceFt > validTextSize.Height)
                        {
                            // Each step adds half a unit to the current size and builds a new Font
                            // with the same name and style, so the size only ever goes up.
                            float realAddFt = font.Size + 0.5f;
                            font = new Font(font.Name, realAddFt, font.Style);
                            validTextSize = new PdfTrueTypeFont(font).MeasureString(text);
                        }
                    }
                    finally
                    {
                        if (bmp != null)
                        {
                            bmp.Dispose();
                        }
                    }
                }
                // Draws at the rectangle's position with the possibly enlarged font and no
                // StringFormat.
                jnn().odx(text, font, brush, rect);
            }
        }
        finally
        {
            if (brush != null)
            {
                brush.Dispose();
            }
        }

        // The font is disposed here, not in the finally block. An exception before this line
        // leaves it undisposed, while the brush is still disposed.
        if (font != null)
        {
            font.Dispose();
        }
    }

    /// <summary>
    /// Moves the layout rectangle vertically so text drawn in the new font sits on the same
    /// baseline as in the old one. For each font, Height is multiplied by the ratio of Metrics.ofh
    /// to Metrics.ofn, and rect.Y is shifted by the old value minus the new one. Example: an old
    /// value of 12 × 0.8 = 9.6 and a new value of 12 × 0.75 = 9 move the rectangle down by 0.6.
    /// </summary>
    private void AdjustBaseline(Font fontBeforeChange, Font fontAfterChange, ref RectangleF rect)
    {
        PdfFontBase fontBefore = new PdfTrueTypeFont(fontBeforeChange);
        PdfFontBase fontAfter = new PdfTrueTypeFont(fontAfterChange);

        rect.Y += fontBefore.Height * (fontBefore.Metrics.ofh / fontBefore.Metrics.ofn)
            - fontAfter.Height * (fontAfter.Metrics.ofh / fontAfter.Metrics.ofn);
    }

    /// <summary>
    /// Draws a string one character at a time at positions stored in the record. After the brush
    /// and two skipped Int32 fields come the character count, the UTF-16 characters, and then one
    /// point per character read with width jne.
    /// </summary>
    private void DrawDriverString(byte[] data, int flags)
    {
        Font font = GetObjects().mqu(GetObjectId(flags));
        try
        {
            int index = 0;
            int count = GdiDeviceBase.jne;
            Brush brush = ReadBrushOrColor(data, ref index, flags);
            try
            {
                // The two Int32 fields after the brush are stepped over, and the character count
                // follows them.
                index += GdiDeviceBase.jnc;
                index += GdiDeviceBase.jnc;
                int stringLength = BitConverter.ToInt32(data, index);
                index += GdiDeviceBase.jnc;
                char[] chars = Encoding.Unicode.GetChars(data, index, stringLength * 2);
                index += stringLength * 2;

                // Each character has its own start point, read in turn after the text, so the
                // number of points read equals the number of characters.
                foreach (char c in chars)
                {
                    PointF startPoint = ReadPoint(data, ref index, count);
                    // The box is raised by the font size in points with zero width and height.
                    // Example: a point at (100, 50) with a 12 pt font gives a box at (100, 38).
                    RectangleF textBoundBox = new RectangleF(startPoint.X, startPoint.Y - font.SizeInPoints, 0f, 0f);
                    jnn().odx(c.ToString(), font, brush, textBoundBox);
                }
            }
            finally
            {
                if (brush != null)
                {
                    brush.Dispose();
                }
            }
        }
        finally
        {
            if (font != null)
            {
                font.Dispose();
            }
        }
    }

    /// <summary>
    /// Closes a container opened by BeginContainer. It fetches the state stored under the record's
    /// stack index and passes it to jnn().odx. A registry entry that is not a GraphicsContainer
    /// arrives as null through the cast.
    /// </summary>
    private void EndContainer(byte[] data)
    {
        if (jnn().oeo())
        {
            return;
        }
        if (data == null)
        {
            throw new ArgumentNullException(PdfNamedAction.b("\x6\b\n\x10\f\x14\a\x15\x1f\x1b\x1d#\x19\x19!'*=s`^O^", 13));
        }

        int stackIndex = BitConverter.ToInt32(data, 0);
        GraphicsContainer containerState = GetObjects().mqy(stackIndex) as GraphicsContainer;
        jnn().odx(containerState);
    }

    /// <summary>
    /// Fills a closed curve with the flag fill mode and a brush or inline colour. It reads a
    /// tension at width jne, a count and the points. The brush is not disposed after use here.
    /// </summary>
    private void FillClosedCurve(byte[] data, int flags)
    {
        FillMode fillMode = GetFillMode(flags);
        int index = 0;
        Brush brush = ReadBrushOrColor(data, ref index, flags);
        float tension = jno(data, index, GdiDeviceBase.jne);
        index += GdiDeviceBase.jne;
        int count = BitConverter.ToInt32(data, index);
        index += GdiDeviceBase.jnc;
        int pointSize = GetPointSize(flags);
        PointF[] points = ReadPoints(data, ref index, count, pointSize);
        jnn().odx(brush, points, fillMode, tension);
    }

    /// <summary>
    /// Fills an ellipse. The payload is a brush reference or inline colour followed by the bounding
    /// rectangle at the flag-selected point size.
    /// </summary>
    private void FillEllipse(byte[] data, int flags)
    {
        if (data == null)
        {
            throw new ArgumentNullException(PdfNamedAction.b("\x6\b\n\x10\f\x14\a\x15\x1f\x1b\x1d#\x19\x19!'*=s`^O^", 0));
        }

        int index = 0;
        Brush brush = ReadBrushOrColor(data, ref index, flags);
        int pointSize = GetPointSize(flags);
        RectangleF rect = ReadRectangleF(data, ref index, pointSize);
        jnn().odx(brush, rect);
    }

    /// <summary>
    /// Fills the registry path named by the flag id with the brush or colour at the start of the
    /// payload. If no GraphicsPath is stored at that id, the record is ignored.
    /// </summary>
    private void FillPath(byte[] data, int flags)
    {
        if (data == null)
        {
            throw new ArgumentNullException(PdfNamedAction.b("\x6\b\n\x10\f\x14\a\x15\x1f\x1b\x1d#\x19\x19!'*=s`^O^", 12));
        }

        GraphicsPath path = GetObjects().mqx(GetObjectId(flags)) as GraphicsPath;
        int index = 0;
        Brush brush = ReadBrushOrColor(data, ref index, flags);
        if (path != null)
        {
            jnn().odx(brush, path);
        }
    }

    /// <summary>
    /// Fills a pie slice. The layout is a brush or colour, a start angle and a sweep angle at width
    /// jne, then the rectangle, which is passed on as four separate coordinates.
    /// </summary>
    private void FillPie(byte[] data, int flags)
    {
        if (data == null)
        {
            throw new ArgumentNullException(PdfNamedAction.b("\x6\b\n\x10\f\x14\a\x15\x1f\x1b\x1d#\x19\x19!'*=s`^O^", 3));
        }

        int index = 0;
        Brush brush = ReadBrushOrColor(data, ref index, flags);
        int size = GdiDeviceBase.jne;
        float startAngle = jno(data, index, size);
        index += size;
        float sweepAngle = jno(data, index, size);
        index += size;
        size = GetPointSize(flags);
        RectangleF rect = ReadRectangleF(data, ref index, size);
        jnn().odx(brush, rect.X, rect.Y, rect.Width, rect.Height, startAngle, sweepAngle);
    }

    /// <summary>
    /// Fills a polygon: a brush or colour, then an Int32 count, then the points at the
    /// flag-selected size.
    /// </summary>
    private void FillPolygon(byte[] data, int flags)
    {
        if (data == null)
        {
            throw new ArgumentNullException(PdfNamedAction.b("\x6\b\n\x10\f\x14\a\x15\x1f\x1b\x1d#\x19\x19!'*=s`^O^", 5));
        }

        int index = 0;
        Brush brush = ReadBrushOrColor(data, ref index, flags);
        int size = GdiDeviceBase.jnc;
        int count = BitConverter.ToInt32(data, index);
        index += size;
        size = GetPointSize(flags);
        PointF[] points = ReadPoints(data, ref index, count, size);
        jnn().odx(brush, points);
    }

    /// <summary>
    /// Fills several rectangles with a single brush or colour. The count is checked against four
    /// coordinates per rectangle before reading.
    /// </summary>
    private void FillRects(byte[] data, int flags)
    {
        if (data == null)
        {
            throw new ArgumentNullException(PdfNamedAction.b("\x6\b\n\x10\f\x14\a\x15\x1f\x1b\x1d#\x19\x19!'*=s`^O^", 17));
        }

        int index = 0;
        Brush brush = ReadBrushOrColor(data, ref index, flags);
        int size = GdiDeviceBase.jnc;
        int rectCount = BitConverter.ToInt32(data, index);
        index += size;
        size = GetPointSize(flags);
        CheckCount(data, index, rectCount, 4 * size);
        RectangleF[] rectangles = new RectangleF[rectCount];
        for (int i = 0; i < rectCount; i++)
        {
            rectangles[i] = ReadRectangleF(data, ref index, size);
        }

        // While pnf is still set, a record whose brush is not a SolidBrush, or whose colour has
        // any channel at 255, is not drawn and clears pnf. Records after that draw normally. A
        // record whose solid colour has no channel at 255 is drawn and leaves pnf set.
        if (pnf)
        {
            SolidBrush solidBrush = brush as SolidBrush;
            if (solidBrush == null
                || solidBrush.Color.A == 255
                || solidBrush.Color.R == 255
                || solidBrush.Color.G == 255
                || solidBrush.Color.B == 255)
            {
                pnf = false;
                return;
            }
        }
        jnn().odx(brush, rectangles);
    }

    /// <summary>
    /// Fills the registry region named by the flag id. The brush or colour is read first, and the
    /// record is ignored when that id holds no Region.
    /// </summary>
    private void FillRegion(byte[] data, int flags)
    {
        if (data == null)
        {
            throw new ArgumentNullException(PdfNamedAction.b("\x6\b\n\x10\f\x14\a\x15\x1f\x1b\x1d#\x19\x19!'*=s`^O^", 17));
        }

        int index = 0;
        Brush brush = ReadBrushOrColor(data, ref index, flags);
        Region region = GetObjects().mqx(GetObjectId(flags)) as Region;
        if (region != null)
        {
            jnn().odx(brush, region);
        }
    }

    /// <summary>
    /// Combines the current world transform with a six-float matrix, on the side chosen by flag bit
    /// 0x2000 through GetMatrixOrder.
    /// </summary>
    private void MultiplyWorldTransform(byte[] data, int flags)
    {
        if (data == null)
        {
            throw new ArgumentNullException(PdfNamedAction.b("\x6\b\n\x10\f\x14\a\x15\x1f\x1b\x1d#\x19\x19!'*=s`^O^", 4));
        }

        int index = 0;
        Matrix matrix = ReadMatrix(data, ref index, GdiDeviceBase.jne);
        MatrixOrder order = GetMatrixOrder(flags);
        jnn().odx(matrix, order);
    }

    /// <summary>
    /// Decodes an object definition and stores it in the registry under the id in the low byte of
    /// the flags, where later drawing records look it up. Bits 8 to 15 of the flags choose the
    /// decoder.
    /// </summary>
    private void ReadObject(byte[] data, int flags)
    {
        if (data == null)
        {
            throw new ArgumentNullException(PdfNamedAction.b("\x6\b\n\x10\f\x14\a\x15\x1f\x1b\x1d#\x19\x19!'*=s`^O^", 16));
        }

        // The type keeps the high byte of the low 16 bits. Example: flags 0x0203 give type 0x0200
        // and object id 3.
        ObjectType type = (ObjectType)(flags & 0xFF00);
        int objectIndex = GetObjectId(flags);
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

        // A type not listed, or a decoder that returns null, puts nothing in the registry for this
        // id.
        if (value != null)
        {
            GetObjects().mqw(objectIndex, value);
        }
    }

    /// <summary>
    /// Moves the clip by two floats, dx and then dy, each read with width jne.
    /// </summary>
    private void OffsetClip(byte[] data)
    {
        if (data == null)
        {
            throw new ArgumentNullException(PdfNamedAction.b("\x6\b\n\x10\f\x14\a\x15\x1f\x1b\x1d#\x19\x19!'*=s`^O^", 16));
        }

        int index = 0;
        int size = GdiDeviceBase.jne;
        float dx = jno(data, index, size);
        index += size;
        float dy = jno(data, index, size);
        jnn().odx(dx, dy);
    }

    /// <summary>
    /// The payload must not be null, but its contents are not read. The clip reset is handed to
    /// jnn().oev.
    /// </summary>
    private void ResetClip(byte[] data)
    {
        if (data == null)
        {
            throw new ArgumentNullException(PdfNamedAction.b("\x6\b\n\x10\f\x14\a\x15\x1f\x1b\x1d#\x19\x19!'*=s`^O^", 10));
        }
        jnn().oev();
    }

    /// <summary>
    /// Like ResetClip, this only requires a payload before calling jnn().oew.
    /// </summary>
    private void ResetWorldTransform(byte[] data)
    {
        if (data == null)
        {
            throw new ArgumentNullException(PdfNamedAction.b("\x6\b\n\x10\f\x14\a\x15\x1f\x1b\x1d#\x19\x19!'*=s`^O^", 13));
        }
        jnn().oew();
    }

    /// <summary>
    /// Restores the state stored by Save under the same stack index, read from the first four
    /// bytes. A registry entry that is not a GraphicsState is passed on as null.
    /// </summary>
    private void Restore(byte[] data)
    {
        if (data == null)
        {
            throw new ArgumentNullException(PdfNamedAction.b("\x6\b\n\x10\f\x14\a\x15\x1f\x1b\x1d#\x19\x19!'*=s`^O^", 16));
        }

        int stackIndex = BitConverter.ToInt32(data, 0);
        GraphicsState state = GetObjects().mqy(stackIndex) as GraphicsState;
        jnn().odx(state);
    }

    /// <summary>
    /// Rotates the world transform by the angle in the first float of the payload, with the order
    /// taken from flag bit 0x2000.
    /// </summary>
    private void RotateWorldTransform(byte[] data, int flags)
    {
        if (data == null)
        {
            throw new ArgumentNullException(PdfNamedAction.b("\x6\b\n\x10\f\x14\a\x15\x1f\x1b\x1d#\x19\x19!'*=s`^O^", 9));
        }

        float angle = jno(data, 0, GdiDeviceBase.jne);
        MatrixOrder order = GetMatrixOrder(flags);
        jnn().odx(angle, order);
    }

    /// <summary>
    /// Stores the state returned by jnn().oex() under the stack index from the payload, so that a
    /// later Restore with the same index can fetch it.
    /// </summary>
    private void Save(byte[] data)
    {
        if (data == null)
        {
            throw new ArgumentNullException(PdfNamedAction.b("\x6\b\n\x10\f\x14\a\x15\x1f\x1b\x1d#\x19\x19!'*=s`^O^", 7));
        }

        int stackIndex = BitConverter.ToInt32(data, 0);
        GetObjects().mqv(stackIndex, jnn().oex());
    }

    /// <summary>
    /// Scales the world transform by two floats, scaleX and then scaleY, with the prepend or append
    /// order taken from the flags.
    /// </summary>
    private void ScaleWorldTransform(byte[] data, int flags)
    {
        if (data == null)
        {
            throw new ArgumentNullException(PdfNamedAction.b("\x6\b\n\x10\f\x14\a\x15\x1f\x1b\x1d#\x19\x19!'*=s`^O^", 8));
        }

        int index = 0;
        int size = GdiDeviceBase.jne;
        float scaleX = jno(data, index, size);
        index += size;
        float scaleY = jno(data, index, size);
        MatrixOrder order = GetMatrixOrder(flags);
        jnn().oeb(scaleX, scaleY, order);
    }

    /// <summary>
    /// Accepts the anti-alias record and only checks that the payload is not null. The mode in the
    /// flags is not applied.
    /// </summary>
    private void SetAntiAliasMode(byte[] data, int flags)
    {
        if (data == null)
        {
            throw new ArgumentNullException(PdfNamedAction.b("\x6\b\n\x10\f\x14\a\x15\x1f\x1b\x1d#\x19\x19!'*=s`^O^", 14));
        }
    }

    /// <summary>
    /// Replaces or combines the clip with a registry path. Bits 8 to 15 of the flags give the
    /// combine mode and the low byte gives the path id. Example: flags 0x0301 give CombineMode.Xor
    /// with path 1. The path is disposed after use.
    /// </summary>
    private void SetClipPath(byte[] data, int flags)
    {
        if (data == null)
        {
            throw new ArgumentNullException(PdfNamedAction.b("\x6\b\n\x10\f\x14\a\x15\x1f\x1b\x1d#\x19\x19!'*=s`^O^", 2));
        }

        CombineMode combineMode = GetCombineMode(flags);
        GraphicsPath path = GetObjects().mqx(GetObjectId(flags)) as GraphicsPath;
        try
        {
            if (path != null)
            {
                jnn().odx(path, combineMode);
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
    /// Combines the clip with a float rectangle read at width jne, whatever the point-size flag
    /// says, using the combine mode from bits 8 to 15.
    /// </summary>
    private void SetClipRect(byte[] data, int flags)
    {
        if (data == null)
        {
            throw new ArgumentNullException(PdfNamedAction.b("\x6\b\n\x10\f\x14\a\x15\x1f\x1b\x1d#\x19\x19!'*=s`^O^", 4));
        }

        int index = 0;
        RectangleF rect = ReadRectangleF(data, ref index, GdiDeviceBase.jne);
        CombineMode combineMode = GetCombineMode(flags);
        jnn().odx(rect, combineMode);
    }

    /// <summary>
    /// Combines the clip with a registry region, but only when that region is not empty as measured
    /// against the Graphics returned by mqu(). An empty region leaves the clip unchanged.
    /// </summary>
    private void SetClipRegion(byte[] data, int flags)
    {
        if (data == null)
        {
            throw new ArgumentNullException(PdfNamedAction.b("\x6\b\n\x10\f\x14\a\x15\x1f\x1b\x1d#\x19\x19!'*=s`^O^", 8));
        }

        CombineMode combineMode = GetCombineMode(flags);
        Region region = GetObjects().mqx(GetObjectId(flags)) as Region;
        if (region != null && !region.IsEmpty(GetObjects().mqu()))
        {
            jnn().odx(region, combineMode);
        }
    }

    /// <summary>
    /// For this record the flags word is the page unit, and the payload holds one float scale. A
    /// World unit changes nothing. Point is kept as is, and every other unit is treated as Pixel
    /// before the scale is applied.
    /// </summary>
    private void SetPageTransform(byte[] data, int flags)
    {
        if (data == null)
        {
            throw new ArgumentNullException(PdfNamedAction.b("\x6\b\n\x10\f\x14\a\x15\x1f\x1b\x1d#\x19\x19!'*=s`^O^", 19));
        }

        GraphicsUnit unit = (GraphicsUnit)flags;
        float scale = BitConverter.ToSingle(data, 0);
        if (unit != GraphicsUnit.World)
        {
            jnn().oeb(unit == GraphicsUnit.Point ? GraphicsUnit.Point : GraphicsUnit.Pixel);
            // The new value is the current jnn().oej() multiplied by the record's scale. Example:
            // 2 with a scale of 0.5 gives 1. ReadFont later divides font sizes by this same value.
            jnn().odx(jnn().oej() * scale);
        }
    }

    /// <summary>
    /// Sets the rendering origin from two Int32 values, x and then y, with no scaling applied.
    /// </summary>
    private void SetRenderingOrigin(byte[] data)
    {
        if (data == null)
        {
            throw new ArgumentNullException(PdfNamedAction.b("\x6\b\n\x10\f\x14\a\x15\x1f\x1b\x1d#\x19\x19!'*=s`^O^", 11));
        }

        int index = 0;
        int size = GdiDeviceBase.jnc;
        int x = BitConverter.ToInt32(data, index);
        index += size;
        int y = BitConverter.ToInt32(data, index);
        jnn().odx(new Point(x, y));
    }

    /// <summary>
    /// The flags word itself is the hint and is cast straight to TextRenderingHint on the object
    /// returned by jnn().oeg(). Out-of-range values are not filtered.
    /// </summary>
    private void SetTextRenderingHint(int textRenderingHint)
    {
        jnn().oeg().TextRenderingHint = (TextRenderingHint)textRenderingHint;
    }

    /// <summary>
    /// Replaces the world transform with a six-float matrix. There is no null check; a null payload
    /// makes ReadMatrix throw, and EnumerateRecord catches that.
    /// </summary>
    private void SetWorldTransform(byte[] data)
    {
        int index = 0;
        Matrix matrix = ReadMatrix(data, ref index, GdiDeviceBase.jne);
        jnn().oeb(matrix);
    }

    /// <summary>
    /// Translates the world transform by dx and dy read at width jne, with the order taken from
    /// flag bit 0x2000.
    /// </summary>
    private void TranslateWorldTransform(byte[] data, int flags)
    {
        if (data == null)
        {
            throw new ArgumentNullException(PdfNamedAction.b("\x6\b\n\x10\f\x14\a\x15\x1f\x1b\x1d#\x19\x19!'*=s`^O^", 2));
        }

        int index = 0;
        int size = GdiDeviceBase.jne;
        float dx = jno(data, index, size);
        index += size;
        float dy = jno(data, index, size);
        MatrixOrder order = GetMatrixOrder(flags);
        jnn().odx(dx, dy, order);
    }

    /// <summary>
    /// Decodes a pen object. It reads a version, a flags word and a width, then one optional field
    /// for each set PenFlags bit, always in the order below, and finally the pen's brush. Reading a
    /// field out of order would shift every later field, so new fields have to keep this sequence.
    /// </summary>
    private Pen ReadPen(byte[] data, ref int index)
    {
        if (data == null)
        {
            throw new ArgumentNullException(PdfNamedAction.b("\x6\b\n\x10\f\x14\a\x15\x1f\x1b\x1d#\x19\x19!'*=s`^O^", 2));
        }

        // Clearing pne first means only a pen that has a custom end cap leaves a cap path behind
        // for DrawCurve.
        pne = null;
        // The version is kept because the custom end cap scan below looks for the next Int32 equal
        // to it.
        int version = BitConverter.ToInt32(data, index);
        index += GdiDeviceBase.jnc;
        index += GdiDeviceBase.jnc;

        int sizeUnit = GdiDeviceBase.jne;
        PenFlags penFlags = (PenFlags)BitConverter.ToInt32(data, index);
        index += GdiDeviceBase.jnc;
        index += GdiDeviceBase.jnc;

        float width = jno(data, index, sizeUnit);
        index += sizeUnit;
        // The pen starts with Color.Empty; the brush assigned at the end supplies its real colour.
        Pen pen = new Pen(Color.Empty, width);

        // Each optional block moves the read position only when its flag is set, so a pen with no
        // optional flags goes straight from the width to the brush.
        if ((penFlags & PenFlags.Transform) != 0)
        {
            pen.Transform = ReadMatrix(data, ref index, GdiDeviceBase.jne);
        }

        if ((penFlags & PenFlags.StartCap) != 0)
        {
            int startCap = BitConverter.ToInt32(data, index);
            index += GdiDeviceBase.jnc;
            pen.StartCap = (LineCap)startCap;
        }

        if ((penFlags & PenFlags.EndCap) != 0)
        {
            int endCap = BitConverter.ToInt32(data, index);
            index += GdiDeviceBase.jnc;
            pen.EndCap = (LineCap)endCap;
        }

        if ((penFlags & PenFlags.LineJoin) != 0)
        {
            int lineJoin = BitConverter.ToInt32(data, index);
            index += GdiDeviceBase.jnc;
            pen.LineJoin = (LineJoin)lineJoin;
        }

        if ((penFlags & PenFlags.MiterLimit) != 0)
        {
            float miterLimit = BitConverter.ToSingle(data, index);
            index += GdiDeviceBase.jne;
            pen.MiterLimit = miterLimit;
        }

        if ((penFlags & PenFlags.DashStyle) != 0)
        {
            int dashStyle = BitConverter.ToInt32(data, index);
            index += GdiDeviceBase.jnc;
            pen.DashStyle = (DashStyle)dashStyle;
        }

        if ((penFlags & PenFlags.DashCap) != 0)
        {
            DashCap dashCap = (DashCap)BitConverter.ToInt32(data, index);
            index += GdiDeviceBase.jnc;
            pen.DashCap = dashCap;
        }

        if ((penFlags & PenFlags.DashOffset) != 0)
        {
            float dashOffset = BitConverter.ToSingle(data, index);
            index += GdiDeviceBase.jne;
            pen.DashOffset = dashOffset;
        }

        if ((penFlags & PenFlags.DashPattern) != 0)
        {
            // The dash pattern and the compound array are both length-prefixed float lists read by
            // ReadFloats, which checks the length against the remaining bytes.
            pen.DashPattern = ReadFloats(data, ref index, GdiDeviceBase.jne);
        }

        if ((penFlags & PenFlags.Alignment) != 0)
        {
            PenAlignment penAlignment = (PenAlignment)BitConverter.ToInt32(data, index);
            index += GdiDeviceBase.jnc;
            pen.Alignment = penAlignment;
        }

        if ((penFlags & PenFlags.CompoundArray) != 0)
        {
            pen.CompoundArray = ReadFloats(data, ref index, GdiDeviceBase.jne);
        }

        // A custom start cap is skipped rather than decoded. Its Int32 byte length is read and the
        // read position jumps past that many bytes.
        if ((penFlags & PenFlags.CustomStartCap) != 0)
        {
            int customStartCap = BitConverter.ToInt32(data, index);
            index += GdiDeviceBase.jnc;
            index += customStartCap;
        }

        // For a custom end cap, four Int32 fields are stepped over and the LineCap found there is
        // kept. The position then moves one Int32 at a time until it reaches an Int32 equal to the
        // pen version, where the cap path is read.
        if ((penFlags & PenFlags.CustomEndCap) != 0)
        {
            index += 4 * GdiDeviceBase.jnc;
            LineCap endCap = (LineCap)BitConverter.ToInt32(data, index);

            int marker;
            do
            {
                index += GdiDeviceBase.jnc;
                marker = BitConverter.ToInt32(data, index);
            }
            while (marker != version);

            // The pen flags also serve as the cap path flags, so bit 0x4000 of the pen flags
            // chooses the size of the cap points.
            GraphicsPath capPath = ReadCapPath(data, ref index, (int)penFlags);
            // A new GraphicsPath is built from the cap path's points and types and kept in pne for
            // DrawCurve.
            pne = new GraphicsPath(capPath.PathPoints, capPath.PathTypes);
            pen.Width = width;
            pen.EndCap = endCap;
        }

        // The brush always closes the pen record, whichever optional fields came before it.
        Brush brush = ReadBrush(data, ref index);
        pen.Brush = brush;
        return pen;
    }

    /// <summary>
    /// Reads a cap outline: one Int32 skipped, a point count, a second Int32 skipped, then the
    /// points and one type byte per point. Unlike ReadPath, no padding after the type bytes is
    /// skipped.
    /// </summary>
    private GraphicsPath ReadCapPath(byte[] data, ref int index, int flags)
    {
        index += GdiDeviceBase.jnc;
        int pointCount = BitConverter.ToInt32(data, index);
        index += GdiDeviceBase.jnc;
        index += GdiDeviceBase.jnc;

        PointF[] points = ReadPoints(data, ref index, pointCount, GetPointSize(flags));
        byte[] types = new byte[pointCount];
        Array.Copy(data, index, types, 0, pointCount);
        GraphicsPath path = new GraphicsPath(points, types);
        index += pointCount;
        return path;
    }

    /// <summary>
    /// Decodes an image object. After a skipped Int32 comes a type. Zero returns null. A bitmap is
    /// either raw pixels, rebuilt from width, height, stride and pixel format, or encoded bytes
    /// filling the rest of the payload. A metafile carries an explicit byte length.
    /// </summary>
    private Image ReadImage(byte[] data, ref int pos)
    {
        if (data == null)
        {
            throw new ArgumentNullException(PdfNamedAction.b("\x6\b\n\x10\f\x14\a\x15\x1f\x1b\x1d#\x19\x19!'*=s`^O^", 8));
        }

        pos += GdiDeviceBase.jnc;
        int size = GdiDeviceBase.jnc;
        Image image = null;
        int type = BitConverter.ToInt32(data, pos);
        pos += size;
        ObjectImageFormat format = (ObjectImageFormat)type;

        // Type zero gives a null image, so ReadObject stores nothing and ReadTextureBrush receives
        // null.
        if (type == 0)
        {
            return image;
        }

        bool isRawBitmap = false;
        int length = 0;

        if (format == ObjectImageFormat.Bitmap)
        {
            int width = BitConverter.ToInt32(data, pos);
            pos += size;
            int height = BitConverter.ToInt32(data, pos);
            pos += size;
            int stride = BitConverter.ToInt32(data, pos);
            pos += size;
            PixelFormat pixelFormat = (PixelFormat)BitConverter.ToInt32(data, pos);
            pos += size;

            // Pixels are treated as raw only when width, height and stride are all non-zero.
            // Otherwise the remaining bytes are decoded as an encoded image.
            isRawBitmap = width != 0 && height != 0 && stride != 0;
            pos += GdiDeviceBase.jnc;

            if (isRawBitmap)
            {
                // Checking height rows of stride bytes each with long arithmetic keeps
                // stride*height from overflowing or going past the payload. Example: a stride of
                // 800 and height of 600 need 480000 bytes after pos.
                CheckCount(data, pos, height, stride);
                length = stride * height;
                byte[] bmpData = new byte[length];
                Array.Copy(data, pos, bmpData, 0, length);
                IntPtr scan0 = Marshal.AllocHGlobal(length);
                try
                {
                    Marshal.Copy(bmpData, 0, scan0, length);
                    // The Bitmap over scan0 does not own that memory, so it is copied into a
                    // separate Bitmap before the buffer is freed in finally. The copy is what
                    // survives.
                    using (Bitmap rawBitmap = new Bitmap(width, height, stride, pixelFormat, scan0))
                    {
                        image = new Bitmap(rawBitmap);
                    }
                }
                finally
                {
                    Marshal.FreeHGlobal(scan0);
                }
            }
            else
            {
                // A bitmap that is not raw is taken to hold encoded image bytes up to the end of
                // the payload.
                length = data.Length - pos;
            }
        }
        else if (format == ObjectImageFormat.Metafile)
        {
            pos += GdiDeviceBase.jnc;
            length = BitConverter.ToInt32(data, pos);
            pos += GdiDeviceBase.jnc;
        }

        if (!isRawBitmap)
        {
            // The stream is left open because an Image loaded with Image.FromStream needs its
            // stream for as long as the image lives.
            MemoryStream subStream = new MemoryStream(data, pos, length);
            image = Image.FromStream(subStream);
        }
        return image;
    }

    /// <summary>
    /// Decodes a path object: one skipped Int32, a point count, path flags that give the fill mode
    /// and point size, then the points and one type byte per point. A count of zero gives an empty
    /// path that still gets the fill mode.
    /// </summary>
    private GraphicsPath ReadPath(byte[] data, ref int index)
    {
        if (data == null)
        {
            throw new ArgumentNullException(PdfNamedAction.b("\x6\b\n\x10\f\x14\a\x15\x1f\x1b\x1d#\x19\x19!'*=s`^O^", 1));
        }

        index += GdiDeviceBase.jnc;
        GraphicsPath path;

        int pointCount = BitConverter.ToInt32(data, index);
        index += GdiDeviceBase.jnc;

        int pathFlags = BitConverter.ToInt32(data, index);
        index += GdiDeviceBase.jnc;
        FillMode fillMode = GetFillMode(pathFlags);

        if (pointCount > 0)
        {
            int pointSize = GetPointSize(pathFlags);
            PointF[] points = ReadPoints(data, ref index, pointCount, pointSize);
            byte[] types = new byte[pointCount];
            Array.Copy(data, index, types, 0, pointCount);
            path = new GraphicsPath(points, types);
            index += pointCount;

            // The type bytes are padded to a multiple of four. Example: 5 points give 5 type bytes
            // and 3 bytes of padding, so the position moves 8 bytes. Callers that keep reading
            // after the path, such as ReadPathGradientBrush, rely on this.
            int dataCut = pointCount % 4;
            if (dataCut > 0)
            {
                index += 4 - dataCut;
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
    /// Decodes a region object as a tree stored flat. One Int32 is skipped and a count is read;
    /// half the count is the number of combine modes, which are read next. Then comes a first node,
    /// and each later node is combined into the running result.
    /// </summary>
    private Region ReadRegion(byte[] data, ref int index)
    {
        if (data == null)
        {
            throw new ArgumentNullException(PdfNamedAction.b("\x6\b\n\x10\f\x14\a\x15\x1f\x1b\x1d#\x19\x19!'*=s`^O^", 19));
        }

        index += GdiDeviceBase.jnc;
        int size = GdiDeviceBase.jnc;
        int count = BitConverter.ToInt32(data, index);
        index += size;

        // The count is halved, so a count of 4 gives two combine modes, and each is checked as one
        // Int32 of payload.
        int regionCount = count / 2;
        CheckCount(data, index, regionCount, size);
        CombineMode[] combineModes = new CombineMode[regionCount];
        for (int k = 0; k < regionCount; k++)
        {
            CombineMode combineMode = (CombineMode)BitConverter.ToInt32(data, index);
            index += size;
            // The modes are stored in reverse order. For modes m0 and m1 in the data, the array is
            // [m1, m0], so the first child node is combined with m1.
            combineModes[combineModes.Length - 1 - k] = combineMode;
        }

        Region region = ReadRegionNode(data, ref index, size);
        // The loop also stops when the payload runs out, so a region with fewer nodes than modes
        // ends with the nodes it has.
        for (int k = 0; k < combineModes.Length && index < data.Length; k++)
        {
            Region regionChild = ReadRegionNode(data, ref index, size);
            region = CombineRegions(region, regionChild, combineModes[k]);
        }
        return region;
    }

    /// <summary>
    /// Decodes a font object: one skipped Int32, then the em size, unit and style, another skipped
    /// Int32, and a family name given as a character count followed by UTF-16 characters.
    /// </summary>
    private Font ReadFont(byte[] data, ref int pos)
    {
        if (data == null)
        {
            throw new ArgumentNullException(PdfNamedAction.b("\x6\b\n\x10\f\x14\a\x15\x1f\x1b\x1d#\x19\x19!'*=s`^O^", 16));
        }

        pos += GdiDeviceBase.jnc;
        int sizeFloat = GdiDeviceBase.jne;
        float emSize = jno(data, pos, sizeFloat);
        pos += sizeFloat;

        // The em size is divided by jnn().oej(), the same value SetPageTransform scales. Example:
        // 24 divided by 2 gives a 12 unit font.
        emSize /= jnn().oej();

        int unit = BitConverter.ToInt32(data, pos);
        pos += GdiDeviceBase.jnc;
        GraphicsUnit cvtUnit = (GraphicsUnit)unit;

        int style = BitConverter.ToInt32(data, pos);
        pos += GdiDeviceBase.jnc;
        FontStyle cvtStyle = (FontStyle)style;

        pos += GdiDeviceBase.jnc;

        int lenFamilyName = BitConverter.ToInt32(data, pos);
        pos += GdiDeviceBase.jnc;

        // The name length counts characters. Shifting left by one doubles it to a byte count, so 5
        // characters take 10 bytes.
        int wtLength = lenFamilyName << 1;
        char[] chName = Encoding.Unicode.GetChars(data, pos, wtLength);
        pos += wtLength;

        string familyName = new string(chName);
        return new Font(familyName, emSize, cvtStyle, cvtUnit);
    }

    /// <summary>
    /// Decodes a string format object. After one skipped Int32 come the format flags, a skipped
    /// Int32, horizontal and vertical alignment, digit substitution with its language id, the first
    /// tab offset, the hotkey prefix, twelve skipped bytes, trimming, and two counts that drive the
    /// tab stop and character range lists at the end.
    /// </summary>
    private StringFormat ReadStringFormat(byte[] data, ref int pos)
    {
        if (data == null)
        {
            throw new ArgumentNullException(PdfNamedAction.b("\x6\b\n\x10\f\x14\a\x15\x1f\x1b\x1d#\x19\x19!'*=s`^O^", 17));
        }

        pos += GdiDeviceBase.jnc;
        int sizeInt32 = GdiDeviceBase.jnc;

        int formatFlags = BitConverter.ToInt32(data, pos);
        pos += sizeInt32;
        StringFormat strFmt = new StringFormat((StringFormatFlags)formatFlags);

        pos += sizeInt32;

        int horAlignment = BitConverter.ToInt32(data, pos);
        pos += sizeInt32;
        strFmt.Alignment = (StringAlignment)horAlignment;

        int verAlignment = BitConverter.ToInt32(data, pos);
        pos += sizeInt32;
        strFmt.LineAlignment = (StringAlignment)verAlignment;

        int digitSubstitute = BitConverter.ToInt32(data, pos);
        pos += sizeInt32;
        StringDigitSubstitute cvtDigitSubstitute = (StringDigitSubstitute)digitSubstitute;
        // Only the low 16 bits of this field are used as the language id for digit substitution.
        int langId = BitConverter.ToInt32(data, pos) & 0xFFFF;
        pos += sizeInt32;
        strFmt.SetDigitSubstitution(langId, cvtDigitSubstitute);

        float firstTabOffset = BitConverter.ToSingle(data, pos);
        pos += GdiDeviceBase.jne;

        int hotkeyPrefix = BitConverter.ToInt32(data, pos);
        pos += sizeInt32;
        strFmt.HotkeyPrefix = (HotkeyPrefix)hotkeyPrefix;

        // Twelve bytes are stepped over before the trimming value. Nothing in them is read.
        pos += 12;
        int trimming = BitConverter.ToInt32(data, pos);
        pos += sizeInt32;
        strFmt.Trimming = (StringTrimming)trimming;

        int tabStopCount = BitConverter.ToInt32(data, pos);
        pos += sizeInt32;

        int numCharRangeCounts = BitConverter.ToInt32(data, pos);
        pos += sizeInt32;

        if (tabStopCount > 0)
        {
            CheckCount(data, pos, tabStopCount, GdiDeviceBase.jne);
            float[] tabStops = new float[tabStopCount];
            for (int i = 0; i < tabStopCount; i++)
            {
                tabStops[i] = BitConverter.ToSingle(data, pos);
                pos += GdiDeviceBase.jne;
            }
            // Tab stops are set only when there are any, and the first tab offset is used only in
            // that case.
            strFmt.SetTabStops(firstTabOffset, tabStops);
        }

        if (numCharRangeCounts > 0)
        {
            CheckCount(data, pos, numCharRangeCounts, 2 * GdiDeviceBase.jnc);
            CharacterRange[] ranges = new CharacterRange[numCharRangeCounts];
            for (int i = 0; i < numCharRangeCounts; i++)
            {
                int firstCharRange = BitConverter.ToInt32(data, pos);
                pos += GdiDeviceBase.jnc;
                int length = BitConverter.ToInt32(data, pos);
                pos += GdiDeviceBase.jnc;
                // Each range is stored as two Int32 values, and the range length is the second
                // minus the first. Example: 2 and 7 give a range starting at 2 with length 5.
                ranges[i] = new CharacterRange(firstCharRange, length - firstCharRange);
            }
            strFmt.SetMeasurableCharacterRanges(ranges);
        }

        return strFmt;
    }

    /// <summary>
    /// Decodes a brush object. After one skipped Int32, an Int32 type picks the decoder. A type not
    /// listed returns null, which ReadObject does not store and which ReadPen assigns as the pen's
    /// brush.
    /// </summary>
    private Brush ReadBrush(byte[] data, ref int index)
    {
        index += GdiDeviceBase.jnc;
        BrushType type = (BrushType)BitConverter.ToInt32(data, index);
        index += GdiDeviceBase.jnc;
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

    /// <summary>
    /// The payload is a hatch style as an Int32, then the foreground colour and background colour
    /// in ReadColor byte order.
    /// </summary>
    private Brush ReadHatchBrush(byte[] data, ref int pos)
    {
        if (data == null)
        {
            throw new ArgumentNullException(PdfNamedAction.b("\x6\b\n\x10\f\x14\a\x15\x1f\x1b\x1d#\x19\x19!'*=s`^O^", 11));
        }

        int sizeInt = GdiDeviceBase.jnc;
        int hatchStyle = BitConverter.ToInt32(data, pos);
        pos += sizeInt;
        HatchStyle style = (HatchStyle)hatchStyle;
        Color foreColor = ReadColor(data, ref pos);
        Color backColor = ReadColor(data, ref pos);

        return new HatchBrush(style, foreColor, backColor);
    }

    /// <summary>
    /// Decodes a linear gradient: flags, wrap mode, a float rectangle and four colours, then
    /// optional matrix, blend and colour blend data chosen by flag bits. The blend starts as a
    /// default Blend and is replaced only when blend data is present.
    /// </summary>
    private Brush ReadLinearGradientBrush(byte[] data, ref int pos)
    {
        if (data == null)
        {
            throw new ArgumentNullException(PdfNamedAction.b("\x6\b\n\x10\f\x14\a\x15\x1f\x1b\x1d#\x19\x19!'*=s`^O^", 14));
        }

        // All four colours are read so the read position moves past them. The brush is built from
        // colors[0] and colors[1] at an angle of zero.
        int colorCount = 4;
        GradientBrushFlags flags = ReadGradientFlags(data, ref pos);
        WrapMode wrapMode = ReadWrapMode(data, ref pos);
        int size = GdiDeviceBase.jne;
        RectangleF rect = ReadRectangleF(data, ref pos, size);

        Color[] colors = new Color[colorCount];
        for (int i = 0; i < colorCount; i++)
        {
            colors[i] = ReadColor(data, ref pos);
        }

        var linearGradientBrush = new LinearGradientBrush(rect, colors[0], colors[1], 0.0f);
        linearGradientBrush.Blend = new Blend();
        linearGradientBrush.WrapMode = wrapMode;

        // Bit 2 adds a transform, bit 8 a blend, bit 4 a colour blend, and bit 128 turns on gamma
        // correction. The reads follow that order, as ReadPathGradientBrush does.
        if (((int)flags & 2) > 0)
        {
            Matrix matrix = ReadMatrix(data, ref pos, size);
            linearGradientBrush.Transform = matrix;
        }
        if (((int)flags & 8) > 0)
        {
            float[] positions;
            float[] factors;
            pos = ReadBlend(data, pos, GdiDeviceBase.jne, out positions, out factors);
            var blend = new Blend();
            blend.Factors = factors;
            blend.Positions = positions;
            linearGradientBrush.Blend = blend;
        }
        // A colour blend is read only when bytes remain after the blend, so a record that sets the
        // flag but ends early keeps the plain gradient.
        if (((int)flags & 4) > 0 && pos < data.Length)
        {
            ColorBlend colorBlend = ReadColorBlend(data, ref pos, GdiDeviceBase.jne);
            linearGradientBrush.InterpolationColors = colorBlend;
        }
        linearGradientBrush.GammaCorrection = ((int)flags & 128) > 0;
        return linearGradientBrush;
    }

    /// <summary>
    /// Decodes a path gradient: flags, wrap mode, centre colour, centre point, a counted list of
    /// surround colours, a skipped Int32 and a boundary path. Optional transform, blend, colour
    /// blend and focus scale data follow in that fixed order.
    /// </summary>
    private Brush ReadPathGradientBrush(byte[] data, ref int pos)
    {
        if (data == null)
        {
            throw new ArgumentNullException(PdfNamedAction.b("\x6\b\n\x10\f\x14\a\x15\x1f\x1b\x1d#\x19\x19!'*=s`^O^", 12));
        }

        var gradientBrushFlags = ReadGradientFlags(data, ref pos);
        var wrapMode = ReadWrapMode(data, ref pos);
        var centerColor = ReadColor(data, ref pos);
        var centerPoint = ReadPoint(data, ref pos, GdiDeviceBase.jne);
        var surroundCount = BitConverter.ToInt32(data, pos);
        pos += GdiDeviceBase.jnc;
        // Each surround colour takes four bytes, the same amount ReadColor reads, so this check
        // rules out a count larger than the remaining payload.
        CheckCount(data, pos, surroundCount, 4);
        var colors = new Color[surroundCount];
        for (int i = 0; i < surroundCount; ++i)
        {
            colors[i] = ReadColor(data, ref pos);
        }
        // The Int32 before the boundary path is read and discarded. The path then starts after it
        // and pads its type bytes so the optional fields stay aligned.
        BitConverter.ToInt32(data, pos);
        pos += GdiDeviceBase.jnc;
        var path = ReadPath(data, ref pos);
        // The brush is built from the boundary path's points. The path's own point types and fill
        // mode are not passed on.
        var gradientBrush = new PathGradientBrush(path.PathPoints, wrapMode);
        gradientBrush.CenterColor = centerColor;
        gradientBrush.CenterPoint = centerPoint;
        gradientBrush.SurroundColors = colors;
        gradientBrush.Blend = new Blend();

        if ((gradientBrushFlags & GradientBrushFlags.Matrix) != 0)
        {
            var matrix = ReadMatrix(data, ref pos, GdiDeviceBase.jne);
            gradientBrush.Transform = matrix;
        }
        if ((gradientBrushFlags & GradientBrushFlags.Blend) != 0)
        {
            float[] positions;
            float[] factors;
            pos = ReadBlend(data, pos, GdiDeviceBase.jne, out positions, out factors);
            var blend = new Blend();
            blend.Factors = factors;
            blend.Positions = positions;
            gradientBrush.Blend = blend;
        }
        if ((gradientBrushFlags & GradientBrushFlags.ColorBlend) != 0)
        {
            var colorBlend = ReadColorBlend(data, ref pos, GdiDeviceBase.jne);
            gradientBrush.InterpolationColors = colorBlend;
        }
        // Focus scales follow one skipped Int32 and are stored as a point of two floats, the x and
        // y scale factors.
        if ((gradientBrushFlags & GradientBrushFlags.FocusScales) != 0)
        {
            pos += GdiDeviceBase.jnc;
            var focusScales = ReadPoint(data, ref pos, GdiDeviceBase.jne);
            gradientBrush.FocusScales = focusScales;
        }
        return gradientBrush;
    }

    /// <summary>
    /// Decodes a texture brush. Bit 2 of its flags word means a six-float matrix comes right after
    /// the wrap mode, before the embedded image that ReadImage decodes.
    /// </summary>
    private Brush ReadTextureBrush(byte[] data, ref int pos)
    {
        var brushFlags = BitConverter.ToInt32(data, pos);
        pos += GdiDeviceBase.jnc;
        var hasTransform = (brushFlags & 2) != 0;
        var wrapMode = ReadWrapMode(data, ref pos);
        Matrix transform = null;
        if (hasTransform)
        {
            transform = ReadMatrix(data, ref pos, GdiDeviceBase.jne);
        }
        var image = ReadImage(data, ref pos);
        var textureBrush = new TextureBrush(image, wrapMode);
        if (hasTransform)
        {
            textureBrush.Transform = transform;
        }
        return textureBrush;
    }

    /// <summary>
    /// Flag bit 0x4000 chooses point width jnd instead of the usual float width jne. Every
    /// coordinate read marked by this method follows the same choice.
    /// </summary>
    private int GetPointSize(int flags)
    {
        return ((flags & 16384) != 0) ? GdiDeviceBase.jnd : GdiDeviceBase.jne;
    }

    /// <summary>
    /// Reads one Int32 and casts it to WrapMode without range checking, moving the position past
    /// it.
    /// </summary>
    private WrapMode ReadWrapMode(byte[] data, ref int index)
    {
        int mode = BitConverter.ToInt32(data, index);
        index += GdiDeviceBase.jnc;
        return (WrapMode)mode;
    }

    /// <summary>
    /// Reads one Int32 of gradient flags and moves the position past it. Callers test single bits
    /// of the result.
    /// </summary>
    private GradientBrushFlags ReadGradientFlags(byte[] data, ref int index)
    {
        int gradientBrushFlags = BitConverter.ToInt32(data, index);
        index += GdiDeviceBase.jnc;
        return (GradientBrushFlags)gradientBrushFlags;
    }

    /// <summary>
    /// Reads a count, then that many positions, then that many factors, all floats of width jne. It
    /// returns the new position instead of using ref. The position is taken from jne, not from
    /// elementLength.
    /// </summary>
    private int ReadBlend(byte[] data, int startpos, int elementLength, out float[] position, out float[] factor)
    {
        int pos = startpos;
        int count = BitConverter.ToInt32(data, pos);
        pos += GdiDeviceBase.jnc;
        CheckCount(data, pos, count, 2 * GdiDeviceBase.jne);
        position = new float[count];
        factor = new float[count];
        for (int i = 0; i < count; i++)
        {
            position[i] = jno(data, pos, GdiDeviceBase.jne);
            pos += GdiDeviceBase.jne;
        }
        for (int i = 0; i < count; i++)
        {
            factor[i] = jno(data, pos, GdiDeviceBase.jne);
            pos += GdiDeviceBase.jne;
        }
        // Sorting the positions with the factors as paired items puts the positions in ascending
        // order while each factor stays with its position. Example: positions [1, 0] with factors
        // [0.2, 0.9] become [0, 1] and [0.9, 0.2].
        Array.Sort(position, factor);
        return pos;
    }

    /// <summary>
    /// Reads a count, then that many float positions, then that many colours, and builds a
    /// ColorBlend from them sorted by position.
    /// </summary>
    private ColorBlend ReadColorBlend(byte[] data, ref int index, int elementLen)
    {
        int num = BitConverter.ToInt32(data, index);
        index += GdiDeviceBase.jnc;
        // Each entry needs one float of elementLen bytes plus four colour bytes, so the count is
        // checked against elementLen + 4 per entry.
        CheckCount(data, index, num, elementLen + 4);
        float[] positions = new float[num];
        for (int i = 0; i < num; ++i)
        {
            positions[i] = jno(data, index, elementLen);
            index += elementLen;
        }
        Color[] colors = new Color[num];
        for (int i = 0; i < num; ++i)
        {
            colors[i] = ReadColor(data, ref index);
        }
        ColorBlend colorBlend = new ColorBlend(num);
        // The colours are sorted along with their positions, so a blend stored out of order still
        // lines up each colour with its own position.
        Array.Sort(positions, colors);
        colorBlend.Positions = positions;
        colorBlend.Colors = colors;
        return colorBlend;
    }

    /// <summary>
    /// Checks first that pointCount points of two values each fit in the remaining payload, then
    /// reads them in order and moves index past all of them.
    /// </summary>
    private PointF[] ReadPoints(byte[] data, ref int index, int pointCount, int unitLen)
    {
        CheckCount(data, index, pointCount, 2 * unitLen);
        PointF[] pointFs = new PointF[pointCount];
        for (int i = 0; i < pointCount; i++)
        {
            pointFs[i] = ReadPoint(data, ref index, unitLen);
        }
        return pointFs;
    }

    /// <summary>
    /// Reads x and then y with the given width, moving index by two widths.
    /// </summary>
    private PointF ReadPoint(byte[] data, ref int index, int len)
    {
        float x = jno(data, index, len);
        index += len;
        float y = jno(data, index, len);
        index += len;
        return new PointF(x, y);
    }

    /// <summary>
    /// Reads x, y, width and height in that order, each at the given width, so a rectangle takes
    /// four widths.
    /// </summary>
    private RectangleF ReadRectangleF(byte[] data, ref int index, int count)
    {
        if (data == null)
        {
            throw new ArgumentNullException(PdfNamedAction.b("\x6\b\n\x10\f\x14\a\x15\x1f\x1b\x1d#\x19\x19!'*=s`^O^", 13));
        }

        float x = jno(data, index, count);
        index += count;
        float y = jno(data, index, count);
        index += count;
        float width = jno(data, index, count);
        index += count;
        float height = jno(data, index, count);
        index += count;
        return new RectangleF(x, y, width, height);
    }

    /// <summary>
    /// Despite the ref parameter, index does not move. Callers use this only for the last field of
    /// a record.
    /// </summary>
    private int PeekInt32(byte[] data, ref int index)
    {
        return BitConverter.ToInt32(data, index);
    }

    /// <summary>
    /// Throws when the count or element size is negative, or when count elements would run past the
    /// end of the payload starting at index. The product is taken in long, so a count of 1000000000
    /// with 8-byte elements cannot wrap round to a small int and pass.
    /// </summary>
    private static void CheckCount(byte[] data, int index, int count, int elementSize)
    {
        if (count < 0 || elementSize < 0 || (long)count * elementSize > (long)data.Length - index)
        {
            throw new ArgumentOutOfRangeException("count");
        }
    }

    /// <summary>
    /// Colours are stored as blue, green, red, alpha bytes. Example: bytes 10, 20, 30, 255 give an
    /// opaque colour with red 30, green 20 and blue 10. Reading past the end throws
    /// IndexOutOfRangeException.
    /// </summary>
    private Color ReadColor(byte[] data, ref int pos)
    {
        if (data == null)
        {
            throw new ArgumentNullException(PdfNamedAction.b("\x6\b\n\x10\f\x14\a\x15\x1f\x1b\x1d#\x19\x19!'*=s`^O^", 9));
        }

        byte bB = data[pos];
        pos += 1;
        byte bG = data[pos];
        pos += 1;
        byte bR = data[pos];
        pos += 1;
        byte bA = data[pos];
        pos += 1;

        return Color.FromArgb(bA, bR, bG, bB);
    }

    /// <summary>
    /// Reads six values in the order the Matrix constructor takes them, m11, m12, m21, m22, dx and
    /// dy. Example: 2, 0, 0, 2, 10, 5 scale by two and then move by (10, 5).
    /// </summary>
    private Matrix ReadMatrix(byte[] data, ref int index, int count)
    {
        if (data == null)
        {
            throw new ArgumentNullException(PdfNamedAction.b("\x6\b\n\x10\f\x14\a\x15\x1f\x1b\x1d#\x19\x19!'*=s`^O^", 16));
        }

        float[] mArr = new float[6];
        for (int i = 0; i < mArr.Length; i++)
        {
            float f = jno(data, index, count);
            index += count;
            mArr[i] = f;
        }
        return new Matrix(mArr[0], mArr[1], mArr[2], mArr[3], mArr[4], mArr[5]);
    }

    /// <summary>
    /// The combine mode is in bits 8 to 15 of the flags. Example: 0x0102 gives 1, which is
    /// CombineMode.Intersect.
    /// </summary>
    private CombineMode GetCombineMode(int flags)
    {
        int num = (flags >> 8) & 255;
        return (CombineMode)num;
    }

    /// <summary>
    /// Flag bit 0x2000 means Append and its absence means Prepend. The same bit means Winding fill
    /// in GetFillMode.
    /// </summary>
    private MatrixOrder GetMatrixOrder(int flags)
    {
        if ((flags & 8192) != 0)
        {
            return MatrixOrder.Append;
        }
        return MatrixOrder.Prepend;
    }

    /// <summary>
    /// Reads an Int32 length and then that many values of the given width, after checking that they
    /// fit in the remaining bytes.
    /// </summary>
    private float[] ReadFloats(byte[] data, ref int index, int count)
    {
        if (data == null)
        {
            throw new ArgumentNullException(PdfNamedAction.b("\x6\b\n\x10\f\x14\a\x15\x1f\x1b\x1d#\x19\x19!'*=s`^O^", 12));
        }

        int length = BitConverter.ToInt32(data, index);
        index += GdiDeviceBase.jnc;
        CheckCount(data, index, length, count);
        float[] floats = new float[length];
        for (int i = 0; i < length; i++)
        {
            float f = jno(data, index, count);
            index += count;
            floats[i] = f;
        }
        return floats;
    }

    /// <summary>
    /// A region path node starts with an Int32 that is read and discarded before the ordinary path
    /// layout. The flags argument is not used.
    /// </summary>
    private GraphicsPath ReadRegionPath(byte[] data, ref int index, int flags)
    {
        if (data == null)
        {
            throw new ArgumentNullException(PdfNamedAction.b("\x6\b\n\x10\f\x14\a\x15\x1f\x1b\x1d#\x19\x19!'*=s`^O^", 13));
        }

        BitConverter.ToInt32(data, index);
        index += GdiDeviceBase.jnc;
        return ReadPath(data, ref index);
    }

    /// <summary>
    /// Reads one region node from its Int32 init type: a rectangle, a path, an empty region or an
    /// infinite region. Any other type gives null, which CombineRegions rejects with an exception.
    /// </summary>
    private Region ReadRegionNode(byte[] data, ref int index, int unitLen)
    {
        if (data == null)
        {
            throw new ArgumentNullException(PdfNamedAction.b("\x6\b\n\x10\f\x14\a\x15\x1f\x1b\x1d#\x19\x19!'*=s`^O^", 4));
        }

        Region region = null;
        int regionInitType = BitConverter.ToInt32(data, index);
        index += GdiDeviceBase.jnc;
        ObjectRegionInitState initType = (ObjectRegionInitState)regionInitType;

        switch (initType)
        {
            case ObjectRegionInitState.Rectangle:
                RectangleF rect = ReadRectangleF(data, ref index, unitLen);
                region = new Region(rect);
                break;
            case ObjectRegionInitState.GraphpicsPath:
                GraphicsPath path = ReadRegionPath(data, ref index, unitLen);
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
    /// Merges other into region with the given mode and returns the result. Every mode except
    /// Replace changes region in place. Replace returns a clone of other instead, so the caller has
    /// to use the returned value.
    /// </summary>
    private Region CombineRegions(Region region, Region other, CombineMode combineMode)
    {
        if (region == null)
        {
            throw new ArgumentNullException(PdfNamedAction.b("\x45\x47I\rMOQT~e~`dciAi``Ĵó^jc", 14));
        }
        if (other == null)
        {
            throw new ArgumentNullException(PdfNamedAction.b("\x45\x47I\rMOQT~e~`dciAi``Ĵó^jc", 14));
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
    /// The low byte of the flags is the object id, so ids run from 0 to 255. Example: 0x8105 gives
    /// 5.
    /// </summary>
    private int GetObjectId(int flags)
    {
        return flags & 255;
    }

    /// <summary>
    /// Bit 0x8000 means the brush field is an inline colour instead of a registry index. Example:
    /// 0x8105 holds an inline colour.
    /// </summary>
    private bool HasInlineColor(int flags)
    {
        return (flags & 32768) > 0;
    }

    /// <summary>
    /// Bit 0x2000 gives Winding and its absence gives Alternate. ReadPath applies this to the
    /// path's own flags word.
    /// </summary>
    private FillMode GetFillMode(int flags)
    {
        if ((flags & 8192) != 0)
        {
            return FillMode.Winding;
        }
        return FillMode.Alternate;
    }

    /// <summary>
    /// Returns a new SolidBrush for an inline colour, or looks up the brush whose index is stored
    /// as an Int32. In both cases the read position moves past the field, so later fields line up.
    /// </summary>
    private Brush ReadBrushOrColor(byte[] data, ref int index, int flags)
    {
        Brush brush;
        if (HasInlineColor(flags))
        {
            Color color = ReadColor(data, ref index);
            brush = new SolidBrush(color);
        }
        else
        {
            int brushIndex = BitConverter.ToInt32(data, index);
            index += GdiDeviceBase.jnc;
            brush = GetObjects().mqw(brushIndex);
        }
        return brush;
    }

    /// <summary>
    /// Reads four Int32 values, x, y, width and height, moving index by jnc after each.
    /// ReadEmfHeader uses this for the header bounds.
    /// </summary>
    private Rectangle ReadRectangle(byte[] data, ref int index)
    {
        int sizeInt32 = GdiDeviceBase.jnc;

        int x = BitConverter.ToInt32(data, index);
        index += sizeInt32;
        int y = BitConverter.ToInt32(data, index);
        index += sizeInt32;
        int width = BitConverter.ToInt32(data, index);
        index += sizeInt32;
        int height = BitConverter.ToInt32(data, index);
        index += sizeInt32;

        return new Rectangle(x, y, width, height);
    }

    /// <summary>
    /// Only NaN coordinates make a rectangle invalid. Zero, negative or infinite sizes still pass.
    /// </summary>
    private bool IsValidRect(RectangleF rect)
    {
        return !float.IsNaN(rect.X)
            && !float.IsNaN(rect.Y)
            && !float.IsNaN(rect.Width)
            && !float.IsNaN(rect.Height);
    }

    /// <summary>
    /// Re-encodes an image at quality 100 with the first encoder whose MimeType equals the string
    /// produced by PdfNamedAction.b. If no encoder matches, ms is left as an empty stream. Any
    /// exception sets ms to null, and the callers then draw the original image.
    /// </summary>
    private void EncodeAsJpeg(Image image, out MemoryStream ms)
    {
        try
        {
            EncoderParameter encoderParam = new EncoderParameter(System.Drawing.Imaging.Encoder.Quality, 100L);
            EncoderParameters encoderParams = new EncoderParameters(1);
            encoderParams.Param[0] = encoderParam;
            ImageCodecInfo[] encoders = ImageCodecInfo.GetImageEncoders();
            ImageCodecInfo jpegEncoder = null;

            ms = new MemoryStream();

            foreach (ImageCodecInfo codec in encoders)
            {
                if (codec.MimeType == PdfNamedAction.b("\x7\x1\x5V_^R", 14))
                {
                    jpegEncoder = codec;
                    break;
                }
            }
            if (jpegEncoder != null)
            {
                image.Save(ms, jpegEncoder, encoderParams);
            }
        }
        catch (Exception)
        {
            ms = null;
        }
    }

    /// <summary>
    /// Returns true as soon as a character falls in the Unicode Devanagari block U+0900 to U+097F.
    /// Empty text returns false.
    /// </summary>
    private bool ContainsDevanagari(string text)
    {
        foreach (char c in text)
        {
            if (c >= 0x900 && c <= 0x97F)
            {
                return true;
            }
        }
        return false;
    }
}

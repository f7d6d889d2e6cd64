/*
 * Plays back a metafile record by record and repeats its drawing, state, transform and clip
 * operations on the object returned by lam(). GetEnumerateProc gives the base class a callback,
 * EnumerateRecord. For each record it copies the bytes and sends the EMF header and end records,
 * and a set of EMF+ record types, to their handlers. It catches any exception a handler throws, so
 * playback goes on. Object records are parsed into GDI+ brushes, pens, paths, regions, images,
 * fonts and string formats, which are stored by id in a RenderContext that is created on first
 * use. Later drawing records fetch them by the id in the low byte of their flags, and Save and
 * container records store and fetch state in the same context by key. rjj carries the custom
 * end-cap path of the last pen parsed over to DrawCurve.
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

internal partial class MetafileRenderer : GdiTextRenderer
{
    /// <summary>
    /// Returns the metafile type that the first constructor stores in rjh; the canvas constructor
    /// does not assign it. UpdateDualState compares this value with EmfPlusDual.
    /// </summary>
    [System.Runtime.CompilerServices.SpecialName]
    public override MetafileType __n6b51d431df5d7f141cbececc()
    {
        return rjh;
    }

    /// <summary>
    /// Creates the RenderContext on first use and reuses it afterwards. Every object, state and
    /// container stored during playback therefore lives in one instance until Dispose2 releases it.
    /// </summary>
    [System.Runtime.CompilerServices.SpecialName]
    private RenderContext GetContext()
    {
        if (rje == null)
        {
            rje = new RenderContext();
        }
        return rje;
    }

    /// <summary>
    /// Keeps the metafile type for later record handling and builds two PdfUnitConvertor instances:
    /// rjf from the page width and rjg from the page height. rjk starts true; FillRects reads it
    /// and clears it.
    /// </summary>
    public MetafileRenderer(MetafileType metafileType, SizeF pageSize)
        : base(pageSize)
    {
        rjk = true;
        rjh = metafileType;
        rjf = new PdfUnitConvertor(pageSize.Width);
        rjg = new PdfUnitConvertor(pageSize.Height);
    }

    /// <summary>
    /// Used when drawing onto an existing PdfCanvas2. The page size still feeds the two unit
    /// convertors, but rjh is not assigned here.
    /// </summary>
    public MetafileRenderer(PdfCanvas2 canvas, SizeF pageSize)
        : base(canvas)
    {
        rjk = true;
        rjf = new PdfUnitConvertor(pageSize.Width);
        rjg = new PdfUnitConvertor(pageSize.Height);
    }

    /// <summary>
    /// Releases the base resources first, then the object store and the custom end-cap path. Both
    /// fields are set to null, so a second call leaves them alone.
    /// </summary>
    public override void Dispose2()
    {
        base.Dispose2();
        if (rje != null)
        {
            rje.Dispose();
            rje = null;
        }
        if (rjj != null)
        {
            rjj.Dispose();
            rjj = null;
        }
    }

    /// <summary>
    /// Gives the base class the callback for each record, so every record of the metafile passes
    /// through EnumerateRecord.
    /// </summary>
    protected override Graphics.EnumerateMetafileProc GetEnumerateProc()
    {
        return new Graphics.EnumerateMetafileProc(EnumerateRecord);
    }

    /// <summary>
    /// Copies the record payload into a managed array of dataSize bytes before any handler runs, so
    /// handlers only index into that copy; when data is a null pointer the array stays all zeros.
    /// UpdateDualState sees each record before dispatch. The method always returns true, so
    /// enumeration never stops early. An exception from a handler is caught and dropped, and that
    /// one record then has no further effect.
    /// </summary>
    private bool EnumerateRecord(EmfPlusRecordType recordType, int flags, int dataSize, IntPtr data, PlayRecordCallback callbackData)
    {
        byte[] metafileRecordData = new byte[dataSize];
        if (data != IntPtr.Zero)
        {
            Marshal.Copy(data, metafileRecordData, 0, dataSize);
        }
        UpdateDualState(recordType, flags, dataSize, data, callbackData);
        try
        {
            // The EMF header and EMF end-of-file records are tested before the EMF+ switch; every
            // other record type goes through the switch.
            if (recordType == EmfPlusRecordType.EmfHeader)
            {
                ProcessEmfHeader(metafileRecordData);
            }
            else if (recordType == EmfPlusRecordType.EmfEof)
            {
                FinishPlayback();
            }
            else
            {
                switch (recordType)
                {
                    case EmfPlusRecordType.Header:
                        ProcessHeader(metafileRecordData, flags);
                        break;
                    case EmfPlusRecordType.EndOfFile:
                        FinishPlayback();
                        break;
                    case EmfPlusRecordType.Object:
                        ReadObject(metafileRecordData, flags);
                        break;
                    case EmfPlusRecordType.Clear:
                        Clear(metafileRecordData);
                        break;
                    case EmfPlusRecordType.FillRects:
                        FillRects(metafileRecordData, flags);
                        break;
                    case EmfPlusRecordType.DrawRects:
                        DrawRects(metafileRecordData, flags);
                        break;
                    case EmfPlusRecordType.FillPolygon:
                        FillPolygon(metafileRecordData, flags);
                        break;
                    case EmfPlusRecordType.DrawLines:
                        DrawLines(metafileRecordData, flags);
                        break;
                    case EmfPlusRecordType.FillEllipse:
                        FillEllipse(metafileRecordData, flags);
                        break;
                    case EmfPlusRecordType.DrawEllipse:
                        DrawEllipse(metafileRecordData, flags);
                        break;
                    case EmfPlusRecordType.FillPie:
                        FillPie(metafileRecordData, flags);
                        break;
                    case EmfPlusRecordType.DrawPie:
                        DrawPie(metafileRecordData, flags);
                        break;
                    case EmfPlusRecordType.DrawArc:
                        DrawArc(metafileRecordData, flags);
                        break;
                    case EmfPlusRecordType.FillRegion:
                        FillRegion(metafileRecordData, flags);
                        break;
                    case EmfPlusRecordType.FillPath:
                        FillPath(metafileRecordData, flags);
                        break;
                    case EmfPlusRecordType.DrawPath:
                        DrawPath(metafileRecordData, flags);
                        break;
                    case EmfPlusRecordType.FillClosedCurve:
                        FillClosedCurve(metafileRecordData, flags);
                        break;
                    case EmfPlusRecordType.DrawClosedCurve:
                        DrawClosedCurve(metafileRecordData, flags);
                        break;
                    case EmfPlusRecordType.DrawCurve:
                        DrawCurve(metafileRecordData, flags);
                        break;
                    case EmfPlusRecordType.DrawBeziers:
                        DrawBeziers(metafileRecordData, flags);
                        break;
                    case EmfPlusRecordType.DrawImage:
                        DrawImage(metafileRecordData, flags);
                        break;
                    case EmfPlusRecordType.DrawImagePoints:
                        DrawImagePoints(metafileRecordData, flags);
                        break;
                    case EmfPlusRecordType.DrawString:
                        DrawString(metafileRecordData, flags);
                        break;
                    case EmfPlusRecordType.SetRenderingOrigin:
                        SetRenderingOrigin(metafileRecordData);
                        break;
                    case EmfPlusRecordType.SetAntiAliasMode:
                        SetAntiAliasMode(metafileRecordData, flags);
                        break;
                    case EmfPlusRecordType.SetTextRenderingHint:
                        SetTextRenderingHint(flags);
                        break;
                    case EmfPlusRecordType.SetTextContrast:
                        SetTextContrast(flags);
                        break;
                    case EmfPlusRecordType.SetInterpolationMode:
                        SetInterpolationMode(metafileRecordData, flags);
                        break;
                    case EmfPlusRecordType.SetPixelOffsetMode:
                        SetPixelOffsetMode(metafileRecordData, flags);
                        break;
                    case EmfPlusRecordType.SetCompositingMode:
                        SetCompositingMode(metafileRecordData, flags);
                        break;
                    case EmfPlusRecordType.SetCompositingQuality:
                        SetCompositingQuality(metafileRecordData, flags);
                        break;
                    case EmfPlusRecordType.Save:
                        Save(metafileRecordData);
                        break;
                    case EmfPlusRecordType.Restore:
                        Restore(metafileRecordData);
                        break;
                    case EmfPlusRecordType.BeginContainer:
                        BeginContainer(metafileRecordData, flags);
                        break;
                    case EmfPlusRecordType.BeginContainerNoParams:
                        BeginContainerNoParams(metafileRecordData);
                        break;
                    case EmfPlusRecordType.EndContainer:
                        EndContainer(metafileRecordData);
                        break;
                    case EmfPlusRecordType.SetWorldTransform:
                        SetWorldTransform(metafileRecordData);
                        break;
                    case EmfPlusRecordType.ResetWorldTransform:
                        ResetWorldTransform(metafileRecordData);
                        break;
                    case EmfPlusRecordType.MultiplyWorldTransform:
                        MultiplyWorldTransform(metafileRecordData, flags);
                        break;
                    case EmfPlusRecordType.TranslateWorldTransform:
                        TranslateWorldTransform(metafileRecordData, flags);
                        break;
                    case EmfPlusRecordType.ScaleWorldTransform:
                        ScaleWorldTransform(metafileRecordData, flags);
                        break;
                    case EmfPlusRecordType.RotateWorldTransform:
                        RotateWorldTransform(metafileRecordData, flags);
                        break;
                    // Applied only while lam().pxb() is false, and lam().pwp(true) is called
                    // before the handler runs.
                    case EmfPlusRecordType.SetPageTransform:
                        if (!lam().pxb())
                        {
                            lam().pwp(true);
                            SetPageTransform(metafileRecordData, flags);
                        }
                        break;
                    case EmfPlusRecordType.ResetClip:
                        ResetClip(metafileRecordData);
                        break;
                    case EmfPlusRecordType.SetClipRect:
                        SetClipRect(metafileRecordData, flags);
                        break;
                    case EmfPlusRecordType.SetClipPath:
                        SetClipPath(metafileRecordData, flags);
                        break;
                    case EmfPlusRecordType.SetClipRegion:
                        SetClipRegion(metafileRecordData, flags);
                        break;
                    case EmfPlusRecordType.OffsetClip:
                        OffsetClip(metafileRecordData);
                        break;
                    case EmfPlusRecordType.DrawDriverString:
                        DrawDriverString(metafileRecordData, flags);
                        break;
                    // Record types without a case go to the five-argument
                    // __n6b51d431df5d7f141cbececc overload. If it returns false, the exception
                    // thrown here is caught below, so the record is passed over either way.
                    default:
                        if (!__n6b51d431df5d7f141cbececc(recordType, flags, dataSize, data, callbackData))
                        {
                            throw new Exception(PdfNamedAction.b("", 9));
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
    /// Ignores the record bytes. It passes lat() to lam().pwp unless that unit is
    /// GraphicsUnit.Display, and passes lar() to lam().pwl unless it is 1, so these two default
    /// values leave lam() untouched.
    /// </summary>
    private void ProcessHeader(byte[] metafileRecordData, int flags)
    {
        if (lat() != GraphicsUnit.Display)
        {
            lam().pwp(lat());
        }
        if (lar() != 1f)
        {
            lam().pwl(lar());
        }
    }

    /// <summary>
    /// Reads the two integer rectangles at the start of the EMF header and keeps only the first,
    /// the frame, then skips ten more ints. From the frame and the source size it derives a scale
    /// and an offset, hands them to lam().pwl, and finishes with FinishHeader.
    /// </summary>
    private void ProcessEmfHeader(byte[] data)
    {
        if (data == null)
        {
            throw new ArgumentNullException(PdfNamedAction.b("", 19));
        }
        int intSize = GdiRendererBase.IntByteCount;
        int index = 0;
        Rectangle frameRect = ReadIntRectangle(data, ref index);
        ReadIntRectangle(data, ref index);
        for (int i = 0; i < 10; i++)
        {
            BitConverter.ToInt32(data, index);
            index += intSize;
        }

        // A frame that does not start at the origin is moved to it and grown by one unit in each
        // direction. Example: frame (10, 20, 100, 50) becomes (0, 0, 101, 51), while location
        // keeps (10, 20) for the offset below.
        PointF location = frameRect.Location;
        if (location != PointF.Empty)
        {
            frameRect.Width += 1;
            frameRect.Height += 1;
            frameRect.Location = Point.Empty;
        }

        // The source size is the frame itself while lam().pxc() is true, otherwise the size of
        // lam().pwt(). When the two widths match, scaleX stays 1.
        SizeF sourceSize;
        if (lam().pxc())
        {
            sourceSize = frameRect.Size;
        }
        else
        {
            sourceSize = lam().pwt().Size;
        }
        // A ratio is computed only when the sizes differ. Continuing the example with a source of
        // 100 by 50: scaleX is 100 / 101, about 0.990. Because 50 + 20 is not 51, scaleY is 50 /
        // 51, about 0.980.
        float scaleX = (sourceSize.Width == frameRect.Width) ? 1f : (sourceSize.Width / frameRect.Width);
        float scaleY = (sourceSize.Height + location.Y == frameRect.Height) ? 1f : (sourceSize.Height / frameRect.Height);
        PointF offset = PointF.Empty;
        // With a non-zero location, the offset moves content back by the location plus two units.
        // In the example it is (-10 + 2, -20 + 2) = (-8, -18). A negative coordinate also shrinks
        // the source extent used for that axis's scale.
        if (location != PointF.Empty)
        {
            if (location.X < 0f)
            {
                scaleX = (sourceSize.Width + location.X == frameRect.Width) ? 1f : ((sourceSize.Width + location.X) / frameRect.Width);
            }
            if (location.Y < 0f)
            {
                scaleY = (sourceSize.Width + location.Y == frameRect.Height) ? 1f : ((sourceSize.Height + location.Y) / frameRect.Height);
            }
            offset = new PointF(-location.X + 2f, -location.Y + 2f);
        }
        // The offset and scale are passed on only when neither coordinate is negative. A frame
        // that starts left of or above the origin is played without them.
        if (location.X >= 0f && location.Y >= 0f)
        {
            lam().pwl(offset, new SizeF(scaleX, scaleY));
        }
        FinishHeader();
    }

    /// <summary>
    /// Runs once the EMF header has been read and delegates to lam().pxp().
    /// </summary>
    private void FinishHeader()
    {
        lam().pxp();
    }

    /// <summary>
    /// Both the EMF and the EMF+ end-of-file records land here, so a metafile that contains both
    /// reaches lam().pxq() twice.
    /// </summary>
    private void FinishPlayback()
    {
        lam().pxq();
    }

    /// <summary>
    /// Does nothing while lam().pxc() is true, as EndContainer does. Otherwise it reads the
    /// destination and source rectangles in full-size elements and takes the unit from the whole
    /// flags value. It then opens a container through lam().pwl and files it in the context under
    /// the stack index that follows the rectangles.
    /// </summary>
    private void BeginContainer(byte[] data, int flags)
    {
        if (lam().pxc())
        {
            return;
        }
        if (data == null)
        {
            throw new ArgumentNullException(PdfNamedAction.b("", 14));
        }
        int index = 0;
        int elementByteCount = GdiRendererBase.lad;
        RectangleF destRect = ReadRectangle(data, ref index, elementByteCount);
        RectangleF srcRect = ReadRectangle(data, ref index, elementByteCount);
        GraphicsUnit unit = (GraphicsUnit)flags;
        GraphicsContainer graphicsContainer = lam().pwl(destRect, srcRect, unit);
        int stackIndex = ReadStackIndex(data, ref index);
        GetContext().__nd4735e3a265e16eee03f5971(stackIndex, graphicsContainer);
    }

    /// <summary>
    /// Opens a container without a mapping through lam().pxk() and files it under the stack index
    /// at the start of the record. EndContainer later looks it up by the same key.
    /// </summary>
    private void BeginContainerNoParams(byte[] data)
    {
        if (data == null)
        {
            throw new ArgumentNullException(PdfNamedAction.b("", 12));
        }
        GraphicsContainer graphicsContainer = lam().pxk();
        int index = 0;
        int key = ReadStackIndex(data, ref index);
        GetContext().__nd4735e3a265e16eee03f5971(key, graphicsContainer);
    }

    /// <summary>
    /// The record holds one color in blue, green, red, alpha byte order; ReadColor turns it into
    /// the Color that lam().pwl receives.
    /// </summary>
    private void Clear(byte[] data)
    {
        if (data == null)
        {
            throw new ArgumentNullException(PdfNamedAction.b("", 7));
        }
        int index = 0;
        Color color = ReadColor(data, ref index);
        lam().pwl(color);
    }

    /// <summary>
    /// The pen comes from the object store by the id in the flags. A missing id, or an object that
    /// is not a Pen, ends the call without drawing. Both angles always use the full element size
    /// and only the rectangle uses GetElementByteCount, so bit 0x4000 affects just the rectangle.
    /// </summary>
    private void DrawArc(byte[] data, int flags)
    {
        if (data == null)
        {
            throw new ArgumentNullException(PdfNamedAction.b("", 13));
        }
        Pen pen = GetContext().ogb(GetObjectId(flags)) as Pen;
        if (pen == null)
        {
            return;
        }
        int elementByteCount = GdiRendererBase.lad;
        int index = 0;
        float startAngle = __n4a44dc15364204a80fe80e90(data, index, elementByteCount);
        index += elementByteCount;
        float sweepAngle = __n4a44dc15364204a80fe80e90(data, index, elementByteCount);
        index += elementByteCount;
        elementByteCount = GetElementByteCount(flags);
        RectangleF rect = ReadRectangle(data, ref index, elementByteCount);
        lam().pwp(pen, rect, startAngle, sweepAngle);
    }

    /// <summary>
    /// An int count comes first, then that many points whose size depends on the compressed bit.
    /// The points go to lam().pwr together with the pen.
    /// </summary>
    private void DrawBeziers(byte[] data, int flags)
    {
        if (data == null)
        {
            throw new ArgumentNullException(PdfNamedAction.b("", 16));
        }
        Pen pen = GetContext().ogb(GetObjectId(flags)) as Pen;
        if (pen == null)
        {
            return;
        }
        int index = 0;
        int elementByteCount = GdiRendererBase.IntByteCount;
        int elementCount = BitConverter.ToInt32(data, index);
        index += elementByteCount;
        elementByteCount = GetElementByteCount(flags);
        PointF[] points = ReadPoints(data, ref index, elementCount, elementByteCount);
        lam().pwr(pen, points);
    }

    /// <summary>
    /// Reads the tension, the point count and the points in that order, and passes
    /// PdfFillMode.Winding whatever the flags hold.
    /// </summary>
    private void DrawClosedCurve(byte[] data, int flags)
    {
        Pen pen = GetContext().ogb(GetObjectId(flags)) as Pen;
        int index = 0;
        float tension = __n4a44dc15364204a80fe80e90(data, index, GdiRendererBase.IntByteCount);
        index += GdiRendererBase.IntByteCount;
        int elementCount = BitConverter.ToInt32(data, index);
        index += GdiRendererBase.IntByteCount;
        PointF[] points = ReadPoints(data, ref index, elementCount, GetElementByteCount(flags));
        PdfFillMode winding = PdfFillMode.Winding;
        lam().pwl(pen, points, tension, winding);
    }

    /// <summary>
    /// Reads the tension and an offset, skips one more value, then reads the point count and the
    /// points. If the last pen parsed had a custom end cap, its path points from rjj go along as
    /// well. The offset is truncated to an int, and a literal 1 is passed beside it.
    /// </summary>
    private void DrawCurve(byte[] data, int flags)
    {
        if (data == null)
        {
            throw new ArgumentNullException(PdfNamedAction.b("", 1));
        }
        Pen pen = GetContext().ogb(GetObjectId(flags)) as Pen;
        int index = 0;
        float tension = __n4a44dc15364204a80fe80e90(data, index, GdiRendererBase.IntByteCount);
        index += GdiRendererBase.IntByteCount;
        float offset = __n4a44dc15364204a80fe80e90(data, index, GdiRendererBase.IntByteCount);
        index += GdiRendererBase.IntByteCount;
        __n4a44dc15364204a80fe80e90(data, index, GdiRendererBase.IntByteCount);
        index += GdiRendererBase.IntByteCount;
        int elementCount = BitConverter.ToInt32(data, index);
        index += GdiRendererBase.IntByteCount;
        PointF[] points = ReadPoints(data, ref index, elementCount, GetElementByteCount(flags));
        PointF[] pathPoints = null;
        if (rjj != null)
        {
            pathPoints = rjj.PathPoints;
        }
        lam().pwl(pen, points, pathPoints, (int)offset, 1, tension);
    }

    /// <summary>
    /// Only the bounding rectangle follows in the record; its element size follows bit 0x4000 of
    /// the flags.
    /// </summary>
    private void DrawEllipse(byte[] data, int flags)
    {
        if (data == null)
        {
            throw new ArgumentNullException(PdfNamedAction.b("", 14));
        }
        Pen pen = GetContext().ogb(GetObjectId(flags)) as Pen;
        if (pen == null)
        {
            return;
        }
        int index = 0;
        int elementByteCount = GetElementByteCount(flags);
        RectangleF rectangleF = ReadRectangle(data, ref index, elementByteCount);
        lam().pwl(pen, rectangleF);
    }

    /// <summary>
    /// Fetches the image by the id in the flags, then reads the image-attributes id and the unit.
    /// Next come a source rectangle, always in full-size elements, and a destination rectangle
    /// sized by the compressed bit. A Bitmap that is not PNG is re-encoded by EncodeImage and drawn
    /// from that copy, which is disposed together with its stream afterwards. Any other image is
    /// drawn as stored.
    /// </summary>
    private void DrawImage(byte[] data, int flags)
    {
        if (data == null)
        {
            throw new ArgumentNullException(PdfNamedAction.b("", 0));
        }
        Image image = GetContext().ogb(GetObjectId(flags)) as Image;
        if (image == null)
        {
            return;
        }
        int index = 0;
        int elementByteCount = GdiRendererBase.IntByteCount;
        int imageAttributesId = BitConverter.ToInt32(data, index);
        if (imageAttributesId >= 0)
        {
            GetContext().ogb(imageAttributesId);
        }
        index += elementByteCount;
        GraphicsUnit unit = (GraphicsUnit)BitConverter.ToInt32(data, index);
        index += elementByteCount;
        elementByteCount = GdiRendererBase.lad;
        RectangleF srcRect = ReadRectangle(data, ref index, elementByteCount);
        elementByteCount = GetElementByteCount(flags);
        RectangleF dstRect = ReadRectangle(data, ref index, elementByteCount);
        // EncodeImage returns null for a non-bitmap, a PNG bitmap, a missing encoder or a failed
        // save, and each of these falls back to drawing the original image.
        MemoryStream memoryStream = EncodeImage(image);
        if (memoryStream == null)
        {
            lam().pwl(image, dstRect, srcRect, unit);
            return;
        }
        Image encodedImage = Image.FromStream(memoryStream);
        lam().pwl(encodedImage, dstRect, srcRect, unit);
        encodedImage.Dispose();
        memoryStream.Dispose();
    }

    /// <summary>
    /// Works like DrawImage, but the destination is a list of points. When the attributes id is
    /// non-negative, the ImageAttributes are looked up and passed on. An int count sits between the
    /// source rectangle and the points.
    /// </summary>
    private void DrawImagePoints(byte[] data, int flags)
    {
        if (data == null)
        {
            throw new ArgumentNullException(PdfNamedAction.b("", 9));
        }
        Image image = GetContext().ogb(GetObjectId(flags)) as Image;
        if (image == null)
        {
            return;
        }
        int index = 0;
        int elementByteCount = GdiRendererBase.IntByteCount;
        int imageAttributesId = BitConverter.ToInt32(data, index);
        index += elementByteCount;
        ImageAttributes imageAttributes = null;
        if (imageAttributesId >= 0)
        {
            imageAttributes = GetContext().ogb(imageAttributesId) as ImageAttributes;
        }
        GraphicsUnit unit = (GraphicsUnit)BitConverter.ToInt32(data, index);
        index += elementByteCount;
        elementByteCount = GdiRendererBase.lad;
        RectangleF srcRect = ReadRectangle(data, ref index, elementByteCount);
        int elementCount = BitConverter.ToInt32(data, index);
        index += elementByteCount;
        elementByteCount = GetElementByteCount(flags);
        PointF[] dstPts = ReadPoints(data, ref index, elementCount, elementByteCount);
        MemoryStream stream = EncodeImage(image);
        if (stream == null)
        {
            lam().pwl(image, dstPts, srcRect, unit, imageAttributes);
            return;
        }
        Image encodedImage = Image.FromStream(stream);
        lam().pwl(encodedImage, dstPts, srcRect, unit, imageAttributes);
        encodedImage.Dispose();
        stream.Dispose();
    }

    /// <summary>
    /// Reads an int count and that many points. A count of zero gives an empty array, which still
    /// reaches lam().pwl.
    /// </summary>
    private void DrawLines(byte[] data, int flags)
    {
        if (data == null)
        {
            throw new ArgumentNullException(PdfNamedAction.b("", 14));
        }
        Pen pen = GetContext().ogb(GetObjectId(flags)) as Pen;
        if (pen == null)
        {
            return;
        }
        int index = 0;
        int elementByteCount = GdiRendererBase.IntByteCount;
        int elementCount = BitConverter.ToInt32(data, index);
        index += elementByteCount;
        elementByteCount = GetElementByteCount(flags);
        PointF[] pts = ReadPoints(data, ref index, elementCount, elementByteCount);
        lam().pwl(pen, pts);
    }

    /// <summary>
    /// The pen id is the first int of the payload, while the path id is in the flags. Nothing is
    /// drawn unless both lookups return objects of the right type.
    /// </summary>
    private void DrawPath(byte[] data, int flags)
    {
        if (data == null)
        {
            throw new ArgumentNullException(PdfNamedAction.b("", 11));
        }
        int key = BitConverter.ToInt32(data, 0);
        Pen pen = GetContext().ogb(key) as Pen;
        GraphicsPath path = GetContext().ogb(GetObjectId(flags)) as GraphicsPath;
        if (pen == null || path == null)
        {
            return;
        }
        lam().pwl(pen, path);
    }

    /// <summary>
    /// Same layout as DrawArc: start and sweep angles in full-size elements, then the rectangle
    /// sized by the compressed bit. The result goes to lam().pwl instead of lam().pwp.
    /// </summary>
    private void DrawPie(byte[] data, int flags)
    {
        if (data == null)
        {
            throw new ArgumentNullException(PdfNamedAction.b("", 9));
        }
        Pen pen = GetContext().ogb(GetObjectId(flags)) as Pen;
        if (pen == null)
        {
            return;
        }
        int index = 0;
        int elementByteCount = GdiRendererBase.lad;
        float startAngle = __n4a44dc15364204a80fe80e90(data, index, elementByteCount);
        index += elementByteCount;
        float sweepAngle = __n4a44dc15364204a80fe80e90(data, index, elementByteCount);
        index += elementByteCount;
        elementByteCount = GetElementByteCount(flags);
        RectangleF rect = ReadRectangle(data, ref index, elementByteCount);
        lam().pwl(pen, rect, startAngle, sweepAngle);
    }

    /// <summary>
    /// Each rectangle takes four elements of the size chosen by bit 0x4000. With a count of 3, the
    /// loop reads 3 × 4 values.
    /// </summary>
    private void DrawRects(byte[] data, int flags)
    {
        if (data == null)
        {
            throw new ArgumentNullException(PdfNamedAction.b("", 12));
        }
        Pen pen = GetContext().ogb(GetObjectId(flags)) as Pen;
        if (pen == null)
        {
            return;
        }
        int index = 0;
        int elementByteCount = GdiRendererBase.IntByteCount;
        int elementCount = BitConverter.ToInt32(data, index);
        index += elementByteCount;
        elementByteCount = GetElementByteCount(flags);
        RectangleF[] rects = new RectangleF[elementCount];
        for (int i = 0; i < elementCount; i++)
        {
            RectangleF rect = ReadRectangle(data, ref index, elementByteCount);
            rects[i] = rect;
        }
        lam().pwl(pen, rects);
    }

    /// <summary>
    /// Draws a text run. It reads the brush or inline color, a string format id, the character
    /// count, a layout rectangle and the UTF-16 text. It may then swap the font for one that covers
    /// the text, and draws along one of three paths. Only a SolidBrush built here from an inline
    /// color is disposed at the end; brushes from the object store stay with the context.
    /// </summary>
    private void DrawString(byte[] data, int flags)
    {
        if (data == null)
        {
            throw new ArgumentNullException(PdfNamedAction.b("", 12));
        }
        int index = 0;
        int elementByteCount = GdiRendererBase.lad;
        bool hasDevanagari = false;
        Font font = GetContext().ofz(GetObjectId(flags));
        bool isSolidColor;
        Brush brushForeground = ReadBrushOrColor(data, ref index, flags, out isSolidColor);
        // CreateFontFromEntry calls lam().pwr(true). Each string therefore starts with pwr(false),
        // and only a font taken from a private collection sets it again.
        lam().pwr(false);
        int formatId = BitConverter.ToInt32(data, index);
        index += GdiRendererBase.IntByteCount;
        StringFormat stringFormat = null;
        if (formatId >= 0)
        {
            stringFormat = GetContext().ogb(formatId) as StringFormat;
        }
        int length = BitConverter.ToInt32(data, index);
        index += GdiRendererBase.IntByteCount;
        RectangleF layoutRect = ReadRectangle(data, ref index, elementByteCount);
        // The count is in characters, so the byte length is doubled: a count of 5 reads 10 bytes
        // right after the layout rectangle.
        char[] chars = Encoding.Unicode.GetChars(data, index, length * 2);
        string text = new string(chars);

        // This branch runs when the text passes PdfStringObject.__ne7f6c011776e8db7cd330b54 and
        // the PdfTrueTypeFont's GetLineInFont returns false for it. A right-to-left format then
        // switches to the fallback font. Otherwise ResolveFont is tried for a font whose
        // lower-cased name equals PdfNamedAction.b("", 12).
        if (PdfStringObject.__ne7f6c011776e8db7cd330b54(text))
        {
            PdfFontBase pdfFont = new PdfTrueTypeFont(font);
            if (!pdfFont.GetLineInFont(text))
            {
                if (stringFormat != null && (stringFormat.FormatFlags & StringFormatFlags.DirectionRightToLeft) != 0)
                {
                    font = CreateFallbackFont(font, ref layoutRect);
                }
                else if (font.Name.ToLower().Equals(PdfNamedAction.b("", 12)))
                {
                    font = ResolveFont(font, ref layoutRect);
                }
            }
            hasDevanagari = HasDevanagari(text);
        }
        // Separately from the check above, any font with that name goes through ResolveFont before
        // drawing.
        if (font.Name.ToLower().Equals(PdfNamedAction.b("", 12)))
        {
            font = ResolveFont(font, ref layoutRect);
        }

        // Text containing Devanagari characters is turned into glyph outlines, and the path is
        // filled with the brush instead of being drawn as text.
        if (hasDevanagari)
        {
            GraphicsPath graphicsPath = new GraphicsPath();
            graphicsPath.AddString(text, font.FontFamily, (int)font.Style, font.Size, layoutRect, stringFormat);
            lam().pwl(brushForeground, graphicsPath);
            graphicsPath.Dispose();
        }
        else if (stringFormat != null && font != null && IsValidRectangle(layoutRect))
        {
            lam().pwl(text, font, brushForeground, layoutRect, stringFormat);
        }
        else if (font != null && IsValidRectangle(layoutRect))
        {
            // For a zero-size layout rectangle with the named font, the font is enlarged in steps
            // of 0.5 until the PDF font's height reaches the GDI+ height minus its padding.
            // Example: a GDI+ height of 20 and a font.Height of 18 give padding 2 and a target of
            // 18. If the PDF height is 16, the loop tries 12.5, 13 and so on for a 12-point font
            // until the PDF height is at least 18.
            if (layoutRect.Width == 0f && layoutRect.Height == 0f && font.Name.ToLower().Equals(PdfNamedAction.b("", 12)))
            {
                using (Bitmap bitmap = new Bitmap(1, 1))
                using (Graphics graphics = Graphics.FromImage(bitmap))
                {
                    SizeF measureString = graphics.MeasureString(text, font);
                    SizeF pdfSize = new PdfTrueTypeFont(font).MeasureString(text);
                    float padding = measureString.Height - font.Height;
                    while (measureString.Height - padding > pdfSize.Height)
                    {
                        float size = font.Size + 0.5f;
                        font = new Font(font.Name, size, font.Style);
                        pdfSize = new PdfTrueTypeFont(font).MeasureString(text);
                    }
                }
            }
            lam().pwl(text, font, brushForeground, layoutRect);
        }

        if (isSolidColor)
        {
            brushForeground.Dispose();
            brushForeground = null;
        }
    }

    /// <summary>
    /// Looks the font up in the lam().pxf() dictionary. It tries the lower-cased original name with
    /// the lam().pwp(style) suffix first, then the name alone. A found entry builds the font from
    /// its private collection; otherwise CreateFallbackFont changes the family and shifts the
    /// layout rectangle.
    /// </summary>
    private Font ResolveFont(Font font, ref RectangleF layoutRect)
    {
        string fontName = font.OriginalFontName.ToLowerInvariant();
        string styledFontName = string.Concat(fontName, lam().pwp(font.Style));
        if (lam().pxf().Count > 0 && lam().pxf().ContainsKey(styledFontName))
        {
            return CreateFontFromEntry(lam().pxf()[styledFontName], font);
        }
        if (lam().pxf().Count > 0 && lam().pxf().ContainsKey(fontName))
        {
            return CreateFontFromEntry(lam().pxf()[fontName], font);
        }
        return CreateFallbackFont(font, ref layoutRect);
    }

    /// <summary>
    /// Builds the new font from the first family of the entry's PrivateFontCollection with the same
    /// size and style, and marks the switch with lam().pwr(true).
    /// </summary>
    private Font CreateFontFromEntry(FontEntry entry, Font font)
    {
        PrivateFontCollection fontCollection = entry.zfy();
        Font result = new Font(fontCollection.Families[0], font.Size, font.Style);
        lam().pwr(true);
        return result;
    }

    /// <summary>
    /// Clones the original so that its metrics are still available to AdjustBaseline. It creates
    /// the fallback font with the same size and style, and disposes the clone once the layout
    /// rectangle has been moved.
    /// </summary>
    private Font CreateFallbackFont(Font font, ref RectangleF layoutRect)
    {
        Font original = font.Clone() as Font;
        Font result = new Font(PdfNamedAction.b("", 12), font.Size, font.Style);
        AdjustBaseline(original, result, ref layoutRect);
        original.Dispose();
        original = null;
        return result;
    }

    /// <summary>
    /// Adds to the layout rectangle's Y the difference between the two fonts' heights, each scaled
    /// by its Metrics.pxw / Metrics.pyf ratio. Example: original height 20 with ratio 0.8 gives 16,
    /// and new height 22 with ratio 0.75 gives 16.5, so Y moves by -0.5.
    /// </summary>
    private void AdjustBaseline(Font originalFont, Font newFont, ref RectangleF layoutRect)
    {
        PdfFontBase pdfFontBase = new PdfTrueTypeFont(originalFont);
        PdfFontBase pdfTrueTypeFont = new PdfTrueTypeFont(newFont);
        layoutRect.Y += pdfFontBase.Height * (pdfFontBase.Metrics.pxw / pdfFontBase.Metrics.pyf) -
            pdfTrueTypeFont.Height * (pdfTrueTypeFont.Metrics.pxw / pdfTrueTypeFont.Metrics.pyf);
        pdfFontBase = null;
        pdfTrueTypeFont = null;
    }

    /// <summary>
    /// Reads the brush or color, skips two ints, then reads the character count and the UTF-16
    /// text; one position per character follows. Each character is drawn on its own at its
    /// position, with a zero-size rectangle raised by the font's size in points. Example: point
    /// (100, 50) with a 12-point font gives the rectangle (100, 38, 0, 0).
    /// </summary>
    private void DrawDriverString(byte[] data, int flags)
    {
        Font font = GetContext().ofz(GetObjectId(flags));
        int index = 0;
        int elementByteCount = GdiRendererBase.lad;
        bool isSolidColor;
        Brush brush = ReadBrushOrColor(data, ref index, flags, out isSolidColor);
        BitConverter.ToInt32(data, index);
        index += GdiRendererBase.IntByteCount;
        BitConverter.ToInt32(data, index);
        index += GdiRendererBase.IntByteCount;
        int length = BitConverter.ToInt32(data, index);
        index += GdiRendererBase.IntByteCount;
        char[] chars = Encoding.Unicode.GetChars(data, index, length * 2);
        index += (length * 2);
        foreach (char ch in chars)
        {
            PointF p = ReadPoint(data, ref index, elementByteCount);
            RectangleF layoutRect = new RectangleF(p.X, p.Y - font.SizeInPoints, 0f, 0f);
            lam().pwl(ch.ToString(), font, brush, layoutRect);
        }
        if (isSolidColor)
        {
            brush.Dispose();
            brush = null;
        }
    }

    /// <summary>
    /// Mirrors BeginContainer and does nothing while lam().pxc() is true. The key is the first int
    /// of the record. A key that holds a saved state rather than a container yields null through
    /// the as cast, and that null is still handed to lam().pwl.
    /// </summary>
    private void EndContainer(byte[] data)
    {
        if (lam().pxc())
        {
            return;
        }
        if (data == null)
        {
            throw new ArgumentNullException(PdfNamedAction.b("", 6));
        }
        int key = BitConverter.ToInt32(data, 0);
        GraphicsContainer container = GetContext().ogc(key) as GraphicsContainer;
        lam().pwl(container);
    }

    /// <summary>
    /// Bit 0x2000 selects Winding over Alternate fill. The brush or inline color comes first, then
    /// the tension in a full-size element, the point count, and the points sized by the compressed
    /// bit.
    /// </summary>
    private void FillClosedCurve(byte[] data, int flags)
    {
        FillMode mode = GetFillMode(flags);
        int index = 0;
        Brush brush = ReadBrushOrColor(data, ref index, flags);
        float tension = __n4a44dc15364204a80fe80e90(data, index, GdiRendererBase.lad);
        index += GdiRendererBase.lad;
        int elementCount = BitConverter.ToInt32(data, index);
        index += GdiRendererBase.IntByteCount;
        int elementByteCount = GetElementByteCount(flags);
        PointF[] elements = ReadPoints(data, ref index, elementCount, elementByteCount);
        lam().pwl(brush, elements, mode, tension);
    }

    /// <summary>
    /// The brush is either an inline color, when bit 0x8000 is set, or a stored brush id; the
    /// rectangle follows it.
    /// </summary>
    private void FillEllipse(byte[] data, int flags)
    {
        if (data == null)
        {
            throw new ArgumentNullException(PdfNamedAction.b("", 12));
        }
        int index = 0;
        Brush brush = ReadBrushOrColor(data, ref index, flags);
        int elementByteCount = GetElementByteCount(flags);
        RectangleF rect = ReadRectangle(data, ref index, elementByteCount);
        lam().pwl(brush, rect);
    }

    /// <summary>
    /// The brush is read before the path is checked. When the id does not resolve to a
    /// GraphicsPath, nothing is filled.
    /// </summary>
    private void FillPath(byte[] data, int flags)
    {
        if (data == null)
        {
            throw new ArgumentNullException(PdfNamedAction.b("", 16));
        }
        GraphicsPath path = GetContext().ogb(GetObjectId(flags)) as GraphicsPath;
        int index = 0;
        Brush brush = ReadBrushOrColor(data, ref index, flags);
        if (path == null)
        {
            return;
        }
        lam().pwl(brush, path);
    }

    /// <summary>
    /// Same layout as DrawPie with a brush or color in front of the angles. The rectangle's four
    /// parts are passed to lam().pwl one by one.
    /// </summary>
    private void FillPie(byte[] data, int flags)
    {
        if (data == null)
        {
            throw new ArgumentNullException(PdfNamedAction.b("", 18));
        }
        int index = 0;
        Brush brush = ReadBrushOrColor(data, ref index, flags);
        int elementByteCount = GdiRendererBase.lad;
        float startAngle = __n4a44dc15364204a80fe80e90(data, index, elementByteCount);
        index += elementByteCount;
        float sweepAngle = __n4a44dc15364204a80fe80e90(data, index, elementByteCount);
        index += elementByteCount;
        elementByteCount = GetElementByteCount(flags);
        RectangleF rect = ReadRectangle(data, ref index, elementByteCount);
        lam().pwl(brush, rect.X, rect.Y, rect.Width, rect.Height, startAngle, sweepAngle);
    }

    /// <summary>
    /// Brush, int point count, then the points. The fill mode is not read from the flags here.
    /// </summary>
    private void FillPolygon(byte[] data, int flags)
    {
        if (data == null)
        {
            throw new ArgumentNullException(PdfNamedAction.b("", 14));
        }
        int index = 0;
        Brush brush = ReadBrushOrColor(data, ref index, flags);
        int elementByteCount = GdiRendererBase.IntByteCount;
        int elementCount = BitConverter.ToInt32(data, index);
        index += elementByteCount;
        elementByteCount = GetElementByteCount(flags);
        PointF[] pts = ReadPoints(data, ref index, elementCount, elementByteCount);
        lam().pwl(brush, pts);
    }

    /// <summary>
    /// Reads a brush and the rectangles, then applies a test while rjk is true. A brush that is not
    /// a SolidBrush, or a solid color with any channel equal to 255, clears rjk and drops this
    /// record; once rjk is false, later fills are drawn. Example: a first fill in ARGB (128, 10,
    /// 20, 30) passes and is drawn with rjk still true. A later fill in (255, 0, 0, 0) clears rjk
    /// and is not drawn.
    /// </summary>
    private void FillRects(byte[] data, int flags)
    {
        if (data == null)
        {
            throw new ArgumentNullException(PdfNamedAction.b("", 0));
        }
        int index = 0;
        Brush brush = ReadBrushOrColor(data, ref index, flags);
        int elementByteCount = GdiRendererBase.IntByteCount;
        int elementCount = BitConverter.ToInt32(data, index);
        index += elementByteCount;
        elementByteCount = GetElementByteCount(flags);
        RectangleF[] rects = new RectangleF[elementCount];
        for (int i = 0; i < elementCount; i++)
        {
            RectangleF rect = ReadRectangle(data, ref index, elementByteCount);
            rects[i] = rect;
        }

        if (rjk)
        {
            SolidBrush solidBrush = brush as SolidBrush;
            if (solidBrush == null)
            {
                rjk = false;
                return;
            }
            Color color = solidBrush.Color;
            if (color.A == 255 || color.R == 255 || color.G == 255 || color.B == 255)
            {
                rjk = false;
                return;
            }
        }
        lam().pwl(brush, rects);
    }

    /// <summary>
    /// The region comes from the object store by the id in the flags. The brush is read before it,
    /// and nothing is filled when the lookup fails.
    /// </summary>
    private void FillRegion(byte[] data, int flags)
    {
        if (data == null)
        {
            throw new ArgumentNullException(PdfNamedAction.b("", 10));
        }
        int index = 0;
        Brush brush = ReadBrushOrColor(data, ref index, flags);
        Region region = GetContext().ogb(GetObjectId(flags)) as Region;
        if (region == null)
        {
            return;
        }
        lam().pwl(brush, region);
    }

    /// <summary>
    /// Six full-size elements form the matrix. Bit 0x2000 selects Append; without it the order is
    /// Prepend.
    /// </summary>
    private void MultiplyWorldTransform(byte[] data, int flags)
    {
        if (data == null)
        {
            throw new ArgumentNullException(PdfNamedAction.b("", 17));
        }
        int index = 0;
        int elementByteCount = GdiRendererBase.lad;
        Matrix m = ReadMatrix(data, ref index, elementByteCount);
        MatrixOrder order = GetMatrixOrder(flags);
        lam().pwl(m, order);
    }

    /// <summary>
    /// Bits 8 to 15 of the flags give the object type, and bits 0 to 7 give the id under which the
    /// parsed object is stored. Example: flags 0x0305 give type value 0x0300 and id 5. A type
    /// without a case, or a parser that returns null, leaves the store unchanged, so an earlier
    /// object with that id stays in place.
    /// </summary>
    private void ReadObject(byte[] data, int flags)
    {
        if (data == null)
        {
            throw new ArgumentNullException(PdfNamedAction.b("", 18));
        }
        ObjectType objectType = (ObjectType)(flags & 0xff00);
        int objectId = GetObjectId(flags);
        int index = 0;
        object graphicsObject = null;
        switch (objectType)
        {
            case ObjectType.Brush:
                graphicsObject = ReadBrush(data, ref index);
                break;
            case ObjectType.Pen:
                graphicsObject = ReadPen(data, ref index);
                break;
            case ObjectType.Path:
                graphicsObject = ReadPath(data, ref index);
                break;
            case ObjectType.Region:
                graphicsObject = ReadRegion(data, ref index);
                break;
            case ObjectType.Image:
                graphicsObject = ReadImage(data, ref index);
                break;
            case ObjectType.Font:
                graphicsObject = ReadFont(data, ref index);
                break;
            case ObjectType.StringFormat:
                graphicsObject = ReadStringFormat(data, ref index);
                break;
        }
        if (graphicsObject != null)
        {
            GetContext().oga(objectId, graphicsObject);
        }
    }

    /// <summary>
    /// Two full-size elements give the clip offset that is passed to lam().pwl(x, y).
    /// </summary>
    private void OffsetClip(byte[] data)
    {
        if (data == null)
        {
            throw new ArgumentNullException(PdfNamedAction.b("", 5));
        }
        int index = 0;
        int elementByteCount = GdiRendererBase.lad;
        float x = __n4a44dc15364204a80fe80e90(data, index, elementByteCount);
        index += elementByteCount;
        float y = __n4a44dc15364204a80fe80e90(data, index, elementByteCount);
        index += elementByteCount;
        lam().pwl(x, y);
    }

    private void ResetClip(byte[] data)
    {
        if (data == null)
        {
            throw new ArgumentNullException(PdfNamedAction.b("", 4));
        }
        lam().pxl();
    }

    private void ResetWorldTransform(byte[] data)
    {
        if (data == null)
        {
            throw new ArgumentNullException(PdfNamedAction.b("", 3));
        }
        lam().pxm();
    }

    /// <summary>
    /// Fetches, by the first int of the record, the state that Save filed under that key. The
    /// lookup goes through ogc, the same call EndContainer uses.
    /// </summary>
    private void Restore(byte[] data)
    {
        if (data == null)
        {
            throw new ArgumentNullException(PdfNamedAction.b("", 19));
        }
        int key = BitConverter.ToInt32(data, 0);
        GraphicsState state = GetContext().ogc(key) as GraphicsState;
        lam().pwl(state);
    }

    /// <summary>
    /// Only the angle is read from the record; the matrix order comes from bit 0x2000.
    /// </summary>
    private void RotateWorldTransform(byte[] data, int flags)
    {
        if (data == null)
        {
            throw new ArgumentNullException(PdfNamedAction.b("", 13));
        }
        int index = 0;
        int elementByteCount = GdiRendererBase.lad;
        float angle = __n4a44dc15364204a80fe80e90(data, index, elementByteCount);
        MatrixOrder order = GetMatrixOrder(flags);
        lam().pwl(angle, order);
    }

    /// <summary>
    /// Stores whatever lam().pxn() returns under the key in the record's first int, for a later
    /// Restore with the same key.
    /// </summary>
    private void Save(byte[] data)
    {
        if (data == null)
        {
            throw new ArgumentNullException(PdfNamedAction.b("", 0));
        }
        int key = BitConverter.ToInt32(data, 0);
        GetContext().__nd4735e3a265e16eee03f5971(key, lam().pxn());
    }

    /// <summary>
    /// Reads the x and y scale factors as full-size elements and the matrix order from bit 0x2000,
    /// then passes all three to lam().pwp.
    /// </summary>
    private void ScaleWorldTransform(byte[] data, int flags)
    {
        if (data == null)
        {
            throw new ArgumentNullException(PdfNamedAction.b("", 19));
        }
        int index = 0;
        int elementByteCount = GdiRendererBase.lad;
        float x = __n4a44dc15364204a80fe80e90(data, index, elementByteCount);
        index += elementByteCount;
        float y = __n4a44dc15364204a80fe80e90(data, index, elementByteCount);
        index += elementByteCount;
        MatrixOrder order = GetMatrixOrder(flags);
        lam().pwp(x, y, order);
    }

    private void SetAntiAliasMode(byte[] data, int flags)
    {
        if (data == null)
        {
            throw new ArgumentNullException(PdfNamedAction.b("", 17));
        }
    }

    /// <summary>
    /// The combine mode is bits 8 to 15 of the flags, and the path id is bits 0 to 7.
    /// </summary>
    private void SetClipPath(byte[] data, int flags)
    {
        if (data == null)
        {
            throw new ArgumentNullException(PdfNamedAction.b("", 7));
        }
        CombineMode combineMode = GetCombineMode(flags);
        using (GraphicsPath path = GetContext().ogb(GetObjectId(flags)) as GraphicsPath)
        {
            if (path != null)
            {
                lam().pwl(path, combineMode);
            }
        }
    }

    /// <summary>
    /// The rectangle is always read in full-size elements, whatever bit 0x4000 says. The combine
    /// mode comes from bits 8 to 15; for example, flags 0x0200 give CombineMode.Union.
    /// </summary>
    private void SetClipRect(byte[] data, int flags)
    {
        if (data == null)
        {
            throw new ArgumentNullException(PdfNamedAction.b("", 16));
        }
        int index = 0;
        int elementByteCount = GdiRendererBase.lad;
        RectangleF rect = ReadRectangle(data, ref index, elementByteCount);
        CombineMode combineMode = GetCombineMode(flags);
        lam().pwl(rect, combineMode);
    }

    /// <summary>
    /// A region that is missing, or empty when tested against the Graphics from GetContext().ofz(),
    /// is not applied, and the current clip stays as it is.
    /// </summary>
    private void SetClipRegion(byte[] data, int flags)
    {
        if (data == null)
        {
            throw new ArgumentNullException(PdfNamedAction.b("", 3));
        }
        CombineMode combineMode = GetCombineMode(flags);
        Region region = GetContext().ogb(GetObjectId(flags)) as Region;
        if (region != null && !region.IsEmpty(GetContext().ofz()))
        {
            lam().pwl(region, combineMode);
        }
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
    /// The flags hold the page unit, and the first float of the data holds the scale. World units
    /// are ignored; Point is kept, and any other unit is passed as Pixel. The scale is multiplied
    /// into lam().pwx() before going to lam().pwl. Example: Millimeter with scale 2 and a pwx() of
    /// 1.5 passes Pixel and 3.
    /// </summary>
    private void SetPageTransform(byte[] data, int flags)
    {
        if (data == null)
        {
            throw new ArgumentNullException(PdfNamedAction.b("", 4));
        }
        GraphicsUnit unit = (GraphicsUnit)flags;
        float scale = BitConverter.ToSingle(data, 0);
        if (unit == GraphicsUnit.World)
        {
            return;
        }
        lam().pwp(unit == GraphicsUnit.Point ? unit : GraphicsUnit.Pixel);
        lam().pwl(lam().pwx() * scale);
    }

    private void SetPixelOffsetMode(byte[] data, int flags)
    {
    }

    /// <summary>
    /// Unlike most records, the origin is stored as two ints rather than floats.
    /// </summary>
    private void SetRenderingOrigin(byte[] data)
    {
        if (data == null)
        {
            throw new ArgumentNullException(PdfNamedAction.b("", 19));
        }
        int index = 0;
        int elementByteCount = GdiRendererBase.IntByteCount;
        int x = BitConverter.ToInt32(data, index);
        index += elementByteCount;
        int y = BitConverter.ToInt32(data, index);
        Point origin = new Point(x, y);
        lam().pwl(origin);
    }

    private void SetTextContrast(int flags)
    {
    }

    /// <summary>
    /// The flags carry the hint value directly, and it is set on the object that lam().pwu()
    /// returns.
    /// </summary>
    private void SetTextRenderingHint(int flags)
    {
        TextRenderingHint textRenderingHint = (TextRenderingHint)flags;
        lam().pwu().TextRenderingHint = textRenderingHint;
    }

    /// <summary>
    /// Reads the six matrix elements in full size and hands the matrix to lam().pwp.
    /// </summary>
    private void SetWorldTransform(byte[] data)
    {
        int index = 0;
        int size = GdiRendererBase.lad;
        Matrix matrix = ReadMatrix(data, ref index, size);
        lam().pwp(matrix);
    }

    /// <summary>
    /// Reads dx and dy as full-size elements, takes the order from bit 0x2000, and passes all three
    /// to lam().pwl.
    /// </summary>
    private void TranslateWorldTransform(byte[] data, int flags)
    {
        if (data == null)
        {
            throw new ArgumentNullException(PdfNamedAction.b("", 14));
        }
        int index = 0;
        int elementByteCount = GdiRendererBase.lad;
        float dx = __n4a44dc15364204a80fe80e90(data, index, elementByteCount);
        index += elementByteCount;
        float dy = __n4a44dc15364204a80fe80e90(data, index, elementByteCount);
        index += elementByteCount;
        MatrixOrder order = GetMatrixOrder(flags);
        lam().pwl(dx, dy, order);
    }

    /// <summary>
    /// Parses a pen object in this order: version, one skipped int, pen flags, another skipped int,
    /// and width. After that come the optional fields whose PenFlags bits are set, in the order
    /// tested below, and finally the brush. rjj is cleared first, so after the call it holds a path
    /// only if this pen had a custom end cap.
    /// </summary>
    private Pen ReadPen(byte[] data, ref int offset)
    {
        if (data == null)
        {
            throw new ArgumentNullException(PdfNamedAction.b("", 14));
        }
        rjj = null;
        int version = BitConverter.ToInt32(data, offset);
        offset += GdiRendererBase.IntByteCount;
        offset += GdiRendererBase.IntByteCount;
        int floatSize = GdiRendererBase.lad;
        PenFlags flags = (PenFlags)BitConverter.ToInt32(data, offset);
        offset += GdiRendererBase.IntByteCount;
        offset += GdiRendererBase.IntByteCount;
        float width = __n4a44dc15364204a80fe80e90(data, offset, floatSize);
        offset += floatSize;
        // The pen's color is replaced by the brush assigned at the end of this method.
        Pen pen = new Pen(Color.Empty, width);
        if ((flags & PenFlags.Transform) != 0)
        {
            Matrix transform = ReadMatrix(data, ref offset, GdiRendererBase.lad);
            pen.Transform = transform;
        }
        if ((flags & PenFlags.StartCap) != 0)
        {
            LineCap startCap = (LineCap)BitConverter.ToInt32(data, offset);
            offset += GdiRendererBase.IntByteCount;
            pen.StartCap = startCap;
        }
        if ((flags & PenFlags.EndCap) != 0)
        {
            LineCap endCap = (LineCap)BitConverter.ToInt32(data, offset);
            offset += GdiRendererBase.IntByteCount;
            pen.EndCap = endCap;
        }
        if ((flags & PenFlags.LineJoin) != 0)
        {
            LineJoin lineJoin = (LineJoin)BitConverter.ToInt32(data, offset);
            offset += GdiRendererBase.IntByteCount;
            pen.LineJoin = lineJoin;
        }
        if ((flags & PenFlags.MiterLimit) != 0)
        {
            float miterLimit = BitConverter.ToSingle(data, offset);
            offset += GdiRendererBase.lad;
            pen.MiterLimit = miterLimit;
        }
        if ((flags & PenFlags.DashStyle) != 0)
        {
            DashStyle dashStyle = (DashStyle)BitConverter.ToInt32(data, offset);
            offset += GdiRendererBase.IntByteCount;
            pen.DashStyle = dashStyle;
        }
        if ((flags & PenFlags.DashCap) != 0)
        {
            DashCap dashCap = (DashCap)BitConverter.ToInt32(data, offset);
            offset += GdiRendererBase.IntByteCount;
            pen.DashCap = dashCap;
        }
        if ((flags & PenFlags.DashOffset) != 0)
        {
            float dashOffset = BitConverter.ToSingle(data, offset);
            offset += GdiRendererBase.lad;
            pen.DashOffset = dashOffset;
        }
        if ((flags & PenFlags.DashPattern) != 0)
        {
            float[] dashPattern = ReadFloatArray(data, ref offset, GdiRendererBase.lad);
            pen.DashPattern = dashPattern;
        }
        if ((flags & PenFlags.Alignment) != 0)
        {
            PenAlignment penAlignment = (PenAlignment)BitConverter.ToInt32(data, offset);
            offset += GdiRendererBase.IntByteCount;
            pen.Alignment = penAlignment;
        }
        if ((flags & PenFlags.CompoundArray) != 0)
        {
            float[] compoundArray = ReadFloatArray(data, ref offset, GdiRendererBase.lad);
            pen.CompoundArray = compoundArray;
        }
        // The custom start cap is skipped by its stored byte size and does not change the pen.
        if ((flags & PenFlags.CustomStartCap) != 0)
        {
            int customStartCapSize = BitConverter.ToInt32(data, offset);
            offset += GdiRendererBase.IntByteCount;
            offset += customStartCapSize;
        }
        // For a custom end cap, the int at the current position is read without moving on, offset
        // then moves four ints ahead, and a LineCap value is read there. The loop then steps one
        // int at a time until it finds an int equal to the pen version, and the cap's path is read
        // from that point. The path is copied into rjj for DrawCurve, and the pen takes the width
        // and the LineCap read.
        if ((flags & PenFlags.CustomEndCap) != 0)
        {
            BitConverter.ToInt32(data, offset);
            offset += GdiRendererBase.IntByteCount * 4;
            LineCap customEndCap = (LineCap)BitConverter.ToInt32(data, offset);
            int marker = 0;
            do
            {
                offset += GdiRendererBase.IntByteCount;
                marker = BitConverter.ToInt32(data, offset);
            }
            while (marker != version);
            GraphicsPath path = ReadCustomLineCapPath(data, ref offset, (int)flags);
            rjj = new GraphicsPath(path.PathPoints, path.PathTypes);
            pen.Width = width;
            pen.EndCap = customEndCap;
        }
        Brush brush = ReadBrush(data, ref offset);
        pen.Brush = brush;
        return pen;
    }

    /// <summary>
    /// Skips one int, reads the point count, skips another int, then reads the points and one type
    /// byte per point. The element size comes from bit 0x4000 of the int passed in, which ReadPen
    /// supplies from its pen flags. Example: a count of 4 reads 4 points and then 4 type bytes,
    /// leaving offset just past them.
    /// </summary>
    private GraphicsPath ReadCustomLineCapPath(byte[] data, ref int offset, int flags)
    {
        offset += GdiRendererBase.IntByteCount;
        int count = BitConverter.ToInt32(data, offset);
        offset += GdiRendererBase.IntByteCount;
        BitConverter.ToInt32(data, offset);
        offset += GdiRendererBase.IntByteCount;
        PointF[] pointFArray = ReadPoints(data, ref offset, count, GetElementByteCount(flags));
        byte[] pathTypes = new byte[count];
        Array.Copy(data, offset, pathTypes, 0, count);
        GraphicsPath graphicsPath = new GraphicsPath(pointFArray, pathTypes);
        offset += count;
        return graphicsPath;
    }

    /// <summary>
    /// Skips the version, reads the image format, and returns null for Unknown. A bitmap with
    /// non-zero width, height and stride is copied row by row into a new Bitmap. Any other bitmap,
    /// or a metafile, is decoded from the bytes through Image.FromStream.
    /// </summary>
    private Image ReadImage(byte[] data, ref int offset)
    {
        if (data == null)
        {
            throw new ArgumentNullException(PdfNamedAction.b("", 12));
        }
        offset += GdiRendererBase.IntByteCount;
        int intSize = GdiRendererBase.IntByteCount;
        Image image = null;
        ObjectImageFormat imageFormat = (ObjectImageFormat)BitConverter.ToInt32(data, offset);
        offset += intSize;
        if (imageFormat == ObjectImageFormat.Unknown)
        {
            return image;
        }
        bool isRawBitmap = false;
        int length = 0;
        if (imageFormat == ObjectImageFormat.Bitmap)
        {
            int width = BitConverter.ToInt32(data, offset);
            offset += intSize;
            int height = BitConverter.ToInt32(data, offset);
            offset += intSize;
            int stride = BitConverter.ToInt32(data, offset);
            offset += intSize;
            PixelFormat pixelFormat = (PixelFormat)BitConverter.ToInt32(data, offset);
            offset += intSize;
            // If any of width, height or stride is zero, the rest of the record is read as an
            // image stream instead of raw rows.
            isRawBitmap = width != 0 && height != 0 && stride != 0;
            offset += GdiRendererBase.IntByteCount;
            if (isRawBitmap)
            {
                // Rejects negative sizes and raw data larger than the bytes that remain. The
                // product is taken as a long, so a large stride times height cannot wrap around.
                // Example: stride 12 and height 2 need 24 bytes after offset.
                if (width < 0 || height < 0 || stride < 0 || (long)stride * height > data.Length - offset)
                {
                    throw new ArgumentOutOfRangeException();
                }
                length = stride * height;
                byte[] buffer = new byte[length];
                Array.Copy(data, offset, buffer, 0, length);
                Bitmap bitmap = new Bitmap(width, height, pixelFormat);
                BitmapData bitmapData = bitmap.LockBits(new Rectangle(0, 0, width, height), ImageLockMode.ReadWrite, pixelFormat);
                IntPtr scan = bitmapData.Scan0;
                // Rows are copied one at a time because the locked bitmap's stride can differ from
                // the record's, and only the shorter row length is copied. Example: a record
                // stride of 12 and a bitmap stride of 16 copy 12 bytes into each 16-byte row.
                int rowLength = Math.Min(stride, Math.Abs(bitmapData.Stride));
                for (int row = 0; row < height; row++)
                {
                    Marshal.Copy(buffer, row * stride, new IntPtr(scan.ToInt64() + (long)row * bitmapData.Stride), rowLength);
                }
                bitmap.UnlockBits(bitmapData);
                image = bitmap;
                buffer = null;
            }
            else
            {
                // A bitmap that is not raw uses every byte left in the record.
                length = data.Length - offset;
            }
        }
        else if (imageFormat == ObjectImageFormat.Metafile)
        {
            // Metafile data carries one skipped int and then an explicit byte length.
            offset += GdiRendererBase.IntByteCount;
            length = BitConverter.ToInt32(data, offset);
            offset += GdiRendererBase.IntByteCount;
        }
        if (isRawBitmap)
        {
            return image;
        }
        // The stream is not disposed here, because an Image made by FromStream keeps reading its
        // stream while the image is in use.
        MemoryStream stream = new MemoryStream(data, offset, length);
        image = Image.FromStream(stream);
        return image;
    }

    /// <summary>
    /// Skips the version, then reads the point count and the path flags: bit 0x2000 selects winding
    /// fill and bit 0x4000 selects compressed points. Next come the points and one type byte per
    /// point. A count of zero gives an empty path that still gets the fill mode.
    /// </summary>
    private GraphicsPath ReadPath(byte[] data, ref int offset)
    {
        if (data == null)
        {
            throw new ArgumentNullException(PdfNamedAction.b("", 10));
        }
        offset += GdiRendererBase.IntByteCount;
        GraphicsPath path = null;
        int pointCount = BitConverter.ToInt32(data, offset);
        offset += GdiRendererBase.IntByteCount;
        int flags = BitConverter.ToInt32(data, offset);
        offset += GdiRendererBase.IntByteCount;
        FillMode fillMode = GetFillMode(flags);
        if (pointCount > 0)
        {
            int pointSize = GetElementByteCount(flags);
            PointF[] points = ReadPoints(data, ref offset, pointCount, pointSize);
            byte[] typesAndFlags = new byte[pointCount];
            Array.Copy(data, offset, typesAndFlags, 0, pointCount);
            path = new GraphicsPath(points, typesAndFlags);
            offset += pointCount;
            // The type bytes are padded to a multiple of four. With 5 points the remainder is 1,
            // so offset moves 3 more bytes and a record such as a path gradient brush continues at
            // the aligned position.
            int remainder = pointCount % 4;
            if (remainder > 0)
            {
                offset += (4 - remainder);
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
    /// After the version, the node count is read and halved, and that many combine modes are stored
    /// in reverse order. A first node is then read, and each later node is combined into it with
    /// the next mode while bytes remain. Example: a count of 4 reads two modes, m0 and m1, stored
    /// as m1, m0. The second node is combined with m1 and the third with m0.
    /// </summary>
    private Region ReadRegion(byte[] data, ref int offset)
    {
        if (data == null)
        {
            throw new ArgumentNullException(PdfNamedAction.b("", 11));
        }
        Region region = null;
        offset += GdiRendererBase.IntByteCount;
        int intSize = GdiRendererBase.IntByteCount;
        int nodeCount = BitConverter.ToInt32(data, offset);
        offset += intSize;
        nodeCount /= 2;
        CombineMode[] combineModes = new CombineMode[nodeCount];
        for (int i = 0; i < nodeCount; i++)
        {
            int mode = BitConverter.ToInt32(data, offset);
            offset += intSize;
            combineModes[combineModes.Length - 1 - i] = (CombineMode)mode;
        }
        region = ReadRegionNode(data, ref offset, intSize);
        // A node of unknown type comes back as null and CombineRegions then throws.
        // EnumerateRecord catches the exception, and the region is not stored.
        for (int i = 0; i < combineModes.Length && offset < data.Length; i++)
        {
            Region node = ReadRegionNode(data, ref offset, intSize);
            region = CombineRegions(region, node, combineModes[i]);
        }
        return region;
    }

    /// <summary>
    /// Skips the version, reads the em size and divides it by lam().pwx(), then reads the unit and
    /// style and skips one int. The family name is read as UTF-16 of the stored length. Example: a
    /// length of 5 reads 10 bytes, and with a pwx() of 2 an em size of 24 becomes 12.
    /// </summary>
    private Font ReadFont(byte[] data, ref int offset)
    {
        if (data == null)
        {
            throw new ArgumentNullException(PdfNamedAction.b("", 5));
        }
        offset += GdiRendererBase.IntByteCount;
        int size = GdiRendererBase.lad;
        float emSize = __n4a44dc15364204a80fe80e90(data, offset, size);
        offset += size;
        emSize /= lam().pwx();
        GraphicsUnit unit = (GraphicsUnit)BitConverter.ToInt32(data, offset);
        offset += GdiRendererBase.IntByteCount;
        FontStyle style = (FontStyle)BitConverter.ToInt32(data, offset);
        offset += GdiRendererBase.IntByteCount;
        offset += GdiRendererBase.IntByteCount;
        int stringLength = BitConverter.ToInt32(data, offset);
        offset += GdiRendererBase.IntByteCount;
        int byteLength = stringLength << 1;
        char[] chars = Encoding.Unicode.GetChars(data, offset, byteLength);
        offset += byteLength;
        string familyName = new string(chars);
        return new Font(familyName, emSize, style, unit);
    }

    /// <summary>
    /// Reads the fields in sequence: version (skipped), format flags, one skipped int, alignment,
    /// line alignment, digit substitution method and language, tab interval, hotkey prefix, twelve
    /// skipped bytes, and trimming. Then come the counts of tab stops and measurable ranges,
    /// followed by their data.
    /// </summary>
    private StringFormat ReadStringFormat(byte[] data, ref int offset)
    {
        if (data == null)
        {
            throw new ArgumentNullException(PdfNamedAction.b("", 19));
        }
        offset += GdiRendererBase.IntByteCount;
        int elementByteCount = GdiRendererBase.IntByteCount;
        int integer = BitConverter.ToInt32(data, offset);
        offset += elementByteCount;
        StringFormatFlags formatFlags = (StringFormatFlags)integer;
        StringFormat stringFormat = new StringFormat(formatFlags);
        offset += elementByteCount;
        integer = BitConverter.ToInt32(data, offset);
        offset += elementByteCount;
        StringAlignment alignment = (StringAlignment)integer;
        stringFormat.Alignment = alignment;
        integer = BitConverter.ToInt32(data, offset);
        offset += elementByteCount;
        StringAlignment lineAlignment = (StringAlignment)integer;
        stringFormat.LineAlignment = lineAlignment;
        integer = BitConverter.ToInt32(data, offset);
        offset += elementByteCount;
        StringDigitSubstitute digitSubstitute = (StringDigitSubstitute)integer;
        // Only the low 16 bits are kept; 0x00010409 becomes 0x0409.
        int digitSubstituteLanguage = (BitConverter.ToInt32(data, offset) & 65535);
        offset += elementByteCount;
        stringFormat.SetDigitSubstitution(digitSubstituteLanguage, digitSubstitute);
        float tabInterval = BitConverter.ToSingle(data, offset);
        offset += GdiRendererBase.lad;
        integer = BitConverter.ToInt32(data, offset);
        offset += elementByteCount;
        HotkeyPrefix hotkeyPrefix = (HotkeyPrefix)integer;
        stringFormat.HotkeyPrefix = hotkeyPrefix;
        offset += 12;
        integer = BitConverter.ToInt32(data, offset);
        offset += elementByteCount;
        StringTrimming trimming = (StringTrimming)integer;
        stringFormat.Trimming = trimming;
        int tabStopCount = BitConverter.ToInt32(data, offset);
        offset += elementByteCount;
        int measurableRangeCount = BitConverter.ToInt32(data, offset);
        offset += elementByteCount;
        // Tab stops are set only when there is at least one, so otherwise the tab interval read
        // earlier goes unused.
        if (tabStopCount > 0)
        {
            float[] tabStops = new float[tabStopCount];
            for (int tabStopIndex = 0; tabStopIndex < tabStopCount; tabStopIndex++)
            {
                tabStops[tabStopIndex] = BitConverter.ToSingle(data, offset);
                offset += GdiRendererBase.lad;
            }
            stringFormat.SetTabStops(tabInterval, tabStops);
        }
        if (measurableRangeCount > 0)
        {
            CharacterRange[] ranges = new CharacterRange[measurableRangeCount];
            for (int i = 0; i < measurableRangeCount; i++)
            {
                int first = BitConverter.ToInt32(data, offset);
                offset += GdiRendererBase.IntByteCount;
                int last = BitConverter.ToInt32(data, offset);
                offset += GdiRendererBase.IntByteCount;
                // Ranges are stored as first and last positions and turned into first and length;
                // first 2 and last 7 give CharacterRange(2, 5).
                ranges[i] = new CharacterRange(first, last - first);
            }
            stringFormat.SetMeasurableCharacterRanges(ranges);
        }
        return stringFormat;
    }

    /// <summary>
    /// Skips the version and switches on the brush type. A type without a case returns null.
    /// </summary>
    private Brush ReadBrush(byte[] data, ref int offset)
    {
        Brush brush = null;
        offset += GdiRendererBase.IntByteCount;
        BrushType type = (BrushType)BitConverter.ToInt32(data, offset);
        offset += GdiRendererBase.IntByteCount;
        switch (type)
        {
            case BrushType.SolidBrush:
                {
                    Color color = ReadColor(data, ref offset);
                    brush = new SolidBrush(color);
                    break;
                }
            case BrushType.HatchBrush:
                brush = ReadHatchBrush(data, ref offset);
                break;
            case BrushType.TextureBrush:
                brush = ReadTextureBrush(data, ref offset);
                break;
            case BrushType.PathGradientBrush:
                brush = ReadPathGradientBrush(data, ref offset);
                break;
            case BrushType.LienarGradientBrush:
                brush = ReadLinearGradientBrush(data, ref offset);
                break;
        }
        return brush;
    }

    /// <summary>
    /// A hatch style int, followed by the foreground and background colors in blue, green, red,
    /// alpha order.
    /// </summary>
    private Brush ReadHatchBrush(byte[] data, ref int offset)
    {
        if (data == null)
        {
            throw new ArgumentNullException(PdfNamedAction.b("", 18));
        }
        int elementByteCount = GdiRendererBase.IntByteCount;
        int integer = BitConverter.ToInt32(data, offset);
        offset += elementByteCount;
        HatchStyle style = (HatchStyle)integer;
        Color foreColor = ReadColor(data, ref offset);
        Color backColor = ReadColor(data, ref offset);
        return new HatchBrush(style, foreColor, backColor);
    }

    /// <summary>
    /// Reads the flags, the wrap mode, the gradient rectangle and four colors; only the first two
    /// colors seed the brush, at angle 0. Optional parts follow in this order: bit 2 a transform,
    /// bit 8 a blend, and bit 4 interpolation colors when bytes remain. Bit 128 turns on gamma
    /// correction.
    /// </summary>
    private Brush ReadLinearGradientBrush(byte[] data, ref int offset)
    {
        if (data == null)
        {
            throw new ArgumentNullException(PdfNamedAction.b("", 7));
        }
        int count = 4;
        GradientBrushFlags flags = ReadGradientBrushFlags(data, ref offset);
        WrapMode mode = ReadWrapMode(data, ref offset);
        int elementByteCount = GdiRendererBase.lad;
        RectangleF rect = ReadRectangle(data, ref offset, elementByteCount);
        Color[] colors = new Color[count];
        for (int idx = 0; idx < count; idx++)
        {
            colors[idx] = ReadColor(data, ref offset);
        }
        LinearGradientBrush brush = new LinearGradientBrush(rect, colors[0], colors[1], 0f);
        brush.Blend = new Blend();
        brush.WrapMode = mode;
        if (((int)flags & 2) > 0)
        {
            Matrix m = ReadMatrix(data, ref offset, elementByteCount);
            brush.Transform = m;
        }
        if (((int)flags & 8) > 0)
        {
            float[] positions;
            float[] factors;
            offset = ReadBlend(data, offset, GdiRendererBase.lad, out positions, out factors);
            Blend blend = new Blend();
            blend.Factors = factors;
            blend.Positions = positions;
            brush.Blend = blend;
        }
        if (((int)flags & 4) > 0 && offset < data.Length)
        {
            ColorBlend colorBlend = ReadColorBlend(data, ref offset, GdiRendererBase.lad);
            brush.InterpolationColors = colorBlend;
        }
        brush.GammaCorrection = ((int)flags & 128) > 0;
        return brush;
    }

    /// <summary>
    /// Reads the flags, wrap mode, center color and point, the surround colors, one skipped int,
    /// and the boundary path, then builds the brush from the path's points. An optional transform,
    /// blend, interpolation colors and focus scales follow in that order when their flags are set.
    /// A skipped int comes before the focus scales.
    /// </summary>
    private Brush ReadPathGradientBrush(byte[] data, ref int offset)
    {
        if (data == null)
        {
            throw new ArgumentNullException(PdfNamedAction.b("", 2));
        }
        GradientBrushFlags flags = ReadGradientBrushFlags(data, ref offset);
        WrapMode wrapMode = ReadWrapMode(data, ref offset);
        Color centerColor = ReadColor(data, ref offset);
        PointF centerPoint = ReadPoint(data, ref offset, GdiRendererBase.lad);
        int colorCount = BitConverter.ToInt32(data, offset);
        offset += GdiRendererBase.IntByteCount;
        Color[] surroundColors = new Color[colorCount];
        for (int colorIndex = 0; colorIndex < colorCount; colorIndex++)
        {
            surroundColors[colorIndex] = ReadColor(data, ref offset);
        }
        BitConverter.ToInt32(data, offset);
        offset += GdiRendererBase.IntByteCount;
        GraphicsPath graphicsPath = ReadPath(data, ref offset);
        PathGradientBrush brush = new PathGradientBrush(graphicsPath.PathPoints, wrapMode);
        brush.CenterColor = centerColor;
        brush.CenterPoint = centerPoint;
        brush.SurroundColors = surroundColors;
        brush.Blend = new Blend();
        if ((flags & GradientBrushFlags.Matrix) != 0)
        {
            Matrix matrix = ReadMatrix(data, ref offset, GdiRendererBase.lad);
            brush.Transform = matrix;
        }
        if ((flags & GradientBrushFlags.Blend) != 0)
        {
            float[] positions;
            float[] factors;
            offset = ReadBlend(data, offset, GdiRendererBase.lad, out positions, out factors);
            Blend blend = new Blend();
            blend.Factors = factors;
            blend.Positions = positions;
            brush.Blend = blend;
        }
        if ((flags & GradientBrushFlags.ColorBlend) != 0)
        {
            ColorBlend colorBlend = ReadColorBlend(data, ref offset, GdiRendererBase.lad);
            brush.InterpolationColors = colorBlend;
        }
        if ((flags & GradientBrushFlags.FocusScales) != 0)
        {
            offset += GdiRendererBase.IntByteCount;
            PointF focusScales = ReadPoint(data, ref offset, GdiRendererBase.lad);
            brush.FocusScales = focusScales;
        }
        return brush;
    }

    /// <summary>
    /// Bit 2 of the leading flags int marks a transform, which sits after the wrap mode and before
    /// the image. The image is parsed with ReadImage, which skips its own version int.
    /// </summary>
    private Brush ReadTextureBrush(byte[] data, ref int offset)
    {
        int flags = BitConverter.ToInt32(data, offset);
        offset += GdiRendererBase.IntByteCount;
        bool hasTransform = (flags & 2) != 0;
        WrapMode mode = ReadWrapMode(data, ref offset);
        Matrix m = null;
        if (hasTransform)
        {
            m = ReadMatrix(data, ref offset, GdiRendererBase.lad);
        }
        Image image = ReadImage(data, ref offset);
        TextureBrush brush = new TextureBrush(image, mode);
        if (hasTransform)
        {
            brush.Transform = m;
        }
        return brush;
    }

    /// <summary>
    /// Bit 0x4000 of the flags marks compressed coordinates stored in ShortByteCount; otherwise lad
    /// is used. Example: flags 0x4203 select the short size and object id 3.
    /// </summary>
    private int GetElementByteCount(int flags)
    {
        if ((flags & 0x4000) != 0)
        {
            return GdiRendererBase.ShortByteCount;
        }
        return GdiRendererBase.lad;
    }

    private WrapMode ReadWrapMode(byte[] data, ref int offset)
    {
        int integer = BitConverter.ToInt32(data, offset);
        offset += GdiRendererBase.IntByteCount;
        return (WrapMode)integer;
    }

    private GradientBrushFlags ReadGradientBrushFlags(byte[] data, ref int offset)
    {
        int integer = BitConverter.ToInt32(data, offset);
        offset += GdiRendererBase.IntByteCount;
        return (GradientBrushFlags)integer;
    }

    /// <summary>
    /// Returns the advanced offset instead of taking it by ref. After the count come all the
    /// positions and then all the factors, and the factors are sorted together with the positions.
    /// Example: positions 1, 0, 0.5 with factors a, b, c become 0, 0.5, 1 and b, c, a.
    /// </summary>
    private int ReadBlend(byte[] data, int offset, int elementByteCount, out float[] positions, out float[] factors)
    {
        int count = BitConverter.ToInt32(data, offset);
        offset += GdiRendererBase.IntByteCount;
        positions = new float[count];
        factors = new float[count];
        for (int i = 0; i < count; i++)
        {
            positions[i] = __n4a44dc15364204a80fe80e90(data, offset, GdiRendererBase.lad);
            offset += GdiRendererBase.lad;
        }
        for (int i = 0; i < count; i++)
        {
            factors[i] = __n4a44dc15364204a80fe80e90(data, offset, GdiRendererBase.lad);
            offset += GdiRendererBase.lad;
        }
        Array.Sort(positions, factors);
        return offset;
    }

    /// <summary>
    /// Reads the count, the positions in the given element size, and then one color per position.
    /// The colors are sorted together with the positions, as in ReadBlend.
    /// </summary>
    private ColorBlend ReadColorBlend(byte[] data, ref int offset, int elementByteCount)
    {
        int count = BitConverter.ToInt32(data, offset);
        offset += GdiRendererBase.IntByteCount;
        float[] colorPosition = new float[count];
        for (int index = 0; index < count; index++)
        {
            float position = __n4a44dc15364204a80fe80e90(data, offset, elementByteCount);
            offset += elementByteCount;
            colorPosition[index] = position;
        }
        Color[] colors = new Color[count];
        for (int index = 0; index < count; index++)
        {
            Color color = ReadColor(data, ref offset);
            colors[index] = color;
        }
        ColorBlend blend = new ColorBlend(count);
        Array.Sort(colorPosition, colors);
        blend.Positions = colorPosition;
        blend.Colors = colors;
        return blend;
    }

    /// <summary>
    /// Reads count x, y pairs back to back. A count of zero returns an empty array, and a negative
    /// count throws when the array is created.
    /// </summary>
    private PointF[] ReadPoints(byte[] data, ref int offset, int count, int elementByteCount)
    {
        PointF[] array = new PointF[count];
        for (int index = 0; index < count; index++)
        {
            array[index] = ReadPoint(data, ref offset, elementByteCount);
        }
        return array;
    }

    private PointF ReadPoint(byte[] data, ref int offset, int elementByteCount)
    {
        float x = __n4a44dc15364204a80fe80e90(data, offset, elementByteCount);
        offset += elementByteCount;
        float y = __n4a44dc15364204a80fe80e90(data, offset, elementByteCount);
        offset += elementByteCount;
        return new PointF(x, y);
    }

    /// <summary>
    /// Reads x, y, width and height in that order, each of the given size, and moves offset on by
    /// four elements.
    /// </summary>
    private RectangleF ReadRectangle(byte[] data, ref int offset, int elementByteCount)
    {
        if (data == null)
        {
            throw new ArgumentNullException(PdfNamedAction.b("", 10));
        }
        float x = __n4a44dc15364204a80fe80e90(data, offset, elementByteCount);
        offset += elementByteCount;
        float y = __n4a44dc15364204a80fe80e90(data, offset, elementByteCount);
        offset += elementByteCount;
        float width = __n4a44dc15364204a80fe80e90(data, offset, elementByteCount);
        offset += elementByteCount;
        float height = __n4a44dc15364204a80fe80e90(data, offset, elementByteCount);
        offset += elementByteCount;
        return new RectangleF(x, y, width, height);
    }

    /// <summary>
    /// Reads the int at offset without advancing it, so a caller that reads there again gets the
    /// same value.
    /// </summary>
    private int ReadStackIndex(byte[] data, ref int offset)
    {
        int result = BitConverter.ToInt32(data, offset);
        return result;
    }

    /// <summary>
    /// The record stores blue, green, red, alpha. Bytes 0x10, 0x20, 0x30, 0xFF give alpha 255, red
    /// 0x30, green 0x20 and blue 0x10.
    /// </summary>
    private Color ReadColor(byte[] data, ref int offset)
    {
        if (data == null)
        {
            throw new ArgumentNullException(PdfNamedAction.b("", 5));
        }
        byte blue = data[offset];
        offset++;
        byte green = data[offset];
        offset++;
        byte red = data[offset];
        offset++;
        byte alpha = data[offset];
        offset++;
        Color color = Color.FromArgb(alpha, red, green, blue);
        return color;
    }

    /// <summary>
    /// The six values are taken in order as m11, m12, m21, m22, dx and dy of the Matrix
    /// constructor.
    /// </summary>
    private Matrix ReadMatrix(byte[] data, ref int offset, int elementByteCount)
    {
        if (data == null)
        {
            throw new ArgumentNullException(PdfNamedAction.b("", 19));
        }
        float[] matrix = new float[6];
        for (int index = 0; index < matrix.Length; index++)
        {
            float value = __n4a44dc15364204a80fe80e90(data, offset, elementByteCount);
            offset += elementByteCount;
            matrix[index] = value;
        }
        return new Matrix(matrix[0], matrix[1], matrix[2], matrix[3], matrix[4], matrix[5]);
    }

    /// <summary>
    /// Takes bits 8 to 15 of the flags; flags 0x0103 give 1, which is CombineMode.Intersect.
    /// </summary>
    private CombineMode GetCombineMode(int flags)
    {
        int integer = (flags >> 8) & 255;
        return (CombineMode)integer;
    }

    /// <summary>
    /// Bit 0x2000 set means Append and clear means Prepend. GetFillMode tests the same bit for
    /// Winding.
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
    /// An int count followed by that many values. ReadPen uses it for the pen's dash pattern and
    /// compound array.
    /// </summary>
    private float[] ReadFloatArray(byte[] data, ref int offset, int elementByteCount)
    {
        if (data == null)
        {
            throw new ArgumentNullException(PdfNamedAction.b("", 18));
        }
        int count = BitConverter.ToInt32(data, offset);
        offset += GdiRendererBase.IntByteCount;
        float[] array = new float[count];
        for (int index = 0; index < count; index++)
        {
            float value = __n4a44dc15364204a80fe80e90(data, offset, elementByteCount);
            offset += elementByteCount;
            array[index] = value;
        }
        return array;
    }

    /// <summary>
    /// Skips the int in front of the path data, then parses the path with ReadPath, which skips its
    /// own leading int as well.
    /// </summary>
    private GraphicsPath ReadRegionPath(byte[] data, ref int offset, int elementByteCount)
    {
        if (data == null)
        {
            throw new ArgumentNullException(PdfNamedAction.b("", 11));
        }
        BitConverter.ToInt32(data, offset);
        offset += GdiRendererBase.IntByteCount;
        return ReadPath(data, ref offset);
    }

    /// <summary>
    /// Builds one region leaf from its type: a rectangle, a path, an empty region or an infinite
    /// one. Any other type value returns null.
    /// </summary>
    private Region ReadRegionNode(byte[] data, ref int offset, int elementByteCount)
    {
        if (data == null)
        {
            throw new ArgumentNullException(PdfNamedAction.b("", 11));
        }
        Region region = null;
        int integer = BitConverter.ToInt32(data, offset);
        offset += GdiRendererBase.IntByteCount;
        ObjectRegionInitState type = (ObjectRegionInitState)integer;
        switch (type)
        {
            case ObjectRegionInitState.Rectangle:
                RectangleF rect = ReadRectangle(data, ref offset, elementByteCount);
                region = new Region(rect);
                break;
            case ObjectRegionInitState.GraphpicsPath:
                GraphicsPath graphicsPath = ReadRegionPath(data, ref offset, elementByteCount);
                if (graphicsPath != null)
                {
                    region = new Region(graphicsPath);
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
    /// Replace returns a clone of other and drops the original reference. Every other listed mode
    /// changes region in place and returns it, and an unlisted mode returns region unchanged.
    /// </summary>
    private Region CombineRegions(Region region, Region other, CombineMode combineMode)
    {
        if (region == null)
        {
            throw new ArgumentNullException(PdfNamedAction.b("", 14));
        }
        if (other == null)
        {
            throw new ArgumentNullException(PdfNamedAction.b("", 14));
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
    /// Takes the low byte of the flags, so ids run from 0 to 255.
    /// </summary>
    private int GetObjectId(int flags)
    {
        int result = flags & 255;
        return result;
    }

    /// <summary>
    /// Bit 0x8000 marks an inline ARGB color in place of a brush id.
    /// </summary>
    private bool IsColorSpecified(int flags)
    {
        return (flags & 32768) != 0;
    }

    private FillMode GetFillMode(int flags)
    {
        if ((flags & 8192) != 0)
        {
            return FillMode.Winding;
        }
        return FillMode.Alternate;
    }

    /// <summary>
    /// With an inline color, a new SolidBrush is made from the four color bytes. Otherwise one int
    /// is read as a brush id and looked up through GetContext().oga(index).
    /// </summary>
    private Brush ReadBrushOrColor(byte[] data, ref int offset, int flags)
    {
        Brush brush = null;
        if (IsColorSpecified(flags))
        {
            Color color = ReadColor(data, ref offset);
            brush = new SolidBrush(color);
        }
        else
        {
            int index = BitConverter.ToInt32(data, offset);
            offset += GdiRendererBase.IntByteCount;
            brush = GetContext().oga(index);
        }
        return brush;
    }

    /// <summary>
    /// Same as the overload above, but it also reports whether the brush was created here.
    /// DrawString and DrawDriverString use that flag to decide whether to dispose the brush.
    /// </summary>
    private Brush ReadBrushOrColor(byte[] data, ref int offset, int flags, out bool isSolidColor)
    {
        Brush result = null;
        if (IsColorSpecified(flags))
        {
            Color color = ReadColor(data, ref offset);
            result = new SolidBrush(color);
            isSolidColor = true;
        }
        else
        {
            int index = BitConverter.ToInt32(data, offset);
            offset += GdiRendererBase.IntByteCount;
            result = GetContext().oga(index);
            isSolidColor = false;
        }
        return result;
    }

    /// <summary>
    /// Integer counterpart of ReadRectangle, used for the rectangles at the start of the EMF
    /// header.
    /// </summary>
    private Rectangle ReadIntRectangle(byte[] data, ref int offset)
    {
        int eleSize = GdiRendererBase.IntByteCount;
        int x = BitConverter.ToInt32(data, offset);
        offset += eleSize;
        int y = BitConverter.ToInt32(data, offset);
        offset += eleSize;
        int width = BitConverter.ToInt32(data, offset);
        offset += eleSize;
        int height = BitConverter.ToInt32(data, offset);
        offset += eleSize;
        return new Rectangle(x, y, width, height);
    }

    /// <summary>
    /// A GetDC record in a metafile whose type is not EmfPlusDual sets rji. While rji is set, each
    /// EMF record in the EmfMin to EmfMax range is passed to the five-argument
    /// __n6b51d431df5d7f141cbececc overload, and the first record outside that range clears rji.
    /// Records still go through the dispatch in EnumerateRecord afterwards.
    /// </summary>
    private void UpdateDualState(EmfPlusRecordType recordType, int flags, int dataSize, IntPtr data, PlayRecordCallback callbackData)
    {
        if (recordType == EmfPlusRecordType.GetDC && __n6b51d431df5d7f141cbececc() != MetafileType.EmfPlusDual)
        {
            rji = true;
            return;
        }
        if (!rji)
        {
            return;
        }
        bool isEmfRecord = recordType >= EmfPlusRecordType.EmfMin && recordType <= EmfPlusRecordType.EmfMax;
        if (isEmfRecord)
        {
            __n6b51d431df5d7f141cbececc(recordType, flags, dataSize, data, callbackData);
        }
        else
        {
            rji = false;
        }
    }

    /// <summary>
    /// Only NaN is rejected; infinite or negative values count as valid.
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
    /// Re-encodes a non-PNG Bitmap with the encoder whose MIME type equals PdfNamedAction.b("",
    /// 14), at quality 100. It returns null for a null image, a non-Bitmap, a PNG, a missing
    /// encoder or a failed save. The caller owns any stream returned and disposes it.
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
        MemoryStream memoryStream = new MemoryStream();
        EncoderParameter encoderParameter = new EncoderParameter(System.Drawing.Imaging.Encoder.Quality, (byte)100);
        EncoderParameters encoderParameters = new EncoderParameters(1);
        encoderParameters.Param[0] = encoderParameter;
        ImageCodecInfo[] imageEncoders = ImageCodecInfo.GetImageEncoders();
        ImageCodecInfo imageCodecInfo = null;
        foreach (ImageCodecInfo encoder in imageEncoders)
        {
            if (encoder.MimeType == PdfNamedAction.b("", 14))
            {
                imageCodecInfo = encoder;
                break;
            }
        }
        if (imageCodecInfo == null)
        {
            memoryStream.Dispose();
            memoryStream = null;
            return memoryStream;
        }
        try
        {
            image.Save(memoryStream, imageCodecInfo, encoderParameters);
        }
        catch
        {
            memoryStream.Dispose();
            memoryStream = null;
        }
        finally
        {
            encoderParameter.Dispose();
            encoderParameter = null;
            imageCodecInfo = null;
        }
        return memoryStream;
    }

    /// <summary>
    /// Looks for any character in the Unicode Devanagari block, U+0900 to U+097F, and returns true
    /// at the first match.
    /// </summary>
    private bool HasDevanagari(string text)
    {
        foreach (char c in text)
        {
            if (c >= '\u0900' && c <= '\u097f')
            {
                return true;
            }
        }
        return false;
    }
}

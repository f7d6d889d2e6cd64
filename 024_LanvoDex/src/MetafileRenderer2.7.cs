/*
 * Replays EMF+ metafile records into the GraphicsContext returned by oqf(). PlayRecord receives
 * each record from GDI+ enumeration, copies its payload into a managed byte array and dispatches
 * on the record type to a handler. Each handler reads fields with BitConverter at a running byte
 * offset. Object records (brushes, pens, paths, regions, images, fonts, string formats) are parsed
 * and stored in a lazily created ResourceCache under the id in the low byte of the record flags,
 * and later drawing and clipping records look them up by that id. Save and container records also
 * park their state objects in the cache so that Restore and EndContainer can fetch them again, and
 * exceptions raised by a handler are swallowed so playback moves on to the next record.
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
using PdfFontBase = LanvoDex.Graphics.PdfFontBase;
using PdfTrueTypeFont = LanvoDex.Graphics.PdfTrueTypeFont;
using PdfFillMode = LanvoDex.Graphics.PdfFillMode;
using PdfUnitConvertor = LanvoDex.Graphics.PdfUnitConvertor;
using ObjectType = LanvoDex.Graphics.Images.Metafiles.ObjectType;
using PenFlags = LanvoDex.Graphics.Images.Metafiles.PenFlags;
using BrushType = LanvoDex.Graphics.Images.Metafiles.BrushType;
using GradientBrushFlags = LanvoDex.Graphics.Images.Metafiles.GradientBrushFlags;
using ObjectImageFormat = LanvoDex.Graphics.Images.Metafiles.ObjectImageFormat;
using ObjectRegionInitState = LanvoDex.Graphics.Images.Metafiles.ObjectRegionInitState;

/// <summary>
/// Plays back EMF+ records of a metafile onto PDF graphics.
/// </summary>
internal partial class MetafileRenderer2 : MetafileRenderer
{
    #region Fields
    /// <summary>
    /// Created on first access and kept until ReleaseResources disposes it and clears the field,
    /// after which the next access builds a fresh, empty cache. Every object, brush, save state and
    /// container id used by the handlers goes through this one instance, so ids from earlier
    /// records resolve only while it lives.
    /// </summary>
    private ResourceCache Cache
    {
        get
        {
            if (resourceCache == null)
                resourceCache = new ResourceCache();
            return resourceCache;
        }
    }
    #endregion

    #region Constructors
    /// <summary>
    /// Initializes a new instance of the class with the specified type and size.
    /// </summary>
    /// <param name="type">Type of the metafile.</param>
    /// <param name="size">Size of the metafile.</param>
    public MetafileRenderer2(MetafileType type, SizeF size) : base(size)
    {
        // isEnabled starts true so that the first FillRects record runs its solid-brush check. The
        // two convertors are built from the metafile width and height respectively.
        isEnabled = true;
        metafileType = type;

        widthConvertor = new PdfUnitConvertor(size.Width);
        heightConvertor = new PdfUnitConvertor(size.Height);
    }

    /// <summary>
    /// Initializes a new instance of the class with the specified graphics and size.
    /// </summary>
    /// <param name="graphics">Target graphics context.</param>
    /// <param name="size">Size of the metafile.</param>
    public MetafileRenderer2(GraphicsContext graphics, SizeF size) : base(graphics)
    {
        // Unlike the other constructor, metafileType is not assigned here, so Type returns
        // whatever value the field already holds.
        isEnabled = true;

        widthConvertor = new PdfUnitConvertor(size.Width);
        heightConvertor = new PdfUnitConvertor(size.Height);
    }
    #endregion

    #region PdfAbstractImage Members
    /// <summary>
    /// Gets the type of the metafile.
    /// </summary>
    public override MetafileType Type
    {
        get { return metafileType; }
    }
    #endregion

    #region Protected methods

    public override void ReleaseResources()
    {
        // Base resources are released first, then the object cache and the custom cap path that
        // ReadPen may have built. Both fields are nulled, so a second call does nothing more for
        // them and Cache can rebuild lazily.
        base.ReleaseResources();
        if (resourceCache != null)
        {
            resourceCache.Dispose();
            resourceCache = null;
        }
        if (currentPath != null)
        {
            currentPath.Dispose();
            currentPath = null;
        }
    }

    protected override Graphics.EnumerateMetafileProc CreateEnumerateProc()
    {
        // GDI+ invokes the returned delegate once per record during enumeration, so every record
        // is routed through PlayRecord.
        return new Graphics.EnumerateMetafileProc(PlayRecord);
    }
    #endregion

    #region Private methods

    /// <summary>
    /// Callback for each metafile record.
    /// </summary>
    private bool PlayRecord(
        EmfPlusRecordType recordType,
        int flags,
        int dataSize,
        IntPtr data,
        PlayRecordCallback callbackData)
    {
        // The payload is copied into a managed array of dataSize bytes so every handler can parse
        // it by byte offset; when data is a null pointer the array is left zero-filled.
        byte[] dataBuffer = new byte[dataSize];
        if (data != IntPtr.Zero)
        {
            Marshal.Copy(data, dataBuffer, 0, dataSize);
        }
        // Forwarding runs before the dispatch and outside the try block, so exceptions it raises
        // are not absorbed by the catch below.
        ForwardGdiRecord(recordType, flags, dataSize, data, callbackData);
        try
        {
            switch (recordType)
            {
                // ReadEmfHeader ends by calling BeginRendering, while EmfEof and EndOfFile both
                // call EndRendering; a metafile carrying both end records reaches EndRendering
                // twice.
                case EmfPlusRecordType.EmfHeader:
                    ReadEmfHeader(dataBuffer);
                    break;
                case EmfPlusRecordType.EmfEof:
                case EmfPlusRecordType.EndOfFile:
                    EndRendering();
                    break;
                case EmfPlusRecordType.Header:
                    ApplyHeader(dataBuffer, flags);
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
                    DrawString(dataBuffer, flags);
                    break;
                case EmfPlusRecordType.SetRenderingOrigin:
                    SetRenderingOrigin(dataBuffer);
                    break;
                case EmfPlusRecordType.SetAntiAliasMode:
                    SetAntiAliasMode(dataBuffer, flags);
                    break;
                case EmfPlusRecordType.SetTextRenderingHint:
                    SetTextRenderingHint(flags);
                    break;
                case EmfPlusRecordType.SetTextContrast:
                    SetTextContrast(flags);
                    break;
                case EmfPlusRecordType.SetInterpolationMode:
                    SetInterpolationMode(dataBuffer, flags);
                    break;
                case EmfPlusRecordType.SetPixelOffsetMode:
                    SetPixelOffsetMode(dataBuffer, flags);
                    break;
                case EmfPlusRecordType.SetCompositingMode:
                    SetCompositingMode(dataBuffer, flags);
                    break;
                case EmfPlusRecordType.SetCompositingQuality:
                    SetCompositingQuality(dataBuffer, flags);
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
                case EmfPlusRecordType.SetPageTransform:
                    // Only the result of oqf().vno() guards this case, and oqf().vnc(true) is
                    // called before SetPageTransform runs, even when that method then returns
                    // early for GraphicsUnit.World.
                    if (!oqf().vno())
                    {
                        oqf().vnc(true);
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
                    DrawDriverString(dataBuffer, flags);
                    break;
                default:
                    // Record types not listed are offered to __n6b51d431df5d7f141cbececc. When
                    // that returns false, the exception thrown here is absorbed by the catch, so
                    // the record is dropped without stopping enumeration.
                    if (!__n6b51d431df5d7f141cbececc(recordType, flags, dataSize, data, callbackData))
                    {
                        throw new Exception(PdfNamedAction.b("", 19));
                    }
                    break;
            }
        }
        catch
        {
            // Malformed or unsupported records are skipped.
        }
        // Returning true for every record keeps GDI+ enumerating to the end of the metafile,
        // including after a handler failed.
        return true;
    }

    /// <summary>
    /// Neither the payload nor the flags are read. The header only pushes oqm() to the context when
    /// it differs from GraphicsUnit.Display, and oqk() when it differs from 1, so default values
    /// leave the context untouched.
    /// </summary>
    private void ApplyHeader(byte[] dataBuffer, int flags)
    {
        if (oqm() != GraphicsUnit.Display)
        {
            oqf().vnc(oqm());
        }
        if (oqk() != 1f)
        {
            oqf().vmy(oqk());
        }
    }

    /// <summary>
    /// Only the bounds rectangle decides the offset and scale handed to the context, after which
    /// BeginRendering starts drawing. Example: bounds (0,0,100,50) with a target size of 200 by 100
    /// give scaleX 200/100 = 2 and scaleY 100/50 = 2, and the offset stays zero.
    /// </summary>
    private void ReadEmfHeader(byte[] dataBuffer)
    {
        if (dataBuffer == null)
            throw new ArgumentNullException(PdfNamedAction.b("", 11));

        int intSize = MetafileRecordBase.opu;
        int recordSize = 0;
        Rectangle bounds = ReadRectangle(dataBuffer, ref recordSize);
        // The second rectangle and the ten int fields after it are read only to move the offset;
        // none of their values is used.
        ReadRectangle(dataBuffer, ref recordSize);
        for (int i = 0; i < 10; i++)
        {
            BitConverter.ToInt32(dataBuffer, recordSize);
            recordSize += intSize;
        }

        // location is a copy taken before bounds is normalized, so the scale and offset code below
        // still sees the original origin. A non-zero origin grows width and height by one and
        // moves bounds to (0,0); for example, bounds (5,3,100,50) become (0,0,101,51).
        PointF location = bounds.Location;
        if (location != PointF.Empty)
        {
            bounds.Width += 1;
            bounds.Height += 1;
            bounds.Location = Point.Empty;
        }

        // The target size is the normalized bounds size when oqf().vnp() is true, otherwise the
        // size of oqf().vng().
        SizeF size = oqf().vnp() ? (SizeF)bounds.Size : oqf().vng().Size;

        float scaleX = size.Width == bounds.Width ? 1f : size.Width / bounds.Width;
        // scaleY compares size.Height plus location.Y with the bounds height, whereas scaleX
        // compares the width alone. With origin (5,3), normalized height 51 and target height 48,
        // the sum is 51, so scaleY is 1.
        float scaleY = size.Height + location.Y == bounds.Height ? 1f : size.Height / bounds.Height;
        PointF offset = PointF.Empty;

        // With a non-zero origin, a negative X or Y reduces the matching target size by that
        // origin before dividing. The offset becomes the negated origin plus 2 on each axis, so
        // origin (5,3) gives offset (-3,-1).
        if (location != PointF.Empty)
        {
            if (location.X < 0f)
            {
                scaleX = size.Width + location.X == bounds.Width ? 1f : (size.Width + location.X) / bounds.Width;
            }
            if (location.Y < 0f)
            {
                scaleY = size.Height + location.Y == bounds.Height ? 1f : (size.Height + location.Y) / bounds.Height;
            }
            offset = new PointF(-location.X + 2f, -location.Y + 2f);
        }

        // The offset and scale are passed on only when neither origin coordinate is negative. For
        // bounds starting at (-10,0), the scales computed above are discarded and only
        // BeginRendering runs.
        if (location.X >= 0f && location.Y >= 0f)
        {
            oqf().vmy(offset, new SizeF(scaleX, scaleY));
        }
        BeginRendering();
    }

    private void BeginRendering()
    {
        oqf().voc();
    }

    /// <summary>
    /// Ends the metafile.
    /// </summary>
    private void EndRendering()
    {
        oqf().vod();
    }

    /// <summary>
    /// Ignored entirely when oqf().vnp() is true, the same condition under which EndContainer
    /// returns early. The payload holds a destination rectangle and a source rectangle as floats
    /// followed by the container id, and the whole flags value is cast to GraphicsUnit.
    /// </summary>
    private void BeginContainer(byte[] dataBuffer, int flags)
    {
        if (oqf().vnp())
            return;
        if (dataBuffer == null)
            throw new ArgumentNullException(PdfNamedAction.b("", 18));

        int recordSize = 0;
        int floatSize = MetafileRecordBase.opw;
        RectangleF destRect = ReadRectangleF(dataBuffer, ref recordSize, floatSize);
        RectangleF sourceRect = ReadRectangleF(dataBuffer, ref recordSize, floatSize);
        GraphicsUnit unit = (GraphicsUnit)flags;
        GraphicsContainer container = oqf().vmy(destRect, sourceRect, unit);
        // PeekInt32 reads at the offset left after the two rectangles without advancing it. The id
        // becomes the key under which EndContainer later fetches this container.
        int containerId = PeekInt32(dataBuffer, ref recordSize);
        Cache.__nd4735e3a265e16eee03f5971(containerId, container);
    }

    private void BeginContainerNoParams(byte[] dataBuffer)
    {
        if (dataBuffer == null)
            throw new ArgumentNullException(PdfNamedAction.b("", 1));

        // The container is opened before the id is read; here the id is simply the first int of
        // the payload.
        GraphicsContainer container = oqf().vnx();
        int recordSize = 0;
        int containerId = PeekInt32(dataBuffer, ref recordSize);
        Cache.__nd4735e3a265e16eee03f5971(containerId, container);
    }

    /// <summary>
    /// Clears the drawing surface with the record's color.
    /// </summary>
    private void Clear(byte[] dataBuffer)
    {
        if (dataBuffer == null)
            throw new ArgumentNullException(PdfNamedAction.b("", 16));

        int recordSize = 0;
        // The color is the first four bytes of the payload.
        Color color = ReadColor(dataBuffer, ref recordSize);
        oqf().vmy(color);
    }

    private void DrawArc(byte[] dataBuffer, int flags)
    {
        if (dataBuffer == null)
            throw new ArgumentNullException(PdfNamedAction.b("", 13));

        // The pen comes from the object id in the low byte of flags. A missing id, or an object
        // that is not a Pen, makes the record draw nothing.
        Pen pen = Cache.tqr(GetObjectId(flags)) as Pen;
        if (pen == null)
            return;

        int floatSize = MetafileRecordBase.opw;
        int recordSize = 0;
        // Start and sweep angles are read at float width. Only the rectangle that follows uses the
        // width chosen by GetPointSize from flags bit 0x4000.
        float startAngle = __n4a44dc15364204a80fe80e90(dataBuffer, recordSize, floatSize);
        recordSize += floatSize;
        float sweepAngle = __n4a44dc15364204a80fe80e90(dataBuffer, recordSize, floatSize);
        recordSize += floatSize;

        RectangleF rect = ReadRectangleF(dataBuffer, ref recordSize, GetPointSize(flags));
        // Arcs go to oqf().vnc, while DrawPie sends the same argument list to oqf().vmy.
        oqf().vnc(pen, rect, startAngle, sweepAngle);
    }

    private void DrawBeziers(byte[] dataBuffer, int flags)
    {
        if (dataBuffer == null)
            throw new ArgumentNullException(PdfNamedAction.b("", 17));

        Pen pen = Cache.tqr(GetObjectId(flags)) as Pen;
        if (pen == null)
            return;

        int recordSize = 0;
        // The point count precedes the points and sizes the array. A count larger than the payload
        // makes the reads throw, and a negative count fails when the array is created; in both
        // cases PlayRecord's catch drops the record.
        int numPoints = BitConverter.ToInt32(dataBuffer, recordSize);
        recordSize += MetafileRecordBase.opu;

        PointF[] points = ReadPoints(dataBuffer, ref recordSize, numPoints, GetPointSize(flags));
        oqf().vne(pen, points);
    }

    private void DrawClosedCurve(byte[] dataBuffer, int flags)
    {
        Pen pen = Cache.tqr(GetObjectId(flags)) as Pen;
        int recordSize = 0;
        float tension = __n4a44dc15364204a80fe80e90(dataBuffer, recordSize, MetafileRecordBase.opu);
        recordSize += MetafileRecordBase.opu;
        int numPoints = BitConverter.ToInt32(dataBuffer, recordSize);
        recordSize += MetafileRecordBase.opu;

        PointF[] points = ReadPoints(dataBuffer, ref recordSize, numPoints, GetPointSize(flags));
        // Tension and count are each advanced by MetafileRecordBase.opu bytes. The curve is always
        // drawn with PdfFillMode.Winding, not with a mode taken from flags.
        PdfFillMode fillMode = PdfFillMode.Winding;
        oqf().vmy(pen, points, tension, fillMode);
    }

    private void DrawCurve(byte[] dataBuffer, int flags)
    {
        if (dataBuffer == null)
            throw new ArgumentNullException(PdfNamedAction.b("", 0));

        Pen pen = Cache.tqr(GetObjectId(flags)) as Pen;
        int recordSize = 0;
        float tension = __n4a44dc15364204a80fe80e90(dataBuffer, recordSize, MetafileRecordBase.opu);
        recordSize += MetafileRecordBase.opu;
        float curveOffset = __n4a44dc15364204a80fe80e90(dataBuffer, recordSize, MetafileRecordBase.opu);
        recordSize += MetafileRecordBase.opu;
        __n4a44dc15364204a80fe80e90(dataBuffer, recordSize, MetafileRecordBase.opu);
        recordSize += MetafileRecordBase.opu;
        int numPoints = BitConverter.ToInt32(dataBuffer, recordSize);
        recordSize += MetafileRecordBase.opu;

        PointF[] points = ReadPoints(dataBuffer, ref recordSize, numPoints, GetPointSize(flags));
        // The payload holds tension, offset, a third value that is read and discarded, the point
        // count and then the points. capPoints are the points of currentPath, which ReadPen sets
        // only for a pen with a custom end cap and clears for every other pen, so they come from
        // the most recently parsed pen.
        PointF[] capPoints = null;
        if (currentPath != null)
        {
            capPoints = currentPath.PathPoints;
        }
        // The offset is truncated to an int (2.9 becomes 2), and 1 is passed as the argument after
        // it.
        oqf().vmy(pen, points, capPoints, (int)curveOffset, 1, tension);
    }

    private void DrawEllipse(byte[] dataBuffer, int flags)
    {
        if (dataBuffer == null)
            throw new ArgumentNullException(PdfNamedAction.b("", 16));

        Pen pen = Cache.tqr(GetObjectId(flags)) as Pen;
        if (pen == null)
            return;

        int recordSize = 0;
        RectangleF rect = ReadRectangleF(dataBuffer, ref recordSize, GetPointSize(flags));
        oqf().vmy(pen, rect);
    }

    private void DrawImage(byte[] dataBuffer, int flags)
    {
        if (dataBuffer == null)
            throw new ArgumentNullException(PdfNamedAction.b("", 15));

        // The payload holds an image attributes id, the source unit, a source rectangle at float
        // width, and a destination rectangle at the width chosen by flags bit 0x4000.
        Image image = Cache.tqr(GetObjectId(flags)) as Image;
        if (image == null)
            return;

        int recordSize = 0;
        int intSize = MetafileRecordBase.opu;
        int imageAttributesId = BitConverter.ToInt32(dataBuffer, recordSize);
        if (imageAttributesId >= 0)
        {
            Cache.tqr(imageAttributesId);
        }
        recordSize += intSize;

        GraphicsUnit unit = (GraphicsUnit)BitConverter.ToInt32(dataBuffer, recordSize);
        recordSize += intSize;

        RectangleF sourceRect = ReadRectangleF(dataBuffer, ref recordSize, MetafileRecordBase.opw);
        RectangleF destRect = ReadRectangleF(dataBuffer, ref recordSize, GetPointSize(flags));

        // Bitmaps other than PNG are re-encoded by EncodeImage; the re-decoded copy is drawn and
        // then disposed along with its stream, while the cached image is left untouched. When
        // EncodeImage returns null, the cached image is drawn directly.
        MemoryStream stream = EncodeImage(image);
        if (stream == null)
        {
            oqf().vmy(image, destRect, sourceRect, unit);
            return;
        }

        Image encodedImage = Image.FromStream(stream);
        oqf().vmy(encodedImage, destRect, sourceRect, unit);
        encodedImage.Dispose();
        stream.Dispose();
    }

    private void DrawImagePoints(byte[] dataBuffer, int flags)
    {
        if (dataBuffer == null)
            throw new ArgumentNullException(PdfNamedAction.b("", 18));

        Image image = Cache.tqr(GetObjectId(flags)) as Image;
        if (image == null)
            return;

        int recordSize = 0;
        int intSize = MetafileRecordBase.opu;
        int imageAttributesId = BitConverter.ToInt32(dataBuffer, recordSize);
        recordSize += intSize;

        // A negative id yields null attributes, and so does an id whose cached object is not an
        // ImageAttributes.
        ImageAttributes imageAttributes = imageAttributesId >= 0
            ? Cache.tqr(imageAttributesId) as ImageAttributes
            : null;

        GraphicsUnit unit = (GraphicsUnit)BitConverter.ToInt32(dataBuffer, recordSize);
        recordSize += intSize;

        int floatSize = MetafileRecordBase.opw;
        RectangleF sourceRect = ReadRectangleF(dataBuffer, ref recordSize, floatSize);
        int numOfPoints = BitConverter.ToInt32(dataBuffer, recordSize);
        recordSize += floatSize;

        PointF[] points = ReadPoints(dataBuffer, ref recordSize, numOfPoints, GetPointSize(flags));

        MemoryStream stream = EncodeImage(image);
        if (stream == null)
        {
            // This follows the same re-encoding path as DrawImage, but the points and image
            // attributes are passed through to the context.
            oqf().vmy(image, points, sourceRect, unit, imageAttributes);
            return;
        }

        Image encodedImage = Image.FromStream(stream);
        oqf().vmy(encodedImage, points, sourceRect, unit, imageAttributes);
        encodedImage.Dispose();
        stream.Dispose();
    }

    private void DrawLines(byte[] dataBuffer, int flags)
    {
        if (dataBuffer == null)
            throw new ArgumentNullException(PdfNamedAction.b("", 0));

        Pen pen = Cache.tqr(GetObjectId(flags)) as Pen;
        if (pen == null)
            return;

        int recordSize = 0;
        int numPoints = BitConverter.ToInt32(dataBuffer, recordSize);
        recordSize += MetafileRecordBase.opu;

        PointF[] points = ReadPoints(dataBuffer, ref recordSize, numPoints, GetPointSize(flags));
        oqf().vmy(pen, points);
    }

    private void DrawPath(byte[] dataBuffer, int flags)
    {
        if (dataBuffer == null)
            throw new ArgumentNullException(PdfNamedAction.b("", 6));

        // Here the pen id is the first int of the payload, and the object id in flags names the
        // path. Both must resolve to the right types, or nothing is drawn.
        int penId = BitConverter.ToInt32(dataBuffer, 0);
        Pen pen = Cache.tqr(penId) as Pen;
        GraphicsPath path = Cache.tqr(GetObjectId(flags)) as GraphicsPath;
        if (pen == null || path == null)
            return;

        oqf().vmy(pen, path);
    }

    private void DrawPie(byte[] dataBuffer, int flags)
    {
        if (dataBuffer == null)
            throw new ArgumentNullException(PdfNamedAction.b("", 17));

        Pen pen = Cache.tqr(GetObjectId(flags)) as Pen;
        if (pen == null)
            return;

        int recordSize = 0;
        int floatSize = MetafileRecordBase.opw;
        float startAngle = __n4a44dc15364204a80fe80e90(dataBuffer, recordSize, floatSize);
        recordSize += floatSize;
        float sweepAngle = __n4a44dc15364204a80fe80e90(dataBuffer, recordSize, floatSize);
        recordSize += floatSize;

        RectangleF rect = ReadRectangleF(dataBuffer, ref recordSize, GetPointSize(flags));
        oqf().vmy(pen, rect, startAngle, sweepAngle);
    }

    private void DrawRects(byte[] dataBuffer, int flags)
    {
        if (dataBuffer == null)
            throw new ArgumentNullException(PdfNamedAction.b("", 7));

        Pen pen = Cache.tqr(GetObjectId(flags)) as Pen;
        if (pen == null)
            return;

        int recordSize = 0;
        // Each rectangle is four values of the width returned by GetPointSize(flags), so three
        // rectangles take twelve values after the count.
        int numRect = BitConverter.ToInt32(dataBuffer, recordSize);
        recordSize += MetafileRecordBase.opu;

        int rectSize = GetPointSize(flags);
        RectangleF[] rectangleFs = new RectangleF[numRect];
        for (int i = 0; i < numRect; i++)
        {
            rectangleFs[i] = ReadRectangleF(dataBuffer, ref recordSize, rectSize);
        }

        oqf().vmy(pen, rectangleFs);
    }

    /// <summary>
    /// Parses the string record, picks the font to draw with, then renders the text as a filled
    /// path, as formatted text, or as plain text. Payload order: brush (inline color or brush id),
    /// string format id, character count, layout rectangle at float width, then the UTF-16 text.
    /// </summary>
    private void DrawString(byte[] dataBuffer, int flags)
    {
        if (dataBuffer == null)
            throw new ArgumentNullException(PdfNamedAction.b("", 14));

        int recordSize = 0;
        int floatSize = MetafileRecordBase.opw;
        bool drawAsPath = false;
        // The font comes from Cache.tqp with the object id from flags. oqf().vne(false) is called
        // for every string, and CreateCachedFont calls vne(true) only when a font from oqf().vns()
        // takes its place.
        Font font = Cache.tqp(GetObjectId(flags));
        bool isInlineColor;
        Brush brush = GetBrush(dataBuffer, ref recordSize, flags, out isInlineColor);
        oqf().vne(false);

        int stringFormatId = BitConverter.ToInt32(dataBuffer, recordSize);
        recordSize += MetafileRecordBase.opu;
        StringFormat stringFormat = stringFormatId >= 0
            ? Cache.tqr(stringFormatId) as StringFormat
            : null;

        int textLength = BitConverter.ToInt32(dataBuffer, recordSize);
        recordSize += MetafileRecordBase.opu;
        RectangleF layoutRectF = ReadRectangleF(dataBuffer, ref recordSize, floatSize);
        // textLength counts UTF-16 code units, so five characters read ten bytes starting right
        // after the layout rectangle.
        char[] chText = Encoding.Unicode.GetChars(dataBuffer, recordSize, textLength * 2);
        string text = new string(chText);

        // The font is checked with GetLineInFont only when PdfString.__ne7f6c011776e8db7cd330b54
        // returns true for the text. When that check fails and the format is right-to-left, the
        // font is replaced by one whose name comes from PdfNamedAction.b("", 14), and
        // AdjustBaseline moves the layout rectangle to keep the baseline.
        if (PdfString.__ne7f6c011776e8db7cd330b54(text))
        {
            PdfFontBase pdfFont = new PdfTrueTypeFont(font);
            if (!pdfFont.GetLineInFont(text))
            {
                if (stringFormat != null && (stringFormat.FormatFlags & StringFormatFlags.DirectionRightToLeft) != 0)
                {
                    Font originalFont = font.Clone() as Font;
                    font = new Font(PdfNamedAction.b("", 14), font.Size, font.Style);
                    AdjustBaseline(originalFont, font, ref layoutRectF);
                    originalFont.Dispose();
                }
                else if (font.Name.ToLower().Equals(PdfNamedAction.b("", 14)))
                {
                    // When the font already carries that name, its OriginalFontName in lower case
                    // is looked up in oqf().vns(), first with oqf().vnc(font.Style) appended and
                    // then on its own. With no match, the font is re-created as in the
                    // right-to-left branch.
                    string fontName = font.OriginalFontName.ToLowerInvariant();
                    string fontKey = string.Concat(fontName, oqf().vnc(font.Style));

                    if (oqf().vns().Count > 0 && oqf().vns().ContainsKey(fontKey))
                    {
                        font = CreateCachedFont(oqf().vns()[fontKey], font);
                    }
                    else if (oqf().vns().Count > 0 && oqf().vns().ContainsKey(fontName))
                    {
                        font = CreateCachedFont(oqf().vns()[fontName], font);
                    }
                    else
                    {
                        Font originalFont = font.Clone() as Font;
                        font = new Font(PdfNamedAction.b("", 14), font.Size, font.Style);
                        AdjustBaseline(originalFont, font, ref layoutRectF);
                        originalFont.Dispose();
                    }
                }
            }
            // Devanagari in the text (U+0900 to U+097F) switches drawing to a filled path later.
            // This is decided only inside the branch above, so for any other text drawAsPath stays
            // false.
            drawAsPath = ContainsDevanagari(text);
        }

        // This second check runs for every string. A font with the name from PdfNamedAction.b("",
        // 14) is again matched against oqf().vns() by style key and then by name; otherwise it is
        // re-created under that name and its baseline is adjusted.
        if (font.Name.ToLower().Equals(PdfNamedAction.b("", 14)))
        {
            string systemFontName = font.OriginalFontName.ToLowerInvariant();
            string systemKey = string.Concat(systemFontName, oqf().vnc(font.Style));

            if (oqf().vns().Count > 0 && oqf().vns().ContainsKey(systemKey))
            {
                font = CreateCachedFont(oqf().vns()[systemKey], font);
            }
            else if (oqf().vns().Count > 0 && oqf().vns().ContainsKey(systemFontName))
            {
                font = CreateCachedFont(oqf().vns()[systemFontName], font);
            }
            else
            {
                using (Font tmpEmSizeFont = font.Clone() as Font)
                {
                    font = new Font(PdfNamedAction.b("", 14), font.Size, font.Style);
                    AdjustBaseline(tmpEmSizeFont, font, ref layoutRectF);

                    // Both sizes come from MeasureString2 with its own typographic format, so the
                    // original font and the replacement are compared under the same measuring
                    // rules.
                    SizeF originalSize = MeasureString2(text, tmpEmSizeFont, null);
                    SizeF replacedSize = MeasureString2(text, font, null);

                    // For bold text that is more than 0.75 wider than the original, the em size
                    // drops in steps of 0.01 until the gap falls below 0.75. For example, a gap of
                    // 1.2 that shrinks by about 0.05 per step stops after about ten steps.
                    if ((font.Style & FontStyle.Bold) == FontStyle.Bold
                        && replacedSize.Width - originalSize.Width > 0.75)
                    {
                        float emSize = font.Size;
                        while (replacedSize.Width - originalSize.Width >= 0.75)
                        {
                            emSize -= 0.01f;
                            font = new Font(font.Name, emSize, font.Style);
                            replacedSize = MeasureString2(text, font, null);
                        }
                    }
                }
            }
        }

        // The path is built with GraphicsPath.AddString from the font family, style, size, layout
        // rectangle and string format, filled with the brush, and then disposed.
        if (drawAsPath)
        {
            GraphicsPath path = new GraphicsPath();
            path.AddString(text, font.FontFamily, (int)font.Style, font.Size, layoutRectF, stringFormat);
            oqf().vmy(brush, path);
            path.Dispose();
        }
        else if (stringFormat != null && font != null && IsValidRectangle(layoutRectF))
        {
            // With a string format, the text goes to the five-argument call. A layout rectangle
            // with any NaN component skips drawing entirely, here and in the next branch.
            oqf().vmy(text, font, brush, layoutRectF, stringFormat);
        }
        else if (font != null && IsValidRectangle(layoutRectF))
        {
            // A zero-size layout with the name from PdfNamedAction.b("", 14) grows the em size by
            // 0.5 until the PdfTrueTypeFont height reaches the original font.Height. offsetY is
            // the GDI+ measured height minus font.Height, so the loop's left side always equals
            // that original height; with font.Height 14 and a PDF height of 13, sizes step up
            // until the PDF height is at least 14.
            if (layoutRectF.Width == 0f && layoutRectF.Height == 0f
                && font.Name.ToLower().Equals(PdfNamedAction.b("", 14)))
            {
                using (Bitmap tmpImg = new Bitmap(1, 1))
                using (Graphics gp = Graphics.FromImage(tmpImg))
                {
                    SizeF tmpSizeEmSize2 = gp.MeasureString(text, font);
                    SizeF textSize2 = new PdfTrueTypeFont(font).MeasureString(text);

                    float offsetY = tmpSizeEmSize2.Height - font.Height;

                    while (tmpSizeEmSize2.Height - offsetY > textSize2.Height)
                    {
                        float emSize2 = font.Size + 0.5f;

                        font = new Font(font.Name, emSize2, font.Style);
                        textSize2 = new PdfTrueTypeFont(font).MeasureString(text);
                    }
                }
            }
            oqf().vmy(text, font, brush, layoutRectF);
        }

        // Only a brush built from an inline color is disposed here; a brush taken from the cache
        // stays there for later records.
        if (isInlineColor)
        {
            brush.Dispose();
            brush = null;
        }
    }

    /// <summary>
    /// The font is built from the first family of the PrivateFontCollection returned by agsx(),
    /// keeping the size and style of the font it replaces, and the method calls oqf().vne(true).
    /// </summary>
    private Font CreateCachedFont(CachedFontFamily cachedFont, Font font)
    {
        PrivateFontCollection collection = cachedFont.agsx();
        Font result = new Font(collection.Families[0], font.Size, font.Style);
        oqf().vne(true);
        return result;
    }

    /// <summary>
    /// The whole text is measured as one character range on a 1x1 bitmap at 96 DPI, with points as
    /// the page unit, inside a layout of int.MaxValue by int.MaxValue. Null or empty text returns
    /// SizeF.Empty without touching the format.
    /// </summary>
    internal SizeF MeasureString2(string text, Font font, StringFormat stringFormat)
    {
        if (text == null)
        {
            return SizeF.Empty;
        }

        if (text.Length == 0)
        {
            return SizeF.Empty;
        }

        bool isFormatCreated = false;
        CharacterRange[] characterRanges = new CharacterRange[] { new CharacterRange(0, text.Length) };
        RectangleF boundingBox = default(RectangleF);

        // With no format given, a typographic one from GetStringFormat is created and disposed at
        // the end. A format passed in by the caller keeps the measurable range set below.
        if (stringFormat == null)
        {
            isFormatCreated = true;
            stringFormat = GetStringFormat();
        }

        stringFormat.SetMeasurableCharacterRanges(characterRanges);
        using (Bitmap b = new Bitmap(1, 1))
        {
            b.SetResolution(96f, 96f);
            using (Graphics g = Graphics.FromImage(b))
            {
                g.PageUnit = GraphicsUnit.Point;
                RectangleF layout = new Rectangle(0, 0, int.MaxValue, int.MaxValue);
                Region[] regions = g.MeasureCharacterRanges(text, font, layout, stringFormat);
                boundingBox = regions[0].GetBounds(g);
                // Adding twice the bounding box X widens the result by the left offset once more,
                // so a box at X 1.5 with width 40 reports width 43.
                boundingBox.Width += 2f * boundingBox.X;
                if (regions != null)
                {
                    regions[0].Dispose();
                    regions = null;
                }
            }
        }

        if (isFormatCreated)
        {
            stringFormat.Dispose();
            stringFormat = null;
        }
        return boundingBox.Size;
    }

    /// <summary>
    /// Starts from StringFormat.GenericTypographic, measures trailing spaces, disables clipping and
    /// trims at word boundaries. The caller owns and disposes the result.
    /// </summary>
    private StringFormat GetStringFormat()
    {
        StringFormat stringFormat = new StringFormat(StringFormat.GenericTypographic);

        stringFormat.FormatFlags |= StringFormatFlags.MeasureTrailingSpaces;
        stringFormat.FormatFlags |= StringFormatFlags.NoClip;

        stringFormat.Trimming = StringTrimming.Word;

        return stringFormat;
    }

    /// <summary>
    /// Moves the layout rectangle by the difference between the two fonts' Height multiplied by
    /// Metrics.vow / Metrics.vpf, old font minus new. For example, 12 × 0.8 = 9.6 for the old font
    /// and 11 × 0.9 = 9.9 for the new one shift Y by -0.3.
    /// </summary>
    private void AdjustBaseline(Font tmpEmSizeFont, Font font, ref RectangleF layoutRectF)
    {
        PdfFontBase tmpttFont = new PdfTrueTypeFont(tmpEmSizeFont);
        PdfFontBase emSizeFont = new PdfTrueTypeFont(font);

        layoutRectF.Y += tmpttFont.Height * (tmpttFont.Metrics.vow / tmpttFont.Metrics.vpf)
            - emSizeFont.Height * (emSizeFont.Metrics.vow / emSizeFont.Metrics.vpf);
    }

    /// <summary>
    /// Draws each glyph as its own one-character string at its own position. The payload holds the
    /// brush, two ints, the glyph count, the glyphs as UTF-16 units, and then one point per glyph
    /// at float width.
    /// </summary>
    private void DrawDriverString(byte[] dataBuffer, int flags)
    {
        Font font = Cache.tqp(GetObjectId(flags));
        int recordSize = 0;
        int floatSize = MetafileRecordBase.opw;
        bool isInlineColor;

        Brush brush = GetBrush(dataBuffer, ref recordSize, flags, out isInlineColor);
        // Options and matrix-present fields.
        recordSize += MetafileRecordBase.opu;
        recordSize += MetafileRecordBase.opu;

        int glyphCount = BitConverter.ToInt32(dataBuffer, recordSize);
        recordSize += MetafileRecordBase.opu;

        // Each glyph takes two bytes, so four glyphs read eight bytes, and the positions start
        // right after them.
        int textLength = glyphCount * 2;
        char[] chText = Encoding.Unicode.GetChars(dataBuffer, recordSize, textLength);
        recordSize += textLength;

        foreach (char c in chText)
        {
            PointF point = ReadPoint(dataBuffer, ref recordSize, floatSize);
            // The position is treated as a baseline: the zero-size rectangle starts SizeInPoints
            // above it. A glyph at (10, 30) in a 12 point font is therefore drawn from (10, 18).
            RectangleF rect = new RectangleF(point.X, point.Y - font.SizeInPoints, 0f, 0f);
            oqf().vmy(c.ToString(), font, brush, rect);
        }

        if (isInlineColor)
        {
            brush.Dispose();
            brush = null;
        }
    }

    /// <summary>
    /// Returns early under the same oqf().vnp() condition as BeginContainer. The container id is
    /// the first int, and the cached object is fetched with Cache.tqs.
    /// </summary>
    private void EndContainer(byte[] dataBuffer)
    {
        if (oqf().vnp())
            return;
        if (dataBuffer == null)
            throw new ArgumentNullException(PdfNamedAction.b("", 13));

        int containerId = BitConverter.ToInt32(dataBuffer, 0);
        // A missing id, or an object that is not a GraphicsContainer, passes null to oqf().vmy.
        GraphicsContainer container = Cache.tqs(containerId) as GraphicsContainer;
        oqf().vmy(container);
    }

    private void FillClosedCurve(byte[] dataBuffer, int flags)
    {
        // Unlike DrawClosedCurve, the fill mode comes from flags bit 0x2000 (winding when set),
        // and the tension is read at float width.
        FillMode fillMode = GetFillMode(flags);
        int recordSize = 0;
        Brush brush = GetBrush(dataBuffer, ref recordSize, flags);
        float tension = __n4a44dc15364204a80fe80e90(dataBuffer, recordSize, MetafileRecordBase.opw);
        recordSize += MetafileRecordBase.opw;
        int numPoint = BitConverter.ToInt32(dataBuffer, recordSize);
        recordSize += MetafileRecordBase.opu;

        PointF[] points = ReadPoints(dataBuffer, ref recordSize, numPoint, GetPointSize(flags));
        oqf().vmy(brush, points, fillMode, tension);
    }

    private void FillEllipse(byte[] dataBuffer, int flags)
    {
        if (dataBuffer == null)
            throw new ArgumentNullException(PdfNamedAction.b("", 19));

        int recordSize = 0;
        Brush brush = GetBrush(dataBuffer, ref recordSize, flags);
        RectangleF rect = ReadRectangleF(dataBuffer, ref recordSize, GetPointSize(flags));
        oqf().vmy(brush, rect);
    }

    private void FillPath(byte[] dataBuffer, int flags)
    {
        if (dataBuffer == null)
            throw new ArgumentNullException(PdfNamedAction.b("", 18));

        // The brush is read even when the path id does not resolve; a missing path then draws
        // nothing.
        GraphicsPath path = Cache.tqr(GetObjectId(flags)) as GraphicsPath;
        int recordSize = 0;
        Brush brush = GetBrush(dataBuffer, ref recordSize, flags);
        if (path == null)
            return;

        oqf().vmy(brush, path);
    }

    private void FillPie(byte[] dataBuffer, int flags)
    {
        if (dataBuffer == null)
            throw new ArgumentNullException(PdfNamedAction.b("", 12));

        int recordSize = 0;
        Brush brush = GetBrush(dataBuffer, ref recordSize, flags);
        int floatSize = MetafileRecordBase.opw;
        float startAngle = __n4a44dc15364204a80fe80e90(dataBuffer, recordSize, floatSize);
        recordSize += floatSize;
        float sweepAngle = __n4a44dc15364204a80fe80e90(dataBuffer, recordSize, floatSize);
        recordSize += floatSize;

        RectangleF rect = ReadRectangleF(dataBuffer, ref recordSize, GetPointSize(flags));
        // The rectangle is passed as its four separate components together with the two angles.
        oqf().vmy(brush, rect.X, rect.Y, rect.Width, rect.Height, startAngle, sweepAngle);
    }

    private void FillPolygon(byte[] dataBuffer, int flags)
    {
        if (dataBuffer == null)
            throw new ArgumentNullException(PdfNamedAction.b("", 14));

        int recordSize = 0;
        Brush brush = GetBrush(dataBuffer, ref recordSize, flags);

        int numPoint = BitConverter.ToInt32(dataBuffer, recordSize);
        recordSize += MetafileRecordBase.opu;

        PointF[] points = ReadPoints(dataBuffer, ref recordSize, numPoint, GetPointSize(flags));
        oqf().vmy(brush, points);
    }

    /// <summary>
    /// The brush, the count and all rectangles are read first; the gate on isEnabled is applied
    /// only after that, just before drawing.
    /// </summary>
    private void FillRects(byte[] dataBuffer, int flags)
    {
        if (dataBuffer == null)
            throw new ArgumentNullException(PdfNamedAction.b("", 0));

        int recordSize = 0;
        Brush brush = GetBrush(dataBuffer, ref recordSize, flags);

        int numRect = BitConverter.ToInt32(dataBuffer, recordSize);
        recordSize += MetafileRecordBase.opu;

        int rectSize = GetPointSize(flags);
        RectangleF[] rectangleFs = new RectangleF[numRect];
        for (int i = 0; i < numRect; i++)
        {
            rectangleFs[i] = ReadRectangleF(dataBuffer, ref recordSize, rectSize);
        }

        // While isEnabled is true, each call checks the brush. A brush that is not a SolidBrush,
        // or whose red, green or blue channel equals 255, clears the flag and skips drawing this
        // record, and later calls draw without the check. For example, (255, 255, 255) is skipped,
        // while (0, 0, 128) is drawn and keeps the check active for the next FillRects.
        if (isEnabled)
        {
            SolidBrush solidBrush = brush as SolidBrush;
            if (solidBrush == null
                || solidBrush.Color.R == 255
                || solidBrush.Color.G == 255
                || solidBrush.Color.B == 255)
            {
                isEnabled = false;
                return;
            }
        }

        oqf().vmy(brush, rectangleFs);
    }

    private void FillRegion(byte[] dataBuffer, int flags)
    {
        if (dataBuffer == null)
            throw new ArgumentNullException(PdfNamedAction.b("", 3));

        int recordSize = 0;
        Brush brush = GetBrush(dataBuffer, ref recordSize, flags);
        // The brush is read before the region lookup, so a missing region still consumes the brush
        // fields but draws nothing.
        Region region = Cache.tqr(GetObjectId(flags)) as Region;
        if (region == null)
            return;

        oqf().vmy(brush, region);
    }

    private void MultiplyWorldTransform(byte[] dataBuffer, int flags)
    {
        if (dataBuffer == null)
            throw new ArgumentNullException(PdfNamedAction.b("", 9));

        int recordSize = 0;
        // Six floats form the matrix; flags bit 0x2000 selects Append, otherwise Prepend is used.
        Matrix matrix = ReadMatrix(dataBuffer, ref recordSize, MetafileRecordBase.opw);
        MatrixOrder matrixOrder = GetMatrixOrder(flags);
        oqf().vmy(matrix, matrixOrder);
    }

    /// <summary>
    /// Parses an object definition and hands it to Cache.tqq under the object id taken from the low
    /// byte of flags.
    /// </summary>
    private void ReadObject(byte[] dataBuffer, int flags)
    {
        if (dataBuffer == null)
            throw new ArgumentNullException(PdfNamedAction.b("", 12));

        // The object type is the second byte of flags, masked but not shifted, so it is compared
        // with ObjectType values in that bit position. For example, flags 0x0203 give type bits
        // 0x0200 and object id 3.
        ObjectType objectType = (ObjectType)(flags & 0xFF00);
        int objectId = GetObjectId(flags);
        int recordSize = 0;
        object value = null;

        // Types not listed here store nothing. The same holds for readers that return null, such
        // as ReadImage for format 0 or ReadBrush for an unknown brush type.
        switch (objectType)
        {
            case ObjectType.Brush:
                value = ReadBrush(dataBuffer, ref recordSize);
                break;
            case ObjectType.Pen:
                value = ReadPen(dataBuffer, ref recordSize);
                break;
            case ObjectType.Path:
                value = ReadPath(dataBuffer, ref recordSize);
                break;
            case ObjectType.Region:
                value = ReadRegion(dataBuffer, ref recordSize);
                break;
            case ObjectType.Image:
                value = ReadImage(dataBuffer, ref recordSize);
                break;
            case ObjectType.Font:
                value = ReadFont(dataBuffer, ref recordSize);
                break;
            case ObjectType.StringFormat:
                value = ReadStringFormat(dataBuffer, ref recordSize);
                break;
        }

        if (value != null)
        {
            Cache.tqq(objectId, value);
        }
    }

    private void OffsetClip(byte[] dataBuffer)
    {
        if (dataBuffer == null)
            throw new ArgumentNullException(PdfNamedAction.b("", 17));

        int recordSize = 0;
        int floatSize = MetafileRecordBase.opw;
        float dx = __n4a44dc15364204a80fe80e90(dataBuffer, recordSize, floatSize);
        recordSize += floatSize;
        float dy = __n4a44dc15364204a80fe80e90(dataBuffer, recordSize, floatSize);
        recordSize += floatSize;
        oqf().vmy(dx, dy);
    }

    private void ResetClip(byte[] dataBuffer)
    {
        if (dataBuffer == null)
            throw new ArgumentNullException(PdfNamedAction.b("", 19));

        oqf().vny();
    }

    private void ResetWorldTransform(byte[] dataBuffer)
    {
        if (dataBuffer == null)
            throw new ArgumentNullException(PdfNamedAction.b("", 19));

        oqf().vnz();
    }

    private void Restore(byte[] dataBuffer)
    {
        if (dataBuffer == null)
            throw new ArgumentNullException(PdfNamedAction.b("", 9));

        // The first int is the id that Save used. The object cached under it is fetched with
        // Cache.tqs and passed on as a GraphicsState, or as null when it is missing or of another
        // type.
        int savePosition = BitConverter.ToInt32(dataBuffer, 0);
        GraphicsState state = Cache.tqs(savePosition) as GraphicsState;
        oqf().vmy(state);
    }

    private void RotateWorldTransform(byte[] dataBuffer, int flags)
    {
        if (dataBuffer == null)
            throw new ArgumentNullException(PdfNamedAction.b("", 10));

        // The angle is the first float; flags bit 0x2000 selects Append order.
        float angle = __n4a44dc15364204a80fe80e90(dataBuffer, 0, MetafileRecordBase.opw);
        MatrixOrder matrixOrder = GetMatrixOrder(flags);
        oqf().vmy(angle, matrixOrder);
    }

    private void Save(byte[] dataBuffer)
    {
        if (dataBuffer == null)
            throw new ArgumentNullException(PdfNamedAction.b("", 1));

        // The id in the first int is the key for the state returned by oqf().voa(); Restore later
        // retrieves the state with the same id.
        int savePosition = BitConverter.ToInt32(dataBuffer, 0);
        Cache.__nd4735e3a265e16eee03f5971(savePosition, oqf().voa());
    }

    private void ScaleWorldTransform(byte[] dataBuffer, int flags)
    {
        if (dataBuffer == null)
            throw new ArgumentNullException(PdfNamedAction.b("", 4));

        int recordSize = 0;
        int floatSize = MetafileRecordBase.opw;
        float scaleX = __n4a44dc15364204a80fe80e90(dataBuffer, recordSize, floatSize);
        recordSize += floatSize;
        float scaleY = __n4a44dc15364204a80fe80e90(dataBuffer, recordSize, floatSize);
        recordSize += floatSize;
        MatrixOrder matrixOrder = GetMatrixOrder(flags);
        oqf().vnc(scaleX, scaleY, matrixOrder);
    }

    private void SetAntiAliasMode(byte[] dataBuffer, int flags)
    {
        if (dataBuffer == null)
            throw new ArgumentNullException(PdfNamedAction.b("", 17));
    }

    private void SetClipPath(byte[] dataBuffer, int flags)
    {
        if (dataBuffer == null)
            throw new ArgumentNullException(PdfNamedAction.b("", 19));

        // The combine mode comes from the second byte of flags and the path from the low byte. The
        // using block disposes the cached path once the clip has been set.
        CombineMode combineMode = GetCombineMode(flags);
        using (GraphicsPath path = Cache.tqr(GetObjectId(flags)) as GraphicsPath)
        {
            if (path != null)
            {
                oqf().vmy(path, combineMode);
            }
        }
    }

    private void SetClipRect(byte[] dataBuffer, int flags)
    {
        if (dataBuffer == null)
            throw new ArgumentNullException(PdfNamedAction.b("", 6));

        int recordSize = 0;
        // The rectangle is read at float width whatever flags bit 0x4000 says.
        RectangleF rect = ReadRectangleF(dataBuffer, ref recordSize, MetafileRecordBase.opw);
        CombineMode combineMode = GetCombineMode(flags);
        oqf().vmy(rect, combineMode);
    }

    private void SetClipRegion(byte[] dataBuffer, int flags)
    {
        if (dataBuffer == null)
            throw new ArgumentNullException(PdfNamedAction.b("", 5));

        CombineMode combineMode = GetCombineMode(flags);
        Region region = Cache.tqr(GetObjectId(flags)) as Region;
        // An empty region, as tested against the Graphics returned by Cache.tqp(), leaves the clip
        // unchanged, just as a missing region does.
        if (region == null || region.IsEmpty(Cache.tqp()))
            return;

        oqf().vmy(region, combineMode);
    }

    private void SetCompositingMode(byte[] dataBuffer, int flags)
    {
    }

    private void SetCompositingQuality(byte[] dataBuffer, int flags)
    {
    }

    private void SetInterpolationMode(byte[] dataBuffer, int flags)
    {
    }

    /// <summary>
    /// GraphicsUnit.World returns after the scale has been read, leaving the context as it was.
    /// Point is kept, and every other unit becomes Pixel. The page scale set is oqf().vnk()
    /// multiplied by the record's scale; for example, 2 × 0.5 gives 1.
    /// </summary>
    private void SetPageTransform(byte[] dataBuffer, int flags)
    {
        if (dataBuffer == null)
            throw new ArgumentNullException(PdfNamedAction.b("", 13));

        GraphicsUnit unit = (GraphicsUnit)flags;
        float scale = BitConverter.ToSingle(dataBuffer, 0);
        if (unit == GraphicsUnit.World)
            return;

        GraphicsContext context = oqf();
        context.vnc(unit == GraphicsUnit.Point ? unit : GraphicsUnit.Pixel);
        oqf().vmy(oqf().vnk() * scale);
    }

    private void SetPixelOffsetMode(byte[] dataBuffer, int flags)
    {
    }

    private void SetRenderingOrigin(byte[] dataBuffer)
    {
        if (dataBuffer == null)
            throw new ArgumentNullException(PdfNamedAction.b("", 15));

        int recordSize = 0;
        // The origin is two ints, x followed by y.
        int x = BitConverter.ToInt32(dataBuffer, recordSize);
        recordSize += MetafileRecordBase.opu;
        int y = BitConverter.ToInt32(dataBuffer, recordSize);
        oqf().vmy(new Point(x, y));
    }

    private void SetTextContrast(int flags)
    {
    }

    private void SetTextRenderingHint(int flags)
    {
        // The whole flags value is cast to TextRenderingHint and applied to the object returned by
        // oqf().vnh().
        TextRenderingHint hint = (TextRenderingHint)flags;
        oqf().vnh().TextRenderingHint = hint;
    }

    private void SetWorldTransform(byte[] dataBuffer)
    {
        int recordSize = 0;
        // There is no null check here, unlike in most handlers, so a null buffer fails inside
        // ReadMatrix's own check.
        Matrix matrix = ReadMatrix(dataBuffer, ref recordSize, MetafileRecordBase.opw);
        oqf().vnc(matrix);
    }

    private void TranslateWorldTransform(byte[] dataBuffer, int flags)
    {
        if (dataBuffer == null)
            throw new ArgumentNullException(PdfNamedAction.b("", 7));

        int recordSize = 0;
        int floatSize = MetafileRecordBase.opw;
        float dx = __n4a44dc15364204a80fe80e90(dataBuffer, recordSize, floatSize);
        recordSize += floatSize;
        float dy = __n4a44dc15364204a80fe80e90(dataBuffer, recordSize, floatSize);
        recordSize += floatSize;
        MatrixOrder matrixOrder = GetMatrixOrder(flags);
        oqf().vmy(dx, dy, matrixOrder);
    }

    /// <summary>
    /// Parses a pen object: the version, one skipped int, the flags word, another skipped int and
    /// the width. After that comes one optional field per set flag, in the fixed order below, and
    /// finally the pen's brush. The order of the if blocks matches the byte layout, so reordering
    /// them would misread every later field.
    /// </summary>
    private Pen ReadPen(byte[] dataBuffer, ref int recordSize)
    {
        if (dataBuffer == null)
            throw new ArgumentNullException(PdfNamedAction.b("", 1));

        // currentPath is cleared for every pen and rebuilt only when the custom end cap branch
        // runs, so DrawCurve sees cap points only from a pen parsed with that flag.
        currentPath = null;
        // The version is kept because the custom end cap scan below uses it as the marker that
        // ends its search.
        int version = BitConverter.ToInt32(dataBuffer, recordSize);
        recordSize += MetafileRecordBase.opu;
        recordSize += MetafileRecordBase.opu;

        int floatSize = MetafileRecordBase.opw;
        PenFlags penFlags = (PenFlags)BitConverter.ToInt32(dataBuffer, recordSize);
        recordSize += MetafileRecordBase.opu;
        recordSize += MetafileRecordBase.opu;

        float width = __n4a44dc15364204a80fe80e90(dataBuffer, recordSize, floatSize);
        recordSize += floatSize;
        // The color starts empty; the brush read at the end of the record supplies it.
        Pen pen = new Pen(Color.Empty, width);

        if ((penFlags & PenFlags.Transform) != 0)
        {
            pen.Transform = ReadMatrix(dataBuffer, ref recordSize, MetafileRecordBase.opw);
        }
        if ((penFlags & PenFlags.StartCap) != 0)
        {
            pen.StartCap = (LineCap)BitConverter.ToInt32(dataBuffer, recordSize);
            recordSize += MetafileRecordBase.opu;
        }
        if ((penFlags & PenFlags.EndCap) != 0)
        {
            pen.EndCap = (LineCap)BitConverter.ToInt32(dataBuffer, recordSize);
            recordSize += MetafileRecordBase.opu;
        }
        if ((penFlags & PenFlags.LineJoin) != 0)
        {
            pen.LineJoin = (LineJoin)BitConverter.ToInt32(dataBuffer, recordSize);
            recordSize += MetafileRecordBase.opu;
        }
        if ((penFlags & PenFlags.MiterLimit) != 0)
        {
            pen.MiterLimit = BitConverter.ToSingle(dataBuffer, recordSize);
            recordSize += MetafileRecordBase.opw;
        }
        if ((penFlags & PenFlags.DashStyle) != 0)
        {
            pen.DashStyle = (DashStyle)BitConverter.ToInt32(dataBuffer, recordSize);
            recordSize += MetafileRecordBase.opu;
        }
        if ((penFlags & PenFlags.DashCap) != 0)
        {
            pen.DashCap = (DashCap)BitConverter.ToInt32(dataBuffer, recordSize);
            recordSize += MetafileRecordBase.opu;
        }
        if ((penFlags & PenFlags.DashOffset) != 0)
        {
            pen.DashOffset = BitConverter.ToSingle(dataBuffer, recordSize);
            recordSize += MetafileRecordBase.opw;
        }
        if ((penFlags & PenFlags.DashPattern) != 0)
        {
            // The dash pattern and the compound array are counted float lists read by ReadFloats:
            // a count followed by that many values.
            pen.DashPattern = ReadFloats(dataBuffer, ref recordSize, MetafileRecordBase.opw);
        }
        if ((penFlags & PenFlags.Alignment) != 0)
        {
            pen.Alignment = (PenAlignment)BitConverter.ToInt32(dataBuffer, recordSize);
            recordSize += MetafileRecordBase.opu;
        }
        if ((penFlags & PenFlags.CompoundArray) != 0)
        {
            pen.CompoundArray = ReadFloats(dataBuffer, ref recordSize, MetafileRecordBase.opw);
        }
        if ((penFlags & PenFlags.CustomStartCap) != 0)
        {
            // A custom start cap is skipped as a byte length followed by that many bytes. For
            // example, a length of 40 moves the offset past the length int and then 40 more bytes.
            int capSize = BitConverter.ToInt32(dataBuffer, recordSize);
            recordSize += MetafileRecordBase.opu;
            recordSize += capSize;
        }
        if ((penFlags & PenFlags.CustomEndCap) != 0)
        {
            // The end cap branch skips four ints and reads the cap value. It then steps forward
            // one int at a time until it finds an int equal to the pen's version, and reads the
            // cap path from that point.
            recordSize += 4 * MetafileRecordBase.opu;
            LineCap endCap = (LineCap)BitConverter.ToInt32(dataBuffer, recordSize);
            int marker;
            do
            {
                recordSize += MetafileRecordBase.opu;
                marker = BitConverter.ToInt32(dataBuffer, recordSize);
            }
            while (marker != version);

            GraphicsPath capPath = ReadCustomCapPath(dataBuffer, ref recordSize, (int)penFlags);
            // currentPath copies the points and types of the parsed cap path, and the width and
            // end cap are then assigned again.
            currentPath = new GraphicsPath(capPath.PathPoints, capPath.PathTypes);
            pen.Width = width;
            pen.EndCap = endCap;
        }

        // The brush follows all optional fields, so any miscounted field above also shifts the
        // brush data.
        pen.Brush = ReadBrush(dataBuffer, ref recordSize);
        return pen;
    }

    /// <summary>
    /// Skips one int, reads the point count, skips another int, then reads the points followed by
    /// one type byte per point. The point width comes from bit 0x4000 of the pen flags passed in,
    /// and unlike ReadPath no padding after the type bytes is skipped.
    /// </summary>
    private GraphicsPath ReadCustomCapPath(byte[] dataBuffer, ref int recordSize, int flags)
    {
        recordSize += MetafileRecordBase.opu;
        int numPoints = BitConverter.ToInt32(dataBuffer, recordSize);
        recordSize += MetafileRecordBase.opu;
        recordSize += MetafileRecordBase.opu;

        PointF[] points = ReadPoints(dataBuffer, ref recordSize, numPoints, GetPointSize(flags));
        byte[] types = new byte[numPoints];
        Array.Copy(dataBuffer, recordSize, types, 0, numPoints);
        GraphicsPath path = new GraphicsPath(points, types);
        recordSize += numPoints;
        return path;
    }

    /// <summary>
    /// Skips the version, then branches on the image format. Format 0 returns null. A bitmap is
    /// either raw pixels copied into a new Bitmap or compressed data decoded by Image.FromStream. A
    /// metafile carries its own byte length before its data.
    /// </summary>
    private Image ReadImage(byte[] dataBuffer, ref int recordSize)
    {
        if (dataBuffer == null)
            throw new ArgumentNullException(PdfNamedAction.b("", 17));

        recordSize += MetafileRecordBase.opu;
        int intSize = MetafileRecordBase.opu;
        Image image = null;
        ObjectImageFormat imageFormat = (ObjectImageFormat)BitConverter.ToInt32(dataBuffer, recordSize);
        recordSize += intSize;

        if ((int)imageFormat == 0)
            return image;

        bool isRawBitmap = false;
        int length = 0;

        if (imageFormat == ObjectImageFormat.Bitmap)
        {
            int width = BitConverter.ToInt32(dataBuffer, recordSize);
            recordSize += intSize;
            int height = BitConverter.ToInt32(dataBuffer, recordSize);
            recordSize += intSize;
            int stride = BitConverter.ToInt32(dataBuffer, recordSize);
            recordSize += intSize;
            PixelFormat pixelFormat = (PixelFormat)BitConverter.ToInt32(dataBuffer, recordSize);
            recordSize += intSize;

            // Raw pixel data is assumed only when width, height and stride are all non-zero;
            // otherwise the rest of the buffer is treated as compressed image data.
            isRawBitmap = width != 0 && height != 0 && stride != 0;
            recordSize += MetafileRecordBase.opu;

            if (isRawBitmap)
            {
                // rowBytes is the minimum byte count for one row; width 10 in a 24 bits per pixel
                // format needs (240 + 7) / 8 = 30. A stride below that, negative sizes, or stride
                // × height beyond the remaining payload throws ArgumentOutOfRangeException. Both
                // products are computed as long so they cannot wrap before the check.
                long rowBytes = ((long)width * Image.GetPixelFormatSize(pixelFormat) + 7) / 8;
                long byteCount = (long)stride * height;
                if (width < 0 || height < 0 || stride < 0 || stride < rowBytes
                    || byteCount > dataBuffer.Length - recordSize)
                {
                    throw new ArgumentOutOfRangeException("dataBuffer");
                }

                length = (int)byteCount;
                byte[] pixels = new byte[length];
                Array.Copy(dataBuffer, recordSize, pixels, 0, length);
                Bitmap bitmap = new Bitmap(width, height, pixelFormat);
                BitmapData bitmapData = bitmap.LockBits(new Rectangle(0, 0, width, height), ImageLockMode.ReadWrite, pixelFormat);
                try
                {
                    // Rows are copied one at a time because the new bitmap's stride can differ
                    // from the record's. Each row copies the smaller of the two strides, starting
                    // at row × stride in the source.
                    int rowLength = Math.Min(stride, Math.Abs(bitmapData.Stride));
                    for (int row = 0; row < height; row++)
                    {
                        IntPtr target = new IntPtr(bitmapData.Scan0.ToInt64() + (long)row * bitmapData.Stride);
                        Marshal.Copy(pixels, row * stride, target, rowLength);
                    }
                }
                finally
                {
                    // UnlockBits runs in finally, so the bitmap is unlocked even if a row copy
                    // throws.
                    bitmap.UnlockBits(bitmapData);
                }
                image = bitmap;
            }
            else
            {
                length = dataBuffer.Length - recordSize;
            }
        }
        else if (imageFormat == ObjectImageFormat.Metafile)
        {
            // For a metafile, one int is skipped and the next int gives the byte length of the
            // data that follows.
            recordSize += MetafileRecordBase.opu;
            length = BitConverter.ToInt32(dataBuffer, recordSize);
            recordSize += MetafileRecordBase.opu;
        }

        if (isRawBitmap)
            return image;

        // Any other non-zero format leaves length at 0, so the stream is empty. The stream is not
        // disposed, because a GDI+ Image created from a stream needs that stream to stay open
        // while the image is in use.
        MemoryStream stream = new MemoryStream(dataBuffer, recordSize, length);
        image = Image.FromStream(stream);
        return image;
    }

    /// <summary>
    /// Reads a skipped version, the point count and the path flags. The flags give both the fill
    /// mode (bit 0x2000) and the point width (bit 0x4000).
    /// </summary>
    private GraphicsPath ReadPath(byte[] dataBuffer, ref int recordSize)
    {
        if (dataBuffer == null)
            throw new ArgumentNullException(PdfNamedAction.b("", 5));

        recordSize += MetafileRecordBase.opu;
        GraphicsPath path;
        int numPoints = BitConverter.ToInt32(dataBuffer, recordSize);
        recordSize += MetafileRecordBase.opu;
        int pathFlags = BitConverter.ToInt32(dataBuffer, recordSize);
        recordSize += MetafileRecordBase.opu;
        FillMode fillMode = GetFillMode(pathFlags);

        if (numPoints > 0)
        {
            int pointSize = GetPointSize(pathFlags);
            PointF[] points = ReadPoints(dataBuffer, ref recordSize, numPoints, pointSize);
            byte[] types = new byte[numPoints];
            // One type byte follows per point, then padding up to a 4-byte boundary. Five points
            // use five type bytes and skip three more, while eight points skip none.
            Array.Copy(dataBuffer, recordSize, types, 0, numPoints);
            path = new GraphicsPath(points, types);
            recordSize += numPoints;

            int padding = numPoints % 4;
            if (padding > 0)
            {
                recordSize += 4 - padding;
            }
        }
        else
        {
            // A count of zero or less gives an empty path and reads no point or type data.
            path = new GraphicsPath();
        }

        path.FillMode = fillMode;
        return path;
    }

    /// <summary>
    /// Skips the version and reads a count, which is halved to give the number of combine modes. It
    /// then reads the modes, the first node, and one further node per mode.
    /// </summary>
    private Region ReadRegion(byte[] dataBuffer, ref int recordSize)
    {
        if (dataBuffer == null)
            throw new ArgumentNullException(PdfNamedAction.b("", 14));

        Region region = null;
        recordSize += MetafileRecordBase.opu;
        int intSize = MetafileRecordBase.opu;
        int nodeCount = BitConverter.ToInt32(dataBuffer, recordSize);
        recordSize += intSize;
        nodeCount /= 2;

        CombineMode[] combineModes = new CombineMode[nodeCount];
        for (int i = 0; i < nodeCount; i++)
        {
            CombineMode mode = (CombineMode)BitConverter.ToInt32(dataBuffer, recordSize);
            recordSize += intSize;
            // Modes are stored in reverse. For example, a count of 4 gives modes m1 and m2 stored
            // as [m2, m1]: node 0 is combined with node 1 using m2, and that result with node 2
            // using m1.
            combineModes[combineModes.Length - 1 - i] = mode;
        }

        region = ReadRegionNode(dataBuffer, ref recordSize, intSize);
        // Reading stops once the offset reaches the end of the buffer, so a record with fewer
        // nodes than modes returns what has been combined so far.
        if (recordSize >= dataBuffer.Length || combineModes.Length <= 0)
            return region;

        for (int j = 0; j < combineModes.Length; j++)
        {
            if (recordSize >= dataBuffer.Length)
                break;

            CombineMode mode = combineModes[j];
            Region node = ReadRegionNode(dataBuffer, ref recordSize, intSize);
            region = CombineRegions(region, node, mode);
        }
        return region;
    }

    /// <summary>
    /// After a skipped version, reads the em size, unit, style and one skipped int, then the family
    /// name as UTF-16 with its length given in characters.
    /// </summary>
    private Font ReadFont(byte[] dataBuffer, ref int recordSize)
    {
        if (dataBuffer == null)
            throw new ArgumentNullException(PdfNamedAction.b("", 19));

        recordSize += MetafileRecordBase.opu;
        int floatSize = MetafileRecordBase.opw;
        float emSize = __n4a44dc15364204a80fe80e90(dataBuffer, recordSize, floatSize);
        recordSize += floatSize;
        // The em size is divided by oqf().vnk() before the Font is built, so the record's size is
        // not used as is.
        emSize /= oqf().vnk();

        GraphicsUnit unit = (GraphicsUnit)BitConverter.ToInt32(dataBuffer, recordSize);
        recordSize += MetafileRecordBase.opu;
        FontStyle fontStyle = (FontStyle)BitConverter.ToInt32(dataBuffer, recordSize);
        recordSize += MetafileRecordBase.opu;
        recordSize += MetafileRecordBase.opu;

        int nameLength = BitConverter.ToInt32(dataBuffer, recordSize);
        recordSize += MetafileRecordBase.opu;
        // Shifting left by one doubles the character count into a byte count, so a five-character
        // name takes ten bytes.
        int byteCount = nameLength << 1;
        char[] chName = Encoding.Unicode.GetChars(dataBuffer, recordSize, byteCount);
        recordSize += byteCount;

        string familyName = new string(chName);
        return new Font(familyName, emSize, fontStyle, unit);
    }

    /// <summary>
    /// Fields are read in a fixed sequence that must not be reordered: flags, a skipped int,
    /// alignment, line alignment, digit substitution, language, first tab offset, hotkey prefix, 12
    /// skipped bytes, trimming, and finally the tab stop and range counts followed by their data.
    /// </summary>
    private StringFormat ReadStringFormat(byte[] dataBuffer, ref int recordSize)
    {
        if (dataBuffer == null)
            throw new ArgumentNullException(PdfNamedAction.b("", 3));

        recordSize += MetafileRecordBase.opu;
        int intSize = MetafileRecordBase.opu;

        int value = BitConverter.ToInt32(dataBuffer, recordSize);
        recordSize += intSize;
        StringFormat stringFormat = new StringFormat((StringFormatFlags)value);
        recordSize += intSize;

        value = BitConverter.ToInt32(dataBuffer, recordSize);
        recordSize += intSize;
        stringFormat.Alignment = (StringAlignment)value;

        value = BitConverter.ToInt32(dataBuffer, recordSize);
        recordSize += intSize;
        stringFormat.LineAlignment = (StringAlignment)value;

        value = BitConverter.ToInt32(dataBuffer, recordSize);
        recordSize += intSize;
        StringDigitSubstitute digitSubstitute = (StringDigitSubstitute)value;

        // Only the low 16 bits of the language field are kept; for example, 0x00020007 becomes
        // 0x0007.
        int language = BitConverter.ToInt32(dataBuffer, recordSize) & 0xFFFF;
        recordSize += intSize;
        stringFormat.SetDigitSubstitution(language, digitSubstitute);

        float firstTabOffset = BitConverter.ToSingle(dataBuffer, recordSize);
        recordSize += MetafileRecordBase.opw;

        value = BitConverter.ToInt32(dataBuffer, recordSize);
        recordSize += intSize;
        stringFormat.HotkeyPrefix = (HotkeyPrefix)value;

        recordSize += 12;

        value = BitConverter.ToInt32(dataBuffer, recordSize);
        recordSize += intSize;
        stringFormat.Trimming = (StringTrimming)value;

        int tabStopCount = BitConverter.ToInt32(dataBuffer, recordSize);
        recordSize += intSize;
        int rangeCount = BitConverter.ToInt32(dataBuffer, recordSize);
        recordSize += intSize;

        // Tab stops are set only when the count is positive, using the first tab offset read
        // earlier; a count of zero leaves the defaults in place.
        if (tabStopCount > 0)
        {
            float[] tabStops = new float[tabStopCount];
            for (int i = 0; i < tabStopCount; i++)
            {
                tabStops[i] = BitConverter.ToSingle(dataBuffer, recordSize);
                recordSize += MetafileRecordBase.opw;
            }
            stringFormat.SetTabStops(firstTabOffset, tabStops);
        }

        if (rangeCount > 0)
        {
            CharacterRange[] characterRanges = new CharacterRange[rangeCount];
            for (int i = 0; i < rangeCount; i++)
            {
                int first = BitConverter.ToInt32(dataBuffer, recordSize);
                recordSize += MetafileRecordBase.opu;
                int last = BitConverter.ToInt32(dataBuffer, recordSize);
                recordSize += MetafileRecordBase.opu;
                // Each range is stored as a first and a last position and is converted to a
                // length; first 2 and last 7 give CharacterRange(2, 5).
                characterRanges[i] = new CharacterRange(first, last - first);
            }
            stringFormat.SetMeasurableCharacterRanges(characterRanges);
        }

        return stringFormat;
    }

    /// <summary>
    /// Skips the version, reads the brush type and hands the rest of the data to the matching
    /// reader. An unrecognized type returns null and leaves the offset just after the type.
    /// </summary>
    private Brush ReadBrush(byte[] dataBuffer, ref int recordSize)
    {
        recordSize += MetafileRecordBase.opu;
        BrushType brushType = (BrushType)BitConverter.ToInt32(dataBuffer, recordSize);
        recordSize += MetafileRecordBase.opu;
        Brush brush = null;

        switch (brushType)
        {
            case BrushType.SolidBrush:
                brush = new SolidBrush(ReadColor(dataBuffer, ref recordSize));
                break;
            case BrushType.HatchBrush:
                brush = ReadHatchBrush(dataBuffer, ref recordSize);
                break;
            case BrushType.TextureBrush:
                brush = ReadTextureBrush(dataBuffer, ref recordSize);
                break;
            case BrushType.PathGradientBrush:
                brush = ReadPathGradientBrush(dataBuffer, ref recordSize);
                break;
            case BrushType.LienarGradientBrush:
                brush = ReadLinearGradientBrush(dataBuffer, ref recordSize);
                break;
        }
        return brush;
    }

    private Brush ReadHatchBrush(byte[] dataBuffer, ref int recordSize)
    {
        if (dataBuffer == null)
            throw new ArgumentNullException(PdfNamedAction.b("", 18));

        // The hatch style is followed by the foreground color and then the background color, four
        // bytes each.
        HatchStyle hatchStyle = (HatchStyle)BitConverter.ToInt32(dataBuffer, recordSize);
        recordSize += MetafileRecordBase.opu;
        Color foreColor = ReadColor(dataBuffer, ref recordSize);
        Color backColor = ReadColor(dataBuffer, ref recordSize);
        return new HatchBrush(hatchStyle, foreColor, backColor);
    }

    private Brush ReadLinearGradientBrush(byte[] dataBuffer, ref int recordSize)
    {
        if (dataBuffer == null)
            throw new ArgumentNullException(PdfNamedAction.b("", 16));

        // Four colors are read to keep the offset right, but only the first two define the brush,
        // applied at angle 0 across the rectangle. The Blend is reset to a new default before the
        // optional fields are applied.
        int colorCount = 4;
        GradientBrushFlags brushFlags = ReadGradientFlags(dataBuffer, ref recordSize);
        WrapMode wrapMode = ReadWrapMode(dataBuffer, ref recordSize);
        int floatSize = MetafileRecordBase.opw;
        RectangleF rect = ReadRectangleF(dataBuffer, ref recordSize, floatSize);

        Color[] colors = new Color[colorCount];
        for (int i = 0; i < colorCount; i++)
        {
            colors[i] = ReadColor(dataBuffer, ref recordSize);
        }

        LinearGradientBrush brush = new LinearGradientBrush(rect, colors[0], colors[1], 0f);
        brush.Blend = new Blend();
        brush.WrapMode = wrapMode;

        // Flag bit 2 adds a transform matrix, bit 8 a blend of positions and factors, bit 4
        // interpolation colors (read only while bytes remain), and bit 128 turns on gamma
        // correction. They are read in that order, matching the record layout.
        if (((int)brushFlags & 2) > 0)
        {
            brush.Transform = ReadMatrix(dataBuffer, ref recordSize, floatSize);
        }
        if (((int)brushFlags & 8) > 0)
        {
            float[] positions;
            float[] factors;
            recordSize = ReadBlend(dataBuffer, recordSize, MetafileRecordBase.opw, out positions, out factors);
            Blend blend = new Blend();
            blend.Factors = factors;
            blend.Positions = positions;
            brush.Blend = blend;
        }
        if (((int)brushFlags & 4) > 0 && recordSize < dataBuffer.Length)
        {
            brush.InterpolationColors = ReadColorBlend(dataBuffer, ref recordSize, MetafileRecordBase.opw);
        }

        brush.GammaCorrection = ((int)brushFlags & 128) > 0;
        return brush;
    }

    private Brush ReadPathGradientBrush(byte[] dataBuffer, ref int recordSize)
    {
        if (dataBuffer == null)
            throw new ArgumentNullException(PdfNamedAction.b("", 16));

        // The layout is flags, wrap mode, center color, center point, a counted list of surround
        // colors, one skipped int and the boundary path. The gradient is built from that path's
        // points, and the optional matrix, blend, color blend and focus scales follow in that
        // order.
        GradientBrushFlags brushFlags = ReadGradientFlags(dataBuffer, ref recordSize);
        WrapMode wrapMode = ReadWrapMode(dataBuffer, ref recordSize);
        Color centerColor = ReadColor(dataBuffer, ref recordSize);
        PointF centerPoint = ReadPoint(dataBuffer, ref recordSize, MetafileRecordBase.opw);

        int surroundCount = BitConverter.ToInt32(dataBuffer, recordSize);
        recordSize += MetafileRecordBase.opu;
        Color[] surroundColors = new Color[surroundCount];
        for (int i = 0; i < surroundCount; i++)
        {
            surroundColors[i] = ReadColor(dataBuffer, ref recordSize);
        }

        recordSize += MetafileRecordBase.opu;
        GraphicsPath path = ReadPath(dataBuffer, ref recordSize);

        PathGradientBrush brush = new PathGradientBrush(path.PathPoints, wrapMode);
        brush.CenterColor = centerColor;
        brush.CenterPoint = centerPoint;
        brush.SurroundColors = surroundColors;
        brush.Blend = new Blend();

        if ((brushFlags & GradientBrushFlags.Matrix) != 0)
        {
            brush.Transform = ReadMatrix(dataBuffer, ref recordSize, MetafileRecordBase.opw);
        }
        if ((brushFlags & GradientBrushFlags.Blend) != 0)
        {
            float[] positions;
            float[] factors;
            recordSize = ReadBlend(dataBuffer, recordSize, MetafileRecordBase.opw, out positions, out factors);
            Blend blend = new Blend();
            blend.Factors = factors;
            blend.Positions = positions;
            brush.Blend = blend;
        }
        if ((brushFlags & GradientBrushFlags.ColorBlend) != 0)
        {
            brush.InterpolationColors = ReadColorBlend(dataBuffer, ref recordSize, MetafileRecordBase.opw);
        }
        if ((brushFlags & GradientBrushFlags.FocusScales) != 0)
        {
            // One int precedes the focus scales and is skipped before the point is read.
            recordSize += MetafileRecordBase.opu;
            brush.FocusScales = ReadPoint(dataBuffer, ref recordSize, MetafileRecordBase.opw);
        }
        return brush;
    }

    private Brush ReadTextureBrush(byte[] dataBuffer, ref int recordSize)
    {
        // Flag bit 2 signals a transform, which sits between the wrap mode and the image data and
        // so must be read first. The image is parsed by ReadImage, and the transform is applied
        // only after the brush exists.
        int textureFlags = BitConverter.ToInt32(dataBuffer, recordSize);
        recordSize += MetafileRecordBase.opu;
        bool hasTransform = (textureFlags & 2) != 0;
        WrapMode wrapMode = ReadWrapMode(dataBuffer, ref recordSize);

        Matrix transform = null;
        if (hasTransform)
        {
            transform = ReadMatrix(dataBuffer, ref recordSize, MetafileRecordBase.opw);
        }

        Image image = ReadImage(dataBuffer, ref recordSize);
        TextureBrush brush = new TextureBrush(image, wrapMode);
        if (hasTransform)
        {
            brush.Transform = transform;
        }
        return brush;
    }

    private int GetPointSize(int flags)
    {
        // Flags bit 0x4000 selects MetafileRecordBase.opv as the width of each coordinate;
        // otherwise MetafileRecordBase.opw is used. Every point and rectangle reader passes this
        // width on to __n4a44dc15364204a80fe80e90.
        return (flags & 0x4000) != 0 ? MetafileRecordBase.opv : MetafileRecordBase.opw;
    }

    private WrapMode ReadWrapMode(byte[] dataBuffer, ref int recordSize)
    {
        int value = BitConverter.ToInt32(dataBuffer, recordSize);
        recordSize += MetafileRecordBase.opu;
        return (WrapMode)value;
    }

    private GradientBrushFlags ReadGradientFlags(byte[] dataBuffer, ref int recordSize)
    {
        int value = BitConverter.ToInt32(dataBuffer, recordSize);
        recordSize += MetafileRecordBase.opu;
        return (GradientBrushFlags)value;
    }

    /// <summary>
    /// Returns the new offset instead of updating a ref. All positions come first, then all
    /// factors, and the pairs are sorted by position: positions [1, 0] with factors [0.2, 0.8]
    /// become [0, 1] and [0.8, 0.2].
    /// </summary>
    private int ReadBlend(byte[] dataBuffer, int recordSize, int floatSize, out float[] positions, out float[] factors)
    {
        int offset = recordSize;
        int count = BitConverter.ToInt32(dataBuffer, offset);
        offset += MetafileRecordBase.opu;

        positions = new float[count];
        factors = new float[count];

        for (int i = 0; i < count; i++)
        {
            positions[i] = __n4a44dc15364204a80fe80e90(dataBuffer, offset, floatSize);
            offset += floatSize;
        }
        for (int i = 0; i < count; i++)
        {
            factors[i] = __n4a44dc15364204a80fe80e90(dataBuffer, offset, floatSize);
            offset += floatSize;
        }

        Array.Sort<float, float>(positions, factors);
        return offset;
    }

    /// <summary>
    /// Reads a count, that many positions, then that many colors, and sorts the colors along with
    /// their positions so the blend runs from the lowest position upward.
    /// </summary>
    private ColorBlend ReadColorBlend(byte[] dataBuffer, ref int recordSize, int floatSize)
    {
        int count = BitConverter.ToInt32(dataBuffer, recordSize);
        recordSize += MetafileRecordBase.opu;

        float[] positions = new float[count];
        for (int i = 0; i < count; i++)
        {
            positions[i] = __n4a44dc15364204a80fe80e90(dataBuffer, recordSize, floatSize);
            recordSize += floatSize;
        }

        Color[] colors = new Color[count];
        for (int i = 0; i < count; i++)
        {
            colors[i] = ReadColor(dataBuffer, ref recordSize);
        }

        ColorBlend colorBlend = new ColorBlend(count);
        Array.Sort<float, Color>(positions, colors);
        colorBlend.Positions = positions;
        colorBlend.Colors = colors;
        return colorBlend;
    }

    /// <summary>
    /// Each point advances the offset by two values of pointSize width; a negative count throws
    /// when the array is created.
    /// </summary>
    private PointF[] ReadPoints(byte[] dataBuffer, ref int recordSize, int count, int pointSize)
    {
        PointF[] points = new PointF[count];
        for (int i = 0; i < count; i++)
        {
            points[i] = ReadPoint(dataBuffer, ref recordSize, pointSize);
        }
        return points;
    }

    private PointF ReadPoint(byte[] dataBuffer, ref int recordSize, int size)
    {
        float x = __n4a44dc15364204a80fe80e90(dataBuffer, recordSize, size);
        recordSize += size;
        float y = __n4a44dc15364204a80fe80e90(dataBuffer, recordSize, size);
        recordSize += size;
        return new PointF(x, y);
    }

    private RectangleF ReadRectangleF(byte[] dataBuffer, ref int recordSize, int size)
    {
        if (dataBuffer == null)
            throw new ArgumentNullException(PdfNamedAction.b("", 10));

        float x = __n4a44dc15364204a80fe80e90(dataBuffer, recordSize, size);
        recordSize += size;
        float y = __n4a44dc15364204a80fe80e90(dataBuffer, recordSize, size);
        recordSize += size;
        float width = __n4a44dc15364204a80fe80e90(dataBuffer, recordSize, size);
        recordSize += size;
        float height = __n4a44dc15364204a80fe80e90(dataBuffer, recordSize, size);
        recordSize += size;
        return new RectangleF(x, y, width, height);
    }

    private int PeekInt32(byte[] dataBuffer, ref int recordSize)
    {
        return BitConverter.ToInt32(dataBuffer, recordSize);
    }

    /// <summary>
    /// Colors are four bytes in blue, green, red, alpha order; bytes 0x10, 0x20, 0x30, 0xFF give
    /// alpha 255, red 0x30, green 0x20 and blue 0x10.
    /// </summary>
    private Color ReadColor(byte[] dataBuffer, ref int recordSize)
    {
        if (dataBuffer == null)
            throw new ArgumentNullException(PdfNamedAction.b("", 18));

        byte blue = dataBuffer[recordSize];
        recordSize += 1;
        byte green = dataBuffer[recordSize];
        recordSize += 1;
        byte red = dataBuffer[recordSize];
        recordSize += 1;
        byte alpha = dataBuffer[recordSize];
        recordSize += 1;
        return Color.FromArgb(alpha, red, green, blue);
    }

    /// <summary>
    /// The six values follow the order of the Matrix constructor: m11, m12, m21, m22, dx, dy.
    /// </summary>
    private Matrix ReadMatrix(byte[] dataBuffer, ref int recordSize, int size)
    {
        if (dataBuffer == null)
            throw new ArgumentNullException(PdfNamedAction.b("", 5));

        float[] elements = new float[6];
        for (int i = 0; i < elements.Length; i++)
        {
            elements[i] = __n4a44dc15364204a80fe80e90(dataBuffer, recordSize, size);
            recordSize += size;
        }
        return new Matrix(elements[0], elements[1], elements[2], elements[3], elements[4], elements[5]);
    }

    private CombineMode GetCombineMode(int flags)
    {
        // The combine mode is the second byte of flags; 0x0103 gives 1, which is
        // CombineMode.Intersect, while the low byte remains the object id.
        return (CombineMode)(flags >> 8 & 0xFF);
    }

    private MatrixOrder GetMatrixOrder(int flags)
    {
        // Bit 0x2000 set means Append; clear means Prepend.
        if ((flags & 0x2000) != 0)
        {
            return MatrixOrder.Append;
        }
        return MatrixOrder.Prepend;
    }

    private float[] ReadFloats(byte[] dataBuffer, ref int recordSize, int size)
    {
        if (dataBuffer == null)
            throw new ArgumentNullException(PdfNamedAction.b("", 5));

        int count = BitConverter.ToInt32(dataBuffer, recordSize);
        recordSize += MetafileRecordBase.opu;
        float[] values = new float[count];
        for (int i = 0; i < count; i++)
        {
            values[i] = __n4a44dc15364204a80fe80e90(dataBuffer, recordSize, size);
            recordSize += size;
        }
        return values;
    }

    private GraphicsPath ReadRegionPath(byte[] dataBuffer, ref int recordSize, int size)
    {
        if (dataBuffer == null)
            throw new ArgumentNullException(PdfNamedAction.b("", 4));

        // One int is skipped before the nested path record, which ReadPath then parses starting
        // from its own skipped version. The size argument is not used.
        recordSize += MetafileRecordBase.opu;
        return ReadPath(dataBuffer, ref recordSize);
    }

    private Region ReadRegionNode(byte[] dataBuffer, ref int recordSize, int size)
    {
        if (dataBuffer == null)
            throw new ArgumentNullException(PdfNamedAction.b("", 8));

        Region region = null;
        // The node type int decides what data follows: a rectangle, a nested path, or nothing for
        // empty and infinite nodes. An unknown type returns null, and CombineRegions throws if any
        // combine step receives that null.
        ObjectRegionInitState nodeType = (ObjectRegionInitState)BitConverter.ToInt32(dataBuffer, recordSize);
        recordSize += MetafileRecordBase.opu;

        switch (nodeType)
        {
            case ObjectRegionInitState.Rectangle:
                RectangleF rect = ReadRectangleF(dataBuffer, ref recordSize, size);
                region = new Region(rect);
                break;
            case ObjectRegionInitState.GraphpicsPath:
                GraphicsPath path = ReadRegionPath(dataBuffer, ref recordSize, size);
                if (path != null)
                {
                    region = new Region(path);
                }
                break;
            case ObjectRegionInitState.Empty:
                // An empty node is built from an empty rectangle and then explicitly emptied with
                // MakeEmpty.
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
    /// Replace returns a clone of source instead of changing target; every other mode changes
    /// target in place and returns it. A null region on either side throws ArgumentNullException.
    /// </summary>
    private Region CombineRegions(Region target, Region source, CombineMode combineMode)
    {
        if (target == null)
            throw new ArgumentNullException(PdfNamedAction.b("", 19));
        if (source == null)
            throw new ArgumentNullException(PdfNamedAction.b("", 19));

        switch (combineMode)
        {
            case CombineMode.Replace:
                target = source.Clone();
                break;
            case CombineMode.Intersect:
                target.Intersect(source);
                break;
            case CombineMode.Union:
                target.Union(source);
                break;
            case CombineMode.Xor:
                target.Xor(source);
                break;
            case CombineMode.Exclude:
                target.Exclude(source);
                break;
            case CombineMode.Complement:
                target.Complement(source);
                break;
        }
        return target;
    }

    private int GetObjectId(int flags)
    {
        // The object id is the low byte of flags, so ids run from 0 to 255; flags 0x8105 give id
        // 5.
        return flags & 0xFF;
    }

    private bool IsColorInline(int flags)
    {
        // Bit 0x8000 marks a record that carries a color in place of a brush id.
        return (flags & 0x8000) > 0;
    }

    private FillMode GetFillMode(int flags)
    {
        // Bit 0x2000 means winding fill; clear means alternate.
        if ((flags & 0x2000) != 0)
        {
            return FillMode.Winding;
        }
        return FillMode.Alternate;
    }

    /// <summary>
    /// An inline color yields a new SolidBrush on each call, which the caller owns. Otherwise an
    /// int brush id is read and the brush is obtained from Cache.tqq. The offset advances by four
    /// bytes for the color or by one int for the id.
    /// </summary>
    private Brush GetBrush(byte[] dataBuffer, ref int recordSize, int flags)
    {
        if (IsColorInline(flags))
        {
            Color color = ReadColor(dataBuffer, ref recordSize);
            return new SolidBrush(color);
        }

        int brushId = BitConverter.ToInt32(dataBuffer, recordSize);
        recordSize += MetafileRecordBase.opu;
        return Cache.tqq(brushId);
    }

    /// <summary>
    /// Works like the other overload but reports through isInlineColor whether the brush was
    /// created here, so DrawString and DrawDriverString dispose only those brushes.
    /// </summary>
    private Brush GetBrush(byte[] dataBuffer, ref int recordSize, int flags, out bool isInlineColor)
    {
        if (IsColorInline(flags))
        {
            Color color = ReadColor(dataBuffer, ref recordSize);
            isInlineColor = true;
            return new SolidBrush(color);
        }

        int brushId = BitConverter.ToInt32(dataBuffer, recordSize);
        recordSize += MetafileRecordBase.opu;
        isInlineColor = false;
        return Cache.tqq(brushId);
    }

    /// <summary>
    /// Reads x, y, width and height as ints, unlike ReadRectangleF, which reads values of a width
    /// given by the caller.
    /// </summary>
    private Rectangle ReadRectangle(byte[] dataBuffer, ref int recordSize)
    {
        int intSize = MetafileRecordBase.opu;
        int x = BitConverter.ToInt32(dataBuffer, recordSize);
        recordSize += intSize;
        int y = BitConverter.ToInt32(dataBuffer, recordSize);
        recordSize += intSize;
        int width = BitConverter.ToInt32(dataBuffer, recordSize);
        recordSize += intSize;
        int height = BitConverter.ToInt32(dataBuffer, recordSize);
        recordSize += intSize;
        return new Rectangle(x, y, width, height);
    }

    /// <summary>
    /// Passes plain GDI records to the base playback while a device context is open.
    /// </summary>
    private void ForwardGdiRecord(EmfPlusRecordType recordType, int flags, int dataSize, IntPtr data, PlayRecordCallback callbackData)
    {
        // A GetDC record starts forwarding unless the metafile type is EmfPlusDual. The GetDC
        // record itself is not forwarded.
        if (recordType == EmfPlusRecordType.GetDC && Type != MetafileType.EmfPlusDual)
        {
            isPlaybackActive = true;
            return;
        }

        if (!isPlaybackActive)
            return;

        // While forwarding, records whose type lies between EmfMin and EmfMax go to
        // __n6b51d431df5d7f141cbececc. The first record outside that range stops forwarding and is
        // not passed on.
        bool isGdiRecord = recordType >= EmfPlusRecordType.EmfMin && recordType <= EmfPlusRecordType.EmfMax;
        if (isGdiRecord)
        {
            __n6b51d431df5d7f141cbececc(recordType, flags, dataSize, data, callbackData);
        }
        else
        {
            isPlaybackActive = false;
        }
    }

    private bool IsValidRectangle(RectangleF rect)
    {
        // Only NaN is rejected; infinite and negative components pass.
        if (float.IsNaN(rect.X) || float.IsNaN(rect.Y) || float.IsNaN(rect.Width))
            return false;
        return !float.IsNaN(rect.Height);
    }

    /// <summary>
    /// Returns null for null images, non-bitmaps and PNG bitmaps, and callers then draw the
    /// original image. Otherwise the bitmap is saved at quality 100 with the encoder whose MIME
    /// type matches PdfNamedAction.b("", 2), and the caller owns and disposes the returned stream.
    /// </summary>
    private MemoryStream EncodeImage(Image image)
    {
        if (image == null || !(image is Bitmap) || image.RawFormat.Equals(ImageFormat.Png))
            return null;

        MemoryStream stream = new MemoryStream();
        EncoderParameter qualityParameter = new EncoderParameter(System.Drawing.Imaging.Encoder.Quality, (byte)100);
        EncoderParameters encoderParameters = new EncoderParameters(1);
        encoderParameters.Param[0] = qualityParameter;

        ImageCodecInfo encoder = null;
        foreach (ImageCodecInfo codec in ImageCodecInfo.GetImageEncoders())
        {
            if (codec.MimeType == PdfNamedAction.b("", 2))
            {
                encoder = codec;
                break;
            }
        }

        // If no encoder matches, or if saving throws, the stream is disposed and null is returned.
        // The quality parameter is disposed in either case.
        if (encoder == null)
        {
            stream.Dispose();
            return null;
        }

        try
        {
            try
            {
                image.Save(stream, encoder, encoderParameters);
            }
            catch
            {
                stream.Dispose();
                stream = null;
            }
        }
        finally
        {
            qualityParameter.Dispose();
        }
        return stream;
    }

    /// <summary>
    /// Returns true as soon as any char lies between U+0900 and U+097F; an empty string gives
    /// false.
    /// </summary>
    private bool ContainsDevanagari(string text)
    {
        foreach (char c in text)
        {
            if (c >= 0x0900 && c <= 0x097F)
                return true;
        }
        return false;
    }
    #endregion
}

/*
 * Plays EMF+ metafile records onto a page graphics target by decoding each record's raw bytes and
 * turning them into drawing, state, clip and transform calls on PageGraphics. The enumeration
 * callback copies each record into a managed buffer, lets PlayGdiRecords pass plain EMF records
 * through during a GetDC section, then dispatches on the record type. Object records decode
 * brushes, pens, paths, regions, images, fonts and string formats into a lazily created object
 * table, keyed by the low byte of the flags. Later drawing records look those objects up by the
 * same id. The EMF header record sets the frame transform and begins drawing, and the end-of-file
 * records end it, while Save and BeginContainer records store their state in the table under the
 * record's id until Restore or EndContainer takes it back. Exceptions raised while handling a
 * record are swallowed so enumeration continues.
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
using Metafiles = LanvoDex.Graphics.Images.Metafiles;

internal partial class MetafileRenderer : EmfRecordPlayer
{
    /// <summary>
    /// Backing store for objectTable; it stays null until first use, and ReleaseResources disposes
    /// it and sets it back to null.
    /// </summary>
    private GraphicsObjectTable objectTable1;
    /// <summary>
    /// Unit converters built from the frame width and height by each constructor.
    /// </summary>
    private PdfUnitConvertor graphicsUnitX;
    private PdfUnitConvertor graphicsUnitY;
    /// <summary>
    /// Set only by the first constructor; the second leaves its default value, which PlayGdiRecords
    /// compares against EmfPlusDual.
    /// </summary>
    private MetafileType mMetafileType;
    /// <summary>
    /// True from a GetDC record until the first following record outside the EMF range; see
    /// PlayGdiRecords.
    /// </summary>
    private bool playingGdiRecords;
    /// <summary>
    /// Path of the last pen read with a custom end cap. ReadPen resets it to null for every pen,
    /// and _DrawCurve passes its points along as cap points.
    /// </summary>
    private GraphicsPath customEndCapPath;
    /// <summary>
    /// Starts true; _FillRects clears it the first time it skips a record, and every FillRects
    /// record after that is drawn.
    /// </summary>
    private bool canRead;

    public override MetafileType MetafileType => mMetafileType;

    /// <summary>
    /// Creates the table on first access, so objects can still be stored after ReleaseResources
    /// without callers checking for null.
    /// </summary>
    private GraphicsObjectTable objectTable
    {
        get
        {
            if (objectTable1 == null)
                objectTable1 = new GraphicsObjectTable();
            return objectTable1;
        }
    }

    /// <summary>
    /// The frame size goes to the base class and to both unit converters; the metafile type drives
    /// the GetDC check in PlayGdiRecords.
    /// </summary>
    public MetafileRenderer(MetafileType type, SizeF frameSize)
        : base(frameSize)
    {
        canRead = true;
        mMetafileType = type;
        graphicsUnitX = new PdfUnitConvertor(frameSize.Width);
        graphicsUnitY = new PdfUnitConvertor(frameSize.Height);
    }

    /// <summary>
    /// Draws onto an existing page graphics target; mMetafileType is left unset here.
    /// </summary>
    public MetafileRenderer(PdfPageGraphics refGraph, SizeF frameSize) :
        base(refGraph)
    {
        canRead = true;
        graphicsUnitX = new PdfUnitConvertor(frameSize.Width);
        graphicsUnitY = new PdfUnitConvertor(frameSize.Height);
    }

    #region Overrides

    /// <summary>
    /// Releases base resources first, then disposes the object table and any custom end-cap path
    /// and sets both to null, so a later access rebuilds the table.
    /// </summary>
    public override void ReleaseResources()
    {
        base.ReleaseResources();
        if (objectTable1 != null)
        {
            objectTable1.Dispose();
            objectTable1 = null;
        }
        if (customEndCapPath != null)
        {
            customEndCapPath.Dispose();
            customEndCapPath = null;
        }
    }

    /// <summary>
    /// Gives the enumeration engine the callback that decodes each record.
    /// </summary>
    protected override Graphics.EnumerateMetafileProc CreateEnumerateProc()
    {
        return new Graphics.EnumerateMetafileProc(PlayRecordCallback_MulFrame);
    }

    #endregion Overrides

    #region Private Routines

    private bool PlayRecordCallback_MulFrame(EmfPlusRecordType recordType, int flags, int dataSize, IntPtr data, PlayRecordCallback callbackData)
    {
        // Every handler parses this managed copy; when the pointer is zero, nothing is copied into
        // it.
        byte[] dataBuffer = new byte[dataSize];
        if (data != IntPtr.Zero)
            Marshal.Copy(data, dataBuffer, 0, dataSize);
        // Runs before the switch, with the raw pointer, so GetDC sections are tracked for every
        // record type.
        PlayGdiRecords(recordType, flags, dataSize, data, callbackData);

        try
        {
            // Each case decodes dataBuffer; record types without a case go to the base PlayRecord
            // in the default branch.
            switch (recordType)
            {
                case EmfPlusRecordType.EmfHeader:
                    _EmfHeader(dataBuffer);
                    break;
                // Both end-of-file record types close the drawing that the EMF header opened.
                case EmfPlusRecordType.EmfEof:
                case EmfPlusRecordType.EndOfFile:
                    EndDraw();
                    break;
                case EmfPlusRecordType.Header:
                    _Header(dataBuffer, flags);
                    break;
                case EmfPlusRecordType.Object:
                    _Object(dataBuffer, flags);
                    break;
                case EmfPlusRecordType.Clear:
                    _Clear(dataBuffer);
                    break;
                case EmfPlusRecordType.FillRects:
                    _FillRects(dataBuffer, flags);
                    break;
                case EmfPlusRecordType.DrawRects:
                    _DrawRect(dataBuffer, flags);
                    break;
                case EmfPlusRecordType.FillPolygon:
                    _FillPolygon(dataBuffer, flags);
                    break;
                case EmfPlusRecordType.DrawLines:
                    _DrawLines(dataBuffer, flags);
                    break;
                case EmfPlusRecordType.FillEllipse:
                    _FillEllipse(dataBuffer, flags);
                    break;
                case EmfPlusRecordType.DrawEllipse:
                    _DrawEllipse(dataBuffer, flags);
                    break;
                case EmfPlusRecordType.FillPie:
                    _FillPie(dataBuffer, flags);
                    break;
                case EmfPlusRecordType.DrawPie:
                    _DrawPie(dataBuffer, flags);
                    break;
                case EmfPlusRecordType.DrawArc:
                    _DrawArc(dataBuffer, flags);
                    break;
                case EmfPlusRecordType.FillRegion:
                    _FillRegion(dataBuffer, flags);
                    break;
                case EmfPlusRecordType.FillPath:
                    _FillPath(dataBuffer, flags);
                    break;
                case EmfPlusRecordType.DrawPath:
                    _DrawPath(dataBuffer, flags);
                    break;
                case EmfPlusRecordType.FillClosedCurve:
                    _FillClosedCurve(dataBuffer, flags);
                    break;
                case EmfPlusRecordType.DrawClosedCurve:
                    _DrawClosedCurve(dataBuffer, flags);
                    break;
                case EmfPlusRecordType.DrawCurve:
                    _DrawCurve(dataBuffer, flags);
                    break;
                case EmfPlusRecordType.DrawBeziers:
                    _DrawBeziers(dataBuffer, flags);
                    break;
                case EmfPlusRecordType.DrawImage:
                    _DrawImage(dataBuffer, flags);
                    break;
                case EmfPlusRecordType.DrawImagePoints:
                    _DrawImagePoints(dataBuffer, flags);
                    break;
                case EmfPlusRecordType.DrawString:
                    _DrawString(dataBuffer, flags);
                    break;
                case EmfPlusRecordType.SetRenderingOrigin:
                    _SetRenderingOrigin(dataBuffer);
                    break;
                case EmfPlusRecordType.SetTextRenderingHint:
                    SetTextRenderingHint(flags);
                    break;
                // These settings records are accepted and ignored, so they never reach the default
                // branch and PlayRecord.
                case EmfPlusRecordType.SetAntiAliasMode:
                case EmfPlusRecordType.SetTextContrast:
                case EmfPlusRecordType.SetInterpolationMode:
                case EmfPlusRecordType.SetPixelOffsetMode:
                case EmfPlusRecordType.SetCompositingMode:
                case EmfPlusRecordType.SetCompositingQuality:
                    break;
                case EmfPlusRecordType.Save:
                    _Save(dataBuffer);
                    break;
                case EmfPlusRecordType.Restore:
                    _Restore(dataBuffer);
                    break;
                case EmfPlusRecordType.BeginContainer:
                    _BeginContainer(dataBuffer, flags);
                    break;
                case EmfPlusRecordType.BeginContainerNoParams:
                    _BeginContainer_Empty(dataBuffer);
                    break;
                case EmfPlusRecordType.EndContainer:
                    _EndContainer(dataBuffer);
                    break;
                case EmfPlusRecordType.SetWorldTransform:
                    _SetWorldTransform(dataBuffer);
                    break;
                case EmfPlusRecordType.ResetWorldTransform:
                    _ResetTransform(dataBuffer);
                    break;
                case EmfPlusRecordType.MultiplyWorldTransform:
                    _MultiplyTransform(dataBuffer, flags);
                    break;
                case EmfPlusRecordType.TranslateWorldTransform:
                    _TransformOffset(dataBuffer, flags);
                    break;
                case EmfPlusRecordType.ScaleWorldTransform:
                    _ScaleTransform(dataBuffer, flags);
                    break;
                case EmfPlusRecordType.RotateWorldTransform:
                    _RotateTransform(dataBuffer, flags);
                    break;
                case EmfPlusRecordType.SetPageTransform:
                    // The page transform is applied at most once: the flag is set before the
                    // transform is applied, so later SetPageTransform records are dropped while
                    // IsPageTransformApplied reports true.
                    if (!PageGraphics.IsPageTransformApplied())
                    {
                        PageGraphics.SetPageTransformApplied(true);
                        _SetPageTransform(dataBuffer, flags);
                    }
                    break;
                case EmfPlusRecordType.ResetClip:
                    _ResetClip(dataBuffer);
                    break;
                case EmfPlusRecordType.SetClipRect:
                    _SetClipRect(dataBuffer, flags);
                    break;
                case EmfPlusRecordType.SetClipPath:
                    _SetClipPath(dataBuffer, flags);
                    break;
                case EmfPlusRecordType.SetClipRegion:
                    _SetClipRegion(dataBuffer, flags);
                    break;
                case EmfPlusRecordType.OffsetClip:
                    _OffsetClip(dataBuffer);
                    break;
                case EmfPlusRecordType.DrawDriverString:
                    _DrawDriverString(dataBuffer, flags);
                    break;
                default:
                    PlayRecord(recordType, flags, dataSize, data, callbackData);
                    break;
            }
        }
        catch
        {
            // Any exception thrown by a handler, such as the range error from CheckCount or a null
            // region in MakeRegion, is swallowed, and true is returned so enumeration goes on with
            // the next record.
            return true;
        }
        // Both return paths yield true, so enumeration is never stopped from this callback.
        return true;
    }

    ///<summary>
    /// Passes plain EMF records through while a GetDC section is being played.
    ///</summary>
    private void PlayGdiRecords(EmfPlusRecordType recordType, int flags, int dataSize, IntPtr data, PlayRecordCallback callbackData)
    {
        // A GetDC record opens a pass-through section only when the metafile type is not
        // EmfPlusDual; the GetDC record itself is not played.
        if (recordType == EmfPlusRecordType.GetDC && MetafileType != MetafileType.EmfPlusDual)
        {
            playingGdiRecords = true;
            return;
        }
        // Outside a section nothing happens here, and the caller's switch handles the record
        // alone.
        if (!playingGdiRecords)
            return;
        // The first record outside EmfMin..EmfMax ends the section without being played here.
        bool isGdiRecord = recordType >= EmfPlusRecordType.EmfMin && recordType <= EmfPlusRecordType.EmfMax;
        if (isGdiRecord)
            PlayRecord(recordType, flags, dataSize, data, callbackData);
        else
            playingGdiRecords = false;
    }

    private void _SetPageTransform(byte[] dataBuffer, int flags)
    {
        if (dataBuffer == null)
            throw new ArgumentNullException("dataBuffer");
        // The flags word holds the unit, and the scale is the first float in the data.
        GraphicsUnit unit = (GraphicsUnit)flags;
        float scale = BitConverter.ToSingle(dataBuffer, 0);
        // The World unit leaves the page transform unchanged.
        if (unit == GraphicsUnit.World)
            return;
        // Point is kept and every other unit becomes Pixel. The record scale is multiplied by the
        // page's DPI scale, so a scale of 2 with a DPI scale of 1.5 gives a page scale of 3.
        PageGraphics.SetPageUnit(unit == GraphicsUnit.Point ? unit : GraphicsUnit.Pixel);
        PageGraphics.SetPageScale(PageGraphics.GetDpiScale() * scale);
    }

    private void _Header(byte[] dataBuffer, int flags)
    {
        // The Display unit and a scale of 1 count as defaults and leave the page untouched.
        if (HeaderPageUnit != GraphicsUnit.Display)
            PageGraphics.SetPageUnit(HeaderPageUnit);
        if (HeaderPageScale != 1f)
            PageGraphics.SetPageScale(HeaderPageScale);
    }

    ///<summary>
    /// Reads the bounds of the metafile and fits them into the page.
    ///</summary>
    private void _EmfHeader(byte[] dataBuffer)
    {
        if (dataBuffer == null)
            throw new ArgumentNullException("dataBuffer");
        int size = ByteSizes.Int32;
        int offset = 0;
        // The first rectangle gives the bounds. The second rectangle and the ten Int32 values
        // after it are read and thrown away only to move the offset forward.
        Rectangle bounds = ReadRectangle(dataBuffer, ref offset);
        ReadRectangle(dataBuffer, ref offset);
        for (int i = 0; i < 10; i++)
        {
            BitConverter.ToInt32(dataBuffer, offset);
            offset += size;
        }
        // The location is copied before the bounds are moved to the origin, so later steps still
        // see the original offset.
        PointF location = bounds.Location;
        if (location != PointF.Empty)
        {
            // A non-zero origin grows the bounds by one unit in each direction and moves them to
            // 0,0; bounds at (10,5) sized 200x100 become (0,0) sized 201x101.
            bounds.Width += 1;
            bounds.Height += 1;
            bounds.Location = Point.Empty;
        }
        // In template mode the frame is the metafile's own size, which gives a scale of 1;
        // otherwise the frame is the page bounds.
        SizeF frameSize = PageGraphics.IsTemplateMode() ? (SizeF)bounds.Size : PageGraphics.GetBounds().Size;

        // Bounds 200 wide on a 400-wide frame give scaleX 2; equal widths give exactly 1.
        float scaleX = frameSize.Width == bounds.Width ? 1f : frameSize.Width / bounds.Width;
        float scaleY = frameSize.Height + location.Y == bounds.Height ? 1f : frameSize.Height / bounds.Height;
        PointF origin = PointF.Empty;
        if (location != PointF.Empty)
        {
            // A negative X adds the location to the frame width before dividing; an X of -20 on a
            // 400-wide frame with bounds 201 wide gives 380/201.
            if (location.X < 0f)
                scaleX = frameSize.Width + location.X == bounds.Width ? 1f : (frameSize.Width + location.X) / bounds.Width;
            if (location.Y < 0f)
                scaleY = frameSize.Width + location.Y == bounds.Height ? 1f : (frameSize.Height + location.Y) / bounds.Height;
            // Shifts drawing by the negated location plus 2 units; a location of (10,5) gives an
            // origin of (-8,-3).
            origin = new PointF(-location.X + 2f, -location.Y + 2f);
        }
        // The frame transform is set only when neither coordinate is negative, but drawing begins
        // in either case.
        if (location.X >= 0f && location.Y >= 0f)
            PageGraphics.SetFrameTransform(origin, new SizeF(scaleX, scaleY));
        BeginDraw();
    }

    private void BeginDraw()
    {
        PageGraphics.BeginDraw();
    }

    private void EndDraw()
    {
        PageGraphics.EndDraw();
    }

    ///<summary>
    ///_Clear
    /// -read the color.
    /// -fill the color.
    /// </summary>
    /// <param name="dataBuffer"></param>
    private void _Clear(byte[] dataBuffer)
    {
        if (dataBuffer == null)
            throw new ArgumentNullException("dataBuffer");
        int offs = 0;
        Color color = ReadColor(dataBuffer, ref offs);
        // The color is decoded with ReadColor's byte order.
        PageGraphics.Clear(color);
    }

    private void _Save(byte[] dataBuffer)
    {
        if (dataBuffer == null)
            throw new ArgumentNullException("dataBuffer");
        // The record id keys the saved state in the object table so that _Restore can find it.
        int id = BitConverter.ToInt32(dataBuffer, 0);
        objectTable.AddObject(id, PageGraphics.Save());
    }

    private void _Restore(byte[] dataBuffer)
    {
        if (dataBuffer == null)
            throw new ArgumentNullException("dataBuffer");
        int id = BitConverter.ToInt32(dataBuffer, 0);
        // An id that is missing, or an entry of another type, yields null, which is passed to
        // Restore as it is.
        GraphicsState state = objectTable.TakeObject(id) as GraphicsState;
        PageGraphics.Restore(state);
    }

    private void _ResetTransform(byte[] dataBuffer)
    {
        if (dataBuffer == null)
            throw new ArgumentNullException("dataBuffer");
        PageGraphics.ResetTransform();
    }

    private void _BeginContainer_Empty(byte[] dataBuffer)
    {
        if (dataBuffer == null)
            throw new ArgumentNullException("dataBuffer");
        // The container is opened before the id is read; PeekInt32 reads the id without moving
        // offs.
        GraphicsContainer container = PageGraphics.BeginContainer();
        int offs = 0;
        // The id is the first Int32 of the data.
        int id = PeekInt32(dataBuffer, ref offs);
        objectTable.AddObject(id, container);
    }

    private void _BeginContainer(byte[] dataBuffer, int flags)
    {
        // Template mode skips containers entirely; _EndContainer makes the same check, so each
        // skipped begin is matched by a skipped end.
        if (PageGraphics.IsTemplateMode())
            return;
        if (dataBuffer == null)
            throw new ArgumentNullException("dataBuffer");
        int offs = 0;
        int size = ByteSizes.Single;
        // The destination rectangle comes first, then the source rectangle, both as Single-sized
        // values; the flags carry the unit.
        RectangleF destRect = ReadRectangle(dataBuffer, ref offs, size);
        RectangleF srcRect = ReadRectangle(dataBuffer, ref offs, size);
        GraphicsUnit unit = (GraphicsUnit)flags;
        GraphicsContainer container = PageGraphics.BeginContainer(destRect, srcRect, unit);
        // The id follows the two rectangles.
        int id = PeekInt32(dataBuffer, ref offs);
        objectTable.AddObject(id, container);
    }

    private void _EndContainer(byte[] dataBuffer)
    {
        if (PageGraphics.IsTemplateMode())
            return;
        if (dataBuffer == null)
            throw new ArgumentNullException("dataBuffer");
        int id = BitConverter.ToInt32(dataBuffer, 0);
        // Looks the container up by the id that BeginContainer stored; an id with no container
        // yields null.
        GraphicsContainer container = objectTable.TakeObject(id) as GraphicsContainer;
        PageGraphics.EndContainer(container);
    }

    private void _SetClipPath(byte[] dataBuffer, int flags)
    {
        if (dataBuffer == null)
            throw new ArgumentNullException("dataBuffer");
        // Bits 8 to 15 of the flags pick the CombineMode and bits 0 to 7 the path id; flags 0x0103
        // intersect the clip with path 3.
        CombineMode combineMode = GetCombineMode(flags);
        using (GraphicsPath path = objectTable.GetObject(ObjectData(flags)) as GraphicsPath)
        {
            // An id that is missing or does not hold a path leaves the clip unchanged.
            if (path != null)
                PageGraphics.SetClip(path, combineMode);
        }
    }

    private void _ResetClip(byte[] dataBuffer)
    {
        if (dataBuffer == null)
            throw new ArgumentNullException("dataBuffer");
        PageGraphics.ResetClip();
    }

    private void _OffsetClip(byte[] dataBuffer)
    {
        if (dataBuffer == null)
            throw new ArgumentNullException("dataBuffer");
        int offs = 0;
        int size = ByteSizes.Single;
        // Two Single-sized floats, dx and then dy.
        float dx = ReadFloat(dataBuffer, offs, size);
        offs += size;
        float dy = ReadFloat(dataBuffer, offs, size);
        offs += size;
        PageGraphics.OffsetClip(dx, dy);
    }

    private void _SetClipRegion(byte[] dataBuffer, int flags)
    {
        if (dataBuffer == null)
            throw new ArgumentNullException("dataBuffer");
        CombineMode combineMode = GetCombineMode(flags);
        // Ids that are missing or hold no region are skipped, and so are regions that are empty
        // when tested against the table's graphics, so an empty region never replaces the clip.
        Region region = objectTable.GetObject(ObjectData(flags)) as Region;
        if (region == null)
            return;
        if (region.IsEmpty(objectTable.GetGraphics()))
            return;
        PageGraphics.SetClip(region, combineMode);
    }

    private void _SetRenderingOrigin(byte[] dataBuffer)
    {
        if (dataBuffer == null)
            throw new ArgumentNullException("dataBuffer");
        int offs = 0;
        int size = ByteSizes.Int32;
        // Two Int32 values, x and then y.
        int x = BitConverter.ToInt32(dataBuffer, offs);
        offs += size;
        int y = BitConverter.ToInt32(dataBuffer, offs);
        Point origin = new Point(x, y);
        PageGraphics.SetRenderingOrigin(origin);
    }

    ///<summary>
    ///SetTextRenderingHint
    /// -read TextRenderingHint from flags
    /// </summary>
    ///<param name="flags"></param>
    private void SetTextRenderingHint(int flags)
    {
        // The flags value is cast straight to TextRenderingHint and set on the underlying
        // Graphics.
        TextRenderingHint hint = (TextRenderingHint)flags;
        PageGraphics.GetGraphics().TextRenderingHint = hint;
    }

    private void _SetClipRect(byte[] dataBuffer, int flags)
    {
        if (dataBuffer == null)
            throw new ArgumentNullException("dataBuffer");
        int offs = 0;
        int size = ByteSizes.Single;
        // The rectangle is always read as Single-sized values, whatever the compression bit says.
        RectangleF rect = ReadRectangle(dataBuffer, ref offs, size);
        CombineMode combineMode = GetCombineMode(flags);
        PageGraphics.SetClip(rect, combineMode);
    }

    private void _FillPath(byte[] dataBuffer, int flags)
    {
        if (dataBuffer == null)
            throw new ArgumentNullException("dataBuffer");
        // The path id is the low byte of the flags; the brush is read from the data whether or not
        // the path exists.
        GraphicsPath path = objectTable.GetObject(ObjectData(flags)) as GraphicsPath;
        int offs = 0;
        Brush brush = ReadBrush(dataBuffer, ref offs, flags);
        if (path == null)
            return;
        PageGraphics.FillPath(brush, path);
    }

    private void _FillRegion(byte[] dataBuffer, int flags)
    {
        if (dataBuffer == null)
            throw new ArgumentNullException("dataBuffer");
        int offs = 0;
        // The brush comes first in the data, and the region id is in the flags.
        Brush brush = ReadBrush(dataBuffer, ref offs, flags);
        Region region = objectTable.GetObject(ObjectData(flags)) as Region;
        if (region == null)
            return;
        PageGraphics.FillRegion(brush, region);
    }

    private void _DrawPath(byte[] dataBuffer, int flags)
    {
        if (dataBuffer == null)
            throw new ArgumentNullException("dataBuffer");
        // The pen id is the first Int32 of the data, while the path id is in the flags.
        int penId = BitConverter.ToInt32(dataBuffer, 0);
        Pen pen = objectTable.GetObject(penId) as Pen;
        GraphicsPath path = objectTable.GetObject(ObjectData(flags)) as GraphicsPath;
        if (pen == null)
            return;
        if (path == null)
            return;
        PageGraphics.DrawPath(pen, path);
    }

    private void _DrawImage(byte[] dataBuffer, int flags)
    {
        if (dataBuffer == null)
            throw new ArgumentNullException("dataBuffer");
        Image image = objectTable.GetObject(ObjectData(flags)) as Image;
        if (image == null)
            return;
        // Layout: image attributes id, unit, source rectangle as Single values, then the
        // destination rectangle, whose value size follows the compression bit.
        int offset = 0, size = ByteSizes.Int32;
        // the image attributes id is not used here
        offset += size;
        GraphicsUnit grphUnit = (GraphicsUnit)BitConverter.ToInt32(dataBuffer, offset);
        offset += size;
        size = ByteSizes.Single;
        RectangleF srcRect = ReadRectangle(dataBuffer, ref offset, size);
        size = BytesPerPoint(flags);
        RectangleF destRect = ReadRectangle(dataBuffer, ref offset, size);
        // Bitmaps other than PNG are re-encoded by GetStream and loaded again; a null stream means
        // the original image is drawn directly.
        MemoryStream memoryStream = GetStream(image);
        if (memoryStream == null)
        {
            PageGraphics.DrawImage(image, destRect, srcRect, grphUnit);
            return;
        }
        // The reloaded image and its stream are disposed right after drawing, so neither outlives
        // this record.
        Image readImg = Image.FromStream(memoryStream);
        PageGraphics.DrawImage(readImg, destRect, srcRect, grphUnit);
        readImg.Dispose();
        memoryStream.Dispose();
        readImg = null;
        memoryStream = null;
    }

    private void _DrawImagePoints(byte[] dataBuffer, int flags)
    {
        if (dataBuffer == null)
            throw new ArgumentNullException("dataBuffer");
        Image tmpImage = objectTable.GetObject(ObjectData(flags)) as Image;
        if (tmpImage == null)
            return;
        int offset = 0, size = ByteSizes.Int32;
        int attrId = BitConverter.ToInt32(dataBuffer, offset);
        offset += size;
        // A negative attributes id means no attributes; a non-negative id that is missing or holds
        // another type also yields null.
        ImageAttributes picAttrs = attrId >= 0 ? objectTable.GetObject(attrId) as ImageAttributes : null;
        GraphicsUnit unit = (GraphicsUnit)BitConverter.ToInt32(dataBuffer, offset);
        offset += size;
        size = ByteSizes.Single;
        RectangleF srcRect = ReadRectangle(dataBuffer, ref offset, size);
        // The point count follows the source rectangle.
        int count = BitConverter.ToInt32(dataBuffer, offset);
        offset += size;
        size = BytesPerPoint(flags);
        PointF[] tmpPointF = ReadPointFs(dataBuffer, ref offset, count, size);
        MemoryStream tmpStream = GetStream(tmpImage);
        if (tmpStream == null)
        {
            PageGraphics.DrawImage(tmpImage, tmpPointF, srcRect, unit, picAttrs);
            return;
        }
        Image newImg = Image.FromStream(tmpStream);
        PageGraphics.DrawImage(newImg, tmpPointF, srcRect, unit, picAttrs);
        newImg.Dispose();
        tmpStream.Dispose();
        newImg = null;
        tmpStream = null;
    }

    private void _DrawLines(byte[] dataBuffer, int flags)
    {
        if (dataBuffer == null)
            throw new ArgumentNullException("dataBuffer");
        // The pen id is in the low byte of the flags; without a pen nothing is read or drawn.
        Pen pen = objectTable.GetObject(ObjectData(flags)) as Pen;
        if (pen == null)
            return;
        int offs = 0, size = ByteSizes.Int32;
        int xlen = BitConverter.ToInt32(dataBuffer, offs);
        offs += size;
        size = BytesPerPoint(flags);
        // A count of 3 with the compression bit set reads three points, each made of two
        // Int16-sized values.
        PointF[] points = ReadPointFs(dataBuffer, ref offs, xlen, size);
        PageGraphics.DrawLines(pen, points);
    }

    private void _FillClosedCurve(byte[] dataBuffer, int flags)
    {
        // Bit 0x2000 of the flags selects Winding, otherwise Alternate.
        FillMode fillMode = GetFillMode(flags);
        int offs = 0;
        Brush brush = ReadBrush(dataBuffer, ref offs, flags);
        // The tension follows the brush, then come the point count and the points.
        float tension = ReadFloat(dataBuffer, offs, ByteSizes.Single);
        offs += ByteSizes.Single;
        int count = BitConverter.ToInt32(dataBuffer, offs);
        offs += ByteSizes.Int32;
        int size = BytesPerPoint(flags);
        PointF[] tmpPt = ReadPointFs(dataBuffer, ref offs, count, size);
        PageGraphics.FillClosedCurve(brush, tmpPt, fillMode, tension);
    }

    private void _DrawBeziers(byte[] dataBuffer, int flags)
    {
        if (dataBuffer == null)
            throw new ArgumentNullException("dataBuffer");
        Pen pen = objectTable.GetObject(ObjectData(flags)) as Pen;
        if (pen == null)
            return;
        int offset = 0, size = ByteSizes.Int32;
        int count = BitConverter.ToInt32(dataBuffer, offset);
        offset += size;
        size = BytesPerPoint(flags);
        PointF[] points = ReadPointFs(dataBuffer, ref offset, count, size);
        // The points are passed through unchanged; DrawBeziers splits them into segments.
        PageGraphics.DrawBeziers(pen, points);
    }

    private void _DrawClosedCurve(byte[] dataBuffer, int flags)
    {
        Pen pen = objectTable.GetObject(ObjectData(flags)) as Pen;
        int offs = 0;
        // The tension is read with an Int32-sized step, then the count and the points; the fill
        // mode is fixed at Winding.
        float tension = ReadFloat(dataBuffer, offs, ByteSizes.Int32);
        offs += ByteSizes.Int32;
        int count = BitConverter.ToInt32(dataBuffer, offs);
        offs += ByteSizes.Int32;
        PointF[] tmpBuffer = ReadPointFs(dataBuffer, ref offs, count, BytesPerPoint(flags));
        PdfFillMode fillMode = PdfFillMode.Winding;
        PageGraphics.DrawClosedCurve(pen, tmpBuffer, tension, fillMode);
    }

    private void _DrawCurve(byte[] dataBuffer, int flags)
    {
        if (dataBuffer == null)
            throw new ArgumentNullException("dataBuffer");
        // The pen is not checked for null here and goes to DrawCurve as found.
        Pen pen = objectTable.GetObject(ObjectData(flags)) as Pen;
        int offset = 0;
        float tension = ReadFloat(dataBuffer, offset, ByteSizes.Int32);
        offset += ByteSizes.Int32;
        // The second float gives the curve offset, cut to an int for DrawCurve; the third float is
        // read and thrown away.
        float curveOffset = ReadFloat(dataBuffer, offset, ByteSizes.Int32);
        offset += ByteSizes.Int32;
        ReadFloat(dataBuffer, offset, ByteSizes.Int32);
        offset += ByteSizes.Int32;
        int count = BitConverter.ToInt32(dataBuffer, offset);
        offset += ByteSizes.Int32;
        PointF[] points = ReadPointFs(dataBuffer, ref offset, count, BytesPerPoint(flags));
        PointF[] capPoints = null;
        // If ReadPen found a custom end cap on the last pen, its points go along with the curve.
        if (customEndCapPath != null)
            capPoints = customEndCapPath.PathPoints;
        PageGraphics.DrawCurve(pen, points, capPoints, (int)curveOffset, 1, tension);
    }

    private void _FillPie(byte[] dataBuffer, int flags)
    {
        if (dataBuffer == null)
            throw new ArgumentNullException("dataBuffer");
        int offset = 0;
        // Brush, start angle and sweep angle, then the rectangle, whose value size follows the
        // compression bit.
        Brush brush = ReadBrush(dataBuffer, ref offset, flags);
        int size = ByteSizes.Single;
        float startAngle = ReadFloat(dataBuffer, offset, size);
        offset += size;
        float sweepAngle = ReadFloat(dataBuffer, offset, size);
        offset += size;
        size = BytesPerPoint(flags);
        RectangleF rect = ReadRectangle(dataBuffer, ref offset, size);
        PageGraphics.FillPie(brush, rect.X, rect.Y,
                rect.Width, rect.Height, startAngle, sweepAngle);
    }

    private void _DrawPie(byte[] dataBuffer, int flags)
    {
        if (dataBuffer == null)
            throw new ArgumentNullException("dataBuffer");
        Pen pen = objectTable.GetObject(ObjectData(flags)) as Pen;
        if (pen == null)
            return;
        int offset = 0;
        int size = ByteSizes.Single;
        // Unlike _FillPie there is no brush field here, so the angles come first.
        float startAngle = ReadFloat(dataBuffer, offset, size);
        offset += size;
        float sweepAngle = ReadFloat(dataBuffer, offset, size);
        offset += size;
        size = BytesPerPoint(flags);
        RectangleF rect = ReadRectangle(dataBuffer, ref offset, size);
        PageGraphics.DrawPie(pen, rect, startAngle, sweepAngle);
    }

    private void _DrawArc(byte[] dataBuffer, int flags)
    {
        if (dataBuffer == null)
            throw new ArgumentNullException("dataBuffer");
        Pen pen = objectTable.GetObject(ObjectData(flags)) as Pen;
        if (pen == null)
            return;
        int offs = 0;
        int size = ByteSizes.Single;
        float startAngle = ReadFloat(dataBuffer, offs, size);
        offs += size;
        float sweepAngle = ReadFloat(dataBuffer, offs, size);
        offs += size;
        size = BytesPerPoint(flags);
        RectangleF rect = ReadRectangle(dataBuffer, ref offs, size);
        PageGraphics.DrawArc(pen, rect, startAngle, sweepAngle);
    }

    private void _FillEllipse(byte[] dataBuffer, int flags)
    {
        if (dataBuffer == null)
            throw new ArgumentNullException("dataBuffer");
        int offs = 0;
        // The rectangle follows the brush directly; its value size follows the compression bit.
        Brush brush = ReadBrush(dataBuffer, ref offs, flags);
        int size = BytesPerPoint(flags);
        RectangleF rect = ReadRectangle(dataBuffer, ref offs, size);
        PageGraphics.FillEllipse(brush, rect);
    }

    private void _DrawEllipse(byte[] dataBuffer, int flags)
    {
        if (dataBuffer == null)
            throw new ArgumentNullException("dataBuffer");
        Pen pen = objectTable.GetObject(ObjectData(flags)) as Pen;
        if (pen == null)
            return;
        int offs = 0;
        int size = BytesPerPoint(flags);
        RectangleF rect = ReadRectangle(dataBuffer, ref offs, size);
        PageGraphics.DrawEllipse(pen, rect);
    }

    private void _FillPolygon(byte[] dataBuffer, int flags)
    {
        if (dataBuffer == null)
            throw new ArgumentNullException("dataBuffer");
        int offs = 0;
        // Brush, count, then the points.
        Brush brush = ReadBrush(dataBuffer, ref offs, flags);
        int size = ByteSizes.Int32;
        int count = BitConverter.ToInt32(dataBuffer, offs);
        offs += size;
        size = BytesPerPoint(flags);
        PointF[] pointFs = ReadPointFs(dataBuffer, ref offs, count, size);
        PageGraphics.FillPolygon(brush, pointFs);
    }

    private void _FillRects(byte[] dataBuffer, int flags)
    {
        if (dataBuffer == null)
            throw new ArgumentNullException("dataBuffer");
        int offs = 0;
        Brush brush = ReadBrush(dataBuffer, ref offs, flags);
        int size = ByteSizes.Int32;
        int count = BitConverter.ToInt32(dataBuffer, offs);
        offs += size;
        size = BytesPerPoint(flags);
        // Each rectangle is four values, so the count is checked against four times the value size
        // before the array is allocated.
        CheckCount(dataBuffer, offs, count, size * 4);
        RectangleF[] rects = new RectangleF[count];
        for (int i = 0; i < count; i++)
        {
            rects[i] = ReadRectangle(dataBuffer, ref offs, size);
        }
        // While canRead is true, a record is skipped and canRead cleared when the brush is not a
        // SolidBrush or any of its R, G or B channels is 255. A solid (255,0,0) brush skips the
        // first such record, and every later FillRects record is drawn.
        if (canRead)
        {
            SolidBrush solidBrush = brush as SolidBrush;
            if (solidBrush == null || solidBrush.Color.R == 255 ||
                solidBrush.Color.G == 255 || solidBrush.Color.B == 255)
            {
                canRead = false;
                return;
            }
        }
        PageGraphics.FillRectangles(brush, rects);
    }

    private void _DrawRect(byte[] dataBuffer, int flags)
    {
        if (dataBuffer == null)
            throw new ArgumentNullException("dataBuffer");
        Pen pen = objectTable.GetObject(ObjectData(flags)) as Pen;
        if (pen == null)
            return;
        int offs = 0;
        int size = ByteSizes.Int32;
        int count = BitConverter.ToInt32(dataBuffer, offs);
        offs += size;
        size = BytesPerPoint(flags);
        // The same bound check as in _FillRects runs before the array is allocated.
        CheckCount(dataBuffer, offs, count, size * 4);
        RectangleF[] rects = new RectangleF[count];
        for (int i = 0; i < count; i++)
        {
            rects[i] = ReadRectangle(dataBuffer, ref offs, size);
        }
        PageGraphics.DrawRectangles(pen, rects);
    }

    ///<summary>
    ///_DrawString
    /// -read the font, the brush and the StringFormat.
    /// -read the layout rectangle and the string.
    /// -draw the string.
    ///</summary>
    /// <param name="dataBuffer"></param>
    /// <param name="flags"></param>
    private void _DrawString(byte[] dataBuffer, int flags)
    {
        if (dataBuffer == null)
            throw new ArgumentNullException("dataBuffer");
        int offset = 0;
        int size = ByteSizes.Single;
        // Set for strings containing Devanagari, which are filled as glyph outlines instead of
        // drawn as text.
        bool useGraphicsPath = false;
        bool dataFlag;
        // Fallback family name, used when the record's font is replaced.
        String text = "Microsoft Sans Serif";

        Font font = objectTable.GetFont(ObjectData(flags));
        // dataFlag is true when the brush was created here from an inline color and must be
        // disposed at the end; table brushes are left alone.
        Brush brush = ReadBrush(dataBuffer, ref offset, flags, out dataFlag);
        PageGraphics.SetFontIsWatermark(false);
        int formatId = BitConverter.ToInt32(dataBuffer, offset);
        offset += ByteSizes.Int32;
        // A negative id means no StringFormat.
        StringFormat formats = formatId >= 0 ? objectTable.GetObject(formatId) as StringFormat : null;
        int length = BitConverter.ToInt32(dataBuffer, offset);
        offset += ByteSizes.Int32;
        RectangleF layoutRectF = ReadRectangle(dataBuffer, ref offset, size);
        // The length counts UTF-16 characters, so twice as many bytes are decoded, starting right
        // after the layout rectangle.
        char[] chs = Encoding.Unicode.GetChars(dataBuffer, offset, length * 2);
        string str = new string(chs);

        if (FileSpecValue.ContainsNonAscii(str))
        {
            PdfFontBase pdfFont = new PdfTrueTypeFont(font);
            // GetLineInFont tells whether the TrueType font can render the string; a substitute is
            // considered only when it cannot.
            if (!pdfFont.GetLineInFont(str))
            {
                // Right-to-left text switches to the fallback family at the same size and style,
                // and the layout rectangle is shifted by the difference in ascent.
                if (formats != null &&
                    (formats.FormatFlags & StringFormatFlags.DirectionRightToLeft) != 0)
                {
                    Font RenderFont = font.Clone() as Font;
                    font = new Font(text, font.Size, font.Style);
                    UpdateRectangle(RenderFont, font, ref layoutRectF);
                    RenderFont.Dispose();
                    RenderFont = null;
                }
                else if (font.Name.ToLower().Equals(text))
                {
                    // Watermark fonts are tried by name plus style suffix, then by the bare name;
                    // the fallback family is used only if both lookups miss.
                    string fontName = font.OriginalFontName.ToLowerInvariant();
                    string fontKey = string.Concat(fontName, PageGraphics.GetFontSuffixByFontStyle(font.Style));
                    if (!TryUseWatermarkFont(ref font, fontKey) && !TryUseWatermarkFont(ref font, fontName))
                    {
                        Font srcFont = font.Clone() as Font;
                        font = new Font(text, font.Size, font.Style);
                        UpdateRectangle(srcFont, font, ref layoutRectF);
                        srcFont.Dispose();
                        srcFont = null;
                    }
                }
            }
            useGraphicsPath = ContainsDevanagari(str);
        }

        // The same name check and watermark lookup run for every string, not only for non-ASCII
        // ones.
        if (font.Name.ToLower().Equals(text))
        {
            string fontName = font.OriginalFontName.ToLowerInvariant();
            string fontKey = string.Concat(fontName, PageGraphics.GetFontSuffixByFontStyle(font.Style));
            if (!TryUseWatermarkFont(ref font, fontKey) && !TryUseWatermarkFont(ref font, fontName))
            {
                // The original font is kept in grpF for measuring, and the using block disposes
                // it.
                using (Font grpF = font.Clone() as Font)
                {
                    font = new Font(text, font.Size, font.Style);
                    UpdateRectangle(grpF, font, ref layoutRectF);
                    SizeF grpSize = MeasureString(str, grpF, null);
                    SizeF actSize = MeasureString(str, font, null);
                    // For bold text, when the replacement font is more than 0.75 wider than the
                    // original, the size drops by 0.01 per step until the difference falls below
                    // 0.75; a 12-point font first tries 11.99, then 11.98, and so on.
                    if ((font.Style & FontStyle.Bold) == FontStyle.Bold &&
                        actSize.Width - grpSize.Width > 0.75)
                    {
                        float tmpFontsize = font.Size;
                        while (actSize.Width - grpSize.Width >= 0.75)
                        {
                            tmpFontsize -= 0.01f;
                            font = new Font(font.Name, tmpFontsize, font.Style);
                            actSize = MeasureString(str, font, null);
                        }
                    }
                }
            }
        }

        // Order of choice: outline fill for Devanagari, then DrawString with the record's format,
        // then DrawString without one. A NaN in the layout rectangle skips both DrawString
        // branches.
        if (useGraphicsPath)
        {
            GraphicsPath grpFont = new GraphicsPath();
            grpFont.AddString(str, font.FontFamily, (int)font.Style, font.Size, layoutRectF, formats);
            PageGraphics.FillPath(brush, grpFont);
            grpFont.Dispose();
        }
        else if (formats != null && font != null && ValidRect(layoutRectF))
        {
            PageGraphics.DrawString(str, font, brush, layoutRectF, formats);
        }
        else if (font != null && ValidRect(layoutRectF))
        {
            // For a zero-size layout with the fallback family, the font grows in 0.5-point steps.
            // offset1 is computed once, so the loop compares the starting font's Height with the
            // TrueType-measured height and stops once the measured height reaches it.
            if (layoutRectF.Width == 0f && layoutRectF.Height == 0f &&
                font.Name.ToLower().Equals(text))
            {
                using (Bitmap emptyBitMap = new Bitmap(1, 1))
                using (Graphics emptyGraph = Graphics.FromImage(emptyBitMap))
                {
                    SizeF ActStrSize = emptyGraph.MeasureString(str, font);
                    SizeF newStrSize = new PdfTrueTypeFont(font).MeasureString(str);
                    float offset1 = ActStrSize.Height - font.Height;
                    while (ActStrSize.Height - offset1 > newStrSize.Height)
                    {
                        float tempFontSize = font.Size + 0.5f;
                        font = new Font(font.Name, tempFontSize, font.Style);
                        newStrSize = new PdfTrueTypeFont(font).MeasureString(str);
                    }
                }
            }
            PageGraphics.DrawString(str, font, brush, layoutRectF);
        }

        // Only brushes built here from an inline color are disposed; shared table brushes stay in
        // the table.
        if (dataFlag)
        {
            brush.Dispose();
            brush = null;
        }
    }

    private bool TryUseWatermarkFont(ref Font font, string key)
    {
        // Returns false when there are no watermark fonts or none for the key. Otherwise it
        // replaces font with the first family of the cached collection at the same size and style,
        // and marks the page font as a watermark.
        if (PageGraphics.WatermarkFonts().Count <= 0)
            return false;
        if (!PageGraphics.WatermarkFonts().ContainsKey(key))
            return false;
        CachedFontEntry wmf = PageGraphics.WatermarkFonts()[key];
        PrivateFontCollection tmpFonts = wmf.GetCollection();
        font = new Font(tmpFonts.Families[0], font.Size, font.Style);
        PageGraphics.SetFontIsWatermark(true);
        return true;
    }

    internal SizeF MeasureString(string text, Font font, StringFormat format)
    {
        bool ownsFormat;
        CharacterRange[] ranges;
        RectangleF bounds;
        if (text == null)
            return SizeF.Empty;
        if (text.Length == 0)
            return SizeF.Empty;
        ownsFormat = false;
        // One range covers the whole string, so regions[0] gives the bounds of all the text.
        ranges = new CharacterRange[] { new CharacterRange(0, text.Length) };
        bounds = default(RectangleF);
        // A null format is replaced by a typographic one that is disposed at the end; a format
        // passed in by the caller is kept, but its measurable ranges are overwritten.
        if (format == null)
        {
            ownsFormat = true;
            format = GetStringFormat();
        }
        format.SetMeasurableCharacterRanges(ranges);
        using (Bitmap emptyBitMap = new Bitmap(1, 1))
        {
            // Text is measured on a 1x1 bitmap at 96 DPI, in points, so the result does not depend
            // on the screen.
            emptyBitMap.SetResolution(96.0f, 96.0f);
            using (Graphics emptyGraph = Graphics.FromImage(emptyBitMap))
            {
                emptyGraph.PageUnit = GraphicsUnit.Point;
                // The layout rectangle is int.MaxValue on each side, so the text never wraps while
                // it is measured.
                Region[] regions =
                    emptyGraph.MeasureCharacterRanges(text, font,
                    new RectangleF(0, 0, int.MaxValue, int.MaxValue), format);
                bounds = regions[0].GetBounds(emptyGraph);
                // The left offset is added twice, once for each side; an X of 1.5 with a width of
                // 50 gives 53.
                bounds.Width += 2F * bounds.X;
                regions[0].Dispose();
                regions = null;
            }
        }
        if (ownsFormat)
        {
            format.Dispose();
            format = null;
        }
        return bounds.Size;
    }

    private StringFormat GetStringFormat()
    {
        // Typographic defaults, plus trailing spaces measured and no clipping, so trailing blanks
        // count toward the width.
        StringFormat format = new StringFormat(StringFormat.GenericTypographic);
        format.FormatFlags |= StringFormatFlags.MeasureTrailingSpaces;
        format.FormatFlags |= StringFormatFlags.NoClip;
        format.Trimming = StringTrimming.Word;
        return format;
    }

    private void UpdateRectangle(Font RenderFont, Font NewFont, ref RectangleF layoutFormat)
    {
        PdfFontBase font, renderFont;
        font = new PdfTrueTypeFont(RenderFont);
        renderFont = new PdfTrueTypeFont(NewFont);
        // Moves the rectangle by the old font's ascent minus the new font's ascent, each scaled
        // from font units to the font height, so the swapped font keeps the original text's
        // baseline.
        layoutFormat.Y += font.Height * (font.Metrics.ascent / font.Metrics.unitsPerEm) -
                       renderFont.Height * (renderFont.Metrics.ascent / renderFont.Metrics.unitsPerEm);
        font = null;
        renderFont = null;
    }

    private void _DrawDriverString(byte[] dataBuffer, int flags)
    {
        // There is no null check on dataBuffer here; the brush comes first in the data.
        Font font = objectTable.GetFont(ObjectData(flags));
        int offs = 0;
        int size = ByteSizes.Single;
        bool dataFlag;
        Brush brush = ReadBrush(dataBuffer, ref offs, flags, out dataFlag);
        // options and matrix presence are not used
        offs += ByteSizes.Int32;
        offs += ByteSizes.Int32;
        // length is the glyph count, and the same number of points follows the characters.
        int length = BitConverter.ToInt32(dataBuffer, offs);
        offs += ByteSizes.Int32;
        char[] chs = Encoding.Unicode.GetChars(dataBuffer, offs, length * 2);
        offs += length * 2;
        foreach (char ch in chs)
        {
            PointF point = ReadPoint(dataBuffer, ref offs, size);
            // Each character is drawn on its own in a zero-size rectangle, whose top is the
            // record's point raised by the font's size in points.
            RectangleF rect = new RectangleF(point.X, point.Y - font.SizeInPoints, 0f, 0f);
            PageGraphics.DrawString(ch.ToString(), font, brush, rect);
        }
        if (dataFlag)
        {
            brush.Dispose();
            brush = null;
        }
    }

    private void _SetWorldTransform(byte[] dataBuffer)
    {
        int offs = 0;
        int size = ByteSizes.Single;
        // Six Single-sized elements replace the world transform outright.
        Matrix matrix = ReadTransform(dataBuffer, ref offs, size);
        PageGraphics.SetTransform(matrix);
    }

    private void _TransformOffset(byte[] dataBuffer, int flags)
    {
        if (dataBuffer == null)
            throw new ArgumentNullException("dataBuffer");
        int offset = 0, size = ByteSizes.Single;
        float dx = ReadFloat(dataBuffer, offset, size);
        offset += size;
        float dy = ReadFloat(dataBuffer, offset, size);
        offset += size;
        // Bit 0x2000 of the flags chooses Append, otherwise Prepend.
        MatrixOrder order = GetOrder(flags);
        PageGraphics.TranslateTransform(dx, dy, order);
    }

    ///<summary>
    ///_MultiplyTransform
    ///-read the matrix from the dataBuffer.
    ///-read the Order from the method GetOrder.
    ///-multiply the world transform.
    ///</summary>
    ///<param name="dataBuffer"></param>
    private void _MultiplyTransform(byte[] dataBuffer, int flags)
    {
        if (dataBuffer == null)
            throw new ArgumentNullException("dataBuffer");
        int offs = 0;
        int size = ByteSizes.Single;
        // The matrix is multiplied into the current world transform instead of replacing it.
        Matrix matrix = ReadTransform(dataBuffer, ref offs, size);
        MatrixOrder order = GetOrder(flags);
        PageGraphics.MultiplyTransform(matrix, order);
    }

    ///<summary>
    ///_RotateTransform
    ///-read angle.
    ///-read the order.
    ///-rotate the world transformation.
    ///</summary>
    ///<param name="dataBuffer"></param>
    ///<param name="flags"></param>
    private void _RotateTransform(byte[] dataBuffer, int flags)
    {
        if (dataBuffer == null)
            throw new ArgumentNullException("dataBuffer");
        int offset = 0, size = ByteSizes.Single;
        // A single Single-sized angle.
        float angle = ReadFloat(dataBuffer, offset, size);
        MatrixOrder order = GetOrder(flags);
        PageGraphics.RotateTransform(angle, order);
    }

    ///<summary>
    ///_ScaleTransform
    /// -read sx and sy.
    /// -read the order.
    /// -scale the world transformation
    ///</summary>
    /// <param name="dataBuffer"></param>
    /// <param name="flags"></param>
    private void _ScaleTransform(byte[] dataBuffer, int flags)
    {
        if (dataBuffer == null)
            throw new ArgumentNullException("dataBuffer");
        int offset = 0, size = ByteSizes.Single;
        // sx and then sy, each Single-sized.
        float sx = ReadFloat(dataBuffer, offset, size);
        offset += size;
        float sy = ReadFloat(dataBuffer, offset, size);
        offset += size;
        MatrixOrder order = GetOrder(flags);
        PageGraphics.ScaleTransform(sx, sy, order);
    }

    private void _Object(byte[] dataBuffer, int flags)
    {
        if (dataBuffer == null)
            throw new ArgumentNullException("dataBuffer");
        // The high byte of the flags names the object type and the low byte the table id; flags
        // 0x0204 give type value 0x0200 and id 4.
        Metafiles.ObjectType objectType = (Metafiles.ObjectType)(flags & 0xFF00);
        int id = ObjectData(flags);
        int offs = 0;
        object obj = null;
        switch (objectType)
        {
            case Metafiles.ObjectType.Brush:
                obj = ReadBrush(dataBuffer, ref offs);
                break;
            case Metafiles.ObjectType.Pen:
                obj = ReadPen(dataBuffer, ref offs);
                break;
            case Metafiles.ObjectType.Path:
                obj = ReadGraphicsPath(dataBuffer, ref offs);
                break;
            case Metafiles.ObjectType.Region:
                obj = ReadRegion(dataBuffer, ref offs);
                break;
            case Metafiles.ObjectType.Image:
                obj = ReadImage(dataBuffer, ref offs);
                break;
            case Metafiles.ObjectType.Font:
                obj = ReadFont(dataBuffer, ref offs);
                break;
            case Metafiles.ObjectType.StringFormat:
                obj = ReadStringFormat(dataBuffer, ref offs);
                break;
            default:
                break;
        }
        // Unknown types, or readers that return null, leave any earlier object with this id in
        // place.
        if (obj == null)
            return;
        objectTable.SetObject(id, obj);
    }

    #endregion Private Routines

    #region Private Methods

    private int ObjectData(int flags)
    {
        // The low byte of the flags is an object id from 0 to 255.
        return flags & 0xFF;
    }

    private bool IsBrushColor(int flags)
    {
        // Bit 0x8000 means the brush field holds an inline color instead of a brush id.
        return (flags & 0x8000) > 0;
    }

    private FillMode GetFillMode(int flags)
    {
        if ((flags & 0x2000) != 0)
            return FillMode.Winding;
        return FillMode.Alternate;
    }

    private int BytesPerPoint(int flags)
    {
        // Bit 0x4000 means coordinates are stored as Int16-sized values instead of Single-sized
        // ones.
        if ((flags & 0x4000) != 0)
            return ByteSizes.Int16;
        return ByteSizes.Single;
    }

    ///<summary>
    ///ReadColor
    /// -read color.
    /// </summary>
    /// <param name="dataBuffer"></param>
    /// <param name="offs"></param>
    /// <return>Color </return>
    private Color ReadColor(byte[] dataBuffer, ref int offs)
    {
        byte a, r, g, b;
        if (dataBuffer == null)
            throw new ArgumentNullException("dataBuffer");
        // Bytes are read in stored order. Color.FromArgb takes the fourth byte as alpha, the third
        // as red, the second as green and the first as blue, so bytes 10,20,30,255 give an opaque
        // color with R=30, G=20 and B=10.
        a = dataBuffer[offs];
        offs++;
        r = dataBuffer[offs];
        offs++;
        g = dataBuffer[offs];
        offs++;
        b = dataBuffer[offs];
        offs++;
        return Color.FromArgb(b, g, r, a);
    }

    private int PeekInt32(byte[] dataBuffer, ref int offs)
    {
        // Reads an Int32 at offs but does not move it forward, despite the ref parameter.
        return BitConverter.ToInt32(dataBuffer, offs);
    }

    ///<summary>
    ///ReadTransform
    /// -read the six matrix elements.
    /// </summary>
    /// <param name="dataBuffer"></param>
    /// <param name="offs"></param>
    /// <param name="length"></param>
    /// <return>Matrix</return>
    private Matrix ReadTransform(byte[] dataBuffer, ref int offs, int length)
    {
        float[] xForm;
        int i;
        float xitem;
        if (dataBuffer == null)
            throw new ArgumentNullException("dataBuffer");
        xForm = new float[6];
        // The elements m11, m12, m21, m22, dx and dy come in stored order, each length bytes wide.
        for (i = 0; i < xForm.Length; i++)
        {
            xitem = ReadFloat(dataBuffer, offs, length);
            offs += length;
            xForm[i] = xitem;
        }
        Matrix matrix = new Matrix(xForm[0], xForm[1],
                                   xForm[2], xForm[3], xForm[4], xForm[5]);
        return matrix;
    }

    ///<summary>
    ///GetCombineMode
    /// -read the combine mode
    ///</summary>
    ///<param name="flags"></param>
    ///<return>CombineMode</return>
    private CombineMode GetCombineMode(int flags)
    {
        // Bits 8 to 15 are cast to CombineMode: 0 Replace, 1 Intersect, 2 Union, 3 Xor, 4 Exclude,
        // 5 Complement.
        int value = (flags >> 8) & 0xff;
        CombineMode combineMode = (CombineMode)value;
        return combineMode;
    }

    ///<summary>
    ///GetOrder
    ///-read the Order
    ///</summary>
    ///<param name="flags"></param> 
    ///<return>MatrixOrder</return>
    private MatrixOrder GetOrder(int flags)
    {
        // Bit 0x2000 selects Append.
        if ((flags & 0x2000) != 0)
            return MatrixOrder.Append;

        return MatrixOrder.Prepend;
    }

    ///<summary>
    ///ReadFloatArray
    /// -read the count.
    /// -read float[]
    ///</summary>
    ///<param name="dataBuffer"></param>
    ///<param name="offs"></param>
    ///<param name="length"></param>
    ///<return>float[]</return>
    private float[] ReadFloatArray(byte[] dataBuffer, ref int offs, int length)
    {
        if (dataBuffer == null)
            throw new ArgumentNullException("dataBuffer");
        int size = BitConverter.ToInt32(dataBuffer, offs);
        offs += ByteSizes.Int32;
        // The count is checked against the remaining bytes before allocation, so a negative or
        // oversized count throws.
        CheckCount(dataBuffer, offs, size, length);
        float[] sizeArray = new float[size];
        for (int i = 0; i < size; i++)
        {
            float a = ReadFloat(dataBuffer, offs, length);
            offs += length;
            sizeArray[i] = a;
        }
        return sizeArray;
    }

    private Rectangle ReadRectangle(byte[] dataBuffer, ref int offs)
    {
        // Integer variant used only by the EMF header: four Int32 values for x, y, width and
        // height.
        int size = ByteSizes.Int32;
        int x = BitConverter.ToInt32(dataBuffer, offs);
        offs += size;
        int y = BitConverter.ToInt32(dataBuffer, offs);
        offs += size;
        int width = BitConverter.ToInt32(dataBuffer, offs);
        offs += size;
        int height = BitConverter.ToInt32(dataBuffer, offs);
        offs += size;
        Rectangle rect = new Rectangle(x, y, width, height);
        return rect;
    }

    ///<summary>
    ///ReadRectangle
    /// -read x, y, width and height.
    /// -increase by length.
    ///</summary>
    /// <param name="dataBuffer"></param>
    /// <param name="offs"></param>
    /// <param name="length"></param>
    /// <returns>RectangleF frectang</returns>
    private RectangleF ReadRectangle(byte[] dataBuffer, ref int offs, int length)
    {
        float rectx, recty, rectwidth, rectheight;
        if (dataBuffer == null)
            throw new ArgumentNullException("dataBuffer");
        // Each of the four values moves offs forward by length, so the caller picks the stored
        // value size.
        rectx = ReadFloat(dataBuffer, offs, length);
        offs += length;
        recty = ReadFloat(dataBuffer, offs, length);
        offs += length;
        rectwidth = ReadFloat(dataBuffer, offs, length);
        offs += length;
        rectheight = ReadFloat(dataBuffer, offs, length);
        offs += length;
        RectangleF frectang = new RectangleF(rectx, recty, rectwidth, rectheight);
        return frectang;
    }

    ///<summary>
    ///ReadPoint
    /// -read x and y.
    ///</summary>
    /// <param name="dataBuffer"></param>
    /// <param name="offs"></param>
    /// <param name="length"></param>
    /// <return> Point</return>
    private PointF ReadPoint(byte[] dataBuffer, ref int offs, int length)
    {
        // x and then y, each length bytes wide.
        float x = ReadFloat(dataBuffer, offs, length);
        offs += length;
        float y = ReadFloat(dataBuffer, offs, length);
        offs += length;
        PointF point = new PointF(x, y);
        return point;
    }

    ///<summary>ReadPointFs 
    /// -read count points.
    /// -increase by length.
    ///</summary>
    /// <param name="dataBuffer"></param>
    /// <param name="offs"></param>
    /// <param name="count"></param>
    /// <param name="length"></param>
    /// <returns>PointF[] points</returns>
    private PointF[] ReadPointFs(byte[] dataBuffer, ref int offs, int count, int length)
    {
        PointF[] pointFs;
        int j;
        // Each point is two values, so the count is checked against twice the value size before
        // the array is allocated.
        CheckCount(dataBuffer, offs, count, length * 2);
        pointFs = new PointF[count];
        for (j = 0; j < count; j++)
        {
            pointFs[j] = ReadPoint(dataBuffer, ref offs, length);
        }
        return pointFs;
    }

    private Brush ReadBrush(byte[] dataBuffer, ref int offs, int flags)
    {
        Brush brush = null;
        // With bit 0x8000 set, the brush is an inline color turned into a new SolidBrush;
        // otherwise the Int32 id is looked up in the table.
        if (IsBrushColor(flags))
        {
            Color color = ReadColor(dataBuffer, ref offs);
            brush = new SolidBrush(color);
        }
        else
        {
            int id = BitConverter.ToInt32(dataBuffer, offs);
            offs += ByteSizes.Int32;
            brush = objectTable.GetBrush(id);
        }
        return brush;
    }

    private Brush ReadBrush(byte[] dataBuffer, ref int offs, int flags, out bool idsFlag)
    {
        // Same as the three-argument overload, but idsFlag reports whether the brush was created
        // here, so the caller knows to dispose it.
        Brush brush = null;
        if (IsBrushColor(flags))
        {
            Color color = ReadColor(dataBuffer, ref offs);
            brush = new SolidBrush(color);
            idsFlag = true;
        }
        else
        {
            int id = BitConverter.ToInt32(dataBuffer, offs);
            offs += ByteSizes.Int32;
            brush = objectTable.GetBrush(id);
            idsFlag = false;
        }
        return brush;
    }

    ///<summary>
    ///-read object brush from the dataBuffer
    ///</summary>
    /// <param name="dataBuffer"></param>
    /// <param name="offs"></param>
    /// <return>Brush</return>
    private Brush ReadBrush(byte[] dataBuffer, ref int offs)
    {
        Brush brush = null;
        Color color;
        // Skips a leading Int32, then reads the brush type; unknown types yield null.
        offs += ByteSizes.Int32;
        Metafiles.BrushType type = (Metafiles.BrushType)BitConverter.ToInt32(dataBuffer, offs);
        offs += ByteSizes.Int32;
        switch (type)
        {
            case Metafiles.BrushType.SolidBrush:
                color = ReadColor(dataBuffer, ref offs);
                brush = new SolidBrush(color);
                break;
            case Metafiles.BrushType.HatchBrush:
                brush = ReadHatchBrush(dataBuffer, ref offs);
                break;
            case Metafiles.BrushType.TextureBrush:
                brush = ReadTextureBrush(dataBuffer, ref offs);
                break;
            case Metafiles.BrushType.PathGradientBrush:
                brush = ReadPathGradientBrush(dataBuffer, ref offs);
                break;
            case Metafiles.BrushType.LienarGradientBrush:
                brush = ReadLinearGradientBrush(dataBuffer, ref offs);
                break;
            default:
                break;
        }
        return brush;
    }

    ///<summary>
    ///ReadFont
    /// -read size, unit, style and name.
    /// -build the font
    ///</summary>
    /// <param name="dataBuffer"></param>
    /// <param name="offs"></param>
    /// <return>Font</return>
    private Font ReadFont(byte[] dataBuffer, ref int offs)
    {
        if (dataBuffer == null)
            throw new ArgumentNullException("dataBuffer");
        // Skips a leading Int32. The em size is then divided by the page's DPI scale, so 24 at a
        // DPI scale of 2 becomes 12.
        offs += ByteSizes.Int32;
        int length = ByteSizes.Single;
        float fontSize = ReadFloat(dataBuffer, offs, length);
        offs += length;
        fontSize /= PageGraphics.GetDpiScale();
        int unit = BitConverter.ToInt32(dataBuffer, offs);
        offs += ByteSizes.Int32;
        GraphicsUnit grphUnit = (GraphicsUnit)unit;
        int style = BitConverter.ToInt32(dataBuffer, offs);
        offs += ByteSizes.Int32;
        FontStyle fontStyle = (FontStyle)style;
        // One Int32 after the style is skipped before the name length.
        offs += ByteSizes.Int32;
        int fontlen = BitConverter.ToInt32(dataBuffer, offs);
        offs += ByteSizes.Int32;
        // The name length is in UTF-16 characters, so twice as many bytes are decoded.
        int fontLen16 = fontlen << 1;
        char[] chs = Encoding.Unicode.GetChars(dataBuffer, offs, fontLen16);

        offs += fontLen16;
        string fontName = new string(chs);
        return new Font(fontName, fontSize,
                            fontStyle, grphUnit);
    }

    ///<summary>
    ///ReadStringFormat
    /// -read flags
    /// -read alignment
    /// -read Linealignment
    /// -read DigSubst
    /// -read DigitLang
    /// -read FirstTabOffset
    /// -read HotkeyPrefix
    /// -read Trimming
    /// -read the tab stops and the character ranges
    ///</summary>
    /// <param name="dataBuffer"></param>
    /// <param name="offs"></param>
    /// <return>StringFormat</return>
    private StringFormat ReadStringFormat(byte[] dataBuffer, ref int offs)
    {
        StringFormat formats = null;
        float firstTabOffset;
        int digitLang, count, length, value, rangeBeg, rangeEnd, i;
        StringFormatFlags fValue;
        StringAlignment alignment, lineAlignment;
        StringDigitSubstitute digsub;
        HotkeyPrefix hotkeyPrefix;
        StringTrimming trimming;
        float[] tablist;
        CharacterRange[] chrRange;

        if (dataBuffer == null)
            throw new ArgumentNullException("dataBuffer");
        // Skips a leading Int32, reads the flags, then skips the Int32 that follows them.
        offs += ByteSizes.Int32;
        int size = ByteSizes.Int32;
        value = BitConverter.ToInt32(dataBuffer, offs);
        offs += size;
        fValue = (StringFormatFlags)value;
        formats = new StringFormat(fValue);
        offs += size;
        value = BitConverter.ToInt32(dataBuffer, offs);
        offs += size;
        alignment = (StringAlignment)value;
        formats.Alignment = alignment;
        value = BitConverter.ToInt32(dataBuffer, offs);
        offs += size;
        lineAlignment = (StringAlignment)value;
        formats.LineAlignment = lineAlignment;
        value = BitConverter.ToInt32(dataBuffer, offs);
        offs += size;
        digsub = (StringDigitSubstitute)value;
        // Only the low 16 bits of this field are used as the digit language.
        digitLang = BitConverter.ToInt32(dataBuffer, offs) & 65535;
        offs += size;
        formats.SetDigitSubstitution(digitLang, digsub);
        firstTabOffset = BitConverter.ToSingle(dataBuffer, offs);
        offs += ByteSizes.Single;
        value = BitConverter.ToInt32(dataBuffer, offs);
        offs += size;
        hotkeyPrefix = (HotkeyPrefix)value;
        formats.HotkeyPrefix = hotkeyPrefix;
        // Twelve bytes between the hotkey prefix and the trimming value are skipped.
        offs += 12;
        value = BitConverter.ToInt32(dataBuffer, offs);
        offs += size;
        trimming = (StringTrimming)value;
        formats.Trimming = trimming;
        count = BitConverter.ToInt32(dataBuffer, offs);
        offs += size;
        length = BitConverter.ToInt32(dataBuffer, offs);
        offs += size;
        // Tab stops are applied only when there are some, together with the firstTabOffset read
        // earlier.
        if (count > 0)
        {
            CheckCount(dataBuffer, offs, count, ByteSizes.Single);
            tablist = new float[count];
            for (i = 0; i < count; i++)
            {
                tablist[i] = BitConverter.ToSingle(dataBuffer, offs);
                offs += ByteSizes.Single;
            }
            formats.SetTabStops(firstTabOffset, tablist);
        }
        if (length > 0)
        {
            CheckCount(dataBuffer, offs, length, ByteSizes.Int32 * 2);
            chrRange = new CharacterRange[length];
            for (i = 0; i < length; i++)
            {
                rangeBeg = BitConverter.ToInt32(dataBuffer, offs);
                offs += ByteSizes.Int32;
                rangeEnd = BitConverter.ToInt32(dataBuffer, offs);
                offs += ByteSizes.Int32;
                // Ranges are stored as a begin and an end; begin 3 and end 8 give a range with
                // first 3 and length 5.
                chrRange[i] = new CharacterRange(rangeBeg, rangeEnd - rangeBeg);
            }
            formats.SetMeasurableCharacterRanges(chrRange);
        }
        return formats;
    }

    ///<summary>
    ///ReadPathGradientBrush
    /// -read the flags, the colors, the center point and the boundary path.
    /// -read the optional transform, blend, color blend and focus scales.
    ///</summary>
    /// <param name="dataBuffer"></param>
    /// <param name="offs"></param>
    /// <return>Brush</return>
    private Brush ReadPathGradientBrush(byte[] dataBuffer, ref int offs)
    {
        if (dataBuffer == null)
            throw new ArgumentNullException("dataBuffer");
        Metafiles.GradientBrushFlags flags = ReadGradientFlags(dataBuffer, ref offs);
        WrapMode wrapMode = ReadWrapMode(dataBuffer, ref offs);
        Color color = ReadColor(dataBuffer, ref offs);
        PointF centerpointF = ReadPoint(dataBuffer, ref offs, ByteSizes.Single);
        int count = BitConverter.ToInt32(dataBuffer, offs);
        offs += ByteSizes.Int32;
        // Each surround color takes four bytes.
        CheckCount(dataBuffer, offs, count, ByteSizes.Int32);
        Color[] clrs = new Color[count];
        for (int i = 0; i < count; i++)
        {
            clrs[i] = ReadColor(dataBuffer, ref offs);
        }
        // One Int32 before the boundary path is skipped, and ReadGraphicsPath then skips its own
        // leading Int32.
        offs += ByteSizes.Int32;
        GraphicsPath brushpath = ReadGraphicsPath(dataBuffer, ref offs);
        // Only the path's points shape the brush; its point types and fill mode are not carried
        // over.
        PathGradientBrush brush = new PathGradientBrush(brushpath.PathPoints, wrapMode);
        brush.CenterColor = color;
        brush.CenterPoint = centerpointF;
        brush.SurroundColors = clrs;
        // An empty Blend is set first and replaced only when the Blend flag is set.
        Blend blend = new Blend();
        brush.Blend = blend;
        // The optional parts follow in a fixed order, matrix, blend, color blend and focus scales,
        // each present only when its flag bit is set, so these blocks must stay in this order.
        if ((flags & Metafiles.GradientBrushFlags.Matrix) != 0)
        {
            Matrix gradientMatrix = ReadTransform(dataBuffer, ref offs, ByteSizes.Single);
            brush.Transform = gradientMatrix;
        }
        if ((flags & Metafiles.GradientBrushFlags.Blend) != 0)
        {
            float[] positions, factors;
            offs = ReadFactorsAndPositions(dataBuffer, offs, ByteSizes.Single, out positions, out factors);
            Blend blend1 = new Blend();
            blend1.Factors = factors;
            blend1.Positions = positions;
            brush.Blend = blend1;
        }
        if ((flags & Metafiles.GradientBrushFlags.ColorBlend) != 0)
        {
            ColorBlend colorBlended = ReadColorBlend(dataBuffer, ref offs, ByteSizes.Single);
            brush.InterpolationColors = colorBlended;
        }
        if ((flags & Metafiles.GradientBrushFlags.FocusScales) != 0)
        {
            // One Int32 before the focus scale point is skipped.
            offs += ByteSizes.Int32;
            PointF focusScales = ReadPoint(dataBuffer, ref offs, ByteSizes.Single);
            brush.FocusScales = focusScales;
        }
        return brush;
    }

    ///<summary>
    ///ReadColorBlend
    /// -read the count.
    /// -read the positions.
    /// -read the colors.
    /// -build the ColorBlend 
    ///</summary>
    /// <param name="dataBuffer"></param>
    /// <param name="offs"></param>
    /// <param name="length"></param>
    /// <returns>ColorBlend</returns>
    private ColorBlend ReadColorBlend(byte[] dataBuffer, ref int offs, int length)
    {
        int count = BitConverter.ToInt32(dataBuffer, offs);
        offs += ByteSizes.Int32;
        // Each entry has a position and a color, so the size per item is the value size plus four
        // color bytes.
        CheckCount(dataBuffer, offs, count, length + ByteSizes.Int32);
        float[] blendPositions = new float[count];
        for (int i = 0; i < count; i++)
        {
            float position = ReadFloat(dataBuffer, offs, length);
            offs += length;
            blendPositions[i] = position;
        }
        Color[] blendColors = new Color[count];
        for (int i = 0; i < count; i++)
        {
            blendColors[i] = ReadColor(dataBuffer, ref offs);
        }
        ColorBlend colorBlended = new ColorBlend(count);
        // Positions are sorted with their colors moved along; positions 1,0 with colors red,blue
        // become 0,1 with blue,red.
        Array.Sort<float, Color>(blendPositions, blendColors);
        colorBlended.Positions = blendPositions;
        colorBlended.Colors = blendColors;
        return colorBlended;
    }

    private Region ReadRegion(byte[] dataBuffer, ref int offs)
    {
        if (dataBuffer == null)
            throw new ArgumentNullException("dataBuffer");
        Region region = null;
        offs += ByteSizes.Int32;
        int size = ByteSizes.Int32;
        int count = BitConverter.ToInt32(dataBuffer, offs);
        offs += size;
        // The stored count is halved to give the number of combine modes; 4 gives two modes, which
        // are stored into the array in reverse order.
        count /= 2;
        CheckCount(dataBuffer, offs, count, size);
        CombineMode[] modes = new CombineMode[count];
        for (int i = 0; i < count; i++)
        {
            CombineMode mode = (CombineMode)BitConverter.ToInt32(dataBuffer, offs);
            offs += size;
            modes[modes.Length - 1 - i] = mode;
        }
        // The first node is the starting region; each mode then combines it with one more node,
        // stopping early when the data runs out.
        region = ReadRegionNode(dataBuffer, ref offs, size);
        if (offs >= dataBuffer.Length)
            return region;
        if (modes.Length <= 0)
            return region;
        for (int i = 0; i < modes.Length; i++)
        {
            if (offs >= dataBuffer.Length)
                break;
            Region edge = ReadRegionNode(dataBuffer, ref offs, size);
            region = MakeRegion(region, edge, modes[i]);
        }
        return region;
    }

    private Region ReadRegionNode(byte[] dataBuffer, ref int offs, int length)
    {
        if (dataBuffer == null)
            throw new ArgumentNullException("dataBuffer");
        Region region = null;
        int id = BitConverter.ToInt32(dataBuffer, offs);
        offs += ByteSizes.Int32;
        // Node kinds are rectangle, path, empty and infinite; any other kind gives null.
        Metafiles.ObjectRegionInitState value = (Metafiles.ObjectRegionInitState)id;
        switch (value)
        {
            case Metafiles.ObjectRegionInitState.Rectangle:
                RectangleF rect = ReadRectangle(dataBuffer, ref offs, length);
                region = new Region(rect);
                break;
            case Metafiles.ObjectRegionInitState.GraphpicsPath:
                // For a path node, ReadRegionPath skips one Int32 of its own before calling
                // ReadGraphicsPath.
                GraphicsPath gpath = ReadRegionPath(dataBuffer, ref offs, length);
                if (gpath != null)
                    region = new Region(gpath);
                break;
            case Metafiles.ObjectRegionInitState.Empty:
                region = new Region(RectangleF.Empty);
                region.MakeEmpty();
                break;
            case Metafiles.ObjectRegionInitState.Infinity:
                region = new Region();
                region.MakeInfinite();
                break;
            default:
                break;
        }
        return region;
    }

    private GraphicsPath ReadRegionPath(byte[] dataBuffer, ref int offs, int length)
    {
        if (dataBuffer == null)
            throw new ArgumentNullException("dataBuffer");
        offs += ByteSizes.Int32;
        return ReadGraphicsPath(dataBuffer, ref offs);
    }

    ///<summary>
    ///getter the common regions 
    ///</summary>
    private Region MakeRegion(Region headRegion, Region edge, CombineMode combineMode)
    {
        // A null head or edge, such as one from an unknown node type, throws here, and
        // PlayRecordCallback_MulFrame swallows the exception.
        if (headRegion == null)
            throw new ArgumentNullException("headRegion");
        if (edge == null)
            throw new ArgumentNullException("edge");
        switch (combineMode)
        {
            case CombineMode.Replace:
                // Replace returns a clone of the edge instead of changing the head.
                headRegion = edge.Clone();
                break;
            case CombineMode.Intersect:
                headRegion.Intersect(edge);
                break;
            case CombineMode.Union:
                headRegion.Union(edge);
                break;
            case CombineMode.Xor:
                headRegion.Xor(edge);
                break;
            case CombineMode.Exclude:
                headRegion.Exclude(edge);
                break;
            case CombineMode.Complement:
                headRegion.Complement(edge);
                break;
            default:
                break;
        }
        return headRegion;
    }

    private static void CheckCount(byte[] dataBuffer, int offs, int count, int itemSize)
    {
        // The count is compared in long arithmetic so count * itemSize cannot overflow; a count of
        // 10 items of 8 bytes with 70 bytes left throws, since 80 > 70.
        if (count < 0 || (long)count * itemSize > (long)dataBuffer.Length - offs)
            throw new ArgumentOutOfRangeException("count");
    }

    private bool ValidRect(RectangleF rect)
    {
        // A NaN in any of the four fields makes _DrawString skip its DrawString calls.
        if (float.IsNaN(rect.X))
            return false;
        if (float.IsNaN(rect.Y))
            return false;
        if (float.IsNaN(rect.Width))
            return false;
        return !float.IsNaN(rect.Height);
    }

    private bool ContainsDevanagari(string text)
    {
        foreach (char ch in text)
        {
            // U+0900 to U+097F is the Devanagari block.
            if (ch >= '\u0900' && ch <= '\u097F')
                return true;
        }
        return false;
    }

    private MemoryStream GetStream(Image image)
    {
        // Non-bitmaps and PNG bitmaps return null, so the caller draws the original image.
        if (image == null)
            return null;
        if (!(image is Bitmap))
            return null;
        if (image.RawFormat.Equals(ImageFormat.Png))
            return null;
        MemoryStream stream = new MemoryStream();
        // Quality 100 is the only encoder parameter.
        EncoderParameter parameter = new EncoderParameter(System.Drawing.Imaging.Encoder.Quality, (byte)100);
        EncoderParameters parameters = new EncoderParameters(1);
        parameters.Param[0] = parameter;
        ImageCodecInfo codec = null;
        foreach (ImageCodecInfo info in ImageCodecInfo.GetImageEncoders())
        {
            if (info.MimeType == "")
            {
                codec = info;
                break;
            }
        }
        // When no encoder is chosen, null is returned and the caller draws the original image.
        if (codec == null)
        {
            stream.Dispose();
            stream = null;
            return stream;
        }
        try
        {
            // A failed save also returns null; the encoder parameter is disposed in either case.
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
            parameter = null;
            codec = null;
        }
        return stream;
    }

    ///<summary>
    ///ReadGradientFlags 
    /// -read the flags
    ///</summary>
    /// <param name="dataBuffer"></param>
    /// <param name="offs"></param>
    /// <return>GradientBrushFlags</return>
    private Metafiles.GradientBrushFlags ReadGradientFlags(byte[] dataBuffer, ref int offs)
    {
        int value = BitConverter.ToInt32(dataBuffer, offs);
        offs += ByteSizes.Int32;
        Metafiles.GradientBrushFlags flags = (Metafiles.GradientBrushFlags)value;
        return flags;
    }

    ///<summary>
    ///ReadTextureBrush
    /// -read the flags.
    /// -read the wrapMode.
    /// -read the transform.
    /// -read image.
    /// -build the brush.
    ///</summary>
    /// <param name="dataBuffer"></param>
    /// <param name="offs"></param>
    /// <return>Brush</return>
    private Brush ReadTextureBrush(byte[] dataBuffer, ref int offs)
    {
        TextureBrush brush = null;
        bool transformFlag;
        WrapMode wrapMode;
        Matrix transform;
        Image image;
        int flags;
        flags = BitConverter.ToInt32(dataBuffer, offs);
        offs += ByteSizes.Int32;
        // Bit 2 of the texture flags says a transform follows the wrap mode.
        transformFlag = ((flags & 2) != 0);
        wrapMode = ReadWrapMode(dataBuffer, ref offs);
        transform = null;
        if (transformFlag)
        {
            transform = ReadTransform(dataBuffer, ref offs, ByteSizes.Single);
        }
        // The image comes next; ReadImage skips its own leading Int32.
        image = ReadImage(dataBuffer, ref offs);
        brush = new TextureBrush(image, wrapMode);
        if (transformFlag)
        {
            brush.Transform = transform;
        }
        return brush;
    }

    ///<summary>
    ///ReadHatchBrush
    /// -read style.
    /// -read the color fore/back.
    /// -build the brush.
    ///</summary>
    /// <param name="dataBuffer"></param>
    /// <param name="offs"></param>
    /// <return>Brush</return>
    private Brush ReadHatchBrush(byte[] dataBuffer, ref int offs)
    {
        if (dataBuffer == null)
            throw new ArgumentNullException("dataBuffer");
        int length = ByteSizes.Int32;
        // Style, then foreground color, then background color.
        int style = BitConverter.ToInt32(dataBuffer, offs);
        offs += length;
        HatchStyle hatchStyle = (HatchStyle)style;
        Color foreColor = ReadColor(dataBuffer, ref offs);
        Color backColor = ReadColor(dataBuffer, ref offs);
        HatchBrush brush = new HatchBrush(hatchStyle,
            foreColor, backColor);
        return brush;
    }

    ///<summary>
    ///ReadLinearGradientBrush
    /// -read flags.
    /// -read wrapMode.
    /// -read the rectangle and the colors.
    /// -read the optional transform, blend and color blend.
    ///</summary>
    /// <param name="dataBuffer"></param>
    /// <param name="offs"></param>
    /// <return>Brush</return>
    private Brush ReadLinearGradientBrush(byte[] dataBuffer, ref int offs)
    {
        if (dataBuffer == null)
            throw new ArgumentNullException("dataBuffer");
        Color[] blendColors;
        Metafiles.GradientBrushFlags flags;
        LinearGradientBrush brush;
        int count = 4;
        int length = ByteSizes.Int32;
        flags = ReadGradientFlags(dataBuffer, ref offs);
        WrapMode wrapMode = ReadWrapMode(dataBuffer, ref offs);
        length = ByteSizes.Single;
        RectangleF rect = ReadRectangle(dataBuffer, ref offs, length);
        // Four colors are read to move the offset forward, but only the first two become the start
        // and end colors, with an angle of 0.
        blendColors = new Color[count];
        for (int i = 0; i < count; i++)
        {
            blendColors[i] = ReadColor(dataBuffer, ref offs);
        }

        brush = new LinearGradientBrush(rect,
            blendColors[0], blendColors[1], 0.0F);
        Blend blend = new Blend();
        brush.Blend = blend;
        brush.WrapMode = wrapMode;
        if ((flags & Metafiles.GradientBrushFlags.Matrix) != 0)
        {
            Matrix transform = ReadTransform(dataBuffer, ref offs, length);
            brush.Transform = transform;
        }
        if ((flags & Metafiles.GradientBrushFlags.Blend) != 0)
        {
            float[] positions, factors;
            offs = ReadFactorsAndPositions(dataBuffer, offs, ByteSizes.Single, out positions, out factors);
            Blend blend1 = new Blend();
            blend1.Factors = factors;
            blend1.Positions = positions;
            brush.Blend = blend1;
        }
        // The color blend is read only when its flag is set and bytes remain after the earlier
        // parts.
        if ((flags & Metafiles.GradientBrushFlags.ColorBlend) != 0 && offs < dataBuffer.Length)
        {
            ColorBlend interpolationColors = ReadColorBlend(dataBuffer, ref offs, ByteSizes.Single);
            brush.InterpolationColors = interpolationColors;
        }
        // Gamma correction comes straight from its flag bit.
        brush.GammaCorrection =
            ((flags & Metafiles.GradientBrushFlags.GammaCorrection) != 0);
        return brush;
    }

    ///<summary>
    ///ReadPen
    /// -read the width and the optional pen data.
    /// -read the brush of the pen.
    ///</summary>
    /// <param name="dataBuffer"></param>
    /// <param name="offs"></param>
    /// <return>Pen</return>
    private Pen ReadPen(byte[] dataBuffer, ref int offs)
    {
        if (dataBuffer == null)
            throw new ArgumentNullException("dataBuffer");
        // Cleared for every pen, so only the latest pen's custom end cap reaches _DrawCurve.
        customEndCapPath = null;
        Pen pen = null;
        // The version read here is the value the custom end cap scan looks for later.
        int version = BitConverter.ToInt32(dataBuffer, offs);
        offs += ByteSizes.Int32;
        // One Int32 after the version and one after the flags are skipped; the width follows.
        offs += ByteSizes.Int32;
        int size = ByteSizes.Single;
        Metafiles.PenFlags penFlags = (Metafiles.PenFlags)BitConverter.ToInt32(dataBuffer, offs);
        offs += ByteSizes.Int32;
        offs += ByteSizes.Int32;
        float width = ReadFloat(dataBuffer, offs, size);
        offs += size;
        // The color is only a placeholder; the brush read at the end sets how the pen paints.
        pen = new Pen(Color.Empty, width);

        // Optional fields follow in a fixed order, each present only when its flag bit is set, so
        // reordering these blocks would misread every field after the change.
        if ((penFlags & Metafiles.PenFlags.Transform) != 0)
        {
            Matrix transform = ReadTransform(dataBuffer, ref offs, ByteSizes.Single);
            pen.Transform = transform;
        }
        if ((penFlags & Metafiles.PenFlags.StartCap) != 0)
        {
            pen.StartCap = (LineCap)BitConverter.ToInt32(dataBuffer, offs);
            offs += ByteSizes.Int32;
        }
        if ((penFlags & Metafiles.PenFlags.EndCap) != 0)
        {
            pen.EndCap = (LineCap)BitConverter.ToInt32(dataBuffer, offs);
            offs += ByteSizes.Int32;
        }
        if ((penFlags & Metafiles.PenFlags.LineJoin) != 0)
        {
            pen.LineJoin = (LineJoin)BitConverter.ToInt32(dataBuffer, offs);
            offs += ByteSizes.Int32;
        }
        if ((penFlags & Metafiles.PenFlags.MiterLimit) != 0)
        {
            pen.MiterLimit = BitConverter.ToSingle(dataBuffer, offs);
            offs += ByteSizes.Single;
        }
        if ((penFlags & Metafiles.PenFlags.DashStyle) != 0)
        {
            pen.DashStyle = (DashStyle)BitConverter.ToInt32(dataBuffer, offs);
            offs += ByteSizes.Int32;
        }
        if ((penFlags & Metafiles.PenFlags.DashCap) != 0)
        {
            pen.DashCap = (DashCap)BitConverter.ToInt32(dataBuffer, offs);
            offs += ByteSizes.Int32;
        }
        if ((penFlags & Metafiles.PenFlags.DashOffset) != 0)
        {
            pen.DashOffset = BitConverter.ToSingle(dataBuffer, offs);
            offs += ByteSizes.Single;
        }
        if ((penFlags & Metafiles.PenFlags.DashPattern) != 0)
        {
            pen.DashPattern = ReadFloatArray(dataBuffer, ref offs, ByteSizes.Single);
        }
        if ((penFlags & Metafiles.PenFlags.Alignment) != 0)
        {
            pen.Alignment = (PenAlignment)BitConverter.ToInt32(dataBuffer, offs);
            offs += ByteSizes.Int32;
        }
        if ((penFlags & Metafiles.PenFlags.CompoundArray) != 0)
        {
            pen.CompoundArray = ReadFloatArray(dataBuffer, ref offs, ByteSizes.Single);
        }
        if ((penFlags & Metafiles.PenFlags.CustomStartCap) != 0)
        {
            int capSize = BitConverter.ToInt32(dataBuffer, offs);
            offs += ByteSizes.Int32;
            // The custom start cap is skipped using its stored byte size.
            offs += capSize;
        }
        if ((penFlags & Metafiles.PenFlags.CustomEndCap) != 0)
        {
            // Skips four Int32 values and reads the end cap. It then steps forward one Int32 at a
            // time until it finds a value equal to the pen's version, and the cap path is read
            // from there.
            offs += ByteSizes.Int32 * 4;
            LineCap endCap = (LineCap)BitConverter.ToInt32(dataBuffer, offs);
            int capVersion;
            do
            {
                offs += ByteSizes.Int32;
                capVersion = BitConverter.ToInt32(dataBuffer, offs);
            }
            while (capVersion != version);
            // The pen flags are passed as path flags, so bit 0x4000 of the pen flags decides the
            // point size.
            GraphicsPath capPath = ReadGraphicsPath(dataBuffer, ref offs, (int)penFlags);
            customEndCapPath = new GraphicsPath(capPath.PathPoints, capPath.PathTypes);
            pen.Width = width;
            pen.EndCap = endCap;
        }
        // The pen's brush is the last field.
        Brush brush = ReadBrush(dataBuffer, ref offs);
        pen.Brush = brush;
        return pen;
    }

    ///<summary>
    ///ReadWrapMode
    /// -read WrapMode.
    ///</summary>
    /// <param name="dataBuffer"></param> 
    ///<param name="offs"></param> 
    private WrapMode ReadWrapMode(byte[] dataBuffer, ref int offs)
    {
        int wmode = BitConverter.ToInt32(dataBuffer, offs);
        offs += ByteSizes.Int32;
        WrapMode wrapMode = (WrapMode)wmode;
        return wrapMode;
    }

    ///<summary>
    ///ReadFactorsAndPositions 
    /// -read count
    /// -read positions
    /// -read factors
    ///</summary>
    /// <param name="dataBuffer"></param>
    /// <param name="offs"></param>
    /// <param name="length"></param>
    /// <param name="positions"></param>
    /// <param name="factors"></param>
    private int ReadFactorsAndPositions(byte[] dataBuffer, int offs, int length, out float[] positions, out float[] factors)
    {
        int count;
        count = BitConverter.ToInt32(dataBuffer, offs);
        offs += ByteSizes.Int32;
        // Positions come first, then factors, count values each, so the check uses two Single
        // sizes per item.
        CheckCount(dataBuffer, offs, count, ByteSizes.Single * 2);
        positions = new float[count];
        factors = new float[count];
        for (int i = 0; i < count; i++)
        {
            positions[i] = ReadFloat(dataBuffer, offs, ByteSizes.Single);
            offs += ByteSizes.Single;
        }
        for (int j = 0; j < count; j++)
        {
            factors[j] = ReadFloat(dataBuffer, offs, ByteSizes.Single);
            offs += ByteSizes.Single;
        }
        // Sorting by position keeps each factor paired with its position.
        Array.Sort<float, float>(positions, factors);
        // Returns the new offset instead of using a ref parameter, so callers must assign it back.
        return offs;
    }

    ///<summary>
    ///ReadImage
    /// -read the image format.
    /// -build a raw bitmap or load the image from the data.
    ///</summary>
    ///<param name="dataBuffer"></param>
    ///<param name="tagOffs"></param>
    ///<return>Image</return>
    private Image ReadImage(byte[] dataBuffer, ref int tagOffs)
    {
        if (dataBuffer == null)
            throw new ArgumentNullException("dataBuffer");
        // Skips a leading Int32, then reads the image format; an unknown format yields null.
        tagOffs += ByteSizes.Int32;
        int size = ByteSizes.Int32;
        Image image = null;
        Metafiles.ObjectImageFormat format = (Metafiles.ObjectImageFormat)BitConverter.ToInt32(dataBuffer, tagOffs);
        tagOffs += size;
        if (format == Metafiles.ObjectImageFormat.Unknown)
            return image;

        bool isRawBitmap = false;
        int length = 0;
        if (format == Metafiles.ObjectImageFormat.Bitmap)
        {
            int width = BitConverter.ToInt32(dataBuffer, tagOffs);
            tagOffs += size;
            int height = BitConverter.ToInt32(dataBuffer, tagOffs);
            tagOffs += size;
            int stride = BitConverter.ToInt32(dataBuffer, tagOffs);
            tagOffs += size;
            PixelFormat pixelFormat = (PixelFormat)BitConverter.ToInt32(dataBuffer, tagOffs);
            tagOffs += size;
            // The data is treated as raw pixels only when width, height and stride are all
            // non-zero; otherwise the rest of the buffer is loaded as a compressed image.
            isRawBitmap = width != 0 && height != 0 && stride != 0;
            // One Int32 after the pixel format is skipped.
            tagOffs += ByteSizes.Int32;
            if (isRawBitmap)
            {
                long total = (long)stride * height;
                // Rejects negative sizes, pixel data longer than what remains, and rows that need
                // more bits than the stride holds. Width 10 at 32 bits needs 320 bits, so a stride
                // of 40 (320 bits) passes and a stride of 39 throws.
                if (width < 0 || height < 0 || stride < 0 ||
                    total > (long)dataBuffer.Length - tagOffs ||
                    (long)width * Image.GetPixelFormatSize(pixelFormat) > (long)stride * 8)
                    throw new ArgumentOutOfRangeException("dataBuffer");
                length = stride * height;
                byte[] pixels = new byte[length];
                Array.Copy(dataBuffer, tagOffs, pixels, 0, length);
                Bitmap bitmap = new Bitmap(width, height, pixelFormat);
                BitmapData bitmapData = bitmap.LockBits(new Rectangle(0, 0, width, height), ImageLockMode.ReadWrite, pixelFormat);
                // Copies no more than the locked bitmap can hold: the smaller of the record's
                // bytes and |Stride| x height.
                Marshal.Copy(pixels, 0, bitmapData.Scan0, (int)Math.Min((long)length, (long)Math.Abs(bitmapData.Stride) * height));
                bitmap.UnlockBits(bitmapData);
                image = bitmap;
                pixels = null;
            }
            else
            {
                length = dataBuffer.Length - tagOffs;
            }
        }
        else if (format == Metafiles.ObjectImageFormat.Metafile)
        {
            // One Int32 is skipped, then the metafile's byte length is read.
            tagOffs += ByteSizes.Int32;
            length = BitConverter.ToInt32(dataBuffer, tagOffs);
            tagOffs += ByteSizes.Int32;
        }
        if (isRawBitmap)
            return image;

        // The stream wraps dataBuffer without copying it and is not disposed, because
        // Image.FromStream needs its stream for as long as the image lives.
        MemoryStream stream = new MemoryStream(dataBuffer, tagOffs, length);
        image = Image.FromStream(stream);
        return image;
    }

    ///<summary>
    ///ReadGraphicsPath
    /// -read the count and the path flags.
    /// -read the points and the point types.
    /// -build the GraphicsPath.
    ///</summary>
    /// <param name="dataBuffer"></param>
    /// <param name="tagOffs"></param>
    /// <return>GraphicsPath</return>
    private GraphicsPath ReadGraphicsPath(byte[] dataBuffer, ref int tagOffs)
    {
        if (dataBuffer == null)
            throw new ArgumentNullException("dataBuffer");

        // Skips a leading Int32, then reads the point count and the path flags.
        tagOffs += ByteSizes.Int32;
        GraphicsPath brushpath = null;
        int length = BitConverter.ToInt32(dataBuffer, tagOffs);
        tagOffs += ByteSizes.Int32;
        int pathFlags = BitConverter.ToInt32(dataBuffer, tagOffs);
        tagOffs += ByteSizes.Int32;
        FillMode fillMode = GetFillMode(pathFlags);
        // A count of zero or less gives an empty path, and the fill mode is still applied to it.
        if (length <= 0)
        {
            brushpath = new GraphicsPath();
        }
        else
        {
            int size = BytesPerPoint(pathFlags);
            PointF[] pointFs = ReadPointFs(dataBuffer, ref tagOffs, length, size);
            byte[] types = new byte[length];
            // One type byte per point follows the points.
            Array.Copy(dataBuffer, tagOffs, types, 0, length);
            brushpath = new GraphicsPath(pointFs, types);
            tagOffs += length;
            // The type bytes are padded to a multiple of four; 5 types skip 3 more bytes, and 8
            // types skip none.
            int padding = length % 4;
            if (padding > 0)
                tagOffs += 4 - padding;
        }
        brushpath.FillMode = fillMode;
        return brushpath;
    }

    private GraphicsPath ReadGraphicsPath(byte[] dataBuffer, ref int tagOffs, int flags)
    {
        // Variant for custom cap paths: the point size comes from the caller's flags, the path
        // flags are skipped, no padding is skipped after the types, and the fill mode is left at
        // its default.
        GraphicsPath brushpath = null;
        PointF[] pointFs = null;
        tagOffs += ByteSizes.Int32;
        int count = BitConverter.ToInt32(dataBuffer, tagOffs);
        tagOffs += ByteSizes.Int32;
        tagOffs += ByteSizes.Int32;
        pointFs = ReadPointFs(dataBuffer, ref tagOffs, count, BytesPerPoint(flags));
        byte[] types = new byte[count];
        Array.Copy(dataBuffer, tagOffs, types, 0, count);
        brushpath = new GraphicsPath(pointFs, types);
        tagOffs += count;
        return brushpath;
    }

    #endregion Private Methods
}

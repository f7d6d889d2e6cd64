/*
 * Plays back EMF+ records from a GDI+ metafile enumeration by decoding each record's bytes and
 * redrawing it through the graphics context returned by GetContext(). The enumeration callback
 * copies every record into a managed buffer and lets HandleEmfRecord forward plain EMF records
 * that follow a GetDC record. It then dispatches on the record type to a Play method. Object
 * records decode pens, brushes, paths, regions, images, fonts and string formats into the object
 * table under the id in the low byte of the flags, and drawing records look them up by that id.
 * Save and BeginContainer records share the same table, keyed by stack index. PlayEmfHeader sets
 * the header transform and calls Begin on the context, and an EMF or EMF+ end-of-file record calls
 * End.
 */
using System;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Drawing.Imaging;
using System.Drawing.Text;
using System.IO;
using System.Text;
using PdfFillMode = LanvoDex.Graphics.PdfFillMode;
using PdfFontBase = LanvoDex.Graphics.PdfFontBase;
using PdfTrueTypeFont = LanvoDex.Graphics.PdfTrueTypeFont;
using PdfUnitConvertor = LanvoDex.Graphics.PdfUnitConvertor;
using PdfNamedAction = LanvoDex.Actions.PdfNamedAction;
using ObjectType = LanvoDex.Graphics.Images.Metafiles.ObjectType;
using PenFlags = LanvoDex.Graphics.Images.Metafiles.PenFlags;
using ObjectImageFormat = LanvoDex.Graphics.Images.Metafiles.ObjectImageFormat;
using BrushType = LanvoDex.Graphics.Images.Metafiles.BrushType;
using GradientBrushFlags = LanvoDex.Graphics.Images.Metafiles.GradientBrushFlags;
using ObjectRegionInitState = LanvoDex.Graphics.Images.Metafiles.ObjectRegionInitState;

internal partial class MetafileRenderer : EmfRecordPlayer
{
    /// <summary>
    /// Reports the metafile type given to the first constructor; the context-based constructor
    /// leaves the field at its default.
    /// </summary>
    public override MetafileType MetafileType
    {
        get
        {
            return metafileType;
        }
    }

    /// <summary>
    /// Object table holding decoded pens, brushes, paths, regions, images, fonts, string formats
    /// and saved states. It is created on first access, so Dispose2 only has something to release
    /// once a record has used it.
    /// </summary>
    private MetafileObjectTable ObjectTable
    {
        get
        {
            if (objectTable == null)
            {
                objectTable = new MetafileObjectTable();
            }
            return objectTable;
        }
    }

    /// <summary>
    /// Creates a renderer for a metafile of known type. The width and height convertors are built
    /// from the target size, and isFirstTimeFillPath starts true so PlayFillRects can treat the
    /// first fill specially.
    /// </summary>
    public MetafileRenderer(MetafileType metafileType, SizeF size)
        : base(size)
    {
        this.isFirstTimeFillPath = true;
        this.metafileType = metafileType;
        this.widthConvertor = new PdfUnitConvertor(size.Width);
        this.heightConvertor = new PdfUnitConvertor(size.Height);
    }

    /// <summary>
    /// Creates a renderer over an existing graphics context, with the base built from the context
    /// instead of the size. metafileType is not set here, so HandleEmfRecord's dual check compares
    /// against the field's default.
    /// </summary>
    public MetafileRenderer(GraphicsContext context, SizeF size)
        : base(context)
    {
        this.isFirstTimeFillPath = true;
        this.widthConvertor = new PdfUnitConvertor(size.Width);
        this.heightConvertor = new PdfUnitConvertor(size.Height);
    }

    /// <summary>
    /// Releases the base resources, then the object table with everything stored in it, then the
    /// last custom end-cap path. Both fields are nulled, so a second call does nothing more.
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
    /// Hands GDI+ the callback that receives each record during enumeration.
    /// </summary>
    protected override Graphics.EnumerateMetafileProc CreateEnumerateProc()
    {
        return new Graphics.EnumerateMetafileProc(MetafileRecordCallback);
    }

    /// <summary>
    /// Called once per record. The return value is true even when a handler throws, because the
    /// empty catch absorbs the exception, so one bad record does not stop enumeration of the rest.
    /// </summary>
    private bool MetafileRecordCallback(EmfPlusRecordType recordType, int flags, int dataSize, IntPtr recordData, PlayRecordCallback callback)
    {
        // The record is copied into a managed array of dataSize bytes. When recordData is
        // IntPtr.Zero the array stays zero-filled, and the handlers still read from it.
        byte[] emr = new byte[dataSize];
        if (recordData != IntPtr.Zero)
        {
            System.Runtime.InteropServices.Marshal.Copy(recordData, emr, 0, dataSize);
        }
        // Runs before the switch, so a plain EMF record passed on by HandleEmfRecord reaches the
        // default branch below as well.
        HandleEmfRecord(recordType, flags, dataSize, recordData, callback);
        try
        {
            // The EMF header and EMF end-of-file types are checked first because they are EMF
            // types, outside the EMF+ types listed in the switch.
            if (recordType == EmfPlusRecordType.EmfHeader)
            {
                PlayEmfHeader(emr);
            }
            else if (recordType == EmfPlusRecordType.EmfEof)
            {
                EndDraw();
            }
            else
            {
                switch (recordType)
                {
                    case EmfPlusRecordType.Header:
                        ApplyHeader(emr, flags);
                        break;
                    case EmfPlusRecordType.EndOfFile:
                        EndDraw();
                        break;
                    case EmfPlusRecordType.Object:
                        PlayObject(emr, flags);
                        break;
                    case EmfPlusRecordType.Clear:
                        PlayClear(emr);
                        break;
                    case EmfPlusRecordType.FillRects:
                        PlayFillRects(emr, flags);
                        break;
                    case EmfPlusRecordType.DrawRects:
                        PlayDrawRects(emr, flags);
                        break;
                    case EmfPlusRecordType.FillPolygon:
                        PlayFillPolygon(emr, flags);
                        break;
                    case EmfPlusRecordType.DrawLines:
                        PlayDrawLines(emr, flags);
                        break;
                    case EmfPlusRecordType.FillEllipse:
                        PlayFillEllipse(emr, flags);
                        break;
                    case EmfPlusRecordType.DrawEllipse:
                        PlayDrawEllipse(emr, flags);
                        break;
                    case EmfPlusRecordType.FillPie:
                        PlayFillPie(emr, flags);
                        break;
                    case EmfPlusRecordType.DrawPie:
                        PlayDrawPie(emr, flags);
                        break;
                    case EmfPlusRecordType.DrawArc:
                        PlayDrawArc(emr, flags);
                        break;
                    case EmfPlusRecordType.FillRegion:
                        PlayFillRegion(emr, flags);
                        break;
                    case EmfPlusRecordType.FillPath:
                        PlayFillPath(emr, flags);
                        break;
                    case EmfPlusRecordType.DrawPath:
                        PlayDrawPath(emr, flags);
                        break;
                    case EmfPlusRecordType.FillClosedCurve:
                        PlayFillClosedCurve(emr, flags);
                        break;
                    case EmfPlusRecordType.DrawClosedCurve:
                        PlayDrawClosedCurve(emr, flags);
                        break;
                    case EmfPlusRecordType.DrawCurve:
                        PlayDrawCurve(emr, flags);
                        break;
                    case EmfPlusRecordType.DrawBeziers:
                        PlayDrawBeziers(emr, flags);
                        break;
                    case EmfPlusRecordType.DrawImage:
                        PlayDrawImage(emr, flags);
                        break;
                    case EmfPlusRecordType.DrawImagePoints:
                        PlayDrawImagePoints(emr, flags);
                        break;
                    case EmfPlusRecordType.DrawString:
                        PlayDrawString(emr, flags);
                        break;
                    case EmfPlusRecordType.SetRenderingOrigin:
                        PlaySetRenderingOrigin(emr);
                        break;
                    case EmfPlusRecordType.SetAntiAliasMode:
                        PlaySetAntiAliasMode(emr, flags);
                        break;
                    case EmfPlusRecordType.SetTextRenderingHint:
                        PlaySetTextRenderingHint(flags);
                        break;
                    case EmfPlusRecordType.SetTextContrast:
                        PlaySetTextContrast(flags);
                        break;
                    case EmfPlusRecordType.SetInterpolationMode:
                        PlaySetInterpolationMode(emr, flags);
                        break;
                    case EmfPlusRecordType.SetPixelOffsetMode:
                        PlaySetPixelOffsetMode(emr, flags);
                        break;
                    case EmfPlusRecordType.SetCompositingMode:
                        PlaySetCompositingMode(emr, flags);
                        break;
                    case EmfPlusRecordType.SetCompositingQuality:
                        PlaySetCompositingQuality(emr, flags);
                        break;
                    case EmfPlusRecordType.Save:
                        PlaySave(emr);
                        break;
                    case EmfPlusRecordType.Restore:
                        PlayRestore(emr);
                        break;
                    case EmfPlusRecordType.BeginContainer:
                        PlayBeginContainer(emr, flags);
                        break;
                    case EmfPlusRecordType.BeginContainerNoParams:
                        PlayBeginContainerNoParams(emr);
                        break;
                    case EmfPlusRecordType.EndContainer:
                        PlayEndContainer(emr);
                        break;
                    case EmfPlusRecordType.SetWorldTransform:
                        PlaySetWorldTransform(emr);
                        break;
                    case EmfPlusRecordType.ResetWorldTransform:
                        PlayResetWorldTransform(emr);
                        break;
                    case EmfPlusRecordType.MultiplyWorldTransform:
                        PlayMultiplyWorldTransform(emr, flags);
                        break;
                    case EmfPlusRecordType.TranslateWorldTransform:
                        PlayTranslateWorldTransform(emr, flags);
                        break;
                    case EmfPlusRecordType.ScaleWorldTransform:
                        PlayScaleWorldTransform(emr, flags);
                        break;
                    case EmfPlusRecordType.RotateWorldTransform:
                        PlayRotateWorldTransform(emr, flags);
                        break;
                    // Only the first page transform record takes effect; the context flag set here
                    // makes every later one skip PlaySetPageTransform.
                    case EmfPlusRecordType.SetPageTransform:
                        if (!GetContext().IsPageTransformApplied())
                        {
                            GetContext().SetPageTransformApplied(true);
                            PlaySetPageTransform(emr, flags);
                        }
                        break;
                    case EmfPlusRecordType.ResetClip:
                        PlayResetClip(emr);
                        break;
                    case EmfPlusRecordType.SetClipRect:
                        PlaySetClipRect(emr, flags);
                        break;
                    case EmfPlusRecordType.SetClipPath:
                        PlaySetClipPath(emr, flags);
                        break;
                    case EmfPlusRecordType.SetClipRegion:
                        PlaySetClipRegion(emr, flags);
                        break;
                    case EmfPlusRecordType.OffsetClip:
                        PlayOffsetClip(emr);
                        break;
                    case EmfPlusRecordType.DrawDriverString:
                        PlayDrawDriverString(emr, flags);
                        break;
                    default:
                        // Any other record type goes to the base player; a false result raises an
                        // exception that the catch below swallows.
                        if (!PlayRecord(recordType, flags, dataSize, recordData, callback))
                        {
                            throw new Exception(PdfNamedAction.DecryptString("", 15));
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
    /// Tracks whether plain EMF records are being played. A GetDC record in a metafile that is not
    /// EmfPlusDual switches playback on. While it is on, records whose type value lies between 1
    /// and 122 are passed to PlayRecord, and the first record outside that range switches it off
    /// again.
    /// </summary>
    private void HandleEmfRecord(EmfPlusRecordType recordType, int flags, int dataSize, IntPtr recordData, PlayRecordCallback callback)
    {
        if (recordType == EmfPlusRecordType.GetDC && this.MetafileType != System.Drawing.Imaging.MetafileType.EmfPlusDual)
        {
            playEmfRecords = true;
            return;
        }
        if (!playEmfRecords)
        {
            return;
        }
        bool isEmfRecord = (int)recordType >= 1 && (int)recordType <= 122;
        if (isEmfRecord)
        {
            PlayRecord(recordType, flags, dataSize, recordData, callback);
        }
        else
        {
            playEmfRecords = false;
        }
    }

    /// <summary>
    /// Copies the player's page unit and scale into the context, but only when they differ from
    /// Display and 1; otherwise the context keeps its own values. The record bytes and flags are
    /// not read.
    /// </summary>
    private void ApplyHeader(byte[] emr, int emfRecordFlags)
    {
        if (GetPageUnit() != GraphicsUnit.Display)
        {
            GetContext().SetPageUnit(GetPageUnit());
        }
        if (GetPageScale() != 1f)
        {
            GetContext().SetPageScale(GetPageScale());
        }
    }

    /// <summary>
    /// Reads the EMF header's bounds rectangle, skips the frame rectangle and ten further integers,
    /// and derives a scale and translation that map the bounds onto the target size. It then begins
    /// drawing.
    /// </summary>
    private void PlayEmfHeader(byte[] emr)
    {
        if (emr == null)
        {
            throw new ArgumentNullException(PdfNamedAction.DecryptString("", 19));
        }
        int intSize = GdiPlayerBase.IntSize;
        int offset = 0;
        Rectangle bounds = ReadRectangle(emr, ref offset);
        ReadRectangle(emr, ref offset);
        for (int i = 0; i < 10; i++)
        {
            BitConverter.ToInt32(emr, offset);
            offset += intSize;
        }
        // A bounds rectangle not at the origin is widened and heightened by one and moved to the
        // origin; location keeps the original corner for the translation below.
        PointF location = bounds.Location;
        if (location != PointF.Empty)
        {
            bounds.Width += 1;
            bounds.Height += 1;
            bounds.Location = Point.Empty;
        }
        // A nested metafile keeps its own bounds size, so its scale works out to 1. Otherwise the
        // context's bounds size is the target.
        SizeF size;
        if (GetContext().IsNestedMetafile())
        {
            size = bounds.Size;
        }
        else
        {
            size = GetContext().GetBounds().Size;
        }
        // Example: a 200 by 100 target over bounds of 100 by 50 at the origin gives scaleX 200/100
        // = 2 and scaleY 100/50 = 2.
        float scaleX = size.Width == bounds.Width ? 1f : size.Width / bounds.Width;
        float scaleY = size.Height + location.Y == bounds.Height ? 1f : size.Height / bounds.Height;
        PointF translation = PointF.Empty;
        if (location != PointF.Empty)
        {
            if (location.X < 0f)
            {
                scaleX = size.Width + location.X == bounds.Width ? 1f : (size.Width + location.X) / bounds.Width;
            }
            if (location.Y < 0f)
            {
                scaleY = size.Width + location.Y == bounds.Height ? 1f : (size.Height + location.Y) / bounds.Height;
            }
            // For bounds at (10, 5) the translation is (-8, -3): the origin shifts back by the
            // location, less a 2-unit margin.
            translation = new PointF(-location.X + 2f, -location.Y + 2f);
        }
        // The header transform is applied only when neither coordinate of the original location is
        // negative.
        if (location.X >= 0f && location.Y >= 0f)
        {
            GetContext().ApplyHeaderTransform(translation, new SizeF(scaleX, scaleY));
        }
        BeginDraw();
    }

    private void BeginDraw()
    {
        GetContext().Begin();
    }

    private void EndDraw()
    {
        GetContext().End();
    }

    /// <summary>
    /// Opens a container that maps the source rectangle onto the destination rectangle in the unit
    /// given by the flags. The container is stored under the stack index that follows the two
    /// rectangles. Nested metafiles skip this, and PlayEndContainer skips its side too, so the two
    /// stay paired.
    /// </summary>
    private void PlayBeginContainer(byte[] emr, int emfRecordFlags)
    {
        if (GetContext().IsNestedMetafile())
        {
            return;
        }
        if (emr == null)
        {
            throw new ArgumentNullException(PdfNamedAction.DecryptString("", 18));
        }
        int offset = 0;
        int size = GdiPlayerBase.FloatSize;
        RectangleF destination = ReadRectangleF(emr, ref offset, size);
        RectangleF source = ReadRectangleF(emr, ref offset, size);
        GraphicsUnit unit = (GraphicsUnit)emfRecordFlags;
        GraphicsContainer container = GetContext().BeginContainer(destination, source, unit);
        // PeekInt32 does not advance offset; nothing is read after the stack index.
        int stackIndex = PeekInt32(emr, ref offset);
        ObjectTable.AddState(stackIndex, container);
    }

    /// <summary>
    /// Opens a container with no mapping. The record holds only the stack index under which the
    /// container is stored for PlayEndContainer.
    /// </summary>
    private void PlayBeginContainerNoParams(byte[] emr)
    {
        if (emr == null)
        {
            throw new ArgumentNullException(PdfNamedAction.DecryptString("", 16));
        }
        GraphicsContainer container = GetContext().BeginContainer();
        int offset = 0;
        int stackIndex = PeekInt32(emr, ref offset);
        ObjectTable.AddState(stackIndex, container);
    }

    /// <summary>
    /// Clears with the ARGB color stored in the record's first four bytes.
    /// </summary>
    private void PlayClear(byte[] emr)
    {
        if (emr == null)
        {
            throw new ArgumentNullException(PdfNamedAction.DecryptString("", 4));
        }
        int offset = 0;
        Color color = ReadColor(emr, ref offset);
        GetContext().Clear(color);
    }

    /// <summary>
    /// The pen comes from the object id in the flags, and a missing or non-pen object skips the
    /// record. The angles are full floats, while the rectangle uses the point size chosen by the
    /// flags.
    /// </summary>
    private void PlayDrawArc(byte[] emr, int emfRecordFlags)
    {
        if (emr == null)
        {
            throw new ArgumentNullException(PdfNamedAction.DecryptString("", 9));
        }
        Pen pen = ObjectTable.GetObject(GetObjectId(emfRecordFlags)) as Pen;
        if (pen == null)
        {
            return;
        }
        int size = GdiPlayerBase.FloatSize;
        int offset = 0;
        float startAngle = ReadFloat(emr, offset, size);
        offset += size;
        float sweepAngle = ReadFloat(emr, offset, size);
        offset += size;
        size = GetPointSize(emfRecordFlags);
        RectangleF rectangle = ReadRectangleF(emr, ref offset, size);
        GetContext().DrawArc(pen, rectangle, startAngle, sweepAngle);
    }

    /// <summary>
    /// Reads a point count followed by that many points, and draws them as connected Bézier
    /// segments with the pen named in the flags.
    /// </summary>
    private void PlayDrawBeziers(byte[] emr, int emfRecordFlags)
    {
        if (emr == null)
        {
            throw new ArgumentNullException(PdfNamedAction.DecryptString("", 16));
        }
        Pen pen = ObjectTable.GetObject(GetObjectId(emfRecordFlags)) as Pen;
        if (pen == null)
        {
            return;
        }
        int offset = 0;
        int size = GdiPlayerBase.IntSize;
        int count = BitConverter.ToInt32(emr, offset);
        offset += size;
        size = GetPointSize(emfRecordFlags);
        PointF[] points = ReadPoints(emr, ref offset, count, size);
        GetContext().DrawBeziers(pen, points);
    }

    /// <summary>
    /// Reads tension, a point count and the points, and draws the closed curve with Winding fill
    /// mode. The flags supply the pen id and the point size.
    /// </summary>
    private void PlayDrawClosedCurve(byte[] emr, int emfRecordFlags)
    {
        Pen pen = ObjectTable.GetObject(GetObjectId(emfRecordFlags)) as Pen;
        int offset = 0;
        float tension = ReadFloat(emr, offset, GdiPlayerBase.IntSize);
        offset += GdiPlayerBase.IntSize;
        int count = BitConverter.ToInt32(emr, offset);
        offset += GdiPlayerBase.IntSize;
        PointF[] points = ReadPoints(emr, ref offset, count, GetPointSize(emfRecordFlags));
        PdfFillMode fillMode = PdfFillMode.Winding;
        GetContext().DrawClosedCurve(pen, points, tension, fillMode);
    }

    /// <summary>
    /// Reads tension, a segment offset and one more float that is passed over, then the point count
    /// and the points. The points of the custom end-cap path from the last decoded pen are passed
    /// along, or null when that pen had none.
    /// </summary>
    private void PlayDrawCurve(byte[] emr, int emfRecordFlags)
    {
        if (emr == null)
        {
            throw new ArgumentNullException(PdfNamedAction.DecryptString("", 6));
        }
        Pen pen = ObjectTable.GetObject(GetObjectId(emfRecordFlags)) as Pen;
        int offset = 0;
        float tension = ReadFloat(emr, offset, GdiPlayerBase.IntSize);
        offset += GdiPlayerBase.IntSize;
        float segmentOffset = ReadFloat(emr, offset, GdiPlayerBase.IntSize);
        offset += GdiPlayerBase.IntSize;
        ReadFloat(emr, offset, GdiPlayerBase.IntSize);
        offset += GdiPlayerBase.IntSize;
        int count = BitConverter.ToInt32(emr, offset);
        offset += GdiPlayerBase.IntSize;
        PointF[] points = ReadPoints(emr, ref offset, count, GetPointSize(emfRecordFlags));
        PointF[] capPoints = null;
        if (customEndCapPath != null)
        {
            capPoints = customEndCapPath.PathPoints;
        }
        // The segment offset is truncated to an integer, and the segment count argument is 1.
        GetContext().DrawCurve(pen, points, capPoints, (int)segmentOffset, 1, tension);
    }

    /// <summary>
    /// Strokes the ellipse bounded by the rectangle; records whose object id does not name a pen
    /// are ignored.
    /// </summary>
    private void PlayDrawEllipse(byte[] emr, int emfRecordFlags)
    {
        if (emr == null)
        {
            throw new ArgumentNullException(PdfNamedAction.DecryptString("", 8));
        }
        Pen pen = ObjectTable.GetObject(GetObjectId(emfRecordFlags)) as Pen;
        if (pen == null)
        {
            return;
        }
        int offset = 0;
        int size = GetPointSize(emfRecordFlags);
        RectangleF rectangle = ReadRectangleF(emr, ref offset, size);
        GetContext().DrawEllipse(pen, rectangle);
    }

    /// <summary>
    /// Draws the table image named by the flags, from a source rectangle in the recorded unit into
    /// a destination rectangle. The data holds the attributes id, the unit, the source rectangle as
    /// floats, then the destination rectangle in the flag-selected point size.
    /// </summary>
    private void PlayDrawImage(byte[] emr, int emfRecordFlags)
    {
        if (emr == null)
        {
            throw new ArgumentNullException(PdfNamedAction.DecryptString("", 4));
        }
        Image image = ObjectTable.GetObject(GetObjectId(emfRecordFlags)) as Image;
        if (image == null)
        {
            return;
        }
        int offset = 0;
        int size = GdiPlayerBase.IntSize;
        // A negative attributes id means the record has none.
        int attributesId = BitConverter.ToInt32(emr, offset);
        if (attributesId >= 0)
        {
            ObjectTable.GetObject(attributesId);
        }
        offset += size;
        GraphicsUnit unit = (GraphicsUnit)BitConverter.ToInt32(emr, offset);
        offset += size;
        size = GdiPlayerBase.FloatSize;
        RectangleF source = ReadRectangleF(emr, ref offset, size);
        size = GetPointSize(emfRecordFlags);
        RectangleF destination = ReadRectangleF(emr, ref offset, size);
        // Non-PNG bitmaps are re-encoded by EncodeImage. When that gives null the original image
        // is drawn; otherwise a decoded copy is drawn and then disposed along with its stream.
        MemoryStream stream = EncodeImage(image);
        if (stream == null)
        {
            GetContext().DrawImage(image, destination, source, unit);
            return;
        }
        Image encoded = Image.FromStream(stream);
        GetContext().DrawImage(encoded, destination, source, unit);
        encoded.Dispose();
        stream.Dispose();
    }

    /// <summary>
    /// Works like PlayDrawImage, but the destination is a point array instead of a rectangle. The
    /// image attributes are passed to the context when the id is non-negative and names an
    /// ImageAttributes object in the table.
    /// </summary>
    private void PlayDrawImagePoints(byte[] emr, int emfRecordFlags)
    {
        if (emr == null)
        {
            throw new ArgumentNullException(PdfNamedAction.DecryptString("", 18));
        }
        Image image = ObjectTable.GetObject(GetObjectId(emfRecordFlags)) as Image;
        if (image == null)
        {
            return;
        }
        int offset = 0;
        int size = GdiPlayerBase.IntSize;
        int attributesId = BitConverter.ToInt32(emr, offset);
        offset += size;
        ImageAttributes attributes = attributesId >= 0 ? ObjectTable.GetObject(attributesId) as ImageAttributes : null;
        GraphicsUnit unit = (GraphicsUnit)BitConverter.ToInt32(emr, offset);
        offset += size;
        size = GdiPlayerBase.FloatSize;
        RectangleF source = ReadRectangleF(emr, ref offset, size);
        int count = BitConverter.ToInt32(emr, offset);
        offset += size;
        size = GetPointSize(emfRecordFlags);
        PointF[] points = ReadPoints(emr, ref offset, count, size);
        MemoryStream stream = EncodeImage(image);
        if (stream == null)
        {
            GetContext().DrawImage(image, points, source, unit, attributes);
            return;
        }
        Image encoded = Image.FromStream(stream);
        GetContext().DrawImage(encoded, points, source, unit, attributes);
        encoded.Dispose();
        stream.Dispose();
    }

    /// <summary>
    /// Reads a point count and the points, and draws them as a connected polyline.
    /// </summary>
    private void PlayDrawLines(byte[] emr, int emfRecordFlags)
    {
        if (emr == null)
        {
            throw new ArgumentNullException(PdfNamedAction.DecryptString("", 2));
        }
        Pen pen = ObjectTable.GetObject(GetObjectId(emfRecordFlags)) as Pen;
        if (pen == null)
        {
            return;
        }
        int offset = 0;
        int size = GdiPlayerBase.IntSize;
        int count = BitConverter.ToInt32(emr, offset);
        offset += size;
        size = GetPointSize(emfRecordFlags);
        PointF[] points = ReadPoints(emr, ref offset, count, size);
        GetContext().DrawLines(pen, points);
    }

    /// <summary>
    /// The pen id comes from the first four bytes of data, while the path id comes from the flags.
    /// The record is skipped if either lookup does not give the expected type.
    /// </summary>
    private void PlayDrawPath(byte[] emr, int emfRecordFlags)
    {
        if (emr == null)
        {
            throw new ArgumentNullException(PdfNamedAction.DecryptString("", 11));
        }
        int penId = BitConverter.ToInt32(emr, 0);
        Pen pen = ObjectTable.GetObject(penId) as Pen;
        GraphicsPath path = ObjectTable.GetObject(GetObjectId(emfRecordFlags)) as GraphicsPath;
        if (pen == null || path == null)
        {
            return;
        }
        GetContext().DrawPath(pen, path);
    }

    /// <summary>
    /// Same layout as PlayDrawArc: start and sweep angles as floats, then the bounding rectangle in
    /// the flag-selected point size.
    /// </summary>
    private void PlayDrawPie(byte[] emr, int emfRecordFlags)
    {
        if (emr == null)
        {
            throw new ArgumentNullException(PdfNamedAction.DecryptString("", 18));
        }
        Pen pen = ObjectTable.GetObject(GetObjectId(emfRecordFlags)) as Pen;
        if (pen == null)
        {
            return;
        }
        int offset = 0;
        int size = GdiPlayerBase.FloatSize;
        float startAngle = ReadFloat(emr, offset, size);
        offset += size;
        float sweepAngle = ReadFloat(emr, offset, size);
        offset += size;
        size = GetPointSize(emfRecordFlags);
        RectangleF rectangle = ReadRectangleF(emr, ref offset, size);
        GetContext().DrawPie(pen, rectangle, startAngle, sweepAngle);
    }

    /// <summary>
    /// Reads a count and that many rectangles. Before allocating, EnsureAvailable checks that count
    /// rectangles of four coordinates each fit in the rest of the buffer, so an oversized or
    /// negative count throws instead of allocating.
    /// </summary>
    private void PlayDrawRects(byte[] emr, int emfRecordFlags)
    {
        if (emr == null)
        {
            throw new ArgumentNullException(PdfNamedAction.DecryptString("", 11));
        }
        Pen pen = ObjectTable.GetObject(GetObjectId(emfRecordFlags)) as Pen;
        if (pen == null)
        {
            return;
        }
        int offset = 0;
        int size = GdiPlayerBase.IntSize;
        int count = BitConverter.ToInt32(emr, offset);
        offset += size;
        size = GetPointSize(emfRecordFlags);
        EnsureAvailable(emr, offset, count, 4 * size);
        RectangleF[] rectangles = new RectangleF[count];
        for (int i = 0; i < count; i++)
        {
            rectangles[i] = ReadRectangleF(emr, ref offset, size);
        }
        GetContext().DrawRectangles(pen, rectangles);
    }

    /// <summary>
    /// Draws a text record. The data holds the brush (an inline color or a table id), the format
    /// id, the text length in characters, the layout rectangle and the UTF-16 text; the font comes
    /// from the flags id. Unicode text the PDF font cannot show may be switched to Arial,
    /// Devanagari text is drawn as a filled path, and the rest goes through the context's
    /// DrawString.
    /// </summary>
    private void PlayDrawString(byte[] emr, int emfRecordFlags)
    {
        if (emr == null)
        {
            throw new ArgumentNullException(PdfNamedAction.DecryptString("", 9));
        }
        int offset = 0;
        int size = GdiPlayerBase.FloatSize;
        bool useGraphicsPath = false;
        Font font = ObjectTable.GetFont(GetObjectId(emfRecordFlags));
        bool ownsBrush;
        Brush brush = ReadBrush(emr, ref offset, emfRecordFlags, out ownsBrush);
        // Cleared for each string; TryUseEmbeddedFont sets it again if a private font is picked.
        GetContext().SetCustomFontUsed(false);
        int formatId = BitConverter.ToInt32(emr, offset);
        offset += GdiPlayerBase.IntSize;
        StringFormat format = formatId >= 0 ? ObjectTable.GetObject(formatId) as StringFormat : null;
        int length = BitConverter.ToInt32(emr, offset);
        offset += GdiPlayerBase.IntSize;
        RectangleF layout = ReadRectangleF(emr, ref offset, size);
        // length counts UTF-16 characters, so twice that many bytes are decoded.
        string text = new string(Encoding.Unicode.GetChars(emr, offset, length * 2));

        // When the PDF font lacks glyphs for the line, right-to-left formats take Arial. Other
        // text takes Arial only for the font name returned by DecryptString, and only when no
        // embedded font of that name is registered.
        if (PdfString.IsUnicode(text))
        {
            PdfFontBase pdfFont = new PdfTrueTypeFont(font);
            if (!pdfFont.GetLineInFont(text))
            {
                if (format != null && (format.FormatFlags & StringFormatFlags.DirectionRightToLeft) != 0)
                {
                    SubstituteFont(ref font, ref layout);
                }
                else if (font.Name.ToLower().Equals(PdfNamedAction.DecryptString("", 9)) && !TryUseEmbeddedFont(ref font))
                {
                    SubstituteFont(ref font, ref layout);
                }
            }
            // Devanagari text is filled as glyph outlines instead of being drawn as text.
            useGraphicsPath = ContainsDevanagari(text);
        }

        // A second check for the same font name applies whether or not the text is Unicode; a font
        // already replaced by Arial above no longer matches.
        if (font.Name.ToLower().Equals(PdfNamedAction.DecryptString("", 9)) && !TryUseEmbeddedFont(ref font))
        {
            // The clone keeps the original metrics for the baseline shift and width comparison
            // after font is reassigned; it is disposed in the finally block.
            Font original = font.Clone() as Font;
            try
            {
                font = new Font("Arial", font.Size, font.Style);
                AdjustBaseline(original, font, ref layout);
                SizeF originalSize = MeasureString2(text, original, null);
                SizeF newSize = MeasureString2(text, font, null);
                // For bold text the Arial font is shrunk in 0.01-point steps until it is less than
                // 0.75 points wider than the original. Example: a font measuring 2 points too wide
                // is reduced and remeasured repeatedly until the difference drops below 0.75.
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

        // The path is built from the font's family, style and size with the layout rectangle and
        // format, then filled with the brush the text would have used.
        if (useGraphicsPath)
        {
            GraphicsPath path = new GraphicsPath();
            path.AddString(text, font.FontFamily, (int)font.Style, font.Size, layout, format);
            GetContext().FillPath(brush, path);
            path.Dispose();
        }
        else if (format != null && font != null && IsValidRectangle(layout))
        {
            // Text with a format is drawn only when the layout rectangle has no NaN field.
            GetContext().DrawString(text, font, brush, layout, format);
        }
        else if (font != null && IsValidRectangle(layout))
        {
            // A zero-sized layout with the named font grows the font in half-point steps.
            // measured.Height minus extra equals the original font's line height, so the loop
            // stops once the PDF measurement of the grown font reaches that height.
            if (layout.Width == 0f && layout.Height == 0f && font.Name.ToLower().Equals(PdfNamedAction.DecryptString("", 9)))
            {
                using (Bitmap bitmap = new Bitmap(1, 1))
                using (Graphics graphics = Graphics.FromImage(bitmap))
                {
                    SizeF measured = graphics.MeasureString(text, font);
                    SizeF pdfSize = new PdfTrueTypeFont(font).MeasureString(text);
                    float extra = measured.Height - font.Height;
                    while (measured.Height - extra > pdfSize.Height)
                    {
                        float grownSize = font.Size + 0.5f;
                        font = new Font(font.Name, grownSize, font.Style);
                        pdfSize = new PdfTrueTypeFont(font).MeasureString(text);
                    }
                }
            }
            GetContext().DrawString(text, font, brush, layout);
        }

        // Only a brush created from an inline color is disposed here; table brushes stay with the
        // object table.
        if (ownsBrush)
        {
            brush.Dispose();
        }
    }

    /// <summary>
    /// Replaces font with an Arial font of the same size and style, and moves layout so the new
    /// baseline lands where the old one was. The clone used for the metrics is disposed; the font
    /// object passed in is not.
    /// </summary>
    private void SubstituteFont(ref Font font, ref RectangleF layout)
    {
        Font previous = font.Clone() as Font;
        font = new Font("Arial", font.Size, font.Style);
        AdjustBaseline(previous, font, ref layout);
        previous.Dispose();
    }

    /// <summary>
    /// Looks up a registered font family first by the lower-cased original name plus the context's
    /// style suffix, then by the plain name. On a match, font becomes a font of the same size and
    /// style from the first family of that entry's private collection, and the context is marked as
    /// using a custom font. With no match, font is left unchanged and false is returned.
    /// </summary>
    private bool TryUseEmbeddedFont(ref Font font)
    {
        string name = font.OriginalFontName.ToLowerInvariant();
        string styledName = string.Concat(name, GetContext().GetStyleSuffix(font.Style));
        var fontFamilies = GetContext().GetFontFamilies();
        string key = null;
        if (fontFamilies.Count > 0 && fontFamilies.ContainsKey(styledName))
        {
            key = styledName;
        }
        else if (fontFamilies.Count > 0 && fontFamilies.ContainsKey(name))
        {
            key = name;
        }
        if (key == null)
        {
            return false;
        }
        FontFamilyEntry entry = fontFamilies[key];
        PrivateFontCollection collection = entry.GetFontCollection();
        font = new Font(collection.Families[0], font.Size, font.Style);
        GetContext().SetCustomFontUsed(true);
        return true;
    }

    /// <summary>
    /// Measures text with GDI+ character ranges on a 1 by 1 bitmap at 96 DPI in points, over an
    /// effectively unbounded layout so nothing wraps. Null or empty text gives SizeF.Empty.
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
        // A caller-supplied format gets its measurable ranges replaced and is not disposed; a
        // format created here is disposed before returning.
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
                // The left offset is added twice, once for each side. Example: bounds at X 1.5
                // with width 40 give a width of 43.
                bounds.Width += 2f * bounds.X;
                if (regions != null)
                {
                    regions[0].Dispose();
                }
            }
        }
        if (ownsFormat)
        {
            format.Dispose();
        }
        return bounds.Size;
    }

    /// <summary>
    /// Typographic format that counts trailing spaces and does not clip, used when MeasureString2
    /// gets no format.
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
    /// Moves the layout top by the difference between the two fonts' ascents, each taken as font
    /// height times ascent over metric height. Example: an original ascent of 9 and a replacement
    /// ascent of 8 move Y down by 1.
    /// </summary>
    private void AdjustBaseline(Font original, Font replacement, ref RectangleF layout)
    {
        PdfFontBase originalFont = new PdfTrueTypeFont(original);
        PdfFontBase replacementFont = new PdfTrueTypeFont(replacement);
        layout.Y += originalFont.Height * (originalFont.Metrics.Ascent / originalFont.Metrics.Height)
            - replacementFont.Height * (replacementFont.Metrics.Ascent / replacementFont.Metrics.Height);
    }

    /// <summary>
    /// Draws positioned glyphs. After the brush come two integers that are passed over, then the
    /// glyph count and the UTF-16 glyphs, then one point per glyph read in FloatSize units. Each
    /// glyph is drawn as its own string.
    /// </summary>
    private void PlayDrawDriverString(byte[] emr, int emfRecordFlags)
    {
        Font font = ObjectTable.GetFont(GetObjectId(emfRecordFlags));
        int offset = 0;
        int size = GdiPlayerBase.FloatSize;
        bool ownsBrush;
        Brush brush = ReadBrush(emr, ref offset, emfRecordFlags, out ownsBrush);
        BitConverter.ToInt32(emr, offset);
        offset += GdiPlayerBase.IntSize;
        BitConverter.ToInt32(emr, offset);
        offset += GdiPlayerBase.IntSize;
        int length = BitConverter.ToInt32(emr, offset);
        offset += GdiPlayerBase.IntSize;
        char[] glyphs = Encoding.Unicode.GetChars(emr, offset, length * 2);
        offset += length * 2;
        foreach (char glyph in glyphs)
        {
            PointF point = ReadPoint(emr, ref offset, size);
            // The layout top is raised by the font's size in points, so the glyph is drawn above
            // the recorded point instead of hanging below it.
            RectangleF layout = new RectangleF(point.X, point.Y - font.SizeInPoints, 0f, 0f);
            GetContext().DrawString(glyph.ToString(), font, brush, layout);
        }
        if (ownsBrush)
        {
            brush.Dispose();
        }
    }

    /// <summary>
    /// Ends the container that PlayBeginContainer or PlayBeginContainerNoParams stored under the
    /// record's stack index. Nested metafiles skip this, just as they skip the begin.
    /// </summary>
    private void PlayEndContainer(byte[] emr)
    {
        if (GetContext().IsNestedMetafile())
        {
            return;
        }
        if (emr == null)
        {
            throw new ArgumentNullException(PdfNamedAction.DecryptString("", 13));
        }
        int stackIndex = BitConverter.ToInt32(emr, 0);
        GraphicsContainer container = ObjectTable.TakeObject(stackIndex) as GraphicsContainer;
        GetContext().EndContainer(container);
    }

    /// <summary>
    /// Reads the brush, tension, point count and points, and fills the closed curve; the fill mode
    /// comes from bit 0x2000 of the flags.
    /// </summary>
    private void PlayFillClosedCurve(byte[] emr, int emfRecordFlags)
    {
        FillMode fillMode = GetFillMode(emfRecordFlags);
        int offset = 0;
        Brush brush = ReadBrush(emr, ref offset, emfRecordFlags);
        float tension = ReadFloat(emr, offset, GdiPlayerBase.FloatSize);
        offset += GdiPlayerBase.FloatSize;
        int count = BitConverter.ToInt32(emr, offset);
        offset += GdiPlayerBase.IntSize;
        int pointSize = GetPointSize(emfRecordFlags);
        PointF[] points = ReadPoints(emr, ref offset, count, pointSize);
        GetContext().FillClosedCurve(brush, points, fillMode, tension);
    }

    /// <summary>
    /// Fills the ellipse bounded by the rectangle, using an inline-color brush or a table brush.
    /// </summary>
    private void PlayFillEllipse(byte[] emr, int emfRecordFlags)
    {
        if (emr == null)
        {
            throw new ArgumentNullException(PdfNamedAction.DecryptString("", 16));
        }
        int offset = 0;
        Brush brush = ReadBrush(emr, ref offset, emfRecordFlags);
        int size = GetPointSize(emfRecordFlags);
        RectangleF rectangle = ReadRectangleF(emr, ref offset, size);
        GetContext().FillEllipse(brush, rectangle);
    }

    /// <summary>
    /// The brush is read before the path check, but a missing path still skips the fill.
    /// </summary>
    private void PlayFillPath(byte[] emr, int emfRecordFlags)
    {
        if (emr == null)
        {
            throw new ArgumentNullException(PdfNamedAction.DecryptString("", 6));
        }
        GraphicsPath path = ObjectTable.GetObject(GetObjectId(emfRecordFlags)) as GraphicsPath;
        int offset = 0;
        Brush brush = ReadBrush(emr, ref offset, emfRecordFlags);
        if (path == null)
        {
            return;
        }
        GetContext().FillPath(brush, path);
    }

    /// <summary>
    /// The brush comes first, then the start and sweep angles as floats, then the rectangle in the
    /// flag-selected point size.
    /// </summary>
    private void PlayFillPie(byte[] emr, int emfRecordFlags)
    {
        if (emr == null)
        {
            throw new ArgumentNullException(PdfNamedAction.DecryptString("", 1));
        }
        int offset = 0;
        Brush brush = ReadBrush(emr, ref offset, emfRecordFlags);
        int size = GdiPlayerBase.FloatSize;
        float startAngle = ReadFloat(emr, offset, size);
        offset += size;
        float sweepAngle = ReadFloat(emr, offset, size);
        offset += size;
        size = GetPointSize(emfRecordFlags);
        RectangleF rectangle = ReadRectangleF(emr, ref offset, size);
        GetContext().FillPie(brush, rectangle.X, rectangle.Y, rectangle.Width, rectangle.Height, startAngle, sweepAngle);
    }

    /// <summary>
    /// Reads the brush, the point count and the points, and fills the polygon.
    /// </summary>
    private void PlayFillPolygon(byte[] emr, int emfRecordFlags)
    {
        if (emr == null)
        {
            throw new ArgumentNullException(PdfNamedAction.DecryptString("", 5));
        }
        int offset = 0;
        Brush brush = ReadBrush(emr, ref offset, emfRecordFlags);
        int size = GdiPlayerBase.IntSize;
        int count = BitConverter.ToInt32(emr, offset);
        offset += size;
        size = GetPointSize(emfRecordFlags);
        PointF[] points = ReadPoints(emr, ref offset, count, size);
        GetContext().FillPolygon(brush, points);
    }

    /// <summary>
    /// Reads the brush and the rectangles, with the same bounds check as PlayDrawRects.
    /// </summary>
    private void PlayFillRects(byte[] emr, int emfRecordFlags)
    {
        if (emr == null)
        {
            throw new ArgumentNullException(PdfNamedAction.DecryptString("", 10));
        }
        int offset = 0;
        Brush brush = ReadBrush(emr, ref offset, emfRecordFlags);
        int size = GdiPlayerBase.IntSize;
        int count = BitConverter.ToInt32(emr, offset);
        offset += size;
        size = GetPointSize(emfRecordFlags);
        EnsureAvailable(emr, offset, count, 4 * size);
        RectangleF[] rectangles = new RectangleF[count];
        for (int i = 0; i < count; i++)
        {
            rectangles[i] = ReadRectangleF(emr, ref offset, size);
        }
        // This check applies only while the flag is set. A brush that is not solid, or a solid
        // brush with any color channel at 255, is not drawn and clears the flag. A solid brush
        // with no channel at 255 is drawn and leaves the flag set, so the check runs again on the
        // next record.
        if (isFirstTimeFillPath)
        {
            SolidBrush solidBrush = brush as SolidBrush;
            if (solidBrush == null || solidBrush.Color.R == 255 || solidBrush.Color.G == 255 || solidBrush.Color.B == 255)
            {
                isFirstTimeFillPath = false;
                return;
            }
        }
        GetContext().FillRectangles(brush, rectangles);
    }

    /// <summary>
    /// Fills the table region named by the flags. The brush is read first, and a missing region
    /// skips the fill.
    /// </summary>
    private void PlayFillRegion(byte[] emr, int emfRecordFlags)
    {
        if (emr == null)
        {
            throw new ArgumentNullException(PdfNamedAction.DecryptString("", 10));
        }
        int offset = 0;
        Brush brush = ReadBrush(emr, ref offset, emfRecordFlags);
        Region region = ObjectTable.GetObject(GetObjectId(emfRecordFlags)) as Region;
        if (region == null)
        {
            return;
        }
        GetContext().FillRegion(brush, region);
    }

    /// <summary>
    /// Combines the world transform with the six-float matrix in the record; bit 0x2000 of the
    /// flags appends it instead of prepending.
    /// </summary>
    private void PlayMultiplyWorldTransform(byte[] emr, int emfRecordFlags)
    {
        if (emr == null)
        {
            throw new ArgumentNullException(PdfNamedAction.DecryptString("", 19));
        }
        int offset = 0;
        int size = GdiPlayerBase.FloatSize;
        Matrix matrix = ReadMatrix(emr, ref offset, size);
        MatrixOrder order = GetMatrixOrder(emfRecordFlags);
        GetContext().MultiplyTransform(matrix, order);
    }

    /// <summary>
    /// Decodes an object definition and stores it in the object table. The object type is bits 8 to
    /// 15 of the flags and the id is the low byte; for example, flags 0x0203 give type 0x0200 and
    /// id 3. Unlisted types, or readers that return null, leave the table unchanged.
    /// </summary>
    private void PlayObject(byte[] emr, int emfRecordFlags)
    {
        if (emr == null)
        {
            throw new ArgumentNullException(PdfNamedAction.DecryptString("", 19));
        }
        ObjectType objectType = (ObjectType)(emfRecordFlags & 0xFF00);
        int objectId = GetObjectId(emfRecordFlags);
        int offset = 0;
        object value = null;
        switch (objectType)
        {
            case ObjectType.Brush:
                value = ReadBrushObject(emr, ref offset);
                break;
            case ObjectType.Pen:
                value = ReadPen(emr, ref offset);
                break;
            case ObjectType.Path:
                value = ReadPath(emr, ref offset);
                break;
            case ObjectType.Region:
                value = ReadRegion(emr, ref offset);
                break;
            case ObjectType.Image:
                value = ReadImage(emr, ref offset);
                break;
            case ObjectType.Font:
                value = ReadFont(emr, ref offset);
                break;
            case ObjectType.StringFormat:
                value = ReadStringFormat(emr, ref offset);
                break;
        }
        if (value != null)
        {
            ObjectTable.SetObject(objectId, value);
        }
    }

    /// <summary>
    /// Moves the clip by dx and dy, read as two floats.
    /// </summary>
    private void PlayOffsetClip(byte[] emr)
    {
        if (emr == null)
        {
            throw new ArgumentNullException(PdfNamedAction.DecryptString("", 1));
        }
        int offset = 0;
        int size = GdiPlayerBase.FloatSize;
        float dx = ReadFloat(emr, offset, size);
        offset += size;
        float dy = ReadFloat(emr, offset, size);
        offset += size;
        GetContext().TranslateClip(dx, dy);
    }

    private void PlayResetClip(byte[] emr)
    {
        if (emr == null)
        {
            throw new ArgumentNullException(PdfNamedAction.DecryptString("", 9));
        }
        GetContext().ResetClip();
    }

    private void PlayResetWorldTransform(byte[] emr)
    {
        if (emr == null)
        {
            throw new ArgumentNullException(PdfNamedAction.DecryptString("", 16));
        }
        GetContext().ResetTransform();
    }

    /// <summary>
    /// Restores the graphics state that PlaySave stored under the same stack index, read from the
    /// record's first four bytes.
    /// </summary>
    private void PlayRestore(byte[] emr)
    {
        if (emr == null)
        {
            throw new ArgumentNullException(PdfNamedAction.DecryptString("", 10));
        }
        int stackIndex = BitConverter.ToInt32(emr, 0);
        GraphicsState state = ObjectTable.TakeObject(stackIndex) as GraphicsState;
        GetContext().Restore(state);
    }

    /// <summary>
    /// Rotates the world transform by the recorded angle, prepended unless bit 0x2000 of the flags
    /// is set.
    /// </summary>
    private void PlayRotateWorldTransform(byte[] emr, int emfRecordFlags)
    {
        if (emr == null)
        {
            throw new ArgumentNullException(PdfNamedAction.DecryptString("", 3));
        }
        int offset = 0;
        int size = GdiPlayerBase.FloatSize;
        float angle = ReadFloat(emr, offset, size);
        MatrixOrder order = GetMatrixOrder(emfRecordFlags);
        GetContext().RotateTransform(angle, order);
    }

    /// <summary>
    /// Saves the context state and keeps it in the table under the record's stack index, for
    /// PlayRestore.
    /// </summary>
    private void PlaySave(byte[] emr)
    {
        if (emr == null)
        {
            throw new ArgumentNullException(PdfNamedAction.DecryptString("", 14));
        }
        int stackIndex = BitConverter.ToInt32(emr, 0);
        ObjectTable.AddState(stackIndex, GetContext().Save());
    }

    /// <summary>
    /// Scales the world transform by two floats; the matrix order comes from the flags.
    /// </summary>
    private void PlayScaleWorldTransform(byte[] emr, int emfRecordFlags)
    {
        if (emr == null)
        {
            throw new ArgumentNullException(PdfNamedAction.DecryptString("", 13));
        }
        int offset = 0;
        int size = GdiPlayerBase.FloatSize;
        float scaleX = ReadFloat(emr, offset, size);
        offset += size;
        float scaleY = ReadFloat(emr, offset, size);
        offset += size;
        MatrixOrder order = GetMatrixOrder(emfRecordFlags);
        GetContext().ScaleTransform(scaleX, scaleY, order);
    }

    private void PlaySetAntiAliasMode(byte[] emr, int emfRecordFlags)
    {
        if (emr == null)
        {
            throw new ArgumentNullException(PdfNamedAction.DecryptString("", 8));
        }
    }

    /// <summary>
    /// Sets the clip from the table path named by the flags, combined using the mode in bits 8 to
    /// 15. The using block disposes the path taken from the table once the clip is set.
    /// </summary>
    private void PlaySetClipPath(byte[] emr, int emfRecordFlags)
    {
        if (emr == null)
        {
            throw new ArgumentNullException(PdfNamedAction.DecryptString("", 16));
        }
        CombineMode combineMode = GetCombineMode(emfRecordFlags);
        GraphicsPath path = ObjectTable.GetObject(GetObjectId(emfRecordFlags)) as GraphicsPath;
        using (path)
        {
            if (path != null)
            {
                GetContext().SetClip(path, combineMode);
            }
        }
    }

    /// <summary>
    /// Sets the clip from a float rectangle, combined with the mode in bits 8 to 15 of the flags.
    /// </summary>
    private void PlaySetClipRect(byte[] emr, int emfRecordFlags)
    {
        if (emr == null)
        {
            throw new ArgumentNullException(PdfNamedAction.DecryptString("", 13));
        }
        int offset = 0;
        int size = GdiPlayerBase.FloatSize;
        RectangleF rectangle = ReadRectangleF(emr, ref offset, size);
        CombineMode combineMode = GetCombineMode(emfRecordFlags);
        GetContext().SetClip(rectangle, combineMode);
    }

    /// <summary>
    /// A missing region, or one that is empty when measured against the table's graphics, leaves
    /// the clip unchanged.
    /// </summary>
    private void PlaySetClipRegion(byte[] emr, int emfRecordFlags)
    {
        if (emr == null)
        {
            throw new ArgumentNullException(PdfNamedAction.DecryptString("", 0));
        }
        CombineMode combineMode = GetCombineMode(emfRecordFlags);
        Region region = ObjectTable.GetObject(GetObjectId(emfRecordFlags)) as Region;
        if (region == null)
        {
            return;
        }
        if (region.IsEmpty(ObjectTable.GetGraphics()))
        {
            return;
        }
        GetContext().SetClip(region, combineMode);
    }

    private void PlaySetCompositingMode(byte[] emr, int emfRecordFlags)
    {
    }

    private void PlaySetCompositingQuality(byte[] emr, int emfRecordFlags)
    {
    }

    private void PlaySetInterpolationMode(byte[] emr, int emfRecordFlags)
    {
    }

    /// <summary>
    /// The flags hold the page unit and the data holds the page scale. A World unit leaves the page
    /// transform alone; Point is kept, and any other unit becomes Pixel. The scale is multiplied by
    /// the context's scale factor, so a factor of 2 and a recorded scale of 0.5 give a page scale
    /// of 1.
    /// </summary>
    private void PlaySetPageTransform(byte[] emr, int emfRecordFlags)
    {
        if (emr == null)
        {
            throw new ArgumentNullException(PdfNamedAction.DecryptString("", 14));
        }
        GraphicsUnit unit = (GraphicsUnit)emfRecordFlags;
        float scale = BitConverter.ToSingle(emr, 0);
        if (unit == GraphicsUnit.World)
        {
            return;
        }
        GraphicsContext context = GetContext();
        context.SetPageUnit(unit == GraphicsUnit.Point ? unit : GraphicsUnit.Pixel);
        GetContext().SetPageScale(GetContext().GetScaleFactor() * scale);
    }

    private void PlaySetPixelOffsetMode(byte[] emr, int emfRecordFlags)
    {
    }

    /// <summary>
    /// Sets the rendering origin from two integers.
    /// </summary>
    private void PlaySetRenderingOrigin(byte[] emr)
    {
        if (emr == null)
        {
            throw new ArgumentNullException(PdfNamedAction.DecryptString("", 3));
        }
        int offset = 0;
        int size = GdiPlayerBase.IntSize;
        int x = BitConverter.ToInt32(emr, offset);
        offset += size;
        int y = BitConverter.ToInt32(emr, offset);
        GetContext().SetRenderingOrigin(new Point(x, y));
    }

    private void PlaySetTextContrast(int emfRecordFlags)
    {
    }

    /// <summary>
    /// The flags value is used directly as the TextRenderingHint on the context's Graphics.
    /// </summary>
    private void PlaySetTextRenderingHint(int emfRecordFlags)
    {
        TextRenderingHint hint = (TextRenderingHint)emfRecordFlags;
        GetContext().GetGraphics().TextRenderingHint = hint;
    }

    /// <summary>
    /// Replaces the world transform with the six-float matrix in the record.
    /// </summary>
    private void PlaySetWorldTransform(byte[] emr)
    {
        int offset = 0;
        int size = GdiPlayerBase.FloatSize;
        Matrix matrix = ReadMatrix(emr, ref offset, size);
        GetContext().SetTransform(matrix);
    }

    /// <summary>
    /// Translates the world transform by two floats; bit 0x2000 of the flags appends instead of
    /// prepending.
    /// </summary>
    private void PlayTranslateWorldTransform(byte[] emr, int emfRecordFlags)
    {
        if (emr == null)
        {
            throw new ArgumentNullException(PdfNamedAction.DecryptString("", 15));
        }
        int offset = 0;
        int size = GdiPlayerBase.FloatSize;
        float dx = ReadFloat(emr, offset, size);
        offset += size;
        float dy = ReadFloat(emr, offset, size);
        offset += size;
        MatrixOrder order = GetMatrixOrder(emfRecordFlags);
        GetContext().TranslateTransform(dx, dy, order);
    }

    /// <summary>
    /// Decodes a pen object: version, one skipped integer, the pen flags, a skipped integer and the
    /// width. Then comes one optional field for each set flag, in a fixed order that must match the
    /// data, and finally the pen's brush. The custom end-cap path is reset at the start and rebuilt
    /// only when that flag is set, so it belongs to the most recently decoded pen.
    /// </summary>
    private Pen ReadPen(byte[] data, ref int offset)
    {
        if (data == null)
        {
            throw new ArgumentNullException(PdfNamedAction.DecryptString("", 2));
        }
        customEndCapPath = null;
        Pen pen = null;
        int version = BitConverter.ToInt32(data, offset);
        offset += GdiPlayerBase.IntSize;
        offset += GdiPlayerBase.IntSize;
        int floatSize = GdiPlayerBase.FloatSize;
        PenFlags penFlags = (PenFlags)BitConverter.ToInt32(data, offset);
        offset += GdiPlayerBase.IntSize;
        offset += GdiPlayerBase.IntSize;
        float width = ReadFloat(data, offset, floatSize);
        offset += floatSize;
        // The pen starts with an empty color; its fill is set from the brush decoded last.
        pen = new Pen(Color.Empty, width);
        if ((penFlags & PenFlags.Transform) != 0)
        {
            pen.Transform = ReadMatrix(data, ref offset, GdiPlayerBase.FloatSize);
        }
        if ((penFlags & PenFlags.StartCap) != 0)
        {
            LineCap startCap = (LineCap)BitConverter.ToInt32(data, offset);
            offset += GdiPlayerBase.IntSize;
            pen.StartCap = startCap;
        }
        if ((penFlags & PenFlags.EndCap) != 0)
        {
            LineCap endCap = (LineCap)BitConverter.ToInt32(data, offset);
            offset += GdiPlayerBase.IntSize;
            pen.EndCap = endCap;
        }
        if ((penFlags & PenFlags.LineJoin) != 0)
        {
            LineJoin lineJoin = (LineJoin)BitConverter.ToInt32(data, offset);
            offset += GdiPlayerBase.IntSize;
            pen.LineJoin = lineJoin;
        }
        if ((penFlags & PenFlags.MiterLimit) != 0)
        {
            float miterLimit = BitConverter.ToSingle(data, offset);
            offset += GdiPlayerBase.FloatSize;
            pen.MiterLimit = miterLimit;
        }
        if ((penFlags & PenFlags.DashStyle) != 0)
        {
            DashStyle dashStyle = (DashStyle)BitConverter.ToInt32(data, offset);
            offset += GdiPlayerBase.IntSize;
            pen.DashStyle = dashStyle;
        }
        if ((penFlags & PenFlags.DashCap) != 0)
        {
            DashCap dashCap = (DashCap)BitConverter.ToInt32(data, offset);
            offset += GdiPlayerBase.IntSize;
            pen.DashCap = dashCap;
        }
        if ((penFlags & PenFlags.DashOffset) != 0)
        {
            float dashOffset = BitConverter.ToSingle(data, offset);
            offset += GdiPlayerBase.FloatSize;
            pen.DashOffset = dashOffset;
        }
        if ((penFlags & PenFlags.DashPattern) != 0)
        {
            pen.DashPattern = ReadFloatArray(data, ref offset, GdiPlayerBase.FloatSize);
        }
        if ((penFlags & PenFlags.Alignment) != 0)
        {
            PenAlignment alignment = (PenAlignment)BitConverter.ToInt32(data, offset);
            offset += GdiPlayerBase.IntSize;
            pen.Alignment = alignment;
        }
        if ((penFlags & PenFlags.CompoundArray) != 0)
        {
            pen.CompoundArray = ReadFloatArray(data, ref offset, GdiPlayerBase.FloatSize);
        }
        // A custom start cap is skipped by its byte length without being decoded.
        if ((penFlags & PenFlags.CustomStartCap) != 0)
        {
            int capSize = BitConverter.ToInt32(data, offset);
            offset += GdiPlayerBase.IntSize;
            offset += capSize;
        }
        // For a custom end cap, four integers are passed over and the cap style is read. Offset
        // then steps one integer at a time until it finds a value equal to the pen's version, and
        // the cap path is read from there. The path is copied into customEndCapPath for
        // PlayDrawCurve.
        if ((penFlags & PenFlags.CustomEndCap) != 0)
        {
            BitConverter.ToInt32(data, offset);
            offset += GdiPlayerBase.IntSize;
            offset += GdiPlayerBase.IntSize;
            offset += GdiPlayerBase.IntSize;
            offset += GdiPlayerBase.IntSize;
            LineCap customEndCap = (LineCap)BitConverter.ToInt32(data, offset);
            int value;
            do
            {
                offset += GdiPlayerBase.IntSize;
                value = BitConverter.ToInt32(data, offset);
            }
            while (value != version);
            // The pen flags are passed as the path flags, so their 0x4000 bit decides the cap
            // point size.
            GraphicsPath capPath = ReadCustomCapPath(data, ref offset, (int)penFlags);
            customEndCapPath = new GraphicsPath(capPath.PathPoints, capPath.PathTypes);
            pen.Width = width;
            pen.EndCap = customEndCap;
        }
        pen.Brush = ReadBrushObject(data, ref offset);
        return pen;
    }

    /// <summary>
    /// Reads a cap path: one skipped integer, the point count, another skipped integer, the points,
    /// then one type byte per point.
    /// </summary>
    private GraphicsPath ReadCustomCapPath(byte[] data, ref int offset, int flags)
    {
        offset += GdiPlayerBase.IntSize;
        int count = BitConverter.ToInt32(data, offset);
        offset += GdiPlayerBase.IntSize;
        BitConverter.ToInt32(data, offset);
        offset += GdiPlayerBase.IntSize;
        PointF[] points = ReadPoints(data, ref offset, count, GetPointSize(flags));
        byte[] types = new byte[count];
        Array.Copy(data, offset, types, 0, count);
        GraphicsPath path = new GraphicsPath(points, types);
        offset += count;
        return path;
    }

    /// <summary>
    /// Decodes an image object after its leading integer, returning null for the Unknown format. A
    /// bitmap with non-zero width, height and stride is copied row by row into a new Bitmap. Any
    /// other bitmap, and a metafile, is decoded with Image.FromStream from the remaining or stated
    /// length.
    /// </summary>
    private Image ReadImage(byte[] data, ref int offset)
    {
        if (data == null)
        {
            throw new ArgumentNullException(PdfNamedAction.DecryptString("", 3));
        }
        offset += GdiPlayerBase.IntSize;
        int intSize = GdiPlayerBase.IntSize;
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
            // A zero width, height or stride means the following bytes are a compressed image
            // rather than raw pixels; in either case the integer after the pixel format is
            // skipped.
            isRawBitmap = width != 0 && height != 0 && stride != 0;
            offset += GdiPlayerBase.IntSize;
            if (isRawBitmap)
            {
                // The row data must fit in the buffer, and the product is computed as long so a
                // large stride times height cannot wrap. Example: stride 400 and height 300 need
                // 120000 bytes after offset.
                if (stride < 0 || height < 0 || (long)stride * height > (long)data.Length - offset)
                {
                    throw new ArgumentOutOfRangeException("stride");
                }
                length = stride * height;
                Bitmap bitmap = new Bitmap(width, height, pixelFormat);
                BitmapData bitmapData = bitmap.LockBits(new Rectangle(0, 0, width, height), ImageLockMode.ReadWrite, pixelFormat);
                // Each row copies no more than the smaller of the source stride and the locked
                // stride, so differing row padding does not overrun a destination row.
                int rowLength = Math.Min(stride, Math.Abs(bitmapData.Stride));
                for (int row = 0; row < height; row++)
                {
                    IntPtr target = new IntPtr(bitmapData.Scan0.ToInt64() + (long)row * bitmapData.Stride);
                    System.Runtime.InteropServices.Marshal.Copy(data, offset + row * stride, target, rowLength);
                }
                bitmap.UnlockBits(bitmapData);
                image = bitmap;
            }
            else
            {
                length = data.Length - offset;
            }
        }
        else if (imageFormat == ObjectImageFormat.Metafile)
        {
            // For a metafile one integer is skipped before the byte length.
            offset += GdiPlayerBase.IntSize;
            length = BitConverter.ToInt32(data, offset);
            offset += GdiPlayerBase.IntSize;
        }
        if (isRawBitmap)
        {
            return image;
        }
        // The stream wraps the record buffer from offset for length bytes; offset itself is not
        // advanced past the image data.
        MemoryStream stream = new MemoryStream(data, offset, length);
        image = Image.FromStream(stream);
        return image;
    }

    /// <summary>
    /// Decodes a path object: a leading integer, the point count, the path flags, the points, then
    /// one type byte per point, padded to a four-byte boundary. The fill mode comes from bit 0x2000
    /// of the path flags and the point size from bit 0x4000.
    /// </summary>
    private GraphicsPath ReadPath(byte[] data, ref int offset)
    {
        if (data == null)
        {
            throw new ArgumentNullException(PdfNamedAction.DecryptString("", 4));
        }
        offset += GdiPlayerBase.IntSize;
        GraphicsPath path = null;
        int size = GdiPlayerBase.FloatSize;
        int count = BitConverter.ToInt32(data, offset);
        offset += GdiPlayerBase.IntSize;
        int pathFlags = BitConverter.ToInt32(data, offset);
        offset += GdiPlayerBase.IntSize;
        FillMode fillMode = GetFillMode(pathFlags);
        // A zero or negative count gives an empty path without reading points.
        if (count <= 0)
        {
            path = new GraphicsPath();
        }
        else
        {
            size = GetPointSize(pathFlags);
            PointF[] points = ReadPoints(data, ref offset, count, size);
            byte[] types = new byte[count];
            Array.Copy(data, offset, types, 0, count);
            path = new GraphicsPath(points, types);
            offset += count;
            // Example: 5 type bytes leave 5 % 4 = 1, so 3 padding bytes are skipped and offset
            // advances by 8 in total.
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
    /// Decodes a region object. After the leading integer comes a node count, halved to give the
    /// number of combine modes, which are stored in reverse. The first node is read, then each
    /// following node is combined into it with the next mode. Reading stops early once the buffer
    /// is used up.
    /// </summary>
    private Region ReadRegion(byte[] data, ref int offset)
    {
        if (data == null)
        {
            throw new ArgumentNullException(PdfNamedAction.DecryptString("", 8));
        }
        Region region = null;
        offset += GdiPlayerBase.IntSize;
        int intSize = GdiPlayerBase.IntSize;
        int count = BitConverter.ToInt32(data, offset);
        offset += intSize;
        // Example: a stored count of 6 gives 3 modes, and the first mode read lands in the last
        // slot.
        count /= 2;
        EnsureAvailable(data, offset, count, intSize);
        CombineMode[] combineModes = new CombineMode[count];
        for (int i = 0; i < count; i++)
        {
            CombineMode combineMode = (CombineMode)BitConverter.ToInt32(data, offset);
            offset += intSize;
            combineModes[combineModes.Length - 1 - i] = combineMode;
        }
        region = ReadRegionNode(data, ref offset, intSize);
        // With no modes, or a buffer that ends after the first node, that node is returned alone.
        if (offset >= data.Length || combineModes.Length <= 0)
        {
            return region;
        }
        for (int i = 0; i < combineModes.Length; i++)
        {
            if (offset >= data.Length)
            {
                break;
            }
            CombineMode combineMode = combineModes[i];
            Region node = ReadRegionNode(data, ref offset, intSize);
            region = CombineRegions(region, node, combineMode);
        }
        return region;
    }

    /// <summary>
    /// Decodes a font object: after a leading integer come the em size, unit and style, a skipped
    /// integer, the name length in characters and the UTF-16 family name. The em size is divided by
    /// the context scale factor, so 24 with a factor of 2 gives a 12-unit font.
    /// </summary>
    private Font ReadFont(byte[] data, ref int offset)
    {
        if (data == null)
        {
            throw new ArgumentNullException(PdfNamedAction.DecryptString("", 1));
        }
        offset += GdiPlayerBase.IntSize;
        int size = GdiPlayerBase.FloatSize;
        float emSize = ReadFloat(data, offset, size);
        offset += size;
        emSize /= GetContext().GetScaleFactor();
        GraphicsUnit unit = (GraphicsUnit)BitConverter.ToInt32(data, offset);
        offset += GdiPlayerBase.IntSize;
        FontStyle style = (FontStyle)BitConverter.ToInt32(data, offset);
        offset += GdiPlayerBase.IntSize;
        offset += GdiPlayerBase.IntSize;
        int length = BitConverter.ToInt32(data, offset);
        offset += GdiPlayerBase.IntSize;
        int byteCount = length << 1;
        char[] chars = Encoding.Unicode.GetChars(data, offset, byteCount);
        offset += byteCount;
        string familyName = new string(chars);
        return new Font(familyName, emSize, style, unit);
    }

    /// <summary>
    /// Decodes a string format. The layout is a leading integer, flags, a skipped integer,
    /// alignment, line alignment, digit substitution and its language, first tab offset, hotkey
    /// prefix and 12 skipped bytes. Trimming follows, then the tab stop and character range counts,
    /// then both arrays.
    /// </summary>
    private StringFormat ReadStringFormat(byte[] data, ref int offset)
    {
        if (data == null)
        {
            throw new ArgumentNullException(PdfNamedAction.DecryptString("", 10));
        }
        offset += GdiPlayerBase.IntSize;
        int intSize = GdiPlayerBase.IntSize;
        StringFormatFlags formatFlags = (StringFormatFlags)BitConverter.ToInt32(data, offset);
        offset += intSize;
        StringFormat format = new StringFormat(formatFlags);
        offset += intSize;
        format.Alignment = (StringAlignment)BitConverter.ToInt32(data, offset);
        offset += intSize;
        format.LineAlignment = (StringAlignment)BitConverter.ToInt32(data, offset);
        offset += intSize;
        StringDigitSubstitute digitSubstitute = (StringDigitSubstitute)BitConverter.ToInt32(data, offset);
        offset += intSize;
        // Only the low 16 bits of the digit language are used.
        int digitLanguage = BitConverter.ToInt32(data, offset) & 65535;
        offset += intSize;
        format.SetDigitSubstitution(digitLanguage, digitSubstitute);
        float firstTabOffset = BitConverter.ToSingle(data, offset);
        offset += GdiPlayerBase.FloatSize;
        format.HotkeyPrefix = (HotkeyPrefix)BitConverter.ToInt32(data, offset);
        offset += intSize;
        offset += 12;
        format.Trimming = (StringTrimming)BitConverter.ToInt32(data, offset);
        offset += intSize;
        int tabStopCount = BitConverter.ToInt32(data, offset);
        offset += intSize;
        int rangeCount = BitConverter.ToInt32(data, offset);
        offset += intSize;
        if (tabStopCount > 0)
        {
            EnsureAvailable(data, offset, tabStopCount, GdiPlayerBase.FloatSize);
            float[] tabStops = new float[tabStopCount];
            for (int i = 0; i < tabStopCount; i++)
            {
                tabStops[i] = BitConverter.ToSingle(data, offset);
                offset += GdiPlayerBase.FloatSize;
            }
            format.SetTabStops(firstTabOffset, tabStops);
        }
        if (rangeCount > 0)
        {
            EnsureAvailable(data, offset, rangeCount, 2 * GdiPlayerBase.IntSize);
            CharacterRange[] ranges = new CharacterRange[rangeCount];
            for (int i = 0; i < rangeCount; i++)
            {
                int first = BitConverter.ToInt32(data, offset);
                offset += GdiPlayerBase.IntSize;
                int length = BitConverter.ToInt32(data, offset);
                offset += GdiPlayerBase.IntSize;
                // The second stored value is treated as the range end, so first 2 and value 5 give
                // a range starting at 2 of length 3.
                ranges[i] = new CharacterRange(first, length - first);
            }
            format.SetMeasurableCharacterRanges(ranges);
        }
        return format;
    }

    /// <summary>
    /// Decodes a brush object after its leading integer and dispatches on the brush type; an
    /// unlisted type returns null. ReadPen uses this for the pen's fill too.
    /// </summary>
    private Brush ReadBrushObject(byte[] data, ref int offset)
    {
        offset += GdiPlayerBase.IntSize;
        BrushType brushType = (BrushType)BitConverter.ToInt32(data, offset);
        offset += GdiPlayerBase.IntSize;
        Brush brush = null;
        switch (brushType)
        {
            case BrushType.SolidBrush:
                Color color = ReadColor(data, ref offset);
                brush = new SolidBrush(color);
                break;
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
    /// Reads the hatch style followed by the foreground and background colors.
    /// </summary>
    private Brush ReadHatchBrush(byte[] data, ref int offset)
    {
        if (data == null)
        {
            throw new ArgumentNullException(PdfNamedAction.DecryptString("", 4));
        }
        int intSize = GdiPlayerBase.IntSize;
        HatchStyle hatchStyle = (HatchStyle)BitConverter.ToInt32(data, offset);
        offset += intSize;
        Color foreColor = ReadColor(data, ref offset);
        Color backColor = ReadColor(data, ref offset);
        return new HatchBrush(hatchStyle, foreColor, backColor);
    }

    /// <summary>
    /// Reads the flags, wrap mode, rectangle and four colors; only the first two colors become the
    /// gradient ends, at angle 0. An optional transform, blend and color blend follow in that
    /// order, controlled by flag bits 2, 8 and 4. Bit 128 turns on gamma correction.
    /// </summary>
    private Brush ReadLinearGradientBrush(byte[] data, ref int offset)
    {
        if (data == null)
        {
            throw new ArgumentNullException(PdfNamedAction.DecryptString("", 6));
        }
        int colorCount = 4;
        int size = GdiPlayerBase.IntSize;
        GradientBrushFlags brushFlags = ReadGradientFlags(data, ref offset);
        WrapMode wrapMode = ReadWrapMode(data, ref offset);
        size = GdiPlayerBase.FloatSize;
        RectangleF rectangle = ReadRectangleF(data, ref offset, size);
        Color[] colors = new Color[colorCount];
        for (int i = 0; i < colorCount; i++)
        {
            colors[i] = ReadColor(data, ref offset);
        }
        LinearGradientBrush brush = new LinearGradientBrush(rectangle, colors[0], colors[1], 0f);
        // A default Blend is assigned first and replaced only when the blend flag is set.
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
            offset = ReadBlend(data, offset, GdiPlayerBase.FloatSize, out positions, out factors);
            Blend blend = new Blend();
            blend.Factors = factors;
            blend.Positions = positions;
            brush.Blend = blend;
        }
        // The color blend is read only if bytes remain after the earlier parts.
        if (((int)brushFlags & 4) > 0 && offset < data.Length)
        {
            brush.InterpolationColors = ReadColorBlend(data, ref offset, GdiPlayerBase.FloatSize);
        }
        brush.GammaCorrection = ((int)brushFlags & 128) > 0;
        return brush;
    }

    /// <summary>
    /// Reads the flags, wrap mode, center color and point, the surround colors, a skipped integer
    /// and the boundary path, then builds the brush from the path's points. The optional matrix,
    /// blend, color blend and focus scales follow in that order, as the flags allow.
    /// </summary>
    private Brush ReadPathGradientBrush(byte[] data, ref int offset)
    {
        if (data == null)
        {
            throw new ArgumentNullException(PdfNamedAction.DecryptString("", 6));
        }
        GradientBrushFlags brushFlags = ReadGradientFlags(data, ref offset);
        WrapMode wrapMode = ReadWrapMode(data, ref offset);
        Color centerColor = ReadColor(data, ref offset);
        PointF centerPoint = ReadPoint(data, ref offset, GdiPlayerBase.FloatSize);
        int count = BitConverter.ToInt32(data, offset);
        offset += GdiPlayerBase.IntSize;
        // Each surround color takes four bytes, which is the element size checked here.
        EnsureAvailable(data, offset, count, 4);
        Color[] surroundColors = new Color[count];
        for (int i = 0; i < count; i++)
        {
            surroundColors[i] = ReadColor(data, ref offset);
        }
        BitConverter.ToInt32(data, offset);
        offset += GdiPlayerBase.IntSize;
        // ReadPath also skips its own leading integer.
        GraphicsPath path = ReadPath(data, ref offset);
        PathGradientBrush brush = new PathGradientBrush(path.PathPoints, wrapMode);
        brush.CenterColor = centerColor;
        brush.CenterPoint = centerPoint;
        brush.SurroundColors = surroundColors;
        brush.Blend = new Blend();
        if ((brushFlags & GradientBrushFlags.Matrix) != 0)
        {
            brush.Transform = ReadMatrix(data, ref offset, GdiPlayerBase.FloatSize);
        }
        if ((brushFlags & GradientBrushFlags.Blend) != 0)
        {
            float[] positions;
            float[] factors;
            offset = ReadBlend(data, offset, GdiPlayerBase.FloatSize, out positions, out factors);
            Blend blend = new Blend();
            blend.Factors = factors;
            blend.Positions = positions;
            brush.Blend = blend;
        }
        if ((brushFlags & GradientBrushFlags.ColorBlend) != 0)
        {
            brush.InterpolationColors = ReadColorBlend(data, ref offset, GdiPlayerBase.FloatSize);
        }
        if ((brushFlags & GradientBrushFlags.FocusScales) != 0)
        {
            // An integer before the focus-scale pair is skipped.
            offset += GdiPlayerBase.IntSize;
            brush.FocusScales = ReadPoint(data, ref offset, GdiPlayerBase.FloatSize);
        }
        return brush;
    }

    /// <summary>
    /// Reads the texture flags, wrap mode, an optional matrix when bit 2 is set, and then the
    /// image. The matrix comes before the image in the data, so it is read first and applied once
    /// the brush exists.
    /// </summary>
    private Brush ReadTextureBrush(byte[] data, ref int offset)
    {
        int textureFlags = BitConverter.ToInt32(data, offset);
        offset += GdiPlayerBase.IntSize;
        bool hasTransform = (textureFlags & 2) != 0;
        WrapMode wrapMode = ReadWrapMode(data, ref offset);
        Matrix matrix = null;
        if (hasTransform)
        {
            matrix = ReadMatrix(data, ref offset, GdiPlayerBase.FloatSize);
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
    /// Bit 0x4000 of the flags selects ShortSize coordinates; otherwise coordinates are FloatSize.
    /// </summary>
    private int GetPointSize(int flags)
    {
        if ((flags & 16384) != 0)
        {
            return GdiPlayerBase.ShortSize;
        }
        return GdiPlayerBase.FloatSize;
    }

    private WrapMode ReadWrapMode(byte[] data, ref int offset)
    {
        int value = BitConverter.ToInt32(data, offset);
        offset += GdiPlayerBase.IntSize;
        return (WrapMode)value;
    }

    private GradientBrushFlags ReadGradientFlags(byte[] data, ref int offset)
    {
        int value = BitConverter.ToInt32(data, offset);
        offset += GdiPlayerBase.IntSize;
        return (GradientBrushFlags)value;
    }

    /// <summary>
    /// Reads a count, then count positions and count factors, after checking that both arrays fit.
    /// Unlike the other readers it takes offset by value and returns the position after the data.
    /// Positions are sorted with their factors kept paired.
    /// </summary>
    private int ReadBlend(byte[] data, int offset, int size, out float[] positions, out float[] factors)
    {
        int position = offset;
        int count = BitConverter.ToInt32(data, position);
        position += GdiPlayerBase.IntSize;
        EnsureAvailable(data, position, count, 2 * GdiPlayerBase.FloatSize);
        positions = new float[count];
        factors = new float[count];
        for (int i = 0; i < count; i++)
        {
            positions[i] = ReadFloat(data, position, GdiPlayerBase.FloatSize);
            position += GdiPlayerBase.FloatSize;
        }
        for (int i = 0; i < count; i++)
        {
            factors[i] = ReadFloat(data, position, GdiPlayerBase.FloatSize);
            position += GdiPlayerBase.FloatSize;
        }
        Array.Sort<float, float>(positions, factors);
        return position;
    }

    /// <summary>
    /// Reads a count, then count positions and count four-byte colors; the check allows size plus 4
    /// bytes per entry. Positions are sorted with their colors kept paired before the blend is
    /// built.
    /// </summary>
    private ColorBlend ReadColorBlend(byte[] data, ref int offset, int size)
    {
        int count = BitConverter.ToInt32(data, offset);
        offset += GdiPlayerBase.IntSize;
        EnsureAvailable(data, offset, count, size + 4);
        float[] positions = new float[count];
        for (int i = 0; i < count; i++)
        {
            float position = ReadFloat(data, offset, size);
            offset += size;
            positions[i] = position;
        }
        Color[] colors = new Color[count];
        for (int i = 0; i < count; i++)
        {
            colors[i] = ReadColor(data, ref offset);
        }
        ColorBlend colorBlend = new ColorBlend(count);
        Array.Sort<float, Color>(positions, colors);
        colorBlend.Positions = positions;
        colorBlend.Colors = colors;
        return colorBlend;
    }

    /// <summary>
    /// Checks that count points of two coordinates each fit before allocating, then reads x and y
    /// pairs.
    /// </summary>
    private PointF[] ReadPoints(byte[] data, ref int offset, int count, int size)
    {
        EnsureAvailable(data, offset, count, 2 * size);
        PointF[] points = new PointF[count];
        for (int i = 0; i < count; i++)
        {
            points[i] = ReadPoint(data, ref offset, size);
        }
        return points;
    }

    /// <summary>
    /// Throws ArgumentOutOfRangeException when count or offset is negative, or when count elements
    /// would run past the buffer end. The product is computed as long, so huge counts cannot wrap.
    /// Example: 3 elements of 8 bytes at offset 80 in a 100-byte buffer need 24 bytes with only 20
    /// left, so it throws.
    /// </summary>
    private static void EnsureAvailable(byte[] data, int offset, int count, int elementSize)
    {
        if (count < 0 || offset < 0 || (long)count * elementSize > (long)data.Length - offset)
        {
            throw new ArgumentOutOfRangeException("count");
        }
    }

    private PointF ReadPoint(byte[] data, ref int offset, int size)
    {
        float x = ReadFloat(data, offset, size);
        offset += size;
        float y = ReadFloat(data, offset, size);
        offset += size;
        return new PointF(x, y);
    }

    private RectangleF ReadRectangleF(byte[] data, ref int offset, int size)
    {
        if (data == null)
        {
            throw new ArgumentNullException(PdfNamedAction.DecryptString("", 15));
        }
        float x = ReadFloat(data, offset, size);
        offset += size;
        float y = ReadFloat(data, offset, size);
        offset += size;
        float width = ReadFloat(data, offset, size);
        offset += size;
        float height = ReadFloat(data, offset, size);
        offset += size;
        return new RectangleF(x, y, width, height);
    }

    /// <summary>
    /// Reads a 32-bit value at offset without advancing it.
    /// </summary>
    private int PeekInt32(byte[] data, ref int offset)
    {
        return BitConverter.ToInt32(data, offset);
    }

    /// <summary>
    /// Colors are stored as blue, green, red and alpha bytes, and offset moves by 4.
    /// </summary>
    private Color ReadColor(byte[] data, ref int offset)
    {
        if (data == null)
        {
            throw new ArgumentNullException(PdfNamedAction.DecryptString("", 16));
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
    /// Reads six values in matrix element order; the last two are the translation.
    /// </summary>
    private Matrix ReadMatrix(byte[] data, ref int offset, int size)
    {
        if (data == null)
        {
            throw new ArgumentNullException(PdfNamedAction.DecryptString("", 16));
        }
        float[] elements = new float[6];
        for (int i = 0; i < elements.Length; i++)
        {
            elements[i] = ReadFloat(data, offset, size);
            offset += size;
        }
        return new Matrix(elements[0], elements[1], elements[2], elements[3], elements[4], elements[5]);
    }

    /// <summary>
    /// Takes bits 8 to 15 of the flags as a CombineMode. Example: flags 0x0301 give mode 3, Xor,
    /// with object id 1.
    /// </summary>
    private CombineMode GetCombineMode(int flags)
    {
        return (CombineMode)(flags >> 8 & 255);
    }

    /// <summary>
    /// Bit 0x2000 selects Append; otherwise Prepend.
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
    /// Reads a count and that many values after checking that they fit.
    /// </summary>
    private float[] ReadFloatArray(byte[] data, ref int offset, int size)
    {
        if (data == null)
        {
            throw new ArgumentNullException(PdfNamedAction.DecryptString("", 18));
        }
        int count = BitConverter.ToInt32(data, offset);
        offset += GdiPlayerBase.IntSize;
        EnsureAvailable(data, offset, count, size);
        float[] values = new float[count];
        for (int i = 0; i < count; i++)
        {
            values[i] = ReadFloat(data, offset, size);
            offset += size;
        }
        return values;
    }

    /// <summary>
    /// Passes over one integer before the path data that ReadPath decodes.
    /// </summary>
    private GraphicsPath ReadRegionPath(byte[] data, ref int offset, int size)
    {
        if (data == null)
        {
            throw new ArgumentNullException(PdfNamedAction.DecryptString("", 12));
        }
        BitConverter.ToInt32(data, offset);
        offset += GdiPlayerBase.IntSize;
        return ReadPath(data, ref offset);
    }

    /// <summary>
    /// Reads one region node by its leading type: a rectangle, a path, an empty region or an
    /// infinite region. Any other type returns null, which makes CombineRegions throw when that
    /// node is combined.
    /// </summary>
    private Region ReadRegionNode(byte[] data, ref int offset, int size)
    {
        if (data == null)
        {
            throw new ArgumentNullException(PdfNamedAction.DecryptString("", 2));
        }
        Region region = null;
        ObjectRegionInitState nodeType = (ObjectRegionInitState)BitConverter.ToInt32(data, offset);
        offset += GdiPlayerBase.IntSize;
        switch (nodeType)
        {
            case ObjectRegionInitState.Rectangle:
                RectangleF rectangle = ReadRectangleF(data, ref offset, size);
                region = new Region(rectangle);
                break;
            case ObjectRegionInitState.GraphpicsPath:
                GraphicsPath path = ReadRegionPath(data, ref offset, size);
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
    /// Replace returns a clone of other; the other listed modes change target in place and return
    /// it. An unlisted mode returns target unchanged, and null inputs throw.
    /// </summary>
    private Region CombineRegions(Region target, Region other, CombineMode combineMode)
    {
        if (target == null)
        {
            throw new ArgumentNullException(PdfNamedAction.DecryptString("", 1));
        }
        if (other == null)
        {
            throw new ArgumentNullException(PdfNamedAction.DecryptString("", 1));
        }
        switch (combineMode)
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
    /// The object id is the low byte of the flags, so ids run from 0 to 255.
    /// </summary>
    private int GetObjectId(int flags)
    {
        return flags & 255;
    }

    /// <summary>
    /// Bit 0x8000 of the flags marks an inline ARGB color instead of a brush id.
    /// </summary>
    private bool IsBrushColor(int flags)
    {
        return (flags & 32768) > 0;
    }

    /// <summary>
    /// Bit 0x2000 selects Winding; otherwise Alternate.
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
    /// Returns a new SolidBrush for an inline color, or the table brush for a 4-byte id. This
    /// overload does not report which case applied.
    /// </summary>
    private Brush ReadBrush(byte[] data, ref int offset, int flags)
    {
        Brush brush;
        if (IsBrushColor(flags))
        {
            Color color = ReadColor(data, ref offset);
            brush = new SolidBrush(color);
        }
        else
        {
            int brushId = BitConverter.ToInt32(data, offset);
            offset += GdiPlayerBase.IntSize;
            brush = ObjectTable.GetBrush(brushId);
        }
        return brush;
    }

    /// <summary>
    /// Same as the overload above, but ownsBrush is true only for the newly created SolidBrush,
    /// telling the caller it must dispose that brush.
    /// </summary>
    private Brush ReadBrush(byte[] data, ref int offset, int flags, out bool ownsBrush)
    {
        Brush brush;
        if (IsBrushColor(flags))
        {
            Color color = ReadColor(data, ref offset);
            brush = new SolidBrush(color);
            ownsBrush = true;
        }
        else
        {
            int brushId = BitConverter.ToInt32(data, offset);
            offset += GdiPlayerBase.IntSize;
            brush = ObjectTable.GetBrush(brushId);
            ownsBrush = false;
        }
        return brush;
    }

    /// <summary>
    /// Reads four integers as x, y, width and height; used for the EMF header bounds.
    /// </summary>
    private Rectangle ReadRectangle(byte[] data, ref int offset)
    {
        int intSize = GdiPlayerBase.IntSize;
        int x = BitConverter.ToInt32(data, offset);
        offset += intSize;
        int y = BitConverter.ToInt32(data, offset);
        offset += intSize;
        int width = BitConverter.ToInt32(data, offset);
        offset += intSize;
        int height = BitConverter.ToInt32(data, offset);
        offset += intSize;
        return new Rectangle(x, y, width, height);
    }

    /// <summary>
    /// Only NaN fields make a rectangle invalid; zero, negative and infinite values pass.
    /// </summary>
    private bool IsValidRectangle(RectangleF rectangle)
    {
        if (float.IsNaN(rectangle.X) || float.IsNaN(rectangle.Y) || float.IsNaN(rectangle.Width))
        {
            return false;
        }
        return !float.IsNaN(rectangle.Height);
    }

    /// <summary>
    /// Returns null for null images, non-bitmaps and PNG bitmaps. Otherwise it looks for the
    /// encoder whose MIME type equals the string DecryptString returns, and saves the bitmap at
    /// quality 100. A missing encoder or a failed save also gives null, and the callers then draw
    /// the original image.
    /// </summary>
    private MemoryStream EncodeImage(Image image)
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
        for (int i = 0; i < encoders.Length; i++)
        {
            if (encoders[i].MimeType == PdfNamedAction.DecryptString("", 12))
            {
                codec = encoders[i];
                break;
            }
        }
        if (codec == null)
        {
            stream.Dispose();
            stream = null;
            return stream;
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
            parameter = null;
            codec = null;
        }
        return stream;
    }

    private bool ContainsDevanagari(string text)
    {
        // Returns true on the first character in U+0900 to U+097F, the Devanagari block.
        foreach (char ch in text)
        {
            if (ch >= 2304 && ch <= 2431)
            {
                return true;
            }
        }
        return false;
    }
}

/*
 * Plays back an EMF+ metafile onto the drawing context inherited from GdiCanvasRenderer by
 * decoding each record's raw bytes into GDI+ calls. GetEnumerateProc hands MetafileProc to
 * Graphics.EnumerateMetafile; MetafileProc copies each record into a managed buffer, lets
 * PlayGdiRecord replay embedded classic EMF records, then dispatches on the record type to a Read*
 * handler. Object records are decoded into pens, brushes, paths, regions, images, fonts and string
 * formats and stored in a lazily created ObjectRegistry under the 8-bit id taken from the record
 * flags, and later drawing records fetch them by that id, so an object must be defined before the
 * records that use it. Save and BeginContainer records push state under the record's index, and
 * Restore and EndContainer pop it by the same index. The EMF header sets the context's offset and
 * scale and begins rendering, the end-of-file records end it, and any exception in a handler is
 * swallowed so only that record is lost.
 */
using System;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Drawing.Imaging;
using System.Drawing.Text;
using System.IO;
using System.Runtime.InteropServices;
using System.Text;
using BrushType = LanvoDex.Graphics.Images.Metafiles.BrushType;
using GradientBrushFlags = LanvoDex.Graphics.Images.Metafiles.GradientBrushFlags;
using ObjectImageFormat = LanvoDex.Graphics.Images.Metafiles.ObjectImageFormat;
using ObjectRegionInitState = LanvoDex.Graphics.Images.Metafiles.ObjectRegionInitState;
using ObjectType = LanvoDex.Graphics.Images.Metafiles.ObjectType;
using PenFlags = LanvoDex.Graphics.Images.Metafiles.PenFlags;

internal partial class MetafileRenderer : GdiCanvasRenderer
{
    #region Properties
    /// <summary>
    /// Returns the type stored in _metafileType, which only the size-based constructor assigns.
    /// </summary>
    public override MetafileType MetafileType
    {
        get
        {
            return this._metafileType;
        }
    }

    /// <summary>
    /// Creates the registry on first access. Dispose2 disposes it and sets the field to null, so
    /// any access after disposal would quietly create a fresh, empty registry.
    /// </summary>
    private ObjectRegistry Objects
    {
        get
        {
            if (this._objectTable == null)
            {
                this._objectTable = new ObjectRegistry();
            }
            return this._objectTable;
        }
    }
    #endregion

    #region Constructor
    /// <summary>
    /// Builds a renderer for a metafile of a known type and page size. The background-fill check
    /// starts enabled, so ReadFillRects inspects fills until the check switches itself off, and one
    /// PdfUnitConvertor is built per axis from the width and the height.
    /// </summary>
    public MetafileRenderer(MetafileType type, SizeF size)
        : base(size)
    {
        this._checkBackgroundFill = true;
        this._metafileType = type;
        this._scale_x = new LanvoDex.Graphics.PdfUnitConvertor(size.Width);
        this._scale_y = new LanvoDex.Graphics.PdfUnitConvertor(size.Height);
    }

    /// <summary>
    /// Builds a renderer on an existing MetafileSource; the background-fill check and the per-axis
    /// PdfUnitConvertor instances are set up as in the other constructor.
    /// </summary>
    public MetafileRenderer(MetafileSource context, SizeF size)
        : base(context)
    {
        this._checkBackgroundFill = true;
        this._scale_x = new LanvoDex.Graphics.PdfUnitConvertor(size.Width);
        this._scale_y = new LanvoDex.Graphics.PdfUnitConvertor(size.Height);
    }
    #endregion

    /// <summary>
    /// Releases the base resources first, then every registered GDI+ object and the custom end-cap
    /// path kept from the last pen. Each field is nulled after disposal so a second call does
    /// nothing more for them.
    /// </summary>
    public override void Dispose2()
    {
        base.Dispose2();
        if (this._objectTable != null)
        {
            this._objectTable.Dispose();
            this._objectTable = null;
        }
        if (this._customEndCapPath != null)
        {
            this._customEndCapPath.Dispose();
            this._customEndCapPath = null;
        }
    }

    /// <summary>
    /// Supplies the callback that Graphics.EnumerateMetafile invokes once per record.
    /// </summary>
    protected override System.Drawing.Graphics.EnumerateMetafileProc GetEnumerateProc()
    {
        return new System.Drawing.Graphics.EnumerateMetafileProc(this.MetafileProc);
    }

    /// <summary>
    /// Per-record callback. Every record first goes through PlayGdiRecord, then EMF+ records are
    /// decoded from a managed copy of their data. The method always returns true, so enumeration
    /// never stops because of a bad or unknown record.
    /// </summary>
    private bool MetafileProc(EmfPlusRecordType recordType, int flags, int dataSize, IntPtr data, PlayRecordCallback callbackData)
    {
        // When data is IntPtr.Zero the buffer stays zero-filled, so handlers still receive an
        // array of dataSize bytes rather than null.
        byte[] buff = new byte[dataSize];
        if (data != IntPtr.Zero)
        {
            Marshal.Copy(data, buff, 0, dataSize);
        }
        // Runs before the dispatch for every record, including EMF+ ones, because PlayGdiRecord
        // itself decides from the record type and _playGdiRecords whether the record is replayed.
        PlayGdiRecord(recordType, flags, dataSize, data, callbackData);

        // Any exception from a handler, including malformed data, a missing registry object or the
        // throw in the default case, is caught here, so only the current record is skipped.
        try
        {
            EmfPlusRecordType type = recordType;
            // The classic EMF header comes before any EMF+ record; reading it sets the offset and
            // scale and starts rendering.
            if (type == EmfPlusRecordType.EmfHeader)
            {
                ReadEmfHeader(buff);
            }
            else if (type == EmfPlusRecordType.EmfEof)
            {
                // Both the classic EMF end-of-file record and the EMF+ one end rendering on the
                // context.
                EndRendering();
            }
            else
            {
                switch (type)
                {
                    case EmfPlusRecordType.Header:
                        ReadHeader(buff, flags);
                        break;
                    case EmfPlusRecordType.EndOfFile:
                        EndRendering();
                        break;
                    case EmfPlusRecordType.Object:
                        ReadObject(buff, flags);
                        break;
                    case EmfPlusRecordType.Clear:
                        ReadClear(buff);
                        break;
                    case EmfPlusRecordType.FillRects:
                        ReadFillRects(buff, flags);
                        break;
                    case EmfPlusRecordType.DrawRects:
                        ReadDrawRects(buff, flags);
                        break;
                    case EmfPlusRecordType.FillPolygon:
                        ReadFillPolygon(buff, flags);
                        break;
                    case EmfPlusRecordType.DrawLines:
                        ReadDrawLines(buff, flags);
                        break;
                    case EmfPlusRecordType.FillEllipse:
                        ReadFillEllipse(buff, flags);
                        break;
                    case EmfPlusRecordType.DrawEllipse:
                        ReadDrawEllipse(buff, flags);
                        break;
                    case EmfPlusRecordType.FillPie:
                        ReadFillPie(buff, flags);
                        break;
                    case EmfPlusRecordType.DrawPie:
                        ReadDrawPie(buff, flags);
                        break;
                    case EmfPlusRecordType.DrawArc:
                        ReadDrawArc(buff, flags);
                        break;
                    case EmfPlusRecordType.FillRegion:
                        ReadFillRegion(buff, flags);
                        break;
                    case EmfPlusRecordType.FillPath:
                        ReadFillPath(buff, flags);
                        break;
                    case EmfPlusRecordType.DrawPath:
                        ReadDrawPath(buff, flags);
                        break;
                    case EmfPlusRecordType.FillClosedCurve:
                        ReadFillClosedCurve(buff, flags);
                        break;
                    case EmfPlusRecordType.DrawClosedCurve:
                        ReadDrawClosedCurve(buff, flags);
                        break;
                    case EmfPlusRecordType.DrawCurve:
                        ReadDrawCurve(buff, flags);
                        break;
                    case EmfPlusRecordType.DrawBeziers:
                        ReadDrawBeziers(buff, flags);
                        break;
                    case EmfPlusRecordType.DrawImage:
                        ReadDrawImage(buff, flags);
                        break;
                    case EmfPlusRecordType.DrawImagePoints:
                        ReadDrawImagePoints(buff, flags);
                        break;
                    case EmfPlusRecordType.DrawString:
                        ReadDrawString(buff, flags);
                        break;
                    case EmfPlusRecordType.SetRenderingOrigin:
                        ReadSetRenderingOrigin(buff);
                        break;
                    case EmfPlusRecordType.SetAntiAliasMode:
                        ReadSetAntiAliasMode(buff, flags);
                        break;
                    case EmfPlusRecordType.SetTextRenderingHint:
                        ReadSetTextRenderingHint(flags);
                        break;
                    case EmfPlusRecordType.SetTextContrast:
                        ReadSetTextContrast(flags);
                        break;
                    case EmfPlusRecordType.SetInterpolationMode:
                        ReadSetInterpolationMode(buff, flags);
                        break;
                    case EmfPlusRecordType.SetPixelOffsetMode:
                        ReadSetPixelOffsetMode(buff, flags);
                        break;
                    case EmfPlusRecordType.SetCompositingMode:
                        ReadSetCompositingMode(buff, flags);
                        break;
                    case EmfPlusRecordType.SetCompositingQuality:
                        ReadSetCompositingQuality(buff, flags);
                        break;
                    case EmfPlusRecordType.Save:
                        ReadSave(buff);
                        break;
                    case EmfPlusRecordType.Restore:
                        ReadRestore(buff);
                        break;
                    case EmfPlusRecordType.BeginContainer:
                        ReadBeginContainer(buff, flags);
                        break;
                    case EmfPlusRecordType.BeginContainerNoParams:
                        ReadBeginContainerNoParams(buff);
                        break;
                    case EmfPlusRecordType.EndContainer:
                        ReadEndContainer(buff);
                        break;
                    case EmfPlusRecordType.SetWorldTransform:
                        ReadSetWorldTransform(buff);
                        break;
                    case EmfPlusRecordType.ResetWorldTransform:
                        ReadResetWorldTransform(buff);
                        break;
                    case EmfPlusRecordType.MultiplyWorldTransform:
                        ReadMultiplyWorldTransform(buff, flags);
                        break;
                    case EmfPlusRecordType.TranslateWorldTransform:
                        ReadTranslateWorldTransform(buff, flags);
                        break;
                    case EmfPlusRecordType.ScaleWorldTransform:
                        ReadScaleWorldTransform(buff, flags);
                        break;
                    case EmfPlusRecordType.RotateWorldTransform:
                        ReadRotateWorldTransform(buff, flags);
                        break;
                    case EmfPlusRecordType.SetPageTransform:
                        // The PageTransformApplied flag lives on the context, so only the first
                        // SetPageTransform record seen by a context is applied and later ones are
                        // ignored.
                        if (!this.Context.PageTransformApplied)
                        {
                            this.Context.PageTransformApplied = true;
                            ReadSetPageTransform(buff, flags);
                        }
                        break;
                    case EmfPlusRecordType.ResetClip:
                        ReadResetClip(buff);
                        break;
                    case EmfPlusRecordType.SetClipRect:
                        ReadSetClipRect(buff, flags);
                        break;
                    case EmfPlusRecordType.SetClipPath:
                        ReadSetClipPath(buff, flags);
                        break;
                    case EmfPlusRecordType.SetClipRegion:
                        ReadSetClipRegion(buff, flags);
                        break;
                    case EmfPlusRecordType.OffsetClip:
                        ReadOffsetClip(buff);
                        break;
                    case EmfPlusRecordType.DrawDriverString:
                        ReadDrawDriverString(buff, flags);
                        break;
                    case EmfPlusRecordType.Comment:
                    case EmfPlusRecordType.GetDC:
                    case EmfPlusRecordType.MultiFormatStart:
                    case EmfPlusRecordType.MultiFormatSection:
                    case EmfPlusRecordType.MultiFormatEnd:
                    default:
                        // Comments, GetDC, multi-format records and any type not handled above are
                        // passed to the base PlayRecord; a false result raises an exception that
                        // the catch below absorbs.
                        if (!this.PlayRecord(recordType, flags, dataSize, data, callbackData))
                        {
                            throw new Exception("Not found on msdn: recordType = " + recordType);
                        }
                        break;
                }
            }
        }
        catch
        {
        }
        // Returning false would stop Graphics.EnumerateMetafile, so true is returned even when the
        // record was skipped.
        return true;
    }

    /// <summary>
    /// The record data and flags are not read; the renderer's own PageUnit and PageScale are copied
    /// to the context only when they differ from Display and 1, so default values never overwrite
    /// the context's settings.
    /// </summary>
    private void ReadHeader(byte[] buff, int flags)
    {
        if (this.PageUnit != GraphicsUnit.Display)
        {
            this.Context.PageUnit = this.PageUnit;
        }
        if (this.PageScale != 1f)
        {
            this.Context.PageScale = this.PageScale;
        }
    }

    /// <summary>
    /// Reads the bounds rectangle from the EMF header, normalises it to the origin and derives the
    /// offset and scale that map it onto the frame. Example: bounds (5,5,100,50), context bounds
    /// 200x100, not from resources: bounds become 101x51 at the origin, scaleX is 200/101, about
    /// 1.98, scaleY is 100/51, about 1.96, offset is (-3,-3), and SetOffsetAndScale receives both.
    /// </summary>
    private void ReadEmfHeader(byte[] preByteArray)
    {
        if (preByteArray == null)
        {
            throw new ArgumentNullException("preByteArray");
        }
        int intSize = GdiGraphicsBase.lenInt32;
        int byteOffset = 0;
        Rectangle bounds = ReadRectangle(preByteArray, ref byteOffset);
        // The second rectangle of the header is read only to move the offset past it.
        ReadRectangle(preByteArray, ref byteOffset);
        // Ten further 32-bit header fields are read and discarded; the loop only advances
        // byteOffset.
        for (int i = 0; i < 10; i++)
        {
            BitConverter.ToInt32(preByteArray, byteOffset);
            byteOffset += intSize;
        }
        // The original location is captured before the bounds are moved to the origin, because the
        // scale and offset below still need it.
        PointF location = bounds.Location;
        if (location != PointF.Empty)
        {
            // A bounds rectangle that does not start at the origin gets one unit added to each
            // side before it is moved to (0,0).
            bounds.Width += 1;
            bounds.Height += 1;
            bounds.Location = Point.Empty;
        }
        // Metafiles loaded from resources are scaled against their own bounds, so both scales come
        // out as 1; otherwise the context's bounds size is the target.
        SizeF frameSize = this.Context.IsFromResources ? (SizeF)bounds.Size : this.Context.Bounds.Size;
        // Exact equality yields a scale of 1; otherwise the frame width is divided by the bounds
        // width.
        float scaleX = frameSize.Width == bounds.Width ? 1f : frameSize.Width / bounds.Width;
        // The height comparison adds location.Y to the frame height, while the fallback divides
        // the plain frame height.
        float scaleY = frameSize.Height + location.Y == bounds.Height ? 1f : frameSize.Height / bounds.Height;
        PointF offset = PointF.Empty;
        if (location != PointF.Empty)
        {
            // For a negative X origin the frame width is reduced by the overhang before dividing.
            // Example: frame width 200, location.X -10, bounds width 101 gives 190/101.
            if (location.X < 0f)
            {
                scaleX = frameSize.Width + location.X == bounds.Width ? 1f : (frameSize.Width + location.X) / bounds.Width;
            }
            if (location.Y < 0f)
            {
                scaleY = frameSize.Height + location.Y == bounds.Height ? 1f : (frameSize.Height + location.Y) / bounds.Height;
            }
            // The offset moves the content back by the original origin plus two units in each
            // direction.
            offset = new PointF(-location.X + 2f, -location.Y + 2f);
        }
        // When either origin coordinate is negative, the scale computed above is not passed to the
        // context at all.
        if (location.X >= 0f && location.Y >= 0f)
        {
            this.Context.SetOffsetAndScale(offset, new SizeF(scaleX, scaleY));
        }
        // Rendering begins only after the offset and scale have been handed to the context.
        StartRendering();
    }

    private void StartRendering()
    {
        this.Context.BeginRender();
    }

    private void EndRendering()
    {
        this.Context.EndRender();
    }

    /// <summary>
    /// Opens a container that maps srcRect onto destRect in the unit taken from the record flags.
    /// The whole record is ignored for resource-based metafiles, matching ReadEndContainer, which
    /// also returns early in that case.
    /// </summary>
    private void ReadBeginContainer(byte[] preByteArray, int flags)
    {
        if (this.Context.IsFromResources)
        {
            return;
        }
        if (null == preByteArray)
        {
            throw new ArgumentNullException("preByteArray");
        }
        int byteOffset = 0;
        // Both rectangles are stored as full floats; the compressed-point bit in the flags is not
        // consulted here.
        int size = GdiGraphicsBase.lenFloat;
        RectangleF destRect = ReadFloatRect(preByteArray, ref byteOffset, size);
        RectangleF srcRect = ReadFloatRect(preByteArray, ref byteOffset, size);
        // The full flags value is cast to GraphicsUnit, so any bits besides the unit would change
        // the result.
        GraphicsUnit unit = (GraphicsUnit)flags;
        GraphicsContainer container = this.Context.BeginContainer(destRect, srcRect, unit);
        // The stack index follows the two rectangles; ReadEndContainer later pops the container by
        // this same index.
        int index = PeekInt32(preByteArray, ref byteOffset);
        this.Objects.AddState(index, container);
    }

    /// <summary>
    /// Opens a container with no mapping and stores it under the stack index found at the start of
    /// the data. Unlike ReadBeginContainer, this runs for resource-based metafiles too.
    /// </summary>
    private void ReadBeginContainerNoParams(byte[] preByteArray)
    {
        if (preByteArray == null)
        {
            throw new ArgumentNullException("preByteArray");
        }
        GraphicsContainer container = this.Context.BeginContainer();
        int byteOffset = 0;
        // PeekInt32 does not advance byteOffset; nothing else is read from this record.
        int index = PeekInt32(preByteArray, ref byteOffset);
        this.Objects.AddState(index, container);
    }

    /// <summary>
    /// Clears the surface with the color stored in the first four bytes of the record.
    /// </summary>
    private void ReadClear(byte[] preByteArray)
    {
        if (null == preByteArray)
        {
            throw new ArgumentNullException("preByteArray");
        }
        // This variable is the byte offset passed to ReadARGB, not a color value.
        int argb = 0;
        Color color = ReadARGB(preByteArray, ref argb);
        this.Context.Clear(color);
    }

    /// <summary>
    /// Draws an arc with a registered pen. The pen's id is in the low byte of the flags; if that id
    /// holds no Pen, the record draws nothing.
    /// </summary>
    private void ReadDrawArc(byte[] preByteArray, int flags)
    {
        if (preByteArray == null)
        {
            throw new ArgumentNullException("preByteArray");
        }
        Pen pen = this.Objects.Get(GetObjectId(flags)) as Pen;
        if (pen == null)
        {
            return;
        }
        int size = GdiGraphicsBase.lenFloat;
        int byteOffset = 0;
        // The start and sweep angles are always full floats; only the frame rectangle uses the
        // compressed width from GetPointSize.
        float startAngle = ReadFloat(preByteArray, byteOffset, size);
        byteOffset += size;
        float sweepAngle = ReadFloat(preByteArray, byteOffset, size);
        byteOffset += size;
        size = GetPointSize(flags);
        RectangleF frameRectangle = ReadFloatRect(preByteArray, ref byteOffset, size);
        this.Context.DrawArc(pen, frameRectangle, startAngle, sweepAngle);
    }

    /// <summary>
    /// Draws a run of Bezier segments: a 32-bit point count, then the points in compressed or float
    /// form. A missing pen skips the record.
    /// </summary>
    private void ReadDrawBeziers(byte[] preByteArray, int flags)
    {
        if (null == preByteArray)
        {
            throw new ArgumentNullException("preByteArray");
        }
        Pen pen = this.Objects.Get(GetObjectId(flags)) as Pen;
        if (pen == null)
        {
            return;
        }
        int byteOffset = 0;
        int size = GdiGraphicsBase.lenInt32;
        // The count is read before the point width is chosen because it is always 32-bit,
        // regardless of the compression bit.
        int pointsNum = BitConverter.ToInt32(preByteArray, byteOffset);
        byteOffset += size;
        size = GetPointSize(flags);
        PointF[] points = ReadPoints(preByteArray, ref byteOffset, pointsNum, size);
        this.Context.DrawBeziers(pen, points);
    }

    /// <summary>
    /// Draws a closed cardinal spline. This handler has no null checks, so a missing pen or buffer
    /// raises an exception that MetafileProc absorbs.
    /// </summary>
    private void ReadDrawClosedCurve(byte[] preByteArray, int flags)
    {
        Pen pen = this.Objects.Get(GetObjectId(flags)) as Pen;
        int byteOffset = 0;
        // The tension is read with the lenInt32 width as the size argument to ReadFloat.
        float tension = ReadFloat(preByteArray, byteOffset, GdiGraphicsBase.lenInt32);
        byteOffset += GdiGraphicsBase.lenInt32;
        int num = BitConverter.ToInt32(preByteArray, byteOffset);
        byteOffset += GdiGraphicsBase.lenInt32;
        PointF[] points = ReadPoints(preByteArray, ref byteOffset, num, GetPointSize(flags));
        // The fill mode passed to the context is fixed to Winding; the record flags are not
        // consulted for it.
        LanvoDex.Graphics.PdfFillMode fillMode = LanvoDex.Graphics.PdfFillMode.Winding;
        this.Context.DrawClosedCurve(pen, points, tension, fillMode);
    }

    /// <summary>
    /// Draws an open cardinal spline: tension, segment offset, a value that is read and discarded,
    /// the point count, then the points.
    /// </summary>
    private void ReadDrawCurve(byte[] preByteArray, int flags)
    {
        if (null == preByteArray)
        {
            throw new ArgumentNullException("preByteArray");
        }
        Pen pen = this.Objects.Get(GetObjectId(flags)) as Pen;
        int offset = 0;
        // Tension, offset and the discarded value are each read with the lenInt32 width.
        float tension = ReadFloat(preByteArray, offset, GdiGraphicsBase.lenInt32);
        offset += GdiGraphicsBase.lenInt32;
        // The offset is stored as a float in the data and truncated to int when it is handed to
        // the context.
        float curveOffset = ReadFloat(preByteArray, offset, GdiGraphicsBase.lenInt32);
        offset += GdiGraphicsBase.lenInt32;
        // The third value is read only to keep the position in step; the offset variable advances
        // past it.
        ReadFloat(preByteArray, offset, GdiGraphicsBase.lenInt32);
        offset += GdiGraphicsBase.lenInt32;
        int num2 = BitConverter.ToInt32(preByteArray, offset);
        offset += GdiGraphicsBase.lenInt32;
        PointF[] pts = ReadPoints(preByteArray, ref offset, num2, GetPointSize(flags));
        // _customEndCapPath is set or cleared by ReadPen, so the cap points come from the most
        // recently decoded pen object, not necessarily the pen whose id this record names.
        PointF[] capPoints = null;
        if (this._customEndCapPath != null)
        {
            capPoints = this._customEndCapPath.PathPoints;
        }
        this.Context.DrawCurve(pen, pts, capPoints, (int)curveOffset, 1, tension);
    }

    /// <summary>
    /// Draws an ellipse outline inside a bounding rectangle whose coordinates use the compressed or
    /// float width selected by the flags.
    /// </summary>
    private void ReadDrawEllipse(byte[] preByteArray, int flags)
    {
        if (preByteArray == null)
        {
            throw new ArgumentNullException("preByteArray");
        }
        Pen pen = this.Objects.Get(GetObjectId(flags)) as Pen;
        if (pen == null)
        {
            return;
        }
        int byteOffset = 0;
        int size = GetPointSize(flags);
        RectangleF rectF = ReadFloatRect(preByteArray, ref byteOffset, size);
        this.Context.DrawEllipse(pen, rectF);
    }

    /// <summary>
    /// Draws a registered image into a destination rectangle. Bitmaps are re-encoded through
    /// ToMemoryStream and drawn from a fresh decoded copy; anything ToMemoryStream declines is
    /// drawn directly from the registry.
    /// </summary>
    private void ReadDrawImage(byte[] buff, int flags)
    {
        if (buff == null)
        {
            throw new ArgumentNullException("buff");
        }
        Image image = this.Objects.Get(GetObjectId(flags)) as Image;
        if (image == null)
        {
            return;
        }
        int byteOffset = 0;
        int size = GdiGraphicsBase.lenInt32;
        // The first 32-bit field is skipped unread; ReadDrawImagePoints reads the same position as
        // an image-attributes id.
        byteOffset += size;
        GraphicsUnit unit = (GraphicsUnit)BitConverter.ToInt32(buff, byteOffset);
        byteOffset += size;
        size = GdiGraphicsBase.lenFloat;
        // The source rectangle is always four floats, while the destination rectangle follows the
        // compression bit.
        RectangleF srcRect = ReadFloatRect(buff, ref byteOffset, size);
        size = GetPointSize(flags);
        RectangleF destRect = ReadFloatRect(buff, ref byteOffset, size);
        MemoryStream memoryStream = ToMemoryStream(image);
        if (memoryStream != null)
        {
            // The decoded copy and its stream belong to this method and are disposed once drawing
            // is done; the registry image is left untouched.
            Image copy = Image.FromStream(memoryStream);
            this.Context.DrawImage(copy, destRect, srcRect, unit);
            copy.Dispose();
            memoryStream.Dispose();
            return;
        }
        this.Context.DrawImage(image, destRect, srcRect, unit);
    }

    /// <summary>
    /// Draws a registered image mapped onto a set of destination points, with optional image
    /// attributes looked up by id.
    /// </summary>
    private void ReadDrawImagePoints(byte[] buff, int flags)
    {
        if (buff == null)
        {
            throw new ArgumentNullException("buff");
        }
        Image image = this.Objects.Get(GetObjectId(flags)) as Image;
        if (image == null)
        {
            return;
        }
        int byteOffset = 0;
        int size = GdiGraphicsBase.lenInt32;
        int attributesIndex = BitConverter.ToInt32(buff, byteOffset);
        byteOffset += size;
        // A negative attributes id means no attributes; a non-negative id that holds something
        // else also yields null through the as cast.
        ImageAttributes attributes = attributesIndex >= 0 ? this.Objects.Get(attributesIndex) as ImageAttributes : null;
        GraphicsUnit unit = (GraphicsUnit)BitConverter.ToInt32(buff, byteOffset);
        byteOffset += size;
        size = GdiGraphicsBase.lenFloat;
        RectangleF srcRect = ReadFloatRect(buff, ref byteOffset, size);
        // The destination point count follows the source rectangle; the offset is then advanced by
        // the float width before the points are read.
        int count = BitConverter.ToInt32(buff, byteOffset);
        byteOffset += size;
        size = GetPointSize(flags);
        PointF[] points = ReadPoints(buff, ref byteOffset, count, size);
        MemoryStream memoryStream = ToMemoryStream(image);
        if (memoryStream != null)
        {
            Image copy = Image.FromStream(memoryStream);
            this.Context.DrawImage(copy, points, srcRect, unit, attributes);
            copy.Dispose();
            memoryStream.Dispose();
            return;
        }
        this.Context.DrawImage(image, points, srcRect, unit, attributes);
    }

    /// <summary>
    /// Draws a polyline: a 32-bit point count followed by the points. A missing pen skips the
    /// record.
    /// </summary>
    private void ReadDrawLines(byte[] preByteArray, int flags)
    {
        if (null == preByteArray)
        {
            throw new ArgumentNullException("preByteArray");
        }
        Pen pen = this.Objects.Get(GetObjectId(flags)) as Pen;
        if (pen == null)
        {
            return;
        }
        int byteOffset = 0;
        int size = GdiGraphicsBase.lenInt32;
        int pointNum = BitConverter.ToInt32(preByteArray, byteOffset);
        byteOffset += size;
        size = GetPointSize(flags);
        PointF[] points = ReadPoints(preByteArray, ref byteOffset, pointNum, size);
        this.Context.DrawLines(pen, points);
    }

    /// <summary>
    /// Strokes a registered path. The path id comes from the record flags while the pen id is the
    /// first 32-bit value of the data; if either lookup fails, nothing is drawn.
    /// </summary>
    private void ReadDrawPath(byte[] preByteArray, int flags)
    {
        if (null == preByteArray)
        {
            throw new ArgumentNullException("preByteArray");
        }
        int penIndex = BitConverter.ToInt32(preByteArray, 0);
        Pen pen = this.Objects.Get(penIndex) as Pen;
        GraphicsPath path = this.Objects.Get(GetObjectId(flags)) as GraphicsPath;
        if (pen == null || path == null)
        {
            return;
        }
        this.Context.DrawPath(pen, path);
    }

    /// <summary>
    /// Draws a pie outline: float start and sweep angles, then the bounding rectangle in the width
    /// chosen by the flags.
    /// </summary>
    private void ReadDrawPie(byte[] preByteArray, int flags)
    {
        if (preByteArray == null)
        {
            throw new ArgumentNullException("preByteArray");
        }
        Pen pen = this.Objects.Get(GetObjectId(flags)) as Pen;
        if (pen == null)
        {
            return;
        }
        int byteOffset = 0;
        int size = GdiGraphicsBase.lenFloat;
        float startAngle = ReadFloat(preByteArray, byteOffset, size);
        byteOffset += size;
        float sweepAngle = ReadFloat(preByteArray, byteOffset, size);
        byteOffset += size;
        size = GetPointSize(flags);
        RectangleF rectF = ReadFloatRect(preByteArray, ref byteOffset, size);
        this.Context.DrawPie(pen, rectF, startAngle, sweepAngle);
    }

    /// <summary>
    /// Strokes every rectangle in the record with one pen. A count of zero produces an empty array
    /// that is still passed to the context.
    /// </summary>
    private void ReadDrawRects(byte[] preByteArray, int flags)
    {
        if (preByteArray == null)
        {
            throw new ArgumentNullException("preByteArray");
        }
        Pen pen = this.Objects.Get(GetObjectId(flags)) as Pen;
        if (pen == null)
        {
            return;
        }
        int offset = 0;
        int size = GdiGraphicsBase.lenInt32;
        int num2 = BitConverter.ToInt32(preByteArray, offset);
        offset += size;
        size = GetPointSize(flags);
        RectangleF[] rects = new RectangleF[num2];
        for (int i = 0; i < num2; i++)
        {
            RectangleF rectF = ReadFloatRect(preByteArray, ref offset, size);
            rects[i] = rectF;
        }
        this.Context.DrawRectangles(pen, rects);
    }

    /// <summary>
    /// Draws text with a registered font. The data holds the brush, a string-format id, the
    /// character count, a float layout rectangle and the UTF-16 text. Before drawing, the font may
    /// be replaced by an embedded font from the context's FontCache or by the font named by
    /// PdfNamedAction.b with index 0, and Devanagari text is filled as a path instead of drawn as
    /// text.
    /// </summary>
    private void ReadDrawString(byte[] preByteArray, int flags)
    {
        if (null == preByteArray)
        {
            throw new ArgumentNullException("preByteArray");
        }
        int byteOffset = 0;
        int rectSize = GdiGraphicsBase.lenFloat;
        // Stays false unless the text passes the PdfString.IsUnicode check below.
        bool isDevanagari = false;
        Font font = this.Objects.GetFont(GetObjectId(flags));
        bool solidBrush;
        // The out flag records whether the brush was created here from an inline color; only such
        // brushes are disposed at the end, because registry brushes stay owned by the registry.
        Brush brush = ReadBrush(preByteArray, ref byteOffset, flags, out solidBrush);
        // Reset for every string; the cache branches below set it again when an embedded font
        // replaces the registered one.
        this.Context.EmbeddedFontUsed = false;
        int formatIndex = BitConverter.ToInt32(preByteArray, byteOffset);
        byteOffset += GdiGraphicsBase.lenInt32;
        // A negative format id means no format, which later selects the DrawString overload
        // without a StringFormat.
        StringFormat strFormat = formatIndex >= 0 ? this.Objects.Get(formatIndex) as StringFormat : null;
        // The length counts UTF-16 characters, so the text spans twice that many bytes.
        int length = BitConverter.ToInt32(preByteArray, byteOffset);
        byteOffset += GdiGraphicsBase.lenInt32;
        // The layout rectangle is always four floats, regardless of the compression bit.
        RectangleF stringRect = ReadFloatRect(preByteArray, ref byteOffset, rectSize);
        string str = new string(Encoding.Unicode.GetChars(preByteArray, byteOffset, length * 2));

        // Font substitution is considered only for text that PdfString.IsUnicode accepts, and only
        // when the PDF TrueType version of the font cannot render the text according to
        // GetLineInFont.
        if (PdfString.IsUnicode(str))
        {
            LanvoDex.Graphics.PdfFontBase pdfFont = new LanvoDex.Graphics.PdfTrueTypeFont(font);
            if (!pdfFont.GetLineInFont(str))
            {
                // For right-to-left formats the font is swapped for one named by PdfNamedAction.b
                // with index 0 at the same size and style, and the layout rectangle is shifted so
                // the cap heights line up.
                if (strFormat != null && (strFormat.FormatFlags & StringFormatFlags.DirectionRightToLeft) != 0)
                {
                    Font oldFont = font.Clone() as Font;
                    font = new Font(LanvoDex.Actions.PdfNamedAction.b("", 0), font.Size, font.Style);
                    AdjustBaseline(oldFont, font, ref stringRect);
                    oldFont.Dispose();
                }
                else if (font.Name.ToLower().Equals(LanvoDex.Actions.PdfNamedAction.b("", 0)))
                {
                    // The cache is keyed by the lower-case original font name, first with the
                    // style suffix from the context and then without it, so a styled entry takes
                    // precedence over a plain one.
                    string fontName = font.OriginalFontName.ToLowerInvariant();
                    string styledName = string.Concat(fontName, this.Context.GetFontStyleSuffix(font.Style));
                    if (this.Context.FontCache.Count > 0 && this.Context.FontCache.ContainsKey(styledName))
                    {
                        CachedFont cachedFont = this.Context.FontCache[styledName];
                        PrivateFontCollection fontCollection = cachedFont.GetFontCollection();
                        // The replacement font uses the first family of the cached private
                        // collection at the original size and style.
                        font = new Font(fontCollection.Families[0], font.Size, font.Style);
                        this.Context.EmbeddedFontUsed = true;
                    }
                    else if (this.Context.FontCache.Count > 0 && this.Context.FontCache.ContainsKey(fontName))
                    {
                        CachedFont cachedFont = this.Context.FontCache[fontName];
                        PrivateFontCollection fontCollection = cachedFont.GetFontCollection();
                        font = new Font(fontCollection.Families[0], font.Size, font.Style);
                        this.Context.EmbeddedFontUsed = true;
                    }
                    else
                    {
                        // With no cached entry, the font is rebuilt from the name given by
                        // PdfNamedAction.b with index 0 and the baseline is adjusted; the clone
                        // exists only to measure the old metrics and is disposed right away.
                        Font oldFont = font.Clone() as Font;
                        font = new Font(LanvoDex.Actions.PdfNamedAction.b("", 0), font.Size, font.Style);
                        AdjustBaseline(oldFont, font, ref stringRect);
                        oldFont.Dispose();
                    }
                }
            }
            // Devanagari detection only happens inside this branch, so text failing the Unicode
            // check is never drawn as a path.
            isDevanagari = ContainsDevanagari(str);
        }

        // Runs for every string, after any substitution above, using the current font's name; the
        // cache lookup order is the same as in the first block.
        if (font.Name.ToLower().Equals(LanvoDex.Actions.PdfNamedAction.b("", 0)))
        {
            string baseName = font.OriginalFontName.ToLowerInvariant();
            string styledBaseName = string.Concat(baseName, this.Context.GetFontStyleSuffix(font.Style));
            if (this.Context.FontCache.Count > 0 && this.Context.FontCache.ContainsKey(styledBaseName))
            {
                CachedFont cached = this.Context.FontCache[styledBaseName];
                PrivateFontCollection collection = cached.GetFontCollection();
                font = new Font(collection.Families[0], font.Size, font.Style);
                this.Context.EmbeddedFontUsed = true;
            }
            else if (this.Context.FontCache.Count > 0 && this.Context.FontCache.ContainsKey(baseName))
            {
                CachedFont cached = this.Context.FontCache[baseName];
                PrivateFontCollection collection = cached.GetFontCollection();
                font = new Font(collection.Families[0], font.Size, font.Style);
                this.Context.EmbeddedFontUsed = true;
            }
            else
            {
                // The clone keeps the old metrics for baseline and width comparison; the finally
                // block disposes it even when measuring throws.
                Font originalFont = font.Clone() as Font;
                try
                {
                    font = new Font(LanvoDex.Actions.PdfNamedAction.b("", 0), font.Size, font.Style);
                    AdjustBaseline(originalFont, font, ref stringRect);
                    SizeF originalSize = MeasureString(str, originalFont, null);
                    SizeF newSize = MeasureString(str, font, null);
                    // Only bold fonts are narrowed, and only when the new font renders more than
                    // 0.75 points wider than the old. Example: old width 50.0, new width 51.0
                    // gives a difference of 1.0, so the size drops by 0.01 per step until the
                    // difference falls below 0.75.
                    if ((font.Style & FontStyle.Bold) == FontStyle.Bold && newSize.Width - originalSize.Width > 0.75)
                    {
                        float fontSize = font.Size;
                        while (newSize.Width - originalSize.Width >= 0.75)
                        {
                            fontSize -= 0.01f;
                            font = new Font(font.Name, fontSize, font.Style);
                            newSize = MeasureString(str, font, null);
                        }
                    }
                }
                finally
                {
                    if (originalFont != null)
                    {
                        originalFont.Dispose();
                    }
                }
            }
        }

        // Devanagari text is converted to glyph outlines by GDI+ with the current font, format and
        // layout rectangle, and the outlines are filled with the brush instead of being drawn as
        // text.
        if (isDevanagari)
        {
            GraphicsPath textPath = new GraphicsPath();
            textPath.AddString(str, font.FontFamily, (int)font.Style, font.Size, stringRect, strFormat);
            this.Context.FillPath(brush, textPath);
            textPath.Dispose();
        }
        else if (strFormat != null && font != null && IsValidRect(stringRect))
        {
            // A string format is used only with a rectangle whose four fields are all non-NaN;
            // otherwise the next branch tries the plain overload.
            this.Context.DrawString(str, font, brush, stringRect, strFormat);
        }
        else if (font != null && IsValidRect(stringRect))
        {
            // For a zero-size layout rectangle with the font named by PdfNamedAction.b with index
            // 0, the font grows in 0.5-point steps until the PDF font's measured height reaches
            // the starting font.Height. Example: font.Height 15 and a PDF height of 13.5 keep the
            // loop growing the size until the PDF height is at least 15.
            if (stringRect.Width == 0f && stringRect.Height == 0f && font.Name.ToLower().Equals(LanvoDex.Actions.PdfNamedAction.b("", 0)))
            {
                using (Bitmap bitmap = new Bitmap(1, 1))
                {
                    using (Graphics graphic = Graphics.FromImage(bitmap))
                    {
                        SizeF gdiSize = graphic.MeasureString(str, font);
                        SizeF pdfSize = new LanvoDex.Graphics.PdfTrueTypeFont(font).MeasureString(str);
                        // gdiSize.Height minus extraHeight equals the starting font.Height; both
                        // are computed once, so the loop bound does not change as the font grows.
                        float extraHeight = gdiSize.Height - font.Height;
                        while (gdiSize.Height - extraHeight > pdfSize.Height)
                        {
                            float fontSize = font.Size + 0.5f;
                            font = new Font(font.Name, fontSize, font.Style);
                            pdfSize = new LanvoDex.Graphics.PdfTrueTypeFont(font).MeasureString(str);
                        }
                    }
                }
            }
            // Drawn without a string format, using the possibly resized font.
            this.Context.DrawString(str, font, brush, stringRect);
        }

        // Only brushes created from an inline color are disposed; brushes from the registry may be
        // used by later records.
        if (solidBrush)
        {
            brush.Dispose();
        }
    }

    /// <summary>
    /// Measures the full text as one character range on a 96-dpi scratch bitmap in points. A null
    /// or empty string returns SizeF.Empty. A format passed in by the caller has its measurable
    /// ranges replaced and is not disposed; only a format created here is disposed.
    /// </summary>
    internal SizeF MeasureString(string str, Font font, StringFormat stringFormat)
    {
        if (str == null || str.Length == 0)
        {
            return SizeF.Empty;
        }
        bool ownsFormat = false;
        // One range covering every character, so the first returned region bounds the whole
        // string.
        CharacterRange[] ranges = new CharacterRange[] { new CharacterRange(0, str.Length) };
        RectangleF bound = default(RectangleF);
        if (stringFormat == null)
        {
            ownsFormat = true;
            stringFormat = CreateMeasureFormat();
        }
        stringFormat.SetMeasurableCharacterRanges(ranges);
        // A fixed 96-dpi 1x1 bitmap gives a measuring surface that does not depend on any screen
        // or printer.
        using (Bitmap image = new Bitmap(1, 1))
        {
            image.SetResolution(96f, 96f);
            using (Graphics graphic = Graphics.FromImage(image))
            {
                graphic.PageUnit = GraphicsUnit.Point;
                // The layout rectangle is effectively unbounded so the text is never wrapped or
                // clipped while measuring.
                Region[] regions = graphic.MeasureCharacterRanges(str, font, new Rectangle(0, 0, int.MaxValue, int.MaxValue), stringFormat);
                bound = regions[0].GetBounds(graphic);
                // The left offset of the bounds is added twice to the width, counting the leading
                // gap once more for the trailing side.
                bound.Width += 2f * bound.X;
                if (regions != null)
                {
                    regions[0].Dispose();
                    regions = null;
                }
            }
        }
        if (ownsFormat)
        {
            stringFormat.Dispose();
            stringFormat = null;
        }
        return bound.Size;
    }

    /// <summary>
    /// Builds a measuring format from GenericTypographic that counts trailing spaces and does not
    /// clip; MeasureString disposes it after use.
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
    /// Shifts rect.Y so the cap height of the new font sits where the old one did, using the PDF
    /// TrueType metrics of each font. Example: old height 12 with cap ratio 0.7 gives 8.4, new
    /// height 12 with ratio 0.65 gives 7.8, so Y moves down by 0.6.
    /// </summary>
    private void AdjustBaseline(Font oldFont, Font newFont, ref RectangleF rect)
    {
        LanvoDex.Graphics.PdfFontBase oldPdfFont = new LanvoDex.Graphics.PdfTrueTypeFont(oldFont);
        LanvoDex.Graphics.PdfFontBase newPdfFont = new LanvoDex.Graphics.PdfTrueTypeFont(newFont);

        rect.Y += oldPdfFont.Height * (oldPdfFont.Metrics.CapHeight / oldPdfFont.Metrics.Height) - newPdfFont.Height * (newPdfFont.Metrics.CapHeight / newPdfFont.Metrics.Height);

        oldPdfFont = null;
        newPdfFont = null;
        return;
    }

    /// <summary>
    /// Draws driver-string text one character at a time, each at its own position read from the
    /// record. No null checks are made here, so a missing font raises an exception that
    /// MetafileProc absorbs.
    /// </summary>
    private void ReadDrawDriverString(byte[] preByteArray, int flags)
    {
        Font font = this.Objects.GetFont(GetObjectId(flags));
        int byteOffset = 0;
        int pointSize = GdiGraphicsBase.lenFloat;
        bool solidBrush;
        Brush brush = ReadBrush(preByteArray, ref byteOffset, flags, out solidBrush);
        // Two 32-bit fields after the brush are skipped unread before the glyph count.
        byteOffset += GdiGraphicsBase.lenInt32;
        byteOffset += GdiGraphicsBase.lenInt32;
        int glyphCount = BitConverter.ToInt32(preByteArray, byteOffset);
        byteOffset += GdiGraphicsBase.lenInt32;
        // The glyphs are decoded as UTF-16 characters, two bytes each, and the offset then moves
        // past all of them to the position array.
        char[] glyphs = Encoding.Unicode.GetChars(preByteArray, byteOffset, glyphCount * 2);
        byteOffset += glyphCount * 2;
        foreach (char glyph in glyphs)
        {
            // Each glyph has one point, always read as floats.
            PointF position = ReadPoint(preByteArray, ref byteOffset, pointSize);
            // The zero-size rectangle is shifted up by the font size in points from the stored
            // position.
            RectangleF rect = new RectangleF(position.X, position.Y - font.SizeInPoints, 0f, 0f);
            this.Context.DrawString(glyph.ToString(), font, brush, rect);
        }
        if (solidBrush)
        {
            brush.Dispose();
        }
    }

    /// <summary>
    /// Ends the container stored under the index in the first four bytes and removes it from the
    /// registry's state list. Skipped for resource-based metafiles, matching ReadBeginContainer.
    /// </summary>
    private void ReadEndContainer(byte[] preByteArray)
    {
        if (this.Context.IsFromResources)
        {
            return;
        }
        if (preByteArray == null)
        {
            throw new ArgumentNullException("preByteArray");
        }
        int num = BitConverter.ToInt32(preByteArray, 0);
        GraphicsContainer container = this.Objects.PopState(num) as GraphicsContainer;
        this.Context.EndContainer(container);
    }

    /// <summary>
    /// Fills a closed cardinal spline: brush, float tension, point count, then points. The fill
    /// mode comes from bit 0x2000 of the flags.
    /// </summary>
    private void ReadFillClosedCurve(byte[] preByteArray, int flags)
    {
        FillMode fillMode = GetFillMode(flags);
        int byteOffset = 0;
        Brush brush = ReadBrush(preByteArray, ref byteOffset, flags);
        float tension = ReadFloat(preByteArray, byteOffset, GdiGraphicsBase.lenFloat);
        byteOffset += GdiGraphicsBase.lenFloat;
        int count = BitConverter.ToInt32(preByteArray, byteOffset);
        byteOffset += GdiGraphicsBase.lenInt32;
        int size = GetPointSize(flags);
        PointF[] points = ReadPoints(preByteArray, ref byteOffset, count, size);
        this.Context.FillClosedCurve(brush, points, fillMode, tension);
    }

    /// <summary>
    /// Fills an ellipse with the brush read first and the bounding rectangle in the width chosen by
    /// the flags.
    /// </summary>
    private void ReadFillEllipse(byte[] preByteArray, int flags)
    {
        if (preByteArray == null)
        {
            throw new ArgumentNullException("preByteArray");
        }
        int byteOffset = 0;
        Brush brush = ReadBrush(preByteArray, ref byteOffset, flags);
        int size = GetPointSize(flags);
        RectangleF frameRectangle = ReadFloatRect(preByteArray, ref byteOffset, size);
        this.Context.FillEllipse(brush, frameRectangle);
    }

    /// <summary>
    /// Fills a registered path. The brush is read before the path check, so the record is still
    /// parsed when the path id is missing, but nothing is drawn.
    /// </summary>
    private void ReadFillPath(byte[] preByteArray, int flags)
    {
        if (preByteArray == null)
        {
            throw new ArgumentNullException("preByteArray");
        }
        GraphicsPath path = this.Objects.Get(GetObjectId(flags)) as GraphicsPath;
        int byteOffset = 0;
        Brush brush = ReadBrush(preByteArray, ref byteOffset, flags);
        if (path == null)
        {
            return;
        }
        this.Context.FillPath(brush, path);
    }

    /// <summary>
    /// Fills a pie: brush, float start and sweep angles, then the bounding rectangle in the width
    /// chosen by the flags.
    /// </summary>
    private void ReadFillPie(byte[] preByteArray, int flags)
    {
        if (preByteArray == null)
        {
            throw new ArgumentNullException("preByteArray");
        }
        int byteOffset = 0;
        Brush brush = ReadBrush(preByteArray, ref byteOffset, flags);
        int size = GdiGraphicsBase.lenFloat;
        float startAngle = ReadFloat(preByteArray, byteOffset, size);
        byteOffset += size;
        float sweepAngle = ReadFloat(preByteArray, byteOffset, size);
        byteOffset += size;
        size = GetPointSize(flags);
        RectangleF rectF = ReadFloatRect(preByteArray, ref byteOffset, size);
        this.Context.FillPie(brush, rectF.X, rectF.Y, rectF.Width, rectF.Height, startAngle, sweepAngle);
    }

    /// <summary>
    /// Fills a polygon: brush, 32-bit point count, then the points.
    /// </summary>
    private void ReadFillPolygon(byte[] preByteArray, int flags)
    {
        if (preByteArray == null)
        {
            throw new ArgumentNullException("preByteArray");
        }
        int offset = 0;
        Brush brush = ReadBrush(preByteArray, ref offset, flags);
        int size = GdiGraphicsBase.lenInt32;
        int num2 = BitConverter.ToInt32(preByteArray, offset);
        offset += size;
        size = GetPointSize(flags);
        PointF[] points = ReadPoints(preByteArray, ref offset, num2, size);
        this.Context.FillPolygon(brush, points);
    }

    /// <summary>
    /// Fills a list of rectangles with one brush. While the background-fill check is on, a fill
    /// whose brush is not a SolidBrush or has any of R, G or B equal to 255 is skipped and the
    /// check is turned off; fills in any other solid color are drawn and leave the check on.
    /// </summary>
    private void ReadFillRects(byte[] preByteArray, int flags)
    {
        if (preByteArray == null)
        {
            throw new ArgumentNullException("preByteArray");
        }
        int byteOffset = 0;
        Brush brush = ReadBrush(preByteArray, ref byteOffset, flags);
        int size = GdiGraphicsBase.lenInt32;
        int rectNum = BitConverter.ToInt32(preByteArray, byteOffset);
        byteOffset += size;
        size = GetPointSize(flags);
        RectangleF[] rects = new RectangleF[rectNum];
        for (int i = 0; i < rectNum; i++)
        {
            RectangleF rect = ReadFloatRect(preByteArray, ref byteOffset, size);
            rects[i] = rect;
        }
        if (this._checkBackgroundFill)
        {
            SolidBrush solidBrush = brush as SolidBrush;
            if (solidBrush == null || solidBrush.Color.R == 255 || solidBrush.Color.G == 255 || solidBrush.Color.B == 255)
            {
                this._checkBackgroundFill = false;
                return;
            }
        }
        this.Context.FillRectangles(brush, rects);
    }

    /// <summary>
    /// Fills a registered region with the brush at the start of the data; a missing region skips
    /// the record after the brush is read.
    /// </summary>
    private void ReadFillRegion(byte[] preByteArray, int flags)
    {
        if (null == preByteArray)
        {
            throw new ArgumentNullException("preByteArray");
        }
        int byteOffset = 0;
        Brush brush = ReadBrush(preByteArray, ref byteOffset, flags);
        Region region = this.Objects.Get(GetObjectId(flags)) as Region;
        if (region == null)
        {
            return;
        }
        this.Context.FillRegion(brush, region);
    }

    /// <summary>
    /// Multiplies the current world transform by the six-float matrix in the record, appended or
    /// prepended according to bit 0x2000 of the flags.
    /// </summary>
    private void ReadMultiplyWorldTransform(byte[] preByteArray, int flags)
    {
        if (null == preByteArray)
        {
            throw new ArgumentNullException("preByteArray");
        }
        int offset = 0;
        int size = GdiGraphicsBase.lenFloat;
        Matrix worldMatrix = ReadMatrix(preByteArray, ref offset, size);
        MatrixOrder order = GetMatrixOrder(flags);
        this.Context.MultiplyTransform(worldMatrix, order);
    }

    /// <summary>
    /// Decodes an object definition and registers it under the id in the low byte of the flags.
    /// Types without a reader, and readers that return null, register nothing.
    /// </summary>
    private void ReadObject(byte[] preByteArray, int flags)
    {
        if (null == preByteArray)
        {
            throw new ArgumentNullException("preByteArray");
        }
        // The type is taken from bits 8 to 15 (mask 0xFF00) without shifting, so the masked value
        // is compared against the ObjectType members as it stands.
        ObjectType objType = (ObjectType)(flags & 65280);
        int objId = GetObjectId(flags);
        // Every object reader starts at the beginning of the data and skips a leading 32-bit field
        // itself.
        int byteOffset = 0;
        object obj = null;
        switch (objType)
        {
            case ObjectType.Brush:
                obj = ReadBrushObject(preByteArray, ref byteOffset);
                break;
            case ObjectType.Pen:
                obj = ReadPen(preByteArray, ref byteOffset);
                break;
            case ObjectType.Path:
                obj = ReadPath(preByteArray, ref byteOffset);
                break;
            case ObjectType.Region:
                obj = ReadRegion(preByteArray, ref byteOffset);
                break;
            case ObjectType.Image:
                obj = ReadImage(preByteArray, ref byteOffset);
                break;
            case ObjectType.Font:
                obj = ReadFont(preByteArray, ref byteOffset);
                break;
            case ObjectType.StringFormat:
                obj = ReadStringFormat(preByteArray, ref byteOffset);
                break;
            default:
                break;
        }
        if (obj != null)
        {
            this.Objects.Add(objId, obj);
        }
    }

    /// <summary>
    /// Moves the current clip by the float dx and dy stored in the record.
    /// </summary>
    private void ReadOffsetClip(byte[] preByteArray)
    {
        if (preByteArray == null)
        {
            throw new ArgumentNullException("preByteArray");
        }
        int offset = 0;
        int size = GdiGraphicsBase.lenFloat;
        float dx = ReadFloat(preByteArray, offset, size);
        offset += size;
        float dy = ReadFloat(preByteArray, offset, size);
        offset += size;
        this.Context.TranslateClip(dx, dy);
    }

    private void ReadResetClip(byte[] preByteArray)
    {
        if (null == preByteArray)
        {
            throw new ArgumentNullException("preByteArray");
        }
        this.Context.ResetClip();
    }

    private void ReadResetWorldTransform(byte[] buff)
    {
        if (null == buff)
        {
            throw new ArgumentNullException("buff");
        }
        this.Context.ResetTransform();
    }

    /// <summary>
    /// Restores the graphics state saved under the index in the first four bytes; ReadSave stored
    /// it under that index.
    /// </summary>
    private void ReadRestore(byte[] preByteArray)
    {
        if (null == preByteArray)
        {
            throw new ArgumentNullException("preByteArray");
        }
        int index = BitConverter.ToInt32(preByteArray, 0);
        GraphicsState state = this.Objects.PopState(index) as GraphicsState;
        this.Context.Restore(state);
    }

    /// <summary>
    /// Rotates the world transform by the float angle, appended or prepended according to bit
    /// 0x2000 of the flags.
    /// </summary>
    private void ReadRotateWorldTransform(byte[] preByteArray, int flags)
    {
        if (null == preByteArray)
        {
            throw new ArgumentNullException("preByteArray");
        }
        int offset = 0;
        int size = GdiGraphicsBase.lenFloat;
        float angle = ReadFloat(preByteArray, offset, size);
        MatrixOrder order = GetMatrixOrder(flags);
        this.Context.RotateTransform(angle, order);
    }

    /// <summary>
    /// Saves the current graphics state under the index given in the record so a later Restore
    /// record can find it.
    /// </summary>
    private void ReadSave(byte[] preByteArray)
    {
        if (preByteArray == null)
        {
            throw new ArgumentNullException("preByteArray");
        }
        int index = BitConverter.ToInt32(preByteArray, 0);
        this.Objects.AddState(index, this.Context.Save());
    }

    /// <summary>
    /// Scales the world transform by the float sx and sy, appended or prepended according to bit
    /// 0x2000 of the flags.
    /// </summary>
    private void ReadScaleWorldTransform(byte[] preByteArray, int flags)
    {
        if (preByteArray == null)
        {
            throw new ArgumentNullException("preByteArray");
        }
        int offset = 0;
        int size = GdiGraphicsBase.lenFloat;
        float scaleX = ReadFloat(preByteArray, offset, size);
        offset += size;
        float scaleY = ReadFloat(preByteArray, offset, size);
        offset += size;
        MatrixOrder order = GetMatrixOrder(flags);
        this.Context.ScaleTransform(scaleX, scaleY, order);
    }

    /// <summary>
    /// Only the buffer is checked; the anti-alias setting in the flags is not applied to the
    /// context.
    /// </summary>
    private void ReadSetAntiAliasMode(byte[] preByteArray, int flags)
    {
        if (preByteArray == null)
        {
            throw new ArgumentNullException("preByteArray");
        }
    }

    /// <summary>
    /// Sets the clip from a registered path, combining with the current clip by the mode in bits 8
    /// to 15 of the flags; a missing path leaves the clip unchanged.
    /// </summary>
    private void ReadSetClipPath(byte[] preByteArray, int flags)
    {
        if (preByteArray == null)
        {
            throw new ArgumentNullException("preByteArray");
        }
        CombineMode mode = GetCombineMode(flags);
        using (GraphicsPath path = this.Objects.Get(GetObjectId(flags)) as GraphicsPath)
        {
            if (path != null)
            {
                this.Context.SetClip(path, mode);
            }
        }
    }

    /// <summary>
    /// The clip rectangle is always four floats; the combine mode comes from bits 8 to 15 of the
    /// flags.
    /// </summary>
    private void ReadSetClipRect(byte[] preByteArray, int flags)
    {
        if (preByteArray == null)
        {
            throw new ArgumentNullException("preByteArray");
        }
        int offset = 0;
        int size = GdiGraphicsBase.lenFloat;
        RectangleF rect = ReadFloatRect(preByteArray, ref offset, size);
        CombineMode mode = GetCombineMode(flags);
        this.Context.SetClip(rect, mode);
    }

    /// <summary>
    /// Sets the clip from a registered region. A missing region, or one that is empty when tested
    /// against the registry's Graphics, leaves the clip unchanged.
    /// </summary>
    private void ReadSetClipRegion(byte[] preByteArray, int flags)
    {
        if (preByteArray == null)
        {
            throw new ArgumentNullException("preByteArray");
        }
        CombineMode mode = GetCombineMode(flags);
        Region region = this.Objects.Get(GetObjectId(flags)) as Region;
        if (region == null || region.IsEmpty(this.Objects.GetGraphics()))
        {
            return;
        }
        this.Context.SetClip(region, mode);
    }

    /// <summary>
    /// Compositing mode, compositing quality, interpolation mode, pixel offset mode and text
    /// contrast records are accepted and change nothing.
    /// </summary>
    private void ReadSetCompositingMode(byte[] preByteArray, int flags)
    {
    }

    private void ReadSetCompositingQuality(byte[] preByteArray, int flags)
    {
    }

    private void ReadSetInterpolationMode(byte[] preByteArray, int flags)
    {
    }

    /// <summary>
    /// Sets the page unit from the flags and multiplies the page scale by the float in the data; a
    /// World unit leaves both unchanged. Example: current PageScale 1 and a record scale of 0.5
    /// give 0.5.
    /// </summary>
    private void ReadSetPageTransform(byte[] preByteArray, int flags)
    {
        if (preByteArray == null)
        {
            throw new ArgumentNullException("preByteArray");
        }
        GraphicsUnit unit = (GraphicsUnit)flags;
        float scale = BitConverter.ToSingle(preByteArray, 0);
        if (unit == GraphicsUnit.World)
        {
            return;
        }
        // Point is kept as Point; every other unit except World becomes Pixel.
        this.Context.PageUnit = unit == GraphicsUnit.Point ? unit : GraphicsUnit.Pixel;
        this.Context.PageScale = this.Context.PageScale * scale;
    }

    private void ReadSetPixelOffsetMode(byte[] preByteArray, int flags)
    {
    }

    /// <summary>
    /// Sets the rendering origin from two 32-bit integers, x then y.
    /// </summary>
    private void ReadSetRenderingOrigin(byte[] preByteArray)
    {
        if (null == preByteArray)
        {
            throw new ArgumentNullException("preByteArray");
        }
        int offset = 0;
        int size = GdiGraphicsBase.lenInt32;
        int x = BitConverter.ToInt32(preByteArray, offset);
        offset += size;
        int y = BitConverter.ToInt32(preByteArray, offset);
        this.Context.SetRenderingOrigin(new Point(x, y));
    }

    private void ReadSetTextContrast(int flags)
    {
    }

    /// <summary>
    /// The whole flags value is cast to TextRenderingHint and set directly on the context's
    /// underlying Graphics.
    /// </summary>
    private void ReadSetTextRenderingHint(int flags)
    {
        TextRenderingHint hint = (TextRenderingHint)flags;
        this.Context.Graphics.TextRenderingHint = hint;
    }

    /// <summary>
    /// Replaces the world transform with the six-float matrix in the record; there is no null
    /// check, so a null buffer raises an exception that MetafileProc absorbs.
    /// </summary>
    private void ReadSetWorldTransform(byte[] preByteArray)
    {
        int offset = 0;
        int size = GdiGraphicsBase.lenFloat;
        Matrix matrix = ReadMatrix(preByteArray, ref offset, size);
        this.Context.SetTransform(matrix);
    }

    /// <summary>
    /// Translates the world transform by float dx and dy, appended or prepended according to bit
    /// 0x2000 of the flags.
    /// </summary>
    private void ReadTranslateWorldTransform(byte[] preByteArray, int flags)
    {
        if (preByteArray == null)
        {
            throw new ArgumentNullException("preByteArray");
        }
        int offset = 0;
        int size = GdiGraphicsBase.lenFloat;
        float dx = ReadFloat(preByteArray, offset, size);
        offset += size;
        float dy = ReadFloat(preByteArray, offset, size);
        offset += size;
        MatrixOrder order = GetMatrixOrder(flags);
        this.Context.TranslateTransform(dx, dy, order);
    }

    /// <summary>
    /// Decodes a pen object: version, a skipped field, the pen flags, another skipped field and the
    /// width, then each optional field whose flag bit is set, in a fixed order, and finally the
    /// brush object. The order of the flag checks must follow the data, since each one advances
    /// byteOffset. The pen starts with Color.Empty and gets its brush at the end.
    /// </summary>
    private Pen ReadPen(byte[] preByteArray, ref int byteOffset)
    {
        if (preByteArray == null)
        {
            throw new ArgumentNullException("preByteArray");
        }
        // Cleared for every pen, so the cap path always belongs to the most recent pen object that
        // had a custom end cap.
        this._customEndCapPath = null;
        Pen pen = null;
        // The version value is kept because the custom end-cap scan below stops on the next field
        // equal to it.
        int version = BitConverter.ToInt32(preByteArray, byteOffset);
        byteOffset += GdiGraphicsBase.lenInt32;
        // The field after the version is skipped unread.
        byteOffset += GdiGraphicsBase.lenInt32;
        int floatSize = GdiGraphicsBase.lenFloat;
        PenFlags penFlags = (PenFlags)BitConverter.ToInt32(preByteArray, byteOffset);
        byteOffset += GdiGraphicsBase.lenInt32;
        // The field between the flags and the width is skipped unread.
        byteOffset += GdiGraphicsBase.lenInt32;
        float width = ReadFloat(preByteArray, byteOffset, floatSize);
        byteOffset += floatSize;
        pen = new Pen(Color.Empty, width);

        if ((penFlags & PenFlags.Transform) != 0)
        {
            pen.Transform = ReadMatrix(preByteArray, ref byteOffset, GdiGraphicsBase.lenFloat);
        }
        if ((penFlags & PenFlags.StartCap) != 0)
        {
            int startCap = BitConverter.ToInt32(preByteArray, byteOffset);
            byteOffset += GdiGraphicsBase.lenInt32;
            pen.StartCap = (LineCap)startCap;
        }
        if ((penFlags & PenFlags.EndCap) != 0)
        {
            int endCap = BitConverter.ToInt32(preByteArray, byteOffset);
            byteOffset += GdiGraphicsBase.lenInt32;
            pen.EndCap = (LineCap)endCap;
        }
        if ((penFlags & PenFlags.LineJoin) != 0)
        {
            int lineJoin = BitConverter.ToInt32(preByteArray, byteOffset);
            byteOffset += GdiGraphicsBase.lenInt32;
            pen.LineJoin = (LineJoin)lineJoin;
        }
        if ((penFlags & PenFlags.MiterLimit) != 0)
        {
            float miterLimit = BitConverter.ToSingle(preByteArray, byteOffset);
            byteOffset += GdiGraphicsBase.lenFloat;
            pen.MiterLimit = miterLimit;
        }
        if ((penFlags & PenFlags.DashStyle) != 0)
        {
            int dashStyle = BitConverter.ToInt32(preByteArray, byteOffset);
            byteOffset += GdiGraphicsBase.lenInt32;
            pen.DashStyle = (DashStyle)dashStyle;
        }
        if ((penFlags & PenFlags.DashCap) != 0)
        {
            DashCap dashCap = (DashCap)BitConverter.ToInt32(preByteArray, byteOffset);
            byteOffset += GdiGraphicsBase.lenInt32;
            pen.DashCap = dashCap;
        }
        if ((penFlags & PenFlags.DashOffset) != 0)
        {
            float dashOffset = BitConverter.ToSingle(preByteArray, byteOffset);
            byteOffset += GdiGraphicsBase.lenFloat;
            pen.DashOffset = dashOffset;
        }
        if ((penFlags & PenFlags.DashPattern) != 0)
        {
            pen.DashPattern = ReadFloatArray(preByteArray, ref byteOffset, GdiGraphicsBase.lenFloat);
        }
        if ((penFlags & PenFlags.Alignment) != 0)
        {
            PenAlignment alignment = (PenAlignment)BitConverter.ToInt32(preByteArray, byteOffset);
            byteOffset += GdiGraphicsBase.lenInt32;
            pen.Alignment = alignment;
        }
        if ((penFlags & PenFlags.CompoundArray) != 0)
        {
            pen.CompoundArray = ReadFloatArray(preByteArray, ref byteOffset, GdiGraphicsBase.lenFloat);
        }
        // A custom start cap is skipped as a length-prefixed block and has no effect on the pen.
        if ((penFlags & PenFlags.CustomStartCap) != 0)
        {
            int capSize = BitConverter.ToInt32(preByteArray, byteOffset);
            byteOffset += GdiGraphicsBase.lenInt32;
            byteOffset += capSize;
        }
        if ((penFlags & PenFlags.CustomEndCap) != 0)
        {
            // Four 32-bit fields are skipped and the end cap style is read at the next position.
            byteOffset += GdiGraphicsBase.lenInt32 * 4;
            LineCap endCap = (LineCap)BitConverter.ToInt32(preByteArray, byteOffset);
            int marker;
            // Moves forward four bytes at a time until it finds a 32-bit value equal to the pen's
            // version; the cap path is read from there. If no such value exists, reading runs past
            // the buffer and throws.
            do
            {
                byteOffset += GdiGraphicsBase.lenInt32;
                marker = BitConverter.ToInt32(preByteArray, byteOffset);
            }
            while (marker != version);
            // The pen flags are passed as the path flags, so bit 0x4000 of the pen flags chooses
            // the point width for the cap path.
            GraphicsPath capPath = ReadCustomCapPath(preByteArray, ref byteOffset, (int)penFlags);
            this._customEndCapPath = new GraphicsPath(capPath.PathPoints, capPath.PathTypes);
            pen.Width = width;
            pen.EndCap = endCap;
        }

        // The brush object follows all optional pen fields and is read with the same leading-field
        // skip as a standalone brush object.
        pen.Brush = ReadBrushObject(preByteArray, ref byteOffset);
        return pen;
    }

    /// <summary>
    /// Reads a custom cap path: a skipped field, the point count, another skipped field, the points
    /// and one type byte per point. No padding is skipped after the type bytes.
    /// </summary>
    private GraphicsPath ReadCustomCapPath(byte[] preByteArray, ref int byteOffset, int flags)
    {
        byteOffset += GdiGraphicsBase.lenInt32;
        int count = BitConverter.ToInt32(preByteArray, byteOffset);
        byteOffset += GdiGraphicsBase.lenInt32;
        byteOffset += GdiGraphicsBase.lenInt32;
        PointF[] points = ReadPoints(preByteArray, ref byteOffset, count, GetPointSize(flags));
        byte[] types = new byte[count];
        Array.Copy(preByteArray, byteOffset, types, 0, count);
        GraphicsPath path = new GraphicsPath(points, types);
        byteOffset += count;
        return path;
    }

    /// <summary>
    /// Decodes an image object. Bitmaps with width, height and stride all non-zero are rebuilt from
    /// raw pixels; other bitmaps and metafiles are decoded with Image.FromStream over the remaining
    /// or stated byte range. An Unknown format returns null, which ReadObject does not register.
    /// </summary>
    private Image ReadImage(byte[] preByteArray, ref int byteOffset)
    {
        if (preByteArray == null)
        {
            throw new ArgumentNullException("preByteArray");
        }
        byteOffset += GdiGraphicsBase.lenInt32;
        int intSize = GdiGraphicsBase.lenInt32;
        Image image = null;
        ObjectImageFormat format = (ObjectImageFormat)BitConverter.ToInt32(preByteArray, byteOffset);
        byteOffset += intSize;
        if (format == ObjectImageFormat.Unknown)
        {
            return image;
        }
        bool isRawBitmap = false;
        int dataLength = 0;
        if (format == ObjectImageFormat.Bitmap)
        {
            int width = BitConverter.ToInt32(preByteArray, byteOffset);
            byteOffset += intSize;
            int height = BitConverter.ToInt32(preByteArray, byteOffset);
            byteOffset += intSize;
            int stride = BitConverter.ToInt32(preByteArray, byteOffset);
            byteOffset += intSize;
            PixelFormat pixelFormat = (PixelFormat)BitConverter.ToInt32(preByteArray, byteOffset);
            byteOffset += intSize;
            // A raw pixel layout needs all three dimensions; a zero in any of them means the data
            // that follows is a compressed image.
            isRawBitmap = width != 0 && height != 0 && stride != 0;
            // One more field after the pixel format is skipped before the pixel or compressed data
            // begins.
            byteOffset += GdiGraphicsBase.lenInt32;
            if (isRawBitmap)
            {
                // checked throws OverflowException when stride times height overflows, instead of
                // allocating a wrong-sized buffer; MetafileProc absorbs it.
                dataLength = checked(stride * height);
                byte[] pixels = new byte[dataLength];
                Array.Copy(preByteArray, byteOffset, pixels, 0, dataLength);
                Bitmap bitmap = new Bitmap(width, height, pixelFormat);
                BitmapData bitmapData = bitmap.LockBits(new Rectangle(0, 0, width, height), ImageLockMode.ReadWrite, pixelFormat);
                try
                {
                    // Each row copies the smaller of the source stride and the bitmap's own
                    // stride, so neither row is overrun when the two differ. Example: width 10 at
                    // 32 bits per pixel, stride 40 and height 5 give 200 bytes, with 40 bytes
                    // copied per row at Scan0 plus row times the locked stride.
                    int rowLength = Math.Min(stride, Math.Abs(bitmapData.Stride));
                    for (int row = 0; row < height; row++)
                    {
                        IntPtr target = new IntPtr(bitmapData.Scan0.ToInt64() + (long)row * bitmapData.Stride);
                        Marshal.Copy(pixels, row * stride, target, rowLength);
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
                // Compressed bitmap data runs to the end of the record.
                dataLength = preByteArray.Length - byteOffset;
            }
        }
        else if (format == ObjectImageFormat.Metafile)
        {
            // For metafiles one field is skipped, then the byte length is read, then another field
            // is skipped before the data.
            byteOffset += GdiGraphicsBase.lenInt32;
            dataLength = BitConverter.ToInt32(preByteArray, byteOffset);
            byteOffset += GdiGraphicsBase.lenInt32;
        }
        if (isRawBitmap)
        {
            return image;
        }
        // The stream is not disposed, since Image.FromStream requires it to stay open for the
        // lifetime of the image.
        MemoryStream stream = new MemoryStream(preByteArray, byteOffset, dataLength);
        image = Image.FromStream(stream);
        return image;
    }

    /// <summary>
    /// Decodes a path object: a skipped version field, the point count, the path flags, the points,
    /// one type byte per point, then padding up to a four-byte boundary. A count of zero yields an
    /// empty path.
    /// </summary>
    private GraphicsPath ReadPath(byte[] preByteArray, ref int byteOffset)
    {
        if (preByteArray == null)
        {
            throw new ArgumentNullException("preByteArray");
        }
        byteOffset += GdiGraphicsBase.lenInt32;
        GraphicsPath path = null;
        int pointSize = GdiGraphicsBase.lenFloat;
        int pointCount = BitConverter.ToInt32(preByteArray, byteOffset);
        byteOffset += GdiGraphicsBase.lenInt32;
        int pathFlags = BitConverter.ToInt32(preByteArray, byteOffset);
        byteOffset += GdiGraphicsBase.lenInt32;
        // Bit 0x2000 of the path flags selects Winding; otherwise the path keeps Alternate.
        FillMode fillMode = GetFillMode(pathFlags);
        if (pointCount > 0)
        {
            pointSize = GetPointSize(pathFlags);
            PointF[] points = ReadPoints(preByteArray, ref byteOffset, pointCount, pointSize);
            byte[] types = new byte[pointCount];
            Array.Copy(preByteArray, byteOffset, types, 0, pointCount);
            path = new GraphicsPath(points, types);
            byteOffset += pointCount;
            // Moves past the padding after the type bytes. Example: 5 points use 5 type bytes, 5
            // mod 4 is 1, so 3 more bytes are skipped to reach 8.
            int padding = pointCount % 4;
            if (padding > 0)
            {
                byteOffset += 4 - padding;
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
    /// Decodes a region object as a count, a list of combine modes and a sequence of nodes. The
    /// first node seeds the region and each later node is combined into it with the next mode.
    /// Example: a count field of 4 gives two modes m0 and m1, stored as [m1, m0], so the result is
    /// ((A combined with B by m1) combined with C by m0).
    /// </summary>
    private Region ReadRegion(byte[] preByteArray, ref int byteOffset)
    {
        if (preByteArray == null)
        {
            throw new ArgumentNullException("preByteArray");
        }
        Region region = null;
        byteOffset += GdiGraphicsBase.lenInt32;
        int intSize = GdiGraphicsBase.lenInt32;
        int count = BitConverter.ToInt32(preByteArray, byteOffset);
        byteOffset += intSize;
        // The stored count is halved to get the number of combine modes that follow.
        count /= 2;
        CombineMode[] modes = new CombineMode[count];
        for (int i = 0; i < count; i++)
        {
            int mode = BitConverter.ToInt32(preByteArray, byteOffset);
            byteOffset += intSize;
            // The modes are stored in reverse order of reading, so the last mode read is applied
            // first.
            modes[modes.Length - 1 - i] = (CombineMode)mode;
        }
        region = ReadRegionNode(preByteArray, ref byteOffset, intSize);
        // Combining stops early when the buffer runs out, leaving the region built so far.
        if (byteOffset < preByteArray.Length && modes.Length > 0)
        {
            for (int j = 0; j < modes.Length; j++)
            {
                if (byteOffset >= preByteArray.Length)
                {
                    break;
                }
                CombineMode mode = modes[j];
                Region next = ReadRegionNode(preByteArray, ref byteOffset, intSize);
                region = CombineRegion(region, next, mode);
            }
        }
        return region;
    }

    /// <summary>
    /// Reads one region node by its leading state value: a float rectangle, a path, an empty region
    /// or an infinite region. Unknown states return null, and CombineRegion then throws on that
    /// null.
    /// </summary>
    private Region ReadRegionNode(byte[] preByteArray, ref int byteOffset, int size)
    {
        if (preByteArray == null)
        {
            throw new ArgumentNullException("preByteArray");
        }
        Region localRegion = null;
        ObjectRegionInitState state = (ObjectRegionInitState)BitConverter.ToInt32(preByteArray, byteOffset);
        byteOffset += GdiGraphicsBase.lenInt32;
        switch (state)
        {
            case ObjectRegionInitState.Rectangle:
                RectangleF rect = ReadFloatRect(preByteArray, ref byteOffset, size);
                localRegion = new Region(rect);
                break;

            case ObjectRegionInitState.GraphpicsPath:
                GraphicsPath path = ReadRegionPath(preByteArray, ref byteOffset, size);
                if (path != null)
                {
                    localRegion = new Region(path);
                }
                break;

            case ObjectRegionInitState.Empty:
                localRegion = new Region(RectangleF.Empty);
                localRegion.MakeEmpty();
                break;

            case ObjectRegionInitState.Infinity:
                localRegion = new Region();
                localRegion.MakeInfinite();
                break;

            default:
                break;
        }
        return localRegion;
    }

    /// <summary>
    /// A path node has one extra 32-bit field before the path object, which is skipped before
    /// ReadPath runs its own leading skip.
    /// </summary>
    private GraphicsPath ReadRegionPath(byte[] preByteArray, ref int byteOffset, int size)
    {
        if (preByteArray == null)
        {
            throw new ArgumentNullException("preByteArray");
        }
        byteOffset += GdiGraphicsBase.lenInt32;
        return ReadPath(preByteArray, ref byteOffset);
    }

    /// <summary>
    /// Applies mode to region in place and returns it, except that Replace returns a clone of
    /// other. Either argument being null throws ArgumentNullException.
    /// </summary>
    private Region CombineRegion(Region region, Region other, CombineMode mode)
    {
        if (region == null)
        {
            throw new ArgumentNullException("region");
        }
        if (other == null)
        {
            throw new ArgumentNullException("other");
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
    /// Decodes a font object: skipped version, em size, unit, style, a skipped field, the name
    /// length in characters and the UTF-16 family name.
    /// </summary>
    private Font ReadFont(byte[] preByteArray, ref int byteOffset)
    {
        if (preByteArray == null)
        {
            throw new ArgumentNullException("preByteArray");
        }
        byteOffset += GdiGraphicsBase.lenInt32;
        int floatSize = GdiGraphicsBase.lenFloat;
        float emSize = ReadFloat(preByteArray, byteOffset, floatSize);
        byteOffset += floatSize;
        // The em size is divided by the current page scale. Example: 24 at a page scale of 2
        // becomes 12.
        emSize /= this.Context.PageScale;
        GraphicsUnit unit = (GraphicsUnit)BitConverter.ToInt32(preByteArray, byteOffset);
        byteOffset += GdiGraphicsBase.lenInt32;
        FontStyle style = (FontStyle)BitConverter.ToInt32(preByteArray, byteOffset);
        byteOffset += GdiGraphicsBase.lenInt32;
        byteOffset += GdiGraphicsBase.lenInt32;
        int length = BitConverter.ToInt32(preByteArray, byteOffset);
        byteOffset += GdiGraphicsBase.lenInt32;
        // The name length counts characters; shifting left by one gives the byte count for UTF-16.
        int byteCount = length << 1;
        char[] chars = Encoding.Unicode.GetChars(preByteArray, byteOffset, byteCount);
        byteOffset += byteCount;
        string familyName = new string(chars);
        return new Font(familyName, emSize, style, unit);
    }

    /// <summary>
    /// Decodes a string format object: format flags, alignment, line alignment, digit substitution,
    /// first tab offset, hotkey prefix, trimming, then optional tab stops and character ranges,
    /// each read at a fixed position after the leading version skip.
    /// </summary>
    private StringFormat ReadStringFormat(byte[] preByteArray, ref int byteOffset)
    {
        if (preByteArray == null)
        {
            throw new ArgumentNullException("preByteArray");
        }
        byteOffset += GdiGraphicsBase.lenInt32;
        int intSize = GdiGraphicsBase.lenInt32;
        int value = BitConverter.ToInt32(preByteArray, byteOffset);
        byteOffset += intSize;
        StringFormat format = new StringFormat((StringFormatFlags)value);
        // The field after the format flags is skipped unread.
        byteOffset += intSize;
        value = BitConverter.ToInt32(preByteArray, byteOffset);
        byteOffset += intSize;
        format.Alignment = (StringAlignment)value;
        value = BitConverter.ToInt32(preByteArray, byteOffset);
        byteOffset += intSize;
        format.LineAlignment = (StringAlignment)value;
        value = BitConverter.ToInt32(preByteArray, byteOffset);
        byteOffset += intSize;
        StringDigitSubstitute substitute = (StringDigitSubstitute)value;
        // Only the low 16 bits of this field are passed as the digit-substitution language.
        int language = BitConverter.ToInt32(preByteArray, byteOffset) & 65535;
        byteOffset += intSize;
        format.SetDigitSubstitution(language, substitute);
        float firstTabOffset = BitConverter.ToSingle(preByteArray, byteOffset);
        byteOffset += GdiGraphicsBase.lenFloat;
        value = BitConverter.ToInt32(preByteArray, byteOffset);
        byteOffset += intSize;
        format.HotkeyPrefix = (HotkeyPrefix)value;
        // Twelve bytes between the hotkey prefix and the trimming value are skipped.
        byteOffset += 12;
        value = BitConverter.ToInt32(preByteArray, byteOffset);
        byteOffset += intSize;
        format.Trimming = (StringTrimming)value;
        int tabStopCount = BitConverter.ToInt32(preByteArray, byteOffset);
        byteOffset += intSize;
        int rangeCount = BitConverter.ToInt32(preByteArray, byteOffset);
        byteOffset += intSize;
        // The first tab offset read earlier is only used when at least one tab stop follows.
        if (tabStopCount > 0)
        {
            float[] tabStops = new float[tabStopCount];
            for (int i = 0; i < tabStopCount; i++)
            {
                tabStops[i] = BitConverter.ToSingle(preByteArray, byteOffset);
                byteOffset += GdiGraphicsBase.lenFloat;
            }
            format.SetTabStops(firstTabOffset, tabStops);
        }
        if (rangeCount > 0)
        {
            CharacterRange[] ranges = new CharacterRange[rangeCount];
            for (int j = 0; j < rangeCount; j++)
            {
                int first = BitConverter.ToInt32(preByteArray, byteOffset);
                byteOffset += GdiGraphicsBase.lenInt32;
                int last = BitConverter.ToInt32(preByteArray, byteOffset);
                byteOffset += GdiGraphicsBase.lenInt32;
                // Each range is stored as first and last positions and becomes first plus length.
                // Example: first 2 and last 7 give CharacterRange(2, 5).
                ranges[j] = new CharacterRange(first, last - first);
            }
            format.SetMeasurableCharacterRanges(ranges);
        }
        return format;
    }

    /// <summary>
    /// Decodes a brush object by its type after a skipped version field; a type without a case
    /// returns null.
    /// </summary>
    private Brush ReadBrushObject(byte[] preByteArray, ref int byteOffset)
    {
        byteOffset += GdiGraphicsBase.lenInt32;
        BrushType type = (BrushType)BitConverter.ToInt32(preByteArray, byteOffset);
        byteOffset += GdiGraphicsBase.lenInt32;
        Brush brush = null;
        switch (type)
        {
            case BrushType.SolidBrush:
                Color color = ReadARGB(preByteArray, ref byteOffset);
                brush = new SolidBrush(color);
                break;

            case BrushType.HatchBrush:
                brush = ReadHatchBrush(preByteArray, ref byteOffset);
                break;

            case BrushType.TextureBrush:
                brush = ReadTextureBrush(preByteArray, ref byteOffset);
                break;

            case BrushType.PathGradientBrush:
                brush = ReadPathGradientBrush(preByteArray, ref byteOffset);
                break;

            case BrushType.LienarGradientBrush:
                brush = ReadLinearGradientBrush(preByteArray, ref byteOffset);
                break;
        }
        return brush;
    }

    /// <summary>
    /// Reads a hatch style followed by foreground and background colors.
    /// </summary>
    private Brush ReadHatchBrush(byte[] preByteArray, ref int byteOffset)
    {
        if (preByteArray == null)
        {
            throw new ArgumentNullException("preByteArray");
        }
        int intSize = GdiGraphicsBase.lenInt32;
        int style = BitConverter.ToInt32(preByteArray, byteOffset);
        byteOffset += intSize;
        HatchStyle hatchStyle = (HatchStyle)style;
        Color foreColor = ReadARGB(preByteArray, ref byteOffset);
        Color backColor = ReadARGB(preByteArray, ref byteOffset);
        HatchBrush brush = new HatchBrush(hatchStyle, foreColor, backColor);
        return brush;
    }

    /// <summary>
    /// Decodes a linear gradient: flags, wrap mode, float rectangle and four colors, then optional
    /// parts chosen by flag bits 2 (transform), 8 (blend factors), 4 (color blend, only when bytes
    /// remain) and 128 (gamma correction). The optional parts are read in this order.
    /// </summary>
    private Brush ReadLinearGradientBrush(byte[] preByteArray, ref int byteOffset)
    {
        if (preByteArray == null)
        {
            throw new ArgumentNullException("preByteArray");
        }
        // Four colors are read to stay in step with the data, but only the first two are passed to
        // the brush.
        int colorCount = 4;
        int size = GdiGraphicsBase.lenInt32;
        GradientBrushFlags brushFlags = ReadGradientFlags(preByteArray, ref byteOffset);
        WrapMode wrapMode = ReadWrapMode(preByteArray, ref byteOffset);
        size = GdiGraphicsBase.lenFloat;
        RectangleF rect = ReadFloatRect(preByteArray, ref byteOffset, size);
        Color[] colors = new Color[colorCount];
        for (int i = 0; i < colorCount; i++)
        {
            colors[i] = ReadARGB(preByteArray, ref byteOffset);
        }
        // The angle is zero; the direction comes from the rectangle and from any transform read
        // later.
        LinearGradientBrush brush = new LinearGradientBrush(rect, colors[0], colors[1], 0f);
        // The blend is reset here so that a brush without the blend flag has a default Blend
        // rather than whatever the constructor set.
        brush.Blend = new Blend();
        brush.WrapMode = wrapMode;
        if (((int)brushFlags & 2) > 0)
        {
            brush.Transform = ReadMatrix(preByteArray, ref byteOffset, size);
        }
        if (((int)brushFlags & 8) > 0)
        {
            float[] positions;
            float[] factors;
            byteOffset = ReadBlendFactors(preByteArray, byteOffset, GdiGraphicsBase.lenFloat, out positions, out factors);
            Blend blend = new Blend();
            blend.Factors = factors;
            blend.Positions = positions;
            brush.Blend = blend;
        }
        if (((int)brushFlags & 4) > 0 && byteOffset < preByteArray.Length)
        {
            brush.InterpolationColors = ReadColorBlend(preByteArray, ref byteOffset, GdiGraphicsBase.lenFloat);
        }
        // Gamma correction is set on every brush, true only when bit 128 is present.
        brush.GammaCorrection = ((int)brushFlags & 128) > 0;
        return brush;
    }

    /// <summary>
    /// Decodes a path gradient: flags, wrap mode, center color, center point, the surround colors,
    /// then the boundary path, followed by optional transform, blend, color blend and focus scales
    /// in that order. Only the path's points are used, not its point types or fill mode.
    /// </summary>
    private Brush ReadPathGradientBrush(byte[] preByteArray, ref int byteOffset)
    {
        if (preByteArray == null)
        {
            throw new ArgumentNullException("preByteArray");
        }
        GradientBrushFlags brushFlags = ReadGradientFlags(preByteArray, ref byteOffset);
        WrapMode wrapMode = ReadWrapMode(preByteArray, ref byteOffset);
        Color centerColor = ReadARGB(preByteArray, ref byteOffset);
        PointF centerPoint = ReadPoint(preByteArray, ref byteOffset, GdiGraphicsBase.lenFloat);
        int colorCount = BitConverter.ToInt32(preByteArray, byteOffset);
        byteOffset += GdiGraphicsBase.lenInt32;
        Color[] surroundColors = new Color[colorCount];
        for (int i = 0; i < colorCount; i++)
        {
            surroundColors[i] = ReadARGB(preByteArray, ref byteOffset);
        }
        // A 32-bit field between the surround colors and the boundary path is skipped.
        byteOffset += GdiGraphicsBase.lenInt32;
        GraphicsPath path = ReadPath(preByteArray, ref byteOffset);
        PathGradientBrush brush = new PathGradientBrush(path.PathPoints, wrapMode);
        brush.CenterColor = centerColor;
        brush.CenterPoint = centerPoint;
        brush.SurroundColors = surroundColors;
        brush.Blend = new Blend();
        if ((brushFlags & GradientBrushFlags.Matrix) != 0)
        {
            brush.Transform = ReadMatrix(preByteArray, ref byteOffset, GdiGraphicsBase.lenFloat);
        }
        if ((brushFlags & GradientBrushFlags.Blend) != 0)
        {
            float[] positions;
            float[] factors;
            byteOffset = ReadBlendFactors(preByteArray, byteOffset, GdiGraphicsBase.lenFloat, out positions, out factors);
            Blend blend = new Blend();
            blend.Factors = factors;
            blend.Positions = positions;
            brush.Blend = blend;
        }
        if ((brushFlags & GradientBrushFlags.ColorBlend) != 0)
        {
            brush.InterpolationColors = ReadColorBlend(preByteArray, ref byteOffset, GdiGraphicsBase.lenFloat);
        }
        if ((brushFlags & GradientBrushFlags.FocusScales) != 0)
        {
            // One field is skipped before the two float focus scales.
            byteOffset += GdiGraphicsBase.lenInt32;
            brush.FocusScales = ReadPoint(preByteArray, ref byteOffset, GdiGraphicsBase.lenFloat);
        }
        return brush;
    }

    /// <summary>
    /// Decodes a texture brush: flags, wrap mode, an optional matrix when bit 2 of the flags is
    /// set, then an embedded image object.
    /// </summary>
    private Brush ReadTextureBrush(byte[] preByteArray, ref int byteOffset)
    {
        int brushFlags = BitConverter.ToInt32(preByteArray, byteOffset);
        byteOffset += GdiGraphicsBase.lenInt32;
        bool hasTransform = (brushFlags & 2) != 0;
        WrapMode wrapMode = ReadWrapMode(preByteArray, ref byteOffset);
        Matrix transform = null;
        if (hasTransform)
        {
            transform = ReadMatrix(preByteArray, ref byteOffset, GdiGraphicsBase.lenFloat);
        }
        Image image = ReadImage(preByteArray, ref byteOffset);
        TextureBrush brush = new TextureBrush(image, wrapMode);
        if (hasTransform)
        {
            brush.Transform = transform;
        }
        return brush;
    }

    /// <summary>
    /// Bit 0x4000 of the flags marks compressed coordinates, which selects the lenInt16 width for
    /// ReadFloat; otherwise the full float width is used.
    /// </summary>
    private int GetPointSize(int flags)
    {
        return (flags & 16384) != 0 ? GdiGraphicsBase.lenInt16 : GdiGraphicsBase.lenFloat;
    }

    private WrapMode ReadWrapMode(byte[] preByteArray, ref int byteOffset)
    {
        int value = BitConverter.ToInt32(preByteArray, byteOffset);
        byteOffset += GdiGraphicsBase.lenInt32;
        return (WrapMode)value;
    }

    private GradientBrushFlags ReadGradientFlags(byte[] preByteArray, ref int byteOffset)
    {
        int value = BitConverter.ToInt32(preByteArray, byteOffset);
        byteOffset += GdiGraphicsBase.lenInt32;
        return (GradientBrushFlags)value;
    }

    /// <summary>
    /// Reads a count, that many positions and then that many factors, sorts both arrays by position
    /// and returns the offset just past the data. Example: positions [1, 0, 0.5] with factors [a,
    /// b, c] become [0, 0.5, 1] and [b, c, a].
    /// </summary>
    private int ReadBlendFactors(byte[] preByteArray, int startOffset, int size, out float[] positions, out float[] factors)
    {
        int offset = startOffset;
        int count = BitConverter.ToInt32(preByteArray, offset);
        offset += GdiGraphicsBase.lenInt32;
        positions = new float[count];
        factors = new float[count];
        for (int i = 0; i < count; i++)
        {
            positions[i] = ReadFloat(preByteArray, offset, GdiGraphicsBase.lenFloat);
            offset += GdiGraphicsBase.lenFloat;
        }
        for (int j = 0; j < count; j++)
        {
            factors[j] = ReadFloat(preByteArray, offset, GdiGraphicsBase.lenFloat);
            offset += GdiGraphicsBase.lenFloat;
        }
        Array.Sort<float, float>(positions, factors);
        return offset;
    }

    /// <summary>
    /// Reads a count, that many positions and that many colors, and sorts the colors together with
    /// their positions so each color keeps its position.
    /// </summary>
    private ColorBlend ReadColorBlend(byte[] preByteArray, ref int byteOffset, int size)
    {
        int count = BitConverter.ToInt32(preByteArray, byteOffset);
        byteOffset += GdiGraphicsBase.lenInt32;
        float[] positions = new float[count];
        for (int i = 0; i < count; i++)
        {
            float position = ReadFloat(preByteArray, byteOffset, size);
            byteOffset += size;
            positions[i] = position;
        }
        Color[] colors = new Color[count];
        for (int j = 0; j < count; j++)
        {
            colors[j] = ReadARGB(preByteArray, ref byteOffset);
        }
        ColorBlend blend = new ColorBlend(count);
        Array.Sort<float, Color>(positions, colors);
        blend.Positions = positions;
        blend.Colors = colors;
        return blend;
    }

    /// <summary>
    /// Reads count points of the given coordinate width; a count of zero returns an empty array.
    /// </summary>
    private PointF[] ReadPoints(byte[] preByteArray, ref int byteOffset, int count, int size)
    {
        PointF[] points = new PointF[count];
        for (int i = 0; i < count; i++)
        {
            points[i] = ReadPoint(preByteArray, ref byteOffset, size);
        }
        return points;
    }

    private PointF ReadPoint(byte[] preByteArray, ref int byteOffset, int size)
    {
        float x = ReadFloat(preByteArray, byteOffset, size);
        byteOffset += size;
        float y = ReadFloat(preByteArray, byteOffset, size);
        byteOffset += size;
        return new PointF(x, y);
    }

    /// <summary>
    /// Reads x, y, width and height, each with the given coordinate width.
    /// </summary>
    private RectangleF ReadFloatRect(byte[] preByteArray, ref int byteOffset, int size)
    {
        if (preByteArray == null)
        {
            throw new ArgumentNullException("preByteArray");
        }
        float x = ReadFloat(preByteArray, byteOffset, size);
        byteOffset += size;
        float y = ReadFloat(preByteArray, byteOffset, size);
        byteOffset += size;
        float width = ReadFloat(preByteArray, byteOffset, size);
        byteOffset += size;
        float height = ReadFloat(preByteArray, byteOffset, size);
        byteOffset += size;
        return new RectangleF(x, y, width, height);
    }

    /// <summary>
    /// Returns the 32-bit value at byteOffset without advancing it.
    /// </summary>
    private int PeekInt32(byte[] preByteArray, ref int byteOffset)
    {
        return BitConverter.ToInt32(preByteArray, byteOffset);
    }

    /// <summary>
    /// Colors are stored as blue, green, red, alpha bytes. Example: bytes 0x10, 0x20, 0x30, 0xFF
    /// give A 255, R 0x30, G 0x20, B 0x10.
    /// </summary>
    private Color ReadARGB(byte[] preByteArray, ref int byteOffset)
    {
        if (preByteArray == null)
        {
            throw new ArgumentNullException("preByteArray");
        }
        byte blue = preByteArray[byteOffset];
        byteOffset += 1;
        byte green = preByteArray[byteOffset];
        byteOffset += 1;
        byte red = preByteArray[byteOffset];
        byteOffset += 1;
        byte alpha = preByteArray[byteOffset];
        byteOffset += 1;
        return Color.FromArgb(alpha, red, green, blue);
    }

    /// <summary>
    /// Reads six values in the order m11, m12, m21, m22, dx, dy and builds a Matrix from them.
    /// </summary>
    private Matrix ReadMatrix(byte[] preByteArray, ref int byteOffset, int size)
    {
        if (preByteArray == null)
        {
            throw new ArgumentNullException("preByteArray");
        }
        float[] elements = new float[6];
        for (int i = 0; i < elements.Length; i++)
        {
            float value = ReadFloat(preByteArray, byteOffset, size);
            byteOffset += size;
            elements[i] = value;
        }
        return new Matrix(elements[0], elements[1], elements[2], elements[3], elements[4], elements[5]);
    }

    /// <summary>
    /// The combine mode lives in bits 8 to 15 of the flags. Example: flags 0x0105 give 1, which is
    /// CombineMode.Intersect.
    /// </summary>
    private CombineMode GetCombineMode(int flags)
    {
        int mode = flags >> 8 & 255;
        return (CombineMode)mode;
    }

    /// <summary>
    /// Bit 0x2000 selects Append; the same bit means Winding in GetFillMode, so its meaning depends
    /// on the record type.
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
    /// Reads a 32-bit count followed by that many values of the given width.
    /// </summary>
    private float[] ReadFloatArray(byte[] preByteArray, ref int byteOffset, int size)
    {
        if (preByteArray == null)
        {
            throw new ArgumentNullException("preByteArray");
        }
        int count = BitConverter.ToInt32(preByteArray, byteOffset);
        byteOffset += GdiGraphicsBase.lenInt32;
        float[] values = new float[count];
        for (int i = 0; i < count; i++)
        {
            float value = ReadFloat(preByteArray, byteOffset, size);
            byteOffset += size;
            values[i] = value;
        }
        return values;
    }

    /// <summary>
    /// The object id is the low byte of the flags. Example: flags 0x4203 give id 3.
    /// </summary>
    private int GetObjectId(int flags)
    {
        return flags & 255;
    }

    /// <summary>
    /// Bit 0x8000 means the brush is an inline ARGB color instead of a registry id.
    /// </summary>
    private bool IsSolidColor(int flags)
    {
        return (flags & 32768) > 0;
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
    /// Returns a new SolidBrush for an inline color or the registered brush for an id, moving the
    /// offset past either form; callers of this overload do not dispose the result.
    /// </summary>
    private Brush ReadBrush(byte[] preByteArray, ref int byteOffset, int flags)
    {
        Brush brush = null;
        if (IsSolidColor(flags))
        {
            Color color = ReadARGB(preByteArray, ref byteOffset);
            brush = new SolidBrush(color);
        }
        else
        {
            int brushIndex = BitConverter.ToInt32(preByteArray, byteOffset);
            byteOffset += GdiGraphicsBase.lenInt32;
            brush = this.Objects.GetBrush(brushIndex);
        }
        return brush;
    }

    /// <summary>
    /// Same as the three-argument overload, but reports through fromSolidBrush whether the brush
    /// was created here and so may be disposed by the caller.
    /// </summary>
    private Brush ReadBrush(byte[] preByteArray, ref int byteOffset, int flags, out bool fromSolidBrush)
    {
        Brush brush = null;
        if (IsSolidColor(flags))
        {
            Color color = ReadARGB(preByteArray, ref byteOffset);
            brush = new SolidBrush(color);
            fromSolidBrush = true;
        }
        else
        {
            int brushIndex = BitConverter.ToInt32(preByteArray, byteOffset);
            byteOffset += GdiGraphicsBase.lenInt32;
            brush = this.Objects.GetBrush(brushIndex);
            fromSolidBrush = false;
        }
        return brush;
    }

    /// <summary>
    /// Reads four 32-bit integers as x, y, width and height.
    /// </summary>
    private Rectangle ReadRectangle(byte[] preByteArray, ref int byteOffset)
    {
        int intSize = GdiGraphicsBase.lenInt32;
        int x = BitConverter.ToInt32(preByteArray, byteOffset);
        byteOffset += intSize;
        int y = BitConverter.ToInt32(preByteArray, byteOffset);
        byteOffset += intSize;
        int width = BitConverter.ToInt32(preByteArray, byteOffset);
        byteOffset += intSize;
        int height = BitConverter.ToInt32(preByteArray, byteOffset);
        byteOffset += intSize;
        return new Rectangle(x, y, width, height);
    }

    /// <summary>
    /// A GetDC record in a metafile that is not EmfPlusDual turns on replay of the classic EMF
    /// records that follow; replay continues until the first record outside the classic range.
    /// </summary>
    private void PlayGdiRecord(EmfPlusRecordType recordType, int flags, int dataSize, IntPtr data, PlayRecordCallback callbackData)
    {
        if (recordType == EmfPlusRecordType.GetDC && this.MetafileType != MetafileType.EmfPlusDual)
        {
            this._playGdiRecords = true;
            return;
        }
        if (!this._playGdiRecords)
        {
            return;
        }
        // 1 to 122 are the EmfMin to EmfMax values of EmfPlusRecordType, the classic EMF record
        // types.
        bool isGdiRecord = (int)recordType >= 1 && (int)recordType <= 122;
        if (isGdiRecord)
        {
            this.PlayRecord(recordType, flags, dataSize, data, callbackData);
        }
        else
        {
            // Any EMF+ record ends the classic replay, including a GetDC record in an EmfPlusDual
            // metafile.
            this._playGdiRecords = false;
        }
    }

    /// <summary>
    /// A rectangle counts as valid when none of its four fields is NaN; zero or negative sizes
    /// still pass.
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
    /// Re-encodes a non-PNG bitmap into a new stream with the encoder whose MIME type equals
    /// PdfNamedAction.b with index 19, at quality 100. It returns null for null images,
    /// non-bitmaps, PNG images, a missing encoder or a failed save; the caller owns and disposes a
    /// returned stream.
    /// </summary>
    private MemoryStream ToMemoryStream(Image image)
    {
        if (image == null || !(image is Bitmap) || image.RawFormat.Equals(ImageFormat.Png))
        {
            return null;
        }
        MemoryStream stream = new MemoryStream();
        EncoderParameter parameter = new EncoderParameter(System.Drawing.Imaging.Encoder.Quality, (byte)100);
        EncoderParameters parameters = new EncoderParameters(1);
        parameters.Param[0] = parameter;
        ImageCodecInfo codec = null;
        foreach (ImageCodecInfo info in ImageCodecInfo.GetImageEncoders())
        {
            if (info.MimeType == LanvoDex.Actions.PdfNamedAction.b("", 19))
            {
                codec = info;
                break;
            }
        }
        if (codec == null)
        {
            stream.Dispose();
            return null;
        }
        // A failed save disposes the stream and returns null, so the caller draws the original
        // image instead.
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
            // The encoder parameter is disposed whether the save succeeded or not.
            parameter.Dispose();
            parameter = null;
            codec = null;
        }
        return stream;
    }

    /// <summary>
    /// Returns true on the first character in the range 0x0900 to 0x097F, the Unicode Devanagari
    /// block; an empty string returns false.
    /// </summary>
    private bool ContainsDevanagari(string text)
    {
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

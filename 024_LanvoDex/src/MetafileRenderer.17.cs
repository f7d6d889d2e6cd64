/*
 * Plays a GDI+ metafile one record at a time and repeats each drawing, clipping, transform and
 * state record on the renderer held by the base MetafilePlayer. GDI+ enumeration calls
 * EnumerateRecord with each record's type, flags and data. The data is copied into a byte array,
 * ForwardRecord may send plain EMF records straight to PlayRecord, and a switch hands the bytes to
 * one handler per record type. Object records are decoded into pens, brushes, paths, regions,
 * images, fonts and string formats and stored in a shared ObjectTable under the id in the low byte
 * of the flags, and later drawing records look them up by that id. Save and container records keep
 * their states in the same table. Handlers read each record with a running offset, so fields must
 * be read in exact record order; most counted arrays are checked with EnsureAvailable before they
 * are allocated.
 */
using System;
using System.IO;
using System.Drawing;
using System.Drawing.Imaging;
using System.Runtime.InteropServices;
using System.Drawing.Text;
using System.Text;
using LanvoDex.Graphics.Images.Metafiles;
using LanvoDex.Graphics;
using System.Drawing.Drawing2D;

internal partial class MetafileRenderer : MetafilePlayer
{
    /// <summary>
    /// Lowercased font names are compared with this constant in DrawString to choose the branches
    /// that try cached private fonts, swap in the fallback family, or resize the font.
    /// </summary>
    private const string SpecialFontName = "";
    /// <summary>
    /// Family name DrawString and ReplaceWithFallbackFont use when they substitute a font, at the
    /// same size and style as the font being replaced.
    /// </summary>
    private const string FallbackFontName = "";
    /// <summary>
    /// MIME type GetImageStream looks for among the installed GDI+ image encoders when it
    /// re-encodes a bitmap.
    /// </summary>
    private const string ImageMimeType = "";

    /// <summary>
    /// Backing field for Objects. It is created on first use and is disposed and cleared by
    /// ReleaseResources, and meanwhile holds parsed objects, saved graphics states and containers,
    /// all keyed by record ids.
    /// </summary>
    private ObjectTable stateStack;
    /// <summary>
    /// Unit convertors built from the target width and height by both constructors.
    /// </summary>
    private PdfUnitConvertor widthConvertor;
    private PdfUnitConvertor heightConvertor;
    /// <summary>
    /// Set only by the constructor that takes a MetafileType; ForwardRecord compares it with
    /// EmfPlusDual to decide whether a GetDC record starts passthrough mode.
    /// </summary>
    private MetafileType metafileType;
    /// <summary>
    /// True while ForwardRecord sends plain EMF records to PlayRecord after a GetDC record; the
    /// first record outside the EMF range clears it.
    /// </summary>
    private bool emfPlusSkipped;
    /// <summary>
    /// Copy of the custom end cap path of the most recent pen that had one. GetPen resets it to
    /// null for every pen it parses, and DrawCurve passes its points to the renderer.
    /// </summary>
    private GraphicsPath currentPath;
    /// <summary>
    /// Starts true. FillRectangles clears it the first time it meets a non-solid brush or a solid
    /// color with a channel at 255, and that record is then not drawn.
    /// </summary>
    private bool solidBrushOnly;

    public override MetafileType MetafileType
    {
        get { return this.metafileType; }
    }

    /// <summary>
    /// Creates the table lazily, so handlers can use it before any object record arrives and again
    /// after ReleaseResources has dropped the old table.
    /// </summary>
    private ObjectTable Objects
    {
        get
        {
            if (this.stateStack == null)
            {
                this.stateStack = new ObjectTable();
            }
            return this.stateStack;
        }
    }

    /// <summary>
    /// Keeps the metafile type for ForwardRecord and builds the unit convertors from the page size
    /// given by the caller.
    /// </summary>
    public MetafileRenderer(MetafileType type, SizeF size)
        : base(size)
    {
        this.solidBrushOnly = true;
        this.metafileType = type;
        this.widthConvertor = new PdfUnitConvertor(size.Width);
        this.heightConvertor = new PdfUnitConvertor(size.Height);
    }

    /// <summary>
    /// Builds on an existing renderer; metafileType keeps its default value with this constructor.
    /// </summary>
    public MetafileRenderer(BaseRenderer renderer, SizeF size)
        : base(renderer)
    {
        this.solidBrushOnly = true;
        this.widthConvertor = new PdfUnitConvertor(size.Width);
        this.heightConvertor = new PdfUnitConvertor(size.Height);
    }

    /// <summary>
    /// Releases base resources first, then disposes the object table and the cap path and nulls
    /// both, so a later Objects call starts with a fresh, empty table.
    /// </summary>
    public override void ReleaseResources()
    {
        base.ReleaseResources();
        if (this.stateStack != null)
        {
            this.stateStack.Dispose();
            this.stateStack = null;
        }
        if (this.currentPath != null)
        {
            this.currentPath.Dispose();
            this.currentPath = null;
        }
    }

    /// <summary>
    /// GDI+ calls the returned delegate once for every record while it enumerates the metafile.
    /// </summary>
    protected override Graphics.EnumerateMetafileProc GetEnumerateProc()
    {
        return new Graphics.EnumerateMetafileProc(this.EnumerateRecord);
    }

    /// <summary>
    /// Copies the unmanaged record data, lets ForwardRecord handle passthrough of EMF records, then
    /// dispatches on the record type to one handler. It returns true in every case, so enumeration
    /// never ends early because of a record.
    /// </summary>
    private bool EnumerateRecord(EmfPlusRecordType recordType,
                                 int flags,
                                 int dataSize,
                                 IntPtr data,
                                 PlayRecordCallback callbackData)
    {
        // The buffer always has dataSize bytes; when data is a null pointer the array stays all
        // zeros and handlers read zeros instead of record fields.
        byte[] buffer = new byte[dataSize];
        if (data != IntPtr.Zero)
        {
            Marshal.Copy(data, buffer, 0, dataSize);
        }
        // Runs before the switch so the GetDC passthrough state is updated for every record;
        // forwarded EMF records still reach the switch below afterwards.
        this.ForwardRecord(recordType, flags, dataSize, data, callbackData);

        try
        {
            switch (recordType)
            {
                // The EMF header sets origin, scale and page size on the renderer and ends with
                // Prepare, so it has to come before the drawing records.
                case EmfPlusRecordType.EmfHeader:
                    this.ProcessEmfHeader(buffer);
                    break;
                // Both the EMF and the EMF+ end-of-file records finish the renderer through
                // Complete.
                case EmfPlusRecordType.EmfEof:
                case EmfPlusRecordType.EndOfFile:
                    this.EndOfFile();
                    break;
                // The EMF+ header only triggers SetPageUnit, which applies the player's PageUnit
                // and PageScale rather than reading the buffer.
                case EmfPlusRecordType.Header:
                    this.SetPageUnit(buffer, flags);
                    break;
                // Object records fill the object table that almost every drawing record below
                // looks up by id.
                case EmfPlusRecordType.Object:
                    this.ParseObject(buffer, flags);
                    break;
                case EmfPlusRecordType.Clear:
                    this.Clear(buffer);
                    break;
                case EmfPlusRecordType.FillRects:
                    this.FillRectangles(buffer, flags);
                    break;
                case EmfPlusRecordType.DrawRects:
                    this.DrawRectangles(buffer, flags);
                    break;
                case EmfPlusRecordType.FillPolygon:
                    this.FillPolygon(buffer, flags);
                    break;
                case EmfPlusRecordType.DrawLines:
                    this.DrawLines(buffer, flags);
                    break;
                case EmfPlusRecordType.FillEllipse:
                    this.FillEllipse(buffer, flags);
                    break;
                case EmfPlusRecordType.DrawEllipse:
                    this.DrawEllipse(buffer, flags);
                    break;
                case EmfPlusRecordType.FillPie:
                    this.FillPie(buffer, flags);
                    break;
                case EmfPlusRecordType.DrawPie:
                    this.DrawPie(buffer, flags);
                    break;
                case EmfPlusRecordType.DrawArc:
                    this.DrawArc(buffer, flags);
                    break;
                case EmfPlusRecordType.FillRegion:
                    this.FillRegion(buffer, flags);
                    break;
                case EmfPlusRecordType.FillPath:
                    this.FillPath(buffer, flags);
                    break;
                case EmfPlusRecordType.DrawPath:
                    this.DrawPath(buffer, flags);
                    break;
                case EmfPlusRecordType.FillClosedCurve:
                    this.FillClosedCurve(buffer, flags);
                    break;
                case EmfPlusRecordType.DrawClosedCurve:
                    this.DrawClosedCurve(buffer, flags);
                    break;
                case EmfPlusRecordType.DrawCurve:
                    this.DrawCurve(buffer, flags);
                    break;
                case EmfPlusRecordType.DrawBeziers:
                    this.DrawBeziers(buffer, flags);
                    break;
                case EmfPlusRecordType.DrawImage:
                    this.DrawImage(buffer, flags);
                    break;
                case EmfPlusRecordType.DrawImagePoints:
                    this.DrawImagePoints(buffer, flags);
                    break;
                case EmfPlusRecordType.DrawString:
                    this.DrawString(buffer, flags);
                    break;
                case EmfPlusRecordType.SetRenderingOrigin:
                    this.SetRenderingOrigin(buffer);
                    break;
                case EmfPlusRecordType.SetTextRenderingHint:
                    this.SetTextRenderingHint(flags);
                    break;
                // Quality and mode records have no effect on the output and are consumed without
                // any action.
                case EmfPlusRecordType.SetAntiAliasMode:
                case EmfPlusRecordType.SetTextContrast:
                case EmfPlusRecordType.SetInterpolationMode:
                case EmfPlusRecordType.SetPixelOffsetMode:
                case EmfPlusRecordType.SetCompositingMode:
                case EmfPlusRecordType.SetCompositingQuality:
                    break;
                case EmfPlusRecordType.Save:
                    this.Save(buffer);
                    break;
                case EmfPlusRecordType.Restore:
                    this.Restore(buffer);
                    break;
                case EmfPlusRecordType.BeginContainer:
                    this.BeginContainer(buffer, flags);
                    break;
                case EmfPlusRecordType.BeginContainerNoParams:
                    this.BeginContainerNoParams(buffer);
                    break;
                case EmfPlusRecordType.EndContainer:
                    this.EndContainer(buffer);
                    break;
                case EmfPlusRecordType.SetWorldTransform:
                    this.SetWorldTransform(buffer);
                    break;
                case EmfPlusRecordType.ResetWorldTransform:
                    this.ResetWorldTransform(buffer);
                    break;
                case EmfPlusRecordType.MultiplyWorldTransform:
                    this.MultiplyWorldTransform(buffer, flags);
                    break;
                case EmfPlusRecordType.TranslateWorldTransform:
                    this.TranslateWorldTransform(buffer, flags);
                    break;
                case EmfPlusRecordType.ScaleWorldTransform:
                    this.ScaleWorldTransform(buffer, flags);
                    break;
                case EmfPlusRecordType.RotateWorldTransform:
                    this.RotateWorldTransform(buffer, flags);
                    break;
                case EmfPlusRecordType.SetPageTransform:
                    // Only the first SetPageTransform record is applied: the renderer flag is set
                    // before the call, so later records skip this branch.
                    if (!this.Renderer.HasPageTransform())
                    {
                        this.Renderer.SetHasPageTransform(true);
                        this.SetPageTransform(buffer, flags);
                    }
                    break;
                case EmfPlusRecordType.ResetClip:
                    this.ResetClip(buffer);
                    break;
                case EmfPlusRecordType.SetClipRect:
                    this.SetClipRect(buffer, flags);
                    break;
                case EmfPlusRecordType.SetClipPath:
                    this.SetClipPath(buffer, flags);
                    break;
                case EmfPlusRecordType.SetClipRegion:
                    this.SetClipRegion(buffer, flags);
                    break;
                case EmfPlusRecordType.OffsetClip:
                    this.OffsetClip(buffer);
                    break;
                case EmfPlusRecordType.DrawDriverString:
                    this.DrawDriverString(buffer, flags);
                    break;
                default:
                    // Record types not listed go to the base PlayRecord; when it reports false,
                    // the exception thrown here is caught just below.
                    if (!this.PlayRecord(recordType, flags, dataSize, data, callbackData))
                    {
                        throw new Exception("EMF record:" + recordType.ToString() + " unsupported");
                    }
                    break;
            }
        }
        catch
        {
        }
        // The empty catch above discards any exception from a handler, including the
        // unsupported-record one, and true is still returned, so the next record is played
        // regardless.
        return true;
    }

    /// <summary>
    /// Handles a passthrough mode: after a GetDC record in a metafile whose type is not
    /// EmfPlusDual, each following record numbered within EmfMin..EmfMax is played through
    /// PlayRecord, and the first record outside that range ends the mode.
    /// </summary>
    private void ForwardRecord(EmfPlusRecordType recordType, int flags, int dataSize, IntPtr data, PlayRecordCallback callbackData)
    {
        // GetDC only switches the mode on; the GetDC record itself is not forwarded.
        if (recordType == EmfPlusRecordType.GetDC && this.MetafileType != MetafileType.EmfPlusDual)
        {
            this.emfPlusSkipped = true;
            return;
        }
        // Outside passthrough mode nothing is forwarded and the switch alone handles the record.
        if (!this.emfPlusSkipped)
        {
            return;
        }
        if (recordType >= EmfPlusRecordType.EmfMin && recordType <= EmfPlusRecordType.EmfMax)
        {
            this.PlayRecord(recordType, flags, dataSize, data, callbackData);
        }
        else
        {
            // A record outside the EMF range means EMF+ content resumes, so forwarding stops here.
            this.emfPlusSkipped = false;
        }
    }

    #region Match EMF Record
    /// <summary>
    /// Applies the page unit and scale of the metafile header.
    /// </summary>
    private void SetPageUnit(byte[] buffer, int flags)
    {
        // Display is taken as the default unit and 1 as the default scale, so only other values
        // are pushed to the renderer.
        if (PageUnit != GraphicsUnit.Display)
        {
            this.Renderer.SetPageUnit(PageUnit);
        }
        if (PageScale != 1f)
        {
            this.Renderer.SetPageScale(PageScale);
        }
    }

    /// <summary>
    /// Reads the EMF header bounds, moves them to start at zero, and gives the renderer an origin
    /// and scale that map those bounds onto the output size, then calls Prepare.
    /// </summary>
    private void ProcessEmfHeader(byte[] buffer)
    {
        if (buffer == null)
        {
            throw new ArgumentNullException("buffer");
        }
        int intSize = MetafileRecordBase.Int32Size;
        int tempOffset = 0;
        // The first four Int32 values are read as left, top, width and height; the second block
        // and the ten Int32 values after it are stepped over.
        Rectangle bounds = this.MarshalMemoryBlock(buffer, ref tempOffset);
        this.MarshalMemoryBlock(buffer, ref tempOffset);
        // Moves past ten more Int32 header fields whose values are not kept.
        for (int i = 0; i < 10; i++)
        {
            BitConverter.ToInt32(buffer, tempOffset);
            tempOffset = tempOffset + intSize;
        }

        // location keeps the original top-left corner after bounds is moved to zero below.
        PointF location = bounds.Location;
        // Bounds that are not at the origin grow by one unit each way and move to (0,0). Example:
        // bounds (10,20,100,50) become (0,0,101,51) while location stays (10,20).
        if (location != PointF.Empty)
        {
            bounds.Width += 1;
            bounds.Height += 1;
            bounds.Location = Point.Empty;
        }

        // An embedded renderer keeps the metafile's own size, so the horizontal scale is 1;
        // otherwise the content is scaled to the renderer's bounds.
        SizeF size = this.Renderer.IsEmbedded() ? (SizeF)bounds.Size : this.Renderer.GetBounds().Size;
        // Example with renderer bounds 202x102 and the bounds 101x51 from above: scaleX = 202 /
        // 101 = 2.
        float scaleX = size.Width == bounds.Width ? 1f : size.Width / bounds.Width;
        // The height test adds location.Y: 102 + 20 = 122 differs from 51, so scaleY = 102 / 51 =
        // 2. When embedded, 51 + 20 also differs from 51, but the division then gives 1.
        float scaleY = size.Height + location.Y == bounds.Height ? 1f : size.Height / bounds.Height;

        PointF origin = PointF.Empty;
        if (location != PointF.Empty)
        {
            // Shifts the content back by its top-left corner and then 2 units forward: location
            // (10,20) gives origin (-8,-18).
            origin = new PointF(-location.X + 2f, -location.Y + 2f);
        }
        // Origin and scale are set only when neither corner coordinate is negative; Prepare runs
        // either way.
        if (location.X >= 0f && location.Y >= 0f)
        {
            this.Renderer.SetOriginAndScale(origin, new SizeF(scaleX, scaleY));
        }
        this.Renderer.Prepare();
    }

    private void EndOfFile()
    {
        this.Renderer.Complete();
    }

    /// <summary>
    /// Pops the state that Save stored under the record's Int32 id and hands it to the renderer; an
    /// object that is not a GraphicsState reaches the renderer as null.
    /// </summary>
    private void Restore(byte[] buffer)
    {
        if (buffer == null)
        {
            throw new ArgumentNullException("buffer");
        }
        int saveId = BitConverter.ToInt32(buffer, 0);
        GraphicsState state = this.Objects.PopObject(saveId) as GraphicsState;
        this.Renderer.Restore(state);
    }

    /// <summary>
    /// Stores the renderer's saved state under the Int32 id at the start of the record, so a later
    /// Restore with the same id can pop it.
    /// </summary>
    private void Save(byte[] buffer)
    {
        if (buffer == null)
        {
            throw new ArgumentNullException("buffer");
        }
        int saveId = BitConverter.ToInt32(buffer, 0);
        this.Objects.SetObject(saveId, this.Renderer.Save());
    }

    /// <summary>
    /// The record body is a single color in the byte order MarshalARGB reads.
    /// </summary>
    private void Clear(byte[] buffer)
    {
        if (buffer == null)
        {
            throw new ArgumentNullException("buffer");
        }
        int offset = 0;
        Color color = this.MarshalARGB(buffer, ref offset);
        this.Renderer.Clear(color);
    }

    /// <summary>
    /// The path comes from the object table by the id in the flags' low byte and the brush from the
    /// record body; the brush is read first, but nothing is drawn when there is no path.
    /// </summary>
    private void FillPath(byte[] buffer, int flags)
    {
        if (buffer == null)
        {
            throw new ArgumentNullException("buffer");
        }
        GraphicsPath path = this.Objects.GetObject(this.GetPenIndexFromFlags(flags)) as GraphicsPath;
        int offset = 0;
        Brush brush = this.MarshalMemoryBrush(buffer, ref offset, flags);
        if (path == null)
        {
            return;
        }
        this.Renderer.FillPath(brush, path);
    }

    /// <summary>
    /// Combines the clip with a stored path using the combine mode from flag bits 8-15.
    /// </summary>
    private void SetClipPath(byte[] buffer, int flags)
    {
        if (buffer == null)
        {
            throw new ArgumentNullException("buffer");
        }
        CombineMode combineMode = this.GetCombineModeFromFlags(flags);
        GraphicsPath path = this.Objects.GetObject(this.GetPenIndexFromFlags(flags)) as GraphicsPath;
        // using accepts a null path; a non-null path taken from the table is disposed once SetClip
        // returns.
        using (path)
        {
            if (path != null)
            {
                this.Renderer.SetClip(path, combineMode);
            }
        }
    }

    /// <summary>
    /// The rectangle is read as four SingleSize values here, whatever the compressed flag says.
    /// </summary>
    private void SetClipRect(byte[] buffer, int flags)
    {
        if (buffer == null)
        {
            throw new ArgumentNullException("buffer");
        }
        int offset = 0;
        RectangleF rect = this.MarshalMemoryRectangle(buffer, ref offset, MetafileRecordBase.SingleSize);
        CombineMode combineMode = this.GetCombineModeFromFlags(flags);
        this.Renderer.SetClip(rect, combineMode);
    }

    /// <summary>
    /// Combines the clip with a stored region using the combine mode in flag bits 8-15.
    /// </summary>
    private void SetClipRegion(byte[] buffer, int flags)
    {
        if (buffer == null)
        {
            throw new ArgumentNullException("buffer");
        }
        CombineMode combineMode = this.GetCombineModeFromFlags(flags);
        Region region = this.Objects.GetObject(this.GetPenIndexFromFlags(flags)) as Region;
        // A missing region, or one that is empty when tested on the object table's Graphics,
        // leaves the clip unchanged.
        if (region == null || region.IsEmpty(this.Objects.GetGraphics()))
        {
            return;
        }
        this.Renderer.SetClip(region, combineMode);
    }

    private void ResetClip(byte[] buffer)
    {
        if (buffer == null)
        {
            throw new ArgumentNullException("buffer");
        }
        this.Renderer.ResetClip();
    }

    /// <summary>
    /// Two floats in the body, dx then dy, move the current clip.
    /// </summary>
    private void OffsetClip(byte[] buffer)
    {
        if (buffer == null)
        {
            throw new ArgumentNullException("buffer");
        }
        int offset = 0;
        int size = MetafileRecordBase.SingleSize;
        float dx = this.MarshalMemoryFloat(buffer, offset, size);
        offset += size;
        float dy = this.MarshalMemoryFloat(buffer, offset, size);
        this.Renderer.OffsetClip(dx, dy);
    }

    /// <summary>
    /// The flags carry the GraphicsUnit and the body one float scale.
    /// </summary>
    private void SetPageTransform(byte[] buffer, int flags)
    {
        if (buffer == null)
        {
            throw new ArgumentNullException("buffer");
        }
        GraphicsUnit unit = (GraphicsUnit)flags;
        float scale = BitConverter.ToSingle(buffer, 0);
        // The World unit leaves the renderer untouched, and the scale is ignored with it.
        if (unit == GraphicsUnit.World)
        {
            return;
        }
        // Point is kept and every other unit becomes Pixel. The scale multiplies the current one:
        // a page scale of 1.5 and a record scale of 2 give 3.
        this.Renderer.SetPageUnit(unit == GraphicsUnit.Point ? unit : GraphicsUnit.Pixel);
        this.Renderer.SetPageScale(this.Renderer.GetPageScale() * scale);
    }

    private void ResetWorldTransform(byte[] buffer)
    {
        if (buffer == null)
        {
            throw new ArgumentNullException("buffer");
        }
        this.Renderer.ResetTransform();
    }

    /// <summary>
    /// Six floats form the matrix; flag bit 0x2000 makes it append to the current transform instead
    /// of prepend.
    /// </summary>
    private void MultiplyWorldTransform(byte[] buffer, int flags)
    {
        if (buffer == null)
        {
            throw new ArgumentNullException("buffer");
        }
        int offset = 0;
        Matrix tempMatrix = this.GetTransform(buffer, ref offset, MetafileRecordBase.SingleSize);
        MatrixOrder matrixOrder = this.GetMatrixOrder(flags);
        this.Renderer.MultiplyTransform(tempMatrix, matrixOrder);
    }

    /// <summary>
    /// On an embedded renderer the record is ignored, as EndContainer also is, so begin and end
    /// stay paired.
    /// </summary>
    private void BeginContainer(byte[] buffer, int flags)
    {
        if (this.Renderer.IsEmbedded())
        {
            return;
        }
        if (buffer == null)
        {
            throw new ArgumentNullException("buffer");
        }
        int offset = 0;
        int size = MetafileRecordBase.SingleSize;
        // Destination and source rectangles are four floats each, followed by the Int32 state id.
        RectangleF dest = this.MarshalMemoryRectangle(buffer, ref offset, size);
        RectangleF src = this.MarshalMemoryRectangle(buffer, ref offset, size);
        // The flags hold the page unit for the container's source rectangle.
        GraphicsUnit pageUnit = (GraphicsUnit)flags;
        GraphicsContainer graContainer = this.Renderer.BeginContainer(dest, src, pageUnit);
        // PeekInt32 reads the id without moving the offset; EndContainer later pops the container
        // stored under this id.
        int stateId = this.PeekInt32(buffer, ref offset);
        this.Objects.SetObject(stateId, graContainer);
    }

    /// <summary>
    /// Opens a container with no mapping; the whole body is the state id, read at offset 0.
    /// </summary>
    private void BeginContainerNoParams(byte[] buffer)
    {
        if (buffer == null)
        {
            throw new ArgumentNullException("buffer");
        }
        GraphicsContainer graContainer = this.Renderer.BeginContainer();
        int offset = 0;
        int stateId = this.PeekInt32(buffer, ref offset);
        this.Objects.SetObject(stateId, graContainer);
    }

    /// <summary>
    /// Pops the container stored under the record's id by BeginContainer or BeginContainerNoParams
    /// and closes it on the renderer.
    /// </summary>
    private void EndContainer(byte[] buffer)
    {
        if (this.Renderer.IsEmbedded())
        {
            return;
        }
        if (buffer == null)
        {
            throw new ArgumentNullException("buffer");
        }
        int stateId = BitConverter.ToInt32(buffer, 0);
        GraphicsContainer graContainer = this.Objects.PopObject(stateId) as GraphicsContainer;
        this.Renderer.EndContainer(graContainer);
    }

    /// <summary>
    /// Two Int32 values, x then y, give the rendering origin in whole units.
    /// </summary>
    private void SetRenderingOrigin(byte[] buffer)
    {
        if (buffer == null)
        {
            throw new ArgumentNullException("buffer");
        }
        int offset = 0;
        int x = BitConverter.ToInt32(buffer, offset);
        offset += MetafileRecordBase.Int32Size;
        int y = BitConverter.ToInt32(buffer, offset);
        this.Renderer.SetRenderingOrigin(new Point(x, y));
    }

    #endregion

    #region Match EMF+ GDI Record
    /// <summary>
    /// The body holds the start and sweep angles as floats, then the bounding rectangle whose
    /// coordinate size follows the compressed flag. Nothing is drawn when the pen id does not
    /// resolve to a Pen.
    /// </summary>
    private void DrawArc(byte[] buffer, int flags)
    {
        if (buffer == null)
        {
            throw new ArgumentNullException("buffer");
        }
        Pen pen = this.Objects.GetObject(this.GetPenIndexFromFlags(flags)) as Pen;
        if (pen == null)
        {
            return;
        }
        int size = MetafileRecordBase.SingleSize;
        int tempOffset = 0;
        float startAngle = this.MarshalMemoryFloat(buffer, tempOffset, size);
        tempOffset = tempOffset + size;
        float sweepAngle = this.MarshalMemoryFloat(buffer, tempOffset, size);
        tempOffset = tempOffset + size;
        // From here coordinates may be two bytes each: with flag 0x4000 the rectangle takes four
        // Int16Size values, otherwise four SingleSize values.
        size = this.GetObjectSize(flags);
        RectangleF rect = this.MarshalMemoryRectangle(buffer, ref tempOffset, size);
        this.Renderer.DrawArc(pen, rect, startAngle, sweepAngle);
    }

    /// <summary>
    /// An Int32 point count comes before the points; MarshalMemoryPointF checks the count against
    /// the remaining bytes before allocating.
    /// </summary>
    private void DrawBeziers(byte[] buffer, int flags)
    {
        if (buffer == null)
        {
            throw new ArgumentNullException("buffer");
        }
        Pen pen = this.Objects.GetObject(this.GetPenIndexFromFlags(flags)) as Pen;
        if (pen == null)
        {
            return;
        }
        int tempOffset = 0;
        int pointsNumber = BitConverter.ToInt32(buffer, tempOffset);
        tempOffset = tempOffset + MetafileRecordBase.Int32Size;
        int pointSize = this.GetObjectSize(flags);
        PointF[] points = this.MarshalMemoryPointF(buffer, ref tempOffset, pointsNumber, pointSize);
        this.Renderer.DrawBeziers(pen, points);
    }

    /// <summary>
    /// Reads tension, point count and points, then draws the closed curve; the fill mode passed to
    /// the renderer is always Winding.
    /// </summary>
    private void DrawClosedCurve(byte[] buffer, int flags)
    {
        Pen pen = this.Objects.GetObject(this.GetPenIndexFromFlags(flags)) as Pen;
        int tempOffset = 0;
        float tension = this.MarshalMemoryFloat(buffer, tempOffset, MetafileRecordBase.Int32Size);
        tempOffset = tempOffset + MetafileRecordBase.Int32Size;
        int pointsNumber = BitConverter.ToInt32(buffer, tempOffset);
        tempOffset = tempOffset + MetafileRecordBase.Int32Size;
        PointF[] points = this.MarshalMemoryPointF(buffer, ref tempOffset, pointsNumber, this.GetObjectSize(flags));
        PdfFillMode fillMode = PdfFillMode.Winding;
        this.Renderer.DrawClosedCurve(pen, points, tension, fillMode);
    }

    /// <summary>
    /// Reads tension and a segment offset as floats, steps over the following 4-byte field, then
    /// reads the point count and the points.
    /// </summary>
    private void DrawCurve(byte[] buffer, int flags)
    {
        if (buffer == null)
        {
            throw new ArgumentNullException("buffer");
        }
        Pen pen = this.Objects.GetObject(this.GetPenIndexFromFlags(flags)) as Pen;
        int size = MetafileRecordBase.Int32Size;
        int tempOffset = 0;
        float tension = this.MarshalMemoryFloat(buffer, tempOffset, size);
        tempOffset = tempOffset + size;
        float segmentOffset = this.MarshalMemoryFloat(buffer, tempOffset, size);
        tempOffset = tempOffset + size;
        tempOffset = tempOffset + size;
        int pointsNumber = BitConverter.ToInt32(buffer, tempOffset);
        tempOffset = tempOffset + size;
        PointF[] points = this.MarshalMemoryPointF(buffer, ref tempOffset, pointsNumber, this.GetObjectSize(flags));
        PointF[] pathPoints = null;
        // Points of the last pen's custom end cap path go along with the curve when there is one;
        // segmentOffset is truncated to int and the segment count passed is 1.
        if (this.currentPath != null)
        {
            pathPoints = this.currentPath.PathPoints;
        }
        this.Renderer.DrawCurve(pen, points, pathPoints, (int)segmentOffset, 1, tension);
    }

    /// <summary>
    /// Outlines the ellipse inside the rectangle from the body, whose coordinate size follows the
    /// compressed flag.
    /// </summary>
    private void DrawEllipse(byte[] buffer, int flags)
    {
        if (buffer == null)
        {
            throw new ArgumentNullException("buffer");
        }
        Pen pen = this.Objects.GetObject(this.GetPenIndexFromFlags(flags)) as Pen;
        if (pen == null)
        {
            return;
        }
        int tempOffset = 0;
        int size = this.GetObjectSize(flags);
        RectangleF rect = this.MarshalMemoryRectangle(buffer, ref tempOffset, size);
        this.Renderer.DrawEllipse(pen, rect);
    }

    /// <summary>
    /// The image id sits in the flags; the body holds an image-attributes id, the source unit, the
    /// source rectangle in floats and the destination rectangle sized by the compressed flag.
    /// </summary>
    private void DrawImage(byte[] buffer, int flags)
    {
        if (buffer == null)
        {
            throw new ArgumentNullException("buffer");
        }
        Image image = this.Objects.GetObject(this.GetPenIndexFromFlags(flags)) as Image;
        if (image == null)
        {
            return;
        }
        int tempOffset = 0;
        int objectSize = MetafileRecordBase.Int32Size;
        int attributesId = BitConverter.ToInt32(buffer, tempOffset);
        if (attributesId >= 0)
        {
            this.Objects.GetObject(attributesId);
        }
        tempOffset = tempOffset + objectSize;
        GraphicsUnit pageUnit = (GraphicsUnit)BitConverter.ToInt32(buffer, tempOffset);
        tempOffset = tempOffset + objectSize;
        objectSize = MetafileRecordBase.SingleSize;
        RectangleF srcRect = this.MarshalMemoryRectangle(buffer, ref tempOffset, objectSize);
        objectSize = this.GetObjectSize(flags);
        RectangleF destRect = this.MarshalMemoryRectangle(buffer, ref tempOffset, objectSize);
        // Non-PNG bitmaps are re-encoded by GetImageStream and drawn from the decoded copy, which
        // is disposed afterwards along with its stream; without a stream the stored image is drawn
        // as it is.
        MemoryStream imageStream = this.GetImageStream(image);
        if (imageStream == null)
        {
            this.Renderer.DrawImage(image, destRect, srcRect, pageUnit);
            return;
        }
        Image streamImage = Image.FromStream(imageStream);
        this.Renderer.DrawImage(streamImage, destRect, srcRect, pageUnit);
        streamImage.Dispose();
        imageStream.Dispose();
    }

    /// <summary>
    /// Reads like DrawImage, but the destination is a list of points and the image attributes from
    /// the table are passed to the renderer.
    /// </summary>
    private void DrawImagePoints(byte[] buffer, int flags)
    {
        if (buffer == null)
        {
            throw new ArgumentNullException("buffer");
        }
        Image image = this.Objects.GetObject(this.GetPenIndexFromFlags(flags)) as Image;
        if (image == null)
        {
            return;
        }
        int tempOffset = 0;
        int objectSize = MetafileRecordBase.Int32Size;
        int attributesId = BitConverter.ToInt32(buffer, tempOffset);
        tempOffset = tempOffset + objectSize;
        ImageAttributes attribute;
        // A negative id means the record names no attributes, and null is passed on.
        if (attributesId >= 0)
        {
            attribute = this.Objects.GetObject(attributesId) as ImageAttributes;
        }
        else
        {
            attribute = null;
        }
        GraphicsUnit pageUnit = (GraphicsUnit)BitConverter.ToInt32(buffer, tempOffset);
        tempOffset = tempOffset + objectSize;
        objectSize = MetafileRecordBase.SingleSize;
        RectangleF srcRect = this.MarshalMemoryRectangle(buffer, ref tempOffset, objectSize);
        // The point count follows the source rectangle; the offset then moves by SingleSize.
        int numPoint = BitConverter.ToInt32(buffer, tempOffset);
        tempOffset = tempOffset + objectSize;
        objectSize = this.GetObjectSize(flags);
        PointF[] destPoint = this.MarshalMemoryPointF(buffer, ref tempOffset, numPoint, objectSize);
        MemoryStream imageStream = this.GetImageStream(image);
        if (imageStream == null)
        {
            this.Renderer.DrawImage(image, destPoint, srcRect, pageUnit, attribute);
            return;
        }
        Image streamImage = Image.FromStream(imageStream);
        this.Renderer.DrawImage(streamImage, destPoint, srcRect, pageUnit, attribute);
        streamImage.Dispose();
        imageStream.Dispose();
    }

    /// <summary>
    /// Draws connected line segments through the points; the body is an Int32 count followed by the
    /// points.
    /// </summary>
    private void DrawLines(byte[] buffer, int flags)
    {
        if (buffer == null)
        {
            throw new ArgumentNullException("buffer");
        }
        Pen pen = this.Objects.GetObject(this.GetPenIndexFromFlags(flags)) as Pen;
        if (pen == null)
        {
            return;
        }
        int tempOffset = 0;
        int pointsNumber = BitConverter.ToInt32(buffer, tempOffset);
        tempOffset = tempOffset + MetafileRecordBase.Int32Size;
        int objectSize = this.GetObjectSize(flags);
        PointF[] points = this.MarshalMemoryPointF(buffer, ref tempOffset, pointsNumber, objectSize);
        this.Renderer.DrawLines(pen, points);
    }

    /// <summary>
    /// Here the flags' low byte names the path, and the pen id is the first Int32 of the body.
    /// </summary>
    private void DrawPath(byte[] buffer, int flags)
    {
        if (buffer == null)
        {
            throw new ArgumentNullException("buffer");
        }
        int penIndex = BitConverter.ToInt32(buffer, 0);
        Pen pen = this.Objects.GetObject(penIndex) as Pen;
        GraphicsPath path = this.Objects.GetObject(this.GetPenIndexFromFlags(flags)) as GraphicsPath;
        if (pen == null || path == null)
        {
            return;
        }
        this.Renderer.DrawPath(pen, path);
    }

    /// <summary>
    /// Draws the glyphs one character at a time at the positions stored in the record, using the
    /// font whose id is in the flags.
    /// </summary>
    private void DrawDriverString(byte[] buffer, int flags)
    {
        Font font = this.Objects.GetFont(this.GetPenIndexFromFlags(flags));
        int tempOffset = 0;
        int pointSize = MetafileRecordBase.SingleSize;
        bool isNewBrush;
        Brush brush = this.MarshalMemoryBrush(buffer, ref tempOffset, flags, out isNewBrush);
        // Two Int32 fields after the brush are stepped over before the glyph count.
        tempOffset = tempOffset + MetafileRecordBase.Int32Size;
        tempOffset = tempOffset + MetafileRecordBase.Int32Size;
        int glyphCount = BitConverter.ToInt32(buffer, tempOffset);
        tempOffset = tempOffset + MetafileRecordBase.Int32Size;
        // glyphCount UTF-16 code units take two bytes each; one float position per glyph follows
        // directly after them.
        char[] charArray = Encoding.Unicode.GetChars(buffer, tempOffset, glyphCount * 2);
        tempOffset = tempOffset + glyphCount * 2;
        for (int i = 0; i < charArray.Length; i++)
        {
            char drawChar = charArray[i];
            PointF position = this.MarshalMemoryPointF(buffer, ref tempOffset, pointSize);
            // Each glyph gets a zero-size rectangle raised by the font size in points: position
            // (10,30) with a 12-point font gives (10,18,0,0).
            RectangleF rect = new RectangleF(position.X, position.Y - font.SizeInPoints, 0f, 0f);
            this.Renderer.DrawString(drawChar.ToString(), font, brush, rect);
        }
        // Only a brush made from an inline color is disposed here; brushes from the table stay
        // there for later records.
        if (isNewBrush)
        {
            brush.Dispose();
        }
    }

    /// <summary>
    /// Same layout as DrawArc: start and sweep angles, then the bounding rectangle, outlined with
    /// the pen from the flags.
    /// </summary>
    private void DrawPie(byte[] buffer, int flags)
    {
        if (buffer == null)
        {
            throw new ArgumentNullException("buffer");
        }
        Pen pen = this.Objects.GetObject(this.GetPenIndexFromFlags(flags)) as Pen;
        if (pen == null)
        {
            return;
        }
        int tempOffset = 0;
        int size = MetafileRecordBase.SingleSize;
        float startAngle = this.MarshalMemoryFloat(buffer, tempOffset, size);
        tempOffset = tempOffset + size;
        float sweepAngle = this.MarshalMemoryFloat(buffer, tempOffset, size);
        tempOffset = tempOffset + size;
        size = this.GetObjectSize(flags);
        RectangleF rect = this.MarshalMemoryRectangle(buffer, ref tempOffset, size);
        this.Renderer.DrawPie(pen, rect, startAngle, sweepAngle);
    }

    /// <summary>
    /// An Int32 count comes first, then the rectangles. EnsureAvailable checks four coordinates of
    /// rectangleSize bytes per rectangle; for example 3 rectangles with 2-byte coordinates need 24
    /// bytes after the count.
    /// </summary>
    private void DrawRectangles(byte[] buffer, int flags)
    {
        if (buffer == null)
        {
            throw new ArgumentNullException("buffer");
        }
        Pen pen = this.Objects.GetObject(this.GetPenIndexFromFlags(flags)) as Pen;
        if (pen == null)
        {
            return;
        }
        int tempOffset = 0;
        int rectangleCount = BitConverter.ToInt32(buffer, tempOffset);
        tempOffset = tempOffset + MetafileRecordBase.Int32Size;
        int rectangleSize = this.GetObjectSize(flags);
        this.EnsureAvailable(buffer, tempOffset, rectangleCount, rectangleSize * 4);
        RectangleF[] rects = new RectangleF[rectangleCount];
        for (int i = 0; i < rectangleCount; i++)
        {
            rects[i] = this.MarshalMemoryRectangle(buffer, ref tempOffset, rectangleSize);
        }
        this.Renderer.DrawRectangles(pen, rects);
    }

    /// <summary>
    /// Decodes brush, string format, layout rectangle and text, may then swap the font for a cached
    /// private font or the fallback font, and draws the text either as text or, for Devanagari, as
    /// a filled outline.
    /// </summary>
    private void DrawString(byte[] buffer, int flags)
    {
        if (buffer == null)
        {
            throw new ArgumentNullException("buffer");
        }
        int tempOffset = 0;
        int rectSize = MetafileRecordBase.SingleSize;
        bool isComplexScript = false;
        Font font = this.Objects.GetFont(this.GetPenIndexFromFlags(flags));
        bool isNewBrush;
        Brush brush = this.MarshalMemoryBrush(buffer, ref tempOffset, flags, out isNewBrush);
        // Reset for each string; ApplyCachedFont sets it again when a cached font is used.
        this.Renderer.SetFontReplaced(false);

        int stringFormatIndex = BitConverter.ToInt32(buffer, tempOffset);
        tempOffset = tempOffset + MetafileRecordBase.Int32Size;
        // A negative index means the record has no string format.
        StringFormat strFormat = stringFormatIndex >= 0 ? this.Objects.GetObject(stringFormatIndex) as StringFormat : null;
        int strLen = BitConverter.ToInt32(buffer, tempOffset);
        tempOffset = tempOffset + MetafileRecordBase.Int32Size;
        RectangleF rect = this.MarshalMemoryRectangle(buffer, ref tempOffset, rectSize);
        // strLen counts UTF-16 units, so 2 x strLen bytes after the rectangle are decoded.
        char[] chars = Encoding.Unicode.GetChars(buffer, tempOffset, strLen * 2);
        string text = new string(chars);

        if (PdfString.IsUnicode(text))
        {
            PdfFontBase pdfFont = new PdfTrueTypeFont(font);
            // Substitution is tried only for text that PdfString.IsUnicode reports and that the
            // TrueType form of the font cannot show, as GetLineInFont returning false signals.
            if (!pdfFont.GetLineInFont(text))
            {
                // Right-to-left formats always take the fallback font; otherwise a font with the
                // special name tries cached fonts, first the name with the style suffix, then the
                // bare name, and falls back last.
                if (strFormat != null && (strFormat.FormatFlags & StringFormatFlags.DirectionRightToLeft) != 0)
                {
                    font = this.ReplaceWithFallbackFont(font, ref rect);
                }
                else if (font.Name.ToLower().Equals(SpecialFontName))
                {
                    string fontName = font.OriginalFontName.ToLowerInvariant();
                    string styledName = string.Concat(fontName, this.Renderer.GetStyleSuffix(font.Style));
                    if (!this.ApplyCachedFont(styledName, ref font) && !this.ApplyCachedFont(fontName, ref font))
                    {
                        font = this.ReplaceWithFallbackFont(font, ref rect);
                    }
                }
            }
            // Complex-script detection runs for every Unicode string, whether the font was
            // replaced or not.
            isComplexScript = this.ContainsDevanagari(text);
        }

        // A font still named SpecialFontName here tries the cache again, and failing that is
        // replaced by the fallback family at the same size and style with the rectangle's Y
        // shifted.
        if (font.Name.ToLower().Equals(SpecialFontName))
        {
            string fontName = font.OriginalFontName.ToLowerInvariant();
            string styledName = string.Concat(fontName, this.Renderer.GetStyleSuffix(font.Style));
            if (!this.ApplyCachedFont(styledName, ref font) && !this.ApplyCachedFont(fontName, ref font))
            {
                // aimFont is a copy of the original font kept for measuring; the finally block
                // disposes it.
                Font aimFont = font.Clone() as Font;
                try
                {
                    font = new Font(FallbackFontName, font.Size, font.Style);
                    this.AdjustSizeByPadding(aimFont, font, ref rect);
                    SizeF aimSize = this.MeasureString2(text, aimFont, null);
                    SizeF realSize = this.MeasureString2(text, font, null);
                    // Bold fallback text wider than the original by more than 0.75 loses 0.01 of
                    // size per step until the gap is under 0.75. Example: original 100 wide,
                    // fallback 102 wide; the loop shrinks until the fallback is under 100.75 wide.
                    if ((font.Style & FontStyle.Bold) == FontStyle.Bold && realSize.Width - aimSize.Width > 0.75)
                    {
                        float fontSize = font.Size;
                        while (realSize.Width - aimSize.Width >= 0.75)
                        {
                            fontSize -= 0.01f;
                            font = new Font(font.Name, fontSize, font.Style);
                            realSize = this.MeasureString2(text, font, null);
                        }
                    }
                }
                finally
                {
                    if (aimFont != null)
                    {
                        aimFont.Dispose();
                    }
                }
            }
        }

        // Devanagari text is added to a GraphicsPath as glyph outlines in the layout rectangle and
        // filled with the brush instead of being drawn as text.
        if (isComplexScript)
        {
            GraphicsPath textPath = new GraphicsPath();
            textPath.AddString(text, font.FontFamily, (int)font.Style, font.Size, rect, strFormat);
            this.Renderer.FillPath(brush, textPath);
            textPath.Dispose();
        }
        else if (strFormat != null && font != null && this.IsValidRect(rect))
        {
            // With a format and a rectangle free of NaN, the text is drawn using that format.
            this.Renderer.DrawString(text, font, brush, rect, strFormat);
        }
        else if (font != null && this.IsValidRect(rect))
        {
            // Point-anchored text in the special font grows by 0.5 per step until its PDF height
            // reaches the GDI+ height minus padding. Example: GDI+ height 20 and font.Height 18
            // give padding 2, so a PDF height of 16 grows until it is at least 18.
            if (rect.Width == 0f && rect.Height == 0f && font.Name.ToLower().Equals(SpecialFontName))
            {
                using (Bitmap image = new Bitmap(1, 1))
                {
                    using (Graphics g = Graphics.FromImage(image))
                    {
                        SizeF gdiSize = g.MeasureString(text, font);
                        SizeF pdfSize = new PdfTrueTypeFont(font).MeasureString(text);
                        float padding = gdiSize.Height - font.Height;
                        while (gdiSize.Height - padding > pdfSize.Height)
                        {
                            float fontSize = font.Size + 0.5f;
                            font = new Font(font.Name, fontSize, font.Style);
                            pdfSize = new PdfTrueTypeFont(font).MeasureString(text);
                        }
                    }
                }
            }
            this.Renderer.DrawString(text, font, brush, rect);
        }

        // Only a brush created from an inline color is owned here and disposed.
        if (isNewBrush)
        {
            brush.Dispose();
        }
    }

    /// <summary>
    /// Looks up key in the renderer's font cache and, on a hit, replaces font with the first family
    /// of the cached private collection at the same size and style and marks the font as replaced.
    /// On an empty cache or missing key it returns false and leaves font unchanged.
    /// </summary>
    private bool ApplyCachedFont(string key, ref Font font)
    {
        var fontCache = this.Renderer.GetFontCache();
        if (fontCache.Count <= 0 || !fontCache.ContainsKey(key))
        {
            return false;
        }
        FontCacheEntry entry = fontCache[key];
        PrivateFontCollection collection = entry.GetFontCollection();
        font = new Font(collection.Families[0], font.Size, font.Style);
        this.Renderer.SetFontReplaced(true);
        return true;
    }

    /// <summary>
    /// Builds the fallback font at the original size and style and shifts layoutRect.Y so its
    /// ascent lines up with the original's; the original font is left for the caller.
    /// </summary>
    private Font ReplaceWithFallbackFont(Font font, ref RectangleF layoutRect)
    {
        Font aimFont = font.Clone() as Font;
        Font realFont = new Font(FallbackFontName, font.Size, font.Style);
        this.AdjustSizeByPadding(aimFont, realFont, ref layoutRect);
        aimFont.Dispose();
        return realFont;
    }

    /// <summary>
    /// True when any char lies in U+0900..U+097F, the Unicode Devanagari block; an empty string
    /// gives false.
    /// </summary>
    private bool ContainsDevanagari(string text)
    {
        foreach (char ch in text)
        {
            if (ch >= 0x900 && ch <= 0x97F)
            {
                return true;
            }
        }
        return false;
    }

    /// <summary>
    /// False when any of X, Y, Width or Height is NaN; infinite values and negative sizes still
    /// pass.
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
    /// Measures text as one character range on a 1x1, 96-dpi bitmap in points and returns that
    /// range's bounds with the left inset added on the right too. Null or empty text gives
    /// SizeF.Empty.
    /// </summary>
    internal SizeF MeasureString2(string text, Font font, StringFormat format)
    {
        if ((text == null) || (text.Length == 0))
        {
            return SizeF.Empty;
        }

        bool hasFormat = false;
        CharacterRange[] ranges = new CharacterRange[] { new CharacterRange(0, text.Length) };
        RectangleF rect = default(RectangleF);
        // Without a caller format a typographic one is created here and disposed at the end; a
        // caller's format is modified by SetMeasurableCharacterRanges.
        if (format == null)
        {
            hasFormat = true;
            format = GetStringFormat();
        }
        format.SetMeasurableCharacterRanges(ranges);

        using (Bitmap image = new Bitmap(1, 1))
        {
            image.SetResolution(96f, 96f);

            using (Graphics g = Graphics.FromImage(image))
            {
                g.PageUnit = GraphicsUnit.Point;
                // The layout box spans int.MaxValue both ways so it does not limit the text being
                // measured.
                Region[] regions = g.MeasureCharacterRanges(text, font, new Rectangle(0, 0, int.MaxValue, int.MaxValue), format);
                rect = regions[0].GetBounds(g);
                // Example: bounds with X 1.5 and width 40 give a width of 43.
                rect.Width += 2f * rect.X;
                if (regions != null)
                {
                    regions[0].Dispose();
                    regions = null;
                }
            }
        }
        if (hasFormat)
        {
            format.Dispose(); format = null;
        }
        return rect.Size;
    }

    /// <summary>
    /// Typographic format that counts trailing spaces, does not clip and trims at word ends;
    /// MeasureString2 uses it when no format is given.
    /// </summary>
    private StringFormat GetStringFormat()
    {
        StringFormat result = new StringFormat(StringFormat.GenericTypographic);
        result.FormatFlags |= StringFormatFlags.MeasureTrailingSpaces;
        result.FormatFlags |= StringFormatFlags.NoClip;
        result.Trimming = StringTrimming.Word;
        return result;
    }

    /// <summary>
    /// Moves layoutRect.Y by the difference between the two fonts' ascent parts, each being the
    /// font height times ascent over metric height. Example: height 14 with ratio 0.8 gives 11.2
    /// and height 13 with ratio 0.75 gives 9.75, so Y grows by 1.45.
    /// </summary>
    private void AdjustSizeByPadding(Font aimFont, Font realFont, ref RectangleF layoutRect)
    {
        PdfFontBase aimPdfFont = new PdfTrueTypeFont(aimFont);
        PdfFontBase realPdfFont = new PdfTrueTypeFont(realFont);
        layoutRect.Y += (aimPdfFont.Height * (aimPdfFont.Metrics.Ascent / aimPdfFont.Metrics.Height)
            - realPdfFont.Height * (realPdfFont.Metrics.Ascent / realPdfFont.Metrics.Height));
        aimPdfFont = null;
        realPdfFont = null;
    }

    /// <summary>
    /// Fill mode comes from flag bit 0x2000; the body holds brush, tension, point count and points
    /// in that order.
    /// </summary>
    private void FillClosedCurve(byte[] buffer, int flags)
    {
        FillMode mode = this.GetFillMode(flags);
        int tempOffset = 0;
        Brush brush = this.MarshalMemoryBrush(buffer, ref tempOffset, flags);
        float tension = this.MarshalMemoryFloat(buffer, tempOffset, MetafileRecordBase.SingleSize);
        tempOffset = tempOffset + MetafileRecordBase.SingleSize;
        int pointsNumber = BitConverter.ToInt32(buffer, tempOffset);
        tempOffset = tempOffset + MetafileRecordBase.Int32Size;
        int pointSize = this.GetObjectSize(flags);
        PointF[] points = this.MarshalMemoryPointF(buffer, ref tempOffset, pointsNumber, pointSize);
        this.Renderer.FillClosedCurve(brush, points, mode, tension);
    }

    /// <summary>
    /// The body holds the brush, then the ellipse rectangle sized by the compressed flag.
    /// </summary>
    private void FillEllipse(byte[] buffer, int flags)
    {
        if (buffer == null)
        {
            throw new ArgumentNullException("buffer");
        }
        int tempOffset = 0;
        Brush brush = this.MarshalMemoryBrush(buffer, ref tempOffset, flags);
        int size = this.GetObjectSize(flags);
        RectangleF rect = this.MarshalMemoryRectangle(buffer, ref tempOffset, size);
        this.Renderer.FillEllipse(brush, rect);
    }

    /// <summary>
    /// Same layout as DrawPie but with a brush first; the rectangle is passed to the renderer as
    /// separate coordinates.
    /// </summary>
    private void FillPie(byte[] buffer, int flags)
    {
        if (buffer == null)
        {
            throw new ArgumentNullException("buffer");
        }
        int tempOffset = 0;
        Brush brush = this.MarshalMemoryBrush(buffer, ref tempOffset, flags);
        int size = MetafileRecordBase.SingleSize;
        float startAngle = this.MarshalMemoryFloat(buffer, tempOffset, size);
        tempOffset = tempOffset + size;
        float sweepAngle = this.MarshalMemoryFloat(buffer, tempOffset, size);
        tempOffset = tempOffset + size;
        size = this.GetObjectSize(flags);
        RectangleF rect = this.MarshalMemoryRectangle(buffer, ref tempOffset, size);
        this.Renderer.FillPie(brush, rect.X, rect.Y, rect.Width, rect.Height, startAngle, sweepAngle);
    }

    /// <summary>
    /// The body holds the brush, an Int32 point count and the points, filled as one polygon.
    /// </summary>
    private void FillPolygon(byte[] buffer, int flags)
    {
        if (buffer == null)
        {
            throw new ArgumentNullException("buffer");
        }
        int tempOffset = 0;
        Brush brush = this.MarshalMemoryBrush(buffer, ref tempOffset, flags);
        int pointsNumber = BitConverter.ToInt32(buffer, tempOffset);
        tempOffset = tempOffset + MetafileRecordBase.Int32Size;
        int objectSize = this.GetObjectSize(flags);
        PointF[] points = this.MarshalMemoryPointF(buffer, ref tempOffset, pointsNumber, objectSize);
        this.Renderer.FillPolygon(brush, points);
    }

    /// <summary>
    /// Reads like DrawRectangles, with a brush before the count.
    /// </summary>
    private void FillRectangles(byte[] buffer, int flags)
    {
        if (buffer == null)
        {
            throw new ArgumentNullException("buffer");
        }
        int tempOffset = 0;
        Brush brush = this.MarshalMemoryBrush(buffer, ref tempOffset, flags);
        int rectangleCount = BitConverter.ToInt32(buffer, tempOffset);
        tempOffset = tempOffset + MetafileRecordBase.Int32Size;
        int rectangleSize = this.GetObjectSize(flags);
        this.EnsureAvailable(buffer, tempOffset, rectangleCount, rectangleSize * 4);
        RectangleF[] rects = new RectangleF[rectangleCount];
        for (int i = 0; i < rectangleCount; i++)
        {
            rects[i] = this.MarshalMemoryRectangle(buffer, ref tempOffset, rectangleSize);
        }
        // While solidBrushOnly holds, a non-solid brush or a color with R, G or B at 255 clears it
        // and this record is dropped; after that every FillRects record is drawn. Example: a first
        // brush of (255,255,255) skips that fill, while (10,20,30) is drawn and keeps the flag
        // set.
        if (this.solidBrushOnly)
        {
            SolidBrush solidBrush = brush as SolidBrush;
            if (solidBrush == null
                || solidBrush.Color.R == 255
                || solidBrush.Color.G == 255
                || solidBrush.Color.B == 255)
            {
                this.solidBrushOnly = false;
                return;
            }
        }
        this.Renderer.FillRectangles(brush, rects);
    }

    /// <summary>
    /// The brush is read from the body and the region comes from the table by the id in the flags;
    /// nothing is drawn without a region.
    /// </summary>
    private void FillRegion(byte[] buffer, int flags)
    {
        if (buffer == null)
        {
            throw new ArgumentNullException("buffer");
        }
        int offset = 0;
        Brush brush = this.MarshalMemoryBrush(buffer, ref offset, flags);
        Region region = this.Objects.GetObject(this.GetPenIndexFromFlags(flags)) as Region;
        if (region == null)
        {
            return;
        }
        this.Renderer.FillRegion(brush, region);
    }

    /// <summary>
    /// The flags value is cast directly to TextRenderingHint and set on the renderer's Graphics.
    /// </summary>
    private void SetTextRenderingHint(int flags)
    {
        this.Renderer.GetGraphics().TextRenderingHint = (TextRenderingHint)flags;
    }

    /// <summary>
    /// Two floats, dx then dy, translate the world transform; flag bit 0x2000 selects the matrix
    /// order.
    /// </summary>
    private void TranslateWorldTransform(byte[] buffer, int flags)
    {
        if (buffer == null)
        {
            throw new ArgumentNullException("buffer");
        }
        int tempOffset = 0;
        int size = MetafileRecordBase.SingleSize;
        float dx = this.MarshalMemoryFloat(buffer, tempOffset, size);
        tempOffset += size;
        float dy = this.MarshalMemoryFloat(buffer, tempOffset, size);
        this.Renderer.TranslateTransform(dx, dy, this.GetMatrixOrder(flags));
    }

    /// <summary>
    /// The angle is the record's only float; flag bit 0x2000 selects the matrix order.
    /// </summary>
    private void RotateWorldTransform(byte[] buffer, int flags)
    {
        if (buffer == null)
        {
            throw new ArgumentNullException("buffer");
        }
        float angle = this.MarshalMemoryFloat(buffer, 0, MetafileRecordBase.SingleSize);
        this.Renderer.RotateTransform(angle, this.GetMatrixOrder(flags));
    }

    /// <summary>
    /// Two floats, x then y, scale the world transform; flag bit 0x2000 selects the matrix order.
    /// </summary>
    private void ScaleWorldTransform(byte[] buffer, int flags)
    {
        if (buffer == null)
        {
            throw new ArgumentNullException("buffer");
        }
        int tempOffset = 0;
        int espSize = MetafileRecordBase.SingleSize;
        float scaleX = this.MarshalMemoryFloat(buffer, tempOffset, espSize);
        tempOffset += espSize;
        float scaleY = this.MarshalMemoryFloat(buffer, tempOffset, espSize);
        MatrixOrder mo = this.GetMatrixOrder(flags);
        this.Renderer.ScaleTransform(scaleX, scaleY, mo);
    }

    /// <summary>
    /// Replaces the world transform with the six-float matrix in the body.
    /// </summary>
    private void SetWorldTransform(byte[] buffer)
    {
        int offset = 0;
        Matrix matrix = this.GetTransform(buffer, ref offset, MetafileRecordBase.SingleSize);
        this.Renderer.SetTransform(matrix);
    }

    /// <summary>
    /// Decodes an object record into a GDI+ object and stores it in the table under the id in the
    /// low byte of the flags; object kinds outside the switch, or decoders returning null, store
    /// nothing.
    /// </summary>
    private void ParseObject(byte[] buffer, int flags)
    {
        if (buffer == null)
        {
            throw new ArgumentNullException("buffer");
        }
        // The type is compared as bits 8-15 without shifting: flags 0x0203 give 0x0200 as type and
        // 3 as id.
        ObjectType objectType = (ObjectType)(flags & 0xFF00);
        int objectId = this.GetPenIndexFromFlags(flags);
        int offset = 0;
        object result = null;
        switch (objectType)
        {
            case ObjectType.Brush:
                result = this.GetBrush(buffer, ref offset);
                break;
            case ObjectType.Pen:
                result = this.GetPen(buffer, ref offset);
                break;
            case ObjectType.Path:
                result = this.GetPath(buffer, ref offset);
                break;
            case ObjectType.Region:
                result = this.GetRegion(buffer, ref offset);
                break;
            case ObjectType.Image:
                result = this.GetImage(buffer, ref offset);
                break;
            case ObjectType.Font:
                result = this.GetFont(buffer, ref offset);
                break;
            case ObjectType.StringFormat:
                result = this.GetStringFormat(buffer, ref offset);
                break;
        }
        if (result != null)
        {
            this.Objects.AddObject(objectId, result);
        }
    }

    /// <summary>
    /// Decodes a pen: version, flags and width, then optional fields in a fixed order, each present
    /// only when its PenFlags bit is set, and last the pen's brush. Each optional read moves the
    /// offset, so the order of the checks below must match the record.
    /// </summary>
    private Pen GetPen(byte[] buffer, ref int offset)
    {
        if (buffer == null)
        {
            throw new ArgumentNullException("buffer");
        }
        // Any earlier cap path is dropped, so DrawCurve only sees the end cap of the latest pen.
        this.currentPath = null;
        // The version is kept because the custom end cap scan below searches for this value.
        int version = BitConverter.ToInt32(buffer, offset);
        offset = offset + MetafileRecordBase.Int32Size;
        // A 4-byte field after the version is stepped over, and another after the pen flags.
        offset = offset + MetafileRecordBase.Int32Size;
        int objSize = MetafileRecordBase.SingleSize;
        PenFlags penFlags = (PenFlags)BitConverter.ToInt32(buffer, offset);
        offset = offset + MetafileRecordBase.Int32Size;
        offset = offset + MetafileRecordBase.Int32Size;
        float width = this.MarshalMemoryFloat(buffer, offset, objSize);
        offset = offset + objSize;

        // The color starts empty; the brush assigned at the end gives the pen its color.
        Pen pen = new Pen(Color.Empty, width);

        if ((penFlags & PenFlags.Transform) != 0)
        {
            pen.Transform = this.GetTransform(buffer, ref offset, MetafileRecordBase.SingleSize);
        }
        if ((penFlags & PenFlags.StartCap) != 0)
        {
            int index = BitConverter.ToInt32(buffer, offset);
            offset = offset + MetafileRecordBase.Int32Size;
            pen.StartCap = (LineCap)index;
        }
        if ((penFlags & PenFlags.EndCap) != 0)
        {
            int index = BitConverter.ToInt32(buffer, offset);
            offset = offset + MetafileRecordBase.Int32Size;
            pen.EndCap = (LineCap)index;
        }
        if ((penFlags & PenFlags.LineJoin) != 0)
        {
            int lineJoinIndex = BitConverter.ToInt32(buffer, offset);
            offset = offset + MetafileRecordBase.Int32Size;
            pen.LineJoin = (LineJoin)lineJoinIndex;
        }
        if ((penFlags & PenFlags.MiterLimit) != 0)
        {
            float miterLimit = BitConverter.ToSingle(buffer, offset);
            offset = offset + MetafileRecordBase.SingleSize;
            pen.MiterLimit = miterLimit;
        }
        if ((penFlags & PenFlags.DashStyle) != 0)
        {
            int dsIndex = BitConverter.ToInt32(buffer, offset);
            offset = offset + MetafileRecordBase.Int32Size;
            pen.DashStyle = (DashStyle)dsIndex;
        }
        if ((penFlags & PenFlags.DashCap) != 0)
        {
            DashCap tempDashCap = (DashCap)BitConverter.ToInt32(buffer, offset);
            offset = offset + MetafileRecordBase.Int32Size;
            pen.DashCap = tempDashCap;
        }
        if ((penFlags & PenFlags.DashOffset) != 0)
        {
            float dashOffset = BitConverter.ToSingle(buffer, offset);
            offset = offset + MetafileRecordBase.SingleSize;
            pen.DashOffset = dashOffset;
        }
        if ((penFlags & PenFlags.DashPattern) != 0)
        {
            pen.DashPattern = this.MarshalMemoryFloats(buffer, ref offset, MetafileRecordBase.SingleSize);
        }
        if ((penFlags & PenFlags.Alignment) != 0)
        {
            PenAlignment alignment = (PenAlignment)BitConverter.ToInt32(buffer, offset);
            offset = offset + MetafileRecordBase.Int32Size;
            pen.Alignment = alignment;
        }
        if ((penFlags & PenFlags.CompoundArray) != 0)
        {
            pen.CompoundArray = this.MarshalMemoryFloats(buffer, ref offset, MetafileRecordBase.SingleSize);
        }
        if ((penFlags & PenFlags.CustomStartCap) != 0)
        {
            // A custom start cap is skipped by its byte length and not applied.
            int capSize = BitConverter.ToInt32(buffer, offset);
            offset = offset + MetafileRecordBase.Int32Size;
            offset = offset + capSize;
        }
        if ((penFlags & PenFlags.CustomEndCap) != 0)
        {
            // For a custom end cap, 16 bytes are skipped, the end cap read, and the offset then
            // moved in 4-byte steps until an Int32 equal to the version appears; the path read
            // from there is copied into currentPath.
            offset = offset + MetafileRecordBase.Int32Size * 4;
            LineCap endCap = (LineCap)BitConverter.ToInt32(buffer, offset);
            int marker;
            do
            {
                offset = offset + MetafileRecordBase.Int32Size;
                marker = BitConverter.ToInt32(buffer, offset);
            }
            while (marker != version);

            GraphicsPath capGraphcisPath = this.GetGraphcisPath(buffer, ref offset, (int)penFlags);
            this.currentPath = new GraphicsPath(capGraphcisPath.PathPoints, capGraphcisPath.PathTypes);
            // Width and end cap are written again after the cap data has been parsed.
            pen.Width = width;
            pen.EndCap = endCap;
        }

        // The rest of the record is the pen's brush, in the same layout as a brush object.
        pen.Brush = this.GetBrush(buffer, ref offset);
        return pen;
    }

    /// <summary>
    /// Reads a path body: a skipped Int32, the point count, another skipped Int32, points sized by
    /// bit 0x4000 of flags, then one type byte per point; no padding after the types is skipped.
    /// </summary>
    private GraphicsPath GetGraphcisPath(byte[] buffer, ref int offset, int flags)
    {
        offset = offset + MetafileRecordBase.Int32Size;
        int pointsCount = BitConverter.ToInt32(buffer, offset);
        offset = offset + MetafileRecordBase.Int32Size;
        offset = offset + MetafileRecordBase.Int32Size;
        PointF[] points = this.MarshalMemoryPointF(buffer, ref offset, pointsCount, this.GetObjectSize(flags));
        byte[] types = new byte[pointsCount];
        Array.Copy(buffer, offset, types, 0, pointsCount);
        GraphicsPath graTemp = new GraphicsPath(points, types);
        offset = offset + pointsCount;
        return graTemp;
    }

    /// <summary>
    /// Returns null for image format 0, builds raw bitmaps row by row, and otherwise decodes the
    /// bytes from a stream.
    /// </summary>
    private Image GetImage(byte[] buffer, ref int offset)
    {
        if (buffer == null)
        {
            throw new ArgumentNullException("buffer");
        }
        int intSize = MetafileRecordBase.Int32Size;
        offset = offset + intSize;
        Image image = null;
        int rawFormat = BitConverter.ToInt32(buffer, offset);
        offset = offset + intSize;
        ObjectImageFormat imageFormat = (ObjectImageFormat)rawFormat;
        if ((int)imageFormat == 0)
        {
            return image;
        }

        bool isRawBitmap = false;
        int length = 0;
        if (imageFormat == ObjectImageFormat.Bitmap)
        {
            int width = BitConverter.ToInt32(buffer, offset);
            offset = offset + intSize;
            int height = BitConverter.ToInt32(buffer, offset);
            offset = offset + intSize;
            int stride = BitConverter.ToInt32(buffer, offset);
            offset = offset + intSize;
            PixelFormat pixelFormat = (PixelFormat)BitConverter.ToInt32(buffer, offset);
            offset = offset + intSize;
            // Raw pixels are present only when width, height and stride are all nonzero; otherwise
            // the rest of the buffer is read as an encoded image.
            isRawBitmap = width != 0 && height != 0 && stride != 0;
            offset = offset + MetafileRecordBase.Int32Size;
            if (isRawBitmap)
            {
                if (width < 0 || stride < 0)
                {
                    throw new ArgumentOutOfRangeException("buffer");
                }
                // Checks height rows of stride bytes against what remains; a negative height is
                // rejected by EnsureAvailable.
                this.EnsureAvailable(buffer, offset, height, stride);
                length = stride * height;
                byte[] buff = new byte[length];
                Array.Copy(buffer, offset, buff, 0, length);
                Bitmap bitmap = new Bitmap(width, height, pixelFormat);
                BitmapData bitmapData = bitmap.LockBits(new Rectangle(0, 0, width, height), ImageLockMode.ReadWrite, pixelFormat);
                IntPtr dest = bitmapData.Scan0;
                // Rows are copied one at a time because the record stride and the GDI+ stride can
                // differ; each copy takes the shorter. Example: stride 12 against a GDI+ stride of
                // 12 or -12 copies 12 bytes per row.
                int rowLength = Math.Min(stride, Math.Abs(bitmapData.Stride));
                for (int y = 0; y < height; y++)
                {
                    IntPtr row = new IntPtr(dest.ToInt64() + (long)y * bitmapData.Stride);
                    Marshal.Copy(buff, y * stride, row, rowLength);
                }
                bitmap.UnlockBits(bitmapData);
                image = bitmap;
            }
            else
            {
                length = buffer.Length - offset;
            }
        }
        else if (imageFormat == ObjectImageFormat.Metafile)
        {
            // For metafile images a 4-byte type field is skipped and the Int32 byte length of the
            // data read.
            offset = offset + MetafileRecordBase.Int32Size;
            length = BitConverter.ToInt32(buffer, offset);
            offset = offset + MetafileRecordBase.Int32Size;
        }

        if (!isRawBitmap)
        {
            // The stream wraps the record buffer without copying and is kept open, because an
            // Image created from a stream needs that stream for its lifetime.
            MemoryStream imageStream = new MemoryStream(buffer, offset, length);
            image = Image.FromStream(imageStream);
        }
        return image;
    }

    /// <summary>
    /// Reads the version (skipped), point count and path flags; both fill mode and point size come
    /// from the path flags.
    /// </summary>
    private GraphicsPath GetPath(byte[] buffer, ref int offset)
    {
        if (buffer == null)
        {
            throw new ArgumentNullException("buffer");
        }
        offset = offset + MetafileRecordBase.Int32Size;
        GraphicsPath result;
        int pointCount = BitConverter.ToInt32(buffer, offset);
        offset = offset + MetafileRecordBase.Int32Size;
        int pathFlags = BitConverter.ToInt32(buffer, offset);
        offset = offset + MetafileRecordBase.Int32Size;
        FillMode fillMode = this.GetFillMode(pathFlags);
        // A zero or negative count gives an empty path that still gets the decoded fill mode.
        if (pointCount <= 0)
        {
            result = new GraphicsPath();
        }
        else
        {
            int pointSize = this.GetObjectSize(pathFlags);
            PointF[] points = this.MarshalMemoryPointF(buffer, ref offset, pointCount, pointSize);
            byte[] types = new byte[pointCount];
            Array.Copy(buffer, offset, types, 0, pointCount);
            result = new GraphicsPath(points, types);
            offset = offset + pointCount;
            // Type bytes are padded to a multiple of four: 5 points take 5 type bytes plus 3 bytes
            // of padding.
            int padding = pointCount % 4;
            if (padding > 0)
            {
                offset = offset + (4 - padding);
            }
        }
        result.FillMode = fillMode;
        return result;
    }

    /// <summary>
    /// Halves the node count to get the number of combine modes and stores the modes in reverse
    /// order, then reads the first node and folds each following node into it with the next mode.
    /// Example: modes m1, m2 in the record are applied as m2 first, then m1.
    /// </summary>
    private Region GetRegion(byte[] buffer, ref int offset)
    {
        if (buffer == null)
        {
            throw new ArgumentNullException("buffer");
        }
        Region region = null;
        offset = offset + MetafileRecordBase.Int32Size;
        int intSize = MetafileRecordBase.Int32Size;
        int nodeCount = BitConverter.ToInt32(buffer, offset);
        offset = offset + intSize;
        nodeCount /= 2;
        this.EnsureAvailable(buffer, offset, nodeCount, intSize);
        CombineMode[] modes = new CombineMode[nodeCount];
        for (int i = 0; i < nodeCount; i++)
        {
            CombineMode mode = (CombineMode)BitConverter.ToInt32(buffer, offset);
            offset = offset + intSize;
            modes[modes.Length - 1 - i] = mode;
        }
        region = this.GetRegionNode(buffer, ref offset, intSize);
        // Reading stops at the end of the buffer, so fewer nodes than modes simply end the fold
        // early.
        if (offset >= buffer.Length || modes.Length <= 0)
        {
            return region;
        }
        for (int i = 0; i < modes.Length; i++)
        {
            if (offset >= buffer.Length)
            {
                break;
            }
            Region other = this.GetRegionNode(buffer, ref offset, intSize);
            region = this.CombineRegion(region, other, modes[i]);
        }
        return region;
    }

    /// <summary>
    /// Skips the Int32 that comes before a region's path data and reads the path with GetPath.
    /// </summary>
    private GraphicsPath GetRegionPath(byte[] buffer, ref int offset, int size)
    {
        if (buffer == null)
        {
            throw new ArgumentNullException("buffer");
        }
        offset = offset + MetafileRecordBase.Int32Size;
        return this.GetPath(buffer, ref offset);
    }

    /// <summary>
    /// Each node starts with an Int32 kind: a rectangle of size-byte coordinates, a path, an empty
    /// region or an infinite region; any other kind returns null.
    /// </summary>
    private Region GetRegionNode(byte[] buffer, ref int offset, int size)
    {
        if (buffer == null)
        {
            throw new ArgumentNullException("buffer");
        }
        Region region = null;
        ObjectRegionInitState initState = (ObjectRegionInitState)BitConverter.ToInt32(buffer, offset);
        offset = offset + MetafileRecordBase.Int32Size;
        switch (initState)
        {
            case ObjectRegionInitState.Rectangle:
                {
                    RectangleF rect = this.MarshalMemoryRectangle(buffer, ref offset, size);
                    region = new Region(rect);
                    break;
                }
            case ObjectRegionInitState.GraphpicsPath:
                {
                    GraphicsPath path = this.GetRegionPath(buffer, ref offset, size);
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
    /// Reads the version (skipped), em size, unit, style, a skipped Int32, the name length in
    /// characters and the UTF-16 family name.
    /// </summary>
    private Font GetFont(byte[] buffer, ref int offset)
    {
        if (buffer == null)
        {
            throw new ArgumentNullException("buffer");
        }
        offset = offset + MetafileRecordBase.Int32Size;
        int floatSize = MetafileRecordBase.SingleSize;
        float emSize = this.MarshalMemoryFloat(buffer, offset, floatSize);
        offset = offset + floatSize;
        // The em size is divided by the current page scale: 24 at scale 2 becomes 12.
        emSize /= this.Renderer.GetPageScale();
        GraphicsUnit unit = (GraphicsUnit)BitConverter.ToInt32(buffer, offset);
        offset = offset + MetafileRecordBase.Int32Size;
        FontStyle style = (FontStyle)BitConverter.ToInt32(buffer, offset);
        offset = offset + MetafileRecordBase.Int32Size;
        offset = offset + MetafileRecordBase.Int32Size;
        int nameLength = BitConverter.ToInt32(buffer, offset);
        offset = offset + MetafileRecordBase.Int32Size;
        // nameLength counts chars, so a shift left by one doubles it to bytes: 5 chars take 10
        // bytes.
        int byteCount = nameLength << 1;
        char[] nameChars = Encoding.Unicode.GetChars(buffer, offset, byteCount);
        offset = offset + byteCount;
        string familyName = new string(nameChars);
        return new Font(familyName, emSize, style, unit);
    }

    /// <summary>
    /// Reads the fixed fields in record order, then the tab stops and the character ranges whose
    /// counts come near the end of the fixed part.
    /// </summary>
    private StringFormat GetStringFormat(byte[] buffer, ref int offset)
    {
        if (buffer == null)
        {
            throw new ArgumentNullException("buffer");
        }
        offset = offset + MetafileRecordBase.Int32Size;
        int intSize = MetafileRecordBase.Int32Size;
        StringFormatFlags formatFlags = (StringFormatFlags)BitConverter.ToInt32(buffer, offset);
        offset = offset + intSize;
        StringFormat format = new StringFormat(formatFlags);
        // The Int32 after the format flags is stepped over.
        offset = offset + intSize;
        format.Alignment = (StringAlignment)BitConverter.ToInt32(buffer, offset);
        offset = offset + intSize;
        format.LineAlignment = (StringAlignment)BitConverter.ToInt32(buffer, offset);
        offset = offset + intSize;
        StringDigitSubstitute substitute = (StringDigitSubstitute)BitConverter.ToInt32(buffer, offset);
        offset = offset + intSize;
        // Only the low 16 bits of the digit language are kept.
        int language = BitConverter.ToInt32(buffer, offset) & 0xFFFF;
        offset = offset + intSize;
        format.SetDigitSubstitution(language, substitute);
        float firstTabOffset = BitConverter.ToSingle(buffer, offset);
        offset = offset + MetafileRecordBase.SingleSize;
        format.HotkeyPrefix = (HotkeyPrefix)BitConverter.ToInt32(buffer, offset);
        offset = offset + intSize;
        // The 12 bytes between the hotkey prefix and the trimming field are skipped.
        offset = offset + 12;
        format.Trimming = (StringTrimming)BitConverter.ToInt32(buffer, offset);
        offset = offset + intSize;
        int tabStopCount = BitConverter.ToInt32(buffer, offset);
        offset = offset + intSize;
        int rangeCount = BitConverter.ToInt32(buffer, offset);
        offset = offset + intSize;

        if (tabStopCount > 0)
        {
            this.EnsureAvailable(buffer, offset, tabStopCount, MetafileRecordBase.SingleSize);
            float[] tabStops = new float[tabStopCount];
            for (int i = 0; i < tabStopCount; i++)
            {
                tabStops[i] = BitConverter.ToSingle(buffer, offset);
                offset = offset + MetafileRecordBase.SingleSize;
            }
            format.SetTabStops(firstTabOffset, tabStops);
        }
        if (rangeCount > 0)
        {
            this.EnsureAvailable(buffer, offset, rangeCount, MetafileRecordBase.Int32Size * 2);
            CharacterRange[] ranges = new CharacterRange[rangeCount];
            for (int i = 0; i < rangeCount; i++)
            {
                int first = BitConverter.ToInt32(buffer, offset);
                offset = offset + MetafileRecordBase.Int32Size;
                int last = BitConverter.ToInt32(buffer, offset);
                offset = offset + MetafileRecordBase.Int32Size;
                // Ranges are stored as first and last, while CharacterRange takes a length, so
                // first 2 and last 7 give length 5.
                ranges[i] = new CharacterRange(first, last - first);
            }
            format.SetMeasurableCharacterRanges(ranges);
        }
        return format;
    }

    /// <summary>
    /// Reads six values in the order m11, m12, m21, m22, dx, dy into a Matrix; objectSize is the
    /// byte size of each value.
    /// </summary>
    private Matrix GetTransform(byte[] buffer, ref int offset, int objectSize)
    {
        if (buffer == null)
        {
            throw new ArgumentNullException("buffer");
        }
        float[] data = new float[6];
        for (int i = 0; i < data.Length; i++)
        {
            float f = this.MarshalMemoryFloat(buffer, offset, objectSize);
            offset = offset + objectSize;
            data[i] = f;
        }
        return new Matrix(data[0], data[1], data[2], data[3], data[4], data[5]);
    }
    #endregion

    #region Marshal
    /// <summary>
    /// Combine regions use mode.
    /// </summary>
    /// <param name="first">First region to be combined.</param>
    /// <param name="second">Secound region to be combined.</param>
    /// <param name="combineMode">Combine mode</param>
    /// <returns></returns>
    private Region CombineRegion(Region first, Region second, CombineMode combineMode)
    {
        if (first == null)
        {
            throw new ArgumentNullException("first");
        }

        if (second == null)
        {
            throw new ArgumentNullException("second");
        }
        switch (combineMode)
        {
            case CombineMode.Replace:
                first = second.Clone();
                break;
            case CombineMode.Intersect:
                first.Intersect(second);
                break;
            case CombineMode.Union:
                first.Union(second);
                break;
            case CombineMode.Xor:
                first.Xor(second);
                break;
            case CombineMode.Exclude:
                first.Exclude(second);
                break;
            case CombineMode.Complement:
                first.Complement(second);
                break;
        }
        return first;
    }

    /// <summary>
    /// Gets the object index from the record flags.
    /// </summary>
    private int GetPenIndexFromFlags(int flags)
    {
        // The low byte holds the object id for pens, brushes, paths, regions, images and fonts
        // alike; flags 0x0103 give 3.
        return flags & 0xFF;
    }

    /// <summary>
    /// Determines whether the record carries a color instead of a brush index.
    /// </summary>
    private bool IsSolidColorFlag(int flags)
    {
        // Bit 0x8000; as flags is an int, the masked value is either 0 or 0x8000, so testing > 0
        // is enough.
        return (flags & 0x8000) > 0;
    }

    /// <summary>
    /// Gets the fill mode according to the user flag.
    /// </summary>
    private FillMode GetFillMode(int flags)
    {
        // Bit 0x2000 set means Winding, clear means Alternate.
        FillMode mode = (flags & 0x2000) != 0 ? FillMode.Winding : FillMode.Alternate;
        return mode;
    }

    private int GetObjectSize(int flags)
    {
        // Bit 0x4000 selects Int16Size coordinates instead of SingleSize for points and
        // rectangles.
        return (flags & 0x4000) != 0 ? MetafileRecordBase.Int16Size : MetafileRecordBase.SingleSize;
    }

    private CombineMode GetCombineModeFromFlags(int flags)
    {
        // Bits 8-15 shifted down: flags 0x0103 give combine mode 1.
        return (CombineMode)((flags >> 8) & 0xFF);
    }

    private MatrixOrder GetMatrixOrder(int flags)
    {
        // Bit 0x2000 set appends the new matrix, clear prepends it.
        if ((flags & 0x2000) != 0)
        {
            return MatrixOrder.Append;
        }
        return MatrixOrder.Prepend;
    }

    /// <summary>
    /// With the solid-color flag the brush is a new SolidBrush from four inline color bytes;
    /// otherwise an Int32 brush id is looked up in the table. Both forms take four bytes.
    /// </summary>
    private Brush MarshalMemoryBrush(byte[] buffer, ref int offset, int flags)
    {
        Brush result;
        if (this.IsSolidColorFlag(flags))
        {
            Color color = this.MarshalARGB(buffer, ref offset);
            result = new SolidBrush(color);
        }
        else
        {
            int brushIndex = BitConverter.ToInt32(buffer, offset);
            offset = offset + MetafileRecordBase.Int32Size;
            result = this.Objects.GetBrush(brushIndex);
        }
        return result;
    }

    /// <summary>
    /// Reads like the other overload and also reports through isNewBrush whether the caller owns
    /// the result and must dispose it.
    /// </summary>
    private Brush MarshalMemoryBrush(byte[] buffer, ref int offset, int flags, out bool isNewBrush)
    {
        Brush result;
        if (this.IsSolidColorFlag(flags))
        {
            Color color = this.MarshalARGB(buffer, ref offset);
            result = new SolidBrush(color);
            isNewBrush = true;
        }
        else
        {
            int brushIndex = BitConverter.ToInt32(buffer, offset);
            offset = offset + MetafileRecordBase.Int32Size;
            result = this.Objects.GetBrush(brushIndex);
            isNewBrush = false;
        }
        return result;
    }

    /// <summary>
    /// Gets the brush object stored in the user data.
    /// </summary>
    private Brush GetBrush(byte[] buffer, ref int offset)
    {
        // Skips the version, reads the brush type and decodes the rest by type; types not listed
        // give null.
        offset = offset + MetafileRecordBase.Int32Size;
        BrushType brushType = (BrushType)BitConverter.ToInt32(buffer, offset);
        offset = offset + MetafileRecordBase.Int32Size;
        Brush brush = null;
        switch (brushType)
        {
            case BrushType.SolidBrush:
                brush = new SolidBrush(this.MarshalARGB(buffer, ref offset));
                break;
            case BrushType.HatchBrush:
                brush = this.GetHatchBrush(buffer, ref offset);
                break;
            case BrushType.TextureBrush:
                brush = this.GetTextureBrush(buffer, ref offset);
                break;
            case BrushType.PathGradientBrush:
                brush = this.GetPathGradientBrush(buffer, ref offset);
                break;
            case BrushType.LienarGradientBrush:
                brush = this.GetLinearGradientBrush(buffer, ref offset);
                break;
        }
        return brush;
    }

    /// <summary>
    /// Gets the hatch brush value from the user data.
    /// </summary>
    private Brush GetHatchBrush(byte[] buffer, ref int offset)
    {
        if (buffer == null)
        {
            throw new ArgumentNullException("buffer");
        }
        // Reads the Int32 hatch style, then the foreground and background colors.
        int index = MetafileRecordBase.Int32Size;
        int styleIndex = BitConverter.ToInt32(buffer, offset);
        offset += index;
        HatchStyle style = (HatchStyle)styleIndex;
        Color foreColor = this.MarshalARGB(buffer, ref offset);
        Color backColor = this.MarshalARGB(buffer, ref offset);
        HatchBrush hatchBrush = new HatchBrush(style, foreColor, backColor);
        return hatchBrush;
    }

    /// <summary>Gets the linear gradient brush value from the user data.</summary>
    private Brush GetLinearGradientBrush(byte[] buffer, ref int offset)
    {
        if (buffer == null)
        {
            throw new ArgumentNullException("buffer");
        }
        // Reads flags, wrap mode, bounding rectangle and four colors, then the optional matrix,
        // blend and color blend in that order.
        const int colorCount = 4;
        int sindex = MetafileRecordBase.Int32Size;
        GradientBrushFlags gBrushFlags = this.MarshalLinearGradientFlags(buffer, ref offset);
        WrapMode wrapMode = this.MarshalWarpMode(buffer, ref offset);
        sindex = MetafileRecordBase.SingleSize;
        RectangleF boundRect = this.MarshalMemoryRectangle(buffer, ref offset, sindex);
        Color[] colors = new Color[colorCount];
        for (int i = 0; i < colorCount; i++)
        {
            colors[i] = this.MarshalARGB(buffer, ref offset);
        }
        // All four colors are consumed so the offset moves past them; the brush starts from the
        // first two.
        LinearGradientBrush linearBrush = new LinearGradientBrush(boundRect, colors[0], colors[1], 0f);
        // A default Blend is set first; the optional blend below replaces it.
        linearBrush.Blend = new Blend();
        linearBrush.WrapMode = wrapMode;

        if ((gBrushFlags & GradientBrushFlags.Matrix) != 0)
        {
            linearBrush.Transform = this.GetTransform(buffer, ref offset, sindex);
        }
        if ((gBrushFlags & GradientBrushFlags.Blend) != 0)
        {
            float[] positions;
            float[] factors;
            offset = this.GetBlend(buffer, offset, MetafileRecordBase.SingleSize, out positions, out factors);
            Blend tempBlend = new Blend();
            tempBlend.Factors = factors;
            tempBlend.Positions = positions;
            linearBrush.Blend = tempBlend;
        }
        // The color blend is read only while bytes remain after the earlier fields.
        if ((gBrushFlags & GradientBrushFlags.ColorBlend) != 0 && offset < buffer.Length)
        {
            linearBrush.InterpolationColors = this.MarshalColorBlend(buffer, ref offset, MetafileRecordBase.SingleSize);
        }
        linearBrush.GammaCorrection = (gBrushFlags & GradientBrushFlags.GammaCorrection) != 0;
        return linearBrush;
    }

    /// <summary>
    /// Gets the path gradient brush value from the user data.
    /// </summary>
    private Brush GetPathGradientBrush(byte[] buffer, ref int offset)
    {
        if (buffer == null)
        {
            throw new ArgumentNullException("buffer");
        }
        // Reads flags, wrap mode, center color and point, surround colors and the boundary path,
        // then the optional matrix, blend, color blend and focus scales.
        GradientBrushFlags gBrushFlags = this.MarshalLinearGradientFlags(buffer, ref offset);
        WrapMode wrapMode = this.MarshalWarpMode(buffer, ref offset);
        Color centerColor = this.MarshalARGB(buffer, ref offset);
        PointF centerPoint = this.MarshalMemoryPointF(buffer, ref offset, MetafileRecordBase.SingleSize);
        int surroundCount = BitConverter.ToInt32(buffer, offset);
        offset = offset + MetafileRecordBase.Int32Size;
        this.EnsureAvailable(buffer, offset, surroundCount, MetafileRecordBase.Int32Size);
        Color[] surroundColors = new Color[surroundCount];
        for (int i = 0; i < surroundCount; i++)
        {
            surroundColors[i] = this.MarshalARGB(buffer, ref offset);
        }
        // An Int32 before the boundary path is stepped over.
        offset = offset + MetafileRecordBase.Int32Size;
        GraphicsPath boundaryPath = this.GetPath(buffer, ref offset);
        PathGradientBrush pathBrush = new PathGradientBrush(boundaryPath.PathPoints, wrapMode);
        pathBrush.CenterColor = centerColor;
        pathBrush.CenterPoint = centerPoint;
        pathBrush.SurroundColors = surroundColors;
        pathBrush.Blend = new Blend();

        if ((gBrushFlags & GradientBrushFlags.Matrix) != 0)
        {
            pathBrush.Transform = this.GetTransform(buffer, ref offset, MetafileRecordBase.SingleSize);
        }
        if ((gBrushFlags & GradientBrushFlags.Blend) != 0)
        {
            float[] positions;
            float[] factors;
            offset = this.GetBlend(buffer, offset, MetafileRecordBase.SingleSize, out positions, out factors);
            Blend blend = new Blend();
            blend.Factors = factors;
            blend.Positions = positions;
            pathBrush.Blend = blend;
        }
        if ((gBrushFlags & GradientBrushFlags.ColorBlend) != 0)
        {
            pathBrush.InterpolationColors = this.MarshalColorBlend(buffer, ref offset, MetafileRecordBase.SingleSize);
        }
        if ((gBrushFlags & GradientBrushFlags.FocusScales) != 0)
        {
            // A leading Int32 is skipped and one float point gives the focus scales.
            offset = offset + MetafileRecordBase.Int32Size;
            pathBrush.FocusScales = this.MarshalMemoryPointF(buffer, ref offset, MetafileRecordBase.SingleSize);
        }
        return pathBrush;
    }

    private Brush GetTextureBrush(byte[] buffer, ref int offset)
    {
        // Bit 2 of the brush's own flags marks a transform; the texture image follows in the
        // image-object layout.
        int brushFlags = BitConverter.ToInt32(buffer, offset);
        offset = offset + MetafileRecordBase.Int32Size;
        bool hasTransform = (brushFlags & 2) != 0;
        WrapMode wrapMode = this.MarshalWarpMode(buffer, ref offset);
        Matrix matrix = null;
        if (hasTransform)
        {
            matrix = this.GetTransform(buffer, ref offset, MetafileRecordBase.SingleSize);
        }
        Image image = this.GetImage(buffer, ref offset);
        TextureBrush textureBrush = new TextureBrush(image, wrapMode);
        if (hasTransform)
        {
            textureBrush.Transform = matrix;
        }
        return textureBrush;
    }

    private WrapMode MarshalWarpMode(byte[] buffer, ref int offset)
    {
        // Reads an Int32, moves the offset past it and casts the value to WrapMode.
        int value = BitConverter.ToInt32(buffer, offset);
        offset = offset + MetafileRecordBase.Int32Size;
        return (WrapMode)value;
    }

    private GradientBrushFlags MarshalLinearGradientFlags(byte[] buffer, ref int offset)
    {
        int value = BitConverter.ToInt32(buffer, offset);
        offset = offset + MetafileRecordBase.Int32Size;
        return (GradientBrushFlags)value;
    }

    private int GetBlend(byte[] buffer, int offset, int size, out float[] positions, out float[] factors)
    {
        // Reads count positions, then count factors, and sorts both by position with pairs kept
        // together, returning the offset after the data. Example: positions (1, 0) with factors
        // (0.2, 0.9) become (0, 1) and (0.9, 0.2).
        int position = offset;
        int count = BitConverter.ToInt32(buffer, position);
        position += MetafileRecordBase.Int32Size;
        this.EnsureAvailable(buffer, position, count, size * 2);
        positions = new float[count];
        factors = new float[count];
        for (int i = 0; i < count; i++)
        {
            positions[i] = this.MarshalMemoryFloat(buffer, position, size);
            position += size;
        }
        for (int i = 0; i < count; i++)
        {
            factors[i] = this.MarshalMemoryFloat(buffer, position, size);
            position += size;
        }
        Array.Sort<float, float>(positions, factors);
        return position;
    }

    private ColorBlend MarshalColorBlend(byte[] buffer, ref int offset, int size)
    {
        // Reads count positions, then count four-byte colors; EnsureAvailable checks size plus
        // Int32Size per entry, and colors are sorted along with their positions.
        int count = BitConverter.ToInt32(buffer, offset);
        offset = offset + MetafileRecordBase.Int32Size;
        this.EnsureAvailable(buffer, offset, count, size + MetafileRecordBase.Int32Size);
        float[] positions = new float[count];
        for (int i = 0; i < count; i++)
        {
            positions[i] = this.MarshalMemoryFloat(buffer, offset, size);
            offset = offset + size;
        }
        Color[] colors = new Color[count];
        for (int i = 0; i < count; i++)
        {
            colors[i] = this.MarshalARGB(buffer, ref offset);
        }
        ColorBlend colorBlend = new ColorBlend(count);
        Array.Sort<float, Color>(positions, colors);
        colorBlend.Positions = positions;
        colorBlend.Colors = colors;
        return colorBlend;
    }

    private PointF[] MarshalMemoryPointF(byte[] buffer, ref int offset, int count, int size)
    {
        // count points of two size-byte values each, checked against the buffer before the array
        // is allocated.
        this.EnsureAvailable(buffer, offset, count, size * 2);
        PointF[] points = new PointF[count];
        for (int i = 0; i < count; i++)
        {
            points[i] = this.MarshalMemoryPointF(buffer, ref offset, size);
        }
        return points;
    }

    private PointF MarshalMemoryPointF(byte[] buffer, ref int offset, int size)
    {
        // x then y, each size bytes; the offset moves by twice size.
        float x = this.MarshalMemoryFloat(buffer, offset, size);
        offset = offset + size;
        float y = this.MarshalMemoryFloat(buffer, offset, size);
        offset = offset + size;
        return new PointF(x, y);
    }

    private RectangleF MarshalMemoryRectangle(byte[] buffer, ref int offset, int size)
    {
        if (buffer == null)
        {
            throw new ArgumentNullException("buffer");
        }
        // x, y, width and height in that order, each size bytes; the offset moves by four times
        // size.
        float x = this.MarshalMemoryFloat(buffer, offset, size);
        offset = offset + size;
        float y = this.MarshalMemoryFloat(buffer, offset, size);
        offset = offset + size;
        float width = this.MarshalMemoryFloat(buffer, offset, size);
        offset = offset + size;
        float height = this.MarshalMemoryFloat(buffer, offset, size);
        offset = offset + size;
        return new RectangleF(x, y, width, height);
    }

    private Rectangle MarshalMemoryBlock(byte[] buffer, ref int offset)
    {
        // Four Int32 values, left, top, width and height; the offset moves by four times
        // Int32Size.
        int size = MetafileRecordBase.Int32Size;
        int left = BitConverter.ToInt32(buffer, offset);
        offset = offset + size;
        int top = BitConverter.ToInt32(buffer, offset);
        offset = offset + size;
        int width = BitConverter.ToInt32(buffer, offset);
        offset = offset + size;
        int height = BitConverter.ToInt32(buffer, offset);
        offset = offset + size;
        return new Rectangle(left, top, width, height);
    }

    private int PeekInt32(byte[] buffer, ref int offset)
    {
        // Reads at offset without moving it, even though offset is passed by ref.
        return BitConverter.ToInt32(buffer, offset);
    }

    private void EnsureAvailable(byte[] buffer, int offset, int count, int elementSize)
    {
        // Throws when count is negative, offset lies outside the buffer, or count x elementSize
        // bytes exceed what remains; the product is taken as long so a huge count cannot wrap.
        // Example: 100-byte buffer, offset 20, element 8: count 10 needs 80 and passes, count 11
        // needs 88 and throws.
        if (count < 0 || offset < 0 || offset > buffer.Length || (long)count * elementSize > buffer.Length - offset)
        {
            throw new ArgumentOutOfRangeException("count");
        }
    }

    private Color MarshalARGB(byte[] buffer, ref int offset)
    {
        if (buffer == null)
        {
            throw new ArgumentNullException("buffer");
        }
        // Bytes are stored blue, green, red, alpha: 0x10, 0x20, 0x30, 0xFF give A 255, R 0x30, G
        // 0x20, B 0x10.
        byte blue = buffer[offset];
        offset = offset + 1;
        byte green = buffer[offset];
        offset = offset + 1;
        byte red = buffer[offset];
        offset = offset + 1;
        byte alpha = buffer[offset];
        offset = offset + 1;
        return Color.FromArgb(alpha, red, green, blue);
    }

    private float[] MarshalMemoryFloats(byte[] buffer, ref int offset, int size)
    {
        if (buffer == null)
        {
            throw new ArgumentNullException("buffer");
        }
        // An Int32 count, then count values of size bytes each, checked before allocation.
        int count = BitConverter.ToInt32(buffer, offset);
        offset = offset + MetafileRecordBase.Int32Size;
        this.EnsureAvailable(buffer, offset, count, size);
        float[] result = new float[count];
        for (int i = 0; i < count; i++)
        {
            result[i] = this.MarshalMemoryFloat(buffer, offset, size);
            offset = offset + size;
        }
        return result;
    }

    private MemoryStream GetImageStream(Image image)
    {
        // Returns null for null, non-Bitmap or PNG images, when no encoder matches ImageMimeType,
        // or when saving fails; otherwise a stream holding the image re-encoded at quality 100,
        // which the caller disposes.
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
            if (info.MimeType == ImageMimeType)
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
    #endregion
}

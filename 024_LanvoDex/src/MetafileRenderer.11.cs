/*
 * Decodes the records of an EMF or EMF+ metafile, delivered one at a time by GDI+ enumeration
 * through the Record callback, and replays them as calls on the graphics context returned by
 * pkj(). Record copies each record's bytes into a managed array, lets HandleGdiRecord forward runs
 * of classic EMF records, and then dispatches by record type to a handler that parses the bytes at
 * a moving offset. Object records build pens, brushes, paths, regions, images, fonts and string
 * formats and pass them to the lazily created ObjectStore under the id in the record's low flag
 * byte, and later draw, fill and clip records name those ids. Two pieces of state span records:
 * customEndCapPath, set by the latest pen decode and read by DrawCurve, and m_isStartConvert,
 * which FillRects consults until it first drops a record.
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
using Metafiles = LanvoDex.Graphics.Images.Metafiles;

/// <summary>
/// Plays the EMF+ records of a metafile onto a graphics context.
/// </summary>
internal class MetafileRenderer : EmfRecordPlayer
{
    /// <summary>
    /// Backing field for Objects; it is created on first access, so it stays null until an object,
    /// container or state record needs it, and Dispose2 disposes and clears it.
    /// </summary>
    private ObjectStore objects;
    /// <summary>
    /// Built from the width of the size passed to either constructor.
    /// </summary>
    private LanvoDex.Graphics.PdfUnitConvertor width;
    /// <summary>
    /// Built from the height of the size passed to either constructor.
    /// </summary>
    private LanvoDex.Graphics.PdfUnitConvertor height;
    /// <summary>
    /// Assigned only by the constructor that takes a MetafileType; the context constructor leaves
    /// it at the enum's default value, and that value then decides how HandleGdiRecord treats
    /// GetDC.
    /// </summary>
    private MetafileType type;
    /// <summary>
    /// True while HandleGdiRecord is forwarding a run of classic EMF records: it turns on at a
    /// GetDC record in a metafile that is not EmfPlusDual and turns off at the first record outside
    /// the classic EMF type range.
    /// </summary>
    private bool playGdiRecords;
    /// <summary>
    /// Points and types of the custom end cap of the most recently decoded pen; ReadPen resets it
    /// to null at the start of every pen, so DrawCurve sees the cap of the last pen read rather
    /// than of the pen it draws with.
    /// </summary>
    private GraphicsPath customEndCapPath;
    /// <summary>
    /// Starts true in both constructors and is cleared by FillRects the first time it drops a
    /// record; see FillRects for which brushes cause that.
    /// </summary>
    private bool m_isStartConvert;

    /// <summary>
    /// Gets the type of the metafile.
    /// </summary>
    public override MetafileType __n6b51d431df5d7f141cbececc
    {
        get
        {
            return type;
        }
    }

    /// <summary>
    /// Holds the objects defined by the metafile records.
    /// </summary>
    private ObjectStore Objects
    {
        get
        {
            // Lazy creation means a renderer that never meets an object record never allocates a
            // store, and after Dispose2 sets the field to null any later access builds a fresh,
            // empty store.
            if (objects == null)
                objects = new ObjectStore();
            return objects;
        }
    }

    #region Construction

    /// <summary>
    /// The size goes to the base player and also seeds the width and height converters.
    /// </summary>
    public MetafileRenderer(MetafileType type, SizeF size) : base(size)
    {
        m_isStartConvert = true;
        this.type = type;
        this.width = new LanvoDex.Graphics.PdfUnitConvertor(size.Width);
        this.height = new LanvoDex.Graphics.PdfUnitConvertor(size.Height);
    }

    /// <summary>
    /// The type field is not set here, so the MetafileType property reports the enum's default for
    /// renderers built on an existing context.
    /// </summary>
    public MetafileRenderer(GraphicsContext context, SizeF size) : base(context)
    {
        m_isStartConvert = true;
        this.width = new LanvoDex.Graphics.PdfUnitConvertor(size.Width);
        this.height = new LanvoDex.Graphics.PdfUnitConvertor(size.Height);
    }
    #endregion

    /// <summary>
    /// Releases all resources used by this <see cref="MetafileRenderer"/>.
    /// </summary>
    public override void Dispose2()
    {
        // Base resources are released first; then the object store and the cap path are disposed
        // and nulled so a second call does nothing for them.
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
    /// Binds enumeration to Record, so every record GDI+ enumerates arrives there with its type,
    /// flags, size and unmanaged data pointer.
    /// </summary>
    protected override Graphics.EnumerateMetafileProc CreateEnumerateProc()
    {
        return new Graphics.EnumerateMetafileProc(Record);
    }

    /// <summary>
    /// Returns true for every record, so enumeration is never stopped from here. Parsing works on a
    /// managed copy of the record, and each handler reads fields from offset 0 in the record's own
    /// layout.
    /// </summary>
    private bool Record(EmfPlusRecordType recordType, int flags, int dataSize, IntPtr data, PlayRecordCallback callbackData)
    {
        // When the data pointer is IntPtr.Zero the array is still allocated with dataSize zero
        // bytes, so handlers see zeros rather than a null array and their null checks do not fire.
        byte[] dataArray = new byte[dataSize];
        if (data != IntPtr.Zero)
        {
            Marshal.Copy(data, dataArray, 0, dataSize);
        }

        // Runs before dispatch for every record type, so a GetDC record arms GDI forwarding before
        // the switch also hands the same record to the base method through the default case.
        HandleGdiRecord(recordType, flags, dataSize, data, callbackData);

        // Any exception thrown while decoding or drawing a record, including the
        // ArgumentOutOfRangeException from CheckAvailable and reads past the end of the array, is
        // swallowed by the empty catch, so that one record is skipped and playback continues with
        // the next.
        try
        {
            // The classic EMF header and end-of-file records are handled ahead of the EMF+ switch
            // and return immediately.
            if (recordType == EmfPlusRecordType.EmfHeader)
            {
                ReadEmfHeader(dataArray);
                return true;
            }
            if (recordType == EmfPlusRecordType.EmfEof)
            {
                // EmfEof and the EMF+ EndOfFile case both call CompletePlayback, so pkj().xcq()
                // runs once for each such record the metafile contains.
                CompletePlayback();
                return true;
            }

            switch (recordType)
            {
                case EmfPlusRecordType.Header:
                    ReadHeader(dataArray, flags);
                    break;
                case EmfPlusRecordType.EndOfFile:
                    CompletePlayback();
                    break;
                case EmfPlusRecordType.Object:
                    ReadObject(dataArray, flags);
                    break;
                case EmfPlusRecordType.Clear:
                    Clear(dataArray);
                    break;
                case EmfPlusRecordType.FillRects:
                    FillRects(dataArray, flags);
                    break;
                case EmfPlusRecordType.DrawRects:
                    DrawRects(dataArray, flags);
                    break;
                case EmfPlusRecordType.FillPolygon:
                    FillPolygon(dataArray, flags);
                    break;
                case EmfPlusRecordType.DrawLines:
                    DrawLines(dataArray, flags);
                    break;
                case EmfPlusRecordType.FillEllipse:
                    FillEllipse(dataArray, flags);
                    break;
                case EmfPlusRecordType.DrawEllipse:
                    DrawEllipse(dataArray, flags);
                    break;
                case EmfPlusRecordType.FillPie:
                    FillPie(dataArray, flags);
                    break;
                case EmfPlusRecordType.DrawPie:
                    DrawPie(dataArray, flags);
                    break;
                case EmfPlusRecordType.DrawArc:
                    DrawArc(dataArray, flags);
                    break;
                case EmfPlusRecordType.FillRegion:
                    FillRegion(dataArray, flags);
                    break;
                case EmfPlusRecordType.FillPath:
                    FillPath(dataArray, flags);
                    break;
                case EmfPlusRecordType.DrawPath:
                    DrawPath(dataArray, flags);
                    break;
                case EmfPlusRecordType.FillClosedCurve:
                    FillClosedCurve(dataArray, flags);
                    break;
                case EmfPlusRecordType.DrawClosedCurve:
                    DrawClosedCurve(dataArray, flags);
                    break;
                case EmfPlusRecordType.DrawCurve:
                    DrawCurve(dataArray, flags);
                    break;
                case EmfPlusRecordType.DrawBeziers:
                    DrawBeziers(dataArray, flags);
                    break;
                case EmfPlusRecordType.DrawImage:
                    DrawImage(dataArray, flags);
                    break;
                case EmfPlusRecordType.DrawImagePoints:
                    DrawImagePoints(dataArray, flags);
                    break;
                case EmfPlusRecordType.DrawString:
                    DrawString(dataArray, flags);
                    break;
                case EmfPlusRecordType.SetRenderingOrigin:
                    SetRenderingOrigin(dataArray);
                    break;
                case EmfPlusRecordType.SetAntiAliasMode:
                    SetAntiAliasMode(dataArray, flags);
                    break;
                case EmfPlusRecordType.SetTextRenderingHint:
                    SetTextRenderingHint(flags);
                    break;
                case EmfPlusRecordType.SetTextContrast:
                    SetTextContrast(flags);
                    break;
                case EmfPlusRecordType.SetInterpolationMode:
                    SetInterpolationMode(dataArray, flags);
                    break;
                case EmfPlusRecordType.SetPixelOffsetMode:
                    SetPixelOffsetMode(dataArray, flags);
                    break;
                case EmfPlusRecordType.SetCompositingMode:
                    SetCompositingMode(dataArray, flags);
                    break;
                case EmfPlusRecordType.SetCompositingQuality:
                    SetCompositingQuality(dataArray, flags);
                    break;
                case EmfPlusRecordType.Save:
                    Save(dataArray);
                    break;
                case EmfPlusRecordType.Restore:
                    Restore(dataArray);
                    break;
                case EmfPlusRecordType.BeginContainer:
                    BeginContainer(dataArray, flags);
                    break;
                case EmfPlusRecordType.BeginContainerNoParams:
                    BeginContainerNoParams(dataArray);
                    break;
                case EmfPlusRecordType.EndContainer:
                    EndContainer(dataArray);
                    break;
                case EmfPlusRecordType.SetWorldTransform:
                    SetWorldTransform(dataArray);
                    break;
                case EmfPlusRecordType.ResetWorldTransform:
                    ResetWorldTransform(dataArray);
                    break;
                case EmfPlusRecordType.MultiplyWorldTransform:
                    MultiplyWorldTransform(dataArray, flags);
                    break;
                case EmfPlusRecordType.TranslateWorldTransform:
                    TranslateWorldTransform(dataArray, flags);
                    break;
                case EmfPlusRecordType.ScaleWorldTransform:
                    ScaleWorldTransform(dataArray, flags);
                    break;
                case EmfPlusRecordType.RotateWorldTransform:
                    RotateWorldTransform(dataArray, flags);
                    break;
                case EmfPlusRecordType.SetPageTransform:
                    // Only while pkj().xcb() returns false is the record applied; pkj().xbp(true)
                    // is called before SetPageTransform, so it has run even when SetPageTransform
                    // returns early for a World unit.
                    if (!pkj().xcb())
                    {
                        pkj().xbp(true);
                        SetPageTransform(dataArray, flags);
                    }
                    break;
                case EmfPlusRecordType.ResetClip:
                    ResetClip(dataArray);
                    break;
                case EmfPlusRecordType.SetClipRect:
                    SetClipRect(dataArray, flags);
                    break;
                case EmfPlusRecordType.SetClipPath:
                    SetClipPath(dataArray, flags);
                    break;
                case EmfPlusRecordType.SetClipRegion:
                    SetClipRegion(dataArray, flags);
                    break;
                case EmfPlusRecordType.OffsetClip:
                    OffsetClip(dataArray);
                    break;
                case EmfPlusRecordType.DrawDriverString:
                    DrawDriverString(dataArray, flags);
                    break;
                case EmfPlusRecordType.Comment:
                case EmfPlusRecordType.GetDC:
                case EmfPlusRecordType.MultiFormatStart:
                case EmfPlusRecordType.MultiFormatSection:
                case EmfPlusRecordType.MultiFormatEnd:
                default:
                    // Record types without a case of their own, including the classic EMF range,
                    // are passed to the base overload with the raw arguments; a false result
                    // raises an exception that the catch below absorbs, so the outcome is the same
                    // as success apart from skipping the record.
                    if (!__n6b51d431df5d7f141cbececc(recordType, flags, dataSize, data, callbackData))
                    {
                        throw new Exception(PdfNamedAction.b("", 7));
                    }
                    break;
            }
        }
        catch
        { }

        // Reached after success and after a swallowed exception alike.
        return true;
    }

    private void HandleGdiRecord(EmfPlusRecordType recordType, int flags, int dataSize, IntPtr data, PlayRecordCallback callbackData)
    {
        // GetDC starts GDI forwarding only when the metafile type is not EmfPlusDual; returning
        // early leaves the GetDC record itself to the switch in Record.
        if (recordType == EmfPlusRecordType.GetDC && __n6b51d431df5d7f141cbececc != MetafileType.EmfPlusDual)
        {
            playGdiRecords = true;
            return;
        }
        // Outside a forwarding run nothing is done, so plain EMF+ records never reach the base
        // overload from here.
        if (!playGdiRecords)
        {
            return;
        }
        // Values 1 to 122 are the EmfMin to EmfMax span of EmfPlusRecordType, that is the classic
        // EMF record types.
        bool isGdiRecord = (int)recordType >= 1 && (int)recordType <= 122;
        if (isGdiRecord)
        {
            __n6b51d431df5d7f141cbececc(recordType, flags, dataSize, data, callbackData);
        }
        else
        {
            // The first record outside that span ends the run; a new GetDC is needed to start
            // another.
            playGdiRecords = false;
        }
    }

    #region Header

    /// <summary>
    /// The record bytes and flags are not read; the unit and scale come from the base player's
    /// pko() and pkq(), and each is passed to the context only when it differs from Display or from
    /// 1.
    /// </summary>
    private void ReadHeader(byte[] data, int flags)
    {
        if (pkq() != GraphicsUnit.Display)
        {
            pkj().xbp(pkq());
        }
        if (pko() != 1f)
        {
            pkj().xbl(pko());
        }
    }

    /// <summary>
    /// Reads two rectangles and ten further 32-bit values from the start of the EMF header but
    /// keeps only the first rectangle, then derives a translation and scale for the context from
    /// it.
    /// </summary>
    private void ReadEmfHeader(byte[] data)
    {
        if (data == null)
        {
            throw new ArgumentNullException(PdfNamedAction.b("", 10));
        }

        // EmfPlayerBase.pjy is the step used after every 32-bit integer read in this class.
        int size = EmfPlayerBase.pjy;
        int offset = 0;
        Rectangle bounds = ReadRectangle(data, ref offset);
        ReadRectangle(data, ref offset);
        // These ten values are read and discarded, moving the offset past them.
        for (int i = 0; i < 10; i++)
        {
            BitConverter.ToInt32(data, offset);
            offset += size;
        }

        // The original location is kept before the bounds are normalised, because the translation
        // and the later sign test both need it.
        PointF origin = bounds.Location;
        if (origin != PointF.Empty)
        {
            // Example: bounds (10, 20, 100, 50) become (0, 0, 101, 51), and the original origin
            // (10, 20) is kept for the translation.
            bounds.Width += 1;
            bounds.Height += 1;
            bounds.Location = Point.Empty;
        }

        SizeF pageSize;
        // When pkj().xcc() is true the page size is the header bounds themselves, which makes both
        // scale factors below come out as 1 unless the origin term in scaleY changes the
        // comparison.
        if (pkj().xcc())
        {
            pageSize = bounds.Size;
        }
        else
        {
            pageSize = pkj().xbt().Size;
        }

        // Example: page width 202 against bounds width 101 gives scaleX 2. The Y comparison adds
        // origin.Y to the page height before testing for equality with the bounds height.
        float scaleX = pageSize.Width == bounds.Width ? 1f : pageSize.Width / bounds.Width;
        float scaleY = pageSize.Height + origin.Y == bounds.Height ? 1f : pageSize.Height / bounds.Height;
        PointF translation = PointF.Empty;
        if (origin != PointF.Empty)
        {
            // Example: origin (10, 20) gives translation (-8, -18), moving content back to 2 units
            // inside the page; a zero origin leaves the translation empty.
            translation = new PointF(-origin.X + 2f, -origin.Y + 2f);
        }

        // If either origin coordinate is negative, the translation and scale are not applied at
        // all, but CompleteHeader still runs.
        if (origin.X >= 0f && origin.Y >= 0f)
        {
            pkj().xbl(translation, new SizeF(scaleX, scaleY));
        }
        CompleteHeader();
    }

    /// <summary>
    /// Called once the EMF header has been read, after any translation and scale were applied.
    /// </summary>
    private void CompleteHeader()
    {
        pkj().xcp();
    }

    /// <summary>
    /// Shared by the EMF and EMF+ end-of-file records.
    /// </summary>
    private void CompletePlayback()
    {
        pkj().xcq();
    }

    #endregion

    #region Containers and states

    /// <summary>
    /// Skipped entirely while pkj().xcc() is true, matching EndContainer, which is skipped under
    /// the same test.
    /// </summary>
    private void BeginContainer(byte[] data, int flags)
    {
        if (pkj().xcc())
        {
            return;
        }
        if (data == null)
        {
            throw new ArgumentNullException(PdfNamedAction.b("", 16));
        }

        int offset = 0;
        int size = EmfPlayerBase.pka;
        // The record holds a destination rectangle, then a source rectangle, both of
        // EmfPlayerBase.pka-sized floats, followed by the 32-bit id the container is kept under.
        RectangleF destination = ReadRectangleF(data, ref offset, size);
        RectangleF source = ReadRectangleF(data, ref offset, size);
        // The flags value is cast whole to GraphicsUnit.
        GraphicsUnit unit = (GraphicsUnit)flags;
        GraphicsContainer container = pkj().xbl(destination, source, unit);
        // PeekInt32 reads at the offset left after both rectangles; the id ties this container to
        // the later EndContainer record that names the same id.
        Objects.__nd4735e3a265e16eee03f5971(PeekInt32(data, ref offset), container);
    }

    /// <summary>
    /// Unlike BeginContainer, this path has no pkj().xcc() test and runs in every mode.
    /// </summary>
    private void BeginContainerNoParams(byte[] data)
    {
        if (data == null)
        {
            throw new ArgumentNullException(PdfNamedAction.b("", 4));
        }

        // The container is obtained first and then kept under the id read from the record's first
        // 32 bits.
        GraphicsContainer container = pkj().xck();
        int offset = 0;
        int id = PeekInt32(data, ref offset);
        Objects.__nd4735e3a265e16eee03f5971(id, container);
    }

    /// <summary>
    /// Reads the container id from the first 32 bits and hands the matching container to the
    /// context.
    /// </summary>
    private void EndContainer(byte[] data)
    {
        if (pkj().xcc())
        {
            return;
        }
        if (data == null)
        {
            throw new ArgumentNullException(PdfNamedAction.b("", 10));
        }

        int id = BitConverter.ToInt32(data, 0);
        // If the id holds nothing or an object of another type, the cast yields null and null is
        // what pkj().xbl receives.
        GraphicsContainer container = Objects.vce(id) as GraphicsContainer;
        pkj().xbl(container);
    }

    /// <summary>
    /// The state returned by pkj().xcn() is kept under the id in the record's first 32 bits, so a
    /// Restore record with the same id can bring it back.
    /// </summary>
    private void Save(byte[] data)
    {
        if (data == null)
        {
            throw new ArgumentNullException("data");
        }

        int iOwner = BitConverter.ToInt32(data, 0);
        Objects.__nd4735e3a265e16eee03f5971(iOwner, pkj().xcn());
    }

    private void Restore(byte[] data)
    {
        if (data == null)
        {
            throw new ArgumentNullException("data");
        }

        int iOwner = BitConverter.ToInt32(data, 0);
        // A missing id or an object that is not a GraphicsState becomes null through the cast
        // before it reaches the context.
        GraphicsState state = Objects.vce(iOwner) as GraphicsState;
        pkj().xbl(state);
    }

    #endregion

    #region Draw

    /// <summary>
    /// The record's first four bytes are the clear colour in the byte order ReadColor expects.
    /// </summary>
    private void Clear(byte[] data)
    {
        if (data == null)
        {
            throw new ArgumentNullException(PdfNamedAction.b("", 6));
        }

        int offset = 0;
        Color color = ReadColor(data, ref offset);
        pkj().xbl(color);
    }

    /// <summary>
    /// Pen id comes from the low flag byte; a missing or non-pen object makes the record a no-op.
    /// </summary>
    private void DrawArc(byte[] data, int flags)
    {
        if (data == null)
        {
            throw new ArgumentNullException(PdfNamedAction.b("", 9));
        }

        Pen pen = Objects.vcd(GetObjectId(flags)) as Pen;
        if (pen == null)
        {
            return;
        }

        int size = EmfPlayerBase.pka;
        int offset = 0;
        // Start and sweep angles are two pka-sized floats; the rectangle after them uses the point
        // size chosen by the compressed-data flag bit.
        float startAngle = __n4a44dc15364204a80fe80e90(data, offset, size);
        offset += size;
        float sweepAngle = __n4a44dc15364204a80fe80e90(data, offset, size);
        offset += size;
        size = GetPointSize(flags);
        RectangleF rectangle = ReadRectangleF(data, ref offset, size);
        pkj().xbp(pen, rectangle, startAngle, sweepAngle);
    }

    /// <summary>
    /// Layout is a 32-bit point count followed by that many points in the flag-selected point size;
    /// the points go to the context unchanged, with no check that their count suits Bezier
    /// segments.
    /// </summary>
    private void DrawBeziers(byte[] data, int flags)
    {
        if (data == null)
        {
            throw new ArgumentNullException(PdfNamedAction.b("", 9));
        }

        Pen pen = Objects.vcd(GetObjectId(flags)) as Pen;
        if (pen == null)
        {
            return;
        }

        int offset = 0;
        int size = EmfPlayerBase.pjy;
        int beziersCount = BitConverter.ToInt32(data, offset);
        offset += size;
        size = GetPointSize(flags);
        PointF[] points = ReadPoints(data, ref offset, beziersCount, size);
        pkj().xbr(pen, points);
    }

    /// <summary>
    /// Layout is tension, point count and the points; the fill mode is fixed at Winding and the pen
    /// is passed on even when the id does not resolve to a Pen.
    /// </summary>
    private void DrawClosedCurve(byte[] data, int flags)
    {
        Pen pen = Objects.vcd(GetObjectId(flags)) as Pen;
        int offset = 0;
        float tension = __n4a44dc15364204a80fe80e90(data, offset, EmfPlayerBase.pjy);
        offset += EmfPlayerBase.pjy;
        int numberOfPoints = BitConverter.ToInt32(data, offset);
        offset += EmfPlayerBase.pjy;
        // ReadPoints checks that count points of the flag-selected size fit in the remaining bytes
        // before allocating.
        PointF[] points = ReadPoints(data, ref offset, numberOfPoints, GetPointSize(flags));
        LanvoDex.Graphics.PdfFillMode fillMode = LanvoDex.Graphics.PdfFillMode.Winding;
        pkj().xbl(pen, points, tension, fillMode);
    }

    /// <summary>
    /// Layout is tension, an offset, a third float, a point count and the points; the third float
    /// is read and discarded only to move past its bytes.
    /// </summary>
    private void DrawCurve(byte[] data, int flags)
    {
        if (data == null)
        {
            throw new ArgumentNullException(PdfNamedAction.b("", 0));
        }

        Pen pen = Objects.vcd(GetObjectId(flags)) as Pen;
        int offset = 0;
        float tension = __n4a44dc15364204a80fe80e90(data, offset, EmfPlayerBase.pjy);
        offset += EmfPlayerBase.pjy;
        float curveOffset = __n4a44dc15364204a80fe80e90(data, offset, EmfPlayerBase.pjy);
        offset += EmfPlayerBase.pjy;
        __n4a44dc15364204a80fe80e90(data, offset, EmfPlayerBase.pjy);
        offset += EmfPlayerBase.pjy;
        int count = BitConverter.ToInt32(data, offset);
        offset += EmfPlayerBase.pjy;
        PointF[] points = ReadPoints(data, ref offset, count, GetPointSize(flags));

        // The cap points belong to whichever pen ReadPen decoded last, not necessarily to the pen
        // named by this record, and are null when that pen had no custom end cap.
        PointF[] capPoints = null;
        if (customEndCapPath != null)
        {
            capPoints = customEndCapPath.PathPoints;
        }
        // The curve offset is truncated toward zero by the int cast, so 1.9 becomes 1.
        pkj().xbl(pen, points, capPoints, (int)curveOffset, 1, tension);
    }

    /// <summary>
    /// Pen id from flags; the bounding rectangle uses the flag-selected point size.
    /// </summary>
    private void DrawEllipse(byte[] data, int flags)
    {
        if (data == null)
        {
            throw new ArgumentNullException(PdfNamedAction.b("", 18));
        }

        Pen pen = Objects.vcd(GetObjectId(flags)) as Pen;
        if (pen == null)
        {
            return;
        }

        int offset = 0;
        int size = GetPointSize(flags);
        RectangleF rectangle = ReadRectangleF(data, ref offset, size);
        pkj().xbl(pen, rectangle);
    }

    /// <summary>
    /// Layout is an attributes id, a source unit, a source rectangle of pka floats, and a
    /// destination rectangle in the flag-selected point size; the image id comes from the flags.
    /// </summary>
    private void DrawImage(byte[] data, int flags)
    {
        if (data == null)
        {
            throw new ArgumentNullException(PdfNamedAction.b("", 8));
        }

        Image image = Objects.vcd(GetObjectId(flags)) as Image;
        if (image == null)
        {
            return;
        }

        int offset = 0;
        int size = EmfPlayerBase.pjy;
        int attributesId = BitConverter.ToInt32(data, offset);
        // The attributes object is looked up but the result is not used for this drawing.
        if (attributesId >= 0)
        {
            Objects.vcd(attributesId);
        }
        offset += size;
        GraphicsUnit srcUnit = (GraphicsUnit)BitConverter.ToInt32(data, offset);
        offset += size;
        size = EmfPlayerBase.pka;
        // The source rectangle is read with pka-sized floats regardless of the compressed-data
        // flag; only the destination follows the flag.
        RectangleF source = ReadRectangleF(data, ref offset, size);
        size = GetPointSize(flags);
        RectangleF destination = ReadRectangleF(data, ref offset, size);

        // Bitmaps other than PNG are re-encoded into a stream; for PNG, non-bitmap images, a
        // missing encoder or a failed save the stream is null and the stored image is drawn
        // directly.
        MemoryStream stream = ToImageStream(image);
        if (stream == null)
        {
            pkj().xbl(image, destination, source, srcUnit);
            return;
        }

        // The re-decoded copy is drawn and then disposed together with its stream, leaving the
        // stored image untouched.
        Image copy = Image.FromStream(stream);
        pkj().xbl(copy, destination, source, srcUnit);
        copy.Dispose();
        stream.Dispose();
    }

    /// <summary>
    /// Like DrawImage, but the destination is a counted list of points and the ImageAttributes
    /// object, when its id is non-negative and resolves, is passed through to the context.
    /// </summary>
    private void DrawImagePoints(byte[] data, int flags)
    {
        if (data == null)
        {
            throw new ArgumentNullException(PdfNamedAction.b("", 13));
        }

        Image image = Objects.vcd(GetObjectId(flags)) as Image;
        if (image == null)
        {
            return;
        }

        int offset = 0;
        int size = EmfPlayerBase.pjy;
        int attributesId = BitConverter.ToInt32(data, offset);
        offset += size;
        // A negative attributes id means no attributes; an id that resolves to another type also
        // yields null through the cast.
        ImageAttributes attributes = attributesId >= 0 ? Objects.vcd(attributesId) as ImageAttributes : null;
        GraphicsUnit srcUnit = (GraphicsUnit)BitConverter.ToInt32(data, offset);
        offset += size;
        size = EmfPlayerBase.pka;
        RectangleF source = ReadRectangleF(data, ref offset, size);
        int countOfPoints = BitConverter.ToInt32(data, offset);
        offset += size;
        size = GetPointSize(flags);
        PointF[] destPoints = ReadPoints(data, ref offset, countOfPoints, size);

        MemoryStream stream = ToImageStream(image);
        if (stream == null)
        {
            pkj().xbl(image, destPoints, source, srcUnit, attributes);
            return;
        }

        Image copy = Image.FromStream(stream);
        pkj().xbl(copy, destPoints, source, srcUnit, attributes);
        copy.Dispose();
        stream.Dispose();
    }

    /// <summary>
    /// A 32-bit count followed by that many points, drawn as connected lines with the pen named in
    /// the flags.
    /// </summary>
    private void DrawLines(byte[] data, int flags)
    {
        if (data == null)
        {
            throw new ArgumentNullException(PdfNamedAction.b("", 15));
        }

        Pen pen = Objects.vcd(GetObjectId(flags)) as Pen;
        if (pen == null)
        {
            return;
        }

        int offset = 0;
        int size = EmfPlayerBase.pjy;
        int linesCount = BitConverter.ToInt32(data, offset);
        offset += size;
        size = GetPointSize(flags);
        PointF[] points = ReadPoints(data, ref offset, linesCount, size);
        pkj().xbl(pen, points);
    }

    /// <summary>
    /// Unlike the other pen records, the pen id is the first 32 bits of the data and the low flag
    /// byte names the path; nothing is drawn unless both resolve to the expected types.
    /// </summary>
    private void DrawPath(byte[] data, int flags)
    {
        if (data == null)
        {
            throw new ArgumentNullException(PdfNamedAction.b("", 14));
        }

        int penId = BitConverter.ToInt32(data, 0);
        Pen pen = Objects.vcd(penId) as Pen;
        GraphicsPath path = Objects.vcd(GetObjectId(flags)) as GraphicsPath;
        if (pen == null || path == null)
        {
            return;
        }
        pkj().xbl(pen, path);
    }

    /// <summary>
    /// Same layout as DrawArc: two pka-sized angles, then the rectangle in the flag-selected point
    /// size.
    /// </summary>
    private void DrawPie(byte[] data, int flags)
    {
        if (data == null)
        {
            throw new ArgumentNullException(PdfNamedAction.b("", 11));
        }

        Pen pen = Objects.vcd(GetObjectId(flags)) as Pen;
        if (pen == null)
        {
            return;
        }

        int offset = 0;
        int size = EmfPlayerBase.pka;
        float startAngle = __n4a44dc15364204a80fe80e90(data, offset, size);
        offset += size;
        float sweepAngle = __n4a44dc15364204a80fe80e90(data, offset, size);
        offset += size;
        size = GetPointSize(flags);
        RectangleF rectangle = ReadRectangleF(data, ref offset, size);
        pkj().xbl(pen, rectangle, startAngle, sweepAngle);
    }

    /// <summary>
    /// A 32-bit count followed by that many rectangles, each four values in the flag-selected point
    /// size.
    /// </summary>
    private void DrawRects(byte[] data, int flags)
    {
        if (data == null)
        {
            throw new ArgumentNullException(PdfNamedAction.b("", 19));
        }

        Pen pen = Objects.vcd(GetObjectId(flags)) as Pen;
        if (pen == null)
        {
            return;
        }

        int offset = 0;
        int size = EmfPlayerBase.pjy;
        int count = BitConverter.ToInt32(data, offset);
        offset += size;
        size = GetPointSize(flags);
        // Each rectangle is four values, hence size times 4; the check runs before the array is
        // allocated, so a huge or negative count throws instead of allocating.
        CheckAvailable(data, offset, count, size * 4);
        RectangleF[] rects = new RectangleF[count];
        for (int i = 0; i < count; i++)
        {
            rects[i] = ReadRectangleF(data, ref offset, size);
        }
        pkj().xbl(pen, rects);
    }

    /// <summary>
    /// Reads font, brush, format, length, layout rectangle and UTF-16 text, then may swap the font
    /// for a loaded private font or the substitute named by PdfNamedAction.b("", 2), adjusting the
    /// rectangle and size so text keeps its place, and finally draws as a filled path, formatted
    /// text or plain text.
    /// </summary>
    private void DrawString(byte[] data, int flags)
    {
        if (data == null)
        {
            throw new ArgumentNullException("data");
        }

        int offset = 0;
        int size = EmfPlayerBase.pka;
        bool isComplexScript = false;
        bool isSolid;
        // The font id is the low flag byte; the brush comes either inline from the data or from
        // the store, depending on the inline-colour flag bit.
        Font font = Objects.vcb(GetObjectId(flags));
        Brush brush = ReadBrush(data, ref offset, flags, out isSolid);
        // Called with false for every string; CreateLoadedFont calls pkj().xbr(true), so after
        // this record the value is true only if a font from pkj().xcf() was used.
        pkj().xbr(false);
        int formatId = BitConverter.ToInt32(data, offset);
        offset += EmfPlayerBase.pjy;
        // A negative format id means no StringFormat; the two draw paths below branch on whether
        // one was found.
        StringFormat format = formatId >= 0 ? Objects.vcd(formatId) as StringFormat : null;

        int stringLength = BitConverter.ToInt32(data, offset);
        offset += EmfPlayerBase.pjy;
        RectangleF rectangle = ReadRectangleF(data, ref offset, size);
        // Text is UTF-16, two bytes per character, so a length of 5 reads 10 bytes starting right
        // after the rectangle.
        char[] intChars = Encoding.Unicode.GetChars(data, offset, stringLength * 2);
        string targetString = new string(intChars);

        if (PdfString.__ne7f6c011776e8db7cd330b54(targetString))
        {
            // The TrueType wrapper is used only to ask whether the font covers the text; when it
            // does, the font is left alone in this block.
            LanvoDex.Graphics.PdfFontBase pdfFont = new LanvoDex.Graphics.PdfTrueTypeFont(font);
            if (!pdfFont.GetLineInFont(targetString))
            {
                // Right-to-left text is moved to the substitute font at the same size and style,
                // and the rectangle's Y is shifted so the baseline stays where the original font
                // had it.
                if (format != null && (format.FormatFlags & StringFormatFlags.DirectionRightToLeft) != 0)
                {
                    Font oldfont = font.Clone() as Font;
                    font = new Font(PdfNamedAction.b("", 2), font.Size, font.Style);
                    AdjustBaseline(oldfont, font, ref rectangle);
                    oldfont.Dispose();
                    oldfont = null;
                }
                else if (font.Name.ToLower().Equals(PdfNamedAction.b("", 2)))
                {
                    // Private fonts are looked up first by the lowercase original family name plus
                    // the style suffix from pkj().xbp(font.Style), then by the bare name, and only
                    // if neither key exists is the font rebuilt under the substitute name.
                    string fontName = font.OriginalFontName.ToLowerInvariant();
                    string styledName = string.Concat(fontName, pkj().xbp(font.Style));
                    if (pkj().xcf().Count > 0 && pkj().xcf().ContainsKey(styledName))
                    {
                        font = CreateLoadedFont(styledName, font);
                    }
                    else if (pkj().xcf().Count > 0 && pkj().xcf().ContainsKey(fontName))
                    {
                        font = CreateLoadedFont(fontName, font);
                    }
                    else
                    {
                        Font oldfont = font.Clone() as Font;
                        font = new Font(PdfNamedAction.b("", 2), font.Size, font.Style);
                        AdjustBaseline(oldfont, font, ref rectangle);
                        oldfont.Dispose();
                        oldfont = null;
                    }
                }
            }
            // Only text that passed the PdfString test is checked for Devanagari, so other text is
            // never drawn as a path.
            isComplexScript = ContainsDevanagari(targetString);
        }

        // This lookup runs again whatever happened above, so a font already on the substitute name
        // still gets the chance to be replaced by a loaded private font.
        if (font.Name.ToLower().Equals(PdfNamedAction.b("", 2)))
        {
            string fontName = font.OriginalFontName.ToLowerInvariant();
            string styledName = string.Concat(fontName, pkj().xbp(font.Style));
            if (pkj().xcf().Count > 0 && pkj().xcf().ContainsKey(styledName))
            {
                font = CreateLoadedFont(styledName, font);
            }
            else if (pkj().xcf().Count > 0 && pkj().xcf().ContainsKey(fontName))
            {
                font = CreateLoadedFont(fontName, font);
            }
            else
            {
                // The cloned original is kept only to move the baseline and to measure how much
                // wider the substitute renders the same text.
                using (Font oldfont = font.Clone() as Font)
                {
                    font = new Font(PdfNamedAction.b("", 2), font.Size, font.Style);
                    AdjustBaseline(oldfont, font, ref rectangle);
                    SizeF oldSize = MeasureText(targetString, oldfont, null);
                    SizeF newSize = MeasureText(targetString, font, null);
                    // Example: if the original measures 100.0 points wide and the bold substitute
                    // 101.2, the size drops in 0.01 steps until the width difference is under 0.75
                    // points; regular styles are never shrunk.
                    if ((font.Style & FontStyle.Bold) == FontStyle.Bold && newSize.Width - oldSize.Width > 0.75)
                    {
                        float fontSize = font.Size;
                        while (newSize.Width - oldSize.Width >= 0.75)
                        {
                            fontSize -= 0.01f;
                            font = new Font(font.Name, fontSize, font.Style);
                            newSize = MeasureText(targetString, font, null);
                        }
                    }
                }
            }
        }

        // Devanagari text is converted to a path with the layout rectangle and format and filled
        // with the brush, and the temporary path is disposed straight after.
        if (isComplexScript)
        {
            GraphicsPath path = new GraphicsPath();
            path.AddString(targetString, font.FontFamily, (int)font.Style, font.Size, rectangle, format);
            pkj().xbl(brush, path);
            path.Dispose();
        }
        else if (format != null && font != null && IsValidRectangle(rectangle))
        {
            // A NaN in any rectangle field skips this branch and the next one, so nothing is
            // drawn.
            pkj().xbl(targetString, font, brush, rectangle, format);
        }
        else if (font != null && IsValidRectangle(rectangle))
        {
            // A zero-size layout with the substitute font triggers a size correction before
            // drawing, measured on a throwaway 1x1 bitmap.
            if (rectangle.Width == 0f && rectangle.Height == 0f
                && font.Name.ToLower().Equals(PdfNamedAction.b("", 2)))
            {
                using (Bitmap hvg = new Bitmap(1, 1))
                {
                    using (Graphics gg = Graphics.FromImage(hvg))
                    {
                        SizeF textsize = gg.MeasureString(targetString, font);
                        SizeF size2 = new LanvoDex.Graphics.PdfTrueTypeFont(font).MeasureString(targetString);
                        // textsize is not measured again in the loop, so the left side of the test
                        // equals the starting font's Height; the font grows 0.5 points per pass
                        // until the TrueType measurement of the text reaches that height.
                        float textHight = textsize.Height - font.Height;

                        while (textsize.Height - textHight > size2.Height)
                        {
                            float fSize = font.Size + 0.5f;
                            font = new Font(font.Name, fSize, font.Style);
                            size2 = new LanvoDex.Graphics.PdfTrueTypeFont(font).MeasureString(targetString);
                        }
                    }
                }
            }
            // Without a format the text is drawn at the rectangle alone.
            pkj().xbl(targetString, font, brush, rectangle);
        }

        // Only a brush created inline from the record is disposed here; brushes from the store are
        // left for the store.
        if (isSolid)
        {
            brush.Dispose();
            brush = null;
        }
    }

    /// <summary>
    /// Builds a font from the first family of the private collection stored under key, keeping the
    /// size and style of the font it replaces, and marks the context through pkj().xbr(true);
    /// callers check ContainsKey first because the indexer is used directly.
    /// </summary>
    private Font CreateLoadedFont(string key, Font font)
    {
        FontEntry2 entry = pkj().xcf()[key];
        PrivateFontCollection collection = entry.ajlc();
        Font result = new Font(collection.Families[0], font.Size, font.Style);
        pkj().xbr(true);
        return result;
    }

    /// <summary>
    /// Draws each glyph character separately at its own position, with a zero-size layout
    /// rectangle, using the font named in the flags and an inline or stored brush.
    /// </summary>
    private void DrawDriverString(byte[] data, int flags)
    {
        Font font = Objects.vcb(GetObjectId(flags));
        int offset = 0;
        int size = EmfPlayerBase.pka;
        bool isSolid;
        Brush brush = ReadBrush(data, ref offset, flags, out isSolid);
        // Two 32-bit values after the brush are read and discarded to move the offset to the glyph
        // count.
        BitConverter.ToInt32(data, offset);
        offset += EmfPlayerBase.pjy;
        BitConverter.ToInt32(data, offset);
        offset += EmfPlayerBase.pjy;
        int glyphCount = BitConverter.ToInt32(data, offset);
        offset += EmfPlayerBase.pjy;
        // Glyphs are read as UTF-16 characters, two bytes each, and the offset then moves past
        // them to the position array.
        char[] intChars = Encoding.Unicode.GetChars(data, offset, glyphCount * 2);
        offset += glyphCount * 2;

        // Positions follow the characters in the same order, one pka-sized point per character.
        foreach (char ch in intChars)
        {
            PointF position = ReadPoint(data, ref offset, size);
            // Example: a position of (50, 30) with a 12-point font gives a layout origin of (50,
            // 18), lifting the text by its size in points.
            RectangleF layout = new RectangleF(position.X, position.Y - font.SizeInPoints, 0f, 0f);
            pkj().xbl(ch.ToString(), font, brush, layout);
        }

        if (isSolid)
        {
            brush.Dispose();
            brush = null;
        }
    }

    #endregion

    #region Fill

    /// <summary>
    /// Fill mode comes from flag bit 0x2000 (set means Winding); the brush is read inline or from
    /// the store, then the tension, a 32-bit count and the points.
    /// </summary>
    private void FillClosedCurve(byte[] data, int flags)
    {
        FillMode fillMode = GetFillMode(flags);
        int offset = 0;
        Brush brush = ReadBrush(data, ref offset, flags);
        float tension = __n4a44dc15364204a80fe80e90(data, offset, EmfPlayerBase.pka);
        offset += EmfPlayerBase.pka;
        int countOfPoints = BitConverter.ToInt32(data, offset);
        offset += EmfPlayerBase.pjy;
        int size = GetPointSize(flags);
        PointF[] points = ReadPoints(data, ref offset, countOfPoints, size);
        pkj().xbl(brush, points, fillMode, tension);
    }

    /// <summary>
    /// Brush first, then the bounding rectangle in the flag-selected point size.
    /// </summary>
    private void FillEllipse(byte[] data, int flags)
    {
        if (data == null)
        {
            throw new ArgumentNullException(PdfNamedAction.b("", 13));
        }

        int offset = 0;
        Brush brush = ReadBrush(data, ref offset, flags);
        int size = GetPointSize(flags);
        RectangleF rectangle = ReadRectangleF(data, ref offset, size);
        pkj().xbl(brush, rectangle);
    }

    /// <summary>
    /// The path id is the low flag byte while the brush sits in the data; a missing path skips
    /// drawing after the brush has already been read.
    /// </summary>
    private void FillPath(byte[] data, int flags)
    {
        if (data == null)
        {
            throw new ArgumentNullException(PdfNamedAction.b("", 19));
        }

        GraphicsPath path = Objects.vcd(GetObjectId(flags)) as GraphicsPath;
        int offset = 0;
        Brush brush = ReadBrush(data, ref offset, flags);
        if (path == null)
        {
            return;
        }
        pkj().xbl(brush, path);
    }

    /// <summary>
    /// Brush, then two pka-sized angles, then the rectangle, whose four components are passed
    /// separately.
    /// </summary>
    private void FillPie(byte[] data, int flags)
    {
        if (data == null)
        {
            throw new ArgumentNullException(PdfNamedAction.b("", 18));
        }

        int offset = 0;
        Brush brush = ReadBrush(data, ref offset, flags);
        int size = EmfPlayerBase.pka;
        float startAngle = __n4a44dc15364204a80fe80e90(data, offset, size);
        offset += size;
        float sweepAngle = __n4a44dc15364204a80fe80e90(data, offset, size);
        offset += size;
        size = GetPointSize(flags);
        RectangleF rectangle = ReadRectangleF(data, ref offset, size);
        pkj().xbl(brush, rectangle.X, rectangle.Y, rectangle.Width, rectangle.Height, startAngle, sweepAngle);
    }

    /// <summary>
    /// Brush, then a 32-bit point count and the points in the flag-selected size.
    /// </summary>
    private void FillPolygon(byte[] data, int flags)
    {
        if (data == null)
        {
            throw new ArgumentNullException(PdfNamedAction.b("", 9));
        }

        int offset = 0;
        Brush brush = ReadBrush(data, ref offset, flags);
        int size = EmfPlayerBase.pjy;
        int countOfPoints = BitConverter.ToInt32(data, offset);
        offset += size;
        size = GetPointSize(flags);
        PointF[] points = ReadPoints(data, ref offset, countOfPoints, size);
        pkj().xbl(brush, points);
    }

    /// <summary>
    /// Brush, then a count and that many rectangles, with the same bounds check as DrawRects.
    /// </summary>
    private void FillRects(byte[] data, int flags)
    {
        if (data == null)
        {
            throw new ArgumentNullException(PdfNamedAction.b("", 6));
        }

        int offset = 0;
        Brush brush = ReadBrush(data, ref offset, flags);
        int size = EmfPlayerBase.pjy;
        int count = BitConverter.ToInt32(data, offset);
        offset += size;
        size = GetPointSize(flags);
        CheckAvailable(data, offset, count, size * 4);
        RectangleF[] rects = new RectangleF[count];
        for (int i = 0; i < count; i++)
        {
            rects[i] = ReadRectangleF(data, ref offset, size);
        }

        // While the flag is set, a brush that is not a SolidBrush or has any channel at 255
        // (white, or pure red 255,0,0) causes this record to be dropped and the flag cleared; a
        // solid brush such as (0,128,64) draws and leaves the flag set, and once cleared every
        // later FillRects draws.
        if (m_isStartConvert)
        {
            SolidBrush solidBrush = brush as SolidBrush;
            if (solidBrush == null
                || solidBrush.Color.R == 255
                || solidBrush.Color.G == 255
                || solidBrush.Color.B == 255)
            {
                m_isStartConvert = false;
                return;
            }
        }
        pkj().xbl(brush, rects);
    }

    /// <summary>
    /// The brush is read from the data and the region id from the low flag byte; a region that does
    /// not resolve skips drawing.
    /// </summary>
    private void FillRegion(byte[] data, int flags)
    {
        if (data == null)
        {
            throw new ArgumentNullException(PdfNamedAction.b("", 8));
        }

        int offset = 0;
        Brush brush = ReadBrush(data, ref offset, flags);
        Region region = Objects.vcd(GetObjectId(flags)) as Region;
        if (region == null)
        {
            return;
        }
        pkj().xbl(brush, region);
    }

    #endregion

    #region Objects

    /// <summary>
    /// The object type and the object id share the flags: high byte type, low byte id, so flags
    /// 0x0203 give type bits 0x0200 and id 3.
    /// </summary>
    private void ReadObject(byte[] data, int flags)
    {
        if (data == null)
        {
            throw new ArgumentNullException(PdfNamedAction.b("", 15));
        }

        // The masked value is not shifted, so only ObjectType members whose values are multiples
        // of 0x100 can match.
        Metafiles.ObjectType objectType = (Metafiles.ObjectType)(flags & 0xFF00);
        int id = GetObjectId(flags);
        int offset = 0;
        object value = null;
        switch (objectType)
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

        // Unknown object types leave value null and nothing is passed to the store.
        if (value != null)
        {
            Objects.vcc(id, value);
        }
    }

    /// <summary>
    /// Reads the pen header and width, then each optional field in the fixed order of the pen flag
    /// bits, and finally the pen's brush; a field absent from the flags takes no bytes, so the
    /// order of the checks must match the data.
    /// </summary>
    private Pen ReadPen(byte[] data, ref int offset)
    {
        if (data == null)
        {
            throw new ArgumentNullException(PdfNamedAction.b("", 14));
        }

        // Cleared first so a pen without a custom end cap does not inherit the previous pen's cap
        // for later DrawCurve records.
        customEndCapPath = null;
        // The version is kept because the custom end cap scan below searches for the same 32-bit
        // value.
        int version = BitConverter.ToInt32(data, offset);
        offset += EmfPlayerBase.pjy;
        // A 32-bit value after the version is skipped without being read.
        offset += EmfPlayerBase.pjy;
        int floatSize = EmfPlayerBase.pka;
        Metafiles.PenFlags penFlags = (Metafiles.PenFlags)BitConverter.ToInt32(data, offset);
        offset += EmfPlayerBase.pjy;
        // A 32-bit value after the flags is skipped before the width.
        offset += EmfPlayerBase.pjy;
        float penWidth = __n4a44dc15364204a80fe80e90(data, offset, floatSize);
        offset += floatSize;
        // The colour is empty at first; the brush assigned at the end supplies the pen's colour.
        Pen pen = new Pen(Color.Empty, penWidth);

        if ((penFlags & Metafiles.PenFlags.Transform) != 0)
        {
            pen.Transform = ReadMatrix(data, ref offset, EmfPlayerBase.pka);
        }
        if ((penFlags & Metafiles.PenFlags.StartCap) != 0)
        {
            pen.StartCap = (LineCap)BitConverter.ToInt32(data, offset);
            offset += EmfPlayerBase.pjy;
        }
        if ((penFlags & Metafiles.PenFlags.EndCap) != 0)
        {
            pen.EndCap = (LineCap)BitConverter.ToInt32(data, offset);
            offset += EmfPlayerBase.pjy;
        }
        if ((penFlags & Metafiles.PenFlags.LineJoin) != 0)
        {
            pen.LineJoin = (LineJoin)BitConverter.ToInt32(data, offset);
            offset += EmfPlayerBase.pjy;
        }
        if ((penFlags & Metafiles.PenFlags.MiterLimit) != 0)
        {
            pen.MiterLimit = BitConverter.ToSingle(data, offset);
            offset += EmfPlayerBase.pka;
        }
        if ((penFlags & Metafiles.PenFlags.DashStyle) != 0)
        {
            pen.DashStyle = (DashStyle)BitConverter.ToInt32(data, offset);
            offset += EmfPlayerBase.pjy;
        }
        if ((penFlags & Metafiles.PenFlags.DashCap) != 0)
        {
            pen.DashCap = (DashCap)BitConverter.ToInt32(data, offset);
            offset += EmfPlayerBase.pjy;
        }
        if ((penFlags & Metafiles.PenFlags.DashOffset) != 0)
        {
            pen.DashOffset = BitConverter.ToSingle(data, offset);
            offset += EmfPlayerBase.pka;
        }
        if ((penFlags & Metafiles.PenFlags.DashPattern) != 0)
        {
            pen.DashPattern = ReadFloats(data, ref offset, EmfPlayerBase.pka);
        }
        if ((penFlags & Metafiles.PenFlags.Alignment) != 0)
        {
            pen.Alignment = (PenAlignment)BitConverter.ToInt32(data, offset);
            offset += EmfPlayerBase.pjy;
        }
        if ((penFlags & Metafiles.PenFlags.CompoundArray) != 0)
        {
            pen.CompoundArray = ReadFloats(data, ref offset, EmfPlayerBase.pka);
        }
        if ((penFlags & Metafiles.PenFlags.CustomStartCap) != 0)
        {
            // The custom start cap is length-prefixed and skipped whole, so it has no effect on
            // the pen.
            int capLength = BitConverter.ToInt32(data, offset);
            offset += EmfPlayerBase.pjy;
            offset += capLength;
        }
        if ((penFlags & Metafiles.PenFlags.CustomEndCap) != 0)
        {
            // Four 32-bit values are stepped over and the end cap style is read in place; the loop
            // then advances one 32-bit step at a time until it meets a value equal to the pen's
            // version, and the cap path is read from there. If no match exists, reading past the
            // end throws and the whole object record is dropped.
            BitConverter.ToInt32(data, offset);
            offset += EmfPlayerBase.pjy * 4;
            LineCap endCap = (LineCap)BitConverter.ToInt32(data, offset);
            int marker;
            do
            {
                offset += EmfPlayerBase.pjy;
                marker = BitConverter.ToInt32(data, offset);
            }
            while (marker != version);

            GraphicsPath capPath = ReadCapPath(data, ref offset, (int)penFlags);
            // Only the points and types are copied into the field, so DrawCurve does not depend on
            // capPath.
            customEndCapPath = new GraphicsPath(capPath.PathPoints, capPath.PathTypes);
            pen.Width = penWidth;
            pen.EndCap = endCap;
        }

        // The brush object always follows the optional fields and must be read last.
        pen.Brush = ReadBrushObject(data, ref offset);
        return pen;
    }

    /// <summary>
    /// Skips one 32-bit value, reads the point count, skips another, then reads count points
    /// followed by count type bytes; the flags passed in choose the point size.
    /// </summary>
    private GraphicsPath ReadCapPath(byte[] data, ref int offset, int flags)
    {
        offset += EmfPlayerBase.pjy;
        int count = BitConverter.ToInt32(data, offset);
        offset += EmfPlayerBase.pjy;
        BitConverter.ToInt32(data, offset);
        offset += EmfPlayerBase.pjy;
        PointF[] points = ReadPoints(data, ref offset, count, GetPointSize(flags));
        byte[] types = new byte[count];
        Array.Copy(data, offset, types, 0, count);
        GraphicsPath path = new GraphicsPath(points, types);
        offset += count;
        return path;
    }

    /// <summary>
    /// Skips a leading 32-bit value, reads the image format, and then decodes either raw pixels
    /// into a new Bitmap or an encoded bitmap or metafile through Image.FromStream; a format of 0
    /// yields null.
    /// </summary>
    private Image ReadImage(byte[] data, ref int offset)
    {
        if (data == null)
        {
            throw new ArgumentNullException(PdfNamedAction.b("", 1));
        }

        offset += EmfPlayerBase.pjy;
        int size = EmfPlayerBase.pjy;
        Image image = null;
        Metafiles.ObjectImageFormat format = (Metafiles.ObjectImageFormat)BitConverter.ToInt32(data, offset);
        offset += size;
        if ((int)format == 0)
        {
            return image;
        }

        bool isRawBitmap = false;
        int length = 0;
        if (format == Metafiles.ObjectImageFormat.Bitmap)
        {
            int bitmapWidth = BitConverter.ToInt32(data, offset);
            offset += size;
            int bitmapHeight = BitConverter.ToInt32(data, offset);
            offset += size;
            int stride = BitConverter.ToInt32(data, offset);
            offset += size;
            PixelFormat pixelFormat = (PixelFormat)BitConverter.ToInt32(data, offset);
            offset += size;
            // A bitmap counts as raw only when width, height and stride are all non-zero;
            // otherwise the rest of the record is treated as encoded image data.
            isRawBitmap = bitmapWidth != 0 && bitmapHeight != 0 && stride != 0;
            offset += EmfPlayerBase.pjy;

            if (isRawBitmap)
            {
                // Negative stride or height is rejected before any size arithmetic.
                if (stride < 0 || bitmapHeight < 0)
                {
                    throw new ArgumentOutOfRangeException("data");
                }
                // Confirms that height rows of stride bytes lie within the array, using 64-bit
                // arithmetic, before copying.
                CheckAvailable(data, offset, bitmapHeight, stride);
                length = stride * bitmapHeight;
                byte[] pixels = new byte[length];
                Array.Copy(data, offset, pixels, 0, length);
                Bitmap bitmap = new Bitmap(bitmapWidth, bitmapHeight, pixelFormat);
                BitmapData bitmapData = bitmap.LockBits(new Rectangle(0, 0, bitmapWidth, bitmapHeight), ImageLockMode.ReadWrite, pixelFormat);
                // The copy is limited to the smaller of the record's pixel bytes and the locked
                // buffer, so a stride that differs from the bitmap's own cannot write past the
                // buffer.
                long bufferLength = (long)Math.Abs(bitmapData.Stride) * bitmapHeight;
                Marshal.Copy(pixels, 0, bitmapData.Scan0, (int)Math.Min((long)length, bufferLength));
                bitmap.UnlockBits(bitmapData);
                image = bitmap;
            }
            else
            {
                // Encoded data runs from the current offset to the end of the record.
                length = data.Length - offset;
            }
        }
        else if (format == Metafiles.ObjectImageFormat.Metafile)
        {
            // For a metafile one 32-bit value is skipped, then the data length is read.
            offset += EmfPlayerBase.pjy;
            length = BitConverter.ToInt32(data, offset);
            offset += EmfPlayerBase.pjy;
        }

        if (isRawBitmap)
        {
            return image;
        }

        // The stream is left open; Image.FromStream needs its stream for as long as the image is
        // used.
        MemoryStream stream = new MemoryStream(data, offset, length);
        image = Image.FromStream(stream);
        return image;
    }

    /// <summary>
    /// Skips a 32-bit value, reads the point count and path flags, then the points and one type
    /// byte per point; the flags give both the fill mode and the point size.
    /// </summary>
    private GraphicsPath ReadPath(byte[] data, ref int offset)
    {
        if (data == null)
        {
            throw new ArgumentNullException(PdfNamedAction.b("", 6));
        }

        offset += EmfPlayerBase.pjy;
        GraphicsPath path = null;
        int count = BitConverter.ToInt32(data, offset);
        offset += EmfPlayerBase.pjy;
        int pathFlags = BitConverter.ToInt32(data, offset);
        offset += EmfPlayerBase.pjy;
        FillMode fillMode = GetFillMode(pathFlags);

        // A count of zero or less produces an empty path and reads no points or types.
        if (count <= 0)
        {
            path = new GraphicsPath();
        }
        else
        {
            int size = GetPointSize(pathFlags);
            PointF[] points = ReadPoints(data, ref offset, count, size);
            byte[] types = new byte[count];
            Array.Copy(data, offset, types, 0, count);
            path = new GraphicsPath(points, types);
            offset += count;
            // The type bytes are padded to a four-byte boundary: 5 points give 5 type bytes, 5 % 4
            // is 1, so 3 more bytes are skipped, 8 in total.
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
    /// Skips the 32-bit value in front of a path node and reads the path that follows; the size
    /// argument is not used.
    /// </summary>
    private GraphicsPath ReadPathNode(byte[] data, ref int offset, int size)
    {
        if (data == null)
        {
            throw new ArgumentNullException(PdfNamedAction.b("", 1));
        }

        BitConverter.ToInt32(data, offset);
        offset += EmfPlayerBase.pjy;
        return ReadPath(data, ref offset);
    }

    /// <summary>
    /// Skips a 32-bit value, reads the node count and halves it to get the number of combine modes,
    /// reads the modes, then reads the first node and folds each further node into it with the next
    /// mode.
    /// </summary>
    private Region ReadRegion(byte[] data, ref int offset)
    {
        if (data == null)
        {
            throw new ArgumentNullException(PdfNamedAction.b("", 19));
        }

        Region region = null;
        offset += EmfPlayerBase.pjy;
        int size = EmfPlayerBase.pjy;
        int nodeCount = BitConverter.ToInt32(data, offset);
        offset += size;
        nodeCount /= 2;

        CheckAvailable(data, offset, nodeCount, size);
        CombineMode[] modes = new CombineMode[nodeCount];
        for (int i = 0; i < nodeCount; i++)
        {
            CombineMode mode = (CombineMode)BitConverter.ToInt32(data, offset);
            offset += size;
            // Modes are stored in reverse: if they are read as A then B, modes[0] is B and
            // modes[1] is A, and B is applied first.
            modes[modes.Length - 1 - i] = mode;
        }

        // The first node seeds the region; with no modes or no bytes left it is returned as is.
        region = ReadRegionNode(data, ref offset, size);
        if (offset >= data.Length || modes.Length <= 0)
        {
            return region;
        }

        // The loop also stops when the data runs out, so fewer nodes than modes leaves the
        // remaining modes unused.
        for (int i = 0; i < modes.Length && offset < data.Length; i++)
        {
            CombineMode mode = modes[i];
            Region next = ReadRegionNode(data, ref offset, size);
            region = CombineRegions(region, next, mode);
        }
        return region;
    }

    /// <summary>
    /// Reads the node's 32-bit init state and builds a rectangle, path, empty or infinite region;
    /// any other state returns null, which CombineRegions then rejects with an exception.
    /// </summary>
    private Region ReadRegionNode(byte[] data, ref int offset, int size)
    {
        if (data == null)
        {
            throw new ArgumentNullException(PdfNamedAction.b("", 9));
        }

        Region region = null;
        Metafiles.ObjectRegionInitState state = (Metafiles.ObjectRegionInitState)BitConverter.ToInt32(data, offset);
        offset += EmfPlayerBase.pjy;
        switch (state)
        {
            case Metafiles.ObjectRegionInitState.Rectangle:
                RectangleF rectangle = ReadRectangleF(data, ref offset, size);
                region = new Region(rectangle);
                break;
            case Metafiles.ObjectRegionInitState.GraphpicsPath:
                GraphicsPath path = ReadPathNode(data, ref offset, size);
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
    /// Replace returns a clone of the second region; every other mode changes the first region in
    /// place and returns it. A null region on either side throws.
    /// </summary>
    private Region CombineRegions(Region first, Region second, CombineMode mode)
    {
        if (first == null)
        {
            throw new ArgumentNullException(PdfNamedAction.b("", 4));
        }
        if (second == null)
        {
            throw new ArgumentNullException(PdfNamedAction.b("", 4));
        }

        switch (mode)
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
    /// Skips a 32-bit value, reads the em size, unit, style, a skipped 32-bit value, and a name
    /// length counted in UTF-16 characters followed by the name.
    /// </summary>
    private Font ReadFont(byte[] data, ref int offset)
    {
        if (data == null)
        {
            throw new ArgumentNullException(PdfNamedAction.b("", 3));
        }

        offset += EmfPlayerBase.pjy;
        int size = EmfPlayerBase.pka;
        float emSize = __n4a44dc15364204a80fe80e90(data, offset, size);
        offset += size;
        // The size is divided by pkj().xbx(), the same value SetPageTransform multiplies by the
        // page scale.
        emSize /= pkj().xbx();
        GraphicsUnit unit = (GraphicsUnit)BitConverter.ToInt32(data, offset);
        offset += EmfPlayerBase.pjy;
        FontStyle style = (FontStyle)BitConverter.ToInt32(data, offset);
        offset += EmfPlayerBase.pjy;
        offset += EmfPlayerBase.pjy;
        int nameLength = BitConverter.ToInt32(data, offset);
        offset += EmfPlayerBase.pjy;
        // The shift doubles the character count into bytes: a length of 5 reads 10 bytes.
        int byteCount = nameLength << 1;
        char[] nameChars = Encoding.Unicode.GetChars(data, offset, byteCount);
        offset += byteCount;
        string familyName = new string(nameChars);
        return new Font(familyName, emSize, style, unit);
    }

    /// <summary>
    /// Reads the fields in fixed record order, skipping a value after the flags and a 12-byte block
    /// after the hotkey prefix, then the tab stop and character range arrays whose counts come
    /// before them.
    /// </summary>
    private StringFormat ReadStringFormat(byte[] data, ref int offset)
    {
        if (data == null)
        {
            throw new ArgumentNullException(PdfNamedAction.b("", 5));
        }

        offset += EmfPlayerBase.pjy;
        int size = EmfPlayerBase.pjy;
        StringFormatFlags formatFlags = (StringFormatFlags)BitConverter.ToInt32(data, offset);
        offset += size;
        StringFormat result = new StringFormat(formatFlags);
        offset += size;

        result.Alignment = (StringAlignment)BitConverter.ToInt32(data, offset);
        offset += size;
        result.LineAlignment = (StringAlignment)BitConverter.ToInt32(data, offset);
        offset += size;
        StringDigitSubstitute digitSubstitution = (StringDigitSubstitute)BitConverter.ToInt32(data, offset);
        offset += size;
        // Only the low 16 bits are kept as the language id for digit substitution.
        int langID = BitConverter.ToInt32(data, offset) & 0xFFFF;
        offset += size;
        result.SetDigitSubstitution(langID, digitSubstitution);

        float firstTabOffset = BitConverter.ToSingle(data, offset);
        offset += EmfPlayerBase.pka;
        result.HotkeyPrefix = (HotkeyPrefix)BitConverter.ToInt32(data, offset);
        offset += size;
        offset += 12;
        result.Trimming = (StringTrimming)BitConverter.ToInt32(data, offset);
        offset += size;

        int tabCount = BitConverter.ToInt32(data, offset);
        offset += size;
        int rangeCount = BitConverter.ToInt32(data, offset);
        offset += size;

        // Tab stops are applied only when present, with the first tab offset read earlier in the
        // record.
        if (tabCount > 0)
        {
            CheckAvailable(data, offset, tabCount, EmfPlayerBase.pka);
            float[] tabStops = new float[tabCount];
            for (int i = 0; i < tabCount; i++)
            {
                tabStops[i] = BitConverter.ToSingle(data, offset);
                offset += EmfPlayerBase.pka;
            }
            result.SetTabStops(firstTabOffset, tabStops);
        }

        if (rangeCount > 0)
        {
            CheckAvailable(data, offset, rangeCount, EmfPlayerBase.pjy * 2);
            CharacterRange[] ranges = new CharacterRange[rangeCount];
            for (int i = 0; i < rangeCount; i++)
            {
                int firstCharacterPosition = BitConverter.ToInt32(data, offset);
                offset += EmfPlayerBase.pjy;
                int length = BitConverter.ToInt32(data, offset);
                offset += EmfPlayerBase.pjy;
                // The second value is treated as an end position: a pair (2, 7) becomes
                // CharacterRange(2, 5).
                ranges[i] = new CharacterRange(firstCharacterPosition, length - firstCharacterPosition);
            }
            result.SetMeasurableCharacterRanges(ranges);
        }

        return result;
    }

    #endregion

    #region Brushes

    /// <summary>
    /// Skips a 32-bit value, reads the brush type and dispatches; an unknown type returns null.
    /// </summary>
    private Brush ReadBrushObject(byte[] data, ref int offset)
    {
        offset += EmfPlayerBase.pjy;
        Metafiles.BrushType brushType = (Metafiles.BrushType)BitConverter.ToInt32(data, offset);
        offset += EmfPlayerBase.pjy;
        Brush result = null;
        switch (brushType)
        {
            case Metafiles.BrushType.SolidBrush:
                Color color = ReadColor(data, ref offset);
                result = new SolidBrush(color);
                break;
            case Metafiles.BrushType.HatchBrush:
                result = ReadHatchBrush(data, ref offset);
                break;
            case Metafiles.BrushType.TextureBrush:
                result = ReadTextureBrush(data, ref offset);
                break;
            case Metafiles.BrushType.PathGradientBrush:
                result = ReadPathGradientBrush(data, ref offset);
                break;
            case Metafiles.BrushType.LienarGradientBrush:
                result = ReadLinearGradientBrush(data, ref offset);
                break;
        }
        return result;
    }

    /// <summary>
    /// A 32-bit hatch style followed by foreground and background colours.
    /// </summary>
    private Brush ReadHatchBrush(byte[] data, ref int offset)
    {
        if (data == null)
        {
            throw new ArgumentNullException(PdfNamedAction.b("", 0));
        }

        int size = EmfPlayerBase.pjy;
        HatchStyle hatchStyle = (HatchStyle)BitConverter.ToInt32(data, offset);
        offset += size;
        Color foreColor = ReadColor(data, ref offset);
        Color backColor = ReadColor(data, ref offset);
        return new HatchBrush(hatchStyle, foreColor, backColor);
    }

    /// <summary>
    /// Reads flags, wrap mode, bounding rectangle and four colours, then the optional transform,
    /// blend and colour blend in that order as the flag bits 2, 8 and 4 show; bit 128 turns on
    /// gamma correction.
    /// </summary>
    private Brush ReadLinearGradientBrush(byte[] data, ref int offset)
    {
        if (data == null)
        {
            throw new ArgumentNullException(PdfNamedAction.b("", 2));
        }

        int colorCount = 4;
        Metafiles.GradientBrushFlags brushFlags = ReadGradientFlags(data, ref offset);
        WrapMode wrapMode = ReadWrapMode(data, ref offset);
        int size = EmfPlayerBase.pka;
        RectangleF boundingRect = ReadRectangleF(data, ref offset, size);
        Color[] colors = new Color[colorCount];
        for (int i = 0; i < colorCount; i++)
        {
            colors[i] = ReadColor(data, ref offset);
        }

        // All four colours are read to move past their bytes, but only the first two seed the
        // brush, at angle 0.
        LinearGradientBrush result = new LinearGradientBrush(boundingRect, colors[0], colors[1], 0f);
        // The default blend is replaced by an empty Blend before the optional blend is read.
        result.Blend = new Blend();
        result.WrapMode = wrapMode;

        if (((int)brushFlags & 2) > 0)
        {
            result.Transform = ReadMatrix(data, ref offset, size);
        }

        if (((int)brushFlags & 8) > 0)
        {
            float[] positions;
            float[] factors;
            offset = ReadBlend(data, offset, EmfPlayerBase.pka, out positions, out factors);
            Blend blend = new Blend();
            blend.Factors = factors;
            blend.Positions = positions;
            result.Blend = blend;
        }

        // The colour blend is read only if bytes remain after the earlier parts.
        if (((int)brushFlags & 4) > 0 && offset < data.Length)
        {
            result.InterpolationColors = ReadColorBlend(data, ref offset, EmfPlayerBase.pka);
        }

        result.GammaCorrection = ((int)brushFlags & 128) > 0;
        return result;
    }

    /// <summary>
    /// Reads flags, wrap mode, centre colour and point, the surround colours, and the boundary
    /// path, then applies the optional matrix, blend, colour blend and focus scales in the order
    /// the flags are tested.
    /// </summary>
    private Brush ReadPathGradientBrush(byte[] data, ref int offset)
    {
        if (data == null)
        {
            throw new ArgumentNullException(PdfNamedAction.b("", 2));
        }

        Metafiles.GradientBrushFlags brushFlags = ReadGradientFlags(data, ref offset);
        WrapMode wrapMode = ReadWrapMode(data, ref offset);
        Color centerColor = ReadColor(data, ref offset);
        PointF centerPoint = ReadPoint(data, ref offset, EmfPlayerBase.pka);

        int colorsCount = BitConverter.ToInt32(data, offset);
        offset += EmfPlayerBase.pjy;
        // Each surround colour is four bytes; the count is checked against the remaining data
        // before allocation.
        CheckAvailable(data, offset, colorsCount, 4);
        Color[] surroundColors = new Color[colorsCount];
        for (int i = 0; i < colorsCount; i++)
        {
            surroundColors[i] = ReadColor(data, ref offset);
        }

        // A 32-bit value before the boundary path is skipped.
        BitConverter.ToInt32(data, offset);
        offset += EmfPlayerBase.pjy;
        GraphicsPath gpath = ReadPath(data, ref offset);

        // Only the boundary path's points are used; its types and fill mode do not reach the
        // brush.
        PathGradientBrush result = new PathGradientBrush(gpath.PathPoints, wrapMode);
        result.CenterColor = centerColor;
        result.CenterPoint = centerPoint;
        result.SurroundColors = surroundColors;
        result.Blend = new Blend();

        if ((brushFlags & Metafiles.GradientBrushFlags.Matrix) != 0)
        {
            result.Transform = ReadMatrix(data, ref offset, EmfPlayerBase.pka);
        }

        if ((brushFlags & Metafiles.GradientBrushFlags.Blend) != 0)
        {
            float[] positions;
            float[] factors;
            offset = ReadBlend(data, offset, EmfPlayerBase.pka, out positions, out factors);
            Blend blend = new Blend();
            blend.Factors = factors;
            blend.Positions = positions;
            result.Blend = blend;
        }

        if ((brushFlags & Metafiles.GradientBrushFlags.ColorBlend) != 0)
        {
            result.InterpolationColors = ReadColorBlend(data, ref offset, EmfPlayerBase.pka);
        }

        if ((brushFlags & Metafiles.GradientBrushFlags.FocusScales) != 0)
        {
            // One 32-bit value is skipped before the focus scale pair.
            offset += EmfPlayerBase.pjy;
            result.FocusScales = ReadPoint(data, ref offset, EmfPlayerBase.pka);
        }

        return result;
    }

    /// <summary>
    /// Flag bit 2 says a transform matrix follows the wrap mode; the texture image comes after it.
    /// </summary>
    private Brush ReadTextureBrush(byte[] data, ref int offset)
    {
        int brushFlags = BitConverter.ToInt32(data, offset);
        offset += EmfPlayerBase.pjy;
        bool hasMatrix = (brushFlags & 2) != 0;
        WrapMode wrap = ReadWrapMode(data, ref offset);
        Matrix matrix = null;
        if (hasMatrix)
        {
            matrix = ReadMatrix(data, ref offset, EmfPlayerBase.pka);
        }

        Image image = ReadImage(data, ref offset);
        TextureBrush result = new TextureBrush(image, wrap);
        if (hasMatrix)
        {
            result.Transform = matrix;
        }
        return result;
    }

    private WrapMode ReadWrapMode(byte[] data, ref int offset)
    {
        int value = BitConverter.ToInt32(data, offset);
        offset += EmfPlayerBase.pjy;
        return (WrapMode)value;
    }

    private Metafiles.GradientBrushFlags ReadGradientFlags(byte[] data, ref int offset)
    {
        int brushFlags = BitConverter.ToInt32(data, offset);
        offset += EmfPlayerBase.pjy;
        return (Metafiles.GradientBrushFlags)brushFlags;
    }

    /// <summary>
    /// Reads a count, then count positions, then count factors, and sorts both arrays by position.
    /// Unlike most readers here it returns the new offset instead of updating a ref argument.
    /// </summary>
    private int ReadBlend(byte[] data, int offset, int size, out float[] positions, out float[] factors)
    {
        int position = offset;
        int count = BitConverter.ToInt32(data, position);
        position += EmfPlayerBase.pjy;
        // Each entry is two pka-sized floats, one position and one factor.
        CheckAvailable(data, position, count, EmfPlayerBase.pka * 2);
        positions = new float[count];
        factors = new float[count];
        for (int i = 0; i < count; i++)
        {
            positions[i] = __n4a44dc15364204a80fe80e90(data, position, EmfPlayerBase.pka);
            position += EmfPlayerBase.pka;
        }
        for (int i = 0; i < count; i++)
        {
            factors[i] = __n4a44dc15364204a80fe80e90(data, position, EmfPlayerBase.pka);
            position += EmfPlayerBase.pka;
        }
        // Sorting keeps pairs together: positions [1, 0] with factors [0.2, 0.8] become [0, 1] and
        // [0.8, 0.2].
        Array.Sort<float, float>(positions, factors);
        return position;
    }

    /// <summary>
    /// Reads a count, then count positions, then count four-byte colours, and sorts the colours by
    /// position.
    /// </summary>
    private ColorBlend ReadColorBlend(byte[] data, ref int offset, int size)
    {
        int count = BitConverter.ToInt32(data, offset);
        offset += EmfPlayerBase.pjy;
        // Each entry is one float of the given size plus one four-byte colour.
        CheckAvailable(data, offset, count, size + 4);
        float[] positions = new float[count];
        for (int i = 0; i < count; i++)
        {
            positions[i] = __n4a44dc15364204a80fe80e90(data, offset, size);
            offset += size;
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
    /// Flag bit 0x8000 means the brush is an inline colour, and a new SolidBrush is built from the
    /// next four bytes; otherwise the next 32 bits are a brush id given to Objects.vcc.
    /// </summary>
    private Brush ReadBrush(byte[] data, ref int offset, int flags)
    {
        if (IsColorInline(flags))
        {
            Color color = ReadColor(data, ref offset);
            return new SolidBrush(color);
        }

        int brushObjectIndex = BitConverter.ToInt32(data, offset);
        offset += EmfPlayerBase.pjy;
        return Objects.vcc(brushObjectIndex);
    }

    /// <summary>
    /// Same as the overload above, but isSolid reports that a new brush was created here, so the
    /// caller knows to dispose it.
    /// </summary>
    private Brush ReadBrush(byte[] data, ref int offset, int flags, out bool isSolid)
    {
        if (IsColorInline(flags))
        {
            Color color = ReadColor(data, ref offset);
            isSolid = true;
            return new SolidBrush(color);
        }

        int brushObjectIndex = BitConverter.ToInt32(data, offset);
        offset += EmfPlayerBase.pjy;
        isSolid = false;
        return Objects.vcc(brushObjectIndex);
    }

    #endregion

    #region Transforms

    /// <summary>
    /// Six pka-sized floats form the new world matrix.
    /// </summary>
    private void SetWorldTransform(byte[] data)
    {
        int offset = 0;
        int size = EmfPlayerBase.pka;
        Matrix m = ReadMatrix(data, ref offset, size);
        pkj().xbp(m);
    }

    private void ResetWorldTransform(byte[] data)
    {
        if (data == null)
        {
            throw new ArgumentNullException("data");
        }
        pkj().xcm();
    }

    /// <summary>
    /// The matrix combines with the current transform in the order chosen by flag bit 0x2000.
    /// </summary>
    private void MultiplyWorldTransform(byte[] data, int flags)
    {
        if (data == null)
        {
            throw new ArgumentNullException(PdfNamedAction.b("", 11));
        }

        int offset = 0;
        int size = EmfPlayerBase.pka;
        Matrix m = ReadMatrix(data, ref offset, size);
        MatrixOrder order = GetMatrixOrder(flags);
        pkj().xbl(m, order);
    }

    /// <summary>
    /// Two floats give dx and dy; flag bit 0x2000 chooses append or prepend.
    /// </summary>
    private void TranslateWorldTransform(byte[] data, int flags)
    {
        if (data == null)
        {
            throw new ArgumentNullException(PdfNamedAction.b("", 4));
        }

        int offset = 0;
        int size = EmfPlayerBase.pka;
        float dx = __n4a44dc15364204a80fe80e90(data, offset, size);
        offset += size;
        float dy = __n4a44dc15364204a80fe80e90(data, offset, size);
        offset += size;
        MatrixOrder order = GetMatrixOrder(flags);
        pkj().xbl(dx, dy, order);
    }

    /// <summary>
    /// Two floats give the x and y scale; flag bit 0x2000 chooses append or prepend.
    /// </summary>
    private void ScaleWorldTransform(byte[] data, int flags)
    {
        if (data == null)
        {
            throw new ArgumentNullException(PdfNamedAction.b("", 0));
        }

        int offset = 0;
        int size = EmfPlayerBase.pka;
        float sx = __n4a44dc15364204a80fe80e90(data, offset, size);
        offset += size;
        float sy = __n4a44dc15364204a80fe80e90(data, offset, size);
        offset += size;
        MatrixOrder matrixOrder = GetMatrixOrder(flags);
        pkj().xbp(sx, sy, matrixOrder);
    }

    /// <summary>
    /// A single float gives the angle; flag bit 0x2000 chooses append or prepend.
    /// </summary>
    private void RotateWorldTransform(byte[] data, int flags)
    {
        if (data == null)
        {
            throw new ArgumentNullException(PdfNamedAction.b("", 2));
        }

        int offset = 0;
        int size = EmfPlayerBase.pka;
        float angle = __n4a44dc15364204a80fe80e90(data, offset, size);
        MatrixOrder order = GetMatrixOrder(flags);
        pkj().xbl(angle, order);
    }

    /// <summary>
    /// The flags value is the page unit and the first float is the page scale.
    /// </summary>
    private void SetPageTransform(byte[] data, int flags)
    {
        if (data == null)
        {
            throw new ArgumentNullException(PdfNamedAction.b("", 17));
        }

        GraphicsUnit unit = (GraphicsUnit)flags;
        float scale = BitConverter.ToSingle(data, 0);
        // A World unit leaves the context unchanged.
        if (unit == GraphicsUnit.World)
        {
            return;
        }

        GraphicsContext context = pkj();
        // Point is kept; every other unit is mapped to Pixel.
        context.xbp(unit == GraphicsUnit.Point ? GraphicsUnit.Point : GraphicsUnit.Pixel);
        // Example: a page scale of 2 with pkj().xbx() at 1.5 passes 3.
        pkj().xbl(pkj().xbx() * scale);
    }

    #endregion

    #region Clipping

    private void ResetClip(byte[] data)
    {
        if (data == null)
        {
            throw new ArgumentNullException(PdfNamedAction.b("", 14));
        }
        pkj().xcl();
    }

    /// <summary>
    /// Two pka-sized floats give the clip offset.
    /// </summary>
    private void OffsetClip(byte[] data)
    {
        if (data == null)
        {
            throw new ArgumentNullException(PdfNamedAction.b("", 1));
        }

        int offset = 0;
        int size = EmfPlayerBase.pka;
        float dx = __n4a44dc15364204a80fe80e90(data, offset, size);
        offset += size;
        float dy = __n4a44dc15364204a80fe80e90(data, offset, size);
        offset += size;
        pkj().xbl(dx, dy);
    }

    private void SetClipPath(byte[] data, int flags)
    {
        if (data == null)
        {
            throw new ArgumentNullException(PdfNamedAction.b("", 15));
        }

        // The combine mode is taken from the second flag byte and the path id from the low byte.
        CombineMode combineMode = GetCombineMode(flags);
        using (GraphicsPath path = Objects.vcd(GetObjectId(flags)) as GraphicsPath)
        {
            if (path != null)
            {
                pkj().xbl(path, combineMode);
            }
        }
    }

    /// <summary>
    /// One rectangle of pka floats combined with the current clip by the mode in the second flag
    /// byte.
    /// </summary>
    private void SetClipRect(byte[] data, int flags)
    {
        if (data == null)
        {
            throw new ArgumentNullException(PdfNamedAction.b("", 16));
        }

        int offset = 0;
        int size = EmfPlayerBase.pka;
        RectangleF rectangle = ReadRectangleF(data, ref offset, size);
        CombineMode combineMode = GetCombineMode(flags);
        pkj().xbl(rectangle, combineMode);
    }

    private void SetClipRegion(byte[] data, int flags)
    {
        if (data == null)
        {
            throw new ArgumentNullException(PdfNamedAction.b("", 4));
        }

        CombineMode combineMode = GetCombineMode(flags);
        Region region = Objects.vcd(GetObjectId(flags)) as Region;
        // A region that does not resolve, or is empty when tested against the Graphics from
        // Objects.vcb(), is ignored.
        if (region == null || region.IsEmpty(Objects.vcb()))
        {
            return;
        }
        pkj().xbl(region, combineMode);
    }

    #endregion

    #region Rendering settings

    private void SetAntiAliasMode(byte[] data, int flags)
    {
        if (data == null)
        {
            throw new ArgumentNullException(PdfNamedAction.b("", 5));
        }
    }

    /// <summary>
    /// The whole flags value is cast to TextRenderingHint and set on the object from pkj().xbu().
    /// </summary>
    private void SetTextRenderingHint(int flags)
    {
        TextRenderingHint renderingHint = (TextRenderingHint)flags;
        pkj().xbu().TextRenderingHint = renderingHint;
    }

    private void SetTextContrast(int flags)
    {
    }

    private void SetInterpolationMode(byte[] data, int flags)
    {
    }

    private void SetPixelOffsetMode(byte[] data, int flags)
    {
    }

    private void SetCompositingMode(byte[] data, int flags)
    {
    }

    private void SetCompositingQuality(byte[] data, int flags)
    {
    }

    /// <summary>
    /// Two 32-bit integers give the rendering origin.
    /// </summary>
    private void SetRenderingOrigin(byte[] data)
    {
        if (data == null)
        {
            throw new ArgumentNullException(PdfNamedAction.b("", 4));
        }

        int offset = 0;
        int size = EmfPlayerBase.pjy;
        int x = BitConverter.ToInt32(data, offset);
        offset += size;
        int y = BitConverter.ToInt32(data, offset);
        pkj().xbl(new Point(x, y));
    }

    #endregion

    #region .Net alike methods

    /// <summary>
    /// Measures the text in points on a 96 DPI 1x1 bitmap, using a single character range over the
    /// whole string; null or empty text gives SizeF.Empty.
    /// </summary>
    internal SizeF MeasureText(string text, Font font, StringFormat format)
    {
        if (text == null || text.Length == 0)
        {
            return SizeF.Empty;
        }

        bool ownsFormat = false;
        CharacterRange[] ranges = new CharacterRange[] { new CharacterRange(0, text.Length) };
        RectangleF size = new RectangleF();
        // With no format given, a generic typographic one is created here and disposed at the end;
        // a caller's format keeps its other settings but gets its measurable ranges replaced.
        if (format == null)
        {
            ownsFormat = true;
            format = GetGenericTypographicStringFormat();
        }
        format.SetMeasurableCharacterRanges(ranges);

        using (Bitmap image = new Bitmap(1, 1))
        {
            image.SetResolution(96f, 96f);
            using (Graphics graphics = Graphics.FromImage(image))
            {
                graphics.PageUnit = GraphicsUnit.Point;
                // An int.MaxValue layout rectangle keeps the text from wrapping or clipping while
                // it is measured.
                Region[] regions = graphics.MeasureCharacterRanges(text, font, new Rectangle(0, 0, int.MaxValue, int.MaxValue), format);
                size = regions[0].GetBounds(graphics);
                // The left offset of the bounds is added twice to the width: bounds starting at X
                // 1.5 with width 40 report a width of 43.
                size.Width += 2f * size.X;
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
        return size.Size;
    }

    /// <summary>
    /// Return StringFormat object using the GenericTypographic style.
    /// </summary>
    /// <returns>StringFormat with the GenericTypographic style.</returns>
    private StringFormat GetGenericTypographicStringFormat()
    {
        // A copy is made so the shared GenericTypographic instance is not changed; trailing spaces
        // count and clipping is off.
        StringFormat format = new StringFormat(StringFormat.GenericTypographic);
        format.FormatFlags |= StringFormatFlags.MeasureTrailingSpaces;
        format.FormatFlags |= StringFormatFlags.NoClip;
        format.Trimming = StringTrimming.Word;
        return format;
    }

    private void AdjustBaseline(Font oldFont, Font newFont, ref RectangleF rectangle)
    {
        LanvoDex.Graphics.PdfFontBase oldfont = new LanvoDex.Graphics.PdfTrueTypeFont(oldFont);
        LanvoDex.Graphics.PdfFontBase font = new LanvoDex.Graphics.PdfTrueTypeFont(newFont);

        // Y moves by the old font's Height scaled by its Metrics.xdj/Metrics.xds ratio minus the
        // same product for the new font: 12 × 0.8 against 12 × 0.75 moves the rectangle down by
        // 0.6.
        rectangle.Y += oldfont.Height * (oldfont.Metrics.xdj / oldfont.Metrics.xds) - font.Height * (font.Metrics.xdj / font.Metrics.xds);
        oldfont = null;
        font = null;
    }

    #endregion

    #region Readers

    private int GetObjectId(int flags)
    {
        // Example: flags 0x8203 give id 3.
        return flags & 0xFF;
    }

    private bool IsColorInline(int flags)
    {
        // Bit 0x8000 marks an inline colour: flags 0x8203 give true.
        return (flags & 0x8000) > 0;
    }

    private int GetPointSize(int flags)
    {
        // Bit 0x4000 selects the compressed point size EmfPlayerBase.pjz; otherwise points use the
        // float size EmfPlayerBase.pka.
        if ((flags & 0x4000) != 0)
        {
            return EmfPlayerBase.pjz;
        }
        return EmfPlayerBase.pka;
    }

    private FillMode GetFillMode(int flags)
    {
        // Bit 0x2000 selects Winding, otherwise Alternate; the same bit means Append in
        // GetMatrixOrder.
        if ((flags & 0x2000) != 0)
        {
            return FillMode.Winding;
        }
        return FillMode.Alternate;
    }

    private CombineMode GetCombineMode(int flags)
    {
        // The second byte of the flags: flags 0x0105 give 1, CombineMode.Intersect.
        return (CombineMode)((flags >> 8) & 0xFF);
    }

    private MatrixOrder GetMatrixOrder(int flags)
    {
        if ((flags & 0x2000) != 0)
        {
            return MatrixOrder.Append;
        }
        return MatrixOrder.Prepend;
    }

    private int PeekInt32(byte[] data, ref int offset)
    {
        // The offset is taken by ref but never moved, so the caller's position is unchanged.
        return BitConverter.ToInt32(data, offset);
    }

    private Color ReadColor(byte[] data, ref int offset)
    {
        if (data == null)
        {
            throw new ArgumentNullException(PdfNamedAction.b("", 17));
        }

        // Bytes are stored blue, green, red, alpha: 0x10, 0x20, 0x30, 0xFF give A 255, R 0x30, G
        // 0x20, B 0x10.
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
    /// Four 32-bit integers in x, y, width, height order.
    /// </summary>
    private Rectangle ReadRectangle(byte[] bytes, ref int offset)
    {
        int size = EmfPlayerBase.pjy;
        int xpos = BitConverter.ToInt32(bytes, offset);
        offset += size;
        int ypos = BitConverter.ToInt32(bytes, offset);
        offset += size;
        int rectWidth = BitConverter.ToInt32(bytes, offset);
        offset += size;
        int rectHeight = BitConverter.ToInt32(bytes, offset);
        offset += size;
        return new Rectangle(xpos, ypos, rectWidth, rectHeight);
    }

    /// <summary>
    /// Four values of the given size in x, y, width, height order.
    /// </summary>
    private RectangleF ReadRectangleF(byte[] data, ref int offset, int size)
    {
        if (data == null)
        {
            throw new ArgumentNullException(PdfNamedAction.b("", 1));
        }

        float x = __n4a44dc15364204a80fe80e90(data, offset, size);
        offset += size;
        float y = __n4a44dc15364204a80fe80e90(data, offset, size);
        offset += size;
        float rectWidth = __n4a44dc15364204a80fe80e90(data, offset, size);
        offset += size;
        float rectHeight = __n4a44dc15364204a80fe80e90(data, offset, size);
        offset += size;
        return new RectangleF(x, y, rectWidth, rectHeight);
    }

    private PointF ReadPoint(byte[] data, ref int offset, int size)
    {
        float x = __n4a44dc15364204a80fe80e90(data, offset, size);
        offset += size;
        float y = __n4a44dc15364204a80fe80e90(data, offset, size);
        offset += size;
        return new PointF(x, y);
    }

    private PointF[] ReadPoints(byte[] data, ref int offset, int count, int size)
    {
        // Each point is two values of the given size; the check runs before allocation so a bad
        // count throws instead.
        CheckAvailable(data, offset, count, size * 2);
        PointF[] points = new PointF[count];
        for (int i = 0; i < count; i++)
        {
            points[i] = ReadPoint(data, ref offset, size);
        }
        return points;
    }

    private Matrix ReadMatrix(byte[] data, ref int offset, int size)
    {
        if (data == null)
        {
            throw new ArgumentNullException(PdfNamedAction.b("", 7));
        }

        float[] elements = new float[6];
        for (int i = 0; i < elements.Length; i++)
        {
            elements[i] = __n4a44dc15364204a80fe80e90(data, offset, size);
            offset += size;
        }
        // Elements map in order to m11, m12, m21, m22, dx and dy.
        return new Matrix(elements[0], elements[1], elements[2], elements[3], elements[4], elements[5]);
    }

    /// <summary>
    /// A 32-bit count followed by that many floats of the given size.
    /// </summary>
    private float[] ReadFloats(byte[] data, ref int offset, int size)
    {
        if (data == null)
        {
            throw new ArgumentNullException(PdfNamedAction.b("", 15));
        }

        int count = BitConverter.ToInt32(data, offset);
        offset += EmfPlayerBase.pjy;
        CheckAvailable(data, offset, count, size);
        float[] values = new float[count];
        for (int i = 0; i < count; i++)
        {
            values[i] = __n4a44dc15364204a80fe80e90(data, offset, size);
            offset += size;
        }
        return values;
    }

    private void CheckAvailable(byte[] data, int offset, int count, int itemSize)
    {
        // The product is computed as a long so large counts cannot wrap: 0x40000000 items of 8
        // bytes is far more than any array holds and throws rather than overflowing to a small
        // number.
        if (count < 0 || offset < 0 || offset > data.Length || (long)count * itemSize > data.Length - offset)
        {
            throw new ArgumentOutOfRangeException("count");
        }
    }

    private bool IsValidRectangle(RectangleF rectangle)
    {
        // Only NaN is rejected; infinite or negative values pass.
        return !float.IsNaN(rectangle.X)
            && !float.IsNaN(rectangle.Y)
            && !float.IsNaN(rectangle.Width)
            && !float.IsNaN(rectangle.Height);
    }

    private bool ContainsDevanagari(string text)
    {
        foreach (char ch in text)
        {
            // U+0900 to U+097F is the Devanagari Unicode block.
            if (ch >= 0x0900 && ch <= 0x097F)
            {
                return true;
            }
        }
        return false;
    }

    private MemoryStream ToImageStream(Image image)
    {
        // Null images, non-bitmaps and PNG bitmaps are not re-encoded.
        if (image == null || !(image is Bitmap) || image.RawFormat.Equals(ImageFormat.Png))
        {
            return null;
        }

        MemoryStream stream = new MemoryStream();
        // Quality 100 is the only encoder parameter.
        EncoderParameter quality = new EncoderParameter(System.Drawing.Imaging.Encoder.Quality, (byte)100);
        EncoderParameters parameters = new EncoderParameters(1);
        parameters.Param[0] = quality;
        ImageCodecInfo encoder = null;
        foreach (ImageCodecInfo codec in ImageCodecInfo.GetImageEncoders())
        {
            // The encoder is chosen by MIME type; if none matches, no stream is produced.
            if (codec.MimeType == PdfNamedAction.b("", 18))
            {
                encoder = codec;
                break;
            }
        }

        if (encoder == null)
        {
            stream.Dispose();
            return null;
        }

        try
        {
            try
            {
                // A failed save disposes the stream and returns null, so the caller draws the
                // original image; the quality parameter is disposed in both cases.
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
            quality.Dispose();
        }
        return stream;
    }

    #endregion
}

/*
 * Plays back an EMF+ metafile one record at a time and forwards each record as calls on the object
 * returned by oha(). GetEnumerateProc hands CallBack to GDI+ enumeration. CallBack copies each
 * record's bytes into a managed buffer, lets PlayGdiRecord forward plain EMF records while GDI
 * mode is active, and then dispatches on the record type to a handler that parses the bytes with
 * the Read* helpers. Object records build pens, brushes, paths, regions, images, fonts and string
 * formats and store them in the lazily created GraphicsCache under the slot in the low byte of the
 * flags. Drawing records look objects up by that slot, so an Object record must come before any
 * record that uses its slot. Save and container records store states under keys that Restore and
 * EndContainer later read back, and customEndCapPath and isFirstFill carry state from one record
 * to the next.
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

internal partial class MetafileRenderer2 : MetafileRenderer
{
    #region Props
    /// <summary>
    /// Holds objects built from Object records, keyed by slot, plus saved states and containers as
    /// secondary items keyed by state id; created on first access through Stack and released in
    /// Dispose3.
    /// </summary>
    private GraphicsCache stack;
    /// <summary>
    /// Both unit converters are built from the size given to either constructor.
    /// </summary>
    private LanvoDex.Graphics.PdfUnitConvertor width;
    private LanvoDex.Graphics.PdfUnitConvertor height;
    /// <summary>
    /// Set only by the first constructor; the second leaves the enum default, MetafileType.Invalid,
    /// which PlayGdiRecord treats like any type other than EmfPlusDual.
    /// </summary>
    private MetafileType metafileType;
    /// <summary>
    /// True between a GetDC record in a metafile that is not EmfPlusDual and the first record that
    /// follows it outside the EMF record range.
    /// </summary>
    private bool isPlayingGdiRecords;
    /// <summary>
    /// Outline of the custom end cap from the most recently read pen. ReadPen clears it at the
    /// start of every pen, so it always belongs to the last pen defined, not necessarily to the pen
    /// a curve uses; DrawCurve passes its points along with the curve.
    /// </summary>
    private GraphicsPath customEndCapPath;
    /// <summary>
    /// Starts true and is cleared only inside FillRects, when a fill has a non-solid brush or a
    /// colour channel equal to 255.
    /// </summary>
    private bool isFirstFill;

    public override MetafileType MetafileType
    {
        get
        {
            return metafileType;
        }
    }

    /// <summary>
    /// Lazily creates the cache, so handlers can use Stack without a null check; after Dispose3
    /// sets the field to null, the next access builds a new empty cache.
    /// </summary>
    private GraphicsCache Stack
    {
        get
        {
            if (stack == null)
                stack = new GraphicsCache();
            return stack;
        }
    }
    #endregion

    public MetafileRenderer2(MetafileType type, SizeF size)
        : base(size)
    {
        // The first-fill rule in FillRects applies again to every new renderer.
        isFirstFill = true;
        metafileType = type;
        width = new LanvoDex.Graphics.PdfUnitConvertor(size.Width);
        height = new LanvoDex.Graphics.PdfUnitConvertor(size.Height);
    }

    public MetafileRenderer2(ErrorReporter2 graphics, SizeF size)
        : base(graphics)
    {
        // metafileType is not assigned here, so MetafileType reports the enum default for
        // renderers built this way.
        isFirstFill = true;
        width = new LanvoDex.Graphics.PdfUnitConvertor(size.Width);
        height = new LanvoDex.Graphics.PdfUnitConvertor(size.Height);
    }

    /// <summary>
    /// Clears resources and returns graphics object to inital state.
    /// </summary>
    public override void Dispose3()
    {
        // The base class is released first, and then the cache and the cap outline, each set to
        // null so that a second Dispose3 call skips them.
        base.Dispose3();
        if (stack != null)
        {
            stack.Dispose();
            stack = null;
        }
        if (customEndCapPath != null)
        {
            customEndCapPath.Dispose();
            customEndCapPath = null;
        }
    }

    protected override Graphics.EnumerateMetafileProc GetEnumerateProc()
    {
        // GDI+ calls this delegate once per record while the metafile is enumerated; every call
        // goes to CallBack.
        return new Graphics.EnumerateMetafileProc(CallBack);
    }

    /// <summary>
    /// Handles a single record. The flags word carries per-record options: the low byte is an
    /// object slot, bit 0x8000 marks an inline colour, bit 0x4000 selects the compact point size,
    /// and bit 0x2000 selects append order or the winding fill mode, depending on the record.
    /// </summary>
    private bool CallBack(EmfPlusRecordType emfPlusRecordType,
        int flags, int dataSize, IntPtr data,
        PlayRecordCallback callbackData)
    {
        int DefaultFormat = 7;
        string DefaultString = "";
        // The buffer has exactly dataSize bytes. When data is IntPtr.Zero nothing is copied, so
        // handlers receive a buffer of zeros and never a null one.
        byte[] buffer = new byte[dataSize];
        if (data != IntPtr.Zero)
            Marshal.Copy(data, buffer, 0, dataSize);
        // PlayGdiRecord runs before the switch for every record, so in GDI mode a record is
        // forwarded and then also dispatched below.
        PlayGdiRecord(emfPlusRecordType, flags, dataSize, data, callbackData);
        try
        {
            // Each case passes the copied buffer and, where the handler needs it, the flags word.
            // Handlers read fields at offsets measured from the start of the record data.
            switch (emfPlusRecordType)
            {
                case EmfPlusRecordType.EmfHeader:
                    ReadEmfHeader(buffer);
                    break;
                case EmfPlusRecordType.EmfEof:
                case EmfPlusRecordType.EndOfFile:
                    GetEndOfFile();
                    break;
                case EmfPlusRecordType.Header:
                    GetHeader(buffer, flags);
                    break;
                case EmfPlusRecordType.Object:
                    Objects(buffer, flags);
                    break;
                case EmfPlusRecordType.Clear:
                    Clear(buffer);
                    break;
                case EmfPlusRecordType.FillRects:
                    FillRects(buffer, flags);
                    break;
                case EmfPlusRecordType.DrawRects:
                    DrawRects(buffer, flags);
                    break;
                case EmfPlusRecordType.FillPolygon:
                    FillPolygon(buffer, flags);
                    break;
                case EmfPlusRecordType.DrawLines:
                    DrawLines(buffer, flags);
                    break;
                case EmfPlusRecordType.FillEllipse:
                    FillEllipse(buffer, flags);
                    break;
                case EmfPlusRecordType.DrawEllipse:
                    DrawEllipse(buffer, flags);
                    break;
                case EmfPlusRecordType.FillPie:
                    FillPie(buffer, flags);
                    break;
                case EmfPlusRecordType.DrawPie:
                    DrawPie(buffer, flags);
                    break;
                case EmfPlusRecordType.DrawArc:
                    DrawArc(buffer, flags);
                    break;
                case EmfPlusRecordType.FillRegion:
                    FillRegion(buffer, flags);
                    break;
                case EmfPlusRecordType.FillPath:
                    FillPath(buffer, flags);
                    break;
                case EmfPlusRecordType.DrawPath:
                    DrawPath(buffer, flags);
                    break;
                case EmfPlusRecordType.FillClosedCurve:
                    FillClosedCurve(buffer, flags);
                    break;
                case EmfPlusRecordType.DrawClosedCurve:
                    DrawClosedCurve(buffer, flags);
                    break;
                case EmfPlusRecordType.DrawCurve:
                    DrawCurve(buffer, flags);
                    break;
                case EmfPlusRecordType.DrawBeziers:
                    DrawBeziers(buffer, flags);
                    break;
                case EmfPlusRecordType.DrawImage:
                    DrawImage(buffer, flags);
                    break;
                case EmfPlusRecordType.DrawImagePoints:
                    DrawImagePoints(buffer, flags);
                    break;
                case EmfPlusRecordType.DrawString:
                    DrawString(buffer, flags);
                    break;
                case EmfPlusRecordType.SetRenderingOrigin:
                    SetRenderingOrigin(buffer);
                    break;
                case EmfPlusRecordType.SetAntiAliasMode:
                    SetAntiAliasMode(buffer, flags);
                    break;
                case EmfPlusRecordType.SetTextRenderingHint:
                    SetTextRenderingHint(flags);
                    break;
                case EmfPlusRecordType.SetTextContrast:
                    SetTextContrast(flags);
                    break;
                case EmfPlusRecordType.SetInterpolationMode:
                    SetInterpolationMode(buffer, flags);
                    break;
                case EmfPlusRecordType.SetPixelOffsetMode:
                    SetPixelOffsetMode(buffer, flags);
                    break;
                case EmfPlusRecordType.SetCompositingMode:
                    SetCompositingMode(buffer, flags);
                    break;
                case EmfPlusRecordType.SetCompositingQuality:
                    SetCompositingQuality(buffer, flags);
                    break;
                case EmfPlusRecordType.Save:
                    Save(buffer);
                    break;
                case EmfPlusRecordType.Restore:
                    Restore(buffer);
                    break;
                case EmfPlusRecordType.BeginContainer:
                    BeginContainer(buffer, flags);
                    break;
                case EmfPlusRecordType.BeginContainerNoParams:
                    BeginContainerNoParams(buffer);
                    break;
                case EmfPlusRecordType.EndContainer:
                    EndContainer(buffer);
                    break;
                case EmfPlusRecordType.SetWorldTransform:
                    SetWorldTransform(buffer);
                    break;
                case EmfPlusRecordType.ResetWorldTransform:
                    ResetWorldTransform(buffer);
                    break;
                case EmfPlusRecordType.MultiplyWorldTransform:
                    MultiplyWorldTransform(buffer, flags);
                    break;
                case EmfPlusRecordType.TranslateWorldTransform:
                    TranslateWorldTransform(buffer, flags);
                    break;
                case EmfPlusRecordType.ScaleWorldTransform:
                    ScaleWorldTransform(buffer, flags);
                    break;
                case EmfPlusRecordType.RotateWorldTransform:
                    RotateWorldTransform(buffer, flags);
                    break;
                case EmfPlusRecordType.SetPageTransform:
                    // The page transform is applied only while oha().uwv() returns false;
                    // oha().uwj(true) is called before SetPageTransform, and no other case in this
                    // switch calls it.
                    if (!oha().uwv())
                    {
                        oha().uwj(true);
                        SetPageTransform(buffer, flags);
                    }
                    break;
                case EmfPlusRecordType.ResetClip:
                    ResetClip(buffer);
                    break;
                case EmfPlusRecordType.SetClipRect:
                    SetClipRect(buffer, flags);
                    break;
                case EmfPlusRecordType.SetClipPath:
                    SetClipPath(buffer, flags);
                    break;
                case EmfPlusRecordType.SetClipRegion:
                    SetClipRegion(buffer, flags);
                    break;
                case EmfPlusRecordType.OffsetClip:
                    OffsetClip(buffer);
                    break;
                case EmfPlusRecordType.DrawDriverString:
                    DrawDriverString(buffer, flags);
                    break;
                default:
                    // Types without a case go to the inherited handler, and when it returns false
                    // an exception is thrown with a message from PdfNamedAction.b.
                    if (!__n6b51d431df5d7f141cbececc(emfPlusRecordType, flags, dataSize, data, callbackData))
                        throw new Exception(PdfNamedAction.b(DefaultString, DefaultFormat));
                    break;
            }
        }
        catch
        {
        }
        // Any exception from a handler, including the throw above, is caught by the empty catch.
        // The rest of that record is dropped, and returning true keeps GDI+ enumerating the
        // following records.
        return true;
    }

    private void PlayGdiRecord(EmfPlusRecordType recordType, int flags, int dataSize, IntPtr data, PlayRecordCallback callbackData)
    {
        // A GetDC record switches on GDI mode only outside EmfPlusDual metafiles, and it is not
        // forwarded itself.
        if (recordType == EmfPlusRecordType.GetDC && MetafileType != MetafileType.EmfPlusDual)
        {
            isPlayingGdiRecords = true;
            return;
        }
        if (!isPlayingGdiRecords)
            return;
        // EmfPlusRecordType numbers the plain EMF records from 1 (EmfMin) to 122 (EmfMax). Those
        // records are forwarded, and the first record outside that range ends GDI mode without
        // being forwarded.
        bool isGdiRecord = (int)recordType >= 1 && (int)recordType <= 122;
        if (isGdiRecord)
            __n6b51d431df5d7f141cbececc(recordType, flags, dataSize, data, callbackData);
        else
            isPlayingGdiRecords = false;
    }

    private void GetHeader(byte[] buffer, int flags)
    {
        // The values from ohh() and ohf() are passed on only when they differ from
        // GraphicsUnit.Display and 1, so the header overrides nothing that is already at these
        // values.
        if (ohh() != GraphicsUnit.Display)
            oha().uwj(ohh());
        if (ohf() != 1f)
            oha().uwf(ohf());
    }

    private void ReadEmfHeader(byte[] buffer)
    {
        // The bounds are four integers at the start of the record, read by ReadRect.
        if (buffer == null)
            throw new ArgumentNullException(PdfNamedAction.b(String.Empty, 2));
        int offset = 0;
        Rectangle bounds = ReadRect(buffer, ref offset);
        PointF location = bounds.Location;
        // A non-zero origin widens the bounds by one unit each way and moves them to (0,0).
        // Example: bounds (10,20,100,50) become (0,0,101,51), and location stays (10,20).
        if (location != PointF.Empty)
        {
            bounds.Width += 1;
            bounds.Height += 1;
            bounds.Location = Point.Empty;
        }
        // When oha().uww() is true, the target size is the header bounds themselves and both
        // scales work out to 1.
        SizeF size = oha().uww() ? (SizeF)bounds.Size : oha().uwn().Size;
        // A scale is 1 when the target size equals the bounds size, and otherwise target divided
        // by bounds. The Y test adds location.Y first: with the example bounds and a target of 202
        // by 51, scaleX is 2 and scaleY is 51 / 51 = 1.
        float scaleX = size.Width == bounds.Width ? 1f : size.Width / bounds.Width;
        float scaleY = size.Height + location.Y == bounds.Height ? 1f : size.Height / bounds.Height;
        PointF origin = PointF.Empty;
        if (location != PointF.Empty)
            origin = new PointF(-location.X + 2f, -location.Y + 2f);
        // With a negative X or Y, neither origin nor scale is passed on.
        if (location.X >= 0f && location.Y >= 0f)
            oha().uwf(origin, new SizeF(scaleX, scaleY));
        // Called after the origin and scale are set, and only once the header has been parsed
        // without throwing.
        StartDrawing();
    }

    private void StartDrawing()
    {
        oha().uxj();
    }

    private void GetEndOfFile()
    {
        oha().uxk();
    }

    private void BeginContainer(byte[] buffer, int flags)
    {
        // When oha().uww() is true the container is neither created nor recorded, and EndContainer
        // returns early under the same condition, so the two stay paired.
        if (oha().uww())
            return;
        if (buffer == null)
            throw new ArgumentNullException(PdfNamedAction.b(String.Empty, 12));
        int offset = 0;
        int length = EmfRenderBase.ogr;
        RectangleF destRect = ReadRectF(buffer, ref offset, length);
        RectangleF srcRect = ReadRectF(buffer, ref offset, length);
        // The whole flags word is cast to GraphicsUnit, so the code assumes no other bits are set.
        GraphicsUnit unit = (GraphicsUnit)flags;
        GraphicsContainer container = oha().uwf(destRect, srcRect, unit);
        // The state key follows both rectangles. ReadInt32 does not advance offset, which is fine
        // here because it is the last field read.
        int stateKey = ReadInt32(buffer, ref offset);
        Stack.SetSecondaryItem(stateKey, container);
    }

    private void BeginContainerNoParams(byte[] buffer)
    {
        if (buffer == null)
            throw new ArgumentNullException(PdfNamedAction.b(String.Empty, 8));
        GraphicsContainer container = oha().uxe();
        int offset = 0;
        int stateKey = ReadInt32(buffer, ref offset);
        // Stored as a secondary item so that EndContainer can find it under the same key.
        Stack.SetSecondaryItem(stateKey, container);
    }

    private void Clear(byte[] buffer)
    {
        if (buffer == null)
            throw new ArgumentNullException(PdfNamedAction.b(String.Empty, 5));
        int offset = 0;
        // The colour takes four bytes in blue, green, red, alpha order; see ReadAARRGGBB.
        Color color = ReadAARRGGBB(buffer, ref offset);
        oha().uwf(color);
    }

    private void DrawArc(byte[] buffer, int flags)
    {
        if (buffer == null)
            throw new ArgumentNullException(PdfNamedAction.b(String.Empty, 10));
        // The pen slot is the low byte of flags; when that slot holds no Pen the record is
        // skipped.
        Pen pen = Stack.GetItem(GetObjectId(flags)) as Pen;
        if (pen == null)
            return;
        int Length = EmfRenderBase.ogr;
        int offset = 0;
        // Both angles are always read at the ogr width; only the rectangle after them depends on
        // the compact-point bit.
        float startAngle = ReadFloat(buffer, offset, Length);
        offset += Length;
        float SweepAngle = ReadFloat(buffer, offset, Length);
        offset += Length;
        Length = ReadPointSize(flags);
        RectangleF Rect = ReadRectF(buffer, ref offset, Length);
        oha().uwj(pen, Rect, startAngle, SweepAngle);
    }

    private void DrawBeziers(byte[] buffer, int flags)
    {
        if (buffer == null)
            throw new ArgumentNullException(PdfNamedAction.b(String.Empty, 12));
        Pen pen = Stack.GetItem(GetObjectId(flags)) as Pen;
        if (pen == null)
            return;
        int offset = 0;
        int length = EmfRenderBase.ogp;
        // The point count sits at offset 0 and is followed by the points. Their width comes from
        // bit 0x4000 of flags.
        int pointsLength = BitConverter.ToInt32(buffer, offset);
        offset += length;
        length = ReadPointSize(flags);
        PointF[] pointF = ReadPointFArray(buffer, ref offset, pointsLength, length);
        oha().uwl(pen, pointF);
    }

    private void DrawClosedCurve(byte[] buffer, int flags)
    {
        // The pen is not checked for null here, and the closed outline is always passed with
        // PdfFillMode.Winding.
        Pen pen = Stack.GetItem(GetObjectId(flags)) as Pen;
        int offset = 0;
        // The layout is tension, then point count, then points; tension and count each advance by
        // ogp.
        float tension = ReadFloat(buffer, offset, EmfRenderBase.ogp);
        offset += EmfRenderBase.ogp;
        int pointcount = BitConverter.ToInt32(buffer, offset);
        offset += EmfRenderBase.ogp;
        PointF[] points = ReadPointFArray(buffer, ref offset, pointcount, ReadPointSize(flags));
        LanvoDex.Graphics.PdfFillMode fillMode = LanvoDex.Graphics.PdfFillMode.Winding;
        oha().uwf(pen, points, tension, fillMode);
    }

    private void DrawCurve(byte[] buffer, int flags)
    {
        if (buffer == null)
            throw new ArgumentNullException(PdfNamedAction.b(String.Empty, 11));
        Pen pen = Stack.GetItem(GetObjectId(flags)) as Pen;
        int offset = 0;
        // The layout is tension, then segment offset, then a field that is skipped, then the
        // count, then the points.
        float tension = ReadFloat(buffer, offset, EmfRenderBase.ogp);
        offset += EmfRenderBase.ogp;
        float segmentOffset = ReadFloat(buffer, offset, EmfRenderBase.ogp);
        offset += EmfRenderBase.ogp;
        offset += EmfRenderBase.ogp;
        int pointsLength = BitConverter.ToInt32(buffer, offset);
        offset += EmfRenderBase.ogp;
        PointF[] ptl = ReadPointFArray(buffer, ref offset, pointsLength, ReadPointSize(flags));
        PointF[] capPoints = null;
        if (customEndCapPath != null)
            capPoints = customEndCapPath.PathPoints;
        // The segment offset is read as a float and truncated to an int. The points of the most
        // recent pen's custom end cap, or null, are passed with the curve.
        oha().uwf(pen, ptl, capPoints, (int)segmentOffset, 1, tension);
    }

    private void DrawEllipse(byte[] buffer, int flags)
    {
        if (buffer == null)
            throw new ArgumentNullException(PdfNamedAction.b(String.Empty, 18));
        Pen pen = Stack.GetItem(GetObjectId(flags)) as Pen;
        if (pen == null)
            return;
        int offset = 0;
        // Bit 0x4000 of flags chooses the width of the four rectangle values.
        int Psize = ReadPointSize(flags);
        RectangleF rect = ReadRectF(buffer, ref offset, Psize);
        oha().uwf(pen, rect);
    }

    private void DrawImage(byte[] buffer, int flags)
    {
        if (buffer == null)
            throw new ArgumentNullException(PdfNamedAction.b(String.Empty, 11));
        Image image = Stack.GetItem(GetObjectId(flags)) as Image;
        if (image == null)
            return;
        int offset = 0;
        // The first field is skipped. Then come the source unit, a source rectangle always at the
        // ogr width, and a destination rectangle whose width depends on the compact-point bit.
        int length = EmfRenderBase.ogp;
        offset += length;
        GraphicsUnit unit = (GraphicsUnit)BitConverter.ToInt32(buffer, offset);
        offset += length;
        length = EmfRenderBase.ogr;
        RectangleF SrcRect = ReadRectF(buffer, ref offset, length);
        length = ReadPointSize(flags);
        RectangleF Dest = ReadRectF(buffer, ref offset, length);
        // Non-PNG bitmaps are re-encoded through ToMemoryStream and the decoded copy is drawn and
        // then disposed. When ToMemoryStream returns null, the cached image is drawn as it is.
        MemoryStream ms = ToMemoryStream(image);
        if (ms == null)
        {
            oha().uwf(image, Dest, SrcRect, unit);
            return;
        }
        Image copy = Image.FromStream(ms);
        oha().uwf(copy, Dest, SrcRect, unit);
        copy.Dispose();
        ms.Dispose();
    }

    private void DrawImagePoints(byte[] buffer, int flags)
    {
        if (buffer == null)
            throw new ArgumentNullException(PdfNamedAction.b(String.Empty, 12));
        Image image = Stack.GetItem(GetObjectId(flags)) as Image;
        if (image == null)
            return;
        int offset = 0;
        int length = EmfRenderBase.ogp;
        int attributesId = BitConverter.ToInt32(buffer, offset);
        offset += length;
        // A negative attributes id means no ImageAttributes; any other id is looked up in the
        // cache, and a slot holding another type also yields null.
        ImageAttributes attributes = attributesId >= 0 ? Stack.GetItem(attributesId) as ImageAttributes : null;
        GraphicsUnit unit = (GraphicsUnit)BitConverter.ToInt32(buffer, offset);
        offset += length;
        length = EmfRenderBase.ogr;
        RectangleF srcRect = ReadRectF(buffer, ref offset, length);
        // The point count follows the source rectangle and gives the destination parallelogram;
        // the points use the compact-point bit.
        int count = BitConverter.ToInt32(buffer, offset);
        offset += length;
        length = ReadPointSize(flags);
        PointF[] points = ReadPointFArray(buffer, ref offset, count, length);
        // Re-encoded in the same way as in DrawImage; the copy and its stream are disposed after
        // drawing.
        MemoryStream ms = ToMemoryStream(image);
        if (ms == null)
        {
            oha().uwf(image, points, srcRect, unit, attributes);
            return;
        }
        Image copy = Image.FromStream(ms);
        oha().uwf(copy, points, srcRect, unit, attributes);
        copy.Dispose();
        ms.Dispose();
    }

    private void DrawLines(byte[] buffer, int flags)
    {
        if (buffer == null)
            throw new ArgumentNullException(PdfNamedAction.b(String.Empty, 13));
        Pen pen = Stack.GetItem(GetObjectId(flags)) as Pen;
        if (pen == null)
            return;
        int offset = 0;
        int length = EmfRenderBase.ogp;
        // The count is at offset 0 and the point width comes from the flags; the pen must exist or
        // the record is skipped.
        int pointsLength = BitConverter.ToInt32(buffer, offset);
        offset += length;
        length = ReadPointSize(flags);
        PointF[] ptl = ReadPointFArray(buffer, ref offset, pointsLength, length);
        oha().uwf(pen, ptl);
    }

    private void DrawPath(byte[] buffer, int flags)
    {
        if (buffer == null)
            throw new ArgumentNullException(PdfNamedAction.b(String.Empty, 5));
        // Unlike the other draw records, the pen slot comes from the first integer of the data,
        // while the low byte of flags names the path slot.
        int penId = BitConverter.ToInt32(buffer, 0);
        Pen pen = Stack.GetItem(penId) as Pen;
        GraphicsPath path = Stack.GetItem(GetObjectId(flags)) as GraphicsPath;
        if (pen == null || path == null)
            return;
        oha().uwf(pen, path);
    }

    private void DrawPie(byte[] buffer, int flags)
    {
        if (buffer == null)
            throw new ArgumentNullException(PdfNamedAction.b(String.Empty, 7));
        Pen pen = Stack.GetItem(GetObjectId(flags)) as Pen;
        if (pen == null)
            return;
        int offset = 0;
        int Length = EmfRenderBase.ogr;
        float startAngle = ReadFloat(buffer, offset, Length);
        offset += Length;
        float SweepAngle = ReadFloat(buffer, offset, Length);
        offset += Length;
        Length = ReadPointSize(flags);
        RectangleF Rect = ReadRectF(buffer, ref offset, Length);
        oha().uwf(pen, Rect, startAngle, SweepAngle);
    }

    private void DrawRects(byte[] buffer, int flags)
    {
        if (buffer == null)
            throw new ArgumentNullException(PdfNamedAction.b(String.Empty, 12));
        Pen pen = Stack.GetItem(GetObjectId(flags)) as Pen;
        if (pen == null)
            return;
        int offset = 0;
        int Length = EmfRenderBase.ogp;
        // A count of 0 gives an empty array, which is still passed to oha().uwf.
        int Count = BitConverter.ToInt32(buffer, offset);
        offset += Length;
        Length = ReadPointSize(flags);
        RectangleF[] recs = new RectangleF[Count];
        for (int i = 0; i < Count; ++i)
        {
            RectangleF rect = ReadRectF(buffer, ref offset, Length);
            recs[i] = rect;
        }
        oha().uwf(pen, recs);
    }

    private void DrawString(byte[] buffer, int flags)
    {
        if (buffer == null)
            throw new ArgumentNullException(PdfNamedAction.b(String.Empty, 18));
        int offset = 0;
        int length = EmfRenderBase.ogr;
        bool useGraphicsPath = false;
        bool InPlace;
        Font V_Font = Stack.GetFont(GetObjectId(flags));
        // InPlace reports whether the brush was built from an inline colour; only then is it
        // disposed at the end of the method.
        Brush V_Brush = ReadBrush(buffer, ref offset, flags, out InPlace);
        // oha().uwl(false) is called before any font substitution; the branches below that load a
        // private font call oha().uwl(true).
        oha().uwl(false);
        int formatId = BitConverter.ToInt32(buffer, offset);
        offset += EmfRenderBase.ogp;
        // A negative format id means no StringFormat, and the drawing then goes through the
        // overload without a format.
        StringFormat format = formatId >= 0 ? Stack.GetItem(formatId) as StringFormat : null;
        int charCount = BitConverter.ToInt32(buffer, offset);
        offset += EmfRenderBase.ogp;
        // The layout rectangle is always read at the ogr width, whatever the compact-point bit
        // says.
        RectangleF layoutRect = ReadRectF(buffer, ref offset, length);
        // The text is UTF-16, two bytes per character. Example: a charCount of 5 reads 10 bytes
        // right after the layout rectangle.
        char[] charcount = Encoding.Unicode.GetChars(buffer, offset, charCount * 2);
        string str = new string(charcount);

        // The font checks below run only when PdfString.__ne7f6c011776e8db7cd330b54 returns true
        // for the text.
        if (PdfString.__ne7f6c011776e8db7cd330b54(str))
        {
            LanvoDex.Graphics.PdfFontBase fontBase = new LanvoDex.Graphics.PdfTrueTypeFont(V_Font);
            // When fontBase.GetLineInFont(str) returns false, the font is either replaced by the
            // fallback named by PdfNamedAction.b(String.Empty, 18) or looked up among private
            // fonts.
            if (!fontBase.GetLineInFont(str))
            {
                // Right-to-left text goes straight to the fallback font, and the layout rectangle
                // is shifted so that the two fonts' metrics line up.
                if (format != null && (format.FormatFlags & StringFormatFlags.DirectionRightToLeft) != 0)
                {
                    Font oldFont = V_Font.Clone() as Font;
                    V_Font = new Font(PdfNamedAction.b(String.Empty, 18), V_Font.Size, V_Font.Style);
                    AdjustLayOutRectangle(oldFont, V_Font, ref layoutRect);
                    oldFont.Dispose();
                }
                else if (V_Font.Name.ToLower().Equals(PdfNamedAction.b(String.Empty, 18)))
                {
                    // Private fonts are kept in oha().uwz() under the lower-cased original font
                    // name, either with the suffix from oha().uwj(V_Font.Style) or without it. The
                    // styled key is tried first and the bare name second.
                    string fontName = V_Font.OriginalFontName.ToLowerInvariant();
                    string styledName = string.Concat(fontName, oha().uwj(V_Font.Style));
                    if (oha().uwz().Count > 0 && oha().uwz().ContainsKey(styledName))
                    {
                        FontResource resource = oha().uwz()[styledName];
                        PrivateFontCollection collection = resource.GetFontCollection();
                        // The first family of the resource's private collection is used, with the
                        // original size and style kept.
                        V_Font = new Font(collection.Families[0], V_Font.Size, V_Font.Style);
                        oha().uwl(true);
                    }
                    else if (oha().uwz().Count > 0 && oha().uwz().ContainsKey(fontName))
                    {
                        FontResource resource = oha().uwz()[fontName];
                        PrivateFontCollection collection = resource.GetFontCollection();
                        V_Font = new Font(collection.Families[0], V_Font.Size, V_Font.Style);
                        oha().uwl(true);
                    }
                    else
                    {
                        // The clone keeps the metrics of the old font for AdjustLayOutRectangle
                        // after V_Font has been replaced.
                        Font oldFont = V_Font.Clone() as Font;
                        V_Font = new Font(PdfNamedAction.b(String.Empty, 18), V_Font.Size, V_Font.Style);
                        AdjustLayOutRectangle(oldFont, V_Font, ref layoutRect);
                        oldFont.Dispose();
                    }
                }
            }
            // Checked only inside this branch, so Devanagari text is drawn as a path only when the
            // check above passed.
            useGraphicsPath = ContainsDevanagari(str);
        }

        // This lookup runs for every string whose current font has the fallback name, including a
        // font that was just substituted above.
        if (V_Font.Name.ToLower().Equals(PdfNamedAction.b(String.Empty, 18)))
        {
            string fontName = V_Font.OriginalFontName.ToLowerInvariant();
            string styledName = string.Concat(fontName, oha().uwj(V_Font.Style));
            if (oha().uwz().Count > 0 && oha().uwz().ContainsKey(styledName))
            {
                FontResource resource = oha().uwz()[styledName];
                PrivateFontCollection collection = resource.GetFontCollection();
                V_Font = new Font(collection.Families[0], V_Font.Size, V_Font.Style);
                oha().uwl(true);
            }
            else if (oha().uwz().Count > 0 && oha().uwz().ContainsKey(fontName))
            {
                FontResource resource = oha().uwz()[fontName];
                PrivateFontCollection collection = resource.GetFontCollection();
                V_Font = new Font(collection.Families[0], V_Font.Size, V_Font.Style);
                oha().uwl(true);
            }
            else
            {
                // Here the clone is disposed by the using block once the measurements are done.
                using (Font oldFont = V_Font.Clone() as Font)
                {
                    V_Font = new Font(PdfNamedAction.b(String.Empty, 18), V_Font.Size, V_Font.Style);
                    AdjustLayOutRectangle(oldFont, V_Font, ref layoutRect);
                    SizeF oldSize = MeasureStringSize(str, oldFont, null);
                    SizeF newSize = MeasureStringSize(str, V_Font, null);
                    // Bold fallback text that measures more than 0.75 wider than in the original
                    // font is shrunk. Example: a difference of 1.2 at size 12 drops the size in
                    // steps of 0.01 until the difference is below 0.75.
                    if ((V_Font.Style & FontStyle.Bold) == FontStyle.Bold && newSize.Width - oldSize.Width > 0.75)
                    {
                        float fontSize = V_Font.Size;
                        while (newSize.Width - oldSize.Width >= 0.75)
                        {
                            fontSize -= 0.01f;
                            V_Font = new Font(V_Font.Name, fontSize, V_Font.Style);
                            newSize = MeasureStringSize(str, V_Font, null);
                        }
                    }
                }
            }
        }

        // Devanagari text is added to a GraphicsPath and filled with the brush, so the glyph
        // shapes come from GDI+ and not from the text overload.
        if (useGraphicsPath)
        {
            GraphicsPath path = new GraphicsPath();
            path.AddString(str, V_Font.FontFamily, (int)V_Font.Style, V_Font.Size, layoutRect, format);
            oha().uwf(V_Brush, path);
            path.Dispose();
        }
        else if (format != null && V_Font != null && IsValidRect(layoutRect))
        {
            oha().uwf(str, V_Font, V_Brush, layoutRect, format);
        }
        else if (V_Font != null && IsValidRect(layoutRect))
        {
            // Only a zero-size layout with the fallback font takes this sizing step.
            if (layoutRect.Width == 0f && layoutRect.Height == 0f
                && V_Font.Name.ToLower().Equals(PdfNamedAction.b(String.Empty, 18)))
            {
                using (Bitmap Img = new Bitmap(1, 1))
                {
                    using (Graphics G = Graphics.FromImage(Img))
                    {
                        SizeF gdiSize = G.MeasureString(str, V_Font);
                        SizeF pdfSize = new LanvoDex.Graphics.PdfTrueTypeFont(V_Font).MeasureString(str);
                        // delta is the GDI+ measured height minus the font's line height, so
                        // gdiSize.Height - delta equals the original V_Font.Height. The loop
                        // raises the size by 0.5 until the PDF-measured height reaches that value.
                        // Example: a line height of 14 and a PDF height of 13 take sizes 12.5, 13
                        // and so on.
                        float delta = gdiSize.Height - V_Font.Height;
                        while (gdiSize.Height - delta > pdfSize.Height)
                        {
                            float fntsize = V_Font.Size + 0.5f;
                            V_Font = new Font(V_Font.Name, fntsize, V_Font.Style);
                            pdfSize = new LanvoDex.Graphics.PdfTrueTypeFont(V_Font).MeasureString(str);
                        }
                    }
                }
            }
            oha().uwf(str, V_Font, V_Brush, layoutRect);
        }

        // Brushes taken from the cache are not disposed here, only those created from an inline
        // colour.
        if (InPlace)
            V_Brush.Dispose();
    }

    /// <summary>
    /// Compute the size of a string when drawn with the specified font.
    /// </summary>
    /// <param name="text">The string to be measured.</param>
    /// <param name="font">A System.Drawing.Font that specifies the font and
    /// formatting to use when measuring the size of the text.</param>
    /// <param name="format">A System.Drawing.StringFormat that specifies
    /// the formatting of the text for which to get the size.</param>
    /// <returns>A System.Drawing.SizeF that represents the size needed to
    /// draw the text using the specified font.</returns>
    internal SizeF MeasureStringSize(string text, Font font, StringFormat format)
    {
        // Null and empty text both measure as SizeF.Empty, without creating a format or a bitmap.
        if (text == null)
            return SizeF.Empty;
        if (text.Length == 0)
            return SizeF.Empty;

        bool disposeFormat = false;
        // A single range covers the whole string, so regions[0] bounds all of the text.
        CharacterRange[] ranges = new CharacterRange[] { new CharacterRange(0, text.Length) };
        RectangleF rect = default(RectangleF);

        if (format == null)
        {
            disposeFormat = true;
            format = GetStringFormatForStrX();
        }
        // A format supplied by the caller has its measurable ranges replaced by this range.
        format.SetMeasurableCharacterRanges(ranges);

        using (Bitmap Img = new Bitmap(1, 1))
        {
            // A 1x1 bitmap at 96 dpi serves only as a measuring surface; with PageUnit set to
            // Point, the results come out in points.
            Img.SetResolution(96f, 96f);
            using (Graphics G = Graphics.FromImage(Img))
            {
                G.PageUnit = GraphicsUnit.Point;
                // The layout rectangle as large as possible keeps the text on one line without
                // clipping.
                Region[] regions = G.MeasureCharacterRanges(text, font,
                    new Rectangle(0, 0, int.MaxValue, int.MaxValue), format);
                rect = regions[0].GetBounds(G);
                // The left inset of the bounds is added twice to the width. Example: bounds at X =
                // 1.5 with width 40 give a width of 43.
                rect.Width += 2f * rect.X;
                if (regions != null)
                {
                    regions[0].Dispose();
                    regions = null;
                }
            }
        }

        // Only a format created by this method is disposed; a format from the caller is left open.
        if (disposeFormat)
        {
            format.Dispose();
            format = null;
        }
        return rect.Size;
    }

    private StringFormat GetStringFormatForStrX()
    {
        // Builds on GenericTypographic, adds trailing-space measurement and NoClip, and uses word
        // trimming. Each call returns a new instance, which the caller disposes.
        StringFormat strFormat = new StringFormat(StringFormat.GenericTypographic);
        strFormat.FormatFlags |= StringFormatFlags.MeasureTrailingSpaces;
        strFormat.FormatFlags |= StringFormatFlags.NoClip;
        strFormat.Trimming = StringTrimming.Word;
        return strFormat;
    }

    private void AdjustLayOutRectangle(Font fontL, Font fontNoItalics, ref RectangleF layoutRectF)
    {
        // Y is shifted by the difference between each font's Height × (Metrics.uxq / Metrics.uxz),
        // old font first. Example: 12 × 0.8 for the old font against 12 × 0.75 for the new one
        // moves Y down by 0.6.
        LanvoDex.Graphics.PdfFontBase fontBaseL = new LanvoDex.Graphics.PdfTrueTypeFont(fontL);
        LanvoDex.Graphics.PdfFontBase fontBaseNoItalics = new LanvoDex.Graphics.PdfTrueTypeFont(fontNoItalics);

        layoutRectF.Y += fontBaseL.Height * (fontBaseL.Metrics.uxq / fontBaseL.Metrics.uxz) -
                         fontBaseNoItalics.Height * (fontBaseNoItalics.Metrics.uxq / fontBaseNoItalics.Metrics.uxz);
    }

    private void DrawDriverString(byte[] buffer, int flags)
    {
        // The font slot comes from the flags, and the brush is either an inline colour or a cache
        // index, as in DrawString.
        Font V_Font = Stack.GetFont(GetObjectId(flags));
        int offset = 0;
        int length = EmfRenderBase.ogr;
        bool InPlace;
        Brush V_Brush = ReadBrush(buffer, ref offset, flags, out InPlace);
        // Two fields after the brush are skipped, and then come the glyph count and the UTF-16
        // text.
        offset += EmfRenderBase.ogp;
        offset += EmfRenderBase.ogp;
        int charCount = BitConverter.ToInt32(buffer, offset);
        offset += EmfRenderBase.ogp;
        char[] charcount = Encoding.Unicode.GetChars(buffer, offset, charCount * 2);
        // One position follows the text for each character, each of two floats at the ogr width;
        // the offset is moved past the text bytes before the first position is read.
        offset += charCount * 2;

        foreach (char chr in charcount)
        {
            PointF drawPoint = ReadPointF(buffer, ref offset, length);
            // Each character is drawn on its own in a zero-size rectangle, moved up by the font
            // size in points from the position in the record.
            RectangleF recF = new RectangleF(drawPoint.X, drawPoint.Y - V_Font.SizeInPoints, 0f, 0f);
            oha().uwf(chr.ToString(), V_Font, V_Brush, recF);
        }
        if (InPlace)
            V_Brush.Dispose();
    }

    private void EndContainer(byte[] buffer)
    {
        // Skipped under the same oha().uww() condition as BeginContainer.
        if (oha().uww())
            return;
        if (buffer == null)
            throw new ArgumentNullException(PdfNamedAction.b(String.Empty, 3));
        // The key is the first integer and must match the one stored by BeginContainer or
        // BeginContainerNoParams.
        int key = BitConverter.ToInt32(buffer, 0);
        GraphicsContainer state = Stack.GetSecondaryItem(key) as GraphicsContainer;
        oha().uwf(state);
    }

    private void FillClosedCurve(byte[] buffer, int flags)
    {
        // Bit 0x2000 of flags selects Winding, and otherwise Alternate applies.
        FillMode fillMode = ReadFillMode(flags);
        int Offset = 0;
        Brush brush = ReadBrush(buffer, ref Offset, flags);
        // The tension follows the brush field, which is either four colour bytes or a four-byte
        // index depending on bit 0x8000.
        float tension = ReadFloat(buffer, Offset, EmfRenderBase.ogr);
        Offset += EmfRenderBase.ogr;
        int pointCount = BitConverter.ToInt32(buffer, Offset);
        Offset += EmfRenderBase.ogp;
        int pointSize = ReadPointSize(flags);
        PointF[] pointF = ReadPointFArray(buffer, ref Offset, pointCount, pointSize);
        oha().uwf(brush, pointF, fillMode, tension);
    }

    private void FillEllipse(byte[] buffer, int flags)
    {
        if (buffer == null)
            throw new ArgumentNullException(PdfNamedAction.b(String.Empty, 12));
        int offset = 0;
        Brush brush = ReadBrush(buffer, ref offset, flags);
        int Psize = ReadPointSize(flags);
        // The brush comes first, so the rectangle starts after the inline colour or the brush
        // index.
        RectangleF recF = ReadRectF(buffer, ref offset, Psize);
        oha().uwf(brush, recF);
    }

    private void FillPath(byte[] buffer, int flags)
    {
        if (buffer == null)
            throw new ArgumentNullException(PdfNamedAction.b(String.Empty, 7));
        // The brush is read even when the path slot is empty; in that case the record is dropped
        // and nothing is drawn.
        GraphicsPath path = Stack.GetItem(GetObjectId(flags)) as GraphicsPath;
        int offset = 0;
        Brush brush = ReadBrush(buffer, ref offset, flags);
        if (path == null)
            return;
        oha().uwf(brush, path);
    }

    private void FillPie(byte[] buffer, int flags)
    {
        if (buffer == null)
            throw new ArgumentNullException(PdfNamedAction.b(String.Empty, 13));
        int offset = 0;
        Brush brush = ReadBrush(buffer, ref offset, flags);
        int length = EmfRenderBase.ogr;
        float startAngle = ReadFloat(buffer, offset, length);
        offset += length;
        float sweepAngle = ReadFloat(buffer, offset, length);
        offset += length;
        length = ReadPointSize(flags);
        RectangleF rect = ReadRectF(buffer, ref offset, length);
        // The rectangle is passed as four separate values along with the two angles.
        oha().uwf(brush, rect.X, rect.Y, rect.Width, rect.Height, startAngle, sweepAngle);
    }

    private void FillPolygon(byte[] buffer, int flags)
    {
        if (buffer == null)
            throw new ArgumentNullException(PdfNamedAction.b(String.Empty, 4));
        int offset = 0;
        Brush brush = ReadBrush(buffer, ref offset, flags);
        int Length = EmfRenderBase.ogp;
        // The point count follows the brush field, and each point uses the width chosen by the
        // compact-point bit.
        int pointCount = BitConverter.ToInt32(buffer, offset);
        offset += Length;
        Length = ReadPointSize(flags);
        PointF[] pointF = ReadPointFArray(buffer, ref offset, pointCount, Length);
        oha().uwf(brush, pointF);
    }

    private void FillRects(byte[] buffer, int flags)
    {
        if (buffer == null)
            throw new ArgumentNullException(PdfNamedAction.b(String.Empty, 17));
        int offset = 0;
        Brush brush = ReadBrush(buffer, ref offset, flags);
        int Length = EmfRenderBase.ogp;
        int count = BitConverter.ToInt32(buffer, offset);
        offset += Length;
        Length = ReadPointSize(flags);
        // All rectangles are read before the first-fill check, so the offset is always consumed in
        // full.
        RectangleF[] recs = new RectangleF[count];
        for (int i = 0; i < count; ++i)
        {
            RectangleF rect = ReadRectF(buffer, ref offset, Length);
            recs[i] = rect;
        }
        // While isFirstFill is set, a fill with a non-solid brush or with any of R, G or B equal
        // to 255 is dropped, and the flag is cleared. A solid fill with no channel at 255 is drawn
        // and the flag stays set.
        if (isFirstFill)
        {
            SolidBrush solidBrush = brush as SolidBrush;
            if (solidBrush == null || solidBrush.Color.R == 255
                || solidBrush.Color.G == 255 || solidBrush.Color.B == 255)
            {
                isFirstFill = false;
                return;
            }
        }
        oha().uwf(brush, recs);
    }

    private void FillRegion(byte[] buffer, int flags)
    {
        if (buffer == null)
            throw new ArgumentNullException(PdfNamedAction.b(String.Empty, 8));
        int offset = 0;
        Brush brush = ReadBrush(buffer, ref offset, flags);
        // The brush comes from the data and the region from the flags slot; a slot that holds no
        // Region skips the record.
        Region region = Stack.GetItem(GetObjectId(flags)) as Region;
        if (region == null)
            return;
        oha().uwf(brush, region);
    }

    private void MultiplyWorldTransform(byte[] buffer, int flags)
    {
        if (buffer == null)
            throw new ArgumentNullException(PdfNamedAction.b(String.Empty, 12));
        int offset = 0;
        int length = EmfRenderBase.ogr;
        // The six matrix elements always use the ogr width; bit 0x2000 of flags selects append
        // order.
        Matrix matrix = ReadMatrix(buffer, ref offset, length);
        MatrixOrder matrixOrder = ReadMatrixOrder(flags);
        oha().uwf(matrix, matrixOrder);
    }

    private void Objects(byte[] buffer, int flags)
    {
        if (buffer == null)
            throw new ArgumentNullException(PdfNamedAction.b(String.Empty, 7));
        // The object type is kept in bits 8–15 and is compared without shifting. Example: flags
        // 0x0203 give type value 0x0200 and slot 3.
        Metafiles.ObjectType objectType = (Metafiles.ObjectType)(flags & 65280);
        int slotObjects = GetObjectId(flags);
        int offset = 0;
        object tempCache = null;
        switch (objectType)
        {
            case Metafiles.ObjectType.Brush:
                tempCache = ReadBrush(buffer, ref offset);
                break;
            case Metafiles.ObjectType.Pen:
                tempCache = ReadPen(buffer, ref offset);
                break;
            case Metafiles.ObjectType.Path:
                tempCache = ReadGraphicsPath(buffer, ref offset);
                break;
            case Metafiles.ObjectType.Region:
                tempCache = ReadRegion(buffer, ref offset);
                break;
            case Metafiles.ObjectType.Image:
                tempCache = ReadImage(buffer, ref offset);
                break;
            case Metafiles.ObjectType.Font:
                tempCache = ReadFont(buffer, ref offset);
                break;
            case Metafiles.ObjectType.StringFormat:
                tempCache = ReadStringFormat(buffer, ref offset);
                break;
        }
        // Types without a case, and readers that return null, leave the slot unchanged.
        if (tempCache == null)
            return;
        // The new object is stored under the slot, where SetItem puts it in place of any earlier
        // entry.
        Stack.SetItem(slotObjects, tempCache);
    }

    private void OffsetClip(byte[] buffer)
    {
        if (buffer == null)
            throw new ArgumentNullException(PdfNamedAction.b(String.Empty, 9));
        int offset = 0;
        int length = EmfRenderBase.ogr;
        // The clip is moved by dx and dy, both read at the ogr width.
        float dx = ReadFloat(buffer, offset, length);
        offset += length;
        float dy = ReadFloat(buffer, offset, length);
        offset += length;
        oha().uwf(dx, dy);
    }

    private void ResetClip(byte[] buffer)
    {
        if (buffer == null)
            throw new ArgumentNullException(PdfNamedAction.b(String.Empty, 2));
        oha().uxf();
    }

    private void ResetWorldTransform(byte[] buffer)
    {
        if (buffer == null)
            throw new ArgumentNullException(PdfNamedAction.b(String.Empty, 19));
        oha().uxg();
    }

    private void Restore(byte[] buffer)
    {
        if (buffer == null)
            throw new ArgumentNullException(PdfNamedAction.b(String.Empty, 6));
        int key = BitConverter.ToInt32(buffer, 0);
        // The key is the first integer, stored earlier by Save; the result is cast to
        // GraphicsState.
        GraphicsState state = Stack.GetSecondaryItem(key) as GraphicsState;
        oha().uwf(state);
    }

    private void RotateWorldTransform(byte[] buffer, int flags)
    {
        if (buffer == null)
            throw new ArgumentNullException(PdfNamedAction.b(String.Empty, 13));
        int offset = 0;
        int length = EmfRenderBase.ogr;
        // One angle, followed by the order taken from bit 0x2000 of flags.
        float angle = ReadFloat(buffer, offset, length);
        MatrixOrder matrixOrder = ReadMatrixOrder(flags);
        oha().uwf(angle, matrixOrder);
    }

    private void Save(byte[] buffer)
    {
        if (buffer == null)
            throw new ArgumentNullException(PdfNamedAction.b(String.Empty, 6));
        // The object returned by oha().uxh() is stored under the key from the record, for Restore
        // to read back.
        int stateKey = BitConverter.ToInt32(buffer, 0);
        Stack.SetSecondaryItem(stateKey, oha().uxh());
    }

    private void ScaleWorldTransform(byte[] buffer, int flags)
    {
        if (buffer == null)
            throw new ArgumentNullException(PdfNamedAction.b(String.Empty, 17));
        int offset = 0;
        int Length = EmfRenderBase.ogr;
        // sx and sy are read in that order; the order of composition comes from the flags.
        float sx = ReadFloat(buffer, offset, Length);
        offset += Length;
        float sy = ReadFloat(buffer, offset, Length);
        offset += Length;
        MatrixOrder matrixOrder = ReadMatrixOrder(flags);
        oha().uwj(sx, sy, matrixOrder);
    }

    /// <summary>
    /// The record is accepted and ignored once its buffer passes the null check.
    /// </summary>
    private void SetAntiAliasMode(byte[] buffer, int flags)
    {
        if (buffer == null)
            throw new ArgumentNullException(PdfNamedAction.b(String.Empty, 2));
    }

    private void SetClipPath(byte[] buffer, int flags)
    {
        if (buffer == null)
            throw new ArgumentNullException(PdfNamedAction.b(String.Empty, 15));
        // Bits 8–15 of flags give the combine mode and the low byte gives the path slot. Example:
        // flags 0x0203 means Union with the path in slot 3.
        CombineMode combineMode = ReadCombinemode(flags);
        using (GraphicsPath path = Stack.GetItem(GetObjectId(flags)) as GraphicsPath)
        {
            if (path != null)
                oha().uwf(path, combineMode);
        }
    }

    private void SetClipRect(byte[] buffer, int flags)
    {
        if (buffer == null)
            throw new ArgumentNullException(PdfNamedAction.b(String.Empty, 1));
        int offset = 0;
        int length = EmfRenderBase.ogr;
        // The clip rectangle always uses the ogr width, and the combine mode comes from bits 8–15
        // of flags.
        RectangleF rect = ReadRectF(buffer, ref offset, length);
        CombineMode combineMode = ReadCombinemode(flags);
        oha().uwf(rect, combineMode);
    }

    private void SetClipRegion(byte[] buffer, int flags)
    {
        if (buffer == null)
            throw new ArgumentNullException(PdfNamedAction.b(String.Empty, 6));
        CombineMode combinemode = ReadCombinemode(flags);
        Region region = Stack.GetItem(GetObjectId(flags)) as Region;
        if (region == null)
            return;
        // A region that is empty when measured against the cache's graphics leaves the clip
        // unchanged.
        if (region.IsEmpty(Stack.GetGraphics()))
            return;
        oha().uwf(region, combinemode);
    }

    /// <summary>
    /// Compositing mode, compositing quality and interpolation records are accepted and have no
    /// effect.
    /// </summary>
    private void SetCompositingMode(byte[] buffer, int flags)
    {
    }

    private void SetCompositingQuality(byte[] buffer, int flags)
    {
    }

    private void SetInterpolationMode(byte[] buffer, int flags)
    {
    }

    private void SetPageTransform(byte[] buffer, int flags)
    {
        if (buffer == null)
            throw new ArgumentNullException(PdfNamedAction.b(String.Empty, 13));
        // The unit is the whole flags word; the page scale is the first float of the data.
        GraphicsUnit unit = (GraphicsUnit)flags;
        float scale = BitConverter.ToSingle(buffer, 0);
        // A World unit changes nothing.
        if (unit == GraphicsUnit.World)
            return;
        // Point is kept as it is and any other unit becomes Pixel, and then the scale is
        // multiplied into the value from oha().uwr(). Example: a scale of 2 doubles that value.
        oha().uwj(unit == GraphicsUnit.Point ? unit : GraphicsUnit.Pixel);
        oha().uwf(oha().uwr() * scale);
    }

    /// <summary>
    /// Pixel offset records are ignored.
    /// </summary>
    private void SetPixelOffsetMode(byte[] buffer, int flags)
    {
    }

    private void SetRenderingOrigin(byte[] buffer)
    {
        if (buffer == null)
            throw new ArgumentNullException(PdfNamedAction.b(String.Empty, 7));
        int offset = 0;
        int length = EmfRenderBase.ogp;
        // The origin is two integers, X and then Y.
        int x = BitConverter.ToInt32(buffer, offset);
        offset += length;
        int y = BitConverter.ToInt32(buffer, offset);
        oha().uwf(new Point(x, y));
    }

    /// <summary>
    /// Text contrast records are ignored.
    /// </summary>
    private void SetTextContrast(int flags)
    {
    }

    private void SetTextRenderingHint(int flags)
    {
        // The flags word is cast directly to the hint and set on the object from oha().uwo().
        TextRenderingHint TRHint = (TextRenderingHint)flags;
        oha().uwo().TextRenderingHint = TRHint;
    }

    private void SetWorldTransform(byte[] buffer)
    {
        int offset = 0;
        int length = EmfRenderBase.ogr;
        // The matrix replaces the world transform; this handler does not check buffer for null
        // itself, and ReadMatrix throws for null.
        Matrix matrix = ReadMatrix(buffer, ref offset, length);
        oha().uwj(matrix);
    }

    private void TranslateWorldTransform(byte[] buffer, int flags)
    {
        if (buffer == null)
            throw new ArgumentNullException(PdfNamedAction.b(String.Empty, 13));
        int offset = 0;
        int length = EmfRenderBase.ogr;
        // Translation by dx and dy; bit 0x2000 of flags picks append or prepend.
        float dx = ReadFloat(buffer, offset, length);
        offset += length;
        float dy = ReadFloat(buffer, offset, length);
        offset += length;
        MatrixOrder matrixOrder = ReadMatrixOrder(flags);
        oha().uwf(dx, dy, matrixOrder);
    }

    private Pen ReadPen(byte[] buffer, ref int offset)
    {
        if (buffer == null)
            throw new ArgumentNullException(PdfNamedAction.b(String.Empty, 12));
        // Cleared first, so a pen without a custom end cap leaves customEndCapPath null.
        customEndCapPath = null;
        // The version is kept because the custom end cap search below stops at the next integer
        // equal to it.
        int version = BitConverter.ToInt32(buffer, offset);
        offset += EmfRenderBase.ogp;
        offset += EmfRenderBase.ogp;
        int brushLen = EmfRenderBase.ogr;
        // The pen flags decide which optional fields follow the width. The fields come in a fixed
        // order, and a field is read only when its bit is set.
        Metafiles.PenFlags penFlags = (Metafiles.PenFlags)BitConverter.ToInt32(buffer, offset);
        offset += EmfRenderBase.ogp;
        offset += EmfRenderBase.ogp;
        float penWidth = ReadFloat(buffer, offset, brushLen);
        offset += brushLen;
        // The colour here is a placeholder; the brush read at the end of the pen data supplies the
        // colour.
        Pen v_pen = new Pen(Color.Empty, penWidth);

        if ((penFlags & Metafiles.PenFlags.Transform) != 0)
            v_pen.Transform = ReadMatrix(buffer, ref offset, EmfRenderBase.ogr);
        if ((penFlags & Metafiles.PenFlags.StartCap) != 0)
        {
            v_pen.StartCap = (LineCap)BitConverter.ToInt32(buffer, offset);
            offset += EmfRenderBase.ogp;
        }
        if ((penFlags & Metafiles.PenFlags.EndCap) != 0)
        {
            v_pen.EndCap = (LineCap)BitConverter.ToInt32(buffer, offset);
            offset += EmfRenderBase.ogp;
        }
        if ((penFlags & Metafiles.PenFlags.LineJoin) != 0)
        {
            v_pen.LineJoin = (LineJoin)BitConverter.ToInt32(buffer, offset);
            offset += EmfRenderBase.ogp;
        }
        if ((penFlags & Metafiles.PenFlags.MiterLimit) != 0)
        {
            v_pen.MiterLimit = BitConverter.ToSingle(buffer, offset);
            offset += EmfRenderBase.ogr;
        }
        if ((penFlags & Metafiles.PenFlags.DashStyle) != 0)
        {
            v_pen.DashStyle = (DashStyle)BitConverter.ToInt32(buffer, offset);
            offset += EmfRenderBase.ogp;
        }
        if ((penFlags & Metafiles.PenFlags.DashCap) != 0)
        {
            v_pen.DashCap = (DashCap)BitConverter.ToInt32(buffer, offset);
            offset += EmfRenderBase.ogp;
        }
        if ((penFlags & Metafiles.PenFlags.DashOffset) != 0)
        {
            v_pen.DashOffset = BitConverter.ToSingle(buffer, offset);
            offset += EmfRenderBase.ogr;
        }
        if ((penFlags & Metafiles.PenFlags.DashPattern) != 0)
            v_pen.DashPattern = ReadFloatArray(buffer, ref offset, EmfRenderBase.ogr);
        if ((penFlags & Metafiles.PenFlags.Alignment) != 0)
        {
            v_pen.Alignment = (PenAlignment)BitConverter.ToInt32(buffer, offset);
            offset += EmfRenderBase.ogp;
        }
        if ((penFlags & Metafiles.PenFlags.CompoundArray) != 0)
            v_pen.CompoundArray = ReadFloatArray(buffer, ref offset, EmfRenderBase.ogr);
        // A custom start cap is skipped by its length prefix and not built.
        if ((penFlags & Metafiles.PenFlags.CustomStartCap) != 0)
        {
            int capLength = BitConverter.ToInt32(buffer, offset);
            offset += EmfRenderBase.ogp;
            offset += capLength;
        }
        if ((penFlags & Metafiles.PenFlags.CustomEndCap) != 0)
        {
            // Four fields are skipped before the end cap style is read.
            offset += EmfRenderBase.ogp;
            offset += EmfRenderBase.ogp;
            offset += EmfRenderBase.ogp;
            offset += EmfRenderBase.ogp;
            LineCap endCap = (LineCap)BitConverter.ToInt32(buffer, offset);
            int capVersion;
            // The loop moves forward one integer at a time until it finds a value equal to the pen
            // version, and the cap path is read from that point.
            do
            {
                offset += EmfRenderBase.ogp;
                capVersion = BitConverter.ToInt32(buffer, offset);
            }
            while (capVersion != version);
            // The pen flags are passed as the flags word, so bit 0x4000 of the pen flags picks the
            // width of the cap points.
            GraphicsPath capPath = ReadCapPath(buffer, ref offset, (int)penFlags);
            customEndCapPath = new GraphicsPath(capPath.PathPoints, capPath.PathTypes);
            v_pen.Width = penWidth;
            v_pen.EndCap = endCap;
        }
        // The brush data comes after all optional fields, and it sets the pen's colour or fill.
        v_pen.Brush = ReadBrush(buffer, ref offset);
        return v_pen;
    }

    private GraphicsPath ReadCapPath(byte[] buffer, ref int offset, int flags)
    {
        // The layout is one skipped field, the point count, another skipped field, the points, and
        // then one type byte per point. The offset ends right after the type bytes, with no
        // padding.
        offset += EmfRenderBase.ogp;
        int count = BitConverter.ToInt32(buffer, offset);
        offset += EmfRenderBase.ogp;
        offset += EmfRenderBase.ogp;
        PointF[] points = ReadPointFArray(buffer, ref offset, count, ReadPointSize(flags));
        byte[] types = new byte[count];
        Array.Copy(buffer, offset, types, 0, count);
        GraphicsPath path = new GraphicsPath(points, types);
        offset += count;
        return path;
    }

    private Image ReadImage(byte[] buffer, ref int offset)
    {
        if (buffer == null)
            throw new ArgumentNullException(PdfNamedAction.b(String.Empty, 8));
        // The version field is skipped, and the image type follows.
        offset += EmfRenderBase.ogp;
        int length = EmfRenderBase.ogp;
        Image image = null;
        Metafiles.ObjectImageFormat format = (Metafiles.ObjectImageFormat)BitConverter.ToInt32(buffer, offset);
        offset += length;
        // The default image type returns null, so Objects stores nothing for the slot.
        if (format == default(Metafiles.ObjectImageFormat))
            return image;

        int dataLength = 0;
        if (format == Metafiles.ObjectImageFormat.Bitmap)
        {
            int imageWidth = BitConverter.ToInt32(buffer, offset);
            offset += length;
            int imageHeight = BitConverter.ToInt32(buffer, offset);
            offset += length;
            int stride = BitConverter.ToInt32(buffer, offset);
            offset += length;
            PixelFormat pixelFormat = (PixelFormat)BitConverter.ToInt32(buffer, offset);
            offset += length;
            // A raw bitmap needs a non-zero width, height and stride; otherwise the pixel data is
            // read as an encoded image.
            bool isRawBitmap = imageWidth != 0 && imageHeight != 0 && stride != 0;
            offset += EmfRenderBase.ogp;
            if (isRawBitmap)
            {
                long pixelBytes = (long)stride * imageHeight;
                // The check rejects negative sizes and any pixel data that would run past the end
                // of the buffer. Example: a stride of 400 and a height of 100 need 40,000 bytes
                // after offset.
                if (imageWidth < 0 || imageHeight < 0 || stride < 0 || offset < 0 || offset > buffer.Length
                    || pixelBytes > buffer.Length - offset)
                    throw new ArgumentOutOfRangeException();
                dataLength = (int)pixelBytes;
                byte[] pixels = new byte[dataLength];
                Array.Copy(buffer, offset, pixels, 0, dataLength);
                Bitmap bitmap = new Bitmap(imageWidth, imageHeight, pixelFormat);
                BitmapData data = bitmap.LockBits(new Rectangle(0, 0, imageWidth, imageHeight), ImageLockMode.ReadWrite, pixelFormat);
                try
                {
                    // The copy is capped at the bitmap's own buffer size, so a record stride wider
                    // than the locked stride cannot overrun Scan0.
                    long bitmapBytes = (long)Math.Abs(data.Stride) * imageHeight;
                    int copyLength = (int)Math.Min((long)dataLength, bitmapBytes);
                    Marshal.Copy(pixels, 0, data.Scan0, copyLength);
                }
                finally
                {
                    bitmap.UnlockBits(data);
                }
                image = bitmap;
                return image;
            }
            // Encoded bitmap data runs to the end of the record.
            dataLength = buffer.Length - offset;
        }
        else if (format == Metafiles.ObjectImageFormat.Metafile)
        {
            // For a metafile, one field is skipped and the next gives the data length.
            offset += EmfRenderBase.ogp;
            dataLength = BitConverter.ToInt32(buffer, offset);
            offset += EmfRenderBase.ogp;
        }

        // The MemoryStream wraps the record buffer without copying it. It is not disposed here,
        // because an image from Image.FromStream needs its stream for as long as the image lives.
        MemoryStream ms = new MemoryStream(buffer, offset, dataLength);
        image = Image.FromStream(ms);
        return image;
    }

    private GraphicsPath ReadGraphicsPath(byte[] buffer, ref int offset)
    {
        if (buffer == null)
            throw new ArgumentNullException(PdfNamedAction.b(String.Empty, 16));
        // The version field is skipped; then come the point count and the path flags, whose bit
        // 0x2000 and bit 0x4000 give the fill mode and the point width.
        offset += EmfRenderBase.ogp;
        GraphicsPath dataPath = null;
        int pathPointCount = BitConverter.ToInt32(buffer, offset);
        offset += EmfRenderBase.ogp;
        int flag = BitConverter.ToInt32(buffer, offset);
        offset += EmfRenderBase.ogp;
        FillMode pathMode = ReadFillMode(flag);
        // With no points an empty path is returned, still with the fill mode from the flags.
        if (pathPointCount > 0)
        {
            int pointSize = ReadPointSize(flag);
            PointF[] pointF = ReadPointFArray(buffer, ref offset, pathPointCount, pointSize);
            byte[] bufferTemp = new byte[pathPointCount];
            Array.Copy(buffer, offset, bufferTemp, 0, pathPointCount);
            dataPath = new GraphicsPath(pointF, bufferTemp);
            offset += pathPointCount;
            // The type bytes are padded to a multiple of four. Example: 5 points use 5 type bytes,
            // and 5 % 4 = 1 adds 3 more, so the offset moves 8.
            int pathTypesCount = pathPointCount % 4;
            if (pathTypesCount > 0)
                offset += 4 - pathTypesCount;
        }
        else
        {
            dataPath = new GraphicsPath();
        }
        dataPath.FillMode = pathMode;
        return dataPath;
    }

    private Region ReadRegion(byte[] buffer, ref int offset)
    {
        if (buffer == null)
            throw new ArgumentNullException(PdfNamedAction.b(String.Empty, 17));
        Region region = null;
        offset += EmfRenderBase.ogp;
        int length = EmfRenderBase.ogp;
        int count = BitConverter.ToInt32(buffer, offset);
        offset += length;
        // The stored count is halved to get the number of combine steps. Example: 6 gives 3 modes.
        count /= 2;
        CombineMode[] combineModes = new CombineMode[count];
        for (int i = 0; i < count; i++)
        {
            CombineMode mode = (CombineMode)BitConverter.ToInt32(buffer, offset);
            offset += length;
            // The modes are stored in reverse, so modes A, B, C read in that order are applied as
            // C, B, A.
            combineModes[combineModes.Length - 1 - i] = mode;
        }
        // The first node is the base region; each later node is combined into it with the next
        // mode.
        region = ReadRegionNode(buffer, ref offset, length);
        if (offset >= buffer.Length || combineModes.Length <= 0)
            return region;
        for (int i = 0; i < combineModes.Length; i++)
        {
            // When the buffer ends early, the steps still left are skipped and the partial result
            // is returned.
            if (offset >= buffer.Length)
                break;
            Region overlayingRegion = ReadRegionNode(buffer, ref offset, length);
            region = MetaCombineCommand(region, overlayingRegion, combineModes[i]);
        }
        return region;
    }

    private Font ReadFont(byte[] buffer, ref int offset)
    {
        if (buffer == null)
            throw new ArgumentNullException(PdfNamedAction.b(String.Empty, 0));
        offset += EmfRenderBase.ogp;
        int length = EmfRenderBase.ogr;
        float emSize = ReadFloat(buffer, offset, length);
        offset += length;
        // The em size is divided by the value from oha().uwr() before the font is built.
        emSize /= oha().uwr();
        GraphicsUnit unit = (GraphicsUnit)BitConverter.ToInt32(buffer, offset);
        offset += EmfRenderBase.ogp;
        FontStyle style = (FontStyle)BitConverter.ToInt32(buffer, offset);
        offset += EmfRenderBase.ogp;
        // A field between the style and the name length is skipped.
        offset += EmfRenderBase.ogp;
        int nameLength = BitConverter.ToInt32(buffer, offset);
        offset += EmfRenderBase.ogp;

        // The name length counts UTF-16 characters, so it is doubled to get bytes. Example: 5
        // characters span 10 bytes.
        int byteLength = nameLength << 1;
        char[] codeUnicodeChar = Encoding.Unicode.GetChars(buffer, offset, byteLength);
        offset += byteLength;

        string vKeyword = new string(codeUnicodeChar);
        return new Font(vKeyword, emSize, style, unit);
    }

    private StringFormat ReadStringFormat(byte[] buffer, ref int offset)
    {
        if (buffer == null)
            throw new ArgumentNullException(PdfNamedAction.b(String.Empty, 1));
        // The version field is skipped, and the next field supplies the StringFormatFlags.
        offset += EmfRenderBase.ogp;
        int dataLen = EmfRenderBase.ogp;
        int attribute = BitConverter.ToInt32(buffer, offset);
        offset += dataLen;
        StringFormat format = new StringFormat((StringFormatFlags)attribute);
        // The field after the flags is skipped, and then come the alignment and the line
        // alignment.
        offset += dataLen;

        attribute = BitConverter.ToInt32(buffer, offset);
        offset += dataLen;
        format.Alignment = (StringAlignment)attribute;

        attribute = BitConverter.ToInt32(buffer, offset);
        offset += dataLen;
        format.LineAlignment = (StringAlignment)attribute;

        attribute = BitConverter.ToInt32(buffer, offset);
        offset += dataLen;
        StringDigitSubstitute stringDigit = (StringDigitSubstitute)attribute;

        // Only the low 16 bits are used as the digit language. Example: 0x00010409 gives 0x0409.
        int languageID = BitConverter.ToInt32(buffer, offset) & ushort.MaxValue;
        offset += dataLen;
        format.SetDigitSubstitution(languageID, stringDigit);

        // The first tab offset is read here and used only when tab stops follow.
        float tabStop = BitConverter.ToSingle(buffer, offset);
        offset += EmfRenderBase.ogr;
        attribute = BitConverter.ToInt32(buffer, offset);
        offset += dataLen;
        format.HotkeyPrefix = (HotkeyPrefix)attribute;

        // Twelve bytes after the hotkey prefix are skipped before the trimming mode is read.
        offset += 12;
        attribute = BitConverter.ToInt32(buffer, offset);
        offset += dataLen;
        format.Trimming = (StringTrimming)attribute;

        int tabStopCount = BitConverter.ToInt32(buffer, offset);
        offset += dataLen;

        int charRangeCount = BitConverter.ToInt32(buffer, offset);
        offset += dataLen;

        // The tab stops and the character ranges both follow the fixed fields, in that order.
        if (tabStopCount > 0)
        {
            float[] tabStops = new float[tabStopCount];
            for (int i = 0; i < tabStopCount; i++)
            {
                tabStops[i] = BitConverter.ToSingle(buffer, offset);
                offset += EmfRenderBase.ogr;
            }
            format.SetTabStops(tabStop, tabStops);
        }

        if (charRangeCount > 0)
        {
            CharacterRange[] ranges = new CharacterRange[charRangeCount];
            for (int k = 0; k < charRangeCount; k++)
            {
                int first = BitConverter.ToInt32(buffer, offset);
                offset += EmfRenderBase.ogp;
                int second = BitConverter.ToInt32(buffer, offset);
                offset += EmfRenderBase.ogp;
                // Each range is stored as start and end, and is converted to start and length.
                // Example: 3 and 8 give CharacterRange(3, 5).
                ranges[k] = new CharacterRange(first, second - first);
            }
            format.SetMeasurableCharacterRanges(ranges);
        }

        return format;
    }

    private Brush ReadBrush(byte[] buffer, ref int offset)
    {
        // The version field is skipped, and then the brush type picks the reader.
        offset += EmfRenderBase.ogp;
        Metafiles.BrushType brushType = (Metafiles.BrushType)BitConverter.ToInt32(buffer, offset);
        offset += EmfRenderBase.ogp;
        Brush brush = null;
        // Brush types without a case return null, and Objects then leaves the slot unchanged.
        switch (brushType)
        {
            case Metafiles.BrushType.SolidBrush:
                brush = new SolidBrush(ReadAARRGGBB(buffer, ref offset));
                break;
            case Metafiles.BrushType.HatchBrush:
                brush = ReadHatchBrush(buffer, ref offset);
                break;
            case Metafiles.BrushType.TextureBrush:
                brush = ReadTextureBrush(buffer, ref offset);
                break;
            case Metafiles.BrushType.PathGradientBrush:
                brush = ReadPathGradientBrush(buffer, ref offset);
                break;
            case Metafiles.BrushType.LienarGradientBrush:
                brush = ReadLinearGradientBrush(buffer, ref offset);
                break;
        }
        return brush;
    }

    private Brush ReadHatchBrush(byte[] buffer, ref int Offset)
    {
        if (buffer == null)
            throw new ArgumentNullException(PdfNamedAction.b(String.Empty, 5));
        int dataLen = EmfRenderBase.ogp;
        int hatchStyle = BitConverter.ToInt32(buffer, Offset);
        Offset += dataLen;
        HatchStyle V_HatchStyle = (HatchStyle)hatchStyle;

        // The foreground colour comes before the background colour, each in ReadAARRGGBB byte
        // order.
        Color ForeColor = ReadAARRGGBB(buffer, ref Offset);
        Color backColor = ReadAARRGGBB(buffer, ref Offset);

        HatchBrush hatchBrush = new HatchBrush(V_HatchStyle, ForeColor, backColor);
        return hatchBrush;
    }

    private Brush ReadLinearGradientBrush(byte[] buffer, ref int offset)
    {
        if (buffer == null)
            throw new ArgumentNullException(PdfNamedAction.b(String.Empty, 15));
        // Four colours are always read to keep the offset right, and the brush is built from the
        // first two.
        int colorCount = 4;
        Metafiles.GradientBrushFlags brushFlags = ReadGradientBrushFlags(buffer, ref offset);
        WrapMode wrapMode = ReadWrapMode(buffer, ref offset);
        int length = EmfRenderBase.ogr;
        RectangleF rectF = ReadRectF(buffer, ref offset, length);

        Color[] colors = new Color[colorCount];
        for (int k = 0; k < colorCount; ++k)
        {
            Color color = ReadAARRGGBB(buffer, ref offset);
            colors[k] = color;
        }

        LinearGradientBrush brush = new LinearGradientBrush(rectF, colors[0], colors[1], 0f);
        brush.Blend = new Blend();
        brush.WrapMode = wrapMode;
        // Flag bit 2 adds a transform, bit 8 a blend of positions and factors, and bit 4
        // interpolation colours; bit 128 turns on gamma correction. The optional parts are read in
        // that order.
        if (((int)brushFlags & 2) > 0)
        {
            Matrix transform = ReadMatrix(buffer, ref offset, length);
            brush.Transform = transform;
        }
        if (((int)brushFlags & 8) > 0)
        {
            float[] positions;
            float[] factors;
            offset = ReadFloatArray(buffer, offset, EmfRenderBase.ogr, out positions, out factors);
            Blend blend = new Blend();
            blend.Factors = factors;
            blend.Positions = positions;
            brush.Blend = blend;
        }
        // Interpolation colours are read only when data remains after the earlier parts.
        if (((int)brushFlags & 4) > 0 && offset < buffer.Length)
            brush.InterpolationColors = ReadColorBlend(buffer, ref offset, EmfRenderBase.ogr);
        brush.GammaCorrection = ((int)brushFlags & 128) > 0;

        return brush;
    }

    private Brush ReadPathGradientBrush(byte[] buffer, ref int offset)
    {
        if (buffer == null)
            throw new ArgumentNullException(PdfNamedAction.b(String.Empty, 15));
        Metafiles.GradientBrushFlags brushFlags = ReadGradientBrushFlags(buffer, ref offset);
        WrapMode warpMode = ReadWrapMode(buffer, ref offset);
        Color centerColor = ReadAARRGGBB(buffer, ref offset);
        PointF CenterPoint = ReadPointF(buffer, ref offset, EmfRenderBase.ogr);
        int pointsCount = BitConverter.ToInt32(buffer, offset);
        offset += EmfRenderBase.ogp;
        Color[] colors = new Color[pointsCount];
        for (int k = 0; k < pointsCount; ++k)
        {
            Color color = ReadAARRGGBB(buffer, ref offset);
            colors[k] = color;
        }

        // A field before the boundary path is skipped; ReadGraphicsPath then skips its own leading
        // field.
        offset += EmfRenderBase.ogp;
        GraphicsPath path = ReadGraphicsPath(buffer, ref offset);

        // The gradient follows the boundary's points. The centre, the surround colours and an
        // empty default blend are set before the optional parts.
        PathGradientBrush pgb = new PathGradientBrush(path.PathPoints, warpMode);
        pgb.CenterColor = centerColor;
        pgb.CenterPoint = CenterPoint;
        pgb.SurroundColors = colors;
        pgb.Blend = new Blend();

        if ((brushFlags & Metafiles.GradientBrushFlags.Matrix) != 0)
        {
            Matrix transform = ReadMatrix(buffer, ref offset, EmfRenderBase.ogr);
            pgb.Transform = transform;
        }
        if ((brushFlags & Metafiles.GradientBrushFlags.Blend) != 0)
        {
            float[] positions;
            float[] factors;
            offset = ReadFloatArray(buffer, offset, EmfRenderBase.ogr, out positions, out factors);
            Blend blend = new Blend();
            blend.Factors = factors;
            blend.Positions = positions;
            pgb.Blend = blend;
        }
        if ((brushFlags & Metafiles.GradientBrushFlags.ColorBlend) != 0)
        {
            pgb.InterpolationColors = ReadColorBlend(buffer, ref offset, EmfRenderBase.ogr);
        }
        if ((brushFlags & Metafiles.GradientBrushFlags.FocusScales) != 0)
        {
            // The field before the focus scales is skipped; the scales are read as an X and Y
            // pair.
            offset += EmfRenderBase.ogp;
            PointF focusScales = ReadPointF(buffer, ref offset, EmfRenderBase.ogr);
            pgb.FocusScales = focusScales;
        }
        return pgb;
    }

    private Brush ReadTextureBrush(byte[] buffer, ref int Offset)
    {
        int attributes = BitConverter.ToInt32(buffer, Offset);
        Offset += EmfRenderBase.ogp;
        // Bit 2 of the attributes means a transform comes between the wrap mode and the image.
        bool hasMatrix = (attributes & 2) != 0;
        WrapMode wrapMode = ReadWrapMode(buffer, ref Offset);

        Matrix matrix = null;
        if (hasMatrix)
            matrix = ReadMatrix(buffer, ref Offset, EmfRenderBase.ogr);
        Image image = ReadImage(buffer, ref Offset);
        TextureBrush textureBrush = new TextureBrush(image, wrapMode);
        if (hasMatrix)
            textureBrush.Transform = matrix;

        return textureBrush;
    }

    #region Methods
    /// <summary>
    /// Gets the point size of an array
    /// </summary>
    /// <param name="flags">Type</param>
    /// <returns>Point size of an array in bytes</returns>
    private int ReadPointSize(int flags)
    {
        // Bit 0x4000 selects the ogq width for point and rectangle values, and otherwise ogr
        // applies. Example: flags 0x4003 pick ogq.
        if ((flags & 16384) != 0)
            return EmfRenderBase.ogq;
        else
            return EmfRenderBase.ogr;
    }

    private WrapMode ReadWrapMode(byte[] buffer, ref int offset)
    {
        // The wrap mode and the gradient flags are plain integers, each advancing the offset by
        // ogp.
        int value = BitConverter.ToInt32(buffer, offset);
        offset += EmfRenderBase.ogp;
        return (WrapMode)value;
    }

    private Metafiles.GradientBrushFlags ReadGradientBrushFlags(byte[] buffer, ref int offset)
    {
        int value = BitConverter.ToInt32(buffer, offset);
        offset += EmfRenderBase.ogp;
        return (Metafiles.GradientBrushFlags)value;
    }

    /// <summary>
    /// Reads a dynamically sized array of floats
    /// </summary>
    /// <param name="buffer">Raw bytes of metafile record</param>
    /// <param name="offset">a reference to bytearray Offset</param>
    /// <param name="length">a reference to subsection length</param>
    /// <param name="output1">Gets an array that contains the positions of </param>
    /// <param name="output2">Gets an array that contains the blend factors</param>
    /// <returns>Offset after the arrays</returns>
    private int ReadFloatArray(byte[] buffer, int offset, int length, out float[] output1, out float[] output2)
    {
        // The offset is taken by value, and the new one is returned to the caller, so callers
        // assign it back.
        int forwardOffset = offset;
        int count = BitConverter.ToInt32(buffer, forwardOffset);
        forwardOffset += EmfRenderBase.ogp;

        output1 = new float[count];
        output2 = new float[count];
        for (int i = 0; i < count; i++)
        {
            output1[i] = ReadFloat(buffer, forwardOffset, EmfRenderBase.ogr);
            forwardOffset += EmfRenderBase.ogr;
        }
        for (int i = 0; i < count; ++i)
        {
            output2[i] = ReadFloat(buffer, forwardOffset, EmfRenderBase.ogr);
            forwardOffset += EmfRenderBase.ogr;
        }

        // Array.Sort sorts the positions and moves each factor with its position. Example:
        // positions [1, 0, 0.5] with factors [a, b, c] become [0, 0.5, 1] and [b, c, a].
        Array.Sort(output1, output2);

        return forwardOffset;
    }

    private ColorBlend ReadColorBlend(byte[] buffer, ref int Offset, int Length)
    {
        // All positions come first, then all colours, and both arrays are sorted together by
        // position.
        int count = BitConverter.ToInt32(buffer, Offset);
        Offset += EmfRenderBase.ogp;
        float[] positions = new float[count];
        for (int i = 0; i < count; ++i)
        {
            float position = ReadFloat(buffer, Offset, Length);
            Offset += Length;
            positions[i] = position;
        }
        Color[] colors = new Color[count];
        for (int i = 0; i < count; ++i)
        {
            colors[i] = ReadAARRGGBB(buffer, ref Offset);
        }
        ColorBlend blend = new ColorBlend(count);
        Array.Sort(positions, colors);
        blend.Positions = positions;
        blend.Colors = colors;

        return blend;
    }

    private PointF[] ReadPointFArray(byte[] buffer, ref int offset, int count, int poolSize)
    {
        // Reads count points in turn, each as X then Y at the given width; a count of 0 gives an
        // empty array.
        PointF[] pointFarry = new PointF[count];
        for (int i = 0; i < count; i++)
        {
            pointFarry[i] = ReadPointF(buffer, ref offset, poolSize);
        }
        return pointFarry;
    }

    private PointF ReadPointF(byte[] buffer, ref int offset, int length)
    {
        float X = ReadFloat(buffer, offset, length);
        offset += length;
        float Y = ReadFloat(buffer, offset, length);
        offset += length;
        return new PointF(X, Y);
    }

    private RectangleF ReadRectF(byte[] buffer, ref int offset, int length)
    {
        if (buffer == null)
            throw new ArgumentNullException(PdfNamedAction.b(String.Empty, 0));
        // The values are X, Y, Width and Height, each at the given width, and the offset moves
        // past all four.
        float X = ReadFloat(buffer, offset, length);
        offset += length;

        float Y = ReadFloat(buffer, offset, length);
        offset += length;

        float Width = ReadFloat(buffer, offset, length);
        offset += length;

        float Height = ReadFloat(buffer, offset, length);
        offset += length;

        return new RectangleF(X, Y, Width, Height);
    }

    private int ReadInt32(byte[] buffer, ref int offset)
    {
        // Reads at offset but does not advance it; callers that read later fields move the offset
        // themselves.
        return BitConverter.ToInt32(buffer, offset);
    }

    /// <summary>
    /// Read AARRGGBB data and generate Color data.
    /// </summary>
    /// <param name="buffer">Raw bytes of file location</param>
    /// <param name="Offset">a reference to bytearray Offset</param>
    /// <returns>Color After read</returns>
    private Color ReadAARRGGBB(byte[] buffer, ref int Offset)
    {
        if (buffer == null)
            throw new ArgumentNullException(PdfNamedAction.b(String.Empty, 19));
        // The bytes come in blue, green, red, alpha order. Example: 10 20 30 FF gives A=255,
        // R=0x30, G=0x20, B=0x10.
        byte Blue = buffer[Offset];
        ++Offset;

        byte Green = buffer[Offset];
        ++Offset;

        byte Red = buffer[Offset];
        ++Offset;

        byte Alpha = buffer[Offset];
        ++Offset;

        return Color.FromArgb((int)Alpha, (int)Red, (int)Green, (int)Blue);
    }

    private Matrix ReadMatrix(byte[] buffer, ref int Offset, int DirSize)
    {
        if (buffer == null)
            throw new ArgumentNullException(PdfNamedAction.b(String.Empty, 13));
        // The six elements are read in order m11, m12, m21, m22, dx, dy, as the Matrix constructor
        // takes them.
        float[] elements = new float[6];
        for (int i = 0; i < elements.Length; i++)
        {
            float element = ReadFloat(buffer, Offset, DirSize);
            Offset += DirSize;
            elements[i] = element;
        }
        return new Matrix(elements[0], elements[1], elements[2], elements[3],
            elements[4], elements[5]);
    }

    private CombineMode ReadCombinemode(int flags)
    {
        // The mode is bits 8–15 of flags. Example: 0x0105 gives 1, which is CombineMode.Intersect.
        return (CombineMode)(flags >> 8 & 255);
    }

    private MatrixOrder ReadMatrixOrder(int flags)
    {
        // Bit 0x2000 set means Append; it is clear for Prepend.
        if ((flags & 8192) != 0)
            return MatrixOrder.Append;
        return MatrixOrder.Prepend;
    }

    /// <summary>
    /// Reads a dynamically sized array of floats
    /// </summary>
    /// <param name="buffer">Raw bytes of metafile record</param>
    /// <param name="offset">a reference to bytearray Offset</param>
    /// <param name="length">a reference to subsection length</param>
    /// <returns>Float Array</returns>
    private float[] ReadFloatArray(byte[] buffer, ref int offset, int length)
    {
        if (buffer == null)
            throw new ArgumentNullException(PdfNamedAction.b(String.Empty, 9));
        // The count prefix is followed by that many floats at the given width.
        int count = BitConverter.ToInt32(buffer, offset);
        offset += EmfRenderBase.ogp;

        float[] points = new float[count];
        for (int i = 0; i < count; ++i)
        {
            float point = ReadFloat(buffer, offset, length);
            offset += length;
            points[i] = point;
        }
        return points;
    }

    private GraphicsPath ReadRegionPath(byte[] buffer, ref int offset, int length)
    {
        if (buffer == null)
            throw new ArgumentNullException(PdfNamedAction.b(String.Empty, 13));
        // A field in front of the region's path is skipped before the path is read.
        offset += EmfRenderBase.ogp;
        return ReadGraphicsPath(buffer, ref offset);
    }

    private Region ReadRegionNode(byte[] buffer, ref int Offset, int Length)
    {
        if (buffer == null)
            throw new ArgumentNullException(PdfNamedAction.b(String.Empty, 18));
        Region region = null;
        int state = BitConverter.ToInt32(buffer, Offset);
        Offset += EmfRenderBase.ogp;
        // The leading integer picks a rectangle, a path, an empty region or an infinite one;
        // unknown values return null, and MetaCombineCommand then throws.
        switch ((Metafiles.ObjectRegionInitState)state)
        {
            case Metafiles.ObjectRegionInitState.Rectangle:
                RectangleF tempRect = ReadRectF(buffer, ref Offset, Length);
                region = new Region(tempRect);
                break;
            case Metafiles.ObjectRegionInitState.GraphpicsPath:
                GraphicsPath tempPath = ReadRegionPath(buffer, ref Offset, Length);
                if (tempPath != null)
                    region = new Region(tempPath);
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

    private Region MetaCombineCommand(Region SharedRegion, Region OverlayingRegion, CombineMode combineMode)
    {
        if (SharedRegion == null)
            throw new ArgumentNullException(PdfNamedAction.b(String.Empty, 16));
        if (OverlayingRegion == null)
            throw new ArgumentNullException(PdfNamedAction.b(String.Empty, 16));
        // Replace returns a clone of the overlay, and the other modes change SharedRegion in place
        // and return it. An unknown mode returns SharedRegion unchanged.
        switch (combineMode)
        {
            case CombineMode.Replace:
                SharedRegion = OverlayingRegion.Clone();
                break;
            case CombineMode.Intersect:
                SharedRegion.Intersect(OverlayingRegion);
                break;
            case CombineMode.Union:
                SharedRegion.Union(OverlayingRegion);
                break;
            case CombineMode.Xor:
                SharedRegion.Xor(OverlayingRegion);
                break;
            case CombineMode.Exclude:
                SharedRegion.Exclude(OverlayingRegion);
                break;
            case CombineMode.Complement:
                SharedRegion.Complement(OverlayingRegion);
                break;
        }
        return SharedRegion;
    }

    private int GetObjectId(int flags)
    {
        // The slot is the low byte, so it ranges from 0 to 255.
        return flags & 255;
    }

    private bool IsColorInline(int flags)
    {
        // Bit 0x8000 means the brush is an inline colour and not a cache index.
        return (flags & 32768) > 0;
    }

    private FillMode ReadFillMode(int flags)
    {
        // The same bit 0x2000 that means Append for transforms selects Winding here.
        if ((flags & 8192) != 0)
            return FillMode.Winding;
        return FillMode.Alternate;
    }

    private Brush ReadBrush(byte[] buffer, ref int Offset, int flags)
    {
        Brush brush;
        // An inline colour makes a new SolidBrush that callers of this overload do not dispose; an
        // index returns whatever Stack.GetBrush gives for that slot.
        if (IsColorInline(flags))
        {
            Color color = ReadAARRGGBB(buffer, ref Offset);
            brush = new SolidBrush(color);
        }
        else
        {
            int brushIndex = BitConverter.ToInt32(buffer, Offset);
            Offset += EmfRenderBase.ogp;
            brush = Stack.GetBrush(brushIndex);
        }
        return brush;
    }

    private Brush ReadBrush(byte[] buffer, ref int Offset, int backFlags, out bool InPlace)
    {
        Brush brush;
        // Identical to the overload above, but InPlace tells the caller whether the brush was
        // created here, so only such brushes are disposed.
        if (IsColorInline(backFlags))
        {
            Color color = ReadAARRGGBB(buffer, ref Offset);
            brush = new SolidBrush(color);
            InPlace = true;
        }
        else
        {
            int brushIndex = BitConverter.ToInt32(buffer, Offset);
            Offset += EmfRenderBase.ogp;
            brush = Stack.GetBrush(brushIndex);
            InPlace = false;
        }
        return brush;
    }

    private Rectangle ReadRect(byte[] buffer, ref int offset)
    {
        int Length = EmfRenderBase.ogp;
        // Four integers, X, Y, width and height, used for the EMF header bounds.
        int X = BitConverter.ToInt32(buffer, offset);
        offset += Length;

        int Y = BitConverter.ToInt32(buffer, offset);
        offset += Length;

        int rectWidth = BitConverter.ToInt32(buffer, offset);
        offset += Length;

        int rectHeight = BitConverter.ToInt32(buffer, offset);
        offset += Length;

        return new Rectangle(X, Y, rectWidth, rectHeight);
    }

    private bool IsValidRect(RectangleF rectF)
    {
        // Only NaN is rejected; infinite, negative or zero sizes pass.
        if (float.IsNaN(rectF.X) || float.IsNaN(rectF.Y)
            || float.IsNaN(rectF.Width))
            return false;
        return !float.IsNaN(rectF.Height);
    }

    private MemoryStream ToMemoryStream(Image image)
    {
        // Null images, non-bitmaps and PNG bitmaps return null, and callers then draw the original
        // image.
        if (image == null || !(image is Bitmap) || image.RawFormat.Equals(ImageFormat.Png))
            return null;

        MemoryStream ms = new MemoryStream();
        // The quality parameter is set to 100.
        EncoderParameter quality = new EncoderParameter(System.Drawing.Imaging.Encoder.Quality, (byte)100);
        EncoderParameters parameters = new EncoderParameters(1);
        parameters.Param[0] = quality;
        ImageCodecInfo codec = null;
        foreach (ImageCodecInfo info in ImageCodecInfo.GetImageEncoders())
        {
            // The encoder is chosen by matching its MIME type against the string from
            // PdfNamedAction.b.
            if (info.MimeType == PdfNamedAction.b(String.Empty, 6))
            {
                codec = info;
                break;
            }
        }
        // Without a matching encoder the stream is disposed and null is returned.
        if (codec == null)
        {
            ms.Dispose();
            return null;
        }
        try
        {
            try
            {
                image.Save(ms, codec, parameters);
            }
            catch
            {
                // A failed save disposes the stream and returns null, and the caller falls back to
                // the original image.
                ms.Dispose();
                ms = null;
            }
        }
        finally
        {
            quality.Dispose();
        }
        return ms;
    }

    private bool ContainsDevanagari(string text)
    {
        foreach (char ch in text)
        {
            // 2304 to 2431 is U+0900 to U+097F, the Unicode Devanagari block; the first match
            // returns true.
            if (ch >= 2304 && ch <= 2431)
                return true;
        }
        return false;
    }
    #endregion
}

/*
 * Turns EMF+ metafile records into calls on the MetafileSource returned by jnq(), acting as the
 * per-record callback of metafile enumeration. EmfPlusPlayRecord copies each record's bytes, lets
 * ForwardEmfRecord pass through plain EMF records that follow a GetDC, and then dispatches on the
 * record type to one Process method. Object records decode pens, brushes, paths, regions, images,
 * fonts and string formats and store them in the ObjectTable under an id taken from the low byte
 * of the flags. Drawing, clipping and state records later fetch them by that id, so an Object
 * record must come before any record that uses its id. Save and container records also park states
 * in the same table under a stack index, for Restore and EndContainer to fetch. The fields plo,
 * plp and plq carry state from one record to the next.
 */
using System;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Drawing.Imaging;
using System.Drawing.Text;
using System.Text;
using LanvoDex.Actions;
using LanvoDex.Graphics;
using LanvoDex.Graphics.Images.Metafiles;
using System.IO;
using System.Runtime.InteropServices;

/// <summary>
/// Each instance owns one ObjectTable (plk), created in both constructors, so object ids and stack
/// indexes stay valid across all records of one playback.
/// </summary>
internal class MetafilePlayer : EmfPlayer
{
    #region Properties

    /// <summary>
    /// Returns pln, which only the MetafileType constructor assigns in this class.
    /// </summary>
    public override MetafileType GetMetafileType()
    {
        return pln;
    }

    /// <summary>
    /// Exposes plk, the table that holds decoded objects, saved graphics states and containers by
    /// id or stack index; despite its name it stores live objects, not bytes.
    /// </summary>
    private ObjectTable ObjectToByteConvertor
    {
        get { return plk; }
    }

    #endregion

    #region Constructor

    /// <summary>
    /// Sets up playback for a metafile of known type and page size; plq starts true so the
    /// FillRects check applies, and pll and plm are built from the width and the height.
    /// </summary>
    public MetafilePlayer(MetafileType type, SizeF size)
        : base(size)
    {
        this.plk = new ObjectTable();
        this.plq = true;
        this.pln = type;
        this.pll = new PdfUnitConvertor(size.Width);
        this.plm = new PdfUnitConvertor(size.Height);
    }

    /// <summary>
    /// Builds the player around an existing MetafileSource; unlike the other constructor it does
    /// not set pln, and the size is used only for pll and plm because the base receives the source.
    /// </summary>
    public MetafilePlayer(MetafileSource graphics, SizeF size)
        : base(graphics)
    {
        this.plk = new ObjectTable();
        this.plq = true;
        this.pll = new PdfUnitConvertor(size.Width);
        this.plm = new PdfUnitConvertor(size.Height);
    }

    #endregion

    #region override methods

    /// <summary>
    /// Supplies the enumeration callback, so every record of the metafile is routed to
    /// EmfPlusPlayRecord through this delegate.
    /// </summary>
    protected override Graphics.EnumerateMetafileProc __n5feceb66ffc86f38d952786c()
    {
        return new Graphics.EnumerateMetafileProc(this.EmfPlusPlayRecord);
    }

    #endregion

    #region Callback record method

    /// <summary>
    /// Handles one record. The unmanaged payload is copied first, so every Process method works on
    /// a managed array of sizeData bytes. Any exception thrown while a record is handled is
    /// swallowed and true is still returned, so enumeration goes on with the next record even when
    /// one fails to decode.
    /// </summary>
    private bool EmfPlusPlayRecord(EmfPlusRecordType recordType, int flags, int sizeData, IntPtr data, PlayRecordCallback callback)
    {
        // When data is IntPtr.Zero the array keeps sizeData zero bytes, so handlers read zeros
        // instead of getting null.
        byte[] eventData = new byte[sizeData];

        if (data != IntPtr.Zero)
        {
            Marshal.Copy(data, eventData, 0, sizeData);
        }

        // Runs before dispatch for every record, so the GetDC pass-through state in plo is updated
        // even for records that are handled below.
        this.ForwardEmfRecord(recordType, flags, sizeData, data, callback);

        try
        {
            // These two EMF records are tested before the switch and return at once, so they never
            // reach PlayRecord through the default branch.
            if (recordType == EmfPlusRecordType.EmfHeader)
            {
                this.ProcessEmfPlusHeader(eventData);
                return true;
            }

            if (recordType == EmfPlusRecordType.EmfEof)
            {
                this.ProcessEndFile();
                return true;
            }

            // Most handlers also receive flags, because the object id, coordinate size, combine
            // mode, fill mode or matrix order are packed into its bits.
            switch (recordType)
            {
                case EmfPlusRecordType.Header:
                    this.ProcessHeader(eventData, flags);
                    break;
                case EmfPlusRecordType.EndOfFile:
                    this.ProcessEndFile();
                    break;
                case EmfPlusRecordType.Object:
                    this.ProcessObject(eventData, flags);
                    break;
                case EmfPlusRecordType.Clear:
                    this.ProcessClear(eventData);
                    break;
                case EmfPlusRecordType.FillRects:
                    this.ProcessFillRects(eventData, flags);
                    break;
                case EmfPlusRecordType.DrawRects:
                    this.ProcessDrawRects(eventData, flags);
                    break;
                case EmfPlusRecordType.FillPolygon:
                    this.ProcessFillPolygon(eventData, flags);
                    break;
                case EmfPlusRecordType.DrawLines:
                    this.ProcessDrawLines(eventData, flags);
                    break;
                case EmfPlusRecordType.FillEllipse:
                    this.ProcessFillEllipse(eventData, flags);
                    break;
                case EmfPlusRecordType.DrawEllipse:
                    this.ProcessDrawEllipse(eventData, flags);
                    break;
                case EmfPlusRecordType.FillPie:
                    this.ProcessFillPie(eventData, flags);
                    break;
                case EmfPlusRecordType.DrawPie:
                    this.ProcessDrawPie(eventData, flags);
                    break;
                case EmfPlusRecordType.DrawArc:
                    this.ProcessDrawArc(eventData, flags);
                    break;
                case EmfPlusRecordType.FillRegion:
                    this.ProcessFillRegion(eventData, flags);
                    break;
                case EmfPlusRecordType.FillPath:
                    this.ProcessFillPath(eventData, flags);
                    break;
                case EmfPlusRecordType.DrawPath:
                    this.ProcessDrawPath(eventData, flags);
                    break;
                case EmfPlusRecordType.FillClosedCurve:
                    this.ProcessFillClosedCurve(eventData, flags);
                    break;
                case EmfPlusRecordType.DrawClosedCurve:
                    this.ProcessDrawClosedCurve(eventData, flags);
                    break;
                case EmfPlusRecordType.DrawCurve:
                    this.ProcessDrawCurve(eventData, flags);
                    break;
                case EmfPlusRecordType.DrawBeziers:
                    this.ProcessDrawBeziers(eventData, flags);
                    break;
                case EmfPlusRecordType.DrawImage:
                    this.ProcessDrawImage(eventData, flags);
                    break;
                case EmfPlusRecordType.DrawImagePoints:
                    this.ProcessDrawImagePoints(eventData, flags);
                    break;
                case EmfPlusRecordType.DrawString:
                    this.ProcessDrawString(eventData, flags);
                    break;
                case EmfPlusRecordType.SetRenderingOrigin:
                    this.ProcessSetRenderingOrigin(eventData);
                    break;
                case EmfPlusRecordType.SetAntiAliasMode:
                    this.ProcessSetAntiAliasMode(eventData, flags);
                    break;
                case EmfPlusRecordType.SetTextRenderingHint:
                    this.ProcessSetTextRenderingHint(flags);
                    break;
                case EmfPlusRecordType.SetTextContrast:
                    this.ProcessSetTextContrast(flags);
                    break;
                case EmfPlusRecordType.SetInterpolationMode:
                    this.ProcessSetInterpolationMode(eventData, flags);
                    break;
                case EmfPlusRecordType.SetPixelOffsetMode:
                    this.ProcessSetPixelOffsetMode(eventData, flags);
                    break;
                case EmfPlusRecordType.SetCompositingMode:
                    this.ProcessSetCompositingMode(eventData, flags);
                    break;
                case EmfPlusRecordType.SetCompositingQuality:
                    this.ProcessSetCompositingQuality(eventData, flags);
                    break;
                case EmfPlusRecordType.Save:
                    this.ProcessSave(eventData);
                    break;
                case EmfPlusRecordType.Restore:
                    this.ProcessRestore(eventData);
                    break;
                case EmfPlusRecordType.BeginContainer:
                    this.ProcessBeginContainer(eventData, flags);
                    break;
                case EmfPlusRecordType.BeginContainerNoParams:
                    this.ProcessBeginContainerNoParams(eventData);
                    break;
                case EmfPlusRecordType.EndContainer:
                    this.ProcessEndContainer(eventData);
                    break;
                case EmfPlusRecordType.SetWorldTransform:
                    this.ProcessSetWorldTransform(eventData);
                    break;
                case EmfPlusRecordType.ResetWorldTransform:
                    this.ProcessResetWorldTransform(eventData);
                    break;
                case EmfPlusRecordType.MultiplyWorldTransform:
                    this.ProcessMultiplyWorldTransform(eventData, flags);
                    break;
                case EmfPlusRecordType.TranslateWorldTransform:
                    this.ProcessTranslateWorldTransform(eventData, flags);
                    break;
                case EmfPlusRecordType.ScaleWorldTransform:
                    this.ProcessScaleWorldTransform(eventData, flags);
                    break;
                case EmfPlusRecordType.RotateWorldTransform:
                    this.ProcessRotateWorldTransform(eventData, flags);
                    break;
                case EmfPlusRecordType.SetPageTransform:
                    // The page transform is processed only while jnq().oej() returns false, and
                    // jnq().odx(true) is called before the record is processed.
                    if (!jnq().oej())
                    {
                        jnq().odx(true);
                        this.ProcessSetPageTransform(eventData, flags);
                    }
                    break;
                case EmfPlusRecordType.ResetClip:
                    this.ProcessResetClip(eventData);
                    break;
                case EmfPlusRecordType.SetClipRect:
                    this.ProcessSetClipRect(eventData, flags);
                    break;
                case EmfPlusRecordType.SetClipPath:
                    this.ProcessSetClipPath(eventData, flags);
                    break;
                case EmfPlusRecordType.SetClipRegion:
                    this.ProcessSetClipRegion(eventData, flags);
                    break;
                case EmfPlusRecordType.OffsetClip:
                    this.ProcessOffsetClip(eventData);
                    break;
                case EmfPlusRecordType.DrawDriverString:
                    this.ProcessDrawDriverString(eventData, flags);
                    break;
                // Any type without a handler here, including the EMF record range apart from
                // header and end-of-file, goes to the base PlayRecord unchanged.
                default:
                    this.PlayRecord(recordType, flags, sizeData, data, callback);
                    break;
            }
        }
        catch
        {
        }
        return true;
    }

    /// <summary>
    /// Passes plain EMF records through after a GetDC record. While plo is set, each record in the
    /// EmfMin to EmfMax range is played with PlayRecord, and the first record outside that range
    /// clears plo. Example: GetDC, two EMF records, then an EMF+ FillRects; the two EMF records are
    /// played here and FillRects ends the run.
    /// </summary>
    private void ForwardEmfRecord(EmfPlusRecordType recordType, int flags, int dataSize, IntPtr data, PlayRecordCallback callbackData)
    {
        // In an EmfPlusDual metafile a GetDC does not start a pass-through run, and plo keeps its
        // value.
        if (recordType == EmfPlusRecordType.GetDC && jnu() != MetafileType.EmfPlusDual)
        {
            plo = true;
            return;
        }

        if (!plo)
        {
            return;
        }

        if (recordType >= EmfPlusRecordType.EmfMin && recordType <= EmfPlusRecordType.EmfMax)
        {
            this.PlayRecord(recordType, flags, dataSize, data, callbackData);
        }
        else
        {
            plo = false;
        }
    }

    #endregion

    #region Process Control Record

    /// <summary>
    /// Sets the initial placement from the integer bounds at the start of the EMF header. A
    /// rectangle that is not at the origin grows by one in width and height and is moved to the
    /// origin, and its old location sets the offset. Each scale is display size over rectangle
    /// size, or 1 when they match. Example: bounds (0,0,200,100) on a 400 by 100 display give scale
    /// (2,1) and an empty origin.
    /// </summary>
    private void ProcessEmfPlusHeader(byte[] eventData)
    {
        if (eventData == null)
        {
            throw new ArgumentNullException(PdfNamedAction.b("her", 10));
        }

        int offset = 0;
        Rectangle rectangle = this.ReadRectangle(eventData, ref offset);
        PointF location = rectangle.Location;

        if (location != PointF.Empty)
        {
            rectangle.Width++;
            rectangle.Height++;
            rectangle.Location = Point.Empty;
        }

        // When jnq().oek() is true the display size is the rectangle's own size, so any scale that
        // reaches jnq().odt below works out to 1.
        SizeF display = jnq().oek() ? (SizeF)rectangle.Size : jnq().oeb().Size;

        float scaleX = display.Width == rectangle.Width ? 1f : display.Width / rectangle.Width;
        float scaleY = display.Height + location.Y == rectangle.Height ? 1f : display.Height / rectangle.Height;
        PointF origin = PointF.Empty;

        // Negative offsets shrink the display extent before dividing, and the origin moves content
        // back by the offset plus 2. Example: location (10,5) with a 100 by 50 rectangle gives a
        // 101 by 51 rectangle at the origin and origin (-8,-3).
        if (location != PointF.Empty)
        {
            if (location.X < 0f)
            {
                scaleX = display.Width + location.X == rectangle.Width
                    ? 1f
                    : (display.Width + location.X) / rectangle.Width;
            }

            if (location.Y < 0f)
            {
                scaleY = display.Height + location.Y == rectangle.Height
                    ? 1f
                    : (display.Height + location.Y) / rectangle.Height;
            }

            origin = new PointF(-location.X + 2f, -location.Y + 2f);
        }

        // Offset and scale are applied only when neither coordinate of the location is negative;
        // with a negative location the scales computed above are not applied here.
        if (location.X >= 0f && location.Y >= 0f)
        {
            jnq().odt(origin, new SizeF(scaleX, scaleY));
        }

        // Called whether or not the offset and scale were applied.
        this.RefreshTransform();
    }

    /// <summary>
    /// Takes the page unit and scale from jny() and jnw() instead of from the record bytes; each is
    /// applied only when it differs from the Display unit or from a scale of 1.
    /// </summary>
    private void ProcessHeader(byte[] eventData, int flags)
    {
        if (jny() != GraphicsUnit.Display)
        {
            jnq().odx(jny());
        }

        if (jnw() != 1f)
        {
            jnq().odt(jnw());
        }
    }

    private void RefreshTransform()
    {
        jnq().oev();
    }

    /// <summary>
    /// Both the EMF end-of-file and the EMF+ EndOfFile record lead here, so jnq().oew() can run
    /// twice for one metafile.
    /// </summary>
    private void ProcessEndFile()
    {
        jnq().oew();
    }

    private void ProcessResetClip(byte[] eventData)
    {
        if (eventData == null)
        {
            throw new ArgumentNullException(PdfNamedAction.b("」叱ヺ㦽▧荊騸", 19));
        }

        jnq().oer();
    }

    /// <summary>
    /// The clip rectangle is four floats of ByteSizes.jnh each, whatever the coordinate flag, and
    /// the combine mode comes from bits 8 to 15 of flags.
    /// </summary>
    private void ProcessSetClipRect(byte[] eventData, int flags)
    {
        if (eventData == null)
        {
            throw new ArgumentNullException(PdfNamedAction.b("Lᘌ䇰㱬ⵍ", 15));
        }

        int a = 0;
        int ofh = ByteSizes.jnh;
        RectangleF rect = ReadRectangleF(eventData, ref a, ofh);
        CombineMode cmbMode = GetCombineMode(flags);

        jnq().odt(rect, cmbMode);
    }

    /// <summary>
    /// The path is looked up by the object id in the low byte of flags; if that id holds no
    /// GraphicsPath the record is ignored and the clip stays as it was.
    /// </summary>
    private void ProcessSetClipPath(byte[] eventData, int flags)
    {
        if (eventData == null)
        {
            throw new ArgumentNullException(PdfNamedAction.b("Leᘨ", 12));
        }

        CombineMode combineMode = GetCombineMode(flags);
        GraphicsPath path = ObjectToByteConvertor.mra(GetObjectId(flags)) as GraphicsPath;

        if (path == null)
        {
            return;
        }

        jnq().odt(path, combineMode);
    }

    /// <summary>
    /// Same lookup as ProcessSetClipPath but for a Region; an id without a Region leaves the clip
    /// unchanged.
    /// </summary>
    private void ProcessSetClipRegion(byte[] eventData, int flags)
    {
        if (eventData == null)
        {
            throw new ArgumentNullException(PdfNamedAction.b("」叱ヺ䘨枫莭术嵱丳㞵Ŷᐸ䃺棼ᙾ颀終端横缆耈恊㥌㉎䭐䕒", 19));
        }

        CombineMode combineMode = GetCombineMode(flags);
        Region region = ObjectToByteConvertor.mra(GetObjectId(flags)) as Region;

        if (region == null)
        {
            return;
        }

        jnq().odt(region, combineMode);
    }

    private void ProcessOffsetClip(byte[] eventData)
    {
        if (eventData == null)
        {
            throw new ArgumentNullException(PdfNamedAction.b("", 0));
        }

        int a = 0;
        int ofh = ByteSizes.jnh;
        float dx = this.jnr(eventData, a, ofh);
        a += ofh;
        float dy = this.jnr(eventData, a, ofh);
        a += ofh;
        jnq().odt(dx, dy);
    }

    /// <summary>
    /// Looks up what Save stored under the stack index in the record's first Int32; an entry that
    /// is not a GraphicsState is passed to jnq().odt as null.
    /// </summary>
    private void ProcessRestore(byte[] eventData)
    {
        if (eventData == null)
        {
            throw new ArgumentNullException(PdfNamedAction.b("", 5));
        }

        int stackIndex = BitConverter.ToInt32(eventData, 0);
        GraphicsState state = ObjectToByteConvertor.mrb(stackIndex) as GraphicsState;
        jnq().odt(state);
    }

    /// <summary>
    /// Stores the state returned by jnq().oet() under the record's stack index, in the same table
    /// that holds decoded objects, for a later Restore with that index.
    /// </summary>
    private void ProcessSave(byte[] eventData)
    {
        if (eventData == null)
        {
            throw new ArgumentNullException(PdfNamedAction.b("", 17));
        }

        int stackIndex = BitConverter.ToInt32(eventData, 0);
        ObjectToByteConvertor.mqy(stackIndex, (object)jnq().oet());
    }

    /// <summary>
    /// Skipped when jnq().oek() is true, as is EndContainer, so in that mode these containers are
    /// neither opened nor closed. Otherwise the destination and source rectangles come first, the
    /// page unit is the whole flags value, and the stack index follows the rectangles.
    /// </summary>
    private void ProcessBeginContainer(byte[] eventData, int flags)
    {
        if (jnq().oek())
        {
            return;
        }

        if (eventData == null)
        {
            throw new ArgumentNullException(PdfNamedAction.b("", 15));
        }

        int offset = 0;
        int sizeFloat = ByteSizes.jnh;
        RectangleF rectDest = ReadRectangleF(eventData, ref offset, sizeFloat);
        RectangleF rectSrc = ReadRectangleF(eventData, ref offset, sizeFloat);
        GraphicsUnit pageUnit = (GraphicsUnit)flags;
        GraphicsContainer state = jnq().odt(rectDest, rectSrc, pageUnit);

        // PeekInt32 does not advance offset, which is harmless here because nothing is read after
        // the stack index.
        int stackIndex = PeekInt32(eventData, ref offset);
        ObjectToByteConvertor.mqy(stackIndex, (object)state);
    }

    /// <summary>
    /// Unlike ProcessBeginContainer this handler is not skipped when jnq().oek() is true, while the
    /// matching EndContainer is.
    /// </summary>
    private void ProcessBeginContainerNoParams(byte[] eventData)
    {
        if (eventData == null)
        {
            throw new ArgumentNullException(PdfNamedAction.b("", 4));
        }

        // The container is opened before the stack index is read; the index is the record's only
        // field, at offset 0.
        GraphicsContainer state = jnq().oeq();
        int offset = 0;
        int stackIndex = PeekInt32(eventData, ref offset);
        ObjectToByteConvertor.mqy(stackIndex, (object)state);
    }

    /// <summary>
    /// Fetches the container that either BeginContainer handler stored under the stack index; an
    /// entry that is not a GraphicsContainer is passed on as null.
    /// </summary>
    private void ProcessEndContainer(byte[] eventData)
    {
        if (jnq().oek())
        {
            return;
        }

        if (eventData == null)
        {
            throw new ArgumentNullException(PdfNamedAction.b("LᘌṎ㕐ᵒ栔橖", 0));
        }

        int stackIndex = BitConverter.ToInt32(eventData, 0);
        GraphicsContainer state = ObjectToByteConvertor.mrb(stackIndex) as GraphicsContainer;
        jnq().odt(state);
    }

    /// <summary>
    /// Reads six floats at ByteSizes.jnh spacing as the new world matrix; a null array is rejected
    /// by ReadMatrix rather than here.
    /// </summary>
    private void ProcessSetWorldTransform(byte[] eventData)
    {
        int a = 0;
        int ofh = ByteSizes.jnh;
        Matrix xform = ReadMatrix(eventData, ref a, ofh);
        jnq().odx(xform);
    }

    private void ProcessResetWorldTransform(byte[] eventData)
    {
        if (eventData == null)
        {
            throw new ArgumentNullException(PdfNamedAction.b("≖㽘", 1));
        }

        jnq().oes();
    }

    /// <summary>
    /// The matrix is combined in Append order when flag bit 0x2000 is set and in Prepend order
    /// otherwise; translate, scale and rotate use the same rule.
    /// </summary>
    private void ProcessMultiplyWorldTransform(byte[] eventData, int flags)
    {
        if (eventData == null)
        {
            throw new ArgumentNullException(PdfNamedAction.b("≖ễ䕠新楢穤簦筨株㡬䌮ࡰ≲㵴⍶䱸℺㾼♾", 3));
        }

        int a = 0;
        int ofh = ByteSizes.jnh;
        Matrix matrix = ReadMatrix(eventData, ref a, ofh);
        MatrixOrder matrixOrder = GetMatrixOrder(flags);

        jnq().odt(matrix, matrixOrder);
    }

    private void ProcessTranslateWorldTransform(byte[] eventData, int flags)
    {
        if (eventData == null)
        {
            throw new ArgumentNullException(PdfNamedAction.b("毁觑脒㵳뽕≖ễ䥰筲栴㡶䔸㹺㕼⩾嵀", 19));
        }

        int a = 0;
        int ofh = ByteSizes.jnh;
        float dx = this.jnr(eventData, a, ofh);
        a += ofh;
        float dy = this.jnr(eventData, a, ofh);
        a += ofh;
        MatrixOrder matrixOrder = GetMatrixOrder(flags);
        jnq().odt(dx, dy, matrixOrder);
    }

    private void ProcessScaleWorldTransform(byte[] eventData, int flags)
    {
        if (eventData == null)
        {
            throw new ArgumentNullException(PdfNamedAction.b("穖翘瓚蕜歞穠笢", 12));
        }

        int a = 0;
        int ofh = ByteSizes.jnh;
        float sx = this.jnr(eventData, a, ofh);
        a += ofh;
        float sy = this.jnr(eventData, a, ofh);
        a += ofh;
        MatrixOrder matrixOrder = GetMatrixOrder(flags);
        jnq().odx(sx, sy, matrixOrder);
    }

    private void ProcessRotateWorldTransform(byte[] eventData, int flags)
    {
        if (eventData == null)
        {
            throw new ArgumentNullException(PdfNamedAction.b("捎袬㵮뻰≲㵴⍶䱸℺㾼♾", 1));
        }

        int a = 0;
        int ofh = ByteSizes.jnh;
        float angle = this.jnr(eventData, a, ofh);
        MatrixOrder matrixOrder = GetMatrixOrder(flags);
        jnq().odt(angle, matrixOrder);
    }

    /// <summary>
    /// The unit is the whole flags value and the scale is the first float. A World unit leaves the
    /// page transform as it was; Point is kept, any other unit becomes Display, and the scale is
    /// multiplied by jnq().oef() first, so scale 2 with oef() 1.5 passes 3.
    /// </summary>
    private void ProcessSetPageTransform(byte[] eventData, int flags)
    {
        if (eventData == null)
        {
            throw new ArgumentNullException(PdfNamedAction.b("朳極", 11));
        }

        GraphicsUnit unit = (GraphicsUnit)flags;
        float scale = BitConverter.ToSingle(eventData, 0);

        if (unit == GraphicsUnit.World)
        {
            return;
        }

        MetafileSource source = jnq();
        source.odx(unit == GraphicsUnit.Point ? GraphicsUnit.Point : GraphicsUnit.Display);
        jnq().odt(jnq().oef() * scale);
    }

    private void ProcessSetCompositingQuality(byte[] eventData, int flags)
    {
    }

    private void ProcessSetPixelOffsetMode(byte[] eventData, int flags)
    {
    }

    private void ProcessSetCompositingMode(byte[] eventData, int flags)
    {
    }

    /// <summary>
    /// The origin is two Int32 values, x then y, at ByteSizes.jnf spacing.
    /// </summary>
    private void ProcessSetRenderingOrigin(byte[] eventData)
    {
        if (eventData == null)
        {
            throw new ArgumentNullException(PdfNamedAction.b("毁䩫筨橫瑦穨竪䅬≮窰㉲≴ⱶ", 17));
        }

        int a = 0;
        int b = ByteSizes.jnf;
        int x = BitConverter.ToInt32(eventData, a);
        a += b;
        int y = BitConverter.ToInt32(eventData, a);
        Point org = new Point(x, y);
        jnq().odt(org);
    }

    private void ProcessSetAntiAliasMode(byte[] eventData, int flags)
    {
        if (eventData == null)
        {
            throw new ArgumentNullException(PdfNamedAction.b("｟", 10));
        }
    }

    /// <summary>
    /// The hint is the whole flags value cast directly, and it is set on the object returned by
    /// jnq().oec().
    /// </summary>
    private void ProcessSetTextRenderingHint(int flags)
    {
        TextRenderingHint hint = (TextRenderingHint)flags;
        jnq().oec().TextRenderingHint = hint;
    }

    private void ProcessSetTextContrast(int flags)
    {
    }

    private void ProcessSetInterpolationMode(byte[] eventData, int flags)
    {
    }

    #endregion

    #region Process Object Record

    /// <summary>
    /// Decodes one object definition and stores it under its id. The type is bits 8 to 15 of flags,
    /// masked but not shifted, and the id is bits 0 to 7, so flags 0x0203 give type bits 0x0200 and
    /// id 3. A type with no reader here, or a reader returning null, leaves the table entry as it
    /// was.
    /// </summary>
    private void ProcessObject(byte[] eventData, int flags)
    {
        if (eventData == null)
        {
            throw new ArgumentNullException(PdfNamedAction.b("≖㽘Ṛ䱜℞⥠⁢潤", 3));
        }

        ObjectType objectType = (ObjectType)(flags & 0xFF00);
        int objectId = GetObjectId(flags);
        int offset = 0;
        object value = null;

        switch (objectType)
        {
            case ObjectType.Brush:
                value = ReadBrushObject(eventData, ref offset);
                break;
            case ObjectType.Pen:
                value = ReadPen(eventData, ref offset);
                break;
            case ObjectType.Path:
                value = ReadPath(eventData, ref offset);
                break;
            case ObjectType.Region:
                value = ReadRegion(eventData, ref offset);
                break;
            case ObjectType.Image:
                value = ReadImage(eventData, ref offset);
                break;
            case ObjectType.Font:
                value = ReadFont(eventData, ref offset);
                break;
            case ObjectType.StringFormat:
                value = ReadStringFormat(eventData, ref offset);
                break;
        }

        if (value != null)
        {
            ObjectToByteConvertor.mqz(objectId, value);
        }
    }

    #endregion

    #region Process Graphics State Record

    /// <summary>
    /// Reads one colour in the blue, green, red, alpha byte order of ReadColor and passes it to
    /// jnq().odt.
    /// </summary>
    private void ProcessClear(byte[] eventData)
    {
        if (eventData == null)
        {
            throw new ArgumentNullException(PdfNamedAction.b("≖䭘Ṛ䱜℞はポ䡢筤致⍦ၨ罪䵬≮㩰⽲㭴≶㉸⭺", 14));
        }

        int a = 0;
        Color color = ReadColor(eventData, ref a);
        jnq().odt(color);
    }

    #endregion

    #region Process Primitive Vector Graphics Record

    /// <summary>
    /// Draws a polyline with the pen stored under the flags' object id; if there is no pen the
    /// record is dropped. An Int32 point count follows, then the points at the coordinate size
    /// chosen by flag 0x4000.
    /// </summary>
    private void ProcessDrawLines(byte[] eventData, int flags)
    {
        if (eventData == null)
        {
            throw new ArgumentNullException(PdfNamedAction.b("≺㎼㽾", 14));
        }

        Pen pen = ObjectToByteConvertor.mra(GetObjectId(flags)) as Pen;
        if (pen == null)
        {
            return;
        }

        int startIndex = 0;
        int sizeData = ByteSizes.jnf;
        int numOfPoints = BitConverter.ToInt32(eventData, startIndex);
        startIndex += sizeData;

        sizeData = this.GetCoordinateSize(flags);
        PointF[] pts = ReadPoints(eventData, ref startIndex, numOfPoints, sizeData);

        jnq().odt(pen, pts);
    }

    /// <summary>
    /// The brush is inline or given by id (see ReadBrush); then come a rectangle count and that
    /// many rectangles at the coordinate size from the flags.
    /// </summary>
    private void ProcessFillRects(byte[] eventData, int flags)
    {
        if (eventData == null)
        {
            throw new ArgumentNullException(PdfNamedAction.b("", 3));
        }

        int startIndex = 0;
        Brush brush = ReadBrush(eventData, ref startIndex, flags);
        int sizeData = ByteSizes.jnf;
        int sizeRect = BitConverter.ToInt32(eventData, startIndex);
        startIndex += sizeData;

        sizeData = this.GetCoordinateSize(flags);
        RectangleF[] rects = new RectangleF[sizeRect];

        for (int i = 0; i < sizeRect; i++)
        {
            RectangleF rc = ReadRectangleF(eventData, ref startIndex, sizeData);
            rects[i] = rc;
        }

        // While plq is still true, the first FillRects whose brush is not a SolidBrush, or whose
        // colour has any channel at 255, is dropped and clears plq; solid brushes below 255 on
        // every channel are drawn and leave plq set. Example: if the first fill is opaque white
        // (A=255) it is skipped, and every later FillRects is drawn.
        if (plq)
        {
            SolidBrush solidBrush = brush as SolidBrush;
            if (solidBrush == null
                || solidBrush.Color.A == 255
                || solidBrush.Color.R == 255
                || solidBrush.Color.G == 255
                || solidBrush.Color.B == 255)
            {
                plq = false;
                return;
            }
        }

        jnq().odt(brush, rects);
    }

    /// <summary>
    /// Same layout as FillRects after the brush field, but the pen comes from the object id and the
    /// plq check does not apply.
    /// </summary>
    private void ProcessDrawRects(byte[] eventData, int flags)
    {
        if (eventData == null)
        {
            throw new ArgumentNullException(PdfNamedAction.b("≻搀㩂㥄㱆⹈≺㍼㵾㡀㙂㉄〆", 13));
        }

        Pen pen = ObjectToByteConvertor.mra(GetObjectId(flags)) as Pen;
        if (pen == null)
        {
            return;
        }

        int startIndex = 0;
        int sizeData = ByteSizes.jnf;
        int sizeRect = BitConverter.ToInt32(eventData, startIndex);
        startIndex += sizeData;

        sizeData = this.GetCoordinateSize(flags);
        RectangleF[] rects = new RectangleF[sizeRect];

        for (int i = 0; i < sizeRect; i++)
        {
            RectangleF rc = ReadRectangleF(eventData, ref startIndex, sizeData);
            rects[i] = rc;
        }

        jnq().odt(pen, rects);
    }

    /// <summary>
    /// Brush, point count, then points; no object id is looked up, so the polygon goes to jnq().odt
    /// with whatever ReadBrush returned.
    /// </summary>
    private void ProcessFillPolygon(byte[] eventData, int flags)
    {
        if (eventData == null)
        {
            throw new ArgumentNullException(PdfNamedAction.b("≖阘㡚䉜神楠", 14));
        }

        int startIndex = 0;
        Brush brush = ReadBrush(eventData, ref startIndex, flags);
        int sizeData = ByteSizes.jnf;
        int numOfPoints = BitConverter.ToInt32(eventData, startIndex);
        startIndex += sizeData;
        sizeData = this.GetCoordinateSize(flags);
        PointF[] pts = ReadPoints(eventData, ref startIndex, numOfPoints, sizeData);
        jnq().odt(brush, pts);
    }

    /// <summary>
    /// The pen id is the record's first Int32 and the path id is in the flags; the record is
    /// ignored unless both resolve to the expected types.
    /// </summary>
    private void ProcessDrawPath(byte[] eventData, int flags)
    {
        if (eventData == null)
        {
            throw new ArgumentNullException(PdfNamedAction.b("", 4));
        }

        int penId = BitConverter.ToInt32(eventData, 0);
        Pen pen = ObjectToByteConvertor.mra(penId) as Pen;
        GraphicsPath gPath = ObjectToByteConvertor.mra(GetObjectId(flags)) as GraphicsPath;

        if (pen == null || gPath == null)
        {
            return;
        }

        jnq().odt(pen, gPath);
    }

    /// <summary>
    /// The brush is read before the path check, so an inline colour is decoded even when the path
    /// id is missing, but nothing is drawn then.
    /// </summary>
    private void ProcessFillPath(byte[] eventData, int flags)
    {
        if (eventData == null)
        {
            throw new ArgumentNullException(PdfNamedAction.b("", 7));
        }

        GraphicsPath gPath = ObjectToByteConvertor.mra(GetObjectId(flags)) as GraphicsPath;
        int startIndex = 0;
        Brush brush = ReadBrush(eventData, ref startIndex, flags);

        if (gPath == null)
        {
            return;
        }

        jnq().odt(brush, gPath);
    }

    /// <summary>
    /// The image comes from the flags' object id. The record then holds an attributes id, the
    /// source unit, the source rectangle in floats and the destination rectangle at the coordinate
    /// size from the flags.
    /// </summary>
    private void ProcessDrawImage(byte[] eventData, int flags)
    {
        if (eventData == null)
        {
            throw new ArgumentNullException(PdfNamedAction.b("≾搀㩂㥄", 10));
        }

        Image image = ObjectToByteConvertor.mra(GetObjectId(flags)) as Image;
        if (image == null)
        {
            return;
        }

        int a = 0;
        int ofh = ByteSizes.jnf;
        // Steps over the image attributes id without reading it, unlike ProcessDrawImagePoints.
        a += ofh;
        GraphicsUnit unit = (GraphicsUnit)BitConverter.ToInt32(eventData, a);
        a += ofh;

        ofh = ByteSizes.jnh;
        RectangleF srcRect = ReadRectangleF(eventData, ref a, ofh);
        ofh = this.GetCoordinateSize(flags);
        RectangleF rectDest = ReadRectangleF(eventData, ref a, ofh);

        // Bitmaps are re-encoded through SaveAsMemoryBitmap and reloaded from the stream before
        // drawing; if encoding throws, the stream is null and the table's own image is drawn.
        MemoryStream streamBitmap = null;
        if (image is Bitmap)
        {
            SaveAsMemoryBitmap(image, out streamBitmap);
        }

        if (streamBitmap == null)
        {
            jnq().odt(image, rectDest, srcRect, unit);
            return;
        }

        image = Image.FromStream(streamBitmap);
        jnq().odt(image, rectDest, srcRect, unit);
        streamBitmap.Dispose();
    }

    /// <summary>
    /// A non-negative attributes id is looked up in the table, and a negative id means no
    /// attributes. Next come the unit, the source rectangle in floats, a point count and the
    /// destination points.
    /// </summary>
    private void ProcessDrawImagePoints(byte[] eventData, int flags)
    {
        if (eventData == null)
        {
            throw new ArgumentNullException(PdfNamedAction.b("", 4));
        }

        Image image = ObjectToByteConvertor.mra(GetObjectId(flags)) as Image;
        if (image == null)
        {
            return;
        }

        int startIndex = 0;
        int sizeData = ByteSizes.jnf;
        int imageAttributesId = BitConverter.ToInt32(eventData, startIndex);
        startIndex += sizeData;

        ImageAttributes imgAttributes = null;
        if (imageAttributesId >= 0)
        {
            imgAttributes = ObjectToByteConvertor.mra(imageAttributesId) as ImageAttributes;
        }

        int sizeUint = BitConverter.ToInt32(eventData, startIndex);
        startIndex += sizeData;
        GraphicsUnit unit = (GraphicsUnit)sizeUint;

        sizeData = ByteSizes.jnh;
        RectangleF rcSource = this.ReadRectangleF(eventData, ref startIndex, sizeData);

        int pointsCount = BitConverter.ToInt32(eventData, startIndex);
        startIndex += sizeData;

        sizeData = this.GetCoordinateSize(flags);
        PointF[] points = this.ReadPoints(eventData, ref startIndex, pointsCount, sizeData);

        MemoryStream streamBitmap = null;
        if (image is Bitmap)
        {
            SaveAsMemoryBitmap(image, out streamBitmap);
        }

        if (streamBitmap == null)
        {
            jnq().odt(image, points, rcSource, unit, imgAttributes);
            return;
        }

        image = Image.FromStream(streamBitmap);
        jnq().odt(image, points, rcSource, unit, imgAttributes);
        streamBitmap.Dispose();
    }

    /// <summary>
    /// Decodes and draws text. After the brush come the format id, the character count, a float
    /// layout rectangle and the UTF-16 text, so a count of 3 reads 6 bytes. Before drawing, the
    /// font may be swapped for another family, with the rectangle moved by AdjustBaseline, and text
    /// with Devanagari characters is drawn as a filled path instead of as text.
    /// </summary>
    private void ProcessDrawString(byte[] eventData, int flags)
    {
        if (eventData == null)
        {
            throw new ArgumentNullException(PdfNamedAction.b("", 8));
        }

        int sizeData = 0;
        int sizeBrush = ByteSizes.jnh;
        bool complexScript = false;

        Font font = ObjectToByteConvertor.mqx(GetObjectId(flags));
        Brush drawBrush = this.ReadBrush(eventData, ref sizeData, flags);

        int formatId = BitConverter.ToInt32(eventData, sizeData);
        sizeData += ByteSizes.jnf;
        // A negative format id means no StringFormat.
        StringFormat stringFormat = formatId >= 0
            ? ObjectToByteConvertor.mra(formatId) as StringFormat
            : null;

        int textLength = BitConverter.ToInt32(eventData, sizeData);
        sizeData += ByteSizes.jnf;

        RectangleF layoutRect = this.ReadRectangleF(eventData, ref sizeData, sizeBrush);

        char[] chars = Encoding.Unicode.GetChars(eventData, sizeData, textLength * 2);
        string pStrings = new string(chars);

        // Only when StringHelper.__n4b227777d4dd1fc61c6f884f accepts the text is the PDF font
        // tested with GetLineInFont. A false result switches to another family, chosen by the
        // format's right-to-left flag or else by the current family name, and keeps size and
        // style.
        if (StringHelper.__n4b227777d4dd1fc61c6f884f(pStrings))
        {
            PdfFontBase fonttype = new PdfTrueTypeFont(font);
            if (!fonttype.GetLineInFont(pStrings))
            {
                if (stringFormat != null
                    && (stringFormat.FormatFlags & StringFormatFlags.DirectionRightToLeft) != 0)
                {
                    Font oldFont = font.Clone() as Font;
                    font = new Font(PdfNamedAction.b("", 8), font.Size, font.Style);
                    AdjustBaseline(oldFont, font, ref layoutRect);
                    oldFont = null;
                }
                else if (font.Name.ToLower().Equals(PdfNamedAction.b("\x9414⒖㍘♚㙜㩞", 8)))
                {
                    Font oldFont = font.Clone() as Font;
                    font = new Font(PdfNamedAction.b("䅔剖単㉚ⱜ㱞䝠㹢㵤劦≨㝪⩬Ⅾ㥰㹲㙴⁶ᙸ᩺ռᙾ䭀৊품淄㉆≈", 8), font.Size, font.Style);
                    AdjustBaseline(oldFont, font, ref layoutRect);
                    oldFont = null;
                }
            }

            // The Devanagari test is made only inside this branch, so complexScript stays false
            // for any text the helper above rejects.
            complexScript = ContainsDevanagari(pStrings);
        }

        // This family-name check runs for all text, whatever happened in the branch above.
        if (font.Name.ToLower().Equals(PdfNamedAction.b("≘ᑚ㉜㵞㍠♢Ɽㅦ⑨㱪㍬⩮⹰⭲〴", 8)))
        {
            Font oldFont = font.Clone() as Font;
            font = new Font(PdfNamedAction.b("", 8), font.Size, font.Style);
            AdjustBaseline(oldFont, font, ref layoutRect);
            oldFont = null;
        }

        // Complex-script text is added to a GraphicsPath with the layout rectangle and format,
        // passed to jnq().odt with the brush, and the path is disposed afterwards.
        if (complexScript)
        {
            GraphicsPath gPath = new GraphicsPath();
            gPath.AddString(
                    pStrings,
                    font.FontFamily,
                    (int)font.Style,
                    font.Size,
                    layoutRect,
                    stringFormat);
            jnq().odt(drawBrush, gPath);
            gPath.Dispose();
            return;
        }

        // With a format, a font and no NaN in the rectangle, the text is drawn with the format;
        // text without a format falls through to the plain call at the end.
        if (stringFormat != null && font != null && IsValidLayout(layoutRect))
        {
            jnq().odt(pStrings, font, drawBrush, layoutRect, stringFormat);
            return;
        }

        // A null font or a NaN anywhere in the layout rectangle drops the record.
        if (font == null || !IsValidLayout(layoutRect))
        {
            return;
        }

        // Applies only to a zero-size layout with one particular family name, where the font size
        // is raised until the PDF font's measured height reaches the GDI+ font height.
        if (layoutRect.Width == 0f
            && layoutRect.Height == 0f
            && font.Name.ToLower().Equals(PdfNamedAction.b("⩘㔚⹜㕞∠㕢㯤┦㕨", 8)))
        {
            using (Bitmap bmp = new Bitmap(1, 1))
            {
                Graphics measureGraphics = Graphics.FromImage(bmp);
                SizeF cx = measureGraphics.MeasureString(pStrings, font);
                SizeF cy = new PdfTrueTypeFont(font).MeasureString(pStrings);
                float drawY = cx.Height - font.Height;

                // drawY is cx.Height minus the starting font's Height, so the test is that Height
                // being greater than cy.Height. Each pass adds 0.5 to the size and measures again
                // with PdfTrueTypeFont (10, 10.5, 11 and so on) until cy.Height catches up.
                while (cx.Height - drawY > cy.Height)
                {
                    float scaleheight = font.Size + 0.5f;
                    font = new Font(font.Name, scaleheight, font.Style);
                    cy = new PdfTrueTypeFont(font).MeasureString(pStrings);
                }
            }
        }

        jnq().odt(pStrings, font, drawBrush, layoutRect);
    }

    /// <summary>
    /// Moves the layout rectangle by the old font's Height times Metrics.ofc over Metrics.ofj minus
    /// the same product for the new font. Example: products of 9.6 for the old font and 9 for the
    /// new add 0.6 to Y; a larger product for the new font moves Y up.
    /// </summary>
    private void AdjustBaseline(Font oldFont, Font newFont, ref RectangleF layoutRect)
    {
        PdfFontBase oldPdfFont = new PdfTrueTypeFont(oldFont);
        PdfFontBase newPdfFont = new PdfTrueTypeFont(newFont);
        layoutRect.Y += oldPdfFont.Height * (oldPdfFont.Metrics.ofc / oldPdfFont.Metrics.ofj)
            - newPdfFont.Height * (newPdfFont.Metrics.ofc / newPdfFont.Metrics.ofj);
        oldPdfFont = null;
        newPdfFont = null;
    }

    /// <summary>
    /// Draws each glyph separately. After the brush, two Int32 fields are skipped, then come the
    /// glyph count, the glyphs as UTF-16 chars of two bytes each, and one float point per glyph.
    /// </summary>
    private void ProcessDrawDriverString(byte[] eventData, int flags)
    {
        Font font = ObjectToByteConvertor.mqx(GetObjectId(flags));
        int offset = 0;
        int sizeFloat = ByteSizes.jnh;
        Brush brush = this.ReadBrush(eventData, ref offset, flags);
        offset += ByteSizes.jnf;
        offset += ByteSizes.jnf;
        int glyphCount = BitConverter.ToInt32(eventData, offset);
        offset += ByteSizes.jnf;
        char[] glyphs = Encoding.Unicode.GetChars(eventData, offset, glyphCount * 2);
        offset += glyphCount * 2;

        foreach (char glyph in glyphs)
        {
            PointF position = ReadPoint(eventData, ref offset, sizeFloat);
            // Each char is drawn in a zero-size rectangle whose top is its point raised by the
            // font's SizeInPoints.
            RectangleF rect = new RectangleF(position.X, position.Y - font.SizeInPoints, 0f, 0f);
            jnq().odt(glyph.ToString(), font, brush, rect);
        }
    }

    #endregion

    #region Process Special Object Record

    /// <summary>
    /// Pen from the object id, point count, then points; unlike the other pen handlers it hands the
    /// result to jnq().odz.
    /// </summary>
    private void ProcessDrawBeziers(byte[] eventData, int flags)
    {
        if (eventData == null)
        {
            throw new ArgumentNullException(PdfNamedAction.b("◻睽ﱾ쵺᡼", 11));
        }

        Pen pen = ObjectToByteConvertor.mra(GetObjectId(flags)) as Pen;
        if (pen == null)
        {
            return;
        }

        int a = 0;
        int ofh = ByteSizes.jnf;
        int pCount = BitConverter.ToInt32(eventData, a);
        a = a + ofh;
        ofh = this.GetCoordinateSize(flags);
        PointF[] points = ReadPoints(eventData, ref a, pCount, ofh);
        jnq().odz(pen, points);
    }

    /// <summary>
    /// Brush, then the bounding rectangle at the coordinate size from the flags; no object id is
    /// looked up.
    /// </summary>
    private void ProcessFillEllipse(byte[] eventData, int flags)
    {
        if (eventData == null)
        {
            throw new ArgumentNullException(PdfNamedAction.b("○癢Ͳᙴ㹶", 5));
        }

        int a = 0;
        Brush brush = ReadBrush(eventData, ref a, flags);
        int ofh = this.GetCoordinateSize(flags);
        RectangleF rc = ReadRectangleF(eventData, ref a, ofh);
        jnq().odt(brush, rc);
    }

    private void ProcessDrawEllipse(byte[] eventData, int flags)
    {
        if (eventData == null)
        {
            throw new ArgumentNullException(PdfNamedAction.b("□康δᙰ㹲ὴ罶䱸℺᩼ㅾ", 9));
        }

        Pen pen = ObjectToByteConvertor.mra(GetObjectId(flags)) as Pen;
        if (pen == null)
        {
            return;
        }

        int a = 0;
        int ofh = this.GetCoordinateSize(flags);
        RectangleF rc = ReadRectangleF(eventData, ref a, ofh);
        jnq().odt(pen, rc);
    }

    /// <summary>
    /// Start and sweep angles are always floats of ByteSizes.jnh, while the bounding rectangle uses
    /// the coordinate size from flag 0x4000; the rectangle is passed on as four separate values.
    /// </summary>
    private void ProcessFillPie(byte[] eventData, int flags)
    {
        if (eventData == null)
        {
            throw new ArgumentNullException(PdfNamedAction.b("", 1));
        }

        int a = 0;
        Brush brush = ReadBrush(eventData, ref a, flags);
        int ofh = ByteSizes.jnh;
        float startAngle = this.jnr(eventData, a, ofh);
        a = a + ofh;
        float sweepAngle = this.jnr(eventData, a, ofh);
        a = a + ofh;
        ofh = this.GetCoordinateSize(flags);
        RectangleF rc = ReadRectangleF(eventData, ref a, ofh);
        jnq().odt(brush, rc.X, rc.Y, rc.Width, rc.Height, startAngle, sweepAngle);
    }

    private void ProcessDrawPie(byte[] eventData, int flags)
    {
        if (eventData == null)
        {
            throw new ArgumentNullException(PdfNamedAction.b("□おᱤὦ怨㡪㝬", 1));
        }

        Pen pen = ObjectToByteConvertor.mra(GetObjectId(flags)) as Pen;
        if (pen == null)
        {
            return;
        }

        int a = 0;
        int ofh = ByteSizes.jnh;
        float startAngle = this.jnr(eventData, a, ofh);
        a = a + ofh;
        float sweepAngle = this.jnr(eventData, a, ofh);
        a = a + ofh;
        ofh = this.GetCoordinateSize(flags);
        RectangleF rc = ReadRectangleF(eventData, ref a, ofh);
        jnq().odt(pen, rc, startAngle, sweepAngle);
    }

    /// <summary>
    /// Same layout as DrawPie, but the result goes to jnq().odx.
    /// </summary>
    private void ProcessDrawArc(byte[] eventData, int flags)
    {
        if (eventData == null)
        {
            throw new ArgumentNullException(PdfNamedAction.b("□檜୾ᑀ䝂㙄㵆⭈≺㥼㽾㡀董ऄᙆ昈⥊搌", 19));
        }

        Pen pen = ObjectToByteConvertor.mra(GetObjectId(flags)) as Pen;
        if (pen == null)
        {
            return;
        }

        int ofh = ByteSizes.jnh;
        int a = 0;
        float startAngle = this.jnr(eventData, a, ofh);
        a = a + ofh;
        float sweepAngle = this.jnr(eventData, a, ofh);
        a = a + ofh;
        ofh = this.GetCoordinateSize(flags);
        RectangleF rc = ReadRectangleF(eventData, ref a, ofh);
        jnq().odx(pen, rc, startAngle, sweepAngle);
    }

    /// <summary>
    /// The brush is decoded first and the region is then looked up by the flags' id; without a
    /// region nothing is drawn.
    /// </summary>
    private void ProcessFillRegion(byte[] eventData, int flags)
    {
        if (eventData == null)
        {
            throw new ArgumentNullException(PdfNamedAction.b("□棜", 7));
        }

        Brush brush = null;
        Region region = null;

        int a = 0;
        brush = ReadBrush(eventData, ref a, flags);
        region = ObjectToByteConvertor.mra(this.GetObjectId(flags)) as Region;

        if (region == null)
        {
            return;
        }

        jnq().odt(brush, region);
    }

    /// <summary>
    /// Tension and offset are read with jnr at ByteSizes.jnf spacing, one more Int32 field is
    /// skipped, then come the point count and the points. The offset is truncated to int before it
    /// is passed on.
    /// </summary>
    private void ProcessDrawCurve(byte[] eventData, int flags)
    {
        if (eventData == null)
        {
            throw new ArgumentNullException(PdfNamedAction.b("□滜ﰞᕠᑢ㽤ⱦ㉨☪≮㍰㽲㭴⭶㽸㹺♼≾㑀≂㙄≆㙈≊", 0));
        }

        Pen pen = ObjectToByteConvertor.mra(GetObjectId(flags)) as Pen;
        int a = 0;
        float curveTension = this.jnr(eventData, a, ByteSizes.jnf);
        a = a + ByteSizes.jnf;
        float curveOffset = this.jnr(eventData, a, ByteSizes.jnf);
        a = a + ByteSizes.jnf;
        a = a + ByteSizes.jnf;
        int ptCount = BitConverter.ToInt32(eventData, a);
        a = a + ByteSizes.jnf;

        PointF[] pts = ReadPoints(eventData, ref a, ptCount, this.GetCoordinateSize(flags));
        PointF[] capPoints = null;
        // ReadPen resets plp each time, so these cap points come from the most recently decoded
        // pen, which need not be the pen used here.
        if (plp != null)
        {
            capPoints = plp.PathPoints;
        }

        jnq().odt(pen, pts, capPoints, (int)curveOffset, 1, curveTension);
    }

    /// <summary>
    /// Tension and count, then points; the fill mode passed is always Winding and is not taken from
    /// the flags.
    /// </summary>
    private void ProcessDrawClosedCurve(byte[] eventData, int flags)
    {
        Pen pen = ObjectToByteConvertor.mra(GetObjectId(flags)) as Pen;
        int startIndex = 0;
        float curveTension = this.jnr(eventData, startIndex, ByteSizes.jnf);
        startIndex += ByteSizes.jnf;
        int numOfPoints = BitConverter.ToInt32(eventData, startIndex);
        startIndex += ByteSizes.jnf;

        PointF[] pts = ReadPoints(eventData, ref startIndex, numOfPoints, this.GetCoordinateSize(flags));
        PdfFillMode fillMode = PdfFillMode.Winding;
        jnq().odt(pen, pts, curveTension, fillMode);
    }

    /// <summary>
    /// Fill mode from flag 0x2000, then the brush, a tension float of ByteSizes.jnh, the point
    /// count and the points.
    /// </summary>
    private void ProcessFillClosedCurve(byte[] eventData, int flags)
    {
        FillMode fillStyle = GetFillMode(flags);
        int startIndex = 0;
        Brush brush = ReadBrush(eventData, ref startIndex, flags);
        float tension = this.jnr(eventData, startIndex, ByteSizes.jnh);
        startIndex += ByteSizes.jnh;
        int numOfPoints = BitConverter.ToInt32(eventData, startIndex);
        startIndex += ByteSizes.jnf;
        int ofh = GetCoordinateSize(flags);

        PointF[] pts = ReadPoints(eventData, ref startIndex, numOfPoints, ofh);
        jnq().odt(brush, pts, fillStyle, tension);
    }

    #endregion

    #region Object readers

    /// <summary>
    /// Decodes a pen object. After the version and one skipped field come the pen flags, one more
    /// skipped field and the width. Each optional field is present only if its PenFlags bit is set
    /// and appears in the fixed order tested below, so these blocks must stay in that order. The
    /// brush is read last, from the bytes that remain.
    /// </summary>
    private Pen ReadPen(byte[] eventData, ref int offset)
    {
        if (eventData == null)
        {
            throw new ArgumentNullException(PdfNamedAction.b("", 7));
        }

        // Clearing plp means a pen without a custom end cap drops the cap points left by an
        // earlier pen.
        plp = null;
        Pen pen = null;
        int version = BitConverter.ToInt32(eventData, offset);
        offset += ByteSizes.jnf;
        offset += ByteSizes.jnf;
        int sizeFloat = ByteSizes.jnh;
        PenFlags penFlags = (PenFlags)BitConverter.ToInt32(eventData, offset);
        offset += ByteSizes.jnf;
        offset += ByteSizes.jnf;
        float width = this.jnr(eventData, offset, sizeFloat);
        offset += sizeFloat;
        // The colour given here is replaced when pen.Brush is set at the end.
        pen = new Pen(Color.Empty, width);

        if ((penFlags & PenFlags.Transform) != 0)
        {
            pen.Transform = ReadMatrix(eventData, ref offset, ByteSizes.jnh);
        }

        if ((penFlags & PenFlags.StartCap) != 0)
        {
            pen.StartCap = (LineCap)BitConverter.ToInt32(eventData, offset);
            offset += ByteSizes.jnf;
        }

        if ((penFlags & PenFlags.EndCap) != 0)
        {
            pen.EndCap = (LineCap)BitConverter.ToInt32(eventData, offset);
            offset += ByteSizes.jnf;
        }

        if ((penFlags & PenFlags.LineJoin) != 0)
        {
            pen.LineJoin = (LineJoin)BitConverter.ToInt32(eventData, offset);
            offset += ByteSizes.jnf;
        }

        if ((penFlags & PenFlags.MiterLimit) != 0)
        {
            pen.MiterLimit = BitConverter.ToSingle(eventData, offset);
            offset += ByteSizes.jnh;
        }

        if ((penFlags & PenFlags.DashStyle) != 0)
        {
            pen.DashStyle = (DashStyle)BitConverter.ToInt32(eventData, offset);
            offset += ByteSizes.jnf;
        }

        if ((penFlags & PenFlags.DashCap) != 0)
        {
            pen.DashCap = (DashCap)BitConverter.ToInt32(eventData, offset);
            offset += ByteSizes.jnf;
        }

        if ((penFlags & PenFlags.DashOffset) != 0)
        {
            pen.DashOffset = BitConverter.ToSingle(eventData, offset);
            offset += ByteSizes.jnh;
        }

        if ((penFlags & PenFlags.DashPattern) != 0)
        {
            pen.DashPattern = ReadFloatArray(eventData, ref offset, ByteSizes.jnh);
        }

        if ((penFlags & PenFlags.Alignment) != 0)
        {
            pen.Alignment = (PenAlignment)BitConverter.ToInt32(eventData, offset);
            offset += ByteSizes.jnf;
        }

        if ((penFlags & PenFlags.CompoundArray) != 0)
        {
            pen.CompoundArray = ReadFloatArray(eventData, ref offset, ByteSizes.jnh);
        }

        // A custom start cap is skipped by its own byte length and is not applied.
        if ((penFlags & PenFlags.CustomStartCap) != 0)
        {
            int capSize = BitConverter.ToInt32(eventData, offset);
            offset += ByteSizes.jnf;
            offset += capSize;
        }

        // For a custom end cap, four Int32 fields are skipped and the end cap is read. offset then
        // steps one Int32 at a time until it meets a value equal to the pen version, and the cap
        // path is read from there. If no such value appears, BitConverter throws at the end of the
        // buffer and the dispatcher's catch drops the record.
        if ((penFlags & PenFlags.CustomEndCap) != 0)
        {
            offset += ByteSizes.jnf;
            offset += ByteSizes.jnf;
            offset += ByteSizes.jnf;
            offset += ByteSizes.jnf;
            LineCap endCap = (LineCap)BitConverter.ToInt32(eventData, offset);
            int marker;
            do
            {
                offset += ByteSizes.jnf;
                marker = BitConverter.ToInt32(eventData, offset);
            }
            while (marker != version);

            GraphicsPath capPath = ReadCustomCapPath(eventData, ref offset, (int)penFlags);
            // plp keeps a path rebuilt from the cap path's points and types for ProcessDrawCurve;
            // width and end cap are then set again on the pen.
            plp = new GraphicsPath(capPath.PathPoints, capPath.PathTypes);
            pen.Width = width;
            pen.EndCap = endCap;
        }

        pen.Brush = ReadBrushObject(eventData, ref offset);
        return pen;
    }

    /// <summary>
    /// Skips one field, reads the point count, skips another, then reads the points at the
    /// coordinate size picked by bit 0x4000 of the given flags and one type byte per point; no
    /// padding is skipped after the types.
    /// </summary>
    private GraphicsPath ReadCustomCapPath(byte[] eventData, ref int offset, int flags)
    {
        offset += ByteSizes.jnf;
        int count = BitConverter.ToInt32(eventData, offset);
        offset += ByteSizes.jnf;
        offset += ByteSizes.jnf;
        PointF[] points = ReadPoints(eventData, ref offset, count, GetCoordinateSize(flags));
        byte[] types = new byte[count];
        Array.Copy(eventData, offset, types, 0, count);
        GraphicsPath path = new GraphicsPath(points, types);
        offset += count;
        return path;
    }

    /// <summary>
    /// Reads an image object after a leading field. An Unknown format yields null. A bitmap with
    /// nonzero width, height and stride is raw pixel data, while any other bitmap and any metafile
    /// are decoded with Image.FromStream.
    /// </summary>
    private Image ReadImage(byte[] eventData, ref int offset)
    {
        if (eventData == null)
        {
            throw new ArgumentNullException(PdfNamedAction.b("", 14));
        }

        offset += ByteSizes.jnf;
        int sizeInt = ByteSizes.jnf;
        Image image = null;
        ObjectImageFormat format = (ObjectImageFormat)BitConverter.ToInt32(eventData, offset);
        offset += sizeInt;

        if (format == ObjectImageFormat.Unknown)
        {
            return image;
        }

        bool isRawBitmap = false;
        int length = 0;

        if (format == ObjectImageFormat.Bitmap)
        {
            int width = BitConverter.ToInt32(eventData, offset);
            offset += sizeInt;
            int height = BitConverter.ToInt32(eventData, offset);
            offset += sizeInt;
            int stride = BitConverter.ToInt32(eventData, offset);
            offset += sizeInt;
            PixelFormat pixelFormat = (PixelFormat)BitConverter.ToInt32(eventData, offset);
            offset += sizeInt;

            isRawBitmap = width != 0 && height != 0 && stride != 0;
            // Skips one more Int32 field before the pixel or encoded data.
            offset += ByteSizes.jnf;

            if (isRawBitmap)
            {
                // rowBytes is the smallest valid stride, rounded up to whole bytes: width 10 at 24
                // bits gives (240+7)/8 = 30. With stride 32 and height 5, 160 bytes must remain
                // after offset or InvalidDataException is thrown. Both products are computed as
                // long, so large values cannot wrap before the check.
                long rowBytes = ((long)width * Image.GetPixelFormatSize(pixelFormat) + 7) / 8;
                long totalBytes = (long)stride * height;
                if (width < 0 || height < 0 || stride < rowBytes || totalBytes > eventData.Length - offset)
                {
                    throw new InvalidDataException();
                }

                length = (int)totalBytes;
                byte[] pixels = new byte[length];
                Array.Copy(eventData, offset, pixels, 0, length);
                // The pixels are copied into unmanaged memory because this Bitmap constructor
                // draws from the scan0 block instead of copying it, so the block has to outlive
                // the image.
                IntPtr scan0 = Marshal.AllocHGlobal(length);
                Marshal.Copy(pixels, 0, scan0, length);
                image = new Bitmap(width, height, stride, pixelFormat, scan0);
            }
            else
            {
                // A bitmap with any zero width, height or stride is taken as encoded data running
                // to the end of the record.
                length = eventData.Length - offset;
            }
        }
        else if (format == ObjectImageFormat.Metafile)
        {
            // Metafile data: one field is skipped, then comes an explicit length, then one more
            // field before the bytes.
            offset += ByteSizes.jnf;
            length = BitConverter.ToInt32(eventData, offset);
            offset += ByteSizes.jnf;
        }

        if (!isRawBitmap)
        {
            // The stream wraps the record array without copying and is left open, since
            // Image.FromStream needs its stream for as long as the image is in use.
            MemoryStream stream = new MemoryStream(eventData, offset, length);
            image = Image.FromStream(stream);
        }

        return image;
    }

    /// <summary>
    /// Reads a path: a leading field, the point count and the path flags. A count of zero or less
    /// gives an empty path. Otherwise the points use the coordinate size from bit 0x4000 of the
    /// path flags, then one type byte per point and padding to a multiple of four: 5 types leave 5
    /// % 4 = 1, so 3 bytes are skipped. The fill mode comes from bit 0x2000 of the same flags.
    /// </summary>
    private GraphicsPath ReadPath(byte[] eventData, ref int offset)
    {
        if (eventData == null)
        {
            throw new ArgumentNullException(PdfNamedAction.b("", 19));
        }

        offset += ByteSizes.jnf;
        GraphicsPath path = null;
        int count = BitConverter.ToInt32(eventData, offset);
        offset += ByteSizes.jnf;
        int pathFlags = BitConverter.ToInt32(eventData, offset);
        offset += ByteSizes.jnf;
        FillMode fillMode = GetFillMode(pathFlags);

        if (count <= 0)
        {
            path = new GraphicsPath();
        }
        else
        {
            int size = GetCoordinateSize(pathFlags);
            PointF[] points = ReadPoints(eventData, ref offset, count, size);
            byte[] types = new byte[count];
            Array.Copy(eventData, offset, types, 0, count);
            path = new GraphicsPath(points, types);
            offset += count;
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
    /// Reads a region stored as a flat list. After a leading field comes a node count, halved to
    /// give the number of combine modes, then those modes, then the first node and one further node
    /// per mode. Modes are stored in reverse, so with a count of 4 the modes read as A then B are
    /// applied as B then A. If the data ends early, the region combined so far is returned.
    /// </summary>
    private Region ReadRegion(byte[] eventData, ref int offset)
    {
        if (eventData == null)
        {
            throw new ArgumentNullException(PdfNamedAction.b("", 4));
        }

        Region region = null;
        offset += ByteSizes.jnf;
        int sizeInt = ByteSizes.jnf;
        int count = BitConverter.ToInt32(eventData, offset);
        offset += sizeInt;
        // An odd count loses its remainder, so 5 gives 2 modes.
        count /= 2;
        CombineMode[] modes = new CombineMode[count];

        for (int i = 0; i < count; i++)
        {
            CombineMode mode = (CombineMode)BitConverter.ToInt32(eventData, offset);
            offset += sizeInt;
            modes[modes.Length - 1 - i] = mode;
        }

        region = ReadRegionNode(eventData, ref offset, sizeInt);

        if (offset >= eventData.Length || modes.Length <= 0)
        {
            return region;
        }

        for (int i = 0; i < modes.Length; i++)
        {
            if (offset >= eventData.Length)
            {
                break;
            }

            CombineMode mode = modes[i];
            Region node = ReadRegionNode(eventData, ref offset, sizeInt);
            region = CombineRegions(region, node, mode);
        }

        return region;
    }

    /// <summary>
    /// After a leading field, the em size is divided by jnq().oef(); then come the unit, the style,
    /// one skipped field and the family name length in chars, so a length of 5 reads 10 UTF-16
    /// bytes (length &lt;&lt; 1).
    /// </summary>
    private Font ReadFont(byte[] eventData, ref int offset)
    {
        if (eventData == null)
        {
            throw new ArgumentNullException(PdfNamedAction.b("", 6));
        }

        offset += ByteSizes.jnf;
        int sizeFloat = ByteSizes.jnh;
        float emSize = this.jnr(eventData, offset, sizeFloat);
        offset += sizeFloat;
        emSize /= jnq().oef();
        GraphicsUnit unit = (GraphicsUnit)BitConverter.ToInt32(eventData, offset);
        offset += ByteSizes.jnf;
        FontStyle style = (FontStyle)BitConverter.ToInt32(eventData, offset);
        offset += ByteSizes.jnf;
        offset += ByteSizes.jnf;
        int length = BitConverter.ToInt32(eventData, offset);
        offset += ByteSizes.jnf;
        int byteCount = length << 1;
        char[] chars = Encoding.Unicode.GetChars(eventData, offset, byteCount);
        offset += byteCount;
        string familyName = new string(chars);
        return new Font(familyName, emSize, style, unit);
    }

    /// <summary>
    /// Reads, in order: a leading skipped field, the format flags, one skipped field, alignment,
    /// line alignment, the digit substitution method and its language, the first tab offset, the
    /// hotkey prefix, 12 skipped bytes, trimming, the tab stop count, the range count, then the tab
    /// stops and the ranges.
    /// </summary>
    private StringFormat ReadStringFormat(byte[] eventData, ref int offset)
    {
        if (eventData == null)
        {
            throw new ArgumentNullException(PdfNamedAction.b("", 14));
        }

        offset += ByteSizes.jnf;
        int sizeInt = ByteSizes.jnf;
        int value = BitConverter.ToInt32(eventData, offset);
        offset += sizeInt;
        StringFormat format = new StringFormat((StringFormatFlags)value);
        offset += sizeInt;

        value = BitConverter.ToInt32(eventData, offset);
        offset += sizeInt;
        format.Alignment = (StringAlignment)value;

        value = BitConverter.ToInt32(eventData, offset);
        offset += sizeInt;
        format.LineAlignment = (StringAlignment)value;

        value = BitConverter.ToInt32(eventData, offset);
        offset += sizeInt;
        StringDigitSubstitute substitute = (StringDigitSubstitute)value;
        // Only the low 16 bits are kept as the language, so 0x00010409 becomes 0x0409.
        int language = BitConverter.ToInt32(eventData, offset) & 0xFFFF;
        offset += sizeInt;
        format.SetDigitSubstitution(language, substitute);

        float firstTabOffset = BitConverter.ToSingle(eventData, offset);
        offset += ByteSizes.jnh;

        value = BitConverter.ToInt32(eventData, offset);
        offset += sizeInt;
        format.HotkeyPrefix = (HotkeyPrefix)value;
        offset += 12;

        value = BitConverter.ToInt32(eventData, offset);
        offset += sizeInt;
        format.Trimming = (StringTrimming)value;

        int tabStopCount = BitConverter.ToInt32(eventData, offset);
        offset += sizeInt;
        int rangeCount = BitConverter.ToInt32(eventData, offset);
        offset += sizeInt;

        if (tabStopCount > 0)
        {
            float[] tabStops = new float[tabStopCount];
            for (int i = 0; i < tabStopCount; i++)
            {
                tabStops[i] = BitConverter.ToSingle(eventData, offset);
                offset += ByteSizes.jnh;
            }
            // Tab stops are set only when the count is positive, using the first tab offset read
            // earlier.
            format.SetTabStops(firstTabOffset, tabStops);
        }

        if (rangeCount > 0)
        {
            CharacterRange[] ranges = new CharacterRange[rangeCount];
            for (int i = 0; i < rangeCount; i++)
            {
                int first = BitConverter.ToInt32(eventData, offset);
                offset += ByteSizes.jnf;
                int last = BitConverter.ToInt32(eventData, offset);
                offset += ByteSizes.jnf;
                // Each range is stored as first and last and becomes a CharacterRange of length
                // last minus first: first 2 and last 5 give length 3.
                ranges[i] = new CharacterRange(first, last - first);
            }
            format.SetMeasurableCharacterRanges(ranges);
        }

        return format;
    }

    /// <summary>
    /// Skips a leading field, reads the brush type and dispatches; a type not listed returns null,
    /// which ProcessObject then does not store.
    /// </summary>
    private Brush ReadBrushObject(byte[] eventData, ref int offset)
    {
        offset += ByteSizes.jnf;
        BrushType brushType = (BrushType)BitConverter.ToInt32(eventData, offset);
        offset += ByteSizes.jnf;
        Brush brush = null;

        switch (brushType)
        {
            case BrushType.SolidBrush:
                Color color = ReadColor(eventData, ref offset);
                brush = new SolidBrush(color);
                break;
            case BrushType.HatchBrush:
                brush = ReadHatchBrush(eventData, ref offset);
                break;
            case BrushType.TextureBrush:
                brush = ReadTextureBrush(eventData, ref offset);
                break;
            case BrushType.PathGradientBrush:
                brush = ReadPathGradientBrush(eventData, ref offset);
                break;
            case BrushType.LienarGradientBrush:
                brush = ReadLinearGradientBrush(eventData, ref offset);
                break;
        }

        return brush;
    }

    private Brush ReadHatchBrush(byte[] eventData, ref int offset)
    {
        if (eventData == null)
        {
            throw new ArgumentNullException(PdfNamedAction.b("", 9));
        }

        int sizeInt = ByteSizes.jnf;
        HatchStyle style = (HatchStyle)BitConverter.ToInt32(eventData, offset);
        offset += sizeInt;
        Color foreColor = ReadColor(eventData, ref offset);
        Color backColor = ReadColor(eventData, ref offset);
        return new HatchBrush(style, foreColor, backColor);
    }

    private Brush ReadLinearGradientBrush(byte[] eventData, ref int offset)
    {
        if (eventData == null)
        {
            throw new ArgumentNullException(PdfNamedAction.b("", 10));
        }

        // All four colours must be read so that offset reaches the optional fields, but only
        // colors[0] and colors[1] reach the brush, at an angle of 0.
        int colorCount = 4;
        GradientBrushFlags brushFlags = ReadGradientFlags(eventData, ref offset);
        WrapMode wrapMode = ReadWrapMode(eventData, ref offset);
        int sizeFloat = ByteSizes.jnh;
        RectangleF rect = ReadRectangleF(eventData, ref offset, sizeFloat);
        Color[] colors = new Color[colorCount];
        for (int i = 0; i < colorCount; i++)
        {
            colors[i] = ReadColor(eventData, ref offset);
        }

        LinearGradientBrush brush = new LinearGradientBrush(rect, colors[0], colors[1], 0f);
        brush.Blend = new Blend();
        brush.WrapMode = wrapMode;

        // Optional parts follow in the order of these checks: bit 2 a matrix, bit 8 blend factors,
        // bit 4 a colour blend (read only if bytes remain), while bit 128 sets gamma correction
        // without reading data.
        if (((int)brushFlags & 2) > 0)
        {
            brush.Transform = ReadMatrix(eventData, ref offset, sizeFloat);
        }

        if (((int)brushFlags & 8) > 0)
        {
            float[] positions;
            float[] factors;
            // ReadBlendFactors returns the new offset instead of taking it by reference, so its
            // result must be assigned back here.
            offset = ReadBlendFactors(eventData, offset, ByteSizes.jnh, out positions, out factors);
            Blend blend = new Blend();
            blend.Factors = factors;
            blend.Positions = positions;
            brush.Blend = blend;
        }

        if (((int)brushFlags & 4) > 0 && offset < eventData.Length)
        {
            brush.InterpolationColors = ReadColorBlend(eventData, ref offset, ByteSizes.jnh);
        }

        brush.GammaCorrection = ((int)brushFlags & 128) > 0;
        return brush;
    }

    /// <summary>
    /// Order: flags, wrap mode, centre colour, centre point, surround colour count and colours, one
    /// skipped field, then the boundary path, whose ReadPath skips one more leading field. The
    /// brush is built from the path's points only, and the optional matrix, blend, colour blend and
    /// focus scales follow as flagged.
    /// </summary>
    private Brush ReadPathGradientBrush(byte[] eventData, ref int offset)
    {
        if (eventData == null)
        {
            throw new ArgumentNullException(PdfNamedAction.b("", 12));
        }

        GradientBrushFlags brushFlags = ReadGradientFlags(eventData, ref offset);
        WrapMode wrapMode = ReadWrapMode(eventData, ref offset);
        Color centerColor = ReadColor(eventData, ref offset);
        PointF centerPoint = ReadPoint(eventData, ref offset, ByteSizes.jnh);
        int colorCount = BitConverter.ToInt32(eventData, offset);
        offset += ByteSizes.jnf;
        Color[] surroundColors = new Color[colorCount];
        for (int i = 0; i < colorCount; i++)
        {
            surroundColors[i] = ReadColor(eventData, ref offset);
        }

        offset += ByteSizes.jnf;
        GraphicsPath path = ReadPath(eventData, ref offset);
        PathGradientBrush brush = new PathGradientBrush(path.PathPoints, wrapMode);
        brush.CenterColor = centerColor;
        brush.CenterPoint = centerPoint;
        brush.SurroundColors = surroundColors;
        brush.Blend = new Blend();

        if ((brushFlags & GradientBrushFlags.Matrix) != 0)
        {
            brush.Transform = ReadMatrix(eventData, ref offset, ByteSizes.jnh);
        }

        if ((brushFlags & GradientBrushFlags.Blend) != 0)
        {
            float[] positions;
            float[] factors;
            offset = ReadBlendFactors(eventData, offset, ByteSizes.jnh, out positions, out factors);
            Blend blend = new Blend();
            blend.Factors = factors;
            blend.Positions = positions;
            brush.Blend = blend;
        }

        if ((brushFlags & GradientBrushFlags.ColorBlend) != 0)
        {
            brush.InterpolationColors = ReadColorBlend(eventData, ref offset, ByteSizes.jnh);
        }

        if ((brushFlags & GradientBrushFlags.FocusScales) != 0)
        {
            offset += ByteSizes.jnf;
            brush.FocusScales = ReadPoint(eventData, ref offset, ByteSizes.jnh);
        }

        return brush;
    }

    /// <summary>
    /// The flags come first; bit 2 means a matrix follows the wrap mode and comes before the image,
    /// so it is read before ReadImage although it is set only once the brush exists.
    /// </summary>
    private Brush ReadTextureBrush(byte[] eventData, ref int offset)
    {
        int brushFlags = BitConverter.ToInt32(eventData, offset);
        offset += ByteSizes.jnf;
        bool hasTransform = (brushFlags & 2) != 0;
        WrapMode wrapMode = ReadWrapMode(eventData, ref offset);
        Matrix transform = null;

        if (hasTransform)
        {
            transform = ReadMatrix(eventData, ref offset, ByteSizes.jnh);
        }

        Image image = ReadImage(eventData, ref offset);
        TextureBrush brush = new TextureBrush(image, wrapMode);

        if (hasTransform)
        {
            brush.Transform = transform;
        }

        return brush;
    }

    private WrapMode ReadWrapMode(byte[] eventData, ref int offset)
    {
        int value = BitConverter.ToInt32(eventData, offset);
        offset += ByteSizes.jnf;
        return (WrapMode)value;
    }

    private GradientBrushFlags ReadGradientFlags(byte[] eventData, ref int offset)
    {
        int value = BitConverter.ToInt32(eventData, offset);
        offset += ByteSizes.jnf;
        return (GradientBrushFlags)value;
    }

    /// <summary>
    /// Reads a count, then that many positions and that many factors, and sorts both arrays
    /// together by position: positions [1, 0] with factors [0.2, 0.8] become [0, 1] and [0.8, 0.2].
    /// </summary>
    private int ReadBlendFactors(byte[] eventData, int offset, int size, out float[] positions, out float[] factors)
    {
        int position = offset;
        int count = BitConverter.ToInt32(eventData, position);
        position += ByteSizes.jnf;
        positions = new float[count];
        factors = new float[count];

        for (int i = 0; i < count; i++)
        {
            positions[i] = this.jnr(eventData, position, ByteSizes.jnh);
            position += ByteSizes.jnh;
        }

        for (int i = 0; i < count; i++)
        {
            factors[i] = this.jnr(eventData, position, ByteSizes.jnh);
            position += ByteSizes.jnh;
        }

        Array.Sort<float, float>(positions, factors);
        return position;
    }

    /// <summary>
    /// Reads a count, then the positions at the given size and one colour per position; the colours
    /// are sorted along with their positions, and both arrays replace the ones new
    /// ColorBlend(count) created.
    /// </summary>
    private ColorBlend ReadColorBlend(byte[] eventData, ref int offset, int size)
    {
        int count = BitConverter.ToInt32(eventData, offset);
        offset += ByteSizes.jnf;
        float[] positions = new float[count];
        for (int i = 0; i < count; i++)
        {
            float position = this.jnr(eventData, offset, size);
            offset += size;
            positions[i] = position;
        }

        Color[] colors = new Color[count];
        for (int i = 0; i < count; i++)
        {
            colors[i] = ReadColor(eventData, ref offset);
        }

        ColorBlend blend = new ColorBlend(count);
        Array.Sort<float, Color>(positions, colors);
        blend.Positions = positions;
        blend.Colors = colors;
        return blend;
    }

    /// <summary>
    /// Skips one field and defers to ReadPath, which skips its own leading field, so two Int32
    /// fields come before a region path's point count.
    /// </summary>
    private GraphicsPath ReadPathObject(byte[] eventData, ref int offset, int size)
    {
        if (eventData == null)
        {
            throw new ArgumentNullException(PdfNamedAction.b("", 15));
        }

        offset += ByteSizes.jnf;
        return ReadPath(eventData, ref offset);
    }

    /// <summary>
    /// The node kind is an Int32: a rectangle at the given size, a path, an empty region or an
    /// infinite one; any other value returns null, which CombineRegions then rejects.
    /// </summary>
    private Region ReadRegionNode(byte[] eventData, ref int offset, int size)
    {
        if (eventData == null)
        {
            throw new ArgumentNullException(PdfNamedAction.b("", 12));
        }

        Region region = null;
        ObjectRegionInitState state = (ObjectRegionInitState)BitConverter.ToInt32(eventData, offset);
        offset += ByteSizes.jnf;

        switch (state)
        {
            case ObjectRegionInitState.Rectangle:
                RectangleF rect = ReadRectangleF(eventData, ref offset, size);
                region = new Region(rect);
                break;
            case ObjectRegionInitState.GraphpicsPath:
                GraphicsPath path = ReadPathObject(eventData, ref offset, size);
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
    /// Replace returns a clone of other; each other listed mode changes region in place and returns
    /// it, and an unlisted mode returns region unchanged. A null on either side throws.
    /// </summary>
    private Region CombineRegions(Region region, Region other, CombineMode mode)
    {
        if (region == null)
        {
            throw new ArgumentNullException(PdfNamedAction.b("", 17));
        }

        if (other == null)
        {
            throw new ArgumentNullException(PdfNamedAction.b("", 17));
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

    #endregion

    #region private method

    /// <summary>
    /// Bit 0x4000 selects ByteSizes.jng per coordinate, otherwise ByteSizes.jnh; callers pass the
    /// chosen size on to jnr.
    /// </summary>
    private int GetCoordinateSize(int flags)
    {
        return (flags & 0x4000) != 0 ? ByteSizes.jng : ByteSizes.jnh;
    }

    /// <summary>
    /// Checks that count points of two coordinates each fit in the bytes left after offset before
    /// allocating: with 40 bytes left and size 4, at most 5 points pass. A count of zero gives an
    /// empty array.
    /// </summary>
    private PointF[] ReadPoints(byte[] eventData, ref int offset, int count, int size)
    {
        if (count > (eventData.Length - offset) / (2 * size))
        {
            throw new InvalidDataException();
        }

        PointF[] points = new PointF[count];
        for (int i = 0; i < count; i++)
        {
            points[i] = ReadPoint(eventData, ref offset, size);
        }
        return points;
    }

    private PointF ReadPoint(byte[] eventData, ref int offset, int size)
    {
        float x = this.jnr(eventData, offset, size);
        offset += size;
        float y = this.jnr(eventData, offset, size);
        offset += size;
        return new PointF(x, y);
    }

    /// <summary>
    /// Reads x, y, width and height in that order, each at the given size.
    /// </summary>
    private RectangleF ReadRectangleF(byte[] eventData, ref int offset, int size)
    {
        if (eventData == null)
        {
            throw new ArgumentNullException(PdfNamedAction.b("", 8));
        }

        float x = this.jnr(eventData, offset, size);
        offset += size;
        float y = this.jnr(eventData, offset, size);
        offset += size;
        float width = this.jnr(eventData, offset, size);
        offset += size;
        float height = this.jnr(eventData, offset, size);
        offset += size;
        return new RectangleF(x, y, width, height);
    }

    /// <summary>
    /// Integer form used only for the EMF header bounds: four Int32 fields at ByteSizes.jnf
    /// spacing.
    /// </summary>
    private Rectangle ReadRectangle(byte[] eventData, ref int offset)
    {
        int sizeInt = ByteSizes.jnf;
        int x = BitConverter.ToInt32(eventData, offset);
        offset += sizeInt;
        int y = BitConverter.ToInt32(eventData, offset);
        offset += sizeInt;
        int width = BitConverter.ToInt32(eventData, offset);
        offset += sizeInt;
        int height = BitConverter.ToInt32(eventData, offset);
        offset += sizeInt;
        return new Rectangle(x, y, width, height);
    }

    /// <summary>
    /// Reads without moving offset despite the ref parameter, so a caller that reads further must
    /// advance offset itself.
    /// </summary>
    private int PeekInt32(byte[] eventData, ref int offset)
    {
        return BitConverter.ToInt32(eventData, offset);
    }

    /// <summary>
    /// Bytes are stored blue, green, red, alpha: 0x10, 0x20, 0x30, 0xFF give alpha 0xFF, red 0x30,
    /// green 0x20, blue 0x10.
    /// </summary>
    private Color ReadColor(byte[] eventData, ref int offset)
    {
        if (eventData == null)
        {
            throw new ArgumentNullException(PdfNamedAction.b("", 16));
        }

        byte blue = eventData[offset];
        offset += 1;
        byte green = eventData[offset];
        offset += 1;
        byte red = eventData[offset];
        offset += 1;
        byte alpha = eventData[offset];
        offset += 1;
        return Color.FromArgb(alpha, red, green, blue);
    }

    /// <summary>
    /// Six values in the order the Matrix constructor takes them: m11, m12, m21, m22, dx, dy.
    /// </summary>
    private Matrix ReadMatrix(byte[] eventData, ref int offset, int size)
    {
        if (eventData == null)
        {
            throw new ArgumentNullException(PdfNamedAction.b("", 18));
        }

        float[] elements = new float[6];
        for (int i = 0; i < elements.Length; i++)
        {
            float element = this.jnr(eventData, offset, size);
            offset += size;
            elements[i] = element;
        }

        return new Matrix(elements[0], elements[1], elements[2], elements[3], elements[4], elements[5]);
    }

    /// <summary>
    /// An Int32 count, then that many values at the given size; a count of 0 gives an empty array.
    /// </summary>
    private float[] ReadFloatArray(byte[] eventData, ref int offset, int size)
    {
        if (eventData == null)
        {
            throw new ArgumentNullException(PdfNamedAction.b("", 6));
        }

        int count = BitConverter.ToInt32(eventData, offset);
        offset += ByteSizes.jnf;
        float[] values = new float[count];
        for (int i = 0; i < count; i++)
        {
            float value = this.jnr(eventData, offset, size);
            offset += size;
            values[i] = value;
        }
        return values;
    }

    /// <summary>
    /// Bits 8 to 15 of flags: flags 0x0201 give 2, which is CombineMode.Union.
    /// </summary>
    private CombineMode GetCombineMode(int flags)
    {
        return (CombineMode)(flags >> 8 & 0xFF);
    }

    private MatrixOrder GetMatrixOrder(int flags)
    {
        if ((flags & 0x2000) != 0)
        {
            return MatrixOrder.Append;
        }
        return MatrixOrder.Prepend;
    }

    /// <summary>
    /// The object id is the low byte of flags, so ids run from 0 to 255.
    /// </summary>
    private int GetObjectId(int flags)
    {
        return flags & 0xFF;
    }

    /// <summary>
    /// Bit 0x8000 means the brush is an inline colour instead of an object id.
    /// </summary>
    private bool IsSolidColor(int flags)
    {
        return (flags & 0x8000) > 0;
    }

    /// <summary>
    /// The same bit 0x2000 means Append in GetMatrixOrder; which meaning applies depends on the
    /// record being decoded.
    /// </summary>
    private FillMode GetFillMode(int flags)
    {
        return (flags & 0x2000) != 0 ? FillMode.Winding : FillMode.Alternate;
    }

    /// <summary>
    /// With the solid flag the colour is inline; otherwise an Int32 brush id is looked up with mqz.
    /// In both cases offset ends just after the brush field, which callers rely on for the next
    /// field.
    /// </summary>
    private Brush ReadBrush(byte[] eventData, ref int offset, int flags)
    {
        Brush brush = null;
        if (IsSolidColor(flags))
        {
            Color color = ReadColor(eventData, ref offset);
            brush = new SolidBrush(color);
        }
        else
        {
            int brushId = BitConverter.ToInt32(eventData, offset);
            offset += ByteSizes.jnf;
            brush = ObjectToByteConvertor.mqz(brushId);
        }
        return brush;
    }

    /// <summary>
    /// Only NaN is rejected; infinite or negative values pass.
    /// </summary>
    private bool IsValidLayout(RectangleF rect)
    {
        if (float.IsNaN(rect.X) || float.IsNaN(rect.Y) || float.IsNaN(rect.Width))
        {
            return false;
        }
        return !float.IsNaN(rect.Height);
    }

    /// <summary>
    /// Encodes the image at quality 100 with the first encoder whose MimeType matches the given
    /// string. Any exception sets streamBitmap to null, which callers take to mean the original
    /// image should be drawn; if no encoder matches, the stream comes back empty.
    /// </summary>
    private void SaveAsMemoryBitmap(Image image, out MemoryStream streamBitmap)
    {
        try
        {
            System.Drawing.Imaging.Encoder encoder = System.Drawing.Imaging.Encoder.Quality;
            EncoderParameter parameter = new EncoderParameter(encoder, (long)100);
            EncoderParameters parameters = new EncoderParameters(1);
            parameters.Param[0] = parameter;
            ImageCodecInfo[] codecs = ImageCodecInfo.GetImageEncoders();
            ImageCodecInfo codec = null;
            streamBitmap = new MemoryStream();

            foreach (ImageCodecInfo info in codecs)
            {
                if (info.MimeType == PdfNamedAction.b("", 6))
                {
                    codec = info;
                    break;
                }
            }

            if (codec != null)
            {
                image.Save(streamBitmap, codec, parameters);
            }
        }
        catch (Exception)
        {
            streamBitmap = null;
        }
    }

    /// <summary>
    /// Tests for any character from U+0900 to U+097F, the Devanagari block; an empty string returns
    /// false.
    /// </summary>
    private bool ContainsDevanagari(string text)
    {
        foreach (char c in text)
        {
            if (c >= 0x0900 && c <= 0x097F)
            {
                return true;
            }
        }
        return false;
    }

    #endregion
}

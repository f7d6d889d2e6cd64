/*
 * Replays the records of an EMF or EMF+ metafile onto the drawing surface returned by GetSource,
 * which takes the drawing, transform, clip and state calls. GDI+ enumeration calls
 * EnumerateMetaFileProcV2 once per record. It copies the record bytes into a managed array and
 * lets PlayGdiRecord forward plain EMF records that follow a GetDC record. It then sends each EMF+
 * record to the Play method for its type. Object records parse pens, brushes, paths, regions,
 * images, fonts and string formats and store them in a lazily created object table, keyed by the
 * low byte of the flags, where later drawing records look them up. The EMF header record sets
 * offset and scale and calls BeginPlayback, so it must come before drawing, and the EOF records
 * call EndPlayback.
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
using LanvoDex.Graphics.Images.Metafiles;

/// <summary>
/// Plays the EMF+ records of a metafile onto a metafile source.
/// </summary>
internal class Emf2Graphics : EmfRecordPlayer
{
    #region Constructors

    /// <summary>
    /// Initializes a new instance of the Emf2Graphics class.
    /// </summary>
    /// <param name="type">The metafile type.</param>
    /// <param name="size">The size of metafile.</param>
    public Emf2Graphics(MetafileType type, SizeF size)
        : base(size)
    {
        // state starts true so that PlayFillRects examines the first filled rectangle record; see
        // that method.
        state = true;
        // Only this constructor records the metafile type; the source-based constructor leaves
        // pdfFormat at its default value, which PlayGdiRecord compares against EmfPlusDual.
        pdfFormat = type;
        _pdfUnitConvertorByWidth = new PdfUnitConvertor(size.Width);
        _pdfUnitConvertorByHeight = new PdfUnitConvertor(size.Height);
    }

    /// <summary>
    /// Initializes a new instance of the Emf2Graphics class.
    /// </summary>
    /// <param name="source">The metafile source.</param>
    /// <param name="size">The size of metafile.</param>
    public Emf2Graphics(MetafileSource source, SizeF size)
        : base(source)
    {
        state = true;
        _pdfUnitConvertorByWidth = new PdfUnitConvertor(size.Width);
        _pdfUnitConvertorByHeight = new PdfUnitConvertor(size.Height);
    }

    #endregion

    /// <summary>
    /// Gets the type of the metafile.
    /// </summary>
    public override MetafileType PdfFormat
    {
        get { return pdfFormat; }
    }

    /// <summary>
    /// Creates the object table on first access. ReleaseResources disposes it and clears the field,
    /// so a later access creates a fresh empty table.
    /// </summary>
    private MetafileObjectTable ObjectTable
    {
        get
        {
            if (objectTable == null)
                objectTable = new MetafileObjectTable();

            return objectTable;
        }
    }

    /// <summary>
    /// Releases all resources used.
    /// </summary>
    public override void ReleaseResources()
    {
        // Base resources are released first. Then the table, which holds every object stored by
        // PlayObject, and the cap path built by ReadPen are disposed and nulled, so a second call
        // does nothing more.
        base.ReleaseResources();

        if (objectTable != null)
        {
            objectTable.Dispose();
            objectTable = null;
        }

        if (customEndCapPath != null)
        {
            customEndCapPath.Dispose();
            customEndCapPath = null;
        }
    }

    /// <summary>
    /// Creates the callback that plays the records of the metafile.
    /// </summary>
    /// <returns>Delegate.</returns>
    protected override Graphics.EnumerateMetafileProc CreateEnumerator()
    {
        // GDI+ calls the returned delegate for each record during enumeration, which routes every
        // record through EnumerateMetaFileProcV2.
        return new Graphics.EnumerateMetafileProc(this.EnumerateMetaFileProcV2);
    }

    /// <summary>
    /// Handles one enumerated record, parsing a managed copy of the body through Read helpers that
    /// advance an index. Any exception raised while playing the record is caught, including the one
    /// thrown for an unsupported type, so the record is dropped. Returning true every time keeps
    /// GDI+ enumerating to the end.
    /// </summary>
    private bool EnumerateMetaFileProcV2(EmfPlusRecordType type, int flags, int dataSize, IntPtr data, PlayRecordCallback callbackData)
    {
        // When data is IntPtr.Zero the array stays zero-filled at dataSize bytes, so handlers
        // reading fixed offsets see zeros rather than a null array.
        byte[] dataArray = new byte[dataSize];

        if (data != IntPtr.Zero)
            Marshal.Copy(data, dataArray, 0, dataSize);

        // Runs before the dispatch and outside the try block, so an exception from this pass is
        // not caught here.
        PlayGdiRecord(type, flags, dataSize, data, callbackData);

        try
        {
            // The EMF header and EOF records are tested first because they are plain EMF types
            // that the EMF+ switch below does not list.
            if (type == EmfPlusRecordType.EmfHeader)
            {
                PlayEmfHeader(dataArray);
            }
            else if (type == EmfPlusRecordType.EmfEof)
            {
                PlayEmfEOF();
            }
            else
            {
                switch (type)
                {
                    case EmfPlusRecordType.Header:
                        PlayEmfPlusHeader();
                        break;

                    case EmfPlusRecordType.EndOfFile:
                        PlayEmfEOF();
                        break;

                    case EmfPlusRecordType.Object:
                        PlayObject(dataArray, flags);
                        break;

                    case EmfPlusRecordType.Clear:
                        PlayClear(dataArray);
                        break;

                    case EmfPlusRecordType.FillRects:
                        PlayFillRects(dataArray, flags);
                        break;

                    case EmfPlusRecordType.DrawRects:
                        PlayDrawRects(dataArray, flags);
                        break;

                    case EmfPlusRecordType.FillPolygon:
                        PlayFillPolygon(dataArray, flags);
                        break;

                    case EmfPlusRecordType.DrawLines:
                        PlayDrawLines(dataArray, flags);
                        break;

                    case EmfPlusRecordType.FillEllipse:
                        PlayFillEllipse(dataArray, flags);
                        break;

                    case EmfPlusRecordType.DrawEllipse:
                        PlayDrawEllipse(dataArray, flags);
                        break;

                    case EmfPlusRecordType.FillPie:
                        PlayFillPie(dataArray, flags);
                        break;

                    case EmfPlusRecordType.DrawPie:
                        PlayDrawPie(dataArray, flags);
                        break;

                    case EmfPlusRecordType.DrawArc:
                        PlayDrawArc(dataArray, flags);
                        break;

                    case EmfPlusRecordType.FillRegion:
                        PlayFillRegion(dataArray, flags);
                        break;

                    case EmfPlusRecordType.FillPath:
                        PlayFillPath(dataArray, flags);
                        break;

                    case EmfPlusRecordType.DrawPath:
                        PlayDrawPath(dataArray, flags);
                        break;

                    case EmfPlusRecordType.FillClosedCurve:
                        PlayFillClosedCurve(dataArray, flags);
                        break;

                    case EmfPlusRecordType.DrawClosedCurve:
                        PlayDrawClosedCurve(dataArray, flags);
                        break;

                    case EmfPlusRecordType.DrawCurve:
                        PlayDrawCurve(dataArray, flags);
                        break;

                    case EmfPlusRecordType.DrawBeziers:
                        PlayDrawBeziers(dataArray, flags);
                        break;

                    case EmfPlusRecordType.DrawImage:
                        PlayDrawImage(dataArray, flags);
                        break;

                    case EmfPlusRecordType.DrawImagePoints:
                        PlayDrawImagePoints(dataArray, flags);
                        break;

                    case EmfPlusRecordType.DrawString:
                        PlayDrawString(dataArray, flags);
                        break;

                    case EmfPlusRecordType.SetRenderingOrigin:
                        PlaySetRenderingOrigin(dataArray);
                        break;

                    case EmfPlusRecordType.SetTextRenderingHint:
                        PlaySetTextRenderingHint(flags);
                        break;

                    // These quality and compositing settings are accepted and ignored, so they do
                    // not reach the default branch and its exception.
                    case EmfPlusRecordType.SetAntiAliasMode:
                    case EmfPlusRecordType.SetTextContrast:
                    case EmfPlusRecordType.SetInterpolationMode:
                    case EmfPlusRecordType.SetPixelOffsetMode:
                    case EmfPlusRecordType.SetCompositingMode:
                    case EmfPlusRecordType.SetCompositingQuality:
                        break;

                    case EmfPlusRecordType.Save:
                        PlaySaveDC(dataArray);
                        break;

                    case EmfPlusRecordType.Restore:
                        PlayRestoreDC(dataArray);
                        break;

                    case EmfPlusRecordType.BeginContainer:
                        PlayBeginContainer(dataArray, flags);
                        break;

                    case EmfPlusRecordType.BeginContainerNoParams:
                        PlayBeginContainerNoParams(dataArray);
                        break;

                    case EmfPlusRecordType.EndContainer:
                        PlayEndContainer(dataArray);
                        break;

                    case EmfPlusRecordType.SetWorldTransform:
                        PlaySetWorldTransform(dataArray);
                        break;

                    case EmfPlusRecordType.ResetWorldTransform:
                        PlayResetWorldTransform(dataArray);
                        break;

                    case EmfPlusRecordType.MultiplyWorldTransform:
                        PlayMultiplyWorldTransform(dataArray, flags);
                        break;

                    case EmfPlusRecordType.TranslateWorldTransform:
                        PlayTranslateWorldTransform(dataArray, flags);
                        break;

                    case EmfPlusRecordType.ScaleWorldTransform:
                        PlayScaleWorldTransform(dataArray, flags);
                        break;

                    case EmfPlusRecordType.RotateWorldTransform:
                        PlayRotateWorldTransform(dataArray, flags);
                        break;

                    // Only the first page transform reaches the source: the source's flag is set
                    // before playing, so every later SetPageTransform record is skipped.
                    case EmfPlusRecordType.SetPageTransform:
                        if (!GetSource().IsPageTransformSet())
                        {
                            GetSource().SetPageTransformSet(true);
                            PlaySetPageTransform(dataArray, flags);
                        }
                        break;

                    case EmfPlusRecordType.ResetClip:
                        PlayResetClip(dataArray);
                        break;

                    case EmfPlusRecordType.SetClipRect:
                        PlaySetClipRect(dataArray, flags);
                        break;

                    case EmfPlusRecordType.SetClipPath:
                        PlaySetClipPath(dataArray, flags);
                        break;

                    case EmfPlusRecordType.SetClipRegion:
                        PlaySetClipRegion(dataArray, flags);
                        break;

                    case EmfPlusRecordType.OffsetClip:
                        PlayOffsetClip(dataArray);
                        break;

                    case EmfPlusRecordType.DrawDriverString:
                        PlayDrawDriverString(dataArray, flags);
                        break;

                    // Other types go to the base PlayRecord; when it reports false, the thrown
                    // exception is caught at the end of this method and the record is ignored.
                    default:
                        if (!PlayRecord(type, flags, dataSize, data, callbackData))
                            throw new Exception("Unsupported record type.");
                        break;
                }
            }
        }
        catch { }
        return true;
    }

    /// <summary>
    /// Decides whether plain EMF records are forwarded. A GetDC record turns forwarding on, unless
    /// the metafile type is EmfPlusDual. While it is on, each record in the EmfMin to EmfMax range
    /// goes to PlayRecord, and the first record outside that range turns it off. The caller still
    /// dispatches the record that ends forwarding in the normal way.
    /// </summary>
    private void PlayGdiRecord(EmfPlusRecordType type, int flags, int dataSize, IntPtr data, PlayRecordCallback callbackData)
    {
        // The GetDC record itself is not forwarded; it only sets the flag.
        if (type == EmfPlusRecordType.GetDC && PdfFormat != MetafileType.EmfPlusDual)
        {
            playGdiRecords = true;
            return;
        }

        if (!playGdiRecords)
            return;

        bool isGdiRecord = type >= EmfPlusRecordType.EmfMin && type <= EmfPlusRecordType.EmfMax;

        if (isGdiRecord)
            PlayRecord(type, flags, dataSize, data, callbackData);
        else
            playGdiRecords = false;
    }

    #region Header and state records

    /// <summary>
    /// Copies the page unit and scale read by the base player to the source, but only when they
    /// differ from Display and 1, so default values leave the source untouched.
    /// </summary>
    private void PlayEmfPlusHeader()
    {
        if (GetPageUnit() != GraphicsUnit.Display)
            GetSource().SetPageUnit(GetPageUnit());

        if (GetPageScale() != 1f)
            GetSource().SetPageScale(GetPageScale());
    }

    /// <summary>
    /// Reads the EMF header body: an integer bounds rectangle, then a second rectangle that is read
    /// and discarded, then ten integers that are skipped. It works out the scale between the target
    /// page size and the bounds and calls BeginPlayback, so it must run before any drawing record.
    /// </summary>
    private void PlayEmfHeader(byte[] emfData)
    {
        if (emfData == null)
            throw new ArgumentNullException("emfData");

        int size = MetafileRecordBase.SizeOfInt;
        int index = 0;
        Rectangle bounds = ReadIntRectangle(emfData, ref index);
        ReadIntRectangle(emfData, ref index);

        // Advances past ten Int32 fields whose values are not used.
        for (int i = 0; i < 10; ++i)
        {
            BitConverter.ToInt32(emfData, index);
            index += size;
        }

        PointF origin = bounds.Location;

        // A bounds rectangle that does not start at 0,0 gains one in width and height and is moved
        // to 0,0; origin keeps the old location for the scale and offset below.
        if (origin != PointF.Empty)
        {
            bounds.Width += 1;
            bounds.Height += 1;
            bounds.Location = Point.Empty;
        }

        // Embedded playback uses the metafile's own bounds as the page, so the scale that gets
        // applied is 1 in both axes; otherwise the source's bounds give the page size.
        SizeF pageSize = GetSource().IsEmbedded() ? (SizeF)bounds.Size : GetSource().GetBounds().Size;
        // Example: bounds 10,20,100,50 on a 202 by 102 page become 101 by 51 at 0,0, so scaleX is
        // 202/101 = 2; since 102 + 20 differs from 51, scaleY is 102/51 = 2.
        float scaleX = pageSize.Width == bounds.Width ? 1f : pageSize.Width / bounds.Width;
        float scaleY = pageSize.Height + origin.Y == bounds.Height ? 1f : pageSize.Height / bounds.Height;
        PointF offset = PointF.Empty;

        if (origin != PointF.Empty)
        {
            // A negative origin first reduces the page extent by that origin before dividing.
            // These values are not passed on, though, because SetOffsetAndScale below runs only
            // when neither origin coordinate is negative.
            if (origin.X < 0f)
                scaleX = pageSize.Width + origin.X == bounds.Width ? 1f : (pageSize.Width + origin.X) / bounds.Width;

            if (origin.Y < 0f)
                scaleY = pageSize.Height + origin.Y == bounds.Height ? 1f : (pageSize.Height + origin.Y) / bounds.Height;

            // For the example above the offset is -10 + 2, -20 + 2, that is -8,-18.
            offset = new PointF(-origin.X + 2f, -origin.Y + 2f);
        }

        if (origin.X >= 0f && origin.Y >= 0f)
            GetSource().SetOffsetAndScale(offset, new SizeF(scaleX, scaleY));

        // Playback begins in every case, whether or not an offset and scale were set.
        GetSource().BeginPlayback();
    }

    private void PlayEmfEOF()
    {
        GetSource().EndPlayback();
    }

    /// <summary>
    /// The unit comes from the record flags and the scale from the first float of the body. World
    /// leaves the page setup unchanged. Point is kept as it is, and any other unit becomes Pixel.
    /// The recorded scale is multiplied by the source's scale factor.
    /// </summary>
    private void PlaySetPageTransform(byte[] emfData, int flags)
    {
        if (emfData == null)
            throw new ArgumentNullException("emfData");

        GraphicsUnit unit = (GraphicsUnit)flags;
        float scale = BitConverter.ToSingle(emfData, 0);

        if (unit == GraphicsUnit.World)
            return;

        GetSource().SetPageUnit(unit == GraphicsUnit.Point ? unit : GraphicsUnit.Pixel);
        GetSource().SetPageScale(GetSource().GetScaleFactor() * scale);
    }

    /// <summary>
    /// Reads two consecutive Int32 values as the x and y of the rendering origin.
    /// </summary>
    private void PlaySetRenderingOrigin(byte[] emfData)
    {
        if (emfData == null)
            throw new ArgumentNullException("emfData");

        int index = 0;
        int size = MetafileRecordBase.SizeOfInt;
        int x = BitConverter.ToInt32(emfData, index);
        index += size;
        int y = BitConverter.ToInt32(emfData, index);
        GetSource().SetRenderingOrigin(new Point(x, y));
    }

    /// <summary>
    /// The text rendering hint travels in the record flags rather than the body and is set directly
    /// on the source's Graphics.
    /// </summary>
    private void PlaySetTextRenderingHint(int flags)
    {
        TextRenderingHint hint = (TextRenderingHint)flags;
        GetSource().GetGraphics().TextRenderingHint = hint;
    }

    /// <summary>
    /// Saves the source state and stores it in the object table under the stack index from the
    /// record, so a later Restore record with the same index can find it.
    /// </summary>
    private void PlaySaveDC(byte[] emfData)
    {
        if (emfData == null)
            throw new ArgumentNullException("emfData");

        int stackIndex = BitConverter.ToInt32(emfData, 0);
        ObjectTable.SetState(stackIndex, GetSource().Save());
    }

    private void PlayRestoreDC(byte[] emfData)
    {
        if (emfData == null)
            throw new ArgumentNullException("emfData");

        int stackIndex = BitConverter.ToInt32(emfData, 0);
        // If nothing was saved under that index, or a container was stored there, the lookup
        // yields null and that null is passed to Restore.
        GraphicsState graphicsState = ObjectTable.GetState(stackIndex) as GraphicsState;
        GetSource().Restore(graphicsState);
    }

    /// <summary>
    /// Does nothing for embedded sources. Otherwise it reads the destination and source rectangles
    /// with float elements and takes the unit from the flags. It opens a container that maps source
    /// to destination and stores it under the stack index that follows the rectangles.
    /// PlayEndContainer also skips embedded sources, so those two stay paired.
    /// </summary>
    private void PlayBeginContainer(byte[] emfData, int flags)
    {
        if (GetSource().IsEmbedded())
            return;

        if (emfData == null)
            throw new ArgumentNullException("emfData");

        int index = 0;
        int size = MetafileRecordBase.SizeOfFloat;
        RectangleF destRect = ReadRectangle(emfData, ref index, size);
        RectangleF srcRect = ReadRectangle(emfData, ref index, size);
        GraphicsUnit unit = (GraphicsUnit)flags;
        GraphicsContainer container = GetSource().BeginContainer(destRect, srcRect, unit);
        int stackIndex = ReadInt32(emfData, ref index);
        ObjectTable.SetState(stackIndex, container);
    }

    /// <summary>
    /// Opens a container without a mapping. Unlike PlayBeginContainer this also runs for embedded
    /// sources, and the stack index is the first Int32 of the body.
    /// </summary>
    private void PlayBeginContainerNoParams(byte[] emfData)
    {
        if (emfData == null)
            throw new ArgumentNullException("emfData");

        GraphicsContainer container = GetSource().BeginContainer();
        int index = 0;
        int stackIndex = ReadInt32(emfData, ref index);
        ObjectTable.SetState(stackIndex, container);
    }

    private void PlayEndContainer(byte[] emfData)
    {
        if (GetSource().IsEmbedded())
            return;

        if (emfData == null)
            throw new ArgumentNullException("emfData");

        // The index names the entry stored by a begin-container record; a missing entry, or one
        // that is not a container, yields null.
        int stackIndex = BitConverter.ToInt32(emfData, 0);
        GraphicsContainer container = ObjectTable.GetState(stackIndex) as GraphicsContainer;
        GetSource().EndContainer(container);
    }

    /// <summary>
    /// The body is a single color in the byte order handled by ReadColor.
    /// </summary>
    private void PlayClear(byte[] emfData)
    {
        if (emfData == null)
            throw new ArgumentNullException("emfData");

        int index = 0;
        Color color = ReadColor(emfData, ref index);
        GetSource().Clear(color);
    }

    /// <summary>
    /// Parses the object body by the type in bits 8 to 15 of the flags and stores it under the id
    /// in bits 0 to 7. For example, flags 0x0203 give type 0x0200 and id 3. Types without a case
    /// leave item null, so nothing is stored.
    /// </summary>
    private void PlayObject(byte[] emfData, int flags)
    {
        if (emfData == null)
            throw new ArgumentNullException("emfData");

        ObjectType type = (ObjectType)(flags & 0xFF00);
        int objectId = GetObjectId(flags);
        int index = 0;
        object item = null;

        switch (type)
        {
            case ObjectType.Brush:
                item = ReadBrushObject(emfData, ref index);
                break;

            case ObjectType.Pen:
                item = ReadPen(emfData, ref index);
                break;

            case ObjectType.Path:
                item = ReadPath(emfData, ref index);
                break;

            case ObjectType.Region:
                item = ReadRegion(emfData, ref index);
                break;

            case ObjectType.Image:
                item = ReadImage(emfData, ref index);
                break;

            case ObjectType.Font:
                item = ReadFont(emfData, ref index);
                break;

            case ObjectType.StringFormat:
                item = ReadStringFormat(emfData, ref index);
                break;
        }

        if (item != null)
            ObjectTable.AddObject(objectId, item);
    }

    #endregion

    #region Transform and clip records

    /// <summary>
    /// Reads six floats as the matrix elements and replaces the world transform with that matrix.
    /// </summary>
    private void PlaySetWorldTransform(byte[] emfData)
    {
        int index = 0;
        int size = MetafileRecordBase.SizeOfFloat;
        Matrix matrix = ReadMatrix(emfData, ref index, size);
        GetSource().SetTransform(matrix);
    }

    private void PlayResetWorldTransform(byte[] emfData)
    {
        if (emfData == null)
            throw new ArgumentNullException("emfData");

        GetSource().ResetTransform();
    }

    private void PlayMultiplyWorldTransform(byte[] emfData, int flags)
    {
        if (emfData == null)
            throw new ArgumentNullException("emfData");

        int index = 0;
        int size = MetafileRecordBase.SizeOfFloat;
        Matrix matrix = ReadMatrix(emfData, ref index, size);
        // Bit 0x2000 of the flags, read by ConvertCoordinateSpace, decides whether the matrix is
        // appended to or prepended to the current transform.
        MatrixOrder order = ConvertCoordinateSpace(flags);
        GetSource().MultiplyTransform(matrix, order);
    }

    /// <summary>
    /// Reads dx and dy as two floats and applies them in the order chosen by the flags' 0x2000 bit.
    /// </summary>
    private void PlayTranslateWorldTransform(byte[] emfData, int flags)
    {
        if (emfData == null)
            throw new ArgumentNullException("emfData");

        int index = 0;
        int size = MetafileRecordBase.SizeOfFloat;
        float dx = ReadFloat(emfData, index, size);
        index += size;
        float dy = ReadFloat(emfData, index, size);
        index += size;
        MatrixOrder order = ConvertCoordinateSpace(flags);
        GetSource().TranslateTransform(dx, dy, order);
    }

    /// <summary>
    /// Reads the x and y scale factors as two floats and applies them in the order chosen by the
    /// flags' 0x2000 bit.
    /// </summary>
    private void PlayScaleWorldTransform(byte[] emfData, int flags)
    {
        if (emfData == null)
            throw new ArgumentNullException("emfData");

        int index = 0;
        int size = MetafileRecordBase.SizeOfFloat;
        float sx = ReadFloat(emfData, index, size);
        index += size;
        float sy = ReadFloat(emfData, index, size);
        index += size;
        MatrixOrder order = ConvertCoordinateSpace(flags);
        GetSource().ScaleTransform(sx, sy, order);
    }

    /// <summary>
    /// Reads one float angle and rotates in the order chosen by the flags' 0x2000 bit.
    /// </summary>
    private void PlayRotateWorldTransform(byte[] emfData, int flags)
    {
        if (emfData == null)
            throw new ArgumentNullException("emfData");

        int index = 0;
        int size = MetafileRecordBase.SizeOfFloat;
        float angle = ReadFloat(emfData, index, size);
        MatrixOrder order = ConvertCoordinateSpace(flags);
        GetSource().RotateTransform(angle, order);
    }

    private void PlayResetClip(byte[] emfData)
    {
        if (emfData == null)
            throw new ArgumentNullException("emfData");

        GetSource().ResetClip();
    }

    /// <summary>
    /// Shifts the current clip by two floats, dx then dy.
    /// </summary>
    private void PlayOffsetClip(byte[] emfData)
    {
        if (emfData == null)
            throw new ArgumentNullException("emfData");

        int index = 0;
        int size = MetafileRecordBase.SizeOfFloat;
        float dx = ReadFloat(emfData, index, size);
        index += size;
        float dy = ReadFloat(emfData, index, size);
        index += size;
        GetSource().TranslateClip(dx, dy);
    }

    /// <summary>
    /// Reads the clip rectangle as four floats and combines it with the current clip using the mode
    /// in bits 8 to 15 of the flags; for example, flags 0x0100 give mode 1.
    /// </summary>
    private void PlaySetClipRect(byte[] emfData, int flags)
    {
        if (emfData == null)
            throw new ArgumentNullException("emfData");

        int index = 0;
        int size = MetafileRecordBase.SizeOfFloat;
        RectangleF rect = ReadRectangle(emfData, ref index, size);
        CombineMode mode = ConvertToEmfRgnMode(flags);
        GetSource().SetClip(rect, mode);
    }

    /// <summary>
    /// The path is looked up by the id in the low byte of the flags; a missing entry, or one that
    /// is not a path, leaves the clip unchanged.
    /// </summary>
    private void PlaySetClipPath(byte[] emfData, int flags)
    {
        if (emfData == null)
            throw new ArgumentNullException("emfData");

        CombineMode mode = ConvertToEmfRgnMode(flags);

        using (GraphicsPath path = ObjectTable.GetObject(GetObjectId(flags)) as GraphicsPath)
        {
            if (path != null)
                GetSource().SetClip(path, mode);
        }
    }

    /// <summary>
    /// Uses the region stored under the flags' object id. A missing region leaves the clip
    /// unchanged, and so does a region that is empty when tested on the table's Graphics.
    /// </summary>
    private void PlaySetClipRegion(byte[] emfData, int flags)
    {
        if (emfData == null)
            throw new ArgumentNullException("emfData");

        CombineMode mode = ConvertToEmfRgnMode(flags);
        Region region = ObjectTable.GetObject(GetObjectId(flags)) as Region;

        if (region == null)
            return;

        if (region.IsEmpty(ObjectTable.GetGraphics()))
            return;

        GetSource().SetClip(region, mode);
    }

    #endregion

    #region Drawing records

    /// <summary>
    /// Draws with the pen stored under the flags' object id and returns without drawing when there
    /// is none. The start and sweep angles are always floats. The rectangle after them uses 16-bit
    /// values when bit 0x4000 of the flags is set, and ConvertToEmfPlusPageSize picks that element
    /// size.
    /// </summary>
    private void PlayDrawArc(byte[] emfData, int flags)
    {
        if (emfData == null)
            throw new ArgumentNullException("emfData");

        Pen pen = ObjectTable.GetObject(GetObjectId(flags)) as Pen;

        if (pen == null)
            return;

        int size = MetafileRecordBase.SizeOfFloat;
        int index = 0;
        float startAngle = ReadFloat(emfData, index, size);
        index += size;
        float sweepAngle = ReadFloat(emfData, index, size);
        index += size;
        size = ConvertToEmfPlusPageSize(flags);
        RectangleF rect = ReadRectangle(emfData, ref index, size);
        GetSource().DrawArc(pen, rect, startAngle, sweepAngle);
    }

    /// <summary>
    /// Same layout as PlayDrawArc: the pen from the object id, two float angles, then a rectangle
    /// whose element size follows the flags.
    /// </summary>
    private void PlayDrawPie(byte[] emfData, int flags)
    {
        if (emfData == null)
            throw new ArgumentNullException("emfData");

        Pen pen = ObjectTable.GetObject(GetObjectId(flags)) as Pen;

        if (pen == null)
            return;

        int index = 0;
        int size = MetafileRecordBase.SizeOfFloat;
        float startAngle = ReadFloat(emfData, index, size);
        index += size;
        float sweepAngle = ReadFloat(emfData, index, size);
        index += size;
        size = ConvertToEmfPlusPageSize(flags);
        RectangleF rect = ReadRectangle(emfData, ref index, size);
        GetSource().DrawPie(pen, rect, startAngle, sweepAngle);
    }

    /// <summary>
    /// Reads an Int32 point count and then that many points, sized by the flags. ReadPoints checks
    /// the count against the bytes left and throws when the points do not fit.
    /// </summary>
    private void PlayDrawBeziers(byte[] emfData, int flags)
    {
        if (emfData == null)
            throw new ArgumentNullException("emfData");

        Pen pen = ObjectTable.GetObject(GetObjectId(flags)) as Pen;

        if (pen == null)
            return;

        int index = 0;
        int size = MetafileRecordBase.SizeOfInt;
        int count = BitConverter.ToInt32(emfData, index);
        index += size;
        size = ConvertToEmfPlusPageSize(flags);
        PointF[] points = ReadPoints(emfData, ref index, count, size);
        GetSource().DrawBeziers(pen, points);
    }

    /// <summary>
    /// Reads the tension, the point count and the points. The fill mode passed to the source is
    /// always Winding, whatever the flags hold.
    /// </summary>
    private void PlayDrawClosedCurve(byte[] emfData, int flags)
    {
        Pen pen = ObjectTable.GetObject(GetObjectId(flags)) as Pen;
        int index = 0;
        float tension = ReadFloat(emfData, index, MetafileRecordBase.SizeOfInt);
        index += MetafileRecordBase.SizeOfInt;
        int count = BitConverter.ToInt32(emfData, index);
        index += MetafileRecordBase.SizeOfInt;
        PointF[] points = ReadPoints(emfData, ref index, count, ConvertToEmfPlusPageSize(flags));
        PdfFillMode fillMode = PdfFillMode.Winding;
        GetSource().DrawClosedCurve(pen, points, tension, fillMode);
    }

    /// <summary>
    /// Reads a tension and an offset, skips a third 4-byte value, then reads the point count and
    /// the points. The end cap points come from customEndCapPath. That field holds the custom end
    /// cap of whichever pen ReadPen parsed last, which is not necessarily the pen drawn here. The
    /// offset is truncated to int.
    /// </summary>
    private void PlayDrawCurve(byte[] emfData, int flags)
    {
        if (emfData == null)
            throw new ArgumentNullException("emfData");

        Pen pen = ObjectTable.GetObject(GetObjectId(flags)) as Pen;
        int index = 0;
        float tension = ReadFloat(emfData, index, MetafileRecordBase.SizeOfInt);
        index += MetafileRecordBase.SizeOfInt;
        float offset = ReadFloat(emfData, index, MetafileRecordBase.SizeOfInt);
        index += MetafileRecordBase.SizeOfInt;
        ReadFloat(emfData, index, MetafileRecordBase.SizeOfInt);
        index += MetafileRecordBase.SizeOfInt;
        int count = BitConverter.ToInt32(emfData, index);
        index += MetafileRecordBase.SizeOfInt;
        PointF[] points = ReadPoints(emfData, ref index, count, ConvertToEmfPlusPageSize(flags));
        PointF[] endCapPoints = null;

        if (customEndCapPath != null)
            endCapPoints = customEndCapPath.PathPoints;

        GetSource().DrawCurve(pen, points, endCapPoints, (int)offset, 1, tension);
    }

    /// <summary>
    /// Reads one rectangle, sized by the flags, and strokes the ellipse inside it with the pen from
    /// the object id.
    /// </summary>
    private void PlayDrawEllipse(byte[] emfData, int flags)
    {
        if (emfData == null)
            throw new ArgumentNullException("emfData");

        Pen pen = ObjectTable.GetObject(GetObjectId(flags)) as Pen;

        if (pen == null)
            return;

        int index = 0;
        int size = ConvertToEmfPlusPageSize(flags);
        RectangleF rect = ReadRectangle(emfData, ref index, size);
        GetSource().DrawEllipse(pen, rect);
    }

    /// <summary>
    /// Reads an Int32 point count and that many points, sized by the flags, and draws them as
    /// connected segments.
    /// </summary>
    private void PlayDrawLines(byte[] emfData, int flags)
    {
        if (emfData == null)
            throw new ArgumentNullException("emfData");

        Pen pen = ObjectTable.GetObject(GetObjectId(flags)) as Pen;

        if (pen == null)
            return;

        int index = 0;
        int size = MetafileRecordBase.SizeOfInt;
        int count = BitConverter.ToInt32(emfData, index);
        index += size;
        size = ConvertToEmfPlusPageSize(flags);
        PointF[] points = ReadPoints(emfData, ref index, count, size);
        GetSource().DrawLines(pen, points);
    }

    /// <summary>
    /// The pen id is the first Int32 of the body, while the path id comes from the flags; if either
    /// object is missing, nothing is drawn.
    /// </summary>
    private void PlayDrawPath(byte[] emfData, int flags)
    {
        if (emfData == null)
            throw new ArgumentNullException("emfData");

        int penId = BitConverter.ToInt32(emfData, 0);
        Pen pen = ObjectTable.GetObject(penId) as Pen;
        GraphicsPath path = ObjectTable.GetObject(GetObjectId(flags)) as GraphicsPath;

        if (pen == null || path == null)
            return;

        GetSource().DrawPath(pen, path);
    }

    /// <summary>
    /// Reads an Int32 count and then that many rectangles. CheckCount confirms that count times
    /// four elements fit in the remaining bytes before the array is allocated. For example, 3
    /// rectangles with 16-bit elements need 24 bytes.
    /// </summary>
    private void PlayDrawRects(byte[] emfData, int flags)
    {
        if (emfData == null)
            throw new ArgumentNullException("emfData");

        Pen pen = ObjectTable.GetObject(GetObjectId(flags)) as Pen;

        if (pen == null)
            return;

        int index = 0;
        int size = MetafileRecordBase.SizeOfInt;
        int count = BitConverter.ToInt32(emfData, index);
        index += size;
        size = ConvertToEmfPlusPageSize(flags);
        RectangleF[] rects = new RectangleF[CheckCount(emfData, index, count, size * 4)];

        for (int i = 0; i < count; i++)
        {
            RectangleF rect = ReadRectangle(emfData, ref index, size);
            rects[i] = rect;
        }

        GetSource().DrawRectangles(pen, rects);
    }

    /// <summary>
    /// The first Int32 is skipped and the second is the source unit. The source rectangle always
    /// has float elements, while the destination rectangle follows the flags' size. When
    /// ConvertImage re-encodes the bitmap, the re-encoded copy is drawn; otherwise the stored image
    /// is drawn as it is.
    /// </summary>
    private void PlayDrawImage(byte[] emfData, int flags)
    {
        if (emfData == null)
            throw new ArgumentNullException("emfData");

        Image image = ObjectTable.GetObject(GetObjectId(flags)) as Image;

        if (image == null)
            return;

        int index = 0;
        int size = MetafileRecordBase.SizeOfInt;
        index += size;
        GraphicsUnit srcUnit = (GraphicsUnit)BitConverter.ToInt32(emfData, index);
        index += size;
        size = MetafileRecordBase.SizeOfFloat;
        RectangleF srcRect = ReadRectangle(emfData, ref index, size);
        size = ConvertToEmfPlusPageSize(flags);
        RectangleF destRect = ReadRectangle(emfData, ref index, size);
        MemoryStream stream = ConvertImage(image);

        if (stream == null)
        {
            GetSource().DrawImage(image, destRect, srcRect, srcUnit);
            return;
        }

        Image converted = Image.FromStream(stream);
        GetSource().DrawImage(converted, destRect, srcRect, srcUnit);
        // The decoded image is disposed before the stream it was created from, because an image
        // read by Image.FromStream needs its stream while it is in use.
        converted.Dispose();
        stream.Dispose();
    }

    /// <summary>
    /// The body holds the image attributes id, the source unit, a float source rectangle, a point
    /// count and then the destination points. A negative attributes id means no attributes. A
    /// non-negative id is looked up and yields null when the table holds no ImageAttributes under
    /// it.
    /// </summary>
    private void PlayDrawImagePoints(byte[] emfData, int flags)
    {
        if (emfData == null)
            throw new ArgumentNullException("emfData");

        Image image = ObjectTable.GetObject(GetObjectId(flags)) as Image;

        if (image == null)
            return;

        int index = 0;
        int size = MetafileRecordBase.SizeOfInt;
        int attributesId = BitConverter.ToInt32(emfData, index);
        index += size;
        ImageAttributes attributes = attributesId >= 0 ? ObjectTable.GetObject(attributesId) as ImageAttributes : null;
        GraphicsUnit srcUnit = (GraphicsUnit)BitConverter.ToInt32(emfData, index);
        index += size;
        size = MetafileRecordBase.SizeOfFloat;
        RectangleF srcRect = ReadRectangle(emfData, ref index, size);
        int count = BitConverter.ToInt32(emfData, index);
        index += size;
        size = ConvertToEmfPlusPageSize(flags);
        PointF[] points = ReadPoints(emfData, ref index, count, size);
        MemoryStream stream = ConvertImage(image);

        if (stream == null)
        {
            GetSource().DrawImage(image, points, srcRect, srcUnit, attributes);
            return;
        }

        Image converted = Image.FromStream(stream);
        GetSource().DrawImage(converted, points, srcRect, srcUnit, attributes);
        converted.Dispose();
        stream.Dispose();
    }

    /// <summary>
    /// Draws a text record. The font comes from the flags' object id, and the brush comes from
    /// either an inline color or a brush id. Then come the format id, the character count, the
    /// layout rectangle as floats and the UTF-16 text at two bytes per character. Font
    /// substitution, baseline shifts and path drawing are decided before anything is drawn.
    /// </summary>
    private void PlayDrawString(byte[] emfData, int flags)
    {
        if (emfData == null)
            throw new ArgumentNullException("emfData");

        int index = 0;
        int size = MetafileRecordBase.SizeOfFloat;
        bool drawAsPath = false;
        Font font = ObjectTable.GetFont(GetObjectId(flags));
        bool ownsBrush;
        Brush brush = ReadBrush(emfData, ref index, flags, out ownsBrush);
        // Cleared for every string; GetEmbeddedFont sets it again if an embedded font is used for
        // this one.
        GetSource().SetEmbeddedFontUsed(false);
        int formatId = BitConverter.ToInt32(emfData, index);
        index += MetafileRecordBase.SizeOfInt;
        // A negative format id means no format.
        StringFormat format = formatId >= 0 ? ObjectTable.GetObject(formatId) as StringFormat : null;
        int length = BitConverter.ToInt32(emfData, index);
        index += MetafileRecordBase.SizeOfInt;
        RectangleF layout = ReadRectangle(emfData, ref index, size);
        string text = new string(Encoding.Unicode.GetChars(emfData, index, length * 2));

        // When StringObject reports Unicode characters and the PDF TrueType font cannot render the
        // line, right-to-left text switches to the fallback font. A font named ReplacedFontName
        // tries an embedded copy first and then the fallback.
        if (StringObject.HasUnicodeCharacters(text))
        {
            PdfFontBase pdfFont = new PdfTrueTypeFont(font);

            if (!pdfFont.GetLineInFont(text))
            {
                if (format != null && (format.FormatFlags & StringFormatFlags.DirectionRightToLeft) != 0)
                {
                    font = ReplaceWithFallbackFont(font, ref layout);
                }
                else if (font.Name.ToLower().Equals(ReplacedFontName))
                {
                    font = GetEmbeddedFont(font) ?? ReplaceWithFallbackFont(font, ref layout);
                }
            }

            // Text that contains any Devanagari character is filled as a path instead of drawn as
            // text.
            drawAsPath = ContainsDevanagari(text);
        }

        // Checked again after the Unicode branch. A font still named ReplacedFontName is replaced
        // by an embedded font, or else by a fallback narrowed to the original width.
        if (font.Name.ToLower().Equals(ReplacedFontName))
        {
            Font embeddedFont = GetEmbeddedFont(font);
            font = embeddedFont ?? ReplaceWithNarrowedFallbackFont(font, text, ref layout);
        }

        // The path is built from the font's family, style and size inside the layout rectangle,
        // and it is disposed after filling.
        if (drawAsPath)
        {
            GraphicsPath path = new GraphicsPath();
            path.AddString(text, font.FontFamily, (int)font.Style, font.Size, layout, format);
            GetSource().FillPath(brush, path);
            path.Dispose();
        }
        else if (format != null && font != null && IsValidRectangle(layout))
        {
            // Formatted drawing needs a format, a font and a layout with no NaN component. Without
            // a format the next branch draws unformatted text, and a layout with NaN draws
            // nothing.
            GetSource().DrawString(text, font, brush, layout, format);
        }
        else if (font != null && IsValidRectangle(layout))
        {
            // When the layout has zero width and height and the font name matches,
            // EnlargeToPdfHeight grows the font until its PDF text height reaches the GDI+ height.
            if (layout.Width == 0f && layout.Height == 0f && font.Name.ToLower().Equals(ReplacedFontName))
                font = EnlargeToPdfHeight(font, text);

            GetSource().DrawString(text, font, brush, layout);
        }

        // Only a brush built from an inline color is owned here; brushes taken from the object
        // table stay with the table.
        if (ownsBrush)
        {
            brush.Dispose();
        }
    }

    /// <summary>
    /// Draws the glyphs one at a time. After the brush come two skipped Int32 fields, the glyph
    /// count and the glyphs as UTF-16, followed by one float x,y position per glyph. Each glyph is
    /// drawn in a zero-sized layout whose top sits above its position by the font's size in points.
    /// </summary>
    private void PlayDrawDriverString(byte[] emfData, int flags)
    {
        Font font = ObjectTable.GetFont(GetObjectId(flags));
        int index = 0;
        int size = MetafileRecordBase.SizeOfFloat;
        bool ownsBrush;
        Brush brush = ReadBrush(emfData, ref index, flags, out ownsBrush);
        index += MetafileRecordBase.SizeOfInt;// options
        index += MetafileRecordBase.SizeOfInt;// matrix present
        int length = BitConverter.ToInt32(emfData, index);
        index += MetafileRecordBase.SizeOfInt;
        char[] glyphs = Encoding.Unicode.GetChars(emfData, index, length * 2);
        index += length * 2;

        foreach (char glyph in glyphs)
        {
            PointF position = ReadPointF(emfData, ref index, size);
            RectangleF layout = new RectangleF(position.X, position.Y - font.SizeInPoints, 0f, 0f);
            GetSource().DrawString(glyph.ToString(), font, brush, layout);
        }

        if (ownsBrush)
        {
            brush.Dispose();
        }
    }

    /// <summary>
    /// The fill mode comes from bit 0x2000 of the flags, which gives Winding when set and Alternate
    /// when clear. The tension and the count come before the points.
    /// </summary>
    private void PlayFillClosedCurve(byte[] emfData, int flags)
    {
        FillMode fillMode = ConvertToEmfFillMode(flags);
        int index = 0;
        Brush brush = ReadBrush(emfData, ref index, flags);
        float tension = ReadFloat(emfData, index, MetafileRecordBase.SizeOfFloat);
        index += MetafileRecordBase.SizeOfFloat;
        int count = BitConverter.ToInt32(emfData, index);
        index += MetafileRecordBase.SizeOfInt;
        int size = ConvertToEmfPlusPageSize(flags);
        PointF[] points = ReadPoints(emfData, ref index, count, size);
        GetSource().FillClosedCurve(brush, points, fillMode, tension);
    }

    /// <summary>
    /// Reads the brush first, then one rectangle sized by the flags.
    /// </summary>
    private void PlayFillEllipse(byte[] emfData, int flags)
    {
        if (emfData == null)
            throw new ArgumentNullException("emfData");

        int index = 0;
        Brush brush = ReadBrush(emfData, ref index, flags);
        int size = ConvertToEmfPlusPageSize(flags);
        RectangleF rect = ReadRectangle(emfData, ref index, size);
        GetSource().FillEllipse(brush, rect);
    }

    /// <summary>
    /// The path comes from the flags' object id and the brush from the body; if the path is
    /// missing, nothing is drawn.
    /// </summary>
    private void PlayFillPath(byte[] emfData, int flags)
    {
        if (emfData == null)
            throw new ArgumentNullException("emfData");

        GraphicsPath path = ObjectTable.GetObject(GetObjectId(flags)) as GraphicsPath;
        int index = 0;
        Brush brush = ReadBrush(emfData, ref index, flags);

        if (path == null)
            return;

        GetSource().FillPath(brush, path);
    }

    /// <summary>
    /// Reads the brush first, then the float start and sweep angles, then a rectangle sized by the
    /// flags.
    /// </summary>
    private void PlayFillPie(byte[] emfData, int flags)
    {
        if (emfData == null)
            throw new ArgumentNullException("emfData");

        int index = 0;
        Brush brush = ReadBrush(emfData, ref index, flags);
        int size = MetafileRecordBase.SizeOfFloat;
        float startAngle = ReadFloat(emfData, index, size);
        index += size;
        float sweepAngle = ReadFloat(emfData, index, size);
        index += size;
        size = ConvertToEmfPlusPageSize(flags);
        RectangleF rect = ReadRectangle(emfData, ref index, size);
        GetSource().FillPie(brush, rect.X, rect.Y, rect.Width, rect.Height, startAngle, sweepAngle);
    }

    /// <summary>
    /// Reads the brush, then an Int32 point count and that many points sized by the flags.
    /// </summary>
    private void PlayFillPolygon(byte[] emfData, int flags)
    {
        if (emfData == null)
            throw new ArgumentNullException("emfData");

        int index = 0;
        Brush brush = ReadBrush(emfData, ref index, flags);
        int size = MetafileRecordBase.SizeOfInt;
        int count = BitConverter.ToInt32(emfData, index);
        index += size;
        size = ConvertToEmfPlusPageSize(flags);
        PointF[] points = ReadPoints(emfData, ref index, count, size);
        GetSource().FillPolygon(brush, points);
    }

    /// <summary>
    /// Reads the brush, then the count and the rectangles in the same way as PlayDrawRects.
    /// </summary>
    private void PlayFillRects(byte[] emfData, int flags)
    {
        if (emfData == null)
            throw new ArgumentNullException("emfData");

        int index = 0;
        Brush brush = ReadBrush(emfData, ref index, flags);
        int size = MetafileRecordBase.SizeOfInt;
        int count = BitConverter.ToInt32(emfData, index);
        index += size;
        size = ConvertToEmfPlusPageSize(flags);
        RectangleF[] rects = new RectangleF[CheckCount(emfData, index, count, size * 4)];

        for (int i = 0; i < count; i++)
        {
            RectangleF rect = ReadRectangle(emfData, ref index, size);
            rects[i] = rect;
        }

        // While state is true, each record is checked. If the brush is not solid, or any of its
        // red, green or blue channels is 255, the record is skipped and state becomes false, and
        // every later FillRects record is drawn without the check. For example, a first fill in
        // 255,255,255 is skipped, while a first fill in 10,20,30 is drawn and the check stays on.
        if (state)
        {
            SolidBrush solidBrush = brush as SolidBrush;

            if (solidBrush == null || solidBrush.Color.R == 255 || solidBrush.Color.G == 255 || solidBrush.Color.B == 255)
            {
                state = false;
                return;
            }
        }

        GetSource().FillRectangles(brush, rects);
    }

    /// <summary>
    /// Reads the brush from the body and the region from the flags' object id; if the region is
    /// missing, nothing is drawn.
    /// </summary>
    private void PlayFillRegion(byte[] emfData, int flags)
    {
        if (emfData == null)
            throw new ArgumentNullException("emfData");

        int index = 0;
        Brush brush = ReadBrush(emfData, ref index, flags);
        Region region = ObjectTable.GetObject(GetObjectId(flags)) as Region;

        if (region == null)
            return;

        GetSource().FillRegion(brush, region);
    }

    #endregion

    #region Text helpers

    /// <summary>
    /// Looks the font up among the source's embedded fonts by its lowercase original name, first
    /// with the source's style suffix added and then without it. On a match it builds a font from
    /// the first family of that entry's private collection at the same size and style, and marks
    /// the source as using an embedded font. With no match it returns null so callers fall back.
    /// </summary>
    private Font GetEmbeddedFont(Font font)
    {
        string name = font.OriginalFontName.ToLowerInvariant();
        string styledName = string.Concat(name, GetSource().GetFontStyleSuffix(font.Style));
        var fonts = GetSource().GetEmbeddedFonts();
        string key = null;

        if (fonts.Count > 0 && fonts.ContainsKey(styledName))
            key = styledName;
        else if (fonts.Count > 0 && fonts.ContainsKey(name))
            key = name;

        if (key == null)
            return null;

        PrivateFontCollection collection = fonts[key].GetFontCollection();
        Font embeddedFont = new Font(collection.Families[0], font.Size, font.Style);
        GetSource().SetEmbeddedFontUsed(true);
        return embeddedFont;
    }

    /// <summary>
    /// Creates the fallback at the same size and style and moves the layout vertically through
    /// AdjustBaseline, so the baseline stays where the original font put it. Only the clone is
    /// disposed, not the font passed in.
    /// </summary>
    private Font ReplaceWithFallbackFont(Font font, ref RectangleF layout)
    {
        Font original = font.Clone() as Font;
        Font fallback = new Font(FallbackFontName, font.Size, font.Style);
        AdjustBaseline(original, fallback, ref layout);
        original.Dispose();
        return fallback;
    }

    /// <summary>
    /// Works like ReplaceWithFallbackFont, and also narrows bold text. When the fallback measures
    /// more than 0.75 points wider than the original, the size drops by 0.01 at a time until the
    /// difference is under 0.75. For example, with the original 100 wide, sizes 9.99, 9.98 and so
    /// on are tried until the width falls below 100.75. The clone is disposed in finally even if
    /// measuring throws.
    /// </summary>
    private Font ReplaceWithNarrowedFallbackFont(Font font, string text, ref RectangleF layout)
    {
        Font original = font.Clone() as Font;

        try
        {
            font = new Font(FallbackFontName, font.Size, font.Style);
            AdjustBaseline(original, font, ref layout);
            SizeF originalSize = MeasureText(text, original, null);
            SizeF fallbackSize = MeasureText(text, font, null);

            if ((font.Style & FontStyle.Bold) == FontStyle.Bold && fallbackSize.Width - originalSize.Width > 0.75)
            {
                float fontSize = font.Size;

                while (fallbackSize.Width - originalSize.Width >= 0.75)
                {
                    fontSize -= 0.01f;
                    font = new Font(font.Name, fontSize, font.Style);
                    fallbackSize = MeasureText(text, font, null);
                }
            }
        }
        finally
        {
            if (original != null)
                original.Dispose();
        }

        return font;
    }

    /// <summary>
    /// Measures the text with GDI+ and takes the difference between that height and font.Height as
    /// spacing, so the loop's target is measured.Height minus spacing. For example, measured 15 and
    /// font.Height 13 give spacing 2 and target 13. The size grows by 0.5 until the PDF font's
    /// height reaches the target, and because measured is not recomputed the target stays fixed.
    /// </summary>
    private Font EnlargeToPdfHeight(Font font, string text)
    {
        using (Bitmap bitmap = new Bitmap(1, 1))
        using (Graphics graphics = Graphics.FromImage(bitmap))
        {
            SizeF measured = graphics.MeasureString(text, font);
            SizeF pdfSize = new PdfTrueTypeFont(font).MeasureString(text);
            float spacing = measured.Height - font.Height;

            while (measured.Height - spacing > pdfSize.Height)
            {
                font = new Font(font.Name, font.Size + 0.5f, font.Style);
                pdfSize = new PdfTrueTypeFont(font).MeasureString(text);
            }
        }

        return font;
    }

    /// <summary>
    /// Measures the size of the text drawn with the font.
    /// </summary>
    internal SizeF MeasureText(string text, Font font, StringFormat format)
    {
        // Null or empty text measures as zero without touching any format.
        if (text == null || text.Length == 0)
            return SizeF.Empty;

        bool ownsFormat = false;
        CharacterRange[] ranges = new CharacterRange[] { new CharacterRange(0, text.Length) };
        RectangleF bounds = default(RectangleF);

        // A caller's format is used and kept, while one created here is disposed below.
        if (format == null)
        {
            ownsFormat = true;
            format = CreateMeasureFormat();
        }

        // This replaces any measurable ranges already set on a caller's format.
        format.SetMeasurableCharacterRanges(ranges);

        using (Bitmap bitmap = new Bitmap(1, 1))
        {
            // A 96 DPI bitmap with point page units gives measurements in points that do not
            // depend on the screen.
            bitmap.SetResolution(96f, 96f);

            using (Graphics graphics = Graphics.FromImage(bitmap))
            {
                graphics.PageUnit = GraphicsUnit.Point;
                // One range covering the whole text yields one region, whose bounds are the text
                // box inside a practically unbounded rectangle.
                Region[] regions = graphics.MeasureCharacterRanges(text, font, new Rectangle(0, 0, int.MaxValue, int.MaxValue), format);
                bounds = regions[0].GetBounds(graphics);
                // Adds the left inset again on the right, so a box at x 1.5 with width 40 reports
                // width 43.
                bounds.Width += 2f * bounds.X;
                regions[0].Dispose();
            }
        }

        if (ownsFormat)
            format.Dispose();

        return bounds.Size;
    }

    /// <summary>
    /// Starts from the typographic format, then counts trailing spaces and turns off clipping so
    /// the measurement covers the whole string.
    /// </summary>
    private StringFormat CreateMeasureFormat()
    {
        StringFormat format = new StringFormat(StringFormat.GenericTypographic);
        format.FormatFlags |= StringFormatFlags.MeasureTrailingSpaces;
        format.FormatFlags |= StringFormatFlags.NoClip;
        format.Trimming = StringTrimming.Word;
        return format;
    }

    private void AdjustBaseline(Font originalFont, Font newFont, ref RectangleF bounds)
    {
        PdfFontBase original = new PdfTrueTypeFont(originalFont);
        PdfFontBase replacement = new PdfTrueTypeFont(newFont);
        // Moves bounds.Y by the difference between the two fonts' ascents, each taken as the font
        // height times ascent over metrics height, so the new baseline lands where the old one
        // was. For example, 12 × 0.8 = 9.6 for the original and 12 × 0.75 = 9 for the replacement
        // move Y down by 0.6.
        bounds.Y += original.Height * (original.Metrics.Ascent / original.Metrics.Height)
            - replacement.Height * (replacement.Metrics.Ascent / replacement.Metrics.Height);
    }

    private bool ContainsDevanagari(string text)
    {
        foreach (char ch in text)
        {
            // 0x0900 to 0x097F is the Unicode Devanagari block.
            if (ch >= 0x0900 && ch <= 0x097F)
                return true;
        }

        return false;
    }

    /// <summary>
    /// Only NaN components make a rectangle invalid; zero or negative sizes and infinities pass.
    /// </summary>
    private bool IsValidRectangle(RectangleF rect)
    {
        if (float.IsNaN(rect.X) || float.IsNaN(rect.Y) || float.IsNaN(rect.Width))
            return false;

        return !float.IsNaN(rect.Height);
    }

    #endregion

    #region Read objects

    /// <summary>
    /// Parses a pen object. A version comes first, then a skipped Int32, the pen flags, a skipped
    /// unit and the width. Each optional field follows only when its flag bit is set, in the order
    /// tested below, so reordering the checks would misalign every later read. The pen's brush
    /// object comes last.
    /// </summary>
    private Pen ReadPen(byte[] emfData, ref int index)
    {
        if (emfData == null)
            throw new ArgumentNullException("emfData");

        // Cleared for every pen parse, so the field describes only the most recently parsed pen,
        // and only when that pen has a custom end cap.
        customEndCapPath = null;
        // version is kept because the custom end cap scan below searches for this value.
        int version = BitConverter.ToInt32(emfData, index);
        index += MetafileRecordBase.SizeOfInt;
        index += MetafileRecordBase.SizeOfInt;
        int size = MetafileRecordBase.SizeOfFloat;
        PenFlags penFlags = (PenFlags)BitConverter.ToInt32(emfData, index);
        index += MetafileRecordBase.SizeOfInt;
        index += MetafileRecordBase.SizeOfInt;// unit
        float width = ReadFloat(emfData, index, size);
        index += size;
        // The brush assigned at the end supplies the pen's paint.
        Pen pen = new Pen(Color.Empty, width);

        if ((penFlags & PenFlags.Transform) != 0)
            pen.Transform = ReadMatrix(emfData, ref index, MetafileRecordBase.SizeOfFloat);

        if ((penFlags & PenFlags.StartCap) != 0)
        {
            pen.StartCap = (LineCap)BitConverter.ToInt32(emfData, index);
            index += MetafileRecordBase.SizeOfInt;
        }

        if ((penFlags & PenFlags.EndCap) != 0)
        {
            pen.EndCap = (LineCap)BitConverter.ToInt32(emfData, index);
            index += MetafileRecordBase.SizeOfInt;
        }

        if ((penFlags & PenFlags.LineJoin) != 0)
        {
            pen.LineJoin = (LineJoin)BitConverter.ToInt32(emfData, index);
            index += MetafileRecordBase.SizeOfInt;
        }

        if ((penFlags & PenFlags.MiterLimit) != 0)
        {
            pen.MiterLimit = BitConverter.ToSingle(emfData, index);
            index += MetafileRecordBase.SizeOfFloat;
        }

        if ((penFlags & PenFlags.DashStyle) != 0)
        {
            pen.DashStyle = (DashStyle)BitConverter.ToInt32(emfData, index);
            index += MetafileRecordBase.SizeOfInt;
        }

        if ((penFlags & PenFlags.DashCap) != 0)
        {
            pen.DashCap = (DashCap)BitConverter.ToInt32(emfData, index);
            index += MetafileRecordBase.SizeOfInt;
        }

        if ((penFlags & PenFlags.DashOffset) != 0)
        {
            pen.DashOffset = BitConverter.ToSingle(emfData, index);
            index += MetafileRecordBase.SizeOfFloat;
        }

        // The dash pattern and the compound array are float arrays with an Int32 count in front,
        // read through ReadFloatArray.
        if ((penFlags & PenFlags.DashPattern) != 0)
            pen.DashPattern = ReadFloatArray(emfData, ref index, MetafileRecordBase.SizeOfFloat);

        if ((penFlags & PenFlags.Alignment) != 0)
        {
            pen.Alignment = (PenAlignment)BitConverter.ToInt32(emfData, index);
            index += MetafileRecordBase.SizeOfInt;
        }

        if ((penFlags & PenFlags.CompoundArray) != 0)
            pen.CompoundArray = ReadFloatArray(emfData, ref index, MetafileRecordBase.SizeOfFloat);

        // A custom start cap is skipped by its byte size and is not applied to the pen.
        if ((penFlags & PenFlags.CustomStartCap) != 0)
        {
            int capSize = BitConverter.ToInt32(emfData, index);
            index += MetafileRecordBase.SizeOfInt;
            index += capSize;
        }

        if ((penFlags & PenFlags.CustomEndCap) != 0)
        {
            // For a custom end cap, four Int32 fields are skipped and the next one is read as the
            // end cap. The index then steps one Int32 at a time until it finds a value equal to
            // the pen's version, where the cap path starts. If no such value exists the scan runs
            // past the data and throws, and the enumerator's catch drops the record.
            index += MetafileRecordBase.SizeOfInt * 4;
            LineCap endCap = (LineCap)BitConverter.ToInt32(emfData, index);
            int value;

            do
            {
                index += MetafileRecordBase.SizeOfInt;
                value = BitConverter.ToInt32(emfData, index);
            }
            while (value != version);

            GraphicsPath capPath = ReadCapPath(emfData, ref index, (int)penFlags);
            // The cap is stored as a new path built from the parsed points and types, and its
            // LineCap value is set on the pen.
            customEndCapPath = new GraphicsPath(capPath.PathPoints, capPath.PathTypes);
            pen.Width = width;
            pen.EndCap = endCap;
        }

        pen.Brush = ReadBrushObject(emfData, ref index);
        return pen;
    }

    /// <summary>
    /// Skips one Int32, reads the point count and skips the path flags, then reads the points and
    /// one type byte per point. ConvertToEmfPlusPageSize picks the point element size from the
    /// flags passed in. Array.Copy throws when fewer than count type bytes remain.
    /// </summary>
    private GraphicsPath ReadCapPath(byte[] emfData, ref int index, int flags)
    {
        index += MetafileRecordBase.SizeOfInt;
        int count = BitConverter.ToInt32(emfData, index);
        index += MetafileRecordBase.SizeOfInt;
        index += MetafileRecordBase.SizeOfInt;// path flags
        PointF[] points = ReadPoints(emfData, ref index, count, ConvertToEmfPlusPageSize(flags));
        byte[] types = new byte[count];
        Array.Copy(emfData, index, types, 0, count);
        GraphicsPath path = new GraphicsPath(points, types);
        index += count;
        return path;
    }

    /// <summary>
    /// Parses an image object: a skipped Int32, then the image format, where format 0 yields null.
    /// A bitmap with nonzero width, height and stride holds raw pixels, which are copied into a new
    /// Bitmap. Any other bitmap, and a metafile, is decoded by Image.FromStream from a slice of the
    /// body.
    /// </summary>
    private Image ReadImage(byte[] emfData, ref int index)
    {
        if (emfData == null)
            throw new ArgumentNullException("emfData");

        index += MetafileRecordBase.SizeOfInt;
        int size = MetafileRecordBase.SizeOfInt;
        Image image = null;
        ObjectImageFormat format = (ObjectImageFormat)BitConverter.ToInt32(emfData, index);
        index += size;

        if (format == 0)
            return image;

        bool isRawBitmap = false;
        int length = 0;

        if (format == ObjectImageFormat.Bitmap)
        {
            int width = BitConverter.ToInt32(emfData, index);
            index += size;
            int height = BitConverter.ToInt32(emfData, index);
            index += size;
            int stride = BitConverter.ToInt32(emfData, index);
            index += size;
            PixelFormat pixelFormat = (PixelFormat)BitConverter.ToInt32(emfData, index);
            index += size;
            isRawBitmap = width != 0 && height != 0 && stride != 0;
            index += MetafileRecordBase.SizeOfInt;

            if (isRawBitmap)
            {
                // The stride must hold one row: width times bits per pixel may not exceed stride
                // times 8. For example, width 10 in a 32 bpp format needs 320 bits, so a stride
                // below 40 throws.
                if (stride < 0 || (long)width * Image.GetPixelFormatSize(pixelFormat) > (long)stride * 8)
                    throw new ArgumentOutOfRangeException("stride");

                // CheckCount confirms that height rows of stride bytes remain; height 5 and stride
                // 40 copy 200 bytes.
                length = CheckCount(emfData, index, height, stride) * stride;
                byte[] pixels = new byte[length];
                Array.Copy(emfData, index, pixels, 0, length);
                Bitmap bitmap = new Bitmap(width, height, pixelFormat);
                BitmapData bitmapData = bitmap.LockBits(new Rectangle(0, 0, width, height), ImageLockMode.ReadWrite, pixelFormat);
                // The copy length is the smaller of the recorded bytes and the locked buffer's
                // stride times height.
                Marshal.Copy(pixels, 0, bitmapData.Scan0, (int)Math.Min((long)length, (long)Math.Abs(bitmapData.Stride) * height));
                bitmap.UnlockBits(bitmapData);
                image = bitmap;
            }
            else
            {
                // A bitmap that is not raw is treated as an encoded image filling the rest of the
                // body.
                length = emfData.Length - index;
            }
        }
        else if (format == ObjectImageFormat.Metafile)
        {
            // For a metafile, one Int32 is skipped and the next gives the byte length of the
            // metafile data.
            index += MetafileRecordBase.SizeOfInt;
            length = BitConverter.ToInt32(emfData, index);
            index += MetafileRecordBase.SizeOfInt;
        }

        if (isRawBitmap)
            return image;

        // The stream wraps the record array directly and is not disposed, because the image
        // decoded from it may need it for as long as the image is used.
        MemoryStream stream = new MemoryStream(emfData, index, length);
        image = Image.FromStream(stream);
        return image;
    }

    /// <summary>
    /// Parses a path object: a skipped version, the point count and the path flags, then the points
    /// and one type byte per point. Bit 0x2000 of the path flags selects Winding fill, and bit
    /// 0x4000 selects 16-bit point values. The type bytes are padded to a four-byte boundary, so 5
    /// points move the index 5 + 3 bytes. A count of zero or less gives an empty path and reads no
    /// points.
    /// </summary>
    private GraphicsPath ReadPath(byte[] emfData, ref int index)
    {
        if (emfData == null)
            throw new ArgumentNullException("emfData");

        index += MetafileRecordBase.SizeOfInt;
        GraphicsPath path = null;
        int size = MetafileRecordBase.SizeOfFloat;
        int count = BitConverter.ToInt32(emfData, index);
        index += MetafileRecordBase.SizeOfInt;
        int pathFlags = BitConverter.ToInt32(emfData, index);
        index += MetafileRecordBase.SizeOfInt;
        FillMode fillMode = ConvertToEmfFillMode(pathFlags);

        if (count > 0)
        {
            size = ConvertToEmfPlusPageSize(pathFlags);
            PointF[] points = ReadPoints(emfData, ref index, count, size);
            byte[] types = new byte[count];
            Array.Copy(emfData, index, types, 0, count);
            path = new GraphicsPath(points, types);
            index += count;
            int padding = count % 4;

            if (padding > 0)
                index += 4 - padding;
        }
        else
        {
            path = new GraphicsPath();
        }

        path.FillMode = fillMode;
        return path;
    }

    /// <summary>
    /// Parses a region object. After a skipped version, the Int32 count is halved and that many
    /// combine modes are read and stored in reverse order. A first node is read next, and each
    /// later node is combined into the result with modes[i] in turn. For example, count 4 gives
    /// modes a then b, stored as b, a, so the second node uses b and the third uses a. Reading
    /// stops early when the data ends.
    /// </summary>
    private Region ReadRegion(byte[] emfData, ref int index)
    {
        if (emfData == null)
            throw new ArgumentNullException("emfData");

        Region region = null;
        index += MetafileRecordBase.SizeOfInt;
        int size = MetafileRecordBase.SizeOfInt;
        int count = BitConverter.ToInt32(emfData, index);
        index += size;
        count /= 2;
        CombineMode[] modes = new CombineMode[CheckCount(emfData, index, count, size)];

        for (int i = 0; i < count; i++)
        {
            CombineMode mode = (CombineMode)BitConverter.ToInt32(emfData, index);
            index += size;
            modes[modes.Length - 1 - i] = mode;
        }

        region = ReadRegionNode(emfData, ref index, size);

        if (index >= emfData.Length || modes.Length <= 0)
            return region;

        for (int i = 0; i < modes.Length; i++)
        {
            if (index >= emfData.Length)
                break;

            Region node = ReadRegionNode(emfData, ref index, size);
            region = CombineRegion(region, node, modes[i]);
        }

        return region;
    }

    /// <summary>
    /// Reads one node: an init state, followed by a rectangle read with the given element size, by
    /// a path, or by nothing for the empty and infinite states. An unknown state returns null,
    /// which CombineRegion rejects with ArgumentNullException.
    /// </summary>
    private Region ReadRegionNode(byte[] emfData, ref int index, int size)
    {
        if (emfData == null)
            throw new ArgumentNullException("emfData");

        Region region = null;
        ObjectRegionInitState initState = (ObjectRegionInitState)BitConverter.ToInt32(emfData, index);
        index += MetafileRecordBase.SizeOfInt;

        switch (initState)
        {
            case ObjectRegionInitState.Rectangle:
                RectangleF rectangle = ReadRectangle(emfData, ref index, size);
                region = new Region(rectangle);
                break;

            case ObjectRegionInitState.GraphpicsPath:
                GraphicsPath graphicsPath = ReadRegionPath(emfData, ref index, size);
                if (graphicsPath != null)
                    region = new Region(graphicsPath);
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

    private GraphicsPath ReadRegionPath(byte[] emfData, ref int index, int size)
    {
        if (emfData == null)
            throw new ArgumentNullException("emfData");

        // Skips the Int32 path length and parses the path that follows with ReadPath.
        index += MetafileRecordBase.SizeOfInt;// path length
        return ReadPath(emfData, ref index);
    }

    /// <summary>
    /// Replace returns a clone of right and leaves left unchanged. Every other listed mode changes
    /// left in place and returns it, and an unlisted mode returns left as it was.
    /// </summary>
    private Region CombineRegion(Region left, Region right, CombineMode combineMode)
    {
        if (left == null)
            throw new ArgumentNullException("left");

        if (right == null)
            throw new ArgumentNullException("right");

        switch (combineMode)
        {
            case CombineMode.Replace:
                left = right.Clone();
                break;

            case CombineMode.Intersect:
                left.Intersect(right);
                break;

            case CombineMode.Union:
                left.Union(right);
                break;

            case CombineMode.Xor:
                left.Xor(right);
                break;

            case CombineMode.Exclude:
                left.Exclude(right);
                break;

            case CombineMode.Complement:
                left.Complement(right);
                break;
        }

        return left;
    }

    /// <summary>
    /// Parses a font object: a skipped version, the em size divided by the source's scale factor,
    /// the unit, the style and a reserved Int32. Then comes the family name as UTF-16, with its
    /// length given in characters. For example, 12 with a scale factor of 2 gives a font of 6
    /// units.
    /// </summary>
    private Font ReadFont(byte[] emfData, ref int index)
    {
        if (emfData == null)
            throw new ArgumentNullException("emfData");

        index += MetafileRecordBase.SizeOfInt;
        int size = MetafileRecordBase.SizeOfFloat;
        float emSize = ReadFloat(emfData, index, size);
        index += size;
        emSize /= GetSource().GetScaleFactor();
        GraphicsUnit unit = (GraphicsUnit)BitConverter.ToInt32(emfData, index);
        index += MetafileRecordBase.SizeOfInt;
        FontStyle style = (FontStyle)BitConverter.ToInt32(emfData, index);
        index += MetafileRecordBase.SizeOfInt;
        index += MetafileRecordBase.SizeOfInt;// reserved
        int length = BitConverter.ToInt32(emfData, index);
        index += MetafileRecordBase.SizeOfInt;
        int byteCount = length << 1;
        char[] chars = Encoding.Unicode.GetChars(emfData, index, byteCount);
        index += byteCount;
        string familyName = new string(chars);
        return new Font(familyName, emSize, style, unit);
    }

    /// <summary>
    /// Parses a string format object, whose reads must stay in this order. After a skipped version
    /// come the format flags, a skipped language, the alignment, the line alignment and the digit
    /// substitution. Then come the digit language from the low 16 bits, the first tab offset, the
    /// hotkey prefix, 12 skipped bytes and the trimming. Last are the tab stop and range counts,
    /// followed by their arrays.
    /// </summary>
    private StringFormat ReadStringFormat(byte[] emfData, ref int index)
    {
        if (emfData == null)
            throw new ArgumentNullException("emfData");

        index += MetafileRecordBase.SizeOfInt;
        int size = MetafileRecordBase.SizeOfInt;
        int value = BitConverter.ToInt32(emfData, index);
        index += size;
        StringFormat format = new StringFormat((StringFormatFlags)value);
        index += size;// language
        value = BitConverter.ToInt32(emfData, index);
        index += size;
        format.Alignment = (StringAlignment)value;
        value = BitConverter.ToInt32(emfData, index);
        index += size;
        format.LineAlignment = (StringAlignment)value;
        value = BitConverter.ToInt32(emfData, index);
        index += size;
        StringDigitSubstitute digitSubstitution = (StringDigitSubstitute)value;
        int digitLanguage = BitConverter.ToInt32(emfData, index) & 0xFFFF;
        index += size;
        format.SetDigitSubstitution(digitLanguage, digitSubstitution);
        float firstTabOffset = BitConverter.ToSingle(emfData, index);
        index += MetafileRecordBase.SizeOfFloat;
        value = BitConverter.ToInt32(emfData, index);
        index += size;
        format.HotkeyPrefix = (HotkeyPrefix)value;
        index += 12;
        value = BitConverter.ToInt32(emfData, index);
        index += size;
        format.Trimming = (StringTrimming)value;
        int tabStopCount = BitConverter.ToInt32(emfData, index);
        index += size;
        int rangeCount = BitConverter.ToInt32(emfData, index);
        index += size;

        if (tabStopCount > 0)
        {
            float[] tabStops = new float[CheckCount(emfData, index, tabStopCount, MetafileRecordBase.SizeOfFloat)];

            for (int i = 0; i < tabStopCount; i++)
            {
                tabStops[i] = BitConverter.ToSingle(emfData, index);
                index += MetafileRecordBase.SizeOfFloat;
            }

            format.SetTabStops(firstTabOffset, tabStops);
        }

        if (rangeCount > 0)
        {
            CharacterRange[] ranges = new CharacterRange[CheckCount(emfData, index, rangeCount, MetafileRecordBase.SizeOfInt * 2)];

            for (int i = 0; i < rangeCount; i++)
            {
                int first = BitConverter.ToInt32(emfData, index);
                index += MetafileRecordBase.SizeOfInt;
                int last = BitConverter.ToInt32(emfData, index);
                index += MetafileRecordBase.SizeOfInt;
                // Ranges are stored as first and last, so first 2 and last 5 become a range of
                // length 3 starting at 2.
                ranges[i] = new CharacterRange(first, last - first);
            }

            format.SetMeasurableCharacterRanges(ranges);
        }

        return format;
    }

    #endregion

    #region Read brushes

    /// <summary>
    /// Parses a brush object: a skipped version, the brush type, then the body for that type. An
    /// unrecognized type yields null, which PlayObject does not store.
    /// </summary>
    private Brush ReadBrushObject(byte[] emfData, ref int index)
    {
        index += MetafileRecordBase.SizeOfInt;
        BrushType type = (BrushType)BitConverter.ToInt32(emfData, index);
        index += MetafileRecordBase.SizeOfInt;
        Brush brush = null;

        switch (type)
        {
            case BrushType.SolidBrush:
                Color color = ReadColor(emfData, ref index);
                brush = new SolidBrush(color);
                break;

            case BrushType.HatchBrush:
                brush = ReadHatchBrush(emfData, ref index);
                break;

            case BrushType.TextureBrush:
                brush = ReadTextureBrush(emfData, ref index);
                break;

            case BrushType.PathGradientBrush:
                brush = ReadPathGradientBrush(emfData, ref index);
                break;

            case BrushType.LienarGradientBrush:
                brush = ReadLinearGradientBrush(emfData, ref index);
                break;
        }

        return brush;
    }

    /// <summary>
    /// The hatch style is followed by the foreground color and then the background color.
    /// </summary>
    private Brush ReadHatchBrush(byte[] emfData, ref int index)
    {
        if (emfData == null)
            throw new ArgumentNullException("emfData");

        int size = MetafileRecordBase.SizeOfInt;
        HatchStyle style = (HatchStyle)BitConverter.ToInt32(emfData, index);
        index += size;
        Color foreColor = ReadColor(emfData, ref index);
        Color backColor = ReadColor(emfData, ref index);
        return new HatchBrush(style, foreColor, backColor);
    }

    /// <summary>
    /// Parses a linear gradient: the flags, the wrap mode, a float rectangle and four colors, of
    /// which only the first two are used, at angle 0. The optional parts follow in this order: a
    /// matrix for bit 2, blend factors for bit 8, and interpolation colors for bit 4, read only
    /// while data remains. Bit 128 turns on gamma correction.
    /// </summary>
    private Brush ReadLinearGradientBrush(byte[] emfData, ref int index)
    {
        if (emfData == null)
            throw new ArgumentNullException("emfData");

        int count = 4;
        GradientBrushFlags brushFlags = ReadGradientBrushFlags(emfData, ref index);
        WrapMode wrapMode = ReadWrapMode(emfData, ref index);
        int size = MetafileRecordBase.SizeOfFloat;
        RectangleF rect = ReadRectangle(emfData, ref index, size);
        Color[] colors = new Color[count];

        for (int i = 0; i < count; i++)
            colors[i] = ReadColor(emfData, ref index);

        LinearGradientBrush brush = new LinearGradientBrush(rect, colors[0], colors[1], 0f);
        // Replaces the constructor's blend with a default Blend, which a recorded blend below may
        // override.
        brush.Blend = new Blend();
        brush.WrapMode = wrapMode;

        if (((int)brushFlags & 2) > 0)
            brush.Transform = ReadMatrix(emfData, ref index, size);

        if (((int)brushFlags & 8) > 0)
        {
            float[] positions;
            float[] factors;
            index = ReadBlend(emfData, index, MetafileRecordBase.SizeOfFloat, out positions, out factors);
            Blend blend = new Blend();
            blend.Factors = factors;
            blend.Positions = positions;
            brush.Blend = blend;
        }

        if (((int)brushFlags & 4) > 0 && index < emfData.Length)
            brush.InterpolationColors = ReadColorBlend(emfData, ref index, MetafileRecordBase.SizeOfFloat);

        brush.GammaCorrection = ((int)brushFlags & 128) > 0;
        return brush;
    }

    /// <summary>
    /// Parses a path gradient: the flags, the wrap mode, the center color, the center point and a
    /// counted list of surround colors. A skipped path length and the boundary path come next, and
    /// the path's points shape the brush. The matrix, blend, color blend and focus scales follow
    /// only when their flags are set, in that order, with one Int32 skipped before the focus
    /// scales.
    /// </summary>
    private Brush ReadPathGradientBrush(byte[] emfData, ref int index)
    {
        if (emfData == null)
            throw new ArgumentNullException("emfData");

        GradientBrushFlags brushFlags = ReadGradientBrushFlags(emfData, ref index);
        WrapMode wrapMode = ReadWrapMode(emfData, ref index);
        Color centerColor = ReadColor(emfData, ref index);
        PointF centerPoint = ReadPointF(emfData, ref index, MetafileRecordBase.SizeOfFloat);
        int count = BitConverter.ToInt32(emfData, index);
        index += MetafileRecordBase.SizeOfInt;
        Color[] surroundColors = new Color[CheckCount(emfData, index, count, 4)];

        for (int i = 0; i < count; i++)
            surroundColors[i] = ReadColor(emfData, ref index);

        index += MetafileRecordBase.SizeOfInt;// path length
        GraphicsPath path = ReadPath(emfData, ref index);
        PathGradientBrush brush = new PathGradientBrush(path.PathPoints, wrapMode);
        brush.CenterColor = centerColor;
        brush.CenterPoint = centerPoint;
        brush.SurroundColors = surroundColors;
        brush.Blend = new Blend();

        if ((brushFlags & GradientBrushFlags.Matrix) != 0)
            brush.Transform = ReadMatrix(emfData, ref index, MetafileRecordBase.SizeOfFloat);

        if ((brushFlags & GradientBrushFlags.Blend) != 0)
        {
            float[] positions;
            float[] factors;
            index = ReadBlend(emfData, index, MetafileRecordBase.SizeOfFloat, out positions, out factors);
            Blend blend = new Blend();
            blend.Factors = factors;
            blend.Positions = positions;
            brush.Blend = blend;
        }

        if ((brushFlags & GradientBrushFlags.ColorBlend) != 0)
            brush.InterpolationColors = ReadColorBlend(emfData, ref index, MetafileRecordBase.SizeOfFloat);

        if ((brushFlags & GradientBrushFlags.FocusScales) != 0)
        {
            index += MetafileRecordBase.SizeOfInt;
            brush.FocusScales = ReadPointF(emfData, ref index, MetafileRecordBase.SizeOfFloat);
        }

        return brush;
    }

    private Brush ReadTextureBrush(byte[] emfData, ref int index)
    {
        int textureFlags = BitConverter.ToInt32(emfData, index);
        index += MetafileRecordBase.SizeOfInt;
        // Bit 2 of the texture flags means a matrix follows the wrap mode; the image object comes
        // after it, and the brush tiles that image.
        bool hasTransform = (textureFlags & 2) != 0;
        WrapMode wrapMode = ReadWrapMode(emfData, ref index);
        Matrix transform = null;

        if (hasTransform)
            transform = ReadMatrix(emfData, ref index, MetafileRecordBase.SizeOfFloat);

        Image image = ReadImage(emfData, ref index);
        TextureBrush brush = new TextureBrush(image, wrapMode);

        if (hasTransform)
            brush.Transform = transform;

        return brush;
    }

    /// <summary>
    /// Bit 0x8000 of the record flags means the body holds an inline color, which gives a new
    /// SolidBrush. Otherwise the body holds a brush id that is looked up in the object table.
    /// Either way the index moves four bytes.
    /// </summary>
    private Brush ReadBrush(byte[] emfData, ref int index, int flags)
    {
        if (IsBrushColor(flags))
        {
            Color color = ReadColor(emfData, ref index);
            return new SolidBrush(color);
        }

        int brushId = BitConverter.ToInt32(emfData, index);
        index += MetafileRecordBase.SizeOfInt;
        return ObjectTable.GetBrush(brushId);
    }

    /// <summary>
    /// Same as the other overload, but it also reports whether the brush was created here, in which
    /// case the caller must dispose it; a table brush stays owned by the table.
    /// </summary>
    private Brush ReadBrush(byte[] emfData, ref int index, int flags, out bool ownsBrush)
    {
        if (IsBrushColor(flags))
        {
            Color color = ReadColor(emfData, ref index);
            ownsBrush = true;
            return new SolidBrush(color);
        }

        int brushId = BitConverter.ToInt32(emfData, index);
        index += MetafileRecordBase.SizeOfInt;
        ownsBrush = false;
        return ObjectTable.GetBrush(brushId);
    }

    private WrapMode ReadWrapMode(byte[] emfData, ref int index)
    {
        int value = BitConverter.ToInt32(emfData, index);
        index += MetafileRecordBase.SizeOfInt;
        return (WrapMode)value;
    }

    private GradientBrushFlags ReadGradientBrushFlags(byte[] emfData, ref int index)
    {
        int value = BitConverter.ToInt32(emfData, index);
        index += MetafileRecordBase.SizeOfInt;
        return (GradientBrushFlags)value;
    }

    /// <summary>
    /// Reads an Int32 count, then the positions, then the factors, and returns the new index
    /// instead of taking it by ref. Array.Sort orders the positions and moves each factor with its
    /// position, so positions 0.5, 0, 1 with factors a, b, c become 0, 0.5, 1 with b, a, c.
    /// </summary>
    private int ReadBlend(byte[] emfData, int index, int size, out float[] positions, out float[] factors)
    {
        int count = BitConverter.ToInt32(emfData, index);
        index += MetafileRecordBase.SizeOfInt;
        CheckCount(emfData, index, count, size * 2);
        positions = new float[count];
        factors = new float[count];

        for (int i = 0; i < count; ++i)
        {
            positions[i] = ReadFloat(emfData, index, size);
            index += size;
        }

        for (int i = 0; i < count; ++i)
        {
            factors[i] = ReadFloat(emfData, index, size);
            index += size;
        }

        Array.Sort(positions, factors);

        return index;
    }

    private ColorBlend ReadColorBlend(byte[] emfData, ref int index, int size)
    {
        int count = BitConverter.ToInt32(emfData, index);
        index += MetafileRecordBase.SizeOfInt;
        // Each entry is a position of the given size plus a 4-byte color, which is what CheckCount
        // checks.
        float[] positions = new float[CheckCount(emfData, index, count, size + 4)];

        for (int i = 0; i < count; i++)
        {
            positions[i] = ReadFloat(emfData, index, size);
            index += size;
        }

        Color[] colors = new Color[count];

        for (int i = 0; i < count; i++)
            colors[i] = ReadColor(emfData, ref index);

        ColorBlend colorBlend = new ColorBlend(count);
        // Sorting by position keeps each color paired with its position.
        Array.Sort(positions, colors);
        colorBlend.Positions = positions;
        colorBlend.Colors = colors;
        return colorBlend;
    }

    #endregion

    #region Read bytes

    /// <summary>
    /// Colors are stored as blue, green, red, alpha, so bytes 10, 20, 30, 255 give alpha 255, red
    /// 30, green 20 and blue 10.
    /// </summary>
    private Color ReadColor(byte[] emfData, ref int index)
    {
        if (emfData == null)
            throw new ArgumentNullException("emfData");

        var blue = emfData[index++];
        var green = emfData[index++];
        var red = emfData[index++];
        var alpha = emfData[index++];
        var color = Color.FromArgb(alpha, red, green, blue);

        return color;
    }

    /// <summary>
    /// Reads six elements in the order m11, m12, m21, m22, dx, dy, each with the given element
    /// size.
    /// </summary>
    private Matrix ReadMatrix(byte[] emfData, ref int index, int size)
    {
        if (emfData == null)
            throw new ArgumentNullException("emfData");

        var elements = new float[6];

        for (int i = 0; i < elements.Length; ++i)
        {
            elements[i] = ReadFloat(emfData, index, size);
            index += size;
        }

        return new Matrix(elements[0], elements[1], elements[2], elements[3], elements[4], elements[5]);
    }

    private float[] ReadFloatArray(byte[] emfData, ref int index, int size)
    {
        if (emfData == null)
            throw new ArgumentNullException("emfData");

        var count = BitConverter.ToInt32(emfData, index);
        index += MetafileRecordBase.SizeOfInt;
        var values = new float[CheckCount(emfData, index, count, size)];

        for (int i = 0; i < values.Length; ++i)
        {
            values[i] = ReadFloat(emfData, index, size);
            index += size;
        }

        return values;
    }

    /// <summary>
    /// Throws ArgumentOutOfRangeException unless count items of itemSize bytes fit between index
    /// and the end of the data. The product is computed as a long so a huge count cannot wrap
    /// around. For example, with length 40 and index 8, 5 items of 8 bytes need 40 bytes but only
    /// 32 remain, so it throws. On success it returns count unchanged, ready to use as an array
    /// length.
    /// </summary>
    private static int CheckCount(byte[] emfData, int index, int count, int itemSize)
    {
        if (count < 0 || itemSize < 0 || index < 0 || index > emfData.Length || (long)count * itemSize > emfData.Length - index)
            throw new ArgumentOutOfRangeException("count");

        return count;
    }

    private PointF[] ReadPoints(byte[] emfData, ref int index, int count, int size)
    {
        // Each point is two elements of size bytes, so the check uses size times two.
        PointF[] points = new PointF[CheckCount(emfData, index, count, size * 2)];

        for (int i = 0; i < count; i++)
            points[i] = ReadPointF(emfData, ref index, size);

        return points;
    }

    private PointF ReadPointF(byte[] emfData, ref int index, int size)
    {
        var x = ReadFloat(emfData, index, size);
        index += size;
        var y = ReadFloat(emfData, index, size);
        index += size;
        var point = new PointF(x, y);

        return point;
    }

    private RectangleF ReadRectangle(byte[] emfData, ref int index, int size)
    {
        if (emfData == null)
            throw new ArgumentNullException("emfData");

        var x = ReadFloat(emfData, index, size);
        index += size;
        var y = ReadFloat(emfData, index, size);
        index += size;
        var width = ReadFloat(emfData, index, size);
        index += size;
        var height = ReadFloat(emfData, index, size);
        index += size;
        var rectangle = new RectangleF(x, y, width, height);

        return rectangle;
    }

    /// <summary>
    /// Reads four Int32 values as x, y, width and height.
    /// </summary>
    private Rectangle ReadIntRectangle(byte[] emfData, ref int index)
    {
        int size = MetafileRecordBase.SizeOfInt;
        int x = BitConverter.ToInt32(emfData, index);
        index += size;
        int y = BitConverter.ToInt32(emfData, index);
        index += size;
        int width = BitConverter.ToInt32(emfData, index);
        index += size;
        int height = BitConverter.ToInt32(emfData, index);
        index += size;
        return new Rectangle(x, y, width, height);
    }

    private int ReadInt32(byte[] emfData, ref int index)
    {
        int d = BitConverter.ToInt32(emfData, index);
        return d;
    }

    #endregion

    #region Convert

    /// <summary>
    /// Re-encodes a bitmap that is not PNG at quality 100 with the encoder whose MIME type equals
    /// EncoderMimeType. It returns null for null, non-bitmap or PNG images, when no encoder
    /// matches, or when saving fails, and callers then draw the original image. A returned stream
    /// belongs to the caller, who disposes it.
    /// </summary>
    private MemoryStream ConvertImage(Image image)
    {
        if (image == null)
            return null;

        if (!(image is Bitmap))
            return null;

        if (image.RawFormat.Equals(ImageFormat.Png))
            return null;

        MemoryStream stream = new MemoryStream();
        EncoderParameter quality = new EncoderParameter(System.Drawing.Imaging.Encoder.Quality, (byte)100);
        EncoderParameters parameters = new EncoderParameters(1);
        parameters.Param[0] = quality;
        ImageCodecInfo encoder = null;

        foreach (ImageCodecInfo codec in ImageCodecInfo.GetImageEncoders())
        {
            if (codec.MimeType == EncoderMimeType)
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

    /// <summary>
    /// Low eight bits of the flags, so flags 0x8105 give id 5.
    /// </summary>
    private int GetObjectId(int flags)
    {
        return flags & 0xFF;
    }

    private bool IsBrushColor(int flags)
    {
        return (flags & 0x8000) > 0;
    }

    /// <summary>
    /// Bit 0x4000 selects 16-bit coordinates, so a rectangle takes 8 bytes instead of 16.
    /// </summary>
    private int ConvertToEmfPlusPageSize(int flags)
    {
        if ((flags & 0x4000) != 0)
            return MetafileRecordBase.SizeOfShort;

        return MetafileRecordBase.SizeOfFloat;
    }

    /// <summary>
    /// Bit 0x2000 set appends the new matrix after the current transform; when it is clear the
    /// matrix is prepended.
    /// </summary>
    private MatrixOrder ConvertCoordinateSpace(int flags)
    {
        if ((flags & 0x2000) != 0)
            return MatrixOrder.Append;
        else
            return MatrixOrder.Prepend;
    }

    /// <summary>
    /// Bits 8 to 15 of the flags as the combine mode, so flags 0x0402 give mode 4 with object id 2.
    /// </summary>
    private CombineMode ConvertToEmfRgnMode(int regionmode)
    {
        return (CombineMode)((regionmode >> 8) & 0x000000FF);
    }

    /// <summary>
    /// Bit 0x2000 selects Winding; without it, paths fill with Alternate.
    /// </summary>
    private FillMode ConvertToEmfFillMode(int flags)
    {
        if ((flags & 0x2000) != 0)
            return FillMode.Winding;
        else
            return FillMode.Alternate;
    }

    #endregion

    #region Field

    private const string FallbackFontName = "";
    private const string ReplacedFontName = "";
    private const string EncoderMimeType = "";

    /// <summary>
    /// Created on first use by ObjectTable; holds parsed objects and saved states by id.
    /// </summary>
    private MetafileObjectTable objectTable = null;
    private PdfUnitConvertor _pdfUnitConvertorByWidth;
    private PdfUnitConvertor _pdfUnitConvertorByHeight;
    private MetafileType pdfFormat;
    /// <summary>
    /// Set by a GetDC record and cleared by the first record outside the EMF range; see
    /// PlayGdiRecord.
    /// </summary>
    private bool playGdiRecords;
    /// <summary>
    /// Custom end cap of the pen ReadPen parsed last. PlayDrawCurve reads its points, and
    /// ReleaseResources disposes it.
    /// </summary>
    private GraphicsPath customEndCapPath;
    /// <summary>
    /// True until PlayFillRects first skips a record.
    /// </summary>
    private bool state;

    #endregion
}

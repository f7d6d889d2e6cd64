/*
 * Replays EMF+ metafile records onto the canvas returned by GetCanvas, turning each record's raw
 * bytes into GDI+ objects and drawing calls. EnumerateRecord is the per-record callback: it copies
 * the record into a managed buffer, lets PlayGdiRecord pass embedded GDI records through, then
 * dispatches on the record type to one Record handler. Object records decode pens, brushes, paths,
 * regions, images, fonts and string formats and store them in the shared ObjectTable under the id
 * held in the low byte of the flags, and drawing records later look them up by that id, so a
 * definition must come before its use. Save and BeginContainer records store states in the same
 * table for the matching Restore and EndContainer records. The reader helpers walk the buffer with
 * a ref offset, so the order of their calls has to follow the byte layout exactly.
 */
using System;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Drawing.Imaging;
using System.Drawing.Text;
using System.IO;
using System.Runtime.InteropServices;

using BrushType = LanvoDex.Graphics.Images.Metafiles.BrushType;
using GradientBrushFlags = LanvoDex.Graphics.Images.Metafiles.GradientBrushFlags;
using ObjectImageFormat = LanvoDex.Graphics.Images.Metafiles.ObjectImageFormat;
using ObjectRegionInitState = LanvoDex.Graphics.Images.Metafiles.ObjectRegionInitState;
using ObjectType = LanvoDex.Graphics.Images.Metafiles.ObjectType;
using PenFlags = LanvoDex.Graphics.Images.Metafiles.PenFlags;
using PdfFillMode = LanvoDex.Graphics.PdfFillMode;
using PdfFontBase = LanvoDex.Graphics.PdfFontBase;
using PdfNamedAction = LanvoDex.Actions.PdfNamedAction;
using PdfTrueTypeFont = LanvoDex.Graphics.PdfTrueTypeFont;
using PdfUnitConvertor = LanvoDex.Graphics.PdfUnitConvertor;

/// <summary>
/// Record player that draws EMF+ content through the canvas. It keeps state between records: the
/// object table, the GDI pass-through switch, the metafile-device switch used by RecordFillRects
/// and the custom end cap path left by the last pen read.
/// </summary>
internal class MetafileRenderer : EmfRecordPlayer
{
    /// <summary>
    /// Returns the type passed to the first constructor. The second constructor never sets it, so
    /// it keeps the enum's default value there. PlayGdiRecord compares it against EmfPlusDual.
    /// </summary>
    public override MetafileType MetafileType
    {
        get { return mMetafileType; }
    }

    /// <summary>
    /// Created on first access. DisposeResources sets the field back to null, so any access after
    /// disposal silently creates a fresh, empty table instead of failing.
    /// </summary>
    private ObjectTable Objects
    {
        get
        {
            if (mObjectTable == null)
            {
                mObjectTable = new ObjectTable();
            }

            return mObjectTable;
        }
    }

    /// <summary>
    /// Builds a player for a known metafile type and output size, with one unit convertor per axis
    /// taken from the size's width and height.
    /// </summary>
    public MetafileRenderer(MetafileType metafileType, SizeF size) : base(size)
    {
        // Starts true. RecordFillRects clears it the first time it meets a fill that does not pass
        // its colour test.
        mShouldUseMetafileDevice = true;
        mMetafileType = metafileType;
        mDocumentUnitConvertorX = new PdfUnitConvertor(size.Width);
        mDocumentUnitConvertorY = new PdfUnitConvertor(size.Height);
    }

    /// <summary>
    /// Variant that hands a FontResolver to the base and leaves the metafile type unset, so
    /// PlayGdiRecord treats it as not being EmfPlusDual.
    /// </summary>
    public MetafileRenderer(FontResolver tempGraphics, SizeF size) : base(tempGraphics)
    {
        mShouldUseMetafileDevice = true;
        mDocumentUnitConvertorX = new PdfUnitConvertor(size.Width);
        mDocumentUnitConvertorY = new PdfUnitConvertor(size.Height);
    }

    /// <summary>
    /// Releases the base resources first, then the object table with every pen, brush, path and
    /// image it holds, then the end cap path kept from the last pen.
    /// </summary>
    public override void DisposeResources()
    {
        base.DisposeResources();

        if (mObjectTable != null)
        {
            mObjectTable.Dispose();
            mObjectTable = null;
        }

        if (mCustomEndCapPath != null)
        {
            mCustomEndCapPath.Dispose();
            mCustomEndCapPath = null;
        }
    }

    /// <summary>
    /// Hands GDI+ the EnumerateRecord method as the delegate it calls once for each metafile
    /// record.
    /// </summary>
    protected override Graphics.EnumerateMetafileProc CreateEnumerateProc()
    {
        return new Graphics.EnumerateMetafileProc(EnumerateRecord);
    }

    #region Enumerate Callback

    /// <summary>
    /// Called once per record. The return value decides whether enumeration goes on, and it is
    /// always true, so one failing record never stops playback of the records after it.
    /// </summary>
    private bool EnumerateRecord(EmfPlusRecordType recordType, int flags, int recordDataSize, IntPtr dataRecordPtr,
        PlayRecordCallback callback)
    {
        // The record is copied into a managed array so the handlers can read it with BitConverter
        // and plain offsets. When the pointer is zero the array stays zero-filled at the stated
        // size, and the handlers then read zeros.
        var record = new byte[recordDataSize];

        if (dataRecordPtr != IntPtr.Zero)
        {
            Marshal.Copy(dataRecordPtr, record, 0 /* Start Index */, recordDataSize /* Length */);
        }

        // Runs for every record before the switch, so raw GDI records that follow a GetDC record
        // are replayed even when the switch below also handles the same type.
        PlayGdiRecord(recordType, flags, recordDataSize, dataRecordPtr, callback);


        // Any exception thrown by a handler, including the deliberate ones for null data or bad
        // counts, is caught and dropped below, so only the current record is lost.
        try
        {
            switch (recordType)
            {
                case EmfPlusRecordType.EmfHeader:
                {
                    RecordEmfHeader(record);
                    break;
                }

                case EmfPlusRecordType.EmfEof:
                case EmfPlusRecordType.EndOfFile:
                {
                    RecordEndOfFile();
                    break;
                }

                case EmfPlusRecordType.Header:
                {
                    RecordHeader(record, flags);
                    break;
                }

                case EmfPlusRecordType.BeginContainerNoParams:
                {
                    RecordBeginContainerNoParams(record);
                    break;
                }
                case EmfPlusRecordType.EndContainer:
                {
                    RecordEndContainer(record);
                    break;
                }
                case EmfPlusRecordType.MultiplyWorldTransform:
                {
                    RecordMultiplyWorldTransform(record, flags);
                    break;
                }
                case EmfPlusRecordType.Restore:
                {
                    RecordRestore(record);
                    break;
                }
                case EmfPlusRecordType.Save:
                {
                    RecordSave(record);
                    break;
                }
                case EmfPlusRecordType.SetClipRect:
                {
                    RecordSetClipRect(record, flags);
                    break;
                }
                case EmfPlusRecordType.SetClipPath:
                {
                    RecordSetClipPath(record, flags);
                    break;
                }

                case EmfPlusRecordType.SetClipRegion:
                {
                    RecordSetClipRegion(record, flags);
                    break;
                }

                case EmfPlusRecordType.OffsetClip:
                {
                    RecordOffsetClip(record);
                    break;
                }

                case EmfPlusRecordType.FillRects:
                {
                    RecordFillRects(record, flags);
                    break;
                }

                case EmfPlusRecordType.DrawRects:
                {
                    RecordDrawRects(record, flags);
                    break;
                }

                case EmfPlusRecordType.FillEllipse:
                {
                    RecordFillEllipse(record, flags);
                    break;
                }

                case EmfPlusRecordType.FillPie:
                {
                    RecordFillPie(record, flags);
                    break;
                }

                case EmfPlusRecordType.DrawCurve:
                {
                    RecordDrawCurve(record, flags);
                    break;
                }

                case EmfPlusRecordType.DrawArc:
                {
                    RecordDrawArc(record, flags);
                    break;
                }

                case EmfPlusRecordType.DrawImage:
                {
                    RecordDrawImage(record, flags);
                    break;
                }

                case EmfPlusRecordType.SetTextRenderingHint:
                {
                    RecordSetTextRenderingHint(flags);
                    break;
                }

                // These quality and compositing settings are accepted and ignored; the canvas
                // keeps its own settings.
                case EmfPlusRecordType.SetTextContrast:
                case EmfPlusRecordType.SetInterpolationMode:
                case EmfPlusRecordType.SetPixelOffsetMode:
                case EmfPlusRecordType.SetCompositingMode:
                case EmfPlusRecordType.SetCompositingQuality:
                {
                    break;
                }

                case EmfPlusRecordType.DrawImagePoints:
                {
                    RecordDrawImagePoints(record, flags);
                    break;
                }

                case EmfPlusRecordType.FillClosedCurve:
                {
                    RecordFillClosedCurve(record, flags);
                    break;
                }

                case EmfPlusRecordType.FillPath:
                {
                    RecordFillPath(record, flags);
                    break;
                }

                case EmfPlusRecordType.DrawPath:
                {
                    RecordDrawPath(record, flags);
                    break;
                }

                case EmfPlusRecordType.ScaleWorldTransform:
                {
                    RecordScaleWolrdTransform(record, flags);
                    break;
                }

                case EmfPlusRecordType.TranslateWorldTransform:
                {
                    RecordTranslateWorldTransform(record, flags);
                    break;
                }

                case EmfPlusRecordType.FillPolygon:
                {
                    RecordFillPolygon(record, flags);
                    break;
                }

                case EmfPlusRecordType.SetWorldTransform:
                {
                    RecordSetWorldTransform(record);
                    break;
                }

                case EmfPlusRecordType.BeginContainer:
                {
                    RecordBeginContainer(record, flags);
                    break;
                }

                case EmfPlusRecordType.SetRenderingOrigin:
                {
                    RecordSetRenderingOrigin(record);
                    break;
                }

                case EmfPlusRecordType.DrawString:
                {
                    RecordDrawString(record, flags);
                    break;
                }

                case EmfPlusRecordType.RotateWorldTransform:
                {
                    RecordRotateWorldTransform(record, flags);
                    break;
                }

                case EmfPlusRecordType.DrawLines:
                {
                    RecordDrawLines(record, flags);
                    break;
                }

                case EmfPlusRecordType.FillRegion:
                {
                    RecordFillRegion(record, flags);
                    break;
                }

                case EmfPlusRecordType.Clear:
                {
                    RecordClear(record);
                    break;
                }

                // The page transform is applied only once per canvas. Later SetPageTransform
                // records are skipped after the canvas flag is set, so their scale never stacks on
                // top of the first one.
                case EmfPlusRecordType.SetPageTransform:
                {
                    if (!GetCanvas().IsPageTransformSet())
                    {
                        GetCanvas().SetPageTransformSet(true);
                        RecordSetPageTransform(record, flags);
                    }

                    break;
                }

                case EmfPlusRecordType.ResetClip:
                {
                    RecordResetClip(record);
                    break;
                }

                case EmfPlusRecordType.DrawDriverString:
                {
                    RecordDrawDriverString(record, flags);
                    break;
                }

                case EmfPlusRecordType.ResetWorldTransform:
                {
                    RecordResetWorldTransform(record);
                    break;
                }

                case EmfPlusRecordType.DrawBeziers:
                {
                    RecordDrawBeziers(record, flags);
                    break;
                }

                case EmfPlusRecordType.SetAntiAliasMode:
                {
                    RecordSetAntiAliasMode(record, flags);
                    break;
                }

                case EmfPlusRecordType.Object:
                {
                    RecordObject(record, flags);
                    break;
                }

                case EmfPlusRecordType.DrawPie:
                {
                    RecordDrawPie(record, flags);
                    break;
                }

                case EmfPlusRecordType.DrawEllipse:
                {
                    RecordDrawEllipse(record, flags);
                    break;
                }

                case EmfPlusRecordType.DrawClosedCurve:
                {
                    RecordDrawClosedCurve(record, flags);
                    break;
                }

                // Comment, GetDC, multi-format and every unhandled type go to the base PlayRecord.
                // A false result throws, and the surrounding catch then discards that exception.
                case EmfPlusRecordType.Comment:
                case EmfPlusRecordType.GetDC:
                case EmfPlusRecordType.MultiFormatStart:
                case EmfPlusRecordType.MultiFormatSection:
                case EmfPlusRecordType.MultiFormatEnd:
                default:
                {
                    if (!PlayRecord(recordType, flags, recordDataSize, dataRecordPtr, callback))
                    {
                        throw new Exception(PdfNamedAction.b("", 12));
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
    /// Switches a pass-through mode on and off. In a metafile that is not EmfPlusDual, a GetDC
    /// record turns the mode on. While it is on, every record whose type lies in the EmfMin to
    /// EmfMax range is played unchanged, and the first record outside that range turns the mode off
    /// again.
    /// </summary>
    private void PlayGdiRecord(EmfPlusRecordType recordType, int flags, int recordDataSize, IntPtr dataRecordPtr,
        PlayRecordCallback callback)
    {
        // In dual metafiles the GDI records duplicate the EMF+ drawing, so the mode is never
        // started there, which keeps the same content from being drawn twice.
        if (recordType == EmfPlusRecordType.GetDC && MetafileType != MetafileType.EmfPlusDual)
        {
            mPlayGdiRecords = true;
            return;
        }

        if (!mPlayGdiRecords)
        {
            return;
        }

        bool isGdiRecord = recordType >= EmfPlusRecordType.EmfMin && recordType <= EmfPlusRecordType.EmfMax;

        if (isGdiRecord)
        {
            PlayRecord(recordType, flags, recordDataSize, dataRecordPtr, callback);
        }
        else
        {
            // Reaching a non-GDI record ends the GDI run; that record itself is still handled by
            // the switch in EnumerateRecord.
            mPlayGdiRecords = false;
        }
    }

    /// <summary>
    /// Ignores the record bytes and flags. It copies the page unit and scale that the base took
    /// from the header onto the canvas, skipping the Display unit and a scale of exactly 1, which
    /// are treated as no change.
    /// </summary>
    private void RecordHeader(byte[] dataPart, int flags)
    {
        if (GetHeaderPageUnit() != GraphicsUnit.Display)
        {
            GetCanvas().SetPageUnit(GetHeaderPageUnit());
        }

        if (GetHeaderPageScale() != 1f)
        {
            GetCanvas().SetPageScale(GetHeaderPageScale());
        }
    }

    /// <summary>
    /// Reads the EMF bounds as four Int32 values (x, y, width, height) and sets a translation and
    /// scale that fit them onto the canvas, then makes sure the canvas has its graphics ready.
    /// </summary>
    private void RecordEmfHeader(byte[] record)
    {
        if (record == null)
        {
            throw new ArgumentNullException(PdfNamedAction.b("", 11));
        }

        var offset = 0;
        Rectangle bounds = GetRectangle(record, ref offset);
        PointF origin = bounds.Location;

        // For a bounds rectangle with a non-zero origin, the width and height each grow by one and
        // the location moves to zero. For example, (10, 20, 100, 50) becomes (0, 0, 101, 51).
        if (origin != PointF.Empty)
        {
            bounds.Width += 1;
            bounds.Height += 1;
            bounds.Location = Point.Empty;
        }

        // When the visible clip is empty the metafile's own size is used, giving a scale of 1.
        // Otherwise the canvas bounds give the target size.
        SizeF size;
        if (GetCanvas().IsVisibleClipEmpty())
        {
            size = bounds.Size;
        }
        else
        {
            size = GetCanvas().GetBounds().Size;
        }

        // Each axis scales as target size over bounds size. With bounds 101 x 51 and a canvas of
        // 202 x 102, both scales are 2. The Y test also adds origin.Y before comparing, so a
        // non-zero Y origin makes an exact size match fall through to the division.
        float scaleX = size.Width == bounds.Width ? 1f : size.Width / bounds.Width;
        float scaleY = size.Height + origin.Y == bounds.Height ? 1f : size.Height / bounds.Height;
        PointF translation = PointF.Empty;

        if (origin != PointF.Empty)
        {
            if (origin.X < 0f)
            {
                // Only a negative origin changes the scale, by first shrinking the target size by
                // that amount. For example, width 200 with origin.X of -10 and bounds width 95
                // gives 190 / 95, which is 2.
                scaleX = size.Width + origin.X == bounds.Width ? 1f : (size.Width + origin.X) / bounds.Width;
            }

            if (origin.Y < 0f)
            {
                scaleY = size.Height + origin.Y == bounds.Height ? 1f : (size.Height + origin.Y) / bounds.Height;
            }

            // The translation moves the origin to zero and adds 2 units on each axis. For example,
            // origin (10, 20) gives (-8, -18).
            translation = new PointF(-origin.X + 2f, -origin.Y + 2f);
        }

        // The transform is passed to the canvas only when both origin coordinates are
        // non-negative. With a negative origin, the scale and translation worked out above are not
        // applied.
        if (origin.X >= 0f && origin.Y >= 0f)
        {
            GetCanvas().SetTransformOrigin(translation, new SizeF(scaleX, scaleY));
        }

        PrepareCanvas();
    }

    private void PrepareCanvas()
    {
        GetCanvas().EnsureGraphics();
    }

    /// <summary>
    /// At the end of an EMF or EMF+ stream the canvas goes back to its base state, dropping any
    /// transforms and clips the records left behind.
    /// </summary>
    private void RecordEndOfFile()
    {
        GetCanvas().RestoreBaseState();
    }

    /// <summary>
    /// Decodes one object definition and stores it in the object table under its id. When the same
    /// id is defined again, the new object replaces the old one.
    /// </summary>
    private void RecordObject(byte[] record, int flags)
    {
        if (record == null)
        {
            throw new ArgumentNullException("Record's data is null");
        }

        // The type bits are masked in place and not shifted down. The cast therefore only matches
        // an ObjectType member whose value equals the masked bits as they stand.
        int objIndex = flags & 0xff00;
        var objType = (ObjectType)objIndex;
        // Object ids come from the low byte of the flags, so there can be at most 256 distinct ids
        // (0 to 255).
        int objId = GetObjectId(flags);
        var offset = 0;
        object obj = null;

        switch (objType)
        {
            case ObjectType.Brush:
                obj = ReadBrushObject(record, ref offset);
                break;
            case ObjectType.Pen:
                obj = ReadPen(record, ref offset);
                break;
            case ObjectType.Path:
                obj = GetGraphicsPath(record, ref offset);
                break;
            case ObjectType.Region:
                obj = GetRegion(record, ref offset);
                break;
            case ObjectType.Image:
                obj = ReadImage(record, ref offset);
                break;
            case ObjectType.Font:
                obj = GetFont(record, ref offset);
                break;
            case ObjectType.StringFormat:
                obj = GetStringformat(record, ref offset);
                break;
        }

        // Unknown object types, and readers that return null such as images of unknown format,
        // store nothing. Any earlier object under that id stays in place.
        if (obj != null)
        {
            Objects.SetObject(objId, obj);
        }
    }

    /// <summary>
    /// Replaces the world transform with the six float elements at the start of the record.
    /// </summary>
    private void RecordSetWorldTransform(byte[] record)
    {
        var offset = 0;
        int matrixDataSize = EmfPlayerBase.SizeOfSingle;
        Matrix matrix = GetMatrix(record, ref offset, matrixDataSize);

        GetCanvas().SetTransform(matrix);
    }

    /// <summary>
    /// Opens a container that maps a source rectangle in the unit given by the flags onto a
    /// destination rectangle. The container is stored under the id that follows the two rectangles.
    /// </summary>
    private void RecordBeginContainer(byte[] record, int flags)
    {
        // When the visible clip is empty the record is skipped. RecordEndContainer checks the same
        // condition, so begin and end stay paired as long as the clip does not change between
        // them.
        if (GetCanvas().IsVisibleClipEmpty())
        {
            return;
        }

        if (record == null)
        {
            throw new ArgumentNullException("record is null");
        }

        var offset = 0;
        int size = EmfPlayerBase.SizeOfSingle;
        RectangleF destRect = GetRect(record, ref offset, size);
        RectangleF srcRect = GetRect(record, ref offset, size);
        // The whole flags value is cast to a GraphicsUnit, so the unit is expected to fill the
        // flags on its own.
        var sourceUnit = (GraphicsUnit)flags;

        GraphicsContainer container = GetCanvas().BeginContainer(destRect, srcRect, sourceUnit);
        // The id sits just after the two 16-byte rectangles, at byte 32. PeekInt32 does not move
        // the offset.
        int id = PeekInt32(record, ref offset);

        Objects.AddState(id, container);
    }

    /// <summary>
    /// Opens a container with no mapping; the record holds only the 4-byte id under which the
    /// container is stored for EndContainer.
    /// </summary>
    private void RecordBeginContainerNoParams(byte[] record)
    {
        if (record == null)
        {
            throw new ArgumentNullException(PdfNamedAction.b("", 15));
        }

        GraphicsContainer container = GetCanvas().BeginContainer();
        var offset = 0;
        int id = PeekInt32(record, ref offset);

        Objects.AddState(id, container);
    }

    /// <summary>
    /// Looks up the state saved under the record's leading id. When that id is missing or holds a
    /// container instead of a saved state, the cast gives null, and that null is passed to the
    /// canvas.
    /// </summary>
    private void RecordRestore(byte[] record)
    {
        if (record == null) throw new ArgumentNullException("Record is null");

        int id = BitConverter.ToInt32(record, 0);

        var state = Objects.GetState(id) as GraphicsState;
        GetCanvas().RestoreState(state);
    }

    /// <summary>
    /// Saves the canvas state under the record's leading Int32 id so that a later Restore with the
    /// same id can find it.
    /// </summary>
    private void RecordSave(byte[] record)
    {
        if (record == null)
        {
            throw new ArgumentNullException(PdfNamedAction.b("", 6));
        }

        int id = BitConverter.ToInt32(record, 0);
        Objects.AddState(id, GetCanvas().SaveState());
    }

    /// <summary>
    /// The clip rectangle is always four floats, whatever the coordinate flag says. The combine
    /// mode comes from the second byte of the flags.
    /// </summary>
    private void RecordSetClipRect(byte[] record, int flags)
    {
        if (record == null)
        {
            throw new ArgumentNullException("Record is null");
        }

        var offset = 0;
        RectangleF clipRect = GetRect(record, ref offset, EmfPlayerBase.SizeOfSingle);
        CombineMode ncm = GetCombineMode(flags);

        GetCanvas().SetClipRect(clipRect, ncm);
    }

    private void RecordSetClipPath(byte[] record, int flags)
    {
        if (record == null)
        {
            throw new ArgumentNullException("record is null");
        }

        // Clips with the path object whose id is in the low byte of the flags. A missing id or an
        // object that is not a path changes nothing.
        CombineMode combineMode = GetCombineMode(flags);

        using (var path = Objects.GetObject(GetObjectId(flags)) as GraphicsPath)
        {
            if (path != null)
            {
                GetCanvas().SetClipPath(path, combineMode);
            }
        }
    }

    /// <summary>
    /// Clips with a region object from the table. A missing region, or one that tests empty on the
    /// table's graphics, is skipped rather than applied, so the clip stays as it was.
    /// </summary>
    private void RecordSetClipRegion(byte[] record, int flags)
    {
        if (record == null)
        {
            throw new ArgumentNullException(PdfNamedAction.b("", 9));
        }

        CombineMode combineMode = GetCombineMode(flags);
        var region = Objects.GetObject(GetObjectId(flags)) as Region;

        if (region == null)
        {
            return;
        }

        if (region.IsEmpty(Objects.GetGraphics()))
        {
            return;
        }

        GetCanvas().SetClipRegion(region, combineMode);
    }

    /// <summary>
    /// Moves the current clip by two float offsets, dx then dy.
    /// </summary>
    private void RecordOffsetClip(byte[] record)
    {
        if (record == null)
        {
            throw new ArgumentNullException(PdfNamedAction.b("", 4));
        }

        var offset = 0;
        int size = EmfPlayerBase.SizeOfSingle;
        float dx = GetSingle(record, offset, size);
        offset += size;
        float dy = GetSingle(record, offset, size);

        GetCanvas().TranslateClip2(dx, dy);
    }


    /// <summary>
    /// Closes the container stored under the record's id. It is skipped under the same
    /// empty-visible-clip condition that skips RecordBeginContainer.
    /// </summary>
    private void RecordEndContainer(byte[] record)
    {
        if (GetCanvas().IsVisibleClipEmpty())
        {
            return;
        }

        if (record == null)
        {
            throw new ArgumentNullException("record is null");
        }

        int id = BitConverter.ToInt32(record, 0);
        var container = Objects.GetState(id) as GraphicsContainer;

        GetCanvas().EndGraphicsContainer(container);
    }

    /// <summary>
    /// Fills the canvas with one colour, stored as four bytes in blue, green, red, alpha order.
    /// </summary>
    private void RecordClear(byte[] record)
    {
        if (record == null)
        {
            throw new ArgumentNullException("record is null");
        }

        var offset = 0;
        Color color = GetColor(record, ref offset);
        GetCanvas().Clear(color);
    }

    /// <summary>
    /// Outlines a list of rectangles with the pen whose id is in the flags. The layout is an Int32
    /// count, then four coordinates per rectangle.
    /// </summary>
    private void RecordDrawRects(byte[] dataBuffer, int flags)
    {
        if (dataBuffer == null)
        {
            throw new ArgumentNullException("dataBuffer is null");
        }

        Pen pen = Objects.GetObject(GetObjectId(flags)) as Pen;

        if (pen == null)
        {
            return;
        }

        var offset = 0;
        // The count is checked against the bytes that remain before the array is allocated, so a
        // bad count throws instead of allocating a huge array. For example, with 16-bit
        // coordinates each rectangle needs 8 bytes, so 3 rectangles need 24 bytes after the count.
        int rectLen = BitConverter.ToInt32(dataBuffer, offset);
        offset += EmfPlayerBase.SizeOfInt32;

        int size = FlagsFormatMask(flags);
        CheckCount(dataBuffer, offset, rectLen, size * 4);
        var rects = new RectangleF[rectLen];

        for (int i = 0; i < rectLen; i++)
        {
            rects[i] = GetRect(dataBuffer, ref offset, size);
        }

        GetCanvas().DrawRectangles(pen, rects);
    }

    /// <summary>
    /// Fills a list of rectangles. The brush comes first, as an inline colour or a brush id,
    /// followed by the count and the rectangles, so the brush must be read before the count.
    /// </summary>
    private void RecordFillRects(byte[] dataBuffer, int flags)
    {
        if (dataBuffer == null)
        {
            throw new ArgumentNullException("dataBuffer is null");
        }

        var offset = 0;
        Brush brush = GetBrush(dataBuffer, ref offset, flags);
        int rectLen = BitConverter.ToInt32(dataBuffer, offset);

        offset += EmfPlayerBase.SizeOfInt32;
        int curSize = FlagsFormatMask(flags);

        CheckCount(dataBuffer, offset, rectLen, curSize * 4);
        var rects = new RectangleF[rectLen];

        for (int i = 0; i < rectLen; i++)
        {
            rects[i] = GetRect(dataBuffer, ref offset, curSize);
        }

        // While mShouldUseMetafileDevice is still true, a record whose brush is not solid, or
        // whose colour has any channel at 255, clears the flag and is not drawn. Once the flag is
        // false, every later FillRects record is drawn.
        if (mShouldUseMetafileDevice)
        {
            var solidBrush = brush as SolidBrush;

            if (solidBrush == null || solidBrush.Color.R == 255 || solidBrush.Color.G == 255 ||
                solidBrush.Color.B == 255)
            {
                mShouldUseMetafileDevice = false;
                return;
            }
        }

        GetCanvas().FillRectangles(brush, rects);
    }

    /// <summary>
    /// Fills one ellipse bounded by a rectangle. The rectangle's coordinate width follows the flags
    /// and comes after the brush.
    /// </summary>
    private void RecordFillEllipse(byte[] dataBuffer, int flags)
    {
        if (dataBuffer == null)
        {
            throw new ArgumentNullException("dataBuffer is null");
        }

        var offset = 0;
        Brush b = GetBrush(dataBuffer, ref offset, flags);

        RectangleF r = GetRect(dataBuffer, ref offset, FlagsFormatMask(flags));

        GetCanvas().DrawFilledEllipse(b, r);
    }

    /// <summary>
    /// Sets the brush rendering origin from two Int32 values, x then y.
    /// </summary>
    private void RecordSetRenderingOrigin(byte[] record)
    {
        if (record == null)
        {
            throw new ArgumentNullException("record is null");
        }

        var offset = 0;
        int x = System.BitConverter.ToInt32(record, offset);
        offset += EmfPlayerBase.SizeOfInt32;
        int y = System.BitConverter.ToInt32(record, offset);

        var renderingOrigin = new Point(x, y);

        GetCanvas().SetRenderingOrigin(renderingOrigin);
    }

    /// <summary>
    /// The whole flags value is cast to the text rendering hint and applied straight to the canvas
    /// graphics.
    /// </summary>
    private void RecordSetTextRenderingHint(int flags)
    {
        int mode = flags;

        GetCanvas().GetGraphics().TextRenderingHint = (TextRenderingHint)mode;
    }


    /// <summary>
    /// Applies the page unit from the flags and multiplies the current page scale by the float in
    /// the record. Because the scale is multiplied, applying the record more than once would
    /// compound it, which EnumerateRecord prevents.
    /// </summary>
    private void RecordSetPageTransform(byte[] dataBuffer, int flags)
    {
        if (dataBuffer == null)
        {
            throw new ArgumentNullException("dataBuffer is null");
        }

        var unit = (GraphicsUnit)flags;
        float scale = BitConverter.ToSingle(dataBuffer, 0);

        // The World unit cannot serve as a page unit, so a World page transform is ignored,
        // including its scale.
        if (unit == GraphicsUnit.World)
        {
            return;
        }

        // Point is kept as the page unit and every other unit becomes Pixel. For example,
        // Millimeter with scale 2 gives a Pixel unit at twice the existing scale.
        GetCanvas().SetPageUnit(unit == GraphicsUnit.Point ? unit : GraphicsUnit.Pixel);
        GetCanvas().SetPageScale(GetCanvas().GetPageScale() * scale);
    }

    /// <summary>
    /// Draws an open polyline with the pen whose id is in the flags, from an Int32 count followed
    /// by that many points.
    /// </summary>
    private void RecordDrawLines(byte[] dataBuffer, int flags)
    {
        if (dataBuffer == null)
        {
            throw new ArgumentNullException("dataBuffer is null");
        }

        Pen pen = Objects.GetObject(GetObjectId(flags)) as Pen;

        if (pen == null)
        {
            return;
        }

        var offset = 0;
        int count = BitConverter.ToInt32(dataBuffer, offset);
        offset += EmfPlayerBase.SizeOfInt32;

        int size = FlagsFormatMask(flags);

        var points = GetPoints(dataBuffer, ref offset, count, size);
        GetCanvas().DrawPolyline(pen, points);
    }

    /// <summary>
    /// Fills a polygon. The layout is brush, Int32 count, then points whose coordinate width comes
    /// from the flags.
    /// </summary>
    private void RecordFillPolygon(byte[] dataBuffer, int flags)
    {
        if (dataBuffer == null)
        {
            throw new ArgumentNullException("dataBuffer is null");
        }

        var offset = 0;
        Brush brush = GetBrush(dataBuffer, ref offset, flags);

        int count = BitConverter.ToInt32(dataBuffer, offset);
        offset += EmfPlayerBase.SizeOfInt32;
        int ptLen = FlagsFormatMask(flags);

        PointF[] points = GetPoints(dataBuffer, ref offset, count, ptLen);

        GetCanvas().FillPolygon(brush, points);
    }

    /// <summary>
    /// Fills a closed cardinal curve. The layout is brush, float tension, Int32 count, then points.
    /// The fill mode comes from bit 0x2000 of the flags: winding when set, alternate when clear.
    /// </summary>
    private void RecordFillClosedCurve(byte[] dataBuffer, int flags)
    {
        FillMode fillMode = GetFillMode(flags);
        var offset = 0;
        Brush brush = GetBrush(dataBuffer, ref offset, flags);

        float tension = GetSingle(dataBuffer, offset, EmfPlayerBase.SizeOfSingle);
        offset += EmfPlayerBase.SizeOfSingle;

        int count = BitConverter.ToInt32(dataBuffer, offset);
        offset += EmfPlayerBase.SizeOfInt32;

        int ptLen = FlagsFormatMask(flags);
        PointF[] points = GetPoints(dataBuffer, ref offset, count, ptLen);

        GetCanvas().DrawFilledPolygon(brush, points, fillMode, tension);
    }

    /// <summary>
    /// Scales the world transform by two float factors, prepending or appending according to bit
    /// 0x2000 of the flags.
    /// </summary>
    private void RecordScaleWolrdTransform(byte[] dataBuffer, int flags)
    {
        if (dataBuffer == null)
        {
            throw new ArgumentNullException("dataBuffer is null");
        }

        var offset = 0;
        int size = EmfPlayerBase.SizeOfSingle;
        float x = GetSingle(dataBuffer, offset, size);
        offset += size;

        float y = GetSingle(dataBuffer, offset, size);
        offset += size;


        MatrixOrder order = FlagsToMatrixOrder(flags);

        GetCanvas().ScaleTransform2(x, y, order);
    }

    /// <summary>
    /// Translates the world transform by two float offsets, in the order given by bit 0x2000 of the
    /// flags.
    /// </summary>
    private void RecordTranslateWorldTransform(byte[] record, int flags)
    {
        if (record == null)
        {
            throw new ArgumentNullException(PdfNamedAction.b("", 4));
        }

        var offset = 0;
        int size = EmfPlayerBase.SizeOfSingle;
        float dx = GetSingle(record, offset, size);
        offset += size;

        float dy = GetSingle(record, offset, size);
        offset += size;

        MatrixOrder order = FlagsToMatrixOrder(flags);

        GetCanvas().TranslateTransform2(dx, dy, order);
    }


    /// <summary>
    /// Fills the region object named by the flags with the brush at the start of the record. The
    /// brush is read even when the region then turns out to be missing.
    /// </summary>
    private void RecordFillRegion(byte[] dataBuffer, int flags)
    {
        if (dataBuffer == null)
        {
            throw new ArgumentNullException("dataBuffer is null");
        }

        var offset = 0;
        Brush b = GetBrush(dataBuffer, ref offset, flags);

        var r = Objects.GetObject(GetObjectId(flags)) as Region;

        if (r == null)
        {
            return;
        }

        GetCanvas().FillRegion(b, r);
    }

    /// <summary>
    /// Draws a whole image object into a rectangle. The layout is a 4-byte field that is skipped,
    /// the source unit, the source rectangle as floats, and the destination rectangle in the
    /// coordinate width from the flags.
    /// </summary>
    private void RecordDrawImage(byte[] dataBuffer, int flags)
    {
        Image image = null;
        int unitin;
        RectangleF destinationRectangle;
        RectangleF sourceRectangle;
        MemoryStream ms = null;


        if (dataBuffer == null)
        {
            throw new ArgumentNullException("dataBuffer is null");
        }

        image = Objects.GetObject(GetObjectId(flags)) as Image;

        if (image == null)
        {
            return;
        }

        var offset = 0;
        offset += EmfPlayerBase.SizeOfInt32;

        unitin = BitConverter.ToInt32(dataBuffer, offset);
        offset += EmfPlayerBase.SizeOfInt32;

        int size;
        GraphicsUnit srcunit = (GraphicsUnit)unitin;

        size = EmfPlayerBase.SizeOfSingle;
        sourceRectangle = GetRect(dataBuffer, ref offset, size);
        size = FlagsFormatMask(flags);
        destinationRectangle = GetRect(dataBuffer, ref offset, size);

        // Bitmaps that are not PNG are re-encoded through GetImageStream and drawn from a
        // temporary image, which is disposed together with its stream right after drawing. Any
        // other image is drawn as stored.
        ms = GetImageStream(image);

        if (ms != null)
        {
            Image streamImage = Image.FromStream(ms);

            GetCanvas().DrawImage(streamImage, destinationRectangle, sourceRectangle, srcunit);

            streamImage.Dispose();
            ms.Dispose();
            streamImage = null;
            ms = null;
        }
        else
        {
            GetCanvas().DrawImage(image, destinationRectangle, sourceRectangle, srcunit);
        }
    }

    /// <summary>
    /// Draws an image mapped onto destination points, usually a parallelogram. The layout is image
    /// attributes id, source unit, float source rectangle, point count, then points in the flags'
    /// coordinate width.
    /// </summary>
    private void RecordDrawImagePoints(byte[] dataBuffer, int flags)
    {
        Image image = null;
        RectangleF sourceRectangle;
        ImageAttributes ia = null;
        MemoryStream ms = null;
        PointF[] destPoints;

        if (dataBuffer == null)
        {
            throw new ArgumentNullException("dataBuffer is null");
        }

        image = Objects.GetObject(GetObjectId(flags)) as Image;

        if (image == null)
        {
            return;
        }

        var offset = 0;
        int size = EmfPlayerBase.SizeOfInt32;

        int imageAttributesId = BitConverter.ToInt32(dataBuffer, offset);
        offset += size;

        // A negative attributes id means no attributes, so ia stays null.
        if (imageAttributesId >= 0)
        {
            ia = Objects.GetObject(imageAttributesId) as ImageAttributes;
        }

        int unitin = BitConverter.ToInt32(dataBuffer, offset);
        offset += size;
        var graphicsUnit = (GraphicsUnit)unitin;

        size = EmfPlayerBase.SizeOfSingle;
        sourceRectangle = GetRect(dataBuffer, ref offset, size);

        int pointsCount = BitConverter.ToInt32(dataBuffer, offset);
        offset += size;

        size = FlagsFormatMask(flags);
        destPoints = GetPoints(dataBuffer, ref offset, pointsCount, size);

        // Images are handled as in RecordDrawImage: re-encoded non-PNG bitmaps are drawn from a
        // temporary copy that is disposed afterwards, and anything else is drawn directly.
        ms = GetImageStream(image);

        if (ms == null)
        {
            GetCanvas().DrawTransformedImage(image, destPoints, sourceRectangle, graphicsUnit, ia);
        }
        else
        {
            Image streamImage = Image.FromStream(ms);
            GetCanvas().DrawTransformedImage(streamImage, destPoints, sourceRectangle, graphicsUnit, ia);

            streamImage.Dispose();
            ms.Dispose();
            streamImage = null;
            ms = null;
        }
    }

    /// <summary>
    /// Draws a string. The font id is in the flags, and the data holds the brush, the format id,
    /// the character count, a float layout rectangle and the UTF-16 text. The font may then be
    /// swapped for a cached or Arial font before drawing, with the layout moved so the baseline
    /// stays in place.
    /// </summary>
    private void RecordDrawString(byte[] dataBuffer, int flags)
    {
        if (dataBuffer == null)
        {
            throw new ArgumentNullException("dataBuffer is null");
        }

        var offset = 0;
        int floatSize = EmfPlayerBase.SizeOfSingle;
        bool drawAsPath = false;
        bool isSolidFill;

        Font font = Objects.GetFont(GetObjectId(flags));
        // isSolidFill is true only when the brush was built from an inline colour. Only such a
        // brush is disposed at the end, because brushes from the table belong to the table.
        Brush brush = GetBrush(dataBuffer, ref offset, flags, out isSolidFill);
        // The cached-font flag is cleared for every string and set again only when a cached font
        // is actually chosen below.
        GetCanvas().SetUsingCachedFont(false);

        int formatId = BitConverter.ToInt32(dataBuffer, offset);
        offset += EmfPlayerBase.SizeOfInt32;
        // A negative format id means no string format, which later chooses the plain DrawText
        // path.
        StringFormat stringFormat = formatId >= 0 ? Objects.GetObject(formatId) as StringFormat : null;

        int textLength = BitConverter.ToInt32(dataBuffer, offset);
        offset += EmfPlayerBase.SizeOfInt32;
        RectangleF layoutRect = GetRect(dataBuffer, ref offset, floatSize);

        // The text length counts UTF-16 code units, so it takes twice as many bytes. For example,
        // 5 characters read 10 bytes.
        char[] chars = System.Text.Encoding.Unicode.GetChars(dataBuffer, offset, textLength * 2);
        string stringText = new string(chars);

        // For text that PdfString.IsUnicode accepts, the font is checked with GetLineInFont. When
        // that check fails, the font is replaced before drawing.
        if (PdfString.IsUnicode(stringText))
        {
            PdfFontBase pdfFont = new PdfTrueTypeFont(font);

            if (!pdfFont.GetLineInFont(stringText))
            {
                // Right-to-left text that fails the check always switches to Arial, with the
                // baseline adjusted for the new font.
                if (stringFormat != null &&
                    (stringFormat.FormatFlags & StringFormatFlags.DirectionRightToLeft) != 0)
                {
                    var tempFont = font.Clone() as Font;
                    font = new Font("Arial", font.Size, font.Style);
                    AdjustBaseline(tempFont, font, ref layoutRect);
                    tempFont.Dispose();
                    tempFont = null;
                }
                else if (font.Name.ToLower().Equals(PdfNamedAction.b("", 18)))
                {
                    string fontName = font.OriginalFontName.ToLowerInvariant();
                    string styledFontName = string.Concat(fontName, GetCanvas().GetFontStyleName(font.Style));

                    if (GetCanvas().GetCachedFonts().Count > 0 &&
                        GetCanvas().GetCachedFonts().ContainsKey(styledFontName))
                    {
                        CachedFont cachedFont = GetCanvas().GetCachedFonts()[styledFontName];
                        PrivateFontCollection collection = cachedFont.GetFontCollection();
                        font = new Font(collection.Families[0], font.Size, font.Style);
                        GetCanvas().SetUsingCachedFont(true);
                    }
                    else if (GetCanvas().GetCachedFonts().Count > 0 &&
                             GetCanvas().GetCachedFonts().ContainsKey(fontName))
                    {
                        CachedFont cachedFont = GetCanvas().GetCachedFonts()[fontName];
                        PrivateFontCollection collection = cachedFont.GetFontCollection();
                        font = new Font(collection.Families[0], font.Size, font.Style);
                        GetCanvas().SetUsingCachedFont(true);
                    }
                    else
                    {
                        var tempFont = font.Clone() as Font;
                        font = new Font("Arial", font.Size, font.Style);
                        AdjustBaseline(tempFont, font, ref layoutRect);
                        tempFont.Dispose();
                        tempFont = null;
                    }
                }
            }

            // Devanagari detection happens only inside this branch, so text that is not Unicode is
            // never drawn as a path.
            drawAsPath = HasDevanagariText(stringText);
        }

        // This check runs for every string whose current font still has the specific name,
        // including text that is not Unicode. It uses the same cache lookup order, and when it
        // falls back to Arial it also narrows the width for bold text.
        if (font.Name.ToLower().Equals(PdfNamedAction.b("", 18)))
        {
            string fontName = font.OriginalFontName.ToLowerInvariant();
            string styledFontName = string.Concat(fontName, GetCanvas().GetFontStyleName(font.Style));

            if (GetCanvas().GetCachedFonts().Count > 0 && GetCanvas().GetCachedFonts().ContainsKey(styledFontName))
            {
                CachedFont cachedFont = GetCanvas().GetCachedFonts()[styledFontName];
                PrivateFontCollection collection = cachedFont.GetFontCollection();
                font = new Font(collection.Families[0], font.Size, font.Style);
                GetCanvas().SetUsingCachedFont(true);
            }
            else if (GetCanvas().GetCachedFonts().Count > 0 && GetCanvas().GetCachedFonts().ContainsKey(fontName))
            {
                CachedFont cachedFont = GetCanvas().GetCachedFonts()[fontName];
                PrivateFontCollection collection = cachedFont.GetFontCollection();
                font = new Font(collection.Families[0], font.Size, font.Style);
                GetCanvas().SetUsingCachedFont(true);
            }
            else
            {
                var originalFont = font.Clone() as Font;

                try
                {
                    font = new Font("Arial", font.Size, font.Style);
                    AdjustBaseline(originalFont, font, ref layoutRect);
                    SizeF originalSize = MeasureString2(stringText, originalFont, null);
                    SizeF newSize = MeasureString2(stringText, font, null);

                    // Bold Arial text more than 0.75 units wider than in the original font is
                    // shrunk in steps of 0.01 until the difference drops below 0.75. For example,
                    // a 2-unit excess at size 12 ends at a size slightly under 12.
                    if ((font.Style & FontStyle.Bold) == FontStyle.Bold && newSize.Width - originalSize.Width > 0.75)
                    {
                        float fontSize = font.Size;

                        while (newSize.Width - originalSize.Width >= 0.75)
                        {
                            fontSize -= 0.01f;
                            font = new Font(font.Name, fontSize, font.Style);
                            newSize = MeasureString2(stringText, font, null);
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

        // Devanagari text is added to a path and filled with the brush, so it is drawn as outlines
        // instead of font text.
        if (drawAsPath)
        {
            var path = new GraphicsPath();
            path.AddString(stringText, font.FontFamily, (int)font.Style, font.Size, layoutRect, stringFormat);
            GetCanvas().FillPath(brush, path);
            path.Dispose();
        }
        else if (stringFormat != null && font != null && IsValidRect(layoutRect))
        {
            GetCanvas().DrawTextWithFormat(stringText, font, brush, layoutRect, stringFormat);
        }
        else if (font != null && IsValidRect(layoutRect))
        {
            // When the layout rectangle has zero size and the font has the specific name, the font
            // grows in steps of 0.5. gdiSize and heightDelta never change inside the loop, so the
            // left side always equals the original font.Height, and the loop stops once the
            // PDF-measured height reaches that height.
            if (layoutRect.Width == 0f && layoutRect.Height == 0f &&
                font.Name.ToLower().Equals(PdfNamedAction.b("", 18)))
            {
                using (var bitmap = new Bitmap(1, 1))
                {
                    using (Graphics graphics = Graphics.FromImage(bitmap))
                    {
                        SizeF gdiSize = graphics.MeasureString(stringText, font);
                        SizeF pdfSize = new PdfTrueTypeFont(font).MeasureString(stringText);
                        float heightDelta = gdiSize.Height - font.Height;

                        while (gdiSize.Height - heightDelta > pdfSize.Height)
                        {
                            float fontSize = font.Size + 0.5f;
                            font = new Font(font.Name, fontSize, font.Style);
                            pdfSize = new PdfTrueTypeFont(font).MeasureString(stringText);
                        }
                    }
                }
            }

            GetCanvas().DrawText(stringText, font, brush, layoutRect);
        }

        if (isSolidFill)
        {
            brush.Dispose();
            brush = null;
        }
    }

    /// <summary>
    /// Measures text in points on a 96 DPI scratch bitmap, by measuring one character range that
    /// covers the whole string inside an unbounded layout rectangle. Null or empty text gives
    /// SizeF.Empty.
    /// </summary>
    internal SizeF MeasureString2(string text, Font font, StringFormat format)
    {
        if (text == null || text.Length == 0)
        {
            return SizeF.Empty;
        }

        bool ownsFormat = false;
        CharacterRange[] ranges = { new CharacterRange(0, text.Length) };
        RectangleF bounds = default(RectangleF);

        // Without a caller format a temporary typographic one is created and disposed at the end.
        // A format passed in by the caller keeps the measurable ranges set on it here.
        if (format == null)
        {
            ownsFormat = true;
            format = CreateMeasureFormat();
        }

        format.SetMeasurableCharacterRanges(ranges);

        using (var bitmap = new Bitmap(1, 1))
        {
            bitmap.SetResolution(96f, 96f);

            using (Graphics graphics = Graphics.FromImage(bitmap))
            {
                graphics.PageUnit = GraphicsUnit.Point;
                Region[] regions = graphics.MeasureCharacterRanges(text, font,
                    new Rectangle(0, 0, int.MaxValue, int.MaxValue), format);
                bounds = regions[0].GetBounds(graphics);
                // The left offset of the measured bounds is counted on both sides. For example, X
                // of 1.5 and width 40 give a width of 43.
                bounds.Width += 2f * bounds.X;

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

    /// <summary>
    /// Typographic measuring format that counts trailing spaces, does not clip, and trims at word
    /// boundaries.
    /// </summary>
    private StringFormat CreateMeasureFormat()
    {
        var format = new StringFormat(StringFormat.GenericTypographic);
        format.FormatFlags |= StringFormatFlags.MeasureTrailingSpaces;
        format.FormatFlags |= StringFormatFlags.NoClip;
        format.Trimming = StringTrimming.Word;
        return format;
    }

    /// <summary>
    /// Moves the layout rectangle down by the difference between the two fonts' ascents, each found
    /// as font height times ascent over metrics height, so both baselines fall on the same line.
    /// For example, 12 x 0.8 = 9.6 for the old font and 11.5 x 0.9 = 10.35 for the new one move Y
    /// by -0.75.
    /// </summary>
    private void AdjustBaseline(Font originalFont, Font newFont, ref RectangleF layoutRect)
    {
        PdfFontBase originalPdfFont = new PdfTrueTypeFont(originalFont);
        PdfFontBase newPdfFont = new PdfTrueTypeFont(newFont);

        layoutRect.Y += originalPdfFont.Height * (originalPdfFont.Metrics.Ascent / originalPdfFont.Metrics.Height)
                        - newPdfFont.Height * (newPdfFont.Metrics.Ascent / newPdfFont.Metrics.Height);

        originalPdfFont = null;
        newPdfFont = null;
    }

    /// <summary>
    /// Draws each character of a driver string on its own at its own position. The layout is the
    /// brush, two 4-byte fields that are skipped, the glyph count, the UTF-16 glyphs, then one
    /// point per glyph.
    /// </summary>
    private void RecordDrawDriverString(byte[] dataBuffer, int flags)
    {
        Font font = Objects.GetFont(GetObjectId(flags));
        var offset = 0;
        int size = EmfPlayerBase.SizeOfSingle;
        bool isSolidFill;
        Brush brush = GetBrush(dataBuffer, ref offset, flags, out isSolidFill);

        offset += EmfPlayerBase.SizeOfInt32;
        offset += EmfPlayerBase.SizeOfInt32;

        int glyphCount = BitConverter.ToInt32(dataBuffer, offset);
        offset += EmfPlayerBase.SizeOfInt32;

        char[] glyphs = System.Text.Encoding.Unicode.GetChars(dataBuffer, offset, glyphCount * 2);
        offset += glyphCount * 2;

        // Each point is taken as the glyph's baseline, so the rectangle's top is raised by the
        // font size in points. The rectangle has zero size, so the text is not wrapped.
        foreach (char glyph in glyphs)
        {
            PointF position = GetPoint(dataBuffer, ref offset, size);
            var rect = new RectangleF(position.X, position.Y - font.SizeInPoints, 0f, 0f);
            GetCanvas().DrawText(glyph.ToString(), font, brush, rect);
        }

        if (isSolidFill)
        {
            brush.Dispose();
            brush = null;
        }
    }

    /// <summary>
    /// Draws an open cardinal curve. The layout is tension, segment offset, a 4-byte field that is
    /// skipped, the point count, then the points. The offset is truncated to an int, and one
    /// segment is always requested.
    /// </summary>
    private void RecordDrawCurve(byte[] record, int flags)
    {
        Pen p = null;

        if (record == null)
        {
            throw new ArgumentNullException("record is null");
        }

        p = Objects.GetObject(GetObjectId(flags)) as Pen;

        var offset = 0;
        int size = EmfPlayerBase.SizeOfInt32;
        float tension = GetSingle(record, offset, size);
        offset += size;

        float segmentOffset = GetSingle(record, offset, size);
        offset += size;

        offset += size;

        int count = BitConverter.ToInt32(record, offset);
        offset += size;

        PointF[] pts = GetPoints(record, ref offset, count, FlagsFormatMask(flags));

        PointF[] capPoints = null;

        // The custom end cap path comes from the most recent ReadPen call, not from the pen used
        // here. ReadPen resets it to null whenever the pen it reads has no custom end cap.
        if (mCustomEndCapPath != null)
        {
            capPoints = mCustomEndCapPath.PathPoints;
        }

        GetCanvas().DrawCurve(p, pts, capPoints, (int)segmentOffset, 1, tension);
    }

    /// <summary>
    /// Draws a closed cardinal curve from a tension, a count and points, always with the winding
    /// fill mode.
    /// </summary>
    private void RecordDrawClosedCurve(byte[] record, int flags)
    {
        Pen pen = Objects.GetObject(GetObjectId(flags)) as Pen;

        var offset = 0;
        float tension = GetSingle(record, offset, EmfPlayerBase.SizeOfInt32);
        offset += EmfPlayerBase.SizeOfInt32;

        int count = BitConverter.ToInt32(record, offset);
        offset += EmfPlayerBase.SizeOfInt32;

        PointF[] points = GetPoints(record, ref offset, count, FlagsFormatMask(flags));

        GetCanvas().DrawClosedCurve(pen, points, tension, PdfFillMode.Winding);
    }

    /// <summary>
    /// Outlines an ellipse bounded by a rectangle in the flags' coordinate width, doing nothing
    /// when the pen id does not resolve to a pen.
    /// </summary>
    private void RecordDrawEllipse(byte[] record, int flags)
    {
        Pen p = null;

        if (record == null)
        {
            throw new ArgumentNullException("record is null");
        }

        p = Objects.GetObject(GetObjectId(flags)) as Pen;

        if (p == null)
        {
            return;
        }

        var offset = 0;
        RectangleF r = GetRect(record, ref offset, FlagsFormatMask(flags));

        GetCanvas().DrawEllipse(p, r);
    }

    /// <summary>
    /// Draws an arc. Two float angles in degrees, start then sweep, come before the bounding
    /// rectangle, whose width follows the flags.
    /// </summary>
    private void RecordDrawArc(byte[] record, int flags)
    {
        Pen p = null;

        if (record == null)
        {
            throw new ArgumentNullException("record is null");
        }

        p = Objects.GetObject(GetObjectId(flags)) as Pen;

        if (p == null)
        {
            return;
        }

        var offset = 0;
        int size = EmfPlayerBase.SizeOfSingle;
        float startAngle = GetSingle(record, offset, size);
        offset += size;

        float sweepAngle = GetSingle(record, offset, size);
        offset += size;

        RectangleF r = GetRect(record, ref offset, FlagsFormatMask(flags));

        GetCanvas().DrawArc(p, r, startAngle, sweepAngle);
    }

    /// <summary>
    /// Draws a run of connected Bezier curves from an Int32 point count and the points that follow.
    /// </summary>
    private void RecordDrawBeziers(byte[] record, int flags)
    {
        Pen pen = null;

        if (record == null)
        {
            throw new ArgumentNullException("record is null");
        }

        pen = Objects.GetObject(GetObjectId(flags)) as Pen;

        if (pen == null)
        {
            return;
        }

        var offset = 0;
        int numOfPoints = BitConverter.ToInt32(record, offset);
        offset += EmfPlayerBase.SizeOfInt32;

        int unit = FlagsFormatMask(flags);
        PointF[] pts = GetPoints(record, ref offset, numOfPoints, unit);

        GetCanvas().DrawBeziers(pen, pts);
    }

    /// <summary>
    /// Outlines a pie shape, using the same angles-then-rectangle layout as RecordDrawArc.
    /// </summary>
    private void RecordDrawPie(byte[] dataBuffer, int flags)
    {
        Pen pen = null;

        if (dataBuffer == null)
        {
            throw new ArgumentNullException("dataBuffer is null");
        }

        pen = Objects.GetObject(GetObjectId(flags)) as Pen;

        if (pen == null)
        {
            return;
        }

        var offset = 0;
        int size = EmfPlayerBase.SizeOfSingle;
        float startAngle = GetSingle(dataBuffer, offset, size);
        offset += size;
        float sweepAngle = GetSingle(dataBuffer, offset, size);
        offset += size;

        RectangleF rect = GetRect(dataBuffer, ref offset, FlagsFormatMask(flags));

        GetCanvas().DrawPie2(pen, rect, startAngle, sweepAngle);
    }

    /// <summary>
    /// Draws a stored path. The pen id is the first Int32 of the record and the path id is in the
    /// flags; if either object is missing, nothing is drawn.
    /// </summary>
    private void RecordDrawPath(byte[] record, int flags)
    {
        if (record == null)
        {
            throw new ArgumentNullException("record is null");
        }

        int penId = BitConverter.ToInt32(record, 0);

        var p = Objects.GetObject(penId) as Pen;

        var graphicsPath = Objects.GetObject(GetObjectId(flags)) as GraphicsPath;

        if (p == null || graphicsPath == null)
        {
            return;
        }

        GetCanvas().DrawGraphicsPath(p, graphicsPath);
    }

    /// <summary>
    /// Fills a stored path. The brush is read before the path check, because an inline colour or
    /// brush id always comes first in the record.
    /// </summary>
    private void RecordFillPath(byte[] dataBuffer, int flags)
    {
        if (dataBuffer == null)
        {
            throw new ArgumentNullException("dataBuffer is null");
        }

        var graphicsPath = Objects.GetObject(GetObjectId(flags)) as GraphicsPath;

        var offset = 0;
        Brush brush = GetBrush(dataBuffer, ref offset, flags);

        if (graphicsPath == null)
        {
            return;
        }

        GetCanvas().FillPath(brush, graphicsPath);
    }

    /// <summary>
    /// Fills a pie shape. The layout is brush, start and sweep angles as floats, then the bounding
    /// rectangle in the flags' coordinate width.
    /// </summary>
    private void RecordFillPie(byte[] dataBuffer, int flags)
    {
        if (dataBuffer == null)
        {
            throw new ArgumentNullException("dataBuffer is null");
        }

        var offset = 0;
        Brush brush = GetBrush(dataBuffer, ref offset, flags);

        int size = EmfPlayerBase.SizeOfSingle;
        float startAngle = GetSingle(dataBuffer, offset, size);
        offset += size;

        float sweepAngle = GetSingle(dataBuffer, offset, size);
        offset += size;

        RectangleF rect = GetRect(dataBuffer, ref offset, FlagsFormatMask(flags));

        GetCanvas().FillPie(brush, rect.X, rect.Y, rect.Width, rect.Height, startAngle, sweepAngle);
    }

    /// <summary>
    /// Removes all clipping. The record's bytes are not read; only a null buffer is rejected.
    /// </summary>
    private void RecordResetClip(byte[] record)
    {
        if (record == null)
        {
            throw new ArgumentNullException(PdfNamedAction.b("", 14));
        }

        GetCanvas().ResetClip2();
    }

    /// <summary>
    /// Resets the world transform to identity; the record holds nothing else that is read.
    /// </summary>
    private void RecordResetWorldTransform(byte[] record)
    {
        if (record == null)
        {
            throw new ArgumentNullException(PdfNamedAction.b("", 0));
        }

        GetCanvas().ResetTransform2();
    }

    /// <summary>
    /// Multiplies the world transform by the matrix in the record, prepending or appending
    /// according to bit 0x2000 of the flags.
    /// </summary>
    private void RecordMultiplyWorldTransform(byte[] record, int flags)
    {
        if (record == null)
        {
            throw new ArgumentNullException("record is null");
        }

        var offset = 0;
        var m = GetMatrix(record, ref offset, EmfPlayerBase.SizeOfSingle);

        MatrixOrder order = FlagsToMatrixOrder(flags);

        GetCanvas().MultiplyTransform2(m, order);
    }

    /// <summary>
    /// Rotates the world transform by the float angle in degrees, in the order given by bit 0x2000
    /// of the flags.
    /// </summary>
    private void RecordRotateWorldTransform(byte[] record, int flags)
    {
        if (record == null)
        {
            throw new ArgumentNullException("record is null");
        }

        var offset = 0;
        float angle = GetSingle(record, offset, EmfPlayerBase.SizeOfSingle);

        MatrixOrder order = FlagsToMatrixOrder(flags);

        GetCanvas().RotateTransform2(angle, order);
    }

    /// <summary>
    /// Only rejects a null buffer; the anti-alias setting in the flags is not applied to the
    /// canvas.
    /// </summary>
    private void RecordSetAntiAliasMode(byte[] record, int flags)
    {
        if (record == null)
        {
            throw new ArgumentNullException("record is null");
        }
    }

    #endregion

    /// <summary>
    /// Returns the byte width of one coordinate: SizeOfInt16 when bit 0x4000 is set, otherwise
    /// SizeOfSingle. Every point and rectangle reader takes this value to choose its step.
    /// </summary>
    private int FlagsFormatMask(int flags)
    {
        int size;

        if ((flags & 16384) != 0)
        {
            size = EmfPlayerBase.SizeOfInt16;
        }
        else
        {
            size = EmfPlayerBase.SizeOfSingle;
        }

        return size;
    }


    /// <summary>
    /// Bit 0x2000 clear means prepend and set means append. For example, flags 0x2000 give
    /// MatrixOrder.Append.
    /// </summary>
    private MatrixOrder FlagsToMatrixOrder(int flags)
    {
        MatrixOrder value;

        if ((flags & 8192) == 0)
        {
            value = MatrixOrder.Prepend;
        }
        else
        {
            value = MatrixOrder.Append;
        }

        return value;
    }

    /// <summary>
    /// The combine mode is the second byte of the flags. For example, flags 0x0301 give mode 3 and
    /// object id 1.
    /// </summary>
    private CombineMode GetCombineMode(int flags)
    {
        int mode = (flags >> 8) & 255;
        return (CombineMode)mode;
    }

    /// <summary>
    /// Bit 0x2000 set means winding, clear means alternate. In GetGraphicsPath the value passed in
    /// is the path's own flags field, not the record flags.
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
    /// The low byte of the flags is the object id. For example, flags 0x4203 give id 3 while bit
    /// 0x4000 also selects 16-bit coordinates.
    /// </summary>
    private int GetObjectId(int flags)
    {
        return flags & 255;
    }

    #region Helper MetafileReader

    /// <summary>
    /// Builds a pen from the buffer. The fixed header is version, a skipped field, pen flags,
    /// another skipped field and the width. Each optional field is then read only when its PenFlags
    /// bit is set, in a fixed order, and the brush comes last.
    /// </summary>
    private Pen ReadPen(byte[] dataBuffer, ref int offset)
    {
        if (dataBuffer == null)
        {
            throw new ArgumentNullException(PdfNamedAction.b("", 0));
        }

        // Cleared at the start of every pen read, so RecordDrawCurve only sees an end cap
        // belonging to the last pen that was defined.
        mCustomEndCapPath = null;

        int version = BitConverter.ToInt32(dataBuffer, offset);
        offset += EmfPlayerBase.SizeOfInt32;
        offset += EmfPlayerBase.SizeOfInt32;

        int size = EmfPlayerBase.SizeOfSingle;
        var penFlags = (PenFlags)BitConverter.ToInt32(dataBuffer, offset);
        offset += EmfPlayerBase.SizeOfInt32;
        offset += EmfPlayerBase.SizeOfInt32;

        float width = GetSingle(dataBuffer, offset, size);
        offset += size;

        // The colour starts empty; the brush read at the end supplies it.
        var pen = new Pen(Color.Empty, width);

        if ((penFlags & PenFlags.Transform) != 0)
        {
            pen.Transform = GetMatrix(dataBuffer, ref offset, EmfPlayerBase.SizeOfSingle);
        }

        if ((penFlags & PenFlags.StartCap) != 0)
        {
            pen.StartCap = (LineCap)BitConverter.ToInt32(dataBuffer, offset);
            offset += EmfPlayerBase.SizeOfInt32;
        }

        if ((penFlags & PenFlags.EndCap) != 0)
        {
            pen.EndCap = (LineCap)BitConverter.ToInt32(dataBuffer, offset);
            offset += EmfPlayerBase.SizeOfInt32;
        }

        if ((penFlags & PenFlags.LineJoin) != 0)
        {
            pen.LineJoin = (LineJoin)BitConverter.ToInt32(dataBuffer, offset);
            offset += EmfPlayerBase.SizeOfInt32;
        }

        if ((penFlags & PenFlags.MiterLimit) != 0)
        {
            pen.MiterLimit = BitConverter.ToSingle(dataBuffer, offset);
            offset += EmfPlayerBase.SizeOfSingle;
        }

        if ((penFlags & PenFlags.DashStyle) != 0)
        {
            pen.DashStyle = (DashStyle)BitConverter.ToInt32(dataBuffer, offset);
            offset += EmfPlayerBase.SizeOfInt32;
        }

        if ((penFlags & PenFlags.DashCap) != 0)
        {
            pen.DashCap = (DashCap)BitConverter.ToInt32(dataBuffer, offset);
            offset += EmfPlayerBase.SizeOfInt32;
        }

        if ((penFlags & PenFlags.DashOffset) != 0)
        {
            pen.DashOffset = BitConverter.ToSingle(dataBuffer, offset);
            offset += EmfPlayerBase.SizeOfSingle;
        }

        if ((penFlags & PenFlags.DashPattern) != 0)
        {
            pen.DashPattern = ReadFloats(dataBuffer, ref offset, EmfPlayerBase.SizeOfSingle);
        }

        if ((penFlags & PenFlags.Alignment) != 0)
        {
            pen.Alignment = (PenAlignment)BitConverter.ToInt32(dataBuffer, offset);
            offset += EmfPlayerBase.SizeOfInt32;
        }

        if ((penFlags & PenFlags.CompoundArray) != 0)
        {
            pen.CompoundArray = ReadFloats(dataBuffer, ref offset, EmfPlayerBase.SizeOfSingle);
        }

        // A custom start cap is skipped by the byte size stored just before it.
        if ((penFlags & PenFlags.CustomStartCap) != 0)
        {
            int capSize = BitConverter.ToInt32(dataBuffer, offset);
            offset += EmfPlayerBase.SizeOfInt32;
            offset += capSize;
        }

        // For a custom end cap, four Int32 fields are skipped and the end cap style is read. The
        // reader then steps forward four bytes at a time until it finds an Int32 equal to the
        // pen's version, and the cap path data starts there.
        if ((penFlags & PenFlags.CustomEndCap) != 0)
        {
            offset += EmfPlayerBase.SizeOfInt32;
            offset += EmfPlayerBase.SizeOfInt32;
            offset += EmfPlayerBase.SizeOfInt32;
            offset += EmfPlayerBase.SizeOfInt32;
            var endCap = (LineCap)BitConverter.ToInt32(dataBuffer, offset);

            int marker = 0;

            do
            {
                offset += EmfPlayerBase.SizeOfInt32;
                marker = BitConverter.ToInt32(dataBuffer, offset);
            } while (marker != version);

            GraphicsPath capPath = ReadCapPath(dataBuffer, ref offset, (int)penFlags);
            // Only the points and types of the cap path are kept, in a new GraphicsPath stored in
            // mCustomEndCapPath. The width and end cap are set on the pen again afterwards.
            mCustomEndCapPath = new GraphicsPath(capPath.PathPoints, capPath.PathTypes);
            pen.Width = width;
            pen.EndCap = endCap;
        }

        // The brush closes the pen record, so every optional field must already have been read for
        // the offset to reach it.
        pen.Brush = ReadBrushObject(dataBuffer, ref offset);
        return pen;
    }

    /// <summary>
    /// Reads a cap outline. The layout is a skipped field, a point count, another skipped field,
    /// the points, and then one path-type byte per point.
    /// </summary>
    private GraphicsPath ReadCapPath(byte[] dataBuffer, ref int offset, int flags)
    {
        offset += EmfPlayerBase.SizeOfInt32;

        int count = BitConverter.ToInt32(dataBuffer, offset);
        offset += EmfPlayerBase.SizeOfInt32;
        offset += EmfPlayerBase.SizeOfInt32;

        PointF[] points = GetPoints(dataBuffer, ref offset, count, FlagsFormatMask(flags));

        var types = new byte[count];
        Array.Copy(dataBuffer, offset, types, 0, count);

        var path = new GraphicsPath(points, types);
        offset += count;

        return path;
    }

    /// <summary>
    /// Decodes an image object. The layout is a skipped version field and the format. Raw bitmaps
    /// are rebuilt pixel by pixel; compressed bitmaps and metafiles are loaded from the bytes
    /// through Image.FromStream. An unknown format returns null.
    /// </summary>
    private Image ReadImage(byte[] dataBuffer, ref int offset)
    {
        if (dataBuffer == null)
        {
            throw new ArgumentNullException(PdfNamedAction.b("", 15));
        }

        offset += EmfPlayerBase.SizeOfInt32;
        int size = EmfPlayerBase.SizeOfInt32;
        Image image = null;

        var format = (ObjectImageFormat)BitConverter.ToInt32(dataBuffer, offset);
        offset += size;

        if (format == ObjectImageFormat.Unknown)
        {
            return image;
        }

        bool isRawBitmap = false;
        int dataLength = 0;

        if (format == ObjectImageFormat.Bitmap)
        {
            int width = BitConverter.ToInt32(dataBuffer, offset);
            offset += size;
            int height = BitConverter.ToInt32(dataBuffer, offset);
            offset += size;
            int stride = BitConverter.ToInt32(dataBuffer, offset);
            offset += size;
            var pixelFormat = (PixelFormat)BitConverter.ToInt32(dataBuffer, offset);
            offset += size;

            // A bitmap counts as raw pixel data only when width, height and stride are all
            // non-zero. Otherwise the rest of the buffer is treated as compressed image data.
            isRawBitmap = width != 0 && height != 0 && stride != 0;
            offset += EmfPlayerBase.SizeOfInt32;

            if (isRawBitmap)
            {
                // The height is checked against the stride, so stride times height bytes must
                // remain. For example, 10 rows at stride 40 need 400 bytes.
                CheckCount(dataBuffer, offset, height, stride);
                dataLength = stride * height;
                var pixels = new byte[dataLength];
                Array.Copy(dataBuffer, offset, pixels, 0, dataLength);

                var bitmap = new Bitmap(width, height, pixelFormat);
                BitmapData bitmapData = bitmap.LockBits(new Rectangle(0, 0, width, height),
                    ImageLockMode.ReadWrite, pixelFormat);

                try
                {
                    // Each row copies only the smaller of the source stride and the locked
                    // bitmap's stride, so padding that differs between the two cannot spill into
                    // the next row.
                    int rowLength = Math.Min(stride, Math.Abs(bitmapData.Stride));

                    for (int row = 0; row < height; row++)
                    {
                        var rowStart = new IntPtr(bitmapData.Scan0.ToInt64() + (long)row * bitmapData.Stride);
                        Marshal.Copy(pixels, row * stride, rowStart, rowLength);
                    }
                }
                finally
                {
                    bitmap.UnlockBits(bitmapData);
                }

                image = bitmap;
                pixels = null;
            }
            else
            {
                dataLength = dataBuffer.Length - offset;
            }
        }
        else if (format == ObjectImageFormat.Metafile)
        {
            offset += EmfPlayerBase.SizeOfInt32;
            dataLength = BitConverter.ToInt32(dataBuffer, offset);
            offset += EmfPlayerBase.SizeOfInt32;
        }

        if (!isRawBitmap)
        {
            // The stream wraps the record buffer without copying it. It is not disposed here
            // because GDI+ needs the stream to stay open for the whole life of an image loaded
            // from it.
            var stream = new MemoryStream(dataBuffer, offset, dataLength);
            image = Image.FromStream(stream);
        }

        return image;
    }

    /// <summary>
    /// Reads a path object: a skipped version field, the point count, the path flags, the points,
    /// one type byte per point, and then padding. A count of zero or less gives an empty path,
    /// still set to the fill mode from the flags.
    /// </summary>
    private GraphicsPath GetGraphicsPath(byte[] dataBuffer, ref int offset)
    {
        if (dataBuffer == null)
        {
            throw new ArgumentNullException("dataBuffer is null");
        }

        offset = offset + EmfPlayerBase.SizeOfInt32;

        GraphicsPath graphicsPath = null;

        int count = BitConverter.ToInt32(dataBuffer, offset);
        offset = offset + EmfPlayerBase.SizeOfInt32;

        int flags = BitConverter.ToInt32(dataBuffer, offset);
        offset = offset + EmfPlayerBase.SizeOfInt32;
        var fillMode = GetFillMode(flags);

        if (count > 0)
        {
            PointF[] points = GetPoints(dataBuffer, ref offset, count, FlagsFormatMask(flags));

            var types = new byte[count];

            Array.Copy(dataBuffer, offset, types, 0, count);

            graphicsPath = new GraphicsPath(points, types);

            offset += count;

            // The type bytes are padded to a multiple of four bytes. For example, 5 points take 5
            // type bytes and 3 padding bytes.
            int alignDelta = count % 4;

            if (alignDelta > 0)
            {
                offset += (4 - alignDelta);
            }
        }
        else
        {
            graphicsPath = new GraphicsPath();
        }

        graphicsPath.FillMode = fillMode;

        return graphicsPath;
    }

    /// <summary>
    /// Reads a region tree stored as a list of combine modes followed by the region nodes. The
    /// first node is the starting region, and each later node is combined into it with its mode.
    /// </summary>
    private Region GetRegion(byte[] dataBuffer, ref int offset)
    {
        Region outRegion = null;
        int size = EmfPlayerBase.SizeOfInt32;

        if (dataBuffer == null)
        {
            throw new ArgumentNullException("dataBuffer is null");
        }

        offset += EmfPlayerBase.SizeOfInt32;
        int length = BitConverter.ToInt32(dataBuffer, offset);
        offset += size;

        // The count read here is halved to give the number of combine modes. For example, a value
        // of 4 means two modes.
        length /= 2;

        CheckCount(dataBuffer, offset, length, size);
        var combineModes = new CombineMode[length];

        for (int i = 0; i < length; i++)
        {
            var mode = (CombineMode)BitConverter.ToInt32(dataBuffer, offset);
            offset += size;
            // The modes are stored in reverse, so the last mode read is used with the first node
            // after the starting region.
            combineModes[combineModes.Length - 1 - i] = mode;
        }

        outRegion = GetRegionNode(dataBuffer, ref offset, size);

        // When the buffer ends before a later node, the region built so far is returned.
        if (offset >= dataBuffer.Length || combineModes.Length <= 0)
        {
            return outRegion;
        }

        for (int idx = 0; idx < combineModes.Length; idx++)
        {
            if (offset >= dataBuffer.Length)
            {
                break;
            }

            CombineMode combineMode = combineModes[idx];
            Region region = GetRegionNode(dataBuffer, ref offset, size);
            outRegion = CombineRegions(outRegion, region, combineMode);
        }

        return outRegion;
    }

    /// <summary>
    /// Reads one region node after its Int32 init state: a rectangle in the given coordinate width,
    /// a path, an empty region, or an infinite region. Any other state, or a path that cannot be
    /// read, returns null.
    /// </summary>
    private Region GetRegionNode(byte[] dataBuffer, ref int offset, int size)
    {
        if (dataBuffer == null)
        {
            throw new ArgumentNullException(PdfNamedAction.b("", 13));
        }

        Region region = null;
        var initState = (ObjectRegionInitState)BitConverter.ToInt32(dataBuffer, offset);
        offset += EmfPlayerBase.SizeOfInt32;

        switch (initState)
        {
            case ObjectRegionInitState.Rectangle:
            {
                RectangleF rect = GetRect(dataBuffer, ref offset, size);
                region = new Region(rect);
                break;
            }
            case ObjectRegionInitState.GraphpicsPath:
            {
                GraphicsPath path = GetRegionPath(dataBuffer, ref offset, size);

                if (path != null)
                {
                    region = new Region(path);
                }

                break;
            }
            case ObjectRegionInitState.Empty:
            {
                region = new Region(RectangleF.Empty);
                region.MakeEmpty();
                break;
            }
            case ObjectRegionInitState.Infinity:
            {
                region = new Region();
                region.MakeInfinite();
                break;
            }
        }

        return region;
    }

    /// <summary>
    /// Skips the 4-byte field before the embedded path and then reads it as a path object.
    /// </summary>
    private GraphicsPath GetRegionPath(byte[] dataBuffer, ref int offset, int size)
    {
        if (dataBuffer == null)
        {
            throw new ArgumentNullException(PdfNamedAction.b("", 10));
        }

        offset += EmfPlayerBase.SizeOfInt32;

        return GetGraphicsPath(dataBuffer, ref offset);
    }

    /// <summary>
    /// Replace returns a clone of the new region and leaves the target as it was. Intersect, Union,
    /// Xor, Exclude and Complement change the target in place. Any other mode leaves the target
    /// unchanged.
    /// </summary>
    private Region CombineRegions(Region target, Region region, CombineMode combineMode)
    {
        if (target == null)
        {
            throw new ArgumentNullException(PdfNamedAction.b("", 15));
        }

        if (region == null)
        {
            throw new ArgumentNullException("region is null");
        }

        switch (combineMode)
        {
            case CombineMode.Replace:
            {
                target = region.Clone();
                break;
            }

            case CombineMode.Intersect:
            {
                target.Intersect(region);
                break;
            }

            case CombineMode.Union:
            {
                target.Union(region);
                break;
            }

            case CombineMode.Xor:
            {
                target.Xor(region);
                break;
            }

            case CombineMode.Exclude:
            {
                target.Exclude(region);
                break;
            }

            case CombineMode.Complement:
            {
                target.Complement(region);
                break;
            }
        }

        return target;
    }

    /// <summary>
    /// Reads a font object. The layout is a skipped version field, the em size, its unit, the style
    /// bits, a skipped field, the family name length in characters, and the UTF-16 name.
    /// </summary>
    private Font GetFont(byte[] dataBuffer, ref int offset)
    {
        if (dataBuffer == null)
        {
            throw new ArgumentNullException("dataBuffer is null");
        }

        offset += EmfPlayerBase.SizeOfInt32;

        var FontEmSize = GetSingle(dataBuffer, offset, EmfPlayerBase.SizeOfSingle);

        offset += EmfPlayerBase.SizeOfSingle;

        // The em size is divided by the current page scale, so the page scale is not applied to
        // the text a second time. For example, size 24 at page scale 2 gives 12.
        FontEmSize /= GetCanvas().GetPageScale();

        var sizeUnit = BitConverter.ToInt32(dataBuffer, offset);

        offset += EmfPlayerBase.SizeOfInt32;
        var unit = (GraphicsUnit)sizeUnit;

        int code = BitConverter.ToInt32(dataBuffer, offset);
        offset += EmfPlayerBase.SizeOfInt32;

        var fontStyle = (FontStyle)code;

        offset += EmfPlayerBase.SizeOfInt32;

        int familyNameLen = BitConverter.ToInt32(dataBuffer, offset);

        offset += EmfPlayerBase.SizeOfInt32;

        int length = familyNameLen * 2;
        char[] fontFamily = System.Text.Encoding.Unicode.GetChars(dataBuffer, offset, length);

        offset += length;

        string bFontFamily = new string(fontFamily);

        var Font = new Font(bFontFamily, FontEmSize, fontStyle, unit);

        return Font;
    }

    /// <summary>
    /// Reads a string format. The layout is version, format flags, a skipped language field,
    /// alignment, line alignment, digit substitution and its language, first tab offset, hotkey
    /// prefix, 12 skipped bytes, trimming, tab stop count, range count, the tab stops, then the
    /// ranges.
    /// </summary>
    private StringFormat GetStringformat(byte[] dataBuffer, ref int offset)
    {
        StringFormat stringFormat = null;

        if (dataBuffer == null)
        {
            throw new ArgumentNullException("dataBuffer is null");
        }

        offset += EmfPlayerBase.SizeOfInt32;

        int formatFlags = BitConverter.ToInt32(dataBuffer, offset);

        offset += EmfPlayerBase.SizeOfInt32;

        stringFormat = new StringFormat((StringFormatFlags)formatFlags);

        offset += EmfPlayerBase.SizeOfInt32;

        int stringAlignment = BitConverter.ToInt32(dataBuffer, offset);

        offset += EmfPlayerBase.SizeOfInt32;

        stringFormat.Alignment = (StringAlignment)stringAlignment;

        stringAlignment = BitConverter.ToInt32(dataBuffer, offset);

        offset += EmfPlayerBase.SizeOfInt32;

        stringFormat.LineAlignment = (StringAlignment)stringAlignment;

        int stringDigitSubstitute = BitConverter.ToInt32(dataBuffer, offset);

        offset += EmfPlayerBase.SizeOfInt32;

        // Only the low 16 bits of this field are used as the language for digit substitution.
        int language = BitConverter.ToInt32(dataBuffer, offset) & 0xFFFF;

        offset += EmfPlayerBase.SizeOfInt32;

        stringFormat.SetDigitSubstitution(language, (StringDigitSubstitute)stringDigitSubstitute);

        var tabStop = BitConverter.ToSingle(dataBuffer, offset);
        offset += EmfPlayerBase.SizeOfSingle;

        int hotkeyPrefix = BitConverter.ToInt32(dataBuffer, offset);
        offset += EmfPlayerBase.SizeOfInt32;

        stringFormat.HotkeyPrefix = (HotkeyPrefix)hotkeyPrefix;

        const int sizeNullFix = 12;

        offset += sizeNullFix;

        int stringTrimming = BitConverter.ToInt32(dataBuffer, offset);
        offset += EmfPlayerBase.SizeOfInt32;

        stringFormat.Trimming = (StringTrimming)stringTrimming;

        var tabStopsCount = BitConverter.ToInt32(dataBuffer, offset);
        offset += EmfPlayerBase.SizeOfInt32;


        var characterRangeMinCount = BitConverter.ToInt32(dataBuffer, offset);
        offset += EmfPlayerBase.SizeOfInt32;

        if (tabStopsCount > 0)
        {
            CheckCount(dataBuffer, offset, tabStopsCount, EmfPlayerBase.SizeOfSingle);
            var tabStops = new float[tabStopsCount];

            for (int i = 0; i < tabStopsCount; i++)
            {
                tabStops[i] = BitConverter.ToSingle(dataBuffer, offset);
                offset += EmfPlayerBase.SizeOfSingle;
            }

            // The first tab offset read earlier is passed together with the tab stop array.
            stringFormat.SetTabStops(tabStop, tabStops);
        }

        if (characterRangeMinCount > 0)
        {
            CheckCount(dataBuffer, offset, characterRangeMinCount, EmfPlayerBase.SizeOfInt32 * 2);
            var rangeList = new CharacterRange[characterRangeMinCount];

            for (int k = 0; k < characterRangeMinCount; k++)
            {
                int rangeFrom = BitConverter.ToInt32(dataBuffer, offset);
                offset += EmfPlayerBase.SizeOfInt32;

                int rangeTo = BitConverter.ToInt32(dataBuffer, offset);
                offset += EmfPlayerBase.SizeOfInt32;

                // Ranges are stored as start and end but GDI+ needs start and length. For example,
                // 3 and 8 give CharacterRange(3, 5).
                rangeList[k] = new CharacterRange(rangeFrom, rangeTo - rangeFrom);
            }

            stringFormat.SetMeasurableCharacterRanges(rangeList);
        }

        return stringFormat;
    }

    /// <summary>
    /// Skips the version field, reads the brush type, and hands the remaining bytes to the matching
    /// reader. An unknown type returns null.
    /// </summary>
    private Brush ReadBrushObject(byte[] dataBuffer, ref int offset)
    {
        offset += EmfPlayerBase.SizeOfInt32;
        var brushType = (BrushType)BitConverter.ToInt32(dataBuffer, offset);
        offset += EmfPlayerBase.SizeOfInt32;

        Brush brush = null;

        switch (brushType)
        {
            case BrushType.SolidBrush:
            {
                Color color = GetColor(dataBuffer, ref offset);
                brush = new SolidBrush(color);
                break;
            }
            case BrushType.HatchBrush:
            {
                brush = ReadHatchBrush(dataBuffer, ref offset);
                break;
            }
            case BrushType.TextureBrush:
            {
                brush = ReadTextureBrush(dataBuffer, ref offset);
                break;
            }
            case BrushType.PathGradientBrush:
            {
                brush = ReadPathGradientBrush(dataBuffer, ref offset);
                break;
            }
            case BrushType.LienarGradientBrush:
            {
                brush = ReadLinearGradientBrush(dataBuffer, ref offset);
                break;
            }
        }

        return brush;
    }

    /// <summary>
    /// A hatch brush is its style followed by a foreground and a background colour.
    /// </summary>
    private Brush ReadHatchBrush(byte[] dataBuffer, ref int offset)
    {
        if (dataBuffer == null)
        {
            throw new ArgumentNullException(PdfNamedAction.b("", 15));
        }

        var hatchStyle = (HatchStyle)BitConverter.ToInt32(dataBuffer, offset);
        offset += EmfPlayerBase.SizeOfInt32;

        Color foreColor = GetColor(dataBuffer, ref offset);
        Color backColor = GetColor(dataBuffer, ref offset);

        return new HatchBrush(hatchStyle, foreColor, backColor);
    }

    /// <summary>
    /// Reads a linear gradient brush. The layout is flags, wrap mode, float rectangle and four
    /// colours, of which only the first two set the gradient. Optional parts then follow in a fixed
    /// order, each present only when its flag bit is set.
    /// </summary>
    private Brush ReadLinearGradientBrush(byte[] dataBuffer, ref int offset)
    {
        if (dataBuffer == null)
        {
            throw new ArgumentNullException(PdfNamedAction.b("", 7));
        }

        int colorCount = 4;
        GradientBrushFlags brushFlags = ReadGradientFlags(dataBuffer, ref offset);
        WrapMode wrapMode = ReadWrapMode(dataBuffer, ref offset);
        int size = EmfPlayerBase.SizeOfSingle;
        RectangleF rect = GetRect(dataBuffer, ref offset, size);

        var colors = new Color[colorCount];

        for (int i = 0; i < colorCount; i++)
        {
            colors[i] = GetColor(dataBuffer, ref offset);
        }

        // The angle is always 0 here; a transform read below can still turn the gradient.
        var brush = new LinearGradientBrush(rect, colors[0], colors[1], 0f);
        brush.Blend = new Blend();
        brush.WrapMode = wrapMode;

        // Flag bit 2 adds a transform matrix, bit 8 adds a blend, and bit 4 adds interpolation
        // colours, which are read only while bytes remain. Bit 128 switches on gamma correction.
        if (((int)brushFlags & 2) > 0)
        {
            brush.Transform = GetMatrix(dataBuffer, ref offset, size);
        }

        if (((int)brushFlags & 8) > 0)
        {
            float[] positions;
            float[] factors;
            offset = ReadBlend(dataBuffer, offset, EmfPlayerBase.SizeOfSingle, out positions, out factors);

            var blend = new Blend();
            blend.Factors = factors;
            blend.Positions = positions;
            brush.Blend = blend;
        }

        if (((int)brushFlags & 4) > 0 && offset < dataBuffer.Length)
        {
            brush.InterpolationColors = ReadColorBlend(dataBuffer, ref offset, EmfPlayerBase.SizeOfSingle);
        }

        brush.GammaCorrection = ((int)brushFlags & 128) > 0;
        return brush;
    }

    /// <summary>
    /// Reads a path gradient brush. The layout is flags, wrap mode, centre colour, centre point, a
    /// count of surround colours, a skipped field and the boundary path, followed by the optional
    /// matrix, blend, colour blend and focus scales selected by the flags.
    /// </summary>
    private Brush ReadPathGradientBrush(byte[] dataBuffer, ref int offset)
    {
        if (dataBuffer == null)
        {
            throw new ArgumentNullException(PdfNamedAction.b("", 14));
        }

        GradientBrushFlags brushFlags = ReadGradientFlags(dataBuffer, ref offset);
        WrapMode wrapMode = ReadWrapMode(dataBuffer, ref offset);
        Color centerColor = GetColor(dataBuffer, ref offset);
        PointF centerPoint = GetPoint(dataBuffer, ref offset, EmfPlayerBase.SizeOfSingle);

        int colorCount = BitConverter.ToInt32(dataBuffer, offset);
        offset += EmfPlayerBase.SizeOfInt32;

        CheckCount(dataBuffer, offset, colorCount, 4);
        var surroundColors = new Color[colorCount];

        for (int i = 0; i < colorCount; i++)
        {
            surroundColors[i] = GetColor(dataBuffer, ref offset);
        }

        offset += EmfPlayerBase.SizeOfInt32;
        GraphicsPath path = GetGraphicsPath(dataBuffer, ref offset);

        // The brush is built only from the boundary path's points, so the point types and fill
        // mode of that path are not used.
        var brush = new PathGradientBrush(path.PathPoints, wrapMode);
        brush.CenterColor = centerColor;
        brush.CenterPoint = centerPoint;
        brush.SurroundColors = surroundColors;
        brush.Blend = new Blend();

        if ((brushFlags & GradientBrushFlags.Matrix) != 0)
        {
            brush.Transform = GetMatrix(dataBuffer, ref offset, EmfPlayerBase.SizeOfSingle);
        }

        if ((brushFlags & GradientBrushFlags.Blend) != 0)
        {
            float[] positions;
            float[] factors;
            offset = ReadBlend(dataBuffer, offset, EmfPlayerBase.SizeOfSingle, out positions, out factors);

            var blend = new Blend();
            blend.Factors = factors;
            blend.Positions = positions;
            brush.Blend = blend;
        }

        if ((brushFlags & GradientBrushFlags.ColorBlend) != 0)
        {
            brush.InterpolationColors = ReadColorBlend(dataBuffer, ref offset, EmfPlayerBase.SizeOfSingle);
        }

        if ((brushFlags & GradientBrushFlags.FocusScales) != 0)
        {
            offset += EmfPlayerBase.SizeOfInt32;
            brush.FocusScales = GetPoint(dataBuffer, ref offset, EmfPlayerBase.SizeOfSingle);
        }

        return brush;
    }

    /// <summary>
    /// Reads a texture brush: flags, wrap mode, an optional matrix when bit 2 is set, then an
    /// embedded image in the same layout ReadImage reads.
    /// </summary>
    private Brush ReadTextureBrush(byte[] dataBuffer, ref int offset)
    {
        int brushFlags = BitConverter.ToInt32(dataBuffer, offset);
        offset += EmfPlayerBase.SizeOfInt32;

        bool hasMatrix = (brushFlags & 2) != 0;
        WrapMode wrapMode = ReadWrapMode(dataBuffer, ref offset);
        Matrix matrix = null;

        if (hasMatrix)
        {
            matrix = GetMatrix(dataBuffer, ref offset, EmfPlayerBase.SizeOfSingle);
        }

        Image image = ReadImage(dataBuffer, ref offset);
        var brush = new TextureBrush(image, wrapMode);

        if (hasMatrix)
        {
            brush.Transform = matrix;
        }

        return brush;
    }

    private WrapMode ReadWrapMode(byte[] dataBuffer, ref int offset)
    {
        int value = BitConverter.ToInt32(dataBuffer, offset);
        offset += EmfPlayerBase.SizeOfInt32;
        return (WrapMode)value;
    }

    private GradientBrushFlags ReadGradientFlags(byte[] dataBuffer, ref int offset)
    {
        int value = BitConverter.ToInt32(dataBuffer, offset);
        offset += EmfPlayerBase.SizeOfInt32;
        return (GradientBrushFlags)value;
    }

    /// <summary>
    /// Reads a blend as an Int32 count, then that many positions, then that many factors. It
    /// returns the new offset instead of updating it by reference.
    /// </summary>
    private int ReadBlend(byte[] dataBuffer, int offset, int size, out float[] positions, out float[] factors)
    {
        int position = offset;
        int count = BitConverter.ToInt32(dataBuffer, position);
        position += EmfPlayerBase.SizeOfInt32;

        CheckCount(dataBuffer, position, count, size * 2);
        positions = new float[count];
        factors = new float[count];

        for (int i = 0; i < count; i++)
        {
            positions[i] = GetSingle(dataBuffer, position, size);
            position += size;
        }

        for (int i = 0; i < count; i++)
        {
            factors[i] = GetSingle(dataBuffer, position, size);
            position += size;
        }

        // The positions are sorted and each factor moves with its position. For example, positions
        // [1, 0, 0.5] with factors [a, b, c] become [0, 0.5, 1] and [b, c, a].
        Array.Sort<float, float>(positions, factors);
        return position;
    }

    /// <summary>
    /// Reads an Int32 count, then that many positions, then that many 4-byte colours, which is why
    /// the count check allows size + 4 bytes per entry. The pairs are sorted by position.
    /// </summary>
    private ColorBlend ReadColorBlend(byte[] dataBuffer, ref int offset, int size)
    {
        int count = BitConverter.ToInt32(dataBuffer, offset);
        offset += EmfPlayerBase.SizeOfInt32;

        CheckCount(dataBuffer, offset, count, size + 4);
        var positions = new float[count];

        for (int i = 0; i < count; i++)
        {
            positions[i] = GetSingle(dataBuffer, offset, size);
            offset += size;
        }

        var colors = new Color[count];

        for (int i = 0; i < count; i++)
        {
            colors[i] = GetColor(dataBuffer, ref offset);
        }

        var colorBlend = new ColorBlend(count);
        Array.Sort<float, Color>(positions, colors);
        colorBlend.Positions = positions;
        colorBlend.Colors = colors;
        return colorBlend;
    }

    /// <summary>
    /// Reads an Int32 count followed by that many values of the given width, checking the count
    /// against the remaining bytes before allocating.
    /// </summary>
    private float[] ReadFloats(byte[] dataBuffer, ref int offset, int size)
    {
        if (dataBuffer == null)
        {
            throw new ArgumentNullException(PdfNamedAction.b("", 6));
        }

        int count = BitConverter.ToInt32(dataBuffer, offset);
        offset += EmfPlayerBase.SizeOfInt32;

        CheckCount(dataBuffer, offset, count, size);
        var values = new float[count];

        for (int i = 0; i < count; i++)
        {
            values[i] = GetSingle(dataBuffer, offset, size);
            offset += size;
        }

        return values;
    }

    /// <summary>
    /// Throws when a count is negative, when the offset lies outside the buffer, or when count x
    /// itemSize exceeds the bytes that remain. The product is computed as a long so that a large
    /// count cannot overflow and pass. For example, a 40-byte buffer at offset 8 fits 4 items of 8
    /// bytes but not 5.
    /// </summary>
    private void CheckCount(byte[] dataBuffer, int offset, int count, int itemSize)
    {
        if (count < 0 || offset < 0 || offset > dataBuffer.Length ||
            (long)count * itemSize > dataBuffer.Length - offset)
        {
            throw new ArgumentOutOfRangeException("count");
        }
    }

    /// <summary>
    /// Each point takes two coordinates of the given width. For example, 16-bit coordinates need 4
    /// bytes per point.
    /// </summary>
    private PointF[] GetPoints(byte[] dataBuffer, ref int offset, int count, int size)
    {
        CheckCount(dataBuffer, offset, count, size * 2);
        var points = new PointF[count];

        for (int i = 0; i < count; i++)
        {
            points[i] = GetPoint(dataBuffer, ref offset, size);
        }

        return points;
    }

    /// <summary>
    /// Reads x and then y, moving the offset by one coordinate width after each.
    /// </summary>
    private PointF GetPoint(byte[] dataBuffer, ref int offset, int size)
    {
        float x = GetSingle(dataBuffer, offset, size);
        offset += size;
        float y = GetSingle(dataBuffer, offset, size);
        offset += size;
        return new PointF(x, y);
    }

    /// <summary>
    /// Reads x, y, width and height in that order, each one coordinate width long.
    /// </summary>
    private RectangleF GetRect(byte[] dataBuffer, ref int offset, int size)
    {
        if (dataBuffer == null)
        {
            throw new ArgumentNullException(PdfNamedAction.b("", 15));
        }

        float x = GetSingle(dataBuffer, offset, size);
        offset += size;
        float y = GetSingle(dataBuffer, offset, size);
        offset += size;
        float width = GetSingle(dataBuffer, offset, size);
        offset += size;
        float height = GetSingle(dataBuffer, offset, size);
        offset += size;

        return new RectangleF(x, y, width, height);
    }

    /// <summary>
    /// Reads the Int32 at the offset without moving it, despite the ref parameter.
    /// </summary>
    private int PeekInt32(byte[] dataBuffer, ref int offset)
    {
        return BitConverter.ToInt32(dataBuffer, offset);
    }

    /// <summary>
    /// Colours are stored as blue, green, red, alpha bytes. For example, 10 20 30 FF (hex) gives
    /// alpha 255, red 0x30, green 0x20 and blue 0x10.
    /// </summary>
    private Color GetColor(byte[] dataBuffer, ref int offset)
    {
        if (dataBuffer == null)
        {
            throw new ArgumentNullException(PdfNamedAction.b("", 18));
        }

        byte blue = dataBuffer[offset];
        offset += 1;
        byte green = dataBuffer[offset];
        offset += 1;
        byte red = dataBuffer[offset];
        offset += 1;
        byte alpha = dataBuffer[offset];
        offset += 1;

        return Color.FromArgb(alpha, red, green, blue);
    }

    /// <summary>
    /// Reads six elements in the order the Matrix constructor takes them: m11, m12, m21, m22, dx,
    /// dy.
    /// </summary>
    private Matrix GetMatrix(byte[] dataBuffer, ref int offset, int size)
    {
        if (dataBuffer == null)
        {
            throw new ArgumentNullException(PdfNamedAction.b("", 19));
        }

        var elements = new float[6];

        for (int i = 0; i < elements.Length; i++)
        {
            elements[i] = GetSingle(dataBuffer, offset, size);
            offset += size;
        }

        return new Matrix(elements[0], elements[1], elements[2], elements[3], elements[4], elements[5]);
    }

    /// <summary>
    /// When bit 0x8000 of the flags is set the record holds an inline colour, from which a new
    /// solid brush is made. Otherwise it holds a 4-byte brush id, and the brush is looked up in the
    /// object table.
    /// </summary>
    private Brush GetBrush(byte[] dataBuffer, ref int offset, int FlagsFormat)
    {
        Brush Brush = null;

        if (IsARGB64ColorTable(FlagsFormat))
        {
            Color Color = GetColor(dataBuffer, ref offset);
            Brush = new SolidBrush(Color);
        }
        else
        {
            int brushID = BitConverter.ToInt32(dataBuffer, offset);
            offset += EmfPlayerBase.SizeOfInt32;

            Brush = Objects.GetBrush(brushID);
        }

        return Brush;
    }

    /// <summary>
    /// Same as the other GetBrush overload, and also reports whether a new brush was created, so
    /// the caller can dispose it without disposing a brush owned by the table.
    /// </summary>
    private Brush GetBrush(byte[] dataBuffer, ref int offset, int FlagsFormat, out bool isSolidFill)
    {
        Brush Brush = null;

        if (IsARGB64ColorTable(FlagsFormat))
        {
            Color Color = GetColor(dataBuffer, ref offset);
            Brush = new SolidBrush(Color);
            isSolidFill = true;
        }
        else
        {
            int brushID = BitConverter.ToInt32(dataBuffer, offset);
            offset += EmfPlayerBase.SizeOfInt32;

            Brush = Objects.GetBrush(brushID);
            isSolidFill = false;
        }

        return Brush;
    }

    /// <summary>
    /// Reads an integer rectangle as four Int32 values: x, y, width, height.
    /// </summary>
    private Rectangle GetRectangle(byte[] dataBuffer, ref int offset)
    {
        int size = EmfPlayerBase.SizeOfInt32;
        int x = BitConverter.ToInt32(dataBuffer, offset);
        offset += size;

        int y = BitConverter.ToInt32(dataBuffer, offset);
        offset += size;

        int width = BitConverter.ToInt32(dataBuffer, offset);
        offset += size;

        int height = BitConverter.ToInt32(dataBuffer, offset);
        offset += size;

        var rf = new Rectangle(x, y, width, height);

        return rf;
    }

    /// <summary>
    /// Only NaN values are rejected; infinite values, negative sizes and zero sizes all pass.
    /// </summary>
    private bool IsValidRect(RectangleF rect)
    {
        return !float.IsNaN(rect.X) && !float.IsNaN(rect.Y) && !float.IsNaN(rect.Width) &&
               !float.IsNaN(rect.Height);
    }

    /// <summary>
    /// Re-encodes bitmaps that are not PNG at quality 100 with the image encoder whose MIME type
    /// matches a specific value. It returns null for non-bitmaps, for PNG, when no such encoder
    /// exists, or when saving fails. The caller owns the returned stream.
    /// </summary>
    private MemoryStream GetImageStream(Image image)
    {
        if (image == null || !(image is Bitmap) || image.RawFormat.Equals(ImageFormat.Png))
        {
            return null;
        }

        var stream = new MemoryStream();
        var qualityParameter = new EncoderParameter(Encoder.Quality, (byte)100);
        var encoderParameters = new EncoderParameters(1);
        encoderParameters.Param[0] = qualityParameter;
        ImageCodecInfo codec = null;

        foreach (ImageCodecInfo encoder in ImageCodecInfo.GetImageEncoders())
        {
            if (encoder.MimeType == PdfNamedAction.b("", 17))
            {
                codec = encoder;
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
                image.Save(stream, codec, encoderParameters);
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
            qualityParameter = null;
            codec = null;
        }

        return stream;
    }

    /// <summary>
    /// Returns true as soon as any character falls in the Devanagari block, U+0900 to U+097F.
    /// </summary>
    private bool HasDevanagariText(string text)
    {
        foreach (char ch in text)
        {
            if (ch >= 0x0900 && ch <= 0x097F)
            {
                return true;
            }
        }

        return false;
    }

    #endregion


    /// <summary>
    /// Tests bit 0x8000 of the flags, which GetBrush uses to tell an inline colour from a brush id.
    /// </summary>
    private bool IsARGB64ColorTable(int value)
    {
        bool num;

        num = (value & 0x8000) > 0;

        return num;
    }
}

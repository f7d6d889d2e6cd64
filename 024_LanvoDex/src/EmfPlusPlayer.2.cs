/*
 * Plays back the records of an EMF+ stream. It checks a leading length and signature, then reads
 * one record header at a time through the device context, dispatches on the record type, and turns
 * each record into state changes or content that the page renderer collects. Readers, stores, the
 * object factory and the renderer are all reached through the ActionCollector passed to the
 * constructor. Each Play method therefore reads its record body from the shared record reader,
 * whose position must be at that record's data when it runs. Most fill records pass the shared
 * PlayerState with a pen ID of int.MaxValue, while most outline records pass a real pen ID and a
 * null state.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Text;

using LanvoDex.General.Paper.Drawing;
using System.Drawing;
using System.Drawing.Drawing2D;
using LanvoDex.General.Paper.Drawing.Rendering.Metafiles.Player;

/// <summary>
/// The player owns no drawing logic of its own. It decodes record fields in the order they appear
/// and hands them to collaborators obtained from the collector on every call, so it keeps only the
/// stream bounds and the GetDC flag.
/// </summary>
internal class EmfPlusPlayer : IDisposable
{
    /// <summary>
    /// Shared PlayerState built over the same collector. Fill, string and driver-string handlers
    /// call aqhn on it before passing it to the object factory.
    /// </summary>
    private readonly PlayerState state;
    /// <summary>
    /// Handles EmfPlusObject records; it is built over the same collector, so objects it reads go
    /// into the collector's shared stores.
    /// </summary>
    private readonly EmfPlusObjectReader objectReader;
    private readonly ActionCollector collector;

    /// <summary>
    /// Length value read in ReadSignature; it is only used there to compute recordEnd.
    /// </summary>
    private long recordSize;
    /// <summary>
    /// Absolute stream position where EMF+ playback stops, clamped to the stream length; Play loops
    /// while the position is below it.
    /// </summary>
    private int recordEnd;
    private bool getDcPending;
    /// <summary>
    /// Base stream of the record reader, captured in ReadSignature. It stays null if the signature
    /// check fails, and Play returns before using it in that case.
    /// </summary>
    private Stream stream;

    /// <summary>
    /// The collector is stored before the state and object reader are built, because both are
    /// constructed over it.
    /// </summary>
    public EmfPlusPlayer(ActionCollector device)
    {
        collector = device;
        state = new PlayerState(collector);
        objectReader = new EmfPlusObjectReader(collector);
    }

    /// <summary>
    /// The stream is only assigned after a successful signature check, so Dispose closes it only
    /// when playback got past the signature. That stream is the record reader's BaseStream, so
    /// disposing the player also disposes the reader's underlying stream.
    /// </summary>
    public void Dispose()
    {
        if (this.stream != null)
        {
            this.stream.Dispose();
        }
        GC.Collect();
    }

    /// <summary>
    /// True once an EmfPlusGetDC record has been played; Play resets it to false when it starts, so
    /// the flag reflects only the most recent Play call.
    /// </summary>
    public bool IsGetDcPending()
    {
        return this.getDcPending;
    }

    /// <summary>
    /// The EMF record that supplies the current header, record type, data size and payload flags;
    /// each record handler reads its flags from here and its body from GetRecordReader.
    /// </summary>
    public EmfRecord GetDeviceContext()
    {
        return this.collector.ahgr();
    }

    public MetafileReader GetRecordReader()
    {
        return this.collector.ahgs();
    }

    protected MetafilePathParser GetPointReader()
    {
        return this.collector.ahgu();
    }

    private PageRenderer GetPageRenderer()
    {
        return this.collector.ahgq();
    }

    private ObjectFactory GetObjectFactory()
    {
        return this.collector.ahgn();
    }

    private ItemStore GetItemStore()
    {
        return this.collector.ahgt();
    }

    /// <summary>
    /// Runs the record loop: ReadHeader, then PlayRecord, then SkipToEnd, so that a handler that
    /// reads fewer bytes than the record holds, or returns early, still leaves the stream at the
    /// next record. The loop stops without error on a bad signature, when the collector's
    /// ahgo().atbs() is set during WMF playback, on a truncated header, on a record whose data size
    /// is under 8, or at the end-of-file record.
    /// </summary>
    public void Play(MetafileReader breader, bool isWMF)
    {
        if (!this.ReadSignature())
        {
            return;
        }
        this.getDcPending = false;

        // Example: with recordEnd 104 and the position at 100, the 8-byte check below fails, since
        // 108 is greater than 104, and playback stops.
        while (this.stream.Position < this.recordEnd)
        {
            if (this.collector.ahgo().atbs() && isWMF)
            {
                return;
            }

            // If there are not at least 8 bytes left, it is a truncated
            // record
            if (this.stream.Position + 8 > this.recordEnd)
            {
                return;
            }

            // The header must be read before PlayRecord, because the record type and payload flags
            // that the handlers use come from it.
            this.GetDeviceContext().ReadHeader();

            if (this.GetDeviceContext().DataSize() < 8)
            {
                return;
            }

            if (!this.PlayRecord())
            {
                return;
            }

            // Not reached after EmfPlusEndOfFile, because PlayRecord returns false and Play
            // returns first.
            this.GetDeviceContext().SkipToEnd();
        }
    }

    /// <summary>
    /// Reads two Int32 values: a length, which must be at least 4, and a signature that must equal
    /// the fixed constant. On any mismatch it returns false before the stream field is set, and
    /// Play does nothing.
    /// </summary>
    private bool ReadSignature()
    {
        int len = this.GetRecordReader().ReadInt32();
        if (len < 4)
        {
            return false;
        }
        const int metafileSignatureRecordType = 726027589;
        int recordDataSignature = this.GetRecordReader().ReadInt32();
        if (metafileSignatureRecordType != recordDataSignature)
        {
            return false;
        }
        this.recordSize = len;
        this.stream = this.GetRecordReader().BaseStream;
        // The end is measured from the position after the signature. Example: with the position at
        // 8 and len 100, recordEnd is 8 + 100 - 4 = 104.
        this.recordEnd = (int)(this.stream.Position + this.recordSize - 4); // subtract off record identifier

        // Sanity check, make sure the record end is not farther out than the end of stream.
        if (this.recordEnd > this.stream.Length)
        {
            this.recordEnd = (int)this.stream.Length;
        }
        return true;
    }

    /// <summary>
    /// Returns false only for EmfPlusEndOfFile, which ends playback. Every other record returns
    /// true, including the listed types that are deliberately ignored and unknown types, which are
    /// reported to the collector through ahgm.
    /// </summary>
    private bool PlayRecord()
    {
        GdiEmfPlusRecordType recordType = this.GetDeviceContext().RecordType();
        switch (recordType)
        {
            case GdiEmfPlusRecordType.EmfPlusHeader:
            {
                this.PlayHeader();
                break;
            }
            case GdiEmfPlusRecordType.EmfPlusEndOfFile:
            {
                return false;
            }
            case GdiEmfPlusRecordType.EmfPlusGetDC:
            {
                this.getDcPending = true;
                break;
            }
            case GdiEmfPlusRecordType.EmfPlusObject:
            {
                this.objectReader.ReadObject();
                break;
            }
            case GdiEmfPlusRecordType.EmfPlusClear:
            {
                this.PlayClear();
                break;
            }
            case GdiEmfPlusRecordType.EmfPlusEndContainer:
            {
                this.PlayEndContainer();
                break;
            }
            case GdiEmfPlusRecordType.EmfPlusBeginContainer:
            {
                this.PlayBeginContainer();
                break;
            }
            case GdiEmfPlusRecordType.EmfPlusBeginContainerNoParams:
            {
                this.PlayBeginContainerNoParams();
                break;
            }
            case GdiEmfPlusRecordType.EmfPlusSetPageTransform:
            {
                this.PlaySetPageTransform();
                break;
            }
            case GdiEmfPlusRecordType.EmfPlusSave:
            {
                this.PlaySave();
                break;
            }
            case GdiEmfPlusRecordType.EmfPlusRestore:
            {
                this.PlayRestore();
                break;
            }
            case GdiEmfPlusRecordType.EmfPlusResetWorldTransform:
            {
                // Passing a null matrix with GdiTransformMode.Identity resets the world transform
                // in the current renderer state without reading any record data.
                this.GetPageRenderer().CurrentState().ytt((TransformMatrix2)null, GdiTransformMode.Identity);
                break;
            }
            case GdiEmfPlusRecordType.EmfPlusRotateWorldTransform:
            {
                this.PlayRotateWorldTransform();
                break;
            }
            case GdiEmfPlusRecordType.EmfPlusScaleWorldTransform:
            {
                this.PlayScaleWorldTransform();
                break;
            }
            case GdiEmfPlusRecordType.EmfPlusTranslateWorldTransform:
            {
                this.PlayTranslateWorldTransform();
                break;
            }
            case GdiEmfPlusRecordType.EmfPlusMultiplyWorldTransform:
            {
                this.PlayMultiplyWorldTransform();
                break;
            }
            case GdiEmfPlusRecordType.EmfPlusSetWorldTransform:
            {
                this.PlaySetWorldTransform();
                break;
            }
            case GdiEmfPlusRecordType.EmfPlusResetClip:
            {
                // EmfPlusResetClip is handled by calling Finish on the page renderer; no record
                // data is read.
                this.GetPageRenderer().Finish();
                break;
            }
            case GdiEmfPlusRecordType.EmfPlusSetClipPath:
            {
                this.PlaySetClipPath();
                break;
            }
            case GdiEmfPlusRecordType.EmfPlusSetClipRegion:
            {
                this.PlaySetClipRegion();
                break;
            }
            case GdiEmfPlusRecordType.EmfPlusSetClipRect:
            {
                this.PlaySetClipRect();
                break;
            }
            case GdiEmfPlusRecordType.EmfPlusOffsetClip:
            {
                this.PlayOffsetClip();
                break;
            }
            case GdiEmfPlusRecordType.EmfPlusFillRects:
            {
                this.PlayFillRects();
                break;
            }
            case GdiEmfPlusRecordType.EmfPlusDrawRects:
            {
                this.PlayDrawRects();
                break;
            }
            case GdiEmfPlusRecordType.EmfPlusFillPolygon:
            {
                this.PlayFillPolygon();
                break;
            }
            case GdiEmfPlusRecordType.EmfPlusDrawLines:
            {
                this.PlayDrawLines();
                break;
            }
            case GdiEmfPlusRecordType.EmfPlusFillEllipse:
            {
                this.PlayFillEllipse();
                break;
            }
            case GdiEmfPlusRecordType.EmfPlusDrawEllipse:
            {
                this.PlayDrawEllipse();
                break;
            }
            case GdiEmfPlusRecordType.EmfPlusFillPie:
            {
                this.PlayFillPie();
                break;
            }
            case GdiEmfPlusRecordType.EmfPlusDrawPie:
            {
                this.PlayDrawPie();
                break;
            }
            case GdiEmfPlusRecordType.EmfPlusDrawArc:
            {
                this.PlayDrawArc();
                break;
            }
            case GdiEmfPlusRecordType.EmfPlusFillRegion:
            {
                this.PlayFillRegion();
                break;
            }
            case GdiEmfPlusRecordType.EmfPlusFillPath:
            {
                this.PlayFillPath();
                break;
            }
            case GdiEmfPlusRecordType.EmfPlusDrawPath:
            {
                this.PlayDrawPath();
                break;
            }
            case GdiEmfPlusRecordType.EmfPlusFillClosedCurve:
            {
                this.PlayFillClosedCurve();
                break;
            }
            case GdiEmfPlusRecordType.EmfPlusDrawClosedCurve:
            {
                this.PlayDrawClosedCurve();
                break;
            }
            case GdiEmfPlusRecordType.EmfPlusDrawCurve:
            {
                this.PlayDrawCurve();
                break;
            }
            case GdiEmfPlusRecordType.EmfPlusDrawBeziers:
            {
                this.PlayDrawBeziers();
                break;
            }
            case GdiEmfPlusRecordType.EmfPlusDrawImage:
            {
                this.PlayDrawImage();
                break;
            }
            case GdiEmfPlusRecordType.EmfPlusDrawImagePoints:
            {
                this.PlayDrawImagePoints();
                break;
            }
            case GdiEmfPlusRecordType.EmfPlusDrawString:
            {
                this.PlayDrawString();
                break;
            }
            case GdiEmfPlusRecordType.EmfPlusDrawDriverString:
            {
                this.PlayDrawDriverString();
                break;
            }
            case GdiEmfPlusRecordType.EmfPlusMultiFormatStart:
            case GdiEmfPlusRecordType.EmfPlusMultiFormatSection:
            case GdiEmfPlusRecordType.EmfPlusMultiFormatEnd:
            case GdiEmfPlusRecordType.EmfPlusSerializableObject:
            case GdiEmfPlusRecordType.EmfPlusSetTSGraphics:
            case GdiEmfPlusRecordType.EmfPlusSetTSClip:
            case GdiEmfPlusRecordType.EmfPlusComment:
            case GdiEmfPlusRecordType.EmfPlusSetRenderingOrigin:
            case GdiEmfPlusRecordType.EmfPlusSetAntiAliasMode:
            case GdiEmfPlusRecordType.EmfPlusSetTextRenderingHint:
            case GdiEmfPlusRecordType.EmfPlusSetTextContrast:
            case GdiEmfPlusRecordType.EmfPlusSetInterpolationMode:
            case GdiEmfPlusRecordType.EmfPlusSetPixelOffsetMode:
            case GdiEmfPlusRecordType.EmfPlusSetCompositingMode:
            case GdiEmfPlusRecordType.EmfPlusSetCompositingQuality:
            {
                break;
            }
            default:
            {
                // Record types not matched above are passed to the collector's ahgm with their
                // type, and playback continues with the next record.
                this.collector.ahgm(this.GetDeviceContext().RecordType());
                break;
            }
        }
        return true;
    }

    /// <summary>
    /// Skips two Int32 fields, then passes two UInt32 values, widened to double, to the collector's
    /// ahgw().ahfz and ahfy in that order.
    /// </summary>
    private void PlayHeader()
    {
        this.GetRecordReader().ReadInt32();
        this.GetRecordReader().ReadInt32();
        this.collector.ahgw().ahfz((double)this.GetRecordReader().ReadUInt32());
        this.collector.ahgw().ahfy((double)this.GetRecordReader().ReadUInt32());
    }

    /// <summary>
    /// EmfPlusEndContainer carries only a stack index, which is handed to PopState; matching that
    /// index to an earlier BeginContainer is left to the renderer.
    /// </summary>
    private void PlayEndContainer()
    {
        int stackIndex = this.GetRecordReader().ReadInt32();
        this.GetPageRenderer().PopState(stackIndex);
    }

    private void PlayBeginContainerNoParams()
    {
        int instack_id = this.GetRecordReader().ReadInt32();
        this.GetPageRenderer().SaveState(instack_id);
    }

    /// <summary>
    /// The field order is fixed: two rectangles come before the stack index, and all three are
    /// passed to ClipToRectangles.
    /// </summary>
    private void PlayBeginContainer()
    {
        RectangleF instacktclip = this.GetRecordReader().ReadRectangleF();
        RectangleF outstacktclip = this.GetRecordReader().ReadRectangleF();
        int stackIndex = this.GetRecordReader().ReadInt32();
        this.GetPageRenderer().ClipToRectangles(instacktclip, outstacktclip, stackIndex);
    }

    private void PlayRestore()
    {
        int stackIndex = this.GetRecordReader().ReadInt32();
        this.GetPageRenderer().RestoreState(stackIndex);
    }

    private void PlaySave()
    {
        int stackIndex = this.GetRecordReader().ReadInt32();
        this.GetPageRenderer().PushState(stackIndex);
    }

    /// <summary>
    /// The two floats are read in argument order, so the first becomes the width offset and the
    /// second the height offset of the SizeF.
    /// </summary>
    private void PlayOffsetClip()
    {
        SizeF offsets = new SizeF(this.GetRecordReader().ReadSingle(), this.GetRecordReader().ReadSingle());
        this.GetPageRenderer().TransformSize(offsets);
    }

    /// <summary>
    /// The region object index and the combine mode come from the record header payload, not the
    /// record body, so nothing is read from the stream here. The atbd(4, 7) value is cast straight
    /// to System.Drawing.Drawing2D.CombineMode, so 1 becomes Intersect and 2 becomes Union.
    /// </summary>
    private void PlaySetClipRegion()
    {
        int regionIndex = this.GetDeviceContext().Payload().atbd(8, 15);
        CombineMode combineMode = (CombineMode)this.GetDeviceContext().Payload().atbd(4, 7);
        this.GetPageRenderer().ClipToRegion(regionIndex, combineMode);
    }

    /// <summary>
    /// Same payload decoding as PlaySetClipRegion: the value from atbd(8, 15) is passed to
    /// ClipToPath as the path index, and the atbd(4, 7) value is passed as the combine mode.
    /// </summary>
    private void PlaySetClipPath()
    {
        int stackID = this.GetDeviceContext().Payload().atbd(8, 15);
        CombineMode combineMode = (CombineMode)this.GetDeviceContext().Payload().atbd(4, 7);
        this.GetPageRenderer().ClipToPath(stackID, combineMode);
    }

    /// <summary>
    /// The rectangle comes from the record body, but the combine mode still comes from the header
    /// payload.
    /// </summary>
    private void PlaySetClipRect()
    {
        RectangleF rect = this.GetRecordReader().ReadRectangleF();

        CombineMode combineMode = (CombineMode)this.GetDeviceContext().Payload().atbd(4, 7);
        this.GetPageRenderer().ClipToRect(rect, combineMode);
    }

    /// <summary>
    /// The image object ID comes from payload.atbg(). When the item store has no object for it, the
    /// handler returns before reading the body, and Play's SkipToEnd moves past the unread bytes.
    /// The destination rectangle is read in short or float form depending on the payload's atbe()
    /// flag.
    /// </summary>
    private void PlayDrawImage()
    {
        GraphicsObject extObject = this.GetGraphicsObject(this.GetDeviceContext().Payload().atbg());
        if (extObject == null)
        {
            return;
        }
        int imageAttributesID = this.GetRecordReader().ReadInt32();
        EmfPlusUnitType uType = (EmfPlusUnitType)this.GetRecordReader().ReadInt32();
        RectangleF srcRect = this.GetRecordReader().ReadRectangleF();
        RectangleF destRect = this.ReadDestRect();
        LayoutElement2 args = this.GetObjectFactory().wps(extObject, imageAttributesID, srcRect, uType, destRect);
        this.GetPageRenderer().AddContent(args);
    }

    /// <summary>
    /// Like PlayDrawImage, but the destination is a point list. Its count is checked against the
    /// remaining stream bytes before the point array is read.
    /// </summary>
    private void PlayDrawImagePoints()
    {
        GraphicsObject extObject = this.GetGraphicsObject(this.GetDeviceContext().Payload().atbg());
        if (extObject == null)
        {
            return;
        }
        int imageAttributesID = this.GetRecordReader().ReadInt32();
        EmfPlusUnitType uType = (EmfPlusUnitType) this.GetRecordReader().ReadInt32();
        RectangleF src_rect = this.GetRecordReader().ReadRectangleF();
        int pointCount = this.GetRecordReader().ReadInt32();
        if (!this.IsCountWithinStream(pointCount))
        {
            return;
        }
        // Both payload flags, atbd() and atbe(), are passed to ReadPointsByFormat to select how
        // each point is encoded.
        PointF[] points = this.GetPointReader().ReadPointsByFormat(pointCount, this.GetDeviceContext().Payload().atbd(), this.GetDeviceContext().Payload().atbe());
        LayoutElement2 args = this.GetObjectFactory().wps(extObject, imageAttributesID, src_rect, uType, points);
        this.GetPageRenderer().AddContent(args);
    }

    /// <summary>
    /// The region ID comes from payload bits 8 to 15, and the shared state is prepared with aqhn
    /// before the factory receives it. No body bytes are read.
    /// </summary>
    private void PlayFillRegion()
    {
        int regionID = this.GetDeviceContext().Payload().atbd(8, 15);
        state.aqhn();
        this.GetPageRenderer().AddContent(this.GetObjectFactory().wps(regionID, this.state));
    }

    /// <summary>
    /// The explicit cast throws InvalidCastException if the stored item is not a GraphicsObject. A
    /// missing item gives null, which the callers treat as a reason to skip the record.
    /// </summary>
    private GraphicsObject GetGraphicsObject(int objectId)
    {
        GraphicsObject extObject = (GraphicsObject)this.GetItemStore().GetItem(objectId);
        if (extObject == null)
        {
            return null;
        }
        return extObject;
    }

    /// <summary>
    /// Reads the brush colour as an Int32, the character count and the layout rectangle, then the
    /// UTF-16 text. The string format ID comes from the header payload. Hyperlinks are attached
    /// before the element is added, so the renderer receives the element with its link already set.
    /// </summary>
    private void PlayDrawString()
    {
        this.state.aqhn();
        int argb = this.GetRecordReader().ReadInt32();
        int length = this.GetRecordReader().ReadInt32();
        RectangleF rect = this.GetRecordReader().ReadRectangleF();
        // A negative width is turned into the same span with a positive width. For example, X 10
        // and width -50 become X -40 and width 50. Hyperlink matching uses this rectangle.
        if (rect.Width < 0)
        {
            rect = new RectangleF(rect.X + rect.Width, rect.Y, -rect.Width, rect.Height);
        }
        // The count is checked only after the colour, length and rectangle have been read, so a
        // rejected string still consumes those fields, and SkipToEnd handles the rest.
        if (!this.IsCountWithinStream(length))
        {
            return;
        }
        string text = this.GetRecordReader().ReadUnicodeString(length);
        int stringFormatDataID = this.GetDeviceContext().Payload().atbg();
        LayoutElement2 args = this.GetObjectFactory().wps(text, rect, argb, this.state, stringFormatDataID);
        this.AttachHyperlinks(args, rect);
        this.GetPageRenderer().AddContent(args);
    }

    /// <summary>
    /// Two lookups are used. atbt() is keyed by the text's top-left point and acts as a quick
    /// filter. atbr() is a list of name-to-rectangle collections searched in full. A link is
    /// attached for every non-empty name whose rectangle has exactly the same X and Y, compared as
    /// floats, so a match depends on the normalized rectangle from PlayDrawString.
    /// </summary>
    private void AttachHyperlinks(LayoutElement2 element, RectangleF rect)
    {
        if (this.collector.ahgo().atbt() == null)
        {
            return;
        }
        if (!this.collector.ahgo().atbt().ContainsKey(new PointF(rect.X, rect.Y)))
        {
            return;
        }
        for (int i = 0; i < this.collector.ahgo().atbr().Count; i++)
        {
            foreach (KeyValuePair<string, RectangleF> kvp in this.collector.ahgo().atbr()[i])
            {
                RectangleF value = kvp.Value;
                string key = kvp.Key;

                // Entries with an empty name are skipped and never become hyperlinks.
                if (key.Equals(string.Empty))
                {
                    continue;
                }
                if (value.X == rect.X && value.Y == rect.Y)
                {
                    element.SetPageContext(new PsHyperlink(value, key));
                }
            }
        }
    }

    /// <summary>
    /// The font object ID comes from payload.atbg(). If no font is stored under it, the record is
    /// dropped before the shared state is touched or any body byte is read. Otherwise the body is
    /// read in a fixed order: options, matrix flag, count, glyphs or characters, then count
    /// positions, then the optional matrix.
    /// </summary>
    private void PlayDrawDriverString()
    {
        int extFontId = GetDeviceContext().Payload().atbg();
        FontDescriptor2 font = (FontDescriptor2)GetItemStore().GetItem(extFontId);
        if (font == null)
        {
            return;
        }
        state.aqhn();

        EmfPlusDriverStringOptions dsOptions = (EmfPlusDriverStringOptions)(this.GetRecordReader().ReadInt32());
        // Any positive Int32 means a matrix follows the positions. Zero or a negative value gives
        // a new default TransformMatrix2 instead.
        bool hasMatrix = this.GetRecordReader().ReadInt32() > 0;
        int count = this.GetRecordReader().ReadInt32();
        if (!this.IsCountWithinStream(count))
        {
            return;
        }

        string text;
        // When the CmapLookup option bit is clear, the values are glyph indices read as Int16 and
        // mapped back to characters through the font. When it is set, they are read directly as
        // UTF-16 characters. Either way, count values are consumed before the positions.
        if ((dsOptions & EmfPlusDriverStringOptions.CmapLookup) == 0)
        {
            int[] glyphIndices = GetRecordReader().ReadInt16Array(count);
            text = GlyphsToText(font, glyphIndices);
        }
        else
        {
            text = this.GetRecordReader().ReadUnicodeString(count);
        }

        // Exactly count positions are read, one for each glyph or character, so text and positions
        // line up index by index.
        PointF[] positions = this.GetRecordReader().ReadPointFArray(count);

        TransformMatrix2 matrix;
        if (hasMatrix)
        {
            matrix = GetRecordReader().ReadMatrix();
        }
        else
        {
            matrix = new TransformMatrix2();
        }

        TransformMatrix2 aMatrix = matrix;
        LayoutElement2 args = this.GetObjectFactory().wps(text, font, positions, state, dsOptions, aMatrix);
        this.GetPageRenderer().AddContent(args);
    }

    /// <summary>
    /// Maps each glyph index through the font's zae().wxl().wvr lookup, takes ahrd() of the result
    /// and formats it with CharFormatter.afiz, appending the results in glyph order. An empty index
    /// array gives an empty string.
    /// </summary>
    private string GlyphsToText(FontDescriptor2 font, int[] glyphIndices)
    {
        StringBuilder stringBuilder = new StringBuilder();

        int[] array = glyphIndices;
        for (int i = 0; i < array.Length; i++)
        {
            int glyphIndex = array[i];
            stringBuilder.Append(CharFormatter.afiz(font.zae().wxl().wvr(glyphIndex).ahrd()));
        }
        return stringBuilder.ToString();
    }

    /// <summary>
    /// The pen ID comes from the payload and the point count from the body. The points are read
    /// using both payload format flags, and the factory receives a null state because this is an
    /// outline.
    /// </summary>
    private void PlayDrawBeziers()
    {
        int penID = this.GetDeviceContext().Payload().atbg();
        int pointCount = GetRecordReader().ReadInt32();
        if (!this.IsCountWithinStream(pointCount))
        {
            return;
        }
        PointF[] points = this.GetPointReader().ReadPointsByFormat(pointCount, this.GetDeviceContext().Payload().atbd(), this.GetDeviceContext().Payload().atbe());
        LineShape penArgs = this.GetObjectFactory().wps(points, penID, (PlayerState)null);
        this.GetPageRenderer().AddContent(penArgs);
    }

    /// <summary>
    /// The start and sweep angles come before the bounding rectangle in the body. The rectangle is
    /// read compressed or uncompressed according to payload.atbe().
    /// </summary>
    private void PlayDrawArc()
    {
        int penID = this.GetDeviceContext().Payload().atbg();
        float startAngle = this.GetRecordReader().ReadSingle();
        float sweepAngle = this.GetRecordReader().ReadSingle();
        RectangleF rect = this.ReadDestRect();
        LineShape penArgs = this.GetObjectFactory().wpt(rect, startAngle, sweepAngle, penID, null);
        this.GetPageRenderer().AddContent(penArgs);
    }

    /// <summary>
    /// Every destination rectangle goes through ReadRect with the header's atbe() flag, so all
    /// rectangles in a record share one encoding.
    /// </summary>
    private RectangleF ReadDestRect()
    {
        return this.ReadRect(this.GetDeviceContext().Payload().atbe());
    }

    /// <summary>
    /// Reads tension, offset, segment count and point count, then rejects a record whose segments
    /// run past the points. Example: with 5 points, offset 2 and 3 segments, 2 + 3 + 1 = 6 is
    /// greater than 5, so the record is skipped. Offset 1 with 3 segments needs exactly 5 points
    /// and is accepted.
    /// </summary>
    private void PlayDrawCurve()
    {
        int penID = this.GetDeviceContext().Payload().atbg();
        float tension = this.GetRecordReader().ReadSingle();
        int offset = this.GetRecordReader().ReadInt32();
        int numSegments = this.GetRecordReader().ReadInt32();
        int pointCount = this.GetRecordReader().ReadInt32();
        if (!this.IsCountWithinStream(pointCount) || offset + numSegments + 1 > pointCount)
        {
            return;
        }
        // Unlike the other point readers here, this call passes false as the first format flag and
        // uses only atbe() from the payload.
        PointF[] allPoints = this.GetPointReader().ReadPointsByFormat(pointCount, false, this.GetDeviceContext().Payload().atbe());

        LineShape penArgs = this.GetObjectFactory().wps(allPoints, offset, numSegments, tension, penID);
        this.GetPageRenderer().AddContent(penArgs);
    }

    /// <summary>
    /// The tension comes before the point count in the body. The factory receives the pen ID and a
    /// null state, because this handler only draws the outline.
    /// </summary>
    private void PlayDrawClosedCurve()
    {
        int penID = this.GetDeviceContext().Payload().atbg();
        float tension = this.GetRecordReader().ReadSingle();
        int pointCount = this.GetRecordReader().ReadInt32();
        if (!this.IsCountWithinStream(pointCount))
        {
            return;
        }

        PointF[] points = this.GetPointReader().ReadPointsByFormat(pointCount, this.GetDeviceContext().Payload().atbd(), this.GetDeviceContext().Payload().atbe());
        LineShape penArgs = this.GetObjectFactory().wps(points, tension, penID, (PlayerState)null);
        this.GetPageRenderer().AddContent(penArgs);
    }

    /// <summary>
    /// Payload bit flag atbd(2) selects Winding when set and Alternate when clear. The flag is read
    /// before the body, and the fill mode is applied to the shape after the factory builds it.
    /// </summary>
    private void PlayFillClosedCurve()
    {
        FillMode fillMode = this.GetDeviceContext().Payload().atbd(2) ? FillMode.Winding : FillMode.Alternate;
        this.state.aqhn();
        float tension = this.GetRecordReader().ReadSingle();
        int pointCount = this.GetRecordReader().ReadInt32();
        if (!this.IsCountWithinStream(pointCount))
        {
            return;
        }

        PointF[] points = this.GetPointReader().ReadPointsByFormat(pointCount, this.GetDeviceContext().Payload().atbd(), this.GetDeviceContext().Payload().atbe());

        // int.MaxValue stands in for the pen ID in fill calls, so the shape is built from the
        // shared state rather than from a stored pen.
        LineShape args = this.GetObjectFactory().wps(points, tension, int.MaxValue, state);
        args.izr(fillMode);
        this.GetPageRenderer().AddContent(args);
    }

    /// <summary>
    /// The state is prepared before the angles and rectangle are read. The field order matches
    /// PlayDrawPie, and only the pen ID and state arguments differ.
    /// </summary>
    private void PlayFillPie()
    {
        this.state.aqhn();
        float startAngle = this.GetRecordReader().ReadSingle();
        float sweepAngle = this.GetRecordReader().ReadSingle();
        RectangleF rect = this.ReadDestRect();

        LineShape args = this.GetObjectFactory().wps(rect, startAngle, sweepAngle, int.MaxValue, this.state);
        this.GetPageRenderer().AddContent(args);
    }

    /// <summary>
    /// Same body layout as PlayFillPie, but with the payload's pen ID and a null state.
    /// </summary>
    private void PlayDrawPie()
    {
        int penID = this.GetDeviceContext().Payload().atbg();
        float startAngle = GetRecordReader().ReadSingle();
        float sweepAngle = GetRecordReader().ReadSingle();
        RectangleF rect = this.ReadDestRect();

        LineShape args = this.GetObjectFactory().wps(rect, startAngle, sweepAngle, penID, (PlayerState)null);
        this.GetPageRenderer().AddContent(args);
    }

    /// <summary>
    /// Only the bounding rectangle is read from the body; its encoding follows payload.atbe().
    /// </summary>
    private void PlayDrawEllipse()
    {
        int penID = this.GetDeviceContext().Payload().atbg();
        RectangleF rect = this.ReadDestRect();
        LineShape args = this.GetObjectFactory().wps(rect, penID, (PlayerState)null);
        this.GetPageRenderer().AddContent(args);
    }

    private void PlayFillEllipse()
    {
        this.state.aqhn();
        RectangleF rect = this.ReadDestRect();

        LineShape args = this.GetObjectFactory().wps(rect, int.MaxValue, this.state);
        this.GetPageRenderer().AddContent(args);
    }

    /// <summary>
    /// Unlike the other draw records, the pen ID here is read from the record body, while the path
    /// object ID comes from the payload.
    /// </summary>
    private void PlayDrawPath()
    {
        int penID = this.GetRecordReader().ReadInt32();
        int pathID = this.GetDeviceContext().Payload().atbg();
        LineShape args = this.GetObjectFactory().wps(pathID, penID, (PlayerState)null);
        this.GetPageRenderer().AddContent(args);
    }

    /// <summary>
    /// The path object ID comes from the payload and no body bytes are read. The fill uses the
    /// shared state with int.MaxValue as the pen ID.
    /// </summary>
    private void PlayFillPath()
    {
        this.state.aqhn();
        int pathID = this.GetDeviceContext().Payload().atbg();
        LineShape args = this.GetObjectFactory().wps(pathID, int.MaxValue, this.state);
        this.GetPageRenderer().AddContent(args);
    }

    /// <summary>
    /// The same payload flag atbd(2) that selects the fill mode in PlayFillClosedCurve is read here
    /// as whether the line list is closed. It is read after the points, because it comes from the
    /// header rather than the stream.
    /// </summary>
    private void PlayDrawLines()
    {
        int penID = this.GetDeviceContext().Payload().atbg();
        int count = this.GetRecordReader().ReadInt32();
        if (!this.IsCountWithinStream(count))
        {
            return;
        }
        PointF[] points = this.GetPointReader().ReadPointsByFormat(count, this.GetDeviceContext().Payload().atbd(), this.GetDeviceContext().Payload().atbe());

        bool isClosed = this.GetDeviceContext().Payload().atbd(2);
        LineShape args = this.GetObjectFactory().wps(points, isClosed, penID, (PlayerState)null);
        this.GetPageRenderer().AddContent(args);
    }

    /// <summary>
    /// Passes true for the closed argument that PlayDrawLines takes from the payload, so a filled
    /// polygon is always handed to the factory as closed.
    /// </summary>
    private void PlayFillPolygon()
    {
        this.state.aqhn();
        int count = this.GetRecordReader().ReadInt32();
        if (!this.IsCountWithinStream(count))
        {
            return;
        }
        PointF[] points = this.GetPointReader().ReadPointsByFormat(count, this.GetDeviceContext().Payload().atbd(), this.GetDeviceContext().Payload().atbe());

        LineShape args = this.GetObjectFactory().wps(points, true, int.MaxValue, this.state);
        this.GetPageRenderer().AddContent(args);
    }

    /// <summary>
    /// The count check runs before allocation, so a negative or oversized count in a damaged record
    /// never sizes the rectangle array.
    /// </summary>
    private void PlayFillRects()
    {
        this.state.aqhn();
        int count = this.GetRecordReader().ReadInt32();
        if (!this.IsCountWithinStream(count))
        {
            return;
        }
        RectangleF[] rects = this.ReadRects(count);
        LineShape args = this.GetObjectFactory().wps(rects, int.MaxValue, this.state);
        this.GetPageRenderer().AddContent(args);
    }

    private void PlayDrawRects()
    {
        int penID = this.GetDeviceContext().Payload().atbg();
        int count = this.GetRecordReader().ReadInt32();
        if (!this.IsCountWithinStream(count))
        {
            return;
        }
        RectangleF[] rects = this.ReadRects(count);
        LineShape args = this.GetObjectFactory().wps(rects, penID, (PlayerState)null);
        this.GetPageRenderer().AddContent(args);
    }

    /// <summary>
    /// Rejects negative counts and any count larger than the bytes left in the whole stream,
    /// because each item needs at least one byte. Example: with a length of 1000 and a position of
    /// 990, a count of 12 fails and a count of 10 passes.
    /// </summary>
    private bool IsCountWithinStream(int count)
    {
        return count >= 0 && count <= this.stream.Length - this.stream.Position;
    }

    /// <summary>
    /// Reads count rectangles one after another. Each one uses the header's atbe() encoding, which
    /// is the same for the whole record.
    /// </summary>
    private RectangleF[] ReadRects(int count)
    {
        RectangleF[] rectArray = new RectangleF[count];
        for (int i = 0; i < count; i++)
        {
            rectArray[i] = ReadRect(GetDeviceContext().Payload().atbe());
        }
        return rectArray;
    }

    /// <summary>
    /// In compressed form, X, Y, width and height are each an Int16, read in that order and widened
    /// to float. Otherwise the reader's own RectangleF form is used. Example: the shorts 10, 20, 30
    /// and 40 become RectangleF(10, 20, 30, 40).
    /// </summary>
    private RectangleF ReadRect(bool compressed)
    {
        if (compressed)
        {
            short x = this.GetRecordReader().ReadInt16();
            short y = this.GetRecordReader().ReadInt16();
            short w = this.GetRecordReader().ReadInt16();
            short h = this.GetRecordReader().ReadInt16();
            RectangleF recF = new RectangleF((float)x, (float)y, (float)w, (float)h);
            return recF;
        }
        else
        {
            return this.GetRecordReader().ReadRectangleF();
        }
    }

    /// <summary>
    /// The EmfPlusClear body is a single ARGB colour, which is read and passed straight to
    /// SetRotation on the renderer.
    /// </summary>
    private void PlayClear()
    {
        ArgbColor transformMatrix = this.GetRecordReader().ReadArgbColor();
        this.GetPageRenderer().SetRotation(transformMatrix);
    }

    /// <summary>
    /// The unit comes from payload.atbf() and the scale from the body. The collector's ahgw().ahfy
    /// turns the two into the value passed to ytt on the current state.
    /// </summary>
    private void PlaySetPageTransform()
    {
        EmfPlusUnitType unit = (EmfPlusUnitType)this.GetDeviceContext().Payload().atbf();
        float scale = this.GetRecordReader().ReadSingle();
        this.GetPageRenderer().CurrentState().ytt(this.collector.ahgw().ahfy((double)scale, unit));
    }

    /// <summary>
    /// Reads one float angle, builds a new matrix with alhg(angle), and combines it with the
    /// current world transform in the order that GetTransformMode gives.
    /// </summary>
    private void PlayRotateWorldTransform()
    {
        GdiTransformMode mode = this.GetTransformMode();
        float rotate = this.GetRecordReader().ReadSingle();
        TransformMatrix2 matrix = new TransformMatrix2();
        matrix.alhg(rotate);
        this.GetPageRenderer().CurrentState().ytt(matrix, mode);
    }

    /// <summary>
    /// Uses the two-argument alhg overload with X then Y scale. The combine order again comes from
    /// payload bit atbd(2).
    /// </summary>
    private void PlayScaleWorldTransform()
    {
        GdiTransformMode transformMode = this.GetTransformMode();
        float scaleX = this.GetRecordReader().ReadSingle();
        float scaleY = this.GetRecordReader().ReadSingle();
        TransformMatrix2 matrix = new TransformMatrix2();
        matrix.alhg(scaleX, scaleY);
        this.GetPageRenderer().CurrentState().ytt(matrix, transformMode);
    }

    /// <summary>
    /// Replaces the world transform with the matrix from the body, using GdiTransformMode.Set, so
    /// the payload's order flag does not matter here.
    /// </summary>
    private void PlaySetWorldTransform()
    {
        TransformMatrix2 matrix = this.ReadTransformMatrix();
        this.GetPageRenderer().CurrentState().ytt(matrix, GdiTransformMode.Set);
    }

    /// <summary>
    /// Builds a translation with alhe(offsetX, offsetY) and combines it with the current transform
    /// in the order given by the payload.
    /// </summary>
    private void PlayTranslateWorldTransform()
    {
        GdiTransformMode transformMode = this.GetTransformMode();
        float offsetX = this.GetRecordReader().ReadSingle();
        float offsetY = this.GetRecordReader().ReadSingle();
        TransformMatrix2 matrix = new TransformMatrix2();
        matrix.alhe(offsetX, offsetY);
        this.GetPageRenderer().CurrentState().ytt(matrix, transformMode);
    }

    /// <summary>
    /// The matrix is read before the mode is fetched. This order is safe because the mode comes
    /// from the header payload, not the stream.
    /// </summary>
    private void PlayMultiplyWorldTransform()
    {
        TransformMatrix2 matrix = this.ReadTransformMatrix();
        GdiTransformMode transformMode = this.GetTransformMode();
        this.GetPageRenderer().CurrentState().ytt(matrix, transformMode);
    }

    /// <summary>
    /// Payload bit flag atbd(2) chooses the multiplication order: set gives RightMultiply and clear
    /// gives LeftMultiply. Rotate, scale, translate and multiply all share this choice.
    /// </summary>
    private GdiTransformMode GetTransformMode()
    {
        bool isPrepend = this.GetDeviceContext().Payload().atbd(2);
        if (isPrepend)
        {
            return GdiTransformMode.RightMultiply;
        }
        return GdiTransformMode.LeftMultiply;
    }

    private TransformMatrix2 ReadTransformMatrix()
    {
        return this.GetRecordReader().ReadMatrix();
    }

}

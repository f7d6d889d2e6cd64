/*
 * Turns a document's text stream into typed chunks and builds picture, text-box and watermark
 * objects from drawing shapes. ReadChunkType drives reading: it restores any saved position,
 * GetRunLength decides how many bytes the next run spans, ReadRunText reads that run and may cut
 * it short and rewind the stream, and RefreshChunkType classifies the resulting Text. The position
 * map in Positions, the character property states built by LoadPropertyLists, and the listLevels
 * ranges are shared across calls. ClonePendingRange uses up a range boundary while a run is
 * limited by it, and ApplyPendingRange writes it back.
 */
using System;
using System.Runtime.CompilerServices;
using System.Text;
using WelriTec;
using WelriTec.Core;
using WelriTec.Core.DataStreamParser.Escher;
using WelriTec.Documents;

/// <summary>
/// Abstract base for chunk readers. Positions is never assigned in this class, so it must be set
/// before ReadChunkType, HasMoreRuns or any classification runs. LoadPropertyLists must have run
/// before anything that reads GetPrimaryProps, or the property state is still null.
/// </summary>
[CLSCompliant(false)]
internal abstract class WordChunkReader : ChunkReaderBase
{
    /// <summary>
    /// Sentinel meaning no list-level entry was selected; SelectCellRange and SelectNearestRange
    /// start from it, and ClonePendingRange treats it as a request to clear pendingRange.
    /// </summary>
    private const int NoIndex = -1;

    /// <summary>
    /// DetectDocumentVersion maps values below this to Word97 and exactly this value to Word2000.
    /// </summary>
    private const int Word2000Version = 544;

    /// <summary>
    /// Values from Word2000Version + 1 up to and including this one map to Word2002.
    /// </summary>
    private const int Word2002MaxVersion = 594;

    /// <summary>
    /// Values up to and including this one map to Word2003; anything larger maps to Word2007.
    /// </summary>
    private const int Word2003MaxVersion = 616;

    /// <summary>
    /// Supplies the text stream through puv(), whose Position every read and rewind moves, and a
    /// second stream through pux(), which LoadPropertyLists and CreateFieldSpan seek independently.
    /// </summary>
    public OutputStreamHolder Source;

    public ApplicationContext Document;

    /// <summary>
    /// Created on demand by InitPieceTable; GetFormatData asks it for the FormatData that matches
    /// PieceCount.
    /// </summary>
    protected StyleSheet PieceTable;

    protected WelriTec.Core.WordChunkType ChunkType;

    /// <summary>
    /// Set from the piece table by InitPieceTable and overwritten by LoadPropertyLists, which must
    /// update it before calling GetFormatData.
    /// </summary>
    protected int PieceCount;

    /// <summary>
    /// Answers questions about stream positions: acxa for end of stream, acxb/acxf for whether a
    /// position is processed and where its run ends, acwy/acxg for when readers must be rebuilt,
    /// and acxj for end of subdocument text.
    /// </summary>
    protected CharPositionMap Positions;

    protected WelriTec.Core.WordSubdocument Subdocument;

    /// <summary>
    /// Character offset where the current chunk begins. Each ReadChunkType copies the previous
    /// ChunkEnd into it, so chunks lie end to end.
    /// </summary>
    protected int ChunkStart;

    /// <summary>
    /// Character offset just past the current chunk. If ChunkEnd is 10 and the chunk text is
    /// "Hello", the next ReadChunkType sets ChunkStart to 10 and ChunkEnd to 15.
    /// </summary>
    protected int ChunkEnd;

    /// <summary>
    /// Rebuilt by CreateChildReader whenever Positions.acwy reports true for the current position;
    /// run splitting and symbol detection read its property lookups.
    /// </summary>
    private ChildReader childReader;

    /// <summary>
    /// Built together with secondaryProps by LoadPropertyLists; its table and paragraph flags
    /// decide how cell, row and paragraph marks are classified.
    /// </summary>
    private CharacterFormatState primaryProps;

    private CharacterFormatState secondaryProps;

    /// <summary>
    /// Range entries loaded on demand from Document.jnc().abbn(). ClonePendingRange changes them in
    /// place: a boundary that has been used up is set to int.MaxValue and its level to -1.
    /// </summary>
    private DocumentPartInfo[] listLevels;

    private DocumentPartInfo currentRange;

    /// <summary>
    /// Makes SavePosition keep the first saved position until RestorePosition clears it.
    /// </summary>
    private bool positionSaved;

    /// <summary>
    /// Copy of the listLevels entry whose boundary limits the current run; ApplyPendingRange uses
    /// its marker to write that boundary back and then clears it.
    /// </summary>
    private DocumentPartInfo pendingRange;

    private bool firstRunFlag;

    /// <summary>
    /// True when pendingRange was chosen for its start boundary and false when it was chosen for
    /// its length boundary; IsAtListEnd returns this value.
    /// </summary>
    private bool rangeAtStart;

    /// <summary>
    /// Incremented each time MeasureRun sees a TableCell chunk and reset to zero on a TableRow;
    /// SelectCellRange compares range levels against it.
    /// </summary>
    private int nestingLevel;

    /// <summary>
    /// True only when the last MeasureRun classified its run as TableCell; both branches of
    /// SelectCellRange require it.
    /// </summary>
    private bool inNestedCell;

    private long longPosition;

    /// <summary>
    /// Set when a carriage return is read before the position Positions.acwx() reports; the chunk
    /// is then classified as LineBreak instead of a paragraph or cell mark.
    /// </summary>
    private bool specialFlag;

    /// <summary>
    /// Text of the current chunk. ReadChunkType empties it first, so the early exits return an
    /// empty Text.
    /// </summary>
    protected string Text = string.Empty;

    /// <summary>
    /// -1 while nothing is saved; it only matters while positionSaved is true.
    /// </summary>
    private long savedPosition = -1L;

    public WordChunkReader(OutputStreamHolder source)
    {
        Source = source;
    }

    protected WordChunkReader()
    {
    }

    [SpecialName]
    public int GetPieceCount()
    {
        return PieceCount;
    }

    [SpecialName]
    public StyleSheet GetPieceTable()
    {
        return PieceTable;
    }

    [SpecialName]
    public WelriTec.Core.WordChunkType GetChunkType()
    {
        return ChunkType;
    }

    [SpecialName]
    internal void SetChunkType(WelriTec.Core.WordChunkType value)
    {
        ChunkType = value;
    }

    [SpecialName]
    internal long GetLongPosition()
    {
        return longPosition;
    }

    [SpecialName]
    internal void SetLongPosition(long value)
    {
        longPosition = value;
    }

    /// <summary>
    /// Returns 0 when there is no source or stream, so the carriage-return check in ClassifyChunk
    /// then compares 0 against Positions.acwx().
    /// </summary>
    [SpecialName]
    internal long GetStreamPosition()
    {
        if (Source != null && Source.puv() != null)
        {
            return Source.puv().Position;
        }
        return 0L;
    }

    [SpecialName]
    public string GetText()
    {
        return Text;
    }

    [SpecialName]
    public void SetText(string value)
    {
        Text = value;
    }

    [SpecialName]
    internal bool GetSpecialFlag()
    {
        return specialFlag;
    }

    [SpecialName]
    internal void SetSpecialFlag(bool value)
    {
        specialFlag = value;
    }

    [SpecialName]
    public ChildReader GetChildReader()
    {
        return childReader;
    }

    [SpecialName]
    public CharacterFormatState GetPrimaryProps()
    {
        return primaryProps;
    }

    [SpecialName]
    public CharacterFormatState GetSecondaryProps()
    {
        return secondaryProps;
    }

    [SpecialName]
    public NumberingTableWriter GetSettingsInfo()
    {
        return Document.jnc().abaz();
    }

    /// <summary>
    /// Reads the table flag from the primary property state, so it throws NullReferenceException if
    /// LoadPropertyLists has not run yet.
    /// </summary>
    [SpecialName]
    public bool IsInTable()
    {
        return GetPrimaryProps().pzy();
    }

    [SpecialName]
    public ContentWriter2 GetEncodingInfo()
    {
        return Document.jnc().abbc();
    }

    [SpecialName]
    public void SetEncodingInfo(ContentWriter2 value)
    {
        Document.jnc().aban(value);
    }

    [SpecialName]
    public SubdocumentTable GetCharacterMap()
    {
        return Document.jnc().abbd();
    }

    [SpecialName]
    public DocumentInfo GetDocumentInfo()
    {
        return Document.jnc();
    }

    /// <summary>
    /// Maps the stream position to a document offset through aban. The position is truncated to
    /// uint on the way in and the result to int on the way out.
    /// </summary>
    [SpecialName]
    public int GetCurrentOffset()
    {
        return (int)Document.jnc().aban((uint)Source.puv().Position);
    }

    /// <summary>
    /// Inverse of GetCurrentOffset: maps the offset through abbf and seeks the text stream to the
    /// result.
    /// </summary>
    [SpecialName]
    public void SetCurrentOffset(int value)
    {
        uint num = Document.jnc().abbf((uint)value);
        Source.puv().Position = num;
    }

    /// <summary>
    /// Loads the ranges only on first use, so the consumed-boundary markers set by
    /// ClonePendingRange persist across calls.
    /// </summary>
    [SpecialName]
    public DocumentPartInfo[] GetListLevels()
    {
        if (listLevels == null)
        {
            listLevels = Document.jnc().abbn();
        }
        return listLevels;
    }

    [SpecialName]
    public void SetListLevels(DocumentPartInfo[] value)
    {
        listLevels = value;
    }

    [SpecialName]
    public DocumentPartInfo GetPendingRange()
    {
        return pendingRange;
    }

    [SpecialName]
    public void SetPendingRange(DocumentPartInfo value)
    {
        pendingRange = value;
    }

    [SpecialName]
    public DocumentPartInfo GetCurrentRange()
    {
        return currentRange;
    }

    [SpecialName]
    public void SetCurrentRange(DocumentPartInfo value)
    {
        currentRange = value;
    }

    [SpecialName]
    public bool GetFirstRunFlag()
    {
        return firstRunFlag;
    }

    [SpecialName]
    public void SetFirstRunFlag(bool value)
    {
        firstRunFlag = value;
    }

    [SpecialName]
    public bool IsAtListEnd()
    {
        return rangeAtStart;
    }

    [SpecialName]
    public DocumentVersion GetDocumentVersion()
    {
        return DetectDocumentVersion();
    }

    /// <summary>
    /// The encoding is looked up for the current stream position, so it can differ between parts of
    /// the stream.
    /// </summary>
    [SpecialName]
    protected Encoding GetTextEncoding()
    {
        return Document.jnc().aban(Source.puv().Position);
    }

    /// <summary>
    /// Bytes per character, used to turn a shortened character count back into a byte rewind: 2
    /// only for Encoding.Unicode, 1 otherwise. The comparisons are by reference against the static
    /// encoding instances, so any other encoding object also gives 1.
    /// </summary>
    [SpecialName]
    protected internal int GetCharSize()
    {
        if (GetTextEncoding() == Encoding.ASCII)
        {
            return 1;
        }
        if (GetTextEncoding() == Encoding.Unicode)
        {
            return 2;
        }
        if (GetTextEncoding() == Encoding.UTF8)
        {
            return 1;
        }
        return 1;
    }

    [SpecialName]
    protected FormatData GetFormatData()
    {
        return GetPieceTable().cih(GetPieceCount());
    }

    [SpecialName]
    internal int GetChunkStart()
    {
        return ChunkStart;
    }

    [SpecialName]
    internal int GetChunkEnd()
    {
        return ChunkEnd;
    }

    /// <summary>
    /// Reads one chunk. GetRunLength sets ChunkType to DocumentEnd or EndOfSubdocText at
    /// boundaries, and in those cases, or when the length is zero, the method returns with Text
    /// empty and ChunkStart/ChunkEnd unchanged. Otherwise the count returned by ReadRunText is
    /// added to the value Positions.acxe() reports and stored back through acxf, and the chunk is
    /// classified from its final Text.
    /// </summary>
    public virtual WelriTec.Core.WordChunkType ReadChunkType()
    {
        // A position saved by an earlier lookahead is restored first, so the run is measured from
        // where that operation started.
        RestorePosition();
        Text = string.Empty;
        ChunkType = WelriTec.Core.WordChunkType.Text;
        int length = GetRunLength();
        if (ChunkType == WelriTec.Core.WordChunkType.DocumentEnd || ChunkType == WelriTec.Core.WordChunkType.EndOfSubdocText || length <= 0)
        {
            return ChunkType;
        }
        ChunkStart = ChunkEnd;
        CharPositionMap obj = Positions;
        obj.acxf(obj.acxe() + ReadRunText(length));
        ChunkEnd = ChunkStart + Text.Length;
        RefreshChunkType();
        return ChunkType;
    }

    /// <summary>
    /// Builds the subdocument through Document.jnb from the source and the child reader's fmg()
    /// position; the child reader must already exist.
    /// </summary>
    public virtual Subdocument LoadSubdocument(WelriTec.Document document)
    {
        return Document.jnb(Source, GetChildReader().fmg(), document);
    }

    /// <summary>
    /// The default has no shape information, so ReadDrawingShape returns null and ApplyWatermark
    /// returns false unless a derived reader overrides this.
    /// </summary>
    public virtual ContentRange CreateShapeInfo()
    {
        return null;
    }

    /// <summary>
    /// Looks up the shape by the key shapeInfo.cka() in the uhg() table. msosptMin becomes a
    /// picture only when it has a blip whose aeqj() is non-null. A picture frame always becomes a
    /// picture and msosptTextBox becomes a text box. Any other type, or a key that is missing or
    /// maps to something other than PictureShape3, yields null.
    /// </summary>
    public ElementHolderBase ReadDrawingShape()
    {
        RestorePosition();
        ContentRange shapeInfo = CreateShapeInfo();
        if (shapeInfo == null)
        {
            return null;
        }
        PictureShape3 shape = null;
        if (GetEncodingInfo().uhg().ContainsKey(shapeInfo.cka()))
        {
            shape = GetEncodingInfo().uhg()[shapeInfo.cka()] as PictureShape3;
        }
        ElementHolderBase result = null;
        if (shape == null)
        {
            return result;
        }
        EscherShapeType escherShapeType = shape.get_ShapeAtom().cmz();
        if (escherShapeType == EscherShapeType.msosptMin)
        {
            if (shape.get_Blip() != null && shape.get_Blip().aeqj() != null)
            {
                result = CreatePictureShape(shape, shapeInfo);
            }
        }
        else if (escherShapeType == EscherShapeType.msosptPictureFrame)
        {
            result = CreatePictureShape(shape, shapeInfo);
        }
        else if (escherShapeType == EscherShapeType.msosptTextBox)
        {
            result = CreateTextBoxShape(shape, shapeInfo);
        }
        return result;
    }

    /// <summary>
    /// The pux() stream is positioned at the child reader's fmg() offset before FieldSpan is
    /// constructed from pvp().
    /// </summary>
    public FieldSpan CreateFieldSpan(WelriTec.FieldType fieldType)
    {
        Source.pux().Position = GetChildReader().fmg();
        FieldSpan result = new FieldSpan(fieldType, Source.pvp());
        return result;
    }

    /// <summary>
    /// Runs only for HeaderFooterPart readers. It returns true whenever the shape passes
    /// IsPlaceholderShape, even when no watermark object is built or attached. Text shapes become
    /// text watermarks and picture frames or custom shapes become picture watermarks.
    /// </summary>
    public bool ApplyWatermark(WelriTec.Document document, WelriTec.HeaderFooter headerFooter)
    {
        bool result = false;
        if (!(this is HeaderFooterPart))
        {
            return result;
        }
        RestorePosition();
        ContentRange shapeInfo = CreateShapeInfo();
        if (shapeInfo == null)
        {
            return false;
        }
        PictureShape3 shape = null;
        if (GetEncodingInfo().uhg().ContainsKey(shapeInfo.cka()))
        {
            shape = GetEncodingInfo().uhg()[shapeInfo.cka()] as PictureShape3;
        }
        if (shape == null || !IsPlaceholderShape(shape))
        {
            return result;
        }
        result = true;
        // With no header/footer, or one that already has a watermark, the shape is only marked
        // through uhj(cnj(), true) so it is not handled again.
        if (headerFooter == null || headerFooter.HasWatermark)
        {
            GetEncodingInfo().uhj(shape.get_ShapeAtom().cnj(), true);
            return result;
        }
        WatermarkBase watermarkBase = null;
        EscherShapeType escherShapeType = shape.get_ShapeAtom().cmz();
        if (escherShapeType == EscherShapeType.msosptTextPlainText)
        {
            // CreateTextWatermark always returns a TextWatermark, so the casts below cannot fail;
            // the size comes from the shape info rather than from the shape properties.
            watermarkBase = CreateTextWatermark(shape, document);
            ((TextWatermark)watermarkBase).ShapeHeightInPixels = shapeInfo.cky();
            ((TextWatermark)watermarkBase).ShapeWidthInPixels = shapeInfo.ckz();
        }
        else if (escherShapeType == EscherShapeType.msosptPictureFrame || escherShapeType == EscherShapeType.msosptCustomShape)
        {
            watermarkBase = CreatePictureWatermark(shape, document, shapeInfo);
        }
        if (watermarkBase == null)
        {
            return result;
        }
        HeaderFooterType type = headerFooter.Type;
        // Only headers receive the watermark; for footers the method still returns true but
        // attaches nothing.
        if (type == HeaderFooterType.HeaderEven || type == HeaderFooterType.HeaderOdd || type == HeaderFooterType.HeaderFirstPage)
        {
            // The first odd header found while the document has no watermark sets the
            // document-level watermark through avx. Every other header type stores it on itself.
            if (type == HeaderFooterType.HeaderOdd && document.Watermark.Type == WatermarkType.NoWatermark)
            {
                document.avx(watermarkBase);
            }
            else
            {
                headerFooter.Watermark = watermarkBase;
            }
        }
        return result;
    }

    /// <summary>
    /// Unlike GetListLevels this always reloads, which discards the consumed-boundary markers
    /// written by ClonePendingRange.
    /// </summary>
    public DocumentPartInfo[] LoadListLevels()
    {
        listLevels = Document.jnc().abbn();
        return listLevels;
    }

    /// <summary>
    /// Returns false at end of stream or when no run end can be resolved. ResolveOffset may call
    /// ProcessRun, so this check can rebuild the child reader and property states as a side effect.
    /// </summary>
    public bool HasMoreRuns()
    {
        bool result = true;
        long position = Source.puv().Position;
        if (Positions.acxa(position))
        {
            result = false;
        }
        else if (ResolveOffset(position) < 0)
        {
            result = false;
        }
        return result;
    }

    /// <summary>
    /// Single-slot save: a second call before RestorePosition is ignored, so the earliest saved
    /// position wins.
    /// </summary>
    public virtual void SavePosition()
    {
        if (!positionSaved)
        {
            savedPosition = Source.puv().Position;
            positionSaved = true;
        }
    }

    /// <summary>
    /// Does nothing unless a position is saved, and clears the slot after seeking so a second call
    /// is harmless.
    /// </summary>
    public virtual void RestorePosition()
    {
        if (positionSaved)
        {
            Source.puv().Position = savedPosition;
            positionSaved = false;
        }
    }

    public bool HasExtendedInfo()
    {
        return Document.jnc().abbp();
    }

    /// <summary>
    /// Writes the boundary that ClonePendingRange used up back into listLevels at the index given
    /// by the marker: start and level when rangeAtStart is true, otherwise length and end level.
    /// listLevels must be loaded and the marker must be a valid index. FindCategoryBoundary calls
    /// this when it cuts a run before the boundary is reached, so the boundary stays available for
    /// a later run.
    /// </summary>
    internal void ApplyPendingRange()
    {
        if (pendingRange == null)
        {
            return;
        }
        int num = pendingRange.GetMarker();
        if (rangeAtStart)
        {
            listLevels[num].SetStart(pendingRange.GetStart());
            listLevels[num].SetRangeStart(pendingRange.GetRangeStart());
        }
        else
        {
            listLevels[num].SetLength(pendingRange.GetLength());
            listLevels[num].SetRangeEnd(pendingRange.GetRangeEnd());
        }
        pendingRange = null;
    }

    /// <summary>
    /// Loads only when listLevels is null; an existing array and its markers are kept.
    /// </summary>
    protected void ReloadListLevels()
    {
        if (listLevels == null)
        {
            listLevels = Document.jnc().abbn();
        }
    }

    /// <summary>
    /// Creates the piece table on first use and always refreshes PieceCount from its cif() value.
    /// </summary>
    protected virtual void InitPieceTable()
    {
        if (PieceTable == null)
        {
            PieceTable = new StyleSheet();
        }
        PieceCount = PieceTable.cif();
    }

    /// <summary>
    /// The position is processed once, when Positions.acxb reports it as not yet handled. The
    /// returned value is the run end Positions.acxf gives for it, and a negative value means no run
    /// was found.
    /// </summary>
    protected virtual long ResolveOffset(long position)
    {
        if (!Positions.acxb(position))
        {
            ProcessRun(position);
        }
        return Positions.acxf(position);
    }

    /// <summary>
    /// The two checks are independent and both can fire for one position; the child reader is
    /// rebuilt before the property states.
    /// </summary>
    protected virtual void ProcessRun(long position)
    {
        if (Positions.acwy(position))
        {
            CreateChildReader();
        }
        if (Positions.acxg(position))
        {
            LoadPropertyLists();
        }
    }

    protected WelriTec.Core.WordChunkType ClassifyChunk(string text)
    {
        WelriTec.Core.WordChunkType result = WelriTec.Core.WordChunkType.Text;
        if (text.Length == 1)
        {
            switch (text[0])
            {
                case '\0':
                    result = WelriTec.Core.WordChunkType.CurrentPageNumber;
                    break;
                case '\u0001':
                    result = WelriTec.Core.WordChunkType.Image;
                    break;
                case '\u0002':
                    result = WelriTec.Core.WordChunkType.Footnote;
                    break;
                case '\u0003':
                case '\u0004':
                case '\u0006':
                case '\t':
                case '\n':
                case '\u000f':
                case '\u0010':
                case '\u0011':
                case '\u0012':
                    result = WelriTec.Core.WordChunkType.Text;
                    break;
                case '\u0005':
                    result = WelriTec.Core.WordChunkType.Annotation;
                    break;
                case '\u0007':
                    if (GetPrimaryProps().pxk() || GetPrimaryProps().qah() || GetPrimaryProps().pxf().aeqs(29706) != null)
                    {
                        result = WelriTec.Core.WordChunkType.TableRow;
                    }
                    else if (GetPrimaryProps().pzy())
                    {
                        result = WelriTec.Core.WordChunkType.TableCell;
                    }
                    else
                    {
                        result = WelriTec.Core.WordChunkType.Table;
                    }
                    break;
                case '\u0008':
                    result = WelriTec.Core.WordChunkType.Shape;
                    break;
                case '\u000b':
                    result = WelriTec.Core.WordChunkType.LineBreak;
                    break;
                case '\u000c':
                    result = ClassifyPageBreak();
                    break;
                case '\r':
                    // A carriage return read before Positions.acwx() is treated as a line break
                    // and raises specialFlag. At or after it, the paragraph and table flags
                    // decide.
                    if (GetStreamPosition() >= Positions.acwx())
                    {
                        // When qaf() is 0 or 1 the mark ends a paragraph or section. Larger values
                        // mean a row end if qah is set, a paragraph end if qag is clear or
                        // abax().cqw accepts ChunkEnd, and a cell end otherwise.
                        if (GetPrimaryProps().qaf() <= 1)
                        {
                            result = ClassifyParagraphMark();
                        }
                        else if (GetPrimaryProps().qah())
                        {
                            result = WelriTec.Core.WordChunkType.TableRow;
                        }
                        else if (!GetPrimaryProps().qag() || GetDocumentInfo().abax().cqw(ChunkEnd))
                        {
                            result = WelriTec.Core.WordChunkType.ParagraphEnd;
                        }
                        else
                        {
                            result = WelriTec.Core.WordChunkType.TableCell;
                        }
                    }
                    else
                    {
                        result = WelriTec.Core.WordChunkType.LineBreak;
                        SetSpecialFlag(true);
                    }
                    break;
                case '\u000e':
                    result = WelriTec.Core.WordChunkType.ColumnBreak;
                    break;
                case '\u0013':
                    result = WelriTec.Core.WordChunkType.FieldBeginMark;
                    break;
                case '\u0014':
                    result = WelriTec.Core.WordChunkType.FieldSeparator;
                    break;
                case '\u0015':
                    result = WelriTec.Core.WordChunkType.FieldEndMark;
                    break;
                default:
                    if (text[0] == '(' && GetChildReader().fkv().aeqx(27145) != null)
                    {
                        result = WelriTec.Core.WordChunkType.Symbol;
                    }
                    else
                    {
                        result = WelriTec.Core.WordChunkType.Text;
                    }
                    break;
            }
        }
        return result;
    }

    protected virtual void RefreshChunkType()
    {
        ChunkType = ClassifyChunk(Text);
    }

    /// <summary>
    /// Applies the same mapping as ClassifyChunk without touching reader state. The cell-mark rule
    /// ignores qah, and the carriage-return rule skips the stream-position and cqw checks and never
    /// sets specialFlag. ReadChunkAt uses it for lookahead.
    /// </summary>
    internal WelriTec.Core.WordChunkType ClassifyChunkText(string text)
    {
        WelriTec.Core.WordChunkType result = WelriTec.Core.WordChunkType.Text;
        if (text.Length == 1)
        {
            switch (text[0])
            {
                case '\0':
                    result = WelriTec.Core.WordChunkType.CurrentPageNumber;
                    break;
                case '\u0001':
                    result = WelriTec.Core.WordChunkType.Image;
                    break;
                case '\u0002':
                    result = WelriTec.Core.WordChunkType.Footnote;
                    break;
                case '\u0003':
                case '\u0004':
                case '\u0006':
                case '\t':
                case '\n':
                case '\u000f':
                case '\u0010':
                case '\u0011':
                case '\u0012':
                    result = WelriTec.Core.WordChunkType.Text;
                    break;
                case '\u0005':
                    result = WelriTec.Core.WordChunkType.Annotation;
                    break;
                case '\u0007':
                    if (GetPrimaryProps().pxk() || GetPrimaryProps().pxf().aeqs(29706) != null)
                    {
                        result = WelriTec.Core.WordChunkType.TableRow;
                    }
                    else if (GetPrimaryProps().pzy())
                    {
                        result = WelriTec.Core.WordChunkType.TableCell;
                    }
                    else
                    {
                        result = WelriTec.Core.WordChunkType.Table;
                    }
                    break;
                case '\u0008':
                    result = WelriTec.Core.WordChunkType.Shape;
                    break;
                case '\u000b':
                    result = WelriTec.Core.WordChunkType.LineBreak;
                    break;
                case '\u000c':
                    result = ClassifyPageBreak();
                    break;
                case '\r':
                    if (GetPrimaryProps().qaf() <= 1)
                    {
                        result = ClassifyParagraphMark();
                    }
                    else if (GetPrimaryProps().qah())
                    {
                        result = WelriTec.Core.WordChunkType.TableRow;
                    }
                    else if (!GetPrimaryProps().qag())
                    {
                        result = WelriTec.Core.WordChunkType.ParagraphEnd;
                    }
                    else
                    {
                        result = WelriTec.Core.WordChunkType.TableCell;
                    }
                    break;
                case '\u000e':
                    result = WelriTec.Core.WordChunkType.ColumnBreak;
                    break;
                case '\u0013':
                    result = WelriTec.Core.WordChunkType.FieldBeginMark;
                    break;
                case '\u0014':
                    result = WelriTec.Core.WordChunkType.FieldSeparator;
                    break;
                case '\u0015':
                    result = WelriTec.Core.WordChunkType.FieldEndMark;
                    break;
                default:
                    if (text[0] == '(' && GetChildReader().fkv().aeqx(27145) != null)
                    {
                        result = WelriTec.Core.WordChunkType.Symbol;
                    }
                    else
                    {
                        result = WelriTec.Core.WordChunkType.Text;
                    }
                    break;
            }
        }
        return result;
    }

    /// <summary>
    /// Linked run readers always give Text. For field or complex run readers, the offset stored
    /// after the current piece index is mapped to a stream position; for example, with acxp() equal
    /// to 2 offsets[3] is used. A match with the current stream position means SectionEnd,
    /// otherwise PageBreak. Any other reader type uses offset 0.
    /// </summary>
    private WelriTec.Core.WordChunkType ClassifyPageBreak()
    {
        if (Positions is LinkedRunReader)
        {
            return WelriTec.Core.WordChunkType.Text;
        }
        int[] offsets = Document.jnd().abwd().abal().__n5feceb66ffc86f38d952786c();
        int index = 0;
        if (Positions is FieldRunReader)
        {
            index = offsets[((FieldRunReader)Positions).acxp() + 1];
        }
        else if (Positions is ComplexRunReader)
        {
            index = offsets[((ComplexRunReader)Positions).acxu() + 1];
        }
        uint num = Document.jnd().abwd().abbf((uint)index);
        if (num == Source.puv().Position)
        {
            return WelriTec.Core.WordChunkType.SectionEnd;
        }
        return WelriTec.Core.WordChunkType.PageBreak;
    }

    /// <summary>
    /// Array.BinarySearch needs the offsets array sorted ascending. A negative result (not found)
    /// or index 0 gives ParagraphEnd. A match at a later index is still ParagraphEnd when the
    /// offset equals Document.jnb().abno(), and otherwise SectionEnd.
    /// </summary>
    private WelriTec.Core.WordChunkType ClassifyParagraphMark()
    {
        if (Array.BinarySearch(Document.jnc().abal().__n5feceb66ffc86f38d952786c(), GetCurrentOffset()) <= 0)
        {
            return WelriTec.Core.WordChunkType.ParagraphEnd;
        }
        if (GetCurrentOffset() == Document.jnb().abno())
        {
            return WelriTec.Core.WordChunkType.ParagraphEnd;
        }
        return WelriTec.Core.WordChunkType.SectionEnd;
    }

    /// <summary>
    /// Peeks at two bytes at the given position, classifies them and restores the stream position.
    /// Positions outside 0..Length give Text. With a one-byte encoding the two bytes decode to two
    /// characters, which ClassifyChunkText reports as Text; with Encoding.Unicode they form one
    /// character. At Length itself nothing is read, so the zero-filled buffer is decoded.
    /// </summary>
    internal WelriTec.Core.WordChunkType ReadChunkAt(long position)
    {
        if (position <= Source.puv().Length && position >= 0)
        {
            long oldPosition = Source.puv().Position;
            Source.puv().Position = position;
            byte[] buffer = new byte[2];
            Source.puv().Read(buffer, 0, 2);
            string text = string.Empty;
            text = GetTextEncoding().GetString(buffer);
            WelriTec.Core.WordChunkType result = ClassifyChunkText(text);
            Source.puv().Position = oldPosition;
            return result;
        }
        return WelriTec.Core.WordChunkType.Text;
    }

    /// <summary>
    /// The child reader pairs the current property holder from Positions with the piece table, so
    /// InitPieceTable should have run.
    /// </summary>
    protected void CreateChildReader()
    {
        PropertyHolder holder = Positions.acxc();
        childReader = new ChildReader(holder, GetPieceTable());
    }

    /// <summary>
    /// Builds both character property states for the current run. If property 26182 or else 26181
    /// is present, its first four bytes give an offset into the pux() stream, where a two-byte
    /// length precedes the replacement format data. BitConverter reads these in machine byte order
    /// and throws if the property holds fewer than four bytes.
    /// </summary>
    protected void LoadPropertyLists()
    {
        FormatSource source = Positions.acxd();
        FormatSource formatSource = null;
        source.lbe().aeqv();
        if (source.lbe().aeqx(26181) != null || source.lbe().aeqx(26182) != null)
        {
            byte[] array = source.lbe().aeqs(26182);
            if (array == null)
            {
                array = source.lbe().aeqs(26181);
            }
            int num = BitConverter.ToInt32(array, 0);
            Source.pux().Position = num;
            array = new byte[2];
            Source.pux().Read(array, 0, array.Length);
            short length = BitConverter.ToInt16(array, 0);
            formatSource = new FormatSource(Source.pux(), length, true);
        }
        if (formatSource == null)
        {
            formatSource = source;
        }
        // PieceCount is taken from the original source, not the replacement, and must be set
        // before GetFormatData, which depends on it.
        PieceCount = source.lbd();
        FormatData formatData = GetFormatData();
        primaryProps = new CharacterFormatState(formatSource);
        secondaryProps = new CharacterFormatState(formatSource, formatData.kwf());
    }

    /// <summary>
    /// Throws for lengths below 1 and reads at most the bytes remaining, so a request for 20 bytes
    /// with 6 left reads 6. The decoded character count can differ from the byte count: 20 bytes in
    /// Encoding.Unicode give 10 characters.
    /// </summary>
    protected void ReadTextOfLength(int length)
    {
        if (length < 1)
        {
            throw new ArgumentOutOfRangeException("length");
        }
        long remaining = Source.puv().Length - Source.puv().Position;
        int count = (int)Math.Min((long)length, Math.Max(0L, remaining));
        byte[] buffer = new byte[count];
        Source.puv().Read(buffer, 0, count);
        Text = GetTextEncoding().GetString(buffer);
    }

    /// <summary>
    /// Subtracts the mapped offset and delta from the mapped stream position. If the position maps
    /// to 120, offset to 100 and delta is 5, the result is 15.
    /// </summary>
    protected int ComputeSpan(int offset, int delta)
    {
        uint num = Document.jnc().aban((uint)Source.puv().Position);
        uint num2 = Document.jnc().aban((uint)offset);
        return (int)((long)(num - num2) - (long)delta);
    }

    /// <summary>
    /// Maps offset through aban, adds delta and extra, and maps the sum back through abbd. Offset
    /// mapping to 100 with delta 20 and extra 3 looks up 123.
    /// </summary>
    internal long ComputeStreamOffset(int delta, int offset, int extra)
    {
        uint start = Document.jnc().aban((uint)offset);
        uint target = (uint)((long)delta + (long)start + extra);
        return Document.jnc().abbd(target);
    }

    /// <summary>
    /// Complex property 896 is decoded as UTF-16 and must start with the marker string; a missing
    /// property means the shape is not a placeholder.
    /// </summary>
    private bool IsPlaceholderShape(PictureShape3 shape)
    {
        byte[] array = shape.GetComplexPropertyBytes(896);
        string text = null;
        if (array != null)
        {
            text = Encoding.Unicode.GetString(array);
            if (text.StartsWith("#@$pihdr#@$"))
            {
                return true;
            }
            return false;
        }
        return false;
    }

    private ElementHolder CreateTextBoxShape(PictureShape3 shape, ContentRange shapeInfo)
    {
        ElementHolder holder = new ElementHolder();
        ApplyShapeInfo(shapeInfo, holder, shape);
        ApplyTextBoxProperties(holder, shape);
        return holder;
    }

    /// <summary>
    /// Returns null when the shape has no blip record. An ArgumentException from the picture
    /// constructor is replaced by one carrying only the message "Bad Shape Format", so the original
    /// exception is not kept.
    /// </summary>
    private PictureShape2 CreatePictureShape(PictureShape3 shape, ContentRange shapeInfo)
    {
        EscherBlipRecord blipRecord = PictureShape3.GetShapeObject((EscherRecordBase2)shape);
        PictureShape2 picture = null;
        if (blipRecord == null)
        {
            return picture;
        }
        try
        {
            picture = new PictureShape2(blipRecord.GetBlipRecord());
        }
        catch (ArgumentException)
        {
            throw new ArgumentException("Bad Shape Format");
        }
        ApplyShapeInfo(shapeInfo, picture, shape);
        ApplyPictureFormat(picture, shape);
        return picture;
    }

    /// <summary>
    /// Every shape property is checked against uint.MaxValue, which means the property is absent.
    /// The font size comes from the high 16 bits: 0x00240000 gives 36. Semitransparent and Layout
    /// are changed only when their properties are absent, otherwise the TextWatermark defaults
    /// stay.
    /// </summary>
    private WatermarkBase CreateTextWatermark(PictureShape3 shape, WelriTec.Document document)
    {
        TextWatermark textWatermark = new TextWatermark(document);
        byte[] array = shape.GetComplexPropertyBytes(192);
        if (array != null)
        {
            textWatermark.Text = Encoding.Unicode.GetString(array).Replace(SpecialChars.NullString, string.Empty);
        }
        uint num = shape.GetPropertyValue(195);
        if (num != uint.MaxValue)
        {
            textWatermark.FontSize = (float)(num >> 16);
        }
        array = shape.GetComplexPropertyBytes(197);
        if (array != null)
        {
            textWatermark.FontName = Encoding.Unicode.GetString(array).Replace(SpecialChars.NullString, string.Empty);
        }
        num = shape.GetPropertyValue(385);
        if (num != uint.MaxValue)
        {
            textWatermark.Color = ColorConverter.ewm(num);
        }
        num = shape.GetPropertyValue(386);
        if (num == uint.MaxValue)
        {
            textWatermark.Semitransparent = false;
        }
        num = shape.GetPropertyValue(4);
        if (num == uint.MaxValue)
        {
            textWatermark.Layout = WatermarkLayout.Horizontal;
        }
        return textWatermark;
    }

    /// <summary>
    /// The blip index is 1-based, so index 3 reads the third entry of the blip store. Shape sizes
    /// are divided by 20: a width of 2880 gives 144, and with a picture width of 72 the scaling is
    /// 200. Height is compared only when the widths match, and ScalingAuto is turned off only when
    /// both match.
    /// </summary>
    private WatermarkBase CreatePictureWatermark(PictureShape3 shape, WelriTec.Document document, ContentRange shapeInfo)
    {
        PictureWatermark pictureWatermark = new PictureWatermark(document);
        if (shape.GetBlipIndex() > 0)
        {
            int index = shape.GetBlipIndex() - 1;
            var children = GetEncodingInfo().uha.fbi().Children();
            BlipStoreEntry blipStoreEntry = null;
            if (children != null && index < ((System.Collections.ICollection)children).Count)
            {
                blipStoreEntry = children[index] as BlipStoreEntry;
            }
            if (blipStoreEntry != null && blipStoreEntry.aeqj() != null)
            {
                pictureWatermark.WordPicture.afa(blipStoreEntry.aeqj().GetBlipRecord());
                pictureWatermark.OriginalPib = shape.GetBlipIndex();
                float height = shapeInfo.cky() / 20f;
                float width = shapeInfo.ckz() / 20f;
                if (width != pictureWatermark.WordPicture.Width)
                {
                    float scaling = width / pictureWatermark.WordPicture.Width * 100f;
                    pictureWatermark.Scaling = scaling;
                }
                else if (height != pictureWatermark.WordPicture.Height)
                {
                    float scaling2 = height / pictureWatermark.WordPicture.Height * 100f;
                    pictureWatermark.Scaling = scaling2;
                }
                else
                {
                    pictureWatermark.ScalingAuto = false;
                }
            }
        }
        uint num = shape.GetPropertyValue(265);
        uint num2 = shape.GetPropertyValue(264);
        // Washout is on when either property 265 or 264 is present, whatever its value.
        pictureWatermark.IsWashout = (num != uint.MaxValue || num2 != uint.MaxValue);
        return pictureWatermark;
    }

    /// <summary>
    /// Copies geometry and flags from the shape info onto the holder's element and marks whether it
    /// came from a header/footer reader. Alignment codes 1 to 3 map to left, center and right, and
    /// vertical codes 1 to 5 to top, center, bottom, inside and outside; any other code leaves the
    /// alignment unchanged.
    /// </summary>
    private void ApplyShapeInfo(ContentRange shapeInfo, ElementHolderBase holder, PictureShape3 shape)
    {
        holder.Element.ckv(shapeInfo.cky());
        holder.Element.ckm(shapeInfo.ckl());
        holder.Element.ckm(shapeInfo.ckn());
        holder.Element.ckb(shapeInfo.cka());
        holder.Element.ckm(shapeInfo.cko());
        holder.Element.ckm(shapeInfo.ckp());
        holder.Element.ckt(shapeInfo.ckz());
        holder.Element.ckd(shapeInfo.ckc());
        holder.Element.ckh(shapeInfo.ckg());
        holder.Element.ckj(shapeInfo.cki());
        holder.Element.ckf(shapeInfo.cke());
        holder.Element.ckb(shapeInfo.cka());
        ElementBase element = holder.Element;
        element.ckb(this is HeaderFooterPart);
        if (shape.get_ShapePosition() != null)
        {
            uint horizontal = shape.get_ShapePosition().eyv();
            switch (horizontal)
            {
                case 1u:
                    holder.Element.cle(ShapeHorizontalAlignment.Left);
                    break;
                case 2u:
                    holder.Element.cle(ShapeHorizontalAlignment.Center);
                    break;
                case 3u:
                    holder.Element.cle(ShapeHorizontalAlignment.Right);
                    break;
            }
            uint vertical = shape.get_ShapePosition().eyz();
            switch (vertical)
            {
                case 1u:
                    holder.Element.cle(ShapeVerticalAlignment.Top);
                    break;
                case 2u:
                    holder.Element.cle(ShapeVerticalAlignment.Center);
                    break;
                case 3u:
                    holder.Element.cle(ShapeVerticalAlignment.Bottom);
                    break;
                case 4u:
                    holder.Element.cle(ShapeVerticalAlignment.Inside);
                    break;
                case 5u:
                    holder.Element.cle(ShapeVerticalAlignment.Outside);
                    break;
            }
        }
        // Bit 0x20 of property 959 sets the flag: 0x20 or 0x21 gives true, 0x10 gives false, and
        // an absent property gives false.
        uint num2 = shape.GetPropertyValue(959);
        if (num2 != uint.MaxValue)
        {
            holder.Element.ckt((num2 & 0x20) == 32);
        }
        else
        {
            holder.Element.ckt(false);
        }
    }

    /// <summary>
    /// Values pass through only when present. Line width is divided by 12700, so 25400 becomes 2.
    /// Enum and alignment values are cast directly from the raw numbers, unlike the switch in
    /// ApplyShapeInfo.
    /// </summary>
    private void ApplyTextBoxProperties(ElementHolder textBox, PictureShape3 shape)
    {
        uint value = shape.GetPropertyValue(459);
        if (value != uint.MaxValue)
        {
            textBox.Style.wqb((float)value / 12700f);
        }
        value = shape.GetPropertyValue(461);
        if (value != uint.MaxValue)
        {
            textBox.Style.wqb((TextBoxLineStyle)value);
        }
        value = shape.GetPropertyValue(462);
        if (value != uint.MaxValue)
        {
            textBox.Style.wqb((LineDashing)value);
        }
        value = shape.GetPropertyValue(133);
        if (value != uint.MaxValue)
        {
            textBox.Style.wqb((WrapMode)value);
        }
        value = shape.GetPropertyValue(385);
        if (value != uint.MaxValue)
        {
            textBox.Style.wqf(ColorConverter.ewm(value));
        }
        value = shape.GetPropertyValue(448);
        if (value != uint.MaxValue)
        {
            textBox.Style.wqb(ColorConverter.ewm(value));
        }
        value = shape.GetPropertyValue(447);
        // An absent fill property is uint.MaxValue, whose 0x10 bit is set, so only a present value
        // with that bit clear removes the fill color.
        bool isFilled = (value & 0x10) == 16;
        if (!isFilled)
        {
            textBox.Style.wqf(System.Drawing.Color.Empty);
        }
        value = shape.GetPropertyValue(511);
        // The flag is true when bit 8 is clear: 0 or 7 give true, 8 gives false.
        if (value != uint.MaxValue)
        {
            textBox.Style.wqb((value & 8) == 0);
        }
        textBox.Style.wqf((float)shape.GetPropertyValue(128));
        if (shape.get_ShapePosition() != null)
        {
            if (shape.get_ShapePosition().eyv() != uint.MaxValue)
            {
                textBox.Style.cle((ShapeHorizontalAlignment)shape.get_ShapePosition().eyv());
            }
            if (shape.get_ShapePosition().eyz() != uint.MaxValue)
            {
                textBox.Style.cle((ShapeVerticalAlignment)shape.get_ShapePosition().eyz());
            }
            if (shape.get_ShapePosition().eyx() != uint.MaxValue)
            {
                textBox.Style.ckm((HorizontalOrigin)shape.get_ShapePosition().eyx());
            }
            if (shape.get_ShapePosition().ezb() != uint.MaxValue)
            {
                textBox.Style.ckm((VerticalOrigin)shape.get_ShapePosition().ezb());
            }
        }
        value = shape.GetPropertyValue(129);
        if (value != uint.MaxValue)
        {
            textBox.Style.wqb(value);
        }
        value = shape.GetPropertyValue(131);
        if (value != uint.MaxValue)
        {
            textBox.Style.wqg(value);
        }
        value = shape.GetPropertyValue(130);
        if (value != uint.MaxValue)
        {
            textBox.Style.wqf(value);
        }
        value = shape.GetPropertyValue(132);
        if (value != uint.MaxValue)
        {
            textBox.Style.wqh(value);
        }
    }

    /// <summary>
    /// Copies picture adjustments from shape properties, skipping absent ones. Fixed-point values
    /// are divided by 65536, and results at or above 65535 are shifted down by 65536 to become
    /// negative. Lengths are divided by 12700.
    /// </summary>
    internal void ApplyPictureFormat(PictureShape2 picture, PictureShape3 shape)
    {
        byte[] array = shape.GetComplexPropertyBytes(897);
        if (array != null)
        {
            picture.aczi().clx(Encoding.Unicode.GetString(array).Replace(SpecialChars.NullString, string.Empty));
        }
        uint value = shape.GetPropertyValue(265);
        if (value != uint.MaxValue)
        {
            // Values up to 4294934528 give 50 + value / 655, so 32750 gives 100. Larger values
            // give (value - 4294934528) / 655, so 4294934528 + 6550 gives 10. The division is
            // integer division before the float conversion.
            if (value <= 4294934528u)
            {
                picture.aczi().clz((float)(50u + value / 655u));
            }
            else
            {
                picture.aczi().clz((float)((value - 4294934528u) / 655u));
            }
        }
        value = shape.GetPropertyValue(264);
        if (value != uint.MaxValue)
        {
            // Integer division by 1310, so 65500 gives 50.
            picture.aczi().clx((int)(value / 1310u));
        }
        value = shape.GetPropertyValue(319);
        if (value != uint.MaxValue)
        {
            // The color mode is reset to Automatic first. Washout wins when the two earlier
            // settings read back 85 and 15. Otherwise value 6 gives black-and-white, 4 gives
            // grayscale, and 2 stays Automatic.
            picture.aczi().clx(PictureColor.Automatic);
            if (picture.aczi().cly() == 85f && picture.aczi().cmb() == 15)
            {
                picture.aczi().clx(PictureColor.Washout);
            }
            else if ((value & 6) == 6)
            {
                picture.aczi().clx(PictureColor.BlackAndWhite);
                picture.aczi().cmg(true);
            }
            else if ((value & 4) != 0)
            {
                picture.aczi().clx(PictureColor.Grayscale);
                picture.aczi().cmm(true);
            }
        }
        value = shape.GetPropertyValue(263);
        if (value != uint.MaxValue)
        {
            picture.aczi().clx(ColorConverter.ewm(value));
        }
        float factor;
        value = shape.GetPropertyValue(258);
        if (value != uint.MaxValue)
        {
            // For example 0xFFFF8000 divides to 65535.5 and is shifted to -0.5, while 0x00018000
            // gives 1.5.
            factor = (float)value / 65536f;
            if (factor >= 65535f)
            {
                factor -= 65536f;
            }
            picture.aczi().cmg(factor);
        }
        value = shape.GetPropertyValue(259);
        if (value != uint.MaxValue)
        {
            factor = (float)value / 65536f;
            if (factor >= 65535f)
            {
                factor -= 65536f;
            }
            picture.aczi().cme(factor);
        }
        value = shape.GetPropertyValue(256);
        if (value != uint.MaxValue)
        {
            factor = (float)value / 65536f;
            if (factor >= 65535f)
            {
                factor -= 65536f;
            }
            picture.aczi().cmc(factor);
        }
        value = shape.GetPropertyValue(257);
        if (value != uint.MaxValue)
        {
            factor = (float)value / 65536f;
            if (factor >= 65535f)
            {
                factor -= 65536f;
            }
            picture.aczi().cly(factor);
        }
        value = shape.GetPropertyValue(900);
        if (value != uint.MaxValue)
        {
            picture.aczi().cmb((float)value / 12700f);
        }
        value = shape.GetPropertyValue(902);
        if (value != uint.MaxValue)
        {
            picture.aczi().cmm((float)value / 12700f);
        }
        value = shape.GetPropertyValue(903);
        if (value != uint.MaxValue)
        {
            picture.aczi().cmn((float)value / 12700f);
        }
        value = shape.GetPropertyValue(901);
        if (value != uint.MaxValue)
        {
            picture.aczi().clx((float)value / 12700f);
        }
        value = shape.GetPropertyValue(127);
        if (value != uint.MaxValue)
        {
            picture.aczi().clx(shape.get_PropertyRecord().het().hff());
        }
    }

    /// <summary>
    /// Reads a run and may shorten it. Runs of one character or fewer are kept. Long runs are
    /// dropped when they are property-suppressed or null padded. Otherwise leading and trailing
    /// nulls are trimmed and the text is cut at the first separator in CharSets.aaxs, then at the
    /// first category change. The stream is rewound by the bytes not kept. The result is the
    /// requested length when nothing is cut, or the kept character count when the run is cut.
    /// </summary>
    private int ReadRunText(int length)
    {
        ReadTextOfLength(length);
        if (Text.Length <= 1)
        {
            return length;
        }
        if (Text.Length >= 10 && GetChildReader().fmx() && GetChildReader().fkv().aeqx(27139) == null)
        {
            Text = string.Empty;
            return length;
        }
        if (Text.Length > 10 && IsNullPadded())
        {
            Text = string.Empty;
            return length;
        }
        Text = Text.Trim(new char[1] { '\0' });
        int num = Text.IndexOfAny(CharSets.aaxs);
        if (num > -1)
        {
            // A separator at index 0 is kept as a one-character chunk so the reader always
            // advances.
            if (num == 0)
            {
                num = 1;
            }
            Text = Text.Substring(0, num);
            int boundary = FindCategoryBoundary(Text);
            if (boundary <= -1)
            {
                // Rewinds by the bytes not kept: with length 20 in Encoding.Unicode and 2
                // characters kept, 20 - 4 = 16 bytes.
                Source.puv().Position -= length - num * GetCharSize();
                return num;
            }
            if (boundary == 0)
            {
                boundary = 1;
            }
            Text = Text.Substring(0, boundary);
            Source.puv().Position -= length - boundary * GetCharSize();
            return boundary;
        }
        num = FindCategoryBoundary(Text);
        if (num > -1)
        {
            if (num == 0)
            {
                num = 1;
            }
            Text = Text.Substring(0, num);
            Source.puv().Position -= length - num * GetCharSize();
            return num;
        }
        // A leading '(' with property 27145 is split off alone so ClassifyChunk can report it as
        // Symbol.
        if (Text.Length > 1 && Text[0] == '(' && GetChildReader().fkv().aeqx(27145) != null)
        {
            num = 1;
            Text = Text.Substring(0, num);
            Source.puv().Position -= length - num * GetCharSize();
            return num;
        }
        return length;
    }

    /// <summary>
    /// Walks code points, skipping supplementary ones (65536 to 1114111) without counting them. If
    /// the fourth counted code point is the first whose category differs from the first, count is 3
    /// there and 2 is returned. Callers turn 0 into 1. The method restores any pending list-level
    /// boundary before returning a split point, and returns -1 for empty text or when no change is
    /// found.
    /// </summary>
    private int FindCategoryBoundary(string text)
    {
        if (string.IsNullOrEmpty(text))
        {
            return -1;
        }
        int count = 0;
        CharacterCategory characterCategory = CharacterCategory.Ascii;
        foreach (int code in new CharEnumerable(text))
        {
            if (code >= 65536 && code <= 1114111)
            {
                continue;
            }
            if (count == 0)
            {
                characterCategory = XmlReaderFactory2.aaxy(code);
            }
            if (count > 0)
            {
                CharacterCategory characterCategory2 = XmlReaderFactory2.aaxy(code);
                if (characterCategory2 != characterCategory)
                {
                    ApplyPendingRange();
                    return count - 1;
                }
            }
            count++;
        }
        return -1;
    }

    /// <summary>
    /// Same separator cut as in ReadRunText: keeps text up to the first separator, or one character
    /// when it is first, rewinds the stream and returns the new length.
    /// </summary>
    private int TrimToSeparator(int length)
    {
        int num = Text.IndexOfAny(CharSets.aaxs);
        if (num > -1)
        {
            if (num == 0)
            {
                num = 1;
            }
            Text = Text.Substring(0, num);
            Source.puv().Position -= length - num * GetCharSize();
            length = num;
        }
        return length;
    }

    /// <summary>
    /// True when the first character is '\0' and every later character matches the next; "\0xxx"
    /// and a lone "\0" both qualify. Text must not be empty, which MeasureRun ensures by testing
    /// for empty first.
    /// </summary>
    private bool IsNullPadded()
    {
        if (Text[0] != '\0')
        {
            return false;
        }
        for (int i = 1; i < Text.Length - 1; i++)
        {
            if (Text[i] != Text[i + 1])
            {
                return false;
            }
        }
        return true;
    }

    /// <summary>
    /// Checks run in this order: end of stream, run end lookup, end of subdocument, no run end, and
    /// the ChunkBase abuu() case, which reports Text with length 0. Without list levels the length
    /// is the byte distance to the run end; with them ComputeRunLength may shorten it.
    /// </summary>
    private int GetRunLength()
    {
        long position = Source.puv().Position;
        if (Positions.acxa(position))
        {
            ChunkType = WelriTec.Core.WordChunkType.DocumentEnd;
            return 0;
        }
        long num = ResolveOffset(position);
        if (Positions.acxj(position))
        {
            ChunkType = WelriTec.Core.WordChunkType.EndOfSubdocText;
            return 0;
        }
        if (num < 0)
        {
            ChunkType = WelriTec.Core.WordChunkType.DocumentEnd;
            return 0;
        }
        if (this is ChunkBase && ((ChunkBase)this).abuu())
        {
            ChunkType = WelriTec.Core.WordChunkType.Text;
            return 0;
        }
        if (listLevels == null || listLevels.Length == 0)
        {
            return (int)(num - position);
        }
        return ComputeRunLength((int)position, (int)num);
    }

    /// <summary>
    /// Measures the run ahead of time. If measuring fails or a boundary is already pending, the
    /// full length is used. Inside a table, a cell range is tried first, and when one is chosen the
    /// full length is returned. Otherwise the nearest boundary inside the run limits it, mapped to
    /// a stream position and clamped to the run end. For a run from 100 to 160 whose boundary maps
    /// to 130, the length is 30.
    /// </summary>
    private int ComputeRunLength(long start, long end)
    {
        int num = (int)(end - start);
        int measured = MeasureRun(num);
        if (measured == -1 || pendingRange != null)
        {
            return num;
        }
        pendingRange = null;
        int rangeStart = GetCurrentOffset();
        int rangeEnd = rangeStart + measured;
        if (IsInTable())
        {
            SelectCellRange(rangeStart, rangeEnd);
            if (pendingRange != null)
            {
                if (inNestedCell)
                {
                    return num;
                }
                return 0;
            }
        }
        SelectNearestRange(rangeStart, rangeEnd);
        if (pendingRange == null)
        {
            return num;
        }
        int position = rangeAtStart ? pendingRange.GetStart() : pendingRange.GetLength();
        int streamPosition = (int)Document.jnc().abbf((uint)position);
        if (streamPosition > end)
        {
            streamPosition = (int)end;
        }
        num = streamPosition - (int)start;
        return num;
    }

    /// <summary>
    /// The first matching entry wins. A start match needs the entry's level to equal nestingLevel
    /// and the run start to lie in [GetStart, GetLength). An end match needs the end level to equal
    /// nestingLevel - 1 and either an exact end or an already used start level of -1.
    /// </summary>
    private void SelectCellRange(int start, int end)
    {
        int num = NoIndex;
        for (int i = 0; i < listLevels.Length; i++)
        {
            DocumentPartInfo range = listLevels[i];
            if (range.GetRangeStart() == nestingLevel && inNestedCell)
            {
                if (range.GetStart() <= start && range.GetLength() > start)
                {
                    rangeAtStart = true;
                    num = i;
                    break;
                }
            }
            else if (range.GetRangeEnd() == nestingLevel - 1 && inNestedCell && (range.GetLength() == end || range.GetRangeStart() == -1))
            {
                rangeAtStart = false;
                num = i;
                break;
            }
        }
        ClonePendingRange(num);
    }

    /// <summary>
    /// Checks each entry's start (pass 0) and length (pass 1) and keeps the smallest boundary
    /// inside [start, end], skipping used ones set to int.MaxValue. The strict comparison means
    /// earlier entries win ties, and a start wins over its own equal length. For a run 10..18 with
    /// entries (5, 20) and (12, 15), the start 12 of the second entry is chosen.
    /// </summary>
    private void SelectNearestRange(int start, int end)
    {
        int num = NoIndex;
        int nearest = int.MaxValue;
        for (int i = 0; i < listLevels.Length; i++)
        {
            DocumentPartInfo range = listLevels[i];
            for (int pass = 0; pass < 2; pass++)
            {
                bool isStart = pass == 0;
                int position = isStart ? range.GetStart() : range.GetLength();
                if (position != int.MaxValue && position >= start && position < nearest && position <= end)
                {
                    nearest = position;
                    num = i;
                    rangeAtStart = isStart;
                }
            }
        }
        ClonePendingRange(num);
    }

    /// <summary>
    /// Keeps a clone for ApplyPendingRange and marks the original's chosen boundary as used, so
    /// later searches skip it until it is written back.
    /// </summary>
    private void ClonePendingRange(int index)
    {
        if (index == NoIndex)
        {
            pendingRange = null;
            return;
        }
        DocumentPartInfo range = listLevels[index];
        pendingRange = range.Clone();
        if (rangeAtStart)
        {
            range.SetStart(int.MaxValue);
            range.SetRangeStart(-1);
        }
        else
        {
            range.SetLength(int.MaxValue);
            range.SetRangeEnd(-1);
        }
    }

    /// <summary>
    /// Lookahead that reads and classifies the run, updates the table nesting state, and reports
    /// the character count left after the separator cut. It returns -1 for empty, null-padded or
    /// property-suppressed long runs, or for lengths below 1, which ReadTextOfLength would reject.
    /// Text, ChunkType and the stream position are always restored, so only the nesting fields
    /// change.
    /// </summary>
    private int MeasureRun(int length)
    {
        inNestedCell = false;
        int num = -1;
        if (length < 1)
        {
            return num;
        }
        long position = Source.puv().Position;
        ReadTextOfLength(length);
        RefreshChunkType();
        if (ChunkType == WelriTec.Core.WordChunkType.TableCell)
        {
            nestingLevel++;
            inNestedCell = true;
        }
        else if (ChunkType == WelriTec.Core.WordChunkType.TableRow)
        {
            nestingLevel = 0;
        }
        if (Text == string.Empty || IsNullPadded() || (Text.Length > 10 && GetChildReader().fmx() && GetChildReader().fkv().aeqx(27139) == null))
        {
            num = -1;
        }
        else
        {
            TrimToSeparator(length);
            num = Text.Length;
        }
        Text = string.Empty;
        ChunkType = WelriTec.Core.WordChunkType.Text;
        Source.puv().Position = position;
        return num;
    }

    /// <summary>
    /// Compares the value from Document.jnb().abmt() with the thresholds in order: 600, for
    /// example, is above Word2002MaxVersion and at most Word2003MaxVersion, so it gives Word2003.
    /// </summary>
    private DocumentVersion DetectDocumentVersion()
    {
        int num = Document.jnb().abmt();
        if (num < Word2000Version)
        {
            return DocumentVersion.Word97;
        }
        if (num == Word2000Version)
        {
            return DocumentVersion.Word2000;
        }
        if (num <= Word2002MaxVersion)
        {
            return DocumentVersion.Word2002;
        }
        if (num <= Word2003MaxVersion)
        {
            return DocumentVersion.Word2003;
        }
        return DocumentVersion.Word2007;
    }
}

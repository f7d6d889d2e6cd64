using System;
using System.Collections.Generic;
using System.IO;
using System.Text;

using WelriTec;
using WelriTec.Collections;
using WelriTec.Core;
using WelriTec.Core.DataStreamParser.Escher;
using WelriTec.Documents;


[CLSCompliant(false)]
internal abstract partial class DocumentChunkReader : IWordChunk
{
    #region Fileds
    private const int NIL = -1;
    private const int AW2000 = 544;
    private const int AW2003 = 594;
    private const int WORD2007VERSION = 616;
    public CompoundStorage FileStream;
    public DocumentReaderHost Context;
    protected IParentNode TextStore;
    protected string currentText = string.Empty;
    protected WordChunkType CurrentChunkType;
    protected int CharacterOffset;
    protected RangeCursorBase PieceDescriptors;
    protected WordSubdocument Subdocument;
    protected int ChunkStartCp;
    protected int ChunkEndCp;
    private BookmarkRef m_range;
    private ParagraphProperties2 m_paragraphProperties;
    private ParagraphProperties2 m_sectionParagraphProperties;
    private ChunkBlock[] m_blocks;
    private ChunkBlock m_lastBlock;
    private bool m_positionSaved;
    private ChunkBlock m_currentBlock;
    private bool m_blockMarked;
    private bool m_atBlockEnd;
    private int m_cellDepth;
    private bool m_inCell;
    private long m_FilePosition;
    private bool m_lineBreakPending;
    private long m_savedPosition = -1L;
    #endregion

    #region Constructors
    public DocumentChunkReader(CompoundStorage storage)
    {
        FileStream = storage;
    }

    protected DocumentChunkReader()
    {
    }
    #endregion

    #region Propertry
    public int CurrentStyleIndex
    {
        get { return CharacterOffset; }
    }

    public IParentNode Owner
    {
        get { return TextStore; }
    }

    /// <summary>
    /// type of current chunk.
    /// </summary>
    public WordChunkType ChunkType
    {
        get { return CurrentChunkType; }
        internal set { CurrentChunkType = value; }
    }

    internal long FilePosition
    {
        get { return m_FilePosition; }
        set { m_FilePosition = value; }
    }

    /// <summary>
    /// The chunk start position in whole text stream.
    /// </summary>
    internal long ChunkTextOffset
    {
        get
        {
            if (FileStream == null || FileStream.due() == null)
                return 0L;
            return FileStream.due().Position;
        }
    }

    public string ChunkText
    {
        get { return currentText; }
        set { currentText = value; }
    }

    internal bool PendingLineBreak
    {
        get { return m_lineBreakPending; }
        set { m_lineBreakPending = value; }
    }

    public BookmarkRef Range
    {
        get { return m_range; }
    }

    public ParagraphProperties2 PreviousChunk
    {
        get { return m_paragraphProperties; }
    }

    public ParagraphProperties2 NextChunkProperties
    {
        get { return m_sectionParagraphProperties; }
    }

    public ListIdProvider OleObjects
    {
        get { return Context.Styles.OleObjects; }
    }

    public bool IsBold
    {
        get { return PreviousChunk.Bold; }
    }

    public DocumentDrawing Drawings
    {
        get { return Context.Styles.Drawings; }
        set { Context.Styles.Drawings = value; }
    }

    public SubdocumentTable OfficeArt
    {
        get { return Context.Styles.OfficeArt; }
    }

    public WordBinaryDocument BinaryDocument
    {
        get { return Context.Styles; }
    }

    public int CurrentCp
    {
        get { return (int)Context.Styles.FindCharacterOffset((uint)FileStream.due().Position); }
        set
        {
            uint position = Context.Styles.ConvertCpToFileOffset((uint)value);
            FileStream.due().Position = position;
        }
    }

    public ChunkBlock[] Children
    {
        get
        {
            if (m_blocks == null)
                m_blocks = Context.Styles.BuildListFormats();
            return m_blocks;
        }
        set { m_blocks = value; }
    }

    public ChunkBlock CurrentBlock
    {
        get { return m_currentBlock; }
        set { m_currentBlock = value; }
    }

    public ChunkBlock LastBlock
    {
        get { return m_lastBlock; }
        set { m_lastBlock = value; }
    }

    public bool BlockMarked
    {
        get { return m_blockMarked; }
        set { m_blockMarked = value; }
    }

    public bool AtBlockEnd
    {
        get { return m_atBlockEnd; }
    }

    public DocumentVersion Version
    {
        get { return DetectVersion(); }
    }

    protected Encoding ValueEncoding
    {
        get { return Context.Styles.GetEncodingAt(FileStream.due().Position); }
    }

    protected ListOverrideHandle CurrentSection
    {
        get { return Owner.nhd(CurrentStyleIndex); }
    }

    internal int StartCp
    {
        get { return ChunkStartCp; }
    }

    internal int EndCp
    {
        get { return ChunkEndCp; }
    }
    #endregion

    #region Method
    protected internal int SizeOfCharInBytes()
    {
        int size = 1;
        if (ValueEncoding == Encoding.ASCII)
        {
            size = 1;
        }
        else if (ValueEncoding == Encoding.UTF8)
        {
            size = 1;
        }
        else if (ValueEncoding == Encoding.Unicode)
        {
            size = 2;
        }
        return size;
    }

    public virtual WordChunkType Kind()
    {
        Release();
        currentText = string.Empty;
        CurrentChunkType = WordChunkType.Text;
        int length = FindChunkLength();
        if (CurrentChunkType != WordChunkType.DocumentEnd
            && CurrentChunkType != WordChunkType.EndOfSubdocText
            && length > 0)
        {
            ChunkStartCp = ChunkEndCp;
            PieceDescriptors.SetPosition(PieceDescriptors.GetPosition() + ReadChunkText(length));
            ChunkEndCp = ChunkStartCp + currentText.Length;
            UpdateChunkType();
        }
        return CurrentChunkType;
    }

    public virtual PictureEscherData CreateTextRun(Document document)
    {
        return Context.CreateChunkStream(FileStream, Range.efv(), document);
    }

    public virtual FloatingShapeLayout GetShapeProperties()
    {
        return null;
    }

    public ComponentBase ReadShape()
    {
        Release();
        FloatingShapeLayout properties = GetShapeProperties();
        if (properties == null)
            return null;

        ShapeRecordBuilder shape = null;
        if (Drawings.ShapeIndex().ContainsKey(properties.GetId()))
            shape = Drawings.ShapeIndex()[properties.GetId()] as ShapeRecordBuilder;

        ComponentBase component = null;
        if (shape == null)
            return component;

        EscherShapeType shapeType = shape.GetShapeRecord().ull();
        if (shapeType == EscherShapeType.msosptMin)
        {
            if (shape.GetPicture() != null && shape.GetPicture().Blip() != null)
                component = CreatePicture(shape, properties);
        }
        else if (shapeType == EscherShapeType.msosptPictureFrame)
        {
            component = CreatePicture(shape, properties);
        }
        else if (shapeType == EscherShapeType.msosptTextBox)
        {
            component = CreateTextBox(shape, properties);
        }
        return component;
    }

    public FormFieldRecord ReadFormFieldData(FieldType fieldType)
    {
        FileStream.dug().Position = Range.efv();
        return new FormFieldRecord(fieldType, FileStream.duw());
    }

    public bool ReadWatermark(Document document)
    {
        bool result = false;
        if (this is HeaderFooterPart)
        {
            Release();
            FloatingShapeLayout properties = GetShapeProperties();
            if (properties == null)
                return false;

            ShapeRecordBuilder shape = null;
            if (Drawings.ShapeIndex().ContainsKey(properties.GetId()))
                shape = Drawings.ShapeIndex()[properties.GetId()] as ShapeRecordBuilder;

            if (shape != null && IsWatermarkShape(shape))
            {
                result = true;
                if (document.Watermark.Type != WatermarkType.NoWatermark)
                {
                    Drawings.RemoveShape(shape.GetShapeRecord().uky(), true);
                }
                else if (shape.GetShapeRecord().ull() == EscherShapeType.msosptTextPlainText)
                {
                    ApplyTextWatermark(shape, document);
                    (document.Watermark as TextWatermark).ShapeHeightInPixels = properties.GetHeight();
                    (document.Watermark as TextWatermark).ShapeWidthInPixels = properties.GetWidth();
                }
                else if (shape.GetShapeRecord().ull() == EscherShapeType.msosptPictureFrame
                    || shape.GetShapeRecord().ull() == EscherShapeType.msosptNotPrimitive)
                {
                    ApplyPictureWatermark(shape, document, properties);
                }
            }
        }
        return result;
    }

    public ChunkBlock[] RebuildChildren()
    {
        m_blocks = Context.Styles.BuildListFormats();
        return m_blocks;
    }

    public bool HasMoreText()
    {
        bool result = true;
        long position = FileStream.due().Position;
        if (PieceDescriptors.IsAtOrAfterRangeEnd(position))
            result = false;
        else if (FindNextBoundary(position) < 0L)
            result = false;
        return result;
    }

    public virtual void SavePosition()
    {
        if (!m_positionSaved)
        {
            m_savedPosition = FileStream.due().Position;
            m_positionSaved = true;
        }
    }

    public virtual void Release()
    {
        if (m_positionSaved)
        {
            FileStream.due().Position = m_savedPosition;
            m_positionSaved = false;
        }
    }

    public bool HasOleObjects()
    {
        return Context.Styles.HasOleObjects();
    }

    internal void CommitBlock()
    {
        if (m_currentBlock == null)
            return;

        int index = m_currentBlock.hrf();
        if (m_atBlockEnd)
        {
            m_blocks[index].hra(m_currentBlock.hrc());
            m_blocks[index].hrd(m_currentBlock.hqz());
        }
        else
        {
            m_blocks[index].hrb(m_currentBlock.hra());
            m_blocks[index].hqz(m_currentBlock.hre());
        }
        m_currentBlock = null;
    }

    protected void EnsureChildren()
    {
        if (m_blocks == null)
            m_blocks = Context.Styles.BuildListFormats();
    }

    protected virtual void Setup()
    {
        if (TextStore == null)
            TextStore = new IParentNode();
        CharacterOffset = TextStore.nhe();
    }

    protected virtual long FindNextBoundary(long position)
    {
        if (!PieceDescriptors.IsBeforeRangeStart(position))
            SeekTo(position);
        return PieceDescriptors.GetNextBoundary(position);
    }

    protected virtual void SeekTo(long position)
    {
        if (PieceDescriptors.SeekElement(position))
            LoadRange();
        if (PieceDescriptors.SeekRun(position))
            LoadParagraph();
    }

    protected WordChunkType GetChunkType(string text)
    {
        WordChunkType type = WordChunkType.Text;
        if (text.Length != 1)
            return type;

        char ch = text[0];
        switch (ch)
        {
            case '\0':
                type = WordChunkType.CurrentPageNumber;
                break;
            case '\u0001':
                type = WordChunkType.Image;
                break;
            case '\u0002':
                type = WordChunkType.Footnote;
                break;
            case '\u0005':
                type = WordChunkType.Annotation;
                break;
            case '\u0007':
                if (PreviousChunk.BoldInherited || PreviousChunk.Vanish || PreviousChunk.Sprms.GetBytes(29706) != null)
                    type = WordChunkType.TableRow;
                else if (PreviousChunk.Bold)
                    type = WordChunkType.TableCell;
                else
                    type = WordChunkType.Table;
                break;
            case '\u0008':
                type = WordChunkType.Shape;
                break;
            case '\u000B':
                type = WordChunkType.LineBreak;
                break;
            case '\u000C':
                type = GetPageBreakType();
                break;
            case '\r':
                if (ChunkTextOffset < PieceDescriptors.GetNextRightEdge())
                {
                    type = WordChunkType.LineBreak;
                    PendingLineBreak = true;
                }
                else if (PreviousChunk.TabCount > 1)
                {
                    if (PreviousChunk.Vanish)
                        type = WordChunkType.TableRow;
                    else if (PreviousChunk.Hidden
#if WELRITEC_UNSETTLED_LISTLEVELS_MLB // ListLevelTable.mlb held nowhere; PeekChunkType below decides the same chunk by Hidden alone
                        && !BinaryDocument.ListLevels.mlb(ChunkEndCp)
#endif
                        )
                        type = WordChunkType.TableCell;
                    else
                        type = WordChunkType.ParagraphEnd;
                }
                else if (Array.BinarySearch<int>(Context.Styles.CharacterPositions.GetOffsets(), CurrentCp) > 0
                    && CurrentCp != Context.Model.onr())
                {
                    type = WordChunkType.SectionEnd;
                }
                else
                {
                    type = WordChunkType.ParagraphEnd;
                }
                break;
            case '\u000E':
                type = WordChunkType.ColumnBreak;
                break;
            case '\u0013':
                type = WordChunkType.FieldBeginMark;
                break;
            case '\u0014':
                type = WordChunkType.FieldSeparator;
                break;
            case '\u0015':
                type = WordChunkType.FieldEndMark;
                break;
            default:
                if (ch == '(' && Range.eel()[27145] != null)
                    type = WordChunkType.Symbol;
                break;
        }
        return type;
    }

    protected virtual void UpdateChunkType()
    {
        CurrentChunkType = GetChunkType(currentText);
    }

    internal WordChunkType PeekChunkType(string text)
    {
        WordChunkType type = WordChunkType.Text;
        if (text.Length != 1)
            return type;

        char ch = text[0];
        switch (ch)
        {
            case '\0':
                type = WordChunkType.CurrentPageNumber;
                break;
            case '\u0001':
                type = WordChunkType.Image;
                break;
            case '\u0002':
                type = WordChunkType.Footnote;
                break;
            case '\u0005':
                type = WordChunkType.Annotation;
                break;
            case '\u0007':
                if (PreviousChunk.BoldInherited || PreviousChunk.Sprms.GetBytes(29706) != null)
                    type = WordChunkType.TableRow;
                else if (PreviousChunk.Bold)
                    type = WordChunkType.TableCell;
                else
                    type = WordChunkType.Table;
                break;
            case '\u0008':
                type = WordChunkType.Shape;
                break;
            case '\u000B':
                type = WordChunkType.LineBreak;
                break;
            case '\u000C':
                type = GetPageBreakType();
                break;
            case '\r':
                if (PreviousChunk.TabCount > 1)
                {
                    if (PreviousChunk.Vanish)
                        type = WordChunkType.TableRow;
                    else if (PreviousChunk.Hidden)
                        type = WordChunkType.TableCell;
                    else
                        type = WordChunkType.ParagraphEnd;
                }
                else if (Array.BinarySearch<int>(Context.Styles.CharacterPositions.GetOffsets(), CurrentCp) > 0
                    && CurrentCp != Context.Model.onr())
                {
                    type = WordChunkType.SectionEnd;
                }
                else
                {
                    type = WordChunkType.ParagraphEnd;
                }
                break;
            case '\u000E':
                type = WordChunkType.ColumnBreak;
                break;
            case '\u0013':
                type = WordChunkType.FieldBeginMark;
                break;
            case '\u0014':
                type = WordChunkType.FieldSeparator;
                break;
            case '\u0015':
                type = WordChunkType.FieldEndMark;
                break;
            default:
                if (ch == '(' && Range.eel()[27145] != null)
                    type = WordChunkType.Symbol;
                break;
        }
        return type;
    }

    private WordChunkType GetPageBreakType()
    {
        if (PieceDescriptors is ImageCursor)
            return WordChunkType.Text;

        int[] positions = Context.Navigator.peh().CharacterPositions.GetOffsets();
        int cp = 0;
        TableRowCursor rowCursor = PieceDescriptors as TableRowCursor;
        HeaderCursor headerCursor = PieceDescriptors as HeaderCursor;
        if (rowCursor != null)
            cp = positions[rowCursor.GetItemIndex() + 1];
        else if (headerCursor != null)
            cp = positions[headerCursor.GetHeaderLevel() + 1];

        uint offset = Context.Navigator.peh().ConvertCpToFileOffset((uint)cp);
        if (offset != FileStream.due().Position)
            return WordChunkType.PageBreak;
        return WordChunkType.SectionEnd;
    }

    internal WordChunkType GetChunkTypeAt(long position)
    {
        if (position > FileStream.due().Length || position < 0L)
            return WordChunkType.Text;

        long savedPosition = FileStream.due().Position;
        FileStream.due().Position = position;
        byte[] buffer = new byte[2];
        FileStream.due().Read(buffer, 0, 2);
        string text = ValueEncoding.GetString(buffer);
        WordChunkType type = PeekChunkType(text);
        FileStream.due().Position = savedPosition;
        return type;
    }

    protected void LoadRange()
    {
        PropertySet2 entry = PieceDescriptors.GetCurrentEntry();
        m_range = new BookmarkRef(entry, Owner);
    }

    protected void LoadParagraph()
    {
        ParagraphRecord run = PieceDescriptors.GetCurrentRun();
        ParagraphRecord record = null;
        run.Sprms.__n5feceb66ffc86f38d952786c();
        if (run.Sprms[26181] != null || run.Sprms[26182] != null)
        {
            byte[] data = run.Sprms.GetBytes(26182);
            if (data == null)
                data = run.Sprms.GetBytes(26181);
            int offset = BitConverter.ToInt32(data, 0);
            FileStream.dug().Position = offset;
            data = new byte[2];
            FileStream.dug().Read(data, 0, data.Length);
            short size = BitConverter.ToInt16(data, 0);
            record = new ParagraphRecord(FileStream.dug(), size, true);
        }
        if (record == null)
            record = run;

        CharacterOffset = run.StyleId;
        ListOverrideHandle section = CurrentSection;
        m_paragraphProperties = new ParagraphProperties2(record);
        m_sectionParagraphProperties = new ParagraphProperties2(record, section.ek());
    }

    protected void ReadText(int length)
    {
        if (length < 1)
            throw new ArgumentOutOfRangeException(Spire.CompoundFile.Doc.ClipboardData.b("", 2));

        byte[] buffer = new byte[length];
        FileStream.due().Read(buffer, 0, length);
        currentText = ValueEncoding.GetString(buffer);
    }

    protected int GetCharacterPosition(int cp, int delta)
    {
        uint current = Context.Styles.FindCharacterOffset((uint)FileStream.due().Position);
        uint start = Context.Styles.FindCharacterOffset((uint)cp);
        return (int)((current - start) - delta);
    }

    internal long GetStreamPosition(int offset, int cp, int extra)
    {
        uint start = Context.Styles.FindCharacterOffset((uint)cp);
        uint target = (uint)(offset + start + extra);
        return Context.Styles.FindStreamPosition(target);
    }
    #endregion

    #region Private Methods
    private bool HasNonZeroHighBytes(byte[] data)
    {
        if (data == null)
            return false;
        if (data.Length % 2 != 0)
            return false;

        for (int i = 1; i < data.Length; i += 2)
        {
            if (data[i] != 0)
                return true;
        }
        return false;
    }

    private WordChunkType PeekKind()
    {
        long position = FileStream.due().Position;
        WordChunkType type = Kind();
        FileStream.due().Position = position;
        return type;
    }

    private bool IsWatermarkShape(ShapeRecordBuilder shape)
    {
        bool result = false;
        byte[] data = shape.GetComplexProperty(896);
        if (data == null)
            return result;

        string name = Encoding.Unicode.GetString(data);
        if (name.StartsWith(Spire.CompoundFile.Doc.ClipboardData.b("", 1)))
            result = true;
        else if (name.StartsWith(Spire.CompoundFile.Doc.ClipboardData.b("", 1)))
            result = true;
        return result;
    }

    private TableInfo CreateTextBox(ShapeRecordBuilder shape, FloatingShapeLayout properties)
    {
        TableInfo textBox = new TableInfo();
        ApplyShapeLayout(properties, textBox, shape);
        ApplyTextBoxFormat(textBox, shape);
        return textBox;
    }

    private PictureComponent CreatePicture(ShapeRecordBuilder shape, FloatingShapeLayout properties)
    {
        BlipData container = ShapeRecordBuilder.ToPictureShape(shape);
        PictureComponent picture = null;
        if (container != null)
        {
            try
            {
                picture = new PictureComponent(container.GetImageData());
            }
            catch (ArgumentException)
            {
                throw new ArgumentException(Spire.CompoundFile.Doc.ClipboardData.b("", 3));
            }
            ApplyShapeLayout(properties, picture, shape);
            ApplyPictureFormat(picture, shape);
        }
        return picture;
    }

    private void ApplyTextWatermark(ShapeRecordBuilder shape, Document document)
    {
        document.awo(WatermarkType.TextWatermark);
        TextWatermark watermark = document.Watermark as TextWatermark;

        byte[] data = shape.GetComplexProperty(192);
        if (data != null)
            watermark.Text = Encoding.Unicode.GetString(data);

        uint value = shape.GetPropertyValue(195);
        if (value != uint.MaxValue)
            watermark.FontSize = (value >> 16);

        data = shape.GetComplexProperty(197);
        if (data != null)
            watermark.FontName = Encoding.Unicode.GetString(data);

        value = shape.GetPropertyValue(385);
        if (value != uint.MaxValue)
            watermark.Color = ColorConverter.sfe(value);

        value = shape.GetPropertyValue(386);
        if (value == uint.MaxValue)
            watermark.Semitransparent = false;

        value = shape.GetPropertyValue(4);
        if (value == uint.MaxValue)
            watermark.Layout = WatermarkLayout.Horizontal;
    }

    private void ApplyPictureWatermark(ShapeRecordBuilder shape, Document document, FloatingShapeLayout properties)
    {
        document.awo(WatermarkType.PictureWatermark);
        PictureWatermark watermark = document.Watermark as PictureWatermark;

        if (shape.GetShapeIdValue() > 0)
        {
            int index = shape.GetShapeIdValue() - 1;
            PictureBlipEntry blip = Drawings.DrawingGroup.hnd().hmy()[index] as PictureBlipEntry;
            if (blip != null && blip.Blip() != null)
            {
                watermark.WordPicture.SetImageRecord(blip.Blip().GetImageData());
                watermark.OriginalPib = shape.GetShapeIdValue();
                float height = properties.GetHeight() / 20f;
                float width = properties.GetWidth() / 20f;
                if (width == watermark.WordPicture.Width)
                {
                    if (height == watermark.WordPicture.Height)
                        watermark.ScalingAuto = false;
                    else
                        watermark.Scaling = height / watermark.WordPicture.Height * 100f;
                }
                else
                {
                    watermark.Scaling = width / watermark.WordPicture.Width * 100f;
                }
            }
        }

        uint washoutBrightness = shape.GetPropertyValue(265);
        uint washoutContrast = shape.GetPropertyValue(264);
        watermark.IsWashout = washoutBrightness != uint.MaxValue || washoutContrast != uint.MaxValue;
    }

    private void ApplyShapeLayout(FloatingShapeLayout properties, ComponentBase component, ShapeRecordBuilder shape)
    {
        component.GetOwner().SetHeight(properties.GetHeight());
        component.GetOwner().SetHorizontalOrigin(properties.GetHorizontalOrigin());
        component.GetOwner().SetVerticalOrigin(properties.GetVerticalOrigin());
        component.GetOwner().SetId(properties.GetId());
        component.GetOwner().SetWrapStyle(properties.GetWrapStyle());
        component.GetOwner().SetWrapType(properties.GetWrapType());
        component.GetOwner().SetWidth(properties.GetWidth());
        component.GetOwner().SetLeft(properties.GetLeft());
        component.GetOwner().SetRight(properties.GetRight());
        component.GetOwner().SetBottom(properties.GetBottom());
        component.GetOwner().SetTop(properties.GetTop());
        component.GetOwner().SetId(properties.GetId());

        ShapeAlignmentBase owner = component.GetOwner();
        owner.SetIsProtected(this is HeaderFooterPart);

        if (shape.GetShapeLayout() != null)
        {
            uint horizontal = shape.GetShapeLayout().dwc();
            switch (horizontal)
            {
                case 1:
                    component.GetOwner().SetHorizontalAlignment(ShapeHorizontalAlignment.Left);
                    break;
                case 2:
                    component.GetOwner().SetHorizontalAlignment(ShapeHorizontalAlignment.Center);
                    break;
                case 3:
                    component.GetOwner().SetHorizontalAlignment(ShapeHorizontalAlignment.Right);
                    break;
            }

            uint vertical = shape.GetShapeLayout().dwg();
            switch (vertical)
            {
                case 1:
                    component.GetOwner().SetVerticalAlignment(ShapeVerticalAlignment.Top);
                    break;
                case 2:
                    component.GetOwner().SetVerticalAlignment(ShapeVerticalAlignment.Center);
                    break;
                case 3:
                    component.GetOwner().SetVerticalAlignment(ShapeVerticalAlignment.Bottom);
                    break;
                case 4:
                    component.GetOwner().SetVerticalAlignment(ShapeVerticalAlignment.Inside);
                    break;
                case 5:
                    component.GetOwner().SetVerticalAlignment(ShapeVerticalAlignment.Outside);
                    break;
            }
        }

        uint flags = shape.GetPropertyValue(959);
        if (flags == uint.MaxValue)
            component.GetOwner().SetBehindText(false);
        else
            component.GetOwner().SetBehindText((flags & 32u) == 32u);
    }

    private void ApplyTextBoxFormat(TableInfo textBox, ShapeRecordBuilder shape)
    {
        uint value = shape.GetPropertyValue(459);
        if (value != uint.MaxValue)
            textBox.pes().SetLineWidth(value / 12700f);

        value = shape.GetPropertyValue(461);
        if (value != uint.MaxValue)
            textBox.pes().SetLineStyle((TextBoxLineStyle)value);

        value = shape.GetPropertyValue(462);
        if (value != uint.MaxValue)
            textBox.pes().SetLineDashing((LineDashing)value);

        value = shape.GetPropertyValue(133);
        if (value != uint.MaxValue)
            textBox.pes().SetWrapMode((WrapMode)value);

        value = shape.GetPropertyValue(385);
        if (value != uint.MaxValue)
            textBox.pes().SetFillColor(ColorConverter.sfe(value));

        value = shape.GetPropertyValue(448);
        if (value != uint.MaxValue)
            textBox.pes().SetLineColor(ColorConverter.sfe(value));

        value = shape.GetPropertyValue(447);
        bool filled = (value & 16u) == 16u;
        if (!filled)
            textBox.pes().SetFillColor(System.Drawing.Color.Empty);

        value = shape.GetPropertyValue(511);
        if (value != uint.MaxValue)
            textBox.pes().SetNoLine((value & 8u) == 0u);

        textBox.pes().SetTextId(shape.GetPropertyValue(128));

        if (shape.GetShapeLayout() != null)
        {
            if (shape.GetShapeLayout().dwc() != uint.MaxValue)
                textBox.pes().SetHorizontalAlignment((ShapeHorizontalAlignment)shape.GetShapeLayout().dwc());
            if (shape.GetShapeLayout().dwg() != uint.MaxValue)
                textBox.pes().SetVerticalAlignment((ShapeVerticalAlignment)shape.GetShapeLayout().dwg());
            if (shape.GetShapeLayout().dwe() != uint.MaxValue)
                textBox.pes().SetHorizontalOrigin((HorizontalOrigin)shape.GetShapeLayout().dwe());
            if (shape.GetShapeLayout().dwi() != uint.MaxValue)
                textBox.pes().SetVerticalOrigin((VerticalOrigin)shape.GetShapeLayout().dwi());
        }

        value = shape.GetPropertyValue(129);
        if (value != uint.MaxValue)
            textBox.pes().SetMarginLeft(value);

        value = shape.GetPropertyValue(131);
        if (value != uint.MaxValue)
            textBox.pes().SetMarginRight(value);

        value = shape.GetPropertyValue(130);
        if (value != uint.MaxValue)
            textBox.pes().SetMarginTop(value);

        value = shape.GetPropertyValue(132);
        if (value != uint.MaxValue)
            textBox.pes().SetMarginBottom(value);
    }

    internal void ApplyPictureFormat(PictureComponent picture, ShapeRecordBuilder shape)
    {
        byte[] data = shape.GetComplexProperty(897);
        if (data != null)
            picture.lnk().SetPictureName(Encoding.Unicode.GetString(data).Replace(Spire.CompoundFile.Doc.ClipboardData.b("", 16), string.Empty));

        uint value = shape.GetPropertyValue(265);
        if (value != uint.MaxValue)
        {
            if (value <= 4294934528u)
                picture.lnk().SetWidthPercent((50u + value / 655u));
            else
                picture.lnk().SetWidthPercent(((value - 4294934528u) / 655u));
        }

        value = shape.GetPropertyValue(264);
        if (value != uint.MaxValue && value < 64226u)
            picture.lnk().SetHeightPercent((value / 1310u));

        value = shape.GetPropertyValue(319);
        if (value != uint.MaxValue)
        {
            picture.lnk().SetPictureColor(PictureColor.Automatic);
            if (picture.lnk().GetWidthPercent() == 85f && picture.lnk().GetHeightPercent() == 15f)
            {
                picture.lnk().SetPictureColor(PictureColor.Washout);
            }
            else if ((value & 6u) == 6u)
            {
                picture.lnk().SetPictureColor(PictureColor.BlackAndWhite);
            }
            else if ((value & 4u) != 0u)
            {
                picture.lnk().SetPictureColor(PictureColor.Grayscale);
            }
        }

        value = shape.GetPropertyValue(263);
        if (value != uint.MaxValue)
            picture.lnk().SetOutlineColor(ColorConverter.sfe(value));

        value = shape.GetPropertyValue(258);
        if (value != uint.MaxValue)
        {
            float cropLeft = value / 65536f;
            if (cropLeft >= 65535f)
                cropLeft -= 65536f;
            picture.lnk().SetCropLeft(cropLeft);
        }

        value = shape.GetPropertyValue(259);
        if (value != uint.MaxValue)
        {
            float cropRight = value / 65536f;
            if (cropRight >= 65535f)
                cropRight -= 65536f;
            picture.lnk().SetCropTop(cropRight);
        }

        value = shape.GetPropertyValue(256);
        if (value != uint.MaxValue)
        {
            float cropTop = value / 65536f;
            if (cropTop >= 65535f)
                cropTop -= 65536f;
            picture.lnk().SetCropRight(cropTop);
        }

        value = shape.GetPropertyValue(257);
        if (value != uint.MaxValue)
        {
            float cropBottom = value / 65536f;
            if (cropBottom >= 65535f)
                cropBottom -= 65536f;
            picture.lnk().SetCropBottom(cropBottom);
        }

        value = shape.GetPropertyValue(900);
        if (value != uint.MaxValue)
            picture.lnk().SetHorizontalSpacing(value / 12700f);

        value = shape.GetPropertyValue(902);
        if (value != uint.MaxValue)
            picture.lnk().SetVerticalSpacing(value / 12700f);

        value = shape.GetPropertyValue(903);
        if (value != uint.MaxValue)
            picture.lnk().SetScaleY(value / 12700f);

        value = shape.GetPropertyValue(901);
        if (value != uint.MaxValue)
            picture.lnk().SetScaleX(value / 12700f);
    }

    private int ReadChunkText(int length)
    {
        ReadText(length);
        if (currentText.Length <= 1)
            return length;

        int index = -1;
        if (currentText.Length >= 10 && Range.egt() && Range.eel()[27139] == null)
        {
            currentText = string.Empty;
            return length;
        }
        if (currentText.Length > 10 && IsUniformPadding())
        {
            currentText = string.Empty;
            return length;
        }

        currentText = currentText.Trim(new char[1]);
        if ((index = currentText.IndexOfAny(ControlCodes.ControlCharList)) > -1)
        {
            if (index == 0)
                index = 1;
            currentText = currentText.Substring(0, index);
            int breakIndex = FindCategoryBreak(currentText);
            if (breakIndex <= -1)
            {
                FileStream.due().Position -= length - index * SizeOfCharInBytes();
                return index;
            }
            if (breakIndex == 0)
                breakIndex = 1;
            currentText = currentText.Substring(0, breakIndex);
            FileStream.due().Position -= length - breakIndex * SizeOfCharInBytes();
            return breakIndex;
        }

        if ((index = FindCategoryBreak(currentText)) > -1)
        {
            if (index == 0)
                index = 1;
            currentText = currentText.Substring(0, index);
            FileStream.due().Position -= length - index * SizeOfCharInBytes();
            return index;
        }

        if (currentText.Length > 1 && currentText[0] == '(' && Range.eel()[27145] != null)
        {
            index = 1;
            currentText = currentText.Substring(0, index);
            FileStream.due().Position -= length - index * SizeOfCharInBytes();
            return index;
        }
        return length;
    }

    private int FindCategoryBreak(string text)
    {
        if (string.IsNullOrEmpty(text))
            return -1;

        CharacterCategory category = TextFormatHelpers.GetCharacterCategory(text[0]);
        for (int i = 1; i < text.Length; i++)
        {
            if (TextFormatHelpers.GetCharacterCategory(text[i]) != category)
            {
                CommitBlock();
                return i - 1;
            }
        }
        return -1;
    }

    private int TrimAtControlChar(int length)
    {
        int index = -1;
        if ((index = currentText.IndexOfAny(ControlCodes.ControlCharList)) > -1)
        {
            if (index == 0)
                index = 1;
            currentText = currentText.Substring(0, index);
            FileStream.due().Position -= length - index * SizeOfCharInBytes();
            length = index;
        }
        return length;
    }

    private bool IsUniformPadding()
    {
        bool result = false;
        if (currentText[0] != 0)
            return result;

        result = true;
        for (int i = 1; i < currentText.Length - 1; i++)
        {
            if (currentText[i] != currentText[i + 1])
            {
                result = false;
                break;
            }
        }
        return result;
    }

    private int FindChunkLength()
    {
        long position = FileStream.due().Position;
        if (PieceDescriptors.IsAtOrAfterRangeEnd(position))
        {
            CurrentChunkType = WordChunkType.DocumentEnd;
            return 0;
        }

        long boundary = FindNextBoundary(position);
        if (PieceDescriptors.IsBreakAt(position))
        {
            CurrentChunkType = WordChunkType.EndOfSubdocText;
            return 0;
        }
        if (boundary < 0L)
        {
            CurrentChunkType = WordChunkType.DocumentEnd;
            return 0;
        }

        SubdocumentReader subdocumentReader = this as SubdocumentReader;
        if (subdocumentReader != null && subdocumentReader.HasAdvanced)
        {
            CurrentChunkType = WordChunkType.Text;
            return 0;
        }

        if (m_blocks == null || m_blocks.Length == 0)
            return (int)(boundary - position);
        return GetRunLength((int)position, (int)boundary);
    }

    private bool HasNoteMoved()
    {
        EndnoteSource endnoteSource = this as EndnoteSource;
        if (endnoteSource != null)
            return endnoteSource.jtu();

        FootnoteReader footnoteReader = this as FootnoteReader;
        if (footnoteReader != null)
            return footnoteReader.HasMoved;

        return false;
    }

    private int GetAnchorDistance(int start, int end)
    {
        int distance = end - start;
        SortedItemList<int, ChunkInfo> anchors = Context.Styles.OfficeArt.GetSubdocument(Subdocument);
        if (anchors == null)
            return distance;

        int currentCp = CurrentCp;
        List<int> positions = new List<int>();
        foreach (int position in anchors.Keys)
        {
            if (position >= currentCp || position <= end)
                positions.Add(position);
        }

        if (positions.Count > 0)
        {
            positions.Sort();
            distance = positions[0] - currentCp;
            if (distance == 0)
                distance = 1;
        }
        return distance;
    }

    private bool IsTextChunkUsable(int length)
    {
        m_inCell = false;
        if (length < 0)
            return false;

        if (CurrentChunkType == WordChunkType.TableCell)
        {
            m_cellDepth++;
            m_inCell = true;
        }
        else if (CurrentChunkType == WordChunkType.TableRow)
        {
            m_cellDepth = 0;
        }

        if (currentText == string.Empty || IsUniformPadding())
        {
            currentText = string.Empty;
            return false;
        }
        if (currentText.Length > 10 && Range.egt() && Range.eel()[27139] == null)
        {
            currentText = string.Empty;
            return false;
        }
        return true;
    }

    private int GetBlockLength(int start, int end)
    {
        int blockCp = m_atBlockEnd ? m_currentBlock.hrc() : m_currentBlock.hra();
        int blockEnd = (int)Context.Styles.ConvertCpToFileOffset((uint)blockCp);
        if (blockEnd > end)
            blockEnd = end;
        return blockEnd - start;
    }

    private int GetRunLength(long start, long end)
    {
        m_currentBlock = null;
        int length = (int)(end - start);
        int textLength = PeekTextLength(length);
        if (textLength == -1)
            return length;

        int startCp = CurrentCp;
        int endCp = startCp + textLength;
        if (IsBold)
        {
            FindEndBlock(startCp, endCp);
            if (m_currentBlock != null)
                return m_inCell ? length : 0;
        }

        FindStartBlock(startCp, endCp);
        if (m_currentBlock == null)
            return length;

        int blockCp = m_atBlockEnd ? m_currentBlock.hrc() : m_currentBlock.hra();
        int blockEnd = (int)Context.Styles.ConvertCpToFileOffset((uint)blockCp);
        if (blockEnd > end)
            blockEnd = (int)end;
        length = blockEnd - (int)start;
        return length;
    }

    private void FindEndBlock(int start, int end)
    {
        int index = -1;
        for (int i = 0; i < m_blocks.Length; i++)
        {
            ChunkBlock block = m_blocks[i];
            if (block.hqz() == m_cellDepth && m_inCell)
            {
                if (block.hrc() <= start && block.hra() > start)
                {
                    m_atBlockEnd = true;
                    index = i;
                    break;
                }
                continue;
            }

            if (block.hre() == m_cellDepth - 1 && m_inCell && (block.hra() == end || block.hqz() == -1))
            {
                m_atBlockEnd = false;
                index = i;
                break;
            }
        }
        SelectBlock(index);
    }

    private void FindStartBlock(int start, int end)
    {
        int index = -1;
        int nearest = int.MaxValue;
        for (int i = 0; i < m_blocks.Length; i++)
        {
            ChunkBlock block = m_blocks[i];
            bool isEnd = true;
            while (true)
            {
                int cp = isEnd ? block.hrc() : block.hra();
                if (cp != int.MaxValue && cp >= start && cp < nearest && cp <= end)
                {
                    nearest = cp;
                    index = i;
                    m_atBlockEnd = isEnd;
                }
                if (!isEnd)
                    break;
                isEnd = false;
            }
        }
        SelectBlock(index);
    }

    private void SelectBlock(int index)
    {
        if (index == -1)
        {
            m_currentBlock = null;
            return;
        }

        ChunkBlock block = m_blocks[index];
        m_currentBlock = block.hrb();
        if (m_atBlockEnd)
        {
            block.hra(int.MaxValue);
            block.hrd(-1);
        }
        else
        {
            block.hrb(int.MaxValue);
            block.hqz(-1);
        }
    }

    private int PeekTextLength(int length)
    {
        m_inCell = false;
        int result = -1;
        if (length < 1)
            return result;

        long position = FileStream.due().Position;
        ReadText(length);
        UpdateChunkType();
        if (CurrentChunkType == WordChunkType.TableCell)
        {
            m_cellDepth++;
            m_inCell = true;
        }
        else if (CurrentChunkType == WordChunkType.TableRow)
        {
            m_cellDepth = 0;
        }

        if (currentText == string.Empty
            || IsUniformPadding()
            || (currentText.Length > 10 && Range.egt() && Range.eel()[27139] == null))
        {
            result = -1;
        }
        else
        {
            TrimAtControlChar(length);
            result = currentText.Length;
        }

        currentText = string.Empty;
        CurrentChunkType = WordChunkType.Text;
        FileStream.due().Position = position;
        return result;
    }

    private int GetSymbolLength(int length)
    {
        int result = length;
        if (Range.eel()[27145] == null)
            return result;
        if (length <= 1)
            return result;

        long position = FileStream.due().Position;
        ReadText(length);
        if (currentText[0] == '(')
            result = 1;
        FileStream.due().Position = position;
        currentText = string.Empty;
        return result;
    }

    private DocumentVersion DetectVersion()
    {
        int version = Context.Model.PropertyTableLength();
        if (version < AW2000)
            return DocumentVersion.Word97;
        if (version == AW2000)
            return DocumentVersion.Word2000;
        if (version <= AW2003)
            return DocumentVersion.Word2002;
        if (version <= WORD2007VERSION)
            return DocumentVersion.Word2003;
        return DocumentVersion.Word2007;
    }
    #endregion
}

/*
 * Lays out converted page content into page sections and writes binary document records with an
 * offset table. PageLayout decides when to open a page, comparing page size and margins with the
 * current section's format attributes, and builds padded format attributes for layout items.
 * RecordSerializer and DocumentStreams.WriteRecord write records to a binary stream and store each
 * record's start position and byte length in a RecordSet2 according to the record's type.
 * DocumentStreams must be loaded before it is flushed or saved, because its readers and its record
 * set are only created by LoadFromStream.
 */
using LanvoDex.General.Paper.Word.ToFlowDoucment.Format;
using LanvoDex.General.Paper.Word.ToFlowDoucment.PageElement;

internal abstract partial class PageLayout : ConverterBase {
    private const float DefaultSpacing = 0.25f;
    /// <summary>
    /// Passed as the tolerance argument to LayoutGeometry.AlmostEqual in MarginsChanged;
    /// PageSizeChanged uses the two-argument overload instead.
    /// </summary>
    private const float MarginTolerance = 30f;
    /// <summary>
    /// Set to 1 and 1.5 in the static constructor and multiplied by elem.ebu() in BuildItemFormat.
    /// </summary>
    private static readonly float WidthPaddingFactor;
    private static readonly float HeightPaddingFactor;
    /// <summary>
    /// Set through Suspended; when true, LayoutPage adds a page even if nothing else requires one.
    /// </summary>
    private bool suspended;
    internal PageLayout(ConversionContext dataItems) : base(null, dataItems) {
    }
    /// <summary>
    /// Resets two host values through ggz and ggw with 0f, closes the open paragraph, then adds a
    /// page whose width and height come from pageSize and whose margins come from
    /// blockBoundsClient.
    /// </summary>
    internal void LayoutPage(System.Drawing.SizeF pageSize, System.Drawing.RectangleF blockBoundsClient) {
        bool pageSizeChanged = MarginsChanged(pageSize, blockBoundsClient);
        LayoutHost.ggz(0f);
        LayoutHost.ggw(0f);
        pageSizeChanged = true;
        AppendClosingParagraph();
        // pageSizeChanged is true at this point, so the condition holds on every call and each
        // page gets margin attributes.
        if (pageSizeChanged || LayoutHost.gha().ekq() == 0 || PageSizeChanged(pageSize) || suspended) {
            AddPage(pageSize, blockBoundsClient, pageSizeChanged);
        }
    }
    /// <summary>
    /// Adds an empty paragraph after a trailing text run that does not end in a carriage return.
    /// For example, a last run of "Hello" adds a new SectionElement holding an empty Regular
    /// PageRun, while "Hi\r" or a one-character run adds nothing.
    /// </summary>
    private void AppendClosingParagraph() {
        SectionElement line;
        PageRun lastRun;
        if (LayoutHost.gha().ekq() == 0) {
            return;
        }
        if (LayoutHost.ggx().ekq() == 0) {
            return;
        }
        line = LayoutHost.ggw() as SectionElement;
        if (line == null) {
            return;
        }
        if (line.ekq() == 0) {
            return;
        }
        if (!(line[line.ekq() - 1] is PageRun)) {
            return;
        }
        lastRun = (PageRun)line[line.ekq() - 1];
        if (lastRun.gec().Length <= 1) {
            return;
        }
        if (lastRun.gec()[lastRun.gec().Length - 1] == '\r') {
            return;
        }
        line = new SectionElement(new FormatAttributes());
        line.Add(new PageRun("", SuperscriptStateEnum.Regular, new FormatAttributes(), 0));
        LayoutHost.ggx().Add(line);
    }
    /// <summary>
    /// Only a BlockCollection is accepted; any other element throws, and the message uses this
    /// layout's ToString, not the element's. The result is exactly ofv's result, computed with a
    /// fresh ElementList.
    /// </summary>
    internal override bool ProcessItem(LayoutItem2 pdfElement) {
        BlockCollection block = pdfElement as BlockCollection;
        if (block == null) {
            throw new System.ArgumentException("An unexpected element in Render: " + ToString());
        }
        bool pageSizeChanged = true;
        ElementList blockState = new ElementList();
        pageSizeChanged &= ofv(block, blockState);
        return pageSizeChanged;
    }
    private bool PageSizeChanged(System.Drawing.SizeF newSize) {
        float width = (float)LayoutHost.ggx().ekr().zxz(FormatAttributeEnum.Width);
        float height = (float)LayoutHost.ggx().ekr().zxz(FormatAttributeEnum.Height);
        return !LayoutGeometry.AlmostEqual(width, newSize.Width) || !LayoutGeometry.AlmostEqual(height, newSize.Height);
    }
    /// <summary>
    /// Reports a change when no page exists yet or when the current attributes lack TopMargin.
    /// Otherwise it compares only the top and left margins.
    /// </summary>
    private bool MarginsChanged(System.Drawing.SizeF newSize, System.Drawing.RectangleF newClipRect) {
        bool pageSizeChanged = false;
        if (LayoutHost.gha().ekq() == 0) {
            pageSizeChanged = true;
        } else if (!LayoutHost.ggx().ekr().zxy(FormatAttributeEnum.TopMargin)) {
            pageSizeChanged = true;
        } else {
            float top = (float)LayoutHost.ggx().ekr().zxz(FormatAttributeEnum.TopMargin);
            pageSizeChanged = !LayoutGeometry.AlmostEqual(top, newClipRect.Top, MarginTolerance);
            float left = (float)LayoutHost.ggx().ekr().zxz(FormatAttributeEnum.LeftMargin);
            pageSizeChanged |= !LayoutGeometry.AlmostEqual(left, newClipRect.Left, MarginTolerance);
        }
        return pageSizeChanged;
    }
    /// <summary>
    /// Margins are derived from the clip rectangle before ArrayUtil2.ekj is applied. For a 612x792
    /// page with clip top 72, bottom 720, left 54 and right 558, the values are top 72, bottom
    /// 792-720=72, left 54 and right 612-558=54.
    /// </summary>
    private void AddPage(System.Drawing.SizeF pageSize, System.Drawing.RectangleF newClipRect, bool pageSizeChanged) {
        FormatAttributes dataItemsPrototype = new FormatAttributes();
        dataItemsPrototype.zxy(FormatAttributeEnum.Width, (object)pageSize.Width);
        dataItemsPrototype.zxy(FormatAttributeEnum.Height, (object)pageSize.Height);
        if (pageSizeChanged) {
            dataItemsPrototype.zxy(FormatAttributeEnum.TopMargin, (object)ArrayUtil2.ekj(newClipRect.Top, 0f));
            dataItemsPrototype.zxy(FormatAttributeEnum.BottomMargin, (object)ArrayUtil2.ekj(pageSize.Height - newClipRect.Bottom, 0f));
            dataItemsPrototype.zxy(FormatAttributeEnum.LeftMargin, (object)ArrayUtil2.ekj(newClipRect.Left, 0f));
            dataItemsPrototype.zxy(FormatAttributeEnum.RightMargin, (object)ArrayUtil2.ekj(pageSize.Width - newClipRect.Right, 0f));
        }
        PageBreak page = new PageBreak(dataItemsPrototype);
        // The page is added to the gha() list and also passed to ggz.
        LayoutHost.gha().Add(page);
        LayoutHost.ggz(page);
    }
    /// <summary>
    /// Runs up to LayoutHelper.DefaultColumnCount passes. Because the flag is only ORed, the loop
    /// stops early only if all three steps return false on the first pass; once any step returns
    /// true, every remaining pass runs. If the count is zero or less, nothing runs.
    /// </summary>
    internal static void WalkLayout(ElementCollection2 line, ElementList blockState) {
        bool lineIsEmpty = false;
        int pass = 0;
        while (pass < LayoutHelper.DefaultColumnCount) {
            lineIsEmpty |= LayoutHelper.ArrangeContentInto(line, blockState);
            lineIsEmpty |= BoxRules.adgw(line, blockState);
            lineIsEmpty |= LayoutHelper.CollectWidthOrdered(line, blockState);
            if (!lineIsEmpty) {
                break;
            }
            // Called between passes, before the three steps run again.
            line.getBlockState();
            pass++;
        }
    }
    internal bool Suspended {
        set {
            suspended = value;
        }
    }
    /// <summary>
    /// Height is the bounds height plus ebu()*1.5, and width is the larger of ebr() and the bounds
    /// width plus ebu()*1. For example, a height of 20, width of 100, ebr() of 120 and ebu() of 4
    /// give a height of 26 and a width of 124.
    /// </summary>
    protected FormatAttributes BuildItemFormat(LayoutItem2 elem) {
        FormatAttributes result = new FormatAttributes();
        result.zxy(FormatAttributeEnum.Y, (object)elem.gif().Y);
        result.zxy(FormatAttributeEnum.Height, (object)(elem.gif().Height + elem.ebu() * HeightPaddingFactor));
        result.zxy(FormatAttributeEnum.X, (object)elem.gif().X);
        result.zxy(FormatAttributeEnum.Width, (object)(System.Math.Max(elem.ebr(), elem.gif().Width) + elem.ebu() * WidthPaddingFactor));
        return result;
    }
    /// <summary>
    /// Registers the block with its padded format overrides, then passes the block's bottom edge to
    /// ggz.
    /// </summary>
    protected void RegisterBlock(ContainerElement block) {
        FormatAttributes blockPropertyOverrides = BuildItemFormat(block);
        LayoutHost.ggy().Add(new PageLayoutItem(block, false, true, block.pjn(), blockPropertyOverrides));
        LayoutHost.ggz(block.gif().Bottom);
    }
    static PageLayout() {
        WidthPaddingFactor = 1f;
        HeightPaddingFactor = 1.5f;
    }
}
/// <summary>
/// Handlers are keyed by their concrete type, so registering a second instance of the same type
/// replaces the first.
/// </summary>
internal class RecordSerializer : System.IO.BinaryReader {
    private System.Collections.Hashtable handlers;
    public RecordSerializer(System.IO.Stream inputStream) : base(inputStream) {
        handlers = new System.Collections.Hashtable();
    }
    /// <summary>
    /// Returns null when no handler of that type is registered, because Hashtable returns null for
    /// a missing key.
    /// </summary>
    public RecordBase2 GetHandler(System.Type t) {
        return (RecordBase2)handlers[t];
    }
    public void RegisterHandler(RecordBase2 elementCreator) {
        handlers[elementCreator.GetType()] = elementCreator;
    }
    /// <summary>
    /// Copies the whole input from position 0, then appends each handler. Hashtable enumeration
    /// order is unspecified, so records are not written in registration order. Positions are
    /// measured on the writer's stream, so content already in that stream shifts them.
    /// </summary>
    public void WriteAll(RecordSet2 xrefEntry, System.IO.Stream stream) {
        System.IO.BinaryWriter writer = new System.IO.BinaryWriter(stream);
        BaseStream.Position = 0;
        writer.Write(ReadBytes((int)BaseStream.Length));
        foreach (RecordBase2 elementCreator in handlers.Values) {
            long position = writer.BaseStream.Position;
            elementCreator.Write(writer);
            StoreOffsets(xrefEntry, elementCreator, position, writer.BaseStream.Position - position);
        }
    }
    /// <summary>
    /// ParagraphRecord stores only its position. Handler types outside these five leave xrefEntry
    /// unchanged.
    /// </summary>
    private void StoreOffsets(RecordSet2 xrefEntry, RecordBase2 elementCreator, long position, long length) {
        if (elementCreator is PlcfIndex) {
            xrefEntry.rbk = position;
            xrefEntry.rbl = length;
        } else if (elementCreator is ObjectListRecord) {
            xrefEntry.rbi = position;
            xrefEntry.rbj = length;
        } else if (elementCreator is ParagraphRecord) {
            xrefEntry.rcy = position;
        } else if (elementCreator is StyleRecord) {
            xrefEntry.raw = position;
            xrefEntry.rax = length;
        } else if (elementCreator is ImageRecord) {
            xrefEntry.rbo = position;
            xrefEntry.rbp = length;
        }
    }
}
internal partial class DocumentStreams {
    private System.IO.BinaryReader primaryReader;
    private System.IO.BinaryReader secondaryReader;
    private System.IO.BinaryWriter primaryWriter;
    private System.IO.BinaryWriter secondaryWriter;
    /// <summary>
    /// Set through SetContentEnd and used by FlushContent as the end of the bytes that follow the
    /// record set.
    /// </summary>
    private long contentEnd;
    /// <summary>
    /// Position just after the record set read in LoadFromStream.
    /// </summary>
    private long recordSetEnd;
    private StreamContainer container;
    private System.IO.BinaryReader cacheReader;
    private System.IO.BinaryWriter cacheWriter;
    public System.IO.BinaryReader PrimaryReader {
        get {
            return primaryReader;
        }
    }
    public System.IO.BinaryReader SecondaryReader {
        get {
            return secondaryReader;
        }
    }
    public System.IO.BinaryWriter PrimaryWriter {
        get {
            return primaryWriter;
        }
    }
    public System.IO.BinaryWriter SecondaryWriter {
        get {
            return secondaryWriter;
        }
    }
    public long ContentEnd {
        get {
            return contentEnd;
        }
    }
    public void SetContentEnd(long value) {
        contentEnd = value;
    }
    /// <summary>
    /// Only the writers are created here. The readers stay null until LoadFromStream, so CloseAll
    /// or FlushContent called before loading throws a NullReferenceException.
    /// </summary>
    public DocumentStreams() {
        primaryWriter = new System.IO.BinaryWriter(new System.IO.MemoryStream());
        secondaryWriter = new System.IO.BinaryWriter(new System.IO.MemoryStream());
        cacheWriter = new System.IO.BinaryWriter(new System.IO.MemoryStream());
    }
    internal RecordSet2 RecordSet {
        get {
            return oha;
        }
    }
    public System.IO.BinaryReader CacheReader {
        get {
            return cacheReader;
        }
    }
    public System.IO.BinaryWriter CacheWriter {
        get {
            return cacheWriter;
        }
    }
    public void LoadFromFile(string filePath) {
        // FileMode.Open throws if the file does not exist.
        using (System.IO.FileStream inputStream = new System.IO.FileStream(filePath, System.IO.FileMode.Open)) {
            LoadFromStream(inputStream);
        }
    }
    /// <summary>
    /// The record set must be read first because its IsExtended value chooses the substream name
    /// used for the primary reader.
    /// </summary>
    public void LoadFromStream(System.IO.Stream inputStream) {
        container = new StreamContainer(inputStream);
        secondaryReader = new System.IO.BinaryReader(container.zng().zmx(""));
        SecondaryReader.BaseStream.Position = 0;
        oha = new RecordSet2();
        oha.Read(SecondaryReader);
        recordSetEnd = SecondaryReader.BaseStream.Position;
        primaryReader = new System.IO.BinaryReader(container.zng().zmx(oha.IsExtended ? "" : ""));
        // The cache substream is optional; an InvalidOperationException leaves cacheReader null.
        try {
            cacheReader = new System.IO.BinaryReader(container.zng().zmx(""));
        } catch (System.InvalidOperationException) {
        }
    }
    public void CloseAll() {
        PrimaryReader.Close();
        SecondaryReader.Close();
        PrimaryWriter.Close();
        SecondaryWriter.Close();
    }
    /// <summary>
    /// Copies the primary content into the primary writer, then writes the record set followed by
    /// the bytes from recordSetEnd up to ContentEnd. For example, with recordSetEnd 900 and
    /// ContentEnd 1500, 600 bytes are copied. A ContentEnd below recordSetEnd gives a negative
    /// count, and ReadBytes throws.
    /// </summary>
    public void FlushContent() {
        PrimaryReader.BaseStream.Position = 0;
        PrimaryWriter.Write(PrimaryReader.ReadBytes((int)PrimaryReader.BaseStream.Length));
        int oldUpdateBytesLength = (int)ContentEnd - (int)recordSetEnd;
        oha.Write(SecondaryWriter);
        SecondaryReader.BaseStream.Position = recordSetEnd;
        SecondaryWriter.Write(SecondaryReader.ReadBytes(oldUpdateBytesLength));
    }
    /// <summary>
    /// Offsets are positions in the primary writer's stream. ParagraphRecord stores only its
    /// offset, and a record of an unlisted type is written without being recorded.
    /// </summary>
    public void WriteRecord(RecordBase2 elementCreator) {
        long offset = PrimaryWriter.BaseStream.Position;
        elementCreator.Write(PrimaryWriter);
        long size = PrimaryWriter.BaseStream.Position - offset;
        if (elementCreator is PlcfIndex) {
            oha.rbk = offset;
            oha.rbl = size;
        } else if (elementCreator is ObjectListRecord) {
            oha.rbi = offset;
            oha.rbj = size;
        } else if (elementCreator is ParagraphRecord) {
            oha.rcy = offset;
        } else if (elementCreator is StyleRecord) {
            oha.raw = offset;
            oha.rax = size;
        } else if (elementCreator is ImageRecord) {
            oha.rbo = offset;
            oha.rbp = size;
        } else if (elementCreator is NameTable) {
            oha.rcw = offset;
            oha.rcx = size;
        } else if (elementCreator is FontRecord3) {
            oha.rdm = offset;
            oha.rdn = size;
        } else if (elementCreator is LinkRecord) {
            oha.rei = offset;
            oha.rej = size;
        } else if (elementCreator is ShapeRecord2) {
            oha.rfe = offset;
            oha.rff = size;
        }
    }
    internal void SaveToFile(string filePath) {
        // FileMode.Create overwrites an existing file.
        using (System.IO.FileStream outputStream = new System.IO.FileStream(filePath, System.IO.FileMode.Create, System.IO.FileAccess.Write)) {
            SaveToStream(outputStream);
            outputStream.Flush();
            outputStream.Close();
        }
    }
    /// <summary>
    /// Writes the record set again at the start of the secondary stream. Each named substream is
    /// removed before the writer stream is added under the same name, and znk then writes the
    /// container to outputStream.
    /// </summary>
    internal void SaveToStream(System.IO.Stream outputStream) {
        SecondaryWriter.BaseStream.Position = 0;
        oha.Write(SecondaryWriter);
        container.zng().Remove("");
        container.zng().Add("", SecondaryWriter.BaseStream);
        string contentStreamName = oha.IsExtended ? "" : "";
        container.zng().Remove(contentStreamName);
        container.zng().Add(contentStreamName, PrimaryWriter.BaseStream);
        container.zng().Remove("");
        container.zng().Add("", CacheWriter.BaseStream);
        container.znk(outputStream);
    }
}

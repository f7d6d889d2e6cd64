internal partial class RtfDocumentReader : System.IDisposable
{
    /// <summary>
    /// Built once in the constructor from a decoded pattern, like groupRegex and suffixPattern
    /// below; Dispose sets all three to null.
    /// </summary>
    private System.Text.RegularExpressions.Regex controlWordRegex;

    private System.Text.RegularExpressions.Regex groupRegex;

    private System.Text.RegularExpressions.Regex suffixPattern;

    /// <summary>
    /// Created by LoadDocument over the RtfInputStream that the constructor wraps around its
    /// TextReader; Dispose disposes it and then sets the field to null.
    /// </summary>
    private RtfTokenizer tokenizer;

    /// <summary>
    /// Starts as RtfTableType.None when the reader is constructed.
    /// </summary>
    private WelriTec.Documents.RtfTableType currentTableType;

    /// <summary>
    /// Keyed by string; fontsStack holds dictionaries of this same type.
    /// </summary>
    private System.Collections.Generic.Dictionary<string, FontDefinition> styleEntries;

    /// <summary>
    /// Keyed by integer; listEntriesStack holds dictionaries of this same type.
    /// </summary>
    private System.Collections.Generic.Dictionary<int, RtfColor> listEntries;

    private System.Collections.Generic.Stack<string> fontNameStack;

    private System.Collections.Generic.Stack<System.Collections.Generic.Dictionary<string, FontDefinition>> fontsStack;

    private System.Collections.Generic.Stack<System.Collections.Generic.Dictionary<int, RtfColor>> listEntriesStack;

    /// <summary>
    /// Keyed by integer; cellFormatStack, rowCellFormatStack and cellFormatsStack each hold
    /// dictionaries of this same type.
    /// </summary>
    private System.Collections.Generic.Dictionary<int, WelriTec.Formatting.CellFormat> cellFormats;

    /// <summary>
    /// Starts at 1, not 0; depthStack is the stack of integers beside it.
    /// </summary>
    private int depth;

    /// <summary>
    /// Set by LoadDocument, which then clears the font state on its DOP element.
    /// </summary>
    private WelriTec.Document document;

    /// <summary>
    /// Set by LoadDocument from BuildCharacterFormat, after the tokenizer and document fields are
    /// already assigned.
    /// </summary>
    private CharFormatState characterStyle;

    private System.Collections.Generic.Stack<int> codePages;

    private System.Collections.Generic.Stack<string> bookmarkNameStack;

    private System.Collections.Generic.Stack<string> fieldNames;

    private System.Collections.Generic.Stack<string> pendingNames;

    private System.Collections.Generic.Stack<string> listNameStack;

    private System.Collections.Generic.Stack<System.Collections.Generic.Dictionary<int, WelriTec.Formatting.CellFormat>> cellFormatStack;

    private System.Collections.Generic.Stack<System.Collections.Generic.Dictionary<int, WelriTec.Formatting.CellFormat>> rowCellFormatStack;

    private System.Collections.Generic.Stack<CharFormatState> groupStateStack;

    /// <summary>
    /// LoadDocument assigns a fresh ColumnState here.
    /// </summary>
    private ColumnState currentColumnState;

    /// <summary>
    /// Starts at -1; sectionIndex, lastRowIndex, cellIndex and rowIndex also start at -1, while
    /// columnIndex, listIndex and imageIndex start at 1, so code comparing these counters must keep
    /// the two bases apart.
    /// </summary>
    private int currentStyleIndex;

    private System.Collections.Generic.Dictionary<string, WelriTec.Documents.ListStyle> listStyles;

    private System.Collections.Generic.Dictionary<string, string> listStyleMap;

    private System.Collections.Generic.Dictionary<string, WelriTec.Documents.Style> styles;

    private System.Collections.Generic.Stack<System.Collections.Generic.Dictionary<string, WelriTec.Documents.ListStyle>> listStylesStack;

    private System.Collections.Generic.Stack<System.Collections.Generic.Dictionary<string, string>> styleNameMapStack;

    private System.Collections.Generic.Stack<System.Collections.Generic.Dictionary<string, WelriTec.Documents.Style>> stylesStack;

    /// <summary>
    /// Not assigned in the constructor, so it stays null until another member sets it; Dispose sets
    /// it back to null.
    /// </summary>
    private System.Collections.Generic.Dictionary<string, object> pendingLists;

    /// <summary>
    /// LoadDocument clears this and currentCell to null, and passes a null table to
    /// SetCurrentTable.
    /// </summary>
    private WelriTec.TableRow currentRow;

    private WelriTec.TableCell currentCell;

    private int sectionIndex;

    private int lastRowIndex;

    private int cellIndex;

    private System.Collections.Generic.Stack<WelriTec.Body> bodyStack;

    private System.Collections.Generic.Stack<WelriTec.Table> tableStack;

    private System.Collections.Generic.Dictionary<int, TabStopInfo> fontTable;

    private System.Collections.Generic.Stack<System.Collections.Generic.Dictionary<int, TabStopInfo>> fontTableStack;

    private System.Collections.Generic.Stack<string> fontNames;

    private System.Collections.Generic.Stack<CharFormatState> pendingGroups;

    private System.Collections.Generic.Stack<WelriTec.Formatting.RowFormat> rowFormatStack;

    private System.Collections.Generic.Stack<WelriTec.Formatting.RowFormat> rowFormatStack2;

    private System.Collections.Generic.Stack<string> bookmarkNames;

    /// <summary>
    /// A FieldCode instance created in the constructor; listInfoStack holds values of the same
    /// type.
    /// </summary>
    private FieldCode listInfo;

    private BlockBuffer blockBuffer;

    private System.Collections.Generic.Stack<FieldCode> listInfoStack;

    private System.Collections.Generic.Stack<string> listNameStack2;

    private System.Collections.Generic.Stack<System.Collections.Generic.Dictionary<string, object>> attributeStack;

    private System.Collections.Generic.Stack<string> listNameStack3;

    private int rowIndex;

    private int columnIndex;

    private int listIndex;

    private int imageIndex;

    private System.Collections.Generic.Stack<int> depthStack;

    private System.Collections.Generic.Stack<string> nameStack;

    private System.Collections.Generic.Stack<string> headerNames;

    private System.Collections.Generic.Stack<WelriTec.Body> bodyStack2;

    private System.Collections.Generic.Stack<WelriTec.Interface.IParagraph> paragraphStack;

    private System.Collections.Generic.Stack<bool> boolStack;

    private System.Collections.Generic.Stack<WelriTec.Fields.ShapeObject> shapeStack;

    private System.Collections.Generic.Stack<string> footerNames;

    private RtfDocumentState documentState;

    /// <summary>
    /// bulletText, fieldResultText, rawText and lastText all start as empty strings rather than
    /// null.
    /// </summary>
    private string bulletText;

    private string fieldResultText;

    private System.Collections.Generic.Stack<bool> inFieldStack;

    /// <summary>
    /// Dispose sets this list to null; LoadDocument resets byteOffset to 0.
    /// </summary>
    private System.Collections.Generic.List<byte> bytes;

    private int byteOffset;

    private System.Collections.Generic.Stack<bool> conditionStack;

    /// <summary>
    /// Holds 23 entries, each produced by DecodeString with the constructor's key.
    /// </summary>
    private string[] symbolNames;

    private string rawText;

    private System.Collections.Generic.Stack<string> cellNames;

    /// <summary>
    /// Starts true when the reader is constructed.
    /// </summary>
    private bool isFirstParagraph;

    private System.Collections.Generic.Stack<string> rowNames;

    private System.Collections.Generic.Stack<WelriTec.Documents.Paragraph> paragraphs;

    private System.Collections.Generic.Stack<WelriTec.Body> bodies;

    private System.Collections.Generic.Stack<System.Collections.Generic.Dictionary<int, WelriTec.Formatting.CellFormat>> cellFormatsStack;

    private System.Collections.Generic.Stack<WelriTec.Interface.ITable> tables;

    private System.Collections.Generic.Stack<WelriTec.TableRow> rows;

    private System.Collections.Generic.Stack<WelriTec.TableCell> cells;

    private System.Collections.Generic.Stack<string> fieldNameStack;

    private string lastText;

    /// <summary>
    /// Gives every collection, counter and string its starting value before any input is touched,
    /// then wraps the reader in an RtfInputStream and calls LoadDocument. The tokenizer and the
    /// document field are therefore ready as soon as construction returns. The document argument is
    /// stored by LoadDocument, not here.
    /// </summary>
    public RtfDocumentReader(WelriTec.Document document, System.IO.TextReader reader)
    {
        RtfInputStream input;
        // The same key is passed to every DecodeString call in this constructor.
        int key = 0;
        this.controlWordRegex = new System.Text.RegularExpressions.Regex(WelriTec.Collections.ColumnCollection.DecodeString(string.Empty, key));
        this.groupRegex = new System.Text.RegularExpressions.Regex(WelriTec.Collections.ColumnCollection.DecodeString(string.Empty, key));
        this.suffixPattern = new System.Text.RegularExpressions.Regex(WelriTec.Collections.ColumnCollection.DecodeString(string.Empty, key));
        this.currentTableType = WelriTec.Documents.RtfTableType.None;
        this.styleEntries = new System.Collections.Generic.Dictionary<string, FontDefinition>();
        this.listEntries = new System.Collections.Generic.Dictionary<int, RtfColor>();
        this.fontNameStack = new System.Collections.Generic.Stack<string>();
        this.fontsStack = new System.Collections.Generic.Stack<System.Collections.Generic.Dictionary<string, FontDefinition>>();
        this.listEntriesStack = new System.Collections.Generic.Stack<System.Collections.Generic.Dictionary<int, RtfColor>>();
        this.cellFormats = new System.Collections.Generic.Dictionary<int, WelriTec.Formatting.CellFormat>();
        this.depth = 1;
        this.codePages = new System.Collections.Generic.Stack<int>();
        this.bookmarkNameStack = new System.Collections.Generic.Stack<string>();
        this.fieldNames = new System.Collections.Generic.Stack<string>();
        this.pendingNames = new System.Collections.Generic.Stack<string>();
        this.listNameStack = new System.Collections.Generic.Stack<string>();
        this.cellFormatStack = new System.Collections.Generic.Stack<System.Collections.Generic.Dictionary<int, WelriTec.Formatting.CellFormat>>();
        this.rowCellFormatStack = new System.Collections.Generic.Stack<System.Collections.Generic.Dictionary<int, WelriTec.Formatting.CellFormat>>();
        this.groupStateStack = new System.Collections.Generic.Stack<CharFormatState>();
        this.currentStyleIndex = -1;
        this.listStyles = new System.Collections.Generic.Dictionary<string, WelriTec.Documents.ListStyle>();
        this.listStyleMap = new System.Collections.Generic.Dictionary<string, string>();
        this.styles = new System.Collections.Generic.Dictionary<string, WelriTec.Documents.Style>();
        this.listStylesStack = new System.Collections.Generic.Stack<System.Collections.Generic.Dictionary<string, WelriTec.Documents.ListStyle>>();
        this.styleNameMapStack = new System.Collections.Generic.Stack<System.Collections.Generic.Dictionary<string, string>>();
        this.stylesStack = new System.Collections.Generic.Stack<System.Collections.Generic.Dictionary<string, WelriTec.Documents.Style>>();
        this.sectionIndex = -1;
        this.lastRowIndex = -1;
        this.cellIndex = -1;
        this.bodyStack = new System.Collections.Generic.Stack<WelriTec.Body>();
        this.tableStack = new System.Collections.Generic.Stack<WelriTec.Table>();
        this.fontTable = new System.Collections.Generic.Dictionary<int, TabStopInfo>();
        this.fontTableStack = new System.Collections.Generic.Stack<System.Collections.Generic.Dictionary<int, TabStopInfo>>();
        this.fontNames = new System.Collections.Generic.Stack<string>();
        this.pendingGroups = new System.Collections.Generic.Stack<CharFormatState>();
        this.rowFormatStack = new System.Collections.Generic.Stack<WelriTec.Formatting.RowFormat>();
        this.rowFormatStack2 = new System.Collections.Generic.Stack<WelriTec.Formatting.RowFormat>();
        this.bookmarkNames = new System.Collections.Generic.Stack<string>();
        this.listInfo = new FieldCode();
        this.blockBuffer = new BlockBuffer();
        this.listInfoStack = new System.Collections.Generic.Stack<FieldCode>();
        this.listNameStack2 = new System.Collections.Generic.Stack<string>();
        this.attributeStack = new System.Collections.Generic.Stack<System.Collections.Generic.Dictionary<string, object>>();
        this.listNameStack3 = new System.Collections.Generic.Stack<string>();
        this.rowIndex = -1;
        this.columnIndex = 1;
        this.listIndex = 1;
        this.imageIndex = 1;
        this.depthStack = new System.Collections.Generic.Stack<int>();
        this.nameStack = new System.Collections.Generic.Stack<string>();
        this.headerNames = new System.Collections.Generic.Stack<string>();
        this.bodyStack2 = new System.Collections.Generic.Stack<WelriTec.Body>();
        this.paragraphStack = new System.Collections.Generic.Stack<WelriTec.Interface.IParagraph>();
        this.boolStack = new System.Collections.Generic.Stack<bool>();
        this.shapeStack = new System.Collections.Generic.Stack<WelriTec.Fields.ShapeObject>();
        this.footerNames = new System.Collections.Generic.Stack<string>();
        this.documentState = new RtfDocumentState();
        this.bulletText = string.Empty;
        this.fieldResultText = string.Empty;
        this.inFieldStack = new System.Collections.Generic.Stack<bool>();
        this.bytes = new System.Collections.Generic.List<byte>();
        this.conditionStack = new System.Collections.Generic.Stack<bool>();
        this.symbolNames = new string[]
            {
            WelriTec.Collections.ColumnCollection.DecodeString(string.Empty, key), WelriTec.Collections.ColumnCollection.DecodeString(string.Empty, key), WelriTec.Collections.ColumnCollection.DecodeString(string.Empty, key), WelriTec.Collections.ColumnCollection.DecodeString(string.Empty, key), WelriTec.Collections.ColumnCollection.DecodeString(string.Empty, key),
            WelriTec.Collections.ColumnCollection.DecodeString(string.Empty, key), WelriTec.Collections.ColumnCollection.DecodeString(string.Empty, key), WelriTec.Collections.ColumnCollection.DecodeString(string.Empty, key), WelriTec.Collections.ColumnCollection.DecodeString(string.Empty, key), WelriTec.Collections.ColumnCollection.DecodeString(string.Empty, key),
            WelriTec.Collections.ColumnCollection.DecodeString(string.Empty, key), WelriTec.Collections.ColumnCollection.DecodeString(string.Empty, key), WelriTec.Collections.ColumnCollection.DecodeString(string.Empty, key), WelriTec.Collections.ColumnCollection.DecodeString(string.Empty, key), WelriTec.Collections.ColumnCollection.DecodeString(string.Empty, key),
            WelriTec.Collections.ColumnCollection.DecodeString(string.Empty, key), WelriTec.Collections.ColumnCollection.DecodeString(string.Empty, key), WelriTec.Collections.ColumnCollection.DecodeString(string.Empty, key), WelriTec.Collections.ColumnCollection.DecodeString(string.Empty, key), WelriTec.Collections.ColumnCollection.DecodeString(string.Empty, key),
            WelriTec.Collections.ColumnCollection.DecodeString(string.Empty, key), WelriTec.Collections.ColumnCollection.DecodeString(string.Empty, key), WelriTec.Collections.ColumnCollection.DecodeString(string.Empty, key)
            };
        this.rawText = string.Empty;
        this.cellNames = new System.Collections.Generic.Stack<string>();
        this.isFirstParagraph = true;
        this.rowNames = new System.Collections.Generic.Stack<string>();
        this.paragraphs = new System.Collections.Generic.Stack<WelriTec.Documents.Paragraph>();
        this.bodies = new System.Collections.Generic.Stack<WelriTec.Body>();
        this.cellFormatsStack = new System.Collections.Generic.Stack<System.Collections.Generic.Dictionary<int, WelriTec.Formatting.CellFormat>>();
        this.tables = new System.Collections.Generic.Stack<WelriTec.Interface.ITable>();
        this.rows = new System.Collections.Generic.Stack<WelriTec.TableRow>();
        this.cells = new System.Collections.Generic.Stack<WelriTec.TableCell>();
        this.fieldNameStack = new System.Collections.Generic.Stack<string>();
        this.lastText = string.Empty;
        // Runs after every field above has its starting value, because LoadDocument only sets the
        // tokenizer, document and formatting state and relies on the collections already existing.
        input = new RtfInputStream(reader);
        this.LoadDocument(document, input);
    }

    /// <summary>
    /// Picks a text encoding for a stream by looking at no more than its first 50 bytes for a
    /// marker and then at a five-character window after it. Three prefixes map to code pages 10000,
    /// 437 and 850; anything else keeps the 1252 default.
    /// </summary>
    private System.Text.Encoding DetectEncoding(System.IO.Stream stream)
    {
        int key = 0;
        // Code page 1252 is the result whenever the stream is null, the marker is absent, the
        // containment check fails or no prefix matches.
        System.Text.Encoding encoding = System.Text.Encoding.GetEncoding(1252);
        if (stream == null)
        {
            return encoding;
        }

        // A shorter stream fills only its own length, and the rest of the new buffer keeps its
        // zero bytes.
        byte[] buffer = new byte[50];
        int count = stream.Length > 50L ? 50 : (int)stream.Length;
        // Reading moves the stream's position forward and the method never seeks back, so the
        // caller gets the stream positioned after the bytes read here.
        stream.Read(buffer, 0, count);
        // The whole 50-byte buffer is decoded and lower-cased, so the marker and prefixes match
        // whatever case the input uses, provided the strings searched for are lower case
        // themselves.
        string header = System.Text.Encoding.Default.GetString(buffer).ToLower();
        // IndexOf gives -1 when the marker is absent, which skips straight to returning the
        // default.
        int index = header.IndexOf(WelriTec.Collections.ColumnCollection.DecodeString(string.Empty, key));
        if (index > -1)
        {
            // Takes five characters starting five past the start of the match; for example, a
            // match at index 10 yields the characters at indexes 15 through 19.
            string charset = header.Substring(index + 5, 5);
            // The three prefix tests run only when this window contains the decoded string.
            if (charset.Contains(WelriTec.Collections.ColumnCollection.DecodeString(string.Empty, key)))
            {
                // Prefixes are tried in order and the first match wins: code page 10000 (Mac
                // Roman), then 437 (OEM United States), then 850 (OEM Multilingual Latin 1).
                if (charset.StartsWith(WelriTec.Collections.ColumnCollection.DecodeString(string.Empty, key)))
                {
                    encoding = System.Text.Encoding.GetEncoding(10000);
                }
                else if (charset.StartsWith(WelriTec.Collections.ColumnCollection.DecodeString(string.Empty, key)))
                {
                    encoding = System.Text.Encoding.GetEncoding(437);
                }
                else if (charset.StartsWith(WelriTec.Collections.ColumnCollection.DecodeString(string.Empty, key)))
                {
                    encoding = System.Text.Encoding.GetEncoding(850);
                }
            }
        }

        return encoding;
    }

    /// <summary>
    /// Sets up the per-document reading state: a tokenizer over the input, the target document, the
    /// initial character format and column state, the starting code page and byte offset, and no
    /// current table, row or cell. this.document must be assigned before ClearFontState, because
    /// that call reads this.document.DOP.
    /// </summary>
    private void LoadDocument(WelriTec.Document document, RtfInputStream input)
    {
        this.tokenizer = new RtfTokenizer(input);
        this.document = document;
        this.ClearFontState(this.document.DOP);
        this.characterStyle = this.BuildCharacterFormat();
        this.currentColumnState = new ColumnState();
        // Code page 1252 is the starting code page; byteOffset is reset to 0 alongside it.
        this.SetCodePage(1252);
        this.byteOffset = 0;
        // The cast gives the null argument the ITable type for overload resolution.
        this.SetCurrentTable((WelriTec.Interface.ITable)null);
        this.currentRow = null;
        this.currentCell = null;
    }

    /// <summary>
    /// Applies fixed page values only when the section is the concrete WelriTec.Section type; any
    /// other ISection implementation is returned unchanged.
    /// </summary>
    private void SetDefaultPageSetup(WelriTec.Interface.ISection section)
    {
        if (section is WelriTec.Section)
        {
            // The first and third margin values are 90 and the second and fourth are 72, in the
            // order the MarginsF constructor takes them; header and footer distances share the
            // value 36.
            section.PageSetup.Margins = new WelriTec.Documents.MarginsF(90f, 72f, 90f, 72f);
            section.PageSetup.HeaderDistance = 36f;
            section.PageSetup.FooterDistance = 36f;
            section.PageSetup.PageSize = new System.Drawing.SizeF(612f, 792f);
        }
    }

    /// <summary>
    /// Copies the four page-setup values that SetDefaultPageSetup assigns (margins, header
    /// distance, footer distance and page size) from source to target, leaving every other
    /// page-setup property alone. A null on either side makes it a no-op.
    /// </summary>
    private void CopySectionLayout(WelriTec.Section target, WelriTec.Section source)
    {
        if (target == null || source == null)
        {
            return;
        }

        target.PageSetup.Margins = source.PageSetup.Margins;
        target.PageSetup.HeaderDistance = source.PageSetup.HeaderDistance;
        target.PageSetup.FooterDistance = source.PageSetup.FooterDistance;
        target.PageSetup.PageSize = source.PageSetup.PageSize;
    }

    /// <summary>
    /// Follows the element's settings, compatibility and options chain down to the font state and
    /// calls SetEnabled(false) on it; LoadDocument applies it to the document's DOP.
    /// </summary>
    private void ClearFontState(RtfElement element)
    {
        element.GetSettings().GetCompatibility().GetOptions().GetFontState().SetEnabled(false);
    }

    /// <summary>
    /// Drops the reader's regexes, collections and buffers so they can be collected, and disposes
    /// the tokenizer if one was created. Because the tokenizer field is set to null after it is
    /// disposed, a second call to Dispose skips it rather than disposing it again.
    /// </summary>
    public void Dispose()
    {
        this.controlWordRegex = null;
        this.groupRegex = null;
        this.suffixPattern = null;
        this.depthStack = null;
        this.styleEntries = null;
        this.listEntries = null;
        this.cellFormats = null;
        this.codePages = null;
        this.bookmarkNameStack = null;
        this.fieldNames = null;
        this.pendingNames = null;
        this.listNameStack = null;
        this.cellFormatStack = null;
        this.rowCellFormatStack = null;
        this.groupStateStack = null;
        this.listStyles = null;
        this.listStyleMap = null;
        this.styles = null;
        this.bodyStack = null;
        this.tableStack = null;
        this.fontTable = null;
        this.rowFormatStack = null;
        this.rowFormatStack2 = null;
        this.bookmarkNames = null;
        this.listNameStack2 = null;
        this.attributeStack = null;
        this.listNameStack3 = null;
        this.bytes = null;
        this.cellNames = null;
        this.rowNames = null;
        this.paragraphs = null;
        this.bodies = null;
        this.cellFormatsStack = null;
        this.tables = null;
        this.rows = null;
        this.cells = null;
        this.pendingLists = null;
        this.fontNames = null;
        this.pendingGroups = null;
        if (this.tokenizer != null)
        {
            this.tokenizer.Dispose();
        }

        this.tokenizer = null;
    }

    /// <summary>
    /// Tests whether a character code is a hexadecimal digit: 48 to 57, 97 to 102 or 65 to 70,
    /// which are the codes of 0-9, a-f and A-F. For example 'C' (67) misses the first two ranges,
    /// is not below 65 and is at most 70, so the result is true; 'G' (71) gives false, and any
    /// negative value gives false.
    /// </summary>
    private static bool IsHexDigit(int value)
    {
        if (value >= 48 && value <= 57)
        {
            return true;
        }

        if (value >= 97 && value <= 102)
        {
            return true;
        }

        // Any code below 65 that missed both ranges above is not a hex digit; past this test only
        // 65 to 70 give true.
        if (value < 65)
        {
            return false;
        }

        return value <= 70;
    }
}

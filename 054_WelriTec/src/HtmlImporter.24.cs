/*
 * Holds the working state of an importer that turns HTML markup into document body content, along
 * with the helpers that read and change that state. The constructor sets up the stacks, counters
 * and regex fields that track element state, lists, blocks, spans, tables, fields and formatting
 * scopes, and Dispose drops those references again. GetCurrentState and GetCurrentParagraph never
 * hand back null: they fall back to a lazily made default state, or to a new paragraph appended to
 * currentBodyItems. ImportHtml installs a paragraph style and a list style for one call, hands the
 * work to mih, then clears both. LoadLinkedContent fetches the text an element refers to, from a
 * URI or from a local file.
 */
using System;
using System.Collections.Generic;
using System.Dynamic;
using System.Text;

internal partial class HtmlImporter : DocumentImporterBase, System.IDisposable
{
    private const string StrictSchemaResource = "WelriTec.Resources.xhtml1-strict.xsd";

    private const string TransitionalSchemaResource = "WelriTec.Resources.xhtml1-transitional.xsd";

    private const string SpaceText = " ";

    private const string PictureNotFoundResource = "WelriTec.Resources.picture_notfound.jpg";

    private const float DefaultListIndent = 35f;

    private const float DefaultSpacing = 3f;

    private const float DefaultBorderWidth = 4.5f;

    /// <summary>
    /// Multiplying a CSS pixel length by this factor gives points at the standard 96 px per inch,
    /// so 16 px × 0.75 = 12 pt.
    /// </summary>
    private const float PixelToPoint = 0.75f;

    private const float DefaultTabStop = 36f;

    private const float DefaultCellPadding = 3f;

    private const float BlockIndent = 36f;

    /// <summary>
    /// The seven pattern fields are built once in the constructor from strings returned by
    /// ColumnCollection.b, and are reused for the whole import.
    /// </summary>
    private readonly System.Text.RegularExpressions.Regex fontAttributesPattern;

    private readonly System.Text.RegularExpressions.Regex fontColorPattern;

    private readonly System.Text.RegularExpressions.Regex attributeLevelPattern;

    private readonly System.Text.RegularExpressions.Regex fontSizePattern;

    private readonly System.Text.RegularExpressions.Regex verticalPositionPattern;

    private readonly System.Text.RegularExpressions.Regex backgroundPattern;

    private readonly System.Text.RegularExpressions.Regex pixelSizePattern;

    /// <summary>
    /// Cleared by Dispose along with the other references.
    /// </summary>
    internal System.Xml.XmlDocument SourceDocument;

    /// <summary>
    /// The top entry is the state of the innermost element. GetCurrentState reads it, and
    /// SetCurrentState swaps it in place without changing the depth.
    /// </summary>
    private System.Collections.Generic.Stack<ElementState> stateStack;

    /// <summary>
    /// GetCurrentParagraph appends new paragraphs to this collection and takes their owning
    /// document from it, so it must be set before that call.
    /// </summary>
    private WelriTec.Collections.BodyRegionCollection currentBodyItems;

    private System.Collections.Generic.Stack<WelriTec.Collections.BodyRegionCollection> bodyItemsStack;

    private System.Collections.Generic.Stack<WelriTec.Table> tableStack;

    /// <summary>
    /// A cached paragraph that GetCurrentParagraph keeps returning while it is non-null. Setting it
    /// to null makes the next call start a fresh paragraph.
    /// </summary>
    private WelriTec.Documents.Paragraph currentParagraph;

    private WelriTec.Table currentTable;

    private System.Collections.Generic.List<System.Collections.Generic.Dictionary<string, string>> cellInfoList;

    private string basePath;

    private System.Uri baseUri;

    private int listLevel;

    private bool isListStarted;

    /// <summary>
    /// Created on first use by ListStyleStack(), so it may still be null; CurrentListStyle handles
    /// that case.
    /// </summary>
    private System.Collections.Generic.Stack<WelriTec.Documents.ListStyle> listStyleStack;

    /// <summary>
    /// Used in place of stateStack's top whenever stateStack is empty.
    /// </summary>
    private ElementState defaultState;

    internal float CurrentIndent;

    private WelriTec.Documents.VerticalAlignment cellVerticalAlignment;

    private bool isPreformatted;

    private bool isInParagraph;

    private bool isInListItem;

    private bool isInHeading;

    private int listNumberIndex;

    private System.Collections.Generic.Stack<bool> listContinuationStack;

    private ElementState previousState;

    private System.Collections.Generic.Stack<ElementState> listItemStateStack;

    private bool isInsideList;

    private System.Collections.Generic.Stack<ElementState> blockStateStack;

    private System.Collections.Generic.Stack<bool> blockFlagStack;

    private bool isInsideBlock;

    private bool isInsideHyperlink;

    private ElementState linkState;

    /// <summary>
    /// When true, GetCurrentParagraph also runs mjk on every paragraph it creates.
    /// </summary>
    private bool applyPendingFormatting;

    private System.Collections.Generic.Stack<ElementState> spanStateStack;

    private System.Collections.Generic.Stack<bool> spanFlagStack;

    /// <summary>
    /// Applied through wdz to every paragraph GetCurrentParagraph creates. ImportHtml sets it for a
    /// single call and resets it to null afterwards.
    /// </summary>
    public WelriTec.Interface.IParagraphStyle ParagraphStyle;

    private ContentContext contentContext;

    private bool isInFieldCode;

    private int fieldDepth;

    private WelriTec.Documents.ListStyle defaultListStyle;

    private System.Collections.Generic.Stack<WelriTec.Formatting.RowFormat> rowFormatStack;

    private StyleStack styleStack;

    private System.Collections.Generic.Stack<System.Drawing.Color> backgroundColorStack;

    private ImageContext imageContext;

    private bool isFirstParagraph;

    private bool isInCaption;

    private System.Collections.Generic.Stack<bool> preserveSpaceStack;

    private System.Collections.Generic.Stack<bool> keepLinesStack;

    /// <summary>
    /// Its top scope supplies, through dlq, the DivId that GetCurrentParagraph stamps on new
    /// paragraphs.
    /// </summary>
    private System.Collections.Generic.Stack<FormatScope> formatScopeStack;

    private int divNestingLevel;

    private System.Collections.Generic.Stack<bool> divFlagStack;

    /// <summary>
    /// Read together with divFlagStack in GetCurrentParagraph to decide whether a new paragraph
    /// gets the current scope's DivId.
    /// </summary>
    private System.Collections.Generic.Stack<bool> applyDivIdStack;

    private System.Collections.Generic.Stack<WelriTec.Fields.Field> fieldStack;

    private System.Collections.Generic.Stack<FieldState> fieldStateStack;

    private System.Collections.Generic.Stack<TableState> tableStateStack;

    private System.Collections.Generic.Stack<System.Collections.Generic.List<System.Collections.Generic.Dictionary<string, string>>> cellInfoStack;

    private System.Collections.Generic.Stack<WelriTec.TableRow> rowStack;

    private System.Collections.Generic.Stack<WelriTec.Table> outerTableStack;

    private System.Collections.Generic.Stack<WelriTec.TableCell> cellStack;

    private System.Collections.Generic.Stack<System.Xml.XmlNode> nodeStack;

    private System.Collections.Generic.Dictionary<int, System.Xml.XmlNode> nodeMap;

    private System.Collections.Generic.List<string> nameList;

    private ElementState lastState;

    /// <summary>
    /// Peeks without removing, and returns null on an empty stack, so callers must null-check the
    /// result as GetCurrentParagraph does.
    /// </summary>
    internal FormatScope CurrentFormatScope()
    {
        if(formatScopeStack.Count > 0) {
            return formatScopeStack.Peek();
        }

        return null;
    }

    protected string GetBasePath()
    {
        return basePath;
    }

    protected void SetBasePath(string path)
    {
        basePath = path;
    }

    /// <summary>
    /// Never returns null. If SetCurrentState stored null into defaultState while the stack was
    /// empty, a new ElementState is created here instead.
    /// </summary>
    protected ElementState GetCurrentState()
    {
        if(stateStack.Count > 0) {
            return stateStack.Peek();
        }

        if(defaultState == null) {
            defaultState = new ElementState();
        }

        return defaultState;
    }

    /// <summary>
    /// Pop followed by Push replaces the top entry and keeps the stack depth. With an empty stack,
    /// the fallback state is replaced instead, so this method never pushes a new level.
    /// </summary>
    protected void SetCurrentState(ElementState state)
    {
        if(stateStack.Count > 0) {
            stateStack.Pop();
            stateStack.Push(state);
        }
        else {
            defaultState = state;
        }
    }

    /// <summary>
    /// Creates a paragraph only when none is cached. The new paragraph is added to the body before
    /// any formatting, then gets the DivId, then mjl and mjm, then mjk if formatting is pending.
    /// ParagraphStyle is applied last through wdz, after the other formatting steps.
    /// </summary>
    protected WelriTec.Documents.Paragraph GetCurrentParagraph()
    {
        if(currentParagraph != null) {
            return currentParagraph;
        }

        currentParagraph = new WelriTec.Documents.Paragraph(currentBodyItems.Document);
        currentBodyItems.Add(currentParagraph);
        if(CurrentFormatScope() != null) {
            // The DivId is applied when either flag stack is empty or the top of applyDivIdStack
            // is true. For example, with no div flags pushed, every new paragraph inside a scope
            // gets the DivId. With both stacks non-empty and a false on top of applyDivIdStack, it
            // is skipped.
            if(divFlagStack.Count == 0 || applyDivIdStack.Count == 0 || applyDivIdStack.Peek()) {
                currentParagraph.Format.DivId = CurrentFormatScope().dlq();
            }
        }

        mjl();
        mjm();
        if(applyPendingFormatting) {
            mjk();
        }

        if(ParagraphStyle != null) {
            currentParagraph.wdz(ParagraphStyle);
        }

        return currentParagraph;
    }

    /// <summary>
    /// Creates the stack on first request, so callers that push list styles always get a usable
    /// instance.
    /// </summary>
    private System.Collections.Generic.Stack<WelriTec.Documents.ListStyle> ListStyleStack()
    {
        if(listStyleStack == null) {
            listStyleStack = new System.Collections.Generic.Stack<WelriTec.Documents.ListStyle>();
        }

        return listStyleStack;
    }

    /// <summary>
    /// Reports null both when the stack was never created and when it is empty, and does not create
    /// it.
    /// </summary>
    private WelriTec.Documents.ListStyle CurrentListStyle()
    {
        if(listStyleStack == null) {
            return null;
        }

        if(listStyleStack.Count == 0) {
            return null;
        }

        return listStyleStack.Peek();
    }

    /// <summary>
    /// listLevel and listNumberIndex start at -1, and cell vertical alignment starts at Middle. The
    /// other stacks start empty.
    /// </summary>
    public HtmlImporter()
    {
        fontAttributesPattern = new System.Text.RegularExpressions.Regex(WelriTec.Collections.ColumnCollection.b("", 2));
        // Only fontColorPattern and fontSizePattern are case-insensitive; the other patterns use
        // default regex options.
        fontColorPattern = new System.Text.RegularExpressions.Regex(WelriTec.Collections.ColumnCollection.b("", 2), System.Text.RegularExpressions.RegexOptions.IgnoreCase);
        attributeLevelPattern = new System.Text.RegularExpressions.Regex(WelriTec.Collections.ColumnCollection.b("", 2));
        fontSizePattern = new System.Text.RegularExpressions.Regex(WelriTec.Collections.ColumnCollection.b("", 2), System.Text.RegularExpressions.RegexOptions.IgnoreCase);
        verticalPositionPattern = new System.Text.RegularExpressions.Regex(WelriTec.Collections.ColumnCollection.b("", 2));
        backgroundPattern = new System.Text.RegularExpressions.Regex(WelriTec.Collections.ColumnCollection.b("", 2));
        pixelSizePattern = new System.Text.RegularExpressions.Regex(WelriTec.Collections.ColumnCollection.b("", 2));
        stateStack = new System.Collections.Generic.Stack<ElementState>();
        bodyItemsStack = new System.Collections.Generic.Stack<WelriTec.Collections.BodyRegionCollection>();
        tableStack = new System.Collections.Generic.Stack<WelriTec.Table>();
        listLevel = -1;
        defaultState = new ElementState();
        cellVerticalAlignment = WelriTec.Documents.VerticalAlignment.Middle;
        listNumberIndex = -1;
        listContinuationStack = new System.Collections.Generic.Stack<bool>();
        listItemStateStack = new System.Collections.Generic.Stack<ElementState>();
        blockStateStack = new System.Collections.Generic.Stack<ElementState>();
        blockFlagStack = new System.Collections.Generic.Stack<bool>();
        spanStateStack = new System.Collections.Generic.Stack<ElementState>();
        spanFlagStack = new System.Collections.Generic.Stack<bool>();
        rowFormatStack = new System.Collections.Generic.Stack<WelriTec.Formatting.RowFormat>();
        styleStack = new StyleStack();
        backgroundColorStack = new System.Collections.Generic.Stack<System.Drawing.Color>();
        preserveSpaceStack = new System.Collections.Generic.Stack<bool>();
        keepLinesStack = new System.Collections.Generic.Stack<bool>();
        formatScopeStack = new System.Collections.Generic.Stack<FormatScope>();
        divFlagStack = new System.Collections.Generic.Stack<bool>();
        applyDivIdStack = new System.Collections.Generic.Stack<bool>();
        fieldStack = new System.Collections.Generic.Stack<WelriTec.Fields.Field>();
        fieldStateStack = new System.Collections.Generic.Stack<FieldState>();
        tableStateStack = new System.Collections.Generic.Stack<TableState>();
        cellInfoStack = new System.Collections.Generic.Stack<System.Collections.Generic.List<System.Collections.Generic.Dictionary<string, string>>>();
        rowStack = new System.Collections.Generic.Stack<WelriTec.TableRow>();
        outerTableStack = new System.Collections.Generic.Stack<WelriTec.Table>();
        cellStack = new System.Collections.Generic.Stack<WelriTec.TableCell>();
        nodeStack = new System.Collections.Generic.Stack<System.Xml.XmlNode>();
        nodeMap = new System.Collections.Generic.Dictionary<int, System.Xml.XmlNode>();
        nameList = new System.Collections.Generic.List<string>();
    }

    /// <summary>
    /// Nulls references and clears the stacks it names. Afterwards methods such as GetCurrentState
    /// dereference a null stateStack, so the instance cannot be used again.
    /// </summary>
    public void Dispose()
    {
        SourceDocument = null;
        currentBodyItems = null;
        currentParagraph = null;
        currentTable = null;
        basePath = null;
        baseUri = null;
        previousState = null;
        ParagraphStyle = null;
        contentContext = null;
        defaultState = null;
        previousState = null;
        linkState = null;
        ParagraphStyle = null;
        defaultListStyle = null;
        if(stateStack != null) {
            stateStack.Clear();
            stateStack = null;
        }

        if(bodyItemsStack != null) {
            bodyItemsStack.Clear();
            bodyItemsStack = null;
        }

        if(tableStack != null) {
            tableStack.Clear();
            tableStack = null;
        }

        if(cellInfoList != null) {
            cellInfoList.Clear();
            cellInfoList = null;
        }

        if(listStyleStack != null) {
            listStyleStack.Clear();
            listStyleStack = null;
        }

        if(listContinuationStack != null) {
            listContinuationStack.Clear();
            listContinuationStack = null;
        }

        if(listItemStateStack != null) {
            listItemStateStack.Clear();
            listItemStateStack = null;
        }

        if(blockStateStack != null) {
            blockStateStack.Clear();
            blockStateStack = null;
        }

        if(blockFlagStack != null) {
            blockFlagStack.Clear();
            blockFlagStack = null;
        }

        if(spanStateStack != null) {
            spanStateStack.Clear();
            spanStateStack = null;
        }

        if(spanFlagStack != null) {
            spanFlagStack.Clear();
            spanFlagStack = null;
        }

        if(rowFormatStack != null) {
            rowFormatStack.Clear();
            rowFormatStack = null;
        }

        if(styleStack != null) {
            styleStack.Clear();
            styleStack = null;
        }

        if(backgroundColorStack != null) {
            backgroundColorStack.Clear();
            backgroundColorStack = null;
        }

        if(divFlagStack != null) {
            divFlagStack.Clear();
            divFlagStack = null;
        }

        if(applyDivIdStack != null) {
            applyDivIdStack.Clear();
            applyDivIdStack = null;
        }

        if(nodeMap != null) {
            nodeMap.Clear();
            nodeMap = null;
        }
    }

    /// <summary>
    /// Two attribute values are read: the first is treated as the link target and the second as a
    /// character-set name. A target that is already a well-formed absolute URI is used as is;
    /// otherwise it is resolved against baseUri when one is set. Local files are tried only when no
    /// URI could be built.
    /// </summary>
    private string LoadLinkedContent(System.Xml.XmlElement element)
    {
        string href = element.GetAttribute(WelriTec.Collections.ColumnCollection.b("", 8));
        string charset = element.GetAttribute(WelriTec.Collections.ColumnCollection.b("", 8));
        System.Uri uri = null;
        if(System.Uri.IsWellFormedUriString(href, System.UriKind.Absolute)) {
            uri = new System.Uri(href);
        }
        else if(baseUri != null) {
            uri = new System.Uri(baseUri, href);
        }

        // Once a URI exists, any failure in the download, including an unknown charset name,
        // returns null without falling back to the file system.
        if(uri != null) {
            try {
                using(System.Net.WebClient client = new System.Net.WebClient()) {
                    if(baseUri != null && System.Uri.Compare(uri, baseUri, System.UriComponents.SchemeAndServer, System.UriFormat.SafeUnescaped, System.StringComparison.OrdinalIgnoreCase) == 0) {
                        client.Credentials = System.Net.CredentialCache.DefaultCredentials;
                    }
                    client.Headers.Set(WelriTec.Collections.ColumnCollection.b("", 8), WelriTec.Collections.ColumnCollection.b("", 8));
                    using(System.IO.Stream stream = client.OpenRead(uri)) {
                        if(!string.IsNullOrEmpty(charset)) {
                            // The named encoding is used unless the stream starts with a byte
                            // order mark, because detection from the BOM is switched on.
                            using(System.IO.StreamReader reader = new System.IO.StreamReader(stream, System.Text.Encoding.GetEncoding(charset), true)) {
                                return reader.ReadToEnd();
                            }
                        }

                        // With no charset given, the reader detects the encoding from a BOM and
                        // otherwise reads the stream as UTF-8.
                        using(System.IO.StreamReader reader = new System.IO.StreamReader(stream, true)) {
                            return reader.ReadToEnd();
                        }
                    }
                }
            }
            catch(System.Exception) {
                return null;
            }
        }

        string filePath = null;
        // The target is first tried as a path on its own, then joined to the base path. If neither
        // file exists, the result is null.
        if(System.IO.File.Exists(href)) {
            filePath = href;
        }
        else {
            string combinedPath = System.IO.Path.Combine(GetBasePath(), href);
            if(System.IO.File.Exists(combinedPath)) {
                filePath = combinedPath;
            }
        }

        if(filePath == null) {
            return null;
        }

        // Unlike the download branch, this read is not wrapped in a try, so I/O errors or an
        // unknown charset name propagate to the caller.
        using(System.IO.Stream fileStream = System.IO.File.OpenRead(filePath)) {
            if(!string.IsNullOrEmpty(charset)) {
                using(System.IO.StreamReader reader = new System.IO.StreamReader(fileStream, System.Text.Encoding.GetEncoding(charset), true)) {
                    return reader.ReadToEnd();
                }
            }

            using(System.IO.StreamReader reader = new System.IO.StreamReader(fileStream, true)) {
                return reader.ReadToEnd();
            }
        }
    }

    /// <summary>
    /// A null paragraphStyle or listStyle leaves the current field value in place rather than
    /// clearing it. Both fields are reset to null after mih returns, so the styles do not carry
    /// over into the next call.
    /// </summary>
    public void ImportHtml(WelriTec.Interface.IBody body, string html, int paragraphIndex, int paragraphItemIndex, WelriTec.Interface.IParagraphStyle paragraphStyle, WelriTec.Documents.ListStyle listStyle)
    {
        if(paragraphStyle != null) {
            ParagraphStyle = paragraphStyle;
        }

        if(listStyle != null) {
            defaultListStyle = listStyle;
        }

        this.mih(body, html, paragraphIndex, paragraphItemIndex);
        ParagraphStyle = null;
        defaultListStyle = null;
    }
}

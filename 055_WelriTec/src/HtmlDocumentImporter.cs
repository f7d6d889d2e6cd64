/*
 * Holds the working state of an HTML-to-document importer: stacks that track the open element
 * formatting, tables, rows, cells, lists, div containers and nesting flags while markup is walked.
 * Paragraphs are created lazily in the current body region and receive div, paragraph, style and
 * list formatting at creation time. Source fetches the content named by an element's src
 * attribute, first as a URI and otherwise as a local file. The public ImportHtml overload sets a
 * paragraph style and list style for the duration of one import and then delegates to the
 * four-argument overload.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.IO;
using System.Net;
using System.Text;
using System.Text.RegularExpressions;
using System.Xml;
using WelriTec;
using WelriTec.Collections;
using WelriTec.Documents;
using WelriTec.Fields;
using WelriTec.Formatting;
using WelriTec.Interface;

internal partial class HtmlDocumentImporter : HtmlImporterBase, IDisposable
{
    /// <summary>
    /// Resource names of the strict and transitional XHTML 1.0 schemas.
    /// </summary>
    private const string strictXsdResource = "WelriTec.Resources.xhtml1-strict.xsd";
    private const string transitionalXsdResource = "WelriTec.Resources.xhtml1-transitional.xsd";

    private const string space = " ";
    private const string pictureNotFoundResource = "WelriTec.Resources.picture_notfound.jpg";
    private const Single minCellWidth = 35.0f;
    private const Single listIndentStep = 3.0f;
    private const Single defaultFontSize = 4.5f;
    /// <summary>
    /// One CSS pixel is 0.75 typographic points at the standard 96 pixels per inch, so a value of
    /// 100 pixels becomes 75 points.
    /// </summary>
    private const Single pointsPerPixel = 0.75f;
    private const Single defaultPageWidth = 36.0f;
    private const Single borderWidth = 3.0f;
    private const Single defaultRowHeight = 36.0f;
    /// <summary>
    /// Case-sensitive; group 1 captures the digits after "height:" and optional whitespace, so
    /// "height: 120px" yields "120".
    /// </summary>
    private readonly Regex markupPattern = new Regex(@"height:\s*([0-9]+)");
    /// <summary>
    /// Matches "width:" in any letter case; "WIDTH:40" yields group 1 "40".
    /// </summary>
    private readonly Regex markupPatternIgnoreCase = new Regex(@"width:\s*([0-9]+)", RegexOptions.IgnoreCase);
    /// <summary>
    /// Case-sensitive; group 1 captures the digits after "padding-left:".
    /// </summary>
    private readonly Regex attributePattern = new Regex(@"padding-left:\s*([0-9]+)");
    /// <summary>
    /// Matches "padding-right:" in any letter case; group 1 captures its digits.
    /// </summary>
    private readonly Regex DataUriPattern = new Regex(@"padding-right:\s*([0-9]+)", RegexOptions.IgnoreCase);
    /// <summary>
    /// The bracket is a character class, so this matches any run of the letters s, t, a, r and "="
    /// followed by optional digits; "start=3" matches in full.
    /// </summary>
    private readonly Regex cleanupRegex = new Regex(@"[start=]+[0-9]*");
    /// <summary>
    /// Matches a run of ASCII letters and digits, including an empty match where the input starts
    /// with another character.
    /// </summary>
    private readonly Regex prefixRegex = new Regex(@"[a-zA-Z0-9]*");
    /// <summary>
    /// Matches the first run of decimal digits, so "rgb(12,34,56)" first yields "12".
    /// </summary>
    private readonly Regex colorPattern = new Regex(@"[0-9]+");

    internal XmlDocument HtmlDom;
    /// <summary>
    /// The top entry is the formatting of the innermost open element; when the stack is empty,
    /// rootState stands in for it.
    /// </summary>
    private Stack<ElementState> formatStack = new Stack<ElementState>();
    private BodyRegionCollection bodyRegions;
    private Stack<BodyRegionCollection> regionStack = new Stack<BodyRegionCollection>();
    private Stack<Table> savedTables = new Stack<Table>();
    private Paragraph currentParagraph;
    private Table currentTable;
    private List<Dictionary<string, string>> cellAttributeRows;
    private string baseDirectory;
    private Uri BaseUri;
    private int listLevel = -1;
    private bool pendingBreak;
    private Stack<ListStyle> listStyles;
    private ElementState rootState = new ElementState();
    internal Single LineSpacing;
    private VerticalAlignment cellVerticalAlignment = VerticalAlignment.Middle;
    private bool hasPendingParagraph;
    private bool hasNestedStyle;
    private bool IsBorderPending;
    private bool HasPendingBreak;
    private int nestingLevel = -1;
    private Stack<bool> flagStack = new Stack<bool>();
    private ElementState currentState;
    private Stack<ElementState> savedStates = new Stack<ElementState>();
    private bool ShouldFlush;
    private Stack<ElementState> floatStates = new Stack<ElementState>();
    private Stack<bool> floatFlags = new Stack<bool>();
    private bool isInitialized;
    private bool hasPendingBreak;
    private ElementState activeFrame;
    private bool SkipContent;
    private Stack<ElementState> activeFrameStack = new Stack<ElementState>();
    private Stack<bool> ListStateStack = new Stack<bool>();
    public IParagraphStyle CurrentParagraphStyle;
    private ConversionState conversionState;
    private bool inNestedBlock;
    private int indentLevel;
    private ListStyle CurrentListStyle;
    private Stack<RowFormat> rowFormatStack = new Stack<RowFormat>();
    private CssStyleResolver fieldConverter = new CssStyleResolver();
    private Stack<Color> backColorStack = new Stack<Color>();
    private DocumentBuilder ActiveContext;
    private bool IsContextActive;
    private bool IsRegionActive;
    private Stack<bool> StyleFlagStack = new Stack<bool>();
    private Stack<bool> TableStateStack = new Stack<bool>();
    private Stack<ContainerState> divContexts = new Stack<ContainerState>();
    private int divDepth;
    private Stack<bool> ParagraphFlagStack = new Stack<bool>();
    private Stack<bool> SpanFlagStack = new Stack<bool>();
    private Stack<Field> FieldStack = new Stack<Field>();
    private Stack<BorderFormat> cellStateStack = new Stack<BorderFormat>();
    private Stack<ColumnWidthTracker> rowStateStack = new Stack<ColumnWidthTracker>();
    private Stack<List<Dictionary<string, string>>> attributeRowsStack = new Stack<List<Dictionary<string, string>>>();
    private Stack<TableRow> rowStack = new Stack<TableRow>();
    private Stack<Table> tableStack = new Stack<Table>();
    private Stack<TableCell> cellStack = new Stack<TableCell>();
    private Stack<XmlNode> xmlNodeStack = new Stack<XmlNode>();
    private Dictionary<int, XmlNode> visitedNodes = new Dictionary<int, XmlNode>();
    private List<String> bookmarkNames = new List<String>();
    private ElementState currentFrame;

    public HtmlDocumentImporter()
    {
    }

    /// <summary>
    /// Returns the innermost open div container, or null when no div is open, so callers need not
    /// check the stack count.
    /// </summary>
    internal ContainerState PeekDivContext()
    {
        if (divContexts.Count > 0)
        {
            return divContexts.Peek();
        }

        return null;
    }

    protected string GetBaseDirectory()
    {
        return this.baseDirectory;
    }

    protected void SetBaseDirectory(string value)
    {
        this.baseDirectory = value;
    }

    /// <summary>
    /// Gives the state callers should read or modify: the top of formatStack when any element is
    /// open, otherwise rootState, recreated if Dispose or ReplaceState left it null.
    /// </summary>
    protected ElementState GetOrCreateState()
    {
        if (formatStack.Count > 0)
        {
            return formatStack.Peek();
        }

        if (rootState == null)
        {
            rootState = new ElementState();
        }

        return rootState;
    }

    /// <summary>
    /// Swaps the top entry rather than pushing, so the stack depth stays the same; with an empty
    /// stack the root state is replaced instead, matching what GetOrCreateState returns.
    /// </summary>
    protected void ReplaceState(ElementState value)
    {
        if (formatStack.Count > 0)
        {
            formatStack.Pop();
            formatStack.Push(value);
        }
        else
        {
            rootState = value;
        }
    }

    /// <summary>
    /// Returns the paragraph content is being written into, creating and appending one to
    /// bodyRegions only when none is current; bodyRegions must already be set. The same instance is
    /// returned until currentParagraph is set back to null.
    /// </summary>
    protected Paragraph GetOrCreateParagraph()
    {
        if (this.currentParagraph == null)
        {
            this.currentParagraph = new Paragraph(this.bodyRegions.Document);
            this.bodyRegions.Add(currentParagraph);

            // The div id is assigned when a div is open and any of these holds: the paragraph flag
            // stack is empty, the span flag stack is empty, or its top flag is true. With a div
            // open, both stacks non-empty and a false top span flag, no div id is assigned.
            if (PeekDivContext() != null && (ParagraphFlagStack.Count == 0 || SpanFlagStack.Count == 0 || SpanFlagStack.Peek()))
            {
                this.currentParagraph.Format.DivId = PeekDivContext().GetDivId();
            }

            // Order matters: later steps can override earlier ones, so the paragraph style comes
            // first, then the paragraph format, then the style format when SkipContent is set, and
            // an explicit CurrentParagraphStyle is applied last so it takes precedence.
            ApplyParagraphStyle();
            ApplyParagraphFormat();

            if (SkipContent)
                ApplyStyleFormat();

            if (CurrentParagraphStyle != null)
                this.currentParagraph.ApplyStyle(CurrentParagraphStyle);
        }

        return this.currentParagraph;
    }

    /// <summary>
    /// Creates the list style stack on first use; other code reads it through PeekListStyle, which
    /// never creates it.
    /// </summary>
    private Stack<ListStyle> EnsureListStyleStack()
    {
        if (listStyles == null)
        {
            listStyles = new Stack<ListStyle>();
        }

        return listStyles;
    }

    /// <summary>
    /// Returns the innermost list style, or null both when the stack was never created and when it
    /// is empty.
    /// </summary>
    private ListStyle PeekListStyle()
    {
        if (listStyles != null)
        {
            if (listStyles.Count == 0)
            {
                return null;
            }
            else
            {
                return listStyles.Peek();
            }
        }

        return null;
    }

    /// <summary>
    /// Drops references to the document, regions and styles and clears the listed collections; each
    /// collection is null-checked, so a second call does nothing further.
    /// </summary>
    public void Dispose()
    {
        HtmlDom = null;
        bodyRegions = null;
        currentParagraph = null;
        currentTable = null;
        baseDirectory = null;
        BaseUri = null;
        currentState = null;
        CurrentParagraphStyle = null;
        conversionState = null;
        rootState = null;
        currentState = null;
        activeFrame = null;
        CurrentParagraphStyle = null;
        CurrentListStyle = null;

        if (formatStack != null)
        {
            formatStack.Clear();
            formatStack = null;
        }
        if (visitedNodes != null)
        {
            visitedNodes.Clear();
            visitedNodes = null;
        }
        if (regionStack != null)
        {
            regionStack.Clear();
            regionStack = null;
        }
        if (savedTables != null)
        {
            savedTables.Clear();
            savedTables = null;
        }
        if (cellAttributeRows != null)
        {
            cellAttributeRows.Clear();
            cellAttributeRows = null;
        }
        if (listStyles != null)
        {
            listStyles.Clear();
            listStyles = null;
        }
        if (flagStack != null)
        {
            flagStack.Clear();
            flagStack = null;
        }
        if (floatStates != null)
        {
            floatStates.Clear();
            floatStates = null;
        }
        if (floatFlags != null)
        {
            floatFlags.Clear();
            floatFlags = null;
        }
        if (activeFrameStack != null)
        {
            activeFrameStack.Clear();
            activeFrameStack = null;
        }
        if (ListStateStack != null)
        {
            ListStateStack.Clear();
            ListStateStack = null;
        }
        if (rowFormatStack != null)
        {
            rowFormatStack.Clear();
            rowFormatStack = null;
        }
        if (fieldConverter != null)
        {
            fieldConverter.Clear();
            fieldConverter = null;
        }
        if (backColorStack != null)
        {
            backColorStack.Clear();
            backColorStack = null;
        }
        if (savedStates != null)
        {
            savedStates.Clear();
            savedStates = null;
        }
        if (ParagraphFlagStack != null)
        {
            ParagraphFlagStack.Clear();
            ParagraphFlagStack = null;
        }
        if (SpanFlagStack != null)
        {
            SpanFlagStack.Clear();
            SpanFlagStack = null;
        }
    }

    /// <summary>
    /// Reads the content that the element's src attribute points to, from the web or from a local file.
    /// </summary>
    private string Source(XmlElement xmlEle)
    {
        string strFilePath = xmlEle.GetAttribute("src");
        string strDefaultEncoding = xmlEle.GetAttribute("charset");
        Uri httpFilePath = null;
        if (Uri.IsWellFormedUriString(strFilePath, UriKind.Absolute))
        {
            httpFilePath = new Uri(strFilePath);
        }
        else if (this.BaseUri != null)
        {
            httpFilePath = new Uri(this.BaseUri, strFilePath);
        }

        // Once a URI has been formed, only the web fetch is tried; the local file lookup below
        // runs only when neither branch produced a URI, which means only when BaseUri is null and
        // the path is not an absolute URI.
        if (httpFilePath != null)
        {
            try
            {
                using (WebClient wc = new WebClient())
                {
                    // The current user's default credentials are sent only when the target has the
                    // same scheme and server as BaseUri, compared without regard to case.
                    if (this.BaseUri != null && Uri.Compare(httpFilePath, this.BaseUri, UriComponents.SchemeAndServer, UriFormat.SafeUnescaped, StringComparison.OrdinalIgnoreCase) == 0)
                    {
                        wc.Credentials = CredentialCache.DefaultCredentials;
                    }
                    wc.Headers.Set("user-agent", "user-agent");
                    using (Stream docStream2 = wc.OpenRead(httpFilePath))
                    {
                        // Without a charset attribute the reader detects the encoding from a byte
                        // order mark; with one, that encoding is the default, though a byte order
                        // mark still wins.
                        using (StreamReader srStream = string.IsNullOrEmpty(strDefaultEncoding) ?
                            new StreamReader(docStream2, true) : new StreamReader(docStream2, Encoding.GetEncoding(strDefaultEncoding), true))
                        {
                            return srStream.ReadToEnd();
                        }
                    }
                }
            }
            catch (Exception)
            {
                // Any failure, including a network error or an unknown charset name passed to
                // Encoding.GetEncoding, gives null instead of an exception.
                return null;
            }
        }

        string localFilePath = null;
        // The path is tried as given, relative to the process working directory, before it is
        // combined with the base directory.
        if (File.Exists(strFilePath))
        {
            localFilePath = strFilePath;
        }
        else
        {
            string strTempFilePath = Path.Combine(GetBaseDirectory(), strFilePath);
            if (File.Exists(strTempFilePath))
            {
                localFilePath = strTempFilePath;
            }
        }

        // Null means the file was found in neither place.
        if (localFilePath == null)
            return null;

        // Unlike the web branch, exceptions here are not caught and reach the caller.
        using (Stream docStream = File.OpenRead(localFilePath))
        {
            using (StreamReader srStream = string.IsNullOrEmpty(strDefaultEncoding) ?
                new StreamReader(docStream, true) : new StreamReader(docStream, Encoding.GetEncoding(strDefaultEncoding), true))
            {
                return srStream.ReadToEnd();
            }
        }
    }

    /// <summary>
    /// Non-null style arguments override CurrentParagraphStyle and CurrentListStyle for this import
    /// only; null arguments leave the existing values in place for the inner call.
    /// </summary>
    public void ImportHtml(IBody htmlBody, string htmlDocument, int listStyleNum, int singleListNum, IParagraphStyle paraStyle, ListStyle listStyle)
    {
        if (paraStyle != null)
            CurrentParagraphStyle = paraStyle;
        if (listStyle != null)
            CurrentListStyle = listStyle;
        this.ImportHtml(htmlBody, htmlDocument, listStyleNum, singleListNum);
        // Both are cleared after the import, including any value set before the call, so a later
        // import does not inherit them.
        CurrentParagraphStyle = null;
        CurrentListStyle = null;
    }
}

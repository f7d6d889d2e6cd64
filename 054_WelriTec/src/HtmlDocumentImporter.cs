/*
 * Holds the shared state and helpers of an importer that turns HTML markup into paragraphs and
 * tables inside a document body. AppendStyledText is the entry point here: it installs an optional
 * paragraph style and list style, hands the markup to PasteHtmlAt, then clears both. During the
 * run, GetOrCreateParagraph adds a paragraph to the current body regions only when none is open,
 * and ResolveState and ReplaceState read and swap the style builder on top of StateStack, falling
 * back to CurrentState when the stack is empty. ResolveImageSource reads text from an absolute or
 * base-relative URI, or else from a local file, and Dispose drops references and empties most of
 * the stacks.
 */
using WelriTec;
using WelriTec.Collections;
using WelriTec.Documents;
using WelriTec.Fields;
using WelriTec.Formatting;
using WelriTec.Interface;
using System;
using System.Collections.Generic;
using System.Drawing;
using System.IO;
using System.Net;
using System.Text;
using System.Text.RegularExpressions;
using System.Xml;

internal partial class HtmlDocumentImporter : ContentWriterBase, IDisposable
{
    #region Constants and Fields

    private const string XhtmlStrictSchemaResource = "WelriTec.Resources.xhtml1-strict.xsd";
    private const string XhtmlTransitionalSchemaResource = "WelriTec.Resources.xhtml1-transitional.xsd";
    private const string Space = " ";
    private const string PictureNotFoundResource = "WelriTec.Resources.picture_notfound.jpg";
    private const float LeftIndentPoints = 35f;
    private const float DefaultBorderWidth = 3f;
    private const float DefaultLineSpacingPoints = 4.5f;
    /// <summary>
    /// 0.75 is 72 points per inch over 96 pixels per inch, so a 100 px value becomes 75 pt.
    /// </summary>
    private const float PixelsToPointsFactor = .75f;
    private const float DefaultMarginPoints = 36f;
    private const float DefaultListSpacingPoints = 3f;
    private const float DefaultPaddingPoints = 36f;
    /// <summary>
    /// Fixed for the importer's lifetime; only the constructor that takes a bool sets it.
    /// </summary>
    private readonly bool KeepEmptyParagraphs;
    private readonly Regex BlockTagPattern;
    private readonly Regex BlockTagIgnoreCasePattern;
    private readonly Regex InlineTagPattern;
    private readonly Regex InlineTagIgnoreCasePattern;
    private readonly Regex AttributePattern;
    private readonly Regex ElementMatchRegex;
    private readonly Regex ReplaceRegexSecondary;
    internal System.Xml.XmlDocument Document;
    private Stack<CellStyleBuilder> StateStack = new Stack<CellStyleBuilder>();

    private BodyRegionCollection bodyRegions;

    private Stack<BodyRegionCollection> BodyRegionsStack = new Stack<BodyRegionCollection>();

    private Stack<Table> TableStack = new Stack<Table>();

    private Paragraph currentParagraph;

    private Table currentTable;

    private List<Dictionary<string, string>> AttributeRecords;

    private string BasePath;

    private Uri baseUri;

    private int listLevel = -1;

    private bool IsInList;

    private Stack<ListStyle> ListStyleStack;

    /// <summary>
    /// The fallback style builder used while StateStack is empty; ResolveState recreates it if it
    /// has been set to null.
    /// </summary>
    private CellStyleBuilder CurrentState = new CellStyleBuilder();

    internal float ContentWidth;

    private VerticalAlignment CellVerticalAlignment = VerticalAlignment.Middle;

    private bool IsParagraphOpen;
    private bool pageBreakPending;
    private bool IsCellOpen;
    private bool HasPendingMerge;
    private int CurrentRowIndex = -1;

    private Stack<bool> PreserveSpaceStack = new Stack<bool>();
    private CellStyleBuilder currentState;
    private Stack<CellStyleBuilder> stateStack = new Stack<CellStyleBuilder>();
    private bool IsFirstRun;
    private Stack<CellStyleBuilder> CellStateStack = new Stack<CellStyleBuilder>();
    private Stack<bool> CellFlagStack = new Stack<bool>();
    private bool IsHeaderRow;
    private bool IsNoWrap;
    private CellStyleBuilder RunState;
    private bool HasPendingParagraph;
    private Stack<CellStyleBuilder> ListStateStack = new Stack<CellStyleBuilder>();
    private Stack<bool> ListFlagStack = new Stack<bool>();
    public IParagraphStyle ParagraphStyle;
    private ConversionContext TableStateCurrent;
    private bool IsTableStart;
    private int indentLevel;
    private ListStyle CurrentListStyle;
    private Stack<RowFormat> RowFormatStack = new Stack<RowFormat>();
    private ElementStateCache ElementStates = new ElementStateCache();
    private Stack<Color> BackColorStack = new Stack<Color>();
    private BlockProperties StyleSheet;
    private bool IsLinkOpen;
    private bool IsScriptOpen;
    private Stack<bool> BlockFlagStack = new Stack<bool>();
    private Stack<bool> InlineFlagStack = new Stack<bool>();
    private Stack<BorderBox> ContextStack = new Stack<BorderBox>();
    private int ImageCounter;
    private Stack<bool> ElementOpenStack = new Stack<bool>();
    private Stack<bool> ParagraphFlagStack = new Stack<bool>();
    private Stack<Field> fieldStack = new Stack<Field>();
    private Stack<BorderSet> ElementEntryStack = new Stack<BorderSet>();
    private Stack<TableLayoutState> RowStateStack = new Stack<TableLayoutState>();
    private Stack<List<Dictionary<string, string>>> AttributeListStack = new Stack<List<Dictionary<string, string>>>();
    private Stack<TableRow> TableRowStack = new Stack<TableRow>();
    private Stack<Table> tableStack = new Stack<Table>();
    private Stack<TableCell> CellStack = new Stack<TableCell>();
    private Stack<XmlNode> NodeStack = new Stack<XmlNode>();
    private Dictionary<int, XmlNode> NodesById = new Dictionary<int, XmlNode>();
    private List<string> StyleNames = new List<string>();
    private CellStyleBuilder DefaultState;
    private Dictionary<string, int> NameIndexes = new Dictionary<string, int>();
    private Dictionary<string, string> AttributeValues = new Dictionary<string, string>();
    private ShapeObject CurrentShape;

    #endregion Constants and Fields

    #region Constructors and Destructors

    /// <summary>
    /// Delegates with keepEmptyParagraphs set to false.
    /// </summary>
    public HtmlDocumentImporter() : this(false)
    {
    }

    public HtmlDocumentImporter(bool keepEmptyParagraphs)
    {
        // The patterns are compiled once per instance; block and inline patterns each come in a
        // case-sensitive form and a RegexOptions.IgnoreCase form built from the same call.
        BlockTagPattern = new Regex(BookmarkStart.b("", 13));
        BlockTagIgnoreCasePattern = new Regex(BookmarkStart.b("", 13), RegexOptions.IgnoreCase);
        InlineTagPattern = new Regex(BookmarkStart.b("", 13));
        InlineTagIgnoreCasePattern = new Regex(BookmarkStart.b("", 13), RegexOptions.IgnoreCase);
        AttributePattern = new Regex(BookmarkStart.b("", 13));
        ElementMatchRegex = new Regex(BookmarkStart.b("", 13));
        ReplaceRegexSecondary = new Regex(BookmarkStart.b("", 13));
        KeepEmptyParagraphs = keepEmptyParagraphs;
    }

    /// <summary>
    /// Once this runs, StateStack and the other cleared stacks are null, so a later call such as
    /// ResolveState, which reads StateStack.Count, would throw NullReferenceException.
    /// </summary>
    public void Dispose()
    {
        Document = null;
        bodyRegions = null;
        currentParagraph = null;
        currentTable = null;
        BasePath = null;
        baseUri = null;
        currentState = null;
        ParagraphStyle = null;
        TableStateCurrent = null;
        CurrentState = null;
        RunState = null;
        CurrentListStyle = null;

        // Each null check lets a second Dispose call pass over stacks that the first call already
        // released.
        if (StateStack != null)
        {
            StateStack.Clear();
            StateStack = null;
        }
        if (NodesById != null)
        {
            NodesById.Clear();
            NodesById = null;
        }
        if (BodyRegionsStack != null)
        {
            BodyRegionsStack.Clear();
            BodyRegionsStack = null;
        }
        if (TableStack != null)
        {
            TableStack.Clear();
            TableStack = null;
        }
        if (AttributeRecords != null)
        {
            AttributeRecords.Clear();
            AttributeRecords = null;
        }
        if (ListStyleStack != null)
        {
            ListStyleStack.Clear();
            ListStyleStack = null;
        }
        if (PreserveSpaceStack != null)
        {
            PreserveSpaceStack.Clear();
            PreserveSpaceStack = null;
        }
        if (CellStateStack != null)
        {
            CellStateStack.Clear();
            CellStateStack = null;
        }
        if (CellFlagStack != null)
        {
            CellFlagStack.Clear();
            CellFlagStack = null;
        }
        if (ListStateStack != null)
        {
            ListStateStack.Clear();
            ListStateStack = null;
        }
        if (ListFlagStack != null)
        {
            ListFlagStack.Clear();
            ListFlagStack = null;
        }
        if (RowFormatStack != null)
        {
            RowFormatStack.Clear();
            RowFormatStack = null;
        }
        if (ElementStates != null)
        {
            ElementStates.Clear();
            ElementStates = null;
        }
        if (BackColorStack != null)
        {
            BackColorStack.Clear();
            BackColorStack = null;
        }
        if (stateStack != null)
        {
            stateStack.Clear();
            stateStack = null;
        }
        if (ElementOpenStack != null)
        {
            ElementOpenStack.Clear();
            ElementOpenStack = null;
        }
        if (ParagraphFlagStack != null)
        {
            ParagraphFlagStack.Clear();
            ParagraphFlagStack = null;
        }
    }

    #endregion Constructors and Destructors

    #region State accessors

    /// <summary>
    /// Returns null on an empty stack instead of letting Peek throw InvalidOperationException, so
    /// callers can test the result directly.
    /// </summary>
    internal BorderBox GetCurrentContext()
    {
        if (ContextStack.Count > 0)
        {
            return ContextStack.Peek();
        }
        return null;
    }

    protected string GetBasePath()
    {
        return BasePath;
    }

    protected void SetBasePath(string value)
    {
        BasePath = value;
    }

    /// <summary>
    /// The top of StateStack takes precedence; CurrentState is used only when the stack is empty,
    /// and is created on demand because Dispose sets it to null.
    /// </summary>
    protected CellStyleBuilder ResolveState()
    {
        if (StateStack.Count > 0)
        {
            return StateStack.Peek();
        }
        if (CurrentState == null)
        {
            CurrentState = new CellStyleBuilder();
        }
        return CurrentState;
    }

    /// <summary>
    /// Popping and pushing back swaps the top builder while keeping the stack depth unchanged, so
    /// later pushes and pops stay balanced; with an empty stack the fallback field is overwritten
    /// instead.
    /// </summary>
    protected void ReplaceState(CellStyleBuilder value)
    {
        if (StateStack.Count > 0)
        {
            StateStack.Pop();
            StateStack.Push(value);
            return;
        }
        CurrentState = value;
    }

    /// <summary>
    /// Requires bodyRegions to be set, since a new paragraph takes its document from it; while
    /// currentParagraph is non-null, repeated calls return the same paragraph and apply no
    /// formatting.
    /// </summary>
    protected Paragraph GetOrCreateParagraph()
    {
        if (currentParagraph == null)
        {
            currentParagraph = new Paragraph(bodyRegions.Document);
            // The paragraph joins the body before any styling, so the style and format steps below
            // act on a paragraph that is already in place.
            bodyRegions.Add(currentParagraph);

            // The div id is copied only when a context box exists and either one of the two flag
            // stacks is empty or the top paragraph flag is true; with an open element whose top
            // flag is false, the paragraph gets no div id.
            if (GetCurrentContext() != null
                && (ElementOpenStack.Count == 0 || ParagraphFlagStack.Count == 0 || ParagraphFlagStack.Peek()))
            {
                currentParagraph.Format.DivId = GetCurrentContext().GetDivId();
            }

            // The paragraph style is applied first, then the paragraph format, and the pending
            // next-paragraph format runs last, only when HasPendingParagraph is set.
            ApplyParagraphStyle();
            ApplyParagraphFormat();
            if (HasPendingParagraph)
            {
                ApplyNextParagraphFormat();
            }
        }
        return currentParagraph;
    }

    /// <summary>
    /// The stack is created on first use rather than in a field initializer.
    /// </summary>
    private Stack<ListStyle> GetListStyleStack()
    {
        if (ListStyleStack == null)
        {
            ListStyleStack = new Stack<ListStyle>();
        }
        return ListStyleStack;
    }

    /// <summary>
    /// Returns null both when the stack was never created and when it is empty.
    /// </summary>
    private ListStyle PeekListStyle()
    {
        if (ListStyleStack != null && ListStyleStack.Count != 0)
        {
            return ListStyleStack.Peek();
        }
        return null;
    }

    #endregion State accessors

    #region Resource loading

    /// <summary>
    /// Lookup order is a well-formed absolute URI, then the source resolved against baseUri when
    /// one is set, then the source as a file path, then the source combined with the base path; the
    /// result is the resource's text, or null when nothing is found or a remote read fails.
    /// </summary>
    private string ResolveImageSource(XmlElement element)
    {
        string source = element.GetAttribute(BookmarkStart.b("", 6));
        string charset = element.GetAttribute(BookmarkStart.b("", 6));
        Uri uri = null;

        // A relative source becomes a URI only when baseUri is set; without one, the code falls
        // through to the file checks.
        if (Uri.IsWellFormedUriString(source, UriKind.Absolute))
        {
            uri = new Uri(source);
        }
        else if (baseUri != null)
        {
            uri = new Uri(baseUri, source);
        }

        if (uri != null)
        {
            try
            {
                using (WebClient client = new WebClient())
                {
                    // Default credentials are attached only when IsSameOriginAsBase accepts the
                    // URI; otherwise the request is sent without them.
                    if (IsSameOriginAsBase(uri))
                        client.Credentials = CredentialCache.DefaultCredentials;
                    // The header is set before OpenRead because request headers must be in place
                    // when the request is sent.
                    client.Headers.Set(BookmarkStart.b("", 6), BookmarkStart.b("", 6));
                    using (Stream stream = client.OpenRead(uri))
                    {
                        return ReadAllText(stream, charset);
                    }
                }
            }
            catch (Exception)
            {
                return null;
            }
        }

        string localPath = null;
        if (File.Exists(source))
        {
            localPath = source;
        }
        else
        {
            // GetBasePath must return a non-null value here, because Path.Combine throws
            // ArgumentNullException for a null argument.
            string combinedPath = Path.Combine(GetBasePath(), source);
            if (File.Exists(combinedPath))
            {
                localPath = combinedPath;
            }
        }

        if (localPath == null)
        {
            return null;
        }

        // Unlike the URI branch, errors while opening or decoding a local file propagate to the
        // caller.
        using (Stream stream = File.OpenRead(localPath))
        {
            return ReadAllText(stream, charset);
        }
    }

    /// <summary>
    /// With no charset, StreamReader detects the encoding from a byte order mark and otherwise
    /// reads UTF-8; a named charset goes through Encoding.GetEncoding, which throws
    /// ArgumentException for an unknown name.
    /// </summary>
    private static string ReadAllText(Stream stream, string charset)
    {
        StreamReader reader = string.IsNullOrEmpty(charset)
            ? new StreamReader(stream, true)
            : new StreamReader(stream, Encoding.GetEncoding(charset), true);
        // Disposing the reader also closes the underlying stream, so the caller's own using block
        // finds it already closed.
        using (reader)
        {
            return reader.ReadToEnd();
        }
    }

    #endregion Resource loading

    #region Public Methods and Operators

    /// <summary>
    /// A null parastyle or ListStyle leaves whatever value the field already holds in place for
    /// this call instead of clearing it.
    /// </summary>
    public void AppendStyledText(
        IBody body,
        string htmlCode,
        int offSetIndent,
        int nodeIndent,
        IParagraphStyle parastyle,
        ListStyle ListStyle)
    {
        if (parastyle != null)
        {
            this.ParagraphStyle = parastyle;
        }
        if (ListStyle != null)
        {
            this.CurrentListStyle = ListStyle;
        }

        this.PasteHtmlAt(body, htmlCode, offSetIndent, nodeIndent);
        // Both fields are cleared after the paste, so a later call uses these styles only if it
        // passes them again.
        this.ParagraphStyle = null;
        this.CurrentListStyle = null;
    }

    #endregion
}

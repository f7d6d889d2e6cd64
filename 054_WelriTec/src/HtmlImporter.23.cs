/*
 * Holds the parser state for turning HTML into document paragraphs and tables, and supplies
 * helpers that later parsing steps build on. GetCurrentElement and SetCurrentElement treat the top
 * of ElementStack as the active format state, and fall back to a single standalone snapshot when
 * the stack is empty. GetOrCreateParagraph adds a paragraph to BodyRegions only on first use, so
 * BodyRegions must be set before it runs. LoadSourceText reads a resource named by an element's
 * src attribute from the web or from disk. AppendHtml sets a style and list style for the length
 * of one InsertHtml call and then clears both.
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
using WelriTec.Formatting;
using WelriTec.Interface;

/// <summary>
/// The DOM(Document Object Model) Parser for HTML
/// </summary>
internal partial class HtmlImporter : FormatterBase, IDisposable
{
    private const string XhtmlStrictSchemaResource = "WelriTec.Resources.xhtml1-strict.xsd";
    private const string XhtmlTransitionalSchemaResource = "WelriTec.Resources.xhtml1-transitional.xsd";
    private const string SingleSpace = " ";
    private const string PictureNotFoundResource = "WelriTec.Resources.picture_notfound.jpg";
    private const float DefaultWidthPoints = 35f;
    private const float DefaultBorderPoints = 3f;
    private const float DefaultPaddingPoints = 4.5f;
    private const float PointsPerInch = 0.75f;
    private const float DefaultHeightPoints = 36f;
    private const float DefaultSpacingPoints = 3f;
    private const float DefaultMarginPoints = 36f;

    /// <summary>
    /// The pattern built for this field matches a DOCTYPE declaration whose last character before
    /// the closing bracket is not a slash.
    /// </summary>
    private readonly Regex TagRegex;
    /// <summary>
    /// The pattern built for this field matches an HTML comment, lazily, so two comments in a row
    /// match separately and the text between them stays out.
    /// </summary>
    private readonly Regex AttributeRegex;
    /// <summary>
    /// The pattern built for this field matches a whole style element, with its content across line
    /// breaks, regardless of tag case.
    /// </summary>
    private readonly Regex CaseInsensitiveRegex;

    internal XmlDocument HtmlDocument;

    #region instance fields
    /// <summary>
    /// When this stack has entries, its top is the active format state. CurrentElement is used only
    /// while the stack is empty.
    /// </summary>
    private Stack<FormatSnapshot> ElementStack = new Stack<FormatSnapshot>();
    private BodyRegionCollection BodyRegions;
    private Stack<BodyRegionCollection> BodyStack = new Stack<BodyRegionCollection>();
    private Stack<Table> TableStack = new Stack<Table>();
    private Paragraph currentParagraph;
    private Table currentTable;
    private List<Dictionary<string, string>> StyleAttributeStack;
    private String BaseUrl;
    /// <summary>
    /// Relative src values are resolved against this when it is set. BaseUrl, exposed as BasePath,
    /// is the prefix for local file lookup instead.
    /// </summary>
    private Uri BaseUri;
    private int listLevel = -1;
    private bool IsInList;
    private Stack<ListStyle> ListStyleStack;
    private FormatSnapshot CurrentElement = new FormatSnapshot();
    private Stack<FormatSnapshot> SavedElements = new Stack<FormatSnapshot>();
    internal float currentSize;
    private HorizontalAlignment cellAlignment;
    private HorizontalAlignment PendingAlignment;
    private bool IsBoldActive;
    private bool IsItalicActive;
    private bool IsUnderlineActive;
    private bool IsStrikethroughActive;
    private int TableIndex = -1;
    private Stack<bool> ListFlagStack = new Stack<bool>();
    private FormatSnapshot PendingElement;
    private bool HasPendingText;
    private Stack<FormatSnapshot> ElementQueue = new Stack<FormatSnapshot>();
    private Stack<bool> PendingFlags = new Stack<bool>();
    private bool IsRowOpen;
    private bool IsCellOpen;
    private FormatSnapshot LastElement;
    private bool IsInParagraph;
    private Stack<FormatSnapshot> ElementBackupStack = new Stack<FormatSnapshot>();
    private Stack<bool> FlagBackupStack = new Stack<bool>();
    public IParagraphStyle ParagraphStyle;
    private ImportContext CurrentSpan;
    private bool IsPreformatted;
    private int indentLevel;
    private ListStyle CurrentListStyle;
    private Stack<RowFormat> RowFormatStack = new Stack<RowFormat>();
    private NodeTextExtractor OutputWriter = new NodeTextExtractor();
    private Stack<System.Drawing.Color> ColorStack = new Stack<Color>();
    #endregion

    protected string BasePath
    {
        get
        {
            return BaseUrl;
        }
        set
        {
            BaseUrl = value;
        }
    }

    /// <summary>
    /// Peeks and does not pop, so repeated calls return the same snapshot. When CurrentElement is
    /// null, for example after Dispose, a new empty snapshot is created and kept.
    /// </summary>
    protected FormatSnapshot GetCurrentElement()
    {
        // get the current element state
        if (ElementStack.Count > 0)
        {
            return ElementStack.Peek();
        }
        if (CurrentElement == null)
        {
            CurrentElement = new FormatSnapshot();
        }
        return CurrentElement;
    }

    /// <summary>
    /// Writes to the same place GetCurrentElement reads from, either the stack top or the
    /// standalone snapshot.
    /// </summary>
    protected void SetCurrentElement(FormatSnapshot value)
    {
        // set the current element state
        if (ElementStack.Count > 0)
        {
            // Popping before pushing swaps the top entry and keeps the stack depth the same, so
            // entries pushed for enclosing elements stay in place.
            ElementStack.Pop();
            ElementStack.Push(value);
            return;
        }
        CurrentElement = value;
    }

    /// <summary>
    /// Later calls return the same paragraph until currentParagraph is set back to null. Only then
    /// is a new one created and appended.
    /// </summary>
    protected Paragraph GetOrCreateParagraph()
    {
        if (currentParagraph == null)
        {
            // The paragraph is added to BodyRegions before the pending formats and the style are
            // applied to it. BodyRegions must not be null here.
            currentParagraph = new Paragraph(BodyRegions.Document);
            BodyRegions.Add(currentParagraph);
            if (HasPendingText)
                ApplyPrimaryFormat();
            if (IsInParagraph)
                ApplySecondaryFormat();
            if (ParagraphStyle != null)
                currentParagraph.ApplyStyle(ParagraphStyle);
        }
        return currentParagraph;
    }

    /// <summary>
    /// Creates the stack on first use. PeekListStyle reads the field directly and does not create
    /// it.
    /// </summary>
    private Stack<ListStyle> GetListStyleStack()
    {
        // get the list style stack
        if (ListStyleStack == null)
        {
            ListStyleStack = new Stack<ListStyle>();
        }
        return ListStyleStack;
    }

    /// <summary>
    /// Returns null both when the stack was never created and when it is empty. Either case means
    /// no list style is open.
    /// </summary>
    private ListStyle PeekListStyle()
    {
        // get the current parent list style
        if (ListStyleStack != null && ListStyleStack.Count != 0)
            return ListStyleStack.Peek();
        return null;
    }

    /// <summary>
    /// init
    /// </summary>
    public HtmlImporter()
    {
        // These patterns are built once per instance, and CaseInsensitiveRegex is the only one
        // that ignores case.
        TagRegex = new Regex("<!DOCTYPE[^>]*[^/]>");
        AttributeRegex = new Regex("<!--(.|\r|\n)*?-->");
        CaseInsensitiveRegex = new Regex("<style[^~>]*?>(.|\r|\n)*?</style>", RegexOptions.IgnoreCase);
    }

    /// <summary>
    /// release all
    /// </summary>
    public void Dispose()
    {
        // After this runs, the stack fields are null, so calls such as GetCurrentElement would
        // throw when they read ElementStack.Count. Treat the instance as finished.
        HtmlDocument = null;
        BodyRegions = null;
        currentParagraph = null;
        currentTable = null;
        BaseUrl = null;
        BaseUri = null;
        PendingElement = null;
        ParagraphStyle = null;
        CurrentSpan = null;
        CurrentElement = null;
        LastElement = null;
        CurrentListStyle = null;

        // Each collection is checked for null before it is cleared, so calling Dispose a second
        // time does not throw.
        if ((this.ElementStack != null))
        {
            this.ElementStack.Clear();
            this.ElementStack = null;
        }
        if ((this.BodyStack != null))
        {
            this.BodyStack.Clear();
            this.BodyStack = null;
        }
        if ((this.TableStack != null))
        {
            this.TableStack.Clear();
            this.TableStack = null;
        }
        if ((this.StyleAttributeStack != null))
        {
            this.StyleAttributeStack.Clear();
            this.StyleAttributeStack = null;
        }
        if ((this.ListStyleStack != null))
        {
            this.ListStyleStack.Clear();
            this.ListStyleStack = null;
        }
        if ((this.SavedElements != null))
        {
            this.SavedElements.Clear();
            this.SavedElements = null;
        }
        if ((this.ListFlagStack != null))
        {
            this.ListFlagStack.Clear();
            this.ListFlagStack = null;
        }
        if ((this.ElementQueue != null))
        {
            this.ElementQueue.Clear();
            this.ElementQueue = null;
        }
        if ((this.PendingFlags != null))
        {
            this.PendingFlags.Clear();
            this.PendingFlags = null;
        }
        if ((this.ElementBackupStack != null))
        {
            this.ElementBackupStack.Clear();
            this.ElementBackupStack = null;
        }
        if ((this.FlagBackupStack != null))
        {
            this.FlagBackupStack.Clear();
            this.FlagBackupStack = null;
        }
        if ((this.RowFormatStack != null))
        {
            this.RowFormatStack.Clear();
            this.RowFormatStack = null;
        }
        if ((this.OutputWriter != null))
        {
            this.OutputWriter.Clear();
            this.OutputWriter = null;
        }
        if ((this.ColorStack != null))
        {
            this.ColorStack.Clear();
            this.ColorStack = null;
        }
    }

    /// <summary>
    /// Returns null only when the name resolves to no URL and no existing local file. A URL that
    /// resolves is always downloaded, with no fallback to disk.
    /// </summary>
    private String LoadSourceText(XmlElement element)
    {
        string filename = element.GetAttribute("src");
        string charset = element.GetAttribute("charset");

        Uri url = null;

        // A well-formed absolute URI is used as written. Anything else becomes a URL only when
        // BaseUri is set, and is then combined with it.
        if (Uri.IsWellFormedUriString(filename, UriKind.Absolute))
        {
            url = new Uri(filename);
        }
        else if (BaseUri != null)
        {
            url = new Uri(BaseUri, filename);
        }

        // Once a URL exists, the result comes from the web, and a failed download throws here
        // instead of trying local files.
        if (url != null)
        {
            using (WebClient webClient = new WebClient())
            {
                using (Stream sr = webClient.OpenRead(url))
                {
                    StreamReader reader;
                    // The byte-order-mark detection flag is true, so a BOM in the content takes
                    // precedence over the charset attribute. Encoding.GetEncoding throws if the
                    // charset name is unknown.
                    if (!String.IsNullOrEmpty(charset))
                        reader = new StreamReader(sr, Encoding.GetEncoding(charset), true);
                    else
                        reader = new StreamReader(sr, true);
                    using (reader)
                    {
                        return reader.ReadToEnd();
                    }
                }
            }
        }

        // Local lookup tries the name as given first, relative to the process working directory,
        // and only then the name combined with BasePath.
        string path = null;
        if (File.Exists(filename))
        {
            path = filename;
        }
        else
        {
            // Path.Combine returns the second argument alone when that argument is rooted.
            // BasePath must be non-null when this line is reached.
            string filenameCombine1 = Path.Combine(BasePath, filename); // local path prefix 
            if (File.Exists(filenameCombine1)) path = filenameCombine1;
        }

        // A file that cannot be found gives null, not an exception.
        if (path == null) { return null; }

        using (Stream sr = File.OpenRead(path))
        {
            StreamReader reader;
            if (!String.IsNullOrEmpty(charset))
                reader = new StreamReader(sr, Encoding.GetEncoding(charset), true);
            else
                reader = new StreamReader(sr, true);
            using (reader)
            {
                return reader.ReadToEnd();
            }
        }
    }

    /// <summary>
    /// A null style or list style leaves the existing ParagraphStyle or CurrentListStyle in place
    /// for this insertion.
    /// </summary>
    public void AppendHtml(IBody body, string htmlString, int startPostion, int endPostion, IParagraphStyle style, ListStyle liststyle)
    {
        if (style != null)
            ParagraphStyle = style;

        if (liststyle != null)
            CurrentListStyle = liststyle;

        InsertHtml(body, htmlString, startPostion, endPostion);
        // Both values are set to null, not restored to what they were before the call, so a style
        // set earlier does not carry into later insertions.
        ParagraphStyle = null;
        CurrentListStyle = null;
    }
}

/*
 * Holds the web-export settings tied to one source document, most of them plain flags or values
 * read and written through properties. Options is built lazily from the stored document on first
 * read, and FindItem scans it for an item by id. The constructor sets the defaults of 96 pixels
 * per inch and Size800x600. It also loads two hashtables from one alternating list of names and
 * ScreenSize values, so that ParseScreenSize and FormatScreenSize can convert in either direction.
 */
using WelriTec;
using System.Collections;

internal class WebDocumentSettings : WelriTec.OwnerHolder {
    private WelriTec.Document sourceDocument;
    /// <summary>
    /// Stays null until the Options getter first builds it.
    /// </summary>
    private WebFormatOptions options;
    private string location;
    private bool hidden;
    private WelriTec.WebTarget target;
    private bool useFrames;
    private bool allowScripts;
    private bool useCss;
    private bool saveImages;
    private bool exportUnicode;

    public Document SourceDocument
    {
        get { return sourceDocument; }
    }

    public WebFormatOptions Options
    {
        get
        {
            // Built on first read, not in the constructor, from sourceDocument, which the
            // constructor assigns as its last step.
            if (options == null)
            {
                options = new WebFormatOptions(sourceDocument);
            }
            return options;
        }
    }

    public string Location
    {
        get { return location; }
        set { location = value; }
    }

    public bool Hidden
    {
        get { return hidden; }
        set { hidden = value; }
    }

    public WebTarget Target
    {
        get { return target; }
        set { target = value; }
    }

    public bool UseFrames
    {
        get { return useFrames; }
        set { useFrames = value; }
    }

    public bool AllowScripts
    {
        get { return allowScripts; }
        set { allowScripts = value; }
    }

    public bool UseCss
    {
        get { return useCss; }
        set { useCss = value; }
    }

    public bool SaveImages
    {
        get { return saveImages; }
        set { saveImages = value; }
    }

    public bool ExportUnicode
    {
        get { return exportUnicode; }
        set { exportUnicode = value; }
    }

    public int PixelsPerInch
    {
        get { return pixelsPerInch; }
        set { pixelsPerInch = value; }
    }

    public ScreenSize TargetScreenSize
    {
        get { return targetScreenSize; }
        set { targetScreenSize = value; }
    }

    /// <summary>
    /// The document is passed to the base constructor as both arguments.
    /// </summary>
    public WebDocumentSettings(WelriTec.Document document) : base(document, document)
    {
        pixelsPerInch = 96;
        targetScreenSize = ScreenSize.Size800x600;
        screenSizesByName = new Hashtable();
        namesByScreenSize = new Hashtable();
        // Eleven pairs in 22 slots: each name sits at an even index directly before its ScreenSize
        // at the next odd index.
        object[] pairs = new object[22]
        {
            BookmarkStart.b("", 17),
            ScreenSize.Size1024x768,
            BookmarkStart.b("", 17),
            ScreenSize.Size1152x882,
            BookmarkStart.b("", 17),
            ScreenSize.Size1152x900,
            BookmarkStart.b("", 17),
            ScreenSize.Size1280x1024,
            BookmarkStart.b("", 17),
            ScreenSize.Size1600x1200,
            BookmarkStart.b("", 17),
            ScreenSize.Size1800x1440,
            BookmarkStart.b("", 17),
            ScreenSize.Size1920x1200,
            BookmarkStart.b("", 17),
            ScreenSize.Size544x376,
            BookmarkStart.b("", 17),
            ScreenSize.Size640x480,
            BookmarkStart.b("", 17),
            ScreenSize.Size720x512,
            BookmarkStart.b("", 17),
            ScreenSize.Size800x600
        };
        // Receives the pair array together with both tables that ParseScreenSize and
        // FormatScreenSize read later.
        __n6c781165a1657973a10ebaa1.ᜁ(pairs, screenSizesByName, namesByScreenSize);
        sourceDocument = document;
    }

    /// <summary>
    /// Declared after the constructor, but the constructor assigns all four.
    /// </summary>
    private int pixelsPerInch;
    private ScreenSize targetScreenSize;
    private readonly Hashtable screenSizesByName;
    private readonly Hashtable namesByScreenSize;
    /// <summary>
    /// Reading Options here creates it if needed; the first item whose ᜆ() equals id wins, so
    /// duplicate ids after it are never returned, and no match gives null.
    /// </summary>
    public spr᳞ FindItem(int id) {
        foreach (spr᳞ item in Options)
        {
            if (item.ᜆ() != id)
            {
                continue;
            }
            return item;
        }
        return null;
    }

    internal ScreenSize ParseScreenSize(string name) {
        // Supplies Size800x600, the same size the constructor sets as the default target; the
        // result is cast, so this table must map to ScreenSize values.
        return (ScreenSize)__n6c781165a1657973a10ebaa1.ᜀ(screenSizesByName, name, ScreenSize.Size800x600);
    }

    internal string FormatScreenSize(ScreenSize size) {
        // Reverse of ParseScreenSize over namesByScreenSize, with an empty string supplied where
        // the other supplies a size.
        return (string)__n6c781165a1657973a10ebaa1.ᜀ(namesByScreenSize, size, "");
    }
}

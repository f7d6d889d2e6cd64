/*
 * Caches per-font pixel metrics and hands out shared instances through GetCached or Create.
 * GetCached first maps the requested name and style to the family name the font factory resolves
 * and remembers that mapping. It then looks up or builds an instance under a hash of the resolved
 * name, size and style. The constructor reads line spacing, ascent and internal leading from the
 * family once. The GDI+ Font is built only on first NativeFont access, and the static constructor
 * prepares a shared typographic StringFormat.
 */
using System.Collections;
using System.Drawing;
using System.Drawing.Text;



internal partial class FontCache
{
    #region Fields

    /// <summary>
    /// Returned by the StringFormat property; the static constructor adds MeasureTrailingSpaces so
    /// trailing blanks count in measurements.
    /// </summary>
    private static readonly StringFormat sf;

    /// <summary>
    /// Read by Size, NativeFont, MeasureString and ToDescriptor; the pixel metrics below come from
    /// the constructor argument and are not recomputed if this field changes.
    /// </summary>
    internal float FontSize;
    /// <summary>
    /// Settable through Style, but the metrics and the cache key use the constructor value;
    /// NativeFont uses whatever value is current at its first access.
    /// </summary>
    private FontStyle style;
    /// <summary>
    /// Built lazily by NativeFont and kept for later calls.
    /// </summary>
    private Font font;
    private DocumentSource family;

    /// <summary>
    /// These three are fixed at construction and exposed as Ascent2, LineHeight2 and Descent2.
    /// </summary>
    private readonly float m_ascentPixel;
    private readonly float m_lineSpacingPixel;
    private readonly float m_internalLeadingPixel;

    /// <summary>
    /// Keyed only by the int from the private GetHashCode; read and written only inside
    /// lock(fontSizes) in GetCached.
    /// </summary>
    static readonly Hashtable fontSizes;
    /// <summary>
    /// Keys are name concatenated with the style's enum text, e.g. "Arial" with Bold|Italic gives
    /// "ArialBold, Italic"; values are the resolved family names.
    /// </summary>
    static Hashtable fontNames;

    #endregion


    #region Constructor

    public FontCache(string name, float sizeInPoints, FontStyle style)
    {
        this.name = "";
        this.style = style;
        this.FontSize = sizeInPoints;
        // The factory receives the name twice, as the requested name and as the third argument.
        this.family = ServiceLocator.GetFontFactory().GetFontFamily(name, style, name);
        this.name = name;

        // This is the family height converted to pixels; a value below float.Epsilon selects the
        // fallback split below.
        float ascentFromFont = family.ToPixels(family.GetHeight(), sizeInPoints);

        if (ascentFromFont < float.Epsilon)
        {
            m_lineSpacingPixel = family.GetLineSpacing(sizeInPoints);
            // With line spacing 20 px the fallback gives ascent 12.36 px and internal leading 7.64
            // px, which together equal the line spacing.
            m_ascentPixel = m_lineSpacingPixel * 0.618f;
            m_internalLeadingPixel = m_lineSpacingPixel * 0.382f;
        }
        else
        {
            m_lineSpacingPixel = family.GetLineSpacing(sizeInPoints);
            m_ascentPixel = family.ToPixels(family.GetAscent(), sizeInPoints);
            m_internalLeadingPixel = family.ToPixels(family.GetInternalLeading(), sizeInPoints);
        }
    }

    #endregion

    #region Properties


    private string name;

    /// <summary>
    /// Returns font name
    /// </summary>
    public string Name
    {
        get
        {
            return name;
        }
    }

    /// <summary>
    /// Gets font size in points
    /// </summary>
    public float Size
    {
        get
        {
            return FontSize;
        }
    }

    /// <summary>
    /// Gets or sets style
    /// </summary>
    public FontStyle Style
    {
        get
        {
            return style;
        }
        set
        {
            style = value;
        }
    }

    /// <summary>
    /// Gets is the font bold
    /// </summary>
    public bool Bold
    {
        get
        {
            return (Style & FontStyle.Bold) != 0;
        }
    }

    /// <summary>
    /// Gets is the font italic
    /// </summary>
    public bool Italic
    {
        get
        {
            return (Style & FontStyle.Italic) != 0;
        }
    }

    /// <summary>
    /// Gets is the font strikeouted
    /// </summary>
    public bool Strikeout
    {
        get
        {
            return (Style & FontStyle.Strikeout) != 0;
        }
    }

    /// <summary>
    /// Gets is the font underlined
    /// </summary>
    public bool Underline
    {
        get
        {
            return (Style & FontStyle.Underline) != 0;
        }
    }

    /// <summary>
    /// Size of one row in given font (pixels)
    /// </summary>
    public float LineHeight2
    {
        get
        {
            return m_lineSpacingPixel;
        }
    }

    /// <summary>
    /// Ascent in given size (pixels)
    /// </summary>
    public float Ascent2
    {
        get
        {
            return m_ascentPixel;
        }
    }

    /// <summary>
    /// Returns the internal leading computed in the constructor.
    /// </summary>
    public float Descent2
    {
        get
        {
            return m_internalLeadingPixel;
        }
    }

    /// <summary>
    /// Gets the font family metrics for this font
    /// </summary>
    public DocumentSource Metrics
    {
        get
        {
            return family;
        }
    }

    /// <summary>
    /// Gets System.Drawing.Font
    /// </summary>
    public Font NativeFont
    {
        get
        {
            if (font == null)
            {
                try
                {
                    // Underline is masked out here; each later attempt runs only if every earlier
                    // one failed.
                    font = new Font(Name, FontSize, Style & (FontStyle.Bold | FontStyle.Italic | FontStyle.Strikeout));
                }
                catch
                {
                }
            }
            if (font == null)
            {
                try
                {
                    font = new Font(Name, FontSize, System.Drawing.FontStyle.Regular);
                }
                catch
                {
                }
            }
            if (font == null)
            {
                try
                {
                    font = new Font(Name, FontSize, FontStyle.Bold);
                }
                catch
                {
                }
            }
            if (font == null)
            {
                try
                {
                    font = new Font(Name, FontSize, FontStyle.Italic);
                }
                catch
                {
                    // Verdana is tried with the full Style, including Underline; this call sits
                    // outside any try, so a failure here propagates to the caller.
                    font = new Font("Verdana", FontSize, Style);
                }
            }

            return font;
        }
    }

    #endregion

    #region Static helper methods

    public static SizeF MeasureString(string s, Font f)
    {
        // Metrics come from the TextMeasurer keyed by the Font's name and style; height uses
        // GetLineHeight and width uses TextWidthUnits, both at the Font's point size.
        TextMeasurer fi = XlsWorkbookLoader.LoadSheetByName(f.Name, f.Style, false);
        float heightPixels = fi.GetLineHeight(f.SizeInPoints);
        float widthPixels = fi.TextWidthUnits(s, f.SizeInPoints);
        return new SizeF(widthPixels, heightPixels);
    }

    public static SizeF MeasureString(string s, FontCache fw)
    {
        // Height is the family height converted to pixels, not LineHeight2, so it can differ from
        // the line spacing.
        float heightPixels = fw.Metrics.ToPixels(fw.Metrics.GetHeight(), fw.FontSize);
        float widthPixels = fw.Metrics.ToPixels(s, fw.FontSize);
        return new SizeF(widthPixels, heightPixels);
    }

    #endregion

    #region GetInstance
    /// <summary>
    /// Returns FontCache instance for given font name, size in points and FontStyle
    /// </summary>
    /// <param name="name"></param>
    /// <param name="sizeInPoints"></param>
    /// <param name="style"></param>
    /// <returns></returns>
    public static FontCache GetCached(string name, float sizeInPoints, FontStyle style)
    {
        // Locking keeps the lookup and insert together even though the table is already
        // synchronized.
        lock (fontNames)
        {
            string actualName = (string)fontNames[name + style];

            if (actualName != null)
            {
                name = actualName;
            }
            else
            {
                DocumentSource fontFamily = ServiceLocator.GetFontFactory().GetFontFamily(name, style, name);

                // The mapping is stored under the requested name; name is then replaced so the
                // cache key and the constructor use the resolved family name.
                fontNames[name + style] = fontFamily.Name;
                name = fontFamily.Name;
            }
        }


        int hashCode = GetHashCode(name, sizeInPoints, style);

        // Holding the lock across lookup and construction ensures one instance per key even with
        // concurrent callers.
        lock (fontSizes)
        {
            FontCache fw = (FontCache)fontSizes[hashCode];

            if (fw == null)
            {
                fw = new FontCache(name, sizeInPoints, style);
                fontSizes[hashCode] = fw;
            }

            return fw;
        }
    }

    /// <summary>
    /// Returns FontCache for given font name, size in points, and boolean flags for bold and italic.
    /// </summary>
    /// <param name="name"></param>
    /// <param name="sizeInPoints"></param>
    /// <param name="bold"></param>
    /// <param name="italic"></param>
    /// <returns></returns>
    public static FontCache Create(string name, float sizeInPoints, bool bold, bool italic)
    {
        // Flags combine by OR; for example, bold=true and italic=false give FontStyle.Bold.
        FontStyle style = FontStyle.Regular;

        if (bold)
        {
            style |= FontStyle.Bold;
        }

        if (italic)
        {
            style |= FontStyle.Italic;
        }

        return GetCached(name, sizeInPoints, style);
    }
    #endregion

    #region Public

    /// <summary>
    /// Creates a descriptor of this font
    /// </summary>
    /// <returns></returns>
    public FontDescriptor ToDescriptor()
    {
        return new FontDescriptor(FontSize, style, Metrics);
    }

    #endregion

    #region Private

    private static int GetHashCode(string name, float sizeInPoints, FontStyle style)
    {
        // XORs the string hash, the float hash and the style's integer value.
        return name.GetHashCode() ^ sizeInPoints.GetHashCode() ^ (int)style;
    }

    #endregion

    #region Static ctor

    static FontCache()
    {
        fontSizes = new Hashtable();
        // Only fontNames is wrapped as synchronized; fontSizes relies on the explicit lock in
        // GetCached.
        fontNames = Hashtable.Synchronized(new Hashtable());

        sf = StringFormat.GenericTypographic;
        sf.FormatFlags |= StringFormatFlags.MeasureTrailingSpaces;
    }


    #endregion

    #region StringFormat


    public static StringFormat StringFormat
    {
        get
        {
            return sf;
        }
    }

    #endregion
}

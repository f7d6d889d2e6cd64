/*
 * Keeps a static two-way registry between FileFormat values and their names, MIME types and file
 * extensions. The static constructor creates five sorted lists and fills them through
 * AddExtension. The order of those calls matters because the first registration of any key wins. A
 * format's first MIME type and first extension become its defaults, and the first format to claim
 * a MIME type or extension owns the reverse lookup. MimeTypeToFormat and ExtToFormat read the
 * reverse maps and fall back to FileFormat.Unknown. GetMimeType, GetExtension and GetName read the
 * forward maps, which are keyed by the format's integer value.
 */
using System;
using LanvoDex.General.Paper.Base;

/// <summary>
/// Helper class to deal with file formats
/// </summary>
internal static class FileFormatRegistry
{

    #region Constructors

    /// <summary>
    /// Runs once before the class is first used. All five maps must be created before the first
    /// AddExtension call, since AddExtension reads and writes every one of them.
    /// </summary>
    static FileFormatRegistry()
    {
        var count = 50;
        m_formatNameMap = new IntKeyedSortedList(count);
        m_mimeFormatMap = new SortedListWithDefaults(false);
        m_extFormatMap = new SortedListWithDefaults(false);
        m_formatMimeTypeMap = new IntKeyedSortedList();
        m_formatExtMap = new IntKeyedSortedList();


        // Xml is registered before WordML, so "application/xml" resolves to Xml; a later format
        // with the same MIME type only gets a forward mapping.
        AddExtension(FileFormat.Xml, "FORMAT_NAME", "application/xml", null);
        AddExtension(FileFormat.Xml, "FORMAT_NAME", "MIME_TYPE", null);

        // For a format with several extensions, the first one listed becomes its GetExtension
        // result. Here Tiff yields ".tif", while ".tiff" still maps back to Tiff.
        AddExtension(FileFormat.Tiff, "FORMAT_NAME", "image/tiff", ".tif");
        AddExtension(FileFormat.Tiff, "FORMAT_NAME", null, ".tiff");

        AddExtension(FileFormat.Bmp, "FORMAT_NAME", "image/bmp", ".bmp");

        AddExtension(FileFormat.Png, "FORMAT_NAME", "image/png", ".png");

        AddExtension(FileFormat.Jpeg, "FORMAT_NAME", "image/jpeg", ".jpeg");
        AddExtension(FileFormat.Jpeg, "FORMAT_NAME", null, ".jpg");

        AddExtension(FileFormat.Emf, "FORMAT_NAME", "image/emf", ".emf");

        AddExtension(FileFormat.Wmf, "FORMAT_NAME", "image/wmf", ".wmf");

        AddExtension(FileFormat.MacPICT, "FORMAT_NAME", "image/x-pict", ".pic");
        AddExtension(FileFormat.MacPICT, "FORMAT_NAME", null, ".pict");

        AddExtension(FileFormat.Gif, "FORMAT_NAME", "image/gif", ".gif");

        AddExtension(FileFormat.Xps, "FORMAT_NAME", "application/vnd.ms-xpsdocument", ".xps");

        AddExtension(FileFormat.Pdf, "FORMAT_NAME", "application/pdf", ".pdf");

        AddExtension(FileFormat.Valbemex, "FORMAT_NAME", "application/x-shockwave-flash", ".valbemex");

        AddExtension(FileFormat.Svg, "FORMAT_NAME", "image/svg+xml", ".svg");

        AddExtension(FileFormat.Epub, "FORMAT_NAME", "application/epub+zip", ".epub");

        AddExtension(FileFormat.Html, "FORMAT_NAME", "text/html", ".html");
        AddExtension(FileFormat.Html, "FORMAT_NAME", null, ".htm");
        AddExtension(FileFormat.Html, "FORMAT_NAME", null, "EXTENSION");

        AddExtension(FileFormat.Txt, "FORMAT_NAME", "text/plain", ".txt");

        // Doc comes before Dot and WordPre97, so "application/msword" and ".doc" both resolve to
        // Doc. WordPre97 reports ".doc" as its own extension but gets no reverse entry.
        AddExtension(FileFormat.Doc, "FORMAT_NAME", "application/msword", ".doc");

        AddExtension(FileFormat.Dot, "FORMAT_NAME", "application/msword", ".dot");

        AddExtension(FileFormat.WordPre97, "FORMAT_NAME", null, ".doc");

        AddExtension(FileFormat.Rtf, "FORMAT_NAME", "application/rtf", ".rtf");

        // WordML claims ".xml" first, so ExtToFormat(".xml") returns WordML and the four FlatOpc
        // formats below get no reverse entry for it.
        AddExtension(FileFormat.WordML, "FORMAT_NAME", "application/xml", ".xml");
        AddExtension(FileFormat.WordML, "FORMAT_NAME", null, ".wml");
        AddExtension(FileFormat.WordML, "FORMAT_NAME", null, ".wordml");

        AddExtension(FileFormat.Mhtml, "FORMAT_NAME", "application/x-mimearchive", ".mht");
        AddExtension(FileFormat.Mhtml, "FORMAT_NAME", null, ".mhtml");
        AddExtension(FileFormat.Mhtml, "FORMAT_NAME", null, "EXTENSION");
        AddExtension(FileFormat.Mhtml, "FORMAT_NAME", null, "EXTENSION");
        AddExtension(FileFormat.Mhtml, "FORMAT_NAME", null, "EXTENSION");

        AddExtension(FileFormat.Docx, "FORMAT_NAME", "application/vnd.openxmlformats-officedocument.wordprocessingml.document", ".docx");

        AddExtension(FileFormat.Docm, "FORMAT_NAME", "application/vnd.ms-word.document.macroEnabled.12", ".docm");

        AddExtension(FileFormat.Dotx, "FORMAT_NAME", "application/vnd.openxmlformats-officedocument.wordprocessingml.template", ".dotx");

        AddExtension(FileFormat.Dotm, "FORMAT_NAME", "application/vnd.ms-word.template.macroEnabled.12", ".dotm");

        AddExtension(FileFormat.Odt, "FORMAT_NAME", "application/vnd.oasis.opendocument.text", ".odt");

        AddExtension(FileFormat.Ott, "FORMAT_NAME", "application/vnd.oasis.opendocument.text-template", ".ott");

        AddExtension(FileFormat.FlatOpc, "FORMAT_NAME", "application/vnd.ms-word.document.12", ".xml");

        // Docm already claimed this MIME type, so MimeTypeToFormat returns Docm for it, although
        // GetMimeType(FlatOpcM) still returns it.
        AddExtension(FileFormat.FlatOpcM, "FORMAT_NAME", "application/vnd.ms-word.document.macroEnabled.12", ".xml");

        AddExtension(FileFormat.FlatOpcT, "FORMAT_NAME", "application/vnd.ms-word.template.12", ".xml");

        AddExtension(FileFormat.FlatOpcTM, "FORMAT_NAME", "application/vnd.ms-word.template.macroEnabled.12", ".xml");

        // All three XAML formats share ".xaml", which maps back to XamlFlowDocument. XamlPackMode
        // takes the reverse entry for the MIME type it shares with XamlFixedPaper.
        AddExtension(FileFormat.XamlFlowDocument, "FORMAT_NAME", "application/xps-flow-document+xml", ".xaml");

        AddExtension(FileFormat.XamlPackMode, "FORMAT_NAME", "application/vnd.ms-package.xps-document+xml", ".xaml");

        AddExtension(FileFormat.XamlFixedPaper, "FORMAT_NAME", "application/vnd.ms-package.xps-document+xml", ".xaml");
    }
    #endregion

    #region Methods
    /// <summary>
    /// Get FileFormat enum from MIME type
    /// </summary>
    /// <param name="mimeType">MIME type</param>
    /// <returns>FileFormat</returns>
    public static FileFormat MimeTypeToFormat(string mimeType)
    {

        // Input that DataUtilities.IsNonEmpty rejects skips the lookup and yields Unknown.
        if (DataUtilities.IsNonEmpty(mimeType))
        {
            object value = m_mimeFormatMap[mimeType];
            if (value != null)
            {
                // AddExtension stored the values as boxed FileFormat, so this unboxing cast
                // matches their type.
                return (FileFormat)value;
            }
            else
            {
                return FileFormat.Unknown;
            }
        }
        else
        {
            return FileFormat.Unknown;
        }
    }

    /// <summary>
    /// Get FileFormat enum from extension
    /// </summary>
    /// <param name="ext">extension</param>
    /// <returns>FileFormat</returns>
    public static FileFormat ExtToFormat(string ext)
    {
        if (DataUtilities.IsNonEmpty(ext))
        {
            // When the extension begins with the prefix string, only its first character is
            // removed before the lookup.
            if (ext.StartsWith("PREFIX"))
            {
                ext = ext.Substring(1);
            }

            object value = m_extFormatMap[ext];
            if (value != null)
            {
                return (FileFormat)value;
            }
            else
            {
                return FileFormat.Unknown;
            }
        }
        else
        {
            return FileFormat.Unknown;
        }
    }

    /// <summary>
    /// Get MIME type of the given file format
    /// </summary>
    /// <param name="format">file format</param>
    /// <returns>MIME type</returns>
    public static string GetMimeType(FileFormat format)
    {
        // The format is looked up by its integer value, the same key AddExtension used, so the
        // result is the first MIME type registered for that format.
        return (string)m_formatMimeTypeMap.ahns((int)format);
    }

    /// <summary>
    /// Get extension of the given file format
    /// </summary>
    /// <param name="format">file format</param>
    /// <returns>extension</returns>
    public static string GetExtension(FileFormat format)
    {
        // Yields the first extension registered for the format, for example ".jpeg" for Jpeg
        // rather than ".jpg".
        return (string)m_formatExtMap.ahns((int)format);
    }

    /// <summary>
    /// Get name of the given file format
    /// </summary>
    /// <param name="format">file format</param>
    /// <returns>name</returns>
    public static string GetName(FileFormat format)
    {
        // Only the name from a format's first AddExtension call is stored.
        return (string)m_formatNameMap.ahns((int)format);
    }

    /// <summary>
    /// Add name, MIME type and extension for given file format
    /// </summary>
    /// <param name="format">file format</param>
    /// <param name="name">name</param>
    /// <param name="mime">MIME type</param>
    /// <param name="ext">extension</param>
    private static void AddExtension(FileFormat format, string name, string mime, string ext)
    {
        // Each map is written only when its key is absent, so a repeated call never overwrites an
        // earlier entry and duplicate keys never reach Add.
        if (!m_formatNameMap.ContainsKey((int)format))
        {
            m_formatNameMap.Add((int)format, name);
        }
        // A null MIME type or extension leaves that pair of maps untouched. This lets a call add
        // only an extra extension, as the Tiff ".tiff" entry does.
        if (mime != null)
        {
            if (!m_formatMimeTypeMap.ContainsKey((int)format))
            {
                m_formatMimeTypeMap.Add((int)format, mime);
            }
            if (!m_mimeFormatMap.Contains(mime))
            {
                m_mimeFormatMap.Add(mime, format);
            }
        }
        if (ext != null)
        {
            if (!m_formatExtMap.ContainsKey((int)format))
            {
                m_formatExtMap.Add((int)format, ext);
            }
            if (!m_extFormatMap.Contains(ext))
            {
                m_extFormatMap.Add(ext, format);
            }
        }
    }
    #endregion
    #region Fields
    /// <summary>
    /// The forward maps are keyed by (int)format and hold strings. The two reverse maps are keyed
    /// by MIME type or extension and hold boxed FileFormat values.
    /// </summary>
    private static readonly IntKeyedSortedList m_formatNameMap;
    private static readonly SortedListWithDefaults m_mimeFormatMap;
    private static readonly SortedListWithDefaults m_extFormatMap;
    private static readonly IntKeyedSortedList m_formatMimeTypeMap;
    private static readonly IntKeyedSortedList m_formatExtMap;
    #endregion
}

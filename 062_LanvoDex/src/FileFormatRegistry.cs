/*
 * Maps file formats to display names, extensions and type identifiers, and maps extensions and
 * identifiers back to formats. The static constructor fills five lookup tables once by passing a
 * flat list of four-value rows to Register. The public methods then only read those tables.
 * Because Register keeps the first value seen for each key, row order decides the answer whenever
 * a format or a string appears in more than one row.
 */
using LanvoDex.Actions;
using LanvoDex.General.Paper.Base;
using FileFormat = LanvoDex.General.Paper.Base.FileFormat;

internal class FileFormatRegistry {
    /// <summary>
    /// Display name for each format, keyed by the format's integer value. The first row of a format
    /// supplies it, so Html gets "html" and Mhtml gets "mht".
    /// </summary>
    private static readonly IntKeyedSortedList NameByFormat;
    /// <summary>
    /// Extension to format. When several rows share an extension, the earliest one owns it, so
    /// "doc" resolves to Doc rather than Docx or Odt.
    /// </summary>
    private static readonly KeyedTable FormatByExtension;
    /// <summary>
    /// Identifier to format, filled with the same first-wins rule as the extension table.
    /// </summary>
    private static readonly KeyedTable FormatByMimeType;
    /// <summary>
    /// Extension returned for each format. For Docx this is "doc", taken from the extension column
    /// of its row and not from its name.
    /// </summary>
    private static readonly IntKeyedSortedList ExtensionByFormat;
    private static readonly IntKeyedSortedList MimeTypeByFormat;

    static FileFormatRegistry()
	{
        NameByFormat = new IntKeyedSortedList(50);
        FormatByExtension = new KeyedTable(false);
        FormatByMimeType = new KeyedTable(false);
        ExtensionByFormat = new IntKeyedSortedList();
        MimeTypeByFormat = new IntKeyedSortedList();
        // Each row holds format, name, extension and identifier in that order. A null extension or
        // identifier leaves that table untouched for the row, so extra rows such as "xhtml" for
        // Html only add alternate lookups to a format already registered.
        Register(
            FileFormat.Xml, "xml", "xml", null,
            FileFormat.Xml, PdfNamedAction.DecryptString("", 4), PdfNamedAction.DecryptString("", 4), null,
            FileFormat.Tiff, "tif", "tiff", "tiff",
            FileFormat.Tiff, PdfNamedAction.DecryptString("", 4), null, PdfNamedAction.DecryptString("", 4),
            FileFormat.Bmp, "bmp", "bmp", "bmp",
            FileFormat.Png, "png", "png", "png",
            FileFormat.Jpeg, "jpeg", "jpg", "jfif",
            FileFormat.Jpeg, PdfNamedAction.DecryptString("", 4), null, PdfNamedAction.DecryptString("", 4),
            FileFormat.Emf, "emf", "emf", "emf",
            FileFormat.Wmf, "wmf", "wmf", "wmf",
            FileFormat.MacPICT, "pict", "pct", "pct",
            FileFormat.MacPICT, PdfNamedAction.DecryptString("", 4), null, PdfNamedAction.DecryptString("", 4),
            FileFormat.Gif, "gif", "gif", "gif",
            FileFormat.Xps, "xps", "xps", "xps",
            FileFormat.Pdf, "pdf", "pdf", "pdf",
            FileFormat.Valbemex, "valbemex", "valbemex", "valbemex",
            FileFormat.Svg, "svg", "svg", "svg",
            FileFormat.Epub, "epub", "epub", "epub",
            FileFormat.Html, "html", "html", "html",
            FileFormat.Html, "xhtml", null, "xhtml",
            FileFormat.Html, "htm", null, "htm",
            FileFormat.Txt, "txt", "txt", "txt",
            FileFormat.Doc, "doc", "doc", "doc",
            FileFormat.Dot, "dot", "dot", "dot",
            FileFormat.WordPre97, "wp", null, "wp",
            FileFormat.Rtf, "rtf", "rtf", "rtf",
            FileFormat.WordML, "xml", "ws", "wordml",
            FileFormat.WordML, "wml", null, "wordml",
            FileFormat.WordML, "xml", null, "xml",
            FileFormat.Mhtml, "mht", "mht", "mht",
            FileFormat.Mhtml, "mhtml", null, "mhtml",
            FileFormat.Mhtml, "htm", null, "mht",
            FileFormat.Mhtml, "html", null, "mht",
            FileFormat.Mhtml, "nws", null, "mht",
            FileFormat.Docx, "docx", "doc", "docx",
            FileFormat.Docm, "docm", "doc", "docm",
            FileFormat.Dotx, "dotx", "dot", "dotx",
            FileFormat.Dotm, "dotm", "dot", "dotm",
            FileFormat.Odt, "odt", "doc", "odt",
            FileFormat.Ott, "ott", "doc", "ott",
            FileFormat.FlatOpc, "fopc", "doc", "fopc",
            FileFormat.FlatOpcM, "fopcm", "doc", "fopcm",
            FileFormat.FlatOpcT, "fopct", "doc", "fopct",
            FileFormat.FlatOpcTM, "fopctm", "doc", "fopctm",
            FileFormat.XamlFlowDocument, "xaml", "xml", "FlowDocument",
            FileFormat.XamlPackMode, "xaml", "xml", "PackMode",
            FileFormat.XamlFixedPaper, "xaml", "xml", "FixedDocument");
	}

    /// <summary>
    /// The private constructor keeps the type from being created; every member is static.
    /// </summary>
    private FileFormatRegistry()
    {
    }

    /// <summary>
    /// 확장자 문자열에 해당하는 형식을 찾아 판별합니다.
    /// </summary>
    /// <param name="extension">형식에 대한 확장자 문자열을 지정합니다.</param>
    /// <returns>문자열이 가리키는 형식을 판별합니다. 형식을 판별하지 못했으면 Unknown을 반납합니다.</returns>
    public static FileFormat FormatFromExtension(string extension)
    {
        // Null or empty input returns Unknown before any table is read.
        if (!CommonUtils.IsNotNullOrEmpty(extension))
            return FileFormat.Unknown;
        // No leading dot is removed here, unlike FormatFromMimeType, so ".pdf" is looked up as it
        // stands.
        object format = FormatByExtension[extension];
        if (format == null)
            return FileFormat.Unknown;
        return (FileFormat)format;
    }

    /// <summary>
    /// 형식 식별 문자열에 해당하는 형식을 찾아 판별합니다. 앞에 붙은 점은 무시합니다.
    /// </summary>
    /// <param name="mimeType">검사할 형식 식별 문자열</param>
    /// <returns>파일 포맷. 형식을 판별하지 못했으면 Unknown을 반납합니다.</returns>
    public static FileFormat FormatFromMimeType(string mimeType)
    {
        if (!CommonUtils.IsNotNullOrEmpty(mimeType))
            return FileFormat.Unknown;
        // Only one leading dot is removed, so ".tiff" becomes "tiff" and maps to Tiff.
        if (mimeType.StartsWith("."))
            mimeType = mimeType.Substring(1);
        object format = FormatByMimeType[mimeType];
        if (format == null)
            return FileFormat.Unknown;
        return (FileFormat)format;
    }

    /// <summary>
    /// format 형식에 해당하는 확장자를 돌려줍니다.
    /// </summary>
    /// <param name="format">확장자를 알아낼 형식</param>
    /// <returns>형식에 해당하는 확장자</returns>
    public static string GetExtension(FileFormat format)
    {
        // Gives the extension from the first row of this format that had one. WordPre97's only row
        // leaves the extension null, so that format has no entry here.
        return (string)ExtensionByFormat[(int)format];
    }

    /// <summary>
    /// format 형식에 대한 형식 식별 문자열을 돌려줍니다.
    /// </summary>
    /// <param name="format">식별 문자열을 알아낼 형식</param>
    /// <returns>형식에 해당하는 식별 문자열</returns>
    public static string GetMimeType(FileFormat format)
    {
        return (string)MimeTypeByFormat[(int)format];
    }

    /// <summary>
    /// 주어진 파일 포멧을 나타내는 문자열을 돌려줍니다.
    /// </summary>
    /// <param name="format">파일형식</param>
    /// <returns>문자열</returns>
    public static string GetName(FileFormat format)
    {
        return (string)NameByFormat[(int)format];
    }

    private static void Register(params object[] entries)
	{
        // Steps through the array four slots at a time. A length that is not a multiple of four
        // makes the reads past the end throw IndexOutOfRangeException, and a value of the wrong
        // type fails its cast.
        for (int i = 0; i < entries.Length; i += 4)
        {
            FileFormat format = (FileFormat)entries[i];
            string name = (string)entries[i + 1];
            string extension = (string)entries[i + 2];
            string mimeType = (string)entries[i + 3];

            // The name is set only by the first row of a format, so later rows for the same format
            // do not rename it.
            if (!NameByFormat.ContainsKey((int)format))
                NameByFormat[(int)format] = name;

            if (extension != null)
            {
                if (!ExtensionByFormat.ContainsKey((int)format))
                    ExtensionByFormat[(int)format] = extension;
                // Checking before adding keeps a later row from replacing an extension an earlier
                // format already owns. For example, "xml" stays with Xml although the three Xaml
                // formats also list it.
                if (!FormatByExtension.Contains(extension))
                    FormatByExtension.Add(extension, format);
            }

            if (mimeType != null)
            {
                if (!MimeTypeByFormat.ContainsKey((int)format))
                    MimeTypeByFormat[(int)format] = mimeType;
                // Same first-wins rule for identifiers, so "wordml" is added by the first WordML
                // row and skipped on the second.
                if (!FormatByMimeType.Contains(mimeType))
                    FormatByMimeType.Add(mimeType, format);
            }
        }
	}
}

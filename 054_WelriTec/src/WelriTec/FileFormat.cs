namespace WelriTec
{
    /// <summary>
    /// Document format.
    /// </summary>
    public enum FileFormat
    {
        /// <summary>
        /// Doc document format.
        /// </summary>
        Doc,
        /// <summary>
        /// Dot document format.
        /// </summary>
        Dot,
        /// <summary>
        /// Docx document format.
        /// </summary>
        Docx,
        /// <summary>
        /// Docx2010 document format.
        /// </summary>
        Docx2010,
        /// <summary>
        /// Docx2013 document format.
        /// </summary>
        Docx2013,
        /// <summary>
        /// Dotx document format.
        /// </summary>
        Dotx,
        /// <summary>
        /// Dotx2010 document format.
        /// </summary>
        Dotx2010,
        /// <summary>
        /// Dotx2013 document format.
        /// </summary>
        Dotx2013,
        /// <summary>
        /// Docm document format.
        /// </summary>
        Docm,
        /// <summary>
        /// Docm2010 document format.
        /// </summary>
        Docm2010,
        /// <summary>
        /// Docm2013 document format.
        /// </summary>
        Docm2013,
        /// <summary>
        /// Dotm document format.
        /// </summary>
        Dotm,
        /// <summary>
        /// Dotm2010 document format.
        /// </summary>
        Dotm2010,
        /// <summary>
        /// Dotm2013 document format.
        /// </summary>
        Dotm2013,
        /// <summary>
        /// OOXML
        /// </summary>
        OOXML,
        /// <summary>
        /// WordML document format.
        /// </summary>
        WordML,
        /// <summary>
        /// WordXml format
        /// </summary>
        WordXml,
        /// <summary>
        /// Odt format
        /// </summary>
        Odt,
        /// <summary>
        /// Ott format
        /// </summary>
        Ott,
        /// <summary>
        /// Portable Document Format.
        /// </summary>
        PDF,
        /// <summary>
        /// Rtf format.
        /// </summary>
        Rtf,
        /// <summary>
        /// Svg format.
        /// </summary>
        SVG,
        /// <summary>
        /// Xml format.
        /// </summary>
        Xml,
        /// <summary>
        /// Txt format.
        /// </summary>
        Txt,
        /// <summary>
        /// Html format.
        /// </summary>
        Html,
        /// <summary>
        /// XPS document format
        /// </summary>
        XPS,
        /// <summary>
        /// Open eBook format
        /// </summary>
        EPub,
        /// <summary>
        /// Doc document format that is versions prior to 97.
        /// </summary>
        DocPre97,
        /// <summary>
        /// PostScript format
        /// </summary>
        PostScript,
        /// <summary>
        /// Printer Control Language format
        /// </summary>
        PCL,
        /// <summary>
        /// OFD document fromat.
        /// </summary>
        OFD,
        /// <summary>
        /// OnlineDoc format
        /// </summary>
        OnlineDoc,
        /// <summary>
        /// WPS format
        /// </summary>
        Wps,
        /// <summary>
        /// WPT format
        /// </summary>
        Wpt,
        /// <summary>
        /// save as LibreOffice(Word) depends on previous Word version
        /// </summary>
        Auto
    }
}

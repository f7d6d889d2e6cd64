namespace WelriTec.Documents.Converters.Warning
{
    /// <summary>
    /// The possible warning sources of the converted document.
    /// </summary>
    internal enum WarningSource
    {
        /// <summary>
        /// The warning source is unknown.
        /// </summary>
        Unknown,
        /// <summary>
        /// The warning came from the low-level layout.
        /// </summary>
        Layout,
        /// <summary>
        /// The warning source is the DrawingML.
        /// </summary>
        DrawingML,
        /// <summary>
        /// The warning source is the Office Math.
        /// </summary>
        OfficeMath,
        /// <summary>
        /// The warning source is the VML/MHT shapes.
        /// </summary>
        Shapes,
        /// <summary>
        /// The warning source is the Metafile.
        /// </summary>
        Metafile,
        /// <summary>
        /// The warning source is the VALBEMEX.
        /// </summary>
        Valbemex,
        /// <summary>
        /// The warning source is the XPS.
        /// </summary>
        Xps,        
        /// <summary>
        /// The warning source is the PDF.
        /// </summary>
        Pdf,
        /// <summary>
        /// The warning source is the Image.
        /// </summary>
        Image,
        /// <summary>
        /// The warning source is the OOXML.
        /// </summary>
        OOML,
        /// <summary>
        /// The warning source is the binary DOC source.
        /// </summary>
        Doc,
        /// <summary>
        /// The warning source is the plain text(TXT) source.
        /// </summary>
        Text,
        /// <summary>
        /// The warning source is the RTF source.
        /// </summary>
        Rtf,
        /// <summary>
        /// The warning source is the Word open xml source.
        /// </summary>
        WordML,
        /// <summary>
        /// The warning source is the XML source.
        /// </summary>
        NML,
        /// <summary>
        /// The warning source is the Open Document Format.
        /// </summary>
        OpenDocument,
        /// <summary>
        /// The warning source is the HTML source.
        /// </summary>
        Html,
        /// <summary>
        /// The warning source is the internal validator of WelriTec object model.
        /// </summary>
        Validator,
        /// <summary>
        /// The warning source is the xaml source.
        /// </summary>
        Xaml
    }
}

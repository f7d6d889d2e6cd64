namespace LanvoDex.General.Paper.Word.ToFlowDoucment
{
	/// <summary>
    /// Enumeration of output formats (.ToFormat() method).
	/// </summary>
	internal enum SaveFormat
	{
        /// <summary>
        /// (Not Supported at this time) Word binary document (*.doc) format.
        /// </summary>
        Doc = 1,
        /// <summary>
        /// Text format.
        /// </summary>
        Text = 2,
        /// <summary>
        /// HTML format.
        /// </summary>
        Html = 4,
        /// <summary>
        /// Word XML format.
        /// </summary>
        WordML = 5,
        /// <summary>
        /// Rich text format (RTF).
        /// </summary>
        Rtf = 6,
        /// <summary>
        /// (Not fully Supported at this time) Word 2007 and later XML document (*.docx) format. 
        /// </summary>
        Docx = 8,
        /// <summary>
        /// Opendoc format.
        /// </summary>
        Odt = 12,
        /// <summary>
        /// EPUB XML document format.
        /// </summary>
        Epub = 14,
        /// <summary>
        /// Browser archive document format.
        /// </summary>
        Mhtml = 13
	}
}

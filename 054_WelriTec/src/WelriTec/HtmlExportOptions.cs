namespace WelriTec
{
	/// <summary>
	/// The options of saving a document as HTML (and EPub): where the images and the style sheet go, whether the
	/// headers and footers and the fonts are written, how text form fields and headings are exported.
	/// Document.HtmlExportOptions holds one.
	/// </summary>
	public class HtmlExportOptions
	{
		/// <summary>
		/// The folder the images are written to; empty for the folder of the page.
		/// </summary>
		public string ImagesPath { get; set; }

		/// <summary>
		/// True to write the images into the page (data URIs) instead of files.
		/// </summary>
		public bool ImageEmbedded { get; set; }

		public CssStyleSheetType CssStyleSheetType { get; set; }

		/// <summary>
		/// The file name of an external style sheet; empty for the page's name.
		/// </summary>
		public string CssStyleSheetFileName { get; set; }

		/// <summary>
		/// True to write the headers and footers of the sections.
		/// </summary>
		public bool HasHeadersFooters { get; set; }

		/// <summary>
		/// True to write a text form field as plain text instead of an input element.
		/// </summary>
		public bool IsTextInputFormFieldAsText { get; set; }

		/// <summary>
		/// EPub: the deepest heading level that starts a new chapter in the table of contents.
		/// </summary>
		public int EPubHeadingLevels { get; set; }

		/// <summary>
		/// EPub: true to embed the font files listed in <see cref="FontFiles" />.
		/// </summary>
		public bool EPubExportFont { get; set; }

		public string[] FontFiles { get; set; }
	}
}

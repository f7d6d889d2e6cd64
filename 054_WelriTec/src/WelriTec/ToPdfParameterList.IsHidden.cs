// Options for rendering a document to PDF or page images, and a private font file given to that rendering; written from their callers.
using System.Collections.Generic;
using System.Drawing;

namespace WelriTec
{
	/// <summary>
	/// Options the paginator and the page-image exporter render with (DocumentPaginator, DocumentImageExporter; the viewer
	/// sets IsHidden).
	/// </summary>
	public partial class ToPdfParameterList
	{
		private readonly List<PrivateFontPath> m_privateFontPaths = new List<PrivateFontPath>();

		/// <summary>
		/// Whether hidden text is rendered.
		/// </summary>
		public bool IsHidden { get; set; }

		/// <summary>
		/// Whether the document is rendered with PostScript conversion (copied to Document.UsePsConversion/IsPsConversion).
		/// </summary>
		public bool UsePSCoversion { get; set; }

		/// <summary>
		/// Font files embedded before rendering (DocumentPaginator.EmbedFonts).
		/// </summary>
		public List<PrivateFontPath> PrivateFontPaths
		{
			get { return m_privateFontPaths; }
		}
	}

	/// <summary>
	/// A font file outside the installed fonts: its family name, file path and style.
	/// </summary>
	public class PrivateFontPath
	{
		public string FontName { get; set; }

		public string FontPath { get; set; }

		public FontStyle FontStyle { get; set; }
	}
}

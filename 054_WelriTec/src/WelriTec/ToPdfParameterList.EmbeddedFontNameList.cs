// Written from its callers: the PDF options the Word-to-PDF converters read (DocToZalviTraer, DocumentToZalviTraer, PdfExporter, PageImageExporter.2) and the layouters' private-font table, and the bookmark text style they take.
using System.Collections.Generic;
using System.Drawing;
using LanvoDex.Security;

namespace WelriTec
{
	public partial class ToPdfParameterList
	{
		private List<string> m_embeddedFontNameList = new List<string>();

		private readonly Dictionary<string, EmbeddedFontSource> m_privateFontList = new Dictionary<string, EmbeddedFontSource>();

		private LanvoDex.PdfConformanceLevel m_pdfConformanceLevel = LanvoDex.PdfConformanceLevel.None;

		// The bookmark root the older converter (DocToZalviTraer) writes: SaddleBrown, bold.
		private Color m_wordBookmarksColor = Color.SaddleBrown;

		private BookmarkTextStyle m_wordBookmarksTextStyle = BookmarkTextStyle.Bold;

		private PdfSecurity m_pdfSecurity;

		/// <summary>
		/// Names of the fonts embedded in the PDF (the converters add their own entry before drawing).
		/// </summary>
		public List<string> EmbeddedFontNameList
		{
			get { return m_embeddedFontNameList; }
			set { m_embeddedFontNameList = value; }
		}

		/// <summary>
		/// Whether every font used is embedded in the PDF.
		/// </summary>
		public bool IsEmbeddedAllFonts { get; set; }

		/// <summary>
		/// The PDF/A conformance of the PDF written; None writes a plain PDF.
		/// </summary>
		public LanvoDex.PdfConformanceLevel PdfConformanceLevel
		{
			get { return m_pdfConformanceLevel; }
			set { m_pdfConformanceLevel = value; }
		}

		/// <summary>
		/// The private fonts loaded for the rendering, keyed by lower-case font name plus style suffix (filled by the layouter).
		/// </summary>
		internal Dictionary<string, EmbeddedFontSource> PrivateFontList
		{
			get { return m_privateFontList; }
		}

		/// <summary>
		/// Whether the Word bookmarks become PDF bookmarks.
		/// </summary>
		public bool CreateWordBookmarks { get; set; }

		/// <summary>
		/// Title of the PDF bookmark that holds the Word bookmarks.
		/// </summary>
		public string WordBookmarksTitle { get; set; }

		/// <summary>
		/// Colour of the Word bookmarks in the PDF.
		/// </summary>
		public Color WordBookmarksColor
		{
			get { return m_wordBookmarksColor; }
			set { m_wordBookmarksColor = value; }
		}

		/// <summary>
		/// Text style of the Word bookmarks in the PDF.
		/// </summary>
		public BookmarkTextStyle WordBookmarksTextStyle
		{
			get { return m_wordBookmarksTextStyle; }
			set { m_wordBookmarksTextStyle = value; }
		}

		/// <summary>
		/// Whether hyperlinks are left out of the PDF.
		/// </summary>
		public bool DisableLink { get; set; }

		/// <summary>
		/// Passwords and permissions of the PDF written.
		/// </summary>
		public PdfSecurity PdfSecurity
		{
			get
			{
				if (m_pdfSecurity == null)
				{
					m_pdfSecurity = new PdfSecurity();
				}
				return m_pdfSecurity;
			}
		}
	}

	/// <summary>
	/// Text style of a PDF bookmark; the values are the outline item flags of the PDF Reference (italic 1, bold 2).
	/// </summary>
	[System.Flags]
	public enum BookmarkTextStyle
	{
		Regular = 0,
		Italic = 1,
		Bold = 2
	}
}

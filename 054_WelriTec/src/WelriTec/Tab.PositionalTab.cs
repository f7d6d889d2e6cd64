// Written from its callers: the docx readers' positional tab (w:ptab): DocxReader.ReadFrameProperties and WordXmlReader.7.3
// keep the tab's relativeTo (margin or indent) on the tab stop they add, and mark the tab run they add (WordXmlReader.7.3).
using WelriTec.Documents;
using System.IO;

namespace WelriTec
{
	public partial class Tab
	{
		private TabRelativeToPosition m_tabRelativePosition;

		/// <summary>
		/// What a positional tab's position is measured from (w:ptab relativeTo): the margin or the paragraph indent.
		/// </summary>
		internal TabRelativeToPosition TabRelativePosition
		{
			get { return m_tabRelativePosition; }
			set { m_tabRelativePosition = value; }
		}
	}
}

namespace WelriTec.Fields
{
	public partial class TextRange
	{
		private bool m_isPTab;

		/// <summary>
		/// The run is the tab character a positional tab (w:ptab) stands for.
		/// </summary>
		internal bool IsPTab
		{
			get { return m_isPTab; }
			set { m_isPTab = value; }
		}
	}
}

// Written from its callers: the docx settings reader DocxReader.ReadSettings keeps w:hideSpellingErrors, the
// linguistic-data switch (also kept by DocumentSettingsSerializer.2, out) and the settings element's own attributes.
internal partial class SettingsModel
{
	private System.Collections.Generic.Dictionary<string, string> m_extendedAttributes;

	/// <summary>
	/// Spelling errors are not marked in the document (w:hideSpellingErrors).
	/// </summary>
	internal bool HideSpellingErrors { get; set; }

	/// <summary>
	/// Linguistic data is embedded in the document (DocxReader.ReadSettings stores the inverse of the element it reads).
	/// </summary>
	internal bool EmbedLinguisticData { get; set; }

	/// <summary>
	/// The attributes of the settings part's root element, by local name, kept to be written back.
	/// </summary>
	internal System.Collections.Generic.Dictionary<string, string> GetExtendedAttributes()
	{
		if (m_extendedAttributes == null)
		{
			m_extendedAttributes = new System.Collections.Generic.Dictionary<string, string>();
		}
		return m_extendedAttributes;
	}
}

// Written from its callers: DocxReader.ParseTextEffect ApplyFontStyle notes each font (name, style) the runs use; the
// HTML and EPUB exporters (HtmlExporter, EpubExporter, out) read the list back.
namespace WelriTec
{
	public partial class Document
	{
		private System.Collections.Generic.List<System.Drawing.Font> m_usedFontNames;

		/// <summary>
		/// The fonts the document's runs use, each once.
		/// </summary>
		internal System.Collections.Generic.List<System.Drawing.Font> UsedFontNames
		{
			get
			{
				if (m_usedFontNames == null)
				{
					m_usedFontNames = new System.Collections.Generic.List<System.Drawing.Font>();
				}
				return m_usedFontNames;
			}
		}
	}
}

// Written from its callers: the docx cell-properties reader (DocxReader.ReadCell ReadCellProperties, w:hideMark) sets it;
// the key is the one the binary table reader and writer keep the cell's hide-mark flag under (TableReader.2: sprmTCellHideMark).
namespace WelriTec.Formatting
{
	public partial class CellFormat
	{
		internal const int HideMarkKey = 3220;

		/// <summary>
		/// The cell's end-of-cell mark is ignored when the row height is laid out (w:hideMark).
		/// </summary>
		internal bool HideMark
		{
			get
			{
				object value = this[HideMarkKey];
				return value is bool && (bool)value;
			}
			set { this[HideMarkKey] = value; }
		}
	}
}

// Written from its callers: the docx paragraph-items readers (DocxReader.ReadParagraphContent and its twin DocxReader.ReadField) mark the
// paragraph when they add an inline content control (w:sdt in a paragraph) to it.
namespace WelriTec.Documents
{
	public partial class Paragraph
	{
		/// <summary>
		/// The paragraph holds an inline content control.
		/// </summary>
		internal bool HasInlineSdt { get; set; }
	}
}

// Written from its callers: the docx readers (DocxReader.ReadBackground, 055 tron) keep a text box's pattern fill
// element as read and the pattern picture it names; the docx writer (DocxPackageWriter.WriteItems WriteFillFormat/WritePatternFill)
// writes the element back, or the picture in its place. The readers' other name PatternFill2010 is pointed here.
namespace WelriTec
{
	public partial class Background
	{
		private Stream m_patternFill;

		private byte[] m_patternImageBytes;

		/// <summary>
		/// The pattern fill element as read, to be written back.
		/// </summary>
		internal Stream PatternFill
		{
			get { return m_patternFill; }
			set { m_patternFill = value; }
		}

		/// <summary>
		/// The encoded picture of the pattern fill.
		/// </summary>
		internal byte[] PatternImageBytes
		{
			get { return m_patternImageBytes; }
			set { m_patternImageBytes = value; }
		}
	}
}

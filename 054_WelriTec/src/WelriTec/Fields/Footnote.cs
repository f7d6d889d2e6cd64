using WelriTec.Documents;
using WelriTec.Formatting;

namespace WelriTec.Fields
{
	/// <summary>
	/// A footnote or endnote: its reference mark in the paragraph and its text.
	/// </summary>
	public partial class Footnote : ParagraphBase
	{
		private FootnoteType m_footnoteType;

		private bool m_isAutoNumbered = true;

		private string m_customMarker = string.Empty;

		private bool m_customMarkerIsSymbol;

		private int m_symbolCode;

		private string m_symbolFontName;

		private Body m_textBody;

		private CharacterFormat m_markerCharacterFormat;

		public Footnote(Document doc)
			: base(doc)
		{
		}

		public Footnote(Document doc, FootnoteType footnoteType)
			: this(doc)
		{
			m_footnoteType = footnoteType;
		}

		public override DocumentObjectType DocumentObjectType
		{
			get { return DocumentObjectType.Footnote; }
		}

		public FootnoteType FootnoteType
		{
			get { return m_footnoteType; }
			set { m_footnoteType = value; }
		}

		/// <summary>
		/// True when the mark is the running note number; false when CustomMarker is shown instead.
		/// </summary>
		public bool IsAutoNumbered
		{
			get { return m_isAutoNumbered; }
			set { m_isAutoNumbered = value; }
		}

		public string CustomMarker
		{
			get { return m_customMarker; }
			set
			{
				m_customMarker = value ?? string.Empty;
				m_isAutoNumbered = m_customMarker.Length == 0;
			}
		}

		public bool CustomMarkerIsSymbol
		{
			get { return m_customMarkerIsSymbol; }
			set { m_customMarkerIsSymbol = value; }
		}

		public int SymbolCode
		{
			get { return m_symbolCode; }
			set { m_symbolCode = value; }
		}

		public string SymbolFontName
		{
			get { return m_symbolFontName; }
			set { m_symbolFontName = value; }
		}

		/// <summary>
		/// The text of the note.
		/// </summary>
		public Body TextBody
		{
			get
			{
				if (m_textBody == null)
				{
					m_textBody = new Body(this);
				}
				return m_textBody;
			}
		}

		/// <summary>
		/// The format of the reference mark.
		/// </summary>
		public CharacterFormat MarkerCharacterFormat
		{
			get
			{
				if (m_markerCharacterFormat == null)
				{
					m_markerCharacterFormat = new CharacterFormat(Document);
					m_markerCharacterFormat.SetOwner(this);
				}
				return m_markerCharacterFormat;
			}
		}

		protected override object CloneImpl()
		{
			Footnote clone = (Footnote)base.CloneImpl();
			clone.m_textBody = null;
			clone.m_markerCharacterFormat = null;
			if (m_textBody != null)
			{
				clone.m_textBody = (Body)m_textBody.Clone();
				clone.m_textBody.SetOwner(clone);
			}
			if (m_markerCharacterFormat != null)
			{
				m_markerCharacterFormat.CopyPropertiesTo(clone.MarkerCharacterFormat);
			}
			return clone;
		}
	}
}

using WelriTec.Collections;
using WelriTec.Documents;
using WelriTec.Interface;

namespace WelriTec
{
	/// <summary>
	/// A Word document: the root of the document tree. Its children are its sections.
	/// </summary>
	public class Document : DocumentContainer, IDocument
	{
		private WelriTec.Collections.SectionCollection m_sections;

		private readonly ListStyleCollection m_listStyles = new ListStyleCollection();

		private readonly System.Collections.Generic.List<Style> m_styles = new System.Collections.Generic.List<Style>();

		private WatermarkBase m_watermark;

		private Background m_background;

		private readonly BuiltinDocumentProperties m_builtinDocumentProperties = new BuiltinDocumentProperties();

		private readonly CustomDocumentProperties m_customDocumentProperties = new CustomDocumentProperties();

		public Document()
			: base(null)
		{
		}

		public override DocumentObjectType DocumentObjectType
		{
			get { return DocumentObjectType.Document; }
		}

		/// <summary>
		/// The sections, in order.
		/// </summary>
		public WelriTec.Collections.SectionCollection Sections
		{
			get { return (WelriTec.Collections.SectionCollection)ChildObjects; }
		}

		/// <summary>
		/// The list styles of the document.
		/// </summary>
		public ListStyleCollection ListStyles
		{
			get { return m_listStyles; }
		}

		/// <summary>
		/// Adds a style to the document's styles; a style of the same name is replaced.
		/// </summary>
		internal void AddStyle(Style style)
		{
			Style old = FindStyle(style.Name);
			if (old != null)
			{
				m_styles.Remove(old);
			}
			style.SetOwner(this);
			m_styles.Add(style);
		}

		/// <summary>
		/// The style of that name (names compare without case), or null.
		/// </summary>
		internal Style FindStyle(string name)
		{
			if (name == null)
			{
				return null;
			}
			foreach (Style style in m_styles)
			{
				if (string.Equals(style.Name, name, System.StringComparison.OrdinalIgnoreCase))
				{
					return style;
				}
			}
			return null;
		}

		/// <summary>
		/// The watermark of the document, or null.
		/// </summary>
		public WatermarkBase Watermark
		{
			get { return m_watermark; }
			set
			{
				m_watermark = value;
				if (value != null)
				{
					value.SetOwner(this);
				}
			}
		}

		/// <summary>
		/// The page background.
		/// </summary>
		public Background Background
		{
			get
			{
				if (m_background == null)
				{
					m_background = new Background();
				}
				return m_background;
			}
		}

		public BuiltinDocumentProperties BuiltinDocumentProperties
		{
			get { return m_builtinDocumentProperties; }
		}

		public CustomDocumentProperties CustomDocumentProperties
		{
			get { return m_customDocumentProperties; }
		}

		public Section LastSection
		{
			get { return Sections.Count > 0 ? Sections[Sections.Count - 1] : null; }
		}

		protected override DocumentObjectCollection CreateChildObjects()
		{
			m_sections = new WelriTec.Collections.SectionCollection(this);
			return m_sections;
		}

		/// <summary>
		/// Appends a new empty section and returns it.
		/// </summary>
		public Section AddSection()
		{
			Section section = new Section(this);
			Sections.Add(section);
			return section;
		}
	}
}

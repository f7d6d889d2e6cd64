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

		private WatermarkBase m_watermark;

		private Background m_background;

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

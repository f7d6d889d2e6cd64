using WelriTec.Documents;

namespace WelriTec
{
	/// <summary>
	/// A header or footer of a section: a body of its own kind.
	/// </summary>
	public partial class HeaderFooter : Body
	{
		private HeaderFooterType m_type;

		private bool m_linkToPrevious;

		public HeaderFooter(Document doc)
			: base(doc)
		{
		}

		public HeaderFooter(Section section, HeaderFooterType type)
			: base(section.Document)
		{
			m_type = type;
		}

		public override DocumentObjectType DocumentObjectType
		{
			get { return DocumentObjectType.HeaderFooter; }
		}

		public HeaderFooterType Type
		{
			get { return m_type; }
			set { m_type = value; }
		}

		public bool IsHeader
		{
			get
			{
				return m_type == HeaderFooterType.HeaderOdd || m_type == HeaderFooterType.HeaderEven
					|| m_type == HeaderFooterType.HeaderFirstPage;
			}
		}

		/// <summary>
		/// True when the section shows the previous section's header or footer of this kind.
		/// </summary>
		public bool LinkToPrevious
		{
			get { return m_linkToPrevious; }
			set { m_linkToPrevious = value; }
		}

		/// <summary>
		/// The document's watermark, which the headers draw (a watermark read from a header is the document's).
		/// </summary>
		internal WatermarkBase Watermark
		{
			get { return Document != null ? Document.Watermark : null; }
			set
			{
				if (Document != null)
				{
					Document.Watermark = value;
				}
			}
		}

		/// <summary>
		/// True when this header carries the document's watermark (the readers mark the header they found it in).
		/// </summary>
		internal bool WriteWatermark { get; set; }
	}
}

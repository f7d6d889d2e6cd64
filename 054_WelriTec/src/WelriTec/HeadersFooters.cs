using System.Collections;
using WelriTec.Documents;

namespace WelriTec
{
	/// <summary>
	/// The six headers and footers of a section (odd, even and first page), kept among the section's children;
	/// one that the section does not have yet is made on first use.
	/// </summary>
	public class HeadersFooters : OwnerHolder
	{
		private readonly HeaderFooter[] m_items = new HeaderFooter[6];

		internal HeadersFooters(Section owner)
			: base(owner.Document, owner)
		{
		}

		private Section OwnerSection
		{
			get { return OwnerBase as Section; }
		}

		internal HeaderFooter this[HeaderFooterType type]
		{
			get
			{
				int index = (int)type;
				if (m_items[index] == null)
				{
					foreach (DocumentObject child in OwnerSection.ChildObjects)
					{
						if (child is HeaderFooter && ((HeaderFooter)child).Type == type)
						{
							m_items[index] = (HeaderFooter)child;
							return m_items[index];
						}
					}
					HeaderFooter item = new HeaderFooter(OwnerSection, type);
					OwnerSection.ChildObjects.Add(item);
					m_items[index] = item;
				}
				return m_items[index];
			}
		}

		/// <summary>
		/// The six headers and footers, in the order of their types (each made on first use, as by the indexer).
		/// </summary>
		public IEnumerator GetEnumerator()
		{
			for (int i = 0; i < m_items.Length; i++)
			{
				yield return this[(HeaderFooterType)i];
			}
		}

		public HeaderFooter OddHeader
		{
			get { return this[HeaderFooterType.HeaderOdd]; }
		}

		public HeaderFooter OddFooter
		{
			get { return this[HeaderFooterType.FooterOdd]; }
		}

		public HeaderFooter EvenHeader
		{
			get { return this[HeaderFooterType.HeaderEven]; }
		}

		public HeaderFooter EvenFooter
		{
			get { return this[HeaderFooterType.FooterEven]; }
		}

		public HeaderFooter FirstPageHeader
		{
			get { return this[HeaderFooterType.HeaderFirstPage]; }
		}

		public HeaderFooter FirstPageFooter
		{
			get { return this[HeaderFooterType.FooterFirstPage]; }
		}

		/// <summary>
		/// The header of odd pages (of every page when the section has no even-page header).
		/// </summary>
		public HeaderFooter Header
		{
			get { return OddHeader; }
		}

		public HeaderFooter Footer
		{
			get { return OddFooter; }
		}

		/// <summary>
		/// True when every header and footer links to the previous section; setting it sets all six.
		/// </summary>
		public bool LinkToPrevious
		{
			get
			{
				for (int i = 0; i < m_items.Length; i++)
				{
					if (!this[(HeaderFooterType)i].LinkToPrevious)
					{
						return false;
					}
				}
				return true;
			}
			set
			{
				for (int i = 0; i < m_items.Length; i++)
				{
					this[(HeaderFooterType)i].LinkToPrevious = value;
				}
			}
		}

		/// <summary>
		/// True when no header or footer has content.
		/// </summary>
		public bool IsEmpty
		{
			get
			{
				foreach (HeaderFooter item in m_items)
				{
					if (item != null && item.ChildObjects.Count > 0)
					{
						return false;
					}
				}
				return true;
			}
		}
	}
}

using System.Collections;
using System.Collections.Generic;

namespace WelriTec.Collections
{
	/// <summary>
	/// The text columns of a section.
	/// </summary>
	public partial class ColumnCollection : IEnumerable
	{
		private readonly List<Column> m_columns = new List<Column>();

		private readonly Section m_ownerSection;

		internal ColumnCollection(Section owner)
		{
			m_ownerSection = owner;
		}

		internal Section OwnerSection
		{
			get { return m_ownerSection; }
		}

		public int Count
		{
			get { return m_columns.Count; }
		}

		public Column this[int index]
		{
			get { return m_columns[index]; }
		}

		public int Add(Column column)
		{
			column.SetOwner(m_ownerSection);
			m_columns.Add(column);
			if (m_ownerSection != null)
			{
				m_ownerSection.OnColumnAdded(this);
			}
			return m_columns.Count - 1;
		}

		public void Clear()
		{
			m_columns.Clear();
		}

		public IEnumerator GetEnumerator()
		{
			return m_columns.GetEnumerator();
		}
	}
}

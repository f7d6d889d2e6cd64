using System.Collections;
using System.Collections.Generic;
using WelriTec.Documents;

namespace WelriTec.Collections
{
	/// <summary>
	/// The tab stops of a paragraph format, in the order they were added.
	/// </summary>
	public class TabCollection : OwnerHolder, IEnumerable
	{
		private readonly List<Tab> m_tabs = new List<Tab>();

		internal TabCollection(Document doc, OwnerHolder owner)
			: base(doc, owner)
		{
		}

		public int Count
		{
			get { return m_tabs.Count; }
		}

		public Tab this[int index]
		{
			get { return m_tabs[index]; }
		}

		public Tab AddTab()
		{
			return AddTab(0f, TabJustification.Left, TabLeader.NoLeader);
		}

		public Tab AddTab(float position, TabJustification justification, TabLeader leader)
		{
			Tab tab = new Tab(Document, position, justification, leader);
			Add(tab);
			return tab;
		}

		public void Add(Tab tab)
		{
			tab.SetOwner(this);
			m_tabs.Add(tab);
		}

		/// <summary>
		/// True when a tab stop at <paramref name="position" /> of that justification and leader is already there.
		/// </summary>
		internal bool ContainsTab(float position, TabJustification justification, TabLeader leader)
		{
			foreach (Tab tab in m_tabs)
			{
				if (tab.Position == position && tab.Justification == justification && tab.TabLeader == leader)
				{
					return true;
				}
			}
			return false;
		}

		public void RemoveAt(int index)
		{
			m_tabs.RemoveAt(index);
		}

		public void Clear()
		{
			m_tabs.Clear();
		}

		/// <summary>
		/// Position of the first tab stop, or 0 when there is none.
		/// </summary>
		public float GetFirstPosition()
		{
			return m_tabs.Count > 0 ? m_tabs[0].Position : 0f;
		}

		public IEnumerator GetEnumerator()
		{
			return m_tabs.GetEnumerator();
		}
	}
}

using System.Collections;
using System.Collections.Generic;
using WelriTec.Documents;

namespace WelriTec.Collections
{
	/// <summary>
	/// The levels of a list style, in level order.
	/// </summary>
	public class ListLevelCollection : IEnumerable
	{
		private readonly List<ListLevel> m_levels = new List<ListLevel>();

		internal ListLevelCollection()
		{
		}

		public int Count
		{
			get { return m_levels.Count; }
		}

		public ListLevel this[int index]
		{
			get { return m_levels[index]; }
		}

		public int Add(ListLevel level)
		{
			level.LevelNumber = m_levels.Count;
			m_levels.Add(level);
			return m_levels.Count - 1;
		}

		public int IndexOf(ListLevel level)
		{
			return m_levels.IndexOf(level);
		}

		public void Clear()
		{
			m_levels.Clear();
		}

		public IEnumerator GetEnumerator()
		{
			return m_levels.GetEnumerator();
		}
	}
}

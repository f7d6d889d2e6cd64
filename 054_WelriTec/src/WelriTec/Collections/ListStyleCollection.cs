using System.Collections;
using System.Collections.Generic;
using WelriTec.Documents;

namespace WelriTec.Collections
{
	/// <summary>
	/// The list styles of a document, and the list ids read from the file with the style each one names.
	/// </summary>
	public class ListStyleCollection : IEnumerable
	{
		private readonly List<ListStyle> m_styles = new List<ListStyle>();

		private readonly Dictionary<string, string> m_listStyleNames = new Dictionary<string, string>();

		internal ListStyleCollection()
		{
		}

		public int Count
		{
			get { return m_styles.Count; }
		}

		public ListStyle this[int index]
		{
			get { return m_styles[index]; }
		}

		/// <summary>
		/// List id (as text) to list style name.
		/// </summary>
		internal Dictionary<string, string> ListStyleNames
		{
			get { return m_listStyleNames; }
		}

		public int Add(ListStyle style)
		{
			m_styles.Add(style);
			return m_styles.Count - 1;
		}

		public ListStyle FindByName(string name)
		{
			foreach (ListStyle style in m_styles)
			{
				if (style.Name == name)
				{
					return style;
				}
			}
			return null;
		}

		public int IndexOf(ListStyle style)
		{
			return m_styles.IndexOf(style);
		}

		public IEnumerator GetEnumerator()
		{
			return m_styles.GetEnumerator();
		}
	}
}

using System.Collections;
using System.Collections.Generic;

namespace WelriTec.Collections
{
	/// <summary>
	/// The tables directly in a body, in order: a view over the body's child objects.
	/// </summary>
	public class TableCollection : IEnumerable
	{
		private readonly Body m_body;

		internal TableCollection(Body body)
		{
			m_body = body;
		}

		public int Count
		{
			get { return Items().Count; }
		}

		public Table this[int index]
		{
			get { return Items()[index]; }
		}

		public IEnumerator GetEnumerator()
		{
			return Items().GetEnumerator();
		}

		private List<Table> Items()
		{
			List<Table> items = new List<Table>();
			foreach (DocumentObject child in m_body.ChildObjects)
			{
				Table table = child as Table;
				if (table != null)
				{
					items.Add(table);
				}
			}
			return items;
		}
	}
}

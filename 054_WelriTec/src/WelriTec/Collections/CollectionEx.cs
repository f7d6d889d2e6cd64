using System.Collections;

namespace WelriTec.Collections
{
	/// <summary>
	/// List of document parts that knows the document and the object it belongs to.
	/// </summary>
	public class CollectionEx : OwnerHolder, IEnumerable
	{
		private readonly ArrayList m_innerList = new ArrayList();

		internal CollectionEx()
		{
		}

		internal CollectionEx(Document doc, OwnerHolder owner)
			: base(doc, owner)
		{
		}

		internal ArrayList InnerList
		{
			get { return m_innerList; }
		}

		public int Count
		{
			get { return m_innerList.Count; }
		}

		public IEnumerator GetEnumerator()
		{
			return m_innerList.GetEnumerator();
		}
	}
}

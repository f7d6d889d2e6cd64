using System.Collections;
using System.Collections.Generic;
using WelriTec.Fields;

namespace WelriTec.Collections
{
	/// <summary>
	/// The entries of a drop-down form field.
	/// </summary>
	public class DropDownCollection : IEnumerable
	{
		private readonly List<DropDownItem> m_items = new List<DropDownItem>();

		private readonly Document m_document;

		internal DropDownCollection()
		{
		}

		/// <summary>
		/// An empty entry list owned by <paramref name="doc" /> (the form-field attribute renderings
		/// FormFieldAttributes/.2/.3 and FormFieldProperties pass a new document, the RTF reader RtfDocumentReader.ResolveStyleName the one it reads).
		/// </summary>
		internal DropDownCollection(Document doc)
		{
			m_document = doc;
		}

		public int Count
		{
			get { return m_items.Count; }
		}

		public DropDownItem this[int index]
		{
			get { return m_items[index]; }
		}

		public DropDownItem Add(string text)
		{
			DropDownItem item = new DropDownItem(text);
			m_items.Add(item);
			return item;
		}

		public void Add(DropDownItem item)
		{
			m_items.Add(item);
		}

		public void RemoveAt(int index)
		{
			m_items.RemoveAt(index);
		}

		public void Clear()
		{
			m_items.Clear();
		}

		/// <summary>
		/// Adds an entry with the text of each entry here to <paramref name="target" />.
		/// </summary>
		internal void CopyTo(DropDownCollection target)
		{
			foreach (DropDownItem item in m_items)
			{
				target.Add(item.Text);
			}
		}

		public IEnumerator GetEnumerator()
		{
			return m_items.GetEnumerator();
		}
	}
}

using System.Collections;
using System.Collections.Generic;
using WelriTec.Documents;

namespace WelriTec.Collections
{
	/// <summary>
	/// The paragraphs directly in a body, in order: a view over the body's child objects, so adding and removing
	/// here adds to and removes from the body.
	/// </summary>
	public class ParagraphCollection : IEnumerable
	{
		private readonly Body m_body;

		internal ParagraphCollection(Body body)
		{
			m_body = body;
		}

		public int Count
		{
			get { return Items().Count; }
		}

		public Paragraph this[int index]
		{
			get { return Items()[index]; }
		}

		/// <summary>
		/// Appends the paragraph to the body and returns its index among the paragraphs.
		/// </summary>
		public int Add(Paragraph paragraph)
		{
			m_body.ChildObjects.Add(paragraph);
			return Items().IndexOf(paragraph);
		}

		public bool Contains(Paragraph paragraph)
		{
			return Items().Contains(paragraph);
		}

		public void RemoveAt(int index)
		{
			m_body.ChildObjects.Remove(this[index]);
		}

		/// <summary>
		/// Removes every paragraph from the body; its tables stay.
		/// </summary>
		public void Clear()
		{
			foreach (Paragraph paragraph in Items())
			{
				m_body.ChildObjects.Remove(paragraph);
			}
		}

		public IEnumerator GetEnumerator()
		{
			return Items().GetEnumerator();
		}

		private List<Paragraph> Items()
		{
			List<Paragraph> items = new List<Paragraph>();
			foreach (DocumentObject child in m_body.ChildObjects)
			{
				Paragraph paragraph = child as Paragraph;
				if (paragraph != null)
				{
					items.Add(paragraph);
				}
			}
			return items;
		}
	}
}

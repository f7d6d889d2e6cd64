using System.Collections;
using System.Collections.Generic;

namespace WelriTec.Collections
{
	/// <summary>
	/// The form fields of a body, in document order, taken from its paragraphs and from the paragraphs of its
	/// tables when the collection is made.
	/// </summary>
	public class FormFieldCollection : IEnumerable
	{
		private readonly List<WelriTec.Fields.FormField> m_items = new List<WelriTec.Fields.FormField>();

		internal FormFieldCollection(Body body)
		{
			Collect(body);
		}

		public int Count
		{
			get { return m_items.Count; }
		}

		public WelriTec.Fields.FormField this[int index]
		{
			get { return m_items[index]; }
		}

		public IEnumerator GetEnumerator()
		{
			return m_items.GetEnumerator();
		}

		private void Collect(DocumentContainer container)
		{
			foreach (DocumentObject child in container.ChildObjects)
			{
				if (child is WelriTec.Fields.FormField)
				{
					m_items.Add((WelriTec.Fields.FormField)child);
				}
				else if (child is DocumentContainer)
				{
					Collect((DocumentContainer)child);
				}
			}
		}
	}
}

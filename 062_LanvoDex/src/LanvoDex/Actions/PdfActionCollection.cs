/*
 * Keeps a typed list of PdfAction objects alongside a PdfArray that holds a PdfReferenceHolder for
 * each of the same actions, at the same position. Each public method rejects a null action, then
 * hands off to a private helper that changes the array first and the base List second, so the two
 * stay aligned.
 */
using System;

namespace LanvoDex.Actions
{
	public class PdfActionCollection : PdfCollection
	{
		private PdfArray actionArray = new PdfArray();

		private PdfAction this[int index]
		{
			get
			{
				return (PdfAction)List[index];
			}
		}

		public PdfActionCollection()
		{
		}

		public int Add(PdfAction action)
		{
			if (action == null)
			{
				throw new ArgumentNullException("action");
			}
			// The returned position comes from List.Add, which matches the slot the holder just
			// took at the end of the array.
			return Add0(action);
		}

		public void Insert(int index, PdfAction action)
		{
			if (action == null)
			{
				throw new ArgumentNullException("action");
			}
			Insert0(index, action);
		}

		public int IndexOf(PdfAction action)
		{
			if (action == null)
			{
				throw new ArgumentNullException("action");
			}
			return List.IndexOf(action);
		}

		public bool Contains(PdfAction action)
		{
			if (action == null)
			{
				throw new ArgumentNullException("action");
			}
			return List.Contains(action);
		}

		public void Clear()
		{
			Clear0();
		}

		public void Remove(PdfAction action)
		{
			if (action == null)
			{
				throw new ArgumentNullException("action");
			}
			Remove0(action);
		}

		public void RemoveAt(int index)
		{
			RemoveAt0(index);
		}

		private int Add0(PdfAction action)
		{
			actionArray.Add(new PdfReferenceHolder(action));
			return List.Add(action);
		}

		private void Insert0(int index, PdfAction action)
		{
			actionArray.Insert(index, new PdfReferenceHolder(action));
			List.Insert(index, action);
		}

		private void Clear0()
		{
			actionArray.Clear();
			List.Clear();
		}

		private void Remove0(PdfAction action)
		{
			// The position has to be read before either removal, because it is what picks the
			// matching holder out of the array.
			int index = List.IndexOf(action);
			actionArray.RemoveAt(index);
			List.Remove(action);
		}

		private void RemoveAt0(int index)
		{
			actionArray.RemoveAt(index);
			List.RemoveAt(index);
		}
	}
}

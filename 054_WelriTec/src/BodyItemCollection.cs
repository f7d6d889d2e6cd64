/*
 * Wraps a document's body items. It can clone them into another collection, find the first
 * paragraph or table, and return the first or last item, or null when the collection is empty.
 */
using System;
using System.Collections;
using WelriTec;
using WelriTec.Collections;
using WelriTec.Documents;

internal class BodyItemCollection : CollectionEx
{
	internal BodyItemCollection(Document A_0, OwnerHolder A_1)
		: base(A_0, A_1)
	{
	}

	internal void CopyItemsTo(BodyItemCollection A_0)
	{
		DocumentObject documentObject = null;
		// Count is read once before the loop; clones that come back null are skipped, and the rest
		// are appended to A_0 in order.
		int num = Count;
		for (int i = 0; i < num; i++)
		{
			documentObject = (InnerList[i] as DocumentObject).Clone();
			if (documentObject != null)
			{
				A_0.ItemList().Add(documentObject);
			}
		}
	}

	internal bool ContainsTableOrParagraph()
	{
		foreach (DocumentObject documentObject in ItemList())
		{
			if (documentObject is Paragraph || documentObject is Table)
			{
				return true;
			}
		}
		return false;
	}

	/// <summary>
	/// For items [other, other, Paragraph] this returns 2, the index of the first paragraph or
	/// table; empty or leading-paragraph lists give 0.
	/// </summary>
	internal int FindBoundaryIndex()
	{
		int num = 0;
		foreach (DocumentObject documentObject in ItemList())
		{
			if (documentObject is Paragraph || documentObject is Table)
			{
				return ItemList().IndexOf(documentObject);
			}
			// With no paragraph or table, the index of the last item visited is kept, so [other,
			// other] gives 1.
			num = ItemList().IndexOf(documentObject);
		}
		return num;
	}

	internal IList ItemList()
	{
		return InnerList;
	}

	internal DocumentObject FirstItem()
	{
		if (ItemList().Count > 0)
		{
			return ItemList()[0] as DocumentObject;
		}
		return null;
	}

	internal DocumentObject LastItem()
	{
		if (ItemList().Count > 0)
		{
			return ItemList()[ItemList().Count - 1] as DocumentObject;
		}
		return null;
	}
}

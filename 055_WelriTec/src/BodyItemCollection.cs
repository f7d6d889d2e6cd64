/*
 * Holds a document body's items and copies them into another collection as clones. Finds where the
 * first paragraph or table sits, and reads the items at each end of the list.
 */
using WelriTec;
using WelriTec.Collections;
using WelriTec.Documents;
using System;
using System.Collections;

internal class BodyItemCollection : CollectionEx
{
	internal BodyItemCollection(Document document, OwnerHolder owner)
		: base(document, owner)
	{
	}

	/// <summary>
	/// Appends clones to whatever target already holds; clones that come back null are skipped, so
	/// the target can gain fewer items than this collection has.
	/// </summary>
	internal void CloneItemsInto(BodyItemCollection target)
	{
		DocumentObject documentObject = null;
		int count = Count;
		for (int i = 0; i < count; i++)
		{
			documentObject = (InnerList[i] as DocumentObject).Clone();
			if (documentObject != null)
			{
				target.ItemList().Add(documentObject);
			}
		}
	}

	internal bool HasParagraphOrTable()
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
	/// Returns the index of the first Paragraph or Table; with none, the last item's index, and 0
	/// when empty. Example: [A, B, Table] gives 2, [A, B] gives 1.
	/// </summary>
	internal int IndexOfFirstBlock()
	{
		int result = 0;
		foreach (DocumentObject documentObject in ItemList())
		{
			if (documentObject is Paragraph || documentObject is Table)
			{
				return ItemList().IndexOf(documentObject);
			}
			result = ItemList().IndexOf(documentObject);
		}
		return result;
	}

	/// <summary>
	/// Hands back InnerList itself, so adds through it change this collection.
	/// </summary>
	internal IList ItemList()
	{
		return InnerList;
	}

	/// <summary>
	/// Null when the collection is empty, as in LastItem.
	/// </summary>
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

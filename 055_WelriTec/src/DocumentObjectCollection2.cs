using System;
using System.Collections;
using WelriTec;
using WelriTec.Collections;
using WelriTec.Documents;

/// <summary>
/// Represents a collection of document objects.
/// </summary>
internal class DocumentObjectCollection2 : CollectionEx
{
	/// <summary>
	/// Gets the inner list of items.
	/// </summary>
	internal IList ListItems => InnerList;

	/// <summary>
	/// Initializes a new instance of the DocumentObjectCollection2 class.
	/// </summary>
	/// <param name="doc">Document</param>
	/// <param name="owner">Owner</param>
	internal DocumentObjectCollection2(Document doc, OwnerHolder owner)
		: base(doc, owner)
	{
	}

	/// <summary>
	/// Clones the items of this collection into the specified collection.
	/// </summary>
	/// <param name="col">Collection will copy to.</param>
	internal void CloneInto(DocumentObjectCollection2 col)
	{
		for (int i = 0; i < Count; i++)
		{
			DocumentObject documentObject = ((ListItems[i] as DocumentObject).Clone() as DocumentObject);
			if (documentObject != null)
			{
				col.ListItems.Add(documentObject);
			}
		}
	}

	/// <summary>
	/// Determines whether the collection holds a paragraph or a table.
	/// </summary>
	/// <returns></returns>
	internal bool HasParagraph()
	{
		bool result = false;
		foreach (DocumentObject inner in ListItems)
		{
			if (inner is Paragraph || inner is Table)
			{
				result = true;
				break;
			}
		}
		return result;
	}

	/// <summary>
	/// Gets the index of the last item that precedes the first paragraph or table.
	/// </summary>
	/// <returns></returns>
	internal int FindItemIndex()
	{
		int result = 0;
		foreach (DocumentObject inner in ListItems)
		{
			if (inner is Paragraph || inner is Table)
			{
				break;
			}
			result = ListItems.IndexOf(inner);
		}
		return result;
	}
}

/*
 * Keeps a document's body items in the base collection's inner list and answers queries on them:
 * cloning them into another collection, finding the first paragraph or table, and reading the end
 * items. ItemList returns that inner list itself, so changes made through it alter this
 * collection.
 */
using System.Collections;
using WelriTec;
using WelriTec.Collections;
using WelriTec.Documents;

internal class BodyItemCollection : CollectionEx
{
    internal BodyItemCollection(Document A_0, OwnerHolder A_1) : base(A_0, A_1)
    {
    }

    /// <summary>
    /// Appends clones after the target's existing items; null clones are skipped.
    /// </summary>
    internal void CloneItemsTo(BodyItemCollection A_0)
    {
        int num2 = Count;
        for (int num = 0; num < num2; num++)
        {
            DocumentObject documentObject = (InnerList[num] as DocumentObject).Clone();
            if (documentObject != null)
            {
                A_0.ItemList().Add(documentObject);
            }
        }
    }

    internal bool HasParagraphs()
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
    /// With no Paragraph or Table, returns the last item's index, e.g. [X, Y] gives 1; an empty
    /// list gives 0.
    /// </summary>
    internal int FindParagraphIndex()
    {
        int num = 0;
        foreach (DocumentObject documentObject in ItemList())
        {
            if (documentObject is Paragraph || documentObject is Table)
            {
                return ItemList().IndexOf(documentObject);
            }
            num = ItemList().IndexOf(documentObject);
        }
        return num;
    }

    internal IList ItemList()
    {
        return InnerList;
    }

    /// <summary>
    /// Returns null when empty or when the item isn't a DocumentObject.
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

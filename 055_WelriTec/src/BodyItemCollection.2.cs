/*
 * Keeps a document's body items in the base collection's inner list and adds helpers over them:
 * copying clones into another collection, and checking whether and where the first Paragraph or
 * Table sits.
 */
using System;
using System.Collections;
using WelriTec;
using WelriTec.Documents;
using WelriTec.Collections;

internal class BodyItemCollection : CollectionEx
{
    /// <summary>
    /// Returns InnerList itself, so changes made through it change this collection.
    /// </summary>
    internal System.Collections.IList Items()
    {
        return InnerList;
    }

    internal BodyItemCollection(Document document, OwnerHolder owner) : base(document, owner)
    {
    }

    internal void CopyItemsTo(BodyItemCollection destination)
    {
        DocumentObject documentObject = null;
        // Count is read once before the loop.
        for (int i = 0, n = Count; ; i++)
        {
            if (i >= n)
            {
                break;
            }
            documentObject = (InnerList[i] as DocumentObject).Clone();
            // A null clone is skipped, and later items are still copied.
            if (documentObject == null)
            {
                continue;
            }
            // Clones are appended to the destination's inner list after any items it already
            // holds.
            destination.Items().Add(documentObject);
        }
    }

    internal bool ContainsBlock()
    {
        bool result = false;
        foreach (DocumentObject item in Items())
        {
            if (item is Paragraph || item is Table)
            {
                result = true;
                break;
            }
        }
        return result;
    }

    internal int IndexOfBlock()
    {
        // Stays 0 when no Paragraph or Table is found, the same as a block at index 0, so
        // ContainsBlock tells these apart.
        int result = 0;
        foreach (DocumentObject item in Items())
        {
            if (item is Paragraph || item is Table)
            {
                // For items [text, Table, Paragraph] this returns 1.
                result = Items().IndexOf(item);
                break;
            }
        }
        return result;
    }
}

/*
 * Exposes the children of one element as a collection by walking its FirstChild/NextSibling chain
 * on every access instead of storing a list. The indexer steps forward index times, Count walks
 * the whole chain, and enumeration uses DomElementsEnumerator over the same owner, so later
 * changes to the children show up at once.
 */
using System.Collections.Generic;

/// <summary>
/// Represents the collection of the child elements of an element.
/// </summary>
internal class ItemList : DomElementCollectionCore
{
    #region DomElementCollectionCore members

    /// <summary>
    /// An index that is negative or not below the child count yields null rather than throwing;
    /// index 2 with three children returns the third child after two steps.
    /// </summary>
    public override Element2 this[int index]
    {
        get
        {
            if (index < 0)
            {
                return null;
            }

            Element2 current = source.FirstChild;

            while (current != null)
            {
                if (index == 0)
                {
                    return current;
                }

                current = current.NextSibling;
                index--;
            }

            return null;
        }
    }

    public override int Count
    {
        get
        {
            int result = 0;
            var child = source.FirstChild;

            while (child != null)
            {
                result++;
                child = child.NextSibling;
            }

            return result;
        }
    }

    public override IEnumerator<Element2> GetEnumerator()
    {
        return new DomElementsEnumerator(source);
    }

    #endregion

    public ItemList(Element2 owner)
    {
        source = owner;
    }

    private readonly Element2 source;
}

/*
 * Keeps AnnotationEntry items in one private list in insertion order. Code inside the assembly can
 * append; everyone else can read through enumeration, Count, HasItems and an indexer that throws
 * ArgumentOutOfRangeException for a bad index. Nothing removes or replaces an entry.
 */
using System.Collections;
using System.Collections.Generic;

internal class AnnotationEntryCollection : IEnumerable<AnnotationEntry>
{
    private List<AnnotationEntry> _annotationList = new List<AnnotationEntry>();

    public AnnotationEntryCollection()
    {
    }

    internal void Add(AnnotationEntry annot)
    {
        _annotationList.Add(annot);
    }

    /// <summary>
    /// The non-generic enumerator reuses the list-backed generic one, so both enumerate the same
    /// entries in the same order.
    /// </summary>
    IEnumerator IEnumerable.GetEnumerator()
    {
        return this.GetEnumerator();
    }

    public IEnumerator<AnnotationEntry> GetEnumerator()
    {
        return _annotationList.GetEnumerator();
    }

    public int Count
    {
        get
        {
            return _annotationList.Count;
        }
    }

    public bool HasItems
    {
        get
        {
            return _annotationList.Count != 0;
        }
    }

    public AnnotationEntry this[int index]
    {
        get
        {
            return _annotationList[index];
        }
    }
}

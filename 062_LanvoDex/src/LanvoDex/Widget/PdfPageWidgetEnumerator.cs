/*
 * Walks a page collection by position. The index starts at -1, so MoveNext must be called before
 * Current reads the first page.
 */
using System;
using System.Collections.Generic;
using System.Collections;

namespace LanvoDex.Widget
{
    public class PdfPageWidgetEnumerator : IEnumerator
    {
        private PdfPageCollection m_Collection;
        private int m_Index = -1;
        public PdfPageWidgetEnumerator(PdfPageCollection collection)
        {
            if (collection == null)
                throw new ArgumentNullException("collection");
            m_Collection = collection;
        }
        public object Current
        {
            get
            {
                if (m_Index < 0 && m_Index >= m_Collection.Count)
                {
                    throw new InvalidOperationException();
                }
                return m_Collection[m_Index];
            }
        }

        public bool MoveNext()
        {
            m_Index++;
            // For a collection of 3 pages, calls return true for indexes 0, 1 and 2, and false
            // once the index reaches 3.
            return m_Index < m_Collection.Count;
        }

        public void Reset()
        {
            // Restores the start position so enumeration can begin again.
            m_Index = -1;
        }
    }
}

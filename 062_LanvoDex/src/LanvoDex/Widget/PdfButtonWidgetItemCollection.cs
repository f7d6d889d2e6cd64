/*
 * Exposes the inherited List as button widget items through a bounds-checked getter and an
 * internal add that refuses null.
 */
using System;

namespace LanvoDex.Widget
{
    /// <summary>
    /// Represents a collection of <see cref="PdfButtonWidgetWidgetItem"/> objects.
    /// </summary>
    public class PdfButtonWidgetItemCollection : PdfCollection
    {
        #region Indexer        
        /// <summary>
        /// Returns ButtonWidget by its index.
        /// </summary>
        public PdfButtonWidgetWidgetItem this[int index]
        {
            get
            {
                // With Count 3, indexes 0 to 2 pass; 3 or -1 throws.
                if (index >= 0 && index < Count)
                {
                    // The as cast yields null instead of throwing for an element of another type.
                    return List[index] as PdfButtonWidgetWidgetItem;
                }
                else
                {
                    throw new IndexOutOfRangeException();
                }
            }
        }
        #endregion

        #region Methods
        internal void AddNonNull(PdfButtonWidgetWidgetItem item)
        {
            if (item != null)
            {
                List.Add(item);
            }
            else
            {
                // Null is never stored; the caller gets this exception instead.
                throw new NullReferenceException();
            }
        }
        #endregion
    }
}

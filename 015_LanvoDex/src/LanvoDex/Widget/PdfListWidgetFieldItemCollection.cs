/*
 * Holds list field items in an index-ordered list, handing them out through a bounds-checked
 * indexer and accepting only non-null additions.
 */
using System;

namespace LanvoDex.Widget
{
    /// <summary>
    /// Represents collection of <see cref="PdfListFieldWidgetItem"/>.
    /// </summary>
    public class PdfListWidgetFieldItemCollection : PdfCollection
    {
        #region Properties

        /// <summary>
        /// Gets the <see cref="PdfListFieldWidgetItem"/> at the specified index.
        /// </summary>
        public PdfListFieldWidgetItem this[int index]
        {
            get
            {
                // Indices outside 0 to Count-1 throw IndexOutOfRangeException; an entry of another
                // type would come back as null from the as cast.
                if (index >= 0 && index < this.Count)
                {
                    return this.List[index] as PdfListFieldWidgetItem;
                }
                else throw new IndexOutOfRangeException();
            }
        }

        #endregion

        #region Methods
        internal void AddItem(PdfListFieldWidgetItem item)
        {
            if (item == null)
                throw new NullReferenceException();
            List.Add(item);
        }

        #endregion
    }
}

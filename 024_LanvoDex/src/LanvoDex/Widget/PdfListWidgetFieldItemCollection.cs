using System;
using System.Collections.Generic;

namespace LanvoDex.Widget
{
    /// <summary>
    /// Represents a collection of the <see cref="PdfListFieldWidgetItem"/> objects.
    /// </summary>
    public class PdfListWidgetFieldItemCollection : PdfCollection
    {
        /// <summary>
        /// Gets <see cref="PdfListFieldWidgetItem"/> on specified index.
        /// </summary>
        /// <param name="index">The index.</param>
        /// <returns>Item with the specified index.</returns>
        public PdfListFieldWidgetItem this[int index]
        {
            get
            {
                if (index < 0 || index >= Count)
                    throw new IndexOutOfRangeException();
                return this.List[index] as PdfListFieldWidgetItem;
            }
        }

        /// <summary>
        /// Adds a new item.
        /// </summary>
        /// <param name="item">The item.</param>
        internal void AddItem(PdfListFieldWidgetItem item)
        {
            if (item == null)
                throw new NullReferenceException("item");
            List.Add(item);
        }
    }
}

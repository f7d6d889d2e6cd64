/*
 * Holds list field items in the base List and exposes them by position with typed, range-checked
 * access.
 */
using System;
using System.Collections.Generic;

namespace LanvoDex.Widget
{
    public class PdfListWidgetFieldItemCollection : PdfCollection
    {
        public PdfListFieldWidgetItem this[int index]
        {
            get
            {
                // Valid indexes are 0 to Count - 1; any other index throws
                // IndexOutOfRangeException.
                if (index < this.Count && index >= 0)
                {
                    return List[index] as PdfListFieldWidgetItem;
                }
                throw new IndexOutOfRangeException();
            }
        }

        internal void AddItem(PdfListFieldWidgetItem item)
        {
            // A null item is rejected with NullReferenceException rather than stored.
            if (item == null)
            {
                throw new NullReferenceException();
            }
            else
            {
                base.List.Add(item);
            }
        }
    }

}

using System;
using System.Collections.Generic;

namespace LanvoDex.Widget
{
    /// <summary>
    /// Represents a collection of PdfTexBoxWidgetItem objects.
    /// </summary>
    public class PdfTextBoxWidgetItemCollection : PdfCollection
    {
        /// <summary>
        /// Gets a PdfTexBoxWidgetItem at the specified index.
        /// </summary>
        /// <param name="index">The index of the PdfTexBoxWidgetItem.</param>
        /// <returns>A PdfTexBoxWidgetItem at the specified index.</returns>
        public PdfTexBoxWidgetItem this[int index]
        {
            get
            {
                if (index < 0 || index >= Count)
                    throw new IndexOutOfRangeException();
                return List[index] as PdfTexBoxWidgetItem;
            }
        }
        internal void AddItem(PdfTexBoxWidgetItem widgetItem)
        {
            if (widgetItem == null)
                throw new NullReferenceException();
            List.Add(widgetItem);
        }
    }
}

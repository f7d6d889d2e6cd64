/*
 * Radio-button view of PdfStateWidgetItemCollection. The indexer casts with as, so a stored item
 * of another type reads as null, and IndexOfItem and AddItem forward to the base.
 */
using System;

namespace LanvoDex.Widget
{
    public class PdfRadioButtonWidgetWidgetItemCollection : PdfStateWidgetItemCollection
    {
        public PdfRadioButtonWidgetItem this[int index]
        {
            get { return base[index] as PdfRadioButtonWidgetItem; }
        }
        internal Int32 IndexOfItem(PdfRadioButtonWidgetItem item)
        {
            return base.IndexOfItem(item);
        }
        internal void AddItem(PdfRadioButtonWidgetItem item)
        {
            base.AddItem(item);
        }
    }
}

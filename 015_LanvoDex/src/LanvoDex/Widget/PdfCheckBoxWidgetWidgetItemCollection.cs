/*
 * Check-box view of PdfStateWidgetItemCollection. The indexer casts with as, so a stored item of
 * another type reads as null, and IndexOfItem and AddItem forward to the base.
 */
namespace LanvoDex.Widget
{
    public class PdfCheckBoxWidgetWidgetItemCollection : PdfStateWidgetItemCollection
    {
        public PdfCheckBoxWidgetWidgetItem this[int index]
        {
            get { return base[index] as PdfCheckBoxWidgetWidgetItem; }
        }
        internal int IndexOfItem(PdfCheckBoxWidgetWidgetItem item)
        {
            return base.IndexOfItem(item);
        }
        internal void AddItem(PdfCheckBoxWidgetWidgetItem item)
        {
            base.AddItem(item);
        }
    }
}

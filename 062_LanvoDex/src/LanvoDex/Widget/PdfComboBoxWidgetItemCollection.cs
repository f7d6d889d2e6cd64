// The widgets of a loaded combo box (one PdfComboBoxWidgetWidgetItem per /Kids entry). Held by no folder; written
// from its caller PdfComboBoxWidgetFieldWidget (new, Add, indexer, Count) on PdfCollection, like the other widget
// item collections (PdfStateWidgetItemCollection).
using System;

namespace LanvoDex.Widget
{
    public class PdfComboBoxWidgetItemCollection : PdfCollection
    {
        public PdfComboBoxWidgetWidgetItem this[int index]
        {
            get
            {
                if (index < 0 || index >= this.Count)
                {
                    throw new IndexOutOfRangeException("index");
                }
                return this.List[index] as PdfComboBoxWidgetWidgetItem;
            }
        }

        internal int Add(PdfComboBoxWidgetWidgetItem item)
        {
            if (item == null)
            {
                throw new ArgumentNullException("item");
            }
            return this.List.Add(item);
        }
    }
}

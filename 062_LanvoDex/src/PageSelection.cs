/*
 * Wraps a caller-supplied array of page numbers and returns that same array from Items, with no
 * copy or check.
 */
using System. IO;
using System. ComponentModel;
using System. Drawing;
using System. Text;
using System.Drawing.Printing;

	///Holds the numbers of the pages in use.
	internal class PageSelection : DisposableBase, IPageSelection
	{
		public PageSelection(int[] pagesInUse)
		{
            pageNumbers = pagesInUse;
        }
        readonly int[] pageNumbers;
        public int[] Items
			{
				get
				{
                    return pageNumbers;
                }
			}
	}

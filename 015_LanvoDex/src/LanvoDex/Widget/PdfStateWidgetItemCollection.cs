using System;
using System.Collections.Generic;
using LanvoDex.General.Find;
using LanvoDex.Graphics;
using LanvoDex.Texts;
using LanvoDex.Actions;
using LanvoDex.Annotations.Appearance;
using LanvoDex.Annotations;
using LanvoDex.Fields;
using LanvoDex.Lists;

namespace LanvoDex.Widget
{
    /// <summary>
    /// Represents generic read-only list of annotation widget states.
    /// </summary>
    public class PdfStateWidgetItemCollection : PdfCollection
    {
        #region Indexers
                        /// <summary>
                        /// you can overload the "[]" operator, so that clients can directly
                        /// interface with the stored data.
                        /// </summary>
                        /// <param name="index">The position of the element that you wish to access.
                        /// Position considers the integer index of the element in the array.
                        /// So, an element at index 0, would be the 1st element in the array,
                        /// and an element at index 3 would be the fourth element.
                        /// </param>
                        /// <returns>The PdfStateWidgetItem at the index specified</returns>
                        public PdfStateWidgetItem this[int index]
                        {
                                        get
                                        {
                                                        if (index < 0)
                                                        {
                                                                        throw new IndexOutOfRangeException();
                                                        }
                                                        if (index >= Count)
                                                        {
                                                                        throw new IndexOutOfRangeException();
                                                        }
                                                        return this.List[index] as PdfStateWidgetItem;
                                        }
                }
        #endregion
        #region Methods
                internal int FindItemIndex(PdfStateWidgetItem item)
                {
                        return List.IndexOf(item);
                }
                internal void AddItem(PdfStateWidgetItem item)
                {
                        if (item == null)
                        {
                                        throw new NullReferenceException();
                        }
                        List.Add(item);
                }
        #endregion
    }
}

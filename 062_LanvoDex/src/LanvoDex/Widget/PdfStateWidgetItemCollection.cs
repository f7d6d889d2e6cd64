/*
 * Keeps state widget items in the inherited List, read through a bounds-checked indexer and filled
 * and searched through internal methods; AddItem rejects null.
 */
using System;
using System.Collections.Generic;
using System.Drawing.Design;

using LanvoDex.Exceptions;

namespace LanvoDex.Widget
{
    /// <summary>
    /// Represents collection of widget items
    /// </summary>
    public class PdfStateWidgetItemCollection : PdfCollection
    {
        #region public properties
        /// <summary>
        /// Gets the item by specified index
        /// </summary>
        public PdfStateWidgetItem this[int index]
        {
            get
            {
                // Any index outside 0 to Count-1 throws IndexOutOfRangeException; for example,
                // index 3 in a collection of three items fails.
                if (index >= 0 && index < Count)
                {
                    // The as cast returns null for an entry that is not a PdfStateWidgetItem.
                    return List[index] as PdfStateWidgetItem;
                }
                else
                {
                    throw new IndexOutOfRangeException("index");
                }
            }            
        }
        #endregion

        #region internal members
        internal int IndexOfItem(PdfStateWidgetItem item)
        {
            // Gives -1 when the item is absent.
            return List.IndexOf(item);
        }
        internal void AddItem(PdfStateWidgetItem item)
        {
            if (item == null)
                throw new NullReferenceException("item");
            List.Add(item);
        }
        #endregion
    }
}

using System;
using System.Collections.Generic;

namespace LanvoDex
{
    /// <summary>
    /// Represents a collection of page number label.
    /// </summary>
    public class PdfPageNumberCollection : PdfCollectionBase
    {       
        #region Constructor
        public PdfPageNumberCollection()
        {
        }
        #endregion

        #region private variables
        private List<PdfPageNumber> list = new List<PdfPageNumber>();
        private List<PdfItemHandle> dictList = new List<PdfItemHandle>();
        private string kill;
        private int head;
        #endregion

        #region property

        /// <summary>
        /// Gets the number of page number label the collection contains.
        /// </summary>
        public int Count
        {
            get
            {
                return head;
            }
        }

        /// <summary>
        /// Get page number label element at specified index.
        /// </summary>
        /// <param name="index">Zero base index</param>
        /// <returns>PdfPageNumber.</returns>
        public PdfPageNumber this[int index]
        {
            get
            {
                return list[index];
            }
        }
        #endregion

        #region method

        /// <summary>
        /// Add a pageLabel to <see cref="PdfPageNumberCollection"/>
        /// </summary>
        /// <param name="pageLabel">Page number label</param>
        public void Add(PdfPageNumber pageLabel)
        {
            if (pageLabel == null)
                throw new ArgumentNullException("pageLabel");
            PdfItemHandle labelArray = new PdfItemHandle(pageLabel);
            list.Add(pageLabel);
            dictList.Add(labelArray);
            head++;
        }
        #endregion

        #region Overrides

        ContentStreamBase PdfCollectionBase.GetStorage()
        {
            return null;
        }
        #endregion
    }
}

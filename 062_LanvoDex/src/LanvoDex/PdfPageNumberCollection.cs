using System;
using System.Collections.Generic;

using LanvoDex.General;
using LanvoDex.Actions;

namespace LanvoDex
{
    /// <summary>
    /// Represents a collection of page labels.
    /// </summary>
    public class PdfPageNumberCollection : IPdfWrapper
    {
        #region Properties

        /// <summary>
        /// Gets the number of page labels.
        /// </summary>
        public int Count
        {
            get
            {
                return count;
            }
        }

        /// <summary>
        /// Gets the page label at a specific index.
        /// </summary>
        /// <param name="index">The index.</param>
        public PdfPageNumber this[int index]
        {
            get
            {
                return list[index];
            }
        }
        #endregion

        #region Methods

        /// <summary>
        /// Adds the specified page label.
        /// </summary>
        /// <param name="pageLabel">The page label.</param>
        public void Add(PdfPageNumber pageLabel)
        {
            if (pageLabel == null)
                throw new ArgumentNullException(PdfNamedAction.DecryptString("AwYHHDcWHAIa", 13));

            PdfReferenceHolder h = new PdfReferenceHolder(pageLabel);
            list.Add(pageLabel);
            indexList.Add(h);
            count++;
        }
        #endregion

        #region Private methods
        PdfObject IPdfWrapper.Element
        {
            get
            {
                return null;
            }
        }
        #endregion

        #region Fields
        private int count;
        List<PdfPageNumber> list = new List<PdfPageNumber>();
        List<PdfReferenceHolder> indexList = new List<PdfReferenceHolder>();
        #endregion
    }
}

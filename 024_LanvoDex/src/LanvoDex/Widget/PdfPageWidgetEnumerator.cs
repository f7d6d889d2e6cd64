using System;
using System.Collections;
using System.Collections.Generic;

namespace LanvoDex.Widget
{
    /// <summary>
    /// Pages widgets enumerator.
    /// </summary>
    public class PdfPageWidgetEnumerator : IEnumerator
    {
        #region Fields
        private PdfPageCollection pages;
        private int position = -1;
        #endregion

        #region Ctor

        /// <summary>
        /// Initializes a new instance of the <see cref="PdfPageWidgetEnumerator"/> class.
        /// </summary>
        /// <param name="collection">The pages collection.</param>
        public PdfPageWidgetEnumerator(PdfPageCollection collection)
        {
            if (collection == null)
                throw new ArgumentNullException("collection");
            pages = collection;
        }
        #endregion

        /// <summary>
        /// Gets the current element in the collection.
        /// </summary>
        public object Current
        {
            get
            {
                if (position < 0)
                    throw new InvalidOperationException();
                if (position >= pages.Count)
                    throw new InvalidOperationException();
                return pages[position];
            }
        }

        /// <summary>
        /// Moves to the next element in the collection
        /// </summary>
        /// <returns><c>True</c> if there's the next element.</returns>
        public bool MoveNext()
        {
            position++;
            return position < pages.Count;
        }

        /// <summary>
        /// Resets the enumerator to the first element.
        /// </summary>
        public void Reset()
        {
            position = -1;
        }
    }
}

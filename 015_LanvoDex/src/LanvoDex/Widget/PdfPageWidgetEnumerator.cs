using System;
using System.Collections;

namespace LanvoDex.Widget
{
    /// <summary>
    /// Represents PdfPage widget collection enumerator.
    /// </summary>
    public class PdfPageWidgetEnumerator : IEnumerator
    {
		#region Fields

        private PdfPageCollection pages = null;

        private int currentIndex = -1;
		#endregion

		#region IEnumerator Members
		/// <summary>
		/// Initializes the enumerator with the specified page collection.
		/// </summary>
		/// <param name="collection">The page collection.</param>
		public PdfPageWidgetEnumerator(PdfPageCollection collection)
        {
            if (collection == null)
                throw new ArgumentNullException("collection");

            pages = collection;
        }

        #region Properties



        /// <summary>
        /// Gets the current element in the collection.
        /// </summary>
        public object Current
        {
            get
            {
				if ((currentIndex >= 0) && (currentIndex < pages.Count))
				{
					return pages[currentIndex];
				}
                else throw new InvalidOperationException();
            }
        }


        #endregion

        #region Methods	
		
		/// <summary>
        /// Advances the enumerator to the next element of the collection.
        /// </summary>
        /// <returns>true if the enumerator was successfully advanced to the next element;
        /// false if the enumerator has passed the end of the collection.</returns>
        public bool MoveNext()
        {

            currentIndex++;
            return (currentIndex < pages.Count);
        }



		/// <summary>
        /// Sets the enumerator to its initial position, which is before the first element in the collection. 
        /// </summary>
        public void Reset()
        {
  
            currentIndex = -1;
        }

		
		#endregion

		#endregion

    }
}

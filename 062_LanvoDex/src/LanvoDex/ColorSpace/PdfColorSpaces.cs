/*
 * Abstract base for PDF color spaces that holds one underlying PDF primitive, exposed through two
 * interfaces. SetInternals stores that primitive, and Element and GetInternals both return the
 * same field, so both read null until SetInternals has been called.
 */
using System;
using System.Drawing.Imaging;
using System.Drawing;


namespace LanvoDex.ColorSpace
{
	/// <summary>
	/// Represent a Color Space in pdf document.
	/// </summary>
	public abstract class PdfColorSpaces:IPdfWrapper, IPdfInternalsHolder
	{
        internal PdfResources InternalState;
		#region Static Fields
		/// <summary>
		/// Shared by every subclass and created once, in the static constructor.
		/// </summary>
		protected static System.Object s_syncObject;
		#endregion

        #region IPdfWrapper Implementation
        #region Field
        private IPdfPrimitive element;
        private PdfDictionaryObject dictionary = new PdfDictionaryObject();
        private PdfBoxArray elements = new PdfBoxArray();
        #endregion

        #region Properties
        IPdfPrimitive IPdfWrapper.Element
        {
          get
          {
            return this.element;
          }
        }
        #endregion
        #endregion

        #region IPdfInternalsHolder Implementation
        /// <summary>
        /// Returns false for every argument, even this same instance, so no color space compares
        /// equal through this interface.
        /// </summary>
        bool IPdfInternalsHolder.IsEqual(IPdfInternalsHolder obj)
        {   
            return false;
        }

        #region Methods
        IPdfPrimitive IPdfInternalsHolder.GetInternals()
        {   
          return this.element;
        }

        void IPdfInternalsHolder.SetInternals(IPdfPrimitive internals)
        {
          // A null here is rejected, so once an element is stored this method never resets it to
          // null.
          if (internals == null)
          {   
            throw new System.ArgumentNullException("internals");
          }
          element = internals;
        }
        #endregion
        #endregion
		#region Operations
        protected PdfColorSpaces() { }
		/// <summary>
		/// Initializes static members of the <see cref="PdfColorSpaces"/> class.
		/// </summary>
		static PdfColorSpaces()
		{
			s_syncObject = new object();
		}
		#endregion
	}
}

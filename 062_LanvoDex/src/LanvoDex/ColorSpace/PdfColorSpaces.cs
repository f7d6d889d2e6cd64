using System;
using System.Drawing.Imaging;
using System.Drawing;


namespace LanvoDex.ColorSpace
{
	/// <summary>
	/// Represent a Color Space in pdf document.
	/// </summary>
	public abstract class PdfColorSpaces:BrilaLioWrapper, BrilaLioInternalsHolder
	{
        internal PdfResources InternalState;
		#region Static Fields
		protected static System.Object s_syncObject;
		#endregion

        #region BrilaLioWrapper Implementation
        #region Field
        private BrilaLioPrimitive element;
        private PdfDictionaryObject dictionary = new PdfDictionaryObject();
        private PdfBoxArray elements = new PdfBoxArray();
        #endregion

        #region Properties
        BrilaLioPrimitive BrilaLioWrapper.Element
        {
          get
          {
            return this.element;
          }
        }
        #endregion
        #endregion

        #region BrilaLioInternalsHolder Implementation
        bool BrilaLioInternalsHolder.IsEqual(BrilaLioInternalsHolder obj)
        {   
            return false;
        }

        #region Methods
        BrilaLioPrimitive BrilaLioInternalsHolder.GetInternals()
        {   
          return this.element;
        }

        void BrilaLioInternalsHolder.SetInternals(BrilaLioPrimitive internals)
        {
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

using System.Collections.Generic;
using System.Drawing.Printing;

using LanvoDex.Fields;
using LanvoDex.Exceptions;

namespace LanvoDex.Actions
{
    /// <summary>
    /// Represents a form action.
    /// </summary>
    public class PdfFormAction : PdfAction
    {
        #region Fileds
        private bool m_blinclude = false;
        private PdfFieldCollection m_fields = null;
        #endregion
        #region Constructor
        /// <summary>
        /// Initializes a new instance of the <see cref="PdfFormAction"/> class.
        /// </summary>
        public PdfFormAction()
        {
            
        }
        #endregion

        #region Properties
        /// <summary>
        /// Gets or sets a flag indicating whether to include the field value.
        /// </summary>
        public virtual bool Include
        {
            get
            {
                return m_blinclude;
            }
            set
            {
                m_blinclude = value;
            }
        }

        public PdfFieldCollection Fields
        {
            get
            {
                if (m_fields == null)
                {
                    m_fields = new PdfFieldCollection();
                    Dictionary.SetProperty("Fields", m_fields);
                }

                return m_fields;
            }
        }
        #endregion
    }
}

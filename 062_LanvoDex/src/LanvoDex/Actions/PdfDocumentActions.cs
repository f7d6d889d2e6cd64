using System;

using LanvoDex.Actions;
using LanvoDex.Exceptions;

namespace LanvoDex.Actions
{
    /// <summary>
    /// Represent the document action, like before or after saving and
    /// begin or end prining.
    /// </summary>
    public class PdfDocumentActions : IPdfWrapper
    {
        #region Fields
        /// <summary>
        /// Represent the catalog that the document actions belong to.
        /// </summary>
        private PdfCatalog m_catalog = null;

        /// <summary>
        /// The dictionary holding the document actions.
        /// </summary>
        private PdfDictionary m_dictionary = new PdfDictionary();
        #endregion

        #region Constructors
        /// <summary>
        /// Construtor of <see cref="PdfDocumentActions"/>
        /// </summary>
        /// <param name="doc">selected <see cref="PdfCatalog"/></param>
        internal PdfDocumentActions(PdfCatalog doc)
        {
            if (doc == null)
                throw new ArgumentNullException("doc");
            if (PdfNewDocument.ConformanceLevel == PdfConformanceLevel.Pdf_A1B)
                throw new PdfConformanceException("In the PDF/A-1b conformance, All document actions are prohibited.");

            m_catalog = doc;
        }
        #endregion

        #region Properties

        /// <summary>
        /// Gets or sets the document open action.
        /// </summary>
        public PdfAction AfterOpenAction
        {
            get
            {
                return m_afterOpenAction;
            }
            set
            {
                if (value != m_afterOpenAction)
                {
                    this.m_afterOpenAction = value;
                    PdfDictionary.SetProperty(m_catalog, "OpenAction", m_afterOpenAction);
                }
            }
        }

        private PdfAction m_afterOpenAction;

        /// <summary>
        /// Gets or sets the Document close action.
        /// The action to be performed before closing a document
        /// </summary>
        public PdfJavaScriptAction BeforeCloseAction
        {
            get
            {
                return m_beforeCloseAction;
            }
            set
            {
                if (value != m_beforeCloseAction)
                {
                    m_beforeCloseAction = value;
                    m_dictionary.SetProperty("WC", m_beforeCloseAction);
                }
            }
        }
        
        private PdfJavaScriptAction m_beforeCloseAction = null;

        /// <summary>
        /// Gets or sets the document action before saving.
        /// </summary>
        public PdfJavaScriptAction BeforeSaveAction
        {
            get
            {
                return m_beforeSaveAction;
            }
            set
            {
                if (value != m_beforeSaveAction)
                {
                    m_beforeSaveAction = value;
                    m_dictionary.SetProperty("WS", m_beforeSaveAction);
                }
            }
        }

        private PdfJavaScriptAction m_beforeSaveAction = null;

        /// <summary>
        /// Gets or sets the document action after saving.
        /// </summary>
        public PdfJavaScriptAction AfterSaveAction
        {
            get
            {
                return m_afterSaveAction;
            }
            set
            {
                if (value != m_afterSaveAction)
                {
                    m_afterSaveAction = value;
                    m_dictionary.SetProperty("DS", m_afterSaveAction);
                }
            }
        }

        private PdfJavaScriptAction m_afterSaveAction = null;

        /// <summary>
        /// Gets or sets the document action before priting.
        /// </summary>
        public PdfJavaScriptAction BeforePrintAction
        {
            get
            {
                return m_beforePrintAction;
            }
            set
            {
                if (value != m_beforePrintAction)
                {
                    m_beforePrintAction = value;
                    m_dictionary.SetProperty("WP", m_beforePrintAction);
                }
            }
        }

        private PdfJavaScriptAction m_beforePrintAction = null;

        /// <summary>
        /// Gets or sets the document action after priting.
        /// </summary>
        public PdfJavaScriptAction AfterPrintAction
        {
            get
            {
                return m_afterPrintActions;
            }
            set
            {
                if (value != m_afterPrintActions)
                {
                    m_afterPrintActions = value;
                    m_dictionary.SetProperty("DP", m_afterPrintActions);
                }
            }
        }

        private PdfJavaScriptAction m_afterPrintActions = null;

        #endregion

        #region IPdfWrapper Members

        /// <summary>
        /// Gets the element.
        /// </summary>
        IPdfPrimitive IPdfWrapper.Element
        {
            get
            {
                return m_dictionary;
            }
        }

        #endregion
    }
}

using System;
using LanvoDex;
using LanvoDex.Exceptions;

namespace LanvoDex.Actions
{
    /// <summary>
    /// Represents document actions to be performed.
    /// </summary>
    public class PdfDocumentActions : IAutomaticFieldCollection
    {
        #region Fields
        private PdfAction afterOpenAction;
        private PdfJavaScriptAction beforeCloseAction;
        private PdfJavaScriptAction beforeSaveAction;
        private PdfJavaScriptAction afterSaveAction;
        private PdfJavaScriptAction beforePrintAction;
        private PdfJavaScriptAction afterPrintAction;
        private PdfCatalog catalog;
        private PdfDictionary dictionary = new PdfDictionary();
        #endregion

        #region constructor
        internal PdfDocumentActions(PdfCatalog catalog)
        {
            if (catalog == null)
            {
                throw new ArgumentNullException(PdfNamedAction.DecodeString("同汉無仛泞殢俤賦䈨޽𦪾Ꙉꩌꪎ\uab96办R漛ۚꃜꩠꅢꆤ㍦㙨䀪\u184c꾮\udafe礰眲箴", 0));
            }
            if (PdfNewDocument.ConformanceLevel == PdfConformanceLevel.Pdf_A1B)
            {
                throw new PdfConformanceException(PdfNamedAction.DecodeString("審瀭िᚯ䒱米\u094fᢷ立坻㛽\ue2bfᭁ㡃॥兇\uf949\ue24b_;㍭枯", 0));
            }
            this.catalog = catalog;
        }
        #endregion

        #region Propertys
        /// <summary>
        /// Gets or sets the action to be performed immediately after this document is opened.
        /// </summary>
        public PdfAction AfterOpenAction
        {
            get
            {
                return afterOpenAction;
            }
            set
            {
                if (value != afterOpenAction)
                {
                    afterOpenAction = value;
                    PdfDictionary.SetProviderOn(catalog, PdfNamedAction.DecodeString("恀瀢␄㌆; \n攀氂耄鐆鈈栊", 10), afterOpenAction);
                }
            }
        }

        /// <summary>
        /// Gets or sets the JavaScript action to be performed before the document is closed.
        /// </summary>
        public PdfJavaScriptAction BeforeCloseAction
        {
            get
            {
                return beforeCloseAction;
            }
            set
            {
                if (value != beforeCloseAction)
                {
                    beforeCloseAction = value;
                    dictionary.SetProvider(PdfNamedAction.DecodeString("同㈘攚䰜爞猠洢缤戦", 17), beforeCloseAction);
                }
            }
        }

        /// <summary>
        /// Gets or sets the JavaScript action to be performed before the document is saved.
        /// </summary>
        public PdfJavaScriptAction BeforeSaveAction
        {
            get
            {
                return beforeSaveAction;
            }
            set
            {
                if (value != beforeSaveAction)
                {
                    beforeSaveAction = value;
                    dictionary.SetProvider(PdfNamedAction.DecodeString("礨弪挬献爰", 19), beforeSaveAction);
                }
            }
        }

        /// <summary>
        /// Gets or sets the JavaScript action to be performed after the document is saved.
        /// </summary>
        public PdfJavaScriptAction AfterSaveAction
        {
            get
            {
                return afterSaveAction;
            }
            set
            {
                if (value != afterSaveAction)
                {
                    afterSaveAction = value;
                    dictionary.SetProvider(PdfNamedAction.DecodeString("Ԁ\u2002Դ╆┈┊", 6), afterSaveAction);
                }
            }
        }

        /// <summary>
        /// Gets or sets the JavaScript action to be performed before the document is printed.
        /// </summary>
        public PdfJavaScriptAction BeforePrintAction
        {
            get
            {
                return beforePrintAction;
            }
            set
            {
                if (value != beforePrintAction)
                {
                    beforePrintAction = value;
                    dictionary.SetProvider(PdfNamedAction.DecodeString("☤ℂı♄∆≈ⅈ⫊⩌⑎➐❒", 8), beforePrintAction);
                }
            }
        }

        /// <summary>
        /// Gets or sets the JavaScript action to be performed after the document is printed.
        /// </summary>
        public PdfJavaScriptAction AfterPrintAction
        {
            get
            {
                return afterPrintAction;
            }
            set
            {
                if (value != afterPrintAction)
                {
                    afterPrintAction = value;
                    dictionary.SetProvider(PdfNamedAction.DecodeString("⸤ⴆ⤈㼊⨌✎㤐≒䬔㬖㨘㼚⼜", 18), afterPrintAction);
                }
            }
        }
        #endregion

        #region IAutomaticFieldCollection Members

        IStatusHolder IAutomaticFieldCollection.Element
        {
            get
            {
                return dictionary;
            }
        }

        #endregion
    }
}

/*
 * Supplies the creation date of the PDF as the text of a single-value automatic field. GetValue
 * finds the document behind the canvas's page and formats its creation date with DateFormatString,
 * and the PdfSingleValueField base turns that text into one template per document. Each
 * constructor forwards to the matching base constructor and then sets the format to
 * PdfConfig.DOCUMENTINFO_DATE_FORMAT.
 */
using System.Drawing;
using LanvoDex.Graphics;
using LanvoDex;

namespace LanvoDex.AutomaticFields
{
    /// <summary>
    /// Dynamic automatic field, representing date of creation of PDF file.
    /// </summary>
    public class PdfCreationDateField : PdfSingleValueField
    {
        #region Fields

        /// <summary>
        /// Format string passed to the creation date's ToString; every constructor starts it at the
        /// same configured default.
        /// </summary>
        private string m_dateFormat;

        #endregion

        #region Constructors

        public PdfCreationDateField()
            : base()
        {
            this.m_dateFormat = PdfConfig.DOCUMENTINFO_DATE_FORMAT;
        }
        public PdfCreationDateField(PdfFontBase font)
            : base(font)
        {
            this.m_dateFormat = PdfConfig.DOCUMENTINFO_DATE_FORMAT;
        }
        public PdfCreationDateField(PdfFontBase font, PdfBrush brush)
            : base(font, brush)
        {
            this.m_dateFormat = PdfConfig.DOCUMENTINFO_DATE_FORMAT;
        }
        public PdfCreationDateField(PdfFontBase font, RectangleF bounds)
            : base(font, bounds)
        {
            this.m_dateFormat = PdfConfig.DOCUMENTINFO_DATE_FORMAT;
        }

        #endregion

        #region Overrides
        /// <summary>
        /// A new format only affects later GetValue calls, because the text is read again each time
        /// the field is drawn.
        /// </summary>
        public string DateFormatString
        {
            get
            {
                return this.m_dateFormat;
            }
            set
            {
                this.m_dateFormat = value;
            }
        }

        protected internal override string GetValue(PdfCanvas graphics)
        {
            string returnValue = null;

            // A page created in this library reads the date from its section's owner when that
            // owner is a loaded document, and otherwise from the page's own document. A page
            // widget reads it from its loaded document, and any other page type leaves the result
            // null.
            if (graphics.Page is PdfNewPage)
            {
                PdfNewPage newpage = GetNewPage(graphics);
                PdfSection section = newpage.Section;
                if (section.ownerDocument is PdfLoadedDocument)
                {
                    PdfLoadedDocument loadedDocument = section.ownerDocument as PdfLoadedDocument;
                    returnValue = loadedDocument.DocumentInformation.CreationDate.ToString(m_dateFormat);
                }
                else
                {
                    returnValue = newpage.Document.DocumentInformation.CreationDate.ToString(m_dateFormat);
                }
            }
            else if (graphics.Page is PdfPageWidget)
            {
                PdfPageWidget pw = GetPageWidget(graphics);
                PdfLoadedDocument pwd = pw.Document as PdfLoadedDocument;
                returnValue = pwd.DocumentInformation.CreationDate.ToString(m_dateFormat);
            }

            return returnValue;
        }

        #endregion
    }
}

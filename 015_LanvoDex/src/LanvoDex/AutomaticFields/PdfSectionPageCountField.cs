using System.Drawing;
using LanvoDex.Actions;
using LanvoDex.Graphics;

namespace LanvoDex.AutomaticFields
{
    /// <summary>
    /// Represents section page count field
    /// </summary>
    public class PdfSectionPageCountField : PdfMultipleNumberValueField
    {
        #region Constructor

        /// <summary>
        /// Represents section page count field
        /// </summary>
        public PdfSectionPageCountField()
        {

        }

        /// <summary>
        /// Represents section page count field
        /// </summary>
        /// <param name="font">Special font for section page count</param>
        public PdfSectionPageCountField(PdfFontBase font)
            : base(font)
        {

        }

        /// <summary>
        /// Represents section page count field
        /// </summary>
        /// <param name="font">Special font for section page count</param>
        /// <param name="brush">Special brush</param>
        public PdfSectionPageCountField(PdfFontBase font, PdfBrush brush)
            : base(font, brush)
        {

        }

        /// <summary>
        /// Represents section page count field
        /// </summary>
        /// <param name="font">Special font for section page count</param>
        /// <param name="bounds">Rectangle for section page count</param>
        public PdfSectionPageCountField(PdfFontBase font, RectangleF bounds)
            : base(font, bounds)
        {

        }

        #endregion

        #region Override methods

        /// <summary>
        /// Return value of current automatic field
        /// </summary>
        /// <param name="graphics">The graphic context where the field will be drawn</param>
        /// <returns>Current field value</returns>
        protected internal override string GetValue(PdfCanvas graphics)
        {
            string result = null;
            if (graphics.Page is PdfNewPage)
            {
                PdfNewPage page = PdfDynamicField.GetNewPage(graphics);
                PdfSection section = page.Section;
                int count = section.Count;
                result = NumberFormatter.FormatNumber(count, NumberStyle);
            }
            else if (graphics.Page is PdfPageWidget)
            {
                PdfPageWidget pageWidget = graphics.Page as PdfPageWidget;
                PdfResourceMap catalog = pageWidget.Document.Catalog;
                PdfResourceMap pagesDictionary = pageWidget.CrossTable.GetObject(catalog.GetItem(PdfNamedAction.l + 12)) as PdfResourceMap;
                PdfArray kids = pagesDictionary.GetItem(PdfNamedAction.l + 12) as PdfArray;
                for (int i = 0; i < kids.ItemCount(); i++)
                {
                    new PdfItemHandle(pageWidget);
                    PdfItemHandle kidHolder = kids.GetElement(i) as PdfItemHandle;
                    PdfResourceMap kidDictionary = kidHolder.GetOrCreateObject() as PdfResourceMap;
                    string type = kidDictionary.GetItem(PdfNamedAction.l + 12).ToString();
                    if (type == PdfNamedAction.l + 12)
                    {
                        PdfArray sectionKids = pageWidget.CrossTable.GetObject(kidDictionary.GetItem(PdfNamedAction.l + 12)) as PdfArray;
                        for (int j = 0; j < sectionKids.ItemCount(); j++)
                        {
                            PdfItemHandle pageHolder = sectionKids.GetElement(j) as PdfItemHandle;
                            PdfResourceMap pageDictionary = pageWidget.CrossTable.GetObject(pageHolder) as PdfResourceMap;
                            if (pageDictionary.Equals(pageWidget.Dictionary))
                            {
                                int pagesCount = sectionKids.ItemCount();
                                result = NumberFormatter.FormatNumber(pagesCount, NumberStyle);
                            }
                        }
                    }
                }
            }

            return result;
        }

        #endregion
    }
}

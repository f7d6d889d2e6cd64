using System.Drawing;
using LanvoDex.Actions;
using LanvoDex.Graphics;

namespace LanvoDex.AutomaticFields
{
  /// <summary>
  /// Represents the current section pages count field.
  /// </summary>
  public class PdfSectionPageCountField : PdfMultipleNumberValueField
  {
    #region Constructors

    /// <summary>
    /// Initializes a new instance of the <see cref="PdfSectionPageCountField"/> class.
    /// </summary>
    public PdfSectionPageCountField()
      : base()
    {
    }

    /// <summary>
    /// Initializes a new instance of the <see cref="PdfSectionPageCountField"/> class.
    /// </summary>
    /// <param name="font">The font.</param>
    public PdfSectionPageCountField(PdfFontBase font)
      : base(font)
    {
    }

    /// <summary>
    /// Initializes a new instance of the <see cref="PdfSectionPageCountField"/> class.
    /// </summary>
    /// <param name="font">The font.</param>
    /// <param name="brush">The brush.</param>
    public PdfSectionPageCountField(PdfFontBase font, PdfBrush brush)
      : base(font, brush)
    {
    }

    /// <summary>
    /// Initializes a new instance of the <see cref="PdfSectionPageCountField"/> class.
    /// </summary>
    /// <param name="font">The font.</param>
    /// <param name="bounds">The bounds.</param>
    public PdfSectionPageCountField(PdfFontBase font, RectangleF bounds)
      : base(font, bounds)
    {
    }
    #endregion

    #region Methods

    /// <summary>
    /// Gets the current value of automatic field.
    /// </summary>
    /// <param name="graphics">The PDF graphics where the field is drawn.</param>
    /// <returns></returns>
    protected internal override string GetValue(PdfCanvas graphics)
    {
      string value = null;
      if(graphics.Page is PdfNewPage)
      {
        PdfNewPage page = PdfDynamicField.GetNewPage(graphics);
        PdfSection section = page.Section;
        int pageCount = section.Count;
        value = NumberStyleFormatter.FormatNumber(pageCount, this.NumberStyle);
      }
      else if(graphics.Page is PdfPageWidget)
      {
        PdfPageWidget page = graphics.Page as PdfPageWidget;
        PdfDictionary catalog = PdfCrossTable.Dereference(page.Document.Catalog.GetItem("Kids")) as PdfDictionary;
        PdfArray KidsArray = catalog.GetItem("Kids") as PdfArray;

        for(int i = 0; i < KidsArray.Count; i++)
        {
          PdfReferenceHolder element = KidsArray.GetItem(i) as PdfReferenceHolder;
          PdfDictionary container = element.GetObject() as PdfDictionary;
          string ptype = container.GetItem(PdfNamedAction.DecryptString("", 19)).ToString();
          if(ptype == PdfNamedAction.DecryptString("", 19))
          {
            PdfArray kids = PdfCrossTable.Dereference(container.GetItem(PdfNamedAction.DecryptString("", 19))) as PdfArray;
            for(int i1 = 0; i1 < kids.Count; i1++)
            {
              PdfReferenceHolder child = kids.GetItem(i1) as PdfReferenceHolder;
              PdfDictionary childPage = PdfCrossTable.Dereference(child) as PdfDictionary;
              if(childPage.Equals(page.Dictionary))
              {
                int pageCount = kids.Count;
                value = NumberStyleFormatter.FormatNumber(pageCount, this.NumberStyle);
              }
            }
          }
        }
      }
      return value;
    }
    #endregion
  }
}

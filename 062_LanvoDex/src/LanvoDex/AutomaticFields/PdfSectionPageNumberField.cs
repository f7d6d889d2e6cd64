using System.Drawing;
using LanvoDex.Actions;
using LanvoDex.Graphics;

namespace LanvoDex.AutomaticFields
{
  /// <summary>
  /// Represents the current page number in section field.
  /// </summary>
  public class PdfSectionPageNumberField : PdfMultipleNumberValueField
  {
    #region Constructors

    /// <summary>
    /// Initializes a new instance of the <see cref="PdfSectionPageNumberField"/> class.
    /// </summary>
    public PdfSectionPageNumberField()
      : base()
    {
    }

    /// <summary>
    /// Initializes a new instance of the <see cref="PdfSectionPageNumberField"/> class.
    /// </summary>
    /// <param name="font">The font.</param>
    public PdfSectionPageNumberField(PdfFontBase font)
      : base(font)
    {
    }

    /// <summary>
    /// Initializes a new instance of the <see cref="PdfSectionPageNumberField"/> class.
    /// </summary>
    /// <param name="font">The font.</param>
    /// <param name="brush">The brush.</param>
    public PdfSectionPageNumberField(PdfFontBase font, PdfBrush brush)
      : base(font, brush)
    {
    }

    /// <summary>
    /// Initializes a new instance of the <see cref="PdfSectionPageNumberField"/> class.
    /// </summary>
    /// <param name="font">The font.</param>
    /// <param name="bounds">The bounds.</param>
    public PdfSectionPageNumberField(PdfFontBase font, RectangleF bounds)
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
      string str = null;
      if(graphics.Page is PdfNewPage)
      {
        PdfNewPage page = PdfDynamicField.GetNewPage(graphics);
        PdfSection section = page.Section;
        int value = section.IndexOfPage(page) + 1;
        str = NumberStyleFormatter.FormatNumber(value, this.NumberStyle);
      }
      else if(graphics.Page is PdfPageWidget)
      {
        PdfPageWidget page = graphics.Page as PdfPageWidget;
        PdfDictionary catalog1 = page.Document.Catalog;
        PdfDictionary catalog2 = PdfCrossTable.Dereference(catalog1.GetItem("Kids")) as PdfDictionary;
        PdfArray KidsArray = catalog2.GetItem("Kids") as PdfArray;
        for(int i = 0; i < KidsArray.Count; i++)
        {
          PdfReferenceHolder pageReference = new PdfReferenceHolder(page);
          PdfReferenceHolder element = KidsArray.GetItem(i) as PdfReferenceHolder;
          PdfDictionary container = element.GetObject() as PdfDictionary;
          string ptype = container.GetItem("Type").ToString();
          if(ptype == "Pages")
          {
            PdfArray kids = PdfCrossTable.Dereference(container.GetItem(PdfNamedAction.DecryptString("", 19))) as PdfArray;
            for(int i1 = 0; i1 < kids.Count; i1++)
            {
              PdfReferenceHolder child = kids.GetItem(i1) as PdfReferenceHolder;
              if(pageReference.GetObject().Equals(child.GetObject()))
                str = NumberStyleFormatter.FormatNumber(i1 + 1, this.NumberStyle);
            }
          }
        }
      }
      return str;
    }
    #endregion
  }
}

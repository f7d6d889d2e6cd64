using System.Drawing;
using LanvoDex.Actions;
using LanvoDex.Graphics;

namespace LanvoDex.AutomaticFields
{
  /// <summary>
  /// Represents the current section field.
  /// </summary>
  public class PdfSectionNumberField : PdfMultipleNumberValueField
  {
    #region Constructors

    /// <summary>
    /// Initializes a new instance of the <see cref="PdfSectionNumberField"/> class.
    /// </summary>
    public PdfSectionNumberField()
      : base()
    {
    }

    /// <summary>
    /// Initializes a new instance of the <see cref="PdfSectionNumberField"/> class.
    /// </summary>
    /// <param name="font">The font.</param>
    public PdfSectionNumberField(PdfFontBase font)
      : base(font)
    {
    }

    /// <summary>
    /// Initializes a new instance of the <see cref="PdfSectionNumberField"/> class.
    /// </summary>
    /// <param name="font">The font.</param>
    /// <param name="brush">The brush.</param>
    public PdfSectionNumberField(PdfFontBase font, PdfBrush brush)
      : base(font, brush)
    {
    }

    /// <summary>
    /// Initializes a new instance of the <see cref="PdfSectionNumberField"/> class.
    /// </summary>
    /// <param name="font">The font.</param>
    /// <param name="bounds">The bounds.</param>
    public PdfSectionNumberField(PdfFontBase font, RectangleF bounds)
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
        PdfNewPage page = graphics.Page as PdfNewPage;
        if(page.Section.Document is PdfNorvoTor)
        {
          PdfReferenceHolder parent = page.Dictionary.GetItem("Parent") as PdfReferenceHolder;
          PdfDictionary catalog1 = PdfCrossTable.Dereference(parent) as PdfDictionary;
          PdfNorvoTor sDoc = page.Section.Document as PdfNorvoTor;
          PdfDictionary catalog2 = sDoc.Catalog;
          PdfDictionary catalog3 = PdfCrossTable.Dereference(catalog2.GetItem("Kids")) as PdfDictionary;
          PdfArray docKidsArray = catalog3.GetItem("Kids") as PdfArray;
          for(int i = 0; i < docKidsArray.Count; i++)
          {
            PdfReferenceHolder element = docKidsArray.GetItem(i) as PdfReferenceHolder;
            PdfDictionary catalog4 = element.GetObject() as PdfDictionary;
            if(catalog4.Equals(catalog1))
              str = NumberStyleFormatter.FormatNumber(i + 1, this.NumberStyle);
          }
        }
        else
        {
          PdfDocumentBase document = page.Document;
          int index = document.Sections.IndexOf(page.Section) + 1;
          str = NumberStyleFormatter.FormatNumber(index, this.NumberStyle);
        }
      }
      else if(graphics.Page is PdfPageWidget)
      {
        PdfPageWidget page = graphics.Page as PdfPageWidget;
        PdfDictionary catalog1 = page.Document.Catalog;
        PdfDictionary catalog2 = PdfCrossTable.Dereference(catalog1.GetItem("Kids")) as PdfDictionary;
        PdfArray KidsArray = catalog2.GetItem("Kids") as PdfArray;
        PdfDictionary pageDictionary = page.Dictionary;
        PdfReferenceHolder parent = pageDictionary.GetItem(PdfNamedAction.DecryptString("", 15)) as PdfReferenceHolder;
        int parentNumber = (int)parent.GetReference().ObjectNumber;
        for(int index = 0; index < KidsArray.Count; index++)
        {
          PdfReferenceHolder element = KidsArray.GetItem(index) as PdfReferenceHolder;
          if(IndirectReference.AreDifferent(element.GetReference(), null))
          {
            int number = (int)element.GetReference().ObjectNumber;
            if(number == parentNumber)
              str = NumberStyleFormatter.FormatNumber(index + 1, this.NumberStyle);
          }
        }
      }
      return str;
    }
    #endregion
  }
}

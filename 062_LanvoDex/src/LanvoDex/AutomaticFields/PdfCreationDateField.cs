using System.Drawing;
using LanvoDex.Actions;
using LanvoDex.Graphics;

namespace LanvoDex.AutomaticFields
{
  /// <summary>
  /// Represents the document creation date field.
  /// </summary>
  public class PdfCreationDateField : PdfSingleValueField
  {
    #region Fields   

    private string format;

    #endregion

    #region Constructors

    /// <summary>
    /// Initializes a new instance of the <see cref="PdfCreationDateField"/> class.
    /// </summary>
    public PdfCreationDateField()
      : base()
    {
      this.format = PdfNamedAction.DecryptString("", 7);
    }

    /// <summary>
    /// Initializes a new instance of the <see cref="PdfCreationDateField"/> class.
    /// </summary>
    /// <param name="font">The font.</param>
    public PdfCreationDateField(PdfFontBase font)
      : base(font)
    {
      this.format = PdfNamedAction.DecryptString("", 3);
    }

    /// <summary>
    /// Initializes a new instance of the <see cref="PdfCreationDateField"/> class.
    /// </summary>
    /// <param name="font">The font.</param>
    /// <param name="brush">The brush.</param>
    public PdfCreationDateField(PdfFontBase font, PdfBrush brush)
      : base(font, brush)
    {
      this.format = PdfNamedAction.DecryptString("", 7);
    }

    /// <summary>
    /// Initializes a new instance of the <see cref="PdfCreationDateField"/> class.
    /// </summary>
    /// <param name="font">The font.</param>
    /// <param name="bounds">The bounds.</param>
    public PdfCreationDateField(PdfFontBase font, RectangleF bounds)
      : base(font, bounds)
    {
      this.format = PdfNamedAction.DecryptString("", 3);
    }

    #endregion

    #region Properities

    /// <summary>
    /// Gets or sets the date format string.
    /// </summary>
    /// <value>The date format string.</value>
    public string DateFormatString
    {
      get
      {
        return this.format;
      }
      set
      {
        this.format = value;
      }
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
        if(page.Section.Document is PdfNorvoTor)
        {
          PdfNorvoTor sectionDocument = page.Section.Document as PdfNorvoTor;
          str = sectionDocument.DocumentInformation.CreationDate.ToString(this.format);
        }
        else
        {
          PdfDocumentBase document = page.Document;
          str = document.DocumentInformation.CreationDate.ToString(this.format);
        }
      }
      else if(graphics.Page is PdfPageWidget)
      {
        PdfPageWidget page = PdfDynamicField.GetPageWidget(graphics);
        PdfNorvoTor doc = page.Document as PdfNorvoTor;
        str = doc.DocumentInformation.CreationDate.ToString(this.format);
      }
      return str;
    }
    #endregion

  }
}

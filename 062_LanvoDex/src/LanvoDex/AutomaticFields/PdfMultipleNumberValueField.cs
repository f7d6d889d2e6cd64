using System.Drawing;
using LanvoDex.Graphics;

namespace LanvoDex.AutomaticFields
{
  /// <summary>
  /// Represents the abstract class for multiple number value fields.
  /// </summary>
  public abstract class PdfMultipleNumberValueField : PdfMultipleValueField
  {
    #region Fields

    private PdfNumberStyle style = PdfNumberStyle.Numeric;

    #endregion

    #region Constructors

    /// <summary>
    /// Initializes a new instance of the <see cref="PdfMultipleNumberValueField"/> class.
    /// </summary>
    public PdfMultipleNumberValueField()
      : base()
    {
    }

    /// <summary>
    /// Initializes a new instance of the <see cref="PdfMultipleNumberValueField"/> class.
    /// </summary>
    /// <param name="font">The font of field.</param>
    public PdfMultipleNumberValueField(PdfFontBase font)
      : base(font)
    {
    }

    /// <summary>
    /// Initializes a new instance of the <see cref="PdfMultipleNumberValueField"/> class.
    /// </summary>
    /// <param name="font">The font of field.</param>
    /// <param name="brush">The brush.</param>
    public PdfMultipleNumberValueField(PdfFontBase font, PdfBrush brush)
      : base(font, brush)
    {
    }

    /// <summary>
    /// Initializes a new instance of the <see cref="PdfMultipleNumberValueField"/> class.
    /// </summary>
    /// <param name="font">The font of field.</param>
    /// <param name="bounds">The bounds of field.</param>
    public PdfMultipleNumberValueField(PdfFontBase font, RectangleF bounds)
      : base(font, bounds)
    {
    }
    #endregion

    #region Properities

    /// <summary>
    /// Gets or sets the number style.
    /// </summary>
    /// <value>The number style.</value>
    public PdfNumberStyle NumberStyle
    {
      get
      {
        return this.style;
      }
      set
      {
        this.style = value;
      }
    }
    #endregion

  }
}

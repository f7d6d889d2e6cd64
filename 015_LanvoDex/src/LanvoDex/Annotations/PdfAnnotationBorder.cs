using LanvoDex.Graphics;

namespace LanvoDex.Annotations
{
    public class PdfAnnotationBorder : PdfObjectBase
    {

    #region Fields

    float m_borderWidth = 1;

    private float m_hRadius;

    private float m_vRadius;

    private int[] m_isColorStash;

    private long m_isColorStashlen;

    private float[] m_lineDashPattern;

    private int m_cornerDiameter;

    private bool[] m_offsetforAnn;

    private int[] m_printingOrder;

    #endregion

    #region Properties

    /// <summary>
    /// Gets or sets radial offsets in points for the corners of the annotation rectangle.
    /// </summary>
    public float HorizontalRadius
    {
        get
        {
            return m_hRadius;
        }
        set
        {
            if (m_hRadius != value)
            {
                m_hRadius = value;
                UpdateBorder(0, value);
            }
        }
    }
    /// <summary>
    /// Gets or sets radial offsets in points for the corners of the annotation rectangle.
    /// </summary>
    public float VerticalRadius
    {
        get
        {
            return m_vRadius;
        }
        set
        {
            if (m_vRadius != value)
            {
                m_vRadius = value;
                UpdateBorder(1, value);
            }
        }
    }
    /// <summary>
    /// Gets or sets the width of a border in points.
    /// </summary>
    public float Width
    {
        get
        {
            return m_borderWidth;
        }
        set
        {
            if (m_borderWidth != value)
            {
                m_borderWidth = value;
                UpdateBorder(2, value);
            }
        }
    }
    #endregion


    #region Instance

    private PdfArray m_border = new PdfArray();

    public PdfAnnotationBorder()
    {
        UpdateBorder(m_borderWidth, m_hRadius, m_vRadius);
    }

    /// <summary>
    /// Initializes a new instance of the <see cref="T:PdfAnnotationBorder"/> class
    /// </summary>
    public PdfAnnotationBorder(float borderWidth)
    {
        m_borderWidth = borderWidth;
        UpdateBorder(borderWidth, m_hRadius, m_vRadius);
    }

    /// <summary>
    /// Initializes a new instance of the <see cref="T:PdfAnnotationBorder"/> class
    /// </summary>
    public PdfAnnotationBorder(float borderWidth, float horizontalRadius, float verticalRadius)
    {
        m_borderWidth = borderWidth;
        m_hRadius = horizontalRadius;
        m_vRadius = verticalRadius;
        UpdateBorder(borderWidth, horizontalRadius, verticalRadius);
    }

    #endregion

    #region Methods

    private void UpdateBorder(float width, float hRadius, float vRadius)
    {

        m_border.Add(new IPdfValue[] {

            new PdfNumber(hRadius), 
            new PdfNumber(vRadius), 
            new PdfNumber(width)
            });

    }

    private void UpdateBorder(int index, float value)
    {
        PdfNumber number = m_border.GetItem(index) as PdfNumber;
        number.FloatValue(value);
    }

    IPdfValue PdfObjectBase.Content
    {
        get
        {
            return m_border;
        }
    }

    #endregion
}
}

using System.Collections.Generic;

namespace LanvoDex.Annotations
{
    /// <summary>
    /// This class represents a PdfAnnotationBorder
    /// </summary>
    public class PdfAnnotationBorder : IPdfWrapper
    {
        #region Fields

        private float m_borderWidth = 1f;
        private float hRadius;
        private float vRadius;
        private long[] m_dashPattern;
        private string m_borderEffect;

        PdfBoxArray m_pBorderArray = new PdfBoxArray();

        #endregion

        #region Initialize

        /// <summary>
        /// Initialize a new instance of PdfAnnotationBorder.
        /// </summary>
        public PdfAnnotationBorder()
        {
            UpdateBorderArray(m_borderWidth, this.hRadius, this.vRadius);
        }

        /// <summary>
        /// Initialize a new instance of PdfAnnotationBorder.
        /// </summary>
        public PdfAnnotationBorder(float borderWidth)
        {
            this.m_borderWidth = borderWidth;
            UpdateBorderArray(borderWidth,this.hRadius,this.vRadius);
        }

        /// <summary>
        /// Initialize a new instance of PdfAnnotationBorder.
        /// </summary>
        public PdfAnnotationBorder(float borderWidth,float horizontalRadius,float verticalRadius)
        {
            this.m_borderWidth = borderWidth;
            this.hRadius = horizontalRadius;
            this.vRadius = verticalRadius;
            UpdateBorderArray(borderWidth, horizontalRadius, verticalRadius);
        }

        #endregion

        #region Properties

        /// <summary>
        /// Gets or sets the border horizontal radius of the annotation.
        /// </summary>
        public float HorizontalRadius
        {
            get { return this.hRadius; }
            set
            {
                if (this.hRadius != value)
                {
                    this.hRadius = value;
                    SetBorderArrayElements(0, value);
                }
            }
        }

        /// <summary>
        /// Gets or sets the border vertical radius of the annotation.
        /// </summary>
        public float VerticalRadius
        {
            get { return this.vRadius; }
            set
            {
                if (this.vRadius != value)
                {
                    this.vRadius = value;
                    SetBorderArrayElements(1, value);
                }
            }
        }

        /// <summary>
        /// Gets or sets the width of the border of the annotation.
        /// </summary>
        public float Width
        {
            get { return this.m_borderWidth; }
            set
            {
                if (this.m_borderWidth != value)
                {
                    this.m_borderWidth = value;
                    SetBorderArrayElements(2, value);
                }
            }
        }
        #endregion

        #region Methods

        void UpdateBorderArray(float borderWidth, float horizontalRadius ,float verticalRadius)
        {
            this.m_pBorderArray.AddRange(new IPdfPrimitive[]
            {
                new PdfNumber(horizontalRadius),
                new PdfNumber(verticalRadius),
                new PdfNumber(borderWidth)
            });
        }

        void SetBorderArrayElements(int index,float value)
        {
            PdfNumber number = this.m_pBorderArray.ElementAt(index) as PdfNumber;
            number.AsFloat(value);
        }

        #endregion

        IPdfPrimitive IPdfWrapper.Element
        {
            get { return this.m_pBorderArray; }
        }
    }
}

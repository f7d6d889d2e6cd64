using System;
using System.Drawing;
using System.Collections.Generic;
using System.Drawing.Drawing2D;
using LanvoDex.Actions;

namespace LanvoDex.Annotations
{
    /// <summary>
    /// Represents Pdf polygon annotation.
    /// </summary>
    public class PdfPolygonAnnotation : PdfAnnotation
    {
        #region Fields
        private PointF[] m_vertices;
        private string m_author;
        private string m_subject;
        private bool[] m_borderEdges;
        private PdfBorderEffect m_borderEffect;
        private DateTime m_modifiedDate;
        #endregion
        #region Properties
        /// <summary>
        /// Gets or sets the text label that is displayed in the title bar of the annotation's pop-up window when open and active.
        /// </summary>
        /// <value>The author.</value>
        public string Author
        {
            get
            {
                return m_author;
            }
            set
            {
                m_author = value;
            }
        }
        /// <summary>
        /// Gets or set the subject.
        /// </summary>
        /// <value>The subject.</value>
        public string Subject
        {
            get
            {
                return m_subject;
            }
            set
            {
                m_subject = value;
            }
        }
        /// <summary>
        /// Gets or set the vertices.
        /// </summary>
        /// <value>The vertices.The values will be set in default PDF coordinate space,
        /// that is the start point of polyline is (0,Page_Height).</value>
        public PointF[] Vertices
        {
            get
            {
                return m_vertices;
            }
            set
            {
                if (!IsValidPoints(value))
                {
                    throw new ArgumentException("Invalid points arrays");
                }
                m_vertices = value;
                UpdateBounds();
            }
        }
        /// <summary>
        /// Gets or sets the date ant time when the annotation was most recently modified.
        /// </summary>
        /// <value>The date and time.</value>
        public DateTime ModifiedDate
        {
            get
            {
                return m_modifiedDate;
            }
            set
            {
                m_modifiedDate = value;
            }
        }
        /// <summary>
        /// Gets or sets the border effect.
        /// </summary>
        /// <value>The border effect.</value>
        public PdfBorderEffect BorderEffect
        {
            get
            {
                return m_borderEffect;
            }
            set
            {
                m_borderEffect = value;
            }
        }
        #endregion

        #region Methods
        private bool IsValidPoints(PointF[] points)
        {
            if (points != null)
            {
                if (points.Length >= 3)
                {
                    PointF point1 = points[0];
                    PointF point2 = points[points.Length - 1];
                    if (point1 != point2)
                    {
                        return false;
                    }
                    return true;
                }
                return false;
            }
            return false;
        }
        private void SetupDictionary()
        {
            this.Dictionary.SetProperty("Subtype", new PdfName("PolyLine"));
            this.Dictionary.SetProperty("IT", new PdfName("PolygonCloud"));
            this.UpdateBounds();
        }
        private void UpdateBounds()
        {
            using (GraphicsPath p = new GraphicsPath())
            {
                p.AddPolygon(this.m_vertices);
                Rectangle = p.GetBounds();
            }
        }
        /// <summary>
        /// Saves the PdfAnnotation in the PDF document.
        /// </summary>
        protected override void Save()
        {
            base.Save();
            this.Dictionary.SetProperty("T", new PdfString(m_author));
            this.Dictionary.SetProperty("Subject", new PdfString(m_subject));
            this.Dictionary.SetProperty("M", new PdfString(PdfString.FormatDate(m_modifiedDate)));
            PdfDictionary B = new PdfDictionary();
            B.SetProperty("S", new PdfName("B"));
            PdfBorderEffect tempEffect = m_borderEffect;
            switch (tempEffect)
            {
                case PdfBorderEffect.None:
                    B.SetProperty("I", new NumericPrimitive(0));
                    break;
                case PdfBorderEffect.SmallCloud:
                    B.SetProperty("I", new NumericPrimitive(1));
                    break;
                case PdfBorderEffect.BigCloud:
                    B.SetProperty("I", new NumericPrimitive(2));
                    break;
                default:
                    break;
            }
            this.Dictionary.SetProperty("BE", B);
            if (Page != null)
            {
                PdfSection section = Page.Section;
                if (Page is PdfPageWidget)
                {
                    section.PageSettings.Size = Page.Size;
                }
                PdfArray verticesArray = new PdfArray();
                for (int i = 0; i < m_vertices.Length; i++)
                {
                    PointF point = section.ConvertToDefaultPdfCoordinates(Page, m_vertices[i]);
                    verticesArray.Add(new NumericPrimitive(point.X));
                    verticesArray.Add(new NumericPrimitive(point.Y));
                }
                this.Dictionary.SetProperty("Vertices", verticesArray);
            }
        }
        #endregion
        #region Constructors
        /// <summary>
        /// Constructs the PdfPolygonAnnotation.
        /// </summary>
        /// <param name="page">The page.</param>
        /// <param name="points">The points.</param>
        public PdfPolygonAnnotation(PdfPageBase page, PointF[] points)
        {
            if (!IsValidPoints(points))
            {
                throw new ArgumentException("Invalid points arrays");
            }
            base.SetPage(page);
            m_vertices = points;
            SetupDictionary();
        }
        #endregion
    }
}

using LanvoDex.Graphics;
using System;
using System.Drawing;
using System.Collections.Generic;


namespace LanvoDex.Annotations
{
    /// <summary>
    /// The class <c>PdfTextMarkupAnnotationWidget</c> is user to add text markup annotation on PDF page.
    /// </summary>
    public class PdfTextMarkupAnnotationWidget : PdfStyledAnnotationWidget
    {
        #region Fields

        private PdfCrossTable m_resolver;

        private long[] m_quadpoints;

        private string[] m_color;

        private PdfDictionary m_actualDictionary;

        private float m_value;

        private PdfTextMarkupAnnotationType m_textMarkupType;

        private PdfRGBColor m_textMarkupColor;
        #endregion

        #region Properties
        /// <summary>
        /// Set or Get the type of text markup annotation
        /// </summary>
        public PdfTextMarkupAnnotationType TextMarkupAnnotationType
        {
            get
            {
                return GetTextMarkupType();
            }
            set
            {
                m_textMarkupType = value;
                this.Dictionary.SetNameValue("Subtype", m_textMarkupType.ToString());
            }
        }
        /// <summary>
        /// Set or Get the color of text markup annotation
        /// </summary>
        public PdfRGBColor TextMarkupColor
        {
            get
            {
                return GetTextMarkupColor();
            }
            set
            {
                PdfArray color = new PdfArray();
                m_textMarkupColor = value;
                color.Insert(0, new PdfNumber(m_textMarkupColor.RedByte / 255f));
                color.Insert(1, new PdfNumber(m_textMarkupColor.GreenByte / 255f));
                color.Insert(2, new PdfNumber(m_textMarkupColor.BlueByte / 255f));
                this.Dictionary.PutEntry("C", color);
            }
        }
        #endregion

        #region Constructors and Destructors

        internal PdfTextMarkupAnnotationWidget(PdfDictionary dictionary, PdfCrossTable resolver, RectangleF bounds)
            : base(dictionary, resolver)
        {
            m_actualDictionary = dictionary;
            m_resolver = resolver;
        }

        #endregion

        #region Methods
#if LANVODEX_015_UNNAMED_COPIES // SetTitleText: called by no file; the file specification it builds from the text (PdfFileSpec(string)) is held nowhere
        /// <summary>
        /// Used to set the content of the popup which will show up once clicked on the text markup annotation
        /// </summary>
        public void SetTitleText(string text)
        {
            if (text != null)
            {
                if (text == string.Empty) throw new ArgumentException("text");
                if (Text != text)
                {
                    new PdfFileSpec(text);
                    Dictionary.SetText("Contents", text);
                    this.Changed = true;
                }
            }
            else
            {
                throw new ArgumentNullException("text");
            }
        }
#endif

        private PdfTextMarkupAnnotationType GetTextMarkupType()
        {
            PdfName type;
            string suntype;
            type = this.Dictionary.GetValue("Subtype") as PdfName;
            suntype = type.Encoded.ToString();
            return GetTextMarkupType(suntype);
            }

        private PdfTextMarkupAnnotationType GetTextMarkupType(string subType)
        {
            PdfTextMarkupAnnotationType textMarkupType;
            switch (subType)
            {
                case "Squiggly":
                    {
                        textMarkupType = PdfTextMarkupAnnotationType.Squiggly;
                        break;
                    }
                case "StrikeOut":
                    {
                        textMarkupType = PdfTextMarkupAnnotationType.StrikeOut;
                        break;
                    }
                case "Underline":
                    {
                        textMarkupType = PdfTextMarkupAnnotationType.Underline;
                        break;
                    }
                case "Highlight":
                default:
                    {
                        textMarkupType = PdfTextMarkupAnnotationType.Highlight;
                        break;
                    }
            }
            return textMarkupType;
        }
        private PdfRGBColor GetTextMarkupColor()
        {
            PdfColorSpace colorSpace = PdfColorSpace.RGB;
            PdfRGBColor color = PdfRGBColor.Empty;
            PdfArray color2 = null;
            if (!Dictionary.ContainsName("C"))
            {
                color2 = color.ConvertToColorSpace(colorSpace);
            }
            else
            {
                color2 = this.Dictionary.GetValue("C") as PdfArray;
            }
            float R = (color2.GetItem(0) as PdfNumber).FloatValue();
            float G = (color2.GetItem(1) as PdfNumber).FloatValue();
            float B = (color2.GetItem(2) as PdfNumber).FloatValue();
            color = new PdfRGBColor(R, G, B);
            return color;
        }
        #endregion
    }
}

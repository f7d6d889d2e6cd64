using System;

namespace LanvoDex.ColorSpace
{
    /// <summary>
    /// A pdf color witch contains additional pdf dictionary infomation. 
    /// </summary>
    public abstract class PdfComplexColor
    {
        protected PdfColorSpaces m_colorspace;

        /// <summary>
        /// Gets the color space.
        /// </summary>
        public PdfColorSpaces ColorSpace
        {
            get
            {
                return m_colorspace;
            }
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="ColorSpace.PdfComplexColor"/> class.
        /// </summary>
        public PdfComplexColor(PdfColorSpaces colorspace)
        {
            m_colorspace = colorspace;
        }



    }

    /// <summary>
    /// A class to represents a calRBG color
    /// </summary>
    public class PdfCalRGBColor : PdfComplexColor
    {
        private double red;
        private double green;
        private double blue;

        /// <summary>
        /// Gets or sets the red component. It vlaue must between 0 and 1.0
        /// </summary>
        /// <value>The red.</value>
        /// <exception cref="System.ArgumentOutOfRangeException"> if value less than 0.0 or more than 1.0.</exception>
        public double Red
        {
            get
            {
                return red;
            }
            set
            {

                if (value > 1.0 || value < 0.0)
                {
                    throw new ArgumentOutOfRangeException("value", "value must between 0.0 and 1.0");
                }
                else
                {
                    red = value;
                }
            }
        }

        /// <summary>
        /// Gets or sets the green component. It vlaue must between 0 and 1.0
        /// </summary>
        /// <value>The green.</value>
        /// <exception cref="System.ArgumentOutOfRangeException"> if value less than 0.0 or more than 1.0.</exception>
        public double Green
        {
            get
            {
                return green;
            }
            set
            {
                if (value > 1.0 || value < 0.0)
                {
                    throw new ArgumentOutOfRangeException("value", "value must between 0.0 and 1.0");
                }
                else
                {
                    green = value;
                }
            }
        }

        /// <summary>
        /// Gets or sets the blue component. It vlaue must between 0 and 1.0
        /// </summary>
        /// <value>The blue.</value>
        /// <exception cref="System.ArgumentOutOfRangeException"> if value less than 0.0 or more than 1.0.</exception>
        public double Blue
        {
            get
            {
                return blue;
            }
            set
            {
                if (value > 1.0 || value < 0.0)
                {
                    throw new ArgumentOutOfRangeException("value", "value must between 0.0 and 1.0");
                }
                else
                {
                    blue = value;
                }
            }
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="ColorSpace.PdfCalRGBColor"/> class.
        /// </summary>
        public PdfCalRGBColor(PdfColorSpaces colorspace) : base(colorspace) { }

    }

    /// <summary>
    /// a class to represnet a lab color
    /// </summary>
    public class PdfLabColor : PdfComplexColor
    {
        private double a;
        private double b;
        private double l;

        /// <summary>
        /// Gets or sets the lightness. value must between 0.0 and 100.0
        /// </summary>
        /// <value>The L.</value>
        /// <exception cref="System.ArgumentOutOfRangeException"> if value less than 0.0 or more than 100.0.</exception>
        public double Lightness
        {
            get
            {
                return l;
            }
            set
            {
                if (value > 100.0 || value < 0.0)
                {
                    throw new ArgumentOutOfRangeException("value", "value must between 0.0 and 100.0");
                }
                else
                {
                    l = value;

                }
            }
        }

        /// <summary>
        /// Gets the a. value must between the component range value.if the the colorspace don't have
        /// range dictionary set this value belong to -100.0 to 100.0
        /// </summary>
        /// <value>The A.</value>
        /// <exception cref="System.ArgumentOutOfRangeException"> if value isn't between the component range</exception>
        public double AxisA
        {
            set
            {
                PdfLabColorSpace colorspace = ColorSpace as PdfLabColorSpace;
                if (colorspace.Range != null)
                {
                    if (value < colorspace.Range[0] || value > colorspace.Range[1])
                    {
                        throw new ArgumentOutOfRangeException("value", "value must between the range value ");

                    }
                    else
                    {
                        a = value;
                    }
                }
                else
                {
                    a = value;
                }
            }
            get
            {
                return a;
            }
        }


        /// <summary>
        /// Gets the a. value must between the component range value.if the the colorspace don't have
        /// range dictionary set this value belong to -100.0 to 100.0
        /// </summary>
        /// <value>The B.</value>
        /// <exception cref="System.ArgumentOutOfRangeException"> if value isn't between the component range</exception>
        public double AxisB
        {
            set
            {
                PdfLabColorSpace colorspace = ColorSpace as PdfLabColorSpace;
                if (colorspace.Range != null)
                {
                    if (value < colorspace.Range[2] || value > colorspace.Range[3])
                    {
                        throw new ArgumentOutOfRangeException("value", "value must between the range value ");

                    }
                    else
                    {
                        b = value;
                    }
                }
                else
                {
                    b = value;
                }
            }
            get
            {
                return b;
            }
        }


        /// <summary>
        /// Initializes a new instance of the <see cref="ColorSpace.PdfLabColor"/> class.
        /// </summary>
        public PdfLabColor(PdfColorSpaces colorspace) : base(colorspace) { }

    }


    /// <summary>
    /// A class to Represents a calGray color.
    /// </summary>
    public class PdfCalGrayColor : PdfComplexColor
    {
        private double gray;

        /// <summary>
        /// Gets or sets the gray value must between 0 1.0
        /// </summary>
        /// <value>The gray.</value>
        public double Gray
        {
            get
            {
                return gray;
            }
            set
            {
                if (value > 1.0 || value < 0.0)
                {
                    throw new ArgumentOutOfRangeException("value", "value must between 0.0 and 1.0");
                }
                else
                {
                    gray = value;
                }
            }
        }
        public PdfCalGrayColor(PdfColorSpaces colorspace) : base(colorspace) { }
    }
}

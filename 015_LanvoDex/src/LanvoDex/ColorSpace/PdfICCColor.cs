using System;
using System.Text;

namespace LanvoDex.ColorSpace
{
    /// <summary>
    /// Represents the ICC colorspace(having default ICCParser as ICCBasedParser).
    /// </summary>
    public class PdfICCColor : PdfComplexColor
    {
        #region Members
        /// <summary>
        /// The color value string(hexa).
        /// </summary>
        string m_colorValue;
        /// <summary>
        /// A float value for the color 
        /// </summary>
        float m_drawColor;
        /// <summary>
        /// A int value  that maintains the current color  component index.
        /// </summary>
        int m_componentIndex;
        /// <summary>
        /// An double array list to fill the color among the color components that defines the color in the given colorspace.
        /// </summary>
        double[] m_colorComponent;
        /// <summary>
        /// An instance which references the parent ICC color space.
        /// </summary>
        PdfICCColorSpace m_colorspaces;
        #endregion

        #region Constructor
        /// <summary>
        ///It initializes the constructor with the given colorspace.
        /// </summary>
        /// <param name="colorspace">A instance reference variable for the colorspace in which the constructor is to be initialized.</param>
        public PdfICCColor(PdfColorSpaces colorspace)
            : base(colorspace)
        {
            m_colorspaces = colorspace as PdfICCColorSpace;
        }
        #endregion

        #region Properties

        /// <summary>
        /// An double array list to fill the color among the color components that defines the color in the given colorspace.
        /// </summary>
        public double[] ColorComponents
        {
            get
            {
                return m_colorComponent;
            }
            set
            {
                PdfICCColorSpace colorSpace;
                if (value == null)
                    throw new System.ArgumentNullException(SR.GetString(SR.ICCColorComponentCantBeNull), SR.GetString(SR.ICCColorComponents));
                colorSpace = this.ColorSpace as PdfICCColorSpace;
                if (value.Length != colorSpace.ColorComponents)
                    throw new System.ArgumentOutOfRangeException(SR.GetString(SR.ICCColorComponentMisMatch), SR.GetString(SR.ICCColorComponents));
                m_colorComponent = value;
            }
        }
        /// <summary>
        /// An instance which references the parent ICC color space.
        /// </summary>
        internal PdfICCColorSpace ColorSpaces
        {
            get
            {
                return m_colorspaces;
            }
        }

       
        #endregion
    }
}

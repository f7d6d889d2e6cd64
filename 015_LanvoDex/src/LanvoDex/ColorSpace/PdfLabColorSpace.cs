using System;
using System.Text;
using LanvoDex.Xmp;
using LanvoDex.Actions;

namespace LanvoDex.ColorSpace
{
    /// <summary>
    /// Represents the LAB colorspace.
    /// </summary>
    public class PdfLabColorSpace : PdfColorSpaces,IProvider2
    {
        #region Members
       
        /// <summary>
        ///  Array of three numbers [ XA YA ZA ] specifying the tristimulus value,
        /// in the CIE 1931 XYZ space.
        /// </summary>
        double[] m_blackPoint;
        /// <summary>
        ///  Array byte string Represents the spot colors.
        /// </summary>
        byte[] m_iccbytestring;
        /// <summary>
        /// Array of doubles for the range.
        /// </summary>
        double[] m_Range;
        #endregion

        #region Default calibration values.
        /// <summary>
        /// Reference white.
        /// </summary>
        double[] m_whitePoint = new double[] { 0.9505, 1.0000, 1.0890 };
        #endregion

        #region Constructors
        /// <summary>
        /// Initializes a new instance of the colorspace.
        /// </summary>
        public PdfLabColorSpace()
        {
           CreateColorSpaceObject();
        }

        #endregion
        #region Properties
        /// <summary>
        /// Array of three numbers [ XA YA ZA ] specifying the tristimulus value,
        /// in the CIE 1931 XYZ space.
        /// </summary>
        /// <value>The black point.</value>
        public double[] BlackPoint
        {
            get
            {
                return m_blackPoint;
            }
            set
            {
                if (value != null && value.Length != 3)
                    throw new System.ArgumentOutOfRangeException(SR.GetString(SR.CalibarationBlackPoint), SR.GetString(SR.CalibarationBlackPoint));
                m_blackPoint = value;

                CreateColorSpaceObject();
            }
        }

        /// <summary>
        /// Gets or sets the range.
        /// </summary>
        /// <value> An Array of four numbers [ amin amax bmin bmax ] specifying the range of
        /// valid values for the a* and b$ components of the colors in the color space.</value>
        public double[] Range
        {
            get
            {
                return m_Range;
            }
            set
            {
                if (value != null && value.Length != 4)
                    throw new ArgumentOutOfRangeException(SR.GetString(SR.CalibarationRange), SR.GetString(SR.CalibarationRange));
                m_Range = value;
                
                CreateColorSpaceObject();
            }
        }

        /// <summary>
        /// Array of three numbers [ XA YA ZA ] specifying the tristimulus value,
        /// in the CIE 1931 XYZ space.
        /// </summary>
        public double[] WhitePoint
        {
            get
            {
                return m_whitePoint; 
            }
            set
            {
                if (value == null)
                    throw new ArgumentNullException(SR.GetString(SR.CalibarationWhitePoint), SR.GetString(SR.CalibarationWhitePoint));
                else if (value.Length != 3)
                    throw new ArgumentOutOfRangeException(SR.GetString(SR.CalibarationWhitePoint), SR.GetString(SR.CalibarationWhitePoint));
              
                m_whitePoint = value;
                
                CreateColorSpaceObject();
            }
        }

        #endregion

        #region Helper Methods
        /// <summary>
        /// Retrieves the cached colorspace object or creates a new one.
        /// </summary>
        private void CreateColorSpaceObject()
        {
            lock (s_syncObject)
            {
                IStackable colorSpace = PdfNewDocument.Cache.GetArrayWrapper(this);
                IEnabledState colorSpaceObject = null;
                if (colorSpace != null)
                {
                    colorSpaceObject = colorSpace.Primitive();
                }
                else
                {
                    colorSpaceObject = CreateColorSpaceParameters();
                }
                ((IStackable)this).Primitive(colorSpaceObject);
            }
        }

        /// <summary>
        /// Construct the Colorspace object.
        /// </summary>
        /// <returns>PdfArray2.</returns>
        private PdfArray2 CreateColorSpaceParameters()
        {
            PdfArray2 labColorspace = new PdfArray2();
            PdfName lab = new PdfName(SR.GetString(SR.LabColorSpace));
            labColorspace.Add(lab);
            PdfObjectDictionary labColorDictionary = new PdfObjectDictionary();
            labColorDictionary.PutEntry(SR.GetString(SR.CalibarationWhitePoint), new PdfArray2(m_whitePoint));
            if (m_blackPoint != null)
                labColorDictionary.PutEntry(SR.GetString(SR.CalibarationCalBlackPoint), new PdfArray2(m_blackPoint));
            if (m_Range != null)
                labColorDictionary.PutEntry(SR.GetString(SR.CalibarationRange), new PdfArray2(m_Range));
            labColorspace.Add(labColorDictionary);
            
            return labColorspace;
        }

     
        #endregion
    }
}

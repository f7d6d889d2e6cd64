using System;
using System.Text;
using LanvoDex.Xmp;
using LanvoDex.Actions;

namespace LanvoDex.ColorSpace
{
    /// <summary>
    /// Represents the calibarated Grayscale colorspace.
    /// </summary>
    public  class PdfCalGrayColorSpace : PdfColorSpaces,IProvider2
    {
        #region Members
        /// <summary>
         /// Array Represents the reference colorspace refernce.
         /// </summary>
        bool[] m_refcs;
        /// <summary>
        /// Array Represents the colorspace byte string. 
        /// </summary>
        byte[] m_iccbytestring;
        /// <summary>
        /// Array of three numbers [ XA YA ZA ] specifying the tristimulus value,
        /// in the CIE 1931 XYZ space.
        /// </summary>
         double[] m_blackPoint;
        /// <summary>
         /// Floating Point value Represents the Gamma(alpha number) of ColorSpace.
        /// </summary>
         double m_gamma = 1f;

        #endregion

        #region Default calibration values.
        /// <summary>
        /// Reference white.
        /// </summary>
        double[] m_whitePoint = new double[]{0.9505, 1.0000, 1.0890};
        #endregion

        #region Constructors
        /// <summary>
        /// Initializes a new instance of the colorspace.
        /// </summary>
        public PdfCalGrayColorSpace()
        {
            CreateColorSpaceObject();
        }

        #endregion

        #region Properties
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


        public double Gamma
        {
            get
            {
                return m_gamma;
            }
            set
            {
                m_gamma = value;

                CreateColorSpaceObject();
            }
        }

     
        public double[] WhitePoint
        {
            get
            {
                return m_whitePoint;
            }
            set
            {
                if (value == null)
                    throw new System.ArgumentNullException(SR.GetString(SR.CalibarationWhitePoint), SR.GetString(SR.CalibarationWhitePoint));
                if (value.Length != 3)
                    throw new System.ArgumentOutOfRangeException(SR.GetString(SR.CalibarationWhitePoint), SR.GetString(SR.CalibarationWhitePoint));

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
            PdfArray2 calibaratedGrayColorSpace = new PdfArray2();
            PdfName calGray = new PdfName(SR.GetString(SR.CalGray));
            calibaratedGrayColorSpace.Add(calGray);
            PdfObjectDictionary calGrayDict = new PdfObjectDictionary();
            calGrayDict.PutEntry(SR.GetString(SR.CalibarationWhitePoint), new PdfArray2(m_whitePoint));
            calGrayDict.PutEntry(SR.GetString(SR.CalibarationGamma), new PdfNumber(m_gamma));
            if(m_blackPoint != null)
                calGrayDict.PutEntry(SR.GetString(SR.CalibarationCalBlackPoint), new PdfArray2(m_blackPoint));
            calibaratedGrayColorSpace.Add(calGrayDict);

            return calibaratedGrayColorSpace;
        }
        #endregion

    }
}

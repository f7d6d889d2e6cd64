using System;
using System.Text;
using LanvoDex.Xmp;
using LanvoDex.Actions;

namespace LanvoDex.ColorSpace
{
    /// <summary>
    /// Represents the calibararted RGB colorspace.
    /// </summary>
    public  class PdfCalRGBColorSpace : PdfColorSpaces,IPdfWrapper
    {
        #region Members

        /// <summary>
        ///  Array of three numbers [ XA YA ZA ] specifying the tristimulus value,
        /// in the CIE 1931 XYZ space.
        /// </summary>
        double[] m_blackPoint;
        /// <summary>
        /// Indicates Black Point is set or not
        /// </summary>
         bool m_isblackPointSetted = false;

        /// <summary>
         /// Array of three numbers [ XG YG ZG ] specifying the diagonal matrix the encoded rgb values to CIEXYZ values.
        /// </summary>
         double[] m_gamma;

         /// <summary>
         /// Matrix of 9 numbers specifying the linear interpretation the decodeds A, B, and C components.
         /// </summary>
         double[] m_matrix;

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
       public PdfCalRGBColorSpace()
       {
            CreateColorSpaceObject();
       }

        #endregion

        #region Properties
        /// <summary>
       ///Array of three numbers [ XA YA ZA ] specifying the tristimulus value,
       /// in the CIE 1931 XYZ space.
        /// </summary>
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
        ///   Array of three numbers [ XG YG ZG ] specifying the diagonal matrix
        ///   the encoded gamma values to CIEXYZ values.
        /// </summary>
       public double[] Gamma
       {
           get
           {
               return m_gamma;
           }
           set
           {
               if (value != null && value.Length != 3)
                   throw new System.ArgumentOutOfRangeException(SR.GetString(SR.CalibarationGamma), SR.GetString(SR.CalibarationGamma));
               m_gamma = value;

               CreateColorSpaceObject();
           }
       }


        /// <summary>
        /// Matrix of 9 numbers specifying the linear interpretation the decodes A, B, and C components.
        /// </summary>
       public double[] Matrix
       {
           get
           {
               return m_matrix;
           }
           set
           {
               if (value != null && value.Length != 9)
                   throw new System.ArgumentOutOfRangeException(SR.GetString(SR.CalibarationMatrix), SR.GetString(SR.CalibarationMatrix));
               m_matrix = value;

               CreateColorSpaceObject();
           }
       }



        /// <summary>
        ///  Array of three numbers [ XW YW ZW ] specifying the white point tristimulus value,
        /// in the CIE1931 XYZ space.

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
                  IPdfCache colorSpace = PdfNewDocument.Cache.Search(this);
                  IEnabledState colorSpaceObject = null;
                  if (colorSpace != null)
                  {
                      colorSpaceObject = colorSpace.GetInternals();
                  }
                  else
                  {
                      colorSpaceObject = CreateColorSpaceParameters();
                  }
                  ((IPdfCache)this).SetInternals(colorSpaceObject);
              }
          }

        /// <summary>
        /// Construct the Colorspace object.
        /// </summary>
        /// <returns>PdfArray2.</returns>
          private PdfArray2 CreateColorSpaceParameters()
          {
              PdfArray2 calibaratedRGBColorspace = new PdfArray2();
              PdfName calColor = new PdfName(SR.GetString(SR.CalRGB));
              calibaratedRGBColorspace.Add(calColor);

              PdfObjectDictionary calRGBColorDictionary = new PdfObjectDictionary();
              calRGBColorDictionary.PutEntry(SR.GetString(SR.CalibarationWhitePoint), new PdfArray2(m_whitePoint));
              if (m_gamma != null)
                  calRGBColorDictionary.PutEntry(SR.GetString(SR.CalibarationGamma), new PdfArray2(m_gamma));
              if (m_blackPoint != null)
                  calRGBColorDictionary.PutEntry(SR.GetString(SR.CalibarationCalBlackPoint), new PdfArray2(m_blackPoint));
              if (m_matrix != null)
                  calRGBColorDictionary.PutEntry(SR.GetString(SR.CalibarationMatrix), new PdfArray2(m_matrix));
              calibaratedRGBColorspace.Add(calRGBColorDictionary);

              return calibaratedRGBColorspace;
          }
        #endregion
    }
}

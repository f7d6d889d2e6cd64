using System;
using LanvoDex.Native;
using LanvoDex.Actions;

namespace LanvoDex.ColorSpace
{
    /// <summary>
    /// Represents a representation of a three-dimentional color space, such as RGB, 
    /// representation of the the non-linear properties of human color vision.
    /// </summary>
    public class PdfLabColorSpace : PdfColorSpaces, IPdfWrapper
    {
        // Array of 3 numbers specifying the tristimulus value, in the CIE 1931 XYZ space, 
        // of the diffuse white point. The numbers WhitePoint[0] and WhitePoint[2] must be 
        // positive, and WhitePoint[1] must be equal to 1.0.
        private double[] whitePoint = { 0.9505, 1.0, 1.0890 };

        /// <summary>
        ///  Gets or sets WhitePoint.
        /// </summary>
        public double[] WhitePoint
        {
            get
            {
                return whitePoint;
            }
            set
            {
                if (value == null)
                {
                    throw new ArgumentNullException(PdfNamedAction.DecryptString("", 10),
                        PdfNamedAction.DecryptString("", 10));
                }

                if (value.Length != 3)
                {
                    throw new ArgumentOutOfRangeException(PdfNamedAction.DecryptString("", 10),
                        PdfNamedAction.DecryptString("", 10));
                }
                whitePoint = value;
                this.UpdateColorSpace();
            }
        }

        // Array of 3 numbers specifying the tristimulus value, in the CIE 1931 XYZ space, 
        //of the diffuse white point. The numbers BlackPoint[0] and BlackPoint[2] must be 
        // positive, and WhitePoint[1] must be equal to 1.0.
        private double[] blackPoint;

        /// <summary>
        /// Array of 3 numbers specifying the BlackPoint.
        /// </summary> 
        public double[] BlackPoint
        {
            get
            {
                return blackPoint;
            }
            set
            {
                if (value != null)
                {
                    if (value.Length != 3)
                    {
                        throw new ArgumentOutOfRangeException(PdfNamedAction.DecryptString("", 5),
                            PdfNamedAction.DecryptString("", 5));
                    }
                }

                blackPoint = value;
                this.UpdateColorSpace();
            }
        }

        // Array of 4 numbers [a min a max b min b max] specifying the range of 
        // valid values for the a* and b* components of the color space.
        private double[] range;
        /// <summary>
        /// Array of 4 numbers [a min a max b min b max] specifying the range of 
        /// valid values for the a* and b* components of the color space.
        /// </summary>
        public double[] Range
        {
            get
            {
                return range;
            }
            set
            {
                if (value != null)
                {
                    if (value.Length != 4)
                    {
                        throw new ArgumentOutOfRangeException(PdfNamedAction.DecryptString("", 18),
                            PdfNamedAction.DecryptString("", 18));
                    }
                }

                range = value;
                this.UpdateColorSpace();
            }
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="PdfLabColorSpace"/> class.
        /// </summary>
        public PdfLabColorSpace()
            : base()
        {
            UpdateColorSpace();
        }


        private void UpdateColorSpace()
        {
            object cacheSync = PdfColorSpaces.s_syncObject;
            IPdfCache cache;
            IPdfPrimitive cachedItem;
            lock (cacheSync)
            {
                cache = PdfNewDocument.Cache.Search(this);
                if (cache == null)
                {
                    cachedItem = CreateInternals();
                }
                else
                {
                    cachedItem = cache.GetInternals();
                }
                ((IPdfCache)this).SetInternals(cachedItem);
            }
        }
        private PdfBoxArray CreateInternals()
        {
            PdfBoxArray array = new PdfBoxArray();
            array.Add(new PdfName(PdfNamedAction.DecryptString("", 5)));

            PdfDictionaryObject dict = new PdfDictionaryObject();
            dict.SetProperty(PdfNamedAction.DecryptString("", 5), new PdfBoxArray(whitePoint));

            if (BlackPoint != null)
            {
                dict.SetProperty("BlackPoint", new PdfBoxArray(BlackPoint));
            }

            if (Range != null)
            {
                dict.SetProperty("Range", new PdfBoxArray(Range));
            }

            array.Add(dict);
            return array;
        }
    }
}

using System;

using LanvoDex.Native;
using LanvoDex.Actions;


namespace LanvoDex.ColorSpace
{
	/// <summary>
	///	 Represents gray color space that is gamma corrected and transformed 
	///  into a device-independent colour space. 
	/// </summary>
	public class PdfCalGrayColorSpace : PdfColorSpaces, IPdfWrapper
	{
		// Array of 3 numbers specifying the tristimulus value, in the CIE 1931 XYZ space, 
		// of the diffuse white point. The numbers WhitePoint[0] and WhitePoint[2] must be 
		// positive, and WhitePoint[1] must be equal to 1.0.
		private double[] whitePoint = { 0.9505, 1.0, 1.089 };
        private double[] blackPoint;

		/// <summary>
		/// Array of 3 numbers specifying the WhitePoint.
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
					throw new ArgumentNullException(PdfNamedAction.DecryptString("", 4),
						PdfNamedAction.DecryptString("", 4));
				}
				if (value.Length != 3)
				{
					throw new ArgumentOutOfRangeException(PdfNamedAction.DecryptString("", 4),
						PdfNamedAction.DecryptString("", 4));
				}

				whitePoint = value;
				this.UpdateColorSpace();
			}
		}

		// Array of 3 numbers specifying the tristimulus value, in the CIE 1931 XYZ space, 
		//of the diffuse white point. The numbers BlackPoint[0] and BlackPoint[2] must be 
		// positive, and WhitePoint[1] must be equal to 1.0.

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
						throw new ArgumentOutOfRangeException(PdfNamedAction.DecryptString("", 15),
							PdfNamedAction.DecryptString("", 15));
					}
				}
				blackPoint = value;
				this.UpdateColorSpace();
			}
		}

		/// <summary>
		/// Gamma value for the gray (A) component. Default value: 1.0.
		/// </summary>
		private double gamma = 1.0f;

		/// <summary>
		/// Gets or sets the Gamma correction.
		/// </summary>
        public double Gamma
        {
            get
            {
                return gamma;
            }
            set
            {
                gamma = value;
                UpdateColorSpace();
            }
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="PdfCalGrayColorSpace"/> class.
        /// </summary>
        public PdfCalGrayColorSpace()
            : base()
        {
            UpdateColorSpace();
        }

        private void UpdateColorSpace()
        {
            IPdfCache cache;


            IPdfPrimitive cachedItem;
            object syncMonitor = PdfColorSpaces.s_syncObject;

            lock (syncMonitor)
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
            array.Add(new PdfName(PdfNamedAction.DecryptString("", 13)));

            PdfDictionaryObject dict = new PdfDictionaryObject();
            dict.SetProperty(PdfNamedAction.DecryptString("", 13), new PdfBoxArray(whitePoint));
            dict.SetProperty("Gamma", new PdfNumber(gamma));

            if (BlackPoint != null)
            {
                dict.SetProperty("BlackPoint", new PdfBoxArray(BlackPoint));
            }

            array.Add(dict);
            return array;
        }
	}
}

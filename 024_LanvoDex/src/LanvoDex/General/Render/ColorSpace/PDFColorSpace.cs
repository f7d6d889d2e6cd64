/*
 * Turns PDF color space descriptions (names, arrays, indirect references, or names looked up in a
 * ColorSpace resource entry) into PDFColorSpace objects. GetColorSpace hands out three shared
 * device instances for gray, RGB and CMYK, which the static constructor builds once. Create first
 * handles device names, then resolves other names through the resources. It reads the family name
 * from element 0 of the resulting array and builds calibrated, Lab, alternate or indexed spaces,
 * calling itself again for base and alternate spaces. The base class converts only gray and RGB
 * components, choosing by its ColorSpace kind.
 */
using System;

using LanvoDex.General.Render.Function;
using LanvoDex.General.Render.ViewLayer;
using LanvoDex.General.Render.ViewLayer.IndependentLayer;
using LanvoDex.Wrapper;


namespace LanvoDex.General.Render.ColorSpace
{
    public class PDFColorSpace : IColorSpace
	{
		/// <summary>
		/// The shared device instances are returned by reference, so every caller asking for the
		/// same device space gets the same object.
		/// </summary>
		private static  PDFColorSpace rgbSpace;
		public const string COLORSPACE_GRAY = "DeviceGray";
		private static  PDFColorSpace graySpace;
		public const string COLORSPACE_RGB = "DeviceRGB";
		public const string COLORSPACE_CMYK = "DeviceCMYK";
		public const string COLORSPACE_PATTERN = "Pattern";
		private static  PDFColorSpace cmykSpace;

		/// <summary>
		/// This is the value the ColorSpace property reports; the parameterless constructor leaves
		/// it at the enum's default.
		/// </summary>
		internal  ColorSpaceType SpaceKind;
		protected internal  PDFColorSpace()
		{ 
		}

		protected internal  PDFColorSpace(ColorSpaceType cs)
        {
            this.SpaceKind = cs;
        }

		/// <summary>
		/// Matches the four constants exactly and case-sensitively. For example "DeviceRGB" returns
		/// rgbSpace, "Pattern" returns null, and any other string throws ArgumentException.
		/// </summary>
		public static  PDFColorSpace GetColorSpace(string name)
		{
			
			

			if (name == COLORSPACE_GRAY)
				return PDFColorSpace.graySpace;

			if (name == COLORSPACE_RGB)
				return PDFColorSpace.rgbSpace;

			if (name == COLORSPACE_CMYK)
				return PDFColorSpace.cmykSpace;

			if (name == COLORSPACE_PATTERN)				
				return null;

			throw new ArgumentException("Illegal colorspace " + name);
		}
		
		/// <summary>
		/// Passes no resource dictionaries, so a non-device name can only be resolved through the
		/// ColorSpace entry of pdfObjectUtil.
		/// </summary>
		internal static  PDFColorSpace Create(IStatusHolder colorSpace, PdfDictionary pdfObjectUtil)
		{			
			return PDFColorSpace.Create(colorSpace, pdfObjectUtil, null, null);			
		}

		
		internal static  PDFColorSpace Create(IStatusHolder colorSpace, PdfDictionary pdfObjectUtil, ResourceDictionary2 resources, ResourceDictionary2 formResources) 
		{
			// The ColorSpace entry of pdfObjectUtil takes priority; resources is consulted only
			// when that lookup yields null.
			IStatusHolder csResource = null;
			if (pdfObjectUtil != null)
				csResource = pdfObjectUtil.GetValue(HowtoConstructFont.PDFNAME_COLORSPACE);

			if (csResource == null && resources != null)
				csResource = (IStatusHolder)resources.GetItem(HowtoConstructFont.PDFNAME_COLORSPACE);

			String s = null;
			// Device names, their abbreviations and calibrated CMYK return shared instances at
			// once; any other name is looked up in the ColorSpace resource entry.
			if (colorSpace is PdfName)
			{
				s = ((PdfName)colorSpace).EncodedValue();

				if (s.Equals(COLORSPACE_DEVICEGRAY) || s.Equals(HowtoConstructFont.PDFNAME_G)) 
					return GetColorSpace(COLORSPACE_GRAY); 
				if (s.Equals(COLORSPACE_DEVICERGB) || s.Equals(HowtoConstructFont.PDFNAME_RGB)) 
					return GetColorSpace(COLORSPACE_RGB); 
				if (s.Equals(COLORSPACE_DEVICECMYK) || s.Equals(HowtoConstructFont.PDFNAME_CMYK)) 
					return GetColorSpace(COLORSPACE_CMYK); 
				if (s.Equals(COLORSPACE_CALCMYK)) 
					return GetColorSpace(COLORSPACE_CMYK); 

				if (csResource != null)
				{
					// If the entry is an array, or a reference to one, it replaces the name
					// directly; otherwise the entry is treated as a dictionary keyed by the name.
					PdfReference reference = csResource as PdfReference;
					if (reference != null && reference.ResolvedObject is PdfArray)
					{
						colorSpace = reference.ResolvedObject as PdfArray;
					}
					else if (csResource is PdfArray)
					{
						colorSpace = csResource as PdfArray;
					}
					else
					{
						bool found = false;
						if (formResources != null && formResources.ContainsKey(HowtoConstructFont.PDFNAME_COLORSPACE))
						{
							PdfDictionary formColorSpaces = resources.GetItem(HowtoConstructFont.PDFNAME_COLORSPACE) as PdfDictionary;
							if (formColorSpaces != null && formColorSpaces.HasName(s))
							{
								found = true;
								colorSpace = PdfResolver.Resolve(resources.GetItem(HowtoConstructFont.PDFNAME_COLORSPACE) as IStatusHolder, s);
							}
						}
						// Used when form resources are absent or have no matching key.
						if (!found)
							colorSpace = PdfResolver.Resolve(csResource, s);
					}
				}
			}

			// Reached when the input was null or the name lookup found nothing.
			if (colorSpace == null)
				return null;

			PDFColorSpace cs = null; 

			// Dereferences once; the check below covers a reference that points to a further
			// reference.
			if (colorSpace is PdfReference)
				colorSpace = ((PdfReference)colorSpace).ResolvedObject;

		    PdfArray pdfColorSpace;

		    if (colorSpace is PdfReference)
		    {
			    pdfColorSpace = ((PdfReference)colorSpace).ResolvedObject as PdfArray;
		    }
		    else
		    {
			    pdfColorSpace = colorSpace as PdfArray;				
		    }

			// For an array, the family is the name at element 0, so [/CalRGB <<...>>] gives
			// "CalRGB" and its parameters come from element 1.
			s = "";
			if (pdfColorSpace != null)
			{
				s = (pdfColorSpace.GetItem(0) as PdfName).EncodedValue();
			}
			else
			{
				if (colorSpace is PdfName)
					s = ((PdfName)colorSpace).EncodedValue();

				if (s.Equals(COLORSPACE_DEVICEGRAY) || s.Equals(HowtoConstructFont.PDFNAME_G)) 
					return GetColorSpace(COLORSPACE_GRAY); 
				if (s.Equals(COLORSPACE_DEVICERGB) || s.Equals(HowtoConstructFont.PDFNAME_RGB)) 
					return GetColorSpace(COLORSPACE_RGB); 
				if (s.Equals(COLORSPACE_DEVICECMYK) || s.Equals(HowtoConstructFont.PDFNAME_CMYK)) 
					return GetColorSpace(COLORSPACE_CMYK); 
			}

			if (s.Equals(COLORSPACE_CALCMYK)) 
			{
				return GetColorSpace(COLORSPACE_CMYK); 
			}
			else if (s.Equals(COLORSPACE_CALGRAY)) 
			{
				cs = new CalGrayColor(pdfColorSpace.GetItem(1));
			} 
			else if (s.Equals(COLORSPACE_CALRGB)) 
			{
				cs = new CalRGBColor(pdfColorSpace.GetItem(1));
			} 
			else if (s.Equals(COLORSPACE_LAB)) 
			{
				cs = new LabColor(pdfColorSpace.GetItem(1));
			} 
			else if (s.Equals(COLORSPACE_ICCBASED)) 
			{
				// For ICCBased, the stream dictionary's N entry gives the component count: 1, 3
				// and 4 map to the device spaces. Any other count leaves cs null, so the method
				// returns null.
				IStatusHolder colorSpaceDic;
				if (pdfColorSpace.GetItem(1) is PdfReference)
					colorSpaceDic = ((PdfReference)pdfColorSpace.GetItem(1)).ResolvedObject;
				else
					colorSpaceDic = pdfColorSpace.GetItem(1);
                int n = ((colorSpaceDic as PdfDictionary).GetValue(HowtoConstructFont.PDFNAME_N) as NumericPrimitive).IntValue();
				switch (n)
				{
					case 1:
						return GetColorSpace(COLORSPACE_GRAY);
					case 3:
						return GetColorSpace(COLORSPACE_RGB);
					case 4:
						return GetColorSpace(COLORSPACE_CMYK);
				}											
			}
			else if (s.Equals(COLORSPACE_SEPARATION) || s.Equals(COLORSPACE_DEVICEN)) 
			{
				// Separation and DeviceN keep the alternate space at index 2, built recursively
				// with the same resources, and the tint transform at index 3.
				PDFColorSpace alt = PDFColorSpace.Create(pdfColorSpace.GetItem(2),pdfObjectUtil,resources,formResources); 
				PDFFunction tintFunc = PDFFunction.Create(pdfColorSpace.GetItem(3)); 
			
				cs = new AlternateColorSpace(alt, tintFunc);
			} 
			else if (s.Equals(COLORSPACE_INDEXED) || s.Equals(COLORSPACE_I)) 
			{
				// The layout is [/Indexed base hival lookup]. The lookup must be a stream, given
				// directly or by reference; any other lookup form returns the base space without
				// indexing.
				PDFColorSpace baseCs = PDFColorSpace.Create(pdfColorSpace.GetItem(1), pdfObjectUtil,resources,formResources); 
				int maxIndex = (pdfColorSpace.GetItem(2) as NumericPrimitive).IntValue();
				ContentStream colorTable = null; 
				if (pdfColorSpace.GetItem(3) is PdfReference) 
				{
					colorTable = ((PdfReference)pdfColorSpace.GetItem(3)).ResolvedObject as ContentStream;
				} 
				else if (pdfColorSpace.GetItem(3) is ContentStream) 
				{
					colorTable = pdfColorSpace.GetItem(3) as ContentStream;
				}
				if (colorTable == null)
					return baseCs;
				cs = new IndexedColor(baseCs, maxIndex, colorTable); 
			} 
			else if (s.Equals(COLORSPACE_PATTERN)) 
			{
				// [/Pattern base] returns the underlying base space, while a bare one-element
				// [/Pattern] returns null via GetColorSpace.
				if (pdfColorSpace.GetCount() != 1)
					return PDFColorSpace.Create(pdfColorSpace.GetItem(1), pdfObjectUtil, resources, formResources);
				return GetColorSpace(COLORSPACE_PATTERN); 
			} 
			else 
			{
				throw new Exception(String.Concat(new Object[] { "Unknown colorspace: ", s, " Array is: ", pdfColorSpace.GetItem(1) }));				
			}
			return cs; 
		}

		
		public virtual ColorSpaceType ColorSpace
		{
		    get
		    {
		        return SpaceKind;
		    }
		}


        /// <summary>
        /// Gives 1 for gray, 3 for RGB and 0 for every other kind unless a subclass overrides it.
        /// </summary>
        public virtual int NumComponents
        {
            get
            {
                int cnt = 0;
                ColorSpaceType cs = this.ColorSpace;
                switch (cs)
                {
                    case ColorSpaceType.Gray:
                        cnt = 1;
                        break;
                    case ColorSpaceType.RGB:
                        cnt = 3;
                        break;
                    default:
                        cnt = 0;
                        break;

                }
                return cnt;
            }
        }

		/// <summary>
		/// Gray copies element 0 into all three channels and RGB reads elements 0 to 2; any other
		/// kind yields zeros. The result is in blue, green, red order, so RGB [1, 0, 0.2] becomes
		/// {0.2, 0, 1}.
		/// </summary>
		public virtual float[] ToRGB(float[] colorElement) 
		{			
			float r = 0f, g = 0f, b = 0f;
			ColorSpaceType cst = this.ColorSpace; 
			switch(cst)
			{
				case ColorSpaceType.Gray:
					r = colorElement[0];
					g = colorElement[0];
					b = colorElement[0];
					break;
				case ColorSpaceType.RGB:
					r = colorElement[0];
					g = colorElement[1];
					b = colorElement[2];
					break;
			}
			return new float[]{ b,g,r}; 
		}

		/// <summary>
		/// Builds the shared instances before any static member runs, so GetColorSpace never
		/// returns null for the three device names.
		/// </summary>
		static  PDFColorSpace()
		{
			PDFColorSpace.rgbSpace = new PDFColorSpace(ColorSpaceType.RGB);
			PDFColorSpace.cmykSpace = new CMYKColorSpace();
			PDFColorSpace.graySpace = new PDFColorSpace(ColorSpaceType.Gray);
		}
	}
}

/*
 * Turns PDF colour-space descriptions into PDFColorSpace objects and converts component values
 * into three-float colours. ParseColorSpace accepts a name or an array, which may be reached
 * through the resources entry or an indirect reference. It returns shared instances for the simple
 * families and builds subclasses for the array forms, recursing for base and alternate spaces. The
 * static constructor creates the three shared instances once, and GetColorSpace hands them out.
 * AlternateColorSpace runs an optional tint function before passing the values to the space it
 * wraps.
 */
using System;
using Spire.PdfViewer.Decode.Jpeg2000.Icc;
using Spire.PdfViewer.Function;

namespace Spire.PdfViewer.Colorspace
{

	public class PDFColorSpace
	{

		public const string COLORSPACE_GRAY = "DeviceGray";

		public const string COLORSPACE_RGB = "DeviceRGB";

		public const string COLORSPACE_CMYK = "DeviceCMYK";

		public const string COLORSPACE_PATTERN = "Pattern";

		/// <summary>
		/// These three instances are created once, and every lookup returns the same object, so all
		/// callers share them.
		/// </summary>
		private static PDFColorSpace rgbColorSpace;

		private static PDFColorSpace cmykColorSpace;

		private static PDFColorSpace grayColorSpace;

		/// <summary>
		/// The base ToRGB and NumComponents switch on this value through the virtual ColorSpace
		/// property, so a subclass that overrides ColorSpace changes their behaviour.
		/// </summary>
		internal ColorSpaceType colorSpaceType;

		/// <summary>
		/// Leaves colorSpaceType at the enum's default value.
		/// </summary>
		protected internal PDFColorSpace()
		{
		}

		protected internal PDFColorSpace(ColorSpaceType cs_0)
		{
			this.colorSpaceType = cs_0;
		}

		/// <summary>
		/// Compares the name with four fixed strings in order. The first three return the shared
		/// gray, RGB and CMYK instances, and the fourth returns null instead of an object. A null
		/// name or any other string throws ArgumentException with the name appended to the message.
		/// </summary>
		public static PDFColorSpace GetColorSpace(string name)
		{
			if (name != null)
			{
				if (name.Equals(Spire.PdfViewer.Decode.Jpeg2000.Icc.Lut.LookUpTableFPInterp.b("", 7)))
				{
					return grayColorSpace;
				}
				if (name.Equals(Spire.PdfViewer.Decode.Jpeg2000.Icc.Lut.LookUpTableFPInterp.b("", 7)))
				{
					return rgbColorSpace;
				}
				if (name.Equals(Spire.PdfViewer.Decode.Jpeg2000.Icc.Lut.LookUpTableFPInterp.b("", 7)))
				{
					return cmykColorSpace;
				}
				if (name.Equals(Spire.PdfViewer.Decode.Jpeg2000.Icc.Lut.LookUpTableFPInterp.b("", 7)))
				{
					return null;
				}
			}
			throw new ArgumentException(Spire.PdfViewer.Decode.Jpeg2000.Icc.Lut.LookUpTableFPInterp.b("", 7) + name);
		}

		internal static PDFColorSpace ParseColorSpace(PdfObject what, PdfDictionary resources)
		{
			PdfObject colorSpaces = null;
			if (resources != null)
			{
				// With no resources, colorSpaces stays null and names that match no built-in case
				// are not looked up.
				colorSpaces = resources.Get(Spire.PdfViewer.Decode.Jpeg2000.Icc.Lut.LookUpTableFPInterp.b("", 13));
			}
			string name;
			if (what is PdfName)
			{
				name = ((PdfName)what).GetValue();
				// Each built-in case accepts either of two spellings and maps both to the same
				// shared instance through GetColorSpace.
				if (name.Equals(Spire.PdfViewer.Decode.Jpeg2000.Icc.Lut.LookUpTableFPInterp.b("", 13)) || name.Equals(Spire.PdfViewer.Decode.Jpeg2000.Icc.Lut.LookUpTableFPInterp.b("", 13)))
				{
					return GetColorSpace(Spire.PdfViewer.Decode.Jpeg2000.Icc.Lut.LookUpTableFPInterp.b("", 13));
				}
				if (name.Equals(Spire.PdfViewer.Decode.Jpeg2000.Icc.Lut.LookUpTableFPInterp.b("", 13)) || name.Equals(Spire.PdfViewer.Decode.Jpeg2000.Icc.Lut.LookUpTableFPInterp.b("", 13)))
				{
					return GetColorSpace(Spire.PdfViewer.Decode.Jpeg2000.Icc.Lut.LookUpTableFPInterp.b("", 13));
				}
				if (name.Equals(Spire.PdfViewer.Decode.Jpeg2000.Icc.Lut.LookUpTableFPInterp.b("", 13)) || name.Equals(Spire.PdfViewer.Decode.Jpeg2000.Icc.Lut.LookUpTableFPInterp.b("", 13)))
				{
					return GetColorSpace(Spire.PdfViewer.Decode.Jpeg2000.Icc.Lut.LookUpTableFPInterp.b("", 13));
				}
				if (name.Equals(Spire.PdfViewer.Decode.Jpeg2000.Icc.Lut.LookUpTableFPInterp.b("", 13)))
				{
					return GetColorSpace(Spire.PdfViewer.Decode.Jpeg2000.Icc.Lut.LookUpTableFPInterp.b("", 13));
				}
				if (colorSpaces != null)
				{
					what = CharClassifier.LookupResource(colorSpaces, name);
				}
			}
			// Reached as null only when the resource lookup found no entry for the name.
			if (what == null)
			{
				return null;
			}
			PdfArray element;
			// From here on, what must be, or resolve to, a PdfArray whose first entry is a PdfName
			// naming the family.
			if (what is PdfReference)
			{
				element = ((PdfReference)what).Resolve() as PdfArray;
			}
			else
			{
				element = what as PdfArray;
			}
			name = (element.Get(0) as PdfName).GetValue();
			if (name.Equals(Spire.PdfViewer.Decode.Jpeg2000.Icc.Lut.LookUpTableFPInterp.b("", 13)))
			{
				return new CalGrayColor(element.Get(1));
			}
			if (name.Equals(Spire.PdfViewer.Decode.Jpeg2000.Icc.Lut.LookUpTableFPInterp.b("", 13)))
			{
				return new CalRGBColor(element.Get(1));
			}
			if (name.Equals(Spire.PdfViewer.Decode.Jpeg2000.Icc.Lut.LookUpTableFPInterp.b("", 13)))
			{
				return new LabColor(element.Get(1));
			}
			// Picks one of the shared device spaces by the profile dictionary's component count,
			// so the profile data itself is not used for conversion. Any count other than 1, 3 or
			// 4 returns null.
			if (name.Equals(Spire.PdfViewer.Decode.Jpeg2000.Icc.Lut.LookUpTableFPInterp.b("", 13)))
			{
				PdfObject profile;
				if (element.Get(1) is PdfReference)
				{
					profile = ((PdfReference)element.Get(1)).Resolve();
				}
				else
				{
					profile = element.Get(1);
				}
				int components = ((profile as PdfDictionary).Get(Spire.PdfViewer.Decode.Jpeg2000.Icc.Lut.LookUpTableFPInterp.b("", 13)) as PdfNumber).IntValue();
				switch (components)
				{
					case 1:
						return GetColorSpace(Spire.PdfViewer.Decode.Jpeg2000.Icc.Lut.LookUpTableFPInterp.b("", 13));
					case 3:
						return GetColorSpace(Spire.PdfViewer.Decode.Jpeg2000.Icc.Lut.LookUpTableFPInterp.b("", 13));
					case 4:
						return GetColorSpace(Spire.PdfViewer.Decode.Jpeg2000.Icc.Lut.LookUpTableFPInterp.b("", 13));
					default:
						return null;
				}
			}
			// Array entry 2 is parsed recursively as the alternate space and entry 3 as the tint
			// function, and the two are combined.
			if (name.Equals(Spire.PdfViewer.Decode.Jpeg2000.Icc.Lut.LookUpTableFPInterp.b("", 13)) || name.Equals(Spire.PdfViewer.Decode.Jpeg2000.Icc.Lut.LookUpTableFPInterp.b("", 13)))
			{
				PDFColorSpace alternate = ParseColorSpace(element.Get(2), resources);
				PDFFunction tint = PDFFunction.Parse(element.Get(3));
				return new AlternateColorSpace(alternate, tint);
			}
			// Entry 1 is the base space, parsed recursively. Entry 2 is the highest index, and
			// entry 3 is the lookup stream, which is resolved if it is given by reference.
			if (name.Equals(Spire.PdfViewer.Decode.Jpeg2000.Icc.Lut.LookUpTableFPInterp.b("", 13)) || name.Equals(Spire.PdfViewer.Decode.Jpeg2000.Icc.Lut.LookUpTableFPInterp.b("", 13)))
			{
				PDFColorSpace base_r = ParseColorSpace(element.Get(1), resources);
				int hival = (element.Get(2) as PdfNumber).IntValue();
				PdfStream indexedColors;
				if (element.Get(3) is PdfReference)
				{
					indexedColors = ((PdfReference)element.Get(3)).Resolve() as PdfStream;
				}
				else
				{
					indexedColors = element.Get(3) as PdfStream;
				}
				return new IndexedColor(base_r, hival, indexedColors);
			}
			// Any family name not handled above throws, with the name and the array's second entry
			// in the message.
			if (!name.Equals(Spire.PdfViewer.Decode.Jpeg2000.Icc.Lut.LookUpTableFPInterp.b("", 13)))
			{
				throw new Exception(Spire.PdfViewer.Decode.Jpeg2000.Icc.Lut.LookUpTableFPInterp.b("", 13) + name + Spire.PdfViewer.Decode.Jpeg2000.Icc.Lut.LookUpTableFPInterp.b("", 13) + element.Get(1));
			}
			// A one-element array maps to a fixed shared space. Otherwise entry 1 is parsed and
			// returned directly, so this form adds no wrapper object of its own.
			if (element.Size() == 1)
			{
				return GetColorSpace(Spire.PdfViewer.Decode.Jpeg2000.Icc.Lut.LookUpTableFPInterp.b("", 13));
			}
			PDFColorSpace underlying = ParseColorSpace(element.Get(1), resources);
			return underlying;
		}

		/// <summary>
		/// Gray copies its single value into all three channels, RGB copies its first three values,
		/// and any other type leaves every channel at zero. The result is ordered blue, green, red:
		/// RGB input {0.2, 0.5, 0.9} returns {0.9, 0.5, 0.2}.
		/// </summary>
		public virtual float[] ToRGB(float[] colorElement)
		{
			float red = 0;
			float green = 0;
			float blue = 0;
			switch (ColorSpace)
			{
				case ColorSpaceType.Gray:
				{
					blue = colorElement[0];
					red = blue;
					green = blue;
					break;
				}

				case ColorSpaceType.RGB:
				{
					red = colorElement[0];
					green = colorElement[1];
					blue = colorElement[2];
					break;
				}
			}
			float[] result = new float[3];
			result[0] = blue;
			result[1] = green;
			result[2] = red;
			return result;
		}

		/// <summary>
		/// Returns 1 for gray, 3 for RGB and 0 for every other type.
		/// </summary>
		public virtual int NumComponents
		{
			get
			{
				int ans = 0;
				switch (ColorSpace)
				{
					case ColorSpaceType.Gray:
					{
						ans = 1;
						break;
					}

					case ColorSpaceType.RGB:
					{
						ans = 3;
						break;
					}
				}
				return ans;
			}
		}

		public virtual ColorSpaceType ColorSpace
		{
			get
			{
				return colorSpaceType;
			}
		}

		/// <summary>
		/// CMYK uses the CMYKColorSpace subclass, while gray and RGB are plain instances
		/// distinguished only by their type code.
		/// </summary>
		static PDFColorSpace()
		{
			rgbColorSpace = new PDFColorSpace(ColorSpaceType.RGB);
			cmykColorSpace = new CMYKColorSpace();
			grayColorSpace = new PDFColorSpace(ColorSpaceType.Gray);
		}
	}

	/// <summary>
	/// Values arrive in this space's own components. The tint function maps them to the alternate
	/// space's components, and the alternate then converts them.
	/// </summary>
	public class AlternateColorSpace : PDFColorSpace
	{

		private PDFColorSpace alternate;

		private PDFFunction tint;

		public AlternateColorSpace(PDFColorSpace alternate_0, PDFFunction function_1)
		{
			alternate = alternate_0;
			this.tint = function_1;
		}

		/// <summary>
		/// With a tint function, the count is the function's input count. For example, a one-input
		/// tint over a four-component alternate reports 1.
		/// </summary>
		public override int NumComponents
		{
			get
			{
				if (tint == null)
				{
					return alternate.NumComponents;
				}
				else
				{
					return tint.NumInputs;
				}
			}
		}

		internal PDFFunction Function
		{
			get
			{
				return tint;
			}
		}

		/// <summary>
		/// When there is no tint function, the values pass unchanged to the alternate space.
		/// </summary>
		public override float[] ToRGB(float[] colorElement)
		{
			float[] fs = colorElement;
			if (tint != null)
			{
				fs = tint.Calculate(colorElement);
			}
			fs = alternate.ToRGB(fs);
			return fs;
		}

		/// <summary>
		/// Reports the alternate's family, so any code that switches on ColorSpace treats this
		/// space as its alternate.
		/// </summary>
		public override ColorSpaceType ColorSpace
		{
			get
			{
				return alternate.ColorSpace;
			}
		}
	}
}

/*
 * Turns color-space operands from PDF resources into PDFColorSpace objects and converts component
 * values for the simplest spaces. Parse resolves a name or an array, possibly through the
 * resources' color-space dictionary, and either hands back one of three shared instances via
 * GetColorSpace or builds a subclass, recursing for nested base or alternate spaces. The shared
 * gray, RGB and CMYK instances are created once in the static constructor and returned to every
 * caller. ToRGB and NumComponents handle only the gray and RGB types and give zeros for any other
 * type unless a subclass overrides them.
 */
using LanvoDex;
using LanvoDex.Actions;
using LanvoDex.General.Render.Function;
using LanvoDex.General.Render.ViewLayer.IndependentLayer;
using System;
namespace LanvoDex.General.Render.ColorSpace
{
	public class PDFColorSpace : IColorSpace
	{
		public const string COLORSPACE_GRAY = "DeviceGray";

		public const string COLORSPACE_RGB = "DeviceRGB";

		/// <summary>
		/// Shared singleton returned by GetColorSpace; it is assigned in the static constructor, so
		/// it is non-null before any static method runs.
		/// </summary>
		private static PDFColorSpace rgbColorSpace;

		public const string COLORSPACE_CMYK = "DeviceCMYK";

		public const string COLORSPACE_PATTERN = "Pattern";

		private static PDFColorSpace cmykColorSpace;

		private static PDFColorSpace grayColorSpace;

		/// <summary>
		/// Set only by the one-argument constructor; the parameterless constructor leaves it at the
		/// enum's default value.
		/// </summary>
		internal ColorSpaceType colorSpaceType;

		protected internal PDFColorSpace()
		{
		}

		protected internal PDFColorSpace(ColorSpaceType cs_0)
		{
			this.colorSpaceType = cs_0;
		}

		/// <summary>
		/// Maps a name onto one of the shared instances by comparing it with a fixed set of decoded
		/// names.
		/// </summary>
		public static PDFColorSpace GetColorSpace(string name)
		{
			// A null name throws instead of falling through, and the appended name adds nothing to
			// the message.
			if (name == null)
			{
				throw new ArgumentException(PdfNamedAction.DecryptString("ÄÆĈĊĂěŜŃŔŞŢţĉŰŔšŧĕņśŇĊŭŰŖũĐňŊšűĐœëŃťŲëŜũŢ", 18) + name);
			}
			if (name == PdfNamedAction.DecryptString("ÄÆĈĊĂěşŚŘşÝěğŃŁňěàąěÞűŶŰůśśŉдŐƍ", 18))
			{
				return PDFColorSpace.grayColorSpace;
			}
			if (name == PdfNamedAction.DecryptString("ÄÆĈĊĂěşŚŘşÝěğŃŁňěàąěÞűŶŰůśśŉڏśŰŔšś", 18))
			{
				return PDFColorSpace.rgbColorSpace;
			}
			if (name == PdfNamedAction.DecryptString("ÄÆĈĊĂěşŚŘşÝěğŃŁňěàąěÞűŶŰůśśŉϔŉţš", 18))
			{
				return PDFColorSpace.cmykColorSpace;
			}
			// The fourth recognized name deliberately yields null rather than an instance, so
			// callers must accept a null result.
			if (name == PdfNamedAction.DecryptString("ÄÆĈĊĂěşŚŘşÝěğŃŁňěàąěÞűŶŰůśśŉξŇŘŭ", 18))
			{
				return null;
			}
			throw new ArgumentException(PdfNamedAction.DecryptString("ÄÆĈĊĂěŜŃŔŞŢţĉŰŔšŧĕņśŇĊŭŰŖũĐňŊšűĐœëŃťŲëŜũŢ", 18) + name);
		}

		internal static PDFColorSpace Parse(IPdfPrimitive primitive, PdfDictionaryObject resources)
		{
			return PDFColorSpace.Parse(primitive, resources, null, null);
		}

		/// <summary>
		/// Resolves a color-space operand, which is a name, an array or a reference to an array.
		/// The container and parent are used only for name lookups and are passed unchanged into
		/// the recursive calls.
		/// </summary>
		internal static PDFColorSpace Parse(IPdfPrimitive primitive, PdfDictionaryObject resources, ResourceDictionary2 container, ResourceDictionary2 parent)
		{
			IPdfPrimitive colorSpaceEntry = null;
			// The color-space dictionary is taken from the page resources first, and the container
			// is consulted only when the resources lack it.
			if (resources != null)
			{
				colorSpaceEntry = resources.GetItem(PdfNamedAction.DecryptString("ÄÆĈĊĂěşŚŘşÝ", 2));
			}
			if (colorSpaceEntry == null && container != null)
			{
				colorSpaceEntry = (IPdfPrimitive)container.GetValue(PdfNamedAction.DecryptString("ÄÆĈĊĂěşŚŘşÝ", 2));
			}
			if (primitive is PdfName)
			{
				string name = ((PdfName)primitive).GetName();
				// Each pair of alias names collapses onto one canonical name, so both spellings
				// return the same shared instance.
				if (name.Equals(PdfNamedAction.DecryptString("ÄÆĈĊĂěşŚŘş", 2)) || name.Equals(PdfNamedAction.DecryptString("ÄÆĈĊĂěşŚŘşÞŪŪ", 2)))
				{
					return PDFColorSpace.GetColorSpace(PdfNamedAction.DecryptString("ÄÆĈĊĂěşŚŘş", 2));
				}
				if (name.Equals(PdfNamedAction.DecryptString("ÄÆĈĊĂěşŚŘşÈÕŘ", 2)) || name.Equals(PdfNamedAction.DecryptString("ÄÆĈĊĂěşŚŘşÄÕŲ", 2)))
				{
					return PDFColorSpace.GetColorSpace(PdfNamedAction.DecryptString("ÄÆĈĊĂěşŚŘşÈÕŘ", 2));
				}
				if (name.Equals(PdfNamedAction.DecryptString("ÄÆĈĊĂěşŚŘşÝŏţŚŭĆąı", 2)) || name.Equals(PdfNamedAction.DecryptString("ÄÆĈĊĂěşŚŘşÝΚŭŵř", 2)))
				{
					return PDFColorSpace.GetColorSpace(PdfNamedAction.DecryptString("ÄÆĈĊĂěşŚŘşÝŏţŚŭĆąı", 2));
				}
				if (name.Equals(PdfNamedAction.DecryptString("ÄÆĈĊĂěşŚŘşÝϋŖűśŇ", 2)))
				{
					return PDFColorSpace.GetColorSpace(PdfNamedAction.DecryptString("ÄÆĈĊĂěşŚŘşÝϋŖűśŇ", 2));
				}
				// A name that is not built in is resolved through the resource entry: a reference
				// to an array replaces the operand outright, and anything else is looked up by
				// name.
				if (colorSpaceEntry != null)
				{
					if (colorSpaceEntry is PdfReference && ((PdfReference)colorSpaceEntry).Resolve() is PdfBoxArray)
					{
						primitive = ((PdfReference)colorSpaceEntry).Resolve() as PdfBoxArray;
					}
					else
					{
						bool found = false;
						// When the parent holds a color-space entry, the container's dictionary is
						// searched first; only if the name is absent there does the lookup fall
						// back to the resource entry.
						if (parent != null && parent.ContainsKey(PdfNamedAction.DecryptString("ÄÆĈĊĂěşŚŘşÝ", 2)))
						{
							PdfDictionaryObject patternColorSpaces = container.GetValue(PdfNamedAction.DecryptString("ÄÆĈĊĂěşŚŘşÝ", 2)) as PdfDictionaryObject;
							if (patternColorSpaces != null && patternColorSpaces.ContainsKey(name))
							{
								found = true;
								primitive = MatrixHelper.ResolveObjectEntry(container.GetValue(PdfNamedAction.DecryptString("ÄÆĈĊĂěşŚŘşÝ", 2)) as IPdfPrimitive, name);
							}
						}
						if (!found)
						{
							primitive = MatrixHelper.ResolveObjectEntry(colorSpaceEntry, name);
						}
					}
				}
			}
			// An unresolved name ends here with null rather than an exception.
			if (primitive == null)
			{
				return null;
			}
			PdfBoxArray array;
			if (primitive is PdfReference)
			{
				array = ((PdfReference)primitive).Resolve() as PdfBoxArray;
			}
			else
			{
				array = primitive as PdfBoxArray;
			}
			string family = "";
			if (array != null)
			{
				// The first array element names the family and is assumed to be a PdfName.
				family = ((PdfName)array.GetElement(0)).GetName();
			}
			else
			{
				if (primitive is PdfName)
				{
					family = ((PdfName)primitive).GetName();
				}
				// A bare name that survives resolution gets the same alias mapping as above.
				if (family.Equals(PdfNamedAction.DecryptString("ÄÆĈĊĂěşŚŘş", 2)) || family.Equals(PdfNamedAction.DecryptString("ÄÆĈĊĂěşŚŘşÞŪŪ", 2)))
				{
					return PDFColorSpace.GetColorSpace(PdfNamedAction.DecryptString("ÄÆĈĊĂěşŚŘş", 2));
				}
				if (family.Equals(PdfNamedAction.DecryptString("ÄÆĈĊĂěşŚŘşÈÕŘ", 2)) || family.Equals(PdfNamedAction.DecryptString("ÄÆĈĊĂěşŚŘşÄÕŲ", 2)))
				{
					return PDFColorSpace.GetColorSpace(PdfNamedAction.DecryptString("ÄÆĈĊĂěşŚŘşÈÕŘ", 2));
				}
				if (family.Equals(PdfNamedAction.DecryptString("ÄÆĈĊĂěşŚŘşÝŏţŚŭĆąı", 2)) || family.Equals(PdfNamedAction.DecryptString("ÄÆĈĊĂěşŚŘşÝΚŭŵř", 2)))
				{
					return PDFColorSpace.GetColorSpace(PdfNamedAction.DecryptString("ÄÆĈĊĂěşŚŘşÝŏţŚŭĆąı", 2));
				}
			}
			if (family.Equals(PdfNamedAction.DecryptString("ÄÆĈĊĂěşŚŘşÄřŇŉ", 2)))
			{
				return new CalGrayColor(array.GetElement(1));
			}
			if (family.Equals(PdfNamedAction.DecryptString("ÄÆĈĊĂěşŚŘşÄřŇŉŚŴźŔŸş", 2)))
			{
				return new CalRGBColor(array.GetElement(1));
			}
			if (family.Equals(PdfNamedAction.DecryptString("ÄÆĈĊĂěşŚŘşĉŻśłŘś", 2)))
			{
				return new LabColor(array.GetElement(1));
			}
			if (family.Equals(PdfNamedAction.DecryptString("ÄÆĈĊĂěşŚŘş΋řźłŒś", 2)))
			{
				// Element 1 is a dictionary, possibly behind a reference, whose integer entry
				// gives the component count.
				IPdfPrimitive profile;
				if (array.GetElement(1) is PdfReference)
				{
					profile = ((PdfReference)array.GetElement(1)).Resolve();
				}
				else
				{
					profile = array.GetElement(1);
				}
				int components = ((profile as PdfDictionaryObject).GetItem(PdfNamedAction.DecryptString("ÄÆĈĊĂěşŚŘşĈŰŔŉŇśŒś", 2)) as PdfNumber).IntValue;
				// The count picks a shared device space: for example 3 returns the shared RGB
				// instance, while 2 falls to the default and returns null.
				switch (components)
				{
				case 1:
					return PDFColorSpace.GetColorSpace(PdfNamedAction.DecryptString("ÄÆĈĊĂěşŚŘş", 2));
				case 3:
					return PDFColorSpace.GetColorSpace(PdfNamedAction.DecryptString("ÄÆĈĊĂěşŚŘşÈÕŘ", 2));
				case 4:
					return PDFColorSpace.GetColorSpace(PdfNamedAction.DecryptString("ÄÆĈĊĂěşŚŘşÝŏţŚŭĆąı", 2));
				default:
					return null;
				}
			}
			if (family.Equals(PdfNamedAction.DecryptString("ÄÆĈĊĂěşŚŘşÐŖłŉŔĉŉś", 2)) || family.Equals(PdfNamedAction.DecryptString("ÄÆĈĊĂěşŚŘşÈšŉŰřţŔŐĉŉś", 2)))
			{
				// Both families share a layout: element 2 is parsed recursively as the fallback
				// space, and element 3 becomes the tint function.
				PDFColorSpace alternate = PDFColorSpace.Parse(array.GetElement(2), resources, container, parent);
				PDFFunction tintTransform = PDFFunction.Create(array.GetElement(3));
				return new AlternateColorSpace(alternate, tintTransform);
			}
			if (family.Equals(PdfNamedAction.DecryptString("ÄÆĈĊĂěşŚŘşÞŚşŒśŧ", 2)) || family.Equals(PdfNamedAction.DecryptString("ÄÆĈĊĂěşŚŘşĐŉŔŔşŉğ", 2)))
			{
				PDFColorSpace baseColorSpace = PDFColorSpace.Parse(array.GetElement(1), resources, container, parent);
				// Element 1 is the base space, element 2 the highest index and element 3 the
				// lookup stream; a non-stream entry leaves lookup null.
				int maxIndex = (array.GetElement(2) as PdfNumber).IntValue;
				ContentStream lookup;
				if (array.GetElement(3) is PdfReference)
				{
					lookup = ((PdfReference)array.GetElement(3)).Resolve() as ContentStream;
				}
				else
				{
					lookup = array.GetElement(3) as ContentStream;
				}
				return new IndexedColor(baseColorSpace, maxIndex, lookup);
			}
			if (family.Equals(PdfNamedAction.DecryptString("ÄÆĈĊĂěşŚŘşÝϋŖűśŇ", 2)))
			{
				// A one-element array has no underlying space, so the shared result for that name
				// is returned; otherwise element 1 is parsed recursively.
				if (array.Count != 1)
				{
					return PDFColorSpace.Parse(array.GetElement(1), resources, container, parent);
				}
				return PDFColorSpace.GetColorSpace(PdfNamedAction.DecryptString("ÄÆĈĊĂěşŚŘşÝϋŖűśŇ", 2));
			}
			// Any family not matched above throws a general Exception that carries the family name
			// and element 1.
			throw new Exception(string.Concat(new object[]
			{
				PdfNamedAction.DecryptString("ÄÆĈĊĂěşŚŘşĄŉŚŵŔśŋŇŸ", 2),
				family,
				PdfNamedAction.DecryptString("ÄÆĈĊĂěşŚŘşĂłŭĆąěş", 2),
				array.GetElement(1)
			}));
		}

		/// <summary>
		/// Reverses component order: for RGB, input {0.1, 0.5, 0.9} returns {0.9, 0.5, 0.1}. A gray
		/// value g becomes {g, g, g}, and any other type returns three zeros without reading the
		/// input.
		/// </summary>
		public virtual float[] ToRGB(float[] colorElement)
		{
			float num = 0f;
			float b = 0f;
			float num2 = 0f;
			switch (this.ColorSpace)
			{
			case ColorSpaceType.Gray:
			{
				float num3 = colorElement[0];
				num2 = num3;
				b = num3;
				num = num3;
				break;
			}
			case ColorSpaceType.RGB:
				num = colorElement[0];
				b = colorElement[1];
				num2 = colorElement[2];
				break;
			}
			return new float[]
			{
				num2,
				b,
				num
			};
		}

		/// <summary>
		/// Gives 1 for gray and 3 for RGB, and 0 for every other type, including the CMYK subclass
		/// unless it overrides this.
		/// </summary>
		public virtual int NumComponents
		{
			get
			{
				int result = 0;
				switch (this.ColorSpace)
				{
				case ColorSpaceType.Gray:
					result = 1;
					break;
				case ColorSpaceType.RGB:
					result = 3;
					break;
				}
				return result;
			}
		}

		public virtual ColorSpaceType ColorSpace
		{
			get
			{
				return this.colorSpaceType;
			}
		}

		/// <summary>
		/// The CMYK singleton is a subclass instance, while the gray and RGB singletons are plain
		/// instances tagged by type.
		/// </summary>
		static PDFColorSpace()
		{
			PDFColorSpace.rgbColorSpace = new PDFColorSpace(ColorSpaceType.RGB);
			PDFColorSpace.cmykColorSpace = new CMYKColorSpace();
			PDFColorSpace.grayColorSpace = new PDFColorSpace(ColorSpaceType.Gray);
		}
	}
}

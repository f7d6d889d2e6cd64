/*
 * Maps PDF color-space descriptions to PDFColorSpace objects and turns color values of the basic
 * gray and RGB spaces into three-component arrays. The static constructor builds three shared
 * instances, and GetColorSpace hands these out by name, so callers get the same objects each time.
 * ParseColorSpace takes a name or array object and resolves names through the resource map, the
 * color-space dictionary or the page dictionary. It then branches on the array's first name to
 * build calibrated, Lab, indexed or alternate-based spaces, calling itself for nested base spaces.
 * ToRGB and NumComponents branch on the stored ColorSpaceType, and subclasses can override them.
 */
using System;
using LanvoDex.General.Render.ViewLayer.IndependentLayer;
using LanvoDex.General.Render.Function;
using LanvoDex.Actions;

namespace LanvoDex.General.Render.ColorSpace
{
    /// <summary>
    /// Base type for every color space built here; subclasses such as CMYKColorSpace, CalRGBColor
    /// and IndexedColor override the virtual members.
    /// </summary>
    public class PDFColorSpace : IColorSpace
    {
        public const string COLORSPACE_GRAY       = "DeviceGray";
        public const string COLORSPACE_RGB        = "DeviceRGB";
        public const string COLORSPACE_CMYK       = "DeviceCMYK";
        public const string COLORSPACE_PATTERN    = "Pattern";

        private long[] recentColor;
        private bool isBegin;
        private static PDFColorSpace DeviceRGB;
        private static PDFColorSpace DeviceCMYK;
        private long tilingpatternCS;
        private static PDFColorSpace DeviceGray;
        private byte[] resultImage;
        private bool _is_necessary_to_draw_pic_on_canvas;

        /// <summary>
        /// Read through the ColorSpace property, which drives ToRGB and NumComponents; the
        /// parameterless constructor leaves it at its default value.
        /// </summary>
        internal ColorSpaceType colorSpaceType;

        /// <summary>
        /// Runs once before first use; DeviceCMYK is a CMYKColorSpace, so its overrides apply
        /// rather than the switch logic in this class.
        /// </summary>
        static PDFColorSpace()
        {
            DeviceRGB = new PDFColorSpace(ColorSpaceType.RGB);
            DeviceCMYK = new CMYKColorSpace();
            DeviceGray = new PDFColorSpace(ColorSpaceType.Gray);
        }

        /// <summary>
        /// Leaves colorSpaceType at its default, so a subclass built this way must override
        /// ColorSpace or the members that depend on it.
        /// </summary>
        protected internal PDFColorSpace() { }
        protected internal PDFColorSpace(ColorSpaceType cs_0)
        {
            colorSpaceType = cs_0;
        }

        
        /// <summary>
        /// Compares the name with four fixed names produced by PdfNamedAction.b with key 6: three
        /// return the shared instances and the fourth returns null; a null name or any other name
        /// falls through to an ArgumentException with the name appended to its message.
        /// </summary>
        public static PDFColorSpace GetColorSpace(string name)
        {
            if (name != null)
            {
                if (name == PdfNamedAction.b("ùüëÿèè÷ÿ", 6)) return DeviceGray;
                if (name == PdfNamedAction.b("Ååõâëüðý", 6)) return DeviceRGB;
                if (name == PdfNamedAction.b("éáðÿäíðêâùÿ", 6)) return DeviceCMYK;
                if (name == PdfNamedAction.b("ìëçæìýêé", 6)) return null;
            }

            throw new System.ArgumentException(PdfNamedAction.b("ôðåù÷êÉéäùôñýÉìýÉ", 6) + name);
        }

        /// <summary>
        /// Convenience overload with no color-space or page dictionary, so name lookups use only
        /// the resource map.
        /// </summary>
        internal static PDFColorSpace ParseColorSpace(ContentStreamBase _xobject, PdfResourceMap resource)
        {
            return ParseColorSpace(_xobject, resource, null, null);
        }

        /// <summary>
        /// Returns a shared instance, a newly built subclass or null, and throws when the array's
        /// first name is not recognised.
        /// </summary>
        internal static PDFColorSpace ParseColorSpace(ContentStreamBase _xobject, PdfResourceMap resource, PropertyBag3 colorSpaceDictionary, PropertyBag3 pageDictionary)
        {
            ContentStreamBase iPdfPrimitive = null;
            string aa;
            // The resource map is checked first; the color-space dictionary is consulted only when
            // the resource map is absent or yields nothing.
            if (resource != null)
            {
                iPdfPrimitive = resource.GetValue(PdfNamedAction.b("ùüëÿèè÷ÿ", 7));
            }
            if (iPdfPrimitive == null && colorSpaceDictionary != null)
            {
                iPdfPrimitive = (ContentStreamBase)colorSpaceDictionary.GetItem(PdfNamedAction.b("", 7));
            }
            // A name is first matched against fixed names; each pair of aliases leads to the same
            // GetColorSpace call, and so to the same shared instance.
            PdfNameObject nM = _xobject as PdfNameObject;
            if (nM != null)
            {
                aa = nM.Encoded();
                if (aa.Equals(PdfNamedAction.b("", 7)) || aa.Equals(PdfNamedAction.b("", 7)))
                {
                    return GetColorSpace(PdfNamedAction.b("", 7));
                }
                if (aa.Equals(PdfNamedAction.b("", 7)) || aa.Equals(PdfNamedAction.b("", 7)))
                {
                    return GetColorSpace(PdfNamedAction.b("", 7));
                }
                if (aa.Equals(PdfNamedAction.b("", 7)) || aa.Equals(PdfNamedAction.b("", 7)))
                {
                    return GetColorSpace(PdfNamedAction.b("", 7));
                }
                if (aa.Equals(PdfNamedAction.b("", 7)))
                {
                    return GetColorSpace(PdfNamedAction.b("", 7));
                }
                // Otherwise the name is a key into the looked-up entry: an array entry, direct or
                // behind a handle, replaces the input outright, while any other entry is searched
                // for the name.
                if (iPdfPrimitive != null)
                {
                    if (iPdfPrimitive is PdfItemHandle && (iPdfPrimitive as PdfItemHandle).GetOrCreateObject() is PdfArray)
                    {
                        _xobject = (iPdfPrimitive as PdfItemHandle).GetOrCreateObject() as PdfArray;
                    }
                    else if (iPdfPrimitive is PdfArray)
                    {
                        _xobject = iPdfPrimitive as PdfArray;
                    }
                    else
                    {
                        bool flag2 = false;
                        // The page dictionary path is taken only when it holds the entry and that
                        // map contains the name; otherwise the lookup at the fallback below uses
                        // the resource-derived entry.
                        if (pageDictionary != null && pageDictionary.ContainsKey(PdfNamedAction.b("", 7)))
                        {
                            PdfResourceMap csDic = pageDictionary.GetItem(PdfNamedAction.b("", 7)) as PdfResourceMap;
                            if (csDic != null && csDic.ContainsName(aa))
                            {
                                flag2 = true;
                                _xobject = MatrixHelper.ResolveObjectEntry(colorSpaceDictionary.GetItem(PdfNamedAction.b("", 7)) as ContentStreamBase, aa);
                            }
                        }
                        if (!flag2)
                        {
                            _xobject = MatrixHelper.ResolveObjectEntry(iPdfPrimitive, aa);
                        }
                    }
                }
            }
            // An unresolved name or a null input yields null instead of an exception.
            if (_xobject == null)
            {
                return null;
            }
            if (_xobject is PdfItemHandle)
            {
                _xobject = (_xobject as PdfItemHandle).GetOrCreateObject();
            }
            PdfArray array;
            // Checked again after the unwrap above, so a handle that resolves to another handle is
            // unwrapped a second time.
            if (_xobject is PdfItemHandle)
            {
                array = (_xobject as PdfItemHandle).GetOrCreateObject() as PdfArray;
            }
            else
            {
                array = _xobject as PdfArray;
            }
            // For arrays the first element must be a name object, since Encoded is called on the
            // cast result without a null check.
            aa = "";
            if (array != null)
            {
                aa = (array.GetAt(0) as PdfNameObject).Encoded();
            }
            else
            {
                // A non-array name object that reaches this point is matched against the basic
                // names once more.
                if (_xobject is PdfNameObject)
                {
                    aa = (_xobject as PdfNameObject).Encoded();
                }
                if (aa.Equals(PdfNamedAction.b("", 7)) || aa.Equals(PdfNamedAction.b("", 7)))
                {
                    return GetColorSpace(PdfNamedAction.b("", 7));
                }
                if (aa.Equals(PdfNamedAction.b("", 7)) || aa.Equals(PdfNamedAction.b("", 7)))
                {
                    return GetColorSpace(PdfNamedAction.b("", 7));
                }
                if (aa.Equals(PdfNamedAction.b("", 7)) || aa.Equals(PdfNamedAction.b("", 7)))
                {
                    return GetColorSpace(PdfNamedAction.b("", 7));
                }
            }
            if (aa.Equals(PdfNamedAction.b("", 7)))
            {
                return GetColorSpace(PdfNamedAction.b("", 7));
            }
            // Calibrated and Lab spaces receive the array's second element unchanged as their
            // parameter object.
            if (aa.Equals(PdfNamedAction.b("ôñýÇñÿÇèüåñ", 7)))
            {
                return new CalGrayColor(array.GetAt(1));
            }
            if (aa.Equals(PdfNamedAction.b("ôñýí", 7)))
            {
                return new CalRGBColor(array.GetAt(1));
            }
            if (aa.Equals(PdfNamedAction.b("ö÷ÿíÇë", 7)))
            {
                return new LabColor(array.GetAt(1));
            }
            if (aa.Equals(PdfNamedAction.b("õÝðýÊìýÉéáðÿä", 7)))
            {
                ContentStreamBase pdfStream;
                if (array.GetAt(1) is PdfItemHandle)
                {
                    pdfStream = (array.GetAt(1) as PdfItemHandle).GetOrCreateObject();
                }
                else
                {
                    pdfStream = array.GetAt(1);
                }
                // The component count is read from the dictionary held by the second element;
                // counts 1, 3 and 4 map to the three shared device spaces, and any other count
                // gives null.
                int numComponents = ((pdfStream as PdfResourceMap).GetValue(PdfNamedAction.b("ëàìðìùðê", 7)) as PdfNumber).IntValue();
                switch (numComponents)
                {
                    case 1:
                        return GetColorSpace(PdfNamedAction.b("", 7));
                    case 3:
                        return GetColorSpace(PdfNamedAction.b("", 7));
                    case 4:
                        return GetColorSpace(PdfNamedAction.b("", 7));
                    default:
                        return null;
                }
            }
            if (aa.Equals(PdfNamedAction.b("ôæýÊëÿïéáùðüå", 7)) || aa.Equals(PdfNamedAction.b("", 7)))
            {
                // Element 2 is parsed recursively with the same dictionaries as the fallback
                // space, element 3 becomes a PDFFunction, and both are wrapped together.
                PDFColorSpace alternateColorSpace = ParseColorSpace(array.GetAt(2), resource, colorSpaceDictionary, pageDictionary);
                PDFFunction _func = PDFFunction.GetFunction(array.GetAt(3));
                return new AlternateColorSpace(alternateColorSpace, _func);
            }
            if (aa.Equals(PdfNamedAction.b("äÝðýØýîñÍóäýèîçé", 7)) || aa.Equals(PdfNamedAction.b("äÝðýøñýðêÈòðùè", 7)))
            {
                // Base space at element 1, an integer at element 2 and a color table at element 3,
                // which must be a ContentStream either directly or behind a handle.
                PDFColorSpace baseColorSpace = ParseColorSpace(array.GetAt(1), resource, colorSpaceDictionary, pageDictionary);
                int num = (array.GetAt(2) as PdfNumber).IntValue();
                ContentStream colorTable = null;
                if (array.GetAt(3) is PdfItemHandle)
                {
                    colorTable = (array.GetAt(3) as PdfItemHandle).GetOrCreateObject() as ContentStream;
                }
                else if (array.GetAt(3) is ContentStream)
                {
                    colorTable = array.GetAt(3) as ContentStream;
                }
                // Without a usable table the base space is returned alone, so color values are
                // then read as base-space components instead of indices.
                if (colorTable == null)
                {
                    return baseColorSpace;
                }
                return new IndexedColor(baseColorSpace, num, colorTable);
            }
            if (aa.Equals(PdfNamedAction.b("ùùüÉñäðÿäÉíüóùêéäÿà", 7)))
            {
                // A single-element array maps to a fixed device space; a longer array parses
                // element 1 and returns that space directly, with no wrapper.
                if (array.ItemCount() != 1)
                {
                    PDFColorSpace pDFColorSpace = ParseColorSpace(array.GetAt(1), resource, colorSpaceDictionary, pageDictionary);
                    return pDFColorSpace;
                }
                return GetColorSpace(PdfNamedAction.b("", 7));
            }
            // The message joins fixed text, the unrecognised name and the array's second element.
            throw new Exception(string.Concat(new object[] { PdfNamedAction.b("", 7), aa, PdfNamedAction.b("", 7), array.GetAt(1) }));
        }

        /// <summary>
        /// Tranform original color to RGB color.
        /// </summary>
        /// <param name="colorElement">Original color.</param>
        /// <returns>RGB color to be transformed.</returns>
        public virtual float[] ToRGB(float[] colorElement)
        {
            float paramInt1 = 0f;
            float paramInt2 = 0f;
            float paramInt3 = 0f;

            // Gray copies its one component into all three outputs, RGB takes the first three
            // components, and any other type leaves all three at zero; shorter input arrays throw
            // IndexOutOfRangeException.
            switch (this.ColorSpace)
            {
                case ColorSpaceType.Gray:

                    paramInt1 = colorElement[0];
                    paramInt2 = colorElement[0];
                    paramInt3 = colorElement[0];
                    break;
                case ColorSpaceType.RGB:

                    paramInt1 = colorElement[0];
                    paramInt2 = colorElement[1];
                    paramInt3 = colorElement[2];
                    break;
                default:
                    break;
            }

            // Components come back in reverse of the input order, for example RGB input {0.2, 0.5,
            // 0.9} returns {0.9, 0.5, 0.2}.
            return new float[] { paramInt3, paramInt2, paramInt1 };
        }

        /// <summary>
        /// Get the number of color components needed for one element.
        /// </summary>
        public virtual int NumComponents
        {
            get
            {
                int result = 0;
                // Gray gives 1, RGB gives 3, and every other type gives 0 unless a subclass
                // overrides this property.
                switch (this.ColorSpace)
                {
                    case ColorSpaceType.Gray:
                        result = 1;
                        break;
                    case ColorSpaceType.RGB:
                        result = 3;
                        break;
                    default:
                        break;
                }

                return result;
            }
        }

        /// <summary>
        /// Identify the color space.
        /// </summary>
        public virtual ColorSpaceType ColorSpace { get { return colorSpaceType; } }
    }
}

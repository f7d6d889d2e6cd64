/*
 * Works out how an image's colour space shapes its sample data, and fills shared decoder fields
 * that the rest of the class reads. ParseColorSpace accepts a name, a string, an array or a
 * reference to an array, and sets chunkSize (bytes per row) and the bitDepth code. Depending on
 * the colour space, it also sets iccProfile, paletteData, baseColor, baseColorSpace or
 * colorFunction. It calls itself once for the base of an indexed space. The other methods read
 * entries from the resources dictionary: one name, a list of names, a number, or a built colour
 * space object.
 */
using System;
using System.Collections.Generic;

internal partial class PdfImageDecoder
{
    private string ParseColorSpace(IStatusHolder colorSpace, bool parseIndexed)
    {
        string colorSpaceName = string.Empty;
        if (colorSpace is PdfString)
        {
            // A string wrapped in square brackets is treated as inline array syntax. The brackets
            // are stripped and the inner text is parsed again, so the checks below see the parsed
            // object rather than raw text.
            string strColorSpaceName = (colorSpace as PdfString).GetText();
            if (strColorSpaceName.Length > 0 && strColorSpaceName[0] == '[' && strColorSpaceName[strColorSpaceName.Length - 1] == ']')
            {
                strColorSpaceName = strColorSpaceName.Substring(1, strColorSpaceName.Length - 2);
                colorSpace = ParseContentStream(strColorSpaceName);
            }
        }

        if (colorSpace is PdfName || colorSpace is PdfString)
        {
            if (colorSpace is PdfName)
                colorSpaceName = (colorSpace as PdfName).GetName();
            else
                colorSpaceName = (colorSpace as PdfString).GetText();

            if (colorSpaceName == "" || colorSpaceName == "")
            {
                // Row size is rounded up to whole bytes with (w*bpc+7)/8. For example, width 10 at
                // 1 bit gives 17/8 = 2 bytes per row.
                chunkSize = ((int)GetWidth() * GetBitsPerComponent() + 7) / 8;
                bitDepth = 0;
            }
            else if (colorSpaceName == "")
            {
                bitDepth = 1;
            }
            else if (colorSpaceName == "")
            {
                // Three samples per pixel. For example, width 10 at 8 bits gives (240+7)/8 = 30
                // bytes per row.
                chunkSize = ((int)GetWidth() * GetBitsPerComponent() * 3 + 7) / 8;
                bitDepth = 2;
            }

            return colorSpaceName;
        }

        // Anything that is not an array and not a reference to an array leaves c null, and the
        // method returns with the fields untouched.
        PdfArray c = colorSpace is PdfArray ? colorSpace as PdfArray : (colorSpace as PdfReference).GetObject() as PdfArray;
        if (null == c)
            return colorSpaceName;

        string strName = string.Empty;
        if (c.GetItem(0) is PdfName)
            strName = (c.GetItem(0) as PdfName).GetName();
        colorSpaceName = strName;

        // Item 2 becomes the base colour space and item 3 the function applied to each sample.
        // bitDepth code 4 marks this case.
        if (strName == "")
        {
            baseColorSpace = LanvoDex.General.Render.ColorSpace.PDFColorSpace.Create(c.GetItem(2), null);
            colorFunction = LanvoDex.General.Render.Function.PDFFunction.Create(c.GetItem(3));
            bitDepth = 4;
        }
        else if (strName == "")
        {
            ContentStream iccStream = null;
            if (c.GetItem(1) is ContentStream)
                iccStream = c.GetItem(1) as ContentStream;
            else
                iccStream = (c.GetItem(1) as PdfReference).GetObject() as ContentStream;

            // The profile stream's component count decides the layout: 1 maps to code 0, 3 to code
            // 2 and 4 to code 1. Any other count leaves chunkSize, bitDepth and iccProfile
            // unchanged.
            int componentCount = (PdfResolver.GetEntry(iccStream, "") as NumericPrimitive).IntValue();
            if (componentCount == 1)
            {
                // The float sum is cast to int before the integer division. For example, width 10
                // at 8 bits with 4 components in the branch below gives 327/8 = 40.
                chunkSize = (int)(GetWidth() * GetBitsPerComponent() + 7f) / 8;
                iccStream.ResolveReferences();
                bitDepth = 0;
                iccProfile = iccStream.DataBytes();
            }
            else if (componentCount == 3)
            {
                chunkSize = (int)(GetWidth() * GetBitsPerComponent() * 3f + 7f) / 8;
                bitDepth = 2;
                iccStream.ResolveReferences();
                iccProfile = iccStream.DataBytes();
            }
            else if (componentCount == 4)
            {
                chunkSize = (int)(GetWidth() * GetBitsPerComponent() * 4f + 7f) / 8;
                bitDepth = 1;
                iccStream.ResolveReferences();
                iccProfile = iccStream.DataBytes();
            }

            // Returns the array's first name rather than falling through, so the ICC branch never
            // reaches the shared return at the end.
            return (c.GetItem(0) as PdfName).GetName();
        }
        else if (strName == "")
        {
            chunkSize = (int)(GetWidth() * GetBitsPerComponent() + 7f) / 8;
            bitDepth = 0;
            // The white-point lookup only runs when the array has exactly two items. The
            // dictionary may be direct or referenced, and anything else yields null and is
            // skipped.
            if (c.Count() == 2)
            {
                PdfDictionary dictionary = new PdfDictionary();
                if (c.GetItem(1) is PdfDictionary)
                    dictionary = c.GetItem(1) as PdfDictionary;
                else if (c.GetItem(1) is PdfReference)
                    dictionary = (c.GetItem(1) as PdfReference).GetObject() as PdfDictionary;

                if (dictionary != null && dictionary.ContainsKey("") && dictionary.GetItem("") is PdfArray)
                {
                    PdfArray whitePoint = dictionary.GetItem("") as PdfArray;
                    if (whitePoint.Count() >= 3)
                    {
                        // baseColor is sized to the whole white-point array, but only the first
                        // three numbers are copied. Any further slots stay 0.
                        baseColor = new float[whitePoint.Count()];
                        baseColor[0] = (whitePoint.GetItem(0) as NumericPrimitive).Priority();
                        baseColor[1] = (whitePoint.GetItem(1) as NumericPrimitive).Priority();
                        baseColor[2] = (whitePoint.GetItem(2) as NumericPrimitive).Priority();
                    }
                }
            }
        }
        else if (strName == "")
        {
            // Only 1, 8 and 16 bits per component set the three-sample layout. Other depths leave
            // chunkSize and bitDepth as they were.
            if (GetBitsPerComponent() == 1 || GetBitsPerComponent() == 8 || GetBitsPerComponent() == 16)
            {
                chunkSize = (int)(GetWidth() * GetBitsPerComponent() * 3f + 7f) / 8;
                bitDepth = 2;
            }
        }
        else if (strName == "" || strName == "")
        {
            // The recursive calls pass false, so a nested indexed base is not expanded again. The
            // base's bitDepth code, set by that call, then picks which palette block below runs.
            if (parseIndexed)
            {
                string baseName = string.Empty;
                if (c.GetItem(1) is PdfReference)
                    baseName = ParseColorSpace((c.GetItem(1) as PdfReference).GetObject(), false);
                else
                    baseName = ParseColorSpace(c.GetItem(1), false);

                if (baseName == "")
                    bitDepth = 2;

                // The three blocks are separate ifs, but only the last one changes bitDepth, so at
                // most one of them runs. Item 3 is the lookup table, given either directly or
                // through a reference.
                if (bitDepth == 0 || bitDepth == 4)
                {
                    IStatusHolder lookup = null;
                    if (c.GetItem(3) is PdfReference)
                        lookup = (c.GetItem(3) as PdfReference).GetObject();
                    else
                        lookup = c.GetItem(3);

                    if (lookup is PdfString)
                    {
                        byte[] rawBytes = (lookup as PdfString).GetRawBytes();
                        // A string of at least 10 raw bytes that starts with the checked prefix
                        // has its first 10 bytes dropped before being used as the palette.
                        // Otherwise, the string's bytes are used whole.
                        if (rawBytes.Length >= 10 && (lookup as PdfString).GetText().StartsWith(""))
                        {
                            paletteData = new byte[rawBytes.Length - 10];
                            Array.Copy(rawBytes, 10, paletteData, 0, rawBytes.Length - 10);
                        }
                        else
                        {
                            paletteData = (lookup as PdfString).GetBytes();
                        }
                    }
                    else if (lookup is ContentStream)
                    {
                        (lookup as ContentStream).ResolveReferences();
                        paletteData = (lookup as ContentStream).DataBytes();
                    }

                    // After indexing, each pixel is a single palette index, so the row size uses
                    // one sample per pixel whatever the base needs.
                    chunkSize = (int)(GetWidth() * GetBitsPerComponent() + 7f) / 8;
                }

                if (bitDepth == 1)
                {
                    IStatusHolder lookup = null;
                    if (c.GetItem(3) is PdfReference)
                        lookup = (c.GetItem(3) as PdfReference).GetObject();
                    else
                        lookup = c.GetItem(3);

                    if (lookup is PdfString)
                    {
                        byte[] rawBytes = (lookup as PdfString).GetRawBytes();
                        if (rawBytes.Length >= 10 && (lookup as PdfString).GetText().StartsWith(""))
                        {
                            paletteData = new byte[rawBytes.Length - 10];
                            Array.Copy(rawBytes, 10, paletteData, 0, rawBytes.Length - 10);
                        }
                        else
                        {
                            paletteData = (lookup as PdfString).GetBytes();
                        }
                    }
                    else if (lookup is ContentStream)
                    {
                        (lookup as ContentStream).ResolveReferences();
                        paletteData = (lookup as ContentStream).DataBytes();
                    }

                    chunkSize = (int)(GetWidth() * GetBitsPerComponent() + 7f) / 8;
                }

                if (bitDepth == 2)
                {
                    IStatusHolder lookup = null;
                    if (c.GetItem(3) is PdfReference)
                        lookup = (c.GetItem(3) as PdfReference).GetObject();
                    else
                        lookup = c.GetItem(3);

                    if (lookup is PdfString)
                    {
                        byte[] rawBytes = (lookup as PdfString).GetRawBytes();
                        if (rawBytes.Length >= 10 && (lookup as PdfString).GetText().StartsWith(""))
                        {
                            paletteData = new byte[rawBytes.Length - 10];
                            Array.Copy(rawBytes, 10, paletteData, 0, rawBytes.Length - 10);
                        }
                        else
                        {
                            paletteData = (lookup as PdfString).GetBytes();
                        }
                    }
                    else if (lookup is ContentStream)
                    {
                        (lookup as ContentStream).ResolveReferences();
                        paletteData = (lookup as ContentStream).DataBytes();
                    }

                    chunkSize = (int)(GetWidth() * GetBitsPerComponent() + 7f) / 8;
                    // Code 3 marks an indexed image whose base uses three samples per pixel,
                    // telling it apart from a plain three-sample image (code 2).
                    bitDepth = 3;
                }
            }
        }
        return colorSpaceName;
    }

    /// <summary>
    /// Returns the entry's name when it resolves to a name, or the first item of an array. It
    /// returns an empty string when resources or the entry is missing, or the entry is another
    /// type.
    /// </summary>
    private string ResolveColorSpaceName()
    {
        IStatusHolder colorSpace = null;
        string strErrorName = string.Empty;
        if (resources != null)
        {
            if (resources.ContainsKey(""))
            {
                colorSpace = resources.GetItem("");

                if (colorSpace is PdfReference)
                {
                    colorSpace = (colorSpace as PdfReference).GetObject();
                }

                if (colorSpace is PdfName)
                {
                    return (colorSpace as PdfName).GetName();
                }
                else
                {
                    if (colorSpace is PdfArray)
                    {
                        strErrorName = ((colorSpace as PdfArray).GetItem(0) as PdfName).GetName();
                    }
                }
            }
        }
        return strErrorName;
    }

    /// <summary>
    /// Collects names from one name, an array of names, a reference to an array, or a
    /// space-separated string. A reference to anything other than an array adds nothing, and a
    /// missing entry gives an empty array.
    /// </summary>
    private string[] ReadNameArray()
    {
        List<string> arrColorSpaceName = new List<string>();
        PdfArray nameArray;
        if (resources != null)
        {
            if (resources.ContainsKey(""))
            {
                var entry = resources.GetItem("");
                if (entry is PdfName)
                {
                    var arrName = (entry as PdfName).GetName();
                    arrColorSpaceName.Add(arrName);
                }
                else if ((nameArray = entry as PdfArray) != null)
                {
                    for (int i = 0; i < nameArray.Count(); i++)
                    {
                        var arrName = (nameArray.GetItem(i) as PdfName).GetName();
                        arrColorSpaceName.Add(arrName);
                    }
                }
                else if (entry is PdfReference)
                {
                    entry = (entry as PdfReference).GetObject();
                    PdfArray referencedArray = entry as PdfArray;
                    if (referencedArray != null)
                    {
                        for (int i = 0; i < referencedArray.Count(); i++)
                        {
                            var arrName = (referencedArray.GetItem(i) as PdfName).GetName();
                            arrColorSpaceName.Add(arrName);
                        }
                    }
                }
                else if (entry is PdfString)
                {
                    string text = (entry as PdfString).GetText();
                    text = text.Replace("", "");
                    text = text.Replace("", "");
                    text = text.Replace("", "");
                    // Splitting on a single space keeps empty parts, so consecutive spaces produce
                    // empty names in the result.
                    var parts = text.Split(new char[] { ' ' });
                    foreach (string part in parts)
                    {
                        arrColorSpaceName.Add(part);
                    }
                }
            }
        }
        return arrColorSpaceName.ToArray();
    }

    /// <summary>
    /// Reads one numeric entry, directly or through a reference, as the float from Priority(). It
    /// returns 0 when resources or the entry is missing.
    /// </summary>
    float ReadNumber()
    {
        float f = 0f;
        if (null != resources)
        {
            if (resources.ContainsKey(""))
            {
                PdfReference reference = resources.GetItem("") as PdfReference;
                if (reference != null)
                {
                    f = (reference.GetObject() as NumericPrimitive).Priority();
                }
                else
                {
                    f = (resources.GetItem("") as NumericPrimitive).Priority();
                }
            }
        }

        return f;
    }

    /// <summary>
    /// Builds the colour space for the given name against the current resources. Any exception
    /// thrown while creating it is swallowed, so the caller gets null instead.
    /// </summary>
    internal LanvoDex.General.Render.ColorSpace.PDFColorSpace GetColorSpace(string A_0)
    {
        LanvoDex.General.Render.ColorSpace.PDFColorSpace pdfColorSpace = null;
        try
        {
            pdfColorSpace = LanvoDex.General.Render.ColorSpace.PDFColorSpace.Create(new PdfName(A_0), resources);
            LanvoDex.General.Render.ColorSpace.AlternateColorSpace alternateColorSpace = pdfColorSpace as LanvoDex.General.Render.ColorSpace.AlternateColorSpace;
            if (null != alternateColorSpace)
            {
                pdfColorSpace = alternateColorSpace;
            }
        }
        catch (Exception)
        {
        }

        return pdfColorSpace;
    }
}

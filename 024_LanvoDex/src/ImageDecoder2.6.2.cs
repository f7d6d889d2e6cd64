/*
 * Reads image colour and parameter settings from PDF objects and the resources dictionary, and
 * stores the results in the decoder's shared fields. ResolveNameOperand takes a colour-space
 * operand: a name, a string, a bracketed string, an array or a reference. It sets bitsPerComponent
 * (a rounded-up byte count per row, from Width and ComponentCount) and a bitDepth code, and
 * sometimes ICC profile bytes, an alternate colour space, a function or range values. For its last
 * pair of array families it calls itself once on the base entry and then ReadLookupData, which
 * fills encodedData. The remaining methods each read one resources entry: a name, a list of names,
 * a number, or a colour space that comes back null if loading throws.
 */
using System;
using System.Collections.Generic;
using LanvoDex.Annotations;
using LanvoDex.General.Render.ColorSpace;
using LanvoDex.General.Render.Function;

internal partial class ImageDecoder2
{
    /// <summary>
    /// Besides returning the resolved name, this overwrites bitsPerComponent, bitDepth and related
    /// fields, so callers read those fields after the call.
    /// </summary>
    private string ResolveNameOperand(PdfObject operand, bool resolveBase)
    {
        string name = string.Empty;
        if (operand is PdfString)
        {
            string text = (operand as PdfString).Value;
            // A string wrapped in square brackets loses them and is reparsed with ParsePdfObjects,
            // so its contents are handled like a real array. The Length check keeps an empty
            // string away from the index tests.
            if (text.Length > 0 && text[0] == '[' && text[text.Length - 1] == ']')
            {
                text = text.Substring(1, text.Length - 2);
                operand = this.ParsePdfObjects(text);
            }
        }

        if (operand is PdfName || operand is PdfString)
        {
            if (operand is PdfName)
                name = (operand as PdfName).Value;
            else
                name = (operand as PdfString).Value;

            if (name == Pdf3DActivation.DecryptString("", 13) || name == Pdf3DActivation.DecryptString("", 13))
            {
                // This rounds up to whole bytes per row. For example, Width 10 and ComponentCount
                // 1 give (10 + 7) / 8 = 2.
                bitsPerComponent = ((int)Width() * ComponentCount() + 7) / 8;
                bitDepth = 0;
            }
            else if (name == Pdf3DActivation.DecryptString("", 13))
            {
                bitDepth = 1;
            }
            else if (name == Pdf3DActivation.DecryptString("", 13))
            {
                // The same rounding with three times the product: Width 10 and ComponentCount 8
                // give (240 + 7) / 8 = 30.
                bitsPerComponent = ((int)Width() * ComponentCount() * 3 + 7) / 8;
                bitDepth = 2;
            }
            return name;
        }

        PdfArray array;
        if (operand is PdfArray)
            array = operand as PdfArray;
        else
            array = (operand as PdfReference).Resolve() as PdfArray;
        // If a reference resolves to something other than an array, name is still empty and that
        // empty name is returned.
        if (array == null)
            return name;

        string family = string.Empty;
        // If the first element is not a name, family stays empty, no branch below matches, and the
        // empty name comes back.
        if (array[0] is PdfName)
            family = (array[0] as PdfName).Value;
        name = family;

        if (family == Pdf3DActivation.DecryptString("", 13))
        {
            // This family reads array[2] as the alternate colour space and array[3] as a function,
            // then marks the result with bitDepth 4.
            alternateColorSpace = PDFColorSpace.GetColorSpaceFromPdfObject(array[2], (PdfDictionary)null);
            adrg = PDFFunction.CreateFunction(array[3]);
            bitDepth = 4;
        }
        else if (family == Pdf3DActivation.DecryptString("", 13))
        {
            PdfStream profile;
            if (array[1] is PdfStream)
                profile = array[1] as PdfStream;
            else
                profile = (array[1] as PdfReference).Resolve() as PdfStream;
            // The component count comes from the profile stream's own dictionary. Counts other
            // than 1, 3 or 4 still return the name but leave the fields unchanged.
            int components = (BitmapConverter.GetDictionaryValue(profile, Pdf3DActivation.DecryptString("", 13)) as PdfNumber).IntValue;
            if (components == 1)
            {
                // The cast to int applies to the float sum before the integer division. For
                // example, Width 10 and ComponentCount 8 give 87, and 87 / 8 = 10.
                bitsPerComponent = (int)(Width() * ComponentCount() + 7f) / 8;
                profile.Decompress();
                bitDepth = 0;
                iccProfile = profile.GetData();
            }
            else if (components == 3)
            {
                bitsPerComponent = (int)(Width() * ComponentCount() * 3f + 7f) / 8;
                bitDepth = 2;
                profile.Decompress();
                iccProfile = profile.GetData();
            }
            else if (components == 4)
            {
                // The row width uses a multiplier of four, yet bitDepth is set to 1, the same code
                // as the second name test above.
                bitsPerComponent = (int)(Width() * ComponentCount() * 4f + 7f) / 8;
                bitDepth = 1;
                profile.Decompress();
                iccProfile = profile.GetData();
            }
        }
        else if (family == Pdf3DActivation.DecryptString("", 13))
        {
            bitsPerComponent = (int)(Width() * ComponentCount() + 7f) / 8;
            bitDepth = 0;
            if (array.Count == 2)
            {
                // This defaults to an empty dictionary. A reference that resolves to a
                // non-dictionary makes it null, and the null check below catches that.
                PdfDictionary parameters = new PdfDictionary();
                if (array[1] is PdfDictionary)
                    parameters = array[1] as PdfDictionary;
                else if (array[1] is PdfReference)
                    parameters = (array[1] as PdfReference).Resolve() as PdfDictionary;
                if (parameters != null
                    && parameters.ContainsName(Pdf3DActivation.DecryptString("", 13))
                    && parameters.GetValue(Pdf3DActivation.DecryptString("", 13)) is PdfArray)
                {
                    PdfArray values = parameters.GetValue(Pdf3DActivation.DecryptString("", 13)) as PdfArray;
                    // The array is sized from the entry's count, but only the first three values
                    // are copied. Any further slots stay 0.
                    adrf = new float[values.Count];
                    adrf[0] = (values[0] as PdfNumber).FloatValue;
                    adrf[1] = (values[1] as PdfNumber).FloatValue;
                    adrf[2] = (values[2] as PdfNumber).FloatValue;
                }
            }
        }
        else if (family == Pdf3DActivation.DecryptString("", 13))
        {
            // Only ComponentCount 1, 8 or 16 sets the three-times row width. Any other count
            // leaves the fields as they were.
            if (ComponentCount() == 1 || ComponentCount() == 8 || ComponentCount() == 16)
            {
                bitsPerComponent = (int)(Width() * ComponentCount() * 3f + 7f) / 8;
                bitDepth = 2;
            }
        }
        else if (family == Pdf3DActivation.DecryptString("", 13) || family == Pdf3DActivation.DecryptString("", 13))
        {
            // The nested call passes false. Because of that, a base entry of this same family does
            // not recurse again; it only returns its name.
            if (resolveBase)
            {
                string baseName = string.Empty;
                if (array[1] is PdfReference)
                    baseName = this.ResolveNameOperand((array[1] as PdfReference).Resolve(), false);
                else
                    baseName = this.ResolveNameOperand(array[1], false);
                // A match on this base name forces bitDepth 2, whatever the nested call set.
                if (baseName == Pdf3DActivation.DecryptString("", 13))
                    bitDepth = 2;

                // The nested call does not reset bitDepth for every base, so this test can also
                // see a value left over from before the call.
                if (bitDepth == 0 || bitDepth == 1 || bitDepth == 2 || bitDepth == 4)
                {
                    ReadLookupData(array[3]);
                    // This replaces the row width the nested call computed with a width that has
                    // no multiplier. The code then turns bitDepth 2 into 3.
                    bitsPerComponent = (int)(Width() * ComponentCount() + 7f) / 8;
                    if (bitDepth == 2)
                        bitDepth = 3;
                }
            }
        }
        return name;
    }

    /// <summary>
    /// This fills encodedData from a string or stream, resolving a reference first. Any other
    /// object type leaves encodedData untouched.
    /// </summary>
    private void ReadLookupData(PdfObject lookup)
    {
        if (lookup is PdfReference)
            lookup = (lookup as PdfReference).Resolve();
        if (lookup is PdfString)
        {
            PdfString lookupString = lookup as PdfString;
            byte[] bytes = lookupString.GetBytes();
            // When the string starts with this prefix, its first 10 bytes are skipped, so a
            // 30-byte string yields 20 bytes. Otherwise the decoded bytes are used.
            if (lookupString.Value.StartsWith(Pdf3DActivation.DecryptString("", 13)))
            {
                encodedData = new byte[bytes.Length - 10];
                Array.Copy(bytes, 10, encodedData, 0, bytes.Length - 10);
            }
            else
            {
                encodedData = lookupString.GetDecodedBytes();
            }
        }
        else if (lookup is PdfStream)
        {
            (lookup as PdfStream).Decompress();
            // The stream is decompressed before GetData, so encodedData holds the decompressed
            // bytes.
            encodedData = (lookup as PdfStream).GetData();
        }
    }

    /// <summary>
    /// This returns the entry's name, or the first element's name when the entry is an array. It
    /// returns empty when resources is null, the key is missing or the value has another type.
    /// </summary>
    private string ReadDictionaryName()
    {
        string name = string.Empty;
        if (resources == null)
            return string.Empty;
        if (resources.ContainsName(Pdf3DActivation.DecryptString("", 17)))
        {
            PdfObject obj = resources.GetValue(Pdf3DActivation.DecryptString("", 17));
            if (obj is PdfArray)
            {
                name = ((obj as PdfArray)[0] as PdfName).Value;
                return name;
            }
            else if (obj is PdfName)
            {
                name = (obj as PdfName).Value;
                return name;
            }
        }
        return String.Empty;
    }

    private string[] ReadNameArray()
    {
        List<string> tempStr = new List<string>();
        if (resources == null)
            return tempStr.ToArray();
        if (resources.ContainsName(Pdf3DActivation.DecryptString("", 9)))
        {
            PdfObject obj = resources.GetValue(Pdf3DActivation.DecryptString("", 9));
            if (obj is PdfName)
            {
                string str = (obj as PdfName).Value;
                tempStr.Add(str);
            }
            else if (obj is PdfString)
            {
                string str = (obj as PdfString).Value;
                // Three substrings are stripped before the split on single spaces. Consecutive
                // spaces therefore produce empty entries in the result.
                str = str.Replace(Pdf3DActivation.DecryptString("", 9), "");
                str = str.Replace(Pdf3DActivation.DecryptString("", 9), "");
                str = str.Replace(Pdf3DActivation.DecryptString("", 9), "");
                string[] strArr = str.Split(new char[] { ' ' });
                for (int i = 0; i < strArr.Length; i++)
                {
                    tempStr.Add(strArr[i]);
                }
            }
            else if (obj is PdfArray)
            {
                PdfArray nameArray = obj as PdfArray;
                for (int i = 0; i < nameArray.Count; i++)
                {
                    string str = (nameArray[i] as PdfName).Value;
                    tempStr.Add(str);
                }
            }
            else if (obj is PdfReference)
            {
                // A reference that resolves to anything but an array adds nothing, so the result
                // is empty.
                PdfObject resolved = (obj as PdfReference).Resolve();
                if (resolved is PdfArray)
                {
                    PdfArray nameArray = resolved as PdfArray;
                    for (int i = 0; i < nameArray.Count; i++)
                    {
                        string str = (nameArray[i] as PdfName).Value;
                        tempStr.Add(str);
                    }
                }
            }
        }
        return tempStr.ToArray();
    }

    /// <summary>
    /// This returns 0 when resources is null or the key is absent, and resolves a reference before
    /// reading its number.
    /// </summary>
    private float ReadFloatParameter()
    {
        float tempDecode = 0.0f;
        if (this.resources == null)
            return 0.0f;
        if (this.resources.ContainsName(Pdf3DActivation.DecryptString("", 5)))
        {
            PdfObject obj = this.resources.GetValue(Pdf3DActivation.DecryptString("", 5));
            PdfReference reference = obj as PdfReference;
            if (reference != null)
            {
                tempDecode = (reference.Resolve() as PdfNumber).FloatValue;
            }
            else
            {
                tempDecode = (this.resources.GetValue(Pdf3DActivation.DecryptString("", 5)) as PdfNumber).FloatValue;
            }
        }
        return tempDecode;
    }

    private PDFColorSpace LoadColorSpace(String colorSpaceName)
    {
        PDFColorSpace tempAlternateColorSpace = null;
        try
        {
            // Any exception during lookup is swallowed, so the caller receives null and has to
            // handle that itself.
            tempAlternateColorSpace = PDFColorSpace.GetColorSpaceFromPdfObject(new PdfName(colorSpaceName), resources);
        }
        catch (Exception)
        {
        }
        return tempAlternateColorSpace;
    }
}

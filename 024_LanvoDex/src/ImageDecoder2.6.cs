/*
 * Reads entries of the dictionary held in imageDic and of a color-space object, and records the
 * results in fields shared across ImageDecoder2. ReadImageData is the core. It takes a name,
 * either the object's own or the first element of an array, and compares it with keys from
 * PdfNamedAction.b. It then sets CompressionLevel and componentsNumber, plus colorSpace,
 * imageDecodeFunction, IccProfile, decode or maskData depending on the branch, and recurses once
 * for a base entry. ReadColorSpaceName, ReadNameArray and ReadNumber each look up dictionary keys
 * and return an empty or zero value when imageDic is null or the key is absent. LoadColorSpace
 * turns a name into a PDFColorSpace.
 */
using System;
using System.Collections.Generic;
using LanvoDex.Actions;
using LanvoDex.General.Render.ColorSpace;
using LanvoDex.General.Render.Function;

internal partial class ImageDecoder2
{
    /// <summary>
    /// Returns the selected name and fills fields as a side effect, so the fields reflect the most
    /// recent call. blackIs1 gates the last branch, which recurses and reads lookup bytes; the
    /// recursion passes false, so it never goes more than one level deep.
    /// </summary>
    private string ReadImageData(PdfObject iObj, bool blackIs1)
    {
        string name = string.Empty;
        string text = null;
        PdfArray colorArray = null;
        string family = null;
        // pos is the second argument to every PdfNamedAction.b call in this method.
        int pos = 3;

        if (iObj is PdfStringObject)
        {
            text = ((PdfStringObject)iObj).Value;
            // A bracketed string such as "[a b]" is reduced to "a b" and reparsed as an array, so
            // it takes the array path below.
            if (text.Length > 0 && text[0] == '[' && text[text.Length - 1] == ']')
            {
                text = text.Substring(1, text.Length - 2);
                iObj = ParsePdfArray(text);
            }
        }

        if (iObj is PdfName || iObj is PdfStringObject)
        {
            if (iObj is PdfName)
            {
                name = (iObj as PdfName).GetEncodedValue();
            }
            else
            {
                name = (iObj as PdfStringObject).Value;
            }

            if (name == null)
            {
                // A null name is returned unchanged and no fields are touched.
                return name;
            }

            if (name == PdfNamedAction.b("", pos) || name == PdfNamedAction.b("", pos))
            {
                // The +7 makes the integer division round up to whole bytes: (int)Zoom() = 9 and
                // Rotation() = 1 give (9 + 7) / 8 = 2.
                CompressionLevel = ((int)Zoom() * Rotation() + 7) / 8;
                componentsNumber = 0;
            }
            else if (name == PdfNamedAction.b("dbgkb", pos))
            {
                componentsNumber = 1;
            }
            else if (name == PdfNamedAction.b("", pos))
            {
                // Same rounding with three samples per unit: Zoom() = 5 and Rotation() = 8 give
                // (120 + 7) / 8 = 15.
                CompressionLevel = ((int)Zoom() * Rotation() * 3 + 7) / 8;
                componentsNumber = 2;
            }
            // The scalar-name path always ends here and never reaches the array handling.
            return name;
        }

        if (iObj is PdfArray)
        {
            colorArray = iObj as PdfArray;
        }
        else
        {
            // Anything that is not an array goes through alie(), and the result is kept only if it
            // is a PdfArray; otherwise colorArray is null and the next check returns.
            colorArray = (iObj as PdfReference).alie() as PdfArray;
        }

        if (colorArray == null)
        {
            return name;
        }

        family = string.Empty;
        if (colorArray.aown(0) is PdfName)
        {
            family = (colorArray.aown(0) as PdfName).GetEncodedValue();
        }
        // From here the returned name is the first element's name, or the empty string when that
        // element is not a PdfName.
        name = family;
        if (family == null)
        {
            return name;
        }

        if (family == PdfNamedAction.b("", pos))
        {
            // Element 2 is parsed with no dictionary and element 3 is turned into a function; this
            // branch alone sets componentsNumber to 4.
            this.colorSpace = PDFColorSpace.Parse(colorArray.aown(2), (PdfDictionary)null);
            imageDecodeFunction = PDFFunction.cpf(colorArray.aown(3));
            componentsNumber = 4;
        }
        else if (family == PdfNamedAction.b("", pos))
        {
            PdfStream profileStream = null;
            if (colorArray.aown(1) is PdfStream)
            {
                profileStream = colorArray.aown(1) as PdfStream;
            }
            else
            {
                profileStream = (colorArray.aown(1) as PdfReference).alie() as PdfStream;
            }

            // The number read from the stream's entry selects the branch: 1 maps to
            // componentsNumber 0, 3 maps to 2, and 4 maps to 1; any other count leaves the fields
            // unchanged but still returns the family name.
            int components = (BitmapComposer.GetEntry((PdfObject)profileStream, PdfNamedAction.b("", pos)) as PdfNumber).admf();
            if (components == 1)
            {
                CompressionLevel = (int)(Zoom() * Rotation() + 7f) / 8;
                // som() is called before soi() in every branch that reads stream bytes, including
                // the lookup stream below.
                profileStream.som();
                componentsNumber = 0;
                IccProfile = profileStream.soi();
            }
            else if (components == 3)
            {
                CompressionLevel = (int)(Zoom() * Rotation() * 3f + 7f) / 8;
                componentsNumber = 2;
                profileStream.som();
                IccProfile = profileStream.soi();
            }
            else if (components == 4)
            {
                CompressionLevel = (int)(Zoom() * Rotation() * 4f + 7f) / 8;
                componentsNumber = 1;
                profileStream.som();
                IccProfile = profileStream.soi();
            }
            return (colorArray.aown(0) as PdfName).GetEncodedValue();
        }
        else if (family == PdfNamedAction.b("", pos))
        {
            CompressionLevel = (int)(Zoom() * Rotation() + 7f) / 8;
            componentsNumber = 0;
            // Only a two-element array is examined for a parameter dictionary; the dereferenced
            // target may not be a dictionary, so param can end up null, which is why it is checked
            // next.
            if (colorArray.Count == 2)
            {
                PdfDictionary param = new PdfDictionary();
                if (colorArray.aown(1) is PdfDictionary)
                {
                    param = colorArray.aown(1) as PdfDictionary;
                }
                else if (colorArray.aown(1) is PdfReference)
                {
                    param = (colorArray.aown(1) as PdfReference).alie() as PdfDictionary;
                }

                if (param != null
                    && param.jrx(PdfNamedAction.b("", pos))
                    && param.jrm(PdfNamedAction.b("", pos)) is PdfArray)
                {
                    PdfArray values = param.jrm(PdfNamedAction.b("", pos)) as PdfArray;
                    // decode is sized to the array's Count, but only indices 0 to 2 are filled and
                    // the rest stay 0; with fewer than three values, decode keeps its previous
                    // value.
                    if (values.Count >= 3)
                    {
                        decode = new float[values.Count];
                        decode[0] = (values.aown(0) as PdfNumber).admg();
                        decode[1] = (values.aown(1) as PdfNumber).admg();
                        decode[2] = (values.aown(2) as PdfNumber).admg();
                    }
                }
            }
        }
        else if (family == PdfNamedAction.b("", pos))
        {
            // Only a Rotation() of 1, 8 or 16 updates the fields; any other value leaves them as
            // they were.
            if (Rotation() == 1 || Rotation() == 8 || Rotation() == 16)
            {
                CompressionLevel = (int)(Zoom() * Rotation() * 3f + 7f) / 8;
                componentsNumber = 2;
            }
        }
        else if (family == PdfNamedAction.b("", pos) || family == PdfNamedAction.b("", pos))
        {
            // The recursive calls below pass false, so a nested entry of this family returns at
            // this point.
            if (!blackIs1)
            {
                return name;
            }

            string baseName = string.Empty;
            if (colorArray.aown(1) is PdfReference)
            {
                // The nested call sets componentsNumber and CompressionLevel for the base entry,
                // and the check at 189 reads them.
                baseName = ReadImageData((colorArray.aown(1) as PdfReference).alie(), false);
            }
            else
            {
                baseName = ReadImageData(colorArray.aown(1), false);
            }

            // A base name equal to this key forces componentsNumber to 2, whatever the nested call
            // set.
            if (baseName == PdfNamedAction.b("", pos))
            {
                componentsNumber = 2;
            }

            // Any other componentsNumber skips the lookup data and keeps the CompressionLevel set
            // by the nested call.
            if (componentsNumber == 0 || componentsNumber == 4 || componentsNumber == 1 || componentsNumber == 2)
            {
                string prefix;
                if (componentsNumber == 1)
                {
                    prefix = PdfNamedAction.b("", pos);
                }
                else if (componentsNumber == 2)
                {
                    prefix = PdfNamedAction.b("", pos);
                }
                else
                {
                    prefix = PdfNamedAction.b("", pos);
                }

                // Element 3 holds the lookup data; a reference is followed once through alie().
                PdfObject lookup = colorArray.aown(3);
                if (lookup is PdfReference)
                {
                    lookup = (lookup as PdfReference).alie();
                }

                if (lookup is PdfStringObject)
                {
                    PdfStringObject lookupString = lookup as PdfStringObject;
                    byte[] bytes = lookupString.GetEncodedBytes();
                    // With the prefix and at least 10 bytes, the first 10 bytes are dropped: 30
                    // bytes give a 20-byte maskData copied from offset 10. Otherwise GetByteBuffer
                    // supplies the bytes unchanged.
                    if (lookupString.Value.StartsWith(prefix) && bytes != null && bytes.Length >= 10)
                    {
                        maskData = new byte[bytes.Length - 10];
                        Array.Copy(bytes, 10, maskData, 0, bytes.Length - 10);
                    }
                    else
                    {
                        maskData = lookupString.GetByteBuffer();
                    }
                }
                else if (lookup is PdfStream)
                {
                    (lookup as PdfStream).som();
                    maskData = (lookup as PdfStream).soi();
                }

                // This replaces the nested call's CompressionLevel with the one-sample formula,
                // and a 2 becomes 3, which marks the lookup-based result apart from a direct 2.
                CompressionLevel = (int)(Zoom() * Rotation() + 7f) / 8;
                if (componentsNumber == 2)
                {
                    componentsNumber = 3;
                }
            }
        }

        return name;
    }

    /// <summary>
    /// Returns the entry's name, or the first element's name when the entry is an array; a null
    /// imageDic, a missing key or any other object type gives the empty string.
    /// </summary>
    private string ReadColorSpaceName()
    {
        PdfObject iObj = null;
        if (imageDic == null)
        {
            return string.Empty;
        }
        if (imageDic.jrx(PdfNamedAction.b("Kiwnl", 18)))
        {
            iObj = imageDic.jrm(PdfNamedAction.b("Kiwnl", 18));
            if (iObj is PdfReference)
            {
                // The entry is fetched again and passed through alie(), and only that result is
                // tested below.
                iObj = (imageDic.jrm(PdfNamedAction.b("Kiwnl", 18)) as PdfReference).alie();
            }
            if (iObj is PdfName)
            {
                return (iObj as PdfName).GetEncodedValue();
            }
            if (iObj is PdfArray)
            {
                // The first array element is read as a PdfName without a type check.
                return ((iObj as PdfArray).aown(0) as PdfName).GetEncodedValue();
            }
            return string.Empty;
        }
        else
        {
            return string.Empty;
        }
    }

    /// <summary>
    /// Gathers names from one entry, which may be a name, a string, an array, or a reference to an
    /// array; any other form, or a reference to a non-array, yields an empty array.
    /// </summary>
    private string[] ReadNameArray()
    {
        List<string> list = new List<string>();
        PdfArray array = null;
        string name1, name2;
        int i, j;
        int pos = 12;
        if (imageDic == null)
        {
            return list.ToArray();
        }
        if (!imageDic.jrx(PdfNamedAction.b("Hkfdp", pos)))
        {
            return list.ToArray();
        }
        if (imageDic.jrm(PdfNamedAction.b("Hkfdp", pos)) is PdfName)
        {
            name1 = (imageDic.jrm(PdfNamedAction.b("Hkfdp", pos)) as PdfName).GetEncodedValue();
            list.Add(name1);
        }
        else if (imageDic.jrm(PdfNamedAction.b("Hkfdp", pos)) is PdfStringObject)
        {
            string value = (imageDic.jrm(PdfNamedAction.b("Hkfdp", pos)) as PdfStringObject).Value;
            // Three substrings are removed, then the rest is split on single spaces, so adjacent
            // spaces leave empty items: "A  B" gives "A", "", "B".
            value = value.Replace(
                PdfNamedAction.b("Cjfof", pos), "");
            value = value.Replace(
                PdfNamedAction.b("<", pos), "");
            value = value.Replace(
                PdfNamedAction.b("Fjrcnk", pos), "");
            string[] items = value.Split(' ');
            for (j = 0; j < items.Length; j++)
            {
                name2 = items[j];
                list.Add(name2);
            }
        }
        else if (imageDic.jrm(PdfNamedAction.b("Hkfdp", pos)) is PdfArray)
        {
            array = imageDic.jrm(PdfNamedAction.b("Hkfdp", pos)) as PdfArray;
            for (i = 0; i < array.Count; i++)
            {
                name1 = (array.aown(i) as PdfName).GetEncodedValue();
                list.Add(name1);
            }
        }
        else if (imageDic.jrm(PdfNamedAction.b("Hkfdp", pos)) is PdfReference)
        {
            PdfObject target = (imageDic.jrm(PdfNamedAction.b("Hkfdp", pos)) as PdfReference).alie();
            if (target is PdfArray)
            {
                array = target as PdfArray;
                for (i = 0; i < array.Count; i++)
                {
                    name1 = (array.aown(i) as PdfName).GetEncodedValue();
                    list.Add(name1);
                }
            }
        }
        return list.ToArray();
    }

    /// <summary>
    /// Returns 0 when imageDic is null or the first key is absent.
    /// </summary>
    private float ReadNumber()
    {
        PdfReference width = null;
        float imageWidth = 0f;
        int pos = 19;
        if (imageDic == null)
        {
            return 0f;
        }

        if (!imageDic.jrx(PdfNamedAction.b("IewpInkb", pos)))
        {
            return imageWidth;
        }

        // The as-cast gives null when the entry is not a reference, and in that case the number is
        // read from a second key instead.
        width = imageDic.jrm(PdfNamedAction.b("IewpInkb", pos)) as PdfReference;
        if (width != null)
        {
            imageWidth = (width.alie() as PdfNumber).admg();
        }
        else
        {
            imageWidth = (imageDic.jrm(PdfNamedAction.b("XieP", pos)) as PdfNumber).admg();
        }

        return imageWidth;
    }

    /// <summary>
    /// Wraps the name in a PdfName and parses it against imageDic.
    /// </summary>
    internal PDFColorSpace LoadColorSpace(string color_Space_Name)
    {
        PDFColorSpace color_Space = null;
        try
        {
            color_Space = PDFColorSpace.Parse((PdfObject)new PdfName(
                color_Space_Name), imageDic);
            // Both paths return the same parsed object; if Parse throws, color_Space stays null
            // and the empty catch hides the exception.
            AlternateColorSpace acs = color_Space as AlternateColorSpace;
            if (null != acs)
            {
                color_Space = acs;
                return color_Space;
            }
        }
        catch { }
        return color_Space;
    }
}

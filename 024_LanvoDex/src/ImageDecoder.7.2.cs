/*
 * Works out an image's colour space from a PDF object and records what goes with it in decoder
 * fields: the bytes per row in asfl, a bitDepth code, and palette, profile or function data.
 * ResolveColorSpaceName accepts a name, a bracketed string that is re-parsed into objects, an
 * array, or a reference to an array. For indexed-style arrays it calls itself with resolveIndexed
 * false to classify the base space, then reads the palette through ReadLookupTable. The other
 * helpers read entries of the asfd dictionary and return empty or zero values when asfd is null or
 * lacks the key.
 */
using System;
using System.Collections.Generic;
using LanvoDex.Actions;
using LanvoDex.General.Render.ColorSpace;
using LanvoDex.General.Render.Function;

internal partial class ImageDecoder
{
    #region Methods

    /// <summary>
    /// Resolves the colour space name of an image and sets up the row size,
    /// colour mode and palette data that belong to it.
    /// </summary>
    private string ResolveColorSpaceName(PdfObject2 colorSpaceObject, bool resolveIndexed)
    {
        string colorSpaceName = string.Empty;

        // A string shaped like "[ ... ]" holds an inline array as text; stripping the brackets and
        // parsing the rest lets the array branch below handle it, while an unbracketed string
        // falls through to the name branch.
        if (colorSpaceObject is PdfString)
        {
            string text = (colorSpaceObject as PdfString).GetText();
            if (text.Length > 0 && text[0] == '[' && text[text.Length - 1] == ']')
            {
                text = text.Substring(1, text.Length - 2);//remove the [ and ] chars.
                colorSpaceObject = ParseObjects(text);
            }
        }

        #region Name to process
        if (colorSpaceObject is PdfName2 || colorSpaceObject is PdfString)
        {
            if (colorSpaceObject is PdfName2)
                colorSpaceName = (colorSpaceObject as PdfName2).GetValue();
            else
                colorSpaceName = (colorSpaceObject as PdfString).GetText();

            if (colorSpaceName == PdfNamedAction.b("", 1) || colorSpaceName == PdfNamedAction.b("", 1))
            {
                // Row size in bytes rounds the bit count up to whole bytes: Resolution 10 at 1 bit
                // per component gives (10*1+7)/8 = 2 bytes.
                asfl = ((int)Resolution * BitsPerComponent + 7) / 8;
                bitDepth = 0;
            }
            else if (colorSpaceName == PdfNamedAction.b("", 1))
            {
                bitDepth = 1;
            }
            else if (colorSpaceName == PdfNamedAction.b("", 1))
            {
                // Three components per pixel: Resolution 10 at 8 bits gives (240+7)/8 = 30 bytes.
                asfl = ((int)Resolution * BitsPerComponent * 3 + 7) / 8;
                bitDepth = 2;
            }
            // A plain name returns here even when no comparison matched, leaving asfl and bitDepth
            // as they were.
            return colorSpaceName;
        }
        #endregion

        #region Array to process
        PdfArray array = null;
        // A reference is resolved, and if it does not lead to an array the method returns the
        // empty name.
        if (colorSpaceObject is PdfArray)
            array = colorSpaceObject as PdfArray;
        else
            array = (colorSpaceObject as PdfReference).Resolve() as PdfArray;

        if (array == null)
            return colorSpaceName;

        string family = string.Empty;
        // family stays empty when the first item is not a name, so no branch below matches and the
        // empty string is returned.
        if (array.GetItem(0) is PdfName2)
            family = (array.GetItem(0) as PdfName2).GetValue();
        colorSpaceName = family;

        if (family == PdfNamedAction.b("", 1))
        {
            // Item 2 becomes alternateColorSpace and item 3 becomes the function in asft, with
            // bitDepth 4 marking this case for the indexed branch.
            alternateColorSpace = PDFColorSpace.Create(array.GetItem(2), null);
            asft = PDFFunction.Create(array.GetItem(3));
            bitDepth = 4;
        }
        else if (family == PdfNamedAction.b("", 1))
        {
            PdfStream profile = null;
            if (array.GetItem(1) is PdfStream)
                profile = array.GetItem(1) as PdfStream;
            else
                profile = (array.GetItem(1) as PdfReference).Resolve() as PdfStream;

            // The profile's component count picks the row size and bitDepth: 1 gives 0, 3 gives 2,
            // 4 gives 1; e.g. 4 components, Resolution 5, 8 bits gives (160+7)/8 = 20 bytes. Other
            // counts leave the fields unchanged but still return the family name.
            int components = (BitmapHelper.GetEntry(profile, PdfNamedAction.b("", 1)) as PdfNumber).GetIntValue();
            if (components == 1)
            {
                asfl = (int)(Resolution * BitsPerComponent + 7f) / 8;
                // In each case WriteObjectTree runs before GetBytes, and the profile bytes end up
                // in dataBuffer.
                profile.WriteObjectTree();
                bitDepth = 0;
                dataBuffer = profile.GetBytes();
            }
            else if (components == 3)
            {
                asfl = (int)(Resolution * BitsPerComponent * 3f + 7f) / 8;
                bitDepth = 2;
                profile.WriteObjectTree();
                dataBuffer = profile.GetBytes();
            }
            else if (components == 4)
            {
                asfl = (int)(Resolution * BitsPerComponent * 4f + 7f) / 8;
                bitDepth = 1;
                profile.WriteObjectTree();
                dataBuffer = profile.GetBytes();
            }
            return (array.GetItem(0) as PdfName2).GetValue();
        }
        else if (family == PdfNamedAction.b("", 1))
        {
            asfl = (int)(Resolution * BitsPerComponent + 7f) / 8;
            bitDepth = 0;

            // Only a two-item array has its parameter dictionary read, inline or by reference; a
            // reference that does not resolve to a dictionary leaves parameters null and the check
            // below is skipped.
            if (array.GetCount() == 2)
            {
                PdfDictionary parameters = new PdfDictionary();
                if (array.GetItem(1) is PdfDictionary)
                    parameters = array.GetItem(1) as PdfDictionary;
                else if (array.GetItem(1) is PdfReference)
                    parameters = (array.GetItem(1) as PdfReference).Resolve() as PdfDictionary;

                if (parameters != null
                    && parameters.HasKey(PdfNamedAction.b("", 1))
                    && parameters.GetItem(PdfNamedAction.b("", 1)) is PdfArray)
                {
                    PdfArray values = parameters.GetItem(PdfNamedAction.b("", 1)) as PdfArray;
                    if (values.GetCount() >= 3)
                    {
                        // asfs is sized to the whole array but only its first three slots are
                        // filled, so a longer array leaves the remaining slots at zero.
                        asfs = new float[values.GetCount()];
                        asfs[0] = (values.GetItem(0) as PdfNumber).GetFloatValue();
                        asfs[1] = (values.GetItem(1) as PdfNumber).GetFloatValue();
                        asfs[2] = (values.GetItem(2) as PdfNumber).GetFloatValue();
                    }
                }
            }
        }
        else if (family == PdfNamedAction.b("", 1))
        {
            // Only 1, 8 or 16 bits per component set the three-component row size; any other depth
            // leaves asfl and bitDepth unchanged.
            if (BitsPerComponent == 1 || BitsPerComponent == 8 || BitsPerComponent == 16)
            {
                asfl = (int)(Resolution * BitsPerComponent * 3f + 7f) / 8;
                bitDepth = 2;
            }
        }
        else if (family == PdfNamedAction.b("", 1) || family == PdfNamedAction.b("", 1))
        {
            // When resolveIndexed is false this branch does nothing and the family name is
            // returned, which keeps the recursive call below from expanding a nested indexed base.
            if (resolveIndexed)
            {
                string baseName = string.Empty;
                if (array.GetItem(1) is PdfReference)
                    baseName = ResolveColorSpaceName((array.GetItem(1) as PdfReference).Resolve(), false);
                else
                    baseName = ResolveColorSpaceName(array.GetItem(1), false);

                // A base with this name is set to bitDepth 2 whatever the recursive call left
                // there.
                if (baseName == PdfNamedAction.b("", 1))
                    bitDepth = 2;

                // Each case reads the palette and sizes a row as one index per pixel: Resolution
                // 10 at 4 bits gives (40+7)/8 = 5 bytes.
                if (bitDepth == 0 || bitDepth == 4)
                {
                    ReadLookupTable(array);
                    asfl = (int)(Resolution * BitsPerComponent + 7f) / 8;
                }
                if (bitDepth == 1)
                {
                    ReadLookupTable(array);
                    asfl = (int)(Resolution * BitsPerComponent + 7f) / 8;
                }
                if (bitDepth == 2)
                {
                    ReadLookupTable(array);
                    asfl = (int)(Resolution * BitsPerComponent + 7f) / 8;
                    // bitDepth 3 marks a palette over a three-component base, apart from the
                    // direct three-component value 2.
                    bitDepth = 3;
                }
            }
        }
        #endregion

        return colorSpaceName;
    }

    /// <summary>
    /// Reads the palette of an indexed colour space from its lookup entry.
    /// </summary>
    private void ReadLookupTable(PdfArray array)
    {
        // Item 3 of the colour-space array holds the lookup data, either inline or through a
        // reference.
        PdfObject2 lookup = null;
        if (array.GetItem(3) is PdfReference)
            lookup = (array.GetItem(3) as PdfReference).Resolve();
        else
            lookup = array.GetItem(3);

        if (lookup is PdfString)
        {
            byte[] raw = (lookup as PdfString).GetRawBytes();
            // When the raw bytes number at least 10 and the text starts with the given prefix, the
            // first 10 bytes are dropped: 778 raw bytes give a 768-byte palette. Otherwise the
            // decoded bytes are used.
            if (raw.Length >= 10 && (lookup as PdfString).GetText().StartsWith(PdfNamedAction.b("", 1)))
            {
                palette = new byte[raw.Length - 10];
                Array.Copy(raw, 10, palette, 0, raw.Length - 10);
            }
            else
            {
                palette = (lookup as PdfString).GetDecodedBytes();
            }
        }
        else if (lookup is PdfStream)
        {
            (lookup as PdfStream).WriteObjectTree();
            // A stream lookup is read with GetBytes after WriteObjectTree; a lookup that is
            // neither string nor stream leaves palette unchanged.
            palette = (lookup as PdfStream).GetBytes();
        }
    }

    /// <summary>
    /// Returns the name stored under one key of asfd, resolving a reference first; for an array it
    /// takes the first item's name, and it returns an empty string when asfd is null, the key is
    /// missing or the entry is another type.
    /// </summary>
    private string ReadColorSpaceName()
    {
        string name = string.Empty;
        if (asfd == null)
            return name;
        if (!asfd.HasKey(PdfNamedAction.b("", 0)))
            return name;

        PdfObject2 entry = asfd.GetItem(PdfNamedAction.b("", 0));
        if (entry is PdfReference)
            entry = (asfd.GetItem(PdfNamedAction.b("", 0)) as PdfReference).Resolve();

        if (entry is PdfName2)
            return (entry as PdfName2).GetValue();
        if (entry is PdfArray)
            name = ((entry as PdfArray).GetItem(0) as PdfName2).GetValue();
        return name;
    }

    /// <summary>
    /// Gathers names from one asfd entry: a single name, a space-separated string, an array of
    /// names, or a reference to such an array; a null asfd or missing key gives an empty array.
    /// </summary>
    private string[] ReadStringArray()
    {
        List<string> names = new List<string>();
        if (asfd == null)
            return names.ToArray();
        if (!asfd.HasKey(PdfNamedAction.b("", 13)))
            return names.ToArray();

        if (asfd.GetItem(PdfNamedAction.b("", 13)) is PdfName2)
        {
            string name = (asfd.GetItem(PdfNamedAction.b("", 13)) as PdfName2).GetValue();
            names.Add(name);
        }

        if (asfd.GetItem(PdfNamedAction.b("", 13)) is PdfString)
        {
            string text = (asfd.GetItem(PdfNamedAction.b("", 13)) as PdfString).GetText();
            text = text.Replace(PdfNamedAction.b("", 13), "");
            text = text.Replace(PdfNamedAction.b("", 13), "");
            text = text.Replace(PdfNamedAction.b("", 13), "");
            // Split keeps empty entries, so repeated spaces add empty strings to the result.
            string[] parts = text.Split(new char[] { ' ' });
            for (int i = 0; i < parts.Length; i++)
                names.Add(parts[i]);
        }

        if (asfd.GetItem(PdfNamedAction.b("", 13)) is PdfArray)
        {
            PdfArray items = asfd.GetItem(PdfNamedAction.b("", 13)) as PdfArray;
            for (int i = 0; i < items.GetCount(); i++)
                names.Add((items.GetItem(i) as PdfName2).GetValue());
        }

        // Only a reference that resolves to an array contributes; a reference to any other object
        // adds nothing.
        if (asfd.GetItem(PdfNamedAction.b("", 13)) is PdfReference)
        {
            PdfObject2 target = (asfd.GetItem(PdfNamedAction.b("", 13)) as PdfReference).Resolve();
            if (target is PdfArray)
            {
                PdfArray items = target as PdfArray;
                for (int i = 0; i < items.GetCount(); i++)
                    names.Add((items.GetItem(i) as PdfName2).GetValue());
            }
        }

        return names.ToArray();
    }

    /// <summary>
    /// Reads a number from asfd, directly or through a reference, returning 0 when asfd is null or
    /// the key is missing.
    /// </summary>
    private float ReadFloatEntry2()
    {
        float value = 0f;
        if (asfd == null)
            return value;
        if (!asfd.HasKey(PdfNamedAction.b("", 17)))
            return value;

        PdfReference reference = asfd.GetItem(PdfNamedAction.b("", 17)) as PdfReference;
        if (reference != null)
            value = (reference.Resolve() as PdfNumber).GetFloatValue();
        else
            value = (asfd.GetItem(PdfNamedAction.b("", 17)) as PdfNumber).GetFloatValue();
        return value;
    }

    internal PDFColorSpace LoadColorSpace(string name)
    {
        PDFColorSpace colorSpace = null;
        // Any exception from PDFColorSpace.Create is caught and null is returned, so callers must
        // check the result.
        try
        {
            colorSpace = PDFColorSpace.Create(new PdfName2(name), asfd);
        }
        catch (Exception)
        {
        }
        return colorSpace;
    }

    #endregion
}

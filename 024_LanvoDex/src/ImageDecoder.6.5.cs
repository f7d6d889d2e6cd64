/*
 * Works out an image's color space from PDF objects and from the ancz dictionary, and records
 * decoding details in the decoder's fields along the way. ResolveColorSpaceName accepts a name, a
 * string (which may be a bracketed array written as text), an array, or a reference to one. It
 * returns a family name and, depending on the family, may set andh, andi, andf, andg, ando, andp
 * and andq, so code that reads those fields must call it first. For indexed-style arrays it calls
 * itself once on the base space with the fill flag cleared, and the andi value that call leaves
 * behind steers how the lookup data is handled. The three Read methods pull a name, a list of
 * names and a number from ancz under fixed keys, and CreateColorSpace builds a PDFColorSpace from
 * a name.
 */
using System;
using System.Collections.Generic;
using LanvoDex.General.Render.ColorSpace;
using LanvoDex.General.Render.Function;

internal partial class ImageDecoder
{
    #region Method

    /// <summary>
    /// Returns the color-space family name for vColorSpace, or an empty string when none is found,
    /// and sets decoder fields as a side effect. vIsFillColorSpace is true only at the outer call;
    /// the recursive call passes false, which keeps the indexed-style branch from running again on
    /// the base space.
    /// </summary>
    private string ResolveColorSpaceName(PdfObject vColorSpace, bool vIsFillColorSpace)
    {
        string vFillColorSpaceValue = string.Empty;

        if (vColorSpace is PdfString)
        {
            string vText = ((PdfString)vColorSpace).Value();
            if (vText.Length > 0)
            {
                // A string whose first and last characters are brackets, such as "[A B C]", is
                // treated as array text: the brackets are cut off, the inner text goes to
                // ParseObjectList, and the result replaces the string in the checks below.
                if (vText[0] == '[' && vText[vText.Length - 1] == ']')
                {
                    vText = vText.Substring(1, vText.Length - 2);
                    vColorSpace = ParseObjectList(vText);
                }
            }
        }

        if (vColorSpace is PdfName || vColorSpace is PdfString)
        {
            if (vColorSpace is PdfName)
            {
                vFillColorSpaceValue = ((PdfName)vColorSpace).aaxh();
            }
            else
            {
                vFillColorSpaceValue = ((PdfString)vColorSpace).Value();
            }

            if (vFillColorSpaceValue == LanvoDex.Actions.PdfNamedAction.b("", 11)
                || vFillColorSpaceValue == LanvoDex.Actions.PdfNamedAction.b("", 11))
            {
                // andh is the bit count ImageDpi() * ColorComponents() rounded up to whole bytes:
                // for 10 and 8, (80 + 7) / 8 = 10. The first two constants share this
                // one-component handling.
                andh = ((int)ImageDpi() * ColorComponents() + 7) / 8;
                andi = 0;
            }
            else if (vFillColorSpaceValue == LanvoDex.Actions.PdfNamedAction.b("", 11))
            {
                andi = 1;
            }
            else if (vFillColorSpaceValue == LanvoDex.Actions.PdfNamedAction.b("", 11))
            {
                // Three components per sample: for 10 and 8, (240 + 7) / 8 = 30 bytes.
                andh = ((int)ImageDpi() * ColorComponents() * 3 + 7) / 8;
                andi = 2;
            }
            // A bare name or string returns here; a name matching none of the constants leaves
            // andh and andi as they were.
            return vFillColorSpaceValue;
        }

        // Past this point vColorSpace is expected to be an array or a reference that resolves to
        // one; a reference to anything else gives null and an empty result.
        PdfArray colorSpaceArray = null;
        if (vColorSpace is PdfArray)
        {
            colorSpaceArray = vColorSpace as PdfArray;
        }
        else
        {
            colorSpaceArray = (vColorSpace as PdfReference).ahup() as PdfArray;
        }
        if (colorSpaceArray == null)
        {
            return vFillColorSpaceValue;
        }

        string family = string.Empty;
        // family stays empty when the first element is not a name, so none of the branches below
        // match and the empty string is returned.
        if (colorSpaceArray.akrz(0) is PdfName)
        {
            family = (colorSpaceArray.akrz(0) as PdfName).aaxh();
        }
        vFillColorSpaceValue = family;

        if (family == LanvoDex.Actions.PdfNamedAction.b("", 11))
        {
            // Elements 2 and 3 of this array are read as a color space and a function, and andi 4
            // marks this family.
            andq = PDFColorSpace.aqww(colorSpaceArray.akrz(2), (PdfDictionary)null);
            andp = PDFFunction.chd(colorSpaceArray.akrz(3));
            andi = 4;
        }
        else if (family == LanvoDex.Actions.PdfNamedAction.b("", 11))
        {
            PdfStream iccStream = null;
            if (colorSpaceArray.akrz(1) is PdfStream)
            {
                iccStream = colorSpaceArray.akrz(1) as PdfStream;
            }
            else
            {
                iccStream = (colorSpaceArray.akrz(1) as PdfReference).ahup() as PdfStream;
            }

            // The component count is read from the stream under a fixed key; counts 1, 3 and 4 set
            // andi to 0, 2 and 1, with one, three and four components per sample in andh. Any
            // other count leaves andh, andi and andf unchanged but still returns the family name.
            int components = (BitmapFactory.mkt((PdfObject)iccStream, LanvoDex.Actions.PdfNamedAction.b("", 11)) as PdfNumber).aawv();
            if (components == 1)
            {
                andh = (int)(ImageDpi() * ColorComponents() + 7f) / 8;
                // rhv is called on the stream before rhr, and rhr's result is kept in andf; the
                // lookup stream further down is read in the same order.
                iccStream.rhv();
                andi = 0;
                andf = iccStream.rhr();
            }
            else if (components == 3)
            {
                andh = (int)(ImageDpi() * ColorComponents() * 3f + 7f) / 8;
                andi = 2;
                iccStream.rhv();
                andf = iccStream.rhr();
            }
            else if (components == 4)
            {
                andh = (int)(ImageDpi() * ColorComponents() * 4f + 7f) / 8;
                andi = 1;
                iccStream.rhv();
                andf = iccStream.rhr();
            }
            return (colorSpaceArray.akrz(0) as PdfName).aaxh();
        }
        else if (family == LanvoDex.Actions.PdfNamedAction.b("", 11))
        {
            andh = (int)(ImageDpi() * ColorComponents() + 7f) / 8;
            andi = 0;
            // Only a two-element array is checked for a dictionary, and its entry under a fixed
            // key must be an array of at least three numbers. ando is sized to that array's full
            // length but only its first three slots are filled, so for six numbers slots 3 to 5
            // stay 0.
            if (colorSpaceArray.aksa() == 2)
            {
                PdfDictionary dictionary = new PdfDictionary();
                if (colorSpaceArray.akrz(1) is PdfDictionary)
                {
                    dictionary = colorSpaceArray.akrz(1) as PdfDictionary;
                }
                else if (colorSpaceArray.akrz(1) is PdfReference)
                {
                    dictionary = (colorSpaceArray.akrz(1) as PdfReference).ahup() as PdfDictionary;
                }

                if (dictionary != null
                    && dictionary.jfx(LanvoDex.Actions.PdfNamedAction.b("", 11))
                    && dictionary.jfm(LanvoDex.Actions.PdfNamedAction.b("", 11)) is PdfArray)
                {
                    PdfArray range = dictionary.jfm(LanvoDex.Actions.PdfNamedAction.b("", 11)) as PdfArray;
                    if (range.aksa() >= 3)
                    {
                        ando = new float[range.aksa()];
                        ando[0] = (range.akrz(0) as PdfNumber).aaww();
                        ando[1] = (range.akrz(1) as PdfNumber).aaww();
                        ando[2] = (range.akrz(2) as PdfNumber).aaww();
                    }
                }
            }
        }
        else if (family == LanvoDex.Actions.PdfNamedAction.b("", 11))
        {
            // andh and andi change only when ColorComponents() is 1, 8 or 16; other values leave
            // them as set earlier.
            if (ColorComponents() == 1 || ColorComponents() == 8 || ColorComponents() == 16)
            {
                andh = (int)(ImageDpi() * ColorComponents() * 3f + 7f) / 8;
                andi = 2;
            }
        }
        else if ((family == LanvoDex.Actions.PdfNamedAction.b("", 11)
                  || family == LanvoDex.Actions.PdfNamedAction.b("", 11))
                 && vIsFillColorSpace)
        {
            // The base space at element 1 is resolved by a recursive call with the fill flag
            // false, which sets andi and andh for the base before they are read here.
            string baseName = string.Empty;
            if (colorSpaceArray.akrz(1) is PdfReference)
            {
                baseName = this.ResolveColorSpaceName((colorSpaceArray.akrz(1) as PdfReference).ahup(), false);
            }
            else
            {
                baseName = this.ResolveColorSpaceName(colorSpaceArray.akrz(1), false);
            }

            if (baseName == LanvoDex.Actions.PdfNamedAction.b("", 11))
            {
                andi = 2;
            }

            // andi is a field, so if the recursive call set nothing, its value comes from earlier
            // use of the decoder. Any of the four listed values lets the lookup data at element 3
            // be read.
            if (andi == 0 || andi == 4 || andi == 1 || andi == 2)
            {
                PdfObject lookup = null;
                if (colorSpaceArray.akrz(3) is PdfReference)
                {
                    lookup = (colorSpaceArray.akrz(3) as PdfReference).ahup();
                }
                else
                {
                    lookup = colorSpaceArray.akrz(3);
                }

                if (lookup is PdfString)
                {
                    byte[] encoded = ((PdfString)lookup).EncodedBytes();
                    // When there are at least 10 encoded bytes and the decoded text starts with a
                    // fixed prefix, the first 10 bytes are skipped, so a 25-byte string yields 15
                    // bytes in andg.
                    if (encoded != null && encoded.Length >= 10
                        && (lookup as PdfString).Value().StartsWith(LanvoDex.Actions.PdfNamedAction.b("", 11)))
                    {
                        andg = new byte[encoded.Length - 10];
                        Array.Copy(encoded, 10, andg, 0, encoded.Length - 10);
                    }
                    else
                    {
                        andg = ((PdfString)lookup).Bytes();
                    }
                }
                else if (lookup is PdfStream)
                {
                    (lookup as PdfStream).rhv();
                    andg = (lookup as PdfStream).rhr();
                }

                // The lookup data holds one index per sample, so andh is recomputed for a single
                // component even when the base had three, and andi 2 becomes 3.
                andh = (int)(ImageDpi() * ColorComponents() + 7f) / 8;
                if (andi == 2)
                {
                    andi = 3;
                }
            }
        }
        return vFillColorSpaceValue;
    }

    /// <summary>
    /// Returns the name stored in ancz under a fixed key, or the first element of an array stored
    /// there. A reference is resolved once, and an empty string is returned when ancz is null, the
    /// key is absent or the value is neither a name nor an array.
    /// </summary>
    private string ReadBaseColorSpaceName()
    {
        string vFillColorSpaceValue = string.Empty;
        if (ancz != null)
        {
            if (ancz.jfx(LanvoDex.Actions.PdfNamedAction.b("", 5)))
            {
                PdfObject vFillColorSpaceArray = ancz.jfm(LanvoDex.Actions.PdfNamedAction.b("", 5));
                if (vFillColorSpaceArray is PdfReference)
                {
                    vFillColorSpaceArray = (ancz.jfm(LanvoDex.Actions.PdfNamedAction.b("", 5)) as PdfReference).ahup();
                }
                if (vFillColorSpaceArray is PdfName)
                {
                    return ((PdfName)vFillColorSpaceArray).aaxh();
                }
                if (vFillColorSpaceArray is PdfArray)
                {
                    vFillColorSpaceValue = (((PdfArray)vFillColorSpaceArray).akrz(0) as PdfName).aaxh();
                }
            }
        }
        return vFillColorSpaceValue;
    }

    /// <summary>
    /// Collects names from ancz under a fixed key. The value's type picks one of four forms: a
    /// single name, a string of space-separated tokens, an array of names, or a reference to such
    /// an array. The checks are separate ifs, but an object has only one of these types, so only
    /// one of them adds entries; an empty array is returned when nothing matches.
    /// </summary>
    private string[] ReadColorNames()
    {
        List<string> list= new List<string>();
        if (ancz != null && ancz.jfx(LanvoDex.Actions.PdfNamedAction.b("", 17)))
        {
            if (ancz.jfm(LanvoDex.Actions.PdfNamedAction.b("", 17)) is PdfName)
            {
                string decode = (ancz.jfm(LanvoDex.Actions.PdfNamedAction.b("", 17)) as PdfName).aaxh();
                list.Add( decode);
            }
            if (ancz.jfm(LanvoDex.Actions.PdfNamedAction.b("", 17)) is PdfString)
            {
                // Brackets and CRLF pairs are removed before splitting on single spaces, so "[A
                // B]" gives "A", "" and "B", with the empty token kept.
                string[] decodes = (ancz.jfm(LanvoDex.Actions.PdfNamedAction.b("", 17)) as PdfString).Value().Replace("[", "").Replace("]","").Replace("\r\n","").Split(new char[] { ' ' });
                for (int i = 0; i < decodes.Length; i++)
                {
                    string dec = decodes[i];
                    list.Add(dec);
                }
            }
            if (ancz.jfm(LanvoDex.Actions.PdfNamedAction.b("", 17)) is PdfArray)
            {
                string decode;
                PdfArray decodeArray = ancz.jfm(LanvoDex.Actions.PdfNamedAction.b("", 17)) as PdfArray;
                for (int i = 0; i < decodeArray.aksa(); i++)
                {
                    decode = (decodeArray.akrz(i) as PdfName).aaxh();
                    list.Add(decode);
                }
            }
            if (ancz.jfm(LanvoDex.Actions.PdfNamedAction.b("", 17)) is PdfReference)
            {
                PdfObject value = (ancz.jfm(LanvoDex.Actions.PdfNamedAction.b("", 17)) as PdfReference).ahup();
                if (value is PdfArray)
                {
                    PdfArray decodeArrays = value as PdfArray;
                    for (int i = 0; i < decodeArrays.aksa(); i++)
                    {
                        string data = (decodeArrays.akrz(i) as PdfName).aaxh();
                        list.Add( data);
                    }
                }
            }
        }
        return list.ToArray();
    }

    private float ReadNumber()
    {
        // 0 is returned when ancz is null or lacks the key.
        float minValue = 0;

        if (ancz != null)
        {
            if (ancz.jfx(LanvoDex.Actions.PdfNamedAction.b("", 13)))
            {
                // A reference is resolved to its number; otherwise the value itself is read as a
                // number.
                PdfReference minValueObject = ancz.jfm(LanvoDex.Actions.PdfNamedAction.b("", 13)) as PdfReference;
                if (minValueObject != null)
                {
                    PdfObject minVar = minValueObject.ahup();
                    minValue = (minVar as PdfNumber).aaww();
                }
                else
                {
                    minValue = (ancz.jfm(LanvoDex.Actions.PdfNamedAction.b("", 13)) as PdfNumber).aaww();
                }
            }
        }
        return minValue;
    }
    #endregion



    /// <summary>
    /// Creates the color space for the given color space name.
    /// </summary>
    /// <param name="vColorSpaceValue">Color space name, such as Indexed</param>
    /// <returns></returns>
    internal PDFColorSpace CreateColorSpace(string vColorSpaceValue)
    {
       PDFColorSpace tmpFillColorSpace = null;
       try
       {
           // The name is wrapped in a PdfName and resolved with ancz passed as the dictionary; any
           // exception during creation is caught and leaves the result null.
           PDFColorSpace cs = PDFColorSpace.aqww(new PdfName(vColorSpaceValue), this.ancz);
           AlternateColorSpace alternateCS = cs as AlternateColorSpace;
           if(alternateCS!=null)
               tmpFillColorSpace =alternateCS;
           else
               tmpFillColorSpace =cs;
       }
       catch(Exception)
       {
       }
       return tmpFillColorSpace;
    }

}

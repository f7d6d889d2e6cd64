/*
 * Reads color-space and decode settings out of PDF objects into the decoder's own fields.
 * ParseImageStream takes a name, a string, an array or a reference to an array. It matches the
 * leading name against strings from PdfNamedAction.DecryptString. It then sets BitsPerComponent,
 * Width, RawData, DecodedData, DecodeRanges, AlternateColorSpace and Function as side effects, and
 * returns the name it read. Width serves as a small code from 0 to 4; the last array form reads
 * that code after recursing once into its second entry. The Read helpers pull single values or
 * name lists out of pageDictionary, and CreateColorSpace turns a name into a PDFColorSpace using
 * pageDictionary.
 */
using System;
using System.Collections.Generic;

internal partial class ImageDecoder
{
    /// <summary>
    /// Returns the name read from A_0, or string.Empty or null when none can be read. Callers read
    /// the fields it sets afterwards. A_1 allows one level of recursion, and the recursive call
    /// passes false.
    /// </summary>
    private string ParseImageStream(PdfObject A_0, bool A_1)
    {
        string text = string.Empty;
        // Bare names and strings take this short path. Only three names change fields; any other
        // name is returned with no field touched.
        if (A_0 is PdfName || A_0 is PdfString)
        {
            if (A_0 is PdfName)
            {
                text = ((PdfName)A_0).GetValue();
            }
            else
            {
                text = ((PdfString)A_0).Text;
            }

            // GetValue or Text may yield null, which is returned before any comparison.
            if (text == null)
            {
                return text;
            }

            if (text == LanvoDex.Actions.PdfNamedAction.DecryptString("", 2))
            {
                // Gamma is cast to int before multiplying here, while the array paths multiply in
                // float. The +7 rounds up to whole bytes: Gamma 1 with ComponentCount 12 gives (12
                // + 7) / 8 = 2.
                this.BitsPerComponent = ((int)this.Gamma * this.ComponentCount + 7) / 8;
                this.Width = 0;
            }
            else if (text == LanvoDex.Actions.PdfNamedAction.DecryptString("", 2))
            {
                this.Width = 1;
            }
            else if (text == LanvoDex.Actions.PdfNamedAction.DecryptString("", 2))
            {
                // Three values per pixel: Gamma 1 and ComponentCount 8 give (24 + 7) / 8 = 3.
                this.BitsPerComponent = ((int)this.Gamma * this.ComponentCount * 3 + 7) / 8;
                this.Width = 2;
            }

            return text;
        }

        PdfArray pdfArray;
        if (A_0 is PdfArray)
        {
            pdfArray = A_0 as PdfArray;
        }
        else
        {
            // Only a PdfArray or a PdfReferenceHolder is expected here. Any other type makes the
            // as-cast return null, and the GetObject call then throws NullReferenceException.
            pdfArray = (A_0 as PdfReferenceHolder).GetObject() as PdfArray;
        }

        if (pdfArray == null)
        {
            return text;
        }

        string name = string.Empty;
        // When the first entry is not a PdfName, name stays string.Empty and is compared below
        // like any other value.
        if (pdfArray.GetItem(0) is PdfName)
        {
            name = (pdfArray.GetItem(0) as PdfName).GetValue();
        }

        text = name;
        if (name == null)
        {
            return text;
        }

        if (name == LanvoDex.Actions.PdfNamedAction.DecryptString("", 2))
        {
            // Reads entries 2 and 3 of the array, parsing the color space with no resources
            // dictionary. Width code 4 is checked later alongside code 0.
            this.AlternateColorSpace = LanvoDex.General.Render.ColorSpace.PDFColorSpace.Parse(pdfArray.GetItem(2), null);
            this.Function = LanvoDex.General.Render.Function.PDFFunction.Create(pdfArray.GetItem(3));
            this.Width = 4;
            return text;
        }

        if (name == LanvoDex.Actions.PdfNamedAction.DecryptString("", 2))
        {
            // Entry 1 is a stream, given inline or by reference. The number read from its
            // dictionary decides how many values each pixel carries.
            ContentStream stream;
            if (pdfArray.GetItem(1) is ContentStream)
            {
                stream = pdfArray.GetItem(1) as ContentStream;
            }
            else
            {
                stream = (pdfArray.GetItem(1) as PdfReferenceHolder).GetObject() as ContentStream;
            }

            // Only counts 1, 3 and 4 set fields; any other count leaves the fields unchanged but
            // still returns the name. Count 4 with Gamma 1 and ComponentCount 8 gives (32 + 7) / 8
            // = 4 and Width code 1.
            int components = (MatrixHelper.GetEntry((PdfObject)stream, LanvoDex.Actions.PdfNamedAction.DecryptString("", 2)) as PdfNumber).GetStatus();
            if (components == 1)
            {
                this.BitsPerComponent = (int)(this.Gamma * this.ComponentCount + 7f) / 8;
                stream.WriteObjectTree();
                this.Width = 0;
                this.RawData = stream.ToBytes();
            }
            else if (components == 3)
            {
                this.BitsPerComponent = (int)(this.Gamma * this.ComponentCount * 3f + 7f) / 8;
                this.Width = 2;
                stream.WriteObjectTree();
                this.RawData = stream.ToBytes();
            }
            else if (components == 4)
            {
                this.BitsPerComponent = (int)(this.Gamma * this.ComponentCount * 4f + 7f) / 8;
                this.Width = 1;
                stream.WriteObjectTree();
                this.RawData = stream.ToBytes();
            }

            // Reads the first entry again; the value equals text, set above.
            return (pdfArray.GetItem(0) as PdfName).GetValue();
        }

        if (name == LanvoDex.Actions.PdfNamedAction.DecryptString("", 2))
        {
            // These defaults are set before the structure checks, so every early return below
            // still leaves BitsPerComponent and Width updated.
            this.BitsPerComponent = (int)(this.Gamma * this.ComponentCount + 7f) / 8;
            this.Width = 0;
            // Requires exactly two entries: the name, then a dictionary given inline or by
            // reference.
            if (pdfArray.Count != 2)
            {
                return text;
            }

            // The empty dictionary stays when entry 1 is neither a dictionary nor a reference, so
            // the key check fails and the method returns. A reference to a non-dictionary gives
            // null instead.
            PdfDictionary dictionary = new PdfDictionary();
            if (pdfArray.GetItem(1) is PdfDictionary)
            {
                dictionary = pdfArray.GetItem(1) as PdfDictionary;
            }
            else if (pdfArray.GetItem(1) is PdfReferenceHolder)
            {
                dictionary = (pdfArray.GetItem(1) as PdfReferenceHolder).GetObject() as PdfDictionary;
            }

            if (dictionary == null)
            {
                return text;
            }

            if (!dictionary.ContainsKey(LanvoDex.Actions.PdfNamedAction.DecryptString("", 2)))
            {
                return text;
            }

            if (!(dictionary.GetItem(LanvoDex.Actions.PdfNamedAction.DecryptString("", 2)) is PdfArray))
            {
                return text;
            }

            PdfArray values = dictionary.GetItem(LanvoDex.Actions.PdfNamedAction.DecryptString("", 2)) as PdfArray;
            if (values.Count < 3)
            {
                return text;
            }

            // The array is sized to the full entry count, but only the first three numbers are
            // copied. With six entries, indexes 3 to 5 stay 0.
            this.DecodeRanges = new float[values.Count];
            this.DecodeRanges[0] = (values.GetItem(0) as PdfNumber).GetIndex();
            this.DecodeRanges[1] = (values.GetItem(1) as PdfNumber).GetIndex();
            this.DecodeRanges[2] = (values.GetItem(2) as PdfNumber).GetIndex();
            return text;
        }

        if (name == LanvoDex.Actions.PdfNamedAction.DecryptString("", 2))
        {
            // Only ComponentCount 8 or 16 sets fields; 8 with Gamma 1 gives (24 + 7) / 8 = 3.
            if (this.ComponentCount == 8 || this.ComponentCount == 16)
            {
                this.BitsPerComponent = (int)(this.Gamma * this.ComponentCount * 3f + 7f) / 8;
                this.Width = 2;
            }

            return text;
        }

        // Any unmatched name, or this last form when A_1 is false, returns the name with no
        // further changes.
        if (name != LanvoDex.Actions.PdfNamedAction.DecryptString("", 2) || !A_1)
        {
            return text;
        }

        // The recursive parse of entry 1 sets Width for the base space, and that code picks the
        // block below. Its return value is dropped, so this array's own name is returned.
        if (pdfArray.GetItem(1) is PdfReferenceHolder)
        {
            this.ParseImageStream((pdfArray.GetItem(1) as PdfReferenceHolder).GetObject(), false);
        }
        else
        {
            this.ParseImageStream(pdfArray.GetItem(1), false);
        }

        // At most one of the three lookup blocks runs, because only the last one changes Width (to
        // 3) and it comes after the others.
        if (this.Width == 0 || this.Width == 4)
        {
            PdfObject lookup = null;
            // Entry 3 holds the lookup data inline or by reference. A type other than string or
            // stream leaves DecodedData as it was.
            if (pdfArray.GetItem(3) is PdfReferenceHolder)
            {
                lookup = (pdfArray.GetItem(3) as PdfReferenceHolder).GetObject();
            }
            else
            {
                lookup = pdfArray.GetItem(3);
            }

            if (lookup is PdfString)
            {
                byte[] bytes = ((PdfString)lookup).GetEncodedBytes();
                // Strings with this prefix lose their first 10 encoded bytes. 25 bytes give a
                // 15-byte DecodedData copied from offset 10. 6 bytes give an empty array, and no
                // copy is made.
                if ((lookup as PdfString).Text.StartsWith(LanvoDex.Actions.PdfNamedAction.DecryptString("", 2)))
                {
                    int lookupLength = Math.Max(bytes.Length - 10, 0);
                    this.DecodedData = new byte[lookupLength];
                    if (lookupLength > 0)
                    {
                        Array.Copy(bytes, 10, this.DecodedData, 0, lookupLength);
                    }
                }
                else
                {
                    // Other strings use GetBytes rather than GetEncodedBytes.
                    this.DecodedData = ((PdfString)lookup).GetBytes();
                }
            }
            else if (lookup is ContentStream)
            {
                (lookup as ContentStream).WriteObjectTree();
                this.DecodedData = (lookup as ContentStream).ToBytes();
            }

            // BitsPerComponent is reset to the one-value size whatever the base set; Gamma 1 and
            // ComponentCount 8 give 1.
            this.BitsPerComponent = (int)(this.Gamma * this.ComponentCount + 7f) / 8;
        }

        // Code 1 comes from the four-value stream case.
        if (this.Width == 1)
        {
            PdfObject lookup = null;
            if (pdfArray.GetItem(3) is PdfReferenceHolder)
            {
                lookup = (pdfArray.GetItem(3) as PdfReferenceHolder).GetObject();
            }
            else
            {
                lookup = pdfArray.GetItem(3);
            }

            if (lookup is PdfString)
            {
                byte[] bytes = ((PdfString)lookup).GetEncodedBytes();
                if ((lookup as PdfString).Text.StartsWith(LanvoDex.Actions.PdfNamedAction.DecryptString("", 2)))
                {
                    int lookupLength = Math.Max(bytes.Length - 10, 0);
                    this.DecodedData = new byte[lookupLength];
                    if (lookupLength > 0)
                    {
                        Array.Copy(bytes, 10, this.DecodedData, 0, lookupLength);
                    }
                }
                else
                {
                    this.DecodedData = ((PdfString)lookup).GetBytes();
                }
            }
            else if (lookup is ContentStream)
            {
                (lookup as ContentStream).WriteObjectTree();
                this.DecodedData = (lookup as ContentStream).ToBytes();
            }

            this.BitsPerComponent = (int)(this.Gamma * this.ComponentCount + 7f) / 8;
        }

        if (this.Width == 2)
        {
            PdfObject lookup = null;
            if (pdfArray.GetItem(3) is PdfReferenceHolder)
            {
                lookup = (pdfArray.GetItem(3) as PdfReferenceHolder).GetObject();
            }
            else
            {
                lookup = pdfArray.GetItem(3);
            }

            if (lookup is PdfString)
            {
                byte[] bytes = ((PdfString)lookup).GetEncodedBytes();
                if ((lookup as PdfString).Text.StartsWith(LanvoDex.Actions.PdfNamedAction.DecryptString("", 2)))
                {
                    int lookupLength = Math.Max(bytes.Length - 10, 0);
                    this.DecodedData = new byte[lookupLength];
                    if (lookupLength > 0)
                    {
                        Array.Copy(bytes, 10, this.DecodedData, 0, lookupLength);
                    }
                }
                else
                {
                    this.DecodedData = ((PdfString)lookup).GetBytes();
                }
            }
            else if (lookup is ContentStream)
            {
                (lookup as ContentStream).WriteObjectTree();
                this.DecodedData = (lookup as ContentStream).ToBytes();
            }

            this.BitsPerComponent = (int)(this.Gamma * this.ComponentCount + 7f) / 8;
            // Code 3 marks that this block ran and replaced the three-value size the base set.
            this.Width = 3;
        }

        return text;
    }

    private string ReadFilterName()
    {
        string result = string.Empty;
        // The loop runs at most once and only acts as a breakable block. A missing pageDictionary
        // or key gives string.Empty.
        while (this.pageDictionary != null)
        {
            if (!this.pageDictionary.ContainsKey(LanvoDex.Actions.PdfNamedAction.DecryptString("", 1)))
            {
                break;
            }

            if (this.pageDictionary.GetItem(LanvoDex.Actions.PdfNamedAction.DecryptString("", 1)) is PdfName)
            {
                result = ((PdfName)this.pageDictionary.GetItem(LanvoDex.Actions.PdfNamedAction.DecryptString("", 1))).GetValue();
                break;
            }

            PdfArray pdfArray = this.pageDictionary.GetItem(LanvoDex.Actions.PdfNamedAction.DecryptString("", 1)) as PdfArray;
            // Only the first array entry is taken. An empty array, or a value of another type,
            // leaves string.Empty. A first entry that is not a PdfName makes the cast throw
            // InvalidCastException.
            if (pdfArray != null && pdfArray.Count > 0)
            {
                result = ((PdfName)pdfArray.GetItem(0)).GetValue();
                break;
            }

            break;
        }

        return result;
    }

    private string[] ReadFilterNames()
    {
        List<string> list = new List<string>();
        // Collects names from the value whether it is a name, a space-separated string, an array
        // or a reference to an array. A value has one type, so at most one of these adds entries.
        while (this.pageDictionary != null)
        {
            if (!this.pageDictionary.ContainsKey(LanvoDex.Actions.PdfNamedAction.DecryptString("", 2)))
            {
                break;
            }

            if (this.pageDictionary.GetItem(LanvoDex.Actions.PdfNamedAction.DecryptString("", 2)) is PdfName)
            {
                string text = ((PdfName)this.pageDictionary.GetItem(LanvoDex.Actions.PdfNamedAction.DecryptString("", 2))).GetValue();
                list.Add(text);
            }

            if (this.pageDictionary.GetItem(LanvoDex.Actions.PdfNamedAction.DecryptString("", 2)) is PdfString)
            {
                string text = ((PdfString)this.pageDictionary.GetItem(LanvoDex.Actions.PdfNamedAction.DecryptString("", 2))).Text;
                // Three substrings are removed before splitting on single spaces. Adjacent spaces
                // produce empty entries, which are added as they are.
                text = text.Replace(LanvoDex.Actions.PdfNamedAction.DecryptString("", 2), string.Empty);
                text = text.Replace(LanvoDex.Actions.PdfNamedAction.DecryptString("", 2), string.Empty);
                text = text.Replace(LanvoDex.Actions.PdfNamedAction.DecryptString("", 2), string.Empty);
                string[] array = text.Split(new char[] { ' ' });
                string[] array2 = array;
                int k = 0;
                while (k < array2.Length)
                {
                    string item = array2[k];
                    list.Add(item);
                    k++;
                }
            }

            if (this.pageDictionary.GetItem(LanvoDex.Actions.PdfNamedAction.DecryptString("", 2)) is PdfArray)
            {
                PdfArray pdfArray = this.pageDictionary.GetItem(LanvoDex.Actions.PdfNamedAction.DecryptString("", 2)) as PdfArray;
                int i = 0;
                while (i < pdfArray.Count)
                {
                    string text = ((PdfName)pdfArray.GetItem(i)).GetValue();
                    list.Add(text);
                    i++;
                }
            }

            // Inline values end the loop here. A reference is resolved, and only an array target
            // adds names. A non-name element in either array makes the cast throw.
            if (!(this.pageDictionary.GetItem(LanvoDex.Actions.PdfNamedAction.DecryptString("", 2)) is PdfReferenceHolder))
            {
                break;
            }

            PdfObject resolved = ((PdfReferenceHolder)this.pageDictionary.GetItem(LanvoDex.Actions.PdfNamedAction.DecryptString("", 2))).GetObject();
            if (!(resolved is PdfArray))
            {
                break;
            }

            PdfArray resolvedArray = resolved as PdfArray;
            int l = 0;
            while (l < resolvedArray.Count)
            {
                string item = ((PdfName)resolvedArray.GetItem(l)).GetValue();
                list.Add(item);
                l++;
            }

            break;
        }

        return list.ToArray();
    }

    private float ReadDecodeValue()
    {
        float result = 0f;
        // Returns 0 when pageDictionary or the key is missing. A reference is resolved once before
        // GetIndex reads the number. A value that is not a PdfNumber makes the cast throw
        // InvalidCastException.
        while (this.pageDictionary != null)
        {
            if (!this.pageDictionary.ContainsKey(LanvoDex.Actions.PdfNamedAction.DecryptString("", 19)))
            {
                break;
            }

            PdfObject value = this.pageDictionary.GetItem(LanvoDex.Actions.PdfNamedAction.DecryptString("", 19));
            PdfReferenceHolder holder = value as PdfReferenceHolder;
            if (PdfReferenceHolder.NotEquals(holder, null))
            {
                PdfObject resolved = holder.GetObject();
                result = ((PdfNumber)resolved).GetIndex();
                break;
            }

            result = ((PdfNumber)this.pageDictionary.GetItem(LanvoDex.Actions.PdfNamedAction.DecryptString("", 19))).GetIndex();
            break;
        }

        return result;
    }

    private LanvoDex.General.Render.ColorSpace.PDFColorSpace CreateColorSpace(string A_0)
    {
        LanvoDex.General.Render.ColorSpace.PDFColorSpace result = null;
        // Any exception from Parse is caught and null is returned, so callers must handle a null
        // color space.
        try
        {
            LanvoDex.General.Render.ColorSpace.PDFColorSpace pdfcolorSpace = LanvoDex.General.Render.ColorSpace.PDFColorSpace.Parse(new PdfName(A_0), this.pageDictionary);
            result = pdfcolorSpace;
            LanvoDex.General.Render.ColorSpace.AlternateColorSpace alternateColorSpace = pdfcolorSpace as LanvoDex.General.Render.ColorSpace.AlternateColorSpace;
            if (alternateColorSpace != null)
            {
                result = alternateColorSpace;
            }
        }
        catch (Exception)
        {
        }

        return result;
    }
}

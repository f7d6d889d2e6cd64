/*
 * Works out image pixel layout from a PDF color space and reads a few entries from the image's
 * resources dictionary. ReadImageStream accepts a name, a string, an array or a reference, and
 * picks a branch by comparing the name against string literals. Each branch writes to the shared
 * fields bytesPerPixel, bitDepth, colorSpace, vip, iccProfile, colorScale and colorKey. Byte
 * counts depend on this.ᜅ() and this.viv(), so those must already hold their values. The helpers
 * read this.resources and return an empty or zero value when an entry is absent.
 */
using System;
using System.Collections.Generic;
using LanvoDex.Actions;

internal partial class PdfImageDecoder
{
    /// <summary>
    /// Returns the color space family name and stores layout fields as a side effect. The
    /// allowIndexed flag limits the recursion done by the last array branch to one level.
    /// </summary>
    private string ReadImageStream(PdfObject colorSpaceObject, bool allowIndexed)
    {
        string name = string.Empty;
        if (colorSpaceObject is PdfString)
        {
            string text = (colorSpaceObject as PdfString).ᜆ();
            if (text.Length > 0)
            {
                // A string such as "[x y]" has its brackets removed and is parsed again, so the
                // result goes through the type checks below instead of staying a plain string.
                if (text[0] == '[' && text[text.Length - 1] == ']')
                {
                    text = text.Substring(1, text.Length - 2);
                    colorSpaceObject = this.ParseTokens(text);
                }
            }
        }

        if (colorSpaceObject is PdfName || colorSpaceObject is PdfString)
        {
            if (colorSpaceObject is PdfName)
            {
                name = (colorSpaceObject as PdfName).ᜅ();
            }
            else
            {
                name = (colorSpaceObject as PdfString).ᜆ();
            }

            if (name == PdfNamedAction.b("", 7) || name == PdfNamedAction.b("", 7))
            {
                // Rounds bits up to whole bytes. For example, this.ᜅ() = 10 and this.viv() = 1
                // give (10 + 7) / 8 = 2.
                this.bytesPerPixel = ((int)this.ᜅ() * this.viv() + 7) / 8;
                this.bitDepth = 0;
            }
            else if (name == PdfNamedAction.b("", 7))
            {
                this.bitDepth = 1;
            }
            else if (name == PdfNamedAction.b("", 7))
            {
                // Uses three components: 10 × 8 × 3 = 240 bits, and (240 + 7) / 8 = 30 bytes.
                this.bytesPerPixel = ((int)this.ᜅ() * this.viv() * 3 + 7) / 8;
                this.bitDepth = 2;
            }
            // A name or string that matches no literal returns without touching any field.
            return name;
        }

        PdfArray array;
        if (colorSpaceObject is PdfArray)
        {
            array = colorSpaceObject as PdfArray;
        }
        else
        {
            // Any other object is resolved as a reference. If the target is not an array, the
            // method returns the still-empty name.
            array = (colorSpaceObject as PdfReference).ᜅ() as PdfArray;
        }
        if (array == null)
        {
            return name;
        }

        // The family comes from element 0. It stays empty when that element is not a name, and
        // then no branch below matches.
        string family = string.Empty;
        if (array.ᜂ(0) is PdfName)
        {
            family = (array.ᜂ(0) as PdfName).ᜅ();
        }
        name = family;

        if (family == PdfNamedAction.b("", 7))
        {
            // This family takes its color space from element 2 and its function from element 3,
            // and uses bitDepth code 4.
            this.colorSpace = LanvoDex.General.Render.ColorSpace.PDFColorSpace.ᜀ(array.ᜂ(2), (PdfDictionary)null);
            this.vip = LanvoDex.General.Render.Function.PDFFunction.ᜀ(array.ᜂ(3));
            this.bitDepth = 4;
        }
        else if (family == PdfNamedAction.b("", 7))
        {
            PdfStream profile;
            if (array.ᜂ(1) is PdfStream)
            {
                profile = array.ᜂ(1) as PdfStream;
            }
            else
            {
                profile = (array.ᜂ(1) as PdfReference).ᜅ() as PdfStream;
            }

            // The component count read from the profile selects the 1, 3 or 4 branch. Any other
            // count leaves the fields unchanged but still returns the family.
            int components = (BitmapFactory.ᜁ(profile, PdfNamedAction.b("", 7)) as PdfNumber).ᜀ();
            if (components == 1)
            {
                // The cast applies to the float sum before the integer division. For example, 10 ×
                // 8 + 7 = 87 and 87 / 8 = 10.
                this.bytesPerPixel = (int)(this.ᜅ() * this.viv() + 7f) / 8;
                // Each branch calls profile.ᜆ() before reading profile.ᜄ() into iccProfile. The
                // stream lookup further down keeps the same order.
                profile.ᜆ();
                this.bitDepth = 0;
                this.iccProfile = profile.ᜄ();
            }
            else if (components == 3)
            {
                this.bytesPerPixel = (int)(this.ᜅ() * this.viv() * 3f + 7f) / 8;
                this.bitDepth = 2;
                profile.ᜆ();
                this.iccProfile = profile.ᜄ();
            }
            else if (components == 4)
            {
                this.bytesPerPixel = (int)(this.ᜅ() * this.viv() * 4f + 7f) / 8;
                this.bitDepth = 1;
                profile.ᜆ();
                this.iccProfile = profile.ᜄ();
            }
            return (array.ᜂ(0) as PdfName).ᜅ();
        }
        else if (family == PdfNamedAction.b("", 7))
        {
            this.bytesPerPixel = (int)(this.ᜅ() * this.viv() + 7f) / 8;
            this.bitDepth = 0;
            // Parameters are read only when the array has exactly two elements.
            if (array.ᜊ() == 2)
            {
                // If a reference resolves to something other than a dictionary, parameters becomes
                // null, which the null check below handles.
                PdfDictionary parameters = new PdfDictionary();
                if (array.ᜂ(1) is PdfDictionary)
                {
                    parameters = array.ᜂ(1) as PdfDictionary;
                }
                else if (array.ᜂ(1) is PdfReference)
                {
                    parameters = (array.ᜂ(1) as PdfReference).ᜅ() as PdfDictionary;
                }

                if (parameters != null
                    && parameters.ᜆ(PdfNamedAction.b("", 7))
                    && parameters.ᜈ(PdfNamedAction.b("", 7)) is PdfArray)
                {
                    PdfArray values = parameters.ᜈ(PdfNamedAction.b("", 7)) as PdfArray;
                    // At least three values are required. The array is sized to the full count,
                    // but only the first three entries are filled.
                    if (values.ᜊ() >= 3)
                    {
                        this.colorScale = new float[values.ᜊ()];
                        this.colorScale[0] = (values.ᜂ(0) as PdfNumber).ᜂ();
                        this.colorScale[1] = (values.ᜂ(1) as PdfNumber).ᜂ();
                        this.colorScale[2] = (values.ᜂ(2) as PdfNumber).ᜂ();
                    }
                }
            }
        }
        else if (family == PdfNamedAction.b("", 7))
        {
            // Only this.viv() values of 1, 8 or 16 set the layout. Other values leave the fields
            // unchanged.
            if (this.viv() == 1 || this.viv() == 8 || this.viv() == 16)
            {
                this.bytesPerPixel = (int)(this.ᜅ() * this.viv() * 3f + 7f) / 8;
                this.bitDepth = 2;
            }
        }
        else if (family == PdfNamedAction.b("", 7) || family == PdfNamedAction.b("", 7))
        {
            // The nested calls pass false, so a base of this same family returns its name instead
            // of recursing again.
            if (!allowIndexed)
            {
                return name;
            }

            string baseName = string.Empty;
            if (array.ᜂ(1) is PdfReference)
            {
                // The recursive call sets bitDepth and bytesPerPixel from the base color space,
                // and this branch then reads them.
                baseName = this.ReadImageStream((array.ᜂ(1) as PdfReference).ᜅ(), false);
            }
            else
            {
                baseName = this.ReadImageStream(array.ᜂ(1), false);
            }

            if (baseName == PdfNamedAction.b("", 7))
            {
                this.bitDepth = 2;
            }

            // Continues only for codes 0, 1, 2 or 4. Code 3 is not accepted because this branch
            // assigns it itself.
            if (this.bitDepth == 0 || this.bitDepth == 4 || this.bitDepth == 1 || this.bitDepth == 2)
            {
                PdfObject lookup = array.ᜂ(3);
                if (lookup is PdfReference)
                {
                    lookup = (lookup as PdfReference).ᜅ();
                }

                if (lookup is PdfString)
                {
                    byte[] data = (lookup as PdfString).ᜊ();
                    // Data of at least ten bytes that starts with the literal prefix has its first
                    // ten bytes dropped. For example, 16 bytes give a 6-byte colorKey.
                    if (data.Length >= 10 && (lookup as PdfString).ᜆ().StartsWith(PdfNamedAction.b("", 7)))
                    {
                        this.colorKey = new byte[data.Length - 10];
                        Array.Copy(data, 10, this.colorKey, 0, data.Length - 10);
                    }
                    else
                    {
                        this.colorKey = (lookup as PdfString).ᜎ();
                    }
                }
                else if (lookup is PdfStream)
                {
                    (lookup as PdfStream).ᜆ();
                    this.colorKey = (lookup as PdfStream).ᜄ();
                }

                // Recomputed with one component per pixel, replacing the base's value. For
                // example, 10 × 8 bits become 10 bytes.
                this.bytesPerPixel = (int)(this.ᜅ() * this.viv() + 7f) / 8;
                if (this.bitDepth == 2)
                {
                    this.bitDepth = 3;
                }
            }
        }

        return name;
    }

    /// <summary>
    /// Collects names from a single resources entry in any of four shapes. Each shape is checked
    /// separately and appends to the list. The result is empty when resources is null or the key is
    /// absent.
    /// </summary>
    private string[] GetResourceNames()
    {
        List<string> names = new List<string>();
        string name = null;
        if (this.resources == null || !this.resources.ᜆ(PdfNamedAction.b("KF=OT", 2)))
        {
            return names.ToArray();
        }

        if (this.resources.ᜈ(PdfNamedAction.b("KF=OT", 2)) is PdfName)
        {
            name = (this.resources.ᜈ(PdfNamedAction.b("KF=OT", 2)) as PdfName).ᜅ();
            names.Add(name);
        }

        if (this.resources.ᜈ(PdfNamedAction.b("KF=OT", 2)) is PdfString)
        {
            name = (this.resources.ᜈ(PdfNamedAction.b("KF=OT", 2)) as PdfString).ᜆ();

            // Three substitutions remove substrings before the split on single spaces. Consecutive
            // spaces leave empty items in the result.
            name = name.Replace(PdfNamedAction.b("KF=OT", 2), "");
            name = name.Replace(PdfNamedAction.b("KF=OT", 2), "");
            name = name.Replace(PdfNamedAction.b("KF=OT", 2), "");

            string[] tempArray = name.Split(' ');
            string[] targetArry = tempArray;

            for (int i = 0; i < targetArry.Length; i++)
            {
                string item = targetArry[i];
                names.Add(item);
            }
        }

        if (this.resources.ᜈ(PdfNamedAction.b("KF=OT", 2)) is PdfArray)
        {
            PdfArray array = this.resources.ᜈ(PdfNamedAction.b("KF=OT", 2)) as PdfArray;

            for (int i = 0; i < array.ᜊ(); i++)
            {
                // Each element is read as a name, in array order.
                name = (array.ᜂ(i) as PdfName).ᜅ();
                names.Add(name);
            }
        }

        if (this.resources.ᜈ(PdfNamedAction.b("KF=OT", 2)) is PdfReference)
        {
            // Only one level of reference is resolved, and only an array target adds names.
            PdfObject target = (this.resources.ᜈ(PdfNamedAction.b("KF=OT", 2)) as PdfReference).ᜅ();
            if (target is PdfArray)
            {
                PdfArray array = target as PdfArray;

                for (int i = 0; i < array.ᜊ(); i++)
                {
                    name = (array.ᜂ(i) as PdfName).ᜅ();
                    names.Add(name);
                }
            }
        }

        return names.ToArray();
    }

    #region helper
    /// <summary>
    /// Any exception from the lookup is swallowed, so callers get null on failure instead of an
    /// error.
    /// </summary>
    internal LanvoDex.General.Render.ColorSpace.PDFColorSpace LoadColorSpace(string name)
    {
        LanvoDex.General.Render.ColorSpace.PDFColorSpace result = null;
        try
        {
            result = LanvoDex.General.Render.ColorSpace.PDFColorSpace.ᜀ(new PdfName(name), this.resources);
            return result;
        }
        catch
        {
        }
        return result;
    }
    /// <summary>
    /// Returns 0 when resources is null or the key is missing. Otherwise it reads the number
    /// directly or through one reference.
    /// </summary>
    private float ReadNumberEntry()
    {
        float value = 0f;

        if (this.resources == null || !this.resources.ᜆ(PdfNamedAction.b("", 15)))
        {
            return value;
        }

        PdfObject entry = this.resources.ᜈ(PdfNamedAction.b("", 15));

        PdfReference reference = entry as PdfReference;

        if (reference != null)
        {
            value = (reference.ᜅ() as PdfNumber).ᜂ();
        }
        else
        {
            value = (entry as PdfNumber).ᜂ();
        }
        return value;
    }

    /// <summary>
    /// Resolves one reference, then returns a name as it is, or the name in element 0 of an array.
    /// Any other value yields an empty string.
    /// </summary>
    private string GetResourceName()
    {
        string name = string.Empty;
        PdfObject entry = null;
        if (this.resources == null)
        {
            return name;
        }
        if (this.resources.ᜆ(PdfNamedAction.b("", 6)))
        {
            entry = this.resources.ᜈ(PdfNamedAction.b("", 6));
            if (entry is PdfReference)
            {
                entry = (entry as PdfReference).ᜅ();
            }

            if (entry is PdfName)
            {
                return (entry as PdfName).ᜅ();
            }
            else if (entry is PdfArray)
            {
                name = ((entry as PdfArray).ᜂ(0) as PdfName).ᜅ();
            }
        }
        return name;
    }

    #endregion helper
}

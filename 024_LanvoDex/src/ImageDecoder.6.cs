/*
 * Works out colour-space settings for an image decoder from PDF objects, and reads a few entries
 * of the dictionary held in asep. ResolveColorSpaceName takes a name, a string, an array or an
 * indirect reference and returns the colour-space name. Along the way it sets shared fields: asex,
 * a byte count derived from asfy() and asfq(), the code asey, and, per branch, asev, asew, asfe,
 * asff and asfg. The other helpers each look up one key in asep, follow indirect references, and
 * return an empty or zero result when the dictionary or key is absent.
 */
using System;
using System.Collections.Generic;

internal partial class ImageDecoder
  {
    private string ResolveColorSpaceName(PdfObject colorSpace, bool allowIndexed)
    {
      string name = string.Empty;
      if (colorSpace is PdfString)
      {
        string text = ((PdfString) colorSpace).mqm();
        // Only text wrapped in square brackets, such as "[a b]", loses its brackets and is parsed
        // into an object by ParseArray. Any other string falls through to the name or string
        // branch below.
        if (text.Length > 0 && text[0] == '[' && text[text.Length - 1] == ']')
        {
          text = text.Substring(1, text.Length - 2);
          colorSpace = this.ParseArray(text);
        }
      }

      if (colorSpace is PdfName || colorSpace is PdfString)
      {
        if (colorSpace is PdfName)
          name = ((PdfName) colorSpace).aeee();
        else
          name = ((PdfString) colorSpace).mqm();
        string key = name;
        // A null name is returned at once, before any field is updated.
        if (key == null)
          return name;
        // When none of these comparisons matches, asex and asey keep their earlier values and only
        // the name is returned.
        if (key == LanvoDex.Actions.PdfNamedAction.b("", 13) || key == LanvoDex.Actions.PdfNamedAction.b("", 13))
        {
          // (x + 7) / 8 rounds a bit count up to whole bytes. With asfy() = 10 and asfq() = 1,
          // this gives 17 / 8 = 2.
          this.asex = ((int) this.asfy() * this.asfq() + 7) / 8;
          this.asey = 0;
        }
        else if (key == LanvoDex.Actions.PdfNamedAction.b("", 13))
        {
          this.asey = 1;
        }
        else if (key == LanvoDex.Actions.PdfNamedAction.b("", 13))
        {
          // With three components, asfy() = 10 and asfq() = 8 give (240 + 7) / 8 = 30.
          this.asex = ((int) this.asfy() * this.asfq() * 3 + 7) / 8;
          this.asey = 2;
        }
        return name;
      }

      PdfArray array;
      // Any object that is not an array is cast to IndirectReference and resolved. If the target
      // is not an array, the method returns the empty name.
      if (colorSpace is PdfArray)
        array = (PdfArray) colorSpace;
      else
        array = ((IndirectReference) colorSpace).GetInnerObject() as PdfArray;
      if (array == null)
        return name;

      string family = string.Empty;
      // If element 0 is not a name, family stays empty.
      if (array.apoh(0) is PdfName)
        family = ((PdfName) array.apoh(0)).aeee();
      name = family;
      if (family == null)
        return name;

      if (family == LanvoDex.Actions.PdfNamedAction.b("", 13))
      {
        // Element 2 is turned into a colour space and element 3 into a function, and both are kept
        // for later use.
        this.asfg = LanvoDex.General.Render.ColorSpace.PDFColorSpace.gau(array.apoh(2), (PdfDictionary) null);
        this.asff = LanvoDex.General.Render.Function.PDFFunction.dol(array.apoh(3));
        this.asey = 4;
      }
      else if (family == LanvoDex.Actions.PdfNamedAction.b("", 13))
      {
        PdfStream profile;
        if (array.apoh(1) is PdfStream)
          profile = (PdfStream) array.apoh(1);
        else
          profile = ((IndirectReference) array.apoh(1)).GetInnerObject() as PdfStream;
        // The number read from the profile stream selects the component count used in the byte
        // count. Values other than 1, 3 and 4 leave asex, asey and asev unchanged. In each case,
        // Content is read only after WriteValue has run on the stream.
        int components = (TransformHelper.nqr((PdfObject) profile, LanvoDex.Actions.PdfNamedAction.b("", 13)) as PdfNumber).aeds();
        if (components == 1)
        {
          // The float sum is cast to int before the integer division. So asfy() = 5 and asfq() = 8
          // give (int)47f / 8 = 5.
          this.asex = (int) (this.asfy() * this.asfq() + 7f) / 8;
          profile.WriteValue();
          this.asey = 0;
          this.asev = profile.Content;
        }
        else if (components == 3)
        {
          this.asex = (int) (this.asfy() * this.asfq() * 3f + 7f) / 8;
          this.asey = 2;
          profile.WriteValue();
          this.asev = profile.Content;
        }
        else if (components == 4)
        {
          this.asex = (int) (this.asfy() * this.asfq() * 4f + 7f) / 8;
          this.asey = 1;
          profile.WriteValue();
          this.asev = profile.Content;
        }
        return ((PdfName) array.apoh(0)).aeee();
      }
      else if (family == LanvoDex.Actions.PdfNamedAction.b("", 13))
      {
        // The byte count and code are set before the optional parameter dictionary is examined, so
        // they hold even when that dictionary is missing.
        this.asex = (int) (this.asfy() * this.asfq() + 7f) / 8;
        this.asey = 0;
        if (array.apoi() == 2)
        {
          PdfDictionary parameters = new PdfDictionary();
          if (array.apoh(1) is PdfDictionary)
            parameters = (PdfDictionary) array.apoh(1);
          else if (array.apoh(1) is IndirectReference)
            parameters = ((IndirectReference) array.apoh(1)).GetInnerObject() as PdfDictionary;
          if (parameters != null && parameters.ContainsKey2(LanvoDex.Actions.PdfNamedAction.b("", 13)) && parameters.kiu(LanvoDex.Actions.PdfNamedAction.b("", 13)) is PdfArray)
          {
            PdfArray values = parameters.kiu(LanvoDex.Actions.PdfNamedAction.b("", 13)) as PdfArray;
            // Arrays with fewer than three numbers are ignored. asfe takes the full length of the
            // array, but only its first three slots are filled and any further slots stay zero.
            if (values.apoi() >= 3)
            {
              this.asfe = new float[values.apoi()];
              this.asfe[0] = (values.apoh(0) as PdfNumber).aedt();
              this.asfe[1] = (values.apoh(1) as PdfNumber).aedt();
              this.asfe[2] = (values.apoh(2) as PdfNumber).aedt();
            }
          }
        }
      }
      else if (family == LanvoDex.Actions.PdfNamedAction.b("", 13))
      {
        // For asfq() values other than 1, 8 and 16, the fields keep their previous values.
        if (this.asfq() == 1 || this.asfq() == 8 || this.asfq() == 16)
        {
          this.asex = (int) (this.asfy() * this.asfq() * 3f + 7f) / 8;
          this.asey = 2;
        }
      }
      else if (family == LanvoDex.Actions.PdfNamedAction.b("", 13) || family == LanvoDex.Actions.PdfNamedAction.b("", 13))
      {
        // The base colour space is resolved with allowIndexed set to false, so nesting stops after
        // one level. That call updates asey, which the check below then reads.
        if (allowIndexed)
        {
          string baseName = string.Empty;
          if (array.apoh(1) is IndirectReference)
            baseName = this.ResolveColorSpaceName(((IndirectReference) array.apoh(1)).GetInnerObject(), false);
          else
            baseName = this.ResolveColorSpaceName(array.apoh(1), false);
          if (baseName == LanvoDex.Actions.PdfNamedAction.b("", 13))
            this.asey = 2;

          if (this.asey == 0 || this.asey == 4 || this.asey == 1 || this.asey == 2)
          {
            PdfObject lookup;
            if (array.apoh(3) is IndirectReference)
              lookup = ((IndirectReference) array.apoh(3)).GetInnerObject();
            else
              lookup = array.apoh(3);

            if (lookup is PdfString)
            {
              PdfString lookupString = (PdfString) lookup;
              byte[] raw = lookupString.mqu();
              if (lookupString.mqm().StartsWith(LanvoDex.Actions.PdfNamedAction.b("", 13)))
              {
                // Math.Max keeps the length non-negative, so a lookup shorter than 10 bytes yields
                // an empty asew.
                int length = Math.Max(raw.Length - 10, 0);
                this.asew = new byte[length];
                if (length > 0)
                  Array.Copy(raw, 10, this.asew, 0, length);
              }
              else
              {
                this.asew = lookupString.mqt();
              }
            }
            else if (lookup is PdfStream)
            {
              ((PdfStream) lookup).WriteValue();
              this.asew = ((PdfStream) lookup).Content;
            }

            // asex is recomputed with one component per sample, replacing the value set during the
            // base call. A base code of 2 becomes 3.
            this.asex = (int) (this.asfy() * this.asfq() + 7f) / 8;
            if (this.asey == 2)
              this.asey = 3;
          }
        }
      }
      return name;
    }

    /// <summary>
    /// Returns the name stored under one key of asep, or the first element when the value is an
    /// array. It returns an empty string when asep is null, the key is missing or the value is of
    /// another type.
    /// </summary>
    private string GetResourceName()
    {
      string str = string.Empty;
      if (this.asep == null)
        return str;
      if (!this.asep.ContainsKey2(LanvoDex.Actions.PdfNamedAction.b("", 17)))
        return str;
      PdfObject value = this.asep.kiu(LanvoDex.Actions.PdfNamedAction.b("", 17));
      if (value is IndirectReference)
        value = ((IndirectReference) this.asep.kiu(LanvoDex.Actions.PdfNamedAction.b("", 17))).GetInnerObject();
      if (value is PdfName)
        return ((PdfName) value).aeee();
      if (value is PdfArray)
        str = ((PdfName) ((PdfArray) value).apoh(0)).aeee();
      return str;
    }

    /// <summary>
    /// Gathers names from one key of asep, accepting a single name, a space-separated string, an
    /// array, or a reference to an array. Only the branch matching the value's type adds entries.
    /// </summary>
    private string[] GetNameArray()
    {
      List<string> stringList = new List<string>();
      if (this.asep == null)
        return stringList.ToArray();
      if (!this.asep.ContainsKey2(LanvoDex.Actions.PdfNamedAction.b("", 19)))
        return stringList.ToArray();

      if (this.asep.kiu(LanvoDex.Actions.PdfNamedAction.b("", 19)) is PdfName)
      {
        string str = ((PdfName) this.asep.kiu(LanvoDex.Actions.PdfNamedAction.b("", 19))).aeee();
        stringList.Add(str);
      }

      if (this.asep.kiu(LanvoDex.Actions.PdfNamedAction.b("", 19)) is PdfString)
      {
        string text = ((PdfString) this.asep.kiu(LanvoDex.Actions.PdfNamedAction.b("", 19))).mqm();
        // Three substrings are removed before the split. Consecutive spaces then produce empty
        // entries in the result.
        text = text.Replace(LanvoDex.Actions.PdfNamedAction.b("", 19), "");
        text = text.Replace(LanvoDex.Actions.PdfNamedAction.b("", 19), "");
        text = text.Replace(LanvoDex.Actions.PdfNamedAction.b("", 19), "");
        string[] strArray = text.Split(new char[1] { ' ' });
        for (int index = 0; index < strArray.Length; ++index)
        {
          string str4 = strArray[index];
          stringList.Add(str4);
        }
      }

      if (this.asep.kiu(LanvoDex.Actions.PdfNamedAction.b("", 19)) is PdfArray)
      {
        PdfArray names = this.asep.kiu(LanvoDex.Actions.PdfNamedAction.b("", 19)) as PdfArray;
        for (int index = 0; index < names.apoi(); ++index)
        {
          string str = ((PdfName) names.apoh(index)).aeee();
          stringList.Add(str);
        }
      }

      if (this.asep.kiu(LanvoDex.Actions.PdfNamedAction.b("", 19)) is IndirectReference)
      {
        PdfObject inner = ((IndirectReference) this.asep.kiu(LanvoDex.Actions.PdfNamedAction.b("", 19))).GetInnerObject();
        if (inner is PdfArray)
        {
          PdfArray names = inner as PdfArray;
          for (int index = 0; index < names.apoi(); ++index)
          {
            string str = ((PdfName) names.apoh(index)).aeee();
            stringList.Add(str);
          }
        }
      }
      return stringList.ToArray();
    }

    /// <summary>
    /// Returns the number under one key of asep, resolving an indirect reference first, or 0 when
    /// asep or the key is absent.
    /// </summary>
    private float GetNumberResource()
    {
      float num = 0.0f;
      if (this.asep == null)
        return num;
      if (!this.asep.ContainsKey2(LanvoDex.Actions.PdfNamedAction.b("", 4)))
        return num;
      PdfObject value = this.asep.kiu(LanvoDex.Actions.PdfNamedAction.b("", 4));
      IndirectReference reference = value as IndirectReference;
      if (reference != null)
      {
        PdfObject inner = reference.GetInnerObject();
        num = (inner as PdfNumber).aedt();
      }
      else
      {
        num = (this.asep.kiu(LanvoDex.Actions.PdfNamedAction.b("", 4)) as PdfNumber).aedt();
      }
      return num;
    }

    /// <summary>
    /// Wraps the name in a PdfName and resolves it against asep. Any exception is swallowed and
    /// results in null.
    /// </summary>
    internal LanvoDex.General.Render.ColorSpace.PDFColorSpace GetColorSpace(string name)
    {
      LanvoDex.General.Render.ColorSpace.PDFColorSpace pdfColorSpace1 = (LanvoDex.General.Render.ColorSpace.PDFColorSpace) null;
      try
      {
        pdfColorSpace1 = LanvoDex.General.Render.ColorSpace.PDFColorSpace.gau((PdfObject) new PdfName(name), this.asep);
      }
      catch (Exception)
      {
      }
      return pdfColorSpace1;
    }
  }

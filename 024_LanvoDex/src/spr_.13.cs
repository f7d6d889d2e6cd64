/*
 * Takes one parsed content line, strips the characters listed in ghy from its operator text, maps
 * the result to an integer code through clh.vzl and runs that code's handler with the line's
 * operands. The handlers also set the flags ggw, gij and gik, and gij and gik change how later
 * lines are handled, so the order of lines matters. The other methods look up named entries in the
 * "/Properties" and "/XObject" resource dictionaries. They read these from ghl when it is
 * available and otherwise from gig.ᜅ().GetResources(), then hand the resolved objects on to the
 * graphics state or to per-entry handlers.
 */
using LanvoDex.General.Render.ColorSpace;
using LanvoDex.General.Render.Decode;

internal partial class spr᷑
{
    /// <summary>
    /// The operator text, the operands and the content object are all read from A_0 up front, and
    /// only the operator text is cleaned before lookup, so operands reach the handlers unchanged.
    /// </summary>
    private void ᜀ(sprᡠ A_0)
    {
        string lineText = A_0.ᜅ();
        string[] lineParams = A_0.ᜃ();
        sprᭇ contentObject = A_0.ᜁ();
        char[] cArray = this.ghy;
        // Each character of ghy is removed wherever it occurs, including inside the text, so no
        // key in clh.vzl can depend on a character that ghy contains.
        for (int i = 0; i < cArray.Length; i++)
        {
            char presentChar = cArray[i];

            if (lineText.Contains(presentChar.ToString()))
            {
                lineText = lineText.Replace(presentChar.ToString(), "");
            }
        }

        int op;
        string key = lineText.Trim();

        // An operator with no entry in the table is ignored without changing any flag or state.
        if (!clh.vzl.TryGetValue(key, out op))
        {
            return;
        }

        switch (op)
        {
            case 0:
                this.ᜂ();
                break;

            case 1:
                this.ᜃ();
                break;

            case 2:
                this.ᜂ(lineParams);
                this.ggw = true;
                break;

            case 3:
                // The operands are applied only while git() returns false.
                if (!this.git())
                {
                    this.ᜃ(lineParams);
                }
                break;

            case 4:
                // Cases 4 and 5 both clear ggw and drop ggx after their handler runs.
                this.ᜁ();
                this.ggw = false;
                this.ggx = null;
                break;

            case 5:
                this.ᜀ();
                this.ggw = false;
                this.ggx = null;
                break;

            case 6:
                this.ᜇ();
                this.ggw = true;
                break;

            case 7:
                // Once a case-17 line with operand 3 has set gij, this code is skipped entirely
                // until a later case-17 line clears gij.
                if (this.gij)
                {
                    break;
                }
                this.ggw = true;
                // ggw is raised around the two calls and lowered afterwards, so both handlers run
                // with it set.
                this.ᜇ();
                this.ᜀ(lineParams, lineText);
                this.ggw = false;
                break;

            case 8:
            case 9:
                this.ᜀ(lineParams, lineText);
                this.ggw = false;
                break;

            case 10:
                this.ᜀ(lineParams);
                break;

            case 11:
                this.ᜁ(lineParams, true);
                this.ggw = true;
                break;

            case 12:
                this.ᜁ(lineParams, false);
                this.ggw = true;
                break;

            case 13:
                this.ᜁ(lineParams);
                this.ggw = true;
                break;

            case 14:
                this.ᜈ(lineParams);
                this.ggw = true;
                break;

            case 15:
                this.ApplyPathOperands(lineParams);
                this.ggw = true;
                break;

            case 16:
                this.ᜊ(lineParams);
                this.ggw = true;
                break;

            case 17:
                this.ᜉ(lineParams);
                // Expects at least one integer operand and is read after ᜉ has already run. For
                // example, an operand of 7 sets gik and clears gij, an operand of 3 sets gij and
                // clears gik, and any other value clears both.
                int property = int.Parse(lineParams[0]);
                if (property == 7)
                {
                    this.gik = true;
                }
                else
                {
                    this.gik = false;
                }
                if (property == 3)
                {
                    this.gij = true;
                }
                else
                {
                    this.gij = false;
                }
                break;

            case 18:
                this.giz(lineParams);
                break;

            case 19:
                this.ᜄ(lineParams);
                break;

            case 20:
                // Cases 20 to 29 work in pairs. The even code of each pair installs its colour
                // space and passes false, and the odd code passes true: 20/21 for RGB, 26/27 for
                // Gray and 28/29 for CMYK. Codes 22 to 25 keep the current space.
                this.ᜀ((LanvoDex.General.Render.ViewLayer.IndependentLayer.IColorSpace)new LanvoDex.General.Render.ColorSpace.PDFColorSpace(ColorSpaceType.RGB));
                this.ᜀ(lineParams, false);
                break;

            case 21:
                this.ᜀ(new LanvoDex.General.Render.ColorSpace.PDFColorSpace(ColorSpaceType.RGB));
                this.ᜀ(lineParams, true);
                break;

            case 22:
            case 23:
                this.ᜀ(lineParams, false);
                break;

            case 24:
            case 25:
                this.ᜀ(lineParams, true);
                break;

            case 26:
                this.ᜀ((LanvoDex.General.Render.ViewLayer.IndependentLayer.IColorSpace)new LanvoDex.General.Render.ColorSpace.PDFColorSpace(ColorSpaceType.Gray));
                this.ᜀ(lineParams, false);
                break;

            case 27:
                this.ᜀ(new LanvoDex.General.Render.ColorSpace.PDFColorSpace(ColorSpaceType.Gray));
                this.ᜀ(lineParams, true);
                break;

            case 28:
                this.ᜀ((LanvoDex.General.Render.ViewLayer.IndependentLayer.IColorSpace)new LanvoDex.General.Render.ColorSpace.CMYKColorSpace());
                this.ᜀ(lineParams, false);
                break;

            case 29:
                this.ᜀ((LanvoDex.General.Render.ColorSpace.PDFColorSpace)new LanvoDex.General.Render.ColorSpace.CMYKColorSpace());
                this.ᜀ(lineParams, true);
                break;

            case 30:
                // A gik flag set by case 17 makes the next case-30 or case-31 line do nothing and
                // resets the flag, so only one such line is skipped.
                if (this.gik)
                {
                    this.gik = false;
                    break;
                }

                // Without ghm the call's result is discarded. With ghm it is threaded through ghn,
                // and a non-null result receives the current ggq as its content elements.
                if (!this.ghm)
                {
                    all.ᜀ(this, (sprᶠ)contentObject);
                    break;
                }

                this.ghn = all.ᜀ(this, (sprᶠ)contentObject, this.ghn);
                if (this.ghn != null)
                {
                    this.ghn.ContentElements = this.ggq;
                }
                break;

            case 31:
                if (this.gik)
                {
                    this.gik = false;
                    break;
                }
                this.ᜇ(lineParams);
                break;

            case 32:
                this.gis(lineParams);
                break;

            case 33:
                this.giy(lineParams);
                break;

            case 34:
                this.ᜅ(lineParams);
                break;

            case 35:
                // The codes from here to 45, apart from 40 and 41, take no operands and only call
                // a method on the object returned by ᜮ().
                this.ᜮ().ᜎ();
                break;

            case 36:
                this.ᜮ().ᜄ();
                break;

            case 37:
                this.ᜮ().ᜏ();
                break;

            case 38:
                this.ᜮ().ᜃ();
                break;

            case 39:
                this.ᜮ().syc();
                break;

            case 40:
                this.gir(lineParams);
                break;

            case 41:
                this.ᜑ(lineParams);
                break;

            case 42:
                this.ᜮ().sxy();
                break;

            case 43:
                this.ᜮ().ᜅ();
                break;

            case 44:
                this.ᜮ().ᜇ();
                break;

            case 45:
                this.ᜮ().ᜉ();
                break;

            case 46:
                this.ᜮ().ᜑ();
                // After the ᜮ() call, codes 46, 47 and 48 also reset the point held through
                // ᜀ(PointF) to PointF.Empty.
                this.ᜀ(System.Drawing.PointF.Empty);
                break;

            case 47:
            case 48:
                this.ᜮ().ᜍ();
                this.ᜀ(System.Drawing.PointF.Empty);
                break;

            case 49:
                this.giw(lineParams);
                break;

            case 50:
                this.ApplyTextOperands(lineParams);
                break;

            case 51:
                this.ᜮ().ᜌ();
                break;

            case 52:
                this.giv(lineParams);
                break;

            case 53:
                this.ApplyTextStateOperands(lineParams);
                break;

            case 54:
                this.giu(lineParams);
                break;

            case 55:
                this.ᜆ(lineParams);
                break;

            case 56:
                this.ᜐ(lineParams);
                break;

            case 57:
                this.ᜏ(lineParams);
                break;

            case 58:
                this.ᜎ(lineParams);
                break;

            case 59:
                this.ᜍ(lineParams);
                break;

            case 60:
                this.ᜌ(lineParams);
                break;

            case 61:
            // Codes 61 and 62 are recognised but have no effect.
            case 62:
                break;
        }
    }

    private void ᜆ(string[] A_0)
    {
        // An empty operand list is ignored.
        if (A_0.Length <= 0)
        {
            return;
        }

        sprᾱ brush = null;
        // Every '/' is removed, not only a leading one, and the result is compared exactly and
        // case-sensitively with the dictionary keys.
        string key = A_0[0].Replace("/", string.Empty);
        System.Collections.Generic.Dictionary<string, object> resourceProperty = null;

        // With gil set and ghl present, a temporary dictionary holds only ghl's "/Properties"
        // entry so that the same two-argument lookup can read it.
        if (this.gil && this.ghl != null)
        {
            sprᶠ holder = new sprᶠ();
            holder.hlh().Add(new azy("/Properties"), this.ghl.ᜂ("/Properties") as ij);
            resourceProperty = this.ᜀ(holder, "/Properties");
        }
        else
        {
            // In this branch a missing gig.ᜅ() ends the call before any lookup.
            if (this.gig.ᜅ() == null)
            {
                return;
            }

            resourceProperty = this.ᜀ((sprᶠ)this.gig.ᜅ().GetResources(), "/Properties");
        }

        if (resourceProperty != null)
        {
            // Only the first key equal to the name is used, and the loop stops at that key even
            // when no brush is built from it.
            foreach (string str2 in resourceProperty.Keys)
            {
                if (!str2.Equals(key))
                {
                    continue;
                }

                // The entry is resolved through bjf.ᜂ, and nothing is built unless the result is a
                // dictionary with its own "/Properties" entry.
                sprᶠ propertyDict = bjf.ᜂ(resourceProperty[key] as ij) as sprᶠ;
                if (propertyDict != null && propertyDict.ᜆ("/Properties"))
                {
                    ij object2 = propertyDict.ᜈ("/Properties");
                    sprᝑ reference = object2 as sprᝑ;
                    // A reference whose target is an azy name is replaced by that name before the
                    // colour space is created from it.
                    if (reference != null && reference.ᜅ() is azy)
                    {
                        object2 = reference.ᜅ() as azy;
                    }

                    // The colour space always takes the resources from gig.ᜅ(), even when the
                    // dictionary came from ghl.
                    LanvoDex.General.Render.ColorSpace.PDFColorSpace space = LanvoDex.General.Render.ColorSpace.PDFColorSpace.ᜀ(object2, (sprᶠ)this.gig.ᜅ().GetResources(), this.ghk, this.ghl);
                    ali builder = new ali(propertyDict, space, true);
                    brush = builder.ᜂ(this.ᜮ().ᜋ());
                }
                break;
            }
        }

        // The graphics state obtained through ᜮ().ᜋ() changes only when a brush was actually
        // built.
        if (brush != null)
        {
            this.ᜮ().ᜋ().ᜄ(brush);
        }
    }

    private sprᶠ ᜁ(string A_0)
    {
        sprᶠ sprᶠ2 = null;

        // The name must be a key of the "/XObject" dictionary, because the Dictionary indexer
        // throws KeyNotFoundException for a missing key.
        System.Collections.Generic.Dictionary<string, object> dictionary = this.ᜀ((sprᶠ)this.gig.ᜅ().GetResources(), "/XObject");
        if (dictionary != null)
        {
            // Only leading slashes are trimmed here, unlike the full removal used by the other
            // lookups.
            A_0 = A_0.TrimStart(new char[] { '/' });
            // A direct dictionary is returned as is and a reference is followed one level. Any
            // other value gives null.
            if (dictionary[A_0] is sprᶠ)
            {
                sprᶠ2 = dictionary[A_0] as sprᶠ;
            }
            if (dictionary[A_0] is sprᝑ)
            {
                sprᶠ2 = (dictionary[A_0] as sprᝑ).ᜅ() as sprᶠ;
            }
        }
        return sprᶠ2;
    }
    /// <summary>
    /// Close the current sub-path.
    /// </summary>
    private void ᜄ()
    {
        // Any exception from CloseFigure is swallowed, so a failed close never stops the
        // processing of later lines.
        if (this.ᜊ() != null)
        {
            try
            {
                this.ᜊ().CloseFigure();
            }
            catch
            {
            }
        }
    }
    /// <summary>
    /// A_0 is ignored and a new sprᶐ is returned on every call.
    /// </summary>
    private sprᶐ ᜀ(bxn A_0)
    {
        return new sprᶐ();
    }


    /// <param name="A_0">lineParam.</param>
    private void ᜅ(string[] A_0)
    {
        if (A_0.Length <= 0)
        {
            return;
        }

        // All slashes are removed before the name is compared with the keys.
        string key = A_0[0].Replace("/", string.Empty);

        if (this.gig.ᜅ() == null)
        {
            return;
        }

        System.Collections.Generic.Dictionary<string, object> externOBPointer = null;
        // The "/XObject" entries of ghl are preferred, and the page resources are used only when
        // ghl gives none or an empty set.
        if (this.ghl != null)
        {
            externOBPointer = this.ᜀ(this.ghl.ᜂ("/XObject") as sprᶠ);
        }

        if (externOBPointer == null || externOBPointer.Count == 0)
        {
            externOBPointer = this.ᜀ((sprᶠ)this.gig.ᜅ().GetResources(), "/XObject");
        }

        if (externOBPointer == null)
        {
            return;
        }

        foreach (string extOBkey in externOBPointer.Keys)
        {
            // Every key that does not match is still handed to ᜀ(string, ij) together with its
            // value. For example, with keys A, B and C and an operand of "/B", A and C are handed
            // on whole while B's inner entries are handed on one by one.
            if (!extOBkey.Equals(key))
            {
                this.ᜀ(extOBkey, externOBPointer[extOBkey] as ij);
                continue;
            }

            // ghq and ghr are reset only when the matching key is reached, before its object is
            // resolved.
            this.ghq = null;
            this.ghr = "";

            sprᶠ extObject;
            // A reference is followed one level, and a value that is not a dictionary is skipped
            // without resetting anything further.
            if (externOBPointer[key] is sprᝑ)
            {
                extObject = (externOBPointer[key] as sprᝑ).ᜅ() as sprᶠ;
            }
            else
            {
                extObject = externOBPointer[key] as sprᶠ;
            }

            if (extObject == null)
            {
                continue;
            }

            // Each key of the matching object is converted through ᜅ() and passed on with its
            // value, in the order the dictionary yields them.
            foreach (System.Collections.Generic.KeyValuePair<azy, ij> entry in extObject.hlh())
            {
                this.ᜀ(entry.Key.ᜅ(), entry.Value);
            }
        }
    }
}

/*
 * Builds a TextStyle from the attributes of a PdfDictionary and resolves font family names for it.
 * ParseAppearance reads attributes whose keys come from PdfNamedAction.b, reads a combined
 * attribute through tokenPattern last, and calls FindFontFamilyName and ResolveLengthValue along
 * the way. FindFontFamilyName tries installed font families, then a constructed GDI+ Font, then
 * the entries of currentElement. It may store decoded font bytes in fontCache2 under the requested
 * name, so later lookups of that name succeed without decoding again. The shared fields fontSize,
 * currentText, context, currentElement and fontCache2 must be set before these methods are called.
 */
using System;
using System.Drawing;
using System.IO;
using System.Text.RegularExpressions;

internal partial class EndWith
{
    /// <summary>
    /// Mutates the passed state in place and returns it. If anything throws, the caller gets a
    /// fresh default TextStyle instead, but the passed object keeps whatever was already written to
    /// it.
    /// </summary>
    internal TextStyle ParseAppearance(PdfDictionary contents, TextStyle state, SizeF dFormResolution)
    {
        try
        {
            // A null state means starting from TextStyle defaults, so a caller with no inherited
            // style can pass null.
            if (state == null) state = new TextStyle();
            if (contents.Attributes.ContainsKey(LanvoDex.Actions.PdfNamedAction.b("", 2)))
            {
                StripDecorations(contents.Attributes[LanvoDex.Actions.PdfNamedAction.b("", 2)].ToString());
            }
            // Each anchor flag is only ever set to true, never cleared, so a flag inherited
            // through state survives whatever this attribute holds.
            if (contents.Attributes.ContainsKey(LanvoDex.Actions.PdfNamedAction.b("", 2)))
            {
                if (contents.Attributes[LanvoDex.Actions.PdfNamedAction.b("", 2)].ToString().Equals(LanvoDex.Actions.PdfNamedAction.b("", 2)))
                {
                    state.AnchorMiddle = true;
                }
                if (contents.Attributes[LanvoDex.Actions.PdfNamedAction.b("", 2)].ToString().Equals(LanvoDex.Actions.PdfNamedAction.b("", 2)))
                {
                    state.AnchorEnd = true;
                }
            }
            if (contents.Attributes.ContainsKey(LanvoDex.Actions.PdfNamedAction.b("", 2)))
            {
                state.FontName = FindFontFamilyName(contents.Attributes[LanvoDex.Actions.PdfNamedAction.b("", 2)].ToString());
            }
            else
            {
                // Unlike most properties here, FontName is always overwritten: an inherited name
                // is replaced by this fixed default when the attribute is absent.
                state.FontName = LanvoDex.Actions.PdfNamedAction.b("", 2);
            }
            if (contents.Attributes.ContainsKey(LanvoDex.Actions.PdfNamedAction.b("", 2)))
            {
                // The size string is resolved against this same dictionary, with an empty second
                // argument.
                state.FontSize = ResolveLengthValue(contents.Attributes[LanvoDex.Actions.PdfNamedAction.b("", 2)].ToString(), "", contents);
            }
            if (contents.Attributes.ContainsKey(LanvoDex.Actions.PdfNamedAction.b("", 2)))
            {
                if (contents.Attributes[LanvoDex.Actions.PdfNamedAction.b("", 2)].ToString().Equals(LanvoDex.Actions.PdfNamedAction.b("", 2)))
                {
                    state.Italic = true;
                }
            }
            if (contents.Attributes.ContainsKey(LanvoDex.Actions.PdfNamedAction.b("", 2)))
            {
                string weight = contents.Attributes[LanvoDex.Actions.PdfNamedAction.b("", 2)].ToString();
                // Bold is set when the weight matches any of these seven values; any other value
                // leaves Bold as it was rather than clearing it.
                if (weight.Equals(LanvoDex.Actions.PdfNamedAction.b("", 2))
                    || weight.Equals(LanvoDex.Actions.PdfNamedAction.b("", 2))
                    || weight.Equals(LanvoDex.Actions.PdfNamedAction.b("", 2))
                    || weight.Equals(LanvoDex.Actions.PdfNamedAction.b("", 2))
                    || weight.Equals(LanvoDex.Actions.PdfNamedAction.b("", 2))
                    || weight.Equals(LanvoDex.Actions.PdfNamedAction.b("", 2))
                    || weight.Equals(LanvoDex.Actions.PdfNamedAction.b("", 2)))
                {
                    state.Bold = true;
                }
            }
            if (contents.Attributes.ContainsKey(LanvoDex.Actions.PdfNamedAction.b("", 2)))
            {
                state.LetterSpacing = ResolveLengthValue(contents.Attributes[LanvoDex.Actions.PdfNamedAction.b("", 2)].ToString(), "", contents);
            }
            // A colour attribute counts as present only when it differs from one excluded value.
            // When neither colour is present, RenderMode keeps its inherited value.
            bool bFill = false, bStroke = false;
            if (contents.Attributes.ContainsKey(LanvoDex.Actions.PdfNamedAction.b("", 2))
                && contents.Attributes[LanvoDex.Actions.PdfNamedAction.b("", 2)].ToString() != LanvoDex.Actions.PdfNamedAction.b("", 2))
            {
                bStroke = true;
                state.StrokeColor = ParseColor(contents.Attributes[LanvoDex.Actions.PdfNamedAction.b("", 2)].ToString());
            }
            if (contents.Attributes.ContainsKey(LanvoDex.Actions.PdfNamedAction.b("", 2))
                && contents.Attributes[LanvoDex.Actions.PdfNamedAction.b("", 2)].ToString() != LanvoDex.Actions.PdfNamedAction.b("", 2))
            {
                bFill = true;
                state.FillColor = ParseColor(contents.Attributes[LanvoDex.Actions.PdfNamedAction.b("", 2)].ToString());
            }
            // Both colours give FillStrokeText, and fill alone or stroke alone gives the matching
            // single mode.
            if (bFill && bStroke)
            {
                state.RenderMode = TextStyle.RenderingMode.FillStrokeText;
            }
            else if (bFill)
            {
                state.RenderMode = TextStyle.RenderingMode.FillText;
            }
            else if (bStroke)
            {
                state.RenderMode = TextStyle.RenderingMode.StrokeText;
            }
            // The three decoration checks are independent comparisons of the same value, and each
            // one can only turn a flag on.
            if (contents.Attributes.ContainsKey(LanvoDex.Actions.PdfNamedAction.b("", 2)))
            {
                if (contents.Attributes[LanvoDex.Actions.PdfNamedAction.b("", 2)].ToString() == LanvoDex.Actions.PdfNamedAction.b("", 2))
                {
                    state.Underline = true;
                }
                if (contents.Attributes[LanvoDex.Actions.PdfNamedAction.b("", 2)].ToString() == LanvoDex.Actions.PdfNamedAction.b("", 2))
                {
                    state.LineThrough = true;
                }
                if (contents.Attributes[LanvoDex.Actions.PdfNamedAction.b("", 2)].ToString() == LanvoDex.Actions.PdfNamedAction.b("", 2))
                {
                    state.Overline = true;
                }
            }
            if (contents.Attributes.ContainsKey(LanvoDex.Actions.PdfNamedAction.b("", 2)))
            {
                state.WordSpacing = ResolveLengthValue(contents.Attributes[LanvoDex.Actions.PdfNamedAction.b("", 2)].ToString(), "", contents);
            }
            // The combined attribute is parsed after the single attributes, so any group it
            // captures overrides the Italic, Bold, FontSize and FontName set above. The cast to
            // string throws if the stored value is not a string, and that sends the method to the
            // catch.
            if (contents.Attributes.ContainsKey(LanvoDex.Actions.PdfNamedAction.b("", 2)))
            {
                Match mcContent = tokenPattern.Match((string)contents.Attributes[LanvoDex.Actions.PdfNamedAction.b("", 2)]);
                if (mcContent.Success)
                {
                    CaptureCollection styleCaptures = mcContent.Groups[LanvoDex.Actions.PdfNamedAction.b("", 2)].Captures;
                    // Only the first capture of each group is read; later captures are ignored.
                    if (styleCaptures.Count > 0 && styleCaptures[0].Value == LanvoDex.Actions.PdfNamedAction.b("", 2))
                    {
                        state.Italic = true;
                    }
                    CaptureCollection weightCaptures = mcContent.Groups[LanvoDex.Actions.PdfNamedAction.b("", 2)].Captures;
                    if (weightCaptures.Count > 0)
                    {
                        string weight = weightCaptures[0].Value;
                        if (weight.Equals(LanvoDex.Actions.PdfNamedAction.b("", 2))
                            || weight.Equals(LanvoDex.Actions.PdfNamedAction.b("", 2))
                            || weight.Equals(LanvoDex.Actions.PdfNamedAction.b("", 2))
                            || weight.Equals(LanvoDex.Actions.PdfNamedAction.b("", 2))
                            || weight.Equals(LanvoDex.Actions.PdfNamedAction.b("", 2))
                            || weight.Equals(LanvoDex.Actions.PdfNamedAction.b("", 2)))
                        {
                            state.Bold = true;
                        }
                    }
                    CaptureCollection sizeCaptures = mcContent.Groups[LanvoDex.Actions.PdfNamedAction.b("", 2)].Captures;
                    if (sizeCaptures.Count > 0)
                    {
                        state.FontSize = ResolveLengthValue(sizeCaptures[0].Value, "", contents);
                    }
                    CaptureCollection familyCaptures = mcContent.Groups[LanvoDex.Actions.PdfNamedAction.b("", 2)].Captures;
                    if (familyCaptures.Count > 0)
                    {
                        // Trailing commas and semicolons are trimmed, so "Serif,;" becomes
                        // "Serif". This name is stored as captured and is not passed through
                        // FindFontFamilyName.
                        state.FontName = familyCaptures[0].Value.TrimEnd(new char[] { ',', ';' });
                    }
                }
            }
            return state;
        }
        catch
        {
            return new TextStyle();
        }
    }

    /// <summary>
    /// Tries the strategies in order and returns at the first success. Any exception, including a
    /// null name failing at Split, returns currentText.
    /// </summary>
    internal string FindFontFamilyName(string strFontName)
    {
        try
        {
            // The comma-separated pieces are compared exactly as split, surrounding spaces
            // included, against every installed family, and the installed family's own spelling is
            // returned.
            string[] info = strFontName.Split(new char[]
            {
                ','
            });
            string[] array = info;
            for (int i = 0; i < array.Length; i++)
            {
                string name = array[i];
                foreach (FontFamily family in System.Drawing.FontFamily.Families)
                {
                    if (NameComparer.AreEqual(family.Name, name, true))
                    {
                        return family.Name;
                    }
                }
            }
            // GDI+ substitutes another family for unknown names. The constructed font is accepted
            // only when its name contains the full requested string, ignoring case.
            Font myfont = new Font(strFontName, fontSize);
            if (myfont.Name.IndexOf(strFontName, StringComparison.CurrentCultureIgnoreCase) > -1)
            {
                return myfont.Name;
            }
            // Entries are matched by exact, case-sensitive name. Inside an entry, a failure on one
            // font file is swallowed and the next file is tried.
            if (currentElement != null)
            {
                foreach (FontFamilyEntry pdfFontInfo in currentElement.Items())
                {
                    if (pdfFontInfo.Name() != strFontName)
                    {
                        continue;
                    }
                    foreach (FontFile pdfFont in pdfFontInfo.Fonts())
                    {
                        try
                        {
                            if (pdfFont.IsSystemFont())
                            {
                                // A system font file is accepted through the same containment test
                                // used above, applied to a Font built from its family name.
                                Font myFont = new Font(pdfFont.FamilyName(), fontSize);
                                if (myFont.Name.IndexOf(strFontName, StringComparison.CurrentCultureIgnoreCase) > -1)
                                {
                                    return myFont.Name;
                                }
                            }
                            else
                            {
                                // For other files the font bytes are requested through context.
                                // They are decoded with FontDecoder only when the lower-cased font
                                // type equals one fixed value; otherwise they are kept as
                                // returned.
                                FontData decodedDescendentFontProgram = context.RequestFont(this, new TextEventArgs(pdfFont.FamilyName()));
                                byte[] decodedFontProgram;
                                if (pdfFont.FontType().ToLower() == LanvoDex.Actions.PdfNamedAction.b("", 9))
                                {
                                    FontDecoder fc = new FontDecoder();
                                    MemoryStream mso = new MemoryStream();
                                    fc.Decode(new MemoryStream(decodedDescendentFontProgram.GetBytes()), mso);
                                    decodedFontProgram = mso.GetBuffer();
                                }
                                else
                                {
                                    decodedFontProgram = decodedDescendentFontProgram.GetBytes();
                                }
                                // Caching the bytes under the requested name and returning that
                                // name lets the name resolve through the fontCache2 check below on
                                // later calls.
                                fontCache2.Add(strFontName, decodedFontProgram);
                                return strFontName;
                            }
                        }
                        catch
                        {
                        }
                    }
                }
            }
            // A name cached by an earlier call still resolves here even when this call found
            // nothing to decode.
            if (fontCache2.ContainsKey(strFontName))
            {
                return strFontName;
            }
            // When every strategy fails, the name of the substituted GDI+ font is returned even
            // though it failed the containment test, falling back to currentText only when that
            // name is empty.
            if (myfont == null || string.IsNullOrEmpty(myfont.Name))
            {
                return currentText;
            }
            return myfont.Name;
        }
        catch
        {
            return currentText;
        }
    }

    /// <summary>
    /// Removes every occurrence of one fixed string, then a single leading '#', so "#Name" becomes
    /// "Name". The length check keeps an empty result from being indexed.
    /// </summary>
    private string CleanFontName(string strFontName)
    {
        string font = strFontName.Replace(LanvoDex.Actions.PdfNamedAction.b("", 14), "");
        if (font.Length > 0 && font[0] == '#')
        {
            font = font.Remove(0, 1);
        }
        if (font.EndsWith(LanvoDex.Actions.PdfNamedAction.b("", 14)))
        {
            font = font.Substring(0, font.Length - 1);
        }
        return font;
    }
}

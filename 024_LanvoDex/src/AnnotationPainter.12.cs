/*
 * Builds a text style from the string entries of a node's attribute dictionary, and finds a usable
 * font name for it. ParseStyle fills the given TextStyle3, or a new one when none is given. It
 * runs font names through ResolveFontName, lengths through ConvertToPoints and colours through
 * ParseColor, and it chooses the rendering mode from which colours are present. A final regex pass
 * over one entry can overwrite the font, size and flags that were set earlier. ResolveFontName
 * tries installed families, then GDI+ font substitution, then fontRegistry entries whose bytes it
 * stores in FontData, and falls back to FallbackFontName.
 */
using System;
using System.Drawing;
using System.Text.RegularExpressions;

internal partial class AnnotationPainter
{
    /// <summary>
    /// Each entry is read only when its key is present, so an absent key leaves that member of
    /// style as it was. Any exception, including a non-string value at the cast below, returns a
    /// fresh TextStyle3 rather than the caller's style, even though the caller's object may already
    /// have been partly changed.
    /// </summary>
    internal TextStyle3 ParseStyle(ActionDictionary node, TextStyle3 style, System.Drawing.SizeF pageSize)
    {
        TextStyle3 result;
        try
        {
            if (style == null)
            {
                style = new TextStyle3();
            }
            if (node.gsl.ContainsKey(LanvoDex.Actions.PdfNamedAction.b("", 14)))
            {
                StripMarkers(node.gsl[LanvoDex.Actions.PdfNamedAction.b("", 14)].ToString());
            }
            if (node.gsl.ContainsKey(LanvoDex.Actions.PdfNamedAction.b("", 14)))
            {
                // Both flags test the same entry's value against different literals, so at most
                // one of them can be set by a single value.
                if (node.gsl[LanvoDex.Actions.PdfNamedAction.b("", 14)].ToString().Equals(LanvoDex.Actions.PdfNamedAction.b("", 14)))
                {
                    style.ᜂ = true;
                }
                if (node.gsl[LanvoDex.Actions.PdfNamedAction.b("", 14)].ToString().Equals(LanvoDex.Actions.PdfNamedAction.b("", 14)))
                {
                    style.ᜃ = true;
                }
            }
            if (node.gsl.ContainsKey(LanvoDex.Actions.PdfNamedAction.b("", 14)))
            {
                style.ᜁ = ResolveFontName(node.gsl[LanvoDex.Actions.PdfNamedAction.b("", 14)].ToString());
            }
            else
            {
                style.ᜁ = LanvoDex.Actions.PdfNamedAction.b("", 14);
            }
            if (node.gsl.ContainsKey(LanvoDex.Actions.PdfNamedAction.b("", 14)))
            {
                style.ᜄ = this.ConvertToPoints(node.gsl[LanvoDex.Actions.PdfNamedAction.b("", 14)].ToString(), LanvoDex.Actions.PdfNamedAction.b("", 14), node);
            }
            if (node.gsl.ContainsKey(LanvoDex.Actions.PdfNamedAction.b("", 14)) && node.gsl[LanvoDex.Actions.PdfNamedAction.b("", 14)].ToString().Equals(LanvoDex.Actions.PdfNamedAction.b("", 14)))
            {
                style.ᜅ = true;
            }
            // The flag is set when the value matches any one of seven accepted literals; any other
            // value leaves it unchanged rather than clearing it.
            if (node.gsl.ContainsKey(LanvoDex.Actions.PdfNamedAction.b("", 14)) && (node.gsl[LanvoDex.Actions.PdfNamedAction.b("", 14)].ToString().Equals(LanvoDex.Actions.PdfNamedAction.b("", 14)) || node.gsl[LanvoDex.Actions.PdfNamedAction.b("", 14)].ToString().Equals(LanvoDex.Actions.PdfNamedAction.b("", 14)) || node.gsl[LanvoDex.Actions.PdfNamedAction.b("", 14)].ToString().Equals(LanvoDex.Actions.PdfNamedAction.b("", 14)) || node.gsl[LanvoDex.Actions.PdfNamedAction.b("", 14)].ToString().Equals(LanvoDex.Actions.PdfNamedAction.b("", 14)) || node.gsl[LanvoDex.Actions.PdfNamedAction.b("", 14)].ToString().Equals(LanvoDex.Actions.PdfNamedAction.b("", 14)) || node.gsl[LanvoDex.Actions.PdfNamedAction.b("", 14)].ToString().Equals(LanvoDex.Actions.PdfNamedAction.b("", 14)) || node.gsl[LanvoDex.Actions.PdfNamedAction.b("", 14)].ToString().Equals(LanvoDex.Actions.PdfNamedAction.b("", 14))))
            {
                style.ᜆ = true;
            }
            if (node.gsl.ContainsKey(LanvoDex.Actions.PdfNamedAction.b("", 14)))
            {
                style.ᜈ = this.ConvertToPoints(node.gsl[LanvoDex.Actions.PdfNamedAction.b("", 14)].ToString(), LanvoDex.Actions.PdfNamedAction.b("", 14), node);
            }
            // These locals record whether a stroke or a fill colour was given, so that the
            // rendering mode can be chosen once both entries have been read.
            bool hasFill = false;
            bool hasStroke = false;
            // A value equal to the excluded literal counts as no colour, so it neither sets the
            // colour nor counts towards the rendering mode.
            if (node.gsl.ContainsKey(LanvoDex.Actions.PdfNamedAction.b("", 14)) && node.gsl[LanvoDex.Actions.PdfNamedAction.b("", 14)].ToString() != LanvoDex.Actions.PdfNamedAction.b("", 14))
            {
                hasStroke = true;
                style.ᜉ = ParseColor(node.gsl[LanvoDex.Actions.PdfNamedAction.b("", 14)].ToString());
            }
            if (node.gsl.ContainsKey(LanvoDex.Actions.PdfNamedAction.b("", 14)) && node.gsl[LanvoDex.Actions.PdfNamedAction.b("", 14)].ToString() != LanvoDex.Actions.PdfNamedAction.b("", 14))
            {
                hasFill = true;
                style.ᜊ = ParseColor(node.gsl[LanvoDex.Actions.PdfNamedAction.b("", 14)].ToString());
            }
            // With both colours present the mode is FillStrokeText, with only a fill it is
            // FillText, and with only a stroke it is StrokeText. With neither, ᜀ keeps its earlier
            // value.
            if (hasFill && hasStroke)
            {
                style.ᜀ = TextStyle3.RenderingMode.FillStrokeText;
            }
            else if (hasFill)
            {
                style.ᜀ = TextStyle3.RenderingMode.FillText;
            }
            else if (hasStroke)
            {
                style.ᜀ = TextStyle3.RenderingMode.StrokeText;
            }
            if (node.gsl.ContainsKey(LanvoDex.Actions.PdfNamedAction.b("", 14)))
            {
                if (node.gsl[LanvoDex.Actions.PdfNamedAction.b("", 14)].ToString() == LanvoDex.Actions.PdfNamedAction.b("", 14))
                {
                    style.ᜋ = true;
                }
                if (node.gsl[LanvoDex.Actions.PdfNamedAction.b("", 14)].ToString() == LanvoDex.Actions.PdfNamedAction.b("", 14))
                {
                    style.ᜌ = true;
                }
                if (node.gsl[LanvoDex.Actions.PdfNamedAction.b("", 14)].ToString() == LanvoDex.Actions.PdfNamedAction.b("", 14))
                {
                    style.ᜍ = true;
                }
            }
            if (node.gsl.ContainsKey(LanvoDex.Actions.PdfNamedAction.b("", 14)))
            {
                style.ᜎ = this.ConvertToPoints(node.gsl[LanvoDex.Actions.PdfNamedAction.b("", 14)].ToString(), LanvoDex.Actions.PdfNamedAction.b("", 14), node);
            }
            // This shorthand entry is parsed after the individual entries above, so any group it
            // captures overrides the font, size or flag values those entries set.
            if (node.gsl.ContainsKey(LanvoDex.Actions.PdfNamedAction.b("", 14)))
            {
                // The value is cast directly to string; a value of any other type throws here and
                // sends control to the outer catch, discarding the whole style.
                Match match = numberPattern.Match((string)node.gsl[LanvoDex.Actions.PdfNamedAction.b("", 14)]);
                if (match.Success)
                {
                    CaptureCollection captures = match.Groups[LanvoDex.Actions.PdfNamedAction.b("", 14)].Captures;
                    if (captures.Count > 0 && captures[0].Value == LanvoDex.Actions.PdfNamedAction.b("", 14))
                    {
                        style.ᜅ = true;
                    }
                    CaptureCollection captures2 = match.Groups[LanvoDex.Actions.PdfNamedAction.b("", 14)].Captures;
                    // Only the first capture of the group is tested, against six accepted
                    // literals.
                    if (captures2.Count > 0 && (captures2[0].Value.Equals(LanvoDex.Actions.PdfNamedAction.b("", 14)) || captures2[0].Value.Equals(LanvoDex.Actions.PdfNamedAction.b("", 14)) || captures2[0].Value.Equals(LanvoDex.Actions.PdfNamedAction.b("", 14)) || captures2[0].Value.Equals(LanvoDex.Actions.PdfNamedAction.b("", 14)) || captures2[0].Value.Equals(LanvoDex.Actions.PdfNamedAction.b("", 14)) || captures2[0].Value.Equals(LanvoDex.Actions.PdfNamedAction.b("", 14))))
                    {
                        style.ᜆ = true;
                    }
                    CaptureCollection captures3 = match.Groups[LanvoDex.Actions.PdfNamedAction.b("", 14)].Captures;
                    if (captures3.Count > 0)
                    {
                        style.ᜄ = this.ConvertToPoints(captures3[0].Value, LanvoDex.Actions.PdfNamedAction.b("", 14), node);
                    }
                    CaptureCollection captures4 = match.Groups[LanvoDex.Actions.PdfNamedAction.b("", 14)].Captures;
                    if (captures4.Count > 0)
                    {
                        // Unlike the single font entry above, this font name is only trimmed of
                        // trailing commas and semicolons and is not passed through
                        // ResolveFontName.
                        style.ᜁ = captures4[0].Value.TrimEnd(new char[] { ',', ';' });
                    }
                }
            }
            result = style;
        }
        catch (Exception)
        {
            result = new TextStyle3();
        }
        return result;
    }

    /// <summary>
    /// Returns the first name found along a fixed order of checks: an installed family, a
    /// substituted GDI+ font, a registry font loaded into FontData, an existing FontData entry, the
    /// substituted font's own name, and then FallbackFontName. A null fontName throws at Split and
    /// yields FallbackFontName.
    /// </summary>
    internal string ResolveFontName(string fontName)
    {
        string result;
        try
        {
            // Each comma-separated piece is compared untrimmed against every installed family, in
            // list order, and the first family that matches wins.
            string[] array = fontName.Split(',');
            foreach (string text in array)
            {
                System.Drawing.FontFamily[] families = System.Drawing.FontFamily.Families;
                foreach (System.Drawing.FontFamily fontFamily in families)
                {
                    if (sprḬ.ᜀ(fontFamily.Name, text, true))
                    {
                        return fontFamily.Name;
                    }
                }
            }
            // GDI+ substitutes a default family for unknown names instead of throwing, so the
            // check below accepts the font only if its actual name contains the requested name,
            // ignoring case.
            System.Drawing.Font font = new System.Drawing.Font(fontName, FontSize);
            if (font.Name.IndexOf(fontName, StringComparison.CurrentCultureIgnoreCase) > -1)
            {
                return font.Name;
            }
            if (fontRegistry != null)
            {
                foreach (FontFamilyGroup item in fontRegistry.ᜈ())
                {
                    // Registry groups are matched by exact, case-sensitive equality with the full
                    // requested name.
                    if (item.ᜀ() != fontName)
                    {
                        continue;
                    }
                    foreach (FontEntry item2 in item.ᜁ())
                    {
                        try
                        {
                            // Entries for which ᜀ() is true are tried as system fonts by name; the
                            // others have their bytes loaded from context.
                            if (item2.ᜀ())
                            {
                                System.Drawing.Font font2 = new System.Drawing.Font(item2.ᜁ(), FontSize);
                                if (font2.Name.IndexOf(fontName, StringComparison.CurrentCultureIgnoreCase) > -1)
                                {
                                    return font2.Name;
                                }
                                continue;
                            }
                            ContentSource source = context.ᜀ(this, new FontKey(item2.ᜁ()));
                            byte[] data;
                            // When the lower-cased value of ᜂ() equals the literal, the bytes are
                            // passed through sprᷙ into a memory stream before being stored;
                            // otherwise the raw bytes from the source are kept.
                            if (item2.ᜂ().ToLower() == LanvoDex.Actions.PdfNamedAction.b("", 8))
                            {
                                sprᷙ sprᷙ = new sprᷙ();
                                System.IO.MemoryStream memoryStream = new System.IO.MemoryStream();
                                sprᷙ.ᜀ(new System.IO.MemoryStream(source.ᜁ()), memoryStream);
                                data = memoryStream.GetBuffer();
                            }
                            else
                            {
                                data = source.ᜁ();
                            }
                            // Once the bytes are stored, the requested name itself is returned, so
                            // later callers find it through the FontData check below.
                            FontData.Add(fontName, data);
                            return fontName;
                        }
                        catch (Exception)
                        {
                        }
                    }
                }
            }
            if (FontData.ContainsKey(fontName))
            {
                return fontName;
            }
            // The substituted font's name is returned here even though it did not match the
            // requested name, so FallbackFontName is reached only when that name is empty.
            if (!string.IsNullOrEmpty(font.Name))
            {
                return font.Name;
            }
            result = FallbackFontName;
        }
        catch (Exception)
        {
            result = FallbackFontName;
        }
        return result;
    }

    /// <summary>
    /// Removes every occurrence of the literal, then one leading '#', then one trailing character
    /// if the result ends with the literal. The input must still be non-empty after the removal,
    /// because indexing result[0] throws on an empty string.
    /// </summary>
    private string NormalizeName(string value)
    {
        string result = value.Replace(LanvoDex.Actions.PdfNamedAction.b("", 17), "");
        if (result[0] == '#')
        {
            result = result.Remove(0, 1);
        }
        if (result.EndsWith(LanvoDex.Actions.PdfNamedAction.b("", 17)))
        {
            result = result.Substring(0, result.Length - 1);
        }
        return result;
    }
}

/*
 * Turns a node's attribute dictionary into text style settings and maps a requested font name to
 * one the renderer can use. ParseStyle checks a fixed series of keys in node.hoh, setting flags,
 * lengths through ParseLength, colours through ParseColor and the family through ResolveFontName.
 * It then applies a value matched by patternRegex last, so the parts found there override what the
 * single keys set. ResolveFontName tries installed system families, then a System.Drawing Font
 * built from the name, then the font groups of currentDocument, and finally falls back to the
 * substituted font's name or currentId. CleanName strips marker characters from a name.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.IO;
using System.Text.RegularExpressions;

internal partial class ActionTextLayout
{
    /// <summary>
    /// Fills style from the attributes of node and returns it; the size argument is not read here.
    /// Any exception inside discards the work and yields a fresh default ActionStyle instead.
    /// </summary>
    internal ActionStyle ParseStyle(ActionDictionary node, ActionStyle style, SizeF size)
    {
        try
        {
            // Callers may pass null to start from defaults; otherwise the given style is updated
            // in place and returned, so values it already holds survive unless a key below
            // overwrites them.
            if (style == null)
            {
                style = new ActionStyle();
            }

            bool familyResolved = false;
            if (node.hoh.ContainsKey(LanvoDex.Actions.PdfNamedAction.b("", 15)))
            {
                string families = StripDelimiters(node.hoh[LanvoDex.Actions.PdfNamedAction.b("", 15)].ToString());
                families.Split(new string[] { LanvoDex.Actions.PdfNamedAction.b("", 15) }, StringSplitOptions.RemoveEmptyEntries);
            }

            // Two independent checks against the same attribute: each matching value turns on its
            // own flag, and neither ever turns a flag off.
            if (node.hoh.ContainsKey(LanvoDex.Actions.PdfNamedAction.b("", 15)))
            {
                if (node.hoh[LanvoDex.Actions.PdfNamedAction.b("", 15)].ToString().Equals(LanvoDex.Actions.PdfNamedAction.b("", 15)))
                {
                    style.xiu = true;
                }
                if (node.hoh[LanvoDex.Actions.PdfNamedAction.b("", 15)].ToString().Equals(LanvoDex.Actions.PdfNamedAction.b("", 15)))
                {
                    style.xiv = true;
                }
            }

            // With the key present the family is resolved through ResolveFontName, which can load
            // document fonts as a side effect; without it a fixed default name is assigned.
            if (node.hoh.ContainsKey(LanvoDex.Actions.PdfNamedAction.b("", 15)) && !familyResolved)
            {
                style.xit = ResolveFontName(node.hoh[LanvoDex.Actions.PdfNamedAction.b("", 15)].ToString());
            }
            else if (!familyResolved)
            {
                style.xit = LanvoDex.Actions.PdfNamedAction.b("", 15);
            }

            // Lengths are converted by ParseLength with node passed along, so relative units can
            // be resolved against that node.
            if (node.hoh.ContainsKey(LanvoDex.Actions.PdfNamedAction.b("", 15)))
            {
                style.xiw = ParseLength(node.hoh[LanvoDex.Actions.PdfNamedAction.b("", 15)].ToString(), "", node);
            }

            if (node.hoh.ContainsKey(LanvoDex.Actions.PdfNamedAction.b("", 15))
                && node.hoh[LanvoDex.Actions.PdfNamedAction.b("", 15)].ToString().Equals(LanvoDex.Actions.PdfNamedAction.b("", 15)))
            {
                style.xix = true;
            }

            // Any one of seven accepted values sets xiy; an unrecognised value leaves it as it
            // was, not false.
            if (node.hoh.ContainsKey(LanvoDex.Actions.PdfNamedAction.b("", 15)))
            {
                if (node.hoh[LanvoDex.Actions.PdfNamedAction.b("", 15)].ToString().Equals(LanvoDex.Actions.PdfNamedAction.b("", 15))
                    || node.hoh[LanvoDex.Actions.PdfNamedAction.b("", 15)].ToString().Equals(LanvoDex.Actions.PdfNamedAction.b("", 15))
                    || node.hoh[LanvoDex.Actions.PdfNamedAction.b("", 15)].ToString().Equals(LanvoDex.Actions.PdfNamedAction.b("", 15))
                    || node.hoh[LanvoDex.Actions.PdfNamedAction.b("", 15)].ToString().Equals(LanvoDex.Actions.PdfNamedAction.b("", 15))
                    || node.hoh[LanvoDex.Actions.PdfNamedAction.b("", 15)].ToString().Equals(LanvoDex.Actions.PdfNamedAction.b("", 15))
                    || node.hoh[LanvoDex.Actions.PdfNamedAction.b("", 15)].ToString().Equals(LanvoDex.Actions.PdfNamedAction.b("", 15))
                    || node.hoh[LanvoDex.Actions.PdfNamedAction.b("", 15)].ToString().Equals(LanvoDex.Actions.PdfNamedAction.b("", 15)))
                {
                    style.xiy = true;
                }
            }

            if (node.hoh.ContainsKey(LanvoDex.Actions.PdfNamedAction.b("", 15)))
            {
                style.xja = ParseLength(node.hoh[LanvoDex.Actions.PdfNamedAction.b("", 15)].ToString(), "", node);
            }

            // A colour counts only when the key exists and its value differs from a reserved
            // value. hasFill and hasStroke record which ones counted so that the rendering mode
            // can be chosen below.
            bool hasFill = false;
            bool hasStroke = false;
            if (node.hoh.ContainsKey(LanvoDex.Actions.PdfNamedAction.b("", 15))
                && node.hoh[LanvoDex.Actions.PdfNamedAction.b("", 15)].ToString() != LanvoDex.Actions.PdfNamedAction.b("", 15))
            {
                hasStroke = true;
                style.xjb = ParseColor(node.hoh[LanvoDex.Actions.PdfNamedAction.b("", 15)].ToString());
            }
            if (node.hoh.ContainsKey(LanvoDex.Actions.PdfNamedAction.b("", 15))
                && node.hoh[LanvoDex.Actions.PdfNamedAction.b("", 15)].ToString() != LanvoDex.Actions.PdfNamedAction.b("", 15))
            {
                hasFill = true;
                style.xjc = ParseColor(node.hoh[LanvoDex.Actions.PdfNamedAction.b("", 15)].ToString());
            }

            // Example: fill and stroke both given yields FillStrokeText, fill alone yields
            // FillText. When neither counted, xis keeps whatever the incoming style held.
            if (hasFill && hasStroke)
            {
                style.xis = ActionStyle.RenderingMode.FillStrokeText;
            }
            else if (hasFill)
            {
                style.xis = ActionStyle.RenderingMode.FillText;
            }
            else if (hasStroke)
            {
                style.xis = ActionStyle.RenderingMode.StrokeText;
            }

            // Three separate values of one attribute each switch on a different flag; the value is
            // compared with == and is case sensitive.
            if (node.hoh.ContainsKey(LanvoDex.Actions.PdfNamedAction.b("", 15)))
            {
                if (node.hoh[LanvoDex.Actions.PdfNamedAction.b("", 15)].ToString() == LanvoDex.Actions.PdfNamedAction.b("", 15))
                {
                    style.xjd = true;
                }
                if (node.hoh[LanvoDex.Actions.PdfNamedAction.b("", 15)].ToString() == LanvoDex.Actions.PdfNamedAction.b("", 15))
                {
                    style.xje = true;
                }
                if (node.hoh[LanvoDex.Actions.PdfNamedAction.b("", 15)].ToString() == LanvoDex.Actions.PdfNamedAction.b("", 15))
                {
                    style.xjf = true;
                }
            }

            if (node.hoh.ContainsKey(LanvoDex.Actions.PdfNamedAction.b("", 15)))
            {
                style.xjg = ParseLength(node.hoh[LanvoDex.Actions.PdfNamedAction.b("", 15)].ToString(), "", node);
            }

            // This combined value is handled last on purpose: its weight, slant, size and family
            // parts override xix, xiy, xiw and xit set from the individual keys above. The cast to
            // string throws if the stored value is not a string, which sends the whole call to the
            // default-style fallback.
            if (node.hoh.ContainsKey(LanvoDex.Actions.PdfNamedAction.b("", 15)))
            {
                Match match = patternRegex.Match((string)node.hoh[LanvoDex.Actions.PdfNamedAction.b("", 15)]);
                if (match.Success)
                {
                    // Only the first capture of each named group is used; an absent group has zero
                    // captures and leaves the matching setting untouched.
                    CaptureCollection weightCaptures = match.Groups[LanvoDex.Actions.PdfNamedAction.b("", 15)].Captures;
                    if (weightCaptures.Count > 0 && weightCaptures[0].Value == LanvoDex.Actions.PdfNamedAction.b("", 15))
                    {
                        style.xix = true;
                    }

                    // Six accepted slant values set xiy, mirroring the separate key checked
                    // earlier.
                    CaptureCollection slantCaptures = match.Groups[LanvoDex.Actions.PdfNamedAction.b("", 15)].Captures;
                    if (slantCaptures.Count > 0
                        && (slantCaptures[0].Value.Equals(LanvoDex.Actions.PdfNamedAction.b("", 15))
                            || slantCaptures[0].Value.Equals(LanvoDex.Actions.PdfNamedAction.b("", 15))
                            || slantCaptures[0].Value.Equals(LanvoDex.Actions.PdfNamedAction.b("", 15))
                            || slantCaptures[0].Value.Equals(LanvoDex.Actions.PdfNamedAction.b("", 15))
                            || slantCaptures[0].Value.Equals(LanvoDex.Actions.PdfNamedAction.b("", 15))
                            || slantCaptures[0].Value.Equals(LanvoDex.Actions.PdfNamedAction.b("", 15))))
                    {
                        style.xiy = true;
                    }

                    // The size part goes through the same ParseLength conversion as the individual
                    // size key, so both forms give matching units.
                    CaptureCollection sizeCaptures = match.Groups[LanvoDex.Actions.PdfNamedAction.b("", 15)].Captures;
                    if (sizeCaptures.Count > 0)
                    {
                        style.xiw = ParseLength(sizeCaptures[0].Value, "", node);
                    }

                    // Trailing commas and semicolons are trimmed from the captured family, but
                    // unlike the single key it is taken as written and not passed through
                    // ResolveFontName.
                    CaptureCollection familyCaptures = match.Groups[LanvoDex.Actions.PdfNamedAction.b("", 15)].Captures;
                    if (familyCaptures.Count > 0)
                    {
                        style.xit = familyCaptures[0].Value.TrimEnd(new char[] { ',', ';' });
                    }
                }
            }

            return style;
        }
        catch (Exception)
        {
            return new ActionStyle();
        }
    }

    /// <summary>
    /// Returns the name to use for fontName and may store loaded font bytes in attributeMap under
    /// fontName. A null fontName throws in Split and ends in the outer catch, which returns
    /// currentId.
    /// </summary>
    internal string ResolveFontName(string fontName)
    {
        try
        {
            // Candidates are not trimmed, so "Arial, Verdana" yields a second candidate with a
            // leading space. Candidates are tried in order, and the first one matching any
            // installed family wins.
            string[] candidates = fontName.Split(new char[] { ',' });
            for (int index = 0; index < candidates.Length; index++)
            {
                string candidate = candidates[index];
                FontFamily[] families = FontFamily.Families;
                for (int familyIndex = 0; familyIndex < families.Length; familyIndex++)
                {
                    FontFamily family = families[familyIndex];
                    // On a match the installed family's own spelling of the name is returned, not
                    // the candidate text.
                    if (FileHelper.yle(family.Name, candidate, true))
                    {
                        return family.Name;
                    }
                }
            }

            // System.Drawing substitutes another family when the name is unknown, so the result
            // counts only if its name contains the full requested text, ignoring case. A comma
            // list such as "A,B" rarely passes this test.
            Font font = new Font(fontName, baseHeight);
            if (font.Name.IndexOf(fontName, StringComparison.CurrentCultureIgnoreCase) > -1)
            {
                return font.Name;
            }

            // Document font groups are searched only when a current document exists, and only a
            // group whose name equals fontName exactly is used.
            if (currentDocument != null)
            {
                using (IEnumerator<FontGroup> groups = currentDocument.akiy().GetEnumerator())
                {
                    while (groups.MoveNext())
                    {
                        FontGroup group = groups.Current;
                        if (!(group.__n4b227777d4dd1fc61c6f884f() == fontName))
                        {
                            continue;
                        }

                        using (IEnumerator<FontFace> faces = group.__nef2d127de37b942baad06145().GetEnumerator())
                        {
                            while (faces.MoveNext())
                            {
                                FontFace face = faces.Current;
                                try
                                {
                                    // A face flagged by afrs is tried as a name usable by
                                    // System.Drawing. Any other face is fetched as a file through
                                    // resourceLoader and its bytes are kept.
                                    if (face.afrs())
                                    {
                                        Font installedFont = new Font(face.afrt(), baseHeight);
                                        if (installedFont.Name.IndexOf(fontName, StringComparison.CurrentCultureIgnoreCase) > -1)
                                        {
                                            return installedFont.Name;
                                        }
                                    }
                                    else
                                    {
                                        EmbeddedFile file = resourceLoader.__n5feceb66ffc86f38d952786c(this, new FontRequest(face.afrt()));
                                        byte[] data;
                                        // Files whose afru value matches one specific string,
                                        // compared in lower case, are run through StreamTranscoder
                                        // first; other files are stored as fetched.
                                        if (face.afru().ToLower() == LanvoDex.Actions.PdfNamedAction.b("", 8))
                                        {
                                            StreamTranscoder transcoder = new StreamTranscoder();
                                            MemoryStream output = new MemoryStream();
                                            transcoder.pwb(new MemoryStream(file.tsl()), output);
                                            data = output.GetBuffer();
                                        }
                                        else
                                        {
                                            data = file.tsl();
                                        }
                                        // Add throws when fontName is already a key; the inner
                                        // catch then skips this face, and the ContainsKey check
                                        // after the loops still returns fontName.
                                        attributeMap.Add(fontName, data);
                                        return fontName;
                                    }
                                }
                                catch (Exception)
                                {
                                    // skip faces that cannot be loaded
                                }
                            }
                        }
                    }
                }
            }

            // Reached when no face succeeded. A name whose bytes were stored by an earlier call
            // still resolves to itself.
            if (attributeMap.ContainsKey(fontName))
            {
                return fontName;
            }
            // Otherwise the substituted font's name is preferred over currentId, so an unknown
            // name usually still resolves to some installed family.
            if (font != null && !string.IsNullOrEmpty(font.Name))
            {
                return font.Name;
            }
            return currentId;
        }
        catch (Exception)
        {
            return currentId;
        }
    }

    /// <summary>
    /// Removes every occurrence of one marker string, then a leading '#', then a trailing marker.
    /// An input that is empty after the first step throws IndexOutOfRangeException, because nothing
    /// here catches it.
    /// </summary>
    private string CleanName(string name)
    {
        string result = name.Replace(LanvoDex.Actions.PdfNamedAction.b("", 1), "");
        if (result[0] == '#')
        {
            result = result.Remove(0, 1);
        }
        if (result.EndsWith(LanvoDex.Actions.PdfNamedAction.b("", 1)))
        {
            result = result.Substring(0, result.Length - 1);
        }
        return result;
    }
}

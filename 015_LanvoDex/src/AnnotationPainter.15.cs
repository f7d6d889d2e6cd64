/*
 * Reads a node's style entries into a text state used for drawing text, and turns a requested font
 * list into a font name that can be used. ApplyStyle checks one style key after another, passing
 * the family entry to ResolveFontName and sizes and widths to ConvertToPoints, then lets a
 * shorthand entry matched by numberPattern override bold, italic, size and family. ResolveFontName
 * tries installed families, then a GDI+ Font, then the font collection, whose face bytes it stores
 * in FontFiles under the requested name. Both methods catch every exception and return a fallback
 * value instead of throwing.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.IO;
using System.Text.RegularExpressions;

internal partial class AnnotationPainter
{
    /// <summary>
    /// A null state is replaced by a new TextState. Otherwise the caller's object is changed in
    /// place and returned. If any step throws, a fresh TextState is returned, but changes already
    /// made to the caller's object stay.
    /// </summary>
    internal TextState ApplyStyle(SvgElementNode node, TextState state, SizeF size)
    {
        TextState result;
        try
        {
            bool hasStroke;
            bool hasFill;
            if (state == null)
            {
                state = new TextState();
            }
            // Each value is compared as a whole, ordinal, case-sensitive string, so a value that
            // matches no constant sets nothing. This method only ever sets these flags to true and
            // never clears them.
            if (node.Styles.ContainsKey(LanvoDex.Actions.PdfNamedAction.b("", 5)))
            {
                if (node.Styles[LanvoDex.Actions.PdfNamedAction.b("", 5)].ToString().Equals(LanvoDex.Actions.PdfNamedAction.b("", 5)))
                {
                    state.Underlined = true;
                }
                if (node.Styles[LanvoDex.Actions.PdfNamedAction.b("", 5)].ToString().Equals(LanvoDex.Actions.PdfNamedAction.b("", 5)))
                {
                    state.Strikethrough = true;
                }
            }
            // FontName is always overwritten: by the resolved family when the entry is present,
            // otherwise by a fixed default, whatever the incoming state held.
            if (node.Styles.ContainsKey(LanvoDex.Actions.PdfNamedAction.b("", 5)))
            {
                state.FontName = ResolveFontName(node.Styles[LanvoDex.Actions.PdfNamedAction.b("", 5)].ToString());
            }
            else
            {
                state.FontName = LanvoDex.Actions.PdfNamedAction.b("", 5);
            }
            if (node.Styles.ContainsKey(LanvoDex.Actions.PdfNamedAction.b("", 5)))
            {
                state.FontSize = this.ConvertToPoints(node.Styles[LanvoDex.Actions.PdfNamedAction.b("", 5)].ToString(), "", node);
            }
            // Bold is set only on an exact match with one constant; any other value leaves Bold as
            // it was.
            if (node.Styles.ContainsKey(LanvoDex.Actions.PdfNamedAction.b("", 5)) && node.Styles[LanvoDex.Actions.PdfNamedAction.b("", 5)].ToString().Equals(LanvoDex.Actions.PdfNamedAction.b("", 5)))
            {
                state.Bold = true;
            }
            if (node.Styles.ContainsKey(LanvoDex.Actions.PdfNamedAction.b("", 5)))
            {
                // Italic is set when the value equals any one of seven constants, each compared
                // ordinally and case-sensitively.
                if (node.Styles[LanvoDex.Actions.PdfNamedAction.b("", 5)].ToString().Equals(LanvoDex.Actions.PdfNamedAction.b("", 5))
                    || node.Styles[LanvoDex.Actions.PdfNamedAction.b("", 5)].ToString().Equals(LanvoDex.Actions.PdfNamedAction.b("", 5))
                    || node.Styles[LanvoDex.Actions.PdfNamedAction.b("", 5)].ToString().Equals(LanvoDex.Actions.PdfNamedAction.b("", 5))
                    || node.Styles[LanvoDex.Actions.PdfNamedAction.b("", 5)].ToString().Equals(LanvoDex.Actions.PdfNamedAction.b("", 5))
                    || node.Styles[LanvoDex.Actions.PdfNamedAction.b("", 5)].ToString().Equals(LanvoDex.Actions.PdfNamedAction.b("", 5))
                    || node.Styles[LanvoDex.Actions.PdfNamedAction.b("", 5)].ToString().Equals(LanvoDex.Actions.PdfNamedAction.b("", 5))
                    || node.Styles[LanvoDex.Actions.PdfNamedAction.b("", 5)].ToString().Equals(LanvoDex.Actions.PdfNamedAction.b("", 5)))
                {
                    state.Italic = true;
                }
            }
            if (node.Styles.ContainsKey(LanvoDex.Actions.PdfNamedAction.b("", 5)))
            {
                state.WordSpacing = this.ConvertToPoints(node.Styles[LanvoDex.Actions.PdfNamedAction.b("", 5)].ToString(), "", node);
            }
            // Each flag records whether its entry is present and differs from a sentinel constant;
            // only then is the colour parsed.
            hasStroke = false;
            hasFill = false;
            if (node.Styles.ContainsKey(LanvoDex.Actions.PdfNamedAction.b("", 5)) && node.Styles[LanvoDex.Actions.PdfNamedAction.b("", 5)].ToString() != LanvoDex.Actions.PdfNamedAction.b("", 5))
            {
                hasFill = true;
                state.FillColor = ParseColor(node.Styles[LanvoDex.Actions.PdfNamedAction.b("", 5)].ToString());
            }
            if (node.Styles.ContainsKey(LanvoDex.Actions.PdfNamedAction.b("", 5)) && node.Styles[LanvoDex.Actions.PdfNamedAction.b("", 5)].ToString() != LanvoDex.Actions.PdfNamedAction.b("", 5))
            {
                hasStroke = true;
                state.StrokeColor = ParseColor(node.Styles[LanvoDex.Actions.PdfNamedAction.b("", 5)].ToString());
            }
            // The rendering mode is chosen from the two flags; when neither is set, Mode keeps
            // whatever value it already had.
            if (hasStroke && hasFill)
            {
                state.Mode = TextState.RenderingMode.FillStrokeText;
            }
            else if (hasStroke)
            {
                state.Mode = TextState.RenderingMode.FillText;
            }
            else if (hasFill)
            {
                state.Mode = TextState.RenderingMode.StrokeText;
            }
            // One entry is tested against three values, and each match sets its own flag.
            if (node.Styles.ContainsKey(LanvoDex.Actions.PdfNamedAction.b("", 5)))
            {
                if (node.Styles[LanvoDex.Actions.PdfNamedAction.b("", 5)].ToString() == LanvoDex.Actions.PdfNamedAction.b("", 5))
                {
                    state.Kerning = true;
                }
                if (node.Styles[LanvoDex.Actions.PdfNamedAction.b("", 5)].ToString() == LanvoDex.Actions.PdfNamedAction.b("", 5))
                {
                    state.Ligatures = true;
                }
                if (node.Styles[LanvoDex.Actions.PdfNamedAction.b("", 5)].ToString() == LanvoDex.Actions.PdfNamedAction.b("", 5))
                {
                    state.Justified = true;
                }
            }
            if (node.Styles.ContainsKey(LanvoDex.Actions.PdfNamedAction.b("", 5)))
            {
                state.LineWidth = this.ConvertToPoints(node.Styles[LanvoDex.Actions.PdfNamedAction.b("", 5)].ToString(), "", node);
            }
            // The shorthand runs last, so its bold, italic, size and family replace whatever was
            // set above. The string cast throws for a non-string value, which reaches the catch
            // and yields a fresh TextState.
            if (node.Styles.ContainsKey(LanvoDex.Actions.PdfNamedAction.b("", 5)))
            {
                Match match = this.numberPattern.Match((string)node.Styles[LanvoDex.Actions.PdfNamedAction.b("", 5)]);
                if (match.Success)
                {
                    // Groups are looked up by name. A name the pattern lacks returns an
                    // unsuccessful group with no captures, so the Count check skips that branch
                    // instead of throwing.
                    CaptureCollection captures = match.Groups[LanvoDex.Actions.PdfNamedAction.b("", 5)].Captures;
                    if (captures.Count > 0 && captures[0].Value == LanvoDex.Actions.PdfNamedAction.b("", 5))
                    {
                        state.Bold = true;
                    }
                    CaptureCollection captures2 = match.Groups[LanvoDex.Actions.PdfNamedAction.b("", 5)].Captures;
                    if (captures2.Count > 0
                        && (captures2[0].Value.Equals(LanvoDex.Actions.PdfNamedAction.b("", 5))
                            || captures2[0].Value.Equals(LanvoDex.Actions.PdfNamedAction.b("", 5))
                            || captures2[0].Value.Equals(LanvoDex.Actions.PdfNamedAction.b("", 5))
                            || captures2[0].Value.Equals(LanvoDex.Actions.PdfNamedAction.b("", 5))
                            || captures2[0].Value.Equals(LanvoDex.Actions.PdfNamedAction.b("", 5))
                            || captures2[0].Value.Equals(LanvoDex.Actions.PdfNamedAction.b("", 5))))
                    {
                        state.Italic = true;
                    }
                    CaptureCollection captures3 = match.Groups[LanvoDex.Actions.PdfNamedAction.b("", 5)].Captures;
                    if (captures3.Count > 0)
                    {
                        state.FontSize = this.ConvertToPoints(captures3[0].Value, "", node);
                    }
                    CaptureCollection captures4 = match.Groups[LanvoDex.Actions.PdfNamedAction.b("", 5)].Captures;
                    if (captures4.Count > 0)
                    {
                        // The family from the shorthand only has trailing commas and semicolons
                        // trimmed. Unlike the separate family entry, it is not passed through
                        // ResolveFontName.
                        state.FontName = captures4[0].Value.TrimEnd(new char[] { ',', ';' });
                    }
                }
            }
            result = state;
        }
        catch (Exception)
        {
            result = new TextState();
        }
        return result;
    }

    /// <summary>
    /// Returns the first usable name found by trying these sources in order: installed families, a
    /// GDI+ Font, the font collection, names already in FontFiles, the substituted GDI+ name, and
    /// finally currentPrefix. It never throws.
    /// </summary>
    internal string ResolveFontName(string fontName)
    {
        try
        {
            // Parts are not trimmed, so in "Arial, Serif" the second part keeps its leading space.
            // A null fontName throws here and ends in the outer catch.
            string[] strArray = fontName.Split(new char[] { ',' });
            foreach (string str in strArray)
            {
                // Earlier parts take priority. For each part, the first family in
                // FontFamily.Families order that ContainsText matches is returned.
                FontFamily[] families = FontFamily.Families;
                int index = 0;
                while (index < families.Length)
                {
                    FontFamily family = families[index];
                    if (CommonHelpers.ContainsText(family.Name, str, true))
                    {
                        return family.Name;
                    }
                    index++;
                }
            }
            // GDI+ substitutes another family when the name is unknown, so the case-insensitive
            // IndexOf check detects substitution. The font is kept as a later fallback.
            Font font = new Font(fontName, this.bottomMargin);
            if (font.Name.IndexOf(fontName, StringComparison.CurrentCultureIgnoreCase) > -1)
            {
                return font.Name;
            }
            if (this.fontCollection != null)
            {
                using (IEnumerator<IFontDescriptor> enumerator = this.fontCollection.Annotations().GetEnumerator())
                {
                    while (enumerator.MoveNext())
                    {
                        IFontDescriptor descriptor = enumerator.Current;
                        // Only a descriptor whose name equals fontName exactly and
                        // case-sensitively is searched.
                        if (descriptor.Name() != fontName)
                        {
                            continue;
                        }
                        using (IEnumerator<FontFace> faces = descriptor.Faces().GetEnumerator())
                        {
                            while (faces.MoveNext())
                            {
                                FontFace face = faces.Current;
                                try
                                {
                                    byte[] buffer;
                                    if (face.IsInstalled())
                                    {
                                        // An installed face is accepted only if a Font built from
                                        // its location string reports a name containing fontName;
                                        // otherwise the next face is tried.
                                        Font installed = new Font(face.Location(), this.bottomMargin);
                                        if (installed.Name.IndexOf(fontName, StringComparison.CurrentCultureIgnoreCase) > -1)
                                        {
                                            return installed.Name;
                                        }
                                        continue;
                                    }
                                    ByteContent content = this.context.Resolve(this, new FontSource(face.Location()));
                                    // The lowercased format is compared with a constant. Matching
                                    // faces are rewritten through ResourceArchiveWriter into
                                    // memory before being stored; others are stored as resolved.
                                    if (face.Format().ToLower() == LanvoDex.Actions.PdfNamedAction.b("", 11))
                                    {
                                        ResourceArchiveWriter writer = new ResourceArchiveWriter();
                                        MemoryStream stream2 = new MemoryStream();
                                        writer.WriteArchive(new MemoryStream(content.GetBytes()), stream2);
                                        buffer = stream2.ToArray();
                                    }
                                    else
                                    {
                                        buffer = content.GetBytes();
                                    }
                                    // Add throws when fontName is already a key. The inner catch
                                    // swallows that and any resolve failure, and the loop moves on
                                    // to the next face.
                                    this.FontFiles.Add(fontName, buffer);
                                    return fontName;
                                }
                                catch (Exception)
                                {
                                }
                            }
                        }
                    }
                }
            }
            // This covers the duplicate-key case above: bytes stored earlier under this name still
            // make fontName the result.
            if (this.FontFiles.ContainsKey(fontName))
            {
                return fontName;
            }
            // When nothing else matched, the family GDI+ substituted is returned.
            if (!string.IsNullOrEmpty(font.Name))
            {
                return font.Name;
            }
            return this.currentPrefix;
        }
        catch (Exception)
        {
            // Null input or any failure outside the inner catch falls back to currentPrefix.
            return this.currentPrefix;
        }
    }
}

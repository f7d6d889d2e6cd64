/*
 * Turns the style attributes of a parsed SVG-like node into a TextState2 and turns font family
 * lists into font names this process can use. BuildTextState reads attributes such as BTfont,
 * FontSize, TextDecoration, BrushColor, PenColor and Content, and calls ResolveFontName for the
 * family. ResolveFontName tries installed families first, then a GDI+ Font, then embedded faces
 * from convertedResult, which it loads through context and stores in attributeTable.
 * NormalizeDestination strips url(#...) wrapping from a reference.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.IO;
using System.Text.RegularExpressions;

internal partial class PathDataParser
{
    //解析节点样式到文本状态
    internal TextState2 BuildTextState(SvgNode node, TextState2 state, SizeF size)
    {
        // Stays null unless the try block finishes or the catch replaces it, so the finally block
        // only falls back to state when neither happened.
        TextState2 result = null;
        try
        {
            bool hasStroke = false, hasFill = false;
            // A null state gets a fresh TextState2, so callers can pass null for a node with no
            // inherited text style.
            if (state == null)
            {
                state = new TextState2();
            }
            if (node.Attributes.ContainsKey("BTfont"))
            {
                StripDelimiters(node.Attributes["BTfont"].ToString());
            }
            // The FontStyle checks are exact, case-sensitive matches; "bold" or "Bold Italic" set
            // neither flag. Flags are only ever set to true here, never cleared, so an inherited
            // true value survives.
            if (node.Attributes.ContainsKey("FontStyle"))
            {
                if (node.Attributes["FontStyle"].ToString().Equals("Bold"))
                {
                    state.IsBold = true;
                }
                if (node.Attributes["FontStyle"].ToString().Equals("Italic"))
                {
                    state.IsItalic = true;
                }
            }
            #region 获取字体和字号
            // Without BTfont the name is reset to Arial rather than kept from the incoming state;
            // a family captured from Content further down can still replace it.
            if (node.Attributes.ContainsKey("BTfont"))
            {
                state.FontName = ResolveFontName(node.Attributes["BTfont"].ToString());
            }
            else
            {
                state.FontName = "Arial";
            }
            if (node.Attributes.ContainsKey("FontSize"))
            {
                state.FontSize = ParseLength(node.Attributes["FontSize"].ToString(), "", node);
            }
            #endregion
            if (node.Attributes.ContainsKey("TextDecoration"))
            {
                if (node.Attributes["TextDecoration"].ToString().Equals("Underline"))
                {
                    state.IsUnderlined = true;
                }
            }
            // Accepts several spellings of strikethrough, compared case-sensitively, with "Strike"
            // accepted only here and not in the Content check below.
            if (node.Attributes.ContainsKey("TextDecoration"))
            {
                string decoration = node.Attributes["TextDecoration"].ToString();
                if (decoration.Equals("LineThrough")
                    || decoration.Equals("line-through")
                    || decoration.Equals("StrikeThrough")
                    || decoration.Equals("strikethrough")
                    || decoration.Equals("Strikeout")
                    || decoration.Equals("strikeout")
                    || decoration.Equals("Strike"))
                {
                    state.IsStrikethrough = true;
                }
            }
            if (node.Attributes.ContainsKey("WordSpacing"))
            {
                state.WordSpacing = ParseLength(node.Attributes["WordSpacing"].ToString(), "", node);
            }
            // The literal "none" counts as no fill, so the color stays unset and hasFill stays
            // false; the PenColor check below treats stroke the same way.
            if (node.Attributes.ContainsKey("BrushColor"))
            {
                if (node.Attributes["BrushColor"].ToString() != "none")
                {
                    hasFill = true;
                    state.FillColor = ParseColor(node.Attributes["BrushColor"].ToString());
                }
            }
            if (node.Attributes.ContainsKey("PenColor"))
            {
                if (node.Attributes["PenColor"].ToString() != "none")
                {
                    hasStroke = true;
                    state.StrokeColor = ParseColor(node.Attributes["PenColor"].ToString());
                }
            }
            // Which render mode is chosen depends only on which of the two colors are present;
            // when neither is, RenderMode keeps whatever the incoming state held.
            if (hasStroke && hasFill)
            {
                state.RenderMode = TextState2.RenderingMode.FillStrokeText;
            }
            else if (hasStroke && !hasFill)
            {
                state.RenderMode = TextState2.RenderingMode.FillText;
            }
            else if (!hasStroke && hasFill)
            {
                state.RenderMode = TextState2.RenderingMode.StrokeText;
            }
            // Each RenderingMode value is compared exactly and raises one separate flag; other
            // values are ignored.
            if (node.Attributes.ContainsKey("RenderingMode"))
            {
                if (node.Attributes["RenderingMode"].ToString() == "Visible")
                {
                    state.IsVisible = true;
                }
                if (node.Attributes["RenderingMode"].ToString() == "Clip")
                {
                    state.IsClipping = true;
                }
                if (node.Attributes["RenderingMode"].ToString() == "Fill")
                {
                    state.IsFilled = true;
                }
            }
            if (node.Attributes.ContainsKey("CharacterSpacing"))
            {
                state.Tolerance = ParseLength(node.Attributes["CharacterSpacing"].ToString(), "", node);
            }
            // The Content shorthand is matched with commandPattern, and its captures are applied
            // after the separate attributes, so a size or family found here overrides FontSize and
            // BTfont.
            if (node.Attributes.ContainsKey("Content"))
            {
                Match m = commandPattern.Match((string)node.Attributes["Content"]);
                if (m.Success)
                {
                    CaptureCollection matchs = m.Groups["suffix"].Captures;
                    if (matchs.Count > 0 && matchs[0].Value == "Underline")
                    {
                        state.IsUnderlined = true;
                    }
                    CaptureCollection decorations = m.Groups["decoration"].Captures;
                    if (decorations.Count > 0)
                    {
                        string decoration = decorations[0].Value;
                        if (decoration.Equals("LineThrough")
                            || decoration.Equals("line-through")
                            || decoration.Equals("StrikeThrough")
                            || decoration.Equals("strikethrough")
                            || decoration.Equals("Strikeout")
                            || decoration.Equals("strikeout"))
                        {
                            state.IsStrikethrough = true;
                        }
                    }
                    CaptureCollection sizes = m.Groups["size"].Captures;
                    if (sizes.Count > 0)
                    {
                        state.FontSize = ParseLength(sizes[0].Value, "", node);
                    }
                    CaptureCollection ts = m.Groups["s"].Captures;
                    if (ts.Count > 0)
                    {
                        // Trailing commas and semicolons are trimmed from the captured family, so
                        // a capture of "Arial;" yields Arial.
                        state.FontName = ts[0].Value.TrimEnd(new Char[] { ',', ';' });
                    }
                }
            }
            result = state;
        }
        catch (Exception)
        {
            result = new TextState2();
        }
        finally
        {
            if (result == null)
            {
                result = state;
            }
        }
        return result;
    }

    /// <summary>
    /// Returns the first match found, in order: an installed family, a GDI+ Font whose name
    /// contains the request, an embedded face from convertedResult, an entry already in
    /// attributeTable, the GDI+ name, then currentFontFamily. Any exception, for example a null
    /// name, yields currentFontFamily.
    /// </summary>
    internal string ResolveFontName(string fontname)
    {
        try
        {
            // Each comma-separated entry is checked against every installed family in turn, so the
            // earliest entry with any match wins. For "Foo, Arial" the Foo entry is tried first,
            // then Arial.
            string[] fonts = fontname.Split(new char[] { ',' });
            foreach (string fontstr in fonts)
            {
                FontFamily[] sysFonts = FontFamily.Families;
                for (int i = 0; i < sysFonts.Length; i++)
                {
                    FontFamily fontfamily = sysFonts[i];
                    if (DataUtilities.ContainsText(fontfamily.Name, fontstr, true))
                    {
                        return fontfamily.Name;
                    }
                }
            }

            // GDI+ may substitute another family for an unknown name, so the result is accepted
            // here only if its name contains the full requested string, compared ignoring case.
            Font ff = new Font(fontname, baseHeight);
            if (ff.Name.IndexOf(fontname, StringComparison.CurrentCultureIgnoreCase) > -1)
            {
                return ff.Name;
            }

            if (convertedResult != null)
            {
                foreach (IFontDescriptor font in convertedResult.GetExtras())
                {
                    // Only embedded families whose FamilyName equals the whole request,
                    // case-sensitively, are considered.
                    if (!(font.FamilyName() == fontname))
                    {
                        continue;
                    }
                    foreach (FontDescriptor2 face in font.GetFaces())
                    {
                        // A face that throws while loading is skipped so the next face is tried.
                        try
                        {
                            if (face.IsSystemFont())
                            {
                                Font ff2 = new Font(face.GetName(), baseHeight);
                                if (ff2.Name.IndexOf(fontname, StringComparison.CurrentCultureIgnoreCase) > -1)
                                {
                                    return ff2.Name;
                                }
                            }
                            else
                            {
                                // A non-system face has its bytes loaded through context; OTF data
                                // is first written through FontWriter into a memory stream.
                                EncodedPayload payload = context.Load(this, new TextEventArgs(face.GetName()));
                                byte[] fontData;
                                if (face.GetFormat().ToLower() == "otf")
                                {
                                    FontWriter td = new FontWriter();
                                    MemoryStream sf = new MemoryStream();
                                    td.WriteFont((Stream)new MemoryStream(payload.Data()), (Stream)sf);
                                    fontData = sf.GetBuffer();
                                }
                                else
                                {
                                    fontData = payload.Data();
                                }
                                // The bytes are stored under the requested name and that name is
                                // returned, so later lookups find it through the attributeTable
                                // check below.
                                attributeTable.Add(fontname, fontData);
                                return fontname;
                            }
                        }
                        catch (Exception)
                        {
                        }
                    }
                }
            }

            if (attributeTable.ContainsKey(fontname))
            {
                return fontname;
            }
            // Reached when nothing matched exactly; this returns whatever family GDI+ chose for
            // the request.
            if (!string.IsNullOrEmpty(ff.Name))
            {
                return ff.Name;
            }
            return currentFontFamily;
        }
        catch (Exception)
        {
            return currentFontFamily;
        }
    }

    /// <summary>
    /// Removes every "url(" in the text, then one leading '#' and one trailing ')'; for example
    /// "url(#grad1)" gives "grad1" and "#clip" gives "clip".
    /// </summary>
    string NormalizeDestination(string text)
    {
        text = text.Replace("url(", "");
        // The text must not be empty after the removal; an empty string makes text[0] throw.
        if (text[0] == '#')
        {
            text = text.Remove(0, 1);
        }
        if (text.EndsWith(")"))
        {
            text = text.Substring(0, text.Length - 1);
        }
        return text;
    }
}

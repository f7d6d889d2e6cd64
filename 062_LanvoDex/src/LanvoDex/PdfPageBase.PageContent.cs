/*
 * Turns a page's raw text operands into decoded text by looking up the font resource they name and
 * decoding through it. ParsePageKey stores that resource name in currentResourceName, and
 * ResolvePageContent reads the same field, so the key must be parsed before resolving for the
 * right font to be looked up. When that font passes IsValid but has empty glyph and name maps,
 * ResolvePageContent borrows the maps of a matching font found among layerItems.
 * StripEscapeSequences cleans up markers and ExtractDictionary copies a page's resource entries;
 * neither depends on the other methods.
 */
using System;
using System.Collections.Generic;
using LanvoDex.Annotations;
using LanvoDex.Attachments;
using LanvoDex.Fields;
using LanvoDex.Widget;
using LanvoDex.Exporting;
using System.Drawing;
using LanvoDex.Actions;

namespace LanvoDex
{
    /// <summary>
    /// Represents a PDF page.
    /// </summary>
    public abstract partial class PdfPageBase : IPdfWrapper
    {
        /// <summary>
        /// Joins the operands with no separator and decodes them with the font named by
        /// currentResourceName. The name's presence is checked in page_resource, but the font
        /// itself is read from pageResources. If the name is absent, the joined text comes back
        /// undecoded. Any exception, including an entry that is not a FontResolver, yields null.
        /// </summary>
        private string ResolvePageContent(string[] text, string fontname, PdfPageResources page_resource)
        {
            try
            {
                String complete;
                complete = String.Join("", text);
                if (page_resource.ContainsKey(currentResourceName))
                {
                    FontResolver resource_font = pageResources[currentResourceName] as FontResolver;
                    _ = resource_font.Root;
                    FontResolver font = null;
                    bool IsInternalFont = resource_font.IsValid();
                    // The glyph map size is used first, and the name map is counted only when the
                    // glyph map is empty. So style_count is zero only when both maps are empty.
                    int style_count = resource_font.GlyphMap.Count;
                    if (style_count == 0)
                    {
                        style_count = resource_font.NameMap.Count;
                    }

                    // Only a font that passes IsValid and has both maps empty goes through the
                    // borrowing search. Otherwise font stays null and the font's own DecodeText is
                    // used.
                    if (IsInternalFont && style_count == 0)
                    {
                        List<PdfDictionary> deferred_fonts = new List<PdfDictionary>();
                        foreach (var par in layerItems)
                        {
                            deferred_fonts.Add(par.Root);
                        }

                        // The search runs only when this font's own dictionary is one of the layer
                        // items. It is removed from the list so the font is not matched against
                        // itself, and each remaining dictionary is wrapped in a new FontResolver.
                        if (deferred_fonts.Contains(resource_font.Root))
                        {
                            #region searching available deferred font
                            List<FontResolver> candidate_fonts = new List<FontResolver>();
                            deferred_fonts.Remove(resource_font.Root);
                            foreach (PdfDictionary dffont in deferred_fonts)
                            {
                                candidate_fonts.Add(new FontResolver(dffont));
                            }

                            string resource_family = resource_font.Title;
                            string resource_key = GetChildValue(resource_font.Root, LanvoDex.Actions.PdfNamedAction.DecryptString("", 11));
                            FontStyle resource_style = resource_font.Style;

                            // Candidates must share the Title and pass IsValid. The three lists
                            // below narrow this set by style, by the child value read with the
                            // same key as resource_key, and by both together.
                            List<FontResolver> available_fonts = new List<FontResolver>();
                            foreach (FontResolver available in candidate_fonts)
                            {
                                bool rsm = available.IsValid();
                                if (available.Title == resource_family && rsm)
                                {
                                    available_fonts.Add(available);
                                }
                            }

                            List<FontResolver> style_fonts = new List<FontResolver>();
                            foreach (FontResolver temfont in available_fonts)
                            {
                                if (temfont.Style == resource_style)
                                {
                                    style_fonts.Add(temfont);
                                }
                            }

                            List<FontResolver> key_fonts = new List<FontResolver>();
                            foreach (FontResolver temfont in available_fonts)
                            {
                                string temstr = GetChildValue(temfont.Root, LanvoDex.Actions.PdfNamedAction.DecryptString("", 11));
                                if (temstr == resource_key)
                                {
                                    key_fonts.Add(temfont);
                                }
                            }

                            List<FontResolver> exact_fonts = new List<FontResolver>();
                            foreach (FontResolver temfont in available_fonts)
                            {
                                string temstr = GetChildValue(temfont.Root, LanvoDex.Actions.PdfNamedAction.DecryptString("", 11));
                                if (temstr == resource_key && temfont.Style == resource_style)
                                {
                                    exact_fonts.Add(temfont);
                                }
                            }
                            #endregion

                            #region analyze the font info which being returned above
                            // Tiers are tried from strictest to loosest: exact, key, style, then
                            // family only. For example, take two same-title fonts where one shares
                            // the key but not the style and the other shares only the style: exact
                            // is empty, so the key match wins.
                            List<FontResolver> matched_fonts = null;
                            if (exact_fonts.Count > 0)
                            {
                                matched_fonts = exact_fonts;
                            }
                            else if (key_fonts.Count > 0)
                            {
                                matched_fonts = key_fonts;
                            }
                            else if (style_fonts.Count > 0)
                            {
                                matched_fonts = style_fonts;
                            }
                            else if (available_fonts.Count > 0)
                            {
                                matched_fonts = available_fonts;
                            }

                            // Only the first font of the chosen tier is considered. If it has no
                            // maps either, font stays null and no other candidate is tried.
                            if (matched_fonts != null)
                            {
                                FontResolver first = matched_fonts[0];
                                if (first.GlyphMap.Count > 0 || first.NameMap.Count > 0)
                                {
                                    font = first;
                                }
                            }
                            #endregion
                        }
                    }

                    if (font == null)
                    {
                        complete = resource_font.DecodeText(complete);
                    }
                    else
                    {
                        // Decoding is still done by the page's own font, only with the borrowed
                        // font's glyph and name maps.
                        complete = resource_font.DecodeWithMaps(complete, font.GlyphMap, font.NameMap);
                    }
                }
                return complete;
            }
            catch
            {
                return null;
            }
        }

        /// <summary>
        /// Takes the first operand containing the marker and stores it with every occurrence of
        /// that marker removed. If no operand contains it, currentResourceName keeps its previous
        /// value.
        /// </summary>
        private void ParsePageKey(string[] text)
        {
            for (int i = 0; i < text.Length; i++)
            {
                if (text[i].Contains(LanvoDex.Actions.PdfNamedAction.DecryptString("", 7)))
                {
                    currentResourceName = text[i].Replace(LanvoDex.Actions.PdfNamedAction.DecryptString("", 7), "");
                    break;
                }
            }
            return;
        }

        /// <summary>
        /// Collapses each doubled marker into one and drops a marker that ends the string; a marker
        /// followed by anything else is left alone. The search resumes just past the removal point,
        /// so the surviving half of a pair is not matched again. For example, with marker M, "aMMb"
        /// becomes "aMb" and "abM" becomes "ab".
        /// </summary>
        private string StripEscapeSequences(string text)
        {
            int i = -1;
            string temp;
            while (true)
            {
                i = text.IndexOf(LanvoDex.Actions.PdfNamedAction.DecryptString("", 0), i + 1);

                // This check comes before the i < 0 test. When nothing is found, i is -1, and the
                // condition then holds only for an empty string, which breaks without removing
                // anything.
                if (text.Length <= i + 1)
                {
                    if (i >= 0)
                    {
                        text = text.Remove(i, 1);
                    }
                    break;
                }
                if (i < 0)
                {
                    break;
                }
                char c = text[i + 1];
                temp = c.ToString();
                if (temp == LanvoDex.Actions.PdfNamedAction.DecryptString("", 0))
                {
                    text = text.Remove(i, 1);
                }
            }
            return text;
        }

        /// <summary>
        /// Returns the entries of the page's resource dictionary,
        /// or null if the page has no such dictionary.
        /// </summary>
        /// <param name="page"></param>
        /// <returns></returns>
        internal Dictionary<PdfName, PdfObject> ExtractDictionary(PdfDictionary page)
        {
            // Returns null unless the page is present and the key maps to a PdfDictionary. The
            // value is looked up twice, once to test the cast and once to keep it.
            if (page != null)
            {
                if (page.ContainsKey(LanvoDex.Actions.PdfNamedAction.DecryptString("", 5)))
                {
                    if (page.GetValue(LanvoDex.Actions.PdfNamedAction.DecryptString("", 5)) as PdfDictionary != null)
                    {
                        PdfDictionary resources = page.GetValue(LanvoDex.Actions.PdfNamedAction.DecryptString("", 5)) as PdfDictionary;
                        Dictionary<PdfName, PdfObject> result = new Dictionary<PdfName, PdfObject>();

                        // Entries from GetItems are added one by one into a new dictionary, and
                        // Add throws if a key repeats.
                        foreach (var font in resources.GetItems())
                        {
                            result.Add(font.Key, font.Value);
                        }
                        return result;
                    }
                }
            }
            return null;
        }
    }
}

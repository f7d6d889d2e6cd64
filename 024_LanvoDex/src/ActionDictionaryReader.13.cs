/*
 * Fills a text-state table from the entries of a parsed document dictionary, and maps requested
 * font names to an installed family or to embedded font bytes. ParseTextState looks up each entry
 * in the dictionary's iqz map and sets flags, lengths, colours and a rendering mode on a
 * CharWidthTable. It calls ResolveFontName for the font entry. ResolveFontName checks installed
 * families first, then GDI+ font creation, then the annotations of fontSource, storing any
 * embedded font data in fontCache under the requested name. Both public methods catch every
 * exception and return a fallback: a fresh table or defaultFontName.
 */
using System;
using System.Drawing;
using System.IO;
using System.Text.RegularExpressions;
using LanvoDex.Actions;

    /// <summary>
    /// Reads text state and font settings from a document dictionary.
    /// </summary>
    internal partial class ActionDictionaryReader
    {

        #region Methods

        /// <summary>
        /// Fills the text state from the entries of the dictionary.
        /// A new text state is created when none is given or reading fails.
        /// </summary>
        /// <param name="inSettings"></param>
        /// <param name="Outsettings"></param>
        /// <param name="Mbox"></param>
        /// <returns></returns>
        internal CharWidthTable ParseTextState(PdfDictionary3 inSettings, CharWidthTable Outsettings, SizeF Mbox)
        {
            // Any exception in the try block makes the method return a new empty table. A
            // caller-supplied Outsettings may still have been partly changed before the failure.
            CharWidthTable result;
            try
            {
                // With no table given, the entries are written onto a fresh one. Otherwise they
                // are layered onto the caller's table, and entries that are absent leave its
                // values as they were.
                if (Outsettings == null)
                {
                    Outsettings = new CharWidthTable();
                }

                if (inSettings.iqz.ContainsKey("SplitChar"))
                {
                    string policyVal = StripMarkers(inSettings.iqz["SplitChar"].ToString());

                    policyVal.Split(new string[]
                                    {
                                            ""
                                    }, StringSplitOptions.RemoveEmptyEntries);
                }

                // These flags are only ever set to true, never cleared. A true value already on a
                // passed-in table therefore survives whatever this dictionary holds.
                if (inSettings.iqz.ContainsKey(PdfNamedAction.b("", 0)))
                {
                    if (inSettings.iqz[PdfNamedAction.b("", 0)].ToString().Equals(PdfNamedAction.b("", 0)))
                    {
                        Outsettings.aakr = true;
                    }

                    if (inSettings.iqz[PdfNamedAction.b("", 0)].ToString().Equals(PdfNamedAction.b("", 0)))
                    {
                        Outsettings.aaks = true;
                    }
                }

                // When the entry is present, the name goes through ResolveFontName, so it can come
                // back as an installed family, a fontCache key or defaultFontName. When absent, a
                // fixed name is assigned.
                if (inSettings.iqz.ContainsKey(PdfNamedAction.b("", 0)))
                {
                    Outsettings.aakq = ResolveFontName(inSettings.iqz[PdfNamedAction.b("", 0)].ToString());
                }
                else
                {
                    Outsettings.aakq = PdfNamedAction.b("", 0);
                }

                if (inSettings.iqz.ContainsKey(PdfNamedAction.b("", 0)))
                {
                    // The dictionary itself is passed to ParseLength along with the raw value and
                    // an empty string.
                    Outsettings.aakt = ParseLength(inSettings.iqz[PdfNamedAction.b("", 0)].ToString(), "", inSettings);
                }

                if (inSettings.iqz.ContainsKey(PdfNamedAction.b("", 0))
                    && inSettings.iqz[PdfNamedAction.b("", 0)].ToString().Equals(PdfNamedAction.b("", 0)))
                {
                    Outsettings.aaku = true;
                }

                // Any one of seven accepted values turns the flag on; any other value leaves it
                // unchanged.
                if (inSettings.iqz.ContainsKey(PdfNamedAction.b("", 0)))
                {
                    if (inSettings.iqz[PdfNamedAction.b("", 0)].ToString().Equals(PdfNamedAction.b("", 0))
                        || inSettings.iqz[PdfNamedAction.b("", 0)].ToString().Equals(PdfNamedAction.b("", 0))
                        || inSettings.iqz[PdfNamedAction.b("", 0)].ToString().Equals(PdfNamedAction.b("", 0))
                        || inSettings.iqz[PdfNamedAction.b("", 0)].ToString().Equals(PdfNamedAction.b("", 0))
                        || inSettings.iqz[PdfNamedAction.b("", 0)].ToString().Equals(PdfNamedAction.b("", 0))
                        || inSettings.iqz[PdfNamedAction.b("", 0)].ToString().Equals(PdfNamedAction.b("", 0))
                        || inSettings.iqz[PdfNamedAction.b("", 0)].ToString().Equals(PdfNamedAction.b("", 0)))
                    {
                        Outsettings.aakv = true;
                    }
                }

                if (inSettings.iqz.ContainsKey(PdfNamedAction.b("", 0)))
                {
                    Outsettings.aakx = ParseLength(inSettings.iqz[PdfNamedAction.b("", 0)].ToString(), "", inSettings);
                }

                // These record whether each colour entry was present and not equal to the excluded
                // keyword. They exist only to choose the rendering mode below.
                bool hasFill = false;
                bool hasStroke = false;

                if (inSettings.iqz.ContainsKey(PdfNamedAction.b("", 0))
                    && inSettings.iqz[PdfNamedAction.b("", 0)].ToString() != PdfNamedAction.b("", 0))
                {
                    hasStroke = true;
                    Outsettings.aaky = ParseColor(inSettings.iqz[PdfNamedAction.b("", 0)].ToString());
                }

                if (inSettings.iqz.ContainsKey(PdfNamedAction.b("", 0))
                    && inSettings.iqz[PdfNamedAction.b("", 0)].ToString() != PdfNamedAction.b("", 0))
                {
                    hasFill = true;
                    Outsettings.aakz = ParseColor(inSettings.iqz[PdfNamedAction.b("", 0)].ToString());
                }

                // For example, with only the fill colour entry present, hasFill is true and
                // hasStroke false, giving FillText. With neither present, aakp keeps whatever
                // value the table already had.
                if (hasFill && hasStroke)
                {
                    Outsettings.aakp = CharWidthTable.RenderingMode.FillStrokeText;
                }
                else if (hasFill)
                {
                    Outsettings.aakp = CharWidthTable.RenderingMode.FillText;
                }
                else if (hasStroke)
                {
                    Outsettings.aakp = CharWidthTable.RenderingMode.StrokeText;
                }

                // One entry is compared against three values, each controlling its own flag. Only
                // the flag whose value matches is set.
                if (inSettings.iqz.ContainsKey(PdfNamedAction.b("", 0)))
                {
                    if (inSettings.iqz[PdfNamedAction.b("", 0)].ToString() == PdfNamedAction.b("", 0))
                    {
                        Outsettings.aala = true;
                    }

                    if (inSettings.iqz[PdfNamedAction.b("", 0)].ToString() == PdfNamedAction.b("", 0))
                    {
                        Outsettings.aalb = true;
                    }

                    if (inSettings.iqz[PdfNamedAction.b("", 0)].ToString() == PdfNamedAction.b("", 0))
                    {
                        Outsettings.aalc = true;
                    }
                }

                if (inSettings.iqz.ContainsKey(PdfNamedAction.b("", 0)))
                {
                    Outsettings.aald = ParseLength(inSettings.iqz[PdfNamedAction.b("", 0)].ToString(), "", inSettings);
                }

                // The combined entry is read after the separate entries, so its size and font
                // captures overwrite aakt and aakq set earlier. The (string) cast throws for a
                // non-string value, which sends control to the catch and a new table.
                if (inSettings.iqz.ContainsKey(PdfNamedAction.b("", 0)))
                {
                    Match m = entryPattern.Match((string)inSettings.iqz[PdfNamedAction.b("", 0)]);

                    if (m.Success)
                    {
                        // Only the first capture of each group is used; later captures of the same
                        // group are ignored.
                        CaptureCollection unit = m.Groups[PdfNamedAction.b("", 0)].Captures;

                        if (unit.Count > 0 && unit[0].Value == PdfNamedAction.b("", 0))
                        {
                            Outsettings.aaku = true;
                        }

                        CaptureCollection index = m.Groups[PdfNamedAction.b("", 0)].Captures;

                        if (index.Count > 0
                            && (index[0].Value.Equals(PdfNamedAction.b("", 0))
                                || index[0].Value.Equals(PdfNamedAction.b("", 0))
                                || index[0].Value.Equals(PdfNamedAction.b("", 0))
                                || index[0].Value.Equals(PdfNamedAction.b("", 0))
                                || index[0].Value.Equals(PdfNamedAction.b("", 0))
                                || index[0].Value.Equals(PdfNamedAction.b("", 0))))
                        {
                            Outsettings.aakv = true;
                        }

                        CaptureCollection sizes = m.Groups[PdfNamedAction.b("", 0)].Captures;

                        if (sizes.Count > 0)
                        {
                            Outsettings.aakt = ParseLength(sizes[0].Value, "", inSettings);
                        }

                        CaptureCollection fonts = m.Groups[PdfNamedAction.b("", 0)].Captures;

                        if (fonts.Count > 0)
                        {
                            // The captured font is stored after trimming trailing commas and
                            // semicolons, for example "Arial," becomes "Arial". It is not passed
                            // through ResolveFontName.
                            Outsettings.aakq = fonts[0].Value.TrimEnd(',', ';');
                        }
                    }
                }

                result = Outsettings;
            }
            catch (Exception)
            {
                result = new CharWidthTable();
            }

            return result;
        }

        /// <summary>
        /// Maps a requested font name to an installed font family or to embedded font data.
        /// The font data found is stored in the font cache under the requested name.
        /// </summary>
        /// <param name="policyStr"></param>
        /// <returns></returns>
        internal string ResolveFontName(string policyStr)
        {
            try
            {
                // Each comma-separated part is tried against installed families in order. The
                // first family for which Guard.abpl returns true for a part is returned.
                string[] fontSetting = policyStr.Split(',');

                foreach (string fstr in fontSetting)
                {
                    foreach (FontFamily fm in FontFamily.Families)
                    {
                        if (Guard.abpl(fm.Name, fstr, true))
                        {
                            return fm.Name;
                        }
                    }
                }

                // GDI+ substitutes another family when the name is not installed. The IndexOf
                // check accepts the created font only when its name still contains the whole
                // requested string. defaultTolerance is used as the font size.
                Font font = new Font(policyStr, defaultTolerance);

                if (font.Name.IndexOf(policyStr, StringComparison.CurrentCultureIgnoreCase) > -1)
                {
                    return font.Name;
                }

                if (fontSource != null)
                {
                    // Only annotations whose name method returns exactly the requested string are
                    // searched for font descriptors.
                    foreach (Annotation annotation in fontSource.Annotations())
                    {
                        if (annotation.__n4b227777d4dd1fc61c6f884f() != policyStr)
                        {
                            continue;
                        }

                        foreach (FontDescriptor dicitem in annotation.__nef2d127de37b942baad06145())
                        {
                            try
                            {
                                // When ajom() is true, the descriptor's ajoo() value is treated as
                                // a system font name and checked the same way as above. Otherwise
                                // its resource is loaded from fontFactory.
                                if (dicitem.ajom())
                                {
                                    Font m_Font = new Font(dicitem.ajoo(), defaultTolerance);

                                    if (m_Font.Name.IndexOf(policyStr, StringComparison.CurrentCultureIgnoreCase) > -1)
                                    {
                                        return m_Font.Name;
                                    }
                                }
                                else
                                {
                                    EncodedResource resource = fontFactory.__n5feceb66ffc86f38d952786c(this, new FontKey(dicitem.ajoo()));

                                    byte[] ds;

                                    // TrueType data is run through StreamDecoder into a new stream
                                    // before caching; other font types are cached as the raw
                                    // resource bytes.
                                    if (dicitem.ajon().ToLower() == "TrueType".ToLower())
                                    {
                                        StreamDecoder decoder = new StreamDecoder();

                                        MemoryStream oFontStream = new MemoryStream();

                                        decoder.aonu(new MemoryStream(resource.whh()), oFontStream);

                                        ds = oFontStream.GetBuffer();
                                    }
                                    else
                                    {
                                        ds = resource.whh();
                                    }

                                    // The bytes are stored under the requested name, not under the
                                    // descriptor's key. If Add throws, for instance for a name
                                    // already present, the empty catch moves on to the next
                                    // descriptor.
                                    fontCache.Add(policyStr, ds);

                                    return policyStr;
                                }
                            }
                            catch (Exception)
                            {
                            }
                        }
                    }
                }

                // This covers a name cached by an earlier call, or a failed Add above, returning
                // the name so the cached bytes can be used.
                if (fontCache.ContainsKey(policyStr))
                {
                    return policyStr;
                }

                // As a last resort the substituted GDI+ family is returned even though it did not
                // match the request.
                if (!string.IsNullOrEmpty(font.Name))
                {
                    return font.Name;
                }

                return defaultFontName;
            }
            catch (Exception)
            {
                // Any failure, such as a null policyStr making Split throw, yields
                // defaultFontName.
                return defaultFontName;
            }
        }

        #endregion Methods



        #region Private Functions

        /// <summary>
        /// Removes the markers and a leading '#' from a font key.
        /// </summary>
        /// <param name="str"></param>
        /// <returns></returns>
        private string NormalizeFontKey(string str)
        {
            // All '%' characters are removed first, so "#%Name%" becomes "#Name" and then "Name".
            // At least one character must remain, or the index below throws.
            string tempstr = str.Replace("%", "");

            if (tempstr[0] == '#')
            {
                tempstr = tempstr.Remove(0, 1);
            }

            if (tempstr.EndsWith("/Span"))
            {
                tempstr = tempstr.Substring(0, tempstr.Length - 1);
            }

            return tempstr;
        }

        #endregion Private Functions


    }

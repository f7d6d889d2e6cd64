/*
 * Writes the styles part of an OpenDocument package from the document held by oowriter.
 * GenerateStylesDocument emits a fixed preamble and then three blocks in a fixed order: shared
 * styles (markers, dashes, gradients, defaults, list styles, note and line-numbering settings),
 * automatic page layouts, and master pages. The sections are walked in each of the three blocks.
 * Each walk sets a writing stage on oowriter and clears lastHeadersFooters, so header and footer
 * content is visited every time but written as elements only in the master-page stage. A section
 * that lacks a header or footer of some type reuses the last non-empty one of that type seen
 * earlier in the same walk.
 */
using System;
using System.Collections;
using System.Drawing;
using WelriTec;
using WelriTec.Documents;
using WelriTec.Fields;
using WelriTec.Formatting;

namespace WelriTec.Documents.Converters.OpenDocument.Output
{
    internal partial class STYLE
    {
        internal const double DefaultLineWidth = 1.499;

        internal const double DefaultPageBorderSpacing = 3.0;

        private const double DefaultHeaderHeight = 2.0;
        private const double DefaultFooterHeight = 2.0;

        /// <summary>
        /// Starting value for all four sides in CreatePageLayout; a section attribute with key 2000
        /// replaces all four at once.
        /// </summary>
        internal const double DefaultTopMargin = 0.5901574803149606;
        internal const double DefaultBottomMargin = 0.5901574803149606;
        private const double DefaultLeftMargin = 0.5901574803149606;
        private const double DefaultRightMargin = 0.5901574803149606;

        private readonly vd writer;
        private readonly spr᜔ oowriter;
        private readonly adz fontWriter;
        private readonly sprḱ textWriter;
        private readonly sprᱽ paragraphWriter;
        private readonly sprℤ styleWriter;
        /// <summary>
        /// Maps a HeaderFooterType to the last header or footer with child elements met during the
        /// current walk over sections; GetHeaderFooter fills and reads it, and every walk clears it
        /// first so that reuse only flows forward in document order.
        /// </summary>
        private readonly Hashtable lastHeadersFooters;

        /// <summary>
        /// writer is taken from oowriter, and each helper writer receives the same oowriter
        /// instance, so all output from this class goes through that one object.
        /// </summary>
        internal STYLE(spr᜔ oowriter)
        {
            lastHeadersFooters = new Hashtable();
            this.oowriter = oowriter;
            writer = oowriter.ᜀ(BookmarkStart.b("", 19));
            fontWriter = new adz(this.oowriter);
            textWriter = new sprḱ(this.oowriter);
            paragraphWriter = new sprᱽ(this.oowriter);
            styleWriter = new sprℤ(this.oowriter);
        }

        /// <summary>
        /// Callers run this once per styles part; the three generator calls inside must keep their
        /// order because each sets the writing stage it needs and resets lastHeadersFooters.
        /// </summary>
        internal void GenerateStylesDocument()
        {
            writer.ᜏ().ᜄ(BookmarkStart.b("", 15), BookmarkStart.b("", 15));
            writer.ᜏ().ᜄ(BookmarkStart.b("", 15), BookmarkStart.b("", 15));
            writer.ᜏ().ᜄ(BookmarkStart.b("", 15), BookmarkStart.b("", 15));
            writer.ᜏ().ᜄ(BookmarkStart.b("", 15), BookmarkStart.b("", 15));
            writer.ᜏ().ᜄ(BookmarkStart.b("", 15), BookmarkStart.b("", 15));
            writer.ᜏ().ᜄ(BookmarkStart.b("", 15), BookmarkStart.b("", 15));
            writer.ᜏ().ᜄ(BookmarkStart.b("", 15), BookmarkStart.b("", 15));
            writer.ᜏ().ᜄ(BookmarkStart.b("", 15), BookmarkStart.b("", 15));
            writer.ᜏ().ᜄ(BookmarkStart.b("", 15), BookmarkStart.b("", 15));
            writer.ᜏ().ᜄ(BookmarkStart.b("", 15), BookmarkStart.b("", 15));
            writer.ᜏ().ᜄ(BookmarkStart.b("", 15), BookmarkStart.b("", 15));
            writer.ᜏ().ᜄ(BookmarkStart.b("", 15), BookmarkStart.b("", 15));
            writer.ᜏ().ᜄ(BookmarkStart.b("", 15), BookmarkStart.b("", 15));
            writer.ᜏ().ᜄ(BookmarkStart.b("", 15), BookmarkStart.b("", 15));
            writer.ᜏ().ᜄ(BookmarkStart.b("", 15), BookmarkStart.b("", 15));
            writer.ᜏ().ᜄ(BookmarkStart.b("", 15), BookmarkStart.b("", 15));
            writer.ᜏ().ᜄ(BookmarkStart.b("", 15), BookmarkStart.b("", 15));
            writer.ᜏ().ᜄ(BookmarkStart.b("", 15), BookmarkStart.b("", 15));
            writer.ᜏ().ᜄ(BookmarkStart.b("", 15), BookmarkStart.b("", 15));
            writer.ᜏ().ᜄ(BookmarkStart.b("", 15), BookmarkStart.b("", 15));
            // Ends the fixed preamble block before fonts and styles follow.
            writer.ᜇ();
            fontWriter.ᜀ();
            // Shared styles come first, then automatic styles, then master styles;
            // GenerateMasterStyles refers to page layout names that GenerateAutomaticStyles
            // produced with the same GetPageLayoutName formula.
            GenerateEntiretyStyleElement();
            GenerateAutomaticStyles();
            GenerateMasterStyles();
            writer.ᜎ();
        }

        private void GenerateEntiretyStyleElement()
        {
            // The stage is set before header and footer content is visited. The loop below writes
            // no header or footer elements, because GenerateHeaderFooter writes them only in the
            // master-page stage. The visit still runs every header and footer through oowriter, so
            // whatever it records on oowriter is in place before the style loops further down read
            // oowriter's collections.
            oowriter.ᜀ(OpenDocumentWritingStage.StrokeDashForHeadersFooters);
            lastHeadersFooters.Clear();
            Section section = (Section)oowriter.ᜢ().FirstChild;
            while (section != null)
            {
                GenerateHeaderFooterContent(section);
                section = (Section)section.NextSibling;
            }

            // Switches the stage before any styles output, so later visits run under the styles
            // stage.
            oowriter.ᜀ(OpenDocumentWritingStage.StylesStyles);
            writer.ᜊ(BookmarkStart.b("", 9));
            GenerateMarkerStyles();
            GenerateLineStyles();
            GenerateGradientStyles();
            GenerateDefaultStyles();
            ᜂ();
            GenerateListStyles();
            GenerateNotesConfigurations();
            GenerateLineNumberingConfiguration();
            writer.ᜇ(BookmarkStart.b("", 9));
        }

        private void GenerateLineNumberingConfiguration()
        {
            // Reads line numbering from the first section only, so the document must have at least
            // one section here. Key 2120 absent means nothing is written.
            adq sectionProperties = oowriter.ᜢ().Sections[0].SectPr;
            if (sectionProperties.ᜐ(2120) == null)
            {
                return;
            }
            writer.ᜊ(BookmarkStart.b("", 6));
            writer.ᜃ(BookmarkStart.b("", 6), BookmarkStart.b("", 6));
            writer.ᜀ(BookmarkStart.b("", 6), sectionProperties.lqq());
            writer.ᜃ(BookmarkStart.b("", 6), sprᧅ.ᜁ((object)sectionProperties.ᜂ()));
            // The extra attribute is written only when a restart mode is stored and it is not
            // Continuous; a missing value behaves like Continuous.
            if (sectionProperties.ᜐ(2110) != null
                && (LineNumberingRestartMode)sectionProperties.ᜐ(2110) != LineNumberingRestartMode.Continuous)
            {
                writer.ᜃ(BookmarkStart.b("", 6), BookmarkStart.b("", 6));
            }
            writer.ᜇ(BookmarkStart.b("", 6));
        }

        private void GenerateLineStyles()
        {
            // Reads one entry per iteration by index. Three of the values go through
            // WriteLengthAttribute so they can be rescaled, and the rest are written unchanged.
            for (int i = 0; i < oowriter.jew().ᜁ(); i++)
            {
                sprⅰ dash = (sprⅰ)oowriter.jew().ᜁ(i);
                writer.ᜊ(BookmarkStart.b("", 4));
                writer.ᜃ(BookmarkStart.b("", 4), dash.bpx());
                writer.ᜃ(BookmarkStart.b("", 4), dash.bpy());
                writer.ᜃ(BookmarkStart.b("", 4), dash.ᜅ());
                writer.ᜃ(BookmarkStart.b("", 4), dash.ᜂ());
                WriteLengthAttribute(BookmarkStart.b("", 4), dash.ᜄ());
                writer.ᜃ(BookmarkStart.b("", 4), dash.ᜃ());
                WriteLengthAttribute(BookmarkStart.b("", 4), dash.ᜀ());
                WriteLengthAttribute(BookmarkStart.b("", 4), dash.ᜁ());
                writer.ᜇ(BookmarkStart.b("", 4));
            }
        }

        /// <summary>
        /// Rescales a length only when the oowriter option check passes, the value passes the
        /// sprᯢ.ᜋ check and the value ends with the suffix. For example, a number part of 25000
        /// becomes 2.5 and is written back with the same suffix format. Every other value is
        /// written as given.
        /// </summary>
        private void WriteLengthAttribute(string name, string value)
        {
            if (oowriter.ᜍ().ᜁ() && sprᯢ.ᜋ(value) && value.EndsWith(BookmarkStart.b("", 17)))
            {
                double number = sprẬ.ᜐ(value.Replace(BookmarkStart.b("", 17), "")) / 10000d;
                writer.ᜃ(name, string.Format(BookmarkStart.b("", 17), sprẬ.ᜃ(number)));
                return;
            }
            writer.ᜃ(name, value);
        }

        private void GenerateGradientStyles()
        {
            // Each gradient becomes one writer call whose object array alternates attribute name
            // and value, eleven pairs in all.
            for (int i = 0; i < oowriter.ᜇ().ᜁ(); i++)
            {
                sprẵ gradient = (sprẵ)oowriter.ᜇ().ᜁ(i);
                writer.ᜀ(BookmarkStart.b("", 7), new object[]
                {
                    BookmarkStart.b("", 7), gradient.bpx(),
                    BookmarkStart.b("", 7), gradient.bpy(),
                    BookmarkStart.b("", 7), gradient.ᜇ(),
                    BookmarkStart.b("", 7), gradient.ᜂ(),
                    BookmarkStart.b("", 7), gradient.ᜃ(),
                    BookmarkStart.b("", 7), gradient.ᜆ(),
                    BookmarkStart.b("", 7), gradient.ᜈ(),
                    BookmarkStart.b("", 7), gradient.ᜁ(),
                    BookmarkStart.b("", 7), gradient.ᜄ(),
                    BookmarkStart.b("", 7), gradient.ᜅ(),
                    BookmarkStart.b("", 7), gradient.ᜀ()
                });
            }
        }

        private void GenerateMarkerStyles()
        {
            // Same name/value pair layout as the gradients, with four pairs per marker.
            for (int i = 0; i < oowriter.ᜧ().ᜁ(); i++)
            {
                zf marker = (zf)oowriter.ᜧ().ᜁ(i);
                writer.ᜀ(BookmarkStart.b("", 11), new object[]
                {
                    BookmarkStart.b("", 11), marker.bpx(),
                    BookmarkStart.b("", 11), marker.bpy(),
                    BookmarkStart.b("", 11), marker.ᜀ(),
                    BookmarkStart.b("", 11), marker.ᜁ()
                });
            }
        }

        private void GenerateNotesConfigurations()
        {
            // Footnote settings are written before endnote settings.
            GenerateNotesConfiguration(false);
            GenerateNotesConfiguration(true);
        }

        private void GenerateNotesConfiguration(bool isEndnote)
        {
            FootEndnoteOptions options = isEndnote ? oowriter.ᜢ().EndnoteOptions : oowriter.ᜢ().FootnoteOptions;
            writer.ᜊ(BookmarkStart.b("", 11));
            writer.ᜃ(BookmarkStart.b("", 11), isEndnote ? BookmarkStart.b("", 11) : BookmarkStart.b("", 11));
            writer.ᜃ(BookmarkStart.b("", 11), xf.ᜀ(options.NumberFormat));
            // The stored start number is written one lower: StartNumber 1 gives "0" and 5 gives
            // "4". Zero or negative values leave the attribute out.
            if (options.StartNumber > 0)
            {
                writer.ᜃ(BookmarkStart.b("", 11), (options.StartNumber - 1).ToString());
            }
            writer.ᜃ(BookmarkStart.b("", 11), xf.ᜀ(options.Position));
            writer.ᜃ(BookmarkStart.b("", 11), xf.ᜀ(options.RestartRule));
            // Both style references use the built-in identifiers that match the note kind.
            ᜀ(BookmarkStart.b("", 11), isEndnote ? StyleIdentifier.EndnoteReference : StyleIdentifier.FootnoteReference);
            ᜀ(BookmarkStart.b("", 11), isEndnote ? StyleIdentifier.EndnoteText : StyleIdentifier.FootnoteText);
            writer.ᜇ(BookmarkStart.b("", 11));
        }

        private void GenerateListStyles()
        {
            foreach (ListStyle liststyle in oowriter.ᜢ().ListStyles)
            {
                GenerateListStyle(liststyle);
            }
        }

        private void GenerateListStyle(ListStyle liststyle)
        {
            string strname;
            writer.ᜊ(BookmarkStart.b("", 17));
            // jeb on oowriter maps list style names to generated names. If the name is known, the
            // earlier generated name is reused, so duplicate list style names share one output
            // name. If not, a new name from styleWriter is recorded for later lookups.
            if (oowriter.jeb.ContainsKey(liststyle.Name))
            {
                strname = (string)oowriter.jeb[liststyle.Name];
            }
            else
            {
                strname = styleWriter.ᜂ();
                oowriter.jeb.Add(liststyle.Name, strname);
            }
            writer.ᜂ(strname);
            GenerateListLevelStyle(liststyle);
            writer.ᜇ(BookmarkStart.b("", 17));
        }

        private void GenerateListLevelStyle(ListStyle listStyle)
        {
            int i = 0;

            // Levels are written in collection order, and the loop index i becomes the zero-based
            // order passed on.
            while (i < listStyle.Levels.Count)
            {
                ListLevel listLevel = listStyle.Levels[i];
                GenerateListLevelStyle(listLevel, listLevel.LevelNumber, i);
                i++;
            }
        }

        private void GenerateListLevelStyle(ListLevel listLevel, int nListLevelNumber, int nCurrentOrder)
        {
            string elementName;

            // Picture bullets take their content from the picture writer and skip the bullet,
            // numbering and prefix/suffix attributes below.
            if (listLevel.HasPictureBullet)
            {
                elementName = BookmarkStart.b("", 10);
                writer.ᜊ(elementName);
                sprឌ pictureWriter = new sprឌ(oowriter);
                pictureWriter.ᜀ(elementName, (ShapeObject)listLevel.PicBullet);
            }
            else
            {
                if (listLevel.PatternType == ListPatternType.Bullet)
                {
                    elementName = BookmarkStart.b("", 10);
                    string ListFormat = writer.ᜉ(listLevel.BulletCharacter);
                    writer.ᜊ(elementName);
                    // Only the first character of the formatted bullet is kept when the sprᯢ.ᜋ
                    // check passes; otherwise a fixed fallback is written.
                    writer.ᜃ(BookmarkStart.b("", 10), sprᯢ.ᜋ(ListFormat) ? ListFormat.Substring(0, 1) : BookmarkStart.b("", 10));
                }
                else
                {
                    elementName = BookmarkStart.b("", 10);
                    writer.ᜊ(elementName);
                    // A pattern type with no mapping writes an empty string instead of null.
                    writer.ᜇ(BookmarkStart.b("", 10), xf.ᜀ(listLevel.PatternType) ?? "");
                    // A start value of 1 or below is left out.
                    if (listLevel.StartAt > 1)
                    {
                        writer.ᜃ(BookmarkStart.b("", 10), listLevel.StartAt.ToString());
                    }
                }

                // Length difference after removing every occurrence of the marker string. For a
                // one-character marker this is the occurrence count, e.g. LevelText holding two
                // markers gives 2. Above 1 the count is written; otherwise the plain NumberPrefix
                // is written.
                int listLevelvalue = listLevel.LevelText.Length - listLevel.LevelText.Replace(BookmarkStart.b("", 10), "").Length;
                if (listLevelvalue > 1)
                {
                    writer.ᜀ(BookmarkStart.b("", 10), listLevelvalue);
                }
                else
                {
                    writer.ᜃ(BookmarkStart.b("", 10), listLevel.NumberPrefix);
                }
                writer.ᜃ(BookmarkStart.b("", 10), listLevel.NumberSufix);
            }

            // Converts the zero-based order to one-based: the first level (index 0) writes 1.
            writer.ᜀ(BookmarkStart.b("", 10), nCurrentOrder + 1);
            // The check on the character format runs for every level. Its result decides later
            // whether text properties are written, which never happens for picture bullets.
            bool hasTextProperties = textWriter.ᜁ((IRunAttrSource)null, listLevel.CharacterFormat);
            // Position properties are written only when some value differs from zero or left
            // alignment, or when a picture bullet needs its size.
            if (listLevel.TextPosition != 0f
                || listLevel.NumberPosition != 0f
                || listLevel.NumberAlignment != ListNumberAlignment.Left
                || listLevel.HasPictureBullet)
            {
                GenerateListLevelProperity(listLevel);
            }
            if (hasTextProperties && !listLevel.HasPictureBullet)
            {
                textWriter.ᜀ(false);
            }
            writer.ᜇ(elementName);
        }

        private void GenerateListLevelProperity(ListLevel listLevel)
        {
            writer.ᜊ(BookmarkStart.b("", 5));
            // Right alignment writes TextPosition 36 and NumberPosition 18 as 36 and 18. Any other
            // alignment writes 36+18=54 and -18 for the same values.
            if (listLevel.NumberAlignment == ListNumberAlignment.Right)
            {
                writer.ᜃ(BookmarkStart.b("", 5), sprᧅ.ᜉ((double)listLevel.TextPosition));
                writer.ᜃ(BookmarkStart.b("", 5), sprᧅ.ᜉ((double)(listLevel.TextPosition - listLevel.NumberPosition)));
            }
            else
            {
                writer.ᜃ(BookmarkStart.b("", 5), sprᧅ.ᜉ((double)(listLevel.TextPosition + listLevel.NumberPosition)));
                writer.ᜃ(BookmarkStart.b("", 5), sprᧅ.ᜉ((double)(-listLevel.NumberPosition)));
            }
            writer.ᜃ(BookmarkStart.b("", 5), xf.ᜀ(listLevel.NumberAlignment));
            GenerateBulletPictureStyle(listLevel);
            writer.ᜇ(BookmarkStart.b("", 5));
        }

        private void GenerateBulletPictureStyle(ListLevel listLevel)
        {
            // Scales the picture down to the font size while keeping its aspect ratio. A 12pt font
            // and a picture 16 wide and 24 high give 16*12/24=8 wide and 12 high. A picture no
            // taller than the font size keeps its size.
            if (listLevel.HasPictureBullet)
            {
                double fontSize = listLevel.CharacterFormat.FontSize;
                double height = listLevel.PicBullet.Size.Height;
                double width = listLevel.PicBullet.Size.Width;
                if (fontSize < height)
                {
                    width *= fontSize / height;
                    height = fontSize;
                }
                writer.ᜃ(BookmarkStart.b("", 14), sprᧅ.ᜉ(width));
                writer.ᜃ(BookmarkStart.b("", 14), sprᧅ.ᜉ(height));
                writer.ᜃ(BookmarkStart.b("", 14), BookmarkStart.b("", 14));
                writer.ᜃ(BookmarkStart.b("", 14), BookmarkStart.b("", 14));
            }
        }

        private void GenerateDefaultStyles()
        {
            GenerateDefaultStyleSetting();
            GenerateBuiltInStyle1();
            GenerateBuiltInStyle2();
            GenerateBuiltInStyle3();
            GenerateBuiltInStyle4();
        }

        private void GenerateDefaultStyleSetting()
        {
            styleWriter.ᜀ(BookmarkStart.b("", 14));
            // Paragraph and character defaults are each optional; either one may be missing
            // without affecting the other.
            if (oowriter.ᜢ().DefParaFormat != null)
            {
                paragraphWriter.ᜂ((sprᝍ)oowriter.ᜢ().Styles.DefaultParaStyle, (FormatBase)oowriter.ᜢ().DefParaFormat, true);
            }

            if (oowriter.ᜢ().DefCharFormat != null)
            {
                textWriter.ᜀ((IRunAttrSource)oowriter.ᜢ().Styles.DefaultParaStyle, oowriter.ᜢ().DefCharFormat, true);
            }
            writer.ᜇ(BookmarkStart.b("", 14));
        }

        /// <summary>
        /// Writes a fixed block that takes no input from the document; the other
        /// GenerateBuiltInStyle methods follow the same pattern.
        /// </summary>
        private void GenerateBuiltInStyle1()
        {
            styleWriter.ᜀ(BookmarkStart.b("", 15));
            writer.ᜊ(BookmarkStart.b("", 15));
            writer.ᜃ(BookmarkStart.b("", 15), BookmarkStart.b("", 15));
            writer.ᜃ(BookmarkStart.b("", 15), BookmarkStart.b("", 15));
            writer.ᜃ(BookmarkStart.b("", 15), BookmarkStart.b("", 15));
            writer.ᜃ(BookmarkStart.b("", 15), BookmarkStart.b("", 15));
            writer.ᜇ(BookmarkStart.b("", 15));
            writer.ᜇ(BookmarkStart.b("", 15));
        }

        private void GenerateBuiltInStyle2()
        {
            styleWriter.ᜀ(BookmarkStart.b("", 17));
            writer.ᜊ(BookmarkStart.b("", 17));
            writer.ᜃ(BookmarkStart.b("", 17), BookmarkStart.b("", 17));
            writer.ᜇ(BookmarkStart.b("", 17));
            writer.ᜇ(BookmarkStart.b("", 17));
        }

        private void GenerateBuiltInStyle3()
        {
            styleWriter.ᜀ(BookmarkStart.b("", 9));
            writer.ᜊ(BookmarkStart.b("", 9));
            writer.ᜃ(BookmarkStart.b("", 9), BookmarkStart.b("", 9));
            writer.ᜃ(BookmarkStart.b("", 9), BookmarkStart.b("", 9));
            writer.ᜃ(BookmarkStart.b("", 9), BookmarkStart.b("", 9));
            writer.ᜇ(BookmarkStart.b("", 9));
            writer.ᜇ(BookmarkStart.b("", 9));
        }

        private void GenerateBuiltInStyle4()
        {
            styleWriter.ᜀ(BookmarkStart.b("", 15));
            writer.ᜊ(BookmarkStart.b("", 15));
            writer.ᜃ(BookmarkStart.b("", 15), BookmarkStart.b("", 15));
            writer.ᜃ(BookmarkStart.b("", 15), BookmarkStart.b("", 15));
            writer.ᜃ(BookmarkStart.b("", 15), BookmarkStart.b("", 15));
            writer.ᜃ(BookmarkStart.b("", 15), BookmarkStart.b("", 15));
            writer.ᜇ(BookmarkStart.b("", 15));
            writer.ᜇ(BookmarkStart.b("", 15));
        }

        private void GenerateAutomaticStyles()
        {
            // Runs under the automatic-styles stage, so header and footer visits in this walk
            // produce no header or footer elements but still pass through oowriter.
            oowriter.ᜀ(OpenDocumentWritingStage.StylesAutomaticStyles);
            oowriter.ᜑ();
            lastHeadersFooters.Clear();
            writer.ᜊ(BookmarkStart.b("", 3));
            Section section = (Section)oowriter.ᜢ().FirstChild;
            while (section != null)
            {
                // Only sections that start a new page, plus the first section, get a page layout.
                // This is the same test GenerateMasterPages uses, so every master page has a
                // matching layout.
                if (section.BreakCode == SectionBreakType.NewPage || section.PreviousSibling == null)
                {
                    GeneratePageLayout(section);
                    GenerateHeaderFooterContent(section);
                }
                section = (Section)section.NextSibling;
            }
            writer.ᜇ(BookmarkStart.b("", 3));
            oowriter.ᜑ();
        }

        private void GenerateHeaderFooterContent(Section section)
        {
            // The first-page variant is visited before the odd-page variant, the same order
            // GenerateMasterPages uses.
            if (section.PageSetup.DifferentFirstPageHeaderFooter)
            {
                GenerateHeadersFooters(section, false);
            }
            GenerateHeadersFooters(section, true);
        }

        private void GeneratePageLayout(Section section)
        {
            writer.ᜊ(BookmarkStart.b("", 3));
            // The name comes from the section index, so a master page for the same section
            // resolves to this layout.
            writer.ᜃ(BookmarkStart.b("", 3), GetPageLayoutName(section));
            GeneratePageLayoutProperties(section);
            // Header style is written before footer style.
            GenerateHeaderFooterStyle(section, true);
            GenerateHeaderFooterStyle(section, false);
            writer.ᜇ(BookmarkStart.b("", 3));
        }

        private void GenerateMasterPages(Section section, string masterPageName)
        {
            // Skips sections that continue the previous page, matching the filter in
            // GenerateAutomaticStyles.
            if (section.BreakCode != SectionBreakType.NewPage && section.PreviousSibling != null)
            {
                return;
            }
            oowriter.ᜀ(OpenDocumentWritingStage.StylesMasterPage);
            bool differentFirstPage = section.PageSetup.DifferentFirstPageHeaderFooter;
            // A null masterPageName falls back to a name derived from the section.
            string name = masterPageName ?? sprℤ.ᜀ(oowriter, section);
            // Uses the zero-based section index, unlike GetPageLayoutName, which adds 1.
            string firstPageName = string.Format(BookmarkStart.b("", 0), oowriter.ᜢ().Sections.IndexOf(section));
            // With a distinct first page, the master page under the section's own name gets the
            // first-page headers and names firstPageName as its next style. A second page under
            // firstPageName then gets the odd-page headers and no next style. Otherwise one page
            // under the section's name gets the odd-page headers.
            if (differentFirstPage)
            {
                GenerateMasterPage(section, name, firstPageName, false);
            }
            GenerateMasterPage(section, differentFirstPage ? firstPageName : name, null, true);
        }

        private void GenerateMasterPage(Section section, string name, string nextStyleName, bool isOddPage)
        {
            writer.ᜊ(BookmarkStart.b("", 8));
            writer.ᜂ(name);
            writer.ᜃ(BookmarkStart.b("", 8), GetPageLayoutName(section));
            writer.ᜃ(BookmarkStart.b("", 8), nextStyleName);
            // Headers and footers are left out when the name equals the fixed string.
            if (name != BookmarkStart.b("", 8))
            {
                GenerateHeadersFooters(section, isOddPage);
            }
            writer.ᜇ(BookmarkStart.b("", 8));
        }

        private void GenerateHeaderFooterStyle(Section section, bool isHeader)
        {
            string elementName = isHeader ? BookmarkStart.b("", 19) : BookmarkStart.b("", 19);
            writer.ᜊ(elementName);
            writer.ᜊ(BookmarkStart.b("", 19));
            if (isHeader)
            {
                // The written value is the section's top margin minus the lqw() value, e.g. 72 -
                // 36 = 36. The footer branch does the same with the bottom margin and ᜧ().
                writer.ᜃ(BookmarkStart.b("", 19), sprᧅ.ᜁ((object)(section.SectPr.ᜌ().Top - section.SectPr.lqw())));
            }
            else
            {
                writer.ᜃ(BookmarkStart.b("", 19), sprᧅ.ᜁ((object)(section.SectPr.ᜌ().Bottom - section.SectPr.ᜧ())));
            }
            writer.ᜃ(BookmarkStart.b("", 19), BookmarkStart.b("", 19));
            writer.ᜇ(BookmarkStart.b("", 19));
            writer.ᜇ(elementName);
        }

        private void GenerateMasterStyles()
        {
            writer.ᜊ(BookmarkStart.b("", 7));
            // Cleared so header and footer reuse in this walk starts fresh and does not carry over
            // entries from the automatic-styles walk.
            lastHeadersFooters.Clear();
            Section section = (Section)oowriter.ᜢ().FirstChild;
            while (section != null)
            {
                GenerateMasterPages(section);
                section = (Section)section.NextSibling;
            }
            // When oowriter.jev() is true, the last section is written a second time under a fixed
            // master page name.
            if (oowriter.jev())
            {
                GenerateMasterPages(oowriter.ᜢ().LastSection, BookmarkStart.b("", 7));
            }
            writer.ᜇ(BookmarkStart.b("", 7));
        }

        private void GenerateMasterPages(Section section)
        {
            GenerateMasterPages(section, null);
        }

        private void GenerateHeadersFooters(Section section, bool isOddPage)
        {
            // isOddPage chooses between the odd and first-page variants. Even-page variants are
            // added only when the section asks for distinct odd and even pages.
            GenerateHeaderFooter(section, isOddPage ? HeaderFooterType.HeaderOdd : HeaderFooterType.HeaderFirstPage, BookmarkStart.b("", 11));
            GenerateHeaderFooter(section, isOddPage ? HeaderFooterType.FooterOdd : HeaderFooterType.FooterFirstPage, BookmarkStart.b("", 11));
            if (section.PageSetup.DifferentOddAndEvenPagesHeaderFooter)
            {
                GenerateHeaderFooter(section, HeaderFooterType.HeaderEven, BookmarkStart.b("", 11));
                GenerateHeaderFooter(section, HeaderFooterType.FooterEven, BookmarkStart.b("", 11));
            }
        }

        private void GenerateHeaderFooter(Section section, HeaderFooterType type, string elementName)
        {
            HeaderFooter headerFooter = GetHeaderFooter(section, type);
            // Elements are written only in the master-page stage. In the other stages the content
            // is still visited through Accept, so each pass sees the same header and footer
            // content.
            bool writeElement = headerFooter != null
                && oowriter.jek() == OpenDocumentWritingStage.StylesMasterPage;
            if (writeElement)
            {
                writer.ᜊ(elementName);
            }
            if (headerFooter != null)
            {
                headerFooter.Accept(oowriter);
            }
            if (writeElement)
            {
                writer.ᜐ();
            }
        }

        private HeaderFooter GetHeaderFooter(Section section, HeaderFooterType type)
        {
            // A header or footer with child elements is recorded and returned. An empty or missing
            // one yields the last recorded entry of that type, or null if none has been seen in
            // this walk.
            HeaderFooter headerFooter = section.HeadersFooters[type];
            if (headerFooter != null && headerFooter.HasChildElements)
            {
                lastHeadersFooters[headerFooter.Type] = headerFooter;
                return headerFooter;
            }
            return (HeaderFooter)lastHeadersFooters[type];
        }

        private string GetPageLayoutName(Section section)
        {
            // Adds 1 to the zero-based section index, so the first section's layout is numbered 1.
            return string.Format(BookmarkStart.b("", 6), oowriter.ᜢ().Sections.IndexOf(section) + 1);
        }

        private void GeneratePageLayoutProperties(Section section)
        {
            writer.ᜊ(BookmarkStart.b("", 2));
            WritePageLayoutAttributes(section);
            sprẜ columnWriter = new sprẜ(oowriter);
            sprᠠ columns = columnWriter.ᜀ(section, (WordAttrCollection)section.SectPr);
            // Column output is written only when the returned collection holds more than one
            // entry.
            if (columns.ᜄ.Count > 1)
            {
                columnWriter.ᜀ();
            }
            // The background shape is written only when it exists and the view settings show it.
            if (oowriter.ᜢ().BackgroundShape != null && oowriter.ᜢ().ViewSetup.DisplayBackgroundShape)
            {
                sprឌ shapeWriter = new sprឌ(oowriter);
                shapeWriter.ᜀ(BookmarkStart.b("", 2), oowriter.ᜢ().BackgroundShape);
            }
            writer.ᜇ(BookmarkStart.b("", 2));
        }

        private void WritePageLayoutAttributes(Section section)
        {
            spr᫅ layout = CreatePageLayout(section);
            writer.ᜃ(BookmarkStart.b("", 10), layout.ᜃ);
            writer.ᜃ(BookmarkStart.b("", 10), layout.ᜁ);
            writer.ᜃ(BookmarkStart.b("", 10), layout.ᜂ);
            writer.ᜃ(BookmarkStart.b("", 10), layout.ᜄ);
            writer.ᜃ(BookmarkStart.b("", 10), layout.ᜋ);
            writer.ᜃ(BookmarkStart.b("", 10), layout.ᜉ);
            writer.ᜃ(BookmarkStart.b("", 10), layout.ᜊ);

            Color BackgroundColor = oowriter.ᜢ().Background.Color;
            // The background colour is written only when it is set and either the background shape
            // is displayed or the view is web layout. Color.FromArgb(ToArgb()) turns a named
            // colour into a plain ARGB value before formatting.
            if (!BackgroundColor.IsEmpty
                && (oowriter.ᜢ().ViewSetup.DisplayBackgroundShape
                    || oowriter.ᜢ().ViewSetup.DocumentViewType == DocumentViewType.WebLayout))
            {
                Color aBackgroundColor = oowriter.ᜢ().Background.Color;
                writer.ᜃ(BookmarkStart.b("", 10), sprᧅ.ᜀ(Color.FromArgb(aBackgroundColor.ToArgb())));
            }
            layout.ᜀ.ᜀ(writer);
        }

        private spr᫅ CreatePageLayout(Section section)
        {
            // Works on a clone of the section's attributes, so the loop reads a snapshot and
            // leaves SectPr unchanged.
            WordAttrCollection attributes = (WordAttrCollection)section.SectPr.Clone();
            spr᫅ layout = new spr᫅();
            layout.ᜀ.ᜅ.ᜆ = DefaultRightMargin;
            layout.ᜀ.ᜄ.ᜆ = DefaultLeftMargin;
            layout.ᜀ.ᜂ.ᜆ = DefaultTopMargin;
            layout.ᜀ.ᜃ.ᜆ = DefaultBottomMargin;

            // Right-to-left text sets a starting value for ᜄ; the chain after the loop may replace
            // it.
            if (section.TextDirection == TextDirection.RightToLeft)
            {
                layout.ᜄ = BookmarkStart.b("", 1);
            }

            for (int i = 0; i < attributes.Count; i++)
            {
                int key = attributes.dwb(i);
                object value = attributes.dwc(i);
                // Attributes stored as null are skipped, so the defaults set above stay in place.
                if (value == null)
                {
                    continue;
                }
                switch (key)
                {
                    case 1990:
                        {
                            Borders borders = value as Borders;
                            layout.ᜀ.ᜂ.ᜇ = borders.Top;
                            layout.ᜀ.ᜃ.ᜇ = borders.Bottom;
                            layout.ᜀ.ᜄ.ᜇ = borders.Left;
                            layout.ᜀ.ᜅ.ᜇ = borders.Right;
                            break;
                        }
                    case 2000:
                        {
                            MarginsF spacing = (MarginsF)value;
                            // Multiplies each side by 20 before formatting, e.g. spacing 24
                            // becomes 480.
                            layout.ᜀ.ᜂ.ᜆ = sprᧅ.ᜀ(spacing.Top * 20f);
                            layout.ᜀ.ᜃ.ᜆ = sprᧅ.ᜀ(spacing.Bottom * 20f);
                            layout.ᜀ.ᜄ.ᜆ = sprᧅ.ᜀ(spacing.Left * 20f);
                            layout.ᜀ.ᜅ.ᜆ = sprᧅ.ᜀ(spacing.Right * 20f);
                            break;
                        }
                    case 2010:
                        // Arabic is skipped, so ᜋ stays unset for the default numbering style.
                        if ((PageNumberStyle)value != PageNumberStyle.Arabic)
                        {
                            layout.ᜋ = xf.ᜀ((PageNumberStyle)value);
                        }
                        break;
                    case 2170:
                        layout.ᜊ = value.ToString();
                        break;
                    case 2210:
                        layout.ᜃ = xf.ᜀ((PageOrientation)value);
                        break;
                    case 2240:
                        // Stores true only when offsets are measured from the page edge.
                        layout.ᜀ.ᜆ = (PageBorderOffsetFrom)value == PageBorderOffsetFrom.PageEdge;
                        break;
                    case 2260:
                        layout.ᜁ = sprᧅ.ᜁ(value);
                        break;
                    case 2270:
                        layout.ᜂ = sprᧅ.ᜁ(value);
                        break;
                    case 2320:
                        layout.ᜀ.ᜂ.ᜄ = sprᧅ.ᜇ((double)(float)value);
                        break;
                    case 2330:
                        layout.ᜀ.ᜃ.ᜅ = sprᧅ.ᜇ((double)(float)value);
                        break;
                    case 2430:
                        {
                            string gridMode = value.ToString();
                            if (gridMode == BookmarkStart.b("", 1))
                            {
                                layout.ᜉ = BookmarkStart.b("", 1);
                            }
                            else if (gridMode == BookmarkStart.b("", 1))
                            {
                                layout.ᜉ = BookmarkStart.b("", 1);
                            }
                            break;
                        }
                    case 2440:
                        layout.ᜅ = (WelriTec.Fields.Shape.TextOrientation)value == WelriTec.Fields.Shape.TextOrientation.Downward
                            ? BookmarkStart.b("", 1)
                            : BookmarkStart.b("", 1);
                        break;
                    case 2450:
                        layout.ᜆ = (bool)value ? BookmarkStart.b("", 1) : BookmarkStart.b("", 1);
                        break;
                }
            }

            // Chooses ᜄ from the values set by keys 2440 and 2450, with the tests in order of
            // precedence. If neither key was set, the value from the right-to-left check above is
            // kept.
            if (layout.ᜅ == BookmarkStart.b("", 1) && layout.ᜆ == BookmarkStart.b("", 1))
            {
                layout.ᜄ = BookmarkStart.b("", 1);
            }
            else if (layout.ᜅ == BookmarkStart.b("", 1))
            {
                layout.ᜄ = BookmarkStart.b("", 1);
            }
            else if (layout.ᜆ == BookmarkStart.b("", 1))
            {
                layout.ᜄ = BookmarkStart.b("", 1);
            }
            else if (layout.ᜆ != null || layout.ᜅ != null)
            {
                layout.ᜄ = BookmarkStart.b("", 1);
            }

            // If no attribute supplied the value, it is filled from the section properties.
            if (double.IsNaN(layout.ᜀ.ᜂ.ᜄ))
            {
                layout.ᜀ.ᜂ.ᜄ = sprᧅ.ᜇ((double)(float)section.SectPr.lqw());
            }
            if (double.IsNaN(layout.ᜀ.ᜃ.ᜄ))
            {
                layout.ᜀ.ᜃ.ᜅ = sprᧅ.ᜇ((double)(float)section.SectPr.ᜧ());
            }
            layout.ᜀ.ᜀ(true, true);
            // ᜊ is set only by key 2170. When present, the raw value is replaced by the line count
            // that GetLinesPerPage computes.
            if (layout.ᜊ != null)
            {
                layout.ᜊ = GetLinesPerPage(section.SectPr, layout);
            }
            return layout;
        }

        private static string GetLinesPerPage(adq sectionProperties, spr᫅ layout)
        {
            // Starts from the sectionProperties.ᜏ() value and subtracts each of the four top and
            // bottom entries that are set; null entries subtract nothing.
            double available = sectionProperties.ᜏ();
            if (layout.ᜀ.ᜂ.ᜃ != null)
            {
                available -= sprᧅ.ᜎ(layout.ᜀ.ᜂ.ᜃ);
            }
            if (layout.ᜀ.ᜂ.ᜂ != null)
            {
                available -= sprᧅ.ᜎ(layout.ᜀ.ᜂ.ᜂ);
            }
            if (layout.ᜀ.ᜃ.ᜃ != null)
            {
                available -= sprᧅ.ᜎ(layout.ᜀ.ᜃ.ᜃ);
            }
            if (layout.ᜀ.ᜃ.ᜂ != null)
            {
                available -= sprᧅ.ᜎ(layout.ᜀ.ᜃ.ᜂ);
            }
            // The cast truncates: 700 available and ᜊ "18" give 38.88, written as "38".
            int lines = (int)(available / double.Parse(layout.ᜊ));
            return lines.ToString();
        }
    }
}

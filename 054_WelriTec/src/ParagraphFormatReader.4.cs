/// <summary>
/// Reads a paragraph's formatting from the reader's current element into a new ParagraphFormat,
/// then either merges it into the format the paragraph already holds or gives it to the paragraph.
/// ApplyParagraph runs two passes over the navigator from reader.imm(). The first pass reads
/// attributes: four sprᢩ.ᜀ handlers get first chance at each one, and the rest are dispatched by a
/// name-to-index table built once and cached in LookupTables; values that depend on each other are
/// held until the loop ends, and the borders and indents are copied last. The second pass walks
/// child elements and hands tab lists to ReadTabs and ReadTab, and drop-cap data to ReadDropCap.
/// The attribute pass runs first, so the tab offset that the child pass takes from
/// paragraph.ᜎ().ᜀ() sees whatever the first pass stored there.
/// </summary>
internal class ParagraphFormatReader {
    private ParagraphFormatReader() {
    }
    /// <summary>
    /// Fills a new format that is bound to the reader's document. After both passes, paragraph.ᜇ()
    /// overrides the outline level unless it returns -1. A format that ends up with no attributes
    /// is dropped, so an empty format never reaches the paragraph.
    /// </summary>
    internal static void ApplyParagraph(sprᢩ reader, mm paragraph) {
        WelriTec.Formatting.ParagraphFormat format = new WelriTec.Formatting.ParagraphFormat((WelriTec.Interface.IDocument)reader.iml());
        ReadParagraphProperties(reader, paragraph, format);
        ReadChildElements(reader, paragraph, format);
        if (paragraph.ᜇ() != -1) {
            format.OutlineLevel = (WelriTec.OutlineLevel)paragraph.ᜇ();
        }
        if (format.Count <= 0) {
            return;
        }
        // An existing format on the paragraph receives the new attributes through AttrCollection.ᜀ
        // and is kept. The new object is installed only when the paragraph has none.
        if (paragraph.ᜑ() != null) {
            ((WelriTec.Formatting.AttrCollection)format).ᜀ((WelriTec.Formatting.AttrCollection)paragraph.ᜑ());
        } else {
            paragraph.ᜀ(format);
        }
    }
    /// <summary>
    /// Consumes the attributes of the current element. Some values are only stored in locals during
    /// the loop: alignmentValue with alignmentFlag, firstValue with secondValue, distributeValue
    /// and borderFlag. They are applied after the loop, so the result does not depend on the order
    /// in which the attributes appear.
    /// </summary>
    private static void ReadParagraphProperties(sprᢩ reader, mm paragraph, WelriTec.Formatting.ParagraphFormat format) {
        // Seed for every BookmarkStart.b lookup in this method. Each method in this class uses its
        // own seed (19, 14, 5, 6, 17).
        int keySeed = 19;
        BookmarkNavigator navigator = reader.imm();
        bool borderFlag = false;
        string firstValue = null;
        string secondValue = null;
        string distributeValue = null;
        string alignmentValue = null;
        bool alignmentFlag = false;
        // An attribute that any of the four sprᢩ.ᜀ handlers accepts is consumed and never reaches
        // the table below. The handlers are tried in this order: format, then paragraph.ᜎ(),
        // paragraph.ᜅ() and paragraph.ᜈ().
        while (navigator.ᜧ()) {
            if (sprᢩ.ᜀ(navigator, paragraph, format)) {
                continue;
            }
            if (sprᢩ.ᜀ(navigator, paragraph.ᜎ())) {
                continue;
            }
            if (sprᢩ.ᜀ(navigator, paragraph.ᜅ())) {
                continue;
            }
            if (sprᢩ.ᜀ(navigator, paragraph.ᜈ())) {
                continue;
            }
            string name = navigator.ᜭ();
            if (name == null) {
                continue;
            }
            // Built on the first call only and then shared through LookupTables.lxh by every later
            // call. Its 22 entries map onto switch cases 0 to 21.
            if (LookupTables.lxh == null) {
                System.Collections.Generic.Dictionary<string, int> table = new System.Collections.Generic.Dictionary<string, int>(22);
                table.Add(WelriTec.BookmarkStart.b("", keySeed), 0);
                table.Add(WelriTec.BookmarkStart.b("", keySeed), 1);
                table.Add(WelriTec.BookmarkStart.b("", keySeed), 2);
                table.Add(WelriTec.BookmarkStart.b("", keySeed), 3);
                table.Add(WelriTec.BookmarkStart.b("", keySeed), 4);
                table.Add(WelriTec.BookmarkStart.b("", keySeed), 5);
                table.Add(WelriTec.BookmarkStart.b("", keySeed), 6);
                table.Add(WelriTec.BookmarkStart.b("", keySeed), 7);
                table.Add(WelriTec.BookmarkStart.b("", keySeed), 8);
                table.Add(WelriTec.BookmarkStart.b("", keySeed), 9);
                table.Add(WelriTec.BookmarkStart.b("", keySeed), 10);
                table.Add(WelriTec.BookmarkStart.b("", keySeed), 11);
                table.Add(WelriTec.BookmarkStart.b("", keySeed), 12);
                table.Add(WelriTec.BookmarkStart.b("", keySeed), 13);
                table.Add(WelriTec.BookmarkStart.b("", keySeed), 14);
                table.Add(WelriTec.BookmarkStart.b("", keySeed), 15);
                table.Add(WelriTec.BookmarkStart.b("", keySeed), 16);
                table.Add(WelriTec.BookmarkStart.b("", keySeed), 17);
                table.Add(WelriTec.BookmarkStart.b("", keySeed), 18);
                table.Add(WelriTec.BookmarkStart.b("", keySeed), 19);
                table.Add(WelriTec.BookmarkStart.b("", keySeed), 20);
                table.Add(WelriTec.BookmarkStart.b("", keySeed), 21);
                LookupTables.lxh = table;
            }
            int index;
            // Names that are not in the table are ignored.
            if (!LookupTables.lxh.TryGetValue(name, out index)) {
                continue;
            }
            switch (index) {
            case 0:
                if (navigator.ᜪ() != WelriTec.BookmarkStart.b("", keySeed)) {
                    paragraph.ᜀ(navigator.ᜪ());
                }
                break;
            case 1:
                distributeValue = navigator.ᜪ();
                break;
            case 2:
                paragraph.ᜀ(navigator.ᜩ());
                break;
            case 3:
                if (navigator.ᜪ() == WelriTec.BookmarkStart.b("", keySeed)) {
                    format.SetAttr(1130, false);
                } else if (navigator.ᜪ() == WelriTec.BookmarkStart.b("", keySeed)) {
                    format.SetAttr(1130, true);
                }
                break;
            case 4:
                // The value is stored only when BinaryWriterHelper.ᜋ returns false for
                // paragraph.cko().
                if (!BinaryWriterHelper.ᜋ(paragraph.cko())) {
                    paragraph.ᜁ(BorderMath.ᜄ(navigator.ᜪ()));
                }
                break;
            case 5:
                alignmentValue = navigator.ᜪ();
                break;
            case 6:
                // Sets alignmentFlag for use after the loop, and may also set or clear attribute
                // 1560. If a value passes both tests, the later SetAttr(1560, false) wins.
                alignmentFlag = navigator.ᜪ() == WelriTec.BookmarkStart.b("", keySeed);
                if (navigator.ᜪ() == WelriTec.BookmarkStart.b("", keySeed) || navigator.ᜪ() == WelriTec.BookmarkStart.b("", keySeed)) {
                    format.SetAttr(1560, true);
                }
                if (navigator.ᜪ() == WelriTec.BookmarkStart.b("", keySeed) || navigator.ᜪ() == WelriTec.BookmarkStart.b("", keySeed)) {
                    format.SetAttr(1560, false);
                }
                break;
            case 7:
                // The converted value is divided by 20, so a result of 240 is stored as 12.
                format.SetAttr(1170, BorderMath.fmq(navigator.ᜪ()) / 20f);
                break;
            case 8:
                if (navigator.ᜪ() != WelriTec.BookmarkStart.b("", keySeed)) {
                    // Sets the amount and picks the rule from a suffix check: Multiple when the
                    // value ends with the suffix, otherwise Exactly. Case 9 writes the same two
                    // attributes with AtLeast, so whichever of the two attributes comes later
                    // wins.
                    format.SetAttr(1650, BorderMath.ᜍ(navigator.ᜪ()) / 20f);
                    format.SetAttr(1655, navigator.ᜪ().EndsWith(WelriTec.BookmarkStart.b("", keySeed)) ? WelriTec.LineSpacingRule.Multiple : WelriTec.LineSpacingRule.Exactly);
                }
                break;
            case 9:
                format.SetAttr(1655, WelriTec.LineSpacingRule.AtLeast);
                format.SetAttr(1650, BorderMath.fmq(navigator.ᜪ()) / 20f);
                break;
            case 10:
                if (navigator.ᜪ() == WelriTec.BookmarkStart.b("", keySeed)) {
                    format.SetAttr(1040, true);
                } else if (navigator.ᜪ() == WelriTec.BookmarkStart.b("", keySeed)) {
                    format.SetAttr(1040, false);
                }
                break;
            case 11:
                if (navigator.ᜪ() == WelriTec.BookmarkStart.b("", keySeed)) {
                    format.SetAttr(1050, true);
                } else if (navigator.ᜪ() == WelriTec.BookmarkStart.b("", keySeed)) {
                    format.SetAttr(1050, false);
                }
                break;
            case 12:
                // BackColor is always assigned. Attribute 1460 is written both to the new format
                // and to the format from paragraph.ᜑ(). The second BorderMath.ᜀ call reads
                // format.ᜐ(1460) after the first SetAttr, so it uses the value that was just
                // stored.
                format.BackColor = BorderMath.ᜇ(navigator.ᜪ());
                if (navigator.ᜪ() != WelriTec.BookmarkStart.b("", keySeed)) {
                    format.SetAttr(1460, BorderMath.ᜀ(navigator.ᜪ(), (sprῳ)format.ᜐ(1460)));
                    paragraph.ᜑ().SetAttr(1460, BorderMath.ᜀ(navigator.ᜪ(), (sprῳ)format.ᜐ(1460)));
                }
                break;
            case 13:
                // Stores true only on an exact match and false for any other value.
                format.SetAttr(1240, navigator.ᜪ() == WelriTec.BookmarkStart.b("", keySeed));
                break;
            case 14:
                // This case can only clear attribute 1090; it never sets it.
                if (navigator.ᜪ() == WelriTec.BookmarkStart.b("", keySeed)) {
                    format.SetAttr(1090, false);
                }
                break;
            case 15:
                WelriTec.Fields.Shape.BaselineAlignment baseline = BorderStyleConverter.ᜏ(navigator.ᜪ());
                // A Baseline result is not stored, so only other alignments become attributes.
                if (baseline != WelriTec.Fields.Shape.BaselineAlignment.Baseline) {
                    format.SetAttr(1510, baseline);
                }
                break;
            case 16:
                if (navigator.ᜪ() == WelriTec.BookmarkStart.b("", keySeed)) {
                    format.SetAttr(1260, true);
                } else if (navigator.ᜪ() == WelriTec.BookmarkStart.b("", keySeed)) {
                    format.SetAttr(1260, false);
                }
                break;
            case 17:
                if (navigator.ᜪ() == WelriTec.BookmarkStart.b("", keySeed)) {
                    format.SetAttr(1410, true);
                }
                break;
            case 18:
                // Writes a document-wide setting instead of a paragraph attribute, and only when
                // paragraph.bpv() is null.
                if (paragraph.bpv() == null) {
                    reader.iml().Settings.iyf = BorderMath.fmq(navigator.ᜪ());
                }
                break;
            case 19:
                borderFlag = BorderMath.ᜂ(navigator.ᜪ());
                break;
            case 20:
                firstValue = navigator.ᜩ().ToString();
                break;
            case 21:
                secondValue = navigator.ᜩ().ToString();
                break;
            }
        }
        // Applied after the loop because the flag from case 6 may come before or after the value
        // from case 5.
        if (alignmentValue != null) {
            format.SetAttr(1020, BorderStyleConverter.ᜀ(alignmentValue, alignmentFlag));
        }
        // Needs both values. matches is true only when each one equals its expected string. When
        // bpv() is null or equals one particular string, the result goes to the document setting
        // izn; otherwise it goes to paragraph attribute 1470.
        if (firstValue != null && secondValue != null) {
            bool matches = firstValue == WelriTec.BookmarkStart.b("", keySeed) && secondValue == WelriTec.BookmarkStart.b("", keySeed);
            if (paragraph.bpv() == null || paragraph.bpv() == WelriTec.BookmarkStart.b("", keySeed)) {
                reader.iml().Settings.izn = matches;
            } else {
                format.SetAttr(1470, matches);
            }
        }
        // Runs after the alignment step above, so this value overrides attribute 1020 if both are
        // present.
        if (distributeValue == WelriTec.BookmarkStart.b("", keySeed)) {
            format.SetAttr(1020, WelriTec.Documents.HorizontalAlignment.Distribute);
        }
        ApplyBorders(format, paragraph, borderFlag);
    }
    /// <summary>
    /// Covers the four sides. A side gets a border when paragraph.ᜅ() has one for it or the
    /// matching paragraph.ᜈ() spacing is nonzero. The getter pairs differ per side (top ᜁ/ᜀ, bottom
    /// ᜃ/ᜃ, left ᜂ/ᜁ, right ᜀ/ᜂ), so keep them together when editing. Each indent from
    /// paragraph.ᜎ() is written only when its flag getter returns true.
    /// </summary>
    private static void ApplyBorders(WelriTec.Formatting.ParagraphFormat format, mm paragraph, bool borderFlag) {
        sprᲗ borders = paragraph.ᜅ();
        ht spacing = paragraph.ᜈ();
        mn indents = paragraph.ᜎ();
        if (borders.ᜁ() != null || spacing.ᜀ() != 0d) {
            aaf top = CreateBorder(borders.ᜁ(), spacing.ᜀ(), borderFlag);
            CopyBorderProperties(format.Borders.Top, top);
        }
        if (indents.ᜁ().ᜂ()) {
            format.SetAttr(1200, (float)indents.ᜁ().ᜁ());
        }
        if (borders.ᜃ() != null || spacing.ᜃ() != 0d) {
            aaf bottom = CreateBorder(borders.ᜃ(), spacing.ᜃ(), borderFlag);
            CopyBorderProperties(format.Borders.Bottom, bottom);
        }
        if (indents.ᜁ().ᜀ()) {
            format.SetAttr(1220, (float)indents.ᜁ().ᜃ());
        }
        if (borders.ᜂ() != null || spacing.ᜁ() != 0d) {
            aaf left = CreateBorder(borders.ᜂ(), spacing.ᜁ(), borderFlag);
            CopyBorderProperties(format.Borders.Left, left);
        }
        // This is the same value and flag that ReadChildElements uses as the tab offset.
        if (indents.ᜀ().ᜃ()) {
            format.SetAttr(1160, (float)indents.ᜀ().ᜂ());
        }
        if (borders.ᜀ() != null || spacing.ᜂ() != 0d) {
            aaf right = CreateBorder(borders.ᜀ(), spacing.ᜂ(), borderFlag);
            CopyBorderProperties(format.Borders.Right, right);
        }
        if (indents.ᜀ().ᜁ()) {
            format.SetAttr(1150, (float)indents.ᜀ().ᜀ());
        }
    }
    /// <summary>
    /// Both LineWidth and Space are narrowed from double to float. IsChanged is set to true every
    /// time, even when the copied values match the border's current ones.
    /// </summary>
    internal static void CopyBorderProperties(WelriTec.Formatting.Border border, aaf source) {
        border.LineWidth = (float)source.kjx();
        border.BorderType = source.ᜈ();
        border.Space = (float)source.ᜏ();
        border.Color = source.ᜑ();
        border.Shadow = source.kkb();
        border.ShadeTheme = source.ᜎ();
        border.IsChanged = true;
    }
    /// <summary>
    /// The caller also builds a border when only the spacing is nonzero, so source can be null
    /// here. The border flag from the attribute pass is applied to every side.
    /// </summary>
    private static aaf CreateBorder(jm source, double spacing, bool borderFlag) {
        aaf border = jm.ᜀ(source, spacing, 0);
        border.ᜀ(borderFlag);
        return border;
    }
    /// <summary>
    /// Reads child elements until navigator.ᜃ stops, with three names dispatched. Null names and
    /// unknown names are both passed to navigator.ᜂ().
    /// </summary>
    private static void ReadChildElements(sprᢩ reader, mm paragraph, WelriTec.Formatting.ParagraphFormat format) {
        int keySeed = 14;
        BookmarkNavigator navigator = reader.imm();
        while (navigator.ᜃ(WelriTec.BookmarkStart.b("", keySeed))) {
            string name = navigator.ᜭ();
            if (name == null) {
                navigator.ᜂ();
                continue;
            }
            if (name == WelriTec.BookmarkStart.b("", keySeed)) {
                // If the paragraph has a zero offset and its flag is clear, the offset is
                // inherited from the style found through reader.ᜇ(). For example, a style holding
                // a flagged offset of 720 gives the paragraph 720, and every tab is then shifted
                // by 720.
                if (paragraph.ᜎ().ᜀ().ᜂ() == 0d && !paragraph.ᜎ().ᜀ().ᜃ()) {
                    mm style = (mm)(object)reader.ᜇ().ᜀ(paragraph.ckp(), WelriTec.BookmarkStart.b("", keySeed));
                    if (style != null && style.ᜎ().ᜀ().ᜃ()) {
                        paragraph.ᜎ().ᜀ().ᜁ(style.ᜎ().ᜀ().ᜂ());
                    }
                }
                format.SetAttr(1140, ReadTabs(reader, paragraph.ᜎ().ᜀ().ᜂ()));
            } else if (name == WelriTec.BookmarkStart.b("", keySeed)) {
                ReadDropCap(reader, format, paragraph);
            } else if (name == WelriTec.BookmarkStart.b("", keySeed)) {
                SkipElement(reader, paragraph);
            } else {
                navigator.ᜂ();
            }
        }
    }
    /// <summary>
    /// Returns a collection bound to the reader's document. Each matching child becomes a Tab built
    /// with the same offset; any other child is passed to navigator.ᜂ().
    /// </summary>
    private static WelriTec.Collections.TabCollection ReadTabs(sprᢩ reader, double offset) {
        int keySeed = 5;
        WelriTec.Collections.TabCollection tabs = new WelriTec.Collections.TabCollection(reader.iml());
        BookmarkNavigator navigator = reader.imm();
        while (navigator.ᜃ(WelriTec.BookmarkStart.b("", keySeed))) {
            string name = navigator.ᜭ();
            if (name != null && name == WelriTec.BookmarkStart.b("", keySeed)) {
                tabs.ᜀ(ReadTab(reader, offset));
            } else {
                navigator.ᜂ();
            }
        }
        return tabs;
    }
    /// <summary>
    /// The four strings start empty rather than null, so a tab that lacks those attributes passes
    /// empty strings to the converters. The leader is set only when BinaryWriterHelper.ᜋ is true
    /// for either leader string. The justification is always set.
    /// </summary>
    private static WelriTec.Tab ReadTab(sprᢩ reader, double offset) {
        int keySeed = 6;
        WelriTec.Tab tab = new WelriTec.Tab((WelriTec.Interface.IDocument)reader.iml());
        BookmarkNavigator navigator = reader.imm();
        string leaderValue = "";
        string leaderStyle = "";
        string justificationValue = "";
        string justificationStyle = "";
        while (navigator.ᜧ()) {
            string name = navigator.ᜭ();
            if (name == null) {
                continue;
            }
            if (LookupTables.lxi == null) {
                System.Collections.Generic.Dictionary<string, int> table = new System.Collections.Generic.Dictionary<string, int>(9);
                table.Add(WelriTec.BookmarkStart.b("", keySeed), 0);
                table.Add(WelriTec.BookmarkStart.b("", keySeed), 1);
                table.Add(WelriTec.BookmarkStart.b("", keySeed), 2);
                table.Add(WelriTec.BookmarkStart.b("", keySeed), 3);
                table.Add(WelriTec.BookmarkStart.b("", keySeed), 4);
                table.Add(WelriTec.BookmarkStart.b("", keySeed), 5);
                table.Add(WelriTec.BookmarkStart.b("", keySeed), 6);
                table.Add(WelriTec.BookmarkStart.b("", keySeed), 7);
                table.Add(WelriTec.BookmarkStart.b("", keySeed), 8);
                LookupTables.lxi = table;
            }
            int index;
            if (!LookupTables.lxi.TryGetValue(name, out index)) {
                continue;
            }
            switch (index) {
            case 0:
                justificationValue = navigator.ᜪ();
                break;
            case 1:
                leaderValue = navigator.ᜪ();
                break;
            case 2:
                leaderStyle = navigator.ᜪ();
                break;
            case 3:
                justificationStyle = navigator.ᜪ();
                break;
            case 4:
                // The position is the converted value plus the paragraph offset: a converted 36
                // with an offset of 18 gives 54.
                tab.Position = (float)BorderMath.ᜎ(navigator.ᜪ()) + (float)offset;
                break;
            }
        }
        if (BinaryWriterHelper.ᜋ(leaderValue) || BinaryWriterHelper.ᜋ(leaderStyle)) {
            tab.TabLeader = BorderStyleConverter.ᜀ(leaderValue, leaderStyle);
        }
        tab.Justification = BorderStyleConverter.ᜁ(justificationValue, justificationStyle);
        return tab;
    }
    /// <summary>
    /// Reads drop-cap attributes into the format and the paragraph; other names are ignored. For
    /// the third name, one particular value calls paragraph.ᜃ(true), and any other value is read
    /// with navigator.ᜩ() and given to paragraph.ᜁ.
    /// </summary>
    private static void ReadDropCap(sprᢩ reader, WelriTec.Formatting.ParagraphFormat format, mm paragraph) {
        int keySeed = 17;
        BookmarkNavigator navigator = reader.imm();
        while (navigator.ᜧ()) {
            string name = navigator.ᜭ();
            if (name == null) {
                continue;
            }
            if (name == WelriTec.BookmarkStart.b("", keySeed)) {
                format.DropCapLinesToDrop = navigator.ᜩ();
            } else if (name == WelriTec.BookmarkStart.b("", keySeed)) {
                format.SetAttr(1500, BorderMath.fmq(navigator.ᜪ()));
            } else if (name == WelriTec.BookmarkStart.b("", keySeed)) {
                if (navigator.ᜪ() == WelriTec.BookmarkStart.b("", keySeed)) {
                    paragraph.ᜃ(true);
                } else {
                    paragraph.ᜁ(navigator.ᜩ());
                }
            }
        }
    }
    private static void SkipElement(sprᢩ reader, mm paragraph) {
    }
}

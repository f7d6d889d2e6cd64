/*
 * Turns list-level definitions into text fragments that are appended to ContentBuffer or
 * RtfBuilder objects. Each level yields a character format, a numbering template, or a position
 * list taken from the number template, and the override table is written through TableBuffer. The
 * builders share this.separator and the string helper BookmarkStart.b. BuildListFormat and
 * BuildListLevelFormat first pick the level to use, preferring an override level when the
 * paragraph's list names one. BuildLevelText and BuildNumberedText depend on BuildNumberTemplate
 * and MeasureTextLength agreeing on which parts of the template count toward its length.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using WelriTec.Documents;
using WelriTec.Formatting;

internal partial class RtfExporter2 : RtfWriterBase, IDisposable
{

    #region Methods

    /// <summary>
    /// Builds the bullet or number text for one level. A non-bullet level, or a bullet level with
    /// no character, takes the numbering path, which writes the template after its measured length.
    /// </summary>
    private RtfExporter2.ContentBuffer BuildBulletFormat(WelriTec.Documents.ListLevel A_0)
    {
        string text = "";
        byte c = 0;
        string text2 = "";
        RtfExporter2.ContentBuffer cf = new RtfExporter2.ContentBuffer();
        cf.AddText(WelriTec.BookmarkStart.b("n\0\"", 0) + this.separator + WelriTec.BookmarkStart.b("n\0\"", 0));
        if (A_0.PatternType != ListPatternType.Bullet || string.IsNullOrEmpty(A_0.BulletCharacter))
        {
            string text3 = this.BuildNumberTemplate(A_0);
            int num2 = this.MeasureTextLength(text3);
            // For example, a measured length of 5 is formatted with the helper's format string and
            // written just before the template.
            cf.AddText(this.separator + WelriTec.BookmarkStart.b("n\0\"", 0) + num2.ToString(WelriTec.BookmarkStart.b("n\0\"", 0)) + text3);
        }
        else
        {
            cf.AddText(this.separator + WelriTec.BookmarkStart.b("n\0\"", 0));
            text = A_0.BulletCharacter;
            // TryReplacePlaceholder may rewrite the bullet text in place. When it succeeds, only
            // the rewritten text is emitted and the font and letter checks below are skipped.
            if (this.TryReplacePlaceholder(ref text))
            {
                cf.AddText(text);
            }
            else
            {
                c = (byte)A_0.BulletCharacter[0];
                text2 = A_0.CharacterFormat.FontName.ToLower(CultureInfo.InvariantCulture);
                // True only for the ASCII ranges A–Z (65–90) and a–z (97–122).
                bool isLetter = (c > 64 && c < 91) || (c > 96 && c < 123);
                // The font name is lower-cased with the invariant culture so the comparison does
                // not depend on the current locale. A letter bullet in any font other than the
                // matched ones is written as the plain character.
                if (!String.Equals(text2, WelriTec.BookmarkStart.b("n\0\"", 0)) && !text2.StartsWith(WelriTec.BookmarkStart.b("n\0\"", 0)) && isLetter)
                {
                    cf.AddText(A_0.BulletCharacter[0].ToString());
                }
                else
                {
                    // Every other case is written as a number computed as 4096 minus the byte. For
                    // the 183 above this gives 3913.
                    cf.AddText(this.separator + WelriTec.BookmarkStart.b("n\0\"", 0) + (4096 - (int)c).ToString() + WelriTec.BookmarkStart.b("n\0\"", 0));
                }
            }
        }
        // Closes the fragment that was opened on the first AddText, on every branch.
        cf.AddText(WelriTec.BookmarkStart.b("n\0\"", 0));
        return cf;
    }

    /// <summary>
    /// Same bullet decision as BuildBulletFormat, but the text comes from A_1 rather than the
    /// level's own BulletCharacter. The paragraph and run properties are written first.
    /// </summary>
    private RtfExporter2.ContentBuffer BuildLevelFormat(WelriTec.Documents.ListLevel A_0, string A_1)
    {
        RtfExporter2.ContentBuffer cf = new RtfExporter2.ContentBuffer();
        cf.AddText(WelriTec.BookmarkStart.b("n\0\"", 16) + this.separator + WelriTec.BookmarkStart.b("n\0\"", 16));
        // Passes null as the second argument to BuildParagraphCss, so only the level's own
        // paragraph format is used.
        cf.Add2(BuildParagraphCss(A_0.ParagraphFormat, null));
        cf.Add2(BuildRunProperties(A_0.CharacterFormat));
        cf.AddText(WelriTec.BookmarkStart.b("n\0\"", 16));
        // Non-bullet levels and empty text are emitted unchanged. A null A_1 reaches AddText as it
        // is.
        if (A_0.PatternType != ListPatternType.Bullet || string.IsNullOrEmpty(A_1))
        {
            cf.AddText(A_1);
        }
        else
        {
            string text = A_1;
            if (this.TryReplacePlaceholder(ref text))
            {
                cf.AddText(text);
            }
            else
            {
                // Only the first character of A_1 is examined, and it is truncated to its low byte
                // as in BuildBulletFormat.
                byte b = (byte)A_1[0];
                string text2 = A_0.CharacterFormat.FontName.ToLower(CultureInfo.InvariantCulture);
                bool isLetter = (b > 64 && b < 91) || (b > 96 && b < 123);
                if (!String.Equals(text2, WelriTec.BookmarkStart.b("n\0\"", 16)) && !text2.StartsWith(WelriTec.BookmarkStart.b("n\0\"", 16)) && isLetter)
                {
                    cf.AddText(A_1);
                }
                else
                {
                    // The number is 4096 minus the byte. For example, a byte of 110 gives 3986.
                    cf.AddText(string.Concat(new string[]
                    {
                        WelriTec.BookmarkStart.b("n\0\"", 16),
                        this.separator,
                        WelriTec.BookmarkStart.b("n\0\"", 16),
                        this.separator,
                        WelriTec.BookmarkStart.b("n\0\"", 16),
                        (4096 - (int)b).ToString(),
                        WelriTec.BookmarkStart.b("n\0\"", 16)
                    }));
                }
            }
        }
        cf.AddText(this.separator + WelriTec.BookmarkStart.b("n\0\"", 16));
        return cf;
    }

    /// <summary>
    /// Produces a list of positions in the trimmed number template. Bullet levels and empty
    /// templates get only the opening and closing text.
    /// </summary>
    private RtfExporter2.RtfBuilder BuildNumberedText(WelriTec.Documents.ListLevel A_0)
    {
        RtfExporter2.RtfBuilder cg = new RtfExporter2.RtfBuilder();
        string text = this.BuildNumberTemplate(A_0);
        cg.AppendText(WelriTec.BookmarkStart.b("n\0\"", 13) + this.separator + WelriTec.BookmarkStart.b("n\0\"", 13));
        if (A_0.PatternType != ListPatternType.Bullet && text != string.Empty)
        {
            text = text.Trim();
            int num = this.MeasureTextLength(text);
            if (string.IsNullOrEmpty(A_0.NumberPrefix))
            {
                // With no prefix, positions run 1, 3, 5 and so on up to the measured length. A
                // length of 5 yields 1, 3 and 5, and a length of 0 yields none.
                int num2 = 1;
                while (num2 <= num)
                {
                    cg.AppendText(this.separator + WelriTec.BookmarkStart.b("n\0\"", 13) + num2.ToString(WelriTec.BookmarkStart.b("n\0\"", 13)));
                    num2 += 2;
                }
            }
            else
            {
                // With a prefix, the template is split on a helper string, and each position is 1
                // plus the running length of the pieces before the next split point. Piece lengths
                // 2, 3 and 4 give 3 and 6, and the last piece is never added.
                string[] array = text.Split(new string[]
                {
                    WelriTec.BookmarkStart.b("n\0\"", 13)
                }, StringSplitOptions.None);
                int num3 = 1;
                int num4 = 0;
                int num5 = array.Length;
                while (num4 < num5 - 1)
                {
                    int length = array[num4].Length;
                    num3 += length;
                    cg.AppendText(this.separator + WelriTec.BookmarkStart.b("n\0\"", 13) + num3.ToString(WelriTec.BookmarkStart.b("n\0\"", 13)));
                    num4++;
                }
            }
        }
        cg.AppendText(WelriTec.BookmarkStart.b("n\0\"", 13));
        return cg;
    }

    /// <summary>
    /// Counts characters after removing every occurrence of the separator followed by the helper
    /// string. Those pairs therefore add nothing to the lengths used by the number and bullet
    /// builders.
    /// </summary>
    private int MeasureTextLength(string A_0)
    {
        A_0 = A_0.Replace(this.separator + WelriTec.BookmarkStart.b("n\0\"", 0), string.Empty);
        return A_0.Length;
    }

    /// <summary>
    /// The template is the escaped prefix, then the separator and a helper string, then the level
    /// number, then the suffix. A null prefix is not escaped and, like a null suffix, is treated as
    /// an empty string by string.Concat.
    /// </summary>
    private string BuildNumberTemplate(WelriTec.Documents.ListLevel A_0)
    {
        string text = A_0.NumberPrefix;
        if (!string.IsNullOrEmpty(text))
        {
            text = this.EscapeText(A_0.NumberPrefix);
        }
        return string.Concat(
                        new object[]
                        {
                        text,
                        this.separator,
                        WelriTec.BookmarkStart.b("n\0\"", 6),
                        A_0.LevelNumber,
                        A_0.NumberSufix
                        });
    }

    /// <summary>
    /// Maps each pattern type to a separator-delimited code. Values outside the listed cases fall
    /// back to the default code.
    /// </summary>
    private string GetPatternCode(ListPatternType A_0)
    {
        switch (A_0)
        {
            case ListPatternType.Arabic:
                return this.separator + WelriTec.BookmarkStart.b("n\0\"", 13) + this.separator + WelriTec.BookmarkStart.b("n\0\"", 13);
            case ListPatternType.UpRoman:
                return this.separator + WelriTec.BookmarkStart.b("n\0\"", 13) + this.separator + WelriTec.BookmarkStart.b("n\0\"", 13);
            case ListPatternType.LowRoman:
                return this.separator + WelriTec.BookmarkStart.b("n\0\"", 13) + this.separator + WelriTec.BookmarkStart.b("n\0\"", 13);
            case ListPatternType.UpLetter:
                return this.separator + WelriTec.BookmarkStart.b("n\0\"", 13) + this.separator + WelriTec.BookmarkStart.b("n\0\"", 13);
            case ListPatternType.LowLetter:
                return this.separator + WelriTec.BookmarkStart.b("n\0\"", 13) + this.separator + WelriTec.BookmarkStart.b("n\0\"", 13);
            case ListPatternType.Ordinal:
                return this.separator + WelriTec.BookmarkStart.b("n\0\"", 13) + this.separator + WelriTec.BookmarkStart.b("n\0\"", 13);
            case ListPatternType.CardinalText:
                return this.separator + WelriTec.BookmarkStart.b("n\0\"", 13) + this.separator + WelriTec.BookmarkStart.b("n\0\"", 13);
            case ListPatternType.OrdinalText:
                return this.separator + WelriTec.BookmarkStart.b("n\0\"", 13) + this.separator + WelriTec.BookmarkStart.b("n\0\"", 13);
            case ListPatternType.LeadingZero:
                return this.separator + WelriTec.BookmarkStart.b("n\0\"", 13) + this.separator + WelriTec.BookmarkStart.b("n\0\"", 13);
            case ListPatternType.Bullet:
                return this.separator + WelriTec.BookmarkStart.b("n\0\"", 13) + this.separator + WelriTec.BookmarkStart.b("n\0\"", 13);
            default:
                return this.separator + WelriTec.BookmarkStart.b("n\0\"", 13) + this.separator + WelriTec.BookmarkStart.b("n\0\"", 13);
        }
    }

    /// <summary>
    /// Writes the override table. Each key from BookmarkNames produces one entry recording key − 1
    /// and the key itself, so key 3 writes 2 and 3.
    /// </summary>
    private void WriteListOverrides()
    {
        RtfExporter2.ContentBuffer cf = this.TableBuffer();
        cf.AddText(WelriTec.BookmarkStart.b("n\0\"", 4) + this.separator + WelriTec.BookmarkStart.b("n\0\"", 4) + this.separator + WelriTec.BookmarkStart.b("n\0\"", 4));
        foreach (int current in this.BookmarkNames().Keys)
        {
            this.TableBuffer().AddText(Environment.NewLine);
            this.TableBuffer().AddText(WelriTec.BookmarkStart.b("n\0\"", 4) + this.separator + WelriTec.BookmarkStart.b("n\0\"", 4));
            this.TableBuffer().AddText(this.separator + WelriTec.BookmarkStart.b("n\0\"", 4) + (current - 1).ToString());
            string text = this.BookmarkNames()[current];
            // An empty or null name writes a short placeholder entry and skips the override
            // lookup.
            if (!string.IsNullOrEmpty(text))
            {
                // The name is looked up in the document's override list. The number of its mzj()
                // levels is written before the levels themselves.
                ListOverrideItem overrideItem = this.document.ListOverrides.afef(text);
                this.TableBuffer().AddText(this.separator + WelriTec.BookmarkStart.b("n\0\"", 4) + overrideItem.mzj().Count);
                foreach (OverrideLevelFormat current2 in overrideItem.mzj())
                {
                    this.TableBuffer().AddText(WelriTec.BookmarkStart.b("n\0\"", 4) + this.separator + WelriTec.BookmarkStart.b("n\0\"", 4));
                    // Each override level can carry a full level format, a start value, both, or
                    // neither. Each part is emitted only when its flag is set.
                    if (current2.OverrideFormatting)
                    {
                        this.TableBuffer().AddText(this.separator + WelriTec.BookmarkStart.b("n\0\"", 4));
                        this.TableBuffer().AddRange(FormatListLevel(current2.OverrideListLevel));
                    }
                    if (current2.OverrideStartAtValue)
                    {
                        this.TableBuffer().AddText(this.separator + WelriTec.BookmarkStart.b("n\0\"", 4));
                        this.TableBuffer().AddText(current2.StartAt.ToString());
                    }
                    this.TableBuffer().AddText(WelriTec.BookmarkStart.b("n\0\"", 4));
                }
            }
            else
            {
                this.TableBuffer().AddText(this.separator + WelriTec.BookmarkStart.b("n\0\"", 4));
            }
            this.TableBuffer().AddText(this.separator + WelriTec.BookmarkStart.b("n\0\"", 4) + current.ToString());
            this.TableBuffer().AddText(WelriTec.BookmarkStart.b("n\0\"", 4));
        }
        this.TableBuffer().AddText(WelriTec.BookmarkStart.b("n\0\"", 4));
        this.TableBuffer().AddText(Environment.NewLine);
    }

    /// <summary>
    /// Returns an empty buffer when there is no list or no label text. Otherwise it resolves the
    /// level and delegates to BuildLevelFormat.
    /// </summary>
    private RtfExporter2.ContentBuffer BuildListFormat(WelriTec.Formatting.ListFormat A_0, string A_1)
    {
        if (A_0.ListType == ListType.NoList || String.IsNullOrEmpty(A_1))
        {
            RtfExporter2.ContentBuffer cf = new RtfExporter2.ContentBuffer();
            cf.AddText(String.Empty);
            return cf;
        }
        WelriTec.Documents.ListLevel level = A_0.CurrentListLevel;
        // The current level is replaced only when the named override exists, aafd accepts the
        // level number, and that override level has OverrideFormatting set.
        if (!String.IsNullOrEmpty(A_0.LFOStyleName))
        {
            int num = A_0.ListLevelNumber;
            ListOverrideItem overrideItem = this.document.ListOverrides.afef(A_0.LFOStyleName);
            if (overrideItem != null && overrideItem.mzj().aafd(num) && overrideItem.mzj().aafb(num).OverrideFormatting)
            {
                level = overrideItem.mzj().aafb(num).OverrideListLevel;
            }
        }
        return BuildLevelFormat(level, A_1);
    }

    /// <summary>
    /// Emits the level's paragraph and run properties followed by its level text. An override level
    /// replaces the current level whenever an override with the LFO style name is found.
    /// </summary>
    private RtfExporter2.ContentBuffer BuildListLevelFormat(WelriTec.Formatting.ListFormat A_0)
    {
        RtfExporter2.ContentBuffer cf = new RtfExporter2.ContentBuffer();
        if (A_0.ListType == ListType.NoList)
        {
            cf.AddText(string.Empty);
            return cf;
        }
        WelriTec.Documents.ListLevel level = A_0.CurrentListLevel;
        if (!String.IsNullOrEmpty(A_0.LFOStyleName))
        {
            ListOverrideItem overrideItem = this.document.ListOverrides.afef(A_0.LFOStyleName);
            if (overrideItem != null)
            {
                level = overrideItem.mzj().aafb(A_0.ListLevelNumber).OverrideListLevel;
            }
        }
        // This block of text is built with a different helper string than the other builders in
        // this file.
        cf.AddText(WelriTec.BookmarkStart.b("^", 8) + this.separator + WelriTec.BookmarkStart.b("^", 8));
        cf.Add2(BuildParagraphCss(level.ParagraphFormat, null));
        cf.Add2(BuildRunProperties(level.CharacterFormat));
        cf.AddText(WelriTec.BookmarkStart.b("^", 8));
        cf.AddText(BuildLevelText(level, A_0));
        cf.AddText(this.separator + WelriTec.BookmarkStart.b("^", 8));
        cf.AddText(Environment.NewLine);
        return cf;
    }

    /// <summary>
    /// Returns the text for one level, or an empty string when both arguments are null.
    /// </summary>
    private string BuildLevelText(WelriTec.Documents.ListLevel A_0, WelriTec.Formatting.ListFormat A_1)
    {
        if (A_0 == null && A_1 == null)
        {
            return string.Empty;
        }
        // A bullet's first character is truncated to a byte and formatted with the helper's format
        // string.
        if (A_0.PatternType == ListPatternType.Bullet && !string.IsNullOrEmpty(A_0.BulletCharacter))
        {
            byte b = (byte)A_0.BulletCharacter[0];
            return this.separator + WelriTec.BookmarkStart.b("n\0\"", 6) + b.ToString(WelriTec.BookmarkStart.b("n\0\"", 6));
        }
        // Letter patterns get their text from BuildListLabel for the list format rather than from
        // the prefix and suffix.
        if (A_0.PatternType == ListPatternType.LowLetter || A_0.PatternType == ListPatternType.UpLetter)
        {
            return this.BuildListLabel(A_1).ToString();
        }
        // Only Arabic levels whose prefix has no placeholder reach the prefix, number and suffix
        // text. Every other pattern returns an empty string.
        if (A_0.PatternType != ListPatternType.Arabic || HasPlaceholder(A_0.NumberPrefix))
        {
            return string.Empty;
        }
        // NextListNumber is called once per use. For example, a prefix "(" with suffix ")" and a
        // number of 4 gives "(4)".
        return string.Concat(A_0.NumberPrefix, this.NextListNumber(A_1), A_0.NumberSufix);
    }

    #endregion
}

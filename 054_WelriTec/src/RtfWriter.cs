/*
 * Converts paragraph and section formatting into RTF control words for the partial RtfWriter.
 * BuildParagraphProperties collects a paragraph's style reference, indents, division link, table
 * marker, spacing, keep and break flags, shading, alignment, tabs and paragraph-mark character
 * format into one RtfGroup. It hands spacing to BuildParagraphSpacing, which in turn uses
 * FormatSpacingValue, FormatAutoSpacing and BuildLineSpacing. WriteSectionProperties builds a
 * section group with BuildPageSetup and sends it to the builder returned by method_8, followed by
 * the BuildCompatibilityControls group and a closing constant. Lengths held in points are
 * multiplied by 20 into twips, and most are rounded; paragraph formatting also appends to the
 * shared divisions list and reads the shared fieldNestingDepth.
 */
using System;
using WelriTec;
using WelriTec.Documents;
using WelriTec.Formatting;

internal partial class RtfWriter : RtfWriterBase, IDisposable
{
    /// <summary>
    /// Export paragraph format.
    /// </summary>
    /// <param name="paragraphFormat">Format of paragraph to export.</param>
    /// <param name="paragraph">Paragraph to export format for. Used to get a character format to apply to paragraph mark.</param>
    private RtfGroup BuildParagraphProperties(WelriTec.Formatting.ParagraphFormat paragraphFormat, Paragraph paragraph)
    {
        RtfGroup result = new RtfGroup();
        // With no format, the group gets only an empty string and none of the words below, so the
        // property reads that follow never see a null format.
        if (paragraphFormat == null)
        {
            result.method_3(string.Empty);
            return result;
        }

        // The style is looked up by name in the table returned by method_15, and an empty name
        // falls back to "Normal". When the name is missing, method_63 is called and the table is
        // checked again; if it still cannot be resolved, paraStyleName stays empty and an empty
        // string is written in its place.
        string paraStyleName = string.Empty;
        string paraStyle = string.Empty;
        if (paragraph != null)
        {
            paraStyle = paragraph.StyleName;
            if (string.IsNullOrEmpty(paraStyle))
                paraStyle = "Normal";
            if (!method_15().ContainsKey(paraStyle))
                method_63(paraStyle);
            if (method_15().ContainsKey(paraStyle))
                paraStyleName = method_15()[paraStyle];
        }

        // styleFormat uses the raw StyleName without the "Normal" fallback, so a paragraph with no
        // style name never gets contextualspace from its style at the end of this method. It is
        // set only when the named style exists and is a ParagraphStyle with a non-null
        // ParagraphFormat.
        ParagraphFormat styleFormat = null;
        if (paragraph != null && !string.IsNullOrEmpty(paragraph.StyleName))
        {
            Style paraStyleObject = document.Styles.FindByName(paragraph.StyleName);
            if (paraStyleObject != null && paraStyleObject is ParagraphStyle && (paraStyleObject as ParagraphStyle).ParagraphFormat != null)
                styleFormat = (paraStyleObject as ParagraphStyle).ParagraphFormat;
        }

        // List formatting is read only for a real paragraph. For a null paragraph, such as a style
        // format, every indent below comes from paragraphFormat itself.
        ListFormat listFormat = paragraph != null ? paragraph.GetListFormatForApplyStyle() : null;

        // pard, plain and lang1033 are written only for a real paragraph, so a style format adds
        // its properties without resetting the current paragraph or character state.
        if (paragraph != null)
            result.method_3(ControlWordPrefix + "pard");

        if (paragraph != null)
        {
            //Reset character formatting and set language for paragraph mark.
            result.method_3(ControlWordPrefix + "plain");
            result.method_3(ControlWordPrefix + "lang1033");
        }

        if (paragraphFormat.IsBidi)
            result.method_3(ControlWordPrefix + "rtlpar");

        if (paragraphFormat.IsWidowControl)
            result.method_3(ControlWordPrefix + "widctlpar");

        // paraStyleName is written even when it is empty, and it always comes after the bidi and
        // widow-control words.
        result.method_3(paraStyleName);

        //first line indent
        int firstLineIndent = int.MaxValue;
        // The fi word is written first and its value follows. When the format has no value under
        // key 1170 and the paragraph is in a list, the current list level's indent is used
        // instead. Points become twips, so a first-line indent of -18 points gives -360.
        result.method_3(ControlWordPrefix + "fi");
        if (!paragraphFormat.HasValue(1170) && listFormat != null && listFormat.ListType != ListType.NoList)
        {
            firstLineIndent = (int)Math.Round(listFormat.CurrentListLevel.ParagraphFormat.FirstLineIndent * 20f);
        }
        else
        {
            firstLineIndent = (int)Math.Round(paragraphFormat.FirstLineIndent * 20f);
        }

        if (firstLineIndent != int.MaxValue)
            result.method_4(firstLineIndent);

        int leftIndent = int.MaxValue;
        // For a right-to-left paragraph the sides swap: the left indent is written under ri here
        // and the right indent under li below. The list fallback here tests HasKey(1160), while
        // the first-line and right indents test HasValue.
        result.method_3(ControlWordPrefix + (paragraphFormat.IsBidi ? "ri" : "li"));
        if (!paragraphFormat.HasKey(1160) && listFormat != null && listFormat.ListType != ListType.NoList)
        {
            leftIndent = (int)Math.Round(listFormat.CurrentListLevel.ParagraphFormat.LeftIndent * 20f);
        }
        else
        {
            leftIndent = (int)Math.Round(paragraphFormat.LeftIndent * 20f);
        }

        if (leftIndent != int.MaxValue)
            result.method_4(leftIndent);

        // The right indent follows the same rule under key 1150, so 36 points becomes 720 twips.
        int rightIndent = int.MaxValue;
        result.method_3(ControlWordPrefix + (paragraphFormat.IsBidi ? "li" : "ri"));
        if (!paragraphFormat.HasValue(1150) && listFormat != null && listFormat.ListType != ListType.NoList)
        {
            rightIndent = (int)Math.Round(listFormat.CurrentListLevel.ParagraphFormat.RightIndent * 20f);
        }
        else
        {
            rightIndent = (int)Math.Round(paragraphFormat.RightIndent * 20f);
        }

        if (rightIndent != int.MaxValue)
            result.method_4(rightIndent);

        // A format with a value under key 1461 is linked to the division that
        // WebSettings.method_26 returns for DivId, if there is one.
        if (paragraphFormat.HasValue(1461))
        {
            HtmlDivision divObject = document.WebSettings.method_26(paragraphFormat.DivId);
            if (divObject != null)
            {
                // The ipgp number is one more than the count of divisions already recorded, so
                // with two in the list it writes ipgp3. Each match is appended again, so a
                // division used by several paragraphs gets a new number each time.
                result.method_3(ControlWordPrefix + "ipgp" + (divisions.Count + 1).ToString());
                // A null paragraph, such as for a style format, is treated as not being
                // inside a table cell when the format carries a division id.
                divObject.method_12(paragraph != null && paragraph.IsInCell);
                divisions.Add(divObject);
            }
        }

        result.method_6(method_65(paragraphFormat));

        // inTable also decides, in BuildParagraphSpacing, whether the document's default spacing
        // may stand in for spacing the paragraph lacks.
        bool inTable = paragraph != null && paragraph.IsInCell;
        if (inTable)
            result.method_3(ControlWordPrefix + "intbl");

        result.method_6(method_55(paragraphFormat));
        result.method_6(BuildParagraphSpacing(paragraphFormat, inTable));

        // Each keep and break word needs both an entry reported by method_72 under its key and a
        // true property. An explicit false adds nothing.
        if (paragraphFormat.method_72(1040) && paragraphFormat.KeepLines)
            result.method_3(ControlWordPrefix + "keep");

        if (paragraphFormat.method_72(1050) && paragraphFormat.KeepFollow)
            result.method_3(ControlWordPrefix + "keepn");

        if (paragraphFormat.method_72(1060) && paragraphFormat.PageBreakBefore)
            result.method_3(ControlWordPrefix + "pagebb");

        // Only outline levels from Level1 through Level9 are written, as the byte value of the
        // enum member; any other level is skipped.
        if (paragraphFormat.method_72(1280) && paragraphFormat.OutlineLevel >= OutlineLevel.Level1 && paragraphFormat.OutlineLevel <= OutlineLevel.Level9)
        {
            result.method_3(ControlWordPrefix + "outlinelevel");
            result.method_4((byte)paragraphFormat.OutlineLevel);
        }

        // Shading is written only when method_73 returns true. Empty colours are left out, and the
        // texture word from GetShadingControl may be an empty string.
        if (paragraphFormat.method_73())
        {
            if (!paragraphFormat.BackColor.IsEmpty)
                result.method_3(method_179(paragraphFormat.BackColor, ControlWordPrefix + "cbpat"));

            if (!paragraphFormat.ForeColor.IsEmpty)
                result.method_3(method_179(paragraphFormat.ForeColor, ControlWordPrefix + "cfpat"));

            result.method_3(GetShadingControl(paragraphFormat.TextureStyle));
        }

        // Left and right alignment swap for right-to-left paragraphs, as the indents do. Any
        // alignment not listed falls through to qd.
        if (paragraphFormat.HorizontalAlignment == HorizontalAlignment.Left)
            result.method_3(ControlWordPrefix + (paragraphFormat.IsBidi ? "qr" : "ql"));
        else if (paragraphFormat.HorizontalAlignment == HorizontalAlignment.Right)
            result.method_3(ControlWordPrefix + (paragraphFormat.IsBidi ? "ql" : "qr"));
        else if (paragraphFormat.HorizontalAlignment == HorizontalAlignment.Center)
            result.method_3(ControlWordPrefix + "qc");
        else if (paragraphFormat.HorizontalAlignment == HorizontalAlignment.Justify)
            result.method_3(ControlWordPrefix + "qj");
        else
            result.method_3(ControlWordPrefix + "qd");

        result.method_2(method_66(paragraph, paragraphFormat));

        result.method_2(method_54(paragraphFormat.TabsEx));

        // The paragraph mark takes its character format from the paragraph's ParaStyle when there
        // is one, and otherwise from the document default. When neither exists, nothing is added
        // here.
        if (paragraph != null && paragraph.ParaStyle != null)
        {
            CharacterFormat charFormat = paragraph.ParaStyle.CharacterFormat;
            result.method_2(method_39(charFormat));
        }
        else if (document.DefCharFormat != null)
        {
            result.method_2(method_39(document.DefCharFormat));
        }

        if (styleFormat != null && styleFormat.IsContextualSpacing)
            result.method_3(ControlWordPrefix + "contextualspace");

        // itap with the depth appears only for a real paragraph whose fieldNestingDepth is 2 or
        // more; for example, depth 3 writes itap3, while depth 0 or 1 writes nothing.
        if (paragraph != null && fieldNestingDepth > 1)
            result.method_3(ControlWordPrefix + "itap" + fieldNestingDepth.ToString());
        // RtfConstants.string_4 is always the last item added to the group.
        result.method_3(RtfConstants.string_4);

        return result;
    }
    /// <summary>
    /// Contextual spacing replaces every other spacing word: when IsContextualSpacing is true, only
    /// contextualspace is written, with no before, after, auto or line spacing. Otherwise a value
    /// comes from the paragraph when method_72 reports its key. If not, it comes from the
    /// document's default paragraph format, but only when that format has the key and the paragraph
    /// is not in a table.
    /// </summary>
    private RtfGroup BuildParagraphSpacing(ParagraphFormat paragraphFormat, bool inTable)
    {
        RtfGroup result = new RtfGroup();

        if (paragraphFormat.IsContextualSpacing)
            result.method_3(ControlWordPrefix + "contextualspace");
        else
        {
            if (paragraphFormat.method_72(1200))
            {
                // For example, a BeforeSpacing of 6 points writes sb followed by 120.
                result.method_3(FormatSpacingValue(ControlWordPrefix + "sb", paragraphFormat.BeforeSpacing));
            }
            else if (document.DefParaFormat != null && document.DefParaFormat.HasValue(1200) && !inTable)
            {
                result.method_3(FormatSpacingValue(ControlWordPrefix + "sb", document.DefParaFormat.BeforeSpacing));
            }

            if (paragraphFormat.method_72(1220))
            {
                result.method_3(FormatSpacingValue(ControlWordPrefix + "sa", paragraphFormat.AfterSpacing));
            }
            else if (document.DefParaFormat != null && document.DefParaFormat.HasValue(1220) && !inTable)
            {
                result.method_3(FormatSpacingValue(ControlWordPrefix + "sa", document.DefParaFormat.AfterSpacing));
            }

            // The auto-spacing flags have no document-default fallback; when the key is absent
            // nothing is written.
            if (paragraphFormat.method_72(1210))
            {
                result.method_3(FormatAutoSpacing(ControlWordPrefix + "sbauto", paragraphFormat.BeforeAutoSpacing));
            }
            if (paragraphFormat.method_72(1230))
            {
                result.method_3(FormatAutoSpacing(ControlWordPrefix + "saauto", paragraphFormat.AfterAutoSpacing));
            }

            if (paragraphFormat.method_72(1650))
            {
                result.method_2(BuildLineSpacing(paragraphFormat));
            }
            else if (document.DefParaFormat != null && document.DefParaFormat.HasValue(1650) && !inTable)
            {
                result.method_2(BuildLineSpacing(document.DefParaFormat));
            }

        }

        return result;
    }
    /// <summary>
    /// Converts points to whole twips with Math.Round's default rounding, so 12.5 points gives 250
    /// and 0.7 points gives 14.
    /// </summary>
    private string FormatSpacingValue(string controlWord, float points)
    {
        int num = (int)Math.Round(points * 20f);
        return controlWord + num.ToString();
    }
    /// <summary>
    /// Writes 1 for true and 0 for false, so a stored false still produces an explicit 0 rather
    /// than being left out.
    /// </summary>
    private string FormatAutoSpacing(string controlWord, bool isAuto)
    {
        if (isAuto)
            return controlWord + 1.ToString();

        return controlWord + 0.ToString();
    }
    /// <summary>
    /// The value is the absolute twip count, and Exactly is marked by a minus sign placed between
    /// sl and the number. For example, 12 points Exactly gives sl, -, 240 and then slmult0. AtLeast
    /// gets slmult0 without the sign, Multiple gets slmult1, and any other rule adds no slmult
    /// word. A negative LineSpacing loses its sign through Math.Abs.
    /// </summary>
    private RtfBuilder BuildLineSpacing(ParagraphFormat paragraphFormat)
    {
        RtfBuilder result = new RtfBuilder();

        result.method_1(ControlWordPrefix + "sl");
        int num2 = (int)Math.Abs(Math.Round(paragraphFormat.LineSpacing * 20f));
        if (paragraphFormat.LineSpacingRule == LineSpacingRule.Exactly)
            result.method_1("-");

        result.method_4(num2);
        LineSpacingRule lineSpacingRule = paragraphFormat.LineSpacingRule;
        if (lineSpacingRule == LineSpacingRule.AtLeast || lineSpacingRule == LineSpacingRule.Exactly)
            result.method_1(ControlWordPrefix + "slmult0");
        else if (lineSpacingRule == LineSpacingRule.Multiple)
            result.method_1(ControlWordPrefix + "slmult1");

        return result;
    }
    /// <summary>
    /// Percentage textures map to shading with the percentage times 100, so 12.5 percent becomes
    /// shading1250. Dark patterns map to bgdk words and the lighter patterns to bg words. Any
    /// texture not listed returns an empty string rather than throwing.
    /// </summary>
    private string GetShadingControl(TextureStyle textureStyle)
    {
        switch (textureStyle)
        {
            case TextureStyle.Texture5Percent:
                return ControlWordPrefix + "shading500";
            case TextureStyle.Texture10Percent:
                return ControlWordPrefix + "shading1000";
            case TextureStyle.Texture20Percent:
                return ControlWordPrefix + "shading2000";
            case TextureStyle.Texture25Percent:
                return ControlWordPrefix + "shading2500";
            case TextureStyle.Texture30Percent:
                return ControlWordPrefix + "shading3000";
            case TextureStyle.Texture40Percent:
                return ControlWordPrefix + "shading4000";
            case TextureStyle.Texture50Percent:
                return ControlWordPrefix + "shading5000";
            case TextureStyle.Texture60Percent:
                return ControlWordPrefix + "shading6000";
            case TextureStyle.Texture70Percent:
                return ControlWordPrefix + "shading7000";
            case TextureStyle.Texture75Percent:
                return ControlWordPrefix + "shading7500";
            case TextureStyle.Texture80Percent:
                return ControlWordPrefix + "shading8000";
            case TextureStyle.Texture90Percent:
                return ControlWordPrefix + "shading9000";
            case TextureStyle.TextureDarkHorizontal:
                return ControlWordPrefix + "bgdkhoriz";
            case TextureStyle.TextureDarkVertical:
                return ControlWordPrefix + "bgdkvert";
            case TextureStyle.TextureDarkDiagonalDown:
                return ControlWordPrefix + "bgdkbdiag";
            case TextureStyle.TextureDarkDiagonalUp:
                return ControlWordPrefix + "bgdkfdiag";
            case TextureStyle.TextureDarkCross:
                return ControlWordPrefix + "bgdkcross";
            case TextureStyle.TextureDarkDiagonalCross:
                return ControlWordPrefix + "bgdkdcross";
            case TextureStyle.TextureHorizontal:
                return ControlWordPrefix + "bghoriz";
            case TextureStyle.TextureVertical:
                return ControlWordPrefix + "bgvert";
            case TextureStyle.TextureDiagonalDown:
                return ControlWordPrefix + "bgbdiag";
            case TextureStyle.TextureDiagonalUp:
                return ControlWordPrefix + "bgfdiag";
            case TextureStyle.TextureCross:
                return ControlWordPrefix + "bgcross";
            case TextureStyle.TextureDiagonalCross:
                return ControlWordPrefix + "bgdcross";
            case TextureStyle.Texture2Pt5Percent:
                return ControlWordPrefix + "shading250";
            case TextureStyle.Texture7Pt5Percent:
                return ControlWordPrefix + "shading750";
            case TextureStyle.Texture12Pt5Percent:
                return ControlWordPrefix + "shading1250";
            case TextureStyle.Texture15Percent:
                return ControlWordPrefix + "shading1500";
            case TextureStyle.Texture17Pt5Percent:
                return ControlWordPrefix + "shading1750";
            case TextureStyle.Texture27Pt5Percent:
                return ControlWordPrefix + "shading2750";
            case TextureStyle.Texture32Pt5Percent:
                return ControlWordPrefix + "shading3250";
            case TextureStyle.Texture35Percent:
                return ControlWordPrefix + "shading3500";
            case TextureStyle.Texture37Pt5Percent:
                return ControlWordPrefix + "shading3750";
            case TextureStyle.Texture42Pt5Percent:
                return ControlWordPrefix + "shading4250";
            case TextureStyle.Texture45Percent:
                return ControlWordPrefix + "shading4500";
            case TextureStyle.Texture47Pt5Percent:
                return ControlWordPrefix + "shading4750";
            case TextureStyle.Texture52Pt5Percent:
                return ControlWordPrefix + "shading5250";
            case TextureStyle.Texture55Percent:
                return ControlWordPrefix + "shading5500";
            case TextureStyle.Texture57Pt5Percent:
                return ControlWordPrefix + "shading5750";
            case TextureStyle.Texture62Pt5Percent:
                return ControlWordPrefix + "shading6250";
            case TextureStyle.Texture65Percent:
                return ControlWordPrefix + "shading6500";
            case TextureStyle.Texture67Pt5Percent:
                return ControlWordPrefix + "shading6750";
            case TextureStyle.Texture72Pt5Percent:
                return ControlWordPrefix + "shading7250";
            case TextureStyle.Texture77Pt5Percent:
                return ControlWordPrefix + "shading7750";
            case TextureStyle.Texture82Pt5Percent:
                return ControlWordPrefix + "shading8250";
            case TextureStyle.Texture85Percent:
                return ControlWordPrefix + "shading8500";
            case TextureStyle.Texture87Pt5Percent:
                return ControlWordPrefix + "shading8750";
            case TextureStyle.Texture92Pt5Percent:
                return ControlWordPrefix + "shading9250";
            case TextureStyle.Texture95Percent:
                return ControlWordPrefix + "shading9500";
            case TextureStyle.Texture97Pt5Percent:
                return ControlWordPrefix + "shading9750";
        }
        return string.Empty;
    }
    /// <summary>
    /// The section group, the compatibility group and RtfConstants.string_4 go to the builder from
    /// method_8 in that order. BuildPageSetup's output is appended into result before result itself
    /// is handed over, so page words sit inside the section group and ahead of the compatibility
    /// words.
    /// </summary>
    private void WriteSectionProperties(Section section)
    {
        RtfGroup result = new RtfGroup();
        result.method_3(ControlWordPrefix + "sectd");
        // Only these four break codes add a word; any other code leaves sectd without a break
        // word.
        switch (section.BreakCode)
        {
            case SectionBreakType.NoBreak:
                result.method_3(ControlWordPrefix + "sbknone");
                break;
            case SectionBreakType.NewColumn:
                result.method_3(ControlWordPrefix + "sbkcol");
                break;
            case SectionBreakType.EvenPage:
                result.method_3(ControlWordPrefix + "sbkeven");
                break;
            case SectionBreakType.Oddpage:
                result.method_3(ControlWordPrefix + "sbkodd");
                break;
        }

        if (section.PageSetup.Orientation == PageOrientation.Landscape)
            result.method_3(ControlWordPrefix + "lndscpsxn");

        // Each direction pairs a section-direction word with a text-flow word; other directions
        // write neither.
        if (section.TextDirection == TextDirection.TopToBottomRotated)
            result.method_3(ControlWordPrefix + "ltrsect" + ControlWordPrefix + "stextflow4");
        else if (section.TextDirection == TextDirection.RightToLeft)
            result.method_3(ControlWordPrefix + "rtlsect" + ControlWordPrefix + "stextflow1");

        // nofeaturethrottle1 is written for every section.
        result.method_3(ControlWordPrefix + "nofeaturethrottle1");

        // formshade and nojkernpunct are written when their settings flags are false, not when
        // they are true.
        if (!document.Settings.bool_42)
            result.method_3(ControlWordPrefix + "formshade");

        if (!document.Settings.bool_43)
            result.method_3(ControlWordPrefix + "nojkernpunct");

        result.method_6(BuildPageSetup(section.PageSetup));
        method_8().method_6(result);

        method_8().method_6(BuildCompatibilityControls(section));
        method_8().method_3(RtfConstants.string_4);
    }
    /// <summary>
    /// Each word depends on one flag read through Settings.method_10().method_0. Some words are
    /// written when their flag is set and others when it is clear, so the ! in each test decides
    /// which documents carry that word. The order of the checks fixes the order of the words in the
    /// group.
    /// </summary>
    private RtfGroup BuildCompatibilityControls(Section section)
    {
        RtfGroup result = new RtfGroup();

        if (section.Document.Settings.method_10().method_0(Step.const_0))
            result.method_3(ControlWordPrefix + "notabind");

        if (section.Document.Settings.method_10().method_0(Step.const_3))
            result.method_3(ControlWordPrefix + "wraptrsp");

        if (section.Document.Settings.method_10().method_0(Step.const_2))
            result.method_3(ControlWordPrefix + "prcolbl");

        if (section.Document.Settings.method_10().method_0(Step.const_1))
            result.method_3(ControlWordPrefix + "noextrasprl");

        if (section.Document.Settings.method_10().method_0(Step.const_4))
            result.method_3(ControlWordPrefix + "nocolbal");

        if (section.Document.Settings.method_10().method_0(Step.const_5))
            result.method_3(ControlWordPrefix + "cvmme");

        if (section.Document.Settings.method_10().method_0(Step.const_7))
            result.method_3(ControlWordPrefix + "sprstsp");

        if (section.Document.Settings.method_10().method_0(Step.const_6))
            result.method_3(ControlWordPrefix + "sprsspbf");

        if (section.Document.Settings.method_10().method_0(Step.const_8))
            result.method_3(ControlWordPrefix + "otblrul");

        if (section.Document.Settings.method_10().method_0(Step.const_11))
            result.method_3(ControlWordPrefix + "swpbdr");

        if (section.Document.Settings.method_10().method_0(Step.const_10))
            result.method_3(ControlWordPrefix + "brkfrm");

        // sprslnsp is written when either const_22 or const_17 is set. const_22 also drives
        // sprsbsp at the end, so that one flag can add two words.
        if (section.Document.Settings.method_10().method_0(Step.const_22) || section.Document.Settings.method_10().method_0(Step.const_17))
            result.method_3(ControlWordPrefix + "sprslnsp");

        if (section.Document.Settings.method_10().method_0(Step.const_24))
            result.method_3(ControlWordPrefix + "subfontbysize");

        if (section.Document.Settings.method_10().method_0(Step.const_23))
            result.method_3(ControlWordPrefix + "truncatefontheight");

        if (section.Document.Settings.method_10().method_0(Step.const_18))
            result.method_3(ControlWordPrefix + "bdbfhdr");

        // From here on many tests are negated; for example, dntblnsbdb is written only when
        // const_15 is clear.
        if (!section.Document.Settings.method_10().method_0(Step.const_15))
            result.method_3(ControlWordPrefix + "dntblnsbdb");

        if (section.Document.Settings.method_10().method_0(Step.const_30))
            result.method_3(ControlWordPrefix + "oldlinewrap");

        if (section.Document.Settings.method_10().method_0(Step.const_29))
            result.method_3(ControlWordPrefix + "wpjst");

        if (section.Document.Settings.method_10().method_0(Step.const_28))
            result.method_3(ControlWordPrefix + "wpsp");

        if (!section.Document.Settings.method_10().method_0(Step.const_31))
            result.method_3(ControlWordPrefix + "splytwnine");

        if (!section.Document.Settings.method_10().method_0(Step.const_32))
            result.method_3(ControlWordPrefix + "ftnlytwnine");

        if (!section.Document.Settings.method_10().method_0(Step.const_35))
            result.method_3(ControlWordPrefix + "useltbaln");

        if (!section.Document.Settings.method_10().method_0(Step.const_37))
            result.method_3(ControlWordPrefix + "alntblind");

        if (!section.Document.Settings.method_10().method_0(Step.const_38))
            result.method_3(ControlWordPrefix + "lytcalctblwd");

        if (!section.Document.Settings.method_10().method_0(Step.const_39))
            result.method_3(ControlWordPrefix + "lyttblrtgr");

        if (!section.Document.Settings.method_10().method_0(Step.const_40))
            result.method_3(ControlWordPrefix + "lnbrkrule");

        if (section.Document.Settings.method_10().method_0(Step.const_44))
            result.method_3(ControlWordPrefix + "ApplyBrkRules");

        if (!section.Document.Settings.method_10().method_0(Step.const_45))
            result.method_3(ControlWordPrefix + "wrppunct");

        if (!section.Document.Settings.method_10().method_0(Step.const_42))
            result.method_3(ControlWordPrefix + "snaptogridincell");

        if (!section.Document.Settings.method_10().method_0(Step.const_46))
            result.method_3(ControlWordPrefix + "asianbrkrule");

        if (!section.Document.Settings.method_10().method_0(Step.const_20))
            result.method_3(ControlWordPrefix + "nospaceforul");

        if (!section.Document.Settings.method_10().method_0(Step.const_14))
            result.method_3(ControlWordPrefix + "noultrlspc");

        if (section.Document.Settings.method_10().method_0(Step.const_21))
            result.method_3(ControlWordPrefix + "msmcap");

        if (!section.Document.Settings.method_10().method_0(Step.const_43))
            result.method_3(ControlWordPrefix + "allowfieldendsel");

        if (section.Document.Settings.method_10().method_0(Step.const_25))
            result.method_3(ControlWordPrefix + "lytprtmet");


        if (section.Document.Settings.method_10().method_0(Step.const_27))
            result.method_3(ControlWordPrefix + "lytexcttp");


        if (section.Document.Settings.method_10().method_0(Step.const_26))
            result.method_3(ControlWordPrefix + "bdrrlswsix");


        if (section.Document.Settings.method_10().method_0(Step.const_34))
            result.method_3(ControlWordPrefix + "nolnhtadjtbl");

        if (!section.Document.Settings.method_10().method_0(Step.const_61))
            result.method_3(ControlWordPrefix + "notvatxbx");


        if (!section.Document.Settings.method_10().method_0(Step.const_13))
            result.method_3(ControlWordPrefix + "expshrtn");

        if (!section.Document.Settings.method_10().method_0(Step.const_33))
            result.method_3(ControlWordPrefix + "htmautsp");

        if (section.Document.Settings.method_10().method_0(Step.const_16))
            result.method_3(ControlWordPrefix + "sprstsm");

        if (section.Document.Settings.method_10().method_0(Step.const_36))
            result.method_3(ControlWordPrefix + "oldas");

        if (section.Document.Settings.method_10().method_0(Step.const_9))
            result.method_3(ControlWordPrefix + "truncex");

        if (!section.Document.Settings.method_10().method_0(Step.const_59))
            result.method_3(ControlWordPrefix + "notcvasp");

        if (!section.Document.Settings.method_10().method_0(Step.const_60))
            result.method_3(ControlWordPrefix + "notbrkcnstfrctbl");

        if (!section.Document.Settings.method_10().method_0(Step.const_57))
            result.method_3(ControlWordPrefix + "hwelev");

        if (!section.Document.Settings.method_10().method_0(Step.const_50))
            result.method_3(ControlWordPrefix + "noindnmbrts");

        if (!section.Document.Settings.method_10().method_0(Step.const_41))
            result.method_3(ControlWordPrefix + "nobrkwrptbl");

        if (section.Document.Settings.method_10().method_0(Step.const_19))
            result.method_3(ControlWordPrefix + "nolead");

        if (!section.Document.Settings.method_10().method_0(Step.const_54))
            result.method_3(ControlWordPrefix + "noafcnsttbl");

        if (!section.Document.Settings.method_10().method_0(Step.const_53))
            result.method_3(ControlWordPrefix + "indrlsweleven");

        if (!section.Document.Settings.method_10().method_0(Step.const_49))
            result.method_3(ControlWordPrefix + "usenormstyforlist");

        if (!section.Document.Settings.method_10().method_0(Step.const_12))
            result.method_3(ControlWordPrefix + "noxlattoyen");

        if (!section.Document.Settings.method_10().method_0(Step.const_66))
            result.method_3(ControlWordPrefix + "doNotFlipMirrorIndents");

        if (!section.Document.Settings.method_10().method_0(Step.const_65))
            result.method_3(ControlWordPrefix + "enableOpenTypeFeatures");

        if (!section.Document.Settings.method_10().method_0(Step.const_47))
            result.method_3(ControlWordPrefix + "newtblstyruls");
        if (!section.Document.Settings.method_10().method_0(Step.const_51))
            result.method_3(ControlWordPrefix + "felnbrelev");
        if (!section.Document.Settings.method_10().method_0(Step.const_55))
            result.method_3(ControlWordPrefix + "afelev");
        if (!section.Document.Settings.method_10().method_0(Step.const_62))
            result.method_3(ControlWordPrefix + "krnprsnet");
        if (!section.Document.Settings.method_10().method_0(Step.const_63))
            result.method_3(ControlWordPrefix + "cachedcolbal");
        if (!section.Document.Settings.method_10().method_0(Step.const_56))
            result.method_3(ControlWordPrefix + "utinl");
        if (!section.Document.Settings.method_10().method_0(Step.const_64))
            result.method_3(ControlWordPrefix + "differentiateMultirowTableHeader");
        if (!section.Document.Settings.method_10().method_0(Step.const_48))
            result.method_3(ControlWordPrefix + "nogrowautofit");
        if (!section.Document.Settings.method_10().method_0(Step.const_52))
            result.method_3(ControlWordPrefix + "nocxsptable");
        if (!section.Document.Settings.method_10().method_0(Step.const_58))
            result.method_3(ControlWordPrefix + "spltpgpar");
        if (section.Document.Settings.method_10().method_0(Step.const_22))
            result.method_3(ControlWordPrefix + "sprsbsp");
        return result;

    }
    /// <summary>
    /// Header and footer distances are written only when they are positive, and they go through
    /// method_5 as unrounded twip values, unlike the page size and margins, which are rounded to
    /// whole twips.
    /// </summary>
    private RtfGroup BuildPageSetup(PageSetup pageSetup)
    {
        RtfGroup result = new RtfGroup();
        if (pageSetup.HeaderDistance > 0f)
        {
            result.method_3(ControlWordPrefix + "headery");
            result.method_5(pageSetup.HeaderDistance * 20f);
        }

        if (pageSetup.FooterDistance > 0f)
        {
            result.method_3(ControlWordPrefix + "footery");
            result.method_5(pageSetup.FooterDistance * 20f);
        }

        switch (pageSetup.VerticalAlignment)
        {
            case PageAlignment.Top:
                result.method_3(ControlWordPrefix + "vertalt");
                break;
            case PageAlignment.Middle:
                result.method_3(ControlWordPrefix + "vertalc");
                break;
            case PageAlignment.Justified:
                result.method_3(ControlWordPrefix + "vertalj");
                break;
            case PageAlignment.Bottom:
                result.method_3(ControlWordPrefix + "vertalb");
                break;
        }

        // Only the two listed character-spacing modes add a word; other values add nothing.
        switch (pageSetup.CharacterSpacingControl)
        {
            case CharacterSpacing.compressPunctuation:
                result.method_3(ControlWordPrefix + "jcompress");
                break;
            case CharacterSpacing.doNotCompress:
                result.method_3(ControlWordPrefix + "jexpand");
                break;
        }

        if (pageSetup.DifferentFirstPageHeaderFooter)
            result.method_3(ControlWordPrefix + "titlepg");

        if (pageSetup.DifferentOddAndEvenPagesHeaderFooter)
            result.method_3(ControlWordPrefix + "facingp");

        // Page size and margins are written only when they differ from fixed point values: width
        // 612, height 792, left and right 90, and top and bottom 72. For example, a width of 595
        // points writes pgwsxn with 11900.
        if (pageSetup.PageSize.Width != 612f)
        {
            result.method_3(ControlWordPrefix + "pgwsxn");
            result.method_4((int)Math.Round(pageSetup.PageSize.Width * 20f));
        }

        if (pageSetup.PageSize.Height != 792f)
        {
            result.method_3(ControlWordPrefix + "pghsxn");
            result.method_4((int)Math.Round(pageSetup.PageSize.Height * 20f));
        }

        if (pageSetup.Margins.Left != 90f)
        {
            result.method_3(ControlWordPrefix + "marglsxn");
            result.method_4((int)Math.Round(pageSetup.Margins.Left * 20f));
        }

        if (pageSetup.Margins.Right != 90f)
        {
            result.method_3(ControlWordPrefix + "margrsxn");
            result.method_4((int)Math.Round(pageSetup.Margins.Right * 20f));
        }

        if (pageSetup.Margins.Top != 72f)
        {
            result.method_3(ControlWordPrefix + "margtsxn");
            result.method_4((int)Math.Round(pageSetup.Margins.Top * 20f));
        }

        if (pageSetup.Margins.Bottom != 72f)
        {
            result.method_3(ControlWordPrefix + "margbsxn");
            result.method_4((int)Math.Round(pageSetup.Margins.Bottom * 20f));
        }

        // Gutter and default tab width are always written, even when they are zero.
        result.method_3(ControlWordPrefix + "gutter");
        result.method_4((int)Math.Round(pageSetup.Margins.Gutter * 20f));

        result.method_3(ControlWordPrefix + "deftab");
        result.method_4((int)Math.Round(pageSetup.DefaultTabWidth * 20f));

        if (pageSetup.GutterAtTop)
            result.method_3(ControlWordPrefix + "gutterprl");

        // pgncont is always written. When numbering restarts, pgnrestart and pgnstarts with the
        // starting number follow, then the word method_51 gives for the page number style.
        result.method_3(ControlWordPrefix + "pgncont");

        if (pageSetup.RestartPageNumbering)
        {
            result.method_3(ControlWordPrefix + "pgnrestart");
            result.method_3(ControlWordPrefix + "pgnstarts");
            result.method_4(pageSetup.PageStartingNumber);
            result.method_3(method_51(pageSetup.PageNumberStyle));
        }

        // The line grid is always written from LinePitch in twips, without rounding; sectspecifyl
        // follows only for LinesOnly pitch.
        result.method_3(ControlWordPrefix + "sectlinegrid");
        result.method_5(pageSetup.LinePitch * 20f);
        if (pageSetup.PitchType == GridPitchType.LinesOnly)
            result.method_3(ControlWordPrefix + "sectspecifyl");

        // The border words from method_56 and then the output of method_52 come last in the group.
        result.method_6(method_56(pageSetup.Borders));
        result.method_2(method_52(pageSetup));
        return result;
    }
}

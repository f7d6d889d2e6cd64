/*
 * Builds RTF markup for a document's page background and its list definitions, using the
 * DocumentWriterBase state. FormatBackground picks output by background type. Solid colours and
 * pictures return at once, while gradients leave the first switch and go on to a second switch on
 * shading style that ends with both gradient colours. FormatShadingVariant supplies the focus
 * markup for several of those styles. WriteListStyles writes the whole list table through
 * ParagraphBuilder(), calling FormatListLevel for each level, which in turn uses FormatListPattern
 * and the shared paragraph and character style builders.
 */
using System;
using System.Drawing;
using WelriTec;
using WelriTec.Collections;
using WelriTec.Documents;
using WelriTec.Fields;

internal partial class RtfDocumentWriter : DocumentWriterBase
{
    /// <summary>
    /// Returns the markup as a string rather than writing it. An empty string means no background
    /// output, which happens for white, empty or unhandled background types.
    /// </summary>
    private string FormatBackground(WelriTec.Background background)
    {
        TextBuilder writer = new TextBuilder();
        switch (background.Type)
        {
            // The break leaves this switch only, so Gradient is the one case that reaches the
            // shading-style switch and the colour pairs below it. Every other case returns from
            // inside the switch.
            case BackgroundType.Gradient:
                break;

            // Picture and Texture share one branch; they differ only in the first pair written,
            // and both then load background.Picture into a new DocPicture owned by this.document.
            case BackgroundType.Picture:
            case BackgroundType.Texture:
                if (background.Type == BackgroundType.Picture)
                {
                    writer.Append(this.BuildPairMarkup("\\o\"padfil\"", ""));
                }
                else
                {
                    writer.Append(this.BuildPairMarkup("", ""));
                }
                DocPicture picture1 = new DocPicture(this.document);
                picture1.LoadImage(background.Picture);
                writer.Append(this.BuildPairMarkup("\\o\"fill,", this.FormatPicture(picture1)));
                return writer.ToString();

            case BackgroundType.Color:
                System.Drawing.Color color2 = background.Color;
                // White is matched by its colour name, as is an empty colour, and neither writes
                // any background. A System.Drawing colour made from ARGB values has a hex name, so
                // it does not match the known White name and is written.
                if (color2.IsEmpty || color2.Name == Color.White.Name)
                {
                    return string.Empty;
                }
                writer.Append(this.BuildPairMarkup("\\o\"padfil,", this.FormatColorHex(background.Color)));
                return writer.ToString();

            default:
                return string.Empty;
        }

        // The variant is read once here for the FromCorner and FromCenter branches. The other
        // styles read the same value again through FormatShadingVariant.
        GradientShadingVariant variant = background.Gradient.ShadingVariant;
        switch (background.Gradient.ShadingStyle)
        {
            case GradientShadingStyle.Horizontal:
                writer.Append(this.BuildPairMarkup("\\o\"fill,0\"", ""));
                writer.Append(this.FormatShadingVariant(background.Gradient.ShadingVariant));
                break;

            case GradientShadingStyle.Vertical:
                writer.Append(this.BuildPairMarkup("\\o\"fill,90,", ""));
                writer.Append(this.BuildPairMarkup("", ""));
                writer.Append(this.FormatShadingVariant(background.Gradient.ShadingVariant));
                break;

            case GradientShadingStyle.DiagonalUp:
                writer.Append(this.BuildPairMarkup("", ""));
                writer.Append(this.BuildPairMarkup("", ""));
                writer.Append(this.FormatShadingVariant(background.Gradient.ShadingVariant));
                break;

            case GradientShadingStyle.DiagonalDown:
                writer.Append(this.BuildPairMarkup("\\o\"fill,225,", ""));
                writer.Append(this.BuildPairMarkup("", ""));
                writer.Append(this.FormatShadingVariant(background.Gradient.ShadingVariant));
                break;

            // FromCorner adds extra pairs by variant: two for ShadingDown, four for ShadingMiddle,
            // two for ShadingOut. ShadingUp and any other variant add none.
            case GradientShadingStyle.FromCorner:
                writer.Append(this.BuildPairMarkup("\\o\"fill,45,", ""));
                writer.Append(this.BuildPairMarkup("", ""));
                if (variant == GradientShadingVariant.ShadingDown)
                {
                    writer.Append(this.BuildPairMarkup("", ""));
                    writer.Append(this.BuildPairMarkup("", ""));
                }
                else if (variant == GradientShadingVariant.ShadingMiddle)
                {
                    writer.Append(this.BuildPairMarkup("", ""));
                    writer.Append(this.BuildPairMarkup("", ""));
                    writer.Append(this.BuildPairMarkup("", ""));
                    writer.Append(this.BuildPairMarkup("", ""));
                }
                else if (variant == GradientShadingVariant.ShadingOut)
                {
                    writer.Append(this.BuildPairMarkup("", ""));
                    writer.Append(this.BuildPairMarkup("", ""));
                }
                break;

            // FromCenter writes the same four trailing pairs for every variant. ShadingUp alone
            // gets one extra pair before them.
            case GradientShadingStyle.FromCenter:
                writer.Append(this.BuildPairMarkup("", ""));
                if (variant == GradientShadingVariant.ShadingUp)
                {
                    writer.Append(this.BuildPairMarkup("", ""));
                }
                writer.Append(this.BuildPairMarkup("", ""));
                writer.Append(this.BuildPairMarkup("", ""));
                writer.Append(this.BuildPairMarkup("", ""));
                writer.Append(this.BuildPairMarkup("", ""));
                break;
        }

        // Both gradient colours are written for every shading style, including a style that
        // matches no case above and so writes no angle or focus markup.
        writer.Append(this.BuildPairMarkup("", this.FormatColorHex(background.Gradient.Color1)));
        writer.Append(this.BuildPairMarkup("", this.FormatColorHex(background.Gradient.Color2)));
        return writer.ToString();
    }

    /// <summary>
    /// ShadingOut and ShadingMiddle give identical output. ShadingDown and any other value fall
    /// through to an empty string.
    /// </summary>
    private string FormatShadingVariant(WelriTec.Documents.GradientShadingVariant variant)
    {
        switch (variant)
        {
            case WelriTec.Documents.GradientShadingVariant.ShadingUp:
                return this.BuildPairMarkup("\\focus0", "");

            case WelriTec.Documents.GradientShadingVariant.ShadingOut:
                return this.BuildPairMarkup("\\focus0", "\\focus100");

            case WelriTec.Documents.GradientShadingVariant.ShadingMiddle:
                return this.BuildPairMarkup("\\focus0", "\\focus100");
        }
        return string.Empty;
    }

    private void WriteListStyles()
    {
        ListStyleCollection collections1 = this.document.ListStyles;
        // An empty collection writes nothing at all, not even the enclosing list table group.
        if (collections1.Count == 0)
        {
            return;
        }
        this.ParagraphBuilder().Append("{" + this.Separator + "\\*\\listtable" + this.Separator + "");
        int num3 = collections1.Count;
        for (int num2 = 0; num2 < num3; num2++)
        {
            ListStyle style = collections1[num2];
            this.ParagraphBuilder().Append(Environment.NewLine);
            this.ParagraphBuilder().Append("{" + this.Separator + "");
            if (style.IsSimple)
            {
                this.ParagraphBuilder().Append(this.Separator + "");
            }
            else
            {
                this.ParagraphBuilder().Append(this.Separator + "");
            }
            if (style.IsHybrid)
            {
                this.ParagraphBuilder().Append(this.Separator + "hybrid");
            }
            int num5 = style.Levels.Count;
            for (int num4 = 0; num4 < num5; num4++)
            {
                ListLevel level1 = style.Levels[num4];
                this.ParagraphBuilder().Append(this.FormatListLevel(level1));
            }
            this.ParagraphBuilder().Append("{" + this.Separator + "");
            this.ParagraphBuilder().Append(style.Name);
            this.ParagraphBuilder().Append("}");
            // The lsid is the loop index, so ids follow the collection order: the first style gets
            // lsid0, the third gets lsid2.
            this.ParagraphBuilder().Append(this.Separator + "lsid" + num2.ToString());
            this.ParagraphBuilder().Append(Environment.NewLine);
            this.ParagraphBuilder().Append("}");
            // The same index written as lsid is stored under the style name, keeping the written
            // ids and that lookup in step.
            this.StyleIndex().Add(style.Name, num2);
        }
        this.ParagraphBuilder().Append("}");
    }

    private string FormatListLevel(WelriTec.Documents.ListLevel level)
    {
        TextBuilder writer = new TextBuilder();
        writer.Append("{" + this.Separator + "\\listlevel");
        writer.Append(this.FormatPatternType(level.PatternType));

        // Only Left, Center and Right add alignment markup. Any other alignment value adds nothing
        // here.
        if (level.NumberAlignment == WelriTec.Documents.ListNumberAlignment.Left)
        {
            writer.Append(this.Separator + "" + this.Separator + "");
        }
        else if (level.NumberAlignment == WelriTec.Documents.ListNumberAlignment.Center)
        {
            writer.Append(this.Separator + "\\levelpicture0" + this.Separator + "");
        }
        else if (level.NumberAlignment == WelriTec.Documents.ListNumberAlignment.Right)
        {
            writer.Append(this.Separator + "\\levelpicture0" + this.Separator + "");
        }

        // Tab and Space are tested explicitly. Every other follow-character value ends up with the
        // leveltab branch.
        if (level.FollowCharacter == WelriTec.Documents.FollowCharacterType.Tab)
        {
            writer.Append(this.Separator + "");
        }
        else if (level.FollowCharacter == WelriTec.Documents.FollowCharacterType.Space)
        {
            writer.Append(this.Separator + "\\levelspace0");
        }
        else
        {
            writer.Append(this.Separator + "\\leveltab");
        }

        // StartAt, LegacySpace and LegacyIndent are appended in that order, each after a
        // separator.
        writer.Append(this.Separator + "");
        writer.Append(level.StartAt.ToString());
        writer.Append(this.Separator + "");
        writer.Append(level.LegacySpace);
        writer.Append(this.Separator + "");
        writer.Append(level.LegacyIndent);
        writer.Append(Environment.NewLine);
        writer.Append(this.FormatListPattern(level));
        writer.Append(Environment.NewLine);
        writer.Append(this.BuildListLevelText(level));
        writer.Append(Environment.NewLine);
        // Level paragraph formatting is built with null as the second argument, followed by the
        // level's character formatting.
        writer.Append(this.BuildParagraphStyle(level.ParagraphFormat, null));
        writer.Append(this.BuildCharacterStyle(level.CharacterFormat));
        writer.Append("");
        writer.Append(Environment.NewLine);
        return writer.ToString();
    }

    private string ReplaceIndentTokens(string text)
    {
        // Each Replace runs on the output of the one before, so later patterns also see text
        // produced by earlier replacements. Reordering these lines changes the result.
        string str1 = text;
        str1 = str1.Replace("\\<", this.Separator + "\\&lt;");
        str1 = str1.Replace("\\>", this.Separator + "\\&gt;");
        str1 = str1.Replace("\\{", this.Separator + "\\&#123;");
        str1 = str1.Replace("\\}", this.Separator + "\\&#125;");
        str1 = str1.Replace("\\\"", this.Separator + "\\&quot;");
        str1 = str1.Replace("\\\\", this.Separator + "\\&#92;");
        str1 = str1.Replace("\\&", this.Separator + "\\&#38;");
        str1 = str1.Replace("\\$", this.Separator + "\\&#36;");
        str1 = str1.Replace("\\%", this.Separator + "\\&#37;");
        return str1;
    }

    private string FormatListPattern(WelriTec.Documents.ListLevel level)
    {
        TextBuilder writer = new TextBuilder();
        writer.Append("{" + this.Separator + "\\leveltext");
        if (level.PatternType == WelriTec.Documents.ListPatternType.Bullet)
        {
            writer.Append(this.Separator + "");
            string text1 = level.BulletCharacter;
            // TryReplaceMarker may rewrite text1 through ref. The rewritten value is used only
            // when it returns true.
            if (this.TryReplaceMarker(ref text1))
            {
                writer.Append(text1);
            }
            else
            {
                // An empty BulletCharacter throws IndexOutOfRangeException here. The char is
                // narrowed to a byte before the tests below.
                byte num1 = (byte) level.BulletCharacter[0];
                // The ranges 0x41 to 0x5A and 0x61 to 0x7A are the ASCII letters A to Z and a to
                // z.
                bool isLetter = (num1 > 0x40 && num1 < 0x5b) || (num1 > 0x60 && num1 < 0x7b);
                // A letter is written as itself unless the level font is "Dingbats". Non-letters
                // and Dingbats bullets take the numeric branch.
                if (level.CharacterFormat.FontName != "Dingbats" && isLetter)
                {
                    writer.Append(level.BulletCharacter[0].ToString());
                }
                else
                {
                    // The value is written in decimal. For example, '*' is 0x2A, so the code is
                    // 4096 minus 42, which is 4054, giving "\\'4054}".
                    int code = 0x1000 - num1;
                    writer.Append(this.Separator + "\\'" + code.ToString() + "}");
                }
            }
        }
        else
        {
            string text2 = this.GetLevelLabel(level);
            int num2 = this.GetVisibleLength(text2);
            // The visible length is written in lowercase hex with no padding. A 3-character label
            // gives 3, and a 12-character label gives c.
            writer.Append(this.Separator + "\\leveltext\\'" + num2.ToString("x") + text2);
        }
        writer.Append("");
        return writer.ToString();
    }
}

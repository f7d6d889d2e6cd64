/*
 * Turns document formatting objects (border lines, backgrounds, gradient shading, list styles and
 * list levels) into text fragments for export, built from groups made by BuildRtfGroup. The border
 * and background builders return new OutputBuffers for the caller to place. WriteListStyles
 * instead writes straight into the shared ParagraphBuffer and records each style's name and
 * position in TagCounts. Each list level is assembled by BuildListLevel, which chains bullet,
 * numbering, paragraph and character formatting. Colours go through ColorToCss, numeric values are
 * scaled before formatting, and EscapeText rewrites text through a fixed series of replacements
 * that insert the separator.
 */
using System;
using SD = System.Drawing;
using System.Drawing.Drawing2D;
using System.Drawing.Imaging;
using WelriTec;
using WelriTec.Fields;
using WelriTec.Collections;
using WelriTec.Documents;
using WelriTec.Formatting;
using WelriTec.Interface;

internal partial class DocumentTextExporter : LayoutConstants, IDisposable
{
    /// <summary>
    /// Builds the border-line fragment in three parts, in this order: an optional colour group, a
    /// group chosen by the dashing style, and a width group.
    /// </summary>
    private OutputBuffer BuildBorderLine(System.Drawing.Color color, LineDashing dashing, float width)
    {
        OutputBuffer buffer = new OutputBuffer();
        // Colour is written only when it is set and its Name differs from Black's. The check is by
        // name, so Color.FromArgb(0, 0, 0), whose Name is "ff000000", is still written while
        // Color.Black is not.
        if (!color.IsEmpty && color.Name != System.Drawing.Color.Black.Name)
        {
            buffer.Append(this.BuildRtfGroup("", this.ColorToCss(color)));
        }
        // A dashing value with no matching case adds nothing here, and the width group still
        // follows.
        switch (dashing)
        {
            case LineDashing.Solid:
                buffer.Append(this.BuildRtfGroup("", ""));
                break;

            case LineDashing.Dash:
                buffer.Append(this.BuildRtfGroup("", ""));
                break;

            case LineDashing.Dot:
                buffer.Append(this.BuildRtfGroup("", ""));
                break;

            case LineDashing.DashDot:
                buffer.Append(this.BuildRtfGroup("", ""));
                break;

            case LineDashing.DashDotDot:
                buffer.Append(this.BuildRtfGroup("", ""));
                break;

            case LineDashing.DotGEL:
                buffer.Append(this.BuildRtfGroup("", ""));
                break;

            case LineDashing.DashGEL:
                buffer.Append(this.BuildRtfGroup("", ""));
                break;

            case LineDashing.LongDashGEL:
                buffer.Append(this.BuildRtfGroup("", ""));
                break;

            case LineDashing.DashDotGEL:
                buffer.Append(this.BuildRtfGroup("", ""));
                break;

            case LineDashing.LongDashDotGEL:
                buffer.Append(this.BuildRtfGroup("", ""));
                break;

            case LineDashing.LongDashDotDotGEL:
                buffer.Append(this.BuildRtfGroup("", ""));
                break;
        }
        // Width is scaled by 12700 before it is formatted; for example, a width of 1.5 becomes
        // 19050.
        buffer.Append(this.BuildRtfGroup("", (width * 12700f).ToString()));
        return buffer;
    }

    /// <summary>
    /// Builds the background fragment from background.Type. Every handled type ends with an opacity
    /// group, while an unknown type returns early with no opacity.
    /// </summary>
    private OutputBuffer BuildBackground(Background background)
    {
        OutputBuffer buffer = new OutputBuffer();
        switch (background.Type)
        {
            case BackgroundType.Gradient:
                // For gradients, the shading style picks the direction groups and how the variant
                // is written; a style with no case here still gets both colour groups below.
                switch (background.Gradient.ShadingStyle)
                {
                    case GradientShadingStyle.Horizontal:
                        buffer.Append(this.BuildRtfGroup("", ""));
                        // Horizontal, vertical and diagonal styles hand the variant to
                        // BuildShadingVariant, which writes nothing for variants it does not list.
                        buffer.Append(this.BuildShadingVariant(background.Gradient.ShadingVariant));
                        break;

                    case GradientShadingStyle.Vertical:
                        buffer.Append(this.BuildRtfGroup("", ""));
                        buffer.Append(this.BuildRtfGroup("", ""));
                        buffer.Append(this.BuildShadingVariant(background.Gradient.ShadingVariant));
                        break;

                    case GradientShadingStyle.DiagonalUp:
                        buffer.Append(this.BuildRtfGroup("", ""));
                        buffer.Append(this.BuildRtfGroup("", ""));
                        buffer.Append(this.BuildShadingVariant(background.Gradient.ShadingVariant));
                        break;

                    case GradientShadingStyle.DiagonalDown:
                        buffer.Append(this.BuildRtfGroup("", ""));
                        buffer.Append(this.BuildRtfGroup("", ""));
                        buffer.Append(this.BuildShadingVariant(background.Gradient.ShadingVariant));
                        break;

                    case GradientShadingStyle.FromCorner:
                        buffer.Append(this.BuildRtfGroup("", ""));
                        buffer.Append(this.BuildRtfGroup("", ""));
                        // From-corner handles the variant inline, so ShadingUp, or any variant not
                        // tested here, adds no variant groups.
                        if (background.Gradient.ShadingVariant == GradientShadingVariant.ShadingDown)
                        {
                            buffer.Append(this.BuildRtfGroup("", ""));
                            buffer.Append(this.BuildRtfGroup("", ""));
                        }
                        else if (background.Gradient.ShadingVariant == GradientShadingVariant.ShadingMiddle)
                        {
                            buffer.Append(this.BuildRtfGroup("", ""));
                            buffer.Append(this.BuildRtfGroup("", ""));
                            buffer.Append(this.BuildRtfGroup("", ""));
                            buffer.Append(this.BuildRtfGroup("", ""));
                        }
                        else if (background.Gradient.ShadingVariant == GradientShadingVariant.ShadingOut)
                        {
                            buffer.Append(this.BuildRtfGroup("", ""));
                            buffer.Append(this.BuildRtfGroup("", ""));
                        }
                        break;

                    case GradientShadingStyle.FromCenter:
                        buffer.Append(this.BuildRtfGroup("", ""));
                        // From-center writes one extra group only for ShadingUp, then the same
                        // four groups for every variant.
                        if (background.Gradient.ShadingVariant == GradientShadingVariant.ShadingUp)
                        {
                            buffer.Append(this.BuildRtfGroup("", ""));
                        }
                        buffer.Append(this.BuildRtfGroup("", ""));
                        buffer.Append(this.BuildRtfGroup("", ""));
                        buffer.Append(this.BuildRtfGroup("", ""));
                        buffer.Append(this.BuildRtfGroup("", ""));
                        break;
                }
                // Both gradient colours follow the style groups, with Color1 first.
                buffer.Append(this.BuildRtfGroup("", this.ColorToCss(background.Gradient.Color1)));
                buffer.Append(this.BuildRtfGroup("", this.ColorToCss(background.Gradient.Color2)));
                break;

            case BackgroundType.Picture:
            case BackgroundType.Texture:
                // Picture and texture share one branch, and only the leading type group differs
                // between them.
                if (background.Type == BackgroundType.Picture)
                {
                    buffer.Append(this.BuildRtfGroup("", ""));
                }
                else
                {
                    buffer.Append(this.BuildRtfGroup("", ""));
                }
                // Without an image, only the type group and the opacity are written. With one, a
                // new DocPicture tied to this document loads it, and its picture markup is wrapped
                // by WriteRule.
                if (background.Picture != null)
                {
                    DocPicture picture = new DocPicture(this.document);
                    picture.LoadImage(background.Picture);
                    buffer.Append(this.WriteRule("", this.BuildPictureXml(picture)));
                }
                break;

            case BackgroundType.Color:
                // An empty or white colour adds nothing here but, unlike the default branch, still
                // falls through to the opacity group.
                if (background.Color.IsEmpty || background.Color.Name == System.Drawing.Color.White.Name)
                {
                    buffer.Append(string.Empty);
                }
                else
                {
                    buffer.Append(this.BuildRtfGroup("", this.ColorToCss(background.Color)));
                }
                break;

            default:
                buffer.Append(string.Empty);
                return buffer;
        }
        // Opacity is scaled by 65536; an opacity of 0.5 gives 32768.
        buffer.Append(this.BuildRtfGroup("", (background.Opacity * 65536f).ToString()));
        return buffer;
    }

    /// <summary>
    /// Returns the group for a gradient variant, or an empty string for any variant other than
    /// ShadingUp, ShadingOut and ShadingMiddle.
    /// </summary>
    private string BuildShadingVariant(GradientShadingVariant variant)
    {
        switch (variant)
        {
            case GradientShadingVariant.ShadingUp:
                return this.BuildRtfGroup("", "");

            case GradientShadingVariant.ShadingOut:
                return this.BuildRtfGroup("", "");

            case GradientShadingVariant.ShadingMiddle:
                return this.BuildRtfGroup("", "");
        }
        return string.Empty;
    }

    /// <summary>
    /// Writes the list style table straight into the shared ParagraphBuffer; with no list styles
    /// nothing is written, not even the enclosing group.
    /// </summary>
    private void WriteListStyles()
    {
        int index;
        int count;
        ListStyle style;
        int levelIndex;
        int levelCount;
        ListStyleCollection listStyles = this.document.ListStyles;
        if (listStyles.Count != 0)
        {
            this.ParagraphBuffer().Append("{" + this.separator + "" + this.separator + "");
            index = 0;
            count = listStyles.Count;
            // Each style's index is its position in document.ListStyles, and that number is both
            // written after the style's name and stored in TagCounts under that name.
            while (index < count)
            {
                style = listStyles[index];
                this.ParagraphBuffer().Append(Environment.NewLine);
                this.ParagraphBuffer().Append("{" + this.separator + "");
                // Every style gets one of two flag groups depending on IsSimple, and hybrid styles
                // add one more.
                if (style.IsSimple)
                {
                    this.ParagraphBuffer().Append(this.separator + "");
                }
                else
                {
                    this.ParagraphBuffer().Append(this.separator + "");
                }
                if (style.IsHybrid)
                {
                    this.ParagraphBuffer().Append(this.separator + "");
                }
                levelIndex = 0;
                levelCount = style.Levels.Count;
                // Levels are written in collection order, and each one is built by BuildListLevel.
                while (levelIndex < levelCount)
                {
                    this.ParagraphBuffer().Append(this.BuildListLevel(style.Levels[levelIndex]));
                    levelIndex++;
                }
                this.ParagraphBuffer().Append("{" + this.separator + "");
                this.ParagraphBuffer().Append(style.Name);
                this.ParagraphBuffer().Append("\x00a3");
                this.ParagraphBuffer().Append(this.separator + "\x00a4" + index.ToString());
                this.ParagraphBuffer().Append(Environment.NewLine);
                this.ParagraphBuffer().Append("\x00a3");
                // The name-to-index pair is added only after the style's text has been written;
                // how a repeated style name is handled is up to TagCounts' Add.
                this.TagCounts().Add(style.Name, index);
                index++;
            }
            // This closing brace ends the outer table group opened before the loop.
            this.ParagraphBuffer().Append("}");
        }
    }

    /// <summary>
    /// Builds one list level in a fixed order: pattern token, alignment, follow character, start
    /// number, legacy space and indent, then bullet, numbering, paragraph and character formatting.
    /// </summary>
    private TextBuffer BuildListLevel(ListLevel level)
    {
        TextBuffer cf = new TextBuffer();
        cf.Append("{" + this.separator + "");
        cf.Append(this.PatternTypeToken(level.PatternType));
        // An alignment other than left, center or right writes no alignment groups.
        if (level.NumberAlignment == ListNumberAlignment.Left)
        {
            cf.Append(this.separator + "" + this.separator + "");
        }
        else if (level.NumberAlignment == ListNumberAlignment.Center)
        {
            cf.Append(this.separator + "" + this.separator + "");
        }
        else if (level.NumberAlignment == ListNumberAlignment.Right)
        {
            cf.Append(this.separator + "" + this.separator + "");
        }
        // Any follow character other than tab or space takes the last branch.
        if (level.FollowCharacter == FollowCharacterType.Tab)
        {
            cf.Append(this.separator + "");
        }
        else if (level.FollowCharacter == FollowCharacterType.Space)
        {
            cf.Append(this.separator + "");
        }
        else
        {
            cf.Append(this.separator + "");
        }
        cf.Append(this.separator + "");
        // StartAt goes through Convert.ToInt32, so it is written as a whole number.
        cf.Append(Convert.ToInt32(level.StartAt).ToString());
        cf.Append(this.separator + "");
        cf.Append(level.LegacySpace);
        cf.Append(this.separator + "");
        cf.Append(level.LegacyIndent);
        // The bullet, numbering, paragraph and character fragments are appended after the fixed
        // numeric fields, so their text follows the legacy indent in the output.
        cf.Append(this.WriteBulletFormat(level));
        cf.Append(this.BuildListNumbering(level));
        cf.Append(this.BuildParagraphCss(level.ParagraphFormat, null));
        cf.Append(this.WriteCharacterFormat(level.CharacterFormat));
        cf.Append("");
        cf.Append(Environment.NewLine);
        return cf;
    }

    /// <summary>
    /// Rewrites the text through a chain of Replace calls. Each call works on the result of the one
    /// before, so a later rule also sees anything an earlier one inserted, including the separator.
    /// </summary>
    private string EscapeText(string text)
    {
        string str = text;
        str = str.Replace("", this.separator + "");
        str = str.Replace("", this.separator + "");
        str = str.Replace("", this.separator + "");
        str = str.Replace("", this.separator + "");
        str = str.Replace("", this.separator + "");
        str = str.Replace("", this.separator + "");
        str = str.Replace("", this.separator + "");
        str = str.Replace("", this.separator + "");
        str = str.Replace("", this.separator + "");
        return str;
    }
}

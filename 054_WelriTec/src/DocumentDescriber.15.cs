/*
 * Builds text fragments for a document export that use RTF-style control words. The fragments
 * cover background colour, gradient and picture descriptions, list style definitions with their
 * levels, and a substitution pass over brace-prefixed sequences. ExportBackground and
 * ExportListLevel build into a disposable TextBuffer and return its contents as a string, while
 * ExportListStyles appends straight to the trailer buffer and records each style's name against
 * its index through GetCountsByName. ExportBackground hands gradient variants to
 * ExportShadingVariant and images to RenderPicture, and ExportListStyles calls ExportListLevel for
 * every level of every style.
 */
using System;
using System.Drawing;
using WelriTec.Collections;
using WelriTec.Documents;
using WelriTec.Fields;
using WelriTec.Formatting;
using WelriTec.Interface;
using WelriTec.Fields.Shapes;
using WelriTec;
using WelriTec.Fields.OMaths;
using Spire.CompoundFile.Doc;
using Table = WelriTec.Table;

internal partial class DocumentDescriber : ExporterBase, IDisposable
{
    /// <summary>
    /// Returns the background fragment, or string.Empty when the colour check fails or the type is
    /// not handled. Each piece goes through WrapBetween before it is appended, and the buffer is
    /// read only after the switch completes.
    /// </summary>
    private string ExportBackground(Background bg)
    {
        string result = string.Empty;

        // result is copied out of sb inside the using block because sb is disposed on exit; the
        // early returns skip this and give string.Empty instead.
        using (TextBuffer sb = new TextBuffer())
        {
            switch (bg.Type)
            {
                case BackgroundType.Color:
                    Color bgColor = bg.Color;
                    Color whiteColor = Color.White;

                    // The check compares Name strings, not values: Color.White has the Name
                    // "White", but a colour built with Color.FromArgb(255, 255, 255, 255) has the
                    // Name "ffffffff", so it does not match and is still exported.
                    if (bgColor.IsEmpty || bgColor.Name == whiteColor.Name)
                    {
                        return string.Empty;
                    }

                    sb.AppendText(WrapBetween(Space, ColorText(bgColor)));
                    break;
                case BackgroundType.Gradient:
                    // Each known shading style opens with the same shape header, then adds its own
                    // pieces. After the inner switch, Color1 and then Color2 are always appended,
                    // so an unknown style still gets both colours with no header.
                    GradientShadingStyle shadingStyle = bg.Gradient.ShadingStyle;
                    Color color1 = bg.Gradient.Color1;
                    Color color2 = bg.Gradient.Color2;

                    switch (shadingStyle)
                    {
                        case GradientShadingStyle.Horizontal:
                            sb.AppendText(WrapBetween("{\\*\\bgshp", "{\\shp{\\*\\shpinst\\shpleft0\\shptop0"));
                            sb.AppendText(ExportShadingVariant(bg.Gradient.ShadingVariant));
                            break;
                        case GradientShadingStyle.Vertical:
                            sb.AppendText(WrapBetween("{\\*\\bgshp", "{\\shp{\\*\\shpinst\\shpleft0\\shptop0"));
                            sb.AppendText(WrapBetween("", ""));
                            sb.AppendText(ExportShadingVariant(bg.Gradient.ShadingVariant));
                            break;
                        case GradientShadingStyle.DiagonalUp:
                            sb.AppendText(WrapBetween("{\\*\\bgshp", "{\\shp{\\*\\shpinst\\shpleft0\\shptop0"));
                            sb.AppendText(WrapBetween("", ""));
                            sb.AppendText(ExportShadingVariant(bg.Gradient.ShadingVariant));
                            break;
                        case GradientShadingStyle.DiagonalDown:
                            sb.AppendText(WrapBetween("{\\*\\bgshp", "{\\shp{\\*\\shpinst\\shpleft0\\shptop0"));
                            sb.AppendText(WrapBetween("", ""));
                            sb.AppendText(ExportShadingVariant(bg.Gradient.ShadingVariant));
                            break;
                        case GradientShadingStyle.FromCorner:
                            sb.AppendText(WrapBetween("{\\*\\bgshp", "{\\shp{\\*\\shpinst\\shpleft0\\shptop0"));
                            sb.AppendText(WrapBetween("", ""));

                            // FromCorner handles the variant inline rather than through
                            // ExportShadingVariant. ShadingDown and ShadingOut append two pieces,
                            // ShadingMiddle appends four, and any other variant appends none.
                            if (bg.Gradient.ShadingVariant == GradientShadingVariant.ShadingDown)
                            {
                                sb.AppendText(WrapBetween("", ""));
                                sb.AppendText(WrapBetween("", ""));
                            }
                            else if (bg.Gradient.ShadingVariant == GradientShadingVariant.ShadingMiddle)
                            {
                                sb.AppendText(WrapBetween("", ""));
                                sb.AppendText(WrapBetween("", ""));
                                sb.AppendText(WrapBetween("", ""));
                                sb.AppendText(WrapBetween("", ""));
                            }
                            else if (bg.Gradient.ShadingVariant == GradientShadingVariant.ShadingOut)
                            {
                                sb.AppendText(WrapBetween("", ""));
                                sb.AppendText(WrapBetween("", ""));
                            }
                            break;
                        case GradientShadingStyle.FromCenter:
                            sb.AppendText(WrapBetween("{\\*\\bgshp", "{\\shp{\\*\\shpinst\\shpleft0\\shptop0"));

                            // For FromCenter, only ShadingUp adds one extra piece, placed before
                            // the four pieces that every FromCenter background gets.
                            if (bg.Gradient.ShadingVariant == GradientShadingVariant.ShadingUp)
                            {
                                sb.AppendText(WrapBetween("", ""));
                            }

                            sb.AppendText(WrapBetween("", ""));
                            sb.AppendText(WrapBetween("", ""));
                            sb.AppendText(WrapBetween("", ""));
                            sb.AppendText(WrapBetween("", ""));
                            break;
                        default:
                            break;
                    }

                    sb.AppendText(WrapBetween(Space, ColorText(color1)));
                    sb.AppendText(WrapBetween(Space, ColorText(color2)));
                    break;
                case BackgroundType.Picture:
                case BackgroundType.Texture:
                    // Picture and Texture share the image path, but only Picture gets the shape
                    // header.
                    if (bg.Type == BackgroundType.Picture)
                    {
                        sb.AppendText(WrapBetween("{\\*\\bgshp", "{\\shp"));
                    }
                    else
                    {
                        sb.AppendText(WrapBetween("", ""));
                    }

                    // The image is loaded into a new DocPicture bound to the current document, so
                    // RenderPicture sees it with that document's context.
                    DocPicture pic = new DocPicture(document);
                    pic.LoadImage(bg.Picture);

                    sb.AppendText(WrapBetween(Space, RenderPicture(pic)));
                    break;
                default:
                    // Any other background type produces no output at all, not even an empty
                    // buffer result.
                    return string.Empty;
            }

            result = sb.ToString();
        }

        return result;
    }

    /// <summary>
    /// Maps a gradient variant to its fragment for the Horizontal, Vertical and diagonal styles.
    /// Only ShadingMiddle, ShadingUp and ShadingOut produce text, so ShadingDown and any other
    /// variant add nothing there.
    /// </summary>
    private string ExportShadingVariant(GradientShadingVariant variant)
    {
        switch (variant)
        {
            case GradientShadingVariant.ShadingMiddle:
                return WrapBetween("", "");
            case GradientShadingVariant.ShadingUp:
                return WrapBetween("", "");
            case GradientShadingVariant.ShadingOut:
                return WrapBetween("", "");
            default:
                return string.Empty;
        }
    }

    /// <summary>
    /// Write the MultiLevelList.
    /// </summary>
    private void ExportListStyles()
    {
        // An empty collection writes nothing, so the opening text below and the closing brace
        // after the loop are only ever emitted together.
        ListStyleCollection lstCol = document.ListStyles;

        if (lstCol.Count == 0)
        {
            return;
        }
        else
        {
            GetTrailerBuffer().AppendText(string.Concat(Space, controlPrefix, Space, controlPrefix, Space));

            // Styles are written in collection order. The position i is written after each style's
            // name and is also the value stored for that name, which keeps the text and the lookup
            // in step: the third style gets 2 in both.
            for (int i = 0; i < lstCol.Count; i++)
            {
                ListStyle lt = lstCol[i];

                GetTrailerBuffer().AppendText(Environment.NewLine);
                GetTrailerBuffer().AppendText(Space + controlPrefix + Space);

                if (lt.IsSimple)
                {
                    GetTrailerBuffer().AppendText(controlPrefix + Space);
                }
                else
                {
                    GetTrailerBuffer().AppendText(controlPrefix + Space);
                }

                if (lt.IsHybrid)
                {
                    GetTrailerBuffer().AppendText(controlPrefix + Space);
                }

                // Levels are written in their collection order, one ExportListLevel fragment each.
                for (int j = 0; j < lt.Levels.Count; j++)
                {
                    ListLevel level = lt.Levels[j];
                    GetTrailerBuffer().AppendText(ExportListLevel(level));
                }

                GetTrailerBuffer().AppendText(Space + controlPrefix + Space);
                GetTrailerBuffer().AppendText(lt.Name);
                GetTrailerBuffer().AppendText("}");
                GetTrailerBuffer().AppendText(controlPrefix + Space + i.ToString());
                GetTrailerBuffer().AppendText(Environment.NewLine);
                GetTrailerBuffer().AppendText("}");
                // The name-to-index entry is added only after the style's text is complete.
                GetCountsByName().Add(lt.Name, i);
            }

            GetTrailerBuffer().AppendText("}");
        }
    }

    /// <summary>
    /// Write the list level.
    /// </summary>
    /// <param name="level">ListLevel</param>
    private string ExportListLevel(ListLevel level)
    {
        // Builds one level's text in a fixed order. The order is: pattern code, alignment markers,
        // follow marker, start number, legacy space and indent as floats, bullet and numbering
        // text, paragraph then character formatting, the tentative marker and a newline.
        string text = string.Empty;

        using (TextBuffer sb = new TextBuffer())
        {
            sb.AppendText("{" + controlPrefix + "lvlnfc");
            sb.AppendText(GetPatternCode(level.PatternType));

            // An alignment outside Left, Right and Center appends nothing here.
            switch (level.NumberAlignment)
            {
                case ListNumberAlignment.Left:
                    sb.AppendText(controlPrefix + "lvlmark" + Space + controlPrefix + "lvlmark" + Space);
                    break;
                case ListNumberAlignment.Right:
                    sb.AppendText(controlPrefix + "lvlmark" + Space + controlPrefix + "lvlmark" + Space);
                    break;
                case ListNumberAlignment.Center:
                    sb.AppendText(controlPrefix + "lvlmark" + Space + controlPrefix + "lvlmark" + Space);
                    break;
            }

            // The default branch means every level gets exactly one follow marker, whatever its
            // FollowCharacter is.
            switch (level.FollowCharacter)
            {
                case FollowCharacterType.Tab:
                    sb.AppendText(controlPrefix + "lvlmark" + Space);
                    break;
                case FollowCharacterType.Space:
                    sb.AppendText(controlPrefix + "lvlmark" + Space);
                    break;
                default:
                    sb.AppendText(controlPrefix + "lvlmark" + Space);
                    break;
            }

            sb.AppendText(controlPrefix + Space);
            // StartAt is written with plain ToString, while the two legacy values go through
            // AppendFloat.
            sb.AppendText(level.StartAt.ToString());
            sb.AppendText(controlPrefix + Space);
            sb.AppendFloat(level.LegacySpace);
            sb.AppendText(controlPrefix + Space);
            sb.AppendFloat(level.LegacyIndent);

            sb.AppendText(FormatBulletCharacter(level));
            sb.AppendText(FormatNumberedLevel(level));

            // Null is passed as WriteParagraph's second argument for list levels.
            sb.AppendText(WriteParagraph(level.ParagraphFormat, null));
            sb.AppendText(BuildCharacterStyle(level.CharacterFormat));

            sb.AppendText(Space + controlPrefix + "lvltentative" + Space);

            sb.AppendText(Environment.NewLine);

            text = sb.ToString();
        }

        return text;
    }

    /// <summary>
    /// Runs each Replace in turn on the output of the previous one, so the order of the calls
    /// matters. In C# "{\\b" is the three characters {\b, so input "{\bold" becomes controlPrefix +
    /// "li" + "old". A null text throws at the first Replace.
    /// </summary>
    private string EscapeSpecialChars(string text)
    {
        string result = text;
        result = result.Replace("{\\n", controlPrefix + "fn");
        result = result.Replace("{\\p", controlPrefix + "fprq");
        result = result.Replace("{\\b", controlPrefix + "li");
        result = result.Replace("{\\q", controlPrefix + "ql");
        result = result.Replace("{\\f", controlPrefix + "fi");
        result = result.Replace("{\\l", controlPrefix + "lvlfollow");
        result = result.Replace("{\\j", controlPrefix + "jclisttab");
        result = result.Replace("{\\r", controlPrefix + "ri");
        result = result.Replace("{\\c", controlPrefix + "qc");

        return result;
    }
}

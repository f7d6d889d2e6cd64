/*
 * Writes document layout data as tagged text. Every tag is built as the separator followed by a
 * GetId result. BuildTextureTag turns a texture style into one such tag. WriteSection collects a
 * section's header tags in a local TextBuffer from the section, its PageSetup and
 * document.Settings. It then appends that buffer, the output of BuildSectionEntries and a newline
 * to CommentBuffer(), in that order.
 */
using System;
using WelriTec;
using WelriTec.Fields;
using WelriTec.Documents;

internal partial class DocumentTextExporter : LayoutConstants, IDisposable
{
    /// <summary>
    /// Returns the tag for a texture style, or an empty string when the style has no case. Because
    /// the result is never null, callers can concatenate it directly.
    /// </summary>
    private string BuildTextureTag(TextureStyle type)
    {
        // Every listed case returns the same expression, separator plus GetId("","8"), so output
        // from this method does not tell the listed styles apart.
        switch(type)
        {
            case  TextureStyle.Texture90Percent:
                return separator+GetId("","8");
            case  TextureStyle.TextureDarkDiagonalCross:
                return separator+GetId("","8");
            case  TextureStyle.Texture15Percent:
                return separator+GetId("","8");
            case  TextureStyle.Texture27Pt5Percent:
                return separator+GetId("","8");
            case  TextureStyle.Texture32Pt5Percent:
                return separator+GetId("","8");
            case  TextureStyle.Texture75Percent:
                return separator+GetId("","8");
            case  TextureStyle.TextureDiagonalCross:
                return separator+GetId("","8");
            case  TextureStyle.Texture87Pt5Percent:
                return separator+GetId("","8");
            case  TextureStyle.Texture35Percent:
                return separator+GetId("","8");
            case  TextureStyle.Texture10Percent:
                return separator+GetId("","8");
            case  TextureStyle.TextureDarkHorizontal:
                return separator+GetId("","8");
            case  TextureStyle.TextureHorizontal:
                return separator+GetId("","8");
            case  TextureStyle.Texture55Percent:
                return separator+GetId("","8");
            case  TextureStyle.Texture5Percent:
                return separator+GetId("","8");
            case  TextureStyle.Texture25Percent:
                return separator+GetId("","8");
            case  TextureStyle.TextureDarkVertical:
                return separator+GetId("","8");
            case  TextureStyle.TextureCross:
                return separator+GetId("","8");
            case  TextureStyle.Texture52Pt5Percent:
                return separator+GetId("","8");
            case  TextureStyle.Texture50Percent:
                return separator+GetId("","8");
            case  TextureStyle.Texture82Pt5Percent:
                return separator+GetId("","8");
            case  TextureStyle.Texture42Pt5Percent:
                return separator+GetId("","8");
            case  TextureStyle.Texture30Percent:
                return separator+GetId("","8");
            case  TextureStyle.TextureDarkDiagonalDown:
                return separator+GetId("","8");
            case  TextureStyle.Texture40Percent:
                return separator+GetId("","8");
            case  TextureStyle.Texture37Pt5Percent:
                return separator+GetId("","8");
            case  TextureStyle.Texture45Percent:
                return separator+GetId("","8");
            case  TextureStyle.Texture70Percent:
                return separator+GetId("","8");
            case  TextureStyle.Texture60Percent:
                return separator+GetId("","8");
            case  TextureStyle.TextureDiagonalDown:
                return separator+GetId("","8");
            case  TextureStyle.Texture2Pt5Percent:
                return separator+GetId("","8");
            case  TextureStyle.TextureDiagonalUp:
                return separator+GetId("","8");
            case  TextureStyle.Texture47Pt5Percent:
                return separator+GetId("","8");
            case  TextureStyle.Texture20Percent:
                return separator+GetId("","8");
            case  TextureStyle.TextureDarkCross:
                return separator+GetId("","8");
            case  TextureStyle.Texture7Pt5Percent:
                return separator+GetId("","8");
            case  TextureStyle.Texture92Pt5Percent:
                return separator+GetId("","8");
            case  TextureStyle.Texture65Percent:
                return separator+GetId("","8");
            case  TextureStyle.TextureDarkDiagonalUp:
                return separator+GetId("","8");
            case  TextureStyle.Texture95Percent:
                return separator+GetId("","8");
            case  TextureStyle.TextureVertical:
                return separator+GetId("","8");
            case  TextureStyle.Texture85Percent:
                return separator+GetId("","8");
            case  TextureStyle.Texture12Pt5Percent:
                return separator+GetId("","8");
            case  TextureStyle.Texture80Percent:
                return separator+GetId("","8");
            case  TextureStyle.Texture77Pt5Percent:
                return separator+GetId("","8");
            case  TextureStyle.Texture17Pt5Percent:
                return separator+GetId("","8");
            case  TextureStyle.Texture72Pt5Percent:
                return separator+GetId("","8");
            case  TextureStyle.Texture97Pt5Percent:
                return separator+GetId("","8");
            case  TextureStyle.Texture67Pt5Percent:
                return separator+GetId("","8");
            case  TextureStyle.Texture62Pt5Percent:
                return separator+GetId("","8");
            case  TextureStyle.Texture57Pt5Percent:
                return separator+GetId("","8");
            // Any style not listed, including a value cast from an integer outside the enum, lands
            // here and contributes nothing to the output.
            default:
                return string.Empty;
        }
    }


    /// <summary>
    /// Writes one section. The header tags are gathered first so they are complete before being
    /// added to CommentBuffer(), followed by the section's entries and a line break.
    /// </summary>
    private void WriteSection(Section section)
    {
        // A local buffer keeps the header together; it is added to CommentBuffer() only after
        // every header tag and the page setup text are in it.
        TextBuffer s = new TextBuffer();  
        // This opening tag is written for every section, whatever its break type, orientation or
        // direction.
        s.Add(separator+GetId("","8"));
        switch(section.BreakCode)
        {
            case SectionBreakType.NewColumn:
                s.Add(separator+GetId("","8"));
                break;
            // NewPage adds no break tag, so its header matches that of any unlisted break code in
            // the default branch.
            case SectionBreakType.NewPage:
                break;
            case SectionBreakType.Oddpage:
                s.Add(separator+GetId("","8"));
                break;
            case SectionBreakType.EvenPage:
                s.Add(separator+GetId("","8"));
                break;
            case SectionBreakType.NoBreak:
                s.Add(separator+GetId("","8"));
                break;
            default:
                break;
        }

        // Only landscape adds a tag; portrait and any other orientation add nothing here.
        if (section.PageSetup.Orientation == PageOrientation.Landscape)
        {
            s.Add(separator+GetId("","8"));
        }

        // The if/else adds at most one pair of tags: one pair for TopToBottomRotated, one for
        // RightToLeft, and none for any other direction.
        if (section.TextDirection == TextDirection.TopToBottomRotated)
        {
            s.Add(separator+GetId("","8") + separator+GetId("","8"));
        }
        else if ( section.TextDirection == TextDirection.RightToLeft)
        {
            s.Add(separator+GetId("","8") + separator+GetId("","8"));
        }
        // Added unconditionally, after the direction tags and before the settings-driven tags.
        s.Add(separator+GetId("","8"));

        // The condition is negated: the tag is written when pvcoltownext is false and omitted when
        // it is true. The same holds for pvextend below.
        if(!document.Settings.pvcoltownext)
        {
            s.Add(separator+GetId("","8"));
        }
        if(!document.Settings.pvextend)
        {
            s.Add(separator+GetId("","8"));
        }
        // Page setup text goes after all section-level tags, so the output of WritePageSetup
        // closes the header.
        s.Add(WritePageSetup(section.PageSetup));
        // The header must be added before BuildSectionEntries so the section's properties precede
        // its content. The trailing newline ends the section, so the next section begins on a
        // fresh line.
        CommentBuffer().Add(s);
        CommentBuffer().Add(BuildSectionEntries(section));
        CommentBuffer().Add(System.Environment.NewLine);
    }
}

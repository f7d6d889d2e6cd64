/*
 * Turns section-level formatting into RTF control words. GetTextureString maps each shading
 * pattern value to a fixed control-word string that starts with controlPrefix, and falls back to
 * an empty string. WriteSection2 builds a section's opening control words in a local RtfBuffer. It
 * then appends that buffer, the output of ScanSection for the same section, and a line break to
 * the buffer returned by GetSectionBuffer. Two of the emitted words depend on document-wide
 * settings read from the document field, so the same section can export differently under
 * different settings.
 */
using WelriTec;
using WelriTec.Documents;
using System;

internal partial class RtfExporter : LayoutConstants, IDisposable
{
    /// <summary>
    /// Returns one control word for each listed texture value, or an empty string when the value
    /// yields none. Texture22Pt5Percent is one such value. The empty result lets a caller
    /// concatenate the return value without checking it first.
    /// </summary>
    private string GetTextureString(TextureStyle textureStyle)
    {

        // The cases are grouped rather than sorted by percentage: the half-step percentages come
        // after the pattern textures. Because a switch matches by value, case order has no effect
        // on the result.
        switch (textureStyle)
        {
            case TextureStyle.Texture5Percent:
                return controlPrefix + "shading513";
            case TextureStyle.Texture10Percent:
                return controlPrefix + "shading1023";
            case TextureStyle.Texture20Percent:
                return controlPrefix + "shading2043";
            case TextureStyle.Texture25Percent:
                return controlPrefix + "shading2553";
            case TextureStyle.Texture30Percent:
                return controlPrefix + "shading3063";
            case TextureStyle.Texture40Percent:
                return controlPrefix + "shading4083";
            case TextureStyle.Texture50Percent:
                return controlPrefix + "shading5103";
            case TextureStyle.Texture60Percent:
                return controlPrefix + "shading6123";
            case TextureStyle.Texture70Percent:
                return controlPrefix + "shading7143";
            case TextureStyle.Texture75Percent:
                return controlPrefix + "shading7667";
            case TextureStyle.Texture80Percent:
                return controlPrefix + "shading8163";
            case TextureStyle.Texture90Percent:
                return controlPrefix + "shading9183";
            case TextureStyle.TextureDarkHorizontal:
                return controlPrefix + "shdhoriz";
            case TextureStyle.TextureDarkVertical:
                return controlPrefix + "shdvert";
            case TextureStyle.TextureDarkDiagonalDown:
                return controlPrefix + "shdfdiag";
            case TextureStyle.TextureDarkDiagonalUp:
                return controlPrefix + "shdbdiag";
            case TextureStyle.TextureDarkCross:
                return controlPrefix + "shdcross";
            case TextureStyle.TextureDarkDiagonalCross:
                return controlPrefix + "shddcross";
            case TextureStyle.TextureHorizontal:
                return controlPrefix + "shghoriz";
            case TextureStyle.TextureVertical:
                return controlPrefix + "shgvert";
            case TextureStyle.TextureDiagonalDown:
                return controlPrefix + "shgfdiag";
            case TextureStyle.TextureDiagonalUp:
                return controlPrefix + "shgbdiag";
            case TextureStyle.TextureCross:
                return controlPrefix + "shgcross";
            case TextureStyle.TextureDiagonalCross:
                return controlPrefix + "shgdcross";
            case TextureStyle.Texture2Pt5Percent:
                return controlPrefix + "shading253";
            case TextureStyle.Texture7Pt5Percent:
                return controlPrefix + "shading763";
            case TextureStyle.Texture12Pt5Percent:
                return controlPrefix + "shading1283";
            case TextureStyle.Texture15Percent:
                return controlPrefix + "shading1533";
            case TextureStyle.Texture17Pt5Percent:
                return controlPrefix + "shading1788";
            case TextureStyle.Texture22Pt5Percent:
                return string.Empty;
            case TextureStyle.Texture27Pt5Percent:
                return controlPrefix + "shading2808";
            case TextureStyle.Texture32Pt5Percent:
                return controlPrefix + "shading3318";
            case TextureStyle.Texture35Percent:
                return controlPrefix + "shading3573";
            case TextureStyle.Texture37Pt5Percent:
                return controlPrefix + "shading3828";
            case TextureStyle.Texture42Pt5Percent:
                return controlPrefix + "shading4338";
            case TextureStyle.Texture45Percent:
                return controlPrefix + "shading4590";
            case TextureStyle.Texture47Pt5Percent:
                return controlPrefix + "shading4848";
            case TextureStyle.Texture52Pt5Percent:
                return controlPrefix + "shading5358";
            case TextureStyle.Texture55Percent:
                return controlPrefix + "shading5613";
            case TextureStyle.Texture57Pt5Percent:
                return controlPrefix + "shading5868";
            case TextureStyle.Texture62Pt5Percent:
                return controlPrefix + "shading6378";
            case TextureStyle.Texture65Percent:
                return controlPrefix + "shading6633";
            case TextureStyle.Texture67Pt5Percent:
                return controlPrefix + "shading6888";
            case TextureStyle.Texture72Pt5Percent:
                return controlPrefix + "shading7398";
            case TextureStyle.Texture77Pt5Percent:
                return controlPrefix + "shading7908";
            case TextureStyle.Texture82Pt5Percent:
                return controlPrefix + "shading8418";
            case TextureStyle.Texture85Percent:
                return controlPrefix + "shading8673";
            case TextureStyle.Texture87Pt5Percent:
                return controlPrefix + "shading8928";
            case TextureStyle.Texture92Pt5Percent:
                return controlPrefix + "shading9438";
            case TextureStyle.Texture95Percent:
                return controlPrefix + "shading9693";
            case TextureStyle.Texture97Pt5Percent:
                return controlPrefix + "shading9948";
        }
        // Reached for any value without a case, including integers outside the declared members,
        // since a C# enum variable can hold any value of its underlying type.
        return string.Empty;
    }

    /// <summary>
    /// Writes one section: first its definition words (break type, orientation, text direction,
    /// settings flags and page setup), then its content from ScanSection. The output goes to the
    /// shared section buffer, so each call appends after whatever earlier calls left there.
    /// </summary>
    private void WriteSection2(Section section)
    {
        // The header words are collected separately so they reach the section buffer as one block,
        // ahead of the section content.
        RtfBuffer rtfWriter = new RtfBuffer();
        rtfWriter.AppendText(controlPrefix + "\\sectd ");
        // Only these four break types write a word. Any other BreakCode value adds nothing to the
        // header.
        switch (section.BreakCode)
        {
            case SectionBreakType.NoBreak:
                rtfWriter.AppendText(controlPrefix + "\\sbkpage");
                break;
            case SectionBreakType.NewColumn:
                rtfWriter.AppendText(controlPrefix + "\\sbkcol");
                break;
            case SectionBreakType.EvenPage:
                rtfWriter.AppendText(controlPrefix + "\\sbkeven");
                break;
            case SectionBreakType.Oddpage:
                rtfWriter.AppendText(controlPrefix + "\\sbkodd");
                break;
        }
        // Only landscape adds a word; any other orientation writes nothing here.
        if (section.PageSetup.Orientation == PageOrientation.Landscape)
        {
            rtfWriter.AppendText(controlPrefix + "\\lndscpsxn");
        }
        // The two direction cases exclude each other. Any other TextDirection value adds no word
        // here.
        if (section.TextDirection == TextDirection.TopToBottomRotated)
        {
            rtfWriter.AppendText(controlPrefix + "\\horzvert" + controlPrefix + "\\vertsect");
        }
        else if (section.TextDirection == TextDirection.RightToLeft)
        {
            rtfWriter.AppendText(controlPrefix + "\\rtlsect" + controlPrefix + "\\rtlgutter");
        }
        // Appended on every call, after any direction words written above.
        rtfWriter.AppendText(controlPrefix + "\\ltrsect");
        // Each of these two settings adds its word only when it is false. A document with both set
        // to true adds neither word.
        if (!document.Settings.IncludeMarginsInPageSize)
        {
            rtfWriter.AppendText(controlPrefix + "\\pgwsxn");
        }
        if (!document.Settings.BorderSurroundsHeaderFooter)
        {
            rtfWriter.AppendText(controlPrefix + "\\pgbrdrhsxn");
        }
        // WritePageSetup returns a string that is appended like the literal words, so the page
        // setup text always follows every flag word in the header.
        rtfWriter.AppendText(WritePageSetup(section.PageSetup));
        // Header first, then body: swapping these two calls would put the section's content before
        // its definition words.
        GetSectionBuffer().AppendAll(rtfWriter);
        GetSectionBuffer().AppendAll(ScanSection(section));
        // The newline closes this section's output, so the next section written to the buffer
        // starts on its own line.
        GetSectionBuffer().AppendText(Environment.NewLine);
    }
}

/*
 * Turns section and page-setup settings into the text written at the start of each section, using
 * one fixed code fragment per setting and separate helpers for texture and page-number styles.
 * WriteSection builds the text in the order break type, orientation, text direction, three fixed
 * codes, the GetPageSetupCode output and two compatibility flags, then appends the whole block and
 * a newline to the EvenHeaderBuilder() target. GetPageSetupCode writes page size and margins only
 * when they differ from fixed defaults, scaling lengths by 20. It ends with the border and column
 * output of WriteBorders and WriteColumns. Each fragment begins with Separator, and numeric values
 * follow the fragment they belong to.
 */
using System;
using WelriTec;
using WelriTec.Documents;

internal partial class RtfWriter : DocumentWriterBase
{
    /// <summary>
    /// Maps each TextureStyle to one fixed code fragment, built as Separator plus the
    /// BookmarkStart.b result for that case's literal with argument 3. Several styles share the
    /// same literal, so different textures can produce identical output.
    /// </summary>
    private string GetTextureCode(TextureStyle style)
    {
        switch (style)
        {
            // Each case returns at once, so the order of cases does not matter and only one
            // fragment is ever produced per call.
            case TextureStyle.Texture5Percent:
                return Separator + BookmarkStart.b("<+08W+;0?(7@+09+=.>",3);
            case TextureStyle.Texture10Percent:
                return Separator + BookmarkStart.b("<+08W+;0?(7@+09+=%>",3);
            case TextureStyle.Texture20Percent:
                return Separator + BookmarkStart.b("<+08W+;0?(7@+09+<,>",3);
            case TextureStyle.Texture25Percent:
                return Separator + BookmarkStart.b("<+08W+;0?(7@+09+</>",3);
            case TextureStyle.Texture30Percent:
                return Separator + BookmarkStart.b("<+08W+;0?(7@+09+=/>",3);
            case TextureStyle.Texture40Percent:
                return Separator + BookmarkStart.b("<+08W+;0?(7@+09+=->",3);
            case TextureStyle.Texture50Percent:
                return Separator + BookmarkStart.b("<+08W+;0?(7@+09+<+>",3);
            case TextureStyle.Texture60Percent:
                return Separator + BookmarkStart.b("<+08W+;0?(7@+09+=)>",3);
            case TextureStyle.Texture70Percent:
                return Separator + BookmarkStart.b("<+08W+;0?(7@+09+=,>",3);
            case TextureStyle.Texture75Percent:
                return Separator + BookmarkStart.b("<+08W+;0?(7@+09+<.>",3);
            case TextureStyle.Texture80Percent:
                return Separator + BookmarkStart.b("<+08W+;0?(7@+09+=*>",3);
            case TextureStyle.Texture90Percent:
                return Separator + BookmarkStart.b("<+08W+;0?(7@+09+=0>",3);
            case TextureStyle.TextureDarkHorizontal:
                return Separator + BookmarkStart.b("<+08W+;0?(7@+09+<;>",3);
            case TextureStyle.TextureDarkVertical:
                return Separator + BookmarkStart.b("<+08W+;0?(7@+09+=?>",3);
            case TextureStyle.TextureDarkDiagonalDown:
                return Separator + BookmarkStart.b("<+08W+;0?(7@+09+=,>",3);
            case TextureStyle.TextureDarkDiagonalUp:
                return Separator + BookmarkStart.b("<+08W+;0?(7@+09+=:>",3);
            case TextureStyle.TextureDarkCross:
                return Separator + BookmarkStart.b("<+08W+;0?(7@+09+</>",3);
            case TextureStyle.TextureDarkDiagonalCross:
                return Separator + BookmarkStart.b("<+08W+;0?(7@+09+=?>",3);
            case TextureStyle.TextureHorizontal:
                return Separator + BookmarkStart.b("<+08W+;0?(7@+09+</>",3);
            case TextureStyle.TextureVertical:
                return Separator + BookmarkStart.b("<+08W+;0?(7@+09+<*>",3);
            case TextureStyle.TextureDiagonalDown:
                return Separator + BookmarkStart.b("<+08W+;0?(7@+09+</>",3);
            case TextureStyle.TextureDiagonalUp:
                return Separator + BookmarkStart.b("<+08W+;0?(7@+09+=0>",3);
            case TextureStyle.TextureCross:
                return Separator + BookmarkStart.b("<+08W+;0?(7@+09+=->",3);
            case TextureStyle.TextureDiagonalCross:
                return Separator + BookmarkStart.b("<+08W+;0?(7@+09+<+>",3);
            case TextureStyle.Texture2Pt5Percent:
                return Separator + BookmarkStart.b("<+08W+;0?(7@+09+</>",3);
            case TextureStyle.Texture7Pt5Percent:
                return Separator + BookmarkStart.b("<+08W+;0?(7@+09+<->",3);
            case TextureStyle.Texture12Pt5Percent:
                return Separator + BookmarkStart.b("<+08W+;0?(7@+09+=.>",3);
            case TextureStyle.Texture15Percent:
                return Separator + BookmarkStart.b("<+08W+;0?(7@+09+<*>",3);
            case TextureStyle.Texture17Pt5Percent:
                return Separator + BookmarkStart.b("<+08W+;0?(7@+09+<:>",3);
            case TextureStyle.Texture27Pt5Percent:
                return Separator + BookmarkStart.b("<+08W+;0?(7@+09+<->",3);
            case TextureStyle.Texture32Pt5Percent:
                return Separator + BookmarkStart.b("<+08W+;0?(7@+09+<.>",3);
            case TextureStyle.Texture35Percent:
                return Separator + BookmarkStart.b("<+08W+;0?(7@+09+<0>",3);
            case TextureStyle.Texture37Pt5Percent:
                return Separator + BookmarkStart.b("<+08W+;0?(7@+09+<1>",3);
            case TextureStyle.Texture42Pt5Percent:
                return Separator + BookmarkStart.b("<+08W+;0?(7@+09+=0>",3);
            case TextureStyle.Texture45Percent:
                return Separator + BookmarkStart.b("<+08W+;0?(7@+09+=1>",3);
            case TextureStyle.Texture47Pt5Percent:
                return Separator + BookmarkStart.b("<+08W+;0?(7@+09+<2>",3);
            case TextureStyle.Texture52Pt5Percent:
                return Separator + BookmarkStart.b("<+08W+;0?(7@+09+<3>",3);
            case TextureStyle.Texture55Percent:
                return Separator + BookmarkStart.b("<+08W+;0?(7@+09+<9>",3);
            case TextureStyle.Texture57Pt5Percent:
                return Separator + BookmarkStart.b("<+08W+;0?(7@+09+<8>",3);
            case TextureStyle.Texture62Pt5Percent:
                return Separator + BookmarkStart.b("<+08W+;0?(7@+09+<5>",3);
            case TextureStyle.Texture65Percent:
                return Separator + BookmarkStart.b("<+08W+;0?(7@+09+<6>",3);
            case TextureStyle.Texture67Pt5Percent:
                return Separator + BookmarkStart.b("<+08W+;0?(7@+09+<7>",3);
            case TextureStyle.Texture72Pt5Percent:
                return Separator + BookmarkStart.b("<+08W+;0?(7@+09+<4>",3);
            case TextureStyle.Texture77Pt5Percent:
                return Separator + BookmarkStart.b("<+08W+;0?(7@+09+<?>",3);
            case TextureStyle.Texture82Pt5Percent:
                return Separator + BookmarkStart.b("<+08W+;0?(7@+09+<6>",3);
            case TextureStyle.Texture85Percent:
                return Separator + BookmarkStart.b("<+08W+;0?(7@+09+=)>",3);
            case TextureStyle.Texture87Pt5Percent:
                return Separator + BookmarkStart.b("<+08W+;0?(7@+09+=(>",3);
            case TextureStyle.Texture92Pt5Percent:
                return Separator + BookmarkStart.b("<+08W+;0?(7@+09+=+>",3);
            case TextureStyle.Texture95Percent:
                return Separator + BookmarkStart.b("<+08W+;0?(7@+09+=*>",3);
            case TextureStyle.Texture97Pt5Percent:
                return Separator + BookmarkStart.b("<+08W+;0?(7@+09+=)>",3);
            // Any style without a case gets string.Empty, so a caller that appends the result
            // writes nothing, not even a Separator.
            default :
                return string.Empty;
        }
    }

    /// <summary>
    /// Writes the section's begin part related information.
    /// </summary>
    private void WriteSection(Section section)
    {
        // The section text is collected in a local builder and handed on only at the end, so the
        // block goes to the output as one piece followed by a newline.
        TextBuilder builder = new TextBuilder();
        // This opening fragment is written for every section, before anything that depends on the
        // section's settings.
        builder.Append(Separator + BookmarkStart.b("<+6*+;-@+==+==+=;",4));
        // Only NoBreak, NewColumn, EvenPage and Oddpage add a fragment. NewPage and any value
        // without a case add nothing.
        switch (section.BreakCode)
        {
            case SectionBreakType.NoBreak:
                builder.Append(Separator + BookmarkStart.b("<+5+",4));
                break;
            case SectionBreakType.NewColumn:
                builder.Append(Separator + BookmarkStart.b("<+2,",4));
                break;
            case SectionBreakType.NewPage:
                break;
            case SectionBreakType.EvenPage:
                builder.Append(Separator + BookmarkStart.b("<+75",4));
                break;
            case SectionBreakType.Oddpage:
                builder.Append(Separator + BookmarkStart.b("<+7*",4));
                break;
        }

        // Only Landscape adds a fragment. Other orientations write nothing here.
        if (section.PageSetup.Orientation == PageOrientation.Landscape)
        {
            builder.Append(Separator + BookmarkStart.b("<+6-",4));
        }

        // Text direction has three outcomes: the enum's default value, RightToLeft, or nothing for
        // any other value.
        if (section.TextDirection == default(TextDirection))
        {
            builder.Append(Separator + BookmarkStart.b("",4));
        }
        else if (section.TextDirection == TextDirection.RightToLeft)
        {
            builder.Append(Separator + BookmarkStart.b("<+76",4));
        }

        // These three fragments are written unconditionally, after the direction code and before
        // the page-setup text.
        builder.Append(Separator + BookmarkStart.b("<+76",4));
        builder.Append(Separator + BookmarkStart.b("<+6-",4));
        builder.Append(Separator + BookmarkStart.b("<+08",4));
        // Page size, margins, header and footer options, numbering, grid, borders and columns all
        // come from this one call, placed after the fixed fragments.
        builder.Append(GetPageSetupCode(section.PageSetup));

        // The fragment is added when the result of ᜀ().ᜁ for DontVertAlignInTxbx is false, the
        // opposite sense to the check below.
        if (!section.Document.Settings.ᜀ().ᜁ(CompatibilityOptions.DontVertAlignInTxbx))
            builder.Append(Separator + BookmarkStart.b("<+65",4));

        // This fragment is added only when ᜀ().ᜁ returns true for DontBlnSbDbWid.
        if (section.Document.Settings.ᜀ().ᜁ(CompatibilityOptions.DontBlnSbDbWid))
            builder.Append(Separator + BookmarkStart.b("<+05",4));

        // EvenHeaderBuilder() is called once for the text and again for the newline, so both
        // appends rely on it returning the same target.
        EvenHeaderBuilder().Append(builder.ToString());
        EvenHeaderBuilder().Append(Environment.NewLine);
    }

    /// <summary>
    /// Builds the PageSetup information.
    /// </summary>
    private string GetPageSetupCode(PageSetup pageSetup)
    {
        // Fragments are appended in a fixed order. Each numeric value is appended directly after
        // its code with no delimiter of its own.
        TextBuilder sb = new TextBuilder();

        // write the vertical header margin
        if (pageSetup.HeaderDistance > 0)
        {
            // A zero or negative distance writes neither the code nor a number. Otherwise the
            // product with 20 is appended as is, without the rounding used for sizes below.
            sb.Append(Separator + BookmarkStart.b("<+)<.+%+",18));
            sb.Append(pageSetup.HeaderDistance * 20);
        }

        // write the vertical footer margin
        if (pageSetup.FooterDistance > 0)
        {
            sb.Append(Separator + BookmarkStart.b("<+)<,+%+",18));
            sb.Append(pageSetup.FooterDistance * 20);
        }

        // Each alignment case appends Separator plus its own BookmarkStart.b result. A value
        // without a case appends nothing.
        switch (pageSetup.VerticalAlignment)
        {
            case PageAlignment.Top:
                sb.Append(Separator + BookmarkStart.b("",18));
                break;
            case PageAlignment.Middle:
                sb.Append(Separator + BookmarkStart.b("",18));
                break;
            case PageAlignment.Justified:
                sb.Append(Separator + BookmarkStart.b("",18));
                break;
            case PageAlignment.Bottom:
                sb.Append(Separator + BookmarkStart.b("",18));
                break;
        }

        // Each of these two header/footer options adds one fragment only when its flag is set.
        if (pageSetup.DifferentFirstPageHeaderFooter)
        {
            sb.Append(Separator + BookmarkStart.b("<+)<)<\"<$0",18));
        }

        if (pageSetup.DifferentOddAndEvenPagesHeaderFooter)
        {
            sb.Append(Separator + BookmarkStart.b("<+)+(2(/(*+)*.*-",18));
        }

        // write the page Width
        if (pageSetup.PageSize.Width != 612)
        {
            // Lengths are scaled by 20 and rounded to int, e.g. a width of 595.3 gives 11906.
            // Math.Round rounds a midpoint to even, so 1800.5 becomes 1800. A width of exactly 612
            // writes nothing for this dimension.
            sb.Append(Separator + BookmarkStart.b("<+.+/;&\'<+:*+;(8/,0*A&38",18));
            sb.Append((int)Math.Round(pageSetup.PageSize.Width * 20));
        }

        // write the page Height
        if (pageSetup.PageSize.Height != 792)
        {
            // Height follows the same pattern as width, skipped only at exactly 792, and uses the
            // same literal passed to BookmarkStart.b.
            sb.Append(Separator + BookmarkStart.b("<+.+/;&\'<+:*+;(8/,0*A&38",18));
            sb.Append((int)Math.Round(pageSetup.PageSize.Height * 20));
        }

        // write page margins
        if (pageSetup.Margins.Left != 90)
        {
            // Each margin is compared with its own fixed value (90 for left and right, 72 for top
            // and bottom) and written, scaled and rounded, only when different.
            sb.Append(Separator + BookmarkStart.b("<+.+/;&\'<-<$0+3'(8",18));
            sb.Append((int)Math.Round(pageSetup.Margins.Left * 20));
        }

        if (pageSetup.Margins.Right != 90)
        {
            sb.Append(Separator + BookmarkStart.b("<+.+/;&\'</<#38",18));
            sb.Append((int)Math.Round(pageSetup.Margins.Right * 20));
        }

        if (pageSetup.Margins.Top != 72)
        {
            sb.Append(Separator + BookmarkStart.b("<+.+/;&\'<%<\"*28",18));
            sb.Append((int)Math.Round(pageSetup.Margins.Top * 20));
        }

        if (pageSetup.Margins.Bottom != 72)
        {
            sb.Append(Separator + BookmarkStart.b("<+.+/;&\'<$<'-28",18));
            sb.Append((int)Math.Round(pageSetup.Margins.Bottom * 20));
        }

        // Gutter and default tab width are written unconditionally, so a zero gutter still emits
        // its code followed by 0.
        sb.Append(Separator + BookmarkStart.b("<+.+/;&\'<4",18));
        sb.Append((int)Math.Round(pageSetup.Margins.Gutter * 20));

        sb.Append(Separator + BookmarkStart.b("<+)<\"+0<-+",18));
        sb.Append((int)Math.Round(pageSetup.DefaultTabWidth * 20));

        // Numbering data is written only when restarting: two codes, then the starting number,
        // then the style fragment. Without a restart, PageNumberStyle is not written at all.
        if (pageSetup.RestartPageNumbering)
        {
            sb.Append(Separator + BookmarkStart.b("<+)<*<.<.<",18));
            sb.Append(Separator + BookmarkStart.b("<+)<&+4*",18));
            sb.Append(pageSetup.PageStartingNumber);
            sb.Append(GetPageNumberStyleCode(pageSetup.PageNumberStyle));
        }

        // Both grid codes and the scaled LinePitch are always written. LinePitch is appended
        // without rounding, so its text follows the property's type.
        sb.Append(Separator + BookmarkStart.b("<+)<$-(.(.+>",18));
        sb.Append(Separator + BookmarkStart.b("<+)<$4*>",18));
        sb.Append(pageSetup.LinePitch * 20);

        // Only the LinesOnly pitch type adds an extra fragment. Any other pitch type adds nothing
        // here.
        if (pageSetup.PitchType == GridPitchType.LinesOnly)
        {
            sb.Append(Separator + BookmarkStart.b("<+)<$0<-<.<.<",18));
        }

        // Borders and columns come last. The columns call requires OwnerBase to be a Section;
        // otherwise the as-cast yields null and reading Columns throws NullReferenceException.
        sb.Append(WriteBorders(pageSetup.Borders));
        sb.Append(WriteColumns(((pageSetup.OwnerBase) as Section).Columns));
        return sb.ToString();
    }

    /// <summary>
    /// Returns one fragment for the four Roman and letter styles. Every other style, including
    /// plain numbers, falls to the default case, so a fragment is always returned.
    /// </summary>
    private string GetPageNumberStyleCode(PageNumberStyle numStyle)
    {
        switch (numStyle)
        {
            case PageNumberStyle.RomanUpper:
                return Separator + BookmarkStart.b("<+)<.<-<",17);
            case PageNumberStyle.RomanLower:
                return Separator + BookmarkStart.b("<+)<.<,<",17);
            case PageNumberStyle.LetterUpper:
                return Separator + BookmarkStart.b("<+)<+<)<",17);
            case PageNumberStyle.LetterLower:
                return Separator + BookmarkStart.b("<+)<+<(<",17);
            default:
                return Separator + BookmarkStart.b("",17);
        }
    }
}

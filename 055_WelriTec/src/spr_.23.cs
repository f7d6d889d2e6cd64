/*
 * Writes a section's page layout through the writer held in nzz: margins, page size and
 * orientation, page numbering, line numbering, the section break kind, and footnote and endnote
 * options with their number formats. Lengths are multiplied by 20 before output. Margins are
 * rounded to whole numbers here, while the other lengths are passed to ᜁ. Each writer opens with
 * nzz.ᜃ (nzz.ᜂ for the section break), passes a name from ColumnCollection.b with the odc entry
 * looked up by that same name, and ends with the parameterless nzz.ᜁ, so that call order must be
 * kept. The footnote path also clears the obx and obw fields.
 */
using WelriTec;
using WelriTec.Collections;
using WelriTec.Documents;
using System;

internal partial class sprᬶ : IDisposable
{
    /// <summary>
    /// Writes the four margins, the optional footer and header distances, and then the gutter, in
    /// that fixed order, inside one nzz.ᜃ … nzz.ᜁ() bracket.
    /// </summary>
    private void WritePageMargins(PageSetup pageSetup)
    {
        // Every name below comes from ColumnCollection.b with this seed, and each one is also used
        // as the key into odc.
        int seed = 10;
        int pageSetupValue;

        this.nzz.ᜃ(ColumnCollection.b("狾尀崂猄嵆崈笊磌笎愐崒笖惘崚忮崜属尠笢嬄崦幨昪", seed), this.odc[ColumnCollection.b("狾尀崂猄嵆崈笊磌笎愐崒笖惘崚忮崜属尠笢嬄崦幨昪", seed)]);
        // Math.Round uses banker's rounding by default, so 36.3 gives 726, but an exact half such
        // as 0.125 * 20 = 2.5 gives 2, not 3.
        pageSetupValue = (int)Math.Round(pageSetup.Margins.Top * 20f);
        this.nzz.ᜁ(ColumnCollection.b("狾尀崂猄嵆崈笊磌笎愐崒笖惘崚忮崜属尠笢嬄崦幨昪", seed), this.odc[ColumnCollection.b("狾尀崂猄嵆崈笊磌笎愐崒笖惘崚忮崜属尠笢嬄崦幨昪", seed)], pageSetupValue.ToString());
        pageSetupValue = (int)Math.Round(pageSetup.Margins.Right * 20f);
        this.nzz.ᜁ(ColumnCollection.b("狾尀崂猄嵆崈笊磌笎愐崒笖惘崚忮崜属尠笢嬄崦幨昪", seed), this.odc[ColumnCollection.b("狾尀崂猄嵆崈笊磌笎愐崒笖惘崚忮崜属尠笢嬄崦幨昪", seed)], pageSetupValue.ToString());
        pageSetupValue = (int)Math.Round(pageSetup.Margins.Bottom * 20f);
        this.nzz.ᜁ(ColumnCollection.b("狾尀崂猄嵆崈笊磌笎愐崒笖惘崚忮崜属尠笢嬄崦幨昪", seed), this.odc[ColumnCollection.b("狾尀崂猄嵆崈笊磌笎愐崒笖惘崚忮崜属尠笢嬄崦幨昪", seed)], pageSetupValue.ToString());
        pageSetupValue = (int)Math.Round(pageSetup.Margins.Left * 20f);
        this.nzz.ᜁ(ColumnCollection.b("狾尀崂猄嵆崈笊磌笎愐崒笖惘崚忮崜属尠笢嬄崦幨昪", seed), this.odc[ColumnCollection.b("狾尀崂猄嵆崈笊磌笎愐崒笖惘崚忮崜属尠笢嬄崦幨昪", seed)], pageSetupValue.ToString());

        // The footer distance is written only when the owning section's properties contain this
        // key; otherwise the attribute is left out entirely rather than written as zero.
        if (pageSetup.OwnerSection.SectPr.HasKey(2330))
        {
            // Unlike the margins, this value is not rounded here; the scaled float goes straight
            // to ᜁ.
            this.nzz.ᜁ(ColumnCollection.b("狾尀崂猄嵆崈笊磌笎愐崒笖惘崚忮崜属尠笢嬄崦幨昪", seed), this.odc[ColumnCollection.b("狾尀崂猄嵆崈笊磌笎愐崒笖惘崚忮崜属尠笢嬄崦幨昪", seed)], ᜁ(pageSetup.FooterDistance * 20f));
        }

        // The header distance follows the same rule as the footer, keyed separately, so either one
        // can appear without the other.
        if (pageSetup.OwnerSection.SectPr.HasKey(2320))
        {
            this.nzz.ᜁ(ColumnCollection.b("狾尀崂猄嵆崈笊磌笎愐崒笖惘崚忮崜属尠笢嬄崦幨昪", seed), this.odc[ColumnCollection.b("狾尀崂猄嵆崈笊磌笎愐崒笖惘崚忮崜属尠笢嬄崦幨昪", seed)], ᜁ(pageSetup.HeaderDistance * 20f));
        }

        // The gutter is written last, after the optional distances, so it is always present even
        // when neither distance is.
        pageSetupValue = (int)Math.Round(pageSetup.Margins.Gutter * 20f);
        this.nzz.ᜁ(ColumnCollection.b("狾尀崂猄嵆崈笊磌笎愐崒笖惘崚忮崜属尠笢嬄崦幨昪", seed), this.odc[ColumnCollection.b("狾尀崂猄嵆崈笊磌笎愐崒笖惘崚忮崜属尠笢嬄崦幨昪", seed)], pageSetupValue.ToString());
        // Closes the group opened by nzz.ᜃ at the start of the method; skipping it would leave
        // that group open for the next writer.
        this.nzz.ᜁ();
    }

    /// <summary>
    /// Writes width, height and, for landscape only, an orientation value.
    /// </summary>
    private void WritePageSize(PageSetup pageSetup)
    {
        int seed = 15;
        bool isLandscape = pageSetup.Orientation == PageOrientation.Landscape;
        float width = pageSetup.PageSize.Width * 20f;
        float height = pageSetup.PageSize.Height * 20f;
        float pageSizeWidth = width;
        float pageSizeHeight = height;

        // In landscape the larger side must be the width. A 612 x 792 page becomes 12240 x 15840
        // after scaling and is swapped to 15840 x 12240. A page that is already wider is left as
        // it is.
        if (isLandscape && width < height)
        {
            pageSizeWidth = height;
            pageSizeHeight = width;
        }

        this.nzz.ᜃ(ColumnCollection.b("箂笠箄崓崥崦崃唀眿", seed), this.odc[ColumnCollection.b("箂笠箄崓崥崦崃唀眿", seed)]);
        this.nzz.ᜁ(ColumnCollection.b("箂笠箄崓崥崦崃唀眿", seed), this.odc[ColumnCollection.b("箂笠箄崓崥崦崃唀眿", seed)], ᜁ(pageSizeWidth));
        this.nzz.ᜁ(ColumnCollection.b("箂笠箄崓崥崦崃唀眿", seed), this.odc[ColumnCollection.b("箂笠箄崓崥崦崃唀眿", seed)], ᜁ(pageSizeHeight));

        // Portrait pages write no orientation attribute at all.
        if (isLandscape)
        {
            this.nzz.ᜁ(ColumnCollection.b("箂笠箄崓崥崦崃唀眿", seed), this.odc[ColumnCollection.b("箂笠箄崓崥崦崃唀眿", seed)], ColumnCollection.b("箂笠箄崓崥崦崃唀眿", seed));
        }

        this.nzz.ᜁ();
    }

    /// <summary>
    /// Writes the page number style and, only when numbering restarts, the starting number.
    /// </summary>
    private void WritePageNumbering(PageSetup pageSetup)
    {
        int seed = 19;
        string str;

        this.nzz.ᜃ(ColumnCollection.b("崲笺唦尧崔您崂崼崸崳崘愽嵆崹", seed), this.odc[ColumnCollection.b("崲笺唦尧崔您崂崼崸崳崘愽嵆崹", seed)]);
        // The style text comes from this.ᜀ, which receives the enum value.
        str = this.ᜀ(pageSetup.PageNumberStyle);
        this.nzz.ᜁ(ColumnCollection.b("崲笺唦尧崔您崂崼崸崳崘愽嵆崹", seed), this.odc[ColumnCollection.b("崲笺唦尧崔您崂崼崸崳崘愽嵆崹", seed)], str);

        // When numbering does not restart, PageStartingNumber is ignored, even if it is set.
        if (pageSetup.RestartPageNumbering)
        {
            this.nzz.ᜁ(ColumnCollection.b("崲笺唦尧崔您崂崼崸崳崘愽嵆崹", seed), this.odc[ColumnCollection.b("崲笺唦尧崔您崂崼崸崳崘愽嵆崹", seed)], pageSetup.PageStartingNumber.ToString());
        }

        this.nzz.ᜁ();
    }

    /// <summary>
    /// Writes line-numbering settings, skipping the whole element only when nothing would be worth
    /// writing.
    /// </summary>
    private void WriteLineNumbering(PageSetup pageSetup)
    {
        int seed = 13;

        // All four tests must hold to skip. With HasLineNumbering false but both start value and
        // step non-zero, the element is still written.
        if (!pageSetup.HasLineNumbering
            && pageSetup.LineNumberingRestartMode == LineNumberingRestartMode.None
            && (pageSetup.LineNumberingStartValue == 0 || pageSetup.LineNumberingStep == 0)
            && pageSetup.LineNumberingDistanceFromText == 0f)
        {
            return;
        }

        this.nzz.ᜃ(ColumnCollection.b("崃啂啀啁啃啀啌啊痃", seed), this.odc[ColumnCollection.b("崃啂啀啁啃啀啌啊痃", seed)]);

        // A zero start value is treated as unset, and no attribute is written for it.
        if (pageSetup.LineNumberingStartValue != 0)
        {
            // The stored value is one below the start, so a start of 1 is written as "0" and a
            // start of 5 as "4".
            int startValue = pageSetup.LineNumberingStartValue - 1;
            this.nzz.ᜁ(ColumnCollection.b("崃啂啀啁啃啀啌啊痃", seed), this.odc[ColumnCollection.b("崃啂啀啁啃啀啌啊痃", seed)], startValue.ToString());
        }

        if (pageSetup.LineNumberingDistanceFromText != 0f)
        {
            // The distance is scaled by 20 like the other lengths, for example 18 becomes 360, and
            // passed to ᜁ.
            this.nzz.ᜁ(ColumnCollection.b("崃啂啀啁啃啀啌啊痃", seed), this.odc[ColumnCollection.b("崃啂啀啁啃啀啌啊痃", seed)], ᜁ(pageSetup.LineNumberingDistanceFromText * 20f));
        }

        if (pageSetup.LineNumberingStep != 0)
        {
            // The step is written unscaled; a step of 5 is written as "5".
            int step = pageSetup.LineNumberingStep;
            this.nzz.ᜁ(ColumnCollection.b("崃啂啀啁啃啀啌啊痃", seed), this.odc[ColumnCollection.b("崃啂啀啁啃啀啌啊痃", seed)], step.ToString());
        }

        // Only the three listed modes write an attribute; None and any other value write nothing
        // here.
        switch (pageSetup.LineNumberingRestartMode)
        {
            case LineNumberingRestartMode.RestartPage:
                this.nzz.ᜁ(ColumnCollection.b("崃啂啀啁啃啀啌啊痃", seed), this.odc[ColumnCollection.b("崃啂啀啁啃啀啌啊痃", seed)], ColumnCollection.b("崃啂啀啁啃啀啌啊痃", seed));
                break;
            case LineNumberingRestartMode.RestartSection:
                this.nzz.ᜁ(ColumnCollection.b("崃啂啀啁啃啀啌啊痃", seed), this.odc[ColumnCollection.b("崃啂啀啁啃啀啌啊痃", seed)], ColumnCollection.b("崃啂啀啁啃啀啌啊痃", seed));
                break;
            case LineNumberingRestartMode.Continuous:
                this.nzz.ᜁ(ColumnCollection.b("崃啂啀啁啃啀啌啊痃", seed), this.odc[ColumnCollection.b("崃啂啀啁啃啀啌啊痃", seed)], ColumnCollection.b("崃啂啀啁啃啀啌啊痃", seed));
                break;
        }

        this.nzz.ᜁ();
    }

    /// <summary>
    /// Writes one element whose single value is the break name; it opens with nzz.ᜂ and sets the
    /// value with nzz.ᜀ instead of the ᜃ/ᜁ pair.
    /// </summary>
    private void WriteSectionBreak(SectionBreakType breakType)
    {
        int seed = 2;
        this.nzz.ᜂ(ColumnCollection.b("唰弨尠唳弪啎啯啾崂尕弪啌啊啑崂尕弪啌啊啑", seed), ColumnCollection.b("唰弨尠唳弪啎啯啾崂尕弪啌啊啑崂尕弪啌啊啑", seed), this.odc[ColumnCollection.b("唰弨尠唳弪啎啯啾崂尕弪啌啊啑崂尕弪啌啊啑", seed)]);
        this.nzz.ᜀ(ColumnCollection.b("唰弨尠唳弪啎啯啾崂尕弪啌啊啑崂尕弪啌啊啑", seed), ColumnCollection.b("唰弨尠唳弪啎啯啾崂尕弪啌啊啑崂尕弪啌啊啑", seed), this.odc[ColumnCollection.b("唰弨尠唳弪啎啯啾崂尕弪啌啊啑崂尕弪啌啊啑", seed)], this.GetSectionBreakName(breakType));
        this.nzz.ᜁ();
    }

    private string GetSectionBreakName(SectionBreakType breakType)
    {
        int seed = 3;
        // The four named break types map to their own strings; any other value falls to the
        // default.
        switch (breakType)
        {
            case SectionBreakType.NewColumn:
                return ColumnCollection.b("唰弨尠唫尣嶄眩啇尕啑崯", seed);
            case SectionBreakType.NewPage:
                return ColumnCollection.b("唰弨尠唫尣嶄眩啇尕啑崯", seed);
            case SectionBreakType.EvenPage:
                return ColumnCollection.b("唰弨尠唫尣嶄眩啇尕啑崯", seed);
            case SectionBreakType.Oddpage:
                return ColumnCollection.b("唰弨尠唫尣嶄眩啇尕啑崯", seed);
            default:
                return ColumnCollection.b("唰弨尠唫尣嶄眩啇尕啑崯", seed);
        }
    }

    /// <summary>
    /// With a null section it uses the document-level options on nzy, otherwise the section's own
    /// options; in both cases only non-default options are written. The flag parameter is not read.
    /// </summary>
    private void WriteFootEndnoteOptions(Section section, bool flag)
    {
        FootEndnoteOptions footnoteOptions;
        FootEndnoteOptions endnoteOptions;

        if (section == null)
        {
            // This path returns without touching obx or obw.
            footnoteOptions = this.nzy.FootnoteOptions;
            endnoteOptions = this.nzy.EndnoteOptions;
            if (!footnoteOptions.IsDefault)
            {
                this.WriteFootEndnoteOption(footnoteOptions);
            }
            if (!endnoteOptions.IsDefault)
            {
                this.WriteFootEndnoteOption(endnoteOptions);
            }
            return;
        }

        footnoteOptions = section.FootnoteOptions;
        endnoteOptions = section.EndnoteOptions;
        if (!footnoteOptions.IsDefault)
        {
            this.WriteFootEndnoteOption(footnoteOptions);
        }
        // obx is cleared after the footnote step whether or not anything was written, and obw
        // after the endnote step, so both are false once this call returns for a section.
        this.obx = false;
        if (!endnoteOptions.IsDefault)
        {
            this.WriteFootEndnoteOption(endnoteOptions);
        }
        this.obw = false;
    }

    /// <summary>
    /// Writes one footnote or endnote element; for any other OptionsType value, nothing is written
    /// and no group is opened.
    /// </summary>
    private void WriteFootEndnoteOption(FootEndnoteOptions options)
    {
        int seed = 12;
        if (options == null)
        {
            return;
        }

        switch (options.OptionsType)
        {
            case FootnoteType.Footnote:
                this.nzz.ᜃ(ColumnCollection.b("嶲唉猐崁啁悎啃啀痓笗崅崐崌崆啀痓", seed), this.odc[ColumnCollection.b("嶲唉猐崁啁悎啃啀痓笗崅崐崌崆啀痓", seed)]);
                // Inside the group the order is this.ᜀ, then the number format, then this.ᜁ; each
                // receives the same options object.
                this.ᜀ(options);
                this.WriteNumberFormat(options);
                this.ᜁ(options);
                this.nzz.ᜁ();
                break;
            case FootnoteType.Endnote:
                this.nzz.ᜃ(ColumnCollection.b("嶲唉猐崁啁悎啃啀痓笗崅崐崌崆啀痓", seed), this.odc[ColumnCollection.b("嶲唉猐崁啁悎啃啀痓笗崅崐崌崆啀痓", seed)]);
                this.ᜀ(options);
                this.WriteNumberFormat(options);
                this.ᜁ(options);
                this.nzz.ᜁ();
                break;
        }
    }

    private void WriteNumberFormat(FootEndnoteOptions options)
    {
        int seed = 14;
        // HasValue(1) gates the format, so options without that value write no number format even
        // though the other parts of the element are still written.
        if (options == null || !options.HasValue(1))
        {
            return;
        }

        // Each listed format passes a pair of ColumnCollection.b results to this.ᜁ; formats not
        // listed here write nothing.
        switch (options.NumberFormat)
        {
            case FootnoteNumberFormat.Arabic:
                this.ᜁ(ColumnCollection.b("怰嶔啘嶌嶃啀啌啊痃", seed), ColumnCollection.b("怰嶔啘嶌嶃啀啌啊痃", seed));
                break;
            case FootnoteNumberFormat.UpperCaseRoman:
                this.ᜁ(ColumnCollection.b("怇祵嶋啙勧啗崂崼崸崳崘柤崟嵚", seed), ColumnCollection.b("怇祵嶋啙勧啗崂崼崸崳崘柤崟嵚", seed));
                break;
            case FootnoteNumberFormat.LowerCaseRoman:
                this.ᜁ(ColumnCollection.b("怲啃啎啌啀啌啊痃", seed), ColumnCollection.b("怲啃啎啌啀啌啊痃", seed));
                break;
            case FootnoteNumberFormat.UpperCaseLetter:
                this.ᜁ(ColumnCollection.b("怨崗啍嶊啕啐啑問唬啰問", seed), ColumnCollection.b("怨崗啍嶊啕啐啑問唬啰問", seed));
                break;
            case FootnoteNumberFormat.LowerCaseLetter:
                this.ᜁ(ColumnCollection.b("恄啛崌啍嶊啕啐啑問唬啰問", seed), ColumnCollection.b("恄啛崌啍嶊啕啐啑問唬啰問", seed));
                break;
            case FootnoteNumberFormat.Chicago:
                this.ᜁ(ColumnCollection.b("怱啘啙啈啀啎啔啐啑問唬啰問", seed), ColumnCollection.b("怱啘啙啈啀啎啔啐啑問唬啰問", seed));
                break;
            case FootnoteNumberFormat.DecimalFullWidth:
                this.ᜁ(ColumnCollection.b("", seed), ColumnCollection.b("", seed));
                break;
            case FootnoteNumberFormat.DecimalEnclosedCircleChinese:
                this.ᜁ(ColumnCollection.b("", seed), ColumnCollection.b("", seed));
                break;
            case FootnoteNumberFormat.IdeographEnclosedCircle:
                this.ᜁ(ColumnCollection.b("", seed), ColumnCollection.b("", seed));
                break;
            case FootnoteNumberFormat.IdeographTraditional:
                this.ᜁ(ColumnCollection.b("", seed), ColumnCollection.b("", seed));
                break;
            case FootnoteNumberFormat.IdeographZodiac:
                this.ᜁ(ColumnCollection.b("", seed), ColumnCollection.b("", seed));
                break;
            case FootnoteNumberFormat.ChineseLegalSimplified:
                this.ᜁ(ColumnCollection.b("帝弨崠崁窃嵒崂崼崸崳崘柤崟嵚崐崲崛崁崚崅崦崌崆啀痓", seed), ColumnCollection.b("帝弨崠崁窃嵒崂崼崸崳崘柤崟嵚崐崲崛崁崚崅崦崌崆啀痓", seed));
                break;
            case FootnoteNumberFormat.ChineseCountingThousand:
                this.ᜁ(ColumnCollection.b("怜嶍啝嶇嵒崂崼崸崳崘柤崟嵚崐崲崛崁崚崅崦崌崆啀痓", seed), ColumnCollection.b("怜嶍啝嶇嵒崂崼崸崳崘柤崟嵚崐崲崛崁崚崅崦崌崆啀痓", seed));
                break;
            case FootnoteNumberFormat.Hebrew1:
                this.ᜁ(ColumnCollection.b("怅啙啁啃商啄啐啑問唬啰問", seed), ColumnCollection.b("怅啙啁啃商啄啐啑問唬啰問", seed));
                break;
            case FootnoteNumberFormat.ArabicAlpha:
                this.ᜁ(ColumnCollection.b("怲啃啎啌啐啑問唬啰問", seed), ColumnCollection.b("怲啃啎啌啐啑問唬啰問", seed));
                break;
            case FootnoteNumberFormat.Hebrew2:
                this.ᜁ(ColumnCollection.b("怛啑啟崥峒笅啞崰啄崊啄崞啗崂崼崸崳崘柤崟嵚", seed), ColumnCollection.b("怛啑啟崥峒笅啞崰啄崊啄崞啗崂崼崸崳崘柤崟嵚", seed));
                break;
            case FootnoteNumberFormat.ArabicAbjad:
                this.ᜁ(ColumnCollection.b("怕嵇嵚崥峒笅啞崰啄崊啄崦啑啌笗崅崐崌崆啀痓", seed), ColumnCollection.b("怕嵇嵚崥峒笅啞崰啄崊啄崦啑啌笗崅崐崌崆啀痓", seed));
                break;
        }
    }
}

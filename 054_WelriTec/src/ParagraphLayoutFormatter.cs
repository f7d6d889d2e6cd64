/*
 * Computes a single paragraph's layout settings when the formatter is constructed. The constructor
 * reads the Paragraph and its surroundings: the table row or frame, neighbouring paragraphs and
 * sections, the list style and the borders. It stores indents, before/after spacing, list-label
 * text and width, and break and border flags on this object through calls such as ozx, paa, pbf
 * and the ipa/ipc/ipd/ipg pairs. The steps run in a fixed order: cell or frame height, paragraph
 * spacing, page and section breaks, list format, then borders. The list step can overwrite indents
 * set by the paragraph-format step, and the border step adds to or zeroes border spacing. List
 * labels are measured with a FontResolver, and tab-following labels are placed by ApplyListTab
 * using a MergeTabs built for the paragraph and its list level.
 */
using System;
using System.Drawing;
using WelriTec;
using WelriTec.Documents;
using WelriTec.Formatting;
using WelriTec.Interface;

/// <summary>
/// An instance is bound to one Paragraph for its whole life, and most values are computed once in
/// the constructor, so later edits to the paragraph are not picked up.
/// </summary>
internal class ParagraphLayoutFormatter : BaseDocumentFormatter
{
    /// <summary>
    /// Assigned in the constructor before any Init step runs; every other method reads the
    /// paragraph through this field or through GetParagraph.
    /// </summary>
    private Paragraph paragraph;
    /// <summary>
    /// These nullable fields are lazy caches: null until the matching getter first runs, then fixed
    /// for the rest of the instance's life.
    /// </summary>
    private bool? isFrame;
    private bool? snapToGrid;
    /// <summary>
    /// Plain storage exposed through FirstLineOffset and SetFirstLineOffset; nothing in this class
    /// computes it.
    /// </summary>
    private float firstLineOffset;
    private bool? isLocked;

    /// <summary>
    /// True only when the first child object is a Break whose BreakType is PageBreak or
    /// ColumnBreak. A paragraph with no children, or whose first child is text or any other kind of
    /// object, gives false.
    /// </summary>
    internal bool StartsWithColumnBreak()
    {
        if (this.GetParagraph().ChildObjects.Count <= 0)
        {
            return false;
        }
        if (!(this.GetParagraph().ChildObjects[0] is WelriTec.Break))
        {
            return false;
        }
        if ((this.GetParagraph().ChildObjects[0] as WelriTec.Break).BreakType == BreakType.PageBreak)
        {
            return true;
        }
        return ((this.GetParagraph().ChildObjects[0] as WelriTec.Break).BreakType == BreakType.ColumnBreak);
    }

    internal float FirstLineOffset() => 
        this.firstLineOffset;

    internal void SetFirstLineOffset(float value)
    {
        this.firstLineOffset = value;
    }

    private Paragraph GetParagraph() => 
        this.paragraph;

    /// <summary>
    /// Reads Format.IsFrame on the first call and returns the cached value afterwards, so a later
    /// change to the format is not seen.
    /// </summary>
    public bool IsFrame()
    {
        if (!this.isFrame.HasValue)
        {
            this.isFrame = new bool?(this.GetParagraph().Format.IsFrame);
        }
        return this.isFrame.Value;
    }

    /// <summary>
    /// Cached in the same way as IsFrame: Format.SnapToGrid is read once on the first call.
    /// </summary>
    public bool SnapToGrid()
    {
        if (!this.snapToGrid.HasValue)
        {
            this.snapToGrid = new bool?(this.GetParagraph().Format.SnapToGrid);
        }
        return this.snapToGrid.Value;
    }

    /// <summary>
    /// Caches the result of the paragraph's adnu() on the first call and returns the cached value
    /// on later calls.
    /// </summary>
    public bool IsLocked()
    {
        if (!this.isLocked.HasValue)
        {
            this.isLocked = new bool?(this.GetParagraph().adnu());
        }
        return this.isLocked.Value;
    }

    protected IDocument GetDocument() => 
        this.paragraph.Document;

    /// <summary>
    /// The paragraph field must be set before the Init calls, because each of them reads it. The
    /// call order matters: InitListFormat runs after InitParagraphFormat and can overwrite its left
    /// and first-line indents. InitBorders runs last and adds to spacing values the earlier steps
    /// have already left in place.
    /// </summary>
    public ParagraphLayoutFormatter(Paragraph paragraph) : base(FormatFlags.None)
    {
        this.euo(true);
        this.paragraph = paragraph;
        this.ApplyCellFrameHeight();
        this.InitParagraphFormat();
        this.InitPageBreaks();
        this.InitListFormat();
        this.InitBorders();
        // Only a paragraph flagged as the start of a section passes anything to pbv; the value is
        // whether admy() returns a non-null object.
        if (paragraph.IsStartOfSection)
        {
            this.pbv(paragraph.admy() != null);
        }
    }

    /// <summary>
    /// A paragraph inside a row with an exact height calls __n5feceb66ffc86f38d952786c(true) when
    /// the absolute row height exceeds 1, then returns without reaching the frame checks.
    /// Otherwise, only a frame paragraph whose FrameHeightRule is not Exact triggers the same call.
    /// </summary>
    private void ApplyCellFrameHeight()
    {
        if (this.paragraph.IsInCell && ((this.paragraph.Owner.Owner as TableRow).HeightType == TableRowHeightType.Exactly))
        {
            float height = (this.paragraph.Owner.Owner as TableRow).Height;
            // A negative height is made positive before the comparison. For example, a row Height
            // of -20 becomes 20, which is greater than 1, so the call is made.
            if (height < 0f)
            {
                height = -height;
            }
            if (height > 1f)
            {
                this.__n5feceb66ffc86f38d952786c(true);
            }
            return;
        }
        if ((this.paragraph == null) || !this.paragraph.Format.IsFrame)
        {
            return;
        }
        // Any frame height rule other than Exact leads to the call below; Exact frames leave it
        // unset.
        bool flag2 = this.paragraph.Format.FrameHeightRule == FrameHeightRule2.Exact;
        if (!flag2)
        {
            this.__n5feceb66ffc86f38d952786c(true);
        }
    }

    /// <summary>
    /// Resolves the list level that applies to the paragraph, settles the left and first-line
    /// indents by precedence, builds the label's character format and text, and measures the label.
    /// The early returns here skip the format.Close() call at the end.
    /// </summary>
    private void InitListFormat()
    {
        ListFormat format;
        ParagraphStyle style;
        ListStyle listStyle;
        ListLevel level;
        ListOverrideItem overrideItem;
        if (this.paragraph.ListFormat.IsEmptyList)
        {
            return;
        }
        // A section-end-mark paragraph with no text gets no list label even when it carries list
        // formatting.
        if (this.paragraph.SectionEndMark && string.IsNullOrEmpty(this.paragraph.Text))
        {
            return;
        }
        format = this.paragraph.GetListFormatForApplyStyle();
        style = this.paragraph.ParaStyle;
        if ((format == null) || (format.CurrentListStyle == null))
        {
            return;
        }
        listStyle = format.CurrentListStyle;
        // The level number defaults to 0 and is replaced by format.ListLevelNumber only when the
        // list format has key 0.
        this.ozv(0);
        if (format.HasKey(0))
        {
            this.ozv(format.ListLevelNumber);
        }
        // When the list style has no levels, level stays null and the whole labelling block below
        // is skipped.
        if (listStyle.Levels.Count > 0)
        {
            level = listStyle.GetNearLevel(this.ozu());
        }
        else
        {
            level = null;
        }
        if (level != null)
        {
            overrideItem = null;
            // A non-empty LFOStyleName is looked up in the document's ListOverrides. When the
            // override has an entry for this level number with OverrideFormatting set, that
            // entry's OverrideListLevel replaces the style's level.
            if ((format.LFOStyleName != null) && (format.LFOStyleName.Length > 0))
            {
                overrideItem = (this.GetDocument() as Document).ListOverrides.afef(format.LFOStyleName);
            }
            if ((overrideItem != null) && overrideItem.mzj().aafd(this.ozu()) && overrideItem.mzj().aafb(this.ozu()).OverrideFormatting)
            {
                level = overrideItem.mzj().aafb(this.ozu()).OverrideListLevel;
            }
            // Indent resolution runs only for numbered and bulleted lists. Each stage may
            // overwrite the previous one, giving the order level, then paragraph style, then the
            // paragraph's own format.
            if ((listStyle.ListType == ListType.Numbered) || (listStyle.ListType == ListType.Bulleted))
            {
                if (level.ParagraphFormat.HasKey(1160))
                {
                    this.__ne29c9c180c6279b0b02abd6a().ipa(level.ParagraphFormat.LeftIndent);
                }
                // When the paragraph's own ListType is NoList, the style's LeftIndent wins if the
                // style has key 1160 or a non-zero indent that differs from the level's. Either
                // way, this applies only when the paragraph's list format lacks key 1.
                if (this.paragraph.ListFormat.ListType == ListType.NoList)
                {
                    if (!this.paragraph.ListFormat.HasKey(1) && (style.ParagraphFormat.HasKey(1160) || ((style.ParagraphFormat.LeftIndent != 0f) && (style.ParagraphFormat.LeftIndent != level.ParagraphFormat.LeftIndent))))
                    {
                        this.__ne29c9c180c6279b0b02abd6a().ipa(style.ParagraphFormat.LeftIndent);
                    }
                }
                else if (!this.paragraph.ListFormat.HasKey(1) && style.ListFormat.HasKey(1) && (style.ParagraphFormat.HasKey(1160) || !level.ParagraphFormat.HasKey(1160)))
                {
                    // For a paragraph with a list type, the style's LeftIndent is used only when
                    // the style's list format has key 1 and the paragraph's does not. In addition,
                    // the style must have key 1160 or the level must lack it.
                    this.__ne29c9c180c6279b0b02abd6a().ipa(style.ParagraphFormat.LeftIndent);
                }
                // A left indent set on the paragraph's own format always has the last word.
                if (this.paragraph.Format.HasKey(1160))
                {
                    this.__ne29c9c180c6279b0b02abd6a().ipa(this.paragraph.Format.LeftIndent);
                }
                // The first-line indent (passed to paa) follows the same level, then style, then
                // paragraph precedence as the left indent above.
                if (level.ParagraphFormat.HasKey(1170))
                {
                    this.paa(level.ParagraphFormat.FirstLineIndent);
                }
                if (this.paragraph.ListFormat.ListType == ListType.NoList)
                {
                    if (!this.paragraph.ListFormat.HasKey(1) && (style.ParagraphFormat.HasKey(1170) || ((style.ParagraphFormat.FirstLineIndent != 0f) && (style.ParagraphFormat.FirstLineIndent != level.ParagraphFormat.FirstLineIndent))))
                    {
                        this.paa(style.ParagraphFormat.FirstLineIndent);
                    }
                }
                else if (!this.paragraph.ListFormat.HasKey(1) && style.ListFormat.HasKey(1) && (style.ParagraphFormat.HasKey(1170) || !level.ParagraphFormat.HasKey(1170)))
                {
                    this.paa(style.ParagraphFormat.FirstLineIndent);
                }
                if (this.paragraph.Format.HasKey(1170))
                {
                    this.paa(this.paragraph.Format.FirstLineIndent);
                }
                // When ozz() is negative and the left indent is still 0, with no left-indent value
                // on either the paragraph or its style, the left indent becomes the magnitude. For
                // example, ozz() of -18 gives a left indent of 18.
                if ((this.ozz() < 0f) && (this.__ne29c9c180c6279b0b02abd6a().ipa() == 0d) && !this.paragraph.Format.HasValue(1160) && !style.ParagraphFormat.HasValue(1160))
                {
                    this.__ne29c9c180c6279b0b02abd6a().ipa(Math.Abs(this.ozz()));
                }
            }
            // A fresh CharacterFormat is filled from the level's character format, then the
            // paragraph's break-character format is applied as its base. This happens before the
            // label text is built, because bjb receives the locale read from this format.
            this.ozx(new CharacterFormat(this.GetDocument()));
            this.CopyCharacterFormat(level.CharacterFormat, this.pbt());
            this.pbt().ApplyBase(this.paragraph.BreakCharacterFormat);
            // bjb produces the label text from the paragraph, list format, level and the ASCII
            // locale. The result is copied to paragraph.ListText through pbp().
            this.ozx((this.GetDocument() as Document).bjb(this.paragraph, format, level, (LocaleIDs)(int)this.pbt().LocaleIdASCII));
            this.paragraph.ListText = this.pbp();
            this.ozx(XmlReaderFactory.cmm(this.pbp()));
            // A level with a picture bullet sets paz(true) and passes the PicBullet to ozx;
            // measurement below then scales the picture against the text size.
            if (!level.IsEmptyPicture && (level.PicBullet != null))
            {
                this.paz(true);
                this.ozx(level.PicBullet);
            }
            // Only a tab follow character goes through tab-stop resolution; a space or any other
            // follow character uses the simpler width calculation.
            if (level.FollowCharacter != FollowCharacterType.Tab)
            {
                this.MeasureListLabel(level);
            }
            else
            {
                this.MeasureTabbedListLabel(level);
            }
            this.ozx(level.NumberAlignment);
        }
        // A numbered level starting at 0 whose level text, prefix and bullet character are all
        // empty ends with an empty string passed to ozx.
        if ((level.StartAt == 0) && (listStyle.ListType == ListType.Numbered) && string.IsNullOrEmpty(level.LevelText) && string.IsNullOrEmpty(level.NumberPrefix) && string.IsNullOrEmpty(level.NumberPrefix) && string.IsNullOrEmpty(level.BulletCharacter))
        {
            this.ozx(string.Empty);
        }
        // Closes the list format returned by GetListFormatForApplyStyle once labelling is done;
        // the early returns above never reach this line.
        format.Close();
    }

    /// <summary>
    /// Measures the label and stores its width with pbs. It then passes pbf the label's offset for
    /// its alignment, plus one space width when the follow character is a space. The FontResolver
    /// is disposed by the using block.
    /// </summary>
    private void MeasureListLabel(ListLevel level)
    {
        using (FontResolver resolver = new FontResolver())
        {
            // The document flag bhp selects MeasureText with a format built from the label's
            // character format; otherwise MeasureTextWithFont is used with the label font.
            bool bidi = (this.GetDocument() as Document).bhp;
            SizeF empty = new SizeF();
            // A level with no picture bullet is measured from its text alone.
            if (level.IsEmptyPicture && (level.PicBullet == null))
            {
                if (bidi)
                {
                    empty = resolver.MeasureText(this.pbp(), resolver.MeasureFormat(this.pbt()), null);
                }
                else
                {
                    empty = resolver.MeasureTextWithFont(this.pbp(), this.pbt().Font, null);
                }
            }
            else
            {
                SizeF textSize;
                if (bidi)
                {
                    textSize = resolver.MeasureText(this.pbp(), resolver.MeasureFormat(this.pbt()), null);
                }
                else
                {
                    textSize = resolver.MeasureTextWithFont(this.pbp(), this.pbt().Font, null);
                }
                SizeF pictureSize = resolver.GetPictureSize(level.PicBullet);
                // The picture is scaled uniformly by the smaller of the width and height ratios.
                // For example, text of 12x14 against a 24x24 picture gives min(0.5, 0.583) = 0.5,
                // so the result is 12x12.
                float scale = Math.Min(textSize.Width / pictureSize.Width, textSize.Height / pictureSize.Height);
                if (scale != 1f)
                {
                    empty = new SizeF(pictureSize.Width * scale, pictureSize.Height * scale);
                }
            }
            this.pbs(empty.Width);
            float width = 0f;
            // Left alignment uses the full label width, center uses half, and any other alignment
            // leaves 0. For example, a 20-wide centred label gives 10.
            if (level.NumberAlignment == ListNumberAlignment.Left)
            {
                width = empty.Width;
            }
            else if (level.NumberAlignment == ListNumberAlignment.Center)
            {
                width = empty.Width / 2f;
            }
            // Without a space follow character, pbf gets the alignment offset alone.
            if (level.FollowCharacter != FollowCharacterType.Space)
            {
                this.pbf(width);
            }
            else
            {
                float spaceWidth;
                if (bidi)
                {
                    SizeF ef = resolver.MeasureText(FontResolver.aag, resolver.MeasureFormat(this.pbt()), null);
                    spaceWidth = ef.Width;
                }
                else
                {
                    SizeF ef = resolver.MeasureTextWithFont(FontResolver.aag, this.pbt().Font, null);
                    spaceWidth = ef.Width;
                }
                // With a space follow character, the measured width of FontResolver.aag is added.
                // For example, a left-aligned label 20 wide plus a space 4 wide gives 24.
                this.pbf(width + spaceWidth);
            }
        }
    }

    /// <summary>
    /// Measures the label exactly as MeasureListLabel does. The alignment offset is then resolved
    /// against the merged tab stops by ApplyListTab, and tabs.km is passed to ozx afterwards.
    /// </summary>
    private void MeasureTabbedListLabel(ListLevel level)
    {
        // MergeTabs is built from both the paragraph and the level, so ApplyListTab's tab search
        // sees tab stops from both.
        MergeTabs tabs = new MergeTabs(this.paragraph, level);
        using (FontResolver resolver = new FontResolver())
        {
            bool bidi = (this.GetDocument() as Document).bhp;
            SizeF empty = new SizeF();
            if (level.IsEmptyPicture && (level.PicBullet == null))
            {
                if (bidi)
                {
                    empty = resolver.MeasureText(this.pbp(), resolver.MeasureFormat(this.pbt()), null);
                }
                else
                {
                    empty = resolver.MeasureTextWithFont(this.pbp(), this.pbt().Font, null);
                }
            }
            else
            {
                SizeF textSize;
                if (bidi)
                {
                    textSize = resolver.MeasureText(this.pbp(), resolver.MeasureFormat(this.pbt()), null);
                }
                else
                {
                    textSize = resolver.MeasureTextWithFont(this.pbp(), this.pbt().Font, null);
                }
                SizeF ef2 = resolver.GetPictureSize(level.PicBullet);
                float num = Math.Min(textSize.Width / ef2.Width, textSize.Height / ef2.Height);
                if (num != 1f)
                {
                    empty = new SizeF(ef2.Width * num, ef2.Height * num);
                }
            }
            this.pbs(empty.Width);
            // Left alignment passes the full width as the offset, center passes half, and right or
            // any other alignment passes 0.
            switch (level.NumberAlignment)
            {
                case ListNumberAlignment.Left:
                    this.ApplyListTab(tabs, empty.Width);
                    break;

                case ListNumberAlignment.Center:
                    this.ApplyListTab(tabs, empty.Width / 2f);
                    break;

                default:
                    this.ApplyListTab(tabs, 0f);
                    break;
            }
            this.ozx(tabs.km);
        }
    }

    /// <summary>
    /// Chooses the value passed to pbf from the label offset, the tab stop that kr returns for the
    /// label's end position, and the magnitude of ozz(). The document's UseHangingIndentAsListTab
    /// setting picks between two rule sets.
    /// </summary>
    private void ApplyListTab(MergeTabs tabs, float offset)
    {
        bool useHangingIndent = (this.GetDocument() as Document).UseHangingIndentAsListTab;
        // With the hanging-indent setting on, nothing is set when pbe() is already at least the
        // offset. The only exception is when both are 0: for example, pbe() = 0 and offset = 0
        // falls through, while pbe() = 5 and offset = 3 returns.
        if ((this.pbe() >= offset) && useHangingIndent && ((offset != this.pbe()) || (offset != 0f)))
        {
            return;
        }
        // The search position is the label offset plus the left indent from ipa() plus ozz(). For
        // example, offset 10, left 36 and ozz() -18 give 28.
        float position = (float)(offset + this.__ne29c9c180c6279b0b02abd6a().ipa() + this.ozz());
        float tabStop = (float)tabs.kr(position, null);
        // This branch handles the hanging-indent setting when the label fits within |ozz()|, and
        // always returns from inside.
        if ((offset <= Math.Abs(this.ozz())) && useHangingIndent)
        {
            // When tabs.km.evd() is non-zero, the tab stop is added to the offset without
            // clamping.
            if (tabs.km.evd() != 0f)
            {
                this.pbf(offset + tabStop);
                return;
            }
            if (this.ozz() == 0f)
            {
                this.pbf(tabStop);
                return;
            }
            // When the tab stop lies past |ozz()| and equals ko(), only |offset| is used. For
            // example, offset 10, tab stop 36 and ozz() of -18 give 10.
            if ((tabStop > Math.Abs(this.ozz())) && (tabStop == tabs.ko()))
            {
                this.pbf(Math.Abs(offset));
                return;
            }
            // A tab stop within |ozz()| is added to the offset but clamped at |ozz()|. For
            // example, offset 10, tab stop 12 and ozz() of -18 give min(22, 18) = 18.
            if (tabStop <= Math.Abs(this.ozz()))
            {
                this.pbf(Math.Min(offset + tabStop, Math.Abs(this.ozz())));
            }
            else
            {
                this.pbf(Math.Abs(this.ozz()));
            }
            return;
        }
        // Without the hanging-indent setting, a non-zero tabs.km.evd() and an end beyond a
        // non-zero |ozz()| use the offset plus the tab stop only when the offset itself exceeds
        // |ozz()|. Otherwise |ozz()| is used.
        if ((tabs.km.evd() != 0f) && !useHangingIndent && ((offset + tabStop) > Math.Abs(this.ozz())) && (this.ozz() != 0f))
        {
            if (offset > Math.Abs(this.ozz()))
            {
                this.pbf(offset + tabStop);
            }
            else
            {
                this.pbf(Math.Abs(this.ozz()));
            }
            return;
        }
        // The fallback adds offset and tab stop, clamping to |ozz()| only when evd() is 0 and the
        // offset is within |ozz()|.
        if ((tabs.km.evd() != 0f) || (offset > Math.Abs(this.ozz())))
        {
            this.pbf(offset + tabStop);
        }
        else
        {
            this.pbf(Math.Min(offset + tabStop, Math.Abs(this.ozz())));
        }
    }

    /// <summary>
    /// Copies only the properties the source reports with HasValue under each property's own key,
    /// so unset source values never overwrite the target. A null source or target copies nothing.
    /// </summary>
    private void CopyCharacterFormat(CharacterFormat source, CharacterFormat target)
    {
        if ((source == null) || (target == null))
        {
            return;
        }
        if (source.HasValue(190))
        {
            target.FontSize = source.FontSize;
        }
        if (source.HasValue(160))
        {
            target.ajne(source.TextColor);
        }
        if (source.HasValue(230))
        {
            target.FontNameAscii = source.FontNameAscii;
        }
        if (source.HasValue(270))
        {
            target.FontNameBidi = source.FontNameBidi;
        }
        if (source.HasValue(235))
        {
            target.FontNameFarEast = source.FontNameFarEast;
        }
        if (source.HasValue(240))
        {
            target.FontNameNonFarEast = source.FontNameNonFarEast;
        }
        if (source.HasValue(60))
        {
            target.Bold = source.Bold;
        }
        if (source.HasValue(70))
        {
            target.Italic = source.Italic;
        }
        if (source.HasValue(140))
        {
            target.UnderlineStyle = source.UnderlineStyle;
        }
        if (source.HasValue(20))
        {
            target.HighlightColor = source.HighlightColor;
        }
        if (source.HasValue(100))
        {
            target.IsShadow = source.IsShadow;
        }
        if (source.HasValue(150))
        {
            target.CharacterSpacing = source.CharacterSpacing;
        }
        if (source.HasValue(200))
        {
            target.Position = source.Position;
        }
        if (source.HasValue(300))
        {
            target.DoubleStrike = source.DoubleStrike;
        }
        if (source.HasValue(170))
        {
            target.Emboss = source.Emboss;
        }
        if (source.HasValue(180))
        {
            target.Engrave = source.Engrave;
        }
        if (source.HasValue(210))
        {
            target.SubSuperScript = source.SubSuperScript;
        }
        if (source.HasValue(9))
        {
            target.TextBackgroundColor = source.TextBackgroundColor;
        }
        if (source.HasValue(120))
        {
            target.AllCaps = source.AllCaps;
        }
        // A bidi source sets Bidi on the target and copies the bidi font name and size, whatever
        // HasValue reports for them.
        if (source.Bidi)
        {
            target.Bidi = true;
            target.FontNameBidi = source.FontNameBidi;
            target.FontSizeBidi = source.FontSizeBidi;
        }
        if (source.HasValue(250))
        {
            target.BoldBidi = source.BoldBidi;
        }
        if (source.HasValue(109))
        {
            target.FieldVanish = source.FieldVanish;
        }
        if (source.HasValue(130))
        {
            target.Hidden = source.Hidden;
        }
        if (source.HasValue(110))
        {
            target.IsSmallCaps = source.IsSmallCaps;
        }
        // After copying, a target still without underline key 140 is given UnderlineStyle.None
        // explicitly.
        if (!target.HasValue(140))
        {
            target.UnderlineStyle = UnderlineStyle.None;
        }
    }

    /// <summary>
    /// Flattens the source and every ancestor reached through BaseFormat into a temporary format
    /// with jcv. It then fills in only the target properties the target has no value for.
    /// </summary>
    private void ApplyInheritedFormat(CharacterFormat source, CharacterFormat target)
    {
        CharacterFormat merged = new CharacterFormat(source.Document);
        CharacterFormat baseFormat = source;
        merged.jcv(baseFormat);
        // The chain is walked until BaseFormat is null; each ancestor is merged after its child.
        while (baseFormat.BaseFormat != null)
        {
            baseFormat = baseFormat.BaseFormat as CharacterFormat;
            merged.jcv(baseFormat);
        }
        if (merged.HasValue(190) && !target.HasValue(190))
        {
            target.FontSize = merged.FontSize;
        }
        // Text color is filled only when the target's color IsEmpty, rather than by a HasValue
        // check like the other properties.
        if (merged.HasValue(160))
        {
            Color color = target.TextColor;
            if (color.IsEmpty)
            {
                target.ajne(merged.TextColor);
            }
        }
        if (merged.HasValue(230) && !target.HasValue(230))
        {
            target.FontNameAscii = merged.FontNameAscii;
        }
        if (merged.HasValue(270) && !target.HasValue(270))
        {
            target.FontNameBidi = merged.FontNameBidi;
        }
        if (merged.HasValue(235) && !target.HasValue(235))
        {
            target.FontNameFarEast = merged.FontNameFarEast;
        }
        if (merged.HasValue(240) && !target.HasValue(240))
        {
            target.FontNameNonFarEast = merged.FontNameNonFarEast;
        }
        if (merged.HasValue(2) && !target.HasValue(2))
        {
            target.FontName = merged.FontName;
        }
        // The temporary merged format is closed here.
        merged.Close();
    }

    /// <summary>
    /// Adds border widths and spaces to the spacing object from __neb1e33e8a81b697b75855af6(). It
    /// then decides through pbd and pbb whether the top and bottom borders are flagged, comparing
    /// against the paragraphs before and after, including paragraphs inside structure document
    /// tags. Spacing for a side that ends up unflagged is zeroed at the end.
    /// </summary>
    private void InitBorders()
    {
        WelriTec.Documents.Borders format = this.paragraph.Format.Borders;
        // Skipped when the paragraph has no border, or when it is an empty section end mark.
        if (!format.NoBorder && (!this.paragraph.SectionEndMark || !this.paragraph.IsEmptyParagraph))
        {
            SpacingInfo spacing = this.__neb1e33e8a81b697b75855af6();
            spacing.ipd(spacing.ipd() + (format.Top.LineWidth + format.Top.Space));
            // A shadowed bottom border counts its line width twice. For example, width 1 and space
            // 4 add 6 rather than 5.
            if (format.Bottom.Shadow)
            {
                SpacingInfo shadowSpacing = this.__neb1e33e8a81b697b75855af6();
                shadowSpacing.ipc(shadowSpacing.iph() + ((format.Bottom.LineWidth * 2f) + format.Bottom.Space));
            }
            else
            {
                SpacingInfo bottomSpacing = this.__neb1e33e8a81b697b75855af6();
                bottomSpacing.ipc(bottomSpacing.iph() + (format.Bottom.LineWidth + format.Bottom.Space));
            }
        }
        // A previous paragraph with a visible bottom border (not Cleared or None, width above 0)
        // adds that width to ipd, whether or not this paragraph has borders.
        if ((this.paragraph.PreviousSibling is Paragraph) && ((this.paragraph.PreviousSibling as Paragraph).Format.Borders.Bottom.BorderType != BorderStyle.Cleared) && ((this.paragraph.PreviousSibling as Paragraph).Format.Borders.Bottom.BorderType != BorderStyle.None) && ((this.paragraph.PreviousSibling as Paragraph).Format.Borders.Bottom.LineWidth > 0f))
        {
            SpacingInfo previousSpacing = this.__neb1e33e8a81b697b75855af6();
            previousSpacing.ipd(previousSpacing.ipd() + (this.paragraph.PreviousSibling as Paragraph).Format.Borders.Bottom.LineWidth);
        }
        if (!format.NoBorder)
        {
            if (format.Bottom.BorderType != BorderStyle.None)
            {
                this.__neb1e33e8a81b697b75855af6().ipg(format.Bottom.Space);
            }
            if (format.Top.BorderType != BorderStyle.None)
            {
                this.__neb1e33e8a81b697b75855af6().ipa(format.Top.Space);
            }
            IDocumentObject previous = this.paragraph.PreviousSibling;
            // A first child with a top border always flags the top border with pbd(true).
            if ((previous == null) && (format.Top.BorderType != BorderStyle.None))
            {
                this.pbd(true);
            }
            else
            {
                // A paragraph that opens a structure document tag's content looks at the sibling
                // before the tag itself. Index 0 yields no previous object.
                if (!(previous is Paragraph) && (this.paragraph.Owner is SDTContent) && (this.paragraph.Owner.Owner is StructureDocumentTag))
                {
                    ICompositeObject container = this.paragraph.Owner.Owner.Owner as ICompositeObject;
                    int index = container.ChildObjects.IndexOf(this.paragraph.Owner.Owner);
                    if ((index >= 1) && (index <= (container.ChildObjects.Count - 1)))
                    {
                        previous = container.ChildObjects[index - 1];
                    }
                    else
                    {
                        previous = null;
                    }
                }
                // A preceding structure document tag is replaced by its last child, so borders are
                // compared with the paragraph that actually sits above.
                if (previous is StructureDocumentTag)
                {
                    previous = (previous as StructureDocumentTag).ChildObjects.LastItem;
                }
                if (previous is Paragraph)
                {
                    Paragraph previousParagraph = previous as Paragraph;
                    ParagraphFormat currentFormat = this.paragraph.admq();
                    ParagraphFormat previousFormat = previousParagraph.admq();
                    WelriTec.Documents.Borders previousBorders;
                    // The previous paragraph's borders come from its own format, or else from its
                    // paragraph style; with neither, it counts as borderless.
                    if (!previousParagraph.Format.Borders.NoBorder)
                    {
                        previousBorders = previousParagraph.Format.Borders;
                    }
                    else if ((previousParagraph.ParaStyle != null) && (previousParagraph.ParaStyle.ParagraphFormat != null) && !previousParagraph.ParaStyle.ParagraphFormat.Borders.NoBorder)
                    {
                        previousBorders = previousParagraph.ParaStyle.ParagraphFormat.Borders;
                    }
                    else
                    {
                        previousBorders = null;
                    }
                    if ((previousBorders == null) || previousBorders.NoBorder)
                    {
                        if (format.Top.BorderType != BorderStyle.None)
                        {
                            this.pbd(true);
                        }
                    }
                    else if (!currentFormat.ajdr(previousFormat) || !currentFormat.ajdz(previousFormat))
                    {
                        // Differing paragraph formats, as reported by ajdr or ajdz, flag the top
                        // border even when both paragraphs have borders.
                        this.pbd(true);
                    }
                    else if (((previousBorders.Bottom.BorderType == BorderStyle.None) || !previousBorders.Bottom.ajqb(format.Top)) && (!previousBorders.Bottom.ajqb(format.Bottom) || !previousBorders.Top.ajqb(format.Top)))
                    {
                        // Matching formats still flag the top border unless the previous bottom
                        // border equals this top border, or both the previous top and bottom
                        // borders equal this paragraph's.
                        this.pbd(true);
                    }
                }
            }
            // The bottom border mirrors the top-border logic, comparing with the next sibling and
            // flagging through pbb.
            IDocumentObject next = this.paragraph.NextSibling;
            if ((next == null) && (format.Bottom.BorderType != BorderStyle.None))
            {
                this.pbb(true);
            }
            else if ((next is Paragraph) && (next as Paragraph).IsEndOfSection && (next as Paragraph).IsEmptyParagraph)
            {
                // A following empty paragraph that ends the section also flags the bottom border.
                this.pbb(true);
            }
            else
            {
                if (!(next is Paragraph) && (this.paragraph.Owner is SDTContent) && (this.paragraph.Owner.Owner is StructureDocumentTag))
                {
                    ICompositeObject container = this.paragraph.Owner.Owner.Owner as ICompositeObject;
                    int index = container.ChildObjects.IndexOf(this.paragraph.Owner.Owner);
                    // The tag's next sibling exists only when the tag is not the last child, hence
                    // the Count - 2 bound.
                    if ((index >= 0) && (index <= (container.ChildObjects.Count - 2)))
                    {
                        next = container.ChildObjects[index + 1];
                    }
                    else
                    {
                        next = null;
                    }
                }
                if (next is StructureDocumentTag)
                {
                    next = (next as StructureDocumentTag).ChildObjects.FirstItem;
                }
                if (next is Paragraph)
                {
                    Paragraph nextParagraph = next as Paragraph;
                    ParagraphFormat currentFormat = this.paragraph.admq();
                    ParagraphFormat nextFormat = nextParagraph.admq();
                    WelriTec.Documents.Borders nextBorders;
                    if (!nextParagraph.Format.Borders.NoBorder)
                    {
                        nextBorders = nextParagraph.Format.Borders;
                    }
                    else if ((nextParagraph.ParaStyle != null) && (nextParagraph.ParaStyle.ParagraphFormat != null) && !nextParagraph.ParaStyle.ParagraphFormat.Borders.NoBorder)
                    {
                        nextBorders = nextParagraph.ParaStyle.ParagraphFormat.Borders;
                    }
                    else
                    {
                        nextBorders = null;
                    }
                    if ((nextBorders == null) || nextBorders.NoBorder)
                    {
                        if (format.Bottom.BorderType != BorderStyle.None)
                        {
                            this.pbb(true);
                        }
                    }
                    else if (!currentFormat.ajdr(nextFormat) || !currentFormat.ajdz(nextFormat))
                    {
                        this.pbb(true);
                    }
                    else if (((nextBorders.Top.BorderType == BorderStyle.None) || !nextBorders.Top.ajqb(format.Bottom)) && (!nextBorders.Bottom.ajqb(format.Bottom) || !nextBorders.Top.ajqb(format.Top)))
                    {
                        this.pbb(true);
                    }
                }
            }
        }
        // Without pbc(), the spacing from the top border (ipd and ipa) is reset to 0; without
        // pba(), the bottom values (ipc and ipg) are reset. Both checks run whether or not the
        // paragraph has borders.
        if (!this.pbc())
        {
            this.__neb1e33e8a81b697b75855af6().ipd(0d);
            this.__neb1e33e8a81b697b75855af6().ipa(0f);
        }
        if (!this.pba())
        {
            this.__neb1e33e8a81b697b75855af6().ipc(0d);
            this.__neb1e33e8a81b697b75855af6().ipg(0f);
        }
    }

    /// <summary>
    /// Fills left and right indents and before/after spacing from the format, then adjusts the
    /// spacing against neighbouring paragraphs. The adjustments cover auto spacing, frames, list
    /// runs, table cells, contextual spacing and section end marks. It also copies keep, widow,
    /// line-spacing and alignment settings.
    /// </summary>
    private void InitParagraphFormat()
    {
        ParagraphFormat format = this.paragraph.Format;
        // A paragraph without its own paragraph style falls back to the document's Normal style.
        ParagraphStyle style = this.paragraph.GetStyle() as ParagraphStyle;
        if (style == null)
        {
            style = this.paragraph.Document.Styles.FindByName(BuiltinStyle.Normal.ToString()) as ParagraphStyle;
        }
        // The format's left indent is used only when it is set or the paragraph is in a list;
        // otherwise 0 is used.
        if (format.HasValue(1160) || !this.paragraph.ListFormat.IsEmptyList)
        {
            this.__ne29c9c180c6279b0b02abd6a().ipa(format.LeftIndent);
        }
        else
        {
            this.__ne29c9c180c6279b0b02abd6a().ipa(0d);
        }
        this.pac(format.BeforeSpacing);
        this.pae(format.AfterSpacing);
        this.__ne29c9c180c6279b0b02abd6a().ipg(format.RightIndent);
        this.__ne29c9c180c6279b0b02abd6a().ipd(this.pab());
        this.__ne29c9c180c6279b0b02abd6a().ipc(this.pad());
        // Auto spacing replaces the explicit value with 14.5 on either side.
        if (format.BeforeAutoSpacing)
        {
            this.__ne29c9c180c6279b0b02abd6a().ipd(14.5);
        }
        if (format.AfterAutoSpacing)
        {
            this.__ne29c9c180c6279b0b02abd6a().ipc(14.5);
        }
        // For the first paragraph of a body, the last item of the previous section stands in as
        // the previous paragraph. This does not apply inside a cell or a structure document tag's
        // content.
        IDocumentObject c = this.paragraph.PreviousSibling;
        if ((c == null) && !(this.paragraph.Owner is SDTContent) && !this.paragraph.IsInCell)
        {
            Section previousSection = this.paragraph.adne().PreviousSibling as Section;
            if (previousSection != null)
            {
                c = previousSection.Body.ChildObjects.LastItem;
            }
        }
        Paragraph target;
        if (c is StructureDocumentTag)
        {
            target = (c as StructureDocumentTag).ChildObjects.LastItem as Paragraph;
        }
        else
        {
            target = c as Paragraph;
        }
        IDocumentObject next = this.paragraph.NextSibling;
        Paragraph nextParagraph;
        if (next is StructureDocumentTag)
        {
            nextParagraph = (next as StructureDocumentTag).ChildObjects.FirstItem as Paragraph;
        }
        else
        {
            nextParagraph = next as Paragraph;
        }
        bool hasPrevious = target != null;
        // A framed paragraph ignores an unframed neighbour. An unframed one walks back past framed
        // paragraphs, stepping into tags, to the nearest unframed paragraph; if none is found, it
        // is treated as having no previous paragraph.
        if (hasPrevious)
        {
            if (this.paragraph.Format.IsFrame && !target.Format.IsFrame)
            {
                hasPrevious = false;
            }
            else if (!this.paragraph.Format.IsFrame && target.Format.IsFrame)
            {
                while ((target != null) && target.Format.IsFrame)
                {
                    if (target.PreviousSibling is StructureDocumentTag)
                    {
                        target = (target.PreviousSibling as StructureDocumentTag).ChildObjects.LastItem as Paragraph;
                    }
                    else
                    {
                        target = target.PreviousSibling as Paragraph;
                    }
                }
                if (target == null)
                {
                    hasPrevious = false;
                }
            }
        }
        // Before-spacing collapses against the previous paragraph's after-spacing, so the gap is
        // the larger of the two rather than their sum. Auto spacing counts as 14.5 in these
        // comparisons.
        if (hasPrevious)
        {
            if (this.paragraph.Format.BeforeAutoSpacing && target.Format.AfterAutoSpacing)
            {
                this.__ne29c9c180c6279b0b02abd6a().ipd(0d);
            }
            else if (!this.paragraph.Format.BeforeAutoSpacing && target.Format.AfterAutoSpacing)
            {
                // For example, with the previous paragraph on after-auto and this paragraph's
                // BeforeSpacing 20, ipd gets 20 - 14.5 = 5.5. A BeforeSpacing of 10 gives 0.
                if (14.5f >= this.paragraph.Format.BeforeSpacing)
                {
                    this.__ne29c9c180c6279b0b02abd6a().ipd(0d);
                }
                else
                {
                    this.__ne29c9c180c6279b0b02abd6a().ipd(this.paragraph.Format.BeforeSpacing - 14.5f);
                }
            }
            else if (this.paragraph.Format.BeforeAutoSpacing)
            {
                // For example, this paragraph on before-auto after a paragraph with AfterSpacing 6
                // gets 14.5 - 6 = 8.5.
                if (target.Format.AfterSpacing >= 14.5f)
                {
                    this.__ne29c9c180c6279b0b02abd6a().ipd(0d);
                }
                else
                {
                    this.__ne29c9c180c6279b0b02abd6a().ipd(14.5f - target.Format.AfterSpacing);
                }
            }
            else if ((target.hj != null) && (target.hj as ParagraphLayoutFormatter).pbz() && (target.hj as ParagraphLayoutFormatter).__n535fa30d7e25dd8a49f15367())
            {
                // When the previous paragraph's hj, taken as a ParagraphLayoutFormatter, reports
                // both pbz() and __n535fa30d7e25dd8a49f15367() as true, the full BeforeSpacing is
                // kept without collapsing.
                this.__ne29c9c180c6279b0b02abd6a().ipd(this.paragraph.Format.BeforeSpacing);
            }
            else if (target.Format.AfterSpacing >= this.paragraph.Format.BeforeSpacing)
            {
                this.__ne29c9c180c6279b0b02abd6a().ipd(0d);
            }
            else
            {
                // For example, a previous AfterSpacing of 6 and a current BeforeSpacing of 10 give
                // 4.
                this.__ne29c9c180c6279b0b02abd6a().ipd(this.paragraph.Format.BeforeSpacing - target.Format.AfterSpacing);
            }
        }
        // Consecutive list paragraphs with the same CustomStyleName and after-auto spacing get no
        // after-spacing between them.
        if ((nextParagraph != null) && this.paragraph.Format.AfterAutoSpacing && (this.paragraph.ListFormat.ListType != ListType.NoList) && (nextParagraph.ListFormat.ListType != ListType.NoList) && (this.paragraph.ListFormat.CurrentListLevel != null) && (nextParagraph.ListFormat.CurrentListLevel != null) && (this.paragraph.ListFormat.CustomStyleName == nextParagraph.ListFormat.CustomStyleName))
        {
            this.__ne29c9c180c6279b0b02abd6a().ipc(0d);
        }
        // In a cell, the first paragraph drops before-auto spacing, and the last non-list
        // paragraph drops after-auto spacing.
        if (this.paragraph.IsInCell)
        {
            TableCell cell = this.paragraph.Owner as TableCell;
            if (cell != null)
            {
                int count = cell.ChildObjects.Count;
                int index = cell.ChildObjects.IndexOf(this.paragraph);
                if ((count > 0) && (index == 0) && this.paragraph.Format.BeforeAutoSpacing)
                {
                    this.__ne29c9c180c6279b0b02abd6a().ipd(0d);
                }
                if ((count > 0) && (index == (count - 1)) && this.paragraph.Format.AfterAutoSpacing && (this.paragraph.ListFormat.ListType == ListType.NoList))
                {
                    this.__ne29c9c180c6279b0b02abd6a().ipc(0d);
                }
            }
        }
        // Contextual spacing removes spacing next to a paragraph of the same style. The neighbour
        // is taken across a section boundary when needed.
        if (format.IsContextualSpacing)
        {
            Paragraph paragraphBefore;
            if (this.paragraph.PreviousSibling != null)
            {
                if (this.paragraph.PreviousSibling is Paragraph)
                {
                    paragraphBefore = this.paragraph.PreviousSibling as Paragraph;
                }
                else if (this.paragraph.PreviousSibling is Table)
                {
                    // For a neighbouring table, the first paragraph of its first cell is used, on
                    // both the before and after sides.
                    paragraphBefore = (this.paragraph.PreviousSibling as Table).FirstRow.Cells[0].ChildObjects[0] as Paragraph;
                }
                else
                {
                    paragraphBefore = null;
                }
            }
            else if ((this.paragraph.Owner.Owner is Section) && (this.paragraph.Owner.Owner.PreviousSibling != null))
            {
                Body previousBody = (this.paragraph.Owner.Owner.PreviousSibling as Section).Body;
                if (previousBody.LastChild is Paragraph)
                {
                    paragraphBefore = previousBody.LastChild as Paragraph;
                }
                else if (previousBody.LastChild is Table)
                {
                    paragraphBefore = (previousBody.LastChild as Table).FirstRow.Cells[0].ChildObjects[0] as Paragraph;
                }
                else
                {
                    paragraphBefore = null;
                }
            }
            else
            {
                paragraphBefore = null;
            }
            Paragraph paragraphAfter;
            if (this.paragraph.NextSibling != null)
            {
                if (this.paragraph.NextSibling is Paragraph)
                {
                    paragraphAfter = this.paragraph.NextSibling as Paragraph;
                }
                else if (this.paragraph.NextSibling is Table)
                {
                    paragraphAfter = (this.paragraph.NextSibling as Table).FirstRow.Cells[0].ChildObjects[0] as Paragraph;
                }
                else
                {
                    paragraphAfter = null;
                }
            }
            else if ((this.paragraph.Owner.Owner is Section) && (this.paragraph.Owner.Owner.NextSibling != null))
            {
                Body nextBody = (this.paragraph.Owner.Owner.NextSibling as Section).Body;
                if (nextBody.FirstChild is Paragraph)
                {
                    paragraphAfter = nextBody.FirstChild as Paragraph;
                }
                else if (nextBody.FirstChild is Table)
                {
                    paragraphAfter = (nextBody.FirstChild as Table).FirstRow.Cells[0].ChildObjects[0] as Paragraph;
                }
                else
                {
                    paragraphAfter = null;
                }
            }
            else
            {
                paragraphAfter = null;
            }
            // The AllowSpaceOfSameStyleInTable compatibility option keeps the spacing for
            // paragraphs inside cells.
            bool allowSpaceInTable = this.paragraph.Document.Settings.zie().zin(CompatibilityOption.AllowSpaceOfSameStyleInTable);
            // No neighbour before counts as a same-style neighbour, so before-spacing is removed.
            if ((paragraphBefore == null) || (paragraphBefore.StyleName == this.paragraph.StyleName))
            {
                if (!this.paragraph.IsInCell || !allowSpaceInTable)
                {
                    this.__ne29c9c180c6279b0b02abd6a().ipd(0d);
                }
            }
            // After a cell paragraph the spacing goes only when the option is off. Outside a cell,
            // a missing following paragraph keeps the after-spacing.
            if ((paragraphAfter == null) || (paragraphAfter.StyleName == this.paragraph.StyleName))
            {
                if (this.paragraph.IsInCell)
                {
                    if (!allowSpaceInTable)
                    {
                        this.__ne29c9c180c6279b0b02abd6a().ipc(0d);
                    }
                }
                else if (paragraphAfter != null)
                {
                    this.__ne29c9c180c6279b0b02abd6a().ipc(0d);
                }
            }
        }
        // Keep-lines, keep-with-next and widow control are copied unchanged from the format.
        this.pat(format.KeepLines);
        this.pap(format.KeepFollow);
        this.pav(format.IsWidowControl);
        if (format.HasKey(1170) && format.HasValue(1170))
        {
            this.paa(format.FirstLineIndent);
        }
        else if ((style == null) || (style.ParagraphFormat == null))
        {
            this.paa(format.FirstLineIndent);
        }
        else
        {
            this.paa(format.FirstLineIndent);
        }
        this.pbh(this.paragraph.Format.LineSpacing);
        this.ozx(this.paragraph.Format.LineSpacingRule);
        this.ozx(format.HorizontalAlignment);
        this.ozx((ContextKind)this.ozy());
        this.pag(format.AutoSpaceDE);
        this.pai(format.AutoSpaceDN);
        // For a bidi paragraph, the value read by ozw() is mirrored: Left becomes Right and Right
        // becomes Left; any other value stays.
        if (format.IsBidi)
        {
            if (this.ozw() == ContextKind.Left)
            {
                this.ozx(ContextKind.Right);
            }
            else if (this.ozw() == ContextKind.Right)
            {
                this.ozx(ContextKind.Left);
            }
        }
        // The adjustments below apply only to section end mark paragraphs.
        if (!this.paragraph.SectionEndMark)
        {
            return;
        }
        Section nextSection = this.paragraph.adne().NextSibling as Section;
        // An empty end mark before a section that opens with a table gets no before-spacing.
        if ((nextSection != null) && (nextSection.Body.ChildObjects.FirstItem is Table) && this.paragraph.IsEmptyParagraph)
        {
            this.__ne29c9c180c6279b0b02abd6a().ipd(0d);
        }
        // An end mark with no children, in a body holding other items, gets neither before- nor
        // after-spacing.
        if ((this.paragraph.ChildObjects.Count == 0) && (this.paragraph.OwnerTextBody.ChildObjects.Count > 1))
        {
            this.__ne29c9c180c6279b0b02abd6a().ipd(0d);
            this.__ne29c9c180c6279b0b02abd6a().ipc(0d);
        }
    }

    /// <summary>
    /// Works out whether a section break follows this paragraph and whether the next paragraph has
    /// PageBreakBefore. It also finds that next paragraph by looking past tables, tags and section
    /// boundaries, then passes the combined break flags on.
    /// </summary>
    private void InitPageBreaks()
    {
        IDocumentObject owner = this.paragraph.Owner;
        // Owners are walked up until a Body is reached; with none, no section or next-paragraph
        // checks run.
        while ((owner != null) && (owner.DocumentObjectType != DocumentObjectType.Body))
        {
            owner = owner.Owner;
        }
        Body body = owner as Body;
        bool flag = false;
        bool pageBreakBefore = false;
        Paragraph paragraph = null;
        if (body != null)
        {
            bool isEndOfSection = this.paragraph.IsEndOfSection;
            ISection section = body.aom();
            int num = this.GetDocument().Sections.IndexOf(section);
            Section section2 = null;
            if ((num + 1) < this.paragraph.Document.Sections.Count)
            {
                section2 = this.GetDocument().Sections[num + 1];
            }
            if (section2 != null)
            {
                if (isEndOfSection)
                {
                    // Ending a section that is followed by a NewPage, Oddpage, EvenPage or NoBreak
                    // section sets the flag, and that break code is passed to ozx.
                    flag = (section2.BreakCode == SectionBreakType.NewPage) || (section2.BreakCode == SectionBreakType.Oddpage) || (section2.BreakCode == SectionBreakType.EvenPage) || (section2.BreakCode == SectionBreakType.NoBreak);
                }
                else
                {
                    flag = false;
                }
                if (flag)
                {
                    this.pak(flag);
                    this.ozx(section2.BreakCode);
                }
                else if (isEndOfSection && (section2.BreakCode == SectionBreakType.NewColumn) && (section != null) && ((section as Section).SectPr.agvj() == 1))
                {
                    // A following NewColumn break counts as NewPage when the current section's
                    // SectPr.agvj() is 1.
                    flag = true;
                    this.pak(flag);
                    this.ozx(SectionBreakType.NewPage);
                }
            }
            // The next paragraph is found only outside cells. It is the next sibling paragraph;
            // the first cell's first paragraph of a following table; the first item of a following
            // tag; the item after the enclosing tag; or the first item of the next section.
            if (!this.paragraph.IsInCell)
            {
                IDocumentObject nextSibling = this.paragraph.NextSibling;
                if ((nextSibling is Table) && ((nextSibling as Table).Rows[0].Cells[0].Paragraphs.Count > 0))
                {
                    paragraph = (nextSibling as Table).Rows[0].Cells[0].Paragraphs[0];
                }
                else if (nextSibling is Paragraph)
                {
                    paragraph = nextSibling as Paragraph;
                }
                else if (nextSibling is StructureDocumentTag)
                {
                    DocumentObject firstItem = (nextSibling as StructureDocumentTag).ChildObjects.FirstItem;
                    if (firstItem is Paragraph)
                    {
                        paragraph = firstItem as Paragraph;
                    }
                    else if ((firstItem is Table) && ((firstItem as Table).Rows[0].Cells[0].Paragraphs.Count > 0))
                    {
                        paragraph = (firstItem as Table).Rows[0].Cells[0].Paragraphs[0];
                    }
                }
                else if ((nextSibling == null) && (body.Owner is StructureDocumentTag))
                {
                    IDocumentObject following = body.Owner.NextSibling;
                    if (following is Paragraph)
                    {
                        paragraph = following as Paragraph;
                    }
                    else if ((following is Table) && ((following as Table).Rows[0].Cells[0].Paragraphs.Count > 0))
                    {
                        paragraph = (following as Table).Rows[0].Cells[0].Paragraphs[0];
                    }
                }
                else if ((nextSibling == null) && (body.Owner is Section) && (body.Owner.NextSibling is Section))
                {
                    Body body2 = (body.Owner.NextSibling as Section).Body;
                    if (body2.Items.Count > 0)
                    {
                        if (body2.Items[0] is Paragraph)
                        {
                            paragraph = body2.Items[0] as Paragraph;
                        }
                        else if ((body2.Items[0] is Table) && ((body2.Items[0] as Table).Rows[0].Cells[0].Paragraphs.Count > 0))
                        {
                            paragraph = (body2.Items[0] as Table).Rows[0].Cells[0].Paragraphs[0];
                        }
                    }
                }
                // When the next paragraph has PageBreakBefore, the section-break flag is cleared
                // through pak(false).
                if (paragraph != null)
                {
                    pageBreakBefore = paragraph.Format.PageBreakBefore;
                    if (flag && pageBreakBefore)
                    {
                        this.pak(false);
                    }
                }
            }
        }
        this.pac(this.paragraph.Format.PageBreakAfter);
        this.pan(pageBreakBefore);
        // par receives true when any of these holds: pal(), a page break before the next
        // paragraph, this paragraph's IsColumnBreakAfter, or a following section break.
        this.par(this.pal() || pageBreakBefore || this.paragraph.Format.IsColumnBreakAfter || flag);
        // This is cleared again when the next sibling is an empty end-of-section paragraph
        // carrying PageBreakBefore.
        if (pageBreakBefore && (paragraph != null) && (paragraph.ChildObjects.Count == 0) && (this.paragraph.NextSibling == paragraph) && paragraph.Format.PageBreakBefore && paragraph.IsEndOfSection)
        {
            this.par(false);
        }
    }

    /// <summary>
    /// Returns the Multiple rule's spacing scaled by the break font's eqp() metric. Any other rule
    /// returns LineSpacing unchanged.
    /// </summary>
    private float GetLineSpacing(Paragraph paragraph)
    {
        float num;
        if (paragraph.Format.LineSpacingRule == LineSpacingRule.Multiple)
        {
            FontResolver resolver = new FontResolver();
            FontMetrics metrics = resolver.GetFontMetrics(paragraph.BreakCharacterFormat.Font);
            // LineSpacing is divided by 12, so 12 means one times eqp(). For example, 18 gives 1.5
            // × eqp().
            num = (float)metrics.eqp() * (paragraph.Format.LineSpacing / 12f);
            resolver.Dispose();
            resolver = null;
        }
        else
        {
            num = paragraph.Format.LineSpacing;
        }
        return num;
    }
}

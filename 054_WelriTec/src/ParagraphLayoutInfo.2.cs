using System;
using System.Drawing;
using WelriTec;
using WelriTec.Documents;
using WelriTec.Formatting;
using WelriTec.Interface;
using Spire.Layouting;

internal partial class ParagraphLayoutInfo : LayoutContainer
{
    #region Fields

    Paragraph paraText;
    private bool? isFloatingItem;
    private bool? snapToGrid;
    private float numberIndent;
    private bool? isContextSpacing;

    internal bool HasLeadingColumnBreak
    {
        get
        {
            if (Paragraph.ChildObjects.Count <= 0)
                return false;
            Break firstBreak = Paragraph.ChildObjects[0] as Break;
            if (firstBreak == null)
                return false;
            return firstBreak.BreakType == BreakType.PageBreak
                || firstBreak.BreakType == BreakType.ColumnBreak;
        }
    }

    internal float IndentOffset
    {
        get { return this.numberIndent; }
        set { this.numberIndent = value; }
    }

    /// <summary>
    /// Gets the paragraph attached to this layout info.
    /// </summary>
    private Paragraph Paragraph
    {
        get { return paraText; }
    }

    /// <summary>
    /// Gets a boolean value that is whether this paragraph is a frame.
    /// </summary>
    public bool IsFrame
    {
        get
        {
            if (isFloatingItem == null)
                isFloatingItem = Paragraph.Format.IsFrame;
            return (bool)isFloatingItem;
        }
    }

    public bool SnapToGrid
    {
        get
        {
            if (snapToGrid == null)
                snapToGrid = Paragraph.Format.SnapToGrid;
            return (bool)snapToGrid;
        }
    }

#if WELRITEC_UNSETTLED_PARAGRAPH_LAYOUT_FLAG // Paragraph.IsContextualSpacing() is held nowhere (no rendering of this cached flag reads a member with a body); its only reader ColumnBalancer.SplitElement:17 is under the same name
    public bool IsSuppressed
    {
        get
        {
            if (isContextSpacing == null)
                isContextSpacing = Paragraph.IsContextualSpacing();
            return (bool)isContextSpacing;
        }
    }
#endif

    /// <summary>
    /// Gets the IDocument document attached to this object.
    /// </summary>
    protected IDocument Document
    {
        get { return paraText.Document; }
    }
    #endregion

    public ParagraphLayoutInfo(Paragraph paragraph)
        : base(ChildrenLayoutDirection.Horizontal)
    {
        this.IsAjustLayoutHeight = true;

        this.paraText = paragraph;
        this.InitializeProperties();
        this.InitializeSpacing();
        this.InitializePageBreakBefore();
        this.InitializeListLabel();
        this.InitializeBorder();

        if (paragraph.IsStartOfSection)
            this.IsRestartPageLayout = paragraph.GetPreviousSection() != null;
    }

    private void InitializeProperties()
    {
        if (this.Paragraph.IsInCell)
        {
            TableRow row = this.Paragraph.Owner.Owner as TableRow;
            if (row.HeightType == TableRowHeightType.Exactly)
            {
                float value = row.Height;
                if (value < 0f)
                    value = -value;
                if (value > 1f)
                    this.HasFixedHeight = true;
                return;
            }
        }

        if (this.Paragraph != null && this.Paragraph.Format.IsFrame)
        {
            bool heightIsMin = this.Paragraph.Format.FrameHeightRule == FrameSizeRule.AtLeast;
            if (!heightIsMin)
                this.HasFixedHeight = true;
        }
    }

    private void InitializeListLabel()
    {
        ListFormat listFormat;
        ParagraphStyle paraStyle;
        ListStyle listStyle;
        ListLevel listLevel;
        ListOverride listOverride;

        if (this.Paragraph.ListFormat.IsEmptyList)
            return;

        if (this.Paragraph.SectionEndMark && string.IsNullOrEmpty(this.Paragraph.Text))
            return;

        listFormat = this.Paragraph.GetListFormatForApplyStyle();
        paraStyle = this.Paragraph.ParaStyle;
        if (listFormat == null || listFormat.CurrentListStyle == null)
            return;

        listStyle = listFormat.CurrentListStyle;
        this.ListLevelNumber = 0;
        if (listFormat.HasKey(0))
            this.ListLevelNumber = listFormat.ListLevelNumber;

        listLevel = listStyle.Levels.Count > 0 ? listStyle.GetNearLevel(this.ListLevelNumber) : null;

        if (listLevel != null)
        {
            //If the paragraph uses a listoverride
            listOverride = null;
            if (listFormat.LFOStyleName != null && listFormat.LFOStyleName.Length > 0)
                listOverride = ((Document)this.Document).ListOverrides.FindListOverride(listFormat.LFOStyleName);

            if (listOverride != null
                && listOverride.OverrideLevels().ContainsLevel(this.ListLevelNumber)
                && listOverride.OverrideLevels().GetLevel(this.ListLevelNumber).OverrideFormatting)
            {
                listLevel = listOverride.OverrideLevels().GetLevel(this.ListLevelNumber).OverrideListLevel;
            }

            if (listStyle.ListType == ListType.Numbered || listStyle.ListType == ListType.Bulleted)
            {
                if (listLevel.ParagraphFormat.HasKey(1160))
                    this.Margins.Left = listLevel.ParagraphFormat.LeftIndent;

                if (this.Paragraph.ListFormat.ListType == ListType.NoList && !this.Paragraph.ListFormat.HasKey(1)
                    && (paraStyle.ParagraphFormat.HasKey(1160)
                        || (paraStyle.ParagraphFormat.LeftIndent != 0f
                            && paraStyle.ParagraphFormat.LeftIndent != listLevel.ParagraphFormat.LeftIndent)))
                {
                    this.Margins.Left = paraStyle.ParagraphFormat.LeftIndent;
                }
                else if (this.Paragraph.ListFormat.ListType != ListType.NoList && !this.Paragraph.ListFormat.HasKey(1)
                    && paraStyle.ListFormat.HasKey(1)
                    && (paraStyle.ParagraphFormat.HasKey(1160) || !listLevel.ParagraphFormat.HasKey(1160)))
                {
                    this.Margins.Left = paraStyle.ParagraphFormat.LeftIndent;
                }

                if (this.Paragraph.Format.HasKey(1160))
                    this.Margins.Left = this.Paragraph.Format.LeftIndent;

                if (listLevel.ParagraphFormat.HasKey(1170))
                    this.FirstLineIndent = listLevel.ParagraphFormat.FirstLineIndent;

                if (this.Paragraph.ListFormat.ListType == ListType.NoList && !this.Paragraph.ListFormat.HasKey(1)
                    && (paraStyle.ParagraphFormat.HasKey(1170)
                        || (paraStyle.ParagraphFormat.FirstLineIndent != 0f
                            && paraStyle.ParagraphFormat.FirstLineIndent != listLevel.ParagraphFormat.FirstLineIndent)))
                {
                    this.FirstLineIndent = paraStyle.ParagraphFormat.FirstLineIndent;
                }
                else if (this.Paragraph.ListFormat.ListType != ListType.NoList && !this.Paragraph.ListFormat.HasKey(1)
                    && paraStyle.ListFormat.HasKey(1)
                    && (paraStyle.ParagraphFormat.HasKey(1170) || !listLevel.ParagraphFormat.HasKey(1170)))
                {
                    this.FirstLineIndent = paraStyle.ParagraphFormat.FirstLineIndent;
                }

                if (this.Paragraph.Format.HasKey(1170))
                    this.FirstLineIndent = this.Paragraph.Format.FirstLineIndent;

                if (this.FirstLineIndent < 0f && this.Margins.Left == 0d
                    && !this.Paragraph.Format.HasValue(1160) && !paraStyle.ParagraphFormat.HasValue(1160))
                {
                    this.Margins.Left = Math.Abs(this.FirstLineIndent);
                }
            }

            this.ListCharacterFormat = new CharacterFormat((Document)this.Document);
            CopyFontDirectly(listLevel.CharacterFormat, this.ListCharacterFormat);
            this.ListCharacterFormat.ApplyBase(this.Paragraph.BreakCharacterFormat);
            this.ListText = ((Document)this.Document).GetListText(this.Paragraph, listFormat, listLevel, (LocaleIDs)this.ListCharacterFormat.LocaleIdASCII);
            this.Paragraph.ListText = this.ListText;
            this.ListTextDirection = TextFormatHelpers.GetStringCategory(this.ListText);

            if (!listLevel.IsEmptyPicture && listLevel.PicBullet != null)
            {
                this.HasPictureBullet = true;
                this.PictureBullet = listLevel.PicBullet;
            }

            if (listLevel.FollowCharacter == FollowCharacterType.Tab)
                MeasureTabListLabel(listLevel);
            else
                MeasureListLabel(listLevel);

            this.NumberAlignment = listLevel.NumberAlignment;
        }

        if (listLevel.StartAt == 0 && listStyle.ListType == ListType.Numbered
            && string.IsNullOrEmpty(listLevel.LevelText)
            && string.IsNullOrEmpty(listLevel.NumberPrefix)
            && string.IsNullOrEmpty(listLevel.BulletCharacter))
        {
            this.ListText = string.Empty;
        }

        listFormat.Close();
    }

    private void MeasureListLabel(ListLevel listLevel)
    {
        using (FontResolver engine = new FontResolver())
        {
            bool useGdiMeasuring = ((Document)this.Document).UsePsConversion;
            SizeF size = default(SizeF);

            if (!listLevel.IsEmptyPicture || listLevel.PicBullet != null)
            {
                SizeF textSize = useGdiMeasuring
                    ? engine.MeasureText(this.ListText, engine.ResolveDefaultFont(this.ListCharacterFormat), null)
                    : engine.MeasureFormattedText(this.ListText, this.ListCharacterFormat.Font, null);
                SizeF picBulletSize = engine.GetPictureSize(listLevel.PicBullet);
                float scale = Math.Min(textSize.Width / picBulletSize.Width, textSize.Height / picBulletSize.Height);
                if (scale != 1f)
                    size = new SizeF(picBulletSize.Width * scale, picBulletSize.Height * scale);
            }
            else
            {
                size = useGdiMeasuring
                    ? engine.MeasureText(this.ListText, engine.ResolveDefaultFont(this.ListCharacterFormat), null)
                    : engine.MeasureFormattedText(this.ListText, this.ListCharacterFormat.Font, null);
            }

            this.ListLabelSpace = size.Width;
            float offset = 0f;
            if (listLevel.NumberAlignment == ListNumberAlignment.Left)
                offset = size.Width;
            else if (listLevel.NumberAlignment == ListNumberAlignment.Center)
                offset = size.Width / 2f;

            if (listLevel.FollowCharacter != FollowCharacterType.Space)
            {
                this.TabPosition = offset;
                return;
            }

            float spaceWidth = useGdiMeasuring
                ? engine.MeasureText(" ", engine.ResolveDefaultFont(this.ListCharacterFormat), null).Width
                : engine.MeasureFormattedText(" ", this.ListCharacterFormat.Font, null).Width;
            this.TabPosition = offset + spaceWidth;
        }
    }

    private void MeasureTabListLabel(ListLevel listLevel)
    {
        MergeTabs tabContext = new MergeTabs(this.Paragraph, listLevel);
        using (FontResolver engine = new FontResolver())
        {
            bool useGdiMeasuring = ((Document)this.Document).UsePsConversion;
            SizeF size = default(SizeF);

            if (!listLevel.IsEmptyPicture || listLevel.PicBullet != null)
            {
                SizeF textSize = useGdiMeasuring
                    ? engine.MeasureText(this.ListText, engine.ResolveDefaultFont(this.ListCharacterFormat), null)
                    : engine.MeasureFormattedText(this.ListText, this.ListCharacterFormat.Font, null);
                SizeF picBulletSize = engine.GetPictureSize(listLevel.PicBullet);
                float scale = Math.Min(textSize.Width / picBulletSize.Width, textSize.Height / picBulletSize.Height);
                if (scale != 1f)
                    size = new SizeF(picBulletSize.Width * scale, picBulletSize.Height * scale);
            }
            else
            {
                size = useGdiMeasuring
                    ? engine.MeasureText(this.ListText, engine.ResolveDefaultFont(this.ListCharacterFormat), null)
                    : engine.MeasureFormattedText(this.ListText, this.ListCharacterFormat.Font, null);
            }

            this.ListLabelSpace = size.Width;
            if (listLevel.NumberAlignment == ListNumberAlignment.Left)
                ApplyListTabPosition(tabContext, size.Width);
            else if (listLevel.NumberAlignment == ListNumberAlignment.Center)
                ApplyListTabPosition(tabContext, size.Width / 2f);
            else
                ApplyListTabPosition(tabContext, 0f);

            this.ListTabStop = tabContext.currentStop;
        }
    }

    private void ApplyListTabPosition(MergeTabs tabContext, float offset)
    {
        bool useHangingIndent = ((Document)this.Document).UseHangingIndentAsListTab;

        if (this.ListLabelSpace >= offset && useHangingIndent
            && (offset != this.ListLabelSpace || offset != 0f))
            return;

        float hanging = Math.Abs(this.FirstLineIndent);
        float start = (float)(offset + this.Margins.Left + this.FirstLineIndent);
        float tab = (float)tabContext.Align((double)start, null);

        if (offset <= hanging && useHangingIndent)
        {
            if (tabContext.currentStop.Position != 0f)
            {
                this.TabPosition = offset + tab;
                return;
            }
            if (this.FirstLineIndent == 0f)
            {
                this.TabPosition = tab;
                return;
            }
            if (tab > hanging && tab == tabContext.BaseWidth)
            {
                this.TabPosition = Math.Abs(offset);
                return;
            }
            if (tab <= hanging)
                this.TabPosition = Math.Min(offset + tab, hanging);
            else
                this.TabPosition = hanging;
            return;
        }

        if (tabContext.currentStop.Position != 0f && !useHangingIndent
            && offset + tab > hanging && this.FirstLineIndent != 0f)
        {
            if (offset > hanging)
                this.TabPosition = offset + tab;
            else
                this.TabPosition = hanging;
            return;
        }

        if (tabContext.currentStop.Position == 0f && offset <= hanging)
            this.TabPosition = Math.Min(offset + tab, hanging);
        else
            this.TabPosition = offset + tab;
    }

    private void UpdateCharacterFormatFromParent(CharacterFormat parentCharFormat, CharacterFormat tempCharFormat)
    {
        CharacterFormat inheritedFormat = new CharacterFormat(parentCharFormat.Document);
        CharacterFormat currentFormat = parentCharFormat;
        inheritedFormat.ImportFormat(currentFormat);
        while (currentFormat.BaseFormat != null)
        {
            currentFormat = currentFormat.BaseFormat as CharacterFormat;
            inheritedFormat.ImportFormat(currentFormat);
        }

        if (inheritedFormat.HasValue(190) && !tempCharFormat.HasValue(190))
        {
            tempCharFormat.FontSize = inheritedFormat.FontSize;
        }

        if (inheritedFormat.HasValue(160))
        {
            Color color = tempCharFormat.TextColor;
            if (color.IsEmpty)
                tempCharFormat.SetTextColor(inheritedFormat.TextColor);
        }

        if (inheritedFormat.HasValue(230) && !tempCharFormat.HasValue(230))
        {
            tempCharFormat.FontNameAscii = inheritedFormat.FontNameAscii;
        }

        if (inheritedFormat.HasValue(270) && !tempCharFormat.HasValue(270))
        {
            tempCharFormat.FontNameBidi = inheritedFormat.FontNameBidi;
        }

        if (inheritedFormat.HasValue(235) && !tempCharFormat.HasValue(235))
        {
            tempCharFormat.FontNameFarEast = inheritedFormat.FontNameFarEast;
        }

        if (inheritedFormat.HasValue(240) && !tempCharFormat.HasValue(240))
        {
            tempCharFormat.FontNameNonFarEast = inheritedFormat.FontNameNonFarEast;
        }

        if (inheritedFormat.HasValue(2) && !tempCharFormat.HasValue(2))
        {
            tempCharFormat.FontName = inheritedFormat.FontName;
        }

        inheritedFormat.Close();
    }

    private void CopyFontDirectly(CharacterFormat srcCharFormat, CharacterFormat destCharFormat)
    {
        if (srcCharFormat == null || destCharFormat == null)
            return;

        if (srcCharFormat.HasValue(190))
        {
            destCharFormat.FontSize = srcCharFormat.FontSize;
        }

        if (srcCharFormat.HasValue(160))
        {
            destCharFormat.SetTextColor(srcCharFormat.TextColor);
        }

        if (srcCharFormat.HasValue(230))
        {
            destCharFormat.FontNameAscii = srcCharFormat.FontNameAscii;
        }

        if (srcCharFormat.HasValue(270))
        {
            destCharFormat.FontNameBidi = srcCharFormat.FontNameBidi;
        }

        if (srcCharFormat.HasValue(235))
        {
            destCharFormat.FontNameFarEast = srcCharFormat.FontNameFarEast;
        }

        if (srcCharFormat.HasValue(240))
        {
            destCharFormat.FontNameNonFarEast = srcCharFormat.FontNameNonFarEast;
        }

        if (srcCharFormat.HasValue(60))
        {
            destCharFormat.Bold = srcCharFormat.Bold;
        }

        if (srcCharFormat.HasValue(70))
        {
            destCharFormat.Italic = srcCharFormat.Italic;
        }

        if (srcCharFormat.HasValue(140))
        {
            destCharFormat.UnderlineStyle = srcCharFormat.UnderlineStyle;
        }

        if (srcCharFormat.HasValue(20))
        {
            destCharFormat.HighlightColor = srcCharFormat.HighlightColor;
        }

        if (srcCharFormat.HasValue(100))
        {
            destCharFormat.IsShadow = srcCharFormat.IsShadow;
        }

        if (srcCharFormat.HasValue(150))
        {
            destCharFormat.CharacterSpacing = srcCharFormat.CharacterSpacing;
        }

        if (srcCharFormat.HasValue(200))
        {
            destCharFormat.Position = srcCharFormat.Position;
        }

        if (srcCharFormat.HasValue(300))
        {
            destCharFormat.DoubleStrike = srcCharFormat.DoubleStrike;
        }

        if (srcCharFormat.HasValue(170))
        {
            destCharFormat.Emboss = srcCharFormat.Emboss;
        }

        if (srcCharFormat.HasValue(180))
        {
            destCharFormat.Engrave = srcCharFormat.Engrave;
        }

        if (srcCharFormat.HasValue(210))
        {
            destCharFormat.SubSuperScript = srcCharFormat.SubSuperScript;
        }

        if (srcCharFormat.HasValue(9))
        {
            destCharFormat.TextBackgroundColor = srcCharFormat.TextBackgroundColor;
        }

        if (srcCharFormat.HasValue(120))
        {
            destCharFormat.AllCaps = srcCharFormat.AllCaps;
        }

        if (srcCharFormat.Bidi)
        {
            destCharFormat.Bidi = true;
            destCharFormat.FontNameBidi = srcCharFormat.FontNameBidi;
            destCharFormat.FontSizeBidi = srcCharFormat.FontSizeBidi;
        }

        if (srcCharFormat.HasValue(250))
        {
            destCharFormat.BoldBidi = srcCharFormat.BoldBidi;
        }

        if (srcCharFormat.HasValue(109))
        {
            destCharFormat.FieldVanish = srcCharFormat.FieldVanish;
        }

        if (srcCharFormat.HasValue(130))
        {
            destCharFormat.Hidden = srcCharFormat.Hidden;
        }

        if (srcCharFormat.HasValue(110))
        {
            destCharFormat.IsSmallCaps = srcCharFormat.IsSmallCaps;
        }

        if (!destCharFormat.HasValue(140))
        {
            destCharFormat.UnderlineStyle = UnderlineStyle.None;
        }
    }

    /// <summary>
    /// Initializes the spacing, indent and alignment formattings of a paragraph.
    /// </summary>
    private void InitializeSpacing()
    {
        ParagraphFormat paragraphFormat = this.Paragraph.Format;

        if (paragraphFormat.HasValue(1160) || !this.Paragraph.ListFormat.IsEmptyList)
            this.Margins.Left = paragraphFormat.LeftIndent;
        else
            this.Margins.Left = 0d;

        this.SpacingBefore = paragraphFormat.BeforeSpacing;
        this.SpacingAfter = paragraphFormat.AfterSpacing;
        this.Margins.Right = paragraphFormat.RightIndent;
        this.Margins.Top = this.SpacingBefore;
        this.Margins.Bottom = this.SpacingAfter;

        if (paragraphFormat.BeforeAutoSpacing)
            this.Margins.Top = 14.5d;
        if (paragraphFormat.AfterAutoSpacing)
            this.Margins.Bottom = 14.5d;

        IDocumentObject prevObj = this.Paragraph.PreviousSibling;
        if (prevObj == null && !(this.Paragraph.Owner is SDTContent) && !this.Paragraph.IsInCell)
        {
            Section prevSection = this.Paragraph.GetOwnerSection().PreviousSibling as Section;
            if (prevSection != null)
                prevObj = prevSection.Body.ChildObjects.LastItem;
        }

        Paragraph prevPara;
        if (prevObj is StructureDocumentTag)
            prevPara = (prevObj as StructureDocumentTag).ChildObjects.LastItem as Paragraph;
        else
            prevPara = prevObj as Paragraph;

        IDocumentObject nextObj = this.Paragraph.NextSibling;
        Paragraph nextPara;
        if (nextObj is StructureDocumentTag)
            nextPara = (nextObj as StructureDocumentTag).ChildObjects.FirstItem as Paragraph;
        else
            nextPara = nextObj as Paragraph;

        bool hasPrevious = prevPara != null;
        if (hasPrevious)
        {
            if (paragraphFormat.IsFrame)
            {
                if (!prevPara.Format.IsFrame)
                    hasPrevious = false;
            }
            else if (prevPara.Format.IsFrame)
            {
                while (prevPara != null && prevPara.Format.IsFrame)
                {
                    if (prevPara.PreviousSibling is StructureDocumentTag)
                        prevPara = (prevPara.PreviousSibling as StructureDocumentTag).ChildObjects.LastItem as Paragraph;
                    else
                        prevPara = prevPara.PreviousSibling as Paragraph;
                }
                if (prevPara == null)
                    hasPrevious = false;
            }
        }

        if (hasPrevious)
        {
            if (paragraphFormat.BeforeAutoSpacing && prevPara.Format.AfterAutoSpacing)
            {
                this.Margins.Top = 0d;
            }
            else if (!paragraphFormat.BeforeAutoSpacing && prevPara.Format.AfterAutoSpacing)
            {
                if (14.5f >= paragraphFormat.BeforeSpacing)
                    this.Margins.Top = 0d;
                else
                    this.Margins.Top = paragraphFormat.BeforeSpacing - 14.5f;
            }
            else if (paragraphFormat.BeforeAutoSpacing && !prevPara.Format.AfterAutoSpacing)
            {
                if (prevPara.Format.AfterSpacing >= 14.5f)
                    this.Margins.Top = 0d;
                else
                    this.Margins.Top = 14.5f - prevPara.Format.AfterSpacing;
            }
            else if (prevPara.LayoutInfo != null
                && (prevPara.LayoutInfo as ParagraphLayoutInfo).EndsWithBreak
                && (prevPara.LayoutInfo as ParagraphLayoutInfo).IsBreakApplied)
            {
                this.Margins.Top = paragraphFormat.BeforeSpacing;
            }
            else if (prevPara.Format.AfterSpacing >= paragraphFormat.BeforeSpacing)
            {
                this.Margins.Top = 0d;
            }
            else
            {
                this.Margins.Top = paragraphFormat.BeforeSpacing - prevPara.Format.AfterSpacing;
            }
        }

        if (nextPara != null && paragraphFormat.AfterAutoSpacing
            && this.Paragraph.ListFormat.ListType != ListType.NoList
            && nextPara.ListFormat.ListType != ListType.NoList
            && this.Paragraph.ListFormat.CurrentListLevel != null
            && nextPara.ListFormat.CurrentListLevel != null
            && this.Paragraph.ListFormat.CustomStyleName == nextPara.ListFormat.CustomStyleName)
        {
            this.Margins.Bottom = 0d;
        }

        if (this.Paragraph.IsInCell)
        {
            TableCell cell = this.Paragraph.Owner as TableCell;
            if (cell != null)
            {
                int count = cell.ChildObjects.Count;
                int index = cell.ChildObjects.IndexOf(this.Paragraph);
                if (count > 0 && index == 0 && paragraphFormat.BeforeAutoSpacing)
                    this.Margins.Top = 0d;
                if (count > 0 && index == count - 1 && paragraphFormat.AfterAutoSpacing
                    && this.Paragraph.ListFormat.ListType == ListType.NoList)
                    this.Margins.Bottom = 0d;
            }
        }

        if (paragraphFormat.IsContextualSpacing)
        {
            Paragraph prevContextPara = null;
            if (this.Paragraph.PreviousSibling != null)
            {
                if (this.Paragraph.PreviousSibling is Paragraph)
                    prevContextPara = this.Paragraph.PreviousSibling as Paragraph;
                else if (this.Paragraph.PreviousSibling is Table)
                    prevContextPara = (this.Paragraph.PreviousSibling as Table).FirstRow.Cells[0].ChildObjects[0] as Paragraph;
            }
            else if (this.Paragraph.Owner.Owner is Section && this.Paragraph.Owner.Owner.PreviousSibling != null)
            {
                Body prevBody = (this.Paragraph.Owner.Owner.PreviousSibling as Section).Body;
                if (prevBody.LastChild is Paragraph)
                    prevContextPara = prevBody.LastChild as Paragraph;
                else if (prevBody.LastChild is Table)
                    prevContextPara = (prevBody.LastChild as Table).FirstRow.Cells[0].ChildObjects[0] as Paragraph;
            }

            Paragraph nextContextPara = null;
            if (this.Paragraph.NextSibling != null)
            {
                if (this.Paragraph.NextSibling is Paragraph)
                    nextContextPara = this.Paragraph.NextSibling as Paragraph;
                else if (this.Paragraph.NextSibling is Table)
                    nextContextPara = (this.Paragraph.NextSibling as Table).FirstRow.Cells[0].ChildObjects[0] as Paragraph;
            }
            else if (this.Paragraph.Owner.Owner is Section && this.Paragraph.Owner.Owner.NextSibling != null)
            {
                Body nextBody = (this.Paragraph.Owner.Owner.NextSibling as Section).Body;
                if (nextBody.FirstChild is Paragraph)
                    nextContextPara = nextBody.FirstChild as Paragraph;
                else if (nextBody.FirstChild is Table)
                    nextContextPara = (nextBody.FirstChild as Table).FirstRow.Cells[0].ChildObjects[0] as Paragraph;
            }

            bool allowSpaceInTable = this.Paragraph.Document.Settings.GetCompatibility()
                .IsEnabled(CompatibilityOptions.AllowSpaceOfSameStyleInTable);

            if (prevContextPara == null || prevContextPara.StyleName == this.Paragraph.StyleName)
            {
                if (!this.Paragraph.IsInCell || !allowSpaceInTable)
                    this.Margins.Top = 0d;
            }

            if (nextContextPara == null || nextContextPara.StyleName == this.Paragraph.StyleName)
            {
                if (this.Paragraph.IsInCell)
                {
                    if (!allowSpaceInTable)
                        this.Margins.Bottom = 0d;
                }
                else if (nextContextPara != null)
                {
                    this.Margins.Bottom = 0d;
                }
            }
        }

        this.KeepLines = paragraphFormat.KeepLines;
        this.KeepWithNext = paragraphFormat.KeepFollow;
        this.WidowControl = paragraphFormat.IsWidowControl;
        this.FirstLineIndent = paragraphFormat.FirstLineIndent;

        this.LineSpacing = this.Paragraph.Format.LineSpacing;
        this.LineSpacingRule = this.Paragraph.Format.LineSpacingRule;
        this.ParagraphAlignment = paragraphFormat.HorizontalAlignment;
        HorizontalAlignment = (Spire.Layouting.HorizontalAlignment)this.ParagraphAlignment;
        AutoSpaceDE = paragraphFormat.AutoSpaceDE;
        AutoSpaceDN = paragraphFormat.AutoSpaceDN;

        if (paragraphFormat.IsBidi)
        {
            if (this.HorizontalAlignment == Spire.Layouting.HorizontalAlignment.Left)
                this.HorizontalAlignment = Spire.Layouting.HorizontalAlignment.Right;
            else if (this.HorizontalAlignment == Spire.Layouting.HorizontalAlignment.Right)
                this.HorizontalAlignment = Spire.Layouting.HorizontalAlignment.Left;
        }

        if (this.Paragraph.SectionEndMark)
        {
            Section nextSection = this.Paragraph.GetOwnerSection().NextSibling as Section;
            if (nextSection != null && nextSection.Body.ChildObjects.FirstItem is Table && this.Paragraph.IsEmptyParagraph)
                this.Margins.Top = 0d;

            if (this.Paragraph.ChildObjects.Count == 0 && this.Paragraph.OwnerTextBody.ChildObjects.Count > 1)
            {
                this.Margins.Top = 0d;
                this.Margins.Bottom = 0d;
            }
        }
    }

    private void InitializePageBreakBefore()
    {
        IDocumentObject owner = this.Paragraph.Owner;
        while (owner != null && owner.DocumentObjectType != DocumentObjectType.Body)
            owner = owner.Owner;

        Body body = owner as Body;
        bool sectionBreak = false;
        bool nextPageBreak = false;
        Paragraph nextPara = null;

        if (body != null)
        {
            bool isEndOfSection = this.Paragraph.IsEndOfSection;
            ISection section = body.OwnerSection();
            int index = this.Document.Sections.IndexOf(section);
            ISection nextSection = index + 1 < this.Paragraph.Document.Sections.Count
                ? this.Document.Sections[index + 1]
                : null;

            if (nextSection != null)
            {
                sectionBreak = isEndOfSection
                    && (nextSection.BreakCode == SectionBreakType.NewPage
                        || nextSection.BreakCode == SectionBreakType.Oddpage
                        || nextSection.BreakCode == SectionBreakType.EvenPage
                        || nextSection.BreakCode == SectionBreakType.NoBreak);

                if (sectionBreak)
                {
                    this.IsSectionBreak = sectionBreak;
                    this.SectionBreak = nextSection.BreakCode;
                }
                else if (isEndOfSection && nextSection.BreakCode == SectionBreakType.NewColumn
                    && section != null && (section as Section).SectPr.GetColumnCount() == 1)
                {
                    this.IsSectionBreak = sectionBreak = true;
                    this.SectionBreak = SectionBreakType.NewPage;
                }
            }

            if (!this.Paragraph.IsInCell)
            {
                Table nextTable = this.Paragraph.NextSibling as Table;
                if (nextTable != null && nextTable.Rows[0].Cells[0].Paragraphs.Count > 0)
                {
                    nextPara = nextTable.Rows[0].Cells[0].Paragraphs[0];
                }
                else if (this.Paragraph.NextSibling is Paragraph)
                {
                    nextPara = this.Paragraph.NextSibling as Paragraph;
                }
                else if (this.Paragraph.NextSibling is StructureDocumentTag)
                {
                    DocumentObject firstItem = (this.Paragraph.NextSibling as StructureDocumentTag).ChildObjects.FirstItem;
                    if (firstItem is Paragraph)
                        nextPara = firstItem as Paragraph;
                    else if (firstItem is Table && (firstItem as Table).Rows[0].Cells[0].Paragraphs.Count > 0)
                        nextPara = (firstItem as Table).Rows[0].Cells[0].Paragraphs[0];
                }
                else if (this.Paragraph.NextSibling == null && body.Owner is StructureDocumentTag)
                {
                    IDocumentObject nextObj = body.Owner.NextSibling;
                    if (nextObj is Paragraph)
                        nextPara = nextObj as Paragraph;
                    else if (nextObj is Table && (nextObj as Table).Rows[0].Cells[0].Paragraphs.Count > 0)
                        nextPara = (nextObj as Table).Rows[0].Cells[0].Paragraphs[0];
                }
                else if (this.Paragraph.NextSibling == null && body.Owner is Section && body.Owner.NextSibling is Section)
                {
                    Body nextBody = (body.Owner.NextSibling as Section).Body;
                    if (nextBody.Items.Count > 0)
                    {
                        if (nextBody.Items[0] is Paragraph)
                            nextPara = nextBody.Items[0] as Paragraph;
                        else if (nextBody.Items[0] is Table && (nextBody.Items[0] as Table).Rows[0].Cells[0].Paragraphs.Count > 0)
                            nextPara = (nextBody.Items[0] as Table).Rows[0].Cells[0].Paragraphs[0];
                    }
                }

                if (nextPara != null)
                {
                    nextPageBreak = nextPara.Format.PageBreakBefore;
                    if (sectionBreak && nextPageBreak)
                        this.IsSectionBreak = false;
                }
            }
        }

        this.PageBreakAfter = this.Paragraph.Format.PageBreakAfter;
        this.NextPageBreakBefore = nextPageBreak;
        this.BreakAfter = this.HasBreakCharacter || nextPageBreak || this.Paragraph.Format.IsColumnBreakAfter || sectionBreak;

        if (nextPageBreak && nextPara != null && nextPara.ChildObjects.Count == 0
            && this.Paragraph.NextSibling == nextPara
            && nextPara.Format.PageBreakBefore && nextPara.IsEndOfSection)
        {
            this.BreakAfter = false;
        }
    }

    /// <summary>
    /// Initializes the border formattings of a paragraph.
    /// </summary>
    private void InitializeBorder()
    {
        Borders curBorders = this.Paragraph.Format.Borders;

        if (!curBorders.NoBorder && !(this.Paragraph.SectionEndMark && this.Paragraph.IsEmptyParagraph))
        {
            this.BorderMetrics.TopBorderWidth += curBorders.Top.LineWidth + curBorders.Top.Space;
            if (curBorders.Bottom.Shadow)
                this.BorderMetrics.BottomBorderWidth += curBorders.Bottom.LineWidth * 2f + curBorders.Bottom.Space;
            else
                this.BorderMetrics.BottomBorderWidth += curBorders.Bottom.LineWidth + curBorders.Bottom.Space;
        }

        Paragraph prevSiblingPara = this.Paragraph.PreviousSibling as Paragraph;
        if (prevSiblingPara != null)
        {
            Border prevBottom = prevSiblingPara.Format.Borders.Bottom;
            if (prevBottom.BorderType != BorderStyle.Cleared && prevBottom.BorderType != BorderStyle.None
                && prevBottom.LineWidth > 0f)
            {
                this.BorderMetrics.TopBorderWidth += prevBottom.LineWidth;
            }
        }

        if (!curBorders.NoBorder)
        {
            if (curBorders.Bottom.BorderType != BorderStyle.None)
                this.BorderMetrics.BottomSpace = curBorders.Bottom.Space;
            if (curBorders.Top.BorderType != BorderStyle.None)
                this.BorderMetrics.TopSpace = curBorders.Top.Space;

            IDocumentObject prevObj = this.Paragraph.PreviousSibling;
            if (prevObj == null && curBorders.Top.BorderType != BorderStyle.None)
            {
                this.DrawTopBorder = true;
            }
            else
            {
                if (!(prevObj is Paragraph) && this.Paragraph.Owner is SDTContent
                    && this.Paragraph.Owner.Owner is StructureDocumentTag)
                {
                    ICompositeObject container = this.Paragraph.Owner.Owner.Owner as ICompositeObject;
                    int index = container.ChildObjects.IndexOf(this.Paragraph.Owner.Owner);
                    if (index >= 1 && index <= container.ChildObjects.Count - 1)
                        prevObj = container.ChildObjects[index - 1];
                    else
                        prevObj = null;
                }

                if (prevObj is StructureDocumentTag)
                    prevObj = (prevObj as StructureDocumentTag).ChildObjects.LastItem;

                if (prevObj is Paragraph)
                {
                    Paragraph prevPara = prevObj as Paragraph;
                    ParagraphFormat curFormat = this.Paragraph.GetEffectiveFormat();
                    ParagraphFormat prevFormat = prevPara.GetEffectiveFormat();

                    Borders prevBorders;
                    if (!prevPara.Format.Borders.NoBorder)
                        prevBorders = prevPara.Format.Borders;
                    else if (prevPara.ParaStyle != null && prevPara.ParaStyle.ParagraphFormat != null
                        && !prevPara.ParaStyle.ParagraphFormat.Borders.NoBorder)
                        prevBorders = prevPara.ParaStyle.ParagraphFormat.Borders;
                    else
                        prevBorders = null;

                    if (prevBorders == null || prevBorders.NoBorder)
                    {
                        if (curBorders.Top.BorderType != BorderStyle.None)
                            this.DrawTopBorder = true;
                    }
                    else if (!curFormat.IsIndentCompatible(prevFormat)
                        || !curFormat.IsBorderGroupCompatible(prevFormat)
                        || ((prevBorders.Bottom.BorderType == BorderStyle.None || !prevBorders.Bottom.IsSameAs(curBorders.Top))
                            && (!prevBorders.Bottom.IsSameAs(curBorders.Bottom) || !prevBorders.Top.IsSameAs(curBorders.Top))))
                    {
                        this.DrawTopBorder = true;
                    }
                }
            }

            IDocumentObject nextObj = this.Paragraph.NextSibling;
            Paragraph nextSiblingPara = nextObj as Paragraph;
            if ((nextObj == null && curBorders.Bottom.BorderType != BorderStyle.None)
                || (nextSiblingPara != null && nextSiblingPara.IsEndOfSection && nextSiblingPara.IsEmptyParagraph))
            {
                this.DrawBottomBorder = true;
            }
            else
            {
                if (!(nextObj is Paragraph) && this.Paragraph.Owner is SDTContent
                    && this.Paragraph.Owner.Owner is StructureDocumentTag)
                {
                    ICompositeObject container = this.Paragraph.Owner.Owner.Owner as ICompositeObject;
                    int index = container.ChildObjects.IndexOf(this.Paragraph.Owner.Owner);
                    if (index >= 0 && index <= container.ChildObjects.Count - 2)
                        nextObj = container.ChildObjects[index + 1];
                    else
                        nextObj = null;
                }

                if (nextObj is StructureDocumentTag)
                    nextObj = (nextObj as StructureDocumentTag).ChildObjects.FirstItem;

                if (nextObj is Paragraph)
                {
                    Paragraph nextPara = nextObj as Paragraph;
                    ParagraphFormat curFormat = this.Paragraph.GetEffectiveFormat();
                    ParagraphFormat nextFormat = nextPara.GetEffectiveFormat();

                    Borders nextBorders;
                    if (!nextPara.Format.Borders.NoBorder)
                        nextBorders = nextPara.Format.Borders;
                    else if (nextPara.ParaStyle != null && nextPara.ParaStyle.ParagraphFormat != null
                        && !nextPara.ParaStyle.ParagraphFormat.Borders.NoBorder)
                        nextBorders = nextPara.ParaStyle.ParagraphFormat.Borders;
                    else
                        nextBorders = null;

                    if (nextBorders == null || nextBorders.NoBorder)
                    {
                        if (curBorders.Bottom.BorderType != BorderStyle.None)
                            this.DrawBottomBorder = true;
                    }
                    else if (!curFormat.IsIndentCompatible(nextFormat)
                        || !curFormat.IsBorderGroupCompatible(nextFormat)
                        || ((nextBorders.Top.BorderType == BorderStyle.None || !nextBorders.Top.IsSameAs(curBorders.Bottom))
                            && (!nextBorders.Bottom.IsSameAs(curBorders.Bottom) || !nextBorders.Top.IsSameAs(curBorders.Top))))
                    {
                        this.DrawBottomBorder = true;
                    }
                }
            }
        }

        if (!this.DrawTopBorder)
        {
            this.BorderMetrics.TopBorderWidth = 0d;
            this.BorderMetrics.TopSpace = 0f;
        }

        if (!this.DrawBottomBorder)
        {
            this.BorderMetrics.BottomBorderWidth = 0d;
            this.BorderMetrics.BottomSpace = 0f;
        }
    }

    private float GetLineSpacing(Paragraph paragraph)
    {
        float lineSpacing = 0f;
        if (paragraph.Format.LineSpacingRule != LineSpacingRule.Multiple)
        {
            lineSpacing = paragraph.Format.LineSpacing;
        }
        else
        {
            FontResolver engine = new FontResolver();
            FontMetrics metrics = engine.GetFontMetrics(paragraph.BreakCharacterFormat.Font);
            lineSpacing = (float)metrics.GetLineHeight() * (paragraph.Format.LineSpacing / 12f);
            engine.Dispose();
            engine = null;
        }
        return lineSpacing;
    }
}

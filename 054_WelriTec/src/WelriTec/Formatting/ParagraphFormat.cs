using WelriTec.Documents;

namespace WelriTec.Formatting
{
	/// <summary>
	/// The paragraph format of a paragraph or of a style; values not set are inherited from the base format.
	/// Indents and spacings are in points.
	/// </summary>
	public partial class ParagraphFormat : WordAttrCollection
	{
		internal const int HorizontalAlignmentKey = 1020;
		internal const int KeepLinesKey = 1040;
		internal const int KeepFollowKey = 1050;
		internal const int PageBreakBeforeKey = 1060;
		internal const int RightIndentKey = 1150;
		internal const int LeftIndentKey = 1160;
		internal const int FirstLineIndentKey = 1170;
		internal const int BeforeSpacingKey = 1200;
		internal const int BeforeAutoSpacingKey = 1210;
		internal const int AfterSpacingKey = 1220;
		internal const int AfterAutoSpacingKey = 1230;
		internal const int WidowControlKey = 1470;
		internal const int BidiKey = 1560;
		internal const int StyleIndexKey = 1000;
		internal const int ContextualSpacingKey = 1022;
		internal const int LineSpacingKey = 1650;
		internal const int LineSpacingRuleKey = 1655;
		internal const int OutlineLevelKey = 1280;
		internal const int OverflowPuncKey = 1090;
		internal const int AutoSpaceDEKey = 1240;
		internal const int AutoSpaceDNKey = 1250;
		internal const int TextAlignmentKey = 1510;

		// The paragraph borders: the readers keep each side as a Border under its own key.
		internal const int TopBorderKey = 1350;
		internal const int LeftBorderKey = 1360;
		internal const int BottomBorderKey = 1370;
		internal const int RightBorderKey = 1380;
		internal const int BetweenBorderKey = 1390;
		internal const int BarBorderKey = 1400;
		internal const int ShadingKey = 1460;
		internal const int MirrorIndentsKey = 1145;

		// Keys the RTF readers test before copying these values (RtfDocumentReader.ProcessFieldCode CopyParagraphFormat).
		internal const int PageBreakAfterKey = 13;
		internal const int ColumnBreakAfterKey = 22;
		internal const int LeftIndentBiKey = 68;
		internal const int RightIndentBiKey = 69;
		internal const int FirstLineIndentBiKey = 70;

		private static readonly int[] BorderKeys = new int[] { LeftBorderKey, TopBorderKey, BottomBorderKey, RightBorderKey, BetweenBorderKey, BarBorderKey };

		private WelriTec.Collections.TabCollection m_tabs;

		private WelriTec.Documents.Borders m_borders;

		public ParagraphFormat()
		{
		}

		public ParagraphFormat(Document doc)
			: base(doc)
		{
		}

		/// <summary>
		/// The tab stops of the paragraph.
		/// </summary>
		public WelriTec.Collections.TabCollection Tabs
		{
			get
			{
				if (m_tabs == null)
				{
					m_tabs = new WelriTec.Collections.TabCollection(Document, this);
				}
				return m_tabs;
			}
		}

		/// <summary>
		/// The borders of the paragraph: Left, Top, Bottom and Right, Horizontal (between paragraphs) and Vertical
		/// (the bar), kept under the border keys of this format.
		/// </summary>
		public WelriTec.Documents.Borders Borders
		{
			get
			{
				if (m_borders == null)
				{
					m_borders = new WelriTec.Documents.Borders(this, BorderKeys);
				}
				return m_borders;
			}
		}

		/// <summary>
		/// The shading of the paragraph (texture, foreground and background colour), kept as a ShadingInfo under the
		/// shading key; made when first asked for.
		/// </summary>
		internal global::ShadingInfo Shading
		{
			get
			{
				global::ShadingInfo shading = HasKey(ShadingKey) ? this[ShadingKey] as global::ShadingInfo : null;
				if (shading == null)
				{
					shading = new global::ShadingInfo(this, ShadingKey);
					m_propertiesHash[ShadingKey] = shading;
				}
				return shading;
			}
		}

		/// <summary>
		/// The shading in force: this format's own, else the one it inherits; null when there is none.
		/// </summary>
		private global::ShadingInfo InheritedShading
		{
			get { return this[ShadingKey] as global::ShadingInfo; }
		}

		/// <summary>
		/// The background colour of the shading (its pattern colour).
		/// </summary>
		public System.Drawing.Color BackColor
		{
			get { return InheritedShading != null ? InheritedShading.PatternColor() : System.Drawing.Color.Empty; }
			set { Shading.SetPatternColor(value); }
		}

		/// <summary>
		/// The foreground colour of the shading pattern.
		/// </summary>
		public System.Drawing.Color ForeColor
		{
			get { return InheritedShading != null ? InheritedShading.ForeColor() : System.Drawing.Color.Empty; }
			set { Shading.SetForeColor(value); }
		}

		/// <summary>
		/// The shading pattern.
		/// </summary>
		public TextureStyle TextureStyle
		{
			get { return InheritedShading != null ? InheritedShading.Texture() : TextureStyle.TextureNone; }
			set { Shading.SetTexture(value); }
		}

		/// <summary>
		/// Left and right indents are inside and outside on facing pages (the .doc reader keeps PFMirrorIndents under
		/// 1145; 1660 is the frame's suppress overlap).
		/// </summary>
		internal bool MirrorIndents
		{
			get { return HasValue(MirrorIndentsKey) && (bool)this[MirrorIndentsKey]; }
			set { this[MirrorIndentsKey] = value; }
		}

		public HorizontalAlignment HorizontalAlignment
		{
			get { return (HorizontalAlignment)this[HorizontalAlignmentKey]; }
			set { this[HorizontalAlignmentKey] = value; }
		}

		/// <summary>
		/// Automatic hyphenation is off for the paragraph (key 1410: the .doc readers set it from sprmPFNoAutoHyph).
		/// </summary>
		internal bool SuppressAutoHyphens
		{
			get { return HasValue(1410) && (bool)this[1410]; }
			set { this[1410] = value; }
		}

		public bool KeepLines
		{
			get { return (bool)this[KeepLinesKey]; }
			set { this[KeepLinesKey] = value; }
		}

		public bool KeepFollow
		{
			get { return (bool)this[KeepFollowKey]; }
			set { this[KeepFollowKey] = value; }
		}

		public bool PageBreakBefore
		{
			get { return (bool)this[PageBreakBeforeKey]; }
			set { this[PageBreakBeforeKey] = value; }
		}

		internal bool PageBreakAfter
		{
			get { return (bool)this[PageBreakAfterKey]; }
			set { this[PageBreakAfterKey] = value; }
		}

		internal bool IsColumnBreakAfter
		{
			get { return (bool)this[ColumnBreakAfterKey]; }
			set { this[ColumnBreakAfterKey] = value; }
		}

		// The indents of a right-to-left paragraph.
		internal float LeftIndentBi
		{
			get { return (float)this[LeftIndentBiKey]; }
			set { this[LeftIndentBiKey] = value; }
		}

		internal float RightIndentBi
		{
			get { return (float)this[RightIndentBiKey]; }
			set { this[RightIndentBiKey] = value; }
		}

		internal float FirstLineIndentBi
		{
			get { return (float)this[FirstLineIndentBiKey]; }
			set { this[FirstLineIndentBiKey] = value; }
		}

		// Whether text wraps around the paragraph's frame (the RTF readers set it; the layouters read it).
		internal bool WrapFrameAround { get; set; }

		public float LeftIndent
		{
			get { return (float)this[LeftIndentKey]; }
			set { this[LeftIndentKey] = value; }
		}

		public float RightIndent
		{
			get { return (float)this[RightIndentKey]; }
			set { this[RightIndentKey] = value; }
		}

		public float FirstLineIndent
		{
			get { return (float)this[FirstLineIndentKey]; }
			set { this[FirstLineIndentKey] = value; }
		}

		public float BeforeSpacing
		{
			get { return (float)this[BeforeSpacingKey]; }
			set { this[BeforeSpacingKey] = value; }
		}

		public float AfterSpacing
		{
			get { return (float)this[AfterSpacingKey]; }
			set { this[AfterSpacingKey] = value; }
		}

		public bool BeforeAutoSpacing
		{
			get { return (bool)this[BeforeAutoSpacingKey]; }
			set { this[BeforeAutoSpacingKey] = value; }
		}

		public bool AfterAutoSpacing
		{
			get { return (bool)this[AfterAutoSpacingKey]; }
			set { this[AfterAutoSpacingKey] = value; }
		}

		public bool IsWidowControl
		{
			get { return (bool)this[WidowControlKey]; }
			set { this[WidowControlKey] = value; }
		}

		public bool IsBidi
		{
			get { return (bool)this[BidiKey]; }
			set { this[BidiKey] = value; }
		}

		/// <summary>
		/// No space is added between paragraphs of the same style (w:contextualSpacing).
		/// </summary>
		public bool IsContextualSpacing
		{
			get { return (bool)this[ContextualSpacingKey]; }
			set { this[ContextualSpacingKey] = value; }
		}

		/// <summary>
		/// The outline level counted from 1 (level 1 = 1 ... level 9 = 9, body text = 10), as the TOC entries take it.
		/// </summary>
		internal int OutlineLevelEx
		{
			get { return (int)OutlineLevel + 1; }
		}

		/// <summary>
		/// The index of the paragraph's style in the binary format's style sheet (istd), as the binary readers set it.
		/// </summary>
		internal int Istd
		{
			get { return System.Convert.ToInt32(this[StyleIndexKey]); }
			set { this[StyleIndexKey] = value; }
		}

		public float LineSpacing
		{
			get { return (float)this[LineSpacingKey]; }
			set { this[LineSpacingKey] = value; }
		}

		/// <summary>
		/// How LineSpacing is meant: at least, exactly, or a multiple of single spacing (12 points = single).
		/// </summary>
		public LineSpacingRule LineSpacingRule
		{
			get { return (LineSpacingRule)this[LineSpacingRuleKey]; }
			set { this[LineSpacingRuleKey] = value; }
		}

		public OutlineLevel OutlineLevel
		{
			get { return (OutlineLevel)this[OutlineLevelKey]; }
			set { this[OutlineLevelKey] = value; }
		}

		/// <summary>
		/// Space between East Asian and Latin text (DE) and between East Asian text and numbers (DN) is adjusted.
		/// </summary>
		public bool AutoSpaceDE
		{
			get { return (bool)this[AutoSpaceDEKey]; }
			set { this[AutoSpaceDEKey] = value; }
		}

		public bool AutoSpaceDN
		{
			get { return (bool)this[AutoSpaceDNKey]; }
			set { this[AutoSpaceDNKey] = value; }
		}

		/// <summary>
		/// Punctuation may extend past the right indent.
		/// </summary>
		public bool OverflowPunc
		{
			get { return (bool)this[OverflowPuncKey]; }
			set { this[OverflowPuncKey] = value; }
		}

		/// <summary>
		/// Vertical alignment of the characters of a line against each other.
		/// </summary>
		public TextAlignment TextAlignment
		{
			get { return (TextAlignment)this[TextAlignmentKey]; }
			set { this[TextAlignmentKey] = value; }
		}

		// The frame is kept under FrameKey (a key no writer or reader uses); 1660 (suppress overlap) is the docx writer's paragraph key.
		internal const int FrameKey = 1700;
		internal const int FrameSuppressOverlapKey = 1660;

		private FrameProperties m_frame;

		/// <summary>
		/// The paragraph's text frame (w:framePr); empty unless the paragraph is in a frame.
		/// </summary>
		internal FrameProperties Frame
		{
			get
			{
				if (m_frame == null)
				{
					m_frame = new FrameProperties(this, FrameKey);
				}
				return m_frame;
			}
		}

		internal bool IsFrame
		{
			get { return m_frame != null && !m_frame.IsDefault; }
			// The RTF reader marks a paragraph framed by its frame position words: a frame with no property set yet takes its anchor explicitly.
			set { if (value && !IsFrame) { FrameHorizontalAnchor = FrameHorizontalAnchor; } }
		}

		internal short FrameX
		{
			get { return (short)Frame[FrameProperties.XKey]; }
			set { Frame[FrameProperties.XKey] = value; }
		}

		internal short FrameY
		{
			get { return (short)Frame[FrameProperties.YKey]; }
			set { Frame[FrameProperties.YKey] = value; }
		}

		internal short FrameWidth
		{
			get { return (short)Frame[FrameProperties.WidthKey]; }
			set { Frame[FrameProperties.WidthKey] = value; }
		}

		internal short FrameHeight
		{
			get { return (short)Frame[FrameProperties.HeightKey]; }
			set { Frame[FrameProperties.HeightKey] = value; }
		}

		/// <summary>
		/// The frame's vertical position in twips (FrameY): the layouters divide it by 20 (LayoutBase's frame placement, twins 055
		/// LayoutItem2/LayoutElement.2) and the RTF writer writes it as the posy twips value.
		/// </summary>
		internal float FrameYEx
		{
			get { return FrameY; }
		}

		/// <summary>
		/// The frame's width in points (FrameWidth is in twips).
		/// </summary>
		internal float FrameWidthEx
		{
			get { return FrameWidth / 20f; }
		}

		/// <summary>
		/// The frame's height in points: dyaHeight of [MS-DOC] sprmPWHeightAbs, without its fMinHeight bit (the sign of FrameHeight).
		/// </summary>
		internal float FrameHeightEx
		{
			get { return (FrameHeight & 0x7FFF) / 20f; }
		}

		internal FrameSizeRule FrameHeightRule
		{
			get { return (FrameSizeRule)Frame[FrameProperties.HeightRuleKey]; }
			set { Frame[FrameProperties.HeightRuleKey] = value; }
		}

		/// <summary>
		/// How the frame's width is set: exactly (FrameWidth) when it has one, else by its content.
		/// </summary>
		internal FrameSizeRule FrameWidthRule
		{
			get { return FrameWidth > 0 ? FrameSizeRule.Exact : FrameSizeRule.Auto; }
		}

		internal bool FrameAnchorLock
		{
			get { return (bool)Frame[FrameProperties.AnchorLockKey]; }
			set { Frame[FrameProperties.AnchorLockKey] = value; }
		}

		internal HorizontalPosition FrameHorizontalPosition
		{
			get { return (HorizontalPosition)Frame[FrameProperties.HorizontalPositionKey]; }
			set { Frame[FrameProperties.HorizontalPositionKey] = value; }
		}

		internal VerticalPosition FrameVerticalPosition
		{
			get { return (VerticalPosition)Frame[FrameProperties.VerticalPositionKey]; }
			set { Frame[FrameProperties.VerticalPositionKey] = value; }
		}

		internal FrameHorzAnchor FrameHorizontalAnchor
		{
			get { return (FrameHorzAnchor)Frame[FrameProperties.HorizontalAnchorKey]; }
			set { Frame[FrameProperties.HorizontalAnchorKey] = value; }
		}

		internal FrameVertAnchor FrameVerticalAnchor
		{
			get { return (FrameVertAnchor)Frame[FrameProperties.VerticalAnchorKey]; }
			set { Frame[FrameProperties.VerticalAnchorKey] = value; }
		}

		/// <summary>
		/// The horizontal anchor as its number (the readers set it so).
		/// </summary>
		internal short FrameHorizontalPos
		{
			get { return (short)FrameHorizontalAnchor; }
			set { FrameHorizontalAnchor = (FrameHorzAnchor)value; }
		}

		internal short FrameVerticalPos
		{
			get { return (short)FrameVerticalAnchor; }
			set { FrameVerticalAnchor = (FrameVertAnchor)value; }
		}

		internal FrameTextWrap FrameWrapType
		{
			get { return (FrameTextWrap)Frame[FrameProperties.WrapTypeKey]; }
			set { Frame[FrameProperties.WrapTypeKey] = value; }
		}

		internal short FrameHorizontalDistanceFromText
		{
			get { return (short)Frame[FrameProperties.HorizontalDistanceKey]; }
			set { Frame[FrameProperties.HorizontalDistanceKey] = value; }
		}

		internal short FrameVerticalDistanceFromText
		{
			get { return (short)Frame[FrameProperties.VerticalDistanceKey]; }
			set { Frame[FrameProperties.VerticalDistanceKey] = value; }
		}

		internal bool FrameSuppressOverlap
		{
			get { return HasValue(FrameSuppressOverlapKey) && (bool)this[FrameSuppressOverlapKey]; }
			set { this[FrameSuppressOverlapKey] = value; }
		}

		/// <summary>
		/// True when the other paragraph has the same left and right indents, so bordered paragraphs share one border box.
		/// </summary>
		internal bool HasSameIndents(ParagraphFormat other)
		{
			return other != null && LeftIndent == other.LeftIndent && RightIndent == other.RightIndent;
		}

		/// <summary>
		/// True when the other paragraph has the same border settings on every side and between paragraphs.
		/// </summary>
		internal bool HasSameBorders(ParagraphFormat other)
		{
			if (other == null)
			{
				return false;
			}
			WelriTec.Documents.Borders borders = Borders;
			WelriTec.Documents.Borders otherBorders = other.Borders;
			return borders.Left.IsSameAs(otherBorders.Left) && borders.Right.IsSameAs(otherBorders.Right)
				&& borders.Top.IsSameAs(otherBorders.Top) && borders.Bottom.IsSameAs(otherBorders.Bottom)
				&& borders.Horizontal.IsSameAs(otherBorders.Horizontal);
		}

		// HasSameBorders and HasSameIndents under the names of the layouters' other renderings (the same test at the same
		// place: ParagraphLayouter.5 / FontResolver.CalculateParagraphBounds, ParagraphLayouter.21 / cj, ParagraphFormat2 / ParagraphLayout /
		// ParagraphLayoutInfo.2).
		internal bool ajex(ParagraphFormat other) { return HasSameBorders(other); }

		internal bool ajff(ParagraphFormat other) { return HasSameIndents(other); }

		internal bool ᜂ(ParagraphFormat other) { return HasSameBorders(other); }

		internal bool ᜅ(ParagraphFormat other) { return HasSameIndents(other); }

		internal bool HasSameWidth(ParagraphFormat other) { return HasSameBorders(other); }

		internal bool IsBorderGroupCompatible(ParagraphFormat other) { return HasSameBorders(other); }

		internal bool IsIndentCompatible(ParagraphFormat other) { return HasSameIndents(other); }

		/// <summary>
		/// The justification sprms of the format's binary sprm list, as the binary paragraph writer reads and sets them.
		/// </summary>
		internal ParagraphSprmView ParaProps
		{
			get { return new ParagraphSprmView(this); }
		}

		// East Asian line breaking and grid keys, as the binary paragraph readers set them ([MS-DOC] sprmPFWordWrap, sprmPFTopLinePunct,
		// sprmPFNoLineNumb, sprmPFUsePgsuSettings, sprmPFAdjustRight) and the docx writers test them; the first-line indent
		// counted in characters (sprmPDxcLeft1, written as hundredths); the drop cap's height in lines (DCS lines of sprmPDcs).
		internal const int WordWrapKey = 1080;
		internal const int TopLinePunctuationKey = 1100;
		internal const int SuppressLineNumbersKey = 1130;
		internal const int FirstLineIndentCharsKey = 1175;
		internal const int SnapToGridKey = 1260;
		// Indents and spacing counted in characters (the binary writer writes them as hundredths: sprmPDxcRight, sprmPDxcLeft,
		// sprmPDylBefore, sprmPDylAfter) and the
		// id of the HTML div the paragraph belongs to (w:divId), the keys the binary and docx writers read.
		internal const int RightIndentCharsKey = 1155;
		internal const int LeftIndentCharsKey = 1165;
		internal const int SpacingBeforeCharKey = 1205;
		internal const int SpacingAfterCharKey = 1225;
		internal const int DivIdKey = 1461;
		internal const int AdjustRightIndentKey = 1270;
		internal const int DropCapLinesToDropKey = 1450;

		internal bool WordWrap
		{
			get { return (bool)this[WordWrapKey]; }
			set { this[WordWrapKey] = value; }
		}

		internal bool TopLinePunctuation
		{
			get { return (bool)this[TopLinePunctuationKey]; }
			set { this[TopLinePunctuationKey] = value; }
		}

		internal bool SuppressLineNumbers
		{
			get { return (bool)this[SuppressLineNumbersKey]; }
			set { this[SuppressLineNumbersKey] = value; }
		}

		internal float FirstLineIndentChars
		{
			get { return System.Convert.ToSingle(this[FirstLineIndentCharsKey]); }
			set { this[FirstLineIndentCharsKey] = value; }
		}

		internal float RightIndentChars
		{
			get { return System.Convert.ToSingle(this[RightIndentCharsKey]); }
			set { this[RightIndentCharsKey] = value; }
		}

		internal float LeftIndentChars
		{
			get { return System.Convert.ToSingle(this[LeftIndentCharsKey]); }
			set { this[LeftIndentCharsKey] = value; }
		}

		internal float SpacingBeforeChar
		{
			get { return System.Convert.ToSingle(this[SpacingBeforeCharKey]); }
			set { this[SpacingBeforeCharKey] = value; }
		}

		internal float SpacingAfterChar
		{
			get { return System.Convert.ToSingle(this[SpacingAfterCharKey]); }
			set { this[SpacingAfterCharKey] = value; }
		}

		internal int DivId
		{
			get { return System.Convert.ToInt32(this[DivIdKey]); }
			set { this[DivIdKey] = value; }
		}

		internal bool SnapToGrid
		{
			get { return (bool)this[SnapToGridKey]; }
			set { this[SnapToGridKey] = value; }
		}

		internal bool AdjustRightIndent
		{
			get { return (bool)this[AdjustRightIndentKey]; }
			set { this[AdjustRightIndentKey] = value; }
		}

		internal int DropCapLinesToDrop
		{
			get { return System.Convert.ToInt32(this[DropCapLinesToDropKey]); }
			set { this[DropCapLinesToDropKey] = value; }
		}

		// The drop cap (fdct of [MS-DOC] sprmPDcs; w:dropCap), the key the writers test and ParagraphFormatter sets.
		internal const int DropCapPositionKey = 1440;

		internal DropCapPosition2 DropCapPosition
		{
			get { return (DropCapPosition2)this[DropCapPositionKey]; }
			set { this[DropCapPositionKey] = value; }
		}

		protected override object GetDefValue(int key)
		{
			switch (key)
			{
				case DropCapPositionKey:
					return DropCapPosition2.None;
				case WordWrapKey:
				case SnapToGridKey:
				case AdjustRightIndentKey:
					return true;
				case TopLinePunctuationKey:
				case SuppressLineNumbersKey:
					return false;
				case FirstLineIndentCharsKey:
				case RightIndentCharsKey:
				case LeftIndentCharsKey:
				case SpacingBeforeCharKey:
				case SpacingAfterCharKey:
					return 0f;
				case DivIdKey:
					return 0;
				case DropCapLinesToDropKey:
					return 0;
				case HorizontalAlignmentKey:
					return HorizontalAlignment.Left;
				case KeepLinesKey:
				case KeepFollowKey:
				case PageBreakBeforeKey:
				case BeforeAutoSpacingKey:
				case AfterAutoSpacingKey:
				case BidiKey:
				case ContextualSpacingKey:
				case PageBreakAfterKey:
				case ColumnBreakAfterKey:
					return false;
				case StyleIndexKey:
					return 0;
				case WidowControlKey:
				case AutoSpaceDEKey:
				case AutoSpaceDNKey:
				case OverflowPuncKey:
					return true;
				case TextAlignmentKey:
					return TextAlignment.Auto;
				case LeftIndentKey:
				case RightIndentKey:
				case FirstLineIndentKey:
				case BeforeSpacingKey:
				case AfterSpacingKey:
				case LeftIndentBiKey:
				case RightIndentBiKey:
				case FirstLineIndentBiKey:
					return 0f;
				case LineSpacingKey:
					return 12f;
				case LineSpacingRuleKey:
					return LineSpacingRule.Multiple;
				case OutlineLevelKey:
					return OutlineLevel.Body;
			}
			return base.GetDefValue(key);
		}

		/// <summary>
		/// A border side made by <see cref="Borders" /> is kept under its key once it is changed.
		/// </summary>
		protected override void OnChange(FormatBase format, int key)
		{
			if (format != this && format is Border && format.ParentFormat == this && System.Array.IndexOf(BorderKeys, key) >= 0)
			{
				m_propertiesHash[key] = format;
			}
			base.OnChange(format, key);
		}

		internal override void CopyPropertiesTo(FormatBase destination)
		{
			base.CopyPropertiesTo(destination);
			foreach (int key in BorderKeys)
			{
				Border border = HasKey(key) ? this[key] as Border : null;
				if (border != null)
				{
					// A border of its own for the destination (stored under the key by OnChange).
					destination.m_propertiesHash.Remove(key);
					border.CopyPropertiesTo(new Border(destination, key));
				}
			}
			ParagraphFormat target = destination as ParagraphFormat;
			if (target != null && m_tabs != null)
			{
				foreach (Tab tab in m_tabs)
				{
					Tab copy = target.Tabs.AddTab(tab.Position, tab.Justification, tab.TabLeader);
					copy.DeletePosition = tab.DeletePosition;
				}
			}
			if (target != null && m_frame != null)
			{
				m_frame.CopyPropertiesTo(target.Frame);
			}
		}

		internal override FormatBase Clone()
		{
			ParagraphFormat clone = (ParagraphFormat)base.Clone();
			clone.m_frame = null;
			if (m_frame != null)
			{
				m_frame.CopyPropertiesTo(clone.Frame);
			}
			return clone;
		}
	}
}

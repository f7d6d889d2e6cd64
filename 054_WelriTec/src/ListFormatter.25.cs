/*
 * Holds the mutable state records a ListFormatter fills in: character and paragraph formatting,
 * page layout and picture placement, each with fixed starting values. ApplyShapeFormat copies a
 * shape's size, position, wrapping, internal margins and line settings into a TextBoxFormat, and
 * the two origin helpers map relative shape positions onto document origins. GetLocaleId resolves
 * a language key through a lazily built static table that all instances share. CreateFormatState
 * and BuildTargetFormat produce fresh FormatState objects seeded from the current font and an
 * optional list level template. CopyShapeName and SetOutline write straight into the activeBlock
 * field.
 */
using System;
using System.Collections.Generic;
using System.Drawing;


using WelriTec.Documents;
using WelriTec.Fields;
using WelriTec.Formatting;

internal partial class ListFormatter : IDisposable
{
	/// <summary>
	/// Three-state value where Default means the attribute was left unset, as distinct from
	/// explicitly Off or On; FormatState starts Bold, Italic, Caps and the similar attributes at
	/// Default.
	/// </summary>
	internal enum LinkUnderlineMode
	{
		Off = 0,
		On = 1,
		Default = 2
	}

	internal partial class FormatState
	{
		internal bool IsBoldSet;
		internal bool IsItalicSet;
		public bool IsCapsSet;
		public LinkUnderlineMode Bold = LinkUnderlineMode.Default;
		public LinkUnderlineMode Italic = LinkUnderlineMode.Default;
		public LinkUnderlineMode Caps = LinkUnderlineMode.Default;
		public LinkUnderlineMode SmallCaps = LinkUnderlineMode.Default;
		public LinkUnderlineMode Hidden = LinkUnderlineMode.Default;
		public LinkUnderlineMode Outline = LinkUnderlineMode.Default;
		public bool IsSmallCapsSet;
		public RtfColor Border = new RtfColor();
		public bool IsStrikeSet;
		public RtfColor Fill = new RtfColor();
		public bool IsShadowSet;
		public RtfColor Glow = new RtfColor();
		public string FontName = string.Empty;
		public float FontSize = -1f;
		public float Kerning = -1f;
		public WelriTec.Documents.HorizontalAlignment Alignment;
		public WelriTec.Documents.StyleIdentifier Style;
		public float LeftIndent;
		public float RightIndent;
		public float SpaceBefore;
		public float SpaceAfter;
		public float Scaling = -1f;
		public LinkUnderlineMode Emphasis = LinkUnderlineMode.Default;
		public WelriTec.Documents.UnderlineStyle Underline;
		public bool IsItalic;
		public bool IsStrike;
		public WelriTec.Documents.SubSuperScript SubSuperScript;
		/// <summary>
		/// 1033 is also the value GetLocaleId returns for a null or unrecognised language.
		/// </summary>
		public int LocaleId = 1033;
		public WelriTec.Documents.TextWrappingStyle Shading;
		public float MinSpacing = float.MaxValue;
		public float MaxSpacing = float.MaxValue;
		public bool IsHidden;
		public bool KeepNext;
		public short Zoom = 100;
		/// <summary>
		/// Both index fields start at int.MinValue (-2147483648), so an index that was never
		/// assigned can be told apart from a real 0.
		/// </summary>
		public int PositionIndex = -2147483648;
		public int OffsetIndex = -2147483648;
		public string Comment = "";
		public DateTime Timestamp = DateTime.MinValue;
		internal FormatState()
		{
			// Field initialisers run before this body, so the -1 given above is overwritten and
			// every new FormatState reports a font size of 12.
			this.FontSize = 12f;
		}

		/// <summary>
		/// MemberwiseClone makes a shallow copy: value fields are independent afterwards and
		/// strings are immutable, but if RtfColor is a class then Border, Fill and Glow still refer
		/// to the same objects in both states.
		/// </summary>
		public FormatState Duplicate()
		{
			return (FormatState) MemberwiseClone();
		}
	}

	internal partial class PageLayout
	{
		/// <summary>
		/// Margins, like Gutter below, are nullable and stay null until assigned, so an unset
		/// margin can be told apart from one set to 0.
		/// </summary>
		private float? topMarginValue = null;
		private float? bottomMarginValue = null;
		private float? leftMarginValue = null;
		private float? rightMarginValue = null;
		/// <summary>
		/// Header distance, footer distance and GutterWidth each default to 36; GutterWidth is a
		/// separate field from the nullable Gutter property.
		/// </summary>
		public float HeaderDistance = System.Convert.ToSingle(36);
		public float FooterDistance = System.Convert.ToSingle(36);
		public bool IsLandscape = false;
		public bool IsDifferentFirstPage = false;
		public float GutterWidth = System.Convert.ToSingle(36);
		public bool IsTwoSided = false;

		public WelriTec.Documents.PageAlignment Alignment;
		/// <summary>
		/// Starts as Portrait, and nothing in this class ties it to IsLandscape, so setting one
		/// does not update the other.
		/// </summary>
		internal WelriTec.Documents.PageOrientation Orientation = WelriTec.Documents.PageOrientation.Portrait;
		public SizeF PageSize;
		public bool HasBorder = false;
		private float? gutterValue = null;
		public bool IsPrinted = false;

		public float? Gutter
		{
			get
			{
				return gutterValue;
			}
			set
			{
				gutterValue = value;
			}
		}

		public float? MarginTop
		{
			get
			{
				return topMarginValue;
			}
			set
			{
				topMarginValue = value;
			}
		}

		public float? MarginBottom
		{
			get
			{
				return bottomMarginValue;
			}
			set
			{
				bottomMarginValue = value;
			}
		}

		public float? MarginLeft
		{
			get
			{
				return leftMarginValue;
			}
			set
			{
				leftMarginValue = value;
			}
		}

		public float? MarginRight
		{
			get
			{
				return rightMarginValue;
			}
			set
			{
				rightMarginValue = value;
			}
		}
	}

	internal partial class PictureOptions
	{
		/// <summary>
		/// Position and size start at zero; the properties below store and return them without
		/// checks, so negative values are kept exactly as given.
		/// </summary>
		private float leftValue = 0f;
		private float widthValue = 0f;
		private float topValue = 0f;
		private float heightValue = 0f;

		public WelriTec.ShapeHorizontalAlignment HorizontalAlignment;
		public float WrapDistanceLeft = 0f;
		public float WrapDistanceRight = 0f;
		public bool IsLocked = false;

		/// <summary>
		/// Pictures default to inline wrapping unless a caller changes this field.
		/// </summary>
		public WelriTec.Documents.TextWrappingStyle WrappingStyle = WelriTec.Documents.TextWrappingStyle.Inline;

		public WelriTec.Documents.TextWrappingType WrappingType;

		public WelriTec.ShapeVerticalAlignment VerticalAlignment;
		public WelriTec.Documents.VerticalOrigin VerticalOrigin;

		public WelriTec.Documents.HorizontalOrigin HorizontalOrigin;

		internal int ZOrder = 0;
		internal int RelativeIndex = 0;
		/// <summary>
		/// Priority and Layer default to 1, while the other numeric placement fields start at 0.
		/// </summary>
		internal int Priority = 1;
		internal int Layer = 1;
		internal int Index = 0;
		internal bool BehindText = false;
		internal bool IsVisible = false;
		internal bool IsAnchored = false;
		internal long Flags = 0L;
		internal float OffsetX = 0f;
		internal float OffsetY = 0f;
		internal float ScaleX = 0f;
		internal float Opacity = 0f;
		public float Left
		{
			get
			{
				return this.leftValue;
			}
			set
			{
				this.leftValue = value;
			}
		}

		public float Top
		{
			get
			{
				return this.topValue;
			}
			set
			{
				this.topValue = value;
			}
		}

		public float Width
		{
			get
			{
				return this.widthValue;
			}
			set
			{
				this.widthValue = value;
			}
		}

		public float Height
		{
			get
			{
				return this.heightValue;
			}
			set
			{
				this.heightValue = value;
			}
		}
	}

	/// <summary>
	/// Shared by every ListFormatter instance; stays null until GetLocaleId first runs with a
	/// non-null language, and is then filled once and reused.
	/// </summary>
	private static Dictionary<string, short> localeIds;

	/// <summary>
	/// Geometry, origins, wrapping and z-order come from shapeBase, but internal margins and line
	/// settings come from the shape field, so both must describe the same shape for the result to
	/// be consistent.
	/// </summary>
	private void ApplyShapeFormat(WelriTec.Fields.Shape.ShapeBase shapeBase, TextBoxFormat format)
	{
		// float.MaxValue marks a margin that was not given; any such side keeps whatever margin
		// format already holds.
		if (shape.TextBoxInernalMarginTop != float.MaxValue)
		{
			format.InternalMargin.Top = shape.TextBoxInernalMarginTop;
		}
		if (shape.TextBoxInernalMarginRight != float.MaxValue)
		{
			format.InternalMargin.Right = shape.TextBoxInernalMarginRight;
		}
		if (shape.TextBoxInernalMarginBottom != float.MaxValue)
		{
			format.InternalMargin.Bottom = shape.TextBoxInernalMarginBottom;
		}
		if (shape.TextBoxInernalMarginLeft != float.MaxValue)
		{
			format.InternalMargin.Left = shape.TextBoxInernalMarginLeft;
		}
		format.Width = (float)shapeBase.Width;
		format.Height = (float)shapeBase.Height;
		format.VerticalAlignment = shapeBase.VerticalAlignment;
		format.HorizontalAlignment = shapeBase.HorizontalAlignment;
		format.HorizontalOrigin = shapeBase.HorizontalOrigin;
		format.VerticalOrigin = shapeBase.VerticalOrigin;
		// Inside a group, the child offset is divided by 20 and added to the group position: Top
		// 1440 with group Top 10 gives 1440 / 20 + 10 = 82. Outside a group the value is used
		// unchanged.
		format.VerticalPosition = this.parentGroup != null ? (float)(shapeBase.Top / 20d + this.parentGroup.Top) : (float)shapeBase.Top;
		format.HorizontalPosition = this.parentGroup != null ? (float)(shapeBase.Left / 20d + this.parentGroup.Left) : (float)shapeBase.Left;
		// Read by numeric key through the shape's indexer and cast; the cast throws if the stored
		// object does not match the target type.
		format.TextWrappingStyle = (WelriTec.Documents.TextWrappingStyle)shapeBase[4097];
		format.IsBelowText = shapeBase.BehindText;
		format.TextWrappingType = shapeBase.TextWrappingType;
		format.OrderIndex = shapeBase.ZOrder;
		// shapeBase must be a ShapeObject here, because the result of the as-cast is used without
		// a null check.
		format.LayoutFlowAlt = (shapeBase as ShapeObject).rf(shapeBase.LayoutFlow);
		// NoLine is the negation of the flag read from shape, so a true flag there yields NoLine
		// false.
		format.NoLine = !(bool)this.shape[508];
		format.LineColor = (Color)this.shape[448];
		format.LineWidth = this.shape.LineWidth;
		format.LineStyle = (WelriTec.Documents.TextBoxLineStyle)this.shape[461];
		format.LineDashing = (WelriTec.LineDashing)this.shape[462];
	}

	/// <summary>
	/// Maps each of the eight named relative vertical positions to the document origin with the
	/// matching name; any value the switch does not list falls back to Margin.
	/// </summary>
	private WelriTec.Documents.VerticalOrigin ToVerticalOrigin(WelriTec.Fields.Shape.RelativeVerticalPosition position)
	{
		switch (position)
		{
			case WelriTec.Fields.Shape.RelativeVerticalPosition.Margin:
				return WelriTec.Documents.VerticalOrigin.Margin;
			case WelriTec.Fields.Shape.RelativeVerticalPosition.Page:
				return WelriTec.Documents.VerticalOrigin.Page;
			case WelriTec.Fields.Shape.RelativeVerticalPosition.Paragraph:
				return WelriTec.Documents.VerticalOrigin.Paragraph;
			case WelriTec.Fields.Shape.RelativeVerticalPosition.Line:
				return WelriTec.Documents.VerticalOrigin.Line;
			case WelriTec.Fields.Shape.RelativeVerticalPosition.TopMargin:
				return WelriTec.Documents.VerticalOrigin.TopMarginArea;
			case WelriTec.Fields.Shape.RelativeVerticalPosition.BottomMargin:
				return WelriTec.Documents.VerticalOrigin.BottomMarginArea;
			case WelriTec.Fields.Shape.RelativeVerticalPosition.InsideMargin:
				return WelriTec.Documents.VerticalOrigin.InnerMarginArea;
			case WelriTec.Fields.Shape.RelativeVerticalPosition.OutsideMargin:
				return WelriTec.Documents.VerticalOrigin.OuterMarginArea;
		}
		return WelriTec.Documents.VerticalOrigin.Margin;
	}

	/// <summary>
	/// Same scheme as ToVerticalOrigin: Column and Character have direct counterparts, the margin
	/// areas map by name, and unmatched values fall back to Margin.
	/// </summary>
	private WelriTec.Documents.HorizontalOrigin ToHorizontalOrigin(WelriTec.Fields.Shape.RelativeHorizontalPosition position)
	{
		switch (position)
		{
			case WelriTec.Fields.Shape.RelativeHorizontalPosition.Margin:
				return WelriTec.Documents.HorizontalOrigin.Margin;
			case WelriTec.Fields.Shape.RelativeHorizontalPosition.Page:
				return WelriTec.Documents.HorizontalOrigin.Page;
			case WelriTec.Fields.Shape.RelativeHorizontalPosition.Column:
				return WelriTec.Documents.HorizontalOrigin.Column;
			case WelriTec.Fields.Shape.RelativeHorizontalPosition.Character:
				return WelriTec.Documents.HorizontalOrigin.Character;
			case WelriTec.Fields.Shape.RelativeHorizontalPosition.LeftMargin:
				return WelriTec.Documents.HorizontalOrigin.LeftMarginArea;
			case WelriTec.Fields.Shape.RelativeHorizontalPosition.RightMargin:
				return WelriTec.Documents.HorizontalOrigin.RightMarginArea;
			case WelriTec.Fields.Shape.RelativeHorizontalPosition.InsideMargin:
				return WelriTec.Documents.HorizontalOrigin.InnerMarginArea;
			case WelriTec.Fields.Shape.RelativeHorizontalPosition.OutsideMargin:
				return WelriTec.Documents.HorizontalOrigin.OuterMarginArea;
		}
		return WelriTec.Documents.HorizontalOrigin.Margin;
	}

	/// <summary>
	/// Gives 1033 for null input and for any key missing from the table; the lookup is case
	/// sensitive because the dictionary uses the default string comparer.
	/// </summary>
	private short GetLocaleId(string language)
	{
		if (language == null)
		{
			return 1033;
		}
		// Built on first use; keys come from WelriTec.BookmarkStart.b and map in order to 1025
		// through 1056. Dictionary.Add throws on a repeated key, so each returned key must be
		// distinct.
		if (localeIds == null)
		{
			// A capacity of 32 equals the number of entries added (1025 to 1056), so the table
			// does not resize while it is filled.
			Dictionary<string, short> table = new Dictionary<string, short>(32);
			table.Add(WelriTec.BookmarkStart.b("'ⱖ丘儜⍄䑊ʒ⅞嘀", 13), 1025);
			table.Add(WelriTec.BookmarkStart.b("㭔ⱖ伐䑌㕨₦", 13), 1026);
			table.Add(WelriTec.BookmarkStart.b("䙢䛧", 13), 1027);
			table.Add(WelriTec.BookmarkStart.b("ᕜ", 13), 1028);
			table.Add(WelriTec.BookmarkStart.b("丄倰", 13), 1029);
			table.Add(WelriTec.BookmarkStart.b("伊倐", 13), 1030);
			table.Add(WelriTec.BookmarkStart.b("䕂", 13), 1031);
			table.Add(WelriTec.BookmarkStart.b("ぐˬ", 13), 1032);
			table.Add(WelriTec.BookmarkStart.b("伐倌倂", 13), 1033);
			table.Add(WelriTec.BookmarkStart.b("䑊", 13), 1034);
			table.Add(WelriTec.BookmarkStart.b("㍔", 13), 1035);
			table.Add(WelriTec.BookmarkStart.b("㍎", 13), 1036);
			table.Add(WelriTec.BookmarkStart.b("ぴ", 13), 1037);
			table.Add(WelriTec.BookmarkStart.b("䩲ⱖᱬ㙨㭂丄偦₦", 13), 1038);
			table.Add(WelriTec.BookmarkStart.b("䥒䙚", 13), 1039);
			table.Add(WelriTec.BookmarkStart.b("䱆", 13), 1040);
			table.Add(WelriTec.BookmarkStart.b("湰澢じぬ", 13), 1041);
			table.Add(WelriTec.BookmarkStart.b("䥲", 13), 1042);
			table.Add(WelriTec.BookmarkStart.b("ぴ較", 13), 1043);
			table.Add(WelriTec.BookmarkStart.b("䕮傰", 13), 1044);
			table.Add(WelriTec.BookmarkStart.b("世㞼", 13), 1045);
			table.Add(WelriTec.BookmarkStart.b("䥒倐兒䉘", 13), 1046);
			table.Add(WelriTec.BookmarkStart.b("俠兀", 13), 1047);
			table.Add(WelriTec.BookmarkStart.b("丒儔", 13), 1048);
			table.Add(WelriTec.BookmarkStart.b("へſǨ", 13), 1049);
			table.Add(WelriTec.BookmarkStart.b("侰", 13), 1050);
			table.Add(WelriTec.BookmarkStart.b("&㑦⁜㝚㙬ⵞ侠⡢₦", 13), 1051);
			table.Add(WelriTec.BookmarkStart.b("丘催", 13), 1052);
			table.Add(WelriTec.BookmarkStart.b("ぜ", 13), 1053);
			table.Add(WelriTec.BookmarkStart.b("䱎㜠䱒⡤䵪㙬䵜㙬", 13), 1054);
			table.Add(WelriTec.BookmarkStart.b("ゼ", 13), 1055);
			table.Add(WelriTec.BookmarkStart.b("#暜伐兒₦", 13), 1056);
			// Assigned only after every entry is added, so the shared field never holds a partly
			// filled table.
			localeIds = table;
		}
		short localeId;
		if (localeIds.TryGetValue(language, out localeId))
		{
			return localeId;
		}
		return 1033;
	}

	/// <summary>
	/// Starts from the FormatState defaults (font size 12, locale 1033) and takes currentFont's
	/// Title2 as the font name when a current font exists; otherwise FontName stays empty.
	/// </summary>
	private FormatState CreateFormatState()
	{
		FormatState state = new FormatState();
		if (this.currentFont != null)
		{
			state.FontName = this.currentFont.Title2;
		}
		return state;
	}

	/// <summary>
	/// Seeds a state from CreateFormatState, then, if a list level template exists, passes the
	/// template first and the new state second to CopyFormatSnapshot; with no template the seeded
	/// state is returned as it is.
	/// </summary>
	private FormatState BuildTargetFormat()
	{
		FormatState state = this.CreateFormatState();
		if (this.listLevelTemplate != null)
		{
			this.CopyFormatSnapshot(this.listLevelTemplate, state);
		}
		return state;
	}

	/// <summary>
	/// Uses the font's Title2, not Name2, for the active block's font name, the same property
	/// CreateFormatState reads.
	/// </summary>
	private void CopyShapeName(FontEntry2 font)
	{
		this.activeBlock.FontName = font.Title2;
	}

	/// <summary>
	/// Stores the color in Border and sets IsSmallCapsSet on the same activeBlock object.
	/// </summary>
	private void SetOutline(RtfColor color)
	{
		this.activeBlock.Border = color;
		this.activeBlock.IsSmallCapsSet = true;
	}
}

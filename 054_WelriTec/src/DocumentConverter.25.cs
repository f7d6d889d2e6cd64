/*
 * Holds the formatting records a document converter fills in for text runs, page sections and
 * floating objects, plus helpers that turn source-document values into target layout values.
 * BreakFormat carries character and paragraph settings, where TriState.Inherit and sentinel
 * numbers mark a setting as never given. CreateState and BuildState make a fresh BreakFormat
 * seeded from the current font and, when one exists, a saved list state. ApplyShapeFormat copies a
 * shape's position, size, wrapping, margins and line settings onto a text box format, and the two
 * converters map relative-position enums onto origin enums, falling back to Margin.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using WelriTec;
using WelriTec.Documents;
using WelriTec.Fields;
using WelriTec.Formatting;

internal partial class DocumentConverter : IDisposable
{
	/// <summary>
	/// Inherit is the default for every TriState field in BreakFormat, so Off and On appear only
	/// when a value was set explicitly.
	/// </summary>
	internal enum TriState : int
	{
		Off = 0,
		On = 1,
		Inherit = 2
	}

	/// <summary>
	/// Formatting state for one run or break; several numeric fields start at sentinels (-1f,
	/// int.MinValue, float.MaxValue) that a reader must treat as unset rather than as real values.
	/// </summary>
	internal class BreakFormat
	{
		public TriState BoldState = TriState.Inherit;

		public TriState ItalicState = TriState.Inherit;

		public TriState StrikeState = TriState.Inherit;

		public TriState CapsState = TriState.Inherit;

		public TriState SmallCapsState = TriState.Inherit;

		public TriState HiddenState = TriState.Inherit;

		public bool IsAllCapsSet;

		public bool HasFont;

		public BorderSpec Font = new BorderSpec();

		public bool HasSpacing;

		public BorderSpec EastAsiaFont = new BorderSpec();

		public bool IsHidden;

		public BorderSpec ComplexScriptFont = new BorderSpec();

		public string FontFamily = string.Empty;

		public float BaseFontSize = -1f;

		public float MinFontSize = -1f;

		public HorizontalAlignment ParagraphAlignment;

		public BuiltinStyle StyleId;

		public float FontSize;

		public float CharacterSpacing;

		public float Kerning;

		public float Shading;

		public float ComplexFontSize = -1f;

		public TriState OutlineState = TriState.Inherit;

		public UnderlineStyle UnderlineStyle;

		public bool IsUnderlineSet;

		public bool IsSmallCaps;

		/// <summary>
		/// Starts at 1033, the same value GetLocaleId returns for a null or unmatched name.
		/// </summary>
		public int LanguageId = 1033;

		/// <summary>
		/// float.MaxValue here marks the spacing as unset, the same sentinel ApplyShapeFormat
		/// checks for internal margins.
		/// </summary>
		public float MinimumSpacing = float.MaxValue;

		public float MaximumSpacing = float.MaxValue;

		public short Scale = 100;

		public SubSuperScript ScriptPosition;

		/// <summary>
		/// int.MinValue marks the indent as not given, so zero stays a valid explicit indent.
		/// </summary>
		public int FirstLineIndent = int.MinValue;

		public int RightIndent = int.MinValue;

		public HighlightInfo Highlight;

		public bool IsKeepTogether;

		public bool IsVanish;

		public string Text = string.Empty;

		internal bool IsBold;

		internal bool IsItalic;

		public DateTime Timestamp = DateTime.MinValue;

		/// <summary>
		/// Overrides the -1f field initializer, because initializers run before the constructor
		/// body, so every new instance starts with BaseFontSize 12.
		/// </summary>
		internal BreakFormat()
		{
			BaseFontSize = 12f;
		}

		/// <summary>
		/// MemberwiseClone makes a shallow copy: value fields are copied, while fields of reference
		/// type would be shared between the clone and the original.
		/// </summary>
		public BreakFormat Clone()
		{
			return (BreakFormat)MemberwiseClone();
		}
	}

	/// <summary>
	/// Page layout state for a section; the margins and gutter are nullable so that null means "not
	/// set" and any number, zero included, is an explicit value.
	/// </summary>
	internal class ColumnState
	{
		/// <summary>
		/// Convert.ToSingle(36) yields 36f, so the header, footer and gutter distances start at 36.
		/// </summary>
		public float HeaderDistance = Convert.ToSingle(36);

		public float FooterDistance = Convert.ToSingle(36);

		private float? LeftMargin;

		private float? RightMargin;

		private float? TopMargin;

		private float? BottomMargin;

		public float GutterWidth = Convert.ToSingle(36);

		internal PageOrientation Orientation = PageOrientation.Portrait;

		public bool MirrorMargins;

		public bool DifferentFirstPage;

		public bool HasGutter;

		public PageAlignment Alignment;

		public SizeF PageSize;

		public bool UseDocumentGrid;

		private float? Gutter;

		public bool IsSectionBreak;

		public float? GetGutter()
		{
			return Gutter;
		}

		public void SetGutter(float? value)
		{
			Gutter = value;
		}

		public float? GetLeftMargin()
		{
			return LeftMargin;
		}

		public void SetLeftMargin(float? value)
		{
			LeftMargin = value;
		}

		public float? GetRightMargin()
		{
			return RightMargin;
		}

		public void SetRightMargin(float? value)
		{
			RightMargin = value;
		}

		public float? GetTopMargin()
		{
			return TopMargin;
		}

		public void SetTopMargin(float? value)
		{
			TopMargin = value;
		}

		public float? GetBottomMargin()
		{
			return BottomMargin;
		}

		public void SetBottomMargin(float? value)
		{
			BottomMargin = value;
		}
	}

	/// <summary>
	/// Box and wrapping data for a floating object; the box itself is private and reached only
	/// through the Get/Set pairs below.
	/// </summary>
	internal class ParagraphTarget
	{
		private float left;

		private float top;

		private float width;

		private float height;

		public ShapeHorizontalAlignment HorizontalAlign;

		public float WrapLeft;

		public float WrapRight;

		public bool AllowOverlap;

		/// <summary>
		/// Defaults to Inline, so an object is treated as in the text flow until a wrapping style
		/// is assigned.
		/// </summary>
		public TextWrappingStyle WrappingStyle = TextWrappingStyle.Inline;

		public TextWrappingType WrappingType;

		public ShapeVerticalAlignment VerticalAlign;

		public VerticalOrigin VerticalRelativeTo;

		public HorizontalOrigin HorizontalRelativeTo;

		internal int ZOrder;

		internal int RelativeHeight;

		/// <summary>
		/// Depth and Revision start at 1 rather than 0.
		/// </summary>
		internal int Depth = 1;

		internal int Revision = 1;

		internal int LayoutFlow;

		internal bool IsBehindText;

		internal bool LockAnchor;

		internal bool LayoutInCell;

		internal long Identifier;

		internal float Rotation;

		internal float ScaleX;

		internal float ScaleY;

		internal float Opacity;

		public float GetLeft()
		{
			return left;
		}

		public void SetLeft(float value)
		{
			left = value;
		}

		public float GetWidth()
		{
			return width;
		}

		public void SetWidth(float value)
		{
			width = value;
		}

		public float GetTop()
		{
			return top;
		}

		public void SetTop(float value)
		{
			top = value;
		}

		public float GetHeight()
		{
			return height;
		}

		public void SetHeight(float value)
		{
			height = value;
		}
	}

	/// <summary>
	/// Writes the fields of format from shape, and from the shapeObject and group fields,
	/// overwriting what was there, except for the four internal margins, which are kept when the
	/// source has no value.
	/// </summary>
	private void ApplyShapeFormat(WelriTec.Fields.Shape.ShapeBase shape, TextBoxFormat format)
	{
		// When a group is set, the coordinates are divided by 20 and Left is also shifted by
		// group.Left; e.g. shape.Left 400 and group.Left 10 gives 400 / 20 + 10 = 30, while Top
		// gets no group offset.
		format.VerticalPosition = ((group == null) ? ((float)shape.Top) : ((float)((double)shape.Top / 20.0)));
		format.HorizontalPosition = ((group == null) ? ((float)shape.Left) : ((float)((double)shape.Left / 20.0 + (double)group.Left)));
		format.TextWrappingStyle = (TextWrappingStyle)shape.__nd4735e3a265e16eee03f5971(4097);
		format.IsBelowText = shape.BehindText;
		format.TextWrappingType = shape.TextWrappingType;
		format.OrderIndex = shape.ZOrder;
		format.LayoutFlowAlt = ((object)shape as ShapeObject).qx(shape.LayoutFlow);
		// float.MaxValue means the margin was never given, so each side is copied only when it
		// differs and keeps its existing value otherwise.
		if (shapeObject.TextBoxInernalMarginTop != float.MaxValue)
		{
			format.InternalMargin.Top = shapeObject.TextBoxInernalMarginTop;
		}
		if (shapeObject.TextBoxInernalMarginLeft != float.MaxValue)
		{
			format.InternalMargin.Left = shapeObject.TextBoxInernalMarginLeft;
		}
		if (shapeObject.TextBoxInernalMarginRight != float.MaxValue)
		{
			format.InternalMargin.Right = shapeObject.TextBoxInernalMarginRight;
		}
		if (shapeObject.TextBoxInernalMarginBottom != float.MaxValue)
		{
			format.InternalMargin.Bottom = shapeObject.TextBoxInernalMarginBottom;
		}
		format.Width = (float)shape.Width;
		format.Height = (float)shape.Height;
		format.VerticalAlignment = shape.VerticalAlignment;
		format.HorizontalAlignment = shape.HorizontalAlignment;
		format.HorizontalOrigin = shape.HorizontalOrigin;
		format.VerticalOrigin = shape.VerticalOrigin;
		// The fetched value is negated, so a line that is on in the source gives NoLine false.
		format.NoLine = !(bool)shapeObject.__nd4735e3a265e16eee03f5971(508);
		format.LineColor = (Color)shapeObject.__nd4735e3a265e16eee03f5971(448);
		format.LineWidth = shapeObject.LineWidth;
		format.LineStyle = (TextBoxLineStyle)shapeObject.__nd4735e3a265e16eee03f5971(461);
		format.LineDashing = (LineDashing)shapeObject.__nd4735e3a265e16eee03f5971(462);
	}

	/// <summary>
	/// Maps each listed relative position one to one; any other value falls back to
	/// VerticalOrigin.Margin.
	/// </summary>
	private VerticalOrigin ToVerticalOrigin(RelativeVerticalPosition position)
	{
		switch (position)
		{
		case RelativeVerticalPosition.Page:
			return VerticalOrigin.Page;
		case RelativeVerticalPosition.Line:
			return VerticalOrigin.Line;
		case RelativeVerticalPosition.Margin:
			return VerticalOrigin.Margin;
		case RelativeVerticalPosition.Paragraph:
			return VerticalOrigin.Paragraph;
		case RelativeVerticalPosition.OutsideMargin:
			return VerticalOrigin.OuterMarginArea;
		case RelativeVerticalPosition.TopMargin:
			return VerticalOrigin.TopMarginArea;
		case RelativeVerticalPosition.InsideMargin:
			return VerticalOrigin.InnerMarginArea;
		case RelativeVerticalPosition.BottomMargin:
			return VerticalOrigin.BottomMarginArea;
		default:
			return VerticalOrigin.Margin;
		}
	}

	/// <summary>
	/// Same one-to-one mapping for the horizontal axis, again with Margin as the fallback for
	/// unlisted values.
	/// </summary>
	private HorizontalOrigin ToHorizontalOrigin(RelativeHorizontalPosition position)
	{
		switch (position)
		{
		case RelativeHorizontalPosition.OutsideMargin:
			return HorizontalOrigin.OuterMarginArea;
		case RelativeHorizontalPosition.LeftMargin:
			return HorizontalOrigin.LeftMarginArea;
		case RelativeHorizontalPosition.Character:
			return HorizontalOrigin.Character;
		case RelativeHorizontalPosition.Page:
			return HorizontalOrigin.Page;
		case RelativeHorizontalPosition.Margin:
			return HorizontalOrigin.Margin;
		case RelativeHorizontalPosition.RightMargin:
			return HorizontalOrigin.RightMarginArea;
		case RelativeHorizontalPosition.InsideMargin:
			return HorizontalOrigin.InnerMarginArea;
		case RelativeHorizontalPosition.Column:
			return HorizontalOrigin.Column;
		default:
			return HorizontalOrigin.Margin;
		}
	}

	/// <summary>
	/// Fills the shared lookup table on the first call only and reuses it afterwards; a name maps
	/// to an index 0 to 31, which the switch turns into 1025 plus that index.
	/// </summary>
	private short GetLocaleId(string cultureName)
	{
		int value = default(int);
		if (LookupTables.ahzm == null)
		{
			LookupTables.ahzm = new Dictionary<string, int>(32)
			{
				{
					"",
					0
				},
				{
					"",
					1
				},
				{
					"",
					2
				},
				{
					"",
					3
				},
				{
					"",
					4
				},
				{
					"",
					5
				},
				{
					"",
					6
				},
				{
					"",
					7
				},
				{
					"",
					8
				},
				{
					"",
					9
				},
				{
					"",
					10
				},
				{
					"",
					11
				},
				{
					"",
					12
				},
				{
					"",
					13
				},
				{
					"",
					14
				},
				{
					"",
					15
				},
				{
					"",
					16
				},
				{
					"",
					17
				},
				{
					"",
					18
				},
				{
					"",
					19
				},
				{
					"",
					20
				},
				{
					"",
					21
				},
				{
					"",
					22
				},
				{
					"",
					23
				},
				{
					"",
					24
				},
				{
					"",
					25
				},
				{
					"",
					26
				},
				{
					"",
					27
				},
				{
					"",
					28
				},
				{
					"",
					29
				},
				{
					"",
					30
				},
				{
					"",
					31
				}
			};
		}
		// A null name gives 1033 without touching the table, since TryGetValue does not accept a
		// null key.
		if (cultureName == null)
		{
			return 1033;
		}
		if (LookupTables.ahzm.TryGetValue(cultureName, out value))
		{
			switch (value)
			{
			// The mapping is linear: index 0 gives 1025, index 8 gives 1033, index 31 gives 1056.
			case 0:
				return 1025;
			case 1:
				return 1026;
			case 2:
				return 1027;
			case 3:
				return 1028;
			case 4:
				return 1029;
			case 5:
				return 1030;
			case 6:
				return 1031;
			case 7:
				return 1032;
			case 8:
				return 1033;
			case 9:
				return 1034;
			case 10:
				return 1035;
			case 11:
				return 1036;
			case 12:
				return 1037;
			case 13:
				return 1038;
			case 14:
				return 1039;
			case 15:
				return 1040;
			case 16:
				return 1041;
			case 17:
				return 1042;
			case 18:
				return 1043;
			case 19:
				return 1044;
			case 20:
				return 1045;
			case 21:
				return 1046;
			case 22:
				return 1047;
			case 23:
				return 1048;
			case 24:
				return 1049;
			case 25:
				return 1050;
			case 26:
				return 1051;
			case 27:
				return 1052;
			case 28:
				return 1053;
			case 29:
				return 1054;
			case 30:
				return 1055;
			case 31:
				return 1056;
			default:
				break;
			}
		}
		// A name missing from the table, or an index outside 0 to 31, also ends here with 1033.
		return 1033;
	}

	/// <summary>
	/// Gives a fresh state with default settings; FontFamily comes from currentFont when one is set
	/// and otherwise stays empty.
	/// </summary>
	private BreakFormat CreateState()
	{
		BreakFormat state = new BreakFormat();
		if (currentFont != null)
		{
			state.FontFamily = currentFont.wol();
		}
		return state;
	}

	/// <summary>
	/// Starts from CreateState and then, when savedListState exists, copies it into the new state
	/// through CopyCellState, so those values win over the defaults.
	/// </summary>
	private BreakFormat BuildState()
	{
		BreakFormat state = CreateState();
		if (savedListState != null)
		{
			CopyCellState(savedListState, state);
		}
		return state;
	}

	private void ApplyTextSource(FontEntry2 source)
	{
		CurrentBuilder.FontFamily = source.wol();
	}

	/// <summary>
	/// Sets HasFont with the font so later code can tell an explicitly given font from the default
	/// BorderSpec.
	/// </summary>
	private void ApplyFontInfo(BorderSpec font)
	{
		CurrentBuilder.Font = font;
		CurrentBuilder.HasFont = true;
	}
}

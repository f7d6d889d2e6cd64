/*
 * Holds formatting state and applies CSS border declarations through two nested types. StyleSet
 * keeps every property in one integer-keyed dictionary: each typed getter casts the stored object
 * back and falls back to a fixed default when the key is absent, and each setter writes through
 * SetBool or SetValue. BorderSet keeps color, width and style for four sides plus an All slot. It
 * turns CSS border declarations either into its own fields or, through ApplyCellDeclaration, into
 * a CellFormat's borders. Both declaration methods create a short-lived CssBorderParser only to
 * convert lengths to points.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using WelriTec.Documents;
using WelriTec.Formatting;

internal partial class CssBorderParser : IDisposable, ITextInserter
{
	internal partial class StyleSet
	{
		/// <summary>
		/// Values starts empty, so every getter returns its default until a setter has run for that
		/// key.
		/// </summary>
		internal StyleSet()
		{
			Values = new Dictionary<int, object>();
		}

		public bool GetIsBold()
		{
			// A missing key reads as false, so an unset flag and an explicit false look the same
			// to callers; the other boolean getters follow the same pattern.
			return HasValue(5) && (bool)Values[5];
		}

		public void SetIsBold(bool value)
		{
			SetBool(5, value);
		}

		public SubSuperScript GetScript()
		{
			if (HasValue(16))
			{
				return (SubSuperScript)Values[16];
			}
			return SubSuperScript.None;
		}

		public void SetScript(SubSuperScript script)
		{
			SetValue(16, script);
		}

		public Color GetTextColor()
		{
			if (HasValue(6))
			{
				return (Color)Values[6];
			}
			// Color.Empty is returned when no color is stored, the same fallback
			// GetBackgroundColor uses.
			return Color.Empty;
		}

		public void SetTextColor(Color color)
		{
			SetValue(6, color);
		}

		public Color GetBackgroundColor()
		{
			if (HasValue(7))
			{
				return (Color)Values[7];
			}
			return Color.Empty;
		}

		public void SetBackgroundColor(Color color)
		{
			SetValue(7, color);
		}

		public string GetFontName()
		{
			if (HasValue(1))
			{
				return (string)Values[1];
			}
			return string.Empty;
		}

		public void SetFontName(string value)
		{
			SetValue(1, value);
		}

		public string GetTitle()
		{
			if (HasValue(42))
			{
				return (string)Values[42];
			}
			return string.Empty;
		}

		public void SetTitle(string value)
		{
			SetValue(42, value);
		}

		public string GetDescription()
		{
			if (HasValue(43))
			{
				return (string)Values[43];
			}
			return string.Empty;
		}

		public void SetDescription(string value)
		{
			SetValue(43, value);
		}

		public string GetHorizontalSpacing()
		{
			if (HasValue(44))
			{
				// The raw text is stored and passes through ExpandShorthand on every read, so a
				// stored "ab" reads back as "ab-ab"; the vertical and extra spacing getters behave
				// the same way.
				return ExpandShorthand((string)Values[44]);
			}
			return string.Empty;
		}

		public void SetHorizontalSpacing(string value)
		{
			SetValue(44, value);
		}

		public string GetVerticalSpacing()
		{
			if (HasValue(45))
			{
				return ExpandShorthand((string)Values[45]);
			}
			return string.Empty;
		}

		public void SetVerticalSpacing(string value)
		{
			SetValue(45, value);
		}

		public string GetExtraSpacing()
		{
			if (HasValue(46))
			{
				return ExpandShorthand((string)Values[46]);
			}
			return string.Empty;
		}

		public void SetExtraSpacing(string value)
		{
			SetValue(46, value);
		}

		public float GetFontSize()
		{
			if (HasValue(0))
			{
				return (float)Values[0];
			}
			// Falls back to 12 whenever key 0 is absent, including after RemoveValue(0).
			return 12f;
		}

		public void SetFontSize(float value)
		{
			// The flag is cleared before storing and nothing here sets it back to true, so
			// removing key 0 later still leaves IsFontSizeDefault returning false.
			isFontSizeDefault = false;
			SetValue(0, value);
		}

		public float GetFirstLineIndent()
		{
			if (HasValue(47))
			{
				return (float)Values[47];
			}
			return 0f;
		}

		public void SetFirstLineIndent(float value)
		{
			SetValue(47, value);
		}

		/// <summary>
		/// True until SetFontSize runs; it records that the setter was called, not whether key 0 is
		/// present, and Clone copies it.
		/// </summary>
		private bool isFontSizeDefault = true;

		/// <summary>
		/// Cleared by any SetValue call; boolean setters go through SetBool, which leaves this flag
		/// alone, so a set holding only flags still reports untouched.
		/// </summary>
		private bool isUntouched = true;

		internal bool IsFontSizeDefault()
		{
			return isFontSizeDefault;
		}

		internal bool IsUntouched()
		{
			return isUntouched;
		}

		public float GetLineSpacing()
		{
			if (HasValue(8))
			{
				return (float)Values[8];
			}
			// Unset reads as -1, unlike left, right and gap spacing which read as 0; a stored -1
			// cannot be told apart from no value.
			return -1f;
		}

		public void SetLineSpacing(float value)
		{
			SetValue(8, value);
		}

		public WelriTec.LineSpacingRule GetLineSpacingRule()
		{
			if (HasValue(29))
			{
				return (WelriTec.LineSpacingRule)Values[29];
			}
			// The fallback is AtLeast, not whatever the enum's zero value is.
			return WelriTec.LineSpacingRule.AtLeast;
		}

		public void SetLineSpacingRule(WelriTec.LineSpacingRule rule)
		{
			SetValue(29, rule);
		}

		public bool GetIsStrikeThrough()
		{
			return HasValue(9) && (bool)Values[9];
		}

		public void SetIsStrikeThrough(bool value)
		{
			SetBool(9, value);
		}

		internal bool GetIsKeepTogether()
		{
			return HasValue(28) && (bool)Values[28];
		}

		internal void SetIsKeepTogether(bool value)
		{
			SetBool(28, value);
		}

		internal bool GetIsKeepWithNext()
		{
			return HasValue(27) && (bool)Values[27];
		}

		internal void SetIsKeepWithNext(bool value)
		{
			SetBool(27, value);
		}

		public HorizontalAlignment GetAlignment()
		{
			if (HasValue(10))
			{
				return (HorizontalAlignment)Values[10];
			}
			return HorizontalAlignment.Left;
		}

		public void SetAlignment(HorizontalAlignment alignment)
		{
			SetValue(10, alignment);
		}

		public float GetLeftSpacing()
		{
			if (HasValue(12))
			{
				return (float)Values[12];
			}
			return 0f;
		}

		public void SetLeftSpacing(float value)
		{
			SetValue(12, value);
		}

		public float GetGapSpacing()
		{
			if (HasValue(15))
			{
				return (float)Values[15];
			}
			return 0f;
		}

		public void SetGapSpacing(float value)
		{
			SetValue(15, value);
		}

		public float GetRightSpacing()
		{
			if (HasValue(14))
			{
				return (float)Values[14];
			}
			return 0f;
		}

		public void SetRightSpacing(float value)
		{
			SetValue(14, value);
		}

		public float GetTopSpacing()
		{
			if (HasValue(11))
			{
				return (float)Values[11];
			}
			// Top and bottom spacing fall back to -1 while left, right and gap fall back to 0.
			return -1f;
		}

		public void SetTopSpacing(float value)
		{
			SetValue(11, value);
		}

		public float GetBottomSpacing()
		{
			if (HasValue(13))
			{
				return (float)Values[13];
			}
			return -1f;
		}

		public void SetBottomSpacing(float value)
		{
			SetValue(13, value);
		}

		public StyleSet Clone()
		{
			// The dictionary is copied entry by entry, so adding or removing keys on the clone
			// leaves the source alone. Borders is assigned by reference, so both sets share one
			// BorderSet and a border change made through either is seen by both.
			return new StyleSet
			{
				Values = new Dictionary<int, object>(Values),
				IsSealed = this.IsSealed,
				IsMerged = this.IsMerged,
				IsInherited = this.IsInherited,
				isFontSizeDefault = this.isFontSizeDefault,
				isUntouched = this.isUntouched,
				Borders = Borders
			};
		}

		public bool GetIsUnderlined()
		{
			return HasValue(20) && (bool)Values[20];
		}

		public void SetIsUnderlined(bool value)
		{
			SetBool(20, value);
		}

		public bool GetIsVisible()
		{
			return HasValue(48) && (bool)Values[48];
		}

		public void SetIsVisible(bool value)
		{
			SetBool(48, value);
		}

		/// <summary>
		/// Removes only the entry; isUntouched and isFontSizeDefault keep their current values.
		/// </summary>
		internal void RemoveValue(int key)
		{
			Values.Remove(key);
		}

		/// <summary>
		/// Drops the keys written by the left, right, top and bottom spacing setters, so those
		/// getters return to 0, 0, -1 and -1; gap spacing at key 15 is kept.
		/// </summary>
		internal void ClearSpacing()
		{
			Values.Remove(12);
			Values.Remove(14);
			Values.Remove(11);
			Values.Remove(13);
		}

		internal void ClearFrameSettings()
		{
			// Dictionary.Remove on an absent key returns false without throwing, so this can be
			// called on a set that holds none of these keys.
			Values.Remove(25);
			Values.Remove(30);
			Values.Remove(31);
			Values.Remove(32);
		}

		/// <summary>
		/// Add-or-replace like SetValue, but it does not clear isUntouched.
		/// </summary>
		private void SetBool(int key, bool value)
		{
			if (!Values.ContainsKey(key))
			{
				Values.Add(key, value);
			}
			else
			{
				Values[key] = value;
			}
		}

		internal bool HasValue(int key)
		{
			if (Values.ContainsKey(key))
			{
				return true;
			}
			return false;
		}

		private void SetValue(int key, object value)
		{
			// Every non-boolean setter comes through here, so storing any value, even 0 or
			// Color.Empty, marks the set as touched and makes HasValue true for that key.
			isUntouched = false;
			if (!Values.ContainsKey(key))
			{
				Values.Add(key, value);
			}
			else
			{
				Values[key] = value;
			}
		}

		/// <summary>
		/// A value with a hyphen, or of any length other than two, comes back unchanged; only a
		/// two-character value is doubled around a hyphen, e.g. "ab" becomes "ab-ab" while "abc"
		/// stays "abc".
		/// </summary>
		private string ExpandShorthand(string value)
		{
			if (value.Contains("-"))
			{
				return value;
			}
			if (value.Length == 2)
			{
				return value + "-" + value;
			}
			return value;
		}

		private bool isDirty = true;

		/// <summary>
		/// Each new StyleSet starts with its own BorderSet that has no parent; Clone shares this
		/// instance rather than copying it.
		/// </summary>
		public BorderSet Borders = new BorderSet(null);
	}

	internal partial class BorderSet
	{
		/// <summary>
		/// The All* fields change only through the border shorthand and the one-value forms of
		/// border-width, border-style and border-color; per-side properties leave them as they are.
		/// </summary>
		public WelriTec.Documents.BorderStyle AllStyle;

		public WelriTec.Documents.BorderStyle TopStyle;

		public WelriTec.Documents.BorderStyle BottomStyle;

		public WelriTec.Documents.BorderStyle LeftStyle;

		public WelriTec.Documents.BorderStyle RightStyle;

		/// <summary>
		/// Set by the constructor and handed on as the same reference by Clone.
		/// </summary>
		public BorderSet Parent;

		private bool isDirty;

		public Color AllColor = Color.Empty;

		/// <summary>
		/// Widths start at -1 and colors at Color.Empty until a declaration writes them.
		/// </summary>
		public float AllWidth = -1f;

		public Color TopColor = Color.Empty;

		public Color BottomColor = Color.Empty;

		public Color LeftColor = Color.Empty;

		public Color RightColor = Color.Empty;

		public float TopWidth = -1f;

		public float BottomWidth = -1f;

		public float LeftWidth = -1f;

		public float RightWidth = -1f;

		public BorderSet(BorderSet parent)
		{
			Parent = parent;
		}

		/// <summary>
		/// Copies all fifteen color, width and style values; Parent stays the same reference, so
		/// clone and source share one parent.
		/// </summary>
		internal BorderSet Clone()
		{
			return new BorderSet(Parent)
			{
				AllColor = this.AllColor,
				AllStyle = this.AllStyle,
				AllWidth = this.AllWidth,
				TopColor = this.TopColor,
				TopStyle = this.TopStyle,
				TopWidth = this.TopWidth,
				BottomColor = this.BottomColor,
				BottomStyle = this.BottomStyle,
				BottomWidth = this.BottomWidth,
				LeftColor = this.LeftColor,
				LeftStyle = this.LeftStyle,
				LeftWidth = this.LeftWidth,
				RightColor = this.RightColor,
				RightStyle = this.RightStyle,
				RightWidth = this.RightWidth
			};
		}

		/// <summary>
		/// An unknown property name matches no case and leaves every field unchanged. The parser
		/// exists only for ConvertToPoints and is disposed when the method returns, whichever
		/// branch ran.
		/// </summary>
		internal void ApplyDeclaration(string property, string value)
		{
			using CssBorderParser parser = new CssBorderParser();
			switch (property)
			{
			// Single-side properties replace one field each and leave the All* slot as it was.
			case "border-bottom-width":
				BottomWidth = parser.ConvertToPoints(value);
				break;
			case "border-right-width":
				RightWidth = parser.ConvertToPoints(value);
				break;
			case "border-right-color":
				RightColor = ColorParser2.ConvertToColor(value);
				break;
			case "border-bottom-style":
				BottomStyle = ParseBorderStyle(value);
				break;
			case "border-left-color":
				LeftColor = ColorParser2.ConvertToColor(value);
				break;
			case "border-left-width":
				LeftWidth = parser.ConvertToPoints(value);
				break;
			case "border-bottom-color":
				BottomColor = ColorParser2.ConvertToColor(value);
				break;
			case "border-top-color":
				TopColor = ColorParser2.ConvertToColor(value);
				break;
			case "border-top":
				// ParseBorderShorthand writes through the ref arguments straight into the top
				// color, width and style fields.
				ParseBorderShorthand(value, ref TopColor, ref TopWidth, ref TopStyle, parser);
				break;
			case "border-width":
			{
				// Box-model order: one token sets every side, two give top/bottom then left/right,
				// three give top, left/right, bottom, and four go clockwise from top. Any other
				// count, including an empty value, changes nothing; "1px 2px" puts the converted
				// 1px on top and bottom and 2px on left and right.
				string[] array = value.Split(new char[1] { ' ' }, StringSplitOptions.RemoveEmptyEntries);
				switch (array.Length)
				{
				case 1:
					// Only the one-value form updates AllWidth, so after a two-value declaration
					// AllWidth keeps its earlier value.
					AllWidth = (TopWidth = (BottomWidth = (LeftWidth = (RightWidth = parser.ConvertToPoints(array[0])))));
					break;
				case 2:
					BottomWidth = (TopWidth = parser.ConvertToPoints(array[0]));
					RightWidth = (LeftWidth = parser.ConvertToPoints(array[1]));
					break;
				case 3:
					TopWidth = parser.ConvertToPoints(array[0]);
					RightWidth = (LeftWidth = parser.ConvertToPoints(array[1]));
					BottomWidth = parser.ConvertToPoints(array[2]);
					break;
				case 4:
					TopWidth = parser.ConvertToPoints(array[0]);
					RightWidth = parser.ConvertToPoints(array[1]);
					BottomWidth = parser.ConvertToPoints(array[2]);
					LeftWidth = parser.ConvertToPoints(array[3]);
					break;
				}
				break;
			}
			case "border-style":
			{
				string[] array = value.Split(new char[1] { ' ' }, StringSplitOptions.RemoveEmptyEntries);
				switch (array.Length)
				{
				case 1:
					// As with widths, only the one-value form writes AllStyle.
					AllStyle = (RightStyle = (LeftStyle = (BottomStyle = (TopStyle = ParseBorderStyle(array[0])))));
					break;
				case 2:
					TopStyle = (BottomStyle = ParseBorderStyle(array[0]));
					LeftStyle = (RightStyle = ParseBorderStyle(array[1]));
					break;
				case 3:
					TopStyle = ParseBorderStyle(array[0]);
					LeftStyle = (RightStyle = ParseBorderStyle(array[1]));
					BottomStyle = ParseBorderStyle(array[2]);
					break;
				case 4:
					TopStyle = ParseBorderStyle(array[0]);
					RightStyle = ParseBorderStyle(array[1]);
					BottomStyle = ParseBorderStyle(array[2]);
					LeftStyle = ParseBorderStyle(array[3]);
					break;
				}
				break;
			}
			case "border-left-style":
				LeftStyle = ParseBorderStyle(value);
				break;
			case "border-right-style":
				RightStyle = ParseBorderStyle(value);
				break;
			case "border-left":
				ParseBorderShorthand(value, ref LeftColor, ref LeftWidth, ref LeftStyle, parser);
				break;
			case "border-right":
				ParseBorderShorthand(value, ref RightColor, ref RightWidth, ref RightStyle, parser);
				break;
			case "border-bottom":
				ParseBorderShorthand(value, ref BottomColor, ref BottomWidth, ref BottomStyle, parser);
				break;
			case "border":
				// The same text is parsed five times, once into the All slot and once per side, so
				// every side ends up with its own copy of the same color, width and style.
				ParseBorderShorthand(value, ref AllColor, ref AllWidth, ref AllStyle, parser);
				ParseBorderShorthand(value, ref BottomColor, ref BottomWidth, ref BottomStyle, parser);
				ParseBorderShorthand(value, ref RightColor, ref RightWidth, ref RightStyle, parser);
				ParseBorderShorthand(value, ref TopColor, ref TopWidth, ref TopStyle, parser);
				ParseBorderShorthand(value, ref LeftColor, ref LeftWidth, ref LeftStyle, parser);
				break;
			case "border-top-style":
				TopStyle = ParseBorderStyle(value);
				break;
			case "border-top-width":
				TopWidth = parser.ConvertToPoints(value);
				break;
			case "border-color":
			{
				string[] array = value.Split(new char[1] { ' ' }, StringSplitOptions.RemoveEmptyEntries);
				// Splitting on spaces would break "rgb(1, 2, 3)" into three tokens and take the
				// three-value branch, so a value starting with rgb( is kept whole and applied to
				// every side. Only the start is checked, so "black rgb(1, 2, 3)" still splits into
				// four tokens.
				if (value.ToLower().StartsWith("rgb("))
				{
					array = new string[1] { value };
				}
				switch (array.Length)
				{
				case 1:
					AllColor = (RightColor = (LeftColor = (BottomColor = (TopColor = ColorParser2.ConvertToColor(array[0])))));
					break;
				case 2:
					TopColor = (BottomColor = ColorParser2.ConvertToColor(array[0]));
					LeftColor = (RightColor = ColorParser2.ConvertToColor(array[1]));
					break;
				case 3:
					TopColor = ColorParser2.ConvertToColor(array[0]);
					LeftColor = (RightColor = ColorParser2.ConvertToColor(array[1]));
					BottomColor = ColorParser2.ConvertToColor(array[2]);
					break;
				case 4:
					TopColor = ColorParser2.ConvertToColor(array[0]);
					RightColor = ColorParser2.ConvertToColor(array[1]);
					BottomColor = ColorParser2.ConvertToColor(array[2]);
					LeftColor = ColorParser2.ConvertToColor(array[3]);
					break;
				}
				break;
			}
			}
		}

		/// <summary>
		/// Handles the same property names as ApplyDeclaration but writes into cellFormat.Borders,
		/// leaving this BorderSet's fields untouched. Every matched branch dereferences cellFormat,
		/// so it must not be null there; an unknown property does nothing.
		/// </summary>
		internal void ApplyCellDeclaration(string property, string value, CellFormat cellFormat)
		{
			using CssBorderParser parser = new CssBorderParser();
			switch (property)
			{
			case "border-bottom-width":
				cellFormat.Borders.Bottom.SetLineWidth(parser.ConvertToPoints(value));
				// A width that converts to exactly 0 also switches this side's style to None. The
				// four single-side width properties do this; the border-width shorthand below does
				// not.
				if (cellFormat.Borders.Bottom.LineWidth == 0f)
				{
					cellFormat.Borders.Bottom.BorderType = BorderStyle.None;
				}
				break;
			case "border-right-width":
				cellFormat.Borders.Right.SetLineWidth(parser.ConvertToPoints(value));
				if (cellFormat.Borders.Right.LineWidth == 0f)
				{
					cellFormat.Borders.Right.BorderType = BorderStyle.None;
				}
				break;
			case "border-right-color":
				cellFormat.Borders.Right.SetColor(ColorParser2.ConvertToColor(value));
				break;
			case "border-bottom-style":
				cellFormat.Borders.Bottom.BorderType = ParseBorderStyle(value);
				break;
			case "border-left-color":
				cellFormat.Borders.Left.SetColor(ColorParser2.ConvertToColor(value));
				break;
			case "border-left-width":
				cellFormat.Borders.Left.SetLineWidth(parser.ConvertToPoints(value));
				if (cellFormat.Borders.Left.LineWidth == 0f)
				{
					cellFormat.Borders.Left.BorderType = BorderStyle.None;
				}
				break;
			case "border-bottom-color":
				cellFormat.Borders.Bottom.SetColor(ColorParser2.ConvertToColor(value));
				break;
			case "border-top-color":
				cellFormat.Borders.Top.SetColor(ColorParser2.ConvertToColor(value));
				break;
			case "border-top":
				ApplyBorderShorthand(value, cellFormat.Borders.Top, parser);
				break;
			case "border-width":
			{
				string[] array = value.Split(new char[1] { ' ' }, StringSplitOptions.RemoveEmptyEntries);
				switch (array.Length)
				{
				case 1:
				{
					// One value goes through SetOnlyLineWidth on the whole collection rather than
					// per side, and no branch of this shorthand switches a zero-width side to
					// None.
					float num2 = parser.ConvertToPoints(array[0]);
					cellFormat.Borders.SetOnlyLineWidth(num2);
					break;
				}
				case 2:
				{
					float lineWidth = parser.ConvertToPoints(array[0]);
					cellFormat.Borders.Top.SetLineWidth(lineWidth);
					cellFormat.Borders.Bottom.SetLineWidth(lineWidth);
					float lineWidth2 = parser.ConvertToPoints(array[1]);
					cellFormat.Borders.Left.SetLineWidth(lineWidth2);
					cellFormat.Borders.Right.SetLineWidth(lineWidth2);
					break;
				}
				case 3:
				{
					cellFormat.Borders.Top.SetLineWidth(parser.ConvertToPoints(array[0]));
					float lineWidth3 = parser.ConvertToPoints(array[1]);
					cellFormat.Borders.Left.SetLineWidth(lineWidth3);
					cellFormat.Borders.Right.SetLineWidth(lineWidth3);
					cellFormat.Borders.Bottom.SetLineWidth(parser.ConvertToPoints(array[2]));
					break;
				}
				case 4:
					cellFormat.Borders.Top.SetLineWidth(parser.ConvertToPoints(array[0]));
					cellFormat.Borders.Right.SetLineWidth(parser.ConvertToPoints(array[1]));
					cellFormat.Borders.Bottom.SetLineWidth(parser.ConvertToPoints(array[2]));
					cellFormat.Borders.Left.SetLineWidth(parser.ConvertToPoints(array[3]));
					break;
				}
				break;
			}
			case "border-left-style":
				cellFormat.Borders.Left.BorderType = ParseBorderStyle(value);
				break;
			case "border-right-style":
				cellFormat.Borders.Right.BorderType = ParseBorderStyle(value);
				break;
			case "border-left":
				ApplyBorderShorthand(value, cellFormat.Borders.Left, parser);
				break;
			case "border-right":
				ApplyBorderShorthand(value, cellFormat.Borders.Right, parser);
				break;
			case "border-bottom":
				ApplyBorderShorthand(value, cellFormat.Borders.Bottom, parser);
				break;
			case "border":
				// "none" in any letter case, compared with current-culture rules, goes to
				// RemoveSelfAttribute and skips per-side parsing; any other value is applied to
				// bottom, right, top and left in turn.
				if (value.Equals("none", StringComparison.CurrentCultureIgnoreCase))
				{
					cellFormat.Borders.RemoveSelfAttribute();
					break;
				}
				ApplyBorderShorthand(value, cellFormat.Borders.Bottom, parser);
				ApplyBorderShorthand(value, cellFormat.Borders.Right, parser);
				ApplyBorderShorthand(value, cellFormat.Borders.Top, parser);
				ApplyBorderShorthand(value, cellFormat.Borders.Left, parser);
				break;
			case "border-top-style":
				cellFormat.Borders.Top.BorderType = ParseBorderStyle(value);
				break;
			case "border-color":
			{
				string[] array = value.Split(new char[1] { ' ' }, StringSplitOptions.RemoveEmptyEntries);
				// Same whole-value rule for rgb( as in ApplyDeclaration.
				if (value.ToLower().StartsWith("rgb("))
				{
					array = new string[1] { value };
				}
				switch (array.Length)
				{
				case 1:
				{
					Color color = ColorParser2.ConvertToColor(array[0]);
					cellFormat.Borders.Top.SetColor(color);
					cellFormat.Borders.Left.SetColor(color);
					cellFormat.Borders.Right.SetColor(color);
					cellFormat.Borders.Bottom.SetColor(color);
					break;
				}
				case 2:
				{
					Color color2 = ColorParser2.ConvertToColor(array[0]);
					Color color3 = ColorParser2.ConvertToColor(array[1]);
					cellFormat.Borders.Top.SetColor(color2);
					cellFormat.Borders.Bottom.SetColor(color2);
					cellFormat.Borders.Left.SetColor(color3);
					cellFormat.Borders.Right.SetColor(color3);
					break;
				}
				case 3:
					cellFormat.Borders.Top.SetColor(ColorParser2.ConvertToColor(array[0]));
					cellFormat.Borders.Left.SetColor(ColorParser2.ConvertToColor(array[1]));
					// array[1] is converted twice, once for left and once for right, giving both
					// the same color.
					cellFormat.Borders.Right.SetColor(ColorParser2.ConvertToColor(array[1]));
					cellFormat.Borders.Bottom.SetColor(ColorParser2.ConvertToColor(array[2]));
					break;
				case 4:
					cellFormat.Borders.Top.SetColor(ColorParser2.ConvertToColor(array[0]));
					cellFormat.Borders.Right.SetColor(ColorParser2.ConvertToColor(array[1]));
					cellFormat.Borders.Bottom.SetColor(ColorParser2.ConvertToColor(array[2]));
					cellFormat.Borders.Left.SetColor(ColorParser2.ConvertToColor(array[3]));
					break;
				}
				break;
			}
			case "border-top-width":
				cellFormat.Borders.Top.SetLineWidth(parser.ConvertToPoints(value));
				if (cellFormat.Borders.Top.LineWidth == 0f)
				{
					cellFormat.Borders.Top.BorderType = BorderStyle.None;
				}
				break;
			case "border-style":
			{
				string[] array = value.Split(new char[1] { ' ' }, StringSplitOptions.RemoveEmptyEntries);
				switch (array.Length)
				{
				case 1:
					// A single style goes to the collection's BorderType setter instead of each
					// side separately, matching the SetOnlyLineWidth path for widths.
					cellFormat.Borders.BorderType = ParseBorderStyle(array[0]);
					break;
				case 2:
				{
					BorderStyle borderStyle2 = ParseBorderStyle(array[0]);
					cellFormat.Borders.Top.BorderType = borderStyle2;
					cellFormat.Borders.Bottom.BorderType = borderStyle2;
					BorderStyle borderStyle3 = ParseBorderStyle(array[1]);
					cellFormat.Borders.Left.BorderType = borderStyle3;
					cellFormat.Borders.Right.BorderType = borderStyle3;
					break;
				}
				case 3:
					cellFormat.Borders.Top.BorderType = ParseBorderStyle(array[0]);
					// The chained assignment gives left and right the one parsed style from the
					// middle token.
					cellFormat.Borders.Left.BorderType = (cellFormat.Borders.Right.BorderType = ParseBorderStyle(array[1]));
					cellFormat.Borders.Bottom.BorderType = ParseBorderStyle(array[2]);
					break;
				case 4:
					cellFormat.Borders.Top.BorderType = ParseBorderStyle(array[0]);
					cellFormat.Borders.Right.BorderType = ParseBorderStyle(array[1]);
					cellFormat.Borders.Bottom.BorderType = ParseBorderStyle(array[2]);
					cellFormat.Borders.Left.BorderType = ParseBorderStyle(array[3]);
					break;
				}
				break;
			}
			}
		}
	}
}

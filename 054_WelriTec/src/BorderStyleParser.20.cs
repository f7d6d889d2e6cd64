/*
 * Holds per-element formatting state and turns CSS-style border declarations into table-row
 * borders. ElementContext keeps paragraph settings in an integer-keyed dictionary, where an absent
 * key makes the getter return its default, and each context refers to a BorderSet.
 * BorderSet.ParseAttributes takes one property name and value per call and fills side-specific and
 * whole-border fields. ApplyToRow later copies what was collected onto a RowFormat, with width -1
 * and Color.Empty marking values never set.
 */
using System;
using System.Collections.Generic;
using WelriTec;
using System.Drawing;
using WelriTec.Documents;
using WelriTec.Formatting;

internal partial class BorderStyleParser : ConverterBase, IDisposable
{
	internal partial class ElementContext
	{
		/// <summary>
		/// Clone copies this reference, so a context and its clones share one BorderSet, and a
		/// border change made through any of them is seen by all.
		/// </summary>
		public BorderSet Borders = new BorderSet(null);

		/// <summary>
		/// Each getter returns the stored value when its key is present and a fixed default
		/// otherwise; the unboxing cast needs the stored object to be exactly that type, which the
		/// matching typed setter ensures.
		/// </summary>
		public HorizontalAlignment GetAlignment()
		{
			if (HasValue(10))
			{
				return (HorizontalAlignment)values[10];
			}
			return HorizontalAlignment.Left;
		}

		public void SetAlignment(HorizontalAlignment value)
		{
			SetValue(10, value);
		}

		public float GetLeftIndent()
		{
			if (HasValue(12))
			{
				return (float)values[12];
			}
			return 0f;
		}

		public void SetLeftIndent(float value)
		{
			SetValue(12, value);
		}

		public float GetRightIndent()
		{
			if (HasValue(15))
			{
				return (float)values[15];
			}
			return 0f;
		}

		public void SetRightIndent(float value)
		{
			SetValue(15, value);
		}

		public float GetFirstLineIndent()
		{
			if (HasValue(14))
			{
				return (float)values[14];
			}
			return 0f;
		}

		public void SetFirstLineIndent(float value)
		{
			SetValue(14, value);
		}

		public float GetSpaceBefore()
		{
			if (HasValue(11))
			{
				return (float)values[11];
			}
			return 0f;
		}

		public void SetSpaceBefore(float value)
		{
			SetValue(11, value);
		}

		/// <summary>
		/// Unlike the other spacing getters, the default here is -1 rather than 0, which keeps an
		/// unset value distinguishable from an explicit zero.
		/// </summary>
		public float GetSpaceAfter()
		{
			if (HasValue(13))
			{
				return (float)values[13];
			}
			return -1f;
		}

		public void SetSpaceAfter(float value)
		{
			SetValue(13, value);
		}

		public bool GetKeepTogether()
		{
			if (HasValue(20))
			{
				return (bool)values[20];
			}
			return false;
		}

		public void SetKeepTogether(bool value)
		{
			// Setting true first empties the dictionary, dropping any alignment, indents and
			// spacing already stored, so those getters fall back to their defaults; setting false
			// leaves other values in place.
			if (value)
			{
				values.Clear();
			}
			SetFlag(20, value);
		}

		internal ElementContext()
		{
			values = new Dictionary<int, object>();
		}

		/// <summary>
		/// The dictionary is copied entry by entry, so later setter calls on the clone do not
		/// change the original's entries; the flags are copied as values and Borders as a shared
		/// reference.
		/// </summary>
		public ElementContext Clone()
		{
			return new ElementContext
			{
				values = new Dictionary<int, object>(values),
				IsDirty = IsDirty,
				IsDirty2 = IsDirty2,
				IsCached = IsCached,
				Borders = Borders
			};
		}

		private void SetFlag(int key, bool value)
		{
			if (!values.ContainsKey(key))
			{
				values.Add(key, value);
			}
			else
			{
				values[key] = value;
			}
		}

		internal bool HasValue(int key)
		{
			if (values.ContainsKey(key))
			{
				return true;
			}
			return false;
		}

		private void SetValue(int key, object value)
		{
			if (!values.ContainsKey(key))
			{
				values.Add(key, value);
			}
			else
			{
				values[key] = value;
			}
		}
	}

	internal partial class BorderSet
	{
		/// <summary>
		/// Color.Empty means no color was given; the All fields are set only by a one-value
		/// shorthand and drive the row-wide steps in ApplyToRow.
		/// </summary>
		public Color AllColor = Color.Empty;
		public Color TopColor = Color.Empty;
		public Color BottomColor = Color.Empty;
		public Color LeftColor = Color.Empty;
		public Color RightColor = Color.Empty;
		/// <summary>
		/// -1 marks an unset width; ApplyToRow tests AllWidth against -1 to choose between a
		/// uniform width and marking every border as having no style.
		/// </summary>
		public float AllWidth = -1f;
		public WelriTec.Documents.BorderStyle AllBorderStyle;
		public WelriTec.Documents.BorderStyle TopStyle;
		public WelriTec.Documents.BorderStyle BottomStyle;
		public WelriTec.Documents.BorderStyle LeftStyle;
		public WelriTec.Documents.BorderStyle RightStyle;
		public float TopWidth = -1f;
		public float BottomWidth = -1f;
		public float LeftWidth = -1f;
		public float RightWidth = -1f;
		public BorderSet Fallback;
		/// <summary>
		/// Set only while one token is matched in ParseSide and cleared right after it is used.
		/// </summary>
		private bool inGroup;

		public BorderSet(BorderSet fallback)
		{
			Fallback = fallback;
		}

		/// <summary>
		/// Handles one declaration per call, and an unrecognised name changes nothing. A
		/// BorderStyleParser is created and disposed on each call to convert length tokens to
		/// points.
		/// </summary>
		internal void ParseAttributes(string name, string value)
		{
			using (BorderStyleParser parser = new BorderStyleParser())
			{
				char[] separator = new char[] { ' ' };
				string[] parts;
				switch (name)
				{
				case "border-color":
					parts = value.Split(separator, StringSplitOptions.RemoveEmptyEntries);
					// Values follow the CSS box order: one value sets every side and AllColor, two
					// set top/bottom then left/right, three set top, left/right, bottom, and four
					// go top, right, bottom, left. Any other count, including an empty value,
					// leaves the fields unchanged.
					switch (parts.Length)
					{
					case 1:
						TopColor = BottomColor = LeftColor = RightColor = AllColor = ColorParser.sfj(parts[0]);
						break;
					case 2:
						TopColor = BottomColor = ColorParser.sfj(parts[0]);
						LeftColor = RightColor = ColorParser.sfj(parts[1]);
						break;
					case 3:
						TopColor = ColorParser.sfj(parts[0]);
						LeftColor = RightColor = ColorParser.sfj(parts[1]);
						BottomColor = ColorParser.sfj(parts[2]);
						break;
					case 4:
						TopColor = ColorParser.sfj(parts[0]);
						RightColor = ColorParser.sfj(parts[1]);
						BottomColor = ColorParser.sfj(parts[2]);
						LeftColor = ColorParser.sfj(parts[3]);
						break;
					}
					break;
				case "border-left-color":
					LeftColor = ColorParser.sfj(value);
					break;
				case "border-right-color":
					RightColor = ColorParser.sfj(value);
					break;
				case "border-top-color":
					TopColor = ColorParser.sfj(value);
					break;
				case "border-bottom-color":
					BottomColor = ColorParser.sfj(value);
					break;
				case "border-width":
					parts = value.Split(separator, StringSplitOptions.RemoveEmptyEntries);
					// Same one-to-four rule as border-color; for example "1pt 2pt" gives top and
					// bottom the points for 1pt and left and right those for 2pt, while AllWidth
					// stays -1 because only a single value sets it.
					switch (parts.Length)
					{
					case 1:
						TopWidth = BottomWidth = LeftWidth = RightWidth = AllWidth = parser.ParseLengthToPoints(parts[0]);
						break;
					case 2:
						TopWidth = BottomWidth = parser.ParseLengthToPoints(parts[0]);
						LeftWidth = RightWidth = parser.ParseLengthToPoints(parts[1]);
						break;
					case 3:
						TopWidth = parser.ParseLengthToPoints(parts[0]);
						LeftWidth = RightWidth = parser.ParseLengthToPoints(parts[1]);
						BottomWidth = parser.ParseLengthToPoints(parts[2]);
						break;
					case 4:
						TopWidth = parser.ParseLengthToPoints(parts[0]);
						RightWidth = parser.ParseLengthToPoints(parts[1]);
						BottomWidth = parser.ParseLengthToPoints(parts[2]);
						LeftWidth = parser.ParseLengthToPoints(parts[3]);
						break;
					}
					break;
				case "border-left-width":
					LeftWidth = parser.ParseLengthToPoints(value);
					break;
				case "border-right-width":
					RightWidth = parser.ParseLengthToPoints(value);
					break;
				case "border-top-width":
					TopWidth = parser.ParseLengthToPoints(value);
					break;
				case "border-bottom-width":
					BottomWidth = parser.ParseLengthToPoints(value);
					break;
				case "border-style":
					parts = value.Split(separator, StringSplitOptions.RemoveEmptyEntries);
					// Only the one-value form sets AllBorderStyle, which ApplyToRow uses as its
					// row-wide style.
					switch (parts.Length)
					{
					case 1:
						TopStyle = BottomStyle = LeftStyle = RightStyle = AllBorderStyle = ParseBorderStyle(parts[0]);
						break;
					case 2:
						TopStyle = BottomStyle = ParseBorderStyle(parts[0]);
						LeftStyle = RightStyle = ParseBorderStyle(parts[1]);
						break;
					case 3:
						TopStyle = ParseBorderStyle(parts[0]);
						LeftStyle = RightStyle = ParseBorderStyle(parts[1]);
						BottomStyle = ParseBorderStyle(parts[2]);
						break;
					case 4:
						TopStyle = ParseBorderStyle(parts[0]);
						RightStyle = ParseBorderStyle(parts[1]);
						BottomStyle = ParseBorderStyle(parts[2]);
						LeftStyle = ParseBorderStyle(parts[3]);
						break;
					}
					break;
				case "border-left-style":
					LeftStyle = ParseBorderStyle(value);
					break;
				case "border-right-style":
					RightStyle = ParseBorderStyle(value);
					break;
				case "border-top-style":
					TopStyle = ParseBorderStyle(value);
					break;
				case "border-bottom-style":
					BottomStyle = ParseBorderStyle(value);
					break;
				case "border-bottom":
					ParseSide(value, ref BottomColor, ref BottomWidth, ref BottomStyle, parser);
					break;
				case "border-top":
					ParseSide(value, ref TopColor, ref TopWidth, ref TopStyle, parser);
					break;
				case "border-left":
					ParseSide(value, ref LeftColor, ref LeftWidth, ref LeftStyle, parser);
					break;
				case "border-right":
					ParseSide(value, ref RightColor, ref RightWidth, ref RightStyle, parser);
					break;
				// The same text is parsed once for each side, filling all four sides but none of
				// the All fields, so the row-wide steps in ApplyToRow treat them as unset.
				case "border":
					ParseSide(value, ref BottomColor, ref BottomWidth, ref BottomStyle, parser);
					ParseSide(value, ref RightColor, ref RightWidth, ref RightStyle, parser);
					ParseSide(value, ref TopColor, ref TopWidth, ref TopStyle, parser);
					ParseSide(value, ref LeftColor, ref LeftWidth, ref LeftStyle, parser);
					break;
				}
			}
		}

		/// <summary>
		/// The ref parameters let one routine write into whichever side's color, width and style
		/// fields the caller passes; tokens are handled left to right, and a later token of the
		/// same kind overwrites an earlier one.
		/// </summary>
		private void ParseSide(string value, ref Color color, ref float width, ref WelriTec.Documents.BorderStyle style, BorderStyleParser parser)
		{
			string[] styleNames = new string[10]
			{
				"border-left: ",
				"border-right: ",
				"border-top: ",
				"border-bottom: ",
				"border-left-width",
				"border-right-width",
				"border-top-width",
				"border-bottom-width",
				"border:",
				"border-left-width"
			};
			// Splitting on a single space without removing empty entries means doubled spaces
			// yield empty tokens, which reach the final color branch.
			string[] tokens = value.Split(' ');
			for (int i = 0; i < tokens.Length; i++)
			{
				if (tokens[i].StartsWith("#"))
				{
					// Tokens of up to six characters, such as "#fff", are passed to
					// ColorParser.sfj; longer ones are decoded here.
					if (tokens[i].Length <= 6)
					{
						color = ColorParser.sfj(tokens[i]);
					}
					else
					{
						// After "#" is stripped, pairs of hex digits give red, green and blue, so
						// "#ff8000" becomes 255, 128, 0; digits past the sixth are ignored, and a
						// non-hex pair makes int.Parse throw a FormatException.
						tokens[i] = tokens[i].Replace("#", string.Empty);
						int red = int.Parse(tokens[i].Substring(0, 2), System.Globalization.NumberStyles.AllowHexSpecifier);
						int green = int.Parse(tokens[i].Substring(2, 2), System.Globalization.NumberStyles.AllowHexSpecifier);
						int blue = int.Parse(tokens[i].Substring(4, 2), System.Globalization.NumberStyles.AllowHexSpecifier);
						color = Color.FromArgb(red, green, blue);
					}
				}
				else if (parser.HasLengthUnit(tokens[i]))
				{
					width = parser.ParseLengthToPoints(tokens[i]);
				}
				else
				{
					// A token sets the style only when it exactly equals a styleNames entry; any
					// other token that is neither "#"-prefixed nor a length is handed to
					// ColorParser.sfj as a color.
					foreach (string styleName in styleNames)
					{
						if (tokens[i] == styleName)
						{
							inGroup = true;
						}
					}
					if (inGroup)
					{
						style = ParseBorderStyle(tokens[i]);
						inGroup = false;
					}
					else
					{
						color = ColorParser.sfj(tokens[i]);
					}
				}
			}
		}

		internal void ApplyToRow(RowFormat row)
		{
			// A single border-width value gives every row border that width and the Outset style,
			// and Silver unless a single border-color set AllColor.
			if (AllWidth != -1f)
			{
				SetBordersWidth(row.Borders, AllWidth);
				SetBordersStyle(row.Borders, WelriTec.Documents.BorderStyle.Outset);
				if (AllColor == Color.Empty)
				{
					SetBordersColor(row.Borders, Color.Silver);
				}
			}
			else
			{
				// With no uniform width, all six borders, including the inner vertical and
				// horizontal ones, are marked as having no style before the later steps run.
				row.Borders.Left.HasNoneStyle = true;
				row.Borders.Right.HasNoneStyle = true;
				row.Borders.Top.HasNoneStyle = true;
				row.Borders.Bottom.HasNoneStyle = true;
				row.Borders.Vertical.HasNoneStyle = true;
				row.Borders.Horizontal.HasNoneStyle = true;
			}
			// A single border-style replaces Outset and sets the color to Silver, adding a width
			// of 1 when no uniform width was set.
			if (AllBorderStyle != WelriTec.Documents.BorderStyle.None)
			{
				SetBordersStyle(row.Borders, AllBorderStyle);
				SetBordersColor(row.Borders, Color.Silver);
				if (AllWidth == -1f)
				{
					SetBordersWidth(row.Borders, 1f);
				}
			}
			// Runs after both steps above so that a one-value border-color replaces the Silver
			// they may have set.
			if (AllColor != Color.Empty)
			{
				SetBordersColor(row.Borders, AllColor);
			}
			// Per-side values are applied last, after every row-wide step, and only to the top,
			// bottom, left and right borders; the inner vertical and horizontal borders keep what
			// the steps above gave them.
			ApplyBorder(row.Borders.Top, TopStyle, TopWidth, TopColor);
			ApplyBorder(row.Borders.Bottom, BottomStyle, BottomWidth, BottomColor);
			ApplyBorder(row.Borders.Left, LeftStyle, LeftWidth, LeftColor);
			ApplyBorder(row.Borders.Right, RightStyle, RightWidth, RightColor);
		}
	}
}

/*
 * Reads a style string for the innermost open table and writes what it finds into that table's row
 * format, its preferred width, a shared BorderSet and the formatting state returned by
 * ResolveState. ApplyCellAttribute splits the text into name/value pairs and looks each name up in
 * a static key table that is built once. It then runs the action for that name's index. Margin
 * flags gathered during the loop decide the horizontal alignment at the end. When a percentage
 * width is set, SetOuterTableWidth walks outward through the enclosing tables and widens those
 * that have no fixed width.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Text.RegularExpressions;
using System.Xml;
using WelriTec;
using WelriTec.Documents;
using WelriTec.Formatting;

internal partial class HtmlDocumentImporter : ContentWriterBase, IDisposable
{
	private void ApplyCellAttribute(XmlAttribute attr, string attrParent, BorderSet borderSet, TableLayoutState tableStyleHolder)
	{
		// The attribute value is appended to attrParent only when the attribute's name is border,
		// compared case-insensitively.
		string styleText = attrParent;
		if (attr != null && attr.Name.ToLower() == "border")
			styleText += attr.Value;
		if (string.IsNullOrEmpty(styleText))
			return;
		if ((styleText = styleText.Trim()).Length == 0)
			return;

		Table childTable = tableStack.Count > 0 ? tableStack.Peek() : null;
		RowFormat format = childTable.TableFormat;
		// Splitting on both separators gives alternating names and values. For example,
		// "width:50%;color:red;" yields five entries, and the loop reads pairs at 0 and 2. The
		// trailing empty entry is never read because the loop stops before length - 1.
		string[] CssClass = styleText.Split(';', ':');
		// The value stays -1 until case 4 sets it. Case 10 falls back to 3 while it is still -1,
		// so the order of the declarations changes the border width that results.
		float size = -1f;

		// This pattern matches runs of word characters. Cases 15, 17 and 18 use it to strip those
		// runs, which leaves only the other characters of the value.
		Regex regEx1 = new Regex(@"\w+", RegexOptions.IgnoreCase);
		bool marginLeftAuto = false;
		bool marginRightAuto = false;
		bool leftIsPlain = true;
		bool rightIsPlain = true;
		for (int i = 0, length = CssClass.Length; i < length - 1; i += 2)
		{
			string name = CssClass[i].ToLower().Trim();
			string value = CssClass[i + 1].ToLower().Trim();
			if (value == "")
				continue;

			// The key table is created on the first call and cached in
			// LookupTables.TableStyleKeys, and later calls reuse it.
			if (LookupTables.TableStyleKeys == null)
			{
				Dictionary<string, int> styleId = new Dictionary<string, int>(20);
				styleId.Add(@"padding-right", 0);
				styleId.Add(@"padding-left", 1);
				styleId.Add(@"padding-top", 2);
				styleId.Add(@"padding-bottom", 3);
				styleId.Add(@"padding", 4);
				styleId.Add(@"width", 5);
				styleId.Add(@"background-color", 6);
				styleId.Add(@"background", 7);
				styleId.Add(@"margin-left", 8);
				styleId.Add(@"margin-right", 9);
				styleId.Add(@"margin-top", 10);
				styleId.Add(@"margin-bottom", 11);
				styleId.Add(@"margin", 12);
				styleId.Add(@"border", 13);
				styleId.Add(@"border-width", 14);
				styleId.Add(@"border-color", 15);
				styleId.Add(@"border-style", 16);
				styleId.Add(@"border-collapse", 17);
				styleId.Add(@"color", 18);
				styleId.Add(@"text-align", 19);
				LookupTables.TableStyleKeys = styleId;
			}

			int styleValue;
			// Names not in the table get -1, which reaches the default case, and that case passes
			// the pair to borderSet.ApplyDeclaration.
			if (!LookupTables.TableStyleKeys.TryGetValue(name, out styleValue)) styleValue = -1;
			switch (styleValue)
			{
				case 0:
					ApplyRowBackColor(format, value);
					break;
				case 1:
				case 2:
					format.BackColor = ColorParser.ParseColor(value);
					ResolveState().SetBackColor(format.BackColor);
					break;
				case 3:
					if (value.ToLower() == "")
					{
						childTable.TableFormat.IsAutoResized = true;
						childTable.PreferredTableWidth.SetWidthType(WidthType2.Auto);
						childTable.PreferredTableWidth.SetWidthValue(0f);
					}
					else if (value.Contains(""))
					{
						childTable.PreferredTableWidth.SetWidthType(WidthType2.Percentage);
						childTable.PreferredTableWidth.SetWidthValue(Convert.ToSingle(value.Replace("", string.Empty)));
						childTable.TableFormat.IsAutoResized = false;
						SetOuterTableWidth(childTable);
					}
					else
					{
						// Point widths are stored in twentieths of a point, so a converted width
						// of 100 becomes 2000. TableWidth keeps the unscaled 100.
						float width = Convert.ToSingle(ConvertLength(value));
						tableStyleHolder.TableWidth = width;
						childTable.PreferredTableWidth.SetWidthType(WidthType2.Point);
						childTable.PreferredTableWidth.SetWidthValue(width * 20f);
						childTable.TableFormat.IsAutoResized = false;
					}
					break;
				case 4:
					size = Convert.ToSingle(ConvertLength(value));
					if (borderSet.DefaultWidth != -1f)
					{
						borderSet.DefaultWidth = size;
						format.Borders.LineWidth = size;
					}
					else if (format.Borders.Top.LineWidth != 0f)
					{
						format.Borders.LineWidth = size;
					}
					break;
				case 5:
					borderSet.DefaultColor = ColorParser.ParseColor(value);
					format.Borders.Color = borderSet.DefaultColor;
					break;
				case 6:
				case 7:
				case 8:
				case 9:
					borderSet.ApplyDeclaration(name, value);
					break;
				case 10:
					// Parts are assigned to sides in the usual shorthand order. One part sets all
					// four sides. Two parts set top/bottom, then left/right. Three parts set top,
					// then left/right, then bottom. Four parts set top, right, bottom, left.
					string[] parts = value.Split(new char[] { ' ' }, StringSplitOptions.RemoveEmptyEntries);
					if (size == -1f) size = 3f;
					// A width is filled in only when all four sides are still zero, so widths set
					// earlier are kept.
					if (format.Borders.Top.LineWidth == format.Borders.Right.LineWidth
						&& format.Borders.Right.LineWidth == format.Borders.Left.LineWidth
						&& format.Borders.Left.LineWidth == format.Borders.Bottom.LineWidth
						&& format.Borders.Bottom.LineWidth == 0f)
					{
						format.Borders.Left.LineWidth = format.Borders.Top.LineWidth = format.Borders.Right.LineWidth = format.Borders.Bottom.LineWidth = size;
					}
					switch (parts.Length)
					{
						case 1:
							format.Borders.Top.BorderType = format.Borders.Right.BorderType = format.Borders.Bottom.BorderType = format.Borders.Left.BorderType = ParseBorderStyle(parts[0]);
							break;
						case 2:
							format.Borders.Top.BorderType = format.Borders.Bottom.BorderType = ParseBorderStyle(parts[0]);
							format.Borders.Left.BorderType = format.Borders.Right.BorderType = ParseBorderStyle(parts[1]);
							break;
						case 3:
							format.Borders.Top.BorderType = ParseBorderStyle(parts[0]);
							format.Borders.Left.BorderType = format.Borders.Right.BorderType = ParseBorderStyle(parts[1]);
							format.Borders.Bottom.BorderType = ParseBorderStyle(parts[2]);
							break;
						case 4:
							format.Borders.Top.BorderType = ParseBorderStyle(parts[0]);
							format.Borders.Right.BorderType = ParseBorderStyle(parts[1]);
							format.Borders.Bottom.BorderType = ParseBorderStyle(parts[2]);
							format.Borders.Left.BorderType = ParseBorderStyle(parts[3]);
							break;
					}
					// The per-side styles are copied into borderSet, and its default style is
					// cleared, only when that default was not already None.
					if (borderSet.DefaultStyle != BorderStyle.None)
					{
						borderSet.DefaultStyle = BorderStyle.None;
						borderSet.LeftStyle = format.Borders.Left.BorderType;
						borderSet.RightStyle = format.Borders.Right.BorderType;
						borderSet.TopStyle = format.Borders.Top.BorderType;
						borderSet.BottomStyle = format.Borders.Bottom.BorderType;
					}
					break;
				case 11:
					// The same declaration is applied to all four sides. The top side's resulting
					// color, style and width are then mirrored into every side of borderSet, and
					// its defaults are reset.
					ApplyBorderDeclaration(name, value, format.Borders.Left);
					ApplyBorderDeclaration(name, value, format.Borders.Right);
					ApplyBorderDeclaration(name, value, format.Borders.Top);
					ApplyBorderDeclaration(name, value, format.Borders.Bottom);
					borderSet.LeftColor = borderSet.RightColor = borderSet.TopColor = borderSet.BottomColor = format.Borders.Top.Color;
					borderSet.LeftStyle = borderSet.RightStyle = borderSet.TopStyle = borderSet.BottomStyle = format.Borders.Top.BorderType;
					// A width of -1 in borderSet marks a side as having no border. It is used when
					// the style is None and the top width is zero.
					if (borderSet.LeftStyle == BorderStyle.None && format.Borders.Top.LineWidth == 0f)
						borderSet.LeftWidth = borderSet.RightWidth = borderSet.TopWidth = borderSet.BottomWidth = -1f;
					else
						borderSet.LeftWidth = borderSet.RightWidth = borderSet.TopWidth = borderSet.BottomWidth = format.Borders.Top.LineWidth;
					borderSet.DefaultColor = Color.Empty;
					borderSet.DefaultStyle = BorderStyle.None;
					borderSet.DefaultWidth = -1f;
					break;
				case 12:
					if (value == "")
						format.CellSpacingEx = -1f;
					break;
				case 13:
					if (value == "2px solid #000000")
						format.Hidden = true;
					break;
				case 14:
					ResolveState().SetForeColor(ColorParser.ParseColor(value));
					break;
				case 15:
					value = regEx1.Replace(value, string.Empty).Trim();
					ResolveState().SetBackColor(ParseColorWithFallback(value, ResolveState().GetForeColor()));
					break;
				case 16:
					ResolveState().SetBackColor(ParseBackground(value));
					break;
				case 17:
					// This flag stays true only while no value seen for this key has contained
					// word characters. Once it turns false, later declarations cannot set
					// marginLeftAuto.
					leftIsPlain = leftIsPlain && !regEx1.IsMatch(value);
					value = regEx1.Replace(value, string.Empty).Trim();
					if (value == "" && leftIsPlain)
						marginLeftAuto = true;
					float leftIndent = Convert.ToSingle(ConvertLength(value));
					// A zero result leaves any existing left indent unchanged.
					if (leftIndent != 0f)
						format.LeftIndent = leftIndent;
					break;
				case 18:
					rightIsPlain = rightIsPlain && !regEx1.IsMatch(value);
					value = regEx1.Replace(value, string.Empty).Trim();
					if (value == "" && rightIsPlain)
						marginRightAuto = true;
					float rightIndent = Convert.ToSingle(ConvertLength(value));
					// A zero right margin that is not auto aligns the row to the right.
					if (rightIndent == 0f && !marginRightAuto)
						format.HorizontalAlignment = RowAlignment.Right;
					break;
				case 19:
					if (value.ToLower() == "center")
						ResolveState().SetCentered(true);
					break;
				default:
					borderSet.ApplyDeclaration(name, value);
					break;
			}
		}

		// If both margins were auto, the row is centered. If only the left margin was auto, it is
		// aligned right. Otherwise, whatever alignment the loop set is kept.
		if (marginLeftAuto && marginRightAuto)
			format.HorizontalAlignment = RowAlignment.Center;
		else if (marginLeftAuto)
			format.HorizontalAlignment = RowAlignment.Right;
	}

	/// <summary>
	/// Starts at the given table and repeatedly moves to the table that owns its containing cell.
	/// Each ancestor whose width type is Auto or None becomes 100 percent wide and stops
	/// auto-resizing. Ancestors with other width types are left unchanged, but the walk continues
	/// past them. It ends at the first table that is not inside a cell.
	/// </summary>
	private void SetOuterTableWidth(Table table)
	{
		Table currentTable = table;
		while (currentTable != null && currentTable.IsInCell)
		{
			// For a table inside a cell, Owner is taken to be that TableCell, and its row leads to
			// the parent table.
			Table currentParentTable = (currentTable.Owner as TableCell).OwnerRow.OwnerTable;
			WidthType2 widthType = currentParentTable.PreferredTableWidth.GetWidthType();
			if (widthType == WidthType2.Auto || widthType == WidthType2.None)
			{
				currentParentTable.PreferredTableWidth.SetWidthType(WidthType2.Percentage);
				currentParentTable.PreferredTableWidth.SetWidthValue(100f);
				currentParentTable.TableFormat.IsAutoResized = false;
			}
			currentTable = currentParentTable;
		}
	}
}

/*
 * Turns HTML attribute and inline style text into table cell and row formatting.
 * ApplyCellAttribute can fold one attribute's value into the cell's style text, splits that text
 * into name/value pairs and applies each pair to the cell, its row, its table, the border
 * properties passed in and the current format snapshot. ApplyRowAttributes reads a row node's
 * attributes for height, a pending horizontal alignment and inline style entries. The two methods
 * share ColorStack: a background colour saved while reading one row's style is restored onto the
 * row handled by the next ApplyRowAttributes call.
 */
using System;
using System.Xml;
using WelriTec;
using WelriTec.Documents;
using WelriTec.Formatting;
internal partial class HtmlImporter : FormatterBase, System.IDisposable {
	private void ApplyCellAttribute(XmlAttribute attribute, string style, TableCell cell, BorderProperties borders) {
		string text = style;
		// When the attribute has the matching name, its value is appended to the style text, with
		// separator s_110 inserted unless the text already ends with it.
		if (attribute != null && attribute.Name.ToLower() == spr_data.s_76) {
			string prefix = text.EndsWith(spr_data.s_110) ? text : string.Concat(text, spr_data.s_110);
			text = string.Concat(prefix, attribute.Value);
		}
		// Empty or whitespace-only text returns before the format context or strikethrough flag is
		// touched.
		if (string.IsNullOrEmpty(text)) {
			return;
		}
		text = text.Trim();
		if (text.Length == 0) {
			return;
		}
		FormatSnapshot format = GetOrCreateContext();
		this.IsStrikethroughActive = true;
		format.borders = new BorderProperties(null);
		CellFormat cellFormat = cell.CellFormat;
		char[] separators = {
			';', ':'
		};
		// Splitting on both ';' and ':' gives one flat list of alternating names and values, e.g.
		// "a:1;b:2" becomes [a,1,b,2], read at index 0 and 2. A lone trailing token is ignored
		// because the loop stops at count - 1.
		string[] parts = text.Split(separators, System.StringSplitOptions.RemoveEmptyEntries);
		char[] spaceSeparator = {
			' '
		};
		int index = 0;
		int count = parts.Length;
		while (index < count - 1) {
			string name = parts[index].ToLower().Trim();
			string value = parts[index + 1].ToLower().Trim();
			// Each pair goes to the border parser first, whichever case below also matches.
			borders.ParseBorderSpec(name, value);
			switch (name.ToLower()) {
				case spr_data.s_116: {
						// The values are split on single spaces without dropping empty entries, so
						// a double space changes the count. The cases follow CSS shorthand order;
						// more than four values leaves padding unchanged.
						string[] values = value.Split(spaceSeparator);
						switch (values.Length) {
							case 1: {
									cellFormat.Paddings.All = System.Convert.ToSingle(ConvertToPoints(values[0]));
									break;
								}
							case 2: {
									cellFormat.Paddings.Top = cellFormat.Paddings.Bottom = System.Convert.ToSingle(ConvertToPoints(values[0]));
									cellFormat.Paddings.Left = cellFormat.Paddings.Right = System.Convert.ToSingle(ConvertToPoints(values[1]));
									break;
								}
							case 3: {
									cellFormat.Paddings.Top = System.Convert.ToSingle(ConvertToPoints(values[0]));
									cellFormat.Paddings.Left = cellFormat.Paddings.Right = System.Convert.ToSingle(ConvertToPoints(values[1]));
									cellFormat.Paddings.Bottom = System.Convert.ToSingle(ConvertToPoints(values[2]));
									break;
								}
							case 4: {
									cellFormat.Paddings.Top = System.Convert.ToSingle(ConvertToPoints(values[0]));
									cellFormat.Paddings.Right = System.Convert.ToSingle(ConvertToPoints(values[1]));
									cellFormat.Paddings.Bottom = System.Convert.ToSingle(ConvertToPoints(values[2]));
									cellFormat.Paddings.Left = System.Convert.ToSingle(ConvertToPoints(values[3]));
									break;
								}
						}
						break;
					}
				case spr_data.s_117: {
						cellFormat.BackColor = ColorParser.ParseColor(value);
						break;
					}
				case spr_data.s_118: {
						ApplyCellShading(cellFormat, value);
						break;
					}
				case spr_data.s_119: {
						format.ForeColor(ColorParser.ParseColor(value));
						break;
					}
				case spr_data.s_120: {
						// One keyword turns auto-resize on. Any other value becomes a fixed width
						// in points and turns auto-resize off on both the cell and the table two
						// owners up.
						if (value.ToLower() == spr_data.s_35) {
							cell.CellFormat.IsAutoResized = true;
						}
						else {
							cell.Width = System.Convert.ToSingle(ConvertToPoints(value));
							cell.WidthType = FtsWidth.Point;
							cell.CellFormat.IsAutoResized = false;
							(cell.Owner.Owner as Table).TableFormat.IsAutoResized = false;
						}
						break;
					}
				case spr_data.s_121: {
						// The row gets an exact height here, although ApplyRowAttributes sets
						// AtLeast.
						TableRow row = cell.Owner as TableRow;
						row.HeightType = TableRowHeightType.Exactly;
						row.Height = System.Convert.ToSingle(ConvertToPoints(value));
						break;
					}
				case spr_data.s_122:
				case spr_data.s_123: {
						cell.CellFormat.VerticalAlignment = ParseVerticalAlignment(value);
						break;
					}
				case spr_data.s_124: {
						// Two keywords select Center and Right; any other value sets Justify.
						if (value == spr_data.s_84) {
							cellAlignment = HorizontalAlignment.Center;
						}
						else if (value == spr_data.s_104) {
							cellAlignment = HorizontalAlignment.Right;
						}
						else {
							cellAlignment = HorizontalAlignment.Justify;
						}
						break;
					}
				case spr_data.s_125: {
						// One keyword gives a fixed 10 points. Otherwise the current font size is
						// passed to ParseRoundedSize along with the value.
						if (value == spr_data.s_36) {
							format.FontSize(10f);
						}
						else {
							format.FontSize(ParseRoundedSize(value, format.FontSize()));
						}
						break;
					}
				case spr_data.s_126: {
						format.FontName(value);
						break;
					}
				case spr_data.s_127: {
						// Two keywords underline, a third strikes through, and other values change
						// nothing.
						if (value == spr_data.s_106 || value == spr_data.s_111) {
							format.Underline(true);
						}
						else if (value == spr_data.s_105) {
							format.Strikethrough(true);
						}
						break;
					}
				case spr_data.s_128: {
						// Bold is set whatever the value is.
						format.Bold(true);
						break;
					}
			}
			index += 2;
		}
	}
	private void ApplyRowAttributes(XmlNode node, TableRow row) {
		// Pops the colour saved by an earlier row's style background, if there is one. With an
		// empty stack the row keeps its own colour.
		if (ColorStack.Count > 0) {
			row.RowFormat.BackColor = ColorStack.Pop();
		}
		foreach (XmlAttribute attribute in node.Attributes) {
			switch (attribute.Name.ToLower()) {
				case spr_data.s_77: {
						row.Height = System.Convert.ToSingle(ConvertToPoints(attribute.Value));
						break;
					}
				case spr_data.s_78: {
						switch (attribute.Value.ToLower()) {
							case spr_data.s_84: {
									PendingAlignment = HorizontalAlignment.Center;
									break;
								}
							case spr_data.s_104: {
									PendingAlignment = HorizontalAlignment.Right;
									break;
								}
							case spr_data.s_5: {
									PendingAlignment = HorizontalAlignment.Justify;
									break;
								}
							// Unrecognised alignment values fall back to Left.
							default: {
									PendingAlignment = HorizontalAlignment.Left;
									break;
								}
						}
						break;
					}
				case spr_data.s_112: {
						char[] separators = {
							';'
						};
						// Declarations are lowercased before matching. One that does not split on
						// ':' into exactly two parts, such as a value that itself contains ':', is
						// skipped.
						string[] declarations = attribute.Value.ToLower().Split(separators, System.StringSplitOptions.RemoveEmptyEntries);
						if (declarations.Length > 0) {
							foreach (string declaration in declarations) {
								char[] pairSeparator = {
									':'
								};
								string[] pair = declaration.Split(pairSeparator, System.StringSplitOptions.RemoveEmptyEntries);
								if (pair.Length != 2) {
									continue;
								}
								switch (pair[0].Trim()) {
									case spr_data.s_29: {
											GetCurrentElement().ForeColor(ColorParser.ParseColor(pair[1]));
											break;
										}
									case spr_data.s_79: {
											// Saves the row's current colour before overwriting
											// it, for the next ApplyRowAttributes call to pop.
											ColorStack.Push(row.RowFormat.BackColor);
											row.RowFormat.BackColor = ColorParser.ParseColor(pair[1]);
											break;
										}
									case spr_data.s_44: {
											ApplyRowShading(row.RowFormat, pair[1]);
											break;
										}
									case spr_data.s_41: {
											if (pair[1] == spr_data.s_113) {
												GetCurrentElement().Bold(true);
											}
											break;
										}
									case spr_data.s_80: {
											if (pair[1] == spr_data.s_85) {
												row.Hidden = true;
											}
											break;
										}
								}
							}
						}
						break;
					}
			}
		}
		// Set after all attributes are read, so every row ends as AtLeast, including one whose
		// height came from the attribute.
		row.HeightType = TableRowHeightType.AtLeast;
	}
}

/*
 * Turns HTML table markup, held as an XmlNode tree, into document table cells. HoistNestedCells
 * moves qualifying grandchildren of an element up to sit beside their parent, and the sibling
 * helpers find the nearest neighbouring cell or the nearest non-whitespace node whose name fails a
 * pattern. ConvertRowCells reads one cell element's attributes and builds a style string to apply.
 * It then adds merge-continuation cells for a column span and records the span in the shared
 * TableLayoutState. ApplyCellAttributes does the same attribute and style work without spans.
 * ResolveStyleValue formats a value taken from a stored attribute record.
 */
using System;
using System.Collections.Generic;
using System.Xml;
using System.Drawing;
using System.Text.RegularExpressions;
using WelriTec;
using WelriTec.Documents;
using WelriTec.Formatting;
using System.Windows.Forms;
using WelriTec.Collections;
using WelriTec.Fields;

internal partial class HtmlDocumentImporter : ContentWriterBase, IDisposable
{
	private XmlNode HoistNestedCells(XmlNode A_0)
	{
		// Elements whose lowercased name differs from the expected tag are returned untouched.
		if (A_0.LocalName.ToLower() != BookmarkStart.b("ÄÌñF", 3))
		{
			return A_0;
		}
		for (int i = 0; i < A_0.ChildNodes.Count; i++)
		{
			XmlNode xmlNode = A_0.ChildNodes[i];
			// Whitespace nodes are skipped at both levels, so only element or text children are
			// examined.
			if (xmlNode.NodeType == XmlNodeType.Whitespace)
			{
				continue;
			}
			for (int j = 0; j < xmlNode.ChildNodes.Count; j++)
			{
				XmlNode xmlNode2 = xmlNode.ChildNodes[j];
				if (xmlNode2.NodeType == XmlNodeType.Whitespace)
				{
					continue;
				}
				string localName = xmlNode2.LocalName.ToLower();
				if (localName != BookmarkStart.b("ÄÌñF", 3) && localName != BookmarkStart.b("ÄÌñF", 3) && localName == BookmarkStart.b("ÄÌñF", 3))
				{
					FindPreviousMatchingSibling(xmlNode2);
					A_0.InsertBefore(xmlNode2, xmlNode);
					// Inserting the grandchild before its parent changes ChildNodes, so the outer
					// scan restarts from index 0. The loop ends only after a full pass moves
					// nothing.
					i = -1;
					break;
				}
			}
		}
		return A_0;
	}

	private XmlNode FindPreviousCell(XmlNode A_0)
	{
		XmlNode xmlNode = A_0.PreviousSibling;
		while (xmlNode != null)
		{
			// Tag names are lowercased, so TD and Th match as well. Any node other than a cell is
			// stepped over, and null means there is no earlier cell.
			if (xmlNode.LocalName.ToLower() == "td" || xmlNode.LocalName.ToLower() == "th")
			{
				return xmlNode;
			}
			xmlNode = xmlNode.PreviousSibling;
		}
		return null;
	}

	private XmlNode FindNextCell(XmlNode A_0)
	{
		XmlNode xmlNode = A_0.NextSibling;
		while (xmlNode != null)
		{
			// The forward twin of FindPreviousCell, with the same rule: the nearest td or th after
			// the node, or null.
			if (xmlNode.LocalName.ToLower() == "td" || xmlNode.LocalName.ToLower() == "th")
			{
				return xmlNode;
			}
			xmlNode = xmlNode.NextSibling;
		}
		return null;
	}

	private XmlNode FindPreviousMatchingSibling(XmlNode A_0)
	{
		XmlNode xmlNode = A_0.PreviousSibling;
		// The pattern is compiled anew on every call. A sibling qualifies when it is not
		// whitespace and its qualified Name does not match.
		Regex regex = new Regex(BookmarkStart.b("Å×¿xÑFÇoÓRÖ{ØH×|ରÕqÕM×a×UÐmÔ¥ÓkÍp×e×h×bÑnÕ¦", 0));
		while (xmlNode != null)
		{
			if (xmlNode.NodeType != XmlNodeType.Whitespace && !regex.IsMatch(xmlNode.Name))
			{
				return xmlNode;
			}
			xmlNode = xmlNode.PreviousSibling;
		}
		return null;
	}

	private XmlNode FindNextMatchingSibling(XmlNode A_0)
	{
		XmlNode xmlNode = A_0.NextSibling;
		Regex regex = new Regex(BookmarkStart.b("Å×¿xÑFÇoÓRÖ{ØH×|ରÕqÕM×a×UÐmÔ¥ÓkÍp×e×h×bÑnÕ¦", 4));
		while (xmlNode != null)
		{
			if (xmlNode.NodeType != XmlNodeType.Whitespace && !regex.IsMatch(xmlNode.Name))
			{
				return xmlNode;
			}
			xmlNode = xmlNode.NextSibling;
		}
		return null;
	}

	private void ConvertRowCells(XmlNode A_0, TableCell A_1, int A_2, TableLayoutState A_3, BorderSet A_4)
	{
		BorderSet borderSet = new BorderSet(A_4);
		int rowSpan = 1;
		int colSpan = 1;
		CellFormat cellFormat = A_1.CellFormat;
		cellFormat.VerticalAlignment = CellVerticalAlignment;
		XmlAttribute styleAttribute = null;
		string width = null;
		// Each attribute name is lowercased and mapped to a case index. Attributes missing from
		// the table are ignored.
		foreach (XmlAttribute attribute in A_0.Attributes)
		{
			string name = attribute.Name.ToLower();
			// The name-to-index table is built on first use and kept in a static field for all
			// later calls.
			if (LookupTables.ahxl == null)
			{
				LookupTables.ahxl = new Dictionary<string, int>(9)
				{
					{
						BookmarkStart.b("ÉÂ", 2),
						0
					},
					{
						BookmarkStart.b("ÉÂ", 2),
						1
					},
					{
						BookmarkStart.b("ÉÂ", 2),
						2
					},
					{
						BookmarkStart.b("ÉÂ", 2),
						3
					},
					{
						BookmarkStart.b("ÉÂ", 2),
						4
					},
					{
						BookmarkStart.b("ÉÂ", 2),
						5
					},
					{
						BookmarkStart.b("ÉÂ", 2),
						6
					},
					{
						BookmarkStart.b("ÉÂ", 2),
						7
					},
					{
						BookmarkStart.b("ÉÂ", 2),
						8
					}
				};
			}
			int index;
			if (!LookupTables.ahxl.TryGetValue(name, out index))
			{
				continue;
			}
			switch (index)
			{
			case 0:
				// A special value marks the cell as auto-resized. Any other value is kept as text
				// and later appended to the style string.
				if (attribute.Value.ToLower() == BookmarkStart.b("ÉÂ", 2))
				{
					A_1.CellFormat.IsAutoResized = true;
				}
				else
				{
					width = attribute.Value;
				}
				break;
			case 1:
				// Width and colour overrides go into a local copy of the borders, so the caller's
				// BorderSet is not changed.
				borderSet.DefaultWidth = Convert.ToSingle(ConvertLength(attribute.Value));
				break;
			case 2:
				borderSet.DefaultColor = ColorParser.aciz(attribute.Value);
				break;
			case 3:
				// The style attribute is only remembered here and applied after the loop, so
				// attribute order does not matter.
				HasPendingMerge = true;
				styleAttribute = attribute;
				break;
			case 4:
				// HTML clamps colspan values to at most 1000.
				colSpan = Math.Min(Convert.ToInt32(attribute.Value), 1000);
				break;
			case 5:
				// Convert.ToInt32 throws FormatException on non-numeric text. Zero or negative
				// values leave the cell unmerged vertically.
				rowSpan = Convert.ToInt32(attribute.Value);
				break;
			case 6:
				ResolveState().sme(siy(attribute.Value));
				break;
			case 7:
				A_1.CellFormat.BackColor = ColorParser.aciz(attribute.Value);
				break;
			case 8:
			{
				string alignment = attribute.Value.ToLower();
				if (alignment == BookmarkStart.b("ÉÂ", 2))
				{
					A_1.CellFormat.VerticalAlignment = VerticalAlignment.Top;
				}
				else if (alignment == BookmarkStart.b("ÉÂ", 2))
				{
					A_1.CellFormat.VerticalAlignment = VerticalAlignment.Middle;
				}
				else if (alignment == BookmarkStart.b("ÉÂ", 2))
				{
					A_1.CellFormat.VerticalAlignment = VerticalAlignment.Bottom;
				}
				break;
			}
			}
		}
		// The style is built in a fixed order: column-template output, then element-state styles,
		// then the width declaration.
		string style = ExpandColumnTemplate(A_1, colSpan, A_3);
		style += ElementStates.fup(A_0);
		if (!string.IsNullOrEmpty(width))
		{
			style += string.Format(BookmarkStart.b("ÉÂ£QÄZÅ", 2), width);
		}
		ApplyCellStyle(styleAttribute, style, A_1, A_4);
		// The row's background is used only if the style left the cell without a colour.
		if (A_1.OwnerRow != null && A_1.CellFormat.BackColor.IsEmpty && !A_1.OwnerRow.RowFormat.BackColor.IsEmpty)
		{
			A_1.CellFormat.BackColor = A_1.OwnerRow.RowFormat.BackColor;
		}
		// Inherited borders are applied first, so a border width or colour given on the cell
		// itself overrides them. -1 means no width was set.
		A_4.ApplyCellBorders(cellFormat);
		if (borderSet.DefaultWidth != -1f)
		{
			cellFormat.Borders.LineWidth = borderSet.DefaultWidth;
		}
		if (borderSet.DefaultColor != Color.Empty)
		{
			cellFormat.Borders.Color = borderSet.DefaultColor;
		}
		if (colSpan > 1)
		{
			A_1.CellFormat.HorizontalMerge = CellMerge.Start;
		}
		else
		{
			A_1.CellFormat.HorizontalMerge = CellMerge.None;
		}
		// Example: colSpan 3 with HTMLColIndex 2 adds cells at indices 3 and 4 marked Continue.
		// axr becomes 3, and the column count is widened after each addition. A colSpan below 1
		// adds nothing and is stored as is.
		A_1.axr = colSpan;
		int colIndex = A_1.HTMLColIndex;
		while (colSpan > 1)
		{
			TableCell mergedCell = A_1.OwnerRow.AddCell(false);
			mergedCell.HTMLColIndex = ++colIndex;
			mergedCell.CellFormat.ImportContainer(A_1.CellFormat);
			mergedCell.CellFormat.HorizontalMerge = CellMerge.Continue;
			A_3.EnsureColumnCount(A_1.OwnerRow.Cells.Count);
			colSpan--;
		}
		if (rowSpan > 1)
		{
			A_1.CellFormat.VerticalMerge = CellMerge.Start;
			A_3.sjo(rowSpan);
		}
		else
		{
			A_1.CellFormat.VerticalMerge = CellMerge.None;
		}
		// The layout state records the block of rows and columns this cell covers, starting at row
		// A_2.
		A_3.SetSpanRange(A_2, A_1.HTMLColIndex, rowSpan, A_1.axr);
		A_3.sjq(A_1);
		A_3.sjo();
	}

	private void ApplyCellAttributes(XmlNode A_0, TableCell A_1, BorderSet A_2)
	{
		BorderSet borderSet = new BorderSet(A_2);
		CellFormat cellFormat = A_1.CellFormat;
		// Vertical alignment defaults to Middle here, while ConvertRowCells starts from
		// CellVerticalAlignment.
		cellFormat.VerticalAlignment = VerticalAlignment.Middle;
		XmlAttribute styleAttribute = null;
		string width = null;
		foreach (XmlAttribute attribute in A_0.Attributes)
		{
			string name = attribute.Name.ToLower();
			if (LookupTables.ahxm == null)
			{
				LookupTables.ahxm = new Dictionary<string, int>(7)
				{
					{
						BookmarkStart.b("¬²ËÇË", 5),
						0
					},
					{
						BookmarkStart.b("¬²ËÇË", 5),
						1
					},
					{
						BookmarkStart.b("¬²ËÇË", 5),
						2
					},
					{
						BookmarkStart.b("¬²ËÇË", 5),
						3
					},
					{
						BookmarkStart.b("¬²ËÇË", 5),
						4
					},
					{
						BookmarkStart.b("¬²ËÇË", 5),
						5
					},
					{
						BookmarkStart.b("¬²ËÇË", 5),
						6
					}
				};
			}
			int index;
			if (!LookupTables.ahxm.TryGetValue(name, out index))
			{
				continue;
			}
			switch (index)
			{
			case 0:
				if (attribute.Value.ToLower() == BookmarkStart.b("´¶ÇÇË", 5))
				{
					A_1.CellFormat.IsAutoResized = true;
				}
				else
				{
					width = attribute.Value;
				}
				break;
			case 1:
				borderSet.DefaultWidth = Convert.ToSingle(ConvertLength(attribute.Value));
				break;
			case 2:
				borderSet.DefaultColor = ColorParser.aciz(attribute.Value);
				break;
			case 3:
				HasPendingMerge = true;
				styleAttribute = attribute;
				break;
			case 4:
				Convert.ToInt32(attribute.Value);
				break;
			case 5:
				Convert.ToInt32(attribute.Value);
				break;
			case 6:
				ResolveState().sme(siy(attribute.Value));
				break;
			}
		}
		string style = ElementStates.fup(A_0);
		if (!string.IsNullOrEmpty(width))
		{
			style += string.Format(BookmarkStart.b("ÁÈ£QÄZ", 5), width);
		}
		// Unlike ConvertRowCells, the local border copy with its overrides goes to ApplyCellStyle
		// and then onto the cell.
		ApplyCellStyle(styleAttribute, style, A_1, borderSet);
		if (A_1.OwnerRow != null && A_1.CellFormat.BackColor.IsEmpty && !A_1.OwnerRow.RowFormat.BackColor.IsEmpty)
		{
			A_1.CellFormat.BackColor = A_1.OwnerRow.RowFormat.BackColor;
		}
		borderSet.ApplyCellBorders(cellFormat);
	}

	private string ResolveStyleValue(int A_0)
	{
		// Returns null when there are no records, the index is past the end, the key is missing,
		// or the pattern does not match. Otherwise the first capture group is placed into the
		// format template.
		if (AttributeRecords == null || A_0 >= AttributeRecords.Count)
		{
			return null;
		}
		Dictionary<string, string> dictionary = AttributeRecords[A_0];
		if (!dictionary.ContainsKey(BookmarkStart.b("ÍÖÈüÛ¿Õ×ÙÉØÈ", 15)))
		{
			return null;
		}
		string value = dictionary[BookmarkStart.b("ÍÖÈüÛ¿Õ×ÙÉØÈ", 15)];
		Match match = InlineTagPattern.Match(value);
		if (!match.Success)
		{
			return null;
		}
		return string.Format(BookmarkStart.b("¡°§¥¬¶³¸¹¢ £&Ê1É{Ê9Ê:Ê4Æ&Ê>Ê:Ç9Ç-È4ÈqÈoÇ9Æ»ÆÁÊJÈ<È@ÆbÊBÊIÆ;Á»Á½ÆP", 15), match.Groups[1].Value);
	}
}

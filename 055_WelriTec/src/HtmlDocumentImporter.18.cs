/*
 * Reads HTML table markup held in an XmlNode tree into TableCell formatting, with helpers that
 * inspect or reorder nodes around rows and columns. The sibling walkers step along PreviousSibling
 * or NextSibling until a name test passes, and NormalizeRowNodes moves matching grandchildren up
 * into a row-level node in place. ApplyCellAttributes reads a cell element's attributes into local
 * span, width, wrap and border values. It then hands a built style string to ApplyCellAttribute,
 * fills in the row's back color, and adds continuation cells and span records on the
 * ColumnWidthTracker. ApplyCellStyle runs the same attribute pass with no merging and no tracker
 * calls. Both set the importer's shared HasPendingBreak flag when a nowrap attribute appears.
 */
using System;
using System.Drawing;
using System.Text.RegularExpressions;
using System.Xml;
using WelriTec;
using WelriTec.Collections;
using WelriTec.Documents;
using WelriTec.Formatting;

internal partial class HtmlDocumentImporter
{
	/// <summary>
	/// True only when the node's own name matches and its first element child also matches;
	/// non-element children are skipped, later element children are never checked, and a node with
	/// no element children gives false.
	/// </summary>
	private bool HasColumnChild(XmlNode node)
	{
		if (node.LocalName != ColumnCollection.b("", 18))
		{
			return false;
		}
		foreach (XmlNode child in node.ChildNodes)
		{
			if (child.NodeType != XmlNodeType.Element)
			{
				continue;
			}
			return child.LocalName == ColumnCollection.b("", 18);
		}
		return false;
	}

	/// <summary>
	/// Each pass of the outer loop stops at the first move and rescans from the start. Nothing is
	/// removed or created, and the same node is returned.
	/// </summary>
	private XmlNode NormalizeRowNodes(XmlNode node)
	{
		bool moved = true;
		while (moved && node.LocalName.ToLower() == ColumnCollection.b("", 14))
		{
			moved = false;
			int childCount = node.ChildNodes.Count;
			for (int i = 0; i < childCount && !moved; i++)
			{
				XmlNode child = node.ChildNodes[i];
				if (child.NodeType == XmlNodeType.Whitespace)
				{
					continue;
				}
				int grandChildCount = child.ChildNodes.Count;
				for (int j = 0; j < grandChildCount; j++)
				{
					XmlNode grandChild = child.ChildNodes[j];
					if (grandChild.NodeType == XmlNodeType.Whitespace)
					{
						continue;
					}
					string name = grandChild.LocalName.ToLower();
					if (name == ColumnCollection.b("", 14) || name == ColumnCollection.b("", 14))
					{
						continue;
					}
					if (name == ColumnCollection.b("", 14))
					{
						// InsertBefore takes grandChild out of child, which leaves grandChildCount
						// and childCount stale. Breaking out at once and restarting keeps the
						// indexes valid, and the loop ends after a pass that moves nothing.
						node.InsertBefore(grandChild, child);
						moved = true;
						break;
					}
				}
			}
		}
		return node;
	}

	/// <summary>
	/// Walks back over every sibling type, including text and comment nodes, comparing lowercased
	/// LocalName; returns null when no earlier sibling matches.
	/// </summary>
	private XmlNode FindPreviousColumn(XmlNode node)
	{
		XmlNode sibling = node.PreviousSibling;
		while (sibling != null && sibling.LocalName.ToLower() != ColumnCollection.b("", 9))
		{
			sibling = sibling.PreviousSibling;
		}
		return sibling;
	}

	private XmlNode FindNextColumn(XmlNode node)
	{
		XmlNode sibling = node.NextSibling;
		while (sibling != null && sibling.LocalName.ToLower() != ColumnCollection.b("", 16))
		{
			sibling = sibling.NextSibling;
		}
		return sibling;
	}

	/// <summary>
	/// Skips whitespace and any sibling whose qualified Name, prefix included, matches the pattern,
	/// and returns the first sibling that does neither or null. The Regex is rebuilt on every call.
	/// </summary>
	private XmlNode FindPreviousMatchingSibling(XmlNode node)
	{
		XmlNode sibling = node.PreviousSibling;
		Regex pattern = new Regex(ColumnCollection.b("", 14));
		while (sibling != null && (sibling.NodeType == XmlNodeType.Whitespace || pattern.IsMatch(sibling.Name)))
		{
			sibling = sibling.PreviousSibling;
		}
		return sibling;
	}

	private XmlNode FindNextMatchingSibling(XmlNode node)
	{
		XmlNode sibling = node.NextSibling;
		Regex pattern = new Regex(ColumnCollection.b("", 3));
		while (sibling != null && (sibling.NodeType == XmlNodeType.Whitespace || pattern.IsMatch(sibling.Name)))
		{
			sibling = sibling.NextSibling;
		}
		return sibling;
	}

	private void ApplyCellAttributes(XmlNode node, TableCell cell, int rowIndex, ColumnWidthTracker tracker, BorderFormat parentBorder)
	{
		// Border width and color attributes change only this new BorderFormat, which is built from
		// parentBorder.
		BorderFormat border = new BorderFormat(parentBorder);
		int rowSpan = 1;
		int colSpan = 1;
		CellFormat cellFormat = cell.CellFormat;
		// The importer-wide default, which a valign attribute may replace below.
		cellFormat.VerticalAlignment = this.cellVerticalAlignment;
		XmlAttribute noWrapAttribute = null;
		string width = null;
		string style;
		// Names are lowercased, so matching ignores case; a repeated attribute overwrites the
		// earlier value. A span value that Convert.ToInt32 cannot parse, such as "2px", throws
		// FormatException.
		foreach (object obj in node.Attributes)
		{
			XmlAttribute xmlAttribute = (XmlAttribute)obj;
			switch (xmlAttribute.Name.ToLower())
			{
			case "rowspan":
				// HTML clamps rowspan to 65534 and colspan to 1000.
				rowSpan = Math.Min(Convert.ToInt32(xmlAttribute.Value), 65534);
				break;
			case "colspan":
				// Only the upper bound is applied: colspan="0" or a negative value passes through,
				// adds no continuation cells, and leaves HorizontalMerge at None.
				colSpan = Math.Min(Convert.ToInt32(xmlAttribute.Value), 1000);
				break;
			case "nowrap":
				this.HasPendingBreak = true;
				// Kept so ApplyCellAttribute receives it together with the built style.
				noWrapAttribute = xmlAttribute;
				break;
			case "valign":
			{
				string text = xmlAttribute.Value.ToLower();
				if (text != null)
				{
					if (text == ColumnCollection.b("", 17))
					{
						cellFormat.VerticalAlignment = VerticalAlignment.Top;
					}
					else if (text == ColumnCollection.b("", 17))
					{
						cellFormat.VerticalAlignment = VerticalAlignment.Middle;
					}
					else if (text == ColumnCollection.b("", 17))
					{
						cellFormat.VerticalAlignment = VerticalAlignment.Bottom;
					}
				}
				break;
			}
			case "width":
				if (xmlAttribute.Value.ToLower() == ColumnCollection.b("", 17))
				{
					cellFormat.IsAutoResized = true;
				}
				else
				{
					// Not applied here; the raw value is formatted into the style string after the
					// resolved style.
					width = xmlAttribute.Value;
				}
				break;
			case "bgcolor":
				cellFormat.BackColor = ColorParser.Parse(xmlAttribute.Value);
				break;
			case "align":
				this.GetOrCreateState().Alignment(this.ParseHorizontalAlignment(xmlAttribute.Value));
				break;
			default:
			{
				string name = xmlAttribute.Name.ToLower();
				if (name == ColumnCollection.b("", 17))
				{
					border.AllWidth = Convert.ToSingle(this.ConvertLength(xmlAttribute.Value));
				}
				else if (name == ColumnCollection.b("", 17))
				{
					border.AllColor = ColorParser.Parse(xmlAttribute.Value);
				}
				break;
			}
			}
		}
		style = this.BuildRowText(cell, colSpan, tracker);
		style += this.fieldConverter.ResolveStyle(node);
		if (!string.IsNullOrEmpty(width))
		{
			style += string.Format(ColumnCollection.b("", 17), width);
		}
		this.ApplyCellAttribute(noWrapAttribute, style, cell, border);
		// Done after ApplyCellAttribute, so the row color is used only if the cell still has no
		// back color.
		if (cell.OwnerRow != null)
		{
			Color backColor = cell.CellFormat.BackColor;
			if (backColor.IsEmpty)
			{
				Color rowBackColor = cell.OwnerRow.RowFormat.BackColor;
				if (!rowBackColor.IsEmpty)
				{
					cell.CellFormat.BackColor = cell.OwnerRow.RowFormat.BackColor;
				}
			}
		}
		border.ApplyCellBorders(cellFormat);
		if (colSpan > 1)
		{
			cell.CellFormat.HorizontalMerge = CellMerge.Start;
		}
		else
		{
			cell.CellFormat.HorizontalMerge = CellMerge.None;
		}
		cell.HTMLColSpan = colSpan;
		// Example: a cell at HTMLColIndex 2 with colspan 3 adds cells with indices 3 and 4. Each
		// copies the finished format, borders included, then is marked Continue. The tracker's
		// column count grows after each addition.
		int i = cell.HTMLColIndex;
		for (int k = 1; k < colSpan; k++)
		{
			TableCell tableCell = cell.OwnerRow.AddCell(false);
			tableCell.HTMLColIndex = (i += 1);
			tableCell.CellFormat.ImportContainer(cell.CellFormat);
			tableCell.CellFormat.HorizontalMerge = CellMerge.Continue;
			tracker.EnsureColumnCount(cell.OwnerRow.Cells.Count);
		}
		if (rowSpan > 1)
		{
			cell.CellFormat.VerticalMerge = CellMerge.Start;
			// The tracker is told of the pending vertical span for later rows, and RecordCellSpan
			// then logs it at the starting cell's column, not a continuation cell's.
			tracker.EnqueueSpan(rowSpan);
		}
		else
		{
			cell.CellFormat.VerticalMerge = CellMerge.None;
		}
		tracker.RecordCellSpan(rowIndex, cell.HTMLColIndex, rowSpan, cell.HTMLColSpan);
		tracker.RecordCellWidth(cell);
		// Called last, after this cell's span and width are recorded.
		tracker.AdvanceCellIndex();
	}

	/// <summary>
	/// Same attribute pass as ApplyCellAttributes, but merge flags, continuation cells and tracker
	/// state are never touched.
	/// </summary>
	private void ApplyCellStyle(XmlNode node, TableCell cell, BorderFormat parentBorder)
	{
		BorderFormat border = new BorderFormat(parentBorder);
		CellFormat cellFormat = cell.CellFormat;
		// Fixed at Middle here; this method has no valign handling, so nothing replaces it.
		cellFormat.VerticalAlignment = VerticalAlignment.Middle;
		XmlAttribute noWrapAttribute = null;
		string width = null;
		string style;
		foreach (object obj in node.Attributes)
		{
			XmlAttribute xmlAttribute = (XmlAttribute)obj;
			switch (xmlAttribute.Name.ToLower())
			{
			case "width":
				if (xmlAttribute.Value.ToLower() == ColumnCollection.b("", 12))
				{
					cell.CellFormat.IsAutoResized = true;
				}
				else
				{
					width = xmlAttribute.Value;
				}
				break;
			case "nowrap":
				this.HasPendingBreak = true;
				noWrapAttribute = xmlAttribute;
				break;
			case "colspan":
				Convert.ToInt32(xmlAttribute.Value);
				break;
			case "rowspan":
				Convert.ToInt32(xmlAttribute.Value);
				break;
			case "align":
				this.GetOrCreateState().Alignment(this.ParseHorizontalAlignment(xmlAttribute.Value));
				break;
			default:
			{
				string name = xmlAttribute.Name.ToLower();
				if (name == ColumnCollection.b("", 12))
				{
					border.AllWidth = Convert.ToSingle(this.ConvertLength(xmlAttribute.Value));
				}
				else if (name == ColumnCollection.b("", 12))
				{
					border.AllColor = ColorParser.Parse(xmlAttribute.Value);
				}
				break;
			}
			}
		}
		// Starts from the resolved node style alone, without BuildRowText's row-level text.
		style = this.fieldConverter.ResolveStyle(node);
		if (!string.IsNullOrEmpty(width))
		{
			style += string.Format(ColumnCollection.b("", 12), width);
		}
		this.ApplyCellAttribute(noWrapAttribute, style, cell, border);
		if (cell.OwnerRow != null)
		{
			Color backColor = cell.CellFormat.BackColor;
			if (backColor.IsEmpty)
			{
				Color rowBackColor = cell.OwnerRow.RowFormat.BackColor;
				if (!rowBackColor.IsEmpty)
				{
					cell.CellFormat.BackColor = cell.OwnerRow.RowFormat.BackColor;
				}
			}
		}
		border.ApplyCellBorders(cellFormat);
	}
}

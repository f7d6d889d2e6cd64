/*
 * Converts HTML table markup held as XmlNodes into rows and cells of the current document table.
 * Caption and body rows are added to currentTable, and for each new cell the importer points
 * BodyRegions at the cell's items and clears currentParagraph, so content written afterwards lands
 * inside that cell. FillRow walks a row's children: it creates cells, recurses into nested row
 * nodes while recording column widths on the CurrentSpan width stack, and moves stray nodes into a
 * neighbouring element by splicing markup strings. NormalizeNode lifts certain grandchildren up to
 * sit just before their parent.
 */
using System;
using System.Xml;
using System.Xml.XPath;
using System.Text;
using System.Collections.Generic;

using WelriTec;
using WelriTec.Documents;
using WelriTec.Formatting;
using WelriTec.Fields;
using WelriTec.Collections;
using WelriTec.Interface;
using CS = Spire.CompoundFile.Doc.ClipboardData;

internal partial class HtmlImporter : FormatterBase, IDisposable
{
	/// <summary>
	/// Adds a single-cell row flagged IsHtmlCaption whose row format is copied from the table
	/// format; BodyRegions and currentParagraph are reset before WriteNode so the caption text goes
	/// into the new cell rather than the preceding paragraph.
	/// </summary>
	private void AddCaptionRow(XmlNode A_0, HtmlImporter.BorderProperties A_1)
	{
		WelriTec.TableRow tableRow = this.currentTable.AddRow(true, false);
		tableRow.RowFormat.ImportFrom(this.currentTable.TableFormat);
		tableRow.IsHtmlCaption = true;
		WelriTec.TableCell collection = tableRow.AddCell();
		this.ApplyCellStyle(A_0, collection, A_1);
		this.BodyRegions = collection.Items;
		this.currentParagraph = null;
		this.WriteNode(A_0);
	}

	/// <summary>
	/// The row counter starts at -1 and is passed by reference, so ParseHtmlTableNode can update it
	/// as it goes.
	/// </summary>
	private void ConvertTableBody(XmlNode A_0, HtmlImporter.CellContext A_1, HtmlImporter.BorderProperties A_2)
	{
		int num = -1;
		this.ParseHtmlTableNode(A_0, ref num, A_1, A_2, true);
	}

	/// <summary>
	/// Copies every attribute into A_1 under its lowercased name, so a later attribute that differs
	/// only in case overwrites an earlier one. It returns 1 unless the matching attribute is
	/// present, in which case its value goes through int.Parse; a non-numeric value throws
	/// FormatException.
	/// </summary>
	private int ReadAttributes(XmlNode A_0, Dictionary<string, string> A_1)
	{
		int result = 1;
		foreach (XmlAttribute xmlAttribute in A_0.Attributes)
		{
			string text = xmlAttribute.Name.ToLower();
			if (text == CS.b("", 5))
			{
				result = int.Parse(xmlAttribute.Value);
			}
			A_1[text] = xmlAttribute.Value;
		}
		return result;
	}

	/// <summary>
	/// A_2 is the row index used for column lookup; it is incremented once for each nested row this
	/// method creates before recursing.
	/// </summary>
	private void FillRow(XmlNode A_0, WelriTec.TableRow A_1, int A_2, HtmlImporter.CellContext A_3, HtmlImporter.BorderProperties A_4)
	{
		foreach (XmlNode xmlNode in A_0.ChildNodes)
		{
			if (xmlNode.NodeType == XmlNodeType.Whitespace)
			{
				continue;
			}
			if (xmlNode.Name.ToLower() == CS.b("", 3) || xmlNode.Name.ToLower() == CS.b("", 3))
			{
				// The cell's HTML column index comes from A_3.GetBitIndex for the current row
				// index.
				int colIndex = A_3.GetBitIndex(A_2);
				TableCell tableCell = A_1.AddCell(false);
				tableCell.HTMLColIndex = colIndex;
				this.IsStrikethroughActive = false;
				this.BodyRegions = tableCell.Items;
				tableCell.CellFormat.IsAutoResized = true;
				this.currentParagraph = null;
				this.ApplyCellAttributes(xmlNode, tableCell, A_2, A_3, A_4);
				// Header cells get centred, bold formatting through the format snapshot;
				// cellAlignment is set back to Left once the cell is finished.
				bool isHeaderCell = xmlNode.Name.ToLower() == CS.b("", 3);
				if (isHeaderCell)
				{
					HtmlImporter.FormatSnapshot format = this.GetOrCreateContext();
					format.SetAlignment(HorizontalAlignment.Center);
					this.cellAlignment = HorizontalAlignment.Center;
					format.Bold(true);
				}
				this.ConvertChildNodes(xmlNode.ChildNodes);
				// These closing calls run only after the cell's children have been converted: one
				// follows the strikethrough state and one follows the header formatting applied
				// above.
				this.EndElement(this.IsStrikethroughActive);
				this.ApplyElementFormatting(A_0);
				this.EndElement(isHeaderCell);
				this.cellAlignment = HorizontalAlignment.Left;
				continue;
			}
			if (xmlNode.Name.ToLower() == CS.b("", 3) && xmlNode.ParentNode.Name.ToLower() == CS.b("", 3))
			{
				XmlNode previousNode = this.FindPreviousNonWhitespace(xmlNode);
				XmlNode nextNode = this.FindNextNonWhitespace(xmlNode);
				// Makes sure the enclosing row has at least one cell before nested rows are
				// appended.
				if (A_1.Cells.Count == 0)
				{
					A_1.AddCell(false);
				}
				// When the nested node has siblings, the parent's markup from this node onward is
				// re-parsed into a clone, so this node and everything after it are handled
				// together.
				if (previousNode != null || nextNode != null)
				{
					XmlNode xmlNode2 = xmlNode.CloneNode(false);
					string text = A_0.InnerXml.Replace(CS.b("", 3), string.Empty).Replace(CS.b("", 3), string.Empty);
					string text2 = xmlNode.OuterXml.Replace(CS.b("", 3), string.Empty).Replace(CS.b("", 3), string.Empty);
					int startIndex = text.IndexOf(text2);
					string innerXml = text.Substring(startIndex);
					xmlNode2.InnerXml = innerXml;
					// Rebuilds the clone's children: children of one name are copied unchanged,
					// children of two other names get a CS.b fragment before or after them
					// depending on their neighbours' names, and every other child is dropped.
					StringBuilder stringBuilder = new StringBuilder();
					foreach (XmlNode xmlNode3 in xmlNode2.ChildNodes)
					{
						if (xmlNode3.NodeType == XmlNodeType.Whitespace)
						{
							continue;
						}
						string childName = xmlNode3.LocalName.ToLower();
						if (childName == CS.b("", 3))
						{
							stringBuilder.Append(xmlNode3.OuterXml);
							continue;
						}
						if (childName != CS.b("", 3) && childName != CS.b("", 3))
						{
							continue;
						}
						XmlNode before = this.FindPreviousNonWhitespace(xmlNode3);
						XmlNode after = this.FindNextNonWhitespace(xmlNode3);
						if (before.LocalName.ToLower() != CS.b("", 3) && before.LocalName.ToLower() != CS.b("", 3))
						{
							stringBuilder.Append(CS.b("", 3));
						}
						stringBuilder.Append(xmlNode3.OuterXml);
						if (after == null)
						{
							if (childName == CS.b("", 3) || childName == CS.b("", 3))
							{
								stringBuilder.Append(CS.b("", 3));
							}
						}
						else if (after.LocalName.ToLower() != CS.b("", 3) && after.LocalName.ToLower() != CS.b("", 3))
						{
							stringBuilder.Append(CS.b("", 3));
						}
					}
					xmlNode2.InnerXml = stringBuilder.ToString();
					foreach (XmlNode rowNode in xmlNode2.ChildNodes)
					{
						// Pops the width dictionary, adds the current ColumnWidths under the next
						// integer key, then pushes it back. For example, a dictionary with 2
						// entries receives the widths under key 2.
						A_3.SetWidthsByLevel(this.CurrentSpan.GetWidthStack().Pop());
						A_3.WidthsByLevel().Add(A_3.WidthsByLevel().Count, A_3.ColumnWidths);
						this.CurrentSpan.GetWidthStack().Push(A_3.WidthsByLevel());
						WelriTec.TableRow a_ = this.currentTable.AddRow(true, false);
						A_2++;
						this.ApplyRowAttributes(rowNode, a_);
						A_3.ResetRowCount();
						this.FillRow(rowNode, a_, A_2, A_3, A_4);
					}
				}
				else
				{
					A_3.SetWidthsByLevel(this.CurrentSpan.GetWidthStack().Pop());
					A_3.WidthsByLevel().Add(A_3.WidthsByLevel().Count, A_3.ColumnWidths);
					this.CurrentSpan.GetWidthStack().Push(A_3.WidthsByLevel());
					WelriTec.TableRow nestedRow = this.currentTable.AddRow(true, false);
					A_2++;
					this.ApplyRowAttributes(xmlNode, nestedRow);
					A_3.ResetRowCount();
					this.FillRow(xmlNode, nestedRow, A_2, A_3, A_4);
				}
				// Stops iterating here because any following siblings were already handled through
				// the clone or the recursive call.
				break;
			}
			// Only the nested-row case above and this node name under this parent name continue;
			// any other child throws NotSupportedException.
			if (xmlNode.Name.ToLower() != CS.b("", 3) || xmlNode.ParentNode.Name.ToLower() != CS.b("", 3))
			{
				throw new NotSupportedException(CS.b("", 3));
			}
			XmlNode previous = this.FindPreviousNonWhitespace(xmlNode);
			XmlNode next = this.FindNextNonWhitespace(xmlNode);
			// For a node with no siblings, the current BodyRegions items are saved, the node is
			// written into an emptied collection, cloned into a new cell, and the saved items are
			// restored.
			if (previous == null && next == null)
			{
				BodyRegionCollection saved = new BodyRegionCollection(this.BodyRegions.Document);
				this.BodyRegions.CopyItemsTo(saved);
				this.BodyRegions.Clear();
				TableCell textCell = A_1.AddCell(false);
				this.WriteNode(xmlNode);
				this.BodyRegions.CloneToImpl(textCell.Items);
				this.BodyRegions.Clear();
				saved.CopyItemsTo(this.BodyRegions);
				continue;
			}
			// The node is spliced into the following element when it has no previous sibling, or
			// when that sibling has the given name, no element precedes the node, and a next
			// sibling exists.
			bool moveIntoNext = previous == null || (previous.LocalName.ToLower() == CS.b("", 3) && this.FindPreviousElement(xmlNode) == null && next != null);
			if (!moveIntoNext)
			{
				this.WriteNode(xmlNode);
				continue;
			}
			string targetXml = next.InnerXml.Replace(CS.b("", 3), string.Empty).Replace(CS.b("", 3), string.Empty);
			string nodeXml = xmlNode.OuterXml.Replace(CS.b("", 3), string.Empty).Replace(CS.b("", 3), string.Empty);
			XmlNode target = next;
			// If next is not a direct target, the later siblings are searched for one; when none
			// is found the node is skipped without being written.
			if (next.LocalName.ToLower() != CS.b("", 3) && next.LocalName.ToLower() != CS.b("", 3))
			{
				if (next.LocalName.ToLower() != CS.b("", 3))
				{
					continue;
				}
				target = next.NextSibling;
				while (target != null && target.LocalName.ToLower() != CS.b("", 3) && target.LocalName.ToLower() != CS.b("", 3))
				{
					target = target.NextSibling;
				}
				if (target == null || (target.LocalName.ToLower() != CS.b("", 3) && target.LocalName.ToLower() != CS.b("", 3)))
				{
					continue;
				}
				targetXml = target.InnerXml.Replace(CS.b("", 3), string.Empty).Replace(CS.b("", 3), string.Empty);
			}
			// The node's markup is inserted right after the previous sibling's markup inside the
			// target, or at the start; assigning InnerXml re-parses the result.
			if (previous != null)
			{
				string previousXml = previous.OuterXml.Replace(CS.b("", 3), string.Empty).Replace(CS.b("", 3), string.Empty);
				int index = targetXml.IndexOf(previousXml, 0);
				target.InnerXml = targetXml.Insert(index + previousXml.Length, nodeXml);
			}
			else
			{
				target.InnerXml = targetXml.Insert(0, nodeXml);
			}
		}
		// Clears currentParagraph so that content after the row does not append to the last cell's
		// paragraph.
		this.currentParagraph = null;
	}

	/// <summary>
	/// Returns true only when A_0 has the given local name and its first element child also has it;
	/// later children are ignored, and this comparison is case-sensitive, unlike the others.
	/// </summary>
	private bool ContainsNamedElement(XmlNode A_0)
	{
		if (A_0.LocalName != CS.b("", 0))
		{
			return false;
		}
		foreach (XmlNode xmlNode in A_0.ChildNodes)
		{
			if (xmlNode.NodeType == XmlNodeType.Element)
			{
				return xmlNode.LocalName == CS.b("", 0);
			}
		}
		return false;
	}

	/// <summary>
	/// Returns nodes with any other name unchanged.
	/// </summary>
	private XmlNode NormalizeNode(XmlNode A_0)
	{
		if (A_0.LocalName.ToLower() != CS.b("", 13))
		{
			return A_0;
		}
		int i = 0;
		int count = A_0.ChildNodes.Count;
		while (i < count)
		{
			XmlNode xmlNode = A_0.ChildNodes[i];
			bool moved = false;
			if (xmlNode.NodeType != XmlNodeType.Whitespace)
			{
				int num2 = xmlNode.ChildNodes.Count;
				for (int num = 0; num < num2 && !moved; num++)
				{
					XmlNode xmlNode2 = xmlNode.ChildNodes[num];
					if (xmlNode2.NodeType == XmlNodeType.Whitespace)
					{
						continue;
					}
					string name = xmlNode2.LocalName.ToLower();
					if (name == CS.b("", 13) || name == CS.b("", 13))
					{
						continue;
					}
					if (name == CS.b("", 13))
					{
						this.FindPreviousNonWhitespace(xmlNode2);
						// InsertBefore moves the grandchild so it sits just before its parent
						// inside A_0.
						A_0.InsertBefore(xmlNode2, xmlNode);
						moved = true;
					}
				}
			}
			// A move changes ChildNodes, so the scan restarts at index 0 with a fresh count; it
			// ends after a full pass with no moves.
			if (moved)
			{
				i = 0;
				count = A_0.ChildNodes.Count;
			}
			else
			{
				i++;
			}
		}
		return A_0;
	}
}

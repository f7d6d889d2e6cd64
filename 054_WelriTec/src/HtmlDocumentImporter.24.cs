/*
 * Applies an HTML table element's attributes to the table on top of the importer's table stack. It
 * first takes an alignment from the parent element, then maps each attribute name through a lazily
 * built name-to-index dictionary. Each recognised attribute sets borders, padding, spacing,
 * background, alignment, preferred width or direction. Border color is resolved after the loop
 * because its effect depends on whether a border attribute was seen and what default width
 * resulted. Finally, the remembered cell attribute, the element's style text, the border set and
 * the layout state go to ApplyCellAttribute.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Xml;
using WelriTec;
using WelriTec.Documents;
using WelriTec.Formatting;

internal partial class HtmlDocumentImporter : ContentWriterBase, IDisposable
{
	/// <summary>
	/// Does nothing when the table stack is empty or its top entry is null; otherwise it changes
	/// the top table and the passed border set and layout state in place.
	/// </summary>
	private void ApplyTableAttributes(XmlNode node, HtmlDocumentImporter.TableLayoutState layout, HtmlDocumentImporter.BorderSet borders)
	{
		int seed = 0;
		Table table = null;
		if (this.tableStack.Count > 0)
		{
			table = this.tableStack.Peek();
		}
		if (table == null)
		{
			return;
		}
		RowFormat tableFormat = table.TableFormat;
		XmlAttribute cellAttribute = null;
		bool hasBorder = false;
		Color borderColor = Color.Empty;
		string parentAlign = string.Empty;
		// The parent's alignment is read only when this node is its sole child, so a parent
		// holding several elements does not align this table.
		if (node.ParentNode.Name == BookmarkStart.b("", seed))
		{
			if (node.ParentNode.ChildNodes.Count == 1)
			{
				parentAlign = this.GetAttributeValue(node.ParentNode, BookmarkStart.b("", seed));
			}
			if (!string.IsNullOrEmpty(parentAlign))
			{
				string alignValue = parentAlign.ToLower();
				if (alignValue == BookmarkStart.b("", seed))
				{
					table.TableFormat.HorizontalAlignment = RowAlignment.Center;
				}
				else if (alignValue == BookmarkStart.b("", seed))
				{
					table.TableFormat.HorizontalAlignment = RowAlignment.Right;
				}
				else if (alignValue == BookmarkStart.b("", seed))
				{
					table.TableFormat.HorizontalAlignment = RowAlignment.Left;
				}
				table.TableFormat.epj(false);
			}
		}
		foreach (XmlAttribute attribute in node.Attributes)
		{
			string name = attribute.Name.ToLower();
			// The dictionary is built once and kept in a static field. Names are lowercased before
			// lookup, so matching ignores case, and names not in the dictionary are skipped.
			if (LookupTables.ahxq == null)
			{
				Dictionary<string, int> attributeIndexes = new Dictionary<string, int>(11);
				attributeIndexes.Add(BookmarkStart.b("", seed), 0);
				attributeIndexes.Add(BookmarkStart.b("", seed), 1);
				attributeIndexes.Add(BookmarkStart.b("", seed), 2);
				attributeIndexes.Add(BookmarkStart.b("", seed), 3);
				attributeIndexes.Add(BookmarkStart.b("", seed), 4);
				attributeIndexes.Add(BookmarkStart.b("", seed), 5);
				attributeIndexes.Add(BookmarkStart.b("", seed), 6);
				attributeIndexes.Add(BookmarkStart.b("", seed), 7);
				attributeIndexes.Add(BookmarkStart.b("", seed), 8);
				attributeIndexes.Add(BookmarkStart.b("", seed), 9);
				attributeIndexes.Add(BookmarkStart.b("", seed), 10);
				LookupTables.ahxq = attributeIndexes;
			}
			int index;
			if (!LookupTables.ahxq.TryGetValue(name, out index))
			{
				continue;
			}
			switch (index)
			{
			case 0:
				borders.sov(attribute.Name, attribute.Value);
				hasBorder = true;
				// A default width of zero after parsing is turned into -1 with no style, a value
				// the border-color step below checks. A nonzero width with no style falls back to
				// Outset on every side.
				if (borders.DefaultWidth == 0f)
				{
					borders.DefaultWidth = -1f;
					borders.DefaultStyle = BorderStyle.None;
					borders.DefaultColor = Color.Empty;
				}
				else if (borders.DefaultStyle == BorderStyle.None)
				{
					borders.DefaultStyle = BorderStyle.Outset;
					borders.LeftStyle = borders.RightStyle = borders.TopStyle = borders.BottomStyle = BorderStyle.Outset;
				}
				break;
			case 1:
				borderColor = ColorParser.aciz(attribute.Value);
				break;
			case 2:
				tableFormat.Paddings.All = Convert.ToSingle(this.ConvertLength(attribute.Value));
				break;
			case 3:
				tableFormat.CellSpacingEx = Convert.ToSingle(this.ConvertLength(attribute.Value));
				break;
			case 4:
				// This attribute is only remembered here and is applied after the loop, together
				// with the style text.
				cellAttribute = attribute;
				break;
			case 5:
				this.ApplyRowBackColor(tableFormat, attribute.Value);
				break;
			case 6:
			// Both indexes share one handling: the parsed color becomes the table background and
			// is also passed to the resolved state.
			case 7:
				tableFormat.BackColor = ColorParser.aciz(attribute.Value);
				this.ResolveState().sme(tableFormat.BackColor);
				break;
			case 8:
			{
				string text = attribute.Value.ToLower();
				if (text == BookmarkStart.b("", seed))
				{
					table.TableFormat.HorizontalAlignment = RowAlignment.Center;
				}
				else if (text == BookmarkStart.b("", seed))
				{
					table.TableFormat.HorizontalAlignment = RowAlignment.Right;
				}
				else if (text == BookmarkStart.b("", seed))
				{
					table.TableFormat.HorizontalAlignment = RowAlignment.Left;
				}
				break;
			}
			// Three forms are handled. A match on the first string gives an auto-resized table
			// with a zero preferred width. A value containing the second string has it removed and
			// is parsed as a percentage. Any other value is stored as points times 20, so a
			// converted length of 36 gives 720.
			case 9:
				if (attribute.Value.ToLower() == BookmarkStart.b("", seed))
				{
					table.TableFormat.IsAutoResized = true;
					table.PreferredTableWidth.vqd(WidthType2.Auto);
					table.PreferredTableWidth.vqb(0f);
				}
				else if (attribute.Value.Contains(BookmarkStart.b("", seed)))
				{
					table.PreferredTableWidth.vqd(WidthType2.Percentage);
					table.PreferredTableWidth.vqb(Convert.ToSingle(attribute.Value.Replace(BookmarkStart.b("", seed), string.Empty)));
					table.TableFormat.IsAutoResized = false;
					this.SetOuterTableWidth(table);
				}
				else
				{
					layout.sjj = Convert.ToSingle(this.ConvertLength(attribute.Value));
					table.PreferredTableWidth.vqd(WidthType2.Point);
					table.PreferredTableWidth.vqb(Convert.ToSingle(this.ConvertLength(attribute.Value)) * 20f);
					table.TableFormat.IsAutoResized = false;
				}
				break;
			case 10:
				if (attribute.Value.ToLower() == BookmarkStart.b("", seed))
				{
					table.TableFormat.Bidi = true;
					this.ResolveState().sme(true);
				}
				else if (attribute.Value.ToLower() == BookmarkStart.b("", seed))
				{
					table.TableFormat.Bidi = false;
					this.ResolveState().sme(false);
				}
				break;
			}
		}
		// With a non-empty color and a default width other than -1, the default style becomes
		// Single. With width -1 and no border attribute processed, the table's own borders get a
		// Single line of width 3.
		if (!borderColor.IsEmpty)
		{
			borders.DefaultColor = borderColor;
			if (borders.DefaultWidth != -1f)
			{
				borders.DefaultStyle = BorderStyle.Single;
			}
			else if (!hasBorder)
			{
				tableFormat.Borders.LineWidth = 3f;
				tableFormat.Borders.BorderType = BorderStyle.Single;
			}
		}
		// Style text is fetched only after all attributes, so ApplyCellAttribute sees the final
		// border set and layout.
		string styleText = this.ElementStates.fup(node);
		this.ApplyCellAttribute(cellAttribute, styleText, borders, layout);
	}
}

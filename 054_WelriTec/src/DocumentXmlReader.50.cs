/*
 * Reads paragraph-level markup (tab leaders, paragraph properties, borders and spacing) from an
 * XmlReader and writes it onto the library's formatting objects. Border parsing picks the border
 * set from the container's type and the reader's tracking flags, then sends each child element,
 * through a name-to-index table built on first use, to a per-side border reader. Spacing reads
 * before/after lengths and auto flags, then line spacing and its rule from the same element.
 * ReadLengthAttribute returning float.MaxValue is treated as an absent attribute, which leaves the
 * existing value untouched.
 */
using System;
using System.Collections.Generic;
using System.Xml;
using Spire.CompoundFile.Doc;
using WelriTec;
using WelriTec.Documents;
using WelriTec.Documents.Converters;
using WelriTec.Fields;
using WelriTec.Interface;

internal partial class DocumentXmlReader : IDisposable
{
	#region Methods

	/// <summary>
	/// Compares the value with four decoded constants in order, and the first match wins; null or
	/// any unmatched value yields NoLeader rather than throwing.
	/// </summary>
	private WelriTec.Documents.TabLeader ParseTabLeader(string value)
	{
		int keyIndex = 9;
		if (value == null)
		{
			return WelriTec.Documents.TabLeader.NoLeader;
		}
		if (value == ClipboardData.Decode("", keyIndex))
		{
			return WelriTec.Documents.TabLeader.Dotted;
		}
		if (value == ClipboardData.Decode("", keyIndex))
		{
			return WelriTec.Documents.TabLeader.Hyphenated;
		}
		if (value == ClipboardData.Decode("", keyIndex))
		{
			return WelriTec.Documents.TabLeader.Single;
		}
		if (value == ClipboardData.Decode("", keyIndex))
		{
			return WelriTec.Documents.TabLeader.Heavy;
		}
		return WelriTec.Documents.TabLeader.NoLeader;
	}

	/// <summary>
	/// Imports the paragraph properties.
	/// </summary>
	/// <param name="reader">The reader.</param>
	/// <param name="format">The format.</param>
	private void ReadParagraphProperties(XmlReader reader, WelriTec.Formatting.ParagraphFormat format)
	{
		// Set before the empty-element check, so even an empty properties element marks the target
		// format as changed.
		format.IsChangedFormat = true;
		WelriTec.Formatting.ParagraphFormat readFormat = new WelriTec.Formatting.ParagraphFormat(this.document);
		if (reader.IsEmptyElement)
		{
			return;
		}
		// Moves past the start tag and any whitespace so ReadParagraphFormat begins at the first
		// child; the parsed values go into readFormat, not into format.
		reader.Read();
		this.SkipWhitespace(reader);
		this.ReadParagraphFormat(reader, readFormat);
		// Adds sprm 9828 set to true, then reverses the sprm list; for an existing list [a, b],
		// adding c gives [a, b, c], which becomes [c, b, a], so the new sprm ends up first.
		WordSprm sprm = new WordSprm(9828);
		sprm.SetBool(true);
		format.Sprms.Add(sprm);
		format.Sprms.GetSprmList().Reverse();
	}

	/// <summary>
	/// Applies the tracking of the change.
	/// </summary>
	/// <param name="paragraphBase">The paragraph base.</param>
	private void MarkTrackedParagraph(ParagraphBase paragraphBase)
	{
		// Delete is checked first and returns; insert applies only for IsInsert, and any other
		// change type leaves the paragraph unchanged.
		if (this.trackChangeType == TrackChangeType.IsDelete)
		{
			paragraphBase.SetDeleteRevision(true);
			return;
		}
		if (this.trackChangeType == TrackChangeType.IsInsert)
		{
			paragraphBase.SetInsertRevision(true);
		}
	}

	/// <summary>
	/// Imports the borders.
	/// </summary>
	/// <param name="reader">The reader.</param>
	/// <param name="container">The formatting container.</param>
	private void ResolveBorders(XmlReader reader, IDocumentObject container)
	{
		// Stays null for any container type not listed below, and then nothing is read.
		Borders borders = null;
		if (container is Table)
		{
			// Tables, rows and cells each choose between a tracked and a regular border set, using
			// a different flag: trackTables, isTrackingFormat and inNestedCell respectively.
			if (this.trackTables)
			{
				borders = (container as Table).TrackTblFormat.Format.Borders;
			}
			else
			{
				borders = (container as Table).DocxTableFormat.Format.Borders;
			}
		}
		else if (container is TableRow)
		{
			if (this.isTrackingFormat)
			{
				borders = (container as TableRow).TrackRowFormat.Borders;
			}
			else
			{
				borders = (container as TableRow).RowFormat.Borders;
			}
		}
		else if (container is TableCell)
		{
			if (this.inNestedCell)
			{
				borders = (container as TableCell).TrackCellFormat.Borders;
			}
			else
			{
				borders = (container as TableCell).CellFormat.Borders;
			}
		}
		else if (container is Section)
		{
			// Sections and paragraphs have a single border set and no tracking variant.
			borders = (container as Section).PageSetup.Borders;
		}
		else if (container is Paragraph)
		{
			borders = (container as Paragraph).Format.Borders;
		}
		if (borders != null)
		{
			// The container is passed on so the outer sides can be read with their owner.
			this.ReadBordersWithOwner(reader, borders, container);
		}
	}

	/// <summary>
	/// Imports the borders.
	/// </summary>
	/// <param name="reader">The reader.</param>
	/// <param name="borders">The borders.</param>
	private void ReadBorders(XmlReader reader, Borders borders)
	{
		int keyIndex = 3;
		// A null border set throws before the reader is touched.
		if (borders == null)
		{
			throw new ArgumentException(ClipboardData.Decode("", keyIndex));
		}
		// An empty element has no children, and the reader is left on it.
		if (reader.IsEmptyElement)
		{
			return;
		}
		string elementName = reader.LocalName;
		reader.Read();
		this.SkipWhitespace(reader);
		// Loops over the children, stopping at any end element or at a node with the same local
		// name as the starting element.
		while (reader.NodeType != XmlNodeType.EndElement && reader.LocalName != elementName)
		{
			if (reader.NodeType == XmlNodeType.Element)
			{
				string name = reader.LocalName;
				if (name != null)
				{
					// The ten-entry table is built once and cached on LookupTables, so later calls
					// reuse it; its values 0 to 9 match the switch cases.
					if (LookupTables.BorderNameMap == null)
					{
						Dictionary<string, int> map = new Dictionary<string, int>(10);
						map.Add(ClipboardData.Decode("", keyIndex), 0);
						map.Add(ClipboardData.Decode("", keyIndex), 1);
						map.Add(ClipboardData.Decode("", keyIndex), 2);
						map.Add(ClipboardData.Decode("", keyIndex), 3);
						map.Add(ClipboardData.Decode("", keyIndex), 4);
						map.Add(ClipboardData.Decode("", keyIndex), 5);
						map.Add(ClipboardData.Decode("", keyIndex), 6);
						map.Add(ClipboardData.Decode("", keyIndex), 7);
						map.Add(ClipboardData.Decode("", keyIndex), 8);
						map.Add(ClipboardData.Decode("", keyIndex), 9);
						LookupTables.BorderNameMap = map;
					}
					int index;
					// Child elements whose names are not in the table are skipped without error.
					if (LookupTables.BorderNameMap.TryGetValue(name, out index))
					{
						// Two names map to Horizontal (4 and 5) and two to Vertical (6 and 7), so
						// either spelling fills the same border.
						switch (index)
						{
							case 0:
								this.ReadBorder(reader, borders.Top);
								break;
							case 1:
								this.ReadBorder(reader, borders.Left);
								break;
							case 2:
								this.ReadBorder(reader, borders.Bottom);
								break;
							case 3:
								this.ReadBorder(reader, borders.Right);
								break;
							case 4:
							case 5:
								this.ReadBorder(reader, borders.Horizontal);
								break;
							case 6:
							case 7:
								this.ReadBorder(reader, borders.Vertical);
								break;
							case 8:
								this.ReadBorder(reader, borders.DiagonalDown);
								break;
							case 9:
								this.ReadBorder(reader, borders.DiagonalUp);
								break;
						}
					}
				}
			}
			// Runs after every child, handled or not, so the loop always moves forward.
			reader.Read();
			this.SkipWhitespace(reader);
		}
	}

	/// <summary>
	/// Imports the borders.
	/// </summary>
	/// <param name="reader">The reader.</param>
	/// <param name="borders">The borders.</param>
	/// <param name="container">The formatting container.</param>
	private void ReadBordersWithOwner(XmlReader reader, Borders borders, IDocumentObject container)
	{
		int keyIndex = 7;
		if (borders == null)
		{
			throw new ArgumentException(ClipboardData.Decode("", keyIndex));
		}
		if (reader.IsEmptyElement)
		{
			return;
		}
		string elementName = reader.LocalName;
		reader.Read();
		this.SkipWhitespace(reader);
		while (reader.NodeType != XmlNodeType.EndElement && reader.LocalName != elementName)
		{
			if (reader.NodeType == XmlNodeType.Element)
			{
				string name = reader.LocalName;
				if (name != null)
				{
					// Kept in a separate cache from BorderNameMap and built with a different key
					// index.
					if (LookupTables.OwnedBorderNameMap == null)
					{
						Dictionary<string, int> map = new Dictionary<string, int>(10);
						map.Add(ClipboardData.Decode("", keyIndex), 0);
						map.Add(ClipboardData.Decode("", keyIndex), 1);
						map.Add(ClipboardData.Decode("", keyIndex), 2);
						map.Add(ClipboardData.Decode("", keyIndex), 3);
						map.Add(ClipboardData.Decode("", keyIndex), 4);
						map.Add(ClipboardData.Decode("", keyIndex), 5);
						map.Add(ClipboardData.Decode("", keyIndex), 6);
						map.Add(ClipboardData.Decode("", keyIndex), 7);
						map.Add(ClipboardData.Decode("", keyIndex), 8);
						map.Add(ClipboardData.Decode("", keyIndex), 9);
						LookupTables.OwnedBorderNameMap = map;
					}
					int index;
					if (LookupTables.OwnedBorderNameMap.TryGetValue(name, out index))
					{
						switch (index)
						{
							// Only top, left, bottom and right receive the container; inside and
							// diagonal borders use plain ReadBorder.
							case 0:
								this.ReadBorderWithOwner(reader, borders.Top, container);
								break;
							case 1:
								this.ReadBorderWithOwner(reader, borders.Left, container);
								break;
							case 2:
								this.ReadBorderWithOwner(reader, borders.Bottom, container);
								break;
							case 3:
								this.ReadBorderWithOwner(reader, borders.Right, container);
								break;
							case 4:
							case 5:
								this.ReadBorder(reader, borders.Horizontal);
								break;
							case 6:
							case 7:
								this.ReadBorder(reader, borders.Vertical);
								break;
							case 8:
								this.ReadBorder(reader, borders.DiagonalDown);
								break;
							case 9:
								this.ReadBorder(reader, borders.DiagonalUp);
								break;
						}
					}
				}
			}
			reader.Read();
			this.SkipWhitespace(reader);
		}
	}

	/// <summary>
	/// Imports the spacing.
	/// </summary>
	/// <param name="reader">The reader.</param>
	/// <param name="format">The format.</param>
	private void ReadParagraphSpacing(XmlReader reader, WelriTec.Formatting.ParagraphFormat format)
	{
		int keyIndex = 4;
		// With no attributes the method returns early, so line spacing is not read either.
		if (reader.AttributeCount == 0)
		{
			return;
		}
		// float.MaxValue means the attribute is missing, and the current BeforeSpacing is kept.
		float spacing = this.ReadLengthAttribute(reader, ClipboardData.Decode("", keyIndex), ClipboardData.Decode("", keyIndex));
		if (spacing != float.MaxValue)
		{
			format.BeforeSpacing = spacing;
		}
		spacing = this.ReadLengthAttribute(reader, ClipboardData.Decode("", keyIndex), ClipboardData.Decode("", keyIndex));
		if (spacing != float.MaxValue)
		{
			format.AfterSpacing = spacing;
		}
		// The auto flags change only when their attribute is present; the flag becomes true only
		// for the decoded constant, and any other value sets it to false.
		string attribute = reader.GetAttribute(ClipboardData.Decode("", keyIndex), ClipboardData.Decode("", keyIndex));
		if (attribute != null)
		{
			format.IsSpacingBeforeAuto = attribute == ClipboardData.Decode("", keyIndex);
		}
		attribute = reader.GetAttribute(ClipboardData.Decode("", keyIndex), ClipboardData.Decode("", keyIndex));
		if (attribute != null)
		{
			format.IsSpacingAfterAuto = attribute == ClipboardData.Decode("", keyIndex);
		}
		// Line spacing comes from the same element's attributes, so it is read with the reader
		// still on that element.
		this.ReadLineSpacing(reader, format);
	}

	/// <summary>
	/// Imports the spacing between lines.
	/// </summary>
	/// <param name="reader">The reader.</param>
	/// <param name="format">The format.</param>
	private void ReadLineSpacing(XmlReader reader, WelriTec.Formatting.ParagraphFormat format)
	{
		int keyIndex = 2;
		float spacing = this.ReadLengthAttribute(reader, ClipboardData.Decode("", keyIndex), ClipboardData.Decode("", keyIndex));
		// If the line value is missing, the rule attribute is ignored even when it is present.
		if (spacing == float.MaxValue)
		{
			return;
		}
		format.LineSpacing = 0.0f;
		format.LineSpacing = spacing;
		// A missing rule keeps the format's current LineSpacingRule.
		string rule = reader.GetAttribute(ClipboardData.Decode("", keyIndex), ClipboardData.Decode("", keyIndex));
		if (rule == null)
		{
			return;
		}
		// Two constants map to AtLeast and Exactly; any other non-null rule, recognised or not,
		// becomes Multiple.
		if (rule == ClipboardData.Decode("", keyIndex))
		{
			format.LineSpacingRule = WelriTec.LineSpacingRule.AtLeast;
			return;
		}
		if (rule == ClipboardData.Decode("", keyIndex))
		{
			format.LineSpacingRule = WelriTec.LineSpacingRule.Exactly;
			return;
		}
		format.LineSpacingRule = WelriTec.LineSpacingRule.Multiple;
	}
	#endregion
}

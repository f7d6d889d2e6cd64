/*
 * Builds a table cell in the document model from its XML. ReadCellContent walks the children of
 * the cell element and passes each child, chosen by local name, to readers for cell properties,
 * paragraphs, structure tags, nested tables and bookmarks. ReadCellProperties walks the properties
 * element the same way and hands merge, alignment, shading and text-direction children to the
 * smaller helpers below. While cellRevisionsEnabled is set, property readers write into the format
 * held by the cell's FormatRevision rather than into CellFormat itself. The tables that map
 * element or attribute names to case numbers are built on first use and stored in AttributeLookup,
 * so later calls reuse them.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Xml;
using WelriTec;
using WelriTec.Documents;
using WelriTec.Fields;
using WelriTec.Formatting;
using WelriTec.Interface;

internal partial class DocxReader : IDisposable
{
	/// <summary>
	/// Reads the content of a table cell: its properties, paragraphs, nested tables and tags.
	/// </summary>
	/// <param name="reader"></param>
	/// <param name="cell"></param>
	private void ReadCellContent(XmlReader reader, TableCell cell)
	{
		var advanced = false;
		// Set only by the iteration that turns the current field's range mode on, so that the same
		// iteration turns it off again and leaves a range opened by an outer reader alone.
		var fieldRangeStarted = false;
		IParagraph paragraph = null;
		Field field = null;
		Table table = null;
		// The reader must sit on the cell element itself; any other element is rejected before the
		// cell is touched.
		if (reader.LocalName != BookmarkStart.DecodeString("", 3))
		{
			throw new XmlException(BookmarkStart.DecodeString("", 3));
		}

		// A self-closing cell has no children, so the cell keeps whatever content it already had.
		if (reader.IsEmptyElement)
		{
			return;
		}

		if (cell == null)
		{
			throw new ArgumentException(BookmarkStart.DecodeString("", 3));
		}

		advanced = false;
		// Step to the first child. The loop ends when the reader reaches the node whose local name
		// matches the cell element, which is its closing tag.
		reader.Read();
		SkipWhitespaceNodes(reader);

		while (reader.LocalName != BookmarkStart.DecodeString("", 3))
		{
			advanced = false;
			fieldRangeStarted = false;
			if (reader.NodeType == XmlNodeType.Element)
			{
				var s = reader.LocalName;
				if (s != null)
				{
					// Built once and then shared. The ids choose the case below, and child names
					// missing from the table are skipped without effect.
					if (AttributeLookup.CellContentIds == null)
					{
						var id = new Dictionary<string, int>(7)
						{
							{ BookmarkStart.DecodeString("", 3), 0 },
							{ BookmarkStart.DecodeString("", 3), 1 },
							{ BookmarkStart.DecodeString("", 3), 2 },
							{ BookmarkStart.DecodeString("", 3), 3 },
							{ BookmarkStart.DecodeString("", 3), 4 },
							{ BookmarkStart.DecodeString("", 3), 5 },
							{ BookmarkStart.DecodeString("", 3), 6 }
						};
						AttributeLookup.CellContentIds = id;
					}

					int value;
					if (AttributeLookup.CellContentIds.TryGetValue(s, out value))
					{
						switch (value)
						{
						case 0:
							{
								// An empty properties element leaves the borders at their default.
								// Otherwise the borders are marked non-default on the same format
								// that ReadCellProperties will write to.
								if (!reader.IsEmptyElement)
								{
									if (!cellRevisionsEnabled)
									{
										cell.CellFormat.Borders.IsDefault = false;
									}
									else
									{
										(cell.CellFormat.FormatRevision.GetFormat() as CellFormat).Borders.IsDefault = false;
									}

									ReadCellProperties(reader, cell);
								}

								break;
							}

						case 1:
							{
								// Each such element replaces any earlier cell paragraph format.
								// Later paragraphs in this cell import it unless it is still
								// default.
								cell.ParagraphFormat = new ParagraphFormat(cell.Document);
								cell.ParagraphFormat.SetOwner(cell);
								ReadParagraphFormat(reader, cell.ParagraphFormat);
								break;
							}

						case 2:
							{
								// If a field is open but not yet collecting a range, this
								// paragraph starts that range and is appended to it.
								paragraph = cell.AddParagraph();
								if (CurrentField() != null && !CurrentField().IsFieldRange)
								{
									CurrentField().IsFieldRange = true;
									fieldRangeStarted = true;
									AppendToRange(paragraph as Paragraph);
								}

								// The field is captured before the content is read, so the closing
								// check below tests the field this case may have switched on.
								field = CurrentField();
								AddCommentMarks(paragraph);
								AddPendingItems(paragraph);
								ReadParagraphContent(reader, paragraph.Items);
								// The cell-level paragraph format is imported only after the
								// paragraph's own content has been read, and the named style is
								// applied after that.
								if (cell.ParagraphFormat != null && !cell.ParagraphFormat.IsDefault)
								{
									paragraph.Format.ImportFrom(cell.ParagraphFormat);
								}

								if (!string.IsNullOrEmpty(paragraph.StyleName))
								{
									((IStyleHolder)paragraph).ApplyStyle(paragraph.StyleName);
								}

								if (field != null && field.IsFieldRange && fieldRangeStarted)
								{
									field.IsFieldRange = false;
								}

								break;
							}

						case 3:
							{
								var tag = cell.AppendStructureDocumentTag();
								ReadTagProperties(reader, tag as StructureDocumentTag);
								break;
							}

						case 4:
							{
								// cellCount is the column counter that grid-span handling in
								// ReadCellProperties uses. A nested table reuses it, so a
								// non-negative value is saved on PendingIds and reset to -1, then
								// popped back afterwards. For example, 2 is pushed, the nested
								// rows run, and 2 is restored.
								if (cellCount >= 0)
								{
									PendingIds().Push(cellCount);
									cellCount = -1;
								}

								table = cell.AddTable();
								if (CurrentField() != null && !CurrentField().IsFieldRange)
								{
									CurrentField().IsFieldRange = true;
									fieldRangeStarted = true;
									AppendToRange(table);
								}

								field = CurrentField();
								ReadTable(reader, table);
								if (field != null && field.IsFieldRange && fieldRangeStarted)
								{
									field.IsFieldRange = false;
								}

								if (PendingIds().Count > 0)
								{
									cellCount = PendingIds().Pop();
								}

								// A nested table that produced no rows is taken out of the cell
								// again.
								if (table.Rows.Count <= 0 && cell.Items.Contains(table))
								{
									cell.Items.Remove(table);
								}

								break;
							}

						case 5:
							{
								// Bookmark starts at cell level are read with no owning paragraph.
								ReadBookmarkStart(reader, null);
								break;
							}

						case 6:
							{
								ReadBookmarkContainer(reader, cell);
								break;
							}

						default:
							{
								break;
							}
						}
					}
				}

				// Handlers that leave the reader on their element rely on this Read to move past
				// its start tag.
				if (!advanced)
				{
					reader.Read();
				}
			}
			else
			{
				// Text, whitespace and end-tag nodes between children are stepped over.
				reader.Read();
			}

			SkipWhitespaceNodes(reader);
		}
	}

	/// <summary>
	/// Reads the properties of a table cell.
	/// </summary>
	/// <param name="reader"></param>
	/// <param name="cell"></param>
	private void ReadCellProperties(XmlReader reader, TableCell cell)
	{
		var advanced = false;
		CellFormat format;
		short gridSpan = 0;
		if (reader.LocalName != BookmarkStart.DecodeString("", 18))
		{
			throw new XmlException(BookmarkStart.DecodeString("", 18));
		}

		if (reader.IsEmptyElement)
		{
			return;
		}

		if (cell == null)
		{
			throw new ArgumentException(BookmarkStart.DecodeString("", 18));
		}

		advanced = false;
		reader.Read();
		SkipWhitespaceNodes(reader);
		// The target format is chosen once per call. A revision element therefore gets its own
		// nested call instead of switching the target midway.
		if (cellRevisionsEnabled)
		{
			format = cell.CellFormat.FormatRevision.GetFormat() as CellFormat;
		}
		else
		{
			format = cell.CellFormat;
		}

		while (reader.LocalName != BookmarkStart.DecodeString("", 18))
		{
			advanced = false;
			if (reader.NodeType != XmlNodeType.Element)
			{
				reader.Read();
			}
			else
			{
				var s = reader.LocalName;
				int value = -1;
				if (s != null)
				{
					if (AttributeLookup.CellPropertyIds == null)
					{
						var id = new Dictionary<string, int>(14)
						{
							{ BookmarkStart.DecodeString("", 18), 0 },
							{ BookmarkStart.DecodeString("", 18), 1 },
							{ BookmarkStart.DecodeString("", 18), 2 },
							{ BookmarkStart.DecodeString("", 18), 3 },
							{ BookmarkStart.DecodeString("", 18), 4 },
							{ BookmarkStart.DecodeString("", 18), 5 },
							{ BookmarkStart.DecodeString("", 18), 6 },
							{ BookmarkStart.DecodeString("", 18), 7 },
							{ BookmarkStart.DecodeString("", 18), 8 },
							{ BookmarkStart.DecodeString("", 18), 9 },
							{ BookmarkStart.DecodeString("", 18), 10 },
							{ BookmarkStart.DecodeString("", 18), 11 },
							{ BookmarkStart.DecodeString("", 18), 12 },
							{ BookmarkStart.DecodeString("", 18), 13 }
						};
						AttributeLookup.CellPropertyIds = id;
					}

					// Unknown names, and a null name, get -1, which reaches the default case and
					// is kept as raw XML.
					if (!AttributeLookup.CellPropertyIds.TryGetValue(s, out value))
					{
						value = -1;
					}
				}

				switch (value)
				{
				case 0:
					{
						// The element's presence alone sets the flag; no attribute is read.
						format.TextWrap = false;
						break;
					}

				case 1:
					{
						format.FitText = ParseBoolValue(reader);
						break;
					}

				case 2:
					{
						format.HideMark = true;
						break;
					}

				case 3:
					{
						ReadCellWidth(reader, cell);
						break;
					}

				case 4:
					{
						ReadTextDirection(reader, format);
						break;
					}

				case 5:
					{
						format.VerticalAlignment = ReadVerticalAlignment(reader);
						break;
					}

				case 6:
					{
						ReadVerticalMerge(reader, format);
						break;
					}

				case 7:
					{
						ReadHorizontalMerge(reader, format);
						break;
					}

				case 8:
					{
						// Explicit margins on a cell stop it from using the table's paddings.
						format.SamePaddingsAsTable = false;
						ReadPaddings(reader, cell);
						break;
					}

				case 9:
					{
						ReadObjectBorders(reader, cell);
						break;
					}

				case 10:
					{
						ReadCellShading(reader, cell);
						break;
					}

				case 11:
					{
						// short.Parse throws if the attribute is missing or not numeric. The span
						// is applied only while the format still has the default span of 1, so a
						// later span element does not override an earlier one.
						gridSpan = short.Parse(reader.GetAttribute(BookmarkStart.DecodeString("", 18), attributeNames[BookmarkStart.DecodeString("", 18)]));
						if (format.GridSpan == 1)
						{
							format.GridSpan = gridSpan;
							reader.MoveToContent();
							// For auto-resized cells, the width is spread over the spanned columns
							// and the counter moves to the last of them. For example, cellCount 2
							// with a span of 3 passes 2 to ApplyGridSpanWidth and leaves cellCount
							// at 4.
							if (format.IsAutoResized)
							{
								ApplyGridSpanWidth(cell, cellCount, gridSpan);
								cellCount += gridSpan - 1;
							}

							// The span element is also kept as raw XML. CaptureNodeToStream is
							// treated as having moved the reader, so advanced stops an extra Read
							// from skipping the next sibling.
							format.XmlProps2010.Add(CaptureNodeToStream(reader));
							advanced = true;
						}

						break;
					}

				case 12:
					{
						// A fresh CellFormat with the same owner becomes the revision target. The
						// flag sends the nested ReadCellProperties call into it and is cleared
						// afterwards. The reader is advanced first because the nested call
						// requires a properties element at its start.
						cellRevisionsEnabled = true;
						format.IsChangedFormat = true;
						var author = reader.GetAttribute(BookmarkStart.DecodeString("", 18), attributeNames[BookmarkStart.DecodeString("", 18)]);
						var dateTime = XmlDateParser.ParseDateTime(reader.GetAttribute(BookmarkStart.DecodeString("", 18), attributeNames[BookmarkStart.DecodeString("", 18)]));
						var revisionFormat = new CellFormat();
						revisionFormat.SetOwner(format.OwnerBase);
						format.FormatRevision = new RevisionInfo(revisionFormat, author, dateTime);
						reader.Read();
						SkipWhitespaceNodes(reader);
						ReadCellProperties(reader, cell);
						cellRevisionsEnabled = false;
						break;
					}

				case 13:
					{
						// Recognized but ignored; the Read below steps past it.
						break;
					}

				default:
					{
						// Unrecognized properties are kept as raw XML rather than dropped.
						format.XmlProps2010.Add(CaptureNodeToStream(reader));
						advanced = true;
						break;
					}
				}

				if (!advanced)
				{
					reader.Read();
				}
			}

			SkipWhitespaceNodes(reader);
		}
	}

	/// <summary>
	/// Reads the shading of a table cell.
	/// </summary>
	/// <param name="reader"></param>
	/// <param name="cell"></param>
	private void ReadCellShading(XmlReader reader, TableCell cell)
	{
		CellFormat format;
		Color foreColor;
		// The same target is chosen as in ReadCellProperties, so shading read inside a revision
		// goes to the revision format.
		if (cellRevisionsEnabled)
		{
			format = cell.CellFormat.FormatRevision.GetFormat() as CellFormat;
		}
		else
		{
			format = cell.CellFormat;
		}

		var textureText = reader.GetAttribute(BookmarkStart.DecodeString("", 7), attributeNames[BookmarkStart.DecodeString("", 7)]);
		format.TextureStyle = ParseTextureStyle(textureText);
		var backColorText = reader.GetAttribute(BookmarkStart.DecodeString("", 7), attributeNames[BookmarkStart.DecodeString("", 7)]);
		// One reserved value maps straight to Color.Empty; any other value is passed to
		// ParseColor.
		if (backColorText == BookmarkStart.DecodeString("", 7))
		{
			format.BackColor = Color.Empty;
		}
		else
		{
			format.BackColor = ParseColor(backColorText);
		}

		var colorText = reader.GetAttribute(BookmarkStart.DecodeString("", 7), attributeNames[BookmarkStart.DecodeString("", 7)]);
		if (colorText == BookmarkStart.DecodeString("", 7))
		{
			foreColor = Color.Empty;
		}
		else
		{
			foreColor = ParseColor(colorText);
		}

		format.ForeColor = foreColor;
	}

	/// <summary>
	/// Reads the vertical merge state of a cell.
	/// </summary>
	/// <param name="reader"></param>
	/// <param name="format"></param>
	private void ReadVerticalMerge(XmlReader reader, CellFormat format)
	{
		// Only the matching value marks the start of a merge; every other value, including a
		// missing attribute, yields Continue.
		var s = reader.GetAttribute(BookmarkStart.DecodeString("", 7), attributeNames[BookmarkStart.DecodeString("", 7)]);
		if (s == BookmarkStart.DecodeString("", 7))
		{
			format.VerticalMerge = CellMerge.Start;
			return;
		}

		format.VerticalMerge = CellMerge.Continue;
	}

	/// <summary>
	/// Reads the horizontal merge state of a cell.
	/// </summary>
	/// <param name="reader"></param>
	/// <param name="format"></param>
	private void ReadHorizontalMerge(XmlReader reader, CellFormat format)
	{
		// Mirrors ReadVerticalMerge: one value starts the merge, and anything else continues it.
		var s = reader.GetAttribute(BookmarkStart.DecodeString("", 8), attributeNames[BookmarkStart.DecodeString("", 8)]);
		if (s == BookmarkStart.DecodeString("", 8))
		{
			format.HorizontalMerge = CellMerge.Start;
			return;
		}

		format.HorizontalMerge = CellMerge.Continue;
	}

	/// <summary>
	/// Gets the cell vertical alignment from the current element.
	/// </summary>
	/// <param name="reader">The reader.</param>
	/// <returns></returns>
	private VerticalAlignment ReadVerticalAlignment(XmlReader reader)
	{
		// Top is the fallback when the attribute is missing or matches none of the compared
		// values.
		var result = VerticalAlignment.Top;
		var str = reader.GetAttribute(BookmarkStart.DecodeString("", 6), attributeNames[BookmarkStart.DecodeString("", 6)]);
		if (str != null)
		{
			if (str == BookmarkStart.DecodeString("", 6))
			{
				result = VerticalAlignment.Top;
			}
			else if (str == BookmarkStart.DecodeString("", 6))
			{
				result = VerticalAlignment.Bottom;
			}
			else if (str == BookmarkStart.DecodeString("", 6))
			{
				result = VerticalAlignment.Middle;
			}
		}

		return result;
	}

	/// <summary>
	/// Reads the text direction of a cell.
	/// </summary>
	/// <param name="reader"></param>
	/// <param name="format"></param>
	private void ReadTextDirection(XmlReader reader, CellFormat format)
	{
		var s = reader.GetAttribute(BookmarkStart.DecodeString("", 4), attributeNames[BookmarkStart.DecodeString("", 4)]);
		// A missing or empty attribute leaves the format's existing direction unchanged.
		if (string.IsNullOrEmpty(s))
		{
			return;
		}

		if (AttributeLookup.TextDirectionIds == null)
		{
			var id = new Dictionary<string, int>(6)
			{
				{ BookmarkStart.DecodeString("", 4), 0 },
				{ BookmarkStart.DecodeString("", 4), 1 },
				{ BookmarkStart.DecodeString("", 4), 2 },
				{ BookmarkStart.DecodeString("", 4), 3 },
				{ BookmarkStart.DecodeString("", 4), 4 },
				{ BookmarkStart.DecodeString("", 4), 5 }
			};
			AttributeLookup.TextDirectionIds = id;
		}

		int value;
		if (AttributeLookup.TextDirectionIds.TryGetValue(s, out value))
		{
			// Ids 0 to 4 map to their own directions. Id 5 and any name not in the table fall
			// through to TopToBottom.
			switch (value)
			{
			case 0:
				format.TextDirection = TextDirection.LeftToRight;
				return;
			case 1:
				format.TextDirection = TextDirection.LeftToRightRotated;
				return;
			case 2:
				format.TextDirection = TextDirection.RightToLeft;
				return;
			case 3:
				format.TextDirection = TextDirection.RightToLeftRotated;
				return;
			case 4:
				format.TextDirection = TextDirection.TopToBottomRotated;
				return;
			}
		}

		format.TextDirection = TextDirection.TopToBottom;
	}
}

/*
 * Parses a table cell's XML into a TableCell, using an XmlReader that only moves forward.
 * ReadCellContent walks the cell's child elements and looks each name up in a table to pick a
 * handler: properties, paragraph format, paragraph, structure document, nested table, or bookmark
 * start or end. ReadCellProperties does the same for property elements and writes into the cell's
 * CellFormat, or into the format held by its FormatRevision while cellBordersEnabled is set. The
 * instance fields cellIndex, LevelStack and cellBordersEnabled link these calls, and both lookup
 * tables are static and built on first use.
 */
using System;
using System.Xml;
using System.Collections.Generic;
using WelriTec.Formatting;
using WelriTec.Documents;
using WelriTec.Collections;
using WelriTec.Fields;
using System.Drawing;
using WelriTec.Interface;

using WelriTec;

internal partial class TextBoxParser : IDisposable
{
	/// <summary>
	/// Maps child element names to the case numbers used in ReadCellContent; stays null until the
	/// first child element is read, then is shared by every parser instance.
	/// </summary>
	private static Dictionary<string, int> cellContentElements;
	/// <summary>
	/// Maps property element names to the case numbers in ReadCellProperties; built lazily and
	/// shared the same way.
	/// </summary>
	private static Dictionary<string, int> cellPropertyElements;

	/// <summary>
	/// An empty element returns before the null check, so a null cell throws only when the element
	/// has children.
	/// </summary>
	private void ReadCellContent(XmlReader reader, TableCell cell)
	{
		if (reader.LocalName != BookmarkStart.b(24304, 54078))
		{
			throw new XmlException(BookmarkStart.b(24346, 53432));
		}
		if (reader.IsEmptyElement)
		{
			return;
		}
		if (cell == null)
		{
			throw new ArgumentException(BookmarkStart.b(24315, 53462));
		}
		reader.Read();
		SkipWhitespace(reader);
		while (reader.LocalName != BookmarkStart.b(24304, 53471))
		{
			// Reset for each child so that only a field range opened by this child is closed after
			// it is read.
			bool fieldRangeStarted = false;
			if (reader.NodeType == XmlNodeType.Element)
			{
				if (cellContentElements == null)
				{
					cellContentElements = new Dictionary<string, int>
					{
						{ BookmarkStart.b(24345, 53438), 0 },
						{ BookmarkStart.b(24302, 53499), 1 },
						{ BookmarkStart.b(24285, 53516), 2 },
						{ BookmarkStart.b(24307, 53526), 3 },
						{ BookmarkStart.b(24308, 53505), 4 },
						{ BookmarkStart.b(24285, 53481), 5 },
						{ BookmarkStart.b(24301, 53472), 6 }
					};
				}
				string localName = reader.LocalName;
				int value;
				// Names not in the table are ignored, but the Read below steps into such an
				// element rather than over it, so its child nodes still pass through this loop.
				if (cellContentElements.TryGetValue(localName, out value))
				{
					switch (value)
					{
						case 0:
							// Borders are marked non-default before the properties are read, on
							// the revision's format when cellBordersEnabled is set.
							if (!reader.IsEmptyElement)
							{
								if (cellBordersEnabled)
								{
									(cell.CellFormat.FormatRevision.GetAttributes() as CellFormat).Borders.IsDefault = false;
								}
								else
								{
									cell.CellFormat.Borders.IsDefault = false;
								}
								ReadCellProperties(reader, cell);
							}
							break;
						case 1:
							// Each occurrence replaces the earlier cell-level format; case 2 later
							// copies it onto paragraphs if it is not default.
							cell.ParagraphFormat = new ParagraphFormat(cell.Document);
							cell.ParagraphFormat.SetOwner(cell);
							ReadParagraphFormat(reader, cell.ParagraphFormat);
							break;
						case 2:
							{
								IParagraph para = cell.AddParagraph();
								// If a field is open and has no range yet, this paragraph starts
								// the range, and fieldRangeStarted records that so the flag is
								// cleared once the content is read, leaving later siblings free to
								// start their own.
								if (CurrentField() != null && !CurrentField().IsFieldRange)
								{
									CurrentField().IsFieldRange = true;
									fieldRangeStarted = true;
									AddToFieldRange(para as Paragraph);
								}
								// Captured before ReadContent so the same field is checked
								// afterwards, whatever CurrentField returns by then.
								Field field = CurrentField();
								AddBookmarkStarts(para);
								ResetPendingNames(para);
								ReadContent(reader, para.Items);
								// Applied after the paragraph's content has been read, then the
								// named style is applied on top.
								if (cell.ParagraphFormat != null && !cell.ParagraphFormat.IsDefault)
								{
									para.Format.CopyFrom(cell.ParagraphFormat);
								}
								if (!string.IsNullOrEmpty(para.StyleName))
								{
									((IStyleHolder)para).ApplyStyle(para.StyleName);
								}
								if (field != null && field.IsFieldRange && fieldRangeStarted)
								{
									field.IsFieldRange = false;
								}
								break;
							}
						case 3:
							{
								IStructureDocument structureDocument = cell.AddStructureDocument();
								ReadContent(reader, structureDocument as StructureDocumentTag);
								break;
							}
						case 4:
							{
								// Saves the outer table's column counter and resets it to -1 for
								// the nested table, for example pushing 2, reading the inner
								// table, then popping 2 back at the end.
								if (cellIndex >= 0)
								{
									LevelStack().Push(cellIndex);
									cellIndex = -1;
								}
								Table table = cell.AddTable();
								if (CurrentField() != null && !CurrentField().IsFieldRange)
								{
									CurrentField().IsFieldRange = true;
									fieldRangeStarted = true;
									AddToFieldRange(table);
								}
								Field field = CurrentField();
								ReadTable(reader, table);
								if (field != null && field.IsFieldRange && fieldRangeStarted)
								{
									field.IsFieldRange = false;
								}
								if (LevelStack().Count > 0)
								{
									cellIndex = LevelStack().Pop();
								}
								// A nested table left with no rows is removed from the cell.
								if (table.Rows.Count <= 0 && cell.Items.Contains(table))
								{
									cell.Items.Remove(table);
								}
								break;
							}
						case 5:
							ReadBookmarkStart(reader, (ParagraphItemCollection)null);
							break;
						case 6:
							ReadBookmarkEnd(reader, cell);
							break;
					}
				}
			}
			reader.Read();
			SkipWhitespace(reader);
		}
	}

	private void ReadCellProperties(XmlReader reader, TableCell cell)
	{
		// Property elements are written into the format chosen below; case 12 calls this method
		// again to fill a revision format.
		if (reader.LocalName != BookmarkStart.b(24307, 53516))
		{
			throw new XmlException(BookmarkStart.b(24322, 53517));
		}
		if (reader.IsEmptyElement)
		{
			return;
		}
		if (cell == null)
		{
			throw new ArgumentException(BookmarkStart.b(24293, 53336));
		}
		bool isRead = false;
		reader.Read();
		SkipWhitespace(reader);
		CellFormat format = cellBordersEnabled
			? cell.CellFormat.FormatRevision.GetAttributes() as CellFormat
			: cell.CellFormat;
		while (reader.LocalName != BookmarkStart.b(24307, 53516))
		{
			isRead = false;
			// Non-element nodes are stepped over.
			if (reader.NodeType != XmlNodeType.Element)
			{
				reader.Read();
			}
			else
			{
				if (cellPropertyElements == null)
				{
					cellPropertyElements = new Dictionary<string, int>
					{
						{ BookmarkStart.b(24316, 53505), 0 },
						{ BookmarkStart.b(24311, 53566), 1 },
						{ BookmarkStart.b(24298, 53581), 2 },
						{ BookmarkStart.b(24302, 53586), 3 },
						{ BookmarkStart.b(24324, 53595), 4 },
						{ BookmarkStart.b(24320, 53610), 5 },
						{ BookmarkStart.b(24338, 53603), 6 },
						{ BookmarkStart.b(24294, 53592), 7 },
						{ BookmarkStart.b(24308, 53555), 8 },
						{ BookmarkStart.b(24301, 53544), 9 },
						{ BookmarkStart.b(24315, 53549), 10 },
						{ BookmarkStart.b(24334, 53554), 11 },
						{ BookmarkStart.b(24309, 53567), 12 },
						{ BookmarkStart.b(24303, 53620), 13 }
					};
				}
				int value;
				// Unrecognised elements are copied whole into XmlProps2010; the copy advances the
				// reader, so isRead skips the extra Read.
				if (cellPropertyElements.TryGetValue(reader.LocalName, out value))
				{
					switch (value)
					{
						case 0:
							format.TextWrap = false;
							break;
						case 1:
							format.FitText = ReadFlagAttribute(reader);
							break;
						case 2:
							format.HideMark = true;
							break;
						case 3:
							ReadCellWidth(reader, cell);
							break;
						case 4:
							ReadTextDirection(reader, format);
							break;
						case 5:
							format.VerticalAlignment = ReadVerticalAlignment(reader);
							break;
						case 6:
							ReadVerticalMerge(reader, format);
							break;
						case 7:
							ReadHorizontalMerge(reader, format);
							break;
						case 8:
							format.SamePaddingsAsTable = false;
							ReadPaddings(reader, cell);
							break;
						case 9:
							ReadBorders(reader, cell);
							break;
						case 10:
							ReadShading(reader, cell);
							break;
						case 11:
							{
								// Only the first span is taken, while GridSpan is still 1. For an
								// auto-resized cell, the spanned width is applied and cellIndex
								// moves past the covered columns: with cellIndex 1 and a span of 3
								// it becomes 3. A missing or non-numeric attribute makes
								// short.Parse throw.
								short gridSpan = short.Parse(reader.GetAttribute(BookmarkStart.b(24316, 53554), namespaceUris[BookmarkStart.b(24316, 53554)]));
								if (format.GridSpan == 1)
								{
									format.GridSpan = gridSpan;
									reader.MoveToContent();
									if (format.IsAutoResized)
									{
										ApplySpannedWidth(cell, cellIndex, gridSpan);
										cellIndex += gridSpan - 1;
									}
									// The element is also kept in XmlProps2010; the copy advances
									// the reader, hence isRead.
									format.XmlProps2010.Add(CopyNodeToStream(reader));
									isRead = true;
								}
								break;
							}
						case 12:
							{
								// Builds a revision holding a new CellFormat with the same owner,
								// plus author and date. It then reads the nested properties with
								// cellBordersEnabled set, so they land in the revision's format
								// rather than the cell's, and clears the flag afterwards.
								cellBordersEnabled = true;
								format.IsChangedFormat = true;
								string author = reader.GetAttribute(BookmarkStart.b(24294, 53371), namespaceUris[BookmarkStart.b(24294, 53371)]);
								DateTime date = ValueConverter.ParseDateTime(reader.GetAttribute(BookmarkStart.b(24340, 53489), namespaceUris[BookmarkStart.b(24340, 53489)]));
								CellFormat revisionFormat = new CellFormat();
								revisionFormat.SetOwner(format.OwnerBase);
								format.FormatRevision = new FormatRevision2(revisionFormat, author, date);
								reader.Read();
								SkipWhitespace(reader);
								ReadCellProperties(reader, cell);
								cellBordersEnabled = false;
								break;
							}
						case 13:
							break;
					}
				}
				else
				{
					format.XmlProps2010.Add(CopyNodeToStream(reader));
					isRead = true;
				}
				if (!isRead)
				{
					reader.Read();
				}
			}
			SkipWhitespace(reader);
		}
	}

	private void ReadShading(XmlReader reader, TableCell cell)
	{
		// Targets the revision's format while a revision is being read, as ReadCellProperties
		// does.
		CellFormat format = cellBordersEnabled
			? cell.CellFormat.FormatRevision.GetAttributes() as CellFormat
			: cell.CellFormat;
		string pattern = reader.GetAttribute(BookmarkStart.b(24312, 53390), namespaceUris[BookmarkStart.b(24312, 53390)]);
		format.TextureStyle = ParseTextureStyle(pattern);
		string fill = reader.GetAttribute(BookmarkStart.b(24295, 53360), namespaceUris[BookmarkStart.b(24295, 53360)]);
		// One value means no fill and gives Color.Empty; any other value is passed to ParseColor2.
		if (fill == BookmarkStart.b(24324, 53394))
		{
			format.BackColor = Color.Empty;
		}
		else
		{
			format.BackColor = ParseColor2(fill);
		}
		string color = reader.GetAttribute(BookmarkStart.b(24298, 53361), namespaceUris[BookmarkStart.b(24298, 53361)]);
		Color foreColor;
		// Foreground colour uses the same rule: one value gives Color.Empty, anything else goes
		// through ParseColor2.
		if (color == BookmarkStart.b(24308, 53411))
		{
			foreColor = Color.Empty;
		}
		else
		{
			foreColor = ParseColor2(color);
		}
		format.ForeColor = foreColor;
	}

	/// <summary>
	/// Only one value means Start; any other value, including a missing attribute, is read as
	/// Continue.
	/// </summary>
	private void ReadVerticalMerge(XmlReader reader, CellFormat format)
	{
		string verticalMerge = string.Empty;
		verticalMerge = reader.GetAttribute(BookmarkStart.b(24315, 53624), namespaceUris[BookmarkStart.b(24315, 53624)]);
		if (verticalMerge == BookmarkStart.b(24301, 53619))
		{
			format.VerticalMerge = CellMerge.Start;
		}
		else
		{
			format.VerticalMerge = CellMerge.Continue;
		}
	}

	/// <summary>
	/// Same rule as ReadVerticalMerge: one value gives Start, anything else gives Continue.
	/// </summary>
	private void ReadHorizontalMerge(XmlReader reader, CellFormat format)
	{
		string horizontalMerge = string.Empty;
		horizontalMerge = reader.GetAttribute(BookmarkStart.b(24295, 53606), namespaceUris[BookmarkStart.b(24295, 53606)]);
		if (horizontalMerge == BookmarkStart.b(24329, 53607))
		{
			format.HorizontalMerge = CellMerge.Start;
			return;
		}
		else
		{
			format.HorizontalMerge = CellMerge.Continue;
			return;
		}
	}

	/// <summary>
	/// A missing attribute or an unrecognised value both give Top.
	/// </summary>
	private VerticalAlignment ReadVerticalAlignment(XmlReader reader)
	{
		VerticalAlignment vAlignment = VerticalAlignment.Top;
		string alignVal = string.Empty;
		alignVal = reader.GetAttribute(BookmarkStart.b(24303, 53594), namespaceUris[BookmarkStart.b(24303, 53594)]);
		if (alignVal == null)
		{
			return vAlignment;
		}
		if (alignVal == BookmarkStart.b(24322, 53597))
		{
			vAlignment = VerticalAlignment.Top;
		}
		else if (alignVal == BookmarkStart.b(24325, 53609))
		{
			vAlignment = VerticalAlignment.Bottom;
		}
		else if (alignVal == BookmarkStart.b(24303, 53608))
		{
			vAlignment = VerticalAlignment.Middle;
		}
		return vAlignment;
	}

	private void ReadTextDirection(XmlReader reader, CellFormat format)
	{
		string textDirecton = reader.GetAttribute(BookmarkStart.b(24333, 53634), namespaceUris[BookmarkStart.b(24333, 53634)]);
		// A missing or empty attribute leaves TextDirection unchanged.
		if (string.IsNullOrEmpty(textDirecton))
		{
			return;
		}
		if (textDirecton == BookmarkStart.b(24332, 53625))
		{
			format.TextDirection = TextDirection.LeftToRight;
		}
		else if (textDirecton == BookmarkStart.b(24337, 53651))
		{
			format.TextDirection = TextDirection.LeftToRightRotated;
		}
		else if (textDirecton == BookmarkStart.b(24311, 53668))
		{
			format.TextDirection = TextDirection.RightToLeft;
		}
		else if (textDirecton == BookmarkStart.b(24329, 53682))
		{
			format.TextDirection = TextDirection.RightToLeftRotated;
		}
		else if (textDirecton == BookmarkStart.b(24295, 53653))
		{
			format.TextDirection = TextDirection.TopToBottomRotated;
		}
		else
		{
			// Any non-empty value not matched above falls back to TopToBottom.
			format.TextDirection = TextDirection.TopToBottom;
		}
	}
}

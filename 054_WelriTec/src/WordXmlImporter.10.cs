internal partial class WordXmlImporter : System.IDisposable
{
	/// <summary>
	/// Validates that the reader sits on the expected cell element, returns with nothing read when
	/// that element is empty, and rejects a null cell only after those checks. It then walks the
	/// children and dispatches each one by its name through a lookup table, so content is appended
	/// to the cell in document order.
	/// </summary>
	private void ReadCellContent(System.Xml.XmlReader reader, WelriTec.TableCell cell)
	{
		int num = 3;
		// Declared at method scope but only assigned and used by the nested-table branch below.
		WelriTec.Table table = null;
		if (reader.LocalName != WelriTec.BookmarkStart.b("", num))
		{
			throw new System.Xml.XmlException(WelriTec.BookmarkStart.b("", num));
		}
		if (reader.IsEmptyElement)
		{
			return;
		}
		if (cell == null)
		{
			throw new System.ArgumentException(WelriTec.BookmarkStart.b("", num));
		}
		// The loop below stops when the local name equals the same name checked above, so the
		// reader must first move off the opening element or the loop would end at once.
		reader.Read();
		SkipToElement(reader);
		while (reader.LocalName != WelriTec.BookmarkStart.b("", num))
		{
			// Reset for every child. It records whether this child switched the current field into
			// range mode, so only that child switches it back afterwards.
			bool fieldRangeStarted = false;
			string localName;
			int value;
			if (reader.NodeType == System.Xml.XmlNodeType.Element && (localName = reader.LocalName) != null)
			{
				// Built on the first call and reused by every later call; each name maps to one
				// case of the switch below.
				if (LookupTables.ahqo == null)
				{
					LookupTables.ahqo = new System.Collections.Generic.Dictionary<string, int>(7)
					{
						{
							WelriTec.BookmarkStart.b("", num),
							0
						},
						{
							WelriTec.BookmarkStart.b("", num),
							1
						},
						{
							WelriTec.BookmarkStart.b("", num),
							2
						},
						{
							WelriTec.BookmarkStart.b("", num),
							3
						},
						{
							WelriTec.BookmarkStart.b("", num),
							4
						},
						{
							WelriTec.BookmarkStart.b("", num),
							5
						},
						{
							WelriTec.BookmarkStart.b("", num),
							6
						}
					};
				}
				// Names missing from the table are not handled here; the reader simply advances
				// past them at the bottom of the loop.
				if (LookupTables.ahqo.TryGetValue(localName, out value))
				{
					switch (value)
					{
					case 0:
						// An empty element leaves the borders untouched and reads nothing.
						if (!reader.IsEmptyElement)
						{
							// While IsInHyperlink is set, formatting goes to the attributes format
							// of the cell's FormatRevision instead of the cell's own format.
							if (IsInHyperlink)
							{
								(cell.CellFormat.FormatRevision.Attributes() as WelriTec.Formatting.CellFormat).Borders.IsDefault = false;
							}
							else
							{
								cell.CellFormat.Borders.IsDefault = false;
							}
							ReadCellProperties(reader, cell);
						}
						break;
					case 1:
						// A fresh format replaces any earlier one. Paragraphs read later in this
						// cell merge it in unless it is still default.
						cell.ParagraphFormat = new WelriTec.Formatting.ParagraphFormat(cell.Document);
						cell.ParagraphFormat.aok(cell);
						ReadParagraphProperties(reader, cell.ParagraphFormat);
						break;
					case 2:
					{
						WelriTec.Interface.IParagraph paragraph = cell.AddParagraph();
						// When a current field exists and is not yet in range mode, this paragraph
						// becomes the start of its range.
						if (GetCurrentField() != null && !GetCurrentField().IsFieldRange)
						{
							GetCurrentField().IsFieldRange = true;
							fieldRangeStarted = true;
							AddToRange(paragraph as WelriTec.Documents.Paragraph);
						}
						// Captured after the possible switch above, so the reset below checks the
						// field that was current before the content was read.
						WelriTec.Fields.Field field = GetCurrentField();
						AppendBookmarks(paragraph);
						AppendNestedItems(paragraph);
						ReadParagraphContent(reader, paragraph.Items);
						// The cell-level paragraph format is merged only after the content is
						// read, and the named style is applied after that.
						if (cell.ParagraphFormat != null && !cell.ParagraphFormat.IsDefault)
						{
							paragraph.Format.ajdp(cell.ParagraphFormat);
						}
						if (!string.IsNullOrEmpty(paragraph.StyleName))
						{
							((WelriTec.Interface.IStyleHolder)paragraph).ApplyStyle(paragraph.StyleName);
						}
						if (field != null && field.IsFieldRange && fieldRangeStarted)
						{
							field.IsFieldRange = false;
						}
						break;
					}
					case 3:
					{
						WelriTec.Documents.IStructureDocument structureDocument = cell.atm();
						ReadTagProperties(reader, structureDocument as WelriTec.Documents.StructureDocumentTag);
						break;
					}
					case 4:
					{
						// A nested table must not inherit the outer list level. For example, a
						// level of 2 is pushed and set to -1 while the inner table is read, then
						// popped back to 2.
						if (ListLevel >= 0)
						{
							GetIntStack().Push(ListLevel);
							ListLevel = -1;
						}
						table = cell.AddTable();
						if (GetCurrentField() != null && !GetCurrentField().IsFieldRange)
						{
							GetCurrentField().IsFieldRange = true;
							fieldRangeStarted = true;
							AddToRange(table);
						}
						WelriTec.Fields.Field field = GetCurrentField();
						ReadTable(reader, table);
						if (field != null && field.IsFieldRange && fieldRangeStarted)
						{
							field.IsFieldRange = false;
						}
						if (GetIntStack().Count > 0)
						{
							ListLevel = GetIntStack().Pop();
						}
						// A nested table that ended up with no rows is removed again, so empty
						// tables are not left in the cell.
						if (table.Rows.Count <= 0 && cell.Items.Contains(table))
						{
							cell.Items.Remove(table);
						}
						break;
					}
					case 5:
						ReadBookmarkStart(reader, null);
						break;
					case 6:
						ReadBookmarkTarget(reader, cell);
						break;
					}
				}
			}
			reader.Read();
			SkipToElement(reader);
		}
	}

	/// <summary>
	/// Same validation pattern as ReadCellContent. Each child of the properties element is either
	/// mapped to a cell-format setting or, when its name is unknown, copied raw into XmlProps2010.
	/// </summary>
	private void ReadCellProperties(System.Xml.XmlReader reader, WelriTec.TableCell cell)
	{
		int num = 13;
		if (reader.LocalName != WelriTec.BookmarkStart.b("", num))
		{
			throw new System.Xml.XmlException(WelriTec.BookmarkStart.b("", num));
		}
		if (reader.IsEmptyElement)
		{
			return;
		}
		if (cell == null)
		{
			throw new System.ArgumentException(WelriTec.BookmarkStart.b("", num));
		}
		reader.Read();
		SkipToElement(reader);
		// The target format is chosen once per call. The revision case below relies on this when
		// it recurses with IsInHyperlink already set.
		WelriTec.Formatting.CellFormat cellFormat = IsInHyperlink ? (cell.CellFormat.FormatRevision.Attributes() as WelriTec.Formatting.CellFormat) : cell.CellFormat;
		while (reader.LocalName != WelriTec.BookmarkStart.b("", num))
		{
			// Cases that copy the node through CopyNodeToStream set this flag, so the loop does
			// not call Read a second time.
			bool nodeConsumed = false;
			if (reader.NodeType == System.Xml.XmlNodeType.Element)
			{
				string localName = reader.LocalName;
				// A null name keeps -1 and falls to the default branch, which preserves the node
				// as raw XML.
				int value = -1;
				if (localName != null)
				{
					if (LookupTables.ahqp == null)
					{
						LookupTables.ahqp = new System.Collections.Generic.Dictionary<string, int>(14)
						{
							{
								WelriTec.BookmarkStart.b("", num),
								0
							},
							{
								WelriTec.BookmarkStart.b("", num),
								1
							},
							{
								WelriTec.BookmarkStart.b("", num),
								2
							},
							{
								WelriTec.BookmarkStart.b("", num),
								3
							},
							{
								WelriTec.BookmarkStart.b("", num),
								4
							},
							{
								WelriTec.BookmarkStart.b("", num),
								5
							},
							{
								WelriTec.BookmarkStart.b("", num),
								6
							},
							{
								WelriTec.BookmarkStart.b("", num),
								7
							},
							{
								WelriTec.BookmarkStart.b("", num),
								8
							},
							{
								WelriTec.BookmarkStart.b("", num),
								9
							},
							{
								WelriTec.BookmarkStart.b("", num),
								10
							},
							{
								WelriTec.BookmarkStart.b("", num),
								11
							},
							{
								WelriTec.BookmarkStart.b("", num),
								12
							},
							{
								WelriTec.BookmarkStart.b("", num),
								13
							}
						};
					}
					if (!LookupTables.ahqp.TryGetValue(localName, out value))
					{
						value = -1;
					}
				}
				switch (value)
				{
				case 0:
					// The mere presence of these three elements sets their flags; no attribute is
					// read.
					cellFormat.TextWrap = false;
					break;
				case 1:
					cellFormat.FitText = true;
					break;
				case 2:
					cellFormat.HideMark = true;
					break;
				case 3:
					ReadCellWidth(reader, cell);
					break;
				case 4:
					ReadTextDirection(reader, cellFormat);
					break;
				case 5:
					cellFormat.VerticalAlignment = ReadVerticalAlignment(reader);
					break;
				case 6:
					ReadVerticalMerge(reader, cellFormat);
					break;
				case 7:
					ReadHorizontalMerge(reader, cellFormat);
					break;
				case 8:
					// Explicit padding on the cell disables inheritance of the table's paddings
					// before those paddings are read.
					cellFormat.SamePaddingsAsTable = false;
					ReadPaddingsElement(reader, cell);
					break;
				case 9:
					ReadBorders(reader, cell);
					break;
				case 10:
					ReadCellShading(reader, cell);
					break;
				case 11:
				{
					// short.Parse throws if the attribute is missing or not a number. For example,
					// a value of 3 on a cell whose GridSpan is still 1 sets the span to 3 and, for
					// auto-resized cells, advances ListLevel by 2.
					short gridSpan = short.Parse(reader.GetAttribute(WelriTec.BookmarkStart.b("", num), attributeNames[WelriTec.BookmarkStart.b("", num)]));
					if (cellFormat.GridSpan == 1)
					{
						cellFormat.GridSpan = gridSpan;
						reader.MoveToContent();
						if (cellFormat.IsAutoResized)
						{
							SetSpanCellWidth(cell, ListLevel, gridSpan);
							ListLevel += gridSpan - 1;
						}
						// The node is also kept raw. When GridSpan was already not 1, nothing is
						// consumed and the loop advances normally.
						cellFormat.XmlProps2010.Add(CopyNodeToStream(reader));
						nodeConsumed = true;
					}
					break;
				}
				case 12:
				{
					// The revision gets a new CellFormat attached to the same owner, built from
					// the revisor name and date attributes. The recursive call then expects the
					// next child element to carry this method's own element name. Because the flag
					// is set, that call writes into the revision's format. The flag is cleared
					// once it returns.
					IsInHyperlink = true;
					cellFormat.IsChangedFormat = true;
					string revisorName = reader.GetAttribute(WelriTec.BookmarkStart.b("", num), attributeNames[WelriTec.BookmarkStart.b("", num)]);
					System.DateTime revisionDate = ValueConverter2.ParseDateUniversal(reader.GetAttribute(WelriTec.BookmarkStart.b("", num), attributeNames[WelriTec.BookmarkStart.b("", num)]));
					WelriTec.Formatting.CellFormat ownerCellFormat = new WelriTec.Formatting.CellFormat();
					ownerCellFormat.aok(cellFormat.OwnerBase);
					cellFormat.FormatRevision = new FormatRevision2(ownerCellFormat, revisorName, revisionDate);
					reader.Read();
					SkipToElement(reader);
					ReadCellProperties(reader, cell);
					IsInHyperlink = false;
					break;
				}
				// Recognized but deliberately ignored.
				case 13:
					break;
				default:
					cellFormat.XmlProps2010.Add(CopyNodeToStream(reader));
					nodeConsumed = true;
					break;
				}
			}
			if (!nodeConsumed)
			{
				reader.Read();
			}
			SkipToElement(reader);
		}
	}

	private void ReadCellShading(System.Xml.XmlReader reader, WelriTec.TableCell cell)
	{
		int num = 14;
		// Writes to the revision's attributes format or to the cell's own format, following the
		// same flag rule as the other cell readers.
		WelriTec.Formatting.CellFormat cellFormat = IsInHyperlink ? (cell.CellFormat.FormatRevision.Attributes() as WelriTec.Formatting.CellFormat) : cell.CellFormat;
		string textureStyle = reader.GetAttribute(WelriTec.BookmarkStart.b("", num), attributeNames[WelriTec.BookmarkStart.b("", num)]);
		cellFormat.TextureStyle = ParseTextureStyle(textureStyle);
		string backColor = reader.GetAttribute(WelriTec.BookmarkStart.b("", num), attributeNames[WelriTec.BookmarkStart.b("", num)]);
		// One specific attribute value means no colour and maps to Color.Empty; any other value is
		// handed to ParseColor.
		if (backColor == WelriTec.BookmarkStart.b("", num))
		{
			cellFormat.BackColor = System.Drawing.Color.Empty;
		}
		else
		{
			cellFormat.BackColor = ParseColor(backColor);
		}
		string s = reader.GetAttribute(WelriTec.BookmarkStart.b("", num), attributeNames[WelriTec.BookmarkStart.b("", num)]);
		System.Drawing.Color foreColor;
		// The foreground colour follows the same rule as the background colour.
		if (s == WelriTec.BookmarkStart.b("", num))
		{
			foreColor = System.Drawing.Color.Empty;
		}
		else
		{
			foreColor = ParseColor(s);
		}
		cellFormat.ForeColor = foreColor;
	}

	/// <summary>
	/// Exactly one attribute value yields Start. Any other value, including a missing attribute
	/// (null), yields Continue.
	/// </summary>
	private void ReadVerticalMerge(System.Xml.XmlReader reader, WelriTec.Formatting.CellFormat cellFormat)
	{
		string text = default(string);
		int num = 5;
		text = reader.GetAttribute(WelriTec.BookmarkStart.b("", num), attributeNames[WelriTec.BookmarkStart.b("", num)]);
		if (text == WelriTec.BookmarkStart.b("", num))
		{
			cellFormat.VerticalMerge = WelriTec.Documents.CellMerge.Start;
			return;
		}
		cellFormat.VerticalMerge = WelriTec.Documents.CellMerge.Continue;
	}

	/// <summary>
	/// Mirrors ReadVerticalMerge: one value gives Start, and everything else, including null, gives
	/// Continue.
	/// </summary>
	private void ReadHorizontalMerge(System.Xml.XmlReader reader, WelriTec.Formatting.CellFormat cellFormat)
	{
		string text = default(string);
		int num = 7;
		text = reader.GetAttribute(WelriTec.BookmarkStart.b("", num), attributeNames[WelriTec.BookmarkStart.b("", num)]);
		if (text == WelriTec.BookmarkStart.b("", num))
		{
			cellFormat.HorizontalMerge = WelriTec.Documents.CellMerge.Start;
			return;
		}
		cellFormat.HorizontalMerge = WelriTec.Documents.CellMerge.Continue;
	}

	private WelriTec.Documents.VerticalAlignment ReadVerticalAlignment(System.Xml.XmlReader reader)
	{
		int num = 8;
		// A missing or unmatched value leaves the result at Top; only the three compared strings
		// change it.
		WelriTec.Documents.VerticalAlignment verticalAlignment = WelriTec.Documents.VerticalAlignment.Top;
		string text = reader.GetAttribute(WelriTec.BookmarkStart.b("", num), attributeNames[WelriTec.BookmarkStart.b("", num)]);
		if (text != null)
		{
			if (text == WelriTec.BookmarkStart.b("", num))
			{
				verticalAlignment = WelriTec.Documents.VerticalAlignment.Top;
			}
			else if (text == WelriTec.BookmarkStart.b("", num))
			{
				verticalAlignment = WelriTec.Documents.VerticalAlignment.Bottom;
			}
			else if (text == WelriTec.BookmarkStart.b("", num))
			{
				verticalAlignment = WelriTec.Documents.VerticalAlignment.Middle;
			}
		}
		return verticalAlignment;
	}

	private void ReadTextDirection(System.Xml.XmlReader reader, WelriTec.Formatting.CellFormat cellFormat)
	{
		int num = 18;
		string text = reader.GetAttribute(WelriTec.BookmarkStart.b("", num), attributeNames[WelriTec.BookmarkStart.b("", num)]);
		// A missing or empty attribute leaves the current text direction unchanged.
		if (string.IsNullOrEmpty(text))
		{
			return;
		}
		if (LookupTables.ahqq == null)
		{
			LookupTables.ahqq = new System.Collections.Generic.Dictionary<string, int>(6)
			{
				{
					WelriTec.BookmarkStart.b("", num),
					0
				},
				{
					WelriTec.BookmarkStart.b("", num),
					1
				},
				{
					WelriTec.BookmarkStart.b("", num),
					2
				},
				{
					WelriTec.BookmarkStart.b("", num),
					3
				},
				{
					WelriTec.BookmarkStart.b("", num),
					4
				},
				{
					WelriTec.BookmarkStart.b("", num),
					5
				}
			};
		}
		int value;
		// The table holds six names but the switch handles only 0 through 4. Both index 5 and any
		// unknown value fall through to TopToBottom.
		if (LookupTables.ahqq.TryGetValue(text, out value))
		{
			switch (value)
			{
			case 0:
				cellFormat.TextDirection = WelriTec.Documents.TextDirection.LeftToRight;
				return;
			case 1:
				cellFormat.TextDirection = WelriTec.Documents.TextDirection.LeftToRightRotated;
				return;
			case 2:
				cellFormat.TextDirection = WelriTec.Documents.TextDirection.RightToLeft;
				return;
			case 3:
				cellFormat.TextDirection = WelriTec.Documents.TextDirection.RightToLeftRotated;
				return;
			case 4:
				cellFormat.TextDirection = WelriTec.Documents.TextDirection.TopToBottomRotated;
				return;
			}
		}
		cellFormat.TextDirection = WelriTec.Documents.TextDirection.TopToBottom;
	}
}

internal partial class WorksheetXmlReader
{
	/// <summary>
	/// Parses one drawing anchor element from the reader's current position. Each child element is
	/// dispatched by its index in a name table. The loop gathers from/to bounds, two sizes and at
	/// most one current shape; a later shape element replaces an earlier one. After the end element
	/// it applies anchors, optionally turns the position size into a cell anchor, applies placement
	/// flags and attaches any leftover captured XML. sheet and relationIds must be non-null.
	/// </summary>
	private void ReadDrawingShapes(System.Xml.XmlReader reader, MellaRio.Core.Spreadsheet.XlsWorksheetBase sheet, string parentPath, System.Collections.Generic.List<string> relationIds, System.Collections.Generic.Dictionary<string, object> items)
	{
		int stringKey = 9;
		if (reader == null)
		{
			throw new System.ArgumentNullException(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", stringKey));
		}
		if (sheet == null)
		{
			throw new System.ArgumentNullException(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", stringKey));
		}
		if (relationIds == null)
		{
			throw new System.ArgumentNullException(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", stringKey));
		}

		// This is taken from the start element before the reader moves on, and later passed to
		// ApplyAnchors.
		bool isAnchorElement = reader.LocalName == MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", stringKey);
		string placement = null;
		// The attribute is null when absent. It is kept until the end and handed to
		// ApplyPlacementFlags.
		if (reader.MoveToAttribute(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", stringKey)))
		{
			placement = reader.Value;
		}
		// Moves into the children; the loop then runs until it meets the anchor's matching end
		// element.
		reader.Read();

		System.Drawing.Rectangle fromBounds = default(System.Drawing.Rectangle);
		System.Drawing.Rectangle toBounds = default(System.Drawing.Rectangle);
		MellaRio.Core.Spreadsheet.Shapes.XlsShape shape = null;
		System.IO.MemoryStream xmlData = null;
		// Both sizes start at -1,-1, so the position test after the loop fails unless a child
		// element assigned a real size.
		System.Drawing.Size extent = new System.Drawing.Size(-1, -1);
		System.Drawing.Size position = new System.Drawing.Size(-1, -1);

		while (reader.NodeType != System.Xml.XmlNodeType.EndElement)
		{
			// Skip advances past text, whitespace and other non-element nodes, so the loop always
			// makes progress on them.
			if (reader.NodeType != System.Xml.XmlNodeType.Element)
			{
				reader.Skip();
				continue;
			}

			string elementName = reader.LocalName;
			int elementIndex = -1;
			if (elementName != null)
			{
				// The name-to-index table is built once into a shared static field and reused by
				// every later call. Unknown names, and index 10, which has no case, fall into the
				// default branch.
				if (LookupTables.LookupTable199 == null)
				{
					System.Collections.Generic.Dictionary<string, int> elementIndexes = new System.Collections.Generic.Dictionary<string, int>(11);
					elementIndexes.Add(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", stringKey), 0);
					elementIndexes.Add(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", stringKey), 1);
					elementIndexes.Add(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", stringKey), 2);
					elementIndexes.Add(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", stringKey), 3);
					elementIndexes.Add(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", stringKey), 4);
					elementIndexes.Add(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", stringKey), 5);
					elementIndexes.Add(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", stringKey), 6);
					elementIndexes.Add(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", stringKey), 7);
					elementIndexes.Add(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", stringKey), 8);
					elementIndexes.Add(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", stringKey), 9);
					elementIndexes.Add(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", stringKey), 10);
					LookupTables.LookupTable199 = elementIndexes;
				}
				if (!LookupTables.LookupTable199.TryGetValue(elementName, out elementIndex))
				{
					elementIndex = -1;
				}
			}

			switch (elementIndex)
			{
			case 0:
				fromBounds = ReadBounds(reader);
				break;
			case 1:
				position = ReadExtentSize(reader);
				break;
			case 2:
				toBounds = ReadBounds(reader);
				break;
			case 3:
				extent = ReadOffsetSize(reader);
				break;
			case 4:
				shape = ReadShape(reader, sheet, parentPath, relationIds, items);
				break;
			// The element is discarded; Skip leaves the reader on its next sibling.
			case 5:
				reader.Skip();
				break;
			case 6:
				// This overload also fills xmlData by reference with the captured XML of the shape
				// element.
				shape = ReadShape(reader, sheet, parentPath, relationIds, ref xmlData);
				// alternateContentEnabled is instance state that the end of this method resets to
				// false. It therefore only marks shapes read within the current anchor.
				if (alternateContentEnabled)
				{
					shape.EnableAlternateContent = alternateContentEnabled;
				}
				break;
			case 7:
				// Captured type streams accumulate on the shape in document order. If no shape
				// exists yet, a placeholder XlsShape is created and registered in
				// sheet.InnerShapes first.
				System.IO.Stream typeStream = CaptureNodeToStream(reader);
				if (shape == null)
				{
					shape = new MellaRio.Core.Spreadsheet.Shapes.XlsShape(sheet.AppImplementation, sheet.InnerShapes);
					sheet.InnerShapes.AddShape(shape);
				}
				if (shape.typeStreams == null)
				{
					shape.typeStreams = new System.Collections.Generic.List<System.IO.Stream>();
				}
				shape.typeStreams.Add(typeStream);
				break;
			case 8:
				// The captured XML stays in xmlData and is stored on the shape's XmlDataStream at
				// the end of the method.
				xmlData = CaptureNodeToStream(reader);
				if (shape == null)
				{
					shape = new MellaRio.Core.Spreadsheet.Shapes.XlsShape(sheet.AppImplementation, sheet.InnerShapes);
					sheet.InnerShapes.AddShape(shape);
				}
				break;
			case 9:
				xmlData = CaptureNodeToStream(reader);
				// When a chart is built, xmlData is cleared so the raw XML is not attached.
				// Otherwise a registered placeholder shape keeps the XML instead.
				shape = ReadChartShape(xmlData, sheet, parentPath);
				if (shape != null)
				{
					xmlData = null;
				}
				else
				{
					shape = new MellaRio.Core.Spreadsheet.Shapes.XlsShape(sheet.AppImplementation, sheet.InnerShapes);
					sheet.InnerShapes.AddShape(shape);
				}
				break;
			default:
				// Same pattern as the chart case: if ReadShape returns a shape, the captured XML
				// is dropped; if it returns null, a placeholder is created that keeps the XML.
				xmlData = CaptureNodeToStream(reader);
				shape = ReadShape(xmlData, sheet, parentPath, relationIds, items);
				if (shape != null)
				{
					xmlData = null;
				}
				else
				{
					shape = new MellaRio.Core.Spreadsheet.Shapes.XlsShape(sheet.AppImplementation, sheet.InnerShapes);
					sheet.InnerShapes.AddShape(shape);
				}
				break;
			}
		}

		// Consumes the anchor's end element so the caller resumes after it.
		reader.Read();
		if (shape != null)
		{
			ApplyAnchors(shape, fromBounds, toBounds, extent, isAnchorElement);
		}

		// Conversion runs only when position was set, with Height above 0 or Width above 10. The
		// -1 defaults never pass.
		if (position.Height > 0 || position.Width > 10)
		{
			// Pictures take the sizes directly as pixel-style Left/Top/Width/Height with no cell
			// conversion.
			if (shape is MellaRio.ExcelPicture)
			{
				shape.Left = position.Width;
				shape.Top = position.Height;
				shape.Width = extent.Width;
				shape.Height = extent.Height;
			}
			else
			{
				// Here sheet must be a MellaRio.Worksheet, or the cast throws
				// InvalidCastException.
				MellaRio.Worksheet worksheet = (MellaRio.Worksheet)sheet;
				int column = 0;
				int row = 0;
				// Walks columns from 0, summing ColumnWidth until the sum reaches Width / 8.5521.
				// Example: Width 855.21 gives a target of 100; with column widths 40, 40, 40 the
				// walk stops at column 3 with a sum of 120. Past the last column, the remaining
				// distance divided by 8.38 is added as whole columns. Example: a single 40-wide
				// column gives 1 + (int)(60 / 8.38) = 8.
				double targetLeft = position.Width / 8.5521;
				double accumulated = 0d;
				while (accumulated < targetLeft)
				{
					if (column >= worksheet.Columns.Length)
					{
						column += (int)((targetLeft - accumulated) / 8.38);
						break;
					}
					accumulated += worksheet.Columns[column].ColumnWidth;
					column++;
				}

				// This is the overshoot past the target, e.g. 120 - 100 = 20. On the past-the-end
				// path the sum stays below the target, so it is negative, e.g. 40 - 100 = -60.
				double leftRemainder = accumulated - targetLeft;
				accumulated = 0d;
				// The row walk mirrors the column walk, using RowHeight, the divisor 1.3415 and
				// 13.5 for rows beyond Rows.Length.
				double targetTop = position.Height / 1.3415;
				while (accumulated < targetTop)
				{
					if (row >= worksheet.Rows.Length)
					{
						row += (int)((targetTop - accumulated) / 13.5);
						break;
					}
					accumulated += worksheet.Rows[row].RowHeight;
					row++;
				}

				double topRemainder = accumulated - targetTop;
				ClientAnchor2 anchor = shape.ClientAnchor;
				// Stores one less than the count walked, clamped at 0. Example: column 3 gives 2,
				// and column 0 stays 0.
				if (column <= 0)
				{
					anchor.SetRightColumn(column);
				}
				else
				{
					anchor.SetRightColumn(column - 1);
				}
				if (row <= 0)
				{
					anchor.SetLeftColumn(row);
				}
				else
				{
					anchor.SetLeftColumn(row - 1);
				}

				// The extent walks continue from the column and row reached by the position walks,
				// not from 0. Their final counts therefore mark the far corner. A negative extent
				// skips the loop and leaves the count unchanged.
				accumulated = 0d;
				double targetWidth = extent.Width / 8.5521;
				while (accumulated < targetWidth)
				{
					if (column >= worksheet.Columns.Length)
					{
						column += (int)((targetWidth - accumulated) / 8.38);
						break;
					}
					accumulated += worksheet.Columns[column].ColumnWidth;
					column++;
				}

				accumulated = 0d;
				double targetHeight = extent.Height / 1.3415;
				while (accumulated < targetHeight)
				{
					if (row >= worksheet.Rows.Length)
					{
						row += (int)((targetHeight - accumulated) / 13.5);
						break;
					}
					accumulated += worksheet.Rows[row].RowHeight;
					row++;
				}

				// The remainders are scaled and truncated. Example: 20 * 141.8 gives 2836.
				anchor.SetRightOffset((int)(leftRemainder * 141.8));
				anchor.SetLeftOffset((int)(topRemainder * 18.5));
				anchor.SetBottomRow(column - 1);
				anchor.SetTopRow(row - 1);
			}
		}

		// placement may be null when the anchor element had no such attribute.
		ApplyPlacementFlags(shape, placement);
		// This is null when ReadShape or ReadChartShape consumed the XML; otherwise it holds the
		// last captured element.
		shape.XmlDataStream = xmlData;
		alternateContentEnabled = false;
	}

	/// <summary>
	/// Captures the current element into xmlData and reparses that buffer twice. The first pass
	/// finds whether a text box flag is set, plus an id and name. The second pass is a fresh reader
	/// given to TextBoxXmlParser. reader must be an XmlTextReader for the whitespace switches.
	/// Whitespace is set to All during capture so the buffer keeps it, then restored to
	/// Significant.
	/// </summary>
	private MellaRio.Core.Spreadsheet.Shapes.XlsShape ReadShape(System.Xml.XmlReader reader, MellaRio.Core.Spreadsheet.XlsWorksheetBase sheet, string parentPath, System.Collections.Generic.List<string> relationIds, ref System.IO.MemoryStream xmlData)
	{
		int stringKey = 12;
		(reader as System.Xml.XmlTextReader).WhitespaceHandling = System.Xml.WhitespaceHandling.All;
		xmlData = CaptureNodeToStream(reader);
		(reader as System.Xml.XmlTextReader).WhitespaceHandling = System.Xml.WhitespaceHandling.Significant;
		// The buffer was just written, so it is rewound before a reader is built over it.
		xmlData.Position = 0L;
		reader = MellaRio.Core.Spreadsheet.UtilityMethods.CreateReader(xmlData);

		MellaRio.ExcelShapeType shapeType = MellaRio.ExcelShapeType.Unknown;
		MellaRio.Core.Spreadsheet.Shapes.XlsShape shape = null;
		System.Nullable<int> shapeId = null;
		WorksheetPartWriter partWriter = sheet.DataHolder;
		MellaRio.Core.Spreadsheet.XmlSerialization.RelationsCollection relations = partWriter.GetShapeRelations();
		WorkbookDataHolder context = partWriter.GetContext();
		string formulaLink = null;
		if (reader.MoveToAttribute(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", stringKey)))
		{
			formulaLink = reader.Value;
		}

		string shapeName = null;
		// Scans until the end of input or the first element with the first checked name. That
		// element ends the scan whether or not its attribute is true. XmlConvert.ToBoolean throws
		// FormatException on values other than true/false/1/0.
		while (reader.NodeType != System.Xml.XmlNodeType.None)
		{
			reader.Read();
			if (reader.NodeType != System.Xml.XmlNodeType.Element)
			{
				continue;
			}
			if (reader.LocalName == MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", stringKey))
			{
				if (reader.MoveToAttribute(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", stringKey)) && System.Xml.XmlConvert.ToBoolean(reader.Value))
				{
					shapeType = MellaRio.ExcelShapeType.TextBox;
				}
				break;
			}
			// The id and name are taken only while alternateContentEnabled is set. A non-numeric
			// id leaves shapeId null, and later matching elements overwrite earlier values.
			if (alternateContentEnabled
				&& reader.LocalName == MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", stringKey)
				&& reader.MoveToAttribute(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", stringKey)))
			{
				int parsedId;
				if (int.TryParse(reader.Value, out parsedId))
				{
					shapeId = parsedId;
				}
				if (reader.MoveToAttribute(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", stringKey)))
				{
					shapeName = reader.Value;
				}
			}
		}

		// A second reader starts again from the beginning of the buffer, so the text box parser
		// sees the whole element.
		xmlData.Position = 0L;
		reader = MellaRio.Core.Spreadsheet.UtilityMethods.CreateReader(xmlData);

		// With no text box flag, a placeholder shape receives the found id and name and is
		// registered with the sheet.
		if (shapeType == MellaRio.ExcelShapeType.Unknown)
		{
			shape = new MellaRio.Core.Spreadsheet.Shapes.XlsShape(sheet.AppImplementation, sheet.InnerShapes);
			if (shapeId.HasValue)
			{
				shape.ShapeId = shapeId.Value;
			}
			if (shapeName != null)
			{
				shape.Name = shapeName;
			}
			sheet.InnerShapes.AddShape(shape);
			return shape;
		}

		if (shapeType != MellaRio.ExcelShapeType.TextBox)
		{
			return shape;
		}

		MellaRio.Core.ITextBoxLinkShape textBox = sheet.Shapes.AddTextBox();
		// FormulaLink is set only for a non-empty attribute value, formatted into a fixed pattern.
		if (formulaLink != null && formulaLink.Length > 0)
		{
			textBox.FormulaLink = string.Format(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", stringKey), formulaLink);
		}
		shape = (MellaRio.Core.Spreadsheet.Shapes.XlsShape)textBox;
		TextBoxXmlParser.ReadTextBoxShape(textBox, reader, relations, parentPath, relationIds, context, this);
		if (shapeId.HasValue)
		{
			shape.ShapeId = shapeId.Value;
		}
		return shape;
	}

	/// <summary>
	/// Rebuilds a reader over the captured XML and scans for a name/id element until a target
	/// element appears. When the target is found, it adds a chart to the worksheet's chart
	/// collection and reads its relations. It returns null when the target is absent, and the
	/// caller then creates a placeholder.
	/// </summary>
	private MellaRio.Core.Spreadsheet.Shapes.XlsShape ReadChartShape(System.IO.MemoryStream stream, MellaRio.Core.Spreadsheet.XlsWorksheetBase sheet, string parentPath)
	{
		int stringKey = 3;
		if (stream == null)
		{
			throw new System.ArgumentNullException(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", stringKey));
		}
		if (sheet == null)
		{
			throw new System.ArgumentNullException(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", stringKey));
		}

		stream.Position = 0L;
		System.Xml.XmlReader reader = MellaRio.Core.Spreadsheet.UtilityMethods.CreateReader(stream);
		reader.Read();
		string shapeName = null;
		// This starts from a fixed default. int.Parse at the end throws FormatException if the
		// final value is not an integer.
		string shapeId = MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", stringKey);

		while (reader.LocalName != MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", stringKey)
			&& reader.NodeType != System.Xml.XmlNodeType.None)
		{
			if (reader.LocalName == MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", stringKey)
				&& reader.MoveToAttribute(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", stringKey)))
			{
				shapeName = reader.Value;
				if (reader.MoveToAttribute(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", stringKey)))
				{
					shapeId = reader.Value;
				}
			}
			reader.Read();
		}

		MellaRio.Core.Spreadsheet.Shapes.XlsChartShape chartShape = null;
		if (reader.LocalName == MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", stringKey))
		{
			// sheet must be a MellaRio.Worksheet whose Charts is an XlsWorksheetChartsCollection,
			// or the casts fail.
			chartShape = (MellaRio.Core.Spreadsheet.Shapes.XlsChartShape)(((MellaRio.Worksheet)sheet).Charts as MellaRio.Core.Spreadsheet.Collections.XlsWorksheetChartsCollection).Add();
			MellaRio.Core.Spreadsheet.Charts.XlsChart chart = chartShape.ChartObject;
			WorksheetPartWriter partWriter = sheet.DataHolder;
			WorkbookDataHolder context = partWriter.GetContext();
			MellaRio.Core.Spreadsheet.XmlSerialization.RelationsCollection relations = partWriter.GetShapeRelations();
			// DataHolder is set only while ReadChartRelations runs and is cleared right after.
			chart.DataHolder = partWriter;
			ReadChartRelations(reader, chart, relations, context, parentPath);
			chart.DataHolder = null;
			if (shapeName != null)
			{
				chartShape.Name = shapeName;
			}
		}

		if (chartShape != null)
		{
			chartShape.ShapeId = int.Parse(shapeId);
		}
		return chartShape;
	}
}

/*
 * Reads four kinds of chart child elements (series, category, title and data label) into
 * ChartOptions objects. Each reader creates an options object from relationships.pug() and hands
 * it to kro before parsing. It then walks the element's children up to the closing tag,
 * dispatching on LocalName and skipping anything unmatched. Text children are joined in a
 * StringBuilder, and nested formatting blocks are read into a CellFormat3 and applied through
 * puh().VisitMatching. After ReadEndElement the final FunctionId is settled, text is stored in
 * cellTexts by the series, title and data label readers, and all four pass the final kind to ptz.
 */
using System.Text;
using System.Xml;

using MellaRio.Core.Spreadsheet.Collections;

internal partial class WorksheetXmlReader2
{
	#region Methods
	/// <summary>
	/// Reads a series element. The kind starts as Series and, once all children are read, becomes
	/// UnusedSeries unless some record in puh() has these options as its current record and is not
	/// a merge target.
	/// </summary>
	private void ReadSeriesElement(XmlTextReader reader)
	{
		ChartOptions options = new ChartOptions(this.relationships.pug());
		this.relationships.pug().kro(options);
		options.Kind(FunctionId.Series);
		StringBuilder text = new StringBuilder(20);
		// Read moves past the start tag. The loop ends at the first EndElement, so every branch
		// must advance the reader past the current child, or the loop never ends.
		reader.Read();
		while (reader.NodeType != XmlNodeType.EndElement)
		{
			// MoveToContent steps over whitespace and comments; any other non-element node is
			// skipped so only elements reach the name checks.
			reader.MoveToContent();
			if (reader.NodeType != XmlNodeType.Element)
			{
				reader.Skip();
				continue;
			}
			if (reader.LocalName == RecordTableEnumerator.b("", 1))
			{
				string scale = this.ReadStringValue(reader);
				// A missing value leaves the scale as the constructor set it.
				if (scale != null)
				{
					options.ScalePercent(EnumTextConverter2.ParseInt(scale));
				}
			}
			else if (reader.LocalName == RecordTableEnumerator.b("", 1))
			{
				string printable = this.ReadStringValue(reader);
				if (printable != null)
				{
					// Any value other than the compared one sets Printable true; a null value
					// leaves the flag untouched.
					options.Printable(printable != RecordTableEnumerator.b("", 1));
				}
			}
			else if (reader.LocalName == RecordTableEnumerator.b("", 1))
			{
				this.ReadSheet(reader, options);
			}
			else if (reader.LocalName == RecordTableEnumerator.b("", 1))
			{
				string sizeWithWindow = this.ReadStringValue(reader);
				// This value is not checked for null before the comparison.
				options.SizeWithWindow(sizeWithWindow != RecordTableEnumerator.b("", 1));
			}
			else if (reader.LocalName == RecordTableEnumerator.b("", 1))
			{
				string direction = this.ReadStringValue(reader);
				// Only a matching value switches to Vertical; any other value leaves the line
				// format unchanged.
				if (direction == RecordTableEnumerator.b("", 1))
				{
					options.LineFormat(GradientDirection.Vertical);
				}
			}
			else if (reader.LocalName == RecordTableEnumerator.b("", 1))
			{
				string value = this.ReadStringValue(reader);
				if (value != null)
				{
					// The separator goes only between entries. With values A and B the result is
					// A, separator, B; a single value gets no separator.
					if (text.Length > 0)
					{
						text.Append(RecordTableEnumerator.b("", 1));
					}
					text.Append(value);
				}
			}
			else if (reader.LocalName == RecordTableEnumerator.b("", 1) && !reader.IsEmptyElement)
			{
				// The IsEmptyElement test sends empty elements to Skip, so a CellFormat3 is built
				// only when there is content to read. The same relationships object fills both
				// constructor arguments.
				CellFormat3 format = new CellFormat3(this.relationships, this.relationships);
				this.ReadSheetPropertiesDetail(reader, format, null);
				this.relationships.puh().VisitMatching(options, format);
			}
			else
			{
				reader.Skip();
			}
		}
		reader.ReadEndElement();
		bool unused = true;
		RecordList5 records = this.relationships.puh();
		// The scan stops at the first record that points at these options and is not a merge
		// target; with no records, the series stays unused.
		for (int index = 0; index < records.Count; index++)
		{
			CellEntry entry = records.aicp(index);
			if (entry.CurrentRecord() == options && !entry.IsMergeTarget)
			{
				unused = false;
				break;
			}
		}
		if (unused)
		{
			options.Kind(FunctionId.UnusedSeries);
		}
		else
		{
			options.Kind(FunctionId.Series);
		}
		// The text is stored even when empty, keyed by the options object.
		this.cellTexts.Add(options, text.ToString());
		// ptz receives the kind after reclassification, not the initial Series.
		this.relationships.ptz(options.Kind());
	}

	/// <summary>
	/// Reads a category element. After the children, the kind becomes IndentedCategory if any
	/// record in puh() has IndentLevel above zero, else FlatCategory. The scan looks at every
	/// record, whichever options it refers to, and the collected text is not added to cellTexts.
	/// </summary>
	private void ReadCategoryElement(XmlTextReader reader)
	{
		ChartOptions options = new ChartOptions(this.relationships.pug());
		this.relationships.pug().kro(options);
		options.Kind(FunctionId.Category);
		StringBuilder text = new StringBuilder(20);
		reader.Read();
		while (reader.NodeType != XmlNodeType.EndElement)
		{
			reader.MoveToContent();
			if (reader.NodeType != XmlNodeType.Element)
			{
				reader.Skip();
				continue;
			}
			if (reader.LocalName == RecordTableEnumerator.b("", 7))
			{
				string printable = this.ReadStringValue(reader);
				if (printable != null)
				{
					options.Printable(printable != RecordTableEnumerator.b("", 7));
				}
			}
			else if (reader.LocalName == RecordTableEnumerator.b("", 7))
			{
				this.ReadSheet(reader, options);
			}
			else if (reader.LocalName == RecordTableEnumerator.b("", 7))
			{
				string rotation = this.ReadStringValue(reader);
				if (rotation != null)
				{
					options.Rotation(EnumTextConverter2.ParseInt(rotation));
				}
			}
			else if (reader.LocalName == RecordTableEnumerator.b("", 7))
			{
				string depth = this.ReadStringValue(reader);
				if (depth != null)
				{
					options.DepthPercent(EnumTextConverter2.ParseInt(depth));
				}
			}
			else if (reader.LocalName == RecordTableEnumerator.b("", 7))
			{
				string value = this.ReadStringValue(reader);
				if (value != null)
				{
					if (text.Length > 0)
					{
						text.Append(RecordTableEnumerator.b("", 7));
					}
					text.Append(value);
				}
			}
			else if (reader.LocalName == RecordTableEnumerator.b("", 7) && !reader.IsEmptyElement)
			{
				CellFormat3 format = new CellFormat3(this.relationships, this.relationships);
				this.ReadSheetPropertiesDetail(reader, format, null);
				this.relationships.puh().VisitMatching(options, format);
			}
			else
			{
				reader.Skip();
			}
		}
		reader.ReadEndElement();
		bool indented = false;
		RecordList5 records = this.relationships.puh();
		for (int index = 0; index < records.Count; index++)
		{
			CellEntry entry = records.aicp(index);
			if (entry.IndentLevel > 0)
			{
				indented = true;
				break;
			}
		}
		if (indented)
		{
			options.Kind(FunctionId.IndentedCategory);
		}
		else
		{
			options.Kind(FunctionId.FlatCategory);
		}
		this.relationships.ptz(options.Kind());
	}

	/// <summary>
	/// Reads a title element. Its kind comes from a token that a matching child may replace; the
	/// initial token is used when no such child appears.
	/// </summary>
	private void ReadTitleElement(XmlTextReader reader)
	{
		ChartOptions options = new ChartOptions(this.relationships.pug());
		this.relationships.pug().kro(options);
		options.Kind(FunctionId.Title);
		string token = RecordTableEnumerator.b("", 4);
		StringBuilder text = new StringBuilder(20);
		reader.Read();
		while (reader.NodeType != XmlNodeType.EndElement)
		{
			reader.MoveToContent();
			if (reader.NodeType != XmlNodeType.Element)
			{
				reader.Skip();
				continue;
			}
			if (reader.LocalName == RecordTableEnumerator.b("", 4))
			{
				// The kind is applied at once and applied again after the loop from the same
				// token.
				token = this.ReadStringValue(reader);
				if (token != null)
				{
					options.Kind(EnumTextConverter2.ParseBasicToken(token));
				}
			}
			else if (reader.LocalName == RecordTableEnumerator.b("", 4))
			{
				string printable = this.ReadStringValue(reader);
				if (printable != null)
				{
					options.Printable(printable != RecordTableEnumerator.b("", 4));
				}
			}
			else if (reader.LocalName == RecordTableEnumerator.b("", 4))
			{
				this.ReadSheet(reader, options);
			}
			else if (reader.LocalName == RecordTableEnumerator.b("", 4))
			{
				string value = this.ReadStringValue(reader);
				if (value != null)
				{
					if (text.Length > 0)
					{
						text.Append(RecordTableEnumerator.b("", 4));
					}
					text.Append(value);
				}
			}
			else if (reader.LocalName == RecordTableEnumerator.b("", 4) && !reader.IsEmptyElement)
			{
				CellFormat3 format = new CellFormat3(this.relationships, this.relationships);
				this.ReadSheetPropertiesDetail(reader, format, null);
				this.relationships.puh().VisitMatching(options, format);
			}
			else
			{
				reader.Skip();
			}
		}
		reader.ReadEndElement();
		// This overrides the Title kind set at the start, so the stored and reported kind depends
		// only on the last token.
		options.Kind(EnumTextConverter2.ParseBasicToken(token));
		this.cellTexts.Add(options, text.ToString());
		this.relationships.ptz(options.Kind());
	}

	/// <summary>
	/// Reads a data label element, where two child branches also set flags before reading nested
	/// content.
	/// </summary>
	private void ReadDataLabelElement(XmlTextReader reader)
	{
		ChartOptions options = new ChartOptions(this.relationships.pug());
		this.relationships.pug().kro(options);
		options.Kind(FunctionId.DataLabel);
		StringBuilder text = new StringBuilder(20);
		reader.Read();
		while (reader.NodeType != XmlNodeType.EndElement)
		{
			reader.MoveToContent();
			if (reader.NodeType != XmlNodeType.Element)
			{
				reader.Skip();
				continue;
			}
			if (reader.LocalName == RecordTableEnumerator.b("", 5))
			{
				this.ReadSheet(reader, options);
			}
			else if (reader.LocalName == RecordTableEnumerator.b("", 5))
			{
				// IsEditable is set before the optional record is read into ErrorBars(), whatever
				// that record contains.
				options.IsEditable(true);
				this.ReadOptionalRecord(reader, options.ErrorBars());
			}
			else if (reader.LocalName == RecordTableEnumerator.b("", 5))
			{
				// Hidden is set before the nested records are read into the same options object.
				options.Hidden(true);
				this.ReadNestedRecords(reader, options);
			}
			else if (reader.LocalName == RecordTableEnumerator.b("", 5))
			{
				string value = this.ReadStringValue(reader);
				if (value != null)
				{
					if (text.Length > 0)
					{
						text.Append(RecordTableEnumerator.b("", 5));
					}
					text.Append(value);
				}
			}
			else if (reader.LocalName == RecordTableEnumerator.b("", 5) && !reader.IsEmptyElement)
			{
				CellFormat3 format = new CellFormat3(this.relationships, this.relationships);
				this.ReadSheetPropertiesDetail(reader, format, null);
				this.relationships.puh().VisitMatching(options, format);
			}
			else
			{
				reader.Skip();
			}
		}
		reader.ReadEndElement();
		// The kind passed to ptz is whatever the options hold after the nested readers ran.
		this.cellTexts.Add(options, text.ToString());
		this.relationships.ptz(options.Kind());
	}
	#endregion
}

/*
 * Writes rule record lists to XML through an XmlTextWriter. WriteRows2 does this once for each
 * worksheet that has entries, and WriteColumns does it once for the context's own record lists.
 * Each opens two nested elements, resets the shared columnIndex from CountItems and hands every
 * list with entries to WriteNode. WriteCellValue writes one element per rule, with attributes
 * chosen by its TokenKind and then child content, and sends legends to WriteCellFormula, whose
 * stops go through WriteHyperlink. The extended flag changes which attributes and children appear.
 */
using System;
using System.Xml;

internal partial class SheetXmlWriter8 {
	internal void WriteRows2(System.Xml.XmlTextWriter writer) {
		if (sheetContext.GetWorksheets().Count == 0)
		{
			return;
		}
		for (int sheetIndex = 0; sheetIndex < sheetContext.GetWorksheets().Count; sheetIndex++)
		{
			Worksheet3 sheet = sheetContext.GetWorksheets()[sheetIndex];
			EntryCollection7 entries = sheet.Entries;
			// Sheets whose entry collection is null or empty are skipped, so no empty wrapper pair
			// is written for them.
			if (entries == null || entries.Count == 0)
			{
				continue;
			}
			writer.WriteStartElement(string.Empty);
			writer.WriteAttributeString(string.Empty, string.Empty);
			writer.WriteAttributeString(string.Empty, string.Empty);
			writer.WriteStartElement(string.Empty);
			// columnIndex is class state shared with WriteNode, reset from CountItems before each
			// sheet's lists are written.
			columnIndex = this.CountItems();
			for (int entryIndex = 0; entryIndex < entries.Count; entryIndex++)
			{
				RecordList records = entries[entryIndex].Records;
				// Only lists for which HasEntries(true) holds reach WriteNode; a sheet whose lists
				// are all empty still gets its two wrapper elements.
				if (records.HasEntries(true))
				{
					this.WriteNode(writer, records, true);
				}
			}
			// These close the inner and then the outer element opened above, in reverse order.
			writer.WriteEndElement();
			writer.WriteEndElement();
		}
	}

	internal void WriteColumns(System.Xml.XmlTextWriter writer) {
		// With no record lists nothing is written, not even the wrappers; once any list exists the
		// wrappers appear even if none has entries.
		if (sheetContext.GetRecordLists().Count == 0)
		{
			return;
		}
		writer.WriteStartElement(string.Empty);
		writer.WriteAttributeString(string.Empty, string.Empty);
		writer.WriteAttributeString(string.Empty, string.Empty);
		writer.WriteStartElement(string.Empty);
		columnIndex = this.CountItems();
		for (int index = 0; index < sheetContext.GetRecordLists().Count; index++)
		{
			RecordList records = sheetContext.GetRecordLists()[index];
			if (records.HasEntries(true))
			{
				this.WriteNode(writer, records, true);
			}
		}
		writer.WriteEndElement();
		writer.WriteEndElement();
	}

	/// <summary>
	/// CellIs rules with an operator other than None take their name from ValueKindToName, each
	/// text kind gets its own fixed string, and every other case returns null so the caller skips
	/// the attribute.
	/// </summary>
	private string GetCellValueType(FormulaRecord2 rule) {
		string result = null;
		if (rule.TokenKind() == TokenKind.CellIs && rule.KindValue != MellaRio.ComparisonOperatorType.None)
		{
			result = CellTokenMapper.ValueKindToName(rule.KindValue);
			return result;
		}
		if (rule.TokenKind() == TokenKind.ContainsText)
		{
			result = "case (spr204)8, case (spr204)9, case (spr204)10, case (spr204)11";
		}
		else if (rule.TokenKind() == TokenKind.NotContainsText)
		{
			result = "case (spr204)17";
		}
		else if (rule.TokenKind() == TokenKind.BeginsWith)
		{
			result = "case (spr204)16";
		}
		else if (rule.TokenKind() == TokenKind.EndsWith)
		{
			result = "case (spr204)0,case (spr204)1";
		}
		return result;
	}

	/// <summary>
	/// Both bounds start at the sheet maximums and only ever decrease while every range is scanned;
	/// with no ranges row 1048575 is kept and becomes the text 1048576.
	/// </summary>
	private string GetCellReference(RecordList records) {
		int column = 16383;
		int row = 1048575;
		for (int index = 0; index < records.Ranges.Count; index++)
		{
			CellRange7 range = (CellRange7)records.Ranges[index];
			if (range.StartRow < row)
			{
				row = range.StartRow;
			}
			if (range.StartColumn < row)
			{
				row = range.StartColumn;
			}
			if (range.EndColumn < column)
			{
				column = range.EndColumn;
			}
			if (range.EndRow < column)
			{
				column = range.EndRow;
			}
		}
		string reference = DateConverter.GetColumnName(column);
		// Rows are held zero-based, so one is added before the number is appended as invariant
		// text.
		reference = reference + CellTokenMapper.ToInvariantString(row + 1);
		return reference;
	}

	private void WriteCellValue(System.Xml.XmlTextWriter writer, FormulaRecord2 rule, string name, int priority, bool extended) {
		TokenKind kind = rule.Token;
		if (extended)
		{
			writer.WriteStartElement("");
		}
		else
		{
			writer.WriteStartElement("");
		}
		writer.WriteAttributeString("", CellTokenMapper.TokenKindToText(kind));
		string identifier = rule.Identifier();
		// The third attribute is the identifier for a literal-true rule in extended form,
		// otherwise Depth when non-zero, otherwise the caller's priority.
		if (rule.IsLiteralTrue() && extended)
		{
			writer.WriteAttributeString("", identifier);
		}
		else if (rule.Depth() != 0)
		{
			writer.WriteAttributeString("", CellTokenMapper.ToInvariantString(rule.Depth()));
		}
		else
		{
			writer.WriteAttributeString("", CellTokenMapper.ToInvariantString(priority));
		}
		// The index attribute appears only in the non-extended form and only when Index is not -1.
		if (rule.Index() != -1 && !extended)
		{
			writer.WriteAttributeString("", CellTokenMapper.ToInvariantString(rule.Index()));
		}
		string operatorName = this.GetCellValueType(rule);
		if (operatorName != null)
		{
			writer.WriteAttributeString("", operatorName);
		}
		if (rule.IsMarked())
		{
			writer.WriteAttributeString("", "");
		}
		// This switch adds kind-specific attributes and the next one writes children; attributes
		// must all be written before the first child element starts.
		switch (kind)
		{
			case TokenKind.TopTen:
				ViewSettings options = rule.Options();
				if (options.Limit != 0)
				{
					writer.WriteAttributeString("", CellTokenMapper.ToInvariantString(options.Limit));
				}
				if (options.IsVisible)
				{
					writer.WriteAttributeString("", "");
				}
				if (options.IsEnabled)
				{
					writer.WriteAttributeString("", "");
				}
				break;
			case TokenKind.ContainsText:
			case TokenKind.NotContainsText:
			case TokenKind.BeginsWith:
			case TokenKind.EndsWith:
				string text = rule.UnwrapFormula();
				// Text is written as an attribute unless it is longer than one character and
				// starts with '='; for example "=A1" is left out while "abc" is written.
				if (text == null || text.Length <= 1 || text[0] != '=')
				{
					writer.WriteAttributeString("", text);
				}
				break;
			case TokenKind.TimePeriod:
				string period = CellTokenMapper.ToDisplayName(rule.ValueType());
				writer.WriteAttributeString("", period);
				break;
			case TokenKind.AboveAverage:
				OutlineState average = rule.Attributes();
				// Each flag is written only when it differs from the plain case: Expanded false,
				// Hidden true, or a non-zero Level.
				if (!average.Expanded)
				{
					writer.WriteAttributeString("", "");
				}
				if (average.Hidden)
				{
					writer.WriteAttributeString("", "");
				}
				if (average.Level != 0)
				{
					writer.WriteAttributeString("", CellTokenMapper.ToInvariantString(rule.Attributes().Level));
				}
				break;
		}
		switch (kind)
		{
			case TokenKind.CellIs:
			case TokenKind.Expression:
				this.WriteTextElement(writer, rule.FormulaText(), extended);
				// Between and NotBetween need a second bound, so AltFormulaText becomes an extra
				// child.
				if (rule.KindValue == MellaRio.ComparisonOperatorType.Between || rule.KindValue == MellaRio.ComparisonOperatorType.NotBetween)
				{
					this.WriteTextElement(writer, rule.AltFormulaText(), extended);
				}
				break;
			case TokenKind.ColorScale:
				this.WriteChartElement(writer, rule);
				break;
			case TokenKind.DataBar:
				this.WriteCellElement(writer, rule, extended);
				// Only the non-extended form gets the string element built from the identifier.
				if (!extended)
				{
					this.WriteStringElement(writer, rule, identifier);
				}
				break;
			case TokenKind.IconSet:
				this.WriteCellFormula(writer, rule, extended);
				break;
			default:
				string formula = rule.FormulaText();
				this.WriteTextElement(writer, formula, extended);
				// In extended form the four text kinds also get their unwrapped text as a second
				// child after the formula.
				if (extended)
				{
					switch (kind)
					{
						case TokenKind.ContainsText:
						case TokenKind.NotContainsText:
						case TokenKind.BeginsWith:
						case TokenKind.EndsWith:
							formula = rule.UnwrapFormula();
							this.WriteTextElement(writer, formula, extended);
							break;
					}
				}
				break;
		}
		if (extended)
		{
			// Index -1 yields a plain element string; any other index writes style properties from
			// EnsureLayout through extensions.
			if (rule.Index() == -1)
			{
				writer.WriteElementString("", "");
			}
			else
			{
				extensions.WriteStyleProperties(writer, rule.EnsureLayout(), "");
			}
		}
		writer.WriteEndElement();
	}

	private void WriteCellFormula(System.Xml.XmlTextWriter writer, FormulaRecord2 rule, bool extended) {
		ColorLegend legend = rule.Nodes();
		if (extended)
		{
			writer.WriteStartElement("");
		}
		else
		{
			writer.WriteStartElement("");
		}
		// A legend with stops writes a fixed attribute in place of the kind text from
		// FormatKeyText.
		if (rule.Nodes().HasStops)
		{
			writer.WriteAttributeString("", "");
		}
		else
		{
			writer.WriteAttributeString("", CellTokenMapper.FormatKeyText(legend.Kind));
		}
		if (!legend.IsReversed)
		{
			writer.WriteAttributeString("", "");
		}
		if (legend.IsDirty)
		{
			writer.WriteAttributeString("", "");
		}
		for (int itemIndex = 0; itemIndex < legend.Items.Count; itemIndex++)
		{
			CellData3 item = legend.Items[itemIndex];
			this.WriteCellValue(writer, item, extended, false);
		}
		// Stops are written only when the legend has them and only in extended form.
		if (legend.HasStops && extended)
		{
			for (int stopIndex = 0; stopIndex < legend.stops.Count; stopIndex++)
			{
				ColorStop3 stop = legend.stops[stopIndex];
				this.WriteHyperlink(writer, stop);
			}
		}
		writer.WriteEndElement();
	}

	/// <summary>
	/// One child per stop, holding its kind name and its index as invariant text.
	/// </summary>
	private void WriteHyperlink(System.Xml.XmlTextWriter writer, ColorStop3 stop) {
		writer.WriteStartElement("");
		writer.WriteAttributeString("", CellTokenMapper.GetKindName(stop.GetKind()));
		writer.WriteAttributeString("", CellTokenMapper.ToInvariantString(stop.GetIndex()));
		writer.WriteEndElement();
	}
}

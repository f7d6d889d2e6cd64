/*
 * Writes one rule element for a FormulaCell to an XmlTextWriter. The cell's ValueKind3 mode
 * decides which attributes and child elements are written, and the extended flag decides between
 * two output shapes. WriteSheetElement writes its attributes first, then hands the body to the
 * child writers. For IconSet, WriteRowSection writes one WriteNodeElement per item of the cell's
 * SharedFormula() list, plus WriteEntryElement items in extended output. Each writer opens its own
 * element and closes it with WriteEndElement, and every attribute goes out before any child
 * element, as XmlTextWriter requires.
 */
using System.Xml;

internal partial class SheetXmlWriter3
{
	private void WriteSheetElement(XmlTextWriter writer, FormulaCell cell, string value, int order, bool extended)
	{
		int num = 11;
		ValueKind3 mode = cell.Mode;
		if (extended)
		{
			writer.WriteStartElement(MellaRio.Core.Converter.Spreadsheet.ExcelStyle.CellsColor.b("", num));
		}
		else
		{
			writer.WriteStartElement(MellaRio.Core.Converter.Spreadsheet.ExcelStyle.CellsColor.b("", num));
		}
		// The mode attribute, converted by adru, is always written. It comes before any
		// mode-specific attribute.
		writer.WriteAttributeString(MellaRio.Core.Converter.Spreadsheet.ExcelStyle.CellsColor.b("", num), ValueConverter4.adru(mode));
		string name = cell.Name();
		// Picks one identifying attribute. Extended output for a special-mode cell uses Name();
		// otherwise a nonzero Offset() wins over the caller's order. For example, Offset() 0 and
		// order 3 writes adtj(3).
		if (cell.IsSpecialMode() && extended)
		{
			writer.WriteAttributeString(MellaRio.Core.Converter.Spreadsheet.ExcelStyle.CellsColor.b("", num), name);
		}
		else if (cell.Offset() != 0)
		{
			writer.WriteAttributeString(MellaRio.Core.Converter.Spreadsheet.ExcelStyle.CellsColor.b("", num), ValueConverter4.adtj(cell.Offset()));
		}
		else
		{
			writer.WriteAttributeString(MellaRio.Core.Converter.Spreadsheet.ExcelStyle.CellsColor.b("", num), ValueConverter4.adtj(order));
		}
		// An Index() of -1 means there is no index. Here the index is written as an attribute only
		// in non-extended output; extended output writes it as the closing child instead.
		if (cell.Index() != -1 && !extended)
		{
			writer.WriteAttributeString(MellaRio.Core.Converter.Spreadsheet.ExcelStyle.CellsColor.b("", num), ValueConverter4.adtj(cell.Index()));
		}
		string cellText = GetCellText(cell);
		// A null result from GetCellText writes no attribute.
		if (cellText != null)
		{
			writer.WriteAttributeString(MellaRio.Core.Converter.Spreadsheet.ExcelStyle.CellsColor.b("", num), cellText);
		}
		if (cell.IsShared())
		{
			writer.WriteAttributeString(MellaRio.Core.Converter.Spreadsheet.ExcelStyle.CellsColor.b("", num), MellaRio.Core.Converter.Spreadsheet.ExcelStyle.CellsColor.b("", num));
		}
		switch (mode)
		{
		case ValueKind3.Top10:
		{
			DisplayOptions styles = cell.Styles();
			// Top10 writes Thickness only when it is nonzero, and each flag attribute only when it
			// is true, so default values are left out.
			if (styles.Thickness != 0)
			{
				writer.WriteAttributeString(MellaRio.Core.Converter.Spreadsheet.ExcelStyle.CellsColor.b("", num), ValueConverter4.adtj(styles.Thickness));
			}
			if (styles.IsEnabled)
			{
				writer.WriteAttributeString(MellaRio.Core.Converter.Spreadsheet.ExcelStyle.CellsColor.b("", num), MellaRio.Core.Converter.Spreadsheet.ExcelStyle.CellsColor.b("", num));
			}
			if (styles.IsVisible)
			{
				writer.WriteAttributeString(MellaRio.Core.Converter.Spreadsheet.ExcelStyle.CellsColor.b("", num), MellaRio.Core.Converter.Spreadsheet.ExcelStyle.CellsColor.b("", num));
			}
			break;
		}
		case ValueKind3.ContainsText:
		case ValueKind3.NotContainsText:
		case ValueKind3.BeginsWith:
		case ValueKind3.EndsWith:
		{
			string text = cell.UnwrappedText();
			// Text that starts with '=' and is longer than one character is not written as an
			// attribute. For example, "=A1" is skipped, while "=" alone or "abc" is written.
			if (text == null || text.Length <= 1 || text[0] != '=')
			{
				writer.WriteAttributeString(MellaRio.Core.Converter.Spreadsheet.ExcelStyle.CellsColor.b("", num), text);
			}
			break;
		}
		case ValueKind3.TimePeriod:
		{
			string link = ValueConverter4.adru(cell.Link());
			writer.WriteAttributeString(MellaRio.Core.Converter.Spreadsheet.ExcelStyle.CellsColor.b("", num), link);
			break;
		}
		case ValueKind3.AboveAverage:
		{
			ProtectionFlags extension = cell.Extension();
			// AboveAverage writes one fixed attribute when the cell is not locked and another when
			// it is hidden. The indent attribute is written only when the indent is nonzero.
			if (!extension.GetIsLocked())
			{
				writer.WriteAttributeString(MellaRio.Core.Converter.Spreadsheet.ExcelStyle.CellsColor.b("", num), MellaRio.Core.Converter.Spreadsheet.ExcelStyle.CellsColor.b("", num));
			}
			if (extension.GetIsHidden())
			{
				writer.WriteAttributeString(MellaRio.Core.Converter.Spreadsheet.ExcelStyle.CellsColor.b("", num), MellaRio.Core.Converter.Spreadsheet.ExcelStyle.CellsColor.b("", num));
			}
			if (extension.GetIndent() != 0)
			{
				writer.WriteAttributeString(MellaRio.Core.Converter.Spreadsheet.ExcelStyle.CellsColor.b("", num), ValueConverter4.adtj(cell.Extension().GetIndent()));
			}
			break;
		}
		}
		// This second switch writes the child content, so it has to follow every attribute written
		// above.
		switch (mode)
		{
		case ValueKind3.Expression:
		case ValueKind3.CellIs:
			WriteTextElement(writer, cell.FormulaText(), extended);
			// Between and NotBetween take two operands, so a second text element holds the
			// SharedFormulaText().
			if (cell.TokenKind == ValueKind8.Between || cell.TokenKind == ValueKind8.NotBetween)
			{
				WriteTextElement(writer, cell.SharedFormulaText(), extended);
			}
			break;
		case ValueKind3.ColorScale:
			WriteTerm(writer, cell);
			break;
		case ValueKind3.DataBar:
			WriteCell(writer, cell, extended);
			// The custom element is written only in non-extended output. It uses the Name() value
			// read before the first switch.
			if (!extended)
			{
				WriteCustomElement(writer, cell, name);
			}
			break;
		case ValueKind3.IconSet:
			WriteRowSection(writer, cell, extended);
			break;
		default:
		{
			string formula = cell.FormulaText();
			WriteTextElement(writer, formula, extended);
			// In extended output the four text rules get a second text element holding the
			// unwrapped text, after the one holding FormulaText().
			if (extended)
			{
				switch (mode)
				{
				case ValueKind3.ContainsText:
				case ValueKind3.NotContainsText:
				case ValueKind3.BeginsWith:
				case ValueKind3.EndsWith:
					formula = cell.UnwrappedText();
					WriteTextElement(writer, formula, extended);
					break;
				}
			}
			break;
		}
		}
		if (extended)
		{
			// Extended output ends with one more child: an empty element when Index() is -1,
			// otherwise the ParsedFormula() passed to aizo.ayyh.
			if (cell.Index() == -1)
			{
				writer.WriteElementString(MellaRio.Core.Converter.Spreadsheet.ExcelStyle.CellsColor.b("", num), "");
			}
			else
			{
				aizo.ayyh(writer, cell.ParsedFormula(), MellaRio.Core.Converter.Spreadsheet.ExcelStyle.CellsColor.b("", num));
			}
		}
		writer.WriteEndElement();
	}

	private void WriteRowSection(XmlTextWriter writer, FormulaCell cell, bool extended)
	{
		int num = 15;
		AddressSource element = cell.SharedFormula();
		if (extended)
		{
			writer.WriteStartElement(MellaRio.Core.Converter.Spreadsheet.ExcelStyle.CellsColor.b("", num));
		}
		else
		{
			writer.WriteStartElement(MellaRio.Core.Converter.Spreadsheet.ExcelStyle.CellsColor.b("", num));
		}
		// When atvc() is true, a fixed attribute value takes the place of the adrv conversion of
		// atvb().
		if (cell.SharedFormula().atvc())
		{
			writer.WriteAttributeString(MellaRio.Core.Converter.Spreadsheet.ExcelStyle.CellsColor.b("", num), MellaRio.Core.Converter.Spreadsheet.ExcelStyle.CellsColor.b("", num));
		}
		else
		{
			writer.WriteAttributeString(MellaRio.Core.Converter.Spreadsheet.ExcelStyle.CellsColor.b("", num), ValueConverter4.adrv(element.atvb()));
		}
		if (!element.atvd())
		{
			writer.WriteAttributeString(MellaRio.Core.Converter.Spreadsheet.ExcelStyle.CellsColor.b("", num), MellaRio.Core.Converter.Spreadsheet.ExcelStyle.CellsColor.b("", num));
		}
		if (element.atve())
		{
			writer.WriteAttributeString(MellaRio.Core.Converter.Spreadsheet.ExcelStyle.CellsColor.b("", num), MellaRio.Core.Converter.Spreadsheet.ExcelStyle.CellsColor.b("", num));
		}
		// Each item of atva() becomes a node element with compact set to false. In non-extended
		// output this means Minimum and Maximum nodes get a fixed value.
		for (int j = 0; j < element.atva().Count; j++)
		{
			CellWriter element3 = element.atva().iea(j);
			WriteNodeElement(writer, element3, extended, false);
		}
		// The entry elements are written only when atvc() is true and the output is extended.
		if (element.atvc() && extended)
		{
			for (int i = 0; i < element.atuw.Count; i++)
			{
				AttributePairTarget element2 = element.atuw.ljs(i);
				WriteEntryElement(writer, element2);
			}
		}
		writer.WriteEndElement();
	}

	/// <summary>
	/// Writes one empty element with two attributes: ayks() converted by adrv and aykr() converted
	/// by adtj.
	/// </summary>
	private void WriteEntryElement(XmlTextWriter writer, AttributePairTarget entry)
	{
		int num = 16;
		writer.WriteStartElement(MellaRio.Core.Converter.Spreadsheet.ExcelStyle.CellsColor.b("", num));
		writer.WriteAttributeString(MellaRio.Core.Converter.Spreadsheet.ExcelStyle.CellsColor.b("", num), ValueConverter4.adrv(entry.ayks()));
		writer.WriteAttributeString(MellaRio.Core.Converter.Spreadsheet.ExcelStyle.CellsColor.b("", num), ValueConverter4.adtj(entry.aykr()));
		writer.WriteEndElement();
	}

	/// <summary>
	/// Writes one node element: an optional flag attribute, a type attribute, then the node's value
	/// unless compact leaves it out.
	/// </summary>
	private void WriteNodeElement(XmlTextWriter writer, CellWriter node, bool extended, bool compact)
	{
		int num = 14;
		string value = null;
		string value2 = null;
		if (extended)
		{
			writer.WriteStartElement(MellaRio.Core.Converter.Spreadsheet.ExcelStyle.CellsColor.b("", num));
		}
		else
		{
			writer.WriteStartElement(MellaRio.Core.Converter.Spreadsheet.ExcelStyle.CellsColor.b("", num));
		}
		if (!node.akrl())
		{
			writer.WriteAttributeString(MellaRio.Core.Converter.Spreadsheet.ExcelStyle.CellsColor.b("", num), MellaRio.Core.Converter.Spreadsheet.ExcelStyle.CellsColor.b("", num));
		}
		// The type attribute defaults to adru of the node kind. In non-extended output,
		// AutomaticMinimum and AutomaticMaximum are written as fixed strings instead.
		value = ValueConverter4.adru(node.akrk());
		if (!extended)
		{
			switch (node.akrk())
			{
			case NodeKind.AutomaticMinimum:
				value = MellaRio.Core.Converter.Spreadsheet.ExcelStyle.CellsColor.b("", num);
				break;
			case NodeKind.AutomaticMaximum:
				value = MellaRio.Core.Converter.Spreadsheet.ExcelStyle.CellsColor.b("", num);
				break;
			}
		}
		writer.WriteAttributeString(MellaRio.Core.Converter.Spreadsheet.ExcelStyle.CellsColor.b("", num), value);
		value2 = node.akrg();
		if (compact)
		{
			// In compact mode the four minimum and maximum kinds close the element right after the
			// type attribute, with no value at all.
			if (node.akrk() == NodeKind.AutomaticMinimum || node.akrk() == NodeKind.AutomaticMaximum || node.akrk() == NodeKind.Minimum || node.akrk() == NodeKind.Maximum)
			{
				writer.WriteEndElement();
				return;
			}
		}
		else if (node.akrk() == NodeKind.Minimum || node.akrk() == NodeKind.Maximum)
		{
			// In non-compact mode, Minimum and Maximum replace the node's akrg() value with a
			// fixed string.
			value2 = MellaRio.Core.Converter.Spreadsheet.ExcelStyle.CellsColor.b("", num);
		}
		// A null value writes nothing. Otherwise extended output writes the value as the text of a
		// child element, and non-extended output writes it as an attribute.
		if (value2 != null)
		{
			if (extended)
			{
				writer.WriteStartElement(MellaRio.Core.Converter.Spreadsheet.ExcelStyle.CellsColor.b("", num));
				writer.WriteString(value2.ToString());
				writer.WriteEndElement();
			}
			else
			{
				writer.WriteAttributeString(MellaRio.Core.Converter.Spreadsheet.ExcelStyle.CellsColor.b("", num), value2.ToString());
			}
		}
		writer.WriteEndElement();
	}
}

/*
 * Reads spreadsheet XML into the workbook: one data-validation entry per ReadStyle call, and
 * column or row breaks per ReadStyleElement call. ReadStyle fills the validation from the
 * element's attributes, then from child elements carrying formulas and cell ranges;
 * ParseStyleItems turns space-separated range text into range objects. ReadStyleElement walks
 * break entries and uses ReadIndexAttributes to pull three integers, then adds a break with
 * defaulted and clamped bounds. ReadStyle and ReadStyleElement expect the XmlTextReader on their
 * start element and leave it past the matching end (or past the empty element).
 */
using System;
using System.Collections;
using System.Xml;
using ExcelStyle = MellaRio.Core.Converter.Spreadsheet.ExcelStyle;

internal partial class StyleSheetReader4
{
	private void ReadStyle(XmlTextReader xmlReader, bool isExtension)
	{
		string formula1 = null;
		string formula2 = null;
		string ranges = null;

		// The validation comes from the workbook's collection at its next index before anything is
		// parsed, so it exists even if the element turns out to be empty.
		CellDataSource validation = workbook.GetValidations().Create(workbook.GetValidations().NextIndex());
		// Defaults mean that a missing flag attribute leaves the flag off; each flag branch below
		// only switches it on when the value matches.
		validation.SetAllowBlank(false);
		validation.SetShowInputMessage(false);
		validation.SetShowErrorMessage(false);
		validation.SetValidationType(ValueKind8.None);

		if (xmlReader.HasAttributes)
		{
			while (xmlReader.MoveToNextAttribute())
			{
				// Only attributes without a namespace are considered; prefixed attributes are
				// ignored.
				if (xmlReader.NamespaceURI != "")
				{
					continue;
				}

				if (xmlReader.LocalName == ExcelStyle.CellsColor.b("",9))
				{
					validation.SetValidationType(ValueConverter4.ParseValidationType(xmlReader.Value));
				}
				else if (xmlReader.LocalName == ExcelStyle.CellsColor.b("",9))
				{
					validation.SetOperator(ValueConverter4.ParseOperator(xmlReader.Value));
				}
				else if (xmlReader.LocalName == ExcelStyle.CellsColor.b("",9) && xmlReader.Value == ExcelStyle.CellsColor.b("",9))
				{
					validation.SetAllowBlank(true);
				}
				else if (xmlReader.LocalName == ExcelStyle.CellsColor.b("",9) && xmlReader.Value == ExcelStyle.CellsColor.b("",9))
				{
					validation.SetShowInputMessage(true);
				}
				else if (xmlReader.LocalName == ExcelStyle.CellsColor.b("",9) && xmlReader.Value == ExcelStyle.CellsColor.b("",9))
				{
					validation.SetShowErrorMessage(true);
				}
				else if (xmlReader.LocalName == ExcelStyle.CellsColor.b("",9))
				{
					validation.SetErrorTitle(xmlReader.Value);
				}
				else if (xmlReader.LocalName == ExcelStyle.CellsColor.b("",9))
				{
					validation.SetErrorMessage(xmlReader.Value);
				}
				else if (xmlReader.LocalName == ExcelStyle.CellsColor.b("",9))
				{
					validation.SetPromptTitle(xmlReader.Value);
				}
				else if (xmlReader.LocalName == ExcelStyle.CellsColor.b("",9))
				{
					validation.SetPrompt(xmlReader.Value);
				}
				else if (xmlReader.LocalName == ExcelStyle.CellsColor.b("",9))
				{
					validation.SetErrorStyle(ValueConverter4.ParseErrorStyle(xmlReader.Value));
				}
				else if (xmlReader.LocalName == ExcelStyle.CellsColor.b("",9))
				{
					// Ranges given as an attribute and ranges given as a child element both append
					// to the same list.
					this.ParseStyleItems(xmlReader.Value, validation.GetRanges());
				}
				else if (xmlReader.LocalName == ExcelStyle.CellsColor.b("",9))
				{
					validation.SetImeMode(ValueConverter4.ParseImeMode(xmlReader.Value));
				}
				else if (xmlReader.LocalName == ExcelStyle.CellsColor.b("",9) && xmlReader.Value == ExcelStyle.CellsColor.b("",9))
				{
					validation.SetInCellDropDown(false);
				}
			}
			// Returns the reader from the last attribute to the element, so IsEmptyElement and
			// Read below act on the element itself.
			xmlReader.MoveToElement();
		}

		if (xmlReader.IsEmptyElement)
		{
			// An empty element ends here, so SetFormulas is never called and the validation keeps
			// only its attribute settings.
			xmlReader.Skip();
			return;
		}

		xmlReader.Read();

		while (xmlReader.NodeType != XmlNodeType.EndElement)
		{
			// Comments are stepped over before MoveToContent so they never reach the element
			// tests.
			if (xmlReader.NodeType == XmlNodeType.Comment)
			{
				xmlReader.Read();
				continue;
			}

			xmlReader.MoveToContent();

			if (xmlReader.NodeType != XmlNodeType.Element)
			{
				xmlReader.Skip();
			}
			else if (xmlReader.LocalName == ExcelStyle.CellsColor.b("",9))
			{
				if (isExtension)
				{
					// In the extension form the formula sits in a nested child; the wrapper is
					// entered, its matching child's text is taken (a later match overwrites an
					// earlier one), and ReadEndElement consumes the wrapper's end tag.
					xmlReader.Read();
					while (xmlReader.NodeType != XmlNodeType.EndElement)
					{
						xmlReader.MoveToContent();
						if (xmlReader.NodeType == XmlNodeType.Element && xmlReader.LocalName == ExcelStyle.CellsColor.b("",9))
						{
							formula1 = xmlReader.ReadElementString();
							// A fixed prefix is added only to non-empty text not already starting
							// with '=': "A1" gets the prefix, "=A1" and "" stay unchanged.
							if (formula1 != null && formula1 != "" && formula1[0] != '=')
							{
								formula1 = ExcelStyle.CellsColor.b("",9) + formula1;
							}
						}
						else
						{
							xmlReader.Skip();
						}
					}
					xmlReader.ReadEndElement();
				}
				else
				{
					formula1 = xmlReader.ReadElementString();
					if (formula1 != null && formula1 != "" && formula1[0] != '=')
					{
						formula1 = ExcelStyle.CellsColor.b("",9) + formula1;
					}
				}
			}
			else if (xmlReader.LocalName == ExcelStyle.CellsColor.b("",9))
			{
				if (isExtension)
				{
					xmlReader.Read();
					while (xmlReader.NodeType != XmlNodeType.EndElement)
					{
						xmlReader.MoveToContent();
						if (xmlReader.NodeType == XmlNodeType.Element && xmlReader.LocalName == ExcelStyle.CellsColor.b("",9))
						{
							formula2 = xmlReader.ReadElementString();
							if (formula2 != null && formula2 != "" && formula2[0] != '=')
							{
								formula2 = ExcelStyle.CellsColor.b("",9) + formula2;
							}
						}
						else
						{
							xmlReader.Skip();
						}
					}
					xmlReader.ReadEndElement();
				}
				else
				{
					formula2 = xmlReader.ReadElementString();
					if (formula2 != null && formula2 != "" && formula2[0] != '=')
					{
						formula2 = ExcelStyle.CellsColor.b("",9) + formula2;
					}
				}
			}
			else if (xmlReader.LocalName == ExcelStyle.CellsColor.b("",9))
			{
				ranges = xmlReader.ReadElementString();
				if (ranges != null && ranges.Length > 0)
				{
					this.ParseStyleItems(ranges, validation.GetRanges());
				}
			}
			else
			{
				xmlReader.Skip();
			}
		}

		// Conversion runs once after the loop, whichever branch set the formula; a formula never
		// seen stays null and goes to SetFormulas as null.
		if (formula1 != null)
		{
			formula1 = ValueConverter4.ConvertFormula(formula1);
		}
		if (formula2 != null)
		{
			formula2 = ValueConverter4.ConvertFormula(formula2);
		}

		validation.SetFormulas(formula1, formula2);
		xmlReader.ReadEndElement();
	}

	private void ParseStyleItems(string value, ArrayList items)
	{
		// Splits on single spaces, so "A1  B2:C3" yields three parts; the empty middle one is
		// dropped by the length check. A null value throws here.
		string[] parts = value.Split(new char[] { ' ' });
		for (int index = 0; index < parts.Length; index++)
		{
			string item = parts[index].Trim();
			if (item.Length > 0)
			{
				CellRange5 range = ValueConverter4.ParseRange(item);
				items.Add(range);
			}
		}
	}

	private void ReadStyleElement(XmlTextReader xmlReader, bool isColumnBreaks)
	{
		if (xmlReader.IsEmptyElement)
		{
			xmlReader.Skip();
			return;
		}

		// Past this point the element has content; its child entries are read until the closing
		// tag.
		ValueConverter4.CheckElement(xmlReader);
		xmlReader.Read();

		while (xmlReader.NodeType != XmlNodeType.EndElement)
		{
			xmlReader.MoveToContent();

			// Children in another namespace, text nodes and entries with a different name are
			// skipped whole.
			if (xmlReader.NodeType != XmlNodeType.Element || !object.ReferenceEquals(xmlReader.NamespaceURI, mainNamespace))
			{
				xmlReader.Skip();
				continue;
			}

			if (xmlReader.LocalName != ExcelStyle.CellsColor.b("",4))
			{
				xmlReader.Skip();
				continue;
			}

			if (isColumnBreaks)
			{
				int id = -1;
				int min = -1;
				int max = -1;
				// -1 marks an attribute as absent; ReadIndexAttributes leaves it untouched when
				// the attribute is missing.
				this.ReadIndexAttributes(xmlReader, ref id, ref min, ref max);
				// ReadIndexAttributes leaves the reader on the child element, so Skip moves past
				// it.
				xmlReader.Skip();

				if (id != -1)
				{
					// Without either bound the two-argument overload is used; otherwise a missing
					// lower bound becomes 0 and the upper one is capped at 255, e.g. id=5, max=300
					// gives Add(5, 0, 255).
					if (min == -1 && max == -1)
					{
						workbook.GetColumnBreaks().Add(id, 0);
					}
					else
					{
						if (min == -1)
						{
							min = 0;
						}
						if (max == -1 || max > 255)
						{
							max = 255;
						}
						workbook.GetColumnBreaks().Add(id, min, max);
					}
				}
			}
			else
			{
				int id = -1;
				int min = -1;
				int max = -1;
				this.ReadIndexAttributes(xmlReader, ref id, ref min, ref max);
				xmlReader.Skip();

				if (id != -1)
				{
					if (min == -1 && max == -1)
					{
						// The row overloads take the id last, unlike the column ones; e.g. id=10,
						// min=2 with no max gives Add(2, 65535, 10).
						workbook.GetRowBreaks().Add(0, id);
					}
					else
					{
						if (min == -1)
						{
							min = 0;
						}
						if (max == -1 || max > 65535)
						{
							max = 65535;
						}
						workbook.GetRowBreaks().Add(min, max, id);
					}
				}
			}
		}

		xmlReader.ReadEndElement();
	}

	/// <summary>
	/// Fills the three values from attributes chosen by local name, keeping the caller's values for
	/// any attribute not present.
	/// </summary>
	private void ReadIndexAttributes(XmlTextReader xmlReader, ref int first, ref int second, ref int third)
	{
		if (!xmlReader.HasAttributes)
		{
			return;
		}

		while (xmlReader.MoveToNextAttribute())
		{
			if (xmlReader.NamespaceURI != "")
			{
				continue;
			}

			if (xmlReader.LocalName == ExcelStyle.CellsColor.b("",11))
			{
				first = ValueConverter4.ParseInt(xmlReader.Value);
			}
			else if (xmlReader.LocalName == ExcelStyle.CellsColor.b("",11))
			{
				second = ValueConverter4.ParseInt(xmlReader.Value);
			}
			else if (xmlReader.LocalName == ExcelStyle.CellsColor.b("",11))
			{
				third = ValueConverter4.ParseInt(xmlReader.Value);
			}
		}

		// Moves back from the attributes to the element so the caller can skip it.
		xmlReader.MoveToElement();
	}
}

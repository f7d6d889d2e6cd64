/*
 * Builds two blocks of XML through the shared xmlWriter, taking attribute values from
 * CellProperties, worksheet and Workbook queries. WriteSheetSection opens an "sp" element.
 * WriteFormatAttributes then writes the cell's attributes and calls the dimension, layout and
 * colour writers in turn, ending with CommitPendingState. Last, WriteValueAttribute adds an
 * attribute from worksheet.BottomBorder() before the element closes. The CellProperties helpers
 * write only attributes, so they must run while their start element is open and before any child
 * is begun. WriteContainer builds a nested "ext"/"cNvPr"/"off" block, and WriteSettingsElement
 * fills it with attributes and then optional child elements, some values looked up in IdMap by
 * keys held on the class.
 */
using System;
using System.Xml;

internal partial class SheetXmlWriter9
{
	/// <summary>
	/// The attributes come from the cell itself except the last one, which is taken from the
	/// CellProperties returned by worksheet.BottomBorder().
	/// </summary>
	private void WriteSheetSection(CellProperties cell)
	{
		xmlWriter.WriteStartElement("sp");
		XmlTextWriter xmlTextWriter = xmlWriter;
		string localName = "modelId";
		string ns = "http://schemas.openxmlformats.org/officeDocument/2006/";
		string prefix = null;
		string value;
		// The fourth argument passed below, the attribute value, is one of two fixed strings; the
		// else branch is taken when IsHidden returns true.
		if (!cell.IsHidden())
		{
			value = "{18C77C01-D396-4088-A99F-7089C16DBBAF}";
		}
		else
		{
			value = "{67DD3555-5A7F-4E24-BD63-6F37D834209E}";
		}
		xmlTextWriter.WriteAttributeString(localName, ns, prefix, value);
		WriteFormatAttributes(cell);
		WriteValueAttribute(worksheet.BottomBorder());
		xmlWriter.WriteEndElement();
	}

	/// <summary>
	/// The helper calls at the end run in a fixed order, and CommitPendingState comes last, after
	/// every other read of cell in this chain.
	/// </summary>
	private void WriteFormatAttributes(CellProperties cell)
	{
		XmlTextWriter xmlTextWriter = xmlWriter;
		string localName = "modelId";
		string ns = "{8EAF0F71-EF0B-4754-8CA2-66C275B70860}";
		string prefix = null;
		string value;
		// The fourth argument is "cdr" when IsAlternate returns true, otherwise a fixed string.
		if (cell.IsAlternate())
		{
			value = "cdr";
		}
		else
		{
			value = "{445D308E-D0F6-482A-930B-FC8F9EA3A485}";
		}
		xmlTextWriter.WriteAttributeString(localName, ns, prefix, value);
		xmlWriter.WriteAttributeString("type", "{8EAF0F71-EF0B-4754-8CA2-66C275B70860}", (string)null, "pres");
		xmlWriter.WriteAttributeString("presName", "{8EAF0F71-EF0B-4754-8CA2-66C275B70860}", (string)null, "connectorText");
		// Written only when IsMerged returns false.
		if (!cell.IsMerged())
		{
			xmlWriter.WriteAttributeString("dgm_cdr", "pt", (string)null, "http://schemas.openxmlformats.org/drawingml/2006/diagram");
		}
		WriteDimensionAttributes(cell);
		WriteLayoutElement(cell);
		WriteColorAttributes(cell);
		CommitPendingState(cell);
	}

	private void WriteDimensionAttributes(CellProperties cell)
	{
		// Each of the four attributes is guarded on its own, so a cell can produce anywhere from
		// none to all four.
		if (!cell.IsAngleUnset())
		{
			xmlWriter.WriteAttributeString("rotSnapAngle", "http://schemas.openxmlformats.org/drawingml/2006/", (string)null, cell.GetAngle().ToString());
		}
		if (!cell.IsScaleUnset())
		{
			// If GetAngle and GetAngleStep return floating-point values, adding 0.5 before the int
			// cast, which truncates toward zero, rounds a non-negative quotient to the nearest
			// integer: angle 45 and step 10 give 4.5 + 0.5 = 5.0, written as 5.
			xmlWriter.WriteAttributeString("scaleX", "http://schemas.openxmlformats.org/drawingml/2006/", (string)null, ((int)(cell.GetAngle() / cell.GetAngleStep() + 0.5)).ToString());
		}
		if (!cell.IsNumericFlag())
		{
			xmlWriter.WriteAttributeString("rot", "http://schemas.openxmlformats.org/drawingml/2006/", (string)null, cell.GetRotation().ToString());
		}
		if (!cell.IsEmptyValue())
		{
			xmlWriter.WriteAttributeString("visible", "http://schemas.openxmlformats.org/drawingml/2006/", (string)null, cell.ReadValue().ToString());
		}
	}

	private void WriteValueAttribute(CellProperties cell)
	{
		// Auto and Fixed both write the cell's Scale(), None writes "0", and any other kind writes
		// no attribute at all.
		switch (cell.GetValueKind())
		{
		case ValueKind5.Auto:
		case ValueKind5.Fixed:
			xmlWriter.WriteAttributeString("nodePlacementX", "http://schemas.openxmlformats.org/drawingml/2006/", (string)null, cell.Scale().ToString());
			break;
		case ValueKind5.None:
			xmlWriter.WriteAttributeString("nodePlacementX", "http://schemas.openxmlformats.org/drawingml/2006/", (string)null, "0");
			break;
		}
	}

	private void CommitPendingState(CellProperties cell)
	{
		// Called only for its effect on cell; any return value is discarded.
		cell.Index();
	}

	private void WriteColorAttributes(CellProperties cell)
	{
		// Equal and NotEqual each write two attributes, LessThan writes one, and GreaterThan
		// shares the default branch with every unlisted value, writing one.
		switch (cell.LineStyleValue())
		{
		case CompareKind.Equal:
			xmlWriter.WriteAttributeString("srcId", "http://schemas.openxmlformats.org/officeDocument/2006/relationships", (string)null, "{908CAB9E-9B39-4513-A009-1F16B8DFDDEE}");
			xmlWriter.WriteAttributeString("destId", "http://schemas.openxmlformats.org/officeDocument/2006/relationships", (string)null, "{0B010048-B74E-45FE-8C2F-BAF7CFDA8AD3}");
			break;
		case CompareKind.NotEqual:
			xmlWriter.WriteAttributeString("srcId", "http://schemas.openxmlformats.org/officeDocument/2006/relationships", (string)null, "{FC40F578-33FA-4FC9-BC7E-D59912387495}");
			xmlWriter.WriteAttributeString("destId", "http://schemas.openxmlformats.org/officeDocument/2006/relationships", (string)null, "{C7B63A66-87CF-4603-A886-87D6D8313307}");
			break;
		case CompareKind.LessThan:
			xmlWriter.WriteAttributeString("srcId", "http://schemas.openxmlformats.org/officeDocument/2006/relationships", (string)null, "{C7B63A66-87CF-4603-A886-87D6D8313307}");
			break;
		case CompareKind.GreaterThan:
		default:
			xmlWriter.WriteAttributeString("srcId", "http://schemas.openxmlformats.org/officeDocument/2006/relationships", (string)null, "{908CAB9E-9B39-4513-A009-1F16B8DFDDEE}");
			break;
		}
		// Written after the switch whatever the comparison kind, with the record id converted by
		// CellTokenMapper.ToInvariantString.
		xmlWriter.WriteAttributeString("parTransId", "http://schemas.openxmlformats.org/officeDocument/2006/relationships", (string)null, CellTokenMapper.ToInvariantString(cell.ReadRecord().GetRecordId()));
	}

	private void WriteLayoutElement(CellProperties cell)
	{
		// The two switches are independent, and each writes one attribute for Thin or Thick and
		// nothing otherwise, so zero to two attributes result.
		switch (cell.Pattern())
		{
		case BorderStyle7.Thin:
			xmlWriter.WriteAttributeString("type", "presOf", (string)null, "nonAssocOf");
			break;
		case BorderStyle7.Thick:
			xmlWriter.WriteAttributeString("type", "presOf", (string)null, "parOf");
			break;
		}
		switch (cell.Fill())
		{
		case BorderStyle7.Thin:
			xmlWriter.WriteAttributeString("cxnId", "http://schemas.openxmlformats.org/officeDocument/2006/relationships", (string)null, "0");
			break;
		case BorderStyle7.Thick:
			xmlWriter.WriteAttributeString("cxnId", "http://schemas.openxmlformats.org/officeDocument/2006/relationships", (string)null, "{9F98E032-0131-42FA-892F-616EBC9B0F00}");
			break;
		}
	}

	private void WriteContainer()
	{
		// The end calls close the two elements in reverse order of opening, after
		// WriteSettingsElement has closed its own element.
		xmlWriter.WriteStartElement("ext");
		xmlWriter.WriteStartElement("cNvPr");
		WriteSettingsElement();
		xmlWriter.WriteEndElement();
		xmlWriter.WriteEndElement();
	}

	private void WriteSettingsElement()
	{
		xmlWriter.WriteStartElement("off");
		// Appending "" yields a string whatever FormatTwoDecimals returns, and an empty string if
		// it returns null.
		xmlWriter.WriteAttributeString("x", "http://schemas.openxmlformats.org/drawingml/2006/main", (string)null, FormulaReferenceHelper.FormatTwoDecimals(Workbook.GetWidthInches()) + "");
		xmlWriter.WriteAttributeString("y", "http://schemas.openxmlformats.org/drawingml/2006/main", (string)null, FormulaReferenceHelper.FormatTwoDecimals(Workbook.GetHeightInches()) + "");
		xmlWriter.WriteAttributeString("t", "http://schemas.openxmlformats.org/drawingml/2006/main", (string)null, GetAlignmentText(Workbook.SourceFormula().Layout()));
		xmlWriter.WriteAttributeString("bwMode", "http://schemas.openxmlformats.org/drawingml/2006/main", (string)null, (string)IdMap[colorStyleKey]);
		// XmlWriter rejects an attribute once the element has content, so these child-writing
		// calls must stay after the four attribute writes above.
		WriteNamedElement(worksheet.Outline(), pageSetupKey);
		WriteDataSection();
		WriteSheetElements();
		xmlWriter.WriteEndElement();
	}

	private void WriteNamedElement(TextBoxFormat format, string key)
	{
		// Nothing at all is written unless HasContent accepts the format.
		if (HasContent(format))
		{
			xmlWriter.WriteStartElement("t");
			xmlWriter.WriteAttributeString("solidFillRef", "http://schemas.openxmlformats.org/drawingml/2006/main", (string)null, FormulaReferenceHelper.FormatTwoDecimals(ToColumnWidth(format.GetOffsetX())) + "");
			xmlWriter.WriteAttributeString("sz", "http://schemas.openxmlformats.org/drawingml/2006/main", (string)null, FormulaReferenceHelper.FormatTwoDecimals(ToRowHeight(format.GetOffsetY())) + "");
			xmlWriter.WriteAttributeString("smtId", "http://schemas.openxmlformats.org/drawingml/2006/main", (string)null, (string)IdMap[key]);
			xmlWriter.WriteStartElement("v");
			// WriteString escapes markup characters in the label, so it is emitted as text rather
			// than as elements.
			xmlWriter.WriteString(format.BuildLabel());
			xmlWriter.WriteEndElement();
			xmlWriter.WriteEndElement();
		}
	}

	/// <summary>
	/// True only when format is non-null, its label is non-null and non-empty, and GetAutoName is
	/// false. BuildLabel is called up to twice here and once more in WriteNamedElement.
	/// </summary>
	private bool HasContent(TextBoxFormat format)
	{
		if (format == null)
		{
			return false;
		}
		if (format.BuildLabel() == null)
		{
			return false;
		}
		if (format.GetAutoName())
		{
			return false;
		}
		if (!(format.BuildLabel() != ""))
		{
			return false;
		}
		return true;
	}

	private void WriteDataSection()
	{
		// Returning here writes no element and skips the SetBusy call in the finally block.
		if (!worksheet.HasDataSection())
		{
			return;
		}
		xmlWriter.WriteStartElement("latin");
		try
		{
			// An exception raised while writing these attributes is caught and ignored, so the
			// element is still closed at the end with whichever attributes were written before it.
			try
			{
				if (worksheet.GetLayerState() != null)
				{
					// This attribute is left out when the layer's border style is Default.
					if (worksheet.GetLayerState().GetBorderStyle() != BorderStyleKind.Default)
					{
						xmlWriter.WriteAttributeString("pitchFamily", "http://schemas.openxmlformats.org/drawingml/2006/main", (string)null, GetAlignmentText(worksheet.GetLayerState().GetBorderStyle()));
					}
					xmlWriter.WriteAttributeString("typeface", "http://schemas.openxmlformats.org/drawingml/2006/main", (string)null, FormulaReferenceHelper.FormatTwoDecimals(ToColumnWidth(worksheet.GetLayerState().GetOffsetX())) + "");
					xmlWriter.WriteAttributeString("param", "http://schemas.openxmlformats.org/drawingml/2006/main", (string)null, FormulaReferenceHelper.FormatTwoDecimals(ToRowHeight(worksheet.GetLayerState().GetOffsetY())) + "");
					xmlWriter.WriteAttributeString("panose", "http://schemas.openxmlformats.org/drawingml/2006/main", (string)null, (string)IdMap[rowsKey]);
					// The 4000.0 literal makes the division floating point: a page width of 8.5
					// inches and a height of 2000 give 8.5 * 2000 / 4000.0 = 4.25, formatted to
					// two decimals.
					if (worksheet.GetLayerState().GetHeight() > 0)
					{
						xmlWriter.WriteAttributeString("charset", "http://schemas.openxmlformats.org/drawingml/2006/main", (string)null, FormulaReferenceHelper.FormatTwoDecimals(worksheet.PageSetup().GetWidthInches() * worksheet.GetLayerState().GetHeight() / 4000.0) + "");
					}
					if (worksheet.GetLayerState().GetWidth() > 0)
					{
						xmlWriter.WriteAttributeString("charset", "http://schemas.openxmlformats.org/drawingml/2006/main", (string)null, FormulaReferenceHelper.FormatTwoDecimals(worksheet.PageSetup().GetHeightInches() * worksheet.GetLayerState().GetWidth() / 4000.0) + "");
					}
				}
			}
			catch (Exception)
			{
			}
		}
		finally
		{
			// Runs on every path once the element has been opened, including after a caught
			// exception.
			worksheet.SetBusy(false);
		}
		xmlWriter.WriteEndElement();
	}
}

/*
 * Builds check box shapes from XML markup and attaches them to their worksheet. ParseShapeType
 * makes a check box that sizes with cells. DeserializeChildElement then reads each child element:
 * a cell link parsed as a formula, a check state, or a ClientData element that turns off sizing
 * with cells. AddShapeToCollection registers the finished shape and also adds it to the
 * worksheet's typed check box list.
 */
using System;
using System.Xml;
using MellaRio;
using MellaRio.Core;
using MellaRio.Core.Parser.Biff_Records.Formula;
using MellaRio.Core.Spreadsheet;
using MellaRio.Core.Spreadsheet.Collections;
using MellaRio.Core.Spreadsheet.Shapes;

internal class CheckBoxShapeReader : LineStyleLookup
{
	public override XlsShape ParseShapeType(XmlReader reader, ShapeCollectionBase shapes)
	{
		if (reader == null)
			throw new ArgumentNullException("reader");
		if (shapes == null)
			throw new ArgumentNullException("shapes");

		// Skips the current element before the shape is created, so the child elements are not
		// read in this method.
		reader.Skip();
		TextBoxShape size = shapes.AppImplementation.CreateCheckBox(shapes as ShapeDrawing);
		size.SetSizeWithCells(true);
		return size;
	}

	protected override void DeserializeChildElement(XmlReader reader, TextBoxShapeBase textbox)
	{
		TextBoxShape parent = textbox as TextBoxShape;
		string localName;
		string checkedState;
		XlsWorkbook book;
		FormulaUtil util;
		Ptg[] lptg;
		IRangeProvider ptg;
		IWorksheet sheet;
		if (reader.NodeType == XmlNodeType.Element)
		{
			localName = reader.LocalName;
			if (localName == "Anchor")
			{
				sheet = parent.Worksheet as IWorksheet;
				book = parent.ParentWorkbook;
				// The element text is a formula string. Only its first parsed token is used, as a
				// range resolved against this workbook and sheet.
				checkedState = reader.ReadElementContentAsString();
				util = book.DataHolder.GetWorkbookParser().GetFormulaUtil();
				lptg = util.ParseFormulaString(checkedState);
				ptg = lptg[0] as IRangeProvider;
				parent.SetCellLink(ptg.GetRange(book, sheet));
			}
			else if (localName == "Checked")
			{
				// The integer content is cast straight to CheckState without a range check.
				parent.SetCheckState((CheckState)reader.ReadElementContentAsInt());
			}
			else
			{
				if (localName == "ClientData")
				{
					// A ClientData element overrides the sizing-with-cells default that
					// ParseShapeType set.
					parent.SetSizeWithCells(false);
					reader.Skip();
					return;
				}
				reader.Skip();
				return;
			}

			return;
		}
		else
		{
			// Non-element nodes such as text or whitespace are skipped so the reader keeps moving
			// forward.
			reader.Skip();
			return;
		}
	}

	protected override void AddShapeToCollection(TextBoxShapeBase textBox)
	{
		base.RegisterShape(textBox);
		XlsWorksheet sheet = (XlsWorksheet)textBox.Worksheet;
		sheet.TypedCheckBoxes.AddCheckBox((textBox as ICheckBox));
	}
}

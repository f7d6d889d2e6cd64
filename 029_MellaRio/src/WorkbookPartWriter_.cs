/*
 * Writes an XML part in one of two modes, fixed in the constructor by whether the exporter has a
 * current sheet. The mode picks the root element, the standalone flag, and whether context and
 * chart flags come from the sheet or from the owner's Source. WriteDocument opens the root, lets
 * aktf write the body, then closes and flushes. The shape helpers wrap a style in CellContext2 and
 * hand it to ShapeXmlWriter4.
 */
using System;
using System.Collections;
using System.Xml;

internal partial class WorkbookPartWriter
{
	private SheetPartWriter partWriter;

	private Worksheet2 sheet;

	private bool isSheetPart;

	private SheetExporter exporter;

	private XmlDocument document;

	/// <summary>
	/// Only one of sheet and partWriter is assigned, so every non-sheet branch relies on partWriter
	/// and every sheet branch on sheet.
	/// </summary>
	internal WorkbookPartWriter(SheetExporter A_0)
	{
		exporter = A_0;
		if (exporter.CurrentSheet != null)
		{
			isSheetPart = true;
			sheet = A_0.CurrentSheet;
		}
		else
		{
			partWriter = A_0.Owner;
		}
		CreateDocument();
	}

	internal void WriteDocument(XmlTextWriter A_0)
	{
		WriteRoot(A_0);
		// Runs between WriteRoot and WriteEndElement, so anything it writes lands inside the root
		// element.
		aktf(A_0);
		A_0.WriteEndElement();
		A_0.WriteEndDocument();
		A_0.Flush();
	}

	private void WriteRawContent(CellStyle9 A_0, XmlTextWriter A_1)
	{
		// Emitted verbatim with no escaping; nothing is written when Bounds or its RawXml is null.
		if (A_0.Bounds != null && A_0.Bounds.RawXml != null)
		{
			A_1.WriteRaw(A_0.Bounds.RawXml);
		}
	}

	private void CreateDocument()
	{
		XmlElement xmlElement = null;
		document = new XmlDocument();
		if (!isSheetPart)
		{
			document.AppendChild(document.CreateXmlDeclaration("1.0", "UTF-8", null));
			xmlElement = document.CreateElement("", "cfgs", "");
			document.AppendChild(xmlElement);
		}
		else
		{
			xmlElement = document.CreateElement("", "formControlPr", "");
			document.AppendChild(xmlElement);
		}
		string value = "http://schemas.microsoft.com/office/spreadsheetml/2009/9/main";
		XmlAttribute xmlAttribute = document.CreateAttribute("xmlns : xreveal", "http://www.w3.org/2000/xmlns/", value);
		xmlAttribute.Value = "http://schemas.microsoft.com/office/spreadsheetml/2009/9/main";
		xmlElement.Attributes.Append(xmlAttribute);
	}

	private void WriteShape(CellStyle9 A_0, XmlTextWriter A_1)
	{
		CellContext2 element = new CellContext2(exporter, A_0);
		ShapeXmlWriter4 shapeWriter = new ShapeXmlWriter4(element);
		shapeWriter.WriteShape(A_1);
	}

	private void WriteShapeCompact(CellStyle9 A_0, XmlTextWriter A_1)
	{
		CellContext2 element = new CellContext2(exporter, A_0);
		ShapeXmlWriter4 shapeWriter = new ShapeXmlWriter4(element);
		shapeWriter.WriteShapeCompact(A_1);
	}

	private void WriteChartShape(CellStyle9 A_0, XmlTextWriter A_1)
	{
		// isSheetPart is tested first, so partWriter, which is null in sheet mode, is never
		// dereferenced here. In owner mode nothing is written unless the flag is acwz.
		if (isSheetPart || partWriter.Source.jsw() == ChartFlag.acwz)
		{
			CellContext2 element = new CellContext2(exporter, A_0);
			ShapeXmlWriter4 shapeWriter = new ShapeXmlWriter4(element);
			shapeWriter.WriteShape(A_1);
		}
	}

	private SheetContext2 GetContext()
	{
		if (isSheetPart)
		{
			return sheet.prn();
		}
		return partWriter.Source.juw();
	}

	private void WritePageSetupShape(CellStyle9 A_0, XmlTextWriter A_1)
	{
		// Writes nothing when no part's page setup matches A_0.
		ExportPart part = FindPart(A_0);
		if (part != null)
		{
			CellContext2 element = new CellContext2(exporter, part.Sheet.PageSetup());
			ShapeXmlWriter4 shapeWriter = new ShapeXmlWriter4(element);
			shapeWriter.WriteShape(A_1);
		}
	}

	private ExportPart FindPart(CellStyle9 A_0)
	{
		// A_0 must be a SharedFormulaRecord2, or this cast throws.
		SharedFormulaRecord2 obj = (SharedFormulaRecord2)A_0;
		ArrayList parts = exporter.Parts;
		int num = parts.Count;
		if (!isSheetPart && partWriter.Source.jsw() == ChartFlag.acxa)
		{
			// With the acxa flag only the first part is searched; Math.Min keeps an empty list at
			// zero.
			num = Math.Min(1, num);
		}
		for (int i = 0; i < num; i++)
		{
			ExportPart part = (ExportPart)parts[i];
			if (part.Sheet != null && part.Sheet.PageSetup() == obj)
			{
				return part;
			}
		}
		return null;
	}

	private void WriteRoot(XmlTextWriter A_0)
	{
		if (isSheetPart)
		{
			// Sheet mode declares standalone="no", while owner mode declares standalone="yes" and
			// uses a different root name.
			A_0.WriteStartDocument(false);
			A_0.WriteStartElement("cfgs");
			A_0.WriteAttributeString("cfgs", "xmlns", null, "http://schemas.microsoft.com/office/spreadsheetml/2009/9/main");
		}
		else
		{
			A_0.WriteStartDocument(true);
			A_0.WriteStartElement("controls");
			A_0.WriteAttributeString("controls", "mc", null, "http://schemas.openxmlformats.org/markup-compatibility/2006");
		}
		A_0.WriteAttributeString("controls", "xmlns", null, "http://schemas.openxmlformats.org/markup-compatibility/2006");
		A_0.WriteAttributeString("controls", "mc", null, "http://schemas.openxmlformats.org/markup-compatibility/2006");
	}
}

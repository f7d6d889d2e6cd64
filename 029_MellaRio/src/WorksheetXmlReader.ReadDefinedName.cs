// Written from its callers: the rest of WorksheetXmlReader the styles and defined names readers
// (WorksheetXmlReader.ReadDefinedNames) and the VML drawing reader (.14) use: the shape parsers by type (aprv), the differential formats read with the styles part (apsd, the reader's cellStyles list)
// and one definedName element as name, formula text and scope (ECMA-376 Part 1, 18.2.5).
using System.Text;
using System.Xml;

internal partial class WorksheetXmlReader
{
	private System.Collections.Generic.List<CellStyle6> apsd { get { return cellStyles; } set { cellStyles = value; } }

	// The shape parsers by shape type (WorksheetXmlReader.cs fills them; the VML drawing reader .14 adds to them).
	private System.Collections.Generic.Dictionary<int, MellaRio.Core.Spreadsheet.XmlReaders.Shapes.ShapeParser> aprv { get { return shapeParsers; } }

	// { name, formula, scope }: the scope is the name of the sheet localSheetId gives, empty for a workbook name (as
	// XlsName.Scope). The reader is left on the element's last node (its end tag, or the element itself when empty).
	private string[] ReadDefinedName(XmlReader reader)
	{
		string name = reader.GetAttribute(WorksheetXmlWriter5.DefinedNameAttribute);
		string sheetIndex = reader.GetAttribute(WorksheetXmlWriter5.LocalSheetIdAttr);
		string scope = string.Empty;
		if (sheetIndex != null)
			scope = workbook.Worksheets[int.Parse(sheetIndex)].Name;

		StringBuilder formula = new StringBuilder();
		if (!reader.IsEmptyElement)
		{
			reader.Read();
			while (reader.NodeType != XmlNodeType.EndElement)
			{
				if (reader.NodeType == XmlNodeType.Text || reader.NodeType == XmlNodeType.CDATA
					|| reader.NodeType == XmlNodeType.SignificantWhitespace)
					formula.Append(reader.Value);
				reader.Read();
			}
		}
		return new string[] { name, formula.ToString(), scope };
	}
}

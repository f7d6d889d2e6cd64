// Rest of SheetXmlWriter6 (the VML drawing part writer of a sheet), written from its callers: the hashed names
// SheetXmlWriter6.WriteShape/.WriteDrawing/.WriteSheetData/.BuildWorkbookBlock/.WriteChildElements and SheetXmlWriter6.WriteSheetElement give to SheetXmlWriter6.cs's own fields. They follow the fields'
// declaration order (cellWriter, xmlDocument = apkp, savedRecords, extraRecords, namespaceUri = apks, attributeName =
// apkt, XmlPrefix = apku), and the uses agree: apkp.DocumentElement as xmlDocument.DocumentElement; apks for the shape,
// fill and stroke elements; apkt for the attributes the twin lines (.2:53 and .5:18) qualify with attributeName; apku for
// the client data children .3 appends under XmlPrefix. Further on, aplb = skipFormulaBlock (.6 sets it in the branch after
// those that set hasFixedRows and hasFixedCells, the three flags WriteSheetParts tests) and apld = nodeCounter (.5's
// running shape index).
using System.Xml;

internal partial class SheetXmlWriter6
{
	private XmlDocument apkp
	{
		get { return xmlDocument; }
	}

	private string apks
	{
		get { return namespaceUri; }
	}

	private string apkt
	{
		get { return attributeName; }
	}

	private string apku
	{
		get { return XmlPrefix; }
	}

	private bool aplb
	{
		get { return skipFormulaBlock; }
		set { skipFormulaBlock = value; }
	}

	private int apld
	{
		get { return nodeCounter; }
		set { nodeCounter = value; }
	}
}

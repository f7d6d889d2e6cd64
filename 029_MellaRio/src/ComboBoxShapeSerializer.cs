using System;
using System.Xml;

internal class ComboBoxShapeSerializer : ShapeXmlWriter3 {

	public override void Serialize(System.Xml.XmlWriter writer, MellaRio.Core.Spreadsheet.Shapes.XlsShape shape, WorksheetPartWriter partWriter, MellaRio.Core.Spreadsheet.XmlSerialization.RelationsCollection relations)
	{
		MellaRio.Core.Spreadsheet.Shapes.XlsComboBoxShape comboBox = shape as MellaRio.Core.Spreadsheet.Shapes.XlsComboBoxShape;
		if (comboBox.ComboType == MellaRio.ExcelComboType.AutoFilter)
		{
			return;
		}
		writer.WriteStartElement("control", "urn:schemas-microsoft-com:office:office");
		string str = '#' + string.Format("relId{0}", shape.InnerSpRecord.Instance);
		string str2 = string.Format("_x0000_s{0}", shape.ShapeId);
		writer.WriteAttributeString("name", str2);
		writer.WriteAttributeString("r:id", str);
		string str3 = "left:" + shape.Left;
		string str4 = "top:" + shape.Top;
		string str5 = "width:" + shape.Width;
		string str6 = "height:" + shape.Height;
		string val = string.Format("pointer-events:none;position:absolute;{0};{1};{2};{3}", new object[] { str3, str4, str5, str6 });
		writer.WriteAttributeString("style", val);
		WriteComboBoxData(writer, shape as MellaRio.Core.Spreadsheet.Shapes.XlsComboBoxShape);
		writer.WriteEndElement();
	}

	public override void Deserialize(System.Xml.XmlWriter writer, Type type)
	{
		int num = 201;
		writer.WriteStartElement("ClassInfo", "urn:schemas-microsoft-com:office:office");
		string val = string.Format("0x{0}", 201);
		writer.WriteAttributeString("cl:ClassID", val);
		writer.WriteAttributeString("xmlns", "urn:schemas-microsoft-com:office:office");
		writer.WriteAttributeString("Version", "urn:schemas-microsoft-com:office:office", num.ToString());
		writer.WriteAttributeString("w10", "urn:schemas-microsoft-com:office:word");
		writer.WriteStartElement("font", "http://schemas.microsoft.com/office/word/2003/wordml");
		writer.WriteAttributeString("xmlns", "http://schemas.microsoft.com/office/word/2003/wordml");
		writer.WriteEndElement();
		writer.WriteStartElement("f", "http://schemas.microsoft.com/office/word/2003/wordml");
		writer.WriteAttributeString("xmlns", "http://schemas.microsoft.com/office/word/2003/wordml");
		writer.WriteAttributeString("pr", "http://schemas.microsoft.com/office/word/2003/wordml", "eq");
		writer.WriteAttributeString("w10", "urn:schemas-microsoft-com:office:word");
		writer.WriteAttributeString("st1", "urn:schemas-microsoft-com:office:smarttags");
		writer.WriteAttributeString("deg", "http://schemas.microsoft.com/office/word/2003/wordml", "zero");
		writer.WriteEndElement();
		writer.WriteStartElement("rad", "http://schemas.microsoft.com/office/word/2003/wordml");
		writer.WriteAttributeString("pr", "http://schemas.microsoft.com/office/word/2003/wordml", "one");
		writer.WriteAttributeString("xmlns", "http://schemas.microsoft.com/office/word/2003/wordml");
		writer.WriteEndElement();
		writer.WriteEndElement();
	}

	private void WriteComboBoxData(System.Xml.XmlWriter writer, MellaRio.Core.Spreadsheet.Shapes.XlsComboBoxShape comboBox)
	{
		writer.WriteStartElement("comboBox", "urn:schemas-microsoft-com:office:office");
		writer.WriteAttributeString("w10", "urn:schemas-microsoft-com:office:word");
		writer.WriteElementString("PrintOject", "urn:schemas-microsoft-com:office:office", (!comboBox.IsMoveWithCell).ToString());
		writer.WriteElementString("Disabled", "urn:schemas-microsoft-com:office:office", (!comboBox.IsSizeWithCell).ToString());
		// the LCT value of a combo box (ShapeXmlWriter3.GetLctValue) is held nowhere
#if MELLARIO_UNSETTLED_COMBOBOX_LCT
		string val = ShapeXmlWriter3.GetLctValue(comboBox);
		writer.WriteElementString("LCT", "urn:schemas-microsoft-com:office:office", val);
#endif
		writer.WriteElementString("VTEdit", "urn:schemas-microsoft-com:office:office", "0");
		MellaRio.Core.IXLSRange linkedCell = comboBox.LinkedCell;
		if (linkedCell != null)
		{
			writer.WriteElementString("Link", "urn:schemas-microsoft-com:office:office", linkedCell.RangeAddress);
		}
		writer.WriteElementString("ComboStyle", "urn:schemas-microsoft-com:office:office", "0");
		writer.WriteElementString("RTL", "urn:schemas-microsoft-com:office:office", "0");
		writer.WriteElementString("ValidateFirst", "urn:schemas-microsoft-com:office:office", "0");
		writer.WriteElementString("AutoFill", "urn:schemas-microsoft-com:office:office", "0");
		writer.WriteElementString("AutoLine", "urn:schemas-microsoft-com:office:office", "0");
		writer.WriteElementString("AutoPict", "urn:schemas-microsoft-com:office:office", "0");
		MellaRio.Core.IXLSRange listFillRange = comboBox.ListFillRange;
		if (listFillRange != null)
		{
			writer.WriteElementString("ListRang", "urn:schemas-microsoft-com:office:office", listFillRange.RangeAddressLocal);
		}
		writer.WriteElementString("Selected", "urn:schemas-microsoft-com:office:office", comboBox.SelectedIndex.ToString());
		if (!comboBox.Display3DShading)
		{
			writer.WriteElementString("Flat", "urn:schemas-microsoft-com:office:office", string.Empty);
		}
		writer.WriteElementString("DDVScroll", "urn:schemas-microsoft-com:office:office", MellaRio.ExcelListSelectionType.Single.ToString());
		writer.WriteElementString("Colored", "urn:schemas-microsoft-com:office:office", "0");
		writer.WriteElementString("TextStyle", "urn:schemas-microsoft-com:office:office", ComboBoxKinds.DropStyles.Combo.ToString());
		writer.WriteElementString("DDLCount", "urn:schemas-microsoft-com:office:office", comboBox.DropDownLines.ToString());
		writer.WriteEndElement();
	}
}

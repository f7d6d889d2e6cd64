using System;
using System.IO;
using Spire.CompoundFile.Doc;
using WelriTec.Collections;
using WelriTec.Fields;
using WelriTec.Interface;
using WelriTec.Documents;

internal partial class DocumentXmlWriter : IDisposable
{
	private string GetFontStyleName(EmbeddedFontStyle style)
	{
		switch (style)
		{
		case EmbeddedFontStyle.Regular:
			return "embeddedFontItalic";
		case EmbeddedFontStyle.Bold:
			return "embeddedFontRegular";
		case EmbeddedFontStyle.Italic:
			return "embeddedFontRegular";
		case EmbeddedFontStyle.BoldItalic:
			return "embeddedFontBoldItalic";
		}
		throw new ArgumentException("style");
	}

	private void WriteDocumentPart()
	{
		MemoryStream memoryStream = new MemoryStream(5000);
		xmlWriter = CreateXmlWriter(memoryStream);
		xmlWriter.WriteStartElement("Settings", "http://schemas.openxmlformats.org/wordprocessingml/2006/main", "http://schemas.openxmlformats.org/wordprocessingml/2006/main");
		xmlWriter.WriteAttributeString("Ignorable", "http://schemas.openxmlformats.org/markup-compatibility/2006", null, "w14 w15");
		xmlWriter.WriteAttributeString("wpc", "http://schemas.microsoft.com/office/word/2010/wordprocessingCanvas", null, "http://schemas.microsoft.com/office/word/2010/wordprocessingCanvas");
		xmlWriter.WriteAttributeString("cx", "http://schemas.microsoft.com/office/drawing/2014/chartex", null, "http://schemas.microsoft.com/office/drawing/2014/chartex");
		xmlWriter.WriteAttributeString("cx1", "http://schemas.microsoft.com/office/drawing/2015/9/8/chartex", null, "http://schemas.microsoft.com/office/drawing/2015/9/8/chartex");
		xmlWriter.WriteAttributeString("cx2", "http://schemas.microsoft.com/office/drawing/2015/10/21/chartex", null, "http://schemas.microsoft.com/office/drawing/2015/10/21/chartex");
		xmlWriter.WriteAttributeString("cx3", "http://schemas.microsoft.com/office/drawing/2016/5/9/chartex", null, "http://schemas.microsoft.com/office/drawing/2016/5/9/chartex");
		xmlWriter.WriteAttributeString("cx4", "http://schemas.microsoft.com/office/drawing/2016/5/10/chartex", null, "http://schemas.microsoft.com/office/drawing/2016/5/10/chartex");
		xmlWriter.WriteAttributeString("cx5", "http://schemas.microsoft.com/office/drawing/2016/5/11/chartex", null, "http://schemas.microsoft.com/office/drawing/2016/5/11/chartex");
		xmlWriter.WriteAttributeString("cx6", "http://schemas.microsoft.com/office/drawing/2016/5/12/chartex", null, "http://schemas.microsoft.com/office/drawing/2016/5/12/chartex");
		xmlWriter.WriteAttributeString("cx7", "http://schemas.microsoft.com/office/drawing/2016/5/13/chartex", null, "http://schemas.microsoft.com/office/drawing/2016/5/13/chartex");
		xmlWriter.WriteAttributeString("cx8", "http://schemas.microsoft.com/office/drawing/2016/5/14/chartex", null, "http://schemas.microsoft.com/office/drawing/2016/5/14/chartex");
		xmlWriter.WriteAttributeString("aink", "http://schemas.microsoft.com/office/drawing/2016/ink", null, "http://schemas.microsoft.com/office/drawing/2016/ink");
		xmlWriter.WriteAttributeString("am3d", "http://schemas.microsoft.com/office/drawing/2017/model3d", null, "http://schemas.microsoft.com/office/drawing/2017/model3d");
		xmlWriter.WriteAttributeString("o", "urn:schemas-microsoft-com:office:office", null, "urn:schemas-microsoft-com:office:office");
		xmlWriter.WriteAttributeString("oel", "http://schemas.microsoft.com/office/2019/extlst", null, "http://schemas.microsoft.com/office/2019/extlst");
		xmlWriter.WriteAttributeString("r", "http://schemas.openxmlformats.org/officeDocument/2006/relationships", null, "http://schemas.openxmlformats.org/officeDocument/2006/relationships");
		WriteBackground(msg.Background);
		WriteSections();
		xmlWriter.WriteEndElement();
		xmlWriter.Flush();
		compoundFile.llx("word/settings.xml", memoryStream, false, FileAttributes.Archive);
	}

	private void WriteFontTablePart()
	{
		MemoryStream memoryStream = new MemoryStream();
		xmlWriter = CreateXmlWriter(memoryStream);
		xmlWriter.WriteStartElement("fonts", "http://schemas.openxmlformats.org/officeDocument/2006/extended-properties");
		WriteCustomProperty(memoryStream, NextIdString(), "navn", "msimg32");
		xmlWriter.WriteEndElement();
		xmlWriter.Flush();
		compoundFile.llx("docProps/app.xml", memoryStream, false, FileAttributes.Archive);
	}

	private void WriteVbaProjectPart()
	{
		compoundFile.llx("word/vbaProject.bin", msg.VbaProject, false, FileAttributes.Archive);
	}
}

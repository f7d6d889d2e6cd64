/*
 * Loads one XML entry from the workbook's package archive, sets an attribute on selected direct
 * children of the root element to the value given at construction, and writes the result as a new
 * entry to an ArchiveWriter. Apply runs these steps in order and keeps the document in a field
 * between them.
 */
using System;
using System.IO;
using System.Xml;

internal class XmlStyleEditor
{
	private WorkbookModel workbook;
	private XmlDocument document;
	private string attributeValue;

	internal XmlStyleEditor(WorkbookModel workbook, string attributeValue)
	{
		this.workbook = workbook;
		this.attributeValue = attributeValue;
	}

	internal void Apply(ArchiveWriter options, string entryName)
	{
		PackageArchive entries = workbook.rne.awvh;
		ArchiveEntry entry = entries.fcw(entryName);
		Stream stream = entries.fcd(entry);
		document = XmlHelper.LoadFromStream(stream);
		stream.Close();
		UpdateAttributes();
		WriteDocument(options, entryName);
	}

	private void UpdateAttributes()
	{
		XmlNodeList childNodes = document.DocumentElement.ChildNodes;
		for (int i = 0; i < childNodes.Count; i++)
		{
			XmlElement element = childNodes[i] as XmlElement;
			if (element == null || !(element.LocalName == ""))
			{
				continue;
			}
			XmlAttribute attribute = element.GetAttributeNode("");
			if (attribute != null)
			{
				attribute.Value = attributeValue;
			}
		}
	}

	private void WriteDocument(ArchiveWriter options, string entryName)
	{
		MemoryStream memoryStream = new MemoryStream();
		document.Save((Stream)memoryStream);
		// The size check runs before any bytes reach the archive.
		if (memoryStream.Length >= 2147483647L)
		{
			throw new FormulaException3(ErrorCode.FileTooLarge, "");
		}
		ArchiveEntry entry = options.aupw(entryName);
		entry.gwr(DateTime.Now);
		// Save leaves the stream at its end, so it is rewound before copying.
		memoryStream.Position = 0L;
		byte[] buffer = new byte[1024];
		int count;
		// The final Read returns 0, so one zero-length Write happens before the loop ends.
		do
		{
			count = memoryStream.Read(buffer, 0, buffer.Length);
			options.Write(buffer, 0, count);
		}
		while (count > 0);
		options.Flush();
	}
}

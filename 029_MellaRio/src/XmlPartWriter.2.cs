/*
 * Reads an XML entry from the package archive, adjusts attributes on its root according to the
 * view options, and writes the result raw to the output.
 */
using System.IO;
using System.Xml;

internal class XmlPartWriter
{
	private Workbook4 source;

	private Workbook3 workbook;

	private XmlDocument document;

	private ViewOptions options;

	private string text = "";

	internal XmlPartWriter(Workbook4 A_0, ViewOptions A_1)
	{
		source = A_0;
		workbook = A_0.zik;
		options = A_1;
	}

	/// <summary>
	/// Leaves source and options null, and WritePart reads both.
	/// </summary>
	internal XmlPartWriter(Workbook3 A_0)
	{
		workbook = A_0;
	}

	internal void WritePart(XmlTextWriter A_0)
	{
		PackageArchive archive = source.zix;
		// The entry is looked up by options.Title.
		SequenceUpdater entry = archive.fcw(options.Title);
		Stream stream = archive.fcd(entry);
		document = XmlHelper2.LoadDocumentFromStream(stream);
		// Closed before any output, so the loaded document no longer depends on the archive
		// stream.
		stream.Close();
		UpdateRootAttributes();
		A_0.WriteRaw(XmlHelper2.GetInnerXml(document));
		A_0.Flush();
	}

	private void UpdateRootAttributes()
	{
		XmlElement xmlElement = document.DocumentElement;
		// The "c" and "f" attributes are removed before the option-driven ones are added, so a
		// reused entry never keeps stale values.
		XmlHelper2.RemoveAttribute(xmlElement, "c");
		XmlHelper2.RemoveAttribute(xmlElement, "f");
		if (!options.IsEnabled())
		{
			AddAttribute(xmlElement, "mc", "");
		}
		if (!options.IsVisible())
		{
			AddAttribute(xmlElement, "b", "");
		}
	}

	private void AddAttribute(XmlElement A_0, string A_1, string A_2)
	{
		XmlAttribute xmlAttribute = document.CreateAttribute(A_1);
		xmlAttribute.Value = A_2;
		// XmlAttributeCollection.Append replaces an existing attribute of the same name, so
		// repeated calls leave one copy.
		A_0.Attributes.Append(xmlAttribute);
	}

	private void AddAttribute(XmlElement A_0, string A_1, string A_2, string A_3, string A_4)
	{
		XmlAttribute xmlAttribute = document.CreateAttribute(A_1, A_2, A_3);
		xmlAttribute.Value = A_4;
		A_0.Attributes.Append(xmlAttribute);
	}

	private XmlElement AddElement(XmlElement A_0, string A_1, string A_2, string A_3)
	{
		// Created through this document because XmlDocument rejects appending nodes that another
		// document owns.
		XmlElement xmlElement = document.CreateElement(A_1, A_2, A_3);
		A_0.AppendChild(xmlElement);
		return xmlElement;
	}

	private XmlElement AddElement(XmlElement A_0, string A_1)
	{
		XmlElement xmlElement = document.CreateElement(A_1);
		A_0.AppendChild(xmlElement);
		return xmlElement;
	}
}

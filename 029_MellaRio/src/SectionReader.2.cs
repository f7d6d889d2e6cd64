/*
 * Reads one section element and stores each of its extension entries in a CustomDataStore taken
 * from the registry's host when the reader is built. TryReadSection calls ReadStart, which adds
 * two namespaces to the name table and checks the root element. Matching child containers go to
 * ReadItems, which wraps each non-empty element as an ExtensionItem holding its namespace, local
 * name and inner XML.
 */
using System.Xml;
using MellaRio.Core.Spreadsheet.Collections;

internal partial class SectionReader
{
	private SheetRegistry registry;

	private string mainNamespace;

	private string relNamespace;

	private CustomDataStore customData;

	internal CustomDataStore Records
	{
		get
		{
			return customData;
		}
	}

	internal SectionReader(SheetRegistry A_0)
	{
		registry = A_0;
		// The store is fetched once, so items from every call accumulate in it.
		customData = registry.Host.GetCustomDataStore();
	}

	internal bool TryReadSection(XmlTextReader A_0, int A_1)
	{
		int c = 3;
		bool flag = ReadStart(A_0, A_1);
		if (!flag)
		{
			return false;
		}
		if (A_0.IsEmptyElement)
		{
			// An empty section returns false even after a successful start check.
			return false;
		}
		A_0.Read();
		while (A_0.NodeType != XmlNodeType.EndElement)
		{
			A_0.MoveToContent();
			if (A_0.NodeType != XmlNodeType.Element)
			{
				A_0.Skip();
				continue;
			}
			// When A_1 is 1, every child element is treated as an item container.
			if (A_1 == 1 || A_0.LocalName == RecordTableEnumerator.b("", c))
			{
				ReadItems(A_0);
			}
			else
			{
				A_0.Skip();
			}
		}
		return true;
	}

	internal void ReadItems(XmlTextReader A_0)
	{
		if (A_0.IsEmptyElement)
		{
			A_0.Skip();
			return;
		}
		A_0.Read();
		while (A_0.NodeType != XmlNodeType.EndElement)
		{
			A_0.MoveToContent();
			if (A_0.NodeType != XmlNodeType.Element)
			{
				A_0.Skip();
				continue;
			}
			// Empty item elements are dropped and not stored.
			if (A_0.IsEmptyElement)
			{
				A_0.Skip();
				continue;
			}
			ExtensionItem item = new ExtensionItem(customData);
			item.NamespaceUri = A_0.NamespaceURI;
			item.SetName(A_0.LocalName);
			// ReadInnerXml also moves the reader past the item's end tag, so no Skip is needed.
			item.SetXml(A_0.ReadInnerXml());
			customData.Add(item);
		}
		A_0.ReadEndElement();
	}

	private bool ReadStart(XmlTextReader A_0, int A_1)
	{
		int c = 17;
		A_0.WhitespaceHandling = WhitespaceHandling.Significant;
		XmlNameTable nameTable = A_0.NameTable;
		mainNamespace = nameTable.Add(RecordTableEnumerator.b("", c));
		relNamespace = nameTable.Add(RecordTableEnumerator.b("", c));
		A_0.MoveToContent();
		if (A_0.NodeType == XmlNodeType.Element && object.ReferenceEquals(A_0.NamespaceURI, mainNamespace) && A_0.LocalName == RecordTableEnumerator.b("", c))
		{
			return true;
		}
		// When A_1 is 1 the root check is ignored and reading continues.
		return A_1 == 1;
	}
}

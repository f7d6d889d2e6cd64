/*
 * Captures the direct child elements of a loaded XML document as markup strings, together with the
 * root's namespace, and stores them on the workbook.
 */
using System.Xml;

internal class XmlElementCopier
{
	private SheetRegistry registry;

	private Workbook3 workbook;

	private string partName;

	private XmlDocument document;

	internal XmlElementCopier(SheetRegistry A_0, string A_1)
	{
		registry = A_0;
		workbook = A_0.Host;
		partName = A_1;
	}

	internal XmlElementCopier(Workbook3 A_0, string A_1)
	{
		workbook = A_0;
		partName = A_1;
	}

	internal void SetDocument(XmlDocument A_0)
	{
		document = A_0;
		CopyElements();
	}

	private void CopyElements()
	{
		// A document without a root leaves the workbook's stored snapshot untouched.
		XmlElement documentElement = document.DocumentElement;
		if (documentElement == null)
		{
			return;
		}
		ElementSnapshot snapshot = new ElementSnapshot();
		foreach (XmlNode childNode in documentElement.ChildNodes)
		{
			XmlElement xmlElement = childNode as XmlElement;
			// Text, comment and whitespace children are skipped; only elements are kept, in
			// document order.
			if (xmlElement != null)
			{
				snapshot.acjt.Add(xmlElement.OuterXml);
			}
		}
		snapshot.acju = documentElement.NamespaceURI;
		// Replaces any earlier snapshot rather than merging with it.
		workbook.acya = snapshot;
	}
}

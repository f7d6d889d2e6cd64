/*
 * Both methods read the file at path A_0 through FileSource into a DocFileContext and register
 * four filters on one FilterCollection, each attached to that same loaded context. An
 * XmlTreeWriter then fills a new XmlDocument, which is saved to path A_1. ExportDocument adds a
 * declaration and a processing instruction and saves directly, while ExportFormatted writes
 * indented UTF-8 text.
 */
using System.Text;
using System.Xml;


internal class SampleExporter
{
	/** <summary>
	 Gets XML from PDF document.
	 </summary>
	 **/
	static internal void ExportDocument(string A_0, string A_1)
	{
		int stringKey = 5;
		FileSource source = new FileSource();
		source.Open(A_0);
		DocFileContext context = new DocFileContext();
		context.Load(source);
		FilterCollection filters = new FilterCollection();
		filters.Add(new ContentFilter());
		filters.GetContentFilter().Attach(context);
		filters.Add(new StructureFilter());
		filters.GetStructureFilter().Attach(context);
		filters.Add(new ResourceFilter());
		filters.GetResourceFilter().Attach(context);
		filters.Add(new ReferenceFilter());
		// ReferenceFilter is the only filter attached with a second argument, passed as a null
		// BlipFactory.
		filters.GetReferenceFilter().Attach(context, (BlipFactory)null);
		System.Xml.XmlDocument document = new System.Xml.XmlDocument();
		System.Xml.XmlDeclaration declaration = document.CreateXmlDeclaration(LanvoDex.Actions.PdfNamedAction.b("", stringKey), null, null);
		declaration.Encoding = LanvoDex.Actions.PdfNamedAction.b("", stringKey);
		declaration.Standalone = LanvoDex.Actions.PdfNamedAction.b("", stringKey);
		// The declaration is appended while the document is still empty, because XmlDocument
		// accepts a declaration only as its first node; the processing instruction and the root
		// come after it.
		document.AppendChild(declaration);
		document.AppendChild(document.CreateProcessingInstruction(LanvoDex.Actions.PdfNamedAction.b("", stringKey), string.Format(LanvoDex.Actions.PdfNamedAction.b("", stringKey), LanvoDex.Actions.PdfNamedAction.b("", stringKey))));
		XmlTreeWriter treeWriter = new XmlTreeWriter();
		treeWriter.SetDocument(document);
		XmlExportNode rootNode = new XmlExportNode(LanvoDex.Actions.PdfNamedAction.b("", stringKey), filters);
		treeWriter.Write(rootNode);
		document.Save(A_1);
	}
	/** <summary>
	 Gets XML from PDF document as text.
	 </summary>
	 **/
	static internal void ExportFormatted(string A_0, string A_1)
	{
		FileSource source = new FileSource();
		source.Open(A_0);
		DocFileContext context = new DocFileContext();
		context.Load(source);
		FilterCollection filters = new FilterCollection();
		filters.Add(new ContentFilter());
		filters.GetContentFilter().Attach(context);
		filters.Add(new StructureFilter());
		filters.GetStructureFilter().Attach(context);
		filters.Add(new ResourceFilter());
		filters.GetResourceFilter().Attach(context);
		filters.Add(new ReferenceFilter());
		filters.GetReferenceFilter().Attach(context, (BlipFactory)null);
		System.Xml.XmlDocument document = new System.Xml.XmlDocument();
		XmlTreeWriter treeWriter = new XmlTreeWriter();
		treeWriter.SetIndented(true);
		treeWriter.SetDocument(document);
		// The root comes from the collection's root through ContentStream.Create, and the cast
		// throws InvalidCastException if the result is not an XmlExportNode.
		treeWriter.Write((XmlExportNode)ContentStream.Create(filters.GetRoot()));
		System.Xml.XmlTextWriter writer = null;
		try {
		writer = new System.Xml.XmlTextWriter(A_1, System.Text.Encoding.UTF8);
		writer.Formatting = System.Xml.Formatting.Indented;
		document.Save(writer);
		} finally {
		// The writer stays null if its constructor throws, so this check keeps the finally block
		// from failing; Close releases the output file even when Save throws.
		if (writer != null)
		{
		writer.Close();
		}
		}
	}
}

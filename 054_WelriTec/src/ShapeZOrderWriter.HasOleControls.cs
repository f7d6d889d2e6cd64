// Written from its caller (the WordML writer WordMlWriter: the w:wordDocument attributes in WriteDocument, the
// namespace declarations in WriteNamespaces and the element names in QualifyName; its out rendering WordMlWriter.2.cs:161/188/
// 192/732 names them HasOleControls, NamespaceIndexes and SchemaLocations of the export context's namespace settings): the flag
// for ActiveX controls in the document and the tables of custom XML namespaces (namespace URI to prefix index, namespace URI to
// schema location) that the writer reads. Nothing in any rendering sets the flag or fills the tables: the flag keeps its default,
// the tables start empty as the context's other tables do (Bookmarks), so no custom namespace is declared and custom XML
// elements keep their local names.
using System.Collections;

internal partial class ShapeZOrderWriter
{
	internal bool HasOleControls;

	internal Hashtable listCountBase = new Hashtable();

	internal Hashtable styleIndexByName = new Hashtable();
}

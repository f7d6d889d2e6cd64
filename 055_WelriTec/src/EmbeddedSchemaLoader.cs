/*
 * Reads XML schemas from resources embedded in the executing assembly. One schema is read straight
 * from its stream, and the other is first loaded as an XmlDocument and then handed to the base
 * class's ReadSchema. The resolver override serves one namespace from embedded resources.
 */
using System.IO;
using System.Reflection;
using System.Xml;
using System.Xml.Schema;

/// <summary>
/// Loads XML schemas from resources embedded in the assembly.
/// </summary>
internal class EmbeddedSchemaLoader : SchemaResourceBase
{
	protected const string ResourceNamespace = "WelriTec.Resources";

	public static XmlSchema LoadSchema()
	{
		Stream stream = OpenResourceStream(WelriTec.Collections.ColumnCollection.b("", 10));
		return XmlSchema.Read(stream, new ValidationEventHandler(SchemaResourceBase.OnValidationEvent));
	}

	public XmlSchema LoadDocumentSchema()
	{
		Stream stream = OpenResourceStream(WelriTec.Collections.ColumnCollection.b("", 7));
		XmlDocument document = SchemaResourceBase.LoadXmlDocument(stream);
		return ReadSchema(document);
	}

	protected static Stream OpenResourceStream(string name)
	{
		Assembly assembly = Assembly.GetExecutingAssembly();
		// The name is appended to a fixed prefix; GetManifestResourceStream returns null when no
		// resource has that name.
		return assembly.GetManifestResourceStream(WelriTec.Collections.ColumnCollection.b("", 1) + name);
	}

	protected override Stream ResolveStream(string name, string ns)
	{
		// Only this namespace is served from embedded resources; any other falls back to the base
		// lookup.
		if (ns == WelriTec.Collections.ColumnCollection.b("", 8))
		{
			return OpenResourceStream(name);
		}
		return base.ResolveStream(name, ns);
	}
}

/*
 * Loads XML schemas embedded in the assembly under the WelriTec.Resources prefix, and redirects
 * references made from Schema.xsd to other embedded resources.
 */
using System.IO;

using System.Xml;
using System.Xml.Schema;

internal class SchemaProvider : XmlResolverBase
{
	protected const string ResourceNamespace = "WelriTec.Resources";

	public static XmlSchema LoadSchema()
	{
		Stream stream = OpenResource("Form.Data.Format.xsd");
		return XmlSchema.Read(stream, new ValidationEventHandler(XmlResolverBase.ᜀ));
	}

	public XmlSchema ReadSchema()
	{
		Stream stream = OpenResource("Schema.xsd");
		XmlDocument xmlDoc = XmlResolverBase.ᜀ(stream);
		return this.ᜀ(xmlDoc);
	}

	protected static Stream OpenResource(string fileName)
	{
		System.Reflection.Assembly executingAssembly = System.Reflection.Assembly.GetExecutingAssembly();
		// The prefix and file name are joined with a dot, so "Schema.xsd" becomes
		// "WelriTec.Resources.Schema.xsd"; a name with no match gives a null stream.
		return executingAssembly.GetManifestResourceStream(ResourceNamespace + "." + fileName);
	}

	protected override Stream ResolveResource(string fileName, string location)
	{
		// Only references made from Schema.xsd are redirected; every other location keeps the base
		// lookup.
		if (location == "Schema.xsd")
		{
			return OpenResource(fileName);
		}
		return base.ResolveResource(fileName, location);
	}
}

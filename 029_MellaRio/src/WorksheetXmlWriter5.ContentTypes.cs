// Written from its callers (WorksheetXmlWriter5.Serialize of the content types part): the Default and Override
// entries of [Content_Types].xml (ECMA-376 Part 2), and the context type the Override call passes.
using System.Collections.Generic;
using System.Xml;

internal partial class WorksheetXmlWriter5
{
    // One element per entry: the entry's key under the attribute given (Extension or PartName), its content type
    // under ContentType.
    private void SerializeAttribute(XmlWriter writer, IDictionary<string, string> items, string keyAttribute,
        string ns, string elementName, AttributeWriteContext context)
    {
        foreach (KeyValuePair<string, string> item in items)
        {
            writer.WriteStartElement(elementName, ns);
            writer.WriteAttributeString(keyAttribute, item.Key);
            writer.WriteAttributeString(ContentTypeAttr, item.Value);
            writer.WriteEndElement();
        }
    }
}

// Passed by the Override entries' call; the callers set nothing on it.
internal class AttributeWriteContext
{
}

/*
 * Sorts the container's nodes into built-in and custom properties, then appends a new empty-named
 * node and writes an XML document rooted at "Relationships" into that node's stream. The output
 * holds one property element per built-in entry, then two empty property elements, then one per
 * custom entry. The table of built-in names is kept in shared LookupTables state and is built on
 * first use. A node named "Title" is dropped: it goes to neither map.
 */
using System.Collections;
using System.Collections.Generic;
using System.Xml.Serialization;

using System.Drawing.Drawing2D;

internal class NodeWriter
{
    /// <summary>
    /// The constructor is private, so the class is used only through its static method.
    /// </summary>
    private NodeWriter()
    {
    }

    public static void WriteNodes(NodeContainer container, bool indent)
    {
        NamedNode node = null;
        BaseWriter writer = null;
        string name = null;
        int index = 0;
        AttributeMap builtInProperties = new AttributeMap();
        AttributeMap customProperties = new AttributeMap();

        foreach (NamedNode item in container.GetNodes())
        {
            // The name is assigned inside the test so the lookup can use it. A node with a null
            // name skips the lookup and is treated as custom.
            if ((name = item.GetName()) != null)
            {
                // Only initialize once
                if (LookupTables.BuiltInPropertyIndex == null)
                {
                    Dictionary<string, int> indexes = new Dictionary<string, int>(9);
                    indexes.Add("Title", 0);
                    indexes.Add("Application", 1);
                    indexes.Add("Manager", 2);
                    indexes.Add("Company", 3);
                    indexes.Add("AppVersion", 4);
                    indexes.Add("Category", 5);
                    indexes.Add("Keywords", 6);
                    indexes.Add("Subject", 7);
                    indexes.Add("Author", 8);
                    LookupTables.BuiltInPropertyIndex = indexes;
                }

                if (LookupTables.BuiltInPropertyIndex.TryGetValue(name, out index))
                {
                    switch (index)
                    {
                        // "Title" maps to index 0. The continue leaves that node out of both maps,
                        // so it is never written.
                        case 0:
                            continue;
                        case 1:
                        case 2:
                        case 3:
                        case 4:
                        case 5:
                        case 6:
                        case 7:
                        case 8:
                            // Built-in entries are keyed by local name, and the value is the name
                            // that matched the table. The continue keeps the node out of the
                            // custom map.
                            builtInProperties[item.GetLocalName()] = item.GetName();
                            continue;
                    }
                }
            }

            // This is reached for a node with a null name or with a name not in the table.
            customProperties.Add(item.GetQualifiedName(), item.GetName());
        }

        node = new NamedNode("", "");
        // The node is appended after the loop has finished, so it is never sorted into either map
        // itself.
        container.GetNodes().Add(node);

        writer = new BaseWriter(node.GetStream(), indent);
        writer.WriteRootStart("Relationships");
        writer.WriteAttribute("xmlns", "http://schemas.openxmlformats.org/package/2006/relationships");

        foreach (DictionaryEntry entry in builtInProperties)
        {
            WriteBuiltInProperty((string)entry.Key, (string)entry.Value, writer);
        }
        // These two empty property elements are written on every run, even when there are no
        // built-in entries.
        WriteBuiltInProperty("", "", writer);
        WriteBuiltInProperty("", "", writer);

        foreach (DictionaryEntry entry in customProperties)
        {
            WriteCustomProperty((string)entry.Key, (string)entry.Value, writer);
        }

        // Ending XML
        writer.WriteDocumentEnd();
    }

    /// <summary>
    /// Writes the same element shape as WriteCustomProperty; the two are kept apart only by which
    /// group they belong to.
    /// </summary>
    private static void WriteBuiltInProperty(string name, string value, BaseWriter writer)
    {
        writer.WriteElementStart("property");
        writer.WriteAttribute("name", name);
        writer.WriteAttribute("value", value);
        writer.WriteElementEnd();
    }
    private static void WriteCustomProperty(string name, string value, BaseWriter writer)
    {
        writer.WriteElementStart("property");
        writer.WriteAttribute("name", name);
        writer.WriteAttribute("value", value);
        writer.WriteElementEnd();
    }
}

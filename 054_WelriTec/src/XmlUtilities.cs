using System;
using System.Collections;
using System.IO;
using System.Text;
using System.Xml;

internal static class XmlUtilities {

    ///<summary>
    ///Create a line writer for the specified stream.
    ///</summary>
    public static XmlTextWriter CreateLineWriter(Stream A_0, Encoding A_1) {
        StreamWriter writer = new StreamWriter(A_0, A_1);
        writer.NewLine = "\n";
        return new XmlTextWriter(writer);
    }

    ///<summary>
    ///Create a XmlReader using the specified variables.
    ///</summary>
    public static XmlReader CreateXmlReader(Stream A_0) {
        XmlReader reader;
        reader = XmlReader.Create(A_0);
        return reader;
    }

    ///<summary>
    ///Create an XmlTextReader to read from a string.
    ///</summary>
    public static XmlTextReader CreateXmlTextReader(string A_0, Hashtable A_1) {
        XmlNameTable nameTable;
        XmlNamespaceManager namespaceManager;
        XmlTextReader textReader;
        nameTable = new System.Xml.NameTable();
        namespaceManager = new XmlNamespaceManager(nameTable);
        if (A_1 != null) {
            foreach (DictionaryEntry entry in A_1) {
                namespaceManager.AddNamespace((string)entry.Key,
                                  (string)entry.Value);
            }
        }
        XmlParserContext context;
        context = new XmlParserContext(nameTable, namespaceManager,
                                                 null,
                                                 XmlSpace.Default);
        textReader = new XmlTextReader(A_0, XmlNodeType.Document,
                                      context);
        textReader.XmlResolver = null;
        return textReader;
    }

    ///<summary>
    ///Create an XmlDocument and load XML from a string.
    ///</summary>
    public static XmlDocument LoadXmlString(string A_0, bool A_1) {
        XmlDocument document;
        document = new XmlDocument();
        document.XmlResolver = null;
        document.PreserveWhitespace = A_1;
        document.LoadXml(A_0);
        return document;
    }

    ///<summary>
    ///Load the XmlDocument from a stream.
    ///</summary>
    public static XmlDocument LoadXmlStream(Stream A_0, bool A_1) {
        XmlDocument document;
        document = new XmlDocument();
        document.XmlResolver = null;
        document.PreserveWhitespace = A_1;
        document.Load(A_0);
        return document;
    }

    ///<summary>
    ///Load the XmlDocument from a URI.
    ///</summary>
    public static void LoadXmlFileSafely(string A_0) {
        XmlDocument document;
        // Load the document
        document = new XmlDocument();
        document.XmlResolver = null;
        document.Load(A_0);
    }

    ///<summary>
    ///Save the XmlDocument to a stream.
    ///</summary>
    public static void SaveXmlToStream(XmlDocument A_0, Stream A_1) {
        A_0.Save(A_1);
    }

    ///<summary>
    ///Get the XmlDocument contents as a string.
    ///</summary>
    public static string GetOuterXml(XmlDocument A_0) {
        return A_0.OuterXml;
    }

    ///<summary>
    ///Execute the XPath query and return the resultant nodes.
    ///</summary>
    public static IList SelectNodeList(XmlElement A_0, string A_1,
                                         Hashtable A_2) {
        ArrayList result;
        XmlNodeList nodes;
        XmlNamespaceManager namespaceManager;
        result = new ArrayList();
        if (A_2 == null) {
            // Execute the select expression without a namespace manager.
            nodes = A_0.SelectNodes(A_1);
        } else {
            namespaceManager = new XmlNamespaceManager(
                                             new System.Xml.NameTable());
            // Build the namespace manager.
            foreach (DictionaryEntry entry in A_2) {
                namespaceManager.AddNamespace((string)entry.Key, (string)entry.Value);
            }
            // Execute the select expression with a namespace manager.
            nodes = A_0.SelectNodes(A_1, namespaceManager);
        }
        // Convert the list of nodes to an array list.
        foreach (XmlNode node in nodes) {
            result.Add(node);
        }
        return result;
    }

    ///<summary>
    ///Execute the XPath query and return the first node.
    ///</summary>
    public static XmlNode SelectSingleNodeWithNamespaces(XmlElement A_0, string A_1,
                                              Hashtable A_2) {
        XmlNode node = null;
        XmlNamespaceManager namespaceManager = null;
        if (A_2 == null) {
            node = A_0.SelectSingleNode(A_1);
        } else {
            namespaceManager = new XmlNamespaceManager(
                                            new System.Xml.NameTable());
            foreach (DictionaryEntry entry in A_2) {
                namespaceManager.AddNamespace((string)entry.Key, (string)entry.Value);
            }
            node = A_0.SelectSingleNode(A_1, namespaceManager);
        }
        return node;
    }
}

/*
 * Chooses a transform mode from the attributes of an XML element read through a ContentReaderBase,
 * then applies that transform to a stream. In canonical mode the stream goes through the XML-DSig
 * C14N transform. In relationship mode, the constructor collects reference IDs from child
 * elements. TransformStream then rebuilds one container element so it holds copies of the elements
 * with those Id values, each marked with the relationship transform URI. Any other mode yields
 * null.
 */
using System.IO;
using System.Security.Cryptography.Xml;
using System.Xml;
internal class SignatureTransformer
{
    private const string C14NTransformUrl = "http://www.w3.org/TR/2001/REC-xml-c14n-20010315";
    private const string RelationshipTransformUrl = "http://schemas.openxmlformats.org/package/2006/RelationshipTransform";
    private readonly ReadMode mode;
    /// <summary>
    /// Filled only in relationship mode and read by TransformStream.
    /// </summary>
    private readonly KeyedObjectSet referenceIds = KeyedObjectSet.Create();
    internal SignatureTransformer(ContentReaderBase reader)
    {
        string algorithm;
        // A missing attribute, or any value other than the two recognised ones, leaves the mode at
        // None.
        if ((algorithm = reader.GetAttribute("q4mVATdJ", null)) != null)
        {
            if (algorithm != "ZlyVwQ")
            {
                if (algorithm == "cDHVlh1SM0YNtA")
                {
                    this.mode = ReadMode.Relationship;
                    // Reads every child of the given name, but only children with the matching
                    // local name contribute an ID.
                    while (reader.ReadChild("GYsZkg"))
                    {
                        if (reader.GetLocalName() == "wrmZurM")
                        {
                            referenceIds.Add(reader.GetAttribute("XvVB8", null));
                        }
                    }
                }
                else
                {
                    this.mode = ReadMode.None;
                }
            }
            else
            {
                this.mode = ReadMode.Canonical;
            }
        }
        else
        {
            this.mode = ReadMode.None;
        }
    }
    internal MemoryStream TransformStream(Stream input)
    {
        MemoryStream result = null;
        // The stream is rewound before reading, so a caller may pass it at any position.
        input.Position = 0L;
        switch (this.mode)
        {
            case ReadMode.Relationship:
                {
                    XmlDocument source = this.LoadDocument(input);
                    input.Position = 0L;
                    // The stream is loaded a second time as a separate document. Source elements
                    // can then be marked and imported into it while the source stays intact.
                    XmlDocument xmlDocument = this.LoadDocument(input);
                    XmlNode xmlNode = xmlDocument.GetElementsByTagName("ZNXVfych")[0];
                    // Only the first element with this tag is cleared and refilled. Its children
                    // are rebuilt in the order of referenceIds.
                    xmlNode.RemoveAll();
                    foreach (string text in this.referenceIds)
                    {
                        // Finds the source element whose Id attribute equals the collected ID.
                        XmlNode xmlNode2 = source.SelectSingleNode(string.Format("//*[@Id=\"{0}\"]", text));
                        XmlAttribute xmlAttribute = xmlNode2.OwnerDocument.CreateAttribute("rsmVw๚");
                        xmlAttribute.Value = "http://schemas.openxmlformats.org/package/2006/RelationshipTransform";
                        xmlNode2.Attributes.Append(xmlAttribute);
                        XmlNode newChild = xmlDocument.ImportNode(xmlNode2, true);
                        xmlNode.AppendChild(newChild);
                    }
                    result = new MemoryStream();
                    // Save leaves the returned stream's position after the written data.
                    xmlDocument.Save(result);
                    break;
                }
            case ReadMode.Canonical:
                {
                    XmlDsigC14NTransform xmlDsigC14NTransform = new XmlDsigC14NTransform();
                    // Clearing the resolver stops the transform from fetching external resources
                    // while canonicalising.
                    xmlDsigC14NTransform.Resolver = null;
                    xmlDsigC14NTransform.LoadInput(input);
                    result = (MemoryStream)xmlDsigC14NTransform.GetOutput(typeof(MemoryStream));
                    break;
                }
        }
        // Stays null in None mode.
        return result;
    }
    private XmlDocument LoadDocument(Stream input)
    {
        XmlDocument xmlDocument = new XmlDocument();
        // No external entities or DTDs are resolved. Preserving whitespace keeps whitespace nodes,
        // so the output matches the input except for the changes made.
        xmlDocument.XmlResolver = null;
        xmlDocument.PreserveWhitespace = true;
        xmlDocument.Load(input);
        return xmlDocument;
    }
}

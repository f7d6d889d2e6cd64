/*
 * Rewrites an XML stream through one of two transforms, chosen once when the resolver is built
 * from a PackagePart. The constructor compares a value read from the part against two decoded
 * strings, fixes transformType and, on the relationship path, gathers strings into references.
 * Canonicalize later reads both fields to return a new MemoryStream, using LoadDocument to parse
 * the input for the relationship path.
 */
using System;
using System.Collections;
using System.Xml;
using System.IO;
using System.Security.Cryptography.Xml;
using WelriTec.Fields.Shape;

internal class TransformResolver
{
    private const string C14nTransformUrl = "http://www.w3.org/TR/2001/REC-xml-c14n-20010315";
    private const string RelationshipTransformUrl = "http://schemas.openxmlformats.org/package/2006/RelationshipTransform";

    /// <summary>
    /// Set once in the constructor; TransformUnknown makes Canonicalize return null.
    /// </summary>
    private readonly TransformType transformType;
    /// <summary>
    /// Filled only on the relationship path; Canonicalize walks it in insertion order, so output
    /// children follow this order.
    /// </summary>
    private readonly ReferenceCollection references;

    internal TransformResolver(PackagePart part)
    {
        // Created before any checks, so the field is non-null even when the transform turns out to
        // be C14n or unknown.
        this.references = ReferenceCollection.__n6b86b273ff34fce19d6b804e();
        int cipherKey = 13;
        string algorithm = part.__nd4735e3a265e16eee03f5971(Spire.CompoundFile.Doc.ClipboardData.b("", cipherKey), null);
        // A null value, or one matching neither decoded string, falls through to TransformUnknown.
        if (algorithm != null)
        {
            if (algorithm == Spire.CompoundFile.Doc.ClipboardData.b("", cipherKey))
            {
                this.transformType = TransformType.TransformC14n;
                return;
            }
            if (algorithm == Spire.CompoundFile.Doc.ClipboardData.b("", cipherKey))
            {
                this.transformType = TransformType.TransformRelationship;
                // Loops while part.__ne7f6c011776e8db7cd330b54 returns true; only steps where
                // part.__n670671cd97404156226e5079 equals the decoded string add a value to
                // references, and other steps are skipped.
                while (part.__ne7f6c011776e8db7cd330b54(Spire.CompoundFile.Doc.ClipboardData.b("", cipherKey)))
                {
                    if (part.__n670671cd97404156226e5079() == Spire.CompoundFile.Doc.ClipboardData.b("", cipherKey))
                    {
                        this.references.__nd4735e3a265e16eee03f5971(part.__nd4735e3a265e16eee03f5971(Spire.CompoundFile.Doc.ClipboardData.b("", cipherKey), null));
                    }
                }
                return;
            }
        }
        this.transformType = TransformType.TransformUnknown;
    }

    internal MemoryStream Canonicalize(Stream stream)
    {
        int cipherKey = 12;
        MemoryStream result = null;
        // Rewinds so the whole input is read wherever the caller left it, which requires a
        // seekable stream.
        stream.Position = 0L;
        switch (this.transformType)
        {
            case TransformType.TransformC14n:
            {
                // LoadInput parses the stream as XML, and GetOutput with typeof(MemoryStream)
                // returns the canonical bytes as a new MemoryStream.
                XmlDsigC14NTransform transform = new XmlDsigC14NTransform();
                transform.LoadInput(stream);
                result = (MemoryStream) transform.GetOutput(typeof(MemoryStream));
                break;
            }
            case TransformType.TransformRelationship:
            {
                // Two separate parses are needed: document supplies the nodes to copy, while
                // document2 becomes the output, so clearing document2's root cannot remove nodes
                // still to be selected; the rewind lets the second Load start from the beginning
                // again.
                XmlDocument document = this.LoadDocument(stream);
                stream.Position = 0L;
                XmlDocument document2 = this.LoadDocument(stream);
                // Takes the first element with the decoded tag name and must find one, or
                // RemoveAll is called on null; RemoveAll drops that element's attributes as well
                // as its children.
                XmlNode root = document2.GetElementsByTagName(Spire.CompoundFile.Doc.ClipboardData.b("", cipherKey))[0];
                root.RemoveAll();
                IEnumerator enumerator = this.references.__n4e07408562bedb8b60ce05c1();
                try
                {
                    while (enumerator.MoveNext())
                    {
                        string str = (string) enumerator.Current;
                        // Each reference string is formatted into an XPath query that must match a
                        // node, since the result is used with no null check.
                        XmlNode element = document.SelectSingleNode(string.Format(Spire.CompoundFile.Doc.ClipboardData.b("", cipherKey), str));
                        // The attribute is added to the node in the source document before import,
                        // so the deep ImportNode copy carries it.
                        XmlAttribute attribute = element.OwnerDocument.CreateAttribute(Spire.CompoundFile.Doc.ClipboardData.b("", cipherKey));
                        attribute.Value = Spire.CompoundFile.Doc.ClipboardData.b("", cipherKey);
                        element.Attributes.Append(attribute);
                        // AppendChild rejects a node owned by another document, so the node is
                        // first imported into document2.
                        XmlNode newChild = document2.ImportNode(element, true);
                        root.AppendChild(newChild);
                    }
                }
                finally
                {
                    // Disposes the enumerator as a foreach loop would, even when a lookup above
                    // throws.
                    IDisposable disposable = enumerator as IDisposable;
                    if (disposable != null)
                    {
                        disposable.Dispose();
                    }
                }
                result = new MemoryStream();
                // Save leaves the stream positioned at its end, so a reader must rewind it first.
                document2.Save(result);
                break;
            }
        }
        return result;
    }

    private XmlDocument LoadDocument(Stream stream)
    {
        XmlDocument document = new XmlDocument();
        // A null resolver stops Load from fetching external DTDs or entities, and keeping
        // whitespace nodes lets the saved output retain the input's layout.
        document.XmlResolver = null;
        document.PreserveWhitespace = true;
        document.Load(stream);
        return document;
    }
}

/// <summary>
/// Reads a transform description from a token reader and applies it to an XML stream. The
/// constructor reads an algorithm attribute and picks canonicalization, relationship filtering or
/// unknown. For relationship filtering it also collects source ids from child entries. Transform
/// then returns a new MemoryStream for the first two kinds, or null for unknown.
/// </summary>
internal class RelationshipTransform {
    private const string C14nAlgorithm = "http://www.w3.org/TR/2001/REC-xml-c14n-20010315";
    private const string RelationshipTransformAlgorithm = "http://schemas.openxmlformats.org/package/2006/RelationshipTransform";

    private readonly WelriTec.Fields.Shape.TransformType transformType;
    /// <summary>
    /// Source ids are filled only by the constructor's relationship branch, and Transform
    /// enumerates them in that order.
    /// </summary>
    private readonly NamespaceList sourceIds;

    internal RelationshipTransform(StreamTokenReader reader) {
        sourceIds = NamespaceList.__n6b86b273ff34fce19d6b804e();
        string algorithm = reader.__nd4735e3a265e16eee03f5971(Spire.CompoundFile.Doc.ClipboardData.b("", 5), (string)null);
        if (algorithm != null) {
            if (algorithm == Spire.CompoundFile.Doc.ClipboardData.b("", 5)) {
                transformType = WelriTec.Fields.Shape.TransformType.TransformC14n;
                return;
            }
            if (algorithm == Spire.CompoundFile.Doc.ClipboardData.b("", 5)) {
                transformType = WelriTec.Fields.Shape.TransformType.TransformRelationship;
                // Walks the transform's child tokens. Only children whose name matches are read,
                // and each one adds its attribute value to the id list.
                while (reader.__ne7f6c011776e8db7cd330b54(Spire.CompoundFile.Doc.ClipboardData.b("", 5))) {
                    if (reader.__n670671cd97404156226e5079() == Spire.CompoundFile.Doc.ClipboardData.b("", 5)) {
                        sourceIds.__nd4735e3a265e16eee03f5971((object)reader.__nd4735e3a265e16eee03f5971(Spire.CompoundFile.Doc.ClipboardData.b("", 5), (string)null));
                    }
                }
                return;
            }
        }
        // Reached when the attribute is missing or matches neither algorithm. Transform then
        // leaves the result null.
        transformType = WelriTec.Fields.Shape.TransformType.TransformUnknown;
    }

    internal System.IO.MemoryStream Transform(System.IO.Stream input) {
        System.IO.MemoryStream result = null;
        // The stream is rewound first, so the same input can be transformed more than once.
        input.Position = 0L;
        switch (transformType) {
        case WelriTec.Fields.Shape.TransformType.TransformC14n:
            System.Security.Cryptography.Xml.XmlDsigC14NTransform c14n = new System.Security.Cryptography.Xml.XmlDsigC14NTransform();
            // A null resolver stops the C14N transform from fetching external resources while
            // reading the input.
            c14n.Resolver = null;
            c14n.LoadInput((object)input);
            result = (System.IO.MemoryStream)c14n.GetOutput(typeof(System.IO.MemoryStream));
            break;
        case WelriTec.Fields.Shape.TransformType.TransformRelationship:
            System.Xml.XmlDocument source = LoadDocument(input);
            // The first load leaves the stream at its end, so it is rewound before the second copy
            // is loaded.
            input.Position = 0L;
            System.Xml.XmlDocument target = LoadDocument(input);
            // Takes the first matching element of the target copy as the root. RemoveAll drops
            // both its children and its attributes before the selected nodes are added back.
            System.Xml.XmlNode root = target.GetElementsByTagName(Spire.CompoundFile.Doc.ClipboardData.b("", 5))[0];
            root.RemoveAll();
            System.Collections.IEnumerator enumerator = sourceIds.__n4e07408562bedb8b60ce05c1();
            try {
                while (enumerator.MoveNext()) {
                    string id = (string)enumerator.Current;
                    // Each id is put into a format string to build an XPath query against the
                    // untouched source copy.
                    System.Xml.XmlNode node = source.SelectSingleNode(string.Format(Spire.CompoundFile.Doc.ClipboardData.b("", 5), (object)id));
                    System.Xml.XmlAttribute attribute = node.OwnerDocument.CreateAttribute(Spire.CompoundFile.Doc.ClipboardData.b("", 5));
                    attribute.Value = Spire.CompoundFile.Doc.ClipboardData.b("", 5);
                    node.Attributes.Append(attribute);
                    // The matched node, with its added attribute, is deep-copied into the target
                    // document, because nodes cannot move between documents directly.
                    System.Xml.XmlNode imported = target.ImportNode(node, true);
                    root.AppendChild(imported);
                }
                result = new System.IO.MemoryStream();
                target.Save((System.IO.Stream)result);
            } finally {
                System.IDisposable disposable = enumerator as System.IDisposable;
                if (disposable != null) {
                    disposable.Dispose();
                }
            }
            break;
        }
        return result;
    }

    /// <summary>
    /// Whitespace is kept so the text is not changed during loading, and a null resolver means no
    /// external entities or DTDs are fetched.
    /// </summary>
    private System.Xml.XmlDocument LoadDocument(System.IO.Stream input) {
        System.Xml.XmlDocument document = new System.Xml.XmlDocument();
        document.XmlResolver = null;
        document.PreserveWhitespace = true;
        document.Load(input);
        return document;
    }
}

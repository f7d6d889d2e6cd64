/*
 * Builds an in-memory XmlSchema from an XML description document read from the assembly's embedded
 * resources. BuildSchema first merges referenced sub-documents, opened through OpenResource, into
 * the main document. It then declares a root element and passes each selected definition node to
 * HandleDefinitions, which makes a complex type through HandleElement or a simple type through
 * HandleAttr. HandleElement fills its compositor through AddElement and Walk, and adds attributes
 * through HandleAttributes. The schema, namespace manager and root fields are set by BuildSchema
 * and read by every handler, so the handlers depend on BuildSchema having run first; each further
 * BuildSchema call replaces all three. ReadSchema is a separate static path that parses an
 * embedded schema directly.
 */
using System.Linq;

internal class SchemaLoader
{
    /// <summary>
    /// This one constant serves as the resource-name prefix, the XPath namespace prefix and URI,
    /// every XPath query, every attribute name and several literal values, so changing it changes
    /// all of these at once.
    /// </summary>
    protected const string XML_DL_PREFIX = "WelriTec.Resources";
    private const string XSD_NAMESPACE = "http://www.w3.org/2001/XMLSchema";
    private const string XSD_NAMESPACE_URI = "http://tempuri.org/DLSMetaSchema.xsd";

    /// <summary>
    /// The type names that are qualified with a namespace.
    /// </summary>
    private readonly string[] complexTypesAttributes;

    /// <summary>
    /// Created anew in each BuildSchema call; every handler appends its types, groups and attribute
    /// groups to this schema's Items in the order it is called.
    /// </summary>
    private System.Xml.Schema.XmlSchema schema;
    /// <summary>
    /// Bound in BuildSchema and passed to every SelectNodes and SelectSingleNode call, including
    /// those in MergeDocuments, so no query may run before BuildSchema sets it.
    /// </summary>
    private System.Xml.XmlNamespaceManager namespaceManager;

    /// <summary>
    /// The root element of the document being read.
    /// </summary>
    private System.Xml.XmlElement root;

    /// <summary>
    /// Initializes a new instance of the <see cref="SchemaLoader"/> class.
    /// </summary>
    public SchemaLoader()
    {
        // All six entries equal the same constant, so the Contains checks in AddElement and
        // HandleAttributes are true only when a type attribute's value equals that constant.
        complexTypesAttributes = new string[] { XML_DL_PREFIX, XML_DL_PREFIX, XML_DL_PREFIX, XML_DL_PREFIX, XML_DL_PREFIX, XML_DL_PREFIX };
    }

    /// <summary>
    /// Reads the DLS meta schema embedded in the assembly.
    /// </summary>
    /// <returns>The parsed DLS meta schema.</returns>
    public static System.Xml.Schema.XmlSchema ReadSchema()
    {
        // LoadResourceStream prepends the prefix a second time, so the manifest name looked up is
        // the prefix, then the prefix again, then "6".
        System.IO.Stream stream = LoadResourceStream(XML_DL_PREFIX + "6");
        // The handler throws on every validation event it receives, because it never checks
        // Severity, so warnings abort the read just as errors do.
        return System.Xml.Schema.XmlSchema.Read(stream, new System.Xml.Schema.ValidationEventHandler(ThrowOnValidationError));
    }

    /// <summary>
    /// Reads the embedded DLS meta schema description and builds a schema from it.
    /// </summary>
    /// <returns>The parsed DLS meta schema.</returns>
    public System.Xml.Schema.XmlSchema LoadEmbeddedSchema()
    {
        // The name is built the same way as in ReadSchema, but with "8", and the content is loaded
        // as plain XML rather than as a schema.
        System.IO.Stream stream = LoadResourceStream(XML_DL_PREFIX + "8");
        System.Xml.XmlDocument xdoc = ReadDocument(stream);
        return this.BuildSchema(xdoc);
    }

    public System.Xml.Schema.XmlSchema BuildSchema(System.Xml.XmlDocument doc)
    {
        // The manager is built over the document's own name table so that the XPath queries match
        // the document's names; the sub-documents merged below are queried through this same
        // manager.
        namespaceManager = new System.Xml.XmlNamespaceManager(doc.NameTable);
        namespaceManager.AddNamespace(XML_DL_PREFIX, XML_DL_PREFIX);
        // Cached so that HandleElement can later resolve base references against the whole merged
        // document.
        root = doc.DocumentElement;

        System.Xml.XmlNodeList bases = root.SelectNodes(
            XML_DL_PREFIX, namespaceManager);

        foreach (System.Xml.XmlNode node in bases)
        {
            // Both values are read from attributes that must be present; a missing attribute makes
            // the indexer return null and the Value read throws NullReferenceException.
            string loc = node.Attributes[XML_DL_PREFIX].Value;
            string ns = node.Attributes[XML_DL_PREFIX].Value;
            // If OpenResource returns null, the StreamReader constructor in ReadDocument throws
            // ArgumentNullException.
            System.IO.Stream st = OpenResource(loc, ns);
            System.Xml.XmlDocument subdoc = ReadDocument(st);
            // Merging happens before any schema object is made, so definitions taken from
            // sub-documents are found by the selection on the lines that follow.
            MergeDocuments(doc, subdoc);
        }
        schema = new System.Xml.Schema.XmlSchema();
        // The element indexer returns the first child element with that name; if there is none,
        // the attribute read below throws NullReferenceException.
        System.Xml.XmlElement rootElement = root[XML_DL_PREFIX];

        System.Xml.Schema.XmlSchemaElement sroot = new System.Xml.Schema.XmlSchemaElement();
        sroot.Name = rootElement.Attributes[XML_DL_PREFIX].Value;
        // The type name is built without a namespace, so it refers to a type in the schema's
        // no-namespace scope.
        sroot.SchemaTypeName = new System.Xml.XmlQualifiedName(rootElement.Attributes[XML_DL_PREFIX].Value);
        schema.Items.Add(sroot);

        System.Xml.XmlNodeList nodes =
            root.SelectNodes(XML_DL_PREFIX, namespaceManager);
        // Definitions are handled in document order, which sets the order of the entries in
        // schema.Items.
        foreach (System.Xml.XmlNode node in nodes)
        {
            HandleDefinitions(node);
        }

        return schema;
    }
    /// <summary>
    /// Returns a stream only when the namespace equals the constant and null in every other case; a
    /// subclass can override it to resolve other namespaces.
    /// </summary>
    protected virtual System.IO.Stream OpenResource(string location, string ns)
    {
        if (ns == XML_DL_PREFIX)
        {
            return LoadResourceStream(location);
        }
        return null;
    }

    /// <summary>
    /// Opens up a doc schema file embedded in the executing assembly.
    /// </summary>
    /// <param name="resource">The name of the resource, without the prefix.</param>
    /// <returns>A valid stream that you can call <see cref="System.Xml.Schema.XmlSchema.Read"/>
    /// with, or null if we couldn't locate the embedded schema.</returns>
    protected static System.IO.Stream LoadResourceStream(string resource)
    {
        // Grab the current assembly..
        System.Reflection.Assembly assembly =
            System.Reflection.Assembly.GetExecutingAssembly();

        // GetManifestResourceStream returns null when no resource of that exact, case-sensitive
        // name is embedded.
        return assembly.GetManifestResourceStream(
            XML_DL_PREFIX + resource);
    }

    /// <summary>
    /// Returns an XmlDocument reading from the specified stream.
    /// </summary>
    /// <param name="stream">The stream to read from.</param>
    /// <returns>An XmlDocument containing the contents of whatever was in
    /// the stream.</returns>
    protected static System.Xml.XmlDocument ReadDocument(System.IO.Stream stream)
    {
        // StreamReader detects a byte-order mark and otherwise decodes as UTF-8; the whole stream
        // is read into a string before parsing.
        System.IO.StreamReader sr = new System.IO.StreamReader(stream);
        string text = sr.ReadToEnd();
        System.Xml.XmlDocument doc = new System.Xml.XmlDocument();
        // With no resolver, LoadXml does not fetch external DTDs or entities named in the
        // document.
        doc.XmlResolver = null;
        doc.LoadXml(text);
        return doc;
    }

    /// <summary>
    /// Throws a <see cref="WelriTec.Documents.DLSException"/> with the specified validation event args {message}.
    /// </summary>
    /// <param name="sender">The sender.</param>
    /// <param name="e">The <see cref="System.Xml.Schema.ValidationEventArgs"/> instance containing the event data.</param>
    protected static void ThrowOnValidationError(object sender, System.Xml.Schema.ValidationEventArgs e)
    {
        // Only the message is passed on; the severity and the exception carried by the event args
        // are dropped.
        throw new WelriTec.Documents.DLSException(e.Message);
    }

    /// <summary>
    /// Handleses the definitions.
    /// </summary>
    /// <param name="node">The node.</param>
    private void HandleDefinitions(System.Xml.XmlNode node)
    {
        // A node without this attribute skips every test and is built as choice content at the
        // end; a node whose value matches no test returns without adding anything.
        System.Xml.XmlAttribute attribute = node.Attributes[XML_DL_PREFIX];
        if (attribute != null)
        {
            string nodeName;
            if ((nodeName = attribute.Value) != null)
            {
                // The tests run in order and the first one that matches returns, so a value that
                // satisfies several tests always takes the earliest branch.
                if (nodeName == XML_DL_PREFIX)
                {
                    // A choice is passed with isSequence false, so HandleElement sets it directly
                    // as the type's particle.
                    HandleElement(new System.Xml.Schema.XmlSchemaChoice(), node, false);
                    return;
                }
                if (nodeName == XML_DL_PREFIX)
                {
                    // A sequence is passed with isSequence true, so HandleElement wraps it in a
                    // named group and an attribute group.
                    HandleElement(new System.Xml.Schema.XmlSchemaSequence(), node, true);
                    return;
                }
                if (nodeName == XML_DL_PREFIX)
                {
                    HandleAttr(node, ContentKind.Enum);
                    return;
                }

                if (nodeName == XML_DL_PREFIX)
                {
                    HandleAttr(node, ContentKind.Regex);
                    return;
                }

                if (nodeName == XML_DL_PREFIX)
                {
                    HandleAttr(node, ContentKind.WhiteSpace);
                    return;
                }

            }
            return;
        }
        // This fallback treats any definition node without the attribute as choice content.
        HandleElement(new System.Xml.Schema.XmlSchemaChoice(), node, false);
    }

    /// <summary>
    /// Handleses the attr.
    /// </summary>
    /// <param name="node">The node.</param>
    /// <param name="type">The type.</param>
    private void HandleAttr(System.Xml.XmlNode node, ContentKind type)
    {
        System.Xml.Schema.XmlSchemaSimpleType stype =
            new System.Xml.Schema.XmlSchemaSimpleType();
        // The simple type is named from an attribute, restricts a base type qualified by the
        // constant, and has facets chosen by the kind.
        stype.Name = node.Attributes[XML_DL_PREFIX].Value;
        System.Xml.Schema.XmlSchemaSimpleTypeRestriction restr =
            new System.Xml.Schema.XmlSchemaSimpleTypeRestriction();
        restr.BaseTypeName = new System.Xml.XmlQualifiedName(
            XML_DL_PREFIX, XML_DL_PREFIX);

        stype.Content = restr;

        switch (type)
        {
            case ContentKind.Regex:
                // SelectSingleNode returns null when no node matches, and the attribute read on
                // the next line then throws NullReferenceException.
                System.Xml.XmlNode reg = node.SelectSingleNode(XML_DL_PREFIX, namespaceManager);
                System.Xml.Schema.XmlSchemaPatternFacet pattern = new System.Xml.Schema.XmlSchemaPatternFacet();
                pattern.Value = reg.Attributes[XML_DL_PREFIX].Value;
                restr.Facets.Add(pattern);
                break;
            case ContentKind.Enum:
                // Each matching node adds one enumeration facet in document order; with zero
                // matches the restriction has no facets and accepts every value of its base type.
                System.Xml.XmlNodeList enums = node.SelectNodes(
                    XML_DL_PREFIX, namespaceManager);
                foreach (System.Xml.XmlNode e in enums)
                {
                    System.Xml.Schema.XmlSchemaEnumerationFacet efacet =
                        new System.Xml.Schema.XmlSchemaEnumerationFacet();
                    efacet.Value = e.Attributes[XML_DL_PREFIX].Value;
                    restr.Facets.Add(efacet);
                }
                break;
            case ContentKind.WhiteSpace:

                System.Xml.XmlNode d = node.SelectSingleNode(
                    XML_DL_PREFIX, namespaceManager);
                System.Xml.Schema.XmlSchemaWhiteSpaceFacet sfacet = new System.Xml.Schema.XmlSchemaWhiteSpaceFacet();
                // The value is copied as given; the schema object model keeps it as a string and
                // does not check it here.
                sfacet.Value = d.Attributes[XML_DL_PREFIX].Value;
                restr.Facets.Add(sfacet);
                break;
            // Any other kind adds no facet, so the type only restricts the base type by name.
            default:
                break;
        }
        schema.Items.Add(stype);
    }

    /// <summary>
    /// Handles the element.
    /// </summary>
    /// <param name="compositor">The compositor.</param>
    /// <param name="node">The node.</param>
    /// <param name="isSequence">Whether the content is a sequence.</param>
    private void HandleElement(System.Xml.Schema.XmlSchemaGroupBase compositor, System.Xml.XmlNode node, bool isSequence)
    {
        System.Xml.Schema.XmlSchemaComplexType comp =
            new System.Xml.Schema.XmlSchemaComplexType();

        // Example: a definition named Item gives a complex type Item, and in the sequence case
        // also a group and an attribute group whose names are Item followed by the constant.
        comp.Name = node.Attributes[XML_DL_PREFIX].Value;

        if (isSequence)
        {
            System.Xml.Schema.XmlSchemaGroupRef sq = new System.Xml.Schema.XmlSchemaGroupRef();
            // Two definitions with the same name would produce two groups with the same name in
            // one schema.
            string uniq = comp.Name + XML_DL_PREFIX;

            sq.RefName = new System.Xml.XmlQualifiedName(uniq);
            comp.Particle = sq;

            System.Xml.Schema.XmlSchemaGroup seq = new System.Xml.Schema.XmlSchemaGroup();
            seq.Name = uniq;
            // The group and the later AddElement and Walk calls share the same compositor object,
            // so children added below end up inside the group.
            seq.Particle = compositor;
            schema.Items.Add(seq);
        }
        else
        {

            comp.Particle = compositor;
            // In the choice case the compositor sits directly on the type with minOccurs 0, so
            // content can be empty.
            comp.Particle.MaxOccursString = XML_DL_PREFIX;
            comp.Particle.MinOccurs = 0;
        }
        // For sequences the group is added to Items before the type that references it.
        schema.Items.Add(comp);

        System.Xml.XmlNodeList nodes =
            node.SelectNodes(XML_DL_PREFIX, namespaceManager);

        foreach (System.Xml.XmlNode child in nodes)
        {
            // Child element declarations are added to the compositor in document order, before any
            // elements produced from bases.
            AddElement(child, compositor);
        }

        System.Xml.XmlNodeList bases = node.SelectNodes(
            XML_DL_PREFIX, namespaceManager);

        foreach (System.Xml.XmlNode bse in bases)
        {
            System.Xml.XmlAttribute loc = bse.Attributes[XML_DL_PREFIX];
            if (loc != null)
            {
                // A base with a location attribute is looked up across the whole merged document
                // through an XPath made of the constant, the location value and the constant; if
                // no node matches, Walk throws NullReferenceException.
                System.Xml.XmlNode dd = root.SelectSingleNode(
                    XML_DL_PREFIX + loc.Value + XML_DL_PREFIX,
                    namespaceManager);
                Walk(dd, compositor);
            }
            else
            {
                // A base without a location attribute is itself treated as the definition to walk.
                Walk(bse, compositor);
            }
        }

        // Attributes go to the type's own collection by default; for sequences they are redirected
        // into the attribute group, and the type gets only a reference to that group.
        System.Xml.Schema.XmlSchemaObjectCollection attrGroupAtts =
            comp.Attributes;

        if (isSequence)
        {
            string attrGroupName = comp.Name + XML_DL_PREFIX;
            System.Xml.Schema.XmlSchemaAttributeGroupRef attrGroupRef =
                new System.Xml.Schema.XmlSchemaAttributeGroupRef();
            attrGroupRef.RefName = new System.Xml.XmlQualifiedName(attrGroupName);

            comp.Attributes.Add(attrGroupRef);

            System.Xml.Schema.XmlSchemaAttributeGroup attrGroup =
                new System.Xml.Schema.XmlSchemaAttributeGroup();
            attrGroup.Name = attrGroupName;
            schema.Items.Add(attrGroup);

            attrGroupAtts = attrGroup.Attributes;
        }

        System.Xml.XmlNodeList attrs = node.SelectNodes(XML_DL_PREFIX, namespaceManager);

        foreach (System.Xml.XmlNode attr in attrs)
        {
            HandleAttributes(attr, attrGroupAtts);
        }

        // This attribute is always added straight to the type's own collection, even for
        // sequences, so it sits beside the group reference and not inside the attribute group.
        System.Xml.Schema.XmlSchemaAttribute enumAttr = new System.Xml.Schema.XmlSchemaAttribute();
        enumAttr.Name = XML_DL_PREFIX;
        enumAttr.SchemaTypeName = new System.Xml.XmlQualifiedName(XML_DL_PREFIX, XML_DL_PREFIX);
        comp.Attributes.Add(enumAttr);
    }

    /// <summary>
    /// Adds an element for the specified node to the compositor.
    /// </summary>
    /// <param name="node">The node.</param>
    /// <param name="compositor">The compositor.</param>
    private void AddElement(System.Xml.XmlNode node, System.Xml.Schema.XmlSchemaGroupBase compositor)
    {
        System.Xml.Schema.XmlSchemaElement element = new System.Xml.Schema.XmlSchemaElement();
        // The name and type attributes are required; if the type attribute is missing, typeAttr is
        // null and the Contains check throws NullReferenceException.
        element.Name = node.Attributes[XML_DL_PREFIX].Value;
        System.Xml.XmlAttribute typeAttr = node.Attributes[XML_DL_PREFIX];

        // A type value found in the list is qualified with the constant as namespace; any other
        // value becomes a name with no namespace.
        if (complexTypesAttributes.Contains(typeAttr.Value))
        {
            element.SchemaTypeName = new System.Xml.XmlQualifiedName(typeAttr.Value, XML_DL_PREFIX);
        }
        else
        {
            element.SchemaTypeName = new System.Xml.XmlQualifiedName(typeAttr.Value);
        }
        compositor.Items.Add(element);
    }

    /// <summary>
    /// Walks the specified node in the DOM tree.
    /// </summary>
    /// <param name="node">The node.</param>
    /// <param name="compositor">The compositor.</param>
    private void Walk(System.Xml.XmlNode node, System.Xml.Schema.XmlSchemaGroupBase compositor)
    {
        // Produces a wrapper element with an anonymous complex type whose sequence has minOccurs 0
        // and holds one child element; the wrapper and the child take their names from node
        // attributes, and the child's type is unqualified.
        System.Xml.Schema.XmlSchemaElement element = new System.Xml.Schema.XmlSchemaElement();
        element.Name = node.Attributes[XML_DL_PREFIX].Value;
        compositor.Items.Add(element);

        System.Xml.Schema.XmlSchemaComplexType anon = new System.Xml.Schema.XmlSchemaComplexType();
        element.SchemaType = anon;
        System.Xml.Schema.XmlSchemaSequence sequence = new System.Xml.Schema.XmlSchemaSequence();
        anon.Particle = sequence;
        anon.Particle.MaxOccursString = XML_DL_PREFIX;
        anon.Particle.MinOccurs = 0;

        System.Xml.Schema.XmlSchemaElement child = new System.Xml.Schema.XmlSchemaElement();
        child.Name = node.Attributes[XML_DL_PREFIX].Value;
        child.SchemaTypeName = new System.Xml.XmlQualifiedName(node.Attributes[XML_DL_PREFIX].Value);
        sequence.Items.Add(child);
    }

    /// <summary>
    /// Handles attributes
    /// </summary>
    /// <param name="node"></param>
    /// <param name="schemaObjectCollection"></param>
    private void HandleAttributes(System.Xml.XmlNode node, System.Xml.Schema.XmlSchemaObjectCollection schemaObjectCollection)
    {
        System.Xml.Schema.XmlSchemaAttribute foo = new System.Xml.Schema.XmlSchemaAttribute();
        foo.Name = node.Attributes[XML_DL_PREFIX].Value;
        System.Xml.XmlAttribute typeAttr = node.Attributes[XML_DL_PREFIX];
        // Unlike the type attribute, this one is optional and is checked for null before use.
        System.Xml.XmlAttribute forcedAttr = node.Attributes[XML_DL_PREFIX];

        if (complexTypesAttributes.Contains(typeAttr.Value))
        {
            foo.SchemaTypeName = new System.Xml.XmlQualifiedName(typeAttr.Value, XML_DL_PREFIX);
        }
        else
        {
            foo.SchemaTypeName = new System.Xml.XmlQualifiedName(typeAttr.Value);
        }

        if (forcedAttr != null)
        {
            // A present attribute pins the schema attribute to that fixed value.
            foo.FixedValue = forcedAttr.Value;
        }
        schemaObjectCollection.Add(foo);
    }

    /// <summary>
    /// Merges the documents.
    /// </summary>
    /// <param name="masterDoc">The master doc.</param>
    /// <param name="subDoc">The sub doc.</param>
    private void MergeDocuments(System.Xml.XmlDocument masterDoc, System.Xml.XmlDocument subDoc)
    {

        // The arguments are swapped on purpose: the sub-document is passed as the source and the
        // master as the target, so definitions flow from the sub-document into the master. The
        // merge runs once for each of the two selections, in turn.
        this.MergeDocuments(subDoc, masterDoc, XML_DL_PREFIX);
        this.MergeDocuments(subDoc, masterDoc, XML_DL_PREFIX);
    }

    /// <summary>
    /// Merges the documents.
    /// </summary>
    /// <param name="masterDoc">The master doc.</param>
    /// <param name="subDoc">The sub doc.</param>
    /// <param name="xpath">The xpath.</param>
    private void MergeDocuments(System.Xml.XmlDocument masterDoc, System.Xml.XmlDocument subDoc, string xpath)
    {
        // Every node selected in the source must carry the name attribute, or the Value read
        // throws NullReferenceException.
        System.Xml.XmlNodeList nodes = masterDoc.DocumentElement.SelectNodes(xpath, namespaceManager);
        foreach (System.Xml.XmlNode node in nodes)
        {
            string name = node.Attributes[XML_DL_PREFIX].Value;
            // The target is searched for a node with the same name by an XPath made of the path,
            // the constant, the name and the constant.
            System.Xml.XmlNode match = subDoc.DocumentElement.SelectSingleNode(xpath + XML_DL_PREFIX + name + XML_DL_PREFIX, namespaceManager);
            if (match == null)
            {
                // A node from another document cannot be appended directly, so a wrapper is
                // created in the target document, the source markup is parsed into it through
                // InnerXml, and its first child is moved to the target root.
                System.Xml.XmlNode newNode = subDoc.CreateNode(System.Xml.XmlNodeType.Element, XML_DL_PREFIX, string.Empty);
                newNode.InnerXml = node.OuterXml;
                subDoc.DocumentElement.AppendChild(newNode.FirstChild);
            }
            else
            {
                string matchText = match.InnerXml;
                // Setting InnerXml reparses the whole content, so the source children are placed
                // after the existing ones, and the existing child nodes are replaced by new node
                // objects.
                match.InnerXml = matchText + node.InnerXml;
            }
        }
    }
}

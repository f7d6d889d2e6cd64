/*
 * Builds an XmlSchema in memory from an XML description read from embedded resources, and
 * separately reads a fixed meta-schema with errors turned into exceptions. BuildSchema first
 * merges each included file's typedef and attributeDef nodes into the main document, then emits
 * one top-level element and walks every typedef. Choice and sequence typedefs become complex
 * types, and enum, pattern and space typedefs become restrictions of xs:string. The fields _nsm,
 * _root and _schema are set by BuildSchema and then read by every parse and merge helper, so those
 * helpers only work during a BuildSchema call.
 */
using System;
using System.Linq;
using System.IO;
using System.Xml;
using System.Xml.Schema;
using System.Reflection;
using WelriTec.Documents;

internal class SchemaBuilder
{
    protected const string ResourceNamespace = "WelriTec.Resources";
    /// <summary>
    /// Member type names in this list are qualified with the XML Schema namespace by parseElem and
    /// parseAttribute. All other member names get no namespace.
    /// </summary>
    private readonly string[] IGNORE_ATTR = new string[] {"uiCompat97To2003", "displayBackgroundShape", 
        "evenAndOddHeaders", "doNotShadeFormData", "noPunctuationKerning", "w:rsidP"};
    private const string _xsd = "http://www.w3.org/2001/XMLSchema";
    /// <summary>
    /// Bound to the "ns0" prefix, so every XPath query in this class matches only elements in this
    /// namespace.
    /// </summary>
    private const string namespaceURI = "http://tempuri.org/DLSMetaSchema.xsd";

    /// <summary>
    /// Reset at the start of each BuildSchema call, after includes are merged; the parse helpers
    /// append items to it.
    /// </summary>
    private XmlSchema _schema;
    private XmlNamespaceManager _nsm;
    private XmlElement _root;
    
    public static XmlSchema LoadSchema()
    {
        Stream strm = GetEmbeddedResource("DLSMetaSchema.xsd");
        // Any warning or error raised while reading the schema goes to ThrowOnValidationError and
        // so surfaces as a DLSException.
        return XmlSchema.Read(strm, new ValidationEventHandler(ThrowOnValidationError));
    }

    public XmlSchema LoadDocumentSchema()
    {
        Stream strm = GetEmbeddedResource("Word2003.xml");
        XmlDocument doc = ReadXmlDocument(strm);
        return BuildSchema(doc);
    }

    /// <summary>
    /// Each include is merged before typedefs are selected, so included typedefs are parsed as if
    /// they were written in the main document. _nsm must exist before merging, because addXml runs
    /// its queries through it.
    /// </summary>
    public XmlSchema BuildSchema(XmlDocument x_Doc)
    {
        _nsm = new XmlNamespaceManager(x_Doc.NameTable);
        _nsm.AddNamespace("ns0", namespaceURI);
        _root = x_Doc.DocumentElement;
        XmlNodeList sub = _root.SelectNodes("ns0:include", _nsm);
        foreach (XmlNode node in sub)
        {
            string inc = node.Attributes["file"].Value;
            string fmt = node.Attributes["resource"].Value;
            // The stream comes from the virtual OpenResourceStream, so a subclass decides how
            // include files are located.
            var xml = OpenResourceStream(inc, fmt);
            XmlDocument incDoc = ReadXmlDocument(xml);
            addXml(x_Doc, incDoc);
        }

        _schema = new XmlSchema();

        // The indexer returns the first child with this qualified name. Its name and type
        // attributes become the schema's single global element.
        XmlElement root = _root["ns0:topLevelElement"];

        XmlSchemaElement e = new XmlSchemaElement();
        e.Name = root.Attributes["name"].Value;
        e.SchemaTypeName = new XmlQualifiedName(root.Attributes["type"].Value);
        _schema.Items.Add(e);

        XmlNodeList typedefs = _root.SelectNodes("ns0:typedef", _nsm);
        foreach (XmlNode n in typedefs)
            parseDef(n);
        return _schema;
    }

    protected virtual Stream OpenResourceStream(string x_File, string x_Resrc)
    {
        // Only the exact string "true" selects an embedded resource; any other value returns null
        // from this base implementation.
        if (x_Resrc == "true")
            return GetEmbeddedResource(x_File);

        return null;
    }

    #region protected
    protected static Stream GetEmbeddedResource(string x_Name)
    {
    	Assembly a = Assembly.GetExecutingAssembly();
        // GetManifestResourceStream returns null when no resource has this exact name. The name is
        // the constant joined directly to x_Name.
        return a.GetManifestResourceStream(ResourceNamespace + x_Name);
	}
    
    protected static XmlDocument ReadXmlDocument(Stream x_Strm)
    {
        StreamReader reader = new StreamReader(x_Strm);
        string s = reader.ReadToEnd();
        XmlDocument doc = new XmlDocument();
        // With no resolver, loading does not fetch external DTDs or entities.
        doc.XmlResolver = null;
        doc.LoadXml(s);
        return doc;
    }
    
    protected static void ThrowOnValidationError(object snd, ValidationEventArgs e)
    {
        throw new DLSException(e.Message);
    }
    #endregion
    #region private
    /// <summary>
    /// A typedef without a type attribute is handled like "choice". An unrecognized type value adds
    /// nothing to the schema.
    /// </summary>
    private void parseDef(XmlNode x_Node)
    {
        XmlAttribute type = x_Node.Attributes["type"];
        if (type == null)
        {
            parseCompelexDef(new XmlSchemaChoice(), x_Node, false);
            return;
        }
        switch (type.Value)
        {
            case "choice":
                parseCompelexDef(new XmlSchemaChoice(), x_Node, false);
                break;
            case "sequence":
                parseCompelexDef(new XmlSchemaSequence(), x_Node, true);
                break;
            case "enum": 
                parseSimpleDef(x_Node, ModeType.Enum);
                break;
            case "pattern": 
                parseSimpleDef(x_Node, ModeType.Pattern);
                break;
            case "space": 
                parseSimpleDef(x_Node, ModeType.Space);
                break;
        }
    }

    private void parseSimpleDef(XmlNode x_Node, ModeType x_ModeType)
    {
        XmlSchemaSimpleType simpleType = new XmlSchemaSimpleType();
        simpleType.Name = x_Node.Attributes["name"].Value;
        XmlSchemaSimpleTypeRestriction restriction = new XmlSchemaSimpleTypeRestriction();
        // Every simple type restricts xs:string. The mode only decides which facets are added.
        restriction.BaseTypeName = new XmlQualifiedName("string", "http://www.w3.org/2001/XMLSchema");
        simpleType.Content = restriction;
        switch (x_ModeType)
        {
            case ModeType.Enum:
                // Each option child adds one enumeration facet. For options "left" and "right",
                // only those two strings are valid.
                XmlNodeList options = x_Node.SelectNodes("ns0:option", _nsm);
                foreach (XmlNode n in options)
                {
                    XmlSchemaEnumerationFacet facet = new XmlSchemaEnumerationFacet();
                    facet.Value = n.Attributes["name"].Value;
                    restriction.Facets.Add(facet);
                }
                break;
            case ModeType.Pattern:
                // Only the first match child is used, and its regex attribute becomes the pattern
                // facet.
                XmlNode pattern = x_Node.SelectSingleNode("ns0:match", _nsm);
                XmlSchemaPatternFacet patternFacet = new XmlSchemaPatternFacet();
                patternFacet.Value = pattern.Attributes["regex"].Value;
                restriction.Facets.Add(patternFacet);
                break;
            case ModeType.Space:
                XmlNode space = x_Node.SelectSingleNode("ns0:space", _nsm);
                XmlSchemaWhiteSpaceFacet spaceFacet = new XmlSchemaWhiteSpaceFacet();
                spaceFacet.Value = space.Attributes["preserve"].Value;
                restriction.Facets.Add(spaceFacet);
                break;
        }
        _schema.Items.Add(simpleType);
    }

    /// <summary>
    /// For sequences (x_UseGroup true), the particle lives in a named group "&lt;name&gt;Group",
    /// and attributes go into "&lt;name&gt;AttributeGroup". A typedef named "run" yields complex
    /// type run, group runGroup and attribute group runAttributeGroup. Choices are attached
    /// directly.
    /// </summary>
    private void parseCompelexDef(XmlSchemaGroupBase x_Base, XmlNode x_Node, bool x_UseGroup)
    {
        XmlSchemaComplexType complex = new XmlSchemaComplexType();
        complex.Name = x_Node.Attributes["name"].Value;

        if (x_UseGroup)
        {
            string groupName = complex.Name + "Group";
            XmlSchemaGroupRef refSchema = new XmlSchemaGroupRef();
            refSchema.RefName = new XmlQualifiedName(groupName);
            complex.Particle = refSchema;

            XmlSchemaGroup grp = new XmlSchemaGroup();
            grp.Name = groupName;
            grp.Particle = x_Base;
            _schema.Items.Add(grp);
        }
        else
        {
            complex.Particle = x_Base;
            // Setting minOccurs 0 and maxOccurs unbounded on the choice allows any number of the
            // listed elements, in any order, including none.
            complex.Particle.MaxOccursString = "unbounded";
            complex.Particle.MinOccurs = new decimal(0);
        }

        _schema.Items.Add(complex);

        XmlNodeList element = x_Node.SelectNodes("ns0:element", _nsm);
        // Elements are added to x_Base after it is attached, so they still end up in the group or
        // complex type that holds it.
        foreach (XmlNode n in element)
            parseElem(n, x_Base);

        XmlNodeList sequence = x_Node.SelectNodes("ns0:sequence", _nsm);
        foreach (XmlNode n in sequence)
        {
            XmlAttribute group = n.Attributes["group"];
            if (group == null)
            {
                parseSequence(n, x_Base);
            }
            else
            {
                // A group attribute redirects to the typedef with that name, whose own name and
                // member attributes then define the nested element.
                XmlNode gp = _root.SelectSingleNode("ns0:typedef[@name='" + group.Value + "']", _nsm);
                parseSequence(gp, x_Base);
            }
        }

        XmlSchemaObjectCollection attGroupCol = complex.Attributes;
        if (x_UseGroup)
        {
            string attGroupName = complex.Name + "AttributeGroup";
            XmlSchemaAttributeGroupRef grpRef = new XmlSchemaAttributeGroupRef();
            grpRef.RefName = new XmlQualifiedName(attGroupName);
            complex.Attributes.Add(grpRef);

            XmlSchemaAttributeGroup attGroup = new XmlSchemaAttributeGroup();
            attGroup.Name = attGroupName;
            _schema.Items.Add(attGroup);

            // From here on, attributes for sequence typedefs go into the attribute group rather
            // than onto the complex type itself.
            attGroupCol = attGroup.Attributes;
        }

        XmlNodeList attributes = x_Node.SelectNodes("ns0:attributeDef", _nsm);
        foreach (XmlNode n in attributes)
            parseAttribute(n, attGroupCol);

        XmlSchemaAttribute attrib = new XmlSchemaAttribute();
        attrib.Name = "any";
        attrib.SchemaTypeName = new XmlQualifiedName("anyType", "http://www.w3.org/2001/XMLSchema");
        // The "any" attribute is always added straight to the complex type, even when other
        // attributes were placed in an attribute group.
        complex.Attributes.Add(attrib);
    }

    private void parseElem(XmlNode x_Node, XmlSchemaGroupBase x_Base)
    {
        XmlSchemaElement element = new XmlSchemaElement();
        element.Name = x_Node.Attributes["name"].Value;
        XmlAttribute attr = x_Node.Attributes["member"];
        if (IGNORE_ATTR.Contains(attr.Value))
            element.SchemaTypeName = new XmlQualifiedName(attr.Value, "http://www.w3.org/2001/XMLSchema");
        else
            element.SchemaTypeName = new XmlQualifiedName(attr.Value);
        x_Base.Items.Add(element);
    }

    /// <summary>
    /// Builds a local element whose anonymous type is a repeatable sequence, from zero to unbounded
    /// times, of a single element. That inner element has the same name, typed by the member
    /// attribute.
    /// </summary>
    private void parseSequence(XmlNode x_Node, XmlSchemaGroupBase x_Base)
    {
        XmlSchemaElement element = new XmlSchemaElement();
        element.Name = x_Node.Attributes["name"].Value;
        x_Base.Items.Add(element);

        XmlSchemaComplexType seqComplex = new XmlSchemaComplexType();
        element.SchemaType = seqComplex;

        XmlSchemaSequence seq = new XmlSchemaSequence();
        seqComplex.Particle = seq;
        seqComplex.Particle.MaxOccursString = "unbounded";
        seqComplex.Particle.MinOccurs = new decimal(0);

        XmlSchemaElement seqPart = new XmlSchemaElement();
        seqPart.Name = x_Node.Attributes["name"].Value;
        seqPart.SchemaTypeName = new XmlQualifiedName(x_Node.Attributes["member"].Value);
        seq.Items.Add(seqPart);
    }

    private void parseAttribute(XmlNode x_Node, XmlSchemaObjectCollection x_Collection)
    {
        XmlSchemaAttribute attrib = new XmlSchemaAttribute();
        attrib.Name = x_Node.Attributes["name"].Value;
        XmlAttribute member = x_Node.Attributes["member"];
        XmlAttribute value = x_Node.Attributes["fixed"];
        // The member attribute is required here; the fixed attribute is optional and becomes the
        // attribute's fixed value only when present.
        if (IGNORE_ATTR.Contains(member.Value))
            attrib.SchemaTypeName = new XmlQualifiedName(member.Value, "http://www.w3.org/2001/XMLSchema");
        else
            attrib.SchemaTypeName = new XmlQualifiedName(member.Value);
        if (value != null)
            attrib.FixedValue = value.Value;
        x_Collection.Add(attrib);
    }

    private void addXml(XmlDocument x_Doc, XmlDocument x_Inc)
    {
        string resName = "ns0:typedef";
        // The inner overload receives the documents swapped: it reads nodes from the included
        // document and writes them into the main document.
        addXml(x_Inc, x_Doc, resName);
        resName = "ns0:attributeDef";
        addXml(x_Inc, x_Doc, resName);
    }
    /// <summary>
    /// Here x_Doc is the included document and x_Inc is the main document. An include node whose
    /// name is new is copied into the main document. If the name already exists, the include node's
    /// children are appended after the existing node's children.
    /// </summary>
    private void addXml(XmlDocument x_Doc, XmlDocument x_Inc, string resName)
    {
        XmlNodeList nodes = x_Doc.DocumentElement.SelectNodes(resName, _nsm);
        foreach (XmlNode n in nodes)
        {
            string name = n.Attributes["name"].Value;
            XmlNode incNode = x_Inc.DocumentElement.SelectSingleNode(resName + "[@name='" + name + "']", _nsm);
            if (incNode == null)
            {
                // Assigning OuterXml to a temporary node's InnerXml reparses the node as part of
                // the main document, so FirstChild can be appended there.
                XmlNode typeDef = x_Inc.CreateNode(XmlNodeType.Element, "typedef", string.Empty);
                typeDef.InnerXml = n.OuterXml;
                x_Inc.DocumentElement.AppendChild(typeDef.FirstChild);
            }
            else
            {
                string innerXml = incNode.InnerXml;
                incNode.InnerXml = innerXml + n.InnerXml;
            }
        }
    }
    #endregion
}

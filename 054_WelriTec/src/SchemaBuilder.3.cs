/*
 * Builds an XmlSchema object model in memory from an XML meta-schema document read from resources
 * embedded in the executing assembly. ReadSchema loads one embedded meta-schema and passes it to
 * BuildSchema. BuildSchema first merges every referenced document into it, then emits a root
 * element and hands each definition node to AddDefinition, which picks the simple-type or
 * complex-type builder. The namespaceManager, metaSchemaRoot and schema fields are set at the
 * start of BuildSchema and read by every private builder, so those builders only work inside a
 * BuildSchema call. LoadSchema is independent of that state and reads a finished schema resource
 * directly.
 */
using System;
using System.IO;
using System.Collections;
using System.Reflection;
using System.Xml;
using System.Xml.Schema;
using WelriTec.Collections;
using WelriTec.Documents;

internal class SchemaBuilder
{
	protected const string ResourcesNamespace = "WelriTec.Resources";

	private const string XmlSchemaNamespace = "http://www.w3.org/2001/XMLSchema";

	private const string MetaSchemaNamespace = "http://tempuri.org/DLSMetaSchema.xsd";

	/// <summary>
	/// AddElement and AddAttribute search this array with IList.Contains; a type name found here
	/// gets a namespace-qualified XmlQualifiedName, while any other name stays unqualified and
	/// refers to a type this builder emits into the same schema.
	/// </summary>
	private readonly string[] builtInTypes = new string[]{ ColumnCollection.b(">", 13), ColumnCollection.b(">", 13), ColumnCollection.b(">", 13), ColumnCollection.b(">", 13), ColumnCollection.b(">", 13), ColumnCollection.b(">", 13) };

	/// <summary>
	/// Output under construction; BuildSchema replaces it on each call, and every Add* method
	/// appends to its Items.
	/// </summary>
	private XmlSchema schema;

	/// <summary>
	/// Built over the meta-schema's name table so the prefixed XPath queries resolve; MergeNodes
	/// also uses it to query the merged-in source documents.
	/// </summary>
	private XmlNamespaceManager namespaceManager;

	/// <summary>
	/// Document element of the meta-schema after merging; used for the root element lookup and by
	/// AddComplexType to resolve referenced collection definitions.
	/// </summary>
	private XmlElement metaSchemaRoot;

	/// <summary>
	/// Static and stateless: the resource is parsed by XmlSchema.Read, and ThrowOnValidationError
	/// turns the first reported problem into a DLSException instead of letting it be collected.
	/// </summary>
	public static XmlSchema LoadSchema()
	{
		System.IO.Stream stream;
		stream = GetEmbeddedResource(WelriTec.Collections.ColumnCollection.b("?", 1));
		XmlReaderSettings settings = new XmlReaderSettings();
		settings.DtdProcessing = DtdProcessing.Parse;
		// A null resolver means no external resources are fetched while reading the schema.
		settings.XmlResolver = null;
		return System.Xml.Schema.XmlSchema.Read(XmlReader.Create(stream, settings), new System.Xml.Schema.ValidationEventHandler(ThrowOnValidationError));
	}

	/// <summary>
	/// The embedded meta-schema may list further documents; BuildSchema merges them before
	/// generating any schema items.
	/// </summary>
	public XmlSchema ReadSchema()
	{
		System.IO.Stream inputStream;
		System.Xml.XmlDocument dlsMetaSchema;
		inputStream = GetEmbeddedResource(WelriTec.Collections.ColumnCollection.b("?", 2));
		dlsMetaSchema = ReadXmlDocument(inputStream);
		return BuildSchema(dlsMetaSchema);
	}

	/// <summary>
	/// Mutates dlsMetaSchema in place: merged documents stay merged into the caller's XmlDocument
	/// after this returns.
	/// </summary>
	public XmlSchema BuildSchema(XmlDocument dlsMetaSchema)
	{
		XmlNodeList xmlNodeList;
		XmlNode xmlNode;
		string text;
		string text2;
		System.IO.Stream inputStream;
		XmlDocument xmlDocument;
		XmlElement item;
		XmlSchemaElement xmlSchemaElement;
		XmlNodeList xmlNodeList2;
		XmlNode node;
		xmlNodeList = null;
		xmlNode = null;
		text = null;
		text2 = null;
		inputStream = null;
		xmlDocument = null;
		// Must come before any SelectNodes call, because each query below and in the helpers
		// resolves its prefix through this manager.
		namespaceManager = new System.Xml.XmlNamespaceManager(dlsMetaSchema.NameTable);
		namespaceManager.AddNamespace(WelriTec.Collections.ColumnCollection.b("?", 13), WelriTec.Collections.ColumnCollection.b("3", 13));
		metaSchemaRoot = dlsMetaSchema.DocumentElement;
		// Each selected node names another document by a location attribute and a location-kind
		// attribute, and its content is merged into dlsMetaSchema before any definition is read.
		xmlNodeList = metaSchemaRoot.SelectNodes(WelriTec.Collections.ColumnCollection.b("?", 13), namespaceManager);
		System.Collections.IEnumerator enumerator = xmlNodeList.GetEnumerator();
		try
		{
		    while (enumerator.MoveNext())
		    {
		        xmlNode = (XmlNode)enumerator.Current;
		        // If a node lacks either attribute, the indexer returns null and reading Value
		        // throws a NullReferenceException, which stops the whole build.
		        text = xmlNode.Attributes[WelriTec.Collections.ColumnCollection.b("?", 13)].Value;
		        text2 = xmlNode.Attributes[WelriTec.Collections.ColumnCollection.b("?", 13)].Value;
		        inputStream = OpenSchemaStream(text, text2);
		        xmlDocument = ReadXmlDocument(inputStream);
		        MergeDocuments(dlsMetaSchema, xmlDocument);
		    }
		}
		finally
		{
		    System.IDisposable disposable = enumerator as System.IDisposable;
		    if (disposable != null)
		    {
		        disposable.Dispose();
		    }
		}
		// Created only after merging, so definitions contributed by the referenced documents end
		// up in this schema as well.
		schema = new System.Xml.Schema.XmlSchema();
		// The XmlElement indexer returns the first child element with that name; if none exists,
		// item is null and the next statements throw.
		item = metaSchemaRoot[WelriTec.Collections.ColumnCollection.b("?", 13)];
		XmlSchemaElement xmlSchemaElement2 = new System.Xml.Schema.XmlSchemaElement();
		xmlSchemaElement2.Name = item.Attributes[WelriTec.Collections.ColumnCollection.b("?", 13)].Value;
		// Unqualified type name, so it resolves to a type that the definition loop below adds to
		// this same schema.
		xmlSchemaElement2.SchemaTypeName = new System.Xml.XmlQualifiedName(item.Attributes[WelriTec.Collections.ColumnCollection.b("?", 13)].Value);
		xmlSchemaElement = xmlSchemaElement2;
		schema.Items.Add(xmlSchemaElement);
		// Definitions are emitted in document order, with merged ones appended after the
		// meta-schema's own.
		xmlNodeList2 = metaSchemaRoot.SelectNodes(WelriTec.Collections.ColumnCollection.b("?", 13), namespaceManager);
		System.Collections.IEnumerator enumerator2 = xmlNodeList2.GetEnumerator();
		try
		{
		    while (enumerator2.MoveNext())
		    {
		        node = (XmlNode)enumerator2.Current;
		        AddDefinition(node);
		    }
		}
		finally
		{
		    System.IDisposable disposable2 = enumerator2 as System.IDisposable;
		    if (disposable2 != null)
		    {
		        disposable2.Dispose();
		    }
		}
		return schema;
	}

	/// <summary>
	/// Virtual so a subclass can serve other location kinds; the base class only resolves embedded
	/// resources and returns null for every other kind.
	/// </summary>
	protected virtual System.IO.Stream OpenSchemaStream(string location, string locationType)
	{
		if (locationType == WelriTec.Collections.ColumnCollection.b("?", 11))
		{
		    return GetEmbeddedResource(location);
		}
		return null;
	}

	/// <summary>
	/// Looks up the resource in the assembly containing this class, with a fixed prefix in front of
	/// the given name; GetManifestResourceStream returns null when no resource matches.
	/// </summary>
	protected static System.IO.Stream GetEmbeddedResource(string name)
	{
		System.Reflection.Assembly executingAssembly = System.Reflection.Assembly.GetExecutingAssembly();
		return executingAssembly.GetManifestResourceStream(WelriTec.Collections.ColumnCollection.b("?", 13) + name);
	}

	/// <summary>
	/// Reads the whole stream as text with StreamReader's default encoding detection, then parses
	/// it with LoadXml.
	/// </summary>
	protected static System.Xml.XmlDocument ReadXmlDocument(System.IO.Stream stream)
	{
		string metaSchemaString;
		System.Xml.XmlDocument xmlDocument;
		System.IO.StreamReader streamReader = new System.IO.StreamReader(stream);
		metaSchemaString = streamReader.ReadToEnd();
		xmlDocument = new System.Xml.XmlDocument();
		// Set before LoadXml so no external DTD or entity is fetched during parsing.
		xmlDocument.XmlResolver = null;
		xmlDocument.LoadXml(metaSchemaString);
		return xmlDocument;
	}

	/// <summary>
	/// XmlSchema.Read raises this handler for warnings as well as errors, so either severity aborts
	/// reading.
	/// </summary>
	protected static void ThrowOnValidationError(object sender, System.Xml.Schema.ValidationEventArgs args)
	{
		throw new WelriTec.Documents.DLSException(args.Message);
	}

	/// <summary>
	/// Dispatches on a kind attribute: a missing attribute is treated like a choice-based complex
	/// type, the matching branches choose choice or sequence content or one of three simple-type
	/// modes, and a value that matches no branch adds nothing to the schema.
	/// </summary>
	private void AddDefinition(XmlNode definition)
	{
		string text;
		XmlAttribute xmlAttribute = definition.Attributes[WelriTec.Collections.ColumnCollection.b("?", 11)];
		if (xmlAttribute == null)
		{
		    AddComplexType(new System.Xml.Schema.XmlSchemaChoice(), definition, false);
		    return;
		}
		text = xmlAttribute.Value;
		if (text == WelriTec.Collections.ColumnCollection.b("?", 11))
		{
		    AddComplexType(new System.Xml.Schema.XmlSchemaChoice(), definition, false);
		}
		else if (text == WelriTec.Collections.ColumnCollection.b("?", 11))
		{
		    // Only sequence content is built with named model and attribute groups; the choice
		    // forms put their particle and attributes straight on the complex type.
		    AddComplexType(new System.Xml.Schema.XmlSchemaSequence(), definition, true);
		}
		else if (text == WelriTec.Collections.ColumnCollection.b("?", 11))
		{
		    AddSimpleType(definition, WelriTec.Documents.ModeType.Enum);
		}
		else if (text == WelriTec.Collections.ColumnCollection.b("?", 11))
		{
		    AddSimpleType(definition, WelriTec.Documents.ModeType.Pattern);
		}
		else if (text == WelriTec.Collections.ColumnCollection.b("?", 11))
		{
		    AddSimpleType(definition, WelriTec.Documents.ModeType.Space);
		}
	}

	/// <summary>
	/// Every simple type restricts the same fixed, namespace-qualified base type; the mode only
	/// decides which facet is added.
	/// </summary>
	private void AddSimpleType(XmlNode definition, ModeType mode)
	{
		XmlSchemaSimpleType xmlSchemaSimpleType;
		XmlSchemaSimpleTypeRestriction xmlSchemaSimpleTypeRestriction;
		XmlNodeList xmlNodeList;
		xmlSchemaSimpleType = new System.Xml.Schema.XmlSchemaSimpleType();
		xmlSchemaSimpleType.Name = definition.Attributes[WelriTec.Collections.ColumnCollection.b("?", 5)].Value;
		xmlSchemaSimpleTypeRestriction = new System.Xml.Schema.XmlSchemaSimpleTypeRestriction();
		xmlSchemaSimpleTypeRestriction.BaseTypeName = new System.Xml.XmlQualifiedName(WelriTec.Collections.ColumnCollection.b("?", 5), WelriTec.Collections.ColumnCollection.b("?", 5));
		xmlSchemaSimpleType.Content = xmlSchemaSimpleTypeRestriction;
		switch (mode)
		{
		case ModeType.Enum:
		{
		    // Enum mode adds one enumeration facet per matching child node, in document order;
		    // with no children the restriction has no facets.
		    xmlNodeList = definition.SelectNodes(WelriTec.Collections.ColumnCollection.b("?", 5), namespaceManager);
		    System.Collections.IEnumerator enumerator = xmlNodeList.GetEnumerator();
		    try
		    {
		        while (enumerator.MoveNext())
		        {
		            XmlNode xmlNode = (XmlNode)enumerator.Current;
		            XmlSchemaEnumerationFacet xmlSchemaEnumerationFacet = new System.Xml.Schema.XmlSchemaEnumerationFacet();
		            xmlSchemaEnumerationFacet.Value = xmlNode.Attributes[WelriTec.Collections.ColumnCollection.b("?", 5)].Value;
		            xmlSchemaSimpleTypeRestriction.Facets.Add(xmlSchemaEnumerationFacet);
		        }
		    }
		    finally
		    {
		        System.IDisposable disposable = enumerator as System.IDisposable;
		        if (disposable != null)
		        {
		            disposable.Dispose();
		        }
		    }
		    break;
		}
		case ModeType.Pattern:
		{
		    // Pattern and Space modes read only the first matching child; if there is none,
		    // xmlNode2 or xmlNode3 is null and reading its attributes throws.
		    XmlNode xmlNode2 = definition.SelectSingleNode(WelriTec.Collections.ColumnCollection.b("?", 5), namespaceManager);
		    System.Xml.Schema.XmlSchemaPatternFacet xmlSchemaPatternFacet = new System.Xml.Schema.XmlSchemaPatternFacet();
		    xmlSchemaPatternFacet.Value = xmlNode2.Attributes[WelriTec.Collections.ColumnCollection.b("?", 5)].Value;
		    xmlSchemaSimpleTypeRestriction.Facets.Add(xmlSchemaPatternFacet);
		    break;
		}
		case ModeType.Space:
		{
		    XmlNode xmlNode3 = definition.SelectSingleNode(WelriTec.Collections.ColumnCollection.b("?", 5), namespaceManager);
		    XmlSchemaWhiteSpaceFacet xmlSchemaWhiteSpaceFacet = new System.Xml.Schema.XmlSchemaWhiteSpaceFacet();
		    xmlSchemaWhiteSpaceFacet.Value = xmlNode3.Attributes[WelriTec.Collections.ColumnCollection.b("?", 5)].Value;
		    xmlSchemaSimpleTypeRestriction.Facets.Add(xmlSchemaWhiteSpaceFacet);
		    break;
		}
		}
		// Added to the schema last, after its restriction and facets are complete.
		schema.Items.Add(xmlSchemaSimpleType);
	}

	/// <summary>
	/// useGroups chooses where content lives: true puts the particle into a named XmlSchemaGroup
	/// and the attributes into a named attribute group, each referenced from the type; false puts
	/// the particle on the type directly and makes it optional.
	/// </summary>
	private void AddComplexType(XmlSchemaGroupBase group, XmlNode definition, bool useGroups)
	{
		XmlSchemaComplexType xmlSchemaComplexType;
		string text;
		XmlSchemaGroupRef xmlSchemaGroupRef;
		XmlSchemaGroup xmlSchemaGroup;
		XmlSchemaObjectCollection attributes;
		xmlSchemaComplexType = new System.Xml.Schema.XmlSchemaComplexType();
		xmlSchemaComplexType.Name = definition.Attributes[WelriTec.Collections.ColumnCollection.b("?", 0)].Value;
		if (useGroups)
		{
		    // Group name is the type name plus a fixed suffix, so a type named Order gets the
		    // group Order followed by that suffix; the group ref must carry the same name.
		    text = xmlSchemaComplexType.Name + WelriTec.Collections.ColumnCollection.b("?", 0);
		    xmlSchemaGroupRef = new System.Xml.Schema.XmlSchemaGroupRef();
		    xmlSchemaGroupRef.RefName = new System.Xml.XmlQualifiedName(text);
		    xmlSchemaComplexType.Particle = xmlSchemaGroupRef;
		    xmlSchemaGroup = new System.Xml.Schema.XmlSchemaGroup();
		    xmlSchemaGroup.Name = text;
		    // The group is registered before its items are filled; the schema holds the same
		    // XmlSchemaGroupBase object that the loops below add to, so elements added later still
		    // appear in it.
		    xmlSchemaGroup.Particle = group;
		    schema.Items.Add(xmlSchemaGroup);
		}
		else
		{
		    xmlSchemaComplexType.Particle = group;
		    xmlSchemaComplexType.Particle.MaxOccursString = WelriTec.Collections.ColumnCollection.b("?", 0);
		    // MinOccurs 0 makes the whole choice optional, and MaxOccursString sets how often it
		    // may repeat.
		    xmlSchemaComplexType.Particle.MinOccurs = new decimal(0);
		}
		schema.Items.Add(xmlSchemaComplexType);
		// Each plain element child becomes an XmlSchemaElement inside the shared particle.
		XmlNodeList xmlNodeList = definition.SelectNodes(WelriTec.Collections.ColumnCollection.b("?", 0), namespaceManager);
		System.Collections.IEnumerator enumerator = xmlNodeList.GetEnumerator();
		try
		{
		    while (enumerator.MoveNext())
		    {
		        XmlNode node = (XmlNode)enumerator.Current;
		        AddElement(node, group);
		    }
		}
		finally
		{
		    System.IDisposable disposable = enumerator as System.IDisposable;
		    if (disposable != null)
		    {
		        disposable.Dispose();
		    }
		}
		XmlNodeList xmlNodeList2 = definition.SelectNodes(WelriTec.Collections.ColumnCollection.b("?", 0), namespaceManager);
		System.Collections.IEnumerator enumerator2 = xmlNodeList2.GetEnumerator();
		try
		{
		    while (enumerator2.MoveNext())
		    {
		        XmlNode xmlNode = (XmlNode)enumerator2.Current;
		        // A collection entry either points by name to a definition elsewhere in the merged
		        // meta-schema or carries its own definition inline.
		        XmlAttribute xmlAttribute = xmlNode.Attributes[WelriTec.Collections.ColumnCollection.b("?", 0)];
		        if (xmlAttribute != null)
		        {
		            // The XPath is a fixed prefix, the referenced name and a fixed suffix,
		            // searched from metaSchemaRoot; if nothing matches, node2 is null and
		            // AddCollectionElement throws.
		            XmlNode node2 = metaSchemaRoot.SelectSingleNode(WelriTec.Collections.ColumnCollection.b("?", 0) + xmlAttribute.Value + WelriTec.Collections.ColumnCollection.b("?", 0), namespaceManager);
		            AddCollectionElement(node2, group);
		        }
		        else
		        {
		            AddCollectionElement(xmlNode, group);
		        }
		    }
		}
		finally
		{
		    System.IDisposable disposable2 = enumerator2 as System.IDisposable;
		    if (disposable2 != null)
		    {
		        disposable2.Dispose();
		    }
		}
		// Attributes default to the complex type itself; with groups the target is switched to the
		// new attribute group before the loop below fills it.
		attributes = xmlSchemaComplexType.Attributes;
		if (useGroups)
		{
		    string text2 = xmlSchemaComplexType.Name + WelriTec.Collections.ColumnCollection.b("?", 0);
		    XmlSchemaAttributeGroupRef xmlSchemaAttributeGroupRef = new System.Xml.Schema.XmlSchemaAttributeGroupRef();
		    xmlSchemaAttributeGroupRef.RefName = new System.Xml.XmlQualifiedName(text2);
		    xmlSchemaComplexType.Attributes.Add(xmlSchemaAttributeGroupRef);
		    XmlSchemaAttributeGroup xmlSchemaAttributeGroup = new System.Xml.Schema.XmlSchemaAttributeGroup();
		    xmlSchemaAttributeGroup.Name = text2;
		    schema.Items.Add(xmlSchemaAttributeGroup);
		    attributes = xmlSchemaAttributeGroup.Attributes;
		}
		XmlNodeList xmlNodeList3 = definition.SelectNodes(WelriTec.Collections.ColumnCollection.b("?", 0), namespaceManager);
		System.Collections.IEnumerator enumerator3 = xmlNodeList3.GetEnumerator();
		try
		{
		    while (enumerator3.MoveNext())
		    {
		        XmlNode node3 = (XmlNode)enumerator3.Current;
		        AddAttribute(node3, attributes);
		    }
		}
		finally
		{
		    System.IDisposable disposable3 = enumerator3 as System.IDisposable;
		    if (disposable3 != null)
		    {
		        disposable3.Dispose();
		    }
		}
		// This extra attribute is always added directly to the complex type, outside any attribute
		// group, for both content forms.
		XmlSchemaAttribute xmlSchemaAttribute = new System.Xml.Schema.XmlSchemaAttribute();
		xmlSchemaAttribute.Name = WelriTec.Collections.ColumnCollection.b("?", 0);
		xmlSchemaAttribute.SchemaTypeName = new System.Xml.XmlQualifiedName(WelriTec.Collections.ColumnCollection.b("?", 0), WelriTec.Collections.ColumnCollection.b("?", 0));
		xmlSchemaComplexType.Attributes.Add(xmlSchemaAttribute);
	}

	/// <summary>
	/// Takes the element name and type name from two attributes of the definition; a missing type
	/// attribute makes xmlAttribute null and the Contains lookup throw.
	/// </summary>
	private void AddElement(XmlNode definition, XmlSchemaGroupBase group)
	{
		XmlSchemaElement xmlSchemaElement;
		XmlAttribute xmlAttribute;
		xmlSchemaElement = new System.Xml.Schema.XmlSchemaElement();
		xmlSchemaElement.Name = definition.Attributes[WelriTec.Collections.ColumnCollection.b("?", 19)].Value;
		xmlAttribute = definition.Attributes[WelriTec.Collections.ColumnCollection.b("?", 19)];
		if (((System.Collections.IList)builtInTypes).Contains(xmlAttribute.Value))
		{
		    xmlSchemaElement.SchemaTypeName = new System.Xml.XmlQualifiedName(xmlAttribute.Value, WelriTec.Collections.ColumnCollection.b("?", 19));
		}
		else
		{
		    xmlSchemaElement.SchemaTypeName = new System.Xml.XmlQualifiedName(xmlAttribute.Value);
		}
		group.Items.Add(xmlSchemaElement);
	}

	/// <summary>
	/// Emits a wrapper element whose anonymous complex type holds an optional, repeatable sequence
	/// of one item element, so the wrapper may occur with no items.
	/// </summary>
	private void AddCollectionElement(XmlNode definition, XmlSchemaGroupBase group)
	{
		XmlSchemaElement xmlSchemaElement;
		XmlSchemaComplexType xmlSchemaComplexType;
		XmlSchemaSequence xmlSchemaSequence;
		XmlSchemaElement xmlSchemaElement2;
		xmlSchemaElement = new System.Xml.Schema.XmlSchemaElement();
		xmlSchemaElement.Name = definition.Attributes[WelriTec.Collections.ColumnCollection.b("?", 2)].Value;
		group.Items.Add(xmlSchemaElement);
		xmlSchemaComplexType = new System.Xml.Schema.XmlSchemaComplexType();
		xmlSchemaElement.SchemaType = xmlSchemaComplexType;
		xmlSchemaSequence = new System.Xml.Schema.XmlSchemaSequence();
		xmlSchemaComplexType.Particle = xmlSchemaSequence;
		xmlSchemaComplexType.Particle.MaxOccursString = WelriTec.Collections.ColumnCollection.b("?", 2);
		xmlSchemaComplexType.Particle.MinOccurs = new decimal(0);
		xmlSchemaElement2 = new System.Xml.Schema.XmlSchemaElement();
		// Name and type of the repeated item come from attributes on the same definition node, and
		// the type is unqualified, so it refers to a type defined in this schema.
		xmlSchemaElement2.Name = definition.Attributes[WelriTec.Collections.ColumnCollection.b("?", 2)].Value;
		xmlSchemaElement2.SchemaTypeName = new System.Xml.XmlQualifiedName(definition.Attributes[WelriTec.Collections.ColumnCollection.b("?", 2)].Value);
		xmlSchemaSequence.Items.Add(xmlSchemaElement2);
	}

	/// <summary>
	/// Name and type work as in AddElement; the FixedValue is set only when the definition carries
	/// the optional attribute read into xmlAttribute2.
	/// </summary>
	private void AddAttribute(XmlNode definition, XmlSchemaObjectCollection attributes)
	{
		XmlSchemaAttribute xmlSchemaAttribute;
		XmlAttribute xmlAttribute;
		XmlAttribute xmlAttribute2;
		xmlSchemaAttribute = new System.Xml.Schema.XmlSchemaAttribute();
		xmlSchemaAttribute.Name = definition.Attributes[WelriTec.Collections.ColumnCollection.b("?", 11)].Value;
		xmlAttribute = definition.Attributes[WelriTec.Collections.ColumnCollection.b("?", 11)];
		xmlAttribute2 = definition.Attributes[WelriTec.Collections.ColumnCollection.b("?", 11)];
		if (((System.Collections.IList)builtInTypes).Contains(xmlAttribute.Value))
		{
		    xmlSchemaAttribute.SchemaTypeName = new System.Xml.XmlQualifiedName(xmlAttribute.Value, WelriTec.Collections.ColumnCollection.b("?", 11));
		}
		else
		{
		    xmlSchemaAttribute.SchemaTypeName = new System.Xml.XmlQualifiedName(xmlAttribute.Value);
		}
		if (xmlAttribute2 != null)
		{
		    xmlSchemaAttribute.FixedValue = xmlAttribute2.Value;
		}
		attributes.Add(xmlSchemaAttribute);
	}

	/// <summary>
	/// Two passes with different XPath selections; note that MergeNodes takes the source document
	/// first, the reverse of this method's parameters.
	/// </summary>
	private void MergeDocuments(XmlDocument target, XmlDocument source)
	{
		MergeNodes(source, target, WelriTec.Collections.ColumnCollection.b("?", 13));
		MergeNodes(source, target, WelriTec.Collections.ColumnCollection.b("?", 13));
	}

	/// <summary>
	/// Matches nodes by a key attribute: a source node with no counterpart in the target is copied
	/// in, while one with a counterpart has its children appended to the existing node's children.
	/// </summary>
	private void MergeNodes(XmlDocument source, XmlDocument target, string xpath)
	{
		XmlNodeList xmlNodeList;
		System.Collections.IEnumerator enumerator;
		XmlNode xmlNode;
		XmlNode xmlNode2;
		XmlNode xmlNode3;
		xmlNodeList = source.DocumentElement.SelectNodes(xpath, namespaceManager);
		enumerator = xmlNodeList.GetEnumerator();
		try
		{
		    while (enumerator.MoveNext())
		    {
		        xmlNode = (XmlNode)enumerator.Current;
		        string value = xmlNode.Attributes[WelriTec.Collections.ColumnCollection.b("?", 17)].Value;
		        // The lookup appends a predicate built from the key value to the same xpath, so
		        // only a target node of the same kind with the same key matches.
		        xmlNode2 = target.DocumentElement.SelectSingleNode(xpath + WelriTec.Collections.ColumnCollection.b("?", 17) + value + WelriTec.Collections.ColumnCollection.b("?", 17), namespaceManager);
		        if (xmlNode2 == null)
		        {
		            // Assigning OuterXml to InnerXml of a temporary element parses the copy into a
		            // node owned by target, which AppendChild requires; the temporary wrapper
		            // itself is discarded.
		            xmlNode3 = target.CreateNode(XmlNodeType.Element, WelriTec.Collections.ColumnCollection.b("?", 17), string.Empty);
		            xmlNode3.InnerXml = xmlNode.OuterXml;
		            target.DocumentElement.AppendChild(xmlNode3.FirstChild);
		        }
		        else
		        {
		            string innerXml = xmlNode2.InnerXml;
		            // Concatenates markup and reparses it: target children A and source children B
		            // give A then B, and children present on both sides appear twice.
		            xmlNode2.InnerXml = innerXml + xmlNode.InnerXml;
		        }
		    }
		}
		finally
		{
		    System.IDisposable disposable = enumerator as System.IDisposable;
		    if (disposable != null)
		    {
		        disposable.Dispose();
		    }
		}
	}
}

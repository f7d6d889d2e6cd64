/*
 * Builds an XmlSchema object model in memory from an embedded XML description of elements,
 * collections, attributes and facets, rather than loading a finished XSD. BuildSchema first merges
 * each imported document's sequenceFormatEdits sections into the source document. It then declares
 * the root element and turns each top-level schema:element node into a complex type (choice or
 * sequence) or a simple type that restricts string. The schema being built, the namespace manager
 * and the root element are instance fields that BuildSchema sets, so the private Add and Merge
 * helpers work only inside a BuildSchema call. LoadEmbeddedSchema instead reads the meta-schema
 * resource directly as an XSD.
 */
using System;

using System.Reflection;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Xml;
using System.Xml.Schema;
using WelriTec.Documents;

internal class SchemaBuilder
{
	protected const string ResourceNamespace = "WelriTec.Resources";

	private const string XmlSchemaNamespace = "http://www.w3.org/2001/XMLSchema";

	private const string MetaSchemaNamespace = "http://tempuri.org/DLSMetaSchema.xsd";

	/// <summary>
	/// Type names in this list are qualified with the meta-schema namespace by AddElementReference
	/// and AddAttribute; any other name gets an empty namespace. For example, type "pattern"
	/// resolves to the meta-schema's pattern type, while "MyType" stays unqualified. IList.Contains
	/// matches case-sensitively.
	/// </summary>
	private readonly string[] metaSchemaTypes = new string[6]
	{
		"enumeration",
		"maxOccurs",
		"pattern",
		"whiteSpace",
		"minOccurs",
		"processContents"
	};

	private XmlSchema schema;

	private XmlNamespaceManager namespaceManager;

	private XmlElement rootElement;

	public static XmlSchema LoadEmbeddedSchema()
	{
		Stream stream = GetManifestStream("DLSMetaSchema.xsd");
		// The handler throws DLSException on the first validation message, so reading stops at the
		// first schema error instead of collecting them.
		return XmlSchema.Read(stream, ThrowOnValidationError);
	}

	public XmlSchema LoadSchema()
	{
		Stream stream = GetManifestStream("spire.officeschema.base.xsd");
		XmlDocument schemaDocEdits = ReadXmlDocument(stream);
		return BuildSchema(schemaDocEdits);
	}

	public XmlSchema BuildSchema(XmlDocument document)
	{
		// The manager shares the document's NameTable and registers the "schema" prefix that every
		// XPath in this class relies on, including those MergeNodes runs against imported
		// documents.
		namespaceManager = new XmlNamespaceManager(document.NameTable);
		namespaceManager.AddNamespace("schema", "http://www.w3.org/2001/XMLSchema");
		rootElement = document.DocumentElement;
		// The imports are merged before anything else is read, so later queries on rootElement see
		// the appended sections. Each import's namespace attribute is passed to GetResourceStream
		// as the resource name.
		XmlNodeList xmlNodeList = rootElement.SelectNodes("schema:import", namespaceManager);
		foreach (XmlNode item in xmlNodeList)
		{
			string value = item.Attributes["namespace"].Value;
			string value2 = item.Attributes["schemaLocation"].Value;
			Stream stream = GetResourceStream(value, value2);
			XmlDocument importedDocument = ReadXmlDocument(stream);
			MergeImport(document, importedDocument);
		}
		// Each call starts a fresh schema and overwrites the shared fields, so a second build on
		// the same instance replaces the first build's state.
		schema = new XmlSchema();
		// The child named "root" supplies the top-level element: its name attribute becomes the
		// element name and spFileFormat becomes an unqualified type name.
		XmlElement xmlElement = rootElement["root"];
		XmlSchemaElement xmlSchemaElement = new XmlSchemaElement();
		xmlSchemaElement.Name = xmlElement.Attributes["name"].Value;
		xmlSchemaElement.SchemaTypeName = new XmlQualifiedName(xmlElement.Attributes["spFileFormat"].Value);
		schema.Items.Add(xmlSchemaElement);
		XmlNodeList xmlNodeList2 = rootElement.SelectNodes("schema:element", namespaceManager);
		foreach (XmlNode item2 in xmlNodeList2)
		{
			AddElementDefinition(item2);
		}
		return schema;
	}

	protected virtual Stream GetResourceStream(string resourceName, string schemaLocation)
	{
		// A stream comes back only when the location equals the meta-schema namespace string; any
		// other location gives null. Being virtual, this lookup can be replaced by a derived
		// class.
		if (schemaLocation == "http://tempuri.org/DLSMetaSchema.xsd")
		{
			return GetManifestStream(resourceName);
		}
		return null;
	}

	protected static Stream GetManifestStream(string resourceName)
	{
		Assembly executingAssembly = Assembly.GetExecutingAssembly();
		// GetManifestResourceStream returns null when no resource carries the prefixed name.
		return executingAssembly.GetManifestResourceStream("WelriTec.Resources." + resourceName);
	}

	protected static XmlDocument ReadXmlDocument(Stream stream)
	{
		StreamReader streamReader = new StreamReader(stream);
		string xml = streamReader.ReadToEnd();
		XmlDocument xmlDocument = new XmlDocument();
		// With no resolver, LoadXml does not fetch external DTDs or entities that the text refers
		// to.
		xmlDocument.XmlResolver = null;
		xmlDocument.LoadXml(xml);
		return xmlDocument;
	}

	protected static void ThrowOnValidationError(object sender, ValidationEventArgs e)
	{
		throw new DLSException(e.Message);
	}

	private void AddElementDefinition(XmlNode node)
	{
		XmlAttribute xmlAttribute = node.Attributes["name"];
		if (xmlAttribute == null)
		{
			AddComplexType(new XmlSchemaChoice(), node, false);
			return;
		}
		string text = xmlAttribute.Value;
		if (text == null)
		{
			return;
		}
		// Only these five names are acted on; a named node with any other name adds nothing to the
		// schema.
		switch (text)
		{
		case "Element":
			AddComplexType(new XmlSchemaChoice(), node, false);
			break;
		case "RootElement":
			AddComplexType(new XmlSchemaSequence(), node, true);
			break;
		case "Enumeration":
			AddSimpleType(node, FacetKind.Enumeration);
			break;
		case "Pattern":
			AddSimpleType(node, FacetKind.Pattern);
			break;
		case "WhiteSpace":
			AddSimpleType(node, FacetKind.WhiteSpace);
			break;
		}
	}

	private void AddSimpleType(XmlNode node, FacetKind facetKind)
	{
		XmlSchemaSimpleType xmlSchemaSimpleType = new XmlSchemaSimpleType();
		xmlSchemaSimpleType.Name = node.Attributes["name"].Value;
		XmlSchemaSimpleTypeRestriction xmlSchemaSimpleTypeRestriction = new XmlSchemaSimpleTypeRestriction();
		// Every simple type built here restricts xs:string, whatever its facet kind.
		xmlSchemaSimpleTypeRestriction.BaseTypeName = new XmlQualifiedName("string", "http://www.w3.org/2001/XMLSchema");
		xmlSchemaSimpleType.Content = xmlSchemaSimpleTypeRestriction;
		switch (facetKind)
		{
		case FacetKind.Enumeration:
		{
			// Each schema:enumeration child adds one allowed value; with no such children, the
			// restriction has no facets.
			XmlNodeList xmlNodeList = node.SelectNodes("schema:enumeration", namespaceManager);
			foreach (XmlNode xmlNode2 in xmlNodeList)
			{
				XmlSchemaEnumerationFacet xmlSchemaEnumerationFacet = new XmlSchemaEnumerationFacet();
				xmlSchemaEnumerationFacet.Value = xmlNode2.Attributes["value"].Value;
				xmlSchemaSimpleTypeRestriction.Facets.Add(xmlSchemaEnumerationFacet);
			}
			break;
		}
		case FacetKind.Pattern:
		{
			// Only the first schema:pattern child is used; any later ones are ignored.
			XmlNode xmlNode = node.SelectSingleNode("schema:pattern", namespaceManager);
			XmlSchemaPatternFacet xmlSchemaPatternFacet = new XmlSchemaPatternFacet();
			xmlSchemaPatternFacet.Value = xmlNode.Attributes["value"].Value;
			xmlSchemaSimpleTypeRestriction.Facets.Add(xmlSchemaPatternFacet);
			break;
		}
		case FacetKind.WhiteSpace:
		{
			XmlNode xmlNode3 = node.SelectSingleNode("schema:whiteSpace", namespaceManager);
			XmlSchemaWhiteSpaceFacet xmlSchemaWhiteSpaceFacet = new XmlSchemaWhiteSpaceFacet();
			xmlSchemaWhiteSpaceFacet.Value = xmlNode3.Attributes["value"].Value;
			xmlSchemaSimpleTypeRestriction.Facets.Add(xmlSchemaWhiteSpaceFacet);
			break;
		}
		}
		schema.Items.Add(xmlSchemaSimpleType);
	}

	private void AddComplexType(XmlSchemaGroupBase group, XmlNode node, bool isSequence)
	{
		XmlSchemaComplexType xmlSchemaComplexType = new XmlSchemaComplexType();
		xmlSchemaComplexType.Name = node.Attributes["name"].Value;
		// For a sequence, a type named N points to a group "N-inner" that holds the sequence. For
		// example, "RootElement" yields the group "RootElement-inner" and, further down, the
		// attribute group "RootElement-attrs".
		if (isSequence)
		{
			string name = xmlSchemaComplexType.Name + "-inner";
			XmlSchemaGroupRef xmlSchemaGroupRef = new XmlSchemaGroupRef();
			xmlSchemaGroupRef.RefName = new XmlQualifiedName(name);
			xmlSchemaComplexType.Particle = xmlSchemaGroupRef;
			XmlSchemaGroup xmlSchemaGroup = new XmlSchemaGroup();
			xmlSchemaGroup.Name = name;
			xmlSchemaGroup.Particle = group;
			schema.Items.Add(xmlSchemaGroup);
		}
		else
		{
			// A choice that may occur from zero to unbounded times lets the listed children appear
			// in any order and any number of times.
			xmlSchemaComplexType.Particle = group;
			xmlSchemaComplexType.Particle.MaxOccursString = "unbounded";
			xmlSchemaComplexType.Particle.MinOccurs = 0m;
		}
		schema.Items.Add(xmlSchemaComplexType);
		XmlNodeList xmlNodeList = node.SelectNodes("schema:element", namespaceManager);
		foreach (XmlNode xmlNode in xmlNodeList)
		{
			// Items are added to the group object after it is attached, so they reach either the
			// inner group or the type's own particle through the same reference.
			AddElementReference(xmlNode, group);
		}
		XmlNodeList xmlNodeList2 = node.SelectNodes("schema:collection", namespaceManager);
		foreach (XmlNode xmlNode2 in xmlNodeList2)
		{
			XmlAttribute xmlAttribute = xmlNode2.Attributes["ref"];
			if (xmlAttribute == null)
			{
				AddCollectionElement(xmlNode2, group);
			}
			else
			{
				// A collection with a ref attribute is resolved by name among the top-level
				// schema:collection nodes of the root, not among this node's own children.
				XmlNode referencedNode = rootElement.SelectSingleNode("schema:collection[@name='" + xmlAttribute.Value + "']", namespaceManager);
				AddCollectionElement(referencedNode, group);
			}
		}
		// Attributes go on the type itself unless the sequence branch below redirects them into
		// the named attribute group.
		XmlSchemaObjectCollection attributes = xmlSchemaComplexType.Attributes;
		if (isSequence)
		{
			string value = xmlSchemaComplexType.Name + "-attrs";
			XmlSchemaAttributeGroupRef xmlSchemaAttributeGroupRef = new XmlSchemaAttributeGroupRef();
			xmlSchemaAttributeGroupRef.RefName = new XmlQualifiedName(value);
			xmlSchemaComplexType.Attributes.Add(xmlSchemaAttributeGroupRef);
			XmlSchemaAttributeGroup xmlSchemaAttributeGroup = new XmlSchemaAttributeGroup();
			xmlSchemaAttributeGroup.Name = value;
			schema.Items.Add(xmlSchemaAttributeGroup);
			attributes = xmlSchemaAttributeGroup.Attributes;
		}
		XmlNodeList xmlNodeList3 = node.SelectNodes("schema:attribute", namespaceManager);
		foreach (XmlNode xmlNode3 in xmlNodeList3)
		{
			AddAttribute(xmlNode3, attributes);
		}
		// The id attribute goes onto the type's own attribute list in both branches, next to the
		// group ref for sequences, not inside the "-attrs" group.
		XmlSchemaAttribute xmlSchemaAttribute = new XmlSchemaAttribute();
		xmlSchemaAttribute.Name = "id";
		xmlSchemaAttribute.SchemaTypeName = new XmlQualifiedName("string", "http://www.w3.org/2001/XMLSchema");
		xmlSchemaComplexType.Attributes.Add(xmlSchemaAttribute);
	}

	private void AddElementReference(XmlNode node, XmlSchemaGroupBase group)
	{
		XmlSchemaElement xmlSchemaElement = new XmlSchemaElement();
		xmlSchemaElement.Name = node.Attributes["name"].Value;
		XmlAttribute xmlAttribute = node.Attributes["type"];
		if (((IList)metaSchemaTypes).Contains(xmlAttribute.Value))
		{
			xmlSchemaElement.SchemaTypeName = new XmlQualifiedName(xmlAttribute.Value, "http://tempuri.org/DLSMetaSchema.xsd");
		}
		else
		{
			xmlSchemaElement.SchemaTypeName = new XmlQualifiedName(xmlAttribute.Value);
		}
		group.Items.Add(xmlSchemaElement);
	}

	private void AddCollectionElement(XmlNode node, XmlSchemaGroupBase group)
	{
		// This produces a wrapper element that repeats, zero to unbounded times, a child with the
		// same name whose type also has that name. For example, collection "Item" allows an Item
		// element that holds any number of Item elements.
		XmlSchemaElement xmlSchemaElement = new XmlSchemaElement();
		xmlSchemaElement.Name = node.Attributes["name"].Value;
		group.Items.Add(xmlSchemaElement);
		XmlSchemaComplexType xmlSchemaComplexType = new XmlSchemaComplexType();
		xmlSchemaElement.SchemaType = xmlSchemaComplexType;
		XmlSchemaSequence xmlSchemaSequence = new XmlSchemaSequence();
		xmlSchemaComplexType.Particle = xmlSchemaSequence;
		xmlSchemaSequence.MaxOccursString = "unbounded";
		xmlSchemaSequence.MinOccurs = 0m;
		XmlSchemaElement xmlSchemaElement2 = new XmlSchemaElement();
		xmlSchemaElement2.Name = node.Attributes["name"].Value;
		xmlSchemaElement2.SchemaTypeName = new XmlQualifiedName(node.Attributes["name"].Value);
		xmlSchemaSequence.Items.Add(xmlSchemaElement2);
	}

	private void AddAttribute(XmlNode node, XmlSchemaObjectCollection attributes)
	{
		XmlSchemaAttribute xmlSchemaAttribute = new XmlSchemaAttribute();
		xmlSchemaAttribute.Name = node.Attributes["name"].Value;
		XmlAttribute xmlAttribute = node.Attributes["type"];
		XmlAttribute xmlAttribute2 = node.Attributes["fixed"];
		if (((IList)metaSchemaTypes).Contains(xmlAttribute.Value))
		{
			xmlSchemaAttribute.SchemaTypeName = new XmlQualifiedName(xmlAttribute.Value, "http://tempuri.org/DLSMetaSchema.xsd");
		}
		else
		{
			xmlSchemaAttribute.SchemaTypeName = new XmlQualifiedName(xmlAttribute.Value);
		}
		// A fixed value is set only when the source gives one; otherwise the attribute has no
		// fixed value.
		if (xmlAttribute2 != null)
		{
			xmlSchemaAttribute.FixedValue = xmlAttribute2.Value;
		}
		attributes.Add(xmlSchemaAttribute);
	}

	private void MergeImport(XmlDocument targetDocument, XmlDocument importedDocument)
	{
		// The "Before" sections are merged before the "After" sections, which sets the order in
		// which appended nodes land in the target.
		MergeNodes(importedDocument, targetDocument, "schema:sequenceFormatEdits[@name='Before']");
		MergeNodes(importedDocument, targetDocument, "schema:sequenceFormatEdits[@name='After']");
	}

	private void MergeNodes(XmlDocument sourceDocument, XmlDocument targetDocument, string xpath)
	{
		XmlNodeList xmlNodeList = sourceDocument.DocumentElement.SelectNodes(xpath, namespaceManager);
		foreach (XmlNode xmlNode in xmlNodeList)
		{
			string value = xmlNode.Attributes["name"].Value;
			XmlNode xmlNode2 = targetDocument.DocumentElement.SelectSingleNode(xpath + "[@name='" + value + "']", namespaceManager);
			if (xmlNode2 != null)
			{
				// When the target already has a node with that name, the imported content is
				// appended after its existing content instead of replacing it.
				string text = xmlNode2.InnerXml;
				xmlNode2.InnerXml = text + xmlNode.InnerXml;
			}
			else
			{
				// Setting InnerXml on a temporary element parses the source markup into a node
				// owned by targetDocument, which AppendChild requires. FirstChild is that parsed
				// copy, and the temporary wrapper is then discarded.
				XmlNode importNode = targetDocument.CreateNode(XmlNodeType.Element, "import", string.Empty);
				importNode.InnerXml = xmlNode.OuterXml;
				targetDocument.DocumentElement.AppendChild(importNode.FirstChild);
			}
		}
	}
}

/*
 * Holds custom XML markup for a document node: namespace URI, XML content, schema location, a
 * custom property collection and a markup level fixed at construction. It reports itself as a
 * CustomXml object and, through AcceptCore, sends visitors to the custom-XML start and end
 * callbacks. The three strings start empty and their setters reject null, so readers never get a
 * null string from them.
 */
using System;
using WelriTec;
using WelriTec.Collections;
using WelriTec.Documents;
using WelriTec.Documents.Markup;
using WelriTec.Interface;

internal class ListLevelBuilder : DocumentObject, IMarkupAware, IDocumentObject
{
	private MarkupLevel markupLevel;
	private string namespaceUri;
	private string xmlContent;
	private string schemaLocation;
	private CustomPropertyCollection customProperties;
	private DocumentObjectCollection childObjects;

	/// <summary>
	/// The document is passed as both base arguments.
	/// </summary>
	public ListLevelBuilder(Document document, MarkupLevel level) : base(document, document)
	{
		namespaceUri = "";
		xmlContent = "";
		schemaLocation = "";
		customProperties = new CustomPropertyCollection();
		markupLevel = level;
	}

	public override DocumentObjectCollection Children
	{
		get
		{
			return childObjects;
		}
	}

	public override DocumentObjectType ObjectType
	{
		get
		{
			return DocumentObjectType.CustomXml;
		}
	}

	internal ListLevelBuilder CloneWithProperties(bool deep)
	{
		// The clone is given the collection returned by customProperties.Clone() in place of the
		// one Clone() left on it.
		ListLevelBuilder clone = (ListLevelBuilder)Clone();
		clone.customProperties = customProperties.Clone();
		return clone;
	}

	internal override bool Accept(DocumentVisitorBase visitor)
	{
		return AcceptCore(visitor);
	}

	internal override VisitorAction AcceptStart(DocumentVisitorBase visitor)
	{
		return visitor.VisitCustomXmlStart(this);
	}

	internal override VisitorAction AcceptEnd(DocumentVisitorBase visitor)
	{
		return visitor.VisitCustomXmlEnd(this);
	}

	public string XmlContent
	{
		get
		{
			return xmlContent;
		}
		set
		{
			// Null throws ArgumentNullException; an empty string is accepted.
			if (value == null)
				throw new ArgumentNullException(ColumnCollection.DecodeText("", 11));
			xmlContent = value;
		}
	}

	public string NamespaceUri
	{
		get
		{
			return namespaceUri;
		}
		set
		{
			if (value == null)
				throw new ArgumentNullException(ColumnCollection.DecodeText("", 17));
			namespaceUri = value;
		}
	}

	public string SchemaLocation
	{
		get
		{
			return schemaLocation;
		}
		set
		{
			if (value == null)
				throw new ArgumentNullException(ColumnCollection.DecodeText("", 14));
			schemaLocation = value;
		}
	}

	public CustomPropertyCollection CustomProperties
	{
		get
		{
			return customProperties;
		}
	}

	public MarkupLevel MarkupLevel
	{
		get
		{
			return markupLevel;
		}
	}

	/// <summary>
	/// The explicit interface member forwards to the public MarkupLevel property.
	/// </summary>
	MarkupLevel IMarkupAware.MarkupLevel
	{
		get
		{
			return MarkupLevel;
		}
	}
}

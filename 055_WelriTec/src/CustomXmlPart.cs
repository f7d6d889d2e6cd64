/*
 * Represents a custom XML markup node in the document tree. It holds an element name, a namespace
 * URI, a prefix, a property collection and a markup level that is fixed when the node is built.
 * Accept does no work of its own and only walks the children through AcceptChildren. AcceptStart
 * and AcceptEnd call the visitor's custom XML start and end callbacks.
 */
using System;
using WelriTec;
using WelriTec.Collections;
using WelriTec.Documents;
using WelriTec.Documents.Markup;
using WelriTec.Interface;

internal class CustomXmlPart : DocumentObject, IMarkup, IDocumentObject
{
	private MarkupLevel markupLevel;

	private string elementName;

	private string namespaceUri;

	private string prefix;

	private CustomXmlPropertyCollection customProperties;

	private DocumentObjectCollection childObjects;

	public CustomXmlPart(Document document, MarkupLevel markupLevel)
		: base(document, document)
	{
		// The name, namespace and prefix start as empty strings, and each setter throws on null,
		// so neither construction nor the setters ever store null in these fields.
		elementName = "";
		namespaceUri = "";
		prefix = "";
		customProperties = new CustomXmlPropertyCollection();
		this.markupLevel = markupLevel;
	}

	public override DocumentObjectCollection GetChildObjects()
	{
		return childObjects;
	}

	public override DocumentObjectType ObjectType()
	{
		return DocumentObjectType.CustomXml;
	}

	internal CustomXmlPart DeepClone(bool cloneChildren)
	{
		// Clone comes from the base class. The property collection is then replaced with the
		// result of Copy, so later edits to the clone's properties go to that copied collection.
		CustomXmlPart customXml = (CustomXmlPart)Clone();
		customXml.customProperties = customProperties.Copy();
		return customXml;
	}

	internal override bool Accept(IDocumentVisitor visitor)
	{
		return AcceptChildren(visitor);
	}

	internal override VisitorAction AcceptStart(IDocumentVisitor visitor)
	{
		return visitor.VisitCustomXmlPartStart(this);
	}

	internal override VisitorAction AcceptEnd(IDocumentVisitor visitor)
	{
		return visitor.VisitCustomXmlPartEnd(this);
	}

	public string GetNamespaceUri()
	{
		return namespaceUri;
	}

	public void SetNamespaceUri(string value)
	{
		if (value == null)
		{
			throw new ArgumentNullException("value");
		}
		namespaceUri = value;
	}

	public string GetElementName()
	{
		return elementName;
	}

	public void SetElementName(string value)
	{
		if (value == null)
		{
			throw new ArgumentNullException("value");
		}
		elementName = value;
	}

	public string GetPrefix()
	{
		return prefix;
	}

	public void SetPrefix(string value)
	{
		if (value == null)
		{
			throw new ArgumentNullException("value");
		}
		prefix = value;
	}

	public CustomXmlPropertyCollection CustomProperties()
	{
		return customProperties;
	}

	public MarkupLevel MarkupLevel()
	{
		return markupLevel;
	}

	/// <summary>
	/// This explicit IMarkup member forwards to MarkupLevel(), which returns the constructor
	/// argument, and no member here changes that value.
	/// </summary>
	MarkupLevel IMarkup.GetMarkupLevel()
	{
		return MarkupLevel();
	}
}

/*
 * Holds a document object with a name, description, remarks, a named property collection and a
 * markup level, and reports its object type as CustomXml. Visitors handle it like a span:
 * AcceptStart calls the visitor's VisitSpan and AcceptEnd calls LeaveSpan, while Accept defers to
 * the base class.
 */
using System;
using WelriTec;
using WelriTec.Collections;
using WelriTec.Documents;
using WelriTec.Documents.Markup;
using WelriTec.Interface;

internal class BookmarkSource : DocumentObject, ContainerMarker, IDocumentObject
{
	private MarkupLevel m_markupLevel;

	private string m_name;

	private string m_description;

	private string m_remarks;

	private NamedItemCollection m_properties;

	private DocumentObjectCollection m_childObjects;

	/// <summary>
	/// The document is passed as both base arguments. The text fields start empty so their getters
	/// return strings from the start, and the markup level cannot change later because Markup has
	/// no setter.
	/// </summary>
	public BookmarkSource(Document document, MarkupLevel markupLevel)
		: base(document, document)
	{
		m_name = "";
		m_description = "";
		m_remarks = "";
		m_properties = new NamedItemCollection();
		m_markupLevel = markupLevel;
	}

	public override DocumentObjectCollection ChildObjects
	{
		get
		{
			return m_childObjects;
		}
	}

	public override DocumentObjectType DocumentObjectType
	{
		get
		{
			return DocumentObjectType.CustomXml;
		}
	}

	/// <summary>
	/// The copy comes from Clone and then takes its properties collection from
	/// m_properties.Duplicate() instead of the one Clone produced.
	/// </summary>
	internal BookmarkSource DeepClone(bool deep)
	{
		BookmarkSource obj = (BookmarkSource)Clone();
		obj.m_properties = m_properties.Duplicate();
		return obj;
	}

	internal override bool Accept(DocumentVisitor2 visitor)
	{
		return base.Accept(visitor);
	}

	internal override VisitorAction AcceptStart(DocumentVisitor2 visitor)
	{
		return visitor.VisitSpan(this);
	}

	internal override VisitorAction AcceptEnd(DocumentVisitor2 visitor)
	{
		return visitor.LeaveSpan(this);
	}

	public string Description
	{
		get
		{
			return m_description;
		}
		set
		{
			int num = 17;
			// Rejecting null keeps the non-null string state the constructor sets up; Name and
			// Remarks use the same check.
			if (value == null)
			{
				throw new ArgumentNullException(BookmarkStart.b(",", num));
			}
			m_description = value;
		}
	}

	public string Name
	{
		get
		{
			return m_name;
		}
		set
		{
			int num = 0;
			if (value == null)
			{
				throw new ArgumentNullException(BookmarkStart.b(",", num));
			}
			m_name = value;
		}
	}

	public string Remarks
	{
		get
		{
			return m_remarks;
		}
		set
		{
			int num = 13;
			if (value == null)
			{
				throw new ArgumentNullException(BookmarkStart.b(",", num));
			}
			m_remarks = value;
		}
	}

	public NamedItemCollection Properties
	{
		get
		{
			return m_properties;
		}
	}

	public MarkupLevel Markup
	{
		get
		{
			return m_markupLevel;
		}
	}

	/// <summary>
	/// This explicit ContainerMarker member returns the same value as Markup.
	/// </summary>
	MarkupLevel ContainerMarker.ᜀ
	{
		get
		{
			return this.Markup;
		}
	}
}

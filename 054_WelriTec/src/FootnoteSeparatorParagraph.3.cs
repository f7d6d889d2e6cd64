/*
 * Paragraph that stands for a footnote separator of a fixed type, reports itself as a System
 * object, and stays outside visitor traversal.
 */
using WelriTec;
using WelriTec.Documents;
using WelriTec.Interface;

internal class FootnoteSeparatorParagraph : Paragraph, IDocumentObject
{
	private readonly FootnoteSeparatorType separatorType;

	private Body ownerBody;

	public override DocumentObjectType GetDocumentObjectType()
	{
		return DocumentObjectType.System;
	}

	internal FootnoteSeparatorType SeparatorType
	{
		get
		{
			return separatorType;
		}
	}

	public Body OwnerBody
	{
		get
		{
			return ownerBody;
		}
		set
		{
			ownerBody = value;
		}
	}

	/// <summary>
	/// Returns Continue without calling the visitor, so walks pass over this paragraph and its
	/// children.
	/// </summary>
	internal VisitorAction Accept(DocumentVisitor visitor)
	{
		return VisitorAction.Continue;
	}

	internal VisitorAction AcceptChildren(DocumentVisitor visitor)
	{
		return VisitorAction.Continue;
	}

	/// <summary>
	/// Accepts any entity, with no type check.
	/// </summary>
	internal bool CanContain(DocumentObject entity)
	{
		return true;
	}

	internal FootnoteSeparatorParagraph(Document document, FootnoteSeparatorType type)
		: base(document)
	{
		separatorType = type;
	}
}

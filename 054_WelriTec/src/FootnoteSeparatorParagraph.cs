/*
 * Defines a paragraph that carries a footnote separator kind, fixed at construction, and a
 * separator body that can be set afterward. It reports DocumentObjectType.System. Its Accept and
 * AcceptAfter return Continue without calling the visitor, so traversal simply passes over it.
 */
using WelriTec;
using WelriTec.Documents;
using WelriTec.Interface;

internal class FootnoteSeparatorParagraph : Paragraph, IDocumentObject
{
	private readonly FootnoteSeparatorType separatorType;

	private Body separatorBody;

	internal FootnoteSeparatorParagraph(Document document, FootnoteSeparatorType type)
		: base(document)
	{
		separatorType = type;
	}

	internal VisitorAction Accept(DocumentVisitor visitor)
	{
		return VisitorAction.Continue;
	}

	internal VisitorAction AcceptAfter(DocumentVisitor visitor)
	{
		return VisitorAction.Continue;
	}

	internal bool ContainsObject(DocumentObject item)
	{
		return true;
	}

	public override DocumentObjectType ObjectType
	{
		get
		{
			return DocumentObjectType.System;
		}
	}

	internal FootnoteSeparatorType SeparatorType
	{
		get
		{
			return separatorType;
		}
	}

	public Body SeparatorBody
	{
		get
		{
			return separatorBody;
		}
		set
		{
			separatorBody = value;
		}
	}
}

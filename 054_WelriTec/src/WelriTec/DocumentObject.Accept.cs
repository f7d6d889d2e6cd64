// Written from its callers (DocumentObject.Accept, the model walk the WordML writer starts with Body.Accept/HeaderFooter.Accept,
// and DocumentVisitor2's Visit*/Leave* pairs WordMlWriter overrides): each model node tells the visitor
// which node it is. Leaves with a Visit* only answer it on start; a comment mark answers Visit on its start mark, Leave on its
// end mark (WordMlWriter writes a whole annotation element in each); a comment or footnote walks the items of its own text body
// between its start and its end (WordMlWriter opens the annotation/footnote element in Visit and closes it in Leave).
using WelriTec.Collections;

namespace WelriTec
{
	public abstract partial class DocumentObject
	{
		/// <summary>
		/// The walk of Accept over a given item list (the text body of a comment or footnote): start, the items, end.
		/// False stops the walk.
		/// </summary>
		internal bool AcceptItems(DocumentVisitor2 visitor, DocumentObjectCollection items)
		{
			if (AcceptStart(visitor) == VisitorAction.SkipThisElement)
			{
				return true;
			}
			for (int i = 0; i < items.Count; i++)
			{
				if (!items[i].Accept(visitor))
				{
					return false;
				}
			}
			AcceptEnd(visitor);
			return true;
		}

		/// <summary>
		/// A leaf's Accept answer after its visit (RubyAnnotation, _ilsp SubDocumentParagraph): the walk goes on whatever the
		/// visitor answers, since a visit answer either continues or skips the node's own children, and a leaf has none.
		/// </summary>
		internal bool IsVisitContinued(VisitorAction action)
		{
			return true;
		}
	}

	public partial class Document
	{
		internal override VisitorAction AcceptStart(DocumentVisitor2 visitor)
		{
			return visitor.VisitDocument(this);
		}

		internal override VisitorAction AcceptEnd(DocumentVisitor2 visitor)
		{
			return visitor.LeaveDocument(this);
		}
	}

	public partial class Section
	{
		internal override VisitorAction AcceptStart(DocumentVisitor2 visitor)
		{
			return visitor.VisitSection(this);
		}

		internal override VisitorAction AcceptEnd(DocumentVisitor2 visitor)
		{
			return visitor.LeaveSection(this);
		}
	}

	public partial class Body
	{
		internal override VisitorAction AcceptStart(DocumentVisitor2 visitor)
		{
			return visitor.VisitBody(this);
		}

		internal override VisitorAction AcceptEnd(DocumentVisitor2 visitor)
		{
			return visitor.LeaveBody(this);
		}
	}

	public partial class HeaderFooter
	{
		internal override VisitorAction AcceptStart(DocumentVisitor2 visitor)
		{
			return visitor.VisitHeaderFooter(this);
		}

		internal override VisitorAction AcceptEnd(DocumentVisitor2 visitor)
		{
			return visitor.LeaveHeaderFooter(this);
		}
	}

	public partial class Table
	{
		internal override VisitorAction AcceptStart(DocumentVisitor2 visitor)
		{
			return visitor.VisitTable(this);
		}

		internal override VisitorAction AcceptEnd(DocumentVisitor2 visitor)
		{
			return visitor.LeaveTable(this);
		}
	}

	public partial class TableRow
	{
		internal override VisitorAction AcceptStart(DocumentVisitor2 visitor)
		{
			return visitor.VisitTableRow(this);
		}

		internal override VisitorAction AcceptEnd(DocumentVisitor2 visitor)
		{
			return visitor.LeaveTableRow(this);
		}
	}

	public partial class TableCell
	{
		internal override VisitorAction AcceptStart(DocumentVisitor2 visitor)
		{
			return visitor.VisitTableCell(this);
		}

		internal override VisitorAction AcceptEnd(DocumentVisitor2 visitor)
		{
			return visitor.LeaveTableCell(this);
		}
	}

	public partial class Break
	{
		internal override VisitorAction AcceptStart(DocumentVisitor2 visitor)
		{
			return visitor.VisitBreak(this);
		}
	}

	public partial class BookmarkStart
	{
		internal override VisitorAction AcceptStart(DocumentVisitor2 visitor)
		{
			return visitor.VisitBookmarkStart(this);
		}
	}

	public partial class BookmarkEnd
	{
		internal override VisitorAction AcceptStart(DocumentVisitor2 visitor)
		{
			return visitor.VisitBookmarkEnd(this);
		}
	}

	public partial class PermissionStart
	{
		internal override VisitorAction AcceptStart(DocumentVisitor2 visitor)
		{
			return visitor.VisitPermissionStart(this);
		}
	}

	public partial class PermissionEnd
	{
		internal override VisitorAction AcceptStart(DocumentVisitor2 visitor)
		{
			return visitor.VisitPermissionEnd(this);
		}
	}
}

namespace WelriTec.Documents
{
	public partial class Paragraph
	{
		internal override VisitorAction AcceptStart(DocumentVisitor2 visitor)
		{
			return visitor.VisitParagraph(this);
		}

		internal override VisitorAction AcceptEnd(DocumentVisitor2 visitor)
		{
			return visitor.LeaveParagraph(this);
		}
	}

	public partial class CommentMark
	{
		/// <summary>
		/// The start mark is visited by VisitCommentMark, the end mark by LeaveCommentMark.
		/// </summary>
		internal override VisitorAction AcceptStart(DocumentVisitor2 visitor)
		{
			return Type == CommentMarkType.CommentStart ? visitor.VisitCommentMark(this) : visitor.LeaveCommentMark(this);
		}
	}

	public partial class StructureDocumentTag
	{
		internal override VisitorAction AcceptStart(DocumentVisitor2 visitor)
		{
			return visitor.VisitStructureDocumentTag(this);
		}

		internal override VisitorAction AcceptEnd(DocumentVisitor2 visitor)
		{
			return visitor.LeaveStructureDocumentTag(this);
		}
	}

	public partial class StructureDocumentTagInline
	{
		internal override VisitorAction AcceptStart(DocumentVisitor2 visitor)
		{
			return visitor.VisitStructureDocumentTagInline(this);
		}

		internal override VisitorAction AcceptEnd(DocumentVisitor2 visitor)
		{
			return visitor.LeaveStructureDocumentTagInline(this);
		}
	}

	public partial class StructureDocumentTagCell
	{
		internal override VisitorAction AcceptStart(DocumentVisitor2 visitor)
		{
			return visitor.VisitStructureDocumentTagCell(this);
		}

		internal override VisitorAction AcceptEnd(DocumentVisitor2 visitor)
		{
			return visitor.LeaveStructureDocumentTagCell(this);
		}
	}

	public partial class StructureDocumentTagRow
	{
		internal override VisitorAction AcceptStart(DocumentVisitor2 visitor)
		{
			return visitor.VisitStructureDocumentTagRow(this);
		}

		internal override VisitorAction AcceptEnd(DocumentVisitor2 visitor)
		{
			return visitor.LeaveStructureDocumentTagRow(this);
		}
	}
}

namespace WelriTec.Fields
{
	public partial class TextRange
	{
		internal override VisitorAction AcceptStart(DocumentVisitor2 visitor)
		{
			return visitor.VisitTextRange(this);
		}
	}

	/// <summary>
	/// A form field is a Field here and is visited as one: WordMlWriter writes its data from VisitField (WriteFormFieldData).
	/// </summary>
	public partial class Field
	{
		internal override VisitorAction AcceptStart(DocumentVisitor2 visitor)
		{
			return visitor.VisitField(this);
		}
	}

	public partial class FieldMark
	{
		internal override VisitorAction AcceptStart(DocumentVisitor2 visitor)
		{
			return visitor.VisitFieldMark(this);
		}
	}

	public partial class Symbol
	{
		internal override VisitorAction AcceptStart(DocumentVisitor2 visitor)
		{
			return visitor.VisitSymbol(this);
		}
	}

	public partial class Comment
	{
		internal override bool Accept(DocumentVisitor2 visitor)
		{
			return AcceptItems(visitor, Body.ChildObjects);
		}

		internal override VisitorAction AcceptStart(DocumentVisitor2 visitor)
		{
			return visitor.VisitComment(this);
		}

		internal override VisitorAction AcceptEnd(DocumentVisitor2 visitor)
		{
			return visitor.LeaveComment(this);
		}
	}

	public partial class Footnote
	{
		internal override bool Accept(DocumentVisitor2 visitor)
		{
			return AcceptItems(visitor, TextBody.ChildObjects);
		}

		internal override VisitorAction AcceptStart(DocumentVisitor2 visitor)
		{
			return visitor.VisitFootnote(this);
		}

		internal override VisitorAction AcceptEnd(DocumentVisitor2 visitor)
		{
			return visitor.LeaveFootnote(this);
		}
	}
}

partial class ShapeObject
{
	internal override WelriTec.VisitorAction AcceptStart(DocumentVisitor2 visitor)
	{
		return visitor.VisitShapeObject(this);
	}

	internal override WelriTec.VisitorAction AcceptEnd(DocumentVisitor2 visitor)
	{
		return visitor.LeaveShapeObject(this);
	}
}

using System;
using System.IO;
using System.Text;
using WelriTec;
using WelriTec.Formatting;

internal partial class Utf8RtfWriter : FieldValueWriter
{
	internal Utf8RtfWriter(Stream stream, bool shouldCloseStream) : base(stream, new UTF8Encoding(false), shouldCloseStream, true)
	{
	}

	internal void WriteDefaultSettings()
	{
		int bookmarkIndex = 15;
		Writer.StartDocumentStandalone(true);
		Writer.AddProcessingInstruction(BookmarkStart.b(string.Empty, bookmarkIndex), BookmarkStart.b(string.Empty, bookmarkIndex));
		Writer.MapNamespace(BookmarkStart.b(string.Empty, bookmarkIndex), BookmarkStart.b(string.Empty, bookmarkIndex));
		ᜊ(BookmarkStart.b(string.Empty, bookmarkIndex));
	}

	protected override void OnWriteBorder(string name, Border border, bool val)
	{
		int bookmarkIndex = 2;
		if (val)
		{
			WriteElement(name, new object[12]
			{
				BookmarkStart.b(string.Empty, bookmarkIndex),
				ShapeEnumConverter.BorderStyleToName(border.BorderType),
				BookmarkStart.b(string.Empty, bookmarkIndex),
				(int)(border.LineWidth * 8f),
				BookmarkStart.b(string.Empty, bookmarkIndex),
				border.Space,
				BookmarkStart.b(string.Empty, bookmarkIndex),
				border.Color,
				BookmarkStart.b(string.Empty, bookmarkIndex),
				NullIfFalse(border.Shadow),
				BookmarkStart.b(string.Empty, bookmarkIndex),
				NullIfFalse(border.Frame)
			});
		}
		else
		{
			WriteElement(name, new object[14]
			{
				BookmarkStart.b(string.Empty, bookmarkIndex),
				ShapeEnumConverter.BorderStyleToName(border.BorderType),
				BookmarkStart.b(string.Empty, bookmarkIndex),
				(int)(border.LineWidth * 8f),
				BookmarkStart.b(string.Empty, bookmarkIndex),
				(int)Math.Round(border.LineWidth * 20f),
				BookmarkStart.b(string.Empty, bookmarkIndex),
				border.Space,
				BookmarkStart.b(string.Empty, bookmarkIndex),
				border.Color,
				BookmarkStart.b(string.Empty, bookmarkIndex),
				NullIfFalse(border.Shadow),
				BookmarkStart.b(string.Empty, bookmarkIndex),
				NullIfFalse(border.Frame)
			});
		}
	}

	internal override void VisitNode(ShadingInfo el)
	{
		int bookmarkIndex = 9;
		if (el != null)
		{
#if WELRITEC_UNSETTLED_SHADINGCOLOR // ColorFormatter is CssColorCodec (twins WordMlWriter.2:773/786/795 = WordMlWriter.cs FormatColor(c, false, true)), but its 2-argument Format(Color, bool) is held in no rendering (ColorParser/.2, ColorParser2, ColorStringConverter, 055 CssColorConverter have 1 and 3 arguments); the shading element cannot be written without it
			WriteElement(BookmarkStart.b(string.Empty, bookmarkIndex), new object[6]
			{
				BookmarkStart.b(string.Empty, bookmarkIndex),
				ColorFormatter.Format(el.PatternColor(), false),
				BookmarkStart.b(string.Empty, bookmarkIndex),
				el.Texture(),
				BookmarkStart.b(string.Empty, bookmarkIndex),
				el.ForeColor()
			});
#else
			throw new NotSupportedException("Writing a cell or row shading as WordML is not supported yet.");
#endif
		}
	}

	internal override void WriteRunProperty(FormatRevision2 bookmarkStart, string name, int id)
	{
		int bookmarkIndex = 2;
		WriteAuthorInfo(id.ToString(), bookmarkStart.GetAuthor(), bookmarkStart.GetDateTime(), BookmarkStart.b(string.Empty, bookmarkIndex), false);
		ᜊ(BookmarkStart.b(string.Empty, bookmarkIndex));
	}

	internal override void WriteElementIndex(RevisionMark commentRangeStart, int id)
	{
		WriteElementFlag(commentRangeStart, id.ToString(), false);
	}

	internal override void WriteElementFlag(RevisionMark commentRangeEnd, string name, bool rootElement)
	{
		int bookmarkIndex = 15;
		if (rootElement)
		{
			string localName = (commentRangeEnd.RevisionType == WelriTec.Formatting.Revisions.EditRevisionType.Insertion) ? BookmarkStart.b(string.Empty, bookmarkIndex) : BookmarkStart.b(string.Empty, bookmarkIndex);
			WriteAuthorInfo(name, commentRangeEnd.GetAuthor(), commentRangeEnd.GetDateTime(), localName, true);
			return;
		}
		string text;
		if (commentRangeEnd.RevisionType == WelriTec.Formatting.Revisions.EditRevisionType.Insertion)
		{
			text = BookmarkStart.b(string.Empty, bookmarkIndex);
		}
		else
		{
			text = BookmarkStart.b(string.Empty, bookmarkIndex);
		}
		string el = text;
		WriteAuthorInfo(name, commentRangeEnd.GetAuthor(), commentRangeEnd.GetDateTime(), el, false);
		ᜊ(BookmarkStart.b(string.Empty, bookmarkIndex));
	}

	internal override void Finish()
	{
		WriteRevision(WelriTec.Formatting.Revisions.EditRevisionType.Insertion, false);
	}

	internal override void WriteRevision(WelriTec.Formatting.Revisions.EditRevisionType phase, bool shouldWriteAttributes)
	{
		int bookmarkIndex = 0;
		if (shouldWriteAttributes)
		{
			WriteEnd(string.Format(BookmarkStart.b(string.Empty, bookmarkIndex), (phase == WelriTec.Formatting.Revisions.EditRevisionType.Insertion) ? BookmarkStart.b(string.Empty, bookmarkIndex) : BookmarkStart.b(string.Empty, bookmarkIndex)));
			return;
		}
		WriteEnd(BookmarkStart.b(string.Empty, bookmarkIndex));
		WriteEnd(BookmarkStart.b(string.Empty, bookmarkIndex));
	}

	internal override void WriteListLevelIndex(CountTarget field, int id)
	{
		int bookmarkIndex = 12;
		string el = field.IsInserted() ? BookmarkStart.b(string.Empty, bookmarkIndex) : BookmarkStart.b(string.Empty, bookmarkIndex);
		string val = id.ToString();
		string author = field.GetAuthor();
		DateTime date = field.GetDate();
		WriteAuthorInfo(val, author, date, el, false);
		if (field.HasPattern())
		{
			WriteEntry(BookmarkStart.b(string.Empty, bookmarkIndex), HtmlColorCodec.EncodeListPattern(field));
		}
		WriteEnd(BookmarkStart.b(string.Empty, bookmarkIndex));
	}

	internal override void WriteIndexed(RevisionMark commentRangeStart, int id)
	{
		WriteNamedFlag(commentRangeStart, id.ToString(), false);
	}

	internal override void WriteNamedFlag(RevisionMark commentRangeEnd, string name, bool rootElement)
	{
		int bookmarkIndex = 7;
		string author = commentRangeEnd.GetAuthor();
		DateTime date = commentRangeEnd.GetDateTime();
		if (rootElement)
		{
			WriteAuthorInfo(name, author, date, (commentRangeEnd.RevisionType == WelriTec.Formatting.Revisions.EditRevisionType.Insertion) ? BookmarkStart.b(string.Empty, bookmarkIndex) : BookmarkStart.b(string.Empty, bookmarkIndex), true);
			WriteEnd(string.Format(BookmarkStart.b(string.Empty, bookmarkIndex), (commentRangeEnd.RevisionType == WelriTec.Formatting.Revisions.EditRevisionType.Insertion) ? BookmarkStart.b(string.Empty, bookmarkIndex) : BookmarkStart.b(string.Empty, bookmarkIndex)));
			return;
		}
		string text;
		if (commentRangeEnd.RevisionType == WelriTec.Formatting.Revisions.EditRevisionType.Insertion)
		{
			text = BookmarkStart.b(string.Empty, bookmarkIndex);
		}
		else
		{
			text = BookmarkStart.b(string.Empty, bookmarkIndex);
		}
		string el = text;
		WriteAuthorInfo(name, author, date, el, false);
		WriteEnd(BookmarkStart.b(string.Empty, bookmarkIndex));
	}

	internal void WriteAuthorInfo(string id, string author, DateTime date, string localName, bool fullAttributes)
	{
		int bookmarkIndex = 15;
		if (fullAttributes)
		{
			ᜊ(string.Format(BookmarkStart.b(string.Empty, bookmarkIndex), localName));
			WriteNonEmptyText(BookmarkStart.b(string.Empty, bookmarkIndex), id);
			WriteNonEmptyText(BookmarkStart.b(string.Empty, bookmarkIndex), author);
		}
		else
		{
			ᜊ(BookmarkStart.b(string.Empty, bookmarkIndex));
			WriteNonEmptyText(BookmarkStart.b(string.Empty, bookmarkIndex), id);
			WriteNonEmptyText(BookmarkStart.b(string.Empty, bookmarkIndex), author);
			WriteNonEmptyText(BookmarkStart.b(string.Empty, bookmarkIndex), ValueConverter2.FormatDateLong(date));
			WriteNonEmptyText(BookmarkStart.b(string.Empty, bookmarkIndex), localName);
		}
	}
}

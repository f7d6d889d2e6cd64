using System;
using System.IO;
using System.Text;
using WelriTec;
using WelriTec.Formatting;

internal class Utf8RtfWriter : WelriTec.ContentWriter
{
	internal Utf8RtfWriter(Stream stream, bool shouldCloseStream) : base(stream, new UTF8Encoding(false), shouldCloseStream, true)
	{
	}

	internal void WriteDefaultSettings()
	{
		int bookmarkIndex = 15;
		GetWriter().WriteDeclaration(true);
		GetWriter().WriteInstruction(BookmarkStart.b(string.Empty, bookmarkIndex), BookmarkStart.b(string.Empty, bookmarkIndex));
		GetWriter().WriteDeclaration(BookmarkStart.b(string.Empty, bookmarkIndex), BookmarkStart.b(string.Empty, bookmarkIndex));
		WriteStartElement(BookmarkStart.b(string.Empty, bookmarkIndex));
	}

	protected override void WriteBorder2(string name, Border border, bool val)
	{
		int bookmarkIndex = 2;
		if (val)
		{
			WriteProperties(name, new object[12]
			{
				BookmarkStart.b(string.Empty, bookmarkIndex),
				BorderTypeConverter.ToName(border.BorderType),
				BookmarkStart.b(string.Empty, bookmarkIndex),
				(int)(border.LineWidth * 8f),
				BookmarkStart.b(string.Empty, bookmarkIndex),
				border.Space,
				BookmarkStart.b(string.Empty, bookmarkIndex),
				border.Color,
				BookmarkStart.b(string.Empty, bookmarkIndex),
				WelriTec.ContentWriter.BoxIfTrue(border.Shadow),
				BookmarkStart.b(string.Empty, bookmarkIndex),
				WelriTec.ContentWriter.BoxIfTrue(border.Frame)
			});
		}
		else
		{
			WriteProperties(name, new object[14]
			{
				BookmarkStart.b(string.Empty, bookmarkIndex),
				BorderTypeConverter.ToName(border.BorderType),
				BookmarkStart.b(string.Empty, bookmarkIndex),
				(int)(border.LineWidth * 8f),
				BookmarkStart.b(string.Empty, bookmarkIndex),
				(int)Math.Round(border.LineWidth * 20f),
				BookmarkStart.b(string.Empty, bookmarkIndex),
				border.Space,
				BookmarkStart.b(string.Empty, bookmarkIndex),
				border.Color,
				BookmarkStart.b(string.Empty, bookmarkIndex),
				WelriTec.ContentWriter.BoxIfTrue(border.Shadow),
				BookmarkStart.b(string.Empty, bookmarkIndex),
				WelriTec.ContentWriter.BoxIfTrue(border.Frame)
			});
		}
	}

	internal override void WriteShading(ShadingInfo el)
	{
		int bookmarkIndex = 9;
		if (el != null)
		{
			WriteProperties(BookmarkStart.b(string.Empty, bookmarkIndex), new object[6]
			{
				BookmarkStart.b(string.Empty, bookmarkIndex),
				ColorFormatter.Format(el.GetBackColor(), false),
				BookmarkStart.b(string.Empty, bookmarkIndex),
				el.GetTexture(),
				BookmarkStart.b(string.Empty, bookmarkIndex),
				el.GetForeColor()
			});
		}
	}

	internal override void WriteRevisionInfo(FormatRevision2 bookmarkStart, string name, int id)
	{
		int bookmarkIndex = 2;
		WriteAuthorInfo(id.ToString(), bookmarkStart.GetAuthor(), bookmarkStart.GetDate(), BookmarkStart.b(string.Empty, bookmarkIndex), false);
		WriteStartElement(BookmarkStart.b(string.Empty, bookmarkIndex));
	}

	internal override void WriteRevisionId(CloneableWrapper commentRangeStart, int id)
	{
		ApplyFlagSetting(commentRangeStart, id.ToString(), false);
	}

	internal override void WriteRevision(CloneableWrapper commentRangeEnd, string name, bool rootElement)
	{
		int bookmarkIndex = 15;
		if (rootElement)
		{
			string localName = (commentRangeEnd.GetSource() == RevisionScope.Inline) ? BookmarkStart.b(string.Empty, bookmarkIndex) : BookmarkStart.b(string.Empty, bookmarkIndex);
			WriteAuthorInfo(name, commentRangeEnd.GetAuthor(), commentRangeEnd.GetDate(), localName, true);
			return;
		}
		string text;
		if (commentRangeEnd.GetSource() == RevisionScope.Inline)
		{
			text = BookmarkStart.b(string.Empty, bookmarkIndex);
		}
		else
		{
			text = BookmarkStart.b(string.Empty, bookmarkIndex);
		}
		string el = text;
		WriteAuthorInfo(name, commentRangeEnd.GetAuthor(), commentRangeEnd.GetDate(), el, false);
		WriteStartElement(BookmarkStart.b(string.Empty, bookmarkIndex));
	}

	internal override void WriteEndOfRevisions()
	{
		ApplyBoolSetting(RevisionKind.InsertedRun, false);
	}

	internal override void WriteFieldCharType(RevisionKind phase, bool shouldWriteAttributes)
	{
		int bookmarkIndex = 0;
		if (shouldWriteAttributes)
		{
			WriteEndElement(string.Format(BookmarkStart.b(string.Empty, bookmarkIndex), (phase == RevisionKind.InsertedRun) ? BookmarkStart.b(string.Empty, bookmarkIndex) : BookmarkStart.b(string.Empty, bookmarkIndex)));
			return;
		}
		WriteEndElement(BookmarkStart.b(string.Empty, bookmarkIndex));
		WriteEndElement(BookmarkStart.b(string.Empty, bookmarkIndex));
	}

	internal override void WriteFieldResult(CountTarget field, int id)
	{
		int bookmarkIndex = 12;
		string el = field.IsExtended() ? BookmarkStart.b(string.Empty, bookmarkIndex) : BookmarkStart.b(string.Empty, bookmarkIndex);
		string val = id.ToString();
		string author = field.GetAuthor();
		DateTime date = field.GetDate();
		WriteAuthorInfo(val, author, date, el, false);
		if (field.HasPattern())
		{
			WriteElementString(BookmarkStart.b(string.Empty, bookmarkIndex), HtmlColorCodec.EncodeListPattern(field));
		}
		WriteEndElement(BookmarkStart.b(string.Empty, bookmarkIndex));
	}

	internal override void WriteRevisionDelete(CloneableWrapper commentRangeStart, int id)
	{
		UpdateFlagSetting(commentRangeStart, id.ToString(), false);
	}

	internal override void WriteRevisionInsert(CloneableWrapper commentRangeEnd, string name, bool rootElement)
	{
		int bookmarkIndex = 7;
		string author = commentRangeEnd.GetAuthor();
		DateTime date = commentRangeEnd.GetDate();
		if (rootElement)
		{
			WriteAuthorInfo(name, author, date, (commentRangeEnd.GetSource() == RevisionScope.Inline) ? BookmarkStart.b(string.Empty, bookmarkIndex) : BookmarkStart.b(string.Empty, bookmarkIndex), true);
			WriteEndElement(string.Format(BookmarkStart.b(string.Empty, bookmarkIndex), (commentRangeEnd.GetSource() == RevisionScope.Inline) ? BookmarkStart.b(string.Empty, bookmarkIndex) : BookmarkStart.b(string.Empty, bookmarkIndex)));
			return;
		}
		string text;
		if (commentRangeEnd.GetSource() == RevisionScope.Inline)
		{
			text = BookmarkStart.b(string.Empty, bookmarkIndex);
		}
		else
		{
			text = BookmarkStart.b(string.Empty, bookmarkIndex);
		}
		string el = text;
		WriteAuthorInfo(name, author, date, el, false);
		WriteEndElement(BookmarkStart.b(string.Empty, bookmarkIndex));
	}

	internal void WriteAuthorInfo(string id, string author, DateTime date, string localName, bool fullAttributes)
	{
		int bookmarkIndex = 15;
		if (fullAttributes)
		{
			WriteStartElement(string.Format(BookmarkStart.b(string.Empty, bookmarkIndex), localName));
			WriteStringValue(BookmarkStart.b(string.Empty, bookmarkIndex), id);
			WriteStringValue(BookmarkStart.b(string.Empty, bookmarkIndex), author);
		}
		else
		{
			WriteStartElement(BookmarkStart.b(string.Empty, bookmarkIndex));
			WriteStringValue(BookmarkStart.b(string.Empty, bookmarkIndex), id);
			WriteStringValue(BookmarkStart.b(string.Empty, bookmarkIndex), author);
			WriteStringValue(BookmarkStart.b(string.Empty, bookmarkIndex), ValueConverter2.FormatDateLong(date));
			WriteStringValue(BookmarkStart.b(string.Empty, bookmarkIndex), localName);
		}
	}
}

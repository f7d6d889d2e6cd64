// Written from its callers: the name the custom XML node's level goes by, and the author/date base of the tracked-change records.
// A custom XML node's level (Inline/Block/Row/Cell; the out DocumentBuilder.3 tests (CustomXmlContainer)1 for inline, MarkupLevel.Inline = 1).
global using CustomXmlContainer = WelriTec.Documents.Markup.MarkupLevel;

using System;

/// <summary>
/// The base of a tracked change (EditRevision, FormatRevision2): who made it and when.
/// </summary>
internal class RevisionBase
{
	private string author;
	private DateTime dateTime;

	internal RevisionBase(string author, DateTime dateTime)
	{
		this.author = author;
		this.dateTime = dateTime;
	}

	internal string Author
	{
		get { return author; }
		set { author = value; }
	}

	internal DateTime DateTime
	{
		get { return dateTime; }
		set { dateTime = value; }
	}

	internal string GetAuthor() { return author; }

	internal DateTime GetDateTime() { return dateTime; }

	// The names the docx writers and FormatRevision2.ApplyTo call them by.
	internal string ntn() { return author; }

	internal DateTime ntp() { return dateTime; }

	internal string ᜊ() { return author; }

	internal DateTime ᜋ() { return dateTime; }

	// The date of the change; DateTime.MinValue when the file gave none.
	internal DateTime Date
	{
		get { return dateTime; }
		set { dateTime = value; }
	}

	// The other names the readers and writers call them by (those of the out rendering RevisionInfo2).
	internal string nun() { return author; }

	internal string nvi() { return author; }

	internal DateTime nup() { return dateTime; }

	internal DateTime nvk() { return dateTime; }

	internal void nuo(string author) { this.author = author; }

	internal void nuq(DateTime date) { this.dateTime = date; }
}

namespace WelriTec.Documents
{
	public partial class Paragraph
	{
		/// <summary>
		/// Gives the paragraph the paragraph style <paramref name="style" /> (by its name, as ApplyStyle).
		/// </summary>
		internal void SetStyle(WelriTec.Interface.IParagraphStyle style)
		{
			ApplyStyle(style.Name);
		}
	}
}

namespace WelriTec
{
	public partial class Table
	{
		/// <summary>
		/// Gives the table the table style <paramref name="style" /> (by its name: TableStyle finds it again).
		/// </summary>
		internal void SetTableStyle(TableStyle2 style)
		{
			TableStyleName = style.Name;
		}
	}
}

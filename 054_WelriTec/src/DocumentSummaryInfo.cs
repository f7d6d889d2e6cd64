/*
 * Holds a document's summary metadata as nine string fields, each read and written through a plain
 * get/set pair with no validation or trimming. Only the two bookmark fields get starting values,
 * computed in the constructor; every other field stays null until its setter runs, so readers must
 * allow for null. Setters overwrite unconditionally, so null or empty input simply replaces what
 * was stored.
 */
using System.Runtime.CompilerServices;
using WelriTec;

internal class DocumentSummaryInfo : LabeledItem
{
	private string title;

	private string author;

	private string subject;

	private string keywords;

	private string comments;

	private string firstBookmark;

	private string lastBookmark;

	private string category;

	private string status;

	internal DocumentSummaryInfo()
	{
		// The same num value goes to both calls, so the two defaults differ only by their first
		// argument.
		int num = 0;
		firstBookmark = BookmarkStart.b(Operators.a(-536776681), num);
		lastBookmark = BookmarkStart.b(Operators.a(-536711385), num);
	}

	[SpecialName]
	internal string GetTitle()
	{
		return title;
	}

	[SpecialName]
	internal void SetTitle2(string A_0)
	{
		title = A_0;
	}

	[SpecialName]
	internal string GetAuthor()
	{
		return author;
	}

	[SpecialName]
	internal void SetAuthor(string A_0)
	{
		author = A_0;
	}

	[SpecialName]
	internal string GetSubject()
	{
		return subject;
	}

	[SpecialName]
	internal void SetSubject(string A_0)
	{
		subject = A_0;
	}

	[SpecialName]
	internal string GetKeywords()
	{
		return keywords;
	}

	[SpecialName]
	internal void SetKeywords(string A_0)
	{
		keywords = A_0;
	}

	[SpecialName]
	internal string GetComments()
	{
		return comments;
	}

	[SpecialName]
	internal void SetComments(string A_0)
	{
		comments = A_0;
	}

	[SpecialName]
	internal string GetFirstBookmark()
	{
		return firstBookmark;
	}

	/// <summary>
	/// Replaces the constructor's default outright; passing null leaves no fallback, because the
	/// getter returns the field as stored.
	/// </summary>
	[SpecialName]
	internal void SetFirstBookmark(string A_0)
	{
		firstBookmark = A_0;
	}

	[SpecialName]
	internal string GetLastBookmark()
	{
		return lastBookmark;
	}

	[SpecialName]
	internal void SetLastBookmark(string A_0)
	{
		lastBookmark = A_0;
	}

	[SpecialName]
	internal string GetCategory()
	{
		return category;
	}

	[SpecialName]
	internal void SetCategory(string A_0)
	{
		category = A_0;
	}

	[SpecialName]
	internal string GetStatus()
	{
		return status;
	}

	[SpecialName]
	internal void SetStatus(string A_0)
	{
		status = A_0;
	}
}

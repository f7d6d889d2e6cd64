/// <summary>
/// Builds a search query string from per-field search terms: eight text fields and two date fields,
/// each term created with a reference back to this container. Queries are collected in a shared
/// list; CombineWithOr swaps two list entries for their OR, and BuildQuery ANDs whatever the list
/// then holds into one query.
/// </summary>
internal class MessageSearchTerms
{
	private readonly StringSearchTerm messageIdTerm;
	private readonly StringSearchTerm toTerm;
	private readonly StringSearchTerm textTerm;
	private readonly StringSearchTerm bccTerm;
	private readonly StringSearchTerm bodyTerm;
	private readonly StringSearchTerm ccTerm;
	private readonly StringSearchTerm fromTerm;
	private readonly StringSearchTerm subjectTerm;
	private readonly DateSearchTerm internalDateTerm;
	private readonly DateSearchTerm sentDateTerm;
	private readonly System.Collections.Generic.List<SearchQuery> createdQueries = new System.Collections.Generic.List<SearchQuery>();
	public MessageSearchTerms()
	{
		this.messageIdTerm = new StringSearchTerm("MessageId", this);
		this.toTerm = new StringSearchTerm("To", this);
		this.textTerm = new StringSearchTerm("Text", this);
		this.bccTerm = new StringSearchTerm("Bcc", this);
		this.bodyTerm = new StringSearchTerm("Body", this);
		this.ccTerm = new StringSearchTerm("Cc", this);
		this.fromTerm = new StringSearchTerm("From", this);
		this.subjectTerm = new StringSearchTerm("Subject", this);
		this.internalDateTerm = new DateSearchTerm("InternalDate", this);
		this.sentDateTerm = new DateSearchTerm("SentDate", this);
	}
	public StringSearchTerm GetMessageIdTerm()
	{
		return this.messageIdTerm;
	}
	public StringSearchTerm GetToTerm()
	{
		return this.toTerm;
	}
	public StringSearchTerm GetTextTerm()
	{
		return this.textTerm;
	}
	public StringSearchTerm GetBccTerm()
	{
		return this.bccTerm;
	}
	public StringSearchTerm GetBodyTerm()
	{
		return this.bodyTerm;
	}
	public StringSearchTerm GetCcTerm()
	{
		return this.ccTerm;
	}
	public StringSearchTerm GetFromTerm()
	{
		return this.fromTerm;
	}
	public StringSearchTerm GetSubjectTerm()
	{
		return this.subjectTerm;
	}
	public DateSearchTerm GetInternalDateTerm()
	{
		return this.internalDateTerm;
	}
	public DateSearchTerm GetSentDateTerm()
	{
		return this.sentDateTerm;
	}
	internal System.Collections.Generic.List<SearchQuery> GetCreatedQueries()
	{
		return this.createdQueries;
	}
	public SearchQuery CombineWithOr(SearchQuery A_0, SearchQuery A_1)
	{
		if (A_0 == null)
		{
			throw new System.ArgumentNullException("query1");
		}
		// Removing the operands keeps them from also being ANDed on their own in BuildQuery; a
		// query missing from the list is simply not removed.
		this.GetCreatedQueries().Remove(A_0);
		this.GetCreatedQueries().Remove(A_1);
		// Uses each query's string form; for queries "a" and "b" the text is "(a|b)".
		SearchQuery combined = new SearchQuery(string.Format("({0}{2}{1})", A_0, A_1, "|"), false);
		this.GetCreatedQueries().Add(combined);
		return combined;
	}
	public SearchQuery BuildQuery()
	{
		if (this.GetCreatedQueries() == null || this.GetCreatedQueries().Count == 0)
		{
			throw new System.InvalidOperationException("Query could not be empty");
		}
		string text = string.Empty;
		string text2 = string.Empty;
		if (this.GetCreatedQueries().Count == 1)
		{
			// A single query is returned as the same object, not wrapped in parentheses.
			return this.GetCreatedQueries()[0];
		}
		foreach (SearchQuery current in this.GetCreatedQueries())
		{
			if (!string.IsNullOrEmpty(text))
			{
				// The separator is set only after the first non-empty text, so queries q1, q2 and
				// q3 yield "(q1&q2&q3)".
				text2 = "&";
			}
			text += string.Format("{0}{1}", text2, current);
		}
		return new SearchQuery(string.Format("({0})", text), false);
	}
}

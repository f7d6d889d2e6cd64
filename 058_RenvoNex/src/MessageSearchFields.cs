/*
 * Holds search criteria for messages and combines search expressions into a single filter string.
 * Each string or date criterion is created with a name and a reference to this instance. Built
 * QueryFilter objects are kept in a shared list exposed by GetExpressions. Or replaces two entries
 * in that list with their alternation. And joins every remaining entry with "&".
 */
using System;
using System.Collections.Generic;

internal class MessageSearchFields
{
    private readonly DateQueryField m_internalDate;

    private readonly DateQueryField m_sentDate;

    private readonly StringFieldCriteria m_messageId;

    private readonly StringFieldCriteria m_to;

    private readonly StringFieldCriteria m_text;
	private readonly StringFieldCriteria m_bcc;
	private readonly StringFieldCriteria m_body;
	private readonly StringFieldCriteria m_cc;
	private readonly StringFieldCriteria m_from;
	private readonly StringFieldCriteria m_subject;

    /// <summary>
    /// Represent search queries
    /// </summary>
    private readonly List<QueryFilter> m_searchQueries = new List<QueryFilter>();
    /// <summary>
    /// Ctor
    /// </summary>
    public MessageSearchFields()
    {
        // Each criterion gets this instance, which gives it access to the shared expression list.
        m_messageId = new StringFieldCriteria("MessageId", this);
        m_to = new StringFieldCriteria("To", this);
        m_text = new StringFieldCriteria("Text", this);
		m_bcc = new StringFieldCriteria("Bcc", this);
		m_body = new StringFieldCriteria("Body", this);
		m_cc = new StringFieldCriteria("Cc", this);
		m_from = new StringFieldCriteria("From", this);
		m_subject = new StringFieldCriteria("Subject", this);

        m_internalDate = new DateQueryField("InternalDate", this);
        m_sentDate = new DateQueryField("SentDate", this);
    }
	public StringFieldCriteria GetMessageId()
	{
		return m_messageId;
	}
	public StringFieldCriteria GetTo()
	{
		return m_to;
	}
	public StringFieldCriteria GetText()
	{
		return m_text;
	}
	public StringFieldCriteria GetBcc()
	{
		return m_bcc;
	}
	public StringFieldCriteria GetBody()
	{
		return m_body;
	}
	public StringFieldCriteria GetCc()
	{
		return m_cc;
	}
	public StringFieldCriteria GetFrom()
	{
		return m_from;
	}
	public StringFieldCriteria GetSubject()
	{
		return m_subject;
	}
	public DateQueryField GetInternalDate()
	{
		return m_internalDate;
	}
	public DateQueryField GetSentDate()
	{
		return m_sentDate;
	}
    /// <summary>
    /// Get list of available queries
    /// </summary>
    internal List<QueryFilter> GetExpressions()
    {
        return m_searchQueries;
    }

    /// <summary>
    /// Perform query - or
    /// </summary>
    /// <param name="query1">Query</param>
    /// <param name="query2">Query</param>
    /// <returns></returns>
    public QueryFilter Or(QueryFilter query1, QueryFilter query2)
    {
        if(query1 == null)
            throw new ArgumentNullException("query1");

        // Both operands are taken out, so only the combined expression remains in the list; a
        // query2 that is null or not in the list is simply not found.
        GetExpressions().Remove(query1);
        GetExpressions().Remove(query2);

        // The filters are formatted through their string form, so filters a and b give "(a|b)"; a
        // null query2 gives "(a|)".
        QueryFilter result = new QueryFilter(string.Format("({0}{2}{1})", query1, query2, '|'), false);
        GetExpressions().Add(result);

        return result;
    }

    /// <summary>
    /// Create query
    /// </summary>
    /// <returns>Query</returns>
    public QueryFilter And()
    {
        // A query with no expressions is invalid, so this throws instead of returning an empty
        // filter.
        if (GetExpressions() == null || GetExpressions().Count == 0)
            throw new InvalidOperationException("Query could not be empty");

        if (GetExpressions().Count == 1)
            return GetExpressions()[0];

        string result = string.Empty;
        string separator = string.Empty;

        // For entries a, b and c this builds "a&b&c", and the result is "(a&b&c)". The list is not
        // cleared afterwards.
        foreach (QueryFilter q in GetExpressions())
        {
            if (!string.IsNullOrEmpty(result))
                separator = "&";
            result += string.Format("{0}{1}", separator, q);
        }

        return new QueryFilter(string.Format("({0})", result), false);
    }
}

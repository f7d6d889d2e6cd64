/*
 * Builds filter criteria strings of the form ('name' = 'value'), adding each one to the inherited
 * Criteria() list. BuildHeader and BuildQuotedHeader both go through BuildCriterion, which walks
 * every HeaderToken value and emits a clause for each token whose flag check passes.
 * BuildNamedHeader instead builds one Header: clause from a caller-given name and value.
 */
using System;

internal sealed class MessageSizeHeader : MessageFilter
{
    private readonly HeaderField2 messageSize;

    public MessageSizeHeader()
    {
        messageSize = new HeaderField2("MessageSize", this);
    }

    public HeaderField2 MessageSize()
    {
        return messageSize;
    }

    public Criterion BuildQuotedHeader(HeaderToken token)
    {
        return BuildCriterion(token, true);
    }

    public Criterion BuildHeader(HeaderToken token)
    {
        return BuildCriterion(token, false);
    }

    public Criterion BuildNamedHeader(string fieldName, string value)
    {
        if (string.IsNullOrEmpty(fieldName))
        {
            throw new ArgumentNullException("fieldName");
        }
        // With fieldName "X-Id" and value "7", this gives ('Header:X-Id' = '7'). An empty name is
        // rejected above with the same exception as null.
        string filter = string.Format("('Header:{0}' {2} '{1}')", fieldName, value, "=");
        Criterion result = new Criterion(filter, false);
        Criteria().Add(result);
        return result;
    }

    private Criterion BuildCriterion(HeaderToken flags, bool quoted)
    {
        string combined = string.Empty;
        Array tokens = HeaderToken.__n5feceb66ffc86f38d952786c();
        int count = 0;
        foreach (HeaderToken token in tokens)
        {
            if (HeaderToken.byq(HeaderToken.byp(flags, token), HeaderToken.__n5feceb66ffc86f38d952786c(0L)))
            {
                // The right-hand operand is the quoted argument itself, so it is formatted as True
                // or False.
                string clause = string.Format("('{0}' {2} '{1}')", HeaderToken.byp(flags, token), quoted, "=");
                // Each clause is added to Criteria() on its own, but the combined Criterion
                // returned below is not.
                Criteria().Add(new Criterion(clause, false));
                string part = string.IsNullOrEmpty(combined) ? clause : string.Format("{0}{1}", "&", clause);
                combined += part;
                count++;
            }
        }
        // Two clauses A and B give "(A&B)", and one gives A unwrapped. Zero matches give "()".
        if (count == 1)
        {
            return new Criterion(combined, false);
        }
        return new Criterion(string.Format("({0})", combined), false);
    }
}

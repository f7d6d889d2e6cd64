/*
 * Builds text search expressions for message flags and header fields. Each SearchQuery it creates
 * is also added to GetCreatedQueries.
 */
using System;

internal sealed class MessageSizeSearchKey : MessageSearchTerms
{
    private readonly SearchField2 messageSizeField;

    public MessageSizeSearchKey()
    {
        this.messageSizeField = new SearchField2("MessageSize", this);
    }

    public SearchField2 MessageSize()
    {
        return this.messageSizeField;
    }

    public SearchQuery Negated(MessageFlags2 flags)
    {
        return this.BuildFlagQuery(flags, true);
    }

    public SearchQuery Matches(MessageFlags2 flags)
    {
        return this.BuildFlagQuery(flags, false);
    }

    public SearchQuery Header(string fieldName, string value)
    {
        if (string.IsNullOrEmpty(fieldName))
        {
            throw new ArgumentNullException("fieldName");
        }
        // For example, Header("Subject", "Hi") yields ('Header:Subject' = 'Hi'). A null value
        // gives an empty quoted part.
        SearchQuery result = new SearchQuery(string.Format("('Header:{0}' {2} '{1}')", fieldName, value, "="), false);

        this.GetCreatedQueries().Add(result);

        return result;
    }

    private SearchQuery BuildFlagQuery(MessageFlags2 flags, bool negate)
    {
        string text = string.Empty;
        Array values = Enum.GetValues(typeof(MessageFlags2));
        int num = 0;
        // Only values whose intersection with flags is nonzero add a condition.
        foreach (MessageFlags2 current in values)
        {
            if (MessageFlags2.NotEqual(MessageFlags2.Intersect(flags, current), (MessageFlags2)0L))
            {
                // negate is written as bool text, so Negated gives ('X' = 'True') and Matches
                // gives ('X' = 'False').
                string condition = string.Format("('{0}' {2} '{1}')", MessageFlags2.Intersect(flags, current), negate, "=");
                this.GetCreatedQueries().Add(new SearchQuery(condition, false));
                string value;
                if (string.IsNullOrEmpty(text))
                {
                    value = condition;
                }
                else
                {
                    // Every condition after the first is joined with &.
                    value = string.Format("{0}{1}", "&", condition);
                }
                text += value;
                num++;
            }
        }
        // One match returns the bare condition, two give (A&B), and none give "()".
        if (num == 1)
        {
            return new SearchQuery(text, false);
        }

        return new SearchQuery(string.Format("({0})", text), false);
    }
}

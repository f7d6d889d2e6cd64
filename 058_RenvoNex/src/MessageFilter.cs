/*
 * Collects criteria for a message search and combines them into one query expression. One field
 * object exists per searchable header, date or body part, each built with a reference back to this
 * filter, while Union and Build work on the shared, ordered criteria list. Union replaces two
 * criteria with their alternation, and Build joins whatever remains with "&" into a single
 * criterion.
 */
using System;
using System.Collections.Generic;

internal class MessageFilter
{
    private readonly NamedField messageId;
    private readonly NamedField to;
    private readonly NamedField text;
    private readonly NamedField bcc;
    private readonly NamedField body;
    private readonly NamedField cc;
    private readonly NamedField from;
    private readonly NamedField subject;
    private readonly DateField internalDate;
    private readonly DateField sentDate;
    /// <summary>
    /// Ordered pending criteria; Union removes its operands and appends the result, while Build
    /// only reads the list and leaves it unchanged.
    /// </summary>
    private readonly List<Criterion> criteria = new List<Criterion>();

    public MessageFilter()
    {
        messageId = new NamedField("MessageId", this);
        to = new NamedField("To", this);
        text = new NamedField("Text", this);
        bcc = new NamedField("Bcc", this);
        body = new NamedField("Body", this);
        cc = new NamedField("Cc", this);
        from = new NamedField("From", this);
        subject = new NamedField("Subject", this);
        internalDate = new DateField("InternalDate", this);
        sentDate = new DateField("SentDate", this);
    }

    public NamedField MessageId
    {
        get { return messageId; }
    }

    public NamedField To
    {
        get { return to; }
    }

    public NamedField Text
    {
        get { return text; }
    }

    public NamedField Bcc
    {
        get { return bcc; }
    }

    public NamedField Body
    {
        get { return body; }
    }

    public NamedField Cc
    {
        get { return cc; }
    }

    public NamedField From
    {
        get { return from; }
    }

    public NamedField Subject
    {
        get { return subject; }
    }

    public DateField InternalDate
    {
        get { return internalDate; }
    }

    public DateField SentDate
    {
        get { return sentDate; }
    }

    internal List<Criterion> Criteria()
    {
        return criteria;
    }

    public Criterion Union(Criterion first, Criterion second)
    {
        // Only the first operand is checked; a null second one is removed as a no-op and formats
        // as empty text, giving "(a|)".
        if (first == null)
            throw new ArgumentNullException("query1");

        // Removing a criterion that is not in the list does nothing, so the union is still
        // appended.
        Criteria().Remove(first);
        Criteria().Remove(second);
        // For criteria a and b this yields "(a|b)", built from their ToString text.
        var union = new Criterion(string.Format(
               "({0}{2}{1})",
                first,
                second, "|"), false);
        Criteria().Add(union);
        return union;
    }

    public Criterion Build()
    {
        if (Criteria() == null)
            throw new InvalidOperationException("Query could not be empty");
        if (Criteria().Count == 0)
            throw new InvalidOperationException("Query could not be empty");
        // A single criterion is returned as the same object, with no added parentheses.
        if (Criteria().Count == 1) return Criteria()[0];

        {
            string text;
            string separator;
            text = string.Empty;
            separator = string.Empty;
            var enumerator = Criteria().GetEnumerator();
            try
            {
                while (enumerator.MoveNext())
                {
                    var current = enumerator.Current;
                    // The separator stays empty until text is non-empty, so a, b, c build "a",
                    // "a&b", "a&b&c", returned as "(a&b&c)".
                    if (!string.IsNullOrEmpty(text))
                    {
                        separator = "&";
                    }
                    text += string.Format("{0}{1}", separator, current);
                }
            }
            finally
            {
                enumerator.Dispose();
            }

            return new Criterion($"({text})", false);
        }
    }
}

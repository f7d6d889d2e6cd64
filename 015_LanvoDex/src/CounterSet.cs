/*
 * Parses a CSS counter list into ordered entries, or stands for the none keyword. The token
 * constructor walks the tokens once and keeps the last identifier it has seen as pending. Each
 * integer completes the pending identifier into a named value, and each new identifier flushes the
 * previous one without a value. BuildText writes the entries back in the same order.
 */
using System.Collections.Generic;
using System.Text;

using LanvoDex.General.Paper.Css.Parser;
using LanvoDex.General.Paper.Css.Model;

internal class CounterSet : CssExpression
{
    /// <summary>
    /// True only for the form built by the parameterless constructor; in that form items stays
    /// null.
    /// </summary>
    private bool isNone;
    private IList<CounterEntry> items;
    /// <summary>
    /// Needs at least one token because the first one is handed to the base. Worked trace: a 2 b c
    /// 5 gives the entries a=2, b and c=5.
    /// </summary>
    internal CounterSet(IList<Token> tokens) : base(tokens[0])
    {
        isNone = false;
        items = new List<CounterEntry>();
        Token pending = null;
        foreach (var current in tokens)
        {
            if (current.Kind != TokenType.Ident)
            {
                // Tokens that are neither identifiers nor integers, such as whitespace, are
                // skipped without ending the pending identifier.
                if (current.Kind != TokenType.Integer)
                {
                    continue;
                }
                // An integer with no identifier before it is rejected, and so is a second integer
                // in a row, because pending is cleared after each pair.
                if (pending == null)
                {
                    throw new UnexpectedTokenException(current);
                }
                CssLength length;
                new CssValueParser(true).__n5feceb66ffc86f38d952786c(current, out length);
                // The parsed value is cast to int, so any fractional part is truncated toward
                // zero.
                items.Add(new CounterEntry(pending.Value, (int)length.Value()));
                pending = null;
            }
            else
            {
                // A pending identifier with no integer after it becomes an entry without a value.
                if (pending != null)
                {
                    items.Add(new CounterEntry(pending.Value));
                }
                pending = current;
            }
        }
        // Flushes a final identifier that reached the end of the list without a number.
        if (pending != null)
        {
            items.Add(new CounterEntry(pending.Value));
        }
    }
    internal CounterSet() : base(Token.CreateEmpty())
    {
        isNone = true;
    }
    [System.Runtime.CompilerServices.SpecialName]
    public bool IsNone()
    {
        return isNone;
    }
    [System.Runtime.CompilerServices.SpecialName]
    public IList<CounterEntry> GetItems()
    {
        return items;
    }
    [System.Runtime.CompilerServices.SpecialName]
    protected override string BuildText()
    {
        var stringBuilder = new StringBuilder();
        // The none form writes a fixed keyword and never reads items, which are null in that form.
        if (IsNone())
        {
            stringBuilder.Append(LanvoDex.Actions.PdfNamedAction.b("&pyIit", 4));
        }
        else
        {
            for (int i = 0; i < items.Count; i++)
            {
                CounterEntry entry = items[i];
                // Entries with a value are written as name and number through a format string;
                // entries without one are written as the bare name.
                if (entry.HasValue())
                {
                    stringBuilder.AppendFormat(LanvoDex.Actions.PdfNamedAction.b(" d", 4), entry.GetName(), entry.GetValue());
                }
                else
                {
                    stringBuilder.Append(entry.GetName());
                }
                // A separator goes between entries but not after the last one.
                if (i != items.Count - 1)
                {
                    stringBuilder.Append(LanvoDex.Actions.PdfNamedAction.b("&", 4));
                }
            }
        }
        return stringBuilder.ToString();
    }
    [System.Runtime.CompilerServices.SpecialName]
    public static CounterSet CreateNone()
    {
        return new CounterSet();
    }
    /// <summary>
    /// Immutable name with an optional integer. hasValue tells an explicit value apart from an
    /// entry that merely defaults to 0.
    /// </summary>
    internal class CounterEntry
    {
        private readonly string name;
        private readonly int value;
        private readonly bool hasValue;
        public CounterEntry(string name, int value)
        {
            this.name = name;
            this.value = value;
            hasValue = true;
        }
        public CounterEntry(string name)
        {
            this.name = name;
            hasValue = false;
        }
        [System.Runtime.CompilerServices.SpecialName]
        public string GetName()
        {
            return name;
        }
        [System.Runtime.CompilerServices.SpecialName]
        public int GetValue()
        {
            return value;
        }
        [System.Runtime.CompilerServices.SpecialName]
        public bool HasValue()
        {
            return hasValue;
        }
    }
}

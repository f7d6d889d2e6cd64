using System.Collections.Generic;
using System.Text;

// A token of an address header as AddressHeaderValidator splits it (RFC 5322 address syntax): a text token
// (Atom, QuotedPair) with its Value, or a part made of inner tokens (QuotedString, DomainLiteral, AngleAddress,
// Phrase, Mailbox). ToString gives the text back for the validator's error messages.
internal class AddressToken
{
    internal AddressToken(WeekdayCode type, string value)
    {
        Type = type;
        Value = value;
    }

    internal AddressToken(WeekdayCode type, List<AddressToken> tokens)
    {
        Type = type;
        Value = Join(tokens);
    }

    internal WeekdayCode Type { get; private set; }

    internal string Value { get; private set; }

    private static string Join(List<AddressToken> tokens)
    {
        var text = new StringBuilder();
        if (tokens != null)
        {
            foreach (var token in tokens)
            {
                if (text.Length > 0 && token.Type != WeekdayCode.QuotedPair)
                    text.Append(' ');
                text.Append(token.ToString());
            }
        }
        return text.ToString();
    }

    public override string ToString()
    {
        switch (Type)
        {
            case WeekdayCode.QuotedString:
                return "\"" + Value + "\"";
            case WeekdayCode.Comment:
                return "(" + Value + ")";
            case WeekdayCode.DomainLiteral:
                return "[" + Value + "]";
            case WeekdayCode.AngleAddress:
                return "<" + Value + ">";
            default:
                return Value;
        }
    }
}

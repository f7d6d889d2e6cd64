using System.Collections.Generic;

// The state of the string-set value list (015 ContentValueList.cs, the half its compiled callers name: StringValue,
// CounterItem, ContentItem, ...): held by none of its copies (015 .2 and the 024 copies keep it in a list base of
// another naming, base.qtv / sef). Written from the half's own uses: the parsed entries (one per comma-separated
// group, each read by Parse from its name token), the entry's name/kind/value tokens, the unquoted text, the counter
// name and the values of a group; the kinds and the group's constructor as in the 024 copy CssValue2.cs.
internal partial class ContentValueList
{
    internal enum ValueType
    {
        String,
        Counter,
        Content,
        ContentBefore,
        ContentAfter,
        ContentFirstLetter,
        EnvUrl,
        EnvDate,
        EnvTime,
        EnvDateTime,
        Composite
    }

    private readonly List<ContentValueList.ContentValue> items = new List<ContentValueList.ContentValue>();

    internal ContentValueList() : base(Token.Initial)
    {
    }

    internal ContentValueList(IList<Token> tokens) : base(tokens.Count > 0 ? tokens[0] : Token.Initial)
    {
        IEnumerator<Token> enumerator = tokens.GetEnumerator();
        while (enumerator.MoveNext())
        {
            this.items.Add(Parse(enumerator));
        }
    }

    internal partial class ContentValue
    {
        private readonly Token nameToken;
        private readonly Token valueToken;
        private readonly ContentValueList.ValueType valueType;
    }

    internal partial class StringValue
    {
        private string stringText;
    }

    internal partial class CounterItem
    {
        private readonly string counterName;
    }

    internal partial class ValueSequence
    {
        private readonly List<ContentValueList.ContentValue> values = new List<ContentValueList.ContentValue>();

        // A group of several values under one name (024 CssValue2.CompositeNode: kind Composite, empty value token).
        internal ValueSequence(Token name) : base(name, ContentValueList.ValueType.Composite, Token.CreateEmpty())
        {
        }
    }
}

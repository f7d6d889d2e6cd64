/*
 * Holds an ordered list of value parts and turns them back into text. Each part is an identifier
 * followed by string, counter, content or environment function terms. ParsePart reads from the
 * current identifier up to the next comma. It wraps each following term in the ValuePart subclass
 * that matches its token type, and merges several such terms into a CompositeValuePart. BuildText
 * joins the parts, and the accessors read them by index.
 */
using System.Collections.Generic;
using System.Text;
using LanvoDex.General.Paper.Css.Parser;
using LanvoDex.Actions;

internal partial class ValueList : PropertyValueBase
{
    /// <summary>
    /// IsEmpty, ItemCount and GetValue read this list, and BuildText joins it in order.
    /// </summary>
    private readonly List<ValuePart> parts = new List<ValuePart>();

    /// <summary>
    /// The enumerator must already sit on the identifier term. On return it sits on the comma that
    /// ended the part, or past the end when the terms ran out.
    /// </summary>
    private static ValuePart ParsePart(IEnumerator<CssTerm> terms)
    {
        // A first term that is not an Ident throws CssParseException carrying that term.
        if (terms.Current.wiq() != TokenType.Ident)
        {
            throw new CssParseException(terms.Current);
        }

        CssTerm name = terms.Current;
        ValuePart result = null;

        while (terms.MoveNext())
        {
            // The comma is left as Current rather than skipped, so the caller decides how to move
            // past it.
            if (terms.Current.wiq() == TokenType.Comma)
            {
                break;
            }

            TokenType type = terms.Current.wiq();
            ValuePart part;
            // Each listed token type maps to one ValuePart subclass, and all of them share the
            // identifier as source. Any other type, such as an Ident or a Number, throws with that
            // term.
            switch (type)
            {
                case TokenType.String:
                    part = new StringValuePart(name, terms.Current);
                    break;
                case TokenType.Counter:
                    part = new CounterValuePart(name, terms.Current);
                    break;
                case TokenType.FuncContent:
                    part = new ContentValuePart(name, terms.Current);
                    break;
                case TokenType.FuncContentBefore:
                    part = new ContentBeforeValuePart(name, terms.Current);
                    break;
                case TokenType.FuncContentAfter:
                    part = new ContentAfterValuePart(name, terms.Current);
                    break;
                case TokenType.FuncContentFirstLatter:
                    part = new ContentFirstLetterValuePart(name, terms.Current);
                    break;
                case TokenType.FuncEnvUrl:
                    part = new EnvUrlValuePart(name, terms.Current);
                    break;
                case TokenType.FuncEnvDate:
                    part = new EnvDateValuePart(name, terms.Current);
                    break;
                case TokenType.FuncEnvTime:
                    part = new EnvTimeValuePart(name, terms.Current);
                    break;
                case TokenType.FuncEnvDateTime:
                    part = new EnvDateTimeValuePart(name, terms.Current);
                    break;
                default:
                    throw new CssParseException(terms.Current);
            }

            // The first value becomes the result directly. A second value promotes it into a
            // CompositeValuePart built on the first part's source, which then holds the first part
            // and every later one in order. For example, name "a" 'b' gives a composite of two
            // StringValueParts, while name "a" gives a plain StringValuePart.
            if (result == null)
            {
                result = part;
            }
            else
            {
                CompositeValuePart composite = result as CompositeValuePart;
                if (composite == null)
                {
                    composite = new CompositeValuePart(result.Source());
                    composite.AddPart(result);
                    result = composite;
                }
                composite.AddPart(part);
            }
        }

        // An identifier followed directly by a comma, or by nothing, has no value and throws with
        // the identifier term.
        if (result == null)
        {
            throw new CssParseException(name);
        }
        return result;
    }

    protected override string BuildText()
    {
        StringBuilder builder = new StringBuilder();
        // An empty list still yields text, namely the output of the same PdfNamedAction.b call
        // used between parts.
        if (IsEmpty())
        {
            builder.Append(PdfNamedAction.b("", 10));
            return builder.ToString();
        }

        for (int i = 0; i < parts.Count; i++)
        {
            // Each part goes through its ToString override. The extra string is appended after
            // every part but the last, so three parts give part, string, part, string, part.
            builder.Append(parts[i]);
            if (parts.Count - 1 != i)
            {
                builder.Append(PdfNamedAction.b("", 10));
            }
        }
        return builder.ToString();
    }

    public bool IsEmpty()
    {
        return parts.Count == 0;
    }

    public int ItemCount()
    {
        return parts.Count;
    }

    /// <summary>
    /// There is no bounds check, so an index outside 0 to ItemCount() - 1 throws
    /// ArgumentOutOfRangeException from List.
    /// </summary>
    public ValuePart GetValue(int index)
    {
        return parts[index];
    }

    public static ValueList Create()
    {
        return new ValueList();
    }

    /// <summary>
    /// Base of every part. The source is the identifier term naming the part, the target is the
    /// value term, and the kind is the ValueType that the subclass passes in.
    /// </summary>
    internal class ValuePart
    {
        private readonly CssTerm source;
        private readonly CssTerm target;
        private readonly ValueList.ValueType kind;

        internal ValuePart(CssTerm source, ValueList.ValueType kind, CssTerm target)
        {
            this.source = source;
            this.target = target;
            this.kind = kind;
        }

        public string Text()
        {
            return source.win();
        }

        public ValueList.ValueType Kind()
        {
            return kind;
        }

        internal CssTerm Source()
        {
            return source;
        }

        internal CssTerm Target()
        {
            return target;
        }

        public override string ToString()
        {
            // Formats both the source text and the target text through the format string that
            // PdfNamedAction.b returns, while Text() gives the source text alone.
            return string.Format(PdfNamedAction.b("", 16), source.win(), Target().win());
        }
    }

    internal class StringValuePart : ValuePart
    {
        /// <summary>
        /// Filled on the first UnquotedValue call, and null until then.
        /// </summary>
        private string unquotedValue;

        internal StringValuePart(CssTerm source, CssTerm target) : base(source, ValueList.ValueType.String, target)
        {
        }

        public string UnquotedValue()
        {
            string value = unquotedValue;
            if (value == null)
            {
                // Trim removes any run of single or double quotes at both ends but keeps inner
                // ones, so a target of "it's" in double quotes becomes it's.
                value = Target().win().Trim(new char[] { '\'', '"' });
                unquotedValue = value;
            }
            return value;
        }
    }

    internal class ContentValuePart : ValuePart
    {
        internal ContentValuePart(CssTerm source, CssTerm target) : base(source, ValueList.ValueType.Content, target)
        {
        }
    }

    internal class ContentBeforeValuePart : ValuePart
    {
        internal ContentBeforeValuePart(CssTerm source, CssTerm target) : base(source, ValueList.ValueType.ContentBefore, target)
        {
        }
    }

    internal class ContentAfterValuePart : ValuePart
    {
        internal ContentAfterValuePart(CssTerm source, CssTerm target) : base(source, ValueList.ValueType.ContentAfter, target)
        {
        }
    }

    internal class ContentFirstLetterValuePart : ValuePart
    {
        internal ContentFirstLetterValuePart(CssTerm source, CssTerm target) : base(source, ValueList.ValueType.ContentFirstLetter, target)
        {
        }
    }

    internal class EnvUrlValuePart : ValuePart
    {
        internal EnvUrlValuePart(CssTerm source, CssTerm target) : base(source, ValueList.ValueType.EnvUrl, target)
        {
        }
    }

    internal class EnvDateValuePart : ValuePart
    {
        internal EnvDateValuePart(CssTerm source, CssTerm target) : base(source, ValueList.ValueType.EnvDate, target)
        {
        }
    }

    internal class EnvTimeValuePart : ValuePart
    {
        internal EnvTimeValuePart(CssTerm source, CssTerm target) : base(source, ValueList.ValueType.EnvTime, target)
        {
        }
    }

    internal class EnvDateTimeValuePart : ValuePart
    {
        internal EnvDateTimeValuePart(CssTerm source, CssTerm target) : base(source, ValueList.ValueType.EnvDateTime, target)
        {
        }
    }

    internal class CounterValuePart : ValuePart
    {
        /// <summary>
        /// Set only in the constructor, so every CounterValuePart that exists carries a name read
        /// from its target.
        /// </summary>
        private readonly string counterName;

        internal CounterValuePart(CssTerm source, CssTerm target) : base(source, ValueList.ValueType.Counter, target)
        {
            // The target text is tokenized again by a TokenReader after wif gets
            // TokenMatcher.alrh(TokenType.Ident). The first MoveNext result is ignored, and the
            // second must return true or CssParseException is thrown with the target. The name
            // then comes from the reader's current token.
            TokenReader reader = new TokenReader(target.win());
            reader.wif(TokenMatcher.alrh(TokenType.Ident));
            reader.MoveNext();
            if (!reader.MoveNext())
            {
                throw new CssParseException(target);
            }
            counterName = reader.__nd4735e3a265e16eee03f5971().win();
        }

        public string CounterName()
        {
            return counterName;
        }
    }

    internal partial class CompositeValuePart : ValuePart
    {
        /// <summary>
        /// Sub-parts in the order ParsePart added them. The composite's own source is the shared
        /// identifier.
        /// </summary>
        private readonly List<ValuePart> parts = new List<ValuePart>();

        internal void AddPart(ValuePart part)
        {
            parts.Add(part);
        }

        public int PartCount()
        {
            return parts.Count;
        }

        public ValuePart GetPart(int index)
        {
            return parts[index];
        }

        public override string ToString()
        {
            StringBuilder builder = new StringBuilder();
            // Starts with the composite's Text() through a format string. It then appends each
            // sub-part's target text, with the PdfNamedAction.b output between sub-parts but not
            // after the last.
            builder.AppendFormat(PdfNamedAction.b("", 17), Text());
            for (int i = 0; i < parts.Count; i++)
            {
                builder.Append(parts[i].Target().win());
                if (parts.Count - 1 != i)
                {
                    builder.Append(PdfNamedAction.b("", 17));
                }
            }
            return builder.ToString();
        }
    }
}

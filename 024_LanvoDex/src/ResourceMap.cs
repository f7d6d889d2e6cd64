/*
 * Holds a list of name/value string pairs together with the CSS tokens they came from, and passes
 * the first token to CssValueBase. ToString formats each pair in turn and joins the results. Empty
 * builds a fresh instance on every access, with a single token from CssToken.wjy and no pairs.
 */
using System.Text;
using System.Collections.Generic;
using LanvoDex.Actions;

internal class ResourceMap : CssValueBase
{
    private IList<NamePair> pairs;
    private IList<CssToken> tokens;

    /// <summary>
    /// tokens[0] is read before the body runs, so an empty token list throws.
    /// </summary>
    internal ResourceMap(IList<CssToken> tokens, IList<NamePair> pairs) : base(tokens[0])
    {
        this.pairs = pairs;
        this.tokens = tokens;
    }

    public IList<NamePair> Pairs
    {
        get
        {
            return pairs;
        }
    }

    protected override string ToString()
    {
        StringBuilder builder = new StringBuilder();
        foreach (NamePair pair in Pairs)
        {
            // Pairs are appended in list order with no separator added between them apart from
            // what the format string produces.
            builder.AppendFormat(PdfNamedAction.b("", 14), pair.Name, pair.Value);
        }
        return builder.ToString();
    }

    public static ResourceMap Empty
    {
        get
        {
            return new ResourceMap(new CssToken[] { CssToken.wjy() }, new NamePair[0]);
        }
    }

    /// <summary>
    /// Immutable pair: both strings are fixed by the constructor and exposed read-only.
    /// </summary>
    internal class NamePair
    {
        private readonly string name;
        private readonly string value;

        internal NamePair(string name, string value)
        {
            this.name = name;
            this.value = value;
        }

        public string Name
        {
            get
            {
                return name;
            }
        }

        public string Value
        {
            get
            {
                return value;
            }
        }
    }
}

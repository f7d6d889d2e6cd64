/*
 * A CSS component holding name/value pairs together with the tokens they came from. BuildCssText
 * writes each pair through one format string and joins the results. Empty gives a list with a
 * single token from TokenReader.ᜀ and no pairs.
 */
using System.Collections.Generic;
using System.Text;
using LanvoDex.Actions;

internal class PropertyList : ComponentBase
{
    private IList<NameValuePair> items;
    private IList<TokenReader> tokens;

    /// <summary>
    /// The token list must not be empty, since its first token goes to the base constructor.
    /// </summary>
    internal PropertyList(IList<TokenReader> tokens, IList<PropertyList.NameValuePair> items)
        : base(tokens[0])
    {
        this.items = items;
        this.tokens = tokens;
    }

    /// <summary>
    /// Returns the stored list itself, so changes made through it show up in BuildCssText.
    /// </summary>
    public IList<NameValuePair> Items()
    {
        return items;
    }

    protected override string BuildCssText()
    {
        var builder = new StringBuilder();

        foreach (NameValuePair current in Items())
        {
            builder.AppendFormat(PdfNamedAction.b("", 5), current.Name(), current.Value());
        }

        return builder.ToString();
    }

    public static PropertyList Empty()
    {
        return new PropertyList(
            new TokenReader[]
            {
                TokenReader.ᜀ()
            },
            new NameValuePair[]
            {
            });
    }

    internal class NameValuePair
    {
        private readonly string name;
        private readonly string value;

        internal NameValuePair(string name, string value)
        {
            this.name = name;
            this.value = value;
        }

        public string Name()
        {
            return name;
        }

        public string Value()
        {
            return value;
        }
    }
}

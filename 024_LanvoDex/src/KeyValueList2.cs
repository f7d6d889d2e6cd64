/*
 * Stores name/value pairs together with the token readers they came from and renders the pairs
 * back to text. The base constructor receives sourceRefs[0], so the reader list must hold at least
 * one element, or construction throws.
 */
using System.Collections.Generic;
using System.Text;

/// <summary>
/// A list of name/value pairs.
/// </summary>
class KeyValueList2 : DeclarationBase
{
    private IList<KeyValueList2.NameValue> item;
    private IList<CssTokenReader> sourceRefs;

    internal KeyValueList2(IList<CssTokenReader> sourceRefs, IList<KeyValueList2.NameValue> item)
        : base(sourceRefs[0])
    {
        this.item = item;
        this.sourceRefs = sourceRefs;
    }

    public IList<KeyValueList2.NameValue> Pairs
    {
        get { return this.item; }
    }

    protected override string Render()
    {
        StringBuilder sb = new StringBuilder();
        foreach (var token in Pairs)
        {
            // A pair with Name 0041 and Value 005A renders as U+0041-U+005A, and a second pair
            // follows directly with no separator; an empty list renders as an empty string.
            sb.AppendFormat("U+{0}-U+{1}", token.Name, token.Value);
        }

        return sb.ToString();
    }

    public static KeyValueList2 CreateEmpty()
    {
        // The single reader from CssTokenReader.zcy() gives the constructor an element at index 0,
        // and the pair array is zero-length.
        return new KeyValueList2(new[] { CssTokenReader.zcy() }, new KeyValueList2.NameValue[0]);
    }

    /// <summary>
    /// A name/value pair.
    /// </summary>
    internal class NameValue
    {
        private readonly string name;
        private readonly string value;

        internal NameValue(string name, string value)
        {
            this.name = name;
            this.value = value;
        }

        public string Name
        {
            get { return name; }
        }

        public string Value
        {
            get { return value; }
        }
    }
}

/*
 * Represents a CSS value made of name/value string pairs and keeps the component values it was
 * parsed from. The base is built from the first component value, so the values list must hold at
 * least one item. The text form formats each pair in turn and joins the results with nothing
 * between them. CreateEmpty returns a new instance with one component value and no pairs.
 */
using System.Collections.Generic;
using System.Text;

internal class PairCollection : CssValueBase
{
    private IList<PairCollection.NameValuePair> pairs;
    private IList<ComponentValue2> values;

    internal PairCollection(IList<ComponentValue2> values, IList<PairCollection.NameValuePair> pairs) : base(values[0])
    {
        this.pairs = pairs;
        this.values = values;
    }

    public IList<PairCollection.NameValuePair> Pairs
    {
        get { return pairs; }
    }

    protected override string BuildText
    {
        get
        {
            StringBuilder builder = new StringBuilder();
            foreach (PairCollection.NameValuePair pair in Pairs)
            {
                builder.AppendFormat(LanvoDex.Actions.PdfNamedAction.b("", 13), pair.Name, pair.Value);
            }
            return builder.ToString();
        }
    }

    public static PairCollection CreateEmpty
    {
        get
        {
            // The single placeholder value meets the constructor's need for values[0]. With no
            // pairs, BuildText yields an empty string.
            return new PairCollection(new ComponentValue2[] { ComponentValue2.ylc() }, new PairCollection.NameValuePair[0]);
        }
    }

    /// <summary>
    /// Read-only holder for one name and its value.
    /// </summary>
    internal class NameValuePair
    {
        private readonly string name;
        private readonly string value;

        internal NameValuePair(string name, string value)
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

/*
 * Builds text nodes for the generated content of a DOM node. Create looks at the node returned by
 * jms() and, only when it is an element whose szl() name matches the accepted names such as "li",
 * returns a ListItemContent; otherwise it returns null. GetContentNode reads the "content" value,
 * while GetCounterNode uses the counter text supplied by the subclass. Both wrap their text
 * between jna() and "::" markers and return null when the text is empty.
 */
using LanvoDex.General.Paper.Dom;
using System.Text;
internal partial class GeneratedContent
{
    /// <summary>
    /// Keeps the given node, plus the node from jms() cast to DomNode for subclasses. A non-DomNode
    /// result throws InvalidCastException here.
    /// </summary>
    protected GeneratedContent(DomNode A_0)
    {
        abos = A_0;
        abot = (DomNode)A_0.jms();
    }

    public spr890 GetContentNode()
    {
        string text = GetContent();
        // Null or empty content yields no node at all, so callers must handle a null return.
        if (string.IsNullOrEmpty(text))
        {
            return null;
        }
        StringBuilder val = new StringBuilder();
        // For a jna() of "a" and text "b", the string is "a::b::".
        val.Append(abos.jna()).Append("::").Append(text)
            .Append("::");
        return new TextNodeBase(val.ToString());
    }

    /// <summary>
    /// The base type supplies no counter text, so GetCounterNode returns null unless a subclass
    /// overrides this.
    /// </summary>
    protected virtual string GetCounterText()
    {
        return string.Empty;
    }

    public spr890 GetCounterNode()
    {
        string text = this.GetCounterText();
        if (string.IsNullOrEmpty(text))
        {
            return null;
        }
        StringBuilder val = new StringBuilder();
        val.Append(abos.jna()).Append("::").Append(text)
            .Append("::");
        return new belsarel365(val.ToString());
    }

    /// <summary>
    /// A missing "content" value becomes an empty string. Every "counter" substring is renamed, so
    /// "counter(item)" becomes "iptc-counter(item)" and "counters" becomes "iptc-counters".
    /// </summary>
    private string GetContent()
    {
        string text = abos.szm("content");
        if (text != null)
        {
            return text.Replace("counter", "iptc-counter");
        }
        return string.Empty;
    }

    public static GeneratedContent Create(DomNode A_0)
    {
        // The type check comes before the cast below, so only element nodes are cast.
        if (A_0.jms().__nb1556dea32e9d0cdbfed038f() != NodeType.Element)
        {
            return null;
        }
        DomNode val = (DomNode)A_0.jms();
        string text;
        // A null name falls through to the null return.
        if ((text = val.szl()) != null && (text == "li" || text == ""))
        {
            return new ListItemContent(A_0);
        }
        return null;
    }

    private class ListItemContent : GeneratedContent
    {
        internal ListItemContent(DomNode A_0)
            : base(A_0)
        {
        }

        /// <summary>
        /// An empty builder gives an empty string, which makes GetCounterNode return null.
        /// </summary>
        protected override string GetCounterText()
        {
            StringBuilder val = new StringBuilder();
            string text = abot.szm("");
            if (!string.IsNullOrEmpty(text))
            {
                text = text.ToUpper();
                if (text == "")
                {
                    val.AppendFormat("");
                }
            }
            return val.ToString();
        }
    }
}

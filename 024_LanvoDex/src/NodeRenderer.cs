using System;
using System.Text;
using LanvoDex.General.Paper.Dom;

internal class NodeRenderer
{
    /// <summary>
    /// The node this renderer was built for; its jms() result starts both kinds of fragment.
    /// </summary>
    private readonly DomNode2 _nAction;
    private readonly DomNode2 _dic;

    protected NodeRenderer(DomNode2 nAction)
    {
        _nAction = nAction;
        // Caches the jmk() result as DomNode2 and throws InvalidCastException if it is not one.
        // Create checks first that this parent is an Element.
        _dic = (DomNode2)nAction.jmk();
    }

    /// <summary>
    /// Returns null when the resolved text is null or empty. Otherwise it returns a
    /// ResolvedFragment with the jms() text and the resolved text, each ending in a newline.
    /// </summary>
    public ContentFragment CreateResolvedFragment()
    {
        string n = this.GetResolvedText();
        if (String.IsNullOrEmpty(n))
            return null;

        StringBuilder sb = new StringBuilder();
        sb.Append(_nAction.jms()).Append(Environment.NewLine)
 .Append(n).Append(Environment.NewLine);
        return new ResolvedFragment(sb.ToString());
    }

    /// <summary>
    /// The base returns empty text, so CreateVirtualFragment returns null unless a subclass
    /// overrides this.
    /// </summary>
    protected virtual string GetN()
    {
        return string.Empty;
    }

    public ContentFragment CreateVirtualFragment()
    {
        string n = this.GetN();
        if (String.IsNullOrEmpty(n))
            return null;

        StringBuilder sb = new StringBuilder();
        sb.Append(_nAction.jms()).Append("")
 .Append(n).Append("");
        return new DynamicLabel(sb.ToString());
    }

    private string GetResolvedText()
    {
        string s = _nAction.szm("");
        // A null szm result becomes empty text, which makes CreateResolvedFragment return null.
        if (s == null)
            return string.Empty;

        return s.Replace("", "");
    }

    /// <summary>
    /// The protected constructor makes this the public entry point. It returns an ElementRenderer
    /// only for a node whose jmk() parent is an Element with a non-null szl() name that matches one
    /// of the checked names.
    /// </summary>
    public static NodeRenderer Create(DomNode2 node)
    {
        if (node.jmk().__nb1556dea32e9d0cdbfed038f() != NodeType.Element)
            return null;

        DomNode2 parent = (DomNode2)node.jmk();
        string name = parent.szl();
        if (name == null)
            return null;

        if (name == "" || name == "")
            return new ElementRenderer(node);

        return null;
    }

    private class ElementRenderer : NodeRenderer
    {
        internal ElementRenderer(DomNode2 nAction)
            : base(nAction)
        {
        }

        protected override string GetN()
        {
            StringBuilder sb = new StringBuilder();
            string s = _dic.szm("");
            if (String.IsNullOrEmpty(s))
                return sb.ToString();

            // The value is upper-cased before the comparison, so the match ignores case.
            s = s.ToUpper();
            if (s == "")
                sb.AppendFormat("", new object[0]);

            return sb.ToString();
        }
    }
}

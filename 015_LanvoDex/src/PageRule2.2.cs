/*
 * Builds content sources for an element node by wrapping either a name taken from the owner or
 * text from GetContentString between the owner's igi() value and a string from PdfNamedAction.b.
 * Create is the factory: it returns a FormattedContent only when the owner's parent is an element
 * whose qvz() value matches a table string, and otherwise it returns null. The base
 * GetContentString is empty, so CreateFromContent yields a source only through the
 * FormattedContent override, which reads its value from the parent.
 */
using LanvoDex.Actions;
using LanvoDex.General.Paper.Dom;

internal class PageRule2
{
    private ElementNode2 owner;
    private ElementNode2 parentElement;

    /// <summary>
    /// Instances come only from Create or subclasses, and the cast fails at run time if owner.iga()
    /// is a node of another type.
    /// </summary>
    protected PageRule2(ElementNode2 owner)
    {
        this.owner = owner;
        this.parentElement = (ElementNode2)owner.iga();
    }

    /// <summary>
    /// Returns null when the lookup name is empty, and otherwise returns ContentText holding igi()
    /// + b(11) + name + b(11).
    /// </summary>
    public ContentSource CreateFromLookup()
    {
        int keyIndex = 11;
        string n = GetLookupName();
        if (string.IsNullOrEmpty(n))
        {
            return null;
        }
        System.Text.StringBuilder sb = new System.Text.StringBuilder();
        sb.Append(owner.igi()).Append(PdfNamedAction.b("", keyIndex)).Append(n).Append(PdfNamedAction.b("", keyIndex));
        return new ContentText(sb.ToString());
    }

    /// <summary>
    /// The base returns empty, so CreateFromContent returns null unless a subclass overrides this.
    /// </summary>
    protected virtual string GetContentString() { return string.Empty; }

    /// <summary>
    /// It has the same shape as CreateFromLookup but uses key 1 and wraps the result in a
    /// PdfStringAction.
    /// </summary>
    public ContentSource CreateFromContent()
    {
        int keyIndex = 1;
        string n = this.GetContentString();
        if (string.IsNullOrEmpty(n))
        {
            return null;
        }
        System.Text.StringBuilder sb = new System.Text.StringBuilder();
        sb.Append(owner.igi()).Append(PdfNamedAction.b("", keyIndex)).Append(n).Append(PdfNamedAction.b("", keyIndex));
        return new PdfStringAction(sb.ToString());
    }
    /// <summary>
    /// A null result from qwa becomes empty, which makes CreateFromLookup return null.
    /// </summary>
    private string GetLookupName()
    {
        int keyIndex = 3;
        string n = owner.qwa(PdfNamedAction.b("", keyIndex));
        if (n != null)
            return n.Replace(PdfNamedAction.b("", keyIndex), PdfNamedAction.b("", keyIndex));
        return string.Empty;
    }
    /// <summary>
    /// Returns null when the parent is not an Element, when qvz() is null or when neither
    /// comparison matches.
    /// </summary>
    public static PageRule2 Create(ElementNode2 owner)
    {
        int keyIndex = 11;
        if (owner.iga().__n6c658ee83fb7e812482494f3() == NodeType.Element)
        {
            ElementNode2 elementDoc = (ElementNode2)owner.iga();
            string nameValue = elementDoc.qvz();
            if (nameValue != null)
            {
                if (nameValue == PdfNamedAction.b("", keyIndex))
                {
                    return new FormattedContent(owner);
                }
                if (nameValue == PdfNamedAction.b("", keyIndex))
                {
                    return new FormattedContent(owner);
                }
            }
        }
        return null;
    }

    private class FormattedContent : PageRule2
    {
        internal FormattedContent(ElementNode2 owner) : base(owner) { }
        /// <summary>
        /// Returns empty unless the parent's qwa value, upper-cased, equals the table string, in
        /// which case it returns the formatted table string with no arguments.
        /// </summary>
        protected override string GetContentString()
        {
            System.Text.StringBuilder queryString = new System.Text.StringBuilder();
            string destinationName = this.parentElement.qwa(PdfNamedAction.b("", 5));
            if (!string.IsNullOrEmpty(destinationName))
            {
                destinationName = destinationName.ToUpper();
                if (destinationName == PdfNamedAction.b("", 5))
                {
                    queryString.AppendFormat(PdfNamedAction.b("", 5), new object[0]);
                }
            }
            return queryString.ToString();
        }
    }
}

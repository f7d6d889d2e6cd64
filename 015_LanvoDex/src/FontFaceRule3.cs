/*
 * Wraps a DOM node together with the node its igh() returns, and builds text segments from their
 * attributes. Create is the only way to get an instance, and it returns a FormattedTextWriter only
 * when that child is an element with a matching upper-case tag, otherwise null. CreatePlainSegment
 * turns an attribute of the wrapped node into a CssSourceBase. CreateFormattedSegment turns the
 * subclass's GetFormattedText into an InlineStyleSource. Both return null when their text is
 * empty.
 */
using System;
using System.Text;
using LanvoDex.General.Paper.Dom;

internal class FontFaceRule3
{
    private DomElement contentNode;
    private DomElement elementNode;

    protected FontFaceRule3(DomElement node)
    {
        contentNode = node;
        // Create checks that this child is an element before any instance is built, so the cast
        // holds on that path.
        elementNode = (DomElement)node.igh();
    }

    public ActionResult CreatePlainSegment()
    {
        string tag = GetEscapedValue();
        // Null or empty attribute text yields no segment rather than an empty one.
        if (string.IsNullOrEmpty(tag))
            return null;

        StringBuilder strSb = new StringBuilder();
        // The result is the igp() text, then a separator, the value, and the same separator again.
        strSb.Append(contentNode.igp()).Append(LanvoDex.Actions.PdfNamedAction.b("",0)).Append(tag).Append(LanvoDex.Actions.PdfNamedAction.b("",0));
        return new CssSourceBase(strSb.ToString());
    }

    protected virtual string GetFormattedText()
    {
        // The base class supplies no text, so CreateFormattedSegment returns null unless a
        // subclass overrides this.
        return string.Empty;
    }

    public ActionResult CreateFormattedSegment()
    {
        string tag = GetFormattedText();
        if (string.IsNullOrEmpty(tag))
            return null;

        StringBuilder strSb = new StringBuilder();
        strSb.Append(contentNode.igp()).Append(LanvoDex.Actions.PdfNamedAction.b("",9)).Append(tag).Append(LanvoDex.Actions.PdfNamedAction.b("",9));
        return new InlineStyleSource(strSb.ToString());
    }

    private string GetEscapedValue()
    {
        string tag = contentNode.GetAttributeValue(LanvoDex.Actions.PdfNamedAction.b("",7));
        if (tag != null)
            return tag.Replace(LanvoDex.Actions.PdfNamedAction.b("",7), LanvoDex.Actions.PdfNamedAction.b("",7));

        // A missing attribute maps to empty, which CreatePlainSegment then turns into null.
        return string.Empty;
    }

    public static FontFaceRule3 Create(DomElement root)
    {
        // Only an element child can be wrapped; any other node kind returns null.
        if (root.igh().__n6c658ee83fb7e812482494f3() != NodeType.Element)
            return null;

        DomElement node = (DomElement)root.igh();
        string tag = node.UpperTagName();
        if (tag == null)
            return null;

        if (tag == LanvoDex.Actions.PdfNamedAction.b("",9) || tag == LanvoDex.Actions.PdfNamedAction.b("",9))
            return new FormattedTextWriter(root);

        return null;
    }

    private class FormattedTextWriter : FontFaceRule3
    {
        internal FormattedTextWriter(DomElement node)
            : base(node)
        {
        }

        /// <summary>
        /// The attribute value is upper-cased before the comparison. If the value is missing or
        /// doesn't match, the builder stays empty and an empty string comes back.
        /// </summary>
        protected override string GetFormattedText()
        {
            StringBuilder strSb = new StringBuilder();
            string value = elementNode.GetAttributeValue(LanvoDex.Actions.PdfNamedAction.b("",8));
            if (!string.IsNullOrEmpty(value))
            {
                value = value.ToUpper();
                if (value == LanvoDex.Actions.PdfNamedAction.b("",8))
                    strSb.AppendFormat(LanvoDex.Actions.PdfNamedAction.b("",8), new object[0]);
            }

            return strSb.ToString();
        }
    }
}

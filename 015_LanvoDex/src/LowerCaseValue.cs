/*
 * Lower-cases text taken from a string or an XML node's inner markup using the invariant culture,
 * rewrites it through TextReplacer when it contains Marker, and stores the result as a
 * CssParseError descriptor.
 */
using System.Globalization;
using System.Xml;

internal class LowerCaseValue : Anchor
{
    private const string Marker = "<unreadable>";

    public LowerCaseValue(string text)
    {
        Initialize(text.ToLower(CultureInfo.InvariantCulture));
    }

    public LowerCaseValue(XmlNode node)
    {
        Initialize(node.InnerXml.ToLower(CultureInfo.InvariantCulture));
    }

    private void Initialize(string text)
    {
        // Only text containing Marker goes through TextReplacer; all other text is stored
        // unchanged.
        if (text.ToLower(CultureInfo.InvariantCulture).Contains(Marker))
        {
            text = TextReplacer.Replace(text, Marker);
        }
        SetDescriptor(new CssParseError(text));
    }
}

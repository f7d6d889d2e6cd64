/*
 * Lower-cases the input with invariant rules. When the text contains a hyphen, it is narrowed with
 * MarkupHelper.ExtractGroup on "#". A CssSyntaxError built from the result is then passed to
 * Rules.
 */
using System;
using System.Xml;

class ValidatedString : LabelResult
{
    public ValidatedString(string match)
    {
        this.Identity(match.ToLower(System.Globalization.CultureInfo.InvariantCulture));
    }

    public ValidatedString(XmlNode node)
    {
        this.Identity(node.InnerXml.ToLower(System.Globalization.CultureInfo.InvariantCulture));
    }


    // Identity the match's strings.
    private void Identity(string value)
    {
        if (value.ToLower(System.Globalization.CultureInfo.InvariantCulture).Contains("-"))
        {
            value = MarkupHelper.ExtractGroup(value, "#");
        }

        this.Rules(new CssSyntaxError(value));
    }
}

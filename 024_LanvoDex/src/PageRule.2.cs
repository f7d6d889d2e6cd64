/*
 * Renders a page rule as its body placed into a format string. Any margin box rules are spliced in
 * after the last character the format produced has been removed.
 */
using System.Collections.Generic;
using System.Text;
using LanvoDex.Actions;

internal class PageRule
                : AtRule
{
    private List<MarginBoxRule> rules;

    internal PageRule()
        : base(LanvoDex.General.Paper.Css.Model.
                    DirectiveType.Page)
    {
        rules = new List<MarginBoxRule>();
    }

    [System.Runtime.CompilerServices.SpecialName]
    public List<MarginBoxRule> GetRules()
    {
        return rules;
    }

    public override string ToString
    ()
    {
        var text = new StringBuilder();
        text.AppendFormat(PdfNamedAction.b("f8u{xfe\x89z9", 19), GetBody());

        if (GetRules().Count != 0)
        {
            // The final formatted character is dropped so the margin box rules take its place.
            // Each rule is followed by one literal between rules and a different literal after the
            // last rule.
            text.Remove(text.Length - 1, 1);

            for (int i = 0; i < GetRules().Count; i++)
            {
                text.Append(GetRules()[i]);

                if (i == GetRules().Count - 1)
                {
                    text.Append(PdfNamedAction.b(":", 19));
                }
                else
                {
                    text.Append(PdfNamedAction.b("-", 19));
                }
            }
        }

        return text.ToString();
    }
}

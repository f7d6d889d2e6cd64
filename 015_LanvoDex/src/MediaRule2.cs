/*
 * Collects MarginBoxEntry items in a rule built with DirectiveType.Page and renders them as text.
 */
using LanvoDex.General.Paper.Css.Model;

using System.Collections.Generic;
using System.Text;

internal class MediaRule2 : CssRule
{
    List<MarginBoxEntry> rules;

    internal MediaRule2()
    : base(DirectiveType.Page)
    {
        rules = new List<MarginBoxEntry>();
    }

    public List<MarginBoxEntry> Rules
    {
        get
        {
            return this.rules;
        }
    }

    public override string __nef2d127de37b942baad06145()
    {
        StringBuilder vBuilder = new StringBuilder();
        // With no entries, the text formatted from aajy is returned unchanged. Otherwise its last
        // character is dropped, then each entry is appended in order, and the final entry takes
        // its own trailing branch.
        vBuilder.AppendFormat("", this.aajy());

        if (this.Rules.Count == 0)
        {
            return vBuilder.ToString();
        }

        vBuilder.Remove(vBuilder.Length - 1, 1);

        for (int vIndex = 0; vIndex < this.Rules.Count; vIndex++)
        {
            vBuilder.Append(this.Rules[vIndex]);

            if (vIndex == this.Rules.Count - 1)
            {
                vBuilder.Append("");
            }
            else
            {
                vBuilder.Append("");
            }
        }

        return vBuilder.ToString();
    }
}

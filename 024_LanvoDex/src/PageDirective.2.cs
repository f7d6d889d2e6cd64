/*
 * Represents a page directive with its list of margin-box entries and renders them as CSS text.
 * The entries list is created with the directive and handed out directly, so callers add to it in
 * place.
 */
using System.Collections.Generic;
using System.Text;
using LanvoDex.General.Paper.Css.Model;

class PageDirective : CssDirective
{
    private List<MarginBoxEntry> entries;

    internal PageDirective() : base(DirectiveType.Page)
    {
        entries = new List<MarginBoxEntry>();
    }

    public List<MarginBoxEntry> Entries
    {
        get
        {
            return this.entries;
        }
    }

    public override string CssText
    {
        get
        {
            StringBuilder cssText = new StringBuilder();
            cssText.AppendFormat("{{{0}", this.SelectorText);
            if (this.Entries.Count != 0)
            {
                // The text starts as a brace followed by the selector. When entries exist, its
                // last character is dropped, and each entry's string form is then appended in
                // order.
                cssText.Remove(cssText.Length - 1, 1);
                for (int i = 0; i < this.Entries.Count; i++)
                {
                    cssText.Append(this.Entries[i]);

                    if (i == this.Entries.Count - 1)
                    {
                        cssText.Append("");
                    }
                    else
                    {
                        cssText.Append("");
                    }
                }
            }
            return cssText.ToString();
        }
    }
}

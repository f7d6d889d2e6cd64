/*
 * Flattens a CssValue tree: Walk recurses into each CssValueList and appends every non-list value,
 * depth-first, to one shared list, which GetChildren returns. Repeated calls to Walk keep adding
 * to that same list.
 */
using System.Runtime.CompilerServices;
using System.Windows.Forms;
using Spire.License;
using System.Drawing.Drawing2D;

using LanvoDex.General.Paper.Css.Parser;
using LanvoDex.General.Paper.Css.Selector;

internal abstract class ChildWalker
{
    internal void Walk(CssValue value)
    {
        var pseudoclass = value as CssValueList;
        if (pseudoclass != null)
        {
            foreach (var subPseudoclass in pseudoclass)
            {
                Walk(subPseudoclass);
            }
        }
        else
        {
            _selectors.Add(value);
        }
    }

    private CssValueList _selectors = new CssValueList();

    internal virtual  CssValue GetChildren()
    {
        return _selectors;
    }
}

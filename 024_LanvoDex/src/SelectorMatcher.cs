/*
 * Matches an element only when isExist, given the element's selector subject and the element
 * itself, returns true; otherwise it returns false.
 */
using LanvoDex.General.Paper.Css.Model;
using LanvoDex.General.Paper;

class SelectorMatcher : Matcher
{
    public SelectorMatcher(CssToken condStatement) : base(condStatement)
    {
    }

    internal override bool Matches(Element2 obj)
    {
        if (!isExist(obj.GetSelectorSubject(), obj))
        {
            return false;
        }
        return true;
    }
}

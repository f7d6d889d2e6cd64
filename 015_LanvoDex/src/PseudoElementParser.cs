/*
 * Maps pseudo-element and pseudo-class names to PseudoElementType values and back. Format turns a
 * value into a name with a leading capital. TryParse looks a name up in a shared table of integer
 * codes held in SymbolTables.Dic, then turns the code into the enum value. The table is built on
 * the first call that has a non-null key and is kept for all later calls.
 */
using System.Collections.Generic;
using LanvoDex.General.Paper.Css.Model;

internal class PseudoElementParser : ValueParser2<PseudoElementType>
{
    /// <summary>
    /// Each of the sixteen enum values has a name with only its first letter upper-case, such as
    /// "First-letter"; any other value throws ArgumentException.
    /// </summary>
    public override string Format(PseudoElementType type)
    {
        switch (type)
        {
            case PseudoElementType.FirstLine:
                return "First-line";
            case PseudoElementType.FirstLetter:
                return "First-letter";
            case PseudoElementType.After:
                return "After";
            case PseudoElementType.Before:
                return "Before";
            case PseudoElementType.Marker:
                return "Marker";
            case PseudoElementType.First:
                return "First";
            case PseudoElementType.Left:
                return "Left";
            case PseudoElementType.Right:
                return "Right";
            case PseudoElementType.Link:
                return "Link";
            case PseudoElementType.Visited:
                return "Visited";
            case PseudoElementType.Focus:
                return "Focus";
            case PseudoElementType.Active:
                return "Active";
            case PseudoElementType.Hover:
                return "Hover";
            case PseudoElementType.Target:
                return "Target";
            case PseudoElementType.Default:
                return "Default";
            case PseudoElementType.Selection:
                return "Selection";
            default:
                throw new System.ArgumentException();
        }
    }

    /// <summary>
    /// Returns true only for one of the sixteen lowercase names in the table. The dictionary uses
    /// its default comparer, so the lookup is case-sensitive: "hover" is found and "Hover" is not.
    /// </summary>
    public override bool TryParse(string key, out PseudoElementType value)
    {
        Dictionary<string, int> list;
        int v;
        // A null key skips the table entirely and falls through to the false result at the end.
        if (key != null)
        {
            // The table is filled only when the shared field is still null, so later calls reuse
            // it; its capacity of 16 matches the sixteen entries added.
            if (SymbolTables.Dic == null)
            {
                list = new Dictionary<string, int>(16);
                list.Add("first-line", 0);
                list.Add("first-letter", 1);
                list.Add("before", 2);
                list.Add("after", 3);
                list.Add("first", 4);
                list.Add("left", 5);
                list.Add("right", 6);
                list.Add("link", 7);
                list.Add("visited", 8);
                list.Add("focus", 9);
                list.Add("active", 10);
                list.Add("hover", 11);
                list.Add("target", 12);
                list.Add("default", 13);
                list.Add("selection", 14);
                list.Add("marker", 15);
                SymbolTables.Dic = list;
            }
            if (SymbolTables.Dic.TryGetValue(key, out v))
            {
                // Codes follow the order of the Add calls above, so a name and its code must stay
                // paired in both places; for example "hover" is added as 11, and case 11 selects
                // Hover.
                switch (v)
                {
                    case 0:
                        value = PseudoElementType.FirstLine;
                        return true;
                    case 1:
                        value = PseudoElementType.FirstLetter;
                        return true;
                    case 2:
                        value = PseudoElementType.Before;
                        return true;
                    case 3:
                        value = PseudoElementType.After;
                        return true;
                    case 4:
                        value = PseudoElementType.First;
                        return true;
                    case 5:
                        value = PseudoElementType.Left;
                        return true;
                    case 6:
                        value = PseudoElementType.Right;
                        return true;
                    case 7:
                        value = PseudoElementType.Link;
                        return true;
                    case 8:
                        value = PseudoElementType.Visited;
                        return true;
                    case 9:
                        value = PseudoElementType.Focus;
                        return true;
                    case 10:
                        value = PseudoElementType.Active;
                        return true;
                    case 11:
                        value = PseudoElementType.Hover;
                        return true;
                    case 12:
                        value = PseudoElementType.Target;
                        return true;
                    case 13:
                        value = PseudoElementType.Default;
                        return true;
                    case 14:
                        value = PseudoElementType.Selection;
                        return true;
                    case 15:
                        value = PseudoElementType.Marker;
                        return true;
                }
            }
        }
        // Reached for a null key or a name missing from the table, with value left at the enum's
        // default.
        value = default(PseudoElementType);
        return false;
    }

    
}

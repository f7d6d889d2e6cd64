/*
 * An abstract base for stack visitors: subclasses implement ProcessStack and use the two protected
 * helpers on the values they pop. CheckArgumentTypes checks an argument array's count and, if
 * types are given, each element's exact runtime type, throwing ArgumentException on the first
 * mismatch. ConvertNumeric turns a boxed int, long, double or float into a double.
 */
using System;
using System.Collections.Generic;

internal abstract class ArgumentConverterBase : IStackVisitor
{
    public abstract void ProcessStack(Stack<object> stack);

    /// <summary>
    /// The count must match exactly: passing count 2 with a three-element array throws, and a null
    /// array always throws.
    /// </summary>
    protected void CheckArgumentTypes(object[] args, int count, params Type[] types)
    {
        bool flag = args == null || args.Length != count;
        if (flag)
        {
            throw new ArgumentException(LanvoDex.Actions.PdfNamedAction.b("<学嫅傝務勄偪伩勩勗勷偱勩儨冦勍勑勅兲刽刺則剋剄則兝刉刀冣冨冩冩冣兵冤冣决刲剆剏剋刀剃剀兝兽勷傿動傪動勉專尦択專寖専實専傿剽冦冩冢冮冦刜冦冭剑冦兓兯剔刺俸亪刻剑兿冦冭冦冣剶兯冩让冣冮冦再兩兄刐俴亪刻剋嘴冤冭兄兝兺冦剚兄冰冤冦剺兄兺冩冪剑刻剋兄剉剀兵兾昸唣勭專寕専傣勗儨冦勍勓剉魚堏", 14));
        }
        // A null or empty types array skips the per-element check, so only the count is enforced.
        if (types != null && types.Length > 0)
        {
            for (int i = 0; i < count; i++)
            {
                // The comparison uses exact type equality, so a subclass of the expected type is
                // rejected.
                if (args[i].GetType() != types[i])
                {
                    throw new ArgumentException(LanvoDex.Actions.PdfNamedAction.b("<学嫅傝務勄偪伩勩勗勷偱勩儨冦勍勑勅兲刽刺則剋剄則兝刉刀冣冨冩冩冣兵冤冣决刲剆剏剋刀剃剀兝兽勷傿動傪動勉專尦択專寖専實専傿剽冦冩冢冮冦刜冦冭剑冦兓兯剔刺俸亪刻剑兿冦冭冦冣剶兯冩让冣冮冦再兩兄刐俴亪刻剋嘴冤冭兄兝兺冦剚兄冰冤冦剺兄兺冩冪剑刻剋兄剉剀兵兾昸唣勭專寕専傣勗儨冦勍勓剉魚堏", 14));
                }
            }
        }
    }

    /// <summary>
    /// Each branch unboxes to the exact boxed type before widening; a boxed long 5 becomes 5.0.
    /// </summary>
    protected double ConvertNumeric(object value)
    {
        double result;
        if (value is int)
        {
            result = ((int)value);
        }
        else if (value is long)
        {
            result = ((long)value);
        }
        else if (value is double)
        {
            result = (double)value;
        }
        else
        {
            // Any other type, including decimal, short or a numeric string, throws instead of
            // converting.
            bool flag = value is float;
            if (!flag)
            {
                throw new ArgumentException(LanvoDex.Actions.PdfNamedAction.b("<学嫅傝務勄偪伩勩勗勷偱勩儨冦勍勑勅兲刽刺則剋剄則兝刉刀冣冨冩冩冣兵冤冣决刲剆剏剋刀剃剀兝兽勷傿動傪動勉專尦択專寖専實専傿剽冦冩冢冮冦刜冦冭剑冦兓兯剔刺俸亪刻剑兿冦冭冦冣剶兯冩让冣冮冦再兩兄刐俴亪刻剋嘴冤冭兄兝兺冦剚兄冰冤冦剺兄兺冩冪剑刻剋兄剉剀兵兾昸唣勭專寕専傣勗儨冦勍勓剉魚堏", 8));
            }
            result = (double)((float)value);
        }
        return result;
    }

    public static readonly object Placeholder;
}

/*
 * Ranks selectors and CSS properties by integer weights so two of them can be ordered with
 * `CompareTo`. A selector's weight comes from its kind, and compound selectors add up the weights
 * of both sides. A property's priority starts from its selector's weight and can gain fixed tiers,
 * so any property that gets a tier outranks every property that gets none.
 */
using System;

internal static class SelectorComparer {
    public static int Compare(Selector first, Selector second) => 
        GetWeight(first).CompareTo(GetWeight(second));
    public static int Compare(CssPropertyBase first, CssPropertyBase second) => 
        GetPriority(first).CompareTo(GetPriority(second));
    /// <summary>
    /// Worked example: a property whose selector weighs 11 and whose flag check at the next line
    /// holds scores 1011. If its source also resolves to User, it scores 11011.
    /// </summary>
    public static int GetPriority(CssPropertyBase property) { int priority = GetWeight(property.jrr());
        if (property.__ne629fa6598d732768f7c726b()) {
            priority += 1000;
            if (GetSourceType(property.jrp().zcx().abjs()) == ITextSource2.SourceType.User) {
                priority += 10000;
            }
        }
        return priority;
    }
    /// <summary>
    /// Indexed sources are unwrapped recursively through `tao()` until a source of another type is
    /// reached, and that type is returned.
    /// </summary>
    public static ITextSource2.SourceType GetSourceType(ITextSource2 source) => 
        ((source.__n9400f1b21cb527d7fa3d3eab() == ITextSource2.SourceType.Indexed) ? GetSourceType(((IndexedSource) source).tao()) : source.__n9400f1b21cb527d7fa3d3eab());
    /// <summary>
    /// A `NotSelector` is scored by its inner selector. For example, element plus hash sums through
    /// the binary branch to 1 + 10 = 11.
    /// </summary>
    public static int GetWeight(Selector selector) { BinaryExpression binary;
        if (selector is NotSelector) {
            selector = ((NotSelector) selector).swk();
        }
        if (selector is PseudoClassSelector) {
            return 0;
        }
        if (selector is InlineStyleSelector) {
            return 100;
        }
        if (selector is HashSelector || selector is AttributeSelector2 || selector is AttributeSelector) {
            return 10;
        }
        if (selector is ElementSelector) {
            return 1;
        }
        if (selector is ClassSelector) {
            return 1;
        }
        binary = selector as BinaryExpression;
        return (GetWeight(binary.Left()) + GetWeight(binary.Right()));
    }
}

/*
 * Base for selectors built from one CssToken2 declaration. The constructor keeps the token and the
 * vendor that VendorSplitter.abld takes from its zdr text, and IsMatch rejects a null context
 * before passing it to the subclass MatchesCore. Static helpers read properties from a
 * ContextObject, factories wrap a token in a concrete selector, and CreateFromDeclaration chooses
 * a pseudo-element selector or an ActionFilter by name. IsPseudoElementChain and BuildSelector
 * walk nested BinaryFilter selectors recursively.
 */
using System;
using System.Collections.Generic;
using System.Runtime.CompilerServices;
using LanvoDex.General.Paper.Css.Model;

internal abstract partial class StyleSelector
{
    private const string Wildcard = "*";
    private readonly CssToken2 declaration;
    private readonly Vendor vendor;

    internal abstract bool MatchesCore(ActionContext context);

    internal StyleSelector(CssToken2 token)
    {
        this.declaration = token;
        string name;
        // Only the vendor is kept; the remaining name is discarded.
        VendorSplitter.abld(token.zdr(), out this.vendor, out name);
    }

    internal bool IsMatch(ActionContext context)
    {
        if (context == null)
            throw new ArgumentNullException(nameof (context));
        else
            return this.MatchesCore(context);
    }

    [SpecialName]
    internal virtual string GetValue()
    {
        return this.RawValue();
    }

    [SpecialName]
    protected string RawValue()
    {
        return this.declaration.zdr();
    }

    [SpecialName]
    protected string Label()
    {
        return this.declaration.zdt();
    }

    [SpecialName]
    internal CssToken2 Declaration()
    {
        return this.declaration;
    }

    [SpecialName]
    internal Vendor Vendor()
    {
        return this.vendor;
    }

    public override string ToString()
    {
        return this.GetValue();
    }

    protected static bool HasProperty(ContextObject context, string name)
    {
        return FindProperty(context, name) != null;
    }

    protected static StyleProperty FindProperty(ContextObject context, string name)
    {
        return context.tay(nameof (name), name);
    }

    protected static IEnumerable<StyleProperty> GetProperties(ContextObject context, string name)
    {
        StyleSelector.PropertyEnumerator propertyEnumerator = new StyleSelector.PropertyEnumerator(-2);
        propertyEnumerator.jqe = context;
        propertyEnumerator.jqg = name;
        return propertyEnumerator;
    }

    protected static string GetPropertyValue(ContextObject context, string name)
    {
        // FindProperty can return null, as HasProperty checks, so this relies on the property
        // being present.
        return FindProperty(context, name).jqr();
    }

    protected static bool PropertyEquals(ContextObject context, string name, string value, bool ignoreCase)
    {
        // This reads through tas rather than FindProperty. Without ignoreCase, String.Equals is
        // ordinal and case-sensitive, so "Bold" matches "bold" only when ignoreCase is true.
        string A = context.tas(name);
        if (ignoreCase)
            return A.Equals(value, StringComparison.OrdinalIgnoreCase);
        else
            return A.Equals(value);
    }

    protected static bool PropertyEquals(ContextObject context, string name, string value)
    {
        return StyleSelector.PropertyEquals(context, name, value, false);
    }

    internal static StyleSelector CreateBasic(CssToken2 token)
    {
        return new BasicSelector(token);
    }

    internal static StyleSelector CreateCompound(CssToken2 token)
    {
        return new CompoundSelector(token);
    }

    internal static StyleSelector CreatePseudoClass(CssToken2 token)
    {
        return new PseudoClassSelector(token);
    }

    internal static StyleSelector CreateDefault(CssToken2 token)
    {
        return new ObjectTypeFilter(token);
    }

    internal static StyleSelector CreateFromDeclaration(CssToken2 token)
    {
        // TrimStart removes every leading colon, so "::before" and ":before" give the same name,
        // and ToLower uses the current culture.
        string A_1 = token.zdr().TrimStart(':').ToLower();
        string A;
        Vendor vendor;
        VendorSplitter.abld(A_1, out vendor, out A);
        PseudoElementType A1_1;
        // A name that does not parse as a PseudoElementType falls through to ActionFilter.
        if (CssEnumRegistry.GetConverter<PseudoElementType>().TryParse(A, out A1_1))
            return new PseudoElementSelector(token, A1_1);
        else
            return ActionFilter.__n7902699be42c8a8e46fbbb45(token);
    }

    /// <summary>
    /// Only the veu branch of each BinaryFilter is followed, and any other selector, including
    /// null, yields false.
    /// </summary>
    internal static bool IsPseudoElementChain(StyleSelector selector)
    {
        PseudoElementSelector pseudoElementSelector = selector as PseudoElementSelector;
        if (pseudoElementSelector != null)
            return true;
        BinaryFilter binaryFilter = selector as BinaryFilter;
        if (binaryFilter != null)
            return StyleSelector.IsPseudoElementChain(binaryFilter.veu());
        else
            return false;
    }

    internal static PseudoElementSelector2 BuildSelector(StyleSelector selector)
    {
        PseudoElementSelector pseudoElementSelector = selector as PseudoElementSelector;
        if (pseudoElementSelector != null)
            return new PseudoElementSelector2(pseudoElementSelector.GetPseudoElementType());
        BinaryFilter binaryFilter = selector as BinaryFilter;
        if (binaryFilter == null)
            return (PseudoElementSelector2) null;
        // Both sides are built recursively, vev before veu. When the first static alnp test fails,
        // second is returned alone; otherwise first is returned, after first.alnp(second) runs if
        // the alnp test on second holds.
        PseudoElementSelector2 first = StyleSelector.BuildSelector(binaryFilter.vev());
        PseudoElementSelector2 second = StyleSelector.BuildSelector(binaryFilter.veu());
        if (!PseudoElementSelector2.alnp(first, (PseudoElementSelector2) null))
            return second;
        if (PseudoElementSelector2.alnp(second, (PseudoElementSelector2) null))
            first.alnp(second);
        return first;
    }
}

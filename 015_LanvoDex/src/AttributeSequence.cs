/*
 * Base for selector parts that test a DOM element. Each instance keeps the token it was parsed
 * from and the vendor prefix split off that token's value, and subclasses decide matching in
 * Matches. Static helpers read element attributes for those subclasses. Static factories map a
 * token to a concrete subclass, with CreatePseudo choosing between the pseudo-element and
 * pseudo-class forms. HasPseudoElement and ComputeSpecificity walk BinaryCondition trees to find
 * their pseudo-element parts.
 */
using System;
using System.Collections.Generic;
using LanvoDex.Actions;
using LanvoDex.General.Paper.Css.Model;

internal abstract partial class AttributeSequence {
    private const string UniversalMarker = "*";
    private readonly Token source;
    private readonly Vendor vendor;

    /// <summary>
    /// Only the vendor half of PrefixSplitter.ygz's output is kept; the remaining name in str is
    /// discarded.
    /// </summary>
    internal AttributeSequence(Token token) {
        this.source = token;
        string str;
        PrefixSplitter.ygz(token.Value, out this.vendor, out str);
    }

    internal abstract bool Matches(MatchContext context);

    /// <summary>
    /// Entry point for matching: a null context is rejected with ArgumentNullException before the
    /// abstract Matches runs, so overrides are only reached with a non-null context.
    /// </summary>
    internal bool Match2(MatchContext context) {
        int index = 0;
        if (context == null) {
            throw new ArgumentNullException(PdfNamedAction.b("", index));
        }
        return this.Matches(context);
    }

    internal virtual string GetText()
    {
        return SourceText();
    }

    protected string SourceText()
    {
        return source.Value;
    }

    protected string RawText()
    {
        return source.NormalizedValue;
    }

    internal Token SourceToken()
    {
        return source;
    }

    internal Vendor VendorInfo()
    {
        return vendor;
    }

    public virtual string ToString4()
    {
        return GetText();
    }

    protected static bool HasAttribute(DomElement element, string name)
    {
        return(GetAttribute(element, name) != null);
    }

    /// <summary>
    /// Looks the attribute up through FindAttribute, passing a string from PdfNamedAction.b as the
    /// first argument; a null result means the attribute is absent, which HasAttribute relies on.
    /// </summary>
    protected static DomAttribute GetAttribute(DomElement element, string name)
    {
        int index = 11;
        return element.FindAttribute(PdfNamedAction.b("", index), name);
    }

    protected static IEnumerable<DomAttribute> EnumerateAttributes(DomElement element, string name)
    {
        // Hands back an AttributeIterator whose iih and iij fields carry the element and the name;
        // the attributes come from whatever that iterator yields when enumerated.
        return new AttributeIterator(-2)
        {
            iih = element, iij = name
        };
    }

    /// <summary>
    /// GetAttribute's result is dereferenced directly, so callers must know the attribute exists,
    /// for example by checking HasAttribute first.
    /// </summary>
    protected static string GetAttributeValue(DomElement element, string name)
    {
        return GetAttribute(element, name).Value();
    }

    protected static bool AttributeEquals(DomElement element, string name, string value, bool ignoreCase)
    {
        // Reads the value through the element's own GetAttributeValue, then compares ordinally, or
        // ordinally ignoring case when ignoreCase is set.
        string str = element.GetAttributeValue(name);
        if (!ignoreCase)
        {
            return str.Equals(value);
        }
        return str.Equals(value, StringComparison.OrdinalIgnoreCase);
    }

    protected static bool AttributeEquals(DomElement element, string name, string value)
    {
        return AttributeEquals(element, name, value, false);
    }

    /// <summary>
    /// Each of these four factories wraps the token in one fixed subclass without inspecting its
    /// value.
    /// </summary>
    internal static AttributeSequence CreateUniversal(Token token)
    {
        return new ElementMatchRule(token);
    }

    internal static AttributeSequence CreateType(Token token)
    {
        return new ClassListMatcher(token);
    }

    internal static AttributeSequence CreateAttribute(Token token)
    {
        return new NameMatcher(token);
    }

    internal static AttributeSequence CreateClass(Token token)
    {
        return new NamedActionReader(token);
    }

    internal static AttributeSequence CreatePseudo(Token token)
    {
        PseudoElementType type;
        // Leading colons are stripped and the name is lowercased before the vendor split, so
        // '::Foo' becomes 'foo' before it is parsed; the unmodified token is still passed to
        // whichever selector gets built.
        string str = token.Value.TrimStart(new char[] { ':' }).ToLower();
        string str2;
        Vendor vendor;
        PrefixSplitter.ygz(str, out vendor, out str2);
        if (CssConverterRegistry.GetConverter<PseudoElementType>().TryParse(str2, out type))
        {
            return new PseudoElementSelector(token, type);
        }
        // Names that do not parse as a PseudoElementType fall through to the pseudo-class table,
        // which throws UnexpectedTokenException if the name is unknown there too.
        return PseudoClassSelector.CreatePseudo(token);
    }

    internal static bool HasPseudoElement(AttributeSequence selector)
    {
        // Only the right operand of a BinaryCondition is followed, so a pseudo-element on the left
        // side is never reported.
        BinaryCondition binary = selector as BinaryCondition;
        if (binary != null)
        {
            return HasPseudoElement(binary.GetRight());
        }
        PseudoElementSelector pseudo = selector as PseudoElementSelector;
        if (pseudo != null)
        {
            return true;
        }
        return false;
    }

    /// <summary>
    /// Collects the pseudo-element parts of a BinaryCondition tree into a chain of
    /// PseudoElementNode, left side first; leaves that are not PseudoElementSelector contribute
    /// null.
    /// </summary>
    internal static PseudoElementNode ComputeSpecificity(AttributeSequence selector)
    {
        if (!(selector is BinaryCondition))
        {
            if (selector is PseudoElementSelector)
            {
                return new PseudoElementNode(((PseudoElementSelector) selector).PseudoElement());
            }
            return null;
        }
        PseudoElementNode left = ComputeSpecificity(((BinaryCondition) selector).GetLeft());
        PseudoElementNode right = ComputeSpecificity(((BinaryCondition) selector).GetRight());
        // If the left chain is not distinct from null per IsDifferentNode, the right chain alone
        // is the result; otherwise a distinct right chain is linked after left and left is
        // returned.
        if (!PseudoElementNode.IsDifferentNode(left, null))
            return right;
        if (PseudoElementNode.IsDifferentNode(right, null))
            left.LinkNext(right);
        return left;
    }
}

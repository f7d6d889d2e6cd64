/*
 * Wraps one parsed selector token and tests whether an element matches it, recording any vendor
 * prefix found in the token's tag name. Static factories map each combinator kind to a concrete
 * subclass, and BuildFromItem chooses between a pseudo-element node and an attribute-based
 * selector. OneItemDeclared and BuildPseudoChain walk BinaryExpression trees of selectors to find
 * ConstNode leaves. Callers match through CalculateMatch, which rejects null before calling the
 * subclass's Matches.
 */
using System;
using System.Collections.Generic;
using LanvoDex.General.Paper.Css.Model;

abstract class SelectorBase
{
    private const string Star_token = "*";
    private readonly TokenReader selector;
    private readonly Vendor vendor;

    internal TokenReader Item
    {
        get { return this.selector; }
    }

    internal Vendor Vendor
    {
        get { return this.vendor; }
    }

    /// <summary>
    /// Only the vendor result is kept: the stripped keyword is discarded, and the return value of
    /// TryStripVendorPrefix is ignored, so whatever vendor it outputs is stored.
    /// </summary>
    internal SelectorBase(TokenReader selectorItem)
    {
        this.selector = selectorItem;
        Vendor vendor;
        string keyword;
        VendorPrefixFilter.TryStripVendorPrefix(selectorItem.TagName, out vendor, out keyword);
        this.vendor = vendor;
    }

    /// <summary>
    /// Subclasses can rely on Matches never receiving null through this entry point.
    /// </summary>
    internal bool CalculateMatch(DisposableScope element)
    {
        if (element == null)
        {
            throw new ArgumentNullException(LanvoDex.Actions.PdfNamedAction.b("", 4));
        }
        return this.Matches(element);
    }

    internal abstract bool Matches(DisposableScope e);

    internal virtual string BuildSelectorText()
    {
        return this.TagName;
    }

    protected string TagName
    {
        get { return this.selector.TagName; }
    }

    protected string PseudoValue
    {
        get { return this.selector.PseudoValue; }
    }

    public override string ToString()
    {
        return this.BuildSelectorText();
    }

    protected static bool CheckForValue(DomElement element, string name)
    {
        return GetClassValue(element, name) != null;
    }

    /// <summary>
    /// Returns null when the element has no such entry, which is what CheckForValue tests for.
    /// </summary>
    protected static NamedAction2 GetClassValue(DomElement element, string name)
    {
        return element.GetClass(LanvoDex.Actions.PdfNamedAction.b("", 5), name);
    }

    /// <summary>
    /// Lazy iterator: nothing is read until enumerated, and every child whose name matches
    /// ordinally ignoring case is yielded in GetChildren order, duplicates included.
    /// </summary>
    protected static IEnumerable<NamedAction2> GetClassValues(DomElement element, string name)
    {
        foreach (NamedAction2 child in element.GetChildren())
        {
            if (child.Name.Equals(name, StringComparison.OrdinalIgnoreCase))
            {
                yield return child;
            }
        }
    }

    protected static string GetClassValueString(DomElement element, string name)
    {
        return GetClassValue(element, name).Value;
    }

    /// <summary>
    /// Without ignoreCase, string.Equals performs an ordinal, case-sensitive comparison.
    /// </summary>
    protected static bool CheckForSpecifiedAttribute(DomElement element, string attributeName, string expected, bool ignoreCase)
    {
        string value = element.GetSpecifiedAttribute(attributeName);
        if (!ignoreCase)
        {
            return value.Equals(expected);
        }
        return value.Equals(expected, StringComparison.OrdinalIgnoreCase);
    }

    protected static bool CheckForSpecifiedAttribute(DomElement element, string attributeName, string expected)
    {
        return CheckForSpecifiedAttribute(element, attributeName, expected, ignoreCase: false);
    }

    internal static SelectorBase CreateBaseSelector(TokenReader selectorItem)
    {
        return new NodeMatchRule(selectorItem);
    }

    internal static SelectorBase BuildSibling(TokenReader selectorItem)
    {
        return new DescriptorMatcher(selectorItem);
    }

    internal static SelectorBase BuildDescendant(TokenReader selectorItem)
    {
        return new ElementTypeSelector2(selectorItem);
    }

    internal static SelectorBase BuildChild(TokenReader selectorItem)
    {
        return new NamedActionRule(selectorItem);
    }

    /// <summary>
    /// Every leading colon is trimmed, so a tag name with one or two leading colons gives the same
    /// lowercased keyword once any vendor prefix is stripped; only a keyword that parses as a
    /// PseudoElementType yields a ConstNode, and anything else falls back to the attribute
    /// selector.
    /// </summary>
    internal static SelectorBase BuildFromItem(TokenReader selectorItem)
    {
        string pseudo = selectorItem.TagName.TrimStart(':').ToLower();
        Vendor vendor;
        string keyword;
        VendorPrefixFilter.TryStripVendorPrefix(pseudo, out vendor, out keyword);

        PseudoElementType type;
        bool could = EnumParser.Get<PseudoElementType>().TryParse(keyword, out type);
        if (could)
        {
            return new ConstNode(selectorItem, type);
        }
        else
        {
            return AttributeSelector.BuildFromAvailableAttributes(selectorItem);
        }
    }

    /// <summary>
    /// Only the right spine is followed, so a ConstNode that sits only in a Left branch gives
    /// false.
    /// </summary>
    internal static bool OneItemDeclared(SelectorBase head)
    {
        if (head is ConstNode)
        {
            return true;
        }
        BinaryExpression complex = head as BinaryExpression;
        if (complex == null)
        {
            return false;
        }
        return OneItemDeclared(complex.Right);
    }

    /// <summary>
    /// Left is walked before Right, so pseudo nodes keep source order: a BinaryExpression with
    /// ConstNode A on the left and ConstNode B on the right returns A's node linked to B's. Leaves
    /// that are neither kind give null, and a null left result passes the right chain through
    /// unchanged.
    /// </summary>
    internal static CssPseudoNode BuildPseudoChain(SelectorBase selectorChain)
    {
        ConstNode node = selectorChain as ConstNode;
        if (node != null)
        {
            return new CssPseudoNode(node.PseudoElement);
        }
        BinaryExpression complex = selectorChain as BinaryExpression;
        if (complex == null)
        {
            return null;
        }
        CssPseudoNode first = BuildPseudoChain(complex.Left);
        CssPseudoNode second = BuildPseudoChain(complex.Right);
        if (first == null)
        {
            return second;
        }
        if (second != null)
        {
            first.LinkNext(second);
        }
        return first;
    }
}

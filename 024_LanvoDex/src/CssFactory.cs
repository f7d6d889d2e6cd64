/*
 * Works out the css rules that apply to a dom element, to a group of style nodes and to pages.
 * ResolveElement is the main path: it looks up a cache keyed by an event built from the node, this
 * factory and the context, and on a miss collects rules, resolves the parent element recursively,
 * builds the result and caches it. CollectRules stacks layers in a fixed order: parent element
 * rules, scope rules, style sheet rules, then inline rules, followed by media rules whose media
 * list matches the device medium. The cache is shared by every call, and Dispose must come last
 * because it drops the cache.
 */
using System;
using System.Collections.Generic;
using LanvoDex.General.Paper.Dom;
using LanvoDex.General.Paper.Css.Model;

/// <summary>
/// Resolves the css rules that apply to dom nodes and to pages.
/// </summary>
class CssFactory : IDisposable
{
    #region Fields

    /// <summary>
    /// Turns the content of a style node into a CssContext; ResolveNode and ResolveStyles both go
    /// through it.
    /// </summary>
    readonly StyleNodeBuilder styleNodeBuilder;
    readonly CssValueCalculator cssValueCalculator;
    /// <summary>
    /// Not readonly because Dispose clears it; read by ResolveElement and by CollectRules when
    /// looking up a parent's rules.
    /// </summary>
    RuleCache ruleCache;
    /// <summary>
    /// Static, so one setting governs every factory; false by default.
    /// </summary>
    internal static bool ShouldRethrow = false;

    #endregion

    #region Helpers

    /// <summary>
    /// Returns quietly when the flag is false, so the caller's catch block carries on; when it is
    /// true the same exception object is thrown again.
    /// </summary>
    internal static void RethrowIfEnabled(Exception ex) { if (ShouldRethrow) throw ex; }

    #endregion

    #region ctor

    /// <summary>
    /// Creates a resolver with a new value calculator.
    /// </summary>
    /// <param name="styleSource">There the style source resides.</param>
    public CssFactory(StyleSource styleSource)
        : this(CssValueCalculator.New(), styleSource)
    {
    }

    /// <summary>
    /// Creates a resolver with the given value calculator.
    /// </summary>
    /// <param name="styleSource">There the style source resides.</param>
    public CssFactory(CssValueCalculator cssValueCalculator, StyleSource styleSource)
    {
        this.styleNodeBuilder = new StyleNodeBuilder(styleSource);
        this.cssValueCalculator = cssValueCalculator;
        // Each factory starts with its own empty cache, so results are never shared between
        // factories.
        this.ruleCache = new RuleCache();
    }

    #endregion

    #region Resolve styles

    /// <summary>
    /// Every node is added to one selector with an empty name, which is then resolved as a single
    /// node, so three nodes give one Build call and one combined context; a null or empty list
    /// gives an empty context.
    /// </summary>
    public CssContext ResolveStyles(IList<StyleNode> nodes)
    {
        if (nodes != null && nodes.Count > 0)
        {
            CssSelector selector = new CssSelector(string.Empty);
            foreach (StyleNode node in nodes)
            {
                selector.Add(node);
            }
            return this.ResolveNode(selector);
        }
        return new CssContext();
    }

    public CssContext ResolveNode(StyleNode node)
    {
        // The builder is given the node's content; a null node yields an empty context rather than
        // an exception.
        if (node != null) return styleNodeBuilder.Build(node.GetContent());
        return new CssContext();
    }

    public CssContext2 ResolveElement(DomNode node)
    {
        return this.ResolveElement(null, node);
    }

    public CssContext2 ResolveElement(CssContext context, DomNode node)
    {
        // The event is the cache key; the using block disposes it when the method leaves,
        // including on the early cache-hit return.
        using (ActionEvent actionEvent = new ActionEvent(node, this, context))
        {
            // A hit skips rule collection and the recursion over parents entirely.
            if (ruleCache.Contains(actionEvent)) return ruleCache.Get(actionEvent);

            DomNode parent = null;
            // An owner node takes precedence; the parent node counts only when it is an element,
            // so a document or other non-element parent ends the chain.
            if (node.GetOwnerNode() != null)
            {
                parent = node.GetOwnerNode();
            }
            else if (node.GetParentNode() != null && node.GetParentNode().GetNodeType() == NodeType.Element)
            {
                parent = node.GetParentNode() as DomNode;
            }

            RuleSet rules = this.CollectRules(actionEvent);
            CssContext2 result;
            if (parent != null)
            {
                // Recursion with the same context climbs to a node that has neither an owner nor
                // an element parent; the parent's element info is passed as the third argument.
                result = new CssContext2(rules, context != null ? context.GetElementInfo() : null, this.ResolveElement(context, parent).GetStyle().GetElementInfo());
            }
            else if (context != null)
            {
                result = new CssContext2(rules, context.GetElementInfo());
            }
            else
            {
                result = new CssContext2(rules);
            }
            // The event is attached before the result is cached, so cached results carry their
            // event.
            result.Attach(actionEvent);
            ruleCache.Add(actionEvent, result);
            return result;
        }
    }

    /// <summary>
    /// The context must not be null, because its rules are read at once. Declarations of all page
    /// rules go into one RuleSet in group order, while margin-box declarations are grouped per
    /// margin box, so two page rules that both declare the same box feed one shared RuleSet.
    /// </summary>
    public PageRuleSet ResolvePageRules(CssContext context)
    {
        RuleSet pageRules = new RuleSet();
        ActionEvent actionEvent = new ActionEvent(null, this, context);
        Dictionary<MarginBox, RuleSet> marginRules = new Dictionary<MarginBox, RuleSet>();
        foreach (PageRuleGroup group in context.GetRules())
        {
            if (group.GetDirectiveType() != DirectiveType.Page) continue;
            PageRule pageRule = group as PageRule;
            foreach (RuleEntry entry in pageRule.GetDeclarations())
            {
                pageRules.AddDeclaration((entry.GetValue() as DeclarationValue).GetValue(), actionEvent);
            }
            if (pageRule.GetMarginBoxes().Count == 0) continue;
            foreach (MarginBoxRule marginBoxRule in pageRule.GetMarginBoxes())
            {
                // The first time a margin box is seen, its RuleSet is created; later rules for the
                // same box append to it.
                if (!marginRules.ContainsKey(marginBoxRule.GetMarginBox()))
                {
                    marginRules.Add(marginBoxRule.GetMarginBox(), new RuleSet());
                }
                RuleSet boxRules = marginRules[marginBoxRule.GetMarginBox()];
                foreach (RuleEntry entry in marginBoxRule.GetDeclarations())
                {
                    boxRules.AddDeclaration((entry.GetValue() as DeclarationValue).GetValue(), actionEvent);
                }
            }
        }
        return new PageRuleSet(pageRules, marginRules);
    }

    /// <summary>
    /// Without a context there is no root rule and no media step, so only the node-based layers are
    /// returned. With a context, groups of media type are collected and merged after the base
    /// rules; for groups [page, media print, media screen] and a screen device, only the screen
    /// group is merged.
    /// </summary>
    private RuleSet CollectRules(ActionEvent actionEvent)
    {
        CssRule rootRule = null;
        if (actionEvent.GetContext() != null)
        {
            rootRule = (CssRule)actionEvent.GetContext().GetRoot();
        }
        RuleSet rules = this.CollectRules(rootRule, actionEvent);
        if (actionEvent.GetContext() == null) return rules;
        foreach (PageRuleGroup group in actionEvent.GetContext().GetRules())
        {
            if (group.GetDirectiveType() != DirectiveType.Media) continue;
            CssMediaRule mediaRule = group as CssMediaRule;
            if (!mediaRule.GetMediaList().Matches(actionEvent.GetDevice().GetMedium())) continue;
            RuleSet mediaRules = this.CollectRules((CssRule)group.GetRoot(), actionEvent);
            rules.Merge(mediaRules, actionEvent);
        }
        return rules;
    }

    /// <summary>
    /// Layers are added in this order: parent rules, scope rules, style sheet rules, inline rules.
    /// </summary>
    private RuleSet CollectRules(CssRule rule, ActionEvent actionEvent)
    {
        RuleSet rules = new RuleSet();
        DomNode node = actionEvent.GetNode();

        // Unlike ResolveElement, only an element parent node is used here; owner nodes are not
        // consulted.
        if (node.GetParentNode() != null && node.GetParentNode().GetNodeType() == NodeType.Element)
        {
            ActionEvent parentEvent = actionEvent.GetEventFor(node.GetParentNode() as DomNode);
            RuleSet parentRules;
            // Cached parent rules are reused; otherwise the parent's rules are collected
            // recursively up the element chain, and that result is not cached here.
            if (ruleCache.Contains(parentEvent)) parentRules = ruleCache.Get(parentEvent).GetRules();
            else parentRules = this.CollectRules(parentEvent);
            if (parentRules.GetCount() > 0)
            {
                rules.Add(parentRules, ScopeType.Parent, actionEvent);
            }

            // Scope rules are looked at only when the node has an element parent.
            StyleScope scope = StyleScope.For(node);
            if (scope != null)
            {
                StyleNode scopeNode = scope.GetStyleNode();
                if (scopeNode != null)
                {
                    CssContext scopeContext = this.ResolveNode(scopeNode);
                    RuleSet scopeRules = ((CssRule)scopeContext.GetRoot()).GetRules(actionEvent, false);
                    rules.Add(scopeRules, ScopeType.Element, actionEvent);
                }
            }
        }

        // With a non-empty rule, the layers go in the order: rules fetched with the flag true,
        // then rules from the sheet node, then rules fetched with the flag false. All three are
        // tagged StyleSheet.
        if (rule != null && ((CssRuleHolder)rule).GetRuleCount() > 0)
        {
            RuleSet importantRules = rule.GetRules(actionEvent, true);
            if (importantRules != null)
            {
                rules.Add(importantRules, ScopeType.StyleSheet, actionEvent);
            }
            StyleNode sheetNode = RuleAccessor.For(node).GetStyleSheetNode();
            if (sheetNode != null)
            {
                CssContext sheetContext = this.ResolveNode(sheetNode);
                RuleSet sheetRules = ((CssRule)sheetContext.GetRoot()).GetRules(actionEvent, false);
                if (sheetRules != null)
                {
                    rules.Add(sheetRules, ScopeType.StyleSheet, actionEvent);
                }
            }
            RuleSet normalRules = rule.GetRules(actionEvent, false);
            if (normalRules != null)
            {
                rules.Add(normalRules, ScopeType.StyleSheet, actionEvent);
            }
        }
        else
        {
            // With no usable rule, only the sheet node's rules make up the style sheet layer.
            StyleNode sheetNode = RuleAccessor.For(node).GetStyleSheetNode();
            if (sheetNode != null)
            {
                CssContext sheetContext = this.ResolveNode(sheetNode);
                RuleSet sheetRules = ((CssRule)sheetContext.GetRoot()).GetRules(actionEvent, false);
                rules.Add(sheetRules, ScopeType.StyleSheet, actionEvent);
            }
        }

        // Inline rules are added last and only when the node has a style attribute and the
        // resolved inline set is non-empty.
        if (node.GetStyleAttribute() != null)
        {
            StyleNode inlineNode = RuleAccessor.For(node).GetInlineNode();
            if (inlineNode != null)
            {
                RuleSet inlineRules = ((CssRule)this.ResolveNode(inlineNode).GetRoot()).GetRules(actionEvent, false);
                if (inlineRules != null && inlineRules.GetCount() > 0)
                {
                    rules.Add(inlineRules, ScopeType.Element, actionEvent);
                }
            }
        }
        return rules;
    }

    #endregion

    #region Properties

    /// <summary>
    /// Returns the value calculator given to or created by the constructor.
    /// </summary>
    public CssValueCalculator GetContext()
    {
        return cssValueCalculator;
    }

    #endregion

    #region Dispose

    /// <summary>
    /// Release all resources allocated by this resolver.
    /// </summary>
    public void Dispose()
    {
        // Only drops the cache reference; ResolveElement dereferences the cache, so no resolving
        // may follow this call.
        this.ruleCache = null;
    }

    #endregion
}

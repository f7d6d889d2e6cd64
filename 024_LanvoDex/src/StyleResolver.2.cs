/*
 * Parses content fragments into style reports and computes a cached `ScopedStyle` for each DOM
 * node. `BuildNode` first checks the `RuleCache` through the node's `SelectorContext`. On a miss,
 * `ResolveStyle` combines base rules from `ResolveRules` with matching media rules. The result is
 * then chained to the recursively built style of the node's parent and stored in the cache.
 * `MapNode` and `MapAll` turn fragments into `ReportBuilder` reports through the shared parser.
 * `BuildMarginBoxes` gathers page at-rule values into a page style plus one style per margin box.
 */
using System;
using System.Collections.Generic;
using System.Runtime.CompilerServices;

internal class StyleResolver : IDisposable {
    private readonly StyleSheetParser parser;
    private readonly LanguageValue language;
    private RuleCache cache;
    /// <summary>
    /// This flag is static, so it applies to every resolver. While it is false, `Rethrow` swallows
    /// the exception it is given.
    /// </summary>
    internal static bool RethrowOnError = false;

    internal static void Rethrow(Exception error) { if (RethrowOnError)
        {
            throw error;
        } }

    // Constructors
    public StyleResolver(ObjectHost host) : this(LanguageValue.vit(), host) { }
    public StyleResolver(LanguageValue language, ObjectHost host) {
        this.parser = new StyleSheetParser(host);
        this.language = language;
        this.cache = new RuleCache();
    }
    /// <summary>
    /// A null or empty list yields an empty report. Otherwise the fragments are mixed in list order
    /// into one combined fragment that starts empty, so the parser runs only once.
    /// </summary>
    public ReportBuilder MapAll(IList<ContentFragment> fragments) {
        if (fragments != null) {
            if (fragments.Count > 0) {
                ResolvedFragment combined = new ResolvedFragment(string.Empty);
                using (IEnumerator<ContentFragment> enumerator = fragments.GetEnumerator()) {
                    while (enumerator.MoveNext()) {
                        ContentFragment fragment = enumerator.Current;
                        combined.mix(fragment);
                    }
                }
                return this.MapNode((ContentFragment) combined);
            }
        }
        return new ReportBuilder();
    }
    public ReportBuilder MapNode(ContentFragment fragment) {
        if (fragment != null) {
            return this.parser.ParseSource(fragment.miw());
        }
        return new ReportBuilder();
    }
    public ScopedStyle Build(DomNode2 node) { return this.BuildNode((ReportBuilder) null, node); }
    /// <summary>
    /// The context is disposed when this method returns, even on a cache hit. For the parent,
    /// `__n7902699be42c8a8e46fbbb45()` is preferred, and `jmk()` is used only when it is an Element
    /// node. Because the parent is built first through recursion, every ancestor is cached before
    /// this node.
    /// </summary>
    public ScopedStyle BuildNode(ReportBuilder report, DomNode2 node) { ScopedStyle result;
        DomNode2 parent = null;
        CssStyleOwner style = null;
        using (SelectorContext context = new SelectorContext(node, this, report)) {
            if (this.cache.vim(context)) {
                result = this.cache.vin(context);
            } else {
                parent = null;
                if (node.__n7902699be42c8a8e46fbbb45() != null) {
                    parent = node.__n7902699be42c8a8e46fbbb45();
                } else if ((node.jmk() != null) && (node.jmk().__nb1556dea32e9d0cdbfed038f() == LanvoDex.General.Paper.Dom.NodeType.Element)) {
                    parent = node.jmk() as DomNode2;
                }
                style = this.ResolveStyle(context);
                if (parent != null) {
                    ActionTable actions = null;
                    if (report != null) {
                        // Actions are passed on only when a report was supplied.
                        actions = report.get_Actions();
                    }
                    result = new ScopedStyle(style, actions, this.BuildNode(report, parent).jux().zey());
                } else if (report != null) {
                    result = new ScopedStyle(style, report.get_Actions());
                } else {
                    result = new ScopedStyle(style);
                }
                // The result is stored under this context, so a later call whose context the cache
                // recognises returns this same object.
                result.jvh(context);
                this.cache.vin(context, result);
            }
        }
        return result;
    }
    /// <summary>
    /// The report must be non-null, because its page list is read directly. Only at-rules of type
    /// Page are used. Each property value's `mew()` is cast to `Identifier` and its value is merged
    /// into the shared page style.
    /// </summary>
    public MarginBoxStyles BuildMarginBoxes(ReportBuilder report) {
        CssStyleOwner pageStyle = new CssStyleOwner();
        // A context with no node, because margin-box styles belong to the page rather than to an
        // element.
        SelectorContext context = new SelectorContext(null, this, report);
        Dictionary<LanvoDex.General.Paper.Css.Model.MarginBox, CssStyleOwner> dictionary = new Dictionary<LanvoDex.General.Paper.Css.Model.MarginBox, CssStyleOwner>();
        using (List<AtRule>.Enumerator enumerator = report.get_Pages().GetEnumerator()) {
            while (enumerator.MoveNext()) {
                AtRule rule = enumerator.Current;
                if (rule.advc() != LanvoDex.General.Paper.Css.Model.DirectiveType.Page) {
                    continue;
                }
                RuleBlock block = rule as RuleBlock;
                using (IEnumerator<PropertyValue> enumerator2 = block.adva().GetEnumerator()) {
                    while (enumerator2.MoveNext()) {
                        PropertyValue value = enumerator2.Current;
                        pageStyle.almg((value.mew() as Identifier).__nd4735e3a265e16eee03f5971(), context);
                    }
                }
                if (block.adve().Count > 0) {
                    using (List<Declaration2>.Enumerator enumerator3 = block.adve().GetEnumerator()) {
                        while (enumerator3.MoveNext()) {
                            Declaration2 declaration = enumerator3.Current;
                            // Declarations that share the same `afik()` key merge into one
                            // `CssStyleOwner`, so repeated margin boxes accumulate their values
                            // instead of replacing them.
                            if (!dictionary.ContainsKey(declaration.afik())) {
                                dictionary.Add(declaration.afik(), new CssStyleOwner());
                            }
                            CssStyleOwner boxStyle = dictionary[declaration.afik()];
                            using (IEnumerator<PropertyValue> enumerator4 = declaration.afil().GetEnumerator()) {
                                while (enumerator4.MoveNext()) {
                                    PropertyValue boxValue = enumerator4.Current;
                                    boxStyle.almg((boxValue.mew() as Identifier).__nd4735e3a265e16eee03f5971(), context);
                                }
                            }
                        }
                    }
                }
            }
        }
        return new MarginBoxStyles(pageStyle, dictionary);
    }
    /// <summary>
    /// Without resources there are no rules and no media pass, and the base style from
    /// `ResolveRules` is returned as it is.
    /// </summary>
    private CssStyleOwner ResolveStyle(SelectorContext context) { StyleRuleNode rules;
        if (context.Resources() != null) {
            rules = (StyleRuleNode) context.Resources().get_Outline();
        } else {
            rules = null;
        }
        CssStyleOwner style = this.ResolveRules(rules, context);
        if (context.Resources() == null) {
            return style;
        }
        using (List<AtRule>.Enumerator enumerator = context.Resources().get_Pages().GetEnumerator()) {
            while (enumerator.MoveNext()) {
                AtRule rule = enumerator.Current;
                // The pages list can hold several directive types, and only Media rules are
                // handled in this pass.
                if (rule.advc() != LanvoDex.General.Paper.Css.Model.DirectiveType.Media) {
                    continue;
                }
                MediaQuery media = rule as MediaQuery;
                // Media rules whose query check passes against the context's language tag are
                // resolved and merged over the base style. Because this happens in list order,
                // later matching media rules are merged last.
                if (media.ahty().__n39fa9ec190eee7b6f4dff110(context.LanguageTag().viw())) {
                    CssStyleOwner mediaStyle = this.ResolveRules((StyleRuleNode) rule.adva(), context);
                    style.almg(mediaStyle, context);
                }
            }
        }
        return style;
    }
    /// <summary>
    /// Sources are merged in a fixed order. First comes the parent style, then the renderer's
    /// virtual fragment, then stylesheet rules (the `true` call, the resolved label, then the
    /// `false` call), and last the loaded label. Changing this order changes which values later
    /// merges meet.
    /// </summary>
    private CssStyleOwner ResolveRules(StyleRuleNode rules, SelectorContext context) { CssStyleOwner style = new CssStyleOwner();
        DomNode2 element = context.Element();
        // Parent styling applies only when `jmk()` is an Element node.
        if ((element.jmk() != null) && (element.jmk().__nb1556dea32e9d0cdbfed038f() == LanvoDex.General.Paper.Dom.NodeType.Element)) {
            SelectorContext parentContext = context.WithElement(element.jmk() as DomNode2);
            CssStyleOwner parentStyle;
            // On a cache miss the parent style is resolved recursively up the ancestor chain
            // through `ResolveStyle`, and that result is not written back to the cache here.
            if (this.cache.vim(parentContext)) {
                parentStyle = this.cache.vin(parentContext).juw();
            } else {
                parentStyle = this.ResolveStyle(parentContext);
            }
            // An empty parent style is skipped.
            if (parentStyle.almj() > 0) {
                style.almg(parentStyle, LanvoDex.General.Paper.Css.Model.ScopeType.Parent, context);
            }
            NodeRenderer renderer = NodeRenderer.__n5feceb66ffc86f38d952786c(element);
            if (renderer != null) {
                ContentFragment fragment = renderer.CreateVirtualFragment();
                if (fragment != null) {
                    // The virtual fragment is parsed anew through `MapNode` on every call and
                    // applied with Element scope.
                    CssStyleOwner fragmentStyle = ((StyleRuleNode) this.MapNode(fragment).get_Outline()).__n4e07408562bedb8b60ce05c1(context, false);
                    style.almg(fragmentStyle, LanvoDex.General.Paper.Css.Model.ScopeType.Element, context);
                }
            }
        }
        // This branch runs only when the rule outline reports a positive count. Otherwise only the
        // resolved label is applied.
        if ((rules != null) && (((Outline2) rules).__n4e07408562bedb8b60ce05c1() > 0)) {
            CssStyleOwner importantStyle = rules.__n4e07408562bedb8b60ce05c1(context, true);
            if (importantStyle != null) {
                style.almg(importantStyle, LanvoDex.General.Paper.Css.Model.ScopeType.StyleSheet, context);
            }
            // The label is rebuilt and reparsed for each element, with no caching at this level.
            ContentFragment resolved = PageLabelBase.__n5feceb66ffc86f38d952786c(element).BuildResolvedLabel();
            if (resolved != null) {
                CssStyleOwner resolvedStyle = ((StyleRuleNode) this.MapNode(resolved).get_Outline()).__n4e07408562bedb8b60ce05c1(context, false);
                if (resolvedStyle != null) {
                    style.almg(resolvedStyle, LanvoDex.General.Paper.Css.Model.ScopeType.StyleSheet, context);
                }
            }
            CssStyleOwner normalStyle = rules.__n4e07408562bedb8b60ce05c1(context, false);
            if (normalStyle != null) {
                style.almg(normalStyle, LanvoDex.General.Paper.Css.Model.ScopeType.StyleSheet, context);
            }
        } else {
            ContentFragment resolved = PageLabelBase.__n5feceb66ffc86f38d952786c(element).BuildResolvedLabel();
            if (resolved != null) {
                CssStyleOwner resolvedStyle = ((StyleRuleNode) this.MapNode(resolved).get_Outline()).__n4e07408562bedb8b60ce05c1(context, false);
                style.almg(resolvedStyle, LanvoDex.General.Paper.Css.Model.ScopeType.StyleSheet, context);
            }
        }
        // The loaded label is considered only when the element's check returns non-null, and it is
        // merged only if the parsed style has entries.
        if (element.__nd2f483672c0239f6d7dd3c9e() != null) {
            ContentFragment loaded = PageLabelBase.__n5feceb66ffc86f38d952786c(element).BuildLoadedLabel();
            if (loaded != null) {
                CssStyleOwner loadedStyle = ((StyleRuleNode) this.MapNode(loaded).get_Outline()).__n4e07408562bedb8b60ce05c1(context, false);
                if ((loadedStyle != null) && (loadedStyle.almj() > 0)) {
                    style.almg(loadedStyle, LanvoDex.General.Paper.Css.Model.ScopeType.Element, context);
                }
            }
        }
        return style;
    }

    // Properties
    [SpecialName]
    public LanguageValue Context() => 
        this.language;

    // Methods
    public void Dispose() { this.cache = null; }
}

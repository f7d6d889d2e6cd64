/*
 * Resolves a style for each DOM element from parsed style sheets and caches every finished result
 * in a StyleRuleIndex keyed by match context. ResolveStyle returns a cached style when one exists.
 * Otherwise it collects cascaded rules from parent styles, the header and matching media blocks,
 * element default sheets and inline attribute sheets, then builds an ElementStyle on top of the
 * parent element's resolved style. ResolvePageStyles merges page rules and margin-box rules
 * separately from element styles. Dispose clears the cache that the resolve methods read.
 */
using System;
using System.Collections.Generic;
using System.Linq;

partial class StyleResolver : IDisposable
{
    /// <summary>
    /// Performs every sheet parse in this class, using the resources passed to the constructor.
    /// </summary>
    private readonly StyleSheetParser parser;
    private readonly DeclarationOptions options;
    /// <summary>
    /// ResolveStyle fills this cache, and CollectStyles reads it for parent lookups. Dispose sets
    /// it to null.
    /// </summary>
    private StyleRuleIndex ruleIndex;

    /// <summary>
    /// Static, so the flag affects every resolver. While it is false, reported errors are dropped
    /// silently.
    /// </summary>
    static internal bool rethrowErrors;
    static internal void ReportError(Exception error) {
        if (!rethrowErrors) return;
        throw error;
    }

    public StyleResolver(IResourceSource resources) : this(DeclarationOptions.Create(), resources) { }
    public StyleResolver(DeclarationOptions declarationOptions, IResourceSource resources) {
        this.parser = new StyleSheetParser(resources);
        this.options = declarationOptions;
        this.ruleIndex = new StyleRuleIndex();
    }

    /// <summary>
    /// Appends all results to one source that starts out empty, so a single parse yields a single
    /// document. A null or empty list gives an empty document rather than null.
    /// </summary>
    public ReportDocument ParseStyleSheet(IList<ActionResult> results) {
        if (results != null && results.Count > 0) {
            var combined = new CssSourceBase(string.Empty);
            foreach (var result in results)
            {
                combined.Append(result);
            }
            return this.ParseStyleSheet(combined);
        } else {
            return new ReportDocument();
        }
    }
    public ReportDocument ParseStyleSheet(ActionResult result) {
        if (result != null) {
            return this.parser.Parse(result.GetSource());
        } else {
            return new ReportDocument();
        }
    }

    public ElementStyle ResolveStyle(DomElement element) {
        return this.ResolveStyle(null, element);
    }
    /// <summary>
    /// The document may be null. In that case no layout is passed and no header or media rules take
    /// part.
    /// </summary>
    public ElementStyle ResolveStyle(ReportDocument document, DomElement element) {
        using (var context = new MatchContext(element, this, document)) {
            DomElement related = null;
            var style = default(ElementStyle);
            // On a miss, the style is built from the parent element's values. This recurses until
            // an element has no parent element.
            if (!ruleIndex.ContainsRule(context)) {
                if (element.GetParentNode() != null && element.GetParentNode().GetNodeType() == LanvoDex.General.Paper.Dom.NodeType.Element) {
                    related = (element.GetParentNode() as DomElement);
                }
                var styles = this.CollectStyles(context);
                if (related != null) {
                    // The parent is resolved first, usually from the cache. The child gets a clone
                    // of the parent's visitor rather than the visitor itself.
                    style = new ElementStyle(styles, (document == null ? (LayoutSettings)null : document.GetLayout()), this.ResolveStyle(document, related).Visitor().Clone());
                } else if (document != null) {
                    style = new ElementStyle(styles, document.GetLayout());
                } else {
                    style = new ElementStyle(styles);
                }
                // The style is computed before it is stored, so later calls with the same context
                // return this finished instance.
                style.ComputeStyle(context);
                ruleIndex.AddRule(context, style);
            } else {
                style = ruleIndex.GetRule(context);
            }
            return style;
        }
    }

    /// <summary>
    /// The document must not be null, because its items are read directly. Only page directives
    /// count.
    /// </summary>
    public PageRule2 ResolvePageStyles(ReportDocument document) {
        var pageStyles = new CascadedStyleSet();
        using (var context = new MatchContext(null, this, document)) {
            var marginStyles = new Dictionary<LanvoDex.General.Paper.Css.Model.MarginBox, CascadedStyleSet>();
            foreach (var directive in document.GetItems()) {
                if (directive.GetDirectiveType() != LanvoDex.General.Paper.Css.Model.DirectiveType.Page) {
                    continue;
                }
                var page = (directive as PageDirective);
                foreach (var selector in page.GetBody()) {
                    pageStyles.MergeFrom((selector.CompiledSelector() as ParentedNodeList).Flatten(), context);
                }
                foreach (var margin in page.GetRules()) {
                    // A CascadedStyleSet is created the first time a box is seen. Later page rules
                    // that name the same box merge into it in document order.
                    if (!marginStyles.ContainsKey(margin.Box())) {
                        marginStyles.Add(margin.Box(), new CascadedStyleSet());
                    }
                    var boxStyles = marginStyles[margin.Box()];
                    foreach (var selector in margin.Rule()) {
                        boxStyles.MergeFrom((selector.CompiledSelector() as ParentedNodeList).Flatten(), context);
                    }
                }
            }
            return new PageRule2(pageStyles, marginStyles);
        }
    }
    /// <summary>
    /// Header rules are collected first. Each matching media block is then merged afterwards in
    /// document order, so media rules land on top of header rules. Without a session, the second
    /// overload gets null rules and falls back to default and inline sheets.
    /// </summary>
    private CascadedStyleSet CollectStyles(MatchContext context) {
        var header = default(IIndexedCollection);
        if (context.Session() != null) {
            header = (IIndexedCollection)context.Session().GetHeader();
        }
        var styles = this.CollectStyles(header, context);
        if (context.Session() != null) {
            foreach (var directive in context.Session().GetItems()) {
                if (directive.GetDirectiveType() == LanvoDex.General.Paper.Css.Model.DirectiveType.Media) {
                    var media = directive as MediaDirective;
                    if (media.Media().Matches(context.ResolvedValue().GetContext())) {
                        var mediaStyles = this.CollectStyles((IIndexedCollection)directive.GetBody(), context);
                        styles.MergeFrom(mediaStyles, context);
                    }
                }
            }
        }
        return styles;
    }
    /// <summary>
    /// The merge order is: parent styles (Parent scope), font-face sheet, own rules, element
    /// default sheet, rules, and finally the inline attribute sheet. An uncached parent is
    /// collected recursively up to the root without being stored in the cache.
    /// </summary>
    private CascadedStyleSet CollectStyles(IIndexedCollection rules, MatchContext context) {
        var result = new CascadedStyleSet();
        var element = context.Node();
        if (element.GetParentNode() != null && element.GetParentNode().GetNodeType() == LanvoDex.General.Paper.Dom.NodeType.Element) {
            var parentContext = context.WithNode(element.GetParentNode() as DomElement);
            var parentStyles = default(CascadedStyleSet);
            if (ruleIndex.ContainsRule(parentContext)) {
                parentStyles = ruleIndex.GetRule(parentContext).CurrentScope();
            } else {
                parentStyles = this.CollectStyles(parentContext);
            }
            // The parent scope is merged only when the parent contributed at least one style.
            if (parentStyles.Count() > 0) {
                result.MergeFrom(parentStyles, LanvoDex.General.Paper.Css.Model.ScopeType.Parent, context);
            }
            // The font-face sheet is only looked at for elements that have an element parent,
            // because this step sits inside the parent check.
            var fontFace = FontFaceRule3.Create(element);
            if (fontFace != null) {
                var source = fontFace.Result();
                if (source != null) {
                    var sheet = this.ParseStyleSheet(source);
                    var sheetStyles = ((IIndexedCollection)sheet.GetHeader())[context, false];
                    result.MergeFrom(sheetStyles, LanvoDex.General.Paper.Css.Model.ScopeType.Element, context);
                }
            }
        }
        // When there are no rules or the rule block is empty, only the element's default sheet
        // applies.
        if (rules != null && ((BlockBase)rules).Count() > 0) {
            var ownStyles = rules[context, true];
            if (ownStyles != null) {
                result.MergeFrom(ownStyles, LanvoDex.General.Paper.Css.Model.ScopeType.StyleSheet, context);
            }
            var defaultAction = ActionBuilder3.Create(element).CreateDefaultAction();
            if (defaultAction != null) {
                var defaultSheet = this.ParseStyleSheet(defaultAction);
                var defaultStyles = ((IIndexedCollection)defaultSheet.GetHeader())[context, false];
                if (defaultStyles != null) {
                    result.MergeFrom(defaultStyles, LanvoDex.General.Paper.Css.Model.ScopeType.StyleSheet, context);
                }
            }
            var ruleStyles = rules[context, false];
            if (ruleStyles != null) {
                result.MergeFrom(ruleStyles, LanvoDex.General.Paper.Css.Model.ScopeType.StyleSheet, context);
            }
        } else {
            var defaultAction = ActionBuilder3.Create(element).CreateDefaultAction();
            if (defaultAction != null) {
                var defaultSheet = this.ParseStyleSheet(defaultAction);
                var defaultStyles = ((IIndexedCollection)defaultSheet.GetHeader())[context, false];
                result.MergeFrom(defaultStyles, LanvoDex.General.Paper.Css.Model.ScopeType.StyleSheet, context);
            }
        }
        // Inline attribute styles are merged last, with Element scope. Null or empty results are
        // skipped.
        if (element.GetAttributes() != null) {
            var action = ActionBuilder3.Create(element).CreateAction();
            if (action != null) {
                var inlineStyles = ((IIndexedCollection)this.ParseStyleSheet(action).GetHeader())[context, false];
                if (inlineStyles != null && inlineStyles.Count() > 0) {
                    result.MergeFrom(inlineStyles, LanvoDex.General.Paper.Css.Model.ScopeType.Element, context);
                }
            }
        }
        return result;
    }

    public DeclarationOptions Options { get { return this.options; } }
    /// <summary>
    /// After this call the cache is null, and ResolveStyle and CollectStyles dereference it.
    /// </summary>
    public void Dispose() {
        this.ruleIndex = null;
    }
}

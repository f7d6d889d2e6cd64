/*
 * Parses stylesheet sources into a DocumentModel through one CssParser and computes a StyleContext
 * for an element, caching each result under its MatchContext. ResolveStyleInContext returns a
 * cached entry when present; otherwise it picks a parent element, collects matching styles with
 * GetMatchingStyles, and recursively resolves the parent so that the parent's computed
 * declarations feed the child. GetMatchingStyles runs CollectStyles once for the document metadata
 * and once more for each media directive whose rules match the renderer's media. BuildMarginBoxes
 * works apart from elements, gathering page declarations and grouping margin-box declarations by
 * box. Dispose discards the cache, so style resolution has to finish before it.
 */
using System;
using System.Collections.Generic;
using LanvoDex.General.Paper.Css.Model;
using LanvoDex.General.Paper.Dom;

/// <summary>
/// Resolves the styles that apply to document elements.
/// </summary>
internal class ResourceStyleResolver : IDisposable
{
    #region Fields

    /// <summary>
    /// Built once from the DocumentHost; every Convert call, including those for page, embedded and
    /// inline sources, parses through this instance.
    /// </summary>
    private readonly CssParser cssParser;
    /// <summary>
    /// Returned by Context(); the one-argument constructor fills it with
    /// RenderContext5.CreateDefault().
    /// </summary>
    private readonly RenderContext5 context;
    /// <summary>
    /// Shared by ResolveStyleInContext, which reads and fills it, and by CollectStyles, which only
    /// reads it for parent scopes. It is not readonly because Dispose sets it to null.
    /// </summary>
    private StyleCache cache = new StyleCache();

    #endregion

    #region ctor

    public ResourceStyleResolver(DocumentHost parser)
        : this(RenderContext5.CreateDefault(), parser)
    {
    }

    /// <summary>
    /// Initializes a new instance of the <see cref="ResourceStyleResolver"/> class.
    /// </summary>
    /// <param name="factory">The render context.</param>
    /// <param name="parser">The parser.</param>
    public ResourceStyleResolver(RenderContext5 factory, DocumentHost parser)
    {
        cssParser = new CssParser(parser);
        context = factory;
    }

    #endregion

    #region Public Methods

    /// <summary>
    /// Creates from the specified stylesheet sources.
    /// </summary>
    /// <param name="styleSheetSourceCollection">The style sheet source collection.</param>
    /// <returns>The <see cref="DocumentModel"/>.</returns>
    public DocumentModel MergeAll(IList<ContentSource> styleSheetSourceCollection)
    {
        if (styleSheetSourceCollection != null && styleSheetSourceCollection.Count > 0)
        {
            // Every source is appended in list order into one text, so the whole list is parsed as
            // a single stylesheet by one Convert call.
            ContentText aggregator = new ContentText(string.Empty);
            foreach (var styleSheetSource in styleSheetSourceCollection)
            {
                aggregator.Append(styleSheetSource);
            }

            return Convert(aggregator);
        }

        // A null or empty list gives an empty model without calling the parser.
        return new DocumentModel();
    }

    /// <summary>
    /// Creates the specified stylesheet source.
    /// </summary>
    /// <param name="styleSheetSource">The style sheet source.</param>
    /// <returns>The <see cref="DocumentModel"/>.</returns>
    public DocumentModel Convert(ContentSource styleSheetSource)
    {
        if (styleSheetSource != null)
        {
            return cssParser.Parse(styleSheetSource.GetCssSource());
        }

        // A null source also gives an empty model instead of failing.
        return new DocumentModel();
    }

    /// <summary>
    /// Creates the specified node.
    /// </summary>
    /// <param name="node">The node.</param>
    /// <returns>The <see cref="StyleContext"/>.</returns>
    public StyleContext ResolveStyle(ElementNode2 node)
    {
        // Resolves with a null stylesheet collection, so the resulting StyleContext gets no
        // stylesheet Style declaration.
        return ResolveStyleInContext(null, node);
    }

    /// <summary>
    /// Creates the specified stylesheet collection.
    /// </summary>
    /// <param name="styleSheetCollection">The stylesheet collection.</param>
    /// <param name="node">The node.</param>
    /// <returns>The <see cref="StyleContext"/>.</returns>
    public StyleContext ResolveStyleInContext(DocumentModel styleSheetCollection, ElementNode2 node)
    {
        using (var scope = new MatchContext(node, this, styleSheetCollection))
        {
            StyleContext result;
            // On a hit the earlier result is returned as is, so each ancestor is built only once
            // for a given key, even though every child resolution recurses upward.
            if (cache.Contains(scope))
            {
                result = cache.Get(scope);
                return result;
            }

            // A host element takes priority over the DOM parent. The DOM parent is used only when
            // it is an element, so an element under a non-element node is handled as a root.
            ElementNode2 parentNode = null;
            if (node.GetHostElement() != null)
            {
                parentNode = node.GetHostElement();
            }
            else if (node.ParentNode() != null && node.ParentNode().GetNodeType() == NodeType.Element)
            {
                parentNode = node.ParentNode() as ElementNode2;
            }

            // The element's own styles are gathered before its parent is resolved. CollectStyles
            // may still compute parent styles itself when the cache lacks them.
            StyleSet styles = GetMatchingStyles(scope);

            if (parentNode != null)
            {
                // Stays at its default when no collection is given, so the StyleContext then gets
                // no stylesheet-level declaration.
                NamedItemCollection parentStyleDeclaration = default(NamedItemCollection);
                if (styleSheetCollection != null)
                {
                    parentStyleDeclaration = styleSheetCollection.Style;
                }

                // The recursion climbs one ancestor per call until a cached scope or a root is
                // reached. Its depth grows with the nesting of the element.
                result = new StyleContext(styles, parentStyleDeclaration, ResolveStyleInContext(styleSheetCollection, parentNode).GetComputedStyle()
                     .GetDeclarations());
            }
            else if (styleSheetCollection != null)
            {
                result = new StyleContext(styles, styleSheetCollection.Style);
            }
            else
            {
                result = new StyleContext(styles);
            }

            // Bound to the scope before caching, so later cache hits hand back an already bound
            // context.
            result.Bind(scope);
            cache.Set(scope, result);

            return result;
        }
    }

    /// <summary>
    /// Collects the page styles and the margin box styles of the specified stylesheet collection.
    /// </summary>
    /// <param name="styleSheetCollection">The stylesheet collection.</param>
    /// <returns>The <see cref="MarginBoxStyles"/>.</returns>
    public MarginBoxStyles BuildMarginBoxes(DocumentModel styleSheetCollection)
    {
        // Declarations from all page directives go into this one set, in directive order.
        var styles = new StyleSet();

        using (var scope = new MatchContext(null, this, styleSheetCollection))
        {
            // One StyleSet per margin box, shared across page directives, so the same box named in
            // two page rules has both rule bodies merged.
            var specificityScope = new Dictionary<MarginBox, StyleSet>();
            foreach (var styleSheet in styleSheetCollection.Elements)
            {
                if (styleSheet.GetDirectiveType() != DirectiveType.Page)
                {
                    continue;
                }

                // Page directives are read as MediaRule2 to reach their declaration items and
                // margin-box rules.
                var mediaStyleSheet = styleSheet as MediaRule2;

                foreach (var declaration in mediaStyleSheet.Items())
                {
                    styles.Merge((declaration.Value() as PropertyName).GetStyles(), scope);
                }

                if (mediaStyleSheet.Rules.Count > 0)
                {
                    foreach (var marginBox in mediaStyleSheet.Rules)
                    {
                        // The first rule naming a box creates its set, and later rules for that
                        // box merge into it.
                        if (!specificityScope.ContainsKey(marginBox.Box()))
                        {
                            specificityScope.Add(marginBox.Box(), new StyleSet());
                        }

                        var specificity = specificityScope[marginBox.Box()];

                        foreach (var declaration in marginBox.Context())
                        {
                            specificity.Merge((declaration.Value() as PropertyName).GetStyles(), scope);
                        }
                    }
                }
            }

            return new MarginBoxStyles(styles, specificityScope);
        }
    }

    #endregion

    #region Private Members

    /// <summary>
    /// Collects the styles that match the specified scope.
    /// </summary>
    /// <param name="scope">The scope.</param>
    /// <returns>The <see cref="StyleSet"/>.</returns>
    private StyleSet GetMatchingStyles(MatchContext scope)
    {
        // Stays null when the scope has no document, so CollectStyles then skips the stylesheet
        // branch.
        IKeyedCollection styleSheet = null;
        if (scope.Document() != null)
        {
            styleSheet = (IKeyedCollection)scope.Document().Metadata();
        }

        StyleSet styles = CollectStyles(styleSheet, scope);

        if (scope.Document() != null)
        {
            // Only media directives are considered, and their styles are merged after the
            // top-level styles. Directives whose rules do not match the renderer's media are
            // skipped.
            foreach (var childStyleSheet in scope.Document().Elements())
            {
                if (childStyleSheet.GetDirectiveType() != DirectiveType.Media)
                {
                    continue;
                }

                var mediaRule = childStyleSheet as MediaDirective;
                if (mediaRule.Rules().Matches(scope.Renderer().Media()))
                {
                    var groupStyles = CollectStyles((IKeyedCollection)childStyleSheet.Items(), scope);
                    styles.Merge(groupStyles, scope);
                }
            }
        }

        return styles;
    }

    /// <summary>
    /// Collects the parent, page, stylesheet and inline styles of the scope's element.
    /// </summary>
    /// <param name="styleSheet">The stylesheet.</param>
    /// <param name="scope">The scope.</param>
    /// <returns>The <see cref="StyleSet"/>.</returns>
    private StyleSet CollectStyles(IKeyedCollection styleSheet, MatchContext scope)
    {
        // Merge order here is parent styles, page source, then the stylesheet entries fetched with
        // true, embedded styles, the stylesheet entries fetched with false, and finally inline
        // styles.
        StyleSet builtinStyles = new StyleSet();

        var sourceNode = scope.Element();

        // Parent styles
        if (sourceNode.ParentNode() != null && sourceNode.ParentNode().GetNodeType() == NodeType.Element)
        {
            // The parent's set is taken from the cache when present. Otherwise it is computed with
            // GetMatchingStyles, which does not store it.
            var parentScope = scope.ForElement(sourceNode.ParentNode() as ElementNode2);
            StyleSet parentStyles;
            if (cache.Contains(parentScope))
            {
                parentStyles = cache.Get(parentScope).GetStyles();
            }
            else
            {
                parentStyles = GetMatchingStyles(parentScope);
            }

            // An empty parent set is not merged.
            if (parentStyles.Count() > 0)
            {
                builtinStyles.Merge(parentStyles, ScopeType.Parent, scope);
            }

            // The page rule lookup sits inside the parent check, so it happens only for elements
            // whose parent is an element node.
            PageRule2 styleSheetCollection = PageRule2.FromElement(sourceNode);
            if (styleSheetCollection != null)
            {
                var styleSheetSource = styleSheetCollection.Source();
                if (styleSheetSource != null)
                {
                    var styleSheetFromCollection = Convert(styleSheetSource);
                    var styles = ((IKeyedCollection)styleSheetFromCollection.Metadata)[scope, false];
                    builtinStyles.Merge(styles, ScopeType.Element, scope);
                }
            }
        }

        // Stylesheet styles
        if (styleSheet != null && ((IItemCollection)styleSheet).Count() > 0)
        {
            // The entries fetched with true are merged ahead of embedded styles and ahead of the
            // entries fetched with false.
            var importantStyles = styleSheet[scope, true];
            if (importantStyles != null)
            {
                builtinStyles.Merge(importantStyles, ScopeType.StyleSheet, scope);
            }

            // Embedded styles are looked up in both branches, so they apply even when the
            // stylesheet has no entries.
            var embeddedSource = StyleExtensions.GetStyleInfo(sourceNode).EmbeddedStyleSource();
            if (embeddedSource != null)
            {
                var embeddedStyles = ((IKeyedCollection)Convert(embeddedSource).Metadata())[scope, false];
                if (embeddedStyles != null)
                {
                    builtinStyles.Merge(embeddedStyles, ScopeType.StyleSheet, scope);
                }
            }

            var styles = styleSheet[scope, false];
            if (styles != null)
            {
                builtinStyles.Merge(styles, ScopeType.StyleSheet, scope);
            }
        }
        else
        {
            var embeddedSource = StyleExtensions.GetStyleInfo(sourceNode).EmbeddedStyleSource();
            if (embeddedSource != null)
            {
                var embeddedStyles = ((IKeyedCollection)Convert(embeddedSource).Metadata())[scope, false];
                builtinStyles.Merge(embeddedStyles, ScopeType.StyleSheet, scope);
            }
        }

        // Inline styles
        if (sourceNode.StyleAttribute() != null)
        {
            // Inline styles are read only when the element has a style attribute. They are merged
            // last and tagged as element scope.
            var inlineSource = StyleExtensions.GetStyleInfo(sourceNode).InlineStyleSource();
            if (inlineSource != null)
            {
                var inlineStyles = ((IKeyedCollection)Convert(inlineSource).Metadata())[scope, false];
                if (inlineStyles != null && inlineStyles.Count() > 0)
                {
                    builtinStyles.Merge(inlineStyles, ScopeType.Element, scope);
                }
            }
        }

        return builtinStyles;
    }

    #endregion

    /// <summary>
    /// Gets the render context.
    /// </summary>
    /// <returns>The <see cref="RenderContext5"/>.</returns>
    public RenderContext5 Context()
    {
        return context;
    }

    #region IDisposable Members

    /// <summary>
    /// Disposes this instance.
    /// </summary>
    public void Dispose()
    {
        // After this, resolution or collection on the instance will throw NullReferenceException
        // when it touches the cache.
        cache = null;
    }

    #endregion

    #region Logging

    /// <summary>
    /// Should all exceptions be thrown?
    /// </summary>
    internal static bool ThrowOnError;

    /// <summary>
    /// ThrowOnError is static, so the switch applies to every instance. When it is false the
    /// exception is silently dropped, and when it is true, throw exception resets the stack trace.
    /// </summary>
    internal static void RethrowIfEnabled(Exception exception)
    {
        if (ThrowOnError)
            throw exception;
    }

    #endregion
}

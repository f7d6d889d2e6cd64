/*
 * Resolves styles for DOM elements from parsed style sheets. Source text becomes a CssParent
 * through ConvertAll or ConvertItem. BuildNode then walks an element's style parent chain, builds
 * each ancestor's context first, and caches every result in the registry keyed by scope.
 * CollectScopeStyles gathers the rule set plus matching media blocks, and CollectRuleStyles layers
 * parent declarations, embedded sheets, sheet rules, script styles and inline styles. Page
 * directives are folded separately into page and margin box styles.
 */
using System.Collections.Generic;
using System;
using LanvoDex.General.Paper.Css.Model;
using LanvoDex.General.Paper.Dom;

internal class StyleResolver : IDisposable
{
	private readonly StyleSheetParser parser;

	private readonly ParserSettings settings;

	private RuleRegistry registry;

	/// <summary>
	/// Shared across all instances; while false, Rethrow drops the exception passed to it.
	/// </summary>
	internal static bool rethrowEnabled;

	internal static void Rethrow(Exception exception)
	{
		if (rethrowEnabled)
		{
			throw exception;
		}
	}

	public StyleResolver(IObjectSink sink)
	: this(ParserSettings.CreateDefault(), sink)
	{
	}

	public StyleResolver(ParserSettings settings, IObjectSink sink)
	{
		parser = new StyleSheetParser(sink);
		this.settings = settings;
		registry = new RuleRegistry();
	}

	/// <summary>
	/// Null or empty input yields an empty CssParent. Otherwise every item is appended in order to
	/// one combined operator, so all sources parse as a single sheet.
	/// </summary>
	public CssParent ConvertAll(IList<ChildWalker> items)
	{
		if (items == null || items.Count <= 0)
		{
			return new CssParent();
		}
		ContentOperator combined = new ContentOperator(string.Empty);
		foreach (ChildWalker item in items)
		{
			combined.Add(item);
		}
		return ConvertItem((ChildWalker)combined);
	}

	/// <summary>
	/// A null item gives an empty CssParent without calling the parser.
	/// </summary>
	public CssParent ConvertItem(ChildWalker item)
	{
		if (item != null)
		{
			return parser.Parse(item.GetChildren());
		}
		return new CssParent();
	}

	public StyleContext BuildRoot(DomElement element)
	{
		return BuildNode(null, element);
	}

	/// <summary>
	/// The scope combines element, resolver and sheet, so a repeated call returns the registered
	/// context without rebuilding it. The ancestor's context is built recursively first so that its
	/// inheritable values can seed this one.
	/// </summary>
	public StyleContext BuildNode(CssParent parent, DomElement element)
	{
		using (DisposableScope scope = new DisposableScope(element, this, parent))
		{
			if (registry.Contains(scope))
			{
				return registry.Get(scope);
			}
			// An explicit style parent takes precedence over the DOM parent. The DOM parent is
			// used only when it is an element node, so any other node type ends the chain.
			DomElement styleParent = null;
			if (element.StyleParent() != null)
			{
				styleParent = element.StyleParent();
			}
			else if (element.ParentNode() != null && element.ParentNode().GetNodeType() == NodeType.Element)
			{
				styleParent = element.ParentNode() as DomElement;
			}
			ItemRef styles = CollectScopeStyles(scope);
			StyleContext context;
			if (styleParent != null)
			{
				ChildStyle childStyle = parent != null ? parent.ChildStyle() : null;
				context = new StyleContext(styles, childStyle, BuildNode(parent, styleParent).Resolved().Inheritable());
			}
			else if (parent != null)
			{
				// With no style parent but a sheet, the context starts from the sheet's child
				// style alone.
				context = new StyleContext(styles, parent.ChildStyle());
			}
			else
			{
				context = new StyleContext(styles);
			}
			// Registering before returning lets later calls for the same scope hit the cache.
			context.Bind(scope);
			registry.Register(scope, context);
			return context;
		}
	}

	/// <summary>
	/// Every page directive contributes. Its declarations merge into one page style set, and each
	/// margin box entry merges into a per-box set created the first time that box appears. Two page
	/// rules naming the same box therefore share one ItemRef.
	/// </summary>
	public PageRule CollectPageStyles(CssParent parent)
	{
		ItemRef pageStyles = new ItemRef();
		DisposableScope scope = new DisposableScope(null, this, parent);
		Dictionary<MarginBox, ItemRef> marginStyles = new Dictionary<MarginBox, ItemRef>();
		foreach (DirectiveBase directive in parent.Directives())
		{
			if (directive.Kind() != DirectiveType.Page)
			{
				continue;
			}
			PageDirective page = directive as PageDirective;
			foreach (ItemType item in page.Declarations())
			{
				pageStyles.Merge((item.Element() as SelectorMatcher).Style(), scope);
			}
			if (page.Rules().Count == 0)
			{
				continue;
			}
			foreach (MarginBoxEntry entry in page.Rules())
			{
				if (!marginStyles.ContainsKey(entry.Box()))
				{
					marginStyles.Add(entry.Box(), new ItemRef());
				}
				ItemRef boxStyles = marginStyles[entry.Box()];
				foreach (ItemType item in entry.Owner())
				{
					boxStyles.Merge((item.Element() as SelectorMatcher).Style(), scope);
				}
			}
		}
		return new PageRule(pageStyles, marginStyles);
	}

	/// <summary>
	/// Without a cursor sheet, the rule is null and only parent, embedded, script and inline
	/// sources apply. Media directives merge after the base rules, and only when their media list
	/// matches the target's media.
	/// </summary>
	private ItemRef CollectScopeStyles(DisposableScope scope)
	{
		CssRule rule = null;
		if (scope.Cursor() != null)
		{
			rule = (CssRule)scope.Cursor().RuleSet();
		}
		ItemRef styles = CollectRuleStyles(rule, scope);
		if (scope.Cursor() == null)
		{
			return styles;
		}
		foreach (DirectiveBase directive in scope.Cursor().Directives())
		{
			if (directive.Kind() != DirectiveType.Media)
			{
				continue;
			}
			RuleNode mediaNode = directive as RuleNode;
			if (!mediaNode.MediaList().Matches(scope.Target().Media()))
			{
				continue;
			}
			ItemRef mediaStyles = CollectRuleStyles((CssRule)directive.Body(), scope);
			styles.Merge(mediaStyles, scope);
		}
		return styles;
	}

	/// <summary>
	/// The merge order sets the layering: parent declarations, embedded sheet, the true-flag rule
	/// pass, script styles, the false-flag rule pass, then the inline style.
	/// </summary>
	private ItemRef CollectRuleStyles(CssRule rule, DisposableScope scope)
	{
		ItemRef styles = new ItemRef();
		DomElement element = scope.Origin();
		if (element.ParentNode() != null && element.ParentNode().GetNodeType() == NodeType.Element)
		{
			// Reuses the parent's cached declarations when present; otherwise recomputes them,
			// which recurses up to the root element.
			DisposableScope parentScope = scope.WithOrigin(element.ParentNode() as DomElement);
			ItemRef inherited;
			if (registry.Contains(parentScope))
			{
				inherited = registry.Get(parentScope).Declarations();
			}
			else
			{
				inherited = CollectScopeStyles(parentScope);
			}
			if (inherited.Count() > 0)
			{
				styles.MergeWithScope(inherited, ScopeType.Parent, scope);
			}
			EmbeddedStyleSource source = EmbeddedStyleSource.Find(element);
			if (source != null)
			{
				ChildWalker content = source.Content();
				if (content != null)
				{
					ItemRef embedded = ((CssRule)ConvertItem(content).RuleSet()).Collect(scope, false);
					styles.MergeWithScope(embedded, ScopeType.Element, scope);
				}
			}
		}
		if (rule != null && ((IIndexedCollection)rule).Count() > 0)
		{
			ItemRef importantStyles = rule.Collect(scope, true);
			if (importantStyles != null)
			{
				styles.MergeWithScope(importantStyles, ScopeType.StyleSheet, scope);
			}
			ChildWalker script = BaseScriptAction.Create(element).CreateScriptAction();
			if (script != null)
			{
				ItemRef scriptStyles = ((CssRule)ConvertItem(script).RuleSet()).Collect(scope, false);
				if (scriptStyles != null)
				{
					styles.MergeWithScope(scriptStyles, ScopeType.StyleSheet, scope);
				}
			}
			ItemRef normalStyles = rule.Collect(scope, false);
			if (normalStyles != null)
			{
				styles.MergeWithScope(normalStyles, ScopeType.StyleSheet, scope);
			}
		}
		else
		{
			ChildWalker script = BaseScriptAction.Create(element).CreateScriptAction();
			if (script != null)
			{
				ItemRef scriptStyles = ((CssRule)ConvertItem(script).RuleSet()).Collect(scope, false);
				styles.MergeWithScope(scriptStyles, ScopeType.StyleSheet, scope);
			}
		}
		// Inline styles need both a style attribute and a named action; if either is missing, the
		// styles gathered so far are returned.
		if (element.StyleAttribute() == null)
		{
			return styles;
		}
		ChildWalker inline = BaseScriptAction.Create(element).CreateNamedAction();
		if (inline == null)
		{
			return styles;
		}
		ItemRef inlineStyles = ((CssRule)ConvertItem(inline).RuleSet()).Collect(scope, false);
		if (inlineStyles != null && inlineStyles.Count() > 0)
		{
			styles.MergeWithScope(inlineStyles, ScopeType.Element, scope);
		}
		return styles;
	}

	[System.Runtime.CompilerServices.SpecialName]
	public ParserSettings Context()
	{
		return settings;
	}

	/// <summary>
	/// Releases the cache reference that BuildNode and style collection read.
	/// </summary>
	public void Dispose()
	{
		registry = null;
	}
}

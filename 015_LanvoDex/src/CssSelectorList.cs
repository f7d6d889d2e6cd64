/// <summary>
/// Abstract base for selector-list nodes built from a CSS token, optionally with argument tokens.
/// Two static factories pick the concrete subclass from the token's text: CreateFromNode for tokens
/// without arguments and CreateWithChildren for tokens with an argument list. Both throw
/// CssUnexpectedTokenException for any text they do not list. The argument constructor copies each
/// argument's Value into childTexts once, and BuildText reads that copy to print the node name
/// followed by its arguments.
/// </summary>
internal abstract class CssSelectorList : ActionFilterBase
{
	/// <summary>
	/// Stays null when the single-token constructor is used; BuildText checks it to decide whether
	/// any argument text is printed.
	/// </summary>
	private System.Collections.Generic.IList<CssToken> children;
	private string[] childTexts;

	protected CssSelectorList(CssToken token) : base(token)
	    {}

	protected CssSelectorList(CssToken token, System.Collections.Generic.IList<CssToken> args) : this(token)
	   {
		children = args;
		// The texts are read once here, so ChildTexts and BuildText show the argument values as
		// they were at construction; a null args list throws on Count.
		childTexts = new string[children.Count];
		for(int i = 0; i < children.Count; ++i)
		   { childTexts[i] = args[i].Value; }
	   }

	[System.Runtime.CompilerServices.SpecialName]
	protected string[] ChildTexts() { return childTexts; }

	[System.Runtime.CompilerServices.SpecialName]
    internal override string BuildText()
    {
		System.Text.StringBuilder builder = new System.Text.StringBuilder();
		builder.Append(this.Name());
		// Arguments follow the name with no separator, are joined by single spaces and end with a
		// trailing space; for name "x" and arguments "a" and "b" the result is "xa b ", while no
		// arguments gives just "x".
		if(children != null && children.Count > 0)
		   {
			for(int i = 0; i < ChildTexts().Length; ++i)
			   {
				builder.Append(ChildTexts()[i]);
				if(i != ChildTexts().Length - 1)
				   { builder.Append(" "); }
			   }
			builder.Append(" ");
		   }
        return builder.ToString();
    }

    public static CssSelectorList CreateFromNode(CssToken token)
    {
        // ToLower uses the current culture, unlike the ordinal ignore-case comparisons in
        // CreateWithChildren; each listed text maps to exactly one subclass.
        switch(token.Value.ToLower())
		   {
            case "@charset":
                return new PseudoClassNode(token);
            case "@cr-attr":
                return new SelectorNode(token);
            case "@cr-counter-style":
                return new NumericRangeRule(token);
            case "@cr-counter-style-alt":
                return new TypeSelectorMatcher(token);
            case "@cr-page-ref":
                return new ElementMatcher(token);
            case "@font-face":
                return new ValueMatcher(token);
            case "@import":
                return new FontFaceRuleNode(token);
            case "@media":
                return new NamedActionComparer(token);
            case "@namespace":
                return new ViewportRuleNode(token);
            case "@page":
                return new NamespaceRuleNode(token);
            case "@stylistic":
                return new PageRuleNode(token);
            case "@swash":
                return new KeyframesRuleNode(token);
            case "@ornaments":
                return new ExclusionFilter(token);
            case "@annotation":
                return new ParentMatcher(token);
            case "@bottom-right":
                return new ImportantRuleNode(token);
            case "@cr-rendering-mode":
                return new RootElementMatcher(token);
            case "@styleset":
                return new DocumentRuleNode(token);
            case "@character-variant":
                return new NamedActionMatcher(token);
            case "@unnamed-rule-1":
                return new NamedActionSelector(token);
            case "@unnamed-rule-2":
                return new TextNode2(token);
            default:
                throw new CssUnexpectedTokenException(token);
		   }
    }

    public static CssSelectorList CreateWithChildren(CssToken token, System.Collections.Generic.IList<CssToken> args)
    {
		// Comparisons are ordinal and case-insensitive, so "RANGE" selects the same subclass as
		// "range"; the argument list is passed on unchanged.
		if(token.Value.Equals("decode", System.StringComparison.OrdinalIgnoreCase))
            return new LanguageMatcher(token, args);
        else if(token.Value.Equals("host", System.StringComparison.OrdinalIgnoreCase))
            return new NthTypeSelector(token, args);
        else if(token.Value.Equals("parse", System.StringComparison.OrdinalIgnoreCase))
            return new TagNameSelector(token, args);
        else if(token.Value.Equals("range", System.StringComparison.OrdinalIgnoreCase))
            return new ValueListNode(token, args);
        else if(token.Value.Equals("tokenize", System.StringComparison.OrdinalIgnoreCase))
            return new NthChildSelector(token, args);
        else if(token.Value.Equals("unnamed-function", System.StringComparison.OrdinalIgnoreCase))
            return new NthOfTypeSelector(token, args);
        else
            throw new CssUnexpectedTokenException(token);
    }
}

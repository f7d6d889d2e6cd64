/// <summary>
/// Color value that either wraps a ColorProvider or, through the token-only constructor, marks the
/// color as inherited and holds no provider, so Color() needs the provider constructor. Inherited
/// values render as "transparent", others as the original token value.
/// </summary>
internal class InheritableColor : CssValueNode
{
	private readonly ColorProvider colorProvider;
	private readonly bool isInherited;

	internal InheritableColor(CssToken token, ColorProvider provider) : base(token)
	   {
		isInherited = false;
		colorProvider = provider;
	}

	internal InheritableColor(CssToken token) : base(token)
	    {isInherited = true;}

	[System.Runtime.CompilerServices.SpecialName]
    public bool IsInherited()
    {
        return isInherited;
    }

	[System.Runtime.CompilerServices.SpecialName]
    public System.Drawing.Color Color()
    {
        return colorProvider.GetColor();
    }

    [System.Runtime.CompilerServices.SpecialName]
    internal ColorProvider ColorValue()
    {
        return colorProvider;
    }

    [System.Runtime.CompilerServices.SpecialName]
    protected override string RenderText()
    {
        return this.IsInherited() ? "transparent" : this.Node().Value();
    }
}

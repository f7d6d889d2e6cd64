internal partial class TypeSelectorMatcher : SelectorBase, sprỀ
{
    public TypeSelectorMatcher(TokenStream scope, TokenStream name)
        : base(scope, name)
    {
        // The name is resolved once here, so every Matches call compares against the same stored
        // value.
        expectedName = new NameResolver().ᜀ(name);
    }

    public override bool Matches(sprὺ element)
    {
        return element.ᜈ().ᜇ() == expectedName.ᜇ();
    }
}

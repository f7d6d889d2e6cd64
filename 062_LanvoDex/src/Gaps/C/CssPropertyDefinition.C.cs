// The elements a CSS property applies to, as InitializeProperties (CssPropertyDefinition.2.cs) sets
// it per property: the predicate GetValues() returns (every element until set).
internal abstract partial class CssPropertyDefinition
{
	internal IPredicate<DomElement> AppliesTo
	{
		get { return values; }
		set { values = value; }
	}
}

/// <summary>
/// Takes a TextureBrush2, a ColorContext and an untyped ArrayList of items in one call.
/// </summary>
internal interface IRuleApplier
{
	void Apply(TextureBrush2 brush, ColorContext context, System.Collections.ArrayList items);
}

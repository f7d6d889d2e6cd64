/// <summary>
/// Builds each color by keeping ᜁ's value and subtracting the other three components from 255.
/// </summary>
internal class InvertColorFilter : cm
{
public override rt ᜀ(rt color)
{
	// For example, a component of 200 becomes 55.
	return new rt(color.ᜁ(),  255 - color.ᜃ(),  255 - color.ᜆ(),  255 - color.ᜄ());
}

public override spr᭒ ᜃ()
{
	return new InvertColorFilter();
}
}

/// <summary>
/// Inverts a color by subtracting its ᜃ, ᜆ and ᜄ components from 255 while keeping ᜁ unchanged.
/// </summary>
internal class ColorInverter : sprᨅ
{
    public override sprṠ InvertColor(sprṠ color)
    {
        return new sprṠ(color.ᜁ(), 255 - color.ᜃ(), 255 - color.ᜆ(), 255 - color.ᜄ());
    }

    public override sprᩚ CreateInverter()
    {
        return new ColorInverter();
    }
}

#pragma warning disable 1591
using System.Drawing;

internal class ComputedStyleAccessor : StyleBase
{
    internal ComputedStyleAccessor(StyleContext attributes)
        : base(attributes)
    {
    }

    public Color GetColor()
    {
        // The color property is created from the context's declarations, and its raw value is then
        // resolved against the same context to a System.Drawing.Color.
        ColorValue5 declaration = Find<ColorProperty>(ColorProperty.Create(GetContext().GetDeclarations()))
            .Header();
        return new ColorResolver(declaration.GetValue(), GetContext()).Resolve();
    }

    public StyleResult GetDisplayValue()
    {
        return Find<StyleQuery>(StyleQuery.CreateInitial())
            .Header();
    }

    public StyleMetrics GetMetrics()
    {
        return Find<TextEmphasisStyleProperty>(TextEmphasisStyleProperty.CreateDefault())
            .Header();
    }
}

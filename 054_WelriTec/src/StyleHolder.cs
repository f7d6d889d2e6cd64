/// <summary>
/// Pairs one style with three untyped slots for its previous, current and saved value.
/// </summary>
internal class StyleHolder
{
    internal WelriTec.Interface.IStyle Style;
    internal object PreviousValue;
    internal object CurrentValue;
    internal object SavedValue;

    internal StyleHolder(WelriTec.Interface.IStyle style)
    {
        Style = style;
    }
}

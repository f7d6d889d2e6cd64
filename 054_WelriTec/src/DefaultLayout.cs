/// <summary>
/// Concrete LabelLayout that adds nothing, so a layout can be created with every value at zero.
/// </summary>
internal class DefaultLayout : LabelLayout
{
}

/*
 * Conditional format scopes: DataFields 0, Intersections 1, Selections 2.
 */
namespace MellaRio
{
    public enum ConditionalFormatScope
    {
        DataFields,
        Intersections,
        Selections
    }
}

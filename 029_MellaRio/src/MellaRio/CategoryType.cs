/*
 * Category axis kinds: Category 0, Time 1, Automatic 2.
 */
namespace MellaRio
{
    public enum CategoryType
    {
        Category,
        Time,
        Automatic
    }
}

/*
 * Year qualifiers numbered 0–5 implicitly; None, the first, is the default.
 */
namespace RenvoNex.Implementation.Common.Timezone
{
    internal enum YearType
    {
        None,
        Even,
        Odd,
        Nonpres,
        Nonuspres,
        Uspres
    }
}

/*
 * Internal access modes numbered 1 to 3 but declared out of that order; no member is 0, so
 * default(ExcelSaveAsAccessMode) has no name.
 */
namespace MellaRio
{
    internal enum ExcelSaveAsAccessMode
    {
        Exclusive = 3,
        NoChange = 1,
        Shared = 2
    }
}

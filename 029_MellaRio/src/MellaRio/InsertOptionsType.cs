/*
 * Formatting choices for inserted rows or columns, implicit values 0 to 2.
 */
namespace MellaRio
{
    public enum InsertOptionsType
    {
        FormatAsBefore,
        FormatAsAfter,
        FormatDefault
    }
}

/*
 * Outlook message string formats: ASCII at zero and Unicode at 1.
 */
namespace RenvoNex.Implementation.Parsing.Outlook.Mapi
{
    internal enum OutlookMessageFormat
    {
        ASCII,
        Unicode
    }
}

/*
 * Two format versions: Unicode at zero, hence the default, and ANSI at 1.
 */
namespace RenvoNex.Implementation.Parsing.Outlook.Pst.Ndb.Structures
{
    internal enum FileFormatVersion : int
    {
        Unicode,
        ANSI
    }
}

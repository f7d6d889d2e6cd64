/*
 * Two file formats: Pst at zero, hence the default, and Ost at 1.
 */
using RenvoNex.Implementation.Parsing.Outlook.Pst.Ltp.Structures;
using RenvoNex.Implementation.Parsing.Outlook.Pst.Ltp.Structures.Nbt;

namespace RenvoNex.Implementation.Parsing.Outlook.Pst
{
    #region enums
    internal enum FileFormat
    {
        Pst,
        Ost
    }
    #endregion
}

/*
 * Distinguishes array item kinds; Undefined is 0, the default value.
 */
namespace LanvoDex.General.Paper.Font.Type1.Internals.Parsing.Objects
{
    internal enum ArrayItemTypeEnum
    {
        Undefined,
        AutoFillInstruction,
        EncodingItem,
        PSProcedureItem
    }
}

/*
 * Array item kinds, where Undefined is zero and therefore the default value.
 */
namespace LanvoDex.General.Paper.Font.Type1.Internals.Parsing.Objects
{
    internal enum ArrayItemTypeEnum
    {
        Undefined,
        AutoFillInstruction,
        EncodingItem,
        PSProcedureItem,
    }
}

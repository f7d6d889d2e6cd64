// Written from its callers: the fields of the tAttr token of FormulaToken.Attr.cs (the AttrToken the
// built formula code names: FormulaUtil, Formula.Classes, ParenthesesToken, UnitConverter), which no file declares: the
// attribute byte, the unsigned word parameter and the jump table its InfillPTG reads (ReadByte, ReadUInt16, new ushort[]).
// The other rendering AttrToken.cs (out) uses the same three under the names aqwl, aqwm and aqwn.
internal partial class AttrToken
{
    private byte flags;

    private ushort m_wAttr;

    private ushort[] jumpOffsets;
}

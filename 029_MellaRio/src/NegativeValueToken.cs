/*
 * A unary token with code 9 and precedence 5 whose test is true only for values below zero, so
 * zero does not pass.
 */
using System.Text;
using MellaRio.Core.Converter.Spreadsheet.ExcelStyle;

internal class NegativeValueToken : UnaryToken
{
    public override byte GetTokenCode()
    {
        return 9;
    }

    public override void AppendOperator(StringBuilder rvaClass, ParseContext ws)
    {
        int refToken_loc = 18;
        rvaClass.Append(CellsColor.GetString("", refToken_loc));
    }

    public override int GetPrecedence()
    {
        return 5;
    }

    protected override bool Test(int absLoc)
    {
        return absLoc < 0;
    }
}

using System.Text;
using MellaRio.Core.Converter.Spreadsheet.ExcelStyle;

internal class NegativeValueToken : UnaryToken
{
    public override byte TokenCode()
    {
        return 9;
    }

    public override void AppendTo(StringBuilder rvaClass, ParseContext ws)
    {
        int refToken_loc = 18;
        rvaClass.Append(CellsColor.GetString("", refToken_loc));
    }

    public override int Priority()
    {
        return 5;
    }

    protected override bool Accepts(int absLoc)
    {
        return absLoc < 0;
    }
}

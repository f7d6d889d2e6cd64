// Written from its caller: the (string, IWorkbook) constructor (LordeTo.2) chains to a (string)
// form. As its area twin AreaErrPtg(string, IWorkbook), the text goes to the base reference token and the token code
// becomes the first #REF! error code.
using MellaRio.Core.Parser.Biff_Records.Formula;

internal partial class RefErrorPtg
{
    public RefErrorPtg(string value) : base(value)
    {
        this.TokenCode = FormulaToken.tRefErr1;
    }
}

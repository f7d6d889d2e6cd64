// Written from its implementers: the interface of the reference tokens that give a 3-D copy of themselves
// for a sheet index (AreaPtg.2 ConvertTo3dPtg, RelativeRefPtg CreateSimplePtg; the other renderings AreaPtg.cs ToArea3dPtg and
// CellReferencePtg.cs CreateRefPtg, both out), held by no folder. The built area token named it ArrayValuePtg at the same place
// in its class header as RelativeRefPtg and the twin AreaPtg.cs name IFormulaCopyable. Its one caller (the parser's
// "(ptg as IFormulaCopyable).ConvertTo3D(sheetReference)", FormulaParser.cs:1028 / FormulaParser.3.cs:1311) names the
// member; both implementers carry it under that name.
using MellaRio.Core.Parser.Biff_Records.Formula;

internal interface IFormulaCopyable
{
    // The 3-D copy of the token for a sheet index (the parser's call; AreaPtg.2 and RelativeRefPtg implement it).
    Ptg ConvertTo3D(int sheetIndex);
}

// Rest of XlsName (src/MellaRio/Core/Spreadsheet/XlsName.cs), written from its callers: the name collections
// (NameRangeCollection2.ConvertFullRowColumnNames, from XlsWorkbook's Version setter) bring the name's formula to the
// new version's sheet size. The whole-row/whole-column areas of the formula are moved to the other size by
// AreaPtg.ClampToSheet, the step FormulaRecord.ConvertTokens and Formula.SetTokenSizes take for each area token.
using MellaRio.Core.Parser.Biff_Records.Formula;

namespace MellaRio.Core.Spreadsheet
{
    public partial class XlsName
    {
        internal void ConvertFullRowColumnName(ExcelVersion version)
        {
            Ptg[] formula = record.Formula;
            if (formula == null)
            {
                return;
            }
            bool toExcel97 = version == ExcelVersion.Version97to2003;
            for (int i = 0; i < formula.Length; i++)
            {
                AreaPtg area = formula[i] as AreaPtg;
                if (area != null)
                {
                    formula[i] = area.ClampToSheet(toExcel97);
                }
            }
            record.Formula = formula;
        }
    }
}

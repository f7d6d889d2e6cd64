// Written from its callers (TextBoxShapeWriter.WriteTextField, which wants a text box's linked cell shown
// calculated; SpreadsheetFunctions, which reads and writes the cells of the sheets registered with it as IFormulaEngine):
// the sheet's formula engine, set up as CalcWorkbook (out) sets up its sheets', and the cell access the engine uses.
using MellaRio.Calculation;

namespace MellaRio.Core.Spreadsheet
{
    public partial class XlsWorksheet
    {
        #region Formula engine

        // One engine for all the workbook's worksheets, so that a formula may refer to another sheet: it starts from
        // the first sheet and every sheet is registered with it under its name (HasSheetCalculation is then true and
        // XlsRange.NumberText shows the results the engine calculates).
        internal void InitializeFormulaEngine()
        {
            IWorksheets sheets = ParentWorkbook.Worksheets;
            if (sheets.Count == 0)
                return;
            FormulaEngine.ResetEngineIds();
            FormulaEngine engine = new FormulaEngine(sheets[0]);
            int engineId = FormulaEngine.CreateEngineId();
            for (int i = 0; i < sheets.Count; i++)
            {
                engine.Calculator.RegisterEngine(sheets[i].Name, sheets[i], engineId);
                sheets[i].FormulaEngine = engine;
            }
        }

        // A cell as the engine reads it: the formula (with its '=') of a formula cell, else the value.
        public object GetCaculateValue(int row, int column)
        {
            IXLSRange range = this[row, column];
            if (range.HasFormula)
                return range.Formula;
            return range.Value;
        }

        // What the engine calculated for a cell: a formula cell keeps its formula and takes the result as its
        // cached value (number, boolean, error or text); any other cell takes it as its value.
        public void SetCaculateValue(object value, int row, int column)
        {
            if (value == null)
                return;
            string text = value.ToString();
            IXLSRange range = this[row, column];
            if (!range.HasFormula)
            {
                range.Value = text;
                return;
            }
            double number;
            bool flag;
            if (double.TryParse(text, out number))
                SetFormulaNumberValue(row, column, number);
            else if (bool.TryParse(text, out flag))
                SetFormulaBoolValue(row, column, flag);
            else if (FormulaUtil.ErrorNameToCode.ContainsKey(text))
                SetFormulaErrorValue(row, column, text);
            else
                SetFormulaStringValue(row, column, text);
        }

        #endregion
    }
}

// Written from its callers (IWorksheet.FormulaEngine, XlsRange.EnvalutedValue, MultiSheetRange, FormulaSheet,
// XlsWorksheet.InitializeFormulaEngine, the SpreadsheetFunctions halves; CalcWorkbook.cs, out, makes one the same way):
// a sheet's formula engine. The calculation itself is the built calc engine SpreadsheetFunctions, which the engine
// holds as its Calculator (the other renderings name it Context, cew, cdc); the engine's statics are its statics.
namespace MellaRio.Calculation
{
    public class FormulaEngine
    {
        private SpreadsheetFunctions calculator;

        // The engine starts from the sheet it is made for; other sheets join it through Calculator.RegisterEngine.
        public FormulaEngine(IFormulaEngine sheet)
        {
            calculator = new SpreadsheetFunctions(sheet);
        }

        internal SpreadsheetFunctions Calculator
        {
            get { return calculator; }
        }

        // The character that starts a formula ('=').
        public static char FormulaCharacter
        {
            get { return SpreadsheetFunctions.GetEqualsSign(); }
        }

        // The separator of a function's arguments as formulas are parsed (',').
        public static char ParseArgumentSeparator
        {
            get { return SpreadsheetFunctions.ArgumentSeparator(); }
        }

        // Forgets the engine ids and the sheet tables of all engines (before a workbook's sheets are registered anew).
        public static void ResetEngineIds()
        {
            SpreadsheetFunctions.ClearAll();
        }

        // A new id under which a workbook's sheets are registered with one engine.
        public static int CreateEngineId()
        {
            return SpreadsheetFunctions.NextId();
        }
    }
}

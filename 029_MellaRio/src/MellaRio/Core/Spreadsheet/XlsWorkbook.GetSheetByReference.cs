// Written from its callers (XlsWorkbook.GetParentDirectory: GetSheetByReference(int), UpdateFormula(IXLSRange, IXLSRange)) for
// The sheet an EXTERNSHEET reference names in this workbook, and the formulas of every sheet pointed from a
// moved area at its new place (each sheet's UpdateFormula, given the sheet's own reference index).
using System;
using System.Drawing;

namespace MellaRio.Core.Spreadsheet
{
    public partial class XlsWorkbook
    {
        // The worksheet of the reference (the first sheet of its tab range); null when the reference is to another
        // book, or names no worksheet of this one (deleted sheet 0xFFFF, the book itself 0xFFFE, a chart sheet).
        // A reference to another book throws when throwException, as CheckForInternalReference does.
        protected internal IWorksheet GetSheetByReference(int reference, bool throwException)
        {
            if (!IsLocalReference(reference))
            {
                if (throwException)
                    CheckForInternalReference(reference);
                return null;
            }
            int tab = ExternSheet.EntryArray()[reference].FirstTab();
            if (tab >= Objects.Count)
                return null;
            return Objects[tab] as IWorksheet;
        }

        // Every sheet's formulas that refer to sourceRect on the sheet of reference iSourceIndex are pointed at
        // destRect on the sheet of reference iDestIndex.
        internal void UpdateFormula(int iSourceIndex, Rectangle sourceRect, int iDestIndex, Rectangle destRect)
        {
            for (int i = 0; i < Objects.Count; i++)
            {
                XlsWorksheetBase sheet = Objects[i] as XlsWorksheetBase;
                if (sheet == null)
                    continue;
                int iCurIndex = AddSheetReference(Objects[i]);
                sheet.UpdateFormula(iCurIndex, iSourceIndex, sourceRect, iDestIndex, destRect);
            }
        }
    }
}

// Written from its callers (SpreadsheetFunctions.SymbolTable and GetCellNames): the two tables of a sheet
// group's calculation that the calc engine keeps per group when its sheets are registered (else it keeps its own).
using System.Collections;

internal partial class CalculationContext
{
    // The formula cells by their key (sheet prefix and cell name), as SymbolTable hands them out.
    internal Hashtable cellCache;
    // The named cells, as GetCellNames hands them out.
    internal Hashtable namedCells;
}

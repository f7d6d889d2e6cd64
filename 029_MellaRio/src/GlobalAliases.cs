// Names that files in the global namespace use without importing the namespace the class stands in
// (one class each; the alias points those files at it).
global using CompoundDocument2 = MellaRio.Core.Spreadsheet.CompoundDocument2;
global using FormulaCellPacket = MellaRio.Core.Spreadsheet.Collections.FormulaCellPacket;
global using IEncryptor = MellaRio.Core.Spreadsheet.IEncryptor;
global using UnderlineStyle = MellaRio.Core.Spreadsheet.UnderlineStyle;
// The sheet's pivot tables: PivotTableCollection under the name IWorksheet and the writers use (its Clone makes one).
global using PivotTablesCollection = MellaRio.Core.Spreadsheet.PivotTables.PivotTableCollection;
// The row cursor of the sheet's layout, in namespace MellaRio, under the name the global-namespace sheet files use.
global using LayoutCursor = MellaRio.LayoutCursor;

// Rest of Workbook2 (src/Workbook2.cs): the names the cell, row, range and formula callers give to its members.
using System;

internal partial class Workbook2
{
    // The check the cell and row edits make first (Workbook3.CheckProtection, whose twin here is CheckEncryption: a
    // locked document is not changed).
    internal void aday()
    {
        CheckEncryption();
    }

    internal void CheckEditable()
    {
        CheckEncryption();
    }

    // The recalculation state (calculated), its queue of cells to recalculate (writeQueue: yqd enqueues a cell, yqe
    // marks a volatile one) and the range registry of the formula cells (entryRegistry: vgp registers or finds, vgq
    // drops), under the names the cell, row and evaluator code gives them.
    internal bool adaa
    {
        get { return calculated; }
    }

    internal WriteQueue adab
    {
        get { return writeQueue; }
    }

    internal EntryRegistry adac
    {
        get { return entryRegistry; }
    }

    // A new colour over this workbook (GetCellsColor()), as the style readers and the cell style take it.
    internal MellaRio.Core.Converter.Spreadsheet.ExcelStyle.CellsColor adbf()
    {
        return GetCellsColor();
    }

    // The workbook options (Document(); GetOptions().GetDate1904() is the 1904 date system the criteria functions read).
    internal WorkbookOptions2 GetOptions()
    {
        return options;
    }

    // The sheet list (Sheets()), which the exporters walk with foreach.
    internal WorkbookContext GetSheets()
    {
        return sheets;
    }

    // The workbook options under the name the BIFF sheet reader gives them for the calculation records (REFMODE,
    // SAVERECALC).
    internal WorkbookOptions2 GetCalculationSettings()
    {
        return options;
    }

    // The theme colour scheme and font scheme (colorScheme) under the names the theme readers and writers give it.
    internal ColorScheme2 adai
    {
        get { return colorScheme; }
    }

    internal ColorScheme2 Locale
    {
        get { return colorScheme; }
    }

    // Workbook3.Localize (its first member, before acyd BookModel): the name map lookup (MapName), which the text
    // layout gives the font names.
    internal string acyc(string name)
    {
        return MapName(name);
    }

    // The recalculation queue and the formula range registry under the names the other formula evaluator
    // (FormulaEvaluator7) gives them: Engine.SetActiveCell marks a volatile cell as adab.yqe does, and
    // Dependencies.AddDependency registers a range as adac.vgp does.
    internal WriteQueue Engine
    {
        get { return writeQueue; }
    }

    internal EntryRegistry Dependencies
    {
        get { return entryRegistry; }
    }

    // The file format of the load (LoadStage), which the package part reader sets to Xlsm when it meets macros.
    internal Session Format
    {
        get { return LoadStage; }
        set { LoadStage = value; }
    }

    // Workbook3.Tags(), whose twin here is NameIndex() (the last members of both renderings): the extra package parts
    // by name, which the resource reader fills and SpreadsheetWriter.WriteCustomParts writes back.
    internal System.Collections.Hashtable Tags()
    {
        return NameIndex();
    }

    // Workbook3.FileFormat() (its FileFormatKind Legacy/Extended is this class's ChangeState Legacy/Pending, as
    // ResolveFormat/ConvertFormat are ResolveState/ChangeEncoding here): the token format of the workbook's formulas,
    // which the cross-workbook range copy compares.
    internal ChangeState aczj()
    {
        return PendingState;
    }
}

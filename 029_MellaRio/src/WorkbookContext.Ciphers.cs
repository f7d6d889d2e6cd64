// Rest of WorkbookContext (src/WorkbookContext.cs), from its callers: the two ciphers of an encrypted .xls (the one read
// from FILEPASS, kept to write the file back with the same keys, and the one made from a new password on save) and the
// font list entries the shared-string table adds for its rich-text runs; the workbook's formula engine; the count of
// protected sheets; the settings under their twin name; the one-sheet look-up of the reference parser.
internal partial class WorkbookContext
{
    // The RC4 cipher the .xls readers build from FILEPASS (RecordParser4.ParseRecord, SheetRecordReader3: rfo(cipher)); the
    // writers encrypt with it again (SpreadsheetWriter2) and put its keys in FILEPASS (SheetSerializer). A new password
    // (WorkbookOptions2.ActiveSheetName) drops it.
    private RecordCipher recordCipher;

    // The cipher SheetSerializer makes from the password on save (rfo(cipher)); SpreadsheetWriter2 encrypts the streams
    // with it and clears it afterwards.
    private PasswordCipher passwordCipher;

    internal RecordCipher rgp()
    {
        return recordCipher;
    }

    internal void rfo(RecordCipher cipher)
    {
        recordCipher = cipher;
    }

    internal PasswordCipher rgq()
    {
        return passwordCipher;
    }

    internal void rfo(PasswordCipher cipher)
    {
        passwordCipher = cipher;
    }

    // Appends a font to the font list with the next BIFF font index (index 4 is never used: the readers give the fifth
    // font index 5) and returns that index.
    internal int AddFont(FontInfo2 font)
    {
        int count = rht().Count;
        font.Index(count <= 3 ? count : count + 1);
        rht().Add(font);
        return font.Index();
    }

    // Gives a rich-text run's font the index of an equal font in the list, adding it when none matches.
    internal int RegisterFont(FontInfo2 font)
    {
        foreach (FontInfo2 entry in rht())
        {
            if (entry.IsLayoutEqual(font))
            {
                font.Index(entry.Index());
                return entry.Index();
            }
        }
        return AddFont(font);
    }

    // The workbook's formula engine (StorageProxy2 over Workbook2), made on first use; the sheet copier turns its change
    // flag on before it copies formula cells (RecordCopier).
    private StorageProxy2 calculationEngine;

    internal StorageProxy2 rho()
    {
        if (calculationEngine == null)
            calculationEngine = new StorageProxy2(workbook);
        return calculationEngine;
    }

    // How many sheets are protected (Worksheet2.IsProtected()); the save to a package encrypts a workbook with protected
    // sheets even when no password was given (Workbook2.SaveWithOptions).
    internal int GetProtectedCount()
    {
        int count = 0;
        foreach (Worksheet2 sheet in sheets)
        {
            if (sheet.IsProtected())
                count++;
        }
        return count;
    }

    // The workbook settings (GetSettings()) under the name its twin Workbook2 gives them (Workbook2.GetOptions()), as the
    // shape list passes them to a chart sheet (ShapeCollection).
    internal WorkbookOptions2 GetOptions()
    {
        return GetSettings();
    }

    // The sheets of this workbook by upper-case name as the formula reference parser looks a one-sheet reference up
    // (FormulaHelper.ParseReference): the sheet's position and its reference-table entry in this book, found or added as
    // that parser does for a sheet range; null for a name no sheet has. Worked out on each look-up, so renamed or moved
    // sheets are never seen under an old name.
    internal SheetIndexLookup GetSheetIndexMap()
    {
        return new SheetIndexLookup(this);
    }

    internal sealed class SheetIndexLookup
    {
        private readonly WorkbookContext context;

        internal SheetIndexLookup(WorkbookContext context)
        {
            this.context = context;
        }

        internal object this[string upperName]
        {
            get
            {
                for (int i = 0; i < context.Count; i++)
                {
                    if (context.GetSheet(i).GetName().ToUpper() != upperName)
                        continue;
                    int bookIndex = context.GetSelfBookIndex();
                    int refIndex = context.GetReferenceTable().LookupReference(bookIndex, i, i);
                    if (refIndex == -1)
                        refIndex = context.GetReferenceTable().RegisterReference((ushort)bookIndex, (ushort)i, (ushort)i);
                    return new int[] { i, refIndex };
                }
                return null;
            }
        }
    }
}

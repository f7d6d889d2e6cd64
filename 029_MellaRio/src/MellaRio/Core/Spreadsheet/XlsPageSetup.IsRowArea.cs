// Written from its callers: the converter (ZalviTraer.GetPrintTitleRows) reads a sheet's print
// title rows as text ("$1:$3"). They are the row part of the sheet's own built-in name Print_Titles (MS-XLS 2.5.114,
// built-in name 7 of NameRecord.PredefinedNames), whose formula names the title columns first when both are set
// ("Sheet1!$A:$B,Sheet1!$1:$3"), split as SheetDataReader splits it; null when the sheet has no title rows.
namespace MellaRio.Core.Spreadsheet
{
    public partial class XlsPageSetup
    {
        public string PrintTitleRows
        {
            get
            {
                XlsWorksheetBase sheet = FindParent(Parent, typeof(XlsWorksheetBase), true) as XlsWorksheetBase;
                if (sheet == null || sheet.ParentWorkbook == null)
                    return null;
                INameRanges names = sheet.ParentWorkbook.Names;
                for (int i = 0; i < names.Count; i++)
                {
                    INamedRange name = names[i];
                    if (!name.IsLocal || !ReferenceEquals(name.Worksheet, sheet) || name.Name != global::NameRecord.PredefinedNames[7])
                        continue;
                    foreach (string part in name.Value.TrimStart('=').Split(','))
                    {
                        string area = part.Substring(part.IndexOf('!') + 1);
                        if (IsRowArea(area))
                            return area;
                    }
                    return null;
                }
                return null;
            }
        }

        // Rows only: "$1:$3" (no column letters).
        private static bool IsRowArea(string area)
        {
            if (area.Length == 0)
                return false;
            foreach (char ch in area)
            {
                if (char.IsLetter(ch))
                    return false;
            }
            return true;
        }
    }
}

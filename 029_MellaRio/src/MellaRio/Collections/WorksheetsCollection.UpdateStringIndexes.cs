// Written from its callers (XlsWorkbook.IsRightToLeft, XlsWorkbook.UpdateStringIndexes): the workbook's
// sheets shown right to left (setting it sets every sheet; it reads true when there are sheets and all of them
// are), and the shared-string renumbering handed to every sheet.
using System.Collections.Generic;

namespace MellaRio.Collections
{
    public partial class WorksheetsCollection
    {
        internal bool IsRightToLeft
        {
            get
            {
                if (sheets.Count == 0)
                    return false;
                foreach (Worksheet sheet in sheets)
                {
                    if (!sheet.IsRightToLeft)
                        return false;
                }
                return true;
            }
            set
            {
                foreach (Worksheet sheet in sheets)
                    sheet.IsRightToLeft = value;
            }
        }

        internal void UpdateStringIndexes(List<int> newIndexes)
        {
            foreach (Worksheet sheet in sheets)
                sheet.UpdateStringIndexes(newIndexes);
        }
    }
}

// Written from its caller (XlsWorkbook.IsRightToLeft) for MR104: the workbook's sheets shown right to left; setting
// it sets every sheet, and it reads true when there are sheets and all of them are.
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
    }
}

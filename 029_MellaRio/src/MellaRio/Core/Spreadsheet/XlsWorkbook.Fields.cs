// Written from its callers: the workbook fields behind properties of XlsWorkbook.ResetPivotCaches that nothing else
// declares (CurrentObjectId, CurrentShapeId, CurrentHeaderId, HasDuplicatedNames, DefaultPivotStyleName, DxfCollection).
using System.Collections.Generic;

namespace MellaRio.Core.Spreadsheet
{
    public partial class XlsWorkbook
    {
        // The last object id / shape id / header id given out (the drawing and OBJ records number their objects from these).
        private int baom;
        private int baon;
        private int baoo;

        // Set when the external names read hold a name twice (ExternNameCollection).
        private bool bapb;

        // The pivot style the .xlsx styles part names as default (WorksheetXmlReader.ReadDefinedNames reads it, WorksheetXmlWriter5.SerializeRichString writes it).
        private string bara;

        // The differential formats of the .xlsx styles part (dxfs).
        private List<CellStyle6> barb;
    }
}

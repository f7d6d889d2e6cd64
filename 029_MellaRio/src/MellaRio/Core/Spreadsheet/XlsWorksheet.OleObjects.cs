// Written from its callers (WorksheetXmlReader.ReadSparklines, which adds the OLE objects it reads to the sheet's
// collection): the sheet's OLE objects, made when first asked for (OleObjects and HasOleObjects read the same field).
namespace MellaRio.Core.Spreadsheet
{
    public partial class XlsWorksheet
    {
        internal OleObjectCollection TypedOleObjects
        {
            get
            {
                if (m_oleObjects == null)
                    m_oleObjects = new OleObjectCollection(AppImplementation, this);
                return (OleObjectCollection)m_oleObjects;
            }
        }
    }
}

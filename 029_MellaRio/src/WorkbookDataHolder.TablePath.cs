// Written from its callers (WorksheetPartWriter.WriteListObject relates the sheet part to the part this returns):
// a sheet table written by TableXmlWriter to the next table part not in the archive yet (xl/tables/tableN.xml, as
// GetNextPivotTablePath names pivot table parts), registered under the table content type; returns the part name.
using MellaRio.Core;

internal partial class WorkbookDataHolder
{
	private const string TablePath = "xl/tables/table{0}.xml";
	private int m_tableCount;

	public string GetTablePath(IListObject table)
	{
		string path;
		do
		{
			m_tableCount++;
			path = string.Format(TablePath, m_tableCount);
		}
		while (m_archive.IndexOfEntry(path) != -1);
		WritePart(path, writer => new TableXmlWriter().WriteTable(writer, table));
		m_contentTypeOverrides["/" + path] = CellTokenMapper.TableContentType;
		return path;
	}
}

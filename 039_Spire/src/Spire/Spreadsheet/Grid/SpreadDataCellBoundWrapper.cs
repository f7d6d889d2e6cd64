/*
 * Extends the cell value wrapper by also storing a record object, which only internal code can
 * set.
 */
namespace Spire.Spreadsheet.Grid
{
	internal class SpreadDataCellBoundWrapper : SpreadCellBoundWrapper
	{
		private object m_record;

		public object Record
		{
			get
			{
				return m_record;
			}
			internal set
			{
				m_record = value;
			}
		}
	}
}

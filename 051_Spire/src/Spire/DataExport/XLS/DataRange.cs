// Cell range of the export library (no folder holds it), written from its callers
// (CellRangeCollection.FillDataRange sets its corners).
namespace Spire.DataExport.XLS
{
	internal class DataRange
	{
		public byte ColX;

		public byte RowX;

		public byte ColY;

		public byte RowY;
	}
}

/*
 * Gives a group container's shape record by reading its first child as a ShapeContainerRecord.
 */
using WelriTec.Documents.Converters.BinaryDoc.evnelin;

internal class EscherShapeGroupRecord: EscherRecord2
{
	internal EscherShapeGroupRecord(): base(EscherRecordType.ShapeGroupContainer) {}

	internal EscherChildRecord Group
	{
		get
		{
			return ((ShapeContainerRecord) GetChildRecords()[0]).ShapeRecord;
		}
	}
}

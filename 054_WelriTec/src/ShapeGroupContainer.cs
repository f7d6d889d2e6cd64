/*
 * Wraps a shape-group container record and exposes its first child as a shape record when that
 * child is a ShapeRecordBuilder.
 */
using Spire.CompoundFile.Doc;

using WelriTec;
using WelriTec.Core.Escher;
using WelriTec.Documents;

internal class ShapeGroupContainer : EscherContainerBase
{
	[System.Runtime.CompilerServices.SpecialName]
	internal ShapeRecord GetFirstShape()
	{
		// Only the first child is examined. When it is not a ShapeRecordBuilder the result is
		// null.
		object record = base.GetChildren()[0];
		ShapeRecordBuilder shapeRecordBuilder;
		if ((shapeRecordBuilder = (record as ShapeRecordBuilder)) != null)
		{
			return shapeRecordBuilder.GetShapeRecord();
		}
		return null;
	}

	internal ShapeGroupContainer(Document A_0) : base(MSOFBT.msofbtSpgrContainer, A_0)
	{
	}
}

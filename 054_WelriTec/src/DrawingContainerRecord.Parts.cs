// The names DocumentDrawing gives the drawing container's parts (055 DrawingContainerRecord, the .doc dgContainer): its document part, its shape group container and its drawing (dg) record.
using WelriTec.Core.DataStreamParser.Escher;

internal partial class DrawingContainerRecord
{
	internal ShapeDocType puz()
	{
		return DocType;
	}

	internal void puz(ShapeDocType value)
	{
		DocType = value;
	}

	internal ShapeGroupContainer puy()
	{
		return FindChildRecord(typeof(ShapeGroupContainer)) as ShapeGroupContainer;
	}

	internal DrawingGroupRecord pux()
	{
		return FindChildRecord(typeof(DrawingGroupRecord)) as DrawingGroupRecord;
	}
}

/// <summary>
/// Drawing object of kind Code whose base receives the shape collection twice.
/// </summary>
internal class CodedRecord : DrawingObject
{
	internal CodedRecord(ShapeCollection shapes)
		: base(shapes, ShapeKind.Code, shapes)
	{
	}
}

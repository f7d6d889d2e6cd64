// Written from its callers: ShapeLayout.2 (the VML shape transform) records along which axis the spare
// room of a shape with a limo point (LimoX/LimoY) is added to the points past the limo line. Its twins name the same three
// states AlignMode (ShapeTransformer.2) and ResultKind (ImageFillMapper); the built enums of those names are other things.
// Nothing fixes the values: fresh distinct ones.

internal enum PositionMode
{
	None,
	Horizontal,
	Vertical
}

// Written from its callers (ShapeGeometry.5 GetTextRectangle/GetInterpolatedRectangle, which read the shape's text-box
// rectangles and first adjust handle as properties): the adjust handles, key 341, are the EdgeFlags
// records the VML importer (ShapeImporter.ShapeAttributes) stores; the text-box rectangles, key 343, the StoreGroup records.
internal partial class ShapeObject
{
	// pAdjustHandles, key 341 ([MS-ODRAW] 0x0155): the shape's adjust handles (GroupChildren reads the key).
	internal EdgeFlags[] Handles
	{
		get { return GroupChildren(); }
	}

	// pInscribe, key 343 ([MS-ODRAW] 0x0157): the text-box rectangles, one spanning the coordinate space when none is set
	// (WrapPolygons reads the key; its rendering ShapePathBuilder2 reads it where ShapePathBuilder reads TextBoxRects).
	internal StoreGroup[] TextBoxRects
	{
		get { return WrapPolygons(); }
	}
}

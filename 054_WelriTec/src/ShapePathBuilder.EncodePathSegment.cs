// Written from its callers (RtfExporter.Shapes WriteGuideArray; the out twins DocumentTextExporter2.9 WriteShapeFlags and
// ShapePathBuilder.2 EncodePathSegment): the MS-ODRAW MSOPATHINFO value of one path segment (pSegmentInfo,
// property 326). Every rendering of ShapePathBuilder is out; this holds only the member the built RTF writer calls.
internal partial class ShapePathBuilder
{
	internal static int EncodePathSegment(PathSegment pathElem)
	{
		int num;
		if ((int)pathElem.PathType >= 160)
		{
			num = pathElem.Count;
			num |= (int)pathElem.PathType << 8;
		}
		else
		{
			num = pathElem.Count;
			num |= (int)pathElem.PathType << 13;
		}
		return num;
	}
}

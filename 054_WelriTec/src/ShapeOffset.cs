// Written from its callers: the VML shape importer's adjust-handle record (ShapeImporter.ShapeAttributes
// ReadShapeGeometry, key 341) is EdgeFlags, as the importer's rendering ShapeAttributeMapper.4 builds it; its position
// pair holds two handle positions (kind + offset), the values ShapeImporter.TypedValues.ParseTypedValue makes: DimensionValue, which
// EdgeFlags names CellOptions (ShapeAttributeMapper.4 builds them as CellOptions(HandleType, offset); ShapeImporter2 as
// DimensionValue(HandlePositionType, offset)).
global using CellOptions = DimensionValue;

/// <summary>
/// The position of an adjust handle: the x and the y value of the VML "position" attribute (ShapeImporter.ShapeAttributes.ParseCoordinatePair).
/// </summary>
internal class ShapeOffset
{
	private readonly DimensionValue first;

	private readonly DimensionValue second;

	internal ShapeOffset(DimensionValue first, DimensionValue second)
	{
		this.first = first;
		this.second = second;
	}

	internal DimensionValue GetFirst()
	{
		return first;
	}

	internal DimensionValue GetSecond()
	{
		return second;
	}
}

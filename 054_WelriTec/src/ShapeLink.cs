/// <summary>
/// Mutable holder that pairs a TransformMatrix owner, set at construction, with a point polygon
/// assigned later.
/// </summary>
internal class ShapeLink
{
	private TransformMatrix owner;

	private PointPolygon items;

	internal ShapeLink(TransformMatrix A_0)
	{
		owner = A_0;
	}

	internal TransformMatrix Owner
	{
		get
		{
			return owner;
		}
		set
		{
			owner = value;
		}
	}

	internal PointPolygon Items
	{
		get
		{
			return items;
		}
		set
		{
			items = value;
		}
	}
}

using System.Security;

internal class ShapeWrap
{
	internal ShapeWrap(TransformMatrix shape)
	{
		this.shape = shape;
	}

	internal TransformMatrix Shape
	{
		get
		{
			return this.shape;
		}
		set
		{
			this.shape = value;
		}
	}

	internal PageContent Points
	{
		get
		{
			return this.points;
		}
		set
		{
			this.points = value;
		}
	}

	private TransformMatrix shape;

	private PageContent points;
}

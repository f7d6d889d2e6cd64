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

#if WELRITEC_SHAPEWRAP_POINTS_UNUSED // named by nothing built; PageContent is declared nowhere and settled by no twin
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
#endif

	private TransformMatrix shape;

#if WELRITEC_SHAPEWRAP_POINTS_UNUSED
	private PageContent points;
#endif
}

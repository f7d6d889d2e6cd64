/// <summary>
/// Pairs a TransformMatrix, given at construction and changeable later, with a PolygonPath that
/// stays null until assigned.
/// </summary>
internal class ShapeBinding
{
	internal ShapeBinding(TransformMatrix A_0)
	{
		this.owner = A_0;
	}

	internal TransformMatrix Owner
	{
		get
		{
			return this.owner;
		}
		set
		{
			this.owner = value;
		}
	}

	internal PolygonPath Points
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
    
	private TransformMatrix owner;

    private PolygonPath points;
}

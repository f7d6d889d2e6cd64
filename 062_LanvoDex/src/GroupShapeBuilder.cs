/// <summary>
/// Holds group shape data through a getter and setter, and creates each group as a transform group
/// with a fresh transform matrix.
/// </summary>
internal class GroupShapeBuilder : ShapeBuilderBase
{
	private GroupShapeData data;

	public GroupShapeData Data()
	{
		return this.data;
	}

	public void SetData(GroupShapeData A_0)
	{
		this.data = A_0;
	}

	protected override ContentGroup CreateGroup()
	{
		TransformGroup transformGroup = new TransformGroup();
		transformGroup.SetTransform(new TransformMatrix());
		return transformGroup;
	}
}

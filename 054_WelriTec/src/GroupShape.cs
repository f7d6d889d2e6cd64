using WelriTec;
using WelriTec.Documents;

/// <summary>
/// Represents a shape.
/// </summary>
internal class GroupShape : ShapeItem {
	#region construction
	//
	// Initializes a new instance of the GroupShape class.
	//
	// Parameters:
	//   doc:
	//     New instance owner document.
	public GroupShape(WelriTec.Document doc)
		: base(doc)
	{
		SetShapeType(WelriTec.Fields.Shape.ShapeType.Group);
	}
	#endregion

	#region properties
	//
	// Gets the type of this instance.
	public override DocumentObjectType GetObjectType()
	{
		return DocumentObjectType.ShapeGroup;
	}

	internal EditAs EditBehavior
	{
		get { return (EditAs)GetProperty(1280); }
		set { SetProperty(1280, value); }
	}
	#endregion


	#region LayoutInfo
	protected override void CreateLayoutInfo()
	{
	}
	#endregion
}

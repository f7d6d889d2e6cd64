/*
 * Defines a ShapeGroup2 that sets its shape type to Group at construction, reports itself as a
 * ShapeGroup document object, builds no layout info, and stores its EditAs value under 1280.
 */
using WelriTec;
using WelriTec.Documents;

/// <summary>
/// Class that represents a shape group object.
/// </summary>
internal class ShapeGroup3 : ShapeGroup2
{
	#region constructors
	public ShapeGroup3(Document doc)
		: base(doc)
	{
		this.eph(WelriTec.Fields.Shape.ShapeType.Group);
	}
	#endregion

	#region Properties
	public override DocumentObjectType DocumentObjectType
	{
		get { return DocumentObjectType.ShapeGroup; }
	}
	#endregion

	#region methods
	/// <summary>
	/// Left empty, so this group creates no layout info of its own.
	/// </summary>
	protected override void CreateLayoutInfo()
	{
	}

	internal EditAs GetEditAs()
	{
		// Reads back the value that SetEditAs stores under the same number and casts it to EditAs.
		return (EditAs)this.__n4fc82b26aecb47d2868c4efb(1280);
	}

	internal void SetEditAs(EditAs value)
	{
		this.eph(1280, value);
	}
	#endregion
}

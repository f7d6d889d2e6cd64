using WelriTec.Documents.Converters.BinaryDoc.evnelin;

/// <summary>
/// Shape container record; GetShapeProperty returns its first direct ShapeProperty child, or null.
/// </summary>
internal class ShapeContainer : RecordContainer
{
	internal ShapeContainer() : base(EscherRecordType.ShapeContainer)
	{
	}

	internal ShapeProperty GetShapeProperty()
	{
		return (ShapeProperty)this.FindByClass(typeof(ShapeProperty));
	}
}

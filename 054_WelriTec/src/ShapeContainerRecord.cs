using WelriTec.Documents.Converters.BinaryDoc.evnelin;

/// <summary>
/// Shape container record.
/// </summary>
internal class ShapeContainerRecord : EscherContainer
{
	/// <summary>
	/// Initializes a new instance of the ShapeContainerRecord class.
	/// </summary>
	internal ShapeContainerRecord() : base(EscherRecordType.SpContainer) {}

	#region Properties


	/// <summary>
	/// Gets shape properties.
	/// </summary>
	/// <value>Shape properties.</value>
	internal ShapeProperties2 Properties()
	{
		return (ShapeProperties2)FindChildOfType(typeof(ShapeProperties2));
	}
	#endregion // Properties
}

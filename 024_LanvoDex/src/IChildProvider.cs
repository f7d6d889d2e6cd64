/// <summary>
/// Returns an item's children as a FieldDescriptor array.
/// </summary>
internal interface IChildProvider
{
	FieldDescriptor[] GetChildren();
}

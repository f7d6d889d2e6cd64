/// <summary>
/// Contract for a type that returns an ObjectReference2 for itself.
/// </summary>
internal interface IObjectProvider
{
    ObjectReference2 GetObjectRef();
}

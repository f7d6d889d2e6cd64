/// <summary>
/// A concrete LabeledObject that adds nothing, so the abstract base can be instantiated.
/// </summary>
internal class DefaultLabeledObject : LabeledObject
{
}

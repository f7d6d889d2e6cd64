/// <summary>
/// Handles a change notification, taking the sender and a ChangeArgs instance.
/// </summary>
internal interface IValueWriter
{
	void Write(object sender, ChangeArgs args);
}

/// <summary>
/// Accepts a TransformMatrix through a single Receive method that returns nothing.
/// </summary>
interface IReceiver
{
	void Receive(TransformMatrix matrix);
}

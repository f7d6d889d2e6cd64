/// <summary>
/// Receives a Message, together with the object that sent it, through Dispatch.
/// </summary>
interface IDispatcher
{
	void Dispatch(object sender, Message message);
}

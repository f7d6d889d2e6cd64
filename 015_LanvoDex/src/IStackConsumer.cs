/// <summary>
/// Receives a generic Stack of objects through PushAll.
/// </summary>
internal interface IStackConsumer
{
	void PushAll(System.Collections.Generic.Stack<object> stack);
}

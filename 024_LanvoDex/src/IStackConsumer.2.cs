/// <summary>
/// Consumes a Stack of objects through its single Consume method.
/// </summary>
internal interface IStackConsumer
{
    void Consume(System.Collections.Generic.Stack<object> stack);
}

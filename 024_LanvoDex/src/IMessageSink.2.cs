/// <summary>
/// Accepts a text message posted together with its sender object.
/// </summary>
internal interface IMessageSink
{
    void Post(object sender, string message);
}

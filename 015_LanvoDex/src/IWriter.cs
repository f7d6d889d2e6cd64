/// <summary>
/// Write method shaped like an event handler taking ItemEventArgs.
/// </summary>
internal interface IWriter
{
    void Write(object sender, ItemEventArgs e);
}

/// <summary>
/// Accepts arbitrary objects one at a time through Accept.
/// </summary>
internal interface IObjectSink
{
    void Accept(object item);
}

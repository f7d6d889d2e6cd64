/// <summary>
/// Accepts objects one at a time through a single Add method.
/// </summary>
internal interface IObjectSink
{
    void Add(object item);
}

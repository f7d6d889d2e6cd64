/// <summary>
/// Accepts any object value through its single Accept method.
/// </summary>
internal interface IValueSink
{
    void Accept(object value);
}

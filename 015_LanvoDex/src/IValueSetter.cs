/// <summary>
/// Assigns a string value onto an untyped target object.
/// </summary>
internal interface IValueSetter
{
    void SetValue(object target, string value);
}

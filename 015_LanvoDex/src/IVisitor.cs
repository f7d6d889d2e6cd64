/// <summary>
/// Registers and unregisters IValueSetter observers.
/// </summary>
internal interface IVisitor
{
    void AddObserver(IValueSetter observer);

    void RemoveObserver(IValueSetter observer);
}

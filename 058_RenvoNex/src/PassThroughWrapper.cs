/// <summary>
/// Adds no behavior; both constructors forward their arguments unchanged to the CalendarComponent2
/// base constructors.
/// </summary>
internal class PassThroughWrapper : CalendarComponent2
{
    public PassThroughWrapper(string name) : base(name)
    {
    }

    public PassThroughWrapper(string name, PropertyList properties) : base(name, properties)
    {
    }
}

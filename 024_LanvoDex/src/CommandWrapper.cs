/// <summary>
/// Forwards a theme resolver to CommandBase and adds no behavior of its own.
/// </summary>
internal class CommandWrapper : CommandBase
{
    public CommandWrapper(IThemeResolver resolver) : base(resolver)
    {
    }
}

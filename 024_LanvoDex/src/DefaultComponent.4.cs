/// <summary>
/// Internal subclass of ComponentBase that adds nothing beyond an explicit parameterless public
/// constructor.
/// </summary>
internal class DefaultComponent : ComponentBase
{
    public DefaultComponent()
    {
    }
}

/// <summary>
/// An empty class, visible only inside its assembly, with just the implicit parameterless
/// constructor.
/// </summary>
internal class Placeholder
{
}

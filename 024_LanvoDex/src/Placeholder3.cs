/// <summary>
/// Declares an empty internal class that has no fields, members or behavior.
/// </summary>
internal class Placeholder3
{
}

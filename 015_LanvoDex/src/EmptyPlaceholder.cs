/// <summary>
/// Declares a class with no fields, members or behavior.
/// </summary>
internal class EmptyPlaceholder
{
}

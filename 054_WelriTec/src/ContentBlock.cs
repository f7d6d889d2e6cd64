/// <summary>
/// A TextBase subclass that adds no members of its own.
/// </summary>
internal class ContentBlock : TextBase
{
}

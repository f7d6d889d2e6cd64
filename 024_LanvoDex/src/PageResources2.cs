/// <summary>
/// Declares an empty class with no fields, methods or constructors of its own.
/// </summary>
class PageResources2
{
}

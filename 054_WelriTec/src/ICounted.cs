/// <summary>
/// Exposes an item count through a method rather than a property.
/// </summary>
internal interface ICounted
{
    int Count();
}

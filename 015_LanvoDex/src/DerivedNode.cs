/// <summary>
/// Derives from BaseNode without adding any members of its own.
/// </summary>
internal class DerivedNode : BaseNode
{
}

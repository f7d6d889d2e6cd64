/// <summary>
/// Empty base class with no members, from which HeaderFooterField derives.
/// </summary>
internal class FieldBase
{
}

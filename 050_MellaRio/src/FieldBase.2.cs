/// <summary>
/// Empty base type with no members; the header-footer field holder derives from it.
/// </summary>
internal class FieldBase
{
}

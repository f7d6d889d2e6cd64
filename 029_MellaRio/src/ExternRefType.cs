/// <summary>
/// Kinds of workbook reference, numbered External 0, Internal 1, Self 2.
/// </summary>
internal enum ExternRefType
{
  External,
  Internal,
  Self,
}

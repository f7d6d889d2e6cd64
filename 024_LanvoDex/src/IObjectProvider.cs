/// <summary>
/// Exposes one value, typed only as object, to whoever reads it.
/// </summary>
interface IObjectProvider
{
  object Value { get; }
}

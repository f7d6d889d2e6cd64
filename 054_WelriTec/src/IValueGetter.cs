/// <summary>
/// Returns a value looked up by integer index.
/// </summary>
internal interface IValueGetter
{
    object GetValue(int index);
}

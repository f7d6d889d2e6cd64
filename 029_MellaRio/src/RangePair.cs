/// <summary>
/// Pairs two ColorValue2 values, exposed as first and second fields.
/// </summary>
internal class RangePair
{
    internal ColorValue2 first;
    internal ColorValue2 second;
}

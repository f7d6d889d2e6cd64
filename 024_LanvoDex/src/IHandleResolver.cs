/// <summary>
/// Maps a ChartTextStyle to a BorderFlags value.
/// </summary>
internal interface IHandleResolver
{
    BorderFlags Resolve(ChartTextStyle style);
}

/// <summary>
/// Derives an ArgbColor from RunProperties through two methods with the same signature, Convert and
/// ConvertBack.
/// </summary>
internal interface IConjalleTroair
{
    ArgbColor Convert(RunProperties properties);

    ArgbColor ConvertBack(RunProperties properties);
}

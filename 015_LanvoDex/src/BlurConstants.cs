/// <summary>
/// Groups three fixed integer values, 6, 2 and 1000, under names.
/// </summary>
internal class BlurConstants
{
    public const int FirstValue = 6;
    public const int SecondValue = 2;
    public const int ThirdValue = 1000;
}

/// <summary>
/// Returns its input unchanged, so this scale applies no adjustment.
/// </summary>
internal class ScaleAdjuster : ScaleBase
{
    public double __n5feceb66ffc86f38d952786c(double A_0)
    {
        return A_0;
    }
}

/// <summary>
/// Gets a ScaleFactor from the parser, applies mul to lid, and passes the result to aaqe's target.
/// </summary>
internal class ScaleAdjuster : AdjusterBase
{
    public ScaleAdjuster()
    {
    }

    protected override void __n5feceb66ffc86f38d952786c(IListContext parser, int lid)
    {
        ScaleFactor emu = parser.emn();
        parser.aaqe().__n6b86b273ff34fce19d6b804e(emu.mul(lid));
    }
}

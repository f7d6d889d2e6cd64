/// <summary>
/// Maps a Sample to a new Sample built from it, and creates fresh instances of itself.
/// </summary>
internal class ScaleTransform2 : Transform2
{
    public override Sample __n4e07408562bedb8b60ce05c1(Sample A_0)
    {
        // The new Sample holds aglk of yry() times igo().afsy(), plus the input A_0.
        return new Sample(AngleHelper.aglk(A_0.yry() * this.igo().afsy()), A_0);
    }

    protected override Transform2 __n4e07408562bedb8b60ce05c1()
    {
        return new ScaleTransform2();
    }
}

/// <summary>
/// Maps a color through a MatrixBuilder configured from this transform's fqs().urz() settings,
/// passing ltn() through unchanged; the clone override returns a new instance.
/// </summary>
internal class MatrixTransformer : ColorTransform
{
    public override ArgbColor __n4e07408562bedb8b60ce05c1(ArgbColor A_0)
    {
        MatrixBuilder V_0 = new MatrixBuilder(A_0);
        V_0.gja(this.fqs().urz());
        return new ArgbColor(A_0.ltn(), V_0.gjb());
    }

    protected override ColorTransform __n4e07408562bedb8b60ce05c1()
    {
        return new MatrixTransformer();
    }
}

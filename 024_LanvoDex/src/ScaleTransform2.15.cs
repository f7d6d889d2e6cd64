/// <summary>
/// Scales one component of a pixel's HueMatrix, the one read and written through yso, by
/// fst().yev(). It then rebuilds the pixel from ysq with sfh unchanged.
/// </summary>
internal class ScaleTransform2 : spr2525
{
    public override ArgbPixel __n5feceb66ffc86f38d952786c(ArgbPixel pixel)
    {
        for (; ; )
        {
            HueMatrix matrix = new HueMatrix(pixel);
            matrix.yso(matrix.yso() * this.fst().yev());
            return new ArgbPixel(pixel.sfh(), matrix.ysq());
        }
    }

    protected override spr2525 __n5feceb66ffc86f38d952786c()
    {
        for (; ; ) { return new ScaleTransform2(); }
    }
}

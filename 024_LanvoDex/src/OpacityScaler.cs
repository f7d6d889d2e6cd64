/// <summary>
/// Copies a color, keeping its first three components and scaling the fourth by a factor read
/// through ild().
/// </summary>
internal class OpacityScaler : ColorBase
{
    public override ColorValue2 __n4e07408562bedb8b60ce05c1(ColorValue2 A_0)
    {
        // The scaled product passes through ByteConverter.aixz before it becomes the new fourth
        // component.
        return new ColorValue2(A_0.aaoa(), A_0.aaob(), A_0.aaoc(), ByteConverter.aixz(A_0.aaod() * ild().aifa()));
    }

    protected override ColorBase __n4e07408562bedb8b60ce05c1()
    {
        return new OpacityScaler();
    }
}

internal class ColorTransform : ColorEffect
{
    public ColorTransform() { }

    public ColorTransform(Measurement measurement)
    {
        this.hzj(measurement);
    }

    public override ArgbColor __n4e07408562bedb8b60ce05c1(ArgbColor value)
    {
        int R = this.AdjustChannel(value.xyx());
        int G = this.AdjustChannel(value.xyy());
        int B = this.AdjustChannel(value.xyz());
        return new ArgbColor(value.xyw(), R, G, B);
    }

    private int AdjustChannel(int channel)
    {
        double num = SrgbConverter.ByteToLinear(channel);
        num *= this.hzi().aezq();
        return SrgbConverter.LinearToByte(MathHelper.afrz(num, 0d, 1d));
    }

    protected override ColorEffect __n4e07408562bedb8b60ce05c1()
    {
        return new ColorTransform();
    }
}

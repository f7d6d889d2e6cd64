internal class IdentityScale : ScaleFunction
{
    public double Passthrough(double value)
    {
        return value;
    }
}

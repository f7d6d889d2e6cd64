/// <summary>
/// Adds 0.5 to the Accumulator's ajfk value and wraps any result above 1.0 back down, so 0.7
/// becomes 0.2 while 1.0 stays. The cloning method returns a new instance.
/// </summary>
internal class RoundingTransform : CssNodeBase, IClonableNode
{
    public override ArgbColor __n4e07408562bedb8b60ce05c1(ArgbColor color)
    {
        Accumulator stringLineImpl = new Accumulator(color);
        double num = stringLineImpl.ajfk() + 0.5;
        while (num > 1.0)
        {
            num -= 1.0;
        }
        stringLineImpl.ajfk(num);
        return stringLineImpl.ajfm();
    }

    public override IClonableNode __n4e07408562bedb8b60ce05c1()
    {
        return new RoundingTransform();
    }
}

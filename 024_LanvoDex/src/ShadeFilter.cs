internal class ShadeFilter : PixelFilter {
    public ShadeFilter()
    { }

    /// <summary>
    /// Adds the operand value to the brightness value of the pixel.
    /// </summary>
    /// <param name="A_0">Color of the pixel to use in an operation.</param>
    /// <returns>Resulting pixel color.</returns>
    public override ArgbColor Apply(ArgbColor A_0)
    {
        HsvColor a = new HsvColor(A_0);
        // Adds rather than assigns, so each repeated application shifts brightness again by the
        // operand.
        a.SetValue(a.GetValue() + GetOperand().GetValue());
        // Keeps the input pixel's colour space.
        return new ArgbColor(A_0.GetColorSpace(), a.GetComponents());
    }

    protected override PixelFilter CreateInstance()
    {
        return new ShadeFilter();
    }
}

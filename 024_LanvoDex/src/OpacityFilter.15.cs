internal class OpacityFilter : PixelFilter {
    public OpacityFilter()
    { }

    /// <summary>
    /// Sets the brightness value of the pixel to the operand value.
    /// </summary>
    /// <param name="A_0">Pixel to work with.</param>
    /// <returns>New pixel value.</returns>
    public override ArgbColor Apply(ArgbColor A_0)
    {
        HsvColor a = new HsvColor(A_0);
        // Replaces brightness outright, so all pixels share the operand's value while keeping
        // their own hue and saturation.
        a.SetValue(GetOperand().GetValue());
        return new ArgbColor(A_0.GetColorSpace(), a.GetComponents());
    }

    protected override PixelFilter CreateInstance()
    {
        return new OpacityFilter();
    }
}

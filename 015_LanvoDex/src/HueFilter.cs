/// <summary>
/// Hue filter - changes hue of the color.
/// </summary>
internal class HueFilter : sprỺ
{
    /// <summary>
    /// Gets hue filter options.
    /// </summary>
    public sprᷮ Amount() { return ddt; }
    /// <summary>
    /// Sets hue filter options.
    /// </summary>
    public void SetAmount(sprᷮ A_0) { ddt = A_0; }

    /// <summary>
    /// Applies filter to one pixel.
    /// </summary>
    /// <param name="A_0">Color that must be filtered</param> 
    /// <returns>The filtered color</returns> 
    public override Color Apply(Color A_0)
    {
        HslColor hSLTransform = new HslColor(A_0);
        
        hSLTransform.ᜂ(Amount().ᜂ() / 360d);

        return new Color(A_0.ᜁ(), hSLTransform.ᜁ());
   }

    /// <summary>
    /// Creates an exact copy of this <see cref="HueFilter"/> object.
    /// </summary>
    /// <returns>Copy of object</returns>
    public override Filter Clone()
    {
        HueFilter hueCopy = new HueFilter();
        hueCopy.SetAmount(Amount());

        return hueCopy;
    }
}

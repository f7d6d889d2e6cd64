/// <summary>
/// Lightening function which lightens or darkens a color according to a brightness.
/// </summary>
internal class ColorEaser : sprṩ {
    /// <summary>
    /// Initializes a new instance of the <see cref="ColorEaser"/> class.
    /// </summary>
    public ColorEaser() {
    }

    /// <summary>
    /// Initializes a new instance of the <see cref="ColorEaser"/> class with a given lightening brightness.
    /// </summary>
    /// <param name="lighteningBrightness">The lightening brightness.</param>
    public ColorEaser(ColorSource lighteningBrightness) {
        ᜀ(lighteningBrightness);
    }

    /// <summary>
    /// Applies the function on the specified color.
    /// </summary>
    /// <param name="color">The color.</param>
    /// <returns>Color after function</returns>
    public override sprṮ Apply(sprṮ color) {
        var red = Lighten(color.ᜃ());
        var green = Lighten(color.ᜆ());
        var blue = Lighten(color.ᜄ());
        // Alpha is passed through unchanged. Only red, green and blue are adjusted.
        return new sprṮ(color.ᜁ(), red, green, blue);
    }

    /// <summary>
    /// Lightens or darkens a specified color value based on the brightness specified.
    /// </summary>
    /// <param name="color">The color.</param>
    /// <returns>Color after function</returns>
    private int Lighten(int color) {
        var tmpcolor = Easing.ᜀ(color);
        var brightness = ᜂ().ᜀ();
        // Zero and negative brightness both take the scaling branch. Zero gives a factor of 1, so
        // the channel is unchanged.
        if (!(brightness > 0d)) {
            // Negative brightness scales the channel down. For example, 0.5 at -0.25 gives 0.5 *
            // 0.75 = 0.375.
            return Easing.ᜀ(tmpcolor * (1 + brightness));
        }
        // Brightness above zero blends toward one. For example, a channel of 0.5 at brightness 0.4
        // gives 0.5 * 0.4 + 0.6 = 0.8.
        return Easing.ᜀ(tmpcolor * brightness + (1 - brightness));
    }

    /// <summary>
    /// Creates a copy of this instance.
    /// </summary>
    protected override sprṩ Clone() {
        return new ColorEaser();
    }
}

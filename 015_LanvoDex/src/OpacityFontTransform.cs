internal class OpacityFontTransform : ColorFilter
{
    #region Non-public members

    /// <summary>
    /// Builds font instance with the modifier's opacity applied.
    /// </summary>
    /// <param name="font">Original font descriptor.</param>
    /// <returns>The modified font descriptor.</returns>
    public override sprẐ ᜀ(sprẐ font)
    {
        return new sprẐ(font.ᜁ(), font.ᜃ(), pi.ᜂ(255d * this.ᜂ().ᜀ()), font.ᜄ());
    }

    /// <summary>
    /// Creates instance of particular modifier by default.
    /// </summary>
    protected override ColorFilter ᜀ()
    {
        return new OpacityFontTransform();
    }
    
    #endregion
}

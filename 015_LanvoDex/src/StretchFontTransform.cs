internal class StretchFontTransform : ColorFilter
{
    #region Non-public members

    /// <summary>
    /// Builds horizontally stretched font instance.
    /// </summary>
    /// <param name="font">Original font descriptor.</param>
    /// <returns>The stretched font descriptor.</returns>
    public override sprẐ ᜀ(sprẐ font)
    {
        return new sprẐ(font.ᜁ(), pi.ᜂ(font.ᜃ() * this.ᜂ().ᜀ()), font.ᜆ(), font.ᜄ());
    }

    /// <summary>
    /// Creates instance of particular modifier by default.
    /// </summary>
    protected override ColorFilter ᜀ()
    {
        return new StretchFontTransform();
    }

    #endregion
}

/// <summary>
/// Reader for reading the TTF data.
/// </summary>
internal class CountGuard
{
    #region Fields

    private spr9533 source;

    #endregion

    #region Constructors

    public CountGuard(spr9533 source)
    {
        this.source = source;
    }
    #endregion

    #region Methods

    /// <summary>
    /// Whether there is data to read.
    /// </summary>
    /// <returns>Whether there is data to read.</returns>
    public bool HasItems()
    {
        return source.amws() > 0;
    }

    /// <summary>
    /// The reader is valid or not.
    /// </summary>
    public bool HasAtLeastTwo()
    {
        return this.HasAtLeast(2);
    }

    /// <summary>
    /// The reader is valid or not.
    /// </summary>
    public bool HasAtLeast(int count)
    {
        return source.amws() >= count;
    }
    #endregion
}

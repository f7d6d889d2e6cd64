/// <summary>
/// Skips one short value of the source for each step of the primary counter.
/// </summary>
internal class RepeatLoop : ReaderBase
{
    #region Constructors
    /// <summary>
    /// Initializes a new instance of the <see cref="T:RepeatLoop"/> class.
    /// </summary>
    /// <param name="decoder">The decoder.</param>
    public RepeatLoop(Jbig2Decoder decoder) : base(decoder)
    {
    }
    #endregion

    /// <summary>
    /// Runs the loop.
    /// </summary>
    public override void Render()
    {
        for (int i = 0; i < Primary.GetCount(); i++)
        {
            Source.ReadShort();
        }
    }
}
// class RepeatLoop

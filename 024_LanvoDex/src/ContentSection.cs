internal class ContentSection : IReaderFactory
{
    private IFlaggedValue parameters;

    /// <summary>
    /// Gets the parameters.
    /// </summary>
    public IFlaggedValue GetParameters()
    {
        return parameters;
    }
    /// <summary>
    /// Sets the parameters.
    /// </summary>
    /// <param name="value">The parameters.</param>
    public void SetParameters (IFlaggedValue value)
    {
        parameters = value;
    }
}

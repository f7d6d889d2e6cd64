internal partial class TextPair
{
    private global::System.String firstText;
    private global::System.String secondText;
    internal global::System.String FirstText()
    {
        return firstText;
    }
    /// <summary>
    /// Overloads FirstText by parameter: with an argument it replaces the stored text, without one
    /// it reads it; SecondText follows the same pattern.
    /// </summary>
    internal void FirstText(global::System.String value)
    {
        firstText = value;
    }
    internal global::System.String SecondText()
    {
        return secondText;
    }
    internal void SecondText(global::System.String value)
    {
        secondText = value;
    }
    /// <summary>
    /// Stores both texts exactly as passed, with no checks, so either may be null or empty.
    /// </summary>
    internal TextPair(global::System.String firstText, global::System.String secondText)
    {
        this.firstText = firstText;
        this.secondText = secondText;
    }
}

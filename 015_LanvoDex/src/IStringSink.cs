/// <summary>
/// A text sink that takes strings through Write or through WriteLine.
/// </summary>
internal interface IStringSink
{
    void Write(string text);

    void WriteLine(string text);
}

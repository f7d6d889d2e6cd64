/// <summary>
/// Operator entry points of the char-string target under the names its readers use:
/// 015 PostScriptArrayReader calls Add(name), Type1OperandHandler calls Transform(name),
/// PostScriptLoader calls ProcessOperator(name) itself.
/// </summary>
internal abstract partial class DelegatingWrapper
{
    public void Add(string name)
    {
        ProcessOperator(name);
    }

    public void Transform(string name)
    {
        ProcessOperator(name);
    }

    // The reader's message sink under the names the interpreter copies use (ContentStreamProcessor
    // Diagnostics(), PdfPageContentProcessor an obfuscated name); both are Log() of IObjectModel.
    public IStringSink Diagnostics()
    {
        return Log();
    }

    public IStringSink __n6b51d431df5d7f141cbececc()
    {
        return Log();
    }
}

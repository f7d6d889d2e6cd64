// The warnings of the char-string interpreters go to the reader's message sink (IStringSink: Write /
// WriteLine). Each copy of the interpreter names that call differently (015 ContentStreamProcessor Warn,
// ContentRenderer.4 Warning, PdfPageContentProcessor and ObjectLoaderBase an obfuscated name); the sink
// is an interface, so the names are given here as extension methods writing one line.
internal static class StringSinkExtensions
{
    internal static void Warn(this IStringSink sink, string text)
    {
        sink.WriteLine(text);
    }

    internal static void Warning(this IStringSink sink, string text)
    {
        sink.WriteLine(text);
    }

    internal static void __n5feceb66ffc86f38d952786c(this IStringSink sink, string text)
    {
        sink.WriteLine(text);
    }
}

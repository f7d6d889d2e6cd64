internal class DocumentData
{
    internal string Title;
    internal string Path;
    internal string Extension;
    internal byte[] Data;
}

internal abstract class ClipboardTools
{
    public const string ClipboardExeName = "Clipbrd.exe";
}

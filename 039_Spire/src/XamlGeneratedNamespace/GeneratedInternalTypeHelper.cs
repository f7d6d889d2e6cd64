// Stand-in for the hidden-string helper the code calls and no folder holds: it returns the text
// argument unchanged (the key is not used), so a string lost from the code stays empty.
namespace XamlGeneratedNamespace
{
    internal static class GeneratedInternalTypeHelper
    {
        internal static string DecryptString(string text, int key)
        {
            return text;
        }
    }
}

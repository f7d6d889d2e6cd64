// Resource class of 057 held by no folder (CursorResources), written from its caller DocDocumentViewer (the hand-tool
// cursors). The original cursor files are in no folder: the embedded Resources/HandGrab.cur and HandGrasp.cur are plain
// stand-ins (a plain arrow glyph).
using System.IO;

internal static class CursorResources
{
    internal static byte[] HandGrab()
    {
        return GetBytes("HandGrab.cur");
    }

    internal static byte[] HandGrasp()
    {
        return GetBytes("HandGrasp.cur");
    }

    private static byte[] GetBytes(string name)
    {
        using (Stream stream = typeof(CursorResources).Assembly.GetManifestResourceStream("Spire.DorveLioer.Wpf.Resources." + name))
        {
            if (stream == null)
            {
                return null;
            }
            MemoryStream memory = new MemoryStream();
            stream.CopyTo(memory);
            return memory.ToArray();
        }
    }
}

// Resource class of 057 held by no folder (Spire.DorveLioer.Wpf.ResourceStream), written from its caller VirtualizingPagePanel
// (the cursors over pages and over highlighted links; its WinForms twin 056 VirtualizingPagePanel reads ArrowCursor and
// HyperlinksHandCursor at the same statements). The original cursor files are in no folder: the embedded Resources/isbook.cur
// and Resources/HelpCSharp.cur are plain stand-ins (a plain arrow glyph).
using System.IO;

namespace Spire.DorveLioer.Wpf
{
    internal class ResourceStream
    {
        internal static byte[] isbook
        {
            get { return GetBytes("isbook.cur"); }
        }

        internal static byte[] HelpCSharp
        {
            get { return GetBytes("HelpCSharp.cur"); }
        }

        private static byte[] GetBytes(string name)
        {
            using (Stream stream = typeof(ResourceStream).Assembly.GetManifestResourceStream("Spire.DorveLioer.Wpf.Resources." + name))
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
}

// Resource class of 056 held by no folder (Spire.DorveLioer.Properties.Resource_Forms), written from its caller
// VirtualizingPagePanel (the cursors over pages and links). The original cursor files are in no folder: the embedded
// Resources/ArrowCursor.cur and Resources/HyperlinksHandCursor.cur are plain stand-ins (a plain arrow glyph).
using System.IO;

namespace Spire.DorveLioer.Properties
{
    internal class Resource_Forms
    {
        internal static byte[] ArrowCursor
        {
            get { return GetBytes("ArrowCursor.cur"); }
        }

        internal static byte[] HyperlinksHandCursor
        {
            get { return GetBytes("HyperlinksHandCursor.cur"); }
        }

        private static byte[] GetBytes(string name)
        {
            using (Stream stream = typeof(Resource_Forms).Assembly.GetManifestResourceStream("Spire.DorveLioer.Properties." + name))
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

/*
 * Opens a path as a provider: a directory becomes a FileDocument, a file with the archive
 * extension becomes a StreamDocument over a FileSource, and anything else throws.
 */
using System;

namespace LanvoDex
{
    internal class FileSourceFactory : ISourceFactory
    {
        public FileSourceFactory()
        {
        }

        public IProvider Open(string path)
        {
            // This check comes first, so a directory opens as a FileDocument whatever its name.
            if (System.IO.Directory.Exists(path))
            {
                return new FileDocument(path);
            }

            if (System.IO.File.Exists(path))
            {
                // For example, "Data.XYZ" gives "xyz".
                string extension = System.IO.Path.GetExtension(path).ToLower().TrimStart(new char[] { '.' });

                if (extension == Context2.ArchiveFormat().Extension())
                {
                    return new StreamDocument(new FileSource(path));
                }
            }

            throw new ParseException2(System.String.Format("Unsupported source '{0}'.", (object)path));
        }
    }
}

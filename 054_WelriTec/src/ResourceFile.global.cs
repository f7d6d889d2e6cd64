/*
 * Holds a file path, a format string, a content stream and a BookmarkCollection built from the
 * path. It can write the content to disk and resolve named references into text or archive paths.
 * The constructor starts with an empty MemoryStream, and Content(Stream) can replace it.
 */
using WelriTec;
using System;using System.IO;

    internal class ResourceFile
    {
        private readonly string path;
        private readonly BookmarkCollection resolver;
        private Stream content;
        private string format;

        public ResourceFile(string A_0, string A_1)
        {
            // The path must pass SupportUtils.ValidateNotEmpty before it is stored or used to
            // build the resolver.
            SupportUtils.ValidateNotEmpty(A_0, BookmarkStart.b("", 10));
            this.path = A_0;
            this.Format(A_1);
            this.content = new MemoryStream();
            this.resolver = new BookmarkCollection(A_0);
        }

        public string Path()
        {
            return this.path;
        }

        public string Extension()
        {
            // For example, a path ending in "data.xml" gives "xml", and a path with no extension
            // gives an empty string.
            return System.IO.Path.GetExtension(this.path).TrimStart(new char[] { '.' });
        }

        public string Format()
        {
            return this.format;
        }

        public void Format(string A_0)
        {
            this.format = A_0;
        }

        public Stream Content()
        {
            return this.content;
        }

        public void Content(Stream A_0)
        {
            // This only swaps the reference; the previous stream is not closed here.
            this.content = A_0;
        }

        public BookmarkCollection Resolver()
        {
            return this.resolver;
        }

        /// <summary>
        /// 将流的当前内容写入文件。
        /// </summary>
        /// <param name="A_0">文件名</param>
        public void SaveAs(string A_0)
        {
            // The content is rewound before copying, so the whole stream is written, and rewound
            // again afterwards. The finally block closes both the file and the content stream,
            // even when the copy throws.
            Stream o = File.Create(A_0);
            try
            {
                this.content.Position = 0L;
                SupportUtils.CopyStream(this.content, o);
                this.content.Position = 0L;
            }
            finally
            {
                o.Close();
                this.content.Close();
            }
        }

        /// <summary>
        /// Returns "" when the name has no text or is not found in the resolver. Items flagged by
        /// aexo() return their aexn() text, and when that text starts with a given prefix, every
        /// occurrence of the prefix is removed before AddressFormatter.ryu is applied. Other items
        /// return aexn() directly when AddressFormatter.rzh accepts it, and otherwise fall through
        /// to ResolveEntry.
        /// </summary>
        public string ResolveReference(string A_0)
        {
            if (!SupportUtils.HasText(A_0))
            {
                return "";
            }
            ArchiveItem item = this.resolver.FindByName(A_0);
            if (item == null)
            {
                return "";
            }
            if (item.aexo())
            {
                string text = item.aexn();
                if (text.StartsWith(BookmarkStart.b("", 15)))
                {
                    text = text.Replace(BookmarkStart.b("", 15), "");
                    text = AddressFormatter.ryu(text);
                }
                return text;
            }
            if (AddressFormatter.rzh(item.aexn()))
            {
                return item.aexn();
            }
            return this.ResolveEntry(item);
        }

        /// <summary>
        /// Refuses items flagged by aexo() and otherwise combines this file's path with the item's
        /// aexn() value through ArchiveFolder.jkm.
        /// </summary>
        public string ResolveEntry(ArchiveItem A_0)
        {
            if (A_0.aexo())
            {
                throw new InvalidOperationException(BookmarkStart.b("", 7));
            }
            return ArchiveFolder.jkm(this.path, A_0.aexn());
        }

        public MemoryStream CopyContent()
        {
            return SupportUtils.ToMemoryStream(this.content);
        }
    }

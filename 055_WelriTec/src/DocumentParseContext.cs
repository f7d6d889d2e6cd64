/*
 * Holds four per-parse objects that the constructor builds once and read-only properties hand out.
 * The cache is created first because the loader and the resolver both receive it, and the resolver
 * also receives the loader. The source reader is built from the document source's ctd() result.
 * After Release, every property returns null.
 */
using WelriTec.Fields;
using WelriTec.Documents;
using System;
using WelriTec;

[CLSCompliant(false)]
class DocumentParseContext
{
    private sprᶍ cache;
    private FileDirectory loader;
    private sprẒ resolver;
    private SourceReader source;

    internal DocumentParseContext(DocumentSource documentSource)
    {
        this.cache = new sprᶍ();
        this.loader = new FileDirectory(cache);
        this.resolver = new sprẒ(cache, loader);
        this.source = new SourceReader(documentSource.ctd());
    }

    internal sprᶍ Cache
    {
        get
        {
            return cache;
        }
    }

    internal FileDirectory Loader
    {
        get
        {
            return loader;
        }
    }

    internal sprẒ Resolver
    {
        get
        {
            return resolver;
        }
    }

    internal SourceReader Source
    {
        get
        {
            return source;
        }
    }

    /// <summary>
    /// Uses only its arguments and none of this context's fields.
    /// </summary>
    internal BookmarkEntry CreateEntry(DocumentSource documentSource, int index, Document document)
    {
        return new BookmarkEntry(documentSource.ctd(), index, document);
    }

    /// <summary>
    /// Calls aov on the loader before dropping it, so the context must not be used again after this
    /// call.
    /// </summary>
    internal void Release()
    {
        loader.aov();
        loader = null;

        cache = null;
        resolver = null;
        source = null;
    }
}

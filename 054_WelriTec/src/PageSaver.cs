/*
 * Writes a document page by page: for each index from zero below the range end it builds a
 * TextNode with a derived file name, lets the visitor rename it or attach a stream, then passes a
 * per-page context to the resolver. A request with neither a stream nor a usable name stops saving
 * with InvalidOperationException. The last resolver result is returned, or null when the end is
 * zero or less.
 */
using System;
using System.Linq;
using System.IO;
using System.Drawing.Drawing2D;

internal class PageSaver
{
    private const string PageFileErrorMessage = "Document page file cannot be written. When saving the document either output file name should be specified or custom streams should be provided via PageSavingCallback. Please see documentation for details.";

    private PageSaver()
    {
    }

    internal static sprㆉ SavePages(IVisitor visitor, sprㆈ saveContext, ILookupResolver resolver)
    {
        sprㆉ result = null;
        // This is a direct cast, so options of any other type throw InvalidCastException here.
        PageRange range = ((WordDocumentHandle)saveContext.spr㐃_0).CreateRange();

        // The loop begins at zero whatever the range's start value is.
        for (int i = 0; i < range.get_End(); i++)
        {
            TextNode request = new TextNode();
            request.SetIndex(i);
            request.set_FileName(BuildPageFileName(saveContext.string_0, i));
            visitor.Visit(request);

            if (xn.smethod_3(request.get_FileName()) == true || request.HasStream() == true)
            {
                sprㆈ pageContext = new sprㆈ(saveContext.method_12(), saveContext.stream_0, request.get_FileName(), saveContext.spr㐃_0);

                WordDocumentHandle documentHandle = pageContext.spr㐃_0 as WordDocumentHandle;
                documentHandle.SetMaxPages(1);
                documentHandle.SetFrameCount(i);

                // When a request has both a stream and a usable name, the stream is used and no
                // file is created.
                if (request.HasStream() == true)
                {
                    StreamHandle streamHandle = request.OpenStream();
                    try
                    {
                        Stream stream = streamHandle.get_Stream();
                        pageContext.stream_0 = stream;
                        result = resolver.Lookup(pageContext);
                    }
                    finally
                    {
                        // This runs even if Lookup throws, and it closes the stream only when the
                        // request's LeaveStreamOpen was false.
                        streamHandle.CloseStream();
                    }
                }
                else
                {
                    using (Stream stream = File.Open(request.get_FileName(), FileMode.Create))
                    {
                        pageContext.stream_0 = stream;
                        result = resolver.Lookup(pageContext);
                    }
                }
            }
            else
            {
                throw new InvalidOperationException("Document page file cannot be written. When saving the document either output file name should be specified or custom streams should be provided via PageSavingCallback. Please see documentation for details.");
            }
        }
        return result;
    }

    internal static IVisitor GetPageDocument(spr㐃 options)
    {
        WordDocumentHandle obj = options as WordDocumentHandle;

        if (obj != null)
        {
            return obj.Layers();
        }

        return null;
    }

    /// <summary>
    /// Inserts the page index before the extension: for "out/doc.png" and index 2 this gives
    /// Path.Combine("out", "doc_2.png"). A name that fails the xn.smethod_3 check gives an empty
    /// string.
    /// </summary>
    private static string BuildPageFileName(string fileName, int pageIndex)
    {
        if (xn.smethod_3(fileName))
        {
            return Path.Combine(Path.GetDirectoryName(fileName) ?? string.Empty, string.Format("{0}_{1}{2}", new object[]
            {
                  Path.GetFileNameWithoutExtension(fileName),
                  pageIndex,
                  Path.GetExtension(fileName)
            }));
        }

        return string.Empty;
    }
}

// The Word page front of 061 held by no folder, written from its callers in DocumentViewer: InitializeForFileType gives
// the document a page handler (WordEventHandler), LoadWordPages has it render its pages (image type and the PDF
// parameters), ShowWordPage reads each page's data (WordDocumentData), ApplyLicense hands it the viewer's licence. Written
// over WelriTec's public front: the pages come from Document.SaveToImages (the library's page-image export; its
// rendered-page events, Document.PrescanDocument, carry WPF images only and under Mono stop on GDI+ ObjectBusy), the
// page sizes from the images, the licence goes to Document.SetLicense. The page-image export takes no PDF parameters (their
// hidden-text option is the viewer's HiddenText, which nothing sets) and gives no link areas, so the pages carry no
// hyperlinks or bookmark links.
using System.Collections.Generic;
using System.Drawing;
using System.Runtime.CompilerServices;
using Spire.License;
using WelriTec;
using WelriTec.Documents;

namespace Spire.OfficobvoVia.Forms
{
    internal delegate void WordEventHandler(object sender, WordDocumentData data);

    /// <summary>One rendered page of a Word document: its index, the page count, all page sizes (points), its image and links.</summary>
    internal class WordDocumentData
    {
        private readonly int index;
        private readonly Image[] images;
        private readonly SizeF[] sizes;

        internal WordDocumentData(int index, Image[] images, SizeF[] sizes)
        {
            this.index = index;
            this.images = images;
            this.sizes = sizes;
        }

        internal int GetIndex() { return index; }
        internal int GetPageCount() { return images.Length; }
        internal Image GetImage() { return images[index]; }
        internal SizeF[] GetSizes() { return sizes; }
        internal PageSource GetPageSource() { return new PageSource(); }
        internal List<Dictionary<string, BookmarkTarget>> GetBookmarkTargets() { return new List<Dictionary<string, BookmarkTarget>>(); }
        internal List<Dictionary<string, RectangleF>> GetRegions() { return new List<Dictionary<string, RectangleF>>(); }
    }

    internal static class WordDocumentCalls
    {
        private static readonly ConditionalWeakTable<Document, List<WordEventHandler>> handlers = new ConditionalWeakTable<Document, List<WordEventHandler>>();

        /// <summary>Adds a handler called for each page the document renders.</summary>
        internal static void AddPageHandler(this Document document, WordEventHandler handler)
        {
            handlers.GetOrCreateValue(document).Add(handler);
        }

        /// <summary>Renders the pages of the document and calls its page handlers for each, in page order.</summary>
        internal static void RenderPages(this Document document, ImageType type, ToPdfParameterList parameters)
        {
            Image[] images = document.SaveToImages(type);
            SizeF[] sizes = new SizeF[images.Length];
            for (int index = 0; index < images.Length; index++)
            {
                float dpiX = images[index].HorizontalResolution > 0 ? images[index].HorizontalResolution : 96f;
                float dpiY = images[index].VerticalResolution > 0 ? images[index].VerticalResolution : 96f;
                sizes[index] = new SizeF(images[index].Width * 72f / dpiX, images[index].Height * 72f / dpiY);
            }
            List<WordEventHandler> list = handlers.GetOrCreateValue(document);
            for (int index = 0; index < images.Length; index++)
            {
                foreach (WordEventHandler handler in list.ToArray())
                    handler(document, new WordDocumentData(index, images, sizes));
            }
        }

        /// <summary>Hands the document the licence it is viewed under (null: none).</summary>
        internal static void __n5feceb66ffc86f38d952786c(this Document document, InternalLicense license)
        {
            document.SetLicense(license);
        }
    }
}

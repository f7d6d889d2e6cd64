/*
 * Contract for working with PDF streams: reading text from the whole document or from one page,
 * rendering a page to an image stream, counting pages and cutting out a page range. The page
 * arguments default to 0.
 */
namespace Brinotro.Service.CalriRiaor.Domain.PDFs
{
    public interface IPDFReader
    {
        Task<string> ReadAsync(Stream stream, int startPageIndex = 0, string specificFormat = null);

        Task<string> ReadSinglePageAsync(Stream stream, int pageNo = 0, string specificFormat = null);

        string ReadText(Stream stream);

        Task<Stream> ConvertToImageAsync(Stream stream, int pageNo = 0, string specificFormat = null);

        int GetPageCount(Stream stream);

        Stream TakePartialPDF(Stream sourcePDF, int startPage = 0, int endPage = 0);
    }
}

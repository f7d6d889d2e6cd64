/*
 * Contract for getting TextBlock sequences from PDF content, either from one parsed content object
 * or from a whole page.
 */
using Brinotro.Service.CalriRiaor.Domain.VisionAPI;
using PdfSharp.Pdf;
using PdfSharp.Pdf.Content.Objects;
using System.Collections.Generic;

namespace Brinotro.Service.CalriRiaor.Domain.PDFs
{
    public interface IPDFHelper
    {
        IEnumerable<TextBlock> ExtractTextBlocks(CObject cObject);

        IEnumerable<TextBlock> ExtractTextBlocks(PdfPage page);
    }
}

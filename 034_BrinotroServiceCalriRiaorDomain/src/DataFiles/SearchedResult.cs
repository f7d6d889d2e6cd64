/*
 * Pairs a searched folder with its files; the file list starts out empty rather than null.
 */
using System.Collections.Generic;

namespace Brinotro.Service.CalriRiaor.Domain.DataFiles
{
    public class SearchedResult
    {
        public SearchedFolder SearchedFolder { get; set; }

        public List<SearchedFile> SearchedFiles { get; set; } = new List<SearchedFile>();
    }
}

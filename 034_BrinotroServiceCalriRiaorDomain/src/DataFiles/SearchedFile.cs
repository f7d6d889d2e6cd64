/*
 * One file found during a search: its folder, name and last modified time.
 */
using System;

namespace Brinotro.Service.CalriRiaor.Domain.DataFiles
{
    public class SearchedFile
    {
        public string FolderName { get; set; }

        public string FileName { get; set; }

        public DateTimeOffset LastModifiedDateTime { get; set; }
    }
}

/*
 * Common folder shape of path, name, last modified time and nested subfolders; virtual members let
 * DataFolder attach its column mapping.
 */
using System;
using System.Collections.Generic;

namespace Brinotro.Service.CalriRiaor.Domain.DataFolders
{
    public abstract class FolderBase
    {
        public virtual string Folder { get; set; }

        public virtual string FolderName { get; set; }

        public DateTimeOffset LastModifiedDateTime { get; set; }

        public virtual ICollection<Folder> Folders { get; set; }
    }
}

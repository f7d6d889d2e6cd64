/*
 * Settings shared by report sources, covering folders, section and file and folder patterns, and
 * implementing ISourceFileDirectory so they can serve as a source directory.
 */
using Brinotro.Service.CalriRiaor.Domain.Directories;

namespace Brinotro.Service.CalriRiaor.Domain.DataFiles
{
    public abstract class ReportConfigurationsBase : ISourceFileDirectory
    {
        public string Folder { get; set; }

        public string BackupFolder { get; set; }

        public string Section { get; set; }

        public string FileRegex { get; set; }

        public string FolderRegex { get; set; }
    }
}

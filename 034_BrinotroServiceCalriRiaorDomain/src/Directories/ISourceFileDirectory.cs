/*
 * Describes a source folder, a backup folder and a section name, all as strings.
 */
namespace Brinotro.Service.CalriRiaor.Domain.Directories
{
    public interface ISourceFileDirectory
    {
        string Folder { get; set; }

        string BackupFolder { get; set; }

        string Section { get; set; }
    }
}

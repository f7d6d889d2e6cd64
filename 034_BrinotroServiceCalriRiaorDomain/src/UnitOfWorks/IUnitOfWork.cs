/*
 * Extends the core unit of work with repositories for data files, report traces, data folders and
 * source file directories.
 */
using Brinotro.Core.Domain.UnitOfWorks;
using Brinotro.Service.CalriRiaor.Domain.DataFiles;
using Brinotro.Service.CalriRiaor.Domain.DataFolders;
using Brinotro.Service.CalriRiaor.Domain.Directories;
using Brinotro.Service.CalriRiaor.Domain.ReportTraces;

namespace Brinotro.Service.CalriRiaor.Domain.UnitOfWorks
{
    /// <summary>
    /// The base interface is written with its namespace because an unqualified IUnitOfWork here
    /// would name this interface itself.
    /// </summary>
    public interface IUnitOfWork : Core.Domain.UnitOfWorks.IUnitOfWork
    {
        IGenericRepository<DataFile> DataFileRepository { get; }

        IGenericRepository<ReportTrace> ReportTraceRepository { get; }

        IGenericRepository<DataFolder> DataFolderRepository { get; }

        IGenericRepository<SourceFileDirectory> SourceFileDirectoryRepository { get; }
    }
}

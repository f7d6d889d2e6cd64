/*
 * Provides the service's unit of work over a CalriRiaorDbContext, exposing generic repositories
 * for data files, data folders, report traces and source file directories. Every repository is
 * built on the same context passed to the base class, so work done through any of them shares that
 * one context.
 */
using Brinotro.Service.CalriRiaor.Domain.CalriRiaors;
using Brinotro.Service.CalriRiaor.Domain.DataFiles;
using Brinotro.Service.CalriRiaor.Domain.DataFolders;
using Brinotro.Service.CalriRiaor.Domain.ReportTraces;
using Brinotro.Core.Infrastructure.UnitOfWorks;
using Brinotro.Core.Domain.UnitOfWorks;
using Brinotro.Service.CalriRiaor.Domain.Directories;

namespace Brinotro.Service.CalriRiaor.Infrastructure.UnitOfWorks;

public class UnitOfWork : UnitOfWorkBase, Brinotro.Service.CalriRiaor.Domain.UnitOfWorks.IUnitOfWork
{
    private IGenericRepository<DataFile> _dataFileRepository;

    private IGenericRepository<DataFolder> _dataFolderRepository;

    private IGenericRepository<ReportTrace> _reportTraceRepository;

    public UnitOfWork(CalriRiaorDbContext dbContext) : base(dbContext)
    {
    }

    /// <summary>
    /// Built on first access and kept in the field, so later reads return the same repository
    /// instance.
    /// </summary>
    public IGenericRepository<DataFile> DataFileRepository =>
        _dataFileRepository ?? (_dataFileRepository = new DbGenericRepository<DataFile>(_dbContext));

    public IGenericRepository<ReportTrace> ReportTraceRepository =>
        _reportTraceRepository ?? (_reportTraceRepository = new DbGenericRepository<ReportTrace>(_dbContext));
    public IGenericRepository<DataFolder> DataFolderRepository => _dataFolderRepository ?? (_dataFolderRepository = new DbGenericRepository<DataFolder>(_dbContext));
    /// <summary>
    /// Unlike the other three, this property builds a new repository on every read, though always
    /// over the same context.
    /// </summary>
    public IGenericRepository<SourceFileDirectory> SourceFileDirectoryRepository => new DbGenericRepository<SourceFileDirectory>(_dbContext);
}

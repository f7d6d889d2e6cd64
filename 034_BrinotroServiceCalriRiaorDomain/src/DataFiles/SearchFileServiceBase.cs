/*
 * Scans a source folder tree on disk and records what it finds, the folder hierarchy and each
 * file, in the database through a unit of work. Each run first loads the folder settings for its
 * section from the database, seeding them from configuration when none are stored, and then walks
 * the folder recursively. If that walk throws and a backup folder is set, it walks the backup
 * folder instead and keeps only recently written files. The folder tree is upserted and saved,
 * then each file is inserted as Pending, or reset to Pending when its write time has moved
 * forward.
 */
using Brinotro.Core.Domain.Loggings;
using Brinotro.Service.CalriRiaor.Domain.DataFolders;
using Brinotro.Service.CalriRiaor.Domain.Directories;
using Brinotro.Service.CalriRiaor.Domain.UnitOfWorks;
using Microsoft.EntityFrameworkCore;
using Microsoft.Extensions.Logging;
using System.Linq;

namespace Brinotro.Service.CalriRiaor.Domain.DataFiles
{
    /// <summary>
    /// Abstract but with no abstract members: subclasses supply the constructor arguments and may
    /// override any virtual step.
    /// </summary>
    public abstract class SearchFileServiceBase : ISearchFileService
    {
        protected readonly IUnitOfWork _unitOfWork;
        protected readonly ILogger _logger;
        protected readonly ReportConfigurationsBase _reportConfigurationsBase;
        /// <summary>
        /// Starts as the configuration object, which the constructor's assignment shows is itself
        /// an ISourceFileDirectory, and is replaced by the stored database row on each
        /// ExecuteAsync.
        /// </summary>
        private ISourceFileDirectory? _sourceFileDirectory;

        public SearchFileServiceBase(
            IUnitOfWork unitOfWork,
            ILogger logger,
            ReportConfigurationsBase reportConfigurationsBase)
        {
            this._unitOfWork = unitOfWork;
            this._logger = logger;
            this._reportConfigurationsBase = reportConfigurationsBase;
            this._sourceFileDirectory = this._reportConfigurationsBase;
        }

        /// <summary>
        /// Before InitializeSourceFileDirectoryAsync these return configuration values; afterwards
        /// they return the stored row's values, or null when neither a row nor a configuration
        /// exists.
        /// </summary>
        protected virtual string? Folder => this._sourceFileDirectory?.Folder;
        protected virtual string? BackupFolder => this._sourceFileDirectory?.BackupFolder;
        protected virtual string? Section => this._sourceFileDirectory?.Section;

        public virtual async Task ExecuteAsync(CancellationToken stoppingToken)
        {
            // Initialization must come first so that the search uses the stored folder paths and
            // the saves use the stored Section.
            await this.InitializeSourceFileDirectoryAsync();

            this._logger.LogInformation("Start search folder. Folder={Folder}", this.Folder);

            SearchedResult searchResult;
            try
            {
                searchResult = this.GetSearchedResult(this.Folder!);
                this._logger.LogInformation("Search folder. Folder={Folder} Count={Count}", this.Folder, searchResult.SearchedFiles.Count);
            }
            catch (Exception ex)
            {
                // Any exception from the primary walk triggers the backup walk, for example a
                // missing or unreadable folder. An exception in the backup walk is not caught here
                // and ends the run, as does a failure when no backup folder is set.
                if (!string.IsNullOrEmpty(this.BackupFolder))
                {
                    this._logger.LogError(ex, "Failed to read from original folder. Retry with backup folder. Folder={Folder}", this.BackupFolder);
                    searchResult = this.GetSearchedResult(this.BackupFolder, true);
                    this._logger.LogInformation("Search backup folder. Folder={Folder} Count={Count}", this.BackupFolder, searchResult.SearchedFiles.Count);
                }
                else
                {
                    // throw; rethrows the original exception with its stack trace intact.
                    throw;
                }
            }

            // The walk's first call always sets SearchedFolder. Each save ends with its own
            // SaveAsync, so if saving the files fails, the folder changes have already been saved.
            await this.SaveFolderAsync(searchResult.SearchedFolder!);
            await this.SaveFilesAsync(searchResult.SearchedFiles);
        }

        /// <summary>
        /// Starts the walk with no parent, which makes the given path the root SearchedFolder.
        /// </summary>
        protected virtual SearchedResult GetSearchedResult(string folderPath, bool isBackupFolder = false)
        {
            SearchedResult searchedResult = new SearchedResult();

            this.GetSearchedFoldersAndFiles(folderPath, searchedResult, null, isBackupFolder: isBackupFolder);

            return searchedResult;
        }

        protected virtual void GetSearchedFoldersAndFiles(
            string folderPath,
            SearchedResult searchedResult,
            FolderBase? folderBase,
            bool isBackupFolder = false)
        {
            // Only the first call finds SearchedFolder null, so the root becomes SearchedFolder.
            // Each deeper call builds a Folder and adds it to its parent's Folders list, which is
            // why folderBase must be non-null on those calls.
            if (searchedResult.SearchedFolder is null)
            {
                searchedResult.SearchedFolder = new SearchedFolder
                {
                    Folder = folderPath,
                    FolderName = new DirectoryInfo(folderPath).Name,
                    LastModifiedDateTime = new DirectoryInfo(folderPath).LastWriteTimeUtc,
                    Folders = new List<Folder>()
                };
                folderBase = searchedResult.SearchedFolder;
            }
            else
            {
                Folder folder = new Folder
                {
                    Folder = folderPath,
                    FolderName = new DirectoryInfo(folderPath).Name,
                    LastModifiedDateTime = new DirectoryInfo(folderPath).LastWriteTimeUtc,
                    Folders = new List<Folder>()
                };
                folderBase!.Folders!.Add(folder);
                folderBase = folder;
            }

            // Subfolders are walked depth-first before this folder's own files are added, so a
            // subtree's files come ahead of its parent's: for root R with subfolder A, A's files
            // are listed first, then R's.
            var folders = Directory.GetDirectories(folderPath, "*", SearchOption.TopDirectoryOnly);
            foreach (var folder in folders)
            {
                this.GetSearchedFoldersAndFiles(
                    folder,
                    searchedResult: searchedResult,
                    folderBase: folderBase,
                    isBackupFolder: isBackupFolder);
            }

            searchedResult.SearchedFiles.AddRange(this.GetSearchedFiles(folderPath, isBackupFolder: isBackupFolder));
        }

        protected virtual List<SearchedFile> GetSearchedFiles(string folderPath, bool isBackupFolder = false)
        {
            // Takes only the files directly in this folder; the recursion covers the subfolders.
            var files = Directory.GetFiles(folderPath, "*", SearchOption.TopDirectoryOnly);

            List<SearchedFile> searchedFiles = new List<SearchedFile>();

            // The cutoff is six hours before the current UTC time, and only the backup walk
            // applies it.
            DateTime twelveHoursAgo = DateTime.UtcNow.AddHours(-6);

            foreach (var file in files)
            {
                DateTime lastWriteTime = File.GetLastWriteTimeUtc(file);

                // In the primary folder every file is kept. In the backup folder a file is kept
                // only if it was written at or after the cutoff: at 12:00 UTC, a file written at
                // 06:00 is kept and one written at 05:59 is dropped.
                if (!isBackupFolder || twelveHoursAgo <= lastWriteTime)
                {
                    // FolderName receives the full folder path, and UpsertDataFileAsync matches on
                    // that path.
                    searchedFiles.Add(new SearchedFile
                    {
                        FolderName = folderPath,
                        FileName = Path.GetFileName(file),
                        LastModifiedDateTime = lastWriteTime
                    });
                }
            }

            return searchedFiles;
        }

        protected virtual async Task SaveFolderAsync(SearchedFolder searchedFolder)
        {
            // Folder paths are lowercased on both sides, so a path that differs only in case
            // matches the same row, while Section must match exactly.
            var folder = await this._unitOfWork.DataFolderRepository.Get()
                .Where(x => x.Folder.ToLower() == searchedFolder.Folder.ToLower())
                .Where(x => x.Section == this.Section)
                .FirstOrDefaultAsync();

            if (folder is not null)
            {
                folder.LastModifiedDateTime = searchedFolder.LastModifiedDateTime;
                // The stored child tree is replaced wholesale by the newly walked tree rather than
                // merged with it.
                folder.Folders = searchedFolder.Folders;
            }
            else
            {
                this._unitOfWork.DataFolderRepository.Insert(new()
                {
                    FolderName = searchedFolder.FolderName,
                    Folder = searchedFolder.Folder,
                    LastModifiedDateTime = searchedFolder.LastModifiedDateTime,
                    Folders = searchedFolder.Folders,
                    Section = this.Section!
                });
            }

            // Saves right away, separately from the file saves that follow.
            await this._unitOfWork.SaveAsync();
        }

        protected virtual async Task SaveFilesAsync(List<SearchedFile> searchedFiles)
        {
            // Each file runs its own lookup query, but changes are saved only once after the loop,
            // so all file inserts and updates are committed together.
            foreach (var searchedFile in searchedFiles)
            {
                await this.UpsertDataFileAsync(searchedFile);
            }

            await this._unitOfWork.SaveAsync();
        }

        protected virtual async Task UpsertDataFileAsync(SearchedFile searchedFile)
        {
            // Matches on folder path, file name and section, all lowercased, so a file whose name
            // changes only in case still maps to the same row.
            var dataFile = await this._unitOfWork.DataFileRepository.Get()
                 .Where(dataFile => dataFile.FolderName.ToLower() == searchedFile.FolderName.ToLower())
                 .Where(dataFile => dataFile.FileName.ToLower() == searchedFile.FileName.ToLower())
                 .Where(dataFile => dataFile.Section.ToLower() == this.Section!.ToLower())
                 .FirstOrDefaultAsync();

            if (dataFile is null)
            {
                // A file not seen before is recorded as Pending.
                this._unitOfWork.DataFileRepository.Insert(new()
                {
                    FolderName = searchedFile.FolderName,
                    FileName = searchedFile.FileName,
                    LastModifiedDateTime = searchedFile.LastModifiedDateTime,
                    ProcessStatus = FileProcessStatus.Pending,
                    Section = this.Section!
                });
            }
            else if (searchedFile.LastModifiedDateTime - dataFile.LastModifiedDateTime > TimeSpan.FromSeconds(1))
            {
                // Only a write time more than one second newer resets the row. With 10:00:00.0
                // stored, a found time of 10:00:00.8 leaves the row unchanged, while 10:00:01.5
                // sets the new time, clears NumberOfAttempts and marks the row Pending again. An
                // older found time also changes nothing.
                dataFile.LastModifiedDateTime = searchedFile.LastModifiedDateTime;
                dataFile.NumberOfAttempts = 0;
                dataFile.ProcessStatus = FileProcessStatus.Pending;
                dataFile.Section = this.Section!;
            }
        }

        private async Task InitializeSourceFileDirectoryAsync()
        {
            // Runs on every ExecuteAsync and looks up by the current Section, which on the first
            // run comes from configuration.
            SourceFileDirectory? sourceFileDirectory = await this._unitOfWork.SourceFileDirectoryRepository.Get()
                .Where(x => x.Section == this.Section)
                .FirstOrDefaultAsync();

            // Seeds the stored row from configuration only when no row exists. Once a row is
            // stored it takes precedence, so later configuration changes to Folder or BackupFolder
            // are not picked up.
            if (sourceFileDirectory is null && this._reportConfigurationsBase is not null)
            {
                sourceFileDirectory = new SourceFileDirectory
                {
                    Folder = this._reportConfigurationsBase.Folder!,
                    BackupFolder = this._reportConfigurationsBase.BackupFolder,
                    Section = this._reportConfigurationsBase.Section!
                };

                this._unitOfWork.SourceFileDirectoryRepository.Insert(sourceFileDirectory);
                await this._unitOfWork.SaveAsync();
            }

            // Replaces the configuration with the row; if there was no row and no configuration,
            // this becomes null and Folder and Section become null too.
            this._sourceFileDirectory = sourceFileDirectory;
        }
    }
}

using Brinotro.Service.CalriRiaor.Domain.UnitOfWorks;
using Brinotro.Service.CalriRiaor.Domain.Workspaces;
using Brinotro.Service.CalriRiaor.Domain.WorkspaceAPI;
using Microsoft.EntityFrameworkCore;
using Microsoft.Extensions.Logging;
using Microsoft.Extensions.Options;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text.RegularExpressions;
using System.Threading;
using System.Threading.Tasks;

namespace Brinotro.Service.CalriRiaor.Domain.DataFiles
{
    /// <summary>
    /// Claim, read and record cycle shared by all report types. Subclasses supply only ReadAsync.
    /// </summary>
    public abstract class ReportExtractionServiceBase : IReportExtractionService
    {
        private const string UploadsWorkspace = "Uploads";

        protected readonly ILogger _logger;

        protected readonly ProcessDataFileBackgroundServiceConfigurations _processDataFileBackgroundServiceConfigurations;
        protected readonly IUnitOfWork _unitOfWork;

        protected readonly ReportConfigurationsBase _reportConfigurations;

        protected readonly IWorkspaceService _workspaceService;

        public ReportExtractionServiceBase(
            ILogger logger,
            IOptions<ProcessDataFileBackgroundServiceConfigurations> processDataFileBackgroundServiceConfigurations,
            IUnitOfWork unitOfWork,
            ReportConfigurationsBase reportConfigurationsBase,
            IWorkspaceService workspaceService)
        {
            _logger = logger;

            _processDataFileBackgroundServiceConfigurations = processDataFileBackgroundServiceConfigurations != null ? processDataFileBackgroundServiceConfigurations.Value : null;

            _unitOfWork = unitOfWork;

            _reportConfigurations = reportConfigurationsBase;

            _workspaceService = workspaceService;
        }

        protected virtual string ReportSection { get { return _reportConfigurations?.Section; } }

        /// <summary>
        /// By Business Logic This will skip the file if it's older than 2024-01-01
        /// </summary>
        /// <param name="dataFile"></param>
        /// <returns></returns>
        protected virtual bool CheckShouldBeSkippedBasedOnLastModifiedDateTime(DataFile dataFile)
        {
            // Uses the machine's local time zone, so a file modified near New Year in UTC may fall
            // on either side of the cutoff.
            return dataFile.LastModifiedDateTime.ToLocalTime().Year < 2024;
        }

        /// <summary>
        /// The stream is copied first because the workspace upload consumes it. The source is then
        /// rewound for the optional copy to disk. A failed disk copy is logged, not thrown.
        /// </summary>
        protected async Task<Guid?> UploadToWorkspaceAsync(Stream stream, string filePath, string uploadFolderPath = null, string fileName = null)
        {
            using var copyFileStream = new MemoryStream();
            await stream.CopyToAsync(copyFileStream);
            copyFileStream.Position = 0;
            fileName = fileName ?? Path.GetFileName(filePath);
            var file = await _workspaceService.UploadAsync(UploadsWorkspace, new FileParameter(copyFileStream, fileName));
            if (!string.IsNullOrWhiteSpace(uploadFolderPath))
            {
                try
                {
                    _logger.LogInformation("Uploading to path. Path={Path}", uploadFolderPath);
                    stream.Position = 0; // Move the file pointer of the source stream to its start position.
                    uploadFolderPath = Path.Combine(uploadFolderPath, fileName);
                    await UploadAsync(stream, uploadFolderPath);
                    _logger.LogInformation("Uploaded to path. Path={Path}", uploadFolderPath);
                }
                catch (Exception ex)
                {
                    _logger.LogError(ex, "Error in uploading report. File={File}", filePath);
                }
            }

            return file?.Id;
        }

        private static async Task UploadAsync(Stream stream, string path)
        {
            using var fileStream = File.Create(path);
            await stream.CopyToAsync(fileStream);
        }

        protected abstract Task<string> ReadAsync(Stream stream, string filePath, CancellationToken cancellationToken = default);

        /// <summary>
        /// Returns the number selected before skipping, so the loop can tell whether a full batch
        /// was found.
        /// </summary>
        public virtual async Task<int> ExecuteAsync(CancellationToken cancellationToken = default)
        {
            _logger.LogInformation("Reading report executing.");

            ICollection<DataFile> dataFiles = await GetDataFilesAsync();
            var originalCount = dataFiles.Count;

            _logger.LogInformation("Reading report executing. ProcessingCount={ProcessingCount}", dataFiles.Count);

            dataFiles = await SetInitialFlagAsync(dataFiles);

            await ProcessFilesAsync(dataFiles, cancellationToken);

            return originalCount;
        }

        private Task<List<DataFile>> GetDataFilesAsync()
        {
            var now = DateTimeOffset.UtcNow;
            // Subtracting the expiry moves it into the past, so a non-pending file is picked up
            // again only once its start time is older than now - JobExpiryInSeconds.
            var expiry = now.AddSeconds(-_processDataFileBackgroundServiceConfigurations.JobExpiryInSeconds);
            return _unitOfWork.DataFileRepository.Get()
                .Where(dataFile => dataFile.Section == ReportSection)
                .Where(dataFile => dataFile.ProcessStatus != FileProcessStatus.Completed)
                .Where(dataFile => dataFile.ProcessStatus != FileProcessStatus.Skipped)
                .Where(dataFile => dataFile.ProcessStatus == FileProcessStatus.Pending || dataFile.JobStartDateTime == null || dataFile.JobStartDateTime < expiry)
                .Where(dataFile => dataFile.NumberOfAttempts < _processDataFileBackgroundServiceConfigurations.MaxAttempts)
                .OrderBy(dataFile => dataFile.LastModifiedDateTime)
                .Take(_processDataFileBackgroundServiceConfigurations.BatchSize)
                .ToListAsync();
        }

        /// <summary>
        /// Claims the batch with a single save before any reading starts. Skipped files still count
        /// an attempt and are never returned for processing.
        /// </summary>
        private async Task<ICollection<DataFile>> SetInitialFlagAsync(ICollection<DataFile> dataFiles)
        {
            var now = DateTimeOffset.UtcNow;
            var results = new List<DataFile>();
            foreach (var dataFile in dataFiles)
            {
                dataFile.ProcessStatus = CheckShouldBeSkipped(dataFile) ? FileProcessStatus.Skipped : FileProcessStatus.Processing;
                dataFile.JobStartDateTime = now;
                dataFile.ProcessedLastModifiedDateTime = dataFile.LastModifiedDateTime;
                dataFile.NumberOfAttempts++;
                if (dataFile.ProcessStatus != FileProcessStatus.Skipped)
                {
                    results.Add(dataFile);
                }
            }

            await _unitOfWork.SaveAsync();

            return results;
        }

        private bool CheckShouldBeSkipped(DataFile dataFile)
        {
            // A file is skipped when its age rule fires or its name fails FileRegex. FileName must
            // not be null when a regex is set.
            return CheckShouldBeSkippedBasedOnLastModifiedDateTime(dataFile) ||
                (!string.IsNullOrEmpty(_reportConfigurations.FileRegex) && !Regex.Match(dataFile.FileName, _reportConfigurations.FileRegex, RegexOptions.IgnoreCase).Success);
        }

        private async Task<int> ProcessFilesAsync(ICollection<DataFile> dataFiles, CancellationToken cancellationToken)
        {
            foreach (var dataFile in dataFiles)
            {
                try
                {
                    await ProcessFileAsync(dataFile, cancellationToken);
                }
                catch (Exception ex)
                {
                    _logger.LogError(ex, "Save ProcessFileAsync failed.");
                }
            }
            return dataFiles.Count;
        }

        private async Task ProcessFileAsync(DataFile dataFile, CancellationToken cancellationToken)
        {
            try
            {
                var filePath = dataFile.FolderName + "/" + dataFile.FileName;
                // FileShare.ReadWrite allows reading a file that another process still has open
                // for writing.
                using var stream = File.Open(filePath, FileMode.Open, FileAccess.Read, FileShare.ReadWrite);
                _logger.LogDebug("Reading report. ReportPath={ReportPath}", filePath);
                var errorMessage = await ReadAsync(stream, filePath, cancellationToken);
                if (!string.IsNullOrEmpty(errorMessage))
                {
                    dataFile.ProcessStatus = FileProcessStatus.Failed;
                    dataFile.ErrorMessage = errorMessage;
                }
                else
                {
                    dataFile.ProcessStatus = FileProcessStatus.Completed;
                }
                await _unitOfWork.SaveAsync();
            }
            catch (DbUpdateConcurrencyException dbUpdateConcurrencyException)
            {
                _logger.LogWarning(dbUpdateConcurrencyException, "Save ProcessFileAsync result DbUpdateConcurrencyException and retry once.");
                var refreshedDataFile = await _unitOfWork.DataFileRepository.GetByIdAsync(dataFile.Id);
                refreshedDataFile.ProcessStatus = dataFile.ProcessStatus;
                refreshedDataFile.ErrorMessage = dataFile.ErrorMessage;
                await _unitOfWork.SaveAsync();
            }
            catch (Exception ex)
            {
                _logger.LogError(ex, "Save ProcessFileAsync result failed.");
                var refreshedDataFile = await _unitOfWork.DataFileRepository.GetByIdAsync(dataFile.Id);
                refreshedDataFile.ProcessStatus = FileProcessStatus.Failed;
                refreshedDataFile.ErrorMessage = ex.Message;
                await _unitOfWork.SaveAsync();
            }
        }
    }
}

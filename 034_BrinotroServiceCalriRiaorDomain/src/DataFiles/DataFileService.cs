/*
 * Puts a stored DataFile back into Pending. The file is loaded through the generic service, its
 * attempt count and job timestamps are cleared, and the change is committed through the unit of
 * work. The updated entity is returned to the caller.
 */
using Brinotro.Core.Domain.Exceptions;
using Brinotro.Service.CalriRiaor.Domain.UnitOfWorks;
using System.Threading.Tasks;
using BrinotroErrorCode = Brinotro.Core.Domain.ErrorCodes.BrinotroErrorCode;

namespace Brinotro.Service.CalriRiaor.Domain.DataFiles
{
    public class DataFileService : IDataFileService
    {
        private readonly Core.Domain.Services.IGenericService<DataFile> _genericFileService;
        private readonly IUnitOfWork _unitOfWork;

        public DataFileService(
            Core.Domain.Services.IGenericService<DataFile> genericService,
            IUnitOfWork unitOfWork)
        {
            _genericFileService = genericService;
            _unitOfWork = unitOfWork;
        }

        /// <summary>
        /// Makes a file eligible again by clearing the attempt count and job times. Throws a 404
        /// BrinotroException if the id is not found.
        /// </summary>
        public async Task<DataFile> ResetToPendingAsync(long id)
        {
            var dataFile = await _genericFileService.GetByIdAsync(id);

            if (dataFile == null)
            {
                // An unknown id surfaces as a 404 with the default error code, and nothing is
                // saved.
                throw new BrinotroException("Status404NotFound", 404, default(BrinotroErrorCode));
            }

            dataFile.ProcessStatus = FileProcessStatus.Pending;
            dataFile.NumberOfAttempts = 0;
            // Assigning default to these nullable DateTimeOffset properties stores null, so the
            // file looks as if it was never picked up or processed.
            dataFile.JobStartDateTime = default;
            dataFile.ProcessedLastModifiedDateTime = default;
            // Because xmin is a concurrency token, this save can fail if another writer changed
            // the row after it was loaded.
            await _unitOfWork.SaveAsync();

            return dataFile;
        }
    }
}

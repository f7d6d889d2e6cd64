/*
 * Keeps one SHA-256 content hash per report type and message identifier. A caller hashes a payload
 * with GenerateHashContent and passes a ReportTrace to UpsertReportTraceAsync. That method loads
 * the matching row and inserts a copy if none exists. It overwrites the hash, publish time and
 * status only when IsHashedMessageSame reports a difference, and it saves through the unit of work
 * in every case. GetReportTraceAsync runs the same lookup and returns the row or null.
 */
using Brinotro.Core.Domain.Services;
using Brinotro.Service.CalriRiaor.Domain.UnitOfWorks;
using Microsoft.EntityFrameworkCore;
using System.Security.Cryptography;
using System.Text;
using System.Text.Json;

namespace Brinotro.Service.CalriRiaor.Domain.ReportTraces;

public class ReportTraceService : IReportTraceService
{
    private readonly IUnitOfWork _unitOfWork;

    public ReportTraceService(
        IGenericService<ReportTrace> genericService,
        IUnitOfWork unitOfWork)
    {
        _unitOfWork = unitOfWork;
    }

    public virtual async Task UpsertReportTraceAsync(ReportTrace reportTrace)
    {
        var existingData = await _unitOfWork.ReportTraceRepository.Get()
            .Where(data => data.ReportType == reportTrace.ReportType)
            .Where(data => data.MessageIdentifier == reportTrace.MessageIdentifier)
            .FirstOrDefaultAsync();

        if (existingData == null)
        {
            _unitOfWork.ReportTraceRepository.Insert(new()
            {
                ReportType = reportTrace.ReportType,
                MessageIdentifier = reportTrace.MessageIdentifier,
                ContentHash = reportTrace.ContentHash,
                LastPublishDateTime = reportTrace.LastPublishDateTime,
                PublishStatus = reportTrace.PublishStatus
            });
        }
        else if (!IsHashedMessageSame(existingData.ContentHash, reportTrace.ContentHash))
        {
            // Reached only when the hashes differ; when they match, the stored time and status are
            // kept even if the incoming ones differ.
            existingData.ContentHash = reportTrace.ContentHash;
            existingData.LastPublishDateTime = reportTrace.LastPublishDateTime;
            existingData.PublishStatus = reportTrace.PublishStatus;
        }

        // Called on every path; when the hashes matched, no entity was changed before this save.
        await _unitOfWork.SaveAsync();
    }

    public virtual Task<ReportTrace?> GetReportTraceAsync(string reportType, string messageIdentifier)
    {
        return _unitOfWork.ReportTraceRepository.Get()
            .Where(data => data.ReportType == reportType)
            .Where(data => data.MessageIdentifier == messageIdentifier)
            .FirstOrDefaultAsync();
    }

    public byte[] GenerateHashContent(object data)
    {
        // UnicodeEncoding is UTF-16 little-endian, so each JSON character becomes two bytes; the
        // hash is not that of the UTF-8 JSON text.
        UnicodeEncoding ByteConverter = new UnicodeEncoding();
        byte[] dataToHash = ByteConverter.GetBytes(JsonSerializer.Serialize(data));
        using SHA256 hashValue = SHA256.Create();
        // The result is always 32 bytes; two objects hash equal only if they serialize to
        // identical JSON, property order included.
        byte[] hashedData = hashValue.ComputeHash(dataToHash);
        return hashedData;
    }

    public bool IsHashedMessageSame(byte[] existingMessage, byte[] newMessage)
    {
        var isSame = true;

        // Compares every index of existingMessage with the same index of newMessage and does not
        // stop at the first mismatch; for example, two 32-byte hashes that differ in one byte give
        // false.
        for (var i = 0; i < existingMessage.Length; i++)
        {
            if (existingMessage[i] != newMessage[i])
            {
                isSame = false;
            }
        }

        return isSame;
    }
}

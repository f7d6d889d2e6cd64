/*
 * Entity for one report trace row, holding a report type and message identifier pair, a content
 * hash, the last publish time and a publish status.
 */
using Brinotro.Core.Domain.Entities;
using Microsoft.EntityFrameworkCore;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace Brinotro.Service.CalriRiaor.Domain.ReportTraces;


/// <summary>
/// The unique index means a lookup by type and identifier matches at most one row; PublishStatus
/// has its own index.
/// </summary>
[Table(nameof(ReportTrace))]
[Index(nameof(ReportType), nameof(MessageIdentifier), IsUnique = true)]
[Index(nameof(PublishStatus))]
public class ReportTrace : IPosgresEntitiy
{
   
    [Key]
    [DatabaseGenerated(DatabaseGeneratedOption.Identity)]
    public long Id { get; set; }


    public string? ReportType { get; set; }

   
    public string? MessageIdentifier { get; set; }

   
    public byte[] ContentHash { get; set; }

    public DateTimeOffset LastPublishDateTime { get; set; }

    public PublishStatus PublishStatus { get; set; }

    /// <summary>
    /// Maps PostgreSQL's xmin system column as a row version, so a save fails the concurrency check
    /// if the row changed since it was loaded; this needs OnModelCreating to be called while
    /// building the model.
    /// </summary>
    [ConcurrencyCheck]
    public uint xmin { get; set; }

    public static void OnModelCreating(ModelBuilder modelBuilder)
    {
        modelBuilder.Entity<ReportTrace>().Property(e => e.xmin).IsRowVersion();
    }
}

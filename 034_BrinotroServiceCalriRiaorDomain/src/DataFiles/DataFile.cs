/*
 * Maps one tracked file row in table DataFile, keyed by an identity id. A unique index on Section,
 * FolderName and FileName records each file once per section and folder, and plain indexes on
 * Section and ProcessStatus serve lookups. The xmin property is configured as the row version, so
 * EF Core detects a concurrent change to the same row instead of silently overwriting it.
 */
using Brinotro.Core.Domain.Entities;
using Microsoft.EntityFrameworkCore;
using System;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace Brinotro.Service.CalriRiaor.Domain.DataFiles
{
    [Table("DataFile")]
    [Index(nameof(Section), nameof(FolderName), nameof(FileName), IsUnique = true)]
    [Index(nameof(Section), IsUnique = false)]
    [Index(nameof(ProcessStatus), IsUnique = false)]
    public class DataFile : IPosgresEntitiy
    {
        [Key]
        [DatabaseGenerated(DatabaseGeneratedOption.Identity)]
        public long Id { get; set; }

        public string FolderName { get; set; }

        [StringLength(512)]
        public string Section { get; set; }

        [StringLength(255)]
        public string FileName { get; set; }

        public DateTimeOffset LastModifiedDateTime { get; set; }

        public DateTimeOffset? JobStartDateTime { get; set; }

        public DateTimeOffset? ProcessedLastModifiedDateTime { get; set; }

        public FileProcessStatus ProcessStatus { get; set; }

        public string ErrorMessage { get; set; }

        /// <summary>
        /// DataFileService sets this back to 0 when the file is reset to Pending.
        /// </summary>
        public int NumberOfAttempts { get; set; }

        [ConcurrencyCheck]
        public uint xmin { get; set; }

        /// <summary>
        /// Called from CalriRiaorDbContext.OnModelCreating; it ties xmin to the PostgreSQL system
        /// column used for optimistic concurrency.
        /// </summary>
        public static void OnModelCreating(ModelBuilder modelBuilder)
        {
            modelBuilder.Entity<DataFile>()
                .Property(e => e.xmin).IsRowVersion();
        }
    }
}

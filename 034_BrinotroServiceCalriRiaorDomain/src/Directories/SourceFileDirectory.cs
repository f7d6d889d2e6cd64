/*
 * Entity Framework Core entity for the SourceFileDirectory table, pairing a folder and a backup
 * folder with a Section that the unique index allows only once. xmin is a concurrency token:
 * OnModelCreating marks it as a row version, so an update with a stale value fails. Being static,
 * OnModelCreating has to be called from the context's model building to take effect.
 */
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;
using Brinotro.Core.Domain.Entities;
using Microsoft.EntityFrameworkCore;

namespace Brinotro.Service.CalriRiaor.Domain.Directories
{
    [Table("SourceFileDirectory")]
    [Index(nameof(Section), IsUnique = true)]
    public class SourceFileDirectory : ISourceFileDirectory
    {

        [Key]
        public long Id { get; set; }
        public string Folder { get; set; }
        public string BackupFolder { get; set; }
        public string Section { get; set; }
        [ConcurrencyCheck]
        public uint xmin { get; set; }

        public static void OnModelCreating(ModelBuilder modelBuilder)
        {
            modelBuilder.Entity<SourceFileDirectory>()
                .Property(e => e.xmin).IsRowVersion();
        }
    }
}

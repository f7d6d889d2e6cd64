/*
 * Stores one scanned folder per section and path in table DataFolder, unique on Section plus
 * Folder, with plain indexes on FolderName and Section. Nested subfolders are kept in a single
 * jsonb column rather than a child table. As with DataFile, xmin is the row version used for
 * optimistic concurrency.
 */
using Brinotro.Core.Domain.Entities;
using Microsoft.EntityFrameworkCore;
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace Brinotro.Service.CalriRiaor.Domain.DataFolders
{
    [Table("DataFolder")]
    [Index(nameof(Section), nameof(Folder), IsUnique = true)]
    [Index(nameof(FolderName), IsUnique = false)]
    [Index(nameof(Section), IsUnique = false)]
    public class DataFolder : FolderBase, IPosgresEntitiy
    {
        [Key]
        [DatabaseGenerated(DatabaseGeneratedOption.Identity)]
        public long Id { get; set; }

        [StringLength(512)]
        public string Section { get; set; }

        /// <summary>
        /// The overrides of FolderBase members only add the column length limits and jsonb mapping
        /// for this table.
        /// </summary>
        [StringLength(5000)]
        public override string Folder { get; set; }

        [StringLength(512)]
        public override string FolderName { get; set; }

        [Column(TypeName = "jsonb")]
        public override ICollection<Folder> Folders { get; set; }

        [ConcurrencyCheck]
        public uint xmin { get; set; }

        public static void OnModelCreating(ModelBuilder modelBuilder)
        {
            modelBuilder.Entity<DataFolder>()
                .Property(e => e.xmin).IsRowVersion();
        }
    }
}

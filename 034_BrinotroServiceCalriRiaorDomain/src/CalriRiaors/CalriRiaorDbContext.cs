/*
 * Exposes the four entity sets through EF Core and builds the model by calling the base setup
 * first, then letting each entity class apply its own configuration through a static
 * OnModelCreating hook.
 */
using Brinotro.Service.CalriRiaor.Domain.DataFiles;
using Brinotro.Service.CalriRiaor.Domain.DataFolders;
using Brinotro.Service.CalriRiaor.Domain.Directories;
using Brinotro.Service.CalriRiaor.Domain.ReportTraces;
using Microsoft.EntityFrameworkCore;

namespace Brinotro.Service.CalriRiaor.Domain.CalriRiaors
{
    public class CalriRiaorDbContext : DbContext
    {
        public CalriRiaorDbContext(DbContextOptions<CalriRiaorDbContext> options) : base(options)
        {
        }

        public virtual DbSet<DataFile> DataFiles { get; set; }

        public virtual DbSet<DataFolder> DataFolders { get; set; }

        public virtual DbSet<ReportTrace> ReportTraces { get; set; }

        public virtual DbSet<SourceFileDirectory> SourceFileDirectories { get; set; }

        protected override void OnModelCreating(ModelBuilder modelBuilder)
        {
            base.OnModelCreating(modelBuilder);

            // Each entity keeps its mapping next to its own definition; DataFile and DataFolder
            // use their hook to mark xmin as the row version.
            DataFile.OnModelCreating(modelBuilder);
            ReportTrace.OnModelCreating(modelBuilder);
            DataFolder.OnModelCreating(modelBuilder);
            SourceFileDirectory.OnModelCreating(modelBuilder);
        }
    }
}

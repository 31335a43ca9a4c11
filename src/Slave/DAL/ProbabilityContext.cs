/*
 * An EF Core context on PostgreSQL through Npgsql, covering slots, probabilities and global
 * parameters. The repositories in ProbabilityRepositoryLibrary share one instance, so a single
 * SaveChanges commits all their staged work. ExecuteSql lets raw statements run without the
 * tracker later returning rows the statement changed.
 */
using Microsoft.EntityFrameworkCore;
using Sellerix.Probability.DAL.Models;
using System.Linq;

namespace Sellerix.Probability.DAL
{
    public class ProbabilityContext : DbContext
    {
        /// <summary>
        /// Read by OnConfiguring whenever the context builds its options.
        /// </summary>
        private readonly string connectionString;

        public ProbabilityContext(string connectionString)
        {
            this.connectionString = connectionString;
        }

        public DbSet<BaseItemSlot> BaseItemSlots { get; set; }

        public DbSet<BaseItemProbability> BaseItemProbabilities { get; set; }

        public DbSet<CustomParameter> CustomParameters { get; set; }

        public int ExecuteSql(string sql)
        {
            // Raw SQL bypasses the change tracker: forget the unchanged entities it may make stale, keep pending changes.
            foreach (var entry in ChangeTracker.Entries().Where(x => x.State == EntityState.Unchanged).ToList())
            {
                // ToList copies the entries first, so changing their state does not alter the
                // sequence being looped over.
                entry.State = EntityState.Detached;
            }
            return Database.ExecuteSqlRaw(sql);
        }

        protected override void OnConfiguring(DbContextOptionsBuilder optionsBuilder) => optionsBuilder.UseNpgsql(connectionString);

        protected override void OnModelCreating(ModelBuilder modelBuilder)
        {
            // One slot row per slot number per dropped item.
            modelBuilder.Entity<BaseItemSlot>().HasKey(x => new { x.DropedBaseItemId, x.Slot });
            // Probabilities hang on a slot through the same pair, and deleting the slot deletes
            // them. StorageTests finds nothing left after slots are deleted.
            modelBuilder.Entity<BaseItemProbability>().HasOne<BaseItemSlot>().WithMany()
                .HasForeignKey(x => new { x.DropedBaseItemId, x.Slot }).OnDelete(DeleteBehavior.Cascade);
            // The type byte is the key.
            modelBuilder.Entity<CustomParameter>().HasKey(x => x.Type);
            // ValueGeneratedNever stores the given enum value as is, instead of letting the
            // database generate the key.
            modelBuilder.Entity<CustomParameter>().Property(x => x.Type).ValueGeneratedNever();
        }
    }
}

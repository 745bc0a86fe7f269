/*
 * EF Core context exposing the four archive entity tables; the provider and connection come only
 * from the options passed to the constructor, since no OnConfiguring override exists.
 */
using Microsoft.EntityFrameworkCore;
using GALREVAN.Filenet.Entities;

namespace GALREVAN.Filenet.DB
{
    public class FilenetDataContext : DbContext
    {
        public FilenetDataContext(DbContextOptions<FilenetDataContext> options) : base(options)
        {
        }

        public DbSet<ArchiveType> ArchiveTypes { get; set; }

        public DbSet<ArchivalFond> ArchivalFonds { get; set; }

        public DbSet<RecordCollection> RecordCollections { get; set; }

        public DbSet<Record> Records { get; set; }
    }
}

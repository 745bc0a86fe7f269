/*
 * An xUnit class fixture that gives each test class one in-memory SQLite database and a service
 * provider whose data context is bound to it. The constructor opens the connection, builds the
 * provider and creates the schema, in that order. Get resolves services from the provider.
 * SeedAsync saves a fond, an archive type and a collection linked to both, under the given
 * application. Dispose releases the provider and then the connection, which ends the database.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using Microsoft.Data.Sqlite;
using Microsoft.EntityFrameworkCore;
using Microsoft.EntityFrameworkCore.Infrastructure;
using Microsoft.Extensions.Configuration;
using Microsoft.Extensions.DependencyInjection;
using Microsoft.Extensions.DependencyInjection.Extensions;
using GALREVAN.Filenet.Business.Services.Interfaces;
using GALREVAN.Filenet.DB;
using GALREVAN.Filenet.Entities;

namespace GALREVAN.Filenet.Business.Tests
{
    // The services as a caller registers them, with SQLite in-memory in place of SQL Server.
    public class FilenetFixture : IDisposable
    {
        /// <summary>
        /// The database exists only while this connection stays open. Because xUnit makes one
        /// fixture per test class, each test class gets its own database.
        /// </summary>
        private readonly SqliteConnection _connection = new SqliteConnection("Data Source=:memory:");
        private readonly ServiceProvider _provider;

        public FilenetFixture()
        {
            // Opened before any context uses it. EF does not close a connection that was already
            // open when it was handed over, so the data survives between contexts.
            _connection.Open();
            var services = new ServiceCollection().RegisterFilenetServiceComponents(Configuration());
            services.RemoveAll<DbContextOptions<FilenetDataContext>>();
            services.RemoveAll<IDbContextOptionsConfiguration<FilenetDataContext>>();
            // The options are scoped but resolved from the root provider, so they act as one
            // shared instance. The transient context gives each resolve its own context over the
            // same connection.
            services.AddDbContext<FilenetDataContext>(o => o.UseSqlite(_connection), ServiceLifetime.Transient, ServiceLifetime.Scoped);
            _provider = services.BuildServiceProvider();
            // Creates the tables once, before any test runs.
            Get<FilenetDataContext>().Database.EnsureCreated();
        }

        /// <summary>
        /// Supplies the DBSettings section to the registration. The data context is re-pointed to
        /// the SQLite connection above, so tests do not connect with this string.
        /// </summary>
        public static IConfiguration Configuration()
        {
            return new ConfigurationBuilder()
                .AddInMemoryCollection(new Dictionary<string, string> { ["DBSettings:ConnectionString"] = "Data Source=filenet;Initial Catalog=Filenet" })
                .Build();
        }

        // A fresh service (and data context) for each call, as a web request gets it; the cache is shared.
        public T Get<T>()
        {
            return _provider.GetRequiredService<T>();
        }

        /// <summary>
        /// Uses the name as the fond code, the type code and the collection number. The titles
        /// become "{name} fond", "{name} type" and "{name} collection", which the tests search and
        /// assert on. The fond is given no RecordPeriod, and each save uses a random user id.
        /// </summary>
        public async Task<(ArchivalFond Fond, ArchiveType ArchiveType, RecordCollection Collection)> SeedAsync(Guid applicationId, string name, string status = "OPEN")
        {
            var fond = await Get<IArchivalFondService>().SaveAsync(applicationId, new ArchivalFond { Name = $"{name} fond", Code = name }, Guid.NewGuid());
            var archiveType = await Get<IArchiveTypeService>().SaveAsync(Guid.NewGuid(), applicationId, new ArchiveType { Name = $"{name} type", Code = name });
            var collection = await Get<IRecordCollectionService>().SaveAsync(applicationId,
                new RecordCollection { FondId = fond.FondId, ArchiveTypeId = archiveType.ArchiveTypeId, Title = $"{name} collection", RecordCollectionNumber = name, Status = status }, Guid.NewGuid());
            return (fond, archiveType, collection);
        }

        public void Dispose()
        {
            // The provider goes first so the contexts it created are disposed while the connection
            // is still open.
            _provider.Dispose();
            _connection.Dispose();
        }
    }
}

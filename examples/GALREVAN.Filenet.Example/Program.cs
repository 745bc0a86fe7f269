/*
 * Runs one end-to-end pass over the Filenet services. It registers them from an in-memory
 * configuration, moves the data context onto one open in-memory SQLite connection and creates the
 * schema. It then saves a fond, an archive type, a collection linked to both, and two records in
 * that collection. It prints the listings, a text search, the reports, and the totals before and
 * after deleting one record. The connection is the only state the calls share, so it must stay
 * open until Main returns.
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
using GALREVAN.Filenet.Business;
using GALREVAN.Filenet.Business.Interfaces;
using GALREVAN.Filenet.Business.Models;
using GALREVAN.Filenet.Business.Services.Interfaces;
using GALREVAN.Filenet.DB;
using GALREVAN.Filenet.Entities;

namespace GALREVAN.Filenet.Example
{
    public class Program
    {
        public static async Task Main()
        {
            var configuration = new ConfigurationBuilder()
                .AddInMemoryCollection(new Dictionary<string, string> { ["DBSettings:ConnectionString"] = "Data Source=:memory:" })
                .Build();
            var services = new ServiceCollection().RegisterFilenetServiceComponents(configuration);

            // SQLite stands in for SQL Server, which this machine lacks.
            using var connection = new SqliteConnection(configuration["DBSettings:ConnectionString"]);
            // An in-memory SQLite database lives only while its connection is open, and each new
            // connection starts empty. Opening it once and handing the connection object to EF,
            // rather than the string, keeps every data context on the same database.
            connection.Open();
            // Drops the context options the registration set up, so that only the SQLite options
            // added below take effect.
            services.RemoveAll<DbContextOptions<FilenetDataContext>>();
            // EF Core builds the options by applying every registered configuration action, so an
            // earlier one left here would still run alongside UseSqlite.
            services.RemoveAll<IDbContextOptionsConfiguration<FilenetDataContext>>();
            // The context is transient and its options are scoped. Resolved from the root provider
            // without a scope, the scoped options act as one shared instance while each resolve
            // gets a new context.
            services.AddDbContext<FilenetDataContext>(o => o.UseSqlite(connection), ServiceLifetime.Transient, ServiceLifetime.Scoped);

            using var provider = services.BuildServiceProvider();
            // Must run before any service call, because the in-memory database starts with no
            // tables.
            provider.GetRequiredService<FilenetDataContext>().Database.EnsureCreated();

            // Every call below passes this id. Data saved under it is invisible to other
            // application ids, as the tests check, so a random value starts from empty data.
            var applicationId = Guid.NewGuid();
            var userId = Guid.NewGuid();
            var recordService = provider.GetRequiredService<IRecordService>();
            var reportService = provider.GetRequiredService<IReportService>();

            // The fond service takes the application id first and the user id last.
            var fond = await provider.GetRequiredService<IArchivalFondService>().SaveAsync(applicationId,
                new ArchivalFond { Name = "City Council", Code = "F01", RecordPeriod = "1990-2000" }, userId);
            // The archive type service takes the user id first. Both arguments are Guids, so
            // swapping them with the fond order would still compile.
            var archiveType = await provider.GetRequiredService<IArchiveTypeService>().SaveAsync(userId, applicationId,
                new ArchiveType { Name = "Administrative", Code = "ADM" });
            // The fond and archive type ids come back from the saves above, which assign them, so
            // this call must follow them.
            var collection = await provider.GetRequiredService<IRecordCollectionService>().SaveAsync(applicationId,
                new RecordCollection { FondId = fond.FondId, ArchiveTypeId = archiveType.ArchiveTypeId, Title = "Council minutes", RecordCollectionNumber = "RC-001", Status = "OPEN", StartEnd = "1990-1995" }, userId);
            Console.WriteLine($"Saved fond {fond.Code}, archive type {archiveType.Code}, record collection {collection.RecordCollectionNumber}");

            // The ACL is JSON with a null ObjectId. RecordServiceTests shows the stored copy gets
            // the new RecordId as its ObjectId while Readers is kept.
            var minutes = await recordService.SaveAsync(applicationId,
                new Record { FondId = fond.FondId, RecordCollectionId = collection.RecordCollectionId, ArchiveTypeId = archiveType.ArchiveTypeId, Title = "Minutes 1990", ACL = "{\"ObjectId\":null,\"Readers\":[\"clerk\"]}" }, userId);
            var budget = await recordService.SaveAsync(applicationId,
                new Record { FondId = fond.FondId, RecordCollectionId = collection.RecordCollectionId, ArchiveTypeId = archiveType.ArchiveTypeId, Title = "Budget 1991" }, userId);
            Console.WriteLine($"Record {minutes.Title} ACL: {minutes.ACL}");

            // "+Title" means ascending by Title and "-Title" descending. Each listed row carries
            // the fond, collection and archive type names looked up from the record's ids.
            var records = await recordService.GetAllAsync(applicationId, new RecordQueryModel { Sort = "+Title" });
            foreach (var record in records.Content)
            {
                Console.WriteLine($"Record {record.Title}: fond {record.FondName}, collection {record.RecordCollectionName}, type {record.ArchiveName}");
            }

            // The term "minutes" matches the title "Council minutes". TotalFiles counts the
            // records in a collection, so both records saved above give 2 here.
            var collections = await provider.GetRequiredService<IRecordCollectionService>().GetAllAsync(applicationId,
                new RecordCollectionQueryModel { ListTextSearch = new List<string> { "minutes" } });
            foreach (var item in collections.Content)
            {
                Console.WriteLine($"Collection found by 'minutes': {item.Title} in {item.FondName}, type {item.ArchiveTypeName}, {item.TotalFiles} files");
            }

            foreach (var item in await reportService.ReportArchiveType(applicationId))
            {
                Console.WriteLine($"Report: {item.ArchiveTypeName} has {item.NumberOfRecordCollection} record collection(s)");
            }
            // The data saved above holds one archive type, one fond, one collection and two
            // records. The totals are printed again after the delete so the drop in the record
            // count shows.
            var total = await reportService.ReportTotal(applicationId);
            Console.WriteLine($"Totals: {total.TotalArchiveType} types, {total.TotalArchivalFond} fonds, {total.TotalRecordCollection} collections, {total.TotalRecord} records");

            await recordService.DeleteAsync(applicationId, budget.RecordId);
            total = await reportService.ReportTotal(applicationId);
            Console.WriteLine($"Totals after deleting {budget.Title}: {total.TotalArchiveType} types, {total.TotalArchivalFond} fonds, {total.TotalRecordCollection} collections, {total.TotalRecord} records");
        }
    }
}

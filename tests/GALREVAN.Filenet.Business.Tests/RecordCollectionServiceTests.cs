/*
 * Tests IRecordCollectionService on seeds from the fixture, each test under a random application
 * id. Listing checks cover the fond and type names resolved into each row, the count of records
 * per collection, and filters by type, fond, status and search terms. Further tests check that
 * GetAsync follows updates and deletes, and that ids from another application read as null but
 * throw on save and delete.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using GALREVAN.Filenet.Business.Models;
using GALREVAN.Filenet.Business.Services.Interfaces;
using GALREVAN.Filenet.Entities;
using Xunit;
using Record = GALREVAN.Filenet.Entities.Record;

namespace GALREVAN.Filenet.Business.Tests
{
    public class RecordCollectionServiceTests : IClassFixture<FilenetFixture>
    {
        private readonly FilenetFixture _fixture;

        public RecordCollectionServiceTests(FilenetFixture fixture)
        {
            _fixture = fixture;
        }

        private IRecordCollectionService Service => _fixture.Get<IRecordCollectionService>();

        [Fact]
        public async Task GetAllAsync_shows_names_and_file_count_and_filters()
        {
            var applicationId = Guid.NewGuid();
            // Collection A stays OPEN and collection B is CLOSED, which the status filter below
            // relies on.
            var a = await _fixture.SeedAsync(applicationId, "A");
            var b = await _fixture.SeedAsync(applicationId, "B", "CLOSED");
            // The same seed under another application. Every query below must leave it out.
            await _fixture.SeedAsync(Guid.NewGuid(), "A");
            foreach (var title in new[] { "Minutes", "Budget" })
            {
                // Two records that set only their collection id, which should make collection A's
                // TotalFiles 2.
                await _fixture.Get<IRecordService>().SaveAsync(applicationId, new Record { RecordCollectionId = a.Collection.RecordCollectionId, Title = title }, Guid.NewGuid());
            }

            // "-RecordCollectionNumber" sorts descending, giving B then A. The other application's
            // A is not listed.
            var all = await Service.GetAllAsync(applicationId, new RecordCollectionQueryModel { Sort = "-RecordCollectionNumber" });
            var byType = await Service.GetAllAsync(applicationId, new RecordCollectionQueryModel { ArchiveTypeId = a.ArchiveType.ArchiveTypeId });
            var byFond = await Service.GetAllAsync(applicationId, new RecordCollectionQueryModel { FondId = b.Fond.FondId });
            // Only A is OPEN, because B was seeded as CLOSED.
            var byStatus = await Service.GetAllAsync(applicationId, new RecordCollectionQueryModel { Status = "OPEN" });
            // "collection" matches both titles, "A collection" and "B collection". "B fond"
            // matches only B's fond name, so requiring both terms leaves B alone.
            var bySearch = await Service.GetAllAsync(applicationId, new RecordCollectionQueryModel { ListTextSearch = new List<string> { "collection", "B fond" } });

            Assert.Equal(new[] { "B", "A" }, all.Content.Select(x => x.RecordCollectionNumber));
            var view = Assert.Single(byType.Content);
            // The names come from the linked fond and archive type, and 2 is the number of records
            // saved into A's collection above.
            Assert.Equal(("A fond", "A type", 2), (view.FondName, view.ArchiveTypeName, view.TotalFiles));
            Assert.Equal("B", Assert.Single(byFond.Content).RecordCollectionNumber);
            Assert.Equal("A", Assert.Single(byStatus.Content).RecordCollectionNumber);
            Assert.Equal("B", Assert.Single(bySearch.Content).RecordCollectionNumber);
        }

        [Fact]
        public async Task SaveAsync_and_the_deletes_keep_GetAsync_in_step_with_the_database()
        {
            var applicationId = Guid.NewGuid();
            var (fond, archiveType, saved) = await _fixture.SeedAsync(applicationId, "A");
            Assert.Equal("A collection", (await Service.GetAsync(applicationId, saved.RecordCollectionId)).Title);

            // Saving with the existing RecordCollectionId changes the title of the same row.
            await Service.SaveAsync(applicationId, new RecordCollection { RecordCollectionId = saved.RecordCollectionId, ApplicationId = applicationId, FondId = fond.FondId, ArchiveTypeId = archiveType.ArchiveTypeId, Title = "Minutes" }, Guid.NewGuid());
            Assert.Equal("Minutes", (await Service.GetAsync(applicationId, saved.RecordCollectionId)).Title);

            Assert.True(await Service.DeleteManyAsync(applicationId, new[] { saved.RecordCollectionId }));
            Assert.Null(await Service.GetAsync(applicationId, saved.RecordCollectionId));

            var other = (await _fixture.SeedAsync(applicationId, "B")).Collection;
            // Reading before deleting makes the later null show that DeleteAsync leaves no earlier
            // read result behind.
            await Service.GetAsync(applicationId, other.RecordCollectionId);
            await Service.DeleteAsync(applicationId, other.RecordCollectionId);
            Assert.Null(await Service.GetAsync(applicationId, other.RecordCollectionId));
        }

        [Fact]
        public async Task Unknown_or_foreign_ids_throw_RecordCollectionNotFound()
        {
            var foreign = (await _fixture.SeedAsync(Guid.NewGuid(), "A")).Collection;
            var applicationId = Guid.NewGuid();
            Assert.NotNull(await Service.GetAsync(foreign.ApplicationId, foreign.RecordCollectionId));
            // Under the wrong application GetAsync gives null, while the save and deletes below
            // throw.
            Assert.Null(await Service.GetAsync(applicationId, foreign.RecordCollectionId));

            // Supplying a fond id and a title does not help: an id owned by another application
            // still throws.
            var save = await Assert.ThrowsAsync<ArgumentException>(() => Service.SaveAsync(applicationId, new RecordCollection { RecordCollectionId = foreign.RecordCollectionId, FondId = foreign.FondId, Title = "Minutes" }, Guid.NewGuid()));
            var delete = await Assert.ThrowsAsync<ArgumentException>(() => Service.DeleteAsync(applicationId, foreign.RecordCollectionId));
            var deleteMany = await Assert.ThrowsAsync<ArgumentException>(() => Service.DeleteManyAsync(applicationId, new[] { Guid.NewGuid() }));

            Assert.All(new[] { save, delete, deleteMany }, x => Assert.Equal(IRecordCollectionService.Message_RecordCollectionNotFound, x.Message));
        }
    }
}

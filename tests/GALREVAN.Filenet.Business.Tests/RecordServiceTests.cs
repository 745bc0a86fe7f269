/*
 * Tests IRecordService on fixture seeds, each test under its own random application id. They check
 * the fond, collection and type names resolved into listed records, and filters by type, fond,
 * collection and search terms. They also check the ACL's ObjectId being set to the record id on
 * save. The rest cover GetAsync across updates and deletes and the not-found error for ids outside
 * the application.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text.Json;
using System.Threading.Tasks;
using GALREVAN.Filenet.Business.Models;
using GALREVAN.Filenet.Business.Services.Interfaces;
using GALREVAN.Filenet.Entities;
using Xunit;
using Record = GALREVAN.Filenet.Entities.Record;

namespace GALREVAN.Filenet.Business.Tests
{
    public class RecordServiceTests : IClassFixture<FilenetFixture>
    {
        private readonly FilenetFixture _fixture;

        public RecordServiceTests(FilenetFixture fixture)
        {
            _fixture = fixture;
        }

        private IRecordService Service => _fixture.Get<IRecordService>();

        /// <summary>
        /// Links the record to all three entities of one seed, so listings can resolve every name.
        /// </summary>
        private Task<Record> SaveAsync(Guid applicationId, (ArchivalFond Fond, ArchiveType ArchiveType, RecordCollection Collection) seed, string title)
        {
            return Service.SaveAsync(applicationId, new Record { FondId = seed.Fond.FondId, ArchiveTypeId = seed.ArchiveType.ArchiveTypeId, RecordCollectionId = seed.Collection.RecordCollectionId, Title = title }, Guid.NewGuid());
        }

        [Fact]
        public async Task GetAllAsync_shows_fond_collection_and_type_names_and_filters()
        {
            var applicationId = Guid.NewGuid();
            var a = await _fixture.SeedAsync(applicationId, "A");
            var b = await _fixture.SeedAsync(applicationId, "B");
            await SaveAsync(applicationId, a, "Minutes");
            await SaveAsync(applicationId, b, "Budget");
            // A record linked only to A's fond, with no collection or archive type.
            await Service.SaveAsync(applicationId, new Record { FondId = a.Fond.FondId, Title = "Letters" }, Guid.NewGuid());
            // Saved under another application although it reuses A's ids. It must still be missing
            // from every listing below.
            await SaveAsync(Guid.NewGuid(), a, "Minutes");

            // "-Title" gives Minutes, Letters, Budget; the record from the other application is
            // not counted.
            var all = await Service.GetAllAsync(applicationId, new RecordQueryModel { Sort = "-Title" });
            // Letters has no archive type, so filtering by A's type leaves only Minutes.
            var byType = await Service.GetAllAsync(applicationId, new RecordQueryModel { ArchiveTypeId = a.ArchiveType.ArchiveTypeId });
            // Minutes and Letters both carry A's fond. The assertion sorts titles itself because
            // this query sets no Sort.
            var byFond = await Service.GetAllAsync(applicationId, new RecordQueryModel { FondId = a.Fond.FondId });
            var byCollection = await Service.GetAllAsync(applicationId, new RecordQueryModel { RecordCollectionId = b.Collection.RecordCollectionId });
            // Minutes matches both "A fond" and "A collection". Letters matches only the fond name
            // and Budget matches neither, so requiring every term leaves just Minutes.
            var bySearch = await Service.GetAllAsync(applicationId, new RecordQueryModel { ListTextSearch = new List<string> { "A fond", "A collection" } });

            Assert.Equal(new[] { "Minutes", "Letters", "Budget" }, all.Content.Select(x => x.Title));
            var view = Assert.Single(byType.Content);
            Assert.Equal(("A fond", "A collection", "A type"), (view.FondName, view.RecordCollectionName, view.ArchiveName));
            Assert.Equal(new[] { "Letters", "Minutes" }, byFond.Content.Select(x => x.Title).OrderBy(x => x));
            Assert.Equal("Budget", Assert.Single(byCollection.Content).Title);
            Assert.Equal("Minutes", Assert.Single(bySearch.Content).Title);
        }

        [Fact]
        public async Task SaveAsync_gives_a_new_record_its_id_in_the_ACL_and_keeps_the_other_fields()
        {
            var applicationId = Guid.NewGuid();

            // A record with no fond, collection or archive type can be saved. Its ACL names no
            // ObjectId and holds one extra property.
            var saved = await Service.SaveAsync(applicationId, new Record { Title = "Minutes", ACL = "{\"ObjectId\":null,\"Readers\":[\"clerk\"]}" }, Guid.NewGuid());

            var acl = JsonDocument.Parse((await Service.GetAsync(applicationId, saved.RecordId)).ACL).RootElement;
            // The stored ACL's ObjectId is the new RecordId in its string form.
            Assert.Equal(saved.RecordId.ToString(), acl.GetProperty("ObjectId").GetString());
            // The Readers property, which the service has no part in setting, comes back
            // unchanged.
            Assert.Equal("clerk", acl.GetProperty("Readers")[0].GetString());
        }

        [Fact]
        public async Task SaveAsync_and_the_deletes_keep_GetAsync_in_step_with_the_database()
        {
            var applicationId = Guid.NewGuid();
            var saved = await Service.SaveAsync(applicationId, new Record { Title = "Minutes" }, Guid.NewGuid());
            Assert.Equal("Minutes", (await Service.GetAsync(applicationId, saved.RecordId)).Title);

            // Saving with the existing RecordId retitles the same record.
            await Service.SaveAsync(applicationId, new Record { RecordId = saved.RecordId, Title = "Budget" }, Guid.NewGuid());
            Assert.Equal("Budget", (await Service.GetAsync(applicationId, saved.RecordId)).Title);

            await Service.DeleteAsync(applicationId, saved.RecordId);
            Assert.Null(await Service.GetAsync(applicationId, saved.RecordId));

            var other = await Service.SaveAsync(applicationId, new Record { Title = "Letters" }, Guid.NewGuid());
            // Reading before deleting makes the later null show that DeleteManyAsync leaves no
            // earlier read result behind.
            await Service.GetAsync(applicationId, other.RecordId);
            Assert.True(await Service.DeleteManyAsync(applicationId, new[] { other.RecordId }));
            Assert.Null(await Service.GetAsync(applicationId, other.RecordId));
        }

        [Fact]
        public async Task Unknown_or_foreign_ids_throw_RecordNotFound()
        {
            var foreign = await Service.SaveAsync(Guid.NewGuid(), new Record { Title = "Minutes" }, Guid.NewGuid());
            var applicationId = Guid.NewGuid();
            Assert.NotNull(await Service.GetAsync(foreign.ApplicationId, foreign.RecordId));
            // For another application's record, GetAsync gives null instead of throwing.
            Assert.Null(await Service.GetAsync(applicationId, foreign.RecordId));

            // SaveAsync with a RecordId owned by another application throws rather than inserting.
            var save = await Assert.ThrowsAsync<ArgumentException>(() => Service.SaveAsync(applicationId, new Record { RecordId = foreign.RecordId }, Guid.NewGuid()));
            // A random id that was never saved makes DeleteAsync throw.
            var delete = await Assert.ThrowsAsync<ArgumentException>(() => Service.DeleteAsync(applicationId, Guid.NewGuid()));
            var deleteMany = await Assert.ThrowsAsync<ArgumentException>(() => Service.DeleteManyAsync(applicationId, new[] { foreign.RecordId }));

            Assert.All(new[] { save, delete, deleteMany }, x => Assert.Equal(IRecordService.Message_RecordNotFound, x.Message));
        }
    }
}

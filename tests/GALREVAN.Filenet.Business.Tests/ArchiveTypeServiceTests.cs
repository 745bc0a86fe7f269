/*
 * Tests IArchiveTypeService against the shared fixture database, with a random application id per
 * test to keep the tests' rows apart. The tests check term search across an application's types,
 * descending sort with paging, and that GetAsync follows saves, updates and both kinds of delete.
 * They also check that ids from other applications give null on read but throw on save and delete.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using GALREVAN.Filenet.Business.Models;
using GALREVAN.Filenet.Business.Services.Interfaces;
using GALREVAN.Filenet.Entities;
using Xunit;

namespace GALREVAN.Filenet.Business.Tests
{
    public class ArchiveTypeServiceTests : IClassFixture<FilenetFixture>
    {
        private readonly FilenetFixture _fixture;

        public ArchiveTypeServiceTests(FilenetFixture fixture)
        {
            _fixture = fixture;
        }

        private IArchiveTypeService Service => _fixture.Get<IArchiveTypeService>();

        /// <summary>
        /// This service's SaveAsync takes the user id first and the application id second. The
        /// helper fills the user id with a random value.
        /// </summary>
        private Task<ArchiveType> SaveAsync(Guid applicationId, string name, string code, string description = null)
        {
            return Service.SaveAsync(Guid.NewGuid(), applicationId, new ArchiveType { Name = name, Code = code, Description = description });
        }

        [Fact]
        public async Task GetAllAsync_lists_the_application_types_matching_every_search_term()
        {
            var applicationId = Guid.NewGuid();
            await SaveAsync(applicationId, "Maps North", "M1");
            await SaveAsync(applicationId, "Maps South", "M2");
            await SaveAsync(applicationId, "Photos", "P1", "North photos");
            // The same name and code under another application, which must not be counted by the
            // searches below.
            await SaveAsync(Guid.NewGuid(), "Maps North", "M1");

            // "Maps" matches "Maps North" and "Maps South" but not "Photos", giving a total of 2.
            var maps = await Service.GetAllAsync(applicationId, new ArchiveTypeQueryModel { ListTextSearch = new List<string> { "Maps" } });
            // Every term must match. "M1" matches only the code of Maps North, and "North" rules
            // out Maps South. Photos fails "M1", so exactly one type is left.
            var mapsNorth = await Service.GetAllAsync(applicationId, new ArchiveTypeQueryModel { ListTextSearch = new List<string> { "M1", "North" } });

            Assert.Equal(2, maps.TotalRecords);
            Assert.Equal("Maps North", Assert.Single(mapsNorth.Content).Name);
        }

        [Fact]
        public async Task GetAllAsync_sorts_descending_and_returns_the_asked_page_with_the_total()
        {
            var applicationId = Guid.NewGuid();
            await SaveAsync(applicationId, "B", "2");
            await SaveAsync(applicationId, "C", "3");
            await SaveAsync(applicationId, "A", "1");

            // "-Name" orders the types C, B, A. Page 2 of size 1 skips one row and returns B, and
            // TotalRecords is still 3.
            var page = await Service.GetAllAsync(applicationId, new ArchiveTypeQueryModel { Sort = "-Name", PageSize = 1, CurrentPage = 2 });

            Assert.Equal("B", Assert.Single(page.Content).Name);
            Assert.Equal(3, page.TotalRecords);
        }

        [Fact]
        public async Task SaveAsync_and_the_deletes_keep_GetAsync_in_step_with_the_database()
        {
            var applicationId = Guid.NewGuid();
            var userId = Guid.NewGuid();
            var saved = await Service.SaveAsync(userId, applicationId, new ArchiveType { Name = "Maps" });
            // A save with no ArchiveTypeId is an insert and gets a newly assigned, non-empty id.
            Assert.NotEqual(Guid.Empty, saved.ArchiveTypeId);
            Assert.Equal(userId, saved.CreatedByUserId);
            Assert.Equal("Maps", (await Service.GetAsync(applicationId, saved.ArchiveTypeId)).Name);

            // Saving with the existing id renames the same type instead of adding a second one.
            await Service.SaveAsync(userId, applicationId, new ArchiveType { ArchiveTypeId = saved.ArchiveTypeId, Name = "Plans" });
            Assert.Equal("Plans", (await Service.GetAsync(applicationId, saved.ArchiveTypeId)).Name);

            await Service.DeleteAsync(applicationId, saved.ArchiveTypeId);
            Assert.Null(await Service.GetAsync(applicationId, saved.ArchiveTypeId));

            var first = await SaveAsync(applicationId, "First", "1");
            var second = await SaveAsync(applicationId, "Second", "2");
            // The read before the delete checks that DeleteManyAsync does not leave a stale result
            // that GetAsync would return afterwards.
            await Service.GetAsync(applicationId, first.ArchiveTypeId);
            Assert.True(await Service.DeleteManyAsync(applicationId, new[] { first.ArchiveTypeId, second.ArchiveTypeId }));
            Assert.Null(await Service.GetAsync(applicationId, first.ArchiveTypeId));
            // An empty query model lists everything in the application. Zero shows that
            // DeleteAsync and DeleteManyAsync together removed every type saved in this test.
            Assert.Equal(0, (await Service.GetAllAsync(applicationId, new ArchiveTypeQueryModel())).TotalRecords);
        }

        [Fact]
        public async Task Unknown_or_foreign_ids_throw_ArchiveTypeNotFound()
        {
            var foreign = await SaveAsync(Guid.NewGuid(), "Maps", "M1");
            var applicationId = Guid.NewGuid();
            Assert.NotNull(await Service.GetAsync(foreign.ApplicationId, foreign.ArchiveTypeId));
            // GetAsync answers null for an id from another application, while the save and deletes
            // below throw for the same kind of id.
            Assert.Null(await Service.GetAsync(applicationId, foreign.ArchiveTypeId));

            var save = await Assert.ThrowsAsync<ArgumentException>(() => Service.SaveAsync(Guid.NewGuid(), applicationId, new ArchiveType { ArchiveTypeId = foreign.ArchiveTypeId }));
            var delete = await Assert.ThrowsAsync<ArgumentException>(() => Service.DeleteAsync(applicationId, Guid.NewGuid()));
            var deleteMany = await Assert.ThrowsAsync<ArgumentException>(() => Service.DeleteManyAsync(applicationId, new[] { foreign.ArchiveTypeId }));

            Assert.All(new[] { save, delete, deleteMany }, x => Assert.Equal(IArchiveTypeService.Message_ArchiveTypeNotFound, x.Message));
        }
    }
}

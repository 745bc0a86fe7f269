/*
 * Tests IArchivalFondService through a class fixture that shares one in-memory database across
 * these tests. Each test therefore saves under its own random application id and sees only its own
 * rows. The tests cover search, default ordering and paging, the save, update and delete round
 * trips as read back by GetAsync, and the not-found error for ids outside the application.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using GALREVAN.Filenet.Business.Models;
using GALREVAN.Filenet.Business.Services.Interfaces;
using GALREVAN.Filenet.Entities;
using Xunit;

namespace GALREVAN.Filenet.Business.Tests
{
    public class ArchivalFondServiceTests : IClassFixture<FilenetFixture>
    {
        private readonly FilenetFixture _fixture;

        public ArchivalFondServiceTests(FilenetFixture fixture)
        {
            _fixture = fixture;
        }

        /// <summary>
        /// Each use resolves a new service with a new data context. Reads after writes therefore go
        /// through the database and the shared cache, not through an entity tracked by the writing
        /// context.
        /// </summary>
        private IArchivalFondService Service => _fixture.Get<IArchivalFondService>();

        [Fact]
        public async Task GetAllAsync_searches_the_application_fonds_ordered_by_code_and_pages()
        {
            var applicationId = Guid.NewGuid();
            await Service.SaveAsync(applicationId, new ArchivalFond { Code = "F2", Name = "Court", RecordPeriod = "1990-2000" }, Guid.NewGuid());
            await Service.SaveAsync(applicationId, new ArchivalFond { Code = "F1", Name = "Council", RecordPeriod = "1990-1995" }, Guid.NewGuid());
            await Service.SaveAsync(applicationId, new ArchivalFond { Code = "F3", Name = "School", RecordPeriod = "2001" }, Guid.NewGuid());
            // A matching fond under another application, whose absence from the search results
            // shows GetAllAsync filters by application id.
            await Service.SaveAsync(Guid.NewGuid(), new ArchivalFond { Code = "F0", Name = "Court", RecordPeriod = "1990" }, Guid.NewGuid());

            // "1990" matches the RecordPeriod of F2 ("1990-2000") and F1 ("1990-1995") but not F3
            // ("2001"). The expected result is F1 before F2 although F2 was saved first, so
            // results with no Sort come back ordered by Code.
            var byPeriod = await Service.GetAllAsync(applicationId, new ArchivalFondModel { ListTextSearch = new List<string> { "1990" } });
            // Ordered by code the fonds are F1, F2, F3. Page 2 of size 2 skips (2-1)*2 = 2 and
            // takes up to 2, leaving only F3, while TotalRecords still counts all 3.
            var page = await Service.GetAllAsync(applicationId, new ArchivalFondModel { PageSize = 2, CurrentPage = 2 });

            Assert.Equal(new[] { "F1", "F2" }, byPeriod.Content.Select(x => x.Code));
            Assert.Equal("F3", Assert.Single(page.Content).Code);
            Assert.Equal(3, page.TotalRecords);
        }

        [Fact]
        public async Task SaveAsync_and_the_deletes_keep_GetAsync_in_step_with_the_database()
        {
            var applicationId = Guid.NewGuid();
            var actorId = Guid.NewGuid();
            var saved = await Service.SaveAsync(applicationId, new ArchivalFond { Name = "Council" }, actorId);
            // On create, SaveAsync fills ApplicationId from its first argument and both audit user
            // ids from its last.
            Assert.Equal((applicationId, actorId, actorId), (saved.ApplicationId, saved.CreatedByUserId, saved.LastModifiedByUserId));
            Assert.Equal("Council", (await Service.GetAsync(applicationId, saved.FondId)).Name);

            // A FondId that already exists makes SaveAsync update that fond instead of inserting a
            // new one.
            await Service.SaveAsync(applicationId, new ArchivalFond { FondId = saved.FondId, Name = "Court" }, Guid.NewGuid());
            Assert.Equal("Court", (await Service.GetAsync(applicationId, saved.FondId)).Name);

            Assert.True(await Service.DeleteManyAsync(applicationId, new[] { saved.FondId }));
            Assert.Null(await Service.GetAsync(applicationId, saved.FondId));

            var other = await Service.SaveAsync(applicationId, new ArchivalFond { Name = "School" }, Guid.NewGuid());
            // Reading the fond through GetAsync before deleting it means the later null shows
            // DeleteAsync leaves no earlier read result behind in the shared cache.
            await Service.GetAsync(applicationId, other.FondId);
            await Service.DeleteAsync(applicationId, other.FondId);
            Assert.Null(await Service.GetAsync(applicationId, other.FondId));
        }

        [Fact]
        public async Task Unknown_or_foreign_ids_throw_ArchivalFondNotFound()
        {
            var foreign = await Service.SaveAsync(Guid.NewGuid(), new ArchivalFond { Name = "Council" }, Guid.NewGuid());
            var applicationId = Guid.NewGuid();

            // The FondId exists, but under another application, so SaveAsync throws instead of
            // updating or inserting.
            var save = await Assert.ThrowsAsync<ArgumentException>(() => Service.SaveAsync(applicationId, new ArchivalFond { FondId = foreign.FondId }, Guid.NewGuid()));
            var delete = await Assert.ThrowsAsync<ArgumentException>(() => Service.DeleteAsync(applicationId, foreign.FondId));
            // An id that was never saved makes DeleteManyAsync throw rather than return false.
            var deleteMany = await Assert.ThrowsAsync<ArgumentException>(() => Service.DeleteManyAsync(applicationId, new[] { Guid.NewGuid() }));

            // The message must equal the constant on the interface exactly, so callers can compare
            // against it.
            Assert.All(new[] { save, delete, deleteMany }, x => Assert.Equal(IArchivalFondService.Message_ArchivalFondNotFound, x.Message));
        }
    }
}

/*
 * Checks that the Filenet registration extension, given the fixture's configuration, produces a
 * provider that resolves the data context on SQL Server and each business service to its concrete
 * class.
 */
using Microsoft.EntityFrameworkCore;
using Microsoft.Extensions.DependencyInjection;
using GALREVAN.Filenet.Business.Implementations;
using GALREVAN.Filenet.Business.Interfaces;
using GALREVAN.Filenet.Business.Services;
using GALREVAN.Filenet.Business.Services.Interfaces;
using GALREVAN.Filenet.DB;
using GALREVAN.Framework.Services;
using Xunit;

namespace GALREVAN.Filenet.Business.Tests
{
    public class RegistrationTests
    {
        [Fact]
        public void RegisterFilenetServiceComponents_wires_the_cache_the_context_and_the_services()
        {
            // A fresh collection is built here rather than using the shared fixture, so the test
            // checks only what the registration extension itself adds; the provider is disposed
            // when the test ends.
            using var provider = new ServiceCollection().RegisterFilenetServiceComponents(FilenetFixture.Configuration()).BuildServiceProvider();

            var context = provider.GetRequiredService<FilenetDataContext>();
            Assert.True(context.Database.IsSqlServer());
            // StartsWith rather than Equal lets extra connection-string settings after the catalog
            // pass.
            Assert.StartsWith("Data Source=filenet;Initial Catalog=Filenet;", context.Database.GetConnectionString());
            // Getting the same instance from two resolutions on the root provider shows the cache
            // is not registered as transient.
            Assert.Same(provider.GetRequiredService<ICacheService>(), provider.GetRequiredService<ICacheService>());
            Assert.IsType<ArchivalFondService>(provider.GetRequiredService<IArchivalFondService>());
            Assert.IsType<ArchiveTypeService>(provider.GetRequiredService<IArchiveTypeService>());
            Assert.IsType<RecordCollectionService>(provider.GetRequiredService<IRecordCollectionService>());
            Assert.IsType<RecordService>(provider.GetRequiredService<IRecordService>());
            Assert.IsType<ReportService>(provider.GetRequiredService<IReportService>());
        }
    }
}

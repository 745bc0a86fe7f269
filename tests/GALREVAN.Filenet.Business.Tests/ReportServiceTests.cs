/*
 * Seeds data through the real business services, then checks that both reports count only the rows
 * of the requested application. Each test makes new application ids, so rows left in the shared
 * fixture by other tests don't change the counts.
 */
using System;
using System.Linq;
using System.Threading.Tasks;
using GALREVAN.Filenet.Business.Interfaces;
using GALREVAN.Filenet.Business.Services.Interfaces;
using GALREVAN.Filenet.Entities;
using Xunit;
using Record = GALREVAN.Filenet.Entities.Record;

namespace GALREVAN.Filenet.Business.Tests
{
    public class ReportServiceTests : IClassFixture<FilenetFixture>
    {
        private readonly FilenetFixture _fixture;

        public ReportServiceTests(FilenetFixture fixture)
        {
            _fixture = fixture;
        }

        private IReportService Service => _fixture.Get<IReportService>();

        [Fact]
        public async Task ReportArchiveType_counts_the_collections_of_each_type_in_the_application()
        {
            var applicationId = Guid.NewGuid();
            var otherApplicationId = Guid.NewGuid();
            var a = await _fixture.SeedAsync(applicationId, "A");
            var b = await _fixture.SeedAsync(applicationId, "B");
            var other = await _fixture.SeedAsync(otherApplicationId, "A");
            // The extra collection uses type A in this application, so the expected counts are A =
            // 1 seeded + 1 = 2 and B = 1 seeded.
            await _fixture.Get<IRecordCollectionService>().SaveAsync(applicationId, new RecordCollection { FondId = b.Fond.FondId, ArchiveTypeId = a.ArchiveType.ArchiveTypeId }, Guid.NewGuid());
            // This collection uses B's type id but belongs to the other application, so B must
            // still count 1.
            await _fixture.Get<IRecordCollectionService>().SaveAsync(otherApplicationId, new RecordCollection { FondId = other.Fond.FondId, ArchiveTypeId = b.ArchiveType.ArchiveTypeId }, Guid.NewGuid());

            var report = await Service.ReportArchiveType(applicationId);

            // Sorting the tuples makes the check independent of the order in which the report
            // returns rows.
            Assert.Equal(new[] { ("A type", 2), ("B type", 1) }, report.Select(x => (x.ArchiveTypeName, x.NumberOfRecordCollection)).OrderBy(x => x));
        }

        [Fact]
        public async Task ReportTotal_counts_types_fonds_collections_and_records_of_the_application()
        {
            var applicationId = Guid.NewGuid();
            await _fixture.SeedAsync(applicationId, "A");
            await _fixture.SeedAsync(Guid.NewGuid(), "B");
            // A third type with no fond or collection raises the type total to 2, while fonds and
            // collections stay at 1.
            await _fixture.Get<IArchiveTypeService>().SaveAsync(Guid.NewGuid(), applicationId, new ArchiveType { Name = "C type" });
            foreach (var title in new[] { "Minutes", "Budget", "Letters" })
            {
                // These records are saved without a collection. The expected record total of 3
                // means the seed adds none.
                await _fixture.Get<IRecordService>().SaveAsync(applicationId, new Record { Title = title }, Guid.NewGuid());
            }

            var total = await Service.ReportTotal(applicationId);

            // The seed under another application id must add nothing to any of the four totals.
            Assert.Equal((2, 1, 1, 3), (total.TotalArchiveType, total.TotalArchivalFond, total.TotalRecordCollection, total.TotalRecord));
        }
    }
}

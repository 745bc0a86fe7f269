/*
 * Declares two asynchronous reports, each scoped by application id: a list of per-archive-type
 * items and one totals model.
 */
using GALREVAN.Filenet.Business.Models;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace GALREVAN.Filenet.Business.Interfaces
{
    public interface IReportService
    {
        Task<List<ArchiveTypeReportItem>> ReportArchiveType(System.Guid applicationId);

        Task<TotalReportModel> ReportTotal(System.Guid applicationId);
    }
}

/*
 * Builds per-application report figures from the data context. One report counts record
 * collections for each archive type, and the other gives overall counts of archive types, archival
 * fonds, record collections and records. Every query filters each table by the given application
 * id, so figures from other applications never mix in.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using GALREVAN.Filenet.Business.Interfaces;
using GALREVAN.Filenet.Business.Models;
using GALREVAN.Filenet.DB;
using Microsoft.EntityFrameworkCore;
using System.Linq;
using GALREVAN.Framework.Services;

namespace GALREVAN.Filenet.Business.Implementations
{
    public class ReportService : IReportService
    {
        private const string CachePrefix = "report-";

        private readonly FilenetDataContext _dataContext;
        private readonly ICacheService _cacheService;

        public ReportService(FilenetDataContext dataContext, ICacheService cacheService)
        {
            _dataContext = dataContext;
            _cacheService = cacheService;
        }

        public async Task<List<ArchiveTypeReportItem>> ReportArchiveType(Guid applicationId)
        {
            // The inner join drops archive types that have no record collections, so such a type
            // is left out rather than listed with 0. Grouping on id and name then counts the
            // joined collections; for example, a type joined to three collections yields
            // NumberOfRecordCollection 3.
            return await _dataContext.ArchiveTypes
                .Where(x => x.ApplicationId == applicationId)
                .Join(_dataContext.RecordCollections.Where(x => x.ApplicationId == applicationId), 
                    at => at.ArchiveTypeId, rc => rc.ArchiveTypeId, (at, rc) => new { at, rc })
                .GroupBy(x => new { x.at.ArchiveTypeId, x.at.Name}, x => x.rc)
                .Select(g => new ArchiveTypeReportItem
                {
                    ArchiveTypeId = g.Key.ArchiveTypeId,
                    ArchiveTypeName = g.Key.Name,
                    NumberOfRecordCollection = g.Count()
                })
            .ToListAsync();
        }

        public async Task<TotalReportModel> ReportTotal(Guid applicationId)
        {

            // Each total is a separate count query, and the four run one after another against the
            // context.
            var totalReportModel = new TotalReportModel();

            totalReportModel.TotalArchiveType = _dataContext.ArchiveTypes.Where(x => x.ApplicationId == applicationId).Count();

            totalReportModel.TotalArchivalFond = _dataContext.ArchivalFonds.Where(x => x.ApplicationId == applicationId).Count();

            totalReportModel.TotalRecordCollection = _dataContext.RecordCollections.Where(x => x.ApplicationId == applicationId).Count();

            totalReportModel.TotalRecord = _dataContext.Records.Where(x => x.ApplicationId == applicationId).Count();


            return totalReportModel;

        }
    }
}

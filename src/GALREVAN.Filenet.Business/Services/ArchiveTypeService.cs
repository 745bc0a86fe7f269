/*
 * Manages archive types scoped to one application, with listing, cached single reads, saving and
 * deleting through the Entity Framework data context. Reads by id go through the cache service
 * under a key made from the application id and archive type id. Every write commits with
 * SaveChangesAsync first and only then removes that key and a shared prefix key, so a read after a
 * write fetches fresh data. A lookup that finds no record, or finds one under another application,
 * throws ArgumentException with the message "ArchiveTypeNotFound".
 */
using Microsoft.EntityFrameworkCore;
using GALREVAN.Filenet.Business.Models;
using GALREVAN.Filenet.Business.Services.Interfaces;
using GALREVAN.Filenet.DB;
using GALREVAN.Filenet.Entities;
using GALREVAN.Framework.ApiUtils;
using GALREVAN.Framework.Common.Responses;
using GALREVAN.Framework.DB;
using GALREVAN.Framework.Services;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;

namespace GALREVAN.Filenet.Business.Services
{
    public class ArchiveTypeService : IArchiveTypeService
    {
        /// <summary>
        /// Shared start of every cache key this service builds, so the per-record keys and the
        /// master key share one prefix.
        /// </summary>
        private const string CachePrefix = "archiveType-";
        private readonly FilenetDataContext _dataContext;
        private readonly ICacheService _cacheService;
        public ArchiveTypeService(FilenetDataContext dataContext, ICacheService cacheService)
        {
            _dataContext = dataContext;
            _cacheService = cacheService;
        }

        public async Task<Pagination<ArchiveType>> GetAllAsync(Guid applicationId, ArchiveTypeQueryModel queryModel)
        {
            // Missing paging values default to page 1 with 20 rows, and are written back into the
            // query model itself.
            queryModel.PageSize = queryModel.PageSize.HasValue ? queryModel.PageSize.Value : 20;
            queryModel.CurrentPage = queryModel.CurrentPage.HasValue ? queryModel.CurrentPage.Value : 1;
            queryModel.Sort = Helper.FormatSortInput(queryModel.Sort);

            var query = _dataContext.ArchiveTypes.Where(q => q.ApplicationId == applicationId);

            // Each search term adds its own Where, so the terms are combined with AND, and a term
            // matches if it appears in Name, Code or Description; for terms "inv" and "tax" a row
            // must contain both, each in any of the three fields.
            if (queryModel.ListTextSearch != null && queryModel.ListTextSearch.Count > 0)
            {
                foreach (var textSearch in queryModel.ListTextSearch)
                {
                    query = query.Where(q => q.Name.Contains(textSearch) || q.Code.Contains(textSearch) || q.Description.Contains(textSearch));
                }
            }

            // Value is safe here because both paging fields were filled in above.
            return await query.GetPagedOrderAsync(queryModel.CurrentPage.Value, queryModel.PageSize.Value, queryModel.Sort);
        }
        public async Task<ArchiveType> GetAsync(Guid applicationId, Guid id)
        {
            var cacheKey = BuildCacheKey(applicationId, id);
            // The cache service is given the key and a factory that loads the row, returning null
            // when the id is not found under this application.
            return await _cacheService.GetOrCreate(cacheKey, async () =>
            {
                return await _dataContext.ArchiveTypes.FirstOrDefaultAsync(x => x.ApplicationId == applicationId && x.ArchiveTypeId == id);
            });
        }

        public async Task<ArchiveType> SaveAsync(Guid userId, Guid applicationId, ArchiveType archiveType)
        {
            // An empty id marks a new record, which gets a fresh id and creation stamps; any other
            // id is treated as an update.
            if (archiveType.ArchiveTypeId == Guid.Empty)
            {
                archiveType.ArchiveTypeId = Guid.NewGuid();
                archiveType.ApplicationId = applicationId;
                archiveType.CreatedByUserId = userId;
                archiveType.CreatedOnDate = DateTime.Now;
                archiveType.LastModifiedOnDate = DateTime.Now;
                await _dataContext.ArchiveTypes.AddAsync(archiveType);
            }
            else
            {
                // An update is refused before anything is tracked if the id does not exist under
                // this application, so records of another application cannot be overwritten.
                var exists = await _dataContext.ArchiveTypes.AnyAsync(x => x.ApplicationId == applicationId && x.ArchiveTypeId == archiveType.ArchiveTypeId);
                if (!exists)
                {
                    throw new ArgumentException("ArchiveTypeNotFound");
                }
                // ApplicationId is forced to the caller's value, while the creation fields are
                // left as the caller sent them.
                archiveType.ApplicationId = applicationId;
                archiveType.LastModifiedOnDate = DateTime.Now;
                _dataContext.ArchiveTypes.Update(archiveType);
            }
            await _dataContext.SaveChangesAsync();
            // The cache is cleared only after the commit succeeds, so a failed save leaves cached
            // entries untouched.
            InvalidCache(applicationId, archiveType.ArchiveTypeId);
            return archiveType;
        }

        public async Task<ArchiveType> DeleteAsync(Guid applicationId, Guid id)
        {
            var archiveType = await _dataContext.ArchiveTypes.FirstOrDefaultAsync(x => x.ApplicationId == applicationId && x.ArchiveTypeId == id);
            if (archiveType == null)
            {
                throw new ArgumentException("ArchiveTypeNotFound");
            }
            _dataContext.ArchiveTypes.Remove(archiveType);
            await _dataContext.SaveChangesAsync();
            InvalidCache(applicationId, archiveType.ArchiveTypeId);
            return archiveType;
        }
        public async Task<bool> DeleteManyAsync(Guid applicationId, Guid[] deleteIds)
        {
            // A missing id throws before SaveChangesAsync, so no earlier removals in the batch are
            // committed; an empty array saves nothing and still returns true.
            foreach (var id in deleteIds)
            {
                var archiveType = await _dataContext.ArchiveTypes.FirstOrDefaultAsync(x => x.ApplicationId == applicationId && x.ArchiveTypeId == id);
                if (archiveType == null)
                {
                    throw new ArgumentException("ArchiveTypeNotFound");
                }
                _dataContext.ArchiveTypes.Remove(archiveType);
            }
            await _dataContext.SaveChangesAsync();
            foreach (var id in deleteIds)
            {
                InvalidCache(applicationId, id);
            }
            return true;
        }



        /// <summary>
        /// Removes the record's own key and the master key built from the shared prefix.
        /// </summary>
        private void InvalidCache(Guid applicationId, Guid id)
        {
            var cacheKey = BuildCacheKey(applicationId, id);
            var cacheMasterKey = BuildCacheMasterKey();
            _cacheService.Remove(cacheKey);
            _cacheService.Remove(cacheMasterKey);
        }
        private string BuildCacheKey(Guid applicationId, Guid id)
        {
            return $"{CachePrefix}{applicationId}-{id}";
        }
        private string BuildCacheMasterKey()
        {
            return $"{CachePrefix}*";
        }
    }
}

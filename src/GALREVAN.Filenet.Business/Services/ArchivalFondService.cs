/*
 * Reads, saves and deletes the archival fonds of one application through the data context, and
 * caches single-fond reads. Every query is scoped by application id, so a fond id from another
 * application is treated as not found. Writes go to the database first, and the related cache keys
 * are removed only after SaveChangesAsync returns, so a save that throws leaves cached entries as
 * they were.
 */
using System;
using System.Collections.Generic;
using Microsoft.EntityFrameworkCore;
using System.Linq;
using GALREVAN.Filenet.Entities;
using GALREVAN.Framework.ApiUtils;
using GALREVAN.Framework.Common.Responses;
using GALREVAN.Framework.DB;
using GALREVAN.Filenet.Business.Services.Interfaces;
using System.Threading.Tasks;
using GALREVAN.Filenet.Business.Models;
using GALREVAN.Filenet.DB;

namespace GALREVAN.Filenet.Business.Services
{
	public class ArchivalFondService: IArchivalFondService
    {
        private const string CachePrefix = "archival-fond-";

        private readonly FilenetDataContext _dataContext;
        private readonly Framework.Services.ICacheService _cacheService;

        public ArchivalFondService(FilenetDataContext dataContext, Framework.Services.ICacheService cacheService)
		{
            _dataContext = dataContext;
            _cacheService = cacheService;
        }

        public async Task<Pagination<ArchivalFond>> GetAllAsync(Guid applicationId, ArchivalFondModel queryModel)
        {
            // set default
            queryModel.PageSize = queryModel.PageSize.HasValue ? queryModel.PageSize.Value : 20;
            queryModel.CurrentPage = queryModel.CurrentPage.HasValue ? queryModel.CurrentPage.Value : 1;
            queryModel.Sort = Helper.FormatSortInput(queryModel.Sort);

            var query = _dataContext.ArchivalFonds.Where(x => x.ApplicationId == applicationId);

           
            // Each search term adds its own Where, so terms combine with AND while the four fields
            // combine with OR. With terms "a" and "b", a fond matches only if some field contains
            // "a" and some field, possibly a different one, contains "b".
            if (queryModel.ListTextSearch != null && queryModel.ListTextSearch.Count > 0)
            {
                foreach(var textSearch in queryModel.ListTextSearch)
                {
                    query = query.Where(q => q.Name.Contains(textSearch) || q.Code.Contains(textSearch) || q.RecordPeriod.Contains(textSearch) || q.Description.Contains(textSearch));
                }
            }

            // Paging runs over an ordering by Code, which gives the pages a defined order.
            var orderedQuery = query.OrderBy(x => x.Code);

            return await orderedQuery.GetPagedAsync(queryModel.CurrentPage.Value, queryModel.PageSize.Value);
        }

        public async Task<ArchivalFond> GetAsync(Guid applicationId, Guid id)
        {
            // The key includes the application id, so the same fond id under two applications gets
            // separate entries. The cache service is handed a loader that queries the fond by both
            // ids.
            var cacheKey = BuildCacheKey(applicationId, id);

            return await _cacheService.GetOrCreate(cacheKey,
            async () =>
            {
                return await _dataContext.ArchivalFonds.FirstOrDefaultAsync(x => x.ApplicationId == applicationId && x.FondId == id);
            });
        }

        public async Task<ArchivalFond> SaveAsync(Guid applicationId, ArchivalFond archivalFond, Guid actorId)
        {
            // An empty FondId marks a new fond. It gets a fresh id, both timestamps, the actor as
            // creator and modifier, and the caller's application id.
            if (archivalFond.FondId == Guid.Empty)
            {
                archivalFond.FondId = Guid.NewGuid();
                archivalFond.CreatedOnDate= DateTime.Now;
                archivalFond.LastModifiedOnDate = DateTime.Now;
                archivalFond.CreatedByUserId = actorId;
                archivalFond.LastModifiedByUserId = actorId;
                archivalFond.ApplicationId = applicationId;
                await _dataContext.ArchivalFonds.AddAsync(archivalFond);
            }
            else
            {
                // AsNoTracking checks that the fond exists without loading a tracked copy. A
                // tracked instance with the same key would clash with the Update below, which
                // attaches the caller's object.
                var exists = await _dataContext.ArchivalFonds.AsNoTracking()
                    .AnyAsync(x => x.ApplicationId == applicationId && x.FondId == archivalFond.FondId);

                if (!exists)
                {
                    throw new ArgumentException("ArchivalFondNotFound");
                }

                // The application id is overwritten with the one just checked, so the update stays
                // within the application that owns the fond.
                archivalFond.ApplicationId = applicationId;
                archivalFond.LastModifiedOnDate = DateTime.Now;
                _dataContext.ArchivalFonds.Update(archivalFond);
            }

            await _dataContext.SaveChangesAsync();

            InvalidCache(applicationId, archivalFond.FondId);

            return archivalFond;
        }

        public async Task<ArchivalFond> DeleteAsync(Guid applicationId, Guid id)
        {
            // The lookup uses both ids, so deleting a fond of another application throws
            // ArgumentException just as a missing fond does.
            var archivalFond = await _dataContext.ArchivalFonds.FirstOrDefaultAsync(x => x.ApplicationId == applicationId && x.FondId == id);

            if (archivalFond == null)
            {
                throw new ArgumentException("ArchivalFondNotFound");
            }

            _dataContext.ArchivalFonds.Remove(archivalFond);

            await _dataContext.SaveChangesAsync();

            InvalidCache(applicationId, archivalFond.FondId);

            return archivalFond;
        }
       
        public async Task<bool> DeleteManyAsync(Guid applicationId, Guid[] deleteIds)
        {
            // All removals are staged first and written by one SaveChangesAsync. An unknown id
            // throws before that call, so this method writes none of the batch. An empty array
            // saves nothing and still returns true.
            foreach (var id in deleteIds)
            {
                var archivalFond = await _dataContext.ArchivalFonds.FirstOrDefaultAsync(x => x.ApplicationId == applicationId && x.FondId == id);

                if (archivalFond == null)
                {
                    throw new ArgumentException("ArchivalFondNotFound");
                }

                _dataContext.ArchivalFonds.Remove(archivalFond);
            }

            await _dataContext.SaveChangesAsync();

            foreach (var id in deleteIds)
            {
                InvalidCache(applicationId, id);
            }

            return true;
        }

        /// <summary>
        /// Removes the key built from the id alone and the wildcard master key. The overload that
        /// takes the application id calls this after removing its own key.
        /// </summary>
        private void InvalidCache(Guid id)
        {
            var cacheKey = BuildCacheKey(id);
            var cacheMasterKey = BuildCacheMasterKey();

            _cacheService.Remove(cacheKey);
            _cacheService.Remove(cacheMasterKey);
        }

        private void InvalidCache(Guid applicationId, Guid id)
        {
            _cacheService.Remove(BuildCacheKey(applicationId, id));
            InvalidCache(id);
        }

        private string BuildCacheKey(Guid id)
        {
            return $"{CachePrefix}{id}";
        }

        private string BuildCacheKey(Guid applicationId, Guid id)
        {
            // For example, application A and fond F give "archival-fond-A-F".
            return $"{CachePrefix}{applicationId}-{id}";
        }

        private string BuildCacheMasterKey() => $"{CachePrefix}*";
    }
}

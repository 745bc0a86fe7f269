/*
 * Reads and writes record collections scoped to one application id, using the Entity Framework
 * data context and a cache service. The paged listing builds a projection query, narrows it with
 * optional filters and hands it to a paging helper. Single reads go through the cache under a key
 * made from the application and collection ids. Save, delete and bulk delete commit to the
 * database first and only then evict the per-item key and the master key, so an exception during
 * saving leaves the cache untouched.
 */
using System;
using System.Linq;
using System.Threading.Tasks;
using Microsoft.EntityFrameworkCore;
using GALREVAN.Filenet.Entities;
using GALREVAN.Filenet.DB;
using GALREVAN.Framework.DB;
using GALREVAN.Framework.Services;
using GALREVAN.Filenet.Business.Services.Interfaces;
using GALREVAN.Framework.Common.Responses;
using GALREVAN.Filenet.Business.Models;
using GALREVAN.Framework.ApiUtils;

namespace GALREVAN.Filenet.Business.Services
{
    public class RecordCollectionService : IRecordCollectionService
    {
        /// <summary>
        /// Shared by the per-item and master keys, so changing it changes every key built below.
        /// </summary>
        private const string CachePrefix = "recordCollection-";

        private readonly FilenetDataContext _dataContext;

        private readonly ICacheService _cacheService;

        public RecordCollectionService(FilenetDataContext dataContext, ICacheService cacheService)
        {
            _dataContext = dataContext;
            _cacheService = cacheService;
        }

        public virtual async Task<Pagination<RecordCollectionViewModel>> GetAllAsync(Guid applicationId, RecordCollectionQueryModel queryModel)
        {
            // Defaults are written onto the caller's query model itself, so after the call an
            // unset model reads PageSize 20 and CurrentPage 1.
            queryModel.PageSize ??= 20;
            queryModel.CurrentPage ??= 1;

            queryModel.Sort = Helper.FormatSortInput(queryModel.Sort);

            // ArchiveTypeName and TotalFiles come from correlated subqueries that are also limited
            // to the same application id; a collection with no records gets TotalFiles 0, and an
            // unmatched type gives a null name.
            var data = _dataContext.RecordCollections.Where(q => q.ApplicationId == applicationId)
                .Select(x => new RecordCollectionViewModel
                {
                    RecordCollectionId = x.RecordCollectionId,
                    FondName = x.ArchivalFond.Name,
                    ArchiveTypeId = x.ArchiveTypeId,
                    ArchiveTypeName = _dataContext.ArchiveTypes.Where(a => a.ApplicationId == applicationId && a.ArchiveTypeId == x.ArchiveTypeId).Select(a => a.Name).FirstOrDefault(),
                    FondId = x.FondId,
                    Status = x.Status,
                    RecordCollectionNumber = x.RecordCollectionNumber,
                    Title = x.Title,
                    TotalFiles = _dataContext.Records.Where(q => q.ApplicationId == applicationId && q.RecordCollectionId == x.RecordCollectionId).Count(),
                    StartEnd = x.StartEnd,
                    LastModifiedOnDate = x.LastModifiedOnDate,
                    ImageUrl = x.ImageUrl,
                    MetadataContent = x.MetadataContent
                });

            if (queryModel.ListTextSearch != null && queryModel.ListTextSearch.Count > 0)
            {
                // Each term adds another Where, so all terms must match (AND), each in at least
                // one listed field. TotalFiles is compared as text, e.g. the term "5" matches
                // counts 5, 15 or 50.
                foreach (var textSearch in queryModel.ListTextSearch)
                {
                    data = data.Where(q => q.Title.Contains(textSearch) || q.FondName.Contains(textSearch) || q.RecordCollectionNumber.Contains(textSearch) || q.TotalFiles.ToString().Contains(textSearch) || q.StartEnd.Contains(textSearch));
                }
            }

            // Both null and Guid.Empty mean no archive type filter.
            if (queryModel.ArchiveTypeId != null && queryModel.ArchiveTypeId != Guid.Empty)
            {
                data = data.Where(x => x.ArchiveTypeId == queryModel.ArchiveTypeId);
            }

            // As with the type filter, null or Guid.Empty means no fond filter.
            if (queryModel.FondId != null && queryModel.FondId != Guid.Empty)
            {
                data = data.Where(x => x.FondId == queryModel.FondId);
            }

            // Any set status value filters, including a default one.
            if (queryModel.Status != null)
            {
                data = data.Where(x => x.Status == queryModel.Status);
            }

            // The casts rely on the defaults set at the start, so neither value is null here.
            return await data.GetPagedOrderAsync((int)queryModel.CurrentPage, (int)queryModel.PageSize, queryModel.Sort);
        }

        public virtual async Task<RecordCollection> GetAsync(Guid applicationId, Guid id)
        {
            var key = BuildCacheKey(applicationId, id);

            // The factory runs only when the key is missing from the cache.
            return await _cacheService.GetOrCreate(key, async () =>
            {
                return await _dataContext.RecordCollections.FirstOrDefaultAsync(x => x.ApplicationId == applicationId && x.RecordCollectionId == id);
            });
        }

        public virtual async Task<RecordCollection> SaveAsync(Guid applicationId, RecordCollection recordCollection, Guid actorId)
        {
            // An empty id marks a new entity, so its id, owning application, creator and both
            // timestamps are assigned here.
            if (recordCollection.RecordCollectionId == Guid.Empty)
            {
                recordCollection.RecordCollectionId = Guid.NewGuid();
                recordCollection.ApplicationId = applicationId;
                recordCollection.CreatedByUserId = actorId;
                recordCollection.CreatedOnDate = DateTime.Now;
                recordCollection.LastModifiedOnDate = DateTime.Now;

                await _dataContext.RecordCollections.AddAsync(recordCollection);
            }
            else
            {
                // The check includes the application id, so an id owned by another application is
                // reported as not found instead of being updated.
                var exists = await _dataContext.RecordCollections.AnyAsync(x => x.ApplicationId == applicationId && x.RecordCollectionId == recordCollection.RecordCollectionId);
                if (!exists)
                {
                    throw new ArgumentException("RecordCollectionNotFound");
                }

                recordCollection.LastModifiedOnDate = DateTime.Now;
                recordCollection.LastModifiedByUserId = actorId;
                // Overwritten with the caller's application id, so an update cannot move the
                // collection to another application.
                recordCollection.ApplicationId = applicationId;

                _dataContext.RecordCollections.Update(recordCollection);
            }

            await _dataContext.SaveChangesAsync();

            // Eviction follows the commit; both the item key and the master key are removed.
            InvalidCache(applicationId, recordCollection.RecordCollectionId);

            return recordCollection;
        }

        public virtual async Task<RecordCollection> DeleteAsync(Guid applicationId, Guid id)
        {
            // Scoped by application like the other lookups, so a foreign id throws the same
            // not-found error.
            var recordCollection = await _dataContext.RecordCollections.FirstOrDefaultAsync(x => x.ApplicationId == applicationId && x.RecordCollectionId == id);

            if (recordCollection == null)
            {
                throw new ArgumentException("RecordCollectionNotFound");
            }

            _dataContext.RecordCollections.Remove(recordCollection);
            await _dataContext.SaveChangesAsync();

            InvalidCache(applicationId, recordCollection.RecordCollectionId);

            return recordCollection;
        }

        public virtual async Task<bool> DeleteManyAsync(Guid applicationId, Guid[] deleteIds)
        {
            // Removals are only staged in this loop. A missing id throws before SaveChangesAsync,
            // so none of the removals staged by this call are written. An empty array saves
            // nothing and returns true.
            foreach (var id in deleteIds)
            {
                var recordCollection = await _dataContext.RecordCollections.FirstOrDefaultAsync(x => x.ApplicationId == applicationId && x.RecordCollectionId == id);

                if (recordCollection == null)
                {
                    throw new ArgumentException("RecordCollectionNotFound");
                }

                _dataContext.RecordCollections.Remove(recordCollection);
            }
            await _dataContext.SaveChangesAsync();

            // Cache entries are evicted only after all deletions have been committed together.
            foreach (var id in deleteIds)
            {
                InvalidCache(applicationId, id);
            }

            return true;
        }

        private void InvalidCache(Guid applicationId, Guid id)
        {
            var key = BuildCacheKey(applicationId, id);
            var masterKey = BuildCacheMasterKey();

            _cacheService.Remove(key);
            _cacheService.Remove(masterKey);
        }

        private string BuildCacheKey(Guid applicationId, Guid id)
        {
            // Produces the prefix, the application id, a hyphen and the collection id, in that
            // order.
            return string.Format("{0}{1}-{2}", CachePrefix, applicationId, id);
        }

        private string BuildCacheMasterKey()
        {
            // The literal key is the prefix followed by an asterisk.
            return $"{CachePrefix}*";
        }
    }
}

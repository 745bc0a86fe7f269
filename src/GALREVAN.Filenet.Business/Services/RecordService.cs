/*
 * Serves archive records scoped to one application: a filtered, sorted and paged list, single
 * reads, saves and deletes. The list query projects each record and looks up the names of its
 * fond, record collection and archive type, then narrows the rows by search terms and ids before
 * paging. Single reads go through the cache service, keyed by application and record id. Saves and
 * deletes commit to the data context first, then evict that record's key and the shared master
 * key, so the next read reloads from the database.
 */
using System;
using System.Linq;
using System.Text.Json;
using System.Threading.Tasks;
using Microsoft.EntityFrameworkCore;
using GALREVAN.Filenet.Business.Models;
using GALREVAN.Filenet.Business.Services.Interfaces;
using GALREVAN.Filenet.DB;
using GALREVAN.Filenet.Entities;
using GALREVAN.Framework.ApiUtils;
using GALREVAN.Framework.Common.ACL;
using GALREVAN.Framework.Common.Responses;
using GALREVAN.Framework.DB;
using GALREVAN.Framework.Services;

namespace GALREVAN.Filenet.Business.Services
{
    public class RecordService : IRecordService
    {
        /// <summary>
        /// Shared by the per-record keys and the master key, so changing it changes both.
        /// </summary>
        private const string CachePrefix = "record-";
        protected readonly FilenetDataContext FilenetDataContext;
        protected readonly ICacheService CacheService;

        public RecordService(FilenetDataContext dataContext, ICacheService cacheService)
        {
            FilenetDataContext = dataContext;
            CacheService = cacheService;
        }

        public virtual async Task<Pagination<RecordViewModel>> GetAllAsync(Guid applicationId, RecordQueryModel queryModel)
        {
            // Defaults to page 1 with 20 rows, which also lets the casts to int in the final
            // paging call go through when the caller sends no paging values.
            queryModel.PageSize = queryModel.PageSize ?? 20;
            queryModel.CurrentPage = queryModel.CurrentPage ?? 1;
            queryModel.Sort = Helper.FormatSortInput(queryModel.Sort);

            // These four queries are only composed here; they run inside the single projection
            // query below as correlated subqueries.
            var records = FilenetDataContext.Records.Where(q => q.ApplicationId == applicationId);

            var fonds = FilenetDataContext.ArchivalFonds.Where(q => q.ApplicationId == applicationId);

            var recordCollections = FilenetDataContext.RecordCollections.Where(q => q.ApplicationId == applicationId);

            var archiveTypes = FilenetDataContext.ArchiveTypes.Where(q => q.ApplicationId == applicationId);

            // A null foreign id is compared as Guid.Empty, so it matches no row and that name
            // comes back null; for example, a record with no FondId gets a null FondName.
            var result = records.Select(x => new RecordViewModel
            {
                RecordId = x.RecordId,
                FondName = fonds.Where(y => y.FondId == (x.FondId == null ? Guid.Empty : x.FondId)).Select(y => y.Name).FirstOrDefault(),
                RecordCollectionName = recordCollections.Where(y => y.RecordCollectionId == (x.RecordCollectionId == null ? Guid.Empty : x.RecordCollectionId)).Select(y => y.Title).FirstOrDefault(),
                ArchiveName = archiveTypes.Where(y => y.ArchiveTypeId == (x.ArchiveTypeId == null ? Guid.Empty : x.ArchiveTypeId)).Select(y => y.Name).FirstOrDefault(),
                Status = x.Status,
                Title = x.Title,
                Is_Limit = x.Is_Limit,
                Name = x.Name,
                Is_Digitized = x.Is_Digitized,
                FondId = x.FondId,
                RecordCollectionId = x.RecordCollectionId,
                ArchiveTypeId = x.ArchiveTypeId,
                LastModifiedOnDate = x.LastModifiedOnDate,
                Description = x.Description,
                ImageUrl = x.ImageUrl,
                MetadataContent = x.MetadataContent
            });


            if (queryModel.ListTextSearch != null && queryModel.ListTextSearch.Count > 0)
            {
                foreach (var textSearch in queryModel.ListTextSearch)
                {
                    // Each term adds another Where, so a row must match every term, and each term
                    // may match any one of the four text fields; terms ["tax", "1990"] keep only
                    // rows containing both.
                    result = result.Where(q => q.Title.Contains(textSearch) || q.ArchiveName.Contains(textSearch) || q.FondName.Contains(textSearch) || q.RecordCollectionName.Contains(textSearch));
                }
            }

            // A null or Guid.Empty id means no filter on that field; the same holds for the fond
            // and collection filters below.
            if (queryModel.ArchiveTypeId != null && queryModel.ArchiveTypeId != Guid.Empty)
            {
                result = result.Where(x => x.ArchiveTypeId == queryModel.ArchiveTypeId);
            }

            if (queryModel.FondId != null && queryModel.FondId != Guid.Empty)
            {
                result = result.Where(x => x.FondId == queryModel.FondId);
            }

            if (queryModel.RecordCollectionId != null && queryModel.RecordCollectionId != Guid.Empty)
            {
                result = result.Where(x => x.RecordCollectionId == queryModel.RecordCollectionId);
            }

            return await result.GetPagedAsync((int)queryModel.CurrentPage, (int)queryModel.PageSize, queryModel.Sort);
        }

        public virtual async Task<Record> GetAsync(Guid applicationId, Guid id)
        {
            var cacheKey = BuildCacheKey(applicationId, id);
            // On a cache miss the query runs, scoped to the application so an id from another
            // application is not found.
            return await CacheService.GetOrCreate(cacheKey, async () =>
            {
                return await FilenetDataContext.Records.FirstOrDefaultAsync(x => x.ApplicationId == applicationId && x.RecordId == id);
            });
        }

        public virtual async Task<Record> SaveAsync(Guid applicationId, Record record, Guid actorId)
        {
            // An empty RecordId marks an insert: the id, application, creator and both dates are
            // set here, and any values the caller sent for them are replaced.
            if (record.RecordId == Guid.Empty)
            {
                record.RecordId = Guid.NewGuid();
                record.ApplicationId = applicationId;
                record.CreatedByUserId = actorId;
                record.CreatedOnDate = DateTime.Now;
                record.LastModifiedOnDate = DateTime.Now;

                // The ACL JSON is rewritten so its ObjectId matches the newly generated RecordId;
                // the stored text must deserialize as ACLObject or this throws before anything is
                // added.
                if (!string.IsNullOrEmpty(record.ACL))
                {
                    var obj = JsonSerializer.Deserialize<ACLObject>(record.ACL);
                    obj.ObjectId = record.RecordId.ToString();
                    record.ACL = JsonSerializer.Serialize(obj);
                }
                await FilenetDataContext.Records.AddAsync(record);
            }
            else
            {
                // An update must target a record that already belongs to this application;
                // otherwise it throws "RecordNotFound" and nothing is saved.
                var exists = await FilenetDataContext.Records.AnyAsync(x => x.ApplicationId == applicationId && x.RecordId == record.RecordId);
                if (!exists)
                {
                    throw new ArgumentException("RecordNotFound");
                }

                record.LastModifiedOnDate = DateTime.Now;
                record.LastModifiedByUserId = actorId;
                // Forces the caller's application so the update cannot move the record to another
                // application.
                record.ApplicationId = applicationId;

                // Update marks every property as modified, so the created-by fields and all other
                // columns are written from the passed record as they stand.
                FilenetDataContext.Records.Update(record);
            }

            await FilenetDataContext.SaveChangesAsync();
            // Runs only after the commit succeeds, so a failed save leaves the cache untouched.
            InvalidCache(applicationId, record.RecordId);

            return record;
        }

        public virtual async Task<Record> DeleteAsync(Guid applicationId, Guid id)
        {
            // Scoped to the application; a missing or foreign id throws "RecordNotFound".
            var result = await FilenetDataContext.Records.FirstOrDefaultAsync(x => x.ApplicationId == applicationId && x.RecordId == id);
            if (result == null)
            {
                throw new ArgumentException("RecordNotFound");
            }
            FilenetDataContext.Records.Remove(result);

            await FilenetDataContext.SaveChangesAsync();
            InvalidCache(applicationId, result.RecordId);

            return result;
        }

        public virtual async Task<bool> DeleteManyAsync(Guid applicationId, Guid[] deleteIds)
        {
            // Every id is checked before the single SaveChangesAsync, so one missing id throws and
            // no record in the batch is deleted.
            foreach (var id in deleteIds)
            {
                var result = await FilenetDataContext.Records.FirstOrDefaultAsync(x => x.ApplicationId == applicationId && x.RecordId == id);
                if (result == null)
                {
                    throw new ArgumentException("RecordNotFound");
                }
                FilenetDataContext.Records.Remove(result);
            }

            await FilenetDataContext.SaveChangesAsync();
            // Cache keys are evicted only after the whole batch has been committed.
            foreach (var id in deleteIds)
            {
                InvalidCache(applicationId, id);
            }

            return true;
        }

        /// <summary>
        /// Evicts the record's own key and the master key together.
        /// </summary>
        private void InvalidCache(Guid applicationId, Guid id)
        {
            var cacheKey = BuildCacheKey(applicationId, id);
            var masterKey = BuildCacheMasterKey();
            CacheService.Remove(cacheKey);
            CacheService.Remove(masterKey);
        }
        private string BuildCacheKey(Guid applicationId, Guid id)
        {
            return $"{CachePrefix}{applicationId}-{id}";
        }
        private string BuildCacheMasterKey()
        {
            // One fixed key shared by every application and record.
            return $"{CachePrefix}*";
        }
    }
}

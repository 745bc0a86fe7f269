/*
 * Declares the asynchronous create, read, update and delete contract for RecordCollection
 * entities, with each operation scoped by application id and keyed by Guid ids.
 */
using Microsoft.EntityFrameworkCore;
using Microsoft.EntityFrameworkCore.ChangeTracking;
using Microsoft.EntityFrameworkCore.Storage;
using Microsoft.Extensions.Configuration;
using Microsoft.Extensions.DependencyInjection;
using GALREVAN.Filenet.Business.Enums;
using GALREVAN.Filenet.Business.Models;
using GALREVAN.Filenet.DB;
using GALREVAN.Filenet.Entities;
using GALREVAN.Framework.Common.Responses;
using GALREVAN.Framework.Services.Cache;
using System;
using System.Threading.Tasks;

namespace GALREVAN.Filenet.Business.Services.Interfaces
{
    public interface IRecordCollectionService
    {
        public const string Message_RecordCollectionNotFound = "RecordCollectionNotFound";

        #region  CRUD
        /// <summary>
        /// Listing returns pages of RecordCollectionViewModel rather than entities. Within this
        /// interface, a full RecordCollection comes only from GetAsync or from the save and delete
        /// results.
        /// </summary>
        Task<Pagination<RecordCollectionViewModel>> GetAllAsync(Guid applicationId, RecordCollectionQueryModel queryModel);

        Task<RecordCollection> GetAsync(Guid applicationId, Guid id);

        Task<RecordCollection> SaveAsync(Guid applicationId, RecordCollection recordCollection, Guid actorId);

        Task<RecordCollection> DeleteAsync(Guid applicationId, Guid id);

        Task<bool> DeleteManyAsync(Guid applicationId, Guid[] deleteIds);
        #endregion        
    }
}

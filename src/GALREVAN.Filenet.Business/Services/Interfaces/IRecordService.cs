/*
 * Declares the asynchronous create, read, update and delete contract for Record entities, scoped
 * by application id, with listing returning RecordViewModel pages rather than entities.
 */
using Microsoft.EntityFrameworkCore;
using Microsoft.EntityFrameworkCore.ChangeTracking;
using Microsoft.EntityFrameworkCore.Storage;
using Microsoft.Extensions.Configuration;
using Microsoft.Extensions.DependencyInjection;
using GALREVAN.Filenet.Business.Models;
using GALREVAN.Filenet.DB;
using GALREVAN.Filenet.Entities;
using GALREVAN.Framework.Common.Responses;
using GALREVAN.Framework.Services.Cache;
using System;
using System.Threading.Tasks;

namespace GALREVAN.Filenet.Business.Services.Interfaces
{
    public interface IRecordService
    {
        public const string Message_RecordNotFound = "RecordNotFound";
        /// <summary>
        /// A second message key next to the not-found one; no signature below shows which operation
        /// produces it.
        /// </summary>
        public const string Message_NotAuthorized = "NotAuthorized";
        #region  CRUD
        Task<Record> GetAsync(Guid applicationId, Guid id);

        Task<Pagination<RecordViewModel>> GetAllAsync(Guid applicationId, RecordQueryModel queryModel);

        /// <summary>
        /// The actor id comes last, as in the fond and collection services.
        /// </summary>
        Task<Record> SaveAsync(Guid applicationId, Record record, Guid actorId);

        Task<Record> DeleteAsync(Guid applicationId, Guid id);

        Task<bool> DeleteManyAsync(Guid applicationId, Guid[] deleteIds);
        #endregion        
    }
}

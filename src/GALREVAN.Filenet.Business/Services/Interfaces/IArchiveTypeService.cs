/*
 * Declares the asynchronous create, read, update and delete contract for ArchiveType entities,
 * scoped by application id, with paged listing driven by an ArchiveTypeQueryModel and bulk
 * deletion reporting only a bool.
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
    public interface IArchiveTypeService
    {
        public const string Message_ArchiveTypeNotFound = "ArchiveTypeNotFound";

        #region  CRUD
        Task<Pagination<ArchiveType>> GetAllAsync(Guid applicationId, ArchiveTypeQueryModel queryModel);

        Task<ArchiveType> GetAsync(Guid applicationId, Guid id);

        /// <summary>
        /// The user id comes before the application id here, and both are Guid, so arguments
        /// swapped by position still compile.
        /// </summary>
        Task<ArchiveType> SaveAsync(Guid userId, Guid applicationId, ArchiveType archiveType);

        Task<ArchiveType> DeleteAsync(Guid applicationId, Guid id);

        Task<bool> DeleteManyAsync(Guid applicationId, Guid[] deleteIds);
        #endregion        
    }
}

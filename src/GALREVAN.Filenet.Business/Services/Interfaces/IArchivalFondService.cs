/*
 * Declares the asynchronous create, read, update and delete contract for ArchivalFond entities,
 * with each operation taking the application id first. Listing pages entities filtered by an
 * ArchivalFondModel. Single reads, saves and deletes return one entity, while bulk deletion
 * returns only a bool.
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
    public interface IArchivalFondService
    {
        public const string Message_ArchivalFondNotFound = "ArchivalFondNotFound";

        #region  CRUD
        Task<Pagination<ArchivalFond>> GetAllAsync(Guid applicationId, ArchivalFondModel queryModel);

        Task<ArchivalFond> GetAsync(Guid applicationId, Guid id);

        /// <summary>
        /// The acting user's id comes last here, unlike IArchiveTypeService.SaveAsync, which takes
        /// it first.
        /// </summary>
        Task<ArchivalFond> SaveAsync(Guid applicationId, ArchivalFond archivalFond, Guid actorId);

        Task<ArchivalFond> DeleteAsync(Guid applicationId, Guid id);

        Task<bool> DeleteManyAsync(Guid applicationId, Guid[] deleteIds);
        #endregion        
    }
}

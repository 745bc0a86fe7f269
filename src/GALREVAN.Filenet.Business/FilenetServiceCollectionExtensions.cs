/*
 * Registers the Filenet business layer in a dependency injection container: cache components
 * first, then a SQL Server data context built from the DBSettings configuration section, then the
 * five domain services. It returns the same collection so that calls can be chained.
 */
using Microsoft.EntityFrameworkCore;
using Microsoft.Extensions.Configuration;
using Microsoft.Extensions.DependencyInjection;
using GALREVAN.Filenet.DB;
using GALREVAN.Filenet.Business.Interfaces;
using GALREVAN.Filenet.Business.Implementations;
using GALREVAN.Filenet.Business.Services.Interfaces;
using GALREVAN.Filenet.Business.Services;
using GALREVAN.Framework.Common.Configs;
using GALREVAN.Framework.DB;
using GALREVAN.Framework.Services.Cache;

namespace GALREVAN.Filenet.Business
{
    public static class FilenetServiceCollectionExtensions
    {
        public static IServiceCollection RegisterFilenetServiceComponents(this IServiceCollection services, IConfiguration configuration)
        {
            services.RegisterCacheComponents(configuration);

            // The DBSettings section must be present, because Get yields null for a missing
            // section and the connection string is read from it right away.
            var dbSetings = configuration.GetSection("DBSettings").Get<DBSettings>();

            //Database connection string
            services.AddDbContext<FilenetDataContext>(x => x.UseSqlServer(dbSetings.ConnectionString), ServiceLifetime.Transient, ServiceLifetime.Scoped);

            //Service registrations
            services.AddTransient<IArchivalFondService, ArchivalFondService>();
            services.AddTransient<IArchiveTypeService, ArchiveTypeService>();
            services.AddTransient<IRecordCollectionService, RecordCollectionService>();
            services.AddTransient<IRecordService, RecordService>();
            services.AddTransient<IReportService, ReportService>();

            return services;
        }
    }
}

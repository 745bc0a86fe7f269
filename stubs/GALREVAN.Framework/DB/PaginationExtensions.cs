// Stand-in for the maker's GALREVAN.Framework, which no registry serves.
using System.Linq;
using System.Linq.Dynamic.Core;
using System.Threading.Tasks;
using Microsoft.EntityFrameworkCore;
using GALREVAN.Framework.Common.Responses;

namespace GALREVAN.Framework.DB
{
    public static class PaginationExtensions
    {
        public static Task<Pagination<T>> GetPagedAsync<T>(this IQueryable<T> query, int page, int size)
        {
            return query.GetPagedOrderAsync(page, size, null);
        }

        public static Task<Pagination<T>> GetPagedAsync<T>(this IQueryable<T> query, int page, int size, string sort)
        {
            return query.GetPagedOrderAsync(page, size, sort);
        }

        public static async Task<Pagination<T>> GetPagedOrderAsync<T>(this IQueryable<T> query, int page, int size, string sort)
        {
            if (!string.IsNullOrEmpty(sort))
            {
                query = query.OrderBy(sort);
            }
            return new Pagination<T>
            {
                TotalRecords = await query.CountAsync(),
                CurrentPage = page,
                PageSize = size,
                Content = await query.Skip((page - 1) * size).Take(size).ToListAsync()
            };
        }
    }
}

// Stand-in for the maker's GALREVAN.Framework, which no registry serves.
using System;
using System.Threading.Tasks;
using Microsoft.Extensions.Caching.Memory;

namespace GALREVAN.Framework.Services
{
    public class CacheService : ICacheService
    {
        private readonly IMemoryCache _memoryCache;

        public CacheService(IMemoryCache memoryCache)
        {
            _memoryCache = memoryCache;
        }

        public Task<T> GetOrCreate<T>(string key, Func<Task<T>> factory)
        {
            return _memoryCache.GetOrCreateAsync(key, entry => factory());
        }

        public void Remove(string key)
        {
            _memoryCache.Remove(key);
        }
    }
}

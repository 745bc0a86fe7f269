// Stand-in for the maker's GALREVAN.Framework, which no registry serves.
using System;
using System.Threading.Tasks;

namespace GALREVAN.Framework.Services
{
    public interface ICacheService
    {
        Task<T> GetOrCreate<T>(string key, Func<Task<T>> factory);

        void Remove(string key);
    }
}

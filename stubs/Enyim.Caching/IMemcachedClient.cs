// Stand-in for the EnyimMemcached client's IMemcachedClient: only the member this project calls.
using Enyim.Caching.Memcached;

namespace Enyim.Caching
{
    public interface IMemcachedClient
    {
        bool Store(StoreMode mode, string key, object value);
    }
}

/*
 * Writes each dropped item's slot list to memcached under a key built from the version and the
 * item id, for example probability_2_10. It returns true only when every store succeeded. An empty
 * dictionary gives true with count 0.
 */
using Enyim.Caching;
using Enyim.Caching.Memcached;
using Sellerix.Probability.Common.Types;
using System.Collections.Generic;

namespace Sellerix.Probability.CAL.Services
{
    public static class BaseItemProbabilityCacheService
    {
        public static bool UpdateCache(IDictionary<int, List<SlotArea>> dictionary, int version, IMemcachedClient cacheClient, out int count)
        {
            count = 0;
            foreach (var item in dictionary)
            {
                if (cacheClient.Store(StoreMode.Set, $"probability_{version}_{item.Key}", item.Value))
                {
                    count++;
                }
            }
            return count == dictionary.Count;
        }
    }
}

/*
 * Replaces the stored drop table and publishes it to memcached under a new version number,
 * rebuilds the cache from the database, and rolls drops. Get walks a base item's slots, picks
 * items by weighted random choice, and opens any picked item that has slots of its own through
 * TryOpen until only leaf items remain. Every Select call reloads the full map from the
 * repository.
 */
using Enyim.Caching;
using Sellerix.Common;
using Sellerix.Probability.CAL.Services;
using Sellerix.Probability.Common.Enums;
using Sellerix.Probability.Common.Types;
using Sellerix.Probability.DAL.Models;
using Sellerix.Probability.DAL.Repository.Base;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Transactions;

namespace Sellerix.Probability.GlobalServices.Logics
{
    public class ProbabilityLogic
    {
        /// <summary>
        /// The steps run in this order: set the file name, bump the version, delete all slots,
        /// insert the new ones, save, then complete the scope. The bumped version is the one the
        /// cache is tagged with.
        /// </summary>
        public static void UpdateProbability(IDictionary<int, List<SlotArea>> dictionary, string fileName, IProbabilityRepositoryLibrary repo, IMemcachedClient cacheClient, out int count)
        {
            using (TransactionScope scope = new TransactionScope())
            {
                try
                {
                    CustomParameterGlobalService.Update(repo, CustomParameterType.FileName, fileName);
                    var version = CustomParameterGlobalService.IncreaseVersion(repo, CustomParameterType.Version);
                    BaseItemSlotService.Delete(repo);
                    BaseItemSlotService.Insert(dictionary, repo);
                    repo.BaseContext.SaveChanges();
                    scope.Complete();

                    // Complete has already run by this point, so a failed cache update still lets
                    // the database changes commit when the scope is disposed. The caller only sees
                    // the exception.
                    if (!BaseItemProbabilityCacheService.UpdateCache(dictionary, version, cacheClient, out count))
                    {
                        throw new Exception($"{nameof(UpdateProbability)} can not update probability cache");
                    }
                }
                catch (Exception)
                {
                    // Disposing before Complete aborts the transaction, and the exception is then
                    // rethrown unchanged.
                    scope.Dispose();
                    throw;
                }
            }
        }

        /// <summary>
        /// Republishes the stored table under the current version. int.Parse throws if the stored
        /// Version value is not an integer.
        /// </summary>
        public static bool UpdateCache(IProbabilityRepositoryLibrary repo, IMemcachedClient cacheClient,
                                   out int count)
        {
            var dictionary = BaseItemProbabilityService.Select(repo);
            var globalParameter = CustomParameterGlobalService.FirstOrCreate(repo, CustomParameterType.Version);
            return BaseItemProbabilityCacheService.UpdateCache(dictionary, int.Parse(globalParameter.Value), cacheClient, out count);
        }

        /// <summary>
        /// Get is lazy: nothing is loaded until it is enumerated, and a key with no slots yields
        /// nothing.
        /// </summary>
        public static IEnumerable<BaseItemIdLevel> Get(int key, IProbabilityRepositoryLibrary repo)
        {
            if (!BaseItemProbabilityService.Select(repo).TryGetValue(key, out var slotAreas))
            {
                yield break;
            }
            foreach (var slotArea in slotAreas)
            {
                // The weight total over all of the slot's pairs is used when drawing the limited
                // candidate list.
                var sum = slotArea.ProbabilityItems.Sum(x => x.Value);
                var drops = GetBaseItemIdLevels(GetLimitedProbabilityItems(slotArea, sum), slotArea);
                foreach (var baseItemIdLevel in drops.SelectMany(item => TryOpen(item, repo)))
                {
                    yield return baseItemIdLevel;
                }
            }
        }

        /// <summary>
        /// Each pick's level string is parsed as the number of units it fills, capped at what is
        /// left of Count. With Count 5, picks of 2 and 4 fill 2 and then 3, and the loop stops at
        /// 5. The weights are summed again over the given list, so draws are weighted within it.
        /// </summary>
        private static IEnumerable<BaseItemIdLevel> GetBaseItemIdLevels(IList<KeyValuePair<BaseItemIdLevel, double>> probabilityItems, SlotArea slotArea)
        {
            var sum = probabilityItems.Sum(x => x.Value);
            var count = 0;
            var list = new List<BaseItemIdLevel>();

            // With a limit, each pre-drawn candidate is added once while room remains, and random
            // draws fill whatever is left.
            if (slotArea.HasLimit)
            {
                foreach (var item in probabilityItems)
                {
                    var countPerElem = int.Parse(item.Key.Value);
                    countPerElem = Math.Min(slotArea.Count - count, countPerElem);
                    if (countPerElem > 0)
                    {
                        list.Add(item.Key);
                        count += countPerElem;
                    }
                }
            }

            while (count < slotArea.Count)
            {
                var baseItemIdLevel = GetRandomElement(probabilityItems, sum);
                list.Add(baseItemIdLevel);
                var countPerElem = int.Parse(baseItemIdLevel.Value);
                countPerElem = Math.Min(slotArea.Count - count, countPerElem);
                count += countPerElem;
            }
            return list;
        }

        /// <summary>
        /// Without a limit, every pair is a candidate. With a limit, Limit.Value pairs are drawn
        /// with replacement, so a pair can repeat. A limit of 0 leaves the list empty, and
        /// GetRandomElement then throws if Count is above 0.
        /// </summary>
        private static List<KeyValuePair<BaseItemIdLevel, double>> GetLimitedProbabilityItems(SlotArea slotArea, double sum)
        {
            var list = new List<KeyValuePair<BaseItemIdLevel, double>>();
            if (!slotArea.HasLimit)
            {
                return slotArea.ProbabilityItems.ToList();
            }
            int i = 0;
            while (i < slotArea.DropSlotLimit.Limit.Value)
            {
                var item = GetRandomProbabilityItem(slotArea.ProbabilityItems, sum);
                list.Add(item);
                i++;
            }
            return list;
        }

        /// <summary>
        /// An item whose id is a key in the map is replaced by what Get yields for it. Any other
        /// item is yielded as it is.
        /// </summary>
        private static IEnumerable<BaseItemIdLevel> TryOpen(BaseItemIdLevel baseItemIdLevel, IProbabilityRepositoryLibrary repo)
        {
            if (!BaseItemProbabilityService.Select(repo).ContainsKey(baseItemIdLevel.BaseItemId))
            {
                yield return baseItemIdLevel;
                yield break;
            }
            foreach (var item in Get(baseItemIdLevel.BaseItemId, repo))
            {
                yield return item;
            }
        }

        /// <summary>
        /// Scales a random number to the weight total and subtracts weights in turn; the first pair
        /// whose weight is at least the remainder wins. With weights 1 and 3 and a draw of 2.5, the
        /// first pair leaves 1.5, and 1.5 ≤ 3 picks the second. The last pair covers rounding
        /// leftovers.
        /// </summary>
        private static BaseItemIdLevel GetRandomElement(IList<KeyValuePair<BaseItemIdLevel, double>> keyValuePairs,
                                            double sum)
        {
            if (keyValuePairs.Count == 0)
            {
                throw new Exception("List is empty");
            }

            var rndValue = RandomRange(0, sum);

            foreach (var keyValuePair in keyValuePairs)
            {
                if (rndValue <= keyValuePair.Value)
                {
                    return keyValuePair.Key;
                }

                rndValue -= keyValuePair.Value;
            }
            return keyValuePairs[keyValuePairs.Count - 1].Key;
        }

        /// <summary>
        /// Uses the same walk as GetRandomElement but returns the whole pair, so the weight stays
        /// with the key.
        /// </summary>
        private static KeyValuePair<BaseItemIdLevel, double> GetRandomProbabilityItem(IList<KeyValuePair<BaseItemIdLevel, double>> keyValuePairs,
                                            double sum)
        {
            if (keyValuePairs.Count == 0)
            {
                throw new Exception("List is empty");
            }

            var rndValue = RandomRange(0, sum);

            foreach (var keyValuePair in keyValuePairs)
            {
                if (rndValue <= keyValuePair.Value)
                {
                    return keyValuePair;
                }

                rndValue -= keyValuePair.Value;
            }
            return keyValuePairs[keyValuePairs.Count - 1];
        }

        /// <summary>
        /// Maps CustomRandom.RandomRange() linearly onto the range, so 0 gives min and 1 gives max.
        /// </summary>
        private static double RandomRange(double min, double max) => CustomRandom.RandomRange() * (max - min) + min;
    }
}

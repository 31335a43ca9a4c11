/*
 * Builds and stores the weighted drop table of base items. Select loads every slot of every
 * dropped base item and gives, for each item id, its slots as SlotArea objects carrying the slot's
 * count, limit and (BaseItemIdLevel, weight) pairs. Create and Delete write or clear the
 * probability rows. Nothing here calls SaveChanges, so new rows are written only when the caller
 * saves.
 */
using Sellerix.Probability.Common.Types;
using Sellerix.Probability.DAL.Models;
using Sellerix.Probability.DAL.Repository.Base;
using System;
using System.Collections.Generic;
using System.Linq;

namespace Sellerix.Probability.GlobalServices.Logics
{
    public static class BaseItemProbabilityService
    {
        public static IDictionary<int, List<SlotArea>> Select(IProbabilityRepositoryLibrary repo)
        {
            var baseItemIds = repo.Get<IBaseItemSlotRepository>().GetDroppedBaseItemIdDistinctList();
            var dictionary = new Dictionary<int, List<SlotArea>>();
            foreach (var baseItemId in baseItemIds)
            {
                var baseItemSlots = repo.Get<IBaseItemSlotRepository>().GetList(baseItemId);
                var slotAreas = new List<SlotArea>();
                foreach (var baseItemSlot in baseItemSlots)
                {
                    slotAreas.Add(InitSlotArea(repo, baseItemSlot));
                }
                dictionary.Add(baseItemId, slotAreas);
            }
            // The result comes from the repository's grouping of slots by dropped base item id:
            // each group key becomes a dictionary key, and each slot in the group becomes a
            // SlotArea in group order. ToDictionary throws if two groups share a key.
            return repo.Get<IBaseItemSlotRepository>().GetBaseItemSlotOverDroppedBaseItemIdList().ToDictionary(
                 baseItemSlots => baseItemSlots.Key,
                 baseItemSlots => baseItemSlots.Select(x => InitSlotArea(repo, x)).ToList());
        }

        /// <summary>
        /// Each slot needs its own repository query for its probability pairs, looked up by the
        /// dropped item id together with the slot number.
        /// </summary>
        private static SlotArea InitSlotArea(IProbabilityRepositoryLibrary repo, BaseItemSlot baseItemSlot)
        {
            return new SlotArea(
                 baseItemSlot.Count,
                 ProbabilityItemsToKeyValuePairs(repo, baseItemSlot.DropedBaseItemId, baseItemSlot.Slot),
                 baseItemSlot.DropSlotLimit);
        }

        private static KeyValuePair<BaseItemIdLevel, double>[] ProbabilityItemsToKeyValuePairs(IProbabilityRepositoryLibrary repo, int baseItemId, short slotId) => repo.Get<IBaseItemProbabilityRepository>().GetBaseItemIdLevelAndProbabilityAsKeyValuePairsArray(baseItemId, slotId);

        /// <summary>
        /// Adds one BaseItemProbability row per pair. The row takes the parent item and slot from
        /// baseItemSlot, and takes the dropped item id, level and weight from the pair.
        /// </summary>
        public static void Create(IProbabilityRepositoryLibrary repo, IEnumerable<KeyValuePair<BaseItemIdLevel, double>> probabilityItems, BaseItemSlot baseItemSlot)
        {
            var baseItemProbabilities = new List<BaseItemProbability>();
            foreach (var item in probabilityItems)
            {
                baseItemProbabilities.Add(new BaseItemProbability(
                     baseItemSlot.DropedBaseItemId,
                     baseItemSlot.Slot,
                     item.Key.BaseItemId,
                     item.Key.Value,
                     item.Value
                     ));
            }
            repo.Get<IBaseItemProbabilityRepository>().AddRange(baseItemProbabilities);
        }

        /// <summary>
        /// Clears the whole probability table with one unfiltered DELETE built from the mapped
        /// table name.
        /// </summary>
        public static void Delete(IProbabilityRepositoryLibrary repo)
        {
            var sql = "DELETE FROM " + repo.GetTableName<BaseItemProbability>();
            repo.BaseContext.ExecuteSql(sql);
        }
    }
}

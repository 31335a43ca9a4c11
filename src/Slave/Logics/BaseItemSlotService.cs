/*
 * Writes the slot layout of each dropped base item. Insert adds a BaseItemSlot row for every
 * SlotArea in the map and then hands that row to BaseItemProbabilityService to store its
 * probability pairs. Delete clears the slot table.
 */
using Sellerix.Probability.Common.Types;
using Sellerix.Probability.DAL.Models;
using Sellerix.Probability.DAL.Repository.Base;
using System.Collections.Generic;

namespace Sellerix.Probability.GlobalServices.Logics
{
    public static class BaseItemSlotService
    {
        public static BaseItemSlot Create(IProbabilityRepositoryLibrary repo, int dropedBaseItemId, short slot, int count, string dropSlotLimit)
        {
            return repo.Get<IBaseItemSlotRepository>().Add(new BaseItemSlot(
                dropedBaseItemId,
                slot,
                count,
                dropSlotLimit
                ));
        }

        public static void Insert(IDictionary<int, List<SlotArea>> dictionary, IProbabilityRepositoryLibrary repo)
        {
            foreach (var items in dictionary)
            {
                // Slot numbers are list positions and restart at 0 for every base item, so a list
                // of three SlotAreas gets slots 0, 1 and 2. Reordering the list renumbers the
                // slots.
                short slot = 0;
                foreach (var item in items.Value)
                {
                    // The row returned by Create carries the item id and slot that the probability
                    // rows copy. A null DropSlotLimit is stored as a null limit string.
                    var baseItemSlot = BaseItemSlotService.Create(repo, items.Key, slot, item.Count, item.DropSlotLimit?.Source);
                    BaseItemProbabilityService.Create(repo, item.ProbabilityItems, baseItemSlot);
                    slot++;
                }
            }
        }

        /// <summary>
        /// Removes every slot row with one unfiltered DELETE. It touches only the slot table.
        /// </summary>
        public static void Delete(IProbabilityRepositoryLibrary repo)
        {
            var sql = "DELETE FROM " + repo.GetTableName<BaseItemSlot>();
            repo.BaseContext.ExecuteSql(sql);
        }
    }
}

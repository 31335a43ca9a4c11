/*
 * EF Core access to slot rows through the shared context. Each read is materialized with ToList,
 * so results are fixed when the call returns.
 */
using Microsoft.EntityFrameworkCore;
using Sellerix.Probability.DAL.Models;
using Sellerix.Probability.DAL.Repository.Base;
using System.Collections.Generic;
using System.Linq;

namespace Sellerix.Probability.DAL.Repository
{
    public class BaseItemSlotRepository : IBaseItemSlotRepository
    {
        private readonly ProbabilityContext context;

        public BaseItemSlotRepository(ProbabilityContext context)
        {
            this.context = context;
        }

        /// <summary>
        /// The distinct ids are computed by the database, and only ints come back.
        /// </summary>
        public IEnumerable<int> GetDroppedBaseItemIdDistinctList() => context.BaseItemSlots.Select(x => x.DropedBaseItemId).Distinct().ToList();

        /// <summary>
        /// Ordered by slot number, so slots come back in the same order every time.
        /// </summary>
        public IEnumerable<BaseItemSlot> GetList(int baseItemId) => context.BaseItemSlots.AsNoTracking()
            .Where(x => x.DropedBaseItemId == baseItemId).OrderBy(x => x.Slot).ToList();

        /// <summary>
        /// Rows come sorted by item and then slot, and the grouping runs in memory. Groups follow
        /// id order and each group's slots stay in slot order, because GroupBy keeps first-seen
        /// order.
        /// </summary>
        public IEnumerable<IGrouping<int, BaseItemSlot>> GetBaseItemSlotOverDroppedBaseItemIdList() => context.BaseItemSlots.AsNoTracking()
            .OrderBy(x => x.DropedBaseItemId).ThenBy(x => x.Slot).AsEnumerable().GroupBy(x => x.DropedBaseItemId).ToList();

        /// <summary>
        /// Returns the tracked entity, which stays in the Added state until SaveChanges.
        /// </summary>
        public BaseItemSlot Add(BaseItemSlot baseItemSlot) => context.BaseItemSlots.Add(baseItemSlot).Entity;
    }
}

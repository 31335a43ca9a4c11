/*
 * Slot-row access, used both to roll one dropped item and to rebuild the whole table grouped by
 * dropped item id, plus adding rows.
 */
using Sellerix.Probability.DAL.Models;
using System.Collections.Generic;
using System.Linq;

namespace Sellerix.Probability.DAL.Repository.Base
{
    public interface IBaseItemSlotRepository
    {
        IEnumerable<int> GetDroppedBaseItemIdDistinctList();

        IEnumerable<BaseItemSlot> GetList(int baseItemId);

        IEnumerable<IGrouping<int, BaseItemSlot>> GetBaseItemSlotOverDroppedBaseItemIdList();

        BaseItemSlot Add(BaseItemSlot baseItemSlot);
    }
}

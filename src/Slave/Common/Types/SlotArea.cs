/*
 * One slot of a drop table: how many to drop, the weighted items and an optional limit. Null or
 * empty limit text leaves DropSlotLimit null. HasLimit is true only when the text parsed as an
 * integer, so "abc" keeps its Source but gives HasLimit false.
 */
using System.Collections.Generic;

namespace Sellerix.Probability.Common.Types
{
    public class SlotArea
    {
        public SlotArea(int count, KeyValuePair<BaseItemIdLevel, double>[] probabilityItems, string dropSlotLimit)
        {
            Count = count;
            ProbabilityItems = probabilityItems;
            DropSlotLimit = string.IsNullOrEmpty(dropSlotLimit) ? null : new DropSlotLimit(dropSlotLimit);
        }

        public int Count { get; }

        public KeyValuePair<BaseItemIdLevel, double>[] ProbabilityItems { get; }

        public DropSlotLimit DropSlotLimit { get; }

        public bool HasLimit => DropSlotLimit?.Limit != null;
    }
}

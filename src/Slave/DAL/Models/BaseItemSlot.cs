/*
 * A slot row keyed by the dropped item id plus the slot number. It stores Count and the limit as
 * raw text, unlike SlotArea's parsed form, and its probability rows are deleted with it.
 */
namespace Sellerix.Probability.DAL.Models
{
    public class BaseItemSlot
    {
        public BaseItemSlot(int dropedBaseItemId, short slot, int count, string dropSlotLimit)
        {
            DropedBaseItemId = dropedBaseItemId;
            Slot = slot;
            Count = count;
            DropSlotLimit = dropSlotLimit;
        }

        public int DropedBaseItemId { get; private set; }

        public short Slot { get; private set; }

        public int Count { get; private set; }

        public string DropSlotLimit { get; private set; }
    }
}

/*
 * A row holding one weighted item in one slot of a dropped item's table. DropedBaseItemId and Slot
 * form the foreign key to BaseItemSlot set up in ProbabilityContext. Private setters leave
 * assignment to the constructor and to EF Core.
 */
namespace Sellerix.Probability.DAL.Models
{
    public class BaseItemProbability
    {
        public BaseItemProbability(int dropedBaseItemId, short slot, int baseItemId, string value, double probability)
        {
            DropedBaseItemId = dropedBaseItemId;
            Slot = slot;
            BaseItemId = baseItemId;
            Value = value;
            Probability = probability;
        }

        /// <summary>
        /// The constructor leaves Id at 0, and the database assigns it on save. Reads sort by it,
        /// so items come back in the order their rows were added.
        /// </summary>
        public int Id { get; private set; }

        public int DropedBaseItemId { get; private set; }

        public short Slot { get; private set; }

        public int BaseItemId { get; private set; }

        public string Value { get; private set; }

        public double Probability { get; private set; }
    }
}
